using System;
using UnityEngine;

/// <summary>
/// The list of gardens beside the garden: two tabs, friends (1) and idle players of the channel
/// (2), each a list of their gardens; a tap on one visits it, and the home button goes back to the
/// player's own. The garden's proxy fills the list through m_impl and learns the tab chosen from
/// Action_GardenSelect (the tab, and true when it was turned on).
/// </summary>
public class GardenListPanel : BaseDialogPanel
{
    public const int PoolCount = 8;

    public static Action<int, bool> Action_GardenSelect;

    public UIWrapContentEx m_GardenList;
    public GameObject m_GardenItemPrefab;
    public UIToggle m_FriendTab;
    public UIToggle m_FreeTimeTab;

    /// <summary>
    /// Shown while visiting: back to the player's own garden.
    /// </summary>
    public GameObject m_HomeBtn;

    public WrapContentImpl<GardenItem> m_impl = new WrapContentImpl<GardenItem>();

    /// <summary>
    /// The player's own garden is shown (not a visit).
    /// </summary>
    private bool m_AtHome = true;
    private bool m_SettingTab;
    private int m_Tab;

    public bool atHome
    {
        get { return m_AtHome; }
    }

    public int curTab
    {
        get { return m_Tab; }
    }

    protected override void Awake()
    {
        base.Awake();
        m_impl.Init(PoolCount, m_GardenItemPrefab, m_GardenList, item => item.list = this);
        EventDelegate.Add(m_FriendTab.onChange, () => TabChanged(1, m_FriendTab.value));
        EventDelegate.Add(m_FreeTimeTab.onChange, () => TabChanged(2, m_FreeTimeTab.value));
        UIEventListener.Get(m_HomeBtn).onClick = delegate(GameObject go) { GoHome(); };
        NormalGarden();
    }

    void Start()
    {
        if (m_Tab == 0)
        {
            SetTabOption(1);
            TabChanged(1, true);
        }
    }

    void TabChanged(int index, bool on)
    {
        if (m_SettingTab)
        {
            return;
        }
        if (on)
        {
            m_Tab = index;
        }
        if (Action_GardenSelect != null)
        {
            Action_GardenSelect(index, on);
        }
    }

    /// <summary>
    /// Shows the tab as chosen without reporting it.
    /// </summary>
    public void SetTabOption(int index)
    {
        m_Tab = index;
        m_SettingTab = true;
        m_FriendTab.value = index == 1;
        m_FreeTimeTab.value = index == 2;
        m_SettingTab = false;
    }

    /// <summary>
    /// Scrolls the list to the chosen garden: place is its share of the list (0 to 1), and the
    /// list moves only when the garden is beyond the first rows (turn).
    /// </summary>
    public void SetSelectPosition(float place, bool turn)
    {
        m_GardenList.barValue = turn ? place : 0f;
    }

    /// <summary>
    /// The player's own garden is shown.
    /// </summary>
    public void SetFlagTrue()
    {
        m_AtHome = true;
    }

    /// <summary>
    /// Another player's garden is shown.
    /// </summary>
    public void SetFlagFalse()
    {
        m_AtHome = false;
    }

    /// <summary>
    /// Back at home: the home button goes.
    /// </summary>
    public void NormalGarden()
    {
        m_HomeBtn.SetActive(false);
    }

    /// <summary>
    /// Visiting: the home button shows.
    /// </summary>
    public void ChangedGarden()
    {
        m_HomeBtn.SetActive(true);
    }

    /// <summary>
    /// Visits the garden of the role, tapped in the list.
    /// </summary>
    public void Visit(long roleId)
    {
        GardenProxy proxy = Singleton<GardenProxy>.instance;
        if (roleId == proxy.m_RoleId)
        {
            GoHome();
            return;
        }
        proxy.start(roleId);
        proxy.SelectGardenList(roleId);
        ChangedGarden();
        SetFlagFalse();
    }

    void GoHome()
    {
        if (m_AtHome)
        {
            return;
        }
        Singleton<GardenProxy>.instance.start(0);
        Singleton<GardenProxy>.instance.ResetGardenList();
    }
}
