using System;
using UnityEngine;

/// <summary>
/// Renaming the guild: the new name, confirmed or cancelled. The window stays open until the
/// server reports the new name, so that a name refused can be typed again.
/// </summary>
public class EditGuildName : BaseDialogPanel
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
            if (Action_Conform != null)
            {
                Action_Conform(m_Input.value.Trim());
            }
        };
        UIEventListener.Get(m_CancelButton).onClick = delegate(GameObject go)
        {
            Close();
        };
        RegisterNet();
    }

    /// <summary>
    /// The guild took its new name.
    /// </summary>
    void RLSSetGuildNameNoti(SDO.RLSSetGuildNameNoti noti)
    {
        Close();
    }
}
