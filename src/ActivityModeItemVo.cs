using System.Collections.Generic;
using SDO;

/// <summary>
/// One goods row of the activity shop (ActivityBuyItem): the item, its prices in each currency,
/// the discount, the sale limit text and whether it can still be bought.
/// </summary>
public class ActivityModeItemVo : WrapVo
{
    public uint id;
    public int quantity;
    /// <summary>
    /// The quantity as shown (ItemProxy.GetItemQuantityDesc).
    /// </summary>
    public string num = string.Empty;
    public string desc = string.Empty;
    public string icon = string.Empty;
    /// <summary>
    /// The sale limit text (left and limit), empty when there is none.
    /// </summary>
    public string pro = string.Empty;
    /// <summary>
    /// The buy button's text.
    /// </summary>
    public string value = string.Empty;
    public bool isreceive;
    public ActGoodsType type;
    public int nMoneyBlue;
    public int nMoneyRed;
    public int nMoneyGicon;
    /// <summary>
    /// Percent of the price paid (80: 20% off); only goods of ActGoodsType_None are discounted.
    /// </summary>
    public int discount;
    /// <summary>
    /// What a purchase costs, by currency.
    /// </summary>
    public Dictionary<AssetType, int> assetNeeds = new Dictionary<AssetType, int>();
}
