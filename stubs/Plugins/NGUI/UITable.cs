// Stand-in for the NGUI package: UITable, which places its children in rows and columns sized by
// the widgets under each child, by setting their localPosition.
using System.Collections.Generic;
using UnityEngine;

public class UITable : UIWidgetContainer
{
    /// <summary>Children per row; 0 puts every child on one row.</summary>
    public int columns = 0;
    /// <summary>Space around each cell: padding.x left and right, padding.y above and below.</summary>
    public Vector2 padding = Vector2.zero;

    protected virtual void LateUpdate()
    {
        if (mReposition) Reposition();
        enabled = false;
    }

    /// <summary>
    /// Places the children: each column is as wide as its widest child, each row as high as its
    /// highest child, and each child's top-left corner sits at its cell's top-left corner, inside
    /// the padding. Then calls onReposition.
    /// </summary>
    public override void Reposition()
    {
        mReposition = false;
        List<Transform> list = GetChildList();
        int n = list.Count;
        Bounds[] b = new Bounds[n];
        int cols = columns > 0 ? Mathf.Min(columns, Mathf.Max(n, 1)) : Mathf.Max(n, 1);
        int rows = (n + cols - 1) / cols;
        float[] colWidth = new float[cols];
        float[] rowHeight = new float[Mathf.Max(rows, 1)];
        for (int i = 0; i < n; ++i)
        {
            Transform t = list[i];
            Bounds bi = NGUIMath.CalculateRelativeWidgetBounds(t, !hideInactive);
            Vector3 s = t.localScale;
            bi.SetMinMax(Vector3.Scale(bi.min, s), Vector3.Scale(bi.max, s));
            b[i] = bi;
            colWidth[i % cols] = Mathf.Max(colWidth[i % cols], bi.size.x);
            rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], bi.size.y);
        }

        float yOffset = 0f;
        for (int row = 0; row < rows; ++row)
        {
            float xOffset = 0f;
            for (int col = 0; col < cols; ++col)
            {
                int i = row * cols + col;
                if (i >= n) break;
                Transform t = list[i];
                Vector3 pos = t.localPosition;
                pos.x = xOffset + padding.x - b[i].min.x;
                pos.y = -(yOffset + padding.y) - b[i].max.y;
                t.localPosition = pos;
                xOffset += colWidth[col] + padding.x * 2f;
            }
            yOffset += rowHeight[row] + padding.y * 2f;
        }

        if (onReposition != null) onReposition();
    }
}
