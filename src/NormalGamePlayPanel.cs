using System.Collections;
using UnityEngine;

/// <summary>
/// The dance match's screen, which GamePlayProxy drives: the song announced as the dance begins,
/// the "go", the show time, fever and bonus marks, the count back into play after a pause, the quit
/// button, and switches for the scene, the player, the players' effects and a fixed camera.
/// </summary>
[RequireComponent(typeof(GamePlayProxy))]
public class NormalGamePlayPanel : BaseDialogPanel, IGamePlayProxy
{
    /// <summary>
    /// Seconds the song's banner and the "go" stay on show.
    /// </summary>
    public const float AnnounceTime = 3f;
    public const float GoTime = 1f;

    public GameObject m_SongInfo;
    public UILabel m_SongName;
    public UILabel m_Difficulty;
    public UILabel m_PlayType;

    /// <summary>
    /// The play's own controls, on show once the dance has started.
    /// </summary>
    public GameObject m_Play;
    public GameObject m_Go;
    public UILabel m_CountDown;
    public GameObject m_ShowTime;
    public GameObject m_Fever;
    public GameObject m_Bonus;
    public GameObject m_Quit;

    public UIToggle m_SceneToggle;
    public UIToggle m_PlayerToggle;
    public UIToggle m_EffectToggle;
    public UIToggle m_CameraToggle;

    GamePlayProxy m_Proxy;

    protected override void Awake()
    {
        base.Awake();
        m_Proxy = GetComponent<GamePlayProxy>();
        m_SongInfo.SetActive(false);
        m_Play.SetActive(false);
        m_Go.SetActive(false);
        m_CountDown.gameObject.SetActive(false);
        m_ShowTime.SetActive(false);
        m_Fever.SetActive(false);
        m_Bonus.SetActive(false);

        UIEventListener.Get(m_Quit).onClick = delegate(GameObject go)
        {
            m_Proxy.Quit();
        };
        EventDelegate.Add(m_SceneToggle.onChange, delegate()
        {
            m_Proxy.ControlScene(m_SceneToggle.value);
        });
        EventDelegate.Add(m_PlayerToggle.onChange, delegate()
        {
            m_Proxy.ControlPlayer(m_PlayerToggle.value);
        });
        EventDelegate.Add(m_EffectToggle.onChange, delegate()
        {
            m_Proxy.ControlPlayerEffect(m_EffectToggle.value);
        });
        EventDelegate.Add(m_CameraToggle.onChange, delegate()
        {
            m_Proxy.ControlCamera(m_CameraToggle.value);
        });
    }

    public void announceMusicInfoAction()
    {
        StartCoroutine(ShowFor(m_SongInfo, AnnounceTime));
    }

    public void gameStartAction()
    {
        m_Play.SetActive(true);
    }

    public void ReadyGo()
    {
        StartCoroutine(ShowFor(m_Go, GoTime));
    }

    public void ShowTime(bool show)
    {
        m_ShowTime.SetActive(show);
    }

    public void FeverTime(bool fever)
    {
        m_Fever.SetActive(fever);
    }

    public void BonusShow(bool show)
    {
        m_Bonus.SetActive(show);
    }

    /// <summary>
    /// Shows the count (3, 2, 1) back into play; 0 takes it away.
    /// </summary>
    public void ReStart(int countdown)
    {
        m_CountDown.gameObject.SetActive(countdown > 0);
        m_CountDown.text = countdown.ToString();
    }

    public void SetSongInfo(SongInfo song)
    {
        m_SongName.text = song.songName;
        m_Difficulty.text = song.difficultyStr;
    }

    /// <summary>
    /// The play type's name: "AuMode" for Au (and a type not set), "TaikoMode", "OSUpiapiaMode".
    /// </summary>
    public void SetPlayType(PlayType playType)
    {
        if (playType == PlayType.Invalid || playType == PlayType.AuNew)
        {
            playType = PlayType.Au;
        }
        m_PlayType.text = LanguageManager.Get(playType + "Mode");
    }

    static IEnumerator ShowFor(GameObject go, float seconds)
    {
        go.SetActive(true);
        yield return new WaitForSeconds(seconds);
        go.SetActive(false);
    }
}
