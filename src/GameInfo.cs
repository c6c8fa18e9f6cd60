using System.Collections.Generic;
using SDO;

/// <summary>
/// A dance match: the song (nSongID, a SongInfo id) in its play type and game mode, the scene,
/// and what the server sent when the match started.
/// </summary>
public class GameInfo : BaseGameInfo
{
    public int nSongID;
    public int nSceneID;
    public PlayType playType;
    public GamePlayMode gameMode;

    /// <summary>
    /// The server's start record (the NPC dancers among others); null for a match the client
    /// starts by itself.
    /// </summary>
    public MatchStartInfo startInfo;

    /// <summary>
    /// The goal of each round, as the server set them.
    /// </summary>
    public List<int> round = new List<int>();

    /// <summary>
    /// The stage (StageReader) of a match started from a quick match.
    /// </summary>
    public int stageId;

    /// <summary>
    /// The kind of room the match was set up as; a first-play room (RoomDanceFirstPlayType) ends
    /// in the player list instead of the settlement.
    /// </summary>
    public RoomType source;
}
