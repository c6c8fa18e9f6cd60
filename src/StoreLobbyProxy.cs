/*
 * Drives the special store screens by handling widget events from the store list panel, requesting
 * a mall's sale list over the network, and keeping the client-side view state. Each server list is
 * copied into m_Goods with every entry's original position and then sorted for display. It is then
 * filtered into m_ShowingList, whose positions are the rows the panel draws, and T_ShowItem builds
 * each row on demand. Try-on state for the 3D preview player lives in m_TryGoods, which has to be
 * re-pointed at new rows whenever the showing list is rebuilt. Buying goes from the tips panel
 * through lock and asset checks to a request that carries the server's original index, and each
 * successful fetch, buy or refresh response resets the lists.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The store lobby proxy.
/// </summary>
public class StoreLobbyProxy : Singleton<StoreLobbyProxy>{
    /// <summary>
    /// Holds the panel row of the highlighted goods, with -1 meaning nothing is selected. Every
    /// rebuild of the showing list resets it to -1 because row numbers change.
    /// </summary>
    public class SelectGoods
    {
        public int iIndex = -1;     //数据索引
    }

    /// <summary>
    /// 商城展示的玩家
    /// </summary>
    Player m_StorePlayer;

    /// <summary>
    /// 当前选择的商城
    /// </summary>
    SDO.MallType m_CurMall;

    /// <summary>
    /// The type of the sort.
    /// </summary>
    ItemFilterType m_eSortType;

    /// <summary>
    /// 当前商城商品
    /// </summary>
    List<GoodsPriceInfoEx> m_Goods = new List<GoodsPriceInfoEx>();
    /// <summary>
    /// Visible rows: entry i is the m_Goods index drawn at panel row i. Its order follows the
    /// sorted m_Goods and the current filter or search. Panel callbacks pass row numbers, so they
    /// must go through this list before touching m_Goods.
    /// </summary>
    List<int> m_ShowingList = new List<int>();

    /// <summary>
    /// The try goods. 
    /// 显示在人物身上的商品
    /// key:商品列表的序号
    /// value:面板列表的序号
    /// </summary>
    Dictionary<int, int> m_TryGoods = new Dictionary<int, int>();
    /// <summary>
    /// Snapshot of the m_TryGoods keys (m_Goods indices) taken when the cart panel opens. Cart row
    /// i refers to the entry at position i, and a deletion removes from both collections so they
    /// stay in step.
    /// </summary>
    List<int> m_CartGoodsList = new List<int>();
    SelectGoods m_Select = new SelectGoods();
    /// <summary>
    /// The m_Goods index of the goods shown in the open tips panel, or -1. TipsPanelBuy reads it
    /// when the buy button is pressed, so it must stay valid until the panel closes; TipsPanelExit
    /// and a successful buy set it back to -1.
    /// </summary>
    int m_tipsItemIndex = -1;
    /// <summary>
    /// Last text entered in the search dialog, passed back as the dialog's starting value the next
    /// time it opens.
    /// </summary>
    string m_LastSearchContent;

    /// <summary>
    /// Refresh count and cost come from the last sale-list or refresh response. DoRefreshSaleList
    /// and UpdateSpecStoreTitle both read them, and Noti_MallUpdate can replace the count on its
    /// own.
    /// </summary>
    int m_nLeftRefreshTimes;    /// 刷新剩余次数
    int m_nRefreshCost;         /// 刷新费用

    /// <summary>
    /// Subscribes to panel events and network messages during construction, so responses reach this
    /// proxy from the moment the singleton is first created.
    /// </summary>
    public StoreLobbyProxy()
    {
        RegisterEvent();
    }

    /// <summary>
    /// Maps an asset type to its localized name from the string table; TipsPanelBuy uses it to
    /// build the "not enough" message. Any type without a case here returns an empty string.
    /// </summary>
    public static string GetAssetString(SDO.AssetType assetType)
    {
        switch (assetType)
        {
            case SDO.AssetType.ASSET_GAMECOIN:
                return Singleton<StringTableReader>.instance.GetItem("GCoin");
            case SDO.AssetType.ASSET_MONEY:
                return Singleton<StringTableReader>.instance.GetItem("Money"); ;
            case SDO.AssetType.ASSET_WEALTH:
                return Singleton<StringTableReader>.instance.GetItem("GWealth");
            case SDO.AssetType.ASSET_STAMINA:
                return Singleton<StringTableReader>.instance.GetItem("Stamina");
            case SDO.AssetType.ASSET_SOUL:
                return Singleton<StringTableReader>.instance.GetItem("Soul");
            case SDO.AssetType.ASSET_PREST:
                return Singleton<StringTableReader>.instance.GetItem("Prest");
            case SDO.AssetType.ASSET_ACHIEVE:
                return Singleton<StringTableReader>.instance.GetItem("Achieve");
            case SDO.AssetType.ASSET_SCORE:
                return Singleton<StringTableReader>.instance.GetItem("Score");
            case SDO.AssetType.ASSET_ENERGE:
                return Singleton<StringTableReader>.instance.GetItem("Energe");
            default:
                return string.Empty;
        }
    }

	/// <summary>
	/// Collects the non-zero prices of one goods entry into a dictionary keyed by currency. A null
	/// entry, or one with every price at zero, yields an empty dictionary, which callers treat as
	/// having no price. For example, nMoneyPrice 0 and nSoulPrice 50 give a single entry,
	/// ASSET_SOUL → 50. T_ShowItem displays only the first entry it enumerates.
	/// </summary>
	public static Dictionary<SDO.AssetType, int> GetSpecGoodsMoney(SDO.GoodsPriceInfo goods)
	{
	    Dictionary<SDO.AssetType, int> dic = new Dictionary<SDO.AssetType, int>();
	    if (goods == null)
	    {
	        return dic;
	    }

        if (goods.nMoneyPrice != 0)
        {
            dic[SDO.AssetType.ASSET_MONEY] = goods.nMoneyPrice;
        }
        
        if (goods.nScorePrice != 0)
        {
            dic[SDO.AssetType.ASSET_SCORE] = goods.nScorePrice;
        }

        if (goods.nGameCoinPrice != 0)
        {
            dic[SDO.AssetType.ASSET_GAMECOIN] = goods.nGameCoinPrice;
        }

        if (goods.nGuilDWealth != 0)
        {
            dic[SDO.AssetType.ASSET_WEALTH] = goods.nGuilDWealth;
        }

        if (goods.nPrestPrice != 0)
        {
            dic[SDO.AssetType.ASSET_PREST] = goods.nPrestPrice;
        }

        if (goods.nSoulPrice != 0)
        {
            dic[SDO.AssetType.ASSET_SOUL] = goods.nSoulPrice;
        }
        return dic;
	}


    #region 商城主界面

    /// <summary>
    /// 从StoreSpecPanel注册事件
    /// </summary>
    public void RegisterEvent()
    {
        StoreSpecPanel.Action_ClickedGoods += new Action<Hashtable>(ClickedGoods);
        StoreSpecPanel.Action_ShowGoodsItem += new Action<int,int>(ShowGoodsItem);
        StoreSpecPanel.Action_Search += new Action(DoSearch);
        StoreSpecPanel.Action_GotoCart += new Action(GotoCart);
        StoreSpecPanel.Action_Buy += new Action<Hashtable>(ClickBuyStoreGoods);
        StoreSpecPanel.Action_Restore += new Action(DoRestore);
        StoreSpecPanel.Action_StoreType += new Action(DoStoreType);
        StoreSpecPanel.Action_Refresh += new Action(DoRefreshSaleList);
        StoreSpecPanel.Action_AvatarSort += new Action(ShowAvatarSort);
        StoreSpecPanel.Action_Destroy += DestroyStoreSpecPanel;

        // 消息
        SingletonBehaviour<NetworkManager>.instance.Register((ushort)SDO.MSGID_PLAYERDBSERVER.MSGID_PLAYERDBSERVER_GETSALELIST_RESP, Resp_GetSaleList);
        SingletonBehaviour<NetworkManager>.instance.Register((ushort)SDO.MSGID_PLAYERDBSERVER.MSGID_PLAYERDBSERVER_BUYSALELIST_RESP, Resp_BuySaleList);
        SingletonBehaviour<NetworkManager>.instance.Register((ushort)SDO.MSGID_PLAYERDBSERVER.MSGID_PLAYERDBSERVER_REFRESHSALELIST_RESP, Resp_RefreshSaleList);
        SingletonBehaviour<NetworkManager>.instance.Register((ushort)SDO.MSGID_PLAYERDBSERVER.MSGID_PLAYERDBSERVER_MALLUPDATE_NOTI, Noti_MallUpdate);
    }

    private void ShowAvatarSort()
    {
        // Opens the filter picker asynchronously. Once the picker loads, the callback installs
        // DoAvatarSort as its static change handler, enables filter types 0 through 12 and resizes
        // the panel to fit them.
        SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.AvatarSortPanel, (go) =>
        {
            var Comp = SingletonBehaviour<UIManager>.instance.GetPanelComp<AvatarSortPanel>(UIPath.AvatarSortPanel);

            AvatarSortPanel.Action_SortChanged = DoAvatarSort;
            for (int i = 0; i < 13; i++)
            {
                Comp.SetSortTypeActive((ItemFilterType)i, true);
            }
            Comp.ReSize();
        });
    }

    /// <summary>
    /// 从LobbyPanel显示商城界面
    /// </summary>
    public void ShowStoreLobbyPanel()
    {
		// While the FateGuide guide type is running, the lobby panel is not opened at all.
		if (Singleton<GuideProxy>.instance.curType == GuideType.FateGuide)
		{
			return;
		}
        // After loading, the panel's store-choice action is pointed at SelectStore, so picking a
        // store routes back here.
        SingletonBehaviour<UIManager>.instance.AddPanelStartAsync<StoreLobbyPanel>(UIPath.StoreLobbyPanel, panel =>
        {
            StoreLobbyPanel.Action_SelectStore = SelectStore;
            panel.Play();
        });
    }

    void GotoCart()
    {
        // 注册分割线
        PayGoodsPanel.Action_QuantityChange = null;
        PayGoodsPanel.Action_ShowSend = null;
        PayGoodsPanel.Action_ShowAsk = null;
        PayGoodsPanel.Action_NumberChanged = null;
        PayGoodsPanel.Action_BegingInput = null;

        PayGoodsPanel.Action_Delete = DeleteCartGoods;
        PayGoodsPanel.Action_ShowCartGoods = ShowCartGoods;
        PayGoodsPanel.Action_Buy = CartBuy;
        DoGotoCart(null, false, false);
    }

    /// <summary>
    /// Opens the cart only when at least one goods is being tried on. The cart list is rebuilt
    /// inside the load callback from the m_TryGoods keys, so it reflects the try-on state at the
    /// moment the panel finishes loading. The callback, bSend and bAsk parameters are not read
    /// here.
    /// </summary>
    public void DoGotoCart(Action callback = null, bool bSend = true, bool bAsk = true)
    {
        if (m_TryGoods.Count == 0)
        {
            return;
        }

        SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.PayGoodsPanel, (go) =>
        {
            m_CartGoodsList.Clear();
            using (var ie = m_TryGoods.GetEnumerator())
            {
                while (ie.MoveNext())
                {
                    m_CartGoodsList.Add(ie.Current.Key);
                }
            }

            PayGoodsPanel Comp = SingletonBehaviour<UIManager>.instance.GetPanelComp<PayGoodsPanel>(UIPath.PayGoodsPanel);

            Comp.m_Goods.ResetContent(m_CartGoodsList.Count);
            UpdateCartPrice();
        });
    }

    void ShowCartGoods(int index, int deIndex)
    {
        
    }

    /// <summary>
    /// Removes cart row index from both the cart list and the try-on map. It then redraws the store
    /// list with bRePos false so its try-on markers drop, and resizes the cart. An index outside
    /// the cart list is ignored.
    /// </summary>
    void DeleteCartGoods(Hashtable data)
    {
        int index = (int)data["index"];
        if (index < 0 || index >= m_CartGoodsList.Count)
        {
            return;
        }

        int storeIndex = m_CartGoodsList[index];
        if (m_TryGoods.ContainsKey(storeIndex))
        {
            m_TryGoods.Remove(storeIndex);
        }

        m_CartGoodsList.RemoveAt(index);
        this.T_UpdateList_Fast<StoreSpecPanel>(UIPath.StoreSpecPanel,false);

        PayGoodsPanel Comp = SingletonBehaviour<UIManager>.instance.GetPanelComp<PayGoodsPanel>(UIPath.PayGoodsPanel);
        Comp.m_Goods.ResetContent(m_CartGoodsList.Count);
        UpdateCartPrice();
        UpdateTryCount();
    }

    void UpdateCartPrice()
    {

    }

    /// <summary>
    /// Opens the shared search dialog. The lambda returns true when a search produced results, and
    /// false to keep the dialog open after showing a message.
    /// </summary>
    void DoSearch()
    {
        Singleton<SearchProxy>.instance.BeginSearch(Singleton<StringTableReader>.instance.GetItem("item_search"),
            m_LastSearchContent,
            null,
            value=>
                {
                    m_LastSearchContent = value;
                    // An empty query rebuilds the full filtered list, shows the
                    // "input_right_content" message and returns false.
                    if (value == string.Empty)
                    {
                        this.T_UpdateList<StoreSpecPanel>(UIPath.StoreSpecPanel,true);
                        Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("input_right_content"));
                        return false;
                    }

                    // Matches by substring of the item's name from the item table, scanning all of
                    // m_Goods regardless of the current filter; goods with no item table entry
                    // never match. For example, if the text is found at m_Goods indices 2, 5 and
                    // 9, the showing list becomes [2, 5, 9].
                    List<int> resultList = new List<int>();
                    for(int i = 0; i < m_Goods.Count; i++)
                    {
                        ItemData itemtable = Singleton<ItemReader>.instance.GetItem((uint)m_Goods[i].info.nItemID);
                        if (itemtable == null)
                        {
                            continue;
                        }

                        if (itemtable.Name.IndexOf(value) != -1)
                        {
                            resultList.Add(i);
                        }
                    }

                    if (resultList.Count == 0)
                    {
                        Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("not_search"));
                        return false;
                    }

                    // Row numbers change here, so the selection is cleared and any tried-on goods
                    // among the results are re-pointed at their new rows. In the example above, a
                    // tried-on index 5 now maps to row 1.
                    m_Select.iIndex = -1;
                    m_ShowingList.Clear();
                    for (int i = 0; i < resultList.Count; i++)
                    {
                        m_ShowingList.Add(resultList[i]);
                        if (m_TryGoods.ContainsKey(resultList[i]))
                        {
                            m_TryGoods[resultList[i]] = m_ShowingList.Count - 1;
                        }
                    }
                    // If the store panel is no longer there, the showing list is still replaced
                    // and the search counts as done, but nothing is redrawn.
                    StoreSpecPanel storeSpecPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<StoreSpecPanel>(UIPath.StoreSpecPanel);
                    if (storeSpecPanel == null)
                    {
                        return true;
                    }
                    storeSpecPanel.ResetGoods(m_ShowingList.Count, true);
                    return true;
                }
            );
    }

    /// <summary>
    /// Creates the preview player only once, using the local player's gender on the 3D view's layer
    /// and target. It stores the player through ref so later calls reuse it. Each call then dresses
    /// it in the local player's current avatar list and shows the view after a 0.3 second delay.
    /// </summary>
    void InitPlayer(ref Player player, UIShow3D show3D)
    {
        PlayerData selfData = RoleManager.instance.myPlayerData;
        if (player == null)
        {
            player = EntityManager.instance.CreatePlayer(RoleManager.instance.myPlayerData.publicInfo.Gender, show3D.layer, show3D.target);
            VipPlayerBridge.Get(player.gameObject);
            // Failed put-ons on the preview player are reported to StoreProxy's handler.
            player.PutonFailed.Add(Singleton<StoreProxy>.instance.PlayerAvatarPutFailed);
        }

        player.Wear(selfData.publicInfo.avatarList, true);
        if (show3D != null)
        {
            show3D.DelayShow(0.3f);
        }
    }

    /// <summary>
    /// Closes the lobby panel and removes the package-download handler that
    /// PendingShowSpecStorePanel added.
    /// </summary>
    void ExitLobbyPanel()
    {
        SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.StoreLobbyPanel, false, true);

        PreLoadManager.instance.PackageLoadCompleteAction.Remove(PackageLoaded);
    }

    /// <summary>
    /// Removes the same download handler as ExitLobbyPanel, but only when the preload manager
    /// instance still exists.
    /// </summary>
    void DestroyLobbyPanel()
    {
        if (PreLoadManager.instance != null)
        {
            PreLoadManager.instance.PackageLoadCompleteAction.Remove(PackageLoaded);
        }
    }

    /// <summary>
    /// Dropping the reference makes InitPlayer create a new preview player the next time the spec
    /// panel opens. Until then, DoRestore does nothing.
    /// </summary>
    void DestroyStoreSpecPanel()
    {
        m_StorePlayer = null;
    }

    /// <summary>
    /// Records the current mall before opening its panel, because the panel's load callback, the
    /// sale-list request and the title all read m_CurMall. The normal store is handed to
    /// StoreProxy. An unlisted type opens the spec panel with the previous mall unchanged.
    /// </summary>
    public void SelectStore(StoreType eType)
    {
        switch (eType)
        {
            case StoreType.Normal:
                m_CurMall = SDO.MallType.MALL_COMMON;
                Singleton<StoreProxy>.instance.PendingShowNormalStorePanel();
                break;
            case StoreType.Welfare:
                m_CurMall = SDO.MallType.MALL_WELFARE;
                PendingShowSpecStorePanel();
                break;
            case StoreType.Prest:
                m_CurMall = SDO.MallType.MALL_PREST;
                PendingShowSpecStorePanel();
                break;
            case StoreType.Black:
                m_CurMall = SDO.MallType.MALL_BLACK;
                PendingShowSpecStorePanel();
                break;
            case StoreType.Avatar:
                m_CurMall = SDO.MallType.MALL_AVATAR;
                PendingShowSpecStorePanel();
                break;
            case StoreType.Guild:
                m_CurMall = SDO.MallType.MALL_GUILD;
                PendingShowSpecStorePanel();
                break;
            case StoreType.Achievement:
                m_CurMall = SDO.MallType.MALL_ACHIEVE;
                PendingShowSpecStorePanel();
                break;
            default:
                PendingShowSpecStorePanel();
                break;
        }
    }

    /// <summary>
    /// The store-type button returns to the lobby store picker.
    /// </summary>
    void DoStoreType()
    {
        Singleton<StoreLobbyProxy>.instance.ShowStoreLobbyPanel();
    }

    /// <summary>
    /// Puts the preview player back into the local player's own avatars, then unmarks and clears
    /// every try-on. If no preview player exists it returns at once, leaving the map as it is.
    /// </summary>
    void DoRestore()
    {
        if (m_StorePlayer == null)
        {
            return;
        }
        m_StorePlayer.ResetAllAvatars(RoleManager.instance.myPlayerData.publicInfo.avatarList);
        ResetTryWidget();
    }

    /// <summary>
    /// Unmarks each tried-on row on the panel, if the panel is open, before clearing the map,
    /// because the map values are the only record of which rows carry a try-on marker.
    /// </summary>
    void ResetTryWidget()
    {
        StoreSpecPanel Comp = SingletonBehaviour<UIManager>.instance.GetPanelComp<StoreSpecPanel>(UIPath.StoreSpecPanel);

        if (Comp != null)
        {
            using (var ie = m_TryGoods.GetEnumerator())
            {
                while (ie.MoveNext())
                {
                    Comp.SetTryOnGoods(ie.Current.Value, false);
                }
            }
        }
        m_TryGoods.Clear();
        UpdateTryCount();
    }
    /// <summary>
    /// Runs once the spec panel has loaded. It dresses the preview player, clears try-ons and
    /// redraws whatever goods are still held, then asks the server for the current mall's sale
    /// list. The list is replaced when Resp_GetSaleList arrives.
    /// </summary>
    void PendingShowSpecStorePanel()
    {
        SingletonBehaviour<UIManager>.instance.AddPanelStartAsync(UIPath.StoreSpecPanel, go =>
        {
            StoreSpecPanel storeSpecPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<StoreSpecPanel>(UIPath.StoreSpecPanel);

            InitPlayer(ref m_StorePlayer, storeSpecPanel.m_Show3D);


            m_TryGoods.Clear();
            this.T_UpdateList<StoreSpecPanel>(UIPath.StoreSpecPanel,true);
            UpdateTryCount();
            Req_GetSaleList(m_CurMall);
            UpdateStoreTypeString();
            UpdateStoreAvatarSort();

            // Redraws the list whenever a resource package finishes downloading, so download
            // markers on rows update. ExitLobbyPanel and DestroyLobbyPanel remove this handler.
            PreLoadManager.instance.PackageLoadCompleteAction.Add(PackageLoaded);

            string strVoiceStore = string.Empty;
            // Picks a voice clip for the mall; for several malls, the parity of a random number
            // chooses between two clips. The achievement mall and any unlisted mall keep an empty
            // string, so no sound plays.
            switch (m_CurMall)
            {
                case SDO.MallType.MALL_BLACK:
                    strVoiceStore="voice/Qbanloli_01";
                    break;
                case SDO.MallType.MALL_WELFARE:
                    strVoiceStore = Util.Random(0, 100) % 2 == 0 ? "voice/welfare_1" : "voice/welfare_2";
                    break;
                case SDO.MallType.MALL_PREST:
                    strVoiceStore = Util.Random(0, 100) % 2 == 0 ? "voice/shengwang_01" : "voice/shengwang_02";
                    break;
                case SDO.MallType.MALL_AVATAR:
                    strVoiceStore = Util.Random(0, 100) % 2 == 0 ? "voice/jinghuashangcheng" : "voice/jinghuashangcheng_2";
                    break;
                case SDO.MallType.MALL_GUILD:
                    strVoiceStore = Util.Random(0, 100) % 2 == 0 ? "voice/gwealth_01" : "voice/gwealth_02";
                    break;
                case SDO.MallType.MALL_ACHIEVE:
                    break;
                default:
                    break;
            }

            if (strVoiceStore != string.Empty)
            {
                SingletonBehaviour<AudioManager>.instance.PlayCommonSoundEffect(strVoiceStore);
            }
        }
        );
    }

    /// <summary>
    /// 下载包下载成功
    /// </summary>
    void PackageLoaded(int i)
    {
        this.T_UpdateList_Fast<StoreSpecPanel>(UIPath.StoreSpecPanel,false);
    }

    /// <summary>
    /// 提示下载
    /// </summary>
    public void HintDownLoad(Hashtable data)
    {
        uint iItemId = (uint)data["id"];
        PreLoadManager.instance.CheckItemFileInLocal(iItemId, true);
    }

    /// <summary>
    /// Clicked the goods.
    /// </summary>
    /// <param name="data">Data.</param>
    public void ClickedGoods(Hashtable data)
    {
        // The panel sends its row number and item ID in a Hashtable; the unboxing casts throw if a
        // key is missing or holds another type.
        int panelIndex = (int)data["index"];
        uint iItemId = (uint)data["id"];

        
        this.T_ClickedGoods<StoreSpecPanel>(panelIndex,iItemId,UIPath.StoreSpecPanel);
    }

    /// <summary>
    /// Handles a click on a row. It selects the row if the goods is unlocked, then, for clothes,
    /// beauty items and chips, toggles try-on on the preview player.
    /// </summary>
    public void T_ClickedGoods<T>(int panelIndex, uint iItemId,string panel) where T : ItemListPanel
    {
        T Panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<T>(panel);
        if (Panel == null)
        {
            return;
        }

        // panelIndex is a row, so it is checked against m_ShowingList, and the goods entry is
        // reached through it.
        if (panelIndex < 0 || panelIndex >= m_ShowingList.Count)
        {
            return;
        }

        ItemData itemData = Singleton<ItemReader>.instance.GetItem(iItemId);
        if (itemData == null)
        {
            return;
        }

        int storeIndex = m_ShowingList[panelIndex];
        SDO.GoodsPriceInfo goods = m_Goods[storeIndex].info;
        // Locked goods can still be tried on but never become the selected row. The previous
        // selection is unmarked before the new one is marked.
        if (CheckBuyAble(goods))
        {
            if (m_Select.iIndex != -1)
            {
                Panel.SetSelectGoods(m_Select.iIndex, false, false);
            }

            m_Select.iIndex = panelIndex;
            Panel.SetSelectGoods(m_Select.iIndex, true, false);
        }


        if (!itemData.isCloth && !itemData.isBeauty && !itemData.isChip)
        {
            return;
        }

        // Clicking a cloth that is already tried on does nothing, so only tried-on beauty items
        // and chips toggle off. A cloth leaves the player only when a clashing item replaces it,
        // or through restore or a list reset.
        bool bAlreadyTryOn = m_TryGoods.ContainsKey(storeIndex);
        if (bAlreadyTryOn && itemData.isCloth)
        {
            return;
        }

        Panel.SetTryOnGoods(panelIndex, !bAlreadyTryOn);
        if (bAlreadyTryOn)
        {
            // 摘取原先的尝试穿戴
            RemoveTryAvatar(storeIndex);
            // A chip is taken off by the item it maps to, since that is the item AddTryOnAvatar
            // put on the player.
            if (itemData.isChip)
            {
                iItemId = Singleton<ItemReader>.instance.GetChipToItem(iItemId);
            }
            StoreProxy.TakeOff(m_StorePlayer, iItemId, true);
        }
        else
        {
            // 添加新的尝试穿戴
            List<int> taredOffList = AddTryOnAvatar(storeIndex, panelIndex);

            // 把被卸掉的控件取消选中 取下的需要取消选中
            if (taredOffList != null)
            {
                foreach (var taredOff in taredOffList)
                {
                    Panel.SetTryOnGoods(taredOff, false);
                }
            }
        }
        UpdateTryCount();
    }

    /// <summary>
    /// Clicks the buy store goods.
    /// </summary>
    /// <param name="data">Data.</param>
    public void ClickBuyStoreGoods(Hashtable data)
    {
        // Opens the buy tips panel for the clicked row. Before opening, it sets the tips panel's
        // static exit action to TipsPanelExit and clears the time and count handlers, matching the
        // hidden quantity and locked time picker set in ShowBuyItemPanel.
        int index = (int)data["index"];

        if (index < 0 || index >= m_ShowingList.Count)
        {
            return;
        }
        
        int storeIndex = m_ShowingList[index];


        ItemTipsPanel.Action_Exit = TipsPanelExit;
        ItemTipsPanel.Action_TimeChanged = null;
        ItemTipsPanel.Action_CountChanged = null;
        ItemTipsPanel.Action_BegingInputCount = null;
        ShowBuyItemPanel(storeIndex);
    }

    /// <summary>
    /// Goods are buyable exactly when IsGoodsLock reports no lock, so a null entry counts as not
    /// buyable.
    /// </summary>
    bool CheckBuyAble(SDO.GoodsPriceInfo info)
    {
        bool bLock = IsGoodsLock(info);
        return !bLock;
    }

    /// <summary>
    /// Shows the goods detail.
    /// </summary>
    /// <param name="storeIndex">Store index.</param>
    void ShowBuyItemPanel(int storeIndex)
    {
        // Stores m_tipsItemIndex, then checks stock, lock and the item table before filling the
        // tips panel in its load callback. An nReset of zero or less shows the sold-out message
        // and stops.
        if (storeIndex < 0 || storeIndex >= m_Goods.Count)
        {
            return;
        }

        m_tipsItemIndex = storeIndex;
        SDO.GoodsPriceInfo info = m_Goods[m_tipsItemIndex].info;
        if (info.nReset <= 0)
        {
            // 销售完毕
            Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("sold_out"));
            return;
        }

        if (!CheckBuyAble(info))
        {
            return;
        }

        uint iItemTipsItemId = (uint)info.nItemID;
        uint iQuantity = info.nQuantity;
        ItemData itemTable = Singleton<ItemReader>.instance.GetItem(iItemTipsItemId);
        if (itemTable == null)
        {
            return;
        }

        SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.ItemTipsPanel, (go) =>
        {
            ItemTipsPanel anothorwealthPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<ItemTipsPanel>(UIPath.ItemTipsPanel);

            //设置panel的信息
            anothorwealthPanel.SetPanelState(TipsPanelState.ExitBuy, new List<Action>
            {
                TipsPanelBuy
            }, new List<string>
            {
                Singleton<StringTableReader>.instance.GetItem("buy_1")
            }, new List<bool>
            {
                false
            });

            anothorwealthPanel.SetQuantityActive(false);

            // Count items and timed props show their quantity as a count. Plain time items show
            // the quantity as a duration in one time slot with selection turned off. Any other use
            // means shows the count and logs an error.
            if (itemTable.useMeans == GoodsUseMeans.EnmUseMeans_Count
                || itemTable.useMeans == GoodsUseMeans.EnmUseMeans_Trigger
                || itemTable.useMeans == GoodsUseMeans.EnmUseMeans_DayTimeProps
                || itemTable.useMeans == GoodsUseMeans.EnmUseMeans_WeekTimeProps
                || itemTable.useMeans == GoodsUseMeans.EnmUseMeans_MouthTimeProps
                )
            {
                anothorwealthPanel.SetCount(iQuantity.ToString());
            }
            else if (itemTable.useMeans == GoodsUseMeans.EnmUseMeans_Time)
            {
                anothorwealthPanel.SetTimeItem(itemTable.useMeans == GoodsUseMeans.EnmUseMeans_Time);
                anothorwealthPanel.SetTimeSelectable(false);

                string strTest = DateTimeUtils.TimeFormat3((int)iQuantity);

                // Of the four time slots, only slot 2 gets text and is made visible; the other
                // three are emptied and hidden.
                string[] strs = new string[] { string.Empty, string.Empty, strTest, string.Empty };
                for (int i = 0; i < strs.Length; i++)
                {
                    anothorwealthPanel.SetGoodTimeInfo(i, strs[i]);
                    anothorwealthPanel.SetTimeRootActive(i, i == 2);
                }

            }
            else
            {
                anothorwealthPanel.SetCount(iQuantity.ToString());

                sdolib.DebugerLog.LogError("not processed UseMean");
            }

            // 装备稀有度
            int nEquipRank = 1;
            ItemAttributeReader.TInfo nEquipRankConfig = Singleton<ItemAttributeReader>.instance.GetItem(new ItemAttributeReader.TKey((int)iItemTipsItemId));
            if (nEquipRankConfig != null)
            {
                nEquipRank = nEquipRankConfig.rank;
            }

            Dictionary<SDO.AssetType, int> money = GetSpecGoodsMoney(info);
            string iconName;
            string rareSprite;
            string rareVsiableSprite;
            string rareName;
            string itemName;
            iconName = StoreProxy.GetItemIconPath(itemTable);
            rareSprite = StoreProxy.GetItemRaritySpriteEx(itemTable.Id);
            rareVsiableSprite = string.Format("{0}{1}", nEquipRank, Singleton<StringTableReader>.instance.GetItem("rank_level"));    //级别+  星+
            rareName = StoreProxy.GetItemRarityName(iItemTipsItemId);
            itemName = StoreProxy.GetItemName(itemTable);
            anothorwealthPanel.SetItem(iItemTipsItemId, itemName, iconName, rareSprite, rareVsiableSprite, rareName, itemTable.Desc, string.Empty);
            anothorwealthPanel.SetPriceInfo(money);

            ItemStyleReader.TInfo itemStyle = Singleton<ItemStyleReader>.instance.GetItem(new ItemStyleReader.TKey(iItemTipsItemId));
            // Clothes and beauty items show style bars and style descriptions, so the custom tips
            // area is enabled for them and the root uses m_RootSpriteSize. Other non-box items use
            // m_ItemAreaSize, and box items also use m_RootSpriteSize.
            bool bItemStyleActive = true;
            if (itemTable.isCloth || itemTable.isBeauty)
            {
                bItemStyleActive = false;

                float[] styles = StoreProxy.ItemStyleBarValues(iItemTipsItemId);

                if (itemStyle != null && styles != null)
                {
                    anothorwealthPanel.SetBarValue(styles);
                }

                string[] descValues = StoreProxy.ItemMainStyleDesc(iItemTipsItemId);
                if (descValues != null)
                {
                    anothorwealthPanel.SetDescValue(descValues);
                }
            }

            #region 加载属性
            // With no attribute row, the panel gets six zero attributes and an error is logged;
            // otherwise the attributes are computed from the rank.
            if (nEquipRankConfig == null)
            {
                sdolib.DebugerLog.LogError("配置表没有，ItemAttr ,itemId = " + iItemTipsItemId.ToString());
                int[] attributes = new int[6];
                anothorwealthPanel.SetAttribute(attributes);
            }
            else if (nEquipRankConfig != null)
            {
                nEquipRank = nEquipRankConfig.rank;
                int[] attributes = StoreProxy.ItemAttributeValues(iItemTipsItemId, nEquipRank, 0);
                anothorwealthPanel.SetAttribute(attributes);
            }
            #endregion

            anothorwealthPanel.SetCustomTipsActive(!bItemStyleActive);

            bool bBoxItem = itemTable.isFixedBox;
            anothorwealthPanel.SetRootSpriteSize(bItemStyleActive && !bBoxItem ? anothorwealthPanel.m_ItemAreaSize : anothorwealthPanel.m_RootSpriteSize);
            anothorwealthPanel.SetBoxItemActive(bBoxItem);

            anothorwealthPanel.ResetLabels();
            // Labels fill consecutive slots starting at 0, skipping zero label IDs and IDs missing
            // from the label table. For example, labels [4, 0, 7] with both IDs present fill slots
            // 0 and 1.
            if (itemStyle != null)
            {
                int labelIndex = 0;
                for (int i = 0; i < itemStyle.labels.Count; i++)
                {
                    if (itemStyle.labels[i] == 0)
                    {
                        continue;
                    }

                    StyleLabelReader.TInfo labelItem = Singleton<StyleLabelReader>.instance.GetItem(itemStyle.labels[i]);
                    if (labelItem == null)
                    {
                        continue;
                    }

                    anothorwealthPanel.SetLabelInfo(labelIndex++, true, labelItem.label);
                }
            }
       });
    }

    /// <summary>
    /// Closing the tips panel also clears m_tipsItemIndex, so a later buy press cannot act on a
    /// stale entry.
    /// </summary>
    void TipsPanelExit()
    {
        SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.ItemTipsPanel, false, true);
        m_tipsItemIndex = -1;
    }

    /// <summary>
    /// Checks unlock conditions in this order: player level, guild level, guild storehouse level,
    /// personal guild contribution, best rank and achievement points. Any unmet condition locks the
    /// goods. A guild requirement also locks when guild info or member info is null. T_ShowItem
    /// repeats these checks, without the guild level one, to pick the lock text.
    /// </summary>
    bool IsGoodsLock(SDO.GoodsPriceInfo info)
    {
        if (info == null)
        {
            return true;
        }

        int iGuildStoreupLevel = Singleton<GuildProxy>.instance.GetGuildUpInfoLevel(SDO.GuildBuildType.GUILDBUILD_STOREHOUSE);
        bool bLock = false;
        if (RoleManager.instance.myPlayerData.publicInfo.Level < info.nReqLevel)
        {
            bLock = true;
        }
        else if (info.nGuildLevel > 0 && (Singleton<GuildProxy>.instance.myGuildInfo == null || Singleton<GuildProxy>.instance.myGuildInfo.guildLevel < info.nGuildLevel))
        {
            bLock = true;
        }
         //仓库升级	
        else if (info.nGuildLevel > 0 && (Singleton<GuildProxy>.instance.myGuildInfo == null || iGuildStoreupLevel < info.nGuildLevel))
        {
            bLock = true;
        }
        else if (info.nTotalWealth > 0 && (Singleton<GuildProxy>.instance.m_MemberInfo == null || Singleton<GuildProxy>.instance.m_MemberInfo.totalWealth < info.nTotalWealth))
        {
            bLock = true;
        }
        else if (RoleManager.instance.myPlayerData.privateInfo.privateInfo.nBestRank < info.nBestRank)
        {
            bLock = true;
        }
        else if (RoleManager.instance.myPlayerData.privateInfo.GetAssetValue(SDO.AssetType.ASSET_ACHIEVE) < info.nAchieve)
        {
            bLock = true;
        }
        return bLock;
    }


    /// <summary>
    /// Handles the buy button. It re-checks the lock, then requires every listed price to be
    /// covered by the player's balance of that asset; the first shortfall shows "&lt;asset name&gt;
    /// not enough" and stops. For example, a price of {SOUL: 50} against a balance of 30 soul stops
    /// with the soul message. Goods with no price send nothing.
    /// </summary>
    void TipsPanelBuy()
    {
        if (m_tipsItemIndex < 0 || m_tipsItemIndex >= m_Goods.Count)
        {
            return;
        }
        SDO.GoodsPriceInfo info = m_Goods[m_tipsItemIndex].info;
        bool bLock = IsGoodsLock(info);
        if (bLock)
        {
            Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("buy_after_lock"));
            return;
        }

        Dictionary<SDO.AssetType, int> money = GetSpecGoodsMoney(info);
        if (money.Count == 0)
        {
            return;
        }

        foreach (var Asset in money)
        {
            int FinacialAssets = RoleManager.instance.myPlayerData.privateInfo.GetAssetValue(Asset.Key);
            if (FinacialAssets < Asset.Value)
            {
                string resource = GetAssetString(Asset.Key);
                Singleton<MessageBoxManager>.instance.ShowMessage(resource + Singleton<StringTableReader>.instance.GetItem("not_enough"));
                return;
            }
        }

        // The request carries the goods' position in the server's list (ex.index), not its m_Goods
        // index, because m_Goods was re-sorted locally.
        List<int> locationIndex = new List<int>();
        locationIndex.Add(m_Goods[m_tipsItemIndex].index);
        Req_BuySaleList(locationIndex);
    }

    /// <summary>
    /// 搜索一套已经穿戴的装备中和newAvatar有冲突的
    /// </summary>
    /// <returns>The intersect try avatars.</returns>
    /// <param name="newAvatar">New avatar.</param>
    public List<int> GetIntersectTryAvatars(ItemData newAvatar)
    {
        if (newAvatar == null)
        {
            return null;
        }

        List<int> retList = new List<int>();
        using(var ie = m_TryGoods.GetEnumerator())
        {
            while(ie.MoveNext())
            {
                if (ie.Current.Key < 0 || ie.Current.Key >= m_Goods.Count)
                {
                    continue;
                }
                SDO.GoodsPriceInfo priceInfo = m_Goods[ie.Current.Key].info;
           
                ItemData itemtable = Singleton<ItemReader>.instance.GetItem((uint)priceInfo.nItemID);
                if (itemtable == null)
                {
                    continue;
                }

                if (!itemtable.isBeauty && !itemtable.isCloth)
                {
                    continue;
                }

                if (newAvatar.IsIntersect(itemtable))
                {
                    retList.Add(ie.Current.Key);
                }
            }
        }

        return retList;
    }


    /// <summary>
    /// Adds the try on avatar.
    /// </summary>
    /// <returns>The try on avatar.</returns>
    /// <param name="panelIndex">Panel index.</param>
    List<int> AddTryOnAvatar(int storeIndex, int panelIndex)
    {
        if (storeIndex < 0 || storeIndex >= m_Goods.Count)
        {
            return null;
        }

        SDO.GoodsPriceInfo priceInfo = m_Goods[storeIndex].info;

        ItemData itemtable = Singleton<ItemReader>.instance.GetItem((uint)priceInfo.nItemID);

        if (itemtable == null)
        {
            return null;
        }

        if (itemtable.isChip)
        {
            uint realItemId = Singleton<ItemReader>.instance.GetChipToItem((uint)priceInfo.nItemID);
            itemtable = Singleton<ItemReader>.instance.GetItem(realItemId);
            if (itemtable == null)
            {
                return null;
            }
        }

        List<int> retList = null;
        if (!itemtable.isCloth && !itemtable.isBeauty)
        {
            
        }
        else
        {
            retList = new List<int>();
            //哪些又冲突
            List<int> removeList = GetIntersectTryAvatars(itemtable);
            if (removeList != null)
            {
                foreach (int item in removeList)
                {
                    if (!m_TryGoods.ContainsKey(item))
                    {
                        continue;
                    }
                    retList.Add(m_TryGoods[item]);
                    m_TryGoods.Remove(item);
                }
            }

            StoreProxy.Wear(m_StorePlayer,itemtable.Id, true);
        }

        m_TryGoods.Add(storeIndex, panelIndex);
        return retList;
    }

    /// <summary>
    /// Removes one entry from the map only and returns the same index, or -1 if it was absent. It
    /// does not touch the player or panel; the caller handles both.
    /// </summary>
    public int RemoveTryAvatar(int storeIndex)
    {
        if (!m_TryGoods.ContainsKey(storeIndex))
        {
            return -1;
        }

        m_TryGoods.Remove(storeIndex);
        return storeIndex;
    }


    /// <summary>
    /// Panel callback that asks for the content of one row; the second argument is not read.
    /// </summary>
    void ShowGoodsItem(int index, int deIndex)
    {
        this.T_ShowItem<StoreSpecPanel>(UIPath.StoreSpecPanel, index);
    }

    /// <summary>
    /// Builds the view object for one visible row on demand. It also rewrites this goods' row in
    /// the try-on map if it is tried on, so the map follows rows as they are drawn.
    /// </summary>
    public void T_ShowItem<T>(string panel, int panelIndex) where T : ItemListPanel
    {
        T comp = SingletonBehaviour<UIManager>.instance.GetPanelComp<T>(panel);
        if (comp == null)
        {
            return;
        }

        if (panelIndex < 0 || panelIndex >= m_ShowingList.Count)
        {
            return;
        }

        int storeIndex = m_ShowingList[panelIndex];
        if (storeIndex < 0 || storeIndex >= m_Goods.Count)
        {
            return;
        }

        SDO.GoodsPriceInfo gInfo = m_Goods[storeIndex].info;
        ItemData itemData = Singleton<ItemReader>.instance.GetItem((uint)gInfo.nItemID);
        if (itemData == null)
        {
            return;
        }

        bool bAlreadyTryOn = m_TryGoods.ContainsKey(storeIndex);
        if (bAlreadyTryOn)
        {
            m_TryGoods[storeIndex] = panelIndex;
        }

        bool bAvailable = true;

        // Clothes, beauty items, action cards and chips may need downloaded files, and a row with
        // missing files is marked downloadable. Other items count as available.
        if (itemData.isBeauty || itemData.isCloth || itemData.isActionCard || itemData.isChip)
        {
            bAvailable = PreLoadManager.instance.CheckItemFileInLocal(itemData.Id, false);
        }

        string iconPath = StoreProxy.GetItemIconPath(itemData);
        string raritySprite = StoreProxy.GetItemRaritySpriteEx(itemData.Id);

        // Builds the name suffix. Time items get a space plus a formatted duration, and other
        // goods with quantity above 1 get "×N" (quantity 5 gives "×5"). A quantity of 1 adds
        // nothing.
        string valueStr = string.Empty;
        if (itemData.useMeans == GoodsUseMeans.EnmUseMeans_Time)
        {
            valueStr = " " + DateTimeUtils.TimeFormat3((int)gInfo.nQuantity);
        }
        else if (gInfo.nQuantity > 1)
        {
            valueStr = "×" + gInfo.nQuantity.ToString();
        }

        string moneyType1 = string.Empty;
        string value1 = string.Empty;

        // Only the first price found in the dictionary is shown; the second price slot is left
        // empty.
        Dictionary<SDO.AssetType, int> money = GetSpecGoodsMoney(gInfo);
        foreach (var entry in money)
        {
            moneyType1 = TopMenuUI.GetAssetSpriteName(entry.Key);
            value1 = entry.Value.ToString();
            break;
        }


        GoodsItemVO vo = new GoodsItemVO();
        vo.index = panelIndex;
        vo.iItemId = itemData.Id;
        vo.lv = string.Empty;
        vo.nameColor = StoreProxy.GetItemRarityColor(itemData.Id);
        vo.nameEffectColor = StoreProxy.GetItemRarityEffectColor(itemData.Id);
        vo.name = StoreProxy.GetItemName(itemData) + valueStr;

        vo.moneyType1 = moneyType1;
        vo.value1 = value1;
        vo.moneyType2 = string.Empty;
        vo.value2 = string.Empty;
        vo.selected = bAlreadyTryOn;
        vo.bTryOn = bAlreadyTryOn;
        vo.icon = iconPath;
        vo.state = string.Empty;
        vo.rarity = raritySprite;
        vo.bChip = itemData.isChip;
        vo.downLoadable = !bAvailable;
        // Selection follows m_Select, replacing the try-on value assigned to selected above.
        vo.selected = (panelIndex == m_Select.iIndex);
        vo.addAble = false;

        // Rows with nReset above zero get no tag; zero or less gets the sold-out sprite.
        if (gInfo.nReset > 0)
        {
            // 销售完毕
            vo.tagSprite = gInfo.nReset <= 0 ? "sold_out" : string.Empty;
        }
        else
        {
            vo.tagSprite = "sold_out";
        }
        vo.buyTitle = Singleton<StringTableReader>.instance.GetItem("buy_1");

        // 判断是否等级解锁
        int iGuildStoreupLevel = Singleton<GuildProxy>.instance.GetGuildUpInfoLevel(SDO.GuildBuildType.GUILDBUILD_STOREHOUSE);
        if (RoleManager.instance.myPlayerData.publicInfo.Level < gInfo.nReqLevel)
        {
            vo.lockDesc1 = string.Format(Singleton<StringTableReader>.instance.GetItem("levelup_to"), (gInfo.nReqLevel));
        }
        else if (gInfo.nGuildLevel > 0 && (Singleton<GuildProxy>.instance.myGuildInfo == null ||  iGuildStoreupLevel < gInfo.nGuildLevel) )
        {
            vo.lockDesc1 = string.Format(Singleton<StringTableReader>.instance.GetItem("guildestoreup_to"), gInfo.nGuildLevel);
        }
        else if (gInfo.nTotalWealth > 0 && (Singleton<GuildProxy>.instance.m_MemberInfo == null || Singleton<GuildProxy>.instance.m_MemberInfo.totalWealth < gInfo.nTotalWealth))
        {
            vo.lockDesc1 = string.Format(Singleton<StringTableReader>.instance.GetItem("guildcontribute_to"), gInfo.nTotalWealth);
        }
        else if(RoleManager.instance.myPlayerData.privateInfo.privateInfo.nBestRank < gInfo.nBestRank)
        {
            vo.lockDesc1 = string.Format(Singleton<StringTableReader>.instance.GetItem("rank_to"), gInfo.nBestRank);
        }
        else if (RoleManager.instance.myPlayerData.privateInfo.GetAssetValue(SDO.AssetType.ASSET_ACHIEVE) < gInfo.nAchieve)
        {
            vo.lockDesc1 = string.Format(Singleton<StringTableReader>.instance.GetItem("achieve_to"), gInfo.nAchieve);
        }
        
        // The second lock line, "unlock", is shown only when a lock text was set.
        if(vo.lockDesc1 != null && vo.lockDesc1 != string.Empty)
        {
            vo.lockDesc2 = Singleton<StringTableReader>.instance.GetItem("unlock");
        }
        // A non-zero nLimit adds the purchase-limit line, formatted with that limit.
        if (gInfo.nLimit != 0)
        {
            vo.lockDesc3 = Singleton<StringTableReader>.instance.GetItem("goods_limit_buy", gInfo.nLimit);
        }

        comp.SetGoods(vo);
    }

    /// <summary>
    /// Redraws the existing showing list without rebuilding it, and only when the panel exists and
    /// its object is visible.
    /// </summary>
    public void T_UpdateList_Fast<T>(string panel,bool bRePos) where T : ItemListPanel
    {
        T comp = SingletonBehaviour<UIManager>.instance.GetPanelComp<T>(panel);
        if (comp == null || !comp.gameObject.IsVisible())
        {
            return;
        }
        comp.ResetGoods(m_ShowingList.Count,bRePos);
    }

    /// <summary>
    /// Rebuilds the showing list from all of m_Goods through the current filter type, in sorted
    /// order, and skips goods with no item table entry. This discards any search result. Because
    /// rows move, it clears the selection and re-points each tried-on goods that is still visible
    /// at its new row. If the panel is hidden or absent, nothing changes.
    /// </summary>
    public void T_UpdateList<T>(string panel, bool bRePos) where T : ItemListPanel
    {
        T comp = SingletonBehaviour<UIManager>.instance.GetPanelComp<T>(panel);
        if (comp == null || !comp.gameObject.IsVisible())
        {
            return;
        }
        m_Select.iIndex = -1;
        m_ShowingList.Clear();

        for (int i = 0; i < m_Goods.Count; i++)
        {
            ItemData itemData = Singleton<ItemReader>.instance.GetItem((uint)m_Goods[i].info.nItemID);
            if (itemData == null)
            {
                continue;
            }
            if (!StoreProxy.AvatarTypeFilter(m_eSortType,itemData))
            {
                continue;
            }
            m_ShowingList.Add(i);
        }

        for (int i = 0; i < m_ShowingList.Count; i++)
        {
            if (m_TryGoods.ContainsKey(m_ShowingList[i]))
            {
                m_TryGoods[m_ShowingList[i]] = i;
            }
        }
        comp.ResetGoods(m_ShowingList.Count, bRePos);
    }

    
    /// <summary>
    /// 设置购物车图标上的数量
    /// </summary>
    void UpdateTryCount()
    {
        StoreSpecPanel cartPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<StoreSpecPanel>(UIPath.StoreSpecPanel);
        if (m_TryGoods.Count > 0)
        {
            cartPanel.SetCartCount(m_TryGoods.Count.ToString());
        }
        else
        {
            cartPanel.SetCartCount(string.Empty);
        }
    }

    /// <summary>
    /// Stores the chosen filter, rebuilds the list with it, updates the filter button and closes
    /// the picker.
    /// </summary>
    void DoAvatarSort(int i)
    {
        m_eSortType = (ItemFilterType)i;
        this.T_UpdateList<StoreSpecPanel>(UIPath.StoreSpecPanel, true);
        UpdateStoreAvatarSort();
        SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.AvatarSortPanel, false, true);
    }

    void UpdateStoreAvatarSort()
    {
        StoreSpecPanel specPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<StoreSpecPanel>(UIPath.StoreSpecPanel);
        if (specPanel == null)
        {
            return;
        }
        string spriteName = StoreProxy.GetAvatarSpriteName(m_eSortType);
        string name = Singleton<StringTableReader>.instance.GetItem(StoreProxy.GetAvatarString(m_eSortType));
        specPanel.SetAvatarSort(spriteName, name);
    }

    /// <summary>
    /// Sets the store's icon and name. For each listed mall it also sets which asset the top menu's
    /// third slot shows and the dialog name to use. Other malls leave the top menu as it was.
    /// </summary>
    void UpdateStoreTypeString()
    {
        StoreSpecPanel specPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<StoreSpecPanel>(UIPath.StoreSpecPanel);
        if (specPanel == null)
        {
            return;
        }
        string spriteName = StoreProxy.GetStoreMallSprite(m_CurMall);
        string name = Singleton<StringTableReader>.instance.GetItem(StoreProxy.GetStoreMallString(m_CurMall));
        specPanel.SetStoreType(spriteName, name);
        switch (m_CurMall)
        {
            case SDO.MallType.MALL_BLACK:
                specPanel.m_TopMenu.asset3 = SDO.AssetType.ASSET_GAMECOIN;
                specPanel.m_TopMenu.SetDialogName("BlackStore");
                break;
            case SDO.MallType.MALL_WELFARE:
                specPanel.m_TopMenu.asset3 = SDO.AssetType.ASSET_GAMECOIN;
                specPanel.m_TopMenu.SetDialogName("WelfareStore");
                break;
            case SDO.MallType.MALL_PREST:
                specPanel.m_TopMenu.asset3 = SDO.AssetType.ASSET_PREST;
                specPanel.m_TopMenu.SetDialogName("PrestStore");
                break;
            case SDO.MallType.MALL_AVATAR:
                specPanel.m_TopMenu.asset3 = SDO.AssetType.ASSET_SOUL;
                specPanel.m_TopMenu.SetDialogName("SoulStore");
                break;
            case SDO.MallType.MALL_GUILD:
                specPanel.m_TopMenu.asset3 = SDO.AssetType.ASSET_WEALTH;
                specPanel.m_TopMenu.SetDialogName("GuildStore");
                break;
            case SDO.MallType.MALL_ACHIEVE:
                specPanel.m_TopMenu.asset3 = SDO.AssetType.ASSET_ACHIEVE;
                specPanel.m_TopMenu.SetDialogName("AchieveStore");
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Stores the refresh count and cost, then builds the refresh header for the current mall;
    /// nMaxRefreshTimes is not read. The two VIP values are looked up for the player's VIP level.
    /// </summary>
    void UpdateSpecStoreTitle(int nLeftRefreshTimes, int nRefreshCost, int nMaxRefreshTimes)
    {
        // nLeftRefreshTimes 刷新剩余次数
        // nRefreshCost 刷新费用

        // 记录数据
        m_nLeftRefreshTimes = nLeftRefreshTimes;
        m_nRefreshCost = nRefreshCost;

        int nVipLevel = SingletonMonoBehaviour<RoleManager>.instance.RoleVipLevel;
        int nSaveTimes = VIPReader.GetVipValue(SDO.VIPConfigType.VIP_STOREFREE, SingletonMonoBehaviour<RoleManager>.instance.RoleVipLevel);
        int nFreshTimes = VIPReader.GetVipValue(SDO.VIPConfigType.VIP_STOREFRESH, SingletonMonoBehaviour<RoleManager>.instance.RoleVipLevel);

        StoreSpecPanel comp = SingletonBehaviour<UIManager>.instance.GetPanelComp<StoreSpecPanel>(UIPath.StoreSpecPanel);
        if (comp == null)
        {
            return;
        }

        string ruleDesc = string.Empty;
        string vipDesc = string.Empty;
        Vector3 vectory = Vector3.zero;
        string leftTImes = string.Empty;
        string costVal = string.Empty;
        //显示的button
        bool bLeftTimeActive = false;
        bool bRootActive = false;
        bool bRefreshActive = false;
        bool bFreeCountActive = true;           //是否是使用的免费次数

        switch (m_CurMall)
        {
            case SDO.MallType.MALL_BLACK:
                break;
            case SDO.MallType.MALL_WELFARE:
                // The welfare mall formats its rule text with 2 and 1 as arguments, shows the VIP
                // saved-times line, and shows the remaining count, which is blank when zero.
                ruleDesc = string.Format(Singleton<StringTableReader>.instance.GetItem("refresh_per_hour"), (2), (1));
                vipDesc = string.Format(Singleton<StringTableReader>.instance.GetItem("vip_save_times"), nVipLevel, nSaveTimes);
                vectory = new Vector3(-100f, 0, 0);
                leftTImes = m_nLeftRefreshTimes == 0 ? string.Empty : string.Format(Singleton<StringTableReader>.instance.GetItem("LeftCount"), m_nLeftRefreshTimes);
                costVal = m_nRefreshCost.ToString();
                bLeftTimeActive = true;
                bRootActive = true;

                // When no free refreshes are left and the player holds at least one item 328, the
                // refresh switches to that item. The refresh type flags change and the cost label
                // shows how many of the item the player has.
                if (m_nLeftRefreshTimes <= 0 && m_CurMall == SDO.MallType.MALL_WELFARE && Singleton<ItemProxy>.instance.GetItemCountByItemID(328) > 0)
                {
                    bRefreshActive = true;
                    bFreeCountActive = false;
                    costVal = Singleton<ItemProxy>.instance.GetItemCountByItemID(328).ToString();
                }
                break;
            case SDO.MallType.MALL_PREST:
            case SDO.MallType.MALL_GUILD:
                // Prestige and guild malls say the next automatic refresh is "today" when the
                // server hour is 21 or earlier and "tomorrow" otherwise, with 21 as the hour
                // argument. For example, at 22:10 the text says tomorrow. The remaining-count
                // label is active only while refreshes remain.
                int nCurrentTimeUnixTime = Singleton<TimeManager>.instance.GetServerSeconds();
                DateTime date = DateTimeUtils.UnixTimestampToDateTime(nCurrentTimeUnixTime);
                ruleDesc = string.Format(Singleton<StringTableReader>.instance.GetItem("next_auto_fresh_time"), (date.Hour <= 21 ? Singleton<StringTableReader>.instance.GetItem("today") : Singleton<StringTableReader>.instance.GetItem("tomorrow"))
                                         , (21)
                                         );
                vipDesc = string.Format(Singleton<StringTableReader>.instance.GetItem("vip_refresh_times"), nVipLevel, nFreshTimes);
                vectory = new Vector3(-100f, 0, 0);
                costVal = m_nRefreshCost.ToString();
                bLeftTimeActive = nLeftRefreshTimes > 0;
                bRootActive = true;
                break;
            case SDO.MallType.MALL_AVATAR:  // 时装商城
                // The avatar mall hides the refresh controls and sets only the two text lines.
                ruleDesc = string.Format(Singleton<StringTableReader>.instance.GetItem("next_auto_fresh_time"), Singleton<StringTableReader>.instance.GetItem("before_dawn")
                                         , (3)
                                         );
                vipDesc = string.Format(Singleton<StringTableReader>.instance.GetItem("limit_oneday"));
                vectory = new Vector3(0, 0, 0);
                bRootActive = false;
                break;
            case SDO.MallType.MALL_ACHIEVE:
                ruleDesc = string.Format(Singleton<StringTableReader>.instance.GetItem("next_auto_fresh_time_achieve"));
                vipDesc = string.Format(Singleton<StringTableReader>.instance.GetItem("vip_refresh_times"), nVipLevel, nFreshTimes);
                vectory = new Vector3(-100f, 0, 0);
                costVal = m_nRefreshCost.ToString();
                bLeftTimeActive = nLeftRefreshTimes > 0;
                bRootActive = true;
                break;
            default:
                break;
        }
        comp.SetRefreshRootActive(bRootActive);
        comp.SetTitleinfo(ruleDesc, vipDesc, vectory);
        comp.SetRefreshInfo(leftTImes, costVal, bLeftTimeActive);

        // 设置刷新方式 

        comp.SetRefreshType(bRefreshActive, bFreeCountActive);
        // While item 328 pays for the refresh, its icon is shown on the refresh button.
        if (bRefreshActive)
        {
            ItemData itemtable = Singleton<ItemReader>.instance.GetItem(328u);
            string iconName = StoreProxy.GetItemIconPath(itemtable);
            comp.SetCardTexture(iconName);
        }
    }

    #endregion

	/// <summary>
	/// Requests one mall's sale list; the reply is handled in Resp_GetSaleList.
	/// </summary>
	void Req_GetSaleList(SDO.MallType eType)
    {
        SDO.PDBGetSaleListReq data = new SDO.PDBGetSaleListReq();
        data.nRoleID = RoleManager.instance.RoleId;
        data.mallType = eType;
        NetworkManager.instance.sendOneMsg(data);
    }

    /// <summary>
    /// Comparison for m_Goods, where a negative result puts a first; chips compare as the item they
    /// map to. When the full package is absent, goods with local files come first. After that come
    /// unlocked before locked, then clothes, beauty items and props first. Among goods with
    /// attribute rows, higher rarity comes first. Then higher SuitID, then hair, jacket, pants,
    /// shoes and suits first; any remaining tie returns 0.
    /// </summary>
    int Sort_Goods(GoodsPriceInfoEx info_a, GoodsPriceInfoEx info_b)
    {
        bool z = true;
        if (info_a.info == null || info_b.info == null)
        {
            return 0;
        }

        ItemData itemData_a = Singleton<ItemReader>.instance.GetItem((uint)info_a.info.nItemID);
        ItemData itemData_b = Singleton<ItemReader>.instance.GetItem((uint)info_b.info.nItemID);
        if (itemData_a == null || itemData_b == null)
        {
            return -1;
        }

        if (itemData_a.isChip)
        {
            uint realItem = Singleton<ItemReader>.instance.GetChipToItem((uint)info_a.info.nItemID);
            itemData_a = Singleton<ItemReader>.instance.GetItem(realItem);
        }

        if (itemData_b.isChip)
        {
            uint realItem = Singleton<ItemReader>.instance.GetChipToItem((uint)info_b.info.nItemID);
            itemData_b = Singleton<ItemReader>.instance.GetItem(realItem);
        }

        if (!PreLoadManager.instance.HasPackage(MultiExternalPackage.Total))
        {
            bool? HasLocalItem_a = StoreProxy.HasLocalItem(itemData_a);
            bool? HasLocalItem_b = StoreProxy.HasLocalItem(itemData_b);
            if (HasLocalItem_a != HasLocalItem_b)
            {
                // HasLocalItem can return null, and this returns -1 only when a is true, so true
                // sorts ahead of false or null. For example, a = true and b = null gives -1, while
                // a = null and b = false gives 1.
                return HasLocalItem_a.GetValueOrDefault() == z && HasLocalItem_a.HasValue ? -1 : 1;
            }
        }


        bool bLock_a = IsGoodsLock(info_a.info);
        bool bLock_b = IsGoodsLock(info_b.info);
        if (bLock_a != bLock_b)
        {
            return bLock_a ? 1 : -1;
        }
        
        if (itemData_a.isCloth != itemData_b.isCloth)
        {
            return itemData_a.isCloth ? -1 : 1;
        }

        if (itemData_a.isBeauty != itemData_b.isBeauty)
        {
            return itemData_a.isBeauty ? -1 : 1;
        }

        if (itemData_a.isProps != itemData_b.isProps)
        {
            return itemData_a.isProps ? -1 : 1;
        }

        ItemAttributeReader.TInfo attribute_a = Singleton<ItemAttributeReader>.instance.GetItem(new ItemAttributeReader.TKey(info_a.info.nItemID));
        ItemAttributeReader.TInfo attribute_b = Singleton<ItemAttributeReader>.instance.GetItem(new ItemAttributeReader.TKey(info_b.info.nItemID));

        if (attribute_a == null || attribute_b == null)
        {
            // Goods without an attribute row sort after those with one; two goods without rows
            // compare equal here.
            return attribute_a == attribute_b ? 0 : (attribute_a == null ? 1 : -1);
        }

        if (attribute_a.rarity != attribute_b.rarity)
        {
            return attribute_a.rarity < attribute_b.rarity ? 1 : -1;
        }

        if (itemData_a.SuitID != itemData_b.SuitID)
        {
            return itemData_a.SuitID > itemData_b.SuitID ? -1 : 1;
        }

        if (itemData_a.isHair != itemData_b.isHair)
        {
            return itemData_a.isHair ? -1 : 1;
        }

        if (itemData_a.isJacket != itemData_b.isJacket)
        {
            return itemData_a.isJacket ? -1 : 1;
        }

        if (itemData_a.isPant != itemData_b.isPant)
        {
            return itemData_a.isPant ? -1 : 1;
        }

        if (itemData_a.isShoes != itemData_b.isShoes)
        {
            return itemData_a.isShoes ? -1 : 1;
        }

        if (itemData_a.isSuit != itemData_b.isSuit)
        {
            return itemData_a.isSuit ? -1 : 1;
        }
         
        return 0;
    }

    /// <summary>
    /// Replaces the goods with a new server list. It first clears try-ons from the player and
    /// panel, then wraps each entry with its position in the server list before sorting, since buy
    /// requests send that position. It ends with a full list rebuild.
    /// </summary>
    void ResetGoods(List<SDO.GoodsPriceInfo> goodsList)
    {
        DoRestore();
        // Clearing the map again covers the case where DoRestore returned early because there was
        // no preview player.
        m_TryGoods.Clear();
        m_CartGoodsList.Clear();
        m_Goods.Clear();
        for(int i = 0; i  < goodsList.Count; i++)
        {
            GoodsPriceInfoEx ex = new GoodsPriceInfoEx();
            ex.index = i;
            ex.info = goodsList[i];
            m_Goods.Add(ex);
        }
        m_Goods.Sort(Sort_Goods);
        this.T_UpdateList<StoreSpecPanel>(UIPath.StoreSpecPanel, true);
    }

    /// <summary>
    /// A non-zero error code leaves the current goods and header unchanged.
    /// </summary>
    void Resp_GetSaleList(object resp_)
    {
        SDO.PDBGetSaleListResp resp = resp_ as SDO.PDBGetSaleListResp;
        if (resp.nErrorCode != 0)
        {
            return;
        }
        ResetGoods(resp.goodsList);
        UpdateSpecStoreTitle(resp.nRefreshTimes, resp.nRefreshCost, resp.nMaxTimes);
    }
    void CartBuy()
    {
    }

    /// <summary>
    /// Sends the buy for the current mall using server-list positions; Resp_BuySaleList handles the
    /// reply.
    /// </summary>
    void Req_BuySaleList(List<int> goodsIndex)
    {
        SDO.PDBBuySaleListReq data = new SDO.PDBBuySaleListReq();
        data.nRoleID = RoleManager.instance.RoleId;
        data.mallType = m_CurMall;
        data.arrGoodsIndex.AddRange(goodsIndex);
        NetworkManager.instance.sendOneMsg(data);
    }

    /// <summary>
    /// On success, reloads the goods from the reply, closes the cart panel and reports success. In
    /// every case the tips panel is closed, which also resets m_tipsItemIndex.
    /// </summary>
    void Resp_BuySaleList(object resp_)
    {
        SDO.PDBBuySaleListResp resp = resp_ as SDO.PDBBuySaleListResp;
        if (resp.nErrorCode == 0)
        {
            ResetGoods(resp.goodsList);
            SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.PayGoodsPanel, false, true); 

            m_tipsItemIndex = -1;
            Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("BuySuccess"));
        }
        TipsPanelExit();
    }

    /// <summary>
    /// Chooses how a refresh is paid for. On the welfare mall with no free refreshes left and item
    /// 328 in stock, the request is sent at once. Welfare with none left and no item, and every
    /// guild or prestige refresh, go through StoreProxy.CheckEnoughAsset_AndAction with
    /// m_nRefreshCost in score and Req_RefreshSaleList as the action. Anything else, such as
    /// welfare with free refreshes left, sends at once.
    /// </summary>
    void DoRefreshSaleList()
    {
        // 是否使用优惠券
        if (m_nLeftRefreshTimes <= 0 && m_CurMall == SDO.MallType.MALL_WELFARE && Singleton<ItemProxy>.instance.GetItemCountByItemID(328) > 0)
        {
            Req_RefreshSaleList();
        }
        else if(
            (m_nLeftRefreshTimes <= 0 && m_CurMall == SDO.MallType.MALL_WELFARE)
            || m_CurMall == SDO.MallType.MALL_GUILD || m_CurMall == SDO.MallType.MALL_PREST)
        {
            Dictionary<SDO.AssetType, int> asssetProvitem = new Dictionary<SDO.AssetType, int>();
            asssetProvitem.Add(SDO.AssetType.ASSET_SCORE, m_nRefreshCost);
            if(!StoreProxy.CheckEnoughAsset_AndAction(asssetProvitem, Req_RefreshSaleList))
            {
                return;
            }
        }
        else
        {
            Req_RefreshSaleList();
        }
    }

    /// <summary>
    /// Requests a refresh for the current mall; Resp_RefreshSaleList handles the reply.
    /// </summary>
    void Req_RefreshSaleList()
    {
        SDO.PDBRefreshSaleListReq data = new SDO.PDBRefreshSaleListReq();
        data.nRoleID = RoleManager.instance.RoleId;
        data.mallType = m_CurMall;
        NetworkManager.instance.sendOneMsg(data);
    }

    /// <summary>
    /// As with the initial fetch, an error code keeps the old list, and success resets the goods
    /// and rebuilds the refresh header.
    /// </summary>
    void Resp_RefreshSaleList(object resp_)
    {
        SDO.PDBRefreshSaleListResp resp = resp_ as SDO.PDBRefreshSaleListResp;
        if(resp.nErrorCode != 0)
        {
            return;
        }

        ResetGoods(resp.goodsList);
        UpdateSpecStoreTitle(resp.nRefreshTimes, resp.nRefreshCost, resp.nMaxTimes);
    }

    /// <summary>
    /// Applies a pushed refresh-count change only when it is for the mall on screen. It keeps the
    /// stored cost and passes 0 for the unused maximum.
    /// </summary>
    void Noti_MallUpdate(object noti_)
    {
        SDO.PDBMallUpdateNoti noti = noti_ as SDO.PDBMallUpdateNoti;

        if (m_CurMall == noti.mallType)
        {
            m_nLeftRefreshTimes = noti.nRefreshTimes;
            UpdateSpecStoreTitle(m_nLeftRefreshTimes, m_nRefreshCost, 0);
        }
    }
}
