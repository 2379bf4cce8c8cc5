/*
 * Makes the distance from any cluster to a merged pair the larger of its distances to the two
 * parts.
 */
namespace Extreme
{
    using Extreme.Statistics.Multivariate;
    using System;

    internal class CompleteLinkWeighter : LinkWeighter
    {
        public CompleteLinkWeighter(SimilarityMatrix similarityMatrix) : base(similarityMatrix)
        {
        }

        protected override double ComputeSimilarity(int m, int i, int j)
        {
            return Math.Max(base.Matrix[i, m], base.Matrix[j, m]);
        }
    }
}
