/*
 * Makes the distance from any cluster to a merged pair the smaller of its distances to the two
 * parts.
 */
namespace Extreme
{
    using Extreme.Statistics.Multivariate;
    using System;

    internal class SingleLinkWeighter : LinkWeighter
    {
        public SingleLinkWeighter(SimilarityMatrix matrix) : base(matrix)
        {
        }

        protected override double ComputeSimilarity(int m, int i, int j)
        {
            return Math.Min(base.Matrix[i, m], base.Matrix[j, m]);
        }
    }
}
