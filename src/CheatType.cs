/// <summary>
/// Who checks the local player's play for cheating in a match.
/// </summary>
public enum CheatType
{
    None = 0,
    /// <summary>
    /// The server checks it (roles with the HAS_SYSTEM_DETECTION buffer in team rooms).
    /// </summary>
    Server = 1,
}
