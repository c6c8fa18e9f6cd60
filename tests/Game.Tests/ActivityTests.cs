using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using SDO;
using UnityEngine;
using Xunit;

/// <summary>
/// Achievements, activities, gift codes and stamina purchases. The shipped AchievementTable,
/// ActConfigTable, VIPReader and AssetReader hold no rows (the code has no fixed ids in them), so
/// each test adds the rows its job needs to the readers, as the table file would hold them (each
/// boot makes the readers anew).
/// </summary>
public class ActivityTests
{
    const int AchieveType = 901;
    readonly ACSGetActivityInfoResp m_Activities = new ACSGetActivityInfoResp();

    /// <summary>
    /// Adds a row to the m_Items map of a table reader (and to ActConfigTable's ordered list).
    /// </summary>
    static void AddRow<T>(object key, object row) where T : class, new()
    {
        BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
        ((IDictionary)typeof(T).GetField("m_Items", flags).GetValue(Singleton<T>.instance))[key] = row;
        FieldInfo list = typeof(T).GetField("m_List", flags);
        if (list != null)
        {
            ((IList)list.GetValue(Singleton<T>.instance)).Add(row);
        }
    }

    static void AddAchievementRow(int level, int progress)
    {
        AchievementTable.TKey key = new AchievementTable.TKey(AchieveType, level);
        AchievementTable.instance.datas[key] = new AchievementTable.TInfo
        {
            key = key,
            tag = (int)AchievementType.Category1,
            type_name = "Dancer " + level,
            desc = "Dance {0} times",
            progress = progress,
            points = 10 * level,
        };
    }

    /// <summary>
    /// The server's achievement info: type 901 reached level 1 of 2 with progress 12, nothing claimed.
    /// </summary>
    static void LoadAchievements(GameServer server)
    {
        AddAchievementRow(1, 10);
        AddAchievementRow(2, 20);
        server.SetReply<ACSAchievementInfoReq>(new ACSAchievementInfoResp
        {
            infos = { new AchievementInfo { type = AchieveType, level = 1, prizeLv = 0, progress = 12 } },
        });
        CoroutineProvider.instance.StartCoroutine(AchievementProxy.instance.AchievementInfoReq(10001));
        EngineStandIn.Run(0.1f);
    }

    /// <summary>
    /// An activity page of the activity panel (EActivity, the type given), its config row, and its
    /// frame and claimable entry in the server's activity info.
    /// </summary>
    void AddActivity(int id, int type, ActMode mode, string name, int open = 1)
    {
        AddRow<ActConfigTable>((uint)id, new ActVo
        {
            ID = (uint)id, BigType = (uint)ActBigtype.EActivity, Type = (uint)type, Mode = (uint)mode,
            TypeDesc = name, iconName = "act" + type,
            PrizeList = new List<ItemBase>(), TimePrizeList = new List<ItemBase>(), UsePrizeList = new List<ItemBase>(),
        });
        m_Activities.arrFrameInfo.Add(new ActivityFrameInfo { BigType = (int)ActBigtype.EActivity, Type = type, Open = open, PrizeTime = int.MaxValue });
        m_Activities.arrActivityInfo.Add(new ActivityInfo { ID = id, BigType = (int)ActBigtype.EActivity, Type = type, State = ActivityState.ActivityState_CanReceive });
    }

    /// <summary>
    /// The activity and special-activity requests the game sends once in the world map.
    /// </summary>
    void LoadActivities(GameServer server)
    {
        server.SetReply<ACSGetActivityInfoReq>(m_Activities);
        CoroutineProvider.instance.StartCoroutine(ActProxy.instance.GetActivityInfoReq());
        EngineStandIn.Run(0.1f);
        server.SetReply<ACSGetSpecialActInfoReq>(new ACSGetSpecialActInfoResp
        {
            arrSpecialActInfo = { new SpecialActInfo { actType = SpecialActType.SpecialAct_Raffle_Coin } },
        });
        CoroutineProvider.instance.StartCoroutine(ActProxy.instance.GetSpecialActInfoReq());
        EngineStandIn.Run(0.1f);
    }

    [Fact]
    public void AchievementInfoFillsTheCategoryList()
    {
        GameServer server = GameBoot.Start();
        LoadAchievements(server);

        AchievementListProxy.instance.showAchievementListPanel(AchievementType.Category1);
        EngineStandIn.Run(0.1f);

        Assert.Equal(10001, server.Last<ACSAchievementInfoReq>().roleID);
        AchievementListPanel panel = UIManager.instance.GetPanelComp<AchievementListPanel>(UIPath.AchievementListPanel);
        AchievementItem row = panel.m_wrapEx_achieve.GetComponentsInChildren<AchievementItem>()[0];
        Assert.Equal("Dancer 1", row.m_name.text);
        Assert.Equal(12, AchievementProxy.instance.m_achiData[new TAchieID(AchieveType, 2)].progress);
    }

    [Fact]
    public void ClaimingAnAchievementFromItsBoxSendsTheType()
    {
        GameServer server = GameBoot.Start();
        LoadAchievements(server);
        server.SetReply<ACSAchievementPrizeReq>(new ACSAchievementPrizeResp
        {
            infos = new AchievementInfo { type = AchieveType, level = 1, prizeLv = 1, progress = 12 },
        });
        AchievementListProxy.instance.showAchievementListPanel(AchievementType.Category1);
        EngineStandIn.Run(0.1f);
        AchievementListPanel list = UIManager.instance.GetPanelComp<AchievementListPanel>(UIPath.AchievementListPanel);
        list.m_wrapEx_achieve.GetComponentsInChildren<AchievementItem>()[0].root.SendMessage("OnClick");
        EngineStandIn.Run(0.1f);

        AchievementBox box = UIManager.instance.GetPanelComp<AchievementBox>(UIPath.AchievementBox);
        Assert.Equal("12/10", box.m_bar_text.text);
        box.m_yellowBtn.SendMessage("OnClick");
        EngineStandIn.Run(0.1f);

        Assert.Equal(AchieveType, server.Last<ACSAchievementPrizeReq>().type);
        Assert.Equal(1, AchievementProxy.instance.m_achiData[new TAchieID(AchieveType, 2)].prizelv);
    }

    [Fact]
    public void OpenActivitiesFromTheServerAreListedInTheActivityPanel()
    {
        GameServer server = GameBoot.Start();
        AddActivity(9001, 7, ActMode.ACT_MODE_CDKEY, "Gift Code");
        AddActivity(9002, 8, ActMode.ACT_MODE_CDKEY, "Closed Event", open: 0);
        LoadActivities(server);

        ActProxy.instance.ShowActPanel(new ActivityAllInfokey(ActBigtype.None, 0));
        EngineStandIn.Run(0.1f);

        ActivityPanel panel = UIManager.instance.GetPanelComp<ActivityPanel>(UIPath.ActivityPanel);
        List<string> shown = new List<string>();
        foreach (Transform row in panel.m_ActivityList.transform)
        {
            if (row.gameObject.activeSelf)
            {
                shown.Add(row.Find("value").GetComponent<UILabel>().text);
            }
        }
        Assert.Equal(new[] { "Gift Code" }, shown);
        Assert.False(panel.m_OpenSoon.gameObject.activeSelf);
    }

    [Fact]
    public void ClaimingAnActivityPrizeMarksItGot()
    {
        GameServer server = GameBoot.Start();
        AddActivity(9003, 9, ActMode.ACT_MODE_GIFT, "Login Gift");
        LoadActivities(server);

        CoroutineProvider.instance.StartCoroutine(ActProxy.instance.GetPrizeInfoReq(9003));
        EngineStandIn.Run(0.1f);

        Assert.Equal(9003, server.Last<ACSGetPrizeReq>().nID);
        ActivityAllInfo entry = ActProxy.instance.GetListActivityAllInfo(new ActivityAllInfokey(ActBigtype.EActivity, 9))[0];
        Assert.Equal(ActivityState.EStateGet, entry.ActInfo.State);
    }

    [Fact]
    public void GiftCodeTypedOnItsPageIsSentLettersAndDigitsLowercased()
    {
        GameServer server = GameBoot.Start();
        AddActivity(9001, 7, ActMode.ACT_MODE_CDKEY, "Gift Code");
        LoadActivities(server);
        ActProxy.instance.ShowActPanel(new ActivityAllInfokey(ActBigtype.EActivity, 7));
        EngineStandIn.Run(0.1f);

        CdkGift page = ActProxy.instance.GetPanelComp(UIPath.CdkGift_prefabName).GetComponent<CdkGift>();
        page.m_Declaration.value = "Spring-24!";
        page.m_OK.SendMessage("OnClick");
        EngineStandIn.Run(0.1f);

        Assert.Equal("spring24", server.Last<ACSCDKeyReq>().szCDKey);
        Assert.Equal(CDKeyType.CDKey_Normal, server.Last<ACSCDKeyReq>().type);
        Assert.Equal(string.Empty, page.m_Declaration.value);
    }

    /// <summary>
    /// Stamina costs 20 bound diamonds for the first purchase of the day, the role has 50, and its VIP
    /// level allows the limit given.
    /// </summary>
    static PhysicalBuyPanel OpenStaminaPanel(int dailyLimit, uint boughtToday)
    {
        AddRow<VIPReader>(new VIPReader.TKey(VIPConfigType.VIPConfigType_BuyPhysicalLimit, RoleManager.instance.RoleVipLevel),
            new VIPReader.TInfo { value = dailyLimit });
        AddRow<AssetReader>(new AssetReader.TKey(1, 1), new AssetReader.TInfo { key = new AssetReader.TKey(1, 1), Cost = 20 });
        RoleManager.instance.myPlayerData.privateInfo.SetAssetValue(AssetType.AssetBindMoney, 50);
        RoleManager.instance.myPlayerData.privateInfo.privateInfo.nTodayStaminaCnt = boughtToday;
        PhysicalBuyProxy.instance.ShowPanel(AssetType.AssetType_Stamina);
        EngineStandIn.Run(0.1f);
        return UIManager.instance.GetPanelComp<PhysicalBuyPanel>(UIPath.PhysicalBuyPanel);
    }

    [Fact]
    public void BuyingStaminaSendsTheRequestAndCountsTheReply()
    {
        GameServer server = GameBoot.Start();
        server.SetReply<PDBBuyAssetReq>(new PDBBuyAssetResp { assetType = 128, nCount = 1 });
        PhysicalBuyPanel panel = OpenStaminaPanel(5, 0);
        Assert.Equal("5/5", panel.m_TodayCan.text);
        Assert.Equal("20", panel.m_NeedMoney.text);

        panel.m_BuyBtn.SendMessage("OnClick");
        EngineStandIn.Run(0.1f);

        PDBBuyAssetReq sent = server.Last<PDBBuyAssetReq>();
        Assert.Equal((int)AssetType.AssetType_Stamina, sent.assetType);
        Assert.Equal(1, sent.nCount);
        Assert.Equal(1u, RoleManager.instance.myPlayerData.privateInfo.privateInfo.nTodayStaminaCnt);
        Assert.Equal("4/5", panel.m_TodayCan.text);
    }

    [Fact]
    public void StaminaPastTodaysLimitIsRefusedAndNotSent()
    {
        GameServer server = GameBoot.Start();
        PhysicalBuyPanel panel = OpenStaminaPanel(2, 2);
        Assert.Equal("0/2", panel.m_TodayCan.text);

        panel.m_BuyBtn.SendMessage("OnClick");
        EngineStandIn.Run(0.1f);

        Assert.Null(server.Last<PDBBuyAssetReq>());
        MessagePanel shown = UIManager.instance.GetPanelComp<MessagePanel>(UIPath.MessagePanel);
        Assert.Contains(shown.GetComponentsInChildren<UILabel>(), label => label.text == StringTableReader.instance.GetItem("buy_times_out"));
    }
}
