using System.Collections;
using UnityEngine;

/// <summary>
/// Upgrading one of the guild's facilities: its name and its level now and after, confirmed by a
/// member whose post may upgrade and speed up facilities.
/// </summary>
public class GuildLevelUp : BaseDialogPanel
{
    public UILabel m_NameLabel;
    public UILabel m_LevelLabel;
    public UILabel m_NextLevelLabel;
    public GameObject m_ConformButton;
    public GameObject m_CloseButton;

    private SDO.GuildBuildType m_Type;
    private bool m_Sending;

    protected override void Awake()
    {
        base.Awake();
        UIEventListener.Get(m_ConformButton).onClick = delegate(GameObject go)
        {
            if (m_Sending || !Singleton<GuildProxy>.instance.IsHavePower(SDO.GuildPowerType.EGP_LvVmThreeSpeed, true))
            {
                return;
            }
            StartCoroutine(LevelUp());
        };
        UIEventListener.Get(m_CloseButton).onClick = delegate(GameObject go)
        {
            Close();
        };
    }

    /// <summary>
    /// The facility to upgrade; its name is the string-table text of the type's name.
    /// </summary>
    public void Init(SDO.GuildBuildType type)
    {
        m_Type = type;
        int level = Singleton<GuildProxy>.instance.GetGuildUpInfoLevel(type);
        m_NameLabel.text = Singleton<StringTableReader>.instance.GetItem(type.ToString());
        m_LevelLabel.text = "LV." + level;
        m_NextLevelLabel.text = "LV." + (level + 1);
    }

    /// <summary>
    /// The window closes once the server has answered; a refusal is shown by the request.
    /// </summary>
    IEnumerator LevelUp()
    {
        m_Sending = true;
        yield return StartCoroutine(Singleton<GuildProxy>.instance.Req_GuildLevelUp(m_Type));
        m_Sending = false;
        Close();
    }
}
