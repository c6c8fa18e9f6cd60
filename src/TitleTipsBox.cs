using UnityEngine;

/// <summary>
/// The tip box of a title: the title itself and, below it, the next title of its series. The
/// "next" argument of each setter picks the part it fills.
/// </summary>
public class TitleTipsBox : TipsBox
{
    public UILabel m_Name;
    /// <summary>
    /// A note beside the name: worn, or the next level.
    /// </summary>
    public UILabel m_Strength;
    /// <summary>
    /// Where the title's own prefab is shown.
    /// </summary>
    public GameObject m_Title;
    public GameObject m_AttributeRoot;
    public UILabel m_Desc;

    public GameObject m_NextRoot;
    public UILabel m_NextName;
    public UILabel m_NextStrength;
    public GameObject m_NextTitle;
    public GameObject m_NextAttributeRoot;
    public UILabel m_NextDesc;

    private GameObject m_TitleInstance;
    private GameObject m_NextTitleInstance;

    public void SetItem(string name, string strength, bool next)
    {
        (next ? m_NextName : m_Name).text = name;
        (next ? m_NextStrength : m_Strength).text = strength;
    }

    /// <summary>
    /// Shows the title's prefab, in place of the one shown there before.
    /// </summary>
    public void SetTitle(uint titleId, bool next)
    {
        if (next)
        {
            m_NextTitleInstance = SpawnTitle(m_NextTitleInstance, titleId, m_NextTitle);
        }
        else
        {
            m_TitleInstance = SpawnTitle(m_TitleInstance, titleId, m_Title);
        }
    }

    public void SetAttributeActive(bool active, bool next)
    {
        (next ? m_NextAttributeRoot : m_AttributeRoot).SetActive(active);
    }

    public void SetItemDesc(string desc, bool next)
    {
        (next ? m_NextDesc : m_Desc).text = desc;
    }

    public void SetNextActive(bool active)
    {
        m_NextRoot.SetActive(active);
        if (!active && m_NextTitleInstance != null)
        {
            Singleton<TitleProxy>.instance.DeSpawnTitlePrefab(m_NextTitleInstance);
            m_NextTitleInstance = null;
        }
    }

    public override void Hide()
    {
        base.Hide();
        if (m_TitleInstance != null)
        {
            Singleton<TitleProxy>.instance.DeSpawnTitlePrefab(m_TitleInstance);
            m_TitleInstance = null;
        }
        if (m_NextTitleInstance != null)
        {
            Singleton<TitleProxy>.instance.DeSpawnTitlePrefab(m_NextTitleInstance);
            m_NextTitleInstance = null;
        }
    }

    static GameObject SpawnTitle(GameObject shown, uint titleId, GameObject parent)
    {
        if (shown != null)
        {
            Singleton<TitleProxy>.instance.DeSpawnTitlePrefab(shown);
        }
        return Singleton<TitleProxy>.instance.SpawnTitlePrefab(titleId, parent);
    }
}
