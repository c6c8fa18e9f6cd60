/// <summary>
/// The pages of RefinePanel.
/// </summary>
public enum RefinePage
{
    LevelUp,
    RankUp,
}
