using System;
using UnityEngine;

/// <summary>
/// Calls onRepeat when its object is pressed, then again and again while the press is held: first
/// after delay seconds, then every interval seconds of game time, until the press ends or onRepeat
/// returns false. A click that comes without a press before it (a tap sent as a click alone) calls
/// it once. A disabled collider on the object, as on a greyed button, stops it.
/// </summary>
public class RepeatButton : MonoBehaviour
{
    public float delay = 0.5f;
    public float interval = 0.1f;

    public Func<GameObject, bool> onRepeat;

    bool mPressed;
    bool mPressFired;
    int mReleaseFrame = -1;
    float mNextTime;

    /// <summary>
    /// The object's RepeatButton, added when it has none.
    /// </summary>
    public static RepeatButton Get(GameObject go)
    {
        RepeatButton button = go.GetComponent<RepeatButton>();
        if (button == null)
        {
            button = go.AddComponent<RepeatButton>();
        }
        return button;
    }

    bool Reacts
    {
        get
        {
            foreach (Collider c in GetComponents<Collider>())
            {
                if (!c.enabled)
                {
                    return false;
                }
            }
            return enabled;
        }
    }

    bool Fire()
    {
        return onRepeat != null && onRepeat(gameObject);
    }

    void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            mPressFired = false;
            mPressed = false;
            if (!Reacts)
            {
                return;
            }
            mPressFired = true;
            mPressed = Fire();
            mNextTime = Time.time + delay;
        }
        else
        {
            mPressed = false;
            mReleaseFrame = Time.frameCount;
        }
    }

    /// <summary>
    /// The click that ends a press (in the frame the press was released) was already answered by
    /// the press.
    /// </summary>
    void OnClick()
    {
        bool answered = mPressFired && mReleaseFrame == Time.frameCount;
        mPressFired = false;
        if (!answered && Reacts)
        {
            Fire();
        }
    }

    void Update()
    {
        if (!mPressed || Time.time < mNextTime)
        {
            return;
        }
        if (!Reacts)
        {
            mPressed = false;
            return;
        }
        mNextTime = Time.time + interval;
        mPressed = Fire();
    }

    void OnDisable()
    {
        mPressed = false;
    }
}
