using System;
using System.Collections.Generic;
using SDO;
using SLua;

/// <summary>
/// What the game offers its Lua scripts (and its own code) to call.
/// </summary>
[CustomLuaClass]
public static class LuaOutputInterface
{
    /// <summary>
    /// Shows the reward board with the items, once any board already open has closed; close runs
    /// when the player closes it. The board is LuckyDrawMngProxy's.
    /// </summary>
    public static void ShowRewardsView(List<ItemBase> items, float waitSeconds, Action close, string title = "")
    {
        SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(
            Singleton<LuckyDrawMngProxy>.instance.ShowRewardView(items, waitSeconds, close, null, title));
    }
}
