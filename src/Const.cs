/// <summary>
/// Values fixed for the whole run.
/// </summary>
public static class Const
{
    /// <summary>
    /// True when the client runs with no server and makes up its data; the game here talks to its
    /// server, so it is off.
    /// </summary>
    public static bool standAlone = false;

    /// <summary>
    /// The account of the player logged in on this device, set at login; the player's own settings
    /// are kept on the device under it.
    /// </summary>
    public static string UserId = string.Empty;
}
