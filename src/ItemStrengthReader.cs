using System.Collections.Generic;

/// <summary>
/// Strengthening (levelling up) an item, from Resources/Table/ItemStrengthReader.txt: one row a
/// level, with the columns level, man (percent the first attribute gains by leaving that level)
/// and coin (the cost of leaving it). The column forbidDatas, in any row, lists ids (separated by
/// ',') of items that cannot be strengthened.
/// </summary>
public class ItemStrengthReader : Singleton<ItemStrengthReader>
{
    public const string TableName = "ItemStrengthReader";

    public class TKey
    {
        public readonly int level;

        public TKey(int level)
        {
            this.level = level;
        }
    }

    public class TInfo
    {
        public int man;
        public int coin;
    }

    /// <summary>
    /// Ids of the items that cannot be strengthened.
    /// </summary>
    public HashSet<uint> forbidDatas = new HashSet<uint>();

    readonly Dictionary<int, TInfo> m_Levels = new Dictionary<int, TInfo>();

    public ItemStrengthReader()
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
            if (row.GetString("level").Trim().Length == 0)
            {
                continue;
            }
            TInfo info = new TInfo();
            info.man = row.GetInt("man");
            info.coin = row.GetInt("coin");
            m_Levels[row.GetInt("level")] = info;
        }
    }

    /// <summary>
    /// The level's row, or null when the table has no such level.
    /// </summary>
    public TInfo GetItem(TKey key)
    {
        TInfo info;
        m_Levels.TryGetValue(key.level, out info);
        return info;
    }

    /// <summary>
    /// Percent the first attribute has gained by strengthening from level 0 to level: the man of
    /// every level below it, up to the first level the table lacks. Every rank uses the same steps.
    /// </summary>
    public static int GetItemManTotalUp(int rank, int level)
    {
        int total = 0;
        for (int i = 0; i < level; i++)
        {
            TInfo info = instance.GetItem(new TKey(i));
            if (info == null)
            {
                break;
            }
            total += info.man;
        }
        return total;
    }

    /// <summary>
    /// Coin spent strengthening from level 0 to level: the coin of every level below it, up to the
    /// first level the table lacks.
    /// </summary>
    public static int GetItemLevelUpCost(int level)
    {
        int total = 0;
        for (int i = 0; i < level; i++)
        {
            TInfo info = instance.GetItem(new TKey(i));
            if (info == null)
            {
                break;
            }
            total += info.coin;
        }
        return total;
    }
}
