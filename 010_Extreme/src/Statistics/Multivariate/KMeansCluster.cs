/*
 * Presents one cluster of a k-means result as a view over the shared model result. Its center,
 * size and sum of squares are read from that result's per-cluster arrays at this cluster's index.
 * Only the member indexes are computed here, once, in the constructor, by scanning the row
 * assignments.
 */
using System;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics;
using Extreme.Mathematics.Random;

namespace Extreme.Statistics.Multivariate
{
    public class KMeansCluster
    {
        private KMeansClusterAnalysis.ModelResult info;
        private int index;
        Vector<int> memberIndexes;

        internal KMeansCluster(KMeansClusterAnalysis.ModelResult info, int index)
        {
            this.info = info;
            this.index = index;
            // The array is sized from the stored count, so that count must equal the number of
            // rows assigned to this cluster.
            var observationIndexes = new int[info.counts[index]];
            var assignments = info.predictionsByRow;
            int j = 0;
            // Rows are scanned in order, so member indexes come out ascending. For example,
            // assignments {1, 0, 1} with index 1 give {0, 2}.
            for (int i = 0; i < assignments.Length; i++)
            {
                if (info.predictionsByRow[i] == index)
                    observationIndexes[j++] = i;
            }
            memberIndexes = Vector.Create(observationIndexes, true, ArrayMutability.Immutable);
        }

        public Vector<double> Center
        {
            get { return info.Centers[index]; }
        }

        public int Size
        {
            get { return info.counts[index]; }
        }

        public double SumOfSquares
        {
            get { return info.clusterSumOfSquares[index]; }
        }

        public Vector<int> MemberIndexes
        {
            get
            {
                return memberIndexes;
            }
        }

        public int Index
        {
            get { return index; }
        }

        public override string ToString()
        {
            // The label is one-based while Index is zero-based, so cluster 0 prints as "Cluster
            // 1".
            return "Cluster " + (index + 1);
        }
    }
}
