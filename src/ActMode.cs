/// <summary>
/// How an activity page is shown (ActVo.Mode); each page proxy registers the pages of its mode.
/// </summary>
public enum ActMode
{
    /// <summary>
    /// A list of prize tiers, each claimed when reached (ActGiftPanel).
    /// </summary>
    ACT_MODE_GIFT = 0,
    /// <summary>
    /// Goods sold at an activity price (ActivityBuyItem).
    /// </summary>
    ACT_MODE_MALL = 1,
    /// <summary>
    /// Prizes for reaching role levels (LevelGift).
    /// </summary>
    ACT_MODE_LEVEL = 2,
    /// <summary>
    /// Prizes for friends invited (InvGiftPanel).
    /// </summary>
    ACT_MODE_INVITE = 3,
    /// <summary>
    /// Prizes for sharing, with a top-up button (ShareGift).
    /// </summary>
    ACT_MODE_SHARE = 4,
    /// <summary>
    /// A title given for top-ups (TitleGift).
    /// </summary>
    ACT_MODE_TITLE = 5,
    ACT_MODE_CARD = 6,
    ACT_MODE_MONEYRANK = 7,
    ACT_MODE_SIGNIN = 8,
    ACT_MODE_DAILYACTIVE = 9,
    /// <summary>
    /// A gift code typed in (CdkGift).
    /// </summary>
    ACT_MODE_CDKEY = 10,
}
