using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The world map's menu of entry buttons (activities, top-ups, events ...): features add and
/// remove their entry and set the tip shown on it; WorldMapPanel shows the entries that are on.
/// </summary>
public class WorldMapManager : SingletonMonoBehaviour<WorldMapManager>
{
    /// <summary>
    /// The entry buttons; WorldMapPanel shows each under a child of its menu root named after it.
    /// </summary>
    public enum MenuType
    {
        Activity,
        CustomActivity1,
        CustomActivity2,
        CustomActivity3,
        FirstPay,
        Recharge,
        RechargeActive,
        OnePay,
        DailyActive,
        DoubleExp,
        DoubleGift,
        DoubleDance,
        Raffle,
        RandDaily,
        CumulativeLogin,
        CumulativeOnline,
        OnTimeOnline,
        Carnival,
        MarryActivity,
        WeChat,
    }

    /// <summary>
    /// What an entry button shows beside its icon: a tip text and the index of its effect (0 none,
    /// 1 the ready glow).
    /// </summary>
    public class BtnMessage
    {
        public int effectIndex;
        public string tips = string.Empty;
    }

    readonly List<MenuType> m_Menus = new List<MenuType>();
    readonly Dictionary<MenuType, BtnMessage> m_Messages = new Dictionary<MenuType, BtnMessage>();

    /// <summary>
    /// The entries that are on, in the order they were added.
    /// </summary>
    public List<MenuType> menus
    {
        get { return m_Menus; }
    }

    public bool HasMenu(MenuType type)
    {
        return m_Menus.Contains(type);
    }

    /// <summary>
    /// The entry's tip and effect; a blank message for an entry that has none.
    /// </summary>
    public BtnMessage GetMenuMessage(MenuType type)
    {
        BtnMessage message;
        if (!m_Messages.TryGetValue(type, out message))
        {
            message = new BtnMessage();
            m_Messages[type] = message;
        }
        return message;
    }

    /// <summary>
    /// Turns the entry on; adding one that is on already changes nothing.
    /// </summary>
    public void AddMenu(MenuType type)
    {
        if (m_Menus.Contains(type))
        {
            return;
        }
        m_Menus.Add(type);
        Refresh(type);
    }

    public void RemoveMenu(MenuType type)
    {
        if (!m_Menus.Remove(type))
        {
            return;
        }
        Refresh(type);
    }

    /// <summary>
    /// Copies the tip and effect onto the entry; they are kept for an entry that is off and shown
    /// when it comes on.
    /// </summary>
    public void UpdateMenuTips(MenuType type, BtnMessage message)
    {
        BtnMessage kept = GetMenuMessage(type);
        kept.effectIndex = message.effectIndex;
        kept.tips = message.tips;
        Refresh(type);
    }

    public void UpdateMenuTips(MenuType type, string tips)
    {
        GetMenuMessage(type).tips = tips;
        Refresh(type);
    }

    void Refresh(MenuType type)
    {
        WorldMapPanel panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<WorldMapPanel>(UIPath.WorldMapPanel, false);
        if (panel != null)
        {
            panel.UpdateMenu(type);
        }
    }
}
