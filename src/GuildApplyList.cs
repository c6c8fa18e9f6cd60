using System;
using UnityEngine;

/// <summary>
/// The applications page of the guild panel: each applicant's name, level, date of application
/// and id, with a button to let them in (or, once answered, the answer), and the buttons to
/// refresh the list, turn every applicant down and set how players may join. The proxy fills each
/// row when the list asks for it (the position, and the position the row showed before or -1).
/// </summary>
public class GuildApplyList : WrapListPage
{
    public static event Action<int> Action_PassApply;
    public static event Action Action_Refresh;
    public static event Action Action_RejectAll;
    public static event Action Action_GuildSet;
    public static event Action<int, int> Action_ShowApplyItem;
    public static event Action<int, Vector3> Action_SelectApply;

    /// <summary>
    /// The applicants; each row has the labels "name", "level", "time", "id" and "tag" and the
    /// button "pass".
    /// </summary>
    public UIWrapContentEx m_ApplyList;
    public GameObject m_RefreshButton;
    public GameObject m_RejectAllButton;
    public GameObject m_GuildSetButton;

    protected override void OnInit()
    {
        m_ApplyList.onInitializeItem = OnApplyItem;
        UIEventListener.Get(m_RefreshButton).onClick = delegate(GameObject go)
        {
            if (Action_Refresh != null)
            {
                Action_Refresh();
            }
        };
        UIEventListener.Get(m_RejectAllButton).onClick = delegate(GameObject go)
        {
            if (Action_RejectAll != null)
            {
                Action_RejectAll();
            }
        };
        UIEventListener.Get(m_GuildSetButton).onClick = delegate(GameObject go)
        {
            if (Action_GuildSet != null)
            {
                Action_GuildSet();
            }
        };
    }

    /// <summary>
    /// Sets how many applicants the list holds and asks for its rows again; rePos goes back to
    /// the top, else the list keeps its place.
    /// </summary>
    public void SetApplysSize(int count, bool rePos)
    {
        Init();
        m_ApplyList.ResetContent(count, rePos, !rePos);
    }

    /// <summary>
    /// Fills the row showing the position, if one does. An applicant already answered shows the
    /// answer (tag) instead of the button.
    /// </summary>
    public void SetApplyItem(int index, long roleId, string level, string time, string id, string tag)
    {
        GameObject row;
        if (!TryGetRow(index, out row))
        {
            return;
        }
        NGUIUtil.SetRoleName(row.transform.Find("name").GetComponent<UILabel>(), roleId);
        row.transform.Find("level").GetComponent<UILabel>().text = level;
        row.transform.Find("time").GetComponent<UILabel>().text = time;
        row.transform.Find("id").GetComponent<UILabel>().text = id;
        UILabel tagLabel = row.transform.Find("tag").GetComponent<UILabel>();
        tagLabel.text = tag;
        bool answered = !string.IsNullOrEmpty(tag);
        tagLabel.gameObject.SetActive(answered);
        row.transform.Find("pass").gameObject.SetActive(!answered);
    }

    void OnApplyItem(GameObject go, int realIndex, int rowIndex)
    {
        int prevIndex = BindRow(go, realIndex);
        if (prevIndex == -1)
        {
            UIEventListener.Get(go).onClick = delegate(GameObject row)
            {
                if (Action_SelectApply != null)
                {
                    Action_SelectApply(RowIndex(row), row.transform.position);
                }
            };
            UIEventListener.Get(go.transform.Find("pass").gameObject).onClick = delegate(GameObject button)
            {
                if (Action_PassApply != null)
                {
                    Action_PassApply(RowIndex(go));
                }
            };
        }
        if (Action_ShowApplyItem != null)
        {
            Action_ShowApplyItem(realIndex, prevIndex);
        }
    }
}
