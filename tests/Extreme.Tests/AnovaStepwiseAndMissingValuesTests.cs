using System;
using System.Linq;
using Extreme.DataAnalysis;
using Extreme.Mathematics;
using Extreme.Statistics;
using Extreme.Statistics.Multivariate;
using Extreme.Statistics.Tests;
using Extreme.Statistics.TimeSeriesAnalysis;
using Xunit;

namespace Extreme.Tests
{
    public class AnovaStepwiseAndMissingValuesTests
    {
        static DataFrame<long, string> UnbalancedGroups()
        {
            var y = new[] { 4.2, 5.1, 3.9, 4.8, 6.1, 5.8, 7.2, 6.6, 6.9, 7.0, 5.0, 4.4, 5.9 };
            var g = "aaaabbbbbbccc".Select(c => c.ToString()).ToArray();
            return new DataFrame<long, string>().AddColumn("y", Vector.Create(y)).AddColumn("g", Vector.Create(g));
        }

        [Fact]
        public void AnovaPostHoc_TukeyAndTukeyKramerOnUnbalancedGroups()
        {
            var anova = new OneWayAnovaModel(UnbalancedGroups(), "y", "g");
            anova.Fit();
            Assert.Equal(16.369, anova.FStatistic, 3);
            var kramer = anova.GetPostHocTest(AnovaPostHocTestType.TukeyKramer, 1, 0);
            Assert.Equal(7.7328, kramer.Statistic, 4);
            Assert.True(Math.Abs(0.000725 - kramer.PValue) < 2e-4);
            // Tukey: the harmonic mean of the counts 4, 6, 3 is 4, so q = 2.1 / sqrt(0.354 / 4).
            Assert.Equal(7.05907, anova.GetPostHocTest(AnovaPostHocTestType.Tukey, 1, 0).Statistic, 4);
        }

        [Fact]
        public void BartlettTest_DegreesOfFreedomFromGrouping()
        {
            var y = Vector.Create(4.2, 5.1, 3.9, 4.8, 6.1, 5.8, 7.2, 6.6, 6.9, 7.0, 5.0, 4.4, 5.9);
            var test = new BartlettTest(y, Grouping.ByValue("aaaabbbbbbccc".Select(c => c.ToString()).ToArray()));
            Assert.Equal(2.0, test.DegreesOfFreedom);
        }

        [Fact]
        public void LinearRegression_StepwiseSelectsOnlyX1()
        {
            var x1 = Vector.Create(0.76, 7.8, 4.38, 7.23, 9.78, 5.38, 5.01, 0.72, 2.68, 5.0, 6.79, 8.04, 3.81, 0.66, 2.88, 9.1, 2.13, 4.52, 9.31, 0.25);
            var x2 = Vector.Create(6.01, 9.5, 2.3, 5.48, 9.09, 1.33, 5.23, 7.5, 6.69, 4.68, 2.05, 4.91, 3.72, 4.77, 3.66, 8.38, 7.69, 3.14, 5.73, 2.76);
            var x3 = Vector.Create(4.53, 3.53, 6.57, 3.7, 4.59, 7.19, 4.13, 9.06, 1.8, 7.41, 4.22, 4.26, 6.34, 5.23, 4.15, 0.01, 0.92, 7.09, 5.24, 6.96);
            var y = Vector.Create(2.55, 16.68, 9.72, 15.37, 20.13, 11.91, 10.99, 2.8, 6.25, 10.43, 14.55, 17.59, 8.5, 2.05, 6.4, 18.88, 5.17, 9.69, 20.07, 1.42);
            var frame = new DataFrame<long, string>().AddColumn("x1", x1).AddColumn("x2", x2).AddColumn("x3", x3).AddColumn("y", y);
            foreach (var method in new[] { StepwiseRegressionMethod.ForwardStepwise, StepwiseRegressionMethod.ForwardSelection,
                StepwiseRegressionMethod.BackwardElimination, StepwiseRegressionMethod.BackwardStepwise })
                foreach (var criterion in new[] { StepwiseCriterion.Statistic, StepwiseCriterion.PValue })
                {
                    var model = new LinearRegressionModel(frame, "y", "x1", "x2", "x3");
                    model.StepwiseOptions = new StepwiseOptions { Method = method, Criterion = criterion };
                    model.Fit();
                    Assert.Equal(2, model.ParameterValues.Length);
                    Assert.Equal(0.8973, model.ParameterValues[0], 4);
                    Assert.Equal(2.0077, model.ParameterValues[1], 4);
                }
        }

        [Fact]
        public void LinkFunctionAndModelFamily_ReciprocalSquaredInverseAndBinomialLinks()
        {
            Assert.Equal(2.0, LinkFunction.ReciprocalSquared.Inverse(0.25), 12);
            Assert.True(ModelFamily.Binomial.IsLinkFunctionCompatible(ModelFamily.Binomial.CanonicalLinkFunction));
            Assert.True(ModelFamily.Binomial.IsLinkFunctionCompatible(LinkFunction.Probit));
        }

        [Fact]
        public void KMeans_OneClusterIsTheColumnMeans()
        {
            var kmeans = new KMeansClusterAnalysis(Matrix.Create(new double[,] { { 1, 2 }, { 3, 5 }, { 5, 2 }, { 7, 7 } }), 1);
            kmeans.Fit();
            Assert.Equal(new[] { 4.0, 4.0 }, kmeans.Centers[0].ToArray());
            var cluster = kmeans.Clusters[0];
            Assert.Equal(new[] { 0, 1, 2, 3 }, cluster.MemberIndexes.ToArray());
            // 13 + 2 + 5 + 18.
            Assert.Equal(38.0, cluster.SumOfSquares, 10);
        }

        [Fact]
        public void ExponentialSmoothing_SingleResultsAndFlatForecast()
        {
            var y = Vector.Create(3.0, 4.1, 3.8, 5.0, 4.6, 5.3, 5.1, 6.0, 5.7, 6.4, 6.1, 6.9);
            var model = new ExponentialSmoothingModel(y, ExponentialSmoothingMethod.Single);
            model.Fit();
            Assert.Equal(0.77928, model.ParameterValues[0], 4);
            Assert.Equal(4.96239, model.ResidualSumOfSquares, 4);
            Assert.True(Math.Abs(-11.72915 - model.LogLikelihood) < 1e-4);
            Assert.Equal(Math.Sqrt(4.96239 / 10), model.StandardError, 4);
            Assert.Equal(4.96239, model.Residuals.NormSquared(), 4);
            Assert.Equal(y[11], model.Predictions[10] + model.Residuals[10], 10);
            var forecast = model.Forecast(3);
            Assert.All(forecast.ToArray(), f => Assert.Equal(6.7308, f, 4));
        }

        [Fact]
        public void MissingValues_CovarianceMatrixActionsAndDiscard()
        {
            var m = Matrix.Create(new double[,] { { 1, 2, 3 }, { 2, double.NaN, 5 }, { 3, 5, 4 }, { 4, 4, double.NaN }, { 5, 7, 9 }, { 6, 8, 8 } });
            var pairwise = Stats.CovarianceMatrix(m, MultipleMissingValueAction.DiscardPairwise);
            var expected = new[,] { { 3.5, 4.3, 4.85 }, { 4.3, 5.7, 7.0 }, { 4.85, 7.0, 6.7 } };
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    Assert.Equal(expected[i, j], pairwise[i, j], 10);
            Assert.Throws<MissingValueException>(() => Stats.CovarianceMatrix(m, MultipleMissingValueAction.Fail));
            // Column means of the values present (5.2 and 5.8) over the rows where both are present: 21.24 / 3.
            var minimal = Stats.CovarianceMatrix(m, MultipleMissingValueAction.DiscardMinimal);
            Assert.Equal(7.08, minimal[2, 1], 10);
            Assert.Equal(5.7, minimal[1, 1], 10);
            Assert.Empty(Stats.ProcessMissingValues(new[] { double.NaN, double.NaN }, Extreme.DataAnalysis.MissingValueAction.Discard));
            Assert.Equal(0, Stats.ProcessMissingValues(Vector.Create(double.NaN, double.NaN), Extreme.DataAnalysis.MissingValueAction.Discard).Length);
        }
    }
}
