/*
 * Builds and drives the list of activities shown in the activity panel, and which page each one
 * opens. ResetActivity pulls activity data from ActProxy, filters it, and fills m_Activitys and
 * the sorted m_ShowingActivitys, whose indices are the panel's slot indices; it also toggles
 * world-map menus and then selects slot 0. ShowActivityPanel loads the panel asynchronously and
 * reselects the remembered key, while RegisterEvent hooks the panel's events to ShowActivityItem,
 * ActivitySelected, ExitActivityPanel and DestroyActivityPanel. Pages added through RegisterPage
 * supply, per key, the prefab path to instantiate and the ShowPanel callbacks, which run from a
 * coroutine once the page object is shown.
 */
using System.Collections.Generic;
using SDO;
using UnityEngine;


/// <summary>
/// Dictionary key made of a big type and a sub type; default struct equality compares both fields,
/// so two keys match only when both are equal.
/// </summary>
public struct ActivityAllInfokey
{
    public ActBigtype bigtype;
    public int type;

    public ActivityAllInfokey(ActBigtype _bigtype, int _type)
    {
        this.bigtype = _bigtype;
        this.type = _type;
    }
}

/// <summary>
/// Bundles the frame info, activity info and config record of one activity; ResetActivity reads
/// only the first element of each list it gets from ActProxy.
/// </summary>
public class ActivityAllInfo
{
    public SDO.ActivityFrameInfo Frameinfo;
    public SDO.ActivityInfo ActInfo;
    public ActVo act;
}

/// <summary>
/// 页面信息
/// </summary>
public class ActPageInfo
{
    /// <summary>
    /// Key under which RegisterPage files this page; it is matched against the selected key.
    /// </summary>
    public ActivityAllInfokey eType;
    public string path;
    /// <summary>
    /// Invoked with the selected key by ECallBackActivitySelected after the page object has been
    /// shown.
    /// </summary>
    public System.Action<ActivityAllInfokey> ShowPanel;
    public System.Action<ActivityAllInfokey> UpdateInfo;
}

/// <summary>
/// 活动面板槽信息
/// </summary>
/// 
public class ActOpenProxy : Singleton<ActOpenProxy>
{
    /// <summary>
    /// The outer key is a showing key; ResetActivity stores the inner entry under that same key,
    /// which GetBigName and GetIconName read through [key][key].
    /// </summary>
    Dictionary<ActivityAllInfokey, Dictionary<ActivityAllInfokey, ActivityAllInfo>> m_Activitys
        = new Dictionary<ActivityAllInfokey, Dictionary<ActivityAllInfokey, ActivityAllInfo>>();

    /// <summary>
    /// Replaced from ActProxy on each ResetActivity and stays null until the first call; GetBigKey
    /// indexes into it.
    /// </summary>
    public Dictionary<ActivityAllInfokey, List<ActivityAllInfo>> m_ActivityAllInfo;
    public Dictionary<ActivityAllInfokey, SDO.ActivityFrameInfo> m_ActFrameInfo;
    public Dictionary<ActivityAllInfokey, List<ActPageInfo>> m_RegisteredPages = new Dictionary<ActivityAllInfokey, List<ActPageInfo>>();

    /// <summary>
    /// Current selection; a bigtype of None means no preselection, so ShowActivityPanel falls back
    /// to slot 0.
    /// </summary>
    public ActivityAllInfokey m_iSelectBigType = new ActivityAllInfokey(ActBigtype.None, 0);

    List<ActivityAllInfokey> m_ShowingActivitys = new List<ActivityAllInfokey>();
    /// <summary>
    /// Prefab paths instantiated as pages, released by ExitActivityPanel.
    /// </summary>
    List<string> PathList = new List<string>();

    public ActOpenProxy()
    {

    }

    /// <summary>
    /// Handlers are added with +=, so each call subscribes them again. The CustomActivity1 menu
    /// stays removed until ResetActivity finds at least one activity to show.
    /// </summary>
    public void RegisterEvent()
    {
        OpenActivityPanel.Action_Destroy += DestroyActivityPanel;
        OpenActivityPanel.Action_Exit += ExitActivityPanel;
        OpenActivityPanel.Action_ActivitySelected += ActivitySelected;
        OpenActivityPanel.Action_ShowActivityItem += ShowActivityItem;

		SingletonMonoBehaviour<WorldMapManager>.instance.RemoveMenu(WorldMapManager.MenuType.CustomActivity1);
    }

    ~ActOpenProxy()
    {

    }

    /// <summary>
    /// Several pages may share one key: ActivitySelected instantiates only the first non-empty path
    /// among them, while every ShowPanel of that key is invoked.
    /// </summary>
    public void RegisterPage(ActPageInfo info)
    {
        ActivityAllInfokey key = info.eType;
        if (!m_RegisteredPages.ContainsKey(key))
        {
            m_RegisteredPages[key] = new List<ActPageInfo>();
        }
        m_RegisteredPages[key].Add(info);
    }

    public void ShowActivityPanel(ActivityAllInfokey index_select)
    {
        // Stored before the async load, so the callback below reads the key set here unless
        // something changes it meanwhile.
        this.m_iSelectBigType = index_select; 
        SingletonBehaviour<UIManager>.instance.AddPanelStartAsync(UIPath.OpenActivityPanel,
            (go) =>
            {
                OpenActivityPanel panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<OpenActivityPanel>(UIPath.OpenActivityPanel);

                int ser_time = Singleton<TimeManager>.instance.GetServerSeconds();
                string str_time = DateTimeUtils.TimeFormat(ser_time, Singleton<StringTableReader>.instance.GetItem("yyyy_mm_dd"));
                panel.SetTime(str_time);



                // With a preselected key, its slot is searched for; if it is not showing, i_index
                // stays -1 and ActivitySelected returns without changing anything.
                if (m_iSelectBigType.bigtype != ActBigtype.None)
                {
                    int i_index = -1;
                    for (int i = 0; i < m_ShowingActivitys.Count; i++)
                    {
                        if (m_ShowingActivitys[i].bigtype == m_iSelectBigType.bigtype&&
                            m_ShowingActivitys[i].type == m_iSelectBigType.type)
                        {
                            i_index = i;
                            break;
                        }
                    }
                    ActivitySelected(i_index);
                    panel.ResetActivitys(m_ShowingActivitys.Count, false);
                }
                else
                {
                    // With no preselection, slot 0 is selected after the slots are reset.
                    panel.ResetActivitys(m_ShowingActivitys.Count, true);
                    ActivitySelected(0);
                }
            });
    }

    /// <summary>
    /// 设置活动ITEM
    /// </summary>
    /// <param name="index">此面板槽的Indx</param>
    /// <param name="deindex">禁用的</param>
    void ShowActivityItem(int index, int deindex)
    {
        // Called by the panel for each slot; indices outside the showing list are ignored.
        if (index < 0 || index >= m_ShowingActivitys.Count)
        {
            return;
        }

        OpenActivityPanel panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<OpenActivityPanel>(UIPath.OpenActivityPanel);
        if (panel == null) { return; }

        ActivityAllInfokey bigtype = m_ShowingActivitys[index];
        if (!m_Activitys.ContainsKey(bigtype))
        {
            return;
        }

        string bigname = GetBigName(bigtype);
        // True only for the slot whose key equals the current selection, so only that slot is
        // flagged as selected.
        bool bis = (bigtype.bigtype == m_iSelectBigType.bigtype&&
            bigtype.type == m_iSelectBigType.type);
        string iconname = GetIconName(bigtype);
        panel.SetActivityItem(index, iconname, bigname, true, bis, bigtype);
    }

    /// <summary>
    /// 点击某个活动类型时，头部大类显示对应活动的页签，如果该数组里只有1个元素，则活动页签不显示了
    /// </summary>
    private void ActivitySelected(int index)
    {
        OpenActivityPanel panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<OpenActivityPanel>(UIPath.OpenActivityPanel);
        if (panel == null) { return; }

        if (index < 0 || index >= m_ShowingActivitys.Count)
        {
            return;
        }

        // The selection is updated before the m_Activitys check, so it keeps the new key even if
        // the method returns early.
        m_iSelectBigType = m_ShowingActivitys[index];

        if (!m_Activitys.ContainsKey(m_iSelectBigType))
        {
            return;
        }

        string bigname = GetBigName(m_iSelectBigType);
        string iconname = GetIconName(m_iSelectBigType);
        panel.SetActivityItem(index, iconname, bigname, true, true, m_iSelectBigType);

        //
        // 当切换活动类型时，隐藏所有活动页签，
        // 调用活动页签对应的显示函数
        //
        panel.HideAllPage();

        // 当又激活活动中没有添加任何页面信息时，显示预告面板
        if (!m_RegisteredPages.ContainsKey(m_iSelectBigType))
        {

            // No pages are registered for this key, so the coming-soon view is shown instead.
            panel.SetOpenSoon(true);
            return;
        }
        panel.SetOpenSoon(false);

        string path = string.Empty;

        // The first page with a non-null, non-empty path wins; if none has one, path stays empty
        // and the coming-soon view is shown.
        foreach (ActPageInfo info in m_RegisteredPages[m_iSelectBigType])
        {
            if (info.path != null && info.path != string.Empty)
            {
                path = info.path;
                break;
            }
        }

        if (path == string.Empty)
        {
            panel.SetOpenSoon(true);
            return;
        }

        // An existing instance is found by its clone name and reused; otherwise the prefab is
        // loaded through ActProxy, parented under m_PageRoot, and its path is recorded for cleanup
        // on exit.
        Transform trans = GetPanelComp(path);
        if (trans != null)
        {
            // The callback starts before SetActive(true); the coroutine waits one frame while the
            // object is inactive, so the page is active when ShowPanel runs.
            CallBackActivitySelected(trans.gameObject);
            trans.gameObject.SetActive(true);
        }
        else
        {

            {
                PathList.Add(path);
                GameObject go = Singleton<ActProxy>.instance.AddActPanel(path);
                GameObject go2 = GameUtils.AddChild(panel.m_PageRoot, go);
                BasePanel baseP = go2.GetComponent<BasePanel>();
                baseP.panelType = PanelType.Normal;

                Utility.Show(go2, true);
                CallBackActivitySelected(go2);
            }
        }
    }

    /// <summary>
    /// Derives the instance name from the last path segment, e.g. "ui/act/PageA" gives
    /// "PageA(Clone)", and searches for it below the activity panel; returns null when the panel is
    /// not loaded.
    /// </summary>
    public Transform GetPanelComp(string panelpath)
    {
        string[] strs = panelpath.Split('/');
        string name = strs[strs.Length - 1] + "(Clone)";

        OpenActivityPanel panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<OpenActivityPanel>(UIPath.OpenActivityPanel);
        if (panel == null) { return null; }

        return AvatarTool.FindChildByName(panel.transform, name);
    }

    string GetBigName(ActivityAllInfokey key)
    {
        if (!m_Activitys.ContainsKey(key))
        {
            return string.Empty;
        }
        // Relies on ResetActivity having stored the inner entry under the same key as the outer
        // one.
        return m_Activitys[key][key].act.TypeDesc;
    }

    string GetIconName(ActivityAllInfokey key)
    {
        if (!m_Activitys.ContainsKey(key))
        {
            return string.Empty;
        }
        return m_Activitys[key][key].act.iconName;

    }

    /// <summary>
    /// 回调活动选择
    /// </summary>
    /// <param name="go">active=true的go</param>
    void CallBackActivitySelected(UnityEngine.GameObject go)
    {
        OpenActivityPanel panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<OpenActivityPanel>(UIPath.OpenActivityPanel);

        if (panel == null) { return; }

        // Stopping the panel's coroutines cancels a callback still pending from an earlier
        // selection, so only the latest selection's ShowPanel calls run.
        panel.StopAllCoroutines();
        panel.StartCoroutine(ECallBackActivitySelected(go));
    }

    System.Collections.IEnumerator ECallBackActivitySelected(UnityEngine.GameObject go)
    {
        if (!go.activeSelf)
        {
            yield return null;
        }

        // The selection is read again after the wait, so the pages notified are those of the key
        // selected at that moment.
        if (!this.m_RegisteredPages.ContainsKey(this.m_iSelectBigType))
        {
            yield break;
        }

        if (this.m_RegisteredPages.ContainsKey(this.m_iSelectBigType))
        {
            foreach (ActPageInfo observer in this.m_RegisteredPages[this.m_iSelectBigType])
            {
                if (observer.ShowPanel != null)
                {
                    observer.ShowPanel(this.m_iSelectBigType);
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds everything from scratch: both collections are cleared, fresh data is read, each
    /// activity is filtered, then the panel, the menu and the selection are refreshed.
    /// </summary>
    public void ResetActivity()
    {
        m_ShowingActivitys.Clear();
        m_Activitys.Clear();
        m_ActivityAllInfo = Singleton<ActProxy>.instance.GetActivityAllInfo();
        m_ActFrameInfo = Singleton<ActProxy>.instance.Getm_ActFrameInfo();

        List<ActivityAllInfokey> frmaekey = new List<ActivityAllInfokey>();
        foreach (var kv in m_ActivityAllInfo)
        {
            // Only entries whose first activity has TypePage 1 are considered.
            if (kv.Value[0].act.TypePage != 1u) continue;

            //分享时特殊处理，如果活动没有打开并且是类型1就不显示
            if (kv.Value[0].act.ActBatch == 1 && !ShareProxy.IsOpen())
            {
                continue;
            }

            ActivityAllInfokey bigtype = kv.Key;
            // The frame info must exist and be open.
            if (!m_ActFrameInfo.ContainsKey(kv.Key) || m_ActFrameInfo[kv.Key].Open != 1)
            {
                continue;
            }

            if (Singleton<ActConfigTable>.instance.GetItemList((uint)kv.Key.bigtype, (uint)kv.Key.type).Count == 0)
            {
                continue;
            }

            /// 活动奖励领取时间
            if (m_ActFrameInfo[kv.Key].PrizeTime < Singleton<TimeManager>.instance.GetServerSeconds())
            {
                continue;
            }
            
            // 活动预告
            if (kv.Value[0].act.PreTime > Singleton<TimeManager>.instance.GetServerSeconds())
            {
                continue;
            }

            if (!m_Activitys.ContainsKey(bigtype))
            {
                m_Activitys[bigtype] = new Dictionary<ActivityAllInfokey, ActivityAllInfo>();
            }

           
            //活动菜单栏处理
            if (kv.Key.type >= 30)
            {
                if (kv.Key.type < 40)
                {
                    if (kv.Value[0].Frameinfo.Open == 1)
                    {
						SingletonMonoBehaviour<WorldMapManager>.instance.AddMenu(WorldMapManager.MenuType.DoubleExp);
                        Singleton<TitleGiftProxy>.instance.DoubelIndex19 = kv.Key;
                    }
                }
            }

            if (kv.Key.type >= 40)
            {
                if (kv.Key.type < 50)
                {
                    if (kv.Value[0].Frameinfo.Open == 1)
                    {
						SingletonMonoBehaviour<WorldMapManager>.instance.AddMenu(WorldMapManager.MenuType.DoubleGift);
                        Singleton<TitleGiftProxy>.instance.DoubelIndex20 = kv.Key;
                    }
                }
            }

            if (kv.Key.type >= 50)
            {
                if (kv.Key.type < 60)
                {
                    if (kv.Value[0].Frameinfo.Open == 1)
                    {
						SingletonMonoBehaviour<WorldMapManager>.instance.AddMenu(WorldMapManager.MenuType.DoubleDance);
                        Singleton<TitleGiftProxy>.instance.DoubelIndex21 = kv.Key;
                    }
                }
            }

            // Each key of m_ActivityAllInfo is visited once after the Clear above, so this Add
            // never meets a duplicate key.
            m_Activitys[bigtype].Add(kv.Key, kv.Value[0]);
            if (!m_ShowingActivitys.Contains(bigtype))
            {
                m_ShowingActivitys.Add(bigtype);
                // Re-sorted after each insertion, ascending by the config value from GetBigKey.
                m_ShowingActivitys.Sort(Compare_Member);
            }
            frmaekey.Add(kv.Key);
        }

        OpenActivityPanel panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<OpenActivityPanel>(UIPath.OpenActivityPanel);
        if (panel != null)
        {
            // Slot count is refreshed only if the panel is currently loaded.
            panel.ResetActivitys(m_ShowingActivitys.Count, false);
        }

        //菜单栏处理
        if(m_ShowingActivitys.Count == 0)
        {
			SingletonMonoBehaviour<WorldMapManager>.instance.RemoveMenu(WorldMapManager.MenuType.CustomActivity1);
        }
        else
        {
			SingletonMonoBehaviour<WorldMapManager>.instance.AddMenu(WorldMapManager.MenuType.CustomActivity1);
        }

        // Does nothing when the panel is not loaded or no activity passed the filters.
        ActivitySelected(0);
    }


    /// <summary>
    /// Orders keys ascending by GetBigKey.
    /// </summary>
    int Compare_Member(ActivityAllInfokey a, ActivityAllInfokey b)
    {
        if (GetBigKey(a) < GetBigKey(b))
        {
            return -1;
        }
        else if (GetBigKey(a) > GetBigKey(b))
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }

    uint GetBigKey(ActivityAllInfokey bigtype)
    {
        // Looks up the config record by the ActInfo ID of the first entry for this key; a missing
        // record sorts as 0.
        ActVo act = Singleton<ActConfigTable>.instance.GetItem((uint)m_ActivityAllInfo[bigtype][0].ActInfo.ID);
        if (act == null) { return 0; }

        return act.Option_8;
    }

    /// <summary>
    /// Releases each recorded page asset and its cache entry, clears texture caches, destroys the
    /// panel, then rebuilds the activity lists.
    /// </summary>
    private void ExitActivityPanel()
    {
        foreach (string path in PathList)
        {
            if (Singleton<ResourceManager>.instance.IsLoaded(path)) Singleton<ResourceManager>.instance.DestroyAsset(path);
            Singleton<ResourceManager>.instance.RemoveCache("assets/customassets/" + path);
        }
        SingletonMonoBehaviour<TextureLoader>.instance.ClearAssetCaches();

        SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.OpenActivityPanel, false, true);
		ResetActivity();
    }

    private void DestroyActivityPanel()
    {
        // Resets the selection with bigtype None, so the next ShowActivityPanel treats it as no
        // preselection and selects slot 0.
        m_iSelectBigType = new ActivityAllInfokey(ActBigtype.None, int.MaxValue);
    }
}
