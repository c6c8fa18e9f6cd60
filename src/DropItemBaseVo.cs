/// <summary>
/// The data of one DropItem row: one way to get an item. Each way's data derives from it and sets
/// eWay, which picks the part of the row that shows it.
/// </summary>
public class DropItemBaseVo : WrapVo
{
    public DropGainWay eWay;
}
