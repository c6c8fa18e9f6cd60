/// <summary>
/// How a song is played: the kind of notes and input. A play type's value is also its key in the
/// names of WaitingRoomManager.allPlayMode (GuildTaskPanel looks a song's play type up there): Au
/// and AuNew show as "AuMode", Taiko as "TaikoMode", OSUpiapia as "OSUpiapiaMode".
/// </summary>
public enum PlayType
{
    /// <summary>
    /// Not set; a room with it falls back to Au.
    /// </summary>
    Invalid = 0,
    Au = 1,
    AuNew = 2,
    Taiko = 6,
    OSUpiapia = 7,
}
