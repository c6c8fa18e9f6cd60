using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SDO;

/// <summary>
/// The member's guild tasks: the tasks the server gives, how many the member accepted today
/// against the daily number, and the guild's theme songs, with the actions on a task (accept, give
/// up, finish at once with diamonds, take the prize) and the refresh of the whole list, each a
/// coroutine that asks the server and then shows the answer on the task panel when it is open.
/// </summary>
public class GuildTaskPanelProxy : Singleton<GuildTaskPanelProxy>
{
    /// <summary>
    /// Task kinds (GuildTaskVo.Type): giving suits or chips of a rarity (the SubType), and playing
    /// a theme song.
    /// </summary>
    private const int TaskType_DonateSuit = 1;
    private const int TaskType_DonateChip = 2;
    private const int TaskType_ThemeMusic = 3;

    /// <summary>
    /// Task states (GuildMemberTask.nState).
    /// </summary>
    private const int State_Open = 0;
    private const int State_Accepted = 1;
    private const int State_Finished = 2;
    private const int State_Rewarded = 3;

    /// <summary>
    /// The tasks accepted today, and the most a day allows.
    /// </summary>
    public int nCurCount;
    public int nTotalCount;
    public List<GuildThemeMusic> MusicThemeInfo = new List<GuildThemeMusic>();

    private List<GuildMemberTask> m_Tasks = new List<GuildMemberTask>();

    public GuildTaskPanelProxy()
    {
        GuildTaskPanel.Action_GuildRefresh += OnRefresh;
        GuildTaskPanel.Action_GuildTaskGoto += OnGoto;
        NetworkManager.instance.Register(typeof(RLSGuildTaskUpdateNoti), Noti_GuildTaskUpdate);
    }

    /// <summary>
    /// Loads the tasks; with show the task panel opens with them, else an open panel shows them.
    /// </summary>
    public IEnumerator GetTaskInfo(bool show = false)
    {
        var net = new WaitForResp<RLSGuildTaskReq, RLSGuildTaskResp>(new RLSGuildTaskReq { opt = GuildTaskOpt.GetInfo });
        yield return net;
        if (net.error != null)
        {
            yield break;
        }
        SetTasks(net.resp);
        if (show)
        {
            SingletonBehaviour<UIManager>.instance.AddPanelStartAsync(UIPath.GuildTaskPanel, delegate(GameObject go)
            {
                GuildTaskPanel panel = go.GetComponent<GuildTaskPanel>();
                if (panel != null)
                {
                    panel.Updatedata(m_Tasks);
                }
            });
        }
        else
        {
            GuildTaskPanel panel = GetPanel();
            if (panel != null)
            {
                panel.Updatedata(m_Tasks);
            }
        }
    }

    /// <summary>
    /// Forgets the tasks, as on leaving the guild, and closes the task panel.
    /// </summary>
    public void ClearTask()
    {
        m_Tasks.Clear();
        MusicThemeInfo.Clear();
        nCurCount = 0;
        nTotalCount = 0;
        SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.GuildTaskPanel);
    }

    public IEnumerator GuildReceiveTask(int taskId)
    {
        return Operate(GuildTaskOpt.Receive, taskId);
    }

    public IEnumerator GuildGiveUp(int taskId)
    {
        return Operate(GuildTaskOpt.GiveUp, taskId);
    }

    /// <summary>
    /// Finishes an accepted task at once; the diamonds are checked by the panel.
    /// </summary>
    public IEnumerator Guildcomplete(int taskId)
    {
        return Operate(GuildTaskOpt.Complete, taskId);
    }

    public IEnumerator GuildReceiveGift(int taskId)
    {
        return Operate(GuildTaskOpt.GetPrize, taskId);
    }

    /// <summary>
    /// Replaces the tasks, the counts and the theme songs with those of a list answer.
    /// </summary>
    void SetTasks(RLSGuildTaskResp resp)
    {
        m_Tasks.Clear();
        m_Tasks.AddRange(resp.arrTask);
        MusicThemeInfo.Clear();
        MusicThemeInfo.AddRange(resp.arrThemeMusic);
        nCurCount = resp.nCurCount;
        nTotalCount = resp.nTotalCount;
    }

    IEnumerator Operate(GuildTaskOpt opt, int taskId)
    {
        var net = new WaitForResp<RLSGuildTaskReq, RLSGuildTaskResp>(new RLSGuildTaskReq { opt = opt, nTaskID = taskId });
        yield return net;
        if (net.error != null)
        {
            yield break;
        }
        GuildTaskPanel panel = GetPanel();
        switch (opt)
        {
            case GuildTaskOpt.Receive:
            case GuildTaskOpt.GiveUp:
                if (opt == GuildTaskOpt.Receive)
                {
                    nCurCount++;
                }
                GuildMemberTask task = net.resp.task ?? ChangeState(taskId, opt == GuildTaskOpt.Receive ? State_Accepted : State_Open);
                ReplaceTask(task);
                if (panel != null)
                {
                    panel.Updatedata(task);
                }
                break;
            case GuildTaskOpt.Complete:
                ChangeState(taskId, State_Finished);
                if (panel != null)
                {
                    panel.Updatedata(taskId, State_Finished);
                }
                break;
            case GuildTaskOpt.GetPrize:
                ChangeState(taskId, State_Rewarded);
                if (panel != null)
                {
                    panel.Updatedata(taskId, State_Rewarded);
                }
                break;
        }
    }

    /// <summary>
    /// A new list of tasks, for the diamonds the panel has checked.
    /// </summary>
    void OnRefresh()
    {
        SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Refresh());
    }

    IEnumerator Refresh()
    {
        var net = new WaitForResp<RLSGuildTaskReq, RLSGuildTaskResp>(new RLSGuildTaskReq { opt = GuildTaskOpt.Refresh });
        yield return net;
        if (net.error != null)
        {
            yield break;
        }
        SetTasks(net.resp);
        GuildTaskPanel panel = GetPanel();
        if (panel != null)
        {
            panel.Updatedata(m_Tasks);
        }
    }

    /// <summary>
    /// Goes where the task is done: a donation task opens the donation window with the items of
    /// the rarity it asks for, as many as it still needs; a theme-song task enters the dance
    /// channel. Other tasks go nowhere.
    /// </summary>
    void OnGoto(GuildMemberTask task)
    {
        if (task == null)
        {
            return;
        }
        GuildTaskVo vo = Singleton<GuildTaskTable>.instance.GetItem((uint)task.nTaskID);
        if (vo == null)
        {
            return;
        }
        switch (vo.Type)
        {
            case TaskType_DonateSuit:
            case TaskType_DonateChip:
                Singleton<GuildProxy>.instance.PendingShowDonatePanel(Mathf.Max(0, task.nStdValue - task.nTaskArgv), vo.SubType, vo.Type, vo.Desc);
                break;
            case TaskType_ThemeMusic:
                SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.GuildTaskPanel);
                SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.GuildPanel);
                SingletonMonoBehaviour<WaitingRoomManager>.instance.EnterDefaultChannel();
                break;
        }
    }

    void Noti_GuildTaskUpdate(object noti_)
    {
        RLSGuildTaskUpdateNoti noti = (RLSGuildTaskUpdateNoti)noti_;
        if (noti.task == null)
        {
            return;
        }
        ReplaceTask(noti.task);
        GuildTaskPanel panel = GetPanel();
        if (panel != null)
        {
            panel.Updatedata(noti.task);
        }
    }

    /// <summary>
    /// Sets the state of the task held under the id, and returns it (null when none is).
    /// </summary>
    GuildMemberTask ChangeState(int taskId, int state)
    {
        GuildMemberTask task = m_Tasks.Find((t) => t.nTaskID == taskId);
        if (task != null)
        {
            task.nState = state;
            if (state == State_Open)
            {
                task.nTaskArgv = 0;
            }
        }
        return task;
    }

    void ReplaceTask(GuildMemberTask task)
    {
        if (task == null)
        {
            return;
        }
        int index = m_Tasks.FindIndex((t) => t.nTaskID == task.nTaskID);
        if (index >= 0)
        {
            m_Tasks[index] = task;
        }
        else
        {
            m_Tasks.Add(task);
        }
    }

    static GuildTaskPanel GetPanel()
    {
        return SingletonBehaviour<UIManager>.instance.GetPanelComp<GuildTaskPanel>(UIPath.GuildTaskPanel);
    }
}
