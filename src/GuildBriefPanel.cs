using System;
using UnityEngine;

/// <summary>
/// The guild's brief: its name, its master's name and id, and the name it had before.
/// </summary>
public class GuildBriefPanel : BaseDialogPanel
{
    public static event Action Action_Exit;

    public UILabel m_NameLabel;
    public UILabel m_MasterLabel;
    public UILabel m_MasterIdLabel;
    public UILabel m_LastNameLabel;
    public GameObject m_CloseButton;

    protected override void Awake()
    {
        base.Awake();
        UIEventListener.Get(m_CloseButton).onClick = delegate(GameObject go)
        {
            if (Action_Exit != null)
            {
                Action_Exit();
            }
        };
    }

    /// <summary>
    /// masterId is the master's role, whose name is shown; a master not known (0) shows none.
    /// </summary>
    public void SetInfo(string name, long masterId, string masterIdText, string lastName)
    {
        m_NameLabel.text = name;
        if (masterId == 0)
        {
            NGUIUtil.CancleLoading(m_MasterLabel.gameObject);
            m_MasterLabel.text = string.Empty;
        }
        else
        {
            NGUIUtil.SetRoleName(m_MasterLabel, masterId);
        }
        m_MasterIdLabel.text = masterIdText;
        m_LastNameLabel.text = lastName;
    }
}
