using System;
using System.Collections.Generic;
using Extreme.Mathematics;
using Extreme.Statistics;
using Extreme.Statistics.Distributions;
using Extreme.Statistics.Tests;
using Xunit;

namespace Extreme.Tests
{
    public class DistributionsAndHypothesisTests
    {
        [Fact]
        public void LogDensities_AtTheLowerBoundOfAUniformBetaAndBelowZeroForAnExponential()
        {
            // Beta(1, 1) is uniform on [0, 1): its log density at 0 is log 1 = 0, not NaN.
            Assert.Equal(0.0, new BetaDistribution(1, 1).LogProbabilityDensityFunction(0), 12);
            // The exponential density is 0 below zero, so its log is negative infinity.
            Assert.Equal(double.NegativeInfinity, new ExponentialDistribution(2).LogProbabilityDensityFunction(-1));
        }

        [Fact]
        public void DistributionFunctions_InfiniteDegreesOfFreedomAndALargeInverseGaussianRatio()
        {
            // With infinite degrees of freedom the upper tail is that of a normal shifted by 1.
            var t = new NonCentralStudentTDistribution(double.PositiveInfinity, 1);
            Assert.Equal(0.5, t.SurvivorDistributionFunction(1), 12);
            Assert.Equal(NormalDistribution.Standard.SurvivorDistributionFunction(1), t.SurvivorDistributionFunction(2), 12);
            // At 1000 degrees of freedom the Gamma values overflow, yet the mean is finite: sqrt(500)·Γ(499.5)/Γ(500).
            Assert.Equal(1.0007507820709507, new NonCentralStudentTDistribution(1000, 1).Mean, 10);
            Assert.Equal(1.0, t.Variance, 12);
            // Scale 1000 times the location: the CDF at the mean is about 0.5 + 1/(sqrt(4000 pi)), not NaN.
            double cdf = new InverseGaussianDistribution(1, 1000).DistributionFunction(1);
            Assert.InRange(cdf, 0.505, 0.508);
        }

        [Fact]
        public void MomentFunctions_ExponentialWeibullAndParetoWithOrderEqualToShape()
        {
            // Shape 1, scale 2: the integral of t e^(-t/2)/2 from 0 to 2 is 2 - 4/e.
            Assert.Equal(2 - 4 / Math.E, new WeibullDistribution(1, 2, 0).MomentFunction(1, 2), 10);
            // Shape 1, scale 1, location -1: the integral of t e^-(t+1) from -1 to 1 is -2/e^2.
            Assert.Equal(-2 / (Math.E * Math.E), new WeibullDistribution(1, 1, -1).MomentFunction(1, 1), 6);
            // One-parameter Pareto with shape 1, scale 1: the first partial moment up to e is ln e = 1.
            Assert.Equal(1.0, new ParetoDistribution(1, 1).MomentFunction(1, Math.E), 12);
        }

        [Fact]
        public void Stats_MidMeanKeepsTheMiddleHalfAndCorrelationMatrixHasAUnitDiagonal()
        {
            var data = Vector.Create(1.0, 2, 3, 4, 5, 6, 50, 100);
            Assert.Equal(4.5, Stats.MidMean(data), 12);

            var x = Vector.Create(1.0, 2, 3, 4);
            var y = Vector.Create(2.0, 4, 6, 9);
            var corr = Stats.CorrelationMatrix(new List<Vector<double>> { x, y });
            Assert.Equal(1.0, corr[0, 0], 12);
            Assert.Equal(1.0, corr[1, 1], 12);
            Assert.Equal(Stats.Correlation(x, y), corr[0, 1], 12);
        }

        [Fact]
        public void KolmogorovSmirnovTest_WithTiedValues_GivesTheLargestDistanceBetweenTheTwoDistributionFunctions()
        {
            // F1 - F2 is 0.3 at 0, 0.4 at 1, 0.2 at 2 and 0 at 3.
            var test = new TwoSampleKolmogorovSmirnovTest(Vector.Create(0.0, 1), Vector.Create(0.0, 1, 1, 2, 3));
            Assert.Equal(0.4, test.Statistic, 12);
        }

        [Fact]
        public void HypothesisTests_AndersonDarlingUsesTheGivenMeanAndStandardDeviation()
        {
            var sample = Vector.Create(5.1, 4.9, 5.6, 5.8, 6.0, 5.3, 5.5, 4.8);
            var given = HypothesisTests.AndersonDarlingTest(sample, 5.0, 0.5);
            Assert.Equal(new AndersonDarlingTest(sample, 5.0, 0.5).Statistic, given.Statistic, 12);
            Assert.NotEqual(new AndersonDarlingTest(sample).Statistic, given.Statistic, 6);
        }

        [Fact]
        public void OneSampleTTest_SettingTheSampleMeanAfterAResult_RecomputesTheStatistic()
        {
            // x̄ = 5.5, μ0 = 5, s = 1, n = 16 give t = 2; x̄ = 6 gives t = 4.
            var test = new OneSampleTTest(5.5, 1, 16, 5);
            Assert.Equal(2.0, test.Statistic, 12);
            test.SampleMean = 6;
            Assert.Equal(4.0, test.Statistic, 12);
        }
    }
}
