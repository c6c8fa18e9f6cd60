/// <summary>
/// The sections of the pokedex's main panel; grid child n (from 1) is section n - 1.
/// </summary>
public enum PokedType
{
    Poked_Clothes = 0,
    Poked_Lighteffce = 1,
    Poked_Suit = 2,
}
