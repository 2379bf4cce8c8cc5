/*
 * Abstract node holding a depth and bound; subclasses supply solving, feasibility, integrality,
 * objective and branching into child nodes.
 */
using System;
using System.Collections.Generic;

namespace Extreme
{
    internal abstract class BranchNode : IComparable<BranchNode>
    {
        int depth;
        double bound;

        public abstract double Objective { get; }
        public abstract double Solve();
        public abstract bool IsIntegral { get; }
        public abstract bool IsFeasible { get; }

        public abstract IEnumerable<BranchNode> Branch();

        public BranchNode(int depth, double bound)
        {
            this.depth = depth;
            this.bound = bound;
        }

        public int Depth { get { return depth; } }
        public double Bound { get { return bound; } }

        /// <summary>
        /// Deeper nodes come first, so depth 5 sorts before depth 3; nodes at equal depth sort by
        /// ascending bound.
        /// </summary>
        public virtual int CompareTo(BranchNode other)
        {
            if (depth > other.depth)
            return -1;
            if (depth < other.depth)
            return 1;
            return bound.CompareTo(other.bound);
        }
    }
}
