using UnityEngine;

/// <summary>
/// The wedding event's window: three tabs, each showing its page — the treasure hunt (lottery:
/// refreshes and discounted bundles), the daily wish (milestones of wishes) and the love exchange
/// (materials for rewards). RefreshPanel shows MarryActProxy's state on the page shown; a page
/// coming into view is refreshed then.
/// </summary>
public class MarryActPanel : BaseDialogPanel
{
    public enum Page
    {
        Lottery = 0,
        Wish = 1,
        Love = 2,
    }

    public MarryTreasureHunt m_TreasureHunt;
    public MarryWelfare m_Welfare;
    public WeddingGifts m_Gifts;

    /// <summary>
    /// The tab buttons, in page order; the selected one shows its "Selected" child.
    /// </summary>
    public GameObject m_LotteryTab;
    public GameObject m_WishTab;
    public GameObject m_LoveTab;
    public GameObject m_CloseButton;

    private Page m_Page = Page.Lottery;

    public Page curPage
    {
        get { return m_Page; }
    }

    protected override void Awake()
    {
        base.Awake();
        UIEventListener.Get(m_LotteryTab).onClick = delegate(GameObject go) { ShowPage(Page.Lottery); };
        UIEventListener.Get(m_WishTab).onClick = delegate(GameObject go) { ShowPage(Page.Wish); };
        UIEventListener.Get(m_LoveTab).onClick = delegate(GameObject go) { ShowPage(Page.Love); };
        if (m_CloseButton != null)
        {
            UIEventListener.Get(m_CloseButton).onClick = delegate(GameObject go) { Close(); };
        }
        ShowPage(Page.Lottery, false);
    }

    /// <summary>
    /// Shows the event's state on the page shown.
    /// </summary>
    public void RefreshPanel()
    {
        switch (m_Page)
        {
            case Page.Lottery:
                if (m_TreasureHunt != null)
                {
                    m_TreasureHunt.RefreshPanel();
                }
                break;
            case Page.Wish:
                if (m_Welfare != null)
                {
                    m_Welfare.RefreshPanel();
                }
                break;
            case Page.Love:
                if (m_Gifts != null)
                {
                    m_Gifts.RefreshPanel();
                }
                break;
        }
    }

    public void ShowPage(Page page)
    {
        ShowPage(page, true);
    }

    void ShowPage(Page page, bool refresh)
    {
        m_Page = page;
        ShowPart(m_TreasureHunt, m_LotteryTab, page == Page.Lottery);
        ShowPart(m_Welfare, m_WishTab, page == Page.Wish);
        ShowPart(m_Gifts, m_LoveTab, page == Page.Love);
        if (refresh)
        {
            RefreshPanel();
        }
    }

    static void ShowPart(Component pagePanel, GameObject tab, bool shown)
    {
        if (pagePanel != null)
        {
            if (shown)
            {
                Utility.Show(pagePanel.gameObject, true);
            }
            else
            {
                Utility.Hide(pagePanel.gameObject);
            }
        }
        if (tab != null)
        {
            Transform selected = tab.transform.Find("Selected");
            if (selected != null)
            {
                selected.gameObject.SetActive(shown);
            }
        }
    }
}
