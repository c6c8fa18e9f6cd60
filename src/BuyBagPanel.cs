using System;
using UnityEngine;

/// <summary>
/// Buying more bag room: a slot for each bag extension (each holds an "icon", a "rarity" frame and
/// a "select" mark), the chosen one's description and price, and the buy button. The taps go out
/// through Action_BagChanged and Action_Buy, which StoreProxy assigns.
/// </summary>
public class BuyBagPanel : BaseDialogPanel
{
    public static Action<int> Action_BagChanged;
    public static Action Action_Buy;

    public GameObject[] m_Bags;
    public UILabel m_Desc;
    public UISprite m_PriceSprite;
    public UILabel m_Price;
    public UISprite m_Rarity;
    public UITexture m_Icon;
    public GameObject m_Buy;
    public GameObject m_Close;

    private bool m_BuyGray;

    protected override void Awake()
    {
        base.Awake();
        for (int i = 0; i < m_Bags.Length; ++i)
        {
            int index = i;
            UIEventListener.Get(m_Bags[i]).onClick = go =>
            {
                SelectBag(index);
                if (Action_BagChanged != null)
                {
                    Action_BagChanged(index);
                }
            };
        }
        UIEventListener.Get(m_Buy).onClick = go =>
        {
            if (!m_BuyGray && Action_Buy != null)
            {
                Action_Buy();
            }
        };
        UIEventListener.Get(m_Close).onClick = go => Close();
    }

    /// <summary>
    /// Marks the slot chosen.
    /// </summary>
    public void SelectBag(int index)
    {
        for (int i = 0; i < m_Bags.Length; ++i)
        {
            m_Bags[i].transform.Find("select").gameObject.SetActive(i == index);
        }
    }

    /// <summary>
    /// Greys a slot already bought.
    /// </summary>
    public void SetBagGray(int index, bool gray)
    {
        if (index >= 0 && index < m_Bags.Length)
        {
            UIGrayWidget widget = UIGrayWidget.Get(m_Bags[index]);
            widget.colliderDisable = false;
            widget.Gray = gray;
        }
    }

    /// <summary>
    /// Shows the item a slot sells; the slot keeps its id for the item's tips.
    /// </summary>
    public void SetBagItem(int index, uint itemId)
    {
        if (index < 0 || index >= m_Bags.Length)
        {
            return;
        }
        GameObject bag = m_Bags[index];
        UserData.Get(bag).obj = itemId;
        ItemData item = Singleton<ItemReader>.instance.GetItem(itemId);
        UISetUITexturePath.Get(bag.transform.Find("icon").gameObject).SetPath(StoreProxy.GetItemIconPath(item));
        bag.transform.Find("rarity").GetComponent<UISprite>().spriteName = StoreProxy.GetItemRaritySprite(itemId);
    }

    /// <summary>
    /// The chosen slot's description, price, rarity and icon.
    /// </summary>
    public void SetItem(string desc, string priceSprite, string price, string raritySprite, string iconPath)
    {
        m_Desc.text = desc;
        m_PriceSprite.spriteName = priceSprite;
        m_Price.text = price;
        m_Rarity.spriteName = raritySprite;
        UISetUITexturePath.Get(m_Icon.gameObject).SetPath(iconPath);
    }

    /// <summary>
    /// Greys the buy button while the chosen slot is already bought.
    /// </summary>
    public void SetBuyGray(bool gray)
    {
        m_BuyGray = gray;
        UIGrayWidget.Get(m_Buy).Gray = gray;
    }
}
