using System;
using Extreme.Mathematics;
using Extreme.Statistics.Distributions;
using Xunit;

namespace Extreme.Tests
{
    public class DistributionFunctionsAndSymbolicTests
    {
        [Fact]
        public void ExponentialDistribution_MomentFunctionAndDistributionFunction()
        {
            var exponential = new ExponentialDistribution(2.0);
            Assert.Equal(1 - Math.Exp(-1.5), exponential.DistributionFunction(3.0), 10);
            Assert.Equal(exponential.DistributionFunction(3.0), exponential.MomentFunction(0, 3.0), 12);
            Assert.Throws<ArgumentOutOfRangeException>(() => exponential.MomentFunction(-1, 3.0));
        }

        [Fact]
        public void ContinuousUniformDistribution_MomentFunctionIntegratesOverInterval()
        {
            var uniform = new ContinuousUniformDistribution(2.0, 6.0);
            // First moment up to x = 4: integral of t/4 from 2 to 4 = (16 - 4) / 8.
            Assert.Equal(1.5, uniform.MomentFunction(1, 4.0), 10);
            Assert.Equal(0.5, uniform.DistributionFunction(4.0), 12);
            Assert.Throws<ArgumentOutOfRangeException>(() => uniform.MomentFunction(-1, 4.0));
        }

        [Fact]
        public void SymbolicMath_DerivativeOfAnExpression()
        {
            var derivative = SymbolicMath.GetDerivative(x => Math.Sin(x) * x);
            Assert.Equal(Math.Cos(2.0) * 2 + Math.Sin(2.0), derivative(2.0), 10);
        }
    }
}
