/// <summary>
/// The settings of an activity of the older kind (SDO.ActivityType); the proxies that hold one
/// read none of its fields.
/// </summary>
public class ActivityVo
{
}
