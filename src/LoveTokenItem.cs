/*
 * Fills a love token level row with labels and two sprites from string data.
 */
using UnityEngine;

public class LoveTokenItemVo : WrapVo
{
	public string level;
	public string icon1;
	public string needPoint;
	public string needLevel;
	public string icon2;
}

/// <summary>
/// Table row of love token levels with two icons.
/// </summary>
public class LoveTokenItem : WrapItem 
{
	public UILabel level;
	public UISprite icon1;
	public UILabel needPoint;
	public UILabel needLevel;
	public UISprite icon2;

	void Start () 
	{
	
	}
	
	/// <summary>
	/// Both icons take sprite names, unlike the texture paths used for icons elsewhere; other data
	/// types are ignored.
	/// </summary>
	public override void SetItem (WrapVo vo_)
	{
        LoveTokenItemVo vo = vo_ as LoveTokenItemVo;
        if (null == vo)
        {
            return;
        }

        this.level.text = vo.level;
        this.icon1.spriteName = vo.icon1;
        this.needPoint.text = vo.needPoint;
        this.needLevel.text = vo.needLevel;
		this.icon2.spriteName = vo.icon2;
	}
}
