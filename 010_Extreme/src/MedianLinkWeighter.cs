/*
 * Averages the two old distances to a merged pair and subtracts a quarter of its parts' distance;
 * 4, 6 and 2 give 4.5.
 */
namespace Extreme
{
    using Extreme.Statistics.Multivariate;

    internal class MedianLinkWeighter : LinkWeighter
    {
        public MedianLinkWeighter(SimilarityMatrix matrix) : base(matrix)
        {
        }

        protected override double ComputeSimilarity(int m, int i, int j)
        {
            SimilarityMatrix matrix = base.Matrix;
            return ((0.5 * (matrix[j, m] + matrix[i, m])) - (0.25 * matrix[i, j]));
        }
    }
}
