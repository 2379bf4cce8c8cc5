/*
 * Ranks pairs by entry divided by the product of the cluster sizes, so accumulated sums read as
 * mean point-to-point distances.
 */
namespace Extreme
{
    using Extreme.Statistics.Multivariate;

    internal class SizeScaledLinkWeighter : LinkWeighter
    {
        public SizeScaledLinkWeighter(SimilarityMatrix similarityMatrix) : base(similarityMatrix)
        {
        }

        protected override double GetSimilarity(int i, int j)
        {
            return base.Matrix[i, j] / (base.GetClusterSize(i) * base.GetClusterSize(j));
        }
    }
}
