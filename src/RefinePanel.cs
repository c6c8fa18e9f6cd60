using System;
using UnityEngine;

/// <summary>
/// Refines a bag item, on two pages: level up and rank up. Choosing a page, by its tab or by
/// SetRefineToggle, shows it and reports it through Action_RefinePage, which fills it.
/// </summary>
public class RefinePanel : BaseDialogPanel
{
    public static Action Action_Exit;
    public static Action<RefinePage> Action_RefinePage;

    public LevelUpItemPage levelUpPage;
    public RankUpItemPage rankUpPage;
    public UIToggle m_LevelUpToggle;
    public UIToggle m_RankUpToggle;
    public GameObject m_Exit;

    private RefinePage m_Page;
    private bool m_PageShown;

    protected override void Awake()
    {
        base.Awake();
        EventDelegate.Add(m_LevelUpToggle.onChange, delegate()
        {
            if (UIToggle.current.value)
            {
                ShowPage(RefinePage.LevelUp, false);
            }
        });
        EventDelegate.Add(m_RankUpToggle.onChange, delegate()
        {
            if (UIToggle.current.value)
            {
                ShowPage(RefinePage.RankUp, false);
            }
        });
        UIEventListener.Get(m_Exit).onClick = delegate(GameObject go)
        {
            if (Action_Exit != null)
            {
                Action_Exit();
            }
        };
    }

    /// <summary>
    /// Shows the page, and reports it even when it is shown already.
    /// </summary>
    public void SetRefineToggle(RefinePage page)
    {
        ShowPage(page, true);
    }

    void ShowPage(RefinePage page, bool force)
    {
        if (!force && m_PageShown && m_Page == page)
        {
            return;
        }
        m_Page = page;
        m_PageShown = true;
        m_LevelUpToggle.value = page == RefinePage.LevelUp;
        m_RankUpToggle.value = page == RefinePage.RankUp;
        levelUpPage.gameObject.SetActive(page == RefinePage.LevelUp);
        rankUpPage.gameObject.SetActive(page == RefinePage.RankUp);
        if (Action_RefinePage != null)
        {
            Action_RefinePage(page);
        }
    }
}
