/*
 * Fills one table row with color, rarity and rank range labels.
 */
using UnityEngine;

public class ItemRankUpRarityItemVo : WrapVo
{
	public string color;
	public string rarity;
	public string minRank;
	public string maxRank;
}

public class ItemRankUpRarityItem : WrapItem 
{
    public UILabel color;
    public UILabel rarity;
    public UILabel minRank;
    public UILabel maxRank;

	void Start () 
	{
	
	}
	
	/// <summary>
	/// Non-matching data returns early, leaving every label with its previous text.
	/// </summary>
	public override void SetItem (WrapVo vo_)
	{
        ItemRankUpRarityItemVo vo = vo_ as ItemRankUpRarityItemVo;
        if (null == vo)
        {
            return;
        }

        this.color.text = vo.color;
        this.rarity.text = vo.rarity;
        this.minRank.text = vo.minRank;
		this.maxRank.text = vo.maxRank;
	}
}
