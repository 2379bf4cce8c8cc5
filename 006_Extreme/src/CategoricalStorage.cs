using System;
using System.Collections.Generic;
using System.Linq;
using Extreme.DataAnalysis;
using Extreme.Mathematics;

namespace Extreme
{
    /// <summary>
    /// Values stored as codes into an index of categories: element i is Index[LevelIndexes[i]], and code -1 marks
    /// a missing value.
    /// </summary>
    [Serializable]
    internal partial class CategoricalStorage<T>
    {
        Index<T> index;
        readonly int[] levelIndexes;

        public CategoricalStorage(Index<T> index, int[] levelIndexes)
        {
            this.index = index;
            this.levelIndexes = levelIndexes;
        }

        /// <summary>Codes <paramref name="values"/> against their distinct values, in ascending order where
        /// the type is ordered.</summary>
        public CategoricalStorage(IList<T> values)
        {
            T missing = ElementType<T>.MissingValue;
            IEqualityComparer<T> equality = ElementType<T>.EqualityComparer;
            bool hasMissing = ElementType<T>.HasMissingValueRepresentation;
            T[] categories = values.Where(v => !(hasMissing && equality.Equals(v, missing))).Distinct(equality).ToArray();
            if (ElementType<T>.IsOrdered) Array.Sort(categories, ElementType<T>.Comparer);
            this.index = new ArrayIndex<T>(categories, false);
            this.levelIndexes = new int[values.Count];
            for (int i = 0; i < levelIndexes.Length; i++) levelIndexes[i] = index.Lookup(values[i]);
        }

        public Index<T> Index => index;

        /// <summary>The level of <paramref name="value"/>, adding it as a new category when it is none yet.</summary>
        public int GetOrAddLevel(T value)
        {
            int level = index.Lookup(value);
            if (level >= 0) return level;
            index = index.Append(value);
            return index.Length - 1;
        }

        public int[] LevelIndexes => levelIndexes;

        /// <summary>The elements at the given positions.</summary>
        public CategoricalStorage<T> this[IList<int> positions]
        {
            get
            {
                var levels = new int[positions.Count];
                for (int i = 0; i < levels.Length; i++) levels[i] = levelIndexes[positions[i]];
                return new CategoricalStorage<T>(index, levels);
            }
        }

        /// <summary>The elements reordered: element i of the result is element permutation[i].</summary>
        public CategoricalStorage<T> this[Permutation permutation]
            => this[Enumerable.Range(0, levelIndexes.Length).Select(i => permutation[i]).ToArray()];
    }
}
