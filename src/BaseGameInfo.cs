using SDO;

/// <summary>
/// What a match to be loaded is: the kind of room it comes from and the roles taking part. Each
/// kind of match has its own subclass (GameInfo for a dance match).
/// </summary>
public class BaseGameInfo
{
    public RoomType roomType;

    /// <summary>
    /// The roles in the match.
    /// </summary>
    public PlayerPublicInfo[] playerInfos = new PlayerPublicInfo[0];
}
