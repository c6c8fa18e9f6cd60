/*
 * Fills one slot of the detail list with its icon and background sprite and stores the item id on
 * the root object.
 */
using UnityEngine;

public class PokedexDetailItem : WrapItem {
    public UITexture m_icon;
    public UISprite m_icon_bg;
    // Use this for initialization
    void Start() {

    }

    public override void SetItem(WrapVo vo_) {
        PokedexDetailItemVo newvo = (PokedexDetailItemVo)vo_;
        UserData.Get(root).obj = newvo.itemid;
        NGUIUtil.SetUITexturePath(m_icon, newvo.icon);
        m_icon_bg.spriteName = newvo.icon_bg;
    }
}
