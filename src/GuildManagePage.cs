using System;
using UnityEngine;

/// <summary>
/// The management tab of the guild panel: the guild's medal, name and declaration, with the
/// buttons to choose the medal, rename the guild and edit the declaration.
/// </summary>
public class GuildManagePage : MonoBehaviour
{
    public static event Action Action_Edit;
    public static event Action Action_EditName;
    public static event Action Action_EditContent;

    public UITexture m_MedalTexture;
    public UILabel m_NameLabel;
    public UILabel m_LastNameLabel;
    public UILabel m_DeclarationLabel;
    public GameObject m_EditMedalButton;
    public GameObject m_EditNameButton;
    public GameObject m_EditContentButton;

    void Awake()
    {
        UIEventListener.Get(m_EditMedalButton).onClick = delegate(GameObject go)
        {
            if (Action_Edit != null)
            {
                Action_Edit();
            }
        };
        UIEventListener.Get(m_EditNameButton).onClick = delegate(GameObject go)
        {
            if (Action_EditName != null)
            {
                Action_EditName();
            }
        };
        UIEventListener.Get(m_EditContentButton).onClick = delegate(GameObject go)
        {
            if (Action_EditContent != null)
            {
                Action_EditContent();
            }
        };
    }

    void OnEnable()
    {
        UpdateInfo();
    }

    /// <summary>
    /// Shows the player's guild as the proxy holds it now; nothing changes while there is none.
    /// </summary>
    public void UpdateInfo()
    {
        SDO.GuildInfo info = Singleton<GuildProxy>.instance.myGuildInfo;
        if (info == null)
        {
            return;
        }
        m_NameLabel.text = info.guildName;
        m_LastNameLabel.text = info.lastGuildName;
        m_DeclarationLabel.text = info.declaration;
        m_MedalTexture.gameObject.SetActive(info.guildMedal != 0);
        if (info.guildMedal != 0)
        {
            NGUIUtil.SetUITexturePath(m_MedalTexture, "Icon/guild/" + info.guildMedal);
        }
    }
}
