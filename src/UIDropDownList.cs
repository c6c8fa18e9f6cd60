using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A drop-down choice: TextLabel shows the chosen item; a tap on the list opens the items (their
/// labels, itemLabels) and a tap on an item chooses it and closes them. Choosing another item, by
/// a tap or SelectedIndex, runs OnChanged. While disabled a tap does not open it.
/// </summary>
public class UIDropDownList : MonoBehaviour
{
    public UILabel TextLabel;

    /// <summary>
    /// The object holding the items, shown while the list is open.
    /// </summary>
    public GameObject itemRoot;

    public UILabel[] itemLabels = new UILabel[0];

    public List<EventDelegate> OnChanged = new List<EventDelegate>();

    int mSelectedIndex = -1;
    bool mHooked;

    /// <summary>
    /// The place of the chosen item, -1 for none.
    /// </summary>
    public int SelectedIndex
    {
        get { return mSelectedIndex; }
        set
        {
            Hook();
            if (value == mSelectedIndex)
            {
                return;
            }
            mSelectedIndex = value;
            if (TextLabel != null)
            {
                TextLabel.text = GetSelectItemLabel();
            }
            EventDelegate.Execute(OnChanged);
        }
    }

    /// <summary>
    /// The text of the chosen item; empty for none.
    /// </summary>
    public string GetSelectItemLabel()
    {
        if (mSelectedIndex < 0 || mSelectedIndex >= itemLabels.Length || itemLabels[mSelectedIndex] == null)
        {
            return string.Empty;
        }
        return itemLabels[mSelectedIndex].text;
    }

    void Awake()
    {
        Hook();
    }

    void Hook()
    {
        if (mHooked)
        {
            return;
        }
        mHooked = true;
        for (int i = 0; i < itemLabels.Length; ++i)
        {
            if (itemLabels[i] == null)
            {
                continue;
            }
            int index = i;
            UIEventListener.Get(itemLabels[i].gameObject).onClick = go =>
            {
                SelectedIndex = index;
                Open(false);
            };
        }
        Open(false);
    }

    void OnClick()
    {
        if (!enabled)
        {
            return;
        }
        Open(itemRoot != null && !itemRoot.activeSelf);
    }

    void Open(bool open)
    {
        if (itemRoot != null)
        {
            itemRoot.SetActive(open);
        }
    }
}
