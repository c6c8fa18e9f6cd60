/*
 * Lays out one row for each special award and enables its buy button only while the role has no
 * special bought and the event is open. Refresh reuses the rows it already made and adds prefab
 * copies only when there are more specials than rows. A buy tap reads the special's ID that
 * Refresh stored on the button, waits for the request coroutine to end, then runs Refresh again to
 * redraw every row.
 */
using System.Collections.Generic;
using SDO;
using UnityEngine;

/// <summary>
/// Buying the wedding event's special wish awards: one row (a copy of m_ItemPrefab under m_Grid)
/// for each special award of MarryActConfigTable, with its first prize (icon, name and quantity)
/// and a button that gets it. Once the role has bought its specials the buttons are off; the text
/// on top tells how many wishes a purchase brings.
/// </summary>
public class MarryBuyWishPanel : BaseDialogPanel
{
    public UILabel m_Desc;
    public UIGrid m_Grid;
    public GameObject m_ItemPrefab;
    public GameObject m_CloseButton;

    /// <summary>
    /// Kept across Refresh calls; row i shows specials[i], so its name is its index.
    /// </summary>
    private readonly List<GameObject> m_Rows = new List<GameObject>();

    protected override void Awake()
    {
        base.Awake();
        if (m_CloseButton != null)
        {
            UIEventListener.Get(m_CloseButton).onClick = delegate(GameObject go) { Close(); };
        }
    }

    void Start()
    {
        Refresh();
    }

    /// <summary>
    /// Shows the specials and whether they may still be bought.
    /// </summary>
    public void Refresh()
    {
        MarryActProxy proxy = Singleton<MarryActProxy>.instance;
        m_Desc.text = string.Format(Singleton<StringTableReader>.instance.GetItem("MarryWekfare_1"), proxy.m_SpecialBuyWishTimes);

        List<specialsVo> specials = Singleton<MarryActConfigTable>.instance.GetSpecialsVoItem();
        GameObject parent = m_Grid != null ? m_Grid.gameObject : gameObject;
        // Rows only grow: when the table has fewer specials, the extra rows are hidden below, not
        // destroyed. With no prefab, fewer rows than specials are shown.
        while (m_Rows.Count < specials.Count && m_ItemPrefab != null)
        {
            GameObject row = NGUITools.AddChild(parent, m_ItemPrefab);
            row.name = m_Rows.Count.ToString();
            // The handler is set once, when the row is made; which special it buys comes from the
            // ID written on each Refresh.
            UIEventListener.Get(GameUtils.FindGameObjectInChildrenByName(row, "buy")).onClick = OnBuy;
            m_Rows.Add(row);
        }
        // For example, m_hasBuySprcials at 0 with the event open enables every button, and any
        // positive count disables them all.
        bool canBuy = proxy.m_hasBuySprcials <= 0 && proxy.MarryIsOpen();
        for (int i = 0; i < m_Rows.Count; i++)
        {
            GameObject row = m_Rows[i];
            if (i >= specials.Count)
            {
                row.SetActive(false);
                continue;
            }
            row.SetActive(true);
            specialsVo special = specials[i];
            GameObject buy = GameUtils.FindGameObjectInChildrenByName(row, "buy");
            // OnBuy unboxes this as uint before turning it into an int.
            UserData.Get(buy).obj = special.ID;
            buy.GetComponent<UIButton>().isEnabled = canBuy;

            // A special with no prizes gets an empty name, quantity and icon path instead of an
            // error.
            ItemBase prize = special.PrizeList != null && special.PrizeList.Count > 0 ? special.PrizeList[0] : null;
            ItemData item = prize != null ? Singleton<ItemReader>.instance.GetItem((uint)prize.nItemID) : null;
            UILabel name = GameUtils.GetComponentInChildrenByName<UILabel>(row, "name");
            UILabel num = GameUtils.GetComponentInChildrenByName<UILabel>(row, "num");
            UITexture icon = GameUtils.GetComponentInChildrenByName<UITexture>(row, "icon");
            name.text = item != null ? StoreProxy.GetItemName(item) : string.Empty;
            num.text = prize != null ? ItemProxy.GetItemQuantityDesc((uint)prize.nItemID, (int)prize.nQuantity) : string.Empty;
            if (icon != null)
            {
                UISetUITexturePath.Get(icon.gameObject).SetPath(item != null ? StoreProxy.GetItemIconPath(item) : string.Empty);
                UserData.Get(icon.gameObject).obj = item != null ? (object)item.Id : null;
                ItemTipsBridge.Get(icon.gameObject).m_RegardObject = icon.gameObject;
            }
        }
        if (m_Grid != null)
        {
            m_Grid.Reposition();
        }
    }

    void OnBuy(GameObject go)
    {
        object id = UserData.Get(go).obj;
        if (id == null)
        {
            return;
        }
        StartCoroutine(BuyAndRefresh((int)(uint)id));
    }

    System.Collections.IEnumerator BuyAndRefresh(int id)
    {
        // Refresh waits for the whole request coroutine, so it reads the proxy only after the
        // request has finished.
        yield return StartCoroutine(Singleton<MarryActProxy>.instance.WeddingActOperateReq(WeddingActOpt.WEDDINGACT_OPT_GETSPECIALAWARD, id));
        Refresh();
    }
}
