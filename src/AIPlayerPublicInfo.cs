using SDO;

/// <summary>
/// A computer-played dancer of a match (built from the match's NPC attributes); keyed on the
/// stage as RoleType.AINpc.
/// </summary>
public class AIPlayerPublicInfo : PlayerPublicInfo
{
    protected override RoleType roleType
    {
        get { return RoleType.AINpc; }
    }
}
