/*
 * Runs the avatar styling screen. It wires panel events to handlers and keeps the set of items
 * tried on the 3D player model. It builds and sorts the wardrobe list shown for trying or renting,
 * and sends the outfit to the server for grading. m_RentTryAvatars is the state most methods
 * share: each key is a tried-on item id, and each value is that item's row in m_ShowingRentList,
 * or -1 when it has no row. A click goes from T_ClickedStyleItem to TryOnAvatar or
 * TakeOffGoodsEvent, then PaddingDefaultPart fills any empty hair, jacket, pant or shoe slot, and
 * the list, cart count and rent price are redrawn. Grading goes TryGradeAvatar, then the rent
 * panel when unowned items are worn, then DoGradeAvatar, the Req_GradeAvatar coroutine and a
 * result panel picked by source channel and stage type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SDO;

/// <summary>
/// Used through Singleton&lt;AvatarStyleProxy&gt;.instance, so the fields at the bottom of the
/// class persist between openings of the style panel. They reset only where StartShow, DoRestore,
/// Reset or Clear reset them.
/// </summary>
public class AvatarStyleProxy : Singleton<AvatarStyleProxy>
{
    public AvatarStyleProxy()
    {
    }

    /// <summary>
    /// Write-only. It copies the ids into the existing list instead of keeping the caller's list,
    /// so later edits to the caller's list do not change the filter. A null value throws in
    /// AddRange after the list has already been cleared.
    /// </summary>
    public List<int> selectLabels
    {
        set
        {
            m_SelectedLabels.Clear();
            m_SelectedLabels.AddRange(value);
        }
    }

    #region Avatar Grade

    /// <summary>
    /// Holds the item list the server returned for the last checked grade. It is null before any
    /// such grade, while a new request is running, and after Clear.
    /// </summary>
    public List<AvatarItem> lastGradeAvatars
    {
        get { return m_LastGradeAvatars; }
    }
	#endregion
    /// <summary>
    /// Must run before the panels raise events. Handlers added with += stack, so calling this twice
    /// would make each of those events run its handler twice. The filter panel's OK, search and
    /// page actions and the level-failed action use =, which replaces any handler already set.
    /// PackageLoaded is added here and removed again in StyleAvatarExit, so it is active only
    /// between those two calls.
    /// </summary>
    public void RegisterEvent()
    {
        AvatarStylePanel.Action_GradeAvatar += TryGradeAvatar;
        AvatarStylePanel.Action_Exit += StyleAvatarExit;
        AvatarStylePanel.Action_StoreGroupTypeChanged += StoreGroupTypeChanged;
        AvatarStylePanel.Action_Restore += DoRestore;
        // The compiler picks the DoSearch overload that matches the delegate's signature. This one
        // and the filter panel's Action_DoSearch can therefore bind to different overloads of the
        // same name.
        AvatarStylePanel.Action_Search += DoSearch;
        AvatarStylePanel.Action_Destroy += DestroyAvatarStylePanel;
        AvatarStylePanel.Action_StoreFilter += DoStoreAvatarFilter;
        AvatarStylePanel.Action_ClickedStyleItem += ClickedStyleItem;
        AvatarStylePanel.Action_RentRule += RentRule;

        AvatarFilterPanel.Action_Exit += ExitAvatarFilterPanel;
        AvatarFilterPanel.Action_LabelClicked += ClickAvatarLabel;
        AvatarFilterPanel.Action_ShowLabelItem += ShowLabelItem;
        AvatarFilterPanel.Action_OKLabel = AvatarLabelSearch;
        AvatarFilterPanel.Action_OKAttribute = AvatarLabelAttribute;
        AvatarFilterPanel.Action_DoSearch = DoSearch;
        AvatarFilterPanel.Action_FilterPage = SearchFilterPage;
        AvatarFilterPanel.Action_AttributeClicked += ClickAvatarAttribute;

        LevelFailedPage.Action_PutOnAll = LevelFailedPutOnAll;
        StyleItem.Action_HintDownLoad += HintDownLoad;

		// Rebuilds the list when a downloaded package finishes, because SortPoke and the download
		// flag on each row depend on which items are stored locally.
		SingletonMonoBehaviour<PreLoadManager>.instance.PackageLoadCompleteAction.Add(PackageLoaded);
    }
	
	/// <summary>
	/// The package index is ignored. Every completed package rebuilds the list with bRePos false,
	/// so the scroll position is kept.
	/// </summary>
	void PackageLoaded(int i)
	{
		T_UpdateRentList<AvatarStylePanel>(UIPath.AvatarStylePanel, false);			
	}

    /// <summary>
    /// The "id" entry must hold a boxed uint. Unboxing a boxed int with this cast throws
    /// InvalidCastException.
    /// </summary>
    public void HintDownLoad(Hashtable data)
    {
        uint itemId = (uint)data["id"];
        SingletonMonoBehaviour<PreLoadManager>.instance.CheckItemFileInLocal(itemId);
    }

    /// <summary>
    /// Passes the instance id to the tips popup with the default source and no extra option.
    /// </summary>
    public void ShowItemInfo(ulong insId)
    {
        Singleton<ItemTipsProxy>.instance.ShowItemDetailInfo(insId, true, null, ItemTipsProxy.SourceItem.Default, 0);
    }

    /// <summary>
    /// Once the sort panel loads, its Item and Treasure types are hidden before ReSize, so only the
    /// other types can be picked here. Its callback is assigned with =, replacing any earlier
    /// handler.
    /// </summary>
    void ShowAvatarSort()
    {
        SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.AvatarSortPanel, (go) =>
         {
             AvatarSortPanel panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<AvatarSortPanel>(UIPath.AvatarSortPanel);
             AvatarSortPanel.Action_SortChanged = DoAvatarSort;
             panel.SetSortTypeActive(ItemFilterType.Item, false);
             panel.SetSortTypeActive(ItemFilterType.Treasure, false);
             panel.ReSize();
         });
    }

    /// <summary>
    /// The sort panel reports a plain int, which is cast to ItemFilterType and becomes the current
    /// filter. The list is rebuilt with reposition before the sort panel is destroyed.
    /// </summary>
    void DoAvatarSort(int i)
    {
        m_eFileterRentType = (ItemFilterType)i;
        T_UpdateRentList<AvatarStylePanel>(UIPath.AvatarStylePanel, true);
        SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.AvatarSortPanel);
    }

    /// <summary>
    /// Everything inside the callback runs only after the panel has loaded. Until then, code
    /// elsewhere still sees the previous task id and source channel.
    /// </summary>
    public void ShowAvatarStylePanel(int taskId = 0, SourceChannel sourceChannel = SourceChannel.enmSourceChannel_Default)
    {       
        SingletonBehaviour<UIManager>.instance.AddPanelStartAsync<AvatarStylePanel> (UIPath.AvatarStylePanel, (kPanel) =>
        {
            m_TaskId = taskId;
            m_SourceChannel = sourceChannel;

            kPanel.m_StoreFilters.Action_ShowItems = ShowFilterItem;
            kPanel.m_Styles.Action_ShowItems = AvatarStyleShowItem;
            // Removing before adding keeps exactly one ItemChangeCallBack subscription, however
            // many times the panel is opened.
            Singleton<ItemProxy>.instance.ItemChangeHandler -= ItemChangeCallBack;
            Singleton<ItemProxy>.instance.ItemChangeHandler += ItemChangeCallBack;

            // Starts the match guide only for this one mission task, opened from the mission
            // channel, while its level is not yet completed.
            if (m_SourceChannel == SourceChannel.enmSourceChannel_Mission && m_TaskId == 10100003
                && !Singleton<MissionProxy>.instance.IsLevelCompleted(m_TaskId))
            {
                Singleton<GuideProxy>.instance.BeginGuide(GuideType.AvatarMatch);
            }

            // Label filters from an earlier visit are dropped before StartShow builds the list, so
            // the panel opens unfiltered by label.
            m_SelectedLabels.Clear();

            kPanel.SetSearchStyle(Singleton<StringTableReader>.instance.GetItem("screening"));
            // The count shown is the number of entries in the pokedex owned list, passed into the
            // "pokedex_open" string.
            kPanel.SetOpenCount(Singleton<StringTableReader>.instance.GetItem("pokedex_open", Singleton<PokedexProxy>.instance.getHasList.Count));

            // StartShow looks the panel up through UIManager, so it can only run once the panel
            // exists, which is why it sits inside this callback.
            StartShow();

            // If the match guide is active, whether started just above or earlier, it is rewound
            // to step 0 and advanced once after the list has been built.
            if (Singleton<GuideProxy>.instance.curType == GuideType.AvatarMatch)
            {
                Singleton<GuideProxy>.instance.step = 0;
                Singleton<GuideProxy>.instance.Next();
            }

            #region
            // The quick attribute block's page, skill row, tooltip and toggle actions are assigned
            // with =, so each opening replaces the previous handlers.
            kPanel.QuickAttr().Action_AttrQuickPage = AttrQuickPageChanged;
            kPanel.QuickAttr().Action_ShowSkillItem = AttrQuickShowSkillItem;
            kPanel.QuickAttr().Action_SkillTips = SkillTips;
            kPanel.QuickAttr().Action_Toggle = AttrQuickToggle;
            #endregion

            // MatchHint runs last because it reads the m_TaskId and m_SourceChannel set at the top
            // of this callback.
            MatchHint();
        });
    }

    void AttrQuickPageChanged(AttrQuickPage ePage)
    {
    }

    /// <summary>
    /// Forwards the toggle to the style panel's grade display and does nothing when the panel is
    /// not open.
    /// </summary>
    void AttrQuickToggle(bool toggle)
    {
        AvatarStylePanel kPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<AvatarStylePanel>(UIPath.AvatarStylePanel);
        if (kPanel == null)
        {
            return;
        }
        kPanel.ToggleGrade(toggle);
    }

    /// <summary>
    /// Fills one skill row of the quick attribute block in the style panel through the generic
    /// helper in ItemProxy.
    /// </summary>
    void AttrQuickShowSkillItem(int index, int deIndex)
    {
        Singleton<ItemProxy>.instance.T_AttrQuickShowSkillItem<AvatarStylePanel>(UIPath.AvatarStylePanel, index, deIndex);
    }

    /// <summary>
    /// When state is true, it shows the tooltip for this skill at this level and anchors it to pos.
    /// When state is false, it hides whatever tooltip is shown.
    /// </summary>
    void SkillTips(Transform pos, int skillId, int level, bool state)
    {
        if (state)
        {
            GameSkillReader.TInfo tInfo = Singleton<GameSkillReader>.instance.GetItem(skillId, level);
            SingletonMonoBehaviour<TooltipsManager>.instance.ShowSkill2(tInfo);
            SingletonMonoBehaviour<TooltipsManager>.instance.tipTran = pos;
        }
        else
        {
            SingletonMonoBehaviour<TooltipsManager>.instance.Hide();
        }
    }

    void RefreshQuickAttribute()
    {
    }

    void RefreshQuickSkill(bool rePos)
    {
    }
    #region Panel Show

    /// <summary>
    /// Any inventory change rebuilds the list without moving the scroll position.
    /// UpdateAvatarStyleList returns at once while the panel is hidden.
    /// </summary>
    void ItemChangeCallBack()
    {
        UpdateAvatarStyleList(false);
    }

    /// <summary>
    /// Reinitialises the screen only when the style panel is active and neither store panel is
    /// open.
    /// </summary>
    public void CheckStartShow()
    {
        if (!SingletonBehaviour<UIManager>.instance.IsPanelActive(UIPath.AvatarStylePanel) ||
            SingletonBehaviour<UIManager>.instance.IsPanelActive(UIPath.StorePanel) ||
            SingletonBehaviour<UIManager>.instance.IsPanelActive(UIPath.StoreLobbyPanel))
        {
            return;
        }
        StartShow();
    }

    /// <summary>
    /// Dresses the model used on the styling screen and returns the ids it put on; callers store
    /// the result as m_DefaultOnItems. player is passed by ref, so a model created here is written
    /// back to the caller's field. With revertToDefault the model gets the configured defaults the
    /// player owns. Otherwise it gets the player's saved outfit. show3D supplies the layer and
    /// target for a new model, so it must be non-null whenever player is null.
    /// </summary>
    public List<uint> InitStylePalyer(ref Player player, UIShow3D show3D, bool revertToDefault)
    {
        float delay = 0.0f;
        PlayerData playerData = SingletonMonoBehaviour<RoleManager>.instance.myPlayerData;
        uint gender = playerData.publicInfo.Gender;
        if (player == null)
        {
            player = SingletonBehaviour<EntityManager>.instance.CreatePlayer(gender, show3D.layer, show3D.target);
            VipPlayerBridge.Get(player.gameObject);

            player.PutonFailed.Add(Singleton<StoreProxy>.instance.PlayerAvatarPutFailed);
            // A newly created model is shown 0.3 seconds later. An existing model is shown with no
            // delay.
            delay = 0.3f;
        }

        List<uint> defaultOnItems = new List<uint>();

        if (revertToDefault)
        {
            // Each of these four base parts can be claimed by only one default item. Claiming
            // removes the part from this list.
            List<uint> removeParts = new List<uint>();
            removeParts.Add(ClothPartPolicy.HAIR);
            removeParts.Add(ClothPartPolicy.JACKET);
            removeParts.Add(ClothPartPolicy.PANT);
            removeParts.Add(ClothPartPolicy.SHOES);
            player.TakeOffAllDecoration();
            // Defaults are taken in the set's enumeration order, so when two defaults cover the
            // same part, the first one enumerated wins.
            foreach (uint itemId in Singleton<DefaultAvatarReader>.instance.defaultAvatarIds)
            {
                ItemUnit unit = Singleton<ItemProxy>.instance.GetItemUnitByItemID((int)itemId);
                // Defaults missing from the inventory, already chosen, or without item data are
                // skipped.
                if (unit == null)
                {
                    continue;
                }

                if (defaultOnItems.Contains(itemId))
                {
                    continue;
                }

                ItemData data = Singleton<ItemReader>.instance.GetItem(itemId);
                if (data == null)
                {
                    continue;
                }

                if (data.SuitList != null)
                {
                    bool canPutOn = false;
                    // Claims the item's parts in order and stops at the first one that is taken or
                    // is not a base part. The item is kept if at least its first part was free.
                    // Example: with all four parts free, a default covering JACKET then PANT
                    // claims both and is kept. A later default covering only PANT finds it gone,
                    // so canPutOn stays false and it is skipped.
                    for (int k = 0;k < data.SuitList.Count;++k)
                    {
                        if (removeParts.Contains(data.SuitList[k]) == false)
                        {
                            break;
                        }
                        removeParts.Remove(data.SuitList[k]);
                        canPutOn = true;
                    }

                    if (canPutOn == false)
                    {
                        continue;
                    }
                }
                // Items whose SuitList is null never enter the loop above and are always kept.
                defaultOnItems.Add(itemId);
            }
            player.ResetAllAvatars(defaultOnItems);
        }
        else
        {
            player.TakeOffAllDecoration();
            // Without revert, the try state starts from exactly what the player has saved on their
            // public profile.
            defaultOnItems.AddRange(playerData.publicInfo.avatarList);
            player.ResetAllAvatars(playerData.publicInfo.avatarList);
        }
        if (show3D != null)
        {
            show3D.DelayShow(delay);
        }

        // Called on both paths, for the player's gender.
        StoreProxy.PreLoadDefaultAvatars(gender);
        return defaultOnItems;
    }

    /// <summary>
    /// Resets the try-on state for a fresh visit: avatar group, All filter, no last rented item, no
    /// history. The model is dressed in defaults unless m_TaskId equals m_PutOnAllTaskId. Both
    /// start at 0, so opening without a task shows the saved outfit. After LevelFailedPutOnAll
    /// records task 5, reopening for task 5 also shows the saved outfit, while opening for task 6
    /// reverts to defaults.
    /// </summary>
    public void StartShow()
    {
        AvatarStylePanel kPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<AvatarStylePanel>(UIPath.AvatarStylePanel);
        if (kPanel == null)
        {
            return;
        }
        m_LastRentAvatar = 0;
        m_eSelectRentGroup = StoreGroupType.avatar;
        m_eFileterRentType = ItemFilterType.All;

        m_DefaultOnItems.Clear();
        // Clear empties the old list, which is then replaced by the new list InitStylePalyer
        // returns.
        m_DefaultOnItems = InitStylePalyer(ref m_CurPlayer, kPanel.m_Show3D, (m_TaskId != m_PutOnAllTaskId));
       
        m_RentTryAvatars.Clear();
        for (int i = 0; i < m_DefaultOnItems.Count; ++i)
        {
            // Each worn item starts with row -1. T_UpdateRentList and AvatarStyleShowItem later
            // write its real row when it appears in the list.
            m_RentTryAvatars.Add(m_DefaultOnItems[i], -1);
        }

        m_LastAvatarIds.Clear();
        List<uint> equipTypes = new List<uint>();
        equipTypes.Add(ClothPartPolicy.HAIR);
        equipTypes.Add(ClothPartPolicy.JACKET);
        equipTypes.Add(ClothPartPolicy.PANT);
        equipTypes.Add(ClothPartPolicy.SHOES);
        PlayerData playerData = SingletonMonoBehaviour<RoleManager>.instance.myPlayerData;
        // Rebuilds the record of owned base pieces from the avatar info in the player's data. For
        // each base part, the last single-part item listed for it wins.
        for (int i = 0; i < playerData.publicInfo.AvatrInfo.arrAvatarItem.Count; ++i)
        {
            uint cur_itemId = (uint)playerData.publicInfo.AvatrInfo.arrAvatarItem[i].nItemID;
            RefreshLastHaveAvatars(cur_itemId);
        }
        m_HistoryStates.Clear();

        // Rebuilds the filter bar for the avatar group before the list is rebuilt with reposition.
        RefreshItemRentFilter<AvatarStylePanel>(UIPath.AvatarStylePanel, StoreGroupType.avatar, false);
        UpdateAvatarStyleList(true);
    }

    /// <summary>
    /// Records only items that cover exactly one of the four base parts. Suits covering several
    /// parts, and any other part, are ignored. A later call for the same part overwrites the
    /// earlier id, so the map never holds more than four entries.
    /// </summary>
    void RefreshLastHaveAvatars(uint itemId)
    {
        ItemData data = Singleton<ItemReader>.instance.GetItem(itemId);
        if (data == null)
        {
            return;
        }

        if (data.SuitList == null || data.SuitList.Count != 1)
        {
            return;
        }

        uint avatarType = data.SuitList[0];
        if (avatarType != ClothPartPolicy.HAIR &&
            avatarType != ClothPartPolicy.JACKET &&
            avatarType != ClothPartPolicy.PANT &&
            avatarType != ClothPartPolicy.SHOES)
        {
            return;
        }
        m_LastAvatarIds[avatarType] = (uint)itemId;
    }

    /// <summary>
    /// Collects the recorded item ids (the values), one per base part. T_ClickedStyleItem uses them
    /// to put owned basics back after a rented item is swapped out.
    /// </summary>
    HashSet<uint> GetLastHaveAvatarsHashSet()
    {
        HashSet<uint> hashSet = new HashSet<uint>();
        foreach(KeyValuePair<uint, uint> iter in m_LastAvatarIds)
        {
            hashSet.Add(iter.Value);
        }
        return hashSet;
    }

    /// <summary>
    /// Leaves the styling screen. PreLoadManager is checked because the removal is only attempted
    /// while that manager instance exists. Reset clears scroll memory, history and the last rented
    /// id, then the style panel and its pay and rent panels are destroyed. m_RentTryAvatars is not
    /// cleared, so grade panels opened after this still see the outfit. With clearMission the
    /// current mission is dropped and curLevel set to -1.
    /// </summary>
    void StyleAvatarExit(bool clearMission)
    {
		if (SingletonMonoBehaviour<PreLoadManager>.instance != null)
		{
        	SingletonMonoBehaviour<PreLoadManager>.instance.PackageLoadCompleteAction.Remove(PackageLoaded);
        }

        Reset();
        SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.AvatarStylePanel);
        SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.PayGoodsAskPanel);
        SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.PayGoodsSendPanel);
        SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.PayGoodsPanel);
        SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.RentAvatarPanel);
        if (clearMission)
        {
            SingletonMonoBehaviour<MissionCreator>.instance.ClearMission();
            Singleton<MissionProxy>.instance.curLevel = -1;
        }
    }

    /// <summary>
    /// Stores the chosen type, rebuilds the list, then redraws the filter bar. ShowFilterItem
    /// highlights whichever entry matches m_eFileterRentType, so the redraw moves the highlight.
    /// </summary>
    void DoStoreAvatarFilter(ItemFilterType eType)
    {
        m_eFileterRentType = eType;
        T_UpdateRentList<AvatarStylePanel>(UIPath.AvatarStylePanel, true);
        RefreshItemRentFilter<AvatarStylePanel>(UIPath.AvatarStylePanel, m_eSelectRentGroup, false);
    }

    /// <summary>
    /// Drops the model reference so the next InitStylePalyer creates a new model.
    /// PaddingDefaultPart, DeletePayGoods and the take-off events check for null and skip the model
    /// while it is unset.
    /// </summary>
    void DestroyAvatarStylePanel()
    {
        m_CurPlayer = null;
    }

    /// <summary>
    /// Saves the scroll value under the group being left, resets the type filter to All, switches
    /// group and rebuilds. It then restores the new group's saved scroll, if any. The restore must
    /// come after the rebuild, since the rebuild repositions the list. Example: leave avatar at
    /// 0.4, visit beauty, return to avatar, and the bar goes back to 0.4.
    /// </summary>
    void StoreGroupTypeChanged(StoreGroupType eType)
    {
        AvatarStylePanel kPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<AvatarStylePanel>(UIPath.AvatarStylePanel);

        if (kPanel == null)
        {
            return;
        }

        if (!m_StoreGroupBars.ContainsKey(m_eSelectRentGroup))
        {
            m_StoreGroupBars.Add(m_eSelectRentGroup, 0);
        }
        m_StoreGroupBars[m_eSelectRentGroup] = kPanel.m_StyleList.barValue;
        m_eFileterRentType = ItemFilterType.All;
        m_eSelectRentGroup = eType;
        T_UpdateRentList<AvatarStylePanel>(UIPath.AvatarStylePanel, true);

        if (m_StoreGroupBars.ContainsKey(eType))
        {
            kPanel.m_StyleList.barValue = m_StoreGroupBars[eType];
        }

        RefreshItemRentFilter<AvatarStylePanel>(UIPath.AvatarStylePanel, m_eSelectRentGroup, false);
    }

    //用户换装商店
    void ClickBuyStoreGoods(Hashtable data)
    {
        // Passes the click data to StoreProxy.BuyGoods unchanged.
        Singleton<StoreProxy>.instance.BuyGoods(data);
    }

    #region
    /// <summary>
    /// Wrap-content callback that fills one row of the style list. An index outside
    /// m_ShowingRentList, or missing item or style data, leaves the row unset.
    /// </summary>
    void AvatarStyleShowItem(WrapContentImpl<StyleItem> impl, int index, int deIndex)
    {
        bool fit = true;

        if (index < 0 || index >= m_ShowingRentList.Count)
        {
            return;
        }

        ItemData data = Singleton<ItemReader>.instance.GetItem(m_ShowingRentList[index]);
        if (data == null)
        {
            return;
        }
        ItemStyleReader.TInfo rentInfo = Singleton<ItemStyleReader>.instance.GetItem(new ItemStyleReader.TKey(m_ShowingRentList[index]));
        if (rentInfo == null)
        {
            return;
        }

        // set try on goods index
        if (m_RentTryAvatars.ContainsKey(data.Id))
        {
            m_RentTryAvatars[data.Id] = index;
        }

        string icon = string.Empty;
        bool downLoadable = true;

        // Only wearables and action cards are checked for local files. Everything else counts as
        // local. HasLocalItem returns a nullable bool, so a null result compares unequal to true
        // and counts as not local.
        if (data.isBeauty || data.isCloth || data.isActionCard)
        {
            downLoadable = StoreProxy.HasLocalItem(data) == fit;
        }

        icon = StoreProxy.GetItemIconPath(data);

        string rarity = StoreProxy.GetItemRaritySpriteEx(data.Id);

        string name = StoreProxy.GetItemName(data);


        StyleItemVo vo = new StyleItemVo();
        vo.index = index;
        vo.iItemId = data.Id;
        vo.name = name;
        vo.selected = m_RentTryAvatars.ContainsKey(data.Id);
        vo.icon = icon;
        vo.rarity = rarity;
        // Inverted, so true on the row means the item is not stored locally and needs a download.
        vo.downLoadable = !downLoadable;

        ItemUnit itemUnit = Singleton<ItemProxy>.instance.GetItemUnitByItemID((int)data.Id);        // 已购买 Or 已试穿
        vo.insId = itemUnit == null ? 0 : itemUnit.nItemInsID;

        // Three cases. An owned item (had in the pokedex, or present in the inventory) shows
        // neither price nor lock. An aging item gets the "rent" tag and a price. Anything else
        // shows the first unmet requirement, in this order: level, owned count, required item.
        // Only when all are met does it show a price. Example: rentLevel 20 with role level 15
        // shows the level lock, even if the count is also short.
        HaveClothType haveRentCloth = Singleton<PokedexProxy>.instance.isClothHave(data.Id);
        bool buy = false;
        if (haveRentCloth == HaveClothType.HaveClothTypeHave || itemUnit != null)
        {
            buy = false;
        }
        else if (haveRentCloth == HaveClothType.haveClothTypeAging)
        {
            vo.tagxxx = Singleton<StringTableReader>.instance.GetItem("rent");
            buy = true;
        }
        else
        {
            int count = Singleton<PokedexProxy>.instance.getHasList.Count;
            if (rentInfo.rentLevel != 0 && rentInfo.rentLevel > SingletonMonoBehaviour<RoleManager>.instance.RoleLevel)
            {
                vo.lockInfo1 = Singleton<StringTableReader>.instance.GetItem("require_level_2");
                vo.lockInfo2 = Singleton<StringTableReader>.instance.GetItem("level_2", rentInfo.rentLevel);
            }
            else if (count < rentInfo.rentCount)
            {
                vo.lockInfo1 = Singleton<StringTableReader>.instance.GetItem("require_hasitemcount");
                vo.lockInfo2 = Singleton<StringTableReader>.instance.GetItem("count_1", rentInfo.rentCount);
            }
            else if (rentInfo.rentItem != 0 && Singleton<ItemProxy>.instance.GetItemUnitByItemID((int)rentInfo.rentItem) == null)
            {
                ItemData labelInfo = Singleton<ItemReader>.instance.GetItem((uint)rentInfo.rentItem);
                // If the required item has no data, no lock text is shown and buy stays false, so
                // the row shows neither lock nor price.
                if (labelInfo != null)
                {
                    vo.lockInfo1 = Singleton<StringTableReader>.instance.GetItem("require_hasspecitem");
                    vo.lockInfo2 = Singleton<StringTableReader>.instance.GetItem("{0}", labelInfo.Name);
                }
            }
            else
            {
                buy = true;
            }
        }

        if (buy)
        {
            // At most two prices fit, in priority gcoin, score, money. Example: gcoin 100, score
            // 0, money 5 puts gcoin "100" in slot 0 and money "5" in slot 1. With all three
            // non-zero, money is left out.
            int order = 0;
            if (order < 2 && rentInfo.gcoin != 0)
            {
                vo.moneyValue[order] = rentInfo.gcoin.ToString();
                vo.moneyType[order] = "goin";
                order += 1;
            }
            if (order < 2 && rentInfo.score != 0)
            {
                vo.moneyValue[order] = rentInfo.score.ToString();
                vo.moneyType[order] = "score_1";
                order += 1;
            }
            if (order < 2 && rentInfo.money != 0)
            {
                vo.moneyValue[order] = rentInfo.money.ToString();
                vo.moneyType[order] = "money";
                order += 1;
            }

            vo.tagxxx = Singleton<StringTableReader>.instance.GetItem("rent");
        }

        impl.SetItem(vo.index, vo);
    }

    /// <summary>
    /// The single refresh for the list and cart badge after the try state changes. It does nothing
    /// while the style panel is closed or hidden.
    /// </summary>
    void UpdateAvatarStyleList(bool bRePos)
    {
        AvatarStylePanel kPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<AvatarStylePanel>(UIPath.AvatarStylePanel);
        if (kPanel == null || Utility.IsVisible(kPanel.gameObject) == false)
        {
            return;
        }
        T_UpdateRentList<AvatarStylePanel>(UIPath.AvatarStylePanel, bRePos);
        UpdateTryCount();
    }

    /// <summary>
    /// The casts require "index" to be a boxed int and "insId" a boxed UInt64. Its only other
    /// effect is advancing the match guide.
    /// </summary>
    public void ClickedItem(Hashtable data)
    {
        int index = (int)data["index"];
        UInt64 insId = (UInt64)data["insId"];
        if (Singleton<GuideProxy>.instance.curType == GuideType.AvatarMatch)
        {
            Singleton<GuideProxy>.instance.Next();
        }
    }

	/// <summary>
	/// Handler for a click on a style row. "id" must be a boxed uint and "insId" a boxed UInt64.
	/// The guide advances after the try-on has been applied.
	/// </summary>
	void ClickedStyleItem(Hashtable data)
    {
        int index = (int)data["index"];
        uint itemId = (uint)data["id"];
        UInt64 insId = (UInt64)data["insId"];

        T_ClickedStyleItem<AvatarStylePanel>(index, itemId, UIPath.AvatarStylePanel);

        if (Singleton<GuideProxy>.instance.curType == GuideType.AvatarMatch)
        {
            Singleton<GuideProxy>.instance.Next();
        }
    }

    /// <summary>
    /// Toggles one item on the model and redraws everything that depends on the try map. Consumable
    /// and timed items open their info instead. Locked items that were never had are ignored. A
    /// worn item is taken off. A new item replaces every tried item it overlaps. Only one rented,
    /// unowned item is tracked in m_LastRentAvatar, so choosing another takes the previous one off
    /// first. Works for any ItemListPanel at the given path.
    /// </summary>
    public void T_ClickedStyleItem<T>(int iIndex, uint iItemId, string panel) where T : ItemListPanel
    {
        ItemData data1 = Singleton<ItemReader>.instance.GetItem(iItemId);

        if (data1 == null)
        {
            return;
        }

        if (data1.useMeans == GoodsUseMeans.EnmUseMeans_Count
        || data1.useMeans == GoodsUseMeans.EnmUseMeans_Trigger
        || data1.useMeans == GoodsUseMeans.EnmUseMeans_DayTimeProps
        || data1.useMeans == GoodsUseMeans.EnmUseMeans_WeekTimeProps
        || data1.useMeans == GoodsUseMeans.EnmUseMeans_MouthTimeProps)
        {
            // When the item is not in the inventory, the null-conditional falls back to instance
            // id 0.
            Singleton<ItemProxy>.instance.ShowItemInfo(Singleton<ItemProxy>.instance.GetItemUnitByItemID((int)iItemId)?.nItemInsID ?? 0, false);
            return;
        }

        ItemStyleReader.TInfo rentInfo = Singleton<ItemStyleReader>.instance.GetItem(new ItemStyleReader.TKey(iItemId));
        if (rentInfo == null)
        {
            return;
        }

        // is Not Rentable
        HaveClothType type = Singleton<PokedexProxy>.instance.isClothHave(iItemId);
        bool isNotRentable = type == HaveClothType.HaveClothTypeNone;
        if (isNotRentable)
        {
            bool levelNotSatisfied = rentInfo.rentLevel != 0 && rentInfo.rentLevel > SingletonMonoBehaviour<RoleManager>.instance.RoleLevel;
            bool countNotSatisfied = rentInfo.rentCount != 0 && Singleton<PokedexProxy>.instance.getHasList.Count < rentInfo.rentCount;
            // The same three requirements as the row lock text, here with an explicit zero guard
            // on each. Any one failing blocks the click.
            bool needItemNotPurchased = rentInfo.rentItem != 0 && Singleton<ItemProxy>.instance.GetItemUnitByItemID(rentInfo.rentItem) == null;

            isNotRentable = levelNotSatisfied || countNotSatisfied || needItemNotPurchased;
        }

        if (isNotRentable)
        {
            return;
        }


        T kPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<T>(panel);
        if (kPanel == null)
        {
            return;
        }


        bool isItemTryOn = m_RentTryAvatars.ContainsKey(iItemId);

        // Sets the row to its new state before the change: deselected when the item was already
        // worn, selected otherwise.
        kPanel.SetTryOnGoods(iIndex, !isItemTryOn);

        if (isItemTryOn)       // 已经试穿
        {
            TakeOffGoodsEvent(iItemId);
        }
        else
        {
            ItemUnit unit = Singleton<ItemProxy>.instance.GetItemUnitByItemID((int)iItemId);
            // An item not had in the pokedex and not in the inventory counts as rented. Aging
            // items count as rented here.
            if ((type != HaveClothType.HaveClothTypeHave) && (unit == null))      // 换一套租来的 Avatar
            {
                if (m_LastRentAvatar != 0 && m_RentTryAvatars.ContainsKey(m_LastRentAvatar))
                {
                    // The stored row may be -1 when the previous rented item has no row in the
                    // current list. That -1 is passed to SetTryOnGoods unchanged.
                    kPanel.SetTryOnGoods(m_RentTryAvatars[m_LastRentAvatar], false);
                    TakeOffGoodsEvent(m_LastRentAvatar);

                    //are avatars have all defaults
                    HashSet<uint> lastHaveAvatarsHashSet = GetLastHaveAvatarsHashSet();
                    // After the swap, the owned base pieces recorded in m_LastAvatarIds are put
                    // back into any part the old rented item had covered.
                    if (PaddingDefaultPart(lastHaveAvatarsHashSet))
                    {
                    }
                }
                m_LastRentAvatar = iItemId;
            }
            else
            {
                // An owned single-part base item becomes the remembered piece for its part.
                RefreshLastHaveAvatars(iItemId);
            }

            List<int> offItemIndexs = new List<int>();
            List<int> offGoodsIndexs = new List<int>();
            TryOnAvatar(data1, iIndex, ref offItemIndexs, ref offGoodsIndexs);
        }

        //are avatars have all defaults
        if (PaddingDefaultPart(Singleton<DefaultAvatarReader>.instance.defaultAvatarIds))
        {
        }

        // Redraws every row with the same count and no reposition, so selection flags follow the
        // new try map.
        kPanel.ResetGoods(m_ShowingRentList.Count, false);

        UpdateRentAvatarsList(true);

        UpdateTryCount();

        UpdateRentPrice();

        // Only clothing and beauty items play the try-on sound, chosen by the player's gender.
        if (data1.isCloth || data1.isBeauty)
        {
            DoGradeAvatar(false);

            PlayerData playerData = SingletonMonoBehaviour<RoleManager>.instance.myPlayerData;
            StoreProxy.PlayTryOnSound(playerData.publicInfo.Gender, data1);
        }
    }
    #endregion

    /// <summary>
    /// 将默认补齐
    /// </summary>
    /// <param name="defaultAvatarIds">想要穿上的默认Avatar</param>
    public bool PaddingDefaultPart(HashSet<uint> defaultAvatarIds)
    {
        if (m_CurPlayer == null)
        {
            return false;
        }

        List<uint> equipTypes = new List<uint>();
        equipTypes.Add(ClothPartPolicy.HAIR);
        equipTypes.Add(ClothPartPolicy.JACKET);
        equipTypes.Add(ClothPartPolicy.PANT);
        equipTypes.Add(ClothPartPolicy.SHOES);

        List < uint > needEquipTypes = new List<uint>();

        foreach (KeyValuePair<uint, int> iter in m_RentTryAvatars)
        {
            ItemData data = Singleton<ItemReader>.instance.GetItem(iter.Key);
            if (data == null)
            {
                continue;
            }
            // Tried items whose SuitList is null cover no part here.
            if (data.SuitList != null)
            {
                for (int i = 0; i < data.SuitList.Count; ++i)
                {
                    equipTypes.Remove(data.SuitList[i]);
                }
            }
        }

        PlayerData playerData = SingletonMonoBehaviour<RoleManager>.instance.myPlayerData;
        bool rePos = false;
        for (int i = 0; i < equipTypes.Count; ++i)
        {
            foreach(uint itemId in defaultAvatarIds)
            {
                if (m_RentTryAvatars.ContainsKey(itemId) == true)
                {
                    continue;
                }
                
                ItemData data = Singleton<ItemReader>.instance.GetItem(itemId);
                if (data == null)
                {
                    continue;
                }

                if (data.SuitList == null)
                {
                    continue;
                }                

                if (data.Gender != SingletonMonoBehaviour<RoleManager>.instance.RoleGender)
                {
                    continue;
                }

                if (data.SuitList == null || data.SuitList.Count != 1)
                {
                    continue;
                }

                if (data.SuitList[0] != equipTypes[i])
                {
                    continue;
                }

                // break moves on to the next missing part, so each part receives at most one item.
                m_CurPlayer.Wear(itemId);
                m_RentTryAvatars.Add(itemId, -1);
                rePos = true;
                break;
            }
        }
        // PutonEnd is called even when nothing was worn.
        m_CurPlayer.PutonEnd();
        
        return rePos;
    }

    /// <summary>
    /// Counts tried items that are not defaults, are not had in the pokedex and are not in the
    /// inventory, so aging items are counted. TryGradeAvatar and UpdateRentAvatarsList use the same
    /// rule. A count of 0 shows an empty badge instead of "0".
    /// </summary>
    void UpdateTryCount()
    {
        AvatarStylePanel kPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<AvatarStylePanel>(UIPath.AvatarStylePanel);
        if (kPanel == null)
        {
            return;
        }
        int count = 0;

        foreach (var kv in m_RentTryAvatars)
        {
            if (Singleton<DefaultAvatarReader>.instance.defaultAvatarIds.Contains(kv.Key))
            {
                continue;
            }

            HaveClothType type = Singleton<PokedexProxy>.instance.isClothHave(kv.Key);
            ItemUnit unit = Singleton<ItemProxy>.instance.GetItemUnitByItemID((int)kv.Key);
            if (type != HaveClothType.HaveClothTypeHave && unit == null)
            {
                ++count;
            }
        }

        kPanel.SetCartCount(count > 0 ? count.ToString() : string.Empty);
    }

    #region
    /// <summary>
    /// Closes the pay panel, then runs a checked grade, which itself requires enough assets.
    /// </summary>
    void DoPay()
    {
        SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.PayGoodsPanel);
        DoGradeAvatar(true);
    }

    /// <summary>
    /// Sends the outfit for grading only when bCheck is true; false returns at once. Every tried
    /// item becomes an AvatarItem. Owned items carry their instance id, quantity and attributes.
    /// Unowned ones get quantity 7*24*3600 = 604800, the number of seconds in seven days. The
    /// request starts only through the callback of the asset check against the total rent price.
    /// </summary>
    void DoGradeAvatar(bool bCheck)
    {
        if (!bCheck)
        {
            return;
        }

        AvatarInfo info = new AvatarInfo();

        IEnumerator<KeyValuePair<uint, int>> iter = m_RentTryAvatars.GetEnumerator();
        while (iter.MoveNext())
        {
            KeyValuePair<uint, int> pairs = iter.Current;
            AvatarItem item = new AvatarItem();
            item.nItemID = (int)pairs.Key;
            ItemUnit unit = Singleton<ItemProxy>.instance.GetItemUnitByItemID((int)pairs.Key);
            if (unit != null)
            {
                item.nItemInsID = unit.nItemInsID;
                item.nQuantity = unit.nQuantity;
                item.stItemAttr = unit.stItemAttr;
            }
            else
            {
                item.nQuantity = 7 * 24 * 3600;
            }
            info.arrAvatarItem.Add(item);
        }

        // Without a task, grading stops here when the style panel is no longer open.
        if (m_TaskId == 0)
        {
            AvatarStylePanel kPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<AvatarStylePanel>(UIPath.AvatarStylePanel);
            if (kPanel == null)
            {
                return;
            }
            m_TaskId = 0;
        }

        if (bCheck)
        {
            Dictionary<AssetType, int> prices = GetRentPrices();
            if (StoreProxy.CheckEnoughAsset_AndAction(prices, delegate()
            {
                // The lambda reads m_TaskId and m_SourceChannel when it runs, not when it is
                // created. info and bCheck are captured.
                SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Req_GradeAvatar(info, bCheck, m_TaskId, m_SourceChannel));
            }) == false)
            {
                return;
            }
        }
    }

    /// <summary>
    /// Removes one item from the pay list and takes it off the model. StoreProxy's own padding then
    /// refills base parts from what the model currently wears. The badge and price are then
    /// redrawn.
    /// </summary>
    void DeletePayGoods(Hashtable data)
    {
        int index = (int)data["index"];
        uint itemId = (uint)data["id"];

        if (m_RentTryAvatars.ContainsKey(itemId))
        {
            m_RentTryAvatars.Remove(itemId);

            if (m_CurPlayer != null)
            {
                StoreProxy.TakeOff(m_CurPlayer, itemId);

                //are avatars have all defaults
                StoreProxy.PaddingDefaultPart(m_CurPlayer, m_CurPlayer.GetAllAvatar());
            }
        }

        UpdateTryCount();
        UpdateRentPrice();
    }
    #endregion
    #endregion


    /// <summary>
    /// Counts tried items that still need renting, using the same rule as UpdateTryCount. If there
    /// are any, the rent panel opens, and its Rent button later calls DoRent, which runs the
    /// checked grade. Otherwise it grades straight away. The guide advances only on that direct
    /// path.
    /// </summary>
    void TryGradeAvatar()
    {
        int avatarCount = 0;
        foreach (var kv in m_RentTryAvatars)
        {
            if (Singleton<DefaultAvatarReader>.instance.defaultAvatarIds.Contains(kv.Key))
            {
                continue;
            }

            HaveClothType type = Singleton<PokedexProxy>.instance.isClothHave(kv.Key);
            ItemUnit unit = Singleton<ItemProxy>.instance.GetItemUnitByItemID((int)kv.Key);
            if (type != HaveClothType.HaveClothTypeHave && unit == null)
            {
                avatarCount++;
            }
        }

        if (avatarCount > 0)
        {
            GotoRentAvatar();
            return;
        }

        DoGradeAvatar(true);
        
        if (Singleton<GuideProxy>.instance.curType == GuideType.AvatarMatch)
        {
            Singleton<GuideProxy>.instance.Next();
        }
    }

    #region 新技能替换

    /// <summary>
    /// Stores the returned skills as the trial set and redraws the quick attribute skill list at
    /// their count, without repositioning.
    /// </summary>
    public void DoAvatarSkill(ItemQuickAttr Attr, RoleSkillInfo skillInfo)
    {
        Singleton<ItemProxy>.instance.SetAttrQuickTrying(skillInfo);
        Attr.ResetSkills(skillInfo.arrSkillInfo.Count, false);
    }
    #endregion

    #region 

	/// <summary>
	/// Returns the instance id the last checked grade reported for this item id. It returns 0 when
	/// no grade is stored or the item is not in it.
	/// </summary>
	public ulong IsGrade_ItemId(int itemId)
	{
		if(m_LastGradeAvatars == null)
		{
			return 0;
		}
		
		foreach(AvatarItem item in m_LastGradeAvatars)
		{
			if(item.nItemID == itemId)
			{
				return item.nItemInsID;
			}
		}
		
		return 0;
	}
	
    /// <summary>
    /// Coroutine that sends the grade request and routes the reply. Score, star, prize and
    /// last-grade fields are cleared first, so a failed request leaves them empty. The stage record
    /// is read before waiting. If the reply has an error, nothing else happens. If the style panel
    /// is still open, its quick attributes, skills and score text are updated. With check, the
    /// result screen is chosen by source channel and stage type.
    /// </summary>
    public IEnumerator Req_GradeAvatar(AvatarInfo info, bool check, int taskId, SourceChannel sourceChannel)
    {
        m_GradePlayer = null;

        nScore = 0;
        starCount = 0;
        success = 0;
        arrPrizeList = null;
        nActionScore = 0;
        m_LastGradeAvatars = null;

        PDBGradeAvatarReq req = new PDBGradeAvatarReq();
        req.nRoleID = SingletonMonoBehaviour<RoleManager>.instance.RoleId;
        req.stAvatarInfo = info;
        req.nID = taskId;
        req.bCheck = check;
        req.source = sourceChannel;

        StageReader.TInfo levelStageeTable = Singleton<StageReader>.instance.GetItem(new StageReader.TKey(taskId));

        WaitForResp<PDBGradeAvatarReq, PDBGradeAvatarResp> net = new WaitForResp<PDBGradeAvatarReq, PDBGradeAvatarResp>(req);
        // Hands the wait to the shared CoroutineProvider, so the request keeps running even if the
        // caller's object goes away.
        yield return SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(net);
        if (net.error == null)
        {
            AvatarStylePanel kPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<AvatarStylePanel>(UIPath.AvatarStylePanel);
            if (kPanel != null)
            {
                Singleton<ItemProxy>.instance.DoAvatarAttribute(kPanel.QuickAttr(), net.resp.stAvatarInfo.arrAvatarItem, true);
                DoAvatarSkill(kPanel.QuickAttr(), net.resp.stRoleSkillInfo);
				string strScore = string.Format("{0}:{1}", Singleton<StringTableReader>.instance.GetItem("grade"), net.resp.stAvatarInfo.nScore);
				kPanel.QuickAttr().SetScore(strScore);
            }
            if (check)
            {
                m_LastGradeAvatars = net.resp.stAvatarInfo.arrAvatarItem;
                bool saveAvatar = false;
                if (sourceChannel == SourceChannel.enmSourceChannel_Quest)
                {
                    // This reads the field m_TaskId when the reply arrives, while the panels below
                    // use the taskId argument captured at request time.
                    if (Singleton<QuestChainProxy>.instance.IsCurTaskType(m_TaskId, ChainTaskType.ChainTaskType_Dungeon))
                    {
                        SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.DuplicaterListPanel, (go) =>
                        {
                            DuplicaterListPanel kDuplicaterListPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<DuplicaterListPanel>(UIPath.DuplicaterListPanel);
                            if (kDuplicaterListPanel != null)
                            {
                                // The style screen closes only after the result panel has loaded
                                // and been found. If it is not found, the style screen stays open.
                                StyleAvatarExit(false);
                                DuplicaterListPanel.Action_GoOn = Singleton<QuestChainProxy>.instance.ContinueFromResult;
                                kDuplicaterListPanel.InitPlayerData(SingletonMonoBehaviour<RoleManager>.instance.myPlayerData, taskId, m_SourceChannel);
                                
                                // 穿装备,看看显示是否正确
                                kDuplicaterListPanel.Wear(m_DefaultOnItems);

                                // Pass when the stage's GradeReq is at or below the returned
                                // grade. Example: GradeReq 2 and grade 3 pass. A missing stage
                                // record never passes.
                                bool pass = levelStageeTable != null && levelStageeTable.GradeReq <= (int)net.resp.stAvatarInfo.grade ? true : false;
                                kDuplicaterListPanel.StartScore(net.resp.stAvatarInfo.nScore, (int)net.resp.stAvatarInfo.grade, pass);

                                // 穿装备,看看显示是否正确
                                kDuplicaterListPanel.Wear(m_DefaultOnItems);
                            }
                        });
                    }
                    else
                    {
                        SingletonBehaviour<UIManager>.instance.AddPanelStartAsync(UIPath.PlayerListPanel, (go) =>
                        {
                            PlayerListPanel kPlayerListPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<PlayerListPanel>(UIPath.PlayerListPanel);
                            if (kPlayerListPanel != null)
                            {
                                StyleAvatarExit(false);
                                kPlayerListPanel.stepAvatar = true;
                                kPlayerListPanel.SetGift(taskId, (int)net.resp.stAvatarInfo.grade, 0, new List<ItemBase>(), net.resp.stAvatarInfo.nScore);
                            }
                        });
                    }
                }
                else if (sourceChannel == SourceChannel.enmSourceChannel_Quest_Love)
                {
                    // Love quests show no result screen. The outfit is saved after the exit.
                    StyleAvatarExit(false);
                    saveAvatar = true;
                }
                else if (levelStageeTable != null && (levelStageeTable.typex == 3 || levelStageeTable.typex == -3))
                {
                    StyleAvatarExit(false);
                    bool pass = levelStageeTable != null && levelStageeTable.GradeReq <= (int)net.resp.stAvatarInfo.grade ? true : false;
                    ShowAvatarGradePanel(net.resp);
                    // success is 0 on pass and 1 on fail, which is the value
                    // ContinueFromAvatarGrade checks with success == 0.
                    SetMissionInfo((int)net.resp.stAvatarInfo.grade, pass ? 0 : 1, new List<ItemBase>(), net.resp.stAvatarInfo.nScore);
                }
                else
                {
                    StyleAvatarExit(false);
                    ShowAvatarGradePanel(net.resp);  
                }

                if (saveAvatar)
                {
                    // StyleAvatarExit does not clear m_RentTryAvatars, so the saved outfit is the
                    // one that was just graded.
                    SaveTryAvatars();
                }
            }
        }

    }

    // 穿着并保存
    private void SaveTryAvatars()
    {
        List<AvatarItem> arrAvatarItem = new List<AvatarItem>();
        Dictionary<uint, int>.Enumerator iter = m_RentTryAvatars.GetEnumerator();
        while (iter.MoveNext())
        {
            KeyValuePair<uint, int> pair = iter.Current;

            ItemUnit unit = Singleton<ItemProxy>.instance.GetItemUnitByItemID((int)pair.Key, true);
            if (unit == null)
            {
                continue;
            }
            AvatarItem item = new AvatarItem();
            item.nItemInsID = unit.nItemInsID;
            arrAvatarItem.Add(item);
        }
        Singleton<ItemProxy>.instance.Req_UpdateAvatar(arrAvatarItem);
    }
    /// <summary>
    /// Forgets the last grade and the task id. The next checked grade or ShowAvatarStylePanel call
    /// sets them again.
    /// </summary>
    public void Clear()
    {
        m_LastGradeAvatars = null;
        m_TaskId = 0;
    }
    #endregion

    /// <summary>
    /// Fills the hint from the record the current channel points to: quest uses the chain task's
    /// CondDesc, love quest uses the love task's Desc, and any other channel uses the mission
    /// level's tip. If the record is missing, it returns before SetHintContent and the panel keeps
    /// its old hint.
    /// </summary>
    void MatchHint()
    {
        AvatarStylePanel panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<AvatarStylePanel>(UIPath.AvatarStylePanel);
        if (panel == null)
        {
            return;
        }

        string hintContent = string.Empty;

        if (m_SourceChannel == SourceChannel.enmSourceChannel_Quest)
        {
            ChainTaskReader.TInfo tInfo = Singleton<ChainTaskReader>.instance.GetItem(m_TaskId);
            if (tInfo == null)
            {
                return;
            }

            hintContent = tInfo.CondDesc;
        }
        else if (m_SourceChannel == SourceChannel.enmSourceChannel_Quest_Love)
        {
            hintContent = "enmSourceChannel_Quest_Love";
            LoveTaskVo info = Singleton<LoveTaskTable>.instance.GetItem((uint)m_TaskId);
            if (info == null)
            {
                return;
            }

            hintContent = info.Desc;
        }
        else
        {
            MissionReader.Level level = Singleton<MissionReader>.instance.GetLevel(m_TaskId);

            if (level == null)
            {
                return;
            }

            hintContent = level.tip;
        }

        panel.SetHintContent(hintContent);
    }

    #region
    /// <summary>
    /// Puts the model and try map back to their opening state, using the same revert rule as
    /// StartShow. Unlike StartShow, it keeps the group, the type filter, m_LastAvatarIds and
    /// m_LastRentAvatar. The list is redrawn without moving the scroll position.
    /// </summary>
    void DoRestore()
    {
        AvatarStylePanel kPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<AvatarStylePanel>(UIPath.AvatarStylePanel);
        if (kPanel == null)
        {
            return;
        }

        m_DefaultOnItems.Clear();
        m_DefaultOnItems = InitStylePalyer(ref m_CurPlayer, kPanel.m_Show3D, (m_TaskId != m_PutOnAllTaskId));

        m_RentTryAvatars.Clear();
        for (int i = 0; i < m_DefaultOnItems.Count; ++i)
        {
            m_RentTryAvatars.Add(m_DefaultOnItems[i], -1);
        }

        m_HistoryStates.Clear();
        UpdateAvatarStyleList(false);
        UpdateTryCount();
        UpdateRentPrice();
        DoGradeAvatar(false);
    }

    /// <summary>
    /// Returns the ids of tried items that overlap newAvatar according to ItemData.IsIntersect. It
    /// returns an empty list when none overlap, and null only for a null input. Tried ids without
    /// item data are never returned.
    /// </summary>
    List<uint> GetIntersectTryAvatars(ItemData newAvatar)
    {
        if (newAvatar == null)
        {
            return null;
        }
        List<uint> avatars = new List<uint>();
        IEnumerator<KeyValuePair<uint, int>> iter = m_RentTryAvatars.GetEnumerator();
        while (iter.MoveNext())
        {
            KeyValuePair<uint, int> pair = iter.Current;

            ItemData itemData = Singleton<ItemReader>.instance.GetItem(pair.Key);
            if (itemData == null)
            {
                continue;
            }
            if (newAvatar.IsIntersect(itemData))
            {
                avatars.Add(pair.Key);
            }
        }
        return avatars;
    }

    /// <summary>
    /// Removes the item from the opening outfit list and takes it off the model. The try map is
    /// left as it is.
    /// </summary>
    public void TakeOffItemEvent(UInt64 insItemId, uint itemId)
    {
        m_DefaultOnItems.Remove(itemId);

        if (m_CurPlayer != null)
        {
            m_CurPlayer.Takeoff(itemId, true);
        }
    }

    /// <summary>
    /// Puts newAvatar on and removes every tried item it overlaps. Each removed item with a real
    /// row has that row added to offGoodsIndexs. offItemIndexs is not touched. Dictionary.Add
    /// throws on a duplicate key, so the caller must only pass an item that is not already tried,
    /// as T_ClickedStyleItem does.
    /// </summary>
    void TryOnAvatar(ItemData newAvatar, int index, ref List<int> offItemIndexs, ref List<int> offGoodsIndexs)
    {
        if (newAvatar == null)
        {
            return;
        }

        //dress player model
        uint uItemId = newAvatar.Id;

        List<uint> intersectAvatars = GetIntersectTryAvatars(newAvatar);
        if (intersectAvatars != null)
        {
            foreach (uint itemId in intersectAvatars)
            {
                int goodsIndex = RemoveTryAvatar(itemId);
                if (goodsIndex != -1)
                {
                    offGoodsIndexs.Add(goodsIndex);
                }
                // RemoveTryAvatar has already removed the key, so this Remove finds nothing.
                m_RentTryAvatars.Remove(itemId);
            }
        }

        m_RentTryAvatars.Add(uItemId, index);
        // Called even when m_CurPlayer is null. Only StoreProxy.Wear decides what happens then.
        StoreProxy.Wear(m_CurPlayer, uItemId);
    }

    /// <summary>
    /// Takes the item out of the try map and off the model. Removing an absent id does nothing, so
    /// callers that already removed it are unaffected.
    /// </summary>
    public void TakeOffGoodsEvent(uint itemId)
    {
        m_RentTryAvatars.Remove(itemId);

        if (m_CurPlayer != null)
        {
            m_CurPlayer.Takeoff(itemId, true);
        }
    }

	
    /// <summary>
    /// Clears scroll memory, history and the last rented id. The try map, label and attribute
    /// filters, and task id are kept.
    /// </summary>
    public void Reset()
    {
        m_BagGroupBars.Clear();
        m_StoreGroupBars.Clear();
        m_HistoryStates.Clear();
        m_LastRentAvatar = 0;
    }


    /// <summary>
    /// The search button toggles. With an attribute filter set, the first press clears it and
    /// returns. With labels set, the next press clears them. Only when neither is set does it open
    /// the filter panel. Example: attribute plus labels takes two presses to clear both, and the
    /// third press opens the panel.
    /// </summary>
    public void DoSearch()
    {
        AvatarStylePanel kPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<AvatarStylePanel>(UIPath.AvatarStylePanel);
        if (kPanel == null || Utility.IsVisible(kPanel.gameObject) == false)
        {
            return;
        }
        if (m_SelectAttribute != AvatarAttribute.Attribute_null)
        {
            m_SelectAttribute = AvatarAttribute.Attribute_null;
            RefreshAvatarAttribute(m_SelectAttribute);
            kPanel.SetSearchStyle(Singleton<StringTableReader>.instance.GetItem("screening"));
            return;
        }

        if (m_SelectedLabels.Count > 0)
        {
            m_SelectedLabels.Clear();
            RefreshAvatarFilter(m_SelectedLabels);
            kPanel.SetSearchStyle(Singleton<StringTableReader>.instance.GetItem("screening"));
            return;
        }

        DoShowLabelFilter(RefreshAvatarAttribute, RefreshAvatarFilter, RearchAvatarForRent, UIPath.AvatarStylePanel, FilterPage.Label);
    }

    /// <summary>
    /// Stores the callbacks so the filter panel's OK and search handlers call back into whichever
    /// screen opened it. panelPath is passed to the search callback. In the match guide the screen
    /// is locked until the panel has loaded, and the guide then advances. The label selection is
    /// cleared once the panel is up.
    /// </summary>
    public void DoShowLabelFilter(System.Action<AvatarAttribute> attributeCallback, System.Action<List<int>> filterCallback, System.Func<string, string, bool> searchCallback, string panelPath, FilterPage eLabel)
    {
        m_AttributeFilterCallabck = attributeCallback;
        m_LabelFilterCallabck = filterCallback;
        m_SearchCallabck = searchCallback;
        m_SearchPanel = panelPath;

        if (Singleton<GuideProxy>.instance.curType == GuideType.AvatarMatch)
        {
            Singleton<GuideProxy>.instance.TryLockAllScreen();
        }

        SingletonBehaviour<UIManager>.instance.AddPanelStartAsync(UIPath.AvatarFilterPanel, (go) =>
        {
            AvatarFilterPanel kPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<AvatarFilterPanel>(UIPath.AvatarFilterPanel);
            kPanel.SetSearchContent(string.Empty);
            m_SelectedLabels.Clear();
            kPanel.ResetLabels(Singleton<StyleLabelReader>.instance.labels.Count, true);
            kPanel.SetFilterToggle(eLabel);
            kPanel.ResetAttributeLabels();

            if (Singleton<GuideProxy>.instance.curType == GuideType.AvatarMatch)
            {
                Singleton<GuideProxy>.instance.Next();
            }
        });
    }

    /// <summary>
    /// Closing the filter panel drops any label selection not yet confirmed and rebuilds the list
    /// without a label filter.
    /// </summary>
    void ExitAvatarFilterPanel()
    {
        m_SelectedLabels.Clear();
        RefreshAvatarFilter(m_SelectedLabels);
    }


    /// <summary>
    /// Stores the attribute, which SortPoke uses for ordering, and rebuilds the list. The button
    /// switches to the cancel text only for a real attribute. Clearing it leaves the text alone,
    /// since DoSearch() sets that itself.
    /// </summary>
    void RefreshAvatarAttribute(AvatarAttribute attribute)
    {
        AvatarStylePanel kPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<AvatarStylePanel>(UIPath.AvatarStylePanel);
        if (kPanel == null)
        {
            return;
        }
        m_SelectAttribute = attribute;
        T_UpdateRentList<AvatarStylePanel>(UIPath.AvatarStylePanel, true);

        if (attribute == AvatarAttribute.Attribute_null)
        {
            return;
        }
        kPanel.SetSearchStyle(Singleton<StringTableReader>.instance.GetItem("cancel_screen"));
    }

    /// <summary>
    /// 新任务 : 青春之吻未完成前, 强制设置显示第一个装备
    /// </summary>
    /// <param name="showingList"></param>
    public void AvatarMatch_Callback(List<uint> showingList)
    {
        // Does nothing unless the match guide is running.
        if (Singleton<GuideProxy>.instance.curType != GuideType.AvatarMatch)
        {
            return;
        }

        List<uint> suit = null;
        if (SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.publicInfo.Gender == GenderPolicy.MALE)
        {
            suit = new List<uint>()
            {
                1762, 1816,
                1841, 1869
            };
        }
        else
        {
            suit = new List<uint>()
            {
                1770, 1827,
                1852, 1881
            };
        }

        // Each id is removed, then inserted at the front, so the set ends up first in reverse of
        // its listed order. Example: list [A, B] and ids [x, y] give [y, x, A, B]. An id that was
        // not in the list is still inserted.
        foreach (uint itemId in suit)
        {
            showingList.Remove(itemId);
            showingList.Insert(0, itemId);
        }
    }

    /// <summary>
    /// Makes the given list object the live label filter, then rebuilds. A selection switches the
    /// button to the cancel text. An empty selection returns before the text is touched.
    /// </summary>
    void RefreshAvatarFilter(List<int> selects)
    {
        AvatarStylePanel kPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<AvatarStylePanel>(UIPath.AvatarStylePanel);
        if (kPanel == null)
        {
            return;
        }
        m_SelectedLabels = selects;
        T_UpdateRentList<AvatarStylePanel>(UIPath.AvatarStylePanel, true);

        if(selects.Count <= 0)
        {
            return;
        }
        kPanel.SetSearchStyle(Singleton<StringTableReader>.instance.GetItem("cancel_screen"));

        
        if (Singleton<StyleLabelReader>.instance.datas.ContainsKey(selects[0]) == false)
        {
            return;
        }

        StyleLabelReader.TInfo item = Singleton<StyleLabelReader>.instance.datas[selects[0]];
        string text = item.label;
        if(selects.Count > 1)
        {
            text = string.Concat(text, "...");
        }
    }

    /// <summary>
    /// Remembers the open filter tab and advances the match guide if it is running.
    /// </summary>
    void SearchFilterPage(FilterPage tab)
    {
        if (Singleton<GuideProxy>.instance.curType == GuideType.AvatarMatch)
        {
            Singleton<GuideProxy>.instance.Next();
        }
        m_CurFilterPage = tab;
    }

    /// <summary>
    /// Closes the filter panel only when the stored search callback reports success. With no
    /// results the panel stays open, so the user can edit the text.
    /// </summary>
    void DoSearch(string text)
    {
        if (m_SearchCallabck != null && m_SearchCallabck(text, m_SearchPanel))
        {
            SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.AvatarFilterPanel);
        }
    }

    /// <summary>
    /// Closes the filter panel, then passes the live m_SelectedLabels to the stored callback. On
    /// the style screen that is RefreshAvatarFilter, which then holds the same list object.
    /// </summary>
    void AvatarLabelSearch()
    {
        SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.AvatarFilterPanel);
        if (m_LabelFilterCallabck != null)
        {
            m_LabelFilterCallabck(m_SelectedLabels);
        }

        if (Singleton<GuideProxy>.instance.curType == GuideType.AvatarMatch)
        {
            Singleton<GuideProxy>.instance.Next();
        }
    }

    /// <summary>
    /// Closes the filter panel and applies the attribute chosen in it through the stored callback.
    /// </summary>
    void AvatarLabelAttribute()
    {
        SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.AvatarFilterPanel);
        if (m_AttributeFilterCallabck != null)
        {
            m_AttributeFilterCallabck(m_SelectAttribute);
        }
    }


    /// <summary>
    /// Rows are zero-based and attribute values are one-based, so row 2 becomes value 3. SortPoke
    /// subtracts 1 again and compares values[2]. Only one attribute is highlighted at a time.
    /// </summary>
    void ClickAvatarAttribute(int index)
    {
        AvatarFilterPanel kFilterPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<AvatarFilterPanel>(UIPath.AvatarFilterPanel);
        if (kFilterPanel == null)
        {
            return;
        }
        m_SelectAttribute = (AvatarAttribute)(index + 1);
        kFilterPanel.ResetAttributeLabels();
        kFilterPanel.SetAttributeLabels(index, true);
    }
    /// <summary>
    /// Labels toggle independently, so several can be selected. An index outside the label table,
    /// or a label without data, is ignored.
    /// </summary>
    void ClickAvatarLabel(int index)
    {
        AvatarFilterPanel kFilterPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<AvatarFilterPanel>(UIPath.AvatarFilterPanel);
        if (kFilterPanel == null)
        {
            return;
        }

        if (index < 0 || index >= Singleton<StyleLabelReader>.instance.labels.Count )
        {
            return;
        }

        // The row index points into the label order table. The id found there is what
        // m_SelectedLabels stores.
        int labelId = Singleton<StyleLabelReader>.instance.labels[index];

        StyleLabelReader.TInfo info = Singleton<StyleLabelReader>.instance.GetItem(labelId);
        if(info == null)
        {
            return;
        }


        if (m_SelectedLabels.Contains(labelId))
        {
            m_SelectedLabels.Remove(labelId);
        }
        else
        {
            m_SelectedLabels.Add(labelId);
        }

        // All label rows are redrawn without repositioning, so each one picks up its new selected
        // state from ShowLabelItem.
        kFilterPanel.ResetLabels(Singleton<StyleLabelReader>.instance.labels.Count, false);

        if (Singleton<GuideProxy>.instance.curType == GuideType.AvatarMatch)
        {
            Singleton<GuideProxy>.instance.Next();
        }
    }

    /// <summary>
    /// Wrap-content callback for one label row: the label text, highlighted when its id is in
    /// m_SelectedLabels.
    /// </summary>
    void ShowLabelItem(int index, int deIndex)
    {
        if (index < 0 || index >= Singleton<StyleLabelReader>.instance.labels.Count)
        {
            return;
        }
        AvatarFilterPanel kFilterPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<AvatarFilterPanel>(UIPath.AvatarFilterPanel);
        if (kFilterPanel == null)
        {
            return;
        }

        int labelId = Singleton<StyleLabelReader>.instance.labels[index];

        StyleLabelReader.TInfo info = Singleton<StyleLabelReader>.instance.GetItem(labelId);
        if (info == null)
        {
            return;
        }

        bool select = m_SelectedLabels.Contains(labelId);
        kFilterPanel.SetLabelItem(index, info.label, select);
    }
    #endregion

    #region API
    /// <summary>
    /// Waits for the end of the frame so rendering is complete before the grade panel is captured
    /// at full screen size. It stops without sharing if the panel or the capture is missing.
    /// </summary>
    private IEnumerator ScreenShotAndShare()
    {
        yield return new WaitForEndOfFrame();
        GameObject panel = SingletonBehaviour<UIManager>.instance.GetPanel(UIPath.AvatarGradePanel);
        if (panel == null)
        {
            yield break;
        }

        Texture2D screen = TakeScreenShot.CaptureImage(panel, Screen.width, Screen.height);
        if (screen == null)
        {
            yield break;
        }

        var sharecontent = Singleton<StringTableReader>.instance.GetItem("sharecontent");
        ShareProxy.ShowScreenshotView(screen, sharecontent);
    }

    /// <summary>
    /// Stores the result that ContinueFromAvatarGrade later passes to the player list. A succse of
    /// 0 is treated there as a pass.
    /// </summary>
    public void SetMissionInfo(int star, int succse, List<ItemBase> gift, int score)
    {
        success = succse;
        starCount = star;
        arrPrizeList = gift;
        nActionScore = score;
    }

    /// <summary>
    /// On a pass in a stage of type 3 or -3, the mission continues with the given result. Otherwise
    /// the player list opens with the stored score and prizes, and the grade panel is destroyed.
    /// For one specific task, the outfit is also saved. The stage is looked up by m_TaskId rather
    /// than the taskId argument.
    /// </summary>
    void ContinueFromAvatarGrade(bool bPass, int taskId)
    {
        StageReader.TInfo levelStageeTable = Singleton<StageReader>.instance.GetItem(new StageReader.TKey(m_TaskId));

        if (success == 0 && levelStageeTable != null && (levelStageeTable.typex == 3 || levelStageeTable.typex == -3))
        {
            Singleton<MissionProxy>.instance.ContinueFromResult(bPass, taskId);
        }
        else
        {
            SingletonBehaviour<UIManager>.instance.AddPanelStartAsync<PlayerListPanel>(UIPath.PlayerListPanel, (panel) =>
            {
                panel.stepAvatar = true;
                panel.SetSuccseInfo(nScore);
                panel.SetScore(nScore);
                panel.SetGift(m_TaskId, starCount, success, arrPrizeList, nActionScore);
            });
            
            SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.AvatarGradePanel);

            if (m_TaskId == 10100003)
            {
                SaveTryAvatars();
            }
        }
    }

    /// <summary>
    /// Closes the rent panel and keeps the score for the player list. The panel's actions are
    /// assigned with =, and Replay replays this same reply.
    /// </summary>
    public void ShowAvatarGradePanel(PDBGradeAvatarResp resp)
    {
        ExitRentAvatarPanel();

        nScore = resp.stAvatarInfo.nScore;
        SingletonBehaviour<UIManager>.instance.AddPanelStartAsync<AvatarGradePanel>(UIPath.AvatarGradePanel, (panel) =>
        {
            AvatarGradePanel.Action_GoOn = ContinueFromAvatarGrade;
            AvatarGradePanel.Action_Photo = () => SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(ScreenShotAndShare());
            AvatarGradePanel.Action_Replay = () => ShowGradeEffect(resp);

            RefreshAvatarGradePanel(resp);
        });
    }

    /// <summary>
    /// Creates a new grade model on each call and dresses it in every tried id. If nothing is
    /// tried, it uses the player's saved outfit instead. It then plays the score presentation.
    /// </summary>
    void RefreshAvatarGradePanel(PDBGradeAvatarResp resp)
    {
        AvatarGradePanel kPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<AvatarGradePanel>(UIPath.AvatarGradePanel);
        if (kPanel == null)
        {
            return;
        }

        m_GradePlayer = SingletonBehaviour<EntityManager>.instance.CreatePlayer(SingletonMonoBehaviour<RoleManager>.instance.RoleGender, kPanel.m_Show3D.layer, kPanel.m_Show3D.target);

        m_TryAvatarsList.Clear();
        IEnumerator<KeyValuePair<uint, int>> iter = m_RentTryAvatars.GetEnumerator();
        while(iter.MoveNext())
        {
            m_TryAvatarsList.Add(iter.Current.Key);
        }

        if(m_TryAvatarsList.Count == 0)
        {
            m_TryAvatarsList.AddRange(SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.publicInfo.avatarList);
        }

        m_GradePlayer.Wear(m_TryAvatarsList, true);

        ShowGradeEffect(resp);
    }

    /// <summary>
    /// Plays the pass animation on the grade model. One random draw picks both the body and face
    /// animation, so the two always form a matching pair. Each step waits for the avatar or
    /// animation to load. ActionCardBegin runs one frame after loading, and ActionCardEnd runs
    /// after the follow-up animation ends. A model without ActorCharacterControl plays nothing.
    /// </summary>
    private IEnumerator PlayGradeSuccess(Player player)
    {
        ActorCharacterControl acc = player.GetComponent<ActorCharacterControl>();
        if (acc == null)
        {
            yield break;
        }

        int random = UnityEngine.Random.Range(0, 100);
        int animId = random % 2 == 0 ? 451 : 452;
        yield return player.StartCoroutine(player.WaitForLoadAvatar());

        player.PlayAnimation(animId, 2);
        player.PlayFaceAnimation(random % 2 == 0 ? 1140 : 1141, 1, true, PlayMode.StopSameLayer, 0.25f, false, 0.25f, 0.2f);
        yield return player.StartCoroutine(player.WaitForLoadAnimation(animId));
        yield return null;

        acc.ActionCardBegin();
        yield return player.StartCoroutine(player.WaitForPlayAnimationEnd(animId));

        player.PlayAnimation(453, 2);
        player.PlayFaceAnimation(1142, 1, true, PlayMode.StopSameLayer, 0.25f, false, 0.25f, 0.2f);
        yield return player.StartCoroutine(player.WaitForPlayAnimationEnd(453));
        acc.ActionCardEnd();
    }

    /// <summary>
    /// Plays the fail animation in the same sequence as the pass case. Before waiting for the end,
    /// it resets the animation state's wrap mode to Default when the state exists.
    /// </summary>
    private IEnumerator PlayGradeFail(Player player)
    {
        ActorCharacterControl acc = player.GetComponent<ActorCharacterControl>();
        if (acc == null)
        {
            yield break;
        }

        int animId = 16;
        yield return player.StartCoroutine(player.WaitForLoadAvatar());

        player.PlayAnimation(animId, 2);
        player.PlayFaceAnimation(100, 1, true, PlayMode.StopSameLayer, 0.25f, false, 0.25f, 0.2f);
        yield return player.StartCoroutine(player.WaitForLoadAnimation(animId));
        yield return null;

        acc.ActionCardBegin();
        if (player.actorAnimation.GetAnimationState(animId) != null)
        {
            player.actorAnimation.GetAnimationState(animId).wrapMode = WrapMode.Default;
        }
        yield return player.StartCoroutine(player.WaitForPlayAnimationEnd(animId));
        acc.ActionCardEnd();
    }

    /// <summary>
    /// Plays the pass or fail animation and fills the score breakdown. Nothing happens without a
    /// reply, an open grade panel and a stage record for m_TaskId. Each breakdown line adds a
    /// title, a text colour and a fill colour to three parallel lists. One colour pair is used for
    /// positive values and another for zero or negative ones.
    /// </summary>
    void ShowGradeEffect(PDBGradeAvatarResp resp)
    {
        if (resp == null)
        {
            return;
        }

        AvatarGradePanel kPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<AvatarGradePanel>(UIPath.AvatarGradePanel);
        if (kPanel == null)
        {
            return;
        }

        StageReader.TInfo levelStageeTable = Singleton<StageReader>.instance.GetItem(new StageReader.TKey(m_TaskId));
        if (levelStageeTable == null)
        {
            return;
        }

        bool pass = levelStageeTable != null && levelStageeTable.GradeReq <= (int)resp.stAvatarInfo.grade ? true : false;
        if (pass)
        {
            m_GradePlayer.StartCoroutine(PlayGradeSuccess(m_GradePlayer));
        }
        else
        {
            m_GradePlayer.StartCoroutine(PlayGradeFail(m_GradePlayer));
        }

        List<string> titles = new List<string>();
        List<uint> textColors = new List<uint>();
        List<uint> colorValues = new List<uint>();

        //如果穿搭满足（必要）条件界面上需要优先显示该条件
        if (resp.nLabelScore != 0)
        {
            string desc = string.Format("{0}{1}", resp.nLabelScore > 0 ? "+" : string.Empty, resp.nLabelScore);
            desc = Singleton<StringTableReader>.instance.GetItem("harmony_match", desc);
            titles.Add(desc);
            textColors.Add(resp.nLabelScore > 0 ? 0xB5FF0DFFu : 0xFAB990FFu);
            colorValues.Add(resp.nLabelScore > 0 ? 0x068B0CFFu : 0xC30025FFu);
        }

        //合并同一个风格id的加分
        Dictionary<int, int> baseScoreDic = new Dictionary<int, int>();
        // Pairs arrBaseLabel with arrBaseScore up to the shorter length, skips zero scores, and
        // sums scores per label. Example: labels [2, 2, 5] with scores [10, 0, -3] give {2:10,
        // 5:-3}. An arrScore entry for label 2 with condition Label and score 4 then makes it
        // {2:14, 5:-3}.
        for (int i = 0; i < resp.arrBaseLabel.Count && i < resp.arrBaseScore.Count; ++i)
        {
            if (resp.arrBaseScore[i] == 0)
            {
                continue;
            }

            if (baseScoreDic.ContainsKey(resp.arrBaseLabel[i]))
            {
                baseScoreDic[resp.arrBaseLabel[i]] += resp.arrBaseScore[i];
            }
            else
            {
                baseScoreDic.Add(resp.arrBaseLabel[i], resp.arrBaseScore[i]);
            }
        }

        for (int i = 0; i < resp.arrScore.Count; ++i)
        {
            StageAvatarScore score = resp.arrScore[i];

            //风格标签-0123456-是基础项
            if (score.nLabel <= 6)
            {
                if (score.condition == StageCondition.Label || score.condition == StageCondition.NoLabel)
                {
                    if (baseScoreDic.ContainsKey(score.nLabel))
                    {
                        baseScoreDic[score.nLabel] += score.nScore;
                    }
                    else
                    {
                        baseScoreDic.Add(score.nLabel, score.nScore);
                    }
                }
            }

        }

        //显示
        foreach (KeyValuePair<int, int> iter in baseScoreDic)
        {
            StyleLabelReader.TInfo avatarInfo = Singleton<StyleLabelReader>.instance.GetItem(iter.Key);
            if (avatarInfo == null)
            {
                continue;
            }

            string text = string.Format("{0}{1}{2}", avatarInfo.label, iter.Value > 0 ? "+" : string.Empty, iter.Value);
            titles.Add(text);
            textColors.Add(iter.Value > 0 ? 0xB5FF0DFFu : 0xFAB990FFu);
            colorValues.Add(iter.Value > 0 ? 0x068B0CFFu : 0xC30025FFu);
        }

        //其他加分项
        int nOtherScore = 0;
        // Skips exactly the entries merged above. Entries whose label has no record add to a
        // single "other" total. Entries with a condition outside the four listed kinds are
        // dropped.
        for (int i = 0; i < resp.arrScore.Count; ++i)
        {
            StageAvatarScore score = resp.arrScore[i];
            if ((score.nLabel <= 6) && (score.condition == StageCondition.Label || score.condition == StageCondition.NoLabel))
            {
                continue;
            }

            StyleLabelReader.TInfo avatarInfo = Singleton<StyleLabelReader>.instance.GetItem(score.nLabel);
            if(avatarInfo == null)
            {
                nOtherScore += score.nScore;
                continue;
            }

            string desc = string.Empty;
            if (score.condition == StageCondition.Label || score.condition == StageCondition.LabelEx)
            {
                desc = string.Format("{0}{1}{2}", avatarInfo.label, score.nScore > 0 ? "+" : string.Empty, score.nScore);
            }
            else if (score.condition == StageCondition.NoLabel || score.condition == StageCondition.NoLabelEx)
            {
                desc = string.Format("{0}{1}{2}{3}", Singleton<StringTableReader>.instance.GetItem("not_find"), avatarInfo.label, score.nScore > 0 ? "+" : string.Empty, score.nScore);
            }
            else if (score.condition == StageCondition.SpecialAvatar || score.condition == StageCondition.SpecialAvatarEx)
            {
                desc = string.Format("{0}{1}{2}", Singleton<StringTableReader>.instance.GetItem("find_special_avatar"), score.nScore > 0 ? "+" : string.Empty, score.nScore);
            }
            else if (score.condition == StageCondition.SpecialAvatarNo || score.condition == StageCondition.SpecialAvatarNoEx)
            {
                desc = string.Format("{0}{1}{2}", Singleton<StringTableReader>.instance.GetItem("not_find_special_avatar"), score.nScore > 0 ? "+" : string.Empty, score.nScore);
            }
            else
            {
                continue;
            }

            titles.Add(desc);
            textColors.Add(score.nScore > 0 ? 0xB5FF0DFFu : 0xFAB990FFu);
            colorValues.Add(score.nScore > 0 ? 0x068B0CFFu : 0xC30025FFu);
        }

        if (nOtherScore != 0)
        {
            string nOtherScoreText = string.Format("{0}{1}", nOtherScore > 0 ? "+" : string.Empty, nOtherScore);
            string nTotalText = Singleton<StringTableReader>.instance.GetItem("other_match", nOtherScoreText);
            titles.Add(nTotalText);
            textColors.Add(nOtherScore > 0 ? 0xB5FF0DFFu : 0xFAB990FFu);
            colorValues.Add(nOtherScore > 0 ? 0x068B0CFFu : 0xC30025FFu);
        }

        kPanel.PlayScoreTween();
        kPanel.SetScore(m_TaskId, resp.stAvatarInfo.nScore, titles, textColors, colorValues);

        //刷新星星条
        if (resp.arrGradeScore.Count >= 3 && resp.arrGradeScore[2] != 0)
        {
            float[] starRatios = new float[3] { (float)resp.arrGradeScore[0] / (float)resp.arrGradeScore[2], (float)resp.arrGradeScore[1] / (float)resp.arrGradeScore[2], 1.0f };
            float playerScore = (float)resp.stAvatarInfo.nScore / (float)resp.arrGradeScore[2];
            // A full bar is kept for grade 3 and above. Example: thresholds [300, 600, 900], score
            // 950 and grade 2 give ratios [0.333, 0.667, 1] and a player ratio of 1.056, lowered
            // to 0.9.
            if (playerScore >= 1 && (int)resp.stAvatarInfo.grade < 3)
            {
                playerScore = 0.9f;
            }
            kPanel.SetStarbarInfo(starRatios, playerScore);
        }

        // The avatar strip lists the tried items, rebuilt from the try map because the map may
        // have changed since the panel opened.
        kPanel.m_Avatars.Action_ShowItems = ShowGradeAvatars;

        m_TryAvatarsList.Clear();
        IEnumerator<KeyValuePair<uint, int>> iter1 = m_RentTryAvatars.GetEnumerator();
        while (iter1.MoveNext())
        {
            m_TryAvatarsList.Add(iter1.Current.Key);
        }

        kPanel.m_AvatarList.ResetContent(m_TryAvatarsList.Count);
    }

    /// <summary>
    /// Shows the grade panel from the mission result side. Continue goes to MissionProxy, the model
    /// plays the idle animation, and the star bar uses fixed ratios and is drawn full.
    /// </summary>
    public void ShowAvatarGradePanel(int taskId, int start, int succse, List<ItemBase> gift, int score)
    {
        SingletonBehaviour<UIManager>.instance.AddPanelStartAsync<AvatarGradePanel>(UIPath.AvatarGradePanel, (panel) =>
        {
            AvatarGradePanel.Action_GoOn = Singleton<MissionProxy>.instance.ContinueFromResult;

            Player gradePlayer = SingletonBehaviour<EntityManager>.instance.CreatePlayer(SingletonMonoBehaviour<RoleManager>.instance.RoleGender, panel.m_Show3D.layer, panel.m_Show3D.target);

            m_TryAvatarsList.Clear();
            IEnumerator<KeyValuePair<uint, int>> iter = m_RentTryAvatars.GetEnumerator();
            while (iter.MoveNext())
            {
                m_TryAvatarsList.Add(iter.Current.Key);
            }

            if (m_TryAvatarsList.Count == 0)
            {
                m_TryAvatarsList.AddRange(SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.publicInfo.avatarList);
            }


            gradePlayer.Wear(m_TryAvatarsList, true);

            gradePlayer.PlayAnimation((int)G_FaceAnimType.GFAT_DAIJI_ID, 3);
            panel.SetStarbarInfo(new float[3] { 0.25f, 0.75f, 1.0f }, 1.0f);
            panel.m_Avatars.Action_ShowItems = ShowGradeAvatars;
        });
    }


    /// <summary>
    /// Wrap-content callback for the avatar strip on the grade panel. It shows each tried id's icon
    /// and rarity, and skips indices outside the list and ids without data.
    /// </summary>
    void ShowGradeAvatars(WrapContentImpl<SmallItem> impl, int index, int deIndex)
    {
        if (index < 0 || index >= m_TryAvatarsList.Count)
        {
            return;
        }

        ItemData data = Singleton<ItemReader>.instance.GetItem(m_TryAvatarsList[index]);
        if (data == null)
        {
            return;
        }
        SmallItemVo vo = new SmallItemVo();
        vo.id = data.Id;
        vo.rarity = StoreProxy.GetItemRaritySprite(data.Id);
        vo.icon = StoreProxy.GetItemIconPath(data);
        impl.SetItem(index, vo);
    }
    #endregion


    /// <summary>
    /// The task id is recorded before the empty check, so the next StartShow for this task shows
    /// the saved outfit even when the list is empty. Owned pieces not yet saved are saved, and
    /// missing pieces go to quick buy. The message appears only when there is nothing to do, for
    /// example when every owned piece is already saved and none is missing.
    /// </summary>
    void LevelFailedPutOnAll(List<FailGuideReader.AvatarRecommend> avatars)
    {
        m_PutOnAllTaskId = m_TaskId;
        if (avatars == null || avatars.Count <= 0)
        {
            return;
        }

        List<ItemUnit> avatarUnits = new List<ItemUnit>();
        List<uint> rentItemIds = new List<uint>();
        for (int i = 0; i < avatars.Count; ++i)
        {
            ItemUnit unit = Singleton<ItemProxy>.instance.GetItemUnitByItemID(avatars[i].avatarId);
            if (unit == null)
            {
                rentItemIds.Add((uint)avatars[i].avatarId);
                continue;
            }

            if (Singleton<ItemProxy>.instance.IsSaved(unit.nItemInsID))
            {
                continue;
            }
            avatarUnits.Add(unit);
        }

        if (avatarUnits.Count != 0)
        {
            Singleton<StoreProxy>.instance.UpdateSavedAvatars(avatarUnits);
        }

        if (rentItemIds.Count != 0)
        {
            Singleton<StoreProxy>.instance.ShowQuickBuy(rentItemIds, SingletonMonoBehaviour<RoleManager>.instance.RoleGender);
        }

        if (avatarUnits.Count == 0 && rentItemIds.Count == 0)
        {
            Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("not_buy_avatar"));
            return;
        }
    }

    #region Rent Avatar
    /// <summary>
    /// Destroys only the rent panel. The try map and model are left as they are.
    /// </summary>
    void ExitRentAvatarPanel()
    {
        SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.RentAvatarPanel);
    }

    /// <summary>
    /// Removes one item from the rent list and the model, then refills base parts from defaults.
    /// The style list, rent list, badge and price are redrawn without moving the scroll positions.
    /// </summary>
    void DeleteRentAvatarItem(Hashtable datas)
    {
        uint iItemId = (uint)datas["id"];
        m_RentTryAvatars.Remove(iItemId);
        TakeOffGoodsEvent(iItemId);
        if (PaddingDefaultPart(Singleton<DefaultAvatarReader>.instance.defaultAvatarIds))
        {
        }
        T_UpdateRentList<AvatarStylePanel>(UIPath.AvatarStylePanel, false);
        UpdateRentAvatarsList(false);
        UpdateTryCount();
        UpdateRentPrice();
    }

    /// <summary>
    /// The rent panel's confirm button. It runs the checked grade, which charges the rent through
    /// the asset check.
    /// </summary>
    void DoRent()
    {
        DoGradeAvatar(true);
    }

    /// <summary>
    /// The rent panel's actions are assigned with = on each opening. Its list and price are filled
    /// only once the panel has loaded.
    /// </summary>
    public void GotoRentAvatar()
    {
        RentAvatarPanel.Action_Exit = ExitRentAvatarPanel;
        RentAvatarPanel.Action_Delete = DeleteRentAvatarItem;
        RentAvatarPanel.Action_Rent = DoRent;
        SingletonBehaviour<UIManager>.instance.AddPanelStartAsync(UIPath.RentAvatarPanel, (go) =>
        {
            RentAvatarPanel kPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<RentAvatarPanel>(UIPath.RentAvatarPanel);
            kPanel.m_Goods.Action_ShowItems = ShowRentAvatarItem;
            UpdateRentAvatarsList(true);
            UpdateRentPrice();
        });
    }

    /// <summary>
    /// Always returns all three asset keys, starting at 0. It sums prices for tried items that are
    /// neither had in the pokedex nor in the inventory, including default fillers that the player
    /// does not own. money is counted as Gemstone. Example: two items costing gcoin 100 and 50,
    /// plus one costing money 10, give Gcion 150, Gemstone 10, Score 0.
    /// </summary>
    Dictionary<AssetType, int> GetRentPrices()
    {
        Dictionary<AssetType, int> values = new Dictionary<AssetType, int>();
        values.Add(AssetType.AssetType_Gcion, 0);
        values.Add(AssetType.AssetType_Gemstone, 0);
        values.Add(AssetType.AssetType_Score, 0);

        foreach (KeyValuePair<uint, int> kvPair in m_RentTryAvatars)
        {
            uint itemId = kvPair.Key;

            HaveClothType type = Singleton<PokedexProxy>.instance.isClothHave(itemId);
            ItemUnit unit = Singleton<ItemProxy>.instance.GetItemUnitByItemID((int)itemId);
            if (type == HaveClothType.HaveClothTypeHave || unit != null)
            {
                continue;
            }


            ItemStyleReader.TInfo rentInfo = Singleton<ItemStyleReader>.instance.GetItem(new ItemStyleReader.TKey(itemId));
            if (rentInfo == null)
            {
                continue;
            }

            if (rentInfo.gcoin != 0)
            {
                values[AssetType.AssetType_Gcion] += rentInfo.gcoin;
            }
            if (rentInfo.money != 0)
            {
                values[AssetType.AssetType_Gemstone] += rentInfo.money;
            }
            if (rentInfo.score != 0)
            {
                values[AssetType.AssetType_Score] += rentInfo.score;
            }
        }
        return values;
    }

    void UpdateRentPrice()
    {
        RentAvatarPanel kPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<RentAvatarPanel>(UIPath.RentAvatarPanel);
        if (kPanel == null)
        {
            return;
        }

        Dictionary<AssetType, int> values = GetRentPrices();
        kPanel.SetPriceInfo(values);
    }

    /// <summary>
    /// Uses the same rule as UpdateTryCount, so the rent panel's rows match the cart badge.
    /// </summary>
    void UpdateRentAvatarsList(bool rePos)
    {
        RentAvatarPanel kPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<RentAvatarPanel>(UIPath.RentAvatarPanel);
        if (kPanel == null)
        {
            return;
        }

        m_RentAvatarsList.Clear();

        IEnumerator<KeyValuePair<uint, int>> iter = m_RentTryAvatars.GetEnumerator();
        while (iter.MoveNext())
        {
            KeyValuePair<uint, int> pairs = iter.Current;
            if (Singleton<DefaultAvatarReader>.instance.defaultAvatarIds.Contains(pairs.Key))
            {
                continue;
            }

            HaveClothType type = Singleton<PokedexProxy>.instance.isClothHave(pairs.Key);
            ItemUnit unit = Singleton<ItemProxy>.instance.GetItemUnitByItemID((int)pairs.Key);
            if (type != HaveClothType.HaveClothTypeHave && unit == null)
            {
                m_RentAvatarsList.Add(pairs.Key);
            }
        }

        kPanel.m_Goods.ResetContent(m_RentAvatarsList.Count, rePos);
    }

    /// <summary>
    /// Each row shows the rent price in every currency the item has a non-zero price in. All items
    /// listed here are rented, so every row can be selected.
    /// </summary>
    void ShowRentAvatarItem(WrapContentImpl<RentAvatarItem> impl, int index, int deIndex)
    {
        if (index < 0 || index >= m_RentAvatarsList.Count)
        {
            return;
        }
        RentAvatarItemVo vo = new RentAvatarItemVo();
        vo.index = index;
        uint nItemId = m_RentAvatarsList[index];
        ItemData data = Singleton<ItemReader>.instance.GetItem(nItemId);
        if (data == null)
        {
            return;
        }
        ItemStyleReader.TInfo rentInfo = Singleton<ItemStyleReader>.instance.GetItem(new ItemStyleReader.TKey(nItemId));
        if (rentInfo == null)
        {
            return;
        }

        vo.icon = StoreProxy.GetItemIconPath(data);
        vo.name = StoreProxy.GetItemName(data);
        vo.rarity = StoreProxy.GetItemRaritySpriteEx(nItemId);
        vo.bSelectable = true;
        vo.iItemId = data.Id;
        if (rentInfo.gcoin != 0)
        {
            vo.rentPrices.Add(AssetType.AssetType_Gcion, rentInfo.gcoin);
        }
        if (rentInfo.score != 0)
        {
            vo.rentPrices.Add(AssetType.AssetType_Score, rentInfo.score);
        }
        if (rentInfo.money != 0)
        {
            vo.rentPrices.Add(AssetType.AssetType_Gemstone, rentInfo.money);
        }
        impl.SetItem(index, vo);
    }
    #endregion

    /// <summary>
    /// Rebuilds m_ShowingRentList from the pokedex list and redraws the panel. Only the avatar and
    /// beauty groups restrict the category. Until the experience mall is reached, only cloth and
    /// beauty items pass. An item neither had nor owned needs a style record with some non-zero
    /// price and rentOpen set. With labels selected, only cloth or beauty items carrying a selected
    /// label pass. The type filter then applies, and the list is sorted. It does nothing while the
    /// panel is closed or hidden.
    /// </summary>
    public void T_UpdateRentList<T>(string panel, bool bRePos, System.Action<List<uint>> cb = null) where T : ItemListPanel
    {
        T kPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<T>(panel);
        if (kPanel == null || Utility.IsVisible(kPanel.gameObject) == false)
        {
            return;
        }
        m_ShowingRentList.Clear();

        List<uint> allList = Singleton<PokedexProxy>.instance.alllist;
        for (int i = 0; i < allList.Count; i++)
        {
            ItemData item = Singleton<ItemReader>.instance.GetItem(allList[i]);
            if (item == null)
            {
                continue;
            }
            if (m_eSelectRentGroup == StoreGroupType.avatar && !item.isCloth)
            {
                continue;
            }
            else if (m_eSelectRentGroup == StoreGroupType.beauty && !item.isBeauty)
            {
                continue;
            }

            if (Singleton<MissionProxy>.instance.GotExperienceMall() == false && item.isBeauty == false && item.isCloth == false)
            {
                continue;
            }

            HaveClothType type = Singleton<PokedexProxy>.instance.isClothHave(allList[i]);
            if(type == HaveClothType.HaveClothTypeNone)
            {
                ItemUnit unit = Singleton<ItemProxy>.instance.GetItemUnitByItemID((int)allList[i]);
                if(unit == null)
                {
                    ItemStyleReader.TInfo itemInfo = Singleton<ItemStyleReader>.instance.GetItem(new ItemStyleReader.TKey(allList[i]));
                    if (itemInfo == null)
                    {
                        continue;
                    }
                    if (itemInfo.money == 0 && itemInfo.gcoin == 0 && itemInfo.score == 0)          // 已兌換
                    {
                        continue;
                    }
                    if (itemInfo.rentOpen == 0)                                                     // 未開啟
                    {
                        continue;
                    }
                }
            }

            if (m_SelectedLabels.Count > 0)
            {
                if (item.isCloth || item.isBeauty)
                {
                    if (StoreProxy.ItemHasLabel(item.Id, m_SelectedLabels) == false)
                    {
                        continue;
                    }
                }
                else
                {
                    continue;
                }
            }

            if (StoreProxy.AvatarTypeFilter(m_eFileterRentType, item) == false)
            {
                continue;
            }

            m_ShowingRentList.Add(allList[i]);
        }

        // SortPoke reads the selected attribute and live ownership, so the order can change
        // between rebuilds of the same filter.
        m_ShowingRentList.Sort(SortPoke);

        // The optional callback sees the list after sorting and before row indices are written
        // back.
        if(cb != null)
        {
            cb(m_ShowingRentList);
        }

        // Tried items present in the new list get their new row. Tried items not in it keep
        // whatever row they had.
        for (int i = 0; i < m_ShowingRentList.Count; ++i)
        {
            bool contain = m_RentTryAvatars.ContainsKey(m_ShowingRentList[i]);
            if (contain == true)
            {
                m_RentTryAvatars[m_ShowingRentList[i]] = i;
            }
        }

		if(Singleton<GuideProxy>.instance.curType == GuideType.AvatarMatch)
		{
			AvatarMatch_Callback(m_ShowingRentList);
		}

        // The panel redraws from the final list, after any guide reordering.
        kPanel.ResetGoods(m_ShowingRentList.Count, bRePos);
    }

    /// <summary>
    /// Returns the stored row and removes the entry, or -1 when the id is not tried. An item stored
    /// with row -1 also returns -1.
    /// </summary>
    public int RemoveTryAvatar(uint iItemId)
    {
        if(m_RentTryAvatars.ContainsKey(iItemId) == false)
        {
            return -1;
        }

        int index = m_RentTryAvatars[iItemId];
        m_RentTryAvatars.Remove(iItemId);
        return index;
    }

    public void ResetTryOnAvatars(List<uint> tryOnGoods)
    {
    }

    /// <summary>
    /// Searches every pokedex item by name, ignoring group, label and type filters. An item never
    /// had needs a price and rentOpen, whether or not it is in the inventory. Empty input restores
    /// the filtered list, shows a message and returns true, so the filter panel closes. No match
    /// shows a message and returns false without touching the list. Matches replace the list and
    /// are sorted, but the panel is not redrawn here.
    /// </summary>
    bool DoSearch(string value, string panel)
    {
        if (value == string.Empty)
        {
            T_UpdateRentList<AvatarStylePanel>(UIPath.AvatarStylePanel, true);
            Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("input_right_content"));
            return true;
        }

        List<uint> searchResult = new List<uint>();
        List<uint> showList = Singleton<PokedexProxy>.instance.alllist;
        for (int i = 0; i < showList.Count; ++i)
        {
            ItemData item = Singleton<ItemReader>.instance.GetItem(showList[i]);
            if (item == null)
            {
                continue;
            }
            ItemStyleReader.TInfo itemInfo = Singleton<ItemStyleReader>.instance.GetItem(new ItemStyleReader.TKey(showList[i]));
            if (itemInfo == null)
            {
                continue;
            }

            HaveClothType type = Singleton<PokedexProxy>.instance.isClothHave(showList[i]);
            if(type == HaveClothType.HaveClothTypeNone)
            {
                if (itemInfo.money == 0 && itemInfo.gcoin == 0 && itemInfo.score == 0)          // 已兌換
                {
                    continue;
                }
                if (itemInfo.rentOpen == 0)                                                     // 未開啟
                {
                    continue;
                }
            }

            string name = StoreProxy.GetItemName(item);
            // Matches any substring of the display name. IndexOf(string) compares using the
            // current culture.
            if (name.IndexOf(value) != -1)
            {
                searchResult.Add(showList[i]);
            }
        }


        if (searchResult.Count == 0)
        {
            Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("not_search"));
            return false;
        }

        m_ShowingRentList.Clear();
        m_ShowingRentList.AddRange(searchResult);
        m_ShowingRentList.Sort(SortPoke);
        return true;
    }

    /// <summary>
    /// Search handler passed to the filter panel. It redraws the style list with reposition only
    /// after a successful search.
    /// </summary>
    public bool RearchAvatarForRent(string value, string panel)
    {
        if (DoSearch(value, panel) == false)
        {
            return false;
        }
        AvatarStylePanel kPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<AvatarStylePanel>(UIPath.AvatarStylePanel);
        if (kPanel != null)
        {
            kPanel.ResetGoods(m_ShowingRentList.Count, true);
        }
        return true;
    }

    /// <summary>
    /// Comparator for the wardrobe list: a negative result puts a first. Missing item or attribute
    /// data makes the pair equal. The tiers, in order: local files (only while the full package is
    /// absent), the selected attribute, descending, then ownership, then locks and prices, then
    /// rarity, descending, then category flags, then option text. A pair equal on every tier
    /// returns 0.
    /// </summary>
    public int SortPoke(uint a, uint b)
    {
        bool arrived = true;

        ItemData item_a = Singleton<ItemReader>.instance.GetItem(a);
        ItemData item_b = Singleton<ItemReader>.instance.GetItem(b);
        if (item_a == null || item_b == null)
        {
            return 0;
        }

        ItemAttributeReader.TInfo attr_a = Singleton<ItemAttributeReader>.instance.GetItem(new ItemAttributeReader.TKey((int)a));
        ItemAttributeReader.TInfo attr_b = Singleton<ItemAttributeReader>.instance.GetItem(new ItemAttributeReader.TKey((int)b));
        if (attr_a == null || attr_b == null)
        {
            return 0;
        }

        //3D包里没有就排后面去
        if (SingletonMonoBehaviour<PreLoadManager>.instance.HasPackage(MultiExternalPackage.Total) == false)
        {
            bool? hasA = StoreProxy.HasLocalItem(item_a);
            bool? hasB = StoreProxy.HasLocalItem(item_b);
            if (hasA != hasB)
            {
                // Only when a reports true is it placed first. In every other mismatch a is placed
                // after b.
                return (hasA == arrived && hasA != null) ? -1 : 1;
            }
        }


        if (m_SelectAttribute != AvatarAttribute.Attribute_null)
        {
            int rank1 = 1, rank2 = 1;
            if (attr_a != null)
            {
                rank1 = attr_a.rank;
            }
            if (attr_b != null)
            {
                rank2 = attr_b.rank;
            }

            //avatar properties comparer
            int[] values1 = StoreProxy.ItemAttributeValues(a, rank1);
            int[] values2 = StoreProxy.ItemAttributeValues(b, rank2);
            // Both attribute arrays must hold six values, one per attribute, or the pair compares
            // equal on this tier.
            if (values1.Length != 6 || values2.Length != 6)
            {
                return 0;
            }

            int enumParam = (int)m_SelectAttribute - 1;
            if (values1[enumParam] != values2[enumParam])
            {
                return values1[enumParam] > values2[enumParam] ? -1 : 1;
            }
        }

        uint curTime = (uint)Singleton<TimeManager>.instance.GetServerSeconds();

        // Owned means had in the pokedex or present in the inventory. Owned items come first.
        bool has1 = Singleton<PokedexProxy>.instance.isClothHave(a) == HaveClothType.HaveClothTypeHave || Singleton<ItemProxy>.instance.GetItemUnitByItemID((int)a) != null;
        bool has2 = Singleton<PokedexProxy>.instance.isClothHave(b) == HaveClothType.HaveClothTypeHave || Singleton<ItemProxy>.instance.GetItemUnitByItemID((int)b) != null;
        if (has1 != has2)
        {
            return has1 ? -1 : 1;
        }

        //rent1_2_3 & buy1_2_3
        ItemStyleReader.TInfo node1 = Singleton<ItemStyleReader>.instance.GetItem(new ItemStyleReader.TKey(a));
        ItemStyleReader.TInfo node2 = Singleton<ItemStyleReader>.instance.GetItem(new ItemStyleReader.TKey(b));

        if(node1 != null && node2 != null)
        {
            bool level1 = node1.rentLevel != 0 && node1.rentLevel > SingletonMonoBehaviour<RoleManager>.instance.RoleLevel;
            bool count1 = node1.rentCount != 0 && Singleton<PokedexProxy>.instance.getHasList.Count < node1.rentCount;
            bool item1 = node1.rentItem != 0 && Singleton<ItemProxy>.instance.GetItemUnitByItemID(node1.rentItem) == null;
            // satisfied1 is true when a lock applies to a and a is neither had nor aging nor in
            // the inventory. Locked items sort after unlocked ones.
            bool satisfied1 = level1 || count1 || item1;
            bool has11 = Singleton<PokedexProxy>.instance.isClothHave(a) != HaveClothType.HaveClothTypeNone || Singleton<ItemProxy>.instance.GetItemUnitByItemID((int)a) != null;
            satisfied1 &= !has11;

            bool level2 = node2.rentLevel != 0 && node2.rentLevel > SingletonMonoBehaviour<RoleManager>.instance.RoleLevel;
            bool count2 = node2.rentCount != 0 && Singleton<PokedexProxy>.instance.getHasList.Count < node2.rentCount;
            bool item2 = node2.rentItem != 0 && Singleton<ItemProxy>.instance.GetItemUnitByItemID(node2.rentItem) == null;
            bool satisfied2 = level2 || count2 || item2;
            bool has22 = Singleton<PokedexProxy>.instance.isClothHave(b) != HaveClothType.HaveClothTypeNone || Singleton<ItemProxy>.instance.GetItemUnitByItemID((int)b) != null;
            satisfied2 &= !has22;

            if (satisfied1 != satisfied2)
            {
                return satisfied1 ? 1 : -1;
            }

            // Among locked items: those with a level requirement first, then lower level, then by
            // count requirement and lower count, then by item requirement and lower item id.
            // Example: a needs level 30 and b needs level 20, so b comes first.
            if (satisfied1)
            {
                if ((node1.rentLevel == 0) != (node2.rentLevel == 0))
                {
                    return node1.rentLevel != 0 ? -1 : 1;
                }
                if (node1.rentLevel != node2.rentLevel)
                {
                    return node1.rentLevel < node2.rentLevel ? -1 : 1;
                }

                if ((node1.rentCount == 0) != (node2.rentCount == 0))
                {
                    return node1.rentCount != 0 ? -1 : 1;
                }
                if (node1.rentCount != node2.rentCount)
                {
                    return node1.rentCount < node2.rentCount ? -1 : 1;
                }

                if ((node1.rentItem == 0) != (node2.rentItem == 0))
                {
                    return node1.rentItem != 0 ? -1 : 1;
                }
                if (node1.rentItem != node2.rentItem)
                {
                    return node1.rentItem < node2.rentItem ? -1 : 1;
                }
            }
            else if (satisfied1 == false && has1 == false)
            {
                bool goin1 = node1.gcoin != 0, goin2 = node2.gcoin != 0;
                bool score1 = node1.score != 0, score2 = node2.score != 0;
                bool money1 = node1.money != 0, money2 = node2.money != 0;

                if (goin1 != goin2)
                {
                    return goin1 ? -1 : 1;
                }
                if (score1 != score2)
                {
                    return score1 ? -1 : 1;
                }
                if (money1 != money2)
                {
                    return money1 ? -1 : 1;
                }

                if (goin1 && goin2 && node1.gcoin != node2.gcoin)
                {
                    return node1.gcoin < node2.gcoin ? -1 : 1;
                }
                if (score1 && score2 && node1.score != node2.score)
                {
                    return node1.score < node2.score ? -1 : 1;
                }
                if (money1 && money2 && node1.money != node2.money)
                {
                    return node1.money < node2.money ? -1 : 1;
                }
            }
        }

        // Higher rarity first, then cloth, beauty and props ahead of other items.
        if(attr_a.rarity != attr_b.rarity)
        {
            return attr_a.rarity > attr_b.rarity ? -1 : 1;
        }

        if (item_a.isCloth != item_b.isCloth)
        {
            return item_a.isCloth ? -1 : 1;
        }
        if (item_a.isBeauty != item_b.isBeauty)
        {
            return item_a.isBeauty ? -1 : 1;
        }
        if (item_a.isProps != item_b.isProps)
        {
            return item_a.isProps ? -1 : 1;
        }

        // A higher SuitID comes first, then suits, jackets, pants, hair, shoes, gloves and wings,
        // in that order.
        if (item_a.SuitID != item_b.SuitID)
        {
            return item_a.SuitID > item_b.SuitID ? -1 : 1;
        }
        if (item_a.isSuit != item_b.isSuit)
        {
            return item_a.isSuit ? -1 : 1;
        }
        if (item_a.isJacket != item_b.isJacket)
        {
            return item_a.isJacket ? -1 : 1;
        }
        if (item_a.isPant != item_b.isPant)
        {
            return item_a.isPant ? -1 : 1;
        }
        if (item_a.isHair != item_b.isHair)
        {
            return item_a.isHair ? -1 : 1;
        }
        if (item_a.isShoes != item_b.isShoes)
        {
            return item_a.isShoes ? -1 : 1;
        }
        if (item_a.isGlove != item_b.isGlove)
        {
            return item_a.isGlove ? -1 : 1;
        }
        if (item_a.isWing != item_b.isWing)
        {
            return item_a.isWing ? -1 : 1;
        }

        // Items whose OptionStr is empty or "0" come before items with an option.
        bool oa = item_a.OptionStr == string.Empty || item_a.OptionStr == "0";
        bool ob = item_b.OptionStr == string.Empty || item_b.OptionStr == "0";
        if (oa != ob)
        {
            return oa ? -1 : 1;
        }
        if (item_a.isRing != item_b.isRing)
        {
            return item_a.isRing ? -1 : 1;
        }
        if (item_a.isFace != item_b.isFace)
        {
            return item_a.isFace ? -1 : 1;
        }
        bool hand_a = item_a.isLHand || item_a.isRHand;
        bool hand_b = item_b.isLHand || item_b.isRHand;
        if (hand_a != hand_b)
        {
            return hand_a ? -1 : 1;
        }
        bool shoud_a = item_a.isLShoulder || item_a.isRShoulder;
        bool shoud_b = item_b.isLShoulder || item_b.isRShoulder;
        if (shoud_a != shoud_b)
        {
            return shoud_a ? -1 : 1;
        }
        return 0;
    }

    #region FilterItem

    //筛选
    public void RefreshItemRentFilter<T>(string panel, StoreGroupType eGroup, bool rePos = true) where T : ItemListPanel
    {
        T kPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<T>(panel);
        if (kPanel == null)
        {
            return;
        }

        if (!StoreProxy.filters.ContainsKey(eGroup))
        {
            return;
        }
        kPanel.ResetStoreFilterItem(StoreProxy.filters[eGroup].Count, rePos);

    }

    /// <summary>
    /// Wrap-content callback for one filter entry of the current group. The entry matching
    /// m_eFileterRentType is highlighted.
    /// </summary>
    public void ShowFilterItem(WrapContentImpl<ItemFilterItem> impl, int index, int deIndex)
    {
        if (!StoreProxy.filters.ContainsKey(m_eSelectRentGroup))
        {
            return;
        }

        if (index < 0 || index >= StoreProxy.filters[m_eSelectRentGroup].Count)
        {
            return;
        }

        ItemFilterItemVo vo = new ItemFilterItemVo();

        vo.eType = StoreProxy.filters[m_eSelectRentGroup][index].eType;
        vo.sprite = StoreProxy.filters[m_eSelectRentGroup][index].spriteName;
        vo.label = StoreProxy.filters[m_eSelectRentGroup][index].label;

        vo.select = (m_eFileterRentType == StoreProxy.filters[m_eSelectRentGroup][index].eType);

        impl.SetItem(index, vo);
		
    }
    #endregion

    /// <summary>
    /// Shows the shared rule popup for the "rent_rule" key.
    /// </summary>
    void RentRule()
    {
        Singleton<SystemProxy>.instance.ShowCommonRule("rent_rule");
    }

    /// <summary>
    /// Model on the style panel. It is created by InitStylePalyer and cleared when the panel is
    /// destroyed.
    /// </summary>
    private Player  m_CurPlayer = null;
    
    private int     m_TaskId = 0;       // 有任务 id 时显示换装任务页面
    /// <summary>
    /// Task id the level-failed "put on all" action last ran for. While it equals m_TaskId, opening
    /// or restoring shows the saved outfit instead of defaults.
    /// </summary>
    private int     m_PutOnAllTaskId = 0;

    private SDO.SourceChannel   m_SourceChannel = SourceChannel.enmSourceChannel_Default;

    /// <summary>
    /// Items put on when the screen opened or was restored, as returned by InitStylePalyer.
    /// </summary>
    private List<uint> m_DefaultOnItems = new List<uint>();

    /// <summary>
    /// Label, search and attribute callbacks stored by DoShowLabelFilter and called by the filter
    /// panel handlers.
    /// </summary>
    private Action<List<int>> m_LabelFilterCallabck = null;
    private Func<string, string, bool> m_SearchCallabck = null;

    private string m_SearchPanel;

    /// <summary>
    /// Public and read by SortPoke. A value other than Attribute_null sorts the list by that
    /// attribute's value.
    /// </summary>
    public AvatarAttribute m_SelectAttribute = AvatarAttribute.Attribute_null;
    private Action<AvatarAttribute> m_AttributeFilterCallabck = null;

    private StylePanelTarget        m_StyleTarget;

    private List<AvatarItem> m_LastGradeAvatars = null;

    private List<TryOnState> m_HistoryStates = new List<TryOnState>();
    
    /// <summary>
    /// Grade result kept for the player list: total score, stars, pass flag (0 means pass), prizes
    /// and action score. Req_GradeAvatar clears all of them before each request.
    /// </summary>
    private int nScore = 0;
    private int starCount = 0;
    private int success = 0;
    private List<ItemBase> arrPrizeList = null;
    private int nActionScore = 0;
    /// <summary>
    /// Model shown on the grade panel and used by the pass and fail animations. Each
    /// RefreshAvatarGradePanel call creates a new one.
    /// </summary>
    private Player m_GradePlayer = null;
    private List<int> m_SelectedLabels = new List<int>();

    private Dictionary<BagGroupType, float> m_BagGroupBars = new Dictionary<BagGroupType, float>();

    /// <summary>
    /// Scroll position saved per store group, so switching back restores the position. Reset clears
    /// it.
    /// </summary>
    private Dictionary<StoreGroupType, float> m_StoreGroupBars = new Dictionary<StoreGroupType, float>();

    private List<uint> m_ShowingRentList = new List<uint>();//当前显示的租赁列表

    private FilterPage m_CurFilterPage;

    /// <summary>
    /// Group whose items the list shows. StartShow sets it to avatar, and StoreGroupTypeChanged
    /// switches it.
    /// </summary>
    private StoreGroupType m_eSelectRentGroup;

    private ItemFilterType m_eFileterRentType;//当前过滤类型

    /// <summary>
    /// Rows of the rent panel, rebuilt from the try map by UpdateRentAvatarsList.
    /// </summary>
    private List<uint> m_RentAvatarsList = new List<uint>();

    /// <summary>
    /// Tried ids copied for the grade panel's avatar strip and grade model.
    /// </summary>
    private List<uint> m_TryAvatarsList = new List<uint>();

    /// <summary>
    /// The single rented, unowned item chosen most recently. Choosing another rented item takes
    /// this one off first. 0 means none.
    /// </summary>
    private uint m_LastRentAvatar = 0;

    /// <summary>
    /// The try-on map: item id to row in m_ShowingRentList, or -1 when the item has no row. It
    /// decides what is worn, selected, counted, priced and sent for grading.
    /// </summary>
    private Dictionary<uint, int> m_RentTryAvatars = new Dictionary<uint, int>();

    /// <summary>
    /// Owned base piece recorded per base part, at most one for each of the four. Used to put owned
    /// pieces back after a rented item is swapped out.
    /// </summary>
    private Dictionary<uint, uint> m_LastAvatarIds = new Dictionary<uint, uint>();
}
