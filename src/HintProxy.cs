using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The line of pop-up hints (achievements, invitations, notices ...): one shows at a time, in the
/// order registered; when its panel closes the next one shows. Hints registered as not anyTime
/// wait while notices are held back (in a dance, while loading) and show once they may.
/// </summary>
public class HintProxy : Singleton<HintProxy>
{
    private readonly List<Hint> m_Hints = new List<Hint>();
    private Hint m_Current;
    private bool m_Listening;

    /// <summary>
    /// Notices may pop up now: the game is on the world map or in a room, not moving between
    /// states.
    /// </summary>
    public bool CanShowNotice
    {
        get
        {
            if (!SingletonBehaviour<GameManager>.hasInstance())
            {
                return true;
            }
            GameManager game = SingletonBehaviour<GameManager>.instance;
            return !game.statePending && (game.state == GameState.WorldMap || game.state == GameState.WaitingRoom);
        }
    }

    /// <summary>
    /// The hint on show, or null.
    /// </summary>
    public Hint current
    {
        get { return m_Current; }
    }

    /// <summary>
    /// Puts the hint in line and shows it when its turn comes. Unless anyTime, it also waits for
    /// a time notices may show.
    /// </summary>
    public void Register(Hint hint, bool anyTime = true)
    {
        if (hint == null)
        {
            return;
        }
        hint.anyTime = anyTime;
        m_Hints.Add(hint);
        ShowNext(false);
    }

    /// <summary>
    /// Shows the next hint in line when none is on show. closed: a hint's panel has just closed,
    /// so the hint on show is over unless its panel is still open.
    /// </summary>
    public void ShowNext(bool closed)
    {
        Listen();
        if (m_Current != null)
        {
            if (!closed || m_Current.isShowing)
            {
                return;
            }
            m_Current = null;
        }
        bool canShowNotice = CanShowNotice;
        Hint next = m_Hints.Find(hint => hint.anyTime || canShowNotice);
        if (next == null)
        {
            return;
        }
        m_Hints.Remove(next);
        m_Current = next;
        next.Show();
        if (next.panelPath != null)
        {
            SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Watch(next));
        }
    }

    /// <summary>
    /// Shows the next hint after delay seconds.
    /// </summary>
    public void TriggerShow(float delay)
    {
        SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(ShowLater(delay));
    }

    /// <summary>
    /// After delay seconds, brings the hints of that kind to the front of the line and shows them
    /// whether or not notices are held back.
    /// </summary>
    public IEnumerator TriggerShow(NoticType type, float delay)
    {
        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }
        List<Hint> hints = m_Hints.FindAll(hint => hint.m_eHintType == type);
        m_Hints.RemoveAll(hint => hint.m_eHintType == type);
        foreach (Hint hint in hints)
        {
            hint.anyTime = true;
        }
        m_Hints.InsertRange(0, hints);
        ShowNext(false);
    }

    IEnumerator ShowLater(float delay)
    {
        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }
        ShowNext(false);
    }

    // Moves on once the hint's panel has closed, for panels that do not say so themselves.
    IEnumerator Watch(Hint hint)
    {
        while (m_Current == hint && hint.isShowing)
        {
            yield return null;
        }
        if (m_Current == hint)
        {
            ShowNext(true);
        }
    }

    // Hints that waited for notices show when the game reaches a state where they may.
    void Listen()
    {
        if (m_Listening || !SingletonBehaviour<GameManager>.hasInstance())
        {
            return;
        }
        m_Listening = true;
        WeakAction.Add(SingletonBehaviour<GameManager>.instance.GameStateChangeAction, (oldState, newState) => ShowNext(false));
    }
}
