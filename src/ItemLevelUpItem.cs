/*
 * Fills one table row with a rank and its limit, copied from string data; data of another type is
 * ignored.
 */
using UnityEngine;

public class ItemLevelUpItemVo : WrapVo
{
	public string rank;
	public string limit;
}

public class ItemLevelUpItem : WrapItem 
{
    public UILabel rank;
    public UILabel limit;

	void Start () 
	{
	
	}
	
	public override void SetItem (WrapVo vo_)
	{
        ItemLevelUpItemVo vo = vo_ as ItemLevelUpItemVo;
        if (null == vo)
        {
            return;
        }

        this.rank.text = vo.rank;
        this.limit.text = vo.limit;
	}
}
