/// <summary>
/// Buying the item in a shop: its price, the shop, and the count to buy.
/// </summary>
public class DropShopItemVo : DropItemBaseVo
{
    /// <summary>
    /// The sprite of the currency the price is in.
    /// </summary>
    public string moneyType = string.Empty;
    public int moneyValue;
    public string shopName = string.Empty;
    public int quantity = 1;
    /// <summary>
    /// Shows the count to buy in place of the price and the shop's name.
    /// </summary>
    public bool showQuantity;

    public DropShopItemVo()
    {
        eWay = DropGainWay.ShopWay;
    }
}
