using System.Collections;

/// <summary>
/// Invites a social-network friend through the platform; yield it from a coroutine to wait for the
/// answer. ErrorCode is 0 when the invite went out, and InviteFriendCount then holds the number of
/// friends invited so far.
/// </summary>
public class WaitForInviteFaceBookFriendMessage : IEnumerator
{
    bool m_Completed;

    public int ErrorCode { get; private set; }

    public int InviteFriendCount { get; private set; }

    public WaitForInviteFaceBookFriendMessage(string friendId)
    {
        PlatformSdk.InviteSocialFriend(friendId, OnResult);
    }

    void OnResult(int errorCode, int invitedCount)
    {
        ErrorCode = errorCode;
        if (errorCode == PlatformSdk.Ok)
        {
            InviteFriendCount = invitedCount;
        }
        m_Completed = true;
    }

    public object Current
    {
        get { return null; }
    }

    /// <summary>
    /// True while the answer has not come, which keeps the coroutine waiting.
    /// </summary>
    public bool MoveNext()
    {
        return !m_Completed;
    }

    public void Reset()
    {
    }
}
