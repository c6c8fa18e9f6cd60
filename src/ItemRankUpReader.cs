using System.Collections.Generic;

/// <summary>
/// What ranking up (raising the star level of) an item costs, from
/// Resources/Table/ItemRankUpReader.txt. A row with an itemId gives that item's materials: for
/// each rank from 1, the materials that rank up from it, as "itemId:count" pairs separated by ',',
/// ranks separated by ';'. A row with a rank (and no itemId) gives, in chipCount, the chips a
/// timed item spends to rank up from that rank.
/// </summary>
public class ItemRankUpReader : Singleton<ItemRankUpReader>
{
    public const string TableName = "ItemRankUpReader";

    public class TKey
    {
        public readonly uint itemId;

        public TKey(uint itemId)
        {
            this.itemId = itemId;
        }
    }

    public class Material
    {
        public uint itemId;
        public int iCount;
    }

    public class TInfo
    {
        /// <summary>
        /// [rank - 1]: the materials that rank the item up from that rank.
        /// </summary>
        public List<Material[]> materials = new List<Material[]>();
    }

    readonly Dictionary<uint, TInfo> m_Items = new Dictionary<uint, TInfo>();
    readonly Dictionary<int, int> m_ChipCounts = new Dictionary<int, int>();

    public ItemRankUpReader()
    {
        foreach (TableLoader.Row row in TableLoader.Load(TableName))
        {
            uint itemId = row.GetUInt("itemId");
            if (itemId == 0)
            {
                if (row.GetString("rank").Trim().Length > 0)
                {
                    m_ChipCounts[row.GetInt("rank")] = row.GetInt("chipCount");
                }
                continue;
            }
            TInfo info = new TInfo();
            foreach (string rank in row.GetString("materials").Split(';'))
            {
                List<Material> materials = new List<Material>();
                foreach (string pair in rank.Split(','))
                {
                    string[] idCount = pair.Split(':');
                    Material material = new Material();
                    if (idCount.Length == 2 && uint.TryParse(idCount[0].Trim(), out material.itemId) && int.TryParse(idCount[1].Trim(), out material.iCount))
                    {
                        materials.Add(material);
                    }
                }
                info.materials.Add(materials.ToArray());
            }
            m_Items[itemId] = info;
        }
    }

    /// <summary>
    /// The item's rank-up materials, or null when the item cannot be ranked up with materials.
    /// </summary>
    public TInfo GetItem(TKey key)
    {
        TInfo info;
        m_Items.TryGetValue(key.itemId, out info);
        return info;
    }

    /// <summary>
    /// Chips a timed item spends to rank up from rank; 0 when the table gives none.
    /// </summary>
    public int GetRankUpChipCount(int rank)
    {
        int count;
        m_ChipCounts.TryGetValue(rank, out count);
        return count;
    }

    /// <summary>
    /// The materials spent ranking the item up from the rank it starts at (ItemAttributeReader,
    /// at least 1) to rank, summed by material id.
    /// </summary>
    public static Dictionary<uint, int> GetItemRankUpMaterials(uint itemId, int rank)
    {
        Dictionary<uint, int> spent = new Dictionary<uint, int>();
        TInfo info = instance.GetItem(new TKey(itemId));
        if (info == null)
        {
            return spent;
        }
        int startRank = 1;
        ItemAttributeReader.TInfo attr = Singleton<ItemAttributeReader>.instance.GetItem(new ItemAttributeReader.TKey((int)itemId));
        if (attr != null && attr.rank > startRank)
        {
            startRank = attr.rank;
        }
        for (int r = startRank; r < rank && r - 1 < info.materials.Count; r++)
        {
            foreach (Material material in info.materials[r - 1])
            {
                int count;
                spent.TryGetValue(material.itemId, out count);
                spent[material.itemId] = count + material.iCount;
            }
        }
        return spent;
    }
}
