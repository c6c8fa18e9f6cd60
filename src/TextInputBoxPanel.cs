using System;

/// <summary>
/// An input box: a title, a field (with a prompt while it is empty), OK and cancel. OK hands
/// the typed text to the callback, which says whether the box may close; cancel closes it.
/// </summary>
public class TextInputBoxPanel : BaseDialogPanel
{
    public UILabel m_TitleLabel;
    public UIInput m_Input;
    public UILabel m_PromptLabel;
    public UIButton m_OKButton;
    public UIButton m_CancelButton;

    private Func<string, bool> m_OnOK;
    private Action m_OnCancel;
    private bool m_Password;
    private bool m_Done;

    protected override void Awake()
    {
        base.Awake();
        EventDelegate.Set(m_OKButton.onClick, OnOK);
        EventDelegate.Set(m_CancelButton.onClick, OnCancel);
        EventDelegate.Set(m_Input.onChange, ShowValue);
    }

    /// <summary>
    /// Fills the box: text is the field's starting value, limit the most characters it takes
    /// (0 for no limit), validate the characters it takes (null for any), password hides them.
    /// </summary>
    public void SetInput(string title, string text, string prompt, int limit, UIInput.OnValidate validate, bool password)
    {
        m_TitleLabel.text = title ?? string.Empty;
        m_PromptLabel.text = prompt ?? string.Empty;
        m_Password = password;
        m_Input.characterLimit = limit;
        m_Input.onValidate = validate;
        m_Input.value = text ?? string.Empty;
        ShowValue();
    }

    /// <summary>
    /// onOK gets the text and returns true to close the box; onCancel runs when the box closes
    /// without it.
    /// </summary>
    public void SetCallback(Func<string, bool> onOK, Action onCancel)
    {
        m_OnOK = onOK;
        m_OnCancel = onCancel;
        m_Done = false;
    }

    void ShowValue()
    {
        string value = m_Input.value;
        m_PromptLabel.gameObject.SetActive(string.IsNullOrEmpty(value));
        if (m_Password && m_Input.label != null)
        {
            m_Input.label.text = new string('*', value.Length);
        }
    }

    void OnOK()
    {
        if (m_Done)
        {
            return;
        }
        if (m_OnOK != null && !m_OnOK(m_Input.value))
        {
            return;
        }
        m_Done = true;
        Close();
    }

    void OnCancel()
    {
        if (m_Done)
        {
            return;
        }
        m_Done = true;
        Close();
        if (m_OnCancel != null)
        {
            m_OnCancel();
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (!m_Done)
        {
            m_Done = true;
            if (m_OnCancel != null)
            {
                m_OnCancel();
            }
        }
    }
}
