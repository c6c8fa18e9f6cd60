using System;
using UnityEngine;

/// <summary>
/// How players join the guild: freely, or only once their application is let in. Leaving the
/// window reports the join type chosen (0 free, above 0 by application).
/// </summary>
public class GuildSet : BaseDialogPanel
{
    public static event Action<int> Action_Exit;

    /// <summary>
    /// On when applications must be let in.
    /// </summary>
    public UIToggle m_CheckToggle;
    public GameObject m_CloseButton;

    private int m_JoinType;

    protected override void Awake()
    {
        base.Awake();
        UIEventListener.Get(m_CloseButton).onClick = delegate(GameObject go)
        {
            if (Action_Exit != null)
            {
                Action_Exit(GetJoinType());
            }
            Close();
        };
    }

    /// <summary>
    /// Shows the guild's setting: whether applications are checked, and its join type.
    /// </summary>
    public void Init(bool check, int joinType)
    {
        m_JoinType = joinType;
        m_CheckToggle.value = check;
    }

    /// <summary>
    /// A checked setting keeps the guild's own checked type, or takes 1 when it was free.
    /// </summary>
    int GetJoinType()
    {
        if (!m_CheckToggle.value)
        {
            return 0;
        }
        return m_JoinType > 0 ? m_JoinType : 1;
    }
}
