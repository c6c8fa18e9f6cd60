using SDO;

/// <summary>
/// One viewer comment flying over the wedding cutscene: the comment the server sent and when it
/// came, in seconds since the cutscene began (the replay shows it again at that time).
/// </summary>
public class BarrageData
{
    public BarrageInfo info;
    public float time;
}
