using System;
using UnityEngine;

/// <summary>
/// Calibrates the beat offset: the keys are judged that many seconds later (earlier when
/// negative). The buttons step it by a hundredth of a second, within a second either way; leaving
/// hands the offset to Action_Exit.
/// </summary>
public class SetKeyPointPanel : BaseDialogPanel
{
    /// <summary>
    /// The panel was left with this offset, in seconds.
    /// </summary>
    public static event Action<float> Action_Exit;

    public const float Step = 0.01f;
    public const float MaxDelayOff = 1f;

    public UILabel m_Value;
    public GameObject m_Add;
    public GameObject m_Minus;
    public GameObject m_Exit;

    float m_DelayOff;

    protected override void Awake()
    {
        base.Awake();
        UIEventListener.Get(m_Add).onClick = delegate(GameObject go)
        {
            SetDelayOff(m_DelayOff + Step);
        };
        UIEventListener.Get(m_Minus).onClick = delegate(GameObject go)
        {
            SetDelayOff(m_DelayOff - Step);
        };
        UIEventListener.Get(m_Exit).onClick = delegate(GameObject go)
        {
            Close();
            if (Action_Exit != null)
            {
                Action_Exit(m_DelayOff);
            }
        };
    }

    /// <summary>
    /// Shows the offset, rounded to a hundredth and kept within a second either way.
    /// </summary>
    public void SetDelayOff(float delayOff)
    {
        m_DelayOff = Mathf.Clamp((float)Math.Round(delayOff, 2), -MaxDelayOff, MaxDelayOff);
        m_Value.text = string.Format("{0}{1:F2}{2}", m_DelayOff >= 0 ? "+" : string.Empty, m_DelayOff, Singleton<StringTableReader>.instance.GetItem("Second"));
    }
}
