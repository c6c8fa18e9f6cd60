using System.Collections.Generic;

/// <summary>
/// The attributes of the cloth and beauty items, from Resources/Table/ItemAttributeReader.txt
/// (columns itemId, rarity, rank, maxRank, man, attrs). attrs holds, for each rank from 1, the
/// five attributes the item gains at that rank: groups of five numbers separated by ',', one
/// group a rank, groups separated by ';'.
/// </summary>
public class ItemAttributeReader : Singleton<ItemAttributeReader>
{
    public const string TableName = "ItemAttributeReader";

    public class TKey
    {
        public readonly int itemId;

        public TKey(int itemId)
        {
            this.itemId = itemId;
        }
    }

    public class TInfo
    {
        /// <summary>
        /// 0 or 1 for the lowest rarity, up to 5.
        /// </summary>
        public int rarity;
        /// <summary>
        /// The rank (star level) a new item starts at.
        /// </summary>
        public int rank;
        public int maxRank;
        /// <summary>
        /// The base value of the first attribute.
        /// </summary>
        public int man;
        /// <summary>
        /// [rank - 1, attribute]: the five attributes gained at each rank; rows up to maxRank,
        /// 0 where the table gives none.
        /// </summary>
        public int[,] attrs;
    }

    readonly Dictionary<int, TInfo> m_Items = new Dictionary<int, TInfo>();

    public ItemAttributeReader()
    {
        foreach (TableLoader.Row row in TableLoader.Load(TableName))
        {
            TInfo info = new TInfo();
            info.rarity = row.GetInt("rarity");
            info.rank = row.GetInt("rank");
            info.maxRank = row.GetInt("maxRank");
            info.man = row.GetInt("man");

            string[] ranks = row.GetString("attrs").Split(';');
            int rows = ranks.Length;
            if (rows < info.maxRank)
            {
                rows = info.maxRank;
            }
            info.attrs = new int[rows, 5];
            for (int i = 0; i < ranks.Length; i++)
            {
                string[] values = ranks[i].Split(',');
                for (int j = 0; j < 5 && j < values.Length; j++)
                {
                    int.TryParse(values[j].Trim(), out info.attrs[i, j]);
                }
            }
            m_Items[row.GetInt("itemId")] = info;
        }
    }

    /// <summary>
    /// The item's attributes, or null when the item has none.
    /// </summary>
    public TInfo GetItem(TKey key)
    {
        TInfo info;
        m_Items.TryGetValue(key.itemId, out info);
        return info;
    }
}
