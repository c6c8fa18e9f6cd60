using SDO;

/// <summary>
/// Named points of the new player guide, compared with RoleManager.guidePoint.
/// </summary>
public static class GuidePoint
{
    /// <summary>
    /// The fourth guide point: the first chapter's fourth mission has been received.
    /// </summary>
    public const GuideStage GuidePoint_4 = GuideStage.GS_MISSION_RECEIVE_1_4;
}
