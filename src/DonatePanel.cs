using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The guild's donation window: the items the player may give, each with how many they own and how
/// many they give (stepped by the add and delete buttons, held to repeat, or typed after a tap on
/// the count), the contribution the gift brings, and today's contribution against the daily limit.
/// For a guild task it lists the items the task asks for, with the task's text and the number of
/// items it needs instead of the daily limit. The proxy fills each row when the list asks for it.
/// </summary>
public class DonatePanel : BaseDialogPanel
{
    public static event Action Action_Exit;
    /// <summary>
    /// The gift is confirmed; true for a task's donation.
    /// </summary>
    public static event Action<bool> Action_Conform;
    /// <summary>
    /// A row's count stepped by the amount; false stops a held button.
    /// </summary>
    public static event Func<int, int, bool> Action_NumberChanged;
    /// <summary>
    /// A row's count is to be typed: the row, and where its count sits in the panel.
    /// </summary>
    public static event Action<int, Vector3> Action_BegingInput;
    public static event Action<int, int> Action_ShowDonateItem;

    public GameObject m_Exit;
    public GameObject m_Conform;

    /// <summary>
    /// The items; each row has the label "name", the texture "icon", the label "count" (owned),
    /// the buttons "add" and "delete", and "inputbk" holding the label "count" (given).
    /// </summary>
    public UIWrapContentEx m_DonateList;
    public GameObject m_Empty;

    /// <summary>
    /// The contribution the gift brings, or for a task the items chosen against those it needs.
    /// </summary>
    public UILabel m_Cur;
    public UIProgressBar m_Bar;
    public UILabel m_BarLabel;
    public UILabel m_Desc;

    private bool m_Inited;
    private int m_TaskCount = -1;
    private Dictionary<GameObject, int> m_RowIndexes = new Dictionary<GameObject, int>();
    private Dictionary<int, GameObject> m_IndexRows = new Dictionary<int, GameObject>();

    protected override void Awake()
    {
        base.Awake();
        Init();
    }

    void Init()
    {
        if (m_Inited)
        {
            return;
        }
        m_Inited = true;
        m_DonateList.onInitializeItem = OnDonateItem;
        UIEventListener.Get(m_Exit).onClick = delegate(GameObject go)
        {
            if (Action_Exit != null)
            {
                Action_Exit();
            }
        };
        UIEventListener.Get(m_Conform).onClick = delegate(GameObject go)
        {
            if (Action_Conform != null)
            {
                Action_Conform(m_TaskCount >= 0);
            }
        };
    }

    /// <summary>
    /// Lists count items. taskCount is the number of items a guild task needs, or -1 for a plain
    /// donation; desc is the task's text.
    /// </summary>
    public void RefreshDonates(int count, int taskCount, string desc)
    {
        Init();
        m_TaskCount = taskCount;
        bool task = taskCount >= 0;
        m_Desc.text = desc;
        m_Desc.gameObject.SetActive(task);
        m_Bar.gameObject.SetActive(!task);
        m_Empty.SetActive(count == 0);
        m_DonateList.ResetContent(count, true, false);
        SetCur(0);
    }

    public void SetCur(int cur)
    {
        m_Cur.text = m_TaskCount >= 0 ? cur + "/" + m_TaskCount : cur.ToString();
    }

    /// <summary>
    /// Today's contribution against the daily limit.
    /// </summary>
    public void SetBar(int today, int limit)
    {
        m_Bar.value = limit > 0 ? Mathf.Clamp01(today / (float)limit) : 0f;
        m_BarLabel.text = today + "/" + limit;
    }

    public void SetDonateItem(int index, string name, string icon, string totalCount, string donateCount)
    {
        GameObject row;
        if (!m_IndexRows.TryGetValue(index, out row))
        {
            return;
        }
        row.transform.Find("name").GetComponent<UILabel>().text = name;
        NGUIUtil.SetUITexturePath(row.transform.Find("icon").GetComponent<UITexture>(), icon);
        row.transform.Find("count").GetComponent<UILabel>().text = totalCount;
        row.transform.Find("inputbk/count").GetComponent<UILabel>().text = donateCount;
    }

    void InitDonateItem(GameObject go)
    {
        RepeatButton.Get(go.transform.Find("add").gameObject).onRepeat = delegate(GameObject button)
        {
            return Action_NumberChanged != null && Action_NumberChanged(m_RowIndexes[go], 1);
        };
        RepeatButton.Get(go.transform.Find("delete").gameObject).onRepeat = delegate(GameObject button)
        {
            return Action_NumberChanged != null && Action_NumberChanged(m_RowIndexes[go], -1);
        };
        UIEventListener.Get(go.transform.Find("inputbk").gameObject).onClick = delegate(GameObject input)
        {
            if (Action_BegingInput != null)
            {
                Vector3 localPos = transform.InverseTransformPoint(input.transform.position);
                Action_BegingInput(m_RowIndexes[go], localPos);
            }
        };
    }

    void OnDonateItem(GameObject go, int realIndex, int rowIndex)
    {
        int prevIndex;
        GameObject prevRow;
        if (!m_RowIndexes.TryGetValue(go, out prevIndex))
        {
            prevIndex = -1;
            InitDonateItem(go);
        }
        else if (m_IndexRows.TryGetValue(prevIndex, out prevRow) && prevRow == go)
        {
            m_IndexRows.Remove(prevIndex);
        }
        m_RowIndexes[go] = realIndex;
        m_IndexRows[realIndex] = go;
        if (Action_ShowDonateItem != null)
        {
            Action_ShowDonateItem(realIndex, prevIndex);
        }
    }
}
