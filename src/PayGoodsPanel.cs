using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SDO;

/// <summary>
/// The checkout of the goods tried on: a row for each (with its duration or count and price),
/// the total price, and buying, sending as a gift or asking a friend for them. Every tap goes out
/// through the static callbacks, which the store's proxy assigns; the setters show what it hands
/// back.
/// </summary>
public class PayGoodsPanel : BaseDialogPanel
{
    public static Action Action_Exit;
    public static Action<Hashtable> Action_Delete;
    public static Func<int, uint, int, bool> Action_PrevQuantityChange;
    public static Action<int, uint, int> Action_QuantityChange;
    public static Action<int, int> Action_NumberChanged;
    public static Action<int, Vector3> Action_BegingInput;
    public static Action<int, int> Action_ShowCartGoods;
    public static Action Action_ShowSend;
    public static Action Action_ShowAsk;
    public static Action Action_Buy;

    public int m_GoodsPoolCount = 5;
    public GameObject m_GoodsPrefab;
    public UIWrapContentEx m_GoodsList;

    /// <summary>
    /// The rows; a row asks for its data through Action_ShowCartGoods unless the owner sets
    /// Action_ShowItems itself.
    /// </summary>
    public WrapContentImpl<PayGoodsItem> m_Goods = new WrapContentImpl<PayGoodsItem>();

    public GameObject m_Exit;
    public GameObject m_Buy;
    public GameObject m_ShowSend;
    public GameObject m_ShowAsk;
    public UILabel m_Desc;

    /// <summary>
    /// Where the send and ask pages open.
    /// </summary>
    public GameObject m_AskSendPos;

    /// <summary>
    /// The total price, a currency sprite and its amount for each currency.
    /// </summary>
    public UISprite[] m_MoneySprites;
    public UILabel[] m_MoneyValues;

    private bool m_Buyable = true;
    private bool m_Askable = true;

    protected override void Awake()
    {
        base.Awake();
        InitWidgets();
    }

    public void InitWidgets()
    {
        if (m_Inited)
        {
            return;
        }

        m_Goods.Init(m_GoodsPoolCount, m_GoodsPrefab, m_GoodsList, InitGoodsItem);
        m_Goods.Action_ShowItems = (impl, index, deIndex) =>
        {
            if (Action_ShowCartGoods != null)
            {
                Action_ShowCartGoods(index, deIndex);
            }
        };

        UIEventListener.Get(m_Exit).onClick = go => Close();
        UIEventListener.Get(m_Buy).onClick = go =>
        {
            if (m_Buyable)
            {
                Raise(Action_Buy);
            }
        };
        UIEventListener.Get(m_ShowSend).onClick = go => Raise(Action_ShowSend);
        UIEventListener.Get(m_ShowAsk).onClick = go =>
        {
            if (m_Askable)
            {
                Raise(Action_ShowAsk);
            }
        };

        m_Inited = true;
    }

    static void Raise(Action callback)
    {
        if (callback != null)
        {
            callback();
        }
    }

    void InitGoodsItem(PayGoodsItem item)
    {
        item.Initxxx((index, itemId, quantity) =>
        {
            if (Action_QuantityChange != null)
            {
                Action_QuantityChange(index, itemId, quantity);
            }
        }, (index, itemId, quantity) =>
        {
            return Action_PrevQuantityChange != null && Action_PrevQuantityChange(index, itemId, quantity);
        }, (index, count) =>
        {
            if (Action_NumberChanged != null)
            {
                Action_NumberChanged(index, count);
            }
        }, data =>
        {
            if (Action_Delete != null)
            {
                Action_Delete(data);
            }
        });
        UIEventListener.Get(item.inputbk.gameObject).onClick = go =>
        {
            // The count pad opens beside the row's count, placed in this panel's space.
            if (Action_BegingInput != null)
            {
                Action_BegingInput(item.index, transform.InverseTransformPoint(go.transform.position));
            }
        };
    }

    /// <summary>
    /// Action_Exit is told after the panel has closed.
    /// </summary>
    public override void Close()
    {
        base.Close();
        Raise(Action_Exit);
    }

    /// <summary>
    /// Whether the goods can be bought here (the role of the other gender can only be dressed):
    /// the buy button greys when not.
    /// </summary>
    public void SetBuyable(bool able)
    {
        m_Buyable = able;
        UIGrayWidget.Get(m_Buy).Gray = !able;
    }

    /// <summary>
    /// Whether the goods can be asked for: the ask button greys when not.
    /// </summary>
    public void SetAskable(bool able)
    {
        m_Askable = able;
        UIGrayWidget.Get(m_ShowAsk).Gray = !able;
    }

    public void SetSendActive(bool active)
    {
        m_ShowSend.SetActive(active);
    }

    public void SetAskActive(bool active)
    {
        m_ShowAsk.SetActive(active);
    }

    public void SetDesc(string desc)
    {
        m_Desc.text = desc;
    }

    /// <summary>
    /// The total price: each currency with an amount above zero takes the next slot; currencies
    /// beyond the slots are not shown.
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

    /// <summary>
    /// The screen position the send and ask pages open at; zero when no camera draws the panel.
    /// </summary>
    public Vector3 GetAskSendScreenPos()
    {
        if (m_kCamera == null)
        {
            return Vector3.zero;
        }
        return m_kCamera.WorldToScreenPoint(m_AskSendPos.transform.position);
    }
}
