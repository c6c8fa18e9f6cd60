using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The bag: the role's model in the outfit tried on, the outfit's slots (cloth slots and a list
/// of beauty slots), the group tabs with their filter tabs, and the item list; its buttons save
/// the outfit, search, and go to the store or the settings. Each row and button reports through
/// the static Action_* callbacks, and the time left on the rows is refreshed every second
/// (Action_RefreshTimeQuantity) while the bag is open.
/// </summary>
public class BagPanel : ItemListPanel
{
    public static Action<Hashtable> Action_ClickedItem;
    public static Action<ulong> Action_DeleteItem;
    /// <summary>
    /// The tab chosen, and whether the player tapped it.
    /// </summary>
    public static Action<BagGroupType, bool> Action_GroupTypeChanged;
    public static Action Action_Exit;
    public static Action Action_Destroy;
    public static Action Action_Save;
    /// <summary>
    /// The row's item, and whether its button (not the row) was tapped.
    /// </summary>
    public static Action<ulong, bool> Action_ShowItemInfo;
    public static Action<ulong> Action_ItemOp2;
    public static Action Action_GotoStore;
    public static Action Action_GotoSetting;
    public static Action Action_Search;
    public static Action<BagPanel> Action_RefreshTimeQuantity;
    public static Action<int, int> Action_ShowItemItem;
    public static Action<Transform, ulong, bool> Action_ItemLabelTips;
    public static Action<ItemFilterType> Action_Filter;

    public UIShow3D m_Show3D;
    public ItemQuickAttr m_QuickAttr;

    public GameObject m_Exit;
    public GameObject m_Save;
    public GameObject m_Store;
    public GameObject m_Setting;
    public GameObject m_Search;
    public UILabel m_SearchLabel;
    /// <summary>
    /// The kind of item the list keeps now.
    /// </summary>
    public UISprite m_SortSprite;
    public UILabel m_SortLabel;

    public UIToggle m_ClothTab;
    public UIToggle m_BeautyTab;
    public UIToggle m_ItemTab;
    public UIToggle m_ClipTab;
    public UIToggle m_MaterialTab;

    public WearInfoItem m_HairSlot;
    public WearInfoItem m_JacketSlot;
    public WearInfoItem m_PantSlot;
    public WearInfoItem m_ShoeSlot;
    public int m_BeautyPoolCount = 6;
    public GameObject m_BeautyPrefab;
    public UIWrapContentEx m_BeautyList;
    public WrapContentImpl<WearInfoItem> m_Beautys = new WrapContentImpl<WearInfoItem>();

    public int m_FilterPoolCount = 7;
    public GameObject m_FilterPrefab;
    public UIWrapContentEx m_FilterList;
    public WrapContentImpl<ItemFilterItem> m_Filters = new WrapContentImpl<ItemFilterItem>();

    public int m_ItemPoolCount = 24;
    public GameObject m_ItemPrefab;
    public UIWrapContentEx m_ItemList;
    public WrapContentImpl<ItemItem> m_Items = new WrapContentImpl<ItemItem>();

    private bool m_SaveActive;
    private bool m_AttrShown;
    // Set while SelectTopType moves the tabs, so that the move is not taken for a tap.
    private bool m_SelectingTab;

    protected override void Awake()
    {
        base.Awake();
        m_Items.Init(m_ItemPoolCount, m_ItemPrefab, m_ItemList, HookItem);
        m_Items.Action_ShowItems = delegate(WrapContentImpl<ItemItem> impl, int index, int deIndex)
        {
            if (Action_ShowItemItem != null)
            {
                Action_ShowItemItem(index, deIndex);
            }
        };
        m_Filters.Init(m_FilterPoolCount, m_FilterPrefab, m_FilterList, HookFilter);
        m_Beautys.Init(m_BeautyPoolCount, m_BeautyPrefab, m_BeautyList);
        m_HairSlot.InitX();
        m_JacketSlot.InitX();
        m_PantSlot.InitX();
        m_ShoeSlot.InitX();

        HookTab(m_ClothTab, BagGroupType.Cloth);
        HookTab(m_BeautyTab, BagGroupType.Beauty);
        HookTab(m_ItemTab, BagGroupType.Item);
        HookTab(m_ClipTab, BagGroupType.Clip);
        HookTab(m_MaterialTab, BagGroupType.Material);

        HookButton(m_Exit, delegate() { Call(Action_Exit); });
        HookButton(m_Save, delegate() { Call(Action_Save); });
        HookButton(m_Store, delegate() { Call(Action_GotoStore); });
        HookButton(m_Setting, delegate() { Call(Action_GotoSetting); });
        HookButton(m_Search, delegate() { Call(Action_Search); });
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        InvokeRepeating("RefreshTimeQuantity", 1f, 1f);
    }

    public override void OnDisable()
    {
        base.OnDisable();
        CancelInvoke("RefreshTimeQuantity");
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        Call(Action_Destroy);
    }

    void RefreshTimeQuantity()
    {
        if (Action_RefreshTimeQuantity != null)
        {
            Action_RefreshTimeQuantity(this);
        }
    }

    public override void ResetItems(int count, bool rePos)
    {
        m_Items.ResetContent(count, rePos);
    }

    public override void SetItem(WrapVo vo)
    {
        if (vo != null)
        {
            m_Items.SetItem(vo.index, vo);
        }
    }

    public override void SetSelectedItem(int index, bool select)
    {
        ItemItem item = m_Items.GetItem(index);
        if (item != null)
        {
            item.SelectX(select);
        }
    }

    public override void ResetBagFilterItem(int count, bool rePos)
    {
        m_Filters.ResetContent(count, rePos);
    }

    public override ItemQuickAttr QuickAttr()
    {
        return m_QuickAttr;
    }

    /// <summary>
    /// Shows the count or time left on the row of the index, if that row is on show.
    /// </summary>
    public void SetItemQuantity(int index, string quantity)
    {
        ItemItem item = m_Items.GetItem(index);
        if (item != null)
        {
            item.SetQuantity(quantity);
        }
    }

    /// <summary>
    /// Shows the item worn in a cloth slot (Hair, Jacket, Pant or Shoe), or the empty slot.
    /// </summary>
    public void SetCloth(WearAvatarSlot slot, WearInfoItemVo vo)
    {
        WearInfoItem item = ClothSlot(slot);
        if (item != null)
        {
            item.SetItem(vo);
        }
    }

    /// <summary>
    /// The text of the search button: search, or cancel the filter on now.
    /// </summary>
    public void SetSearchStyle(string text)
    {
        m_SearchLabel.text = text;
    }

    /// <summary>
    /// Shows the save button while the outfit tried on differs from the one saved.
    /// </summary>
    public void SetSaveActive(bool active)
    {
        m_SaveActive = active;
        m_Save.SetActive(m_SaveActive && !m_AttrShown);
    }

    /// <summary>
    /// The attribute sheet slid out (true) or back: the save button gives way to it meanwhile.
    /// </summary>
    public void ToggleSave(bool attrShown)
    {
        m_AttrShown = attrShown;
        m_Save.SetActive(m_SaveActive && !m_AttrShown);
    }

    public void SetAvatarSort(string sprite, string label)
    {
        m_SortSprite.spriteName = sprite;
        m_SortLabel.text = label;
    }

    /// <summary>
    /// Shows the tab of the group (a BagGroupType) as chosen, without reporting it.
    /// </summary>
    public void SelectTopType(int type)
    {
        m_SelectingTab = true;
        m_ClothTab.value = type == (int)BagGroupType.Cloth;
        m_BeautyTab.value = type == (int)BagGroupType.Beauty;
        m_ItemTab.value = type == (int)BagGroupType.Item;
        m_ClipTab.value = type == (int)BagGroupType.Clip;
        m_MaterialTab.value = type == (int)BagGroupType.Material;
        m_SelectingTab = false;
    }

    WearInfoItem ClothSlot(WearAvatarSlot slot)
    {
        switch (slot)
        {
            case WearAvatarSlot.Hair:
                return m_HairSlot;
            case WearAvatarSlot.Jacket:
                return m_JacketSlot;
            case WearAvatarSlot.Pant:
                return m_PantSlot;
            case WearAvatarSlot.Shoe:
                return m_ShoeSlot;
            default:
                return null;
        }
    }

    void HookItem(ItemItem item)
    {
        UIEventListener.Get(item.root).onClick = delegate(GameObject go)
        {
            if (Action_ClickedItem != null)
            {
                Action_ClickedItem(UserData.Get(item.root).datas);
            }
        };
        UIEventListener.Get(item.op1.gameObject).onClick = delegate(GameObject go)
        {
            if (Action_ShowItemInfo != null)
            {
                Action_ShowItemInfo(InsId(item), true);
            }
        };
        UIEventListener.Get(item.op2).onClick = delegate(GameObject go)
        {
            if (Action_ItemOp2 != null)
            {
                Action_ItemOp2(InsId(item));
            }
        };
        UIEventListener.Get(item.deleteBtn).onClick = delegate(GameObject go)
        {
            if (Action_DeleteItem != null)
            {
                Action_DeleteItem(InsId(item));
            }
        };
        UIEventListener.Get(item.label1.gameObject).onTooltip = delegate(GameObject go, bool state)
        {
            if (Action_ItemLabelTips != null)
            {
                Action_ItemLabelTips(go.transform, InsId(item), state);
            }
        };
    }

    static ulong InsId(ItemItem item)
    {
        object insId = UserData.Get(item.root).datas["insId"];
        return insId != null ? (ulong)insId : 0;
    }

    void HookFilter(ItemFilterItem item)
    {
        UIEventListener.Get(item.root).onClick = delegate(GameObject go)
        {
            object type = UserData.Get(item.root).obj;
            if (type != null && Action_Filter != null)
            {
                Action_Filter((ItemFilterType)type);
            }
        };
    }

    void HookTab(UIToggle tab, BagGroupType type)
    {
        tab.group = GetInstanceID();
        EventDelegate.Add(tab.onChange, delegate()
        {
            if (!m_SelectingTab && UIToggle.current.value && Action_GroupTypeChanged != null)
            {
                Action_GroupTypeChanged(type, true);
            }
        });
    }

    static void HookButton(GameObject button, Action onClick)
    {
        UIEventListener.Get(button).onClick = delegate(GameObject go)
        {
            onClick();
        };
    }

    static void Call(Action action)
    {
        if (action != null)
        {
            action();
        }
    }
}
