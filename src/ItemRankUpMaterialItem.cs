/*
 * Fills one table row with a rank and the clips and materials it consumes.
 */
using UnityEngine;

public class ItemRankUpMaterialItemVo : WrapVo
{
	public string rank;
	public string consumeClip;
	public string consumeMaterial;
}

public class ItemRankUpMaterialItem : WrapItem 
{
    public UILabel rank;
    public UILabel consumeClip;
    public UILabel consumeMaterial;

	void Start () 
	{
	
	}
	
	/// <summary>
	/// Returns without changes when the data is not an ItemRankUpMaterialItemVo.
	/// </summary>
	public override void SetItem (WrapVo vo_)
	{
        ItemRankUpMaterialItemVo vo = vo_ as ItemRankUpMaterialItemVo;
        if (null == vo)
        {
            return;
        }

        this.rank.text = vo.rank;
        this.consumeClip.text = vo.consumeClip;
		this.consumeMaterial.text = vo.consumeMaterial;
	}
}
