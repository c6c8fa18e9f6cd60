/*
 * Fills one table row with rank, spent clips, material and added quantity, copying each string
 * into its label.
 */
using UnityEngine;

public class GodRankMaterialItemVo : WrapVo
{
	public string rank;
	public string spendClip;
	public string material;
	public string addQuantity;
}

public class GodRankMaterialItem : WrapItem
{
    public UILabel rank;
    public UILabel spendClip;

    public UILabel material;
    public UILabel addQuantity;

	void Start ()
	{
	
	}

    /// <summary>
    /// Data of any other type leaves the labels as they were.
    /// </summary>
    public override void SetItem(WrapVo vo_)
    {
        GodRankMaterialItemVo vo = vo_ as GodRankMaterialItemVo;
        if (null == vo)
        {
            return;
        }

        this.rank.text = vo.rank;
        this.material.text = vo.material;
        this.spendClip.text = vo.spendClip;
		this.addQuantity.text = vo.addQuantity;
    }	
}
