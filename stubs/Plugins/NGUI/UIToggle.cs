// Stand-in for the NGUI package: UIToggle, a checkbox or, with a group number, a radio button.
// A click (OnClick) flips it; its onChange list runs with UIToggle.current set.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
    /// <summary>Every enabled toggle, for the radio groups.</summary>
    internal static List<UIToggle> list = new List<UIToggle>();

    /// <summary>The toggle whose onChange list is running.</summary>
    public static UIToggle current;

    /// <summary>Toggles of the same non-zero group are exclusive: one on turns the others off.</summary>
    public int group = 0;

    /// <summary>Shown (alpha 1) when on, hidden (alpha 0) when off.</summary>
    public UIWidget activeSprite;

    /// <summary>The state it starts with.</summary>
    public bool startsActive = false;

    /// <summary>Lets a click turn off the active toggle of a group, leaving none on.</summary>
    public bool optionCanBeNone = false;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    bool mIsActive = true;
    bool mStarted;

    public bool value
    {
        get { return mStarted ? mIsActive : startsActive; }
        set
        {
            if (!mStarted) startsActive = value;
            else if (group == 0 || value || optionCanBeNone) Set(value);
        }
    }

    void OnEnable() { if (!list.Contains(this)) list.Add(this); }
    void OnDisable() { list.Remove(this); }

    void Start()
    {
        if (mStarted) return;
        mIsActive = !startsActive;
        mStarted = true;
        Set(startsActive);
    }

    void OnClick()
    {
        UICamera.selectedObject = gameObject;
        if (!enabled) return;
        Collider c = GetComponent<Collider>();
        if (c != null && !c.enabled) return;
        value = !value;
    }

    /// <summary>
    /// Sets the state. A change turns off the other toggles of the group when this one turns on,
    /// updates activeSprite and runs onChange with current set to this toggle.
    /// </summary>
    public void Set(bool state)
    {
        if (!mStarted)
        {
            mIsActive = state;
            startsActive = state;
            if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
            return;
        }
        if (mIsActive == state) return;

        if (group != 0 && state)
        {
            foreach (UIToggle other in list.ToArray())
                if (other != this && other != null && other.group == group) other.Set(false);
        }

        mIsActive = state;
        if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;

        if (current == null)
        {
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = null; }
        }
    }
}
