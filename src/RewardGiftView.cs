using System;
using System.Collections.Generic;
using SDO;
using UnityEngine;

/// <summary>
/// The items just gained, one cell each, under a title. Closing it runs closeAction and lets the
/// next hint in line show.
/// </summary>
public class RewardGiftView : BaseDialogPanel
{
    /// <summary>
    /// Run when the view closes.
    /// </summary>
    public Action closeAction;

    public UILabel m_Title;
    public UIGrid m_Grid;

    /// <summary>
    /// The cell copied for each item (see RewardItemCell).
    /// </summary>
    public GameObject m_Item;
    public GameObject m_OK;

    readonly List<GameObject> m_Cells = new List<GameObject>();

    protected override void Awake()
    {
        base.Awake();
        m_Item.SetActive(false);
        UIEventListener.Get(m_OK).onClick = delegate(GameObject go)
        {
            Close();
        };
    }

    /// <summary>
    /// Shows the items and the title (none when empty).
    /// </summary>
    public void InitView(List<ItemBase> gifts, string title)
    {
        m_Title.gameObject.SetActive(!string.IsNullOrEmpty(title));
        m_Title.text = title;
        ShowItems(m_Grid, m_Item, m_Cells, gifts, null);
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
        Singleton<HintProxy>.instance.ShowNext(true);
    }

    /// <summary>
    /// Fills the grid with a cell per item, reusing the cells made before and hiding those left
    /// over; the cells of the items in highlighted show their "high" mark.
    /// </summary>
    public static void ShowItems(UIGrid grid, GameObject template, List<GameObject> cells, List<ItemBase> items, List<ItemBase> highlighted)
    {
        int count = items != null ? items.Count : 0;
        while (cells.Count < count)
        {
            GameObject cell = NGUITools.AddChild(grid.gameObject, template);
            cell.name = cells.Count.ToString();
            cells.Add(cell);
        }
        for (int i = 0; i < cells.Count; ++i)
        {
            bool show = i < count;
            cells[i].SetActive(show);
            if (!show)
            {
                continue;
            }
            ItemBase item = items[i];
            RewardItemCell.Show(cells[i], (uint)item.nItemID, item.nQuantity);
            Transform high = cells[i].transform.Find("high");
            if (high != null)
            {
                high.gameObject.SetActive(highlighted != null && highlighted.Exists(h => h.nItemID == item.nItemID));
            }
        }
        grid.Reposition();
    }
}
