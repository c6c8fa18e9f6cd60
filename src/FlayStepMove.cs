/*
 * Lets the player press and drag on a small minimap to move a camera over a larger map. While the
 * left button stays down, the pointer is mapped into the small map's local space, scaled by the
 * big-to-small size ratio, added to the camera's local position captured in Awake, and clamped so
 * the view stays inside the big map.
 */
using UnityEngine;
using System.Collections;
/// <summary>
/// 摄像机的移动.
/// </summary>
public class FlayStepMove : MonoBehaviour
{
    Vector3 _vec3TargetScreenSpace;
    Transform _trans;
    Vector3 _vec3MouseScreenSpace;
    Vector3 _vec3Offset;
    public Camera m_kCamera;
    public Camera m_Move_Camera;
    public Camera m_UI_Camera;
    public UITexture m_SmallMap;
    public UITexture m_BigMap;
    /// <summary>
    /// Starting local position of the camera; each press places the camera relative to this, so
    /// successive moves don't accumulate.
    /// </summary>
    Vector3 _vecm_kCamera;

    void Awake()
    {
        _trans = transform;
        _vecm_kCamera = m_kCamera.transform.localPosition;
    }

    /// <summary>
    /// Per-axis scale from small-map units to big-map units: with a 2048-wide big map and a
    /// 256-wide small map, local x = 10 becomes 80.
    /// </summary>
    private Vector3 GetSize(Vector3 _vec3Offset)
    {

        return new Vector3(_vec3Offset.x * m_BigMap.width / m_SmallMap.width, _vec3Offset.y * m_BigMap.height/m_SmallMap.height, _vec3Offset.z * 1);
    }


    private IEnumerator OnPress(bool state)
    {
        _vec3TargetScreenSpace = m_UI_Camera.WorldToScreenPoint(m_SmallMap.transform.position);
        // Using the small map's screen depth keeps the converted world point on the map's plane.
        _vec3MouseScreenSpace = new Vector3(Input.mousePosition.x, Input.mousePosition.y, _vec3TargetScreenSpace.z); 
        Vector3 position = m_UI_Camera.ScreenToWorldPoint(_vec3MouseScreenSpace);
        Vector3 position1 = m_SmallMap.transform.InverseTransformPoint(position);
        Debug.LogError(position1);
        position1.z = m_kCamera.transform.localPosition.z;
        m_kCamera.transform.localPosition = GetPosition(_vecm_kCamera + GetSize(position1));
        while (Input.GetMouseButton(0))
        {
            _vec3MouseScreenSpace = new Vector3(Input.mousePosition.x, Input.mousePosition.y, _vec3TargetScreenSpace.z);
            position = m_UI_Camera.ScreenToWorldPoint(_vec3MouseScreenSpace);
            position1 = m_SmallMap.transform.InverseTransformPoint(position);
            Debug.LogError(position1);
            position1.z = m_kCamera.transform.localPosition.z;
            m_kCamera.transform.localPosition = GetPosition(_vecm_kCamera + GetSize(position1));
            yield return new WaitForFixedUpdate();
        }
    }
    /// <summary>
    ///安全区域的监测
    /// </summary>
    /// <returns></returns>
    private Vector3 GetPosition(Vector3 Position)
    {
        // Limits x to ±(bigWidth/2 − screenWidth/2 − 100) and y to the same form with a margin of
        // 80, using integer division; a 2048 map on a 1280 screen gives x in [-284, 284]. z is
        // reset to 0.
        if (Position.x > m_BigMap.width / 2 - Screen.width / 2 - 100)
        {
            Position.x = m_BigMap.width / 2 - Screen.width / 2 - 100;
        }
        if (Position.x < -m_BigMap.width / 2 + Screen.width / 2 + 100)
        {
            Position.x = -m_BigMap.width / 2 + Screen.width / 2 + 100;
        }
        if (Position.y > m_BigMap.height / 2 - Screen.height / 2-80)
        {
            Position.y = m_BigMap.height / 2 - Screen.height / 2 - 80;
        }

        if (Position.y < -m_BigMap.height / 2 + Screen.height / 2 + 80)
        {
            Position.y = -m_BigMap.height / 2 + Screen.height / 2 + 80;
        }
       
        Position.z = 0f;
        return Position;
    }
}
