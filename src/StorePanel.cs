using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The normal store: tabs of goods groups, a row of filter tabs, the goods list and the role
/// trying the goods on. Every tap goes out through the static callbacks, which StoreProxy
/// assigns; the setters show what it hands back.
/// </summary>
public class StorePanel : GoodsListPanel
{
    public static Action<Hashtable> Action_ClickedGoods;
    public static Action<Hashtable> Action_Cart;
    public static Action<Hashtable> Action_Buy;
    public static Action<int, int> Action_ShowGoodsItem;
    public static Action<StoreGroupType> Action_TypeChanged;
    public static Action<ItemFilterType> Action_Filter;
    public static Action Action_Exit;
    public static Action Action_Destroy;
    public static Action Action_SwitchGender;
    public static Action Action_GotoPay;
    public static Action Action_GotoCart;
    public static Action Action_GotoSetting;
    public static Action Action_AvatarSort;
    public static Action Action_StoreType;
    public static Action Action_Restore;
    public static Action Action_Search;
    public static Action Action_PriceSort;
    public static Action Action_AnimationTest;

    /// <summary>
    /// The experience time shown by SetExpBuffInfo has run out.
    /// </summary>
    public static Action Action_AvatarExpOver;

    public int m_GoodsPoolCount = 12;
    public GameObject m_GoodsPrefab;
    public UIWrapContentEx m_GoodsList;

    public int m_FilterPoolCount = 8;
    public GameObject m_FilterPrefab;
    public UIWrapContentEx m_FilterList;
    public WrapContentImpl<ItemFilterItem> m_Filters = new WrapContentImpl<ItemFilterItem>();

    /// <summary>
    /// The tabs of the goods groups, one child for each StoreGroupType in its order.
    /// </summary>
    public SimpleToggle m_TopTypes;

    public UIShow3D m_Show3D;

    /// <summary>
    /// The view of the role alone, and the view of the two roles an action card plays on.
    /// </summary>
    public GameObject m_SingleViewRoot;
    public GameObject m_MultiViewRoot;

    public GameObject m_Exit;
    public UISprite m_SwitchGender;
    public GameObject m_Pay;
    public UILabel m_PayCount;
    public GameObject m_Cart;
    public UILabel m_CartCount;
    public GameObject m_Setting;
    public GameObject m_AvatarSort;
    public UISprite m_AvatarSortSprite;
    public UILabel m_AvatarSortLabel;
    public GameObject m_StoreType;
    public GameObject m_Restore;
    public GameObject m_Search;
    public UILabel m_SearchLabel;
    public GameObject m_PriceSort;
    public UILabel m_PriceSortLabel;
    public UISprite m_PriceSortArrow;
    public GameObject m_AnimationTest;

    /// <summary>
    /// The bar of the running clothes experience and its time left.
    /// </summary>
    public GameObject m_ExpBuff;
    public UILabel m_ExpBuffTime;

    private bool m_SelectingTop;
    private bool m_ExpActive;
    private int m_ExpEndTime;
    private int m_ExpItemId;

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

        m_Goods.Init(m_GoodsPoolCount, m_GoodsPrefab, m_GoodsList, InitGoodsItem);
        m_Goods.Action_ShowItems = (impl, index, deIndex) =>
        {
            if (Action_ShowGoodsItem != null)
            {
                Action_ShowGoodsItem(index, deIndex);
            }
        };
        m_Filters.Init(m_FilterPoolCount, m_FilterPrefab, m_FilterList, item =>
        {
            UIEventListener.Get(item.root).onClick = go =>
            {
                object type = UserData.Get(item.root).obj;
                if (type != null && Action_Filter != null)
                {
                    Action_Filter((ItemFilterType)type);
                }
            };
        });

        foreach (StoreGroupType group in Enum.GetValues(typeof(StoreGroupType)))
        {
            // A placeholder makes the tab; a real prefab has it.
            m_TopTypes.transform.Find(((int)group).ToString());
        }
        m_TopTypes.Init(go =>
        {
            if (!m_SelectingTop && Action_TypeChanged != null)
            {
                Action_TypeChanged((StoreGroupType)go.transform.GetSiblingIndex());
            }
        });

        UIEventListener.Get(m_Exit).onClick = go => Raise(Action_Exit);
        UIEventListener.Get(m_SwitchGender.gameObject).onClick = go => Raise(Action_SwitchGender);
        UIEventListener.Get(m_Pay).onClick = go => Raise(Action_GotoPay);
        UIEventListener.Get(m_Cart).onClick = go => Raise(Action_GotoCart);
        UIEventListener.Get(m_Setting).onClick = go => Raise(Action_GotoSetting);
        UIEventListener.Get(m_AvatarSort).onClick = go => Raise(Action_AvatarSort);
        UIEventListener.Get(m_StoreType).onClick = go => Raise(Action_StoreType);
        UIEventListener.Get(m_Restore).onClick = go => Raise(Action_Restore);
        UIEventListener.Get(m_Search).onClick = go => Raise(Action_Search);
        UIEventListener.Get(m_PriceSort).onClick = go => Raise(Action_PriceSort);
        UIEventListener.Get(m_AnimationTest).onClick = go => Raise(Action_AnimationTest);
        UIEventListener.Get(m_ExpBuff).onClick = go =>
        {
            // The bar offers more of the experience.
            if (Action_Buy != null)
            {
                Hashtable data = new Hashtable();
                data["index"] = -1;
                data["id"] = (uint)m_ExpItemId;
                Action_Buy(data);
            }
        };

        m_ExpBuff.SetActive(false);
        m_Inited = true;
    }

    static void Raise(Action callback)
    {
        if (callback != null)
        {
            callback();
        }
    }

    void InitGoodsItem(GoodsItem item)
    {
        UIEventListener.Get(item.root).onClick = go =>
        {
            if (Action_ClickedGoods != null)
            {
                Action_ClickedGoods(UserData.Get(item.root).datas);
            }
        };
        UIEventListener.Get(item.addCart.gameObject).onClick = go =>
        {
            if (Action_Cart != null)
            {
                Action_Cart(UserData.Get(item.root).datas);
            }
        };
        UIEventListener.Get(item.buy.gameObject).onClick = go =>
        {
            if (Action_Buy != null)
            {
                Action_Buy(UserData.Get(item.root).datas);
            }
        };
    }

    void Update()
    {
        if (!m_ExpActive)
        {
            return;
        }
        int left = m_ExpEndTime - Singleton<TimeManager>.instance.GetServerSeconds();
        if (left > 0)
        {
            m_ExpBuffTime.text = DateTimeUtils.TimeFormat4(left);
            return;
        }
        m_ExpActive = false;
        m_ExpBuff.SetActive(false);
        if (Action_AvatarExpOver != null)
        {
            Action_AvatarExpOver();
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (Action_Destroy != null)
        {
            Action_Destroy();
        }
    }

    public override void ResetStoreFilterItem(int count, bool rePos)
    {
        m_Filters.ResetContent(count, rePos);
    }

    /// <summary>
    /// Shows the group's tab as chosen, without reporting it as a tap.
    /// </summary>
    public void SelectTopType(StoreGroupType eType)
    {
        m_SelectingTop = true;
        m_TopTypes.ToggleButton((int)eType);
        m_SelectingTop = false;
    }

    /// <summary>
    /// Opens the store on the items that can be given as gifts.
    /// </summary>
    public void SendGift()
    {
        SelectTopType(StoreGroupType.EGroupItem);
        if (Action_TypeChanged != null)
        {
            Action_TypeChanged(StoreGroupType.EGroupItem);
        }
    }

    /// <summary>
    /// The gender button shows the gender it switches to.
    /// </summary>
    public void SelectGender(string sprite)
    {
        m_SwitchGender.spriteName = sprite;
    }

    /// <summary>
    /// The price order's text, and its arrow (turned by angle degrees) when the order is by price.
    /// </summary>
    public void SetPriceSort(string label, bool arrowActive, int angle)
    {
        m_PriceSortLabel.text = label;
        m_PriceSortArrow.gameObject.SetActive(arrowActive);
        m_PriceSortArrow.transform.localEulerAngles = new Vector3(0f, 0f, angle);
    }

    public void SetAvatarSort(string sprite, string label)
    {
        m_AvatarSortSprite.spriteName = sprite;
        m_AvatarSortLabel.text = label;
    }

    /// <summary>
    /// The search button's text: search, or cancel the filter on.
    /// </summary>
    public void SetSearchStyle(string label)
    {
        m_SearchLabel.text = label;
    }

    /// <summary>
    /// The count of goods tried on that can be bought; empty hides it.
    /// </summary>
    public void SetPayGoodsCount(string count)
    {
        SetBadge(m_PayCount, count);
    }

    /// <summary>
    /// The count of goods in the cart; empty hides it.
    /// </summary>
    public void SetCartCount(string count)
    {
        SetBadge(m_CartCount, count);
    }

    /// <summary>
    /// The clothes experience: when active, its bar counts down to endTime (a server time in
    /// seconds) and then reports Action_AvatarExpOver; a tap on the bar offers the item that
    /// gives more of it.
    /// </summary>
    public void SetExpBuffInfo(bool active, int endTime, int itemId)
    {
        m_ExpActive = active;
        m_ExpEndTime = endTime;
        m_ExpItemId = itemId;
        m_ExpBuff.SetActive(active);
        if (active)
        {
            m_ExpBuffTime.text = DateTimeUtils.TimeFormat4(endTime - Singleton<TimeManager>.instance.GetServerSeconds());
        }
    }

    /// <summary>
    /// Greys the buttons of the full store while the role only has the trial store.
    /// </summary>
    public void NewbieBatchGray_OneKey(bool gray)
    {
        foreach (GameObject button in new GameObject[] { m_Cart, m_StoreType, m_Search, m_PriceSort, m_AvatarSort, m_SwitchGender.gameObject })
        {
            UIGrayWidget.Get(button).Gray = gray;
        }
    }

    /// <summary>
    /// Shows the view of the role alone, or the view of the two roles of an action card.
    /// </summary>
    public void SetAvatarViewRootActive(bool single, bool multi)
    {
        m_SingleViewRoot.SetActive(single);
        m_MultiViewRoot.SetActive(multi);
    }

    static void SetBadge(UILabel badge, string count)
    {
        badge.gameObject.SetActive(!string.IsNullOrEmpty(count));
        badge.text = count;
    }
}
