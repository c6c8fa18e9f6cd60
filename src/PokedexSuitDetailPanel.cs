/*
 * Shows the detail view of one collection suit: a 3D preview model (or a couple pair), up to four
 * clothing slots and four decoration slots, two reward lists and two reward-claim buttons. Start
 * builds the role's own model once, dressed in its current avatar list, and sets up the three
 * wrap-content lists. After that, PokedexSuitDetailProxy drives the content through
 * clearClothGuid, showClothGuid, showBeautyGuid, the Wear overloads, setPrizeView and
 * onPrizeState. msuitid is set by onPrizeState or setButtonType(int,int) and is the suit id either
 * reward button sends when it requests a claim. Slot clicks reach the proxy through the static
 * action_PartItem delegate, which the proxy assigns.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using SDO;

public class PokedexSuitDetailPanel : BaseDialogPanel 
{
	public GameObject m_ClothGrid;
	public GameObject m_BeautyGrid;
	
	public UIShow3D m_Show3D;
	
	/// <summary>
	/// Role gender read from publicInfo in Start and again in CreatView; the single preview model
	/// and loverMyPlayer use it, and CreatView derives the partner's opposite gender from it.
	/// </summary>
	uint m_eGender = 0;
	
	Player player;
	
	/// <summary>
	/// Couple preview models: loverMyPlayer has the role's gender and loverPlayer the opposite one.
	/// Both are created only in CreatView, so it must have run before the two-list Wear overload is
	/// used.
	/// </summary>
	Player loverMyPlayer;
	Player loverPlayer;
	public static int loveTokenEffectId;
	/// <summary>
	/// Id of the effect linking the two couple models; CreatView stops the previous one before
	/// starting a new one, so repeated calls keep a single effect.
	/// </summary>
	int effectId = 0;
	
 	public UILabel m_labelText;
	public GameObject m_prizeBtn1;
	public GameObject m_prizeBtn2;

	public UILabel m_prizeDesc;
	
	public UIWrapContentEx m_suitItemList;//服装列表
	public WrapContentImpl<PokedexSuitItem> m_suitImpl = new WrapContentImpl<PokedexSuitItem>();
	public GameObject m_suitlItemObj;
	
	public UIWrapContentEx m_prizeItemList1;//奖励列表
	public WrapContentImpl<PokedexSuitPrizeItem> m_prizeImpl1 = new WrapContentImpl<PokedexSuitPrizeItem>();
	public GameObject m_prizeItemObj;
	
	public UIWrapContentEx m_prizeItemList2;//奖励列表
	public WrapContentImpl<PokedexSuitPrizeItem> m_prizeImpl2 = new WrapContentImpl<PokedexSuitPrizeItem>();

	/// <summary>
	/// Suit id sent by both claim buttons; it stays at its default until onPrizeState or
	/// setButtonType(int,int) stores a nonzero id.
	/// </summary>
	int msuitid;
	
	void Start()
	{
		
		UIEventListener.Get(m_prizeBtn1).onClick += onHandlePrizeBtn1;
		UIEventListener.Get(m_prizeBtn2).onClick += onHandlePrizeBtn2;
		PlayerData playerdat = SingletonMonoBehaviour<RoleManager>.instance.myPlayerData;
		m_eGender = playerdat.publicInfo.Gender;
		// The guard keeps a single preview model, and the PutonFailed handler is attached only
		// when the model is created.
		if(player == null)
		{
			player = SingletonBehaviour<EntityManager>.instance.CreatePlayer(m_eGender, m_Show3D.layer, m_Show3D.target);
			VipPlayerBridge.Get(player.gameObject);
			player.PutonFailed.Add(Singleton<StoreProxy>.instance.PlayerAvatarPutFailed);
		}

		player.Wear(playerdat.publicInfo.avatarList);
		
		// 服装列表
		m_suitImpl.Init(5,m_suitlItemObj,m_suitItemList);
		// Both reward lists clone the same m_prizeItemObj template and differ only in the first
		// Init argument.
		m_prizeImpl1.Init(6,m_prizeItemObj,m_prizeItemList1);
		m_prizeImpl2.Init(4,m_prizeItemObj,m_prizeItemList2);
	}

	/// <summary>
	/// 处理单个服装的点击事件
	/// </summary>
	public static Action<uint> action_PartItem;

	void Update()
	{

	}
	
	/// <summary>
	/// Couple dressing: it returns if either list is null. A MALE role model gets the male list and
	/// the partner gets the female list; for any other role gender the lists swap, so a female role
	/// wears the female list and the partner wears the male list.
	/// </summary>
	public void Wear(List<uint> female, List<uint> male)
	{
		if (female == null || male == null) {
			return;
		}
		Gender gender = (Gender)SingletonMonoBehaviour<RoleManager>.instance.RoleGender; 
		if(gender == Gender.MALE)
		{
			loverMyPlayer.Wear(male);
			loverPlayer.Wear(female);
		}
		else
		{
			loverMyPlayer.Wear(female);
			loverPlayer.Wear(male);
		}
	}
	
	/// <summary>
	/// An empty list is skipped so the current outfit stays. In non-couple suits the proxy calls
	/// this with the female list and then the male list on the same model.
	/// </summary>
	public void Wear(List<uint> avatarlist)
	{
		if(avatarlist.Count > 0)
		{
			player.Wear(avatarlist);
		}
	}
	
	/// <summary>
	/// Hides the single preview model and switches to the couple view. The partner's gender is the
	/// flip of the role's: MALE gives FEMALE and any other value gives MALE. Both models are
	/// created once and reused; only the role's model is dressed, with its current avatar list, and
	/// only when it is first created. Effect 102 is then restarted between the two models.
	/// </summary>
	public void CreatView()
	{
		player.Hide();
		PlayerData playerdat = SingletonMonoBehaviour<RoleManager>.instance.myPlayerData;
		m_eGender = playerdat.publicInfo.Gender;
		LoverVO vo = SingletonMonoBehaviour<FriendManager>.instance.lover;
		if(loverPlayer == null)
		{
			Gender otherGender = (Gender)m_eGender;
			if(otherGender == Gender.MALE)
			{
				otherGender = Gender.FEMALE;
			}
			else
			{
				otherGender = Gender.MALE;
			}
			loverPlayer = SingletonBehaviour<EntityManager>.instance.CreatePlayer((uint)otherGender, m_Show3D.layer, m_Show3D.target);
			VipPlayerBridge.Get(loverPlayer.gameObject);
			loverPlayer.PutonFailed.Add(Singleton<StoreProxy>.instance.PlayerAvatarPutFailed);

		}
		if(loverMyPlayer == null)
		{
			loverMyPlayer = SingletonBehaviour<EntityManager>.instance.CreatePlayer(m_eGender, m_Show3D.layer, m_Show3D.target);
			VipPlayerBridge.Get(loverMyPlayer.gameObject);
			loverMyPlayer.PutonFailed.Add(Singleton<StoreProxy>.instance.PlayerAvatarPutFailed);
			
			loverMyPlayer.Wear(playerdat.publicInfo.avatarList);
			
		}
		
		SingletonMonoBehaviour<EffectManager>.instance.StopEffect(effectId);
		effectId = SingletonMonoBehaviour<EffectManager>.instance.PlayEffect(102,loverMyPlayer.gameObject,loverPlayer.gameObject, 0);

	}

	/// <summary>
	/// Fills the slots named "1" to "4" under m_ClothGrid in list order; with six items, slots 1–4
	/// are filled and the loop returns at the fifth. Each slot keeps its item id in UserData for
	/// onHandlePartItem.
	/// </summary>
	public void showClothGuid(List<ItemData> list)
	{
		for(int i=0;i<list.Count;i++)
		{
			if(i >= 4)
			{
				return;
			}
			
			GameObject t = m_ClothGrid.transform.FindChild((i + 1).ToString()).gameObject;
			if (t == null) break;

			// 保存数据
			UserData.Get(t).obj = list[i].Id;

			UITexture icon = GameUtils.FindGameObjectInChildrenByName(t, "icon").GetComponent<UITexture>();
			UISprite light = GameUtils.FindGameObjectInChildrenByName(t, "light").GetComponent<UISprite>();
			NGUIUtil.SetUITexturePath(icon, StoreProxy.GetItemIconPath(list[i]));
			light.spriteName = StoreProxy.GetItemRaritySpriteEx(list[i].Id);
			// An item in the forever list shows normal icon and frame. An item in the aging list
			// keeps its icon normal but grays the rarity frame. Any other item grays both, yet
			// keeps its collider enabled so the slot can still be clicked.
			if(Singleton<PokedexProxy>.instance.getForoverlist.Contains(list[i].Id))
			{
				UIGrayWidget forver_icon = UIGrayWidget.Get(t);
				forver_icon.Gray = false;
				
				UIGrayWidget light_icon = UIGrayWidget.Get(light.gameObject);
				light_icon.Gray = false;
			}
			else if(Singleton<PokedexProxy>.instance.getAginglist.Contains(list[i].Id))
			{
				UIGrayWidget forver_icon = UIGrayWidget.Get(t);
				forver_icon.Gray = false;
				
				UIGrayWidget light_icon = UIGrayWidget.Get(light.gameObject);
				light_icon.Gray = true;
			}
			else
			{
				UIGrayWidget html_icon = UIGrayWidget.Get(t);
				html_icon.colliderDisable = false;
				html_icon.Gray = true;
				
				UIGrayWidget light_icon = UIGrayWidget.Get(light.gameObject);
				light_icon.Gray = true;
			}
		}
	}

	/// <summary>
	/// Same filling and gray rules as showClothGuid, applied to the decoration slots under
	/// m_BeautyGrid.
	/// </summary>
	public void showBeautyGuid(List<ItemData> list)
	{
		for(int i=0;i<list.Count;i++)
		{
			if(i >= 4)
			{
				return;
			}
			
			GameObject t = m_BeautyGrid.transform.FindChild((i + 1).ToString()).gameObject;
			if (t == null) break;
			
			// 保存数据
			UserData.Get(t).obj = list[i].Id;
			
			UITexture icon = GameUtils.FindGameObjectInChildrenByName(t, "icon").GetComponent<UITexture>();
			UISprite light = GameUtils.FindGameObjectInChildrenByName(t, "light").GetComponent<UISprite>();
			NGUIUtil.SetUITexturePath(icon, StoreProxy.GetItemIconPath(list[i]));
			light.spriteName = StoreProxy.GetItemRaritySpriteEx(list[i].Id);
			
			if(Singleton<PokedexProxy>.instance.getForoverlist.Contains(list[i].Id))
			{
				UIGrayWidget forver_icon = UIGrayWidget.Get(t);
				forver_icon.Gray = false;
				
				UIGrayWidget light_icon = UIGrayWidget.Get(light.gameObject);
				light_icon.Gray = false;
			}
			else if(Singleton<PokedexProxy>.instance.getAginglist.Contains(list[i].Id))
			{
				UIGrayWidget forver_icon = UIGrayWidget.Get(t);
				forver_icon.Gray = false;
				
				UIGrayWidget light_icon = UIGrayWidget.Get(light.gameObject);
				light_icon.Gray = true;
			}
			else
			{
				UIGrayWidget html_icon = UIGrayWidget.Get(t);
				html_icon.colliderDisable = false;
				html_icon.Gray = true;
				
				UIGrayWidget light_icon = UIGrayWidget.Get(light.gameObject);
				light_icon.Gray = true;
			}
		}
	}
	
	// 点击装备某个服装
	void onHandlePartItem(GameObject obj)
	{
		// Slots cleared by clearClothGuid hold null and are ignored, as is id 0. action_PartItem
		// is invoked without a check, so the proxy's showClothGuid must have assigned it first.
		if (UserData.Get(obj).obj == null)
		{
			return;
		}
		uint nItemID = (uint)UserData.Get(obj).obj;
		if (nItemID == 0)
		{
			return ;
		}
		action_PartItem(nItemID);
	}

	/// <summary>
	/// Resets slots "1" to "4" in both grids, stopping at the first missing child in either one.
	/// Cloth slots lose their stored id, icon and frame, are un-grayed and get the click handler.
	/// Beauty slots only lose icon and frame. The handler is assigned with =, so repeated calls
	/// never stack it.
	/// </summary>
	public void clearClothGuid()
	{
		for(int i=0;i < 4;i++)
		{
			GameObject t = m_ClothGrid.transform.FindChild((i + 1).ToString()).gameObject;
			if (t == null) break;
			
			//清楚保存的数据
			UserData.Get(t).obj = null;
			UITexture icon = GameUtils.FindGameObjectInChildrenByName(t, "icon").GetComponent<UITexture>();
			UISprite light = GameUtils.FindGameObjectInChildrenByName(t, "light").GetComponent<UISprite>();
			NGUIUtil.SetUITexturePath(icon, null);
			light.spriteName =null;
			
			GameObject t2 = m_BeautyGrid.transform.FindChild((i + 1).ToString()).gameObject;
			if (t2 == null) break;
			UITexture icon2 = GameUtils.FindGameObjectInChildrenByName(t2, "icon").GetComponent<UITexture>();
			UISprite light2 = GameUtils.FindGameObjectInChildrenByName(t2, "light").GetComponent<UISprite>();
			NGUIUtil.SetUITexturePath(icon2, null);
			light2.spriteName =null;
			
			UIGrayWidget mGray = UIGrayWidget.Get(light.gameObject);
			mGray.Gray =false;
			UIGrayWidget uIGrayWidget = UIGrayWidget.Get(t);
			uIGrayWidget.Gray= false;
			
			UIEventListener.Get(t).onClick =onHandlePartItem;
		}
	}

	public void setPrizeView(string suitname,int hascollect,int collect,string icondesc)
	{
		// For example, a suit named "Spring" with 3 of 5 parts owned shows "Spring(3/5)".
		m_labelText.text = suitname + "("+hascollect+"/"+collect + ")";
		m_prizeDesc.text = icondesc;
	}
	
	
	void onHandlePrizeBtn1(GameObject obj)
	{
		// Type 1 claims the first reward and type 2 the second; the proxy's updateTip handles a
		// successful response.
		StartCoroutine(Singleton<PokedexSuitDetailProxy>.instance.Req_ReceivePrizeRes(msuitid,1));
	}

	void onHandlePrizeBtn2(GameObject obj)
	{
		StartCoroutine(Singleton<PokedexSuitDetailProxy>.instance.Req_ReceivePrizeRes(msuitid,2));
	}

	public void onPrizeState(KeyValuePair<int,PrizeType> collect,KeyValuePair<int,PrizeType> forver)
	{
		
		// A suit key of 0 means no suit, and the buttons are left unchanged. Only the collect
		// pair's key is stored; the forver pair's key is not read.
		if(collect.Key == 0)
		{
			return;
		}
		msuitid = collect.Key;
		
		setButtonType(m_prizeBtn1,collect);
		setButtonType(m_prizeBtn2,forver);
	}
	
	/// <summary>
	/// Label text comes from the string table by state. Every state other than PrizeTypeNotReceive
	/// grays the button and its children and disables its collider; PrizeTypeNotReceive only
	/// removes the gray.
	/// </summary>
	private void setButtonType(GameObject obj,KeyValuePair<int,PrizeType> temp)
	{
		if(obj == null)
		{
			return;
		}
		
		string typestring = string.Empty;
		switch(temp.Value)
		{
		case PrizeType.PrizeTypeNotFinsh:
			typestring = Singleton<StringTableReader>.instance.GetItem("lack_of");
			break;
		case PrizeType.PrizeTypeNotReceive:
			typestring = Singleton<StringTableReader>.instance.GetItem("GetPrize");
			break;
		case PrizeType.PrizeTypeReceive:
			typestring = Singleton<StringTableReader>.instance.GetItem("GuildTaskPanel_6");
			break;
		default:
			typestring = Singleton<StringTableReader>.instance.GetItem("Agreement_return_error");
			break;
		}
		
		UILabel lable = obj.transform.FindChild("text").gameObject.GetComponent<UILabel>();
		lable.text = typestring;
		
		
		if(temp.Value != PrizeType.PrizeTypeNotReceive)
		{
			UIGrayWidget mGray = UIGrayWidget.Get(obj);
			mGray.colliderDisable = true;
			mGray.includeChildren = true;
			mGray.Gray = true;
		}
		else
		{
			UIGrayWidget mGray = UIGrayWidget.Get(obj);
			mGray.Gray = false;
		}
	}
	
	/// <summary>
	/// Used after a successful claim: type 1 locks button 1 and any other nonzero type locks button
	/// 2. The button shows the received text and its collider is disabled.
	/// </summary>
	public void setButtonType(int type,int suitid)
	{
		if(suitid == 0 || type == 0)
		{
			return;
		}
		msuitid = suitid;
		
		GameObject obj;
		if(type == 1) 
		{
			obj = m_prizeBtn1;
		}
		else 
		{
			obj = m_prizeBtn2;
		}

		UILabel lable = obj.transform.FindChild("text").gameObject.GetComponent<UILabel>();
	
		string typestring = Singleton<StringTableReader>.instance.GetItem("GuildTaskPanel_6");
		lable.text = typestring;

		
		UIGrayWidget mGray = UIGrayWidget.Get(obj);
		mGray.colliderDisable = true;
		mGray.includeChildren = true;
		mGray.Gray = true;
	}
}
