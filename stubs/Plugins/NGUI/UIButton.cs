// Stand-in for the NGUI package: UIButton. A click (the OnClick message) runs its onClick list
// while UIButton.current is set; press, hover and disabling swap the sprite of its UISprite.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    /// <summary>The button whose onClick list is running.</summary>
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();

    enum State { Normal, Hover, Pressed, Disabled }

    string mNormalSprite;
    [SerializeField] string mHoverSprite;
    [SerializeField] string mPressedSprite;
    bool mNormalSet;
    [SerializeField] bool mEnabledFlag = true;
    State mState = State.Normal;

    /// <summary>The UISprite on the button's object that shows its state.</summary>
    UISprite sprite { get { return NGUITools.Existing<UISprite>(gameObject); } }

    /// <summary>The sprite shown in the normal state: the sprite's own name until set.</summary>
    public string normalSprite
    {
        get
        {
            if (!mNormalSet)
            {
                UISprite sp = sprite;
                if (sp != null) mNormalSprite = sp.spriteName;
                mNormalSet = true;
            }
            return mNormalSprite;
        }
        set
        {
            mNormalSprite = value;
            mNormalSet = true;
            if (mState == State.Normal) ShowSprite(value);
        }
    }

    public string hoverSprite
    {
        get { return mHoverSprite; }
        set { mHoverSprite = value; if (mState == State.Hover) ShowSprite(value); }
    }

    public string pressedSprite
    {
        get { return mPressedSprite; }
        set { mPressedSprite = value; if (mState == State.Pressed) ShowSprite(value); }
    }

    /// <summary>
    /// Whether the button reacts: the component is enabled, it was not switched off and its
    /// collider, when it has one, is enabled. Setting it also switches the collider.
    /// </summary>
    public bool isEnabled
    {
        get
        {
            if (!enabled || !mEnabledFlag) return false;
            Collider c = GetComponent<Collider>();
            return c == null || c.enabled;
        }
        set
        {
            mEnabledFlag = value;
            Collider c = GetComponent<Collider>();
            if (c != null) c.enabled = value;
            SetState(value ? State.Normal : State.Disabled);
        }
    }

    void ShowSprite(string name)
    {
        if (string.IsNullOrEmpty(name)) return;
        UISprite sp = sprite;
        if (sp != null) sp.spriteName = name;
    }

    void SetState(State state)
    {
        string normal = normalSprite;
        mState = state;
        switch (state)
        {
            case State.Normal: ShowSprite(normal); break;
            case State.Hover: ShowSprite(string.IsNullOrEmpty(mHoverSprite) ? normal : mHoverSprite); break;
            case State.Pressed: ShowSprite(string.IsNullOrEmpty(mPressedSprite) ? normal : mPressedSprite); break;
            case State.Disabled: ShowSprite(normal); break;
        }
    }

    void OnPress(bool isPressed)
    {
        if (isPressed) UICamera.selectedObject = gameObject;
        if (!isEnabled) return;
        SetState(isPressed ? State.Pressed : State.Normal);
    }

    void OnHover(bool isOver)
    {
        if (!isEnabled) return;
        SetState(isOver ? State.Hover : State.Normal);
    }

    void OnClick()
    {
        UICamera.selectedObject = gameObject;
        if (current != null || !isEnabled) return;
        current = this;
        try { EventDelegate.Execute(onClick); }
        finally { current = null; }
    }
}
