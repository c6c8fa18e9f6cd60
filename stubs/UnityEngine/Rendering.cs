// Stand-in for the Unity engine: rendering types (Texture, Texture2D, Font, Camera). They hold
// their state and draw nothing.
namespace UnityEngine
{
    public class Texture : Object
    {
        protected int m_width;
        protected int m_height;

        public virtual int width { get { return m_width; } set { m_width = value; } }
        public virtual int height { get { return m_height; } set { m_height = value; } }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            m_width = width;
            m_height = height;
        }
    }

    public class Font : Object
    {
    }

    public class Camera : Behaviour
    {
        public bool orthographic = false;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        /// <summary>Layers the camera draws, one bit per layer.</summary>
        public int cullingMask = -1;

        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        public float aspect { get { return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; } }

        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                    if (c.enabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        float HalfHeightAt(float depth)
        {
            return orthographic ? orthographicSize : depth * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        /// <summary>
        /// Screen position (pixels, origin bottom-left) of a world point; z is its depth in front
        /// of the camera.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
            float hh = HalfHeightAt(local.z);
            float hw = hh * aspect;
            float vx = hw != 0f ? local.x / hw : 0f;
            float vy = hh != 0f ? local.y / hh : 0f;
            return new Vector3((vx + 1f) * 0.5f * pixelWidth, (vy + 1f) * 0.5f * pixelHeight, local.z);
        }

        /// <summary>The world point at a screen position (pixels) and a depth (z) in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Transform t = transform;
            float vx = pixelWidth > 0 ? position.x / pixelWidth * 2f - 1f : 0f;
            float vy = pixelHeight > 0 ? position.y / pixelHeight * 2f - 1f : 0f;
            float hh = HalfHeightAt(position.z);
            Vector3 local = new Vector3(vx * hh * aspect, vy * hh, position.z);
            return t.position + t.rotation * local;
        }

        /// <summary>
        /// The ray from the camera through a screen point (pixels, origin bottom-left), starting on
        /// the near plane.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 start = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            if (orthographic) return new Ray(start, transform.forward);
            return new Ray(start, start - transform.position);
        }
    }
}
