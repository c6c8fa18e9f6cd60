// Stand-in for the A* Pathfinding package: NNInfo, the result of a nearest-node query.
using UnityEngine;

namespace Pathfinding
{
    public struct NNInfo
    {
        /// <summary>The nearest node that met the constraint, or null.</summary>
        public GraphNode node;
        /// <summary>The point on that node nearest to the position asked about.</summary>
        public Vector3 clampedPosition;

        public NNInfo(GraphNode node, Vector3 clampedPosition)
        {
            this.node = node;
            this.clampedPosition = clampedPosition;
        }
    }
}
