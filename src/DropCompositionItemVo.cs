/// <summary>
/// Making the item from its chips; lockx greys the way while it cannot be made.
/// </summary>
public class DropCompositionItemVo : DropItemBaseVo
{
    /// <summary>
    /// The item made, whose tips the row's item shows.
    /// </summary>
    public uint itemId;
    public string icon = string.Empty;
    public string rarity = string.Empty;
    public string desc = string.Empty;
    public bool lockx;

    public DropCompositionItemVo()
    {
        eWay = DropGainWay.CompositionWay;
    }
}
