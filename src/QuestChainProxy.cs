/// <summary>
/// The quest chain: the chain task in progress and its kind, and going on after a task's outfit
/// grade.
/// </summary>
public class QuestChainProxy : Singleton<QuestChainProxy>
{
    /// <summary>
    /// The chain task in progress and its kind; none (0) until a chain task is taken, which no
    /// script here does yet.
    /// </summary>
    private int m_CurTaskId;
    private ChainTaskType m_CurTaskType = ChainTaskType.ChainTaskType_Normal;

    /// <summary>
    /// The task is the chain task in progress and of that kind.
    /// </summary>
    public bool IsCurTaskType(int taskId, ChainTaskType type)
    {
        return m_CurTaskId != 0 && m_CurTaskId == taskId && m_CurTaskType == type;
    }

    /// <summary>
    /// Goes on after the result of a chain task's grade: the result panel closes and the task's
    /// mission hears whether it passed.
    /// </summary>
    public void ContinueFromResult(bool bPass, int taskId)
    {
        SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.DuplicaterListPanel);
        SingletonMonoBehaviour<MissionCreator>.instance.OnMissionPass(bPass);
    }
}
