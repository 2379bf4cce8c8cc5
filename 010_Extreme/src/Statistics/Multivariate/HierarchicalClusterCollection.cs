/*
 * Holds the clusters cut from a dendrogram and builds a categorical vector that gives, for each
 * observation, the cluster it belongs to. The constructor fills that vector and then gives each
 * cluster its member indexes, so both are ready before the collection is returned.
 */
using System;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.DataAnalysis;
using Extreme.Collections;

namespace Extreme.Statistics.Multivariate
{
    public class HierarchicalClusterCollection : DenseVector<HierarchicalCluster>
    {
        CategoricalVector<HierarchicalCluster> memberships;

        internal HierarchicalClusterCollection(int dataSetSize, HierarchicalCluster[] clusters) :
            base(clusters.Length, clusters, ArrayAttributes.Default)
        {
            CreateMemberships(dataSetSize, clusters);
        }

        private void CreateMemberships(int dataSetSize, HierarchicalCluster[] clusters)
        {
            var index = DataAnalysis.Index.Create(clusters);
            var levels = new int[dataSetSize];
            // Every observation starts at -1, meaning no cluster, until a root claims it.
            for (int i = 0; i < levels.Length; i++)
                levels[i] = -1;
            memberships = Vector.CreateCategorical(index, levels, ArrayMutability.Immutable);
            for (int i = 0; i < clusters.Length; i++)
                clusters[i].Root.Populate(levels, i);
            // This runs only after every root has been populated, so each lookup sees the final
            // assignments.
            for (int i = 0; i < clusters.Length; i++)
                clusters[i].leafIndexes = memberships.FindLevel(i);
        }

        public Mathematics.CategoricalVector<HierarchicalCluster> GetMemberships()
        {
            return memberships;
        }
    }
}
