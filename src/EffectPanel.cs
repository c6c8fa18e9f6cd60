using UnityEngine;

/// <summary>
/// Over the dance, shows a short effect where the screen is touched.
/// </summary>
public class EffectPanel : BaseDialogPanel
{
    /// <summary>
    /// The effect, copied to each touch.
    /// </summary>
    public GameObject m_Effect;

    /// <summary>
    /// Seconds each copy lasts.
    /// </summary>
    public float m_Life = 0.5f;

    protected override void Awake()
    {
        base.Awake();
        m_Effect.SetActive(false);
    }

    void Update()
    {
        if (!Input.GetMouseButtonDown(0) || m_kCamera == null)
        {
            return;
        }
        GameObject go = NGUITools.AddChild(gameObject, m_Effect);
        go.SetActive(true);
        Vector3 pos = m_kCamera.ScreenToWorldPoint(Input.mousePosition);
        go.transform.position = new Vector3(pos.x, pos.y, transform.position.z);
        Destroy(go, m_Life);
    }
}
