/// <summary>
/// A role on the player's black list.
/// </summary>
public class BlankListFriendVO : RelationVO
{
}
