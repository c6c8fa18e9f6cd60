using System;
using System.Collections.Generic;
using SDO;

/// <summary>
/// What the prize confirm panel (DailyConfirmPanel, opened by DailyActiveProxy.showConfirmPanel)
/// shows: a title, a text, a number, the prizes and whether they can be claimed; its claim button
/// calls CallBackInfo with ID, then CallBack.
/// </summary>
public class ConfirmGift
{
    public string ttl = string.Empty;
    public string desc = string.Empty;
    public int ID;
    /// <summary>
    /// EStateReady: claimable; EStateGet: claimed; otherwise not reached yet.
    /// </summary>
    public ActivityState state;
    /// <summary>
    /// The count the prizes are for (times, stars ...), shown beside the title.
    /// </summary>
    public int num;
    public List<ItemBase> list = new List<ItemBase>();
    /// <summary>
    /// The box the panel shows: its sprite is "box" + type.
    /// </summary>
    public int type;
    public Action<int> CallBackInfo;
    public Action CallBack;
}
