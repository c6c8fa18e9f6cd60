using System;
using UnityEngine;

/// <summary>
/// The user agreement, a page at a time, with the page number, buttons to turn the page and to
/// agree or refuse.
/// </summary>
public class UserRulePanel : CommonRulePanel
{
    /// <summary>
    /// The player agreed (true) or refused.
    /// </summary>
    public static Action<bool> Action_Agree;

    /// <summary>
    /// A page turn: -1 back, 1 on.
    /// </summary>
    public static Action<int> Action_PageClick;

    public UILabel m_Page;
    public GameObject m_PrevPage;
    public GameObject m_NextPage;
    public GameObject m_Agree;
    public GameObject m_Refuse;

    protected override void Awake()
    {
        base.Awake();
        UIEventListener.Get(m_PrevPage).onClick = delegate(GameObject go)
        {
            TurnPage(-1);
        };
        UIEventListener.Get(m_NextPage).onClick = delegate(GameObject go)
        {
            TurnPage(1);
        };
        UIEventListener.Get(m_Agree).onClick = delegate(GameObject go)
        {
            Agree(true);
        };
        UIEventListener.Get(m_Refuse).onClick = delegate(GameObject go)
        {
            Agree(false);
        };
    }

    static void TurnPage(int dir)
    {
        if (Action_PageClick != null)
        {
            Action_PageClick(dir);
        }
    }

    static void Agree(bool agree)
    {
        if (Action_Agree != null)
        {
            Action_Agree(agree);
        }
    }

    public void ClearScrollView()
    {
        ResetView();
    }

    public void SetScrollViewLabel(string desc, int spaceY, Color color, int fontSize, UIWidget.Pivot align)
    {
        AddLabel(desc, spaceY, color, fontSize, align);
        EndScrollView();
    }

    /// <summary>
    /// The page number, as "3/5".
    /// </summary>
    public void SetPage(string page)
    {
        m_Page.text = page;
    }
}
