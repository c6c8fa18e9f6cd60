/// <summary>
/// The amusement centre's memory across a match: a game started from one of its windows (the
/// elite dance, the flying chess, the arena, the tour) is recorded here, and coming back to the
/// world map from that match opens the centre and that window again. It also names the grades of
/// the PK contest.
/// </summary>
public class AmusementCenterManager : SingletonMonoBehaviour<AmusementCenterManager>
{
    public enum AmusementType
    {
        None = 0,
        ThanDance = 1,
        KiKi = 2,
        Arena = 3,
        Tour = 4,
    }

    /// <summary>
    /// The window to open again after the match; None when there is none.
    /// </summary>
    private AmusementType m_Restore = AmusementType.None;

    protected override void Awake()
    {
        base.Awake();
        WeakAction.Add<GameState, GameState>(SingletonBehaviour<GameManager>.instance.GameStateChangeAction, OnGameStateChange);
    }

    void OnDestroy()
    {
        if (SingletonBehaviour<GameManager>.hasInstance())
        {
            SingletonBehaviour<GameManager>.instance.GameStateChangeAction.Remove(OnGameStateChange);
        }
    }

    /// <summary>
    /// The window the match under way was started from; None when there is none.
    /// </summary>
    public AmusementType restore
    {
        get { return m_Restore; }
    }

    /// <summary>
    /// Records the window a match is being started from.
    /// </summary>
    public void SetRestore(AmusementType type)
    {
        m_Restore = type;
    }

    /// <summary>
    /// The name of a PK contest grade, from the string table ("PkGrade" and the grade).
    /// </summary>
    public static string GetGradeStr(int grade)
    {
        return Singleton<StringTableReader>.instance.GetItem("PkGrade" + grade);
    }

    void OnGameStateChange(GameState oldState, GameState newState)
    {
        if (newState != GameState.WorldMap || oldState != GameState.GamePlay || m_Restore == AmusementType.None)
        {
            return;
        }
        AmusementType type = m_Restore;
        m_Restore = AmusementType.None;
        UIManager ui = SingletonBehaviour<UIManager>.instance;
        ui.AddPanelAsync(UIPath.AmusementCenterPanel);
        switch (type)
        {
            case AmusementType.ThanDance:
                ui.AddPanelAsync(UIPath.ThanDancePanel);
                break;
            case AmusementType.Arena:
                ui.AddPanelAsync(UIPath.ArenaPanel);
                break;
            case AmusementType.Tour:
                ui.AddPanelAsync(UIPath.TourPanel);
                break;
        }
    }
}
