/// <summary>
/// The view of a waiting room (WaitingRoomPanel), which its WaitingRoomProxy keeps up to date.
/// </summary>
public interface IWaitingRoomProxy
{
    /// <summary>
    /// Shows the room's settings: the chosen song (null for a random one) and scene.
    /// </summary>
    void SetRoomInfo(RoomInfo roomInfo, SongInfo song, string sceneName, string sceneIcon);

    /// <summary>
    /// The role got ready (true) or took it back.
    /// </summary>
    void SetReadyState(long roleId, bool ready);

    /// <summary>
    /// A role came, left or changed (null when it left the room).
    /// </summary>
    void SetDetail(long roleId, RoleRoomDetail detail);

    /// <summary>
    /// The lists of roles are to be drawn again.
    /// </summary>
    void SetChanged();

    /// <summary>
    /// The match is starting (true): the countdown runs and the room's buttons lock.
    /// </summary>
    void StartGame(bool state);

    /// <summary>
    /// The host may start the match now (every player is ready).
    /// </summary>
    void SetStartState(bool start);
}
