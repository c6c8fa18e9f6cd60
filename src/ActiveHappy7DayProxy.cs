using System.Collections.Generic;
using SDO;

/// <summary>
/// The seven-day event (the pages of ActBigtype.EActivityOpen, whose type is the day they
/// belong to): whether it is on, when it closes and which of its days the role is on; its menu
/// entry (Carnival) shows while it is on.
/// </summary>
public class ActiveHappy7DayProxy : Singleton<ActiveHappy7DayProxy>
{
    public const int DaySeconds = 86400;

    /// <summary>
    /// The day of the event the role is on, from 1 (0 while it is off); a day's prizes are
    /// claimable from that day on.
    /// </summary>
    public int m_LoginDay;
    /// <summary>
    /// The server second the event's prizes can be claimed until.
    /// </summary>
    public int Close7dayAct;
    /// <summary>
    /// 1 while the event is on, else 0.
    /// </summary>
    public int IsOpen7day;

    /// <summary>
    /// Works the event's state out from the activity frames and shows or hides its menu entry.
    /// </summary>
    public void RegisterEvent()
    {
        int start = int.MaxValue;
        int close = 0;
        bool open = false;
        foreach (KeyValuePair<ActivityAllInfokey, ActivityFrameInfo> kv in Singleton<ActProxy>.instance.Getm_ActFrameInfo())
        {
            if (kv.Key.bigtype != ActBigtype.EActivityOpen || kv.Value.Open != 1)
            {
                continue;
            }
            open = true;
            if (kv.Value.StartTime < start)
            {
                start = kv.Value.StartTime;
            }
            if (kv.Value.PrizeTime > close)
            {
                close = kv.Value.PrizeTime;
            }
        }
        int now = Singleton<TimeManager>.instance.GetServerSeconds();
        IsOpen7day = open ? 1 : 0;
        Close7dayAct = close;
        m_LoginDay = open && now >= start ? (now - start) / DaySeconds + 1 : 0;
        if (open && now <= close)
        {
            SingletonMonoBehaviour<WorldMapManager>.instance.AddMenu(WorldMapManager.MenuType.Carnival);
        }
        else
        {
            SingletonMonoBehaviour<WorldMapManager>.instance.RemoveMenu(WorldMapManager.MenuType.Carnival);
        }
    }
}
