/*
 * Shows a three-tab preview of prize items. Awake loads three id lists from RandDailyShowGiftTable
 * (types 2, 1 and 3) through ActProxy.GetPrizeCount and clones template rows into two scroll
 * grids. It also hooks the UIWrapContentEx fill callbacks. The m_fushi tab uses m_activesListgift,
 * always filled from Tabfushi; the m_daojv and m_shipin tabs share m_activesList, and InitView
 * swaps CurPlayerListInfo between their lists. Each fill callback writes the row's real index into
 * the row's name, and SetGoodsInfo or SetGoodsInfoGift parses that name back to pick the entry. A
 * tab click stores CurTabGameObj, switches which list is visible, then SetRightToggle moves the
 * toggle and reloads data.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class RandDailyShowGift : BaseDialogPanel
{

	public GameObject m_fushi;
	public GameObject m_daojv;
	public GameObject m_shipin;
	protected override void Awake()
	{
		base.Awake();
		
		// These three lists are read once here and kept for the panel's lifetime: type 2 feeds
		// m_daojv, type 1 feeds m_fushi and type 3 feeds m_shipin.
		Tabdaojv =Singleton<ActProxy>.instance.GetPrizeCount(Singleton<RandDailyShowGiftTable>.instance.GetListForType(2));
		
		Tabfushi = Singleton<ActProxy>.instance.GetPrizeCount(Singleton<RandDailyShowGiftTable>.instance.GetListForType(1));
		
		Tabshipin = Singleton<ActProxy>.instance.GetPrizeCount(Singleton<RandDailyShowGiftTable>.instance.GetListForType(3));
		item = transform.Find("panel/Scroll View/item").gameObject;
		item2 = transform.Find("panel/Scroll View2/item").gameObject;
		// The templates stay hidden; only the clones made below are shown.
		item.SetActive(false);
		item2.SetActive(false);
		scrollview = transform.Find("panel/Scroll View").gameObject;
		scrollview2 = transform.Find("panel/Scroll View2").gameObject;
		m_TabToggle = transform.Find("panel/tab").GetComponent<SimpleToggle>();
		UIEventListener.Get(m_fushi).onClick = OnTabClick;
		UIEventListener.Get(m_daojv).onClick = OnTabClick;
		UIEventListener.Get(m_shipin).onClick = OnTabClick;
		UIEventListener.Get(transform.Find("panel/bg/btnclose").gameObject).onClick = Close;
		Utility.Hide(m_activesList.gameObject);
		Utility.Show(m_activesListgift.gameObject, true);
		// m_fushi is the starting tab, matching the gift list being the visible one just above.
		CurTabGameObj = m_fushi;
		// The wrap contents reposition these 20 and 6 clones, and the fill callbacks overwrite
		// their names with real indexes.
		for (int i = 0; i < 20; i++)
		{
			GameObject temp = NGUITools.AddChild(scrollview.transform.Find("Grid").gameObject, item);
			temp.SetActive(true);
			temp.name = i.ToString();
		}
		for (int i = 0; i < 6; i++)
		{
			GameObject temp = NGUITools.AddChild(scrollview2.transform.Find("Grid").gameObject, item2);
			temp.SetActive(true);
			temp.name = i.ToString();
		}
		m_activesList.SortBasedOnScrollMovement();     //metodo
		// Both callbacks are assigned before the first ResetContent in InitViewGift below.
		m_activesList.onInitializeItem = OnGoodsItem;  //delegado
		                                               
		m_activesListgift.SortBasedOnScrollMovement();     //metodo
		m_activesListgift.onInitializeItem = OnGoodsItemGift;  //delegado

		// SetRightToggle then calls InitViewGift again, because CurTabGameObj is m_fushi.
		InitViewGift();
		SetRightToggle();
	}


	/// <summary>
	/// Maps CurTabGameObj to toggle index 0, 1 or 2 and reloads that tab's list; any other object
	/// changes nothing.
	/// </summary>
	public void SetRightToggle()
	{
		if (CurTabGameObj == m_fushi)
		{
			this.m_TabToggle.ToggleButton(0);
			InitViewGift();
		}
		else if (CurTabGameObj == m_daojv)
		{
			this.m_TabToggle.ToggleButton(1);
			InitView(Tabdaojv);
		}
		else if (CurTabGameObj == m_shipin)
		{
			this.m_TabToggle.ToggleButton(2);
			InitView(Tabshipin);
		}

	}

	private void Close(GameObject go)
	{
		Close();
	}

	/// <summary>
	/// CurPlayerListInfo becomes the source for SetGoodsInfo, and item_length bounds OnGoodsItem,
	/// so both must change together.
	/// </summary>
	private void InitView(List<uint> info)
	{
		item_length = info.Count;
		CurPlayerListInfo = info;
		m_activesList.ResetContent(item_length, true, false);
	}

	private void InitViewGift()
	{

		 item_length2 = Tabfushi.Count;
		m_activesListgift.ResetContent(item_length2, true, false);
	}

	private void OnGoodsItem(GameObject go, int realIndex, int rowIndex)
	{
		// Indexes outside the list are ignored and the row keeps its old contents; with 4 entries,
		// realIndex 4 or -1 returns here.
		if (realIndex < 0 || realIndex >= item_length)
		{
			return;
		}
		go.name = realIndex.ToString();
		SetGoodsInfo(go);
	}
	private void OnGoodsItemGift(GameObject go, int realIndex, int rowIndex)
	{
		if (realIndex < 0 || realIndex >= item_length2)
		{
			return;
		}
		go.name = realIndex.ToString();
		SetGoodsInfoGift(go);
	}


	public void SetGoodsInfo(GameObject go)
	{
		int Index = System.Convert.ToInt32(go.name);
		ItemData item2 = Singleton<ItemReader>.instance.GetItem(CurPlayerListInfo[Index]);
		if(item2 == null){ return;}
		go.transform.Find("name").GetComponent<UILabel>().text =  StoreProxy.GetItemName(item2);
		string icoPath = StoreProxy.GetItemIconPath(item2);
		
		// The collider, tip bridge and drag script are added only the first time a row is filled;
		// recycled rows skip this and just get new data.
		if( go.transform.Find("Texture").gameObject.GetComponent<ItemTipsBridge>() == null){
			go.transform.Find("Texture").gameObject.AddComponent<BoxCollider>().size = new Vector3( go.transform.Find("Texture").GetComponent<UITexture>().width, go.transform.Find("Texture").GetComponent<UITexture>().height, 1);
			go.transform.Find("Texture").gameObject.AddComponent<ItemTipsBridge>().m_AvatarView = true;
			go.transform.Find("Texture").gameObject.AddComponent<UIDragScrollView>();
			go.transform.Find("Texture").gameObject.GetComponent<ItemTipsBridge>().m_RegardObject = go.transform.Find("Texture").gameObject;
		}
		UserData.Get(((ItemTipsBridge)go.transform.Find("Texture").gameObject.GetComponent<ItemTipsBridge>()).gameObject).obj=(System.Convert.ToUInt32(CurPlayerListInfo[Index]));	   
		
		NGUIUtil.SetUITexturePath(go.transform.Find("Texture").GetComponent<UITexture>(),icoPath);
		go.GetComponent<UISprite>().spriteName=StoreProxy.GetItemRaritySpriteEx(System.Convert.ToUInt32(CurPlayerListInfo[Index]));
		
		
	}
	public void SetGoodsInfoGift(GameObject go)
	{
		int Index = System.Convert.ToInt32(go.name);
		int bNeedChangeId = (SingletonMonoBehaviour<RoleManager>.instance.RoleGender == 2) ? 1 : 0;
		ItemData item3 = Singleton<ItemReader>.instance.GetItem(Tabfushi[Index]);
		if(item3 == null)
		{
			// A missing item shows a fixed placeholder icon and leaves the name label and tip data
			// from the row's earlier use.
			UISetUITexturePath.Get( go.transform.Find("Texture").gameObject).SetPath("Icon/activity/what", true);
			
			return;
		}
		string isIndex;
		// The icon path is built from the item id, e.g. id 1005 gives "Icon/bigicon/1005".
		isIndex =  "Icon/bigicon/"+item3.Id;
		if( go.transform.Find("Texture").gameObject.GetComponent<ItemTipsBridge>() == null){
			go.transform.Find("Texture").gameObject.AddComponent<BoxCollider>().size = new Vector3( go.transform.Find("Texture").GetComponent<UITexture>().width, go.transform.Find("Texture").GetComponent<UITexture>().height, 1);
			go.transform.Find("Texture").gameObject.AddComponent<ItemTipsBridge>().m_AvatarView = true;
			go.transform.Find("Texture").gameObject.GetComponent<ItemTipsBridge>().m_NormalView = false;
			go.transform.Find("Texture").gameObject.AddComponent<UIDragScrollView>();
			go.transform.Find("Texture").gameObject.GetComponent<ItemTipsBridge>().m_RegardObject = go.transform.Find("Texture").gameObject;
		}


		ItemData item6 = Singleton<ItemReader>.instance.GetItem(item3.Id);
		if (item6 == null)
		{
			return;
		}
		go.transform.Find("name").GetComponent<UILabel>().text = item6.Name;
		// Tip data is set only for the first parameter item whose Gender bits overlap RoleGender;
		// e.g. Gender 3 and RoleGender 2 give 2, a match. If none match, the tip keeps its
		// previous id.
		foreach (KeyValuePair<uint, int> pair in item6.paramss)
		{
			ItemData item5 = Singleton<ItemReader>.instance.GetItem(pair.Key);
			if (item5 == null)
			{
				continue;
			}
			if ((item5.Gender & SingletonMonoBehaviour<RoleManager>.instance.RoleGender) == 0)
			{
				continue;
			}
			else
			{
				UserData.Get(((ItemTipsBridge)go.transform.Find("Texture").gameObject.GetComponent<ItemTipsBridge>()).gameObject).obj = (System.Convert.ToUInt32(item3.Id));
				break;
			}
		}
		UISetUITexturePath.Get( go.transform.Find("Texture").gameObject).SetPath(isIndex, true);
		
	}


	/// <summary>
	/// m_daojv and m_shipin show the same list object; only the data loaded by SetRightToggle
	/// differs.
	/// </summary>
	private void OnTabClick(GameObject go)
	{
		CurTabGameObj = go;
		if (go == m_fushi)
		{
			Utility.Hide(m_activesList.gameObject);
			Utility.Show(m_activesListgift.gameObject, true);
		}
		else if (go == m_daojv)
		{
			Utility.Hide(m_activesListgift.gameObject);
			Utility.Show(m_activesList.gameObject, true);
		}
		else if (go == m_shipin)
		{
			Utility.Hide(m_activesListgift.gameObject);
			Utility.Show(m_activesList.gameObject, true);
		}
		SetRightToggle();
	}

	private void OnClick(GameObject go)
	{
		// Destroys the panel registered under LuckRewardView_prefabName instead of calling Close.
		SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.LuckRewardView_prefabName, false, true);
	}
	GameObject item;
	GameObject item2;
	GameObject CurTabGameObj;
	GameObject scrollview, scrollview2;
	public UIWrapContentEx m_activesList;
	public UIWrapContentEx m_activesListgift;
	List<LuckyItemID> highTabel;
	public static System.Action<int, int> Action_SelectLuckTab;
	int item_length;
	int item_length2;
	SimpleToggle m_TabToggle;
	List<uint> CurPlayerListInfo;
	int Showtype;

	List<uint> Tabdaojv;
	List<uint> Tabfushi;
	List<uint> Tabshipin;
	
	
	void Start()
	{
	}
	void Update()
	{
	}
	
}
