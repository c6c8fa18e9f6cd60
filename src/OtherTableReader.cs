using System.Collections.Generic;

/// <summary>
/// Settings of the client that are no game data, by key, from Resources/Table/OtherTableReader.txt
/// (columns Key, Value), such as the voice service's "voice_id" and "voice_key".
/// </summary>
public class OtherTableReader : Singleton<OtherTableReader>
{
    public const string TableName = "OtherTableReader";

    readonly Dictionary<string, string> m_Values = new Dictionary<string, string>();

    public OtherTableReader()
    {
        foreach (TableLoader.Row row in TableLoader.Load(TableName))
        {
            string key = row.GetString("Key");
            if (key.Length > 0)
            {
                m_Values[key] = row.GetString("Value");
            }
        }
    }

    /// <summary>
    /// The setting's value; empty for a key the table lacks.
    /// </summary>
    public string GetItem(string key)
    {
        string value;
        return key != null && m_Values.TryGetValue(key, out value) ? value : string.Empty;
    }
}
