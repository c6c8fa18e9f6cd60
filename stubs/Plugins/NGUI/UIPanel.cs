// Stand-in for the NGUI package: UIPanel, the widget container that clips its content. It keeps
// depth, alpha and the clip region; moving the clip (clipOffset) calls onClipMove.
using UnityEngine;

public class UIPanel : UIRect
{
    public delegate void OnClippingMoved(UIPanel panel);

    /// <summary>Called whenever clipOffset changes.</summary>
    public OnClippingMoved onClipMove;

    [SerializeField] float mAlpha = 1f;
    [SerializeField] int mDepth = 0;
    [SerializeField] Vector2 mClipOffset = Vector2.zero;
    [SerializeField] Vector4 mClipRange = Vector4.zero;

    public override float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    /// <summary>True when the panel clips, that is when its clip region has a size.</summary>
    public bool hasClipping { get { return mClipRange.z > 0f && mClipRange.w > 0f; } }

    /// <summary>Centre (x, y) and size (z, w) of the clip region before the offset.</summary>
    public Vector4 baseClipRegion
    {
        get { return mClipRange; }
        set { mClipRange = value; }
    }

    public Vector2 clipOffset
    {
        get { return mClipOffset; }
        set
        {
            if (Mathf.Abs(mClipOffset.x - value.x) > 0.001f || Mathf.Abs(mClipOffset.y - value.y) > 0.001f)
            {
                mClipOffset = value;
                if (onClipMove != null) onClipMove(this);
            }
        }
    }

    /// <summary>The clip region with its offset applied, in the panel's local space.</summary>
    public Vector4 finalClipRegion
    {
        get
        {
            Vector2 size = GetViewSize();
            return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, size.x, size.y);
        }
    }

    /// <summary>Size of the clip region, or of the screen when the panel does not clip.</summary>
    public Vector2 GetViewSize()
    {
        if (hasClipping) return new Vector2(mClipRange.z, mClipRange.w);
        return new Vector2(Screen.width, Screen.height);
    }

    /// <summary>
    /// Whether the quad of the four world-space corners overlaps the clip region; always true
    /// for a panel that does not clip.
    /// </summary>
    public bool IsVisible(Vector3 a, Vector3 b, Vector3 c, Vector3 d)
    {
        if (!hasClipping) return true;
        Transform t = transform;
        Vector3[] pts = { t.InverseTransformPoint(a), t.InverseTransformPoint(b), t.InverseTransformPoint(c), t.InverseTransformPoint(d) };
        float minX = pts[0].x, maxX = pts[0].x, minY = pts[0].y, maxY = pts[0].y;
        for (int i = 1; i < 4; ++i)
        {
            minX = Mathf.Min(minX, pts[i].x); maxX = Mathf.Max(maxX, pts[i].x);
            minY = Mathf.Min(minY, pts[i].y); maxY = Mathf.Max(maxY, pts[i].y);
        }
        Vector4 cr = finalClipRegion;
        float left = cr.x - cr.z * 0.5f, right = cr.x + cr.z * 0.5f;
        float bottom = cr.y - cr.w * 0.5f, top = cr.y + cr.w * 0.5f;
        return !(maxX < left || minX > right || maxY < bottom || minY > top);
    }

    /// <summary>
    /// The offset that, added to the panel's position, brings one side of the content bounds
    /// (min, max in the panel's local space) onto the same side of the clip region: the top and
    /// left edges when top is set, else the bottom and right edges. Content smaller than the
    /// region is always aligned to the top and left.
    /// </summary>
    public Vector3 CalculateConstrainSide(Vector3 min, Vector3 max, bool top)
    {
        Vector4 cr = finalClipRegion;
        float left = cr.x - cr.z * 0.5f, right = cr.x + cr.z * 0.5f;
        float bottom = cr.y - cr.w * 0.5f, upper = cr.y + cr.w * 0.5f;
        Vector3 offset = Vector3.zero;
        bool fitsX = max.x - min.x <= cr.z;
        bool fitsY = max.y - min.y <= cr.w;
        offset.x = (top || fitsX) ? left - min.x : right - max.x;
        offset.y = (top || fitsY) ? upper - max.y : bottom - min.y;
        return offset;
    }
}
