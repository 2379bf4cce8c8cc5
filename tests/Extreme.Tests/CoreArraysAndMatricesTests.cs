using System;
using System.Linq;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.Curves;
using Xunit;

namespace Extreme.Tests
{
    public class CoreArraysAndMatricesTests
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
            // e^-60 = 8.7565e-27, which rounds once to ...88 at the 28th decimal place.
            Assert.Equal(0.0000000000000000000000000088m, DecimalMath.Exp(-60m));
        }
        [Fact]
        public void TriangularTransposedMultiplyAndSolve_UseTheWholeTriangle()
        {
            // Column-major U = [1 2 3; 0 4 5; 0 0 6]; the same array read as lower is L = U'.
            var stored = new double[] { 1, 0, 0, 2, 4, 0, 3, 5, 6 };
            var lowerStored = new double[] { 1, 2, 3, 0, 4, 5, 0, 0, 6 };
            var ops = CoreImplementations<double>.LinearAlgebra;

            var x = new double[] { 1, 1, 1 };
            ops.TriangularMultiplyInPlace(MatrixTriangle.Upper, TransposeOperation.Transpose, MatrixDiagonal.NonUnitDiagonal, 3, new Array2D<double>(stored, 0, 3), new ArraySlice<double>(x));
            Assert.Equal(new double[] { 1, 6, 14 }, x);

            x = new double[] { 1, 1, 1 };
            ops.TriangularMultiplyInPlace(MatrixTriangle.Upper, TransposeOperation.Transpose, MatrixDiagonal.UnitDiagonal, 3, new Array2D<double>(stored, 0, 3), new ArraySlice<double>(x));
            Assert.Equal(new double[] { 1, 3, 9 }, x);

            x = new double[] { 1, 1, 1 };
            ops.TriangularMultiplyInPlace(MatrixTriangle.Lower, TransposeOperation.Transpose, MatrixDiagonal.NonUnitDiagonal, 3, new Array2D<double>(lowerStored, 0, 3), new ArraySlice<double>(x));
            Assert.Equal(new double[] { 6, 9, 6 }, x);

            x = new double[] { 1, 1, 1 };
            ops.TriangularMultiplyInPlace(MatrixTriangle.Lower, TransposeOperation.Transpose, MatrixDiagonal.UnitDiagonal, 3, new Array2D<double>(lowerStored, 0, 3), new ArraySlice<double>(x));
            Assert.Equal(new double[] { 6, 6, 1 }, x);

            x = new double[] { 6, 9, 6 };
            ops.TriangularSolveInPlace(MatrixTriangle.Lower, TransposeOperation.Transpose, MatrixDiagonal.NonUnitDiagonal, 3, new Array2D<double>(lowerStored, 0, 3), new ArraySlice<double>(x));
            Assert.Equal(new double[] { 1, 1, 1 }, x);

            x = new double[] { 6, 6, 1 };
            ops.TriangularSolveInPlace(MatrixTriangle.Lower, TransposeOperation.Transpose, MatrixDiagonal.UnitDiagonal, 3, new Array2D<double>(lowerStored, 0, 3), new ArraySlice<double>(x));
            Assert.Equal(new double[] { 1, 1, 1 }, x);
        }
    }
}
