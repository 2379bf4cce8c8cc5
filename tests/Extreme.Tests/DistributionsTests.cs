using System;
using Extreme.Mathematics;
using Extreme.Statistics;
using Extreme.Statistics.Distributions;
using Extreme.Statistics.Tests;
using Xunit;

namespace Extreme.Tests
{
    public class DistributionsTests
    {
        [Fact]
        public void ErlangDistribution_DistributionFunctionAndQuantileMatchClosedForm()
        {
            // Erlang(2, 1): F(x) = 1 - e^-x (1 + x).
            var erlang = new ErlangDistribution(2, 1.0);
            Assert.Equal(1 - Math.Exp(-3) * 4, erlang.DistributionFunction(3.0), 10);
            Assert.Equal(3.0, erlang.InverseDistributionFunction(1 - Math.Exp(-3) * 4), 6);
            Assert.Equal(2.0, erlang.Mean, 12);
        }

        [Fact]
        public void FDistribution_MedianOfEqualDegreesIsOneAndSamplesArePositive()
        {
            var f = new FDistribution(5, 5);
            Assert.Equal(0.5, f.DistributionFunction(1.0), 10);
            Assert.Equal(1.0, f.InverseDistributionFunction(0.5), 6);
            var random = new Random(1);
            for (int i = 0; i < 100; i++) Assert.True(f.Sample(random) > 0);
        }

        [Fact]
        public void NormalDistribution_DistributionFunctionAndQuantileKnownValues()
        {
            var normal = new NormalDistribution(10, 2);
            Assert.Equal(0.9750021048517795, normal.DistributionFunction(10 + 2 * 1.96), 10);
            Assert.Equal(10 + 2 * 1.959963984540054, normal.InverseDistributionFunction(0.975), 8);
            Assert.Equal(0.5, new StudentTDistribution(7).DistributionFunction(0), 12);
        }

        [Fact]
        public void OneSampleTTest_KnownData()
        {
            var data = Vector.Create(new[] { 5.1, 4.9, 5.6, 5.8, 6.0, 5.3, 5.5, 4.8 });
            var test = new OneSampleTTest(data, 5.0);
            Assert.Equal(2.4852506087385366, test.Statistic, 8);
            Assert.Equal(0.0418868, test.PValue, 5);
            Assert.True(test.Reject(0.05));
            Assert.False(test.Reject(0.01));
        }

        [Fact]
        public void Stats_DescriptiveStatisticsAndRanksWithTies()
        {
            var data = Vector.Create(new[] { 5.1, 4.9, 5.6, 5.8, 6.0, 5.3, 5.5, 4.8 });
            Assert.Equal(5.375, Stats.Mean(data), 12);
            Assert.Equal(0.1821428571428571, Stats.Variance(data), 12);
            Assert.Equal(0.4267819784654187, Stats.StandardDeviation(data), 12);
            // Type 7 quantile: 4.8 4.9 5.1 5.3 5.5 5.6 5.8 6.0 -> the 25th percentile is 5.05.
            Assert.Equal(5.05, data.Percentile(25, 7), 12);
            var ranks = Stats.Ranks(Vector.Create(new[] { 3.0, 1.0, 3.0, 2.0 }));
            Assert.Equal(new[] { 3.5, 1.0, 3.5, 2.0 }, ranks.ToArray());
        }

        [Fact]
        public void NormalDistribution_LogDensityIsTheLogarithmOfTheDensity()
        {
            Assert.Equal(-2.91894, new NormalDistribution(0, 1).LogProbabilityDensityFunction(2), 5);
            Assert.Equal(-1.61209, new NormalDistribution(1, 2).LogProbabilityDensityFunction(1), 5);
        }

        [Fact]
        public void MultivariateNormal_DistributionFunctionFarFromTheMeanIsOneAboveAndZeroBelow()
        {
            var pair = new MultivariateNormalDistribution(Vector.Create(1.0, 2.0),
                Matrix.Create(new double[,] { { 1, 0.5 }, { 0.5, 4 } }));
            Assert.Equal(1.0, pair.DistributionFunction(Vector.Create(201.0, 402.0)), 12);
            Assert.Equal(0.0, pair.DistributionFunction(Vector.Create(-199.0, -398.0)), 12);

            var triple = new MultivariateNormalDistribution(Vector.Create(0.0, 0.0, 0.0),
                Matrix.Create(new double[,] { { 1, 0.5, 0.3 }, { 0.5, 1, 0.4 }, { 0.3, 0.4, 1 } }));
            Assert.Equal(1.0, triple.DistributionFunction(Vector.Create(150.0, 150.0, 150.0)), 12);
        }
    }
}
