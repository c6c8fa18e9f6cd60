/// <summary>
/// The store's price order; the price button steps through them in this order.
/// </summary>
public enum PriceSort
{
    Default = 0,
    Down = 1,
    Up = 2,
}
