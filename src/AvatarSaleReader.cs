using System.Collections.Generic;

/// <summary>
/// Game coin gained by selling one part of a cloth or beauty item, by the instance's rarity and
/// rank, from Resources/Table/AvatarSaleReader.txt (columns rarity, rank, GCoin).
/// </summary>
public class AvatarSaleReader : Singleton<AvatarSaleReader>
{
    public const string TableName = "AvatarSaleReader";

    public class TKey
    {
        public readonly int rarity;
        public readonly int rank;

        public TKey(int rarity, int rank)
        {
            this.rarity = rarity;
            this.rank = rank;
        }
    }

    public class TInfo
    {
        public int GCoin;
    }

    readonly Dictionary<long, TInfo> m_Prices = new Dictionary<long, TInfo>();

    public AvatarSaleReader()
    {
        foreach (TableLoader.Row row in TableLoader.Load(TableName))
        {
            TInfo info = new TInfo();
            info.GCoin = row.GetInt("GCoin");
            m_Prices[Key(row.GetInt("rarity"), row.GetInt("rank"))] = info;
        }
    }

    /// <summary>
    /// The sale price, or null when the table has no row for that rarity and rank.
    /// </summary>
    public TInfo GetItem(TKey key)
    {
        TInfo info;
        m_Prices.TryGetValue(Key(key.rarity, key.rank), out info);
        return info;
    }

    static long Key(int rarity, int rank)
    {
        return ((long)rarity << 32) | (uint)rank;
    }
}
