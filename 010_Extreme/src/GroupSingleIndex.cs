/*
 * Gives each distinct value a position, keeping a value-to-position dictionary as the source of
 * truth and a position-to-value array rebuilt lazily from it. GetIndex adds values in the order
 * first seen and clears the array, so the next GetValue, ToIndex, Copy or nearest lookup rebuilds
 * it. ToIndex and Copy export the current state, cloned or shared. Permute rewrites
 * caller-supplied position arrays according to SortOrder.
 */
using System;
using System.Collections.Generic;
using Extreme.DataAnalysis;
using Extreme.Mathematics;

namespace Extreme
{
    internal partial class GroupSingleIndex<A> : Index<A>
    {
        /// <summary>
        /// Maps each value to its position. A new value gets dict.Count as its position, so
        /// positions run densely from 0.
        /// </summary>
        private Dictionary<A, int> dict;
        /// <summary>
        /// Position-to-value array, built lazily from dict. It is cleared when a key is added, so
        /// it is rebuilt on next use.
        /// </summary>
        private A[] level0;
        private IComparer<A> ordering;
        private IEqualityComparer<A> keyComparer;

        public GroupSingleIndex()
            : this(ElementType<A>.EqualityComparer, -1)
        {
        }

        public GroupSingleIndex(int capacity)
            : this(ElementType<A>.EqualityComparer, capacity)
        {
        }

        /// <summary>
        /// A null comparer falls back to the element type's default, and a capacity of zero or less
        /// leaves the dictionary at its default size.
        /// </summary>
        public GroupSingleIndex(IEqualityComparer<A> keyComparer, int capacity)
            : base(0)
        {
            ordering = ElementType<A>.Comparer;

            if (capacity > 0)
            {
                dict = new Dictionary<A, int>(capacity, keyComparer ?? ElementType<A>.EqualityComparer);
            }
            else
            {
                dict = new Dictionary<A, int>(keyComparer ?? ElementType<A>.EqualityComparer);
            }

            this.keyComparer = keyComparer ?? ElementType<A>.EqualityComparer;
        }

        /// <summary>
        /// When the source is unique, each value's position is its place in the source's
        /// enumeration order. Otherwise the values go through Append, with a starting capacity of
        /// half the length but at least 10.
        /// </summary>
        public GroupSingleIndex(Index<A> index)
            : base(0)
        {
            this.ordering = ElementType<A>.Comparer;
            this.keyComparer = ElementType<A>.EqualityComparer;

            if (index.IsUnique)
            {
                // Fast initialization
                int i = 0;
                // The capacity is 1.5 times the length. Add would throw on a repeated value, which
                // IsUnique rules out.
                this.dict = new Dictionary<A, int>(index.Length * 3 / 2);
                foreach (var item in index)
                {
                    this.dict.Add(item, i++);
                }
            }
            else
            {
                dict = new Dictionary<A, int>(Math.Max(10, index.Length / 2));

                Append(index, false);
            }
        }

        public static GroupSingleIndex<A> Create(IList<A> levelIndexes)
        {
            GroupSingleIndex<A> _id = new GroupSingleIndex<A>(ElementType<A>.EqualityComparer,
                levelIndexes.Count);

            int[] tempIndexes = _id.Append(levelIndexes, false);

            return _id;
        }

        public override bool TryLookup(A key, out int index)
        {
            return dict.TryGetValue(key, out index);
        }

        public override bool TryLookupNearest(A key, Direction direction, 
            out int index)
        {
            // The array must exist before BC.O searches it.
            EnsureValues();
            return BC.O<A>(level0, key, direction, out index);
        }

        /// <summary>
        /// Checks values for null, then passes EG a new array with one slot per input value and a
        /// start of 0.
        /// </summary>
        public int[] Append(IList<A> values, bool buildIndex = true)
        {
            CC.O(values, "values");

            return EG(values, buildIndex, new int[values.Count], 0);
        }

        public override int Length
        {
            get
            {
                return dict.Count;
            }
        }

        internal A[] LevelValues
        {
            get { return level0; }
        }

        /// <summary>
        /// Permutes the index.
        /// </summary>
        /// <param name="permutations">The permutations.</param>
        /// <param name="indexes">Old indexes to be permuted as well.</param>
        public void Permute(int[] permutations, int[] indexes)
        {
            // Rewrites permutations and indexes in place according to SortOrder; any order other
            // than Descending or None leaves them unchanged.
            var sortOrder = SortOrder;

            switch (sortOrder)
            {
                // Positions are mirrored, so with Length 4, position 1 becomes 2 and position 3
                // becomes 0. Negative entries, such as the -1 that GetIndex returns for a missing
                // value, are left as they are.
                case SortOrder.Descending:
                    int lastIndex = Length - 1;

                    for (int i = 0; i < permutations.Length; i++)
                    {
                        int currentIndex = permutations[i];
                        if (currentIndex >= 0)
                        {
                            permutations[i] = lastIndex - currentIndex;
                        }
                    }

                    for (int i = 0; i < indexes.Length; i++)
                    {
                        int currentIndex = indexes[i];
                        if (currentIndex >= 0)
                        {
                            indexes[i] = lastIndex - currentIndex;
                        }
                    }
                    break;
                case SortOrder.None:
                    bool newIndex = EnsureValues();

                    var levelValues = this.LevelValues;
                    var oldLevelIndexes = BC.O(levelValues.Length);
                    UCB<A>.BB<int>(levelValues, oldLevelIndexes);

                    // Inverts oldLevelIndexes: if it is [2, 0, 1], sorting becomes [1, 2, 0],
                    // mapping each old position to its place in that order.
                    int[] sorting = new int[oldLevelIndexes.Length];

                    for (int i = 0; i < sorting.Length; i++)
                    {
                        sorting[oldLevelIndexes[i]] = i;
                    }

                    var newValues = UDB.V(permutations, sorting);

                    // Now do the same thing to old data
                    UDB.V(indexes, sorting);
                    break;
                default:
                    break;
            }


        }

        /// <summary>
        /// With copy, the array and dictionary are cloned, so values added here later do not reach
        /// the returned index. Without copy, this instance's own array and dictionary are passed
        /// on.
        /// </summary>
        public Index<A> ToIndex(bool copy = true)
        {
            EnsureValues();

            if (copy)
            {
                return Extreme.DataAnalysis.Index.O<A>((A[])level0.Clone(), new Dictionary<A, int>(dict));
            }

            return Extreme.DataAnalysis.Index.O<A>(level0, dict);
        }

        /// <summary>
        /// The copy keeps the same key comparer, has room for extraCapacity more values, and holds
        /// its own clones of the array and dictionary.
        /// </summary>
        public GroupSingleIndex<A> Copy(int extraCapacity = 0)
        {
            EnsureValues();
            GroupSingleIndex<A> copy = new GroupSingleIndex<A>(keyComparer, level0.Length + extraCapacity);
            copy.level0 = (A[])level0.Clone();
            copy.dict = new Dictionary<A, int>(dict, dict.Comparer);
            return copy;
        }

        /// <summary>
        /// Each value lands in its own slot because positions are dense from 0 to Count - 1.
        /// Returns true only when it rebuilt the array.
        /// </summary>
        private bool EnsureValues()
        {
            if (level0 == null)
            {
                level0 = new A[dict.Count];

                foreach (var item in dict)
                {
                    level0[item.Value] = item.Key;
                }

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Gets index for the specified key, adding it to the index if necessary.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>Index of the specified key.
        /// </returns>
        public int GetIndex(A key, bool makeNaNIndex)
        {
            int index;

            // An existing value keeps its position. A new one gets dict.Count, read before the
            // insert, so with three values stored a fourth gets 3.
            if (dict.TryGetValue(key, out index))
            {
                return index;
            }

            // With makeNaNIndex, the element type's missing value is not stored and yields -1.
            if (makeNaNIndex)
            {
                // NaNs now are not stored
                if(keyComparer.Equals(key, ElementType<A>.MissingValue))
                {
                    return -1;
                }
            }

            // Adding a value makes the cached array stale, so it is dropped before the insert.
            level0 = null;
            return dict[key] = dict.Count;
        }

        /// <summary>
        /// Rebuilds the array if needed. An index outside 0 to Length - 1 throws from the array
        /// access.
        /// </summary>
        public override A GetValue(int index)
        {
            // This call guarantees that level0 is available
            bool newIndex = EnsureValues();

            return level0[index];
        }
    }


}
