using System.Collections.Generic;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics;

namespace Extreme.Statistics.Multivariate
{
    #region Dendrogram classes
    /// <summary>
    /// Represents a node in a dendrogram tree diagram.
    /// </summary>
    public partial class DendrogramNode
    {
        /// <summary>
        /// Zero or more marks a leaf and is its row in the data; a negative value k marks a merge
        /// node whose distance is stored at -1 - k.
        /// </summary>
        internal int observationIndex;
        private int level;
        private HierarchicalClusterAnalysis cluster;
        private double position;

        private DendrogramNode leftChild;
        private DendrogramNode rightChild;

        private static IComparer<DendrogramNode> comparer;

        internal DendrogramNode(HierarchicalClusterAnalysis cluster, int observationIndex)
        {
            this.cluster = cluster;
            this.observationIndex = observationIndex;
        }

        internal DendrogramNode(HierarchicalClusterAnalysis cluster, int observationIndex,
            DendrogramNode leftChild, DendrogramNode rightChild)
        {
            this.cluster = cluster;
            this.observationIndex = observationIndex;
            this.leftChild = leftChild;
            this.rightChild = rightChild;
        }

        internal int CountLeaves()
        {
            // Leaves end the recursion; every non-leaf must have both children set, or the calls
            // below dereference null.
            if (observationIndex >= 0)
            {
                return 1;
            }

            return this.leftChild.CountLeaves() + this.rightChild.CountLeaves();
        }

        internal void CollectObservationIndex(int[] observationIndexes, int index)
        {
            if (observationIndex >= 0)
            {
                observationIndexes[index] = observationIndex;
                return;
            }

            leftChild.CollectObservationIndex(observationIndexes, index);
            rightChild.CollectObservationIndex(observationIndexes, index + leftChild.CountLeaves());
        }

        /// <summary>
        /// Determines the position of a node such that a dendrogram can be 
        /// drawn without overlapping lines.
        /// </summary>
        internal double CalculatePosition(int[] observationIndexes, ref int index)
        {
            // Leaves take consecutive slots in left-to-right order, and the slot number becomes
            // their position.
            if (observationIndex >= 0)
            {
                position = index;
                observationIndexes[index++] = observationIndex;
            }
            else
            {
                // C# evaluates the left operand first, so the left subtree's leaves get lower
                // slots. A merge node sits midway between its children: leaves at 0 and 1 give
                // 0.5, and merging that with a leaf at 2 gives 1.25.
                position = 0.5 * (this.LeftChild.CalculatePosition(observationIndexes, ref index) +
                    this.RightChild.CalculatePosition(observationIndexes, ref index));
            }

            return position;
        }

        internal void SetLevel(int level)
        {
            // The root is given a starting level; each child is one deeper than its parent.
            this.level = level;

            if (observationIndex < 0)
            {
                this.LeftChild.SetLevel(level + 1);
                this.RightChild.SetLevel(level + 1);
            }
        }

        /// <summary>
        /// Gets a comparer that orders nodes by decreasing distance measure,
        /// then by increasing observation index.
        /// </summary>
        internal static IComparer<DendrogramNode> Comparer
        {
            get
            {
                if (comparer == null)
                {
                    comparer = new DistanceComparer();
                }
                return comparer;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this node is a leaf (i.e., 
        /// it has no children).
        /// </summary>
        /// <value><c>true</c> if is leaf; otherwise, <c>false</c>.</value>
        public bool IsLeaf
        {
            get
            {
                return observationIndex >= 0;
            }
        }

        /// <summary>
        /// Gets the position of the tree diagram that results when
        /// lines cannot overlap.
        /// </summary>
        /// <value>The position.</value>
        public double Position
        {
            get { return position; }
        }

        /// <summary>
        /// Gets the left child node.
        /// </summary>
        /// <value>The left child.</value>
        public DendrogramNode LeftChild
        {
            get { return leftChild; }
        }

        /// <summary>
        /// Gets the right child node.
        /// </summary>
        /// <value>The right child.</value>
        public DendrogramNode RightChild
        {
            get { return rightChild; }
        }

        /// <summary>
        /// Gets the inter-cluster distance measure for this node.
        /// </summary>
        /// <value>The distance measure.</value>
        public double DistanceMeasure
        {
            get
            {
                if (observationIndex < 0)
                {
                    // A merge node coded -1 reads slot 0 and one coded -3 reads slot 2.
                    return cluster.clusterDistances[-1 - observationIndex];
                }
                else
                {
                    // Leaves report zero, so under the comparer they sort after every merge with a
                    // positive distance.
                    return 0;
                }
            }
        }

        /// <summary>
        /// Gets the level.
        /// </summary>
        /// <value>The level.</value>
        public int Level
        {
            get { return level; }
        }

        /// <summary>
        /// Gets the index of the corresponding observation in the original
        /// data Matrix.
        /// </summary>
        /// <remarks>
        /// If this node is not a leaf, the value is -1.
        /// </remarks>
        /// <value>The index of the corresponding observation.</value>
        public int ObservationIndex
        {
            get
            {
                if (observationIndex < 0)
                {
                    // All merge nodes report -1 here even though the stored codes differ, so the
                    // private field, not this property, is what tells merges apart.
                    return -1;
                }
                else
                {
                    return observationIndex;
                }
            }
        }

        private class DistanceComparer : IComparer<DendrogramNode>
        {
            public int Compare(DendrogramNode x, DendrogramNode y)
            {
                // Larger distances come first, so the last merges appear ahead of earlier ones.
                if (x.DistanceMeasure > y.DistanceMeasure)
                {
                    return -1;
                }
                if (x.DistanceMeasure < y.DistanceMeasure)
                {
                    return 1;
                }
                // Equal distances fall back to the raw code, which places merge nodes, being
                // negative, before leaves, and orders leaves by row.
                if (x.observationIndex < y.observationIndex)
                {
                    return -1;
                }
                if (x.observationIndex > y.observationIndex)
                {
                    return 1;
                }
                return 0;
            }
        }
        #endregion Dendrogram classes
    }
}
