using System.Collections.Generic;

/// <summary>
/// The titles, by item id, from Resources/Table/TitleReader.txt (columns itemId, source, type,
/// level). Titles of one source and type form a series of levels.
/// </summary>
public class TitleReader : Singleton<TitleReader>
{
    public const string TableName = "TitleReader";

    public class TInfo
    {
        public uint itemId;
        public int source;
        public int type;
        public int level;
    }

    readonly Dictionary<uint, TInfo> m_Items = new Dictionary<uint, TInfo>();

    public TitleReader()
    {
        foreach (TableLoader.Row row in TableLoader.Load(TableName))
        {
            TInfo info = new TInfo();
            info.itemId = row.GetUInt("itemId");
            info.source = row.GetInt("source");
            info.type = row.GetInt("type");
            info.level = row.GetInt("level");
            m_Items[info.itemId] = info;
        }
    }

    /// <summary>
    /// The title, or null when the item is not a title.
    /// </summary>
    public TInfo GetItem(uint itemId)
    {
        TInfo info;
        return m_Items.TryGetValue(itemId, out info) ? info : null;
    }

    /// <summary>
    /// The title that follows the one of this source, type and level: the same source and type at
    /// the lowest level above it. Null at the top of the series.
    /// </summary>
    public TInfo GetItem(int source, int type, int level)
    {
        TInfo next = null;
        foreach (TInfo info in m_Items.Values)
        {
            if (info.source == source && info.type == type && info.level > level && (next == null || info.level < next.level))
            {
                next = info;
            }
        }
        return next;
    }
}
