using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drives a UIWrapContentEx whose rows are WrapItem views of type T. Init makes the pool of rows
/// from a prefab. Each time the list binds a row to a data position, the row's index is set and
/// Action_ShowItems is called with the new position and the one the row showed before (-1 the
/// first time); the owner answers with SetItem(position, data). selectIndex marks one position as
/// selected (-1 none) on whichever row shows it.
/// </summary>
public class WrapContentImpl<T> where T : WrapItem
{
    public Action<WrapContentImpl<T>, int, int> Action_ShowItems;

    UIWrapContentEx mWrap;
    Action<T> mOnCreate;
    readonly Dictionary<GameObject, T> mItems = new Dictionary<GameObject, T>();
    int mSelectIndex = -1;

    public int selectIndex
    {
        get { return mSelectIndex; }
        set
        {
            int old = mSelectIndex;
            mSelectIndex = value;
            if (old == value)
            {
                return;
            }
            T oldItem = GetItem(old);
            if (oldItem != null)
            {
                oldItem.SelectX(false);
            }
            T newItem = GetItem(value);
            if (newItem != null)
            {
                newItem.SelectX(true);
            }
        }
    }

    /// <summary>
    /// Makes poolCount rows from the prefab under the list (named by their place in the pool) and
    /// runs InitX and then onCreate on each (a row the list makes itself gets both when first
    /// bound). With sortByMovement the list orders its pool by the rows' place along it, else the
    /// pool keeps the order the rows were made in. A second call for the same list does nothing.
    /// </summary>
    public void Init(int poolCount, GameObject prefab, UIWrapContentEx wrap, Action<T> onCreate = null, bool sortByMovement = true)
    {
        if (wrap == null || mWrap == wrap)
        {
            return;
        }
        mWrap = wrap;
        mOnCreate = onCreate;

        for (int i = 0; prefab != null && i < poolCount; ++i)
        {
            GameObject go = NGUITools.AddChild(wrap.gameObject, prefab);
            go.name = i.ToString();
            T item = go.GetComponent<T>();
            if (item == null)
            {
                item = go.AddComponent<T>();
            }
            mItems[go] = item;
            SetUp(item);
        }

        if (sortByMovement)
        {
            wrap.SortBasedOnScrollMovement();
        }
        wrap.onInitializeItem = OnInitializeItem;
    }

    public void ResetContent(int count, bool rePos = true, bool recordBar = false)
    {
        if (mWrap != null)
        {
            mWrap.ResetContent(count, rePos, recordBar);
        }
    }

    /// <summary>
    /// The row showing the data position, or null when no row shows it now.
    /// </summary>
    public T GetItem(int index)
    {
        if (index < 0)
        {
            return null;
        }
        foreach (T item in mItems.Values)
        {
            if (item != null && item.index == index && item.gameObject.activeSelf)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Shows the data on the row bound to the position, if one is, with its selection mark.
    /// </summary>
    public void SetItem(int index, WrapVo vo)
    {
        T item = GetItem(index);
        if (item == null)
        {
            return;
        }
        item.SetItem(vo);
        if (mSelectIndex >= 0)
        {
            item.SelectX(index == mSelectIndex);
        }
    }

    void SetUp(T item)
    {
        item.InitX();
        if (mOnCreate != null)
        {
            mOnCreate(item);
        }
    }

    void OnInitializeItem(GameObject go, int realIndex, int rowIndex)
    {
        T item;
        if (!mItems.TryGetValue(go, out item) || item == null)
        {
            item = go.GetComponent<T>();
            if (item == null)
            {
                return;
            }
            mItems[go] = item;
            // A row the list made itself is set up when first met, as a pooled row is.
            SetUp(item);
        }

        int previous = item.index;
        item.index = realIndex;
        if (Action_ShowItems != null)
        {
            Action_ShowItems(this, realIndex, previous);
        }
    }
}
