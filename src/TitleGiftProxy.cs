/// <summary>
/// The title gift pages (ActMode.ACT_MODE_TITLE, on TitleGift): titles given for top-up totals,
/// claimed here. It also keeps the keys of the double events now open (double experience, gifts
/// and dance), which the activity proxies set when they turn those events' world map menus on.
/// </summary>
public class TitleGiftProxy : Singleton<TitleGiftProxy>
{
    /// <summary>
    /// The open double experience event's page (types 30 to 39).
    /// </summary>
    public ActivityAllInfokey DoubelIndex19 = new ActivityAllInfokey(ActBigtype.None, 0);
    /// <summary>
    /// The open double gift event's page (types 40 to 49).
    /// </summary>
    public ActivityAllInfokey DoubelIndex20 = new ActivityAllInfokey(ActBigtype.None, 0);
    /// <summary>
    /// The open double dance event's page (types 50 to 59).
    /// </summary>
    public ActivityAllInfokey DoubelIndex21 = new ActivityAllInfokey(ActBigtype.None, 0);

    readonly ActPages m_Pages = new ActPages(ActMode.ACT_MODE_TITLE, UIPath.TitleGiftActive, (pages, key) =>
        pages.ShowPage<TitleGift>(key, false, (view, infos, frame, vos, vo) =>
        {
            view.initview(infos, frame, vo.Mainttl, vo.SubTypeDesc);
            if (vo.PrizeList != null && vo.PrizeList.Count > 0)
            {
                view.SetTitle((uint)vo.PrizeList[0].nItemID);
            }
        }));

    /// <summary>
    /// Registers the page of each activity of ActMode.ACT_MODE_TITLE with the proxy of the panel
    /// that lists it, and sets each page's red point to its claimable entries.
    /// </summary>
    public void RegisterEvent()
    {
        TitleGift.Action_Reveive -= ActPages.ClaimPrize;
        TitleGift.Action_Reveive += ActPages.ClaimPrize;
        m_Pages.RegisterEvent();
    }
}
