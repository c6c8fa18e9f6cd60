using System.Collections.Generic;

/// <summary>
/// The texts of the guild's event log, from Resources/Table/GuildEventReader.txt (columns type,
/// desc): type is the SDO.GuildEventType value, desc a format taking the event's arguments
/// ({0}, {1} ...).
/// </summary>
public class GuildEventReader : Singleton<GuildEventReader>
{
    public const string TableName = "GuildEventReader";

    public struct TKey
    {
        /// <summary>
        /// The SDO.GuildEventType value.
        /// </summary>
        public uint type;

        public TKey(uint type)
        {
            this.type = type;
        }
    }

    public class TInfo
    {
        public string desc;
    }

    readonly Dictionary<TKey, TInfo> m_Datas = new Dictionary<TKey, TInfo>();

    public GuildEventReader()
    {
        foreach (TableLoader.Row row in TableLoader.Load(TableName))
        {
            TInfo info = new TInfo();
            info.desc = row.GetString("desc");
            m_Datas[new TKey(row.GetUInt("type"))] = info;
        }
    }

    /// <summary>
    /// The event type's text, or null when the table lacks it.
    /// </summary>
    public TInfo GetItem(TKey key)
    {
        TInfo info;
        m_Datas.TryGetValue(key, out info);
        return info;
    }
}
