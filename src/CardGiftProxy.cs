/// <summary>
/// The card gift pages (ActMode.ACT_MODE_CARD): prize tiers of action cards, shown on the CardGift
/// page (an ActGiftPanel), whose buttons ActProxy handles.
/// </summary>
public class CardGiftProxy : Singleton<CardGiftProxy>
{
    readonly ActPages m_Pages = new ActPages(ActMode.ACT_MODE_CARD, UIPath.CardGift_prefabName);

    /// <summary>
    /// Registers the page of each activity of ActMode.ACT_MODE_CARD with the proxy of the panel
    /// that lists it, and sets each page's red point to its claimable entries.
    /// </summary>
    public void RegisterEvent()
    {
        m_Pages.RegisterEvent();
    }
}
