using System;
using Extreme.Collections;
using Extreme.DataAnalysis;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics
{
    public static partial class Vector
    {
        /// <summary>The position of the largest element of <paramref name="vector"/>.</summary>
        public static int MaxIndex<T>(Vector<T> vector) { return vector.MaxIndex(); }
    }

    public static partial class Matrix
    {
        /// <summary>The natural logarithms of the elements of <paramref name="matrix"/>.</summary>
        public static Matrix<T> Log<T>(Matrix<T> matrix) { return matrix.Clone().MapInPlace(Operations<T>.Log); }

        public static DenseMatrix<T> Create<T>(int rowCount, int columnCount, T[] values, MatrixElementOrder elementOrder,
            bool reuseComponentArray, ArrayMutability mutability)
        {
            var result = new DenseMatrix<T>(rowCount, columnCount, values, reuseComponentArray, elementOrder);
            result.ProtectInPlace(mutability);
            return result;
        }
    }

    public abstract partial class Matrix<T>
    {
        /// <summary>The columns <paramref name="startColumn"/> to <paramref name="endColumn"/> (a view where the storage allows).</summary>
        public virtual Matrix<T> GetColumns(int startColumn, int endColumn)
        {
            return GetSubmatrix(0, RowCount - 1, startColumn, endColumn);
        }

        public Matrix<T> MapInPlace(Func<T, T> function)
        {
            for (int j = 0; j < ColumnCount; j++)
                for (int i = 0; i < StoredRowEnd(j); i++)
                    SetValue(function(GetValue(i, j)), i, j);
            return this;
        }

        public Matrix<T> SetToZero()
        {
            for (int j = 0; j < ColumnCount; j++)
                for (int i = 0; i < RowCount; i++)
                    SetValue(Operations<T>.Zero, i, j);
            return this;
        }

        /// <summary>Adds the product of <paramref name="left"/> and <paramref name="right"/> to this matrix.</summary>
        public Matrix<T> AddProductInPlace(Matrix<T> left, Matrix<T> right) { return AddInPlace(Matrix.Multiply(left, right)); }

        /// <summary>Labels the rows with the observations' index and the columns with the categories.</summary>
        internal Matrix<T> ApplyDependentIndexMask(IIndex rowIndex, IIndex categoryIndex)
        {
            RowIndex = rowIndex;
            ColumnIndex = categoryIndex;
            return this;
        }

        /// <summary>Labels the rows and columns.</summary>
        internal Matrix<T> RG(IIndex rowIndex, IIndex columnIndex)
        {
            RowIndex = rowIndex;
            ColumnIndex = columnIndex;
            return this;
        }
    }

    public abstract partial class Vector<T>
    {
        /// <summary>The matrix whose columns hold the elements in turn (column-major order).</summary>
        public Matrix<T> Reshape(int rowCount, int columnCount)
        {
            if (rowCount * columnCount != Length) throw new DimensionMismatchException("rowCount", DimensionType.Length);
            return Matrix.Create<T>(rowCount, columnCount, (i, j) => GetValue(i + j * rowCount));
        }

        /// <summary>Adds op(<paramref name="matrix"/>) times <paramref name="vector"/>.</summary>
        public Vector<T> AddProductInPlace(LinearOperator<T> matrix, TransposeOperation transpose, Vector<T> vector)
        {
            return AddInPlace(matrix.Multiply(transpose, vector));
        }
    }
}

namespace Extreme.Mathematics.LinearAlgebra
{
    public partial class DenseMatrix<T>
    {
        /// <summary>A view of the columns <paramref name="startColumn"/> to <paramref name="endColumn"/>.</summary>
        public override Matrix<T> GetColumns(int startColumn, int endColumn)
        {
            int count = Math.Max(0, endColumn - startColumn + 1);
            return new DenseMatrix<T>(RowCount, count, values, count == 0 ? 0 : Index(0, startColumn), leadingDimension, elementOrder);
        }
    }
}

namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    internal static partial class LinearAlgebraOperations
    {
        /// <summary>c = alpha op(a) op(b) + beta c, through the current linear algebra provider.</summary>
        public static void MultiplyAndAddInPlace<T>(TransposeOperation transa, TransposeOperation transb, int m, int n, int k,
            T alpha, Array2D<T> a, Array2D<T> b, T beta, Array2D<T> c)
        {
            CoreImplementations<T>.LinearAlgebra.MultiplyAndAddInPlace(transa, transb, m, n, k, alpha, a, b, beta, c);
        }
    }
}
