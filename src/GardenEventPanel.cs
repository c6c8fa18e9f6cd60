using System;
using UnityEngine;

/// <summary>
/// The garden's event log: two tabs, the visits to and from the player's garden (1) and its
/// harvests (2), each a list, newest first. A tab asks its list of the proxy (Action_Show) and the
/// proxy fills the rows through m_imp and n_imp; the close button reports Action_Exit.
/// </summary>
public class GardenEventPanel : BaseDialogPanel
{
    public const int PoolCount = 8;

    public static Action<int> Action_Show;
    public static Action Action_Exit;

    public UIWrapContentEx interact_list;
    public UIWrapContentEx gather_list;
    public GameObject m_InteractItemPrefab;
    public GameObject m_GatherItemPrefab;
    public GameObject m_InteractTab;
    public GameObject m_GatherTab;
    public GameObject m_CloseBtn;

    public WrapContentImpl<InteractItem> m_imp = new WrapContentImpl<InteractItem>();
    public WrapContentImpl<GatherItem> n_imp = new WrapContentImpl<GatherItem>();

    private int m_Tab;

    public int curTab
    {
        get { return m_Tab; }
    }

    protected override void Awake()
    {
        base.Awake();
        m_imp.Init(PoolCount, m_InteractItemPrefab, interact_list);
        n_imp.Init(PoolCount, m_GatherItemPrefab, gather_list);
        UIEventListener.Get(m_InteractTab).onClick = delegate(GameObject go) { Show(1); };
        UIEventListener.Get(m_GatherTab).onClick = delegate(GameObject go) { Show(2); };
        UIEventListener.Get(m_CloseBtn).onClick = delegate(GameObject go)
        {
            if (Action_Exit != null)
            {
                Action_Exit();
            }
        };
        Select(1);
    }

    void Show(int tab)
    {
        Select(tab);
        if (Action_Show != null)
        {
            Action_Show(tab);
        }
    }

    /// <summary>
    /// Shows the tab's list (1 visits, 2 harvests) as chosen.
    /// </summary>
    public void Select(int tab)
    {
        m_Tab = tab;
        interact_list.gameObject.SetActive(tab == 1);
        gather_list.gameObject.SetActive(tab == 2);
        MarkTab(m_InteractTab, tab == 1);
        MarkTab(m_GatherTab, tab == 2);
    }

    static void MarkTab(GameObject tab, bool selected)
    {
        Transform mark = tab.transform.Find("Selected");
        if (mark != null)
        {
            mark.gameObject.SetActive(selected);
        }
    }
}
