using System;
using System.Collections.Generic;
using System.Linq;
using Extreme.DataAnalysis;

namespace Extreme.Mathematics
{
    public abstract partial class Vector<T>
    {
        /// <summary>The largest element; <paramref name="index"/> receives its position.</summary>
        public T Max(out int index) { index = MaxIndex(); return GetValue(index); }

        /// <summary>The smallest element; <paramref name="index"/> receives its position.</summary>
        public T Min(out int index) { index = MinIndex(); return GetValue(index); }

        /// <summary>The values as a categorical vector whose categories are sorted in <paramref name="sortOrder"/>.</summary>
        public ICategoricalVector AsCategorical(SortOrder sortOrder)
        {
            var result = (CategoricalVector<T>)AsCategorical();
            if (sortOrder != SortOrder.Descending) return result;
            var categories = result.CategoryIndex.Reverse().ToArray();
            return AsCategorical(new ArrayIndex<T>(categories, false));
        }

        /// <summary>The values as a categorical vector over <paramref name="categoryIndex"/>; values that are no
        /// category of it are missing.</summary>
        public ICategoricalVector AsCategorical(IIndex categoryIndex)
        {
            var categories = (Index<T>)categoryIndex;
            var levels = new int[Length];
            for (int i = 0; i < levels.Length; i++)
                levels[i] = IsMissing(i) || !categories.TryLookup(GetValue(i), out int level) ? -1 : level;
            return new CategoricalVector<T>(categories, levels);
        }
    }

    public static partial class Vector
    {
        /// <summary>The largest absolute value of the elements; <paramref name="index"/> receives its position.</summary>
        public static T AbsoluteMax<T>(Vector<T> vector, out int index)
        {
            index = vector.AbsoluteMaxIndex();
            return Operations<T>.Abs(vector.GetValue(index));
        }

        /// <summary>A copy of the elements in ascending order.</summary>
        public static Vector<T> Sort<T>(Vector<T> vector)
        {
            T[] values = vector.ToArray();
            Array.Sort(values, Comparer<T>.Default);
            return Create(values, true);
        }

        public static LinearAlgebra.DenseVector<T> Create<T>(IList<T> values, ArrayMutability mutability)
        {
            var result = Create(values);
            result.ProtectInPlace(mutability);
            return result;
        }
    }
}
