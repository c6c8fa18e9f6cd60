/// <summary>
/// Red point keys of the wedding event's tabs (its wish rows use 900 + id).
/// </summary>
public static class RedPointModlue
{
    public const int MarryActLoveLabel = 991;
    public const int MarryActLotteryLabel = 992;
    public const int MarryActWishLabel = 993;
}
