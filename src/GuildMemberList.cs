using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The member page of the guild panel: every member with name, level, post, this week's, current
/// and total contribution, time in the guild and last time online, sorted by the column title
/// tapped; and the buttons to leave (or, for the master, disband) the guild, go to the guild lobby,
/// read the guild's help and send a message to all members. The proxy fills each row when the list
/// asks for it through Action_ShowMemberItem. Tapping another member's row opens the member menu
/// and reports the row through Action_SelectMember, for the proxy to fill the menu.
/// </summary>
public class GuildMemberList : WrapListPage
{
    public static event Action Action_Leave;
    public static event Action Action_Disband;
    public static event Action Action_Lobby;
    public static event Action Action_PanelDesc;
    public static event Action Action_GroupMsg;
    public static event Action<int, int> Action_ShowMemberItem;
    public static event Action<int, Vector3> Action_SelectMember;
    public static event Action<MemberSortType> Action_SortTitle;

    public GameObject m_LeaveButton;
    public GameObject m_DisbandButton;
    public GameObject m_LobbyButton;
    public GameObject m_DescButton;
    public GameObject m_GroupMsgButton;

    /// <summary>
    /// The members; each row has the labels "name", "level", "post", "week", "now", "history",
    /// "login" and "logoff".
    /// </summary>
    public UIWrapContentEx m_MemberList;

    /// <summary>
    /// The column titles, one for each MemberSortType; the arrow marks the sorting one.
    /// </summary>
    public GameObject m_NameTitle;
    public GameObject m_LevelTitle;
    public GameObject m_PostTitle;
    public GameObject m_WeekTitle;
    public GameObject m_NowTitle;
    public GameObject m_HistoryTitle;
    public GameObject m_TimeTitle;
    public GameObject m_OffLineTitle;
    public UISprite m_SortArrow;

    /// <summary>
    /// The role each shown position holds, so that a tap on the player's own row opens no menu.
    /// </summary>
    private Dictionary<int, long> m_RoleIds = new Dictionary<int, long>();

    protected override void OnInit()
    {
        m_MemberList.onInitializeItem = OnMemberItem;
        UIEventListener.Get(m_LeaveButton).onClick = delegate(GameObject go)
        {
            if (Action_Leave != null)
            {
                Action_Leave();
            }
        };
        UIEventListener.Get(m_DisbandButton).onClick = delegate(GameObject go)
        {
            if (Action_Disband != null)
            {
                Action_Disband();
            }
        };
        UIEventListener.Get(m_LobbyButton).onClick = delegate(GameObject go)
        {
            if (Action_Lobby != null)
            {
                Action_Lobby();
            }
        };
        UIEventListener.Get(m_DescButton).onClick = delegate(GameObject go)
        {
            if (Action_PanelDesc != null)
            {
                Action_PanelDesc();
            }
        };
        UIEventListener.Get(m_GroupMsgButton).onClick = delegate(GameObject go)
        {
            if (Action_GroupMsg != null)
            {
                Action_GroupMsg();
            }
        };
        foreach (MemberSortType sortType in Enum.GetValues(typeof(MemberSortType)))
        {
            MemberSortType type = sortType;
            UIEventListener.Get(GetTitle(type)).onClick = delegate(GameObject go)
            {
                if (Action_SortTitle != null)
                {
                    Action_SortTitle(type);
                }
            };
        }
        Utility.Hide(m_SortArrow.gameObject);
    }

    void OnEnable()
    {
        ShowButtons();
    }

    GameObject GetTitle(MemberSortType sortType)
    {
        switch (sortType)
        {
            case MemberSortType.Name:
                return m_NameTitle;
            case MemberSortType.Level:
                return m_LevelTitle;
            case MemberSortType.Profession:
                return m_PostTitle;
            case MemberSortType.Week:
                return m_WeekTitle;
            case MemberSortType.Now:
                return m_NowTitle;
            case MemberSortType.History:
                return m_HistoryTitle;
            case MemberSortType.Time:
                return m_TimeTitle;
            default:
                return m_OffLineTitle;
        }
    }

    /// <summary>
    /// Sets how many members the list holds and asks for its rows again.
    /// </summary>
    public void ResetMembers(int count)
    {
        Init();
        m_RoleIds.Clear();
        ShowButtons();
        m_MemberList.ResetContent(count, false, true);
    }

    /// <summary>
    /// Fills the row showing the position, if one does, in the colour given. roleId 0 leaves the
    /// name empty.
    /// </summary>
    public void SetMemberItem(int index, long roleId, string level, string post, string week, string now, string history, string login, string logoff, Color color)
    {
        GameObject row;
        if (!TryGetRow(index, out row))
        {
            return;
        }
        m_RoleIds[index] = roleId;
        UILabel name = row.transform.Find("name").GetComponent<UILabel>();
        if (roleId == 0)
        {
            NGUIUtil.CancleLoading(name.gameObject);
            name.text = string.Empty;
        }
        else
        {
            NGUIUtil.SetRoleName(name, roleId);
        }
        name.color = color;
        SetLabel(row, "level", level, color);
        SetLabel(row, "post", post, color);
        SetLabel(row, "week", week, color);
        SetLabel(row, "now", now, color);
        SetLabel(row, "history", history, color);
        SetLabel(row, "login", login, color);
        SetLabel(row, "logoff", logoff, color);
    }

    /// <summary>
    /// Puts the arrow on the sorting column title: up for ascending, down for descending.
    /// </summary>
    public void SetSortTagSnap(MemberSortType sortType, bool ascending)
    {
        Utility.Show(m_SortArrow.gameObject, true);
        m_SortArrow.transform.position = GetTitle(sortType).transform.position;
        m_SortArrow.spriteName = ascending ? "up" : "down";
    }

    /// <summary>
    /// Only the master may disband the guild; everyone else may leave it.
    /// </summary>
    void ShowButtons()
    {
        SDO.GuildMemberInfo me = Singleton<GuildProxy>.instance.m_MemberInfo;
        bool master = me != null && me.postIndex == SDO.GuildPostType.EGPT_GuildLord;
        m_DisbandButton.SetActive(master);
        m_LeaveButton.SetActive(!master);
    }

    void OnMemberItem(GameObject go, int realIndex, int rowIndex)
    {
        int prevIndex = BindRow(go, realIndex);
        if (prevIndex == -1)
        {
            UIEventListener.Get(go).onClick = OnClickMember;
        }
        m_RoleIds.Remove(realIndex);
        if (Action_ShowMemberItem != null)
        {
            Action_ShowMemberItem(realIndex, prevIndex);
        }
    }

    /// <summary>
    /// Opens the member menu at the row and then reports the row, so that the proxy finds the menu
    /// open to fill it. The player's own row opens nothing.
    /// </summary>
    void OnClickMember(GameObject row)
    {
        int index;
        if (!TryGetIndex(row, out index))
        {
            return;
        }
        long roleId;
        if (m_RoleIds.TryGetValue(index, out roleId) && SingletonMonoBehaviour<RoleManager>.instance.IsMe(roleId))
        {
            return;
        }
        Vector3 pos = row.transform.position;
        SingletonBehaviour<UIManager>.instance.AddPanelStartAsync(UIPath.MemberMenu, delegate(GameObject go)
        {
            if (Action_SelectMember != null)
            {
                Action_SelectMember(index, pos);
            }
        });
    }

    static void SetLabel(GameObject row, string path, string text, Color color)
    {
        UILabel label = row.transform.Find(path).GetComponent<UILabel>();
        label.text = text;
        label.color = color;
    }
}
