// Stand-in for the NGUI package: UIDragScrollView, which passes the presses and drags its object
// receives to the scroll view above it.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
    UIScrollView mScrollView;

    /// <summary>The nearest scroll view at or above the object.</summary>
    UIScrollView Find()
    {
        if (mScrollView == null || !NGUITools.IsChild(mScrollView.transform, transform))
            mScrollView = NGUITools.FindInParents<UIScrollView>(transform);
        return mScrollView;
    }

    void OnPress(bool pressed)
    {
        if (pressed) UICamera.selectedObject = gameObject;
        UIScrollView sv = Find();
        if (sv != null && enabled) sv.Press(pressed);
    }

    void OnDrag(Vector2 delta)
    {
        UIScrollView sv = Find();
        if (sv != null && enabled) sv.Drag(delta);
    }
}
