/*
 * Drives agglomerative clustering over a SimilarityMatrix whose entries act as distances:
 * FindIndicesOfMinimum picks the closest active pair and Merge folds the second into the first.
 * Merge rewrites the survivor's entries through ComputeSimilarity, which subclasses override to
 * choose the linkage rule, while GetSimilarity lets them rescale entries for ranking. The matrix,
 * sizes and inactive flags are all changed in place.
 */
namespace Extreme
{
    using Extreme.Statistics.Multivariate;
    using System;

    internal abstract class LinkWeighter
    {
        /// <summary>
        /// For each surviving index, the index last merged into it; each entry starts as its own
        /// index.
        /// </summary>
        private int[] childMap;
        private int[] clusterSizes;
        /// <summary>
        /// Indices folded into another cluster, skipped by both the search and the update loop.
        /// </summary>
        private bool[] inactive;
        private SimilarityMatrix similarityMatrix;

        protected LinkWeighter(SimilarityMatrix similarityMatrix)
        {
            this.similarityMatrix = similarityMatrix;
            this.childMap = new int[this.similarityMatrix.Size];
            this.clusterSizes = new int[this.similarityMatrix.Size];
            this.inactive = new bool[this.similarityMatrix.Size];
            for (int i = 0; i < this.childMap.Length; i++)
            {
                this.childMap[i] = i;
                this.clusterSizes[i] = 1;
            }
        }

        internal static LinkWeighter Make(LinkageMethod linkageMethod, SimilarityMatrix matrix)
        {
            switch (linkageMethod)
            {
                case LinkageMethod.Single:
                    return new SingleLinkWeighter(matrix);

                case LinkageMethod.Complete:
                    return new CompleteLinkWeighter(matrix);

                case LinkageMethod.Average:
                    return new AverageLinkWeighter(matrix);

                case LinkageMethod.Centroid:
                    return new CentroidLinkWeighter(matrix);

                case LinkageMethod.Median:
                    return new MedianLinkWeighter(matrix);

                case LinkageMethod.McQuitty:
                    return new McQuittyLinkWeighter(matrix);

                case LinkageMethod.Ward:
                    return new WardLinkWeighter(matrix);
            }
            throw new ArgumentOutOfRangeException("method");
        }

        protected bool IsInactive(int i)
        {
            return this.inactive[i];
        }

        public void Merge(int i, int j)
        {
            this.inactive[j] = true;
            this.childMap[i] = j;
            // The hook runs before the survivor's entries are rewritten, so overrides still see
            // pre-merge entries and sizes.
            this.NotifyMerge(i, j);
            for (int k = 0; k < this.similarityMatrix.Size; k++)
            {
                if (!this.IsInactive(k) && (k != i))
                {
                    // Only entry [k, i] is written; j's entries stay as they were, and searches
                    // skip j from now on.
                    this.similarityMatrix[k, i] = this.ComputeSimilarity(k, i, j);
                }
            }
            // Sizes grow only after the loop, so ComputeSimilarity sees both clusters' pre-merge
            // sizes.
            this.clusterSizes[i] += this.clusterSizes[j];
        }

        protected int GetClusterSize(int i)
        {
            return this.clusterSizes[i];
        }

        /// <summary>
        /// The default rule adds the two distances, so entries build up as sums over merged
        /// members.
        /// </summary>
        protected virtual double ComputeSimilarity(int m, int i, int j)
        {
            return (this.similarityMatrix[i, m] + this.similarityMatrix[j, m]);
        }

        public void FindIndicesOfMinimum(out int i, out int j)
        {
            // Stays -1, -1 when fewer than two indices are active.
            i = j = -1;
            double minimum = double.PositiveInfinity;
            for (int k = 0; k < this.similarityMatrix.Size; k++)
            {
                if (!this.inactive[k])
                {
                    for (int m = k + 1; m < this.similarityMatrix.Size; m++)
                    {
                        if (!this.inactive[m])
                        {
                            double num3 = this.GetSimilarity(k, m);
                            // Strict comparison keeps the first pair in row-major order on ties,
                            // and infinite or NaN values are never chosen.
                            if (num3 < minimum)
                            {
                                i = k;
                                j = m;
                                minimum = num3;
                            }
                        }
                    }
                }
            }
        }

        protected virtual double GetSimilarity(int i, int j)
        {
            return this.similarityMatrix[i, j];
        }

        protected virtual void NotifyMerge(int i, int j)
        {
        }

        protected SimilarityMatrix Matrix
        {
            get
            {
                return this.similarityMatrix;
            }
        }
    }
}
