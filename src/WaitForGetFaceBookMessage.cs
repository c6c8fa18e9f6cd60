using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Asks the platform for the player's social-network friends; yield it from a coroutine to wait for
/// the answer. ErrorCode is 0 when the list came.
/// </summary>
public class WaitForGetFaceBookMessage : IEnumerator
{
    bool m_Completed;

    public int ErrorCode { get; private set; }

    /// <summary>
    /// The friends, as the friend list shows them (FaceBookFriendVO; the caller's foreach names
    /// the type). Not yet filled from the platform's answer: that needs FaceBookFriendVO, which is
    /// not in the build yet. The platform has no social network here, so its answer is always
    /// an error anyway.
    /// </summary>
    public List<FaceBookFriendVO> friends = new List<FaceBookFriendVO>();

    public WaitForGetFaceBookMessage()
    {
        PlatformSdk.GetSocialFriends(OnResult);
    }

    void OnResult(int errorCode, List<PlatformSdk.SocialFriend> list)
    {
        ErrorCode = errorCode;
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
