/*
 * Keeps the client copy of the wedding activity state and drives its screens, requests and
 * red-point markers. Resp_GetWeddingActInfo, registered by RegisterEvent, fills the counters,
 * chests, claimed prize ids and time window. It then starts the exchange-info request, refreshes
 * any open MarryActPanel, shows or hides the world map menu and recomputes red points. The
 * exchange response refreshes the panel and red points again, using the item counts and exchanged
 * ids. WeddingActOperateReq sends one operation; on success it requests fresh info and shows
 * rewards looked up in MarryActConfigTable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SDO;
using UnityEngine;

public class MarryActProxy : Singleton<MarryActProxy>
{
    #region 成员变量
	/// <summary>
	/// The server responses overwrite all the state fields below. List fields take the response's
	/// list objects instead of merging into the existing ones.
	/// </summary>
	public List<WeddingActChest> m_WeddingActChest = new List<WeddingActChest>();
    public int m_totalFreeTimes = 0;
    public int m_vipExtraTimes = 0;
    public int m_hasRefreshTimes = 0;
    public int m_nextCDTimes = 0;
    public int m_totalWishTimes = 0;
    public int m_hasBuySprcials = 0;
    public int m_SpecialBuyWishTimes = 0;
    /// <summary>
    /// Zero means no wish has been made today, which lights the wish red point.
    /// </summary>
    public int m_ifTodayHasWished = 0;
    /// <summary>
    /// Start and end are in server seconds; MarryIsOpen and GetActTime compare them with
    /// TimeManager's server seconds.
    /// </summary>
    public int m_MarryActStartTime = 0;
    public int m_MarryActEndTime = 0;
    public List<int> m_RecvevedRefreshPrizeID = new List<int>();
    public List<int> m_recvedWishPrizeID = new List<int>();
    /// <summary>
    /// Item counts and exchanged ids come from GetWeddingActExchangeInfoReq, not from the main info
    /// response.
    /// </summary>
    public List<ItemBase> m_ItemList = new List<ItemBase>();//兑换
    public List<int>m_hasExchangedID = new List<int>();

    /// <summary>
    /// Filled only by GetWeddingActChestRecordReq, which ShowMarryActPanel starts.
    /// </summary>
    public List<WeddingActChestRecord> m_WeddingActChestRecord = new List<WeddingActChestRecord>();//记录
    #endregion
    #region 响应消息
    public int GetWeddingActChestCount()
    {
        if (m_WeddingActChest == null)
        {
            return 0;
        }
        return m_WeddingActChest.Count;
    }

    /// <summary>
    /// Returns null for a negative or out-of-range index. The count is 0 when the list is null, so
    /// a null list also yields null.
    /// </summary>
    public WeddingActChest GetWeddingActChest(int nIndex)
    {
        if (nIndex < 0 || nIndex >= GetWeddingActChestCount() || m_WeddingActChest == null)
        {
            return null;
        }
        return m_WeddingActChest[nIndex];
    }

    public int GetWeddingActChestRecordCount()
    {
        if (m_WeddingActChestRecord == null)
        {
            return 0;
        }
        return m_WeddingActChestRecord.Count;
    }

    public WeddingActChestRecord GetWeddingActChestRecord(int nIndex)
    {
        if (nIndex < 0 || nIndex >= GetWeddingActChestRecordCount())
        {
            return null;
        }
        return m_WeddingActChestRecord[nIndex];
    }

    /// <summary>
    /// Must run before Req_GetWeddingActInfo replies can update this state, because the reply is
    /// handled only through this registration.
    /// </summary>
    public void RegisterEvent()
    {
        SingletonBehaviour<NetworkManager>.instance.Register(Convert.ToUInt16(MSGID_RELATIONSERVER.GETWEDDINGACTINFO_RESP), Resp_GetWeddingActInfo);
    }

    public string GetActTime()
    {
        string t = string.Empty;
        // Both bounds are strict, so at exactly the start or end second the text is empty. Inside
        // the window it returns the localized prefix plus the formatted start and end.
        if (m_MarryActStartTime < Singleton<TimeManager>.instance.GetServerSeconds() && Singleton<TimeManager>.instance.GetServerSeconds() < m_MarryActEndTime)
        {
            t = Singleton<StringTableReader>.instance.GetItem("MarryWekfare_6") + DateTimeUtils.TimeFormat(m_MarryActStartTime, "yyyy-MM-dd HH:mm:ss") + "-" + DateTimeUtils.TimeFormat(m_MarryActEndTime, "yyyy-MM-dd HH:mm:ss");
        }
        return t;
    }

    /// <summary>
    /// Uses the same strict window as GetActTime: with start 1000 and end 2000, the activity is
    /// open only for server seconds strictly between them.
    /// </summary>
    public bool MarryIsOpen()
    {
        if (m_MarryActStartTime < Singleton<TimeManager>.instance.GetServerSeconds() && Singleton<TimeManager>.instance.GetServerSeconds() < m_MarryActEndTime)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns false when the id is already in m_hasExchangedID and true otherwise, so true means
    /// the entry can still be exchanged.
    /// </summary>
    public bool GetExchangedID(int id)
    {
       foreach(int vaue in m_hasExchangedID)
        {
            if(vaue==id)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Checks in order, so an exchanged id wins over short items. A single item below its required
    /// quantity gives WEDDING_NO_ENOUGH, for example holding 2 of an item that needs 3.
    /// </summary>
    private ActivityState GetState(int id, exchangeVo vo)
    {
        if (!Singleton<MarryActProxy>.instance.GetExchangedID(id))
        {
            return ActivityState.WEDDING_OPENED_ALREADY_EXCHANGE;
        }

        foreach (var nItem in vo.ItemToUse)
        {
            if (Singleton<MarryActProxy>.instance.GetItemListNum(nItem.nItemID) < nItem.nQuantity)
            {
                return ActivityState.WEDDING_NO_ENOUGH;
            }
        }
       

        return ActivityState.WEDDING_OPENED;
    }
    
    /// <summary>
    /// Returns the quantity of the first entry with the id, or 0 when no entry has it.
    /// </summary>
    public int GetItemListNum(int id)
    {
        foreach(var v in m_ItemList)
        {
            if(v.nItemID==id)
            {
                return (int)v.nQuantity;
            }
        }
        return 0;
    }

    public bool GetIsRecvevedWishPrizeID(int id)
    {
        foreach(var v in m_recvedWishPrizeID)
        {
            if(v==id)
            {
                return true;
            }
        }
        return false;
    }

    public bool GetIsRecvevedRefreshPrizeID(int id)
    {
        foreach (var v in m_RecvevedRefreshPrizeID)
        {
            if (v == id)
            {
                return true;
            }
        }
        return false;
    }
    #endregion

    #region 界面回调

    public void ShowMarryActPanel()
    {
        // When the UI package is not loaded, this only starts loading it and returns; the panel
        // opens on a later call.
        if (!SingletonMonoBehaviour<PreLoadManager>.instance.HasPackage(MultiExternalPackage.UI))
        {
            SingletonMonoBehaviour<PreLoadManager>.instance.LoadPackage(MultiExternalPackage.UI);
            return;
        }
        SingletonBehaviour<UIManager>.instance.AddPanelStartAsync(UIPath.MarryActPanel,  (go) => {
            var mar = go.GetComponent<MarryActPanel>();
            if (mar != null)
            {
                mar.RefreshPanel();
            }
        });

        // The chest record request runs alongside the panel load, and its result lands in
        // m_WeddingActChestRecord.
        SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(GetWeddingActChestRecordReq());
    }

    public void MarryBuyWishPanel()
    {
        SingletonBehaviour<UIManager>.instance.AddPanelStartAsync(UIPath.MarryBuyWishPanel, (go) => { });
    }

    public void MarryShowGiftPanel()
    {
        SingletonBehaviour<UIManager>.instance.AddPanelStartAsync(UIPath.MarryShowGiftPanel, (go) => { });
    }

    #endregion

    #region 网络请求

    public void Req_GetWeddingActInfo()
    {
        RLSGetWeddingActInfoReq req = new RLSGetWeddingActInfoReq();
        SingletonBehaviour<NetworkManager>.instance.sendOneMsg(req);
    }

    private void Resp_GetWeddingActInfo(object _resp)
    {
        RLSGetWeddingActInfoResp resp = (RLSGetWeddingActInfoResp)_resp;
        // A nonzero error code leaves the state, the menu and the red points untouched.
        if (resp.nErrorCode == 0)
        {
            m_totalFreeTimes = resp.totalFreeTimes;
            m_vipExtraTimes = resp.vipExtraTimes;
            m_hasRefreshTimes = resp.hasRefreshTimes;
            m_nextCDTimes = resp.nextCDTime;
            m_WeddingActChest = resp.arrChest;
            m_RecvevedRefreshPrizeID = resp.recvedRefreshPrizeID;
            m_totalWishTimes = resp.totalWishTimes;
            m_recvedWishPrizeID =resp.recvedWishPrizeID;
            m_hasBuySprcials =resp.hasBuySpecials;
            m_SpecialBuyWishTimes = resp.SpecialBuyWishTimes;
            m_MarryActStartTime = resp.startTime;
            m_MarryActEndTime = resp.endTime;
            m_ifTodayHasWished = resp.ifTodayHasWished;

            // Exchange data is fetched on every info reply. SetMarryActPoint below runs before
            // that reply arrives, so exchange red points use the previous item list until the
            // exchange reply recomputes them.
            SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(GetWeddingActExchangeInfoReq());

            MarryActPanel panel=SingletonBehaviour<UIManager>.instance.GetPanelComp<MarryActPanel>(UIPath.MarryActPanel);
            if (panel!=null)
            {
                panel.RefreshPanel();
            }


            // Outside the time window, the menu entry is removed and any open panel is closed.
            if (MarryIsOpen())
            {
                SingletonMonoBehaviour<WorldMapManager>.instance.AddMenu(WorldMapManager.MenuType.MarryActivity);
            }
            else
            {
                SingletonMonoBehaviour<WorldMapManager>.instance.RemoveMenu(WorldMapManager.MenuType.MarryActivity);
                if(panel!=null)
                {
                    panel.Close();
                }
            }

            SetMarryActPoint();
        }
    }
    
    /// <summary>
    /// Returns 1 when any wish row is unclaimed and its Times threshold is reached, for example
    /// Times 5 with 7 total wishes; otherwise returns 0.
    /// </summary>
    private int GetWish()
    {
        var arr = Singleton<MarryActConfigTable>.instance.GetWishVoItem();
        foreach (var wish in arr)
        {
            if (!GetIsRecvevedWishPrizeID((int)wish.ID) && wish.Times <= m_totalWishTimes)
            {
                return 1;
            }
        }
        return 0;
    }

    /// <summary>
    /// Works like GetWish for refresh rows, comparing RefreshTimes with m_hasRefreshTimes.
    /// </summary>
    private int GetRefResh()
    {
        var arr = Singleton<MarryActConfigTable>.instance.GetRefreshVoItem();
        foreach (var res in arr)
        {
            if (!GetIsRecvevedRefreshPrizeID((int)res.ID) && res.RefreshTimes <= m_hasRefreshTimes)
            {
                return 1;
            }
        }
        return 0;
    }
    private void SetMarryActPoint()
    {
        // The love label is cleared first and set again only when some exchange entry is
        // available, so each call reflects the current state.
        Singleton<RedpointProxy>.instance.SetPointInfo((int)RedPointModlue.MarryActLoveLabel, 0);

        //1.月老吉天
        if (m_totalFreeTimes > 0 || GetRefResh()>0)
        {
            // Lit while free draws remain or a refresh prize can be claimed.
            Singleton<RedpointProxy>.instance.SetPointInfo((int)RedPointModlue.MarryActLotteryLabel, 1);
        }
        else
        {
            Singleton<RedpointProxy>.instance.SetPointInfo((int)RedPointModlue.MarryActLotteryLabel, 0);
        }
        //2 .天人合一
        if (m_ifTodayHasWished == 0 || GetWish()>0)
        {
            // Lit when today's wish has not been made or a wish prize can be claimed.
            Singleton<RedpointProxy>.instance.SetPointInfo((int)RedPointModlue.MarryActWishLabel, 1);
        }
        else
        {
            Singleton<RedpointProxy>.instance.SetPointInfo((int)RedPointModlue.MarryActWishLabel, 0);
        }
        //3.卿卿我我

        Dictionary<uint, exchangeVo> vo = Singleton<MarryActConfigTable>.instance.GetExchangeVoItem();
        foreach (var v in vo)
        {
            var state = this.GetState((int)v.Value.ID, v.Value);
            if (state == ActivityState.WEDDING_OPENED)
            {
                // Each exchange entry has its own point keyed by 900 plus its ID, so ID 3 uses
                // 903. Any available entry also lights the love label.
                Singleton<RedpointProxy>.instance.SetPointInfo(900+(int)v.Value.ID, 1);
                Singleton<RedpointProxy>.instance.SetPointInfo((int)RedPointModlue.MarryActLoveLabel, 1);
            }
            else
            {
                Singleton<RedpointProxy>.instance.SetPointInfo(900 + (int)v.Value.ID, 0);
            }
        }

    }


    public IEnumerator WeddingActOperateReq(WeddingActOpt type, int id)
    {
        // Waits for this operation's own response before acting.
        WaitForResp<RLSWeddingActOperateReq, RLSWeddingActOperateResp> net = new WaitForResp<RLSWeddingActOperateReq, RLSWeddingActOperateResp>(new RLSWeddingActOperateReq() { opt = type, nOptID = id });
        yield return SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(net);
        if (net.error == null && net.resp.nErrorCode == 0)
        {
            // On success the info is re-requested without waiting. Its reply arrives through the
            // registered handler and updates the counters and red points.
            Req_GetWeddingActInfo();
            List<ItemBase> rewards = null;
            // The rewards shown come from MarryActConfigTable by operation and id, not from the
            // server response. Unknown operations or ids show nothing.
            switch (type)
            {
                case WeddingActOpt.WEDDINGACT_OPT_GETCHEST:
                    chestVo chest = Singleton<MarryActConfigTable>.instance.GetChestVoItem((uint)id);
                    if (chest != null)
                    {
                        rewards = chest.PrizeList;
                    }
                    break;
                case WeddingActOpt.WEDDINGACT_OPT_REFRESH:
                    refreshVo refresh = Singleton<MarryActConfigTable>.instance.GetRefreshVoItem(id);
                    if (refresh != null)
                    {
                        rewards = refresh.PrizeList;
                    }
                    break;
                case WeddingActOpt.WEDDINGACT_OPT_GETSPECIALAWARD:
                    List<specialsVo> gi = Singleton<MarryActConfigTable>.instance.GetSpecialsVoItem();
                    // This break leaves only the foreach, at the first matching ID; the case's own
                    // break then exits the switch.
                    foreach (var vo in gi)
                    { 
                        if (id == vo.ID)
                        {
                            rewards = vo.PrizeList;
                            break;
                        }
                    }
                    break;
                case WeddingActOpt.WEDDINGACT_OPT_GETEXCHANGEITEM:
                    exchangeVo exchange = Singleton<MarryActConfigTable>.instance.GetExchangeItem((uint)id);
                    if (exchange != null)
                    {
                        rewards = exchange.ItemsToGet;
                    }

                    break;
                case WeddingActOpt.WEDDINGACT_OPT_GETWISHAWARD:
                    List<wishVo> GetWishVoItem = Singleton<MarryActConfigTable>.instance.GetWishVoItem();
                    if (GetWishVoItem != null)
                    {
                        foreach (var item in GetWishVoItem)
                        {
                            if (id == item.ID)
                            {

                                rewards = item.PrizeList;
                                break;
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
            if (rewards != null)
            {
                // Shown with no wait, and queued behind any open reward view by ShowRewardView.
                SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Singleton<LuckyDrawMngProxy>.instance.ShowRewardView(rewards,0));
            }
        }
    }

    /// <summary>
    /// 请求记录
    /// </summary>
    /// <returns></returns>
    public IEnumerator GetWeddingActChestRecordReq()
    {
        RLSGetWeddingActChestRecordReq req = new RLSGetWeddingActChestRecordReq();
        WaitForResp<RLSGetWeddingActChestRecordReq, RLSGetWeddingActChestRecordResp> net = new WaitForResp<RLSGetWeddingActChestRecordReq, RLSGetWeddingActChestRecordResp>(req);
        yield return SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(net);
        if (net.error == null && net.resp.nErrorCode == 0)
        {
            // A failed request keeps the previous records.
            m_WeddingActChestRecord = net.resp.arrRcd;
        }
    }

    //兑换
    public  IEnumerator GetWeddingActExchangeInfoReq()
    {
        RLSGetWeddingActExchangeInfoReq req = new RLSGetWeddingActExchangeInfoReq();
        WaitForResp<RLSGetWeddingActExchangeInfoReq, RLSGetWeddingActExchangeInfoResp> net = new WaitForResp<RLSGetWeddingActExchangeInfoReq, RLSGetWeddingActExchangeInfoResp>(req);
        yield return SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(net);

        if (net.error == null && net.resp.nErrorCode == 0)
        {
            // Replaces item counts and exchanged ids together, then refreshes the open panel and
            // red points so the exchange states match the new counts.
            m_ItemList = net.resp.arrItem;

            m_hasExchangedID = net.resp.hasExchangedID;

            MarryActPanel panel = SingletonBehaviour<UIManager>.instance.GetPanelComp< MarryActPanel>(UIPath.MarryActPanel);
            if (panel != null)
            {
                panel.RefreshPanel();
            }


            SetMarryActPoint();
        }
    }

    /// <summary>
    /// Maps three specific ids to asset types. Any other id falls back to gold, the same result as
    /// 188.
    /// </summary>
    public SDO.AssetType GetAssetType(int id)
    {
        var type=SDO.AssetType.Asset_Gold;
        switch (id)
        {
            case 188:
                type = SDO.AssetType.Asset_Gold;
                break;

            case 189:
                type = SDO.AssetType.Asset_Crystal;
                break;

                case 184:
                type = SDO.AssetType.Asset_Arena;
                break;
            default:
                break;
        }
        return type;
    }
    #endregion
}
