/// <summary>
/// The spending ranking pages (ActMode.ACT_MODE_MONEYRANK): prizes by rank of money spent, shown
/// on MoneyRankActPanel (an ActGiftPanel), whose buttons ActProxy handles.
/// </summary>
public class MoneyRankActProxy : Singleton<MoneyRankActProxy>
{
    readonly ActPages m_Pages = new ActPages(ActMode.ACT_MODE_MONEYRANK, UIPath.MoneyRankActPanel);

    /// <summary>
    /// Registers the page of each activity of ActMode.ACT_MODE_MONEYRANK with the proxy of the
    /// panel that lists it, and sets each page's red point to its claimable entries.
    /// </summary>
    public void RegisterEvent()
    {
        m_Pages.RegisterEvent();
    }
}
