using System;
using UnityEngine;

/// <summary>
/// Breaks an avatar down or sells it, on two pages chosen by tabs: the item, the coins breaking it
/// down costs, and the list of what the page gives (filled through Action_ShowMaterialItem). OK
/// asks to go ahead with the page shown.
/// </summary>
public class DestroyItemExPanel : BaseDialogPanel
{
    public static Action Action_OK;
    public static Action<DestroyPage> Action_DestroyPage;
    public static Action<int, int> Action_ShowMaterialItem;

    public UITexture m_Icon;
    public UISprite m_Rarity;
    public UILabel m_Name;
    public UILabel m_Level;
    public UILabel m_Attr;
    public GameObject m_CostRoot;
    public UILabel m_Cost;
    public UIToggle m_DeComToggle;
    public UIToggle m_SellToggle;
    public int m_MaterialPoolCount = 6;
    public GameObject m_MaterialPrefab;
    public UIWrapContentEx m_MaterialList;
    public WrapContentImpl<BoxItem> m_Materials = new WrapContentImpl<BoxItem>();
    public GameObject m_OK;
    public GameObject m_Close;

    private DestroyPage m_Page;
    private bool m_PageShown;

    protected override void Awake()
    {
        base.Awake();
        m_Materials.Init(m_MaterialPoolCount, m_MaterialPrefab, m_MaterialList);
        m_Materials.Action_ShowItems = delegate(WrapContentImpl<BoxItem> impl, int index, int deIndex)
        {
            if (Action_ShowMaterialItem != null)
            {
                Action_ShowMaterialItem(index, deIndex);
            }
        };
        EventDelegate.Add(m_DeComToggle.onChange, delegate()
        {
            if (UIToggle.current.value)
            {
                ShowPage(DestroyPage.DeCom, false);
            }
        });
        EventDelegate.Add(m_SellToggle.onChange, delegate()
        {
            if (UIToggle.current.value)
            {
                ShowPage(DestroyPage.Sell, false);
            }
        });
        UIEventListener.Get(m_OK).onClick = delegate(GameObject go)
        {
            if (Action_OK != null)
            {
                Action_OK();
            }
        };
        UIEventListener.Get(m_Close).onClick = delegate(GameObject go)
        {
            Close();
        };
    }

    /// <summary>
    /// Shows the bag item (holding its icon shows its tips) and what breaking it down costs.
    /// </summary>
    public void SetItem(ulong insId, string name, string icon, string rarity, string level, string attr, string cost)
    {
        UISetUITexturePath.Get(m_Icon.gameObject).SetPath(icon);
        m_Rarity.spriteName = rarity;
        m_Name.text = name;
        m_Level.text = level;
        m_Attr.text = attr;
        m_Cost.text = cost;
        ItemTipsBridge.Get(m_Icon.gameObject).m_BagItem = true;
        UserData.Get(m_Icon.gameObject).obj = insId;
    }

    public void SetCostActive(bool active)
    {
        m_CostRoot.SetActive(active);
    }

    /// <summary>
    /// Shows the tab of each page; an item that cannot be broken down shows only the sell tab.
    /// </summary>
    public void SetToggleActive(bool deCom, bool sell)
    {
        m_DeComToggle.gameObject.SetActive(deCom);
        m_SellToggle.gameObject.SetActive(sell);
    }

    /// <summary>
    /// Shows the page, and reports it even when it is shown already.
    /// </summary>
    public void SetDestroyToggle(DestroyPage page)
    {
        ShowPage(page, true);
    }

    public void ResetMaterials(int count, bool rePos)
    {
        m_Materials.ResetContent(count, rePos);
    }

    /// <summary>
    /// Fills the row of what the page gives at index: the item (holding it shows its tips) and how
    /// many.
    /// </summary>
    public void SetMaterialItem(int index, uint itemId, string icon, string rarity, string quantity)
    {
        BoxItemVo vo = new BoxItemVo();
        vo.index = index;
        vo.id = itemId;
        vo.icon = icon;
        vo.rarity = rarity;
        vo.count = quantity;
        m_Materials.SetItem(index, vo);
    }

    void ShowPage(DestroyPage page, bool force)
    {
        if (!force && m_PageShown && m_Page == page)
        {
            return;
        }
        m_Page = page;
        m_PageShown = true;
        m_DeComToggle.value = page == DestroyPage.DeCom;
        m_SellToggle.value = page == DestroyPage.Sell;
        if (Action_DestroyPage != null)
        {
            Action_DestroyPage(page);
        }
    }
}
