/*
 * Shows one prize entry in a wrapped list: SetItem casts the generic vo, stores the item ID on the
 * root's user data, then sets the icon texture, background sprite and an "x"-prefixed count.
 */
using UnityEngine;

public class PokedexSuitPrizeItemVo : WrapVo
{
    public string icon;
    public string icon_bg;
    public int number;
    public uint itemID;
}

public class PokedexSuitPrizeItem : WrapItem
{
    public UITexture m_icon;
    public UISprite m_icon_bg;
    public UILabel m_label;

    public override void SetItem(WrapVo vo_)
    {
        PokedexSuitPrizeItemVo vo = (PokedexSuitPrizeItemVo)vo_;
        // The item ID is stored on the root object so other code can read which item this row
        // shows.
        UserData.Get(root).obj = vo.itemID;

        NGUIUtil.SetUITexturePath(m_icon, vo.icon);
        m_icon_bg.spriteName = vo.icon_bg;
        m_label.text = "x" + vo.number;
    }

}
