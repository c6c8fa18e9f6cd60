using System;
using System.Collections;
using System.Collections.Generic;
using SDO;
using UnityEngine;
using sdolib;

/// <summary>
/// Loads and runs the match the player is in. LoadGame takes the match (a BaseGameInfo), shows the
/// match's loading screen, makes the match's mode control from its prefab and has it load its
/// assets. Once they have loaded the game enters GameState.GamePlay, the state the room queued
/// (at once if the room already entered it), and the match is shown and its flow started.
/// Leaving the GamePlay state takes the match down. The events tell the match's panels and mode
/// control what happens in play.
/// </summary>
public class GamePlayManager : SingletonMonoBehaviour<GamePlayManager>
{
    /// <summary>
    /// Where the mode controls' prefabs are, each named after its script.
    /// </summary>
    public const string ModeControlFolder = "GamePlay/";

    /// <summary>
    /// The mode control of each kind of match, by the name of its game info class.
    /// </summary>
    static readonly Dictionary<string, string> s_ModeControls = new Dictionary<string, string>
    {
        { "GameInfo", "NormalModeControl" },
        { "WeddingCgGameInfo", "WeddingCGControl" },
    };

    /// <summary>
    /// The "go" of the start: play begins.
    /// </summary>
    public event Action ReayGo;

    /// <summary>
    /// The show time of the song begins (true) or ends (false).
    /// </summary>
    public event Action<bool> ShowTime;

    /// <summary>
    /// The fever of a long combo begins or ends.
    /// </summary>
    public event Action<bool> FeverTime;

    /// <summary>
    /// The bonus part begins or ends.
    /// </summary>
    public event Action<bool> BonusShow;

    /// <summary>
    /// The local player's combo count changed (0: the combo broke).
    /// </summary>
    public event Action<int> ComboChange;

    /// <summary>
    /// The local player's score: its gain as each round's result comes, or as the client counts
    /// it in a standalone match.
    /// </summary>
    public event Action<int> ScoreChange;

    /// <summary>
    /// The judgement of a note the local player played, with its score.
    /// </summary>
    public event Action<CheckType, int> PlayerResult;

    /// <summary>
    /// A round ended, as the client counts it in a standalone match.
    /// </summary>
    public event Action<RoundResult> RoundEnd;

    BaseGameInfo m_GameInfo;
    SongInfo m_Song;
    BaseModeControl m_ModeControl;
    GamePlayControl m_PlayControl;
    Coroutine m_Loading;
    bool m_Loaded;
    bool m_LoadError;
    bool m_Entering;
    bool m_Shown;
    bool m_Stopped;
    bool m_ExitOnEnter;

    /// <summary>
    /// The match loaded or playing, or null.
    /// </summary>
    public BaseGameInfo baseGameInfo
    {
        get { return m_GameInfo; }
    }

    /// <summary>
    /// The dance match loaded or playing, or null (also for another kind of match).
    /// </summary>
    public GameInfo mGameInfo
    {
        get { return m_GameInfo as GameInfo; }
    }

    /// <summary>
    /// The song of the dance match, or null.
    /// </summary>
    public SongInfo currentSong
    {
        get { return m_Song; }
    }

    /// <summary>
    /// The match's mode control, or null.
    /// </summary>
    public BaseModeControl modeControl
    {
        get { return m_ModeControl; }
    }

    /// <summary>
    /// The play of the dance match's song, or null.
    /// </summary>
    public GamePlayControl gamePlayContrl
    {
        get { return m_PlayControl; }
    }

    protected override void Awake()
    {
        base.Awake();
        GameManager game = SingletonBehaviour<GameManager>.instance;
        WeakAction.Add<GameState, GameState>(game.PreGameStateChangeAction, OnPreStateChange);
        WeakAction.Add<GameState, GameState>(game.GameStateChangeAction, OnStateChange);
    }

    void OnDestroy()
    {
        if (SingletonBehaviour<GameManager>.hasInstance())
        {
            GameManager game = SingletonBehaviour<GameManager>.instance;
            game.PreGameStateChangeAction.Remove(OnPreStateChange);
            game.GameStateChangeAction.Remove(OnStateChange);
        }
    }

    /// <summary>
    /// Loads the match, in place of any match loaded before. A match that cannot be loaded (no
    /// mode control for it, or a dance match whose song is unknown) sets the load error: the game
    /// then does not enter, or goes back from, the GamePlay state, until clearLoadError.
    /// </summary>
    public void LoadGame(BaseGameInfo gameInfo)
    {
        ClearGame();
        m_GameInfo = gameInfo;
        m_Loaded = false;
        m_Shown = false;
        m_Stopped = false;
        m_ExitOnEnter = false;
        SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.GamePlayLoadingPanel);

        GameInfo danceInfo = gameInfo as GameInfo;
        if (danceInfo != null)
        {
            m_Song = Singleton<MusicInfoManager>.instance.GetSongInfo(danceInfo.nSongID);
            if (m_Song == null)
            {
                LoadFailed("Song not found: " + danceInfo.nSongID);
                return;
            }
            m_PlayControl = new GamePlayControl(danceInfo);
        }

        m_ModeControl = CreateModeControl(gameInfo);
        if (m_ModeControl == null)
        {
            LoadFailed("No mode control for " + (gameInfo != null ? gameInfo.GetType().Name : "null"));
            return;
        }
        m_Loading = StartCoroutine(LoadAssets());
    }

    /// <summary>
    /// Forgets a load error, before the next match is loaded.
    /// </summary>
    public void clearLoadError()
    {
        m_LoadError = false;
    }

    /// <summary>
    /// Takes the match's loading screen away.
    /// </summary>
    public void CloseLoading()
    {
        SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.GamePlayLoadingPanel);
    }

    /// <summary>
    /// The mode control tells that the match is over. Play is no longer paused.
    /// </summary>
    public void StopGame()
    {
        m_Stopped = true;
        Time.timeScale = 1f;
    }

    /// <summary>
    /// Play goes on after a pause: game time runs again.
    /// </summary>
    public void UnPause()
    {
        Time.timeScale = 1f;
    }

    /// <summary>
    /// Leaves the match at once: the game goes back to the state before it (which takes the match
    /// down); a match still loading is dropped.
    /// </summary>
    public void ExitGame()
    {
        GameManager game = SingletonBehaviour<GameManager>.instance;
        if (m_Entering)
        {
            // The change into the state goes on; the game goes back once it has ended.
            m_ExitOnEnter = true;
            ClearGame();
        }
        else if (game.state == GameState.GamePlay)
        {
            game.PreState();
        }
        else
        {
            ClearGame();
        }
    }

    /// <summary>
    /// The play tells the "go" of the start.
    /// </summary>
    internal void OnReadyGo()
    {
        if (ReayGo != null)
        {
            ReayGo();
        }
    }

    /// <summary>
    /// A round's result gives the local player's score gain.
    /// </summary>
    internal void OnScoreChange(int score)
    {
        if (ScoreChange != null)
        {
            ScoreChange(score);
        }
    }

    /// <summary>
    /// The dance tells where the song's show time begins and ends.
    /// </summary>
    internal void OnShowTime(bool show)
    {
        if (ShowTime != null)
        {
            ShowTime(show);
        }
    }

    BaseModeControl CreateModeControl(BaseGameInfo gameInfo)
    {
        string name;
        if (gameInfo == null || !s_ModeControls.TryGetValue(gameInfo.GetType().Name, out name))
        {
            return null;
        }
        GameObject prefab = Singleton<ResourceManager>.instance.LoadForFile(ModeControlFolder + name);
        if (prefab == null)
        {
            return null;
        }
        // The mode control sets itself up from the game info as it wakes.
        GameObject go = (GameObject)Instantiate(prefab);
        go.name = name;
        go.transform.parent = transform;
        BaseModeControl control = go.GetComponent<BaseModeControl>();
        if (control == null)
        {
            Destroy(go);
        }
        return control;
    }

    /// <summary>
    /// Waits for what the mode control asks for as it loads, then enters the GamePlay state (or
    /// shows the match when the state is entered or being entered).
    /// </summary>
    IEnumerator LoadAssets()
    {
        ResourceManager resources = Singleton<ResourceManager>.instance;
        resources.BeginRecord();
        m_ModeControl.LoadAssets();
        resources.EndRecord();
        List<string> pending = resources.GetRecords(true);
        // Each asset counts once it has completed (its taker may remove it from the cache then).
        Action<string> completed = name => pending.Remove(name);
        resources.AssetDownloadComplete += completed;
        // At least one frame passes, so the room has queued or begun the state change first.
        do
        {
            yield return null;
        }
        while (pending.Count > 0);
        resources.AssetDownloadComplete -= completed;

        m_Loading = null;
        m_Loaded = true;
        GameManager game = SingletonBehaviour<GameManager>.instance;
        if (m_Entering)
        {
            // The change under way shows the match.
        }
        else if (game.state == GameState.GamePlay)
        {
            ShowGame();
        }
        else
        {
            game.SetState(GameState.GamePlay);
        }
    }

    void ShowGame()
    {
        if (m_Shown || m_ModeControl == null)
        {
            return;
        }
        m_Shown = true;
        m_ModeControl.ShowGame();
        // The arena's match shows the versus HUD too.
        if (SingletonMonoBehaviour<AmusementCenterManager>.instance.restore == AmusementCenterManager.AmusementType.Arena)
        {
            SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.PKGamePlayPanel);
        }
        // A standalone match starts its flow itself; otherwise play starts once its panels, opened
        // now, have started and listen.
        StartCoroutine(StartGameFlow());
    }

    IEnumerator StartGameFlow()
    {
        yield return null;
        if (m_ModeControl != null && !m_ModeControl.flowRunning)
        {
            m_ModeControl.StartGameFlow(0);
        }
    }

    void LoadFailed(string reason)
    {
        DebugerLog.LogError("GamePlayManager: " + reason);
        m_LoadError = true;
        ClearGame();
        GameManager game = SingletonBehaviour<GameManager>.instance;
        if (game.state == GameState.GamePlay && !m_Entering)
        {
            game.PreState();
        }
    }

    void OnPreStateChange(GameState oldState, GameState newState)
    {
        if (newState == GameState.GamePlay)
        {
            m_Entering = true;
        }
    }

    void OnStateChange(GameState oldState, GameState newState)
    {
        if (newState == GameState.GamePlay)
        {
            m_Entering = false;
            if (m_LoadError || m_ExitOnEnter)
            {
                m_ExitOnEnter = false;
                StartCoroutine(LeaveGamePlay());
            }
            else if (m_Loaded)
            {
                ShowGame();
            }
        }
        else if (oldState == GameState.GamePlay)
        {
            ClearGame();
        }
    }

    /// <summary>
    /// Goes back from the GamePlay state, with no match to show (it could not be loaded, or was
    /// left), once the change into it has ended.
    /// </summary>
    IEnumerator LeaveGamePlay()
    {
        yield return null;
        GameManager game = SingletonBehaviour<GameManager>.instance;
        if (game.state == GameState.GamePlay)
        {
            game.PreState();
        }
    }

    /// <summary>
    /// Takes the match down: stops it if it is still on, closes its panels and loading screen,
    /// removes its mode control, gives the music back and lets game time run.
    /// </summary>
    void ClearGame()
    {
        if (m_Loading != null)
        {
            StopCoroutine(m_Loading);
            m_Loading = null;
        }
        if (m_ModeControl != null)
        {
            if (m_Shown && !m_Stopped)
            {
                m_ModeControl.StopGame();
            }
            UIManager ui = SingletonBehaviour<UIManager>.instance;
            ClosePanel(ui, m_ModeControl.UIName);
            ClosePanel(ui, m_ModeControl.ResultUIName);
            ClosePanel(ui, UIPath.PKGamePlayPanel);
            if (m_PlayControl != null)
            {
                ClosePanel(ui, m_PlayControl.UIName);
            }
            Destroy(m_ModeControl.gameObject);
        }
        m_ModeControl = null;
        m_PlayControl = null;
        m_GameInfo = null;
        m_Song = null;
        m_Loaded = false;
        m_Shown = false;
        CloseLoading();
        SingletonMonoBehaviour<MusicBoxManager>.instance.TakeOverControl(false);
        Time.timeScale = 1f;
    }

    static void ClosePanel(UIManager ui, string path)
    {
        if (!string.IsNullOrEmpty(path))
        {
            ui.DestroyPanel(path);
        }
    }
}
