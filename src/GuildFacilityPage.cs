using System;
using UnityEngine;

/// <summary>
/// The facility tab of the guild panel: the guild's funds against what its level can hold, its
/// money, its speed-up stones, the player's own contribution, and the four facilities (office,
/// workshop, canteen, warehouse), each with its level and buttons to enter, upgrade and speed up.
/// The buttons to donate and to buy either kind of speed-up stone sit beside them.
/// </summary>
public class GuildFacilityPage : MonoBehaviour
{
    public static event Action Action_moneyDetail;
    public static event Action<SDO.GuildBuildType> Action_In;
    public static event Action<SDO.GuildBuildType> Action_Up;
    public static event Action<SDO.GuildBuildType> Action_Speed;
    /// <summary>
    /// Donation: the task's item count (-1 for a plain donation), the rarity and kind of the items
    /// a task asks for, and the task's text.
    /// </summary>
    public static event Action<int, int, int, string> Action_Donate;
    public static event Action Action_Buystone;
    public static event Action Action_Buystone2;

    public UIProgressBar m_FundBar;
    public UILabel m_FundLabel;
    public UILabel m_MoneyLabel;
    public UILabel m_StoneLabel;
    public UILabel m_WealthLabel;
    public GameObject m_MoneyDetailButton;
    public GameObject m_DonateButton;
    public GameObject m_BuyStoneButton;
    public GameObject m_BuyStone2Button;

    /// <summary>
    /// The facilities; each has the buttons "in", "up" and "speed" and the label "level".
    /// </summary>
    public GameObject m_Office;
    public GameObject m_WorkShop;
    public GameObject m_Supper;
    public GameObject m_Warehouse;

    void Awake()
    {
        UIEventListener.Get(m_MoneyDetailButton).onClick = delegate(GameObject go)
        {
            if (Action_moneyDetail != null)
            {
                Action_moneyDetail();
            }
        };
        UIEventListener.Get(m_DonateButton).onClick = delegate(GameObject go)
        {
            if (Action_Donate != null)
            {
                Action_Donate(-1, 0, 1, string.Empty);
            }
        };
        UIEventListener.Get(m_BuyStoneButton).onClick = delegate(GameObject go)
        {
            if (Action_Buystone != null)
            {
                Action_Buystone();
            }
        };
        UIEventListener.Get(m_BuyStone2Button).onClick = delegate(GameObject go)
        {
            if (Action_Buystone2 != null)
            {
                Action_Buystone2();
            }
        };
        InitFacility(m_Office, SDO.GuildBuildType.Guild_Office);
        InitFacility(m_WorkShop, SDO.GuildBuildType.Guild_WorkShop);
        InitFacility(m_Supper, SDO.GuildBuildType.Guild_Supper);
        InitFacility(m_Warehouse, SDO.GuildBuildType.Guild_Warehouse);
    }

    void OnEnable()
    {
        ShowLevels();
    }

    void InitFacility(GameObject facility, SDO.GuildBuildType type)
    {
        UIEventListener.Get(facility.transform.Find("in").gameObject).onClick = delegate(GameObject go)
        {
            if (Action_In != null)
            {
                Action_In(type);
            }
        };
        UIEventListener.Get(facility.transform.Find("up").gameObject).onClick = delegate(GameObject go)
        {
            if (Action_Up != null)
            {
                Action_Up(type);
            }
        };
        UIEventListener.Get(facility.transform.Find("speed").gameObject).onClick = delegate(GameObject go)
        {
            if (Action_Speed != null)
            {
                Action_Speed(type);
            }
        };
    }

    /// <summary>
    /// The guild's funds against the most its level holds, e.g. 300 of 1000 fills 0.3 of the bar.
    /// </summary>
    public void SetBar(int cur, int max)
    {
        m_FundBar.value = max > 0 ? Mathf.Clamp01(cur / (float)max) : 0f;
        m_FundLabel.text = cur + "/" + max;
    }

    /// <summary>
    /// The guild's speed-up stones, with its money and the player's contribution.
    /// </summary>
    public void SetGuildXinNUm(uint stones, int money, int wealth)
    {
        m_StoneLabel.text = stones.ToString();
        SetGuild(money, wealth);
    }

    /// <summary>
    /// The guild's money and the player's current contribution; the facilities' levels are shown
    /// again with them.
    /// </summary>
    public void SetGuild(int money, int wealth)
    {
        m_MoneyLabel.text = money.ToString();
        m_WealthLabel.text = wealth.ToString();
        ShowLevels();
    }

    void ShowLevels()
    {
        ShowLevel(m_Office, SDO.GuildBuildType.Guild_Office);
        ShowLevel(m_WorkShop, SDO.GuildBuildType.Guild_WorkShop);
        ShowLevel(m_Supper, SDO.GuildBuildType.Guild_Supper);
        ShowLevel(m_Warehouse, SDO.GuildBuildType.Guild_Warehouse);
    }

    static void ShowLevel(GameObject facility, SDO.GuildBuildType type)
    {
        facility.transform.Find("level").GetComponent<UILabel>().text = "LV." + Singleton<GuildProxy>.instance.GetGuildUpInfoLevel(type);
    }
}
