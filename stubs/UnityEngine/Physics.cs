// Stand-in for the Unity engine: colliders and ray casts. A ray cast tests the enabled box
// colliders on active objects in the scene, so it finds nothing unless such a collider was placed.
namespace UnityEngine
{
    public abstract class Collider : Component
    {
        bool m_colliderEnabled = true;

        public bool enabled { get { return m_colliderEnabled; } set { m_colliderEnabled = value; } }

        /// <summary>Distance along the ray to where it enters the collider, or a negative value.</summary>
        internal virtual float Intersect(Ray ray) { return -1f; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override float Intersect(Ray ray)
        {
            // The ray in the box's local space keeps its parameter: local(t) = lo + t * ld.
            Transform t = transform;
            Vector3 lo = t.InverseTransformPoint(ray.origin);
            Vector3 ld = t.InverseTransformPoint(ray.origin + ray.direction) - lo;
            Vector3 min = center - size * 0.5f;
            Vector3 max = center + size * 0.5f;
            float tMin = 0f, tMax = float.PositiveInfinity;
            for (int axis = 0; axis < 3; ++axis)
            {
                float o = lo[axis], d = ld[axis];
                if (Mathf.Abs(d) < 1e-8f)
                {
                    if (o < min[axis] || o > max[axis]) return -1f;
                    continue;
                }
                float t1 = (min[axis] - o) / d;
                float t2 = (max[axis] - o) / d;
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
                tMin = Mathf.Max(tMin, t1);
                tMax = Mathf.Min(tMax, t2);
                if (tMin > tMax) return -1f;
            }
            return tMin;
        }
    }

    public struct RaycastHit
    {
        Collider m_Collider;
        Vector3 m_Point;
        float m_Distance;

        internal RaycastHit(Collider collider, Vector3 point, float distance)
        {
            m_Collider = collider;
            m_Point = point;
            m_Distance = distance;
        }

        public Collider collider { get { return m_Collider; } }
        public Vector3 point { get { return m_Point; } set { m_Point = value; } }
        public float distance { get { return m_Distance; } set { m_Distance = value; } }
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        /// <summary>The nearest enabled collider on an active object of the layers hit by the ray.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default(RaycastHit);
            bool found = false;
            float best = maxDistance;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float d = c.Intersect(ray);
                if (d < 0f || d > best) continue;
                best = d;
                hitInfo = new RaycastHit(c, ray.GetPoint(d), d);
                found = true;
            }
            return found;
        }

        /// <summary>Whether a collider lies on the segment from start to end.</summary>
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
        {
            Vector3 d = end - start;
            return Raycast(new Ray(start, d), out hitInfo, d.magnitude, layerMask);
        }
    }
}
