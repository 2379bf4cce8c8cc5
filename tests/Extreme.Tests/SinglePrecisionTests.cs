using System;
using System.Reflection;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra.Implementation;
using Xunit;
using Structure = Extreme.Mathematics.LinearAlgebra.MatrixStructure;

namespace Extreme.Tests
{
    public class SinglePrecisionTests
    {
        static T Make<T>(params object[] args)
        {
            return (T)Activator.CreateInstance(typeof(T), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, args, null);
        }

        // Upper triangle U = [[1, 2, 3], [0, 4, 5], [0, 0, 6]] in column-major order.
        static Array2D<float> UpperTriangle()
        {
            return new Array2D<float>(new float[] { 1, 0, 0, 2, 4, 0, 3, 5, 6 }, 0, 3);
        }

        [Fact]
        public void ManagedSingleTriangularMultiply_TransposedUpper_GivesUTransposeX()
        {
            // The managed kernels are internal; they are reached through their public base class.
            var type = typeof(ManagedLinearAlgebraOperationsOfSingle).Assembly.GetType("Extreme.ManagedSingleLinearAlgebraOperations", true);
            var ops = (LinearAlgebraOperations<float>)Activator.CreateInstance(type);

            var x = new float[] { 1, 1, 1 };
            ops.TriangularMultiplyInPlace(MatrixTriangle.Upper, TransposeOperation.Transpose, MatrixDiagonal.NonUnit, 3, UpperTriangle(), new ArraySlice<float>(x));
            Assert.Equal(new float[] { 1, 6, 14 }, x);

            // With a unit diagonal the stored diagonal is ignored: [1, 2 + 1, 3 + 5 + 1].
            x = new float[] { 1, 1, 1 };
            ops.TriangularMultiplyInPlace(MatrixTriangle.Upper, TransposeOperation.Transpose, MatrixDiagonal.Unit, 3, UpperTriangle(), new ArraySlice<float>(x));
            Assert.Equal(new float[] { 1, 3, 9 }, x);
        }

        [Fact]
        public void ComplexTan_LargeNegativeImaginaryPart_IsMinusI()
        {
            Complex<float> f = Complex<float>.Tan(new Complex<float>(0.5f, -100f));
            Assert.Equal(0f, f.Re, 5);
            Assert.Equal(-1f, f.Im, 5);
            Complex<double> d = Complex<double>.Tan(new Complex<double>(0.5, -800));
            Assert.Equal(0.0, d.Re, 10);
            Assert.Equal(-1.0, d.Im, 10);
        }

        [Fact]
        public void IntegerPower_SmallestIntExponent_ReturnsZeroOrInfinity()
        {
            var result = new float[2];
            Make<ManagedArrayFunctionsOfSingle>(true).Pow(2, new ArraySlice<float>(new float[] { 2f, 0.5f }), int.MinValue, new ArraySlice<float>(result));
            Assert.Equal(0f, result[0]);
            Assert.Equal(float.PositiveInfinity, result[1]);
            Assert.Equal(0.0, Elementary.Pow(2.0, int.MinValue));
            Assert.Equal(1.0, Elementary.Pow(-1.0, int.MinValue));
        }

        [Fact]
        public void GenericHermitianRankUpdate_ZeroBeta_OverwritesNaN()
        {
            var ops = new GenericLinearAlgebraOperations<double>();
            foreach (var triangle in new[] { MatrixTriangle.Upper, MatrixTriangle.Lower })
            {
                // C = A*A^H with A = [1; i]: C = [[1, -i], [i, 1]]; the old C holds only NaN.
                var a = new Array2D<Complex<double>>(new[] { new Complex<double>(1, 0), new Complex<double>(0, 1) }, 0, 2);
                var nan = new Complex<double>(double.NaN, double.NaN);
                var c = new Array2D<Complex<double>>(new[] { nan, nan, nan, nan }, 0, 2);
                ops.HermitianRankUpdate(triangle, TransposeOperation.NoTranspose, 2, 1, 1.0, a, 0.0, c);
                Assert.Equal(1.0, c[0, 0].Re);
                Assert.Equal(1.0, c[1, 1].Re);
                Complex<double> off = triangle == MatrixTriangle.Upper ? c[0, 1] : c[1, 0];
                Assert.False(double.IsNaN(off.Re) || double.IsNaN(off.Im));
            }
        }

        [Fact]
        public void GenericHermitianRankUpdate_ZeroAlpha_IgnoresNaNInA()
        {
            var ops = new GenericLinearAlgebraOperations<double>();
            var nan = new Complex<double>(double.NaN, double.NaN);
            foreach (var triangle in new[] { MatrixTriangle.Upper, MatrixTriangle.Lower })
            {
                foreach (var beta in new[] { 1.0, 2.0 })
                {
                    // With alpha zero, A is not read: C = beta*C on the chosen triangle.
                    var a = new Array2D<Complex<double>>(new[] { nan, nan }, 0, 2);
                    var c = new Array2D<Complex<double>>(new[] { new Complex<double>(1, 0), new Complex<double>(3, 0), new Complex<double>(3, 0), new Complex<double>(1, 0) }, 0, 2);
                    ops.HermitianRankUpdate(triangle, TransposeOperation.NoTranspose, 2, 1, 0.0, a, beta, c);
                    Assert.Equal(beta, c[0, 0].Re);
                    Assert.Equal(beta, c[1, 1].Re);
                    Complex<double> off = triangle == MatrixTriangle.Upper ? c[0, 1] : c[1, 0];
                    Assert.Equal(3 * beta, off.Re);
                    Assert.Equal(0.0, off.Im);
                }
            }
        }

        [Fact]
        public void GenericSparseProduct_Transposed_NonSquare_GivesATransposeX()
        {
            // A is 3 by 2 in compressed columns: column 0 = [1, 0, 2], column 1 = [0, 3, 0].
            var values = new double[] { 1, 2, 3 };
            var rows = new[] { 0, 2, 1 };
            var y = new double[] { 10, 10 };
            new GenericSparseLinearAlgebraOperations<double>().MultiplyAndAddInPlace(TransposeOperation.Transpose, 3, 2, 1.0,
                Structure.General, MatrixTriangle.Upper, MatrixDiagonal.NonUnit, values, rows, new[] { 0, 2 }, new[] { 2, 3 },
                new ArraySlice<double>(new double[] { 1, 1, 1 }), 0.5, new ArraySlice<double>(y));
            // A^T x = [3, 3], plus 0.5 * 10.
            Assert.Equal(new double[] { 8, 8 }, y);

            // With alpha 0 only beta scales y, over its k = 2 entries; the third is not part of y.
            y = new double[] { 10, 10, 99 };
            new GenericSparseLinearAlgebraOperations<double>().MultiplyAndAddInPlace(TransposeOperation.Transpose, 3, 2, 0.0,
                Structure.General, MatrixTriangle.Upper, MatrixDiagonal.NonUnit, values, rows, new[] { 0, 2 }, new[] { 2, 3 },
                new ArraySlice<double>(new double[] { 1, 1, 1 }), 0.5, new ArraySlice<double>(y));
            Assert.Equal(new double[] { 5, 5, 99 }, y);
        }

        [Fact]
        public void SparseSingle_IdentityStructureProductAndSolve_UseDiagonalAndAlpha()
        {
            var ops = new ManagedSparseLinearAlgebraOperationsOfSingle();
            // Diagonal 2 and 4, stored as one entry per column.
            var values = new float[] { 2, 4 };
            var rows = new[] { 0, 1 };
            var y = new float[2];
            ops.MultiplyAndAddInPlace(TransposeOperation.NoTranspose, 2, 2, 1f, Structure.Identity, MatrixTriangle.Upper, MatrixDiagonal.NonUnit,
                values, rows, new[] { 0, 1 }, new[] { 1, 2 }, new ArraySlice<float>(new float[] { 1, 1 }), 0f, new ArraySlice<float>(y));
            Assert.Equal(new float[] { 2, 4 }, y);

            // Solve U y = 2 x for U = [[2, 1], [0, 4]], x = [3, 4]: y = [2, 2] (without alpha it would be [1, 1]).
            var u = new float[] { 2, 1, 4 };
            var uRows = new[] { 0, 0, 1 };
            y = new float[2];
            ops.TriangularSolve(TransposeOperation.NoTranspose, 2, 2f, Structure.UpperTriangular, MatrixTriangle.Upper, MatrixDiagonal.NonUnit,
                u, uRows, new[] { 0, 1 }, new[] { 1, 3 }, new ArraySlice<float>(new float[] { 3, 4 }), new ArraySlice<float>(y));
            Assert.Equal(new float[] { 2f, 2f }, y);
        }

        [Fact]
        public void SparseSingle_UnitUpperTransposedSolve_UsesEveryStoredEntry()
        {
            // Unit upper U with only its off-diagonal 2 stored (column 1, row 0): U^T y = [1, 3] gives y = [1, 1].
            var y = new float[2];
            new ManagedSparseLinearAlgebraOperationsOfSingle().TriangularSolve(TransposeOperation.Transpose, 2, 1f, Structure.UpperTriangular,
                MatrixTriangle.Upper, MatrixDiagonal.Unit, new float[] { 2 }, new[] { 0 }, new[] { 0, 0 }, new[] { 0, 1 },
                new ArraySlice<float>(new float[] { 1, 3 }), new ArraySlice<float>(y));
            Assert.Equal(new float[] { 1, 1 }, y);
        }

        [Fact]
        public void ParallelSingle_UnitLowerTransposedSolve_RunsFromTheLastEntry()
        {
            // Unit lower L = [[1, 0, 0], [2, 1, 0], [3, 4, 1]] in column-major order: L^T y = [6, 5, 1] gives y = [1, 1, 1].
            var ops = (LinearAlgebraOperations<float>)Activator.CreateInstance(
                typeof(ManagedLapackOfSingle).Assembly.GetType("Extreme.ParallelLinearAlgebraOperationsOfSingle", true), 2);
            var y = new float[] { 6, 5, 1 };
            ops.TriangularSolveInPlace(MatrixTriangle.Lower, TransposeOperation.Transpose, MatrixDiagonal.Unit, 3,
                new Array2D<float>(new float[] { 1, 2, 3, 0, 1, 4, 0, 0, 1 }, 0, 3), new ArraySlice<float>(y));
            Assert.Equal(new float[] { 1, 1, 1 }, y);
        }
    }
}
