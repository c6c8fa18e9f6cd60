using System;
using UnityEngine;

/// <summary>
/// An on-screen stick: held and dragged (the OnPress and OnDrag messages a touch sends), its thumb
/// follows the finger within radius and OnMoveAction gets the direction each frame, as x and z of
/// a Vector3 with a length up to 1; let go, the thumb returns and OnStopAction is called once.
/// </summary>
public class JoyStickEx : MonoBehaviour
{
    /// <summary>
    /// The thumb moved by the finger; none leaves only the direction.
    /// </summary>
    public Transform thumb;

    /// <summary>
    /// How far (in UI units) the thumb goes from the centre.
    /// </summary>
    public float radius = 80f;

    /// <summary>
    /// Nearer the centre than this part of the radius the stick counts as still.
    /// </summary>
    public float deadZone = 0.1f;

    public event Action<Vector3> OnMoveAction;
    public event Action OnStopAction;

    Vector2 m_Offset = Vector2.zero;
    Vector3 m_ThumbHome;
    bool m_Pressed;
    bool m_Moving;

    public bool isPressed
    {
        get { return m_Pressed; }
    }

    /// <summary>
    /// The direction the stick points now, each part from -1 to 1 (x right, z up the screen).
    /// </summary>
    public Vector3 direction
    {
        get
        {
            if (radius <= 0f || m_Offset.magnitude < radius * deadZone)
            {
                return Vector3.zero;
            }
            return new Vector3(m_Offset.x / radius, 0f, m_Offset.y / radius);
        }
    }

    void Awake()
    {
        if (thumb != null)
        {
            m_ThumbHome = thumb.localPosition;
        }
    }

    void OnPress(bool pressed)
    {
        m_Pressed = pressed;
        if (!pressed)
        {
            Release();
        }
    }

    void OnDrag(Vector2 delta)
    {
        if (!m_Pressed)
        {
            return;
        }
        m_Offset += delta;
        if (m_Offset.magnitude > radius)
        {
            m_Offset = m_Offset.normalized * radius;
        }
        if (thumb != null)
        {
            thumb.localPosition = m_ThumbHome + new Vector3(m_Offset.x, m_Offset.y, 0f);
        }
    }

    void Update()
    {
        if (!m_Pressed)
        {
            return;
        }
        Vector3 dir = direction;
        if (dir == Vector3.zero)
        {
            Stop();
            return;
        }
        m_Moving = true;
        if (OnMoveAction != null)
        {
            OnMoveAction(dir);
        }
    }

    void OnDisable()
    {
        m_Pressed = false;
        Release();
    }

    void Release()
    {
        m_Offset = Vector2.zero;
        if (thumb != null)
        {
            thumb.localPosition = m_ThumbHome;
        }
        Stop();
    }

    void Stop()
    {
        if (!m_Moving)
        {
            return;
        }
        m_Moving = false;
        if (OnStopAction != null)
        {
            OnStopAction();
        }
    }
}
