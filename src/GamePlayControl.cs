/// <summary>
/// The play of a dance match's song in its play type (GamePlayManager.gamePlayContrl): its panel,
/// who checks the local player's play, the "go" of the start, and the dancers' combo effects.
/// </summary>
public class GamePlayControl
{
    /// <summary>
    /// The combo counts at which the combo effect steps up, with the effect (EffectReader id) of
    /// each step; the match preloads these effects.
    /// </summary>
    static readonly int[] s_ComboSteps = new int[] { 10, 30, 50 };
    static readonly int[] s_ComboEffects = new int[] { 3, 4, 5 };

    GameInfo m_GameInfo;
    CheatType m_CheatType = CheatType.None;

    public GamePlayControl(GameInfo gameInfo)
    {
        m_GameInfo = gameInfo;
    }

    /// <summary>
    /// The play-way panel of the play type; empty for a play type played on the match's own panel.
    /// </summary>
    public string UIName
    {
        get
        {
            if (m_GameInfo != null && m_GameInfo.playType == PlayType.Taiko)
            {
                return UIPath.TaikoPlaywayPanel;
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Who checks the local player's play in this match.
    /// </summary>
    public CheatType cheatType
    {
        get { return m_CheatType; }
    }

    /// <summary>
    /// Takes the match to be played and starts loading its panel.
    /// </summary>
    public void LoadGame(GameInfo gameInfo)
    {
        m_GameInfo = gameInfo;
        if (!string.IsNullOrEmpty(UIName))
        {
            SingletonBehaviour<UIManager>.instance.PreLoadPanel(UIName);
        }
    }

    public void SetCheatType(CheatType type)
    {
        m_CheatType = type;
    }

    /// <summary>
    /// Play starts with the song: the match's "go".
    /// </summary>
    public void StartGame()
    {
        SingletonMonoBehaviour<GamePlayManager>.instance.OnReadyGo();
    }

    /// <summary>
    /// The combo effect for a combo count: the effect of the highest step reached, or 0 below the
    /// first step.
    /// </summary>
    public int GetComboEffectId(int combo)
    {
        int effectId = 0;
        for (int i = 0; i < s_ComboSteps.Length; i++)
        {
            if (combo >= s_ComboSteps[i])
            {
                effectId = s_ComboEffects[i];
            }
        }
        return effectId;
    }
}
