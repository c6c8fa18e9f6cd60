/*
 * Tracks which items the player's role owns and drives the PokedexPanel's collection list.
 * Req_GetAvatarGainRes fetches owned items from the server, and SaveAvatarRequest sorts them into
 * t_haslist, t_foroverlist and t_aginglist, which isClothHave later reads. RefreshPokedexList
 * filters the gender's item list into m_ShowingList, sorts it with SortPoke, and hands
 * ShowPokedexCloth to the panel so rows are built on demand. Panel and item events, wired by
 * RegisterEvent, run the search, sort, try-on and reset handlers. Each handler rewrites the shared
 * filter fields, m_ShowingList or m_TryAvatars, then rebuilds the view.
 */
using UnityEngine;
using SDO;
using System;
using System.Collections;
using System.Collections.Generic;

public class PokedexProxy : Singleton<PokedexProxy>
{
	/// <summary>
	/// Items of the role's gender reported by the server as gained; only its Count is shown, as the
	/// collected total against alllist.
	/// </summary>
	public List<UInt32> t_haslist = new List<UInt32>();
	/// <summary>
	/// Items whose server score was 2, plus default avatar ids; isClothHave checks this list before
	/// t_aginglist.
	/// </summary>
	public List<UInt32> t_foroverlist = new List<UInt32>();
	public List<UInt32> t_aginglist = new List<UInt32>();
	List<UInt32> suit = new List<UInt32>();

    /// <summary>
    /// Unix epoch converted to local time; subtracting it from dateTime gives the reference instant
    /// in seconds.
    /// </summary>
    DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
    DateTime dateTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(2016, 11, 1));
    /// <summary>
    /// Seconds between startTime and dateTime, set once by initData; an item counts as new only if
    /// its opentime is past this value.
    /// </summary>
    UInt32 settime_2016_11_1;

	private ItemFilterType m_fileterType;
    private EffectBtnType m_effectType;

    RightViewBtn m_rightBtnType = RightViewBtn.RightViewBtnCloth;

    public AvatarAttribute m_SelectAttribute;
    private int m_flog = 0;

    private StoreGroupType m_eSelectGroup;
    List<UInt32> m_ShowingList = new List<UInt32>();
    List<Int32> m_SelectedLabels = new List<Int32>();
    /// <summary>
    /// Maps each tried-on item id to its row index in m_ShowingList, or -1 after a list rebuild
    /// until ShowPokedexCloth draws that row again.
    /// </summary>
    Dictionary<UInt32, Int32> m_TryAvatars = new Dictionary<UInt32, Int32>();

	public PokedexProxy ()
	{
        initData();
	}

    public List<UInt32> alllist
    {
        // Indexed by RoleGender, so the list follows whichever role gender is current at the time
        // of each read.
        get { return Singleton<ItemReader>.instance.allcloth[SingletonMonoBehaviour<RoleManager>.instance.RoleGender];}
    }

    public List<UInt32> getHasList { get { return t_haslist; } }
    public List<UInt32> getForoverlist { get { return t_foroverlist; } }
    public List<UInt32> getAginglist { get { return t_aginglist; } }

    public StoreGroupType selectGroup
    {
        get { return m_eSelectGroup; }
        set { m_eSelectGroup = value; }
    }

    public ItemFilterType filterType
    {
        get {return m_fileterType;}
        set {m_fileterType = value;}
    }

    public List<Int32> selectLabels
    {
        set {m_SelectedLabels.Clear();m_SelectedLabels.AddRange(value);}
    }

    public Dictionary<UInt32, Int32> tryAvatars
    {
        get { return m_TryAvatars; }
    }

    /// <summary>
    /// Each handler is removed before it is added, so repeated calls leave exactly one subscription
    /// per event instead of stacking duplicates.
    /// </summary>
    public void RegisterEvent()
    {
        PokedexItem.Action_selectItem -= selectItem;
        PokedexItem.Action_detailHandler -= detailHandler;
        PokedexPanel.Action_SortBtn -= SortBtnHandler;
        PokedexPanel.Action_SearchBtn -= SeachBtnHandle;
        PokedexPanel.Action_Reset -= ResetAvatar;

        PokedexItem.Action_selectItem += selectItem;
        PokedexItem.Action_detailHandler += detailHandler;
        PokedexPanel.Action_SortBtn += SortBtnHandler;
        PokedexPanel.Action_SearchBtn += SeachBtnHandle;
        PokedexPanel.Action_Reset += ResetAvatar;
    }

    void initData()
    {
        settime_2016_11_1 = Convert.ToUInt32((dateTime - startTime).TotalSeconds);
    }

    public void PendingShowPokedexClothPanel()
    {
        // If either package check returns false the panel is not opened, and m_TryAvatars keeps
        // its previous contents.
        if (!SingletonMonoBehaviour<PreLoadManager>.instance.CheckAndLoadPackage(MultiExternalPackage.UI))
        {
            return;
        }
        if (!SingletonMonoBehaviour<PreLoadManager>.instance.CheckAndLoadPackage(MultiExternalPackage.Avatar))
        {
            return;
        }

        m_TryAvatars.Clear();

        // The setup below runs only once the panel has loaded, so filter defaults are reset and
        // the list is rebuilt with repositioning each time the panel opens.
        SingletonBehaviour<UIManager>.instance.AddPanelStartAsync<PokedexPanel>(UIPath.PokedexPanel, (panel) =>
            {
                PokedexPanel pcomp = SingletonBehaviour<UIManager>.instance.GetPanelComp<PokedexPanel>(UIPath.PokedexPanel, false);
                pcomp.setAllColthCollect(t_haslist.Count, alllist.Count);

                //clear to init
                m_flog = 0;
                m_fileterType = ItemFilterType.All;
				m_rightBtnType = RightViewBtn.RightViewBtnCloth;
                m_effectType = EffectBtnType.EffcetBtnLevelAll;
			    m_SelectAttribute = AvatarAttribute.Attribute_null;
                m_SelectedLabels.Clear();
                pcomp.SetSearchStyle(Singleton<StringTableReader>.instance.GetItem("screening"));

                RefreshPokedexList(true);
            });
    }

    /// <summary>
    /// Row callback for the panel's wrap content, called with a row index into m_ShowingList;
    /// out-of-range indices and unknown item ids leave the row untouched.
    /// </summary>
    private void ShowPokedexCloth(WrapContentImpl<PokedexItem> impl, int index, int deIndex)
    {
        if (index < 0 || index >= m_ShowingList.Count)
        {
            return;
        }

        ItemData item = Singleton<ItemReader>.instance.GetItem(m_ShowingList[index]);
        if (item == null)
        {
            return;
        }
        UInt32 temp_timespan = (uint)Singleton<TimeManager>.instance.GetServerSeconds();
        PokedexItemVO vo = new PokedexItemVO();

        // New tag: opentime is past the reference seconds and server time minus opentime is under
        // 5184000 seconds; unlike SortPoke, the per-item GameSetting flag is not checked here.
        bool flog = (item.opentime - settime_2016_11_1 > 0) && (temp_timespan - item.opentime < 5184000);

        vo.isnewtag = flog;

        vo.haveType = isClothHave(item.Id);

        vo.nitem = item.Id;

        vo.bgSprite = StoreProxy.GetItemRaritySpriteEx(item.Id);
        vo.icon = StoreProxy.GetItemIconPath(item);
        vo.name = StoreProxy.GetItemName(item);
        vo.index = index;
        // Drawing a tried-on row writes its current index back into m_TryAvatars, replacing the -1
        // left by RefreshPokedexList, so a later unselect can reach this row.
        bool selected = m_TryAvatars.ContainsKey(item.Id);
        if (selected)
        {
            m_TryAvatars[item.Id] = index;
        }
        vo.bSelected = selected;

        impl.SetItem(index, vo);
    }

    /// <summary>
    /// Acts as a toggle: the first press with an attribute or labels active clears that one filter
    /// and rebuilds; only with neither active does it open the label filter dialog.
    /// </summary>
    public void SeachBtnHandle(GameObject obj)
    {
        if (m_SelectAttribute != AvatarAttribute.Attribute_null)
        {
            m_SelectAttribute = AvatarAttribute.Attribute_null;
            RefreshAvatarAttribute(m_SelectAttribute);
            return;
        }

        if (m_SelectedLabels.Count > 0)
        {
            m_SelectedLabels.Clear();
            RefreshAvatarFilter(m_SelectedLabels);
            return;
        }

        // The dialog reports back through three callbacks: attribute choice, label choice and text
        // search.
        Singleton<AvatarStyleProxy>.instance.DoShowLabelFilter(RefreshAvatarAttribute, RefreshAvatarFilter, RearchAvatar, UIPath.PokedexPanel, FilterPage.Search);
    }

    /// <summary>
    /// Choosing an attribute drops any label filter, so the two are never active together; the
    /// attribute also becomes the first sort key in SortPoke.
    /// </summary>
    void RefreshAvatarAttribute(AvatarAttribute attribute)
    {
        m_SelectAttribute = attribute;
        m_SelectedLabels.Clear();

        RefreshPokedexList(false);

        PokedexPanel panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<PokedexPanel>(UIPath.PokedexPanel, false);
        if (panel != null)
        {
            if (m_SelectAttribute != AvatarAttribute.Attribute_null)
            {
                panel.SetSearchStyle(Singleton<StringTableReader>.instance.GetItem("cancel_screen"));
            }
            else
            {
                panel.SetSearchStyle(Singleton<StringTableReader>.instance.GetItem("screening"));
            }
        }
    }

    /// <summary>
    /// Label selection clears the attribute filter; an empty selects list shows the unfiltered list
    /// with the default search caption.
    /// </summary>
    void RefreshAvatarFilter(List<Int32> selects)
    {
        m_SelectAttribute = AvatarAttribute.Attribute_null;
        m_SelectedLabels.Clear();
        m_SelectedLabels.AddRange(selects);

        RefreshPokedexList(false);

        PokedexPanel panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<PokedexPanel>(UIPath.PokedexPanel, false);
        if (panel != null)
        {
            if (m_SelectedLabels.Count > 0)
            {
                panel.SetSearchStyle(Singleton<StringTableReader>.instance.GetItem("cancel_screen"));
            }
            else
            {
                panel.SetSearchStyle(Singleton<StringTableReader>.instance.GetItem("screening"));
            }
        }
    }

    /// <summary>
    /// Searches by substring of the display name over the full gender list, ignoring tab, type and
    /// label filters. Empty input rebuilds the normal list, shows a hint and still returns true. No
    /// match shows a message and returns false without changing m_ShowingList.
    /// </summary>
    private bool DoSearch(string value, string panel)
    {
        if (value == string.Empty)
        {
            RefreshPokedexList(false);
            Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("input_right_content"));
            return true;
        }

        List<UInt32> result = new List<uint>();

		// Items with opentime 0 are skipped here as in RefreshPokedexList, so search results never
		// include entries the normal list would hide for that reason.
		foreach (uint itemId in Singleton<PokedexProxy>.instance.alllist)
        {
            ItemData item = Singleton<ItemReader>.instance.GetItem(itemId);
            if (item == null)
            {
                continue;
            }

            if (item.opentime == 0)
            {
                continue;
            }

            string name = StoreProxy.GetItemName(item);

            if (name.IndexOf(value) != -1)
            {
                result.Add(itemId);
            }
        }

        if (result.Count == 0)
        {
            Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("not_search"));
            return false;
        }

        m_ShowingList.Clear();
        m_ShowingList.AddRange(result);
        m_ShowingList.Sort(SortPoke);

        return true;
    }

    public bool RearchAvatar(string value, string panel)
    {
        if (!DoSearch(value, panel))
        {
            return false;
        }

        PokedexPanel pcomp = SingletonBehaviour<UIManager>.instance.GetPanelComp<PokedexPanel>(UIPath.PokedexPanel, false);
        if (pcomp != null)
        {
            // Only the row count is reset here; the row callback set by an earlier
            // RefreshPokedexList fills the rows from the new m_ShowingList.
            pcomp.m_wrapEx.ResetContent(m_ShowingList.Count, true);
        }

        return true;
    }

    public void detailHandler(uint nitem)
    {
        Singleton<PokedexDetailProxy>.instance.showDetailPanel(nitem);
    }

    /// <summary>
    /// Returns the ids of tried-on items that IsIntersect reports as clashing with newAvatar, or
    /// null when newAvatar is null.
    /// </summary>
    private List<uint> GetIntersectTryAvatars(ItemData newAvatar)
    {
        if (newAvatar == null)
        {
            return null;
        }

        List<uint> interItems = new List<uint>();

        foreach (var tryAvatar in m_TryAvatars)
        {
            ItemData item = Singleton<ItemReader>.instance.GetItem(tryAvatar.Key);
            if (item == null)
            {
                continue;
            }

            if (newAvatar.IsIntersect(item))
            {
                interItems.Add(tryAvatar.Key);
            }
        }

        return interItems;
    }

    /// <summary>
    /// Records tryItemid at iIndex after removing every clashing tried-on item, and returns the
    /// removed items' row indices so their highlight can be cleared; null if the item id is
    /// unknown.
    /// </summary>
    private List<Int32> AddTryOnAvatar(uint tryItemid, Int32 iIndex)
    {
        ItemData item = Singleton<ItemReader>.instance.GetItem(tryItemid);
        if (item == null)
        {
            return null;
        }

        List<Int32> interIndex = new List<int>();

        List<uint> interItems = GetIntersectTryAvatars(item);
        if (interItems != null)
        {
            foreach (uint itemId in interItems)
            {
                if (!m_TryAvatars.ContainsKey(itemId))
                {
                    continue;
                }

                interIndex.Add(m_TryAvatars[itemId]);
                m_TryAvatars.Remove(itemId);
            }
        }

        // Written after the clash removal, so the new item is never removed by its own
        // intersection check.
        m_TryAvatars[tryItemid] = iIndex;

        return interIndex;
    }

    public void selectItem(int index, UInt32 flog, GameObject go)
    {
        if (index < 0 || index >= m_ShowingList.Count)
        {
            return;
        }

        uint itemId = m_ShowingList[index];

        // Selecting an item that is already tried on does nothing; only ResetAvatar or a clash
        // with a later selection removes it.
        if (m_TryAvatars.ContainsKey(itemId))
        {
            return;
        }

        PokedexItem com = go.GetComponent<PokedexItem>();

        PokedexPanel pcomp = SingletonBehaviour<UIManager>.instance.GetPanelComp<PokedexPanel>(UIPath.PokedexPanel, false);
        if (pcomp == null)
        {
            return;
        }

        // The panel wears the item and highlights the row before the clash check, then the rows of
        // displaced items are unhighlighted.
        pcomp.Wear(flog, true);
        pcomp.SetSelectedItem(index, true);

        var interIndex = AddTryOnAvatar(itemId, index);
        if (interIndex != null)
        {
            foreach (var _index in interIndex)
            {
                pcomp.SetSelectedItem(_index, false);
            }
        }
    }

    /// <summary>
    /// The right-view, filter and effect types are read from the panel's current state rather than
    /// from the type and itemType arguments; only flog comes from the call.
    /// </summary>
    public void SortBtnHandler(RightViewBtn type, ItemFilterType itemType, int flog)
    {
        PokedexPanel pcomp = SingletonBehaviour<UIManager>.instance.GetPanelComp<PokedexPanel>(UIPath.PokedexPanel, false);

        m_rightBtnType = pcomp.getBtnType;
        m_fileterType = pcomp.getItemFileterType;
        m_effectType = pcomp.getEffectType;

        m_flog = flog;

        RefreshPokedexList(true);
    }

    void ResetAvatar()
    {
        PokedexPanel pcomp = SingletonBehaviour<UIManager>.instance.GetPanelComp<PokedexPanel>(UIPath.PokedexPanel, false);
        if (pcomp == null)
        {
            return;
        }

        m_TryAvatars.Clear();

        RefreshPokedexList(false);
    }

    /// <summary>
    /// Rebuilds m_ShowingList by filtering and sorting alllist, then resets the panel's wrap
    /// content; rePos is passed through to ResetContent.
    /// </summary>
    void RefreshPokedexList(bool rePos = false)
    {
        m_ShowingList.Clear();
        // Counts shown items that isClothHave reports as owned or aging, for the left-side
        // collected count.
        int templevel = 0;

		foreach ( uint itemId in alllist )
        {
            ItemData item = Singleton<ItemReader>.instance.GetItem(itemId);
            if (item == null)
            {
                continue;
            }

            if (item.opentime == 0)
            {
                continue;
            }

            // On the effect tab only effect-marked items pass, and a specific effect level keeps
            // only items whose effectlevel equals the enum's integer value.
            if (m_rightBtnType == RightViewBtn.RightViewBtnEffce)
            {
                if (!item.isMarkEffect)
                {
                    continue;
                }

                if (m_effectType != EffectBtnType.EffcetBtnLevelAll && item.effectlevel != (int)m_effectType)
                {
                    continue;
                }
            }

            if (m_SelectedLabels.Count > 0)
            {
                // With labels selected, only cloth or beauty items carrying a selected label
                // remain; every other kind is dropped.
                if (item.isCloth || item.isBeauty)
                {
                    if (!StoreProxy.ItemHasLabel(item.Id, m_SelectedLabels))
                    {
                        continue;
                    }
                }
                else
                {
                    continue;
                }
            }

            if (StoreProxy.AvatarTypeFilter(m_fileterType, item))
            {
                m_ShowingList.Add(item.Id);
                if (isClothHave(item.Id) != HaveClothType.HaveClothTypeNone)
                {
                    templevel++;
                }
            }

            // Runs for every item in alllist, shown or not, so every tried-on item's row index
            // becomes -1 until ShowPokedexCloth draws its row again.
            bool selected = m_TryAvatars.ContainsKey(itemId);
            if (selected)
            {
                m_TryAvatars[itemId] = -1;
            }
        }

        m_ShowingList.Sort(SortPoke);

        PokedexPanel pcomp = SingletonBehaviour<UIManager>.instance.GetPanelComp<PokedexPanel>(UIPath.PokedexPanel, false);

        // The row callback is set before ResetContent so rows redrawn by the reset are filled from
        // the new m_ShowingList.
        pcomp.m_wrapImpl.Action_ShowItems = ShowPokedexCloth;

        pcomp.m_wrapEx.ResetContent(m_ShowingList.Count, rePos);

        pcomp.setSortItemName(m_rightBtnType, m_fileterType,m_flog);

        pcomp.setLeftColthCollect(templevel, m_ShowingList.Count,m_rightBtnType,m_fileterType,m_flog);
    }

    /// <summary>
    /// Coroutine that returns at once unless the tujian lock index is unlocked. The three ownership
    /// lists are cleared before the request, so a failed request leaves them empty.
    /// </summary>
    public IEnumerator Req_GetAvatarGainRes()
    {
        if (!Singleton<NoticProxy>.instance.IsUnLockForLockIndex(LockIndex.tujian))
        {
            yield break;
        }

        t_haslist.Clear();
        t_foroverlist.Clear();
        t_aginglist.Clear();

        WaitForResp<PDBGetAvatarGainReq, PDBGetAvatarGainResp> net = new WaitForResp<PDBGetAvatarGainReq, PDBGetAvatarGainResp>(new PDBGetAvatarGainReq { nRoleID = SingletonMonoBehaviour<RoleManager>.instance.RoleId});
        yield return SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(net);
        if (net.error == null)
        {
            sdolib.DebugerLog.Log("net success"+net.resp);
            SaveAvatarRequest(net.resp.arrAvatarGain);
        }
    }

    /// <summary>
    /// Comparison for List.Sort where -1 puts a first. Keys in order are the selected attribute
    /// value (higher first), the new tag, ownership, rarity, several item-type flags, SuitID
    /// (higher first), OptionStr, then hand and shoulder slots. Any missing data returns 0.
    /// </summary>
    public int SortPoke(uint a, uint b)
    {
        ItemData aProp = Singleton<ItemReader>.instance.GetItem(a);
        ItemData bProp = Singleton<ItemReader>.instance.GetItem(b);

        if (aProp == null || bProp == null)
        {
            return 0;
        }

        ItemAttributeReader.TInfo aItemAttributeProp = Singleton<ItemAttributeReader>.instance.GetItem(new ItemAttributeReader.TKey((int)a));
        ItemAttributeReader.TInfo bItemAttributeProp = Singleton<ItemAttributeReader>.instance.GetItem(new ItemAttributeReader.TKey((int)b));

        if (aItemAttributeProp == null || bItemAttributeProp == null)
        {
            return 0;
        }

        if (m_SelectAttribute != AvatarAttribute.Attribute_null)
        {
            int arank = 1;
            if (aItemAttributeProp != null)
            {
                arank = aItemAttributeProp.rank;
            }
            int brank = 1;
            if (bItemAttributeProp != null)
            {
                brank = bItemAttributeProp.rank;
            }
            int[] aAttributes = StoreProxy.ItemAttributeValues(a, arank, 0);
            int[] bAttributes = StoreProxy.ItemAttributeValues(b, brank, 0);

            if (aAttributes.Length != 6 || bAttributes.Length != 6)
            {
                return 0;
            }

            // The attribute enum minus one picks the slot in the six-value array, for example an
            // enum value of 3 reads index 2.
            int index = (int)m_SelectAttribute - 1;

            if (aAttributes[index] != bAttributes[index])
            {
                return aAttributes[index] > bAttributes[index] ? -1 : 1;
            }
        }

        uint temp_timespan = (uint)Singleton<TimeManager>.instance.GetServerSeconds();
        bool flog = (aProp.opentime - settime_2016_11_1 > 0) && (temp_timespan - aProp.opentime < 5184000);
        if (flog)
        {
            // An item only stays new in the sort while the GameSetting flag stored under its id
            // string is false.
            flog = flog && !GameSetting.GetBooleanSetting(GameSetting.SettingType.Setting_Pokedex_OpenTime, a.ToString());
        }
        bool bflog = (bProp.opentime - settime_2016_11_1 > 0) && (temp_timespan - bProp.opentime < 5184000);
        if (bflog)
        {
            bflog = bflog && !GameSetting.GetBooleanSetting(GameSetting.SettingType.Setting_Pokedex_OpenTime, b.ToString());
        }
        if (flog != bflog)
        {
            return flog ? -1 : 1;
        }

        HaveClothType aType = isClothHave(a);
        HaveClothType bType = isClothHave(b);

        // Compares HaveClothType values numerically, so the enum's higher value sorts first.
        if (aType != bType)
        {
            return aType > bType ? -1 : 1;
        }

        if (aItemAttributeProp.rarity != bItemAttributeProp.rarity)
        {
            return aItemAttributeProp.rarity > bItemAttributeProp.rarity ? -1 : 1;
        }

        if (aProp.isCloth != bProp.isCloth)
        {
            return aProp.isCloth ? -1 : 1;
        }

        if (aProp.isBeauty != bProp.isBeauty)
        {
            return aProp.isBeauty ? -1 : 1;
        }

        if (aProp.isProps != bProp.isProps)
        {
            return aProp.isProps ? -1 : 1;
        }

        if (aProp.SuitID != bProp.SuitID)
        {
            return aProp.SuitID > bProp.SuitID ? -1 : 1;
        }

        if (aProp.isSuit != bProp.isSuit)
        {
            return aProp.isSuit ? -1 : 1;
        }

        if (aProp.isJacket != bProp.isJacket)
        {
            return aProp.isJacket ? -1 : 1;
        }

        if (aProp.isPant != bProp.isPant)
        {
            return aProp.isPant ? -1 : 1;
        }

        if (aProp.isHair != bProp.isHair)
        {
            return aProp.isHair ? -1 : 1;
        }

        if (aProp.isShoes != bProp.isShoes)
        {
            return aProp.isShoes ? -1 : 1;
        }

        if (aProp.isGlove != bProp.isGlove)
        {
            return aProp.isGlove ? -1 : 1;
        }

        if (aProp.isWing != bProp.isWing)
        {
            return aProp.isWing ? -1 : 1;
        }

        // Items with an empty or "0" OptionStr sort ahead of items with any other OptionStr.
        bool atempstr = aProp.OptionStr == string.Empty || aProp.OptionStr == "0";
        bool bTempStr = bProp.OptionStr == string.Empty || bProp.OptionStr == "0";

        if (atempstr != bTempStr)
        {
            return atempstr ? -1 : 1;
        }

        if (aProp.isRing != bProp.isRing)
        {
            return aProp.isRing ? -1 : 1;
        }

        if (aProp.isFace != bProp.isFace)
        {
            return aProp.isFace ? -1 : 1;
        }

        bool ishand = aProp.isLHand || aProp.isRHand;
        bool bishand = bProp.isLHand || bProp.isRHand;
        if (ishand != bishand)
        {
            return ishand ? -1 : 1;
        }

        bool isshoulder = aProp.isLShoulder || aProp.isRShoulder;
        bool bisshoulder = bProp.isLShoulder || bProp.isRShoulder;
        if (isshoulder != bisshoulder)
        {
            return isshoulder ? -1 : 1;
        }

        return 0;
    }

    /// <summary>
    /// Returns HaveClothTypeHave for ids in t_foroverlist, else haveClothTypeAging for ids in
    /// t_aginglist, else None; the first list wins when an id is in both.
    /// </summary>
    public HaveClothType isClothHave(uint itemid)
    {
        HaveClothType flog = HaveClothType.HaveClothTypeNone;

        if (t_foroverlist.Contains(itemid))
        {
            flog = HaveClothType.HaveClothTypeHave;
        }
        else if (t_aginglist.Contains(itemid))
        {
            flog = HaveClothType.haveClothTypeAging;
        }

        return flog;
    }

    /// <summary>
    /// Cloth or beauty items with nonzero opentime are kept only if their Gender bits share a bit
    /// with the role gender. They go to t_haslist, and score 2 or 1 also adds them to the forover
    /// or aging list. Any other entry is added to t_foroverlist only if it is a default avatar id.
    /// </summary>
    public void SaveAvatarRequest(List<AvatarGain> avatargain)
    {
        if (avatargain.Count == 0)
        {
            return;
        }

        foreach (var item in avatargain)
        {
            ItemData battleavatarItem = Singleton<ItemReader>.instance.datas[(uint)item.nItemID];

            if (battleavatarItem.isCloth || battleavatarItem.isBeauty)
            {
                if (battleavatarItem.opentime != 0)
                {
                    if ((battleavatarItem.Gender & SingletonMonoBehaviour<RoleManager>.instance.RoleGender) != 0)
                    {
                        t_haslist.Add((uint)item.nItemID);

                        if (item.nScore == 2)
                        {
                            t_foroverlist.Add((uint)item.nItemID);
                        }
                        if (item.nScore == 1)
                        {
                            t_aginglist.Add((uint)item.nItemID);
                        }
                    }
                    // Reached whether or not the gender matched, so a cloth or beauty item with
                    // nonzero opentime never reaches the default-avatar check below.
                    continue;
                }
            }

            if (Singleton<DefaultAvatarReader>.instance.defaultAvatarIds.Contains((uint)item.nItemID))
            {
                t_foroverlist.Add((uint)item.nItemID);
            }
        }
    }
}
