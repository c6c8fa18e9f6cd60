using System;
using UnityEngine;

/// <summary>
/// The events page of the guild panel: the guild's history, newest first, a time and a text to a
/// row. The proxy fills each row when the list asks for it (the position, and the position the row
/// showed before or -1); reaching the bottom or the top of the list is reported with true when a
/// scroll brought it there, so that the proxy loads older events.
/// </summary>
public class GuildEventList : WrapListPage
{
    public static event Action<int, int> Action_ShowEventItem;
    public static event Action<bool> Action_EventBottom;
    public static event Action<bool> Action_EventTop;

    /// <summary>
    /// The events; each row has the labels "time" and "desc".
    /// </summary>
    public UIWrapContentEx m_EventList;

    protected override void OnInit()
    {
        m_EventList.onInitializeItem = OnEventItem;
        m_EventList.onListOnBottom = delegate(bool byScroll)
        {
            if (Action_EventBottom != null)
            {
                Action_EventBottom(byScroll);
            }
        };
        m_EventList.onListOnTop = delegate(bool byScroll)
        {
            if (Action_EventTop != null)
            {
                Action_EventTop(byScroll);
            }
        };
    }

    /// <summary>
    /// Sets how many events the list holds and asks for its rows again; rePos goes back to the
    /// top, else the list keeps its place.
    /// </summary>
    public void SetEventsSize(int count, bool rePos)
    {
        Init();
        m_EventList.ResetContent(count, rePos, !rePos);
    }

    public void SetEventItem(int index, string time, string desc)
    {
        GameObject row;
        if (!TryGetRow(index, out row))
        {
            return;
        }
        row.transform.Find("time").GetComponent<UILabel>().text = time;
        row.transform.Find("desc").GetComponent<UILabel>().text = desc;
    }

    void OnEventItem(GameObject go, int realIndex, int rowIndex)
    {
        int prevIndex = BindRow(go, realIndex);
        if (Action_ShowEventItem != null)
        {
            Action_ShowEventItem(realIndex, prevIndex);
        }
    }
}
