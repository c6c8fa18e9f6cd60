using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A group of buttons, the object's children in order, of which one is selected, as tabs are. A
/// click on a button selects it (unless m_bSelectable is off or onPrevToggleEvent refuses) and is
/// reported to the Init callback with the selected button; ToggleButton selects without a report. The selected button shows selectedSprite and the others normalSprite, when set.
/// </summary>
public class SimpleToggle : MonoBehaviour
{
    public string normalSprite;
    public string selectedSprite;

    /// <summary>
    /// When off, clicks no longer change the selection; ToggleButton still does.
    /// </summary>
    public bool m_bSelectable = true;

    /// <summary>
    /// Asked with the clicked button before a click changes the selection; false refuses it.
    /// </summary>
    public Func<GameObject, bool> onPrevToggleEvent;

    Action<GameObject> mOnToggle;
    int mSelected = -1;
    readonly List<GameObject> mHooked = new List<GameObject>();

    public void Init(Action<GameObject> onToggle)
    {
        mOnToggle = onToggle;
        HookButtons();
    }

    void Start()
    {
        HookButtons();
    }

    /// <summary>
    /// Selects the button at the index; an index with no button clears the selection.
    /// </summary>
    public void ToggleButton(int index)
    {
        HookButtons();
        Select(index, false);
    }

    public void SetButtonActive(int index, bool active)
    {
        if (index >= 0 && index < transform.childCount)
        {
            transform.GetChild(index).gameObject.SetActive(active);
        }
    }

    /// <summary>
    /// Buttons added since the last call are hooked too, so that a button made after Init still
    /// takes clicks.
    /// </summary>
    void HookButtons()
    {
        for (int i = 0; i < transform.childCount; ++i)
        {
            GameObject button = transform.GetChild(i).gameObject;
            if (!mHooked.Contains(button))
            {
                mHooked.Add(button);
                UIEventListener.Get(button).onClick += OnButtonClick;
            }
        }
    }

    void OnButtonClick(GameObject button)
    {
        if (!m_bSelectable || button.transform.parent != transform)
        {
            return;
        }

        int index = button.transform.GetSiblingIndex();
        if (index == mSelected)
        {
            return;
        }
        if (onPrevToggleEvent != null && !onPrevToggleEvent(button))
        {
            return;
        }
        Select(index, true);
    }

    void Select(int index, bool report)
    {
        if (index < 0 || index >= transform.childCount)
        {
            index = -1;
        }
        if (index == mSelected)
        {
            return;
        }
        mSelected = index;

        if (!string.IsNullOrEmpty(normalSprite) || !string.IsNullOrEmpty(selectedSprite))
        {
            for (int i = 0; i < transform.childCount; ++i)
            {
                string sprite = i == index ? selectedSprite : normalSprite;
                foreach (UISprite s in transform.GetChild(i).GetComponents<UISprite>())
                {
                    if (!string.IsNullOrEmpty(sprite))
                    {
                        s.spriteName = sprite;
                    }
                }
            }
        }

        if (report && index >= 0 && mOnToggle != null)
        {
            mOnToggle(transform.GetChild(index).gameObject);
        }
    }
}
