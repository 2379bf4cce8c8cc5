using System;

namespace Extreme.Mathematics
{
    public static partial class Vector
    {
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

        static void CheckLength(int length, int other)
        {
            if (length != other) throw new DimensionMismatchException("result", DimensionType.Length);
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
