using SDO;

/// <summary>
/// Top-up and VIP: opens the pay panels and tells whether a VIP level grants a privilege.
/// </summary>
public class VipPayProxy : Singleton<VipPayProxy>
{
    /// <summary>
    /// Opens the top-up panel (pay true) or the VIP privileges panel (pay false).
    /// </summary>
    public void ShowPayPanel(bool pay)
    {
        SingletonBehaviour<UIManager>.instance.AddPanelAsync(pay ? UIPath.PayPanel : UIPath.VipPanel);
    }

    /// <summary>
    /// Opens the top-up panel, for a player short of money.
    /// </summary>
    public static void ShowRechangePanel()
    {
        instance.ShowPayPanel(true);
    }

    /// <summary>
    /// True when the VIP level grants the privilege (its value there is above 0). When it does not
    /// and showTip is on, the player is told the lowest VIP level that grants it and may go to the
    /// top-up panel; a privilege no level grants gives no tip.
    /// </summary>
    public static bool CheckVip_Privilege(VIPConfigType type, int vipLevel, bool showTip = true)
    {
        if (VIPReader.GetVipValue(type, vipLevel) > 0)
        {
            return true;
        }

        if (showTip)
        {
            VIPReader.TInfo lowest = VIPReader.GetVipLowestTable(type);
            if (lowest != null)
            {
                string text = Singleton<StringTableReader>.instance.GetItem("CheckVip_Privilege_1", lowest.key.level);
                Singleton<MessageBoxManager>.instance.ShowConfirmBox(text, result =>
                {
                    if (result == MessageBoxManager.Result.OK)
                    {
                        instance.ShowPayPanel(true);
                    }
                });
            }
        }
        return false;
    }
}
