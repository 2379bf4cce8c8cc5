/*
 * Gives the new entry between cluster m and the merged i and j by Ward's formula, weighting old
 * entries by cluster sizes.
 */
namespace Extreme
{
    using Extreme.Statistics.Multivariate;

    internal class WardLinkWeighter : LinkWeighter
    {
        public WardLinkWeighter(SimilarityMatrix similarityMatrix) : base(similarityMatrix)
        {
        }

        protected override double ComputeSimilarity(int m, int i, int j)
        {
            int clusterSize = base.GetClusterSize(j);
            int num2 = base.GetClusterSize(i);
            SimilarityMatrix matrix = base.Matrix;
            int num3 = base.GetClusterSize(m);
            // With every size 1 this is (2*matrix[m,j] + 2*matrix[m,i] - matrix[j,i]) / 3.
            return (((((num3 + clusterSize) * matrix[m, j]) + ((num3 + num2) * matrix[m, i])) - (num3 * matrix[j, i])) / ((clusterSize + num2) + num3));
        }
    }
}
