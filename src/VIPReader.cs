using System;
using System.Collections.Generic;
using SDO;

/// <summary>
/// What each VIP level grants, from Resources/Table/VIPReader.txt (columns type, level, value):
/// one row for each privilege (a VIPConfigType value) at each VIP level, whose value is the
/// privilege's number at that level (a count, a limit, an effect id; 0 when not granted).
/// </summary>
public class VIPReader : Singleton<VIPReader>
{
    public const string TableName = "VIPReader";

    public struct TKey : IEquatable<TKey>
    {
        public VIPConfigType type;
        public int level;

        public TKey(VIPConfigType type, int level)
        {
            this.type = type;
            this.level = level;
        }

        public bool Equals(TKey other)
        {
            return type == other.type && level == other.level;
        }

        public override bool Equals(object obj)
        {
            return obj is TKey && Equals((TKey)obj);
        }

        public override int GetHashCode()
        {
            return (int)type * 397 ^ level;
        }
    }

    public class TInfo
    {
        public TKey key;
        public int value;
    }

    readonly Dictionary<TKey, TInfo> m_Items = new Dictionary<TKey, TInfo>();

    public VIPReader()
    {
        foreach (TableLoader.Row row in TableLoader.Load(TableName))
        {
            TInfo info = new TInfo();
            info.key = new TKey((VIPConfigType)row.GetInt("type"), row.GetInt("level"));
            info.value = row.GetInt("value");
            m_Items[info.key] = info;
        }
    }

    /// <summary>
    /// The privilege's value at that VIP level; 0 when the table has no row for it.
    /// </summary>
    public static int GetVipValue(VIPConfigType type, int vipLevel)
    {
        TInfo info;
        return instance.m_Items.TryGetValue(new TKey(type, vipLevel), out info) ? info.value : 0;
    }

    /// <summary>
    /// The largest value the privilege has at any VIP level; 0 when it has none.
    /// </summary>
    public static int VipMaxValue(VIPConfigType type)
    {
        int max = 0;
        foreach (TInfo info in instance.m_Items.Values)
        {
            if (info.key.type == type && info.value > max)
            {
                max = info.value;
            }
        }
        return max;
    }

    /// <summary>
    /// The row of the lowest VIP level that grants the privilege (a value above 0); null when no
    /// level does.
    /// </summary>
    public static TInfo GetVipLowestTable(VIPConfigType type)
    {
        TInfo lowest = null;
        foreach (TInfo info in instance.m_Items.Values)
        {
            if (info.key.type == type && info.value > 0 && (lowest == null || info.key.level < lowest.key.level))
            {
                lowest = info;
            }
        }
        return lowest;
    }
}
