using System;
using System.Linq;
using Extreme.DataAnalysis;
using Extreme.Statistics;
using Extreme.Statistics.Multivariate;
using Extreme.Statistics.TimeSeriesAnalysis;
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

        [Fact]
        public void NegativeBinomialFamily_LogLikelihoodIsTheLogOfTheProbability()
        {
            // k = 2, mean 1.5, y = 3: Gamma(3.5) / (Gamma(0.5) 3!) * 0.25^0.5 * 0.75^3 = 0.06591796875.
            ModelFamily family = ModelFamily.NegativeBinomial(2);
            double logLikelihood = family.KernelLogLikelihood(3, 1.5, 1, 1) + family.RemainderLogLikelihood(3, 1.5, 1, 1);
            Assert.Equal(Math.Log(0.06591796875), logLikelihood, 10);
        }

        [Fact]
        public void KMeans_FindsTwoWellSeparatedClusters()
        {
            // Four points around (0, 0) and four around (10, 10), interleaved.
            var data = Matrix.Create(new double[,] {
                { 0, 0 }, { 10, 10 }, { 1, 0 }, { 11, 10 }, { 0, 1 }, { 10, 11 }, { 1, 1 }, { 11, 11 } });
            var kmeans = new KMeansClusterAnalysis(data, 2) { RandomNumberGenerator = new MersenneTwister(17) };
            kmeans.Fit();
            var clusters = kmeans.Clusters.OrderBy(c => c.Center[0]).ToArray();
            Assert.Equal(new[] { 0, 2, 4, 6 }, clusters[0].MemberIndexes.ToArray());
            Assert.Equal(new[] { 1, 3, 5, 7 }, clusters[1].MemberIndexes.ToArray());
            Assert.Equal(0.5, clusters[0].Center[0], 10);
            Assert.Equal(10.5, clusters[1].Center[1], 10);
            // The sum of squares is taken in the standardized coordinates ((x - mean) / range, range 11): 2 / 11^2.
            Assert.Equal(2.0 / 121, clusters[0].SumOfSquares, 12);
        }

        [Fact]
        public void LinearRegression_FromDataFrame_KnownCoefficients()
        {
            // y = 1 + 2 x1 + 3 x2 + e, with e orthogonal to 1, x1 and x2: least squares gives exactly (1, 2, 3) and the
            // residuals e (RSS 8 on 5 degrees of freedom); the model sum of squares is 234 of a total 242.
            var x1 = Vector.Create(0.0, 1, 2, 3, 4, 5, 6, 7);
            var x2 = Vector.Create(0.0, 0, 1, 1, 0, 0, 1, 1);
            var e = Vector.Create(1.0, -1, -1, 1, -1, 1, 1, -1);
            var y = Vector.Create(8, i => 1 + 2 * x1[i] + 3 * x2[i] + e[i]);
            var frame = new DataFrame<long, string>().AddColumn("x1", x1).AddColumn("x2", x2).AddColumn("y", y);

            var model = new LinearRegressionModel(frame, "y", "x1", "x2");
            model.Fit();

            var b = model.ParameterValues;
            Assert.Equal(1.0, b[0], 10);
            Assert.Equal(2.0, b[1], 10);
            Assert.Equal(3.0, b[2], 10);
            Assert.Equal(234.0 / 242, model.RSquared, 10);
            Assert.Equal(117 / 1.6, model.FStatistic, 8);
            Assert.Equal(Math.Sqrt(1.6), model.StandardError, 10);
            Assert.Equal(e.ToArray(), model.Residuals.ToArray().Select(r => Math.Round(r, 10)).ToArray());
        }

        [Fact]
        public void SimpleRegression_LineAndPowerCurve()
        {
            // Least squares line through (0, 3.1), (1, 4.9), (2, 7.1), (3, 8.9): slope 9.8 / 5 = 1.96, intercept 6 - 1.96 * 1.5.
            var line = new SimpleRegressionModel(Vector.Create(3.1, 4.9, 7.1, 8.9), Vector.Create(0.0, 1, 2, 3));
            line.Fit();
            Assert.Equal(3.06, line.ParameterValues[0], 10);
            Assert.Equal(1.96, line.ParameterValues[1], 10);
            // y = 2 x^1.5 is a line in the logarithms: the power kind recovers the scale 2 and the exponent 1.5.
            var x = Vector.Create(1.0, 2, 3, 4, 5);
            var power = new SimpleRegressionModel(Vector.Create(5, i => 2 * Math.Pow(x[i], 1.5)), x, SimpleRegressionKind.Power);
            power.Fit();
            Assert.Equal(54.0, power.Predict(9.0), 9);
        }

        [Fact]
        public void PolynomialRegression_RecoversQuadraticCoefficients()
        {
            var x = Vector.Create(0.0, 1, 2, 3, 4, 5);
            var model = new PolynomialRegressionModel(Vector.Create(6, i => 1 + 2 * x[i] + 3 * x[i] * x[i]), x, 2);
            model.Fit();
            Assert.Equal(new[] { 1.0, 2, 3 }, model.ParameterValues.ToArray().Select(b => Math.Round(b, 9)).ToArray());
            Assert.Equal(1 + 2 * 2.5 + 3 * 6.25, model.Predict(2.5), 9);
        }

        [Fact]
        public void PrincipalComponents_OfTwoCorrelatedVariables()
        {
            // Two standardized variables with correlation 0.8: the correlation matrix has eigenvalues 1.8 and 0.2, with
            // eigenvectors (1, 1) / sqrt 2 and (1, -1) / sqrt 2.
            var pca = new PrincipalComponentAnalysis(Matrix.Create(new double[,] { { 1, 2 }, { 2, 1 }, { 3, 4 }, { 4, 3 }, { 5, 5 } }));
            pca.Fit();
            Assert.Equal(0.9, pca.VarianceProportions[0], 12);
            Assert.Equal(0.1, pca.VarianceProportions[1], 12);
            Assert.Equal(Math.Sqrt(0.5), Math.Abs(pca.ComponentMatrix[1, 0]), 12);
        }

        [Fact]
        public void ExponentialSmoothing_FollowsALinearTrendWithFullWeight()
        {
            // On 1, 2, ..., 8 every one-step error of simple smoothing shrinks as the weight grows, so the fit takes
            // the largest weight, 1, and forecasts the last value.
            var model = new ExponentialSmoothingModel(Vector.Create(1.0, 2, 3, 4, 5, 6, 7, 8), ExponentialSmoothingMethod.Single);
            model.Fit();
            Assert.Equal(1.0, model.Parameters.Values[0], 6);
            Assert.Equal(8.0, model.Forecast(1)[0], 6);
        }

        [Fact]
        public void TimeSeries_AutocorrelationAndUnitRoot()
        {
            // The lag-1 autocorrelation of 1..10 is 0.7.
            Assert.Equal(0.7, Vector.Create(1.0, 2, 3, 4, 5, 6, 7, 8, 9, 10).AutocorrelationFunction(3)[1], 12);
            // Centered uniform noise has no unit root; its running sum (a random walk) has one.
            var random = new MersenneTwister(1);
            var noise = Vector.Create(200, i => random.NextDouble() - 0.5);
            Assert.True(new AugmentedDickeyFullerTest(noise, 1).Reject());
            Assert.False(new AugmentedDickeyFullerTest(noise.CumulativeSum(), 1).Reject());
        }

        [Fact]
        public void Distributions_BetaAndGumbel()
        {
            // I_0.5(2, 3) = 11/16; the Gumbel (largest) distribution function at its location is exp(-1).
            Assert.Equal(11.0 / 16, new Extreme.Statistics.Distributions.BetaDistribution(2, 3).DistributionFunction(0.5), 12);
            var gumbel = new Extreme.Statistics.Distributions.GumbelDistribution(0, 1);
            Assert.Equal(Math.Exp(-1), gumbel.DistributionFunction(0), 12);
            Assert.Equal(0.5772156649015329, gumbel.Mean, 12);
        }

        [Fact]
        public void AndersonDarling_StatisticAgainstTheStandardNormal()
        {
            // A^2 = -n - (1/n) sum (2i - 1) [ln F(x_i) + ln(1 - F(x_(n+1-i)))] = 0.177736 for these five values and N(0, 1).
            var test = new AndersonDarlingTest(Vector.Create(1.2, -0.5, 0.3, -1.5, 0.0), 0, 1);
            Assert.Equal(0.1777363669582641, test.Statistic, 9);
            Assert.False(test.Reject());
        }

        static readonly Vector<double> SampleX = Vector.Create(2.1, 3.4, 1.9, 5.6, 4.2, 3.3, 2.8, 4.9);
        static readonly Vector<double> SampleY = Vector.Create(1.8, 2.9, 2.5, 4.1, 3.0, 3.6, 2.2, 3.9);

        [Fact]
        public void Laplace_MaximumLikelihoodScaleIsMeanAbsoluteDeviationAroundMedian()
        {
            // Median 3.35; the mean of |x - 3.35| is 8 / 8 = 1.
            var laplace = new Statistics.Distributions.LaplaceDistribution(SampleX, Statistics.Distributions.EstimationMethod.MaximumLikelihood);
            Assert.Equal(3.35, laplace.LocationParameter, 12);
            Assert.Equal(1.0, laplace.ScaleParameter, 12);
        }

        [Fact]
        public void Skewness_SampleAndPopulationEstimates()
        {
            // g1 = sqrt(n) m3 / m2^1.5 = 0.29312; G1 = g1 sqrt(n(n - 1)) / (n - 2) = 0.36558.
            Assert.Equal(0.3655826748, Stats.Skewness(SampleX), 9);
            Assert.Equal(0.2931182390, Stats.PopulationSkewness(SampleX), 9);
        }

        [Fact]
        public void AverageAbsoluteDeviation_IsMeanOfAbsoluteDeviationsFromMean()
        {
            // Mean 4; |x - 4| = 3, 2, 1, 0, 6, whose mean is 2.4.
            Assert.Equal(2.4, Stats.AverageAbsoluteDeviation(Vector.Create(1.0, 2, 3, 4, 10)), 12);
        }

        [Fact]
        public void TTests_PairedAndPooledUnpaired()
        {
            var paired = HypothesisTests.PairedTTest(SampleX, SampleY, 0, HypothesisType.TwoTailed);
            Assert.Equal(2.0606352, paired.Statistic, 6);
            Assert.Equal(0.0783, paired.PValue, 4);
            var unpaired = HypothesisTests.UnpairedTTest(SampleX, SampleY, 0, true, HypothesisType.TwoTailed);
            Assert.Equal(0.9632564, unpaired.Statistic, 6);
            Assert.Equal(0.35176, unpaired.PValue, 5);
        }

        [Fact]
        public void OneSampleZTestOfProportion_TestsAgainstTheGivenProportion()
        {
            // (0.4 - 0.3) / sqrt(0.3 * 0.7 / 100) = 2.1822.
            var test = new OneSampleZTestOfProportion(100, 0.3) { SampleProportion = 0.4 };
            Assert.Equal(2.1821789, test.Statistic, 6);
            // From a sample: 4 of 10 values above 5, (0.4 - 0.3) / sqrt(0.3 * 0.7 / 10) = 0.6901.
            var fromSample = new OneSampleZTestOfProportion { Sample = Vector.Create(1.0, 7, 2, 8, 3, 9, 4, 6, 5, 0), Proportion = 0.3 };
            fromSample.SetCondition<double>(value => value > 5);
            Assert.Equal(0.6900656, fromSample.Statistic, 6);
        }

        [Fact]
        public void LogisticRegression_McFaddenPseudoRSquared()
        {
            // 1 - LL / LL0 = 1 - (-8.029878) / (20 ln 0.5) = 0.42077.
            var hours = Vector.Create(0.5, 0.75, 1, 1.25, 1.5, 1.75, 1.75, 2, 2.25, 2.5, 2.75, 3, 3.25, 3.5, 4, 4.25, 4.5, 4.75, 5, 5.5);
            var pass = Vector.Create(0.0, 0, 0, 0, 0, 0, 1, 0, 1, 0, 1, 0, 1, 0, 1, 1, 1, 1, 1, 1);
            var model = new LogisticRegressionModel(new DataFrame<long, string>().AddColumn("hours", hours).AddColumn("pass", pass), "pass", "hours");
            model.Fit();
            Assert.Equal(0.4207667, model.GetMcFaddenPseudoRSquared(), 6);
        }

        [Fact]
        public void LogisticRegression_BinaryProbabilitiesOfAFeatureMatrixWithoutIntercept()
        {
            var hours = Vector.Create(0.5, 0.75, 1, 1.25, 1.5, 1.75, 1.75, 2, 2.25, 2.5, 2.75, 3, 3.25, 3.5, 4, 4.25, 4.5, 4.75, 5, 5.5);
            var pass = Vector.Create(0.0, 0, 0, 0, 0, 0, 1, 0, 1, 0, 1, 0, 1, 0, 1, 1, 1, 1, 1, 1);
            var model = new LogisticRegressionModel(new DataFrame<long, string>().AddColumn("hours", hours).AddColumn("pass", pass), "pass", "hours");
            model.Fit();
            // Each row of the matrix gets the probabilities that the row alone gets: p = 1 / (1 + exp(-(b0 + b1 x))).
            var probabilities = model.PredictProbabilities(Matrix.Create(20, 1, (i, j) => hours[i]), Extreme.DataAnalysis.Models.ModelInputFormat.BaseFeatures);
            for (int i = 0; i < 20; i++)
            {
                var p = 1 / (1 + Math.Exp(-(model.ParameterValues[0] + model.ParameterValues[1] * hours[i])));
                Assert.Equal(p, probabilities[i, 1], 10);
                Assert.Equal(1 - p, probabilities[i, 0], 10);
            }
        }

        [Fact]
        public void LogisticRegression_NominalLikelihoodRatioTestDegreesOfFreedom()
        {
            // Three categories and one feature: 4 parameters against the 2 intercepts of the constant-only model, so
            // the statistic 2 (-8.098593 + 12.930676) = 9.664166 has 2 degrees of freedom and p = exp(-9.664166 / 2).
            var y = Vector.Create("a", "a", "b", "a", "a", "b", "c", "b", "b", "c", "b", "c").AsCategorical();
            var model = new LogisticRegressionModel(y, new[] { Vector.Create(1.0, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12) }, null, LogisticRegressionMethod.Nominal);
            model.Fit();
            var test = model.GetLikelihoodRatioTest();
            Assert.Equal(9.664166, test.Statistic, 5);
            Assert.Equal(Math.Exp(-test.Statistic / 2), test.PValue, 8);
        }

        [Fact]
        public void ChiSquareGoodnessOfFit_OnIntervalHistogram()
        {
            var normal = new Statistics.Distributions.NormalDistribution();
            var random = new MersenneTwister(1);
            var sample = Vector.Create(400, i => normal.Sample(random));
            var test = new ChiSquareGoodnessOfFitTest(Extreme.DataAnalysis.Histogram.CreateHistogram(sample, new IntervalIndex<double>(-3, 3, 6)), normal);
            // Sum over the unit bins of (o - e)^2 / e, e from the normal probability of each bin times the count in [-3, 3).
            double total = sample.Count(v => v >= -3 && v < 3), expected = 0;
            for (int k = -3; k < 3; k++)
            {
                double o = sample.Count(v => v >= k && v < k + 1), e = total * (normal.DistributionFunction(k + 1) - normal.DistributionFunction(k));
                expected += (o - e) * (o - e) / e;
            }
            Assert.Equal(expected, test.Statistic, 9);
        }

        [Fact]
        public void GeneralizedEsdTest_OutlierIndexesAsFirstCall()
        {
            // 4.0 lies furthest from the mean, then 15.0.
            var v = Vector.Create(10.1, 9.9, 10.0, 10.2, 9.8, 10.1, 9.9, 15.0, 4.0, 10.0, 10.3, 9.7);
            Assert.Equal(new[] { 8, 7 }, new GeneralizedEsdTest(v, 3).GetOutlierIndexes().ToArray());
            Assert.Equal(new[] { 8, 7 }, new GeneralizedEsdTest(v, 3).GetOutlierIndexes(0.05).ToArray());
            Assert.Equal(3, new GeneralizedEsdTest(v, 3).Statistics.Length);
        }
    }
}
