using System;
using UnityEngine;

/// <summary>
/// The box MessageBoxManager shows: a title, a text and up to two buttons, with an optional close
/// button, money icon and time-out. Any way the box goes (button, close, time-out) it closes
/// first and then reports its answer once.
/// </summary>
public class MessageBoxPanel : BaseDialogPanel
{
    public UILabel m_TitleLabel;
    public UILabel m_ContentLabel;
    public UIButton m_OKButton;
    public UILabel m_OKLabel;
    public UIButton m_CancelButton;
    public UILabel m_CancelLabel;
    public UIButton m_CloseButton;
    public GameObject m_MoneyIcon;
    public UILabel m_TimeLabel;

    private Action<MessageBoxManager.Result> m_OnAnswer;
    private Action m_OnGone;
    private bool m_Answered;
    private float m_Timeout;
    private float m_TimeLeft;
    // The prefab lays out OK on the left and cancel on the right.
    private Vector3 m_LeftSlot;
    private Vector3 m_RightSlot;

    protected override void Awake()
    {
        base.Awake();
        m_LeftSlot = m_OKButton.transform.localPosition;
        m_RightSlot = m_CancelButton.transform.localPosition;
        EventDelegate.Set(m_OKButton.onClick, () => Answer(MessageBoxManager.Result.OK));
        EventDelegate.Set(m_CancelButton.onClick, () => Answer(MessageBoxManager.Result.Cancel));
        EventDelegate.Set(m_CloseButton.onClick, () => Answer(MessageBoxManager.Result.Cancel));
    }

    public void SetText(string title, string text)
    {
        m_TitleLabel.text = title ?? string.Empty;
        m_TitleLabel.gameObject.SetActive(!string.IsNullOrEmpty(title));
        m_ContentLabel.text = text ?? string.Empty;
    }

    /// <summary>
    /// Shows the buttons of the style in its order, with their texts.
    /// </summary>
    public void SetButtons(MessageBoxManager.Style style, string okText, string cancelText, bool hasClose)
    {
        bool hasCancel = style == MessageBoxManager.Style.OKAndCancle || style == MessageBoxManager.Style.CancleAndOK;
        m_CancelButton.gameObject.SetActive(hasCancel);
        m_CloseButton.gameObject.SetActive(hasClose);
        m_OKLabel.text = okText;
        m_CancelLabel.text = cancelText;
        if (!hasCancel)
        {
            m_OKButton.transform.localPosition = (m_LeftSlot + m_RightSlot) * 0.5f;
        }
        else if (style == MessageBoxManager.Style.CancleAndOK)
        {
            m_CancelButton.transform.localPosition = m_LeftSlot;
            m_OKButton.transform.localPosition = m_RightSlot;
        }
        else
        {
            m_OKButton.transform.localPosition = m_LeftSlot;
            m_CancelButton.transform.localPosition = m_RightSlot;
        }
    }

    /// <summary>
    /// With seconds above 0 the box shows the time left and answers Cancel when it runs out.
    /// </summary>
    public void SetTimeout(uint seconds)
    {
        m_Timeout = seconds;
        m_TimeLeft = seconds;
        m_TimeLabel.gameObject.SetActive(seconds > 0);
        if (seconds > 0)
        {
            ShowTime(m_TimeLeft, m_Timeout);
        }
    }

    public void SetMoneyIcon(bool show)
    {
        m_MoneyIcon.SetActive(show);
    }

    /// <summary>
    /// onAnswer gets the answer; onGone runs instead when the panel goes without one.
    /// </summary>
    public void SetCallback(Action<MessageBoxManager.Result> onAnswer, Action onGone)
    {
        m_OnAnswer = onAnswer;
        m_OnGone = onGone;
        m_Answered = false;
    }

    void Update()
    {
        if (m_Timeout <= 0 || m_Answered)
        {
            return;
        }
        m_TimeLeft = Mathf.Max(0f, m_TimeLeft - Time.deltaTime);
        ShowTime(m_TimeLeft, m_Timeout);
        if (m_TimeLeft <= 0f)
        {
            Answer(MessageBoxManager.Result.Cancel);
        }
    }

    protected virtual void ShowTime(float left, float total)
    {
        m_TimeLabel.text = Mathf.CeilToInt(left).ToString();
    }

    void Answer(MessageBoxManager.Result result)
    {
        if (m_Answered)
        {
            return;
        }
        m_Answered = true;
        Action<MessageBoxManager.Result> onAnswer = m_OnAnswer;
        m_OnAnswer = null;
        m_OnGone = null;
        Close();
        if (onAnswer != null)
        {
            onAnswer(result);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (!m_Answered && m_OnGone != null)
        {
            m_Answered = true;
            m_OnGone();
        }
    }
}
