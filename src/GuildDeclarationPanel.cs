using System;
using UnityEngine;

/// <summary>
/// Editing the guild's declaration: the field, with its length against the limit beside it, and
/// the buttons to confirm and to leave.
/// </summary>
public class GuildDeclarationPanel : BaseDialogPanel
{
    /// <summary>
    /// The most characters a declaration holds.
    /// </summary>
    private const int MaxLength = 50;

    public static event Action Action_Exit;
    public static event Action<string> Action_Conform;
    /// <summary>
    /// The declaration was edited; its length now.
    /// </summary>
    public static event Action<int> Action_InputDeclarationChanged;

    public UIInput m_Input;
    public UILabel m_TagLabel;
    public GameObject m_ConformButton;
    public GameObject m_ExitButton;

    protected override void Awake()
    {
        base.Awake();
        m_Input.characterLimit = MaxLength;
        EventDelegate.Add(m_Input.onChange, OnInputChanged);
        UIEventListener.Get(m_ConformButton).onClick = delegate(GameObject go)
        {
            if (Action_Conform != null)
            {
                Action_Conform(m_Input.value);
            }
        };
        UIEventListener.Get(m_ExitButton).onClick = delegate(GameObject go)
        {
            if (Action_Exit != null)
            {
                Action_Exit();
            }
        };
    }

    public void SetDeclText(string text)
    {
        m_Input.value = text;
        OnInputChanged();
    }

    public void SetDeclTag(string tag)
    {
        m_TagLabel.text = tag;
    }

    void OnInputChanged()
    {
        if (Action_InputDeclarationChanged != null)
        {
            Action_InputDeclarationChanged(m_Input.value.Length);
        }
    }
}
