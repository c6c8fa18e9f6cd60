using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A list of groups that fold: each top item (a UITreeData of datas) heads its children, shown
/// under it while it is expanded. The owner gives the rows: onGetItemInstance makes or takes one
/// for an item, onRecoveryInstacne takes it back, onGetItemSize tells its size and
/// onInitializeItem fills it. Rows are laid out top down, the children of each group sorted by
/// onItemSort. A tap on a group folds or unfolds it; a tap on any row runs onItemClick with
/// current set to this tree.
/// </summary>
public class UITree : MonoBehaviour
{
    public class UITreeData
    {
        public string label = string.Empty;
        public bool expand;
        public object data;
        public List<UITreeData> children = new List<UITreeData>();
    }

    /// <summary>
    /// The tree whose onItemClick is running.
    /// </summary>
    public static UITree current;

    public event Action<UITreeData> onItemClick;
    public Comparison<UITreeData> onItemSort;
    public Action<GameObject, UITreeData> onInitializeItem;
    public Func<UITreeData, Vector2> onGetItemSize;
    public Func<UITreeData, GameObject> onGetItemInstance;
    public Action<UITreeData, GameObject> onRecoveryInstacne;

    UITreeData[] mDatas = new UITreeData[0];
    readonly Dictionary<UITreeData, GameObject> mRows = new Dictionary<UITreeData, GameObject>();

    /// <summary>
    /// The groups; setting them builds the tree again.
    /// </summary>
    public UITreeData[] datas
    {
        get { return mDatas; }
        set
        {
            mDatas = value ?? new UITreeData[0];
            ReBuild(true);
        }
    }

    /// <summary>
    /// Sorts the groups and their children and lays the rows out again. With all every row is
    /// taken back and made again, else only rows that came or went are, and the others keep their
    /// content.
    /// </summary>
    public void ReBuild(bool all)
    {
        if (all)
        {
            foreach (KeyValuePair<UITreeData, GameObject> row in new List<KeyValuePair<UITreeData, GameObject>>(mRows))
            {
                Recover(row.Key, row.Value);
            }
            mRows.Clear();
        }
        if (onItemSort != null)
        {
            Array.Sort(mDatas, onItemSort);
            foreach (UITreeData group in mDatas)
            {
                group.children.Sort(onItemSort);
            }
        }
        Layout();
    }

    /// <summary>
    /// Fills every shown row again; with resetPosition the view goes back to the top.
    /// </summary>
    public void UpdateAll(bool resetPosition)
    {
        foreach (KeyValuePair<UITreeData, GameObject> row in mRows)
        {
            Fill(row.Value, row.Key);
        }
        if (resetPosition)
        {
            UIScrollView view = NGUITools.FindInParents<UIScrollView>(gameObject);
            if (view != null)
            {
                view.ResetPosition();
            }
        }
    }

    /// <summary>
    /// Fills again the rows showing the data.
    /// </summary>
    public void UpdateData(object data)
    {
        foreach (KeyValuePair<UITreeData, GameObject> row in mRows)
        {
            if (row.Key.data == data)
            {
                Fill(row.Value, row.Key);
            }
        }
    }

    /// <summary>
    /// Takes the items holding the data out of their groups and lays the rows out again.
    /// </summary>
    public void RemoveData(object data)
    {
        bool removed = false;
        foreach (UITreeData group in mDatas)
        {
            for (int i = group.children.Count - 1; i >= 0; --i)
            {
                UITreeData item = group.children[i];
                if (item.data == data)
                {
                    group.children.RemoveAt(i);
                    GameObject go;
                    if (mRows.TryGetValue(item, out go))
                    {
                        mRows.Remove(item);
                        Recover(item, go);
                    }
                    removed = true;
                }
            }
        }
        if (removed)
        {
            Layout();
        }
    }

    /// <summary>
    /// Unfolds the group holding the data and scrolls its row to the top of the view.
    /// </summary>
    public void ScrollToData(object data)
    {
        foreach (UITreeData group in mDatas)
        {
            foreach (UITreeData item in group.children)
            {
                if (item.data != data)
                {
                    continue;
                }
                if (!group.expand)
                {
                    group.expand = true;
                    Layout();
                }
                GameObject go;
                UIScrollView view = NGUITools.FindInParents<UIScrollView>(gameObject);
                if (view != null && mRows.TryGetValue(item, out go))
                {
                    Vector4 clip = view.panel.finalClipRegion;
                    float viewTop = clip.y + clip.w * 0.5f;
                    Vector3 rowPos = view.transform.InverseTransformPoint(go.transform.position);
                    view.MoveRelative(new Vector3(0f, viewTop - rowPos.y, 0f));
                }
                return;
            }
        }
    }

    /// <summary>
    /// Places the rows of the groups and their unfolded children one under another, making the
    /// rows newly shown and taking back the ones no longer shown.
    /// </summary>
    void Layout()
    {
        HashSet<UITreeData> shown = new HashSet<UITreeData>();
        float y = 0f;
        foreach (UITreeData group in mDatas)
        {
            y = Place(group, y, shown);
            if (group.expand)
            {
                foreach (UITreeData item in group.children)
                {
                    y = Place(item, y, shown);
                }
            }
        }
        foreach (KeyValuePair<UITreeData, GameObject> row in new List<KeyValuePair<UITreeData, GameObject>>(mRows))
        {
            if (!shown.Contains(row.Key))
            {
                mRows.Remove(row.Key);
                Recover(row.Key, row.Value);
            }
        }
    }

    float Place(UITreeData item, float y, HashSet<UITreeData> shown)
    {
        shown.Add(item);
        GameObject go;
        if (!mRows.TryGetValue(item, out go) || go == null)
        {
            go = onGetItemInstance != null ? onGetItemInstance(item) : null;
            if (go == null)
            {
                return y;
            }
            go.transform.SetParent(transform, false);
            go.transform.localScale = Vector3.one;
            mRows[item] = go;
            UIEventListener.Get(go).onClick = obj => OnRowClick(item);
            Fill(go, item);
        }
        Vector2 size = onGetItemSize != null ? onGetItemSize(item) : Vector2.zero;
        go.transform.localPosition = new Vector3(0f, y, 0f);
        return y - size.y;
    }

    void Fill(GameObject go, UITreeData item)
    {
        if (onInitializeItem != null && go != null)
        {
            onInitializeItem(go, item);
        }
    }

    void Recover(UITreeData item, GameObject go)
    {
        if (go == null)
        {
            return;
        }
        if (onRecoveryInstacne != null)
        {
            onRecoveryInstacne(item, go);
        }
        else
        {
            Destroy(go);
        }
    }

    void OnRowClick(UITreeData item)
    {
        if (Array.IndexOf(mDatas, item) >= 0)
        {
            item.expand = !item.expand;
            Layout();
        }
        if (onItemClick != null)
        {
            UITree before = current;
            current = this;
            try
            {
                onItemClick(item);
            }
            finally
            {
                current = before;
            }
        }
    }
}
