using System;
using System.Linq;
using Extreme.Mathematics;
using Extreme.Statistics.Tests;
using Xunit;

namespace Extreme.Tests
{
    public class HypothesisTestRecalculationTests
    {
        // Rosner's 54 observations (NIST handbook): R1..R3 = 3.119, 2.943, 3.179 against critical values 3.159,
        // 3.151, 3.144, so three outliers, though the test for one outlier alone does not reject.
        static readonly Vector<double> Rosner = Vector.Create(-0.25, 0.68, 0.94, 1.15, 1.20, 1.26, 1.26, 1.34, 1.38, 1.43,
            1.49, 1.49, 1.55, 1.56, 1.58, 1.65, 1.69, 1.70, 1.76, 1.77, 1.81, 1.91, 1.94, 1.96, 1.99, 2.06, 2.09, 2.10,
            2.14, 2.15, 2.23, 2.24, 2.26, 2.35, 2.37, 2.40, 2.47, 2.54, 2.62, 2.64, 2.90, 2.92, 2.92, 2.93, 3.21, 3.26,
            3.30, 3.59, 3.68, 4.30, 4.64, 5.34, 5.42, 6.01);

        [Fact]
        public void GeneralizedEsdTest_RecalculatesOutliersForNewSampleAndMaximum()
        {
            var test = new GeneralizedEsdTest(Rosner, 10);
            Assert.Equal(3, test.NumberOfOutliers);

            // 1..20 has no outlier: |20 - 10.5| / sqrt(35) = 1.606, far below Grubbs' critical value.
            var even = Vector.Create(20, i => i + 1.0);
            test.Sample = even;
            var fresh = new GeneralizedEsdTest(even, 10);
            Assert.Equal(0, test.NumberOfOutliers);
            Assert.Empty(test.GetOutlierIndexes().ToArray());
            Assert.Equal(fresh.PValue, test.PValue, 12);

            // Testing Rosner's data for one outlier only: R1 = 3.119 < 3.159, none.
            test = new GeneralizedEsdTest(Rosner, 10);
            Assert.Equal(3, test.NumberOfOutliers);
            test.MaxOutliers = 1;
            Assert.Equal(0, test.NumberOfOutliers);
            Assert.Empty(test.GetOutlierIndexes().ToArray());
            Assert.Single(test.Statistics.ToArray());
        }

        [Fact]
        public void OneSampleZTest_RecalculatesAfterPropertiesChange()
        {
            // x̄ = 10.3, μ0 = 10, σ = 1.2, n = 36: z = 0.3 / 0.2 = 1.5.
            var test = new OneSampleZTest(10.3, 36, 10.0, 1.2);
            Assert.Equal(1.5, test.Statistic, 12);
            // μ0 = 10.9: z = -0.6 / 0.2 = -3, two-tailed p = 2 Φ(-3) = 0.0026998.
            test.PopulationMean = 10.9;
            Assert.Equal(-3.0, test.Statistic, 12);
            Assert.Equal(0.0026998, test.PValue, 6);
            // σ = 0.6: z = -0.6 / 0.1 = -6.
            test.PopulationStandardDeviation = 0.6;
            Assert.Equal(-6.0, test.Statistic, 12);
            // x̄ = 10.6, n = 9: z = -0.3 / 0.2 = -1.5.
            test.SampleMean = 10.6;
            test.SampleSize = 9;
            Assert.Equal(-1.5, test.Statistic, 12);
        }

        [Fact]
        public void OneSampleKolmogorovSmirnovTest_RecalculatesAfterDistributionChange()
        {
            // 0.1..0.4 against uniform on [0, 1]: D = 1 - 0.4 = 0.6.
            var test = new OneSampleKolmogorovSmirnovTest(Vector.Create(0.1, 0.2, 0.3, 0.4), x => x);
            Assert.Equal(0.6, test.Statistic, 12);
            // Against uniform on [0, 0.4]: F = 0.25, 0.5, 0.75, 1 at the points, D = 0.25.
            test.DistributionFunction = x => x / 0.4;
            Assert.Equal(0.25, test.Statistic, 12);
            // Against uniform on [0, 0.8]: F = 0.125 .. 0.5, D = 1 - 0.5 = 0.5.
            test.SetDistribution(new Extreme.Statistics.Distributions.ContinuousUniformDistribution(0, 0.8));
            Assert.Equal(0.5, test.Statistic, 12);
        }

        [Fact]
        public void OneSampleZTestOfProportion_RecalculatesAfterPropertiesChange()
        {
            // (0.4 - 0.3) / sqrt(0.3 * 0.7 / 100) = 2.1821789.
            var test = new OneSampleZTestOfProportion(100, 0.3) { SampleProportion = 0.4 };
            Assert.Equal(2.1821789, test.Statistic, 6);
            // (0.4 - 0.5) / sqrt(0.5 * 0.5 / 100) = -2.
            test.Proportion = 0.5;
            Assert.Equal(-2.0, test.Statistic, 12);
            // (0.6 - 0.5) / sqrt(0.25 / 25) = 1.
            test.SampleProportion = 0.6;
            test.SampleCount = 25;
            Assert.Equal(1.0, test.Statistic, 12);

            // From a sample: 4 of 10 above 5, then 7 of 10 above 2; (0.7 - 0.3) / sqrt(0.021) = 2.7602622.
            var fromSample = new OneSampleZTestOfProportion { Sample = Vector.Create(1.0, 7, 2, 8, 3, 9, 4, 6, 5, 0), Proportion = 0.3 };
            fromSample.SetCondition<double>(value => value > 5);
            Assert.Equal(0.6900656, fromSample.Statistic, 6);
            fromSample.SetCondition<double>(value => value > 2);
            Assert.Equal(2.7602622, fromSample.Statistic, 6);
        }

        [Fact]
        public void TwoSampleZTest_RecalculatesAfterPropertiesChange()
        {
            // 100 at 0.30 and 300 at 0.20: pooled 0.225, z = 0.1 / sqrt(0.225 * 0.775 * (1/100 + 1/300)) = 2.0739.
            var test = new TwoSampleZTest(100, 0.30, 300, 0.20);
            Assert.Equal(0.1 / Math.Sqrt(0.225 * 0.775 * (1.0 / 100 + 1.0 / 300)), test.Statistic, 12);
            // Hypothesized difference 0.1: z = 0, two-tailed p = 1.
            test.Difference = 0.1;
            Assert.Equal(0.0, test.Statistic, 12);
            Assert.Equal(1.0, test.PValue, 12);
            // 200 at 0.40 and 200 at 0.20, difference 0.1: pooled 0.3, z = 0.1 / sqrt(0.3 * 0.7 * 0.01).
            test.Count1 = 200;
            test.Proportion1 = 0.40;
            test.Count2 = 200;
            test.Proportion2 = 0.20;
            Assert.Equal(0.1 / Math.Sqrt(0.3 * 0.7 * 0.01), test.Statistic, 12);
        }
    }
}
