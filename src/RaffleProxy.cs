/*
 * Keeps the client-side state of the raffle feature and drives its panel from server replies. The
 * coroutines send requests through WaitForResp, store the replies in the per-type dictionaries or
 * the frame list, and then call RefreshPanel or SetRaffLog so that an open RandDailypanel is
 * rebuilt from that cached state. GetRaffleFrameInfoReq is the entry point: for each frame active
 * at server time it starts GetRaffleInfoReq and GetRaffleRecordReq. The field op is shared between
 * ShowRandDailyPanel, SetRaffLog and GetRaffleRecordReq, and it decides which log the panel shows.
 */
using System.Collections;
using System.Collections.Generic;
using SDO;

public class RaffleProxy : Singleton<RaffleProxy>
{
    /// <summary>
    /// Filled by GetRaffleInfoReq, which keys each entry by the type inside the reply rather than
    /// the type requested, and overwrites any earlier entry for that type.
    /// </summary>
    private Dictionary<RaffleType, RflInfo> m_RflInfo = new Dictionary<RaffleType, RflInfo>();
    /// <summary>
    /// Replaced as a whole by GetRaffleRecordReq for record type 2; SetRaffLog sorts these lists in
    /// place.
    /// </summary>
    private Dictionary<RaffleType, List<RflCommonRecord>> m_RflCommonRecord = new Dictionary<RaffleType, List<RflCommonRecord>>();
    /// <summary>
    /// Replaced by GetRaffleRecordReq for record type 1, and appended to locally by
    /// GetRafflePrizeReq.
    /// </summary>
    private Dictionary<RaffleType, List<RflSelfRecord>> m_RflSelfRecord = new Dictionary<RaffleType, List<RflSelfRecord>>();

    /// <summary>
    /// Null until the first successful GetRaffleFrameInfoReq, which then replaces the whole list.
    /// </summary>
    private List<RflFrameInfo> m_RflFrameInfo;
    /// <summary>
    /// Selects the log shown: 0 builds the player's own records and 1 builds everyone's records;
    /// any other value leaves the log text empty.
    /// </summary>
    private int op;

    public void RegisterEvent()
    {
    }

    /// <summary>
    /// Does nothing unless the daily panel is already open, so it can be called safely after any
    /// reply. Passing -1 keeps the current op and uses the default type RflTypeDay.
    /// </summary>
    void RefreshPanel()
    {
        RandDailypanel panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<RandDailypanel>(UIPath.RandDailyPanel, false);
        if (panel != null)
        {
            panel.Init();
            SetRaffLog(-1);
        }
    }

    /// <summary>
    /// Sorts newest first: with a.nTime 100 and b.nTime 200 it returns 100, so a is placed after b.
    /// </summary>
    private int Compare_Member(RflSelfRecord a, RflSelfRecord b)
    {
        return b.nTime - a.nTime;
    }

    private int Compare_Member(RflCommonRecord a, RflCommonRecord b)
    {
        return b.nTime - a.nTime;
    }

    /// <summary>
    /// A select of -1 keeps the last chosen log, and any other value becomes the new op before the
    /// text is built. Only the records of the given type are used, RflTypeDay by default. When the
    /// chosen list is absent, the panel still receives the empty string, which clears its log.
    /// </summary>
    public void SetRaffLog(int select = -1,RaffleType type = RaffleType.RflTypeDay)
    {
        if (select!=-1)
        {
            op = select;
        }
        string content = string.Empty;
        // Own records do not carry a name, so every line uses the current role's name.
        if (0 == op && m_RflSelfRecord.ContainsKey(type))
        {
            string name = RoleManager.instance.RoleName;
            List<RflSelfRecord> ls = m_RflSelfRecord[type];
            // The sort reorders the cached list itself, so it stays newest first afterwards.
            ls.Sort(Compare_Member);
            foreach (RflSelfRecord _item in ls)
            {
                string prize = string.Empty;
                foreach (ItemBase _record in _item.arrItem)
                {
                    ItemData item = Singleton<ItemReader>.instance.GetItem((uint)_record.nItemID);
                    // Items unknown to ItemReader are skipped, and the remaining prizes are joined
                    // with no separator between them.
                    if (item != null)
                        prize += StoreProxy.GetItemName(item) + "x" + ItemProxy.GetItemQuantityDesc(System.Convert.ToUInt32(_record.nItemID), (int)_record.nQuantity);
                }
                content += string.Format(Singleton<StringTableReader>.instance.GetItem("raffle_my_log"), name, prize)+"\n";

            }
        }
        if (1 == op && m_RflCommonRecord.ContainsKey(type))
        {
            List<RflCommonRecord> ls = m_RflCommonRecord[type];
            ls.Sort(Compare_Member);
            foreach (RflCommonRecord _item in ls)
            {
                string name = _item.szRoleName;
                string prize = string.Empty;
                foreach (ItemBase _record in _item.arrItem)
                {
                    ItemData item = Singleton<ItemReader>.instance.GetItem((uint)_record.nItemID);
                    if (item != null)
                        prize += StoreProxy.GetItemName(item) + "x" + ItemProxy.GetItemQuantityDesc(System.Convert.ToUInt32(_record.nItemID), (int)_record.nQuantity);
                }
                content += string.Format(Singleton<StringTableReader>.instance.GetItem("raffle_all_log"), name, prize) + "\n";

            }
        }

        // The text is built even when the panel is closed; it is only delivered if the panel
        // exists.
        RandDailypanel panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<RandDailypanel>(UIPath.RandDailyPanel, false);
        if (panel != null)
        {
            panel.SetRaffLog(content);
        }
    }

    public void ShowRandDailyShowGift()
    {
        // If the UI package is missing, this call only starts loading it and returns, so the
        // caller has to ask again once the load is done.
        if(!PreLoadManager.instance.HasPackage(MultiExternalPackage.UI))
        {
            PreLoadManager.instance.LoadPackage(MultiExternalPackage.UI);
            return;
        }
        SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.RandDailyShowGift, (go) => { });
    }

    public void ShowRandDailyPanel()
    {
        if(!PreLoadManager.instance.HasPackage(MultiExternalPackage.UI))
        {
            PreLoadManager.instance.LoadPackage(MultiExternalPackage.UI);
            return;
        }
        SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.RandDailyPanel, (go) =>
        {
            RandDailypanel panel = go.GetComponent<RandDailypanel>();
            if (panel != null)
            {
                // Resets the log to the player's own records each time the panel is opened.
                op = 0;
                panel.Init();
                SetRaffLog(-1);
            }
        });
    }

    /// <summary>
    /// Returns null when no info has arrived yet for that type.
    /// </summary>
    public RflInfo GetRaffleInfo(RaffleType type)
    {
        if (m_RflInfo == null)
            return null;
        RflInfo info = null;
        if (m_RflInfo.ContainsKey(type))
            return m_RflInfo[type];
        return info;
    }

    /// <summary>
    /// Linear scan that returns the first frame of that type, or null when there is none or no list
    /// has been received.
    /// </summary>
    public RflFrameInfo GetRaffleFrameInfo(RaffleType type)
    {
        if (m_RflFrameInfo == null)
            return null;
        RflFrameInfo info = null;
        foreach (RflFrameInfo value in m_RflFrameInfo)
        {
            if (value.type == type)
            {
                info = value;
                break;
            }
        }
        return info;
    }

    /// <summary>
    /// On a transport error nothing changes, including the world-map menu. On a non-zero error code
    /// or an empty list the RandDaily menu is removed.
    /// </summary>
    public IEnumerator GetRaffleFrameInfoReq()
    {
        ACSGetRaffleFrameInfoReq req = new ACSGetRaffleFrameInfoReq();
        WaitForResp<ACSGetRaffleFrameInfoReq, ACSGetRaffleFrameInfoResp> net = new WaitForResp<ACSGetRaffleFrameInfoReq, ACSGetRaffleFrameInfoResp>(req, true);
        yield return CoroutineProvider.instance.StartCoroutine(net);
        if (net.error == null)
        {
            if (net.resp.nErrorCode == 0)
            {
                m_RflFrameInfo = net.resp.arrFrameInfo;
                if (m_RflFrameInfo != null && m_RflFrameInfo.Count != 0)
                {
                    int serverTime = TimeManager.instance.GetServerSeconds();
                    foreach (RflFrameInfo info in m_RflFrameInfo)
                    {
                        // The window is half-open: with startTime 100 and endTime 200, server time
                        // 200 counts as ended.
                        if (serverTime >= info.startTime && serverTime < info.endTime)
                        {
                            // Only the Day type controls the menu entry. If several Day frames
                            // exist, the last one processed decides whether the menu is added or
                            // removed.
                            if (info.type == RaffleType.RflTypeDay)
                                WorldMapManager.instance.AddMenu(WorldMapManager.MenuType.RandDaily);
                            CoroutineProvider.instance.StartCoroutine(GetRaffleInfoReq(info.type));
                            // Record type 1 fetches the player's own records for each active
                            // frame.
                            CoroutineProvider.instance.StartCoroutine(GetRaffleRecordReq(1, info.type));
                        }
                        else
                        {
                            if (info.type == RaffleType.RflTypeDay)
                                WorldMapManager.instance.RemoveMenu(WorldMapManager.MenuType.RandDaily);
                        }
                    }
                }
                else
                {
                    WorldMapManager.instance.RemoveMenu(WorldMapManager.MenuType.RandDaily);
                }
            }
            else
            {
                WorldMapManager.instance.RemoveMenu(WorldMapManager.MenuType.RandDaily);
            }
        }
    }

    /// <summary>
    /// A reply with a transport error or a non-zero code leaves the cache and the panel as they
    /// were.
    /// </summary>
    public IEnumerator GetRaffleInfoReq(RaffleType type)
    {
        ACSGetRaffleInfoReq req = new ACSGetRaffleInfoReq();
        req.type = type;
        WaitForResp<ACSGetRaffleInfoReq, ACSGetRaffleInfoResp> net = new WaitForResp<ACSGetRaffleInfoReq, ACSGetRaffleInfoResp>(req);
        yield return CoroutineProvider.instance.StartCoroutine(net);
        if (net.error == null)
        {
            if (net.resp.nErrorCode == 0)
            {
                foreach (RflInfo rf in net.resp.arrInfo)
                {
                    if (m_RflInfo.ContainsKey(rf.type))
                    {
                        m_RflInfo[rf.type] = rf;
                    }
                    else
                    {
                        m_RflInfo.Add(rf.type, rf);
                    }
                }
                RefreshPanel();
            }
        }
    }

    /// <summary>
    /// Builds the player's own record locally, stamped with the current server time, instead of
    /// fetching it from the server.
    /// </summary>
    public IEnumerator GetRafflePrizeReq(RaffleType type)
    {
        ACSGetRafflePrizeReq req = new ACSGetRafflePrizeReq();
        req.type = type;
        WaitForResp<ACSGetRafflePrizeReq, ACSGetRafflePrizeResp> net = new WaitForResp<ACSGetRafflePrizeReq, ACSGetRafflePrizeResp>(req, true);
        yield return CoroutineProvider.instance.StartCoroutine(net);
        if (net.error == null)
        {
            if (net.resp.nErrorCode == 0)
            {
                RflSelfRecord self = new RflSelfRecord();
                foreach (ItemBase info in net.resp.arrPrize)
                {
                    self.arrItem.Add(info);
                }
                self.nTime = TimeManager.instance.GetServerSeconds();

                // Creates the list on the first prize for a type, so that a later SetRaffLog finds
                // the key.
                if (m_RflSelfRecord.ContainsKey(type))
                {
                    m_RflSelfRecord[type].Add(self);
                }
                else
                {
                    List<RflSelfRecord> self_list = new List<RflSelfRecord>();
                    self_list.Add(self);
                    m_RflSelfRecord[type] = self_list;
                }
                // Re-fetches the info for this type, shows the reward popup, and rebuilds the
                // panel from the local record at once.
                CoroutineProvider.instance.StartCoroutine(GetRaffleInfoReq(type));
                CoroutineProvider.instance.StartCoroutine(LuckyDrawMngProxy.instance.ShowRewardView(net.resp.arrPrize, 0, null, null, string.Empty));
                RefreshPanel();
            }
        }
    }

    /// <summary>
    /// The parameter op shadows the field op, so this method never changes which log is shown.
    /// </summary>
    public IEnumerator RaffleOperateReq(RaffleOperate op, RaffleType type, int itemId = 0, int times = 1)
    {
        ACSRaffleOperateReq req = new ACSRaffleOperateReq();
        req.id = itemId;
        req.operate = op;
        req.type = type;
        req.times = times;
        WaitForResp<ACSRaffleOperateReq, ACSRaffleOperateResp> net = new WaitForResp<ACSRaffleOperateReq, ACSRaffleOperateResp>(req, true);
        yield return CoroutineProvider.instance.StartCoroutine(net);
        if (net.error == null)
        {
            if (net.resp.nErrorCode == 0)
            {
                if (net.resp.operate == RaffleOperate.RAFFLE_OPERATE_REFRESH)
                {
                    MessageBoxManager.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("RaffleRefresh"));
                    // Re-fetches using the type from the reply, not the type passed in.
                    CoroutineProvider.instance.StartCoroutine(GetRaffleInfoReq(net.resp.type));
                }
                else if (net.resp.operate == RaffleOperate.RAFFLE_OPERATE_SHAKE)
                {
                    RandDailypanel panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<RandDailypanel>(UIPath.RandDailyPanel, false);
                    // Multi-draw results are shown straight away as rewards. A single draw only
                    // animates on the open panel and has no effect when the panel is closed.
                    if (times > 1)
                    {
                        CoroutineProvider.instance.StartCoroutine(LuckyDrawMngProxy.instance.ShowRewardView(net.resp.prizeList, 0, null, null, string.Empty));
                        CoroutineProvider.instance.StartCoroutine(GetRaffleRecordReq(1, type));
                        RefreshPanel();
                    }
                    else if (panel != null)
                    {
                        panel.StartRand(net.resp.resultID);

                        // Marks the info of this type as holding a prize, so that the cached state
                        // reflects the pending draw before any re-fetch.
                        foreach (KeyValuePair<RaffleType, RflInfo> pair in m_RflInfo)
                        {
                            if (pair.Key == type)
                            {
                                pair.Value.hasPrize = 1;
                                break;
                            }
                        }
                    }
                }
            }
            // The check sits outside the success branch, so a reply whose error code equals this
            // constant leads to a prize request for the same type.
            const uint FIND_CARD = 1186988054;
            if (net.resp.nErrorCode == FIND_CARD)
            {
                CoroutineProvider.instance.StartCoroutine(RaffleProxy.instance.GetRafflePrizeReq(type));
            }

        }
    }

    /// <summary>
    /// Record type 1 stores own records and switches the log to op 0. Record type 2 stores common
    /// records and switches to op 1. Any other value discards the reply. The error code is not
    /// checked, and the log is always rebuilt for RflTypeDay.
    /// </summary>
    public IEnumerator GetRaffleRecordReq(int op, RaffleType type)
    {
        ACSGetRaffleRecordReq req = new ACSGetRaffleRecordReq();
        req.rcdType = op;
        req.rflType = type;
        WaitForResp<ACSGetRaffleRecordReq, ACSGetRaffleRecordResp> net = new WaitForResp<ACSGetRaffleRecordReq, ACSGetRaffleRecordResp>(req);
        yield return CoroutineProvider.instance.StartCoroutine(net);
        if (net.error == null)
        {
            if (op == 2)
            {
                m_RflCommonRecord[net.resp.rflType] = net.resp.arrCommonRecord;
                SetRaffLog(1);
            }
            if (op == 1)
            {
                m_RflSelfRecord[net.resp.rflType] = net.resp.arrSelfRecord;
                SetRaffLog(0);
            }
        }
    }
}
