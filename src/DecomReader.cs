using System.Collections.Generic;

/// <summary>
/// What decomposing a cloth or beauty item costs by its rank, from
/// Resources/Table/DecomReader.txt (columns rank, avatarCost, wingCost: the cost of one part, for
/// a wing or any other item). The column forbidDatas, in any row, lists ids (separated by ',') of
/// items that cannot be decomposed, only sold.
/// </summary>
public class DecomReader : Singleton<DecomReader>
{
    public const string TableName = "DecomReader";

    public class TKey
    {
        public readonly int rank;

        public TKey(int rank)
        {
            this.rank = rank;
        }
    }

    public class TInfo
    {
        public int avatarCost;
        public int wingCost;
    }

    /// <summary>
    /// Ids of the items that cannot be decomposed.
    /// </summary>
    public HashSet<uint> forbidDatas = new HashSet<uint>();

    readonly Dictionary<int, TInfo> m_Ranks = new Dictionary<int, TInfo>();

    public DecomReader()
    {
        foreach (TableLoader.Row row in TableLoader.Load(TableName))
        {
            foreach (string cell in row.GetString("forbidDatas").Split(','))
            {
                uint itemId;
                if (uint.TryParse(cell.Trim(), out itemId))
                {
                    forbidDatas.Add(itemId);
                }
            }
            if (row.GetString("rank").Trim().Length == 0)
            {
                continue;
            }
            TInfo info = new TInfo();
            info.avatarCost = row.GetInt("avatarCost");
            info.wingCost = row.GetInt("wingCost");
            m_Ranks[row.GetInt("rank")] = info;
        }
    }

    /// <summary>
    /// The rank's costs, or null when the table has no such rank.
    /// </summary>
    public TInfo GetItem(TKey key)
    {
        TInfo info;
        m_Ranks.TryGetValue(key.rank, out info);
        return info;
    }
}
