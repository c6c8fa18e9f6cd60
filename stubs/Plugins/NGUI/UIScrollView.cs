// Stand-in for the NGUI package: UIScrollView, which scrolls the content of its panel by moving
// the panel's transform and shifting the panel's clipOffset the opposite way.
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
    public enum Movement
    {
        Horizontal,
        Vertical,
        Unrestricted,
    }

    public delegate void OnDragNotification();

    public Movement movement = Movement.Horizontal;

    /// <summary>Which corner of the content ResetPosition puts at the same corner of the view.</summary>
    public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;

    public OnDragNotification onDragStarted;
    public OnDragNotification onDragFinished;
    public OnDragNotification onStoppedMoving;

    UIPanel mPanel;
    Bounds mBounds;
    bool mCalculatedBounds;
    bool mDragging;

    public UIPanel panel
    {
        get
        {
            if (mPanel == null)
            {
                mPanel = NGUITools.Existing<UIPanel>(gameObject);
                if (mPanel == null) mPanel = gameObject.AddComponent<UIPanel>();
            }
            return mPanel;
        }
    }

    public bool canMoveHorizontally
    {
        get { return movement == Movement.Horizontal || movement == Movement.Unrestricted; }
    }

    public bool canMoveVertically
    {
        get { return movement == Movement.Vertical || movement == Movement.Unrestricted; }
    }

    /// <summary>Bounds of the widgets under the scroll view, in its local space.</summary>
    public Bounds bounds
    {
        get
        {
            if (!mCalculatedBounds)
            {
                mCalculatedBounds = true;
                mBounds = NGUIMath.CalculateRelativeWidgetBounds(transform, transform);
            }
            return mBounds;
        }
    }

    public void InvalidateBounds() { mCalculatedBounds = false; }

    /// <summary>Moves the content by the offset (local space), keeping the clip in place on screen.</summary>
    public void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
        Vector2 co = panel.clipOffset;
        co.x -= relative.x;
        co.y -= relative.y;
        panel.clipOffset = co;
    }

    /// <summary>Brings the content's contentPivot corner to the same corner of the view.</summary>
    public void ResetPosition()
    {
        mCalculatedBounds = false;
        Vector2 pv = NGUIMath.GetPivotOffset(contentPivot);
        SetDragAmount(pv.x, 1f - pv.y);
    }

    /// <summary>
    /// Scrolls to a relative position: x 0 shows the left edge of the content, 1 the right edge;
    /// y 0 shows the top edge, 1 the bottom edge.
    /// </summary>
    void SetDragAmount(float x, float y)
    {
        SpringPanel sp = NGUITools.Existing<SpringPanel>(gameObject);
        if (sp != null) sp.enabled = false;
        Bounds b = bounds;
        if (b.min.x == b.max.x || b.min.y == b.max.y) return;
        Vector4 clip = panel.finalClipRegion;
        float hx = clip.z * 0.5f;
        float hy = clip.w * 0.5f;
        float left = b.min.x + hx;
        float right = b.max.x - hx;
        float bottom = b.min.y + hy;
        float top = b.max.y - hy;
        float ox = Mathf.Lerp(left, right, x);
        float oy = Mathf.Lerp(top, bottom, y);
        Vector3 move = Vector3.zero;
        if (canMoveHorizontally) move.x = clip.x - ox;
        if (canMoveVertically) move.y = clip.y - oy;
        MoveRelative(move);
    }

    /// <summary>A drag over the view (or a UIDragScrollView under it) begins or ends.</summary>
    internal void Press(bool pressed)
    {
        if (pressed) return;
        if (mDragging)
        {
            mDragging = false;
            if (onDragFinished != null) onDragFinished();
            if (onStoppedMoving != null) onStoppedMoving();
        }
    }

    /// <summary>Moves the content by a drag delta along the axes it can move on.</summary>
    internal void Drag(Vector2 delta)
    {
        if (!mDragging)
        {
            mDragging = true;
            if (onDragStarted != null) onDragStarted();
        }
        Vector3 move = Vector3.zero;
        if (canMoveHorizontally) move.x = delta.x;
        if (canMoveVertically) move.y = delta.y;
        MoveRelative(move);
    }

    void OnPress(bool pressed) { Press(pressed); }
    void OnDrag(Vector2 delta) { Drag(delta); }
}
