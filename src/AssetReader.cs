using System;
using System.Collections.Generic;

/// <summary>
/// The price of buying an asset (such as stamina) with another, by asset type and the purchase's
/// number in the day, from Resources/Table/AssetReader.txt (columns type, count, Cost). Purchases
/// past the last listed number cost as much as the last one.
/// </summary>
public class AssetReader : Singleton<AssetReader>
{
    public const string TableName = "AssetReader";

    public struct TKey : IEquatable<TKey>
    {
        public int type;
        public int count;

        public TKey(int type, int count)
        {
            this.type = type;
            this.count = count;
        }

        public bool Equals(TKey other)
        {
            return type == other.type && count == other.count;
        }

        public override bool Equals(object obj)
        {
            return obj is TKey && Equals((TKey)obj);
        }

        public override int GetHashCode()
        {
            return type * 397 ^ count;
        }
    }

    public class TInfo
    {
        public TKey key;
        public int Cost;
    }

    readonly Dictionary<TKey, TInfo> m_Items = new Dictionary<TKey, TInfo>();

    public AssetReader()
    {
        foreach (TableLoader.Row row in TableLoader.Load(TableName))
        {
            TInfo info = new TInfo();
            info.key = new TKey(row.GetInt("type"), row.GetInt("count"));
            info.Cost = row.GetInt("Cost");
            m_Items[info.key] = info;
        }
    }

    /// <summary>
    /// The price of that purchase, or null when the table does not list it.
    /// </summary>
    public TInfo GetItem(TKey key)
    {
        TInfo info;
        return m_Items.TryGetValue(key, out info) ? info : null;
    }

    /// <summary>
    /// The price of the type's highest listed purchase number, or null when the type has none.
    /// </summary>
    public TInfo GetLargest(int type)
    {
        TInfo largest = null;
        foreach (TInfo info in m_Items.Values)
        {
            if (info.key.type == type && (largest == null || info.key.count > largest.key.count))
            {
                largest = info;
            }
        }
        return largest;
    }
}
