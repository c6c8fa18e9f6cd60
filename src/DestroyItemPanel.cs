using System;
using UnityEngine;

/// <summary>
/// Sells a bag item: the item, the count to sell (for items kept as a count; + and - step it, a
/// tap on the count asks for a number) and the price; the sell button sends it.
/// </summary>
public class DestroyItemPanel : BaseDialogPanel
{
    public static Action Action_Sell;
    public static Action<int> Action_CountChanged;
    public static Action<Vector3> Action_BegingInputCount;

    public UITexture m_Icon;
    public UISprite m_Rarity;
    public UILabel m_Name;
    public UILabel m_Level;
    public UILabel m_Info;
    public UISprite m_CostIcon;
    public UILabel m_Price;
    public GameObject m_CountRoot;
    public UILabel m_Count;
    public GameObject m_Add;
    public GameObject m_Minus;
    public GameObject m_InputBk;
    public GameObject m_Sell;
    public GameObject m_Close;

    protected override void Awake()
    {
        base.Awake();
        RepeatButton.Get(m_Add).onRepeat = delegate(GameObject go)
        {
            return ChangeCount(1);
        };
        RepeatButton.Get(m_Minus).onRepeat = delegate(GameObject go)
        {
            return ChangeCount(-1);
        };
        UIEventListener.Get(m_InputBk).onClick = delegate(GameObject go)
        {
            if (Action_BegingInputCount != null)
            {
                Action_BegingInputCount(transform.InverseTransformPoint(go.transform.position));
            }
        };
        UIEventListener.Get(m_Sell).onClick = delegate(GameObject go)
        {
            if (Action_Sell != null)
            {
                Action_Sell();
            }
        };
        UIEventListener.Get(m_Close).onClick = delegate(GameObject go)
        {
            Close();
        };
    }

    bool ChangeCount(int step)
    {
        if (Action_CountChanged == null)
        {
            return false;
        }
        Action_CountChanged(step);
        return true;
    }

    /// <summary>
    /// Shows the bag item (holding its icon shows its tips), the currency and price it sells for,
    /// and the count to sell.
    /// </summary>
    public void SetItem(ulong insId, int itemId, string name, string costIcon, string price, string info, string level, string icon, string rarity, string count)
    {
        UISetUITexturePath.Get(m_Icon.gameObject).SetPath(icon);
        m_Rarity.spriteName = rarity;
        m_Name.text = name;
        m_Level.text = level;
        m_Info.text = info;
        m_CostIcon.spriteName = costIcon;
        m_Price.text = price;
        m_Count.text = count;
        ItemTipsBridge.Get(m_Icon.gameObject).m_BagItem = insId != 0;
        UserData.Get(m_Icon.gameObject).obj = insId != 0 ? (object)insId : (object)(uint)itemId;
    }

    public void SetCountRootActive(bool active)
    {
        m_CountRoot.SetActive(active);
    }

    public void SetCount(string count)
    {
        m_Count.text = count;
    }

    public void SetPrice(string price)
    {
        m_Price.text = price;
    }
}
