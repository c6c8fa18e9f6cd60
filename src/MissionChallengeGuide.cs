/// <summary>
/// The guide that leads to a mission level to challenge: the stage and level it points at, set
/// when the guide is started.
/// </summary>
public class MissionChallengeGuide
{
    public static int ms_Stage;
    public static int ms_Level;
}
