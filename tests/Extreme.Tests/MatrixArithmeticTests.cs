using System;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Statistics;
using Xunit;

namespace Extreme.Tests
{
    public class MatrixArithmeticTests
    {
        static void AssertMatrix(double[,] expected, Matrix<double> actual)
        {
            for (int i = 0; i < expected.GetLength(0); i++)
                for (int j = 0; j < expected.GetLength(1); j++)
                    Assert.Equal(expected[i, j], actual[i, j], 4);
        }

        static M Fill<M, T>(M m, T[,] values) where M : Matrix<T>
        {
            for (int i = 0; i < values.GetLength(0); i++)
                for (int j = 0; j < values.GetLength(1); j++)
                    if (m.IsElementWritable(i, j)) m[i, j] = values[i, j];
            return m;
        }

        static readonly double[,] H = { { 2, 1, 0 }, { 1, 3, 1 }, { 0, 1, 4 } };

        [Fact]
        public void HermitianScaling_ScalesOffDiagonalOnce()
        {
            var h = Fill(Matrix.CreateHermitian<double>(3), H);
            AssertMatrix(new double[,] { { 4, 2, 0 }, { 2, 6, 2 }, { 0, 2, 8 } }, 2.0 * h);
            AssertMatrix(new double[,] { { -2, -1, 0 }, { -1, -3, -1 }, { 0, -1, -4 } }, -h);
            Assert.Equal(0.5, h.DivideInPlace(2.0)[0, 1], 10);
            Assert.Equal(1.0, h.MultiplyInPlace(2.0)[1, 2], 10);
            var f = Fill(Matrix.CreateHermitian<float>(3), new float[,] { { 2, 1, 0 }, { 1, 3, 1 }, { 0, 1, 4 } });
            Assert.Equal(-1f, (-f)[1, 0]);
            var c = Matrix.CreateHermitian<Complex<double>>(2);
            c[0, 0] = 2; c[0, 1] = new Complex<double>(1, 1); c[1, 1] = 3;
            Assert.Equal(new Complex<double>(2, 2), (2.0 * c)[0, 1]);
            Assert.Equal(new Complex<double>(2, -2), c.MultiplyInPlace(2.0)[1, 0]);
        }

        [Fact]
        public void SymmetricMapping_MapsOffDiagonalOnce()
        {
            var s = Fill(Matrix.CreateSymmetric<double>(3), H);
            AssertMatrix(new double[,] { { 4, 2, 0 }, { 2, 6, 2 }, { 0, 2, 8 } }, s.MapInPlace(x => 2 * x));
            var h = Fill(Matrix.CreateHermitian<double>(3), H);
            AssertMatrix(new double[,] { { 4, 2, 0 }, { 2, 6, 2 }, { 0, 2, 8 } }, h.MapInPlace(x => 2 * x));
            var e = Fill(Matrix.CreateSymmetric<double>(2), new[,] { { Math.E, Math.E * Math.E }, { Math.E * Math.E, Math.Pow(Math.E, 3) } });
            AssertMatrix(new double[,] { { 1, 2 }, { 2, 3 } }, Matrix.Log(e));
        }

        [Fact]
        public void TriangularOrDiagonalPlusDense_GivesTheSum()
        {
            var a = Matrix.Create(new double[,] { { 1, 2, 3 }, { 4, 5, 6 }, { 7, 8, 10 } });
            var v = new double[,] { { 1, 2, 3 }, { 4, 5, 6 }, { 7, 8, 9 } };
            var unit = new TriangularMatrix<double>(MatrixTriangle.Lower, 3, 3, MatrixDiagonal.UnitDiagonal);
            foreach (var t in new Matrix<double>[] { Fill(Matrix.CreateUpperTriangular<double>(3, 3), v),
                Fill(Matrix.CreateLowerTriangular<double>(3, 3), v), Fill(unit, v), Matrix.CreateDiagonal(Vector.Create(1.0, 5.0, 9.0)) })
            {
                Matrix<double> sum = t + a, difference = t - a;
                for (int i = 0; i < 3; i++)
                    for (int j = 0; j < 3; j++)
                    {
                        Assert.Equal(t[i, j] + a[i, j], sum[i, j], 10);
                        Assert.Equal(t[i, j] - a[i, j], difference[i, j], 10);
                    }
            }
        }

        [Fact]
        public void UnitTriangularNegateAndScale_GiveNewMatrix()
        {
            var ul = Fill(new TriangularMatrix<double>(MatrixTriangle.Lower, 3, 3, MatrixDiagonal.UnitDiagonal), H);
            AssertMatrix(new double[,] { { -1, 0, 0 }, { -1, -1, 0 }, { 0, -1, -1 } }, -ul);
            AssertMatrix(new double[,] { { 2, 0, 0 }, { 2, 2, 0 }, { 0, 2, 2 } }, 2.0 * ul);
            AssertMatrix(new double[,] { { 3, 0, 0 }, { 3, 3, 0 }, { 0, 3, 3 } }, ul * 3.0);
        }

        [Fact]
        public void UnitUpperBand_KeepsOffDiagonal()
        {
            var x = Matrix.CreateUpperBanded<double>(3, 3, 1, MatrixDiagonal.UnitDiagonal);
            x[0, 1] = 2; x[1, 2] = 3;
            Assert.Equal(new double[] { 1, 0, 0, 2, 1, 0, 0, 3, 1 }, x.ToArray());
            AssertMatrix(new double[,] { { 1, 0, 0 }, { 2, 1, 0 }, { 0, 3, 1 } }, x.Transpose());
            Assert.Equal(4.0, x.InfinityNorm(), 10);
            Assert.Equal(new double[] { 1, 4, 5 }, (Vector.Create(1.0, 2.0, -1.0) * x).ToArray());
        }

        [Fact]
        public void TriangularBand_InverseAndSingularity()
        {
            var u = Matrix.CreateUpperBanded<double>(3, 3, 1, MatrixDiagonal.NonUnitDiagonal);
            Fill(u, new double[,] { { 2, 1, 0 }, { 0, 4, 2 }, { 0, 0, 5 } });
            var l = Matrix.CreateLowerBanded<double>(3, 3, 1, MatrixDiagonal.UnitDiagonal);
            Fill(l, new double[,] { { 1, 0, 0 }, { 3, 1, 0 }, { 0, 2, 1 } });
            foreach (var b in new[] { u, l })
                AssertMatrix(new double[,] { { 1, 0, 0 }, { 0, 1, 0 }, { 0, 0, 1 } }, b.GetInverse() * b);
            AssertMatrix(new double[,] { { 1, 0, 0 }, { -3, 1, 0 }, { 6, -2, 1 } }, l.GetInverse());
            Assert.False(u.IsSingular());
            var singular = Fill(Matrix.CreateUpperBanded<double>(3, 3, 1, MatrixDiagonal.NonUnitDiagonal), new double[,] { { 2, 1, 0 }, { 0, 0, 2 }, { 0, 0, 5 } });
            Assert.True(singular.IsSingular());
        }

        [Fact]
        public void SymmetricBandScaling_ScalesTheBand()
        {
            var s = Fill(Matrix.CreateSymmetricBanded<double>(3, 1), new double[,] { { 4, 1, 0 }, { 1, 5, 2 }, { 0, 2, 6 } });
            AssertMatrix(new double[,] { { 8, 2, 0 }, { 2, 10, 4 }, { 0, 4, 12 } }, s.MultiplyInPlace(2.0));
            AssertMatrix(new double[,] { { 4, 1, 0 }, { 1, 5, 2 }, { 0, 2, 6 } }, s.DivideInPlace(2.0));
        }

        [Fact]
        public void ComplexSymmetricBand_ConjugateTransposeConjugates()
        {
            var x = Matrix.CreateSymmetricBanded<Complex<double>>(3, 1);
            x[0, 0] = new Complex<double>(1, 1); x[0, 1] = new Complex<double>(2, -1); x[1, 1] = 3;
            x[1, 2] = new Complex<double>(0, 2); x[2, 2] = new Complex<double>(4, -2);
            var d = x.ToDenseMatrix();
            var v = Vector.Create(new Complex<double>(1, 0), new Complex<double>(0, 1), new Complex<double>(2, -1));
            var expected = d.Multiply(TransposeOperation.ConjugateTranspose, v);
            var actual = x.Multiply(TransposeOperation.ConjugateTranspose, v);
            for (int i = 0; i < 3; i++) Assert.Equal(0.0, (expected[i] - actual[i]).Magnitude, 10);
            var xhx = Matrix.Multiply(x, TransposeOperation.ConjugateTranspose, x, TransposeOperation.None);
            var dhd = Matrix.Multiply(d, TransposeOperation.ConjugateTranspose, d, TransposeOperation.None);
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++) Assert.Equal(0.0, (dhd[i, j] - xhx[i, j]).Magnitude, 10);
        }

        [Fact]
        public void BandSetToZeroAndMap_Work()
        {
            var b = Fill(Matrix.CreateBanded<double>(3, 3, 1, 1), H);
            AssertMatrix(new double[,] { { 4, 2, 0 }, { 2, 6, 2 }, { 0, 2, 8 } }, b.MapInPlace(x => 2 * x));
            AssertMatrix(new double[3, 3], b.SetToZero());
        }

        [Fact]
        public void SymmetricSumsAndNearestCorrelationMatrix()
        {
            var c = new double[,] { { 1, .5, .2 }, { .5, 1, .3 }, { .2, .3, 1 } };
            var a = Fill(Matrix.CreateSymmetric<double>(3), c);
            var d = Matrix.Create(c);
            AssertMatrix(new double[,] { { 2, 1, .4 }, { 1, 2, .6 }, { .4, .6, 2 } }, a + a);
            AssertMatrix(new double[3, 3], a - a);
            AssertMatrix(new double[3, 3], a - d);
            AssertMatrix(new double[,] { { 2, 1, .4 }, { 1, 2, .6 }, { .4, .6, 2 } }, a.Clone().AddInPlace(a));
            AssertMatrix(new double[3, 3], a.Clone().SubtractInPlace(d));
            var h = Matrix.CreateHermitian<Complex<double>>(2);
            h[0, 1] = new Complex<double>(1, 1);
            Assert.Equal(new Complex<double>(2, 2), (h + h)[0, 1]);
            var s = Fill(Matrix.CreateSymmetric<double>(2), new double[,] { { 1, 2 }, { 2, 3 } });
            var g = Matrix.Create(new double[,] { { 1, 2 }, { 3, 4 } });
            AssertMatrix(new double[,] { { 2, 4 }, { 5, 7 } }, s + g);
            AssertMatrix(new double[,] { { 2, 4 }, { 5, 7 } }, g + s);
            AssertMatrix(new double[,] { { 0, 0 }, { 1, 1 } }, g - s);
            AssertMatrix(new double[,] { { 0, 0 }, { -1, -1 } }, s - g);

            var m = Fill(Matrix.CreateSymmetric<double>(3), new double[,] { { 1, 1, 0 }, { 1, 1, 1 }, { 0, 1, 1 } });
            var scaled = Stats.NearestCorrelationMatrix(m, NearestCorrelationMatrixAlgorithm.ScaledProjection);
            AssertMatrix(new double[,] { { 1, 0.73954, 0.09384 }, { 0.73954, 1, 0.73954 }, { 0.09384, 0.73954, 1 } }, scaled);
            var alternating = Stats.NearestCorrelationMatrix(m, NearestCorrelationMatrixAlgorithm.AlternatingProjections);
            AssertMatrix(new double[,] { { 1, 0.76069, 0.15730 }, { 0.76069, 1, 0.76069 }, { 0.15730, 0.76069, 1 } }, alternating);
            AssertMatrix(c, Stats.NearestCorrelationMatrix(a, NearestCorrelationMatrixAlgorithm.AlternatingProjections));
        }
    }
}
