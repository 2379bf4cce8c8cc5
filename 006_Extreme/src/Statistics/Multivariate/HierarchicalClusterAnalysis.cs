using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Extreme.DataAnalysis;
using Extreme.DataAnalysis.Models;
using Extreme.Mathematics;

namespace Extreme.Statistics.Multivariate
{
    /// <summary>
    /// Represents a hierarchical (agglomerative) cluster analysis: starting from one cluster per observation, the two
    /// closest clusters are merged until one is left; the merges form a dendrogram that can be cut into any number
    /// of clusters.
    /// </summary>
    public class HierarchicalClusterAnalysis : ClusteringModel
    {
        /// <summary>The distance at which merge k (the dendrogram node coded -1 - k) joined its two clusters.</summary>
        internal double[] clusterDistances;
        DendrogramNode root;
        int observationCount;

        public HierarchicalClusterAnalysis(Matrix<double> data) : base(data) { }

        public HierarchicalClusterAnalysis(IDataFrame dataFrame, params string[] variableNames) : base(dataFrame, variableNames) { }

        /// <summary>Gets or sets how the distance between two clusters follows from the distances of their members.</summary>
        public LinkageMethod LinkageMethod { get; set; } = LinkageMethod.Single;

        /// <summary>Gets or sets the distance between two observations (squared Euclidean by default).</summary>
        public Func<Vector<double>, Vector<double>, double> DistanceMeasure { get; set; } = DistanceMeasures.SquaredEuclideanDistance;

        /// <summary>Gets or sets whether each variable is centered and divided by its standard deviation first.</summary>
        public bool Standardize { get; set; } = true;

        /// <summary>Gets the root of the dendrogram: the last merge.</summary>
        public DendrogramNode DendrogramRoot { get { SG(); return root; } }

        protected override void FitCore(ModelInput input, ParallelOptions parallelOptions)
        {
            var data = input.Features.AsMatrix<double>().Clone();
            int n = data.RowCount;
            if (n < 2) throw new InsufficientDataException(2, n);
            if (Standardize)
                foreach (var column in data.Columns)
                {
                    double mean = column.Mean(), sd = Stats.StandardDeviation(column);
                    column.SubtractInPlace(mean);
                    if (sd > 0) column.DivideInPlace(sd);
                }

            var linkage = Linkage.Create(LinkageMethod, new SimilarityMatrix(data, DistanceMeasure, parallelOptions));
            var nodes = new DendrogramNode[n];
            for (int i = 0; i < n; i++) nodes[i] = new DendrogramNode(this, i);
            clusterDistances = new double[n - 1];
            int last = 0;
            for (int k = 0; k < n - 1; k++)
            {
                linkage.FindPair(out int mergeNode, out int otherNode);
                clusterDistances[k] = linkage.MergeValue(mergeNode, otherNode);
                nodes[mergeNode] = new DendrogramNode(this, -1 - k, nodes[mergeNode], nodes[otherNode]);
                linkage.Merge(mergeNode, otherNode);
                last = mergeNode;
            }
            root = nodes[last];
            observationCount = n;
            root.SetLevel(0);
            int position = 0;
            root.CalculatePosition(new int[n], ref position);
        }

        /// <summary>
        /// Cuts the dendrogram into <paramref name="numberOfClusters"/> clusters by undoing the last merges; the
        /// clusters are in the order of the dendrogram.
        /// </summary>
        public HierarchicalClusterCollection GetClusterPartition(int numberOfClusters)
        {
            SG();
            if (numberOfClusters < 1 || numberOfClusters > observationCount)
                throw new ArgumentOutOfRangeException(nameof(numberOfClusters));
            var roots = new List<DendrogramNode> { root };
            while (roots.Count < numberOfClusters)
            {
                // The latest merge has the most negative code.
                var split = roots.Where(node => !node.IsLeaf).OrderBy(node => node.observationIndex).First();
                roots.Remove(split);
                roots.Add(split.LeftChild);
                roots.Add(split.RightChild);
            }
            var clusters = roots.OrderBy(node => node.Position).Select((node, i) => new HierarchicalCluster(i, node)).ToArray();
            return new HierarchicalClusterCollection(observationCount, clusters);
        }
    }

    public partial class DendrogramNode
    {
        /// <summary>The number of observations under this node.</summary>
        internal int MemberCount() { return CountLeaves(); }

        /// <summary>Sets the level of every observation under this node to <paramref name="level"/>.</summary>
        internal void Populate(int[] levels, int level)
        {
            if (IsLeaf) levels[observationIndex] = level;
            else
            {
                LeftChild.Populate(levels, level);
                RightChild.Populate(levels, level);
            }
        }
    }

    abstract partial class Linkage
    {
        /// <summary>The distance between two clusters that decides which pair merges next.</summary>
        internal double MergeValue(int cluster1, int cluster2) { return Similarity(cluster1, cluster2); }
    }
}
