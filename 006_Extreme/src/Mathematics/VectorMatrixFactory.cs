using System;
using Extreme.Mathematics.LinearAlgebra;
using System.Collections.Generic;
using System.Linq;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics
{
    /// <summary>Creates vectors and performs element-wise operations on them.</summary>
    public static partial class Vector
    {
        public static DenseVector<T> Create<T>(int length) { return new DenseVector<T>(length); }
        public static DenseVector<T> Create<T>(params T[] values) { return new DenseVector<T>((T[])values.Clone()); }
        public static DenseVector<T> Create<T>(T[] values, bool reuseComponentArray) { return new DenseVector<T>(values.Length, values, reuseComponentArray); }
        public static DenseVector<T> Create<T>(T[] values, bool reuseComponentArray, ArrayMutability mutability) { return Create(values.Length, values, reuseComponentArray, mutability); }
        public static DenseVector<T> Create<T>(int length, T[] values, bool reuseComponentArray) { return new DenseVector<T>(length, values, reuseComponentArray); }

        public static DenseVector<T> Create<T>(int length, T[] values, bool useInPlace, ArrayMutability mutability)
        {
            return new DenseVector<T>(length, values, useInPlace);
        }

        public static DenseVector<T> Create<T>(int length, T[] values, int offset, int stride) { return new DenseVector<T>(length, values, offset, stride); }
        public static DenseVector<T> Create<T>(int length, Func<int, T> initializer) { return new DenseVector<T>(length, initializer); }
        public static DenseVector<T> Create<T>(IEnumerable<T> values) { return new DenseVector<T>(values.ToArray()); }
        public static DenseVector<T> Create<T>(IList<T> values) { return new DenseVector<T>(values.ToArray()); }

        public static Vector<T> CreateConstant<T>(int length, T value) { return new ConstantVector<T>(length, value); }

        /// <summary>0, 1, ..., length - 1.</summary>
        public static DenseVector<double> CreateRange(double length) { return CreateRange(length, ArrayMutability.MutableValues); }
        public static DenseVector<double> CreateRange(double length, ArrayMutability mutability) { return Create((int)Math.Ceiling(length), i => (double)i); }

        /// <summary><paramref name="count"/> equally spaced values from <paramref name="lowerBound"/> to <paramref name="upperBound"/>.</summary>
        public static DenseVector<double> CreateRange(double lowerBound, double upperBound, int count) { return CreateRange(lowerBound, upperBound, count, ArrayMutability.MutableValues); }

        public static DenseVector<double> CreateRange(double lowerBound, double upperBound, int count, ArrayMutability mutability)
        {
            return Create(count, i => count == 1 ? lowerBound : lowerBound + (upperBound - lowerBound) * i / (count - 1));
        }

        // Element-wise operations

        public static T AbsoluteMax<T>(Vector<T> vector) { return vector.AbsoluteMax(); }
        public static T AbsoluteMin<T>(Vector<T> vector) { return vector.AbsoluteMin(); }

        /// <summary>The largest modulus of the elements.</summary>
        public static T AbsoluteMax<T>(Vector<Complex<T>> vector)
        {
            T max = Operations<T>.Zero;
            for (int i = 0; i < vector.Length; i++)
            {
                T a = Complex<T>.Abs(vector.GetValue(i));
                if (Operations<T>.GreaterThan(a, max)) max = a;
            }
            return max;
        }
        public static T Max<T>(Vector<T> vector) { return vector.Max(); }
        public static T Min<T>(Vector<T> vector) { return vector.Min(); }
        public static T DotProduct<T>(Vector<T> left, Vector<T> right) { return left.DotProduct(right); }

        public static Vector<U> Map<T, U>(Func<T, U> function, Vector<T> vector) { return NotNull(vector).ApplyMap(function, null); }
        public static Vector<U> MapInto<T, U>(Func<T, U> function, Vector<T> vector, Vector<U> result) { return NotNull(vector).ApplyMap(function, result); }

        static Vector<T> Apply<T>(Vector<T> vector, Func<T, T> function, Vector<T> result) { return MapInto(function, vector, result); }
        static Vector<T> Apply<T>(Vector<T> vector, Vector<T>.ElementFunction function, Vector<T> result) { return NotNull(vector).Apply(function, result); }
        static Vector<T> NotNull<T>(Vector<T> vector) { if (vector == null) throw new ArgumentNullException("vector"); return vector; }

        public static Vector<T> Abs<T>(Vector<T> vector) { return Apply(vector, Vector<T>.ElementFunction.Abs, null); }
        public static Vector<T> AbsInto<T>(Vector<T> vector, Vector<T> result) { return Apply(vector, Vector<T>.ElementFunction.Abs, result); }
        public static Vector<T> Sqrt<T>(Vector<T> vector) { return Apply(vector, Vector<T>.ElementFunction.Sqrt, null); }
        public static Vector<T> SqrtInto<T>(Vector<T> vector, Vector<T> result) { return Apply(vector, Vector<T>.ElementFunction.Sqrt, result); }
        public static Vector<T> Exp<T>(Vector<T> vector) { return Apply(vector, Vector<T>.ElementFunction.Exp, null); }
        public static Vector<T> ExpInto<T>(Vector<T> vector, Vector<T> result) { return Apply(vector, Vector<T>.ElementFunction.Exp, result); }
        public static Vector<T> Log<T>(Vector<T> vector) { return Apply(vector, Vector<T>.ElementFunction.Log, null); }
        public static Vector<T> LogInto<T>(Vector<T> vector, Vector<T> result) { return Apply(vector, Vector<T>.ElementFunction.Log, result); }
        public static Vector<T> Log10<T>(Vector<T> vector) { return Apply(vector, Vector<T>.ElementFunction.Log10, null); }
        public static Vector<T> Reciprocal<T>(Vector<T> vector) { return Apply(vector, Vector<T>.ElementFunction.Reciprocal, null); }
        public static Vector<T> Sin<T>(Vector<T> vector) { return Apply(vector, Vector<T>.ElementFunction.Sin, null); }
        public static Vector<T> Cos<T>(Vector<T> vector) { return Apply(vector, Vector<T>.ElementFunction.Cos, null); }
        public static Vector<T> Tan<T>(Vector<T> vector) { return Apply(vector, Vector<T>.ElementFunction.Tan, null); }
        public static Vector<T> Floor<T>(Vector<T> vector) { return Apply(vector, Vector<T>.ElementFunction.Floor, null); }
        public static Vector<T> Ceiling<T>(Vector<T> vector) { return Apply(vector, Vector<T>.ElementFunction.Ceiling, null); }
        public static Vector<T> Negate<T>(Vector<T> vector) { return Apply(vector, Operations<T>.Negate, null); }
        public static Vector<T> NegateInto<T>(Vector<T> vector, Vector<T> result) { return Apply(vector, Operations<T>.Negate, result); }
        public static Vector<T> Max<T>(T value, Vector<T> vector) { return NotNull(vector).ApplyMax(value, null); }
        public static Vector<T> Min<T>(T value, Vector<T> vector) { return NotNull(vector).ApplyMin(value, null); }
        public static Vector<T> MaxInto<T>(Vector<T> vector, T value, Vector<T> result) { return NotNull(vector).ApplyMax(value, result); }
        public static Vector<T> MinInto<T>(Vector<T> vector, T value, Vector<T> result) { return NotNull(vector).ApplyMin(value, result); }
        public static Vector<T> AcosInto<T>(Vector<T> vector, Vector<T> result) { return Apply(vector, Vector<T>.ElementFunction.Acos, result); }
        public static Vector<T> AcoshInto<T>(Vector<T> vector, Vector<T> result) { return Apply(vector, Vector<T>.ElementFunction.Acosh, result); }
        public static Vector<T> AsinInto<T>(Vector<T> vector, Vector<T> result) { return Apply(vector, Vector<T>.ElementFunction.Asin, result); }
        public static Vector<T> AsinhInto<T>(Vector<T> vector, Vector<T> result) { return Apply(vector, Vector<T>.ElementFunction.Asinh, result); }
        public static Vector<T> AtanInto<T>(Vector<T> vector, Vector<T> result) { return Apply(vector, Vector<T>.ElementFunction.Atan, result); }
        public static Vector<T> AtanhInto<T>(Vector<T> vector, Vector<T> result) { return Apply(vector, Vector<T>.ElementFunction.Atanh, result); }
        public static Vector<T> CeilingInto<T>(Vector<T> vector, Vector<T> result) { return Apply(vector, Vector<T>.ElementFunction.Ceiling, result); }
        public static Vector<T> CosInto<T>(Vector<T> vector, Vector<T> result) { return Apply(vector, Vector<T>.ElementFunction.Cos, result); }
        public static Vector<T> CoshInto<T>(Vector<T> vector, Vector<T> result) { return Apply(vector, Vector<T>.ElementFunction.Cosh, result); }
        public static Vector<T> FloorInto<T>(Vector<T> vector, Vector<T> result) { return Apply(vector, Vector<T>.ElementFunction.Floor, result); }
        public static Vector<T> Log10Into<T>(Vector<T> vector, Vector<T> result) { return Apply(vector, Vector<T>.ElementFunction.Log10, result); }
        public static Vector<T> LogInto<T>(Vector<T> vector, T newBase, Vector<T> result) { return NotNull(vector).ApplyLog(newBase, result); }
        public static Vector<T> ReciprocalInto<T>(Vector<T> vector, Vector<T> result) { return Apply(vector, Vector<T>.ElementFunction.Reciprocal, result); }
        public static Vector<T> SinInto<T>(Vector<T> vector, Vector<T> result) { return Apply(vector, Vector<T>.ElementFunction.Sin, result); }
        public static Vector<T> SinhInto<T>(Vector<T> vector, Vector<T> result) { return Apply(vector, Vector<T>.ElementFunction.Sinh, result); }
        public static Vector<T> TanInto<T>(Vector<T> vector, Vector<T> result) { return Apply(vector, Vector<T>.ElementFunction.Tan, result); }
        public static Vector<T> TanhInto<T>(Vector<T> vector, Vector<T> result) { return Apply(vector, Vector<T>.ElementFunction.Tanh, result); }
        public static Vector<bool> GreaterThanInto<T>(Vector<T> vector, T right, Vector<bool> result) { return NotNull(vector).ApplyGreaterThan(right, result); }
        public static Vector<bool> GreaterThanOrEqualToInto<T>(Vector<T> vector, T right, Vector<bool> result) { return NotNull(vector).ApplyGreaterThanOrEqualTo(right, result); }
        public static Vector<bool> LessThanInto<T>(Vector<T> vector, T right, Vector<bool> result) { return NotNull(vector).ApplyLessThan(right, result); }
        public static Vector<bool> LessThanOrEqualToInto<T>(Vector<T> vector, T right, Vector<bool> result) { return NotNull(vector).ApplyLessThanOrEqualTo(right, result); }
        public static Vector<bool> NotEqualToInto<T>(Vector<T> vector, T right, Vector<bool> result) { return NotNull(vector).ApplyNotEqualTo(right, result); }
        public static Vector<T> ElementwisePow<T>(Vector<T> vector, int exponent) { return NotNull(vector).ApplyPow(exponent, null); }
        public static Vector<T> ElementwisePow<T>(Vector<T> vector, T exponent) { return NotNull(vector).ApplyPow(exponent, null); }
        public static Vector<T> ElementwisePowInto<T>(Vector<T> vector, int exponent, Vector<T> result) { return NotNull(vector).ApplyPow(exponent, result); }
        public static Vector<T> ElementwisePowInto<T>(Vector<T> vector, T exponent, Vector<T> result) { return NotNull(vector).ApplyPow(exponent, result); }

        static Vector<T> Combine<T>(Vector<T> left, Vector<T> right, Func<T, T, T> op, Vector<T> result)
        {
            if (left.Length != right.Length) throw new DimensionMismatchException("left", "right");
            result = result ?? new DenseVector<T>(left.Length);
            for (int i = 0; i < left.Length; i++) result.SetValue(op(left.GetValue(i), right.GetValue(i)), i);
            return result;
        }

        public static Vector<T> Add<T>(Vector<T> left, Vector<T> right) { return Combine(left, right, Operations<T>.Add, null); }
        public static Vector<T> AddInto<T>(Vector<T> left, Vector<T> right, Vector<T> result) { return Combine(left, right, Operations<T>.Add, result); }
        public static Vector<T> Subtract<T>(Vector<T> left, Vector<T> right) { return Combine(left, right, Operations<T>.Subtract, null); }
        public static Vector<T> SubtractInto<T>(Vector<T> left, Vector<T> right, Vector<T> result) { return Combine(left, right, Operations<T>.Subtract, result); }
        public static Vector<T> SubtractInto<T>(T left, Vector<T> right, Vector<T> result) { return NotNull(right).ApplySubtractAsRight(left, result); }
        public static Vector<T> SubtractInto<T>(Vector<T> left, T right, Vector<T> result) { return NotNull(left).ApplySubtractAsLeft(right, result); }
        public static Vector<T> ElementwiseMultiply<T>(Vector<T> left, Vector<T> right) { return Combine(left, right, Operations<T>.Multiply, null); }
        public static Vector<T> ElementwiseMultiplyInto<T>(Vector<T> left, Vector<T> right, Vector<T> result) { return Combine(left, right, Operations<T>.Multiply, result); }
        public static Vector<T> ElementwiseDivide<T>(Vector<T> left, Vector<T> right) { return Combine(left, right, Operations<T>.Divide, null); }
        public static Vector<T> ElementwiseDivideInto<T>(Vector<T> left, Vector<T> right, Vector<T> result) { return Combine(left, right, Operations<T>.Divide, result); }
        public static Vector<T> Multiply<T>(T factor, Vector<T> vector) { return NotNull(vector).ApplyMultiply(factor, null); }
        public static Vector<T> MultiplyInto<T>(T factor, Vector<T> vector, Vector<T> result) { return NotNull(vector).ApplyMultiply(factor, result); }

        public static Vector<T> MultiplyInto<T>(LinearOperator<T> matrix, Vector<T> vector, Vector<T> result)
        {
            return LinearOperator<T>.MultiplyInto(matrix, vector, result);
        }

        public static void Swap<T>(Vector<T> left, Vector<T> right)
        {
            if (left.Length != right.Length) throw new DimensionMismatchException("left", "right");
            for (int i = 0; i < left.Length; i++) { T t = left.GetValue(i); left.SetValue(right.GetValue(i), i); right.SetValue(t, i); }
        }

        // Argument checks

        /// <summary>The length of <paramref name="vector"/>, which must not be null.</summary>
        public static int ThrowIfNull<T>(Vector<T> vector) { return NotNull(vector).Length; }
        public static int SafeLength<T>(IList<T> values) { return values == null ? 0 : values.Count; }
        public static int SafeArrayLength<T>(T[] values) { return values == null ? 0 : values.Length; }
        public static Exception NotLongEnough(string paramName) { return new ArgumentException("The vector is not long enough.", paramName); }
        public static Exception VectorTooShortException(string paramName) { return NotLongEnough(paramName); }
        public static Exception DimensionMismatch(string paramName) { return new DimensionMismatchException(paramName, DimensionType.Length); }
    }

    /// <summary>Creates matrices.</summary>
    public static partial class Matrix
    {
        public static DenseMatrix<T> Create<T>(int rowCount, int columnCount) { return new DenseMatrix<T>(rowCount, columnCount); }
        public static DenseMatrix<T> Create<T>(int rowCount, int columnCount, MatrixElementOrder elementOrder) { return new DenseMatrix<T>(rowCount, columnCount, elementOrder); }
        public static DenseMatrix<T> Create<T>(T[,] values) { return new DenseMatrix<T>(values); }
        public static DenseMatrix<T> Create<T>(int rowCount, int columnCount, T[] values, MatrixElementOrder elementOrder) { return new DenseMatrix<T>(rowCount, columnCount, (T[])values.Clone(), elementOrder); }
        public static DenseMatrix<T> Create<T>(int rowCount, int columnCount, T[] values, bool reuseComponentArray, MatrixElementOrder elementOrder) { return new DenseMatrix<T>(rowCount, columnCount, values, reuseComponentArray, elementOrder); }
        public static DenseMatrix<T> Create<T>(int rowCount, int columnCount, T[] values, int offset, int leadingDimension, MatrixElementOrder elementOrder) { return new DenseMatrix<T>(rowCount, columnCount, values, offset, leadingDimension, elementOrder); }
        public static DenseMatrix<T> Create<T>(int rowCount, int columnCount, Func<int, int, T> initializer) { return new DenseMatrix<T>(rowCount, columnCount, initializer); }

        /// <summary>A matrix whose columns are <paramref name="columns"/>.</summary>
        public static DenseMatrix<T> Create<T>(params Vector<T>[] columns)
        {
            int rows = columns.Length == 0 ? 0 : columns[0].Length;
            var result = new DenseMatrix<T>(rows, columns.Length);
            for (int j = 0; j < columns.Length; j++) columns[j].CopyTo(result.GetColumn(j));
            return result;
        }

        public static DenseMatrix<T> CreateIdentity<T>(int dimension)
        {
            var result = new DenseMatrix<T>(dimension, dimension);
            for (int i = 0; i < dimension; i++) result.SetValue(Operations<T>.One, i, i);
            return result;
        }

        public static Matrix<T> Multiply<T>(Matrix<T> left, Matrix<T> right) { return MultiplyInto(left, TransposeOperation.None, right, TransposeOperation.None, null); }
        public static Matrix<T> MultiplyInto<T>(Matrix<T> left, Matrix<T> right, Matrix<T> result) { return MultiplyInto(left, TransposeOperation.None, right, TransposeOperation.None, result); }
        public static Vector<T> Multiply<T>(LinearOperator<T> matrix, Vector<T> vector) { return LinearOperator<T>.MultiplyInto(matrix, vector, null); }
        public static Vector<T> Multiply<T>(LinearOperator<T> matrix, TransposeOperation transpose, Vector<T> vector) { return LinearOperator<T>.MultiplyInto(matrix, transpose, vector, null); }
        public static Matrix<T> Multiply<T>(Matrix<T> left, TransposeOperation leftOperation, Matrix<T> right, TransposeOperation rightOperation) { return MultiplyInto(left, leftOperation, right, rightOperation, null); }
        public static Matrix<T> MultiplyInto<T>(Matrix<T> left, TransposeOperation leftOperation, Matrix<T> right, Matrix<T> result) { return MultiplyInto(left, leftOperation, right, TransposeOperation.None, result); }
        public static Vector<T> MultiplyInto<T>(LinearOperator<T> matrix, Vector<T> vector, Vector<T> result) { return LinearOperator<T>.MultiplyInto(matrix, vector, result); }
        public static Vector<T> MultiplyInto<T>(LinearOperator<T> matrix, TransposeOperation transpose, Vector<T> vector, Vector<T> result) { return LinearOperator<T>.MultiplyInto(matrix, transpose, vector, result); }

        /// <summary>result = op(left) * op(right).</summary>
        public static Matrix<T> MultiplyInto<T>(Matrix<T> left, TransposeOperation leftOperation, Matrix<T> right, TransposeOperation rightOperation, Matrix<T> result)
        {
            if (left == null) throw new ArgumentNullException("left");
            if (right == null) throw new ArgumentNullException("right");
            bool lt = leftOperation == TransposeOperation.Transpose || leftOperation == TransposeOperation.ConjugateTranspose;
            bool rt = rightOperation == TransposeOperation.Transpose || rightOperation == TransposeOperation.ConjugateTranspose;
            int m = lt ? left.ColumnCount : left.RowCount, k = lt ? left.RowCount : left.ColumnCount;
            int n = rt ? right.RowCount : right.ColumnCount;
            if (k != (rt ? right.ColumnCount : right.RowCount)) throw new DimensionMismatchException(DimensionType.Column, "left", DimensionType.Row, "right");
            result = result ?? new DenseMatrix<T>(m, n);
            // A matrix that holds its elements only implicitly (a decomposition's orthogonal factor) gives them through ToArray.
            if (!(right is DenseMatrix<T>)) right = new DenseMatrix<T>(right.RowCount, right.ColumnCount, right.ToArray(MatrixElementOrder.ColumnMajor), MatrixElementOrder.ColumnMajor);
            Vector<T> column = new DenseVector<T>(k);
            for (int j = 0; j < n; j++)
            {
                (rt ? right.GetRow(j) : right.GetColumn(j)).CopyTo(column);
                if (rightOperation == TransposeOperation.Conjugate || rightOperation == TransposeOperation.ConjugateTranspose) column.MapInPlace(Operations<T>.Conjugate);
                LinearOperator<T>.MultiplyInto(left, leftOperation, column, result.GetColumn(j));
            }
            return result;
        }

        public static Exception NotSquareException() { return new DimensionMismatchException(DimensionType.Row, "matrix", DimensionType.Column); }
        public static Exception NotSquareException(string paramName) { return new DimensionMismatchException(DimensionType.Row, paramName, DimensionType.Column); }
        public static Exception RowMismatchException(string paramName) { return new DimensionMismatchException(paramName, DimensionType.Row); }
        public static Exception RowMismatchException(string paramName, string otherParamName) { return new DimensionMismatchException(DimensionType.Row, paramName, DimensionType.Row, otherParamName); }
        public static Exception ColumnMismatchException(string paramName) { return new DimensionMismatchException(paramName, DimensionType.Column); }
        public static Exception ColumnMismatchException(string paramName, string otherParamName) { return new DimensionMismatchException(DimensionType.Column, paramName, DimensionType.Column, otherParamName); }
        public static Exception DimensionMismatch(string paramName) { return new DimensionMismatchException(paramName, DimensionType.Unknown); }
    }
}

namespace Extreme.Mathematics
{
    public static partial class Matrix
    {
        public static SymmetricMatrix<T> CreateSymmetric<T>(int dimension) { return new SymmetricMatrix<T>(dimension); }
        public static DiagonalMatrix<T> CreateDiagonal<T>(Vector<T> diagonal) { return new DiagonalMatrix<T>(diagonal.Length, diagonal.Length, diagonal); }
        public static DiagonalMatrix<T> CreateDiagonal<T>(int rowCount, int columnCount, Vector<T> diagonal) { return new DiagonalMatrix<T>(rowCount, columnCount, diagonal); }
        public static TriangularMatrix<T> CreateUpperTriangular<T>(int rowCount, int columnCount) { return new TriangularMatrix<T>(MatrixTriangle.Upper, rowCount, columnCount); }
        public static TriangularMatrix<T> CreateLowerTriangular<T>(int rowCount, int columnCount) { return new TriangularMatrix<T>(MatrixTriangle.Lower, rowCount, columnCount); }

        public static TriangularMatrix<T> ExtractUpperTriangle<T>(Matrix<T> matrix) { return Extract(matrix, MatrixTriangle.Upper, matrix.RowCount, matrix.ColumnCount, MatrixDiagonal.NonUnitDiagonal); }
        public static TriangularMatrix<T> ExtractUpperTriangle<T>(Matrix<T> matrix, MatrixDiagonal diagonal) { return Extract(matrix, MatrixTriangle.Upper, matrix.RowCount, matrix.ColumnCount, diagonal); }
        public static TriangularMatrix<T> ExtractUpperTriangle<T>(Matrix<T> matrix, int rowCount, int columnCount, MatrixDiagonal diagonal) { return Extract(matrix, MatrixTriangle.Upper, rowCount, columnCount, diagonal); }
        public static TriangularMatrix<T> ExtractLowerTriangle<T>(Matrix<T> matrix) { return Extract(matrix, MatrixTriangle.Lower, matrix.RowCount, matrix.ColumnCount, MatrixDiagonal.NonUnitDiagonal); }
        public static TriangularMatrix<T> ExtractLowerTriangle<T>(Matrix<T> matrix, MatrixDiagonal diagonal) { return Extract(matrix, MatrixTriangle.Lower, matrix.RowCount, matrix.ColumnCount, diagonal); }
        public static TriangularMatrix<T> ExtractLowerTriangle<T>(Matrix<T> matrix, int rowCount, int columnCount, MatrixDiagonal diagonal) { return Extract(matrix, MatrixTriangle.Lower, rowCount, columnCount, diagonal); }

        /// <summary>A copy of one triangle of the leading rowCount x columnCount block.</summary>
        static TriangularMatrix<T> Extract<T>(Matrix<T> matrix, MatrixTriangle triangle, int rowCount, int columnCount, MatrixDiagonal diagonal)
        {
            if (matrix == null) throw new ArgumentNullException("matrix");
            var result = new TriangularMatrix<T>(triangle, rowCount, columnCount, diagonal);
            for (int j = 0; j < columnCount; j++)
                for (int i = 0; i < rowCount; i++)
                    if (result.IsElementWritable(i, j)) result.SetValue(matrix.GetValue(i, j), i, j);
            return result;
        }

        /// <summary>The symmetric matrix whose <paramref name="triangle"/> is that of the block of <paramref name="matrix"/> at (row, column).</summary>
        public static SymmetricMatrix<T> ExtractSymmetric<T>(Matrix<T> matrix, int dimension, int row, int column, MatrixTriangle triangle)
        {
            var result = new SymmetricMatrix<T>(dimension);
            for (int j = 0; j < dimension; j++)
                for (int i = 0; i <= j; i++)
                    result.SetValue(triangle == MatrixTriangle.Lower ? matrix.GetValue(row + j, column + i) : matrix.GetValue(row + i, column + j), i, j);
            return result;
        }

        public static SymmetricMatrix<T> ExtractSymmetric<T>(Matrix<T> matrix) { return ExtractSymmetric(matrix, matrix.RowCount, 0, 0, MatrixTriangle.Upper); }
    }
}
