using System;
using UnityEngine;

/// <summary>
/// RefinePanel's page that levels up a bag item: the item, its six attributes with what the next
/// level adds, the cost, and the buttons to level up once or as far as it goes.
/// </summary>
public class LevelUpItemPage : MonoBehaviour
{
    public static Action Action_LevelUp;
    public static Action Action_OneKeyUp;
    public static Action Action_Hint;

    public UITexture m_Icon;
    public UISprite m_Rarity;
    public UILabel m_Name;
    /// <summary>
    /// The level now ("+N") and, past the arrow, the next one.
    /// </summary>
    public UILabel m_Strength;
    public GameObject m_UpArrow;
    public UILabel m_NextStrength;
    public UILabel m_RankDesc;
    public UILabel m_LevelUpDesc;
    public UILabel m_Cost;
    public UILabel[] m_Attributes;
    public UILabel[] m_AttrAdds;
    public UIButton m_LevelUpBtn;
    public UIButton m_OneKeyUpBtn;
    public GameObject m_HintBtn;
    public GameObject m_LevelUpEffect;

    void Awake()
    {
        EventDelegate.Add(m_LevelUpBtn.onClick, delegate()
        {
            if (Action_LevelUp != null)
            {
                Action_LevelUp();
            }
        });
        EventDelegate.Add(m_OneKeyUpBtn.onClick, delegate()
        {
            if (Action_OneKeyUp != null)
            {
                Action_OneKeyUp();
            }
        });
        UIEventListener.Get(m_HintBtn).onClick = delegate(GameObject go)
        {
            if (Action_Hint != null)
            {
                Action_Hint();
            }
        };
        m_LevelUpEffect.SetActive(false);
    }

    /// <summary>
    /// Shows the bag item (holding its icon shows its tips): strength is its level now, suffix the
    /// next one, cost what a level costs.
    /// </summary>
    public void SetItem(ulong insId, string name, string strength, string suffix, string rankDesc, string levelUpDesc, string cost, string icon, string rarity)
    {
        UISetUITexturePath.Get(m_Icon.gameObject).SetPath(icon);
        m_Rarity.spriteName = rarity;
        m_Name.text = name;
        m_Strength.text = strength;
        m_NextStrength.text = suffix;
        m_RankDesc.text = rankDesc;
        m_LevelUpDesc.text = levelUpDesc;
        m_Cost.text = cost;
        ItemTipsBridge.Get(m_Icon.gameObject).m_BagItem = true;
        UserData.Get(m_Icon.gameObject).obj = insId;
    }

    /// <summary>
    /// The attributes now and what the next level adds to each ("" for nothing).
    /// </summary>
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

    /// <summary>
    /// The arrow to the next level; hidden at the top level.
    /// </summary>
    public void SetUpArrowActive(bool active)
    {
        m_UpArrow.SetActive(active);
        m_NextStrength.gameObject.SetActive(active);
    }

    public void SetLevelUpBtnEnable(bool enable)
    {
        m_LevelUpBtn.isEnabled = enable;
    }

    public void SetOneKeyUpBtnEnable(bool enable)
    {
        m_OneKeyUpBtn.isEnabled = enable;
    }

    /// <summary>
    /// The effect of a level gained; switching it off and on plays it again.
    /// </summary>
    public void SetLevelUpEffectActive(bool active)
    {
        m_LevelUpEffect.SetActive(active);
    }
}
