using System.Collections;
using SDO;
using UnityEngine;

/// <summary>
/// One item coming out of an opened box: the box shows for a moment, then the item with its text.
/// </summary>
public class RewardViewEx : BaseDialogPanel
{
    public GameObject m_Box;
    public GameObject m_Item;
    public UILabel m_Content;
    public GameObject m_OK;

    protected override void Awake()
    {
        base.Awake();
        UIEventListener.Get(m_OK).onClick = delegate(GameObject go)
        {
            Close();
        };
    }

    /// <summary>
    /// Shows the box, and after wait seconds the item and content in its place.
    /// </summary>
    public void InitView(ItemBase gift, string content, float wait)
    {
        StopAllCoroutines();
        m_Box.SetActive(true);
        m_Item.SetActive(false);
        m_Content.text = content;
        m_Content.gameObject.SetActive(false);
        if (gift != null)
        {
            RewardItemCell.Show(m_Item, (uint)gift.nItemID, gift.nQuantity);
        }
        StartCoroutine(Open(gift != null, wait));
    }

    IEnumerator Open(bool hasItem, float wait)
    {
        if (wait > 0f)
        {
            yield return new WaitForSeconds(wait);
        }
        m_Box.SetActive(false);
        m_Item.SetActive(hasItem);
        m_Content.gameObject.SetActive(true);
    }
}
