using System;
using UnityEngine;

/// <summary>
/// The box that offers a mission: its title and target, with OK and cancel buttons.
/// </summary>
public class MessageMissionBoxPanel : BaseDialogPanel
{
    public static event Action Action_OK;
    public static event Action Action_Cancel;

    public UILabel m_Title;
    public UILabel m_Target;
    public GameObject m_OK;
    public GameObject m_Cancel;

    protected override void Awake()
    {
        base.Awake();
        UIEventListener.Get(m_OK).onClick = delegate(GameObject go)
        {
            if (Action_OK != null)
            {
                Action_OK();
            }
        };
        UIEventListener.Get(m_Cancel).onClick = delegate(GameObject go)
        {
            if (Action_Cancel != null)
            {
                Action_Cancel();
            }
        };
    }

    public void SetMission(string title, string target)
    {
        m_Title.text = title;
        m_Target.text = target;
    }

    /// <summary>
    /// Greys the cancel button out, and keeps it from being tapped, when the mission cannot be
    /// refused.
    /// </summary>
    public void SetCancelGray(bool gray)
    {
        UIGrayWidget widget = UIGrayWidget.Get(m_Cancel);
        widget.colliderDisable = true;
        widget.includeChildren = true;
        widget.Gray = gray;
    }
}
