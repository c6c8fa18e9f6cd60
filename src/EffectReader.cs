using System.Collections.Generic;

/// <summary>
/// The effects the game can play, by id, from Resources/Table/EffectReader.txt (column id).
/// </summary>
public class EffectReader : Singleton<EffectReader>
{
    public const string TableName = "EffectReader";

    public class TInfo
    {
        public int id;
    }

    readonly Dictionary<int, TInfo> m_Items = new Dictionary<int, TInfo>();

    public EffectReader()
    {
        foreach (TableLoader.Row row in TableLoader.Load(TableName))
        {
            TInfo info = new TInfo();
            info.id = row.GetInt("id");
            m_Items[info.id] = info;
        }
    }

    /// <summary>
    /// The effect, or null for an id the table lacks (such as -1, no effect).
    /// </summary>
    public TInfo GetItem(int id)
    {
        TInfo info;
        return m_Items.TryGetValue(id, out info) ? info : null;
    }

    public bool HasItem(int id)
    {
        return m_Items.ContainsKey(id);
    }
}
