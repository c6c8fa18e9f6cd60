/// <summary>
/// Winning the item in a mission stage; lockx greys a stage not yet open.
/// </summary>
public class DropMissionItemVo : DropItemBaseVo
{
    public string stageIcon = string.Empty;
    public string stageIndex = string.Empty;
    public string stageName = string.Empty;
    public bool lockx;

    public DropMissionItemVo()
    {
        eWay = DropGainWay.MissionWay;
    }
}
