using System.Collections;
using gcloud_voice;
using SDO;

/// <summary>
/// Joins a voice room through GVoiceManager and, yielded from a coroutine, waits until the engine
/// has reported the join; success then tells whether it worked. A waiting room is a team room,
/// where everyone speaks; guild and anchor rooms are national rooms, where the role decides who
/// may speak.
/// </summary>
public class JoinVoiceRoomTask : VoiceRoomTask
{
    GCloudVoiceRole m_Role;

    public JoinVoiceRoomTask(string roomName, VoiceRoomType roomType, GCloudVoiceRole role)
        : base(roomName, roomType)
    {
        m_Role = role;
    }

    protected override IEnumerator Run()
    {
        GVoiceManager voice = SingletonBehaviour<GVoiceManager>.instance;
        bool started;
        if (m_RoomType == VoiceRoomType.Room)
        {
            started = voice.JoinTeamRoom(OnAnswered, m_RoomName);
        }
        else
        {
            started = voice.JoinNationalRoom(OnAnswered, m_RoomName, m_Role);
        }

        if (started)
        {
            yield return WaitForAnswer();
        }

        voice.AddLog2("join {0} voice room {1} as {2}: {3}", m_RoomType, m_RoomName, m_Role, success ? "ok" : "failed");
    }
}
