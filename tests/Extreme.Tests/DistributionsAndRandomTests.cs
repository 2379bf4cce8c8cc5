using System;
using Extreme.Mathematics;
using Extreme.Statistics;
using Extreme.Statistics.Distributions;
using Extreme.Statistics.Random;
using Extreme.Statistics.Tests;
using Xunit;

namespace Extreme.Tests
{
    public class DistributionsAndRandomTests
    {
        [Fact]
        public void TruncatedDistribution_MeanIsTheMeanNotTheMedian()
        {
            Assert.Equal(0.58674, new TruncatedDistribution(new NormalDistribution(1, 2), -1, 2).Mean, 4);
            Assert.Equal(Math.Sqrt(2 / Math.PI), new TruncatedDistribution(new NormalDistribution(0, 1), 0, double.PositiveInfinity).Mean, 4);
        }

        [Fact]
        public void StudentizedRangeDistribution_IsNotSymmetrical()
        {
            Assert.False(new StudentizedRangeDistribution(4, 20).IsSymmetrical);
        }

        [Fact]
        public void KernelDensity_CustomKernelAndEstimatedDistribution()
        {
            var triangle = new Kernel(a => Math.Max(1 - Math.Abs(a), 0), new Interval<double>(-1, 1));
            Assert.Equal(0.5, KernelDensity.Estimate(Vector.Create(0.0, 1.0), triangle, 0.5, 1.0), 6);
            var rnd = new Random(7);
            var x = Vector.Create(2000, i => NormalDistribution.Standard.Sample(rnd));
            double h = KernelDensity.EstimateBandwidth(x, KernelDensity.GaussianKernel, KernelDensityBandwidthEstimator.NormalReference);
            var d = KernelDensity.EstimateDistribution(x, KernelDensity.GaussianKernel);
            Assert.Equal(x.Mean(), d.Mean, 0.002);
            Assert.Equal(Stats.PopulationVariance(x) + h * h, d.Variance, 0.005);
        }

        [Fact]
        public void AndersonDarling_TabulatedKindsGivePValuesInTheUnitInterval()
        {
            var good = Vector.Create(20, i => -Math.Log(1 - (i + 0.5) / 20));
            var bad = Vector.Create(20, i => 1 + 0.01 * i);
            var goodTest = new AndersonDarlingTest(good, new ExponentialDistribution(1));
            var badTest = new AndersonDarlingTest(bad, new ExponentialDistribution(1));
            Assert.Equal(0.044, goodTest.Statistic, 3);
            Assert.Equal(9.07, badTest.Statistic, 2);
            Assert.InRange(goodTest.PValue, 0.15, 1);
            Assert.InRange(badTest.PValue, 0, 0.01 + 1e-12);
            Assert.Equal(0.95, AndersonDarlingDistribution.Exponential(20).DistributionFunction(1.341 / 1.05), 6);
            Assert.Equal(0.975, AndersonDarlingDistribution.ExtremeValue(20).DistributionFunction(0.877 / 1.05), 6);
            Assert.Equal(0.99, AndersonDarlingDistribution.Logistic(20).DistributionFunction(0.906 / 1.05), 6);
            Assert.True(AndersonDarlingDistribution.Exponential(20).ProbabilityDensityFunction(1.2) > 0);
        }

        [Fact]
        public void RanLux24_LuxuryLevelIsTheOnePassedIn()
        {
            Assert.Equal(RanLuxLuxuryLevel.Better, new RanLux24(1, RanLuxLuxuryLevel.Better).LuxuryLevel);
            Assert.Equal(RanLuxLuxuryLevel.Best, new RanLux24(1, RanLuxLuxuryLevel.Best).LuxuryLevel);
        }

        [Fact]
        public void RanLux24_DefaultLuxuryLevelIs201()
        {
            // Level 201 skips 2 * 201 - 24 = 378 values after every 24; level 12 skips none.
            var byDefault = new RanLux24(5);
            var level201 = new RanLux24(5, (RanLuxLuxuryLevel)201);
            var unskipped = new RanLux24(5, (RanLuxLuxuryLevel)12);
            var d = new double[48];
            var e = new double[48];
            var u = new double[48];
            for (int i = 0; i < 48; i++)
            {
                d[i] = byDefault.NextDouble();
                e[i] = level201.NextDouble();
                u[i] = unskipped.NextDouble();
            }
            Assert.Equal(e, d);
            Assert.NotEqual(u, d);
        }

        [Fact]
        public void CorrelatedSamples_HaveTheRequestedCorrelation()
        {
            var r = Matrix.CreateSymmetric<double>(2);
            r[0, 0] = r[1, 1] = 1; r[0, 1] = 0.8;
            var s = new Random(11).CorrelatedSamples(20000, new Distribution[] { new NormalDistribution(0, 1), new NormalDistribution(0, 1) }, r);
            Assert.Equal(0.8, s[0].Correlation(s[1]), 0.01);
        }
    }
}
