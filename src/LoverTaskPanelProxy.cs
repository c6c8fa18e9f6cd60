/// <summary>
/// The lovers' current task (a LoverTaskType, None when there is none) and where it stands (a
/// LoverTaskState), and the panel that lists the tasks.
/// </summary>
public class LoverTaskPanelProxy : Singleton<LoverTaskPanelProxy>
{
    private LoverTaskType m_CurTaskType = LoverTaskType.None;
    private LoverTaskState m_CurTaskState = LoverTaskState.TaskUnDo;

    public int GetCurTaskType()
    {
        return (int)m_CurTaskType;
    }

    public int GetCurTaskState()
    {
        return (int)m_CurTaskState;
    }

    public void ShowLoverTaskpanel()
    {
        SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.LoverTaskPanel);
    }
}
