using System;
using System.Collections;
using UnityEngine;
using SDO;

/// <summary>
/// A special store (welfare, prestige, black market, fashion, guild, achievement): the goods the
/// server offers today, the role trying them on, and the store's refresh. Every tap goes out
/// through the static callbacks, which StoreLobbyProxy assigns; the setters show what it hands
/// back.
/// </summary>
public class StoreSpecPanel : GoodsListPanel
{
    /// <summary>
    /// The bar on top of the store: its title and the role's currencies, the third being the one
    /// the store sells for.
    /// </summary>
    public class TopMenu : MonoBehaviour
    {
        public UILabel m_DialogName;
        public UISprite m_AssetSprite1;
        public UILabel m_AssetValue1;
        public UISprite m_AssetSprite2;
        public UILabel m_AssetValue2;
        public UISprite m_AssetSprite3;
        public UILabel m_AssetValue3;

        public AssetType asset1 = AssetType.ASSET_MONEY;
        public AssetType asset2 = AssetType.ASSET_GAMECOIN;
        public AssetType asset3 = AssetType.ASSET_SCORE;

        /// <summary>
        /// Shows the store's name (a string table key).
        /// </summary>
        public void SetDialogName(string name)
        {
            m_DialogName.text = Singleton<StringTableReader>.instance.GetItem(name);
        }

        void Update()
        {
            ShowAsset(m_AssetSprite1, m_AssetValue1, asset1);
            ShowAsset(m_AssetSprite2, m_AssetValue2, asset2);
            ShowAsset(m_AssetSprite3, m_AssetValue3, asset3);
        }

        static void ShowAsset(UISprite sprite, UILabel value, AssetType type)
        {
            sprite.spriteName = TopMenuUI.GetAssetSpriteName(type);
            value.text = SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.privateInfo.GetAssetValue(type).ToString();
        }
    }

    public static Action<Hashtable> Action_ClickedGoods;
    public static Action<Hashtable> Action_Buy;
    public static Action<int, int> Action_ShowGoodsItem;
    public static Action Action_Search;
    public static Action Action_GotoCart;
    public static Action Action_Restore;
    public static Action Action_StoreType;
    public static Action Action_Refresh;
    public static Action Action_AvatarSort;
    public static Action Action_Destroy;

    public int m_GoodsPoolCount = 12;
    public GameObject m_GoodsPrefab;
    public UIWrapContentEx m_GoodsList;

    public UIShow3D m_Show3D;
    public TopMenu m_TopMenu;

    public GameObject m_Exit;
    public GameObject m_Search;
    public GameObject m_Cart;
    public UILabel m_CartCount;
    public GameObject m_Restore;
    public GameObject m_StoreType;
    public UISprite m_StoreTypeSprite;
    public UILabel m_StoreTypeLabel;
    public GameObject m_AvatarSort;
    public UISprite m_AvatarSortSprite;
    public UILabel m_AvatarSortLabel;

    /// <summary>
    /// The store's refresh rules, and where the rules sit (they move aside for the refresh
    /// button).
    /// </summary>
    public GameObject m_TitleRoot;
    public UILabel m_RuleDesc;
    public UILabel m_VipDesc;

    /// <summary>
    /// The refresh button with its price: the free refreshes left, the cost in score or, when a
    /// refresh card pays, the card and the count of cards.
    /// </summary>
    public GameObject m_RefreshRoot;
    public GameObject m_Refresh;
    public UILabel m_LeftTimes;
    public UILabel m_RefreshCost;
    public GameObject m_CostMoney;
    public GameObject m_CostCard;
    public UITexture m_CardTexture;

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

        m_Goods.Init(m_GoodsPoolCount, m_GoodsPrefab, m_GoodsList, item =>
        {
            UIEventListener.Get(item.root).onClick = go => Raise(Action_ClickedGoods, UserData.Get(item.root).datas);
            UIEventListener.Get(item.buy.gameObject).onClick = go => Raise(Action_Buy, UserData.Get(item.root).datas);
        });
        m_Goods.Action_ShowItems = (impl, index, deIndex) =>
        {
            if (Action_ShowGoodsItem != null)
            {
                Action_ShowGoodsItem(index, deIndex);
            }
        };

        UIEventListener.Get(m_Exit).onClick = go => Close();
        UIEventListener.Get(m_Search).onClick = go => Raise(Action_Search);
        UIEventListener.Get(m_Cart).onClick = go => Raise(Action_GotoCart);
        UIEventListener.Get(m_Restore).onClick = go => Raise(Action_Restore);
        UIEventListener.Get(m_StoreType).onClick = go => Raise(Action_StoreType);
        UIEventListener.Get(m_Refresh).onClick = go => Raise(Action_Refresh);
        UIEventListener.Get(m_AvatarSort).onClick = go => Raise(Action_AvatarSort);

        m_Inited = true;
    }

    static void Raise(Action callback)
    {
        if (callback != null)
        {
            callback();
        }
    }

    static void Raise(Action<Hashtable> callback, Hashtable data)
    {
        if (callback != null)
        {
            callback(data);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        Raise(Action_Destroy);
    }

    /// <summary>
    /// The count of goods tried on; empty hides it.
    /// </summary>
    public void SetCartCount(string count)
    {
        m_CartCount.gameObject.SetActive(!string.IsNullOrEmpty(count));
        m_CartCount.text = count;
    }

    public void SetAvatarSort(string sprite, string label)
    {
        m_AvatarSortSprite.spriteName = sprite;
        m_AvatarSortLabel.text = label;
    }

    /// <summary>
    /// The store on show, its sprite and name.
    /// </summary>
    public void SetStoreType(string sprite, string label)
    {
        m_StoreTypeSprite.spriteName = sprite;
        m_StoreTypeLabel.text = label;
    }

    public void SetRefreshRootActive(bool active)
    {
        m_RefreshRoot.SetActive(active);
    }

    /// <summary>
    /// The refresh rules and the VIP's refreshes, placed at position.
    /// </summary>
    public void SetTitleinfo(string ruleDesc, string vipDesc, Vector3 position)
    {
        m_RuleDesc.text = ruleDesc;
        m_VipDesc.text = vipDesc;
        m_TitleRoot.transform.localPosition = position;
    }

    /// <summary>
    /// The free refreshes left (shown when leftTimeActive) and the price of a refresh.
    /// </summary>
    public void SetRefreshInfo(string leftTimes, string cost, bool leftTimeActive)
    {
        m_LeftTimes.gameObject.SetActive(leftTimeActive);
        m_LeftTimes.text = leftTimes;
        m_RefreshCost.text = cost;
    }

    /// <summary>
    /// What pays the refresh: a refresh card (byCard; the cost then counts the cards) or score;
    /// freeCount shows that free refreshes are used first.
    /// </summary>
    public void SetRefreshType(bool byCard, bool freeCount)
    {
        m_CostCard.SetActive(byCard);
        m_CostMoney.SetActive(!byCard);
        m_LeftTimes.gameObject.SetActive(m_LeftTimes.gameObject.activeSelf && freeCount);
    }

    /// <summary>
    /// The icon of the refresh card.
    /// </summary>
    public void SetCardTexture(string iconPath)
    {
        UISetUITexturePath.Get(m_CardTexture.gameObject).SetPath(iconPath);
    }
}
