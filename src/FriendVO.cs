/// <summary>
/// A confirmed friend of the player.
/// </summary>
public class FriendVO : RelationVO
{
}
