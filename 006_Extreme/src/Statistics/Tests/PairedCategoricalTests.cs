using System;
using Extreme.DataAnalysis;
using Extreme.Mathematics;
using Extreme.Statistics.Distributions;

namespace Extreme.Statistics.Tests
{
    /// <summary>
    /// Performs McNemar's test of marginal homogeneity of paired categorical data: with n(i, j) the number of pairs in
    /// category i of the first sample and j of the second, the statistic sums (n(i, j) - n(j, i))^2 / (n(i, j) + n(j, i))
    /// over the pairs of categories i &lt; j (Bowker's form when there are more than two), chi-square distributed with
    /// one degree of freedom per pair of categories.
    /// </summary>
    public sealed class McNemarTest : HypothesisTest
    {
        readonly ICategoricalVector sample1, sample2;
        readonly bool continuityCorrection;

        public McNemarTest(ICategoricalVector sample1, ICategoricalVector sample2, bool continuityCorrection = false)
            : base(HypothesisType.OneTailedUpper)
        {
            if (sample1 == null) throw new ArgumentNullException(nameof(sample1));
            if (sample2 == null) throw new ArgumentNullException(nameof(sample2));
            this.sample1 = sample1;
            this.sample2 = sample2;
            this.continuityCorrection = continuityCorrection;
            int k = sample1.CategoryIndex.Length;
            Distribution = new ChiSquareDistribution(k * (k - 1) / 2);
        }

        protected override double CalculateStatistic()
        {
            var table = Histogram.CreateHistogram2D(sample1, sample2);
            double correction = continuityCorrection ? 1 : 0, statistic = 0;
            for (int i = 0; i < table.RowCount; i++)
                for (int j = i + 1; j < table.ColumnCount; j++)
                {
                    double sum = table[i, j] + table[j, i];
                    if (sum == 0) continue;
                    double difference = Math.Max(0, Math.Abs(table[i, j] - table[j, i]) - correction);
                    statistic += difference * difference / sum;
                }
            return statistic;
        }

        public override string Name => "McNemar test";
    }

    public sealed partial class StuartMaxwellTest
    {
        /// <summary>Initializes a test of the marginal homogeneity of the paired samples.</summary>
        public StuartMaxwellTest(ICategoricalVector sample1, ICategoricalVector sample2)
            : base(HypothesisType.OneTailedUpper)
        {
            this.sample1 = sample1 ?? throw new ArgumentNullException(nameof(sample1));
            this.sample2 = sample2 ?? throw new ArgumentNullException(nameof(sample2));
            Distribution = new ChiSquareDistribution(sample1.CategoryIndex.Length - 1);
        }
    }
}

namespace Extreme.DataAnalysis
{
    public static partial class Histogram
    {
        /// <summary>
        /// The cross tabulation of two categorical vectors of equal length: element (i, j) counts the positions where the
        /// first is at level i and the second at level j.
        /// </summary>
        public static Matrix<double> CreateHistogram2D(ICategoricalVector sample1, ICategoricalVector sample2)
        {
            if (sample1 == null) throw new ArgumentNullException(nameof(sample1));
            if (sample2 == null) throw new ArgumentNullException(nameof(sample2));
            if (sample1.Length != sample2.Length)
                throw new DimensionMismatchException(DimensionType.Length, nameof(sample1), DimensionType.Length, nameof(sample2));
            var counts = Matrix.Create<double>(sample1.CategoryIndex.Length, sample2.CategoryIndex.Length);
            var levels1 = sample1.LevelIndexes;
            var levels2 = sample2.LevelIndexes;
            for (int i = 0; i < levels1.Length; i++)
                if (levels1[i] >= 0 && levels2[i] >= 0) counts[levels1[i], levels2[i]]++;
            counts.RowIndex = sample1.CategoryIndex;
            counts.ColumnIndex = sample2.CategoryIndex;
            return counts;
        }
    }
}
