/*
 * Keeps the client-side copy of activity data received from the activity server and uses it to
 * drive the activity panel and the world-map menu entries. GetActivityInfoReq fills
 * m_ActFrameInfo, m_ActInfo and m_ActivityAllInfo from one response. InitActInfo then registers
 * the per-activity proxies, and ResetActivity picks which keys become tabs in m_ShowingActivitys.
 * Selecting a tab loads a page prefab under the panel's page root and calls the ActPageInfo
 * callbacks that pages added through RegisterPage for that key. Prize, action and special-action
 * replies patch the cached entries in place, then notify the registered pages of this proxy,
 * ActRechangeProxy and ActOpenProxy, and finally the activeUpdate listeners.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SDO;

public class ActProxy : Singleton<ActProxy>
{
	/// <summary>
	/// Invoked with the key of an activity whose cached entry just changed, after the page
	/// callbacks of all three proxies have run.
	/// </summary>
	public System.Action<ActivityAllInfokey> activeUpdate;
	/// <summary>
	/// Invoked after a successful SpecialActionReq with the type that was requested, not the type
	/// echoed in the response.
	/// </summary>
	public System.Action<SDO.SpecialActType> activeUpdateRaff;
	public bool actInfoSate = false;

	/// <summary>
	/// Frame data per (bigtype, type) from the last successful activity response, with its Open
	/// flag and PrizeTime; when a response repeats a key, the first frame is kept.
	/// </summary>
	Dictionary<ActivityAllInfokey, ActivityFrameInfo> m_ActFrameInfo = new Dictionary<ActivityAllInfokey, ActivityFrameInfo> ();
	// 活动信息表 [具体活动的key：活动详细信息]  //后端返回整个表
	Dictionary<int, ActivityInfo> m_ActInfo = new Dictionary<int, ActivityInfo> ();

	/// <summary>
	/// Registers the response handler for special activity info as soon as the singleton is built,
	/// before any request is sent.
	/// </summary>
	public ActProxy ()
	{
		NetworkManager.instance.Register ((ushort)MSGID_ACTIVITYSERVER.ACSGetSpecialActInfoResp, GetSpecialActInfoResp);
	}

	public ActivityFrameInfo GetActivityFrameInfo (ActivityAllInfokey key)
	{
		// Unknown keys yield null instead of throwing.
		if (m_ActFrameInfo.ContainsKey (key)) {
			return m_ActFrameInfo [key];
		}
		return null;
	}

	public Dictionary<ActivityAllInfokey, ActivityFrameInfo>  Getm_ActFrameInfo ()
	{
		// Hands out the live dictionary, so anything a caller changes alters this proxy's state.
		return m_ActFrameInfo;
	}

	public ActivityInfo GetActivityInfo (int key)
	{
		if (m_ActInfo.ContainsKey (key)) {
			return m_ActInfo [key];
		} else {
			return null;
		}
	}

	//单个活动
	public   SpecialActInfo GetSpecialActInfo (SpecialActType key)
	{
		// Filled only by a successful GetSpecialActInfoReq; returns null for types the server did
		// not send.
		if (m_SpecialInfo.ContainsKey (key)) {
			return m_SpecialInfo [key];
		} else {
			return null;
		}
	}

	// 大类型活动小类型集合== 
	public List<ActivityAllInfo> GetListActivityAllInfo (ActivityAllInfokey key, bool state = true)
	{
		// Returns the stored list itself, sorted in place, so every holder of that list sees the
		// new order; null when the key is missing, the list is empty, or the share batch is
		// closed.
		if (m_ActivityAllInfo.ContainsKey (key)) {
			List<ActivityAllInfo> tempPageIdLst = m_ActivityAllInfo [key];

			if (null == tempPageIdLst || 0 == tempPageIdLst.Count) {
				return null;
			}
			//-----V4.5.7--友情分享--申请函--格言--
			if (1 == tempPageIdLst [0].act.ActBatch) {
				if (!ShareProxy.IsOpen ()) {
					return null;
				}
			}
			if (state) {
				// state true orders by GetSort rank, then by ID; e.g. entries in EStateGet (5),
				// EStateExpire (1) and EStateOpen (3) come out as Expire, Open, Get.
				tempPageIdLst.Sort (Compare_Member);
			} else {
				tempPageIdLst.Sort (Compare_MemberID);
			}
			return tempPageIdLst;
		} else {
			return null;
		}
	}

	/// <summary>
	/// Special activity records keyed by type; GetSpecialActInfoReq clears and rebuilds it, and
	/// SpecialActionReq patches single entries.
	/// </summary>
	public Dictionary<SpecialActType, SpecialActInfo> m_SpecialInfo = new Dictionary<SpecialActType, SpecialActInfo> ();
	// 类型分类活动
	Dictionary<ActivityAllInfokey, List<ActivityAllInfo>> m_ActivityAllInfo = new Dictionary<ActivityAllInfokey, List<ActivityAllInfo>> ();
	/// <summary>
	/// m_ActivityAllInfo groups entries by (bigtype, type); GetActivityInfoReq adds an entry only
	/// when it has both a config row and frame data, so each stored list has at least one element.
	/// </summary>
	public Dictionary<ActivityAllInfokey, List<ActivityAllInfo>> GetActivityAllInfo () 
	{
		return m_ActivityAllInfo;
	}

	/// <summary>
	/// Runs after every GetActivityInfoReq that gets a reply, including one with a nonzero error
	/// code, and then works on whatever the caches hold at that moment.
	/// </summary>
	private void InitActInfo ()
	{
		Singleton<UpDateInfoProxy>.instance.ClosePanel();

		Singleton<ActiveHappy7DayProxy>.instance.RegisterEvent ();
		Singleton<LevelGiftProxy>.instance.RegisterEvent ();

		Singleton<ActGiftProxy>.instance.RegisterEvent ();
		Singleton<InvGiftProxy>.instance.RegisterEvent ();
		Singleton<ActivityBuyItemProxy>.instance.RegisterEvent ();
		Singleton<OpenGiftProxy>.instance.RegisterEvent ();
		Singleton<CardGiftProxy>.instance.RegisterEvent ();
		Singleton<ExChangeProxy>.instance.RegisterEvent ();
		Singleton<DailyActiveProxy>.instance.RegisterEvent ();
		Singleton<VipPayProxy>.instance.RegisterGiftInfo ();
		Singleton<VipPayProxy>.instance.RegisterGiftInfoRechange ();
		Singleton<TitleGiftProxy>.instance.RegisterEvent ();
		Singleton<WishingStarProxy>.instance.RegisterEvent ();
        Singleton<OnePayproxy>.instance.RegisterEvent();
        Singleton<WeixinCDkProxy>.instance.RegisterEvent();
        Singleton<GuildDonatActProxy>.instance.RegisterEvent();
		// These menus are removed before ResetActivity, which adds them back only for keys in the
		// type ranges 30–59 whose frame Open flag is 1.
		SingletonMonoBehaviour<WorldMapManager>.instance.RemoveMenu(WorldMapManager.MenuType.DoubleExp);
		SingletonMonoBehaviour<WorldMapManager>.instance.RemoveMenu(WorldMapManager.MenuType.DoubleGift);
		SingletonMonoBehaviour<WorldMapManager>.instance.RemoveMenu(WorldMapManager.MenuType.DoubleDance);
		ResetActivity ();
		Singleton<ActRechangeProxy>.instance.ResetActivity();
		Singleton<ActOpenProxy>.instance.ResetActivity();
		// GetIsFirst is true while the first-recharge entry is unclaimed, and then FirstPay
		// replaces Recharge on the map.
		if (GetIsFirst ()) {
			SingletonMonoBehaviour<WorldMapManager>.instance.AddMenu (WorldMapManager.MenuType.FirstPay);
			SingletonMonoBehaviour<WorldMapManager>.instance.RemoveMenu (WorldMapManager.MenuType.Recharge);
		} else {
			SingletonMonoBehaviour<WorldMapManager>.instance.AddMenu (WorldMapManager.MenuType.Recharge);
			SingletonMonoBehaviour<WorldMapManager>.instance.RemoveMenu (WorldMapManager.MenuType.FirstPay);
		}
	}

	/// <summary>
	/// Runs after a successful special-info response; it repeats the FirstPay/Recharge choice from
	/// InitActInfo, using the activity data present at that time.
	/// </summary>
	void InitActInfo2 ()
	{
		SingletonMonoBehaviour<LuckyDrawGiftProxy>.instance.RegisterEvent ();
		Singleton<RandGiftProxy>.instance.RegisterEvent ();
		SingletonMonoBehaviour<PowerGiftProxy>.instance.RegisterEvent ();
		Singleton<TigerGiftProxy>.instance.RegisterEvent ();
		Singleton<CdkGiftProxy>.instance.RegisterEvent ();
		Singleton<MoneyRankActProxy>.instance.RegisterEvent ();
		Singleton<ActivityCumulativeLoginProxy> .instance.RegisterEvent ();

		if (GetIsFirst ()) {
			SingletonMonoBehaviour<WorldMapManager>.instance.AddMenu (WorldMapManager.MenuType.FirstPay);
			SingletonMonoBehaviour<WorldMapManager>.instance.RemoveMenu (WorldMapManager.MenuType.Recharge);
		} else {
			SingletonMonoBehaviour<WorldMapManager>.instance.AddMenu (WorldMapManager.MenuType.Recharge);
			SingletonMonoBehaviour<WorldMapManager>.instance.RemoveMenu (WorldMapManager.MenuType.FirstPay);
		}
	}


	/// <summary>
	/// Each call adds another subscription with +=, so each handler runs once for every call made.
	/// </summary>
	public void InitRegisterEvent ()
	{
		ActivityPanel.Action_Destroy += DestroyActivityPanel;
		ActivityPanel.Action_Exit += ExitActivityPanel;
		ActivityPanel.Action_ActivitySelected += ActivitySelected;
		ActivityPanel.Action_ShowActivityItem += ShowActivityItem;
		// Reload notifications arrive at GetActivityInfoNoti, which updates one cached activity
		// and refreshes its pages.
		NetworkManager.instance.Register ((ushort)MSGID_ACTIVITYSERVER.ACSGetActivityReaLoadInfoNoti, GetActivityInfoNoti);

		//  活动 资源clean  
		LevelGift.Action_Reveive += receive;
		LevelGift.Action_TODO += share;
		ActGiftPanel.Action_Reveive += receive;
		ActGiftPanel.Action_Share += share;

		InvGiftPanel.Action_Reveive += receive;
		Singleton<SignInProxy>.instance.RegisterEvent ();

		ShareGift.Action_Rechange += Rechange;
		TitleGift.Action_Rechange += Rechange;
		ActGiftPanel.Action_Rechange += Rechange;
	}
	
	~ActProxy ()
	{
	}

	/// <summary>
	/// The argument is ignored; every recharge button opens the pay panel.
	/// </summary>
	private void Rechange (int i)
	{
		Singleton<VipPayProxy>.instance.ShowPayPanel (true);
	}

	private void share (int id, string tip = "")
	{
		Singleton<DailyActiveProxy>.instance.DailyGotoPanel (id, tip);
	}

	private void receive (int id)
	{
		// The prize request runs on CoroutineProvider instead of on a panel, so closing a panel
		// does not stop it.
		SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine (GetPrizeInfoReq (id));
	}

	bool GetTest ()
	{
		return false;
	}

	/// <summary>
	/// Reads group (EActivityRechangeMoney, 1); false when no list is returned.
	/// </summary>
	public bool GetIsFirst ()
	{
		ActivityAllInfokey key = new ActivityAllInfokey ();
		key.bigtype = ActBigtype.EActivityRechangeMoney;
		key.type = 1;

		List<ActivityAllInfo> ActA = Singleton<ActProxy>.instance.GetListActivityAllInfo (key);
		if (null != ActA && 0 != ActA.Count) {
			// The list comes sorted with EStateGet ranked last, so a first entry in EStateGet
			// means every entry has been claimed.
			return ActA [0].ActInfo.State != ActivityState.EStateGet;
		}
		return false;
	}

	#region 显示信息

	public void ShowActivityPanel (ActivityAllInfokey index_select)
	{
		// The key is stored before the async load, and the load callback reads it to choose the
		// tab.
		m_iSelectBigType = index_select;
		SingletonBehaviour<UIManager>.instance.AddPanelAsync (UIPath.ActivityPanel, (go) => {
			ActivityPanel panelActivity = SingletonBehaviour<UIManager>.instance.GetPanelComp<ActivityPanel> (UIPath.ActivityPanel, false);
			int servetTime = Singleton<TimeManager>.instance.GetServerSeconds ();

			string s_timeNow = DateTimeUtils.TimeFormat (servetTime, Singleton<StringTableReader>.instance.GetItem ("yyyy_mm_dd"));
			panelActivity.SetTime (s_timeNow);
			// A real key selects its tab; bigtype None rebuilds the list and selects the first
			// tab.
			if (ActBigtype.None != m_iSelectBigType.bigtype) {
				// Stays -1 when the key is not among the shown tabs, and ActivitySelected then
				// returns without opening a page.
				int index = -1;
				for (int i = 0; i < m_ShowingActivitys.Count; i++) {
					if (m_ShowingActivitys [i].bigtype == m_iSelectBigType.bigtype) {
						if (m_ShowingActivitys [i].type == m_iSelectBigType.type) {
							index = i;
							break;
						}
					}
				}
				ActivitySelected (index);
				panelActivity.ResetActivitys (m_ShowingActivitys.Count, false);
			} else {
				panelActivity.ResetActivitys (m_ShowingActivitys.Count);
				ActivitySelected (0);
			}
		});
	}

	void ShowActivityItem (int index, int deindex)
	{
		// Called by the panel for each tab index to draw that tab; the tab matching
		// m_iSelectBigType is drawn as selected.
		if (index < 0 || index >= m_ShowingActivitys.Count) {
			return;
		}
		ActivityPanel panelActivity = SingletonBehaviour<UIManager>.instance.GetPanelComp<ActivityPanel> (UIPath.ActivityPanel, false);
		if (panelActivity == null) {
			return;
		}
		ActivityAllInfokey key = m_ShowingActivitys [index];
		if (!m_Activitys.ContainsKey (key)) {
			return;
		}
		string name = GetBigName (key);
		bool isSelect = (key.bigtype == m_iSelectBigType.bigtype && key.type == m_iSelectBigType.type);
		string iconName = GetIconName (key);
		panelActivity.SetActivityItem (index, iconName, name, true, isSelect, key);
	}
	//选择item切换界面
	void ActivitySelected (int index)
	{
		// m_iSelectBigType is updated before the m_Activitys check, so the later early returns
		// still leave the new key as the selection.
		ActivityPanel panelActivity = SingletonBehaviour<UIManager>.instance.GetPanelComp<ActivityPanel> (UIPath.ActivityPanel, false);
		if (panelActivity == null) {
			return;
		}
		if (index < 0 || index >= m_ShowingActivitys.Count) {
			return;
		}

		m_iSelectBigType = m_ShowingActivitys [index];
		if (!m_Activitys.ContainsKey (m_iSelectBigType)) {
			return;
		}
		string name = GetBigName (m_iSelectBigType);
		string iconName = GetIconName (m_iSelectBigType);
		panelActivity.SetActivityItem (index, iconName, name, true, true, m_iSelectBigType);
		panelActivity.HideAllPage ();
		// A key with no registered page gets the "open soon" state and no page.
		if (!m_RegisteredPages.ContainsKey (m_iSelectBigType)) {
			panelActivity.SetOpenSoon (true);
			return;
		}
		panelActivity.SetOpenSoon (false);
		string PanelName = string.Empty;
		// The first non-empty path among the registered pages wins, but every page's ShowPanel
		// callback still runs later.
		foreach (ActPageInfo item in m_RegisteredPages[m_iSelectBigType]) {
			if (item.path != null && item.path != string.Empty) {
				PanelName = item.path;
				break;
			}
		}

		if (PanelName == string.Empty) {
			panelActivity.SetOpenSoon (true);
			return;
		}
		// A page instance already under the panel, found by its clone name, is reused; otherwise
		// the prefab is loaded and attached under the page root.
		Transform obj = GetPanelComp (PanelName);
		if (obj != null) {
			Utility.Show (obj.gameObject, true);
			CallBackActivitySelected (obj.gameObject);
		} else {
			// Recorded so ExitActivityPanel can unload the asset and drop its cache entry.
			pathList.Add (PanelName);
			GameObject prefab_pushExp = AddActPanel (PanelName);
			GameObject item_ExpRank = GameUtils.AddChild (panelActivity.m_PageRoot, prefab_pushExp);
			BasePanel tempBas = item_ExpRank.GetComponent<BasePanel> ();
			tempBas.panelType = PanelType.Normal;
			Utility.Show (item_ExpRank, true);
			CallBackActivitySelected (item_ExpRank);
		}
	}

	List<string> pathList = new List<string> ();

	public Transform GetPanelComp (string panelpath)
	{
		// Unity names instances "<prefab>(Clone)", so "act/PageA" is searched as "PageA(Clone)"
		// under the activity panel; null when the panel is closed.
		string[] split = panelpath.Split ('/');
		string name = split [split.Length - 1] + "(Clone)";
		ActivityPanel panelActivity = SingletonBehaviour<UIManager>.instance.GetPanelComp<ActivityPanel> (UIPath.ActivityPanel, false);
		if (null == panelActivity) {
			return null;
		}
		return AvatarTool.FindChildByName (panelActivity.transform, name);
	}

	public GameObject AddActPanel (string panelName)
	{
		GameObject panel = null;
		// For "act/PageA.prefab" this loads file "assets/customassets/act/PageA.prefab" with asset
		// name "PageA".
		string temp = System.IO.Path.GetFileNameWithoutExtension (panelName);
        string perfabPath = string.Format("assets/customassets/{0}", panelName);
        panel = Singleton<ResourceManager>.instance.LoadForFile(perfabPath, temp);
		return panel;
	}

	#endregion

	#region 活动数据
	/// <summary>
	/// The outer key is a shown tab; its inner dictionary maps that same key to the first entry of
	/// its group, so lookups read m_Activitys[key][key].
	/// </summary>
	Dictionary<ActivityAllInfokey, Dictionary<ActivityAllInfokey, ActivityAllInfo>> m_Activitys
		= new Dictionary<ActivityAllInfokey, Dictionary<ActivityAllInfokey, ActivityAllInfo>> ();
	/// <summary>
	/// Tab order, kept sorted by Compare_Member on keys, that is by the config's Option_8.
	/// </summary>
	List<ActivityAllInfokey> m_ShowingActivitys = new List<ActivityAllInfokey> ();   // 活动顺序表

	/// <summary>
	/// Key of the selected tab; bigtype None means no explicit selection was requested.
	/// </summary>
	ActivityAllInfokey m_iSelectBigType = new ActivityAllInfokey (ActBigtype.None, 0);

	string GetBigName (ActivityAllInfokey key)
	{
		// Keys that are not shown tabs yield an empty name.
		if (!m_Activitys.ContainsKey (key)) {
			return string.Empty;
		}

		return m_Activitys [key] [key].act.TypeDesc;
	}

	string GetIconName (ActivityAllInfokey key)
	{
		// Keys that are not shown tabs yield an empty icon name.
		if (!m_Activitys.ContainsKey (key)) {
			return string.Empty;
		}
		return m_Activitys [key] [key].act.iconName;
	}

	/// <summary>
	/// Calls every ShowPanel callback registered for the key selected when the coroutine resumes.
	/// </summary>
	IEnumerator ECallBackActivitySelected (GameObject go)
	{
		// Waits a single frame if the page is still inactive; it does not loop until the page
		// becomes active.
		if (!go.activeSelf) {
			yield return  null;
		}
		if (!m_RegisteredPages.ContainsKey (m_iSelectBigType)) {
			yield break;
		}
		if (m_RegisteredPages.ContainsKey (m_iSelectBigType)) {
			foreach (ActPageInfo item in m_RegisteredPages[m_iSelectBigType]) {
				if (item.ShowPanel != null) {
					item.ShowPanel (m_iSelectBigType);
				}
			}
		}
	}

	void CallBackActivitySelected (GameObject go)
	{
		ActivityPanel Comp = SingletonBehaviour<UIManager>.instance.GetPanelComp<ActivityPanel> (UIPath.ActivityPanel, false);
		if (null == Comp) {
			return;
		}
		// Stopping all coroutines on the panel ensures that only the latest selection's callbacks
		// run, and it also stops any other coroutine on that component.
		Comp.StopAllCoroutines ();
		Comp.StartCoroutine (ECallBackActivitySelected (go));

	}

	/// <summary>
	/// Rebuilds m_Activitys and m_ShowingActivitys from m_ActivityAllInfo, re-adds the
	/// double-reward menus, and finishes by selecting the first tab.
	/// </summary>
	public void ResetActivity ()
	{
		m_ShowingActivitys.Clear ();
		m_Activitys.Clear ();
		var iter = m_ActivityAllInfo.GetEnumerator ();
		List<ActivityAllInfokey> actList = new List<ActivityAllInfokey> ();

		while (iter.MoveNext ()) {
			// Only these five big types appear as tabs on this panel.
			if (iter.Current.Key.bigtype != ActBigtype.EActivity && iter.Current.Key.bigtype != ActBigtype.EActivityRechangeAct && iter.Current.Key.bigtype != ActBigtype.EActivityOpen && iter.Current.Key.bigtype != ActBigtype.Exchange && iter.Current.Key.bigtype != ActBigtype.WishStar) {
				continue;
			}
			// (EActivity, 3) never gets a tab; GetPrizeInfoReq refreshes the (EActivity, 4) pages
			// for it instead.
			if (iter.Current.Key.bigtype == ActBigtype.EActivity && iter.Current.Key.type == 3) {
				continue;
			}
			// A nonzero TypePage belongs to another proxy's panel (1 ActOpenProxy, 2
			// ActRechangeProxy, as ShowActPanel routes it); only the first entry of the group is
			// checked.
			if (0 != iter.Current.Value [0].act.TypePage) {
				continue;
			}
			//-----V4.5.7--友情分享--申请函--
			if (1 == iter.Current.Value [0].act.ActBatch) {
				if (!ShareProxy.IsOpen ()) {
					continue;
				}
			}
			ActivityAllInfokey key = iter.Current.Key;
			// Skipped unless the frame exists with Open == 1, the config has rows, and PrizeTime
			// >= now >= PreTime; e.g. at server time 1000 a PrizeTime of 999 or a PreTime of 1001
			// hides the tab.
			if (!m_ActFrameInfo.ContainsKey (iter.Current.Key) || m_ActFrameInfo [iter.Current.Key].Open != 1 || Singleton<ActConfigTable>.instance.GetItemList ((uint)iter.Current.Key.bigtype, (uint)iter.Current.Key.type).Count == 0 || m_ActFrameInfo [iter.Current.Key].PrizeTime < Singleton<TimeManager>.instance.GetServerSeconds () || iter.Current.Value [0].act.PreTime > Singleton<TimeManager>.instance.GetServerSeconds ()) {
				continue;
			}
			if (!m_Activitys.ContainsKey (key)) {
				m_Activitys [key] = new Dictionary<ActivityAllInfokey, ActivityAllInfo> ();
			}
			//  特殊 功能 菜单开关
			if ((int)iter.Current.Key.type >= 30) {
				if ((int)iter.Current.Key.type < 40) {
					if (1 == iter.Current.Value [0].Frameinfo.Open) {
						SingletonMonoBehaviour<WorldMapManager>.instance.AddMenu (WorldMapManager.MenuType.DoubleExp);
						Singleton<TitleGiftProxy>.instance.DoubelIndex19 = iter.Current.Key;
					}
				}
			}
			if ((int)iter.Current.Key.type >= 40) {
				if ((int)iter.Current.Key.type < 50) {
					if (1 == iter.Current.Value [0].Frameinfo.Open) {
						SingletonMonoBehaviour<WorldMapManager>.instance.AddMenu (WorldMapManager.MenuType.DoubleGift);
						Singleton<TitleGiftProxy>.instance.DoubelIndex20 = iter.Current.Key;
					}
				}
			}
			if ((int)iter.Current.Key.type >= 50) {
				if ((int)iter.Current.Key.type < 60) {
					if (1 == iter.Current.Value [0].Frameinfo.Open) {
						SingletonMonoBehaviour<WorldMapManager>.instance.AddMenu (WorldMapManager.MenuType.DoubleDance);
						Singleton<TitleGiftProxy>.instance.DoubelIndex21 = iter.Current.Key;
					}
				}
			}
			// Each key is enumerated once after m_Activitys was cleared, so this Add never meets
			// an existing key.
			m_Activitys [key].Add (iter.Current.Key, iter.Current.Value [0]);
			if (!m_ShowingActivitys.Contains (key)) {
				m_ShowingActivitys.Add (key);
				// Sorting after each insert keeps the tabs in Option_8 order; List.Sort is not
				// stable, so keys with equal Option_8 have no fixed order.
				m_ShowingActivitys.Sort (Compare_Member);
			}
			actList.Add (iter.Current.Key);

		}

		// The open panel, if any, is told the new tab count.
		ActivityPanel panelActivity = SingletonBehaviour<UIManager>.instance.GetPanelComp<ActivityPanel> (UIPath.ActivityPanel, false);
		if (null != panelActivity) {
			panelActivity.ResetActivitys (m_ShowingActivitys.Count, false);
		}

		// The Activity menu is shown only while at least one tab exists.
		if (0 == m_ShowingActivitys.Count) {
			SingletonMonoBehaviour<WorldMapManager>.instance.RemoveMenu (WorldMapManager.MenuType.Activity);
		} else {
			SingletonMonoBehaviour<WorldMapManager>.instance.AddMenu (WorldMapManager.MenuType.Activity);
		}
		// Returns at once when the panel is closed or no tab exists.
		ActivitySelected (0);
	}

	int Compare_Member (ActivityAllInfokey a, ActivityAllInfokey b)
	{
		// Ascending Option_8; a key without a config row ranks as 0 and sorts first.
		uint _tempa = GetBigKey (a);
		uint _tempb = GetBigKey (b);
		if (_tempa < _tempb) {
			return -1;
		}
		return _tempa > _tempb ? 1 : 0;
	}

	uint GetBigKey (ActivityAllInfokey bigtype)
	{
		// Uses the first group entry's ID; the indexer throws for a key that has no group, and
		// ResetActivity only passes keys it reads from m_ActivityAllInfo.
		ActVo info = Singleton<ActConfigTable>.instance.GetItem ((uint)m_ActivityAllInfo [bigtype] [0].ActInfo.ID);
		if (null == info) {
			return 0;
		}
		return info.Option_8;
	}
	#endregion

	#region 通讯协议
	public System.Collections.IEnumerator GetSpecialActInfoReq ()
	{
		// Yields 1 once a reply arrives and 0 on a transport error; both a nonzero code and a
		// transport error hide the Raffle and CumulativeLogin menus and switch off the lucky-draw
		// building.
		SDO.ACSGetSpecialActInfoReq req = new SDO.ACSGetSpecialActInfoReq ();
		req.nRoleID = SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.publicInfo.RoleID;
		WaitForResp<ACSGetSpecialActInfoReq, ACSGetSpecialActInfoResp> net = new WaitForResp<SDO.ACSGetSpecialActInfoReq, SDO.ACSGetSpecialActInfoResp> (req, true);

		yield return SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine (net);
		if (!net.error.HasValue) {
			
			// GetTest returns false, so this branch depends only on the error code.
			if (0 == net.resp.nErrorCode && !GetTest ()) {
				m_SpecialInfo.Clear ();
				foreach (var item in net.resp.arrSpecialActInfo) {
					// Add throws if one response lists the same actType twice.
					m_SpecialInfo.Add (item.actType, item);
					if (item.actType == SpecialActType.EACT_LUCKYRAFFLE) {
						SingletonMonoBehaviour<LuckyDrawGiftProxy>.instance.GoodRaffleNum = item.TotalGet;
					}
				}
				// The extra proxies are registered only after m_SpecialInfo holds the new data.
				InitActInfo2 ();
			} else {
				SingletonMonoBehaviour<WorldMapManager>.instance.RemoveMenu (WorldMapManager.MenuType.Raffle);
				SetRaffShow (false);
				SingletonMonoBehaviour<WorldMapManager>.instance.RemoveMenu (WorldMapManager.MenuType.CumulativeLogin);
			}
			yield return 1;
		} else {
			SingletonMonoBehaviour<WorldMapManager>.instance.RemoveMenu (WorldMapManager.MenuType.Raffle);
			SetRaffShow (false);
			SingletonMonoBehaviour<WorldMapManager>.instance.RemoveMenu (WorldMapManager.MenuType.CumulativeLogin);
			yield return 0;
		}
	}

	void GetSpecialActInfoNoti (object noti)
	{
	}

	public void SetRaffShow (bool state)
	{
		// The building collider may not exist yet, so the change is deferred to a coroutine.
		SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine (SetRaffShowStuck (state));
	}

	IEnumerator SetRaffShowStuck (bool state)
	{
		// Polls once per frame and keeps waiting for as long as no WorldMapView exists.
		while (null == SingletonMonoBehaviour<SdoSceneManager>.instance.GetGameSceneComponet<WorldMapView> ()) {
			yield return null;
		}
		WorldMapView kWorldMapView = SingletonMonoBehaviour<SdoSceneManager>.instance.GetGameSceneComponet<WorldMapView>();
        if (kWorldMapView != null)
        {
            kWorldMapView.SetBulidBoxColider(WorldMapView.BuildingType.LuckyDraw, state);
        }
	}

	public int Compare_Member (ActivityAllInfo a, ActivityAllInfo b)
	{
		// State rank from GetSort first, then ascending ID.
		if (GetSort (a.ActInfo.State) != GetSort (b.ActInfo.State))
			return GetSort (a.ActInfo.State) - GetSort (b.ActInfo.State);
		else
			return a.ActInfo.ID - b.ActInfo.ID;
	}

	public int Compare_Member (ActivityInfo a, ActivityInfo b)
	{
		if (GetSort (a.State) != GetSort (b.State))
			return GetSort (a.State) - GetSort (b.State);
		else
			return a.ID - b.ID;
	}

	int Compare_MemberID (ActivityAllInfo a, ActivityAllInfo b)
	{
		// Orders by ID alone, ignoring state.
		return a.ActInfo.ID - b.ActInfo.ID;
	}

	int Compare_MemberID (ActivityInfo a, ActivityInfo b)
	{
		return a.ID - b.ID;
	}

	/// <summary>
	/// Ranks states for sorting; any state not listed gets 0 and sorts before EStateExpire.
	/// </summary>
	int GetSort (ActivityState state)
	{
		switch (state) {
		case ActivityState.EStateExpire: {
				return 1;
			}
		case ActivityState.EStateOpenRank: {
				return 2;
			}
		case ActivityState.EStateOpen: {
				return 3;
			}
		case ActivityState.EStateReady: {
				return 4;
			}
		case ActivityState.EStateGet: {
				return 5;
			}
		}
		return 0;
	}

	/// <summary>
	/// 获取活动信息
	/// </summary>
	/// <returns></returns>
	public System.Collections.IEnumerator GetActivityInfoReq ()
	{
		// May queue the GameGo hint and asks for wedding activity info before sending the activity
		// request.
		GameGoPanel ();
		Singleton<MarryActProxy>.instance.Req_GetWeddingActInfo ();
		SDO.ACSGetActivityInfoReq req = new SDO.ACSGetActivityInfoReq ();
		req.nRoleID = SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.publicInfo.RoleID;
		WaitForResp<ACSGetActivityInfoReq, ACSGetActivityInfoResp> net = new WaitForResp<SDO.ACSGetActivityInfoReq, SDO.ACSGetActivityInfoResp> (req, true);

		yield return SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine (net);

		if (!net.error.HasValue) {
			if (0 == net.resp.nErrorCode) {
				// All three caches are cleared only on error code 0; with any other code they keep
				// the previous contents.
				m_ActFrameInfo.Clear ();
				m_ActivityAllInfo.Clear ();

				m_ActInfo.Clear ();
				// Frames are stored first because each activity entry below looks up its frame by
				// key.
				foreach (var item in net.resp.arrFrameInfo) {
					ActivityAllInfokey key = new ActivityAllInfokey ();
					key.bigtype = (ActBigtype)item.BigType;
					key.type = item.Type;
					if (!m_ActFrameInfo.ContainsKey (key)) {
						m_ActFrameInfo.Add (key, item);
					}
				}
				foreach (var item in net.resp.arrActivityInfo) {
					ActivityAllInfo info = new ActivityAllInfo ();
					ActivityAllInfokey key = new ActivityAllInfokey ();
					key.bigtype = (ActBigtype)item.BigType;
					key.type = item.Type;

					// Stored before the config and frame checks, so m_ActInfo can hold IDs that
					// never reach m_ActivityAllInfo.
					Util.TryAddValue<int, SDO.ActivityInfo> (m_ActInfo, item.ID, item);

					info.act = Singleton<ActConfigTable>.instance.GetItem ((uint)item.ID);
					if (null == info.act) {
						continue;
					}
					info.ActInfo = item;
					// Entries whose key has no frame data are dropped from the grouped view.
					if (!m_ActFrameInfo.ContainsKey (key)) {
						continue;
					}
					info.Frameinfo = m_ActFrameInfo [key];
					if (m_ActivityAllInfo.ContainsKey (key)) {
						m_ActivityAllInfo [key].Add (info);
					} else {
						List<ActivityAllInfo> infos = new List<ActivityAllInfo> ();
						infos.Add (info);
						m_ActivityAllInfo.Add (key, infos);
					}
				}
				SingletonMonoBehaviour<WorldMapManager>.instance.AddMenu (WorldMapManager.MenuType.DailyActive);
				SingletonMonoBehaviour<WorldMapManager>.instance.RemoveMenu (WorldMapManager.MenuType.CumulativeOnline);
			} else {
				// With a nonzero code these menus are hidden, yet InitActInfo below still runs on
				// the old cached data.
				SingletonMonoBehaviour<WorldMapManager>.instance.RemoveMenu (WorldMapManager.MenuType.Recharge);
				SingletonMonoBehaviour<WorldMapManager>.instance.RemoveMenu (WorldMapManager.MenuType.FirstPay);
				SingletonMonoBehaviour<WorldMapManager>.instance.RemoveMenu (WorldMapManager.MenuType.DailyActive);
				SingletonMonoBehaviour<WorldMapManager>.instance.RemoveMenu (WorldMapManager.MenuType.RechargeActive);
				SingletonMonoBehaviour<WorldMapManager>.instance.RemoveMenu (WorldMapManager.MenuType.Activity);
				SingletonMonoBehaviour<WorldMapManager>.instance.RemoveMenu (WorldMapManager.MenuType.OnePay);
			}

			InitActInfo ();

			yield return 1;
		} else {
			// A transport error also hides Carnival and skips InitActInfo entirely.
			SingletonMonoBehaviour<WorldMapManager>.instance.RemoveMenu (WorldMapManager.MenuType.Recharge);
			SingletonMonoBehaviour<WorldMapManager>.instance.RemoveMenu (WorldMapManager.MenuType.FirstPay);
			SingletonMonoBehaviour<WorldMapManager>.instance.RemoveMenu (WorldMapManager.MenuType.DailyActive);
			SingletonMonoBehaviour<WorldMapManager>.instance.RemoveMenu (WorldMapManager.MenuType.RechargeActive);
			SingletonMonoBehaviour<WorldMapManager>.instance.RemoveMenu (WorldMapManager.MenuType.Activity);
			SingletonMonoBehaviour<WorldMapManager>.instance.RemoveMenu (WorldMapManager.MenuType.OnePay);
			SingletonMonoBehaviour<WorldMapManager>.instance.RemoveMenu (WorldMapManager.MenuType.Carnival);
			yield return 0;
		}
	}

	/// <summary>
	/// 活动信息变化
	/// </summary>
	/// <param name="Noti"></param>
	private void GetActivityInfoNoti (object Noti)
	{
		// The cast requires the notification payload to be ACSGetActivityInfoNoti; IDs unknown to
		// m_ActInfo are ignored.
		SDO.ACSGetActivityInfoNoti Noti_ = (SDO.ACSGetActivityInfoNoti)Noti;
		if (!m_ActInfo.ContainsKey (Noti_.activityInfo.ID))
			return;

		// m_ActInfo takes the new object, while the grouped entry keeps its own object and
		// receives only State, option_1–5 and Progress_1–3.
		m_ActInfo [Noti_.activityInfo.ID] = Noti_.activityInfo;

		ActivityAllInfokey key = new ActivityAllInfokey ();
		key.bigtype = (ActBigtype)Noti_.activityInfo.BigType;
		key.type = Noti_.activityInfo.Type;
		if (!m_ActivityAllInfo.ContainsKey (key)) {
			return;
		}
		foreach (var item in m_ActivityAllInfo[key]) {
			if (item.ActInfo.ID == Noti_.activityInfo.ID) {
				item.ActInfo.State = Noti_.activityInfo.State;
				item.ActInfo.option_1 = Noti_.activityInfo.option_1;
				item.ActInfo.option_2 = Noti_.activityInfo.option_2;
				item.ActInfo.option_3 = Noti_.activityInfo.option_3;
				item.ActInfo.option_4 = Noti_.activityInfo.option_4;
				item.ActInfo.option_5 = Noti_.activityInfo.option_5;
				item.ActInfo.Progress_1 = Noti_.activityInfo.Progress_1;
				item.ActInfo.Progress_2 = Noti_.activityInfo.Progress_2;
				item.ActInfo.Progress_3 = Noti_.activityInfo.Progress_3;
				break;
			}
		}

		// Pages of this proxy, ActRechangeProxy and ActOpenProxy are refreshed in that order,
		// followed by activeUpdate.
		if (m_RegisteredPages.ContainsKey (key)) {
			foreach (ActPageInfo item in m_RegisteredPages[key]) {
				if (item.UpdateInfo != null) {
					item.UpdateInfo (key);
				}
			}
		}
		if (Singleton<ActRechangeProxy>.instance.m_RegisteredPages.ContainsKey(key))
		{
			foreach (ActPageInfo item in Singleton<ActRechangeProxy>.instance.m_RegisteredPages[key])
			{
				if (item.UpdateInfo != null)
				{
					item.UpdateInfo(key);
				}
			}
		}
		if (Singleton<ActOpenProxy>.instance.m_RegisteredPages.ContainsKey(key))
		{
			foreach (ActPageInfo item in Singleton<ActOpenProxy>.instance.m_RegisteredPages[key])
			{
				if (item.UpdateInfo != null)
				{
					item.UpdateInfo(key);
				}
			}
		}
		if (null != activeUpdate) {
			activeUpdate (key);
		}
	}

	public List<ActivityInfo> GetItemList (ActBigtype bigtype, int type, bool state = true)
	{
		// Reads m_ActInfo, so it also returns activities that have no config row or frame data;
		// sorting follows the same state or ID rules as GetListActivityAllInfo.
		List<ActivityInfo> tempList = new List<ActivityInfo> ();
		foreach (var item in m_ActInfo) {
			if (item.Value.BigType == (int)bigtype && item.Value.Type == type) {
				tempList.Add (item.Value);
			}
		}
		if (state) {
			tempList.Sort (Compare_Member);
		} else {
			tempList.Sort (Compare_MemberID);
		}

		return tempList;

	}

	/// <summary>
	/// 领奖
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public System.Collections.IEnumerator GetPrizeInfoReq (int id)
	{
		SDO.ACSGetPrizeReq req = new SDO.ACSGetPrizeReq ();
		req.nID = id;
		WaitForResp<ACSGetPrizeReq, ACSGetPrizeResp> net = new WaitForResp<SDO.ACSGetPrizeReq, SDO.ACSGetPrizeResp> (req, true);
		yield return SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine (net);

		if (!net.error.HasValue) {

			// Two specific server codes: the first is handled like success, the second puts the
			// entry back to EStateOpen.
			UInt32 ErrorCode_Join = 2260729860;
			UInt32 isNotInTimeSeg = 2260729859;
			ActivityAllInfokey key = new ActivityAllInfokey ();
			// m_ActInfo[id] throws when the ID is unknown, so the ID must come from the cached
			// activity data.
			key.bigtype = (ActBigtype)m_ActInfo [id].BigType;
			key.type = m_ActInfo [id].Type;

			if (net.resp.nErrorCode == (int)ErrorCode_Join || net.resp.nErrorCode == 0) {
				m_ActInfo [id].State = ActivityState.EStateGet;
				if (m_ActivityAllInfo.ContainsKey (key)) {
					foreach (var item in m_ActivityAllInfo[key]) {
						if (item.ActInfo.ID == id) {
							item.ActInfo.State = ActivityState.EStateGet;
						}
					}
				}
			} else if (net.resp.nErrorCode == (int)isNotInTimeSeg) {
				m_ActInfo [id].State = ActivityState.EStateOpen;
				if (m_ActivityAllInfo.ContainsKey (key)) {
					foreach (var item in m_ActivityAllInfo[key]) {
						if (item.ActInfo.ID == id) {
							item.ActInfo.State = ActivityState.EStateOpen;
						}
					}
				}
			} else {
				m_ActInfo [id].State = ActivityState.EStateGet;
				if (m_ActivityAllInfo.ContainsKey (key)) {
					foreach (var item in m_ActivityAllInfo[key]) {
						if (item.ActInfo.ID == id) {
							item.ActInfo.State = ActivityState.EStateGet;
						}
					}
				}
			}

			// (EActivity, 3) has no tab, so pages registered under (EActivity, 4) are refreshed;
			// the (EActivity, 3) pages still get the general refresh below.
			if (key.bigtype == ActBigtype.EActivity && key.type == 3) {
				// 特殊处理， 副本活动不通知， 只打开主界面
				ActivityAllInfokey keycopy = new ActivityAllInfokey(ActBigtype.EActivity,4);
				if (m_RegisteredPages.ContainsKey(keycopy)) 
				{
					foreach (ActPageInfo item in m_RegisteredPages[keycopy])
					{
						if (item.UpdateInfo != null)
						{	
							item.UpdateInfo(keycopy);
						}
					}
				}
			}
			// Runs after the branches above and sets EStateGet on the first matching entry, except
			// in the EStateOpen branch.
			foreach (var item in m_ActivityAllInfo[key]) 
			{
				if (item.ActInfo.ID == id && net.resp.nErrorCode != (int)isNotInTimeSeg)
				{
					item.ActInfo.State = ActivityState.EStateGet;
					break;
				}
			}
			
			
			// The same page and listener notification order as in GetActivityInfoNoti.
			if (m_RegisteredPages.ContainsKey (key)) 
			{
				foreach (ActPageInfo item in m_RegisteredPages[key])
				{
					if (item.UpdateInfo != null)
					{	
						item.UpdateInfo (key);
					}
				}
			}
			if (Singleton<ActRechangeProxy>.instance.m_RegisteredPages.ContainsKey(key))
			{
				foreach (ActPageInfo item in Singleton<ActRechangeProxy>.instance.m_RegisteredPages[key])
				{
					if (item.UpdateInfo != null)
					{
						item.UpdateInfo(key);
					}
				}
			}
			if (Singleton<ActOpenProxy>.instance.m_RegisteredPages.ContainsKey(key))
			{
				foreach (ActPageInfo item in Singleton<ActOpenProxy>.instance.m_RegisteredPages[key])
				{
					if (item.UpdateInfo != null)
					{
						item.UpdateInfo(key);
					}
				}
			}
			if (null != activeUpdate) {
				activeUpdate(key);
			}

			// The reward popup appears only for code 0; the other success-like code changes state
			// without a popup.
			if (net.resp.nErrorCode == 0) {
				// Option_6 > 0 chooses UsePrizeList over PrizeList, and either list is filtered by
				// the role's gender.
				if (Singleton<ActConfigTable>.instance.GetItem((uint)id).Option_6 > 0) {
					SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine (Singleton<LuckyDrawMngProxy>.instance.ShowRewardView (GetPrizeCount (Singleton<ActConfigTable>.instance.GetItem ((uint)id).UsePrizeList)));
				} else {
					SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine (Singleton<LuckyDrawMngProxy>.instance.ShowRewardView (GetPrizeCount (Singleton<ActConfigTable>.instance.GetItem ((uint)id).PrizeList)));
				}
			}
		}
	}

	/// <summary>
	/// Keeps items wearable by the role: RoleGender 1 drops items of Gender 2, and any other value
	/// drops Gender 1; e.g. for RoleGender 1, items of Gender 0, 1 and 2 keep only the first two.
	/// </summary>
	public List<ItemBase> GetPrizeCount (List<ItemBase> PrizeList)
	{
		List<ItemBase> tempList = new List<ItemBase> ();
		foreach (var item in PrizeList) {
			// Item IDs with no data are skipped silently.
			ItemData ib = Singleton<ItemReader>.instance.GetItem ((uint)item.nItemID);
			if (null == ib) {
				continue;
			}
			// A chip is judged by the gender of the item GetChipToItem maps it to, not by its own
			// gender.
			if (ib.isChip) {
				if (SingletonMonoBehaviour<RoleManager>.instance.RoleGender == 1) {
					if (Singleton<ItemReader>.instance.GetItem (Singleton<ItemReader>.instance.GetChipToItem (ib.Id)).Gender != 2) {
						tempList.Add (item);
						continue;
					}
				} else {
					if (Singleton<ItemReader>.instance.GetItem (Singleton<ItemReader>.instance.GetChipToItem (ib.Id)).Gender != 1) {
						tempList.Add (item);
					}
				}
			} else {
				if (SingletonMonoBehaviour<RoleManager>.instance.RoleGender == 1) {
					
					if (ib.Gender != 2) {
						tempList.Add (item);
					}
				} else {
					if (ib.Gender != 1) {
						tempList.Add (item);
					}
				}
			}
		}
		return tempList;
	}

	/// <summary>
	/// The same gender rule as the ItemBase overload, applied to bare item IDs.
	/// </summary>
	public List<UInt32> GetPrizeCount (List<UInt32> PrizeList)
	{
		List<UInt32> tempList = new List<UInt32> ();
		foreach (var item in PrizeList) {
			ItemData ib = Singleton<ItemReader>.instance.GetItem ((uint)item);
			if (null == ib) {
				continue;
			}
			if (ib.isChip) {
				if (SingletonMonoBehaviour<RoleManager>.instance.RoleGender == 1) {
					if (Singleton<ItemReader>.instance.GetItem (Singleton<ItemReader>.instance.GetChipToItem (ib.Id)).Gender != 2) {
						tempList.Add (item);
						continue;
					}
				} else {
					if (Singleton<ItemReader>.instance.GetItem (Singleton<ItemReader>.instance.GetChipToItem (ib.Id)).Gender != 1) {
						tempList.Add (item);
					}
				}
			} else {
				if (SingletonMonoBehaviour<RoleManager>.instance.RoleGender == 1) {
					
					if (ib.Gender != 2) {
						tempList.Add (item);
					}
				} else {
					if (ib.Gender != 1) {
						tempList.Add (item);
					}
				}
			}
		}
		return tempList;
	}

	

	/// <summary>
	/// 购买玩家限定道具协议
	/// </summary>
	public System.Collections.IEnumerator ActActionReq (int id, bool isShowGift = true)
	{
		// On code 0, copies option_1, option_2 and State into the grouped entry; any other reply
		// leaves all caches unchanged.
		SDO.ACSActActionReq req = new SDO.ACSActActionReq ();
		req.nID = id;
		WaitForResp<ACSActActionReq, ACSActActionResp> net = new WaitForResp<SDO.ACSActActionReq, SDO.ACSActActionResp> (req, true);
		yield return SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine (net);

		if (!net.error.HasValue) {
			
			if (0 == net.resp.nErrorCode) {
				
				ActivityAllInfokey key = new ActivityAllInfokey ();
				// The ID must exist in m_ActInfo, and its key must have a group, because both are
				// indexed without a check.
				key.bigtype = (ActBigtype)m_ActInfo [id].BigType;
				key.type = m_ActInfo [id].Type;
				foreach (var item in m_ActivityAllInfo[key]) {
					if (item.ActInfo.ID == id) {
						item.ActInfo.option_1 = net.resp.activityInfo.option_1;
						item.ActInfo.option_2 = net.resp.activityInfo.option_2;
						item.ActInfo.State = net.resp.activityInfo.State;
						break;
					}
				}
				
				// Pages under the currently selected tab key are refreshed, each receiving the key
				// of the activity that was acted on.
				if (m_RegisteredPages.ContainsKey (m_iSelectBigType)) {
					foreach (ActPageInfo item in m_RegisteredPages[m_iSelectBigType]) {
						if (item.UpdateInfo != null) {	
							item.UpdateInfo (key);
						}
					}
				}
				if (Singleton<ActRechangeProxy>.instance.m_RegisteredPages.ContainsKey(key))
				{
					foreach (ActPageInfo item in Singleton<ActRechangeProxy>.instance.m_RegisteredPages[key])
					{
						if (item.UpdateInfo != null)
						{
							item.UpdateInfo(key);
						}
					}
				}
				if (Singleton<ActOpenProxy>.instance.m_RegisteredPages.ContainsKey(key))
				{
					foreach (ActPageInfo item in Singleton<ActOpenProxy>.instance.m_RegisteredPages[key])
					{
						if (item.UpdateInfo != null)
						{
							item.UpdateInfo(key);
						}
					}
				}
				if (null != activeUpdate) {
					activeUpdate (key);
				}
				// isShowGift false skips the reward popup and changes nothing else.
				if (isShowGift) {
					if (Singleton<ActConfigTable>.instance.GetItem((uint)id).Option_6 > 0) {
						SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine (Singleton<LuckyDrawMngProxy>.instance.ShowRewardView (GetPrizeCount (Singleton<ActConfigTable>.instance.GetItem((uint)id).UsePrizeList)));
					} else {
						SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine (Singleton<LuckyDrawMngProxy>.instance.ShowRewardView (GetPrizeCount (Singleton<ActConfigTable>.instance.GetItem((uint)id).PrizeList)));
					}
				}

			}
		}
	}


	#endregion

	/// <summary>
	/// index is sent as createRoleDays and, for the total-login and time-instance types, is also
	/// used as the array slot to mark claimed.
	/// </summary>
	public System.Collections.IEnumerator SpecialActionReq (SDO.SpecialActType type, int nUseRaffleCard = 0, int index = 0)
	{

		SDO.ACSSpecialActionReq req = new SDO.ACSSpecialActionReq ();
		req.nRoleID = SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.publicInfo.RoleID;
		req.nActType = type;
		req.nUseRaffleCard = nUseRaffleCard;
		req.createRoleDays = index;
		WaitForResp<ACSSpecialActionReq, ACSSpecialActionResp> net = new WaitForResp<SDO.ACSSpecialActionReq, SDO.ACSSpecialActionResp> (req, true);
		yield return SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine (net);

		if (!net.error.HasValue) {
			
			if (0 == net.resp.nErrorCode) {
				ActivityAllInfokey key = new ActivityAllInfokey ();
				key.bigtype = (ActBigtype)net.resp.stSpecialActInfo.BigType;
				key.type = net.resp.stSpecialActInfo.Type;

				// Only types already cached by GetSpecialActInfoReq are patched; other types still
				// trigger page refreshes.
				if (m_SpecialInfo.ContainsKey (net.resp.stSpecialActInfo.actType)) {
					switch (net.resp.stSpecialActInfo.actType) {
					case SpecialActType.EACT_DAILYSPECIALMONSTER:
					case SpecialActType.EACT_DAILYSPECIALBOSS:
					case SpecialActType.EACT_DAILYSPECIALLEGANCY:
					case SpecialActType.EACT_DAILYSPECIALSWORD:
						// A reply whose nextCDTime is 0 keeps the cached cooldown.
						if (net.resp.stSpecialActInfo.nextCDTime != 0) {
							m_SpecialInfo [net.resp.stSpecialActInfo.actType].nextCDTime = net.resp.stSpecialActInfo.nextCDTime;
						}
						m_SpecialInfo [net.resp.stSpecialActInfo.actType].freeTimes = net.resp.stSpecialActInfo.freeTimes;
						m_SpecialInfo [net.resp.stSpecialActInfo.actType].itemsToGet.Clear ();
						foreach (var item in net.resp.stSpecialActInfo.itemsToGet) {
							m_SpecialInfo [net.resp.stSpecialActInfo.actType].itemsToGet.Add (item);
						}
						break;
					case SpecialActType.EACT_LUCKYRAFFLE:
					case SpecialActType.EACT_LUCKYRAFFLE2:
						m_SpecialInfo [net.resp.stSpecialActInfo.actType].itemsToGet.Clear ();
						SingletonMonoBehaviour<LuckyDrawGiftProxy>.instance.GoodRaffleNum = net.resp.stSpecialActInfo.TotalGet;
						foreach (var item in net.resp.stSpecialActInfo.itemsToGet) {
							m_SpecialInfo [net.resp.stSpecialActInfo.actType].itemsToGet.Add (item);
						}
						break;
					case SpecialActType.EACT_TOTALLOGIN:
						// index must be inside arrtotalLogin, or the indexer throws before any
						// popup is shown.
						m_SpecialInfo [net.resp.stSpecialActInfo.actType].arrtotalLogin [index].State = ActivityState.EStateGet;
						SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine (Singleton<LuckyDrawMngProxy>.instance.ShowRewardView (m_SpecialInfo [net.resp.stSpecialActInfo.actType].arrtotalLogin [index].arrItem, 1));
						break;
					case SpecialActType.EACT_TIMEINSTANCE:
						m_SpecialInfo [net.resp.stSpecialActInfo.actType].timeSegment [index].nIfGot = 1;
						break;
					case SpecialActType.EACT_TIGERMACHINE:
						// These types replace the whole cached record with the reply's.
						m_SpecialInfo [net.resp.stSpecialActInfo.actType] = net.resp.stSpecialActInfo;
						break;
					case SpecialActType.EACT_PUNCHCARDMACHINE:
						m_SpecialInfo [net.resp.stSpecialActInfo.actType] = net.resp.stSpecialActInfo;
						break;
					default:
						m_SpecialInfo [net.resp.stSpecialActInfo.actType] = net.resp.stSpecialActInfo;
						break;
					}
				}
				
				if (m_RegisteredPages.ContainsKey (key)) {
					foreach (ActPageInfo item in m_RegisteredPages[key]) {
						if (item.UpdateInfo != null) {	
							item.UpdateInfo (key);
						}
					}
				}
				if (Singleton<ActRechangeProxy>.instance.m_RegisteredPages.ContainsKey(key))
				{
					foreach (ActPageInfo item in Singleton<ActRechangeProxy>.instance.m_RegisteredPages[key])
					{
						if (item.UpdateInfo != null)
						{
							item.UpdateInfo(key);
						}
					}
				}
				if (Singleton<ActOpenProxy>.instance.m_RegisteredPages.ContainsKey(key))
				{
					foreach (ActPageInfo item in Singleton<ActOpenProxy>.instance.m_RegisteredPages[key])
					{
						if (item.UpdateInfo != null)
						{
							item.UpdateInfo(key);
						}
					}
				}
				if (null != activeUpdate) {
					activeUpdate (key);
				}
				if (null != activeUpdateRaff) {
					activeUpdateRaff (type);
				}
			} else {
				// A failed action closes an open lucky-draw panel and clears any active guide.
				LuckyDrawGift panelGift = SingletonBehaviour<UIManager>.instance.GetPanelComp <LuckyDrawGift> (UIPath.LuckyDrawGift_prefabName, false);
				if (panelGift != null) {
					SingletonBehaviour<UIManager>.instance.DestroyPanel (UIPath.LuckyDrawGift_prefabName);
				}

				if (GuideType.TypeNull != Singleton<GuideProxy>.instance.curType) {
					Singleton<GuideProxy>.instance.curType = GuideType.TypeNull;
				}

			}
		} else {
			LuckyDrawGift panelGift = SingletonBehaviour<UIManager>.instance.GetPanelComp <LuckyDrawGift> (UIPath.LuckyDrawGift_prefabName, false);
			if (panelGift != null) {
				SingletonBehaviour<UIManager>.instance.DestroyPanel (UIPath.LuckyDrawGift_prefabName);
			}

			if (GuideType.TypeNull != Singleton<GuideProxy>.instance.curType) {
				Singleton<GuideProxy>.instance.curType = GuideType.TypeNull;
			}

		}

	}


	/// <summary>
	/// 获取在线有奖领取详情
	/// </summary>
	/// <returns></returns>
	public System.Collections.IEnumerator GetPointOnlineActReq ()
	{
		// On code 0, replaces OnLinePointTime with the reply's time points; every other outcome
		// keeps the previous list.
		SDO.ACSGetPointOnlineActReq req = new SDO.ACSGetPointOnlineActReq ();
		WaitForResp<ACSGetPointOnlineActReq, ACSGetPointOnlineActResp> net = new WaitForResp<SDO.ACSGetPointOnlineActReq, SDO.ACSGetPointOnlineActResp> (req);

		yield return SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine (net);

		if (!net.error.HasValue) {

			if (0 == net.resp.nErrorCode) {
				
				OnLinePointTime.Clear ();
				foreach (var item in net.resp.arrTimePoint) {
					OnLinePointTime.Add (item);
				}
			}
		}
	}

	/// <summary>
	/// Time points from the last successful GetPointOnlineActReq.
	/// </summary>
	public  List<int> OnLinePointTime = new List<int> ();
	#region UPdateUI

	public void UpdateAssetToUI ()
	{
		SingletonMonoBehaviour<RoleManager>.instance.UpdateAssetToUI ();
	}
	#endregion
	#region event solved
	private void ExitActivityPanel ()
	{
		// Each page loaded through AddActPanel is unloaded, and its cache entry is removed under
		// the same "assets/customassets/" prefix.
		foreach (var item in pathList) {
			if (Singleton<ResourceManager>.instance.IsLoaded (item)) {
				Singleton<ResourceManager>.instance.DestroyAsset (item);
			}
            Singleton<ResourceManager>.instance.RemoveCache("assets/customassets/" + item);
		}
		SingletonMonoBehaviour<TextureLoader>.instance.ClearAssetCaches ();
		SingletonBehaviour<UIManager>.instance.DestroyPanel (UIPath.ActivityPanel);
		// Runs after the panel is destroyed, so the tabs and menus are rebuilt while
		// ActivitySelected finds no panel and returns.
		ResetActivity ();
	}

	private void DestroyActivityPanel ()
	{
		// int.MaxValue as type means no tab matches the selection when tabs are drawn.
		m_iSelectBigType = new ActivityAllInfokey (ActBigtype.None, int.MaxValue);

	}

	#endregion

	#region 新建活动界面
	// 活动page事件集合
	Dictionary<ActivityAllInfokey, List<ActPageInfo>> m_RegisteredPages = new Dictionary<ActivityAllInfokey, List<ActPageInfo>> ();
	/// <summary>
	/// Appends without checking for duplicates, so the same info registered twice receives every
	/// callback twice.
	/// </summary>
	public void RegisterPage (ActPageInfo info)
	{
		ActivityAllInfokey event_key = info.eType;
		if (!m_RegisteredPages.ContainsKey (event_key)) {
			m_RegisteredPages [event_key] = new List<ActPageInfo> ();
		}
		m_RegisteredPages [event_key].Add (info);
	}


	public void ShowActPanel (ActivityAllInfokey key)
	{
		//  通过Key 获得活动信息 判断是否该进去 活动界面 。   活动界面根据key 获得那一页
		List<ActivityAllInfo> ActA = GetListActivityAllInfo (key);
		// Routes by the first entry's TypePage: 1 goes to ActOpenProxy, 2 to ActRechangeProxy,
		// anything else to this panel; with no data, this panel opens on its first tab.
		if ((null != ActA) && (ActA.Count > 0)) {
			if (1 == ActA [0].act.TypePage) {
				Singleton<ActOpenProxy>.instance.ShowActivityPanel (key);
			} else if (2 == ActA [0].act.TypePage) {
				Singleton<ActRechangeProxy>.instance.ShowActivityPanel (key);
			} else {
				Singleton<ActProxy>.instance.ShowActivityPanel (key);
			}
		} else {
			Singleton<ActProxy>.instance.ShowActivityPanel (new ActivityAllInfokey (ActBigtype.None, 0));
		}
	}
	#endregion
	void GameGoPanel ()
	{
		// The string-table value is saved under the same local key, so the check fires only once
		// per new value.
		string _temp = Util.GetString ("GameGoPanel");
		if (_temp != Singleton<StringTableReader>.instance.GetItem ("GameGoPanel")) {
			Util.SetString ("GameGoPanel", Singleton<StringTableReader>.instance.GetItem ("GameGoPanel"));
			// The value is saved even at level 10 or below, so such a player never gets the hint
			// for that value.
			if (SingletonMonoBehaviour<RoleManager>.instance.RoleLevel > 10) {
				GameGoHint hint = new GameGoHint ();
				hint.m_eHintType = NoticType.ShowGameGoPanel;
				Singleton<HintProxy>.instance.Register (hint, false);
			}

		}
	}

	void GetSpecialActInfoResp (object resp_)
	{
	}


	/// <summary>
	/// 按照性别统计
	/// </summary>
	/// <param name="m_vo"></param>
	/// <returns></returns>
	public static List<SDO.ItemBase> GetPrizeCount (ActVo m_vo)
	{
		// PrizeList always goes through the gender filter, and TimePrizeList is added only inside
		// the extra time window.
		List<SDO.ItemBase> PrizeList = m_vo.PrizeList;
		List<SDO.ItemBase> TimePrizeList = m_vo.TimePrizeList;
		
		List<ItemBase> tempList = new List<ItemBase> ();
		foreach (var item in PrizeList) {
			ItemData ib = Singleton<ItemReader>.instance.GetItem ((uint)item.nItemID);
			if (null == ib)
				continue;
			if (ib.isChip) {
				if (SingletonMonoBehaviour<RoleManager>.instance.RoleGender == 1) {
					if (Singleton<ItemReader>.instance.GetItem (Singleton<ItemReader>.instance.GetChipToItem (ib.Id)).Gender != 2) {
						tempList.Add (item);
						continue;
					}
				} else {
					if (Singleton<ItemReader>.instance.GetItem (Singleton<ItemReader>.instance.GetChipToItem (ib.Id)).Gender != 1) {
						tempList.Add (item);
					}
				}
			} else {
				if (SingletonMonoBehaviour<RoleManager>.instance.RoleGender == 1) {
					if (ib.Gender != 2) {
						tempList.Add (item);
					}
				} else {
					if (ib.Gender != 1) {
						tempList.Add (item);
					}
				}
			}
		}
		// Both bounds are exclusive; e.g. with start 100 and end 200, server time 100 adds nothing
		// and 150 adds the timed prizes.
		if (m_vo.ExtraStartTime < Singleton<TimeManager>.instance.GetServerSeconds() && m_vo.ExtraEndTime > Singleton<TimeManager>.instance.GetServerSeconds()) {

			foreach (var item in TimePrizeList) {
				ItemData ib = Singleton<ItemReader>.instance.GetItem ((uint)item.nItemID);
				if (null == ib)
					continue;
				if (ib.isChip) {
					if (SingletonMonoBehaviour<RoleManager>.instance.RoleGender == 1) {
						if (Singleton<ItemReader>.instance.GetItem (Singleton<ItemReader>.instance.GetChipToItem (ib.Id)).Gender != 2) {
							tempList.Add (item);
							continue;
						}
					} else {
						if (Singleton<ItemReader>.instance.GetItem (Singleton<ItemReader>.instance.GetChipToItem (ib.Id)).Gender != 1) {
							tempList.Add (item);
						}
					}
				} else {
					if (SingletonMonoBehaviour<RoleManager>.instance.RoleGender == 1) {
						if (ib.Gender != 2) {
							tempList.Add (item);
						}
					} else {
						if (ib.Gender != 1) {
							tempList.Add (item);
						}
					}
				}
			}
		}
		
		return tempList;
	}


	public System.Collections.IEnumerator GetACSExChangeReq (int index, int id, WishStarActOpt opt)
	{

		// Sends the wish-star request and waits for the reply; no reply, success or failure,
		// changes any cached state.
		SDO.ACSWishStarReq req = new SDO.ACSWishStarReq ();
		req.id = id;
		req.index = index;
		req.opt = opt;
		WaitForResp<ACSWishStarReq, ACSWishStarResp> net = new WaitForResp<SDO.ACSWishStarReq, SDO.ACSWishStarResp> (req);
		yield return SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine (net);

		if (!net.error.HasValue) {
			if (0 == net.resp.nErrorCode) {
			} 
		}
	}
}
