/// <summary>
/// The exchange pages (ActBigtype.Exchange): items traded for prizes, each entry claimed once its
/// items are held, shown on ExChangePanel (an ActGiftPanel), whose buttons ActProxy handles.
/// </summary>
public class ExChangeProxy : Singleton<ExChangeProxy>
{
    readonly ActPages m_Pages = new ActPages(ActBigtype.Exchange, UIPath.ExChangePanel);

    /// <summary>
    /// Registers the page of each activity of ActBigtype.Exchange with the proxy of the panel that
    /// lists it, and sets each page's red point to its claimable entries.
    /// </summary>
    public void RegisterEvent()
    {
        m_Pages.RegisterEvent();
    }
}
