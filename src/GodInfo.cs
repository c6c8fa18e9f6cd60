/// <summary>
/// Today's god raffle as the role sees it: the GodRaffleTable row of the date with, for each of
/// its four prizes, the item of the role's gender.
/// </summary>
public class GodInfo
{
    public string date;
    public string Desc;
    public uint itemId;
    public uint item1;
    public uint item2;
    public uint item3;
    public uint item4;
}
