/*
 * Indexes rows by a pair of keys and stores each level as a categorical column: an Index of level
 * values, plus the position of each row's value in that Index. Lookups turn each key into its
 * level position, then combine the two positions into one integer in a private pair dictionary
 * that maps them to a row. That dictionary is built lazily under a lock and rebuilt whenever rows
 * are reordered. Grouped and product indexes also keep offsets, which mark the row range of each
 * level-1 value; nearest lookups need them, and nested indexes use them as a fast path. Slices,
 * permutations, row selections and appends return new instances without offsets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Security;
using Extreme.DataAnalysis;
using Extreme.Mathematics;

namespace Extreme
{
    internal class GroupDoubleIndex<T1, T2> : Index<Tuple<T1, T2>>, ADB
    {
        /// <summary>
        /// For each row, LevelIndexes holds the position of its first key in this level's Index,
        /// and the indexer reads the value back through that position.
        /// </summary>
        private CategoricalStorage<T1> level1;
        private CategoricalStorage<T2> level2;
        /// <summary>
        /// Maps a pair of level positions to a row. It is null until EnsureKeyDictionary runs, and
        /// it is not serialized, so a deserialized index rebuilds it on first use.
        /// </summary>
        private PairDictionary keyDictionary;
        /// <summary>
        /// When set, the rows for level-1 position i run from offsets[i] up to but not including
        /// offsets[i + 1], so the array has one more entry than there are level-1 values. It stays
        /// null unless it is set by CreateGrouped, CreateProduct or deserialization.
        /// </summary>
        private int[] offsets;
        /// <summary>
        /// Guards the lazy build of keyDictionary. It is created in each constructor because it is
        /// not serialized.
        /// </summary>
        private readonly object syncRoot;

        internal GroupDoubleIndex(IList<T1> level1Values, IList<T2> level2Values)
            : this(level1Values.Count)
        {
            CC.O(level1Values, "level1");
            CC.O(level2Values, "level2");
            // Each list gives one key per row, so the lengths must agree.
            if (level1Values.Count != level2Values.Count)
            {
                throw new DimensionMismatchException();
            }
            level1 = new CategoricalStorage<T1>(level1Values);
            level2 = new CategoricalStorage<T2>(level2Values);
            // The pair key is level1Position * level2Count + level2Position, and its largest value
            // is level1Count * level2Count - 1. Checking the product in long arithmetic keeps
            // every key within int; for example, 3 and 4 level values give keys 0 to 11.
            if ((long)level1.Index.Length * (long)level2.Index.Length <= int.MaxValue)
            {
                EnsureKeyDictionary();
                return;
            }
            throw new NotSupportedException("Too many levels in 2-level index.");
        }

        /// <summary>
        /// Sets only the row count. Callers fill level1, level2 and, where needed, offsets
        /// themselves.
        /// </summary>
        internal GroupDoubleIndex(int length)
            : base(length)
        {
            syncRoot = new object();
        }

        /// <summary>
        /// keyDictionary is left null and rebuilt on demand from the restored level positions.
        /// </summary>
        protected GroupDoubleIndex(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            syncRoot = new object();
            level1 = (CategoricalStorage<T1>)info.GetValue("level1", typeof(CategoricalStorage<T1>));
            level2 = (CategoricalStorage<T2>)info.GetValue("level2", typeof(CategoricalStorage<T2>));
            offsets = (int[])info.GetValue("offsets", typeof(int[]));
        }

        /// <summary>
        /// Adds one entry per row, keyed by its pair of level positions. When two rows share a
        /// pair, Add overwrites, so the later row wins and Count stays below the row count, which
        /// CheckUnique relies on.
        /// </summary>
        private void FillKeyDictionary(PairDictionary dictionary)
        {
            int[] indexes1 = level1.LevelIndexes;
            int[] indexes2 = level2.LevelIndexes;
            for (int i = 0; i < indexes1.Length; i++)
            {
                dictionary.Add(indexes1[i], indexes2[i], i);
            }
        }

        /// <summary>
        /// Double-checked locking: the outer test skips the lock once the dictionary is built, and
        /// the inner test stops two threads that both saw null from building it twice.
        /// </summary>
        private void EnsureKeyDictionary()
        {
            if (keyDictionary == null)
            {
                lock (syncRoot)
                {
                    if (keyDictionary == null)
                    {
                        // The multiplier is the level-2 value count, the same bound the list
                        // constructor checks against overflow.
                        var dictionary = new PairDictionary(level1.LevelIndexes.Length, level2.Index.Length);
                        FillKeyDictionary(dictionary);
                        // Published only once filled, so a reader outside the lock never sees it half built.
                        System.Threading.Volatile.Write(ref keyDictionary, dictionary);
                    }
                }
            }
        }

        /// <summary>
        /// Orders rows by level-1 position first and level-2 position second. A negative result
        /// means the row sorts before the given pair.
        /// </summary>
        private int CompareAt(int position, int key1, int key2)
        {
            int result = level1.LevelIndexes[position].CompareTo(key1);
            if (result != 0)
            {
                return result;
            }
            return level2.LevelIndexes[position].CompareTo(key2);
        }

        /// <summary>
        /// Builds the index in input order, then gets from ZCB.O a permutation over the level-1
        /// positions, which also fills offsets through its out parameter. The rows are reordered by
        /// that permutation, and the same permutation is returned to the caller.
        /// </summary>
        internal static GroupDoubleIndex<T1, T2> CreateGrouped(IList<T1> level1Values, IList<T2> level2Values, out int[] permutation)
        {
            GroupDoubleIndex<T1, T2> index = new GroupDoubleIndex<T1, T2>(level1Values, level2Values);
            permutation = ZCB.O(index.level1.Index.Length, index.level1.LevelIndexes, out index.offsets);
            index.ApplyPermutation(permutation);
            return index;
        }

        protected internal override JoinIndex MakeJoinIndex()
        {
            return new JoinIndex(new PI[] { (PI)level1, (PI)level2 }, IsUnique);
        }

        /// <summary>
        /// Reorders both levels' per-row positions. Because rows move, every pair now maps to a
        /// different row, so the dictionary is emptied and refilled. It requires keyDictionary to
        /// exist, which the list constructor ensures before returning.
        /// </summary>
        private void ApplyPermutation(int[] permutation)
        {
            level1 = level1[permutation];
            level2 = level2[permutation];
            keyDictionary.Clear();
            FillKeyDictionary(keyDictionary);
        }

        private int BinarySearch(int key1, int key2)
        {
            int middle = -1;
            int span = level1.LevelIndexes.Length - 1;
            int low = 0;
            int high = span;
            do
            {
                middle = low + (span >> 1);
                int comparison = CompareAt(middle, key1, key2);
                if (comparison == 0)
                {
                    return middle;
                }
                if (comparison < 0)
                {
                    low = middle + 1;
                }
                else
                {
                    high = middle - 1;
                }
                span = high - low;
            } while (span > 1);
            return middle;
        }

        /// <summary>
        /// Builds the Cartesian product in level-1-major order: with 2 and 3 values, rows run
        /// (0,0),(0,1),(0,2),(1,0),(1,1),(1,2) and offsets become [0, 3, 6]. The level Indexes come
        /// from GroupSingleIndex.Create followed by a copying ToIndex.
        /// </summary>
        internal static GroupDoubleIndex<T1, T2> CreateProduct(Index<T1> level1Index, Index<T2> level2Index)
        {
            int length1 = level1Index.Length;
            int length2 = level2Index.Length;
            GroupDoubleIndex<T1, T2> result = new GroupDoubleIndex<T1, T2>(length1 * length2);
            Index<T1> levels1 = GroupSingleIndex<T1>.Create(level1Index).ToIndex(true);
            Index<T2> levels2 = GroupSingleIndex<T2>.Create(level2Index).ToIndex(true);
            int[] indexes1 = new int[length1 * length2];
            int[] indexes2 = new int[length1 * length2];
            result.offsets = new int[length1 + 1];
            int position = 0;
            for (int i = 0; i < length1; i++)
            {
                result.offsets[i] = position;
                for (int j = 0; j < length2; j++)
                {
                    indexes1[position] = i;
                    indexes2[position] = j;
                    position++;
                }
            }
            result.level1 = new CategoricalStorage<T1>(levels1, indexes1);
            result.level2 = new CategoricalStorage<T2>(levels2, indexes2);
            // Filled here, since EnsureKeyDictionary only fills a null dictionary.
            result.keyDictionary = new PairDictionary(indexes1.Length, levels2.Length);
            result.FillKeyDictionary(result.keyDictionary);
            // The closing offset equals the row count, so the last group's range reads as
            // offsets[i] to offsets[i + 1] like every other group.
            result.offsets[length1] = position;
            return result;
        }

        public override IIndex Nest<U>(Index<U> other)
        {
            return YCB<T1, T2, U>.EG(this, other);
        }

        /// <summary>
        /// Same row layout and offsets as the overload above, but the given indexes are used
        /// directly as the level Indexes instead of being rebuilt through GroupSingleIndex.
        /// </summary>
        internal static GroupDoubleIndex<T1, T2> CreateProduct(Index<T1> level1Index, Index<T2> level2Index, int[] permutation)
        {
            int length1 = level1Index.Length;
            int length2 = level2Index.Length;
            GroupDoubleIndex<T1, T2> result = new GroupDoubleIndex<T1, T2>(length1 * length2);
            int[] indexes1 = new int[length1 * length2];
            int[] indexes2 = new int[length1 * length2];
            result.offsets = new int[length1 + 1];
            int position = 0;
            for (int i = 0; i < length1; i++)
            {
                result.offsets[i] = position;
                for (int j = 0; j < length2; j++)
                {
                    indexes1[position] = i;
                    indexes2[position] = j;
                    position++;
                }
            }
            result.level1 = new CategoricalStorage<T1>(level1Index, indexes1);
            result.level2 = new CategoricalStorage<T2>(level2Index, indexes2);
            result.keyDictionary = new PairDictionary(indexes1.Length, level2Index.Length);
            result.FillKeyDictionary(result.keyDictionary);
            result.offsets[length1] = position;
            return result;
        }

        private bool HasOffsets
        {
            get { return offsets != null; }
        }

        /// <summary>
        /// Writes the levels and offsets. keyDictionary is omitted and rebuilt lazily after
        /// deserialization.
        /// </summary>
        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("level1", level1);
            info.AddValue("level2", level2);
            info.AddValue("offsets", offsets);
        }

        public override int Depth
        {
            get { return 2; }
        }

        public override Tuple<T1, T2> GetValue(int index)
        {
            // Builds a new tuple on each call from the two levels' values at that row.
            return new Tuple<T1, T2>(level1[index], level2[index]);
        }

        public override bool TryLookup(Tuple<T1, T2> key, out int index)
        {
            return TryLookup(key.Item1, key.Item2, out index);
        }

        /// <summary>
        /// For another GroupDoubleIndex, returns for each of its rows the matching row here, or -1,
        /// without building tuples. When both sides share the same level Index object, the
        /// positions mean the same values and go straight into the dictionary. Otherwise the other
        /// side's value is looked up in this index's level. Any other sequence goes through the
        /// base implementation.
        /// </summary>
        public override int[] Lookup(IEnumerable<Tuple<T1, T2>> values)
        {
            GroupDoubleIndex<T1, T2> other = values as GroupDoubleIndex<T1, T2>;
            if (other == null)
            {
                return base.Lookup(values);
            }
            EnsureKeyDictionary();
            int[] indexes = new int[other.Length];
            if (ReferenceEquals(other.level1.Index, level1.Index))
            {
                if (ReferenceEquals(other.level2.Index, level2.Index))
                {
                    for (int i = 0; i < indexes.Length; i++)
                    {
                        int key1 = other.level1.LevelIndexes[i];
                        int key2 = other.level2.LevelIndexes[i];
                        int index;
                        if (keyDictionary.TryGetValue(key1, key2, out index))
                        {
                            indexes[i] = index;
                        }
                        else
                        {
                            indexes[i] = -1;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < indexes.Length; i++)
                    {
                        int key1 = other.level1.LevelIndexes[i];
                        // A level-2 value missing from this index gives -1, which is rejected
                        // before the dictionary is consulted.
                        int key2 = level2.Index.Lookup(other.level2[i]);
                        int index;
                        if (key2 >= 0 && keyDictionary.TryGetValue(key1, key2, out index))
                        {
                            indexes[i] = index;
                        }
                        else
                        {
                            indexes[i] = -1;
                        }
                    }
                }
            }
            else if (ReferenceEquals(other.level2.Index, level2.Index))
            {
                for (int i = 0; i < indexes.Length; i++)
                {
                    int key1 = level1.Index.Lookup(other.level1[i]);
                    // Reads the level-2 positions of other by row.
                    int key2 = other.level2.LevelIndexes[i];
                    int index;
                    if (keyDictionary.TryGetValue(key1, key2, out index))
                    {
                        indexes[i] = index;
                    }
                    else
                    {
                        indexes[i] = -1;
                    }
                }
            }
            else
            {
                for (int i = 0; i < indexes.Length; i++)
                {
                    int key1 = level1.Index.Lookup(other.level1[i]);
                    int key2 = level2.Index.Lookup(other.level2[i]);
                    int index;
                    if (key2 >= 0 && keyDictionary.TryGetValue(key1, key2, out index))
                    {
                        indexes[i] = index;
                    }
                    else
                    {
                        indexes[i] = -1;
                    }
                }
            }
            return indexes;
        }

        /// <summary>
        /// Finds the nearest level-1 and level-2 positions in the given direction. It then searches
        /// only the level-1 group's rows, offsets[levelIndex1] up to offsets[levelIndex1 + 1], for
        /// the level-2 position, so offsets must be set. Returns false with index -1 when either
        /// level has no nearest value.
        /// </summary>
        public override bool TryLookupNearest(Tuple<T1, T2> key, Direction direction, out int index)
        {
            if (!IsSorted)
            {
                throw new InvalidOperationException("This operations is only allowed on sorted indexes.");
            }
            index = -1;
            int levelIndex1;
            if (!level1.Index.TryLookupNearest(key.Item1, direction, out levelIndex1))
            {
                return false;
            }
            int levelIndex2;
            if (!level2.Index.TryLookupNearest(key.Item2, direction, out levelIndex2))
            {
                return false;
            }
            return BC.V<int>(level2.LevelIndexes, levelIndex2, direction, offsets[levelIndex1], offsets[levelIndex1 + 1], out index);
        }

        /// <summary>
        /// Both keys must exist in their level Indexes before the pair of positions is looked up.
        /// When pairs repeat, the row found is the last one added.
        /// </summary>
        public bool TryLookup(T1 key1, T2 key2, out int index)
        {
            index = -1;
            int levelIndex1, levelIndex2;
            Index<T1> index1 = level1.Index;
            if (!index1.TryLookup(key1, out levelIndex1))
            {
                return false;
            }
            Index<T2> index2 = level2.Index;
            if (!index2.TryLookup(key2, out levelIndex2))
            {
                return false;
            }
            EnsureKeyDictionary();
            return keyDictionary.TryGetValue(levelIndex1, levelIndex2, out index);
        }

        public int Lookup(T1 key1, T2 key2)
        {
            int index;
            if (TryLookup(key1, key2, out index))
            {
                return index;
            }
            return -1;
        }

        /// <summary>
        /// The row count includes both ends: start 0, end 9 and stride 3 give 1 + 9 / 3 = 4 rows
        /// (0, 3, 6, 9). The slice shares both level Index objects and gets no offsets and no
        /// dictionary; the dictionary is built on its first lookup.
        /// </summary>
        public override Index<Tuple<T1, T2>> GetSlice(int startIndex, int endIndex, int stride)
        {
            int length = 1 + (endIndex - startIndex) / stride;
            GroupDoubleIndex<T1, T2> slice = new GroupDoubleIndex<T1, T2>(length);
            slice.level1 = new CategoricalStorage<T1>(level1.Index, BC.V<int>(level1.LevelIndexes, startIndex, endIndex, stride));
            slice.level2 = new CategoricalStorage<T2>(level2.Index, BC.V<int>(level2.LevelIndexes, startIndex, endIndex, stride));
            return slice;
        }

        /// <summary>
        /// Level 0 returns the first key and level 1 the second; any other level throws.
        /// </summary>
        public override object this[int index, int level]
        {
            get
            {
                switch (level)
                {
                    case 0:
                        return level1[index];
                    case 1:
                        return level2[index];
                }
                throw new ArgumentOutOfRangeException("level");
            }
        }

        /// <summary>
        /// With offsets, the key's rows form one contiguous block, so their level-2 positions are
        /// copied and mapped through the level-2 Index. Without offsets, every row is scanned and
        /// the level-2 values are collected in row order. An unknown key throws
        /// KeyNotFoundException.
        /// </summary>
        public Index<T2> GetNestedIndex(T1 key1)
        {
            int levelIndex1 = level1.Index.Lookup(key1);
            if (levelIndex1 < 0)
            {
                throw new KeyNotFoundException();
            }
            if (offsets != null)
            {
                int[] positions = new int[offsets[levelIndex1 + 1] - offsets[levelIndex1]];
                Array.Copy(level2.LevelIndexes, offsets[levelIndex1], positions, 0, positions.Length);
                return level2.Index[positions];
            }
            List<T2> values = new List<T2>();
            for (int i = 0; i < level1.LevelIndexes.Length; i++)
            {
                if (level1.LevelIndexes[i] == levelIndex1)
                {
                    values.Add(level2[i]);
                }
            }
            return new RCB<T2>(values, false);
        }

        /// <summary>
        /// Duplicate pairs collapse into one dictionary entry, so the index is unique exactly when
        /// the entry count equals the row count; for example, rows (a,x),(a,y),(a,x) give 2 entries
        /// for 3 rows.
        /// </summary>
        protected override bool CheckUnique()
        {
            EnsureKeyDictionary();
            return keyDictionary.Count == Length;
        }

        /// <summary>
        /// An identity permutation returns this same instance. Otherwise a new index shares the
        /// level Index objects, takes the per-row positions that BC.O produces from the
        /// permutation, and has no offsets.
        /// </summary>
        public override Index<Tuple<T1, T2>> Permute(Permutation permutation)
        {
            if (permutation.IsIdentity)
            {
                return this;
            }
            GroupDoubleIndex<T1, T2> result = new GroupDoubleIndex<T1, T2>(permutation.Length);
            result.level1 = new CategoricalStorage<T1>(level1.Index, BC.O<int>(level1.LevelIndexes, permutation));
            result.level2 = new CategoricalStorage<T2>(level2.Index, BC.O<int>(level2.LevelIndexes, permutation));
            return result;
        }

        /// <summary>
        /// An empty other returns this unchanged. Otherwise the per-row positions of both sides are
        /// concatenated with this index's block first. Each EG call receives one side's level Index
        /// and the start of that side's block, and the ToIndex results become the result's level
        /// Indexes. The result has no offsets.
        /// </summary>
        public override Index<Tuple<T1, T2>> Append(Index<Tuple<T1, T2>> other, bool verifyUniqueness)
        {
            if (other.Length == 0)
            {
                return this;
            }
            GroupDoubleIndex<T1, T2> otherIndex = other as GroupDoubleIndex<T1, T2>;
            int[] indexes1 = new int[Length + other.Length];
            Array.Copy(level1.LevelIndexes, indexes1, level1.LevelIndexes.Length);
            Array.Copy(otherIndex.level1.LevelIndexes, 0, indexes1, level1.LevelIndexes.Length, otherIndex.level1.LevelIndexes.Length);
            int[] indexes2 = new int[Length + other.Length];
            Array.Copy(level2.LevelIndexes, indexes2, level2.LevelIndexes.Length);
            Array.Copy(otherIndex.level2.LevelIndexes, 0, indexes2, level2.LevelIndexes.Length, otherIndex.level2.LevelIndexes.Length);
            GroupSingleIndex<T1> levels1 = new GroupSingleIndex<T1>(level1.Index);
            levels1.EG(level1.Index, false, indexes1, 0);
            levels1.EG(otherIndex.level1.Index, false, indexes1, level1.LevelIndexes.Length);
            GroupSingleIndex<T2> levels2 = new GroupSingleIndex<T2>();
            levels2.EG(level2.Index, false, indexes2, 0);
            levels2.EG(otherIndex.level2.Index, false, indexes2, level2.LevelIndexes.Length);
            GroupDoubleIndex<T1, T2> result = new GroupDoubleIndex<T1, T2>(indexes1.Length);
            result.level1 = new CategoricalStorage<T1>(levels1.ToIndex(false), indexes1);
            result.level2 = new CategoricalStorage<T2>(levels2.ToIndex(false), indexes2);
            return result;
        }

        /// <summary>
        /// Selects the listed rows through each level's storage. The result has no offsets and
        /// builds its dictionary on first lookup.
        /// </summary>
        public override Index<Tuple<T1, T2>> this[IList<int> indexes]
        {
            get
            {
                int[] positions = indexes.ToArray();
                GroupDoubleIndex<T1, T2> result = new GroupDoubleIndex<T1, T2>(positions.Length);
                result.level1 = level1[positions];
                result.level2 = level2[positions];
                return result;
            }
        }

        /// <summary>
        /// Stores a pair of non-negative ints under the single key key1 * star1 + key2, which is
        /// distinct for each pair as long as key2 is below star1; with star1 = 3, the pair (2, 1)
        /// is stored under 7.
        /// </summary>
        private class PairDictionary
        {
            Dictionary<int, int> dict;
            int star1;

            public PairDictionary(int capacity1, int star1)
            {
                this.star1 = star1;
                this.dict = new Dictionary<int, int>(capacity1);
            }

            /// <summary>
            /// Copies the entries into a new inner dictionary, so later changes to either instance
            /// do not affect the other.
            /// </summary>
            public PairDictionary(PairDictionary g2iIndex)
            {
                this.star1 = g2iIndex.star1;
                this.dict = new Dictionary<int, int>(g2iIndex.dict);
            }

            public void Clear()
            {
                dict.Clear();
            }

            public bool ContainsKey(int key1, int key2)
            {
                return dict.ContainsKey(key1 * star1 + key2);
            }

            public bool TryGetValue(int key1, int key2, out int value2)
            {
                return dict.TryGetValue(key1 * star1 + key2, out value2);
            }

            public int this[int key1, int key2]
            {
                get
                {
                    return dict[key1 * star1 + key2];
                }

                set
                {
                    dict[key1 * star1 + key2] = value;
                }
            }

            /// <summary>
            /// Gets the number of key-value pairs contained in the <see cref="PairDictionary"/>.
            /// </summary>
            /// <value>The count.</value>
            public int Count
            {
                get { return dict.Count; }
            }

            /// <summary>
            /// Overwrites an existing entry instead of throwing, unlike Dictionary.Add.
            /// </summary>
            public void Add(int key1, int key2, int value)
            {
                dict[key1 * star1 + key2] = value;
            }

            public void Remove(int key1, int key2)
            {
                dict.Remove(key1 * star1 + key2);
            }
        }
    }
}
