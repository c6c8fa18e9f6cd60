using System;
using System.Collections;
using System.Collections.Generic;
using sdolib;

/// <summary>
/// The first scene's script: connects the game to its server, logs in, and moves the game from one
/// GameState to another. Each change runs PreGameStateChangeAction before and GameStateChangeAction
/// after, with the old and the new state.
/// </summary>
public class GameManager : SingletonBehaviour<GameManager>
{
    /// <summary>
    /// The server link the scene hands over; with none the game runs standalone.
    /// </summary>
    public INetConnection connection;

    public GameState state = GameState.Login;
    public List<Action<GameState, GameState>> PreGameStateChangeAction = new List<Action<GameState, GameState>>();
    public List<Action<GameState, GameState>> GameStateChangeAction = new List<Action<GameState, GameState>>();

    // The states to go back to, the latest on top.
    readonly Stack<GameState> m_PreStates = new Stack<GameState>();
    // Loads and shows the scene and panels of the state that has one (the waiting room).
    BaseStateChangeControl m_StateControl;

    /// <summary>
    /// True from the moment a change is queued or begun until the new state is entered.
    /// </summary>
    public bool statePending { get; private set; }

    void Start()
    {
        if (connection != null)
        {
            NetworkManager.instance.Connect(connection);
        }
        StartCoroutine(Login());
    }

    IEnumerator Login()
    {
        SingletonMonoBehaviour<SDKManager>.instance.Login();
        yield return StartCoroutine(RoleManager.instance.LoadMyRole());
        InitDataLoaderInterface animations = SingletonMonoBehaviour<AnimationManager>.instance;
        animations.PreInit();
        animations.Load();
        while (animations.GetCurrent() < animations.GetAllCount())
        {
            yield return null;
        }
        RegisterProxies();
        yield return StartCoroutine(WaitForSetState(GameState.WorldMap));
        StartCoroutine(Singleton<GardenProxy>.instance.CaculateGardenCount());
    }

    /// <summary>
    /// Hooks each feature's proxy to the network and the game's events, as the login hands over to
    /// the world map. The proxies that register themselves when made are made here.
    /// </summary>
    void RegisterProxies()
    {
        _ = Singleton<AchievementProxy>.instance;
        _ = Singleton<AchievementListProxy>.instance;
        _ = Singleton<GuildProxy>.instance;
        _ = Singleton<GardenProxy>.instance;
        _ = Singleton<GardenEventProxy>.instance;
        _ = Singleton<StoreLobbyProxy>.instance;
        _ = Singleton<PokedexDetailProxy>.instance;
        Singleton<ActProxy>.instance.InitRegisterEvent();
        Singleton<ActOpenProxy>.instance.RegisterEvent();
        Singleton<ActRechangeProxy>.instance.RegisterEvent();
        Singleton<ReChangeGiftProxy>.instance.RegisterEvent();
        Singleton<StoreProxy>.instance.RegisterEvent();
        Singleton<AvatarStyleProxy>.instance.RegisterEvent();
        Singleton<ItemProxy>.instance.RegisterEvent();
        Singleton<ItemTipsProxy>.instance.RegisterEvent();
        Singleton<MissionProxy>.instance.RegisterEvent();
        Singleton<PlayerListProxy>.instance.RegisterEvent();
        Singleton<PokedexMainProxy>.instance.RegisterEvent();
        Singleton<RaffleProxy>.instance.RegisterEvent();
        Singleton<FlayStepGameProxy>.instance.RegisterEvent();
        Singleton<MarryActProxy>.instance.RegisterEvent();
        Singleton<RedPacketProxy>.instance.Register();
        SingletonMonoBehaviour<PhysicalBuyProxy>.instance.RegisterEvent();
        SingletonBehaviour<GVoiceManager>.instance.RegisterEvent();
        _ = SingletonMonoBehaviour<WaitingRoomManager>.instance;
        SingletonMonoBehaviour<ChatManager>.instance.RegisterEvent();
        _ = SingletonMonoBehaviour<FriendManager>.instance;
        StartCoroutine(Singleton<ActProxy>.instance.GetActivityInfoReq());
        StartCoroutine(Singleton<ActProxy>.instance.GetSpecialActInfoReq());
        StartCoroutine(Singleton<ItemProxy>.instance.Req_GetItemList());
        StartCoroutine(Singleton<MissionProxy>.instance.Req_GetCompleteTask());
        StartCoroutine(Singleton<MissionProxy>.instance.Req_GetResetTaskUse());
        StartCoroutine(Singleton<RaffleProxy>.instance.GetRaffleFrameInfoReq());
        StartCoroutine(Singleton<StoreProxy>.instance.Req_ExperInfo());
        StartCoroutine(Singleton<AchievementProxy>.instance.AchievementInfoReq(RoleManager.instance.RoleId));
        StartCoroutine(Singleton<FlayStepGameProxy>.instance.KiKiMapReq());
    }

    /// <summary>
    /// Queues the next state; SetState enters it.
    /// </summary>
    public void PreEnterState(GameState newState)
    {
        DebugerLog.Log("GameManager queued " + newState);
        statePending = true;
    }

    public void SetState(GameState newState)
    {
        StartCoroutine(WaitForSetState(newState));
    }

    /// <summary>
    /// Enters newState and ends once it is entered. Going to a state met on the way back there
    /// drops the states after it.
    /// </summary>
    public IEnumerator WaitForSetState(GameState newState)
    {
        GameState oldState = state;
        yield return StartCoroutine(ChangeState(newState));
        if (m_PreStates.Contains(newState))
        {
            while (m_PreStates.Pop() != newState)
            {
            }
        }
        else
        {
            m_PreStates.Push(oldState);
        }
    }

    /// <summary>
    /// Goes back to the state before this one.
    /// </summary>
    public void PreState()
    {
        StartCoroutine(PreStateCoroutine());
    }

    public IEnumerator PreStateCoroutine()
    {
        GameState back = m_PreStates.Count > 0 ? m_PreStates.Pop() : GameState.WorldMap;
        yield return StartCoroutine(ChangeState(back));
    }

    IEnumerator ChangeState(GameState newState)
    {
        GameState oldState = state;
        statePending = true;
        foreach (Action<GameState, GameState> action in PreGameStateChangeAction.ToArray())
        {
            action(oldState, newState);
        }
        // The old state's scene and panels go; the new state's load during this frame.
        if (m_StateControl != null)
        {
            m_StateControl.Quit();
            m_StateControl = null;
        }
        if (oldState == GameState.WorldMap && newState != GameState.WorldMap)
        {
            SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.WorldMapPanel);
        }
        yield return null;
        state = newState;
        statePending = false;
        if (newState == GameState.WorldMap)
        {
            // The world map's own panel is its scene's UI.
            SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.WorldMapPanel);
        }
        else if (newState == GameState.WaitingRoom)
        {
            m_StateControl = new WaitingRoomManager.ChageStateControl(oldState);
            yield return StartCoroutine(m_StateControl.Enter());
        }
        DebugerLog.Log("GameManager reached " + newState + " from " + oldState);
        foreach (Action<GameState, GameState> action in GameStateChangeAction.ToArray())
        {
            action(oldState, newState);
        }
    }
}
