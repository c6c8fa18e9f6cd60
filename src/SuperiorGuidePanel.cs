using UnityEngine;

/// <summary>
/// The compass that points a player at where to go next (the task button of the world map), with
/// an optional tip beside it.
/// </summary>
public class SuperiorGuidePanel : BaseDialogPanel
{
    public GameObject m_Pointer;
    public UILabel m_Tips;

    protected override void Awake()
    {
        base.Awake();
        m_Pointer.SetActive(false);
        m_Tips.gameObject.SetActive(false);
    }

    /// <summary>
    /// Points at a screen position moved by offset, the pointer turned to direction (0 to 3, a
    /// quarter turn each) and shown when show; tipsId picks the tip text (the string
    /// "superior_guide_" + id), 0 for none.
    /// </summary>
    public void TriggerPointScreen(int direction, Vector3 screenPos, Vector3 offset, bool show, int tipsId)
    {
        m_Pointer.SetActive(show);
        if (m_kCamera != null)
        {
            Vector3 local = transform.InverseTransformPoint(m_kCamera.ScreenToWorldPoint(screenPos)) + offset;
            local.z = 0f;
            m_Pointer.transform.localPosition = local;
        }
        m_Pointer.transform.localEulerAngles = new Vector3(0f, 0f, direction * 90f);

        m_Tips.gameObject.SetActive(show && tipsId != 0);
        if (tipsId != 0)
        {
            m_Tips.text = Singleton<StringTableReader>.instance.GetItem("superior_guide_" + tipsId);
        }
    }
}
