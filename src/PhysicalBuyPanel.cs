/*
 * Lets the player buy one unit of the asset chosen in PhysicalBuyProxy.curBuyType, charged as
 * AssetType.AssetBindMoney. setInfo shows the purchases left, the next price and, for stamina
 * only, the recovery countdown, which Update refreshes once a second. Buy checks the remaining
 * count and the asset, then sends a PDBBuyAssetReq through the proxy. The proxy's
 * buyAssetRespHandler is subscribed in Start and removed in OnDestroy, and it calls OnBuyResp,
 * which refreshes the panel on success.
 */
using System.Collections.Generic;
using SDO;
using UnityEngine;

/// <summary>
/// Buys stamina or energy (PhysicalBuyProxy.curBuyType) for diamonds: shows the purchases left
/// today (VIP limit), the price of the next one (AssetReader by the asset's config id and the
/// purchase's number in the day) and, for stamina, the time to the next point recovered.
/// </summary>
public class PhysicalBuyPanel : BaseDialogPanel
{
    public GameObject m_CloseBtn;
    public GameObject m_BuyBtn;
    public UILabel m_Name;
    public UILabel m_TodayCan;
    public UILabel m_NeedMoney;
    public UILabel m_NextTime;

    float m_LastTick;

    void Start()
    {
        UIEventListener.Get(m_CloseBtn).onClick = (go) => Close();
        UIEventListener.Get(m_BuyBtn).onClick = (go) => Buy();
        // Subscribed here and removed in OnDestroy, so a destroyed panel receives no more
        // responses.
        PhysicalBuyProxy.instance.buyAssetRespHandler += OnBuyResp;
        setInfo();
    }

    protected override void OnDestroy()
    {
        if (SingletonMonoBehaviour<PhysicalBuyProxy>.hasInstance())
        {
            PhysicalBuyProxy.instance.buyAssetRespHandler -= OnBuyResp;
        }
        base.OnDestroy();
    }

    /// <summary>
    /// For example a VIP limit of 5 with 2 bought today leaves 3. A count above the limit clamps to
    /// 0 instead of going negative. maxCount is returned as well for the "left/max" label.
    /// </summary>
    int CanBuyCount(out int maxCount)
    {
        maxCount = VIPReader.GetVipValue(VIPConfigType.VIPConfigType_BuyPhysicalLimit, SingletonMonoBehaviour<RoleManager>.instance.RoleVipLevel);
        int left = maxCount - PhysicalBuyProxy.instance.getAssetBuyCount();
        return left < 0 ? 0 : left;
    }

    AssetReader.TInfo NextPrice()
    {
        PhysicalBuyProxy proxy = PhysicalBuyProxy.instance;
        int type = proxy.getAssetTypeInConfig();
        // The key is the config type plus the number of this purchase in the day, so with 2
        // already bought today row 3 gives the price. When no row exists for that number,
        // GetLargest(type) is used instead.
        AssetReader.TInfo info = Singleton<AssetReader>.instance.GetItem(new AssetReader.TKey(type, proxy.getAssetBuyCount() + 1));
        if (info == null)
        {
            info = Singleton<AssetReader>.instance.GetLargest(type);
        }
        return info;
    }

    public void setInfo()
    {
        int maxCount;
        int canBuy = CanBuyCount(out maxCount);
        m_Name.text = PhysicalBuyProxy.instance.getAssetName();
        m_TodayCan.text = canBuy + "/" + maxCount;
        AssetReader.TInfo price = NextPrice();
        // A null price is shown as 0, and Buy then returns without sending.
        m_NeedMoney.text = price != null ? price.Cost.ToString() : "0";
        // Gray when no purchases are left. The button still calls Buy, which shows buy_times_out.
        UIGrayWidget.Get(m_BuyBtn).Gray = canBuy <= 0;
        UpdateNextTime();
    }

    void Buy()
    {
        int maxCount;
        if (CanBuyCount(out maxCount) <= 0)
        {
            Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("buy_times_out"));
            return;
        }
        AssetReader.TInfo price = NextPrice();
        if (price == null)
        {
            return;
        }
        // The price is checked against bind money alone. The request is built only inside the
        // callback given to CheckEnoughAsset_AndAction.
        Dictionary<AssetType, int> cost = new Dictionary<AssetType, int>();
        cost.Add(AssetType.AssetBindMoney, price.Cost);
        StoreProxy.CheckEnoughAsset_AndAction(cost, () =>
        {
            PDBBuyAssetReq req = new PDBBuyAssetReq();
            req.nRoleID = SingletonMonoBehaviour<RoleManager>.instance.RoleId;
            req.assetType = (int)PhysicalBuyProxy.instance.curBuyType;
            // Each request is for one unit, the same single purchase whose price setInfo shows.
            req.nCount = 1;
            PhysicalBuyProxy.instance.AssetBuyReq(req);
        });
    }

    void OnBuyResp(PDBBuyAssetResp resp)
    {
        // A nonzero error code leaves the panel as it was and shows nothing here.
        if (resp.nErrorCode == 0)
        {
            Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("buy_success"));
            setInfo();
        }
    }

    void UpdateNextTime()
    {
        // For energy the label is hidden and no time is computed.
        bool stamina = PhysicalBuyProxy.instance.curBuyType == AssetType.AssetType_Stamina;
        m_NextTime.gameObject.SetActive(stamina);
        if (stamina)
        {
            m_NextTime.text = PhysicalBuyProxy.instance.calculatorNextStaminaTime(Singleton<TimeManager>.instance.GetServerSeconds());
        }
    }

    void Update()
    {
        // Redraws the countdown about once per second of Time.time. m_LastTick starts at 0, so the
        // first redraw from here happens once Time.time reaches 1.
        if (Time.time - m_LastTick >= 1f)
        {
            m_LastTick = Time.time;
            UpdateNextTime();
        }
    }
}
