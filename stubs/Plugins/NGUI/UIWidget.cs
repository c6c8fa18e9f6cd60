// Stand-in for the NGUI package: UIWidget, the base of every drawn UI element. It keeps what is
// set on it (color, alpha, pivot, width, height, depth) and draws nothing.
using UnityEngine;

public class UIWidget : UIRect
{
    public enum Pivot
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight,
    }

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected Pivot mPivot = Pivot.Center;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected int mDepth = 0;
    [SerializeField] protected Vector4 mDrawRegion = new Vector4(0f, 0f, 1f, 1f);

    /// <summary>Keeps a BoxCollider on the object the size of the widget.</summary>
    public bool autoResizeBoxCollider = false;

    UIPanel mPanel;

    public Color color
    {
        get { return mColor; }
        set
        {
            if (mColor != value)
            {
                mColor = value;
                MarkAsChanged();
            }
        }
    }

    public override float alpha
    {
        get { return mColor.a; }
        set
        {
            if (mColor.a != value)
            {
                mColor.a = value;
                MarkAsChanged();
            }
        }
    }

    public Pivot pivot
    {
        get { return mPivot; }
        set
        {
            if (mPivot != value)
            {
                mPivot = value;
                MarkAsChanged();
            }
        }
    }

    public int width
    {
        get { return mWidth; }
        set
        {
            if (value < 2) value = 2;
            if (mWidth != value)
            {
                mWidth = value;
                MarkAsChanged();
            }
        }
    }

    public int height
    {
        get { return mHeight; }
        set
        {
            if (value < 2) value = 2;
            if (mHeight != value)
            {
                mHeight = value;
                MarkAsChanged();
            }
        }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    /// <summary>Width and height in the widget's own space.</summary>
    public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

    /// <summary>The four corners (bottom-left, top-left, top-right, bottom-right) in local space.</summary>
    public Vector3[] localCorners
    {
        get
        {
            Vector2 po = NGUIMath.GetPivotOffset(mPivot);
            float x0 = -po.x * mWidth;
            float y0 = -po.y * mHeight;
            float x1 = x0 + mWidth;
            float y1 = y0 + mHeight;
            return new Vector3[]
            {
                new Vector3(x0, y0, 0f),
                new Vector3(x0, y1, 0f),
                new Vector3(x1, y1, 0f),
                new Vector3(x1, y0, 0f),
            };
        }
    }

    /// <summary>The four corners in world space.</summary>
    public Vector3[] worldCorners
    {
        get
        {
            Vector3[] c = localCorners;
            Transform t = transform;
            for (int i = 0; i < 4; ++i) c[i] = t.TransformPoint(c[i]);
            return c;
        }
    }

    /// <summary>The panel this widget belongs to: the nearest UIPanel at or above it.</summary>
    public UIPanel panel
    {
        get
        {
            if (mPanel == null || !NGUITools.IsChild(mPanel.transform, transform))
                mPanel = NGUITools.FindInParents<UIPanel>(transform);
            return mPanel;
        }
    }

    public void RemoveFromPanel() { mPanel = null; }

    public override void ParentHasChanged() { mPanel = null; }

    public override void MarkAsChanged()
    {
        if (autoResizeBoxCollider) ResizeCollider();
    }

    /// <summary>Sizes the BoxCollider on the object, if any, to the widget's rectangle.</summary>
    public void ResizeCollider()
    {
        BoxCollider box = NGUITools.Existing<BoxCollider>(gameObject);
        if (box == null) return;
        Vector3[] c = localCorners;
        box.center = (c[0] + c[2]) * 0.5f;
        box.size = new Vector3(mWidth, mHeight, box.size.z);
    }

    /// <summary>Rounds the position and resets the scale to one (keeping its sign).</summary>
    public virtual void MakePixelPerfect()
    {
        Transform t = transform;
        Vector3 pos = t.localPosition;
        t.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), Mathf.Round(pos.z));
        Vector3 ls = t.localScale;
        t.localScale = new Vector3(Mathf.Sign(ls.x), Mathf.Sign(ls.y), 1f);
    }
}
