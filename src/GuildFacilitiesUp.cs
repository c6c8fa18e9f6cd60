using UnityEngine;

/// <summary>
/// The guild office: the guild's level, and its funds against what the level holds.
/// </summary>
public class GuildFacilitiesUp : BaseDialogPanel
{
    public UILabel m_InfoLabel;
    public UIProgressBar m_Bar;
    public UILabel m_BarLabel;
    public GameObject m_CloseButton;

    protected override void Awake()
    {
        base.Awake();
        UIEventListener.Get(m_CloseButton).onClick = delegate(GameObject go)
        {
            Close();
        };
    }

    /// <summary>
    /// The guild's funds against the most its level holds.
    /// </summary>
    public void SetBar(int cur, int max)
    {
        m_Bar.value = max > 0 ? Mathf.Clamp01(cur / (float)max) : 0f;
        m_BarLabel.text = cur + "/" + max;
    }

    public void SetInfo(string info)
    {
        m_InfoLabel.text = info;
    }
}
