/*
 * Gives a merged cluster's distance to any other cluster as the plain mean of the two old
 * distances, ignoring cluster sizes.
 */
namespace Extreme
{
    using Extreme.Statistics.Multivariate;

    internal class McQuittyLinkWeighter : LinkWeighter
    {
        public McQuittyLinkWeighter(SimilarityMatrix similarityMatrix) : base(similarityMatrix)
        {
        }

        protected override double ComputeSimilarity(int m, int i, int j)
        {
            SimilarityMatrix matrix = base.Matrix;
            return (0.5 * (matrix[j, m] + matrix[i, m]));
        }
    }
}
