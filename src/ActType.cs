/// <summary>
/// The type of a fixed page under ActBigtype.EActivity.
/// </summary>
public enum ActType
{
    SlotsGift = 2,
    WeixinCDK = 17,
}
