/// <summary>
/// The game's own item types (ItemData.Type), numbered after those of SDO.ItemType.
/// </summary>
public enum ItemTypeExt
{
    /// <summary>
    /// A prize that gives one of the items in its paramss.
    /// </summary>
    RandomMultiple = 10,
}
