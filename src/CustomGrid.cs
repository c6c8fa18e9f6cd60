using UnityEngine;

/// <summary>
/// A grid inside a scroll view that can also be scrolled a whole number of cells at a time, as the
/// arrows beside a menu do.
/// </summary>
public class CustomGrid : UIGrid
{
    /// <summary>
    /// Scrolls the scroll view holding the grid by that many cells: up (or left) toward the first
    /// cell, else toward the last; it stops at either end of the content.
    /// </summary>
    public void dragByCell(bool up, int cells)
    {
        UIScrollView scroll = NGUITools.FindInParents<UIScrollView>(gameObject);
        if (scroll == null || cells <= 0)
        {
            return;
        }
        SpringPanel spring = scroll.GetComponent<SpringPanel>();
        if (spring != null)
        {
            spring.enabled = false;
        }
        scroll.InvalidateBounds();
        Bounds b = scroll.bounds;
        Vector4 clip = scroll.panel.finalClipRegion;
        Vector3 move = Vector3.zero;
        if (scroll.canMoveVertically)
        {
            // Moving the content down brings the earlier cells into view. The clip moves the other
            // way, and must stay inside the content.
            float wanted = (up ? -1f : 1f) * cellHeight * cells;
            float min = clip.y + clip.w * 0.5f - b.max.y;
            float max = clip.y - clip.w * 0.5f - b.min.y;
            move.y = min <= max ? Mathf.Clamp(wanted, min, max) : 0f;
        }
        else
        {
            float wanted = (up ? 1f : -1f) * cellWidth * cells;
            float min = clip.x + clip.z * 0.5f - b.max.x;
            float max = clip.x - clip.z * 0.5f - b.min.x;
            move.x = min <= max ? Mathf.Clamp(wanted, min, max) : 0f;
        }
        scroll.MoveRelative(move);
    }
}
