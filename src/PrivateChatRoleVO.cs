/// <summary>
/// A role the player has a private conversation with, and how many of its messages are unread.
/// </summary>
public class PrivateChatRoleVO
{
    public long roleId;
    public int unReadMessageCount;
}
