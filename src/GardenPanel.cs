using System;
using UnityEngine;

/// <summary>
/// The garden: its flowerpots (m_Pots, by pot id), the operation popup over a tapped pot (water,
/// harvest, uproot, speed up, with the time to ripen and to the next watering), the seed picker
/// over an empty pot (a page of seeds at a time), the seed list that sows everywhere, and the
/// one-key water and harvest buttons. Visiting another player's garden hides what only the owner
/// may do. The garden's proxy fills it and gets the taps through the static Action_* callbacks.
/// </summary>
public class GardenPanel : BaseDialogPanel
{
    /// <summary>
    /// Seeds on one page of the seed picker.
    /// </summary>
    public static int ms_SeedPageCount = 4;

    public static Action Action_Water;
    public static Action Action_Gather;
    public static Action Action_Out;
    public static Action Action_SpeedUp;
    public static Action Action_RuleInfo;
    public static Action Action_ClearAll;
    public static Action Action_SeedAll;
    public static Action Action_WaterAll;
    public static Action Action_ReapAll;
    public static Action Action_ExitOpRoot;
    public static Action Action_ShowBag;
    public static Action Action_Page;
    public static Action Action_Exit;
    public static Action Action_ClearGarden;
    public static Action<RelationVO> Action_GardenUpdateFriend;

    public UILabel m_NameLabel;
    public PotItem[] m_Pots;

    /// <summary>
    /// The operation popup over a planted pot.
    /// </summary>
    public GameObject m_OpRoot;
    public GameObject m_WaterBtn;
    public GameObject m_GatherBtn;
    public GameObject m_OutBtn;
    public GameObject m_SpeedBtn;
    public UILabel m_ReapTimeLabel;
    public UILabel m_WaterTimeLabel;
    public UILabel m_SpeedCountLabel;

    /// <summary>
    /// The confirmation of a speed-up, opened from the speed button.
    /// </summary>
    public GameObject m_SpeedUpRoot;
    public GameObject m_SpeedUpOkBtn;

    /// <summary>
    /// The seed picker over an empty pot.
    /// </summary>
    public GameObject m_SeedRoot;
    public SeedItem[] m_SeedSlots;
    public UILabel m_PageLabel;
    public GameObject m_PageBtn;

    public GardenSeedPanel m_SeedPanel;

    /// <summary>
    /// Taps outside the popups close them.
    /// </summary>
    public GameObject m_Mask;

    public GameObject m_RuleBtn;
    public GameObject m_ClearAllBtn;
    public GameObject m_SeedAllBtn;
    public GameObject m_WaterAllBtn;
    public GameObject m_ReapAllBtn;
    public GameObject m_BagBtn;
    public GameObject m_EventBtn;
    public GameObject m_CloseBtn;

    /// <summary>
    /// Shown while visiting another player's garden.
    /// </summary>
    public GameObject m_VisitTip;

    private bool m_Visiting;

    public bool visiting
    {
        get { return m_Visiting; }
    }

    protected override void Awake()
    {
        base.Awake();
        for (int i = 0; i < m_Pots.Length; i++)
        {
            m_Pots[i].id = (uint)i;
        }
        Bind(m_WaterBtn, () => Call(Action_Water));
        Bind(m_GatherBtn, () => Call(Action_Gather));
        Bind(m_OutBtn, () =>
        {
            HideOpRoot();
            Call(Action_Out);
        });
        Bind(m_SpeedBtn, () => ShowSpeedUpRoot(true));
        Bind(m_SpeedUpOkBtn, () => Call(Action_SpeedUp));
        Bind(m_PageBtn, () => Call(Action_Page));
        Bind(m_Mask, CloseOperatePot);
        Bind(m_RuleBtn, () => Call(Action_RuleInfo));
        Bind(m_ClearAllBtn, () =>
        {
            Singleton<MessageBoxManager>.instance.ShowConfirmBox(Singleton<StringTableReader>.instance.GetItem("clear_all_choice"), result =>
            {
                if (result == MessageBoxManager.Result.OK)
                {
                    Call(Action_ClearAll);
                }
            }, true);
        });
        Bind(m_SeedAllBtn, () => Call(Action_SeedAll));
        Bind(m_WaterAllBtn, () => Call(Action_WaterAll));
        Bind(m_ReapAllBtn, () => Call(Action_ReapAll));
        Bind(m_BagBtn, () => Call(Action_ShowBag));
        Bind(m_EventBtn, () => Singleton<GardenEventProxy>.instance.start());
        Bind(m_CloseBtn, () =>
        {
            CloseOperatePot();
            Call(Action_Exit);
            Call(Action_ClearGarden);
            Close();
        });

        FriendManager friends = SingletonMonoBehaviour<FriendManager>.instance;
        observer.Add<RelationVO>(friends.OnAddRelationAction, UpdateFriend);
        observer.Add<RelationVO>(friends.OnRemoveRelationAction, UpdateFriend);

        if (m_SeedPanel != null)
        {
            m_SeedPanel.Init();
        }
        HideOpRoot();
        ShowSeedRoot(false, Vector3.zero);
        ShowSeedListPanel(false);
    }

    static void Bind(GameObject button, Action action)
    {
        if (button != null)
        {
            UIEventListener.Get(button).onClick = delegate(GameObject go) { action(); };
        }
    }

    static void Call(Action action)
    {
        if (action != null)
        {
            action();
        }
    }

    void UpdateFriend(RelationVO friend)
    {
        if (Action_GardenUpdateFriend != null)
        {
            Action_GardenUpdateFriend(friend);
        }
    }

    PotItem GetPot(int potId)
    {
        if (potId < 0 || potId >= m_Pots.Length)
        {
            return null;
        }
        return m_Pots[potId];
    }

    #region 花园
    public void SetGardenName(long hostId)
    {
        NGUIUtil.SetRoleName(m_NameLabel, hostId);
    }

    /// <summary>
    /// Visiting another player's garden (true) or back in the player's own: the owner's buttons
    /// show only at home.
    /// </summary>
    public void GardenChange(bool visiting)
    {
        m_Visiting = visiting;
        CloseOperatePot();
        ShowSeedListPanel(false);
        m_ClearAllBtn.SetActive(!visiting);
        m_SeedAllBtn.SetActive(!visiting);
        m_BagBtn.SetActive(!visiting);
        m_VisitTip.SetActive(visiting);
    }

    /// <summary>
    /// The first potCount pots are the garden's; at home the next one offers to be bought and the
    /// rest are locked, while a visitor sees only the garden's pots.
    /// </summary>
    public void ShowUnPlanted(int potCount)
    {
        for (int i = 0; i < m_Pots.Length; i++)
        {
            if (i < potCount)
            {
                if (m_Pots[i].state != PotItem.State.Owned)
                {
                    m_Pots[i].SetState(PotItem.State.Owned);
                }
                m_Pots[i].gameObject.SetActive(true);
            }
            else
            {
                m_Pots[i].SetState(i == potCount ? PotItem.State.ToBuy : PotItem.State.Locked);
                m_Pots[i].gameObject.SetActive(!m_Visiting);
            }
        }
    }

    public void SetFlower(int potId, PotItemVo vo)
    {
        PotItem pot = GetPot(potId);
        if (pot != null)
        {
            pot.SetItem(vo);
        }
    }

    /// <summary>
    /// The pot shows empty (its plant uprooted).
    /// </summary>
    public void ClearShow(int potId)
    {
        PotItem pot = GetPot(potId);
        if (pot != null)
        {
            PotItemVo vo = new PotItemVo();
            vo.pot = pot.vo != null ? pot.vo.pot : string.Empty;
            pot.SetItem(vo);
        }
        CloseOperatePot();
    }

    public void SeedShow(int potId, uint seedId)
    {
        PotItem pot = GetPot(potId);
        if (pot != null)
        {
            pot.ShowSeed(seedId);
        }
    }

    public void WaterShow(int potId)
    {
        PotItem pot = GetPot(potId);
        if (pot != null)
        {
            pot.ShowWater();
        }
    }

    public void ReapShow(int potId, string fruitIcon)
    {
        PotItem pot = GetPot(potId);
        if (pot != null)
        {
            pot.ShowReap(fruitIcon);
        }
        CloseOperatePot();
    }

    /// <summary>
    /// Greys the one-key water button when no pot is to be watered.
    /// </summary>
    public void SetOneKeyWater(bool nothingToWater)
    {
        UIGrayWidget.Get(m_WaterAllBtn).Gray = nothingToWater;
    }

    /// <summary>
    /// Greys the one-key harvest button when no pot is to be harvested.
    /// </summary>
    public void SetOneKeyReap(bool nothingToReap)
    {
        UIGrayWidget.Get(m_ReapAllBtn).Gray = nothingToReap;
    }
    #endregion

    #region 操作框
    /// <summary>
    /// Shows the operation popup at the pot (a world position), with the buttons the player may
    /// use there: water, harvest, uproot (the owner only) and speed up.
    /// </summary>
    public void ShowOpRoot(bool show, Vector3 pos, bool water, bool gather, bool rootOut, bool speedUp)
    {
        ShowSeedRoot(false, Vector3.zero);
        ShowSpeedUpRoot(false);
        m_OpRoot.SetActive(show);
        m_Mask.SetActive(show);
        if (!show)
        {
            return;
        }
        m_OpRoot.transform.position = pos;
        m_WaterBtn.SetActive(water);
        m_GatherBtn.SetActive(gather);
        m_OutBtn.SetActive(rootOut);
        m_SpeedBtn.SetActive(speedUp);
    }

    /// <summary>
    /// The time the plant still needs to ripen; the harvest button is grey while it may not be
    /// harvested.
    /// </summary>
    public void SetReapTime(string time, bool gatherGray)
    {
        m_ReapTimeLabel.text = time;
        UIGrayWidget.Get(m_GatherBtn).Gray = gatherGray;
    }

    /// <summary>
    /// The speed button is grey once the plant is ripe.
    /// </summary>
    public void SetSpeedCard(bool gray)
    {
        UIGrayWidget.Get(m_SpeedBtn).Gray = gray;
    }

    /// <summary>
    /// The water button is grey while the pot may not be watered, with the time to the next
    /// watering when there is one.
    /// </summary>
    public void SetWater(bool gray, string time)
    {
        UIGrayWidget.Get(m_WaterBtn).Gray = gray;
        m_WaterTimeLabel.text = time;
    }

    /// <summary>
    /// How many speed-up cards the player has.
    /// </summary>
    public void SetSpeedContent(int count)
    {
        m_SpeedCountLabel.text = count.ToString();
    }

    public void ShowSpeedUpRoot(bool show)
    {
        m_SpeedUpRoot.SetActive(show);
    }

    void HideOpRoot()
    {
        m_OpRoot.SetActive(false);
        m_Mask.SetActive(false);
        ShowSpeedUpRoot(false);
    }

    /// <summary>
    /// Closes the popups over the pot; the proxy lets go of the pot.
    /// </summary>
    public void CloseOperatePot()
    {
        bool open = m_OpRoot.activeSelf || m_SeedRoot.activeSelf;
        HideOpRoot();
        ShowSeedRoot(false, Vector3.zero);
        if (open)
        {
            Call(Action_ExitOpRoot);
        }
    }
    #endregion

    #region 种子
    /// <summary>
    /// Shows the seed picker at the empty pot (a world position).
    /// </summary>
    public void ShowSeedRoot(bool show, Vector3 pos)
    {
        if (show)
        {
            HideOpRoot();
            m_SeedRoot.transform.position = pos;
        }
        m_SeedRoot.SetActive(show);
        m_Mask.SetActive(show || m_OpRoot.activeSelf);
    }

    /// <summary>
    /// Empties the picker's slots.
    /// </summary>
    public void ResetSeedInfos()
    {
        foreach (SeedItem slot in m_SeedSlots)
        {
            slot.SetItem(null);
        }
        m_PageLabel.text = string.Empty;
    }

    /// <summary>
    /// Fills the index-th slot of the picker's page (or hides it), and shows the page number.
    /// </summary>
    public void SetSeedInfo(int index, int page, int sumPage, SeedItemVo vo, bool visible)
    {
        if (index >= 0 && index < m_SeedSlots.Length)
        {
            m_SeedSlots[index].sowAll = false;
            m_SeedSlots[index].SetItem(visible ? vo : null);
        }
        m_PageLabel.text = string.Format("{0}/{1}", page, sumPage);
        m_PageBtn.SetActive(sumPage > 1);
    }

    public void ShowSeedListPanel(bool show)
    {
        if (m_SeedPanel != null)
        {
            m_SeedPanel.gameObject.SetActive(show);
        }
    }
    #endregion
}
