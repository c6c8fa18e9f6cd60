/*
 * Runs the in-game store as one shared singleton: it builds the filtered, sorted goods list that
 * StorePanel draws, keeps a separate try-on selection per gender in m_TryGoods, dresses one 3D
 * Player per gender, and sends buy, cart, gift and ask-for requests to the server through
 * coroutines. RegisterEvent connects static panel actions and network messages to its methods.
 * Panels then call back by cell index into lists rebuilt here (m_ShowingList, m_CartGoodsShowList,
 * m_PayGoodsList), so those lists must be rebuilt before cells are drawn. Static helpers turn
 * table rows into icon paths, rarity sprites, colours, prices and quantity labels. SetGender,
 * reached through InitPalyer, must run before m_CurPlayer is used, because it creates the preview
 * player from m_Show3D.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SDO;
using sdolib;
using System;
using System.Linq;

/// <summary>
/// Values 1 to 13 select single wearable or item categories, 20 to 24 select broader groups, and 30
/// marks action cards. AvatarTypeFilter has no case for CardType, so that value matches nothing.
/// ShowAvatarSort casts the loop indices 0 to 12 to this enum, so only values below 13 appear in
/// the sort panel.
/// </summary>
public enum ItemFilterType
{
    All = 0,
    // 装扮
    Hair = 1,		//头发
    Jacket = 2,		//上衣
    Pants = 3,		//下装
    Shoe = 4,		//鞋子
    Suit = 5,		//套装
    Head = 6,		//面部
    Body = 7,		//身体
    Sprite = 8,		//精灵
    Handy = 9,		//手类
    Wing = 10,		//翅膀
    Item = 11,      //药水道具
    Gift = 12,      //礼物道具
    Treasure = 13,  //宝箱道具
    Item2 = 20,     //道具部分
    Cloth = 21,     //服装部分
    Beauty = 22,    //装饰部分
    Material = 23,  //材料部分
    Clip = 24,      //碎片
    CardType = 30   //行为卡片
}

public class StoreProxy : Singleton<StoreProxy>
{
    /// <summary>
    /// Set by InitPalyer. GetPlayer creates preview players on its layer and target, and SetGender
    /// calls its DelayShow, so it must be assigned before the first GetPlayer call.
    /// </summary>
    private UIShow3D m_Show3D;
    /// <summary>
    /// Preview player for m_eGender. DestroyStorePanel sets it to null, and most callers check for
    /// null before dressing it.
    /// </summary>
    public Player m_CurPlayer;

    /// <summary>
    /// Store group whose goods list T_UpdateList reads from
    /// GoodsReader.storeTypeDatas[gender][group]. GroupTypeChanged only accepts a group that exists
    /// for the current gender.
    /// </summary>
    private StoreGroupType m_eSelectGroup;
    private ItemFilterType m_eFilterType;

    private StorePanel m_storePanel;

    /// <summary>
    /// One-shot success callback. Resp_Buy invokes it and sets it to null after a successful buy.
    /// Every Req_Buy* or DoGotoPayGoods call overwrites it, so only the latest caller is notified.
    /// </summary>
    private Action m_BuyCallback;

    /// <summary>
    /// Index shared by m_BagItemId and m_BuyedBag. BuyBagSlot sets it to -1 while it searches for
    /// the first unbought bag.
    /// </summary>
    private int m_iSelectBagItemIndex;

    /// <summary>
    /// When non-zero, Sort_Goods orders goods by attribute first. The value minus one indexes the
    /// six-entry array from ItemAttributeValues, so this value must stay between 1 and 6 when it is
    /// set.
    /// </summary>
    public AvatarAttribute m_SelectAttribute;

    /// <summary>
    /// Cycled by DoPriceSort through its first three underlying values. Zero disables price
    /// ordering in Sort_Goods.
    /// </summary>
    private PriceSort m_ePriceSort;

    /// <summary>
    /// Set to 0.3 seconds when GetPlayer creates a new model. SetGender passes it to DelayShow once
    /// and then resets it to zero, so later gender switches show the model at once.
    /// </summary>
    private float m_DelayShowAvatarTime;

    /// <summary>
    /// Friend chosen for an ask-for request. It is saved under the key "AskFromRole" and loaded
    /// again each time the ask panel opens.
    /// </summary>
    private long m_AskRoleId;
    /// <summary>
    /// Friend chosen as gift receiver. It is saved under the key "SendFromRole" and loaded again
    /// each time the send panel opens.
    /// </summary>
    private long m_SendRoleId;

    /// <summary>
    /// Most recent ask-for notification given to ShowAskForInfo. The detail, reject, pay and ignore
    /// handlers all read the asker from it.
    /// </summary>
    private PDBAskForNoti m_curAskForNoti;

    /// <summary>
    /// Position in the test animation arrays that AnimationTest cycles through. It wraps back to 0
    /// when it reaches the array length.
    /// </summary>
    private int testBoyIndex;
    private int testGirlIndex;

    /// <summary>
    /// Gender of the quick-buy list. QuickBuyAll replaces the try-on dictionary for this gender,
    /// and ShowQuickGoodsItem compares it with m_eGender.
    /// </summary>
    private uint m_quickGender;
    /// <summary>
    /// Holds the previous try-on dictionary while QuickBuyAll installs a fresh one. QuickBuyAll
    /// puts it back only when no quick goods turned out to be buyable.
    /// </summary>
    private Dictionary<uint, TryGoods> m_CurTryings;

    /// <summary>
    /// Goods ids currently shown in the store, in display order. Cell index i in the panel is
    /// m_ShowingList[i], and TryGoods.iIndex stores positions in this list.
    /// </summary>
    private List<uint> m_ShowingList = new List<uint>();

    /// <summary>
    /// One preview Player per gender, created on demand by GetPlayer. SetGender and StopActionCard
    /// keep only the current gender's player active. DestroyStorePanel empties the dictionary.
    /// </summary>
    private Dictionary<uint, Player> m_Players = new Dictionary<uint, Player>();
    public uint gender
    {
        get { return m_eGender; }
        set { m_eGender = value; }
    }
    private uint m_eGender = GenderPolicy.FEMALE;

    public StoreGroupType selectGroup
    {
        get { return m_eSelectGroup; }
        set { m_eSelectGroup = value; }
    }

    public ItemFilterType filterType
    {
        get { return m_eFilterType; }
        set { m_eFilterType = value; }
    }

    /// <summary>
    /// Returns the live dictionary for the current gender, not a copy. Changes made through it
    /// change the proxy's state, and the result changes after every gender switch.
    /// </summary>
    public Dictionary<uint, TryGoods> tryGoods
    {
        get
        {
            return this.m_TryGoods[this.m_eGender]; //是个引用 销毁时 需留意
        }
    }

    /// <summary>
    /// Try-on state per gender: item id maps to TryGoods, which holds the cell index and the chosen
    /// quantity (a count, or seconds for timed goods). The constructor creates both gender keys;
    /// indexing any other gender value throws KeyNotFoundException.
    /// </summary>
    private Dictionary<uint, Dictionary<uint, TryGoods>> m_TryGoods = new Dictionary<uint, Dictionary<uint, TryGoods>>();

    /// <summary>
    /// Buyable subset of the current try-ons, in pay-panel order. UpdatePayGoodsList rebuilds it,
    /// leaving out out-of-sale goods and stamina.
    /// </summary>
    private List<uint> m_PayGoodsList = new List<uint>();

    /// <summary>
    /// Cart item ids in cart-panel row order. UpdateCart rebuilds it from m_CartGoods, and
    /// DeleteCartGoods removes from both so the two stay in step.
    /// </summary>
    private List<uint> m_CartGoodsShowList = new List<uint>();

    /// <summary>
    /// Local copy of the server cart, keyed by item id. It is filled by Req_GetCart, grown or
    /// updated by Req_AddCart, and cleared after a successful cart purchase.
    /// </summary>
    private Dictionary<uint, ItemExtra> m_CartGoods = new Dictionary<uint, ItemExtra>();

    /// <summary>
    /// Goods ids for the bag slots. Position i matches m_BuyedBag[i] and the i-th slot in
    /// BuyBagPanel.
    /// </summary>
    private int[] m_BagItemId = new int[] { 191, 307, 308 };

    /// <summary>
    /// Set to true for a slot once the server confirms its purchase. BuyBagSlot greys bought slots
    /// and preselects the first unbought one.
    /// </summary>
    public bool[] m_BuyedBag = new bool[3];

    private List<int> m_SelectedLabels = new List<int>();
    /// <summary>
    /// Copies the values into the existing list instead of replacing it, so other holders of the
    /// same list object see the new labels.
    /// </summary>
    public List<int> selectLabels { set {
        m_SelectedLabels.Clear();
        m_SelectedLabels.AddRange(value);
        } }

    /// <summary>
    /// Selected store cell. An index of -1 means no cell is selected, and every list rebuild resets
    /// it to -1.
    /// </summary>
    private SelectGoods m_Select = new SelectGoods();

    /// <summary>
    /// Effect handle written by EffectManager.WaitForPlayEffect. A non-zero value means an action
    /// card effect is playing: try-on animations are suppressed and StopActionCard stops the
    /// effect.
    /// </summary>
    private RefData<int> m_ActionRefdata = new RefData<int>();

    /// <summary>
    /// Experience-purchase quota from the server. nResetTimes counts the one-day purchases still
    /// allowed, and arrItemID lists items that have already been experienced.
    /// </summary>
    private ExperInfo m_expInfo = new ExperInfo();

    /// <summary>
    /// Goods of the ask-for request currently shown. AskForShowItems fills cells by index from this
    /// list.
    /// </summary>
    private List<ItemExtra> m_AskFors = new List<ItemExtra>();

    /// <summary>
    /// Role ids whose ask-for notifications Noti_AskFor drops. Clear empties this list.
    /// </summary>
    private List<long> m_AskForIngores = new List<long>();

    /// <summary>
    /// When true, the next ShowStorePanel runs the full set-up: player, group, cart fetch and guide
    /// dialogs. Otherwise it only rebinds the panel.
    /// </summary>
    private bool m_bNeedRefreshStore = true;

    /// <summary>
    /// Distinct core parts (hair, jacket, pants, shoes) tried during the experience flow. Reaching
    /// four triggers the guide pointer in CheckExperienceHintable.
    /// </summary>
    private List<uint> m_expAvatarParts = new List<uint>();

    private List<uint> m_QuickGoodsList = new List<uint>();

    private List<uint> m_QuickPayList = new List<uint>();

    /// <summary>
    /// Both gender dictionaries must exist before InitGoods, which clears them by key and would
    /// throw otherwise. InitFilter fills the static filters only once, but the four duration labels
    /// are rebuilt on every construction.
    /// </summary>
    public StoreProxy()
    {
        m_TryGoods[GenderPolicy.MALE] = new Dictionary<uint, TryGoods>();
        m_TryGoods[GenderPolicy.FEMALE] = new Dictionary<uint, TryGoods>();
        InitGoods();
        InitFilter();

        ms_defaultTimeDescs[0] = Singleton<StringTableReader>.instance.GetItem("avatar_experience", 1);
        ms_defaultTimeDescs[1] = "7" + Singleton<StringTableReader>.instance.GetItem("Day");
        ms_defaultTimeDescs[2] = "30" + Singleton<StringTableReader>.instance.GetItem("Day");
        ms_defaultTimeDescs[3] = Singleton<StringTableReader>.instance.GetItem("card_y_1");
    }

    /// <summary>
    /// Maps a duration option index to seconds. Always read it through Time_IndexToQuantity, which
    /// fills it on first use.
    /// </summary>
    public static Dictionary<int, int> ms_Time_IndexToQuantity = new Dictionary<int, int>();
    public static Dictionary<ItemFilterType, string> ms_AvatarTypeToSpriteName = new Dictionary<ItemFilterType, string>();
    public static Dictionary<ItemFilterType, string> ms_AvatarStringTexts = new Dictionary<ItemFilterType, string>();

    /// <summary>
    /// Filter bar entries for each store group. Each list begins with All, and its order is the
    /// order of the cells shown by ShowFilterItem.
    /// </summary>
    private static Dictionary<StoreGroupType, List<FilterInfo>> ms_Filters = new Dictionary<StoreGroupType, List<FilterInfo>>();

    public static Dictionary<StoreGroupType, List<FilterInfo>> filters
    {
        get
        {
            return ms_Filters;
        }
    }

    public ExperInfo expInfo
    {
        get
        {
            return m_expInfo;
        }
    }

    /// <summary>
    /// Filled on first access: 0 is one day (86400 s), 1 is seven days (604800 s), 2 is thirty days
    /// (2592000 s), and 3 is int.MaxValue, which GetItemQuantityString shows as the permanent
    /// label. Across the class, a quantity equal to entry 0 marks a one-day experience purchase.
    /// </summary>
    public static Dictionary<int, int> Time_IndexToQuantity
    {
        get
        {
            if (ms_Time_IndexToQuantity.Count == 0)
            {
                ms_Time_IndexToQuantity.Add(0, 60 * 60 * 24);
                ms_Time_IndexToQuantity.Add(1, 60 * 60 * 24 * 7);
                ms_Time_IndexToQuantity.Add(2, 60 * 60 * 24 * 30);
                ms_Time_IndexToQuantity.Add(3, int.MaxValue);
            }

            return ms_Time_IndexToQuantity;
        }
    }

    /// <summary>
    /// Display labels that line up with the four Time_IndexToQuantity entries. The constructor
    /// fills them from the string table.
    /// </summary>
    public static string[] ms_defaultTimeDescs = new string[] { string.Empty, string.Empty, string.Empty, string.Empty };


    /// <summary>
    /// Last play time of each voice name. It throttles PlayTryOnSound so that the same voice plays
    /// at most once every 30 seconds.
    /// </summary>
    private static Dictionary<string, float> ms_LastPlaySound = new Dictionary<string, float>();
    /// <summary>
    /// Picks and plays a try-on voice line. A female preview plays, with 80 percent chance, a
    /// numbered line from a random roll: cloth with roll 20 gives "cloth_beatuy_female" + (20 % 6 +
    /// 1) = 3, and roll 40 gives "cloth_female" + (40 % 10 + 1) = 1. Otherwise the part name plus a
    /// gender suffix is used, and parts with no mapping play nothing.
    /// </summary>
    public static void PlayTryOnSound(uint gender, ItemData item)
    {
        // Returns before any random roll while another common sound is playing, so voices never
        // overlap.
        if (SingletonBehaviour<AudioManager>.instance.IsCommonSoundPlaying()) return;

        if (item == null) return;
        string voiceName = string.Empty;
        string suffix = string.Empty;
        int rate = Util.Random(0, 100);
        if (gender == GenderPolicy.FEMALE && rate < 80)
        {
            int ran = Util.Random(0, 100);
            if (item.isCloth)
            {
                if (ran < 35)
                    voiceName = "cloth_beatuy_female" + (ran % 6 + 1);
                else
                    voiceName = "cloth_female" + (ran % 10 + 1);
            }
            else if (item.isBeauty)
            {
                if (ran < 15)
                    voiceName = "beauty_female1";
                else
                    voiceName = "cloth_beatuy_female" + (ran % 6 + 1);
            }
        }
        else
        {
            suffix = gender == GenderPolicy.FEMALE ? "_nv" : "_nan";
            if (item.isSuit)  voiceName = "taozhuang";
            else if (item.isHair) voiceName = "faxing";
            else if (item.isJacket) voiceName = "shangyi";
            else if (item.isShoes) voiceName = "xiezi";
            else if (item.isPant) voiceName = "xiazhuang";
            else if (item.isBody || item.isBack || item.isTail) voiceName = "shentibuwei";
            else if (item.isTop || item.isFace || item.isFaceExp || item.isGlass || item.isMouth || item.isEar || item.isFaceMask) voiceName = "mianbu";
            else if (item.isLShoulder || item.isRShoulder) voiceName = "jingling";
            else if (item.isLHand || item.isRHand || item.isGlove || item.isRing) voiceName = "shoubu";
            else if (item.isWing) voiceName = "chibang";
            else return;
        }

        // The first use of a name is recorded and played. Later uses within 30 seconds return
        // early. The assignment below refreshes the time on every play.
        if (ms_LastPlaySound.ContainsKey(voiceName))
        {
            if (UnityEngine.Time.time - ms_LastPlaySound[voiceName] < 30f)
                return;
        }
        else
            Util.TryAddValue<string, float>(ms_LastPlaySound, voiceName, UnityEngine.Time.time);

        ms_LastPlaySound[voiceName] = UnityEngine.Time.time;

        // The resource path is "voice/" + name + suffix. The suffix is empty on the female random
        // branch and "_nv" or "_nan" on the part branch.
        SingletonBehaviour<AudioManager>.instance.PlayCommonSoundEffect("voice/" + voiceName + suffix, true, null);
    }

    /// <summary>
    /// Puts the item on through Player.Wear. The try-on animation can be skipped, which
    /// AddTryOnAvatar does while an action card is playing.
    /// </summary>
    public static void Wear(Player player, uint iItemId, bool tryOnAnim = true)
    {
        if (player == null) return;

        player.Wear(iItemId);

        if (tryOnAnim) PlayTryonAnimation(player,iItemId);
    }

    /// <summary>
    /// Unlike Wear, always plays the try-on animation after taking the item off. bReset is passed
    /// on to Player.Takeoff.
    /// </summary>
    public static void TakeOff(Player player, uint iItemId, bool bReset = true)
    {
        if (player == null) return;

        player.Takeoff(iItemId, bReset);

        PlayTryonAnimation(player, iItemId);
    }

    /// <summary>
    /// Sums the cost of an item-id to quantity map per asset type. Entries without a goods row, an
    /// item or a price for that quantity are skipped. Totals build up only when GotExperienceMall
    /// is true; otherwise an empty map comes back. Example: money goods priced 250 at rate 80 add
    /// 50 money and 200 bind money.
    /// </summary>
    public static Dictionary<AssetType, int> GetGoodsPriceEx(Dictionary<uint, uint> goods)
    {
        Dictionary<AssetType, int> ret = new Dictionary<AssetType, int>();

        foreach (var kv in goods)
        {
            GoodsData goodsTable = Singleton<GoodsReader>.instance.GetItem(kv.Key);
            if (goodsTable == null || goodsTable.item == null) continue;
            var priceVo = goodsTable.getPriceByQuantity(kv.Value);
            if (priceVo == null) continue;
            if (Singleton<MissionProxy>.instance.GotExperienceMall())
            {
                // Adds the per-goods split from GetMoneyGoodsPrice into the running totals,
                // creating an asset key at zero the first time it appears.
                Dictionary<AssetType, int> dicRet = GetMoneyGoodsPrice(goodsTable, (int)kv.Value);
                foreach (var one in dicRet)
                {
                    if (!ret.ContainsKey(one.Key))
                        ret.Add(one.Key, 0);
                    ret[one.Key] += one.Value;
                }
            }
        }

        return ret;
    }

    /// <summary>
    /// Checks every required asset against the player's holdings and stops at the first shortfall.
    /// A bind-money shortfall can be paid with money: needing 500 bind with 300 held leaves 200
    /// short, so 150 money opens recharge and 250 money lets the action run. On that path true is
    /// returned at once, and later asset types are not checked.
    /// </summary>
    public static bool CheckEnoughAsset_AndAction(Dictionary<AssetType, int> assetNeeds, Action action)
    {
        foreach (var one in assetNeeds)
        {
            int myAsset = SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.privateInfo.GetAssetValue (one.Key);
            if (myAsset < one.Value)
            {
                // When money covers the bind shortfall, the action runs directly, or after an OK
                // in the confirm box when the money-prompt setting is on. True is returned even
                // when no action was passed.
                if (one.Key == AssetType.AssetBindMoney)
                {
                    int money = SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.privateInfo.GetAssetValue(AssetType.AssetMoney);
                    if (one.Value - myAsset > money)
                    {
                        VipPayProxy.ShowRechangePanel();
                        return false;
                    }

                    //使用钻石预警提示
                    if (action != null)
                    {
                        bool notice = GameSetting.GetBooleanSetting(GameSetting.SettingType.Setting_Game_Moneyprompt, Const.UserId);
                        if (notice)
                        {
                            Singleton<MessageBoxManager>.instance.ShowMoneyConfirmBox(Singleton<StringTableReader>.instance.GetItem("confirm_use_money", one.Value - myAsset), (MessageBoxManager.Result result) =>
                            {
                                if (result == MessageBoxManager.Result.OK)
                                {
                                    action();
                                }
                            });
                        }
                        else
                        {
                            action();
                        }
                    }
                    return true;
                }
                else if (one.Key == AssetType.AssetMoney)
                {
                    VipPayProxy.ShowRechangePanel();
                    return false;
                }
                else
                {
                    // Any other asset type only shows a "not enough" message naming that asset's
                    // sprite string.
                    string moneySprite = StoreLobbyProxy.GetAssetString(one.Key);
                    Singleton<MessageBoxManager>.instance.ShowMessage(moneySprite + Singleton<StringTableReader>.instance.GetItem("not_enough"));
                    return false;
                }
            }
        }

        //使用钻石预警提示
        if(action != null)
        {
            bool notice = GameSetting.GetBooleanSetting(GameSetting.SettingType.Setting_Game_Moneyprompt, Const.UserId);
            if(notice && assetNeeds.ContainsKey(AssetType.AssetMoney) && assetNeeds[AssetType.AssetMoney]>0)
            {
                Singleton<MessageBoxManager>.instance.ShowMoneyConfirmBox(Singleton<StringTableReader>.instance.GetItem("confirm_use_money_only", assetNeeds[AssetType.AssetMoney]), (MessageBoxManager.Result result) =>
                {
                    if (result == MessageBoxManager.Result.OK)
                    {
                        action();
                    }
                });
            }
            else
            {
                action();
            }
        }
        return true;
    }

    /// <summary>
    /// Count-based goods show the number as is. Timed goods treat the quantity as seconds:
    /// int.MaxValue shows the permanent label and other values are formatted by TimeFormat3. Any
    /// other useMeans logs an error and keeps the plain number.
    /// </summary>
    public static string GetItemQuantityString(ItemData data, uint quantity)
    {
        string str = quantity.ToString();
        if (data.useMeans == GoodsUseMeans.EnmUseMeans_Count || data.useMeans == GoodsUseMeans.EnmUseMeans_Trigger
            || data.useMeans == GoodsUseMeans.EnmUseMeans_DayTimeProps || data.useMeans == GoodsUseMeans.EnmUseMeans_WeekTimeProps || data.useMeans == GoodsUseMeans.EnmUseMeans_MouthTimeProps)
        { //是一次性消耗品 如收集品
            str = quantity.ToString();
        }
        else if (data.useMeans == GoodsUseMeans.EnmUseMeans_Time)
        {
            if (quantity == int.MaxValue)
            {
                str = Singleton<StringTableReader>.instance.GetItem("card_y_1");
            }
            else
                str = DateTimeUtils.TimeFormat3((int)quantity);
        }
        else
            DebugerLog.LogError("useMeans error!!");

        return str;
    }

    /// <summary>
    /// A chip resolves to the first item in its Option list and uses that item's icon. Player-type,
    /// props and games items all use the "Icon/buffer/" folder. Anything else logs an error and
    /// returns an empty path.
    /// </summary>
    public static string GetItemSmallIconPath(ItemData item)
    {
        if (item == null) return string.Empty;

        string iconPath;
        if (item.isChip)
        {
            if (item.Option == null || item.Option.Length <= 0) return string.Empty;
            ItemData dataClothes = Singleton<ItemReader>.instance.GetItem(item.Option[0]);
            return GetItemSmallIconPath(dataClothes);
        }
        else if (item.isPlayerType)
        {
            iconPath = "Icon/buffer/" + item.Icon;
        }
        else if (item.isProps || item.isGames)
        {
            iconPath = "Icon/buffer/" + item.Icon;
        }
        else
        {
            DebugerLog.LogError("Icon Error");
            iconPath = string.Empty;
        }
        return iconPath;
    }

	/// <summary>
	/// 获取物品图标
	/// </summary>
    public static string GetItemIconPath(ItemData item)
    {
        if (item == null)
			return string.Empty;

        string iconPath;
        if (item.isChip)
        {
            if (item.Option == null || item.Option.Length <= 0) return string.Empty;
            ItemData dataClothes = Singleton<ItemReader>.instance.GetItem(item.Option[0]);
            return GetItemIconPath(dataClothes);
        }
        else if (item.isPlayerType)
        {
            iconPath = "Icon/player/" + item.Icon;
        }
        else if (item.isProps || item.isGames)
        {
            iconPath = "Icon/props/" + item.Icon;
        }
        else
        {
            DebugerLog.LogError("Icon Error");
            iconPath = string.Empty;
        }
        return iconPath;
    }

    /// <summary>
    /// Unknown currency types log an error but still return the "money" sprite. Only game-coin
    /// goods get "goin".
    /// </summary>
    public static string GetGoodsMoneySprite(GoodsData goods)
    {
        if (goods == null) return string.Empty;
        string moneySprite = "money";
        if (goods.isMoney)
        {
            moneySprite = "money";
        }
        else if (goods.isGameCoin)
        {
            moneySprite = "goin";
        }
        else
            DebugerLog.LogError("GetGoodsMoneySprite !!!!!!!!!!!! ");

        return moneySprite;
    }

    /// <summary>
    /// Builds "rarity_" + rarity, raising rarity 0 to 1. A missing attribute or item row gives
    /// "rarity_0". A chip is handed to GetItemRaritySpriteEx for its target item, so chips get the
    /// form without the underscore.
    /// </summary>
    public static string GetItemRaritySprite2(uint itemId)
    {
        ItemAttributeReader.TInfo itemAttr = Singleton<ItemAttributeReader>.instance.GetItem(new ItemAttributeReader.TKey((int)itemId));
        var curItem = Singleton<ItemReader>.instance.GetItem(itemId);
        string sprite = "rarity_0";
        if (itemAttr != null && curItem != null)
        {
            //碎片特殊处理 取碎片兑换的物品稀有度
            if (curItem.isChip)
            {
                uint gotItemId = Singleton<ItemReader>.instance.GetChipToItem(itemId);
                return GetItemRaritySpriteEx(gotItemId);
            }

            int r = Math.Max(itemAttr.rarity,1);

            sprite = "rarity_" + r;
        }

        return sprite;
    }

    /// <summary>
    /// Only forwards to GetItemRaritySpriteEx, so both names return the same sprite.
    /// </summary>
    public static string GetItemRaritySprite(uint itemId)
    {
        return GetItemRaritySpriteEx(itemId);
    }

    /// <summary>
    /// The four universal clip ids listed in the doc comment of GetItemRarityUniversalClip.
    /// </summary>
    public static bool IsUniversalClip(uint itemId)
    {
        return (itemId == 5274 || itemId == 5275 || itemId == 5276 || itemId == 5277);
    }

    /// <summary>
    /// 获取 万能碎片 对应品级
    /// </summary>
	/// <returns>万能碎片ID。 1白：5274，2绿：5275，3蓝：5276，4紫：5277</returns>
    public static uint GetItemRarityUniversalClip(uint itemId)
    {
        // Rarity is raised to at least 1 and mapped 1 to 4 onto the four clip ids. A missing row,
        // or rarity 5 and above, falls back to the white clip 5274.
        ItemAttributeReader.TInfo itemAttr = Singleton<ItemAttributeReader>.instance.GetItem(new ItemAttributeReader.TKey((int)itemId));

        if (itemAttr == null)
            return 5274; //默认万能碎片1 先不log

        int iRank = Math.Max(itemAttr.rarity, 1);
        if (iRank == 1)
            return 5274;
        else if (iRank == 2)
            return 5275;
        else if (iRank == 3)
            return 5276;
        else if (iRank == 4)
            return 5277;

		return 5274; //默认白
    }

    /// <summary>
    /// Returns rarity raised to at least 1, and 1 when either table row is missing. A chip recurses
    /// into the item it converts to, so the chip shows the rarity of that item.
    /// </summary>
    public static int GetItemRarity(uint itemId)
    {
        ItemAttributeReader.TInfo itemAttr = Singleton<ItemAttributeReader>.instance.GetItem(new ItemAttributeReader.TKey((int)itemId));
        var curItem = Singleton<ItemReader>.instance.GetItem(itemId);
        int r = 1;
        if (itemAttr == null || curItem == null)
        {
            return r;
        }
        else
        {
            //碎片特殊处理 取碎片兑换的物品稀有度
            if (curItem.isChip)
            {
                uint gotItemId = Singleton<ItemReader>.instance.GetChipToItem(itemId);
                return GetItemRarity(gotItemId);
            }

            r = Math.Max(itemAttr.rarity, 1);
        }

        return r;
    }

    /// <summary>
    /// Builds "rarity" + rarity, raising 0 to 1. For example rarity 3 gives "rarity3". A missing
    /// row gives "rarity0". Chips recurse into the item they convert to.
    /// </summary>
    public static string GetItemRaritySpriteEx(uint itemId)
    {
        ItemAttributeReader.TInfo itemAttr = Singleton<ItemAttributeReader>.instance.GetItem(new ItemAttributeReader.TKey((int)itemId));
        var curItem = Singleton<ItemReader>.instance.GetItem(itemId);
        string sprite = "rarity0";
        if (itemAttr != null && curItem != null)
        {
            //碎片特殊处理 取碎片兑换的物品稀有度
            if (curItem.isChip)
            {
                uint gotItemId = Singleton<ItemReader>.instance.GetChipToItem(itemId);
                return GetItemRaritySpriteEx(gotItemId);
            }

            int r = Math.Max(itemAttr.rarity, 1);

            sprite = "rarity" + r;
        }

        return sprite;
    }

    /// <summary>
    /// Rarities 0 and 1 share the common name. Rarity n from 2 to 6 maps to key "Rarity_" + (n -
    /// 1), so 2 gives Rarity_1. Missing rows or other values also give the common name.
    /// </summary>
    public static string GetItemRarityName(uint itemId)
    {
        ItemAttributeReader.TInfo itemAttr = Singleton<ItemAttributeReader>.instance.GetItem(new ItemAttributeReader.TKey((int)itemId));

        if (itemAttr != null)
        {
            switch (itemAttr.rarity)
            {
                case 0:
                case 1:
                    return Singleton<StringTableReader>.instance.GetItem("common");
                case 2:
                    return Singleton<StringTableReader>.instance.GetItem("Rarity_1");
                case 3:
                    return Singleton<StringTableReader>.instance.GetItem("Rarity_2");

                case 4:
                    return Singleton<StringTableReader>.instance.GetItem("Rarity_3");
                case 5:
                    return Singleton<StringTableReader>.instance.GetItem("Rarity_4");
                case 6:
                    return Singleton<StringTableReader>.instance.GetItem("Rarity_5");
                default:
                    break;
            }
        }
        return Singleton<StringTableReader>.instance.GetItem("common");
    }

    /// <summary>
    /// Outline colour for item names, chosen by rarity 0/1, 2, 3 or 4. Missing rows and other
    /// rarities give white.
    /// </summary>
    public static Color GetItemRarityEffectColor(uint itemId)
    {
        ItemAttributeReader.TInfo itemAttr = Singleton<ItemAttributeReader>.instance.GetItem(new ItemAttributeReader.TKey((int)itemId));

        if (itemAttr != null)
        {
            switch (itemAttr.rarity)
            {
                case 0:
                case 1:
                    return GameUtils.IntToColor(0x225F00FFu);
                case 2:
                    return GameUtils.IntToColor(0x075688FFu);
                case 3:
                    return GameUtils.IntToColor(0x720882FFu);
                case 4:
                    return GameUtils.IntToColor(0x70270CFFu);
                default:
                    break;
            }
        }
        return Color.white;
    }

    /// <summary>
    /// Text colour for item names, chosen by the same rarity buckets as GetItemRarityEffectColor.
    /// Missing rows and other rarities give white.
    /// </summary>
    public static Color GetItemRarityColor(uint itemId)
    {
        ItemAttributeReader.TInfo itemAttr = Singleton<ItemAttributeReader>.instance.GetItem(new ItemAttributeReader.TKey((int)itemId));

        if (itemAttr != null)
        {
            switch (itemAttr.rarity)
            {
                case 0:
                case 1:
                    return GameUtils.IntToColor(0x3CFF07FFu);
                case 2:
                    return GameUtils.IntToColor(0xA6FAFFFFu);
                case 3:
                    return GameUtils.IntToColor(0xF8CAFFFFu);
                case 4:
                    return GameUtils.IntToColor(0xFFB74FFFu);
                default:
                    break;
            }
        }
        return Color.white;
    }

    /// <summary>
    /// Number of chips consumed to compose an item, chosen by the rarity of the item the chip
    /// converts to: 0/1 gives 10, 2 gives 20, 3 gives 30, 4 gives 50 and 5 gives 70. Non-chips,
    /// missing rows and other rarities give 0.
    /// </summary>
    public static int GetChipCompConsume(ItemData kItemData)
    {
        if (kItemData == null) return 0;
        if (!kItemData.isChip) return 0;
        uint itemId = Singleton<ItemReader>.instance.GetChipToItem(kItemData.Id);
        ItemAttributeReader.TInfo  itemAttr = Singleton<ItemAttributeReader>.instance.GetItem(new ItemAttributeReader.TKey((int)itemId));
        if(itemAttr == null) return 0;
        if(itemAttr.rarity == 0 || itemAttr.rarity == 1) return 10;
        if(itemAttr.rarity == 2) return 20;
        if(itemAttr.rarity == 3) return 30;
        if(itemAttr.rarity == 4) return 50;
        if(itemAttr.rarity == 5) return 70;
        return 0;
    }

    /// <summary>
    /// Percentage of a money price that may be paid in bind money. A ScoreLimitReader row overrides
    /// the rest for any item type. Otherwise only cloth or beauty items qualify: rarity 0/1 gives
    /// 100, 2 gives 80, 3 gives 50, 4 gives 20, and anything else 0.
    /// </summary>
    public static int GetMoneyGoodsRate(GoodsData kGoods)
    {
        if(kGoods == null || kGoods.item == null || !kGoods.isMoney) return 0;
        ScoreLimitReader.TInfo limit = Singleton<ScoreLimitReader>.instance.GetItem(kGoods.item.Id);
        if(limit != null)
            return limit.scoreRate;
        if (!kGoods.item.isCloth && !kGoods.item.isBeauty) return 0;
        ItemAttributeReader.TInfo  itemAttr = Singleton<ItemAttributeReader>.instance.GetItem(new ItemAttributeReader.TKey((int)kGoods.item.Id));
        if(itemAttr == null) return 0;
        if(itemAttr.rarity == 0 || itemAttr.rarity == 1) return 100;
        if(itemAttr.rarity == 2) return 80;
        if(itemAttr.rarity == 3) return 50;
        if(itemAttr.rarity == 4) return 20;
        return 0;
    }

    /// <summary>
    /// Splits one goods price into asset amounts. The bind share is rounded down by integer
    /// division and the rest is money: price 99 at rate 50 gives bind 49 and money 50. Game-coin
    /// goods return their gCoin price. A missing price for the quantity returns an empty map.
    /// </summary>
    public static Dictionary<AssetType, int> GetMoneyGoodsPrice(GoodsData kGoods, int iQuantity)
    {
        Dictionary<AssetType, int> ret = new Dictionary<AssetType, int>();
        if(kGoods == null) return ret;
        PriceVO priceVo = kGoods.getPriceByQuantity((uint)iQuantity);
        if (priceVo == null) return ret;
        if(kGoods.isMoney)
        {
            int rate = StoreProxy.GetMoneyGoodsRate(kGoods);
            int realPrice = priceVo.money;
            int bindPrice = realPrice * rate / 100;
            realPrice -= bindPrice;
            ret[AssetType.AssetMoney] = realPrice;
            ret[AssetType.AssetBindMoney] = bindPrice;
            return ret;
        }
        else if(kGoods.isGameCoin)
        {
            ret[AssetType.Asset_GCoin]  = priceVo.gCoin;
            return ret;
        }

        DebugerLog.LogError("未处理的货币类型！！");
        return ret;
    }


    /// <summary>
    /// A chip is named after the item it converts to plus the "clip" string. If that item is
    /// missing, the result is empty.
    /// </summary>
    public static string GetItemName(ItemData kItemData)
    {
        if (kItemData == null) return string.Empty;
        if (kItemData.isChip)
        {
            uint gotItemId = Singleton<ItemReader>.instance.GetChipToItem(kItemData.Id);
            var gotItemData = Singleton<ItemReader>.instance.GetItem(gotItemId);
            if (gotItemData != null)
            {
                return gotItemData.Name + " " + Singleton<StringTableReader>.instance.GetItem("clip");
            }
        }
		else
		{
            return kItemData.Name;
		}
        return string.Empty;
    }

    /// <summary>
    /// Plays a body and face try-on animation for a newly worn or removed item. If any worn avatar
    /// item has an entry in the try-on animation table, nothing plays. Table entries for the item
    /// itself take priority; otherwise the item's cloth part picks the clips, starting from
    /// TryClose with attempting.
    /// </summary>
    public static void PlayTryonAnimation(Player player, uint itemID)
    { 
        if(player == null) return;

        //读表
        foreach (uint itemId in player.GetAllObjectAvatar ())
        {
            if (Singleton<AvatarTryOnAnimationReader>.instance.HasItem (itemId))
            {
                return;
            }
        }

        var curItem = Singleton<ItemReader>.instance.GetItem(itemID);  if (curItem == null) return;
        uint part = curItem.GetItemClothPart();  if (part == ClothPartPolicy.NOTAPART) return;
        int body_animation = 0;
        int face_animation = 0;
        if (Singleton<AvatarTryOnAnimationReader>.instance.GetTryOnAnimation (itemID, ref body_animation, ref face_animation))
        {
        }
        else
        {
            body_animation = (int)LogicManager.ActionType.TryClose;
            face_animation = (int)LogicManager.FaceActionType.attempting;
            
            if (part == ClothPartPolicy.HAIR)
            {
                body_animation = (int)LogicManager.ActionType.TryHair;
                face_animation = (int)LogicManager.FaceActionType.attempting;
            }
            else if (part == ClothPartPolicy.JACKET || part == ClothPartPolicy.SUIT || part == ClothPartPolicy.GLOVE)
            {
            }
            else if (part == ClothPartPolicy.PANT)
            {
                body_animation = (int)LogicManager.ActionType.TryPant;
                face_animation = (int)LogicManager.FaceActionType.attempting;
            }
            else if (part == ClothPartPolicy.SHOES)
            {
                body_animation = (int)LogicManager.ActionType.TryShoes;
                face_animation = (int)LogicManager.FaceActionType.CheckOut;
            }
            else if (part == ClothPartPolicy.Beauty)
            {
                if (curItem.isLHand ) //先只做这2个面饰动作
                {
                    body_animation = (int)LogicManager.ActionType.TryLHand;
                    face_animation = (int)LogicManager.FaceActionType.payself;
                }
                else if (curItem.isRHand)
                {
                    body_animation = (int)LogicManager.ActionType.TryRHand;
                    face_animation = (int)LogicManager.FaceActionType.actived;
                }
            }
        }
            // A clip id of zero means no clip was chosen for that channel, so that channel is not
            // played.
            if (body_animation != 0)
            {
                player.PlayAnimation (body_animation, 2, true, 0f, PlayMode.StopSameLayer, 0.25f, false, 0.25f, 0.2f);
            }
            if (face_animation != 0)
            {
                player.PlayFaceAnimation (face_animation, 1, false, PlayMode.StopSameLayer, 0.25f, false, 0.25f, 0.2f);
            }
    }

    /// <summary>
    /// Maps each style axis to a bar fill of 0.5 + |value| / 300. Values 60 and -60 both give 0.7,
    /// and 150 gives 1.0. The sign is dropped, and ItemMainStyleDesc supplies the direction text.
    /// Returns null when there is no row or no styles.
    /// </summary>
    public static float[] ItemStyleBarValues(uint itemId)
    {
        ItemStyleReader.TInfo itemStyle = Singleton<ItemStyleReader>.instance.GetItem(new ItemStyleReader.TKey(itemId));
        if(itemStyle == null || itemStyle.styles.Count <= 0) return null;
        float[] ret = new float[itemStyle.styles.Count];
        for (int i = 0; i < itemStyle.styles.Count; ++i)
        {
            if (itemStyle.styles[i] > 0)//1为阳
                ret[i] = 0.5f + (itemStyle.styles[i]) / 300.0f;
            else
                ret[i] = 0.5f + ((-itemStyle.styles[i])) / 300.0f;
        }

        return ret;
    }

    /// <summary>
    /// Only the first three axes get text. A positive value picks the first word and zero or a
    /// negative value picks the second. Positions beyond the third stay null.
    /// </summary>
    public static string[] ItemMainStyleDesc(uint itemId)
    {
        ItemStyleReader.TInfo itemStyle = Singleton<ItemStyleReader>.instance.GetItem(new ItemStyleReader.TKey(itemId));
        if (itemStyle == null || itemStyle.styles.Count <= 0) return null;
        string[] ret = new string[itemStyle.styles.Count];
        for (int i = 0; i < itemStyle.styles.Count; ++i)
        {
            if (i == 0 )
                ret[i] = itemStyle.styles[i] > 0 ? Singleton<StringTableReader>.instance.GetItem("formal") : Singleton<StringTableReader>.instance.GetItem("relaxation");
            else if ( i == 1)
                ret[i] = itemStyle.styles[i] > 0 ? Singleton<StringTableReader>.instance.GetItem("mature") : Singleton<StringTableReader>.instance.GetItem("youth");
            else if (i == 2)
                ret[i] = itemStyle.styles[i] > 0 ? Singleton<StringTableReader>.instance.GetItem("ancients") : Singleton<StringTableReader>.instance.GetItem("fashion");
        }

        return ret;
    }

    /// <summary>
    /// 物品属性 含该等级玩家的精华回馈
    /// </summary>
    /// <returns></returns>
    public static int[] ItemAttributeValues(uint itemId, int iRank, int iLevel = 0)
    {
        ItemAttributeReader.TInfo itemAttr = Singleton<ItemAttributeReader>.instance.GetItem(new ItemAttributeReader.TKey((int)itemId));
        if(itemAttr == null) return null;

        ItemStrengthReader.TInfo itemStrength = Singleton<ItemStrengthReader>.instance.GetItem(new ItemStrengthReader.TKey(iLevel)); if(itemStrength == null) return null;
        int exPencent = 0;
        for (int i = 0; i < iLevel; ++i)
        {
            ItemStrengthReader.TInfo tempStrength = Singleton<ItemStrengthReader>.instance.GetItem(new ItemStrengthReader.TKey(i));
            // Summing stops at the first missing level row, so later levels add nothing.
            if(tempStrength == null) break;
            exPencent += tempStrength.man;
        }

        int manBase = itemAttr.man;
        int manEx = manBase + manBase * exPencent / 100;

        int[] ret = new int[] { manEx, 0, 0, 0, 0, 0 };
        // iRank must not be larger than the number of rows in attrs, because the loop indexes
        // attrs[i, …] directly.
        for (int i = 0; i < iRank; ++i)
        {
            ret[1] += itemAttr.attrs[i, 0];
            ret[2] += itemAttr.attrs[i, 1];
            ret[3] += itemAttr.attrs[i, 2];
            ret[4] += itemAttr.attrs[i, 3];
            ret[5] += itemAttr.attrs[i, 4];
        }

        return ret;
    }

    /// <summary>
    /// 比较当前穿戴的和目标 属性差异
    /// </summary>
    /// <returns></returns>
    public static int[] CompareAttributeDiffs(UInt64 insId1, UInt64 insId2)
    {
        var item1 = Singleton<ItemProxy>.instance.GetItemUnit(insId1);
        var item2 = Singleton<ItemProxy>.instance.GetItemUnit(insId2);

        if (item1 == null || item2 == null || item1.stItemAttr == null || item2.stItemAttr == null) return null;

        int[] d = new int[] { 
            item1.stItemAttr.nMan - item2.stItemAttr.nMan, 
            item1.stItemAttr.nInt - item2.stItemAttr.nInt, 
            item1.stItemAttr.nDex - item2.stItemAttr.nDex, 
            item1.stItemAttr.nPer - item2.stItemAttr.nPer, 
            item1.stItemAttr.nCha - item2.stItemAttr.nCha, 
            item1.stItemAttr.nFee - item2.stItemAttr.nFee };

        return d;
    }
    /// <summary>
    /// 比较当前穿戴的和目标 属性差异
    /// </summary>
    /// <returns></returns>
    public static int[] CompareAttributeDiffs(uint itemId1,UInt64 insId2)
    {
        var item2 = Singleton<ItemProxy>.instance.GetItemUnit(insId2);

        if (item2 == null ) return null;

        ItemAttributeReader.TInfo itemAttr = Singleton<ItemAttributeReader>.instance.GetItem(new ItemAttributeReader.TKey((int)itemId1));
        if(itemAttr == null) return null;
        int[] d0 = ItemAttributeValues(itemId1,itemAttr.rank,0);
        if (d0 == null) return null;

        int[] d = new int[] { 
            d0[0] - item2.stItemAttr.nMan, 
            d0[1] - item2.stItemAttr.nInt, 
            d0[2] - item2.stItemAttr.nDex,
            d0[3] - item2.stItemAttr.nPer,
            d0[4] - item2.stItemAttr.nCha,
            d0[5] - item2.stItemAttr.nFee};

        return d;
    }

    /// <summary>
    /// Every requested label must match; a null or empty list matches everything. Labels 1 to 6
    /// test the sign of one style axis, and zero fails both signs: labels {1, 4} pass for styles
    /// {20, -5, 0}. Any other label must appear in the row's labels list.
    /// </summary>
    public static bool ItemHasLabel(uint itemId, List<int> labels)
    {
        if (labels != null && labels.Count > 0)
        {
            ItemStyleReader.TInfo itemStyle = Singleton<ItemStyleReader>.instance.GetItem(new ItemStyleReader.TKey(itemId));

            // Rows with fewer than three style axes cannot answer the sign labels, so they fail
            // the whole match.
            if (itemStyle == null || itemStyle.styles.Count < 3) return false;
          
            for (int i = 0; i < labels.Count; ++i)
            {
                if (labels[i] >= 1 && labels[i] <= 6) //代表偏阳（休闲）.偏阴（正装）.男性化.女性化.童装.古装的1-6
                {
                    if (labels[i] == 1 && itemStyle.styles[0] <= 0) return false;
                    if (labels[i] == 2 && itemStyle.styles[0] >= 0) return false;
                    if (labels[i] == 3 && itemStyle.styles[1] <= 0) return false;
                    if (labels[i] == 4 && itemStyle.styles[1] >= 0) return false;
                    if (labels[i] == 5 && itemStyle.styles[2] <= 0) return false;
                    if (labels[i] == 6 && itemStyle.styles[2] >= 0) return false;
                }
                else
                {
                    int j = 0;
                    for (; j < itemStyle.labels.Count; ++j)
                    {
                        if (labels[i] == itemStyle.labels[j])
                            break; //继续寻找下一个label
                    }
                    if (j == itemStyle.labels.Count) return false;//not found
                }
            }
            
            return true;
        }
        return true;
    }
    
	// 加载默认衣服
    public static void PreLoadDefaultAvatars( uint eGender )
    {
        foreach (uint itemId in Singleton<DefaultAvatarReader>.instance.defaultAvatarIds)
        {
            ItemData dataClothes = Singleton<ItemReader>.instance.GetItem(itemId);
            if (dataClothes == null) continue;
            
            // 只预加载 自己的服装
            if ( SingletonMonoBehaviour<RoleManager>.instance.RoleGender != eGender ) continue;
            if (Singleton<ItemProxy>.instance.GetItemUnitByItemID((int)itemId) == null) continue; // 未拥有的服装不预加载

            SingletonMonoBehaviour<AvatarLoader>.instance.AddPendingLoad(itemId, true);
        }
    }

    /// <summary>
    /// Fills the static filter bar once per process; later instances return at the first check.
    /// List order is display order, and ShowFilterItem indexes it directly.
    /// </summary>
    private void InitFilter()
    {
        if (ms_Filters.Count != 0) return;

        ms_Filters.Add(StoreGroupType.EGroupGenderAll, new List<FilterInfo>());
        ms_Filters[StoreGroupType.EGroupGenderAll].Add(new FilterInfo(ItemFilterType.All, "all", Singleton<StringTableReader>.instance.GetItem("All")));
        ms_Filters[StoreGroupType.EGroupGenderAll].Add(new FilterInfo(ItemFilterType.Cloth, "cloth", Singleton<StringTableReader>.instance.GetItem("Clothing")));
        ms_Filters[StoreGroupType.EGroupGenderAll].Add(new FilterInfo(ItemFilterType.Beauty, "beauty", Singleton<StringTableReader>.instance.GetItem("Ornament")));
        ms_Filters[StoreGroupType.EGroupGenderAll].Add(new FilterInfo(ItemFilterType.Item2, "item", Singleton<StringTableReader>.instance.GetItem("Item")));

        ms_Filters.Add(StoreGroupType.EGroupCloth, new List<FilterInfo>());
        ms_Filters[StoreGroupType.EGroupCloth].Add(new FilterInfo(ItemFilterType.All, "all", Singleton<StringTableReader>.instance.GetItem("All")));
        ms_Filters[StoreGroupType.EGroupCloth].Add(new FilterInfo(ItemFilterType.Hair, "hair", Singleton<StringTableReader>.instance.GetItem("Hair")));
        ms_Filters[StoreGroupType.EGroupCloth].Add(new FilterInfo(ItemFilterType.Jacket, "jacket", Singleton<StringTableReader>.instance.GetItem("Jacket")));
        ms_Filters[StoreGroupType.EGroupCloth].Add(new FilterInfo(ItemFilterType.Pants, "pants", Singleton<StringTableReader>.instance.GetItem("Pants")));
        ms_Filters[StoreGroupType.EGroupCloth].Add(new FilterInfo(ItemFilterType.Shoe, "shoe", Singleton<StringTableReader>.instance.GetItem("Shoe")));
        ms_Filters[StoreGroupType.EGroupCloth].Add(new FilterInfo(ItemFilterType.Suit, "suit", Singleton<StringTableReader>.instance.GetItem("Suit")));

        ms_Filters.Add(StoreGroupType.EGroupBeauty, new List<FilterInfo>());
        ms_Filters[StoreGroupType.EGroupBeauty].Add(new FilterInfo(ItemFilterType.All, "all", Singleton<StringTableReader>.instance.GetItem("All")));
        ms_Filters[StoreGroupType.EGroupBeauty].Add(new FilterInfo(ItemFilterType.Head, "face_beauty", Singleton<StringTableReader>.instance.GetItem("Facing")));
        ms_Filters[StoreGroupType.EGroupBeauty].Add(new FilterInfo(ItemFilterType.Body, "body", Singleton<StringTableReader>.instance.GetItem("Body")));
        ms_Filters[StoreGroupType.EGroupBeauty].Add(new FilterInfo(ItemFilterType.Handy, "handy", Singleton<StringTableReader>.instance.GetItem("Handy")));
        ms_Filters[StoreGroupType.EGroupBeauty].Add(new FilterInfo(ItemFilterType.Sprite, "sprite", Singleton<StringTableReader>.instance.GetItem("Sprite")));
        ms_Filters[StoreGroupType.EGroupBeauty].Add(new FilterInfo(ItemFilterType.Wing, "wing", Singleton<StringTableReader>.instance.GetItem("Wing")));

        ms_Filters.Add(StoreGroupType.EGroupItem, new List<FilterInfo>());
        ms_Filters[StoreGroupType.EGroupItem].Add(new FilterInfo(ItemFilterType.All, "all", Singleton<StringTableReader>.instance.GetItem("All")));
        ms_Filters[StoreGroupType.EGroupItem].Add(new FilterInfo(ItemFilterType.Item2, "item", Singleton<StringTableReader>.instance.GetItem("Item")));
        ms_Filters[StoreGroupType.EGroupItem].Add(new FilterInfo(ItemFilterType.Treasure, "treasure", Singleton<StringTableReader>.instance.GetItem("Treasure")));
        ms_Filters[StoreGroupType.EGroupItem].Add(new FilterInfo(ItemFilterType.Gift, "gift", Singleton<StringTableReader>.instance.GetItem("Send_Gift")));

        ms_Filters.Add(StoreGroupType.EGroupBlackStore, new List<FilterInfo>());
        ms_Filters[StoreGroupType.EGroupBlackStore].Add(new FilterInfo(ItemFilterType.All, "all", Singleton<StringTableReader>.instance.GetItem("All")));
        ms_Filters[StoreGroupType.EGroupBlackStore].Add(new FilterInfo(ItemFilterType.Cloth, "cloth", Singleton<StringTableReader>.instance.GetItem("Clothing")));
        ms_Filters[StoreGroupType.EGroupBlackStore].Add(new FilterInfo(ItemFilterType.Beauty, "beauty", Singleton<StringTableReader>.instance.GetItem("Ornament")));
        ms_Filters[StoreGroupType.EGroupBlackStore].Add(new FilterInfo(ItemFilterType.Item, "item", Singleton<StringTableReader>.instance.GetItem("Item")));

        ms_Filters.Add(StoreGroupType.EGroupClothing, new List<FilterInfo>());
        ms_Filters[StoreGroupType.EGroupClothing].Add(new FilterInfo(ItemFilterType.All, "all", Singleton<StringTableReader>.instance.GetItem("All")));
        ms_Filters[StoreGroupType.EGroupClothing].Add(new FilterInfo(ItemFilterType.Cloth, "cloth", Singleton<StringTableReader>.instance.GetItem("Clothing")));
	}

    /// <summary>
    /// Uses += on static panel events, so calling this twice would run each handler twice.
    /// AskForPanel actions use plain assignment and replace whatever was set before. The server
    /// message handlers are registered here as well.
    /// </summary>
    public void RegisterEvent()
    {
        BuyBagPanel.Action_BagChanged += BuyBagSelectedChanged;
        BuyBagPanel.Action_Buy += BuyBagBuy;

        StorePanel.Action_ClickedGoods += ClickedGoods;
        StorePanel.Action_TypeChanged += GroupTypeChanged;
        StorePanel.Action_Exit += TryExitStorePanel;
        StorePanel.Action_Destroy += DestroyStorePanel;
        StorePanel.Action_SwitchGender += SwitchGender;
        StorePanel.Action_Cart += AddCart;
        StorePanel.Action_Buy += BuyGoods;
        StorePanel.Action_GotoPay += GotoPay;
        StorePanel.Action_GotoCart += GotoCart;
        StorePanel.Action_GotoSetting += GotoSetting;
        StorePanel.Action_AvatarSort += ShowAvatarSort;
        StorePanel.Action_StoreType += StoreType;
        StorePanel.Action_Restore += DoRestore;
        StorePanel.Action_Search += DoSearch;
        StorePanel.Action_PriceSort += DoPriceSort;
        StorePanel.Action_ShowGoodsItem += StoreShowGoodsItem;
        StorePanel.Action_AnimationTest += AnimationTest;
        StorePanel.Action_Filter += DoAvatarFilter;
        StorePanel.Action_AvatarExpOver += AvatarExpOver;

        GoodsItem.Action_HintDownLoad += HintDownLoad;

        AskForPanel.Action_DetailInfo = AskForDetailInfo;
        AskForPanel.Action_Reject = AskForReject;
        AskForPanel.Action_Pay = AskForPay;
        AskForPanel.Action_Ingore = AskForIngore;

        NetworkManager.instance.Register(Convert.ToUInt16(MSGID_PLAYERDBSERVER.MSGID_PLAYERDBSERVER_UPDATEFAVOUR_RESP), Resp_UpdateFavour);
        NetworkManager.instance.Register(Convert.ToUInt16(MSGID_PLAYERDBSERVER.MSGID_PLAYERDBSERVER_EXPERINFO_NOTI), Noti_ExperInfo);
        NetworkManager.instance.Register(Convert.ToUInt16(MSGID_PLAYERDBSERVER.MSGID_PLAYERDBSERVER_ASKFOR_NOTI), Noti_AskFor);
        NetworkManager.instance.Register(Convert.ToUInt16(MSGID_PLAYERDBSERVER.MSGID_PLAYERDBSERVER_ANSWERASKFOR_NOTI), Noti_AnswerAskFor);

        // After any package finishes loading, cached local flags that were false are reset to
        // null, so HasLocalItem asks PreLoadManager again. Flags that are already true are kept.
        WeakAction.Add<int>(SingletonMonoBehaviour<PreLoadManager>.instance.PackageLoadCompleteAction, (int packageid) => 
        {
            foreach (var one in Singleton<ItemReader>.instance.datas)
            {
                if (one.Value.hasLocal != true)
                {
                    one.Value.hasLocal = null;
                }
            }
        });
    }

    /// <summary>
    /// Debug helper that plays the next of three effect ids for the preview's gender, going back to
    /// the first after the last.
    /// </summary>
    public void AnimationTest()
    {
        if (m_CurPlayer == null) return;

        int iAnimation = 0;
        if (m_CurPlayer.mGender == GenderPolicy.MALE)
        {
            int[] testAnimations = new int[] { 6, 7, 10 };

            if (testBoyIndex >= testAnimations.Length)
            {
                testBoyIndex = 0;
            }

            iAnimation = testAnimations[testBoyIndex];

            DebugerLog.Log("testBoyAnimaiton: testBoyIndex = " + testBoyIndex + ", nAnimationID: " + iAnimation);

            testBoyIndex ++;
        }
        else
        {
            int[] testAnimations = new int[] { 8, 9, 11 };

            if (testGirlIndex >= testAnimations.Length)
            {
                testGirlIndex = 0;
            }

            iAnimation = testAnimations[testGirlIndex];

            DebugerLog.Log("testBoyAnimaiton: testBoyIndex = " + testGirlIndex + ", nAnimationID: " + iAnimation);

            testGirlIndex ++;
        }
        SingletonMonoBehaviour<EffectManager>.instance.PlayEffectWithoutIndex(	iAnimation , m_CurPlayer.gameObject, null);
    }
    /// <summary>
    /// Caches the local-file check on the item as a three-state flag. The first call asks
    /// PreLoadManager and stores the result. A null item returns false.
    /// </summary>
    public static bool? HasLocalItem(ItemData item)
    {
        if (item == null) return false;
        if (item.hasLocal == null)
        {
            item.hasLocal = SingletonMonoBehaviour<PreLoadManager>.instance.CheckItemFileInLocal(item.Id, false);
        }

        return item.hasLocal;
    }

	/// <summary>
	/// item some filter sort
	/// </summary>
	private int Sort_Goods(uint a, uint b)
	{
        // The local-first rule below compares nullable flags with this value. Only an item whose
        // flag is exactly true counts as local.
        Boolean comeFirst = true;
        GoodsData goodsTableA = Singleton<GoodsReader>.instance.GetItem(a);
        GoodsData goodsTableB = Singleton<GoodsReader>.instance.GetItem(b);

        // A missing goods row or item makes the comparison return -1, placing the first argument
        // first.
        if (goodsTableA == null || goodsTableB == null) return -1;
        if (goodsTableA.item == null || goodsTableB.item == null) return -1;

        // Applies only while the full package is missing. Goods whose files are local come first:
        // a local A against a B flagged false or null returns -1, and a null A against a false B
        // returns 1.
        if (!SingletonMonoBehaviour<PreLoadManager>.instance.HasPackage(MultiExternalPackage.Total))
        {
            var a_hasLocal = HasLocalItem(goodsTableA.item);
            var b_hasLocal = HasLocalItem(goodsTableB.item);
            if (a_hasLocal != b_hasLocal)
            {
                return a_hasLocal == comeFirst ? -1 : 1;
            }
        }

        // Attribute ordering, when an attribute is selected. Each item's attributes are summed up
        // to its own table rank, which defaults to 1 when no row exists.
        if ((int)m_SelectAttribute != 0)//技能属性 物理 / 施法
        {
            int rank1 = 1;
            var itemAttr1 = Singleton<ItemAttributeReader>.instance.GetItem(new ItemAttributeReader.TKey((int)a));
            if (itemAttr1 != null)
                rank1 = itemAttr1.rank;
            int rank2 = 1;
            var itemAttr2 = Singleton<ItemAttributeReader>.instance.GetItem(new ItemAttributeReader.TKey((int)b));
            if (itemAttr2 != null)
                rank2 = itemAttr2.rank;

            // ItemAttributeValues returns null when the table row is missing; such goods sort as
            // having six zero attributes.
            int[] one = ItemAttributeValues(a, rank1, 0) ?? new int[6];
            int[] other = ItemAttributeValues(b, rank2, 0) ?? new int[6];
            if (one.Length != 6 || other.Length != 6)
                return 0;

            // The selected attribute minus one picks the array entry, and the higher value comes
            // first.
            int attrIndex = (int)m_SelectAttribute - 1;
            if (one[attrIndex] != other[attrIndex])
            {
                return one[attrIndex] > other[attrIndex] ? -1 : 1;
            }
        }

		// Price ordering compares money first and looks at game coin only when the money prices
		// are equal. Down puts the higher price first and Up the lower. Equal prices fall through
		// to the rules below.
		if ((int)m_ePriceSort != 0)
		{
			//开启价格排序
			if (goodsTableA.defaultPrice.money != goodsTableB.defaultPrice.money)
			{
				if (m_ePriceSort == PriceSort.Down)
				{
					return goodsTableA.defaultPrice.money > goodsTableB.defaultPrice.money ? -1 : 1;
				}
				else if (m_ePriceSort == PriceSort.Up)
				{
					return goodsTableA.defaultPrice.money < goodsTableB.defaultPrice.money ? -1 : 1;
				}
			}
            else if (goodsTableA.defaultPrice.gCoin != goodsTableB.defaultPrice.gCoin)
            {
                if (m_ePriceSort == PriceSort.Down)
                {
                    return goodsTableA.defaultPrice.gCoin > goodsTableB.defaultPrice.gCoin ? -1 : 1;
                }
                else if (m_ePriceSort == PriceSort.Up)
                {
                    return goodsTableA.defaultPrice.gCoin < goodsTableB.defaultPrice.gCoin ? -1 : 1;
                }
            }
		}

        //先按上架（刷新）时间sort
        if (goodsTableA.OnSaleTime != goodsTableB.OnSaleTime)
        {
            return goodsTableA.OnSaleTime > goodsTableB.OnSaleTime ? -1 : 1;
        }

        //服装优先级最高
        if (goodsTableA.item.isCloth != goodsTableB.item.isCloth)
            return goodsTableA.item.isCloth ? -1 : 1;

        //装饰优先级比服装的低 比道具高 
        if (goodsTableA.item.isBeauty != goodsTableB.item.isBeauty)
            return goodsTableA.item.isBeauty ? -1 : 1;

        if (goodsTableA.item.isProps != goodsTableB.item.isProps)
            return goodsTableA.item.isProps ? -1 : 1;

        if (goodsTableA.Sort != goodsTableB.Sort)
        {
            return goodsTableA.Sort > goodsTableB.Sort ? -1 : 1;
        }

        if (goodsTableA.item.SuitID != goodsTableB.item.SuitID)
        {
            return goodsTableA.item.SuitID > goodsTableB.item.SuitID ? -1 : 1;
        }

        if (goodsTableA.item.isHair != goodsTableB.item.isHair)
            return goodsTableA.item.isHair ? -1 : 1;

        if (goodsTableA.item.isSuit != goodsTableB.item.isSuit)
            return goodsTableA.item.isSuit ? -1 : 1;

        if (goodsTableA.item.isJacket != goodsTableB.item.isJacket)
            return goodsTableA.item.isJacket ? -1 : 1;

        if (goodsTableA.item.isPant != goodsTableB.item.isPant)
            return goodsTableA.item.isPant ? -1 : 1;

        if (goodsTableA.item.isShoes != goodsTableB.item.isShoes)
            return goodsTableA.item.isShoes ? -1 : 1;

        return 0;
	}

    /// <summary>
    /// Opens the bag panel, greys the slots already bought and preselects the first unbought slot,
    /// or slot 0 when all are bought. The order matters: the index must be set before
    /// BuyBagSelectedChanged reads it.
    /// </summary>
    public void BuyBagSlot()
    {
        SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.BuyBagPanel, (GameObject go) =>
        {
            BuyBagPanel bagPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<BuyBagPanel>(UIPath.BuyBagPanel);
            if (bagPanel == null) return;
            m_iSelectBagItemIndex = -1;
            for (int i = 0; i < m_BuyedBag.Length; ++i)
            {
                bagPanel.SetBagGray(i, m_BuyedBag[i]);
                if (m_iSelectBagItemIndex == -1 && !m_BuyedBag[i])
                {
                    m_iSelectBagItemIndex = i;
                }
            }
            if (m_iSelectBagItemIndex == -1) m_iSelectBagItemIndex = 0;
            bagPanel.SelectBag(m_iSelectBagItemIndex);
            BuyBagSelectedChanged(m_iSelectBagItemIndex);
            for (int i = 0; i < m_BagItemId.Length; ++i)
            {
                bagPanel.SetBagItem(i, (uint)m_BagItemId[i]);
            }
        });
    }

    /// <summary>
    /// Fills the detail area for the selected bag: description, price and currency sprite, rarity
    /// sprite and icon. The buy button is greyed when that slot is already bought.
    /// </summary>
    private void BuyBagSelectedChanged(int iSelectBagItemIndex)
    {
        if (m_iSelectBagItemIndex < 0 || m_iSelectBagItemIndex >= m_BagItemId.Length) return;
        if (m_iSelectBagItemIndex < 0 || m_iSelectBagItemIndex >= m_BuyedBag.Length) return;

        m_iSelectBagItemIndex = iSelectBagItemIndex;

        BuyBagPanel bagPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<BuyBagPanel>(UIPath.BuyBagPanel);
        if (bagPanel == null) return;

        GoodsData goodsTable = Singleton<GoodsReader>.instance.GetItem((uint)m_BagItemId[m_iSelectBagItemIndex]);
        if (goodsTable == null || goodsTable.item == null)
        {
            return;
        }
        string avatarIconSpriteName = StoreProxy.GetItemRaritySprite(goodsTable.ID);

        string iconPath = StoreProxy.GetItemIconPath(goodsTable.item);
        int priceNum = goodsTable.getDefaultPriceNum();
        string priceSpriteName = StoreProxy.GetGoodsMoneySprite(goodsTable);
        bool isGray = m_BuyedBag[m_iSelectBagItemIndex];

        bagPanel.SetItem(goodsTable.item.Desc, priceSpriteName, priceNum.ToString(), avatarIconSpriteName, iconPath);
        bagPanel.SetBuyGray(isGray);
    }

    /// <summary>
    /// Buys one unit of the selected bag with instance id 0. The callback runs through
    /// m_BuyCallback only after the server confirms, then closes the panel and marks the slot that
    /// is selected at that moment.
    /// </summary>
    private void BuyBagBuy()
    {
        if(m_iSelectBagItemIndex < 0 || m_iSelectBagItemIndex >= m_BagItemId.Length) return;
        Req_BuySingle(0, (uint)m_BagItemId[m_iSelectBagItemIndex], 1, () =>
        {

            SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.BuyBagPanel);
            m_BuyedBag[m_iSelectBagItemIndex] = true;
        });
    }

    /// <summary>
    /// Applies a filter picked in the sort panel. The label is refreshed before GroupTypeChanged
    /// rebuilds the list, and the sort panel is closed last.
    /// </summary>
    private void DoAvatarSort(int i)
    {
        m_eFilterType = (ItemFilterType)i;

        // 刷新商店界面的 筛选当前状态
        UpdateStoreAvatarSort();

        // 刷新商店筛选
        GroupTypeChanged(m_eSelectGroup);

        SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.AvatarSortPanel);
    }

    /// <summary>
    /// Decides whether an item passes a filter. Group filters overlap single ones: Item2 takes
    /// anything that is not cloth, beauty or box, while Item takes props that are not boxes. Body
    /// includes ground items. Clip takes chips and the four universal clip ids. Unknown values,
    /// including CardType, return false.
    /// </summary>
    public static bool AvatarTypeFilter(ItemFilterType eSortType, ItemData item)
    {
        switch (eSortType)
        {
            case ItemFilterType.All: return true;
            case ItemFilterType.Hair: return item.isHair;
            case ItemFilterType.Jacket: return item.isJacket;
            case ItemFilterType.Pants: return item.isPant;
            case ItemFilterType.Shoe: return item.isShoes;
            case ItemFilterType.Suit: return item.isSuit;

            case ItemFilterType.Head: return item.isTop || item.isFace || item.isFaceExp || item.isGlass || item.isMouth || item.isEar || item.isFaceMask;
            case ItemFilterType.Body: return item.isBody || item.isBack || item.isTail || item.isGround;
            case ItemFilterType.Sprite: return item.isLShoulder || item.isRShoulder;
            case ItemFilterType.Handy: return item.isLHand || item.isRHand || item.isGlove || item.isRing;
            case ItemFilterType.Wing: return item.isWing;

            case ItemFilterType.Item: return item.isProps && !item.isBox;
            case ItemFilterType.Gift: return item.isGift == true;
            case ItemFilterType.Treasure: return item.isBox;
            case ItemFilterType.Item2: return !item.isCloth && !item.isBeauty && !item.isBox;
            case ItemFilterType.Cloth: return item.isCloth;
            case ItemFilterType.Beauty: return item.isBeauty;
            case ItemFilterType.Material: return item.isMaterial;

            case ItemFilterType.Clip: return (item.isChip || IsUniversalClip(item.Id));

            default: return false;
        }
    }

    /// <summary>
    /// Wearables get their part name. Non-wearables are tried as material, chip, action card and
    /// box in that order. Anything unmatched, including wearables with no listed part, gets
    /// "Other".
    /// </summary>
    public static string GetItemTypeString(ItemData item)
	{
        if (item == null) return string.Empty;

        if ((item.isCloth || item.isBeauty))
        {
            if (item.isHair) return Singleton<StringTableReader>.instance.GetItem("Hair");
            else if (item.isJacket) return Singleton<StringTableReader>.instance.GetItem("Jacket");
            else if (item.isPant) return Singleton<StringTableReader>.instance.GetItem("Pants");
            else if (item.isShoes) return Singleton<StringTableReader>.instance.GetItem("Shoe");
            else if (item.isSuit) return Singleton<StringTableReader>.instance.GetItem("Suit");
            else if (item.isTop || item.isFace || item.isFaceExp || item.isGlass || item.isMouth || item.isEar || item.isFaceMask) return Singleton<StringTableReader>.instance.GetItem("Head");
            else if (item.isBody || item.isBack || item.isTail) return Singleton<StringTableReader>.instance.GetItem("Body");
            else if (item.isLShoulder || item.isRShoulder) return Singleton<StringTableReader>.instance.GetItem("Sprite");
            else if (item.isLHand || item.isRHand || item.isGlove || item.isRing) return Singleton<StringTableReader>.instance.GetItem("Handy");
            else if (item.isWing) return Singleton<StringTableReader>.instance.GetItem("Wing");
        }
        else
        {
            if (item.isMaterial) return Singleton<StringTableReader>.instance.GetItem("material");
            else if(item.isChip) return Singleton<StringTableReader>.instance.GetItem("Clothing") + Singleton<StringTableReader>.instance.GetItem("clip");
            else if(item.isActionCard) return Singleton<StringTableReader>.instance.GetItem("actioncard");
            else if (item.isBox) return Singleton<StringTableReader>.instance.GetItem("Treasure");
        }

        return Singleton<StringTableReader>.instance.GetItem("Other");
	}

    /// <summary>
    /// Sprite names are filled once. Types with no entry here, such as Gift, Item2, Cloth or
    /// Beauty, return an empty string.
    /// </summary>
    public static string GetAvatarSpriteName(ItemFilterType eSort)
    {
        if (ms_AvatarTypeToSpriteName.Count == 0)
        {
            ms_AvatarTypeToSpriteName.Add(ItemFilterType.All, "all (1)");
            ms_AvatarTypeToSpriteName.Add(ItemFilterType.Hair, "hair (1)");
            ms_AvatarTypeToSpriteName.Add(ItemFilterType.Jacket, "jacket (1)");
            ms_AvatarTypeToSpriteName.Add(ItemFilterType.Pants, "pants (1)");
            ms_AvatarTypeToSpriteName.Add(ItemFilterType.Shoe, "shoe (1)");
            ms_AvatarTypeToSpriteName.Add(ItemFilterType.Suit, "suit (1)");
            ms_AvatarTypeToSpriteName.Add(ItemFilterType.Head, "face_beauty (1)");
            ms_AvatarTypeToSpriteName.Add(ItemFilterType.Body, "body (1)");
            ms_AvatarTypeToSpriteName.Add(ItemFilterType.Sprite, "sprite (1)");
            ms_AvatarTypeToSpriteName.Add(ItemFilterType.Handy, "handy (1)");
            ms_AvatarTypeToSpriteName.Add(ItemFilterType.Wing, "wing (1)");
            ms_AvatarTypeToSpriteName.Add(ItemFilterType.Item, "item (1)");
            ms_AvatarTypeToSpriteName.Add(ItemFilterType.Treasure, "treasure (1)");
        }
        if (ms_AvatarTypeToSpriteName.ContainsKey(eSort))
            return ms_AvatarTypeToSpriteName[eSort];
        else
            return string.Empty;
    }

    /// <summary>
    /// Returns string-table keys rather than display text. UpdateStoreAvatarSort passes them
    /// through StringTableReader.
    /// </summary>
    public static string GetAvatarString(ItemFilterType eSort)
    {
        if (ms_AvatarStringTexts.Count == 0)
        {
            ms_AvatarStringTexts.Add(ItemFilterType.All, "All");
            ms_AvatarStringTexts.Add(ItemFilterType.Hair, "Hair");
            ms_AvatarStringTexts.Add(ItemFilterType.Jacket, "Jacket");
            ms_AvatarStringTexts.Add(ItemFilterType.Pants, "Pants");
            ms_AvatarStringTexts.Add(ItemFilterType.Shoe, "Shoe");
            ms_AvatarStringTexts.Add(ItemFilterType.Suit, "Suit");
            ms_AvatarStringTexts.Add(ItemFilterType.Head, "Head");
            ms_AvatarStringTexts.Add(ItemFilterType.Body, "Body");
            ms_AvatarStringTexts.Add(ItemFilterType.Sprite, "Sprite");
            ms_AvatarStringTexts.Add(ItemFilterType.Handy, "Handy");
            ms_AvatarStringTexts.Add(ItemFilterType.Wing, "Wing");
            ms_AvatarStringTexts.Add(ItemFilterType.Item, "Item");
            ms_AvatarStringTexts.Add(ItemFilterType.Treasure, "Treasure");
        }
        if (ms_AvatarStringTexts.ContainsKey(eSort))
            return ms_AvatarStringTexts[eSort];
        else
            return string.Empty;
    }

    /// <summary>
    /// Maps a mall type to a name key. Unknown types fall back to "Normal".
    /// </summary>
    public static string GetStoreMallString(MallType eType)
    {
        switch (eType)
        {
            case SDO.MallType.MALLNORMAL:
                return "Normal";
            case SDO.MallType.MALLWELFARE:
                return "Welfare";
            case SDO.MallType.MALLPREST:
                return "Prest";
            case SDO.MallType.MALLBLACK:
                return "BlackStore";
            case SDO.MallType.MALLGUILD:
                return "Guild";
            case SDO.MallType.MALLAVATAR:
                return "AvatarCloth";
            default:
                return "Normal";
        }
    }

    /// <summary>
    /// Maps a mall type to a sprite name. Unknown types fall back to "normal_store".
    /// </summary>
    public static string GetStoreMallSprite(MallType eType)
    {
        switch (eType)
        {
            case SDO.MallType.MALLNORMAL:
                return "normal_store";
            case SDO.MallType.MALLWELFARE:
                return "welfare_store";
            case SDO.MallType.MALLPREST:
                return "prest_store";
            case SDO.MallType.MALLBLACK:
                return "black_store";
            case SDO.MallType.MALLGUILD:
                return "guild_store";
            case SDO.MallType.MALLAVATAR:
                return "avatar_store";
            default:
                return "normal_store";
        }
    }

    /// <summary>
    /// Advances the sort mode through its first three values, rebuilds and re-sorts the visible
    /// list with repositioning, then updates the button label and arrow.
    /// </summary>
    private void DoPriceSort()
    {
        m_ePriceSort = (PriceSort)(((int)m_ePriceSort + 1) % 3);
        T_UpdateList<StorePanel>(UIPath.StorePanel, true);

        UpdatePriceSort();
    }

    /// <summary>
    /// Down and Up share the price label and differ only in the arrow's rotation, 180 or 0.
    /// </summary>
    private void UpdatePriceSort()
    {
        if (m_storePanel == null) return;
        switch (m_ePriceSort)
        {
            case PriceSort.Default:
                m_storePanel.SetPriceSort(Singleton<StringTableReader>.instance.GetItem("default_sort"), false, 0);
                break;
            case PriceSort.Down:
                m_storePanel.SetPriceSort(Singleton<StringTableReader>.instance.GetItem("price"), true, 180);
                break;
            case PriceSort.Up:
                m_storePanel.SetPriceSort(Singleton<StringTableReader>.instance.GetItem("price"), true, 0);
                break;
        }
    }

    public void UpdateStoreAvatarSort()
    {
        if (m_storePanel == null) return;
        string spriteName = GetAvatarSpriteName(m_eFilterType);
        string label = Singleton<StringTableReader>.instance.GetItem(GetAvatarString(m_eFilterType));
        m_storePanel.SetAvatarSort(spriteName, label);
    }

    /// <summary>
    /// Opens the sort panel and enables type values 0 to 12. DoAvatarSort is assigned again on
    /// every open, so it replaces any earlier handler.
    /// </summary>
    void ShowAvatarSort()
    {
        SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.AvatarSortPanel, (GameObject go) =>
        {
            AvatarSortPanel sortPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<AvatarSortPanel>(UIPath.AvatarSortPanel);
            AvatarSortPanel.Action_SortChanged = DoAvatarSort;

            for (int i = 0; i < 13; ++i)
            {
                sortPanel.SetSortTypeActive((ItemFilterType)i, true);
            }
            sortPanel.ReSize();
        });
    }

    private void StoreType()
    {
        Singleton<StoreLobbyProxy>.instance.ShowStoreLobbyPanel();
    }

    /// <summary>
    /// Strips decorations and resets the preview to the role's saved avatars when showing the
    /// role's own gender, or to the player's defaults otherwise. It then unmarks and removes every
    /// try-on entry that has an item row; ids without one stay in m_TryGoods.
    /// </summary>
    void DoRestore ()
    {
        if (m_CurPlayer == null ) return;
		m_CurPlayer.TakeOffAllDecoration();

        var playerData = SingletonMonoBehaviour<RoleManager>.instance.myPlayerData;
        if (m_eGender == playerData.publicInfo.Gender)
        {
            m_CurPlayer.ResetAllAvatars(playerData.publicInfo.avatarList);
        }
        else
        {
            m_CurPlayer.ResetAllAvatars(m_CurPlayer.defaultAvatars);
        }

		// Keys are collected first and removed afterwards, because removing from a Dictionary
		// during foreach makes the enumerator throw.
		List<uint> removeList = new List<uint> ();
		foreach (var kv in m_TryGoods[m_eGender])
		{
            var itemData = Singleton<ItemReader>.instance.GetItem(kv.Key);
            if (itemData == null) continue;

			if (m_storePanel != null)
			{
				m_storePanel.SetTryOnGoods (kv.Value.iIndex, false);
			}
			removeList.Add(kv.Key);
		}
		foreach (var key in removeList) 
		{
			m_TryGoods[m_eGender].Remove (key);
		}
		UpdateTryCount ();
    }

    /// <summary>
    /// Searches goods by substring of the display name. An empty query restores the full list,
    /// shows a hint and returns true. No match shows a message and returns false without changing
    /// the list. Matches are shown through T_UpdateSearchList.
    /// </summary>
    public bool T_SearhCallback<T>(string value, string panel) where T : ItemListPanel
    {
        if (value == string.Empty)
        {
            T_UpdateList<T>(panel, true, null);
            Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("input_right_content"));
            return true;
        }
        DebugerLog.Log("Searh : " + value);

        List<uint> resultList = new List<uint>();

        foreach (var kv in Singleton<GoodsReader>.instance.datas)
        {
            if (kv.Value.item == null) continue; //没配置道具

            uint applyGender = kv.Value.item.Gender;
            // Keeps only items whose gender mask shares a bit with the current gender, so an item
            // marked for both genders appears for either.
            if ((m_eGender & applyGender) == 0) continue; //过滤非本性别

            // 去掉不可购买的东西
			if (kv.Value.isNoShowBuy) continue;
            
            // Before the experience mall is unlocked, only cloth goods that pass CanBuy can be
            // found.
            if (!Singleton<MissionProxy>.instance.GotExperienceMall())
            {
                if (!kv.Value.item.isCloth) continue;
                if (!kv.Value.CanBuy()) continue;
            }

            string itemName = GetItemName(kv.Value.item);
            if (itemName.IndexOf(value) != -1)
            {
                resultList.Add(kv.Value.ID);
            }
        }
        if (resultList.Count == 0)
        {
            Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("not_search"));
            return false;
        }
        T_UpdateSearchList<T>(resultList, panel,true);
		return true;
    }

    /// <summary>
    /// Shows a given result list instead of the table list, in Sort_Goods order.
    /// </summary>
    public void T_UpdateSearchList<T>(List<uint> searchResults, string panel, bool bRePos) where T : ItemListPanel
    {
        T comp = SingletonBehaviour<UIManager>.instance.GetPanelComp<T>(panel);
        if (comp == null || !Utility.IsVisible(comp.gameObject)) return;
        
        m_Select.iIndex = -1;
        m_ShowingList.Clear();
        searchResults.Sort(Sort_Goods);

        // The index only advances for goods that are actually kept, so it stays equal to the
        // position in m_ShowingList.
        int index = 0;
        for (int i = 0; i < searchResults.Count; i++ )
        {
            GoodsData goodsTable = Singleton<GoodsReader>.instance.GetItem(searchResults[i]);
            if (goodsTable == null || goodsTable.item == null) continue;

            bool bSelect = m_TryGoods[m_eGender].ContainsKey(goodsTable.item.Id);

            if (bSelect)
                m_TryGoods[m_eGender][goodsTable.item.Id].iIndex = index;

            m_ShowingList.Add(searchResults[i]);
            index++;
        }

        comp.ResetGoods(m_ShowingList.Count, bRePos);
    }

    /// <summary>
    /// Works as a toggle. An active attribute filter is cleared first; otherwise active labels are
    /// cleared; only when neither is active does the filter and search UI open with this proxy's
    /// callbacks.
    /// </summary>
    private void DoSearch()
    {
        if ((int)m_SelectAttribute != 0)
        {
            m_SelectAttribute = AvatarAttribute.Attribute_null;
            Singleton<AvatarStyleProxy>.instance.m_SelectAttribute = m_SelectAttribute;

            RefreshAvatarAttribute(m_SelectAttribute);
        }
        else if (m_SelectedLabels.Count > 0)
        {
            m_SelectedLabels.Clear();
            Singleton<AvatarStyleProxy>.instance.selectLabels = m_SelectedLabels;

            RefreshAvatarFilter(m_SelectedLabels);
        }
        else
        {
            Singleton<AvatarStyleProxy>.instance.DoShowLabelFilter(RefreshAvatarAttribute, RefreshAvatarFilter, T_SearhCallback<StorePanel>, UIPath.StorePanel, FilterPage.Search);
        }
    }

    /// <summary>
    /// Selecting an attribute clears labels, because the two filters exclude each other. The list
    /// is rebuilt, and the button switches between "cancel_screen" and "screening". Requires
    /// m_storePanel to be set.
    /// </summary>
    private void RefreshAvatarAttribute(AvatarAttribute attribute)
    {
        m_SelectAttribute = attribute;
        
        m_SelectedLabels.Clear();
        Singleton<AvatarStyleProxy>.instance.selectLabels = m_SelectedLabels;
        
        T_UpdateList<StorePanel>(UIPath.StorePanel, true, null);

        if ((int)attribute != 0)
            m_storePanel.SetSearchStyle(Singleton<StringTableReader>.instance.GetItem("cancel_screen"));
        else
            m_storePanel.SetSearchStyle(Singleton<StringTableReader>.instance.GetItem("screening"));
    }

    /// <summary>
    /// Selecting labels clears the attribute filter, the reverse of RefreshAvatarAttribute. The
    /// list and button text are updated the same way.
    /// </summary>
    private void RefreshAvatarFilter(List<int> selects)
    {
        m_SelectAttribute = AvatarAttribute.Attribute_null;
        
        m_SelectedLabels.Clear();
        m_SelectedLabels.AddRange(selects);

        T_UpdateList<StorePanel>(UIPath.StorePanel, true, null);
        if (m_SelectedLabels.Count > 0)
            m_storePanel.SetSearchStyle(Singleton<StringTableReader>.instance.GetItem("cancel_screen"));
        else
            m_storePanel.SetSearchStyle(Singleton<StringTableReader>.instance.GetItem("screening"));
    }

    void GotoSetting()
    {

    }

    /// <summary>
    /// Only reports the server result. An error code is shown as a message box.
    /// </summary>
    void Resp_UpdateFavour(System.Object obj)
    {
        PDBUpdateFavourResp resp = obj as PDBUpdateFavourResp;
        if (resp.nErrorCode == 0)
        {
			DebugerLog.Log ("Resp_UpdateFavour Goods ok");
        }
		else 
		{
			Singleton<MessageBoxManager>.instance.ShowMessageBox (NetworkManager.instance.GetErrorMessage (resp.nErrorCode));
		}
    }
        
    /// <summary>
    /// Sends a one-item buy request. The instance id is set only when non-zero. Once the transport
    /// succeeds, Resp_Buy handles the error code; the cart delete, try-on removal, list refresh and
    /// pay-list refresh then run regardless of that code.
    /// </summary>
    IEnumerator Do_Req_BuySingle(ulong iInsId, uint iItemId, uint iQuantity)
    {

        var req = new PDBBuyReq{
            nRoleID = SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.publicInfo.RoleID,
        };

        ItemExtra item = new ItemExtra();
		if (iInsId != 0 ) item.nItemInsID = iInsId;
        item.nItemID = (int)iItemId;
        item.nQuantity = iQuantity;

        req.arrGoodsInfo.Add(item);

        var net = new WaitForResp<PDBBuyReq, PDBBuyResp>(req, true);
        yield return SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(net);
        if (net.error == null)
        {
            Resp_Buy(net.resp, req.buyType);

            SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Do_Req_DeleteCart((int)iItemId));
            m_TryGoods[m_eGender].Remove(iItemId);
            T_UpdateList<StorePanel>(UIPath.StorePanel, false);

            UpdatePayGoodsList(false);
            UpdateTryCount ();
        }
    }
    /// <summary>
    /// Like Req_BuySingle, but the caller gives the asset needs. A zero quantity is refused with a
    /// message. The callback is stored only when CheckEnoughAsset_AndAction returns true; the
    /// server reply comes in a later frame, so it is stored in time.
    /// </summary>
    public void Req_BuySingleMoney(ulong iInsId, uint iItemId, uint iQuantity, Dictionary<AssetType, int> assetNeeds, Action callback = null)
    {
        if (iQuantity <= 0)
        {
            Singleton<MessageBoxManager>.instance.ShowMessageBox(Singleton<StringTableReader>.instance.GetItem("input_right_content"));
            return;
        }
        if (!CheckEnoughAsset_AndAction(assetNeeds, () =>
            {
                SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Do_Req_BuySingle(iInsId, iItemId, iQuantity));
            }))
        {
            return;
        }

        m_BuyCallback = callback;
    }
    /// <summary>
    /// Prices the single item with GetGoodsPriceEx and checks funds. The request starts only
    /// through the action passed to CheckEnoughAsset_AndAction, which may wait for a confirm box.
    /// </summary>
    public void Req_BuySingle(ulong iInsId, uint iItemId, uint iQuantity, Action callback = null)
    {
        if (iQuantity <= 0)
        {
            Singleton<MessageBoxManager>.instance.ShowMessageBox(Singleton<StringTableReader>.instance.GetItem("input_right_content"));
            return;
        }

        Dictionary<uint, uint> goods = new Dictionary<uint, uint>();
        goods.Add(iItemId, iQuantity);

        Dictionary<AssetType, int> assetNeeds = GetGoodsPriceEx(goods);
        if (!CheckEnoughAsset_AndAction(assetNeeds, () =>
            {
                SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Do_Req_BuySingle(iInsId, iItemId, iQuantity));
            }))
        {
            return;
        }

        m_BuyCallback = callback;
    }

    /// <summary>
    /// Routes a buy click. Out-of-sale goods show their drop sources, the stamina and energy ids
    /// open the physical-buy panel, and everything else opens the item buy panel. Missing item or
    /// goods rows do nothing.
    /// </summary>
    public void BuyGoods(Hashtable data)
    {
		uint id = (uint)data ["id"]; //若在一次性道具时 其实id是 实例id
		ItemData item = Singleton<ItemReader>.instance.GetItem(id);
        if (item == null) return;
		GoodsData goods = Singleton<GoodsReader>.instance.GetItem(id);
		if (goods == null) return;

		if (goods.isOutOfSale) 
		{
			//获得此物品
			Singleton<ItemDropProxy>.instance.ClothDrop(id);
		}
		else if ((int)id == PhysicalBuyProxy.stamina)
		{
			SingletonMonoBehaviour<PhysicalBuyProxy>.instance.ShowPanel((AssetType)NumericType.Stamina);
		}
        else if ((int)id == PhysicalBuyProxy.energe)
        {
            SingletonMonoBehaviour<PhysicalBuyProxy>.instance.ShowPanel((AssetType)NumericType.Energe);
        }
		else
		{
            Singleton<ItemTipsProxy>.instance.ItemBuyItemPanel(id);
		}
    }

    /// <summary>
    /// On success, non-loan buys show the success message and sound. Bought avatars are merged into
    /// the saved outfit, the one-shot callback runs and is cleared, and the buy-avatar guide
    /// advances at step 7. On failure the error is shown and the callback is kept.
    /// </summary>
    private void Resp_Buy(System.Object resp_, BuyType buyType)
    {
        PDBBuyResp resp = resp_ as PDBBuyResp;
        if (resp.nErrorCode == 0)
        {
            if(buyType != BuyType.EnmBuyType_Loan)
            {
                SingletonBehaviour<UIManager>.instance.AddPanelStartAsync(UIPath.MessagePanel, (GameObject go) =>
                {
                    MessagePanel mp = SingletonBehaviour<UIManager>.instance.GetPanelComp<MessagePanel>(UIPath.MessagePanel, true);
                    if (mp != null)
                    {
                        mp.AddSuccessBuyMessage(1);
                        SingletonBehaviour<AudioManager>.instance.Play("effect/buyitem", 0, false);
                    }
                });
            }
            Noti_BuyAvatar(resp.arrItemUnit);

            if (m_BuyCallback != null)
            {
                m_BuyCallback();
                m_BuyCallback = null;
            }

            //新手引导 检查是否买装扮引导
            if (Singleton<GuideProxy>.instance.curType == GuideType.BuyAvatar && Singleton<GuideProxy>.instance.step == 7)
            {
                Singleton<GuideProxy>.instance.Next(true);
            }
        }
        else
        {
            Singleton<MessageBoxManager>.instance.ShowMessageBox(NetworkManager.instance.GetErrorMessage(resp.nErrorCode));
        }
    }

    /// <summary>
    /// Unmarks every tried cell before clearing, because the cell indices are lost once the entries
    /// are removed.
    /// </summary>
    private void ResetTryWidget()
    {
        if (m_storePanel != null)
        {
            foreach (var kv in m_TryGoods[m_eGender])
            {
                m_storePanel.SetTryOnGoods(kv.Value.iIndex, false);
            }
        }
        m_TryGoods[m_eGender].Clear();
		UpdateTryCount ();
    }

	/// <summary>
	/// The action card is stopped before the switch so both preview players return to normal
	/// visibility. The list is then rebuilt for the new gender's goods and try-ons.
	/// </summary>
	void SwitchGender()
	{
        StopActionCard();

		SetGender (m_eGender == GenderPolicy.MALE ? GenderPolicy.FEMALE : GenderPolicy.MALE);
        
        T_UpdateList<StorePanel>(UIPath.StorePanel, true);
        
        UpdateTryCount ();
	}

    /// <summary>
    /// Forces a full set-up on the next store open and forgets the ignored askers.
    /// </summary>
    public void Clear()
    {
        m_bNeedRefreshStore = true;
        m_AskForIngores.Clear();
    }

    /// <summary>
    /// Empties both genders' try-ons, drops any pending buy callback and clears the selection.
    /// Players and the cart are left alone.
    /// </summary>
    public void Reset()
    {
        m_TryGoods[GenderPolicy.MALE].Clear();
        m_TryGoods[GenderPolicy.FEMALE].Clear();

        m_BuyCallback = null;

        m_Select.iIndex = -1;
    }

    /// <summary>
    /// Every open binds the panel, its filter cell callback and a package-load listener, which
    /// DoExitStorePanel removes. Only when a refresh is pending does it set up the player and the
    /// default group, fetch the cart and play the guide dialogs.
    /// </summary>
    private void ShowStorePanel(GameObject go)
    {
        m_storePanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<StorePanel>(UIPath.StorePanel, true);
        m_storePanel.m_Filters.Action_ShowItems = ShowFilterItem;

        SingletonMonoBehaviour<PreLoadManager>.instance.PackageLoadCompleteAction.Add(PackageLoaded);

        if (!m_bNeedRefreshStore) return;
        m_bNeedRefreshStore = false;

        bool active = false;
        int leftTime = 0;
        var itemBuffer = SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.publicInfo.GetItemBuffer(BufferType.ExperienceBuff);
        if (itemBuffer != null)
        {
            active = PlayerPublicInfo.BufferEnable(itemBuffer);
            leftTime = itemBuffer.nEndTime;
        }
        m_storePanel.SetExpBuffInfo(active, leftTime, 228);

        UpdateStoreAvatarSort();
        
        UpdatePriceSort();

        // 初始化人形
        InitPalyer(m_storePanel.m_Show3D);

        // Before the AvatarToPay guide stage, the store opens on the clothing group instead of the
        // all-goods group.
        if ((int)SingletonMonoBehaviour<RoleManager>.instance.guidePoint < (int)GuideStage.AvatarToPay)
            m_eSelectGroup = StoreGroupType.EGroupClothing;	//新手默认显示服装
        else
            m_eSelectGroup = StoreGroupType.EGroupGenderAll;

        m_SelectedLabels.Clear();
        m_storePanel.SetSearchStyle(Singleton<StringTableReader>.instance.GetItem("screening"));

        //加载商品类型
        m_storePanel.SelectTopType(m_eSelectGroup);

        GroupTypeChanged(m_eSelectGroup);

        UpdateTryCount();

        UpdateCartCount();

        //交易体验商城
        m_storePanel.NewbieBatchGray_OneKey(!Singleton<MissionProxy>.instance.GotExperienceMall());

        // Fetches the cart from the server only when the local copy is empty.
        if (m_CartGoods.Count <= 0)
        {
            SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Req_GetCart());
        }

		// Before the experience mall is unlocked, dialog 2001 plays; closing it refreshes the list
		// and starts the experience guide. Otherwise dialog 2020 plays once, until the
		// first-set-avatar flag is stored.
		if (!Singleton<MissionProxy> .instance.GotExperienceMall()) 
		{
			//新手，跳到商店第一页，下架的体验品道具，初次还是需要显示出来的
			SingletonMonoBehaviour<DialogMananger>.instance.CreateDialog( 2001, () =>{
				SingletonMonoBehaviour<DialogMananger>.instance.DestroyDialog(2001);
				// 充值体验商城
				T_UpdateList_Fast<StorePanel>(UIPath.StorePanel, true);
				//体验装扮
                Singleton<GuideProxy>.instance.curType = GuideType.AvatarExperience;
			});
            SingletonMonoBehaviour<DialogMananger>.instance.Play(2001);
        }
        else
        {
            if (!SingletonMonoBehaviour<RoleManager>.instance.HasDataFlag(GameDataFlag.DataFlag_FirstSetAvatar))
            {
                SingletonMonoBehaviour<DialogMananger>.instance.CreateDialog(2020, () =>
                {
                    SingletonMonoBehaviour<DialogMananger>.instance.DestroyDialog(2020);
                    SingletonMonoBehaviour<RoleManager>.instance.AddDataFlag(GameDataFlag.DataFlag_FirstSetAvatar, true);
                });
                SingletonMonoBehaviour<DialogMananger>.instance.Play(2020);
            }
        }

        // Starts downloading the avatar package once the experience mall is unlocked and the
        // package is missing.
        if (Singleton<MissionProxy>.instance.GotExperienceMall() && !SingletonMonoBehaviour<PreLoadManager>.instance.HasPackage(MultiExternalPackage.Avatar))
        {
            SingletonMonoBehaviour<PreLoadManager>.instance.LoadPackage(MultiExternalPackage.Avatar);
        }
    }
    /// <summary>
    /// Redraws the current cells after a package loads, so download marks update without rebuilding
    /// or re-sorting.
    /// </summary>
    void PackageLoaded(int i)
    {
        T_UpdateList_Fast<StorePanel>(UIPath.StorePanel, false);
    }

    /// <summary>
    /// |= keeps a pending refresh and adds one when the store panel does not exist yet, so a new
    /// panel is always fully set up.
    /// </summary>
    public void PendingShowNormalStorePanel()
    {
        m_bNeedRefreshStore |= (SingletonBehaviour<UIManager>.instance.GetPanel(UIPath.StorePanel) == null);

        SingletonBehaviour<UIManager>.instance.AddPanelStartAsync(UIPath.StorePanel, ShowStorePanel);
    }

    private void InitGoods()
    {
        m_TryGoods[GenderPolicy.MALE].Clear ();
        m_TryGoods[GenderPolicy.FEMALE].Clear ();
    }

    /// <summary>
    /// Sets the gender to the role's own, which creates the player, wears the saved avatars, and
    /// then wears every tried cloth or beauty item again so earlier try-ons survive a reopen.
    /// </summary>
    private void InitPalyer(UIShow3D show3D)
    {
        m_Show3D = show3D;

        SetGender(SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.publicInfo.Gender);
        m_Players[m_eGender].Wear(SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.publicInfo.avatarList, true);
        foreach (var kv in m_TryGoods[m_eGender])
        {
            var itemData = Singleton<ItemReader>.instance.GetItem(kv.Key);
            if (itemData == null) continue;
            if (!(itemData.isCloth || itemData.isBeauty)) continue;

            m_Players[m_eGender].Wear(kv.Key);
        }
        PreLoadDefaultAvatars(m_eGender);
    }

    //Player 穿衣失败 回调
    public void PlayerAvatarPutFailed(string strMsg)
    {
        Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("avatar_not_finish"));
    }

    /// <summary>
    /// Creates a player for a gender on first request, using m_Show3D, which must be set. The
    /// role's own gender gets the VIP bridge and the other gender is allowed to fly. Only new
    /// players set the show delay.
    /// </summary>
    public Player GetPlayer(uint gender)
    {
        if (!m_Players.ContainsKey(gender))
        {
            var playerObj = EntityManager.instance.CreatePlayer(gender, m_Show3D.layer, m_Show3D.target);
            if (gender == SingletonMonoBehaviour<RoleManager>.instance.RoleGender)
            {
                VipPlayerBridge.Get(playerObj.gameObject);
            }
            else
            {
                AvatarCharacterControl control = playerObj.GetComponent<AvatarCharacterControl>();
                control.SetCanFly(true);
            }

            m_DelayShowAvatarTime = 0.3f;
            playerObj.PutonDefaultAvatar();
            m_Players.Add(gender, playerObj);
        }

        return m_Players[gender];
    }

    /// <summary>
    /// Switches the current gender, activates only that gender's model and updates the gender
    /// button. The failure handler is added on every call. A pending show delay is used once and
    /// then reset.
    /// </summary>
    public void SetGender(uint gender)
    {
        m_eGender = gender;

        m_CurPlayer = GetPlayer(m_eGender);
        m_CurPlayer.PutonFailed.Add(PlayerAvatarPutFailed);
        m_CurPlayer.Idle();

        foreach (var player in m_Players)
        {
            player.Value.gameObject.SetActive(m_eGender == player.Key);
        }

        if (m_storePanel != null)
        {
			m_storePanel.SelectGender(gender == GenderPolicy.FEMALE ? "gender Maleicon" : "gender_femaleicon");
        }
        

        if (m_Show3D != null)
        {
            m_Show3D.DelayShow(m_DelayShowAvatarTime);
            m_DelayShowAvatarTime = 0;
        }
    }

    /// <summary>
    /// Drops the panel and player references. GetPlayer builds new models on the next open.
    /// </summary>
    void DestroyStorePanel()
    {
        m_Players.Clear();
        m_CurPlayer = null;
        m_storePanel = null;
    }

    /// <summary>
    /// Before the experience mall is unlocked, the guide point is set first and both try-on lists
    /// are cleared. With FreshType 0, dialog 2005 plays and its close exits the store; otherwise
    /// the store exits at once.
    /// </summary>
    void Action_ExperienceAvatar_Exp()
    {
        if (!Singleton<MissionProxy>.instance.GotExperienceMall())
        {
            SingletonMonoBehaviour<RoleManager>.instance.SetGuidePoint(GuideStage.AvatarExperience, true); //先触发后面的逻辑
            m_TryGoods[GenderPolicy.MALE].Clear();
            m_TryGoods[GenderPolicy.FEMALE].Clear();
        }

        if (SingletonMonoBehaviour<RoleManager>.instance.FreshType == 0)
        {
            //体验购买完后 弹出 不碰关闭商城 体验
            SingletonMonoBehaviour<DialogMananger>.instance.CreateDialog(2005, () =>
            {
                TryExitStorePanel ();
            });
            SingletonMonoBehaviour<DialogMananger>.instance.Play(2005);
        }
        else
            TryExitStorePanel ();
    }

    /// <summary>
    /// Cancel of dialog 2002 only closes that dialog, so the store stays open.
    /// </summary>
    void Cancle_2002()
    {
        SingletonMonoBehaviour<DialogMananger>.instance.DestroyDialog(2002);
    }

    /// <summary>
    /// Cancel of dialog 2003 closes it and records the AvatarQuickBuy guide stage.
    /// </summary>
    void Cancle_2003()
    {
        SingletonMonoBehaviour<DialogMananger>.instance.DestroyDialog(2003);
        SingletonMonoBehaviour<RoleManager>.instance.SetGuidePoint(GuideStage.AvatarQuickBuy, true);
    }

    /// <summary>
    /// OK of dialog 2003 buys the current try-ons, plays dialog 2004 leading into the experience
    /// flow, and records the AvatarToPay guide stage.
    /// </summary>
    void Ok_2003()
    {
        Req_BuyPayGoods();

        SingletonMonoBehaviour<DialogMananger>.instance.CreateDialog(2004, () =>
            {
                Action_ExperienceAvatar_Exp();
            });

        SingletonMonoBehaviour<DialogMananger>.instance.Play(2004);

        SingletonMonoBehaviour<RoleManager>.instance.SetGuidePoint(GuideStage.AvatarToPay, true);
    }

    /// <summary>
    /// Set when the guide pointer targets the back button during the experience flow.
    /// TryExitStorePanel ends the guide and clears it.
    /// </summary>
    private bool m_expAvatarPointing;
    private bool m_guidePointFirstAvatar;
    /// <summary>
    /// Before the experience mall is unlocked, the store does not close: dialog 2002 plays when
    /// nothing is tried and dialog 2003 when something is, and a full refresh is flagged.
    /// Afterwards the store closes, and the experience mission ends if the guide is still at that
    /// stage.
    /// </summary>
    public void TryExitStorePanel()
    {
        //购买了服装之后退出商城、
        if (m_expAvatarPointing || m_guidePointFirstAvatar)
        {
            Singleton<GuideProxy>.instance.ExitGuide();
            m_expAvatarPointing = false;
            m_guidePointFirstAvatar = false;
        }

        SingletonMonoBehaviour<DialogMananger>.instance.DestroyDialog(2005);

        if (!Singleton<MissionProxy>.instance.GotExperienceMall())
        {
            if (m_TryGoods[m_eGender].Count == 0)
            {
                SingletonMonoBehaviour<DialogMananger>.instance.CreateDialog(2002, () =>
                    {
                        Action_ExperienceAvatar_Exp();
                    }, () =>
                    {
                        Cancle_2002();
                    });
                SingletonMonoBehaviour<DialogMananger>.instance.Play(2002);
            }
            else
            {
                SingletonMonoBehaviour<DialogMananger>.instance.CreateDialog(2003, () =>
                {
                    Ok_2003();
                }, () =>
                {
                    Cancle_2003();
                });
                SingletonMonoBehaviour<DialogMananger>.instance.Play(2003);
            }

            m_bNeedRefreshStore = true; //重刷引导已做出的装扮
        }
        else
        {
            DoExitStorePanel();

            //购买了体验商城或普通商城服装之后退出 记录体验状态
            if (SingletonMonoBehaviour<RoleManager>.instance.guidePoint == GuideStage.AvatarExperience)
            {
                //祝贺你 装扮体验完毕
                Singleton<MissionProxy>.instance.End_ExperienceAvatar();
            }
        }
    }
    
    /// <summary>
    /// Child panels and the action card are closed before the store panel. In stand-alone mode the
    /// outfit is saved while m_CurPlayer still exists. The package listener is removed and texture
    /// caches and memory are freed last.
    /// </summary>
    private void DoExitStorePanel()
    {
        SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.PayGoodsPanel);
		SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.CartPanel);
        StopActionCard();
       
		SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.StorePanel);
        m_storePanel = null;

        if (Const.standAlone)
        {
            SaveAvatar();
        }

		Singleton<AvatarStyleProxy>.instance.CheckStartShow ();
		m_Select.iIndex = -1;
        
        SingletonMonoBehaviour<PreLoadManager>.instance.PackageLoadCompleteAction.Remove(PackageLoaded);
        
        SingletonMonoBehaviour<TextureLoader>.instance.ClearAssetCaches();
		Util.ClearMemory();
    }

    /// <summary>
    /// Sends every avatar item worn by the preview to RoleManager as the player's outfit.
    /// </summary>
    public void SaveAvatar()
    {
        if (m_CurPlayer == null) return;

        DebugerLog.Log("SaveAvatar");

        List<uint> avatars = m_CurPlayer.GetAllAvatar();
        SingletonMonoBehaviour<RoleManager>.instance.UpdateMyPlayerAvatar(avatars);
    }

	/// <summary>
	/// Reads a boxed int "index" and a boxed uint "id" from the hashtable; other boxed types make
	/// the casts throw. During the experience guide every click advances the guide.
	/// </summary>
	public void ClickedGoods(Hashtable data)
	{
		int index = (int)data ["index"];
		uint id = (uint)data ["id"];

		T_ClickedGoods<StorePanel>(index, id, UIPath.StorePanel);

        if (Singleton<GuideProxy>.instance.curType == GuideType.AvatarExperience)
        {
            Singleton<GuideProxy>.instance.Next(true);
        }
	}

	public void HintDownLoad(Hashtable data)
	{
		uint id = (uint)data ["id"];
        
		//商店中选中体验时判断：有内置文件则直接选中，没有则提示下载
        SingletonMonoBehaviour<PreLoadManager>.instance.CheckItemFileInLocal(id, true);
	}

    /// <summary>
    /// Counts try-ons that can be bought: out-of-sale goods, goods without rows and stamina are
    /// left out.
    /// </summary>
    private int TryOnBuyableCount ()
    {
        int count = 0;
        foreach (var kv in m_TryGoods[m_eGender])
        {
            GoodsData goodsTable = Singleton<GoodsReader> .instance.GetItem (kv.Key);
            if(goodsTable == null || goodsTable.item == null) continue;
            if (goodsTable.isOutOfSale) continue; //限时道具无权限时 逻辑上1个都不能买
            if ((int)kv.Key == PhysicalBuyProxy.stamina) continue; //体力暂时不能购买

            count ++;
        }
        return count;
    }

    /// <summary>
    /// An empty string hides the badge when the count is zero.
    /// </summary>
    private void UpdateTryCount()
	{
		if (m_storePanel != null) 
		{
            int count = TryOnBuyableCount();
			if (count != 0) 
				m_storePanel.SetPayGoodsCount (count.ToString ());
			else
				m_storePanel.SetPayGoodsCount (string.Empty);
		}
	}

	/// <summary>
	/// Ignores groups that have no goods for the current gender. The filter goes back to All and
	/// the selection is cleared before the list and filter bar are rebuilt.
	/// </summary>
	public void GroupTypeChanged(StoreGroupType eType)
	{
        if (!Singleton<GoodsReader>.instance.storeTypeDatas[m_eGender].ContainsKey(eType))
            return;

        m_eSelectGroup = eType;
		m_eFilterType = ItemFilterType.All; // 切换类型后恢复筛选设置
        m_Select.iIndex = -1;

		T_UpdateList<StorePanel>(UIPath.StorePanel, true);

        RefreshItemFilter<StorePanel>(UIPath.StorePanel, m_eSelectGroup, true);
	}

    /// <summary>
    /// 仅道具过滤筛选 筛选器栏中某项被选中的时候
    /// </summary>
    /// <param name="eType"></param>
    private void DoAvatarFilter(ItemFilterType eType)
    {
        m_eFilterType = eType;

        T_UpdateList<StorePanel>(UIPath.StorePanel, true);
        
        RefreshItemFilter<StorePanel>(UIPath.StorePanel, m_eSelectGroup, false);
    }

    /// <summary>
    /// Sets the remaining experience purchases to zero, so one-day options are disabled, and
    /// refreshes the pay, cart and buy panels that are open.
    /// </summary>
    void AvatarExpOver()
    {
        m_expInfo.nResetTimes = 0;

        //买服装相关的界面立即刷新 若打开着
        var payPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<PayGoodsPanel>(UIPath.PayGoodsPanel);
        if (payPanel != null && payPanel.gameObject.activeSelf)
        {
            UpdatePayGoodsList(false);  //不刷新重排列表
        }

		CartPanel cartPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<CartPanel> (UIPath.CartPanel);
        if (cartPanel != null && cartPanel.gameObject.activeSelf)
        {
			UpdateCart ();
		}

        ItemTipsPanel itemBuyPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<ItemTipsPanel>(UIPath.ItemTipsPanel);
        if (itemBuyPanel != null && itemBuyPanel.gameObject.activeSelf)
        {
            Singleton<ItemTipsProxy>.instance.ItemBuyItemPanel(0);
        }
    }

	/// <summary>
	/// Resets the filter bar to the number of entries for the group. Does nothing when the panel or
	/// the group's filters are missing.
	/// </summary>
	public void RefreshItemFilter<T>(string panel, StoreGroupType eGroup, bool rePos = true) where T : ItemListPanel
	{
		T comp = SingletonBehaviour<UIManager>.instance.GetPanelComp<T>(panel);
		if (comp == null)
			return;

        if (!ms_Filters.ContainsKey(eGroup))
            return;

        comp.ResetStoreFilterItem(ms_Filters[eGroup].Count, rePos);
	}

    /// <summary>
    /// Fills one filter cell. The cell whose type equals the current filter is shown as selected.
    /// </summary>
    public void ShowFilterItem(WrapContentImpl<ItemFilterItem> impl, int index, int deIndex)
    {
        if (!ms_Filters.ContainsKey(m_eSelectGroup))
            return;

        if (index < 0 || index >= ms_Filters[m_eSelectGroup].Count) return;

        ItemFilterItemVo itemVo = new ItemFilterItemVo();
        itemVo.eType = ms_Filters[m_eSelectGroup][index].eType;
        itemVo.sprite = ms_Filters[m_eSelectGroup][index].spriteName;
        itemVo.label = ms_Filters[m_eSelectGroup][index].label;
        itemVo.select = m_eFilterType == ms_Filters[m_eSelectGroup][index].eType;
        impl.SetItem(index, itemVo);
    }

	/// <summary>
	/// Redraws the panel with the existing m_ShowingList count, without rebuilding or re-sorting
	/// it.
	/// </summary>
	public  void T_UpdateList_Fast<T>(string panel, bool bRePos) where T : ItemListPanel
	{
        T comp = SingletonBehaviour<UIManager>.instance.GetPanelComp<T>(panel);
        if (comp == null || !Utility.IsVisible(comp.gameObject)) return;

		comp.ResetGoods (m_ShowingList.Count, bRePos);
	}

    /// <summary>
    /// Rebuilds m_ShowingList for the current gender and group. Goods are dropped when they are
    /// unreleased timed goods, non-wearables before the experience mall, goods failing the label or
    /// type filter, or goods without rows. The list is then sorted and each tried entry gets its
    /// position.
    /// </summary>
    public void T_UpdateList<T>(string panel, bool bRePos, Action<List<uint>> cb = null) where T : ItemListPanel
    {
        T comp = SingletonBehaviour<UIManager>.instance.GetPanelComp<T>(panel);
        if (comp == null || !Utility.IsVisible(comp.gameObject)) return;

        m_Select.iIndex = -1;
        m_ShowingList.Clear();

        uint curTime = (uint)Singleton<TimeManager>.instance.GetServerSeconds();

        // The group must exist for the current gender, which GroupTypeChanged checks; otherwise
        // this lookup throws.
        List<uint> list = Singleton<GoodsReader>.instance.storeTypeDatas[m_eGender][m_eSelectGroup];

        for (int i = 0; i < list.Count; i++)
        {
			GoodsData goodsTable = Singleton<GoodsReader>.instance.GetItem (list[i]);
            if (goodsTable == null || goodsTable.item == null) continue;

            // Out-of-sale goods stay hidden until their sale time: with OnSaleTime 1000, a server
            // time of 900 hides them and 1100 shows them.
            if(goodsTable.isOutOfSale && goodsTable.OnSaleTime > curTime) continue; //限时

            if(!Singleton<MissionProxy>.instance.GotExperienceMall() && !goodsTable.item.isBeauty && !goodsTable.item.isCloth) continue; //新手

            // When labels are selected, only cloth or beauty items carrying all of them pass;
            // every other kind is dropped.
            if (m_SelectedLabels.Count > 0)
            {
                if (goodsTable.item.isCloth || goodsTable.item.isBeauty)
                {
                    if (!ItemHasLabel(goodsTable.item.Id, m_SelectedLabels)) continue;
                }
                else
                    continue;
            }
            if (!AvatarTypeFilter(m_eFilterType, goodsTable.item)) continue;

            // Add
            m_ShowingList.Add (list[i]);

        }

        //sort
        m_ShowingList.Sort(Sort_Goods);

        // The callback receives the live list after sorting and before indices are assigned, so
        // changes it makes are what gets shown.
        if (cb != null)
        {
            cb(m_ShowingList);
        }

		for (int i = 0; i < m_ShowingList.Count; i++)
		{

			bool bSelect = m_TryGoods[m_eGender].ContainsKey(m_ShowingList[i]);

			if (bSelect) 
			{
				m_TryGoods[m_eGender][m_ShowingList[i]].iIndex = i;
			}
		}

        comp.ResetGoods(m_ShowingList.Count, bRePos);
    }

    /// <summary>
    /// Replaces the current gender's try-ons with the given goods, using cell index -1 and default
    /// quantities, dresses the preview with them, and redraws the style panel.
    /// </summary>
    public void ResetTryOnAvatars(List<uint> goods)
    {
        m_TryGoods[m_eGender].Clear();
        foreach (var itemId in goods)
        {
			GoodsData goodsTable = Singleton<GoodsReader>.instance.GetItem (itemId);
            if (goodsTable == null || goodsTable.item == null) continue;

			TryGoods newTry = new TryGoods ();
			newTry.iIndex = -1;
			newTry.iQuantity = GetDefaultQuantity (goodsTable);
			m_TryGoods[m_eGender].Add (itemId, newTry);
        }
        if (m_CurPlayer != null)
        {
            m_CurPlayer.ResetAllAvatars(goods);
        }

        T_UpdateList_Fast<AvatarStylePanel>(UIPath.AvatarStylePanel, false);
    }

	/// <summary>
	/// Fills one store cell from m_ShowingList. Before the experience mall the price shows
	/// "experience". After it, a 100 percent bind rate shows only the score sprite with the price.
	/// A partial rate such as 50 on 300 shows "300" with "50%". A zero rate shows only the
	/// currency.
	/// </summary>
	public void T_ShowItem<T>(string panel, int index) where T : ItemListPanel
	{
        T comp = SingletonBehaviour<UIManager>.instance.GetPanelComp<T>(panel);
        if (comp == null) return;

		if (index < 0 || index >= m_ShowingList.Count) return;
		GoodsData goodsTable = Singleton<GoodsReader>.instance.GetItem(m_ShowingList[index]);
        if (goodsTable == null || goodsTable.item == null) return;
        
        // 价格里显示哪一种调整
        int priceNum = goodsTable.getDefaultPriceNum();
        string priceSpriteName = StoreProxy.GetGoodsMoneySprite(goodsTable);

        bool bTryOn = m_TryGoods[m_eGender].ContainsKey(goodsTable.item.Id);

        string iconPath = string.Empty;
        // Starts true for goods that never need files. For wearables and action cards it is true
        // only when the files are local. The cell receives the inverse, so its flag means a
        // download is still needed.
        bool downLoadable = true; //true可下载
        if (goodsTable.item.isBeauty || goodsTable.item.isCloth || goodsTable.item.isActionCard)
        {
            bool? has = StoreProxy.HasLocalItem(goodsTable.item); 
            downLoadable = (has == true);
        }

        iconPath = StoreProxy.GetItemIconPath(goodsTable.item);

        string avatarIconSpriteName = StoreProxy.GetItemRaritySpriteEx(goodsTable.item.Id);
		string name = StoreProxy.GetItemName (goodsTable.item);

        GoodsItemVO vo = new GoodsItemVO();
        vo.index = index;
        vo.iItemId = goodsTable.item.Id;
        vo.lv = string.Empty;

        vo.nameColor = StoreProxy.GetItemRarityColor(goodsTable.item.Id);
        vo.nameEffectColor = StoreProxy.GetItemRarityEffectColor(goodsTable.item.Id);
        vo.name = name;
        if (!Singleton<MissionProxy> .instance.GotExperienceMall ()) 
		{
			vo.moneyType1 = string.Empty;
            vo.value1 = Singleton<StringTableReader>.instance.GetItem("experience");
            vo.moneyType2 = string.Empty;
			vo.value2 = string.Empty;
		}
        else
        {
            if (!goodsTable.isOutOfSale)
            {
                int moneyRate = GetMoneyGoodsRate(goodsTable);
                if (moneyRate == 100)
                {
                    vo.moneyType1 = "score_1";
                    vo.value1 = priceNum.ToString();
                }
                else
                {
                    vo.moneyType1 = priceSpriteName;
                    vo.value1 = priceNum.ToString();
                    if (moneyRate > 0)
                    {
                        vo.moneyType2 = "score_1";
                        vo.value2 = string.Format("{0}%", moneyRate);
                    }
                }
            }
        }

		// A cell shows as selected only when it is the selected index and its goods are not out of
		// sale.
		vo.selected =  (index == m_Select.iIndex && !goodsTable.isOutOfSale);
		vo.bTryOn = bTryOn;
        vo.icon = iconPath;
        vo.rarity = avatarIconSpriteName;
        vo.count = string.Empty;
        vo.bChip = goodsTable.item.isChip;
		vo.downLoadable = !downLoadable;
        vo.addAble = ((int)goodsTable.item.Id != PhysicalBuyProxy.stamina);
		vo.markLight = goodsTable.item.isMarkEffect;

		// Owned wearables get the owned tag. Otherwise a light-effect item gets the light tag, and
		// a new item the New tag.
		var itemUnit = Singleton<ItemProxy>.instance.GetItemUnitByItemID((int)goodsTable.item.Id, false);
        //有物品 并且为装扮货币
        if (itemUnit != null && (goodsTable.item.isBeauty || goodsTable.item.isCloth))
        {
            vo.state = "tag_owned"; //已拥有
            vo.stateValue = Singleton<StringTableReader>.instance.GetItem("have_owned");
        }
        else
        {
			if (goodsTable.item.isMarkEffect)
			{
				vo.state = "tag_light";
				vo.stateValue = Singleton<StringTableReader>.instance.GetItem("light_effect");
			} 
            else if (goodsTable.isNew)
            {
                vo.state = "tag_new";
                vo.stateValue = "New";
            }
		}

        // buyTitle
        var playerData = SingletonMonoBehaviour<RoleManager>.instance.myPlayerData;
        uint playerGender = playerData.publicInfo.Gender;
        uint itemGender = goodsTable.item.Gender;

        //使用Get表代替BUY
        if(goodsTable.isOutOfSale)
        {
			vo.buyTitle = Singleton<StringTableReader>.instance.GetItem("gain_method");
        }
        else
        {
			if ((playerGender & itemGender) != 0) vo.buyTitle = Singleton<StringTableReader>.instance.GetItem ("buy_1");
			else vo.buyTitle = Singleton<StringTableReader>.instance.GetItem ("send_1");
        }

        comp.SetGoods(vo);

    }

	/// <summary>
	/// Stops a running card effect, restores the normal avatar view and shows only the current
	/// gender's player.
	/// </summary>
	public void StopActionCard()
	{
		if(m_ActionRefdata.data != 0)
		{
			SingletonMonoBehaviour<EffectManager>.instance.StopEffect (m_ActionRefdata.data);
			m_ActionRefdata.data = 0;
		}
		if (m_storePanel != null) 
		{
			m_storePanel.SetAvatarViewRootActive (true, false);
		}
		foreach(var kv in m_Players)
		{
			kv.Value.gameObject.SetActive (m_eGender == kv.Key);
		}
	}

    /// <summary>
    /// Plays an action card on the preview. A running card is stopped first and three frames pass
    /// before the new one starts. A common-gender card uses the current gender with the opposite
    /// gender as target, a fixed-gender card uses that gender, and a target gender of 0 means no
    /// target. The normal view is restored afterwards.
    /// </summary>
    public IEnumerator PlayActionCardEffect(uint iItemId)
    {
		if(m_ActionRefdata.data != 0)
		{
			StopActionCard ();
			//被stopEffect times 2 ,至少两帧
			yield return null;yield return null;yield return null;
		}

        ItemData item = Singleton<ItemReader>.instance.GetItem(iItemId);
        if( item != null)
        {
            ActionCardReader.TInfo actionCard = Singleton<ActionCardReader>.instance.GetItem((int)iItemId);
            if( actionCard != null )
            {
                int effectId = Singleton<ActionCardReader>.instance.GetItemEffectId((int)iItemId);
                var effectInfo = Singleton<EffectReader>.instance.GetItem(effectId);
                if( effectId != EffectManager.InvalidId && effectInfo != null)
                {
                    Player goUser = null;
                    Player goTarget = null;
                    uint eOpGender = m_eGender == GenderPolicy.FEMALE ? GenderPolicy.MALE : GenderPolicy.FEMALE;
                    if(actionCard.userGender == GenderPolicy.COMMON)
                    {
                        goUser = GetPlayer(m_eGender);
						if (actionCard.targetGender != 0) {
							goTarget = GetPlayer (eOpGender);
						}
                    }
                    else if(actionCard.userGender == GenderPolicy.MALE)
                    {
                        goUser = GetPlayer(GenderPolicy.MALE);
						if (actionCard.targetGender != 0) {
							goTarget = GetPlayer (GenderPolicy.FEMALE);
						}
                    }
                    else if(actionCard.userGender == GenderPolicy.FEMALE)
                    {
                        goUser = GetPlayer(GenderPolicy.FEMALE);
						if (actionCard.targetGender != 0) {
							goTarget = GetPlayer (GenderPolicy.MALE);
						}
                    }

					if (m_storePanel != null) {
						m_storePanel.SetAvatarViewRootActive (false, true);
					}

                    if(goUser != null)
                    {
                      goUser.gameObject.SetActive(true);
                    }
					if (goTarget != null) {
						goTarget.gameObject.SetActive (true);
					}
                    
                    // WaitForPlayEffect writes the effect handle into m_ActionRefdata while the
                    // effect plays, so StopActionCard can interrupt it. The handle is zeroed once
                    // the effect ends.
                    yield return SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine( 
                        SingletonMonoBehaviour<EffectManager>.instance.WaitForPlayEffect( 
                        effectId,
                        goUser != null ? goUser.gameObject : null, 
                        goTarget != null ? goTarget.gameObject : null,
						null, m_ActionRefdata,
                        LayerMask.NameToLayer("UI3d")));

                    // 供关闭页面使用
                    m_ActionRefdata.data = 0;
                    
                    yield return null;
                    
					if (m_storePanel != null) {
						m_storePanel.SetAvatarViewRootActive (true, false);
					}

					foreach (var player in m_Players) 
					{
						player.Value.gameObject.SetActive (m_eGender == player.Key);
					}
                }
            }
        }
    }

	/// <summary>
	/// During the experience flow, collects the distinct hair, jacket, pants and shoe parts of
	/// tried cloth. Once four are collected, the guide pointer targets the back button and true is
	/// returned. Later calls return true at once without pointing again.
	/// </summary>
	private bool CheckExperienceHintable(ItemData kItemData)
	{
		if (kItemData == null) return false;
		if (m_expAvatarParts.Count >= 4)
		{
			return true;
		}

		if (kItemData.isCloth)
		{
			for (int i = 0; i < kItemData.SuitList.Count; ++i)
			{
				if (kItemData.SuitList[i] == ClothPartPolicy.HAIR || kItemData.SuitList[i] == ClothPartPolicy.JACKET ||
                    kItemData.SuitList[i] == ClothPartPolicy.PANT || kItemData.SuitList[i] == ClothPartPolicy.SHOES)
				{
					if (!m_expAvatarParts.Contains(kItemData.SuitList[i])) m_expAvatarParts.Add(kItemData.SuitList[i]);
				}
			}
		}

		if (m_expAvatarParts.Count >= 4) //到这里时算了基本 人型穿default了
        {
			Vector2 size = new Vector2();
			Vector3 pos = new Vector3();
			Transform widget =	m_storePanel.transform.FindChild("TopMenu/root/left/BackBtn");
			if (widget != null)
			{
                // The guide type is cleared before pointing so that the final garment can still be
                // worn.
                Singleton<GuideProxy>.instance.curType = GuideType.TypeNull; //杜绝最后一件衣服穿不上的情况

                if (BasePanel.GetWidgetScreenPos(widget, ref pos, ref size) == true)
				{
					Singleton<GuideProxy>.instance.TriggerGuidePointScreen(0, pos, new Vector3(0,0,0), new Vector2(4096,4096), true);
					m_expAvatarPointing = true;
				}
            }
        }

		return m_expAvatarParts.Count >= 4;
	}
	
	/// <summary>
	/// Paddings the default part.
    /// 未穿全部4件默认穿上 少数情况会不穿默认的 3 2 1
	/// </summary>
	/// <returns><c>true</c>, if default part was padded, <c>false</c> otherwise.</returns>
	/// <param name="player">Player.</param>
	/// <param name="wears">Wears.</param>
	public static bool PaddingDefaultPart(Player player, List<uint> wears)
	{
		if(player == null) return false;

        List<uint> clothes = new List<uint>()
        {
            ClothPartPolicy.HAIR,
            ClothPartPolicy.JACKET,
            ClothPartPolicy.PANT,
            ClothPartPolicy.SHOES
        };
		
		foreach (var id in wears)
		{
			ItemData item = Singleton<ItemReader>.instance.GetItem(id);
			if (item == null) continue;
			if (player.defaultAvatars.Contains(id)) continue;

            if (item.SuitList != null)
			{
				for (int i = 0; i < item.SuitList.Count; ++i)
				{
					clothes.Remove(item.SuitList[i]);
				}
			}
		}
		
		bool bAdded = false;
		for (int i = 0; i < clothes.Count; ++i)
		{
			foreach (var itemId in Singleton<DefaultAvatarReader>.instance.defaultAvatarIds)
			{
				var itemData = Singleton<ItemReader>.instance.GetItem(itemId);
				if (itemData == null) continue;

				if (player.mGender == SingletonMonoBehaviour<RoleManager>.instance.RoleGender)
				{
					// 默认服装 只添加玩家已穿戴过的
                    if (Singleton<ItemProxy>.instance.GetItemUnitByItemID((int)itemId) == null) continue;
				}

                if (itemData.SuitList == null || itemData.SuitList.Count != 1) continue;
				if (itemData.SuitList[0] != clothes[i]) continue;
                // Compares against the store's current gender, not the player's mGender.
                if ((uint)itemData.Gender != Singleton<StoreProxy>.instance.gender) continue;
				
                player.Wear(itemId);
				break;
			}
		}

        // PutonEnd runs after all defaults are worn, including when none were added.
        player.PutonEnd();

		return bAdded;
	}

    /// <summary>
    /// Handles a click on a store cell. Before the experience mall it counts experience parts.
    /// After it, single selection moves to the cell; out-of-sale goods are selected but cannot be
    /// added. Action cards only play. Other goods toggle try-on, remove conflicting try-ons and
    /// fill missing default parts.
    /// </summary>
    public void T_ClickedGoods<T>(int iIndex, uint iItemId, string panel) where T : ItemListPanel
    {
        T comp = SingletonBehaviour<UIManager>.instance.GetPanelComp<T>(panel);
		if (comp == null) return;

		ItemData itemData = Singleton<ItemReader>.instance.GetItem(iItemId);
        if (itemData == null) return;

        GoodsData goodsTable = Singleton<GoodsReader>.instance.GetItem(iItemId); 
        if (goodsTable == null) return;

		if (!Singleton<MissionProxy> .instance.GotExperienceMall ()) {
			//未领体验道具箱子时
			if (!m_expAvatarPointing) {
				Singleton<GuideProxy> .instance.ExitGuide ();
			}
			CheckExperienceHintable (itemData);
		} else {
            var playerData = SingletonMonoBehaviour<RoleManager>.instance.myPlayerData;
            uint playerGender = playerData.publicInfo.Gender;
            uint itemGender = itemData.Gender;
            // Adding is allowed only for goods other than stamina that the player's own gender can
            // wear.
            bool addAble = ((int)iItemId != PhysicalBuyProxy.stamina);

			//单选已穿
			if (m_Select.iIndex != -1) {
				comp.SetSelectGoods (m_Select.iIndex, false, addAble && (playerGender & itemGender) != 0);
			}
			if (!goodsTable.isOutOfSale) {
				m_Select.iIndex = iIndex;
				comp.SetSelectGoods (m_Select.iIndex, true, addAble && (playerGender & itemGender) != 0);
			} else {
				//被试穿的限时商品 显示选中 不支持添加到试衣栏
				m_Select.iIndex = iIndex;
				comp.SetSelectGoods (iIndex, true, false);
			}
		}

        //动作卡
        if(itemData.isActionCard)
        {
            SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(PlayActionCardEffect(iItemId));
            return;
        }

        // Whether the item was already tried decides between taking it off and adding it. The cell
        // mark is flipped before the lists change.
        bool isTryOnOld = m_TryGoods[m_eGender].ContainsKey(iItemId);
        SingletonMonoBehaviour<RoleManager>.instance.Req_ButtonClick((int)iItemId);
		
		//即使是限时类型 有权限试穿或试用 也要显示已穿
		comp.SetTryOnGoods(iIndex, !isTryOnOld);

        // 商店中更新试穿列表
        if (isTryOnOld)
        {
            RemoveTryAvatar(iItemId);
            TakeOff(m_CurPlayer, iItemId);
        }
        else
        {
            var rm_trys = AddTryOnAvatar(iItemId, iIndex);
            // 移除互相依赖的原始索引的选中状态
            if (rm_trys != null)
            {
                foreach (var other in rm_trys)
                {
                    comp.SetTryOnGoods(other, false);
                }
            }
        }

        // Default parts are filled or removed only on the role's own gender, whose ownership rules
        // PaddingDefaultPart applies.
        if (m_eGender == SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.publicInfo.Gender)
        {
            // 选择/反选后进行默认部件的填充/删除
            PaddingDefaultPart(m_CurPlayer, m_CurPlayer.GetAllAvatar());
        }
        
		//当购物车打开时 刷新与购物车相关的东西
		PayGoodsPanel payPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<PayGoodsPanel> (UIPath.PayGoodsPanel);
        if (payPanel != null && payPanel.gameObject.activeSelf)
        {
            UpdatePayGoodsList(false); //不需重排
            UpdatePayGoodsPrice();
            UpdatePayGoodsExpInfo();
        }

		UpdateTryCount ();

        // The voice plays only when an item is put on, never when it is removed.
        if (!isTryOnOld)
            PlayTryOnSound(m_eGender, itemData);
    }

    /// <summary>
    /// 互斥   如 连体衣 哺乳服 tata 裤 抱  圣诞
    /// </summary>
    /// <param name="newAvatar"></param>
    /// <returns></returns>
    public List<uint> GetIntersectTryAvatars(ItemData newAvatar)
    {
        if (newAvatar == null) return null;

        List<uint> rm_trys = new List<uint>();

        foreach (var kv in m_TryGoods[m_eGender])
        {
            ItemData itemKv = Singleton<ItemReader>.instance.GetItem(kv.Key);
            if (itemKv == null) continue;
            if (!(itemKv.isCloth || itemKv.isBeauty)) continue;

            if (newAvatar.IsIntersect(itemKv))
            {
                rm_trys.Add(kv.Key);
            }
        }

        return rm_trys;
    }

    /// <summary>
    /// 添加到试衣栏
    /// </summary>
    /// <param name="iItemId"></param>
    /// <param name="iIndex"></param>
    /// <returns>试穿列表中移除的选中状态 彼此间可以互斥的</returns>
    private List<int> AddTryOnAvatar(uint iItemId, int iIndex)
    {
        GoodsData goodsTable = Singleton<GoodsReader>.instance.GetItem(iItemId);
        if (goodsTable == null || goodsTable.item == null) return null;

        List<int> rm_trys = null;

        if (goodsTable.item.isCloth || goodsTable.item.isBeauty)
        {
			rm_trys = new List<int>();

            List<uint> removes = GetIntersectTryAvatars(goodsTable.item);

            if (removes != null)
            {
                foreach (var r in removes)
                {
                    if(!m_TryGoods[m_eGender].ContainsKey(r))
                    {
                        continue;
                    }

                    rm_trys.Add(m_TryGoods[m_eGender][r].iIndex);
                    m_TryGoods[m_eGender].Remove(r);
                }
            }

            //试穿 动作卡播放中不播试穿动作
            Wear(m_CurPlayer, iItemId, m_ActionRefdata.data == 0);
        }

		TryGoods tryGoods = new TryGoods ();
		tryGoods.iIndex = iIndex;
		tryGoods.iQuantity = GetDefaultQuantity (goodsTable);
		m_TryGoods[m_eGender].Add(iItemId, tryGoods);

        return rm_trys;
    }

    /// <summary>
    /// Returns the removed entry's cell index, or -1 when the item was not tried.
    /// </summary>
    public int RemoveTryAvatar(uint iItemId)
    {
        if (!m_TryGoods[m_eGender].ContainsKey(iItemId))
        {
            return -1;
        }

        int iTryOnIndex = m_TryGoods[m_eGender][iItemId].iIndex;

        m_TryGoods[m_eGender].Remove(iItemId);

        return iTryOnIndex;
    }

    /// <summary>
    /// Count-based goods default to 1. Timed goods take the first priced duration among seven days,
    /// thirty days and permanent, skipping the one-day experience: priced only at 30 days and
    /// permanent gives 2592000. With no price at all, seven days in seconds is returned.
    /// goodsTable.item must be set.
    /// </summary>
    public static int GetDefaultQuantity(GoodsData goodsTable)
	{
        if (goodsTable == null) return 0;
        //商品的默认次数 要分情况
        //固定1次(收集品)
        if (goodsTable.item.useMeans == GoodsUseMeans.EnmUseMeans_Count || goodsTable.item.useMeans == GoodsUseMeans.EnmUseMeans_Trigger 
            || goodsTable.item.useMeans == GoodsUseMeans.EnmUseMeans_DayTimeProps || goodsTable.item.useMeans == GoodsUseMeans.EnmUseMeans_WeekTimeProps || goodsTable.item.useMeans == GoodsUseMeans.EnmUseMeans_MouthTimeProps)
        {
            return 1;
        }
        else if (goodsTable.item.useMeans == GoodsUseMeans.EnmUseMeans_Time)
        { //是时间型
            for (int i = 1; i < StoreProxy.Time_IndexToQuantity.Count; ++i)
            {
                PriceVO p = goodsTable.getPriceByQuantity((uint)StoreProxy.Time_IndexToQuantity[i]);
                if (p == null) continue;
                return (int)p.quantity; //选择第一个有效的时间等级
            }
            //找不到默认时间 → 用7天的时间等级
            return (60 * 60 * 24 * 7);
        }
        else
            DebugerLog.LogError("error");

        return 0;
	}

    // Cart - store
    private void StoreShowGoodsItem(int index, int deIndex)
    {
        T_ShowItem<StorePanel>(UIPath.StorePanel, index);
    }
    /// <summary>
    /// Totals the displayed cart entries at their stored quantities and passes the totals to the
    /// cart panel.
    /// </summary>
    private void UpdateCartPrice()
    {
        CartPanel cartPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<CartPanel>(UIPath.CartPanel);
        if (cartPanel == null)
            return;

        Dictionary<uint, uint> goods = new Dictionary<uint, uint>();

        foreach (var id in m_CartGoodsShowList)
        {
            if (!m_CartGoods.ContainsKey(id))
            {
                continue;
			}
			goods.Add((uint)m_CartGoods[id].nItemID, m_CartGoods[id].nQuantity);
        }

        Dictionary<AssetType, int> assetNeeds = GetGoodsPriceEx(goods);
        cartPanel.SetPriceInfo(assetNeeds);
    }

    /// <summary>
    /// Remaining experience uses equal nResetTimes minus cart entries at the one-day quantity,
    /// never below zero: 3 left with 2 such entries shows "1/total".
    /// </summary>
    private void UpdateCartExpInfo()
    {
        CartPanel cartPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<CartPanel>(UIPath.CartPanel);
        if (cartPanel == null) return;
        if (m_expInfo.nResetTimes <= 0)
        {
            cartPanel.SetDesc(string.Empty); 
        }
        else
        {
            int curCount = 0;
            foreach (var all in m_CartGoods)
            {
                if (all.Value.nQuantity == (uint)Time_IndexToQuantity[0])
                {
                    curCount++;
                }
            }

            cartPanel.SetDesc(Singleton<StringTableReader>.instance.GetItem("today_left_exp_count", string.Format("{0}/{1}", Mathf.Max(0,m_expInfo.nResetTimes - curCount), m_expInfo.nTotalTimes)));
        }
    }

    /// <summary>
    /// Asks the server to delete a cart item. The local copy changes only when the reply reports
    /// success.
    /// </summary>
    void Req_DeleteCart(Hashtable data)
    {
        uint iItemId = (uint)data["id"];
        SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Do_Req_DeleteCart((int)iItemId));
    }

    /// <summary>
    /// Removes the item from both cart structures, then resets the panel and refreshes price, badge
    /// and experience text.
    /// </summary>
    private void DeleteCartGoods(uint iItemId)
    {
        if (!m_CartGoods.ContainsKey(iItemId))
            return;

        m_CartGoods.Remove(iItemId);
        int showIndex = m_CartGoodsShowList.IndexOf(iItemId);
        if (showIndex != -1)
            m_CartGoodsShowList.RemoveAt(showIndex);

        CartPanel cartPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<CartPanel>(UIPath.CartPanel);
        if (cartPanel != null)
            cartPanel.ResetGoods(m_CartGoods.Count, true, true);

        UpdateCartPrice();
        UpdateCartCount ();
        UpdateCartExpInfo();
	}

    /// <summary>
    /// Prices only the displayed cart rows and starts the purchase through the funds check, which
    /// may wait for a confirm box.
    /// </summary>
    void Req_BuyCartGoods()
    {
        if (m_CartGoods.Count <= 0) return;

        //整理出道具和数量的list
        Dictionary<uint, uint> goods = new Dictionary<uint, uint>();
        foreach (var id in m_CartGoodsShowList)
        {
            if (!m_CartGoods.ContainsKey(id))
            {
                continue;
			}
			goods.Add((uint)m_CartGoods[id].nItemID, m_CartGoods[id].nQuantity);
        }

        Dictionary<AssetType, int> assetNeeds = GetGoodsPriceEx(goods);
        if (!CheckEnoughAsset_AndAction(assetNeeds, () =>
                { 
                    SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Do_Req_BuyCartGoods());
                }))
        {
            return;
        }
    }

    /// <summary>
    /// Sends every m_CartGoods entry as is. After success each item is deleted from the server cart
    /// and from the try-ons, and the local cart is cleared. The delete replies arrive later and
    /// find nothing left to remove locally.
    /// </summary>
    IEnumerator Do_Req_BuyCartGoods()
    {
        var req = new PDBBuyReq
        {
            nRoleID = SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.publicInfo.RoleID,
        };

        foreach (var goods in m_CartGoods)
        {
            req.arrGoodsInfo.Add(goods.Value);
        }

        var net = new WaitForResp<PDBBuyReq, PDBBuyResp>(req, true);
        yield return SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(net);
        if (net.error == null)
        {
            Resp_Buy(net.resp, req.buyType);

            foreach (var goods in m_CartGoods)
            {
                SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Do_Req_DeleteCart((int)goods.Value.nItemID));
                m_TryGoods[m_eGender].Remove((uint)goods.Value.nItemID);
            }
            T_UpdateList<StorePanel>(UIPath.StorePanel, false);

            UpdateTryCount ();

            m_CartGoods.Clear();
            UpdateCartCount ();

            ExitCartPanel();
        }
    }

	/// <summary>
	/// Fills one cart row. Count goods pass their count as both index and quantity. Timed goods
	/// disable the one-day option when no experience is left or the item was already experienced; a
	/// one-day quantity is then moved to seven days locally. Durations without a price are
	/// disabled.
	/// </summary>
	private void ShowCartGoods(int index, int deIndex)
	{
		if (index < 0 || index >= m_CartGoodsShowList.Count)
			return;

        uint itemId = m_CartGoodsShowList[index];
        if (!m_CartGoods.ContainsKey(itemId))
            return;
        ItemExtra goods = m_CartGoods[itemId];
        
        //购物车中的不判断限时商品的下架时间了 购物车有就设计成能买

        GoodsData goodsTable = Singleton<GoodsReader>.instance.GetItem(itemId);
        if (goodsTable == null || goodsTable.item == null)
            return;

        // One flag per Time_IndexToQuantity entry, sent to the panel to grey out that duration.
        bool[] disabel = new bool[4];
        int dataIndex = -1;
        int dataQuantity = 0;
        bool bTime = false;
        // 特殊判断
        if (goodsTable.item.useMeans == GoodsUseMeans.EnmUseMeans_Count || goodsTable.item.useMeans == GoodsUseMeans.EnmUseMeans_Trigger
            || goodsTable.item.useMeans == GoodsUseMeans.EnmUseMeans_DayTimeProps || goodsTable.item.useMeans == GoodsUseMeans.EnmUseMeans_WeekTimeProps || goodsTable.item.useMeans == GoodsUseMeans.EnmUseMeans_MouthTimeProps)
        {
            uint test = goods.nQuantity;
            dataIndex = (int)test;
            dataQuantity = (int)test;
        }
        else if (goodsTable.item.useMeans == GoodsUseMeans.EnmUseMeans_Time)
        {
            bTime = true;

            foreach (var one in StoreProxy.Time_IndexToQuantity)
            {
                // Matches only the one-day entry, the one governed by the experience quota.
                if (one.Value == StoreProxy.Time_IndexToQuantity[0]) 
                {
                    disabel[one.Key] = m_expInfo.nResetTimes <= 0 || m_expInfo.arrItemID.Contains((int)itemId);
                    if (disabel[one.Key] && one.Value == (int)goods.nQuantity)
                    {
                        goods.nQuantity = (uint)StoreProxy.Time_IndexToQuantity[1]; //满额数量 刷新商城价格列表时 价格与数量显示正确
                    }
                }
                else
                {
                    PriceVO p = goodsTable.getPriceByQuantity((uint)one.Value);
                    if (p == null)
                    {
                        disabel[one.Key] = true;
                    }
                }

                // Picks the entry whose seconds equal the cart quantity. A quantity matching none
                // keeps index -1 and quantity 0.
                if (one.Value == (int)goods.nQuantity)
                {
                    dataIndex = one.Key;
                    dataQuantity = one.Value;
                }
            }
        }
        else //NULL的情况
        {
            DebugerLog.LogError(" which usemeans on this goods? id = " + itemId);

            uint test = goods.nQuantity; 
            dataIndex = (int)test;
            dataQuantity = (int)test;
        }

		CartPanel cartPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<CartPanel> (UIPath.CartPanel);
        if (cartPanel == null)
            return;

        Dictionary<AssetType, int> kCartPrice = GetMoneyGoodsPrice(goodsTable, dataQuantity);
        string iconPath = StoreProxy.GetItemIconPath(goodsTable.item);
        string assetName = StoreProxy.GetGoodsMoneySprite(goodsTable);
        int[] times = new int[] { StoreProxy.Time_IndexToQuantity[0], StoreProxy.Time_IndexToQuantity[1], StoreProxy.Time_IndexToQuantity[2], StoreProxy.Time_IndexToQuantity[3] };
        cartPanel.SetGoodTimeInfo(index, times, StoreProxy.ms_defaultTimeDescs, disabel);

		string name = StoreProxy.GetItemName (goodsTable.item);
        string avatarIconSpriteName = StoreProxy.GetItemRaritySpriteEx(itemId);

        cartPanel.SetGood(index, goodsTable.item.Id, name, avatarIconSpriteName, iconPath, kCartPrice, bTime, dataIndex, true);
    }

    /// <summary>
    /// 本地立即验证！！！
    /// </summary>
    /// <param name="index"></param>
    /// <param name="iItemId"></param>
    /// <param name="priceIndex"></param>
    /// <returns></returns>
    bool CartPrevQuantityChanged(int index, uint iItemId, int priceIndex)
    {
        //优化：每次修改都预验证次数
        if (priceIndex == Time_IndexToQuantity[0])
        {
            int curCount = 0;
            foreach (var all in m_CartGoods)
            {
                if (all.Value.nQuantity == (uint)Time_IndexToQuantity[0])
                {
                    if (all.Key == iItemId) continue;
                    curCount++;
                }
            }

            if (curCount != 0 && curCount >= m_expInfo.nResetTimes)
            {
                Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("not_enough_experience"));
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Sends the new quantity to the server. The local cart changes only in Req_AddCart after
    /// success.
    /// </summary>
    void CartQuantityChanged(int index, uint iItemId, int priceIndex)
    {
        SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Req_AddCart(index, (int)iItemId, priceIndex));
    }

    /// <summary>
    /// count is a change, not a total. The new total is clamped to 1 to 9999999, so one unit minus
    /// one becomes 0 and is raised to 1.
    /// </summary>
    void CartNumberChanged(int index, int count)
    {
        if (index < 0 || index >= m_CartGoodsShowList.Count)
            return;

        uint itemId = m_CartGoodsShowList[index];
        if (!m_CartGoods.ContainsKey(itemId))
            return;

        ItemExtra goods = m_CartGoods[itemId];
        count = (int)goods.nQuantity + count;
        count = Mathf.Clamp(count, 1, 9999999);

        SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Req_AddCart(index, (int)itemId, count));
    }

    /// <summary>
    /// Applies a quantity the server accepted, then redraws the row and refreshes price and
    /// experience text.
    /// </summary>
    void RespCartQuantityChanged(int index, uint itemId, int quantity)
    {
        if (m_CartGoods.ContainsKey(itemId))
        {
            ItemExtra goods = m_CartGoods[itemId];
            goods.nQuantity = (uint)quantity;
        }
        this.ShowCartGoods(index, -1);
        UpdateCartPrice();
        UpdateCartExpInfo();
    }

    /// <summary>
    /// Opens the number board for a row. The item is looked up again at confirm time, so an item
    /// deleted meanwhile is ignored. Empty input counts as 1, and the value is clamped like
    /// CartNumberChanged.
    /// </summary>
    void CartNumberInput(int index, Vector3 pos)
    {
        if (index < 0 || index >= m_CartGoodsShowList.Count)
            return;

        Singleton<NumberBoardProxy>.instance.BeginNumber(3, string.Empty, pos, new Vector3(30, 30, 0), (string count) =>
        {
            uint itemId = m_CartGoodsShowList[index];
            if (!m_CartGoods.ContainsKey(itemId))
                return;

            if (count == string.Empty)
                count = "1";
            int number = int.Parse(count);
            number = Mathf.Clamp(number, 1, 9999999);
            SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Req_AddCart(index, (int)itemId, number));
        }, null);
    }

    /// <summary>
    /// Adds goods at their default quantity. Index -1 means there is no cart row to redraw yet.
    /// </summary>
    void AddCart(Hashtable data)
    {
		uint id = (uint)data ["id"];
        GoodsData goodsTable = Singleton<GoodsReader>.instance.GetItem(id);
        if (goodsTable == null || goodsTable.item == null)
            return;

        int count = GetDefaultQuantity(goodsTable);
		SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Req_AddCart(-1, (int)id, count));
    }

    void UpdateCartCount()
    {
        if (m_storePanel != null)
        {
            if (m_CartGoods.Count > 0)
                m_storePanel.SetCartCount(m_CartGoods.Count.ToString());
            else
                m_storePanel.SetCartCount(string.Empty);
        }
    }

    /// <summary>
    /// With an empty local cart, this only fetches the server cart and does not open the panel.
    /// Otherwise the static cart actions are bound again, replacing earlier handlers, before the
    /// panel opens.
    /// </summary>
    void GotoCart()
    {
        if (m_CartGoods.Count <= 0)
        {
            SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Req_GetCart());
            return;
        }

        CartPanel.Action_Delete = Req_DeleteCart;
        CartPanel.Action_ShowAsk = ClickShowAskCartGoods;
        CartPanel.Action_ShowSend = ClickShowSendCartGoods;
        CartPanel.Action_Buy = () =>
        {
            Req_BuyCartGoods();
        };
        CartPanel.Action_ShowCartGoods = ShowCartGoods;
        CartPanel.Action_QuantityChange = CartQuantityChanged;
        CartPanel.Action_PrevQuantityChange = CartPrevQuantityChanged;
        CartPanel.Action_NumberChanged = CartNumberChanged;
        CartPanel.Action_BegingInput = CartNumberInput;

        SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.CartPanel, (GameObject go) =>
            {
                UpdateCart();
            });
    }

    /// <summary>
    /// Rebuilds the row order from m_CartGoods. Entries without goods rows are deleted on the
    /// server. One-day entries beyond the remaining experience count become seven days and are sent
    /// again: with 1 use left, the first is kept and the second converted. Send and ask follow the
    /// "AskAndSend" toggle.
    /// </summary>
    private void UpdateCart()
    {
        CartPanel cartPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<CartPanel>(UIPath.CartPanel);
        if (cartPanel == null)
            return;

        m_CartGoodsShowList.Clear();
        int iCurCount = 0;

        foreach (var cart in m_CartGoods)
        {
            GoodsData goodsTable = Singleton<GoodsReader>.instance.GetItem((uint)cart.Value.nItemID);
            if (goodsTable == null || goodsTable.item == null)
            {
                SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Do_Req_DeleteCart(cart.Value.nItemID));
                continue;
            }

            if (cart.Value.nQuantity == StoreProxy.Time_IndexToQuantity[0])
            { 
                //大于就替换成7天 否则1天的数量前面的钱都浪费了
                if (iCurCount >= m_expInfo.nResetTimes)
                {
                    cart.Value.nQuantity = (uint)StoreProxy.Time_IndexToQuantity[1];
                    // The count before this entry's Add is the row index the entry is about to
                    // get.
                    SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Req_AddCart(m_CartGoodsShowList.Count, cart.Value.nItemID, (int)cart.Value.nQuantity));
                }
                iCurCount++;
            }

            m_CartGoodsShowList.Add(cart.Key);
        }

        cartPanel.ResetGoods(m_CartGoodsShowList.Count, false, false);
        UpdateCartPrice();
        UpdateCartExpInfo();

		bool bSendable = Singleton<ModuleToggleReader>.instance.GetItem("AskAndSend");
		cartPanel.SetSendActive (bSendable);
		cartPanel.SetAskActive (bSendable);
    }

    #region Cart - buy

    /// <summary>
    /// Opens the pay panel for the current try-ons, with delete and success handlers suited to the
    /// store.
    /// </summary>
    void GotoPay()
    {
		DoGotoPayGoods(DeletePayGoods, Success_BuyAvatar, null, true, true); 
    }

    #endregion

    #region ask for

    /// <summary>
    /// Shows the profile of the asker in the current ask-for notification.
    /// </summary>
    void AskForDetailInfo()
    {
        if (m_curAskForNoti != null)
        {
            //dispatch show player info
            SingletonMonoBehaviour<RoleManager>.instance.ShowPlayerInfo(m_curAskForNoti.stAskerPublicInfo.nRoleID);
        }
    }

    /// <summary>
    /// Sends a refusal and closes the ask panel right away, without waiting for the reply.
    /// </summary>
    void AskForReject()
    {
        SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Req_AnswerAskFor(false));
        SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.AskForPanel);
    }

    /// <summary>
    /// Accepts, then gives the requested goods as a reward tied to the request's transaction id.
    /// Req_Give closes the panel on success.
    /// </summary>
    void AskForPay()
    {
        if (m_curAskForNoti == null) return;

        SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Req_AnswerAskFor(true));
        SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Req_Give(m_curAskForNoti.arrGoodsInfo, m_curAskForNoti.stAskerPublicInfo.nRoleID,
            m_curAskForNoti.szMsg, GiveType.EnmGiveType_Reward, m_curAskForNoti.szAskTransID));
    }

    /// <summary>
    /// Adds the asker to the ignore list when state is true and not yet listed; in every other case
    /// removes the asker.
    /// </summary>
    void AskForIngore(bool state)
    {
        if (m_curAskForNoti == null) return;

        if (state && !m_AskForIngores.Contains(m_curAskForNoti.stAskerPublicInfo.nRoleID))
        {
            m_AskForIngores.Add(m_curAskForNoti.stAskerPublicInfo.nRoleID);
        }
        else
        {
            m_AskForIngores.Remove(m_curAskForNoti.stAskerPublicInfo.nRoleID);
        }
    }

    /// <summary>
    /// Shows an incoming request: lists its goods and totals their price with bind money folded
    /// into money. The asker is named by friend nickname, or by role name when no nickname exists.
    /// </summary>
    public void ShowAskForInfo(PDBAskForNoti noti)
    {
        if (noti == null) return;
        m_curAskForNoti = noti;

        SingletonBehaviour<UIManager>.instance.AddPanelStartAsync<AskForPanel>(UIPath.AskForPanel, (panel) =>
        {
            panel.m_Goods.Action_ShowItems = AskForShowItems;
            m_AskFors.Clear();
            m_AskFors.AddRange(noti.arrGoodsInfo);
            panel.m_Goods.ResetContent(m_AskFors.Count, false, false);

            // show others
            Dictionary<uint, uint> goods = new Dictionary<uint, uint>();
            foreach (var kv in m_curAskForNoti.arrGoodsInfo)
            {
                goods.Add((uint)kv.nItemID, kv.nQuantity);
            }
            Dictionary<AssetType, int> assetNeeds = GetGoodsPriceEx(goods);

            // Moving the bind share into money changes a value of the map being enumerated, which
            // invalidates the enumerator; the break right after is therefore required. Example: 50
            // money and 200 bind become 250 money.
            foreach( var one in assetNeeds ) //将游戏币折合人民币
            {
                if(one.Key == AssetType.AssetBindMoney) //游戏币
                {
                    assetNeeds[AssetType.AssetBindMoney] = 0;
                    assetNeeds[AssetType.AssetMoney] += one.Value;
                    break;
                }
            }

            string moneySprite = Singleton<StringTableReader>.instance.GetItem("send_money_desc", SingletonMonoBehaviour<RoleManager>.instance.payMoney);

            string name = SingletonMonoBehaviour<FriendManager>.instance.GetFriendNickName(noti.stAskerPublicInfo.nRoleID);
            if(string.IsNullOrEmpty(name))
            {
                name = noti.stAskerPublicInfo.szRoleName;
            }
            panel.SetInfo(name, m_curAskForNoti.szMsg, (assetNeeds.ContainsKey(AssetType.AssetMoney) ? assetNeeds[AssetType.AssetMoney] : 0).ToString(), moneySprite);
        });

    }

    /// <summary>
    /// Fills one row of an ask-for request. For timed goods only the requested duration stays
    /// enabled and selected. Prices have bind money folded into money, and counts cannot be
    /// changed.
    /// </summary>
    void AskForShowItems(WrapContentImpl<PayGoodsItem> impl, int index, int deIndex)
    {
        if (index < 0 || index >= m_AskFors.Count) return;

        // 只处理此物品的个数、可选择金额、颜色、名称
        PayGoodsItemVo itemVo = new PayGoodsItemVo();
        itemVo.index = index;
        itemVo.bDeteleable = false;

        uint iItemId = (uint)m_AskFors[index].nItemID;

        GoodsData goodsTable = Singleton<GoodsReader>.instance.GetItem(iItemId);
        if (goodsTable == null || goodsTable.item == null)
            return;
        // 特殊判断
        bool[] disabel = new bool[4];
        int dataIndex = 0;

        if (goodsTable.item.useMeans == GoodsUseMeans.EnmUseMeans_Count || goodsTable.item.useMeans == GoodsUseMeans.EnmUseMeans_Trigger
            || goodsTable.item.useMeans == GoodsUseMeans.EnmUseMeans_DayTimeProps || goodsTable.item.useMeans == GoodsUseMeans.EnmUseMeans_WeekTimeProps || goodsTable.item.useMeans == GoodsUseMeans.EnmUseMeans_MouthTimeProps)
        {
            itemVo.iSelectedQuantity = (int)m_AskFors[index].nQuantity;
            dataIndex = (int)m_AskFors[index].nQuantity;
        }
        else if (goodsTable.item.useMeans == GoodsUseMeans.EnmUseMeans_Time)
        {
            itemVo.bTimeItem = true;
            for (int i = 0; i < Time_IndexToQuantity.Count; ++i)
            {
                PriceVO p = goodsTable.getPriceByQuantity((uint)Time_IndexToQuantity[i]);
                if (p == null || Time_IndexToQuantity[i] != (int)m_AskFors[index].nQuantity)
                {
                    disabel[i] = true;
                }
                if (Time_IndexToQuantity[i] == (int)m_AskFors[index].nQuantity)
                {
                    itemVo.iSelectedQuantity = i;
                    dataIndex = Time_IndexToQuantity[i];
                }
            }
        }
        else //NULL
        {
            DebugerLog.LogError(" which usemeans on this goods? id = " + iItemId);
            itemVo.iSelectedQuantity = (int)m_AskFors[index].nQuantity;
            dataIndex = (int)m_AskFors[index].nQuantity;
        }

        itemVo.icon = StoreProxy.GetItemIconPath(goodsTable.item);
        itemVo.kGoodsPrices = GetMoneyGoodsPrice(goodsTable, dataIndex);
        foreach (var one in itemVo.kGoodsPrices)
        {
            if (one.Key == AssetType.AssetBindMoney)
            {
                itemVo.kGoodsPrices[AssetType.AssetBindMoney] = 0;
                itemVo.kGoodsPrices[AssetType.AssetMoney] += one.Value;
                break;
            }
        }
        itemVo.times = new int[] { StoreProxy.Time_IndexToQuantity[0], StoreProxy.Time_IndexToQuantity[1], StoreProxy.Time_IndexToQuantity[2], StoreProxy.Time_IndexToQuantity[3] };
        itemVo.descs = StoreProxy.ms_defaultTimeDescs;
        itemVo.grays = disabel;
		itemVo.name = StoreProxy.GetItemName (goodsTable.item);
		itemVo.rarity = StoreProxy.GetItemRaritySpriteEx(iItemId);

        itemVo.bSelectable = true;
        itemVo.bCountChangeable = false;
        itemVo.iItemId = goodsTable.item.Id;
        impl.SetItem(index, itemVo);
    }

    /// <summary>
    /// Also bound as the pay panel's exit action, although it destroys only the cart panel.
    /// </summary>
    private void ExitCartPanel()
    {
        SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.CartPanel);
	}

    private void Noti_BuyAvatar(List<ItemUnit> addeds_)
    {
        // 更新可保存的装扮数据
        UpdateSavedAvatars(addeds_);
    }

    /// <summary>
    /// Merges newly bought items into the saved outfit. Items are walked from last to first and
    /// kept unless they conflict with one already kept, so the later conflicting item wins. Each
    /// kept cloth or beauty item replaces conflicting saved items. Base parts are filled before the
    /// request is sent, and nothing is sent unless something was added.
    /// </summary>
    public void UpdateSavedAvatars(List<ItemUnit> addeds)
    {
        // 过滤相互依赖的物品
        List<ItemUnit> limiteds = new List<ItemUnit>();
        for (int i = addeds.Count - 1; i >= 0; --i)
        {
            ItemData item = Singleton<ItemReader>.instance.GetItem((uint)addeds[i].nItemID);
            if (item == null) continue;
            
            bool bRm = false;
            for (int k = 0; k < limiteds.Count; ++k)
            {
                ItemData item2 = Singleton<ItemReader>.instance.GetItem((uint)limiteds[k].nItemID);
                if (item2 == null) continue;
                
                if (item.IsIntersect(item2))
                {
                    bRm = true;
                    break;
                }
            }

            if (!bRm)
            {
                limiteds.Add(addeds[i]);
            }
        }

        bool bChanged = false;

        var playerData = SingletonMonoBehaviour<RoleManager>.instance.myPlayerData;
        Dictionary<UInt64, AvatarItem> tempList = new Dictionary<UInt64, AvatarItem>();

        foreach (var avatar in playerData.publicInfo.AvatrInfo.arrAvatarItem)
        {
            Util.TryAddValue<UInt64, AvatarItem>(tempList, avatar.nItemInsID, avatar);
        }
        foreach (var item in limiteds)
        {
            ItemData itemData = Singleton<ItemReader>.instance.GetItem((uint)item.nItemID);
            if (itemData == null) continue;
            if (!(itemData.isCloth || itemData.isBeauty)) continue;
            
            // The new instance is added inside this loop, so a player with no saved avatar items
            // gets nothing added.
            foreach (var avatar in playerData.publicInfo.AvatrInfo.arrAvatarItem)
            {
                ItemData avatarData = Singleton<ItemReader>.instance.GetItem((uint)avatar.nItemID);
                if (avatarData == null) continue;

                if (itemData.IsIntersect(avatarData))
                {
                    tempList.Remove(avatar.nItemInsID);
                    if (!tempList.ContainsKey(item.nItemInsID))
                    {
                        bChanged = true;
                        AvatarItem newAvatar = new AvatarItem();
                        newAvatar.nItemInsID = item.nItemInsID;
                        tempList.Add(item.nItemInsID, newAvatar);
                    }
                }
                else
                {
                    // 默认值
                    if (!tempList.ContainsKey(item.nItemInsID))
                    {
                        bChanged = true;
                        AvatarItem newAvatar = new AvatarItem();
                        newAvatar.nItemInsID = item.nItemInsID;
                        tempList.Add(item.nItemInsID, newAvatar);
                    }
                }
            }
        }

        if (!bChanged) return;

        List<AvatarItem> toSave = new List<AvatarItem>();
        foreach (var save in tempList)
        {
            toSave.Add(save.Value);
        }
        // 添加默认部位
        ItemProxy.PaddingBaseAvatarPart(toSave);

        Singleton<ItemProxy>.instance.Req_UpdateAvatar(toSave);
    }

	/// <summary>
	/// After a successful pay-panel purchase, the panel closes and all try-ons are cleared and
	/// unmarked.
	/// </summary>
	void Success_BuyAvatar()
	{
        SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.PayGoodsPanel);
		ResetTryWidget ();
	}

    /// <summary>
    /// Rebuilds the buyable list with the same filters as TryOnBuyableCount, so the pay rows and
    /// the badge agree.
    /// </summary>
    void UpdatePayGoodsList(bool rePos)
    {
        PayGoodsPanel payPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<PayGoodsPanel>(UIPath.PayGoodsPanel);
        if (payPanel == null)
            return;

        m_PayGoodsList.Clear();

        foreach (var kvp in m_TryGoods[m_eGender])
        {
            GoodsData goodsTable = Singleton<GoodsReader>.instance.GetItem(kvp.Key);
            if (goodsTable == null || goodsTable.item == null) continue;

            if (goodsTable.isOutOfSale) continue; //限时 过滤在试穿中也不能购买的

            if ((int)kvp.Key == PhysicalBuyProxy.stamina) continue; //体力本来就不是通过商城购买

            m_PayGoodsList.Add(goodsTable.item.Id);
        }

        payPanel.m_Goods.ResetContent(m_PayGoodsList.Count, rePos, false);
    }

	/// <summary>
	/// Does nothing when no try-on is buyable. The static pay actions are bound before opening, and
	/// the success callback is stored only when the panel finishes opening. Buying and asking are
	/// enabled only when viewing the role's own gender.
	/// </summary>
	public void DoGotoPayGoods(Action<Hashtable> ActionDelete,  Action successBuy=null, Action clickBuy=null, bool bSend = true, bool bAsk = true)
    {
        //滤去限时道具后
        int buyableCount = TryOnBuyableCount();
        if (buyableCount <= 0)
            return;

        PayGoodsPanel.Action_Exit = ExitCartPanel;
        PayGoodsPanel.Action_Delete = ActionDelete;
        PayGoodsPanel.Action_PrevQuantityChange = PayGoodsPrevQuantityChanged;
        PayGoodsPanel.Action_QuantityChange = PayGoodsQuantityChanged;
        PayGoodsPanel.Action_ShowSend = ClickShowSendPayGoods;
        PayGoodsPanel.Action_ShowAsk = ClickShowAskPayGoods;
        PayGoodsPanel.Action_Buy =  clickBuy != null ? clickBuy : Req_BuyPayGoods;
        PayGoodsPanel.Action_NumberChanged = PayGoodsNumberChanged;
        PayGoodsPanel.Action_BegingInput = PayGoodsNumberInput;

        SingletonBehaviour<UIManager>.instance.AddPanelStartAsync(UIPath.PayGoodsPanel, (GameObject go) =>
            {
                m_BuyCallback = successBuy;
                PayGoodsPanel payPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<PayGoodsPanel>(UIPath.PayGoodsPanel);
                payPanel.m_Goods.Action_ShowItems = ShowPayGoodsX;

                //store only buyable on same gender
                payPanel.SetBuyable(m_eGender == SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.publicInfo.Gender);
                payPanel.SetAskable(m_eGender == SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.publicInfo.Gender);

                UpdatePayGoodsList(true);
                UpdatePayGoodsPrice();
                UpdatePayGoodsExpInfo();

				bool bSendable = Singleton<ModuleToggleReader>.instance.GetItem("AskAndSend");
				payPanel.SetSendActive (bSendable);
				payPanel.SetAskActive (bSendable);
            });
    }

    /// <summary>
    /// Redraws one pay row through the panel's wrap content, or does nothing if the panel is
    /// closed.
    /// </summary>
    private void ShowPayGoods(int index, int deIndex)
    {
        PayGoodsPanel payPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<PayGoodsPanel>(UIPath.PayGoodsPanel);
        if (payPanel == null)
            return;

        ShowPayGoodsX(payPanel.m_Goods, index, deIndex);
    }

    /// <summary>
    /// Fills one pay row from the try-on entry. Timed goods disable the one-day option when no
    /// experience is left or the item was already experienced, and move a one-day quantity to seven
    /// days in the entry itself. Durations without a price are disabled.
    /// </summary>
    private void ShowPayGoodsX(WrapContentImpl<PayGoodsItem> impl, int index, int deIndex)
    {
        if (index < 0 || index >= m_PayGoodsList.Count)
            return;

        // 只处理此物品的个数、可选择金额、颜色、名称
        PayGoodsItemVo itemVo = new PayGoodsItemVo();
        itemVo.index = index;

        uint iItemId = m_PayGoodsList[index];
        if (!m_TryGoods[m_eGender].ContainsKey(iItemId))
            return;

        TryGoods tryGoods = m_TryGoods[m_eGender][iItemId];

        GoodsData goodsTable = Singleton<GoodsReader>.instance.GetItem(iItemId);
        if (goodsTable == null || goodsTable.item == null)
            return;
        // 特殊判断
        bool[] disabel = new bool[4];
		int dataIndex = 0;

        if (goodsTable.item.useMeans == GoodsUseMeans.EnmUseMeans_Count || goodsTable.item.useMeans == GoodsUseMeans.EnmUseMeans_Trigger
            || goodsTable.item.useMeans == GoodsUseMeans.EnmUseMeans_DayTimeProps || goodsTable.item.useMeans == GoodsUseMeans.EnmUseMeans_WeekTimeProps || goodsTable.item.useMeans == GoodsUseMeans.EnmUseMeans_MouthTimeProps)
        {
            itemVo.iSelectedQuantity = tryGoods.iQuantity;
            dataIndex = tryGoods.iQuantity;
        }
        else if (goodsTable.item.useMeans == GoodsUseMeans.EnmUseMeans_Time)
        { //是时间型的
            itemVo.bTimeItem = true;
            for (int i = 0; i < Time_IndexToQuantity.Count; ++i)
            {
                if (Time_IndexToQuantity[i] == Time_IndexToQuantity[0])
                {
                    disabel[i] = m_expInfo.nResetTimes <= 0 || m_expInfo.arrItemID.Contains((int)iItemId);

                    if (disabel[i] && Time_IndexToQuantity[i] == tryGoods.iQuantity)
                    {
                        tryGoods.iQuantity = Time_IndexToQuantity[1]; //满额数量 刷新商城价格列表时 价格与数量显示正确
                    }
                }
                else
                {
                    PriceVO p = goodsTable.getPriceByQuantity((uint)Time_IndexToQuantity[i]);
                    if (p == null)
                    {
                        disabel[i] = true;
                    }
                }
                if (Time_IndexToQuantity[i] == tryGoods.iQuantity)
                {
                    itemVo.iSelectedQuantity = i;
                    dataIndex = Time_IndexToQuantity[i];
                }
            }
        }
        else
        {
            DebugerLog.LogError(" which usemeans on this goods? id = " + iItemId);
            itemVo.iSelectedQuantity = tryGoods.iQuantity;
            dataIndex = tryGoods.iQuantity;
        }

        itemVo.icon = StoreProxy.GetItemIconPath(goodsTable.item);
        itemVo.kGoodsPrices = GetMoneyGoodsPrice(goodsTable, dataIndex);

        itemVo.times = new int[] { StoreProxy.Time_IndexToQuantity[0], StoreProxy.Time_IndexToQuantity[1], StoreProxy.Time_IndexToQuantity[2], StoreProxy.Time_IndexToQuantity[3] };
        itemVo.descs = StoreProxy.ms_defaultTimeDescs;
        itemVo.grays = disabel;
		itemVo.name = StoreProxy.GetItemName (goodsTable.item);
		itemVo.rarity = StoreProxy.GetItemRaritySpriteEx(iItemId);

        itemVo.bSelectable = true;
        itemVo.iItemId = goodsTable.item.Id;
        impl.SetItem(index, itemVo);
    }

    /// <summary>
    /// Totals buyable try-ons at their chosen quantities, using the same filters as
    /// UpdatePayGoodsList.
    /// </summary>
    private void UpdatePayGoodsPrice()
    {
        PayGoodsPanel payPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<PayGoodsPanel>(UIPath.PayGoodsPanel);
        if (payPanel == null)
            return;

        Dictionary<uint, uint> goods = new Dictionary<uint, uint>();
        foreach (var gd in m_TryGoods[m_eGender])
        {
            GoodsData goodsTable = Singleton<GoodsReader>.instance.GetItem(gd.Key);
            if (goodsTable == null || goodsTable.item == null) continue;

            if (goodsTable.isOutOfSale) continue; //限时 过滤在试穿中也不能购买的

            if ((int)gd.Key == PhysicalBuyProxy.stamina) continue; //体力本来就不是通过商城购买

            goods.Add(gd.Key, (uint)gd.Value.iQuantity);
        }

        Dictionary<AssetType, int> assetNeeds = GetGoodsPriceEx(goods);
        payPanel.SetPriceInfo(assetNeeds);
    }

    /// <summary>
    /// iCartIndex must be a valid m_PayGoodsList position and the pay panel must be open, because
    /// neither is checked here.
    /// </summary>
    public void DoDeletePayGoods(int iCartIndex)
    {
        m_PayGoodsList.RemoveAt(iCartIndex);
        PayGoodsPanel payPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<PayGoodsPanel>(UIPath.PayGoodsPanel);
        payPanel.m_Goods.ResetContent(m_PayGoodsList.Count, true, true);

        UpdatePayGoodsPrice();
        UpdatePayGoodsExpInfo();
	}

    /// <summary>
    /// Remaining experience equals nResetTimes minus try-ons at the one-day quantity: 2 left with 1
    /// such try-on shows "1/total".
    /// </summary>
    private void UpdatePayGoodsExpInfo()
    {
        PayGoodsPanel payPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<PayGoodsPanel>(UIPath.PayGoodsPanel);
        if (payPanel == null)
            return;
        if (m_expInfo.nResetTimes <= 0)
            payPanel.SetDesc(string.Empty);
        else
        {
            int curCount = 0;
            foreach (var all in m_TryGoods[m_eGender])
            {
                if (all.Value.iQuantity == Time_IndexToQuantity[0])
                {
                    curCount++;
                }
            }

            payPanel.SetDesc(Singleton<StringTableReader>.instance.GetItem("today_left_exp_count", string.Format("{0}/{1}", m_expInfo.nResetTimes - curCount, m_expInfo.nTotalTimes)));
        }
    }

    /// <summary>
    /// Removes the try-on, takes the item off without resetting and refills default parts. Then the
    /// store cells, pay list and badge are refreshed.
    /// </summary>
    void DeletePayGoods(Hashtable data)
    {
        int iCartIndex = (int)data ["index"];
		uint iItemId = (uint)data ["id"];

        if (m_TryGoods[m_eGender].ContainsKey(iItemId))
        {
            m_TryGoods[m_eGender].Remove(iItemId);

            if (m_CurPlayer != null)
            {
                TakeOff(m_CurPlayer, iItemId, false);
                PaddingDefaultPart(m_CurPlayer, m_CurPlayer.GetAllAvatar());
            }
        }

        //商店中
        T_UpdateList_Fast<StorePanel>(UIPath.StorePanel, false);
        DoDeletePayGoods(iCartIndex);
		UpdateTryCount ();
    }

    /// <summary>
    /// Adds a change to the try-on count, clamped to 1 to 9999999, then redraws the row and price.
    /// </summary>
    private void PayGoodsNumberChanged(int index, int count)
    {
        if (index < 0 || index >= m_PayGoodsList.Count)
            return;

        uint itemId = m_PayGoodsList[index];
        if (!m_TryGoods[m_eGender].ContainsKey(itemId))
            return;

        TryGoods tryGoods = m_TryGoods[m_eGender][itemId];
        tryGoods.iQuantity = Mathf.Clamp(tryGoods.iQuantity + count, 1, 9999999);

        ShowPayGoods(index, -1);
        UpdatePayGoodsPrice();
    }

    /// <summary>
    /// Same as PayGoodsNumberInput's cart counterpart, but the clamped value is also written back
    /// to the board so it shows what was stored.
    /// </summary>
    void PayGoodsNumberInput(int index, Vector3 pos)
    {
        if (index < 0 || index >= m_PayGoodsList.Count)
            return;

        Singleton<NumberBoardProxy>.instance.BeginNumber(3, string.Empty, pos, new Vector3(30, 30, 0), (string count) =>
        {
            uint itemId = m_PayGoodsList[index];
            if (!m_TryGoods[m_eGender].ContainsKey(itemId))
                return;

            TryGoods tryGoods = m_TryGoods[m_eGender][itemId];
            if (count == string.Empty)
                count = "1";
            int number = int.Parse(count);
            tryGoods.iQuantity = Mathf.Clamp(number, 1, 9999999);
            Singleton<NumberBoardProxy>.instance.SetNumber(tryGoods.iQuantity.ToString());

            ShowPayGoods(index, -1);
            UpdatePayGoodsPrice();
        }, null);
    }

    /// <summary>
    /// Pay-panel counterpart of CartPrevQuantityChanged, counting other try-ons at the one-day
    /// quantity. It only checks and never changes the quantity.
    /// </summary>
    bool PayGoodsPrevQuantityChanged(int index, uint iItemId, int priceIndex)
    {
        //优化：每次修改都预验证次数
        if (priceIndex == Time_IndexToQuantity[0])
        {
            int curCount = 0;
            foreach (var all in m_TryGoods[m_eGender])
            {
                if (all.Value.iQuantity == Time_IndexToQuantity[0])
                {
                    if (all.Key == iItemId) continue;
                    curCount++;
                }
            }

            if (curCount != 0 && curCount >= m_expInfo.nResetTimes)
            {
                Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("not_enough_experience"));
                return false; //时间状态不改变 只检测
            }
        }
        return true;
    }

    /// <summary>
    /// priceIndex carries the quantity itself, in seconds for timed goods, and is stored directly.
    /// </summary>
    void PayGoodsQuantityChanged(int index, uint iItemId, int priceIndex)
    {
        if (m_TryGoods[m_eGender].ContainsKey(iItemId) ) 
        {
            m_TryGoods[m_eGender][iItemId].iQuantity = priceIndex;
        }

        ShowPayGoods(index, -1);
        UpdatePayGoodsPrice();
        UpdatePayGoodsExpInfo();
    }
    #endregion

    /// <summary>
    /// Stores the chosen friend for later asks and shows the name on the ask panel.
    /// </summary>
    void SelectAskFriend()
    {
        SingletonMonoBehaviour<FriendManager>.instance.SelectFriendAction(Singleton<StringTableReader>.instance.GetItem("OK"), (long roleId) =>
        {
            m_AskRoleId = roleId;
            Util.SetString("AskFromRole", m_AskRoleId.ToString(), string.Empty);
            RefreshAskGoodsPage();
        });
    }

    void RefreshAskGoodsPage()
    {
        PayGoodsAskPanel askPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<PayGoodsAskPanel>(UIPath.PayGoodsAskPanel);
        if (askPanel == null) return;

        FriendVO friend = SingletonMonoBehaviour<FriendManager>.instance.GetFriendVO(m_AskRoleId);
        if (friend != null)
        {
            askPanel.SetAskName(friend.NickName);
        }
    }

    void SelectSendFriend()
    {
        SingletonMonoBehaviour<FriendManager>.instance.SelectFriendAction(Singleton<StringTableReader>.instance.GetItem("OK"), (long roleId) =>
        {
            m_SendRoleId = roleId;
            Util.SetString("SendFromRole", m_SendRoleId.ToString(), string.Empty);
            RefreshSendGoodsPage();
        });
    }

    /// <summary>
    /// Prefers the friend's remark name and falls back to the nickname. The money description shows
    /// the player's pay money.
    /// </summary>
    void RefreshSendGoodsPage()
    {
        PayGoodsSendPanel sendPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp <PayGoodsSendPanel>(UIPath.PayGoodsSendPanel);
        if (sendPanel == null) return;

        string remarkName = SingletonMonoBehaviour<FriendManager>.instance.GetFriendNickName(m_SendRoleId);
        if(string.IsNullOrEmpty(remarkName))
        {
            FriendVO friend = SingletonMonoBehaviour<FriendManager>.instance.GetFriendVO(m_SendRoleId);
            if (friend != null)
            {
                sendPanel.SetSendName(friend.NickName);
            }
        }
        else
            sendPanel.SetSendName(remarkName);


        sendPanel.SetMoneyDest(Singleton<StringTableReader>.instance.GetItem("send_money_desc", SingletonMonoBehaviour<RoleManager>.instance.payMoney));
    }

    void ClickShowSendPayGoods()
    {
        PayGoodsPanel kPayGoodsPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<PayGoodsPanel>(UIPath.PayGoodsPanel);
        if (kPayGoodsPanel == null) return;

        Vector3 curScreen = kPayGoodsPanel.GetAskSendScreenPos();

        ShowSendPayGoods(SendPayGoods, curScreen);
    }

    /// <summary>
    /// Loads the saved receiver; a failed parse leaves 0. A zero screen position keeps the panel's
    /// default position.
    /// </summary>
    public void ShowSendPayGoods(Action actionOk, Vector3 screen)
    {
        SingletonBehaviour<UIManager>.instance.AddPanelStartAsync<PayGoodsSendPanel>(UIPath.PayGoodsSendPanel, (PayGoodsSendPanel panel) =>
        {
            PayGoodsSendPanel.Action_DoSend = actionOk;
            PayGoodsSendPanel.Action_SelectSendFriend = SelectSendFriend;
            // load addressee
            string name = Util.GetString("SendFromRole", string.Empty);
            long playerRoleId = 0;
            long.TryParse(name, out playerRoleId);
            m_SendRoleId = playerRoleId;
            RefreshSendGoodsPage();

            if (screen != Vector3.zero)
            {
                panel.SetRootPosition(screen);
            }
        });
    }

    /// <summary>
    /// Builds the gift list from buyable try-ons. Any one-day experience quantity cancels the whole
    /// send with a message.
    /// </summary>
    void SendPayGoods()
    {
        if (m_TryGoods[m_eGender].Count < 0)
        {
            Singleton<MessageBoxManager>.instance.ShowStringTableMessage("not_select_goods");
            return;
        }

        List<ItemExtra> goods = new List<ItemExtra>();

        foreach (var gd in m_TryGoods[m_eGender])
        {
            GoodsData goodsTable = Singleton<GoodsReader>.instance.GetItem(gd.Key);
            if (goodsTable == null || goodsTable.item == null) continue;

            if (goodsTable.isOutOfSale) continue; //限时 过滤在试穿中也不能购买的

            if ((int)gd.Key == PhysicalBuyProxy.stamina) continue; //体力本来就不是通过商城购买

            if (gd.Value.iQuantity == Time_IndexToQuantity[0])
            {
                Singleton<MessageBoxManager>.instance.ShowStringTableMessage("canot_send_experience_goods");
                return;
            }

            ItemExtra itemExtra = new ItemExtra();
            itemExtra.nItemID = (int)gd.Key;
            itemExtra.nQuantity = (uint)gd.Value.iQuantity;

            goods.Add(itemExtra);
        }

        DoSendFor(goods);
    }

	/// <summary>
	/// Requires the receiver to be a known friend. A gender mismatch or any game-coin price cancels
	/// the send. Bind money is folded into money and compared with pay money, and the gift request
	/// starts only after a confirm box.
	/// </summary>
	public void DoSendFor(List<ItemExtra> infos)
    {
        PayGoodsSendPanel kPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp <PayGoodsSendPanel>(UIPath.PayGoodsSendPanel);
        if (kPanel == null) return;

        FriendVO friend = SingletonMonoBehaviour<FriendManager>.instance.GetFriendVO(m_SendRoleId);
        if (friend == null) return;

        Dictionary<uint, uint> goods = new Dictionary<uint, uint>();
        foreach (var info in infos)
        {           
            ItemData itemdata = Singleton<ItemReader>.instance.GetItem((uint)info.nItemID);
            if (itemdata == null)
                continue;

            // 性别是否吻合
            if ((itemdata.Gender & friend.gender) == 0)
            {
                Singleton<MessageBoxManager>.instance.ShowStringTableMessage("gender_not_match");
                return;
            }

            goods.Add((uint)info.nItemID, info.nQuantity);
        }

        Dictionary<AssetType, int> assetNeeds = GetGoodsPriceEx(goods);
        if (assetNeeds.ContainsKey(AssetType.Asset_GCoin))
        {
			Singleton<MessageBoxManager>.instance.ShowStringTableMessage("cannot_send_coin_item");
            return;
        }
        foreach(var one in assetNeeds)
        {
            // The break is required for the same reason as in ShowAskForInfo: changing a value
            // invalidates the enumerator.
            if(one.Key == AssetType.AssetBindMoney)  //游戏币
            {
                assetNeeds[AssetType.AssetBindMoney] = 0;
                assetNeeds[AssetType.AssetMoney] += one.Value;
                break;
            }
        }

        if (assetNeeds.ContainsKey(AssetType.AssetMoney) && assetNeeds[AssetType.AssetMoney] > SingletonMonoBehaviour<RoleManager>.instance.payMoney)
        {
            Singleton<MessageBoxManager>.instance.ShowStringTableMessage("pay_money_not_enough");
            return;
        }

        Singleton<MessageBoxManager>.instance.ShowConfirmBox(Singleton<StringTableReader>.instance.GetItem("confirm_use_paymoney", assetNeeds.ContainsKey(AssetType.AssetMoney) ? assetNeeds[AssetType.AssetMoney] : 0), (MessageBoxManager.Result result) =>
        {
            if (result == MessageBoxManager.Result.OK)
            {
                string msg = kPanel.GetSendDesc();
                SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Req_Give(infos, m_SendRoleId, msg, GiveType.EnmGiveType_Buy, string.Empty));
            }
        }, true);
    }

    void ClickShowAskCartGoods()
    {
        CartPanel kCartPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<CartPanel>(UIPath.CartPanel);
        if (kCartPanel == null) return;

        Vector3 curScreen = kCartPanel.GetAskSendScreenPos();

        ShowAskPayGoods(AskCartGoods, curScreen);
    }

    void ClickShowSendCartGoods()
    {
        CartPanel kCartPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<CartPanel>(UIPath.CartPanel);
        if (kCartPanel == null) return;

        Vector3 curScreen = kCartPanel.GetAskSendScreenPos();

        ShowSendCartGoods(SendCartGoods, curScreen);
    }

    /// <summary>
    /// Unlike ShowSendPayGoods, the position is always applied, even when it is zero.
    /// </summary>
    public void ShowSendCartGoods(Action actionOk, Vector3 pos)
    {
        SingletonBehaviour<UIManager>.instance.AddPanelStartAsync<PayGoodsSendPanel>(UIPath.PayGoodsSendPanel, (PayGoodsSendPanel panel) =>
        {
            PayGoodsSendPanel.Action_DoSend = actionOk;
            PayGoodsSendPanel.Action_SelectSendFriend = SelectSendFriend;
            // load addressee
            string name = Util.GetString("SendFromRole", string.Empty);
            long playerRoleId = 0;
            long.TryParse(name, out playerRoleId);
            m_SendRoleId = playerRoleId;
            RefreshSendGoodsPage();
            panel.SetRootPosition(pos);
        });
    }

    /// <summary>
    /// Builds the gift list from the displayed cart rows, refusing one-day experience quantities.
    /// </summary>
    void SendCartGoods()
    {
        if (m_CartGoodsShowList.Count < 0)
        {
            Singleton<MessageBoxManager>.instance.ShowStringTableMessage("not_select_goods");
            return;
        }

        List<ItemExtra> goods = new List<ItemExtra>();

        foreach (var id in m_CartGoodsShowList)
        {
            if (!m_CartGoods.ContainsKey(id))
                continue;

            //购物车中的不判断限时商品的下架时间了 购物车有就设计成能买
            if (m_CartGoods[id].nQuantity == (int)StoreProxy.Time_IndexToQuantity[0])
            {
                Singleton<MessageBoxManager>.instance.ShowStringTableMessage("canot_send_experience_goods");
                return;
            }

            var itemExtra = new ItemExtra();
            itemExtra.nItemID = (int)m_CartGoods[id].nItemID;
            itemExtra.nQuantity = m_CartGoods[id].nQuantity;
            goods.Add(itemExtra);
        }

        DoSendFor(goods);
    }

    void ClickShowAskPayGoods()
    {
        PayGoodsPanel kPayGoodsPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<PayGoodsPanel>(UIPath.PayGoodsPanel);
        if (kPayGoodsPanel == null) return;

        Vector3 curScreen = kPayGoodsPanel.GetAskSendScreenPos();

        ShowAskPayGoods(AskPayGoods, curScreen);
    }

    /// <summary>
    /// Loads the saved friend to ask and applies the position only when it is not zero.
    /// </summary>
    public void ShowAskPayGoods(Action actionOk, Vector3 pos)
    {
        SingletonBehaviour<UIManager>.instance.AddPanelStartAsync<PayGoodsAskPanel>(UIPath.PayGoodsAskPanel, (PayGoodsAskPanel panel) =>
        {
            PayGoodsAskPanel.Action_DoAsk = actionOk;
            PayGoodsAskPanel.Action_SelectAskFriend = SelectAskFriend;
            // load asker
            string name = Util.GetString("AskFromRole", string.Empty);
            long playerRoleId = 0;
            long.TryParse(name, out playerRoleId);
            m_AskRoleId = playerRoleId;
            RefreshAskGoodsPage();
            if (pos != Vector3.zero)
            {
                panel.SetRootPosition(pos);
            }
        });
    }

    /// <summary>
    /// Builds the ask list from the displayed cart rows, refusing one-day experience quantities.
    /// </summary>
    void AskCartGoods()
    {
        if (m_CartGoodsShowList.Count < 0)
        {
            Singleton<MessageBoxManager>.instance.ShowStringTableMessage("not_select_goods");
            return;
        }

        List<ItemExtra> goods = new List<ItemExtra>();

        foreach (var id in m_CartGoodsShowList)
        {
            if (!m_CartGoods.ContainsKey(id))
                continue;

            //购物车中的不判断限时商品的下架时间了 购物车有就设计成能买
            if (m_CartGoods[id].nQuantity == (int)StoreProxy.Time_IndexToQuantity[0])
            {
                Singleton<MessageBoxManager>.instance.ShowStringTableMessage("canot_ask_experience_goods");
                return;
            }

            var itemExtra = new ItemExtra();
            itemExtra.nItemID = (int)m_CartGoods[id].nItemID;
            itemExtra.nQuantity = m_CartGoods[id].nQuantity;
            goods.Add(itemExtra);
        }

        DoAskFor(goods);
    }

    /// <summary>
    /// Builds the ask list from the try-ons directly, with the same buyable filters and the same
    /// one-day refusal.
    /// </summary>
    void AskPayGoods()
    {
        if (m_PayGoodsList.Count < 0)
        {
            Singleton<MessageBoxManager>.instance.ShowStringTableMessage("not_select_goods");
            return;
        }

        List<ItemExtra> goods = new List<ItemExtra>();

        foreach (var gd in m_TryGoods[m_eGender])
        {
            GoodsData goodsTable = Singleton<GoodsReader>.instance.GetItem(gd.Key);
            if (goodsTable == null || goodsTable.item == null) continue;

            if (goodsTable.isOutOfSale) continue; //限时 过滤在试穿中也不能购买的

            if ((int)gd.Key == PhysicalBuyProxy.stamina) continue; //体力本来就不是通过商城购买

            if (gd.Value.iQuantity == Time_IndexToQuantity[0])
            {
                Singleton<MessageBoxManager>.instance.ShowStringTableMessage("canot_ask_experience_goods");
                return;
            }

            ItemExtra itemExtra = new ItemExtra();
            itemExtra.nItemID = (int)gd.Key;
            itemExtra.nQuantity = (uint)gd.Value.iQuantity;

            goods.Add(itemExtra);
        }

        DoAskFor(goods);
    }

    /// <summary>
    /// Checks only that no goods are priced in game coin; funds are not checked because the asker
    /// does not pay.
    /// </summary>
    public void DoAskFor(List<ItemExtra> infos)
    {
        PayGoodsAskPanel kPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<PayGoodsAskPanel>(UIPath.PayGoodsAskPanel);
        if (kPanel == null) return;
        string msg = kPanel.GetAskDesc();

        Dictionary<uint, uint> goods = new Dictionary<uint, uint>();
        foreach (var info in infos)
        {
            GoodsData goodsdata = Singleton<GoodsReader>.instance.GetItem((uint)info.nItemID);
            if (goodsdata == null)
                continue;
            // 游戏币道具不能求赠
            if (goodsdata.isGameCoin)
            {
                Singleton<MessageBoxManager>.instance.ShowStringTableMessage("cannot_ask_coin_item");
                return;
            }
        }

        // 只做求赠 不判断金额
        SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Req_AskFor(infos, m_AskRoleId, msg));
    }
    
    /// <summary>
    /// Before the experience mall the request is a loan. Every try-on of the current gender is
    /// sent. The cart deletes are started before Resp_Buy, whose success callback may clear the
    /// try-ons, so all bought ids are still present.
    /// </summary>
    IEnumerator Do_Req_BuyPayGoods()
    {
        var req = new PDBBuyReq
        {
            nRoleID = SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.publicInfo.RoleID,
        };

        //体验服装 3 商城 1
        if (!Singleton<MissionProxy>.instance.GotExperienceMall())
        {
            req.buyType = BuyType.EnmBuyType_Loan;
        }

        foreach (var gd in m_TryGoods[m_eGender])
        {
            DebugerLog.Log("Cart_Buy Goods:Id = " + gd.Key.ToString());
            ItemExtra item = new ItemExtra();
            item.nItemID = (int)gd.Key;
            item.nQuantity = (uint)gd.Value.iQuantity;
            req.arrGoodsInfo.Add(item);
        }

        var net = new WaitForResp<PDBBuyReq, PDBBuyResp>(req, true);
        yield return SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(net);
        if (net.error == null)
        {
            foreach (var trying in m_TryGoods[m_eGender])
            {
                // 商店中，单个购买的商品将会自动从购物车清除，需要移除
                SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Do_Req_DeleteCart((int)trying.Key));
            }

            Resp_Buy(net.resp, req.buyType);

            T_UpdateList<StorePanel>(UIPath.StorePanel, false);
        }
    }


    /// <summary>
    /// Buys only on the role's own gender and only with at least one try-on. After the experience
    /// mall, funds are checked on buyable goods; before it, the loan request starts without a
    /// check.
    /// </summary>
    public void Req_BuyPayGoods()
    {
        // 保存按钮只能保存自己的部件
        if (m_eGender != SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.publicInfo.Gender) return;

        if (m_TryGoods[m_eGender].Count == 0) return;

        if (Singleton<MissionProxy>.instance.GotExperienceMall())
        {
            Dictionary<uint, uint> goods = new Dictionary<uint, uint>();
            foreach (var gd in m_TryGoods[m_eGender])
            {
                GoodsData goodsTable = Singleton<GoodsReader>.instance.GetItem(gd.Key);
                if (goodsTable == null || goodsTable.item == null) continue;

                if (goodsTable.isOutOfSale) continue; //限时 过滤在试穿中也不能购买的

                goods.Add(gd.Key, (uint)gd.Value.iQuantity);
            }
            Dictionary<AssetType, int> assetNeeds = GetGoodsPriceEx(goods);
            if (!CheckEnoughAsset_AndAction(assetNeeds, () =>
                    { 
                        SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Do_Req_BuyPayGoods());
                    }))
            {
                return;
            }
        }
        else
        {
            SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Do_Req_BuyPayGoods());
        }
	}

    /// <summary>
    /// Creates or updates a cart entry on the server. After success, a known item has its row
    /// updated at index. A new item is added with a badge update, a cart redraw if the panel is
    /// open, and a success message.
    /// </summary>
    IEnumerator Req_AddCart(int index, int itemId, int quantity)
    {
        var req = new PDBAddCartReq
                {
                    nRoleID = SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.publicInfo.RoleID,
                    nItemID = itemId,
                    nQuantity = quantity,
                };

        var net = new WaitForResp<PDBAddCartReq, PDBAddCartResp>(req, true);
        yield return SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(net);
        if (net.error == null)
        {
            if (m_CartGoods.ContainsKey((uint)itemId))
            {
                RespCartQuantityChanged(index, (uint)itemId, quantity);
            }
            else
            {
                ItemExtra goods = new ItemExtra();
                goods.nItemID = itemId;
                goods.nQuantity = (uint)quantity;
                m_CartGoods.Add((uint)itemId, goods);

                UpdateCartCount ();

                CartPanel cartPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<CartPanel>(UIPath.CartPanel);
                if (cartPanel != null && cartPanel.gameObject.activeSelf)
                {
                    UpdateCart();
                }

                Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("success_add_cart"));
            }
        }
    }

    /// <summary>
    /// The local cart changes only when the reply's error code is 0.
    /// </summary>
    IEnumerator Do_Req_DeleteCart(int itemId)
    {
        var req = new PDBDeleteCartReq
        {
            nRoleID = SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.publicInfo.RoleID,
            nItemID = itemId,
        };

        var net = new WaitForResp<PDBDeleteCartReq, PDBDeleteCartResp>(req,false);
        yield return SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(net);
        if (net.error == null)
        {
            if (net.resp.nErrorCode == 0)
                DeleteCartGoods((uint)itemId);
        }
    }

    /// <summary>
    /// Replaces the local cart with the server's. If an item id appears twice, the first copy is
    /// kept.
    /// </summary>
    IEnumerator Req_GetCart()
    {
        var req = new PDBGetCartReq
        {
            nRoleID = SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.publicInfo.RoleID,
        };

        var net = new WaitForResp<PDBGetCartReq, PDBGetCartResp>(req, true);
        yield return SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(net);
        if (net.error == null)
        {
            if (net.resp.nErrorCode == 0)
            {
                m_CartGoods.Clear();
                for (int i = 0; i < net.resp.arrItemExtra.Count; ++i)
                {
                    if (!m_CartGoods.ContainsKey((uint)net.resp.arrItemExtra[i].nItemID))
                        m_CartGoods.Add((uint)net.resp.arrItemExtra[i].nItemID, net.resp.arrItemExtra[i]);
                }

                UpdateCartCount();
                UpdateCart();
            }
        }
    }

    #region Quick buy

    /// <summary>
    /// Shows a quick-buy list for a gender. m_eGender is set to the role's gender directly, without
    /// SetGender, so the preview players are not switched. An empty list only shows a message.
    /// </summary>
    public void ShowQuickBuy(List<uint> quicks, uint gender)
    {
        m_QuickGoodsList.Clear();
        m_QuickGoodsList.AddRange(quicks);
        if (m_QuickGoodsList.Count == 0)
        {
            Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("no_avatars_buyable"));
            return;
        }
        m_quickGender = gender;
        m_eGender = SingletonMonoBehaviour<RoleManager>.instance.RoleGender;

        SingletonBehaviour<UIManager>.instance.AddPanelStartAsync<QuickBuyPanel>(UIPath.QuickBuyPanel, (QuickBuyPanel go) =>
        {
            go.m_Goods.Action_ShowItems = ShowQuickGoodsItem;
            QuickBuyPanel.Action_Buy = QuickBuy;
            QuickBuyPanel.Action_Cart = QuickAddCart;
            QuickBuyPanel.Action_BuyAll = QuickBuyAll;
            QuickBuyPanel.Action_ClickRoot = QuickClickRoot;
            go.m_Goods.ResetContent(m_QuickGoodsList.Count, true, false);
            go.SetBuyAble(false);
        });
    }

    void QuickClickRoot(Hashtable datas)
    {
        int index = (int)datas["index"];
        if (index < 0 || index >= m_QuickGoodsList.Count)
            return;

        uint id = m_QuickGoodsList[index];
        ItemData itemData = Singleton<ItemReader>.instance.GetItem(id);
        if (itemData == null) return;

        Singleton<PokedexDetailProxy>.instance.showDetailPanel(id);
    }

    /// <summary>
    /// Swaps in a fresh try-on dictionary for the quick gender, filled with listed goods that are
    /// on sale, visible and not yet owned. If none qualify, the old dictionary is put back;
    /// otherwise the pay panel opens.
    /// </summary>
    void QuickBuyAll()
    {
        if (!m_TryGoods.ContainsKey(m_quickGender)) 
        {
            return;
        }

        m_CurTryings = m_TryGoods[m_quickGender];
        m_TryGoods[m_quickGender] = new Dictionary<uint, TryGoods>();
        
        foreach (var id in m_QuickGoodsList)
        {
            GoodsData goodsTable = Singleton<GoodsReader>.instance.GetItem(id);
            if (goodsTable == null || goodsTable.item == null) continue;
            if (goodsTable.isOutOfSale || goodsTable.isNoShowBuy) continue;

            //只购买未拥有的道具
            if (Singleton<ItemProxy>.instance.GetItemCountByItemID((int)id) > 0)
                continue;

            TryGoods newTry = new TryGoods();
            newTry.iIndex = 0;
            newTry.iQuantity = GetDefaultQuantity(goodsTable);
            m_TryGoods[m_quickGender].Add(id, newTry);
        }

        SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.QuickBuyPanel);

        if (m_TryGoods[m_quickGender].Count == 0)
        {
            m_TryGoods[m_quickGender] = m_CurTryings;
            Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("you_own_avatars"));
            return;
        }

        UpdateTryCount();
        GotoPay();
    }

    /// <summary>
    /// Opens the single-item buy panel for the clicked quick-buy row.
    /// </summary>
    void QuickBuy(Hashtable datas)
    {
        int index = (int)datas["index"];
        if (index < 0 || index >= m_QuickGoodsList.Count)
            return;

        uint id = m_QuickGoodsList[index];
	
		Singleton<ItemTipsProxy>.instance.ItemBuyItemPanel(id);
    
	}

    /// <summary>
    /// Adds the clicked quick-buy goods to the cart at their default quantity.
    /// </summary>
    void QuickAddCart(Hashtable datas)
    {
        int index = (int)datas["index"];
        if (index < 0 || index >= m_QuickGoodsList.Count)
            return;
        uint id = m_QuickGoodsList[index];
        GoodsData goodsTable = Singleton<GoodsReader>.instance.GetItem(id);
        if (goodsTable == null || goodsTable.item == null)
            return;

        int count = GetDefaultQuantity(goodsTable);
        SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Req_AddCart(-1, (int)id, count));
    }

    /// <summary>
    /// Fills one quick-buy cell. b1 becomes true only when a normal price is shown, and selection
    /// and adding depend on it and on the quick gender matching the current one.
    /// </summary>
    public void ShowQuickGoodsItem(WrapContentImpl<GoodsItem> impl, int index, int deIndex)
    {
        if (index < 0 || index >= m_QuickGoodsList.Count) return;

        GoodsData goodsTable = Singleton<GoodsReader>.instance.GetItem(m_QuickGoodsList[index]);
        ItemData itemData = Singleton<ItemReader>.instance.GetItem(m_QuickGoodsList[index]);
        if (itemData == null) return;

        bool bTryOn = m_quickGender == m_eGender;

        //下载
        string iconPath = string.Empty;
        bool downLoadable = true; //true可下载
        if (itemData.isBeauty || itemData.isCloth || itemData.isActionCard)
        {
            bool? has = StoreProxy.HasLocalItem(itemData);
            downLoadable = (has == true);
        }

        iconPath = StoreProxy.GetItemIconPath(itemData);
        string avatarIconSpriteName = StoreProxy.GetItemRaritySpriteEx(itemData.Id);
		string name = StoreProxy.GetItemName (itemData);

        GoodsItemVO vo = new GoodsItemVO();
        vo.index = index;
        vo.iItemId = itemData.Id;
        vo.lv = string.Empty;

        vo.buyTitle = Singleton<StringTableReader>.instance.GetItem("buy_1");
        vo.nameColor = StoreProxy.GetItemRarityColor(itemData.Id);
        vo.nameEffectColor = StoreProxy.GetItemRarityEffectColor(itemData.Id);
        vo.name = name;
        bool b1 = false;
        if (!Singleton<MissionProxy>.instance.GotExperienceMall())
        {
            vo.moneyType1 = string.Empty;
            vo.value1 = Singleton<StringTableReader>.instance.GetItem("experience") ;
            vo.moneyType2 = string.Empty;
            vo.value2 = string.Empty;
        }
        else if (goodsTable != null && !goodsTable.isOutOfSale)
        {
            int p = goodsTable.getDefaultPriceNum();
            string moneyType1 = StoreProxy.GetGoodsMoneySprite(goodsTable);
            vo.moneyType1 = moneyType1;
            vo.value1 = p.ToString();
            b1 = true;

            int moneyRate = GetMoneyGoodsRate(goodsTable);
            if (moneyRate > 0)
            {
                vo.moneyType2 = "score_1";
                vo.value2 = string.Format("{0}%", moneyRate);
            }
        }

		vo.selected = m_quickGender == m_eGender && b1;
        vo.bTryOn = bTryOn;
        vo.icon = iconPath;
        vo.rarity = avatarIconSpriteName;
        vo.count = string.Empty;
        vo.bChip = itemData.isChip;
		vo.downLoadable = !downLoadable; 
		vo.addAble = ((int)itemData.Id != PhysicalBuyProxy.stamina) && b1;

        impl.SetItem(index, vo);
    }
    #endregion

    #region pdb exper
    /// <summary>
    /// Loads the experience quota. The coroutine's last yielded value is 1 on success and 0 on
    /// failure, for callers that read it. Item ids are appended to the existing list.
    /// </summary>
    public IEnumerator Req_ExperInfo()
    {
        var req = new SDO.PDBExperInfoReq
        {
            nRoleID = SingletonMonoBehaviour<RoleManager>.instance.RoleId
        };

        var net = new WaitForResp<PDBExperInfoReq, PDBExperInfoResp>(req);

        yield return SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(net);

        if (net.error == null)
        {
            m_expInfo.nTotalTimes = net.resp.nTotalTimes;
            m_expInfo.nResetTimes = net.resp.nResetTimes;
            m_expInfo.arrItemID.AddRange(net.resp.arrItemID);

            yield return 1;
        }
        else
            yield return 0;
    }

    /// <summary>
    /// Replaces the remaining count and the experienced item ids, and leaves the total unchanged.
    /// </summary>
    public void Noti_ExperInfo(System.Object noti_)
    {
        PDBExperInfoNoti noti = (PDBExperInfoNoti)noti_;
        m_expInfo.nResetTimes = noti.nResetTimes;
        m_expInfo.arrItemID.Clear();
        m_expInfo.arrItemID.AddRange(noti.arrItemID);
    }
    #endregion

    #region pdb give ask

    /// <summary>
    /// Sends a gift, either bought for a friend or given in answer to a request. On success the
    /// send panel or the ask panel closes, depending on the give type.
    /// </summary>
    IEnumerator Req_Give(List<ItemExtra> infos, long roleId, string descMsg, GiveType eGiveType, string askTransId)
    {
        PDBGiveReq req = new PDBGiveReq();
        req.nGiverID = SingletonMonoBehaviour<RoleManager>.instance.RoleId;
        req.nGiveeID = roleId;
        req.giveType = eGiveType;
        req.szMsg = descMsg;
        req.arrGoodsInfo.AddRange(infos);
        req.szAskTransID = askTransId;

        WaitForResp<PDBGiveReq, PDBGiveResp> net = new WaitForResp<PDBGiveReq, PDBGiveResp>(req, true);
        yield return SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(net);
        if (net.error == null)
        {
            Singleton<MessageBoxManager>.instance.ShowStringTableMessage("send_ok");
            if (eGiveType == GiveType.EnmGiveType_Buy)
                SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.PayGoodsSendPanel);
            else
                SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.AskForPanel);
        }
    }

    /// <summary>
    /// Sends an ask-for request and closes the ask panel on success.
    /// </summary>
    IEnumerator Req_AskFor(List<ItemExtra> infos, long askee, string descMsg)
    {
        PDBAskForReq req = new PDBAskForReq();
        req.nAskerID = SingletonMonoBehaviour<RoleManager>.instance.RoleId;
        req.nAskeeID = askee;
        req.szMsg = descMsg;
        req.arrGoodsInfo.AddRange(infos);
        WaitForResp<PDBAskForReq, PDBAskForResp> net = new WaitForResp<PDBAskForReq, PDBAskForResp>(req, true);
        yield return SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(net);
        if (net.error == null)
        {
            Singleton<MessageBoxManager>.instance.ShowStringTableMessage("askfor_success");
            SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.PayGoodsAskPanel);
        }
    }

    /// <summary>
    /// m_curAskForNoti must be set, because the asker id is read from it.
    /// </summary>
    IEnumerator Req_AnswerAskFor(bool agree)
    {
        PDBAnswerAskForReq req = new PDBAnswerAskForReq();
        req.nAskerID = m_curAskForNoti.stAskerPublicInfo.nRoleID;
        req.askForResult = agree ? Answer.EnmAnswer_YES : Answer.EnmAnswer_NO;

        WaitForResp<PDBAnswerAskForReq, PDBAnswerAskForResp> net = new WaitForResp<PDBAnswerAskForReq, PDBAnswerAskForResp>(req, true);
        yield return SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(net);
    }

    /// <summary>
    /// Drops all requests when the demand setting is off, and drops requests from ignored askers;
    /// other requests are queued as hints.
    /// </summary>
    void Noti_AskFor(object noti_)
    {
        bool notice = GameSetting.GetBooleanSetting(GameSetting.SettingType.Setting_Game_demand, Const.UserId);
        if (!notice) return;

        PDBAskForNoti noti = (PDBAskForNoti)noti_;

        if (!m_AskForIngores.Contains(noti.stAskerPublicInfo.nRoleID)) //忽略求赠
        {
            ShowBeAskFor hint = new ShowBeAskFor(noti);
            Singleton<HintProxy>.instance.Register(hint, false);
        }
    }

    void Noti_AnswerAskFor(object noti_)
    {
        PDBAnswerAskForNoti noti = (PDBAnswerAskForNoti)noti_;
    }
    #endregion

    #region send gift

    /// <summary>
    /// Opens the store like PendingShowNormalStorePanel but continues with the gift flow.
    /// </summary>
    public void SendGift()
    {
        m_bNeedRefreshStore |= (SingletonBehaviour<UIManager>.instance.GetPanel(UIPath.StorePanel) == null);

        SingletonBehaviour<UIManager>.instance.AddPanelStartAsync(UIPath.StorePanel, ShowSendGift);
    }

    /// <summary>
    /// Runs the normal store set-up, then points the group at items and switches the panel into
    /// gift mode.
    /// </summary>
    void ShowSendGift(GameObject go)
    {
        ShowStorePanel(go);
        if (m_storePanel != null)
        {
            //商城送礼
            m_eSelectGroup = StoreGroupType.EGroupItem;
            m_storePanel.SendGift();
        }
    }


    #endregion send gift

    /// <summary>
    /// Holds the selected store cell. An index of -1 means nothing is selected.
    /// </summary>
    public class SelectGoods
    {
        public int iIndex = -1;
    }

    /// <summary>
    /// Experience quota: total and remaining one-day purchases, and the ids of items already
    /// experienced, which ShowCartGoods and ShowPayGoodsX use to disable the one-day option.
    /// </summary>
    public class ExperInfo
    {
        public int nTotalTimes;
        public int nResetTimes;
        public List<int> arrItemID = new List<int>();
    }
}
