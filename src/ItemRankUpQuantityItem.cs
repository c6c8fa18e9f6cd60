/*
 * Fills one table row with a rank and four added-quantity strings, one per rank column.
 */
using UnityEngine;

public class ItemRankUpQuantityItemVo : WrapVo
{
	public string rank;
	public string rank1AddQuantity;
	public string rank2AddQuantity;
	public string rank3AddQuantity;
	public string rank4AddQuantity;
}

public class ItemRankUpQuantityItem : WrapItem 
{
    public UILabel rank;
    public UILabel rank1AddQuantity;
    public UILabel rank2AddQuantity;
    public UILabel rank3AddQuantity;
    public UILabel rank4AddQuantity;

	void Start () 
	{
	
	}
	
	/// <summary>
	/// Each string is copied unchanged into the label of the same name; data of another type leaves
	/// the row untouched.
	/// </summary>
	public override void SetItem (WrapVo vo_)
	{
        ItemRankUpQuantityItemVo vo = vo_ as ItemRankUpQuantityItemVo;
        if (null == vo)
        {
            return;
        }

        this.rank.text = vo.rank;
        this.rank1AddQuantity.text = vo.rank1AddQuantity;
        this.rank2AddQuantity.text = vo.rank2AddQuantity;
        this.rank3AddQuantity.text = vo.rank3AddQuantity;
		this.rank4AddQuantity.text = vo.rank4AddQuantity;
	}
}
