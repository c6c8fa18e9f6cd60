/// <summary>
/// A way to get an item, each shown by its own part of a DropItem row.
/// </summary>
public enum DropGainWay
{
    ShopWay,
    MissionWay,
    LotteryWay,
    CompositionWay,
    Other,
}
