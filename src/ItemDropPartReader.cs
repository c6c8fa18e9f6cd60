using System.Collections.Generic;

/// <summary>
/// The drop parts a mission can award, from Resources/Table/ItemDropPartReader.txt (columns
/// partId, icon: file name under Icon/dropParts/, desc: the tip text, empty for none).
/// </summary>
public class ItemDropPartReader : Singleton<ItemDropPartReader>
{
    public const string TableName = "ItemDropPartReader";

    public class TInfo
    {
        public string icon;
        public string desc;
    }

    readonly Dictionary<uint, TInfo> m_Parts = new Dictionary<uint, TInfo>();

    public ItemDropPartReader()
    {
        foreach (TableLoader.Row row in TableLoader.Load(TableName))
        {
            TInfo info = new TInfo();
            info.icon = row.GetString("icon").Trim();
            info.desc = row.GetString("desc").Replace("\\n", "\n");
            m_Parts[row.GetUInt("partId")] = info;
        }
    }

    /// <summary>
    /// The part, or null when the table has no such id.
    /// </summary>
    public TInfo GetItem(uint partId)
    {
        TInfo info;
        m_Parts.TryGetValue(partId, out info);
        return info;
    }
}
