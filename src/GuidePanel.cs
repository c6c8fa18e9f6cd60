using UnityEngine;

/// <summary>
/// The beginner guide's layer over the screen: a mask that blocks the screen while the guide
/// waits, and a pointer with a bright frame on the widget the guide points at. GuideProxy drives
/// it.
/// </summary>
public class GuidePanel : BaseDialogPanel
{
    public GameObject m_Mask;
    public GameObject m_Pointer;
    public UISprite m_Highlight;

    protected override void Awake()
    {
        base.Awake();
        m_Mask.SetActive(false);
        m_Pointer.SetActive(false);
        m_Highlight.gameObject.SetActive(false);
    }

    /// <summary>
    /// Blocks the whole screen, or lifts the block.
    /// </summary>
    public void Lock(bool locked)
    {
        m_Mask.SetActive(locked);
    }

    /// <summary>
    /// Points at a screen position (moved by offset): the pointer turned to one of four
    /// directions (0 to 3, a quarter turn each), the frame of size around it, and with
    /// lockOthers the rest of the screen blocked.
    /// </summary>
    public void PointScreen(int direction, Vector3 screenPos, Vector3 offset, Vector2 size, bool lockOthers)
    {
        m_Pointer.SetActive(true);
        m_Highlight.gameObject.SetActive(true);
        if (m_kCamera != null)
        {
            Vector3 world = m_kCamera.ScreenToWorldPoint(screenPos);
            Vector3 local = transform.InverseTransformPoint(world) + offset;
            local.z = 0f;
            m_Pointer.transform.localPosition = local;
            m_Highlight.transform.localPosition = local;
        }
        m_Pointer.transform.localEulerAngles = new Vector3(0f, 0f, direction * 90f);
        m_Highlight.width = Mathf.RoundToInt(size.x);
        m_Highlight.height = Mathf.RoundToInt(size.y);
        m_Mask.SetActive(lockOthers);
    }

    /// <summary>
    /// Takes the pointer and its frame away.
    /// </summary>
    public void HidePointer()
    {
        m_Pointer.SetActive(false);
        m_Highlight.gameObject.SetActive(false);
    }
}
