/*
 * Draws one filter button whose look switches between selected and unselected states.
 */
using UnityEngine;

public class ItemFilterItemVo : WrapVo
{
    public ItemFilterType eType;
    public string sprite;
    public string label;
    public bool select;
}

public class ItemFilterItem : WrapItem {
    
    public UISprite rootSprite;
	public UISprite sprite;
	public UILabel label;
	
	void Start () {
	   
	}
	
	public override void SetItem (WrapVo vo_)
	{
        ItemFilterItemVo vo = vo_ as ItemFilterItemVo;
        if (null == vo)
        {
            return;
        }

        // The filter type is kept on the root's UserData for the code that handles the button.
        UserData.Get(this.root).obj = vo.eType;
        this.rootSprite.spriteName = vo.select ? "btn_yellow_up" : "btn_red_up";
        // For a sprite base name s, a selected button uses "s (2)" and an unselected one "s (1)".
        this.sprite.spriteName = vo.sprite + (vo.select ? " (2)" : " (1)");

        this.label.text = vo.label;
        // Gradient and outline colors also follow selection; channel values are written on a 0–255
        // scale and divided by 255.
        this.label.gradientTop = vo.select ? new Color(114 / 255f, 63 / 255f, 0, 1) : Color.white;
        this.label.gradientBottom = vo.select ? new Color(84 / 255f, 51 / 255f, 0 / 255f, 1) : new Color(255 / 255f, 193 / 255f, 204 / 255f, 1);
        this.label.effectColor = vo.select ? new Color(255 / 255f, 222 / 255f, 53 / 255f) : new Color(143 / 255f, 33 / 255f, 47 / 255f);
	}
}
