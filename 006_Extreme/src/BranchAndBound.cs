using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Extreme
{
    /// <summary>How the branch-and-bound search picks the next node (all three keep one incumbent).</summary>
    internal enum NR
    {
        O,
        V,
        Z
    }

    /// <summary>Partitioners for the parallel loops.</summary>
    internal static class PB
    {
        /// <summary>A partitioner that hands out one item at a time, so items added while the loop runs are seen.</summary>
        internal static Partitioner<T> O<T>(IEnumerable<T> source)
        {
            return Partitioner.Create(source, EnumerablePartitionerOptions.NoBuffering);
        }
    }

    internal sealed partial class SortedNodeQueue<TNode>
    {
        /// <summary>
        /// The nodes come out depth first until <paramref name="sortThreshold"/> of them are waiting;
        /// from then on, the node with the lowest bound first.
        /// </summary>
        public SortedNodeQueue(int sortThreshold)
        {
            items = new LI<TNode>();
            this.sortThreshold = sortThreshold;
            comparison = (x, y) => x.Bound.CompareTo(y.Bound);
        }
    }
}
