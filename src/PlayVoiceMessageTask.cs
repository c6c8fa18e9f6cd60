using System.Collections;
using System.IO;
using gcloud_voice;

/// <summary>
/// Plays a chat voice message by its file ID, yielded from a coroutine of GVoiceManager: it
/// downloads the file into the voice cache folder unless it is there already, plays it, and ends
/// when it has played. The game's music and sounds are silenced while it plays. A download that
/// fails is told to the player; a callback that never comes means a newer playback took this
/// one's place, and this one ends quietly.
/// </summary>
public class PlayVoiceMessageTask : VoiceMessageTask
{
    /// <summary>How long to wait for the download: the 60 seconds the manager gives the engine, and some.</summary>
    const float DownloadTimeout = 65f;
    /// <summary>How much longer than the message's own length to wait for the end of its playback.</summary>
    const float PlaySlack = 5f;

    string m_FileId;
    bool m_Downloaded;
    bool m_DownloadOk;
    string m_FilePath;
    bool m_Played;

    public PlayVoiceMessageTask(string fileId)
    {
        m_FileId = fileId;
    }

    protected override IEnumerator Run()
    {
        if (string.IsNullOrEmpty(m_FileId))
        {
            yield break;
        }

        GVoiceManager voice = SingletonBehaviour<GVoiceManager>.instance;
        yield return Prepare(voice, GCloudVoiceMode.Messages);
        if (!Ready)
        {
            yield break;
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
            yield return WaitFor(() => m_Downloaded, DownloadTimeout);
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

        yield return WaitFor(() => m_Played, seconds[0] + PlaySlack);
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
