using System;
using System.Collections.Generic;
using System.Linq;
using Extreme.DataAnalysis;
using Extreme.Mathematics;

namespace Extreme
{
    internal partial class VectorStorage
    {
        /// <summary>Row <paramref name="index"/> as a vector of <typeparamref name="T"/>, one element per column.</summary>
        public Vector<T> GetRowAs<T>(int index, ArrayMutability mutability)
        {
            var values = new T[Count];
            for (int j = 0; j < values.Length; j++)
            {
                object value = this[j].GetValue(index);
                values[j] = value is T ? (T)value : (T)Convert.ChangeType(value, typeof(T));
            }
            return Vector.Create(values, mutability);
        }
    }

    /// <summary>The key of a column, as the one-key index (CI) a column vector carries for its name.</summary>
    [Serializable]
    internal sealed class ColumnName<T> : CI<T>
    {
        public ColumnName(T key) : base(key) { }

        public override string ToString() => Convert.ToString(GetValue(0));
    }

    /// <summary>The row keys 0, 1, ..., length - 1 of a data frame read from a file.</summary>
    [Serializable]
    internal class RangeIndex : DiscreteIndex
    {
        public RangeIndex(int length) : base(length) { }
    }

    // The argument checks of the data-frame files.
    internal static class RAB
    {
        public static void O(object value, string name) => Utility.Verify(value, name);
    }

    internal static class Utility
    {
        /// <summary>Throws when <paramref name="value"/> is null.</summary>
        public static void Verify(object value, string name)
        {
            if (value == null) throw new ArgumentNullException(name);
        }
    }

    internal static partial class ArrayHelper
    {
        public static T[] Create<T>(int length, Func<int, T> generator) => FillElements(length, generator);
    }

    internal static class VectorValuesExtensions
    {
        /// <summary>The elements of <paramref name="vector"/> at the listed positions.</summary>
        public static IVector GetValues(this IVector vector, IEnumerable<int> indexes) => vector.GetValues(indexes.ToArray());
    }
}

namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    internal static partial class LinearAlgebraOperations
    {
        /// <summary>The element type two columns can both be held as (the other when one is null).</summary>
        public static Type FindCommonType(Type a, Type b) => TypeHelper.GetCommonType(a, b);
    }
}

namespace Extreme.Mathematics
{
    public abstract partial class Matrix<T>
    {
        /// <summary>A new matrix of the listed rows of this matrix, in the order listed.</summary>
        public Matrix<T> GetRows(IEnumerable<int> rows)
        {
            int[] positions = rows.ToArray();
            var result = Matrix.Create<T>(positions.Length, ColumnCount);
            for (int i = 0; i < positions.Length; i++) GetRow(positions[i]).CopyTo(result.GetRow(i));
            return result;
        }
    }
}

namespace Extreme.Mathematics
{
    public static partial class Vector
    {
        /// <summary>A vector of <paramref name="values"/> whose elements are keyed by <paramref name="index"/>.</summary>
        public static LinearAlgebra.DenseVector<T> Create<T, K>(IList<T> values, IList<K> index, ArrayMutability mutability)
        {
            var result = Create(values, mutability);
            result.Index = index as Index<K> ?? Extreme.DataAnalysis.Index.Create(index);
            return result;
        }
    }
}
