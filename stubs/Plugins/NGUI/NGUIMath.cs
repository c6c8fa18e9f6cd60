// Stand-in for the NGUI package: NGUIMath, the geometry helpers (pivot offsets, the bounds of
// the widgets under a transform).
using UnityEngine;

public static class NGUIMath
{
    /// <summary>Where the pivot sits in the rectangle: (0,0) bottom-left to (1,1) top-right.</summary>
    public static Vector2 GetPivotOffset(UIWidget.Pivot pv)
    {
        Vector2 v = Vector2.zero;
        if (pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Bottom) v.x = 0.5f;
        else if (pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight) v.x = 1f;
        if (pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Right) v.y = 0.5f;
        else if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight) v.y = 1f;
        return v;
    }

    /// <summary>Bounds of the widgets at and under the transform, in its own space.</summary>
    public static Bounds CalculateRelativeWidgetBounds(Transform trans, bool considerInactive = false)
    {
        return CalculateRelativeWidgetBounds(trans, trans, considerInactive);
    }

    /// <summary>
    /// Bounds of the enabled widgets at and under content, in the space of relativeTo. Widgets on
    /// inactive objects count only when considerInactive is set. Zero bounds when there is none.
    /// </summary>
    public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content, bool considerInactive = false)
    {
        if (content == null || relativeTo == null) return new Bounds(Vector3.zero, Vector3.zero);
        UIWidget[] widgets = content.GetComponentsInChildren<UIWidget>(considerInactive);
        bool isSet = false;
        Vector3 vMin = Vector3.zero;
        Vector3 vMax = Vector3.zero;
        foreach (UIWidget w in widgets)
        {
            if (!w.enabled) continue;
            if (!considerInactive && !w.gameObject.activeInHierarchy) continue;
            foreach (Vector3 corner in w.worldCorners)
            {
                Vector3 v = relativeTo.InverseTransformPoint(corner);
                if (!isSet)
                {
                    vMin = vMax = v;
                    isSet = true;
                }
                else
                {
                    vMin = Vector3.Min(vMin, v);
                    vMax = Vector3.Max(vMax, v);
                }
            }
        }
        if (!isSet) return new Bounds(Vector3.zero, Vector3.zero);
        Bounds b = new Bounds(vMin, Vector3.zero);
        b.Encapsulate(vMax);
        return b;
    }

    /// <summary>
    /// World-space bounds of the enabled widgets on active objects at and under the transform;
    /// zero-size bounds at its position when there is none.
    /// </summary>
    public static Bounds CalculateAbsoluteWidgetBounds(Transform trans)
    {
        if (trans == null) return new Bounds(Vector3.zero, Vector3.zero);
        bool isSet = false;
        Bounds b = new Bounds(trans.position, Vector3.zero);
        foreach (UIWidget w in trans.GetComponentsInChildren<UIWidget>())
        {
            if (!w.enabled || !w.gameObject.activeInHierarchy) continue;
            foreach (Vector3 corner in w.worldCorners)
            {
                if (!isSet)
                {
                    b = new Bounds(corner, Vector3.zero);
                    isSet = true;
                }
                else b.Encapsulate(corner);
            }
        }
        return b;
    }
}
