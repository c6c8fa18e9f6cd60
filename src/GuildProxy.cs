/*
 * Keeps the client-side state of the local player's guild (guild info, the player's own member
 * record, the member table, applications, events, posts and a donation basket) and connects the
 * guild UI panels to relation-server messages. The constructor subscribes handlers to static UI
 * actions and, when a NetworkManager exists, to server message ids. Responses and notifications
 * overwrite the cached collections and then call DoRefreshPage or a narrower DoRefresh method,
 * which pushes row counts to the open GuildPanel. The panel's list widgets then call back the
 * Show...Item methods with a row index, which is resolved against m_SortedMembers, m_Applys,
 * m_Events, m_Posts or m_Powers. Opening the guild normally runs PendingShowGuildPanel,
 * Req_GetRoleGuildInfo, Resp_GetRoleGuildInfo, the async panel load and finally
 * Req_GetGuildMembers.
 */
using UnityEngine;
using System;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Collections.Generic;
using sdolib;

public class GuildProxy : Singleton<GuildProxy>
{
	#region    Modle

	/// <summary>
	/// Set from the async load in PendingShowGuildPanel and cleared by ExitGuildPanel and
	/// ResetGuildInfo; most refresh and row methods return early while it is null.
	/// </summary>
	public GuildPanel guildPanel;
	/// <summary>
	/// The local player's own member record, taken from Resp_GetRoleGuildInfo and replaced by
	/// member-update notifications for the same role; power checks, donation limits and rank-based
	/// menus all read it.
	/// </summary>
	public SDO.GuildMemberInfo m_MemberInfo;
    /// <summary>
    /// Donation mode switch: PendingShowDonatePanel copies its IsTask argument here, and a value
    /// above 0 makes the number handlers cap the item count at this value instead of checking the
    /// daily wealth limit.
    /// </summary>
    public int taskNum=0;
	/// <summary>
	/// Invoked at the end of ResetGuildInfo without a null check, so something must subscribe
	/// before a leave or kick notification arrives.
	/// </summary>
	public System.Action m_ResetGuild;
	// 成员列表, 信息列表
	private Dictionary<long, SDO.GuildMemberInfo> m_Members = new Dictionary<long, SDO.GuildMemberInfo>();
	// 排序成员列表
	private List<long> m_SortedMembers = new List<long>();
    // 成员标签
    
    private MemberPage m_CurMemberPage = MemberPage.Listing;
    //运营页标签
    private ManagePage m_CurManagePage = ManagePage.PostSetting;
   // 服务器返回的徽章信息列表
    public List<SDO.GuildMedal> GuildMedalList = new List<SDO.GuildMedal>();
    // 申请列表
    private List<SDO.RoleGeneralInfo> m_Applys = new List<SDO.RoleGeneralInfo>();
	// 申请人申请时间
	private Dictionary<long, int> m_ApplyTimes = new Dictionary<long, int>();
	// 已同意申请
	private List<long> m_Agreeds = new List<long>();
	// 已拒绝申请
	private List<long> m_DisAgreeds = new List<long>();
	// 事件列表
	private List<SDO.GuildEvent> m_Events = new List<SDO.GuildEvent>();
	// 职位列表
	private List<SDO.PostInfo> m_Posts = new List<SDO.PostInfo>();
	// 选中的职位
	private int m_iSelectPost = -1;
	// 权限列表
	private List<uint> m_Powers = new List<uint>();
	// 当前选择标签
	public GuildTab m_CurTab = GuildTab.None;
	// 玩家在线颜色
	private Color OnlineColor = new Color(131.0f/255f, 100f/255f, 49f/255f, 1f);
	// 玩家离线颜色
	private Color OfflineColor = new Color(116f / 255f, 105f / 255f, 87f / 255f, 1f);
	// 玩家自己颜色
	private Color MyColor = new Color(1f, 1f, 1f, 1f);
    // 选中玩家
    private long m_SelectMemberId = long.MaxValue;
    // 捐献物品列表
    private List<DonateInfo> m_GuildDonateItems = new List<DonateInfo>();
	// 当前捐献UI选中索引
	private int m_iCurDonateIndex = -1;
	/// <summary>
	/// Declaration last sent (or the one shown when the edit panel opened); Resp_SetDeclaration
	/// copies this value into m_MyGuildInfo because the response does not carry the text.
	/// </summary>
	private string m_ReqDeclaration;
	/// <summary>
	/// Null while the player's guild is unknown or after leaving, a kick, a disband notice or a
	/// master transfer; many methods treat null as "no guild" and return early.
	/// </summary>
	private SDO.GuildInfo m_MyGuildInfo = null;
	public SDO.GuildInfo myGuildInfo
	{
		get { return m_MyGuildInfo; }
	}
	/// <summary>
	/// Exposes the live dictionary, so callers see later replacements made by the response and
	/// notification handlers.
	/// </summary>
	public Dictionary<long, SDO.GuildMemberInfo> members { get { return m_Members; } }
	#endregion

	#region   Public Interface
    
	/// <summary>
	/// Drops the guild and member records and closes the guild panels, but leaves posts, events,
	/// applications and the sorted id list in place; ResetGuildInfo is the fuller reset.
	/// </summary>
	public void Clear()
	{
		m_MyGuildInfo = null;
		m_MemberInfo = null;
		m_Members.Clear();
		ExitGuildPanel();
	}
	// 获取军团信息
	public IEnumerator GetRoleGuildInfo(long id, RefData<SDO.GuildInfo> refdata)
	{
		// Coroutine that asks for any role's guild info and writes it into refdata only when the
		// request finished without a transport error; it does not check nErrorCode and does not
		// touch this proxy's cached state.
		SDO.RLSGetRoleGuildInfoReq req = new SDO.RLSGetRoleGuildInfoReq();
		req.roleid = id;
		var net = new WaitForResp<SDO.RLSGetRoleGuildInfoReq, SDO.RLSGetRoleGuildInfoResp>(req, true);
		yield return CoroutineProvider.instance.StartCoroutine(net);
		if (!net.error.HasValue)
		{
			refdata.data = net.resp.guildInfo;
		}
	}
    
	/// <summary>
	/// Comparison for m_SortedMembers using the current m_eCompareMemberType and m_Ascending. Ids
	/// missing from m_Members sort after present ones.
	/// </summary>
	private int Compare_Member(long a, long b)
	{
		if (!m_Members.ContainsKey(a) && m_Members.ContainsKey(b))
		{
			return 1;
		}
		else if (m_Members.ContainsKey(a) && !m_Members.ContainsKey(b))
		{
			return -1;
		}
		else if (!m_Members.ContainsKey(a) && !m_Members.ContainsKey(b))
		{
			return -1;
		}
		// The flag reads differently per column: for Name and Level, m_Ascending true puts smaller
		// values first, while for the other columns and the default it puts larger values first.
		// Example for Profession: postIndex a=1, b=3, m_Ascending true, a<b returns 1, so b (3)
		// comes before a.
		switch (m_eCompareMemberType)
		{
            case MemberSortType.Name:
			// Ordinal meaning of string.CompareTo here follows the current culture, so name order
			// can differ between locales.
			if (m_Ascending)
			{
                return m_Members[a].genInfo.stRolePublicInfo.szRoleName.CompareTo(m_Members[b].genInfo.stRolePublicInfo.szRoleName);
			}
			else
			{
                return m_Members[b].genInfo.stRolePublicInfo.szRoleName.CompareTo(m_Members[a].genInfo.stRolePublicInfo.szRoleName);
			}
            // Example: levels 10 and 20 with m_Ascending true give 1 for a=20, so the level-10
            // member is listed first.
            case MemberSortType.Level:
			if (m_Members[a].genInfo.stRolePublicInfo.nLevel > m_Members[b].genInfo.stRolePublicInfo.nLevel)
			{
				return m_Ascending ? 1 : -1;
			}
			else if (m_Members[a].genInfo.stRolePublicInfo.nLevel < m_Members[b].genInfo.stRolePublicInfo.nLevel)
			{
				return m_Ascending ? -1 : 1;
			}
			else
			{
				return 0;
			}
            case MemberSortType.Profession:
			if (m_Members[a].postIndex > m_Members[b].postIndex)
			{
				return m_Ascending ? -1 : 1;
			}
			else if (m_Members[a].postIndex < m_Members[b].postIndex)
			{
				return m_Ascending ? 1 : -1;
			}
			else
			{
				return 0;
			}
            // weekWealth, currWealth and totalWealth are compared the same way; equal values
            // return 0 and keep no defined relative order, since List.Sort is not stable.
            case MemberSortType.Week:
            if (m_Members[a].weekWealth > m_Members[b].weekWealth)
			{
				return m_Ascending ? -1 : 1;
			}
            else if (m_Members[a].weekWealth < m_Members[b].weekWealth)
			{
				return m_Ascending ? 1 : -1;
			}
			else
			{
				return 0;
			}
            case MemberSortType.Now:
            if (m_Members[a].currWealth > m_Members[b].currWealth)
			{
				return m_Ascending ? -1 : 1;
			}
            else if (m_Members[a].currWealth < m_Members[b].currWealth)
			{
				return m_Ascending ? 1 : -1;
			}
			else
			{
				return 0;
			}
            case MemberSortType.History:
            if (m_Members[a].totalWealth > m_Members[b].totalWealth)
			{
				return m_Ascending ? -1 : 1;
			}
            else if (m_Members[a].totalWealth < m_Members[b].totalWealth)
			{
				return m_Ascending ? 1 : -1;
			}
			else
			{
				return 0;
			}
            case MemberSortType.Time:
            if (m_Members[a].joinTime > m_Members[b].joinTime)
			{
				return m_Ascending ? -1 : 1;
			}
            else if (m_Members[a].joinTime < m_Members[b].joinTime)
			{
				return m_Ascending ? 1 : -1;
			}
			else
			{
				return 0;
			}
            // A larger nOfflineTime is placed first when m_Ascending is true, so the member whose
            // offline time value is highest leads the list.
            case MemberSortType.OffLine:
			if (m_Members[a].genInfo.nOfflineTime > m_Members[b].genInfo.nOfflineTime)
			{
				return m_Ascending ? -1 : 1;
			}
			else if (m_Members[a].genInfo.nOfflineTime < m_Members[b].genInfo.nOfflineTime)
			{
				return m_Ascending ? 1 : -1;
			}
			else
			{
				return 0;
			}
            default:
			if (m_Members[a].genInfo.stRolePublicInfo.nLevel > m_Members[b].genInfo.stRolePublicInfo.nLevel)
			{
				return m_Ascending ? -1 : 1;
			}
			else if (m_Members[a].genInfo.stRolePublicInfo.nLevel < m_Members[b].genInfo.stRolePublicInfo.nLevel)
			{
				return m_Ascending ? 1 : -1;
			}
			else
			{
				return 0;
			}
		}
	}

	/// <summary>
	/// Resolves a post type to its display name through m_Posts, falling back to the "Member"
	/// string when no post matches or the post list has not arrived yet; the loop does not break,
	/// so if two entries share an index the last one wins.
	/// </summary>
	public string GetGuildPosName(SDO.GuildPostType iPost)
	{
		string strPost = Singleton<StringTableReader>.instance.GetItem("Member");
		foreach (SDO.PostInfo iter in m_Posts)
		{
            if (iter.postIndex == iPost)
			{
				strPost = iter.postName;
			}
		}
		return strPost;
	}

	#endregion

	#region  Tab Event

	// 排序类型
	private MemberSortType m_eCompareMemberType = MemberSortType.Profession;
	// 排序类型顺序
	private bool m_Ascending = true;
    public string ttl = string.Empty;
	#endregion
	#region   Impler Fun

	/// <summary>
	/// Subscribing in the constructor means handlers are attached once per GuildProxy instance; a
	/// second instance would add a second set of handlers to the static UI events.
	/// </summary>
	public GuildProxy(){
		RegisterEvent();
		}

	/// <summary>
	/// Wires every UI callback and server message handled here. UI actions are static events, so
	/// they fire regardless of which panel instance raised them.
	/// </summary>
	private void RegisterEvent()
	{
		GuildPanel.Action_Exit += ExitGuildPanel;
		GuildPanel.Action_Tab += SelectGuildTab;
		
		EditGuildName.Action_Conform += SetGuildNameReq;
	
		GuildMemberPage.Action_MemberTab += SelectMemberTab;
		GuildManagePage.Action_Edit += ShowSelectMedial;
		GuildManagePage.Action_EditName += ShowEditGuildName;
		GuildManagePage.Action_EditContent += PendingShowEditDeclaration;
		
		GuildInfoPage.Action_ShowMemberItem += ShowInfoMemberItem;
		GuildInfoPage.Action_SortTitle += InfoMemberSortTitle;
		GuildInfoPage.Action_EditDecl += PendingShowEditDeclaration;
		GuildInfoPage.Action_GuildBrief += PendingShowGuildInfoBrief;
        GuildInfoPage.Action_TraineeDetail += GuildTraineeDetail;
		
		GuildFacilityPage.Action_moneyDetail += GuildMoneyDetail;
        GuildFacilityPage.Action_In += ShowFciIn;
		GuildFacilityPage.Action_Up += ShowFciUp;
		GuildFacilityPage.Action_Speed += ShowFciSpeed;
		
		GuildBriefPanel.Action_Exit += ExitGuildBriefPanel;
		GuildDeclarationPanel.Action_Exit += ExitDeclarationPanel;
		GuildDeclarationPanel.Action_Conform += DeclarationConfrom;
		GuildDeclarationPanel.Action_InputDeclarationChanged += DeclarationChanged;
		
		GuildMemberList.Action_Leave += LeaveGuild;
        GuildMemberList.Action_Disband += DisbandGuild;
        GuildMemberList.Action_Lobby += GuildLobby;
        GuildMemberList.Action_PanelDesc += GuildPanelDesc;
        GuildMemberList.Action_GroupMsg += GuildGroupMessage;
		GuildMemberList.Action_ShowMemberItem += ShowListMemberItem;
		GuildMemberList.Action_SelectMember += SelectedMember;
		GuildMemberList.Action_SortTitle += ListMemberSortTitle;
		GuildPostList.Action_ShowPostItem += ShowPostItem;
		GuildPostList.Action_SelectPost += SelectPost;
		GuildPostList.Action_ShowPowerItem += ShowPowerItem;
		GuildPostList.Action_SelectPower += SelectPower;
        GuildPostList.Action_ChangeName += ShowCustomjobPanel;
		GuildApplyList.Action_PassApply += PassApply;
		GuildApplyList.Action_Refresh += ApplyRefresh;
		GuildApplyList.Action_RejectAll += ApplyRejectAll;
        GuildApplyList.Action_GuildSet += ShowGuildSetPanel;
		GuildApplyList.Action_ShowApplyItem += ShowApplyItem;
		GuildApplyList.Action_SelectApply += SelectedApply;
		GuildEventList.Action_ShowEventItem += ShowEventItem;
		GuildEventList.Action_EventBottom += EventBottom;
		GuildEventList.Action_EventTop += EventTop;
		MemberMenu.Action_Interactive += SelectMemberInteractive;
		MemberMenu.Action_Exit += ExitMemberMenu;
		MemberMenu.Action_Conferring += SetPostMemberReq;
		GuildFacilityPage.Action_Donate += PendingShowDonatePanel;
		GuildFacilityPage.Action_Buystone += GuildBuyPanelShow;
		GuildFacilityPage.Action_Buystone2 += GuildBuyPanelShow2;
		DonatePanel.Action_Exit += ExitDonatePanel;
		DonatePanel.Action_Conform += ConformDonateItem;
		DonatePanel.Action_NumberChanged += DonateItemNumberChanged;
		DonatePanel.Action_BegingInput += DonateBeginInput;
		DonatePanel.Action_ShowDonateItem += ShowDonateItem;
		Customjob.Action_Conform+=SetPostNameReq;
        Massmessage.Action_Conform += Req_RESSendGroupMsg;
    
        GuildSet.Action_Exit+=Req_RLSSetGuildJoinType;
		
		// Server handlers are registered only if NetworkManager already exists when the singleton
		// is first built; otherwise none of the Resp_ and Noti_ methods here are hooked up by this
		// call.
		if (NetworkManager.instance != null)
		{
                NetworkManager.instance.Register((UInt16)SDO.MSGID_RELATIONSERVER.MSGID_RLS_GETGUILDMEMBERINFOLIST_RESP, Resp_GetGuildMembers);
                // The member-updated message id is passed to Register here and again further down
                // with RLSGuildMemberUpdatedNoti; Noti_GuildMemberUpdated handles joins, leaves
                // and the player's own record, the other only replaces existing entries.
                NetworkManager.instance.Register((UInt16)SDO.MSGID_RELATIONSERVER.MSGID_RLS_GUILDMEMBERUPDATED_NOTI, Noti_GuildMemberUpdated);
                NetworkManager.instance.Register((UInt16)SDO.MSGID_RELATIONSERVER.MSGID_RLS_GUILDINFOUPDATED_NOTI, Noti_GuildInfoUpdated);
                NetworkManager.instance.Register((UInt16)SDO.MSGID_RELATIONSERVER.MSGID_RLS_SETDECLARATION_RESP, Resp_SetDeclaration);
                NetworkManager.instance.Register((UInt16)SDO.MSGID_RELATIONSERVER.MSGID_RLS_EXITGUILD_RESP, Resp_ExitGuild);
                NetworkManager.instance.Register((UInt16)SDO.MSGID_RELATIONSERVER.MSGID_RLS_DONATE_RESP, Resp_Donate);
                NetworkManager.instance.Register((UInt16)SDO.MSGID_RELATIONSERVER.MSGID_RLS_GETGUILDEVENT_RESP, Resp_GetGuildEvent);
                NetworkManager.instance.Register((UInt16)SDO.MSGID_RELATIONSERVER.MSGID_RLS_GETAPPLYLIST_RESP, Resp_GetApplyList);
                NetworkManager.instance.Register((UInt16)SDO.MSGID_RELATIONSERVER.MSGID_RLS_HANDLEJOIN_RESP, Resp_HandleJoin);
                NetworkManager.instance.Register((UInt16)SDO.MSGID_RELATIONSERVER.MSGID_RLS_GUILDAPPLY_NOTI, Noti_GuildApply);
                NetworkManager.instance.Register((UInt16)SDO.MSGID_RELATIONSERVER.MSGID_RLS_BEKICKEDOUT_NOTI, Noti_KickedOut);
                NetworkManager.instance.Register((UInt16)SDO.MSGID_RELATIONSERVER.MSGID_RLS_GETPOSTLIST_RESP, Resp_GetPostList);
                NetworkManager.instance.Register((UInt16)SDO.MSGID_RELATIONSERVER.MSGID_RLS_SETPOSTPOWER_RESP, Resp_SetPostPower);
                NetworkManager.instance.Register((UInt16)SDO.MSGID_RELATIONSERVER.MSGID_RLS_SETPOSTNAME_NOTI, Resp_SetPostName);
                NetworkManager.instance.Register((UInt16)SDO.MSGID_RELATIONSERVER.MSGID_RLS_SETGUILDJOINTYPE_RESP, Req_RLSSetGuildJoinTypeResp);
                NetworkManager.instance.Register((UInt16)SDO.MSGID_RELATIONSERVER.MSGID_RLS_SETGUILDMEDAL_RESP, SetGuildMedalResp);
                NetworkManager.instance.Register((UInt16)SDO.MSGID_RELATIONSERVER.MSGID_RLS_GETGUILDMEDALLIST_RESP, GetGuildMedalListResp);
                NetworkManager.instance.Register((UInt16)SDO.MSGID_RELATIONSERVER.MSGID_RLS_SETGUILDNAME_NOTI, Noti_SetGuildName);
                NetworkManager.instance.Register((UInt16)SDO.MSGID_RELATIONSERVER.MSGID_RLS_GUILDITEMUPDATE_NOTI, GuildItemUpdateNoti);
                NetworkManager.instance.Register((UInt16)SDO.MSGID_RELATIONSERVER.MSGID_RLS_GUILDMEMBERUPDATED_NOTI, RLSGuildMemberUpdatedNoti);
                NetworkManager.instance.Register((UInt16)SDO.MSGID_RELATIONSERVER.MSGID_RLS_JOINGUILD_NOTI, RLS_joinGuildNoti);
                NetworkManager.instance.Register((UInt16)SDO.MSGID_RELATIONSERVER.MSGID_RLS_DISBANDGUILD_NOTI, RLSDisbandGuildNoti);
		}
	}

	/// <summary>
	/// Standalone helper: attaches the given panel and, when Const.standAlone is set, fills 100
	/// empty member records with ids 0 to 99 so the member list has rows to draw.
	/// </summary>
	public void Test(GuildPanel panel)
	{
		guildPanel = panel;
		if (Const.standAlone)
		{
			for (long i = 0; i < 100; i++ )
			{
				SDO.GuildMemberInfo member = new SDO.GuildMemberInfo();
				member.roleID = i;
				m_Members[i] = member;
				m_SortedMembers.Add(i);
			}
			guildPanel.memberList.ResetMembers(m_Members.Count);
		}
	}
	public GuildTab GetCurTab()
	{
		return m_CurTab;
	}

	// 重置
	private void ResetGuildInfo()
	{
		// Returns every tab, page and selection to its initial value and empties all guild
		// collections; called after leaving the guild and after being kicked out.
		m_CurTab = GuildTab.None;
		m_CurMemberPage = MemberPage.Listing;
		m_CurManagePage = ManagePage.PostSetting;
        m_SelectMemberId = long.MaxValue;
        m_MyGuildInfo = null;
        Singleton<NoticProxy>.instance.NoticUnLockChange("guild", 20200008, false);
		m_SortedMembers.Clear();
		m_Members.Clear();
		m_Events.Clear();
		m_Applys.Clear();
		m_ApplyTimes.Clear();
		m_Agreeds.Clear();
		m_DisAgreeds.Clear();
		m_SortedMembers.Clear();
		// Dropping the panel reference makes later refreshes no-ops until PendingShowGuildPanel
		// loads the panel again.
		guildPanel = null;
        m_ResetGuild();
	}
	
	// 捐献UI事件
	private void ExitDonatePanel(){
		SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.DonatePanel);
	}
	/// <summary>
	/// Turns the basket into ItemBase entries, skipping items with a count of 0 or less, and closes
	/// the donate panel. With an empty basket no request is sent; otherwise task donations use
	/// EDonateType_Task and others the default normal type.
	/// </summary>
	private void ConformDonateItem(bool task)
	{
		List<SDO.ItemBase> items = new List<SDO.ItemBase>();
		foreach(DonateInfo i in m_GuildDonateItems)
		{
			if (i.donateCount <= 0)
			{
				continue;
			}
			SDO.ItemBase itemBase = new SDO.ItemBase();
			itemBase.nItemID = (int)i.itemid;
			itemBase.nQuantity = (uint)i.donateCount;
			items.Add(itemBase);
		}
		if (items.Count == 0)
		{
			ExitDonatePanel();
			return;
		}
		ExitDonatePanel();
        if (task) { Req_Donate(items, SDO.GuildDoanteType.EDonateType_Task); }
        else { Req_Donate(items); }
	}

	/// <summary>
	/// Bounds-checked access to the basket; returns null for any index outside 0..Count-1, which
	/// callers treat as "ignore".
	/// </summary>
	private DonateInfo GetDonateInfo(int index)
	{
		if (index < 0 || index >= m_GuildDonateItems.Count)
		{
			return null;
		}
		return m_GuildDonateItems[index];
	}

	/// <summary>
	/// Sums the guild wealth of the basket as table Wealth times chosen count; null entries and
	/// items without a GuildItemWealthTable row add nothing. Example: two of an item worth 5 and
	/// three of one worth 10 give 10 + 30 = 40.
	/// </summary>
	private int GetAllItemsWealth(List<DonateInfo> DonateItems)
	{
		if (DonateItems == null)
		{
			return 0;
		}
		int iWealth = 0;
		foreach(DonateInfo i in DonateItems)
		{
			if (i == null)
			{
				continue;
			}
			GuildItemWealthVo item = Singleton<GuildItemWealthTable>.instance.GetItem(i.itemid);
			if (item == null)
			{
				continue;
			}
			// The product is computed in int after casting Wealth, so very large counts or values
			// can wrap.
			iWealth += (int)item.Wealth * i.donateCount;
		}

		return iWealth;
	}
	/// <summary>
	/// Despite the variable name this returns the total number of items chosen, not their wealth;
	/// task mode compares it against taskNum.
	/// </summary>
	private int GetDonateCount(List<DonateInfo> DonateItems)
	{
		if (DonateItems == null)
		{
			return 0;
		}
		int iWealth = 0;
		foreach(DonateInfo i in DonateItems)
		{
			iWealth += i.donateCount;
		}

		return iWealth;
	}
	/// <summary>
	/// Applies a step of iCount (positive or negative) to one basket entry and redraws it. Returns
	/// false when the index is invalid, the member record is missing or a normal-mode increase is
	/// refused.
	/// </summary>
	private bool DonateItemNumberChanged(int index, int iCount)
	{
		DonateInfo di = GetDonateInfo(index);
		if (di == null)
		{
			return false;
		}
		if (m_MemberInfo == null)
		{
			return false;
		}
        int iWealth = 0;
        // Task mode: increases are allowed while the chosen total is below taskNum; the check uses
        // the total before the step, so with taskNum 5 and 4 already chosen a step of +3 is
        // accepted, limited only by the item's held count.
        if (taskNum > 0)
        {
            iWealth = GetDonateCount(m_GuildDonateItems);
            if (iWealth < taskNum || iCount < 0)
            {
                di.donateCount = Mathf.Clamp(di.donateCount + iCount, 0, di.totalCount);
                iWealth = GetDonateCount(m_GuildDonateItems);
            }

            else
            {
                // In task mode the refusal only shows a message; the method still falls through,
                // redraws and returns true.
                string dz = string.Format(Singleton<StringTableReader>.instance.GetItem("guildproxy_1"), taskNum);
                Singleton<MessageBoxManager>.instance.ShowMessage(dz);
            }
        }
        else
        {
            int iPoint = GetAllItemsWealth(m_GuildDonateItems);
            // Normal mode: increases are allowed while basket wealth plus today's donated wealth
            // is below the daily limit. Example: limit 100, today 60, basket 30 gives 90 < 100, so
            // one more step is accepted even if it lifts the total past 100; only the next
            // increase is then refused.
            if (iPoint + (int)m_MemberInfo.todayWealth < GetTodayMaxDayLimit() || iCount < 0)
            {
                // Mathf.Clamp keeps the count between 0 and the quantity held, so a decrease below
                // zero stops at 0.
                di.donateCount = Mathf.Clamp(di.donateCount + iCount, 0, di.totalCount);
                iWealth = GetAllItemsWealth(m_GuildDonateItems);
            }
            else
            {
                string dz = string.Format(Singleton<StringTableReader>.instance.GetItem("guildproxy_2"), GetTodayMaxDayLimit());
                Singleton<MessageBoxManager>.instance.ShowMessage(dz);
                return false;
            }
        }
		// SetCur receives the item count in task mode and the basket wealth in normal mode.
		DonatePanel panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<DonatePanel>(UIPath.DonatePanel);
		if (panel != null)
		{
            panel.SetCur(iWealth);
		}
		ShowDonateItem(index, -1);
		return true;
	}
	/// <summary>
	/// Remembers which basket row is being edited so DonateNumberChanged, called back by the number
	/// board, knows which entry to change.
	/// </summary>
	private void DonateBeginInput(int index, Vector3 pos)
	{
		if (index < 0 || index >= m_GuildDonateItems.Count)
		{
			return;
		}
		m_iCurDonateIndex = index;
		Singleton<NumberBoardProxy>.instance.BeginNumber(3, string.Empty, pos, new Vector3(30.0f, 30.0f, 0.0f), DonateNumberChanged, null);
	}
	//获取每日限制捐献
	public int GetTodayMaxDayLimit()
	{
		// Returns the daily donation cap: the level table's DayLimit, multiplied by the VIP config
		// value when that value is above 0. Example: DayLimit 200 and a VIP value of 2 give 400; a
		// VIP value of 0 gives 200. No guild or no level row gives 0.
		if (Singleton<GuildProxy>.instance.myGuildInfo == null)
		{
			return 0;
		}
		int _viplevel = VIPReader.GetVipValue(SDO.VIPConfigType.Guild_LimitLevel, SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.publicInfo.VipLevel);
		// 限制捐献获取
		GuildLevelVo data = Singleton<GuildlevelTable>.instance.GetItem(Singleton<GuildProxy>.instance.myGuildInfo.guildLevel);
		if (data != null)
		{
			if (_viplevel > 0)
			{
				return (int)data.DayLimit * _viplevel;
			}
			else
			{
				return (int)data.DayLimit;
			}
		}
		return 0;
	}

	/// <summary>
	/// Handles a typed count from the number board for the row stored in m_iCurDonateIndex; text
	/// that does not parse as an int becomes 0.
	/// </summary>
	private void DonateNumberChanged(string value)
	{
		DonatePanel panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<DonatePanel>(UIPath.DonatePanel);
		if (panel == null)
		{
			return;
		}
		int iCur = 0;
		int iValue = 0;
		int.TryParse(value, out iValue);
		DonateInfo di = GetDonateInfo(m_iCurDonateIndex);
		if (di == null)
		{
			return;
		}
        if (taskNum > 0)
        {
            iCur = GetDonateCount(m_GuildDonateItems);
            if (iCur < taskNum || iValue < 0)
            {
                // Task mode caps the new count so the basket total cannot pass taskNum. Example:
                // taskNum 5, total 3 of which this row holds 1, held 10: upper bound is min(10, 5
                // - 3 + 1) = 3, so typing 7 stores 3.
                di.donateCount = Mathf.Clamp(iValue,0,Mathf.Min(di.totalCount, taskNum - iCur + di.donateCount));
            }
            else
            {
                string dz = string.Format(Singleton<StringTableReader>.instance.GetItem("guildproxy_1"), taskNum);
                Singleton<MessageBoxManager>.instance.ShowMessage(dz);
            }

        }
        else
        {
            iCur = GetAllItemsWealth(m_GuildDonateItems);
            // Normal mode accepts the value while the basket is under the daily limit or when the
            // new value lowers the row; a raise that then lands above the limit is kept but a
            // warning is shown.
            if (iCur + (int)Singleton<GuildProxy>.instance.m_MemberInfo.todayWealth < GetTodayMaxDayLimit() || iValue < di.donateCount)
            {
                di.donateCount = Mathf.Clamp(iValue, 0, di.totalCount);
                iCur = GetAllItemsWealth(m_GuildDonateItems);
                if (iCur + (int)Singleton<GuildProxy>.instance.m_MemberInfo.todayWealth > GetTodayMaxDayLimit())
                {
                    string dz = string.Format(Singleton<StringTableReader>.instance.GetItem("guildproxy_2"), GetTodayMaxDayLimit());
                    Singleton<MessageBoxManager>.instance.ShowMessage(dz);
                }
            }
            else
            {
                string dz = string.Format(Singleton<StringTableReader>.instance.GetItem("guildproxy_2"), GetTodayMaxDayLimit());
                Singleton<MessageBoxManager>.instance.ShowMessage(dz);
            }
        }
		panel.SetCur(iCur);
		ShowDonateItem(m_iCurDonateIndex, -1);
		// Writes the clamped count back to the number board so the field shows the value actually
		// stored, not what was typed.
		Singleton<NumberBoardProxy>.instance.SetNumber(di.donateCount.ToString());
	}
	/// <summary>
	/// Redraws one donate row with the item's name, icon, held count and chosen count; deIndex is
	/// not used.
	/// </summary>
	private void ShowDonateItem(int index, int deIndex)
	{
		DonatePanel panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<DonatePanel>(UIPath.DonatePanel);
		if (panel == null)
		{
			return;
		}
		DonateInfo di = GetDonateInfo(index);
		if (di == null)
		{
			return;
		}
		ItemData data = Singleton<ItemReader>.instance.GetItem(di.itemid);
		if (data == null)
		{
			return;
		}
		string icon = StoreProxy.GetItemIconPath(data);
		string strName = StoreProxy.GetItemName(data);
		panel.SetDonateItem(index, strName, icon, di.totalCount.ToString(), di.donateCount.ToString());
	}
    /// <summary>
    /// Opens the guild purchase panel preset for item 1351, the same item id that
    /// DoRefreshInfoContent and GuildItemUpdateNoti read from the guild's item list.
    /// </summary>
    public void GuildBuyPanelShow()
    {
        SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.GuildBuyPanel,
        delegate(GameObject go)
        {
			GuildBuyPanel buy = SingletonBehaviour<UIManager>.instance.GetPanelComp<GuildBuyPanel>(UIPath.GuildBuyPanel);
			int itemid = (int)1351;
			string strdef = Singleton<StringTableReader>.instance.GetItem("quickstoneBuy1");
			string strall = Singleton<StringTableReader>.instance.GetItem("quickstoneBuy2");
			string strdid = Singleton<StringTableReader>.instance.GetItem("quickstoneBuy3");
			int vip = SingletonMonoBehaviour<RoleManager>.instance.RoleVipLevel;
			SDO.VIPConfigType viptype = SDO.VIPConfigType.Guild_BuyQuickStone;
			buy.SetInfo(itemid, strdef, strall, vip, viptype ,strdid);
        });
    }
	/// <summary>
	/// Same as GuildBuyPanelShow but for item 5310 and its own string keys; both use the
	/// Guild_BuyQuickStone VIP config type.
	/// </summary>
	public void GuildBuyPanelShow2()
	{
		SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.GuildBuyPanel,
		delegate(GameObject go)
		{
			GuildBuyPanel buy = SingletonBehaviour<UIManager>.instance.GetPanelComp<GuildBuyPanel>(UIPath.GuildBuyPanel);
			int itemid = (int)5310;
			string strdef = Singleton<StringTableReader>.instance.GetItem("quickstone2Buy1");
			string strall = Singleton<StringTableReader>.instance.GetItem("quickstone2Buy2");
			string strdid = Singleton<StringTableReader>.instance.GetItem("quickstone2Buy3");
			int vip = SingletonMonoBehaviour<RoleManager>.instance.RoleVipLevel;
			SDO.VIPConfigType viptype = SDO.VIPConfigType.Guild_BuyQuickStone;
			buy.SetInfo(itemid, strdef, strall, vip, viptype, strdid);
		});
	}
    /// <summary>
    /// Opens the donate panel and rebuilds the basket inside the async load callback, so the list
    /// is empty until the panel exists. Does nothing without a member record.
    /// </summary>
    public void PendingShowDonatePanel(int IsTask=-1,int Rarity = 0,int type=1,string desc="")
	{
		if (m_MemberInfo == null)
		{
			return;
		}
        // Stored before the panel loads so the number handlers see the mode. IsTask 0 still builds
        // the rarity-filtered list below, but because the handlers test taskNum > 0 they then
        // apply the daily wealth limit instead of a count cap.
        taskNum = IsTask;
		SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.DonatePanel,
			delegate(GameObject go)
			{
                
				DonatePanel panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<DonatePanel>(UIPath.DonatePanel);
				m_GuildDonateItems.Clear();
				int iCount = 0;
                // Task mode lists held items of one kind whose rarity equals Rarity: type 1 uses
                // suits and their ClothMateReader level, type 2 uses chips and the attribute
                // rarity of their mapped item; any other type leaves the basket empty.
                if (IsTask >= 0)
                {
                    if (type == 1)
                    {
                        List<SDO.ItemUnit> items_ = Singleton<ItemProxy>.instance.GetItems_ByType(SDO.ItemType.EIT_SUIT);
                        foreach (SDO.ItemUnit item_ in items_)
                        {
                            int ptIt = Singleton<ItemProxy>.instance.GetItemCountByItemID(item_.nItemID);
                            if (ptIt <= 0)
                            {
                                continue;
                            }
                            ClothMateReader.TInfo pIt1 = Singleton<ClothMateReader>.instance.GetItem((uint)item_.nItemID);
                            if (pIt1 == null)
                            {
                                continue;
                            }
                            else
                            {
                                if (pIt1.Level == Rarity) { iCount++; m_GuildDonateItems.Add(new DonateInfo((uint)item_.nItemID, ptIt, (int)0)); }
                            }
                        }
                    }
                    else if (type == 2) {
                        List<SDO.ItemUnit> items = Singleton<ItemProxy>.instance.GetItems_ByType(SDO.ItemType.EIT_CHIP);
                        foreach (SDO.ItemUnit item in items)
                        {
                            int pt = Singleton<ItemProxy>.instance.GetItemCountByItemID(item.nItemID);
                            if (pt <= 0)
                            {
                                continue;
                            }
                            uint iconid = Singleton<ItemReader>.instance.GetChipToItem((uint)item.nItemID);
                            ItemAttributeReader.TInfo pIt = Singleton<ItemAttributeReader>.instance.GetItem(new ItemAttributeReader.TKey((int)iconid));
                            // Chips whose mapped item has no attribute row or a rarity of 0 are
                            // never offered.
                            if (pIt == null || pIt.rarity == (int)0)
                            {
                                continue;
                            }
                            else
                            {
                                if (pIt.rarity == Rarity) { iCount++; m_GuildDonateItems.Add(new DonateInfo((uint)item.nItemID, pt, (int)0)); }
                            }
                        }
                    }
                }
                else 
                {
                    // Normal mode offers every item in GuildItemWealthTable that the player holds
                    // at least one of; every basket entry starts with a chosen count of 0.
                    foreach (GuildItemWealthVo item in Singleton<GuildItemWealthTable>.instance.datas)
                    {
                        int pt = Singleton<ItemProxy>.instance.GetItemCountByItemID((int)item.ItemID);
                        if (pt <= 0)
                        {
                            continue;
                        }
                        iCount++;
                        m_GuildDonateItems.Add(new DonateInfo(item.ItemID, pt, (int)0));
                    }

                }
                // The bar always shows today's donated wealth against the daily limit, even in
                // task mode.
                panel.SetBar((int)m_MemberInfo.todayWealth, GetTodayMaxDayLimit());
                panel.RefreshDonates(iCount, IsTask, desc);
			}
		);
	}

	// 工会简介
	private void ExitGuildBriefPanel()
	{
		SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.GuildBriefPanel);
	}

	/// <summary>
	/// Finds the master's record in m_Members, so it returns null until the member list has arrived
	/// even when the guild info is known.
	/// </summary>
	private SDO.GuildMemberInfo GetMyGuildMasterInfo()
	{
		if (m_MyGuildInfo == null)
		{
			return null;
		}
		if (m_Members.ContainsKey(m_MyGuildInfo.masterID))
		{
			return m_Members[m_MyGuildInfo.masterID];
		}
		return null;
	}
	/// <summary>
	/// Returns the master's role id from the member record, or 0 when the master is not in
	/// m_Members; callers pass this long to the UI.
	/// </summary>
	private long GetMyGuildMasterName()
	{
		long name = 0;
		SDO.GuildMemberInfo master = GetMyGuildMasterInfo();
		if (master != null)
		{
            name = master.genInfo.stRolePublicInfo.nRoleID;
		}
		return name;
	}

	/// <summary>
	/// Opens the brief panel and fills it once loaded; if the guild was cleared in the meantime the
	/// panel is closed again instead.
	/// </summary>
	private void PendingShowGuildInfoBrief()
	{
		SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.GuildBriefPanel, delegate(GameObject go)
			{
				if (m_MyGuildInfo == null)
				{
					ExitGuildBriefPanel();
					return;
				}
				GuildBriefPanel panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<GuildBriefPanel>(UIPath.GuildBriefPanel);
				panel.SetInfo(m_MyGuildInfo.guildName, GetMyGuildMasterName(), m_MyGuildInfo.masterID.ToString(), m_MyGuildInfo.lastGuildName);
			});
	}

	// 军团简介
	private void GuildTraineeDetail()
	{
        Singleton<SystemProxy>.instance.ShowCommonRule("guild_info_desc");
	}
	// 军团资金描述
	private void GuildMoneyDetail()
	{
        Singleton<SystemProxy>.instance.ShowCommonRule("guild_facility_desc");
	}
	/// <summary>
	/// Empty; nothing in this class subscribes it.
	/// </summary>
	private void ExitGuildTraineeDescPanel()
	{
	}

	// 军团宣言

	private void ExitDeclarationPanel()
	{
		SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.GuildDeclarationPanel);
	}
	/// <summary>
	/// Sends only when the text differs from m_ReqDeclaration, which PendingShowEditDeclaration
	/// seeded with the current declaration; submitting it unchanged just closes the panel.
	/// </summary>
	private void DeclarationConfrom(string strDecl)
	{
		if (m_ReqDeclaration == strDecl)
		{
			ExitDeclarationPanel();
			return;
		}
		// Stored before sending because Resp_SetDeclaration applies this field, not anything from
		// the response.
		m_ReqDeclaration = strDecl;
        Req_SetDeclaration(m_ReqDeclaration);
	}
	/// <summary>
	/// Shows the current length against a fixed 50 in the counter label; the value itself is not
	/// limited here.
	/// </summary>
	private void DeclarationChanged(int strDecl)
	{
		GuildDeclarationPanel panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<GuildDeclarationPanel>(UIPath.GuildDeclarationPanel);
		panel.SetDeclTag(strDecl.ToString() + "/50");
	}

	/// <summary>
	/// Checks whether the local player's post has the given power bit. Only applies when
	/// m_MemberInfo belongs to the local role; it finds the post with the same postIndex and tests
	/// postPower &amp; type. Example: postPower 6 and a power bit of 4 give 4, so true.
	/// </summary>
	public bool IsHavePower(SDO.GuildPowerType type, bool tip=true)
	{
		if (m_MemberInfo == null)
		{
			return false;
		}
		// isEdit is a shared field reset on every call, so its value afterwards reflects only the
		// latest check.
		isEdit = false;
		if(SingletonMonoBehaviour<RoleManager>.instance.IsMe(m_MemberInfo.roleID))
		{
			foreach(SDO.PostInfo i in m_Posts)
			{
				if (i.postIndex == m_MemberInfo.postIndex)
				{
					isEdit = (i.postPower & (uint)type) != 0;
				}
			}
		}
		// With tip false the check is silent, which SelectedMember relies on while building menu
		// entries.
		if (!isEdit&&tip)
		{
			Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("guildproxy_3"));
		}
		return isEdit;
	}

	/// <summary>
	/// Result of the most recent IsHavePower call.
	/// </summary>
	private bool isEdit = false;
	/// <summary>
	/// Requires a known guild and the EGP_EditNotice power; the panel fills its text in the async
	/// callback, but m_ReqDeclaration is set right away so DeclarationConfrom can compare against
	/// it.
	/// </summary>
	private void PendingShowEditDeclaration()
	{
		if (m_MyGuildInfo == null)
		{
			return;
		}
		if (!IsHavePower(SDO.GuildPowerType.EGP_EditNotice))
		{
			return;
		}
		SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.GuildDeclarationPanel, delegate(GameObject go)
			{
				if (m_MyGuildInfo == null)
				{
					ExitDeclarationPanel();
					return;
				}
				GuildDeclarationPanel panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<GuildDeclarationPanel>(UIPath.GuildDeclarationPanel);
				panel.SetDeclText(m_MyGuildInfo.declaration);
			});
		m_ReqDeclaration = m_MyGuildInfo.declaration;
	}

	
	/// <summary>
	/// Clicking the active column flips direction; clicking another column switches to it and keeps
	/// the current direction. The list is resorted in place, so indices given to ShowListMemberItem
	/// change.
	/// </summary>
	private void ListMemberSortTitle(MemberSortType eSortType)
	{
		if (eSortType == m_eCompareMemberType)
		{
			m_Ascending = !m_Ascending;
		}
		else
		{
			m_eCompareMemberType = eSortType;
		}
		m_SortedMembers.Sort(Compare_Member);
		if (guildPanel != null)
		{
			guildPanel.memberList.SetSortTagSnap(eSortType, m_Ascending);
			guildPanel.memberList.ResetMembers(m_Members.Count);
		}
	}

	/// <summary>
	/// Runs the action chosen in the member menu against m_SelectMemberId, which SelectedMember set
	/// when the menu opened, then closes the menu in every case.
	/// </summary>
	private void SelectMemberInteractive(MemberInteractiveType eType_, Vector3 pos)
	{
		switch (eType_)
		{
            case MemberInteractiveType.Chat:
			SingletonMonoBehaviour<FriendManager>.instance.OpenPrivateChat(m_SelectMemberId);
			break;
            case MemberInteractiveType.AddFriend:
			SingletonMonoBehaviour<FriendManager>.instance.AddFriend(m_SelectMemberId, SDO.SourceChannel.FRIEND_SOURCE_GUILD);
			break;
            case MemberInteractiveType.InviteTeam:
			SingletonMonoBehaviour<WaitingRoomManager>.instance.InviteRole(m_SelectMemberId);
			break;
            case MemberInteractiveType.ViewInfo:
			SingletonMonoBehaviour<RoleManager>.instance.ShowPlayerInfo(m_SelectMemberId);
			break;
            // Promotion and Demotion have no action here.
            case MemberInteractiveType.Promotion:
                break;
    
			case MemberInteractiveType.Demotion:
				break;
            case MemberInteractiveType.Conferring:
                ConferringMember(pos, m_SelectMemberId);
			break;
            case MemberInteractiveType.Dismissal:
                // Dismissal is done by assigning the member the plain Member post.
                SetPostMemberReq(m_SelectMemberId, (int)SDO.GuildPostType.EGPT_Member);
			break;
            case MemberInteractiveType.Expel:
			Req_ExitGuild(m_SelectMemberId, SDO.ExitType.ET_GUILDLORDKICKOUT);
			break;
            // The confirm callback reads m_SelectMemberId when OK is pressed, so a selection
            // changed in between would transfer to the newer target.
            case MemberInteractiveType.TransferMaster:
            string msg = Singleton<StringTableReader>.instance.GetItem("guildproxy33");
            Singleton<MessageBoxManager>.instance.ShowMessageBox(string.Empty, msg, UIPath.MessageBox,
            delegate(MessageBoxManager.Result result)
            {
                if (result == MessageBoxManager.Result.OK)
                {
                    CoroutineProvider.instance.StartCoroutine(Req_TransferMaster(m_SelectMemberId));
                }
            },
            MessageBoxManager.Style.CancleAndOK);
            
			break;
			default:
			break;
		}
		// 退出菜单
        ExitMemberMenu();
    
	}

    /// <summary>
    /// Opens the conferring menu listing the posts the local member may assign (see
    /// GetMemBerInfoPostList) for member id.
    /// </summary>
    private void ConferringMember(Vector3 pos, long id)
    {
        MemberMenu panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<MemberMenu>(UIPath.MemberConferring, true);
        if (panel == null)
        {
            return;
        }
        Dictionary<int, string> dict=GetMemBerInfoPostList();
       
        panel.AdjustTargetPosition(dict, pos, new Vector3(0f, 0f, 0f),id);

    }
 


	/// <summary>
	/// Pushes guild header, online count, membership, management and facility figures to the panel.
	/// Needs the panel and guild info, and also reads m_MemberInfo without a check, so the member
	/// record must be set.
	/// </summary>
	private void DoRefreshInfoContent()
	{
		if (guildPanel == null || m_MyGuildInfo == null)
		{
			return;
		}
		long iMaster = GetMyGuildMasterName();
		int iOnlineCount = 0;
		foreach(KeyValuePair<long, SDO.GuildMemberInfo> i in m_Members)
		{
			if (i.Value.genInfo.onlineState == SDO.OnlineState.USER_ONLINE)
			{
				iOnlineCount += 1;
			}
		}
		string strOnline = iOnlineCount.ToString();
        guildPanel.infoPage.SetOnlineCount(strOnline);
		// Formatted as "members/capacity", for example 18 members in a guild with memContain 30
		// give "18/30"; the same string is passed for two parameters.
		string mem = m_Members.Count.ToString() + "/" + m_MyGuildInfo.memContain.ToString();
        guildPanel.infoPage.SetInfoContent(m_MyGuildInfo.guildName, m_MyGuildInfo.guildLevel.ToString(), m_MyGuildInfo.guildID.ToString(),
			iMaster, mem, mem, m_MyGuildInfo.declaration);
		
		// 更新军团管理
		guildPanel.managepage.UpdateInfo();
        // 军团设施
        int MaxFund = 0;
        // Without a level row the facility bar maximum stays 0.
        GuildLevelVo data = Singleton<GuildlevelTable>.instance.GetItem(myGuildInfo.guildLevel);
        if(data!=null){ MaxFund =(int)data.Wealth; }
        guildPanel.facilitypage.SetBar((int)myGuildInfo.currWealth, MaxFund);
        // Only the first 1351 entry in the guild item list is shown, and nothing is shown for it
        // if the guild holds none.
        foreach (SDO.ItemBase t in myGuildInfo.guildItemList) {
            if (t.nItemID == 1351) {
                guildPanel.facilitypage.SetGuildXinNUm((uint)t.nQuantity, myGuildInfo.money, m_MemberInfo.currWealth);
                break;
            }
        }
        guildPanel.facilitypage.SetGuild(myGuildInfo.money, m_MemberInfo.currWealth);
	}
    /*
    * --------------军团田事件更新---------------------
    */
    void GuildItemUpdateNoti(object _Noti) 
    {
        // Applies an item-count change for item 1351 from the server. Needs the facility page;
        // myGuildInfo and m_MemberInfo are read further down without a check.
        if (guildPanel == null || guildPanel.facilitypage == null )
        {
            return;
        }
        // Gold holds the stored quantity before the update and curqj the quantity carried by the
        // notification (the last 1351 entry if several).
        UInt32 Gold = 0;
        if (myGuildInfo != null)
        {
            foreach (SDO.ItemBase i in myGuildInfo.guildItemList)
            {
                if (i.nItemID == 1351)
                {
                    Gold = (uint)i.nQuantity;
                }
            }
        }
        uint curqj = 0;
        SDO.RLSGuildItemUpdateNoti Noti = (SDO.RLSGuildItemUpdateNoti)_Noti;
        foreach (SDO.ItemBase one in Noti.arrItem)
        {
            if (one.nItemID == 1351) { curqj = (uint)one.nQuantity;  }
        }
        if (myGuildInfo != null)
        {
            foreach (SDO.ItemBase i in myGuildInfo.guildItemList)
            {
                if (i.nItemID == 1351)
                {
                    // The notification value is added to the stored count rather than replacing
                    // it. Example: stored 10, notification 3, so the guild now holds 13 and 10 + 3
                    // is displayed.
                    i.nQuantity = i.nQuantity + curqj;
                }
            }
        }
        guildPanel.facilitypage.SetGuildXinNUm(Gold + curqj, myGuildInfo.money, m_MemberInfo.currWealth);
        guildPanel.facilitypage.SetGuild(myGuildInfo.money, m_MemberInfo.currWealth);
       
    }
	// 标签切换
	private void SelectGuildTab(GuildTab tab)
	{
		// Re-pushing the cached post list before refreshing keeps the post widget's row count in
		// step with m_Posts after a tab switch.
		m_CurTab = tab;
		UpdatePostList(m_Posts);
		DoRefreshPage();
	}

	/// <summary>
	/// Central redraw: sets the title from the string table using the tab enum's name, then
	/// refreshes only the page under the current tab and sub-page. Facility and None need nothing
	/// here.
	/// </summary>
	private void DoRefreshPage()
	{
        if (guildPanel != null)
        {
            guildPanel.SetTTL(Singleton<StringTableReader>.instance.GetItem(m_CurTab.ToString()));
        }
		switch (m_CurTab)
		{
			case GuildTab.Info:
                DoRefreshInfoContent();
				DoRefreshInfoList();
				break;
			// The facility page is drawn by DoRefreshInfoContent, not here.
			case GuildTab.Facility:
				break;
			case GuildTab.Manage:
				switch (m_CurManagePage)
				{
				case ManagePage.PostSetting:
					DoRefreshPostSetting();
					break;
				case ManagePage.InfoSetting:
					DoRefreshInfoSetting();
					break;
				}
				break;
			case GuildTab.Member:
				switch (m_CurMemberPage)
				{
				case MemberPage.Listing:
						DoRefreshMemberList();
					break;
					case MemberPage.Apply:
						DoRefreshApplyList();
						break;
					case MemberPage.Event:
						DoRefreshEventList();
						break;
				}
				break;
		}
	}

	/// <summary>
	/// Fetches posts only when none are cached; afterwards the list is refreshed by post responses
	/// and notifications.
	/// </summary>
	private void DoRefreshPostSetting()
	{
        if (m_CurTab != GuildTab.Manage)
        {
            return;
        }
        if (m_MyGuildInfo == null)
        {
			return;
        }
		if (m_Posts.Count == 0)
		{
			Req_GetPostList(SingletonMonoBehaviour<RoleManager>.instance.RoleId, (uint)m_MyGuildInfo.guildID);
		}
    }

	/// <summary>
	/// Replaces m_Posts with the given list object itself, so the caller and this proxy share it;
	/// null is ignored.
	/// </summary>
	public void UpdatePostList(List<SDO.PostInfo> posts)
	{
		if (posts == null)
		{
			return;
		}
		m_Posts = posts;
		// 更新
		if (guildPanel != null && guildPanel.postList != null)
		{
			guildPanel.postList.ResetPosts(m_Posts.Count);
		}
	}

	private void DoRefreshInfoSetting()
	{
	}

	/// <summary>
	/// Rebuilds m_SortedMembers from online members only. The member list tab rebuilds the same
	/// list from all members, so row indices mean whatever the last rebuild put there.
	/// </summary>
	private void DoRefreshInfoList()
	{
		if (m_CurTab != GuildTab.Info )
		{
			return;
		}
		// GetOnlineMembers builds a fresh dictionary on each call; it runs twice in this method.
		m_SortedMembers.Clear();
		foreach (KeyValuePair<long, SDO.GuildMemberInfo> i in GetOnlineMembers())
		{
			m_SortedMembers.Add(i.Key);
		}
		m_SortedMembers.Sort(Compare_Member);
		if (guildPanel != null && guildPanel.infoPage != null)
		{
			guildPanel.infoPage.RefreshMembers(GetOnlineMembers().Count);
		}
	}
	// 刷新成员列表
	private void DoRefreshMemberList()
	{
		// Only rebuilds while the Member tab shows the listing page, so background updates do not
		// overwrite the online-only ordering used by the info page.
		if (m_CurTab != GuildTab.Member)
		{
			return;
		}
		if (m_CurMemberPage != MemberPage.Listing)
		{

			return;
		}
		// Every member id goes in before sorting, so the widget gets exactly m_Members.Count rows.
		m_SortedMembers.Clear();
		foreach (KeyValuePair<long, SDO.GuildMemberInfo> i in m_Members)
		{
			m_SortedMembers.Add(i.Key);
		}
		m_SortedMembers.Sort(Compare_Member);
		if (guildPanel != null && guildPanel.memberList != null)
		{
			guildPanel.memberList.ResetMembers(m_Members.Count);
		}
		if (m_MemberInfo == null)
		{
			return;
		}
		// Shows the local player's post name, only when the member record belongs to the local
		// role and a matching post exists.
		if (guildPanel != null && guildPanel.postList != null)
		{
            if(SingletonMonoBehaviour<RoleManager>.instance.IsMe(m_MemberInfo.roleID))
			{
				foreach(SDO.PostInfo i in m_Posts)
				{
					if (i.postIndex == m_MemberInfo.postIndex)
					{
						guildPanel.postList.SetMyPro(i.postName);
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Starts the event history from scratch: clears the widget and list, then asks for fromID 0
	/// and toID 10; UpdateEventList fills them when the response arrives.
	/// </summary>
	private void DoRefreshEventList()
	{
		if (guildPanel != null && guildPanel.eventList != null)
		{
			guildPanel.eventList.SetEventsSize(0,true);
		}
		m_Events.Clear();
		Req_GetGuildEvent(0, 10);
	}

	// 通知更新
	public void UpdateEventList(List<SDO.GuildEvent> guildEvent)
	{
		// Merges a page of events. Empty or null pages are ignored.
		if (guildEvent == null || guildEvent.Count == 0)
		{
			return;
		}
		if (m_Events.Count > 0)
		{
			// Appends when the incoming page starts at or below the last id held, and prepends
			// when it ends at or above the first id held. Example: held 20..11, incoming 10..1
			// appends; incoming 25..21 prepends. A page matching neither is dropped.
			if (m_Events[m_Events.Count - 1].eventID >= guildEvent[0].eventID)
			{
				m_Events.AddRange(guildEvent);
			}
			else if (m_Events[0].eventID <= guildEvent[guildEvent.Count - 1].eventID)
			{
				m_Events.InsertRange(0, guildEvent);
			}
		}
		else
		{
			m_Events.AddRange(guildEvent);
		}
		if (guildPanel != null && guildPanel.eventList != null)
		{
            guildPanel.eventList.SetEventsSize(m_Events.Count, false);
		}
	}

	/// <summary>
	/// Clears the local agreed and rejected marks, requests the application list, and empties the
	/// widget until UpdateApplys runs.
	/// </summary>
	private void DoRefreshApplyList()
	{
		m_Agreeds.Clear();
		m_DisAgreeds.Clear();
		if (m_MyGuildInfo != null)
		{
			Req_GetApplyList(m_MyGuildInfo.guildID);
		}
		if (guildPanel != null && guildPanel.applyList != null)
		{
			guildPanel.applyList.SetApplysSize(0,true);
		}
	}

	// 列表事件
	private void EventBottom(bool b)
	{
		// Fires when the event list is scrolled to the bottom; only true triggers loading.
		if (!b)
		{
			return;
		}
		// 请求新的数据
		if (m_Events.Count == 0)
		{
			Req_GetGuildEvent(0, 10);
		}
		else
		{
			// Requests the next older page below the last id held. Example: last id 25 gives a
			// request from 25 to 15; last id 7 gives 7 to 1; id 1 or 0 means nothing older, so no
			// request.
			uint id = m_Events[m_Events.Count - 1].eventID;
			if (id <= 1)
			{
				return;
			}
			uint iLow=1;
			if (id > 10)
			{
				iLow = id - 10;
			}
			Req_GetGuildEvent(id, iLow);
		}
	}

	private void EventTop(bool b)
	{

	}

	/// <summary>
	/// Fills one event row from the GuildEventReader template, formatted with the comma-separated
	/// fields of iEvent.events; event types without a template row are not drawn.
	/// </summary>
	private void ShowEventItem(int iIndex, int iDeShowIndex)
	{
		if (guildPanel == null)
		{
			return;
		}
		if (iIndex < 0 || iIndex >= m_Events.Count)
		{
			return;
		}
		SDO.GuildEvent iEvent = m_Events[iIndex];
		SDO.GuildEventType type = iEvent.eventType;
		GuildEventReader.TInfo item = Singleton<GuildEventReader>.instance.GetItem(new GuildEventReader.TKey((uint)type));
		if (item == null)
		{
			return;
		}
		string desc = item.desc;
		try
		{
			// Each event type consumes a fixed number of fields; too few fields or a template with
			// more placeholders throws, the error is logged and the unformatted template is shown.
			string[] events = iEvent.events.Split(',');
			switch (type)
			{
			case SDO.GuildEventType.EGeT_JoinGuild:
				desc = string.Format(desc, events[0]);
				break;
			case SDO.GuildEventType.EGeT_LeaveGuild:
				desc = string.Format(desc, events[0]);
				break;
			case SDO.GuildEventType.EGeT_PromotionPost:
				desc = string.Format(desc, events[0], events[1], events[2]);
				break;
			case SDO.GuildEventType.EGeT_AppointMent:
				desc = string.Format(desc, events[0]);
				break;
			case SDO.GuildEventType.EGeT_GuildLevelLift:
				desc = string.Format(desc, events[0], events[1], events[2]);
				break;
			case SDO.GuildEventType.EGeT_ResignOffice:
				desc = string.Format(desc, events[0], events[1], events[2]);
				break;
			case SDO.GuildEventType.EGeT_NewMasterPost:
				desc = string.Format(desc, events[0]);
				break;
			case SDO.GuildEventType.EGeT_KickOff:
				desc = string.Format(desc, events[0], events[1]);
				break;
			case SDO.GuildEventType.EGeT_ResoreGuild:
				desc = string.Format(desc, events[0]);
				break;
			case SDO.GuildEventType.EGeT_RollbackMaster:
				desc = string.Format(desc, events[0], events[1]);
				break;
			default:
				break;
			}
		}
		catch (Exception e)
		{
			DebugerLog.LogError("GuildProxy.ShowEventItem:" + e.Message);
		}
		
		string time = DateTimeUtils.TimeFormat((int)iEvent.time, "yyyy-MM-dd HH:mm:ss");
		guildPanel.eventList.SetEventItem(iIndex, time, desc);
	}

	private void SelectMemberTab(MemberPage tab)
	{
		m_CurMemberPage = tab;
		DoRefreshPage();
	}

	private void SelectManageTab(ManagePage tab)
	{
		m_CurManagePage = tab;
		DoRefreshPage();
	}

	private void ExitMemberMenu()
	{
		SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.MemberMenu);
	}

	// 点击成员
	private void SelectedMember(int index, Vector3 pos)
	{
		// Opens the context menu for a row. The index is resolved through m_SortedMembers, so it
		// must match the ordering the list widget was last given; clicks on the local player are
		// ignored.
		if (index < 0 || index >= m_SortedMembers.Count)
		{
			return;
		}
		long id = m_SortedMembers[index];
		if (!m_Members.ContainsKey(id))
		{
			return;
		}
		SDO.GuildMemberInfo member = m_Members[id];
		if (member == null)
		{
			return;
		}
		if (SingletonMonoBehaviour<RoleManager>.instance.IsMe(id))
		{
			return;
		}
		// m_SelectMemberId is only updated once the menu panel is available, so the later menu
		// action targets this member.
		MemberMenu panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<MemberMenu>(UIPath.MemberMenu, true);
		if (panel == null)
		{
			return;
		}
		m_SelectMemberId = id;
		Dictionary<MemberInteractiveType, string> items = new Dictionary<MemberInteractiveType, string>();
		items[MemberInteractiveType.Chat] = Singleton<StringTableReader>.instance.GetItem("guildproxy_4");
        items[MemberInteractiveType.ViewInfo] = Singleton<StringTableReader>.instance.GetItem("guildproxy_5");
		items[MemberInteractiveType.AddFriend] = Singleton<StringTableReader>.instance.GetItem("guildproxy_6");

		// Power-gated entries use IsHavePower with tip false so building the menu shows no denial
		// message. Conferring needs EGP_SetPersonJob; Expel and Dismissal both need EGP_Appoint.
		if (Singleton<GuildProxy>.instance.IsHavePower(SDO.GuildPowerType.EGP_SetPersonJob,false))
		{
			items[MemberInteractiveType.Conferring] = Singleton<StringTableReader>.instance.GetItem("Conferring");
		}

		if (Singleton<GuildProxy>.instance.IsHavePower(SDO.GuildPowerType.EGP_Appoint, false))
		{
            items[MemberInteractiveType.Expel] = Singleton<StringTableReader>.instance.GetItem("guildproxy_9");
			items[MemberInteractiveType.Dismissal] = Singleton<StringTableReader>.instance.GetItem("Dismissal");
		}

        // The transfer entry appears only when the local player holds GuildLord and the target
        // holds GuildVice; m_MemberInfo is read without a null check.
        if (Singleton<GuildProxy>.instance.m_MemberInfo.postIndex == SDO.GuildPostType.EGPT_GuildLord && member.postIndex == SDO.GuildPostType.EGPT_GuildVice)
        {
            items[MemberInteractiveType.TransferMaster] = Singleton<StringTableReader>.instance.GetItem("guildproxy_19");
        }

        panel.AdjustTargetPosition(items, pos, new Vector3(0f, 0f, 0f),member);
	}

	#endregion


    public SDO.RoleGeneralInfo GetApplyInfo(int index)
	{
		if (index < 0 || index >= m_Applys.Count)
		{
			return null;
		}
		return m_Applys[index];
	}

	/// <summary>
	/// Keeps each role id at most once; fireEvent is not used.
	/// </summary>
	public void AddAgreedList(long roleId, bool fireEvent=false)
	{
		if (m_Agreeds.Contains(roleId))
		{
			return;
		}
		m_Agreeds.Add(roleId);
	}
	public void RemoveAgreedList(long roleId)
	{
		m_Agreeds.Remove(roleId);
	}
	public void ClearAgreedList()
	{
		m_Agreeds.Clear();
	}
	public bool InAgreedList(long roleId)
	{
		return m_Agreeds.Contains(roleId);
	}
	public bool InDisAgreedList(long roleId)
	{
		return m_DisAgreeds.Contains(roleId);
	}

	/// <summary>
	/// Returns the agreed label, else the rejected label, else an empty string; agreed wins if a
	/// role is in both lists.
	/// </summary>
	public string GetAgreedTag(long roleId)
	{
		string strApply = string.Empty;
		if (InAgreedList(roleId))
		{
			strApply = Singleton<StringTableReader>.instance.GetItem("guildproxy_10");
		}
		else if (InDisAgreedList(roleId))
		{
			strApply = Singleton<StringTableReader>.instance.GetItem("guildproxy_11");
		}
		return strApply;
	}

	/// <summary>
	/// Returns the stored application time in server seconds, or the current server time when the
	/// role has none.
	/// </summary>
	public int GetApplyTime(long roleId)
	{
		int iApplyTime = Singleton<TimeManager>.instance.GetServerSeconds();
		if (m_ApplyTimes.ContainsKey(roleId))
		{
			iApplyTime = m_ApplyTimes[roleId];
		}
		return iApplyTime;
	}

	public string GetApplyTimeDesc(long roleId)
	{
		int iTime = GetApplyTime(roleId);
		string time = DateTimeUtils.TimeFormat(iTime, "yyyy-MM-dd");
		return time;
	}

	private void ShowApplyItem(int iIndex, int iDeShowIndex)
	{
		if (guildPanel == null || guildPanel.applyList == null)
		{
			return;
		}
		SDO.RoleGeneralInfo i = GetApplyInfo(iIndex);
		if (i == null)
		{
			return;
		}
		long id = i.stRolePublicInfo.nRoleID;
		string strApply = GetAgreedTag(id);
		string time = GetApplyTimeDesc(id);
        guildPanel.applyList.SetApplyItem(iIndex, i.stRolePublicInfo.nRoleID, i.stRolePublicInfo.nLevel.ToString(), time,
			id.ToString(), strApply);
	}

	private void SelectedApply(int index, Vector3 pos)
	{
	}

	/// <summary>
	/// Replaces the application list with the response list object and rebuilds the time map.
	/// Mismatched list lengths leave the old data in place; Dictionary.Add throws if one role id
	/// appears twice.
	/// </summary>
	private void UpdateApplys(List<SDO.RoleGeneralInfo> roleGenInfo, List<UInt32> applyTimes)
	{
		if (roleGenInfo.Count != applyTimes.Count)
		{
			return;
		}
		m_Applys.Clear();
		m_ApplyTimes.Clear();
		// The two Clear calls above act on the previous list objects; after this assignment
		// m_Applys is the response's own list.
		m_Applys = roleGenInfo;
		for (int i = 0; i < roleGenInfo.Count; i++)
		{
			m_ApplyTimes.Add(roleGenInfo[i].stRolePublicInfo.nRoleID, (int)applyTimes[i]);
		}
		if (guildPanel != null && guildPanel.applyList != null)
		{
			guildPanel.applyList.SetApplysSize(m_Applys.Count,false);
		}
	}

	private void ApplyRefresh()
	{
		DoRefreshApplyList();
	}
	/// <summary>
	/// Rejects, in one request, every listed applicant not already marked agreed or rejected; the
	/// request is sent even when that leaves an empty list.
	/// </summary>
	private void ApplyRejectAll()
	{
		if (m_MyGuildInfo == null)
		{
			return;
		}
		List<long> dealList = new List<long>();
		foreach (SDO.RoleGeneralInfo i in m_Applys)
		{
            long id = i.stRolePublicInfo.nRoleID;
			if (InAgreedList(id))
			{
				continue;
			}
			if (InDisAgreedList(id))
			{
				continue;
			}
			dealList.Add(id);
		}
		Req_HandleJoin(SingletonMonoBehaviour<RoleManager>.instance.RoleId, m_MyGuildInfo.guildID, SDO.Answer.AN_REJECT, dealList);
	}
	/// <summary>
	/// Sends a single-entry agree request for the applicant at index; the mark is added later by
	/// Resp_HandleJoin.
	/// </summary>
	private void PassApply(int index)
	{
		if (m_MyGuildInfo == null)
		{
			return;
		}
		SDO.RoleGeneralInfo i = GetApplyInfo(index);
		if (i == null)
		{
			return;
		}
		List<long> dealList = new List<long>();
		dealList.Add(i.stRolePublicInfo.nRoleID);
		Req_HandleJoin(SingletonMonoBehaviour<RoleManager>.instance.RoleId, m_MyGuildInfo.guildID, SDO.Answer.AN_AGREE, dealList);
	}

	/// <summary>
	/// Fills one online-member row on the info page from m_SortedMembers. Rows for records missing
	/// public info get placeholder text.
	/// </summary>
	private void ShowInfoMemberItem(int iIndex, int iDeShowIndex)
	{
		if (guildPanel == null)
		{
			return;
		}
		if (iIndex < 0 || iIndex >= m_SortedMembers.Count)
		{
			return;
		}
		long id = m_SortedMembers[iIndex];
		if (!m_Members.ContainsKey(id))
		{
			return;
		}
		SDO.GuildMemberInfo info = m_Members[id];
        if (info == null || info.genInfo == null || info.genInfo.stRolePublicInfo == null)
        {
            if (guildPanel.memberList != null)
            {
                guildPanel.memberList.SetMemberItem(iIndex, 0, "1", "1", "1", "1", "1", "1","1", OnlineColor);
            }
            return;
        }
        // Online members use the online colour, others the offline colour, and the local player's
        // own row is always white.
        Color i = info.genInfo.onlineState == SDO.OnlineState.USER_ONLINE ? OnlineColor : OfflineColor;
        if (info.genInfo.stRolePublicInfo.nRoleID == SingletonMonoBehaviour<RoleManager>.instance.RoleId)
		{
			i = MyColor;
		}
		if (guildPanel.infoPage != null)
		{
        
            guildPanel.infoPage.SetMemberItem(iIndex, info.genInfo.stRolePublicInfo.nRoleID,
                info.genInfo.stRolePublicInfo.nLevel.ToString(), GetGuildPosName(info.postIndex), info.totalWealth.ToString(), i);
		}
	}

	/// <summary>
	/// Same toggle rule as ListMemberSortTitle; index identifies the clicked header for the sort
	/// marker, and the info page is resized to the online count.
	/// </summary>
	private void InfoMemberSortTitle(MemberSortType eSortType, int index)
	{
		if (eSortType == m_eCompareMemberType)
		{
			m_Ascending = !m_Ascending;
		}
		else
		{
			m_eCompareMemberType = eSortType;
		}
		m_SortedMembers.Sort(Compare_Member);
		if (guildPanel != null && guildPanel.infoPage != null)
		{
			guildPanel.infoPage.SetSortTagSnap(eSortType, index, m_Ascending);
			guildPanel.infoPage.RefreshMembers(GetOnlineMembers().Count);
		}
	}

	/// <summary>
	/// Fills one post row with the number of members holding that post; the plain Member post shows
	/// only the count, others show "count/capacity", for example "2/5".
	/// </summary>
	private void ShowPostItem(int iIndex, int iDeShowIndex)
	{
		if (guildPanel == null || guildPanel.postList == null)
		{
			return;
		}
		if (iIndex < 0 || iIndex >= m_Posts.Count)
		{
			return;
		}
        SDO.PostInfo i = m_Posts[iIndex];
		int memberCount = 0;
		foreach(KeyValuePair<long, SDO.GuildMemberInfo> iter in m_Members)
		{
			if (iter.Value.postIndex == i.postIndex)
			{
				memberCount ++;
			}
		}
        string strMember = i.postIndex == SDO.GuildPostType.EGPT_Member ? memberCount.ToString() : string.Format("{0}/{1}", memberCount, i.postContain);
        guildPanel.postList.SetPostItem(iIndex, ((int)(i.postIndex)).ToString(), strMember, i.postName, m_iSelectPost == iIndex);
	}

    /// <summary>
    /// Builds the post choices offered when conferring: posts with a numerically larger postIndex
    /// than the local member's that still have free seats. Example: local postIndex 1, a post with
    /// index 3, 2 holders and capacity 5 is offered; one with 5 of 5 is not.
    /// </summary>
    public Dictionary<int, string> GetMemBerInfoPostList()
    {
        SDO.GuildPostType index =  Singleton<GuildProxy>.instance.m_MemberInfo.postIndex;
        Dictionary<int, string> dict = new Dictionary<int, string>();
        foreach (SDO.PostInfo i in m_Posts)
        {
            if ((int)i.postIndex > (int)index)
            {
                int memberCount = 0;
                foreach (KeyValuePair<long, SDO.GuildMemberInfo> iter in m_Members)
                {
                    if (i.postIndex == iter.Value.postIndex)
                    {
                        memberCount++;
                    }
                }
                if (memberCount < (long)i.postContain)
                {
                    dict[(int)i.postIndex] = i.postName;
                }
            }
        }
        return dict;
    }


	/// <summary>
	/// Stores the selection even when it is out of range, which then hides the power rows in
	/// ShowPowerItem and SelectPower.
	/// </summary>
	public void SelectPost(int iSelectIndex)
	{
		m_iSelectPost = iSelectIndex;
		if (m_iSelectPost < 0 || m_iSelectPost >= m_Posts.Count)
		{
			return;
		}
		if (guildPanel == null || guildPanel.postList == null)
		{
			return;
		}
        SDO.PostInfo i = m_Posts[m_iSelectPost];
		int memberCount = 0;
		foreach(KeyValuePair<long, SDO.GuildMemberInfo> iter in m_Members)
		{
			if (iter.Value.postIndex == i.postIndex)
			{
				memberCount ++;
			}
		}
        string strMember = i.postIndex == SDO.GuildPostType.EGPT_Member ? memberCount.ToString() : string.Format("{0}/{1}", memberCount, i.postContain);
		guildPanel.postList.SetPostItem(iSelectIndex, ((int)(i.postIndex)).ToString(), strMember, i.postName, m_iSelectPost == iSelectIndex);
		// The power list is filled once, from every key in GuildPostPowerReader, and reused for
		// all posts afterwards.
		if (m_Powers.Count == 0)
		{
			foreach(KeyValuePair<GuildPostPowerReader.TKey, GuildPostPowerReader.TInfo> iter in Singleton<GuildPostPowerReader>.instance.datas)
			{
				m_Powers.Add(iter.Key.maskId);
			}
		}
		guildPanel.postList.ResetPowers(m_Powers.Count);
	}

	/// <summary>
	/// Draws one power row for the selected post: whether the post has the power and whether the
	/// local member may toggle it. Also refreshes the "my post" label, defaulting to the Member
	/// string.
	/// </summary>
	private void ShowPowerItem(int iIndex, int iDeShowIndex)
	{
        string strPost = Singleton<StringTableReader>.instance.GetItem("Member");
		if (iIndex < 0 || iIndex >= m_Powers.Count)
		{
			return;
		}
		if (guildPanel == null || guildPanel.postList == null)
		{
			return;
		}
		uint path = m_Powers[iIndex];
		GuildPostPowerReader.TInfo power = Singleton<GuildPostPowerReader>.instance.GetItem(new GuildPostPowerReader.TKey(path));
		if (power == null)
		{
			return;
		}
		if (m_iSelectPost < 0 || m_iSelectPost >= m_Posts.Count)
		{
			return;
		}
		if (m_MemberInfo == null)
		{
			return;
		}
		SDO.PostInfo post = m_Posts[m_iSelectPost];
		bool iPower = (post.postPower & path) != 0;
		bool isEnable = false;
		// Toggling is first enabled when the local post index is smaller than the selected one;
		// the loop below then narrows that to whether the local post itself holds this power.
		if (m_MemberInfo.postIndex < post.postIndex)
		{
			isEnable = true;
		}
		foreach (SDO.PostInfo i in m_Posts)
		{
			if (i.postIndex == m_MemberInfo.postIndex && m_MemberInfo.postIndex < post.postIndex)
			{
				isEnable = (i.postPower & path) != 0;
			}
		}
		if(m_MemberInfo.roleID == SingletonMonoBehaviour<RoleManager>.instance.RoleId)
		{
			foreach(SDO.PostInfo i in m_Posts)
			{
				if (i.postIndex == m_MemberInfo.postIndex)
				{
					strPost = i.postName;
					break;
				}
			}
		}
		guildPanel.postList.SetMyPro(strPost);
		guildPanel.postList.SetPowerItem(iIndex, power.title, power.desc, iPower, isEnable);
	}

	/// <summary>
	/// Flips the chosen power bit on the selected post. Example: postPower 5 with power bit 4
	/// becomes 1; with bit 2 it becomes 7.
	/// </summary>
	private void SelectPower(int iSelectIndex)
	{
		if (guildPanel == null || guildPanel.postList == null)
		{
			return;
		}
		if (iSelectIndex < 0 || iSelectIndex >= m_Powers.Count)
		{
			return;
		}
		uint path = m_Powers[iSelectIndex];
		if (m_iSelectPost < 0 || m_iSelectPost >= m_Posts.Count)
		{
			return;
		}
		SDO.PostInfo post = m_Posts[m_iSelectPost];
		uint power = post.postPower;
		if ((power & path) == 0)
		{
			power |= path;
		}
		else
		{
			power &= ~path;
		}
        // The new mask goes to the server and is written into the cached post straight away, so
        // the row redraw shows it without waiting for Resp_SetPostPower.
        Req_SetPostPower((uint)(int)post.postIndex, (Int32)power);
        
		post.postPower = power;
		ShowPowerItem(iSelectIndex, -1);
	}

	/// <summary>
	/// Fills one row of the full member list from m_SortedMembers; records without public info get
	/// placeholder text in the offline colour.
	/// </summary>
	private void ShowListMemberItem(int iIndex, int iDeShowIndex)
	{
		if (iIndex < 0 || iIndex >= m_SortedMembers.Count)
		{
			return;
		}
		if (guildPanel == null)
		{
			return;
		}
		long id = m_SortedMembers[iIndex];
		if (!m_Members.ContainsKey(id))
		{
			return;
		}
		SDO.GuildMemberInfo info = m_Members[id];
        if (info.genInfo == null || info.genInfo.stRolePublicInfo == null)
        {
            guildPanel.memberList.SetMemberItem(iIndex, 0, "1", "1", "1", "1", "1", "1", "1", OfflineColor);
            return;
        }
        DebugerLog.LogWarning("ShowMemberItem id = " + id.ToString() + " index = " + iIndex.ToString());
        uint serverTime = (uint)Singleton<TimeManager>.instance.GetServerSeconds();
       
		// The join column shows the elapsed time since joinTime, computed in uint from server
		// seconds.
		string strLogin = DateTimeUtils.TimeFormat2(serverTime-info.joinTime);
		string strLogoff = string.Empty;
		// An offline time of 0 is shown with a fixed string instead of a date.
		if (info.genInfo.nOfflineTime == 0)
		{
            strLogoff = Singleton<StringTableReader>.instance.GetItem("guildproxy_12");
		}
		else
		{
			strLogoff = DateTimeUtils.TimeFormat(info.genInfo.nOfflineTime, "yyyy-MM-dd");
		}
		Color i = info.genInfo.onlineState == SDO.OnlineState.USER_ONLINE ? OnlineColor : OfflineColor;
        if (info.genInfo.stRolePublicInfo.nRoleID == SingletonMonoBehaviour<RoleManager>.instance.RoleId)
		{
			i = MyColor;
		}
        guildPanel.memberList.SetMemberItem(iIndex, info.genInfo.stRolePublicInfo.nRoleID, info.genInfo.stRolePublicInfo.nLevel.ToString(), GetGuildPosName(info.postIndex), info.weekWealth.ToString(), info.currWealth.ToString(), info.totalWealth.ToString(), strLogin, strLogoff, i);
	}

	#region    GuildProtol

	// 显示军团信息
    public void PendingShowGuildPanel()
    {
        // Entry point for opening the guild. Without cached guild info it runs the role-info
        // request, whose response opens the panel or the join panel.
        if (m_MyGuildInfo == null)
		{
			CoroutineProvider.instance.StartCoroutine(Req_GetRoleGuildInfo(SingletonMonoBehaviour<RoleManager>.instance.RoleId));
		}
		else
		{
			PendingShowGuildPanel(m_MyGuildInfo);
		}
	}
	/// <summary>
	/// Caches the guild info and, when the guild module is unlocked, loads the panel and fills it
	/// in the load callback.
	/// </summary>
	private void PendingShowGuildPanel(SDO.GuildInfo guildInfo)
	{
        m_MyGuildInfo = guildInfo;
        // When the module is locked and unlock row 14 exists, only its description is shown and no
        // panel opens; the guild info has already been stored above.
        if (!Singleton<NoticProxy>.instance.IsUnLockForLockIndex(LockIndex.DanceCompany))
        {
            UnLockListVo table = Singleton<OpenModuleTable>.instance.GetItem(14);
            if (null != table)
            {
                Singleton<MessageBoxManager>.instance.ShowMessage(table.Desc);
                return;
            }
        }
		SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.GuildPanel, delegate(GameObject go)
			{
                
                guildPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<GuildPanel>(UIPath.GuildPanel);
				if (m_MyGuildInfo == null)
				{
					return;
                }
                guildPanel.SetGuildMedal((int)m_MyGuildInfo.guildMedal );
				DoRefreshInfoContent();
                
				// The Info tab is forced only on the first open; later opens keep the tab last
				// selected.
				if (m_CurTab == GuildTab.None)
				{
					guildPanel.SetRightToggle(GuildTab.Info);
				}
				if (m_Members.Count == 0)
				{
					guildPanel.memberList.ResetMembers(0);
				}
				// The member list is re-requested on each open; Resp_GetGuildMembers then redraws
				// the current tab.
				Req_GetGuildMembers(m_MyGuildInfo.guildID);
				// Picks one of two voice clips depending on whether a random value in 0..100 is
				// even.
				SingletonBehaviour<AudioManager>.instance.PlayCommonSoundEffect(string.Format("voice/{0}", Util.Random(0, 100) % 2 == 0 ? "Qbanloli_02" : "Qbanloli_03"));
			}
		);
    }
    /// <summary>
    /// Looks the panel up again because guildPanel may have been cleared by ExitGuildPanel or
    /// ResetGuildInfo.
    /// </summary>
    public void SetClickedPostItem()
    {
        guildPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<GuildPanel>(UIPath.GuildPanel);
        if (guildPanel != null)
        {
            guildPanel.SetClickedPostItem(m_iSelectPost);
        }
    }

	/// <summary>
	/// Closes the guild panel together with the donate, task and facility-upgrade panels that can
	/// be open over it.
	/// </summary>
	private void ExitGuildPanel()
	{
		SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.GuildPanel);
		SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.DonatePanel);
		SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.GuildTaskPanel);
		SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.GuildFacilitiesUp);
		guildPanel = null;
	}

    // 退出军团
    private void LeaveGuild()
    {
        // Asks for confirmation, then requests a voluntary quit for the local role; local state is
        // reset only when Resp_ExitGuild reports success.
        Singleton<MessageBoxManager>.instance.ShowConfirmBox(Singleton<StringTableReader>.instance.GetItem("guildproxy_13"),
            delegate(MessageBoxManager.Result result)
            {
                if (result == MessageBoxManager.Result.OK)
                {
                    long id = SingletonMonoBehaviour<RoleManager>.instance.RoleId;
                    Req_ExitGuild(id, SDO.ExitType.ET_QUIT);
                }
            }, true);
    }
    private void GuildLobby()
    {
        Singleton<JoinGuildProxy>.instance.PendingShowGuildLobbyPanel();
    }

    private void GuildPanelDesc()
    {
    }
    /// <summary>
    /// Opens the group message panel; sending happens through Req_RESSendGroupMsg when that panel
    /// confirms.
    /// </summary>
    private void GuildGroupMessage()
    {
        ShowMassmessagePanel();
    }
	// 请求成员信息
	private void Req_GetGuildMembers(uint guildId)
	{
		// Fire-and-forget; the reply is handled by Resp_GetGuildMembers.
		SDO.RLSGetGuildMemberInfoListReq req = new SDO.RLSGetGuildMemberInfoListReq();
		req.guildID = guildId;
		NetworkManager.instance.sendOneMsg(req);
	}

	// 收到成员信息
	private void Resp_GetGuildMembers(object resp_)
	{
		// Replaces the whole member table on success; errors only log and keep the old table.
		SDO.RLSGetGuildMemberInfoListResp resp = (SDO.RLSGetGuildMemberInfoListResp)resp_;
		if (resp.nErrorCode == 0)
		{
			DebugerLog.Log("Resp_GetGuildMembers Success!!!");
			m_Members.Clear();
			foreach (SDO.GuildMemberInfo i in resp.memberInfoList)
			{
                // Members without public info are left out, so every stored record can be drawn
                // with a name and level.
                if (i.genInfo.stRolePublicInfo != null)
                {
                    m_Members[i.roleID] = i;
                }
			}
			// Only the page under the current tab is redrawn, so other pages pick up the new
			// members when they are next selected.
			DoRefreshPage();
		}
		else
		{
			DebugerLog.Log("Resp_GetGuildMembers error: " + resp.nErrorCode);
		}
	}

	// 加入军团
	
	private void Req_JoinGuild(uint guildId)
	{
		SDO.RLSJoinGuildReq req = new SDO.RLSJoinGuildReq();
		req.guildID = guildId;
		NetworkManager.instance.sendOneMsg(req);
	}
    

	/// <summary>
	/// On success starts loading guild task info; nothing in this class registers it as a handler.
	/// </summary>
	private void Resp_JoinGuild(object resp_)
	{
		SDO.RLSJoinGuildResp resp = (SDO.RLSJoinGuildResp)resp_;
		if (resp.nErrorCode == 0)
		{
			DebugerLog.Log("Resp_JoinGuild Success!!!");
            CoroutineProvider.instance.StartCoroutine(Singleton<GuildTaskPanelProxy>.instance.GetTaskInfo());
		}
		else
		{
			DebugerLog.Log("Resp_JoinGuild error: " + resp.nErrorCode);
		}
	}

	// 退出军团
	//SDO.ExitType
	//ET_QUIT(1~退出军团),
	//ET_GUILDLORDKICKOUT(2~被军团长踢出军团)

	private void Req_ExitGuild(long roleId, SDO.ExitType exitType)
	{
		// Used both for the player quitting and for expelling another member.
		SDO.RLSExitGuildReq req = new SDO.RLSExitGuildReq();
		req.roleID = roleId;
		req.exitType = exitType;
		NetworkManager.instance.sendOneMsg(req);
	}

	/// <summary>
	/// Only a voluntary quit clears local guild state and closes the panel; a successful kick
	/// leaves the member table to be updated by member notifications.
	/// </summary>
	private void Resp_ExitGuild(object resp_)
	{
		SDO.RLSExitGuildResp resp = (SDO.RLSExitGuildResp)resp_;
		if (resp.nErrorCode == 0)
		{
			DebugerLog.Log("Resp_ExitGuild Success!!!");
            if (resp.exitType == SDO.ExitType.ET_QUIT)
            {
                ResetGuildInfo();
                SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.GuildPanel);
                Singleton<MessageBoxManager>.instance.ShowMessageBox(Singleton<StringTableReader>.instance.GetItem("guildproxy_14"));
                Singleton<GuildTaskPanelProxy>.instance.ClearTask();
            }
			Singleton<NoticProxy>.instance.NoticUnLockChange("guild", 20200008,false);
		}
	}

	// 请求申请列表
	private void Req_GetApplyList(uint guildId)
	{
		SDO.RLSGetApplyListReq req = new SDO.RLSGetApplyListReq();
		req.guildID = guildId;
		NetworkManager.instance.sendOneMsg(req);
	}

	/// <summary>
	/// Errors are ignored, so the apply widget stays empty after DoRefreshApplyList cleared it.
	/// </summary>
	private void Resp_GetApplyList(object resp_)
	{
		SDO.RLSGetApplyListResp resp = (SDO.RLSGetApplyListResp)resp_;
		if (resp.nErrorCode == 0)
		{
			DebugerLog.Log("Resp_GetApplyList Success!!!");
			UpdateApplys(resp.roleGenInfo, resp.applyTime);
		}
	}

	// 处理加入军团
	private void Req_HandleJoin(long roleId, uint guildId, SDO.Answer eAnswer, List<long> dealList)
	{
		// dealList is copied into the request's own list, so the caller may reuse it.
		SDO.RLSHandleJoinReq req = new SDO.RLSHandleJoinReq();
		req.guildID = guildId;
		req.roleID = roleId;
		req.answerType = eAnswer;
		req.dealList.AddRange(dealList);
		NetworkManager.instance.sendOneMsg(req);
	}
    // 申请人
	private void Resp_HandleJoin(object resp_)
	{
		SDO.RLSHandleJoinResp resp = (SDO.RLSHandleJoinResp)resp_;
		// errorCodeList and dealList are read as parallel lists; a length mismatch discards the
		// whole reply.
		if (resp.errorCodeList.Count != resp.dealList.Count)
		{
			DebugerLog.LogError("Resp_HandleJoin : count error" + resp.errorCodeList.Count.ToString() + " != " + resp.dealList.Count.ToString());
			return;
		}
		int iCount = resp.errorCodeList.Count;
		// Each successful entry is marked by the answer type; failed entries only log, so their
		// rows keep no label.
		for (int i = 0; i < iCount; i++)
		{
			if (resp.errorCodeList[i] == 0)
			{
				if (resp.answerType == SDO.Answer.AN_REJECT)
				{
					m_DisAgreeds.Add(resp.dealList[i]);
				}
				else if (resp.answerType == SDO.Answer.AN_AGREE)
				{
					m_Agreeds.Add(resp.dealList[i]);
				}
			}
			else
			{
				DebugerLog.LogWarning("Resp_HandleJoin : 加入或拒绝失败！");
			}
		}
		// guildPanel.applyList is used without its own null check here.
		if (guildPanel != null)
		{
			guildPanel.applyList.SetApplysSize(m_Applys.Count, false);
		}
		// DoRefreshInfoList and DoRefreshMemberList check the current tab themselves, so only the
		// one matching the visible tab rebuilds m_SortedMembers.
		DoRefreshPage();
		DoRefreshInfoContent();
		DoRefreshInfoList();
		DoRefreshMemberList();
	}


	// 获取信息
	public IEnumerator Req_GetRoleGuildInfo(long roleId, bool bPendingShowGuild = true)
	{
		// The flag is read by Resp_GetRoleGuildInfo, so this call decides whether the response
		// opens a panel.
		m_bPendingShowGuild = bPendingShowGuild;
		// Standalone mode sends nothing and shows a test mission box instead.
		if (Const.standAlone)
		{
            // test
			Singleton<MissionProxy>.instance.ShowMissionAcceptBox("123123", "1241244", null, null);
		}
		else
		{
			SDO.RLSGetRoleGuildInfoReq req = new SDO.RLSGetRoleGuildInfoReq();
			// A roleId of 0 means the local player.
			req.roleid = roleId == 0 ? SingletonMonoBehaviour<RoleManager>.instance.RoleId : roleId;
			var net = new WaitForResp<SDO.RLSGetRoleGuildInfoReq, SDO.RLSGetRoleGuildInfoResp>(req, true);
			yield return CoroutineProvider.instance.StartCoroutine(net);
			if (!net.error.HasValue)
			{
				// Only transport errors are handled here; server error codes are handled inside
				// Resp_GetRoleGuildInfo.
				Resp_GetRoleGuildInfo(net.resp, req.roleid);
                yield return 1;
			}
            else
            {
                yield return 0;
            }
		}
        yield return null;
		
		
	}
    /// <summary>
    /// Set by Req_GetRoleGuildInfo and cleared once its response has opened either the guild panel
    /// or the join panel.
    /// </summary>
    private bool m_bPendingShowGuild = false;

	/// <summary>
	/// Applies the role guild info reply. On an error code with a pending open, the join-guild
	/// panel is shown instead.
	/// </summary>
	private void Resp_GetRoleGuildInfo(object resp_,long roleId)
	{
		SDO.RLSGetRoleGuildInfoResp resp = (SDO.RLSGetRoleGuildInfoResp)resp_;
		if (resp.nErrorCode == 0)
		{
            DebugerLog.Log("Resp_GetRoleGuildInfo Success!!!");
            // Stored even when roleId is not the local player.
            m_MemberInfo = resp.memberInfo;
            
            if (m_bPendingShowGuild)
            {
                PendingShowGuildPanel(resp.guildInfo);
                m_bPendingShowGuild = false;
            }
            // Guild info is cached only for the local player, although PendingShowGuildPanel above
            // has already stored it when a show was pending.
            if (SingletonMonoBehaviour<RoleManager>.instance.RoleId == roleId)
            {
                m_MyGuildInfo = resp.guildInfo;
                Singleton<NoticProxy>.instance.NoticUnLockChange("guild", 20200008, false);
            }
            // Posts are fetched on each successful reply so power checks and post names are
            // available.
            Req_GetPostList(SingletonMonoBehaviour<RoleManager>.instance.RoleId, (uint)resp.guildInfo.guildID);
		}
        else
        {
            if (m_bPendingShowGuild)
            {
                Singleton<JoinGuildProxy>.instance.PendingShowJoinGuildPanel();
                m_bPendingShowGuild = false;
            }
        }
	}

	/// <summary>
	/// Opens the rename panel with nothing to fill; its confirm action goes to SetGuildNameReq.
	/// </summary>
	public void ShowEditGuildName()
	{
		SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.EditGuildName, delegate(GameObject go)
			{
			}
		);
	}

	// 设置宣言
	public void Req_SetDeclaration(string strDecl)
	{
		SDO.RLSSetDeclarationReq req = new SDO.RLSSetDeclarationReq();
		req.declaration = strDecl;
		NetworkManager.instance.sendOneMsg(req);
	}

	/// <summary>
	/// On success writes the text kept in m_ReqDeclaration into the cached guild, redraws the info
	/// page and closes the editor; errors leave the editor open.
	/// </summary>
	private void Resp_SetDeclaration(object resp_)
	{
		SDO.RLSSetDeclarationResp resp = (SDO.RLSSetDeclarationResp)resp_;
		if (resp.nErrorCode == 0)
		{
			DebugerLog.Log("Resp_GetRoleGuildInfo Success!!!");
            m_MyGuildInfo.declaration = m_ReqDeclaration;
            DoRefreshInfoContent();
			ExitDeclarationPanel();
		}
	}

	// 通知更新
	private void Noti_GuildMemberUpdated(object noti_)
	{
		// Needs the member record to be known; notifications that arrive before it are ignored.
		SDO.RLSGuildMemberUpdatedNoti noti = (SDO.RLSGuildMemberUpdatedNoti)noti_;
		if (noti == null || m_MemberInfo == null)
		{
			return;
		}
		// Only newInfo means a member joined or changed; only oldInfo means the member left and is
		// removed; otherwise an existing entry is updated in place.
		if (noti.newInfo != null && noti.oldInfo == null)
		{
			if (!m_Members.ContainsKey(noti.newInfo.roleID))
			{
				m_Members.Add(noti.newInfo.roleID, noti.newInfo);
			}
			else
			{
				m_Members[noti.newInfo.roleID] = noti.newInfo;
			}
		}
		else if (noti.oldInfo != null && noti.newInfo == null)
		{
			m_Members.Remove(noti.oldInfo.roleID);
		}
		else if (m_Members.ContainsKey(noti.newInfo.roleID))
		{
			m_Members[noti.newInfo.roleID] = noti.newInfo;
		}
        // Keeps m_MemberInfo in step when the update is about the local player, so post-based
        // power checks use the new post.
        if (noti.newInfo != null && m_MemberInfo.roleID == noti.newInfo.roleID)
		{
            m_MemberInfo = noti.newInfo;
		}
		DoRefreshMemberList();
		DoRefreshInfoContent();
	}
    /// <summary>
    /// Replaces the cached guild info with the new snapshot and redraws.
    /// </summary>
    private void Noti_GuildInfoUpdated(object noti_)
    {
        SDO.RLSGuildInfoUpdatedNoti noti = (SDO.RLSGuildInfoUpdatedNoti)noti_;
        // Guild info arriving while none was cached is treated as having just joined: the joined
        // message is shown and task info is loaded.
        if (m_MyGuildInfo == null && noti.newInfo != null)
        {
            Singleton<MessageBoxManager>.instance.ShowMessageBox(Singleton<StringTableReader>.instance.GetItem("guildproxy_15"));
            CoroutineProvider.instance.StartCoroutine(Singleton<GuildTaskPanelProxy>.instance.GetTaskInfo());
        }
        
        if (noti.nRoleID == SingletonMonoBehaviour<RoleManager>.instance.RoleId && m_MyGuildInfo != null)
        {
            // When the notification is for the local role, the rise in guild wealth is announced.
            // Example: 500 before, 530 after gives 30; no message for no change or a drop.
            long cont = noti.newInfo.currWealth - m_MyGuildInfo.currWealth;
            if (cont > 0) { Singleton<MessageBoxManager>.instance.ShowMessage(string.Format(Singleton<StringTableReader>.instance.GetItem("guildproxy_gongxian"), cont)); }
        }
        if (noti.newInfo != null)
        {
            // A change of guild level re-fetches the post list, since the cached posts came from
            // the earlier level.
            bool levelChanged = m_MyGuildInfo != null && m_MyGuildInfo.guildLevel != noti.newInfo.guildLevel;
            m_MyGuildInfo = noti.newInfo;
            if (levelChanged) {
                Req_GetPostList(SingletonMonoBehaviour<RoleManager>.instance.RoleId, (uint)m_MyGuildInfo.guildID);
            }
        }
        DoRefreshInfoContent();
    }
	// 收到申请通知
	private void Noti_GuildApply(object noti_)
	{
		SDO.RLSGuildApplyNoti noti = (SDO.RLSGuildApplyNoti)noti_;
		// An accepted application caches the new guild info and, if the join panel is open, closes
		// it and reloads role guild info, which opens the guild panel because the pending flag
		// defaults to true.
		if (noti.answer == SDO.AnswerResultType.GAR_ACCESS)
		{
			CoroutineProvider.instance.StartCoroutine(Singleton<GuildTaskPanelProxy>.instance.GetTaskInfo());
            Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("guildproxy_15"));
			m_MyGuildInfo = noti.guildInfo;
            Singleton<NoticProxy>.instance.NoticUnLockChange("guild", 20200008,false);

			if (SingletonBehaviour<UIManager>.instance.IsPanelActive(UIPath.JoinGuildPanel))
			{
				SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.JoinGuildPanel);
                CoroutineProvider.instance.StartCoroutine(Req_GetRoleGuildInfo(SingletonMonoBehaviour<RoleManager>.instance.RoleId));
			}
		}
		else if (noti.answer == SDO.AnswerResultType.GAR_REFUSE)
		{
            string strMsg = string.Format(Singleton<StringTableReader>.instance.GetItem("guildproxy_16"), noti.guildInfo.guildName);
			Singleton<MessageBoxManager>.instance.ShowMessage(strMsg);
		}
	}
    // 被踢通知
    void Noti_KickedOut(object noti_)
    {
        SDO.RLSBeKickedOutNoti noti = (SDO.RLSBeKickedOutNoti)noti_;
        // The message and panel close happen only when a kicker name is given; the state reset and
        // task clear below happen in every case.
        if (noti.kickerName != string.Empty)
        {
            string strMsg = string.Format(Singleton<StringTableReader>.instance.GetItem("guildproxy_17"), noti.kickerName);
            Singleton<MessageBoxManager>.instance.ShowMessage(strMsg);
            if (SingletonBehaviour<UIManager>.instance.IsPanelActive(UIPath.GuildPanel))
            {
                ExitGuildPanel();
            }
        }
        ResetGuildInfo();
        Singleton<GuildTaskPanelProxy>.instance.ClearTask();
    }
    /// <summary>
    /// Copies the new and previous names into the cached guild and member records; both must
    /// already be set.
    /// </summary>
    void Noti_SetGuildName(object _Noti)
    {
        SDO.RLSSetGuildNameNoti Noti = (SDO.RLSSetGuildNameNoti)_Noti;
        m_MyGuildInfo.guildName = Noti.szNewGuildName;
        m_MyGuildInfo.lastGuildName = Noti.szLastGuildName;
        m_MemberInfo.szGuildName = Noti.szNewGuildName;
        DoRefreshInfoContent();
    }

    /// <summary>
    /// Returns a new dictionary of members whose onlineState is USER_ONLINE, in m_Members
    /// enumeration order.
    /// </summary>
    public Dictionary<long, SDO.GuildMemberInfo> GetOnlineMembers()
    {
        Dictionary<long, SDO.GuildMemberInfo> _Dic = new Dictionary<long, SDO.GuildMemberInfo>();
        foreach (KeyValuePair<long, SDO.GuildMemberInfo> i in this.m_Members)
		{
            if (i.Value.genInfo.onlineState == SDO.OnlineState.USER_ONLINE)
			{
                _Dic.Add(i.Key, i.Value);
			}
		}
        return _Dic;
    }
    #endregion
    #region   设施捐献跟军团历史记录

    /// <summary>
    /// Sends the basket items; the type defaults to a normal donation and ConformDonateItem passes
    /// the task type for task donations.
    /// </summary>
    public void Req_Donate(List<SDO.ItemBase> items,SDO.GuildDoanteType type=SDO.GuildDoanteType.EDonateType_Normal)
    {
        SDO.RLSDonateReq req = new SDO.RLSDonateReq();

        req.Type = type;
        req.donateItemList.AddRange(items);
        NetworkManager.instance.sendOneMsg(req);
    }

    private void Resp_Donate(object resp_)
    {
        SDO.RLSDonateResp resp = (SDO.RLSDonateResp)resp_;
        if (resp.nErrorCode == 0)
        {
            DebugerLog.Log("Resp_Donate Success!!!");
            // The server-reported wealth is added to today's total, which the daily-limit checks
            // read next time; the panel was already closed by ConformDonateItem, so closing again
            // is harmless.
            m_MemberInfo.todayWealth += (uint)resp.nWealth;
            ExitDonatePanel();
        }
        else
        {
            DebugerLog.Log("Resp_Donate error: " + resp.nErrorCode);
        }
    }

	// 军团历史记录
	public void Req_GetGuildEvent(uint fromeID, uint toID)
	{
		// EventBottom passes the higher id as fromID and the lower as toID.
		SDO.RLSGetGuildEventReq req = new SDO.RLSGetGuildEventReq();
		req.fromID = fromeID;
		req.toID = toID;
		NetworkManager.instance.sendOneMsg(req);
	}

	private void Resp_GetGuildEvent(object resp_)
	{
		SDO.RLSGetGuildEventResp resp = (SDO.RLSGetGuildEventResp)resp_;
		if (resp.nErrorCode == 0)
		{
			DebugerLog.Log("Resp_GetGuildEvent Success!!!");
			UpdateEventList(resp.guildEvent);
		}
		else
		{
			DebugerLog.Log("Resp_GetGuildEvent error: " + resp.nErrorCode);
		}
	}
    #endregion
    #region   职位
    // 可任职成员列表
	private IEnumerator GetPostMemberListReq()
	{
		// Sends the request and waits for the reply without using it.
		SDO.RLSGetPostMemberListReq req = new SDO.RLSGetPostMemberListReq();
		var net = new WaitForResp<SDO.RLSGetPostMemberListReq, SDO.RLSGetPostMemberListResp>(req, true);
		yield return CoroutineProvider.instance.StartCoroutine(net);
	}

	// 军团职位列表
	public void Req_GetPostList(long roleId, uint guildId)
	{
		// Reply handled by Resp_GetPostList, which replaces m_Posts and redraws.
		SDO.RLSGetPostListReq req = new SDO.RLSGetPostListReq();
		req.roleID = roleId;
		req.guildID = guildId;
		NetworkManager.instance.sendOneMsg(req);
	}

	/// <summary>
	/// Errors are ignored, so the cached posts stay as they were.
	/// </summary>
	private void Resp_GetPostList(object resp_)
	{
		SDO.RLSGetPostListResp resp = (SDO.RLSGetPostListResp)resp_;
		if (resp.nErrorCode == 0)
		{
			DebugerLog.Log("Resp_GetPostList Success!!!");
			UpdatePostList(resp.postInfoList);
            
            DoRefreshPage();
		}
	}

	// 设置权限
	public void Req_SetPostPower(uint index, Int32 power)
	{
		// Builds the request in a WaitForResp without starting it as a coroutine; the local mask
		// was already changed by SelectPower.
		SDO.RLSSetPostPowerReq req = new SDO.RLSSetPostPowerReq();
		req.postIndex = index;
		req.postPower = power;
		new WaitForResp<SDO.RLSSetPostPowerReq, SDO.RLSSetPostPowerResp>(req);
	}

	private void Resp_SetPostPower(object resp_)
	{
		SDO.RLSSetPostPowerResp resp = (SDO.RLSSetPostPowerResp)resp_;
		if (resp.nErrorCode == 0)
		{
			DebugerLog.Log("Resp_SetPostPower Success!!!");
		}
		else
		{
			DebugerLog.Log("Resp_SetPostPower error: " + resp.nErrorCode);
		}
	}
    // 修改职位名称

    private void Resp_SetPostName(object resp_)
    {
        // Registered for the post-name notification; renames the first cached post with the
        // matching index and redraws.
        SDO.RLSSetPostNameNoti resp = (SDO.RLSSetPostNameNoti)resp_;

        for (int i = 0; i < m_Posts.Count; ++i)
        {
            if (m_Posts[i].postIndex == resp.nPostIndex)
            {
                m_Posts[i].postName = resp.szNewPostName;
                break;
            }
        }
        UpdatePostList(m_Posts);
        DoRefreshPage();
    }
    #endregion

    #region 军团设置
    //请求设置军团性质
    public void Req_RLSSetGuildJoinType(int state)
    {
        // Skips the request when the chosen join type equals the cached one; called when the
        // settings panel exits.
        if (state == m_MyGuildInfo.nGuildJoinType)
        {
            return;
        }
        SDO.RLSSetGuildJoinTypeReq req = new SDO.RLSSetGuildJoinTypeReq();
        req.nJoinType = state;
        NetworkManager.instance.sendOneMsg(req);
    }
    /// <summary>
    /// Stores the join type the server reports without checking an error code.
    /// </summary>
    public void Req_RLSSetGuildJoinTypeResp(object resp_)
    {
        SDO.RLSSetGuildJoinTypeResp req = (SDO.RLSSetGuildJoinTypeResp)resp_;
        m_MyGuildInfo.nGuildJoinType = req.nNewJoinType;
    }
    #endregion

    #region 军团群发
    /// <summary>
    /// Sends the group message text; there is no reply handler here.
    /// </summary>
    public void Req_RESSendGroupMsg(string strDecl)
    {
        SDO.RLSSendGroupMsgReq req = new SDO.RLSSendGroupMsgReq();
        req.szMsg = strDecl;
        NetworkManager.instance.sendOneMsg(req);
    }
    public void Req_RESSendGroupMsgResp(string decl)
    {
        return;
    }
    #endregion
    #region 军团群发和军团设置
    public void ShowMassmessagePanel()
    {
        SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.Massmessage, delegate(GameObject go)
            {
            }
        );
    }
    #endregion

    #region 自设职位


    /// <summary>
    /// The index passed to the panel comes from the post list widget and is later handed back to
    /// SetPostNameReq.
    /// </summary>
    public void ShowCustomjobPanel(int indexEdit)
    {
        SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.Customjob, delegate(GameObject go)
            {
                Customjob panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<Customjob>(UIPath.Customjob);
                panel.Init(indexEdit);
            }
       );
    }
    /// <summary>
    /// postIndex here is a position in m_Posts, converted to the post's own index before sending;
    /// it must be within the list's range.
    /// </summary>
    void SetPostNameReq(int postIndex, string postname)
    {
        SDO.RLSSetPostNameReq req = new SDO.RLSSetPostNameReq();
        req.postIndex = (uint)m_Posts[postIndex].postIndex;
        req.postName = postname;
        NetworkManager.instance.sendOneMsg(req);
    }
    /// <summary>
    /// Logs the result; nothing in this class registers it.
    /// </summary>
    void SetPostNameResp(object _Resp)
    {
        SDO.RLSSetPostNameResp Resp = (SDO.RLSSetPostNameResp)_Resp;
        DebugerLog.Log("SetPostNameResp:" + Resp.nErrorCode);
    }
    #endregion
    #region 军团设置
    public void ShowGuildSetPanel()
    {
        SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.GuildSet, delegate(GameObject go)
            {
                GuildSet panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<GuildSet>(UIPath.GuildSet);
                // The first argument is true for any join type above 0.
                panel.Init(m_MyGuildInfo.nGuildJoinType > 0, (int)m_MyGuildInfo.nGuildJoinType);
            }
       );
    }
	#endregion

	#region 任职
	/// <summary>
	/// Assigns one member (rolelist is a single role id) to the post index given, on behalf of the
	/// local role; used by conferring and by dismissal, which passes the Member post.
	/// </summary>
	void SetPostMemberReq(long rolelist,int index)
	{
		SDO.RLSSetPostMemberReq req = new SDO.RLSSetPostMemberReq();
		req.roleID = SingletonMonoBehaviour<RoleManager>.instance.RoleId;
		req.guildID = m_MyGuildInfo.guildID;
		req.postIndex = (UInt32)index;
		req.roleList.Add(rolelist);
        CoroutineProvider.instance.StartCoroutine(PostMemberReq(req));
	}
	 /// <summary>
	 /// Waits for the reply without reading it; member changes are expected through notifications.
	 /// </summary>
	 private IEnumerator PostMemberReq(SDO.RLSSetPostMemberReq req)
    {
        var net = new WaitForResp<SDO.RLSSetPostMemberReq, SDO.RLSSetPostMemberResp>(req, true);
        yield return CoroutineProvider.instance.StartCoroutine(net);
    }
	 void SetPostMemberResp(object resp_)
	 {
	 }
	#endregion
	#region    徽章

	/// <summary>
	/// Needs cached guild info; the reply is handled by GetGuildMedalListResp.
	/// </summary>
	private void GetGuildMedalListReq()//打开徽章设置发送消息
	{
		SDO.RLSGetGuildMedalListReq req = new SDO.RLSGetGuildMedalListReq();
		req.nGuildID = (int)m_MyGuildInfo.guildID;
		NetworkManager.instance.sendOneMsg(req);
	}
	 /// <summary>
	 /// Stores the medal list only on success but always asks an open emblem panel to rebuild, so
	 /// on error it redraws the previous list.
	 /// </summary>
	 void GetGuildMedalListResp(object _resp)
	{
		 SDO.RLSGetGuildMedalListResp resp = (SDO.RLSGetGuildMedalListResp)_resp;
		 if (resp.nErrorCode == 0)
		 {
             GuildMedalList = resp.arrGuildMedal;
		 }
		 SelectGuildEmblemPanel panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<SelectGuildEmblemPanel>(UIPath.SelectGuildEmblemPanel);
         if (panel != null) { panel.Start(); }
	}
	 /// <summary>
	 /// Reply handled by SetGuildMedalResp, which updates the cached medal and the guild panel.
	 /// </summary>
	 private void SetGuildMedalReq(int MedalID)//发送消息
	{
		 SDO.RLSSetGuildMedalReq req = new SDO.RLSSetGuildMedalReq();
		 req.nMedalID =MedalID;
		 NetworkManager.instance.sendOneMsg(req);
	}
	 void SetGuildMedalResp(object _resp)
	{
		SDO.RLSSetGuildMedalResp resp = (SDO.RLSSetGuildMedalResp)_resp;
		if (resp.nErrorCode == 0) 
		{
            if (m_MyGuildInfo == null)
            {
                return;
            }
			 m_MyGuildInfo.guildMedal = (UInt32)resp.nNewMedalID;
			 GuildPanel panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<GuildPanel>(UIPath.GuildPanel);
			 if (panel != null)
			 {
				 panel.SetGuildMedal((int)m_MyGuildInfo.guildMedal);
			 }
		}
	}
	/// <summary>
	/// Sends a change only when the chosen medal differs from the current one.
	/// </summary>
	public void SetPhoto(SDO.GuildMedal pic)
	{
		if (m_MyGuildInfo.guildMedal == pic.nMedalID)
		{
			return;
		}
		SetGuildMedalReq(pic.nMedalID);
	}
	#endregion


	/// <summary>
	/// The medal list is requested only after the emblem panel has loaded, so GetGuildMedalListResp
	/// finds the panel to rebuild.
	/// </summary>
	private void ShowSelectMedial()
	{
        SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.SelectGuildEmblemPanel, delegate(GameObject go)
        {
            GetGuildMedalListReq();
        }
        );
	}
    #region  军团设施升级提升

    /// <summary>
    /// Shows guild wealth against the level's wealth target and the guild level text; without a
    /// level row the bar is left unset.
    /// </summary>
    private void ShowGuildFacilitiesUp()
    {
        SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.GuildFacilitiesUp, delegate(GameObject go)
        {
            GuildFacilitiesUp panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<GuildFacilitiesUp>(UIPath.GuildFacilitiesUp);
            GuildLevelVo data = Singleton<GuildlevelTable>.instance.GetItem(myGuildInfo.guildLevel);
            if (data != null)
            {
                panel.SetBar((int)myGuildInfo.currWealth, (int)data.Wealth);
            }
            panel.SetInfo(myGuildInfo.guildLevel.ToString() + Singleton<StringTableReader>.instance.GetItem("guildproxy_18"));
        }

        );
    }
    /// <summary>
    /// Opens the speed-up panel only for members holding EGP_LvVmThreeSpeed; others get the denial
    /// message.
    /// </summary>
    private void ShowFciSpeed(SDO.GuildBuildType type)
    {
        if (Singleton<GuildProxy>.instance.IsHavePower(SDO.GuildPowerType.EGP_LvVmThreeSpeed, true))
        {
            SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.GuildLevelSpeed, delegate(GameObject go)
            {
                GuildLevelSpeed panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<GuildLevelSpeed>(UIPath.GuildLevelSpeed);
                if (panel!=null)
                {
                    panel.Init(type);
                }
            }
            );
        }
    }
    /// <summary>
    /// Opens the level-up panel for the facility type without a power check.
    /// </summary>
    private void ShowFciUp(SDO.GuildBuildType type)
    {
        SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.GuildLevelUp, delegate(GameObject go)
        {
            GuildLevelUp panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<GuildLevelUp>(UIPath.GuildLevelUp);
            if (panel != null)
            {
                panel.Init(type);
            }
        }

        );
    }
    /// <summary>
    /// Entering a facility: the workshop opens guild tasks, the office the upgrade view and the
    /// canteen the guild store; the warehouse and other types do nothing.
    /// </summary>
    private void ShowFciIn(SDO.GuildBuildType type)
    {
        switch (type)
        {
            case SDO.GuildBuildType.Guild_WorkShop:
                OpenGuildTask();
                break;
            case SDO.GuildBuildType.Guild_Office://办公室
                ShowGuildFacilitiesUp();
                break;
            case SDO.GuildBuildType.Guild_Supper://食堂
                OpenGuildStore();
                break;
            case SDO.GuildBuildType.Guild_Warehouse://仓库
                break;
            default:
                break;
        }

    }

    #region 军团商店
    private void OpenGuildStore()
    {
        Singleton<StoreLobbyProxy>.instance.SelectStore(StoreType.Guild);
    }
    #endregion
    private void OpenGuildTask()
    {
        CoroutineProvider.instance.StartCoroutine(Singleton<GuildTaskPanelProxy>.instance.GetTaskInfo(true));
    }
    #region 军团徽章名称


    /// <summary>
    /// Rejects empty names and names shorter than two characters with a message before sending; the
    /// new name arrives through Noti_SetGuildName.
    /// </summary>
    private void SetGuildNameReq(string name)
    {
        if (name == string.Empty)
        {
            Singleton<MessageBoxManager>.instance.ShowMessageBox(Singleton<StringTableReader>.instance.GetItem("JoinGuildProxy_5"));
            return;
        }
        if (name.Length < 2)
        {
            Singleton<MessageBoxManager>.instance.ShowMessageBox(Singleton<StringTableReader>.instance.GetItem("JoinGuildProxy_6"));
            return;
        }
        SDO.RLSSetGuildNameReq req = new SDO.RLSSetGuildNameReq();
        req.szGuildName = name;
        NetworkManager.instance.sendOneMsg(req);
    }

    #endregion
	#endregion

	#region   军团解散

    /// <summary>
    /// Closes the donate panel and forgets the guild; the guild panel itself is left open.
    /// </summary>
    private void RLSDisbandGuildNoti(object noti)
    {
        ExitDonatePanel();
        m_MyGuildInfo = null;
    }
    /// <summary>
    /// Used both to invite another role and to answer an invitation; the guild id comes from the
    /// cached guild when in one, otherwise from id.
    /// </summary>
    public IEnumerator Req_InvJoinGuild(Int64 roleId, SDO.JoinType type, UInt32 id = 0)
    {
        SDO.RLSJoinGuildReq req = new SDO.RLSJoinGuildReq();
        req.roleID = roleId;
        req.joinType = type;
        if (myGuildInfo != null && m_MyGuildInfo != null)
        {
            req.guildID = myGuildInfo.guildID;
        }
        else
        {
            req.guildID = id;
        }
        var net = new WaitForResp<SDO.RLSJoinGuildReq, SDO.RLSJoinGuildResp>(req);
        yield return CoroutineProvider.instance.StartCoroutine(net);
        if (!net.error.HasValue)
        { 
            // Only a successful JT_ASK request shows a confirmation; answers and failures show
            // nothing here.
            if(net.resp .nErrorCode ==0)
             if (type==SDO.JoinType.JT_ASK)
                     Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("guildproxy_24"));
        }
    }

    //转让军团长
    public IEnumerator Req_TransferMaster(Int64 roleId)
    {
        // On success the cached guild is dropped and the panel closed and reopened, which
        // refetches role guild info because m_MyGuildInfo is now null.
        SDO.RLSTransferMasterReq req = new SDO.RLSTransferMasterReq();
        req.nAimRoleID = roleId;

        var net = new WaitForResp<SDO.RLSTransferMasterReq, SDO.RLSTransferMasterResp>(req, true);
        yield return CoroutineProvider.instance.StartCoroutine(net);

        if (!net.error.HasValue)
        {
            if (net.resp.nErrorCode == 0)
            {
                m_MyGuildInfo = null;
                Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("guildproxy_20"));
				ExitGuildPanel();
				PendingShowGuildPanel();
            }
        }
    }

    /// <summary>
    /// Shows an invitation prompt unless notices are suppressed; accepting answers the invite only
    /// when the player has no cached guild, otherwise a message explains why not.
    /// </summary>
    private void RLS_joinGuildNoti(object noti)
    {
        SDO.RLSJoinGuildNoti _noti=(SDO.RLSJoinGuildNoti)noti;
        string str = string.Format(Singleton<StringTableReader>.instance.GetItem("guildproxy_25"),_noti.stInviterInfo .szRoleName,_noti.stGuildInfo .guildName);
        if (!Singleton<HintProxy>.instance.CanShowNotice)
        {
            return;
        }
        Singleton<MessageBoxManager>.instance.ShowMessageBox(string.Empty,str, UIPath.MessageBox,
            delegate(MessageBoxManager.Result result)
            {
                if (result == MessageBoxManager.Result .OK )
                {
                    if (!GetInvGuildPower())
                    {
                        CoroutineProvider.instance.StartCoroutine(Singleton<GuildProxy>.instance.Req_InvJoinGuild(_noti.stInviterInfo.nRoleID, SDO.JoinType.JT_ANSWER, _noti.stGuildInfo.guildID));
                    }
                    else
                    {
                        Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("guildproxy_26"));
                    }
                }
            }, MessageBoxManager.Style.CancleAndOK);
    }

    // 解散军团
    private void DisbandGuild()
    {
        // guildState 0 shows one prompt and sends operation 0; any other state shows the other
        // prompt and sends operation 1.
        string str = string.Empty;
        if (myGuildInfo.guildState == 0)
        {
            str=Singleton<StringTableReader>.instance.GetItem("guildproxy_21");
        }
        else
        {
            str=Singleton<StringTableReader>.instance.GetItem("guildproxy_22");
        }
		Singleton<MessageBoxManager>.instance.ShowMessageBox(string.Empty, str, UIPath.MessageBox,
       
           delegate(MessageBoxManager.Result result)
           {
               if (result == MessageBoxManager.Result.OK)
               {
                   if (myGuildInfo != null && myGuildInfo.guildState == 0)
                   {
                       CoroutineProvider.instance.StartCoroutine(Singleton<GuildProxy>.instance.Req_DisbandGuild(0));
                   }
                   else
                   {
                       CoroutineProvider.instance.StartCoroutine(Singleton<GuildProxy>.instance.Req_DisbandGuild(1));
                   }
               }
           }, MessageBoxManager.Style.CancleAndOK);
    }
    /// <summary>
    /// True when guild info is cached, i.e. the player is treated as already in a guild.
    /// </summary>
    public bool GetInvGuildPower()//如果加入了军团
    {
        if (m_MyGuildInfo == null || myGuildInfo == null)
        {
            return false;
        }

        return true;
    }

    //军团成员信息通知
    void RLSGuildMemberUpdatedNoti(object noti)
    {
        // Replaces the record of an existing member only; unknown ids are ignored and no removal
        // happens here. The loop stops right after the assignment, before the enumerator is
        // advanced again.
        SDO.RLSGuildMemberUpdatedNoti _noti = (SDO.RLSGuildMemberUpdatedNoti)noti;
        foreach (KeyValuePair<Int64, SDO.GuildMemberInfo> _Member in m_Members)
        {
            if (_noti.newInfo != null && _noti.newInfo.roleID == _Member.Key)
            {
                m_Members[_Member.Key] = _noti.newInfo;
                break;
            }
        }
        // Redraws only the page under the current tab.
        DoRefreshPage();
    }
   
     // 请求解散军团
      public IEnumerator Req_DisbandGuild(Int32 state)
      {
           // On success the local state flips between 0 and 1 and the disband time is recorded, so
           // DisbandGuild offers the other operation next time.
           SDO.RLSDisbandGuildReq req = new SDO.RLSDisbandGuildReq();
           req.nOperate = state;
           var net = new WaitForResp<SDO.RLSDisbandGuildReq, SDO.RLSDisbandGuildResp>(req, true);
           yield return CoroutineProvider.instance.StartCoroutine(net);
		   if (!net.error.HasValue)
		   {
			   if (net.resp.nErrorCode == 0)
			   {
                   myGuildInfo.nLastDisbandTime = net.resp.nDisbandTime;
                   myGuildInfo.guildState = myGuildInfo.guildState == 0 ? (uint)1 : (uint)0;
			   }
		   }
      }
    #endregion

    #region 设施

    /// <summary>
    /// Returns the cached building list itself, or null when no guild is cached.
    /// </summary>
    public List<SDO.GuildBuildInfo> GetGuildUpInfo()
    {
        if (m_MyGuildInfo!=null)
        {
            return m_MyGuildInfo.arrBuildInfo;
        }
        return null;
    }

    /// <summary>
    /// Returns the level of the building of the given type, or 0 when there is no guild or no such
    /// building.
    /// </summary>
    public int GetGuildUpInfoLevel(SDO.GuildBuildType type)
    {
        if (m_MyGuildInfo != null)
        {
            foreach (SDO.GuildBuildInfo item in m_MyGuildInfo.arrBuildInfo)
            {
                if (type == item.ID)
                {
                    return item.Level;
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// 设施升级
    /// </summary>
    public IEnumerator Req_GuildLevelUp(SDO.GuildBuildType type)
    {
        // Sends the upgrade and waits for the reply without reading it.
        SDO.RLSUpdateGuildBuildReq req = new SDO.RLSUpdateGuildBuildReq();
        req.nBuildType = type;
        var net = new WaitForResp<SDO.RLSUpdateGuildBuildReq, SDO.RLSUpdateGuildBuildResp>(req, true);
        yield return CoroutineProvider.instance.StartCoroutine(net);
    }
	//设施加速

    public IEnumerator Req_GuildQuickened(SDO.GuildBuildType type,int Index)
    {
        // Index is sent as nUseMoney unchanged.
        SDO.RLSSpeedUpGuildBuildReq req = new SDO.RLSSpeedUpGuildBuildReq();
        req.nBuildType = type;
        req.nUseMoney = Index;
        var net = new WaitForResp<SDO.RLSSpeedUpGuildBuildReq, SDO.RLSSpeedUpGuildBuildResp>(req, true);
        yield return CoroutineProvider.instance.StartCoroutine(net);
    }
    #endregion

    #region 捐献
    /// <summary>
    /// One basket line: the item id, how many the player holds, and how many are chosen to donate
    /// (kept between 0 and the held count by the number handlers).
    /// </summary>
    class DonateInfo
    {
        public uint itemid;
        public int totalCount;
        public int donateCount;
        public DonateInfo(uint id_, int totalCount_, int donateCount_)
        {
            itemid = id_;
            totalCount = totalCount_;
            donateCount = donateCount_;
        }
    }
    #endregion
}
