using System.Collections.Generic;

/// <summary>
/// Time a timed item gains by ranking up, from Resources/Table/RankUpAddTimeReader.txt (columns
/// rank, rarity, addTime): addTime seconds for ranking up from rank at that rarity, -1 to make
/// the item permanent.
/// </summary>
public class RankUpAddTimeReader : Singleton<RankUpAddTimeReader>
{
    public const string TableName = "RankUpAddTimeReader";

    readonly Dictionary<long, int> m_AddTimes = new Dictionary<long, int>();

    public RankUpAddTimeReader()
    {
        foreach (TableLoader.Row row in TableLoader.Load(TableName))
        {
            m_AddTimes[Key(row.GetInt("rank"), row.GetInt("rarity"))] = row.GetInt("addTime");
        }
    }

    /// <summary>
    /// Seconds added by ranking up from rank at rarity; -1 makes the item permanent; 0 (also when
    /// the table has no such row) adds nothing.
    /// </summary>
    public int GetAddTime(int rank, int rarity)
    {
        int addTime;
        m_AddTimes.TryGetValue(Key(rank, rarity), out addTime);
        return addTime;
    }

    static long Key(int rank, int rarity)
    {
        return ((long)rank << 32) | (uint)rarity;
    }
}
