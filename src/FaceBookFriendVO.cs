/// <summary>
/// A friend of the player's Facebook account, who can be invited to the game.
/// </summary>
public class FaceBookFriendVO : RelationVO
{
    /// <summary>
    /// The Facebook user id, which invitations go to.
    /// </summary>
    public string id = string.Empty;

    /// <summary>
    /// Address of the profile picture.
    /// </summary>
    public string picture = string.Empty;
}
