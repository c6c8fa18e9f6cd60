using System;
using UnityEngine;

/// <summary>
/// A message to every member of the guild: typed, then sent or cancelled.
/// </summary>
public class Massmessage : BaseDialogPanel
{
    public static event Action<string> Action_Conform;

    public UIInput m_Input;
    public GameObject m_ConformButton;
    public GameObject m_CancelButton;

    protected override void Awake()
    {
        base.Awake();
        UIEventListener.Get(m_ConformButton).onClick = delegate(GameObject go)
        {
            string text = m_Input.value.Trim();
            // An empty message is not sent; the window waits for one.
            if (text == string.Empty)
            {
                return;
            }
            if (Action_Conform != null)
            {
                Action_Conform(text);
            }
            Close();
        };
        UIEventListener.Get(m_CancelButton).onClick = delegate(GameObject go)
        {
            Close();
        };
    }
}
