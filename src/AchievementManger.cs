/*
 * Tracks which achievement types have unclaimed rewards in each category, and looks up table rows
 * for an achievement at its prize level. redPoint fills the per-category sets from server infos
 * and then pushes on or off flags for categories 1 to 5 to RedpointProxy. removeItem and Clear
 * shrink the sets. AchievementListProxy reads AchievementRedPoint to mark and sort its rows.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using SDO;
public class AchievementManger:Singleton<AchievementManger> {

    /// <summary>
    /// Maps each category to type numbers; in the shown code a category key is present only while
    /// its list is non-empty.
    /// </summary>
    Dictionary<AchievementType, List<int>> m_achievement_redpoint = new Dictionary<AchievementType, List<int>>();

    /// <summary>
    /// Below id.m_level the next level to claim is used, else prizelv itself: id level 3 with
    /// prizelv 1 reads level 2, prizelv 3 reads level 3.
    /// </summary>
    public string displayName(TAchieID id, long prizelv)
    {
        TAchieID trueid;
        trueid = new TAchieID();
        if (prizelv < id.m_level)
        {
             trueid.m_level =  (int)prizelv+1;

        }else {

            trueid.m_level = (int)prizelv;

        }
        trueid.m_type = id.m_type;

        AchievementTable.TInfo value = Singleton<AchievementTable>.instance.getData(trueid.m_type,trueid.m_level);
        return value.type_name;
    }

    /// <summary>
    /// Same level rule as displayName; returns the progress field of that row.
    /// </summary>
    public int currentAllProgress(TAchieID id, long prizelv)
    {
        TAchieID trueid;
        trueid = new TAchieID();
        if (prizelv < id.m_level)
        {
            trueid.m_level = (int)prizelv + 1;

        }
        else
        {

            trueid.m_level = (int)prizelv;

        }
        trueid.m_type = id.m_type;

        AchievementTable.TInfo value = Singleton<AchievementTable>.instance.getData(trueid.m_type, trueid.m_level);
        return value.progress;
    }

    public class AchiePrize
    {
        public int titleID;
        public int achieCoin;
    }

    /// <summary>
    /// Same level rule; maps the row's points to achieCoin and award to titleID.
    /// </summary>
    public AchiePrize currentAchiePrize(TAchieID id, long prizelv)
    {
        TAchieID trueid;
        trueid = new TAchieID();
        if (prizelv < id.m_level)
        {
            trueid.m_level = (int)prizelv + 1;

        }
        else
        {

            trueid.m_level = (int)prizelv;

        }
        trueid.m_type = id.m_type;

        AchievementTable.TInfo value = Singleton<AchievementTable>.instance.getData(trueid.m_type, trueid.m_level);
        AchiePrize prize = new AchiePrize();
        prize.achieCoin = value.points;
        prize.titleID = value.award;
        return prize;
    }

    public Dictionary<AchievementType, List<int>> AchievementRedPoint { get { return m_achievement_redpoint; } }

    /// <summary>
    /// Takes the category from the table tag of this type and level, removes the type, and drops
    /// the category once empty so ContainsKey checks read it as off.
    /// </summary>
    public void removeItem(TAchieID item)
    {
        int tag = Singleton<AchievementTable>.instance.getTag(item.m_type, item.m_level);
        if (m_achievement_redpoint.ContainsKey((AchievementType)tag))
        {
            if (m_achievement_redpoint[(AchievementType)tag].Contains(item.m_type))
            {
                m_achievement_redpoint[(AchievementType)tag].Remove(item.m_type);
                if (m_achievement_redpoint[(AchievementType)tag].Count == 0)
                {
                    m_achievement_redpoint.Remove((AchievementType)tag);
                }
            }
        }
    }


    public void Clear()
    {
        m_achievement_redpoint.Clear();
    }

	/// <summary>
	/// Marks a type red when prizeLv + 1 &lt;= level: level 3 with prizeLv 1 gives 2 &lt;= 3, red;
	/// prizeLv 3 gives 4 &lt;= 3, not red.
	/// </summary>
	public void redPoint(List<AchievementInfo> infos,bool isAdd = true ){
        foreach(AchievementInfo info in infos){
            // Looks up the next level unless at max: max 5, level 2 reads 3; level 5 reads 5.
            int level = info.level < Singleton<AchievementTable>.instance.GetMaxlevel(info.type) ? info.level + 1:info.level;
            AchievementTable.TInfo item = Singleton<AchievementTable>.instance.getData(info.type, level);
            AchievementType key = (AchievementType)Singleton<AchievementTable>.instance.getTag(info.type, level);
            if ( (int)info.prizeLv + 1 <= info.level ) {
                if (!m_achievement_redpoint.ContainsKey(key))
                {
                    m_achievement_redpoint[key] = new List<int>();
                }
                // Keeps each type at most once per category.
                if (!m_achievement_redpoint[key].Contains(info.type))
                {
                    m_achievement_redpoint[key].Add(info.type);
                }
            }
        }
        Singleton<RedpointProxy>.instance.UpdateAddUpRedPoint(PointTypeKey.Achievement, new List<int> { (int)PointTypeKey.Achievement1, (int)PointTypeKey.Achievement2, (int)PointTypeKey.Achievement3, (int)PointTypeKey.Achievement4, (int)PointTypeKey.Achievement5 });

        // Flags come from the whole map, not only these infos, so categories emptied earlier go to
        // 0.
        for (int i = 1; i < 6;i++ )
        {
            AchievementType type = (AchievementType)i;
            if (Singleton<AchievementManger>.instance.AchievementRedPoint.ContainsKey(type))
            {

                Singleton<RedpointProxy>.instance.SetPointInfo((int)getType(i), 1, -1);
            }
            else {
                Singleton<RedpointProxy>.instance.SetPointInfo((int)getType(i), 0, -1);
            }
        }
    }

    /// <summary>
    /// Tags 1 to 5 map to the five category keys; any other tag gives None.
    /// </summary>
    public PointTypeKey getType(int tag)
    {
        switch (tag)
        {
            case 1:
                return PointTypeKey.Achievement1;
            case 2:
                return PointTypeKey.Achievement2;
            case 3:
                return PointTypeKey.Achievement3;
            case 4:
                return PointTypeKey.Achievement4;
            case 5:
                return PointTypeKey.Achievement5;
        }
        return PointTypeKey.None;
    }

	public  AchievementManger(){
	}

}
