/// <summary>
/// Kinds of loading; MissionLoad is the only one.
/// </summary>
public enum LoadingType
{
    MissionLoad,
}
