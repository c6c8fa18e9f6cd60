using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The avatar style panel: the role dresses up from every collected piece of clothing (renting
/// what it lacks) and has the outfit graded, for itself or for a task. Every tap goes out through
/// the static callbacks, which AvatarStyleProxy assigns; the setters show what it hands back.
/// </summary>
public class AvatarStylePanel : ItemListPanel
{
    public static Action Action_GradeAvatar;

    /// <summary>
    /// Leaving the panel; true gives up the task it was dressing for.
    /// </summary>
    public static Action<bool> Action_Exit;
    public static Action<StoreGroupType> Action_StoreGroupTypeChanged;
    public static Action<ItemFilterType> Action_StoreFilter;
    public static Action<Hashtable> Action_ClickedStyleItem;
    public static Action Action_Restore;
    public static Action Action_Search;
    public static Action Action_RentRule;
    public static Action Action_Destroy;

    public int m_StylePoolCount = 12;
    public GameObject m_StylePrefab;
    public UIWrapContentEx m_StyleList;
    public WrapContentImpl<StyleItem> m_Styles = new WrapContentImpl<StyleItem>();

    public int m_StoreFilterPoolCount = 8;
    public GameObject m_StoreFilterPrefab;
    public UIWrapContentEx m_StoreFilterList;
    public WrapContentImpl<ItemFilterItem> m_StoreFilters = new WrapContentImpl<ItemFilterItem>();

    /// <summary>
    /// The tabs of the clothes (first) and the beauty items (second).
    /// </summary>
    public SimpleToggle m_GroupTypes;

    public UIShow3D m_Show3D;
    public ItemQuickAttr m_QuickAttr;

    public GameObject m_Exit;
    public GameObject m_Grade;
    public UILabel m_CartCount;
    public GameObject m_Restore;
    public GameObject m_Search;
    public UILabel m_SearchLabel;
    public GameObject m_RentRule;
    public UILabel m_OpenCount;
    public UILabel m_Hint;

    protected override void Awake()
    {
        base.Awake();
        InitWidgets();
    }

    public void InitWidgets()
    {
        if (m_Inited)
        {
            return;
        }

        m_Styles.Init(m_StylePoolCount, m_StylePrefab, m_StyleList, item =>
        {
            UIEventListener.Get(item.root).onClick = go =>
            {
                if (Action_ClickedStyleItem != null)
                {
                    Action_ClickedStyleItem(UserData.Get(item.root).datas);
                }
            };
        });
        m_StoreFilters.Init(m_StoreFilterPoolCount, m_StoreFilterPrefab, m_StoreFilterList, item =>
        {
            UIEventListener.Get(item.root).onClick = go =>
            {
                object type = UserData.Get(item.root).obj;
                if (type != null && Action_StoreFilter != null)
                {
                    Action_StoreFilter((ItemFilterType)type);
                }
            };
        });

        // A placeholder makes the two tabs; a real prefab has them.
        m_GroupTypes.transform.Find("avatar");
        m_GroupTypes.transform.Find("beauty");
        m_GroupTypes.Init(go =>
        {
            if (Action_StoreGroupTypeChanged != null)
            {
                Action_StoreGroupTypeChanged(go.transform.GetSiblingIndex() == 0 ? StoreGroupType.avatar : StoreGroupType.beauty);
            }
        });

        UIEventListener.Get(m_Exit).onClick = go =>
        {
            if (Action_Exit != null)
            {
                Action_Exit(true);
            }
        };
        UIEventListener.Get(m_Grade).onClick = go => Raise(Action_GradeAvatar);
        UIEventListener.Get(m_Restore).onClick = go => Raise(Action_Restore);
        UIEventListener.Get(m_Search).onClick = go => Raise(Action_Search);
        UIEventListener.Get(m_RentRule).onClick = go => Raise(Action_RentRule);

        m_Inited = true;
    }

    static void Raise(Action callback)
    {
        if (callback != null)
        {
            callback();
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        Raise(Action_Destroy);
    }

    /// <summary>
    /// Lays out count rows of the style list.
    /// </summary>
    public override void ResetGoods(int count, bool rePos)
    {
        m_Styles.ResetContent(count, rePos);
    }

    /// <summary>
    /// Marks the style row of the index as worn, or not.
    /// </summary>
    public override void SetTryOnGoods(int index, bool tryOn)
    {
        StyleItem item = m_Styles.GetItem(index);
        if (item != null)
        {
            item.SelectX(tryOn);
        }
    }

    public override void ResetStoreFilterItem(int count, bool rePos)
    {
        m_StoreFilters.ResetContent(count, rePos);
    }

    public override ItemQuickAttr QuickAttr()
    {
        return m_QuickAttr;
    }

    /// <summary>
    /// The search button's text: search, or cancel the filter on.
    /// </summary>
    public void SetSearchStyle(string label)
    {
        m_SearchLabel.text = label;
    }

    /// <summary>
    /// How many pieces of clothing the role has collected.
    /// </summary>
    public void SetOpenCount(string text)
    {
        m_OpenCount.text = text;
    }

    /// <summary>
    /// What the task asks of the outfit.
    /// </summary>
    public void SetHintContent(string text)
    {
        m_Hint.text = text;
    }

    /// <summary>
    /// The count of pieces worn that have to be rented; empty hides it.
    /// </summary>
    public void SetCartCount(string count)
    {
        m_CartCount.gameObject.SetActive(!string.IsNullOrEmpty(count));
        m_CartCount.text = count;
    }

    /// <summary>
    /// The quick attribute sheet slid out (shown) or back: the grade button gives way to it.
    /// </summary>
    public void ToggleGrade(bool shown)
    {
        m_Grade.SetActive(!shown);
    }
}
