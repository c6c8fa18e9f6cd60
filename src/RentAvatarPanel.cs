using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SDO;

/// <summary>
/// The rent of the clothes worn that the role lacks: a row for each with its rent, the total, and
/// the rent button. The taps go out through the static callbacks, which AvatarStyleProxy assigns.
/// </summary>
public class RentAvatarPanel : BaseDialogPanel
{
    public static Action Action_Exit;
    public static Action<Hashtable> Action_Delete;
    public static Action Action_Rent;

    public int m_GoodsPoolCount = 5;
    public GameObject m_GoodsPrefab;
    public UIWrapContentEx m_GoodsList;
    public WrapContentImpl<RentAvatarItem> m_Goods = new WrapContentImpl<RentAvatarItem>();

    public GameObject m_Exit;
    public GameObject m_Rent;

    /// <summary>
    /// The total rent, a currency sprite and its amount for each currency.
    /// </summary>
    public UISprite[] m_MoneySprites;
    public UILabel[] m_MoneyValues;

    protected override void Awake()
    {
        base.Awake();
        m_Goods.Init(m_GoodsPoolCount, m_GoodsPrefab, m_GoodsList, item => item.Initxxx(data =>
        {
            if (Action_Delete != null)
            {
                Action_Delete(data);
            }
        }));
        UIEventListener.Get(m_Exit).onClick = go =>
        {
            if (Action_Exit != null)
            {
                Action_Exit();
            }
        };
        UIEventListener.Get(m_Rent).onClick = go =>
        {
            if (Action_Rent != null)
            {
                Action_Rent();
            }
        };
    }

    /// <summary>
    /// The total rent: each currency with an amount above zero takes the next slot.
    /// </summary>
    public void SetPriceInfo(Dictionary<AssetType, int> prices)
    {
        int slot = 0;
        if (prices != null)
        {
            foreach (KeyValuePair<AssetType, int> price in prices)
            {
                if (slot >= m_MoneySprites.Length || slot >= m_MoneyValues.Length)
                {
                    break;
                }
                if (price.Value <= 0)
                {
                    continue;
                }
                m_MoneySprites[slot].gameObject.SetActive(true);
                m_MoneySprites[slot].spriteName = TopMenuUI.GetAssetSpriteName(price.Key);
                m_MoneyValues[slot].gameObject.SetActive(true);
                m_MoneyValues[slot].text = price.Value.ToString();
                ++slot;
            }
        }
        for (; slot < m_MoneySprites.Length && slot < m_MoneyValues.Length; ++slot)
        {
            m_MoneySprites[slot].gameObject.SetActive(false);
            m_MoneyValues[slot].gameObject.SetActive(false);
        }
    }
}
