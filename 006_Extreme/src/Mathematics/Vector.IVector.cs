using System;
using System.Collections.Generic;
using System.Linq;
using Extreme.DataAnalysis;

namespace Extreme.Mathematics
{
    // The data-frame face of Vector<T>: keys (Index, Name), boxed access, missing values, categorical view.
    public abstract partial class Vector<T> : IVector
    {
        public Type ElementType => typeof(T);

        IIndex name;

        /// <summary>The name of the vector (its key as a column of a data frame).</summary>
        public string Name
        {
            get { return name == null || name.Length == 0 ? null : Convert.ToString(name[0]); }
            set { name = value == null ? null : Extreme.DataAnalysis.Index.Create(new[] { value }); }
        }

        IIndex IVector.Name { get { return name; } set { name = value; } }

        public IIndex Index { get; set; }

        object IVector.GetValue(int index) => GetValue(index);

        IVector IVector.GetSlice(Slice slice) => GetSlice(slice);

        /// <summary>The elements at the given positions, with their keys; a negative position gives a missing value.</summary>
        public Vector<T> this[int[] indexes]
        {
            get
            {
                var result = Vector.Create(indexes.Length, i => indexes[i] < 0 ? ElementType<T>.MissingValue : GetValue(indexes[i]));
                if (indexes.Any(i => i < 0)) result.Attributes |= ArrayAttributes.HasMissingValues;
                else if (Index != null) result.Index = Index[indexes];
                return result;
            }
        }

        /// <summary>The elements at the given positions (a copy of all of them when <paramref name="newIndex"/> is null).</summary>
        public IVector GetValues(int[] newIndex) => newIndex == null ? Protect() : this[newIndex];

        public IVector Append(IVector other)
        {
            Vector<T> tail = other.As<T>();
            var result = Vector.Create(Length + tail.Length, i => i < Length ? GetValue(i) : tail.GetValue(i - Length));
            if (Index != null && other.Index != null) result.Index = Index.JoinWith(other.Index, JoinType.Outer, out _, out _);
            return result;
        }

        /// <summary>Adds <paramref name="count"/> missing values after the existing ones, or before them when
        /// <paramref name="missingFirst"/> is true.</summary>
        public IVector AppendMissingValues(int count, bool missingFirst)
        {
            T missing = ElementType<T>.MissingValue;
            int offset = missingFirst ? count : 0;
            return Vector.Create(Length + count, i => i >= offset && i < offset + Length ? GetValue(i - offset) : missing);
        }

        /// <summary>Fills each missing value with the last present value before it (forward) or the first after it
        /// (backward), over at most <paramref name="limit"/> consecutive missing values.</summary>
        public IVector ReplaceMissingValues(Direction direction, int limit = 1073741824)
        {
            T[] values = ToArray();
            int step = direction == Direction.Forward ? 1 : -1;
            int start = step > 0 ? 0 : Length - 1;
            int last = -1, run = 0;
            for (int i = start; i >= 0 && i < Length; i += step)
            {
                if (!IsMissing(i)) { last = i; run = 0; }
                else if (last >= 0 && ++run <= limit) values[i] = values[last];
            }
            var result = Vector.Create(values, true);
            result.Index = Index;
            return result;
        }

        /// <summary>This vector as a vector of <typeparamref name="U"/>: itself when the types match, else a converted copy.</summary>
        public Vector<U> As<U>()
        {
            var same = this as Vector<U>;
            if (same != null) return same;
            var result = Vector.Create(Length, i => (U)Convert.ChangeType(GetValue(i), typeof(U)));
            result.Index = Index;
            return result;
        }

        public virtual ICategoricalVector AsCategorical()
        {
            return new CategoricalVector<T>(ToArray());
        }

        public Permutation Sort(SortOrder sortOrder)
        {
            int[] order = Enumerable.Range(0, Length).ToArray();
            T[] keys = ToArray();
            Array.Sort(keys, order, Comparer<T>.Default);
            if (sortOrder == SortOrder.Descending) Array.Reverse(order);
            // Applied to the values, the permutation puts them in order: element i of the result is element order[i].
            return new Permutation(order);
        }

        /// <summary>A copy that later changes to this vector do not reach.</summary>
        public IVector Protect()
        {
            var result = Clone();
            result.Index = Index;
            return result;
        }
    }
}
