/// <summary>
/// An award that is a drop part (awardType 1): the part's id in ItemDropPartReader.
/// </summary>
public class PartAward : Award
{
    public uint part;
}
