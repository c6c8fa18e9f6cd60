using System;
using System.Collections.Generic;
using SDO;
using UnityEngine;

/// <summary>
/// The prizes of a lucky draw, the rare ones marked, with a button to draw the same again.
/// </summary>
public class RewardView : BaseDialogPanel
{
    /// <summary>
    /// The same draw was asked for again: its type and the raffle cards to use (none from here).
    /// </summary>
    public static event Action<SpecialActType, int> Action_LuckyBuy;

    /// <summary>
    /// Run when the view closes.
    /// </summary>
    public Action closeAction;

    public UIGrid m_Grid;
    public GameObject m_Item;
    public GameObject m_Again;
    public GameObject m_OK;

    readonly List<GameObject> m_Cells = new List<GameObject>();
    SpecialActType m_Type;

    protected override void Awake()
    {
        base.Awake();
        m_Item.SetActive(false);
        UIEventListener.Get(m_OK).onClick = delegate(GameObject go)
        {
            Close();
        };
        UIEventListener.Get(m_Again).onClick = delegate(GameObject go)
        {
            SpecialActType type = m_Type;
            Close();
            if (Action_LuckyBuy != null)
            {
                Action_LuckyBuy(type, 0);
            }
        };
    }

    /// <summary>
    /// Shows the prizes of the draw of that type; those also in exGifts are marked rare. The again
    /// button shows only for a known draw.
    /// </summary>
    public void InitView(List<ItemBase> gifts, List<ItemBase> exGifts, SpecialActType type)
    {
        m_Type = type;
        m_Again.SetActive(type != SpecialActType.None);
        RewardGiftView.ShowItems(m_Grid, m_Item, m_Cells, gifts, exGifts);
    }

    public override void Close()
    {
        Action action = closeAction;
        closeAction = null;
        base.Close();
        if (action != null)
        {
            action();
        }
    }
}
