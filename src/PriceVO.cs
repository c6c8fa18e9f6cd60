/// <summary>
/// One price of a goods (see GoodsData): how much of the item (a count, or seconds for a timed
/// item) is bought for how much money or game coin.
/// </summary>
public class PriceVO
{
    public uint quantity;
    public int money;
    public int gCoin;
}
