/// <summary>
/// Red point keys of activity pages (type + bigtype * 100).
/// </summary>
public static class RedPointModelTag
{
    /// <summary>
    /// The slots gift page: ActType.SlotsGift under ActBigtype.EActivity.
    /// </summary>
    public const int ActTigerGift = (int)ActType.SlotsGift + (int)ActBigtype.EActivity * 100;
}
