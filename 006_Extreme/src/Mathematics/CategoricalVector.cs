using System;
using System.Collections.Generic;
using System.Linq;
using Extreme.DataAnalysis;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics
{
    /// <summary>
    /// A vector whose values come from a fixed set of categories; it also groups its positions by category.
    /// </summary>
    [Serializable]
    public partial class CategoricalVector<T> : Vector<T>, ICategoricalVector
    {
        CategoricalStorage<T> storage;
        CategoricalEncoding encoding;

        public CategoricalVector(IList<T> values) : this(new CategoricalStorage<T>(values)) { }

        internal CategoricalVector(Index<T> categories, int[] levelIndexes) : this(new CategoricalStorage<T>(categories, levelIndexes)) { }

        internal CategoricalVector(CategoricalStorage<T> storage) : base(storage.LevelIndexes.Length)
        {
            this.storage = storage;
        }

        /// <summary>The categories, in the order of their level numbers.</summary>
        public Index<T> CategoryIndex => storage.Index;

        IIndex ICategoricalVector.CategoryIndex => storage.Index;

        /// <summary>The level number of each element (-1 for a missing value); shares the vector's storage.</summary>
        public Vector<int> LevelIndexes => Vector.Create(storage.LevelIndexes, true);

        public CategoricalEncoding Encoding { get => encoding; set => encoding = value; }

        IIndex ICategoricalVector.RowIndex => Index;

        public override T GetValue(int index)
        {
            int level = storage.LevelIndexes[index];
            return level < 0 ? ElementType<T>.MissingValue : storage.Index[level];
        }

        /// <summary>Sets an element; a value that is no category yet becomes a new category, a missing value a missing element.</summary>
        public override void SetValue(T value, int index)
        {
            bool missing = ElementType<T>.HasMissingValueRepresentation && ElementType<T>.EqualityComparer.Equals(value, ElementType<T>.MissingValue);
            storage.LevelIndexes[index] = missing ? -1 : storage.GetOrAddLevel(value);
        }

        public override bool IsMissing(int index) => storage.LevelIndexes[index] < 0;

        public override void SetMissing(int index) { storage.LevelIndexes[index] = -1; }

        public override ICategoricalVector AsCategorical() => this;

        /// <summary>The positions of the elements in category <paramref name="level"/>.</summary>
        public Vector<int> FindLevel(int level) => Vector.Create(GetIndexes(level).ToArray(), true);

        /// <summary>The same levels with the categories renamed, in level order, by <paramref name="newIndex"/>.</summary>
        public CategoricalVector<U> WithCategories<U>(IList<U> newIndex)
        {
            if (newIndex.Count != storage.Index.Length) throw new DimensionMismatchException();
            return new CategoricalVector<U>(new ArrayIndex<U>(newIndex.ToArray(), false), storage.LevelIndexes);
        }

        #region IGrouping: the groups are the categories
        IIndex IGrouping.Index => storage.Index;

        int IGrouping.Count => storage.Index.Length;

        public IEnumerable<int> GetIndexes(int index)
        {
            int[] levels = storage.LevelIndexes;
            for (int i = 0; i < levels.Length; i++)
                if (levels[i] == index) yield return i;
        }

        public Vector<U> AggregateInto<T2, U>(Vector<T2> values, Aggregator<T2, U> aggregator, Vector<U> result)
        {
            return AggregateCore(result, rows => { U value; return aggregator.TryAggregate(values[rows], out value) ? (true, value) : (false, value); });
        }

        public Vector<U> AggregateInto<T2, U>(Vector<T2> values1, Vector<T2> values2, Aggregator2<T2, U> aggregator, Vector<U> result)
        {
            return AggregateCore(result, rows => { U value; return aggregator.TryAggregate(values1[rows], values2[rows], out value) ? (true, value) : (false, value); });
        }

        Vector<U> AggregateCore<U>(Vector<U> result, Func<int[], (bool, U)> aggregate)
        {
            int count = storage.Index.Length;
            if (result == null) result = Vector.Create<U>(count);
            for (int level = 0; level < count; level++)
            {
                var (ok, value) = aggregate(GetIndexes(level).ToArray());
                if (ok) result.SetValue(value, level); else result.SetMissing(level);
            }
            result.Index = storage.Index;
            return result;
        }

        public Vector<double> GetCounts()
        {
            var counts = new double[storage.Index.Length];
            foreach (int level in storage.LevelIndexes)
                if (level >= 0) counts[level]++;
            var result = Vector.Create(counts, true);
            result.Index = storage.Index;
            return result;
        }

        public Grouping<K> As<K>() => (Grouping<K>)(object)new CategoryGrouping(this);

        sealed class CategoryGrouping : Grouping<T>
        {
            readonly CategoricalVector<T> vector;
            public CategoryGrouping(CategoricalVector<T> vector) : base(vector.CategoryIndex) { this.vector = vector; }
            public override IEnumerable<int> GetIndexes(int index) => vector.GetIndexes(index);
            public override Vector<U> AggregateInto<T2, U>(Vector<T2> values, Aggregator<T2, U> aggregator, Vector<U> result)
                => vector.AggregateInto(values, aggregator, result);
            public override Vector<U> AggregateInto<T2, U>(Vector<T2> values1, Vector<T2> values2, Aggregator2<T2, U> aggregator, Vector<U> result)
                => vector.AggregateInto(values1, values2, aggregator, result);
        }
        #endregion
    }

    public static partial class Vector
    {
        /// <summary>A vector of <paramref name="length"/> elements computed by <paramref name="initializer"/>.</summary>
        public static DenseVector<T> Create<T>(int length, Func<int, T> initializer, ArrayMutability mutability)
        {
            return Create(length, initializer);
        }

        /// <summary>A categorical vector over <paramref name="categories"/> that uses <paramref name="levels"/>
        /// (level numbers, -1 for missing) as its storage.</summary>
        public static CategoricalVector<T> CreateCategorical<T>(Index<T> categories, int[] levels, ArrayMutability mutability)
        {
            return new CategoricalVector<T>(categories, levels);
        }

        /// <summary>A categorical vector of <paramref name="length"/> missing values and no categories yet.</summary>
        public static CategoricalVector<T> CreateCategorical<T>(int length)
        {
            var levels = new int[length];
            for (int i = 0; i < length; i++) levels[i] = -1;
            return new CategoricalVector<T>(new ArrayIndex<T>(new T[0], false), levels);
        }
    }
}
