using System;
using UnityEngine;

/// <summary>
/// The info tab of the guild panel: the guild's name, level, id, master, member count and
/// declaration, how many members are online, and a list of the online members (name, level, post
/// and total contribution) that sorts by the column title tapped. The proxy fills each row when
/// the list asks for it through Action_ShowMemberItem (the row's position, and the position it
/// showed before or -1).
/// </summary>
public class GuildInfoPage : WrapListPage
{
    public static event Action<int, int> Action_ShowMemberItem;
    public static event Action<MemberSortType, int> Action_SortTitle;
    public static event Action Action_EditDecl;
    public static event Action Action_GuildBrief;
    public static event Action Action_TraineeDetail;

    /// <summary>
    /// The sort key of each column title of the list, by the title's position.
    /// </summary>
    static readonly MemberSortType[] s_TitleSorts = new MemberSortType[]
    {
        MemberSortType.Name,
        MemberSortType.Level,
        MemberSortType.Profession,
        MemberSortType.History,
    };

    public UILabel m_NameLabel;
    public UILabel m_LevelLabel;
    public UILabel m_IdLabel;
    public UILabel m_MasterLabel;
    public UILabel m_MemberLabel;
    public UILabel m_ContainLabel;
    public UILabel m_DeclarationLabel;
    public UILabel m_OnlineLabel;
    public GameObject m_EditDeclButton;
    public GameObject m_BriefButton;
    public GameObject m_TraineeButton;

    /// <summary>
    /// The online members; each row has the labels "name", "level", "post" and "wealth".
    /// </summary>
    public UIWrapContentEx m_MemberList;

    /// <summary>
    /// The column titles, in the order of s_TitleSorts; the arrow marks the sorting one.
    /// </summary>
    public GameObject m_NameTitle;
    public GameObject m_LevelTitle;
    public GameObject m_PostTitle;
    public GameObject m_WealthTitle;
    public UISprite m_SortArrow;

    protected override void OnInit()
    {
        m_MemberList.onInitializeItem = OnMemberItem;
        UIEventListener.Get(m_EditDeclButton).onClick = delegate(GameObject go)
        {
            if (Action_EditDecl != null)
            {
                Action_EditDecl();
            }
        };
        UIEventListener.Get(m_BriefButton).onClick = delegate(GameObject go)
        {
            if (Action_GuildBrief != null)
            {
                Action_GuildBrief();
            }
        };
        UIEventListener.Get(m_TraineeButton).onClick = delegate(GameObject go)
        {
            if (Action_TraineeDetail != null)
            {
                Action_TraineeDetail();
            }
        };
        GameObject[] titles = Titles();
        for (int i = 0; i < titles.Length; i++)
        {
            int index = i;
            UIEventListener.Get(titles[i]).onClick = delegate(GameObject go)
            {
                if (Action_SortTitle != null)
                {
                    Action_SortTitle(s_TitleSorts[index], index);
                }
            };
        }
        Utility.Hide(m_SortArrow.gameObject);
    }

    GameObject[] Titles()
    {
        return new GameObject[] { m_NameTitle, m_LevelTitle, m_PostTitle, m_WealthTitle };
    }

    public void SetOnlineCount(string count)
    {
        m_OnlineLabel.text = count;
    }

    public void SetInfoContent(string name, string level, string id, long masterId, string members, string contain, string declaration)
    {
        m_NameLabel.text = name;
        m_LevelLabel.text = level;
        m_IdLabel.text = id;
        NGUIUtil.SetRoleName(m_MasterLabel, masterId);
        m_MemberLabel.text = members;
        m_ContainLabel.text = contain;
        m_DeclarationLabel.text = declaration;
    }

    /// <summary>
    /// Sets how many online members the list holds and asks for its rows again.
    /// </summary>
    public void RefreshMembers(int count)
    {
        Init();
        m_MemberList.ResetContent(count, false, true);
    }

    /// <summary>
    /// Fills the row showing the position, if one does, in the colour given.
    /// </summary>
    public void SetMemberItem(int index, long roleId, string level, string post, string wealth, Color color)
    {
        GameObject row;
        if (!TryGetRow(index, out row))
        {
            return;
        }
        UILabel name = row.transform.Find("name").GetComponent<UILabel>();
        NGUIUtil.SetRoleName(name, roleId);
        SetLabel(row, "level", level, color);
        SetLabel(row, "post", post, color);
        SetLabel(row, "wealth", wealth, color);
        name.color = color;
    }

    /// <summary>
    /// Puts the arrow on the sorting column title: up for ascending, down for descending.
    /// </summary>
    public void SetSortTagSnap(MemberSortType sortType, int index, bool ascending)
    {
        GameObject[] titles = Titles();
        if (index < 0 || index >= titles.Length)
        {
            Utility.Hide(m_SortArrow.gameObject);
            return;
        }
        Utility.Show(m_SortArrow.gameObject, true);
        m_SortArrow.transform.position = titles[index].transform.position;
        m_SortArrow.spriteName = ascending ? "up" : "down";
    }

    void OnMemberItem(GameObject go, int realIndex, int rowIndex)
    {
        int prevIndex = BindRow(go, realIndex);
        if (Action_ShowMemberItem != null)
        {
            Action_ShowMemberItem(realIndex, prevIndex);
        }
    }

    static void SetLabel(GameObject row, string path, string text, Color color)
    {
        UILabel label = row.transform.Find(path).GetComponent<UILabel>();
        label.text = text;
        label.color = color;
    }
}
