/// <summary>
/// Carries one rank entry, its rank type, tab and fete player info as custom data.
/// </summary>
public class RankPanelData : CustomData
{
    public SDO.RankInfoUnit unit;
    public SDO.RankType rankType;
    public RankProxy.RankTabIndex tab;
    public SDO.FetePlayerInfo fetePlayerInfo; 

    public RankPanelData()
    {

    }


}
