using System.Collections.Generic;

/// <summary>
/// The powers a guild post may hold, from Resources/Table/GuildPostPowerReader.txt (columns
/// maskId, title, desc), in file order: maskId is the power's bit in a post's power mask.
/// </summary>
public class GuildPostPowerReader : Singleton<GuildPostPowerReader>
{
    public const string TableName = "GuildPostPowerReader";

    public struct TKey
    {
        /// <summary>
        /// The power's bit in SDO.PostInfo.postPower.
        /// </summary>
        public uint maskId;

        public TKey(uint maskId)
        {
            this.maskId = maskId;
        }
    }

    public class TInfo
    {
        public string title;
        public string desc;
    }

    /// <summary>
    /// The powers, in file order.
    /// </summary>
    public readonly Dictionary<TKey, TInfo> datas = new Dictionary<TKey, TInfo>();

    public GuildPostPowerReader()
    {
        foreach (TableLoader.Row row in TableLoader.Load(TableName))
        {
            TInfo info = new TInfo();
            info.title = row.GetString("title");
            info.desc = row.GetString("desc");
            datas[new TKey(row.GetUInt("maskId"))] = info;
        }
    }

    /// <summary>
    /// The power, or null when the table lacks it.
    /// </summary>
    public TInfo GetItem(TKey key)
    {
        TInfo info;
        datas.TryGetValue(key, out info);
        return info;
    }
}
