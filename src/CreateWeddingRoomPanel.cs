/*
 * Runs a three-step wedding room setup. Each step has a select list filled from WeddingItemReader
 * entries of kind L05 for that step, keeping only entries that also have a goods record. As the
 * player moves through a stack view, tabs mark the steps reached and a running total in YuanBao,
 * score and coin is shown for selected items the player does not yet own. CreateRoomBtnHandler
 * collects the three selections, prices the unowned ones, checks coin and money balances and then
 * asks WaitingRoomManager to create the wedding room.
 */
using System.Collections.Generic;

public class CreateWeddingRoomPanel : BaseDialogPanel, ICreateRoomProxy
{

    CreateRoomProxy proxy;
    protected override void Awake()
    {
        base.Awake();
        proxy = this.gameObject.AddComponent<CreateRoomProxy>();
    }


    public StackView stackView;

    public UIToggle tab1;
    public UIToggle tab2;
    public UIToggle tab3;

    public SelectList step1List;
    public SelectList step2List;
    public SelectList step3List;

    public UILabel TotalMoneyLabel;
    public UILabel TotalScoreLabel;
    public UILabel TotalGoinLabel;

    /// <summary>
    /// step is the furthest step reached and only grows, while currentStep is the step on screen;
    /// the total sums the lists up to step. Example: NextStep from 1 sets both to 2, then PreStep
    /// sets currentStep to 1 but step stays 2, so the step 2 choice stays in the total.
    /// </summary>
    int step = 1;
    int currentStep = 1;
    // Use this for initialization
    void Start()
    {
        step1List.OnItemRender += Step1ListRenderHandler;
        step2List.OnItemRender += Step2ListRenderHandler;
        step3List.OnItemRender += Step3ListRenderHandler;

        // Any selection change in any of the three lists recomputes the displayed total.
        EventDelegate.Add(step1List.OnSelectedChange, CalculationTotalPrice);
        EventDelegate.Add(step2List.OnSelectedChange, CalculationTotalPrice);
        EventDelegate.Add(step3List.OnSelectedChange, CalculationTotalPrice);

        // Each list takes the L05 entries for its own step number (1, 2, 3). Entries with no goods
        // record are dropped, since rendering reads the goods data for the price.
        WeddingItemReader.TInfo[] infos = Singleton<WeddingItemReader>.instance.GetItems(WeddingItemReader.WeddingKind.L05, 1);
        foreach (WeddingItemReader.TInfo info in infos)
        {
            GoodsData item = Singleton<GoodsReader>.instance.GetItem(info.itemId);
            if (item != null)
            {
                step1List.AddItem(info);
            }
        }
        // Selecting index 0 gives each list a default choice before the first total is computed.
        step1List.SelectedIndex = 0;

        WeddingItemReader.TInfo[] infos2 = Singleton<WeddingItemReader>.instance.GetItems(WeddingItemReader.WeddingKind.L05, 2);
        foreach (WeddingItemReader.TInfo info in infos2)
        {
            GoodsData item = Singleton<GoodsReader>.instance.GetItem(info.itemId);
            if (item != null)
            {
                step2List.AddItem(info);
            }
        }
        step2List.SelectedIndex = 0;

        WeddingItemReader.TInfo[] infos3 = Singleton<WeddingItemReader>.instance.GetItems(WeddingItemReader.WeddingKind.L05, 3);
        foreach (WeddingItemReader.TInfo info in infos3)
        {
            GoodsData item = Singleton<GoodsReader>.instance.GetItem(info.itemId);
            if (item != null)
            {
                step3List.AddItem(info);
            }
        }
        step3List.SelectedIndex = 0;

        // The first total counts only list 1, because step starts at 1.
        CalculationTotalPrice();
        checkTab();
    }

    /// <summary>
    /// Moves the stack view forward and raises step to currentStep, so the newly reached list joins
    /// the total. The total is recomputed afterwards so that the new step is included.
    /// </summary>
    public void NextStep()
    {
        stackView.NextView();
        currentStep++;

        checkTab();
        if (currentStep >= step)
        {
            step = currentStep;
        }

        CalculationTotalPrice();
    }

    /// <summary>
    /// Builds a map from item id to quantity 1 for the selected entries of lists 1 through step
    /// that the player does not own in any form: loose count, suit, or inside another item's
    /// params. It then asks StoreProxy for the combined price per asset type.
    /// </summary>
    void CalculationTotalPrice()
    {
        WeddingItemReader.TInfo itemData;
        Dictionary<uint, uint> _Dict = new Dictionary<uint, uint>();
        if (step >= 1)
        {
            itemData = step1List.SelectedData as WeddingItemReader.TInfo;
            if (itemData != null)
            {
                bool haveBuy = Singleton<ItemProxy>.instance.GetItemCountByItemID((int)itemData.itemId) > 0
                    || Singleton<ItemProxy>.instance.GetItemCountBySuit(itemData.itemId,true) > 0
                    || Singleton<ItemProxy>.instance.HaveItemsInParams(itemData.itemId, true);
                if (!haveBuy)
                {
                    _Dict.Add(itemData.itemId, 1);
                }
            }
        }

        if (step >= 2)
        {
            itemData = step2List.SelectedData as WeddingItemReader.TInfo;
            if (itemData != null)
            {
                bool haveBuy = Singleton<ItemProxy>.instance.GetItemCountByItemID((int)itemData.itemId) > 0
                    || Singleton<ItemProxy>.instance.GetItemCountBySuit(itemData.itemId,true) > 0
                    || Singleton<ItemProxy>.instance.HaveItemsInParams(itemData.itemId, true);
                if (!haveBuy)
                {
                    _Dict.Add(itemData.itemId, 1);
                }
            }
        }

        if (step >= 3)
        {
            itemData = step3List.SelectedData as WeddingItemReader.TInfo;
            if (itemData != null)
            {
                bool haveBuy = Singleton<ItemProxy>.instance.GetItemCountByItemID((int)itemData.itemId) > 0
                    || Singleton<ItemProxy>.instance.GetItemCountBySuit(itemData.itemId,true) > 0
                    || Singleton<ItemProxy>.instance.HaveItemsInParams(itemData.itemId, true);
                if (!haveBuy)
                {
                    _Dict.Add(itemData.itemId, 1);
                }
            }
        }

        // TryGetValue writes 0 when an asset type is absent from the result, so a total with no
        // coin cost shows 0 on the coin label.
        int price = 0;
        int scorePrice = 0;
        int goinPrice = 0;
        var dict = StoreProxy.GetGoodsPriceEx(_Dict);
        dict.TryGetValue(SDO.AssetType.AT_YuanBao, out price);
        dict.TryGetValue(SDO.AssetType.AT_Score, out scorePrice);
        dict.TryGetValue(SDO.AssetType.AT_Coin, out goinPrice);
        TotalMoneyLabel.text = price.ToString();
        TotalScoreLabel.text = scorePrice.ToString();
        TotalGoinLabel.text = goinPrice.ToString();
    }

    /// <summary>
    /// Going back lowers only currentStep; step keeps its furthest value. No recompute is needed,
    /// and the total still includes choices from later steps already reached.
    /// </summary>
    public void PreStep()
    {
        stackView.PreView();
        currentStep--;
        checkTab();

    }

    /// <summary>
    /// Tabs are cumulative: step n turns on tabs 1 to n and turns the rest off. Values outside 1 to
    /// 3 leave the tabs as they are.
    /// </summary>
    void checkTab()
    {
        switch (currentStep)
        {
            case 1:
                tab1.Set(true);
                tab2.Set(false);
                tab3.Set(false);
                break;
            case 2:
                tab1.Set(true);
                tab2.Set(true);
                tab3.Set(false);
                break;
            case 3:
                tab1.Set(true);
                tab2.Set(true);
                tab3.Set(true);
                break;
            default:
                break;
        }
    }

    void Step1ListRenderHandler(UnityEngine.GameObject go, object obj)
    {
        ListRenderHandler(go, obj);

        WeddingItemReader.TInfo itemData = (WeddingItemReader.TInfo)obj;

    }

    /// <summary>
    /// Shared renderer for all three lists; it fills the description, name, stage icon, price and a
    /// background chosen by the entry's type. Tip behaviour depends on the entry's step. Step 1
    /// shows the item description on hover. Step 2 uses avatar tips for the item. Later steps use
    /// avatar tips for the first item in the gift's params whose gender bits match the role's
    /// gender.
    /// </summary>
    void ListRenderHandler(UnityEngine.GameObject go, object obj)
    {
        WeddingItemReader.TInfo itemData = (WeddingItemReader.TInfo)obj;
        ItemData item = Singleton<ItemReader>.instance.GetItem(itemData.itemId);
        GoodsData goods = Singleton<GoodsReader>.instance.GetItem(itemData.itemId);

        UILabel desc = GameUtils.GetComponentInChildrenByName<UILabel>(go, "DescLabel");
        desc.text = item.Desc;

        UITexture iconTexture = GameUtils.GetComponentInChildrenByName<UITexture>(go, "Icon");
        int iconID = (int)itemData.itemId;
        string iconPath = Singleton<WeddingItemReader>.instance.GetStagePath(itemData.itemId);

        if (itemData.key.step == 1)
        {
            //描述
            UIEventListener.Get(go).onTooltip = ShowToolTipsHandler;
            UIEventListener.Get(go).parameter = itemData;
        }
        else if (itemData.key.step == 2)
        {
            ItemTipsBridge.Get(go).m_AvatarView = true;
            UserData.Get(go).obj = item.Id;
            ItemTipsBridge.Get(go).m_NormalView = false;
        }
        else
        {
            ItemTipsBridge.Get(go).m_AvatarView = true;
            ItemTipsBridge.Get(go).m_NormalView = false;
            ItemData gift = Singleton<ItemReader>.instance.GetItem(item.Id);
            // If the gift item has no record, the method returns before the name, icon, price and
            // background are set.
            if (gift == null)
            {
                return;
            }
            foreach (var param in gift.paramss)
            {
                ItemData gs = Singleton<ItemReader>.instance.GetItem(param.Key);
                if (gs == null)
                    continue;
                // Gender is tested as a bit mask: a param item fits when any of its gender bits
                // overlap the role's gender, and the first fitting one is stored.
                if ((gs.Gender & SingletonMonoBehaviour<RoleManager>.instance.RoleGender) == 0)
                    continue;
                UserData.Get(go).obj = gs.Id;
                iconID = (int)gs.Id;
                break;
            }
        }

        UILabel nameLabel = GameUtils.GetComponentInChildrenByName<UILabel>(go, "NameLabel");
        nameLabel.text = item.Name;

        var request = UISetUITexturePath.Get(iconTexture.gameObject);
        request.IsTemp = true;
        request.SetPath(iconPath);

        this.SetPrice(go, goods);

        UITexture backgroundIcon = go.GetComponent<UITexture>();
        // For an entry of type 2 this gives Icon/wedding/item_bg2.
        string bgTexturePath = string.Format("Icon/wedding/item_bg{0}", itemData.key.type);
        UISetUITexturePath.Get(backgroundIcon.gameObject).SetPath(bgTexturePath);
    }

    /// <summary>
    /// Hover handler for step 1 entries. It reads back the TInfo that ListRenderHandler stored as
    /// the listener's parameter and shows that item's description. When the hover ends, it hides
    /// the tooltip.
    /// </summary>
    void ShowToolTipsHandler(UnityEngine.GameObject go, bool show)
    {
        if (show)
        {
            WeddingItemReader.TInfo itemData = UIEventListener.Get(go).parameter as WeddingItemReader.TInfo;

            ItemData item = Singleton<ItemReader>.instance.GetItem(itemData.itemId);

            if (item != null)
            {
                string text = item.Desc;
                SingletonMonoBehaviour<TooltipsManager>.instance.Show(text);

            }
        }
        else
        {
            SingletonMonoBehaviour<TooltipsManager>.instance.Hide();
        }
    }


    /// <summary>
    /// Shows an owned item with the have_owned text and no price icon. Otherwise it shows the money
    /// or coin price, depending on goods.isMoney. For money goods, the second icon and label show a
    /// rate only when the rate is above 0 and not 100; for example, 80 shows 80%, while 0 or 100
    /// hides it. The table is repositioned because the label widths change.
    /// </summary>
    void SetPrice(UnityEngine.GameObject go, GoodsData goods)
    {
        UISprite priceIcon = GameUtils.GetComponentInChildrenByName<UISprite>(go, "PriceIcon");
        // The first icon's GameObject is activated on every render, and owned items then disable
        // only its sprite component.
        priceIcon.gameObject.SetActive(true);
        UILabel priceLabel = GameUtils.GetComponentInChildrenByName<UILabel>(go, "PriceLabel");

        UISprite priceIcon2 = GameUtils.GetComponentInChildrenByName<UISprite>(go, "PriceIcon2");
        UILabel priceLabel2 = GameUtils.GetComponentInChildrenByName<UILabel>(go, "PriceLabel2");
        UITable priceTable = GameUtils.GetComponentInChildrenByName<UITable>(go, "price");

        // This is the same three-way ownership test that the totals and CreateRoomBtnHandler apply
        // to an item id.
        bool haveOwn = Singleton<ItemProxy>.instance.GetItemCountByItemID((int)goods.item.Id) > 0
            || Singleton<ItemProxy>.instance.GetItemCountBySuit(goods.item.Id, true) > 0
            || Singleton<ItemProxy>.instance.HaveItemsInParams(goods.item.Id, true);

        if (haveOwn)
        {
            priceIcon.enabled = false;
            priceLabel.text = string.Format("{0}", Singleton<StringTableReader>.instance.GetItem("have_owned"));
            if (priceIcon2 != null)
            {
                priceIcon2.gameObject.SetActive(false);
            }
        }
        else if (goods.isMoney)
        {
            priceIcon.spriteName = "money";
            priceLabel.text = goods.defaultPrice.money.ToString();
            if (priceLabel2 != null && priceIcon2 != null)
            {
                int rate = StoreProxy.GetMoneyGoodsRate(goods);
                priceIcon2.gameObject.SetActive(rate != 100 && rate > 0);
                if (rate != 100 && rate > 0)
                {
                    priceLabel2.text = string.Format("{0}%", rate);
                }
            }
        }
        else
        {
            priceIcon.spriteName = "goin";
            priceLabel.text = goods.defaultPrice.gCoin.ToString();
            if (priceIcon2 != null)
            {
                priceIcon2.gameObject.SetActive(false);
            }
        }

        if (priceTable != null)
        {
            priceTable.Reposition();
        }
    }


    void Step2ListRenderHandler(UnityEngine.GameObject go, object obj)
    {
        ListRenderHandler(go, obj);
    }

    void Step3ListRenderHandler(UnityEngine.GameObject go, object obj)
    {
        ListRenderHandler(go, obj);
    }

    #region SUBMIT
    /// <summary>
    /// Unlike the running total, this reads all three lists whatever step is. skills receives every
    /// selected item id for CreateWeddingRoom, while only the unowned ones are priced. A null price
    /// result stops here. Coin is then checked before money, and the first shortfall shows a
    /// message and returns without creating the room.
    /// </summary>
    public void CreateRoomBtnHandler()
    {

        List<int> skills = new List<int>();
        List<int> _List = new List<int>();
        if (step1List.SelectedData != null)
        {
            int itemID = (int)((WeddingItemReader.TInfo)step1List.SelectedData).itemId;
            bool haveBuy = Singleton<ItemProxy>.instance.GetItemCountByItemID(itemID) > 0
                || Singleton<ItemProxy>.instance.GetItemCountBySuit((uint)itemID,true) > 0
                || Singleton<ItemProxy>.instance.HaveItemsInParams((uint)itemID, true);
            if (!haveBuy)
            {
                _List.Add(itemID);
            }
            skills.Add(itemID);
        }
        if (step2List.SelectedData != null)
        {
            int itemID = (int)((WeddingItemReader.TInfo)step2List.SelectedData).itemId;
            bool haveBuy = Singleton<ItemProxy>.instance.GetItemCountByItemID(itemID) > 0
                || Singleton<ItemProxy>.instance.GetItemCountBySuit((uint)itemID,true) > 0
                || Singleton<ItemProxy>.instance.HaveItemsInParams((uint)itemID, true);
            if (!haveBuy)
            {
                _List.Add(itemID);
            }
            skills.Add(itemID);
        }
        if (step3List.SelectedData != null)
        {
            int itemID = (int)((WeddingItemReader.TInfo)step3List.SelectedData).itemId;
            bool haveBuy = Singleton<ItemProxy>.instance.GetItemCountByItemID(itemID) > 0
                || Singleton<ItemProxy>.instance.GetItemCountBySuit((uint)itemID,true) > 0
                || Singleton<ItemProxy>.instance.HaveItemsInParams((uint)itemID, true);
            if (!haveBuy)
            {
                _List.Add(itemID);
            }
            skills.Add(itemID);
        }

        Dictionary<uint, uint> _Dict = new Dictionary<uint, uint>();
        foreach (int item in _List)
        {
            _Dict.Add((uint)item, 1);
        }

        Dictionary<SDO.AssetType, int> dict = StoreProxy.GetGoodsPriceEx(_Dict);
        if (dict == null)
        {
            return;
        }
        int goinPrice = 0;
        dict.TryGetValue(SDO.AssetType.AT_Coin, out goinPrice);
        // Example: with 500 coins and a coin price of 600, the coin message shows and money is
        // never checked.
        if (SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.privateInfo.GCoin < goinPrice)
        {
            Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("coin_not_enough"));
            return;
        }
        int moneyValue = 0;
        dict.TryGetValue(SDO.AssetType.AT_YuanBao, out moneyValue);
        if (SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.privateInfo.Money < moneyValue)
        {
            Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("Money") + Singleton<StringTableReader>.instance.GetItem("not_enough"));
            return;
        }

        SingletonMonoBehaviour<WaitingRoomManager>.instance.CreateWeddingRoom(skills);

    }
    #endregion

}
