using System;
using System.Linq;
using Extreme.Mathematics;
using Extreme.Mathematics.Curves;
using Xunit;

namespace Extreme.Tests
{
    public class CoreArraysAndMatricesMendsTests39
    {
        [Fact]
        public void AkimaSpline_WhereBothWeightsVanish_AveragesTheTwoAdjacentSecants()
        {
            // Slope 1 on [0,3], slope 2 on [3,6]: at x = 3 both Akima weights are zero, so the
            // slope is the mean of the secants on either side of the node.
            var x = new double[] { 0, 1, 2, 3, 4, 5, 6 };
            var y = new double[] { 0, 1, 2, 3, 5, 7, 9 };
            var spline = CubicSpline.CreateAkima(x, y);
            Assert.Equal(1.5, spline.SlopeAt(3), 12);
            Assert.Equal(1.0, spline.SlopeAt(2), 12);
            Assert.Equal(2.0, spline.SlopeAt(4), 12);
        }

        [Fact]
        public void ElementaryMaxAndMin_WithOneNaN_ReturnNaN()
        {
            Assert.True(double.IsNaN(Elementary.Max(1.0, double.NaN)));
            Assert.True(double.IsNaN(Elementary.Max(double.NaN, 1.0)));
            Assert.True(double.IsNaN(Elementary.Min(1.0, double.NaN)));
            Assert.True(double.IsNaN(Elementary.Min(double.NaN, 1.0)));
            Assert.True(float.IsNaN(Elementary.Max(1.0f, float.NaN)));
            Assert.True(float.IsNaN(Elementary.Min(float.NaN, 1.0f)));
            Assert.Equal(2.0, Elementary.Max(1.0, 2.0));
            Assert.Equal(1.0, Elementary.Min(1.0, 2.0));
        }

        [Fact]
        public void ElementaryPowers_WithEndNotAboveStart_YieldsNothing()
        {
            Assert.Empty(Elementary.Powers(2.0, 3, 1).Take(5));
            Assert.Empty(Elementary.Powers(2.0, 0).Take(5));
            Assert.Equal(new double[] { 0.25, 0.5, 1, 2 }, Elementary.Powers(2.0, -2, 2).ToArray());
        }

        [Fact]
        public void DecimalExp_NearTheBounds_DoesNotOverflow()
        {
            decimal large = DecimalMath.Exp(66m);
            Assert.Equal(1.0, (double)large / Math.Exp(66), 10);
            decimal small = DecimalMath.Exp(-66m);
            Assert.True(small >= 0m && small < 1e-27m);
            Assert.Equal(1.0, (double)DecimalMath.Exp(-3m) / Math.Exp(-3), 12);
        }
    }
}
