using System;
using UnityEngine;

/// <summary>
/// The title gift page: one row for each top-up total, whose prize is a title (the badge of the
/// page's title is shown under m_TitleBadge); a reached tier is claimed, and a top-up button.
/// </summary>
public class TitleGift : ActGiftPage
{
    public GameObject m_RechangeBtn;
    public GameObject m_TitleBadge;
    GameObject m_TitleInstance;
    /// <summary>
    /// A reached tier's claim, by activity entry id.
    /// </summary>
    public static event Action<int> Action_Reveive;
    /// <summary>
    /// The top-up button (0: top up).
    /// </summary>
    public static event Action<int> Action_Rechange;

    protected override Action<int> Reveive { get { return Action_Reveive; } }

    protected override void Awake()
    {
        base.Awake();
        UIEventListener.Get(m_RechangeBtn).onClick = (go) => Raise(Action_Rechange, 0);
    }

    /// <summary>
    /// Shows the badge of the title the page gives (0: none).
    /// </summary>
    public void SetTitle(uint titleId)
    {
        if (m_TitleInstance != null)
        {
            Singleton<TitleProxy>.instance.DeSpawnTitlePrefab(m_TitleInstance);
            m_TitleInstance = null;
        }
        m_TitleInstance = Singleton<TitleProxy>.instance.SpawnTitlePrefab(titleId, m_TitleBadge);
    }
}
