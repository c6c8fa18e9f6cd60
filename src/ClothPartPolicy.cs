/// <summary>
/// The body part a cloth item covers, as the item table numbers it (ItemData.SuitList lists the
/// parts one item covers; GetItemClothPart gives the part of an item, or NOTAPART).
/// </summary>
public static class ClothPartPolicy
{
    public const uint NOTAPART = 0;
    public const uint HAIR = 1;
    public const uint JACKET = 2;
    public const uint PANT = 3;
    public const uint SHOES = 4;
    public const uint GLOVE = 5;
    /// <summary>
    /// A one-piece that covers more than one part.
    /// </summary>
    public const uint SUIT = 6;
    /// <summary>
    /// Not a cloth part but a beauty (decoration) item.
    /// </summary>
    public const uint Beauty = 7;
}
