using System.Collections;

/// <summary>
/// Opens the platform's own social-network friend list; yield it from a coroutine to wait until
/// it is done. ErrorCode is 0 when the list was shown.
/// </summary>
public class WaitForOpenFaceBookFriendMessage : IEnumerator
{
    bool m_Completed;

    public int ErrorCode { get; private set; }

    public WaitForOpenFaceBookFriendMessage()
    {
        PlatformSdk.OpenSocialFriendList(OnResult);
    }

    void OnResult(int errorCode)
    {
        ErrorCode = errorCode;
        m_Completed = true;
    }

    public object Current
    {
        get { return null; }
    }

    /// <summary>
    /// True while the platform has not answered, which keeps the coroutine waiting.
    /// </summary>
    public bool MoveNext()
    {
        return !m_Completed;
    }

    public void Reset()
    {
    }
}
