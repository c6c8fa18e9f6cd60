/// <summary>
/// A role met through a messenger bottle: the sender of the bottle the player picked up.
/// </summary>
public class BottleFriendVO : RelationVO
{
    /// <summary>
    /// The bottle it came with; 0 for none.
    /// </summary>
    public long BottleId;
    public bool HasRead;
}
