/// <summary>
/// The kind of a timed effect (ItemBuffer) on a role.
/// </summary>
public enum BufferType
{
    /// <summary>
    /// Trying on clothes in the store as experience: shown with its time in the store.
    /// </summary>
    ExperienceBuff = 1,
    /// <summary>
    /// The server checks the role's dance for cheating (team rooms).
    /// </summary>
    HAS_SYSTEM_DETECTION = 2,
}
