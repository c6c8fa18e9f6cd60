using UnityEngine;

/// <summary>
/// A marquee on a clipped panel: when what the panel holds is longer than its clip region, the
/// content slides along (Movement) from its start until its far end shows, over the duration, as
/// a tween (style Loop starts over, PingPong goes back). Content that fits stays still.
/// </summary>
public class LampPanel : UITweener
{
    public enum Movement
    {
        Horizontal,
        Vertical,
    }

    public Movement movement = Movement.Horizontal;

    Transform[] m_Children = new Transform[0];
    Vector3[] m_Starts = new Vector3[0];
    float m_Distance;

    /// <summary>
    /// Starts the marquee on the panel's content, from where it stands now.
    /// </summary>
    public static LampPanel Begin(GameObject go, float duration, Movement movement)
    {
        LampPanel lamp = go.GetComponent<LampPanel>();
        if (lamp != null)
        {
            lamp.Restore();
        }
        lamp = UITweener.Begin<LampPanel>(go, duration);
        lamp.movement = movement;
        lamp.Measure();
        return lamp;
    }

    /// <summary>
    /// How far the content slides: its length beyond the clip region.
    /// </summary>
    public float distance
    {
        get { return m_Distance; }
    }

    void Measure()
    {
        int count = transform.childCount;
        m_Children = new Transform[count];
        m_Starts = new Vector3[count];
        for (int i = 0; i < count; i++)
        {
            m_Children[i] = transform.GetChild(i);
            m_Starts[i] = m_Children[i].localPosition;
        }

        UIPanel panel = GetComponent<UIPanel>();
        Vector2 view = panel != null ? panel.GetViewSize() : Vector2.zero;
        Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(transform, transform);
        float content = movement == Movement.Horizontal ? bounds.size.x : bounds.size.y;
        float room = movement == Movement.Horizontal ? view.x : view.y;
        m_Distance = Mathf.Max(0f, content - room);
    }

    void Restore()
    {
        for (int i = 0; i < m_Children.Length; i++)
        {
            if (m_Children[i] != null)
            {
                m_Children[i].localPosition = m_Starts[i];
            }
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        Vector3 shift = movement == Movement.Horizontal ? new Vector3(-m_Distance * factor, 0f, 0f) : new Vector3(0f, m_Distance * factor, 0f);
        for (int i = 0; i < m_Children.Length; i++)
        {
            if (m_Children[i] != null)
            {
                m_Children[i].localPosition = m_Starts[i] + shift;
            }
        }
    }
}
