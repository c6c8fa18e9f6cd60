using System;
using System.Collections.Generic;

/// <summary>
/// The achievements, one row for each level of each achievement type, from
/// Resources/Table/AchievementTable.txt (columns type, level, tag, type_name, desc, progress,
/// points, award). tag is the achievement's category (an AchievementType value; -1 or empty for
/// none), desc a format whose {0} is the target progress, points the achievement coins of the
/// level and award the title item it gives.
/// </summary>
public class AchievementTable : Singleton<AchievementTable>
{
    public const string TableName = "AchievementTable";

    public struct TKey : IEquatable<TKey>
    {
        public int type;
        public int level;

        public TKey(int type, int level)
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
            return type * 397 ^ level;
        }
    }

    public class TInfo
    {
        public TKey key;
        public int tag;
        public string type_name;
        public string desc;
        public int progress;
        public int points;
        public int award;
    }

    /// <summary>
    /// Every row, by type and level.
    /// </summary>
    public readonly Dictionary<TKey, TInfo> datas = new Dictionary<TKey, TInfo>();

    public AchievementTable()
    {
        foreach (TableLoader.Row row in TableLoader.Load(TableName))
        {
            TInfo info = new TInfo();
            info.key = new TKey(row.GetInt("type"), row.GetInt("level"));
            info.tag = row.GetString("tag").Trim().Length > 0 ? row.GetInt("tag") : -1;
            info.type_name = row.GetString("type_name");
            info.desc = row.GetString("desc");
            info.progress = row.GetInt("progress");
            info.points = row.GetInt("points");
            info.award = row.GetInt("award");
            datas[info.key] = info;
        }
    }

    /// <summary>
    /// The row of that type and level, or null when the table lacks it.
    /// </summary>
    public TInfo getData(int type, int level)
    {
        TInfo info;
        return datas.TryGetValue(new TKey(type, level), out info) ? info : null;
    }

    /// <summary>
    /// The category of that type and level; -1 when the table lacks the row.
    /// </summary>
    public int getTag(int type, int level)
    {
        TInfo info = getData(type, level);
        return info != null ? info.tag : -1;
    }

    /// <summary>
    /// The type's highest level; 0 for a type the table lacks.
    /// </summary>
    public int GetMaxlevel(int type)
    {
        int max = 0;
        foreach (TKey key in datas.Keys)
        {
            if (key.type == type && key.level > max)
            {
                max = key.level;
            }
        }
        return max;
    }

    /// <summary>
    /// One row for each type: the row of its lowest level.
    /// </summary>
    public Dictionary<TKey, TInfo> getOnceData()
    {
        Dictionary<int, TInfo> lowest = new Dictionary<int, TInfo>();
        foreach (TInfo info in datas.Values)
        {
            TInfo found;
            if (!lowest.TryGetValue(info.key.type, out found) || info.key.level < found.key.level)
            {
                lowest[info.key.type] = info;
            }
        }
        Dictionary<TKey, TInfo> once = new Dictionary<TKey, TInfo>();
        foreach (TInfo info in lowest.Values)
        {
            once.Add(info.key, info);
        }
        return once;
    }
}
