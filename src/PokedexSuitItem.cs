/*
 * PokedexSuitItemVo carries the display data for one suit cell. PokedexSuitItem renders it inside
 * a wrap list and stores the suit id and list index on its objects. On click it raises the static
 * ActionSuitItem event, which PokedexSuitDetailProxy subscribes to. SetItem also sets gray state,
 * selection mark and red point.
 */
using UnityEngine;
using System;

public class PokedexSuitItemVo : WrapVo
{
	public string iconName;
	public string icon;
	public string bgSprite;
	public uint suitid;
	public HaveClothType isgray;
	public int voflog;
	public bool isCollect;
	public bool isselete;
}

public class PokedexSuitItem : WrapItem
{
	public GameObject iconchecked;
	public UILabel iconName;
	public UITexture icon;
	public UISprite bgSprite;
	
	public GameObject main;
	
	public static event Action<uint,int,GameObject> ActionSuitItem;

	public GameObject m_redPoint;

	void Start()
	{
		// Reads back the ids SetItem stored. The event is raised without a null check, so a
		// subscriber such as the proxy's initData must exist before the first click.
		UIEventListener.Get(root).onClick = (go) =>
		{
			uint suitid = (uint)UserData.Get(root).obj;
			int index = (int)UserData.Get(main).obj;
			ActionSuitItem(suitid,index,go);  //通知面板显示详细信息
		};
	}
	
	public override void SetItem(WrapVo vo_)
	{
		PokedexSuitItemVo vo = (PokedexSuitItemVo)vo_;

		UserData.Get(root).obj = vo.suitid;
		UserData.Get(main).obj = vo.index;
		
		bgSprite.spriteName = vo.bgSprite;
		iconName.text = vo.iconName;
		
		NGUIUtil.SetUITexturePath(icon, vo.icon);
		
		// A value of 0 grays both icon and background but keeps clicks. The aging state grays only
		// the background. Every other state shows both normally.
		if((int)vo.isgray == 0 )
		{
			UIGrayWidget uIGrayWidget = UIGrayWidget.Get(icon.gameObject);
			uIGrayWidget.colliderDisable = false;
			uIGrayWidget.includeChildren = true;
			uIGrayWidget.Gray = true;
			
			UIGrayWidget bg_icon = UIGrayWidget.Get(bgSprite.gameObject);
			bg_icon.colliderDisable = false;
			bg_icon.includeChildren = true;
			bg_icon.Gray = true;
		}
		else if(vo.isgray == HaveClothType.haveClothTypeAging)
		{
			UIGrayWidget uIGrayWidget = UIGrayWidget.Get(icon.gameObject);
			uIGrayWidget.Gray = false;
			
			UIGrayWidget bg_icon = UIGrayWidget.Get(bgSprite.gameObject);
			bg_icon.colliderDisable = false;
			bg_icon.includeChildren = true;
			bg_icon.Gray = true;
		}
		else
		{
			UIGrayWidget uIGrayWidget = UIGrayWidget.Get(icon.gameObject);
			uIGrayWidget.Gray = false;
			
			UIGrayWidget bg_icon = UIGrayWidget.Get(bgSprite.gameObject);
			bg_icon.Gray = false;
		}
		
		// For example, voflog 0 with suit type 2 gives 100+2+3000 = 3102, the same formula
		// DisapperRedTag uses.
		int red_enum = (vo.voflog + 1) * 100 + (int)Singleton<PokedexSuitProxy>.instance.getSuitType + 3000;
		m_redPoint.GetComponent<RedPoint>().EnumChange(red_enum);
		
		Singleton<RedpointProxy>.instance.UpdateAddUpRedPoint(PointTypeKey.PokedexWorld,1003);

		// These are the arrays updateUI treats as claimable until the local setting is set.
		// SetItem only ever turns the point on here and never clears it.
		if(Singleton<PokedexMainProxy>.instance.arrSuitID1.Contains((int)vo.suitid) || 
		   Singleton<PokedexMainProxy>.instance.arrSuitID3.Contains((int)vo.suitid))
		{
			Singleton<RedpointProxy>.instance.SetPointInfo(red_enum,1);
		}
		
		
		SelectX(vo.isselete);
	}
	
	
	public override void SelectX(bool isselected)
	{
		iconchecked.SetActive(isselected);
	}
}
