using System.Collections;
using gcloud_voice;
using SDO;
using UnityEngine;

/// <summary>
/// Records a voice message and sends it to chat, yielded from a coroutine of GVoiceManager. It
/// records from the start until GVoiceManager.StopRecord, which names the channel (and, for a
/// private chat, the role) it goes to; then it uploads the recording, turns it into text, and
/// sends its file ID, length and text through ChatManager. The game's music and sounds are
/// silenced while recording. A step that fails ends the task with a message to the player; a
/// callback that never comes means the manager dropped this task, which then ends quietly.
/// </summary>
public class RecordAndSend_VoiceMessageTask : VoiceMessageTask
{
    /// <summary>A voice message is at most this long; a recording never stopped ends here, unsent.</summary>
    const float MaxRecordSeconds = 60f;
    /// <summary>How long to wait for the upload: the 60 seconds the manager gives the engine, and some.</summary>
    const float UploadTimeout = 65f;
    const string RecordFileName = "record.dat";

    bool m_Stopped;
    bool m_Recorded;
    ChatType m_ChatType;
    long m_RoleId;
    bool m_Uploaded;
    bool m_UploadOk;
    string m_FileId;
    bool m_Translated;
    string m_Text = string.Empty;

    protected override IEnumerator Run()
    {
        GVoiceManager voice = SingletonBehaviour<GVoiceManager>.instance;

        // Translation mode records messages and can turn them into text.
        yield return Prepare(voice, GCloudVoiceMode.Translation);
        if (!Ready)
        {
            yield break;
        }

        string path = voice.GetVoiceFilePath() + RecordFileName;
        if (!voice.BeginRecord(OnRecordStopped, path))
        {
            Fail();
            yield break;
        }
        SingletonBehaviour<AudioManager>.instance.ReduceBGVolume(0f);
        SingletonBehaviour<AudioManager>.instance.ReduceSEVolume(0f);
        SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.MicroPhoneRecordTipPanel);

        yield return WaitFor(() => m_Stopped, MaxRecordSeconds);
        if (!m_Stopped)
        {
            // Past the limit with no StopRecord, there is no channel to send to: stop it unsent
            // (StopRecord also closes the record tip panel).
            m_Stopped = true;
            voice.StopRecord(ChatType.Current, 0);
            yield break;
        }
        if (!m_Recorded)
        {
            Fail();
            yield break;
        }

        int[] bytes = new int[1];
        float[] seconds = new float[1];
        voice.GetFileParam(path, bytes, seconds);
        int recordTime = Mathf.CeilToInt(seconds[0]);

        if (!voice.UpLoadRecord(OnUploaded, path))
        {
            Fail();
            yield break;
        }
        yield return WaitFor(() => m_Uploaded, UploadTimeout);
        if (!m_Uploaded)
        {
            yield break;
        }
        if (!m_UploadOk || string.IsNullOrEmpty(m_FileId))
        {
            Fail();
            yield break;
        }

        // The message goes without text when it cannot be turned into text.
        if (voice.TranslateRecord(OnTranslated, m_FileId))
        {
            yield return WaitFor(() => m_Translated, Timeout);
        }

        SingletonMonoBehaviour<ChatManager>.instance.SendRecordMessageToServer(m_FileId, recordTime, m_Text, m_ChatType, m_RoleId);
    }

    void OnRecordStopped(bool ok, ChatType chatType, long roleId)
    {
        // After the time limit the stop was this task's own, and it is not sent.
        if (m_Stopped)
        {
            return;
        }
        m_Stopped = true;
        m_Recorded = ok;
        m_ChatType = chatType;
        m_RoleId = roleId;
    }

    void OnUploaded(bool ok, string filePath, string fileId)
    {
        m_Uploaded = true;
        m_UploadOk = ok;
        m_FileId = fileId;
    }

    void OnTranslated(bool ok, string fileId, string text)
    {
        if (fileId != m_FileId)
        {
            return;
        }
        m_Translated = true;
        if (ok && text != null)
        {
            m_Text = text;
        }
    }
}
