using UnityEngine;

/// <summary>
/// A planar mirror: while enabled, a reflection camera follows the main camera mirrored in this
/// object's plane (its up axis is the plane's normal) and renders into a texture that the object's
/// material shows as "_ReflectionTex". Disabling it turns the reflection camera off.
/// </summary>
public class Mirror : MonoBehaviour
{
    public const string ReflectionTexName = "_ReflectionTex";

    public int textureSize = 256;
    /// <summary>
    /// The layers the reflection shows.
    /// </summary>
    public int reflectLayers = -1;

    Camera m_ReflectionCamera;
    RenderTexture m_ReflectionTexture;

    public Camera ReflectionCamera
    {
        get { return m_ReflectionCamera; }
    }

    void OnEnable()
    {
        if (m_ReflectionCamera == null)
        {
            GameObject go = new GameObject("MirrorCamera_" + name);
            m_ReflectionCamera = go.AddComponent<Camera>();
            m_ReflectionTexture = new RenderTexture(textureSize, textureSize, 16);
            m_ReflectionCamera.targetTexture = m_ReflectionTexture;
        }
        m_ReflectionCamera.enabled = true;
        Renderer mirrorRenderer = GetComponent<Renderer>();
        if (mirrorRenderer != null && mirrorRenderer.sharedMaterial != null)
        {
            mirrorRenderer.sharedMaterial.SetTexture(ReflectionTexName, m_ReflectionTexture);
        }
        FollowCamera();
    }

    void OnDisable()
    {
        if (m_ReflectionCamera != null)
        {
            m_ReflectionCamera.enabled = false;
        }
    }

    void OnDestroy()
    {
        if (m_ReflectionCamera != null)
        {
            Destroy(m_ReflectionCamera.gameObject);
            m_ReflectionCamera = null;
        }
        if (m_ReflectionTexture != null)
        {
            m_ReflectionTexture.Release();
            Destroy(m_ReflectionTexture);
            m_ReflectionTexture = null;
        }
    }

    void LateUpdate()
    {
        FollowCamera();
    }

    /// <summary>
    /// Puts the reflection camera at the main camera's mirror image, with its view settings.
    /// </summary>
    void FollowCamera()
    {
        Camera source = Camera.main;
        if (source == null || m_ReflectionCamera == null)
        {
            return;
        }
        Vector3 planePoint = transform.position;
        Vector3 normal = transform.up;
        Transform from = source.transform;
        Vector3 position = from.position - 2f * Vector3.Dot(from.position - planePoint, normal) * normal;
        Vector3 forward = Reflect(from.forward, normal);
        Vector3 up = Reflect(from.up, normal);
        m_ReflectionCamera.transform.position = position;
        m_ReflectionCamera.transform.rotation = Quaternion.LookRotation(forward, up);
        m_ReflectionCamera.fieldOfView = source.fieldOfView;
        m_ReflectionCamera.nearClipPlane = source.nearClipPlane;
        m_ReflectionCamera.farClipPlane = source.farClipPlane;
        m_ReflectionCamera.cullingMask = source.cullingMask & reflectLayers;
    }

    static Vector3 Reflect(Vector3 direction, Vector3 normal)
    {
        return direction - 2f * Vector3.Dot(direction, normal) * normal;
    }
}
