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
    readonly ActPages m_Pages = new ActPages(
        (key, act) => act.Mode == (uint)ActMode.ACT_MODE_GIFT || act.Mode == (uint)ActMode.ACT_MODE_SHARE,
        act => act.Mode == (uint)ActMode.ACT_MODE_SHARE ? UIPath.ShareGift : UIPath.ActGiftPanelActive,
        ShowPanel);

    /// <summary>
    /// Registers the page of each activity of ActMode.ACT_MODE_GIFT or ACT_MODE_SHARE with the
    /// proxy of the panel that lists it, and sets each page's red point to its claimable entries.
    /// </summary>
    public void RegisterEvent()
    {
        ShareGift.Action_Reveive -= ActPages.ClaimPrize;
        ShareGift.Action_Reveive += ActPages.ClaimPrize;
        m_Pages.RegisterEvent();
    }

    static void ShowPanel(ActPages pages, ActivityAllInfokey key)
    {
        Transform page = pages.FindPage(key);
        if (page == null)
        {
            return;
        }
        List<ActivityInfo> infos;
        ActivityFrameInfo frame;
        List<ActVo> vos;
        ActVo vo;
        if (!ActPages.ReadActivity(key, true, out infos, out frame, out vos, out vo))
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
        ActPages.FillGiftPanel(view, key, infos, frame, vos, vo);
    }
}
