using System;
using UnityEngine;

/// <summary>
/// RefinePanel's page that raises a bag item's rank: the item, its six attributes with what the
/// next rank adds, the time it adds, the materials it takes (each with what the role holds
/// against what it needs) and the rank-up button; at the top rank a note takes the materials'
/// place.
/// </summary>
public class RankUpItemPage : MonoBehaviour
{
    public static Action Action_RankUp;
    public static Action Action_Hint;

    public UITexture m_Icon;
    public UISprite m_Rarity;
    public UILabel m_Name;
    public UILabel m_Strength;
    public UILabel m_RankDesc;
    public GameObject m_UpArrow;
    public UILabel m_NextRankDesc;
    public UILabel m_LevelUpDesc;
    public UILabel m_Cost;
    public UILabel[] m_Attributes;
    public UILabel[] m_AttrAdds;
    public UILabel m_AddTime;
    public GameObject m_MaterialRoot;
    public GameObject m_MaxRoot;
    /// <summary>
    /// One slot for each material: its root, icon, rarity background, count and chip mark.
    /// </summary>
    public GameObject[] m_Materials;
    public UITexture[] m_MaterialIcons;
    public UISprite[] m_MaterialRarities;
    public UILabel[] m_MaterialValues;
    public GameObject[] m_MaterialChips;
    /// <summary>
    /// How universal chips make up for missing chips.
    /// </summary>
    public UILabel m_ClipDesc;
    public UILabel m_RankUpDesc;
    public UIButton m_RankUpBtn;
    public GameObject m_HintBtn;
    public GameObject m_RankUpEffect;

    void Awake()
    {
        EventDelegate.Add(m_RankUpBtn.onClick, delegate()
        {
            if (Action_RankUp != null)
            {
                Action_RankUp();
            }
        });
        UIEventListener.Get(m_HintBtn).onClick = delegate(GameObject go)
        {
            if (Action_Hint != null)
            {
                Action_Hint();
            }
        };
        m_RankUpEffect.SetActive(false);
    }

    /// <summary>
    /// Shows the bag item (holding its icon shows its tips) with its rank now and the next one.
    /// </summary>
    public void SetItem(ulong insId, string name, string strength, string rankDesc, string nextRankDesc, string levelUpDesc, string rarity, string cost, string icon)
    {
        UISetUITexturePath.Get(m_Icon.gameObject).SetPath(icon);
        m_Rarity.spriteName = rarity;
        m_Name.text = name;
        m_Strength.text = strength;
        m_RankDesc.text = rankDesc;
        m_NextRankDesc.text = nextRankDesc;
        m_LevelUpDesc.text = levelUpDesc;
        m_Cost.text = cost;
        m_Cost.gameObject.SetActive(!string.IsNullOrEmpty(cost));
        ItemTipsBridge.Get(m_Icon.gameObject).m_BagItem = true;
        UserData.Get(m_Icon.gameObject).obj = insId;
    }

    public void SetAttribute(string[] attrs, string[] adds)
    {
        for (int i = 0; i < m_Attributes.Length; ++i)
        {
            m_Attributes[i].text = (attrs != null && i < attrs.Length) ? attrs[i] : string.Empty;
        }
        for (int i = 0; i < m_AttrAdds.Length; ++i)
        {
            m_AttrAdds[i].text = (adds != null && i < adds.Length) ? adds[i] : string.Empty;
        }
    }

    public void SetUpArrowActive(bool active)
    {
        m_UpArrow.SetActive(active);
        m_NextRankDesc.gameObject.SetActive(active);
    }

    public void SetMaterialRootActive(bool active)
    {
        m_MaterialRoot.SetActive(active);
    }

    public void SetMaxRootActive(bool active)
    {
        m_MaxRoot.SetActive(active);
    }

    /// <summary>
    /// The time the next rank adds; empty hides it.
    /// </summary>
    public void SetAddTime(string time)
    {
        m_AddTime.text = time;
        m_AddTime.gameObject.SetActive(!string.IsNullOrEmpty(time));
    }

    /// <summary>
    /// Empties every material slot before they are filled again.
    /// </summary>
    public void ResetMaterial()
    {
        foreach (GameObject slot in m_Materials)
        {
            slot.SetActive(false);
        }
        m_ClipDesc.text = string.Empty;
        m_ClipDesc.gameObject.SetActive(false);
    }

    /// <summary>
    /// Fills the material slot at index (holding its icon shows the item's tips); a page with fewer
    /// slots leaves out the rest.
    /// </summary>
    public void SetMaterial(int index, string icon, string rarity, string value, uint itemId, bool isChip)
    {
        if (index < 0 || index >= m_Materials.Length)
        {
            return;
        }
        m_Materials[index].SetActive(true);
        if (index < m_MaterialIcons.Length)
        {
            UISetUITexturePath.Get(m_MaterialIcons[index].gameObject).SetPath(icon);
            ItemTipsBridge.Get(m_MaterialIcons[index].gameObject).m_BagItem = false;
            UserData.Get(m_MaterialIcons[index].gameObject).obj = itemId;
        }
        if (index < m_MaterialRarities.Length)
        {
            m_MaterialRarities[index].spriteName = rarity;
        }
        if (index < m_MaterialValues.Length)
        {
            m_MaterialValues[index].text = value;
        }
        if (index < m_MaterialChips.Length)
        {
            m_MaterialChips[index].SetActive(isChip);
        }
    }

    public void SetClipDesc(string desc)
    {
        m_ClipDesc.text = desc;
        m_ClipDesc.gameObject.SetActive(!string.IsNullOrEmpty(desc));
    }

    public void SetRankUpDesc(string desc)
    {
        m_RankUpDesc.text = desc;
    }

    public void SetRankUpBtnEnable(bool enable)
    {
        m_RankUpBtn.isEnabled = enable;
    }

    public void SetRankUpEffectActive(bool active)
    {
        m_RankUpEffect.SetActive(active);
    }
}
