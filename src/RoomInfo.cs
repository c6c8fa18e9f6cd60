using System.Collections.Generic;
using SDO;

/// <summary>
/// The room the player is in, as the server last described it (WaitingRoomManager keeps it up to
/// date): its settings, its host and the roles in it, players and observers apart.
/// </summary>
public class RoomInfo
{
    public RoomType roomType;
    public int nRoomId;
    public int nRoomIndex;
    public string nRoomName = string.Empty;
    public string password = string.Empty;
    public int nServerID;
    public int nChannelID;
    public long nOwnerID;
    public long nHostID;
    public int nMaxPlayerCount;
    public int nCurPlayerCount;
    public int nFemaleCount;

    /// <summary>
    /// The scene of the waiting room itself (SdoSceneManager), not of the match.
    /// </summary>
    public int waitingRoomSceneId;

    /// <summary>
    /// Server second the room was made, and how many seconds it lasts (0 for no limit).
    /// </summary>
    public int createTime;
    public int timeLimit;

    public GamePlayMode mode = GamePlayMode.Normal;
    public PlayType playType;
    public SongDifficulty nDifficulty;

    /// <summary>
    /// The scene of the match; 0 or less lets the match pick one.
    /// </summary>
    public int nSceneID;

    /// <summary>
    /// The music chosen for the match; 0 or less for a random one.
    /// </summary>
    public int nMusicId;

    public List<RoleRoomDetail> nRoomPlayers = new List<RoleRoomDetail>();
    public List<RoleRoomDetail> nRoomObservers = new List<RoleRoomDetail>();

    /// <summary>
    /// The song of the chosen music in the room's play type and difficulty; setting it chooses that
    /// song's music. 0 or less for a random one.
    /// </summary>
    public int nSongId
    {
        get { return nMusicId > 0 ? SongInfo.GetSongId(nMusicId, nDifficulty, playType) : 0; }
        set { nMusicId = value > 0 ? SongInfo.GetMusicIdBySongId(value) : 0; }
    }

    /// <summary>
    /// The players split into a red and a blue team.
    /// </summary>
    public bool HasTeam
    {
        get { return mode == GamePlayMode.Team; }
    }

    /// <summary>
    /// The local player hosts the room.
    /// </summary>
    public bool isHost
    {
        get { return nHostID != 0 && nHostID == RoleManager.instance.RoleId; }
    }

    /// <summary>
    /// The local player's place in the room, or null.
    /// </summary>
    public RoleRoomDetail MyRoleRoomDetail
    {
        get { return GetRoleRoomDetailByRoleId(RoleManager.instance.RoleId); }
    }

    /// <summary>
    /// The role among the players, then among the observers; null when it is not in the room.
    /// </summary>
    public RoleRoomDetail GetRoleRoomDetailByRoleId(long roleId)
    {
        RoleRoomDetail detail = Find(nRoomPlayers, roleId);
        if (detail == null)
        {
            detail = Find(nRoomObservers, roleId);
        }
        return detail;
    }

    /// <summary>
    /// Puts the role among the observers or the players, as its game means says.
    /// </summary>
    public void AddRoomDetail(RoleRoomDetail detail)
    {
        if (detail == null)
        {
            return;
        }
        List<RoleRoomDetail> list = detail.generalInfo != null && detail.generalInfo.gameMeans == GameMeans.GAMEMEANS_OBSERVE ? nRoomObservers : nRoomPlayers;
        if (!list.Contains(detail))
        {
            list.Add(detail);
        }
    }

    /// <summary>
    /// Takes the role out of whichever list holds it.
    /// </summary>
    public void RemoveRoomDetail(RoleRoomDetail detail)
    {
        nRoomPlayers.Remove(detail);
        nRoomObservers.Remove(detail);
    }

    static RoleRoomDetail Find(List<RoleRoomDetail> list, long roleId)
    {
        foreach (RoleRoomDetail detail in list)
        {
            if (detail != null && detail.RoleId == roleId)
            {
                return detail;
            }
        }
        return null;
    }
}
