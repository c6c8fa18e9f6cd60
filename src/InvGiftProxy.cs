/// <summary>
/// The invitation gift pages (ActMode.ACT_MODE_INVITE, on InvGiftPanel): prizes for the friends
/// invited. InvGiftPanel's claims are handled by ActProxy.
/// </summary>
public class InvGiftProxy : Singleton<InvGiftProxy>
{
    readonly ActPages m_Pages = new ActPages(ActMode.ACT_MODE_INVITE, UIPath.InvGiftPanel, (pages, key) =>
        pages.ShowPage<InvGiftPanel>(key, false, (view, infos, frame, vos, vo) => view.initview(infos, frame, vo.Mainttl, vo.SubTypeDesc)));

    /// <summary>
    /// Registers the page of each activity of ActMode.ACT_MODE_INVITE with the proxy of the panel
    /// that lists it, and sets each page's red point to its claimable entries.
    /// </summary>
    public void RegisterEvent()
    {
        m_Pages.RegisterEvent();
    }
}
