// Stand-in for the A* Pathfinding package: NNConstraint, which nodes a nearest-node query may
// return (by walkability, tag and distance; the plane here is one graph and one area).
namespace Pathfinding
{
    public class NNConstraint
    {
        /// <summary>The graphs searched, one bit each (the plane is graph 0).</summary>
        public int graphMask = -1;
        public bool constrainArea;
        public int area = -1;
        public bool constrainWalkability = true;
        public bool walkable = true;
        public bool constrainTags = true;
        /// <summary>The tags allowed, one bit per tag.</summary>
        public int tags = -1;
        /// <summary>Whether the node must lie within AstarPath.maxNearestNodeDistance.</summary>
        public bool constrainDistance = true;

        /// <summary>Walkable nodes within the maximum distance.</summary>
        public static NNConstraint Default { get { return new NNConstraint(); } }

        /// <summary>Any node, however far.</summary>
        public static NNConstraint None
        {
            get
            {
                return new NNConstraint
                {
                    constrainWalkability = false,
                    constrainArea = false,
                    constrainTags = false,
                    constrainDistance = false,
                    graphMask = -1,
                };
            }
        }

        public virtual bool Suitable(GraphNode node)
        {
            if (constrainWalkability && node.Walkable != walkable) return false;
            if (constrainArea && area >= 0 && node.Area != area) return false;
            if (constrainTags && ((tags >> (int)node.Tag) & 1) == 0) return false;
            return true;
        }
    }
}
