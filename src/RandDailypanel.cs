/*
 * Runs a raffle wheel panel for raffleType. Every button handler first calls HasRaffle, which
 * reloads m_rflFrameInfo and m_rflInfo from RaffleProxy, shows or hides m_Refresh, and blocks the
 * action when either is null. Init fills the time range, the buy or receive button, the twelve
 * prize slots and the cost labels from that cached data. StartRand finds the drawn prize's slot
 * and runs RandGift, which turns m_randTweenRotation in 30-degree steps, slowing at the end, and
 * then asks for the prize. Icon paths loaded for slots are recorded so OnDestroy can evict them
 * from the TextureLoader cache.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using SDO;

public class RandDailypanel : BaseDialogPanel
{

	public RandDailypanel ()
	{
	}
	public SDO.RaffleType raffleType = SDO.RaffleType.RFL_RUNE;
	/// <summary>
	/// Must equal both the number of "Texture (n)" children and the prize list length, or
	/// SetRaffleInfo fills nothing.
	/// </summary>
	public int MAX_COUNT = 12;
	public class RaffGoInfo
	{
		public GameObject icon;
		public UILabel num;
	}
	
	public int MAX_BUYNUM = 10;
	private List<RaffGoInfo> m_RaffGoInfo = new List<RaffGoInfo> ();
	private List<string> m_raffleItem = new List<string>();
	private GameObject m_CurTabGameObj;
	private bool isBuyNow = true;
	int RaffNum = 1;	
	#region Unity event functions

	private SDO.ItemBase itemUse;
	protected override void Awake ()
	{
		base.Awake ();
		UIEventListener.Get (m_Refresh).onClick = delegate(GameObject go) {
			if (HasRaffle ()) {
				StartCoroutine (Singleton<RaffleProxy>.instance.RaffleOperateReq (SDO.RaffleOperate.RAFFLE_OP_REFRESH, raffleType, 0, 1));
			}
		};
		
		UIEventListener.Get (m_Info).onClick = delegate(GameObject go) {
			if (HasRaffle ()) {
				Singleton<SystemProxy>.instance.ShowCommonRule ("RandDailypanel_desc");
			}
		};
		UIEventListener.Get (m_PrizeShow).onClick = delegate(GameObject go) {
			if (HasRaffle ()) {
				Singleton<RaffleProxy>.instance.ShowRandDailyShowGift ();
			}
		};
		
		// A single draw disables Buy, Refresh and BuyTen for 9 real seconds through ResetBuyBtn,
		// so clicks in that time are not received.
		UIEventListener.Get (m_Buy).onClick = delegate(GameObject go) {
			if(HasRaffle()){
				m_Buy.GetComponent<BoxCollider>().enabled = false;
				m_Refresh.GetComponent<BoxCollider>().enabled = false;
				m_BuyTen.GetComponent<BoxCollider>().enabled = false;
				StartCoroutine(ResetBuyBtn()); 
				StartCoroutine(Singleton<RaffleProxy>.instance.RaffleOperateReq(SDO.RaffleOperate.RAFFLE_OP_DRAW,raffleType,0,1));
			}	
		};
		// The ten-draw runs RandGift with IsReceive false: only the 72-step opening spin plays, no
		// prize request follows, and the buttons stay enabled.
		UIEventListener.Get (m_BuyTen).onClick = delegate(GameObject go) {
			if(HasRaffle()){
				StartCoroutine(Singleton<RaffleProxy>.instance.RaffleOperateReq(SDO.RaffleOperate.RAFFLE_OP_DRAW,raffleType,0,MAX_BUYNUM));
				StartCoroutine(RandGift(0,false));
			}
		};
		
		UIEventListener.Get (m_receive).onClick = delegate(GameObject go) {
			if (HasRaffle ()) {
				StartCoroutine(Singleton<RaffleProxy>.instance.GetRafflePrizeReq(raffleType));
			}
		};
		
		UIEventListener.Get (m_tabMy).onClick = OnTabClick;
		UIEventListener.Get (m_tabAll).onClick = OnTabClick;
		
		// Child names are 1-based, so slot list index 0 holds "Texture (1)" and index 11 holds
		// "Texture (12)".
		for (int i=1; i<=MAX_COUNT; ++i) {
			RaffGoInfo _tempRaffGo = new RaffGoInfo ();
			_tempRaffGo.icon = m_RaffListRoot.transform.Find ("Texture (" + i + ")").gameObject;
			_tempRaffGo.num = m_RaffListRoot.transform.Find ("Texture (" + i + ")/Label").GetComponent<UILabel> ();
			m_RaffGoInfo.Add (_tempRaffGo);
		}
		SetRightToggle ();
	}

	IEnumerator ResetBuyBtn() {//购买按钮重新可以点击
		yield return StartCoroutine(new WaitForRealSecends(9));
		m_Buy.GetComponent<BoxCollider>().enabled = true;
		m_BuyTen.GetComponent<BoxCollider>().enabled = true;
		m_Refresh.GetComponent<BoxCollider>().enabled = true;
	}
	
	/// <summary>
	/// A null or unknown tab falls back to index 0, the same as m_tabMy.
	/// </summary>
	public void SetRightToggle()
	{
		if (m_CurTabGameObj == m_tabMy)
		{
			this.m_TabToggle.ToggleButton(0);
		}
		else if (m_CurTabGameObj == m_tabAll)
		{
			this.m_TabToggle.ToggleButton(1);
		}
		else
		{
			this.m_TabToggle.ToggleButton(0);
		}
	}

	public void SetRaffLog(string log)
	{
		RaffLog.text = log;
	}
	
	private void OnTabClick(GameObject go)
	{
		m_CurTabGameObj = go;
		if (go == m_tabMy)
		{
			this.m_TabToggle.ToggleButton(0);
			// The own-log tab always passes RFL_RUNE, while the all tab requests records for
			// raffleType through a coroutine.
			Singleton<RaffleProxy>.instance.SetRaffLog(0, SDO.RaffleType.RFL_RUNE);
		}
		else if (go == m_tabAll)
		{
			m_TabToggle.ToggleButton(1);
			StartCoroutine (Singleton<RaffleProxy>.instance.GetRaffleRecordReq ((int)SDO.RflLogType.RFL_REC_TYPE_OTHERS,raffleType));
		}
	}
	
	public void OnDestroy ()
	{
		// m_raffleItem gains a path on every SetRaffleInfo call, so one path may be listed and
		// removed more than once.
		if (this.m_raffleItem.Count > 0 && SingletonMonoBehaviour<TextureLoader>.hasInstance ()) {
			foreach (string path in this.m_raffleItem) {
				SingletonMonoBehaviour<TextureLoader>.instance.RemoveAssetForCache (path);
			}
			this.m_raffleItem.Clear ();
		}
	}

/// <summary>
/// The tween plays even without raffle info; the spin starts only when m_rflInfo exists, and an id
/// not in arrPrize spins to slot 0.
/// </summary>
public	void StartRand(int id){
		m_UIPlayTween.enabled = true;
	
		this.m_UIPlayTween.resetOnPlay = true;
		this.m_UIPlayTween.Play (true);


		if(m_rflInfo != null){
			int index = 0;
			for(int i=0;i<m_rflInfo.arrPrize.Count;i++){
				if(m_rflInfo.arrPrize[i].id == id){
					index = i;
					break;
				}
			}
			StartCoroutine(RandGift(index));
		}
		

		}

	/// <summary>
	/// Each step turns 30 degrees from -(i*30%360): 72 steps make six turns, then 24+index steps
	/// make two more turns plus index slots. With index 3, k is 27, and the last step (i=26) goes
	/// from -60 to -90, which is slot 3.
	/// </summary>
	private IEnumerator RandGift(int index,bool IsReceive = true){
		
		System.Random rm = new System.Random ((int)System.DateTime.Now.Ticks);
		// Next(5,9) returns 5 to 8, the number of final slow steps.
		int randnum=rm.Next(5,9);//随机数的个数
		for(int i=0;i<72;i++)
		{
			m_randTweenRotation.from=new Vector3(0, 0,-( i*30%360));
			m_randTweenRotation.to=new Vector3(0, 0,-(i*30%360+30));
			
			m_randTweenRotation.duration=0.001f;
			yield return StartCoroutine(new WaitForRealSecends(0.001f));
			 StartCoroutine(PlaySound("effect/zhuanpan2", 0));
			m_randTweenRotation.PlayForward();
		}
		
		int k=24+index;
		
		if(IsReceive)
			for(int i=0;i<k;i++)
			{
				m_randTweenRotation.from=new Vector3(0, 0,-( i*30%360));
				m_randTweenRotation.to=new Vector3(0, 0,-(i*30%360+30));
				// The last randnum steps wait 0.015*i seconds (i=26 waits 0.39), and earlier ones
				// wait i/150+0.001 (i=20 waits about 0.134), so the wheel slows as i grows.
				if(k-i<=randnum)		
				{
					m_randTweenRotation.duration=0.015f*i;
					yield return StartCoroutine(new WaitForRealSecends(0.015f*i));
					 StartCoroutine(PlaySound("effect/zhuanpan2", 0));
				}
				else
				{
					m_randTweenRotation.duration=(i/150.0f+0.001f);
					yield return StartCoroutine(new WaitForRealSecends(i/150.0f+0.001f));
					 StartCoroutine(PlaySound("effect/zhuanpan2", 0));
				}
				m_randTweenRotation.PlayForward();
			}
		// The prize is requested only after the whole spin has finished.
		if(IsReceive)
			StartCoroutine(Singleton<RaffleProxy>.instance.GetRafflePrizeReq(raffleType));
		
	}
	

	#endregion

	
	public void Init()
	{
		if (!HasRaffle())
		{
			return;
		}


		this.m_actTime.text = DateTimeUtils.TimeFormat(m_rflFrameInfo.startTime, "yyyy-MM-dd HH:mm:ss") + "-" + DateTimeUtils.TimeFormat(m_rflFrameInfo.endTime, "yyyy-MM-dd HH:mm:ss");
	
		// hasPrize 1 means a prize is waiting, so receive replaces buy.
		if (m_rflInfo.hasPrize == 1)
		{
			Utility.Show(this.m_receive, true);
			Utility.Hide(this.m_Buy);
		}
		else
		{
			Utility.Show(this.m_Buy, true);
			Utility.Hide(this.m_receive);
		}
		
		this.SetRaffleInfo(this.m_rflInfo.arrPrize);
	
		if (this.m_rflInfo.arrGoRaffleUse.Count > 0)
		{
			itemUse = this.m_rflInfo.arrGoRaffleUse[0];
			ItemData item = Singleton<ItemReader>.instance.GetItem((uint)this.itemUse.nItemID);
			if (item != null)
			{
				uint quantity = itemUse.nQuantity;
				this.m_buyNum.text = StoreProxy.GetItemName(item)+"x"+quantity.ToString();
				string iconpath = StoreProxy.GetItemIconPath(item);
				
				UISetUITexturePath.Get( m_Texture2.gameObject).SetPath(iconpath, false, false);
				
			    UISetUITexturePath.Get( m_buyIcon.gameObject).SetPath(iconpath, false, false);
				
				this.m_name.text =StoreProxy.GetItemName(item);
				
				this.m_buyNname.text = StoreProxy.GetItemName(item);
				
				this.m_num1.text = "x" + Singleton<ItemProxy>.instance.GetItemCountByItemID(this.itemUse.nItemID).ToString();
				// Integer division: owning 25 with 10 used per draw gives 2 draws.
				RaffNum =(int) (Singleton<ItemProxy>.instance.GetItemCountByItemID(this.itemUse.nItemID) / quantity);
			}
		}

		// The refresh cost shows the quantity even when the item lookup fails; only the icon
		// depends on it.
		if (this.m_rflInfo.arrRefreshUse.Count > 0)
		{
			SDO.ItemBase refreshItem = this.m_rflInfo.arrRefreshUse[0];
			uint quantity = refreshItem.nQuantity;
			this.m_num2.text = "x" + quantity.ToString();
			ItemData item = Singleton<ItemReader>.instance.GetItem((uint)refreshItem.nItemID);
			if (item != null)
			{
				string iconpath = StoreProxy.GetItemIconPath(item);
				UISetUITexturePath.Get( m_Teture1.gameObject).SetPath(iconpath, false, false);
			}
		}
	}
	

	/// <summary>
	/// Waits scaled game time with WaitForSeconds, unlike the real-time waits used by the spin.
	/// </summary>
	private IEnumerator PlaySound(string name, float wait)
	{
		yield return new WaitForSeconds(wait);
		SingletonBehaviour<AudioManager>.instance.Play(name, 0f, false, false, null);
	}

	private void SetRaffleInfo (List<SDO.RflPrize> listPrize)
	{
		if (listPrize == null) {
			return;
		}
		
		// A prize list of any other length leaves every slot unchanged.
		if (listPrize.Count != this.MAX_COUNT || this.m_RaffGoInfo.Count != this.MAX_COUNT) {
			return;
		}
		
		for (int j = 0; j < this.MAX_COUNT; j++) {
			// Only a prize's first item is shown; prizes with no items leave their slot as it was.
			if (listPrize[j].arrItem.Count > 0) {
				ItemData item = Singleton<ItemReader>.instance.GetItem ((uint)listPrize [j].arrItem [0].nItemID);
				
				if (item != null)
				{
					string iconPath = StoreProxy.GetItemIconPath(item);
					this.m_raffleItem.Add(iconPath);
					
				// The collider, tips and drag script are added once per slot; later calls only
				// update the tip id and icon.
				if( this.m_RaffGoInfo[j].icon.GetComponent<ItemTipsBridge>() == null ){
						this.m_RaffGoInfo[j].icon.AddComponent<BoxCollider>().size = new Vector3(this.m_RaffGoInfo[j].icon.GetComponent<UITexture>().width, this.m_RaffGoInfo[j].icon.GetComponent<UITexture>().height, 1);
						this.m_RaffGoInfo[j].icon.AddComponent<ItemTipsBridge>().m_AvatarView = true;
						this.m_RaffGoInfo[j].icon.AddComponent<UIDragScrollView>();
						this.m_RaffGoInfo[j].icon.GetComponent<ItemTipsBridge>().m_RegardObject = this.m_RaffGoInfo[j].icon;
						}
					UserData.Get(this.m_RaffGoInfo[j].icon.GetComponent<ItemTipsBridge>().gameObject).obj= System.Convert.ToUInt32(item.Id);
					
					UISetUITexturePath.Get( this.m_RaffGoInfo[j].icon).SetPath(iconPath, false, false);
				}
				// The quantity label is set even when the item lookup returned null.
				this.m_RaffGoInfo[j].num.text ="x" + ItemProxy.GetItemQuantityDesc(System.Convert.ToUInt32(listPrize[j].arrItem[0].nItemID), (int)((uint)listPrize[j].arrItem[0].nQuantity));
			}
		}
	}

	/// <summary>
	/// Besides returning whether both frame info and raffle info exist, this refreshes both fields
	/// and m_Refresh visibility as a side effect of every button press.
	/// </summary>
	private bool HasRaffle()
	{
		this.m_rflFrameInfo = Singleton<RaffleProxy>.instance.GetRaffleFrameInfo(raffleType);
		this.m_rflInfo = Singleton<RaffleProxy>.instance.GetRaffleInfo(raffleType);
		if (this.m_rflInfo != null)
		{
			if (this.m_rflInfo.canRefresh == 0)
			{
				Utility.Hide(this.m_Refresh);
			}
			else
			{
				Utility.Show(this.m_Refresh, true);
			}
		}
		else
		{
			Utility.Hide(this.m_Refresh);
		}

		return m_rflFrameInfo != null && m_rflInfo != null;
	}

	#region fields
	public UIPlayTween m_UIPlayTween;
	public SimpleToggle m_TabToggle;
	public GameObject m_Info;
	public GameObject m_PrizeShow;
	public GameObject m_Close;
	public GameObject m_tabMy;
	public GameObject m_tabAll;
	public GameObject m_Refresh;
	public GameObject m_receive;
	public GameObject m_Buy;
	public GameObject m_BuyTen;
	public GameObject m_Teture1;
	public GameObject m_Texture2;
	public GameObject m_buyIcon;
	public GameObject m_RaffListRoot;
	public UILabel m_actTime;
	public UILabel m_name;
	public UILabel m_num1;
	public UILabel m_num2;
	public UILabel m_buyNum;
	public UILabel m_buyNname;
	public UILabel RaffLog;

	private SDO.RflFrameInfo m_rflFrameInfo;
	private SDO.RflInfo m_rflInfo;
	public TweenRotation m_randTweenRotation;
	#endregion
}
