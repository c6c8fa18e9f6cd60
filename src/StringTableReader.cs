using System;
using System.Collections.Generic;

/// <summary>
/// The game's texts by key, from Resources/Table/StringTable.txt (columns Key, Text; a "\n" in a
/// text is a line break). A key the table lacks gives the key itself, so a key that is a format
/// ("yyyy-MM-dd HH:mm:ss", "{0}") still works.
/// </summary>
public class StringTableReader : Singleton<StringTableReader>
{
    public const string TableName = "StringTable";

    readonly Dictionary<string, string> m_Texts = new Dictionary<string, string>();

    public StringTableReader()
    {
        foreach (TableLoader.Row row in TableLoader.Load(TableName))
        {
            string key = row.GetString("Key");
            if (key.Length > 0)
            {
                m_Texts[key] = row.GetString("Text").Replace("\\n", "\n");
            }
        }
    }

    /// <summary>
    /// The text for the key, formatted with the arguments when there are any. A text that is not
    /// a valid format for them is given unformatted.
    /// </summary>
    public string GetItem(string key, params object[] args)
    {
        if (key == null)
        {
            return string.Empty;
        }
        string text;
        if (!m_Texts.TryGetValue(key, out text))
        {
            text = key;
        }
        if (args == null || args.Length == 0)
        {
            return text;
        }
        try
        {
            return string.Format(text, args);
        }
        catch (FormatException)
        {
            return text;
        }
    }
}
