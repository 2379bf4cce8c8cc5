using System;
using Extreme.Statistics.Multivariate;

namespace Extreme
{
    /// <summary>
    /// Base class for the linkage methods used in hierarchical cluster analysis.
    /// </summary>
    internal abstract class AAB
    {
        #region Fields

        /// <summary>
        /// links[i] holds the index of the last cluster merged into cluster i. It starts as i
        /// itself.
        /// </summary>
        private int[] links;
        private int[] clusterSizes;
        private bool[] discarded;
        private SimilarityMatrix similarityMatrix;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance for the specified similarity matrix.
        /// </summary>
        /// <param name="similarityMatrix">
        /// A lower triangular matrix containing the similarities or dissimilarities
        /// between each pair of observations in a dataset.
        /// </param>
        protected AAB(SimilarityMatrix similarityMatrix)
        {
            // Every array has one slot per observation. A cluster is identified by the index of
            // the observation that survives its merges.
            this.similarityMatrix = similarityMatrix;

            this.links = new int[this.similarityMatrix.Size];
            this.clusterSizes = new int[this.similarityMatrix.Size];
            this.discarded = new bool[this.similarityMatrix.Size];

            // Each observation starts as its own cluster of size 1, linked to itself and not
            // discarded.
            for (int i = 0; i < this.links.Length; i++)
            {
                this.links[i] = i;
                this.clusterSizes[i] = 1;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Maps each LinkageMethod value to its implementation. A value outside the switch throws
        /// instead of falling back to a default.
        /// </summary>
        internal static AAB AB(LinkageMethod method, SimilarityMatrix similarityMatrix)
        {
            switch (method)
            {
                case LinkageMethod.Average:
                    return new AverageLinkage(similarityMatrix);

                case LinkageMethod.Centroid:
                    return new CentroidLinkage(similarityMatrix);

                case LinkageMethod.Complete:
                    return new CompleteLinkage(similarityMatrix);

                case LinkageMethod.McQuitty:
                    return new McQuittyLinkage(similarityMatrix);

                case LinkageMethod.Median:
                    return new MedianLinkage(similarityMatrix);

                case LinkageMethod.Single:
                    return new SingleLinkage(similarityMatrix);

                case LinkageMethod.Ward:
                    return new WardLinkage(similarityMatrix);

                default:
                    throw new ArgumentOutOfRangeException("method");
            }
        }

        /// <summary>
        /// Merges the items with indices i and j.
        /// </summary>
        /// <param name="i">Index i.</param>
        /// <param name="j">Index j.</param>
        /// <remarks>
        /// The element with index j is discarded after merging it with
        /// the element with index i.
        /// </remarks>
        public void AB(int i, int j)
        {
            // The order of steps matters. j is marked discarded first so the update loop skips it.
            // Update runs before the loop so it sees the matrix before row i is rewritten. Sizes
            // are added only after the loop, so Distance(k, i, j) sees the sizes of i and j before
            // the merge, which the centroid and Ward formulas rely on.
            this.discarded[j] = true;
            this.links[i] = j;

            // Runs while SimilarityMatrix[i, j] still holds the distance between the two clusters
            // being merged.
            Update(i, j);

            for (int k = 0; k < this.similarityMatrix.Size; k++)
            {
                // j is not tested separately because it was already marked discarded.
                if ((!IsDiscarded(k)) && (k != i))
                {
                    this.similarityMatrix[k, i] = Distance(k, i, j);
                }
            }

            // The surviving cluster i takes over the combined size. Slot j keeps its old size but
            // is never read again through BB.
            this.clusterSizes[i] = (this.clusterSizes[i] + this.clusterSizes[j]);
        }

        /// <summary>
        /// Determines the pair of items that have the minimum distance.
        /// </summary>
        /// <param name="i">On output, the index of the first item.</param>
        /// <param name="j">On output, the index of the second item.</param>
        /// <remarks>
        /// When there are more than one pair with minimum distance, the one
        /// with two items that have the lowest indices is chosen.
        /// </remarks>
        public void BB(out int i, out int j)
        {
            // If fewer than two clusters remain, no pair is found and both outputs stay -1.
            i = j = -1;

            // Starts at infinity, so a pair whose distance is infinite or NaN is never chosen.
            double d = double.PositiveInfinity;

            for (int k = 0; k < this.similarityMatrix.Size; k++)
            {
                if (this.discarded[k])
                    continue;

                // l starts at k + 1, so each unordered pair is visited once and i < j always
                // holds. The merge therefore keeps the lower index.
                for (int l = (k + 1); l < this.similarityMatrix.Size; l++)
                {
                    if (this.discarded[l])
                        continue;

                    double tmp = Distance(k, l);
                    // A strict comparison keeps the first minimum found. Ties go to the lowest k,
                    // then the lowest l.
                    if (tmp < d)
                    {
                        i = k;
                        j = l;
                        d = tmp;
                    }
                }
            }
        }

        protected bool IsDiscarded(int index)
        {
            return this.discarded[index];
        }

        /// <summary>
        /// Gets the size of a cluster.
        /// </summary>
        /// <param name="index">The index of the cluster.</param>
        /// <returns>The size of the cluster.</returns>
        protected int SizeOf(int index)
        {
            return this.clusterSizes[index];
        }

        protected SimilarityMatrix SimilarityMatrix
        {
            get { return this.similarityMatrix; }
        }

        protected virtual void Update(int i, int j)
        {
        }

        /// <summary>
        /// Gets the distance between cluster i and the merger of clusters j and k.
        /// </summary>
        /// <param name="i">Index i.</param>
        /// <param name="j">Index j.</param>
        /// <param name="k">Index k.</param>
        protected virtual double Distance(int i, int j, int k)
        {
            // The default rule adds the two distances. For example, 3 and 5 give 8. The entries
            // then hold total cross distances rather than averages.
            return (this.similarityMatrix[j, i] + this.similarityMatrix[k, i]);
        }

        /// <summary>
        /// Gets the distance between cluster with indices i and j.
        /// </summary>
        protected virtual double Distance(int i, int j)
        {
            return this.similarityMatrix[i, j];
        }

        #endregion

        #region Nested classes

        private sealed class BetweenAverageLinkage : AAB
        {
            #region Constructors

            public BetweenAverageLinkage(SimilarityMatrix similarityMatrix)
                : base(similarityMatrix)
            {
            }

            #endregion

            #region Methods

            protected override double Distance(int i, int j)
            {
                // Converts a total cross distance into a mean over all point pairs. A sum of 12
                // between clusters of sizes 2 and 3 gives 12 / 6 = 2.
                return (SimilarityMatrix[i, j] / (SizeOf(i) * SizeOf(j)));
            }

            #endregion
        }

        /// <summary>
        /// The average linkage (or Unweighted Pair-Group Method using arithmetic
        /// Averages, UPGMA) method.
        /// </summary>
        private sealed class AverageLinkage : AAB
        {
            #region Fields
            /// <summary>
            /// The sum of pairwise distances inside each cluster. It is zero for a singleton.
            /// </summary>
            private double[] withinSums;

            #endregion

            #region Constructors

            /// <summary>
            /// Initializes a new instance of the specified similarity matrix.
            /// </summary>
            /// <param name="similarityMatrix">
            /// A lower triangular matrix containing the similarities or dissimilarities
            /// between each pair of observations in a dataset.
            /// </param>
            public AverageLinkage(SimilarityMatrix similarityMatrix)
                : base(similarityMatrix)
            {
                this.withinSums = new double[similarityMatrix.Size];
            }

            #endregion

            #region Methods

            protected override void Update(int i, int j)
            {
                base.Update(i, j);
                // The merged within sum is both within sums plus the cross total. The cross total
                // is read here, before AB overwrites row i.
                this.withinSums[i] = this.withinSums[i] + this.withinSums[j] + SimilarityMatrix[i, j];
            }

            protected override double Distance(int i, int j)
            {
                int ni = SizeOf(i);
                int nj = SizeOf(j);
                // The mean distance over all pairs in the combined cluster. Two singletons at
                // distance 4 give 2 * 4 / (2 * 1) = 4. Sizes 2 and 1 give a denominator of 3 * 2,
                // which is 3 pairs once the 2 cancels.
                return (2 * (this.withinSums[i] + this.withinSums[j] + SimilarityMatrix[i, j]) / ((ni + nj) * (ni + nj - 1)));
            }

            #endregion
        }

        /// <summary>
        /// The single linkage method.
        /// </summary>
        /// <remarks>
        /// In this method, the distance between two clusters is defined as the shortest
        /// distance between two points in each cluster.
        /// </remarks>
        private sealed class SingleLinkage : AAB
        {
            #region Constructors

            /// <summary>
            /// Initializes a new instance of the specified similarity matrix.
            /// </summary>
            /// <param name="similarityMatrix">
            /// A lower triangular matrix containing the similarities or dissimilarities
            /// between each pair of observations in a dataset.
            /// </param>
            public SingleLinkage(SimilarityMatrix similarityMatrix)
                : base(similarityMatrix)
            {
            }

            #endregion

            #region Methods

            protected override double Distance(int i, int j, int k)
            {
                // The new distance is the smaller of the two.
                return (Math.Min(SimilarityMatrix[j, i], SimilarityMatrix[k, i]));
            }

            #endregion
        }

        /// <summary>
        /// The complete linkage method.
        /// </summary>
        /// <remarks>
        /// In this method, the distance between two clusters is defined as the largest
        /// distance between two points in each cluster.
        /// </remarks>
        private sealed class CompleteLinkage : AAB
        {
            #region Constructors

            /// <summary>
            /// Initializes a new instance of the specified similarity matrix.
            /// </summary>
            /// <param name="similarityMatrix">
            /// A lower triangular matrix containing the similarities or dissimilarities
            /// between each pair of observations in a dataset.
            /// </param>
            public CompleteLinkage(SimilarityMatrix similarityMatrix)
                : base(similarityMatrix)
            {
            }

            #endregion

            #region Methods

            protected override double Distance(int i, int j, int k)
            {
                // The new distance is the larger of the two.
                return (Math.Max(SimilarityMatrix[j, i], SimilarityMatrix[k, i]));
            }

            #endregion
        }

        /// <summary>
        /// The centroid method.
        /// </summary>
        private sealed class CentroidLinkage : AAB
        {
            #region Constructors

            /// <summary>
            /// Initializes a new instance of the specified similarity matrix.
            /// </summary>
            /// <param name="similarityMatrix">
            /// A lower triangular matrix containing the similarities or dissimilarities
            /// between each pair of observations in a dataset.
            /// </param>
            public CentroidLinkage(SimilarityMatrix similarityMatrix)
                : base(similarityMatrix)
            {
            }

            #endregion

            #region Methods

            protected override double Distance(int i, int j, int k)
            {
                // r weights cluster k by its share of the merged size. With nj = 1 and nk = 3, r =
                // 0.75. The cast avoids integer division.
                double r = (SizeOf(k) / (double)(SizeOf(j) + SizeOf(k)));
                SimilarityMatrix a = SimilarityMatrix;
                return (r * a[k, i] + (1 - r) * a[j, i] - (r * (1 - r)) * a[j, k]);
            }

            #endregion
        }

        /// <summary>
        /// The median method.
        /// </summary>
        private sealed class MedianLinkage : AAB
        {
            #region Constructors

            /// <summary>
            /// Initializes a new instance of the specified similarity matrix.
            /// </summary>
            /// <param name="similarityMatrix">
            /// A lower triangular matrix containing the similarities or dissimilarities
            /// between each pair of observations in a dataset.
            /// </param>
            public MedianLinkage(SimilarityMatrix similarityMatrix)
                : base(similarityMatrix)
            {
            }

            #endregion

            #region Methods

            protected override double Distance(int i, int j, int k)
            {
                SimilarityMatrix a = SimilarityMatrix;
                // Uses fixed weights 1/2 and 1/4, independent of cluster sizes.
                return (0.5 * (a[k, i] + a[j, i]) - 0.25 * a[j, k]);
            }

            #endregion
        }

        /// <summary>
        /// The McQuitty method (also known as the Weighted Pair-Group Method using Averages,
        /// WPGMA).
        /// </summary>
        private sealed class McQuittyLinkage : AAB
        {
            #region Constructors

            /// <summary>
            /// Initializes a new instance of the specified similarity matrix.
            /// </summary>
            /// <param name="similarityMatrix">
            /// A lower triangular matrix containing the similarities or dissimilarities
            /// between each pair of observations in a dataset.
            /// </param>
            public McQuittyLinkage(SimilarityMatrix similarityMatrix)
                : base(similarityMatrix)
            {
            }

            #endregion

            #region Methods

            protected override double Distance(int i, int j, int k)
            {
                SimilarityMatrix a = SimilarityMatrix;
                // A plain average that ignores cluster sizes.
                return (0.5 * (a[k, i] + a[j, i]));
            }

            #endregion
        }

        /// <summary>
        /// Ward's method.
        /// </summary>
        /// <remarks>
        /// This method is based on the squared Euclidean distance, and cluster distance
        /// is computed based on an incremental sum-of-squares analysis at each step.
        /// </remarks>
        private sealed class WardLinkage : AAB
        {
            #region Constructors

            /// <summary>
            /// Initializes a new instance of the specified similarity matrix.
            /// </summary>
            /// <param name="similarityMatrix">
            /// A lower triangular matrix containing the similarities or dissimilarities
            /// between each pair of observations in a dataset.
            /// </param>
            public WardLinkage(SimilarityMatrix similarityMatrix)
                : base(similarityMatrix)
            {
            }

            #endregion

            #region Methods

            protected override double Distance(int i, int j, int k)
            {
                var nk = SizeOf(k);
                var nj = SizeOf(j);
                SimilarityMatrix a = SimilarityMatrix;
                var ni = SizeOf(i);
                // The Ward update, weighted by the pre-merge sizes. When all sizes are 1, this
                // reduces to (2 a[i,k] + 2 a[i,j] - a[k,j]) / 3.
                return ((ni + nk) * a[i, k] + (ni + nj) * a[i, j] - ni * a[k, j]) / (nk + nj + ni);
            }

            #endregion
        }

        #endregion
    }
}
