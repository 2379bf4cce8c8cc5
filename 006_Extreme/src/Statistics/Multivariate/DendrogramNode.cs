using System.Collections.Generic;

namespace Extreme.Statistics.Multivariate
{
	/// <summary>
	/// Represents a node in a dendrogram.
	/// </summary>
	/// <seealso cref="Dendrogram"/>
	public class DendrogramNode
	{
		#region Private variables
        /// <summary>
        /// A nonnegative id marks a leaf and is the observation index. A negative id marks an
        /// internal node whose merge distance is stored at ha.distances[-1 - id], so id -1 maps to
        /// slot 0.
        /// </summary>
        internal int id;
        private int level;
        private double position;

        /// <summary>
        /// Kept so DistanceMeasure can look up the merge distance for internal nodes.
        /// </summary>
        private HierarchicalClusterAnalysis ha;
        
        private DendrogramNode leftChild;
        private DendrogramNode rightChild;
        #endregion
        
        #region Constructors and destructors
		/// <summary>
		/// Leaf constructor; both children stay null, so every recursion below tests id before
		/// touching a child.
		/// </summary>
		internal DendrogramNode(HierarchicalClusterAnalysis ha, int id)
		{
			this.ha = ha;
			this.id = id;
		}
        
		internal DendrogramNode(HierarchicalClusterAnalysis ha, int id, 
		                        DendrogramNode leftChild, DendrogramNode rightChild)
		{
			this.ha = ha;
			this.id = id;
			this.leftChild = leftChild;
			this.rightChild = rightChild;
		}
        #endregion
        
        #region Methods
		/// <summary>
		/// Recursive, so the stack depth equals the tree height; an internal node must always have
		/// two non-null children.
		/// </summary>
		internal int LeafCount()
		{
			if (id >= 0)
            {
                return 1;
            }
			
			return leftChild.LeafCount() + rightChild.LeafCount();
		}

		/// <summary>
		/// Writes the same position value for every leaf under this node, which labels each
		/// observation with the cluster this subtree stands for.
		/// </summary>
		internal void AssignPositions(int[] positions, int position)
		{
			if (id >= 0)
            {
                positions[id] = position;
            }
			else
			{
				this.leftChild.AssignPositions(positions, position);
				this.rightChild.AssignPositions(positions, position);
			}
		}
        
		/// <summary>
		/// Lays leaves out left to right with consecutive integer positions; positions maps each
		/// slot back to an observation id. Each internal node sits at the midpoint of its children,
		/// e.g. leaves at 0 and 1 give 0.5, and merging that node with a leaf at 2 gives 1.25. The
		/// left call must run before the right call so the shared counter advances in order.
		/// </summary>
		internal double AssignNodePositions(int[] positions, ref int position)
		{
			if (id >= 0)
			{
				this.position = (double) position;
				positions[position++] = id;
			}
			else
			{
				this.position = 0.5 * (LeftChild.AssignNodePositions(positions, ref position) + RightChild.AssignNodePositions(positions, ref position));
			}
			return this.position;
		}
        
		/// <summary>
		/// The root receives the starting level, and each child is one deeper than its parent.
		/// </summary>
		internal void AssignLevel(int level)
		{
			this.level = level;
			if (id <0)
			{
				LeftChild.AssignLevel(level + 1);
				RightChild.AssignLevel(level + 1);
			}
		}

        /// <summary>
        /// Lazily creates one shared comparer; the null check is not synchronized, so concurrent
        /// first calls may build separate but equivalent instances.
        /// </summary>
        internal static System.Collections.Generic.IComparer<DendrogramNode> Comparer
        {
            get {
                if (comparer == null)
                    comparer = new DendrogramNodeComparer();

                return comparer; }
        }

        #endregion Methods
        class DendrogramNodeComparer : IComparer<DendrogramNode>
        {
            public int Compare(DendrogramNode x, DendrogramNode y)
            {
                // Orders nodes by decreasing merge distance, so the largest merges come first;
                // ties are broken by ascending id to keep the order deterministic.
                if (x.DistanceMeasure > y.DistanceMeasure)
                    return -1;
                else if (x.DistanceMeasure < y.DistanceMeasure)
                    return 1;
                else if (x.id < y.id)
                    return -1;
                else if (x.id > y.id)
                    return 1;
                else
                    return 0;
            }
        }

		#region Properties
        /// <summary>
        /// Determines whether this node has children or not.
        /// </summary>
		public bool IsLeaf
		{
			get { return (id >= 0); }
		}

		/// <summary>
		/// Gets the position along the X axis.
		/// </summary>
		public double Position
		{
			get { return position; }
		}
		
		/// <summary>
		/// Gets the child node on the left hand side.
		/// </summary>
		public DendrogramNode LeftChild
		{
			get { return leftChild; }
		}
		
		/// <summary>
		/// Gets the child node on the right hand side.
		/// </summary>
		public DendrogramNode RightChild
		{
			get { return rightChild; }
		}
        
		/// <summary>
		/// Gets the measure of distance.
        /// </summary>
        /// <value>
        /// The value of the distance measure between the two child nodes. If this
        /// node is a leaf, the distance measure is zero.
        /// </value>
		public double DistanceMeasure
		{
			// Leaves report 0 because they have no merge.
			get { return id < 0 ? ha.distances[-1 - id] : 0.0; }
		}
        
		/// <summary>
		/// Gets the level of the node in the dendrogram.
		/// </summary>
		public int Level
		{
			get { return level; }
		}

		/// <summary>
		/// Gets the index of the observation.
        /// </summary>
        /// <value>
        /// For leaf nodes, the index of the corresponding observation. For
        /// nodes with descendants, the property has the value <c>-1</c>.
        /// </value>
		public int ObservationIndex
		{
			get { return id >= 0 ? id : -1; }
		}
        
		#endregion

        private static IComparer<DendrogramNode> comparer;
	}
}
