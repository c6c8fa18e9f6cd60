using System.Collections;
using SDO;
using UnityEngine;

/// <summary>
/// Leaves a voice room through GVoiceManager and, yielded from a coroutine, waits until the
/// engine has reported it; success then tells whether it worked. With showMessage a failure is
/// told to the player.
/// </summary>
public class QuitVoiceRoomTask : IEnumerator
{
    /// <summary>
    /// How long to wait for the engine's answer: the 10 seconds the manager gives it, and some.
    /// </summary>
    const float Timeout = 15f;

    public bool success;

    string m_RoomName;
    VoiceRoomType m_RoomType;
    bool m_ShowMessage;
    bool m_Answered;
    IEnumerator m_Routine;

    public QuitVoiceRoomTask(string roomName, VoiceRoomType roomType, bool showMessage)
    {
        m_RoomName = roomName;
        m_RoomType = roomType;
        m_ShowMessage = showMessage;
        m_Routine = Run();
    }

    public object Current
    {
        get { return m_Routine.Current; }
    }

    public bool MoveNext()
    {
        return m_Routine.MoveNext();
    }

    public void Reset()
    {
    }

    IEnumerator Run()
    {
        GVoiceManager voice = SingletonBehaviour<GVoiceManager>.instance;
        if (voice.QuitRoom(OnQuit, m_RoomName))
        {
            float deadline = Time.realtimeSinceStartup + Timeout;
            while (!m_Answered && Time.realtimeSinceStartup < deadline)
            {
                yield return null;
            }
        }

        voice.AddLog2("quit {0} voice room {1}: {2}", m_RoomType, m_RoomName, success ? "ok" : "failed");
        if (!success && m_ShowMessage)
        {
            Singleton<MessageBoxManager>.instance.ShowStringTableMessage("quit_voice_error_try_again");
        }
    }

    void OnQuit(bool ok)
    {
        m_Answered = true;
        success = ok;
    }
}
