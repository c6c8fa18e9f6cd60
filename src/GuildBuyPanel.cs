using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Buying one kind of the guild's speed-up stones from the store: the stone, its texts, how many
/// to buy (up to the daily number the player's VIP level allows) and what they cost.
/// </summary>
public class GuildBuyPanel : BaseDialogPanel
{
    public UITexture m_Icon;
    public UILabel m_NameLabel;
    /// <summary>
    /// What the stone does.
    /// </summary>
    public UILabel m_DefLabel;
    /// <summary>
    /// The daily limit, its text formatted with the number.
    /// </summary>
    public UILabel m_AllLabel;
    /// <summary>
    /// The number to buy, its text formatted with the number.
    /// </summary>
    public UILabel m_DidLabel;
    public UILabel m_CountLabel;
    public UILabel m_PriceLabel;
    public GameObject m_AddButton;
    public GameObject m_SubButton;
    public GameObject m_BuyButton;
    public GameObject m_CloseButton;

    private int m_ItemId;
    private int m_Count;
    private int m_Limit;
    private string m_DidText = string.Empty;
    private GoodsData m_Goods;

    protected override void Awake()
    {
        base.Awake();
        UIEventListener.Get(m_AddButton).onClick = delegate(GameObject go)
        {
            SetCount(m_Count + 1);
        };
        UIEventListener.Get(m_SubButton).onClick = delegate(GameObject go)
        {
            SetCount(m_Count - 1);
        };
        UIEventListener.Get(m_BuyButton).onClick = delegate(GameObject go)
        {
            Buy();
        };
        UIEventListener.Get(m_CloseButton).onClick = delegate(GameObject go)
        {
            Close();
        };
    }

    /// <summary>
    /// The stone item, its description, the limit text, the player's VIP level and the privilege
    /// that gives the daily number, and the text of the number to buy.
    /// </summary>
    public void SetInfo(int itemId, string defText, string allText, int vipLevel, SDO.VIPConfigType vipType, string didText)
    {
        m_ItemId = itemId;
        m_Limit = VIPReader.GetVipValue(vipType, vipLevel);
        m_DidText = didText ?? string.Empty;
        m_Goods = FindGoods((uint)itemId);
        ItemData item = Singleton<ItemReader>.instance.GetItem((uint)itemId);
        m_NameLabel.text = StoreProxy.GetItemName(item);
        NGUIUtil.SetUITexturePath(m_Icon, StoreProxy.GetItemIconPath(item));
        m_DefLabel.text = defText;
        m_AllLabel.text = string.Format(allText, m_Limit);
        SetCount(1);
    }

    /// <summary>
    /// The number is kept between 1 and the limit (0 when the limit is 0), and the price follows it.
    /// </summary>
    void SetCount(int count)
    {
        m_Count = Mathf.Clamp(count, Mathf.Min(1, m_Limit), Mathf.Max(0, m_Limit));
        m_CountLabel.text = m_Count.ToString();
        m_DidLabel.text = string.Format(m_DidText, m_Count);
        int price = 0;
        foreach (KeyValuePair<SDO.AssetType, int> pair in StoreProxy.GetMoneyGoodsPrice(m_Goods, m_Count))
        {
            price += pair.Value;
        }
        m_PriceLabel.text = price.ToString();
        UIGrayWidget.Get(m_BuyButton).Gray = m_Count <= 0 || m_Goods == null;
    }

    void Buy()
    {
        if (m_Count <= 0 || m_Goods == null)
        {
            return;
        }
        Singleton<StoreProxy>.instance.Req_BuySingleMoney(0, (uint)m_ItemId, (uint)m_Count, StoreProxy.GetMoneyGoodsPrice(m_Goods, m_Count), Close);
    }

    static GoodsData FindGoods(uint itemId)
    {
        foreach (GoodsData goods in Singleton<GoodsReader>.instance.datas.Values)
        {
            if (goods.item != null && goods.item.Id == itemId)
            {
                return goods;
            }
        }
        return null;
    }
}
