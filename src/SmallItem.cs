using UnityEngine;

/// <summary>
/// A small item icon in a list: its rarity frame, level, count and the fragment mark. The root's
/// UserData holds the item id.
/// </summary>
public class SmallItem : WrapItem
{
    public UITexture icon;
    public UISprite rarity;
    public UILabel lv;
    public UILabel count;
    public GameObject chip;

    public override void SetItem(WrapVo vo_)
    {
        SmallItemVo vo = vo_ as SmallItemVo;
        if (vo == null)
        {
            return;
        }

        UserData.Get(root).obj = vo.id;
        UISetUITexturePath.Get(icon.gameObject).SetPath(vo.icon);
        rarity.spriteName = vo.rarity;
        lv.text = vo.lv;
        lv.gameObject.SetActive(!string.IsNullOrEmpty(vo.lv));
        count.text = vo.count;
        count.gameObject.SetActive(!string.IsNullOrEmpty(vo.count));
        chip.SetActive(vo.chip);
    }
}
