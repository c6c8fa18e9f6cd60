/// <summary>
/// One harvest in the garden's event log (GatherItem): the seed, what it gave and how much (as
/// the text shown), and whether it was a treasure.
/// </summary>
public class GatherItemVo : WrapVo
{
    public uint serialNum;
    public int eventTime;
    public uint seedId;
    public uint fruitId;
    public string fruitNum = string.Empty;
    public bool isTreasure;
}
