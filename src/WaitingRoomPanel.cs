/*
 * Runs a multiplayer waiting-room dialog. It shows room, song, scene and mode details and fills
 * two recycled scroll lists, one for players and one for observers. User actions such as switching
 * team, readying or starting, kicking, toggling observer mode, opening the edit dialogs and moving
 * with the joystick go to the WaitingRoomProxy and Room3DProxy components that Awake adds to the
 * same object. Outside callers push state through SetRoomInfo, SetDetail, SetReadyState and
 * SetChanged, which mostly raise the observerChanged and playerChanged flags. Update then rebuilds
 * each flagged list at most once per frame, using the counts in WaitingRoomManager's current room
 * info. StartGame locks the buttons and runs a five-second countdown before the proxy enters the
 * game.
 */
using System.Collections.Generic;
using UnityEngine;

public class WaitingRoomPanel : BaseDialogPanel, IRoom3DProxy, IWaitingRoomProxy
{
    public UILabel RoomIndexLabel;

    public UILabel RoomNameLabel;

    public UILabel SongNameLabel;

    /// <summary>
    /// Host object for the looping horizontal LampPanel that SetRoomInfo starts over the song name.
    /// </summary>
    public UIPanel SongNameMask;

    public UILabel SceneNameLabel;

    public UILabel ModeNameLabel;

    public UIButton teamBtn;

    /// <summary>
    /// Handed to the MyItemBufferList of every rendered row.
    /// </summary>
    public Transform tipParent;

    public UIButton StartBtn;

    public UIButton observerBtn;
    
    /// <summary>
    /// Recycled list for observers; its rows are filled by ObserverWrapRenderHandler through
    /// onInitializeItem.
    /// </summary>
    public UIWrapContentEx obersverWrap;
    /// <summary>
    /// Recycled list for players; its rows are filled by PlayerWrapRenderHandler through
    /// onInitializeItem.
    /// </summary>
    public UIWrapContentEx playerWrap;

    private WaitingRoomProxy proxy;
    private Room3DProxy room3DProxy;

    /// <summary>
    /// Room data last accepted by SetRoomInfo, read by the row renderers and ChangeTeam. Update
    /// takes its list counts from WaitingRoomManager.instance.roomInfo instead, so both are
    /// expected to describe the same room.
    /// </summary>
    RoomInfo mRoominfo;
    public JoyStickEx joyStick;
    
    /// <summary>
    /// Both flags start true, so the first Update builds both lists without waiting for an outside
    /// call.
    /// </summary>
    private bool observerChanged = true;
    private bool playerChanged = true;

    /// <summary>
    /// Explicit IRoom3DProxy member with an empty body, so sitting has no effect on this panel.
    /// </summary>
    void IRoom3DProxy.SitDown(bool sit)
    {
    }

    protected override void Awake()
    {
        // The proxies are added before any handler is wired, because Start subscribes observerBtn
        // directly to proxy.SetObserver.
        proxy = gameObject.AddComponent<WaitingRoomProxy>();
        room3DProxy = gameObject.AddComponent<Room3DProxy>();
        base.Awake();

        EventDelegate.Add(teamBtn.onClick, ChangeTeam);

        obersverWrap.onInitializeItem += ObserverWrapRenderHandler;
        playerWrap.onInitializeItem += PlayerWrapRenderHandler;

        // Both lists start at zero items; Update later resets them to the real player and observer
        // counts.
        playerWrap.ResetContent(0,true,false);
        obersverWrap.ResetContent(0,true, false);
    }


    /// <summary>
    /// Maps a list slot to nRoomObservers. A slot past the end of the list gets null, which hides
    /// the row: with 3 observers, realIndex 4 is hidden. Before SetRoomInfo has run, the row is
    /// left untouched.
    /// </summary>
    private void ObserverWrapRenderHandler(GameObject go, int realIndex, int rowIndex)
    {
        if (mRoominfo == null)
        {
            return;
        }
        List<RoleRoomDetail> list = mRoominfo.nRoomObservers;
        if (list.Count > realIndex)
        {
            PlayerWrapRenderHandler(go, list[realIndex]);
        }
        else
        {
            PlayerWrapRenderHandler(go, null);
        }
    }

    /// <summary>
    /// Same slot-to-entry mapping as the observer handler, but over nRoomPlayers.
    /// </summary>
    private void PlayerWrapRenderHandler(GameObject go, int realIndex, int rowIndex)
    {
        if (mRoominfo == null)
        {
            return;
        }
        List<RoleRoomDetail> list = mRoominfo.nRoomPlayers;
        if (list.Count > realIndex)
        {
            PlayerWrapRenderHandler(go, list[realIndex]);
        }
        else
        {
            PlayerWrapRenderHandler(go, null);
        }
    }

    /// <summary>
    /// Fills one row for either list from a RoleRoomDetail, or hides the row when the detail is
    /// null. Every child lookup is by object name, so the row prefab must contain those names.
    /// </summary>
    private void PlayerWrapRenderHandler(GameObject go, RoleRoomDetail detail)
    {
        if (detail != null)
        {
            Utility.Show(go, true);
            // The item-buffer tip is optional per row and is only configured when present.
            var tip = go.GetComponentInChildren<MyItemBufferList>();
            if (tip != null)
            {
                tip.RoleId = detail.generalInfo.nRoleID;
                tip.tipParent = tipParent;
            }

            UILabel nameLabel = GameUtils.GetComponentInChildrenByName<UILabel>(go, "NameLabel");
            NGUIUtil.SetRoleName(nameLabel, detail.player.RoleID);
            UILabel levelLabel = GameUtils.GetComponentInChildrenByName<UILabel>(go, "LevelLabel");
            levelLabel.text = detail.player.LevelString;

            UITexture photoIcon = GameUtils.GetComponentInChildrenByName<UITexture>(go, "PhotoIcon");
            NGUIUtil.SetRolePhotoIcon(photoIcon, detail.player.RoleID);
            
            // The detail is stored on the photo through UserData, so the one shared
            // RoleClickHandler can tell which row was clicked.
            UIEventListener.Get(photoIcon.gameObject).onClick = RoleClickHandler;
            UserData.Get(photoIcon.gameObject).obj = detail;
            
            UILabel stateLabel = GameUtils.GetComponentInChildrenByName<UILabel>(go, "StateLabel");
            // State priority is host, then ready, then busy. Colours 0, 1 and 2 are read from
            // ColorStorage, so that component needs at least three entries.
            if (stateLabel != null)
            {
                ColorStorage colorGroup = stateLabel.GetComponent<ColorStorage>();
                if (detail.isHost)
                {
                    stateLabel.color = colorGroup.colors[0];
                    stateLabel.text = StringTableReader.instance.GetItem("room_host"); //"队长";
                }
                else if (detail.generalInfo.playerRoomState == SDO.PlayerRoomState.PRS_Ready)
                {
                    stateLabel.color = colorGroup.colors[1];
                    stateLabel.text = StringTableReader.instance.GetItem("ready"); //"准备";
                }
                else
                {
                    stateLabel.color = colorGroup.colors[2];
                    stateLabel.text = StringTableReader.instance.GetItem("busy"); //"繁忙";
                }
            }

            UIButton kickPlayerBtn = GameUtils.GetComponentInChildrenByName<UIButton>(go, "KickPlayerBtn");
            if (mRoominfo != null)
            {
                // The kick button appears only on rows that are neither the local role nor flagged
                // bIsHost. Otherwise its click handler is cleared so a reused row cannot kick with
                // stale data.
                if (detail.generalInfo.nRoleID != RoleManager.instance.RoleId && !detail.generalInfo.bIsHost)
                {
                    Utility.Show(kickPlayerBtn.gameObject, true);

                    UIEventListener.Get(kickPlayerBtn.gameObject).onClick = KickPlayerHandler;
                    // KickPlayerHandler reads this detail back to find the target role.
                    UserData.Get(kickPlayerBtn.gameObject).obj = detail;
                }
                else
                {
                    Utility.Hide(kickPlayerBtn.gameObject);
                    UIEventListener.Get(kickPlayerBtn.gameObject).onClick = null;
                }

                UISprite teamBg = GameUtils.GetComponentInChildrenByName<UISprite>(go, "teamBg");
                if (teamBg != null)
                {
                    // Team backgrounds appear only in team rooms. Any team other than red shows
                    // the blue background.
                    if (mRoominfo.HasTeam)
                    {
                        Utility.Show(teamBg.gameObject, true);
                        if (detail.generalInfo.team == SDO.Team.T_Red)
                        {
                            teamBg.spriteName = "red_bg";
                        }
                        else
                        {
                            teamBg.spriteName = "blue_bg";
                        }
                    }
                    else
                    {
                        Utility.Hide(teamBg.gameObject);
                    }
                }
            }
        }
        else
        {
            Utility.Hide(go);
        }
    }
    void KickPlayerHandler(GameObject go)
    {
        // The cast relies on the RoleRoomDetail stored on the button when the row was rendered.
        RoleRoomDetail roomDetail = (RoleRoomDetail) UserData.Get(go).obj;
        proxy.KickPlayer(roomDetail.player.RoleID);
    }

    void RoleClickHandler(GameObject go)
    {
        RoleRoomDetail roomDetail = (RoleRoomDetail) UserData.Get(go).obj;
        RoleManager.instance.ShowRoomSimplePlayerInfo(roomDetail.player.RoleID);
    }


    void Start()
    {
        // Joystick input moves and stops the local role through Room3DProxy.
        joyStick.OnMoveAction += OnMoveAction;
        joyStick.OnStopAction += OnMoveStop;
        
        UIButton modifyBtn = GameUtils.GetComponentInChildrenByName<UIButton>(gameObject, "ModifyBtn");
        EventDelegate.Add(modifyBtn.onClick, modifyRoomInfoHandler);
        EventDelegate.Add(observerBtn.onClick, proxy.SetObserver);

        // Auto-ready applies only to a non-host whose auto-preparation setting is on for the
        // current user. A host never auto-readies here.
        if (WaitingRoomManager.instance.roomInfo.isHost == false && GameSetting.GetBooleanSetting(GameSetting.SettingType.Setting_Game_Autopreparation, Const.UserId))
        {
            proxy.AutoReady();
        }
    }


    void OnMoveAction(Vector3 dir)
    {
        room3DProxy.MyRoleMove(dir, 1);
    }

    void OnMoveStop()
    {
        room3DProxy.MyRoleStop();
    }

    void SelectRedGroup()
    {
        proxy.SelectTeam(SDO.Team.T_Red);
    }

    void SelectBlueGrounp()
    {
        proxy.SelectTeam(SDO.Team.T_Blue);
    }

    /// <summary>
    /// Toggles the local role's team: red goes to blue and any other team goes to red. It reads
    /// mRoominfo, so SetRoomInfo must already have run.
    /// </summary>
    public void ChangeTeam()
    {
        if (mRoominfo.MyRoleRoomDetail.generalInfo.team == SDO.Team.T_Red)
        {
            SelectBlueGrounp();
        }
        else
        {
            SelectRedGroup();
        }
    }

    /// <summary>
    /// Fills the RoleName and RoleLevel children of g with the nickname and level from p's public
    /// info.
    /// </summary>
    void setPlayerInfo(GameObject g, PlayerData p)
    {
        UILabel roleName = g.transform.FindChild("RoleName").gameObject.GetComponent<UILabel>();
        roleName.text = p.publicInfo.Nick;
        UILabel roleLevel = g.transform.FindChild("RoleLevel").gameObject.GetComponent<UILabel>();
        roleLevel.text = p.publicInfo.Level.ToString();
    }

    /// <summary>
    /// Closing does not call base.Close; it asks the proxy to leave the room.
    /// </summary>
    public override void Close()
    {
        proxy.ExitRoom();
    }

    public void StartGameClickHandler()
    {
        // Pressing start or ready ends the create-room guide step, if that step is active.
        if (Singleton<GuideProxy>.instance.curType == GuideType.CreateRoom)
        {
            Singleton<GuideProxy>.instance.curType = GuideType.TypeNull;
        }
        
        // The host starts the game; any other member toggles ready through the proxy.
        if (WaitingRoomManager.instance.roomInfo.isHost)
        {
            proxy.StartGame();
        }
        else
        {
            proxy.ReadyOrCancleReady();
        }
    }

    void modifyRoomInfoHandler()
    {
        proxy.OpenModifyRoomInfoHandler();
    }

    public void OpenChangeScene()
    {
        proxy.OpenChangeScene();
    }

    public void OpenChangeMusic()
    {
        proxy.OpenChangeMusic();
    }

    public void OpenChangePlayType()
    {
        proxy.OpenChangePlayType();
    }

    public void OpenChangePlayMode()
    {
        proxy.OpenChangePlayMode();
    }

    public void SetRoomInfo(RoomInfo roomInfo)
    {
        // A null argument leaves both mRoominfo and the labels unchanged.
        if (roomInfo == null)
        {
            return;
        }
        mRoominfo = roomInfo;
        RoomIndexLabel.text = WaitingRoomManager.GetRoomIdString(roomInfo.nRoomId);

        RoomNameLabel.text = roomInfo.nRoomName;

        // The team button is visible only in team rooms.
        if (roomInfo.HasTeam)
        {
            Utility.Show(teamBtn.gameObject, true);
        }
        else
        {
            Utility.Hide(teamBtn.gameObject);
        }
    }

    /// <summary>
    /// Sets only the local start button text. A host always sees StartGame; others see CancleGame
    /// while ready and ReadyGame otherwise.
    /// </summary>
    public void SetReadyState(bool ready)
    {
        UILabel btnLabel = StartBtn.GetComponentInChildren<UILabel>();
        if (WaitingRoomManager.instance.roomInfo.isHost)
        {
            btnLabel.text = LanguageManager.Get("StartGame");
        }
        else if (ready)
        {
            btnLabel.text = LanguageManager.Get("CancleGame");
        }
        else
        {
            btnLabel.text = LanguageManager.Get("ReadyGame");
        }
    }

    /// <summary>
    /// Only a change for the local role updates the button text, but a change for any role marks
    /// the player list dirty. The next Update then re-renders the rows and re-checks whether
    /// everyone is ready.
    /// </summary>
    public void SetReadyState(long RoleId, bool ready)
    {
        if (RoleId == RoleManager.instance.RoleId)
        {
            SetReadyState(ready);
        }

        playerChanged = true;
    }


    /// <summary>
    /// Shows the AllReadyEffect object only while the proxy reports every player ready. It runs
    /// from Update right after the player list is rebuilt.
    /// </summary>
    void CheckAllReady()
    {
        GameObject allReadyLabel = GameUtils.FindGameObjectInChildrenByName(gameObject, "AllReadyEffect");
        if (proxy.AllPlayerReaded())
        {
            Utility.Show(allReadyLabel, true);
        }
        else
        {
            Utility.Hide(allReadyLabel);
        }
    }

    public void SetStartState(bool start)
    {
    }

    /// <summary>
    /// Full refresh: the basic room labels come first, then difficulty, scene, song, the looping
    /// song-name scroller, start button text, mode label, and finally the local role's observer
    /// state.
    /// </summary>
    public void SetRoomInfo(RoomInfo roomInfo, SongInfo song, string sceneName, string sceneIcon)
    {
        SetRoomInfo(roomInfo);
        if (roomInfo != null)
        {
            UISprite difficultyImage = GameUtils.GetComponentInChildrenByName<UISprite>(gameObject, "Difficulty");
            if (difficultyImage != null)
            {
                // Hard uses the "diffectmode" sprite. Any other difficulty leaves the sprite as it
                // was.
                if (roomInfo.nDifficulty == SongDifficulty.Easy)
                {
                    difficultyImage.spriteName = "easymode";
                }
                else if (roomInfo.nDifficulty == SongDifficulty.Normal)
                {
                    difficultyImage.spriteName = "normalmode";
                }
                else if (roomInfo.nDifficulty == SongDifficulty.Hard)
                {
                    difficultyImage.spriteName = "diffectmode";
                }
            }

            UITexture sceneImage = GameUtils.GetComponentInChildrenByName<UITexture>(gameObject, "SceneIcon");
            if (sceneImage != null)
            {
                NGUIUtil.SetUITexturePath(sceneImage, sceneIcon);
            }
            SceneNameLabel.text = sceneName;
            UITexture songImage = GameUtils.GetComponentInChildrenByName<UITexture>(gameObject, "SongIcon");
            // A null song means a random song. The label becomes Random with the room difficulty,
            // and the song icon is hidden. A real song shows its name and difficultyStr, e.g.
            // "Name(Hard)".
            if (song != null)
            {
                SongNameLabel.text = string.Format("{0}({1})",song.songName,song.difficultyStr);
                if (songImage != null)
                {
                    // The song icon is loaded from Icon/song/ plus the song's fileName.
                    var path = "Icon/song/"+ song.fileName;
                    NGUIUtil.SetUITexturePath( songImage, path);
                    Utility.Show(songImage.gameObject,true);
                }
            }
            else
            {
                SongNameLabel.text = string.Format("{0}({1})",LanguageManager.Get("Random"), SongInfo.GetDifficultyHumanStr(roomInfo.nDifficulty));
                if (songImage != null)
                {
                   Utility.Hide(songImage.gameObject);
                }

            }
            // The LampPanel is started again on every call, with a value of 5 and horizontal
            // movement, set to loop.
            LampPanel lamp = LampPanel.Begin(SongNameMask.gameObject, 5, LampPanel.Movement.Horizontal);
            lamp.style = UITweener.Style.Loop;
            

            if (StartBtn != null)
            {
                UILabel btnLabel = StartBtn.GetComponentInChildren<UILabel>();
                if (btnLabel != null)
                {
                    // Standalone mode shows StartGame even to a non-host. Otherwise the label
                    // follows the proxy's readyState.
                    if (roomInfo.isHost == true || Const.standAlone)
                    {
                        btnLabel.text = LanguageManager.Get("StartGame");
                    }
                    else if (proxy.readyState == true)
                    {
                        btnLabel.text = LanguageManager.Get("CancleGame");
                    }
                    else
                    {
                        btnLabel.text = LanguageManager.Get("ReadyGame");
                    }
                }
            }
            // Both string-table keys are built by appending a suffix to the value's text: playType
            // plus "Mode", and mode plus "GameMode_S".
            string modeString = string.Format("{0}({1})", StringTableReader.instance.GetItem(roomInfo.playType + "Mode"), StringTableReader.instance.GetItem(roomInfo.mode + "GameMode_S"));
            ModeNameLabel.text = modeString;
        }
        else
        {
            SceneNameLabel.text = LanguageManager.Get("Random");
            SongNameLabel.text = LanguageManager.Get("Random");
        }

        // After any refresh, the local role's own detail updates the observer button label and the
        // gray state of the start button.
        RoleRoomDetail bean = mRoominfo.GetRoleRoomDetailByRoleId(RoleManager.instance.RoleId);
        if (bean != null)
        {
            CheckObserver(bean);
        }
    }

    /// <summary>
    /// When state is true, every button is disabled except those inside a ChatBoxControl, so chat
    /// keeps working. Preloading and the countdown run whatever state is.
    /// </summary>
    public void StartGame(bool state)
    {
        var allButtons = GetComponentsInChildren<UIButton>();
        foreach (var button in allButtons)
        {
            if (NGUITools.FindInParents<ChatBoxControl>(button.gameObject))
            {
                continue;
            }
            button.isEnabled = !state;
        }
        proxy.PreLoadGameInfo();
        // Background music is lowered during the countdown and restored in the completion
        // callback, just before the proxy enters the game.
        AudioManager.instance.ReduceBGVolume(0.2f);
        MessageBoxManager.instance.ShowCountDown(5, delegate ()
        {
            AudioManager.instance.ResetBGVolume();
            proxy.EnterGame();
        }, (t /* t[秒] 距离倒数完成的时间（秒）*/)=>{
            // The sound name uses 5 minus t; for example, t = 3 plays effect/countdown2.
            AudioManager.instance.PlayCommonSoundEffect("effect/countdown"+(5-t));
        });
    }

    /// <summary>
    /// Marks both lists dirty even for a null detail. A non-null detail for the local role also
    /// updates the observer and team buttons.
    /// </summary>
    public void SetDetail(long roleId, RoleRoomDetail detail)
    {
        playerChanged = true;
        observerChanged = true;
        
        if (detail == null)
        {
            return;
        }
        CheckObserver(detail);
        CheckTeam(detail);
    }

    private void CheckObserver(RoleRoomDetail detail)
    {
        if (detail.generalInfo.nRoleID == RoleManager.instance.RoleId)
        {
            // In GM_Join the observer button reads SetJoinState and the start button is grayed.
            // Any other means shows SetObserverState and removes the gray.
            bool isJoin = detail.generalInfo.gameMeans == SDO.GameMeans.GM_Join;
            UILabel label = GameUtils.GetComponentInChildrenByName<UILabel>(observerBtn, "Label");
            label.text = StringTableReader.instance.GetItem(isJoin ? "SetJoinState" : "SetObserverState");
            UIGrayWidget.Get(StartBtn.gameObject).Gray = isJoin;
        }
    }

    private void CheckTeam(RoleRoomDetail detail)
    {
        if (detail.generalInfo.nRoleID == RoleManager.instance.RoleId)
        {
            SetSelfTeam(detail.generalInfo.team);
        }
    }

    /// <summary>
    /// Blue gets the blue sprite and "B"; any other team gets red and "R". The sprite name is
    /// copied to the normal, hover and pressed states so the button keeps its team colour in every
    /// state.
    /// </summary>
    private void SetSelfTeam(SDO.Team team)
    {
        UISprite up = teamBtn.GetComponent<UISprite>();
        UILabel label = GameUtils.GetComponentInChildrenByName<UILabel>(teamBtn, "Label");
        if (team == SDO.Team.T_Blue)
        {
            up.spriteName = "btn_blue_up";
            label.text = "B";
        }
        else
        {
            up.spriteName = "btn_red_up";
            label.text = "R";
        }
        teamBtn.normalSprite = teamBtn.hoverSprite = teamBtn.pressedSprite = up.spriteName;
    }

    /// <summary>
    /// Forces both lists to rebuild on the next Update.
    /// </summary>
    public void SetChanged()
    {
        observerChanged = true;
        playerChanged = true;
    }

    /// <summary>
    /// However many changes were flagged since the last frame, each list is rebuilt at most once,
    /// using counts from WaitingRoomManager's room info.
    /// </summary>
    void Update()
    {
        if (observerChanged)
        {
            obersverWrap.ResetContent(WaitingRoomManager.instance.roomInfo.nRoomObservers.Count , false, false);
            observerChanged = false;
        }
        
        if (playerChanged)
        {
            playerWrap.ResetContent(WaitingRoomManager.instance.roomInfo.nRoomPlayers.Count , false, false);
            // Readiness is re-checked only together with a player-list rebuild.
            CheckAllReady();
            playerChanged = false;
        }
    }
}
