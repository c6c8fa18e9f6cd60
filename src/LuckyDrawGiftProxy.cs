/*
 * Drives the raffle feature: it copies raffle state held by ActProxy into local price fields and a
 * six-slot status list, opens the draw, result and reward-preview panels, and keeps world-map menu
 * tips and red points current. RegisterEvent wires the buy and result events and calls
 * RefreshPage, which must have filled the list before a paid Special draw reads it. A buy goes
 * from RandReChange (cost check and server request) to ShowGiftPanel, and the server's answer
 * comes back through RandRaffleCallBack, which plays the result and refreshes the panels. initdata
 * groups the reward tables into ListReward by Rewardkey for ShowLuckyReward, and Update ticks
 * about once a second to drive the online-time countdown menus.
 */
using SDO;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A scene singleton, so its fields are shared state for every caller of the instance; panel and
/// panelGift cache the UI components last looked up, and RefreshPage and RandRaffleCallBack push
/// data into whatever they hold.
/// </summary>
public class LuckyDrawGiftProxy : SingletonMonoBehaviour<LuckyDrawGiftProxy>
{

    public List<ItemBase> m_prizeList;

    public ActValueInfo valueInfo;

    private LuckyDrawMng panel;

    public ActivityVo m_activty;

    /// <summary>
    /// Status slots written by RefreshPage: [0] Coin free times, [1] Coin next cooldown time, [2]
    /// Special free times, [3] Special next cooldown time, [4] Coin times to big prize, [5] Coin10
    /// free times. It stays empty when any of the six raffle types is missing from ActProxy.
    /// </summary>
    public List<int> list = new List<int>();

    private List<LuckyItemID> luckTabel;

    private List<LuckyItemID> luckTabelMaterial;


    /// <summary>
    /// Reward preview lists built by initdata; type 0 holds Low-group entries and type 1 High-group
    /// entries, and index 1, 2 or 3 splits clothes, beauty items and everything else.
    /// </summary>
    public Dictionary<Rewardkey, List<ItemData>> ListReward;

    /// <summary>
    /// Items from the material table with High == 9 whose time window contains the current server
    /// time, rebuilt on each RegisterEvent and returned by GetHighTabel.
    /// </summary>
    public List<ItemData> hignluckTabel;

    public  LuckRewardView LuckyReward;

    private LuckyDrawGift panelGift;

    /// <summary>
    /// Per-draw prices copied from each type's itemsToUse by RefreshPage; they keep their last
    /// values if RefreshPage returns early.
    /// </summary>
    public int CoinRaffle_1;
    public int CoinRaffle_10;
    public int AdvancedRaffle_1;
    public int AdvancedRaffle_10;
    public int GoodRaffle_1;
    public int GoodRaffle_10;
    public int GoodRaffleNum;

    /// <summary>
    /// StateTime is the server time when SetActTime last ran and ReceiveTime the server time at
    /// which the online reward becomes claimable; UpdateActTime counts down to ReceiveTime.
    /// </summary>
    private int StateTime;
    private int ReceiveTime;
    /// <summary>
    /// Time.time of the last one-second tick in Update.
    /// </summary>
    private float lastUpdateTime;
    private bool update = true;
    private WorldMapManager.BtnMessage m_BtnMessage = new WorldMapManager.BtnMessage();
    /// <summary>
    /// Format string with one placeholder, filled with the remaining time for both online countdown
    /// tips; it is read when the instance is created.
    /// </summary>
    private string desc = Singleton<StringTableReader>.instance.GetItem("the_countdown");

    public LuckyDrawGiftProxy()
    {
        // luckTabelMaterial is not set here; initdata assigns both table fields before use.
        luckTabel = new List<LuckyItemID>();
        ListReward = new Dictionary<Rewardkey, List<ItemData>>();
        hignluckTabel = new List<ItemData>();
    }
    public void RegisterEvent()
    {
        // Each handler is removed before it is added so that calling RegisterEvent more than once
        // leaves exactly one subscription per event instead of firing the handler several times.
        LuckRewardView.Action_SelectLuckTab -= ShowLuckyReward;
        LuckRewardView.Action_SelectLuckTab += ShowLuckyReward;
        LuckyDrawMng.Action_LuckyBuy -= RandReChange;
        GodRaffleMng.Action_LuckyBuy -= RandReChange;
        RewardView.Action_LuckyBuy -= RandReChange;
        LuckyDrawMng.Action_LuckyBuy += RandReChange;
        GodRaffleMng.Action_LuckyBuy += RandReChange;
        RewardView.Action_LuckyBuy += RandReChange;
        Singleton<ActProxy>.instance.activeUpdateRaff -= RandRaffleCallBack;
        Singleton<ActProxy>.instance.activeUpdateRaff += RandRaffleCallBack;
        // Both branches remove the Raffle city menu; only the flag passed to SetRaffShow depends
        // on whether the Coin raffle exists and has ifOpen other than 0.
        if (!Singleton<ActProxy>.instance.m_SpecialInfo.ContainsKey(SpecialActType.SpecialAct_Raffle_Coin) ||
            Singleton<ActProxy>.instance.m_SpecialInfo[SpecialActType.SpecialAct_Raffle_Coin].ifOpen == 0)
        {
            //移除随机抽奖主城图标
            SingletonMonoBehaviour<WorldMapManager>.instance.RemoveMenu(WorldMapManager.MenuType.Raffle);
            Singleton<ActProxy>.instance.SetRaffShow(false);
        }
        else
        {
            Singleton<ActProxy>.instance.SetRaffShow(true);
            SingletonMonoBehaviour<WorldMapManager>.instance.RemoveMenu(WorldMapManager.MenuType.Raffle);
        }

        // Refreshes prices and the status list first, so a buy right after registration sees
        // current values.
        RefreshPage();
        hignluckTabel.Clear();
        foreach (LuckyItemID lk in Singleton<LuckRewardViewMaterialTable>.instance.datas)
        {
            if (lk.High == 9)
            {
                // An entry counts only when startTime < now < endTime; equal to either bound is
                // treated as outside the window.
                if (lk.endTime <= Singleton<TimeManager>.instance.GetServerSeconds() || lk.startTime >= Singleton<TimeManager>.instance.GetServerSeconds()) continue;
                ItemData item = Singleton<ItemReader>.instance.GetItem(lk.itemID);
                hignluckTabel.Add(item);
            }
        }

    }
    public List<ItemData> GetHighTabel()
    {
        return hignluckTabel;
    }
    /// <summary>
    /// 限时抽卡
    /// </summary>
    private void RandReChange(SpecialActType type, int useCard)
    {
        if (useCard > 0)
        {
            // The request coroutine is started before the gift panel opens; its result arrives
            // later through activeUpdateRaff and RandRaffleCallBack, which plays on panelGift if
            // it has loaded by then.
            SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Singleton<ActProxy>.instance.SpecialActionReq(type, useCard, 0));
            // Buying during the RaffTenCion guide ends that guide.
            if (Singleton<GuideProxy>.instance.curType == GuideType.RaffTenCion)
            {
                Singleton<GuideProxy>.instance.ExitGuide();
            }
            ShowGiftPanel(type, useCard);
        }
        else
        {
            Dictionary<AssetType, int> aNum = new Dictionary<AssetType, int>();
            if (type == SpecialActType.SpecialAct_Raffle_Special)
            {
                // A single Special draw costs AdvancedRaffle_1 roses only while its cooldown runs:
                // with list[3] 600 s after now the cost is AdvancedRaffle_1, once it has passed
                // the cost is 0. This reads list[3], so RefreshPage must have filled the list.
                aNum.Add(AssetType.Rose, list[3] - Singleton<TimeManager>.instance.GetServerSeconds() > 0 ? AdvancedRaffle_1 : 0);
            }
            else if (type == SpecialActType.SpecialAct_Raffle_Special10)
            {
                aNum.Add(AssetType.Rose, AdvancedRaffle_10);
            }
            else if (type == SpecialActType.SpecialAct_Raffle_Good1)
            {
                aNum.Add(AssetType.StarCash, GoodRaffle_1);
            }
            else if (type == SpecialActType.SpecialAct_Raffle_Good10)
            {
                aNum.Add(AssetType.StarCash, GoodRaffle_10);
            }
            else
            {
                // Coin, Coin10 and every other type are checked against a cost of 0 roses here.
                aNum.Add(AssetType.Rose, 0);
            }
            // The boolean result is not used; the lambda carries the actual request, guide exit
            // and panel opening.
            if (StoreProxy.CheckEnoughAsset_AndAction(aNum, () =>
            {
                //请求抽奖
                SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Singleton<ActProxy>.instance.SpecialActionReq(type, useCard, 0));
                if (Singleton<GuideProxy>.instance.curType == GuideType.RaffTenCion)
                {
                    Singleton<GuideProxy>.instance.ExitGuide();
                }
                ShowGiftPanel(type, useCard);
            })) { }

        }
    }
    /// <summary>
    /// Opens the result panel when ActProxy holds any special-activity info at all, and caches its
    /// component in panelGift once loading finishes so RandRaffleCallBack can play into it.
    /// </summary>
    private void ShowGiftPanel(SpecialActType type, int useCard)
    {
        if (Singleton<ActProxy>.instance.m_SpecialInfo.Count > 0)
        {
            SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.LuckyDrawGift_prefabName, (GameObject go) =>
            {
                panelGift = SingletonBehaviour<UIManager>.instance.GetPanelComp<LuckyDrawGift>(UIPath.LuckyDrawGift_prefabName, false);
                panelGift.Init(type);
            });

        }

    }
    /// <summary>
    /// Result handler for activeUpdateRaff. For the six raffle types, if the result panel has been
    /// opened it starts the gift animation and then shows the received items through
    /// LuckyDrawMngProxy, with a delay of 2.6 for Coin and Special draws and 6 for Good draws.
    /// Every type, raffle or not, then refreshes the status list and both draw panels.
    /// </summary>
    private void RandRaffleCallBack(SpecialActType type)
    {
        if (type == SpecialActType.SpecialAct_Raffle_Coin || type == SpecialActType.SpecialAct_Raffle_Coin10 || type == SpecialActType.SpecialAct_Raffle_Special ||
            type == SpecialActType.SpecialAct_Raffle_Special10 || type == SpecialActType.SpecialAct_Raffle_Good1 ||
             type == SpecialActType.SpecialAct_Raffle_Good10)
        {
            if (panelGift != null)
            {
                panelGift.SetGiftPlay();
                SpecialActInfo reciveitems;
                if (type == SpecialActType.SpecialAct_Raffle_Coin)
                {
                    reciveitems = Singleton<ActProxy>.instance.GetSpecialActInfo(SpecialActType.SpecialAct_Raffle_Coin);


                    // RewardGiftHigh picks the special items out of the same received list and
                    // passes them as a separate argument; SetOnClick is an empty callback.
                    SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Singleton<LuckyDrawMngProxy>.instance.ShowRewardRaffView(reciveitems.itemsToGet,
                    2.6f, SetOnClick, RewardGiftHigh(reciveitems.itemsToGet), type));
                }
                else if (type == SpecialActType.SpecialAct_Raffle_Coin10)
                {
                    reciveitems = Singleton<ActProxy>.instance.GetSpecialActInfo(SpecialActType.SpecialAct_Raffle_Coin10);
                    SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Singleton<LuckyDrawMngProxy>.instance.ShowRewardRaffView(reciveitems.itemsToGet,
                    2.6f, SetOnClick, RewardGiftHigh(reciveitems.itemsToGet), type));
                }
                else if (type == SpecialActType.SpecialAct_Raffle_Special)
                {
                    reciveitems = Singleton<ActProxy>.instance.GetSpecialActInfo(SpecialActType.SpecialAct_Raffle_Special);
                    SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Singleton<LuckyDrawMngProxy>.instance.ShowRewardRaffView(reciveitems.itemsToGet,
                     2.6f, SetOnClick, RewardGiftHigh(reciveitems.itemsToGet), type));
                }
                else if (type == SpecialActType.SpecialAct_Raffle_Special10)
                {
                    reciveitems = Singleton<ActProxy>.instance.GetSpecialActInfo(SpecialActType.SpecialAct_Raffle_Special10);
                    SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Singleton<LuckyDrawMngProxy>.instance.ShowRewardRaffView(reciveitems.itemsToGet,
                     2.6f, SetOnClick, RewardGiftHigh(reciveitems.itemsToGet), type));
                }
                else if (type == SpecialActType.SpecialAct_Raffle_Good1)
                {
                    reciveitems = Singleton<ActProxy>.instance.GetSpecialActInfo(SpecialActType.SpecialAct_Raffle_Good1);
                    SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Singleton<LuckyDrawMngProxy>.instance.ShowRewardRaffView(reciveitems.itemsToGet,
                    6f, SetOnClick, RewardGiftHigh(reciveitems.itemsToGet), type));
                }
                else if (type == SpecialActType.SpecialAct_Raffle_Good10)
                {
                    reciveitems = Singleton<ActProxy>.instance.GetSpecialActInfo(SpecialActType.SpecialAct_Raffle_Good10);
                    SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Singleton<LuckyDrawMngProxy>.instance.ShowRewardRaffView(reciveitems.itemsToGet,
                    6f, SetOnClick, RewardGiftHigh(reciveitems.itemsToGet), type));
                }

            }
        }

        RefreshPage();
        initView();
    }

    /// <summary>
    /// Looks up both draw panels and pushes the current prices to each one that is open. panel
    /// keeps the result of the second lookup, so afterwards it refers to the high panel or is null,
    /// and RefreshPage pushes the list to that.
    /// </summary>
    public void initView()
    {
        panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<LuckyDrawMng>(UIPath.LuckyDrawMng_prefabName, false);
        if (panel != null)
        {
            panel.InitView(CoinRaffle_1, CoinRaffle_10, AdvancedRaffle_1, AdvancedRaffle_10, GoodRaffle_1, GoodRaffle_10);
        }
        panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<LuckyDrawMng>(UIPath.LuckyDrawHighMng, false);
        if (panel != null)
        {
            panel.InitView(CoinRaffle_1, CoinRaffle_10, AdvancedRaffle_1, AdvancedRaffle_10, GoodRaffle_1, GoodRaffle_10);
        }

    }
    /// <summary>
    /// Returns the received items that are time-limited goods with quantity exactly int.MaxValue
    /// (2147483647); items unknown to ItemReader are skipped, and an empty input gives an empty
    /// list.
    /// </summary>
    private List<ItemBase> RewardGiftHigh(List<ItemBase> list)
    {
        List<ItemBase> high = new List<ItemBase>();
        foreach (ItemBase a in list)
        {
            ItemData item = Singleton<ItemReader>.instance.GetItem(System.Convert.ToUInt32(a.nItemID));
            if (item == null) continue;
            //限时道具最多2的三十一次方
            if (item.useMeans == GoodsUseMeans.EnmUseMeans_Time && a.nQuantity == int.MaxValue)
            {
                high.Add(a);
            }
        }
        return high;
    }
    private void SetOnClick()
    {

    }
    /// <summary>
    /// Dictionary key for ListReward; as a struct with no custom equality it matches by the values
    /// of type and index.
    /// </summary>
    public struct Rewardkey
    {
        public int type;

        public int index;
    }
    /// <summary>
    /// Rebuilds ListReward from scratch. Material entries always use index 3 and go to type 0 when
    /// Low == 2 and to type 1 when High == 3, so one entry can appear in both. Main-table entries
    /// are filtered by gender and sorted into index 1, 2 or 3 by item kind.
    /// </summary>
    private void initdata()
    {
        ListReward.Clear();
        luckTabel = Singleton<LuckRewardViewTable>.instance.datas;
        // Players with Gender 1 get sex 2, everyone else 1; items whose Gender equals sex are
        // skipped below. Example: Gender 1 gives sex 2, so items with Gender 2 are dropped and
        // Gender 1 or 0 items stay.
        uint sex = (uint)(SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.publicInfo.Gender == 1 ? 2 : 1);
        luckTabelMaterial = Singleton<LuckRewardViewMaterialTable>.instance.datas;
        foreach (LuckyItemID lk in luckTabelMaterial)
        {
            if (lk.endTime <= Singleton<TimeManager>.instance.GetServerSeconds() || lk.startTime >= Singleton<TimeManager>.instance.GetServerSeconds()) continue;
            ItemData item = Singleton<ItemReader>.instance.GetItem(lk.itemID);
            Rewardkey rk = new Rewardkey();
            rk.index = 3;
            if (item == null) continue;

            if (lk.Low == 2)
            {
                rk.type = 0;

                if (ListReward.ContainsKey(rk))
                {
                    // Each add builds a new list and replaces the stored one, so a list handed out
                    // earlier (such as one shown in LuckRewardView) is not changed by later adds.
                    List<ItemData> items = new List<ItemData>(ListReward[rk].ToArray());
                    items.Add(item);
                    ListReward[rk] = items;
                }
                else
                {
                    List<ItemData> items = new List<ItemData>();
                    items.Add(item);
                    ListReward.Add(rk, items);
                }


            }
            if (lk.High == 3)
            {
                rk.type = 1;

                if (ListReward.ContainsKey(rk))
                {
                    List<ItemData> items = new List<ItemData>(ListReward[rk].ToArray());
                    items.Add(item);
                    ListReward[rk] = items;
                }
                else
                {
                    List<ItemData> items = new List<ItemData>();
                    items.Add(item);
                    ListReward.Add(rk, items);
                }

            }
        }

        foreach (LuckyItemID lk in luckTabel)
        {
            if (lk.endTime <= Singleton<TimeManager>.instance.GetServerSeconds() || lk.startTime >= Singleton<TimeManager>.instance.GetServerSeconds()) continue;
            ItemData item = Singleton<ItemReader>.instance.GetItem(lk.itemID);
            if (item == null) continue;
            uint gender = item.Gender;

            // One key is reused for both groups; type and index are rewritten before each lookup,
            // so the High and Low branches do not affect each other.
            Rewardkey rk = new Rewardkey();

            if (lk.High > 0 && gender != sex)
            {
                rk.type = 1;
                if (item.isCloth) rk.index = 1;
                else if (item.isBeauty) rk.index = 2;
                else rk.index = 3;

                if (ListReward.ContainsKey(rk))
                {
                    List<ItemData> items = new List<ItemData>(ListReward[rk].ToArray());
                    items.Add(item);
                    ListReward[rk] = items;
                }
                else
                {
                    List<ItemData> items = new List<ItemData>();
                    items.Add(item);
                    ListReward.Add(rk, items);
                }

            }

            // An item with both High > 0 and Low > 0 is added to the type 1 and type 0 lists.
            if (lk.Low > 0 && gender != sex)
            {
                rk.type = 0;
                if (item.isCloth) rk.index = 1;
                else if (item.isBeauty) rk.index = 2;
                else rk.index = 3;

                //low组  全部加到集合里
                if (ListReward.ContainsKey(rk))
                {
                    List<ItemData> items = new List<ItemData>(ListReward[rk].ToArray());
                    items.Add(item);
                    ListReward[rk] = items;
                }
                else
                {
                    List<ItemData> items = new List<ItemData>();
                    items.Add(item);
                    ListReward.Add(rk, items);
                }
            }
        }
    }

    /// <summary>
    /// Sets the claim deadline for the cumulative-online reward: -1 makes it claimable now, a
    /// positive value is seconds from now, and 0 or any other negative value removes the
    /// CumulativeOnline menu and leaves ReceiveTime as it was.
    /// </summary>
    public void SetActTime(int Time)
    {
        StateTime = Singleton<TimeManager>.instance.GetServerSeconds();
        if (Time == -1)
        {
            ReceiveTime = StateTime;
        }
        else if (Time > 0)
        {
            ReceiveTime = StateTime + Time;
        }
        else
        {
            SingletonMonoBehaviour<WorldMapManager>.instance.RemoveMenu(WorldMapManager.MenuType.CumulativeOnline);
        }
    }
    /// <summary>
    /// Called each tick with the server time. While time is short of ReceiveTime it shows the
    /// countdown and clears red point 37; afterwards it switches the menu to its ready effect and
    /// sets red point 37 once, the guard keeping it from resending every tick.
    /// </summary>
    void UpdateActTime(int time)
    {
         if (ReceiveTime - time > 0)
        {
            m_BtnMessage.effectIndex = 0;
            m_BtnMessage.tips = string.Format(desc, DateTimeUtils.TimeFormat4(ReceiveTime - time));
            SingletonMonoBehaviour<WorldMapManager>.instance.UpdateMenuTips(WorldMapManager.MenuType.CumulativeOnline, m_BtnMessage);
            //设置奖励领取红点提示
            Singleton<RedpointProxy>.instance.SetPointInfo(37, 0);
        }
        else
        {
            if (m_BtnMessage.effectIndex != 1 || m_BtnMessage.tips != string.Empty)
            {
                m_BtnMessage.effectIndex = 1;
                m_BtnMessage.tips = string.Empty;
                SingletonMonoBehaviour<WorldMapManager>.instance.UpdateMenuTips(WorldMapManager.MenuType.CumulativeOnline, m_BtnMessage);
                //设置奖励领取红点提示
                Singleton<RedpointProxy>.instance.SetPointInfo(37, 1);
            }
        }

        // Shows the OnTimeOnline menu for the first point in OnLinePointTime that lies within the
        // next 18000 seconds: with t = time + 3600 the tip counts down one hour, while t = time +
        // 20000 is too far off and the menu is removed if no other point matches.
        bool hasTimeOnline = false;
        foreach(int t in Singleton<ActProxy>.instance.OnLinePointTime)
        {
            if(t - 18000 < time && t > time)
            {
                string timeDesc = string.Format(desc, DateTimeUtils.TimeFormat4(t - time));
                SingletonMonoBehaviour<WorldMapManager>.instance.UpdateMenuTips(WorldMapManager.MenuType.OnTimeOnline, timeDesc);
                hasTimeOnline = true;
                break;
            }
        }
        if (hasTimeOnline)
        {
            SingletonMonoBehaviour<WorldMapManager>.instance.AddMenu(WorldMapManager.MenuType.OnTimeOnline);
        }
        else
        {
            SingletonMonoBehaviour<WorldMapManager>.instance.RemoveMenu(WorldMapManager.MenuType.OnTimeOnline);
        }

    }
    /// <summary>
    /// Throttles work to once per second of Time.time.
    /// </summary>
    private void Update()
    {
        if (Time.time - lastUpdateTime > 1.0f)
        {
            int time = Singleton<TimeManager>.instance.GetServerSeconds();
            UpdateActTime(time);
            // After Close7dayAct has passed while IsOpen7day is 1, the Carnival and
            // CumulativeLogin menus are removed again on every tick.
            if (time > Singleton<ActiveHappy7DayProxy>.instance.Close7dayAct && Singleton<ActiveHappy7DayProxy>.instance.IsOpen7day == 1)
            {
                SingletonMonoBehaviour<WorldMapManager>.instance.RemoveMenu(WorldMapManager.MenuType.Carnival);
                SingletonMonoBehaviour<WorldMapManager>.instance.RemoveMenu(WorldMapManager.MenuType.CumulativeLogin);
            }
            lastUpdateTime = Time.time;
        }
    }
    /// <summary>
    /// 解析数据
    /// </summary>
    private void RefreshPage()
    {
        // The list is cleared first, so when any of the six raffle types is missing it stays empty
        // while the price fields keep their old values.
        list.Clear();
        if (!Singleton<ActProxy>.instance.m_SpecialInfo.ContainsKey(SpecialActType.SpecialAct_Raffle_Coin) ||
            !Singleton<ActProxy>.instance.m_SpecialInfo.ContainsKey(SpecialActType.SpecialAct_Raffle_Special) ||
            !Singleton<ActProxy>.instance.m_SpecialInfo.ContainsKey(SpecialActType.SpecialAct_Raffle_Special10) ||
            !Singleton<ActProxy>.instance.m_SpecialInfo.ContainsKey(SpecialActType.SpecialAct_Raffle_Coin10) ||
            !Singleton<ActProxy>.instance.m_SpecialInfo.ContainsKey(SpecialActType.SpecialAct_Raffle_Good1) ||
            !Singleton<ActProxy>.instance.m_SpecialInfo.ContainsKey(SpecialActType.SpecialAct_Raffle_Good10)) return;

        // Six zero slots are created before indexing, since List<int> indexers cannot grow the
        // list.
        for (int i = 0; i < 6; i++)
        {
            list.Add(0);
        }
        list[0] = Singleton<ActProxy>.instance.m_SpecialInfo[SpecialActType.SpecialAct_Raffle_Coin].freeTimes;
        list[1] = Singleton<ActProxy>.instance.m_SpecialInfo[SpecialActType.SpecialAct_Raffle_Coin].nextCDTime;

        list[2] = Singleton<ActProxy>.instance.m_SpecialInfo[SpecialActType.SpecialAct_Raffle_Special].freeTimes;
        list[3] = Singleton<ActProxy>.instance.m_SpecialInfo[SpecialActType.SpecialAct_Raffle_Special].nextCDTime;
        list[4] = Singleton<ActProxy>.instance.m_SpecialInfo[SpecialActType.SpecialAct_Raffle_Coin].timesToBigPrize;
        list[5] = Singleton<ActProxy>.instance.m_SpecialInfo[SpecialActType.SpecialAct_Raffle_Coin10].freeTimes;

        CoinRaffle_1 = Singleton<ActProxy>.instance.m_SpecialInfo[SpecialActType.SpecialAct_Raffle_Coin].itemsToUse;
        CoinRaffle_10 = Singleton<ActProxy>.instance.m_SpecialInfo[SpecialActType.SpecialAct_Raffle_Coin10].itemsToUse;
        AdvancedRaffle_1 = Singleton<ActProxy>.instance.m_SpecialInfo[SpecialActType.SpecialAct_Raffle_Special].itemsToUse;
        AdvancedRaffle_10 = Singleton<ActProxy>.instance.m_SpecialInfo[SpecialActType.SpecialAct_Raffle_Special10].itemsToUse;
        GoodRaffle_1 = Singleton<ActProxy>.instance.m_SpecialInfo[SpecialActType.SpecialAct_Raffle_Good1].itemsToUse;
        GoodRaffle_10 = Singleton<ActProxy>.instance.m_SpecialInfo[SpecialActType.SpecialAct_Raffle_Good10].itemsToUse;
        // Red point 12 follows the Special free count and 13 the Coin free count.
        Singleton<RedpointProxy>.instance.SetPointInfo(12, list[2]);
        Singleton<RedpointProxy>.instance.SetPointInfo(13, list[0]);

        // Only the panel cached by ShowPanel or initView receives the list.
        if (panel != null)
        {
            panel.SetViewInfo(list);
        }


    }

    /// <summary>
    /// Returns false when Coin, Special or Special10 is missing, or when Coin, Coin10, Special and
    /// Special10 all have ifOpen == 0; if any one of those four is open it returns true.
    /// </summary>
    public bool GetRaffIsOpen()
    {
        if (!Singleton<ActProxy>.instance.m_SpecialInfo.ContainsKey(SpecialActType.SpecialAct_Raffle_Coin) ||
        !Singleton<ActProxy>.instance.m_SpecialInfo.ContainsKey(SpecialActType.SpecialAct_Raffle_Special) ||
        !Singleton<ActProxy>.instance.m_SpecialInfo.ContainsKey(SpecialActType.SpecialAct_Raffle_Special10)) return false;


        if (Singleton<ActProxy>.instance.m_SpecialInfo[SpecialActType.SpecialAct_Raffle_Coin].ifOpen == 0 &&
            Singleton<ActProxy>.instance.m_SpecialInfo[SpecialActType.SpecialAct_Raffle_Coin10].ifOpen == 0 &&
            Singleton<ActProxy>.instance.m_SpecialInfo[SpecialActType.SpecialAct_Raffle_Special].ifOpen == 0 &&
            Singleton<ActProxy>.instance.m_SpecialInfo[SpecialActType.SpecialAct_Raffle_Special10].ifOpen == 0)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// 显示奖励界面
    /// </summary>
    public void ShowLuckyRewardHign()
    {
        // Opens the high reward view with an empty callback; it gets no data from here.
        SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.LuckRewardViewHigh, (GameObject go) =>
        {
        });
    }
    /// <summary>
    /// Subscribed to LuckRewardView.Action_SelectLuckTab. It rebuilds ListReward on every call, so
    /// the view always reflects the current time windows, then shows the list for key (Type,
    /// index), or an empty list when no entry matches.
    /// </summary>
    public void ShowLuckyReward(int Type, int index)
    {
        initdata();
        SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.LuckRewardView_prefabName, (GameObject go) =>
        {
            LuckyReward = SingletonBehaviour<UIManager>.instance.GetPanelComp<LuckRewardView>(UIPath.LuckRewardView_prefabName, false);
            Rewardkey rk = new Rewardkey();
            rk.type = Type;
            rk.index = index;
            List<ItemData> items = new List<ItemData>();
            if (ListReward.ContainsKey(rk))
            {
                items = ListReward[rk];
            }

            // Sorts by rarity from highest to lowest; a pair where either item has no attribute
            // entry compares as equal. The list is the one stored in ListReward, so it is sorted
            // there too.
            items.Sort(delegate (ItemData g1, ItemData g2)
            {
                var itemAttrModel1 = Singleton<ItemAttributeReader>.instance.GetItem(new ItemAttributeReader.TKey((int)g1.Id));
                var itemAttrModel2 = Singleton<ItemAttributeReader>.instance.GetItem(new ItemAttributeReader.TKey((int)g2.Id));
                if (itemAttrModel1 == null || itemAttrModel2 == null)
                {
                    return 0;
                }
                return itemAttrModel2.rarity - itemAttrModel1.rarity;
            });
            LuckyReward.InitView(items, Type);
            // Sends click tracking 400002 for the High tab (type 1) and 400001 for any other type.
            if (Type != 1)
            {
                SingletonMonoBehaviour<RoleManager>.instance.Req_ButtonClick(400001);//发送打开埋点
            }
            else
            {
                SingletonMonoBehaviour<RoleManager>.instance.Req_ButtonClick(400002);//发送打开埋点
            }

        });

    }

    #region  类似代码段FIX
    /// <summary>
    /// 显示抽奖界面
    /// </summary>
    public void ShowPanel(int type)
    {
        //判断VIP等级是否等级要求，现在是两个面板
        if (!VipPayProxy.CheckVip_Privilege(VIPConfigType.CardLuckyDraw, SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.publicInfo.VipLevel + 1, false)
      || (int)Singleton<GuideProxy>.instance.curType != 0)
        {
            // The normal panel opens when the VIP check for CardLuckyDraw (called with VipLevel +
            // 1) fails or any guide is running; otherwise the high panel opens. Both get the
            // current prices and the status list once loaded, and panel is cached for RefreshPage.
            SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.LuckyDrawMng_prefabName, (GameObject go) =>
            {
                panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<LuckyDrawMng>(UIPath.LuckyDrawMng_prefabName, false);
                panel.InitView(CoinRaffle_1, CoinRaffle_10, AdvancedRaffle_1, AdvancedRaffle_10, GoodRaffle_1, GoodRaffle_10);
                panel.SetViewInfo(list);
            });
        }
        else
        {
            SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.LuckyDrawHighMng, (GameObject go) =>
            {
                panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<LuckyDrawMng>(UIPath.LuckyDrawHighMng, false);
                panel.InitView(CoinRaffle_1, CoinRaffle_10, AdvancedRaffle_1, AdvancedRaffle_10, GoodRaffle_1, GoodRaffle_10);
                panel.SetViewInfo(list);
            });
        }
    }
    #endregion 终

    #region  通过抽卡ID读取图标
    /// <summary>
    /// 通过抽卡ID读取图标
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public string GetRaffIconPath(uint id)
    {
        // Returns an empty string when the item ID is unknown, otherwise the store icon path for
        // that item.
        ItemData item = Singleton<ItemReader>.instance.GetItem(id);
        if (item == null) return string.Empty;
        string str = StoreProxy.GetItemIconPath(item);
        return str;
    }

    #endregion 终

    #region  通过抽卡类型，读取图标，鲜花数量
    /// <summary>
    /// 通过抽卡类型，读取图标，鲜花数量
    /// </summary>
    /// <param name="type">抽奖类型（SpecialActType默认1）</param>
    /// <returns></returns>
    public RaffInfo GetRaffInfo(SpecialActType type)
    {
        // Builds the button data for one raffle type. The localized string under the type's name
        // is split into title|button text|description; anything other than three parts falls back
        // to three empty strings.
        var raff = new RaffInfo();

        string[] str = Singleton<StringTableReader>.instance.GetItem(type.ToString()).Split('|');
        if (str.Length != 3)
        {
            str = "||".Split('|');
        }
        raff.title = str[0];
        if (Singleton<ActProxy>.instance.m_SpecialInfo.ContainsKey(type))
        {
            // The description slot receives the draws left in the current block of ten: with
            // GoodRaffleNum 23 it is 10 - 3 = 7, and with 30 it is 10.
            raff.describe = string.Format(str[2], 10 - SingletonMonoBehaviour<LuckyDrawGiftProxy>.instance.GoodRaffleNum % 10);
        }
        else
        {
            raff.describe = string.Empty;
        }

        raff.btnlbl = str[1];
        raff.isRaff = true;

        switch (type)
        {
            case SpecialActType.SpecialAct_Raffle_Coin://金币
                {
                    raff.icon = GetRaffIconPath(184);
                    raff.num = CoinRaffle_1;

                }
                break;
            case SpecialActType.SpecialAct_Raffle_Coin10://金币十连
                {
                    raff.icon = GetRaffIconPath(184);
                    raff.num = CoinRaffle_10;
                }
                break;
            case SpecialActType.SpecialAct_Raffle_Good1:
                {
                    raff.icon = GetRaffIconPath(188);
                    raff.num = GoodRaffle_1;

                }
                break;
            case SpecialActType.SpecialAct_Raffle_Good10:
                {
                    raff.icon = GetRaffIconPath(188);
                    raff.num = GoodRaffle_10;
                }
                break;
            case SpecialActType.SpecialAct_Raffle_Special://特权
                {
                    // While the player holds any of item 204 a single Special draw shows that
                    // item's icon and a count of 1; otherwise it shows icon 189 and the
                    // AdvancedRaffle_1 price.
                    if (Singleton<ItemProxy>.instance.GetItemCountByItemID(204)>0)
                    {
                        raff.icon = GetRaffIconPath(204);
                        raff.num = 1;
                    }
                    else
                    {
                        raff.icon = GetRaffIconPath(189);
                        raff.num = AdvancedRaffle_1;
                    }
                    
                }
                break;
            case SpecialActType.SpecialAct_Raffle_Special10://特权十连
                {
                    raff.icon = GetRaffIconPath(189);
                    raff.num = AdvancedRaffle_10;
                }
                break;
            // This type is not marked as a raffle and reuses the AdvancedRaffle_10 price.
            case SpecialActType.SpecialAct_Raffle_Coin_Hign://女王抽
                {
                    raff.icon = GetRaffIconPath(188);
                    raff.num = AdvancedRaffle_10;
                    raff.isRaff = false;
                }
                break;
        }

        // Types not listed in the switch return with a null icon and num 0.
        return raff;
    }
    #endregion 终




}
/// <summary>
/// 奖励物品
/// </summary>
public class RewardViewVo
{
    public string name;
    public uint itemId;
    public int num;
}
/// <summary>
/// 抽卡数据信息
/// </summary>
public class RaffInfo
{
    public string title;//标题
    public string describe;//描述
    public bool isRaff;//是否抽攻略（图标大小不一，需要动态修改）
    public string icon;//图标路径
    public int num;//所需鲜花数
    public string btnlbl;//按钮文本
}
