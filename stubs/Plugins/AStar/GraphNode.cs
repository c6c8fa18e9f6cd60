// Stand-in for the A* Pathfinding package: GraphNode, one cell of the navigation graph. The graph
// here is a flat plane of square cells, all walkable until the scene marks one (Walkable = false).
using UnityEngine;

namespace Pathfinding
{
    public class GraphNode
    {
        readonly int m_x;
        readonly int m_z;
        readonly float m_size;
        bool m_walkable = true;

        internal GraphNode(int x, int z, float size)
        {
            m_x = x;
            m_z = z;
            m_size = size;
        }

        internal int X { get { return m_x; } }
        internal int Z { get { return m_z; } }

        /// <summary>Whether units may stand on the node; setting it marks the node for every later query.</summary>
        public bool Walkable
        {
            get { return m_walkable; }
            set { m_walkable = value; }
        }

        /// <summary>The connected region the node belongs to: the plane is one region.</summary>
        public uint Area { get { return 1; } }

        /// <summary>The tag of the node (NNConstraint.tags); 0 unless set.</summary>
        public uint Tag { get; set; }

        /// <summary>The centre of the cell, on the plane y = 0.</summary>
        public Vector3 position
        {
            get { return new Vector3((m_x + 0.5f) * m_size, 0f, (m_z + 0.5f) * m_size); }
        }

        /// <summary>The point of the cell nearest to p (on the plane under p, so p's height is kept).</summary>
        internal Vector3 ClosestPointOnNode(Vector3 p)
        {
            float minX = m_x * m_size, minZ = m_z * m_size;
            return new Vector3(Mathf.Clamp(p.x, minX, minX + m_size), p.y, Mathf.Clamp(p.z, minZ, minZ + m_size));
        }
    }
}
