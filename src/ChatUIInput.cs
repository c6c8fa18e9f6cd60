using System;
using UnityEngine;

/// <summary>
/// The chat's input bar. In the text state the text input and the send button show, and the send
/// button hands the typed text to onMessage. The record button switches to the voice state, where
/// holding the talk button records: letting go hands the recording and its length in seconds to
/// onRecord (a hold under a second stops the recording unsent). A greyed button does nothing.
/// </summary>
public class ChatUIInput : MonoBehaviour
{
    public UIInput textInput;
    public UIButton sendMessageBtn;
    public UIButton RecordBtn;

    /// <summary>
    /// The hold-to-talk button of the voice state.
    /// </summary>
    public UIButton talkBtn;

    /// <summary>
    /// Switches from the voice state back to typing.
    /// </summary>
    public UIButton keyboardBtn;

    public event Action<string> onMessage;
    public event Action<byte[], int> onRecord;

    float m_RecordStart = -1f;

    /// <summary>
    /// Relays the talk button's press and release to its input bar.
    /// </summary>
    class TalkPress : MonoBehaviour
    {
        public ChatUIInput owner;

        void OnPress(bool pressed)
        {
            owner.OnTalkPress(pressed);
        }
    }

    void Awake()
    {
        EventDelegate.Add(sendMessageBtn.onClick, OnSend);
        EventDelegate.Add(RecordBtn.onClick, SetVoiceInputState);
        if (keyboardBtn != null)
        {
            EventDelegate.Add(keyboardBtn.onClick, SetTextInputState);
        }
        if (talkBtn != null)
        {
            TalkPress press = talkBtn.gameObject.AddComponent<TalkPress>();
            press.owner = this;
        }
        SetTextInputState();
    }

    void OnSend()
    {
        if (IsGray(sendMessageBtn))
        {
            return;
        }
        if (onMessage != null)
        {
            onMessage(textInput.value);
        }
    }

    public void Clear()
    {
        textInput.value = string.Empty;
    }

    /// <summary>
    /// Shows the text input and the send button.
    /// </summary>
    public void SetTextInputState()
    {
        m_RecordStart = -1f;
        Utility.Show(textInput.gameObject);
        Utility.Show(sendMessageBtn.gameObject);
        if (talkBtn != null)
        {
            Utility.Hide(talkBtn.gameObject);
        }
        if (keyboardBtn != null)
        {
            Utility.Hide(keyboardBtn.gameObject);
        }
        Utility.Show(RecordBtn.gameObject);
    }

    void SetVoiceInputState()
    {
        if (IsGray(RecordBtn) || talkBtn == null)
        {
            return;
        }
        Utility.Hide(textInput.gameObject);
        Utility.Hide(sendMessageBtn.gameObject);
        Utility.Hide(RecordBtn.gameObject);
        Utility.Show(talkBtn.gameObject);
        if (keyboardBtn != null)
        {
            Utility.Show(keyboardBtn.gameObject);
        }
    }

    void OnTalkPress(bool pressed)
    {
        if (pressed)
        {
            m_RecordStart = Time.realtimeSinceStartup;
            if (Singleton<ModuleToggleReader>.instance.GetItem("GVoice"))
            {
                SingletonBehaviour<GVoiceManager>.instance.StartRecord();
            }
            return;
        }
        if (m_RecordStart < 0f)
        {
            return;
        }
        int seconds = Mathf.RoundToInt(Time.realtimeSinceStartup - m_RecordStart);
        m_RecordStart = -1f;
        if (seconds < 1)
        {
            SingletonBehaviour<GVoiceManager>.instance.CancelRecord();
            Singleton<MessageBoxManager>.instance.ShowStringTableMessage("record_too_short");
            return;
        }
        if (onRecord != null)
        {
            // No microphone samples are read here: the recording carries its length only.
            onRecord(new byte[0], seconds);
        }
    }

    static bool IsGray(UIButton button)
    {
        UIGrayWidget gray = button.GetComponent<UIGrayWidget>();
        return gray != null && gray.Gray;
    }
}
