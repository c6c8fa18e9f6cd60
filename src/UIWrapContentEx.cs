using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A recycling list inside a UIScrollView. Its children are a pool of rows laid out one after
/// another from its origin (itemYSpace apart down a vertical list, itemXSpace apart along a
/// horizontal one); ResetContent sets how many data items there are, and the pool's rows are bound
/// to the positions in and after the view, row n always to positions of the same remainder
/// (position % pool size). Each time a row is bound, onInitializeItem is called with the row, the
/// data position (realIndex) and the row's place in the pool (rowIndex) so that the owner fills it;
/// rows left without data are hidden. Scrolling (a drag on the scroll view, Drag, ScrollToIndex,
/// barValue) binds the rows again, and the list stays between its first and last item.
/// onListOnTop and onListOnBottom are called when the list comes to its first or last item, with
/// true when a scroll brought it there and false when a reset or jump did.
/// </summary>
public class UIWrapContentEx : MonoBehaviour
{
    public delegate void OnInitializeItem(GameObject go, int realIndex, int rowIndex);
    public delegate void OnListOnTop(bool byScroll);
    public delegate void OnListOnBottom(bool byScroll);

    /// <summary>
    /// Distance between the rows of a horizontal list.
    /// </summary>
    public float itemXSpace = 100f;

    /// <summary>
    /// Distance between the rows of a vertical list.
    /// </summary>
    public float itemYSpace = 100f;

    public OnInitializeItem onInitializeItem;
    public OnListOnTop onListOnTop;
    public OnListOnBottom onListOnBottom;

    List<Transform> mRows = new List<Transform>();
    List<int> mBound = new List<int>();
    int mCount;
    bool mMadeRows;

    UIScrollView mScroll;
    UIPanel mPanel;
    bool mCached;

    /// <summary>
    /// How far the list is scrolled when there is no scroll view to keep it.
    /// </summary>
    float mOffset;
    bool mMoving;
    bool mAtTop;
    bool mAtBottom;

    bool horizontal
    {
        get { return mScroll != null && mScroll.movement == UIScrollView.Movement.Horizontal; }
    }

    float pitch
    {
        get
        {
            float space = horizontal ? itemXSpace : itemYSpace;
            return space > 0f ? space : 1f;
        }
    }

    /// <summary>
    /// How far the list is scrolled, 0 (first item) to 1 (last item); setting it scrolls there.
    /// </summary>
    public float barValue
    {
        get
        {
            CacheScrollView();
            float max = MaxScroll();
            return max > 0f ? Mathf.Clamp01(GetScroll() / max) : 0f;
        }
        set
        {
            CacheScrollView();
            MoveView(Mathf.Clamp01(value) * MaxScroll() - GetScroll());
            Layout(false, false);
        }
    }

    /// <summary>
    /// Sets the number of data items and binds the rows again, calling onInitializeItem for each
    /// row that shows data. rePos scrolls back to the first item; recordBar keeps the scroll bar
    /// where it was (as a share of the list); with neither the list keeps its place.
    /// </summary>
    public void ResetContent(int count = 0, bool rePos = true, bool recordBar = false)
    {
        CacheScrollView();
        float bar = barValue;
        StopSpring();

        mCount = Mathf.Max(0, count);
        CollectRows();
        MakeRows();

        if (recordBar)
        {
            MoveView(bar * MaxScroll() - GetScroll());
        }
        else if (rePos)
        {
            MoveView(-GetScroll());
        }
        Clamp();
        Layout(true, false);
    }

    /// <summary>
    /// Takes the children as the pool, ordered by their place along the list, and lays them out
    /// from the first position.
    /// </summary>
    public void SortBasedOnScrollMovement()
    {
        CacheScrollView();
        bool h = horizontal;
        List<Transform> rows = Children();
        mRows = rows.OrderBy(t => h ? t.localPosition.x : -t.localPosition.y).ToList();
        ResetChildPositions();
    }

    /// <summary>
    /// Scrolls so that the item at the index is the first in view, as far as the list goes.
    /// </summary>
    public void ScrollToIndex(int index)
    {
        CacheScrollView();
        int line = Mathf.Clamp(index, 0, Mathf.Max(0, mCount - 1));
        MoveView(Mathf.Clamp(line * pitch, 0f, MaxScroll()) - GetScroll());
        Layout(false, false);
    }

    /// <summary>
    /// Moves the view by the offset in the list's space (a view moved up or left goes toward the
    /// first item), as far as the list goes, easing there at the given strength when the list has a
    /// scroll view. It counts as a scroll, as a drag on the scroll view does.
    /// </summary>
    public void Drag(Vector3 offset, float strength)
    {
        CacheScrollView();
        float current = GetScroll();
        float ds = horizontal ? offset.x : -offset.y;
        float target = Mathf.Clamp(current + ds, 0f, MaxScroll());
        if (mPanel == null || strength <= 0f)
        {
            MoveView(target - current);
            Layout(false, true);
            return;
        }
        SpringPanel.Begin(mPanel.gameObject, mPanel.transform.localPosition + PanelMove(target - current), strength);
    }

    void OnDestroy()
    {
        if (mPanel != null)
        {
            mPanel.onClipMove -= OnClipMove;
        }
    }

    void CacheScrollView()
    {
        if (mCached)
        {
            return;
        }
        mCached = true;
        // Components are listed rather than asked for, so that nothing is made on a blank object.
        for (Transform t = transform.parent; t != null && mScroll == null; t = t.parent)
        {
            UIScrollView[] views = t.gameObject.GetComponents<UIScrollView>();
            if (views.Length > 0)
            {
                mScroll = views[0];
            }
        }
        if (mScroll != null)
        {
            mPanel = mScroll.panel;
            mPanel.onClipMove += OnClipMove;
        }
    }

    /// <summary>
    /// The scroll view moved other than by this list: a drag, or the ease of Drag.
    /// </summary>
    void OnClipMove(UIPanel panel)
    {
        if (mMoving || this == null)
        {
            return;
        }
        Clamp();
        Layout(false, true);
    }

    List<Transform> Children()
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < transform.childCount; ++i)
        {
            list.Add(transform.GetChild(i));
        }
        return list;
    }

    void ResetChildPositions()
    {
        mBound = Enumerable.Repeat(-1, mRows.Count).ToList();
        for (int i = 0; i < mRows.Count; ++i)
        {
            mRows[i].localPosition = RowPosition(i);
        }
    }

    /// <summary>
    /// Takes the children again when the pool changed since it was last taken.
    /// </summary>
    void CollectRows()
    {
        bool changed = mRows.Count != transform.childCount;
        for (int i = 0; i < mRows.Count && !changed; ++i)
        {
            changed = mRows[i] == null || mRows[i].parent != transform;
        }
        if (changed)
        {
            mRows = Children();
            mBound = Enumerable.Repeat(-1, mRows.Count).ToList();
        }
    }

    /// <summary>
    /// A list given no rows makes its own from the row its prefab holds, as many as the view
    /// needs; a pool the owner made is used as it is.
    /// </summary>
    void MakeRows()
    {
        if (mRows.Count > 0 && !mMadeRows)
        {
            return;
        }
        int need = Mathf.Min(mCount, Mathf.CeilToInt(ViewLength() / pitch) + 1);
        if (mRows.Count >= need)
        {
            return;
        }
        Transform template = mRows.Count > 0 ? mRows[0] : transform.Find("0");
        if (template == null)
        {
            return;
        }
        mMadeRows = true;
        CollectRows();
        while (mRows.Count < need)
        {
            GameObject row = NGUITools.AddChild(gameObject, template.gameObject);
            row.name = mRows.Count.ToString();
            mRows.Add(row.transform);
            mBound.Add(-1);
        }
    }

    Vector3 RowPosition(int line)
    {
        return horizontal ? new Vector3(line * pitch, 0f, 0f) : new Vector3(0f, -line * pitch, 0f);
    }

    /// <summary>
    /// Binds the pool's rows to the positions from the first in view on: row n to the position of
    /// remainder n. With force every row is bound again, else only rows whose position changed.
    /// byScroll tells the end callbacks whether a scroll moved the list.
    /// </summary>
    void Layout(bool force, bool byScroll)
    {
        int pool = mRows.Count;
        if (pool > 0)
        {
            int first = Mathf.FloorToInt(Mathf.Max(0f, GetScroll()) / pitch);
            int start = Mathf.Clamp(first, 0, Mathf.Max(0, mCount - pool));
            for (int line = start; line < start + pool; ++line)
            {
                int r = line % pool;
                Transform row = mRows[r];
                if (row == null)
                {
                    continue;
                }
                if (line < mCount)
                {
                    row.localPosition = RowPosition(line);
                    if (!row.gameObject.activeSelf)
                    {
                        row.gameObject.SetActive(true);
                    }
                    if (force || mBound[r] != line)
                    {
                        mBound[r] = line;
                        if (onInitializeItem != null)
                        {
                            onInitializeItem(row.gameObject, line, r);
                        }
                    }
                }
                else
                {
                    mBound[r] = -1;
                    if (row.gameObject.activeSelf)
                    {
                        row.gameObject.SetActive(false);
                    }
                }
            }
        }
        UpdateEnds(byScroll);
    }

    void UpdateEnds(bool byScroll)
    {
        float s = GetScroll();
        bool top = mCount > 0 && s <= 0.5f;
        bool bottom = mCount > 0 && s >= MaxScroll() - 0.5f;
        bool reachedTop = top && !mAtTop;
        bool reachedBottom = bottom && !mAtBottom;
        mAtTop = top;
        mAtBottom = bottom;
        if (reachedTop && onListOnTop != null)
        {
            onListOnTop(byScroll);
        }
        if (reachedBottom && onListOnBottom != null)
        {
            onListOnBottom(byScroll);
        }
    }

    /// <summary>
    /// Length of the view along the list, in the list's space.
    /// </summary>
    float ViewLength()
    {
        if (mPanel == null)
        {
            return horizontal ? Screen.width : Screen.height;
        }
        Vector3 a;
        Vector3 b;
        ViewCorners(out a, out b);
        return horizontal ? Mathf.Abs(b.x - a.x) : Mathf.Abs(a.y - b.y);
    }

    /// <summary>
    /// How far the view's leading edge is past the first row's leading edge (rows are centred on
    /// their positions).
    /// </summary>
    float GetScroll()
    {
        if (mPanel == null)
        {
            return mOffset;
        }
        Vector3 a;
        Vector3 b;
        ViewCorners(out a, out b);
        return horizontal ? a.x + pitch * 0.5f : pitch * 0.5f - a.y;
    }

    float MaxScroll()
    {
        return Mathf.Max(0f, mCount * pitch - ViewLength());
    }

    /// <summary>
    /// The top-left and bottom-right corners of the panel's clip region in the list's space.
    /// </summary>
    void ViewCorners(out Vector3 topLeft, out Vector3 bottomRight)
    {
        Vector4 clip = mPanel.finalClipRegion;
        Transform pt = mPanel.transform;
        topLeft = transform.InverseTransformPoint(pt.TransformPoint(new Vector3(clip.x - clip.z * 0.5f, clip.y + clip.w * 0.5f, 0f)));
        bottomRight = transform.InverseTransformPoint(pt.TransformPoint(new Vector3(clip.x + clip.z * 0.5f, clip.y - clip.w * 0.5f, 0f)));
    }

    /// <summary>
    /// The move of the panel (in its parent's space) that scrolls the view ds further along the
    /// list: the content goes the opposite way to the view.
    /// </summary>
    Vector3 PanelMove(float ds)
    {
        Vector3 viewMove = horizontal ? new Vector3(ds, 0f, 0f) : new Vector3(0f, -ds, 0f);
        Transform pt = mPanel.transform;
        Vector3 p0 = pt.InverseTransformPoint(transform.TransformPoint(Vector3.zero));
        Vector3 p1 = pt.InverseTransformPoint(transform.TransformPoint(viewMove));
        return p0 - p1;
    }

    /// <summary>
    /// Scrolls the view by ds without binding rows.
    /// </summary>
    void MoveView(float ds)
    {
        if (Mathf.Abs(ds) < 0.001f)
        {
            return;
        }
        if (mPanel == null)
        {
            mOffset += ds;
            return;
        }
        mMoving = true;
        mScroll.MoveRelative(PanelMove(ds));
        mMoving = false;
    }

    /// <summary>
    /// Brings the view back between the first and the last item.
    /// </summary>
    void Clamp()
    {
        float s = GetScroll();
        float c = Mathf.Clamp(s, 0f, MaxScroll());
        if (Mathf.Abs(c - s) > 0.01f)
        {
            MoveView(c - s);
        }
    }

    void StopSpring()
    {
        if (mPanel == null)
        {
            return;
        }
        foreach (SpringPanel sp in mPanel.gameObject.GetComponents<SpringPanel>())
        {
            sp.enabled = false;
        }
    }
}
