/// <summary>
/// Any other source of the item (a town, an activity ...), named by its ItemSource.
/// </summary>
public class DropOtherItemVo : DropItemBaseVo
{
    public ItemSource itemSource;
    public string fromDesc = string.Empty;
    public string fromIcon = string.Empty;

    public DropOtherItemVo()
    {
        eWay = DropGainWay.Other;
    }
}
