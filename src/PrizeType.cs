/// <summary>
/// The state of one of a suit's two collection prizes: not yet earned, ready to claim, claimed.
/// </summary>
public enum PrizeType
{
    PrizeTypeNotFinsh = 0,
    PrizeTypeNotReceive = 1,
    PrizeTypeReceive = 2,
}
