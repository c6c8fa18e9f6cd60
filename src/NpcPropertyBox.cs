using SDO;
using UnityEngine;

/// <summary>
/// The tip box of a challenge's NPC: its skills, each an icon on its rarity's background. A box
/// with fewer slots leaves out the rest; slots beyond the skills are hidden.
/// </summary>
public class NpcPropertyBox : TipsBox
{
    public GameObject[] m_Skills;
    public UITexture[] m_SkillIcons;
    public UISprite[] m_SkillRarities;

    public void SetRole(PlayerPublicInfo info)
    {
        int count = (info != null && info.skillInfo != null && info.skillInfo.arrSkillInfo != null) ? info.skillInfo.arrSkillInfo.Count : 0;
        for (int i = 0; i < m_Skills.Length; ++i)
        {
            m_Skills[i].SetActive(i < count);
            if (i >= count)
            {
                continue;
            }
            SkillInfo skill = info.skillInfo.arrSkillInfo[i];
            if (i < m_SkillIcons.Length)
            {
                UISetUITexturePath.Get(m_SkillIcons[i].gameObject).SetPath(GameSkillReader.GetSkillIconPath((int)skill.skillID, (int)skill.nLevel));
            }
            if (i < m_SkillRarities.Length)
            {
                m_SkillRarities[i].spriteName = GameSkillReader.GetSkillRarityIcon(skill.rarity);
            }
        }
    }
}
