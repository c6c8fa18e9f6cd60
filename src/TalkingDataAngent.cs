/// <summary>
/// Reports the game's events to the analytics plug-in: the missions begun, completed and failed.
/// </summary>
public static class TalkingDataAngent
{
    public static void OnMissionBegin(string missionId)
    {
        TDGAMission.OnBegin(missionId);
    }

    public static void OnMissionCompleted(string missionId)
    {
        TDGAMission.OnCompleted(missionId);
    }

    public static void OnMissionFailed(string missionId, string cause)
    {
        TDGAMission.OnFailed(missionId, cause);
    }
}
