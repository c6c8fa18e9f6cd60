using System;
using System.Collections.Generic;
using SDO;

/// <summary>
/// The logic of a waiting room beside its panel: it shows the room WaitingRoomManager keeps
/// (settings, roles, ready states, the start of the match) on the view and sends what the local
/// player does in the room: ready, team, player or observer, the host's settings and start.
/// </summary>
public class WaitingRoomProxy : BaseProxy<IWaitingRoomProxy>
{
    public const int RoomNameLimit = 12;
    public const string SceneIconFolder = "Icon/scene/";

    protected override void Awake()
    {
        base.Awake();
        WaitingRoomManager manager = SingletonMonoBehaviour<WaitingRoomManager>.instance;
        observer.Add(manager.RoomInfoChange, RefreshRoomInfo);
        observer.Add(manager.RoomBaseInfoNoti, RefreshRoomInfo);
        observer.Add<long>(manager.ReadyChangeNoti, ReadyChanged);
        observer.Add<RoleRoomDetail>(manager.RoleRoomAddAction, DetailChanged);
        observer.Add<RoleRoomDetail>(manager.UpdateRoomRoleInfoAction, DetailChanged);
        observer.Add<RoleRoomDetail>(manager.RoleRoomRemoveAction, DetailRemoved);
        observer.Add(manager.StartGameNoti, StartGameHandler);
    }

    void Start()
    {
        RefreshRoomInfo();
        if (view != null)
        {
            view.SetReadyState(MyRoleId, readyState);
        }
    }

    RoomInfo room
    {
        get { return SingletonMonoBehaviour<WaitingRoomManager>.instance.roomInfo; }
    }

    /// <summary>
    /// The local player is ready.
    /// </summary>
    public bool readyState
    {
        get
        {
            RoleRoomDetail me = room != null ? room.MyRoleRoomDetail : null;
            return me != null && me.generalInfo != null && me.generalInfo.playerRoomState == PlayerRoomState.PRS_Ready;
        }
    }

    /// <summary>
    /// Every player but the host is ready (observers do not count).
    /// </summary>
    public bool AllPlayerReaded()
    {
        if (room == null)
        {
            return false;
        }
        foreach (RoleRoomDetail detail in room.nRoomPlayers)
        {
            if (detail == null || detail.isHost || detail.RoleId == room.nHostID)
            {
                continue;
            }
            if (detail.generalInfo == null || detail.generalInfo.playerRoomState != PlayerRoomState.PRS_Ready)
            {
                return false;
            }
        }
        return true;
    }

    #region 房间通知
    void RefreshRoomInfo()
    {
        if (view == null || room == null)
        {
            return;
        }
        SongInfo song = null;
        if (room.nMusicId > 0)
        {
            song = MusicInfoManager.instance.GetSong(room.nMusicId, room.nDifficulty, room.playType);
        }
        string sceneName = room.nSceneID > 0 ? Singleton<StringTableReader>.instance.GetItem("scene_" + room.nSceneID) : LanguageManager.Get("Random");
        string sceneIcon = room.nSceneID > 0 ? SceneIconFolder + room.nSceneID : string.Empty;
        view.SetRoomInfo(room, song, sceneName, sceneIcon);
        view.SetChanged();
        view.SetStartState(AllPlayerReaded());
    }

    void ReadyChanged(long roleId)
    {
        if (view == null || room == null)
        {
            return;
        }
        RoleRoomDetail detail = room.GetRoleRoomDetailByRoleId(roleId);
        bool ready = detail != null && detail.generalInfo != null && detail.generalInfo.playerRoomState == PlayerRoomState.PRS_Ready;
        view.SetReadyState(roleId, ready);
        view.SetStartState(AllPlayerReaded());
    }

    void DetailChanged(RoleRoomDetail detail)
    {
        if (view != null && detail != null)
        {
            view.SetDetail(detail.RoleId, detail);
            view.SetStartState(AllPlayerReaded());
        }
    }

    void DetailRemoved(RoleRoomDetail detail)
    {
        if (view != null && detail != null)
        {
            view.SetDetail(detail.RoleId, null);
            view.SetStartState(AllPlayerReaded());
        }
    }

    void StartGameHandler()
    {
        if (view != null)
        {
            view.StartGame(true);
        }
    }
    #endregion

    #region 玩家操作
    /// <summary>
    /// Ready, or take it back when ready.
    /// </summary>
    public void ReadyOrCancleReady()
    {
        if (readyState)
        {
            new WaitForResp<GASCancelReadyReq, GASCancelReadyResp>(new GASCancelReadyReq { nRoleID = MyRoleId }, true);
        }
        else
        {
            new WaitForResp<GASReadyReq, GASReadyResp>(new GASReadyReq { nRoleID = MyRoleId }, true);
        }
    }

    /// <summary>
    /// Gets ready by itself (the auto-ready setting): a player who is not the host and not ready.
    /// </summary>
    public void AutoReady()
    {
        RoleRoomDetail me = room != null ? room.MyRoleRoomDetail : null;
        if (me == null || room.isHost || readyState || !room.nRoomPlayers.Contains(me))
        {
            return;
        }
        new WaitForResp<GASReadyReq, GASReadyResp>(new GASReadyReq { nRoleID = MyRoleId }, true);
    }

    /// <summary>
    /// The host starts the match once every player is ready.
    /// </summary>
    public void StartGame()
    {
        if (room == null || !room.isHost)
        {
            return;
        }
        if (!AllPlayerReaded())
        {
            Singleton<MessageBoxManager>.instance.ShowStringTableMessage("not_all_ready");
            return;
        }
        new WaitForResp<GASStartGameReq, GASStartGameResp>(new GASStartGameReq { nRoleID = MyRoleId }, true);
    }

    public void SelectTeam(Team team)
    {
        new WaitForResp<GASSetTeamReq, GASSetTeamResp>(new GASSetTeamReq { nRoleID = MyRoleId, team = team }, true);
    }

    /// <summary>
    /// A player becomes an observer, an observer a player.
    /// </summary>
    public void SetObserver()
    {
        RoleRoomDetail me = room != null ? room.MyRoleRoomDetail : null;
        if (me == null || me.generalInfo == null)
        {
            return;
        }
        GameMeans means = me.generalInfo.gameMeans == GameMeans.GAMEMEANS_OBSERVE ? GameMeans.GAMEMEANS_COMPETITION : GameMeans.GAMEMEANS_OBSERVE;
        new WaitForResp<GASUpdateGameMeansReq, GASUpdateGameMeansResp>(new GASUpdateGameMeansReq
        {
            nRoleID = MyRoleId,
            nDestRole = MyRoleId,
            gameMeans = means,
        }, true);
    }

    public void KickPlayer(long roleId)
    {
        SingletonMonoBehaviour<WaitingRoomManager>.instance.KickPlayer(roleId);
    }

    public void ExitRoom()
    {
        StartCoroutine(SingletonMonoBehaviour<WaitingRoomManager>.instance.ExitRoom());
    }

    /// <summary>
    /// The countdown is over: into the match.
    /// </summary>
    public void EnterGame()
    {
        SingletonBehaviour<GameManager>.instance.SetState(GameState.GamePlay);
    }

    /// <summary>
    /// Starts loading the outfits of the players while the countdown runs.
    /// </summary>
    public void PreLoadGameInfo()
    {
        if (room == null)
        {
            return;
        }
        foreach (RoleRoomDetail detail in room.nRoomPlayers)
        {
            if (detail == null || detail.player == null)
            {
                continue;
            }
            foreach (uint itemId in detail.player.avatarList)
            {
                SingletonMonoBehaviour<AvatarLoader>.instance.AddPendingLoad(itemId);
            }
        }
    }
    #endregion

    #region 房主设置
    /// <summary>
    /// The host renames the room.
    /// </summary>
    public void OpenModifyRoomInfoHandler()
    {
        if (!CheckHost())
        {
            return;
        }
        Singleton<MessageBoxManager>.instance.ShowTextInputBox(Singleton<StringTableReader>.instance.GetItem("modify_room_name"), room.nRoomName, RoomNameLimit, name =>
        {
            if (string.IsNullOrEmpty(name) || room == null)
            {
                return;
            }
            new WaitForResp<GASSetRoomBaseInfoReq, GASSetRoomBaseInfoResp>(new GASSetRoomBaseInfoReq
            {
                nRoleID = MyRoleId,
                szRoomName = name,
                szPassword = room.password,
            }, true);
        });
    }

    /// <summary>
    /// The next scene the room may use, then a random one.
    /// </summary>
    public void OpenChangeScene()
    {
        if (!CheckHost())
        {
            return;
        }
        int scene = Next(new List<int>(SingletonMonoBehaviour<WaitingRoomManager>.instance.sceneShowList), room.nSceneID, 0);
        ChangeGameInfo(room.nMusicId, scene, room.playType, room.mode);
    }

    /// <summary>
    /// The next music of the room's play type and difficulty, then a random one.
    /// </summary>
    public void OpenChangeMusic()
    {
        if (!CheckHost())
        {
            return;
        }
        List<int> musics = new List<int>();
        SongInfo[] songs = MusicInfoManager.instance.getSoundByTypeAndDif(room.playType, room.nDifficulty);
        if (songs != null)
        {
            foreach (SongInfo song in songs)
            {
                if (!musics.Contains(song.musicID))
                {
                    musics.Add(song.musicID);
                }
            }
        }
        int music = Next(musics, room.nMusicId, 0);
        ChangeGameInfo(music, room.nSceneID, room.playType, room.mode);
    }

    public void OpenChangePlayType()
    {
        if (!CheckHost())
        {
            return;
        }
        List<PlayType> types = new List<PlayType>(SingletonMonoBehaviour<WaitingRoomManager>.instance.modeshowList);
        PlayType type = Next(types, room.playType, types.Count > 0 ? types[0] : room.playType);
        ChangeGameInfo(room.nMusicId, room.nSceneID, type, room.mode);
    }

    public void OpenChangePlayMode()
    {
        if (!CheckHost())
        {
            return;
        }
        List<GamePlayMode> modes = new List<GamePlayMode>(SingletonMonoBehaviour<WaitingRoomManager>.instance.allPlayModes);
        GamePlayMode mode = Next(modes, room.mode, modes.Count > 0 ? modes[0] : room.mode);
        ChangeGameInfo(room.nMusicId, room.nSceneID, room.playType, mode);
    }

    void ChangeGameInfo(int musicId, int sceneId, PlayType playType, GamePlayMode mode)
    {
        SingletonMonoBehaviour<WaitingRoomManager>.instance.ChangeGameInfo(musicId, sceneId, playType, room.nDifficulty, mode);
    }

    bool CheckHost()
    {
        if (room == null)
        {
            return false;
        }
        if (!room.isHost)
        {
            Singleton<MessageBoxManager>.instance.ShowStringTableMessage("not_room_host");
            return false;
        }
        return true;
    }

    /// <summary>
    /// The value after current in the list; after the last one (or when current is not in it),
    /// wrap: the first value, or after the last one the wrap value when it is not in the list.
    /// </summary>
    static T Next<T>(List<T> values, T current, T wrap)
    {
        if (values.Count == 0)
        {
            return wrap;
        }
        int index = values.IndexOf(current);
        if (index < 0)
        {
            return values[0];
        }
        if (index + 1 < values.Count)
        {
            return values[index + 1];
        }
        return values.Contains(wrap) ? values[0] : wrap;
    }
    #endregion
}
