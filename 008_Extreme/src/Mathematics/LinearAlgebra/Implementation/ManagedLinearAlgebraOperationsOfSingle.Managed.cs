using Extreme.Collections;

namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    public partial class ManagedLinearAlgebraOperationsOfSingle
    {
        /// <summary>The sequential managed kernels, by the name the parallel operations read them.</summary>
        internal static ManagedSingleLinearAlgebraOperations managed => managedImplementation;

        /// <summary>Scales the leading m rows of each of the n columns of a by alpha.</summary>
        internal void Scale(int m, int n, float alpha, Array2D<float> a)
        {
            for (int j = 0; j < n; j++)
                ETB.O(m, alpha, a.Column(j));
        }

        // The level-1 complex kernels by the BLAS names the level-3 complex routines call.
        static void ZSCAL(int n, Complex<float> alpha, ArraySlice<Complex<float>> x) { ETB.O(n, alpha, x); }
        static void ZAXPY(int n, Complex<float> alpha, ArraySlice<Complex<float>> x, ArraySlice<Complex<float>> y) { ETB.O(n, y, alpha, x); }
        static Complex<float> ZDOTU(int n, ArraySlice<Complex<float>> x, ArraySlice<Complex<float>> y) { return ETB.O(n, x, y); }
        static Complex<float> ZDOTC(int n, ArraySlice<Complex<float>> x, ArraySlice<Complex<float>> y) { return ETB.AB(n, x, y); }

        public override float FullMatrixNorm(MatrixNorm norm, int m, int n, Array2D<float> a)
        {
            // Only the infinity norm needs one row sum per row.
            Array1D<float> work = null;
            if (norm == MatrixNorm.InfinityNorm)
                work = new Array1D<float>(System.Math.Max(m, 1));
            return FUB.O(norm, m, n, a, work);
        }

        public override void TriangularSolveInPlace(MatrixOperationSide side, MatrixTriangle storedTriangle, TransposeOperation transA,
            MatrixDiagonal diag, int m, int n, float alpha, Array2D<float> a, Array2D<float> b)
        {
            if (m == 0 || n == 0)
                return;
            if (nativeImplementation != null && (long)m * n * (side == MatrixOperationSide.Left ? m : n) > matrixMatrixTuningLimits.Value2)
            {
                nativeImplementation.TriangularSolveInPlace(side, storedTriangle, transA, diag, m, n, alpha, a, b);
                return;
            }
            managedImplementation.TriangularSolveInPlace(side, storedTriangle, transA, diag, m, n, alpha, a, b);
        }

        public override void SymmetricRankUpdate(MatrixTriangle storedTriangle, TransposeOperation trans, int n, int k,
            float alpha, Array2D<float> a, float beta, Array2D<float> c)
        {
            if (n == 0 || ((alpha == 0 || k == 0) && beta == 1))
                return;
            if (nativeImplementation != null && (long)n * n * k > matrixMatrixTuningLimits.Value3)
            {
                nativeImplementation.SymmetricRankUpdate(storedTriangle, trans, n, k, alpha, a, beta, c);
                return;
            }
            managedImplementation.SymmetricRankUpdate(storedTriangle, trans, n, k, alpha, a, beta, c);
        }

        public override void SymmetricRankUpdate(MatrixTriangle storedTriangle, TransposeOperation trans, int n, int k,
            float alpha, Array2D<float> a, Array2D<float> b, float beta, Array2D<float> c)
        {
            if (n == 0 || ((alpha == 0 || k == 0) && beta == 1))
                return;
            if (nativeImplementation != null && (long)n * n * k > matrixMatrixTuningLimits.Value4)
            {
                nativeImplementation.SymmetricRankUpdate(storedTriangle, trans, n, k, alpha, a, b, beta, c);
                return;
            }
            managedImplementation.SymmetricRankUpdate(storedTriangle, trans, n, k, alpha, a, b, beta, c);
        }

        /// <summary>C = alpha·A·B + beta·C (side Left) or alpha·B·A + beta·C (side Right), A complex symmetric (not
        /// Hermitian) with only its stored triangle read.</summary>
        public override void SymmetricMultiplyAndAddInPlace(MatrixOperationSide side, MatrixTriangle storedTriangle, int m, int n,
            Complex<float> alpha, Array2D<Complex<float>> a, Array2D<Complex<float>> b, Complex<float> beta, Array2D<Complex<float>> c)
        {
            bool upper = storedTriangle == MatrixTriangle.Upper;
            int ka = side == MatrixOperationSide.Left ? m : n;
            for (int j = 0; j < n; j++)
                for (int i = 0; i < m; i++)
                {
                    Complex<float> sum = Complex<float>.Zero;
                    for (int l = 0; l < ka; l++)
                        sum += side == MatrixOperationSide.Left
                            ? SymmetricElement(a, upper, i, l) * b[l, j]
                            : b[i, l] * SymmetricElement(a, upper, l, j);
                    c[i, j] = ScaleAndAdd(alpha, sum, beta, c[i, j]);
                }
        }

        /// <summary>C = alpha·A·Aᵀ + beta·C (no transpose) or alpha·Aᵀ·A + beta·C, on the stored triangle of C.</summary>
        public override void SymmetricRankUpdate(MatrixTriangle storedTriangle, TransposeOperation trans, int n, int k,
            Complex<float> alpha, Array2D<Complex<float>> a, Complex<float> beta, Array2D<Complex<float>> c)
        {
            bool noTrans = trans == TransposeOperation.NoTranspose;
            for (int j = 0; j < n; j++)
                for (int i = storedTriangle == MatrixTriangle.Upper ? 0 : j; i < (storedTriangle == MatrixTriangle.Upper ? j + 1 : n); i++)
                {
                    Complex<float> sum = Complex<float>.Zero;
                    for (int l = 0; l < k; l++)
                        sum += noTrans ? a[i, l] * a[j, l] : a[l, i] * a[l, j];
                    c[i, j] = ScaleAndAdd(alpha, sum, beta, c[i, j]);
                }
        }

        /// <summary>C = alpha·(A·Bᵀ + B·Aᵀ) + beta·C (no transpose) or alpha·(Aᵀ·B + Bᵀ·A) + beta·C, on the stored triangle of C.</summary>
        public override void SymmetricRankUpdate(MatrixTriangle storedTriangle, TransposeOperation trans, int n, int k,
            Complex<float> alpha, Array2D<Complex<float>> a, Array2D<Complex<float>> b, Complex<float> beta, Array2D<Complex<float>> c)
        {
            bool noTrans = trans == TransposeOperation.NoTranspose;
            for (int j = 0; j < n; j++)
                for (int i = storedTriangle == MatrixTriangle.Upper ? 0 : j; i < (storedTriangle == MatrixTriangle.Upper ? j + 1 : n); i++)
                {
                    Complex<float> sum = Complex<float>.Zero;
                    for (int l = 0; l < k; l++)
                        sum += noTrans ? a[i, l] * b[j, l] + b[i, l] * a[j, l] : a[l, i] * b[l, j] + b[l, i] * a[l, j];
                    c[i, j] = ScaleAndAdd(alpha, sum, beta, c[i, j]);
                }
        }

        static Complex<float> SymmetricElement(Array2D<Complex<float>> a, bool upper, int i, int j)
        {
            return (upper ? i <= j : i >= j) ? a[i, j] : a[j, i];
        }

        // A zero beta overwrites C, so NaN in C does not carry through.
        static Complex<float> ScaleAndAdd(Complex<float> alpha, Complex<float> sum, Complex<float> beta, Complex<float> c)
        {
            return beta.IsZero ? alpha * sum : alpha * sum + beta * c;
        }
    }
}
