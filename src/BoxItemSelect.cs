using UnityEngine;

public class BoxItemSelectVo : WrapVo
{
    public uint id;
    public string icon = string.Empty;
    public string rarity = string.Empty;
    /// <summary>
    /// The count or time the choice gives.
    /// </summary>
    public string quantity = string.Empty;
    public bool chip;
    /// <summary>
    /// The choice picked now.
    /// </summary>
    public bool selectx;
}

/// <summary>
/// One prize to choose from a select box. Its root keeps the row's position in UserData.datas
/// ("index"), so that a tap on it picks that prize; holding the icon shows the prize's tips.
/// </summary>
public class BoxItemSelect : WrapItem
{
    public UITexture icon;
    public UISprite rarity;
    public UILabel quantity;
    public GameObject chip;
    public GameObject selectx;

    public override void InitX()
    {
        ItemTipsBridge.Get(icon.gameObject);
    }

    public override void SetItem(WrapVo vo_)
    {
        BoxItemSelectVo vo = vo_ as BoxItemSelectVo;
        if (vo == null)
        {
            return;
        }
        UserData.Get(root).datas["index"] = vo.index;
        UISetUITexturePath.Get(icon.gameObject).SetPath(vo.icon);
        rarity.spriteName = vo.rarity;
        quantity.text = vo.quantity;
        chip.SetActive(vo.chip);
        UserData.Get(icon.gameObject).obj = vo.id;
        SelectX(vo.selectx);
    }

    public override void SelectX(bool selected)
    {
        selectx.SetActive(selected);
    }
}
