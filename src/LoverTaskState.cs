/// <summary>
/// Where the current lover task stands.
/// </summary>
public enum LoverTaskState
{
    TaskUnDo = 0,
    TaskDone = 1,
}
