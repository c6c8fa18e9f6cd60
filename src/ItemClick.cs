/// <summary>
/// The buttons an item's tips offer, as bits of ItemData.Click; the tips show one button for each
/// bit set, in bit order. None lets the tips choose the buttons by the item's kind.
/// </summary>
public enum ItemClick
{
    None = 0,
    Use = 1 << 0,
    Yes = 1 << 1,
    Sell = 1 << 2,
    Send = 1 << 3,
    Gain = 1 << 4,
    LevelUp = 1 << 5,
    Composition = 1 << 6,
    Confession = 1 << 7,
}
