using System;
using UnityEngine;

/// <summary>
/// The member tab of the guild panel: its tabs switch between the member list, the applications
/// and the guild's events (the guild panel's lists of those), and report the page chosen.
/// </summary>
public class GuildMemberPage : MonoBehaviour
{
    public static event Action<MemberPage> Action_MemberTab;

    /// <summary>
    /// The page tabs; the selected one shows its "Selected" child.
    /// </summary>
    public GameObject m_ListingTab;
    public GameObject m_ApplyTab;
    public GameObject m_EventTab;

    private MemberPage m_CurPage = MemberPage.Listing;
    private GuildPanel m_Panel;

    public MemberPage curPage
    {
        get { return m_CurPage; }
    }

    void Awake()
    {
        m_Panel = NGUITools.FindInParents<GuildPanel>(gameObject);
        UIEventListener.Get(m_ListingTab).onClick = delegate(GameObject go) { SelectPage(MemberPage.Listing); };
        UIEventListener.Get(m_ApplyTab).onClick = delegate(GameObject go) { SelectPage(MemberPage.Apply); };
        UIEventListener.Get(m_EventTab).onClick = delegate(GameObject go) { SelectPage(MemberPage.Event); };
    }

    void OnEnable()
    {
        ShowPage(m_CurPage);
    }

    void OnDisable()
    {
        if (m_Panel != null)
        {
            m_Panel.memberList.gameObject.SetActive(false);
            m_Panel.applyList.gameObject.SetActive(false);
            m_Panel.eventList.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the page and reports it, as a tap on its tab does.
    /// </summary>
    void SelectPage(MemberPage page)
    {
        ShowPage(page);
        if (Action_MemberTab != null)
        {
            Action_MemberTab(page);
        }
    }

    void ShowPage(MemberPage page)
    {
        m_CurPage = page;
        m_ListingTab.transform.Find("Selected").gameObject.SetActive(page == MemberPage.Listing);
        m_ApplyTab.transform.Find("Selected").gameObject.SetActive(page == MemberPage.Apply);
        m_EventTab.transform.Find("Selected").gameObject.SetActive(page == MemberPage.Event);
        if (m_Panel != null)
        {
            m_Panel.memberList.gameObject.SetActive(page == MemberPage.Listing);
            m_Panel.applyList.gameObject.SetActive(page == MemberPage.Apply);
            m_Panel.eventList.gameObject.SetActive(page == MemberPage.Event);
        }
    }
}
