/// <summary>
/// What a number board (NumberBoardProxy.BeginNumber) lets the player type.
/// </summary>
public static class UIFilterType
{
    /// <summary>
    /// Whole numbers: a count or an index.
    /// </summary>
    public const int Index = 3;
}
