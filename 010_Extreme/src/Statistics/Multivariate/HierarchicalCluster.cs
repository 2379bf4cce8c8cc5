/*
 * Represents one cluster cut from a dendrogram: its position among the clusters, the subtree root
 * it came from, and how many observations lie under that root. The member index vector is not set
 * by the constructor; HierarchicalClusterCollection assigns it afterwards.
 */
using System;
using Extreme.Collections;
using System.Diagnostics;

namespace Extreme.Statistics.Multivariate
{
    [DebuggerDisplay("#{Index}, size={Size}")]
    public class HierarchicalCluster
    {
        private int index;
        private DendrogramNode root;
        private int size;
        /// <summary>
        /// Null until the owning collection sets it while building memberships.
        /// </summary>
        internal Mathematics.Vector<int> leafIndexes;

        internal HierarchicalCluster(int index, DendrogramNode root)
        {
            this.index = index;
            this.root = root;
            // The size is counted once here and is not recomputed later.
            this.size = root.MemberCount();
        }

        public int Size
        {
            get { return size; }
        }

        public DendrogramNode Root
        {
            get { return root; }
        }

        public Mathematics.Vector<int> MemberIndexes
        {
            get { return leafIndexes; }
        }

        public int Index
        {
            get { return index; }
        }

        public override string ToString()
        {
            return string.Format("Cluster {0}", index);
        }
    }
}
