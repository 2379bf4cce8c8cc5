using System;
using Extreme.DataAnalysis;

namespace Extreme.Mathematics
{
    // Vector members the statistics code calls (Stats, the one-sample tests, the distributions).
    public abstract partial class Vector<T>
    {
        /// <summary>Returns a vector with the elements converted to <typeparamref name="U"/>.</summary>
        public Vector<U> Cast<U>()
        {
            if (typeof(U) == typeof(T)) return (Vector<U>)(object)this;
            return Map(x => (U)System.Convert.ChangeType(x, typeof(U), System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>Sorts the elements in ascending order and returns this vector.</summary>
        public Vector<T> SortInPlace()
        {
            T[] values = ToArray();
            Array.Sort(values, (a, b) => Operations<T>.Compare(a, b));
            for (int i = 0; i < values.Length; i++) SetValue(values[i], i);
            return this;
        }

        /// <summary>Replaces each element by its absolute value and returns this vector.</summary>
        public Vector<T> AbsInPlace() { return MapInPlace(Operations<T>.Abs); }

        /// <summary>Copies the elements into an array slice, through its stride.</summary>
        public void CopyTo(global::Extreme.Collections.ArraySlice<T> destination)
        {
            for (int i = 0; i < Length; i++) destination[i] = GetValue(i);
        }

        /// <summary>Sets the name of this vector and returns it.</summary>
        public Vector<T> WithName<K>(K key)
        {
            ((IVector)this).Name = Extreme.DataAnalysis.Index.Create(new[] { key });
            return this;
        }
    }
}

namespace Extreme.Mathematics
{
    // Matrix members Stats calls: aggregates per row/column, row reductions, listwise deletion.
    public abstract partial class Matrix<T>
    {
        public Vector<U> AggregateRows<U>(global::Extreme.DataAnalysis.AggregatorGroup<U> aggregator)
        {
            return Vector.Create(RowCount, i => aggregator.Aggregate(GetRow(i)));
        }

        public Vector<U> AggregateColumns<U>(global::Extreme.DataAnalysis.AggregatorGroup<U> aggregator)
        {
            return Vector.Create(ColumnCount, j => aggregator.Aggregate(GetColumn(j)));
        }

        /// <summary>Applies <paramref name="reduction"/> to each row.</summary>
        public LinearAlgebra.DenseVector<U> ReduceRows<U>(Func<Vector<T>, U> reduction)
        {
            return Vector.Create(RowCount, i => reduction(GetRow(i))).AsDenseVector();
        }

        /// <summary>Returns the matrix without the rows (or columns) that hold a missing value.</summary>
        public Matrix<T> RemoveWithMissingValues(DimensionType dimension)
        {
            bool byRow = dimension != DimensionType.Column;
            int count = byRow ? RowCount : ColumnCount, other = byRow ? ColumnCount : RowCount;
            var kept = new System.Collections.Generic.List<int>();
            for (int i = 0; i < count; i++)
            {
                bool missing = false;
                for (int j = 0; j < other && !missing; j++)
                    missing = Operations<T>.IsNaN(byRow ? GetValue(i, j) : GetValue(j, i));
                if (!missing) kept.Add(i);
            }
            return byRow
                ? Matrix.Create<T>(kept.Count, ColumnCount, (i, j) => GetValue(kept[i], j))
                : Matrix.Create<T>(RowCount, kept.Count, (i, j) => GetValue(i, kept[j]));
        }
    }

    public static partial class Matrix
    {
        /// <summary>Creates a dense matrix over the elements of a 2-D array (sharing its storage).</summary>
        public static LinearAlgebra.DenseMatrix<T> Create<T>(int rowCount, int columnCount, global::Extreme.Collections.Array2D<T> values, MatrixElementOrder elementOrder, ArrayMutability mutability)
        {
            return new LinearAlgebra.DenseMatrix<T>(rowCount, columnCount, values.Values, values.Offset, values.LeadingDimension, elementOrder);
        }
    }
}

namespace Extreme
{
    using Extreme.Mathematics;
    using Extreme.Mathematics.LinearAlgebra;

    public static partial class SymmetricMatrixExtensions
    {
        /// <summary>Divides each element (i, j) by factors[i]·factors[j].</summary>
        public static SymmetricMatrix<T> UnscaleRowsAndColumnsInPlace<T>(this SymmetricMatrix<T> matrix, Vector<T> factors)
        {
            for (int j = 0; j < matrix.ColumnCount; j++)
                for (int i = 0; i <= j; i++)
                    matrix.SetValue(Operations<T>.Divide(matrix.GetValue(i, j), Operations<T>.Multiply(factors[i], factors[j])), i, j);
            return matrix;
        }
    }
}

namespace Extreme
{
    using Extreme.Mathematics;
    using Extreme.Mathematics.LinearAlgebra;

    internal static partial class Error
    {
        /// <summary>The right-hand side's rows do not match the decomposed matrix.</summary>
        public static DimensionMismatchException O(string paramName)
        {
            return new DimensionMismatchException(paramName, DimensionType.Row);
        }
    }

    internal static class SymmetricMatrixStorage
    {
        // SG: the storage description of a symmetric matrix (its stored triangle), read by the eigen solver.
        extension<T>(SymmetricMatrix<T> matrix)
        {
            public SymmetricMatrix<T> SG => matrix;
        }
    }
}
