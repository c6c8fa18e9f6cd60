using System;
using UnityEngine;

/// <summary>
/// Renaming one of the guild's posts: the post's position in the post list and its new name.
/// </summary>
public class Customjob : BaseDialogPanel
{
    public static event Action<int, string> Action_Conform;

    public UIInput m_Input;
    public GameObject m_ConformButton;
    public GameObject m_CancelButton;

    private int m_PostIndex = -1;

    protected override void Awake()
    {
        base.Awake();
        UIEventListener.Get(m_ConformButton).onClick = delegate(GameObject go)
        {
            string name = m_Input.value.Trim();
            // An empty name is not sent; the window waits for one.
            if (name == string.Empty || m_PostIndex < 0)
            {
                return;
            }
            if (Action_Conform != null)
            {
                Action_Conform(m_PostIndex, name);
            }
            Close();
        };
        UIEventListener.Get(m_CancelButton).onClick = delegate(GameObject go)
        {
            Close();
        };
    }

    /// <summary>
    /// The post to rename, by its position in the post list.
    /// </summary>
    public void Init(int postIndex)
    {
        m_PostIndex = postIndex;
        m_Input.value = string.Empty;
    }
}
