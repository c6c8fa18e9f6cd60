/// <summary>
/// The dance match's panel, as GamePlayProxy drives it.
/// </summary>
public interface IGamePlayProxy
{
    /// <summary>
    /// The song is announced as its dance begins.
    /// </summary>
    void announceMusicInfoAction();

    /// <summary>
    /// The dance and the music have started.
    /// </summary>
    void gameStartAction();

    /// <summary>
    /// The "go" of the start: play begins.
    /// </summary>
    void ReadyGo();

    void ShowTime(bool show);

    void FeverTime(bool fever);

    void BonusShow(bool show);

    /// <summary>
    /// The countdown back into play after a pause, at 3, 2, 1 and 0.
    /// </summary>
    void ReStart(int countdown);

    void SetSongInfo(SongInfo song);

    void SetPlayType(PlayType playType);
}
