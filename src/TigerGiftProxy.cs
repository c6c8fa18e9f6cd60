/*
 * Links the slots-gift activity page to ActProxy's activity framework. RegisterEvent subscribes to
 * TigerGift's static events and, if the activity exists, registers ShowPanel and UpdatePanel as
 * that page's callbacks. State comes from ActProxy's m_SpecialInfo entry for SpecialActType.Slots,
 * cached in actValueInfo. ShowPanel shows the free count and total. RandReChange sends the Slots
 * action request, UpdatePanel passes the drawn item to the panel's TigerStart, and
 * ReceiveTigerGift shows the reward view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SDO;

public class TigerGiftProxy : Singleton<TigerGiftProxy>
{
    public List<ItemBase> m_prizeList;
    private SDO.SpecialActInfo actValueInfo;
    public int[] Index;
    public int[] Itemid;
    private TigerGift panel;
    /// <summary>
    /// When true, the next ShowPanel calls initview. It is set back to true whenever the cached
    /// panel is null.
    /// </summary>
    private bool state = true;

    public TigerGiftProxy()
    {

    }

    public void RegisterEvent()
    {
        // Removing each handler before adding it keeps one subscription per handler even if
        // RegisterEvent runs more than once.
        TigerGift.Action_TigerGift -= RandReChange;
        TigerGift.Action_TigerGift += RandReChange;

        TigerGift.Action_ReceiveTigerGift -= ReceiveTigerGift;
        TigerGift.Action_ReceiveTigerGift += ReceiveTigerGift;

        //UI pagename
        ActivityAllInfokey actInfokey = new ActivityAllInfokey();
        actInfokey.type = (int)SDO.ActivityType.SlotsGift;
        actInfokey.bigtype = ActBigtype.EActivity;
        var list= Singleton<ActProxy>.instance.GetListActivityAllInfo(actInfokey, true);
        // Without activity info the page is never registered, though the handlers above stay
        // subscribed.
        if (list == null||list.Count==0)
        {
            return;
        }
        ActPageInfo page = new ActPageInfo();
        page.eType = actInfokey;
        page.path = UIPath.SlotsGift_prefabName;
        page.ShowPanel = ShowPanel;
        page.UpdateInfo = UpdatePanel;
        Singleton<ActProxy>.instance.RegisterPage(page);
        // With no Slots info yet, the page is registered but the red point is left as it is.
        if (!Singleton<ActProxy>.instance.m_SpecialInfo.ContainsKey((SDO.SpecialActType.Slots)))
        {
            return;
        }
        actValueInfo = Singleton<ActProxy>.instance.m_SpecialInfo[SDO.SpecialActType.Slots];
        Singleton<RedpointProxy>.instance.SetPointInfo(RedPointModelTag.ActTigerGift, actValueInfo.freeTimes, -1);
    }
    /// <summary>
    /// ActProxy calls this when the page is shown. initview runs once per cached panel, while
    /// SetInfo refreshes the free count and total on every show.
    /// </summary>
    private void ShowPanel(ActivityAllInfokey key)
    {
        if (!Singleton<ActProxy>.instance.m_SpecialInfo.ContainsKey((SDO.SpecialActType.Slots)))
        {
            return;
        }
        actValueInfo = Singleton<ActProxy>.instance.m_SpecialInfo[SDO.SpecialActType.Slots];

        if (panel == null)
        {
            state = true;
        }
        Transform trans = Singleton<ActProxy>.instance.GetPanelComp(UIPath.SlotsGift_prefabName);
        if(trans == null)
            return;
        panel = trans.GetComponent<TigerGift>();
        if (panel != null && state)
        {
            panel.initview(actValueInfo);
            state = false;
        }
        
        if (panel != null)
        {
            panel.SetInfo(actValueInfo.freeTimes, actValueInfo.TotalGet);
        }
    }
    void UpdatePanel(ActivityAllInfokey _key)
    {
        ActivityAllInfokey actInfokey = new ActivityAllInfokey();
        actInfokey.type = (int)SDO.ActivityType.SlotsGift;
        actInfokey.bigtype = ActBigtype.EActivity;
        // Ignores updates for any other activity.
        if (_key.type != actInfokey.type || _key.bigtype != actInfokey.bigtype)
        {
            return;
        }
        actValueInfo = Singleton<ActProxy>.instance.m_SpecialInfo[SDO.SpecialActType.Slots];
        Singleton<RedpointProxy>.instance.SetPointInfo(RedPointModelTag.ActTigerGift, actValueInfo.freeTimes, 0);
        Index = new int[3];
        Itemid = new int[3];
        // Every Index entry gets the same raffle result index.
        Index[0] = (int)(actValueInfo.nRaffleResult);
        Itemid[0] = 189;
        Index[1] = (int)(actValueInfo.nRaffleResult);
        Itemid[1] = 189;
        Index[2] = (int)(actValueInfo.nRaffleResult);
        Itemid[2] = 189;
        List<ItemBase> itemList = new List<ItemBase>();
        // Only the item at the result index is passed on, as a one-element list.
        itemList.Add((ItemBase)actValueInfo.itemsToGet[(int)actValueInfo.nRaffleResult]);
        Transform trans = Singleton<ActProxy>.instance.GetPanelComp(UIPath.SlotsGift_prefabName);
        if(trans == null)
            return;
        panel = trans.GetComponent<TigerGift>();
        if (panel != null)
        {
            panel.TigerStart(itemList);
        }
    }
    void ReceiveTigerGift(List<ItemBase> ReawdGift)
    {
        // The reward view runs as a coroutine on CoroutineProvider, since this proxy is not itself
        // a MonoBehaviour.
        SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Singleton<LuckyDrawMngProxy>.instance.ShowRewardRaffView(ReawdGift, 1f));
    }
    void RandReChange()
    {
        // With free tries left, the Slots request goes through ActProxy with argument 0. Otherwise
        // a confirm/cancel box is shown, and confirming opens the VIP pay panel.
        if (actValueInfo.freeTimes > 0)
        {
            SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Singleton<ActProxy>.instance.SpecialActionReq(SDO.SpecialActType.Slots, 0));
        }
        else
        {
            Singleton<MessageBoxManager>.instance.ShowMessageBox(string.Empty, Singleton<StringTableReader>.instance.GetItem("not_enough_vip_up"), UIPath.MessageBox, delegate(MessageBoxManager.Result result) {
                if (result == MessageBoxManager.Result.Confirm) 
                {
                    Singleton<VipPayProxy>.instance.ShowPayPanel(true);
                }

            }, MessageBoxManager.Style.OKAndCancle);
        }
    }
    public void RefreshPage()
    {
        // Does nothing until ShowPanel or UpdatePanel has cached a panel. After that it re-reads
        // the Slots info and refreshes the counts and the red point.
        if (panel != null)
        {
            actValueInfo = Singleton<ActProxy>.instance.m_SpecialInfo[SDO.SpecialActType.Slots];
            panel.SetInfo(actValueInfo.freeTimes, actValueInfo.TotalGet);
            Singleton<RedpointProxy>.instance.SetPointInfo(RedPointModelTag.ActTigerGift, actValueInfo.freeTimes, -1);
        }
    }
    public void InitView()
    {
        
    }
}
