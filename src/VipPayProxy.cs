using System.Collections.Generic;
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

    // The activity types of the first top-up gift and of the top-up gifts.
    const int GiftInfoType = 1;
    const int GiftInfoRechangeType = 1;

    /// <summary>
    /// Puts the first top-up gift among the activity pages when the server lists it; its page
    /// opens the top-up panel.
    /// </summary>
    public void RegisterGiftInfo()
    {
        RegisterPayPage(ActBigtype.EActivityOpen, GiftInfoType);
    }

    /// <summary>
    /// Puts the top-up gifts among the top-up activity pages when the server lists them.
    /// </summary>
    public void RegisterGiftInfoRechange()
    {
        RegisterPayPage(ActBigtype.EActivityRechangeMoney, GiftInfoRechangeType);
    }

    void RegisterPayPage(ActBigtype bigtype, int type)
    {
        ActivityAllInfokey key = new ActivityAllInfokey();
        key.bigtype = bigtype;
        key.type = type;
        List<ActivityAllInfo> info = Singleton<ActProxy>.instance.GetListActivityAllInfo(key, true);
        if (info == null || info.Count == 0)
        {
            return;
        }
        ActPageInfo page = new ActPageInfo();
        page.eType = key;
        page.ShowPanel = shown => ShowPayPanel(true);
        Singleton<ActProxy>.instance.RegisterPage(page);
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
