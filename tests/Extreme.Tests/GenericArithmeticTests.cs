using Extreme.Mathematics;
using Xunit;

namespace Extreme.Tests
{
    public class GenericArithmeticTests
    {
        [Fact]
        public void MathOfTDispatchesToTheArithmeticOfEachElementType()
        {
            Assert.Equal(3.0, Math<double>.Log(8.0, 2.0), 12);
            Assert.Equal(6, Math<int>.GreatestCommonDivisor(12, 18));
            Assert.Equal(5, Math<int>.GreatestCommonDivisor(0, 5));
            Assert.Equal(2.0, Math<double>.Max(-1.0, 2.0, 0.5));
        }

        [Fact]
        public void ElementaryFunctionsStayAccurateWhereTheNaiveFormulaLosesDigits()
        {
            // log(1 + x) for tiny x: the naive form returns 0 or a rounded value.
            Assert.Equal(1e-12, Elementary.Log1PlusX(1e-12), 1e-24);
            // hypot does not overflow where x*x does.
            Assert.Equal(5e200, Elementary.Hypot(3e200, 4e200), 1e188);
            Assert.Equal(1.0 / 8.0, Elementary.Pow(2.0, -3));
        }
    }
}
