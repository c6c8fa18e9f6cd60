using System;
using System.Collections.Generic;

/// <summary>
/// The skills, by skill id and level, from Resources/Table/GameSkillReader.txt (columns skillId,
/// level, name, desc, icon; icon is the path of the skill's texture).
/// </summary>
public class GameSkillReader : Singleton<GameSkillReader>
{
    public const string TableName = "GameSkillReader";

    public struct TKey : IEquatable<TKey>
    {
        public int skillId;
        public int level;

        public TKey(int skillId, int level)
        {
            this.skillId = skillId;
            this.level = level;
        }

        public bool Equals(TKey other)
        {
            return skillId == other.skillId && level == other.level;
        }

        public override bool Equals(object obj)
        {
            return obj is TKey && Equals((TKey)obj);
        }

        public override int GetHashCode()
        {
            return skillId * 397 ^ level;
        }
    }

    public class TInfo
    {
        public TKey key;
        public string name;
        public string desc;
        public string icon;
    }

    readonly Dictionary<TKey, TInfo> m_Items = new Dictionary<TKey, TInfo>();

    public GameSkillReader()
    {
        foreach (TableLoader.Row row in TableLoader.Load(TableName))
        {
            TInfo info = new TInfo();
            info.key = new TKey(row.GetInt("skillId"), row.GetInt("level"));
            info.name = row.GetString("name");
            info.desc = row.GetString("desc");
            info.icon = row.GetString("icon");
            m_Items[info.key] = info;
        }
    }

    /// <summary>
    /// The skill at that level, or null when the table has no such pair.
    /// </summary>
    public TInfo GetItem(int skillId, int level)
    {
        TInfo info;
        return m_Items.TryGetValue(new TKey(skillId, level), out info) ? info : null;
    }

    /// <summary>
    /// The texture path of the skill's icon at that level; empty when the table lacks it.
    /// </summary>
    public static string GetSkillIconPath(int skillId, int level)
    {
        TInfo info = instance.GetItem(skillId, level);
        return info != null ? info.icon : string.Empty;
    }

    /// <summary>
    /// The background sprite of a skill of that rarity, named as the items' rarity backgrounds
    /// are ("rarity1", "rarity2" ...; below 1 counts as 1).
    /// </summary>
    public static string GetSkillRarityIcon(SDO.SkillRarity rarity)
    {
        return "rarity" + Math.Max((int)rarity, 1);
    }
}
