using System;
using UnityEngine;

/// <summary>
/// One pop-up in HintProxy's line. Show opens the hint's panel; the hint is over when that panel
/// has closed (or, for a hint without a panel path, when HintProxy.ShowNext(true) is called).
/// </summary>
public abstract class Hint
{
    public NoticType m_eHintType = NoticType.None;

    /// <summary>
    /// Shown even while notices are held back (HintProxy.CanShowNotice false).
    /// </summary>
    public bool anyTime = true;

    private GameObject m_Panel;
    private bool m_Opening;

    /// <summary>
    /// The panel that shows the hint, or null for a hint that shows itself.
    /// </summary>
    public abstract string panelPath { get; }

    /// <summary>
    /// Its panel is opening or still open.
    /// </summary>
    public bool isShowing
    {
        get
        {
            if (m_Opening)
            {
                return true;
            }
            return m_Panel != null && m_Panel.activeSelf && SingletonBehaviour<UIManager>.instance.GetPanel(panelPath) == m_Panel;
        }
    }

    public virtual void Show()
    {
        m_Opening = true;
        OpenPanel(go =>
        {
            m_Opening = false;
            m_Panel = go;
            OnPanelOpen(go);
        });
    }

    /// <summary>
    /// Opens the panel and calls back with it; a hint that hands its panel data overrides it.
    /// </summary>
    protected virtual void OpenPanel(Action<GameObject> opened)
    {
        SingletonBehaviour<UIManager>.instance.AddPanelAsync(panelPath, opened);
    }

    protected virtual void OnPanelOpen(GameObject panel)
    {
    }
}
