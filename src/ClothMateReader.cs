using System.Collections.Generic;

/// <summary>
/// The cloth materials, from Resources/Table/ClothMateReader.txt (columns itemId, Rarity, Group,
/// Level, GCoin, Wealth): how they sort and donate, and what selling one gives.
/// </summary>
public class ClothMateReader : Singleton<ClothMateReader>
{
    public const string TableName = "ClothMateReader";

    public class TInfo
    {
        public int Rarity;
        /// <summary>
        /// The material's family; materials sort by rarity, then family, then level.
        /// </summary>
        public int Group;
        public int Level;
        /// <summary>
        /// Game coin and wealth gained by selling one.
        /// </summary>
        public int GCoin;
        public int Wealth;
    }

    readonly Dictionary<uint, TInfo> m_Items = new Dictionary<uint, TInfo>();

    public ClothMateReader()
    {
        foreach (TableLoader.Row row in TableLoader.Load(TableName))
        {
            TInfo info = new TInfo();
            info.Rarity = row.GetInt("Rarity");
            info.Group = row.GetInt("Group");
            info.Level = row.GetInt("Level");
            info.GCoin = row.GetInt("GCoin");
            info.Wealth = row.GetInt("Wealth");
            m_Items[row.GetUInt("itemId")] = info;
        }
    }

    /// <summary>
    /// The material, or null when the item is not a cloth material.
    /// </summary>
    public TInfo GetItem(uint itemId)
    {
        TInfo info;
        m_Items.TryGetValue(itemId, out info);
        return info;
    }
}
