/// <summary>
/// A garden in the garden list (GardenItem): its owner, a friend or an idle player.
/// </summary>
public class GardenItemVo : WrapVo
{
    public long roleId;
    public uint gender;
    public long level;

    /// <summary>
    /// It is the garden shown now.
    /// </summary>
    public bool selected;
}
