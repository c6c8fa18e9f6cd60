using System.Collections;
using gcloud_voice;

/// <summary>
/// A voice task on chat voice messages: it starts with Prepare, which puts the engine in the mode
/// the task needs and applies for the message key unless the manager holds it already.
/// </summary>
public abstract class VoiceMessageTask : VoiceTask
{
    bool m_KeyAnswered;
    bool m_KeyApplied;

    /// <summary>
    /// After Prepare: whether the engine is in the mode and holds the key, for the task to go on.
    /// </summary>
    protected bool Ready { get; private set; }

    /// <summary>
    /// Switches the engine to the mode and applies for the key when it is needed, then sets Ready.
    /// A refusal is told to the player; a key that never comes leaves Ready false quietly.
    /// </summary>
    protected IEnumerator Prepare(GVoiceManager voice, GCloudVoiceMode mode)
    {
        Ready = false;
        if (!voice.SwitchMode(mode))
        {
            Fail();
            yield break;
        }

        if (!voice.appledKey)
        {
            voice.ApplyMessageKey(OnKeyApplied);
            yield return WaitFor(() => m_KeyAnswered, Timeout);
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
        Ready = true;
    }

    /// <summary>
    /// Tells the player the message failed, to try again.
    /// </summary>
    protected void Fail()
    {
        Singleton<MessageBoxManager>.instance.ShowStringTableMessage("voice_message_error_try_again");
    }

    void OnKeyApplied(bool ok)
    {
        m_KeyAnswered = true;
        m_KeyApplied = ok;
    }
}
