// Stand-in for the A* Pathfinding package: AstarPath, the scene's navigation graph. Here the graph
// is a flat plane of square cells (nodeSize wide) under every point, walkable everywhere until the
// scene marks nodes (GraphNode.Walkable = false). The component sets AstarPath.active when it wakes.
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

public class AstarPath : MonoBehaviour
{
    /// <summary>The graph of the scene: the last AstarPath to wake, until it is destroyed.</summary>
    public static AstarPath active;

    /// <summary>The width of a cell of the plane.</summary>
    public float nodeSize = 1f;

    /// <summary>How far a constrained query looks for a node (NNConstraint.constrainDistance).</summary>
    public float maxNearestNodeDistance = 100f;

    readonly Dictionary<long, GraphNode> m_nodes = new Dictionary<long, GraphNode>();

    void Awake()
    {
        active = this;
    }

    void OnDestroy()
    {
        if (active == this) active = null;
    }

    static long Key(int x, int z)
    {
        return ((long)x << 32) ^ (uint)z;
    }

    float CellSize { get { return nodeSize > 0f ? nodeSize : 1f; } }

    GraphNode NodeAt(int x, int z)
    {
        GraphNode node;
        long key = Key(x, z);
        if (!m_nodes.TryGetValue(key, out node))
        {
            node = new GraphNode(x, z, CellSize);
            m_nodes[key] = node;
        }
        return node;
    }

    /// <summary>The node under a point, whatever it is.</summary>
    public NNInfo GetNearest(Vector3 position)
    {
        return GetNearest(position, NNConstraint.None);
    }

    /// <summary>The node nearest to a point that meets the constraint, and the nearest point on it;
    /// no node when none does (within maxNearestNodeDistance when the distance is constrained).</summary>
    public NNInfo GetNearest(Vector3 position, NNConstraint constraint)
    {
        if (constraint == null) constraint = NNConstraint.None;
        if ((constraint.graphMask & 1) == 0) return new NNInfo(null, position);
        float size = CellSize;
        int cx = Mathf.FloorToInt(position.x / size);
        int cz = Mathf.FloorToInt(position.z / size);
        GraphNode best = null;
        float bestDist = float.PositiveInfinity;
        // Rings of cells around the point, nearest first; a ring fully unsuitable can only be made
        // of marked nodes, so the search ends after few rings unless walkable nodes are excluded.
        int maxRing = constraint.constrainWalkability && !constraint.walkable
            ? FarthestMarkedRing(cx, cz)
            : 1 + m_nodes.Count;
        if (constraint.constrainDistance) maxRing = Mathf.Min(maxRing, Mathf.CeilToInt(maxNearestNodeDistance / size) + 1);
        for (int ring = 0; ring <= maxRing; ring++)
        {
            // Every cell of a farther ring is at least (ring - 1) cells away.
            if (best != null && (ring - 1) * size > bestDist) break;
            foreach (var cell in Ring(cx, cz, ring))
            {
                var node = ExistingOrPlain(cell.Key, cell.Value);
                if (node == null || !constraint.Suitable(node)) continue;
                node = NodeAt(cell.Key, cell.Value);
                float d = (node.ClosestPointOnNode(position) - position).magnitude;
                if (d < bestDist)
                {
                    bestDist = d;
                    best = node;
                }
            }
        }
        if (best == null || (constraint.constrainDistance && bestDist > maxNearestNodeDistance))
            return new NNInfo(null, position);
        return new NNInfo(best, best.ClosestPointOnNode(position));
    }

    /// <summary>The node of a cell if one was made (it may be marked), else a plain one to test.</summary>
    GraphNode ExistingOrPlain(int x, int z)
    {
        GraphNode node;
        if (m_nodes.TryGetValue(Key(x, z), out node)) return node;
        return new GraphNode(x, z, CellSize);
    }

    int FarthestMarkedRing(int cx, int cz)
    {
        int far = 0;
        foreach (var node in m_nodes.Values)
            if (!node.Walkable) far = Mathf.Max(far, Mathf.Max(Mathf.Abs(node.X - cx), Mathf.Abs(node.Z - cz)));
        return far;
    }

    static IEnumerable<KeyValuePair<int, int>> Ring(int cx, int cz, int r)
    {
        if (r == 0)
        {
            yield return new KeyValuePair<int, int>(cx, cz);
            yield break;
        }
        for (int x = cx - r; x <= cx + r; x++)
        {
            yield return new KeyValuePair<int, int>(x, cz - r);
            yield return new KeyValuePair<int, int>(x, cz + r);
        }
        for (int z = cz - r + 1; z <= cz + r - 1; z++)
        {
            yield return new KeyValuePair<int, int>(cx - r, z);
            yield return new KeyValuePair<int, int>(cx + r, z);
        }
    }
}
