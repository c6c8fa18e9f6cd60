using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A row of tabs: toggles of which exactly one is on. Turning one on (a tap, or SelecedIndex)
/// turns the others off and runs OnToggleChange with current set to this group. The toggles are
/// the serialized ones, else the toggles under the group in order; the first is on until another
/// is chosen.
/// </summary>
public class UIToggleGroup : MonoBehaviour
{
    /// <summary>
    /// The group whose OnToggleChange list is running.
    /// </summary>
    public static UIToggleGroup current;

    public UIToggle[] toggles = new UIToggle[0];

    public List<EventDelegate> OnToggleChange = new List<EventDelegate>();

    int mSelectedIndex = -1;
    bool mHooked;
    bool mChanging;

    /// <summary>
    /// The toggle that is on.
    /// </summary>
    public UIToggle selected
    {
        get
        {
            Hook();
            return mSelectedIndex >= 0 && mSelectedIndex < toggles.Length ? toggles[mSelectedIndex] : null;
        }
    }

    /// <summary>
    /// The place of the toggle that is on; setting it turns that toggle on.
    /// </summary>
    public int SelecedIndex
    {
        get
        {
            Hook();
            return mSelectedIndex;
        }
        set
        {
            Hook();
            Select(value);
        }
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
        if (toggles == null || toggles.Length == 0)
        {
            toggles = GetComponentsInChildren<UIToggle>(true);
        }
        for (int i = 0; i < toggles.Length; ++i)
        {
            UIToggle toggle = toggles[i];
            if (toggle == null)
            {
                continue;
            }
            if (mSelectedIndex < 0 && toggle.value)
            {
                mSelectedIndex = i;
            }
            EventDelegate.Add(toggle.onChange, () => OnToggle(toggle));
        }
        if (mSelectedIndex < 0 && toggles.Length > 0)
        {
            mSelectedIndex = 0;
        }
        for (int i = 0; i < toggles.Length; ++i)
        {
            if (toggles[i] != null)
            {
                toggles[i].Set(i == mSelectedIndex);
            }
        }
    }

    void OnToggle(UIToggle toggle)
    {
        if (mChanging)
        {
            return;
        }
        int index = System.Array.IndexOf(toggles, toggle);
        if (toggle.value)
        {
            Select(index);
        }
        else if (index == mSelectedIndex)
        {
            // A tab stays on until another is chosen.
            mChanging = true;
            toggle.Set(true);
            mChanging = false;
        }
    }

    void Select(int index)
    {
        if (index < 0 || index >= toggles.Length || index == mSelectedIndex)
        {
            return;
        }
        mSelectedIndex = index;
        mChanging = true;
        for (int i = 0; i < toggles.Length; ++i)
        {
            if (toggles[i] != null)
            {
                toggles[i].Set(i == index);
            }
        }
        mChanging = false;

        UIToggleGroup before = current;
        current = this;
        try
        {
            EventDelegate.Execute(OnToggleChange);
        }
        finally
        {
            current = before;
        }
    }
}
