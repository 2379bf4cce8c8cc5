using System;
using System.Linq;
using Extreme.DataAnalysis;
using Extreme.Statistics;
using Extreme.Mathematics;
using Extreme.Statistics.Random;
using Extreme.Statistics.Tests;
using Xunit;

namespace Extreme.Tests
{
    public class StatisticsModelsTests
    {
        [Fact]
        public void TwoSampleTTest_PooledStatisticAndPValue()
        {
            // Means 3 and 5, both variances 2.5: the pooled standard error is 1, so t = -2 on 8 degrees of freedom.
            var test = new TwoSampleTTest(Vector.Create(1.0, 2, 3, 4, 5), Vector.Create(3.0, 4, 5, 6, 7));
            Assert.Equal(-2.0, test.Statistic, 10);
            Assert.Equal(0.0805162, test.PValue, 6);
            Assert.False(test.Reject());
        }

        [Fact]
        public void FTest_RatioOfSampleVariancesUpperTail()
        {
            // Variances 2.5 and 10 on (4, 4) degrees of freedom: P(F < 0.25) = I_0.2(2, 2) = 0.104.
            var test = new FTest(Vector.Create(1.0, 2, 3, 4, 5), Vector.Create(2.0, 4, 6, 8, 10));
            Assert.Equal(0.25, test.Statistic, 12);
            Assert.Equal(0.896, test.PValue, 9);
        }

        [Fact]
        public void ShapiroWilkTest_RejectsSkewedWeights()
        {
            // The 11 weights of Shapiro and Wilk's example: W = 0.7888, p = 0.0067.
            var test = new ShapiroWilkTest(Vector.Create(148.0, 154, 158, 160, 161, 162, 166, 170, 182, 195, 236));
            Assert.Equal(0.78881, test.Statistic, 4);
            Assert.Equal(0.0067, test.PValue, 4);
            Assert.True(test.Reject());
        }

        [Fact]
        public void MersenneTwister_GivesTheReferenceSequence()
        {
            // MT19937's reference outputs: 3499211612 (0xD091BB5C) first from seed 5489, 1067595299 (0x3FA23623)
            // first from the seed array {0x123, 0x234, 0x345, 0x456}.
            var bytes = new byte[4];
            new MersenneTwister(5489).NextBytes(bytes);
            Assert.Equal(new byte[] { 0xD0, 0x91, 0xBB, 0x5C }, bytes);
            var random = new MersenneTwister(new[] { 0x123, 0x234, 0x345, 0x456 });
            Assert.Equal(1067595299, random.Next());
            random.Restart();
            Assert.Equal(1067595299 * 2.3283064365386963e-10, random.NextDouble(), 15);
        }

        static DataFrame<long, string> ThreeGroups(params double[] extra)
        {
            // Groups a, b, c hold 1..3, 4..6 and 7..9: means 2, 5, 8 around 5, so SSB = 54 on 2 and SSW = 6 on 6
            // degrees of freedom. The extra values go to group a.
            var y = new double[] { 1, 2, 3, 4, 5, 6, 7, 8, 9 }.Concat(extra).ToArray();
            var g = "aaabbbccc".Select(c => c.ToString()).Concat(extra.Select(_ => "a")).ToArray();
            return new DataFrame<long, string>().AddColumn("y", Vector.Create(y)).AddColumn("g", Vector.Create(g));
        }

        [Fact]
        public void OneWayAnova_FStatisticOfThreeGroups()
        {
            var anova = new OneWayAnovaModel(ThreeGroups(), "y", "g");
            anova.Fit();
            // F = (54 / 2) / (6 / 6) = 27; P(F(2, 6) > 27) = (1 + 2 * 27 / 6)^-3 = 0.001.
            Assert.Equal(27.0, anova.FStatistic, 10);
            Assert.Equal(0.001, anova.PValue, 10);
            Assert.Equal(new[] { 2.0, 5, 8 }, anova.Cells.Select(c => c.Mean).ToArray());
        }

        [Fact]
        public void ModelInput_DiscardsObservationsWithMissingValuesListwise()
        {
            // A missing response in an extra row of group a: the row is left out, and the analysis is that of the
            // nine complete rows.
            var anova = new OneWayAnovaModel(ThreeGroups(double.NaN), "y", "g");
            anova.Fit();
            Assert.Equal(27.0, anova.FStatistic, 10);
            Assert.Equal(8, anova.DegreesOfFreedom);
            Assert.Equal(3, anova.Cells[0].Count);
        }
    }
}
