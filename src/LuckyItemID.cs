/// <summary>
/// One prize of the lucky draw's reward view (a row of LuckRewardViewTable or
/// LuckRewardViewMaterialTable), shown only between startTime and endTime (server seconds, both
/// exclusive). High and Low tell in which draw's list it appears.
/// </summary>
public class LuckyItemID
{
    public uint itemID;
    public int High;
    public int Low;
    public int startTime;
    public int endTime;
}
