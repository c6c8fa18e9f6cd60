/// <summary>
/// The big type of an activity page (ActivityInfo.BigType, ActVo.BigType); with its type it keys
/// the page (ActivityAllInfokey). A page's red point is type + bigtype * 100.
/// </summary>
public enum ActBigtype
{
    None = 0,
    /// <summary>
    /// Activities counted in days from their start (the seven-day event): the type is the day.
    /// </summary>
    EActivityOpen = 1,
    /// <summary>
    /// Top-up totals; type 1 is the first top-up.
    /// </summary>
    EActivityRechangeMoney = 2,
    /// <summary>
    /// The activity panel's pages (ActType).
    /// </summary>
    EActivity = 3,
    /// <summary>
    /// Top-up offers (type 4 is the one-off purchase).
    /// </summary>
    EActivityRechangeAct = 4,
    Exchange = 5,
    WishStar = 6,
}
