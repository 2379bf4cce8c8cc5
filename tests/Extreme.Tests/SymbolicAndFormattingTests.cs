using System;
using System.Globalization;
using System.Linq.Expressions;
using Extreme.Mathematics;
using Xunit;

namespace Extreme.Tests
{
    public class SymbolicAndFormattingTests
    {
        private class Cubic
        {
            public double ValueAt(double t) { return t * t * t; }
        }

        [Fact]
        public void SymbolicMath_DerivativesOfAtan2AndLogToABase()
        {
            // d/da atan2(a, b) = b / (a² + b²); d/db atan2(a, b) = -a / (a² + b²).
            Assert.Equal(0.5, SymbolicMath.GetDerivative(x => Math.Atan2(x, 1.0))(1.0), 10);
            Assert.Equal(-0.5, SymbolicMath.GetDerivative(x => Math.Atan2(1.0, x))(1.0), 10);
            // d/dy log_y 8 = -ln 8 / (y (ln y)²), at y = 2: -3 / (2 ln 2).
            Assert.Equal(-3 / (2 * Math.Log(2)), SymbolicMath.GetDerivative(y => Math.Log(8.0, y))(2.0), 10);
        }

        [Fact]
        public void SymbolicMath_DerivativeOfAnInstanceMethodIsComputedNumerically()
        {
            var cubic = new Cubic();
            Assert.Equal(12.0, SymbolicMath.GetDerivative(x => cubic.ValueAt(x))(2.0), 6);
        }

        [Fact]
        public void SymbolicMath_SimplifyMergesIntegerConstantFactors()
        {
            Expression<Func<int, int>> product = i => i * 2 * 3;
            Assert.Equal(30, SymbolicMath.Simplify(product).Compile()(5));
        }

        [Fact]
        public void BigInteger_NAndCWithPrecisionGiveDecimalPlaces()
        {
            var value = new BigInteger(1234567);
            Assert.Equal("1,234,567.00", value.ToString("N2", CultureInfo.InvariantCulture));
            Assert.Equal("¤1,234,567.000", value.ToString("C3", CultureInfo.InvariantCulture));
            Assert.Equal("00042", new BigInteger(42).ToString("D5", CultureInfo.InvariantCulture));
        }
    }
}
