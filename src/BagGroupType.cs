/// <summary>
/// The tabs of the bag.
/// </summary>
public enum BagGroupType
{
    Cloth = 0,
    Beauty = 1,
    Item = 2,
    Material = 3,
    Clip = 4,
}
