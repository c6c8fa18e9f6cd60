using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The menu of the kinds of item a list can be narrowed to: a button for each ItemFilterType from
/// All to Treasure, named by its number, in a grid. A tap reports the kind through
/// Action_SortChanged.
/// </summary>
public class AvatarSortPanel : BaseDialogPanel
{
    public static Action<int> Action_SortChanged;

    public UIGrid m_Grid;

    /// <summary>
    /// The menu's background, sized to the rows of buttons on show.
    /// </summary>
    public UISprite m_Background;
    public int m_BorderHeight = 40;
    public GameObject m_Close;

    private readonly Dictionary<ItemFilterType, GameObject> m_Buttons = new Dictionary<ItemFilterType, GameObject>();

    protected override void Awake()
    {
        base.Awake();
        UIEventListener.Get(m_Close).onClick = go => Close();
        // The menu offers the kinds from All to Treasure (a placeholder makes their buttons).
        for (ItemFilterType type = ItemFilterType.All; type <= ItemFilterType.Treasure; ++type)
        {
            Button(type);
        }
    }

    GameObject Button(ItemFilterType type)
    {
        GameObject button;
        if (m_Buttons.TryGetValue(type, out button))
        {
            return button;
        }
        Transform child = m_Grid.transform.Find(((int)type).ToString());
        if (child == null)
        {
            return null;
        }
        button = child.gameObject;
        m_Buttons[type] = button;
        UIEventListener.Get(button).onClick = go =>
        {
            if (Action_SortChanged != null)
            {
                Action_SortChanged((int)type);
            }
        };
        return button;
    }

    /// <summary>
    /// Shows or hides the button of the kind.
    /// </summary>
    public void SetSortTypeActive(ItemFilterType type, bool active)
    {
        GameObject button = Button(type);
        if (button != null)
        {
            button.SetActive(active);
        }
    }

    /// <summary>
    /// Lays the buttons on show out again and fits the background to their rows.
    /// </summary>
    public void ReSize()
    {
        m_Grid.Reposition();
        int shown = 0;
        foreach (Transform child in m_Grid.transform)
        {
            if (child.gameObject.activeSelf)
            {
                ++shown;
            }
        }
        int perLine = m_Grid.maxPerLine;
        int rows;
        if (m_Grid.arrangement == UIGrid.Arrangement.Horizontal)
        {
            rows = perLine > 0 ? (shown + perLine - 1) / perLine : Mathf.Min(shown, 1);
        }
        else
        {
            rows = perLine > 0 ? Mathf.Min(shown, perLine) : shown;
        }
        m_Background.height = Mathf.RoundToInt(rows * m_Grid.cellHeight) + m_BorderHeight;
    }
}
