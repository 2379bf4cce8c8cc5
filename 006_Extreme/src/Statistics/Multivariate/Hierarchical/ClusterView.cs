/*
 * Tracks agglomerative clustering over a shared SimilarityMatrix whose rows and columns are item
 * indices. Each cluster is named by one surviving index, and the matrix entries between active
 * indices are rewritten in place as clusters merge. Create picks a subclass by LinkageMethod, and
 * each subclass changes only how distances are updated or read. A caller alternates
 * GetClosestClusters, which finds the closest active pair, with MergeCluster on that pair; the
 * merge retires the second index and recomputes the first index's distances to every remaining
 * active index.
 */
using System;
using System.Linq;
using Extreme.Statistics.Multivariate;

namespace Extreme.Statistics.Multivariate.Hierarchical
{
	internal abstract class ClusterView
	{
		/// <summary>
		/// Starts as the identity; MergeCluster records the absorbed index at the surviving index.
		/// </summary>
		private int[] representatives;
		/// <summary>
		/// Cluster size held at the surviving index; entries of retired indices keep their last
		/// value.
		/// </summary>
		private int[] counts;
		/// <summary>
		/// True once an index has been absorbed; such indices are skipped by both the search and
		/// the merge loop.
		/// </summary>
		private bool[] isUsed;
		private SimilarityMatrix similarityMatrix;

        protected ClusterView(SimilarityMatrix similarityMatrix)
        {
            this.similarityMatrix = similarityMatrix;

            representatives = new int[similarityMatrix.Size];
            counts = new int[similarityMatrix.Size];
            isUsed = new bool[similarityMatrix.Size];
            // Every item starts as its own active singleton cluster.
            for (int i = 0; i < representatives.Length; i++)
            {
                representatives[i] = i;
                counts[i] = 1;
            }
        }

        internal static ClusterView Create(
          LinkageMethod method,
          SimilarityMatrix similarityMatrix)
        {
            switch (method)
            {
                case LinkageMethod.Average:
                    return new AverageClusterView(similarityMatrix);
                case LinkageMethod.Centroid:
                    return new CentroidClusterView(similarityMatrix);
                case LinkageMethod.Complete:
                    return new CompleteClusterView(similarityMatrix);
                case LinkageMethod.McQuitty:
                    return new McQuittyClusterView(similarityMatrix);
                case LinkageMethod.Median:
                    return new MedianClusterView(similarityMatrix);
                case LinkageMethod.Single:
                    return new SingleClusterView(similarityMatrix);
                case LinkageMethod.Ward:
                    return new WardClusterView(similarityMatrix);
                default:
                    // Any other value, including JaccardClusterView's linkage, has no case here
                    // and throws.
                    throw new ArgumentOutOfRangeException("method");
            }
        }

        /// <summary>
        /// Returns the isUsed flag, so true means the index has been retired by a merge and false
        /// means it is still active.
        /// </summary>
        protected bool isRepresentative(int ix)
        {
            return isUsed[ix];
        }

        protected int getCount(int ix)
        {
            return counts[ix];
        }

        protected SimilarityMatrix SimilarityMatrix
        {
            get
            {
                return similarityMatrix;
            }
        }

        /// <summary>
        /// Updates data for new cluster with representative cr
        /// </summary>
        /// <param name="cr"></param>
        protected virtual void Update(int cr, int newRep)
        {
        }


        /// <summary>
        /// Calculates the distance for a specific pair of representatives cr and nr
        /// </summary>
        protected virtual double distance(int r, int rr, int nr)
        {
            // The default keeps the sum of the two distances, so after several merges an entry
            // holds the sum over all cross-cluster item pairs; AverageClusterView relies on this
            // because it does not override it.
            return similarityMatrix[rr, r] + similarityMatrix[nr, r];
        }


        /// <summary>
        /// Merges two clusters with representatives cr and nr
        /// </summary>
        /// <param name="cr"></param>
        /// <param name="nr"></param>
        public void MergeCluster(int cr, int nr)
        {
            // Retiring nr first makes the loop below skip it.
            isUsed[nr] = true;
            representatives[cr] = nr;
            // Update runs before the matrix rewrite and the count change, so overrides still see
            // the old distance between cr and nr and the pre-merge sizes.
            Update(cr, nr);

            for (int i = 0; i < similarityMatrix.Size; i++)
            {
                if (!isRepresentative(i))
                {
                    if (i != cr)
                    {
                        // Only the [i, cr] entry is written; the new value depends on the linkage
                        // subclass.
                        similarityMatrix[i, cr] = distance(i, cr, nr);
                    }
                }
            }

            // Sizes are combined last because the Centroid and Ward formulas need the two sizes
            // separately.
            counts[cr] += counts[nr];
        }

        protected virtual double distance(int r1, int r2)
        {
            return similarityMatrix[r1, r2];
        }

		/// <summary>
		/// Finds the pair of representatives with the minimum distance between them
		/// </summary>
		public void GetClosestClusters(out int crmin, out int nrmin)
		{
            // If fewer than two indices are active, both outputs stay -1.
            crmin = nrmin = -1;

			double min = Double.PositiveInfinity;

			for (int r1 = 0; r1 < similarityMatrix.Size; r1++)
			{
				if (!isUsed[r1])
				{
					for (int r2 = r1 + 1; r2 < similarityMatrix.Size; r2++)
					{
                        if (!isUsed[r2])
                        {
                            double dist = distance(r1, r2);
                            // Strict comparison keeps the earliest pair on ties, and a NaN or
                            // infinite distance is never chosen.
                            if (dist < min)
                            {
                                crmin = r1;
                                nrmin = r2;
                                min = dist;
                            }
                        }
					}
				}
            }
		}
	}









    class JaccardClusterView : ClusterView
    {
        public JaccardClusterView(SimilarityMatrix similarityMatrix)
            : base(similarityMatrix)
        { }

        protected override double distance(int r1, int r2)
        {
            // The stored value is divided by the product of the sizes; for example sizes 2 and 3
            // divide it by 6.
            return SimilarityMatrix[r1, r2]/(getCount(r1)*getCount(r2));
        }
    }

    class AverageClusterView : ClusterView
    {
        /// <summary>
        /// Sum of distances over all item pairs inside each cluster, zero for a singleton.
        /// </summary>
        double[] q;

        public AverageClusterView(SimilarityMatrix similarityMatrix)
            : base(similarityMatrix)
        {
            this.q = new double[similarityMatrix.Size];
        }

        protected override void Update(int cr, int nr)
        {
            base.Update(cr, nr);

            // The union's internal pair sum is both internal sums plus the cross sum between the
            // two clusters.
            q[cr] = q[cr] + q[nr] + SimilarityMatrix[cr, nr];
        }

        protected override double distance(int r1, int r2)
        {
            int c1 = getCount(r1);
            int c2 = getCount(r2);
            // Mean distance over every pair inside the would-be union; for sizes 2 and 1 there are
            // 3 pairs, and 2*sum/(3*2) gives sum/3.
            return 2 * (q[r1] + q[r2] + SimilarityMatrix[r1, r2]) / ((c1 + c2) * (c1 + c2 - 1));
        }
    }

    class SingleClusterView : ClusterView
    {
        public SingleClusterView(SimilarityMatrix similarityMatrix)
            : base(similarityMatrix)
        { }

        protected override double distance(int r, int rr, int nr)
        {
            // Single linkage keeps the nearer of the two old distances.
            return Math.Min(SimilarityMatrix[rr, r], SimilarityMatrix[nr, r]);
        }
    }

    class CompleteClusterView : ClusterView
    {
        public CompleteClusterView(SimilarityMatrix similarityMatrix)
            : base(similarityMatrix)
        { }

        protected override double distance(int r, int rr, int nr)
        {
            // Complete linkage keeps the farther of the two old distances.
            return Math.Max(SimilarityMatrix[rr, r], SimilarityMatrix[nr, r]);
        }
    }

    class CentroidClusterView : ClusterView
    {
        public CentroidClusterView(SimilarityMatrix similarityMatrix)
            : base(similarityMatrix)
        { }

        protected override double distance(int r, int rr, int nr)
        {
            // Uses the counts of rr and nr before the merge combines them; e.g. counts 3 and 1 give
            // alpha = 0.25.
            double alpha = getCount(nr) / (getCount(rr) + (double)getCount(nr));
            SimilarityMatrix distanceMatrix = SimilarityMatrix;
            // Weights the two old distances by relative cluster size and subtracts a share of the
            // distance between the merged pair.
            return alpha*distanceMatrix[nr, r] + (1 - alpha)*distanceMatrix[rr, r] - alpha*(1 - alpha)*distanceMatrix[rr, nr];
        }
    }

    class MedianClusterView : ClusterView
    {
        public MedianClusterView(SimilarityMatrix similarityMatrix)
            : base(similarityMatrix)
        { }

        protected override double distance(int r, int rr, int nr)
        {
            SimilarityMatrix distanceMatrix = SimilarityMatrix;
            // Same shape as the centroid update with both weights fixed at one half, so cluster
            // sizes play no part.
            return 0.5*(distanceMatrix[nr, r] + distanceMatrix[rr, r]) - 0.25*distanceMatrix[rr, nr];
        }
    }

    class McQuittyClusterView : ClusterView
    {
        public McQuittyClusterView(SimilarityMatrix similarityMatrix)
            : base(similarityMatrix)
        { }

        protected override double distance(int r, int rr, int nr)
        {
            SimilarityMatrix distanceMatrix = SimilarityMatrix;
            // Unweighted mean of the two old distances, regardless of cluster sizes.
            return 0.5*(distanceMatrix[nr, r] + distanceMatrix[rr, r]);
        }
    }

    class WardClusterView : ClusterView
    {
        public WardClusterView(SimilarityMatrix similarityMatrix)
            : base(similarityMatrix)
        { }

        protected override double distance(int cr, int cn, int nr)
        {
            int n1 = getCount(nr);
            int n2 = getCount(cn);

            SimilarityMatrix m = SimilarityMatrix;
            int n3 = getCount(cr);
            // Ward's size-weighted update; with all three sizes equal to 1 it becomes (2*d(r,nr) +
            // 2*d(r,cn) - d(nr,cn)) / 3.
            return ((n3 + n1)*m[cr, nr] + (n3 + n2)*m[cr, cn] - n3*m[nr, cn])/(n2 + n1 + n3);
        }
    }
}
