/// <summary>
/// The level gift pages (ActMode.ACT_MODE_LEVEL, on LevelGift): prizes for the role levels
/// reached. LevelGift's claim and share buttons are handled by ActProxy.
/// </summary>
public class LevelGiftProxy : Singleton<LevelGiftProxy>
{
    readonly ActPages m_Pages = new ActPages(ActMode.ACT_MODE_LEVEL, UIPath.LevelGift_prefabNameActive, (pages, key) =>
        pages.ShowPage<LevelGift>(key, false, (view, infos, frame, vos, vo) => view.initview(infos, frame, vo.Mainttl, vo.SubTypeDesc)));

    /// <summary>
    /// Registers the page of each activity of ActMode.ACT_MODE_LEVEL with the proxy of the panel
    /// that lists it, and sets each page's red point to its claimable entries.
    /// </summary>
    public void RegisterEvent()
    {
        m_Pages.RegisterEvent();
    }
}
