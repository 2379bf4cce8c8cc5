using System;
using Extreme.Collections;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics
{
    public abstract partial class Matrix<T>
    {
        /// <summary>Gets or sets the attributes of the matrix (the same as <see cref="Attributes"/>).</summary>
        protected internal ArrayAttributes ArrayAttributes { get { return Attributes; } set { Attributes = value; } }

        /// <summary>Gets the elements of a row at the positions of <paramref name="columns"/>.</summary>
        protected virtual Vector<T> GetRowCore(int row, Slice columns, Intent intent)
        {
            if ((uint)row >= (uint)RowCount) throw new ArgumentOutOfRangeException("row");
            return new ElementView(this, row, columns.Start, 0, columns.Stride, columns.Length);
        }

        /// <summary>Gets the elements of a column at the positions of <paramref name="rows"/>.</summary>
        protected virtual Vector<T> GetColumnCore(int column, Slice rows, Intent intent)
        {
            if ((uint)column >= (uint)ColumnCount) throw new ArgumentOutOfRangeException("column");
            return new ElementView(this, rows.Start, column, rows.Stride, 0, rows.Length);
        }

        protected void RequireRowCount(Matrix<T> matrix, string paramName)
        {
            if (matrix.RowCount != RowCount) throw new DimensionMismatchException(DimensionType.Row, paramName, DimensionType.Row);
        }

        protected static void RequireSameDimensions(Matrix<T> matrix1, Matrix<T> matrix2, string paramName1, string paramName2)
        {
            if (matrix1.RowCount != matrix2.RowCount) throw new DimensionMismatchException(DimensionType.Row, paramName1, DimensionType.Row, paramName2);
            if (matrix1.ColumnCount != matrix2.ColumnCount) throw new DimensionMismatchException(DimensionType.Column, paramName1, DimensionType.Column, paramName2);
        }

        protected static bool IsTransposed(TransposeOperation transpose)
        {
            return transpose == TransposeOperation.Transpose || transpose == TransposeOperation.ConjugateTranspose;
        }
    }

    public static partial class Matrix
    {
        public static BandMatrix<T> CreateBanded<T>(int rowCount, int columnCount, int kl, int ku)
        {
            return CreateBanded<T>(rowCount, columnCount, kl, ku, false);
        }

        /// <summary>A band matrix; with <paramref name="allocateForLUDecomposition"/>, with room for the LU factors' fill-in.</summary>
        public static BandMatrix<T> CreateBanded<T>(int rowCount, int columnCount, int lowerBandwidth, int upperBandwidth, bool allocateForLUDecomposition)
        {
            return new BandMatrix<T>(rowCount, columnCount, lowerBandwidth, upperBandwidth, allocateForLUDecomposition);
        }

        public static BandMatrix<T> CreateUpperBanded<T>(int rowCount, int columnCount, int bandwidth, MatrixDiagonal diagonal)
        {
            return new BandMatrix<T>(MatrixTriangle.Upper, rowCount, columnCount, bandwidth, diagonal);
        }

        public static BandMatrix<T> CreateLowerBanded<T>(int rowCount, int columnCount, int bandwidth, MatrixDiagonal diagonal)
        {
            return new BandMatrix<T>(MatrixTriangle.Lower, rowCount, columnCount, bandwidth, diagonal);
        }

        public static BandMatrix<T> CreateSymmetricBanded<T>(int dimension, int bandwidth)
        {
            return new BandMatrix<T>(dimension, bandwidth);
        }
    }

    /// <summary>Checks of the arguments of the matrix classes.</summary>
    internal static class DebugChecks
    {
        internal static void CheckMatrix<T>(Matrix<T> matrix, string paramName)
        {
            if (matrix == null) throw new ArgumentNullException(paramName);
        }
    }

    internal static class IntentExtensions
    {
        /// <summary>Returns whether the intent asks for a copy of the data.</summary>
        internal static bool RequiresCopy(this Intent intent)
        {
            return intent == Intent.ReadOnlyCopy || intent == Intent.WritableCopy;
        }
    }
}

namespace Extreme.Mathematics.LinearAlgebra
{
    public sealed partial class ConstantVector<T>
    {
        /// <summary>A vector of zeros.</summary>
        internal static ConstantVector<T> Create(int length, Intent intent) { return new ConstantVector<T>(length, Operations<T>.Zero); }
    }

    /// <summary>
    /// The storage of a band matrix in the LAPACK layout: element (i, j) is at row ku + i - j of
    /// column j. Storage made for an LU decomposition has kl more rows above, for the fill-in.
    /// </summary>
    internal sealed class FullBandStorage<T>
    {
        internal FullBandStorage(int columnCount, int lowerBandwidth, int upperBandwidth, bool allocateForLUDecomposition)
        {
            int extra = allocateForLUDecomposition ? lowerBandwidth : 0;
            int rows = extra + lowerBandwidth + upperBandwidth + 1;
            Values = new Array2D<T>(new T[rows * Math.Max(1, columnCount)], extra, rows);
            UpperBandwidth = upperBandwidth;
        }

        internal FullBandStorage(int upperBandwidth, Array2D<T> values)
        {
            Values = values;
            UpperBandwidth = upperBandwidth;
        }

        internal FullBandStorage(int upperBandwidth, T[] values, int offset, int width)
            : this(upperBandwidth, new Array2D<T>(values, offset, width)) { }

        internal Array2D<T> Values { get; private set; }
        internal int UpperBandwidth { get; private set; }

        internal FullBandStorage<T> Clone() { return new FullBandStorage<T>(UpperBandwidth, Values.Clone()); }

        /// <summary>The elements of row <paramref name="row"/> from column <paramref name="column"/> on.</summary>
        internal ArraySlice<T> GetRowSlice(int row, int column)
        {
            return Values.VectorFrom(UpperBandwidth + row - column, column, Values.LeadingDimension - 1);
        }

        /// <summary>The elements of column <paramref name="column"/> from row <paramref name="row"/> on.</summary>
        internal ArraySlice<T> GetColumnSlice(int row, int column)
        {
            return Values.VectorFrom(UpperBandwidth + row - column, column, 1);
        }
    }

    /// <summary>Chooses the decompositions of band matrices.</summary>
    internal sealed class ImplementationHelper<T>
    {
        internal static readonly ImplementationHelper<T> Instance = new ImplementationHelper<T>();

        /// <summary>The LU decomposition of a band matrix, computed on its dense form.</summary>
        internal LUDecomposition<T> GetLUDecomposition(BandMatrix<T> matrix, bool overwrite)
        {
            Type part = ProviderDecompositions.ServedComplexPart<T>();
            if (part != null)
                return ProviderDecompositions.Create<LUDecomposition<T>>(typeof(ComplexBandLUDecomposition<>), part, matrix, overwrite);
            return matrix.ToDenseMatrix().GetLUDecomposition(true);
        }

        /// <summary>The Cholesky decomposition of a symmetric band matrix.</summary>
        internal CholeskyDecomposition<T> GetCholeskyDecomposition(BandMatrix<T> matrix, bool overwrite)
        {
            if (ProviderDecompositions.Serves<T>()) return new BandMatrixCholeskyDecomposition<T>(matrix, overwrite);
            return new ManagedCholeskyDecomposition<T>(matrix, overwrite);
        }
    }
}

namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    /// <summary>Products and solves with band matrices in the LAPACK band layout (a(ku + i - j, j) = A(i, j)).</summary>
    internal static partial class LinearAlgebraOperations
    {
        /// <summary>The norm of a Hermitian matrix of which one triangle of <paramref name="a"/> is stored.</summary>
        internal static T HermitianMatrixNorm<T>(MatrixNorm norm, MatrixTriangle storedTriangle, int n, Array2D<Complex<T>> a)
        {
            T result = Operations<T>.Zero;
            var sums = new T[n];
            for (int j = 0; j < n; j++)
                for (int i = 0; i < n; i++)
                {
                    bool stored = storedTriangle == MatrixTriangle.Lower ? i >= j : i <= j;
                    T modulus = (stored ? a[i, j] : a[j, i]).Magnitude;
                    if (norm == MatrixNorm.FrobeniusNorm) result = Operations<T>.Add(result, Operations<T>.Multiply(modulus, modulus));
                    else if (norm == MatrixNorm.OneNorm || norm == MatrixNorm.InfinityNorm) sums[j] = Operations<T>.Add(sums[j], modulus);
                    else result = Operations<T>.Max(result, modulus);
                }
            if (norm == MatrixNorm.FrobeniusNorm) return Operations<T>.Sqrt(result);
            if (norm == MatrixNorm.OneNorm || norm == MatrixNorm.InfinityNorm)
                foreach (T sum in sums) result = Operations<T>.Max(result, sum);
            return result;
        }

        static T Element<T>(Array2D<T> a, int ku, int i, int j, bool conjugate)
        {
            T v = a[ku + i - j, j];
            return conjugate ? Operations<T>.Conjugate(v) : v;
        }

        /// <summary>y = alpha op(A) x + beta y for an m x n band matrix with kl sub- and ku superdiagonals.</summary>
        internal static void BandMultiplyAndAddInPlace<T>(TransposeOperation trans, int m, int n, int kl, int ku, T alpha,
            Array2D<T> a, ArraySlice<T> x, T beta, ArraySlice<T> y)
        {
            bool t = trans == TransposeOperation.Transpose || trans == TransposeOperation.ConjugateTranspose;
            bool c = trans == TransposeOperation.Conjugate || trans == TransposeOperation.ConjugateTranspose;
            int rows = t ? n : m;
            for (int i = 0; i < rows; i++) y[i] = Operations<T>.IsZero(beta) ? Operations<T>.Zero : Operations<T>.Multiply(beta, y[i]);
            for (int j = 0; j < n; j++)
                for (int i = Math.Max(0, j - ku); i < Math.Min(m, j + kl + 1); i++)
                {
                    T v = Operations<T>.Multiply(alpha, Element(a, ku, i, j, c));
                    if (t) y[j] = Operations<T>.Add(y[j], Operations<T>.Multiply(v, x[i]));
                    else y[i] = Operations<T>.Add(y[i], Operations<T>.Multiply(v, x[j]));
                }
        }

        /// <summary>y = alpha op(A) x + beta y for a symmetric band matrix with k off-diagonals, one triangle stored
        /// (A equals its transpose, so op(A) is A, or conj(A) when <paramref name="trans"/> conjugates).</summary>
        internal static void BandSymmetricMultiplyAndAddInPlace<T>(MatrixTriangle storedTriangle, TransposeOperation trans, int n, int k, T alpha,
            Array2D<T> a, ArraySlice<T> x, T beta, ArraySlice<T> y)
        {
            bool c = trans == TransposeOperation.Conjugate || trans == TransposeOperation.ConjugateTranspose;
            int ku = storedTriangle == MatrixTriangle.Lower ? 0 : k;
            var product = new T[n];
            for (int j = 0; j < n; j++)
                for (int i = Math.Max(0, j - k); i < Math.Min(n, j + k + 1); i++)
                {
                    bool stored = storedTriangle == MatrixTriangle.Lower ? i >= j : i <= j;
                    T v = stored ? a[ku + i - j, j] : a[ku + j - i, i];
                    if (c) v = Operations<T>.Conjugate(v);
                    product[i] = Operations<T>.Add(product[i], Operations<T>.Multiply(v, x[j]));
                }
            for (int i = 0; i < n; i++)
                y[i] = Operations<T>.Add(Operations<T>.IsZero(beta) ? Operations<T>.Zero : Operations<T>.Multiply(beta, y[i]),
                    Operations<T>.Multiply(alpha, product[i]));
        }

        /// <summary>x = op(A) x for a triangular band matrix with k off-diagonals.</summary>
        internal static void BandTriangularMultiplyInPlace<T>(MatrixTriangle storedTriangle, TransposeOperation trans, MatrixDiagonal diagonal,
            int n, int k, Array2D<T> a, ArraySlice<T> x)
        {
            int ku = storedTriangle == MatrixTriangle.Upper ? k : 0, kl = k - ku;
            var copy = new T[n];
            for (int i = 0; i < n; i++) { copy[i] = x[i]; x[i] = Operations<T>.Zero; }
            bool t = trans == TransposeOperation.Transpose || trans == TransposeOperation.ConjugateTranspose;
            bool c = trans == TransposeOperation.Conjugate || trans == TransposeOperation.ConjugateTranspose;
            for (int j = 0; j < n; j++)
                for (int i = Math.Max(0, j - ku); i < Math.Min(n, j + kl + 1); i++)
                {
                    T v = i == j && diagonal == MatrixDiagonal.UnitDiagonal ? Operations<T>.One : Element(a, ku, i, j, c);
                    if (t) x[j] = Operations<T>.Add(x[j], Operations<T>.Multiply(v, copy[i]));
                    else x[i] = Operations<T>.Add(x[i], Operations<T>.Multiply(v, copy[j]));
                }
        }

        /// <summary>Solves op(A) x = b in place (x holds b on entry) for a triangular band matrix with k off-diagonals.</summary>
        internal static void BandTriangularSolveInPlace<T>(MatrixTriangle storedTriangle, TransposeOperation trans, MatrixDiagonal diagonal,
            int n, int k, Array2D<T> a, ArraySlice<T> x)
        {
            bool upper = storedTriangle == MatrixTriangle.Upper;
            int ku = upper ? k : 0;
            bool t = trans == TransposeOperation.Transpose || trans == TransposeOperation.ConjugateTranspose;
            bool c = trans == TransposeOperation.Conjugate || trans == TransposeOperation.ConjugateTranspose;
            // op(A) is upper triangular when A is upper and not transposed, or lower and transposed.
            bool backward = upper != t;
            for (int s = 0; s < n; s++)
            {
                int i = backward ? n - 1 - s : s;
                T sum = x[i];
                for (int j = Math.Max(0, i - k); j < Math.Min(n, i + k + 1); j++)
                {
                    if (backward ? j <= i : j >= i) continue;
                    T v = t ? Element(a, ku, j, i, c) : Element(a, ku, i, j, c);
                    sum = Operations<T>.Subtract(sum, Operations<T>.Multiply(v, x[j]));
                }
                x[i] = diagonal == MatrixDiagonal.UnitDiagonal ? sum : Operations<T>.Divide(sum, Element(a, ku, i, i, c));
            }
        }
    }
}
