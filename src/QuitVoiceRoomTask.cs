using System.Collections;
using SDO;

/// <summary>
/// Leaves a voice room through GVoiceManager and, yielded from a coroutine, waits until the
/// engine has reported it; success then tells whether it worked. With showMessage a failure is
/// told to the player.
/// </summary>
public class QuitVoiceRoomTask : VoiceRoomTask
{
    bool m_ShowMessage;

    public QuitVoiceRoomTask(string roomName, VoiceRoomType roomType, bool showMessage)
        : base(roomName, roomType)
    {
        m_ShowMessage = showMessage;
    }

    protected override IEnumerator Run()
    {
        GVoiceManager voice = SingletonBehaviour<GVoiceManager>.instance;
        if (voice.QuitRoom(OnAnswered, m_RoomName))
        {
            yield return WaitForAnswer();
        }

        voice.AddLog2("quit {0} voice room {1}: {2}", m_RoomType, m_RoomName, success ? "ok" : "failed");
        if (!success && m_ShowMessage)
        {
            Singleton<MessageBoxManager>.instance.ShowStringTableMessage("quit_voice_error_try_again");
        }
    }
}
