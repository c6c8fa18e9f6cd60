/// <summary>
/// One playable song: a music (musicID) at one difficulty in one play type, under its own song id.
/// The server's messages name a song by its song id (their nMusicID fields carry it too); a room
/// stores the music id and the difficulty and play type beside it.
/// </summary>
public class SongInfo
{
    public int songID;
    public int musicID;
    public string songName = string.Empty;
    public PlayType playType;
    public SongDifficulty difficulty;

    /// <summary>
    /// The name of the music file (Resources/Music/) and of the song's icon (Icon/song/).
    /// </summary>
    public string fileName = string.Empty;

    /// <summary>
    /// The song's dance script, which DanceManager plays.
    /// </summary>
    public string luaFile = string.Empty;

    /// <summary>
    /// The length of the song in seconds; the match ends when it has played.
    /// </summary>
    public float duration;

    public string difficultyStr
    {
        get { return GetDifficultyHumanStr(difficulty); }
    }

    /// <summary>
    /// The song id of the music at the difficulty in the play type, or 0 (a random song) when there
    /// is no such song.
    /// </summary>
    public static int GetSongId(int musicId, SongDifficulty dif, PlayType playType)
    {
        SongInfo song = Singleton<MusicInfoManager>.instance.GetSong(musicId, dif, playType);
        return song != null ? song.songID : 0;
    }

    /// <summary>
    /// The music of the song, or 0 for an unknown song.
    /// </summary>
    public static int GetMusicIdBySongId(int songId)
    {
        SongInfo song = Singleton<MusicInfoManager>.instance.GetSongInfo(songId);
        return song != null ? song.musicID : 0;
    }

    /// <summary>
    /// The play type of the song, or Invalid for an unknown song.
    /// </summary>
    public static PlayType GetPlayTypeBySongId(int songId)
    {
        SongInfo song = Singleton<MusicInfoManager>.instance.GetSongInfo(songId);
        return song != null ? song.playType : PlayType.Invalid;
    }

    /// <summary>
    /// The difficulty's name as the player reads it, from the string table (key "Easy", "Normal"
    /// or "Hard").
    /// </summary>
    public static string GetDifficultyHumanStr(SongDifficulty dif)
    {
        return LanguageManager.Get(dif.ToString());
    }
}
