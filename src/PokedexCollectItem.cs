/*
 * Fills one collection slot from a PokedexCollectItemVO: icon texture, background sprite, name and
 * ownership text. It also stores the item id on the root object.
 */
using UnityEngine;

public class PokedexCollectItem : WrapItem {
    public UILabel m_label;
    public UITexture m_icon;
    public UISprite m_labelbg;
    public UILabel m_newTag;

    public override void SetItem(WrapVo vo_) {
        PokedexCollectItemVO newvo = (PokedexCollectItemVO)vo_;
        UserData.Get(root).obj = newvo.itemid;
        NGUIUtil.SetUITexturePath(m_icon, newvo.icon);
        m_labelbg.spriteName = newvo.icon_bg;
        m_label.text = newvo.label_name;
        m_newTag.text = newvo.label_time;
    }
}
