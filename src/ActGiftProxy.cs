using System.Collections.Generic;
using SDO;
using UnityEngine;

/// <summary>
/// The activity pages that list prize tiers (ActMode.ACT_MODE_GIFT, on ActGiftPanel) and the share
/// pages (ActMode.ACT_MODE_SHARE, on ShareGift). ActGiftPanel's buttons are handled by ActProxy;
/// ShareGift's claims are sent here.
/// </summary>
public class ActGiftProxy : Singleton<ActGiftProxy>
{
    readonly HashSet<ActivityAllInfokey> m_Registered = new HashSet<ActivityAllInfokey>();

    /// <summary>
    /// Registers the page of each activity of ActMode.ACT_MODE_GIFT or ACT_MODE_SHARE with the
    /// proxy of the panel that lists it, and sets each page's red point to its claimable entries.
    /// </summary>
    public void RegisterEvent()
    {
        ShareGift.Action_Reveive -= Receive;
        ShareGift.Action_Reveive += Receive;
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
        return act.Mode == (uint)ActMode.ACT_MODE_SHARE ? UIPath.ShareGift : UIPath.ActGiftPanelActive;
    }

    bool IsMine(ActivityAllInfokey key, ActVo act)
    {
        return act.Mode == (uint)ActMode.ACT_MODE_GIFT || act.Mode == (uint)ActMode.ACT_MODE_SHARE;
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
        List<ActivityInfo> infos = Singleton<ActProxy>.instance.GetItemList(key.bigtype, key.type, true);
        ActivityFrameInfo frame = Singleton<ActProxy>.instance.GetActivityFrameInfo(key);
        List<ActVo> vos = Singleton<ActConfigTable>.instance.GetItemList((uint)key.bigtype, (uint)key.type);
        ActVo vo = vos.Count > 0 ? vos[0] : null;
        if (frame == null || vo == null)
        {
            return;
        }
        if (vo.Mode == (uint)ActMode.ACT_MODE_SHARE)
        {
            ShareGift share = page.GetComponent<ShareGift>();
            if (share != null)
            {
                share.initview(infos, frame, vo.Mainttl, vo.SubTypeDesc);
            }
            return;
        }
        ActGiftPanel view = page.GetComponent<ActGiftPanel>();
        if (view == null)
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

    void Receive(int id)
    {
        SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Singleton<ActProxy>.instance.GetPrizeInfoReq(id));
    }
}
