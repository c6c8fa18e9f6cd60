/*
 * Renders one row of an item's sources list, where each row shows one way to get the item:
 * lottery, shop, mission stage, composition or another source. SetItem stores the row index on the
 * root's UserData, shows the panel that matches the data's gain way and fills it from the matching
 * data subclass. Start binds every button to a static Action field, so one listener elsewhere
 * serves all rows. The click handlers that pass an index read it back from the root's UserData, so
 * SetItem must have run before those clicks reach a listener.
 */
using System;
using UnityEngine;
using SDO;

public class DropItem : WrapItem
{
    /// <summary>
    /// Raised by the add and minus buttons with this row, its index and a step of +1 or -1.
    /// </summary>
    static public Action<DropItem, int,int> Action_NumberChanged;
    static public Action<int> Action_Buy;
    /// <summary>
    /// Raised when the quantity background is clicked, with the clicked object's position converted
    /// into this row's local space.
    /// </summary>
    static public Action<DropItem, int, Vector3> Action_SetNumber;
    static public Action<int> Action_Mission;
    static public Action Action_Lottery;
    static public Action Action_Composition;
    /// <summary>
    /// Raised by the other-source button with the row index and the ItemSource that SetItem stored
    /// on that button.
    /// </summary>
    static public Action<int, ItemSource> Action_Other;
    // 抽奖
    public GameObject lotteryRoot;
    public GameObject lottery;
    // 商店
    public GameObject goodsRoot;
    public GameObject add;
    public GameObject minus;
    public GameObject buy;
    public GameObject buyNumberBk;
    public GameObject countRoot;
    public UILabel count;
    public UISprite moneyType;
    public UILabel moneyValue;
    public UILabel shopName;
    // 副本
    public GameObject dropRoot;
    public UITexture stageIcon;
    public UILabel stageIndex;
    public UILabel stageName;
    public GameObject go;
    public UIGrayWidget grayMissionGo;
    // 合成
    public GameObject comRoot;
    public UITexture comIcon;
    public UISprite comRarity;
    public UILabel comDesc;
    public GameObject comGo;
    public GameObject comItemRoot;
    // 其他
    public GameObject otherRoot;
    public UITexture otherIcon;
    public UILabel otherFrom;
    public GameObject otherGo;

    /// <summary>
    /// Runs once; the handlers stay bound while SetItem refills the row with new data.
    /// </summary>
    void Start()
    {
        UIEventListener.Get(add).onClick = (go1) =>
            {
                int index = (int)UserData.Get(this.root).obj;
                if (null != Action_NumberChanged)
                {
                    Action_NumberChanged(this, index, 1);
                }
            };

        // While add is held this handler runs. It passes the index field rather than the value
        // stored on the root, and returns true on every call.
        RepeatButton.Get(add).onRepeat = (go1) =>
        {
            if (null != Action_NumberChanged)
            {
                Action_NumberChanged(this, this.index, 1);
            }

            return true;
        };

        UIEventListener.Get(minus).onClick = (go1) =>
            {
                int index = (int)UserData.Get(this.root).obj;
                if (null != Action_NumberChanged)
                {
                    Action_NumberChanged(this, index, -1);
                }
            };

        RepeatButton.Get(minus).onRepeat = (go1) =>
        {
            if (null != Action_NumberChanged)
            {
                Action_NumberChanged(this, this.index, -1);
            }

            return true;
        };

        UIEventListener.Get(buy).onClick = (go1) =>
        {
            int index = (int)UserData.Get(this.root).obj;
            if (null != Action_Buy)
            {
                Action_Buy(index);
            }
        };

        UIEventListener.Get(buyNumberBk).onClick = (go1) =>
            {
                // Converting into this row's space gives the listener a point relative to the row
                // rather than to the world.
                Vector3 pos = this.transform.InverseTransformPoint(go1.transform.position);

                int index = (int)UserData.Get(this.root).obj;
                if (null != Action_SetNumber)
                {
                    Action_SetNumber(this, index, pos);
                }
            };

        UIEventListener.Get(go).onClick = (go1) =>
        {
            int index = (int)UserData.Get(this.root).obj;
            if (null != Action_Mission)
            {
                Action_Mission(index);
            }
        };

        UIEventListener.Get(lottery).onClick = (go1) =>
        {
            if(null != Action_Lottery )
            {
                Action_Lottery();
            }
        };

        UIEventListener.Get(comGo).onClick = (go1) =>
            {
                if(null != Action_Composition )
                {
                    Action_Composition();
                }
            };

        UIEventListener.Get(otherGo).onClick = (go1) =>                 
            {
                int index = (int)UserData.Get(this.root).obj;

                // The source is read from otherGo's own UserData, which only the Other branch of
                // SetItem writes.
                ItemSource itemSource = (ItemSource)(int)UserData.Get(otherGo).obj;
                if(null != Action_Other )
                {
                    Action_Other(index, itemSource );
                }
            };
    }

    /// <summary>
    /// Data that is not a DropItemBaseVo leaves the row unchanged.
    /// </summary>
    public override void SetItem(WrapVo vo_)
    {
        DropItemBaseVo vo = vo_ as DropItemBaseVo;
        if (null == vo)
        {
            return;
        }

        UserData.Get(this.root).obj = vo.index;

        // One root is shown when eWay matches one of these five ways; any other value hides all
        // five.
        this.lotteryRoot.SetActive(vo.eWay == DropGainWay.LotteryWay);
        this.goodsRoot.SetActive(vo.eWay == DropGainWay.ShopWay);
        this.dropRoot.SetActive(vo.eWay == DropGainWay.MissionWay);
        this.comRoot.SetActive(vo.eWay == DropGainWay.CompositionWay);
        this.otherRoot.SetActive(vo.eWay == DropGainWay.Other);

        if (vo.eWay == DropGainWay.ShopWay)
        {
            // If the data is not the subclass its way expects, the method returns after the panels
            // are switched, so the visible panel keeps its earlier contents.
            DropShopItemVo shopItemVo = vo_ as DropShopItemVo;
            if (null == shopItemVo)
            {
                return;
            }

            // With showQuantity true, the count is shown and the price icon, price and shop name
            // are hidden; false gives the reverse. Both sets of texts are filled either way.
            this.countRoot.SetActive(shopItemVo.showQuantity);
            this.moneyType.gameObject.SetActive(!shopItemVo.showQuantity);
            this.moneyValue.gameObject.SetActive(!shopItemVo.showQuantity);
            this.moneyValue.text = shopItemVo.moneyValue.ToString();
            this.moneyType.spriteName = shopItemVo.moneyType;
            this.shopName.text = shopItemVo.shopName;
            this.shopName.gameObject.SetActive(!shopItemVo.showQuantity);

            this.count.text = shopItemVo.quantity.ToString();
        }
        else if (vo.eWay == DropGainWay.MissionWay)
        {
            DropMissionItemVo shopItemVo = vo_ as DropMissionItemVo;
            if (null == shopItemVo)
            {
                return;
            }

            // A locked stage renders the mission panel grayed.
            grayMissionGo.Gray = shopItemVo.lockx;
            NGUIUtil.SetUITexturePath(this.stageIcon, shopItemVo.stageIcon);
            this.stageIndex.text = shopItemVo.stageIndex;
            this.stageName.text = shopItemVo.stageName;
        }
        else if (vo.eWay == DropGainWay.CompositionWay)
        {
            DropCompositionItemVo comVo = vo_ as DropCompositionItemVo;
            if (null == comVo)
            {
                return;
            }

            NGUIUtil.SetUITexturePath(this.comIcon, comVo.icon);
            this.comRarity.spriteName = comVo.rarity;
            this.comDesc.text = comVo.desc;
            UIGrayWidget.Get(comGo).Gray = comVo.lockx;

            // The composed item's id is kept on comItemRoot's UserData.
            UserData.Get(this.comItemRoot).obj = comVo.itemId;
        }
        else if (vo.eWay == DropGainWay.Other)
        {
            DropOtherItemVo otherVo = vo_ as DropOtherItemVo;
            if (null == otherVo)
            {
                return;
            }

            UserData.Get(otherGo).obj = otherVo.itemSource;
            // Grays the button for five named sources and for every source whose enum value lies
            // in the inclusive range from ITEMS_SOURCE_OPEN_LEVEL to ITEMS_SOURCE_FASHION_LIMIT,
            // so the result depends on the enum's declaration order.
            bool bGray = otherVo.itemSource == ItemSource.IS_TOWN ||
                         otherVo.itemSource == ItemSource.IS_SLOT_PAY ||
                         otherVo.itemSource == ItemSource.IS_ELITE_HEART ||
                         otherVo.itemSource == ItemSource.ITEMS_SOURCE_EXERCISE ||
                         otherVo.itemSource == ItemSource.ITEMS_SOURCE_DAILY_CHALLENGE ||
                         (otherVo.itemSource >= ItemSource.ITEMS_SOURCE_OPEN_LEVEL && otherVo.itemSource <= ItemSource.ITEMS_SOURCE_FASHION_LIMIT);

            UIGrayWidget.Get(otherGo).Gray = bGray;
            this.otherFrom.text = otherVo.fromDesc;
            NGUIUtil.SetUITexturePath(this.otherIcon, otherVo.fromIcon);
            // Resizes the icon to its new texture's native size.
            this.otherIcon.MakePixelPerfect();
        }
    }

    /// <summary>
    /// Overwrites only the shop panel's price text, currency sprite and count, without changing
    /// visibility or the stored index.
    /// </summary>
    public void SetItemEx(int quantity, string spriteName, string moneyInfo)
    {
        this.moneyValue.text = moneyInfo;
        this.moneyType.spriteName = spriteName;
        this.count.text = quantity.ToString();
    }
}
