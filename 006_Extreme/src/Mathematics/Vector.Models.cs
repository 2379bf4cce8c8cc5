using System;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics
{
    public static partial class Vector
    {
        /// <summary>result = <paramref name="factor"/> times <paramref name="vector"/>.</summary>
        public static Vector<T> MultiplyInto<T>(Vector<T> vector, T factor, Vector<T> result)
        {
            return vector.CopyTo(result).MultiplyInPlace(factor);
        }

        /// <summary>The elements of <paramref name="first"/> followed by those of <paramref name="second"/>.</summary>
        public static DenseVector<T> Join<T>(Vector<T> first, Vector<T> second)
        {
            return Create<T>(first.Length + second.Length, i => i < first.Length ? first[i] : second[i - first.Length]);
        }

        /// <summary>The values <paramref name="lowerBound"/>, <paramref name="lowerBound"/> + 1, ... up to and including <paramref name="upperBound"/>.</summary>
        public static DenseVector<double> CreateRange(double lowerBound, double upperBound, ArrayMutability mutability)
        {
            var result = Create<double>((int)Math.Floor(upperBound - lowerBound) + 1, i => lowerBound + i);
            result.ProtectInPlace(mutability);
            return result;
        }

        /// <summary>Applies <paramref name="function"/> to the pairs of elements of two vectors of equal length.</summary>
        public static Vector<U> Map<T1, T2, U>(Func<T1, T2, U> function, Vector<T1> first, Vector<T2> second)
        {
            if (function == null) throw new ArgumentNullException("function");
            if (first.Length != second.Length) throw new DimensionMismatchException("second", DimensionType.Length);
            return Create<U>(first.Length, i => function(first[i], second[i]));
        }
    }

    public abstract partial class Vector<T>
    {
        /// <summary>Sets the mutability of the vector and returns it.</summary>
        public Vector<T> ProtectInPlace(ArrayMutability mutability = ArrayMutability.Immutable)
        {
            Attributes = (Attributes & ~ArrayAttributes.FromMutability((ArrayMutability)0xF0000))
                | ArrayAttributes.FromMutability(mutability);
            return this;
        }

        /// <summary>The value that marks an element as missing.</summary>
        public T MissingValue { get { return ElementType<T>.MissingValue; } }

        /// <summary>Copies the elements, converted to <typeparamref name="U"/>, into <paramref name="result"/>.</summary>
        public Vector<U> CastInto<U>(Vector<U> result)
        {
            if (result == null) throw new ArgumentNullException("result");
            CheckLength(Length, result.Length);
            for (int i = 0; i < Length; i++)
            {
                if (IsMissing(i)) { result.SetMissing(i); continue; }
                object value = GetValue(i);
                result.SetValue(value is U u ? u : (U)Convert.ChangeType(value, typeof(U)), i);
            }
            return result;
        }

        /// <summary>The elements from <paramref name="startIndex"/> to the end.</summary>
        public Vector<T> GetSlice(int startIndex) { return GetSlice(startIndex, Length - 1); }

        /// <summary>The elements at the listed positions.</summary>
        public Vector<T> GetSlice(int[] indexes) { return this[indexes]; }

        public static Vector<T> operator +(T left, Vector<T> right) { return right.Clone().AddInPlace(left); }
        public static Vector<T> operator -(T left, Vector<T> right) { return right.Clone().NegateInPlace().AddInPlace(left); }

        /// <summary>Replaces each element by the sum of the elements up to and including it, and returns the vector.</summary>
        public Vector<T> CumulativeSumInPlace()
        {
            T sum = Operations<T>.Zero;
            for (int i = 0; i < Length; i++) { sum = Operations<T>.Add(sum, GetValue(i)); SetValue(sum, i); }
            return this;
        }

        /// <summary>The sums of the elements up to and including each element.</summary>
        public Vector<T> CumulativeSum() { return Clone().CumulativeSumInPlace(); }

        /// <summary>Writes <paramref name="function"/> of each element into <paramref name="result"/> (a new vector when null).</summary>
        public Vector<T> MapInto(Func<T, T> function, Vector<T> result)
        {
            return Vector.MapInto(function, this, result ?? Vector.Create<T>(Length));
        }

        /// <summary>Replaces each element by its square root and returns the vector.</summary>
        public Vector<T> SqrtInPlace() { return Vector.SqrtInto(this, this); }

        /// <summary>Replaces each element by its exponential and returns the vector.</summary>
        public Vector<T> ExpInPlace() { return Vector.ExpInto(this, this); }

        /// <summary>The aggregate of the elements of each group of <paramref name="grouping"/>.</summary>
        public Vector<U> AggregateBy<U>(Extreme.DataAnalysis.IGrouping grouping, Extreme.DataAnalysis.AggregatorGroup<U> aggregator)
        {
            return aggregator.AggregateInto(this, grouping, null);
        }

        static void CheckLength(int length, int other)
        {
            if (length != other) throw new DimensionMismatchException("result", DimensionType.Length);
        }
    }

    public static partial class Matrix
    {
        /// <summary>The symmetric matrix whose <paramref name="triangle"/> is read from <paramref name="values"/>.</summary>
        public static LinearAlgebra.SymmetricMatrix<T> CreateSymmetric<T>(int dimension, Collections.Array2D<T> values, MatrixTriangle triangle,
            MatrixElementOrder elementOrder, ArrayMutability mutability)
        {
            var result = CreateSymmetric<T>(dimension);
            bool rowMajor = elementOrder == MatrixElementOrder.RowMajor;
            for (int j = 0; j < dimension; j++)
                for (int i = 0; i <= j; i++)
                {
                    int r = triangle == MatrixTriangle.Upper ? i : j, c = triangle == MatrixTriangle.Upper ? j : i;
                    result.SetValue(rowMajor ? values[c, r] : values[r, c], i, j);
                }
            result.ProtectInPlace(mutability);
            return result;
        }
    }

    public abstract partial class Matrix<T>
    {
        /// <summary>Sets the mutability of the matrix and returns it.</summary>
        public Matrix<T> ProtectInPlace(ArrayMutability mutability = ArrayMutability.Immutable)
        {
            Attributes = (Attributes & ~ArrayAttributes.FromMutability((ArrayMutability)0xF0000))
                | ArrayAttributes.FromMutability(mutability);
            return this;
        }

        /// <summary>The value of <paramref name="reduction"/> for each column.</summary>
        public Vector<U> ReduceColumns<U>(Func<Vector<T>, U> reduction)
        {
            return Vector.Create<U>(ColumnCount, j => reduction(GetColumn(j)));
        }

        /// <summary>The matrix of the listed columns, in that order.</summary>
        public Matrix<T> GetColumns(System.Collections.Generic.IEnumerable<int> columnIndexes)
        {
            return this[LinearAlgebra.Range.All, columnIndexes];
        }

        /// <summary>
        /// Applies <paramref name="function"/> to each row and its row of <paramref name="result"/>; the rows the
        /// function returns are copied into the result, which is created from the first when null.
        /// </summary>
        public Matrix<T> MapRowsInto(Func<Vector<T>, Vector<T>, Vector<T>> function, Matrix<T> result)
        {
            if (function == null) throw new ArgumentNullException("function");
            for (int i = 0; i < RowCount; i++)
            {
                Vector<T> row;
                if (result == null)
                {
                    row = function(GetRow(i), null);
                    result = Matrix.Create<T>(RowCount, row.Length);
                }
                else row = function(GetRow(i), result.GetRow(i));
                row.CopyTo(result.GetRow(i));
            }
            return result ?? Matrix.Create<T>(0, 0);
        }
    }
}
