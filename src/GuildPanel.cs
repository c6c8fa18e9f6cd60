using System;
using UnityEngine;

/// <summary>
/// The guild window: the tabs on its right (info, members, management, facilities, in that order)
/// each show their page, and the title and medal of the guild sit on top. The guild's proxy fills
/// the pages and lists through the fields below.
/// </summary>
public class GuildPanel : BaseDialogPanel
{
    public static event Action Action_Exit;
    public static event Action<GuildTab> Action_Tab;

    public GuildInfoPage infoPage;
    public GuildMemberPage memberPage;
    public GuildManagePage managepage;
    public GuildFacilityPage facilitypage;

    /// <summary>
    /// The member tab's lists: the members, the applications and the guild's events.
    /// </summary>
    public GuildMemberList memberList;
    public GuildApplyList applyList;
    public GuildEventList eventList;

    /// <summary>
    /// The management tab's list of posts and their powers.
    /// </summary>
    public GuildPostList postList;

    /// <summary>
    /// The tab buttons on the right; the selected one shows its "Selected" child.
    /// </summary>
    public GameObject m_InfoTab;
    public GameObject m_MemberTab;
    public GameObject m_ManageTab;
    public GameObject m_FacilityTab;
    public GameObject m_CloseButton;
    public UILabel m_TitleLabel;
    public UITexture m_MedalTexture;

    private GuildTab m_Tab = GuildTab.None;

    protected override void Awake()
    {
        base.Awake();
        UIEventListener.Get(m_CloseButton).onClick = delegate(GameObject go)
        {
            if (Action_Exit != null)
            {
                Action_Exit();
            }
        };
        UIEventListener.Get(m_InfoTab).onClick = delegate(GameObject go) { SelectTab(GuildTab.Info); };
        UIEventListener.Get(m_MemberTab).onClick = delegate(GameObject go) { SelectTab(GuildTab.Member); };
        UIEventListener.Get(m_ManageTab).onClick = delegate(GameObject go) { SelectTab(GuildTab.Manage); };
        UIEventListener.Get(m_FacilityTab).onClick = delegate(GameObject go) { SelectTab(GuildTab.Facility); };
        ShowTab(GuildTab.None);
    }

    void Start()
    {
        // A panel opened again goes back to the tab the guild was left on; a first opening is
        // given its tab by the proxy.
        if (m_Tab == GuildTab.None)
        {
            GuildTab tab = Singleton<GuildProxy>.instance.GetCurTab();
            if (tab != GuildTab.None)
            {
                SetRightToggle(tab);
            }
        }
    }

    /// <summary>
    /// Selects the tab as a tap on its button does: its page shows and Action_Tab reports it.
    /// </summary>
    public void SetRightToggle(GuildTab tab)
    {
        SelectTab(tab);
    }

    public void SetTTL(string title)
    {
        m_TitleLabel.text = title;
    }

    /// <summary>
    /// Shows the guild's medal; 0 is no medal.
    /// </summary>
    public void SetGuildMedal(int medalId)
    {
        if (medalId == 0)
        {
            Utility.Hide(m_MedalTexture.gameObject);
            return;
        }
        Utility.Show(m_MedalTexture.gameObject, true);
        NGUIUtil.SetUITexturePath(m_MedalTexture, "Icon/guild/" + medalId);
    }

    /// <summary>
    /// Selects the post at the index of the post list, as a tap on it does.
    /// </summary>
    public void SetClickedPostItem(int index)
    {
        if (postList != null)
        {
            postList.SelectPostItem(index);
        }
    }

    /// <summary>
    /// Shows the tab's page and reports the tab; the tab already shown is not reported again.
    /// </summary>
    void SelectTab(GuildTab tab)
    {
        if (tab == GuildTab.None || tab == m_Tab)
        {
            return;
        }
        ShowTab(tab);
        if (Action_Tab != null)
        {
            Action_Tab(tab);
        }
    }

    void ShowTab(GuildTab tab)
    {
        m_Tab = tab;
        MarkTab(m_InfoTab, tab == GuildTab.Info);
        MarkTab(m_MemberTab, tab == GuildTab.Member);
        MarkTab(m_ManageTab, tab == GuildTab.Manage);
        MarkTab(m_FacilityTab, tab == GuildTab.Facility);
        infoPage.gameObject.SetActive(tab == GuildTab.Info);
        memberPage.gameObject.SetActive(tab == GuildTab.Member);
        managepage.gameObject.SetActive(tab == GuildTab.Manage);
        facilitypage.gameObject.SetActive(tab == GuildTab.Facility);
        postList.gameObject.SetActive(tab == GuildTab.Manage);
        // The member lists follow the member tab's own page.
        memberList.gameObject.SetActive(tab == GuildTab.Member && memberPage.curPage == MemberPage.Listing);
        applyList.gameObject.SetActive(tab == GuildTab.Member && memberPage.curPage == MemberPage.Apply);
        eventList.gameObject.SetActive(tab == GuildTab.Member && memberPage.curPage == MemberPage.Event);
    }

    static void MarkTab(GameObject button, bool selected)
    {
        button.transform.Find("Selected").gameObject.SetActive(selected);
    }
}
