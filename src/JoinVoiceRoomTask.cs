using System.Collections;
using gcloud_voice;
using SDO;
using UnityEngine;

/// <summary>
/// Joins a voice room through GVoiceManager and, yielded from a coroutine, waits until the engine
/// has reported the join; success then tells whether it worked. A waiting room is a team room,
/// where everyone speaks; guild and anchor rooms are national rooms, where the role decides who
/// may speak.
/// </summary>
public class JoinVoiceRoomTask : IEnumerator
{
    /// <summary>
    /// How long to wait for the engine's answer: the 10 seconds the manager gives it, and some.
    /// </summary>
    const float Timeout = 15f;

    public bool success;

    string m_RoomName;
    VoiceRoomType m_RoomType;
    GCloudVoiceRole m_Role;
    bool m_Answered;
    IEnumerator m_Routine;

    public JoinVoiceRoomTask(string roomName, VoiceRoomType roomType, GCloudVoiceRole role)
    {
        m_RoomName = roomName;
        m_RoomType = roomType;
        m_Role = role;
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
        bool started;
        if (m_RoomType == VoiceRoomType.Room)
        {
            started = voice.JoinTeamRoom(OnJoined, m_RoomName);
        }
        else
        {
            started = voice.JoinNationalRoom(OnJoined, m_RoomName, m_Role);
        }

        if (started)
        {
            float deadline = Time.realtimeSinceStartup + Timeout;
            while (!m_Answered && Time.realtimeSinceStartup < deadline)
            {
                yield return null;
            }
        }

        voice.AddLog2("join {0} voice room {1} as {2}: {3}", m_RoomType, m_RoomName, m_Role, success ? "ok" : "failed");
    }

    void OnJoined(bool ok)
    {
        m_Answered = true;
        success = ok;
    }
}
