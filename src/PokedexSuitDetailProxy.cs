/*
 * Drives the suit detail panel. A suit is chosen either through PokedexSuitItem.ActionSuitItem,
 * subscribed in initData, or directly by id. The suit item's paramss part list then fills the
 * panel's slots and 3D preview, builds both reward lists and the owned/total count, and sets the
 * claim buttons from PokedexMainProxy's suit id arrays and local settings. Req_ReceivePrizeRes
 * sends a claim request; on success updateTip clears the red point, records the claim locally,
 * shows the rewards and locks the button.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using SDO;
using UnityEngine;

public class PokedexSuitDetailProxy : Singleton<PokedexSuitDetailProxy>
{
	/// <summary>
	/// Last selected list index, used to build the red point key in DisapperRedTag. Only the
	/// three-argument selectSuitItem updates it, so the id-only overload keeps the previous index.
	/// </summary>
	int m_index;
	/// <summary>
	/// Each call adds another subscription to the static event, so calling it twice would handle
	/// every selection twice.
	/// </summary>
	public void initData()
	{
		RegisterEvent();
	}
	
	public void  RegisterEvent()
	{
		PokedexSuitItem.ActionSuitItem += selectSuitItem;

	}
	
	/// <summary>
	/// Ignores a null item object or suit id 0, then marks the clicked index as selected. The steps
	/// run in a fixed order: slots and preview first, then rewards, then claim-button states. Each
	/// part in paramss is a pair whose key is a part item id.
	/// </summary>
	public void selectSuitItem(uint suitid,int index,GameObject itemGo)
	{
		if(itemGo == null || suitid == 0)
		{
			return;
		}
		m_index = index;
		
		PokedexSuitDetailPanel panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<PokedexSuitDetailPanel>(UIPath.PokedexSuitDetailPanel, false);
		panel.m_suitImpl.selectIndex = index;
		
		ItemData itemdata = Singleton<ItemReader>.instance.GetItem(suitid);
		string suitname = StoreProxy.GetItemName(itemdata);
		string suitcollect = Singleton<AvatarGainTable>.instance.GetItem((int)suitid);
		string suitcollect2 = Singleton<AvatarGainTable>.instance.GetItem2((int)suitid);
		if(itemdata == null)
		{
			return;
		}
		List<KeyValuePair<uint,int>> pairList = itemdata.paramss;

		//显示列表
		showClothGuid(pairList);
		//显示奖励
		showPrizeGuid(suitcollect,suitcollect2,suitname,pairList,suitid);

		//显示领奖状态
		updateUI((int)suitid);
	}

	/// <summary>
	/// Same flow as the three-argument overload, but it changes neither the list selection nor
	/// m_index.
	/// </summary>
	public void selectSuitItem(uint suitid)
	{
		if(suitid == 0)
		{
			return;
		}
		
		ItemData itemdata = Singleton<ItemReader>.instance.GetItem(suitid);
		string suitname = StoreProxy.GetItemName(itemdata);
		string suitcollect = Singleton<AvatarGainTable>.instance.GetItem((int)suitid);
		string suitcollect2 = Singleton<AvatarGainTable>.instance.GetItem2((int)suitid);
		if(itemdata == null)
		{
			return;
		}
		List<KeyValuePair<uint,int>> pairList = itemdata.paramss;

		//显示列表
		showClothGuid(pairList);
		//显示奖励
		showPrizeGuid(suitcollect,suitcollect2,suitname,pairList,suitid);

		//显示领奖状态
		updateUI((int)suitid);
		
	}

	/// <summary>
	/// A part goes into the slot lists only if its Gender mask shares a bit with the role gender,
	/// so parts with mask 0 never appear. Parts marked isBeauty also go into the decoration list.
	/// Independently of the role, any part with the FEMALE bit goes to the female list and any part
	/// with the MALE bit to the male list. For example, a part with mask FEMALE|MALE for a male
	/// role lands in cloth, female and male.
	/// </summary>
	public void showClothGuid(List<KeyValuePair<uint,int>> list)
	{
		List<ItemData> cloth = new List<ItemData>();
		List<ItemData> beauty = new List<ItemData>();

		List<uint> female = new List<uint>();
		List<uint> male = new List<uint>();
		
		for(int i = 0;i< list.Count;i++)
		{
			//性别检查
			ItemData itemdat = Singleton<ItemReader>.instance.datas[list[i].Key];
			if((itemdat.Gender & SingletonMonoBehaviour<RoleManager>.instance.RoleGender) == 0)//0 OR 0
			{
				//不含本玩家性别检查，不添加
			}
			else
			{
				cloth.Add(itemdat); //同性 or 无性别
				//装饰检查
				if(itemdat.isBeauty) 
				{
					beauty.Add(itemdat);
				}				
			} 

			if((itemdat.Gender & GenderPolicy.FEMALE) != 0)
			{
				female.Add (list[i].Key);
			}	

			if((itemdat.Gender & GenderPolicy.MALE) != 0)
			{
				male.Add (list[i].Key);
			}				
		}

		PokedexSuitDetailPanel panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<PokedexSuitDetailPanel>(UIPath.PokedexSuitDetailPanel, false);
		// PokedexSuitDetailPanel用于外部调用装备服装
		PokedexSuitDetailPanel.action_PartItem = onHandlePartItem;
		
		// Clearing first stops parts from a previously shown suit from staying in slots the new
		// suit does not fill.
		panel.clearClothGuid();
		panel.showClothGuid(cloth);
		panel.showBeautyGuid(beauty);

		SuitType eSuitType = Singleton<PokedexSuitProxy>.instance.getSuitType;
		// Couple suits dress the two couple models. Other suits dress the single model, with the
		// female list first and then the male list, skipping any empty list.
		if(eSuitType == SuitType.Suit_MHLR)
		{
			panel.Wear(female,male);
		}
		else 
		{
			if(female.Count > 0)
			{
				panel.Wear(female);
			}
			if(male.Count > 0)
			{
				panel.Wear(male);
			}

		}
	}

	void onHandlePartItem(uint itemId)
	{
		Singleton<ItemDropProxy>.instance.ClothDrop(itemId);
	}

	private void showPrizeGuid(string prize,string prize2,string name,List<KeyValuePair<uint,int>> pairList,uint suitid)
	{
		// Owned and total counts both cover only the parts that match the role gender. For
		// example, 5 parts with 4 matching and 3 of those in getHasList give 3/4.
		int hascollect = 0;	
		
		List<ItemData> itemdat = new List<ItemData>();
		for(int i = 0;i< pairList.Count;i++)
		{
			ItemData dat = Singleton<ItemReader>.instance.datas[pairList[i].Key];
			//性别检查
			if((dat.Gender & SingletonMonoBehaviour<RoleManager>.instance.RoleGender) == 0)//0 OR 0
			{
				//不含本玩家性别检查，不添加
			}
			else
			{
				itemdat.Add(dat);
			}
		}
		
		foreach(ItemData dat in itemdat)
		{
			if(Singleton<PokedexProxy>.instance.getHasList.Contains(dat.Id))
			{
				hascollect++;
			}
		}
		PokedexSuitDetailPanel panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<PokedexSuitDetailPanel>(UIPath.PokedexSuitDetailPanel, false);
		
		Singleton<PokedexHelper>.instance.Prize(prize);
		List<KeyValuePair<int, int>> prizeArr1 = new List<KeyValuePair<int, int>>(Singleton<PokedexHelper>.instance.getPrizeArr);
		// PokedexHelper keeps one shared prize array, so each list takes its own copy right after
		// its own Prize call, before the next Prize replaces it.
		panel.m_prizeImpl1.Action_ShowItems = (impl, index, deIndex) => ShowPrizeItems(prizeArr1, impl, index, deIndex);
		panel.m_prizeItemList1.ResetContent(prizeArr1.Count, true, false);
		
		Singleton<PokedexHelper>.instance.Prize(prize2);
		List<KeyValuePair<int, int>> prizeArr2 = new List<KeyValuePair<int, int>>(Singleton<PokedexHelper>.instance.getPrizeArr);
		panel.m_prizeImpl2.Action_ShowItems = (impl, index, deIndex) => ShowPrizeItems(prizeArr2, impl, index, deIndex);
		panel.m_prizeItemList2.ResetContent(prizeArr2.Count, true, false);
		
		// The description comes from the suit item itself, fetched again by id.
		string desc = Singleton<ItemReader>.instance.GetItem(suitid).Desc;

		panel.setPrizeView(name,hascollect,itemdat.Count,desc);
	}
	
	/// <summary>
	/// Row builder for both reward lists. An index outside the captured array is ignored. Each
	/// pair's key is the reward item id and its value the quantity shown.
	/// </summary>
	private void ShowPrizeItems(List<KeyValuePair<int, int>> prizeArr, WrapContentImpl<PokedexSuitPrizeItem> impl, int index, int deIndex)
	{
		if (index < 0 || index >= prizeArr.Count) return;

		KeyValuePair<int, int> prize = prizeArr[index];
		
		uint itemid = (uint)prize.Key;
		ItemData itemdat = Singleton<ItemReader>.instance.datas[itemid];

		if (itemdat == null) return;

		PokedexSuitPrizeItemVo vo = new PokedexSuitPrizeItemVo();
		
		vo.itemID = itemid;
		vo.icon = StoreProxy.GetItemIconPath(itemdat);
		vo.icon_bg = StoreProxy.GetItemRaritySpriteEx(itemdat.Id);
		vo.number = prize.Value;
		
		impl.SetItem(index, vo);
	}
	
	/// <summary>
	/// Button 1: a suit in arrSuitID1 is Receive if the local setting "suitid_1" is set, otherwise
	/// NotReceive. A suit in arrSuitID2 is Receive, and any other suit is NotFinsh. Button 2
	/// follows the same rules with arrSuitID3, arrSuitID4 and "suitid_2". For example, suit 1001 in
	/// arrSuitID1 without "1001_1" set is claimable.
	/// </summary>
	private void updateUI(int suitid)
	{
		if(suitid==0)
		{
			return;
		}
		
		
		PokedexSuitDetailPanel panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<PokedexSuitDetailPanel>(UIPath.PokedexSuitDetailPanel, false);

		PrizeType prizetype1 = PrizeType.PrizeTypeNotFinsh;
		if(Singleton<PokedexMainProxy>.instance.arrSuitID1.Contains(suitid))
		{
			if(GameSetting.GetBooleanSetting(GameSetting.SettingType.Setting_Pokedex_OpenTime,suitid + "_" + 1))
			{
				prizetype1 = PrizeType.PrizeTypeReceive;
			}
			else
			{
				prizetype1 = PrizeType.PrizeTypeNotReceive;
			}
		}
		else if(Singleton<PokedexMainProxy>.instance.arrSuitID2.Contains(suitid))
		{
			prizetype1 = PrizeType.PrizeTypeReceive;
		}
		
		KeyValuePair<int,PrizeType> prizePair1 = new KeyValuePair<int, PrizeType>(suitid,prizetype1);

		PrizeType prizetype2 = PrizeType.PrizeTypeNotFinsh;
		if(Singleton<PokedexMainProxy>.instance.arrSuitID3.Contains(suitid))
		{
			if(GameSetting.GetBooleanSetting(GameSetting.SettingType.Setting_Pokedex_OpenTime,suitid + "_" + 2))
			{
				prizetype2 = PrizeType.PrizeTypeReceive;
			}
			else
			{
				prizetype2 = PrizeType.PrizeTypeNotReceive;
			}
		}
		else if(Singleton<PokedexMainProxy>.instance.arrSuitID4.Contains(suitid))
		{	
			prizetype2 = PrizeType.PrizeTypeReceive;
		}
		
		KeyValuePair<int,PrizeType> prizePair2 = new KeyValuePair<int, PrizeType>(suitid,prizetype2);
		

		panel.onPrizeState(prizePair1,prizePair2);
	}
	

	/// <summary>
	/// Runs as a coroutine and waits for the response. It continues only when there is no transport
	/// error and nErrorCode is 0, and it then uses the type and suit id from the response, not the
	/// arguments.
	/// </summary>
	public IEnumerator Req_ReceivePrizeRes (int suitid,int type)
	{
		
		WaitForResp <PDBReceivePrizeReq, PDBReceivePrizeResp> net = new WaitForResp <PDBReceivePrizeReq, PDBReceivePrizeResp> (
			new PDBReceivePrizeReq() {nRoleID = SingletonMonoBehaviour<RoleManager>.instance.RoleId,prizeID = suitid,prizeType = type});
		
		yield return SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine (net);
		
		if (net.error == null && net.resp.nErrorCode == 0)
		{
			updateTip(net.resp.prizeType,net.resp.prizeID);
		}
	}


	/// <summary>
	/// Type 1 reads the first gain string and type 2 the second; any other type leaves it empty.
	/// The red point is updated and the claim recorded in the "suitid_type" setting that updateUI
	/// reads, both before the rewards are parsed. When the parsed reward array is empty, the method
	/// returns before the reward view opens and before the button is locked.
	/// </summary>
	private void updateTip(int type, int suitid)
	{
		string itemString = string.Empty;
		if(type == 1)
		{
			itemString = Singleton<AvatarGainTable>.instance.GetItem(suitid);
		}
		if(type == 2)
		{
			itemString = Singleton<AvatarGainTable>.instance.GetItem2(suitid);
		}
		
		DisapperRedTag(m_index,suitid,type);
		
		SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Singleton<PokedexMainProxy>.instance.GetPokedexPrizeInfoReq());
		
		GameSetting.SetBooleanSetting(GameSetting.SettingType.Setting_Pokedex_OpenTime,true,suitid + "_" + type);
		
		//tip with reward
		Singleton<PokedexHelper>.instance.Prize(itemString);
		SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Singleton<PokedexCollectProxy>.instance.Req_GetFavourRes());
		List<ItemBase> pList = new List<ItemBase>();
		
		if(Singleton<PokedexHelper>.instance.getPrizeArr == null || Singleton<PokedexHelper>.instance.getPrizeArr.Count <= 0)
		{
			return;
		}
		foreach(KeyValuePair<int,int> prize in Singleton<PokedexHelper>.instance.getPrizeArr)
		{
			ItemBase item = new ItemBase();
			item.nItemID = prize.Key;
			item.nQuantity = (uint)prize.Value;
			pList.Add(item);
		}

		SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Singleton<LuckyDrawMngProxy>.instance.ShowRewardView(pList));
		
		PokedexSuitDetailPanel suitPanel = SingletonBehaviour<UIManager>.instance.GetPanelComp<PokedexSuitDetailPanel>(UIPath.PokedexSuitDetailPanel, false);
		suitPanel.setButtonType(type,suitid);

	}

	private void DisapperRedTag(int index,int suitid,int type)
	{

		// Uses the same key formula as PokedexSuitItem's red point. For example, index 2 with suit
		// type 4 gives 3*100+4+3000 = 3304.
		int collectIndex = (index + 1) * 100 + (int)Singleton<PokedexSuitProxy>.instance.getSuitType + 3000;
		// After claiming reward 1, the point stays on if the suit is still in arrSuitID3 and is
		// cleared otherwise. Reward 2 mirrors this with arrSuitID1.
		if(type == 1)  //collect
		{
			if(Singleton<PokedexMainProxy>.instance.arrSuitID3.Contains(suitid))
			{
				Singleton<RedpointProxy>.instance.SetPointInfo(collectIndex,1);
			}
			else
			{
				Singleton<RedpointProxy>.instance.SetPointInfo(collectIndex,0);
			}
		}
		if(type == 2) //forver
		{
			if(Singleton<PokedexMainProxy>.instance.arrSuitID1.Contains(suitid))
			{
				Singleton<RedpointProxy>.instance.SetPointInfo(collectIndex,1);
			}
			else
			{
				Singleton<RedpointProxy>.instance.SetPointInfo(collectIndex,0);
			}
		}
	}

}
