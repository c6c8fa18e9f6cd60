/// <summary>
/// Body animations every role has, by their animation ids: GFAT_DAIJI_ID is the standing idle
/// (the id of the default idle, as ActorCharacterControl plays it).
/// </summary>
public enum G_FaceAnimType
{
    GFAT_DAIJI_ID = 0,
}
