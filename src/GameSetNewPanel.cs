using System;
using UnityEngine;

/// <summary>
/// The settings panel with the beat offset besides the settings: the offset in seconds, and a
/// button that opens its calibration.
/// </summary>
public class GameSetNewPanel : GameSetPanel
{
    /// <summary>
    /// The beat offset's calibration was asked for.
    /// </summary>
    public static event Action Action_GameBeatPointSet;

    public UILabel m_lblTime;
    public GameObject m_BeatPointSet;

    protected override string defaultPath
    {
        get { return UIPath.GameSetNewPanel; }
    }

    protected override void Awake()
    {
        base.Awake();
        UIEventListener.Get(m_BeatPointSet).onClick = delegate(GameObject go)
        {
            if (Action_GameBeatPointSet != null)
            {
                Action_GameBeatPointSet();
            }
        };
    }

    /// <summary>
    /// Shows the beat offset, as "+0.13" and its unit.
    /// </summary>
    public void Setlbltime(string time)
    {
        m_lblTime.text = time;
    }
}
