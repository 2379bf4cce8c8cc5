using System;
using System.Linq;
using Extreme.DataAnalysis;
using Extreme.DataAnalysis.Models;
using Extreme.Mathematics;
using Extreme.Mathematics.Curves;
using Extreme.Statistics;
using Extreme.Statistics.Distributions;
using Extreme.Statistics.Multivariate;
using Extreme.Statistics.Tests;
using Extreme.Statistics.TimeSeriesAnalysis;
using Xunit;

namespace Extreme.Tests
{
    public class RegressionGarchAndOutlierTests
    {
        // Hours studied and pass (1) or fail (0) of 20 students. The maximum likelihood fit is
        // logit p = -4.0777 + 1.5046 hours (standard errors 1.7610, 0.6287), log-likelihood -8.0299 against
        // 20 ln 0.5 for the constant alone, so the likelihood ratio statistic is 11.666 on 1 degree of freedom.
        static readonly double[] Hours = { 0.50, 0.75, 1.00, 1.25, 1.50, 1.75, 1.75, 2.00, 2.25, 2.50, 2.75, 3.00, 3.25, 3.50, 4.00, 4.25, 4.50, 4.75, 5.00, 5.50 };
        static readonly double[] Pass = { 0, 0, 0, 0, 0, 0, 1, 0, 1, 0, 1, 0, 1, 0, 1, 1, 1, 1, 1, 1 };

        [Fact]
        public void LogisticRegression_BinaryFitFromDataFrame()
        {
            var frame = new DataFrame<long, string>().AddColumn("hours", Vector.Create(Hours)).AddColumn("pass", Vector.Create(Pass));
            var model = new LogisticRegressionModel(frame, "pass", "hours");
            model.Fit();

            Assert.Equal(-4.0777134, model.Parameters[0].Value, 6);
            Assert.Equal(1.5046454, model.Parameters[1].Value, 6);
            Assert.Equal(1.760994, model.Parameters[0].StandardError, 4);
            Assert.Equal(0.628721, model.Parameters[1].StandardError, 4);
            Assert.Equal(-8.029878, model.LogLikelihood, 5);
            Assert.Equal(11.66613, model.GetLikelihoodRatioTest().Statistic, 4);
            // P(pass | 2 hours) = 1 / (1 + exp(4.0777 - 2 * 1.5046)) = 0.2557, from the input feature alone.
            var p = model.PredictProbabilities(Vector.Create(2.0));
            Assert.Equal(0.255703, p[1], 5);
            Assert.Equal(1.0, p[0] + p[1], 12);
            Assert.Equal(0, model.Predict(Vector.Create(2.0)));
            Assert.Equal(1, model.Predict(Vector.Create(4.0)));
        }

        [Fact]
        public void LogisticRegression_NominalFitAgainstTheLastCategory()
        {
            // Three categories; log(p_a / p_c) = 7.6667 - 1.20886 x and log(p_b / p_c) = 3.86799 - 0.389641 x at the
            // maximum likelihood -8.09859; the constant-only model has log-likelihood sum n_k ln(n_k / n) = -12.93068.
            var y = Vector.Create("a", "a", "b", "a", "a", "b", "c", "b", "b", "c", "b", "c").AsCategorical();
            var x = Vector.Create(1.0, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12);
            var model = new LogisticRegressionModel(y, new[] { x }, null, LogisticRegressionMethod.Nominal);
            model.Fit();

            var expected = new[] { 7.666733, -1.208861, 3.867990, -0.389641 };
            for (int i = 0; i < 4; i++)
                Assert.Equal(expected[i], model.ParameterValues[i], 4);
            Assert.Equal(0.631263, model.Parameters[1].StandardError, 4);
            Assert.Equal(-8.098593, model.LogLikelihood, 5);
            Assert.Equal(-12.930676, model.GetBaseLogLikelihood(), 5);
            var p = model.PredictProbabilities(Vector.Create(6.5));
            Assert.Equal(new[] { 0.146824, 0.675476, 0.177700 }, p.ToArray().Select(v => Math.Round(v, 6)).ToArray());
            Assert.Equal(1, model.Predict(Vector.Create(6.5)));
        }

        // Values of a GARCH(1, 1) process (by default 300, omega = 0.1, alpha = 0.15, beta = 0.75), driven by normal variates
        // made by Box-Muller from a 64-bit linear congruential generator.
        static Vector<double> GarchSeries(ulong state = 12345, int n = 300, double omega = 0.1, double alpha = 0.15, double beta = 0.75)
        {
            Func<double> uniform = () =>
            {
                state = unchecked(state * 6364136223846793005UL + 1442695040888963407UL);
                return ((state >> 11) + 0.5) / (1UL << 53);
            };
            var z = new double[n];
            for (int i = 0; i < z.Length; i += 2)
            {
                double r = Math.Sqrt(-2 * Math.Log(uniform())), angle = 2 * Math.PI * uniform();
                z[i] = r * Math.Cos(angle);
                z[i + 1] = r * Math.Sin(angle);
            }
            var u = new double[z.Length];
            double h = omega / (1 - alpha - beta);
            for (int t = 0; t < u.Length; t++)
            {
                if (t > 0) h = omega + alpha * u[t - 1] * u[t - 1] + beta * h;
                u[t] = Math.Sqrt(h) * z[t];
            }
            return Vector.Create(u);
        }

        [Fact]
        public void Garch_MaximumLikelihoodFitOfAGarch11Series()
        {
            // The maximum of the normal likelihood (pre-sample shock and variance at the mean square), found
            // independently: omega = 0.2340896, alpha = 0.0946018, beta = 0.5849016, log-likelihood -377.38968.
            var model = new GarchModel(GarchSeries(), 1, 1);
            model.Fit();
            Assert.Equal(0.2340896, model.Constant.Value, 4);
            Assert.Equal(0.0946018, model.ArchParameters[0].Value, 4);
            Assert.Equal(0.5849016, model.GarchParameters[0].Value, 4);
            Assert.Equal(-377.38968, model.LogLikelihood, 4);
            // The one-step variance forecast follows the fitted recursion from the unconditional variance.
            double v = 0.2340896 / (1 - 0.0946018 - 0.5849016);
            Assert.Equal(0.2340896 + (0.0946018 + 0.5849016) * v, model.Forecast(1)[0], 3);
        }

        [Fact]
        public void Garch_FitOfALongerSeriesReachesTheMaximumLikelihood()
        {
            // The ARCH start is the AR coefficient of u² less beta; with beta left in, alpha + beta started above 1 and
            // the fit ended at zero with a NaN likelihood. Maximum: omega 0.1344, alpha 0.2269, beta 0.6596, -563.147.
            var model = new GarchModel(GarchSeries(2024, 400, 0.2, 0.2, 0.6), 1, 1);
            model.Fit();
            Assert.Equal(0.134, model.Constant.Value, 0.01);
            Assert.Equal(0.227, model.ArchParameters[0].Value, 0.01);
            Assert.Equal(0.660, model.GarchParameters[0].Value, 0.02);
            Assert.Equal(-563.1, model.LogLikelihood, 0.1);
        }

        [Fact]
        public void LogisticRegression_MethodFollowsTheNumberOfCategories()
        {
            var three = Vector.Create("a", "b", "c", "a").AsCategorical();
            var x = Vector.Create(1.0, 2, 3, 4);
            // A binary regression needs a response with exactly two categories.
            Assert.Throws<ArgumentException>(() => new LogisticRegressionModel(three, new[] { x }, null, LogisticRegressionMethod.Binary));
            // The default (automatic) method is binary for two categories and nominal for more.
            var binary = new LogisticRegressionModel(Vector.Create(Pass), Matrix.Create(Vector.CreateConstant(20, 1.0), Vector.Create(Hours)));
            binary.Fit();
            Assert.Equal(LogisticRegressionMethod.Binary, binary.Method);
            Assert.Equal(-4.0777134, binary.ParameterValues[0], 6);
            var nominal = new LogisticRegressionModel(Vector.Create(0.0, 0, 1, 0, 0, 1, 2, 1, 1, 2, 1, 2),
                Matrix.Create(Vector.CreateConstant(12, 1.0), Vector.Create(1.0, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12)));
            nominal.Fit();
            Assert.Equal(LogisticRegressionMethod.Nominal, nominal.Method);
            Assert.Equal(4, nominal.ParameterValues.Length);
        }

        [Fact]
        public void GrubbsTest_FlagsTheOutlierOfTheTensileData()
        {
            // The NIST handbook's example: G = 2.4688 beyond the two-sided 5 % critical value 2.1266 for 8 observations.
            var test = new GrubbsTest(Vector.Create(199.31, 199.53, 200.19, 200.82, 201.92, 201.95, 202.18, 245.57));
            Assert.Equal(2.468765, test.Statistic, 5);
            Assert.Equal(2.1266, test.GetUpperCriticalValue(0.05), 3);
            Assert.True(test.Reject(0.05));
        }

        [Fact]
        public void GeneralizedEsdTest_FindsThreeOutliers()
        {
            // Rosner's 54 observations (NIST handbook): R1..R3 = 3.119, 2.943, 3.179 against critical values 3.159,
            // 3.151, 3.144, so three outliers: 6.01, 5.42 and 5.34, the last three values.
            var sample = Vector.Create(-0.25, 0.68, 0.94, 1.15, 1.20, 1.26, 1.26, 1.34, 1.38, 1.43, 1.49, 1.49, 1.55, 1.56,
                1.58, 1.65, 1.69, 1.70, 1.76, 1.77, 1.81, 1.91, 1.94, 1.96, 1.99, 2.06, 2.09, 2.10, 2.14, 2.15, 2.23, 2.24,
                2.26, 2.35, 2.37, 2.40, 2.47, 2.54, 2.62, 2.64, 2.90, 2.92, 2.92, 2.93, 3.21, 3.26, 3.30, 3.59, 3.68, 4.30,
                4.64, 5.34, 5.42, 6.01);
            var test = new GeneralizedEsdTest(sample, 10);
            Assert.Equal(3, test.NumberOfOutliers);
            Assert.Equal(new[] { 3.118906, 2.942973, 3.179424 }, test.Statistics.ToArray().Take(3).Select(r => Math.Round(r, 6)).ToArray());
            Assert.Equal(new[] { 51, 52, 53 }, test.GetOutlierIndexes().ToArray().OrderBy(i => i).ToArray());
        }

        [Fact]
        public void TwoSampleKolmogorovSmirnovTest_LargestGapOfTheEmpiricalDistributions()
        {
            // 1..10 against 6..15: the empirical distributions are 0.5 apart at 5; with 10 * 10 / 20 = 5 the
            // asymptotic p-value is Q(0.5 sqrt 5) = 0.164079.
            var test = new TwoSampleKolmogorovSmirnovTest(Vector.Create(1.0, 2, 3, 4, 5, 6, 7, 8, 9, 10),
                Vector.Create(6.0, 7, 8, 9, 10, 11, 12, 13, 14, 15));
            Assert.Equal(0.5, test.Statistic, 12);
            Assert.Equal(0.164079, test.PValue, 5);
        }

        [Fact]
        public void McNemarAndStuartMaxwell_MarginalHomogeneityOfPairedCategories()
        {
            // 86 pairs change from "no" to "yes" and 150 back: chi-square (86 - 150)^2 / 236 = 17.356 on 1 degree of
            // freedom, 16.818 with the continuity correction.
            var before = Enumerable.Range(0, 1600).Select(i => i < 794 + 86 ? "no" : "yes").ToList();
            var after = Enumerable.Range(0, 1600).Select(i => i < 794 || (i >= 880 && i < 880 + 150) ? "no" : "yes").ToList();
            var mcNemar = HypothesisTests.McNemarTest(before, after);
            Assert.Equal(17.355932, mcNemar.Statistic, 5);
            Assert.Equal(3.0993e-5, mcNemar.PValue, 8);
            Assert.Equal(16.817797, HypothesisTests.McNemarTest(before, after, true).Statistic, 5);

            // A 3 x 3 table (rows: first rating, columns: second): Fleiss and Everitt's closed form gives 13.7647 on 2
            // degrees of freedom.
            var table = new[,] { { 20, 10, 5 }, { 3, 30, 15 }, { 0, 5, 40 } };
            var first = new System.Collections.Generic.List<string>();
            var second = new System.Collections.Generic.List<string>();
            string[] names = { "a", "b", "c" };
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    for (int c = 0; c < table[i, j]; c++) { first.Add(names[i]); second.Add(names[j]); }
            var stuartMaxwell = HypothesisTests.StuartMaxwellTest(Vector.Create(first.ToArray()).AsCategorical(), Vector.Create(second.ToArray()).AsCategorical());
            Assert.Equal(13.764706, stuartMaxwell.Statistic, 5);
            Assert.Equal(0.00102573, stuartMaxwell.PValue, 7);
        }

        [Fact]
        public void Grouping_AggregatesByValuePartitionAndPivot()
        {
            var values = Vector.Create(1.0, 2, 3, 4, 5, 6);
            // By value: the keys in ascending order, a = {2, 4}, b = {1, 3, 6}, c = {5}.
            var byKey = values.AggregateBy(Grouping.ByValue(new[] { "b", "a", "b", "a", "c", "b" }), Aggregators.Mean);
            Assert.Equal(new[] { "a", "b", "c" }, byKey.Index.Cast<string>().ToArray());
            Assert.Equal(new[] { 3.0, 10.0 / 3, 5 }, byKey.ToArray());
            // Partitions of 4: {1, 2, 3, 4} and {5, 6}, keyed by their first offsets.
            var partitions = values.AggregateBy(Grouping.Partition(6, 4), Aggregators.Mean);
            Assert.Equal(new[] { 2.5, 5.5 }, partitions.ToArray());
            Assert.Equal(new[] { 0, 4 }, partitions.Index.Cast<int>().ToArray());
            // Cross tabulation: x has two 1s and one 2, y one of each.
            var counts = Grouping.Pivot(new[] { "x", "y", "x", "x", "y" }, new[] { 1, 1, 2, 1, 2 }).GetCounts();
            Assert.Equal(new[] { 2.0, 1 }, counts.GetColumn<double>(1).ToArray());
            Assert.Equal(new[] { 1.0, 1 }, counts.GetColumn<double>(2).ToArray());
        }

        [Fact]
        public void PiecewiseDistribution_LinearDistributionFunctionBetweenItsPoints()
        {
            // F = 0, 0.5, 0.75, 1 at 0, 1, 2, 4: densities 0.5, 0.25 and 0.125 on the three intervals, so the mean is
            // 0.25 + 0.375 + 0.75 = 1.375 and E[x^2] = 37 / 12.
            var distribution = new PiecewiseDistribution(0, 4, new[] { 1.0, 2 }, new[] { 0.5, 0.75 });
            Assert.Equal(0.875, distribution.DistributionFunction(3), 12);
            Assert.Equal(3.0, distribution.InverseDistributionFunction(0.875), 12);
            Assert.Equal(0.25, distribution.ProbabilityDensityFunction(1.5), 12);
            Assert.Equal(1.375, distribution.Mean, 12);
            Assert.Equal(37.0 / 12 - 1.375 * 1.375, distribution.Variance, 12);
        }

        [Fact]
        public void HierarchicalClusterAnalysis_SingleAndCompleteLinkage()
        {
            // Points 0, 1, 5, 6, 20: {0, 1} and {5, 6} merge at distance 1, then join at 4 (nearest members) or 6
            // (farthest), and 20 joins last at 14 or 20.
            var data = Matrix.Create(new double[,] { { 0 }, { 1 }, { 5 }, { 6 }, { 20 } });
            var single = new HierarchicalClusterAnalysis(data) { Standardize = false, DistanceMeasure = DistanceMeasures.EuclideanDistance };
            single.Fit();
            Assert.Equal(14.0, single.DendrogramRoot.DistanceMeasure, 12);
            Assert.Equal(4.0, single.DendrogramRoot.LeftChild.DistanceMeasure, 12);
            var complete = new HierarchicalClusterAnalysis(data)
            { Standardize = false, DistanceMeasure = DistanceMeasures.EuclideanDistance, LinkageMethod = LinkageMethod.Complete };
            complete.Fit();
            Assert.Equal(20.0, complete.DendrogramRoot.DistanceMeasure, 12);
            Assert.Equal(6.0, complete.DendrogramRoot.LeftChild.DistanceMeasure, 12);
            var three = single.GetClusterPartition(3);
            Assert.Equal(new[] { 0, 0, 1, 1, 2 }, three.GetMemberships().LevelIndexes.ToArray());
            Assert.Equal(new[] { 2, 3 }, three[1].MemberIndexes.ToArray());
        }

        [Fact]
        public void LinearRegression_LeverageVarianceInflationAndCoefficientOfVariation()
        {
            // y = 1 + 2 x1 + 3 x2 + e as in the fit test: the hat matrix diagonal is 0.4338 or 0.3162 (summing to the 3
            // parameters), corr(x1, x2) = 0.4364 gives both features a VIF of 1 / (1 - r^2) = 21 / 17, and the
            // coefficient of variation is 100 sqrt(1.6) / 9.5.
            var x1 = Vector.Create(0.0, 1, 2, 3, 4, 5, 6, 7);
            var x2 = Vector.Create(0.0, 0, 1, 1, 0, 0, 1, 1);
            var e = Vector.Create(1.0, -1, -1, 1, -1, 1, 1, -1);
            var y = Vector.Create(8, i => 1 + 2 * x1[i] + 3 * x2[i] + e[i]);
            var model = new LinearRegressionModel(y, new[] { x1, x2 });
            model.Fit();
            Assert.Equal(100 * Math.Sqrt(1.6) / 9.5, model.CoefficientOfVariation, 10);
            Assert.Equal(new[] { 0.4338235294, 0.3161764706, 0.4338235294, 0.3161764706 }, model.Leverage.ToArray().Take(4).Select(h => Math.Round(h, 10)).ToArray());
            Assert.Equal(3.0, model.Leverage.Sum(), 10);
            Assert.Equal(new[] { 0, 1.235294117647, 1.235294117647 }, model.VarianceInflationFactors.ToArray().Select(v => Math.Round(v, 12)).ToArray());
        }

        // y = b1 (1 - exp(-b2 x)), the model of NIST's Misra1a data set.
        sealed class Misra1aCurve : NonlinearCurve
        {
            public Misra1aCurve() : base(2) { }
            public override double ValueAt(double x) => Parameters[0] * (1 - Math.Exp(-Parameters[1] * x));
            public override void FillPartialDerivatives(double x, Extreme.Mathematics.LinearAlgebra.DenseVector<double> derivatives)
            {
                derivatives[0] = 1 - Math.Exp(-Parameters[1] * x);
                derivatives[1] = Parameters[0] * x * Math.Exp(-Parameters[1] * x);
            }
        }

        [Fact]
        public void NonlinearRegression_CertifiedValuesOfMisra1a()
        {
            // NIST's certified results: b1 = 238.94212918 (2.7070075241), b2 = 5.5015643181e-4 (7.2668688436e-6),
            // residual sum of squares 0.12455138894.
            var x = Vector.Create(77.6, 114.9, 141.1, 190.8, 239.9, 289.0, 332.8, 378.4, 434.8, 477.3, 536.8, 593.1, 689.1, 760.0);
            var y = Vector.Create(10.07, 14.73, 17.94, 23.93, 29.61, 35.18, 40.02, 44.82, 50.76, 55.05, 61.01, 66.40, 75.47, 81.78);
            var model = new NonlinearRegressionModel(y, x, new Misra1aCurve()) { InitialGuess = Vector.Create(250, 5e-4) };
            model.Fit();
            Assert.Equal(238.94212918, model.Parameters[0].Value, 5);
            Assert.Equal(5.5015643181e-4, model.Parameters[1].Value, 11);
            Assert.Equal(2.7070075241, model.Parameters[0].StandardError, 5);
            Assert.Equal(7.2668688436e-6, model.Parameters[1].StandardError, 12);
            Assert.Equal(0.12455138894, model.ResidualSumOfSquares, 8);
            Assert.Equal(238.94212918 * (1 - Math.Exp(-5.5015643181e-4 * 500)), model.Predict(500.0), 4);
        }

        [Fact]
        public void RegularizedRegression_LassoAndElasticNetShrinkOrthogonalCoefficients()
        {
            // Centered orthogonal features with mean square 1 and y = 3 + 2 x1 + 0.5 x2 + e (e orthogonal to both):
            // the lasso with penalty 1 soft-thresholds the least squares slopes to 1 and 0; the elastic net with ratio
            // 0.5 gives S(2, 0.5) / 1.5 = 1 and S(0.5, 0.5) / 1.5 = 0; the intercept is not penalized.
            var x1 = Vector.Create(1.0, -1, 1, -1);
            var x2 = Vector.Create(1.0, 1, -1, -1);
            var y = Vector.Create(4, i => 3 + 2 * x1[i] + 0.5 * x2[i] + 0.1 * x1[i] * x2[i]);
            var lasso = new RegularizedRegressionModel(y, x1, x2) { RegularizationParameter = 1 };
            lasso.Fit();
            Assert.Equal(new[] { 3.0, 1, 0 }, lasso.ParameterValues.ToArray().Select(b => Math.Round(b, 10)).ToArray());
            var elasticNet = new RegularizedRegressionModel(y, x1, x2) { RegularizationParameter = 1, RegularizationRatio = 0.5 };
            elasticNet.Fit();
            Assert.Equal(new[] { 3.0, 1, 0 }, elasticNet.ParameterValues.ToArray().Select(b => Math.Round(b, 10)).ToArray());
            var small = new RegularizedRegressionModel(y, x1, x2) { RegularizationParameter = 0.1 };
            small.Fit();
            Assert.Equal(new[] { 3.0, 1.9, 0.4 }, small.ParameterValues.ToArray().Select(b => Math.Round(b, 10)).ToArray());
        }

        [Fact]
        public void NonCentralStudentT_DistributionFunctionAndDensity()
        {
            // P(T <= t) = integral of Phi(t sqrt(u / nu) - delta) over the chi-square(nu) density of u, evaluated
            // independently by quadrature.
            var t10 = new NonCentralStudentTDistribution(10, 1.0);
            Assert.Equal(0.6695168482, t10.DistributionFunction(1.5), 9);
            Assert.Equal(0.0696016837, t10.DistributionFunction(-0.5), 9);
            Assert.Equal(0.3247437674, t10.ProbabilityDensityFunction(1.5), 8);
            var t5 = new NonCentralStudentTDistribution(5, 2.0);
            Assert.Equal(0.7311098435, t5.DistributionFunction(3.0), 9);
            Assert.Equal(3.0, t5.InverseDistributionFunction(0.7311098435), 6);
        }

        [Fact]
        public void LinearRegression_FormulaWithMinusOneFitsWithoutIntercept()
        {
            // Least squares through the origin: X'X = (204, 216; 216, 236), X'y = (325.6, 339.1), so b = (29 / 12, -0.775).
            var frame = new DataFrame<long, string>().AddColumn("y", Vector.Create(3.1, 4.9, 5.2, 8.1, 7.8, 10.9, 10.1, 11.2))
                .AddColumn("x1", Vector.Create(1.0, 2, 3, 4, 5, 6, 7, 8)).AddColumn("x2", Vector.Create(2.0, 1, 4, 3, 6, 5, 8, 9));
            var model = new LinearRegressionModel(frame, "y ~ x1 + x2 - 1", (string)null);
            model.Fit();
            Assert.Equal(new[] { Math.Round(29 / 12.0, 10), -0.775 }, model.ParameterValues.ToArray().Select(b => Math.Round(b, 10)).ToArray());
        }

        [Fact]
        public void PolynomialRegression_RecoversCubicCoefficients()
        {
            var x = Vector.Create(1.0, 2, 3, 4, 5, 6);
            var model = new PolynomialRegressionModel(Vector.Create(6, i => 1 - x[i] + 0.5 * Math.Pow(x[i], 3)), x, 3);
            model.Fit();
            Assert.Equal(new[] { 1.0, -1, 0, 0.5 }, model.ParameterValues.ToArray().Select(b => Math.Round(b, 8)).ToArray());
        }

        [Fact]
        public void Garch_MaximumLikelihoodFitOfAnArch1Series()
        {
            var model = new GarchModel(GarchSeries(77, 300, 0.5, 0.4, 0), 1);
            model.Fit();
            Assert.Equal(0.3872, model.Constant.Value, 4);
            Assert.Equal(0.4668, model.ArchParameters[0].Value, 4);
            Assert.Equal(-353.29, model.LogLikelihood, 2);
        }

        [Fact]
        public void ExponentialSmoothing_SingleFitReachesTheLeastSquaresWeight()
        {
            // With l0 = y0 and li = a y(i-1) + (1 - a) l(i-1) fitted to y1..y7, the sum of squares is least at a = 0.65479.
            var model = new ExponentialSmoothingModel(Vector.Create(3.0, 5, 4, 6, 5, 7, 6, 8), ExponentialSmoothingMethod.Single);
            model.Fit();
            Assert.Equal(0.65479, model.Parameters.Values[0], 4);
            Assert.Equal(7.35139, model.Forecast(1)[0], 4);
        }

        [Fact]
        public void TimeSeries_AutocovarianceIsDividedByTheLength()
        {
            // Deviations from the mean 5 have squares summing to 60 and lag-1 products summing to 27, over n = 10.
            var autocovariance = Vector.Create(1.0, 3, 2, 5, 4, 6, 5, 8, 7, 9).AutoCovarianceFunction(1);
            Assert.Equal(new[] { 6.0, 2.7 }, autocovariance.ToArray().Select(c => Math.Round(c, 12)).ToArray());
        }

        [Fact]
        public void HierarchicalClusterAnalysis_CentroidLinkageMergesAtTheCentroidDistance()
        {
            // The centroid of {0, 1, 5, 6} is 3, so 20 joins at the squared distance 17^2.
            var data = Matrix.Create(new double[,] { { 0 }, { 1 }, { 5 }, { 6 }, { 20 } });
            var centroid = new HierarchicalClusterAnalysis(data) { Standardize = false, LinkageMethod = LinkageMethod.Centroid };
            centroid.Fit();
            Assert.Equal(289.0, centroid.DendrogramRoot.DistanceMeasure, 10);
        }
    }
}
