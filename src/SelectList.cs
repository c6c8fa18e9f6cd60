using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A list of items of which one may be chosen. AddItem puts a row for a data (a copy of
/// itemPrefab under the grid) and OnItemRender fills it; a tap on a row chooses it and runs
/// OnItemClick. Choosing another row, by a tap or SelectedIndex, marks it (its "selected" child
/// shows) and runs OnSelectedChange.
/// </summary>
public class SelectList : MonoBehaviour
{
    public GameObject itemPrefab;
    public UIGrid grid;

    public List<EventDelegate> OnItemClick = new List<EventDelegate>();
    public List<EventDelegate> OnSelectedChange = new List<EventDelegate>();
    public event Action<GameObject, object> OnItemRender;

    readonly List<object> mDatas = new List<object>();
    readonly List<GameObject> mRows = new List<GameObject>();
    int mSelectedIndex = -1;

    /// <summary>
    /// The place of the chosen row, -1 for none.
    /// </summary>
    public int SelectedIndex
    {
        get { return mSelectedIndex; }
        set
        {
            int index = value >= 0 && value < mDatas.Count ? value : -1;
            if (index == mSelectedIndex)
            {
                return;
            }
            mSelectedIndex = index;
            ShowSelected();
            EventDelegate.Execute(OnSelectedChange);
        }
    }

    /// <summary>
    /// The data of the chosen row, null for none.
    /// </summary>
    public object SelectedData
    {
        get { return mSelectedIndex >= 0 ? mDatas[mSelectedIndex] : null; }
    }

    public void AddItem(object data)
    {
        if (itemPrefab == null)
        {
            return;
        }
        GameObject parent = grid != null ? grid.gameObject : gameObject;
        GameObject row = NGUITools.AddChild(parent, itemPrefab);
        row.SetActive(true);
        row.name = mRows.Count.ToString();
        mDatas.Add(data);
        mRows.Add(row);
        UIEventListener.Get(row).onClick = OnRowClick;
        Render(mRows.Count - 1);
        ShowSelected();
        Reposition();
    }

    /// <summary>
    /// Fills again the rows showing the data.
    /// </summary>
    public void UpdateItem(object data)
    {
        for (int i = 0; i < mDatas.Count; ++i)
        {
            if (Equals(mDatas[i], data))
            {
                Render(i);
            }
        }
    }

    /// <summary>
    /// Removes every row; nothing is chosen then.
    /// </summary>
    public void Clear()
    {
        foreach (GameObject row in mRows)
        {
            NGUITools.Destroy(row);
        }
        mRows.Clear();
        mDatas.Clear();
        SelectedIndex = -1;
        Reposition();
    }

    void Awake()
    {
        if (itemPrefab != null)
        {
            itemPrefab.SetActive(false);
        }
    }

    void OnRowClick(GameObject row)
    {
        int index = mRows.IndexOf(row);
        if (index < 0)
        {
            return;
        }
        SelectedIndex = index;
        EventDelegate.Execute(OnItemClick);
    }

    void Render(int index)
    {
        if (OnItemRender != null)
        {
            OnItemRender(mRows[index], mDatas[index]);
        }
    }

    void ShowSelected()
    {
        for (int i = 0; i < mRows.Count; ++i)
        {
            Transform mark = mRows[i].transform.Find("selected");
            if (mark != null)
            {
                mark.gameObject.SetActive(i == mSelectedIndex);
            }
        }
    }

    void Reposition()
    {
        if (grid != null)
        {
            grid.Reposition();
        }
    }
}
