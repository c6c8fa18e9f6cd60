using System;
using SDO;
using UnityEngine;

/// <summary>
/// The god raffle of the day: its text, its main prize and four prizes (those of the role's
/// gender), and the one and ten draws with their prices. A draw button raises Action_LuckyBuy.
/// </summary>
public class GodRaffleMng : BaseDialogPanel
{
    /// <summary>
    /// A draw was asked for: its type and the raffle cards to use (none from this panel).
    /// </summary>
    public static event Action<SpecialActType, int> Action_LuckyBuy;

    public UILabel m_Desc;

    /// <summary>
    /// The main prize's cell and the four prizes' cells (see RewardItemCell).
    /// </summary>
    public GameObject m_MainItem;
    public GameObject[] m_Items;

    public UILabel m_OnePrice;
    public UILabel m_TenPrice;
    public GameObject m_One;
    public GameObject m_Ten;
    public GameObject m_Close;

    protected override void Awake()
    {
        base.Awake();
        // The prefab (GodHeritage) is not named after the panel.
        if (string.IsNullOrEmpty(panelPath))
        {
            panelPath = UIPath.GodRaffleMng;
        }
        UIEventListener.Get(m_One).onClick = delegate(GameObject go)
        {
            Buy(SpecialActType.SpecialAct_Raffle_Good1);
        };
        UIEventListener.Get(m_Ten).onClick = delegate(GameObject go)
        {
            Buy(SpecialActType.SpecialAct_Raffle_Good10);
        };
        UIEventListener.Get(m_Close).onClick = delegate(GameObject go)
        {
            Close();
        };
    }

    void Buy(SpecialActType type)
    {
        if (Action_LuckyBuy != null)
        {
            Action_LuckyBuy(type, 0);
        }
    }

    /// <summary>
    /// Shows the day's raffle and the prices of one and of ten draws.
    /// </summary>
    public void SetRaffInfo(GodInfo vo, int onePrice, int tenPrice)
    {
        m_Desc.text = vo.Desc;
        RewardItemCell.Show(m_MainItem, vo.itemId);
        uint[] items = new uint[] { vo.item1, vo.item2, vo.item3, vo.item4 };
        for (int i = 0; i < m_Items.Length; ++i)
        {
            bool show = i < items.Length && items[i] != 0;
            m_Items[i].SetActive(show);
            if (show)
            {
                RewardItemCell.Show(m_Items[i], items[i]);
            }
        }
        m_OnePrice.text = onePrice.ToString();
        m_TenPrice.text = tenPrice.ToString();
    }
}
