using System;
using System.Linq;
using Extreme.Mathematics;
using Extreme.Statistics;
using Extreme.Statistics.Multivariate;
using Extreme.Statistics.Random;
using Xunit;

namespace Extreme.Tests
{
    public class KernelDensityLinkAndKMeansTests
    {
        [Fact]
        public void KernelDensity_AtValues_TakesTheIndexOfTheValues()
        {
            // Four sorted samples with keys, densities asked at two keyed values. Triangular kernel, bandwidth 1:
            // at 0.5 the samples 0 and 1 each add 0.5, so the density is 1 / 4; the same holds at 2.5.
            var triangle = new Kernel(a => Math.Max(1 - Math.Abs(a), 0), new Interval<double>(-1, 1));
            var input = Vector.Create(0.0, 1.0, 2.0, 3.0);
            input.Index = Extreme.DataAnalysis.Index.Create(new[] { "a", "b", "c", "d" });
            var values = Vector.Create(0.5, 2.5);
            values.Index = Extreme.DataAnalysis.Index.Create(new[] { 0.5, 2.5 });
            var density = KernelDensity.Estimate(input, triangle, values, 1.0);
            Assert.Equal(new[] { 0.25, 0.25 }, density.ToArray());
            Assert.NotNull(density.Index);
            Assert.Equal(2, density.Index.Length);
            Assert.Equal(new object[] { 0.5, 2.5 }, density.Index.Cast<object>().ToArray());
        }

        [Fact]
        public void NegativeBinomialLink_IsLogOfMuOverMuPlusOneOverK_WithOneOverTheVarianceAsDerivative()
        {
            // k = 2: l(mu) = ln(mu / (mu + 1/2)), whose inverse is 1 / (k (e^-eta - 1)).
            var link = LinkFunction.NegativeBinomial(2);
            Assert.Equal(Math.Log(1.0 / 1.5), link.ValueAt(1.0), 12);
            Assert.Equal(Math.Log(2.0 / 2.5), link.ValueAt(2.0), 12);
            Assert.Equal(2.0, link.Inverse(link.ValueAt(2.0)), 10);
            // V(mu) = mu (1 + 2 mu), so l'(2) = 1 / (2 * 5) = 0.1 and l'(3) = 1 / 21.
            Assert.Equal(0.1, link.DerivativeAt(2.0), 12);
            Assert.Equal(1.0 / 21, link.DerivativeAt(3.0), 12);
        }

        [Fact]
        public void OddsPowerZero_SecondDerivativeIsTheLogitOne()
        {
            // p = 0 is the logit: l''(x) = -1/x^2 + 1/(1-x)^2, at x = 0.25: -16 + 16/9.
            var link = LinkFunction.OddsPower(0);
            Assert.Equal(-16 + 16.0 / 9, link.SecondDerivativeAt(0.25, link.DerivativeAt(0.25)), 10);
            Assert.Equal(-16 + 16.0 / 9, LinkFunction.Logit.SecondDerivativeAt(0.25, LinkFunction.Logit.DerivativeAt(0.25)), 10);
        }

        [Fact]
        public void KMeans_EachCenterIsTheMeanOfItsMembers()
        {
            // A group far from two groups near each other: the far cluster's members stay put while the
            // near ones trade points. At convergence every center is the mean of its members.
            var x = new double[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 100, 101, 103 };
            var data = Matrix.Create(x.Length, 1, x, MatrixElementOrder.ColumnMajor);
            foreach (var method in new[] { KMeansInitializationMethod.RandomCenters, KMeansInitializationMethod.KMeansPlusPlus })
            {
                for (int seed = 1; seed <= 20; seed++)
                {
                    var kmeans = new KMeansClusterAnalysis(data, 3)
                    {
                        RandomNumberGenerator = new MersenneTwister(seed),
                        InitializationMethod = method
                    };
                    kmeans.Fit();
                    foreach (var cluster in kmeans.Clusters)
                    {
                        double mean = cluster.MemberIndexes.ToArray().Average(i => x[i]);
                        Assert.Equal(mean, cluster.Center[0], 9);
                    }
                }
            }
        }

        [Fact]
        public void KMeans_OneClusterHasAZeroClusterDistance()
        {
            // Center (4, 4): every point is in cluster 0, at distances sqrt(13), sqrt(2), sqrt(5), sqrt(18).
            var kmeans = new KMeansClusterAnalysis(Matrix.Create(new double[,] { { 1, 2 }, { 3, 5 }, { 5, 2 }, { 7, 7 } }), 1);
            kmeans.Fit();
            Assert.Equal(new[] { 0, 0, 0, 0 }, kmeans.Predictions.ToArray());
            Assert.Equal(Math.Sqrt(18), kmeans.GetDistancesToCenters()[3], 12);
            var distances = kmeans.GetClusterDistances();
            Assert.Equal(1, distances.RowCount);
            Assert.Equal(0.0, distances[0, 0]);
        }
    }
}
