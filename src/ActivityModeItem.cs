using System;
using UnityEngine;

/// <summary>
/// One goods row of the activity shop: icon, name, quantity, prices (the discounted one beside
/// the full one), sale limit and a buy button that buys one lot at the row's price.
/// </summary>
public class ActivityModeItem : WrapItem
{
    public UITexture m_Icon;
    public UILabel m_Name;
    public UILabel m_Num;
    public UILabel m_Pro;
    public UILabel m_Price;
    public UILabel m_OldPrice;
    public UILabel m_Discount;
    public GameObject m_BuyBtn;
    public UILabel m_BuyLabel;

    /// <summary>
    /// A purchase has gone through.
    /// </summary>
    public static event Action Action_ModeBuy;

    ActivityModeItemVo m_Vo;

    public override void InitX()
    {
        UIEventListener.Get(m_BuyBtn).onClick = (go) => Buy();
    }

    public override void SetItem(WrapVo vo_)
    {
        m_Vo = vo_ as ActivityModeItemVo;
        if (m_Vo == null)
        {
            root.SetActive(false);
            return;
        }
        root.SetActive(true);
        NGUIUtil.SetUITexturePath(m_Icon, m_Vo.icon);
        UserData.Get(m_Icon.gameObject).obj = m_Vo.id;
        m_Name.text = m_Vo.desc;
        m_Num.text = "x" + m_Vo.num;
        m_Pro.text = m_Vo.pro;
        m_BuyLabel.text = m_Vo.value;
        int fullPrice = m_Vo.nMoneyBlue + m_Vo.nMoneyRed + m_Vo.nMoneyGicon;
        int price = 0;
        foreach (int need in m_Vo.assetNeeds.Values)
        {
            price += need;
        }
        m_Price.text = price.ToString();
        bool discounted = price != fullPrice;
        m_OldPrice.gameObject.SetActive(discounted);
        m_OldPrice.text = fullPrice.ToString();
        m_Discount.gameObject.SetActive(discounted);
        m_Discount.text = m_Vo.discount + "%";
        UIGrayWidget.Get(m_BuyBtn).Gray = !m_Vo.isreceive;
    }

    void Buy()
    {
        if (m_Vo == null || !m_Vo.isreceive)
        {
            return;
        }
        Singleton<StoreProxy>.instance.Req_BuySingleMoney(0, m_Vo.id, (uint)m_Vo.quantity, m_Vo.assetNeeds, () =>
        {
            if (Action_ModeBuy != null)
            {
                Action_ModeBuy();
            }
        });
    }
}
