// Stand-in for the A* Pathfinding package: AIPath, which moves its object to a target. It asks for a
// path every repathRate seconds while it may search (the path here is the straight line to the
// target, ending on the nearest walkable node when the scene has an AstarPath), moves along it at
// speed on the ground plane while it may move, turning toward where it goes, and calls
// OnTargetReached once when it gets within endReachedDistance of the end.
using UnityEngine;

namespace Pathfinding
{
    public class AIPath : MonoBehaviour
    {
        /// <summary>What to move to (its position is read at each search).</summary>
        public Transform target;
        /// <summary>Whether new paths are searched for (every repathRate seconds).</summary>
        public bool canSearch = true;
        /// <summary>Whether the object moves along its path.</summary>
        public bool canMove = true;
        /// <summary>Units per second.</summary>
        public float speed = 3f;
        /// <summary>How fast the object turns toward where it goes.</summary>
        public float turningSpeed = 5f;
        /// <summary>Distance from the end at which the target counts as reached.</summary>
        public float endReachedDistance = 0.2f;
        /// <summary>Seconds between path searches.</summary>
        public float repathRate = 0.5f;

        protected bool targetReached;
        bool m_hasPath;
        Vector3 m_end;
        float m_lastRepath = float.NegativeInfinity;

        /// <summary>The end of the current path was reached.</summary>
        public bool TargetReached { get { return targetReached; } }

        protected virtual void OnEnable()
        {
            m_lastRepath = float.NegativeInfinity;
        }

        /// <summary>Asks for a path to the target now: the straight line to it.</summary>
        public virtual void SearchPath()
        {
            if (target == null) return;
            m_lastRepath = Time.time;
            Vector3 end = target.position;
            if (AstarPath.active != null)
            {
                NNInfo info = AstarPath.active.GetNearest(end, NNConstraint.Default);
                if (info.node != null) end = info.clampedPosition;
            }
            m_end = end;
            m_hasPath = true;
            targetReached = false;
        }

        /// <summary>Called once when the end of the path is reached.</summary>
        public virtual void OnTargetReached()
        {
        }

        protected virtual void Update()
        {
            if (canSearch && Time.time - m_lastRepath >= repathRate) SearchPath();
            if (!canMove || !m_hasPath) return;

            Vector3 pos = transform.position;
            Vector3 toEnd = new Vector3(m_end.x - pos.x, 0f, m_end.z - pos.z);
            float dist = toEnd.magnitude;
            if (dist > endReachedDistance)
            {
                float step = Mathf.Min(speed * Time.deltaTime, dist);
                Vector3 dir = toEnd / dist;
                transform.position = pos + dir * step;
                if (turningSpeed > 0f)
                    transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(dir), turningSpeed * Time.deltaTime);
                dist -= step;
            }
            if (dist <= endReachedDistance && !targetReached)
            {
                targetReached = true;
                OnTargetReached();
            }
        }
    }
}
