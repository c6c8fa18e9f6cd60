using System.Collections.Generic;
using SDO;
using UnityEngine;

/// <summary>
/// The card gift pages (ActMode.ACT_MODE_CARD): prize tiers of action cards, shown on the CardGift
/// page (an ActGiftPanel), whose buttons ActProxy handles.
/// </summary>
public class CardGiftProxy : Singleton<CardGiftProxy>
{
    readonly HashSet<ActivityAllInfokey> m_Registered = new HashSet<ActivityAllInfokey>();

    /// <summary>
    /// Registers the page of each activity of ActMode.ACT_MODE_CARD with the proxy of the panel
    /// that lists it, and sets each page's red point to its claimable entries.
    /// </summary>
    public void RegisterEvent()
    {
        foreach (KeyValuePair<ActivityAllInfokey, List<ActivityAllInfo>> kv in Singleton<ActProxy>.instance.GetActivityAllInfo())
        {
            if (kv.Value.Count == 0 || kv.Value[0].act == null || !IsMine(kv.Key, kv.Value[0].act))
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
            page.path = PagePath(kv.Value[0].act);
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

    string PagePath(ActVo act)
    {
        return UIPath.CardGift_prefabName;
    }

    bool IsMine(ActivityAllInfokey key, ActVo act)
    {
        return act.Mode == (uint)ActMode.ACT_MODE_CARD;
    }

    /// <summary>
    /// The page's object under the panel that lists it; null while that panel or page is not open.
    /// </summary>
    Transform FindPage(ActivityAllInfokey key)
    {
        List<ActivityAllInfo> list = Singleton<ActProxy>.instance.GetListActivityAllInfo(key, true);
        if (list == null || list.Count == 0)
        {
            return null;
        }
        if (list[0].act.TypePage == (uint)ActPageType.CUSTOM)
        {
            return Singleton<ActOpenProxy>.instance.GetPanelComp(PagePath(list[0].act));
        }
        if (list[0].act.TypePage == (uint)ActPageType.RECHANGEPAGE)
        {
            return Singleton<ActRechangeProxy>.instance.GetPanelComp(PagePath(list[0].act));
        }
        return Singleton<ActProxy>.instance.GetPanelComp(PagePath(list[0].act));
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
        Transform page = FindPage(key);
        if (page == null)
        {
            return;
        }
        ActGiftPanel view = page.GetComponent<ActGiftPanel>();
        if (view == null)
        {
            return;
        }
        List<ActivityInfo> infos = Singleton<ActProxy>.instance.GetItemList(key.bigtype, key.type, true);
        ActivityFrameInfo frame = Singleton<ActProxy>.instance.GetActivityFrameInfo(key);
        List<ActVo> vos = Singleton<ActConfigTable>.instance.GetItemList((uint)key.bigtype, (uint)key.type);
        ActVo vo = vos.Count > 0 ? vos[0] : null;
        if (frame == null || vo == null)
        {
            return;
        }
        view.initview(infos, frame, vos, true);
        view.SetActInfo(frame.EndTime, frame.PrizeTime, vo.Mainttl, vo.Subttl, vo.TypeDesc);
        view.SetRechange(key.bigtype == ActBigtype.EActivityRechangeMoney || key.bigtype == ActBigtype.EActivityRechangeAct);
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
