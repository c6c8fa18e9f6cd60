/// <summary>
/// The wishing star pages (ActBigtype.WishStar): prize tiers for the wishes made, shown on
/// WishingStarpanel (an ActGiftPanel), whose buttons ActProxy handles.
/// </summary>
public class WishingStarProxy : Singleton<WishingStarProxy>
{
    readonly ActPages m_Pages = new ActPages(ActBigtype.WishStar, UIPath.WishingStarpanel);

    /// <summary>
    /// Registers the page of each activity of ActBigtype.WishStar with the proxy of the panel that
    /// lists it, and sets each page's red point to its claimable entries.
    /// </summary>
    public void RegisterEvent()
    {
        m_Pages.RegisterEvent();
    }
}
