/// <summary>
/// The suit categories of the pokedex: tab n (from 1) of the suit panel is the value n - 1, and
/// the category's key in AvatarGainTable is the value + 1. Suit_MHLR is the couple suits, shown on
/// two avatars.
/// </summary>
public enum SuitType
{
    Suit_GJDZ = 0,
    Suit_MHLR = 1,
}
