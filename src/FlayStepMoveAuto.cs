/*
 * Each frame, if a target object is assigned, snaps the camera to that object's world position so
 * the view follows it.
 */
using UnityEngine;

public class FlayStepMoveAuto : BasePanel
{
    public Camera m_MapCamera;
    public UITexture m_BigMap;
    public GameObject m_kk = null; 

    protected override void Awake()
    {
        base.Awake();
    }

    void Update()
    {
        if (m_kk != null)
        {
            m_kCamera.transform.position = m_kk.transform.position;
        }

    }
}
