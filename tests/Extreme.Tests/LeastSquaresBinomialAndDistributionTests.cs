using System;
using Extreme.Mathematics;
using Extreme.Statistics.Distributions;
using Xunit;

namespace Extreme.Tests
{
    public class LeastSquaresBinomialAndDistributionTests
    {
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
