using System.Collections;
using System.IO;
using gcloud_voice;
using UnityEngine;

/// <summary>
/// Plays a chat voice message by its file ID, yielded from a coroutine of GVoiceManager: it
/// downloads the file into the voice cache folder unless it is there already, plays it, and ends
/// when it has played. The game's music and sounds are silenced while it plays. A download that
/// fails is told to the player; a callback that never comes means a newer playback took this
/// one's place, and this one ends quietly.
/// </summary>
public class PlayVoiceMessageTask : IEnumerator
{
    /// <summary>How long to wait for the key: the 10 seconds the manager gives the engine, and some.</summary>
    const float Timeout = 15f;
    /// <summary>How long to wait for the download: the 60 seconds the manager gives the engine, and some.</summary>
    const float DownloadTimeout = 65f;
    /// <summary>How much longer than the message's own length to wait for the end of its playback.</summary>
    const float PlaySlack = 5f;

    string m_FileId;
    bool m_KeyAnswered;
    bool m_KeyApplied;
    bool m_Downloaded;
    bool m_DownloadOk;
    string m_FilePath;
    bool m_Played;
    IEnumerator m_Routine;

    public PlayVoiceMessageTask(string fileId)
    {
        m_FileId = fileId;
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
        if (string.IsNullOrEmpty(m_FileId))
        {
            yield break;
        }

        GVoiceManager voice = SingletonBehaviour<GVoiceManager>.instance;
        if (!voice.SwitchMode(GCloudVoiceMode.Messages))
        {
            Fail();
            yield break;
        }

        if (!voice.appledKey)
        {
            voice.ApplyMessageKey(OnKeyApplied);
            float keyDeadline = Time.realtimeSinceStartup + Timeout;
            while (!m_KeyAnswered && Time.realtimeSinceStartup < keyDeadline)
            {
                yield return null;
            }
            if (!m_KeyAnswered)
            {
                yield break;
            }
            if (!m_KeyApplied)
            {
                Fail();
                yield break;
            }
        }

        // A message already downloaded plays from the cache, which GVoiceManager.Clear empties.
        m_FilePath = voice.GetVoiceFilePath() + m_FileId;
        if (!File.Exists(m_FilePath))
        {
            if (!voice.DownLoadRecord(m_FileId, OnDownloaded))
            {
                Fail();
                yield break;
            }
            float downloadDeadline = Time.realtimeSinceStartup + DownloadTimeout;
            while (!m_Downloaded && Time.realtimeSinceStartup < downloadDeadline)
            {
                yield return null;
            }
            if (!m_Downloaded)
            {
                yield break;
            }
            if (!m_DownloadOk)
            {
                Fail();
                yield break;
            }
        }

        int[] bytes = new int[1];
        float[] seconds = new float[1];
        voice.GetFileParam(m_FilePath, bytes, seconds);

        if (!voice.PlayRecord(m_FilePath, OnPlayed))
        {
            Fail();
            yield break;
        }
        SingletonBehaviour<AudioManager>.instance.ReduceBGVolume(0f);
        SingletonBehaviour<AudioManager>.instance.ReduceSEVolume(0f);

        float playDeadline = Time.realtimeSinceStartup + seconds[0] + PlaySlack;
        while (!m_Played && Time.realtimeSinceStartup < playDeadline)
        {
            yield return null;
        }
    }

    void Fail()
    {
        Singleton<MessageBoxManager>.instance.ShowStringTableMessage("voice_message_error_try_again");
    }

    void OnKeyApplied(bool ok)
    {
        m_KeyAnswered = true;
        m_KeyApplied = ok;
    }

    void OnDownloaded(bool ok, string fileId, string filePath)
    {
        // The manager keeps one download callback, so a download of another message can land here.
        if (fileId != m_FileId)
        {
            return;
        }
        m_Downloaded = true;
        m_DownloadOk = ok;
        m_FilePath = filePath;
    }

    void OnPlayed(bool ok)
    {
        m_Played = true;
    }
}
