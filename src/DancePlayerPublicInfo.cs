using SDO;

/// <summary>
/// A role dancing in a match that has started; keyed on the stage as RoleType.DanceRole, apart
/// from the same role in the room.
/// </summary>
public class DancePlayerPublicInfo : PlayerPublicInfo
{
    protected override RoleType roleType
    {
        get { return RoleType.DanceRole; }
    }
}
