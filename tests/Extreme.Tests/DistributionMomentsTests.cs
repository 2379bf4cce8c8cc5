using System;
using Extreme.Statistics.Distributions;
using Xunit;

namespace Extreme.Tests
{
    public class DistributionMomentsTests
    {
        [Fact]
        public void InverseChiSquare_DistributionAndSurvivorNotSwapped()
        {
            var d = new InverseChiSquareDistribution(10);
            Assert.Equal(0.44049, d.DistributionFunction(0.1), 4);
            Assert.Equal(0.89118, d.DistributionFunction(0.2), 4);
            Assert.Equal(0.10882, d.SurvivorDistributionFunction(0.2), 4);
            Assert.Equal(0.08488, d.InverseDistributionFunction(0.3), 4);
        }

        [Fact]
        public void Johnson_MomentsOfBoundedLogNormalAndNormal()
        {
            var b = new JohnsonDistribution(0, 3, 0.3, 1.2, JohnsonDistributionType.Bounded);
            Assert.Equal(1.33783, b.Mean, 4);
            Assert.Equal(0.29148, b.Variance, 4);
            Assert.Equal(0.17516, b.Skewness, 3);
            Assert.Equal(-0.66930, b.Kurtosis, 3);
            Assert.Equal(1.79245, new JohnsonDistribution(1, 2, 0.5, 1.5, JohnsonDistributionType.LogNormal).Variance, 4);
            Assert.Equal(1.0 / 3, new JohnsonDistribution(1, 2, 0.5, 1.5, JohnsonDistributionType.Normal).Mean, 10);
        }

        [Fact]
        public void LogLogistic_MomentsAndZeroBelowLocation()
        {
            var d = new LogLogisticDistribution(2, 4);
            Assert.Equal(2.22144, d.Mean, 4);
            Assert.Equal(1.34838, d.Variance, 4);
            var d5 = new LogLogisticDistribution(2, 5);
            Assert.Equal(2.48528, d5.Skewness, 4);
            Assert.Equal(26.55619, d5.Kurtosis, 3);
            Assert.Equal(0.0, new LogLogisticDistribution(1, 2, 4).DistributionFunction(0.5));
        }

        [Fact]
        public void LogarithmicSeries_DistributionFunctionSamplingAndMoments()
        {
            var d = new LogarithmicSeriesDistribution(0.6);
            Assert.Equal(0.85126, d.DistributionFunction(2), 4);
            Assert.Equal(0.98217, d.DistributionFunction(5), 4);
            var random = new Random(7);
            double sum = 0;
            const int n = 20000;
            for (int i = 0; i < n; i++) sum += d.Sample(random);
            Assert.InRange(sum / n, 1.637 - 0.05, 1.637 + 0.05);
            Assert.Equal(3.00479, d.Skewness, 4);
            Assert.Equal(13.65608, d.Kurtosis, 4);
        }

        [Fact]
        public void Maxwell_InverseSkewnessAndExcessKurtosis()
        {
            var d = new MaxwellDistribution(2);
            Assert.Equal(2.38634, d.InverseDistributionFunction(0.3), 4);
            Assert.Equal(4.30889, d.InverseDistributionFunction(0.8), 4);
            Assert.Equal(0.48569, d.Skewness, 4);
            Assert.Equal(0.10816, d.Kurtosis, 4);
        }

        [Fact]
        public void NonCentralT_KurtosisIsExcess()
        {
            Assert.Equal(1.51756, new NonCentralStudentTDistribution(10, 1.5).Kurtosis, 4);
            Assert.Equal(new StudentTDistribution(10).Kurtosis, new NonCentralStudentTDistribution(10, 0).Kurtosis, 10);
        }

        [Fact]
        public void Piecewise_MomentFunctionOfOrderZeroIsDistributionFunction()
        {
            var d = new PiecewiseDistribution(-1, 3, new[] { 0.0, 1, 2 }, new[] { 0.2, 0.5, 0.9 });
            Assert.Equal(0.35, d.MomentFunction(0, 0.5), 10);
            Assert.Equal(d.DistributionFunction(0.5), d.MomentFunction(0, 0.5), 12);
        }
    }
}
