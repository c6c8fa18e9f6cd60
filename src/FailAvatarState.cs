/// <summary>
/// Where an avatar a failed level asked for stands: not owned, owned but not worn, or worn.
/// </summary>
public enum FailAvatarState
{
    not_have,
    have_not_put,
    puting,
}
