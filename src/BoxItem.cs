using UnityEngine;

public class BoxItemVo : WrapVo
{
    public uint id;
    public string namex = string.Empty;
    public string icon = string.Empty;
    public string rarity = string.Empty;
    /// <summary>
    /// The count shown; empty for none.
    /// </summary>
    public string count = string.Empty;
    public bool chip;
}

/// <summary>
/// A row of items: one item a box holds, or one thing an item is broken down into. Holding the
/// icon shows the item's tips.
/// </summary>
public class BoxItem : WrapItem
{
    public UITexture icon;
    public UISprite rarity;
    public UILabel namex;
    public UILabel count;
    /// <summary>
    /// The mark of a chip.
    /// </summary>
    public GameObject chip;

    public override void InitX()
    {
        ItemTipsBridge.Get(icon.gameObject);
    }

    public override void SetItem(WrapVo vo_)
    {
        BoxItemVo vo = vo_ as BoxItemVo;
        if (vo == null)
        {
            return;
        }
        UISetUITexturePath.Get(icon.gameObject).SetPath(vo.icon);
        rarity.spriteName = vo.rarity;
        namex.text = vo.namex;
        count.text = vo.count;
        count.gameObject.SetActive(!string.IsNullOrEmpty(vo.count));
        chip.SetActive(vo.chip);
        UserData.Get(icon.gameObject).obj = vo.id;
    }
}
