using System.Collections.Generic;

/// <summary>
/// The songs the game can play, from Resources/Table/MusicInfo.txt (columns songID, musicID,
/// songName, playType, difficulty, fileName, luaFile, duration; playType and difficulty as the
/// numbers of PlayType and SongDifficulty).
/// </summary>
public class MusicInfoManager : Singleton<MusicInfoManager>
{
    public const string TableName = "MusicInfo";

    readonly Dictionary<int, SongInfo> m_Songs = new Dictionary<int, SongInfo>();
    // The songs in file order, for the lists by play type and difficulty.
    readonly List<SongInfo> m_SongList = new List<SongInfo>();

    public MusicInfoManager()
    {
        foreach (TableLoader.Row row in TableLoader.Load(TableName))
        {
            SongInfo song = new SongInfo();
            song.songID = row.GetInt("songID");
            song.musicID = row.GetInt("musicID");
            song.songName = row.GetString("songName");
            song.playType = (PlayType)row.GetInt("playType");
            song.difficulty = (SongDifficulty)row.GetInt("difficulty");
            song.fileName = row.GetString("fileName");
            song.luaFile = row.GetString("luaFile");
            song.duration = row.GetFloat("duration");
            if (m_Songs.ContainsKey(song.songID))
            {
                continue;
            }
            m_Songs.Add(song.songID, song);
            m_SongList.Add(song);
        }
    }

    /// <summary>
    /// The song, or null for an id the table lacks.
    /// </summary>
    public SongInfo GetSongInfo(int songId)
    {
        SongInfo song;
        return m_Songs.TryGetValue(songId, out song) ? song : null;
    }

    /// <summary>
    /// The songs of the play type at the difficulty, in table order (empty when there are none).
    /// </summary>
    public SongInfo[] getSoundByTypeAndDif(PlayType playType, SongDifficulty dif)
    {
        return m_SongList.FindAll(song => song.playType == playType && song.difficulty == dif).ToArray();
    }

    /// <summary>
    /// The song of the music at the difficulty in the play type, or null.
    /// </summary>
    public SongInfo GetSong(int musicId, SongDifficulty dif, PlayType playType)
    {
        return m_SongList.Find(song => song.musicID == musicId && song.difficulty == dif && song.playType == playType);
    }
}
