using SDO;

/// <summary>
/// The daily activity pages (ActMode.ACT_MODE_DAILYACTIVE): prizes for the activity points of the
/// day, shown on DailyActivePanel (an ActGiftPanel), whose buttons ActProxy handles. It also opens
/// the prize confirm panel for other features, and takes the player to what an entry asks of them.
/// </summary>
public class DailyActiveProxy : Singleton<DailyActiveProxy>
{
    readonly ActPages m_Pages = new ActPages(ActMode.ACT_MODE_DAILYACTIVE, UIPath.DailyActivePanel);

    /// <summary>
    /// Registers the page of each activity of ActMode.ACT_MODE_DAILYACTIVE with the proxy of the
    /// panel that lists it, and sets each page's red point to its claimable entries.
    /// </summary>
    public void RegisterEvent()
    {
        m_Pages.RegisterEvent();
    }

    /// <summary>
    /// Opens the prize confirm panel on the gift.
    /// </summary>
    public void showConfirmPanel(ConfirmGift gift)
    {
        SingletonBehaviour<UIManager>.instance.AddPanelStartAsync<DailyConfirmPanel>(UIPath.DailyActiveConfirmPanel, (panel) =>
        {
            panel.SetInfo(gift);
        });
    }

    /// <summary>
    /// Takes the player to what the activity entry asks: an entry to share opens the share view of
    /// the role with the entry's text; any other shows the hint of what to do (tip, else the
    /// entry's text).
    /// </summary>
    public void DailyGotoPanel(int id, string tip)
    {
        ActVo vo = Singleton<ActConfigTable>.instance.GetItem((uint)id);
        string text = !string.IsNullOrEmpty(tip) ? tip : (vo != null ? vo.OptionDesc : string.Empty);
        ActivityInfo info = Singleton<ActProxy>.instance.GetActivityInfo(id);
        if (info != null && info.State == ActivityState.ActivityState_Share && ShareProxy.IsOpen())
        {
            RoleManager role = SingletonMonoBehaviour<RoleManager>.instance;
            ShareProxy.ShowScreenshotView(role.RoleGender, role.RoleAvatars, text, 1f);
            return;
        }
        if (!string.IsNullOrEmpty(text))
        {
            Singleton<MessageBoxManager>.instance.ShowMessage(text);
        }
    }
}
