/*
 * Builds, sorts and feeds the achievement rows that AchievementListPanel shows for one category.
 * showAchievementListPanel opens the panel and then calls upDateGrid. Category clicks come back
 * through the panel's static callback into handleLeftBtn, which also calls upDateGrid. upDateGrid
 * rebuilds the shared currentAchieList and m_currentType, appends split entries from ItemSeparate,
 * sorts them, and gives showAchievementItem to the wrap view, which calls it for each row index.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementListProxy:Singleton<AchievementListProxy>
{
    /// <summary>
    /// Category of the last upDateGrid; showAchievementItem and isRedPoint read it to pick the
    /// red-point set.
    /// </summary>
    public AchievementType m_currentType;
    private List<TAchieID> currentAchieList = new List<TAchieID>();
    /// <summary>
    /// Split entries made by ItemSeparate, keyed by (type, prizelv); cleared and refilled on each
    /// rebuild.
    /// </summary>
    private Dictionary<TAchieID, TachieMsg> m_sparateAchiMsg = new Dictionary<TAchieID,TachieMsg>();
    public AchievementListProxy()
    {
        Register();
    }

    void Register() {
        // Plain assignment, so it replaces any handler the panel's callback held before.
        AchievementListPanel.Action_achievement = handleLeftBtn;
    }

    public void showAchievementListPanel(AchievementType type)
    {
        // Runs once the panel is ready: the tab is selected first, then the grid is filled for the
        // same type.
        SingletonBehaviour<UIManager>.instance.AddPanelStartAsync<AchievementListPanel>(UIPath.AchievementListPanel,(panel)=>{

            panel.setSelectItem(type);
            upDateGrid(panel,type);
        });
    }

    /// <summary>
    /// Wrap-view callback for one row: index points into currentAchieList, and the row is left
    /// unset when no message is found.
    /// </summary>
    private void showAchievementItem(WrapContentImpl<AchievementItem> impl , int index , int deindex )
    {
        if (currentAchieList.Count <= 0)
        {
            return;
        }
        TAchieID achieID = currentAchieList[index];
        TachieMsg value = null;
        if (Singleton<AchievementProxy>.instance.m_achiData.ContainsKey(achieID))
        {
            value = Singleton<AchievementProxy>.instance.m_achiData[achieID];
        }
        // Checked after m_achiData so a split entry wins when both dictionaries hold the same key.
        if (Singleton<AchievementListProxy>.instance.sparateAchiMsg.ContainsKey(achieID))
        {
            value = Singleton<AchievementListProxy>.instance.sparateAchiMsg[achieID];
        }
        if (value == null)
        {
            return;
        }
        AchievementItemVo vo = new AchievementItemVo();
        vo.index = index;
        vo.m_prizelv = value.prizelv;
        vo.m_id = achieID;
        vo.tag = (int)m_currentType;
        vo.m_name = Singleton<AchievementManger>.instance.displayName(achieID,value.prizelv);
        if (Singleton<AchievementManger>.instance.AchievementRedPoint.ContainsKey(m_currentType))
        {
            if (Singleton<AchievementManger>.instance.AchievementRedPoint[m_currentType].Contains(achieID.m_type))
            {
                vo.isRedPointItem = true;
            }
        }
        else {
            vo.isRedPointItem = false;
        }
        // Outside the All view the flag comes from isRedPoint; in All it is false.
        if (m_currentType != AchievementType.All)
        {
            vo.isRedPointItem = isRedPoint(achieID);
        }
        else {
            vo.isRedPointItem = false;
        }
        // Split entries never show a red dot.
        if (Singleton<AchievementListProxy>.instance.sparateAchiMsg.ContainsKey(vo.m_id))
        {
            vo.isRedPointItem = false;
        }
        impl.SetItem(index, vo);
    }

    private void handleLeftBtn(AchievementType type)
    {
        AchievementListPanel mPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<AchievementListPanel>(UIPath.AchievementListPanel,false);
        upDateGrid(mPanel,type);
    }
    /// <summary>
    /// Order matters: ItemSeparate reads the base ids already in the list, sorting needs both
    /// parts, and the callback is set before ResetContent redraws rows. An unknown category gives
    /// zero rows.
    /// </summary>
    public void upDateGrid(AchievementListPanel panel, AchievementType type)
    {
        currentAchieList.Clear();
        m_currentType = type;
        if (type == AchievementType.All)
        {
            currentAchieList.AddRange(Singleton<AchievementProxy>.instance.m_achiArr);
        }
        else if (Singleton<AchievementProxy>.instance.m_achiSum.ContainsKey(type))
        {
            currentAchieList.AddRange(Singleton<AchievementProxy>.instance.m_achiSum[type]);
        }
        // ItemSeparate returns a new list before AddRange runs, so the list is not changed while
        // it is enumerated.
        currentAchieList.AddRange(ItemSeparate(currentAchieList));
        currentAchieList.Sort(Sort_Type);
        panel.m_wrapImpl.Action_ShowItems = showAchievementItem;
        panel.m_wrapEx_achieve.ResetContent(currentAchieList.Count, true, false);
        if (type == AchievementType.All)
        {
            return;
        }
        List<int> list = new List<int>();
        for (int i = 0; i < currentAchieList.Count;i++ )
        {
            // One key per row, e.g. type 3, row 2 gives 4000 + 300 + 2 = 4302.
            int key = 4000 + (int)type*100 + i;
            list.Add(key);
        }
        Singleton<RedpointProxy>.instance.UpdateAddUpRedPoint(Singleton<AchievementManger>.instance.getType((int)type), list);
    }

    /// <summary>
    /// Order: non-split before split, red before plain, then (when both have data) unfinished
    /// before finished, then by type number ascending.
    /// </summary>
    private int Sort_Type( TAchieID x, TAchieID y)
    {
        bool con1 = Singleton<AchievementListProxy>.instance.sparateAchiMsg.ContainsKey(x);
        bool con2 = Singleton<AchievementListProxy>.instance.sparateAchiMsg.ContainsKey(y);
        if (con1 != con2)
        {
            return con2 ? -1 : 1;
        }
        bool isRe1 = isRedPoint(x);
        bool isRed2 = isRedPoint(y);
        if (isRe1 != isRed2)
        {
            return isRe1 ? -1 : 1;
        }
        if (Singleton<AchievementProxy>.instance.m_achiData.ContainsKey(x) && Singleton<AchievementProxy>.instance.m_achiData.ContainsKey(y))
        {
            // Finished means the prize level equals the table's max level for that type.
            bool id1IsComplete = (int)Singleton<AchievementProxy>.instance.m_achiData[x].prizelv == Singleton<AchievementTable>.instance.GetMaxlevel(x.m_type) ? true :false;
            bool id2IsComplete = (int)Singleton<AchievementProxy>.instance.m_achiData[y].prizelv == Singleton<AchievementTable>.instance.GetMaxlevel(y.m_type) ? true : false;
            if (id1IsComplete != id2IsComplete)
            {
                return id2IsComplete ? -1 : 1;
            }
        }
        return x.m_type < y.m_type ? -1 : 1;

    }

    /// <summary>
    /// Matches by type number only, so every level of a type in the current category's set counts
    /// as red.
    /// </summary>
    private bool isRedPoint(TAchieID id)
    {
        if (Singleton<AchievementManger>.instance.AchievementRedPoint.ContainsKey(m_currentType) && Singleton<AchievementManger>.instance.AchievementRedPoint[m_currentType].Contains(id.m_type))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Adds an entry (type, prizelv) for each id whose prize level is above 0 and below the max:
    /// max 5, prizelv 2 gives (type, 2); prizelv 0 or 5 gives none.
    /// </summary>
    private List<TAchieID> ItemSeparate(List<TAchieID> list)
    {
        m_sparateAchiMsg.Clear();
        List<TAchieID> newlist = new List<TAchieID>();
        foreach(TAchieID id in list)
        {
            if (Singleton<AchievementProxy>.instance.m_achiData.ContainsKey(id))
            {
                TachieMsg msg = Singleton<AchievementProxy>.instance.m_achiData[id];
                if (Singleton<AchievementTable>.instance.GetMaxlevel(id.m_type) > msg.prizelv )
                {
                    if (msg.prizelv > 0)
                    {
                        TAchieID new_id = new TAchieID(id.m_type, (int)msg.prizelv);
                        TachieMsg new_msg = new TachieMsg();
                        new_msg.progress = msg.progress;
                        new_msg.prizelv = msg.prizelv;
                        // Add throws if one pass makes the same (type, prizelv) key twice.
                        m_sparateAchiMsg.Add(new_id, new_msg);
                        newlist.Add(new_id);
                    }
                }
            }
        }

        return newlist;
    }

    public Dictionary<TAchieID, TachieMsg> sparateAchiMsg { get { return m_sparateAchiMsg; } } 

}
