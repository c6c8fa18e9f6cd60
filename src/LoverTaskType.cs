/// <summary>
/// Kinds of lover task; None when there is no task.
/// </summary>
public enum LoverTaskType
{
    None = 0,
    /// <summary>
    /// Dress up and save the outfit.
    /// </summary>
    TryAvatar = 1,
}
