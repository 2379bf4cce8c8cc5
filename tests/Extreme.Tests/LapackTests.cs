using System;
using Extreme.Mathematics;
using Extreme.Collections;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;
using Xunit;

namespace Extreme.Tests
{
    public class LapackTests
    {
        [Fact]
        public void QRDecomposition_ThinFactorsRebuildTheMatrix_AndLeastSquaresMatchesNormalEquations()
        {
            // 5 observations of a quadratic model: columns 1, x, x^2.
            double[] xs = { -1, 0, 1, 2, 3 };
            double[] ys = { 2.1, 0.9, 2.2, 4.8, 10.1 };
            var a = Matrix.Create<double>(xs.Length, 3, (i, j) => Math.Pow(xs[i], j));
            QRDecomposition<double> qr = a.GetQRDecomposition();

            Matrix<double> q1 = qr.ThinOrthogonalFactor;
            Assert.Equal(5, q1.RowCount);
            Assert.Equal(3, q1.ColumnCount);
            Matrix<double> rebuilt = q1 * qr.TrimmedUpperTriangularFactor;
            for (int i = 0; i < 5; i++)
                for (int j = 0; j < 3; j++)
                    Assert.Equal(a[i, j], rebuilt[i, j], 12);
            // Its transpose is 3x5, and Q1ᵀ·Q1 is the 3x3 identity.
            Assert.Equal((3, 5), (q1.Transpose().RowCount, q1.Transpose().ColumnCount));
            Matrix<double> qtq = q1.Transpose() * q1;
            Assert.Equal((3, 3), (qtq.RowCount, qtq.ColumnCount));
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    Assert.Equal(i == j ? 1.0 : 0.0, qtq[i, j], 12);

            // Least squares through QR against the normal equations (A'A) x = A'b.
            var b = Vector.Create(ys);
            Vector<double> x = qr.LeastSquaresSolve(b);
            Matrix<double> ata = a.Transpose() * a;
            Vector<double> normal = ata.Solve(a.Transpose() * b);
            Assert.Equal(3, x.Length);
            for (int j = 0; j < 3; j++)
                Assert.Equal(normal[j], x[j], 10);
        }

        [Fact]
        public void ManagedLinearAlgebra_MultipliesMatricesAndSolvesTriangularSystems()
        {
            // The managed provider's BLAS: C = 2·A·Bᵀ + C with A 2x3 and B 2x3, column-major.
            LinearAlgebraOperations<double> blas = CoreImplementations<double>.LinearAlgebra;
            var a = new Array2D<double>(new double[] { 1, 4, 2, 5, 3, 6 }, 0, 2);
            var b = new Array2D<double>(new double[] { 1, 0, 0, 1, 1, 1 }, 0, 2);
            var c = new Array2D<double>(new double[] { 1, 1, 1, 1 }, 0, 2);
            blas.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.Transpose, 2, 2, 3, 2.0, a, b, 1.0, c);
            // A·Bᵀ = [[4, 5], [10, 11]].
            Assert.Equal(new[] { 9.0, 21.0, 11.0, 23.0 }, c.Values);

            // The generic kernels over exact rationals: U·x = y with U = [[2, 1], [0, 3]] gives x = (1/3, 2/3) for y = (4/3, 2).
            var generic = new GenericLinearAlgebraOperations<BigRational>();
            var u = new Array2D<BigRational>(new BigRational[] { 2, 0, 1, 3 }, 0, 2);
            var x = new BigRational[] { new BigRational(4, 3), 2 };
            generic.TriangularSolveInPlace(MatrixTriangle.Upper, TransposeOperation.None, MatrixDiagonal.NonUnitDiagonal, 2, u, x);
            Assert.Equal(new BigRational(1, 3), x[0]);
            Assert.Equal(new BigRational(2, 3), x[1]);
        }

        [Fact]
        public void SymmetricEigenvalueDecomposition_GivesTheKnownEigenvaluesAndOrthonormalVectors()
        {
            // The second-difference matrix [[2, -1, 0], [-1, 2, -1], [0, -1, 2]] has eigenvalues 2 - √2, 2 and 2 + √2.
            var a = Matrix.CreateSymmetric<double>(3);
            for (int i = 0; i < 3; i++)
            {
                a[i, i] = 2;
                if (i > 0)
                    a[i, i - 1] = -1;
            }
            var eigen = a.GetEigenvalueDecomposition();
            Vector<double> values = eigen.Eigenvalues;
            Matrix<double> vectors = eigen.Eigenvectors;
            Assert.Equal(2 - Math.Sqrt(2), values[0], 12);
            Assert.Equal(2.0, values[1], 12);
            Assert.Equal(2 + Math.Sqrt(2), values[2], 12);
            for (int k = 0; k < 3; k++)
                for (int i = 0; i < 3; i++)
                {
                    double av = 0;
                    for (int j = 0; j < 3; j++)
                        av += a[i, j] * vectors[j, k];
                    Assert.Equal(values[k] * vectors[i, k], av, 12);
                    double dot = 0;
                    for (int j = 0; j < 3; j++)
                        dot += vectors[j, i] * vectors[j, k];
                    Assert.Equal(i == k ? 1.0 : 0.0, dot, 12);
                }
        }

        [Fact]
        public void NonsymmetricEigenvalueDecomposition_FindsTheComplexPairAndItsEigenvectors()
        {
            // The companion matrix of (x - 2)(x² - 2x + 5): eigenvalues 2 and 1 ± 2i.
            var a = Matrix.Create<double>(3, 3, (i, j) => new double[,] { { 0, 0, 10 }, { 1, 0, -9 }, { 0, 1, 4 } }[i, j]);
            var eigen = (Mathematics.Generic.LinearAlgebra.NonsymmetricEigenvalueDecomposition<double>)a.GetEigenvalueDecomposition(false);
            Assert.True(eigen.HasComplexEigenvalues);
            Vector<Complex<double>> values = eigen.ComplexEigenvalues;
            Matrix<Complex<double>> vectors = eigen.ComplexEigenvectors;
            var expected = new[] { new Complex<double>(2, 0), new Complex<double>(1, 2), new Complex<double>(1, -2) };
            foreach (var lambda in expected)
            {
                int k = 0;
                for (int j = 1; j < 3; j++)
                    if (Complex<double>.Abs(values[j] - lambda) < Complex<double>.Abs(values[k] - lambda))
                        k = j;
                Assert.True(Complex<double>.Abs(values[k] - lambda) < 1e-12);
                // A·v = λ·v for the eigenvector of λ.
                for (int i = 0; i < 3; i++)
                {
                    Complex<double> av = Complex<double>.Zero;
                    for (int j = 0; j < 3; j++)
                        av = av + a[i, j] * vectors[j, k];
                    Assert.True(Complex<double>.Abs(av - lambda * vectors[i, k]) < 1e-12);
                }
            }
        }

        [Fact]
        public void InvalidBlasArguments_AreReportedThroughXerbla_NamingRoutineAndArgument()
        {
            // A negative order is argument 3 of the Hermitian rank-2k update.
            var m = new Array2D<Complex<double>>(2, 2);
            var ex = Assert.Throws<ArithmeticException>(() => CoreImplementations<double>.LinearAlgebra.HermitianRankUpdate(
                MatrixTriangle.Upper, TransposeOperation.None, -1, 2, Complex<double>.One, m, m, 1.0, m));
            Assert.Contains("'HERK'", ex.Message);
            Assert.Contains("error code 3", ex.Message);
            // A plain transpose is not one of its forms: argument 2.
            ex = Assert.Throws<ArithmeticException>(() => CoreImplementations<double>.LinearAlgebra.HermitianRankUpdate(
                MatrixTriangle.Upper, TransposeOperation.Transpose, 2, 2, Complex<double>.One, m, m, 1.0, m));
            Assert.Contains("error code 2", ex.Message);
        }
        [Fact]
        public void ManagedLapackSingularValues_AgreeWithAndWithoutVectors_AndTheFactorsRebuildTheMatrix()
        {
            // 40 by 30 takes DBDSDC's divide and conquer path (more than 25 columns) when vectors are wanted, and the
            // dqds iteration (DLASQ1 to DLASQ6) when only values are: the two must give the same values.
            const int m = 40, n = 30;
            var random = new Random(17);
            var a = new Array2D<double>(m, n);
            for (int j = 0; j < n; j++)
                for (int i = 0; i < m; i++)
                    a[i, j] = 2 * random.NextDouble() - 1;
            var original = new double[m, n];
            var copy = new Array2D<double>(m, n);
            for (int j = 0; j < n; j++)
                for (int i = 0; i < m; i++)
                    copy[i, j] = original[i, j] = a[i, j];
            var decompositions = CoreImplementations<double>.Decompositions;
            var withVectors = new Array1D<double>(n);
            var u = new Array2D<double>(m, n);
            var vt = new Array2D<double>(n, n);
            decompositions.SingularValueDecompose('S', m, n, a, withVectors, u, vt, out int info);
            Assert.Equal(0, info);
            var valuesOnly = new Array1D<double>(n);
            decompositions.SingularValueDecompose('N', m, n, copy, valuesOnly, new Array2D<double>(1, 1), new Array2D<double>(1, 1), out info);
            Assert.Equal(0, info);
            double frobenius = 0, sumOfSquares = 0;
            for (int k = 0; k < n; k++)
            {
                Assert.True(Math.Abs(withVectors[k] - valuesOnly[k]) < 1e-12);
                if (k > 0)
                    Assert.True(withVectors[k] <= withVectors[k - 1]);
                sumOfSquares += valuesOnly[k] * valuesOnly[k];
            }
            for (int i = 0; i < m; i++)
                for (int j = 0; j < n; j++)
                {
                    frobenius += original[i, j] * original[i, j];
                    double x = 0;
                    for (int k = 0; k < n; k++)
                        x += u[i, k] * withVectors[k] * vt[k, j];
                    Assert.True(Math.Abs(original[i, j] - x) < 1e-12);
                }
            Assert.True(Math.Abs(frobenius - sumOfSquares) < 1e-10 * frobenius);
        }
        [Fact]
        public void SinglePrecisionDecompositions_SolveAndFindEigenvaluesInFloat()
        {
            // ManagedLapackOfSingle is handed out by the single-precision provider; made here through its constructor.
            var lapack = (DecompositionOperations<float>)Activator.CreateInstance(typeof(ManagedLapackOfSingle),
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, new object[] { 1 }, null);
            // LU solve of a 3x3 system with the solution (1, 2, 3).
            float[,] m = { { 4, -2, 1 }, { 3, 6, -4 }, { 2, 1, 8 } };
            var a = new Array2D<float>(3, 3);
            var b = new Array2D<float>(3, 1);
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                    a[i, j] = m[i, j];
                b[i, 0] = m[i, 0] * 1 + m[i, 1] * 2 + m[i, 2] * 3;
            }
            var pivots = new Array1D<int>(3);
            lapack.LUDecompose(3, 3, a, pivots, out int info);
            Assert.Equal(0, info);
            lapack.LUSolve(TransposeOperation.None, 3, 1, a, pivots, b, out info);
            Assert.Equal(0, info);
            for (int i = 0; i < 3; i++)
                Assert.True(Math.Abs(b[i, 0] - (i + 1)) < 1e-5f);
            // The symmetric matrix [[2, -1, 0], [-1, 2, -1], [0, -1, 2]] has eigenvalues 2 - sqrt 2, 2, 2 + sqrt 2.
            var s = new Array2D<float>(3, 3);
            for (int i = 0; i < 3; i++)
            {
                s[i, i] = 2;
                if (i > 0)
                    s[i, i - 1] = s[i - 1, i] = -1;
            }
            var w = new Array1D<float>(3);
            lapack.SymmetricEigenvalueDecompose('V', MatrixTriangle.Upper, 3, s, w, out info);
            Assert.Equal(0, info);
            Assert.True(Math.Abs(w[0] - (2 - Math.Sqrt(2))) < 1e-5);
            Assert.True(Math.Abs(w[1] - 2) < 1e-5);
            Assert.True(Math.Abs(w[2] - (2 + Math.Sqrt(2))) < 1e-5);
            // An invalid argument comes back as an exception naming the argument, as in double precision.
            Assert.Throws<ArithmeticException>(() => lapack.LUDecompose(-1, 3, new Array2D<float>(3, 3), pivots, out int bad));
        }

        [Fact]
        public void SinglePrecisionBandTriangularSolve_UsesColumnNormsTheCallerSupplies()
        {
            // SLATBS with normin other than OneNorm takes cnorm as given. Upper band (kd = 1) of
            // [[2, 1, 0], [0, 3, 1], [0, 0, 4]], b = A·(1, 2, 3) = (4, 9, 12); the off-diagonal column norms are (0, 1, 1).
            var fub = typeof(ManagedLapackOfSingle).Assembly.GetType("Extreme.FUB", true);
            var solve = Array.Find(fub.GetMethods(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public), m =>
                m.Name == "O" && m.GetParameters().Length == 11 && m.GetParameters()[5].ParameterType == typeof(int)
                && m.GetParameters()[6].ParameterType == typeof(Array2D<float>));
            var ab = new Array2D<float>(new float[] { 0, 2, 1, 3, 1, 4 }, 0, 2);
            var x = new Array1D<float>(new float[] { 4, 9, 12 });
            var args = new object[] { MatrixTriangle.Upper, TransposeOperation.None, MatrixDiagonal.NonUnitDiagonal, MatrixNorm.InfinityNorm,
                3, 1, ab, x, 0f, new Array1D<float>(new float[] { 0, 1, 1 }), 0 };
            solve.Invoke(null, args);
            Assert.Equal(0, (int)args[10]);
            Assert.Equal(1f, (float)args[8]);
            for (int i = 0; i < 3; i++)
                Assert.True(Math.Abs(x[i] - (i + 1)) < 1e-5f);
        }

        [Fact]
        public void SinglePrecisionDqdsShift_GrowsOnRepeatedType6Steps()
        {
            // SLASQ4: when the minimum d matches none of dn, dn1, dn2 the shift is g·dmin with g = 1/4 the first time
            // and g moved a third of the way to 1 on each following call of the same type.
            var fub = typeof(ManagedLapackOfSingle).Assembly.GetType("Extreme.FUB", true);
            var shift = Array.Find(fub.GetMethods(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public), m =>
                m.Name == "AB" && m.GetParameters().Length == 14);
            var args = new object[] { 1, 3, new Array1D<float>(20), 0, 3, 1f, 2f, 3f, 4f, 5f, 6f, 0f, 0, 0f };
            shift.Invoke(null, args);
            Assert.Equal(-6, (int)args[12]);
            Assert.Equal(0.25f, (float)args[11]);
            shift.Invoke(null, args);
            Assert.Equal(-6, (int)args[12]);
            Assert.Equal(0.25f + 0.333f * 0.75f, (float)args[13], 5);
            Assert.Equal((float)args[13], (float)args[11], 5);
        }

        [Fact]
        public void ParallelSymmetricRankUpdate_LowerTransposeLeavesTheUpperTriangle()
        {
            // C = Aᵀ·A + 2·C on the lower triangle, A = [1, 2] (1x2); C's upper entry (0, 1) is not stored and stays 7.
            LinearAlgebraOperations<double> blas = new ManagedCoreProvider().LinearAlgebraOperations;
            var c = new Array2D<double>(new double[] { 1, 1, 7, 1 }, 0, 2);
            blas.SymmetricRankUpdate(MatrixTriangle.Lower, TransposeOperation.Transpose, 2, 1, 1.0, new Array2D<double>(new double[] { 1, 2 }, 0, 1), 2.0, c);
            Assert.Equal(new[] { 3.0, 4.0, 7.0, 6.0 }, c.Values);

            var single = (LinearAlgebraOperations<float>)Activator.CreateInstance(
                typeof(ManagedLapackOfSingle).Assembly.GetType("Extreme.ParallelLinearAlgebraOperationsOfSingle", true), 2);
            var cs = new Array2D<float>(new float[] { 1, 1, 7, 1 }, 0, 2);
            single.SymmetricRankUpdate(MatrixTriangle.Lower, TransposeOperation.Transpose, 2, 1, 1f, new Array2D<float>(new float[] { 1, 2 }, 0, 1), 2f, cs);
            Assert.Equal(new[] { 3f, 4f, 7f, 6f }, cs.Values);
        }
    }
}
