/*
 * Implements a three-level hierarchical index whose keys are tuples, storing each level as
 * categorical data: a set of distinct values per level plus an array of integer codes, one per
 * row. A row's tuple is rebuilt by decoding its three codes. A tuple is found by turning each item
 * into its level code and looking up the code triple in a LevelLookup dictionary, built lazily,
 * that maps a packed integer key to a row position. The factory methods create an instance of the
 * target length and then assign its three storages. The lookup table is not serialized; it is
 * rebuilt on first use after deserialization, under double-checked locking on m_Sync.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security;
using Extreme.DataAnalysis;
using Extreme.Mathematics;
using System.Linq;

namespace Extreme
{
    /// <summary>
    /// Rows are addressed by position, so all three storages must hold the same number of codes:
    /// every per-row operation indexes them with the same position.
    /// </summary>
    internal class MT<A, T1, T2> : Index<Tuple<A, T1, T2>>, JT
    {
        /// <summary>
        /// Private lock taken only by EnsureLookupTable while it builds m_LevelLookup.
        /// </summary>
        private readonly object m_Sync;
        /// <summary>
        /// Per-level storage: Index holds the distinct values of the level, and LevelIndexes holds,
        /// for each row, the code of that row's value in Index.
        /// </summary>
        private CategoricalStorage<A> m_Level1Storage;
        private CategoricalStorage<T1> m_Level2Storage;
        private CategoricalStorage<T2> m_Level3Storage;
        /// <summary>
        /// CreateFrom fills this with the start row of each block of the product, one entry per
        /// outer row plus a final total; Create fills it with the permutation returned by Group.
        /// </summary>
        private int[] m_Offsets;
        /// <summary>
        /// Filled by Group in Create and carried through serialization.
        /// </summary>
        private int m_GroupedLevels;
        /// <summary>
        /// Maps packed code triples to row positions and stays null until EnsureLookupTable builds
        /// it. It is volatile so that a thread seeing a non-null reference outside the lock also
        /// sees a fully built table.
        /// </summary>
        private volatile LevelLookup m_LevelLookup;


        /// <summary>
        /// Creates an index of the given length with no storages; the caller must assign all three
        /// before the index is used.
        /// </summary>
        internal MT(int length) : base(length)
        {
            m_Sync = new object();
        }


        /// <summary>
        /// Restores the storages and grouping data from the keys written by GetObjectData;
        /// m_LevelLookup stays null and is rebuilt lazily on the first lookup.
        /// </summary>
        protected MT(SerializationInfo info, StreamingContext context) : 
                base(info, context)
        {
            m_Sync = new object();

            m_Level1Storage = (CategoricalStorage<A>)info.GetValue("level1", typeof(CategoricalStorage<A>));
            m_Level2Storage = (CategoricalStorage<T1>)info.GetValue("level2", typeof(CategoricalStorage<T1>));
            m_Level3Storage = (CategoricalStorage<T2>)info.GetValue("level3", typeof(CategoricalStorage<T2>));
            m_Offsets = (int[])info.GetValue("offsets", typeof(int[]));
            m_GroupedLevels = info.GetInt32("groupedLevels");
        }
        

        internal MT(IList<A> level1, IList<T1> level2, IList<T2> level3) : 
            this(level1.Count)
        {
            CF.O(level1, "level1");
            CF.O(level2, "level2");
            CF.O(level3, "level3");

            // All levels must describe the same rows, so unequal counts throw
            // DimensionMismatchException before any storage is built.
            if (level1.Count != level2.Count || level1.Count != level3.Count)
            {
                throw new DimensionMismatchException();
            }

            m_Level1Storage = new CategoricalStorage<A>(level1);
            m_Level2Storage = new CategoricalStorage<T1>(level2);
            m_Level3Storage = new CategoricalStorage<T2>(level3);
        }


        /// <summary>
        /// Adds one entry per row to the existing lookup table, keyed by the row's code triple, so
        /// m_LevelLookup must already be non-null. Rows sharing a triple overwrite each other, so
        /// the last such row wins.
        /// </summary>
        private void Initialize()
        {
            for (int i = 0; i < m_Level1Storage.LevelIndexes.Length; i++)
            {
                m_LevelLookup.Add(
                    m_Level1Storage.LevelIndexes[i],
                    m_Level2Storage.LevelIndexes[i],
                    m_Level3Storage.LevelIndexes[i],
                    i);
            }
        }


        /// <summary>
        /// Builds the lookup table at most once by double-checked locking. The unlocked null test
        /// keeps later calls cheap, and the second test inside the lock stops two threads that both
        /// saw null from building it twice.
        /// </summary>
        private void EnsureLookupTable()
        {
            if (m_LevelLookup == null)
            {
                lock (m_Sync)
                {
                    if (m_LevelLookup == null) // Check again!
                    {
                        // Strides come from the number of distinct values in levels 2 and 3, so
                        // every valid code triple packs to its own key. The table is filled in a
                        // local and published only when complete, so readers never see a
                        // half-built table.
                        LevelLookup lookup = new LevelLookup(
                            m_Level1Storage.LevelIndexes.Length,
                            m_Level2Storage.Index.Length,
                            m_Level3Storage.Index.Length);

                        for (int i = 0; i < m_Level1Storage.LevelIndexes.Length; i++)
                        {
                            lookup.Add(
                                m_Level1Storage.LevelIndexes[i],
                                m_Level2Storage.LevelIndexes[i],
                                m_Level3Storage.LevelIndexes[i],
                                i);
                        }

                        m_LevelLookup = lookup;
                    }
                }
            }
        }


        /// <summary>
        /// Compares the codes stored at row index with the given code triple, level 1 first and
        /// later levels only to break ties. This gives lexicographic order on the codes, not on the
        /// values themselves.
        /// </summary>
        private int Compare(int index, int level1Index, int level2Index,
            int level3Index)
        {
            int result = m_Level1Storage.LevelIndexes[index].CompareTo(
                level1Index);

            if (result != 0)
            {
                return result;
            }

            result = m_Level2Storage.LevelIndexes[index].CompareTo(
                level2Index);

            if (result != 0)
            {
                return result;
            }

            return m_Level3Storage.LevelIndexes[index].CompareTo(level3Index);
        }


        /// <summary>
        /// Reorders all three storages by the same permutation so that rows stay aligned, then
        /// rebuilds the lookup table because any row's position may have changed.
        /// </summary>
        private void Sort(int[] permutation)
        {
            m_Level1Storage = m_Level1Storage[permutation];
            m_Level2Storage = m_Level2Storage[permutation];
            m_Level3Storage = m_Level3Storage[permutation];

            m_LevelLookup.Clear();
            Initialize();
        }


        /// <summary>
        /// Binary search over rows for a code triple, relying on rows being ordered by Compare.
        /// Each step narrows the range between first and last. The search stops on a match or when
        /// the remaining span drops to one or less, and then returns the last middle probed.
        /// </summary>
        private int Lookup(int level1Index, int level2Index, int level3Index)
        {
            int first = 0;
            int last = m_Level1Storage.LevelIndexes.Length - 1;
            int count = last;
            int middle;
            int compareResult;

            do // Note that this is a binary search.
            {
                // Example: first 0 and count 7 give middle 3; after a greater result, last becomes
                // 2 and count 2, so the next middle is 1.
                middle = first + (count >> 1);
                compareResult = Compare(middle, level1Index, level2Index,
                    level3Index);

                if (compareResult == 0)
                {
                    return middle;
                }
                else if (compareResult < 0)
                {
                    first = middle + 1;
                }
                else
                {
                    last = middle - 1;
                }

                count = last - first;
            }
            while (count > 1);

            return middle;
        }


        /// <summary>
        /// Builds the product of a two-level index with a third level: each of index's rows is
        /// repeated once per level3 row, and the level3 code runs 0..length2-1 inside each block.
        /// Example: 2 outer rows and 3 level3 values give 6 rows, level3 codes 0,1,2,0,1,2 and
        /// m_Offsets [0,3,6].
        /// </summary>
        internal static MT<A, T1, T2> CreateFrom(IT<A, T1> index, Index<T2> level3)
        {
            int length1 = index.Length;
            int length2 = level3.Length;

            MT<A, T1, T2> result = new MT<A, T1, T2>(length1 * length2);

            // Levels 1 and 2 share the outer index's value sets; only new code arrays are
            // allocated, and the loop below fills them.
            result.m_Level1Storage = new CategoricalStorage<A>(
                index.rz.Index, new int[length1 * length2]);
            result.m_Level2Storage = new CategoricalStorage<T1>(
                index.sa.Index, new int[length1 * length2]);
            result.m_Level3Storage = new CategoricalStorage<T2>(
                CT<T2>.RG((IList<T2>)level3).RG(true), new int[length1 * length2]);

            result.m_Offsets = new int[length1 + 1];

            int allocatedLength = 0;

            for (int i = 0; i < length1; i++)
            {
                // Records where block i begins. After the loop the final entry equals the total
                // row count, so block i spans m_Offsets[i] up to m_Offsets[i+1].
                result.m_Offsets[i] = allocatedLength;

                for (int j = 0; j < length2; j++)
                {
                    result.m_Level1Storage.LevelIndexes[allocatedLength] =
                        index.rz.LevelIndexes[i];
                    result.m_Level2Storage.LevelIndexes[allocatedLength] =
                        index.sa.LevelIndexes[i];
                    result.m_Level3Storage.LevelIndexes[allocatedLength] = j;

                    allocatedLength++;
                }
            }

            result.m_Offsets[length1] = allocatedLength;

            return result;
        }


        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Writes the base data and then the fields under the same keys the serialization
            // constructor reads. The lookup table is left out because it can be rebuilt from the
            // codes.
            base.GetObjectData(info, context);

            info.AddValue("level1", m_Level1Storage);
            info.AddValue("level2", m_Level2Storage);
            info.AddValue("level3", m_Level3Storage);
            info.AddValue("offsets", m_Offsets);
            info.AddValue("groupedLevels", m_GroupedLevels);
        }


        /// <summary>
        /// Passes the level 1 and level 2 value sets and codes to DT.O, which returns an array and
        /// sets permutation and groupedLevels; level 3 is not passed.
        /// </summary>
        internal int[] Group(out int[] permutation, out int groupedLevels)
        {
            return DT.O(m_Level1Storage.Index, m_Level1Storage.LevelIndexes,
                m_Level2Storage.Index, m_Level2Storage.LevelIndexes,
                out permutation, out groupedLevels);
        }


        /// <summary>
        /// Builds an index from three value lists and reorders its rows by the array Group returns;
        /// that array is also handed back through group.
        /// </summary>
        internal static MT<A, T1, T2> Create(IList<A> level1, IList<T1> level2,
            IList<T2> level3, out int[] group)
        {
            MT<A, T1, T2> result = new MT<A, T1, T2>(level1, level2, level3);

            // Group's out values are written directly into the new index's m_Offsets and
            // m_GroupedLevels fields.
            group = result.Group(out result.m_Offsets,
                out result.m_GroupedLevels);

            // All three storages are reordered with the same array, so every row keeps its three
            // codes together.
            result.m_Level1Storage = result.m_Level1Storage[group];
            result.m_Level2Storage = result.m_Level2Storage[group];
            result.m_Level3Storage = result.m_Level3Storage[group];
            
            return result;
        }


        protected internal override JoinIndex MakeJoinIndex()
        {
            // Passes the three storages in level order together with IsUnique.
            return new JoinIndex(new VBB[] { m_Level1Storage, m_Level2Storage,
                m_Level3Storage }, IsUnique);
        }


        public override int Depth
        {
            get { return 3; }
        }


        /// <summary>
        /// Decodes each level's code at the row back to its value; a row outside the code arrays
        /// makes the array access throw.
        /// </summary>
        public override Tuple<A, T1, T2> GetValue(int index)
        {
            return new Tuple<A, T1, T2>(
                m_Level1Storage.Index[m_Level1Storage.LevelIndexes[index]],
                m_Level2Storage.Index[m_Level2Storage.LevelIndexes[index]],
                m_Level3Storage.Index[m_Level3Storage.LevelIndexes[index]]
                );
        }


        /// <summary>
        /// Returns the row position of the tuple, or -1 when any item is not a known value of its
        /// level or the triple does not occur.
        /// </summary>
        public int Lookup(A index1, T1 index2, T2 index3)
        {
            int result;

            if (TryLookup(index1, index2, index3, out result))
            {
                return result;
            }

            return -1;
        }


        /// <summary>
        /// Looks up many tuples at once. The three arguments are cast to lists of the level types
        /// and read in parallel by position, and each result entry is the matching row or -1.
        /// Levels 2 and 3 must have at least level1.Count items.
        /// </summary>
        int[] JT.ZC(VBB index1, VBB index2, VBB index3)
        {
            IList<A> level1 = (IList<A>)index1;
            IList<T1> level2 = (IList<T1>)index2;
            IList<T2> level3 = (IList<T2>)index3;

            EnsureLookupTable();
            
            int[] result = new int[level1.Count];

            for (int i = 0; i < result.Length; i++)
            {
                result[i] = Lookup(level1[i], level2[i], level3[i]);
            }

            return result;
        }


        /// <summary>
        /// Converts each item to its level code and returns false with index -1 at the first
        /// unknown item; only then does it ensure the table exists and query the code triple.
        /// Example with 4 level-2 values and 5 level-3 values: codes (2,3,1) pack to 2*20+3*5+1 =
        /// 56.
        /// </summary>
        public bool TryLookup(A index1, T1 index2, T2 index3, out int index)
        {
            index = -1;

            int level1Index;

            if (!m_Level1Storage.Index.TryLookup(index1, out level1Index))
            {
                return false;
            }

            int level2Index;

            if (!m_Level2Storage.Index.TryLookup(index2, out level2Index))
            {
                return false;
            }

            int level3Index;

            if (!m_Level3Storage.Index.TryLookup(index3, out level3Index))
            {
                return false;
            }

            EnsureLookupTable();

            return m_LevelLookup.TryGetValue(level1Index, level2Index,
                level3Index, out index);
        }


        /// <summary>
        /// Same steps as the three-argument TryLookup, with the items read from the tuple.
        /// </summary>
        public override bool TryLookup(Tuple<A, T1, T2> key, out int index)
        {
            index = -1;

            int level1Index;

            if (!m_Level1Storage.Index.TryLookup(key.Item1, out level1Index))
            {
                return false;
            }

            int level2Index;

            if (!m_Level2Storage.Index.TryLookup(key.Item2, out level2Index))
            {
                return false;
            }

            int level3Index;

            if (!m_Level3Storage.Index.TryLookup(key.Item3, out level3Index))
            {
                return false;
            }

            EnsureLookupTable();

            return m_LevelLookup.TryGetValue(level1Index, level2Index,
                level3Index, out index);
        }


        /// <summary>
        /// Nearest-value lookup is not offered for this index; every call throws
        /// NotSupportedException.
        /// </summary>
        public override bool TryLookupNearest(Tuple<A, T1, T2> key,
            Direction direction, out int index)
        {
            throw new NotSupportedException();
        }


        /// <summary>
        /// Returns the value of one level at a row: level 0, 1 or 2 selects the first, second or
        /// third item, and any other level throws ArgumentOutOfRangeException.
        /// </summary>
        public override object this[int index, int level]
        {
            get
            {
                switch (level)
                {
                    case 0:
                        return m_Level1Storage.Index[
                            m_Level1Storage.LevelIndexes[index]];

                    case 1:
                        return m_Level2Storage.Index[
                            m_Level2Storage.LevelIndexes[index]];

                    case 2:
                        return m_Level3Storage.Index[
                            m_Level3Storage.LevelIndexes[index]];

                    default:
                        throw new ArgumentOutOfRangeException("level");
                }
            }
        }


        /// <summary>
        /// Concatenates two indexes row by row. Each level's code arrays are joined with this
        /// index's codes first. One builder per level is then given both value sets, the combined
        /// array and the position where each part's codes begin. The result's storages are built
        /// from the builders and the combined arrays. Example: 3 rows here and 2 in other give
        /// arrays of 5, with other's codes at positions 3 and 4.
        /// </summary>
        public override Index<Tuple<A, T1, T2>> Append(Index<Tuple<A, T1, T2>> other,
            bool verify)
        {
            if (other.Length == 0)
            {
                return this;
            }

            // The copies below read other's storages, so other must be an MT with the same type
            // arguments.
            MT<A, T1, T2> otherIndex = other as MT<A, T1, T2>;

            int[] level1Indexes = new int[this.Length + other.Length];

            Array.Copy(m_Level1Storage.LevelIndexes, level1Indexes,
                m_Level1Storage.LevelIndexes.Length);

            Array.Copy(otherIndex.m_Level1Storage.LevelIndexes, 0,
                level1Indexes, m_Level1Storage.LevelIndexes.Length,
                otherIndex.m_Level1Storage.LevelIndexes.Length);

            int[] level2Indexes = new int[this.Length + other.Length];

            Array.Copy(m_Level2Storage.LevelIndexes, level2Indexes,
                m_Level2Storage.LevelIndexes.Length);

            Array.Copy(otherIndex.m_Level2Storage.LevelIndexes, 0,
                level2Indexes, m_Level2Storage.LevelIndexes.Length,
                otherIndex.m_Level2Storage.LevelIndexes.Length);

            int[] level3Indexes = new int[this.Length + other.Length];

            Array.Copy(m_Level3Storage.LevelIndexes, level3Indexes,
                m_Level3Storage.LevelIndexes.Length);

            Array.Copy(otherIndex.m_Level3Storage.LevelIndexes, 0,
                level3Indexes, m_Level3Storage.LevelIndexes.Length,
                otherIndex.m_Level3Storage.LevelIndexes.Length);

            // The level 1 builder starts from this index's value set, while the level 2 and level
            // 3 builders start empty.
            CT<A> level1Builder =
                new CT<A>(m_Level1Storage.Index);

            // Offset 0 covers this index's codes; the next call uses this index's row count as its
            // offset, which is where other's codes begin.
            int[] level1IndexMap = level1Builder.RG(
                (IList<A>)m_Level1Storage.Index,
                false, level1Indexes, 0);

            int[] level1OtherIndexMap = level1Builder.RG(
                (IList<A>)otherIndex.m_Level1Storage.Index, false,
                level1Indexes, m_Level1Storage.LevelIndexes.Length);

            CT<T1> level2Builder =
                new CT<T1>();

            int[] level2IndexMap = level2Builder.RG(
                (IList<T1>)m_Level2Storage.Index, false, level2Indexes, 0);

            level2Builder.RG((IList<T1>)otherIndex.m_Level2Storage.Index,
                false, level2Indexes, m_Level2Storage.LevelIndexes.Length);

            CT<T2> level3Builder =
                new CT<T2>();

            level3Builder.RG((IList<T2>)m_Level3Storage.Index, false,
                level3Indexes, 0);

            int[] level3OtherIndexMap = level3Builder.RG(
                (IList<T2>)otherIndex.m_Level3Storage.Index, false,
                level3Indexes, this.m_Level3Storage.LevelIndexes.Length);

            MT<A, T1, T2> result = new MT<A, T1, T2>(level1Indexes.Length);

            result.m_Level1Storage = new CategoricalStorage<A>(
                level1Builder.RG(false), level1Indexes);

            result.m_Level2Storage = new CategoricalStorage<T1>(
                level2Builder.RG(false), level2Indexes);

            result.m_Level3Storage = new CategoricalStorage<T2>(
                level3Builder.RG(false), level3Indexes);

            return result;
        }


        /// <summary>
        /// Takes every stride-th row from startIndex toward endIndex. The value sets are shared
        /// with this index, and only the codes are selected through WE.Z. The row count is 1 +
        /// (endIndex - startIndex) / stride, e.g. 1 + (8 - 2) / 3 = 3.
        /// </summary>
        public override Index<Tuple<A, T1, T2>> GetSlice(int startIndex,
                int endIndex, int stride)
        {
            MT<A, T1, T2> result = new MT<A, T1, T2>(
                        1 + (endIndex - startIndex) / stride)
            {
                m_Level1Storage = new CategoricalStorage<A>(
                    m_Level1Storage.Index,
                    WE.Z(m_Level1Storage.LevelIndexes,
                        startIndex, endIndex, stride))
            };

            result.m_Level2Storage = new CategoricalStorage<T1>(
                    m_Level2Storage.Index,
                    WE.Z(m_Level2Storage.LevelIndexes,
                        startIndex, endIndex, stride));

            result.m_Level3Storage = new CategoricalStorage<T2>(
                    m_Level3Storage.Index,
                    WE.Z(m_Level3Storage.LevelIndexes,
                        startIndex, endIndex, stride));

            return result;
        }


        /// <summary>
        /// An identity permutation returns this instance. Otherwise each level's codes are
        /// rearranged with WE.O while the value sets are shared.
        /// </summary>
        public override Index<Tuple<A, T1, T2>> Permute(Permutation permutation)
        {
            if (permutation.IsIdentity)
            {
                return this;
            }

            MT<A, T1, T2> result = new MT<A, T1, T2>(permutation.Length)
            {
                m_Level1Storage = new CategoricalStorage<A>(
                    m_Level1Storage.Index,
                    WE.O(m_Level1Storage.LevelIndexes, permutation))
            };

            result.m_Level2Storage = new CategoricalStorage<T1>(
                    m_Level2Storage.Index,
                    WE.O(m_Level2Storage.LevelIndexes, permutation));

            result.m_Level3Storage = new CategoricalStorage<T2>(
                    m_Level3Storage.Index,
                    WE.O(m_Level3Storage.LevelIndexes, permutation));

            return result;
        }


        /// <summary>
        /// The table holds one entry per distinct code triple, because Add overwrites duplicates,
        /// so the index is unique exactly when that count equals the row count.
        /// </summary>
        protected override bool CheckUnique()
        {
            EnsureLookupTable();

            return m_LevelLookup.Count == this.Length;
        }


        /// <summary>
        /// Builds a new index from the rows at the given positions, in the given order, by indexing
        /// each storage with the same array.
        /// </summary>
        public override Index<Tuple<A, T1, T2>> this[IList<int> indexes]
        {
            get
            {
                int[] indexesArray = indexes.ToArray();

                MT<A, T1, T2> result = new MT<A, T1, T2>(indexesArray.Length);
                result.m_Level1Storage = this.m_Level1Storage[indexesArray];
                result.m_Level2Storage = this.m_Level2Storage[indexesArray];
                result.m_Level3Storage = this.m_Level3Storage[indexesArray];

                return result;
            }
        }


        /// <summary>
        /// Dictionary from a packed code triple to a row position. The key is index1 *
        /// (level2Length * level3Length) + index2 * level3Length + index3, which is distinct for
        /// each triple as long as index2 &lt; level2Length and index3 &lt; level3Length.
        /// </summary>
        private class LevelLookup
        {
            private readonly int m_StrideLevel1;
            private readonly int m_StrideLevel2;
            private readonly Dictionary<int, int> m_Table;


            public LevelLookup(int initialLength, int level2Length,
                int level3Length)
            {
                // Example: level2Length 4 and level3Length 5 give strides 20 and 5, so (1,0,4)
                // packs to 24 and (1,1,0) to 25.
                m_StrideLevel1 = level2Length * level3Length;
                m_StrideLevel2 = level3Length;
                // initialLength only sets the dictionary's starting capacity.
                m_Table = new Dictionary<int, int>(initialLength);
            }


            /// <summary>
            /// Copies the strides and copies the entries into a new dictionary, so later changes to
            /// one table do not affect the other.
            /// </summary>
            public LevelLookup(LevelLookup other)
            {
                m_StrideLevel1 = other.m_StrideLevel1;
                m_StrideLevel2 = other.m_StrideLevel2;
                m_Table = new Dictionary<int, int>(other.m_Table);
            }


            public void Clear()
            {
                m_Table.Clear();
            }


            public bool ContainsKey(int index1, int index2, int index3)
            {
                return m_Table.ContainsKey(index1 * m_StrideLevel1
                    + index2 * m_StrideLevel2 + index3);
            }


            public bool TryGetValue(int index1, int index2, int index3,
                out int result)
            {
                return m_Table.TryGetValue(index1 * m_StrideLevel1
                    + index2 * m_StrideLevel2 + index3, out result);
            }


            /// <summary>
            /// Reading a missing triple throws KeyNotFoundException from the dictionary; setting
            /// one adds or replaces its entry.
            /// </summary>
            public int this[int index1, int index2, int index3]
            {
                get
                {
                    return m_Table[index1 * m_StrideLevel1
                        + index2 * m_StrideLevel2 + index3];

                }
                set
                {
                    m_Table[index1 * m_StrideLevel1
                        + index2 * m_StrideLevel2 + index3] = value;
                }
            }


            public int Count
            {
                get { return m_Table.Count; }
            }


            /// <summary>
            /// Uses the indexer setter, so adding a triple that is already present replaces its
            /// position instead of throwing.
            /// </summary>
            public void Add(int index1, int index2, int index3, int value)
            {
                m_Table[
                    index1 * m_StrideLevel1
                    + index2 * m_StrideLevel2
                    + index3
                ] = value;
            }


            /// <summary>
            /// Removing a triple that is not present leaves the table unchanged.
            /// </summary>
            public void Remove(int index1, int index2, int index3)
            {
                m_Table.Remove(index1 * m_StrideLevel1 + index2 * m_StrideLevel2
                    + index3);
            }
        }
    }
}
