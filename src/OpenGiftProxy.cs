/*
 * Drives a gift activity page that shows one of two activity lists, type 3 or type 4 under
 * EActivity, chosen by the CurInfoTable tab string. RegisterEvent caches both lists in actOpeninfo
 * and actAllinfo, sets red points from them and registers only the type 4 page with ActProxy.
 * ShowPanel and UpdatePanel reload whichever list the tab selects and fill the view. Button
 * actions arrive through OpenGift's static events: buying sends an action request for the first
 * type 3 entry, and receiving sends a prize request for a given ID.
 */
using UnityEngine;
using System.Collections.Generic;
using SDO;

public class OpenGiftProxy : Singleton<OpenGiftProxy>
{
	public List<ItemBase> m_prizeList;
	List<ActivityAllInfo> info;
	List<ActivityAllInfo> actOpeninfo;
	List<ActivityAllInfo> actAllinfo;
	OpenGift panel;
	int PersonNum;
	int Buytime;
	ActivityAllInfokey curKey;
	/// <summary>
	/// Any value other than openbtn selects the type 4 list.
	/// </summary>
	public string CurInfoTable = "openbtn";
	public int Diamond = 188;
	public int BDiamond = 189;
	public OpenGiftProxy(){}

	public void RegisterEvent()
	{
		OpenGift.Action_OpenBuyGift -= OpenReChange;
		OpenGift.Action_OpenGiftRecrive -= ReceiveChange;
		OpenGift.Action_OpenBuyGift += OpenReChange;
		OpenGift.Action_OpenGiftRecrive += ReceiveChange;
		ActivityAllInfokey actkey = new ActivityAllInfokey();
		actkey.type = 3;
		actkey.bigtype = ActBigtype.EActivity;
		actOpeninfo = Singleton<ActProxy>.instance.GetListActivityAllInfo(actkey, true);
		actkey.type = 4;
		actkey.bigtype = ActBigtype.EActivity;
		actAllinfo = Singleton<ActProxy>.instance.GetListActivityAllInfo(actkey, true);
		// Both cached lists must exist and the type 4 list must be non-empty, or the page is never
		// registered.
		if(actAllinfo != null && actOpeninfo != null && actAllinfo.Count != 0)
		{
			// Each Setpoint call also writes red points 9 and 10. Both keys here get the combined
			// count, so 2 claimable type 4 entries and 1 type 3 entry give 3 to each.
			Singleton<RedpointProxy>.instance.SetPointInfo(4 + (int)actkey.bigtype * 100, Setpoint(), (int)actAllinfo[0].act.TypePage);
			Singleton<RedpointProxy>.instance.SetPointInfo(3 + (int)actkey.bigtype * 100, Setpoint(), (int)actAllinfo[0].act.TypePage);
		}
		else
		{
			return;
		}
		ActivityAllInfokey pageKey = new ActivityAllInfokey();
		pageKey.type = 4;
		pageKey.bigtype = ActBigtype.EActivity;
		ActPageInfo actPageInfo = new ActPageInfo();
		actPageInfo.eType = pageKey;
		actPageInfo.path = UIPath.OpenGift_prefabName;
		actPageInfo.ShowPanel = ShowPanel;
		actPageInfo.UpdateInfo = UpdatePanel;
		Singleton<ActProxy>.instance.RegisterPage(actPageInfo);
	}

	//按当前页签取活动列表
	List<ActivityAllInfo> GetCurInfo()
	{
		if(CurInfoTable == "openbtn")
		{
			ActivityAllInfokey openKey = new ActivityAllInfokey();
			openKey.type = 3;
			openKey.bigtype = ActBigtype.EActivity;
			// curKey is updated only on this branch, and the type 4 branch leaves its previous
			// value.
			curKey = openKey;
			return Singleton<ActProxy>.instance.GetListActivityAllInfo(openKey, true);
		}
		ActivityAllInfokey allKey = new ActivityAllInfokey();
		allKey.type = 4;
		allKey.bigtype = ActBigtype.EActivity;
		return Singleton<ActProxy>.instance.GetListActivityAllInfo(allKey, true);
	}

	//统计已领取和未领取的钻石
	void FillContent(OpenGift view, List<ActivityAllInfo> list)
	{
		uint gotDiamond = 0;
		uint leftDiamond = 0;
		uint gotBDiamond = 0;
		uint leftBDiamond = 0;
		foreach(ActivityAllInfo actInfo in list)
		{
			// ACTIVITY_BUY counts as got, and ACTIVITY_FIRST_COME or ACTIVITY_COMPLETE counts as
			// left. Entries in any other state add nothing.
			bool got = actInfo.ActInfo.State == ActivityState.ACTIVITY_BUY;
			bool left = actInfo.ActInfo.State == ActivityState.ACTIVITY_FIRST_COME || actInfo.ActInfo.State == ActivityState.ACTIVITY_COMPLETE;
			if(!got && !left)
			{
				continue;
			}
			foreach(ItemBase prize in actInfo.act.PrizeList)
			{
				// The item ID counted in the first pair of sums depends on the tab: 188 on openbtn
				// and 184 otherwise. Item 189 goes to the second pair on both tabs. A got entry
				// with 188 x50 on openbtn adds 50 to gotDiamond.
				int diamondId = CurInfoTable != "openbtn" ? 184 : 188;
				if(prize.nItemID == diamondId)
				{
					if(got) gotDiamond += prize.nQuantity;
					else leftDiamond += prize.nQuantity;
				}
				if(prize.nItemID == 189)
				{
					if(got) gotBDiamond += prize.nQuantity;
					else leftBDiamond += prize.nQuantity;
				}
			}
		}
		// Person count and buy times are read from the first entry, so the list must be non-empty.
		PersonNum = list[0].ActInfo.option_2;
		Buytime = list[0].ActInfo.option_1;
		view.InitConcent(PersonNum, Buytime, gotDiamond, leftDiamond, gotBDiamond, leftBDiamond);
	}

	void ShowPanel(ActivityAllInfokey key)
	{
		// The key argument is ignored, because the tab decides which list is shown.
		info = GetCurInfo();
		if(info == null || info.Count == 0)
		{
			return;
		}
		Transform comp = Singleton<ActProxy>.instance.GetPanelComp(UIPath.OpenGift_prefabName);
		if(comp == null)
		{
			return;
		}
		OpenGift view = comp.GetComponent<OpenGift>();
		if(view != null)
		{
			view.initview(info);
		}
		FillContent(view, info);
	}

	/// <summary>
	/// Counts entries that are ACTIVITY_COMPLETE with their frame open, using the lists cached in
	/// RegisterEvent. It writes each count to red points 9 and 10 and returns the sum.
	/// </summary>
	int Setpoint()
	{
		int openCount = 0;
		int allCount = 0;
		foreach(ActivityAllInfo actInfo in actAllinfo)
		{
			if(actInfo.ActInfo.State == ActivityState.ACTIVITY_COMPLETE && actInfo.Frameinfo.Open == 1)
			{
				allCount++;
			}
		}
		foreach(ActivityAllInfo actInfo in actOpeninfo)
		{
			if(actInfo.ActInfo.State == ActivityState.ACTIVITY_COMPLETE && actInfo.Frameinfo.Open == 1)
			{
				openCount++;
			}
		}
		Singleton<RedpointProxy>.instance.SetPointInfo(9, openCount, -1);
		Singleton<RedpointProxy>.instance.SetPointInfo(10, allCount, -1);
		return openCount + allCount;
	}

	void UpdatePanel(ActivityAllInfokey key)
	{
		// The panel is refreshed first, and then the red points are recomputed from the cached
		// lists.
		ShowPanel(key);
		if(actAllinfo != null && actOpeninfo != null && actAllinfo.Count != 0)
		{
			Singleton<RedpointProxy>.instance.SetPointInfo(4 + (int)key.bigtype * 100, Setpoint(), (int)actAllinfo[0].act.TypePage);
			Singleton<RedpointProxy>.instance.SetPointInfo(3 + (int)key.bigtype * 100, Setpoint(), (int)actAllinfo[0].act.TypePage);
		}
	}

	//领取奖励请求
	void ReceiveChange(int ID)
	{
		CoroutineProvider.instance.StartCoroutine(Singleton<ActProxy>.instance.GetPrizeInfoReq(ID));
	}

	//购买请求
	void OpenReChange()
	{
		// Always buys the first type 3 entry, whatever tab is active.
		CoroutineProvider.instance.StartCoroutine(Singleton<ActProxy>.instance.ActActionReq(actOpeninfo[0].ActInfo.ID, false));
	}

	void RefreshPage(Dictionary<ActivityType, RoleActInfo> info, bool isShow)
	{
	}

	public void InitView()
	{
		// Reloads both lists instead of using the cached ones, and stops if either is empty.
		ActivityAllInfokey actkey = new ActivityAllInfokey();
		actkey.type = 3;
		actkey.bigtype = ActBigtype.EActivity;
		List<ActivityAllInfo> openList = Singleton<ActProxy>.instance.GetListActivityAllInfo(actkey, true);
		if(openList == null || openList.Count == 0)
		{
			return;
		}
		actkey.type = 4;
		actkey.bigtype = ActBigtype.EActivity;
		List<ActivityAllInfo> allList = Singleton<ActProxy>.instance.GetListActivityAllInfo(actkey, true);
		if(allList == null || allList.Count == 0)
		{
			return;
		}
		List<ActivityAllInfo> curList = GetCurInfo();
		if(curList == null || curList.Count == 0)
		{
			return;
		}
		Transform comp = Singleton<ActProxy>.instance.GetPanelComp(UIPath.OpenGift_prefabName);
		if(comp == null)
		{
			return;
		}
		OpenGift view = comp.GetComponent<OpenGift>();
		if(view != null)
		{
			view.initview(curList);
		}
		FillContent(view, curList);

		// Unlike Setpoint, these counts include COMPLETE entries whose frame is closed, and the
		// combined type 3 and type 4 keys are not updated.
		uint openCount = 0;
		uint allCount = 0;
		foreach(ActivityAllInfo actInfo in allList)
		{
			if(actInfo.ActInfo.State == ActivityState.ACTIVITY_COMPLETE)
			{
				allCount++;
			}
		}
		foreach(ActivityAllInfo actInfo in openList)
		{
			if(actInfo.ActInfo.State == ActivityState.ACTIVITY_COMPLETE)
			{
				openCount++;
			}
		}
		Singleton<RedpointProxy>.instance.SetPointInfo(9, (int)openCount, -1);
		Singleton<RedpointProxy>.instance.SetPointInfo(10, (int)allCount, -1);
	}
}
