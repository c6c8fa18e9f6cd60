using SDO;

/// <summary>
/// The cumulative login event (special activity EACT_TOTALLOGIN): a prize for each day logged in.
/// Its menu entry shows while it is on, with a red point for the days that can be claimed.
/// </summary>
public class ActivityCumulativeLoginProxy : Singleton<ActivityCumulativeLoginProxy>
{
    public void RegisterEvent()
    {
        SpecialActInfo info = Singleton<ActProxy>.instance.GetSpecialActInfo(SpecialActType.EACT_TOTALLOGIN);
        if (info == null || info.ifOpen != 1)
        {
            SingletonMonoBehaviour<WorldMapManager>.instance.RemoveMenu(WorldMapManager.MenuType.CumulativeLogin);
            return;
        }
        SingletonMonoBehaviour<WorldMapManager>.instance.AddMenu(WorldMapManager.MenuType.CumulativeLogin);
        int count = 0;
        foreach (TotalLoginInfo day in info.arrtotalLogin)
        {
            if (day.State == ActivityState.EStateReady)
            {
                count++;
            }
        }
        Singleton<RedpointProxy>.instance.SetPointInfo(info.Type + info.BigType * 100, count, -1);
    }
}
