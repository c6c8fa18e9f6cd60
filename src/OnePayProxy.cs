/*
 * Runs the one-purchase recharge activity (type 4 under EActivityRechangeAct). RegisterEvent
 * subscribes Pay to the panel's pay action, registers ShowPanel and UpdatePanel with ActProxy, and
 * shows or hides the world map menu entry. The info field holds the activity list. RegisterEvent,
 * ShowPanel and UpdatePanel refresh it, and Pay and BuyItem read it, so paying relies on one of
 * those having loaded a non-empty list first. A payment goes through SDKManager, and only a
 * reported success sends the activity action request.
 */
using UnityEngine;
using System.Collections.Generic;
using SDO;

public class OnePayproxy : Singleton<OnePayproxy>
{
	//封测一元购入口
	List<ActivityAllInfo> info;
	public OnePayproxy(){}
	
	public void RegisterEvent()
    {
		// Removing before adding keeps Pay subscribed only once when RegisterEvent runs more than
		// once.
		OnePayPanel.Action_Pay -= Pay;
		OnePayPanel.Action_Pay += Pay;
		ActivityAllInfokey actkey1 = new ActivityAllInfokey();
		actkey1.type = 4;
		actkey1.bigtype = ActBigtype.EActivityRechangeAct;
		info = Singleton<ActProxy>.instance.GetListActivityAllInfo(actkey1,true);
		// With no list, the page is never registered and the menu entry is neither added nor
		// removed.
		if(info == null)
		{
			return;
		}
		ActPageInfo actPageInfo = new ActPageInfo();
		actPageInfo.eType = actkey1;
		actPageInfo.path = UIPath.oneBuy;
		actPageInfo.ShowPanel = ShowPanel;
		actPageInfo.UpdateInfo = UpdatePanel;
        Singleton<ActProxy>.instance.RegisterPage(actPageInfo);
		// The menu entry appears only while the first entry is in ACTIVITY_FIRST_COME with its
		// frame open. An empty list or any other state removes it.
		if(info != null && info.Count != 0 && info[0].ActInfo.State == ActivityState.ACTIVITY_FIRST_COME 
			&& info[0].Frameinfo.Open == 1)
		{
			SingletonMonoBehaviour<WorldMapManager>.instance.AddMenu(WorldMapManager.MenuType.OnePay);
			if(info != null && info[0].act.Option_7 > 0)
			{
				 // The red point flag defaults to 1, so it stays lit until ShowPanel writes 0
				 // under the same PlayerPrefs key.
				 int flag = PlayerPrefs.GetInt("act_" + info[0].act.Option_7, 1);
						// A red point key is type plus bigtype times 100, so type 4 with a bigtype
						// value of 1 gives 104.
						Singleton<RedpointProxy>.instance.SetPointInfo((int)actkey1.type + (int)actkey1.bigtype * 100,flag,(int)info[0].act.TypePage);
				
			}
		}
		else
		{
			//更新入口按钮状态
			SingletonMonoBehaviour<WorldMapManager>.instance.RemoveMenu(WorldMapManager.MenuType.OnePay);
		}
	}

	//充值按钮：平台付款成功后才购买
	void Pay()
	{
		// The activity ID goes to the SDK as a string. BuyItem runs only when the callback reports
		// paid, so a failed or cancelled payment sends nothing.
		SingletonMonoBehaviour<SDKManager>.instance.Pay(info[0].ActInfo.ID.ToString(), 1, (paid) =>
		{
			if (paid)
			{
				BuyItem(0);
			}
		});
	}

	//购买按钮请求
	void BuyItem(int index)
	{
		// The true flag is passed unchanged to ActActionReq, while OpenGiftProxy sends the same
		// request with false.
		CoroutineProvider.instance.StartCoroutine(Singleton<ActProxy>.instance.ActActionReq(info[index].ActInfo.ID, true));
	}

	//显示界面
    void ShowPanel(ActivityAllInfokey key)
    {
		// Opening the page clears both the saved flag and the red point before the panel lookup,
		// so they are cleared even if the panel is not found.
		info = Singleton<ActProxy>.instance.GetListActivityAllInfo(key, true);
		if(info != null && info.Count != 0)
		{
			PlayerPrefs.SetInt("act_" + info[0].act.Option_7, 0);
			Singleton<RedpointProxy>.instance.SetPointInfo(key.type + (int)key.bigtype * 100, 0,(int)info[0].act.TypePage);
			Transform comp = Singleton<ActProxy>.instance.GetPanelComp(UIPath.oneBuy);
	        if (comp == null)
	        {
	            return;
	        }
	        OnePayPanel panel = comp.GetComponent<OnePayPanel>();
			if (panel == null)
	        {
	            return;
	        }
			// GetPrizeCount builds a new filtered list on every call. Slot indexes follow the
			// filtered order, so a prize dropped by the gender filter leaves no gap in the panel.
			panel.SetCount(GetPrizeCount(info[0].act.PrizeList).Count,info[0].ActInfo.State,info[0].act.Mainttl);
			for(int i = 0;i < GetPrizeCount(info[0].act.PrizeList).Count;i++)
			{
				ItemData item = Singleton<ItemReader>.instance.GetItem((uint)GetPrizeCount(info[0].act.PrizeList)[i].nItemID);
				if (item == null) continue;
				string iconName = StoreProxy.GetItemIconPath(item);
				string num = string.Empty;
				// Prizes with these use means get an x before the quantity text, and all others
				// show the text alone.
				if(item.useMeans == GoodsUseMeans.EnmUseMeans_Count || item.useMeans == GoodsUseMeans.EnmUseMeans_Trigger 
				|| item.useMeans == GoodsUseMeans.EnmUseMeans_DayTimeProps || item.useMeans == GoodsUseMeans.EnmUseMeans_WeekTimeProps
				|| item.useMeans == GoodsUseMeans.EnmUseMeans_MouthTimeProps)
				{
					num = "x" + ItemProxy.GetItemQuantityDesc((uint)GetPrizeCount(info[0].act.PrizeList)[i].nItemID,(int)GetPrizeCount(info[0].act.PrizeList)[i].nQuantity);
				}
				else
				{
					num = ItemProxy.GetItemQuantityDesc((uint)GetPrizeCount(info[0].act.PrizeList)[i].nItemID,(int)GetPrizeCount(info[0].act.PrizeList)[i].nQuantity);
				}
				panel.SetItem(i,num,(uint)GetPrizeCount(info[0].act.PrizeList)[i].nItemID,string.Empty,iconName);
			}

		}
    }

	/// <summary>
	/// Returns the prizes the current role may see. With RoleGender 1 it drops items whose Gender
	/// is 2, and otherwise it drops Gender 1. Chips are judged by the item GetChipToItem maps them
	/// to. Prizes with no item data are dropped, so for RoleGender 1 a list of three, where one
	/// lacks data and one has Gender 2, yields one entry.
	/// </summary>
	List<ItemBase> GetPrizeCount(List<ItemBase> PrizeList)
	{
		List<ItemBase> _list = new List<ItemBase>();
		for(int i = 0;i < PrizeList.Count;i++)
		{
			ItemBase item = PrizeList[i];
			ItemData itemdata = Singleton<ItemReader>.instance.GetItem((uint)item.nItemID);
			if(itemdata == null)continue;
			if(itemdata.isChip)
			{
				if(SingletonMonoBehaviour<RoleManager>.instance.RoleGender == 1)
				{
					if(Singleton<ItemReader>.instance.GetItem(Singleton<ItemReader>.instance.GetChipToItem(itemdata.Id)).Gender != 2)
					{
						
						_list.Add(item);
					}
				}
				else
				{
					if(Singleton<ItemReader>.instance.GetItem(Singleton<ItemReader>.instance.GetChipToItem(itemdata.Id)).Gender != 1)
					{
						
						_list.Add(item);
					}
				}
			}
			else
			{
				if(SingletonMonoBehaviour<RoleManager>.instance.RoleGender == 1)
				{
					if(itemdata.Gender != 2)
					{
						
						_list.Add(item);
					}
				}
				else//女生看不见男生物品
				{
					if(itemdata.Gender != 1)
					{
						
						_list.Add(item);
					}
				}
			}
		}
		return _list;
	}
	void UpdatePanel(ActivityAllInfokey key)
	{
		// Only this activity's key is handled, and updates for other pages are ignored.
		if(key.bigtype == ActBigtype.EActivityRechangeAct && key.type == 4)
		{
			info = Singleton<ActProxy>.instance.GetListActivityAllInfo(key, true);
			if(info == null || info.Count == 0)
			{
				return;
			}
			// After an update, any state other than ACTIVITY_FIRST_COME shows the reward view.
			// That view is built from the configured prize list for the activity ID, not from
			// info.
			if(info[0].ActInfo.State != ActivityState.ACTIVITY_FIRST_COME)
			{
				//购买完成后弹出物品界面
				CoroutineProvider.instance.StartCoroutine(Singleton<LuckyDrawMngProxy>.instance.ShowRewardView(GetPrizeCount(Singleton<ActConfigTable>.instance.GetItem((uint)info[0].ActInfo.ID).PrizeList),0));
			}

			// The red point stays lit in every state except ACTIVITY_BUY.
			if(info[0].ActInfo.State != ActivityState.ACTIVITY_BUY)
			{
						Singleton<RedpointProxy>.instance.SetPointInfo(key.type + (int)key.bigtype * 100, 1,(int)info[0].act.TypePage);
				
			}
			else
			{
				Singleton<RedpointProxy>.instance.SetPointInfo(key.type + (int)key.bigtype * 100, 0,(int)info[0].act.TypePage);
			}


			Transform comp = Singleton<ActProxy>.instance.GetPanelComp(UIPath.oneBuy);
	        if (comp == null)
	        {
	            return;
	        }
	        OnePayPanel panel = comp.GetComponent<OnePayPanel>();
			if (panel == null)
	        {
	            return;
	        }
			{
				// Repaints the panel the same way ShowPanel does.
				panel.SetCount(GetPrizeCount(info[0].act.PrizeList).Count,info[0].ActInfo.State,info[0].act.Mainttl);
				for(int i = 0;i < GetPrizeCount(info[0].act.PrizeList).Count;i++)
				{
					ItemData item = Singleton<ItemReader>.instance.GetItem((uint)GetPrizeCount(info[0].act.PrizeList)[i].nItemID);
					if (item == null) continue;
					string iconName = StoreProxy.GetItemIconPath(item);
					string num = string.Empty;
					if(item.useMeans == GoodsUseMeans.EnmUseMeans_Count || item.useMeans == GoodsUseMeans.EnmUseMeans_Trigger 
					|| item.useMeans == GoodsUseMeans.EnmUseMeans_DayTimeProps || item.useMeans == GoodsUseMeans.EnmUseMeans_WeekTimeProps
					|| item.useMeans == GoodsUseMeans.EnmUseMeans_MouthTimeProps)
					{
						num = "x" + ItemProxy.GetItemQuantityDesc((uint)GetPrizeCount(info[0].act.PrizeList)[i].nItemID,(int)GetPrizeCount(info[0].act.PrizeList)[i].nQuantity);
					}
					else
					{
						num = ItemProxy.GetItemQuantityDesc((uint)GetPrizeCount(info[0].act.PrizeList)[i].nItemID,(int)GetPrizeCount(info[0].act.PrizeList)[i].nQuantity);
					}
					panel.SetItem(i,num,(uint)GetPrizeCount(info[0].act.PrizeList)[i].nItemID,string.Empty,iconName);
				}
			}
		}
	}
	void ShowActivityItem(int index,int deindex)
	{
	}

}
