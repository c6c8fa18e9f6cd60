using System.Collections.Generic;
using SDO;
using UnityEngine;

/// <summary>
/// The pages of one kind of activity, which that kind's proxy registers, red-points and fills.
/// </summary>
public class ActPages
{
    readonly HashSet<ActivityAllInfokey> m_Registered = new HashSet<ActivityAllInfokey>();
    readonly System.Func<ActivityAllInfokey, ActVo, bool> m_IsMine;
    readonly System.Func<ActVo, string> m_PagePath;
    readonly System.Action<ActPages, ActivityAllInfokey> m_Show;

    /// <summary>
    /// The pages of the activities of the mode, on the prefab at path; show fills an open page
    /// (by default as an ActGiftPanel).
    /// </summary>
    public ActPages(ActMode mode, string path, System.Action<ActPages, ActivityAllInfokey> show = null)
        : this((key, act) => act.Mode == (uint)mode, act => path, show)
    {
    }

    /// <summary>
    /// The pages of the activities of the big type, on the prefab at path, shown as ActGiftPanels.
    /// </summary>
    public ActPages(ActBigtype bigtype, string path)
        : this((key, act) => key.bigtype == bigtype, act => path, null)
    {
    }

    /// <summary>
    /// The pages of the activities isMine picks, on the prefab pagePath gives; show fills an open
    /// page (by default as an ActGiftPanel).
    /// </summary>
    public ActPages(System.Func<ActivityAllInfokey, ActVo, bool> isMine, System.Func<ActVo, string> pagePath, System.Action<ActPages, ActivityAllInfokey> show)
    {
        m_IsMine = isMine;
        m_PagePath = pagePath;
        m_Show = show ?? ((pages, key) => pages.ShowGiftPanel(key));
    }

    /// <summary>
    /// The keys of the pages registered so far.
    /// </summary>
    public IEnumerable<ActivityAllInfokey> Registered
    {
        get { return m_Registered; }
    }

    /// <summary>
    /// Registers the page of each of these activities with the proxy of the panel that lists it,
    /// and sets each page's red point to its claimable entries.
    /// </summary>
    public void RegisterEvent()
    {
        foreach (KeyValuePair<ActivityAllInfokey, List<ActivityAllInfo>> kv in Singleton<ActProxy>.instance.GetActivityAllInfo())
        {
            if (kv.Value.Count == 0 || kv.Value[0].act == null || !m_IsMine(kv.Key, kv.Value[0].act))
            {
                continue;
            }
            UpdateRedPoint(kv.Key);
            if (!m_Registered.Add(kv.Key))
            {
                continue;
            }
            ActPageInfo page = new ActPageInfo();
            page.eType = kv.Key;
            page.path = m_PagePath(kv.Value[0].act);
            page.ShowPanel = ShowPanel;
            page.UpdateInfo = UpdatePanel;
            if (kv.Value[0].act.TypePage == (uint)ActPageType.CUSTOM)
            {
                Singleton<ActOpenProxy>.instance.RegisterPage(page);
            }
            else if (kv.Value[0].act.TypePage == (uint)ActPageType.RECHANGEPAGE)
            {
                Singleton<ActRechangeProxy>.instance.RegisterPage(page);
            }
            else
            {
                Singleton<ActProxy>.instance.RegisterPage(page);
            }
        }
    }

    /// <summary>
    /// The page's object under the panel that lists it; null while that panel or page is not open.
    /// </summary>
    public Transform FindPage(ActivityAllInfokey key)
    {
        List<ActivityAllInfo> list = Singleton<ActProxy>.instance.GetListActivityAllInfo(key, true);
        if (list == null || list.Count == 0)
        {
            return null;
        }
        if (list[0].act.TypePage == (uint)ActPageType.CUSTOM)
        {
            return Singleton<ActOpenProxy>.instance.GetPanelComp(m_PagePath(list[0].act));
        }
        if (list[0].act.TypePage == (uint)ActPageType.RECHANGEPAGE)
        {
            return Singleton<ActRechangeProxy>.instance.GetPanelComp(m_PagePath(list[0].act));
        }
        return Singleton<ActProxy>.instance.GetPanelComp(m_PagePath(list[0].act));
    }

    /// <summary>
    /// The page's view of type V; null while the page is not open.
    /// </summary>
    public V FindView<V>(ActivityAllInfokey key) where V : Component
    {
        Transform page = FindPage(key);
        return page != null ? page.GetComponent<V>() : null;
    }

    /// <summary>
    /// Fills the open page's view of type V with the activity's entries, frame and config rows; a
    /// page whose activity has no config row (or, if needFrame, no frame) is left as it is.
    /// </summary>
    public void ShowPage<V>(ActivityAllInfokey key, bool needFrame, System.Action<V, List<ActivityInfo>, ActivityFrameInfo, List<ActVo>, ActVo> fill) where V : Component
    {
        V view = FindView<V>(key);
        if (view == null)
        {
            return;
        }
        List<ActivityInfo> infos;
        ActivityFrameInfo frame;
        List<ActVo> vos;
        ActVo vo;
        if (ReadActivity(key, needFrame, out infos, out frame, out vos, out vo))
        {
            fill(view, infos, frame, vos, vo);
        }
    }

    /// <summary>
    /// Fills the open page as an ActGiftPanel: its prize tiers, times, titles and top-up look.
    /// </summary>
    public void ShowGiftPanel(ActivityAllInfokey key)
    {
        ShowPage<ActGiftPanel>(key, true, (view, infos, frame, vos, vo) => FillGiftPanel(view, key, infos, frame, vos, vo));
    }

    /// <summary>
    /// Fills an ActGiftPanel with the activity's prize tiers, times, titles and top-up look.
    /// </summary>
    public static void FillGiftPanel(ActGiftPanel view, ActivityAllInfokey key, List<ActivityInfo> infos, ActivityFrameInfo frame, List<ActVo> vos, ActVo vo)
    {
        view.initview(infos, frame, vos, true);
        view.SetActInfo(frame.EndTime, frame.PrizeTime, vo.Mainttl, vo.Subttl, vo.TypeDesc);
        view.SetRechange(key.bigtype == ActBigtype.EActivityRechangeMoney || key.bigtype == ActBigtype.EActivityRechangeAct);
    }

    /// <summary>
    /// Reads the activity's entries, frame and config rows (vo the first); false when it has no
    /// config row, or (if needFrame) no frame.
    /// </summary>
    public static bool ReadActivity(ActivityAllInfokey key, bool needFrame, out List<ActivityInfo> infos, out ActivityFrameInfo frame, out List<ActVo> vos, out ActVo vo)
    {
        infos = Singleton<ActProxy>.instance.GetItemList(key.bigtype, key.type, true);
        frame = Singleton<ActProxy>.instance.GetActivityFrameInfo(key);
        vos = Singleton<ActConfigTable>.instance.GetItemList((uint)key.bigtype, (uint)key.type);
        vo = vos.Count > 0 ? vos[0] : null;
        return (!needFrame || frame != null) && vo != null;
    }

    /// <summary>
    /// Claims the prize of the activity entry.
    /// </summary>
    public static void ClaimPrize(int id)
    {
        SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Singleton<ActProxy>.instance.GetPrizeInfoReq(id));
    }

    void UpdateRedPoint(ActivityAllInfokey key)
    {
        List<ActivityAllInfo> list = Singleton<ActProxy>.instance.GetListActivityAllInfo(key, true);
        if (list == null || list.Count == 0)
        {
            return;
        }
        int count = 0;
        foreach (ActivityAllInfo info in list)
        {
            if (info.ActInfo.State == ActivityState.ActivityState_CanReceive && info.Frameinfo.Open == 1)
            {
                count++;
            }
        }
        Singleton<RedpointProxy>.instance.SetPointInfo(key.type + (int)key.bigtype * 100, count, (int)list[0].act.TypePage);
    }

    void ShowPanel(ActivityAllInfokey key)
    {
        m_Show(this, key);
    }

    void UpdatePanel(ActivityAllInfokey key)
    {
        if (!m_Registered.Contains(key))
        {
            return;
        }
        UpdateRedPoint(key);
        ShowPanel(key);
    }
}
