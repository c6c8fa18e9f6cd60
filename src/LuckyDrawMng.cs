using System;
using System.Collections.Generic;
using SDO;
using UnityEngine;

/// <summary>
/// The lucky draw: the coin, special and good draws, one and ten at a time, with their prices, the
/// free draws left and the time to the next free one. A draw button raises Action_LuckyBuy with its
/// draw type.
/// </summary>
public class LuckyDrawMng : BaseDialogPanel
{
    /// <summary>
    /// A draw was asked for: its type and the raffle cards to use for it (none from this panel; the
    /// price or a free draw pays).
    /// </summary>
    public static event Action<SpecialActType, int> Action_LuckyBuy;

    public GameObject m_CoinOne;
    public GameObject m_CoinTen;
    public GameObject m_SpecialOne;
    public GameObject m_SpecialTen;
    public GameObject m_GoodOne;
    public GameObject m_GoodTen;
    public GameObject m_Close;

    public UILabel m_CoinOnePrice;
    public UILabel m_CoinTenPrice;
    public UILabel m_SpecialOnePrice;
    public UILabel m_SpecialTenPrice;
    public UILabel m_GoodOnePrice;
    public UILabel m_GoodTenPrice;

    public UILabel m_CoinFree;
    public UILabel m_CoinCountDown;
    public UILabel m_SpecialFree;
    public UILabel m_SpecialCountDown;
    public UILabel m_BigPrize;
    public UILabel m_CoinTenFree;

    /// <summary>
    /// As the proxy keeps it: coin free draws, coin next free time, special free draws, special
    /// next free time (server seconds), coin draws to the big prize, coin ten-draw free draws.
    /// </summary>
    readonly List<int> m_Info = new List<int>();
    float m_LastTick;

    protected override void Awake()
    {
        base.Awake();
        // UIManager names the path after Awake when the prefab carries the panel; the high draw's
        // prefab does not, so its path is this default.
        if (string.IsNullOrEmpty(panelPath))
        {
            panelPath = UIPath.LuckyDrawHighMng;
        }
        Bind(m_CoinOne, SpecialActType.SpecialAct_Raffle_Coin);
        Bind(m_CoinTen, SpecialActType.SpecialAct_Raffle_Coin10);
        Bind(m_SpecialOne, SpecialActType.SpecialAct_Raffle_Special);
        Bind(m_SpecialTen, SpecialActType.SpecialAct_Raffle_Special10);
        Bind(m_GoodOne, SpecialActType.SpecialAct_Raffle_Good1);
        Bind(m_GoodTen, SpecialActType.SpecialAct_Raffle_Good10);
        UIEventListener.Get(m_Close).onClick = delegate(GameObject go)
        {
            Close();
        };
    }

    void Bind(GameObject button, SpecialActType type)
    {
        UIEventListener.Get(button).onClick = delegate(GameObject go)
        {
            if (Action_LuckyBuy != null)
            {
                Action_LuckyBuy(type, 0);
            }
        };
    }

    /// <summary>
    /// The prices of the six draws.
    /// </summary>
    public void InitView(int coinOne, int coinTen, int specialOne, int specialTen, int goodOne, int goodTen)
    {
        m_CoinOnePrice.text = coinOne.ToString();
        m_CoinTenPrice.text = coinTen.ToString();
        m_SpecialOnePrice.text = specialOne.ToString();
        m_SpecialTenPrice.text = specialTen.ToString();
        m_GoodOnePrice.text = goodOne.ToString();
        m_GoodTenPrice.text = goodTen.ToString();
    }

    /// <summary>
    /// The free draws and times (six values, see m_Info); any other count hides them.
    /// </summary>
    public void SetViewInfo(List<int> list)
    {
        m_Info.Clear();
        if (list != null && list.Count >= 6)
        {
            m_Info.AddRange(list);
        }
        bool show = m_Info.Count >= 6;
        m_CoinFree.gameObject.SetActive(show);
        m_CoinCountDown.gameObject.SetActive(show);
        m_SpecialFree.gameObject.SetActive(show);
        m_SpecialCountDown.gameObject.SetActive(show);
        m_BigPrize.gameObject.SetActive(show);
        m_CoinTenFree.gameObject.SetActive(show);
        if (!show)
        {
            return;
        }
        StringTableReader strings = Singleton<StringTableReader>.instance;
        m_CoinFree.text = strings.GetItem("luckydraw_free_times", m_Info[0]);
        m_SpecialFree.text = strings.GetItem("luckydraw_free_times", m_Info[2]);
        m_BigPrize.text = strings.GetItem("luckydraw_big_prize", m_Info[4]);
        m_CoinTenFree.text = strings.GetItem("luckydraw_free_times", m_Info[5]);
        ShowCountDown();
    }

    /// <summary>
    /// The time to the next free coin and special draw, once a second; nothing once it has come.
    /// </summary>
    void ShowCountDown()
    {
        if (m_Info.Count < 6)
        {
            return;
        }
        int now = Singleton<TimeManager>.instance.GetServerSeconds();
        m_CoinCountDown.text = CountDown(m_Info[1] - now);
        m_SpecialCountDown.text = CountDown(m_Info[3] - now);
    }

    static string CountDown(int seconds)
    {
        if (seconds <= 0)
        {
            return string.Empty;
        }
        return string.Format(Singleton<StringTableReader>.instance.GetItem("the_countdown"), DateTimeUtils.TimeFormat4(seconds));
    }

    void Update()
    {
        if (Time.time - m_LastTick >= 1f)
        {
            m_LastTick = Time.time;
            ShowCountDown();
        }
    }
}
