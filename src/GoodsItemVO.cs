using UnityEngine;

/// <summary>
/// The data of one store row (GoodsItem). An empty text hides its widget.
/// </summary>
public class GoodsItemVO : WrapVo
{
    public uint iItemId;
    public string name = string.Empty;
    public Color nameColor = Color.white;
    public Color nameEffectColor = Color.black;
    public string lv = string.Empty;
    public string icon = string.Empty;
    public string rarity = string.Empty;
    public string count = string.Empty;

    /// <summary>
    /// Up to two prices, each a currency sprite and its text.
    /// </summary>
    public string moneyType1 = string.Empty;
    public string value1 = string.Empty;
    public string moneyType2 = string.Empty;
    public string value2 = string.Empty;

    /// <summary>
    /// The text of the row's buy button.
    /// </summary>
    public string buyTitle = string.Empty;

    public bool selected;

    /// <summary>
    /// The role is trying the goods on.
    /// </summary>
    public bool bTryOn;

    /// <summary>
    /// The add-to-cart button shows while the row is selected.
    /// </summary>
    public bool addAble;

    public bool bChip;

    /// <summary>
    /// The goods' files are not on the device: the row offers the download.
    /// </summary>
    public bool downLoadable;

    /// <summary>
    /// The item glows on the role (it shows its light effect).
    /// </summary>
    public bool markLight;

    /// <summary>
    /// The corner tag (owned, new, light ...): its sprite and text.
    /// </summary>
    public string state = string.Empty;
    public string stateValue = string.Empty;

    /// <summary>
    /// A stamp over the row, such as sold out.
    /// </summary>
    public string tagSprite = string.Empty;

    /// <summary>
    /// Why the goods are locked and how to unlock them, and the buy limit; a locked row shows
    /// lockDesc1.
    /// </summary>
    public string lockDesc1 = string.Empty;
    public string lockDesc2 = string.Empty;
    public string lockDesc3 = string.Empty;
}
