using System.Collections.Generic;

/// <summary>
/// The named channels, by id, from Resources/Table/ChannelReader.txt (columns ChannelID,
/// ChannelName). Other channels are free channels, named from the last two digits of their id.
/// </summary>
public class ChannelReader : Singleton<ChannelReader>
{
    public const string TableName = "ChannelReader";

    public class TInfo
    {
        public int ChannelID;
        public string ChannelName;
    }

    readonly Dictionary<int, TInfo> m_Items = new Dictionary<int, TInfo>();

    public ChannelReader()
    {
        foreach (TableLoader.Row row in TableLoader.Load(TableName))
        {
            TInfo info = new TInfo();
            info.ChannelID = row.GetInt("ChannelID");
            info.ChannelName = row.GetString("ChannelName");
            m_Items[info.ChannelID] = info;
        }
    }

    /// <summary>
    /// The channel, or null for a channel the table does not name.
    /// </summary>
    public TInfo GetItem(int channelId)
    {
        TInfo info;
        return m_Items.TryGetValue(channelId, out info) ? info : null;
    }

    /// <summary>
    /// The channel's name; a channel the table does not name gets the free channel name
    /// ("FreeChannelName" with the last two digits of its id, as the channel list shows it).
    /// </summary>
    public string GetChannelName(int channelId)
    {
        TInfo info = GetItem(channelId);
        if (info != null)
        {
            return info.ChannelName;
        }
        return Singleton<StringTableReader>.instance.GetItem("FreeChannelName", channelId % 100);
    }
}
