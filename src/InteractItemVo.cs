/// <summary>
/// One visit in the garden's event log (InteractItem): who did what, when. thing_type is 1 to 3
/// for watering, speeding up and harvesting done by the other role in the player's garden, 4 to 6
/// for the same done by the player in theirs; thing names it ("water", "speedup", "reap").
/// </summary>
public class InteractItemVo : WrapVo
{
    public uint serialNum;
    public int eventTime;
    public long roleId;
    public int thing_type;
    public string thing = string.Empty;
}
