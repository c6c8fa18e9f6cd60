using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs one kind of match (GamePlayManager makes it from its prefab for the game info it loads).
/// On Awake it takes the server's notifications (each reaches its method named after the
/// notification's type) and sets the match up (InitGameFlow); GamePlayManager then has it load its
/// assets (LoadAssets) and, once the game state is entered, show the match (ShowGame).
/// StartGameFlow then runs the match's flow: steps that run one after the other, each a coroutine
/// that AddFlows adds; the first readies the stage (InitStage, Idle) and waits for the start time.
/// </summary>
public abstract class BaseModeControl : ObserverMonoBehaviour
{
    /// <summary>
    /// The effect on the dancers' hands while they dance.
    /// </summary>
    public GameObject HandEffect;

    /// <summary>
    /// The effect under the dancers' feet as they step.
    /// </summary>
    public GameObject TrampleEffect;

    readonly List<IEnumerator> m_Flows = new List<IEnumerator>();
    Coroutine m_FlowRoutine;
    bool m_FlowRunning;
    long m_StartTime;

    /// <summary>
    /// The panel of the match while it plays (none when empty).
    /// </summary>
    public abstract string UIName { get; }

    /// <summary>
    /// The panel that shows the match's result (none when empty).
    /// </summary>
    public abstract string ResultUIName { get; }

    /// <summary>
    /// True from StartGameFlow until its last step has run (or StopFlow).
    /// </summary>
    public bool flowRunning
    {
        get { return m_FlowRunning; }
    }

    protected virtual void Awake()
    {
        NetWorkComp net = GetComponent<NetWorkComp>();
        if (net == null)
        {
            net = gameObject.AddComponent<NetWorkComp>();
        }
        net.Register(this);
        InitGameFlow();
    }

    /// <summary>
    /// Sets the match up from GamePlayManager's game info, before its assets load.
    /// </summary>
    protected virtual void InitGameFlow()
    {
        Init();
    }

    /// <summary>
    /// Puts the flow back to nothing run.
    /// </summary>
    protected virtual void Init()
    {
        StopFlow();
    }

    /// <summary>
    /// Adds the steps of the flow, in order; the base adds the start (Ready).
    /// </summary>
    protected virtual void AddFlows()
    {
        AddFlow(Ready());
    }

    protected void AddFlow(IEnumerator flow)
    {
        m_Flows.Add(flow);
    }

    /// <summary>
    /// Runs the flow from its first step (again from the start if it is running). startTime is
    /// the server's time (Unix milliseconds) at which play starts; 0, or a time gone by, starts it
    /// at once.
    /// </summary>
    public void StartGameFlow(long startTime)
    {
        StopFlow();
        m_StartTime = startTime;
        AddFlows();
        m_FlowRunning = true;
        m_FlowRoutine = StartCoroutine(RunFlows());
    }

    /// <summary>
    /// Ends the flow where it is.
    /// </summary>
    protected void StopFlow()
    {
        if (m_FlowRoutine != null)
        {
            StopCoroutine(m_FlowRoutine);
            m_FlowRoutine = null;
        }
        m_Flows.Clear();
        m_FlowRunning = false;
    }

    IEnumerator RunFlows()
    {
        // A step may add steps while it runs; they run after it.
        for (int i = 0; i < m_Flows.Count; i++)
        {
            yield return StartCoroutine(m_Flows[i]);
        }
        m_FlowRoutine = null;
        m_FlowRunning = false;
    }

    /// <summary>
    /// The first step: the stage and the dancers' idles are set, then play waits for the start
    /// time.
    /// </summary>
    IEnumerator Ready()
    {
        InitStage();
        Idle();
        if (m_StartTime > 0)
        {
            double wait = m_StartTime / 1000.0 - Singleton<TimeManager>.instance.GetServerSeconds();
            if (wait > 0)
            {
                yield return new WaitForRealSecends((float)wait);
            }
        }
    }

    /// <summary>
    /// The card game's settlement: its panel opens with the notice.
    /// </summary>
    void GASChestResultNoti(SDO.GASChestResultNoti noti)
    {
        UIManager.instance.AddPanelAsync(UIPath.GameCardBalancPanel, new UIData<SDO.GASChestResultNoti>(noti));
    }

    /// <summary>
    /// Starts loading what the match needs; GamePlayManager waits for what it asks for.
    /// </summary>
    public abstract void LoadAssets();

    /// <summary>
    /// Builds the match on screen (scene, dancers, camera, panels) once the game state is entered.
    /// </summary>
    public abstract void ShowGame();

    /// <summary>
    /// Sets the stage up as play is about to start.
    /// </summary>
    protected abstract void InitStage();

    /// <summary>
    /// Puts the dancers in their idle before play starts.
    /// </summary>
    protected abstract void Idle();

    /// <summary>
    /// Ends the match and undoes what ShowGame set up.
    /// </summary>
    public abstract void StopGame();
}
