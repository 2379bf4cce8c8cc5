namespace Extreme
{
    using Extreme.Statistics.Multivariate;

    internal class CentroidLinkWeighter : LinkWeighter
    {
        public CentroidLinkWeighter(SimilarityMatrix similarityMatrix) : base(similarityMatrix)
        {
        }

        protected override double ComputeSimilarity(int m, int i, int j)
        {
            // Old size of j over the combined old sizes of i and j, taken before i's size is increased.
            double num = base.GetClusterSize(j) / (base.GetClusterSize(i) + (double)base.GetClusterSize(j));
            SimilarityMatrix num2 = base.Matrix;
            // A Lance-Williams style update: weights num and 1 - num, with a penalty on the
            // distance between i and j.
            return ((((num * num2[j, m]) + ((1.0 - num) * num2[i, m])) - ((num * (1.0 - num)) * num2[i, j])));
        }
    }
}
