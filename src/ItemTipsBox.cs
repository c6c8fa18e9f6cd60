using UnityEngine;

/// <summary>
/// The tip box of an item: its look and name, its six attributes (with the change against the item
/// worn in its place), its description, its style bars and style labels.
/// </summary>
public class ItemTipsBox : TipsBox
{
    public UISprite m_Rarity;
    public UITexture m_Icon;
    public UILabel m_Name;
    /// <summary>
    /// A note beside the name, e.g. that the item is worn.
    /// </summary>
    public UILabel m_Tips;
    public UILabel m_Strength;
    public GameObject m_AttributeRoot;
    public UILabel[] m_Attributes;
    /// <summary>
    /// The change of each attribute, beside it.
    /// </summary>
    public UILabel[] m_AttrTags;
    public UILabel m_Desc;
    public GameObject m_StyleBarRoot;
    public UISlider[] m_StyleBars;
    public UILabel[] m_StyleDescs;
    /// <summary>
    /// The short lines under the name: type and rank, rarity or count.
    /// </summary>
    public UILabel[] m_Tags;
    /// <summary>
    /// The root of the style labels.
    /// </summary>
    public GameObject m_TypeRoot;
    public UILabel[] m_Labels;

    public void SetItem(string rarity, string icon, string name, string tips, string strength)
    {
        m_Rarity.spriteName = rarity;
        UISetUITexturePath.Get(m_Icon.gameObject).SetPath(icon);
        m_Name.text = name;
        m_Tips.text = tips;
        m_Tips.gameObject.SetActive(!string.IsNullOrEmpty(tips));
        m_Strength.text = strength;
    }

    public void SetAttributeActive(bool active)
    {
        m_AttributeRoot.SetActive(active);
    }

    public void SetAttribute(int[] values)
    {
        for (int i = 0; i < m_Attributes.Length; ++i)
        {
            m_Attributes[i].text = (values != null && i < values.Length) ? values[i].ToString() : string.Empty;
        }
    }

    public void ResetAttrTag()
    {
        foreach (UILabel tag in m_AttrTags)
        {
            tag.text = string.Empty;
            tag.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows each non-zero change: a gain in green with its sign, a loss in red.
    /// </summary>
    public void SetAttrTag(int[] diffs)
    {
        for (int i = 0; i < m_AttrTags.Length; ++i)
        {
            int diff = (diffs != null && i < diffs.Length) ? diffs[i] : 0;
            m_AttrTags[i].gameObject.SetActive(diff != 0);
            m_AttrTags[i].text = diff == 0 ? string.Empty : string.Format("[{0}]{1}{2}[-]", diff > 0 ? "00FF00" : "FD5368", diff > 0 ? "+" : string.Empty, diff);
        }
    }

    public void SetItemDesc(string desc)
    {
        m_Desc.text = desc;
    }

    public void SetStyleBarActive(bool active)
    {
        m_StyleBarRoot.SetActive(active);
    }

    /// <summary>
    /// One value (0 to 1) for each style bar.
    /// </summary>
    public void SetStyleBarValue(float[] values)
    {
        for (int i = 0; i < m_StyleBars.Length; ++i)
        {
            m_StyleBars[i].value = (values != null && i < values.Length) ? values[i] : 0f;
        }
    }

    /// <summary>
    /// The name of the side each style bar leans to.
    /// </summary>
    public void SetDescValue(string[] descs)
    {
        for (int i = 0; i < m_StyleDescs.Length; ++i)
        {
            m_StyleDescs[i].text = (descs != null && i < descs.Length) ? descs[i] : string.Empty;
        }
    }

    /// <summary>
    /// An empty line is hidden.
    /// </summary>
    public void SetTag(string[] tags)
    {
        for (int i = 0; i < m_Tags.Length; ++i)
        {
            string tag = (tags != null && i < tags.Length) ? tags[i] : string.Empty;
            m_Tags[i].text = tag;
            m_Tags[i].gameObject.SetActive(!string.IsNullOrEmpty(tag));
        }
    }

    public void ResetLabels()
    {
        foreach (UILabel label in m_Labels)
        {
            label.text = string.Empty;
            label.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Fills the style label at index; a box with fewer labels leaves out the rest.
    /// </summary>
    public void SetLabelInfo(int index, bool active, string label)
    {
        if (index < 0 || index >= m_Labels.Length)
        {
            return;
        }
        m_Labels[index].text = label;
        m_Labels[index].gameObject.SetActive(active);
    }

    public void SetTypeRoot(bool active)
    {
        m_TypeRoot.SetActive(active);
    }
}
