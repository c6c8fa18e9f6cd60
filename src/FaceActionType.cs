/// <summary>
/// The body actions a dancer plays at the end of a match, with its bone offset.
/// </summary>
public enum FaceActionType
{
    WIN = 1,
    LOSE = 2,
}
