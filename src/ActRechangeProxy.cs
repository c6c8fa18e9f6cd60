/*
 * Builds and drives the recharge-activity window from activity data held by ActProxy.
 * ResetActivity keeps only open, in-time recharge-page activities with config items, sorts them by
 * the config's Option_8, and updates world-map menus. The panel talks back through static
 * ActivityRechangePanel events wired in RegisterEvent. Selecting an activity loads the first
 * registered page prefab with a usable path under the panel's page root, then a coroutine calls
 * every registered page's ShowPanel. Page providers must call RegisterPage, and ResetActivity must
 * fill the lists, before a selection can show content.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ActRechangeProxy : Singleton<ActRechangeProxy>
{
    /// <summary>
    /// Replaced on each ResetActivity from ActProxy; GetBigKey indexes it, so sorting needs it set
    /// and holding a non-empty list for every shown key.
    /// </summary>
    public Dictionary<ActivityAllInfokey,List<ActivityAllInfo>> m_ActivityAllInfo;
    public Dictionary<ActivityAllInfokey, SDO.ActivityFrameInfo> m_ActFrameInfo;//活动UI信息
    /// <summary>
    /// Pages per activity key, in registration order; a key with no list shows the "open soon"
    /// state instead of a page.
    /// </summary>
    public Dictionary<ActivityAllInfokey, List<ActPageInfo>> m_RegisteredPages = new Dictionary<ActivityAllInfokey, List<ActPageInfo>>();

    #region Activity
    /// <summary>
    /// Current selection. A bigtype of None means no activity was asked for, so ShowActivityPanel
    /// falls back to the first entry.
    /// </summary>
    public ActivityAllInfokey m_iSelectBigType = new ActivityAllInfokey(ActBigtype.None,0);
    /*小活动界面要在大活动界面显示，需要增加别的自定义活动，而不是已开活动的话，下面相应的字段都要修改*/
    //活动基本信息
    private Dictionary<ActivityAllInfokey, Dictionary<ActivityAllInfokey, ActivityAllInfo>> m_Activitys = new Dictionary<ActivityAllInfokey, Dictionary<ActivityAllInfokey, ActivityAllInfo>>();
    /// <summary>
    /// Panel item indexes map straight into this list, so it must stay sorted whenever it changes.
    /// </summary>
    private List<ActivityAllInfokey> m_ShowingActivitys = new List<ActivityAllInfokey>();//根据顺序显示的活动集合
    /// <summary>
    /// Page prefab paths instantiated by ActivitySelected; ExitActivityPanel releases their assets
    /// and caches.
    /// </summary>
    private List<string> PathList = new List<string>();//记录加载过的活动面板
    #endregion 
    #region 外部接口
    public ActRechangeProxy()
    {
    }
    /// <summary>
    /// Subscribes the four panel events; each call adds one more subscription to each.
    /// </summary>
    public void RegisterEvent()
    {//监听界面事件
        ActivityRechangePanel.Action_Destroy += DestroyActivityPanel;
        ActivityRechangePanel.Action_Exit += ExitActivityPanel;
        ActivityRechangePanel.Action_ActivitySelected += ActivitySelected;
        ActivityRechangePanel.Action_ShowActivityItem += ShowActivityItem;
    }
    ~ActRechangeProxy()
    {
    }
    /// <summary>
    /// Appends without checking for duplicates; order matters because ActivitySelected opens the
    /// first entry with a non-empty path.
    /// </summary>
    public void RegisterPage(ActPageInfo info)
    {//添加页签
        ActivityAllInfokey big = info.eType;
        //往页签表里添加项目
        if (!m_RegisteredPages.ContainsKey(big))
            m_RegisteredPages[big] = new List<ActPageInfo>();
        m_RegisteredPages[big].Add(info);
    }
    /// <summary>
    /// Stores the requested key first, because the panel loads asynchronously and the callback
    /// reads the field later.
    /// </summary>
    public void ShowActivityPanel(ActivityAllInfokey index_select)
    {//显示活动界面

        m_iSelectBigType = index_select;
        SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.ActivityRechangePanel, (GameObject go) =>
        {
            ActivityRechangePanel panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<ActivityRechangePanel>(UIPath.ActivityRechangePanel);

            // Server time in seconds, shown using the date format from the string table.
            int time = TimeManager.instance.GetServerSeconds();
            string timestr = DateTimeUtils.TimeFormat(time, StringTableReader.instance.GetItem("yyyy_mm_dd"));
            panel.SetTime(timestr);

            if (m_iSelectBigType.bigtype != ActBigtype.None)
            {//从活动提示选择了指定的活动
                // Linear search on both bigtype and type. With showing list [A, B, C] and a
                // request matching B, index becomes 1; with no match it stays -1 and
                // ActivitySelected returns early, leaving the selection unchanged.
                int index = -1;
                for (int i = 0; i < m_ShowingActivitys.Count; i++)
                {
                    if (m_ShowingActivitys[i].bigtype == m_iSelectBigType.bigtype)
                    {
                        if (m_ShowingActivitys[i].type == m_iSelectBigType.type)
                        {
                            index = i;
                            break;
                        }
                    }
                }
                ActivitySelected(index);
                panel.ResetActivitys(m_ShowingActivitys.Count, false);
            }
            else
            {
                panel.ResetActivitys(m_ShowingActivitys.Count, true);
                ActivitySelected(0);
            }
        });

    }

    /// <summary>
    /// Panel callback for filling one list item; issame marks the item equal to the current
    /// selection as highlighted.
    /// </summary>
    void ShowActivityItem(int index, int deindex)
    {//活动业务封装好 界面才可以显示活动
        if (index < 0 || index >= m_ShowingActivitys.Count) return;
        ActivityRechangePanel panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<ActivityRechangePanel>(UIPath.ActivityRechangePanel, false);
        if (panel == null) return;
        ActivityAllInfokey info = m_ShowingActivitys[index];
        if (!m_Activitys.ContainsKey(info))
            return;
        string name = GetBigName(info);
        bool issame = info.bigtype == m_iSelectBigType.bigtype && info.type == m_iSelectBigType.type;
        string icon = GetIconName(info);
        //第一个框选中 显示第一个页签信息
        panel.SetActivityItem(index, icon, name, true, issame,info);//查看上一个选中的是否是同类活动 是的话直接调用活动接口
    }
    #endregion

    #region interface

    /// <summary>
    /// 点击活动项目选择活动
    /// </summary>
    /// <param name="index"></param>
    void ActivitySelected(int index)
    {//选中活动子界面
        // Passing false to GetPanelComp yields null when the panel is not open, so nothing happens
        // before the window exists.
        ActivityRechangePanel panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<ActivityRechangePanel>(UIPath.ActivityRechangePanel, false);
        if (panel == null) return;
        if (index < 0 || index >= m_ShowingActivitys.Count) return;
        m_iSelectBigType = m_ShowingActivitys[index];
        if (!m_Activitys.ContainsKey(m_iSelectBigType))
            return;

        string name = GetBigName(m_iSelectBigType);
        string icon = GetIconName(m_iSelectBigType);

        panel.SetActivityItem(index, icon, name, true, true, m_iSelectBigType);

        // All pages are hidden before one is shown, so only the chosen activity's page remains
        // visible.
        panel.HideAllPage(); 
        if (!m_RegisteredPages.ContainsKey(m_iSelectBigType)) 
        {
             
            panel.SetOpenSoon(true);
            return;
        }

        panel.SetOpenSoon(false);
        string selectPage = string.Empty;

        foreach (ActPageInfo data in m_RegisteredPages[m_iSelectBigType])
        {
            // Entries without a path only receive callbacks and cannot supply the page prefab.
            if (data.path == null || data.path == string.Empty) continue;
            selectPage = data.path;
            break;
        }
        if (selectPage == string.Empty) { panel.SetOpenSoon(true); return; }


        // Reuses an instance already under the panel; otherwise the prefab is loaded, parented to
        // m_PageRoot and its path recorded for later cleanup.
        Transform t = GetPanelComp(selectPage);
        if (t != null)
        {
            t.gameObject.SetActive(true);
            CallBackActivitySelected(t.gameObject);
        }
        else
        {
            PathList.Add(selectPage);
            GameObject o = Singleton<ActProxy>.instance.AddActPanel(selectPage);
            GameObject find = GameUtils.AddChild(panel.m_PageRoot, o);
            BasePanel pm = find.GetComponent<BasePanel>();
            pm.panelType = PanelType.Normal;
            find.Show(true);
            CallBackActivitySelected(find);
        }
    }


    /// <summary>
    /// 获取活动子界面
    /// </summary>
    /// <param name="panelpath"></param>
    /// <returns></returns>
    public Transform GetPanelComp(string panelpath)
    {
        // Unity names instantiated objects with a "(Clone)" suffix, so "UI/Act/BuyItem" is
        // searched as "BuyItem(Clone)" under the recharge panel.
        string[] namelist = panelpath.Split(new char[] { '/' });
        string path = namelist[namelist.Length - 1] + "(Clone)";
        ActivityRechangePanel panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<ActivityRechangePanel>(UIPath.ActivityRechangePanel, false);

        if (panel == null) return null;
        return AvatarTool.FindChildByName(panel.transform, path);
    }

    /// <summary>
    /// Returns an empty string for unknown keys instead of throwing.
    /// </summary>
    string GetBigName(ActivityAllInfokey key)
    {
        if (!m_Activitys.ContainsKey(key))
            return string.Empty;

       return m_Activitys[key][key].act.TypeDesc;
    }
    string GetIconName(ActivityAllInfokey key)
    {
        if (!m_Activitys.ContainsKey(key))
            return string.Empty;
        return m_Activitys[key][key].act.iconName;
    }

    IEnumerator ECallBackActivitySelected(GameObject go)
    {
        // An inactive page gets one frame before the callbacks run.
        if (!go.activeSelf)
            yield return null;
        if (!m_RegisteredPages.ContainsKey(m_iSelectBigType))
        {
            yield break;
        }
        if (m_RegisteredPages.ContainsKey(m_iSelectBigType))
        {
            // Reads m_iSelectBigType when it resumes, not when the coroutine started, so it
            // notifies the pages of whichever activity is selected then.
            foreach (ActPageInfo observer in m_RegisteredPages[m_iSelectBigType])
            {
                if (observer.ShowPanel != null)
                {
                    observer.ShowPanel(m_iSelectBigType);
                }
            }
        }
    }

    void CallBackActivitySelected(GameObject go)
    {
        ActivityRechangePanel panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<ActivityRechangePanel>(UIPath.ActivityRechangePanel, false);
        if (panel == null)
            return;
        // Stops every coroutine on the panel, so a pending notification from an earlier selection
        // cannot fire after a newer one.
        panel.StopAllCoroutines();
        panel.StartCoroutine(ECallBackActivitySelected(go));
    }

    /// <summary>
    /// Rebuilds the activity lists from scratch; it assumes every entry in the info table has at
    /// least one item, since it reads Value[0].
    /// </summary>
    public void ResetActivity()
    {//活动该拿数据了
        m_ShowingActivitys.Clear();
        m_Activitys.Clear();
        m_ActivityAllInfo = Singleton<ActProxy>.instance.GetActivityAllInfo();
        m_ActFrameInfo = Singleton<ActProxy>.instance.Getm_ActFrameInfo();
        List<ActivityAllInfokey> keylist = new List<ActivityAllInfokey>();
        foreach (var key in m_ActivityAllInfo)
        {
            // Keeps only recharge-page activities; ActBatch 1 ones also need ShareProxy.IsOpen.
            if (key.Value[0].act.TypePage != (uint)ActPageType.RECHANGEPAGE) continue;
            if (key.Value[0].act.ActBatch == 1&&!ShareProxy.IsOpen()) continue;
            ActivityAllInfokey bigtype = key.Key;
            // Skips an activity without frame info, not opened (Open != 1), with no config items,
            // whose PrizeTime has passed, or whose PreTime is still ahead of server time.
            if (!m_ActFrameInfo.ContainsKey(key.Key) || m_ActFrameInfo[key.Key].Open != 1 ||
                Singleton<ActConfigTable>.instance.GetItemList((uint)key.Key.bigtype, (uint)key.Key.type).Count == 0||
                m_ActFrameInfo[key.Key].PrizeTime < TimeManager.instance.GetServerSeconds() ||
                key.Value[0].act.PreTime > TimeManager.instance.GetServerSeconds()) continue;
            #region  添加自定义数据
            if (!m_Activitys.ContainsKey(bigtype))
            {
                m_Activitys[bigtype] = new Dictionary<ActivityAllInfokey, ActivityAllInfo>();
            }
            // Type ranges pick a world-map menu: 30-39 adds DoubleExp, 40-49 DoubleGift, 50-59
            // DoubleDance, each only when the frame is open and with the key stored on
            // TitleGiftProxy. A type of 35 therefore adds DoubleExp.
            if (key.Key.type >= 30)
            {
                //有替换的双倍活动
                if (key.Key.type < 40)
                {//双倍活动
                    if (key.Value[0].Frameinfo.Open == 1)
                    {//双倍经验这样有了活动界面就可以双倍经验 不用进入活动界面拿判断条件 其他替换类活动类似
                        WorldMapManager.instance.AddMenu(WorldMapManager.MenuType.DoubleExp);
                        Singleton<TitleGiftProxy>.instance.DoubelIndex19 = key.Key;

                    }
                }
            }
            if (key.Key.type >= 40)
            {

                if (key.Key.type < 50)
                {
                    if (key.Value[0].Frameinfo.Open == 1)
                    {
                        WorldMapManager.instance.AddMenu(WorldMapManager.MenuType.DoubleGift);
                        Singleton<TitleGiftProxy>.instance.DoubelIndex20 = key.Key;
                    }
                }
            }
            if (key.Key.type >= 50)
            {
                if (key.Key.type < 60)
                {
                    if (key.Value[0].Frameinfo.Open == 1)
                    {
                        WorldMapManager.instance.AddMenu(WorldMapManager.MenuType.DoubleDance);
                        Singleton<TitleGiftProxy>.instance.DoubelIndex21 = key.Key;
                    }
                }
            }
            // Keys come from a dictionary, so each key is added once per rebuild.
            m_Activitys[bigtype].Add(key.Key, key.Value[0]);

            if (!m_ShowingActivitys.Contains(bigtype))
            {

                m_ShowingActivitys.Add(bigtype);
                m_ShowingActivitys.Sort(Compare_Member);
            }
            keylist.Add(key.Key);
            #endregion

        }
        // Final sort after the loop, which also covers the case where nothing was added.
        m_ShowingActivitys.Sort(Compare_Member);
        #region  刷新自定义活动是否显示界面
        ActivityRechangePanel panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<ActivityRechangePanel>(UIPath.ActivityRechangePanel, false);
        if (panel != null)
        {
            // An already open panel is resized to the new count.
            panel.ResetActivitys(m_ShowingActivitys.Count, false);
        }
        if (m_ShowingActivitys.Count == 0)
        {
            // The world-map entry for this window is shown only when at least one activity
            // qualifies.
            WorldMapManager.instance.RemoveMenu(WorldMapManager.MenuType.CustomActivity2);
        }
        else
        {
            WorldMapManager.instance.AddMenu(WorldMapManager.MenuType.CustomActivity2);
        }
        // Reselects the first activity; this has no effect while the panel is closed.
        ActivitySelected(0);
        #endregion

    }
    #region tools

    /// <summary>
    /// Ascending by Option_8. An activity without a config row gets 0 and sorts first; equal keys
    /// have no guaranteed order because List.Sort is unstable.
    /// </summary>
    int Compare_Member(ActivityAllInfokey a, ActivityAllInfokey b)
    {

        if (GetBigKey(a) < GetBigKey(b))
            return -1;
        else if (GetBigKey(a) > GetBigKey(b))
            return 1;
        else
            return 0;
    }
    uint GetBigKey(ActivityAllInfokey bigtype)
    {
       // The config row comes from the ID of the key's first ActivityAllInfo.
       ActVo vo = Singleton<ActConfigTable>.instance.GetItem((uint)m_ActivityAllInfo[bigtype][0].ActInfo.ID);
        if (vo == null)
            return 0;
        return vo.Option_8;
    }
    #endregion
    /// <summary>
    /// Releases each recorded page asset, drops its cached copy under the "assets/customassets/"
    /// prefix, clears texture caches, destroys the panel and rebuilds the data.
    /// </summary>
    private void ExitActivityPanel()
    {//重置
        foreach (var item in PathList)
        {
            if (Singleton<ResourceManager>.instance.IsLoaded(item))
            {
                Singleton<ResourceManager>.instance.DestroyAsset(item);
            }
            Singleton<ResourceManager>.instance.RemoveCache("assets/customassets/" + item);
        }
        TextureLoader.instance.ClearAssetCaches();
        SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.ActivityRechangePanel, false, true);
        ResetActivity();
    }

    private void DestroyActivityPanel()
    {
        // Resets the selection so the next ShowActivityPanel takes the default path and selects
        // the first activity.
        m_iSelectBigType = new ActivityAllInfokey(ActBigtype.None, Int32.MaxValue);
    }
    #endregion
}
