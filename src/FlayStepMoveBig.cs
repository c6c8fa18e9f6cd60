/*
 * Pans a map camera by dragging, unless the game proxy's AutoCamera flag is set. On press it
 * records the offset between the camera and the pointer's world point. Then, on each fixed update
 * while the left button is held, it moves the camera to the pointer plus that offset and clamps
 * its local position to the bounds held on FlayStepGameProxy.
 */
using UnityEngine;
using System.Collections;

public class FlayStepMoveBig : BasePanel
{


   
    Vector3 _vec3TargetScreenSpace;
    Vector3 _vec3TargetWorldSpace;
    Transform _trans;
    Vector3 _vec3MouseScreenSpace;
    Vector3 _vec3Offset;
     public Camera m_MapCamera;
     public UITexture m_BigMap;

    protected override void Awake()
    {
        base.Awake();
        _trans = transform;
    }


    private IEnumerator OnPress(bool state)
    {
        if (FlayStepGameProxy.instance.AutoCamera)
            yield break;
        // Both screen coordinates are negated, so the camera moves opposite to the pointer and the
        // map appears to follow the drag.
        _vec3MouseScreenSpace = new Vector3(-Input.mousePosition.x, -Input.mousePosition.y, m_kCamera.transform.position.z);
       
        // Storing this offset keeps the camera from jumping onto the pointer when the drag starts.
        _vec3Offset = m_kCamera.transform.position - m_MapCamera.ScreenToWorldPoint(_vec3MouseScreenSpace);
        while (Input.GetMouseButton(0))
        {
            // Checked on every step, so turning on AutoCamera mid-drag ends manual panning at
            // once.
            if (FlayStepGameProxy.instance.AutoCamera)
                break;
            _vec3MouseScreenSpace = new Vector3(-Input.mousePosition.x, -Input.mousePosition.y, m_kCamera.transform.position.z);
            //屏幕坐标s中的鼠标位置转化为世界坐标
            _vec3TargetWorldSpace = m_MapCamera.ScreenToWorldPoint(_vec3MouseScreenSpace) + _vec3Offset;
            _vec3TargetWorldSpace.z = m_kCamera.transform.position.z;
            //把获取的世界坐标 附给物体
            m_kCamera.transform.position = _vec3TargetWorldSpace;
            // Bounds are applied in local space after the world position is set, so they are
            // relative to the camera's parent.
            m_kCamera.transform.localPosition = GetPosition(m_kCamera.transform.localPosition);
            yield return new WaitForFixedUpdate();
        }
    }



    /// <summary>
    ///安全区域的监测
    /// </summary>
    /// <returns></returns>
    private Vector3 GetPosition(Vector3 Position)
    {
        // Clamps x and y independently to the proxy's min and max points; z is returned unchanged.
        if (Position.x > FlayStepGameProxy.instance.m_MaxPointX)
        {
            Position.x = FlayStepGameProxy.instance.m_MaxPointX;
        }

        if (Position.x < FlayStepGameProxy.instance.m_MinPointX)
        {
            Position.x = FlayStepGameProxy.instance.m_MinPointX;
        }
        if (Position.y > FlayStepGameProxy.instance.m_MaxPointY)
        {
            Position.y = FlayStepGameProxy.instance.m_MaxPointY;

        }
        if (Position.y < FlayStepGameProxy.instance.m_MinPointY)
        {
            Position.y = FlayStepGameProxy.instance.m_MinPointY;

        }
      
        return Position;
    }

    private Vector3 GetPosition2(Vector3 Position)
    {
        if (Position.x > m_BigMap.width / 2 - Screen.width / 2 - 100)
        {
            Position.x = m_BigMap.width / 2 - Screen.width / 2 - 100;
        }
        if (Position.x < -m_BigMap.width / 2 + Screen.width / 2 + 100)
        {
            Position.x = -m_BigMap.width / 2 + Screen.width / 2 + 100;
        }
        if (Position.y > m_BigMap.height / 2 - Screen.height / 2 - 80)
        {
            Position.y = m_BigMap.height / 2 - Screen.height / 2 - 80;
        }

        if (Position.y < -m_BigMap.height / 2 + Screen.height / 2 + 80)
        {
            Position.y = -m_BigMap.height / 2 + Screen.height / 2 + 80;
        }


        return Position;
    }
}
