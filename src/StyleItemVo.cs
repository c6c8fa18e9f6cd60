/// <summary>
/// The data of one row of the avatar style list (StyleItem).
/// </summary>
public class StyleItemVo : WrapVo
{
    public uint iItemId;

    /// <summary>
    /// The role's own piece of it, 0 when the role does not have it.
    /// </summary>
    public ulong insId;

    public string name = string.Empty;
    public string icon = string.Empty;
    public string rarity = string.Empty;

    /// <summary>
    /// The role is wearing it.
    /// </summary>
    public bool selected;

    /// <summary>
    /// Its files are not on the device: the row offers the download.
    /// </summary>
    public bool downLoadable;

    /// <summary>
    /// The tag over the row (rent).
    /// </summary>
    public string tagxxx = string.Empty;

    /// <summary>
    /// What the role lacks to rent it and the amount needed; a locked row shows lockInfo1.
    /// </summary>
    public string lockInfo1 = string.Empty;
    public string lockInfo2 = string.Empty;

    /// <summary>
    /// Up to two rent prices, each a currency sprite and its amount; an empty amount shows none.
    /// </summary>
    public string[] moneyType = new string[] { string.Empty, string.Empty };
    public string[] moneyValue = new string[] { string.Empty, string.Empty };
}
