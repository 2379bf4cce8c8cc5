/*
 * Scores a merge of clusters i and j by spreading a running total over every member pair of the
 * combined cluster; each merge folds j's total and the i-j entry into i's.
 */
namespace Extreme
{
    using Extreme.Statistics.Multivariate;

    internal class AverageLinkWeighter : LinkWeighter
    {
        private double[] sumsOfDistances;

        public AverageLinkWeighter(SimilarityMatrix similarityMatrix) : base(similarityMatrix)
        {
            this.sumsOfDistances = new double[similarityMatrix.Size];
        }

        protected override double GetSimilarity(int i, int j)
        {
            double num2 = (this.sumsOfDistances[i] + this.sumsOfDistances[j]) + base.Matrix[i, j];
            int num4 = base.GetClusterSize(i);
            int num5 = base.GetClusterSize(j);
            // Sizes 2 and 1 give 3 pairs, so the result is 2*num2/(3*2) = num2/3.
            return ((2.0 * num2) / ((num4 + num5) * ((num4 + num5) - 1)));
        }

        protected override void NotifyMerge(int i, int j)
        {
            base.NotifyMerge(i, j);
            this.sumsOfDistances[i] += this.sumsOfDistances[j] + base.Matrix[i, j];
        }
    }
}
