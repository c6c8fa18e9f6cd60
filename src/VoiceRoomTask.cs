using System.Collections;
using SDO;

/// <summary>
/// A voice task on a voice room: the engine's answer, given to OnAnswered, sets success, and
/// WaitForAnswer waits for it.
/// </summary>
public abstract class VoiceRoomTask : VoiceTask
{
    public bool success;

    protected string m_RoomName;
    protected VoiceRoomType m_RoomType;
    bool m_Answered;

    protected VoiceRoomTask(string roomName, VoiceRoomType roomType)
    {
        m_RoomName = roomName;
        m_RoomType = roomType;
    }

    /// <summary>
    /// Waits until the engine has answered, or for Timeout.
    /// </summary>
    protected IEnumerator WaitForAnswer()
    {
        return WaitFor(() => m_Answered, Timeout);
    }

    /// <summary>
    /// The engine's callback: whether the room was joined or left.
    /// </summary>
    protected void OnAnswered(bool ok)
    {
        m_Answered = true;
        success = ok;
    }
}
