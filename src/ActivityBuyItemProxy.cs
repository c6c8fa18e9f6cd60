/*
 * Drives the mall-style "buy item" activity page. RegisterEvent finds every mall-mode activity and
 * registers one page with the proxy for its page type: ActProxy, ActOpenProxy or ActRechangeProxy.
 * It then asks the server for the goods list. Each response is stored in Actinfo, and the matching
 * ActivityBuyItem panel is found through that proxy and has its list reset. ShowFriendRecord fills
 * each row with prices, discount and purchase limits. curKey is set by ShowPanel, and Actinfo
 * comes from the last response; together they decide which activity a response redraws.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ActivityBuyItemProxy : Singleton<ActivityBuyItemProxy>
{

    /// <summary>
    /// Holds the last mall activity seen at registration, then the list for curKey after each
    /// response or ShowPanel.
    /// </summary>
    private List<ActivityAllInfo> m_ActivityAllInfo;  // 所有活动
    private SDO.ActivityFrameInfo  frameinfo;
    private ActivityAllInfokey curKey;  // 当前活动key
    /// <summary>
    /// Goods list from the last successful response; rows index into it.
    /// </summary>
    private List<SDO.ActGoodsInfo> Actinfo; // 活动信息
    public ActivityBuyItemProxy()
    {

    }
    public void RegisterEvent()
    {
        // Removing before adding keeps one subscription even if RegisterEvent runs again.
        ActivityModeItem.Action_ModeBuy -= buy;
        ActivityModeItem.Action_ModeBuy += buy;  //注册刷新界面

        foreach (var a_activityAll in Singleton<ActProxy>.instance.GetActivityAllInfo())//拿出所有活动
        {
            // Entries with an empty list or no act data are skipped so Value[0].act is safe to
            // read below.
            if (a_activityAll.Value.Count <= 0)  continue;

            if (a_activityAll.Value[0].act == null)
                continue;
            if (a_activityAll.Value[0].act.Mode == (uint)ActMode.ACT_MODE_MALL)//模式  商城
            {

                ActPageInfo info = new ActPageInfo();
                info.eType = a_activityAll.Key;
                info.path = UIPath.ActivityBuyItem;
                // ShowPanel asks the server again; UpdateInfo only redraws from the data already
                // held.
                info.ShowPanel = ShowPanel; //显示界面 请求数据
                info.UpdateInfo = UpdatePanel;  //刷新界面 不请求数据
                // ACTIVE pages go to ActProxy, CUSTOM to ActOpenProxy, and every other page type
                // to the recharge proxy.
                if(a_activityAll.Value[0].act.TypePage == (uint)ActPageType.ACTIVE)//替换活动回调接口
                    Singleton<ActProxy>.instance.RegisterPage(info);
                else if (a_activityAll.Value[0].act.TypePage == (uint)ActPageType.CUSTOM)//自定义活动
                    Singleton<ActOpenProxy>.instance.RegisterPage(info);
                else //充值活动
                    Singleton<ActRechangeProxy>.instance.RegisterPage(info);
                m_ActivityAllInfo = a_activityAll.Value;
            }
        }
        // Fetches goods once at registration so Actinfo exists before the page is first opened.
        CoroutineProvider.instance.StartCoroutine(GetMallActInfoReq());//请求一次数据  打开界面的时候保证数据是准确的

    }

    //购买完毕  重新刷新界面
    private void buy()
    {
        // Refetches after a purchase so the remaining limits shown are current.
        CoroutineProvider.instance.StartCoroutine(GetMallActInfoReq());  //重新请求数据
    }
    
    //请求数据 有SDO请求
    private IEnumerator GetMallActInfoReq()
    {
        WaitForResp<SDO.PDBGetMallActInfoReq, SDO.PDBGetMallActInfoResp> net =
            new WaitForResp<SDO.PDBGetMallActInfoReq, SDO.PDBGetMallActInfoResp>(new SDO.PDBGetMallActInfoReq()
            {
                nRoleID = RoleManager.instance.RoleId//这个护石号服务器只要求角色ID
            }, true);
        // Waits for the reply; the steps below run only if both the transport error and the server
        // error code are clear.
        yield return CoroutineProvider.instance.StartCoroutine(net);

        if (net.error == null && net.resp.nErrorCode == 0)//请求返回正确
        {
            Actinfo = net.resp.arrGoodsList;
            // An empty list ends the coroutine without redrawing, but Actinfo already holds that
            // empty list.
            if (Actinfo == null || Actinfo.Count == 0)//要是没有返回任何数据
                yield break;

            // curKey is read only after the reply, so a ShowPanel call that starts the request and
            // then sets curKey is still honoured.
            m_ActivityAllInfo = Singleton<ActProxy>.instance.GetListActivityAllInfo(curKey,true);//拿出当前活动

            if (m_ActivityAllInfo == null || m_ActivityAllInfo.Count == 0)//无活动
            {
                yield break;
            }

            ActivityBuyItem panel = null;//活动界面
            // The page lives under a different window for each page type, so the lookup goes
            // through the proxy that instantiated it.
            if (m_ActivityAllInfo[0].act.TypePage == (uint)ActPageType.CUSTOM)//自定义活动界面
            {
                Transform tf = Singleton<ActOpenProxy>.instance.GetPanelComp(UIPath.ActivityBuyItem);
                if (tf != null)
                {
                    panel = tf.GetComponent<ActivityBuyItem>();
                }
            }
            else if (m_ActivityAllInfo[0].act.TypePage == (uint)ActPageType.RECHANGEPAGE)//充值活动界面
            {
                Transform tf = Singleton<ActRechangeProxy>.instance.GetPanelComp(UIPath.ActivityBuyItem);
                if (tf != null)
                {
                    panel = tf.GetComponent<ActivityBuyItem>();
                }
            }
            else//替换活动界面
            {
                Transform tf = Singleton<ActProxy>.instance.GetPanelComp(UIPath.ActivityBuyItem);
                if (tf != null)
                {
                    panel = tf.GetComponent<ActivityBuyItem>();
                }
            }
            if (panel != null)
            {
                string Mainttl = string.Empty;
                string Subttl = string.Empty;
                if (m_ActivityAllInfo != null)
                {
                    Mainttl = m_ActivityAllInfo[0].act.Mainttl;
                }                                                                                       //设置界面信息
                // Start and end times come from the first goods entry; the two zeros and the
                // sub-title are always empty values here.
                panel.SetActInfo(Actinfo[0].nEndTime, Actinfo[0].nStartTime, 0, 0, Mainttl, Subttl);

                // The handler is detached before being attached, so each refresh keeps a single
                // registration.
                panel.m_BuyitemImpl.Action_ShowItems -= ShowFriendRecord;
                panel.m_BuyitemImpl.Action_ShowItems += ShowFriendRecord;  //注册显示功能
                // Resizing the list makes it call ShowFriendRecord once for each visible row.
                panel.m_activesList.ResetContent(Actinfo.Count,true,false);//重置

            }
        }
    }

    //购买 更新UI 而不用重新请求数据
    void UpdatePanel(ActivityAllInfokey key)
    {
        // Only the type is compared, so a key with the same type but a different bigtype still
        // redraws.
        if (this.curKey.type != key.type) return;//根据类型而不是大小判断一样的活动
        if (Actinfo == null || Actinfo.Count == 0) return;
        // Unlike the other paths, this looks the panel up directly by its UI path through
        // UIManager.
        ActivityBuyItem panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<ActivityBuyItem>(UIPath.ActivityBuyItem, false);
        if (panel != null)
        {
            string Mainttl = string.Empty;
            string Subttl = string.Empty;
            if (m_ActivityAllInfo != null)
            {
                Mainttl = m_ActivityAllInfo[0].act.Mainttl;
            }
            panel.SetActInfo(Actinfo[0].nEndTime, Actinfo[0].nStartTime, 0, 0, Mainttl, Subttl);
            panel.m_activesList.ResetContent(Actinfo.Count,true,false);

        }
    }

    //显示活动 请求数据
    void ShowPanel(ActivityAllInfokey key)
    {
        // The request starts before curKey is set; its coroutine runs only until its first yield
        // here, and it reads curKey after the reply.
        CoroutineProvider.instance.StartCoroutine(GetMallActInfoReq()); //请求数据
        curKey = key;
        // With no earlier reply there is nothing to draw yet; the pending request will redraw the
        // page.
        if (Actinfo == null) return;
       m_ActivityAllInfo = Singleton<ActProxy>.instance.GetListActivityAllInfo(key,true);//拿出类型相当的活动
        if (m_ActivityAllInfo == null || m_ActivityAllInfo.Count == 0)//无
        {
            return;
        }
        ActivityBuyItem panel= null; //界面赋值
        if (m_ActivityAllInfo[0].act.TypePage == (uint)ActPageType.CUSTOM)//自定义活动界面
        {
            Transform tf = Singleton<ActOpenProxy>.instance.GetPanelComp(UIPath.ActivityBuyItem);
            if (tf != null)
            {
                panel = tf.GetComponent<ActivityBuyItem>();
            }
        }
        else if (m_ActivityAllInfo[0].act.TypePage == (uint)ActPageType.RECHANGEPAGE)//充值活动界面
        {
            Transform tf = Singleton<ActRechangeProxy>.instance.GetPanelComp(UIPath.ActivityBuyItem);
            if (tf != null)
            {
                panel = tf.GetComponent<ActivityBuyItem>();
            }
        }
        else//替换活动界面
        {
            Transform tf = Singleton<ActProxy>.instance.GetPanelComp(UIPath.ActivityBuyItem);
            if (tf != null)
            {
                panel = tf.GetComponent<ActivityBuyItem>();
            }
        }
        if (panel != null)
        {
            // An empty goods list still redraws with zero times, so the page shows no rows instead
            // of stale ones.
            if (Actinfo.Count == 0)//无
            {
                string Mainttl = string.Empty;
                string Subttl = string.Empty;
                if (m_ActivityAllInfo != null)
                {
                    Mainttl = m_ActivityAllInfo[0].act.Mainttl;
                }
                panel.SetActInfo(0, 0, 0, 0, Mainttl, Subttl);
                panel.m_BuyitemImpl.Action_ShowItems -= ShowFriendRecord;
                panel.m_BuyitemImpl.Action_ShowItems += ShowFriendRecord;
                panel.m_activesList.ResetContent(Actinfo.Count, true, false);
            }
            else
            {
                string Mainttl = string.Empty;
                string Subttl = string.Empty;
                if (m_ActivityAllInfo != null)
                {
                    Mainttl = m_ActivityAllInfo[0].act.Mainttl;
                }
                panel.SetActInfo(Actinfo[0].nEndTime, Actinfo[0].nStartTime, 0, 0, Mainttl, Subttl);
                panel.m_BuyitemImpl.Action_ShowItems -= ShowFriendRecord;
                panel.m_BuyitemImpl.Action_ShowItems += ShowFriendRecord;
                panel.m_activesList.ResetContent(Actinfo.Count, true, false);

            }
            
        }
    }

    /// <summary>
    /// 根据信息处理表现内容
    /// </summary>
    private void ShowFriendRecord(WrapContentImpl<ActivityModeItem> impl, int index, int deIndex) //显示活动信息关键函数
    {
        //拿出信息显示按钮是否可买
        if (index < 0 || index >= Actinfo.Count) return;
        ActivityModeItemVo info = new ActivityModeItemVo();
        info.pro = string.Empty;
        // A row can be bought when its limit is not used up or the limit is 0. With limit 5 and 5
        // bought the row is closed; with limit 0 it is open.
        if ((Actinfo[index].nBuySaleLimit - Actinfo[index].nBuySaleCur > 0)
            || Actinfo[index].nBuySaleLimit == 0)
        {
            info.isreceive = true;
        }
        else
        {
            info.isreceive = false;
        }
        info.type = Actinfo[index].actType;
        if (Actinfo[index].actType == SDO.ActGoodsType.ActGoodsType_None)
        {
            info.pro = string.Empty;
        }
        else if (Actinfo[index].actType == SDO.ActGoodsType.ActGoodsType_Sale)
        {
            // Sale and Buy rows show the remaining count and the limit on two lines, each after
            // its string-table label.
            info.pro = Singleton<StringTableReader>.instance.GetItem("enmActGoodsType_SaleLiCur")
                + (Actinfo[index].nBuySaleLimit - Actinfo[index].nBuySaleCur)
                + "\n" + Singleton<StringTableReader>.instance.GetItem("enmActGoodsType_SaleLiLimit")
                + Actinfo[index].nBuySaleLimit;
        }
        else if (Actinfo[index].actType == SDO.ActGoodsType.ActGoodsType_Buy)
        {
            info.pro = Singleton<StringTableReader>.instance.GetItem("enmActGoodsType_BuyLiCur")
                + (Actinfo[index].nBuySaleLimit - Actinfo[index].nBuySaleCur)
                + "\n" + Singleton<StringTableReader>.instance.GetItem("enmActGoodsType_BuyLiLimit")
                + Actinfo[index].nBuySaleLimit;
        }
        else if (Actinfo[index].actType == SDO.ActGoodsType.ActGoodsType_Timing)
        {
            info.pro = string.Empty;
        }
        else
        {
        }
        int bluemoney = 0;  // 显示三个不同货币的价格
        int redmoney = 0;
        int gmoney = 0;
        // Only the first price entry is used for all three currencies and the quantity.
        bluemoney = Actinfo[index].arrGoodsPriceInfo[0].nMoneyPrice;
        redmoney = Actinfo[index].arrGoodsPriceInfo[0].nScorePrice;
        gmoney = Actinfo[index].arrGoodsPriceInfo[0].nGameCoinPrice;
        info.nMoneyBlue = bluemoney;
        info.nMoneyRed = redmoney;
        info.nMoneyGicon = gmoney;
        info.discount = Actinfo[index].nDiscountrate;
        info.id = (uint)Actinfo[index].nItemID;
        info.quantity = (int)Actinfo[index].arrGoodsPriceInfo[0].nQuantity;
        info.num = ItemProxy.GetItemQuantityDesc((uint)Actinfo[index].nItemID, (int)Actinfo[index].arrGoodsPriceInfo[0].nQuantity);

        info.assetNeeds = new Dictionary<SDO.AssetType, int>();
        if (Actinfo[index].actType == SDO.ActGoodsType.ActGoodsType_None)//折扣 价格刷新
        {
            // Only None-type rows apply the discount, as a percentage with integer division: 300
            // at rate 85 gives 255, and 99 at rate 85 gives 84.
            info.assetNeeds[SDO.AssetType.ASSET_MONEY] = bluemoney * Actinfo[index].nDiscountrate / 100;
            info.assetNeeds[SDO.AssetType.ASSET_SCORE] = redmoney * Actinfo[index].nDiscountrate / 100;
            info.assetNeeds[SDO.AssetType.ASSET_GAMECOIN] = gmoney * Actinfo[index].nDiscountrate / 100;
        }
        else
        {
            info.assetNeeds[SDO.AssetType.ASSET_MONEY] = bluemoney;
            info.assetNeeds[SDO.AssetType.ASSET_SCORE] = redmoney;
            info.assetNeeds[SDO.AssetType.ASSET_GAMECOIN] = gmoney;
        }


        // Name and icon are set only when the item exists in the item table.
        ItemData itemData = ItemReader.instance.GetItem((uint)Actinfo[index].nItemID);//物品信息
        if(itemData!=null)
        {
            info.desc = itemData.Name;
            info.icon = StoreProxy.GetItemIconPath(itemData);
        }
        info.value = Singleton<StringTableReader>.instance.GetItem("Buy");
        impl.SetItem(index, info);//显示
    }


}
/// <summary>
/// Describes a page keyed by SDO.ActivityType, with its prefab path and callbacks for activity
/// notices, info replies (with a flag), prize, raffle and action results.
/// </summary>
public class PageInfo
{
    public SDO.ActivityType eType;
    public string path;

    //活动通知回调
    public System.Action<List<SDO.ActSubInfo>> activeNotiCallBack;

    //下请求信息回来的回调
    public System.Action<Dictionary<SDO.ActivityType, SDO.RoleActInfo>, bool> activeCallBack;


    //返回领取奖励结果
    public System.Action<SDO.ACSRecvPrizeResp> RecvPrizeCallBack;

    //返回抽奖结果
    public System.Action<SDO.ACSRaffleResp> RaffleCallBack;

    //返回活动结果
    public System.Action<SDO.ACSActionResp> ActionCallBack;
}
