// Stand-in for the NGUI package: UIEventListener, which turns the input messages an object
// receives (OnClick, OnPress, OnDragStart, OnDragEnd, OnTooltip ...) into delegate calls.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);

    /// <summary>Free slot for data the caller ties to the object.</summary>
    public object parameter;

    public VoidDelegate onClick;
    public VoidDelegate onDragStart;
    public VoidDelegate onDragEnd;
    public VoidDelegate onLongPress;
    public BoolDelegate onTooltip;

    /// <summary>Seconds a press must be held before onLongPress fires.</summary>
    const float LongPressTime = 0.5f;

    bool mPressed;
    bool mLongPressSent;
    float mPressTime;

    /// <summary>The listener on the object, added when it has none.</summary>
    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null) listener = go.AddComponent<UIEventListener>();
        return listener;
    }

    /// <summary>A disabled collider on the object keeps it from reacting.</summary>
    bool isColliderEnabled
    {
        get
        {
            Collider c = GetComponent<Collider>();
            return c == null || c.enabled;
        }
    }

    void OnClick()
    {
        UICamera.selectedObject = gameObject;
        if (isColliderEnabled && onClick != null) onClick(gameObject);
    }

    void OnDragStart() { if (isColliderEnabled && onDragStart != null) onDragStart(gameObject); }
    void OnDragEnd() { if (isColliderEnabled && onDragEnd != null) onDragEnd(gameObject); }
    void OnTooltip(bool show) { if (isColliderEnabled && onTooltip != null) onTooltip(gameObject, show); }
    void OnLongPress() { if (isColliderEnabled && onLongPress != null) onLongPress(gameObject); }

    void OnPress(bool isPressed)
    {
        if (isPressed) UICamera.selectedObject = gameObject;
        mPressed = isPressed;
        mLongPressSent = false;
        mPressTime = Time.unscaledTime;
    }

    void Update()
    {
        if (mPressed && !mLongPressSent && Time.unscaledTime - mPressTime >= LongPressTime)
        {
            mLongPressSent = true;
            OnLongPress();
        }
    }
}
