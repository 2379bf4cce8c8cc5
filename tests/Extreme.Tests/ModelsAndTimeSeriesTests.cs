using System;
using System.Linq;
using Extreme.DataAnalysis;
using Extreme.Mathematics;
using Extreme.Statistics;
using Extreme.Statistics.Multivariate;
using Extreme.Statistics.TimeSeriesAnalysis;
using Xunit;

namespace Extreme.Tests
{
    public class ModelsAndTimeSeriesTests
    {
        [Fact]
        public void LinearRegression_ExternallyStudentizedResidualsAndDffitsUseTheDeletedResiduals()
        {
            var x1 = Vector.Create(0.0, 1, 2, 3, 4, 5, 6, 7);
            var x2 = Vector.Create(0.0, 0, 1, 1, 0, 0, 1, 1);
            var e = Vector.Create(1.0, -1, -1, 1, -1, 1, 1, -1);
            var y = Vector.Create(8, i => 1 + 2 * x1[i] + 3 * x2[i] + e[i]);
            var frame = new DataFrame<long, string>().AddColumn("x1", x1).AddColumn("x2", x2).AddColumn("y", y);
            var model = new LinearRegressionModel(frame, "y", "x1", "x2");
            model.Fit();

            var deleted = model.GetStudentizedDeletedResiduals();
            var external = model.GetExternallyStudentizedResiduals();
            var dffits = model.GetDffits();
            for (int i = 0; i < deleted.Length; i++)
            {
                double h = model.Leverage[i];
                Assert.Equal(deleted[i], external[i], 10);
                Assert.Equal(deleted[i] * Math.Sqrt(h / (1 - h)), dffits[i], 10);
            }
        }

        [Fact]
        public void CorrelationDistance_IsZeroForIdenticalAndTwoForOppositeVectors()
        {
            var x = Vector.Create(1.0, 2, 4, 3);
            Assert.Equal(0.0, DistanceMeasures.CorrelationDistance(x, x), 12);
            Assert.Equal(2.0, DistanceMeasures.CorrelationDistance(x, -x), 12);
        }

        [Fact]
        public void PrincipalComponents_InverseTransformWithFewerComponentsReturnsEveryVariable()
        {
            // The third variable is the sum of the first two, so two components rebuild the data exactly.
            var data = Matrix.Create(new double[,] { { 1, 2, 3 }, { 2, 1, 3 }, { 3, 5, 8 }, { 4, 3, 7 }, { 6, 5, 11 } });
            var pca = new PrincipalComponentAnalysis(data);
            pca.Fit();
            pca.NumberOfComponents = 2;
            var back = pca.InverseTransform(pca.Transform(data));
            Assert.Equal(3, back.ColumnCount);
            for (int i = 0; i < data.RowCount; i++)
                for (int j = 0; j < data.ColumnCount; j++)
                    Assert.Equal(data[i, j], back[i, j], 8);
        }

        [Fact]
        public void SimpleRegression_RegressionCurveAgreesWithPredict()
        {
            var x = Vector.Create(1.0, 2, 3, 4, 5);
            var through = new SimpleRegressionModel(Vector.Create(2.1, 3.9, 6.2, 7.9, 10.1), x, noIntercept: true);
            through.Fit();
            Assert.Equal(through.Predict(2.5), through.GetRegressionCurve().ValueAt(2.5), 10);

            var kinds = new[] { SimpleRegressionKind.Logarithmic, SimpleRegressionKind.Inverse, SimpleRegressionKind.Exponential };
            var y = Vector.Create(1.2, 2.9, 4.1, 4.8, 5.5);
            foreach (var kind in kinds)
            {
                var model = new SimpleRegressionModel(y, x, kind);
                model.Fit();
                Assert.Equal(model.Predict(2.5), model.GetRegressionCurve().ValueAt(2.5), 10);
            }
        }

        [Fact]
        public void SimpleRegression_RegressionCurveFollowsTheFitWhenNoInterceptIsClearedAfterConstruction()
        {
            // The features carry no intercept, so the fit has one parameter whatever NoIntercept says later.
            var x = Vector.Create(1.0, 2, 3, 4, 5);
            var model = new SimpleRegressionModel(Vector.Create(1.2, 2.9, 4.1, 4.8, 5.5), x,
                kind: SimpleRegressionKind.Exponential, noIntercept: true);
            model.NoIntercept = false;
            model.Fit();
            Assert.Equal(model.Predict(2.5), model.GetRegressionCurve().ValueAt(2.5), 10);
        }

        [Fact]
        public void TimeSeries_ThirdDifferenceAndLjungBoxQ()
        {
            // The third forward difference of i^3 is 6 everywhere.
            var cubes = Vector.Create(6, i => (double)(i * i * i));
            Assert.Equal(new[] { 6.0, 6, 6 }, cubes.Difference(3).ToArray().Select(v => Math.Round(v, 10)).ToArray());

            // Q(1) = n (n + 2) r1^2 / (n - 1).
            var series = Vector.Create(1.0, 3, 2, 5, 4, 6, 5, 8, 7, 9);
            int n = series.Length;
            double r1 = series.AutocorrelationFunction(1)[1];
            var info = series.GetAutocorrelationFunctionInfo(2, false, 0.95, true);
            Assert.Equal(n * (n + 2) * r1 * r1 / (n - 1), info.GetColumn<double>("Q")[1], 10);
            // At lag n the correlation is 0, so Q stays finite and equals Q at lag n - 1.
            var q = series.GetAutocorrelationFunctionInfo(n, false, 0.95, true).GetColumn<double>("Q");
            Assert.Equal(q[n - 1], q[n]);
        }

        [Fact]
        public void Garch_ForecastWithPreSampleVariancesWhenQExceedsP()
        {
            var series = Vector.Create(200, t => Math.Sin(1.3 * t) * (1 + 0.5 * Math.Cos(0.7 * t)));
            var model = new GarchModel(series, 1, 2);
            model.Fit();
            var a = model.ParameterValues;
            // One step: omega + alpha1 u(-1)^2 + alpha2 u(-2)^2 + beta1 h(-1), with p = 1 pre-sample variance.
            var forecast = model.Forecast(1, Vector.Create(0.5, -0.3), Vector.Create(0.8));
            Assert.Equal(a[0] + a[1] * 0.09 + a[2] * 0.25 + a[3] * 0.8, forecast[0], 10);
        }
    }
}
