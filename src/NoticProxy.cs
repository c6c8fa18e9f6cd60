using System;
using System.Collections;
using System.Collections.Generic;
using SDO;
using UnityEngine;

/// <summary>
/// Keeps which modules the role has unlocked and tells the role when one opens. A module is a row
/// of OpenModuleTable: it opens once the role has finished its task (TaskID, 0 for none) and
/// reached its level (Level, 0 for none); its Type names the event that opens it ("task": a
/// mission finished, "guild": the guild state changed). A module without a row is never locked.
/// An unlock notice is a hint in HintProxy's line that waits until notices may show.
/// </summary>
public class NoticProxy : Singleton<NoticProxy>
{
    // Tasks the role has finished, as far as unlocking goes.
    private readonly HashSet<int> m_CompletedTasks = new HashSet<int>();
    // Modules known to be open; a module never locks again.
    private readonly HashSet<int> m_UnLocked = new HashSet<int>();
    // The highest level told through NoticUnLock_TaskAndLevel.
    private int m_Level;

    /// <summary>
    /// The module is open.
    /// </summary>
    public bool IsUnLockForLockIndex(LockIndex index)
    {
        int id = (int)index;
        if (m_UnLocked.Contains(id))
        {
            return true;
        }
        UnLockListVo module = Singleton<OpenModuleTable>.instance.GetItem(id);
        if (module == null || IsMet(module))
        {
            m_UnLocked.Add(id);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Takes a task the role had finished before (the role's records at login): the modules it
    /// opens count as open, without a notice.
    /// </summary>
    public void RespTriggerLockEvent(int taskId)
    {
        m_CompletedTasks.Add(taskId);
        CheckModules(module => module.TaskID == taskId, false);
    }

    /// <summary>
    /// An event of the kind type ("task": the task taskId was just finished; "guild": the guild
    /// state changed, taskId being the guild module's task) may open modules of that kind waiting
    /// for taskId. Each that opens is noticed when show.
    /// </summary>
    public void NoticUnLockChange(string type, int taskId, bool show)
    {
        if (type == "task")
        {
            m_CompletedTasks.Add(taskId);
        }
        CheckModules(module => module.Type == type && module.TaskID == taskId, show);
    }

    /// <summary>
    /// The task taskId was just finished (0: none) at the level (0: the role's level): notices
    /// every module that opens by it. True when one opened.
    /// </summary>
    public bool NoticUnLock_TaskAndLevel(int taskId, int level)
    {
        if (taskId != 0)
        {
            m_CompletedTasks.Add(taskId);
        }
        m_Level = Math.Max(m_Level, level);
        return CheckModules(module => true, true);
    }

    /// <summary>
    /// Plays the guide of a player action: when report, tells the task server the action was done
    /// and waits for its answer; then calls onEnd.
    /// </summary>
    public void GuidePlay(PlayerActionDef action, bool report, Action onEnd)
    {
        SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(PlayGuide(action, report, onEnd));
    }

    private IEnumerator PlayGuide(PlayerActionDef action, bool report, Action onEnd)
    {
        if (report)
        {
            TSKPlayerActionReq req = new TSKPlayerActionReq();
            req.actionType = action;
            yield return new WaitForResp<TSKPlayerActionReq, TSKPlayerActionResp>(req, false);
        }
        if (onEnd != null)
        {
            onEnd();
        }
    }

    // Marks the locked modules that match and whose condition is met as open, noticing each when
    // show. True when one opened.
    private bool CheckModules(Predicate<UnLockListVo> match, bool show)
    {
        bool opened = false;
        foreach (LockIndex index in Enum.GetValues(typeof(LockIndex)))
        {
            int id = (int)index;
            if (m_UnLocked.Contains(id))
            {
                continue;
            }
            UnLockListVo module = Singleton<OpenModuleTable>.instance.GetItem(id);
            if (module == null || !match(module) || !IsMet(module))
            {
                continue;
            }
            m_UnLocked.Add(id);
            opened = true;
            if (show)
            {
                Singleton<HintProxy>.instance.Register(new UnLockHint(module), false);
            }
        }
        return opened;
    }

    private bool IsMet(UnLockListVo module)
    {
        if (module.TaskID != 0 && !m_CompletedTasks.Contains(module.TaskID))
        {
            return false;
        }
        int level = Math.Max(m_Level, (int)SingletonMonoBehaviour<RoleManager>.instance.RoleLevel);
        return module.Level == 0 || level >= module.Level;
    }

    /// <summary>
    /// Tells that a module has opened: the unlock panel with the module's name.
    /// </summary>
    private class UnLockHint : Hint
    {
        private readonly UnLockListVo m_Module;

        public UnLockHint(UnLockListVo module)
        {
            m_Module = module;
            m_eHintType = NoticType.ShowUnLockPanel;
        }

        public override string panelPath
        {
            get { return UIPath.UnLock_prefabName; }
        }

        protected override void OnPanelOpen(GameObject panel)
        {
            UILabel label = panel != null ? panel.GetComponentInChildren<UILabel>() : null;
            if (label != null)
            {
                label.text = m_Module.Name;
            }
        }
    }
}
