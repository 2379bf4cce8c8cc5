/*
 * Provides two index implementations that map row positions to keys and back. ValueArrayIndex
 * keeps its keys in a plain array and builds a key-to-position dictionary lazily, on the first
 * lookup or uniqueness check. ThreeLevelIndex keeps each row as three small integer codes, one per
 * level, that point into each level's own Index. A row's value is decoded by reading those codes.
 * Lookups go the other way: each key part is first turned into its level code, then the three
 * codes are combined into one integer key in a lazily built PositionTable that returns the row
 * position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Extreme.DataAnalysis;
using Extreme.Mathematics;


namespace Extreme
{
    #region ValueArrayIndex

    internal partial class ValueArrayIndex<A> : Index<A>
    {
        /// <summary>
        /// Uses the given dictionary as the lookup as it is, so it must already map each value to
        /// its position; CheckUnique trusts its Count.
        /// </summary>
        internal ValueArrayIndex(A[] values, IDictionary<A, int> lookup)
            : base(values.Length)
        {
            this.values = values;
            this.lookup = lookup;
        }

        // Create an index from an existing array of values, optionally sorting the array
        internal ValueArrayIndex(A[] values, bool sort)
            : base(values.Length)
        {
            // The caller's array is kept as the index storage and not copied, so sorting here
            // reorders the caller's array in place; lookup stays null until EnsureIndex builds it.
            this.values = values;
            if (sort)
                Array.Sort(this.values);
        }

        // Create a new index from a list
        internal ValueArrayIndex(IList<A> values, bool sort)
            : this(values.ToArray(), sort)
        { }

        /// <summary>
        /// Materializes the sequence once with ToArray, then defers to the array constructor.
        /// </summary>
        internal ValueArrayIndex(IEnumerable<A> values, bool sort)
            : this(values.ToArray(), sort)
        { }



        protected ValueArrayIndex(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            // Only the values are restored; lookup stays null and is rebuilt on the first lookup
            // or uniqueness check.
            values = (A[])info.GetValue("values", typeof(A[]));
        }


        #region Extreme.DataAnalysis.Index

        protected override bool CheckUnique()
        {
            // Duplicate values collapse into one dictionary entry, so the count falls below the
            // array length exactly when some value repeats, e.g. {a,b,a} gives Count 2 against
            // Length 3.
            EnsureIndex();
            return lookup.Count == values.Length;
        }


        [System.Security.SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // The lookup dictionary is not written; it can be rebuilt from the values.
            info.AddValue("values", values);
        }


        public override A GetValue(int index)
        {
            return values[index];
        }


        // Build the lookup dictionary
        private void EnsureIndex()
        {
            // A lookup passed to the constructor, or one built earlier, is reused as is.
            if (lookup != null)
                return;

            lookup = new Dictionary<A, int>(Length);
            // Later duplicates overwrite earlier ones, so a repeated value resolves to its last
            // position.
            for (int i = 0; i < values.Length; i++)
                lookup[values[i]] = i;
        }


        public override bool TryLookup(A key, out int index)
        {
            // A null key is reported as not found with index -1 before the dictionary is touched;
            // for value-type A this test is never true.
            if (key == null)
            {
                index = -1;
                return false;
            }

            EnsureIndex();
            return lookup.TryGetValue(key, out index);
        }




        public override bool TryLookupNearest(A key, Direction direction, out int index)
        {
            // Nearest lookup depends on a known sort direction: ascending and descending arrays go
            // to separate BC helpers, and any other SortOrder throws InvalidOperationException.
            switch (this.SortOrder)
            {
                case SortOrder.Ascending:
                    return BC.O(values, key, direction, out index);
                case SortOrder.Descending:
                    return BC.Z(values, key, direction, out index);
            }

            throw new InvalidOperationException();
        }


        public override Index<A> this[IList<int> indexes]
        {
            get
            {
                // An int[] selects the array overload of BC.O and any other list the IList
                // overload; either way the result is built with sort false, so its values are not
                // reordered.
                int[] indexArray = indexes as int[];
                if (indexArray != null)
                    return new ValueArrayIndex<A>(BC.O(values, indexArray), false);

                return new ValueArrayIndex<A>(BC.O(values, indexes), false);
            }
        }

        public override void CopyTo(A[] array, int arrayIndex)
        {
            Array.Copy(values, 0, array, arrayIndex, Length);
        }


        public override Index<A> Append(A value)
        {
            // Array.Resize allocates a new array when the size changes, so the new element goes
            // into a new array and this index's values stay as they were.
            var newValues = values;
            Array.Resize(ref newValues, Length + 1);
            newValues[values.Length] = value;
            return new ValueArrayIndex<A>(newValues, false);
        }


        public override Index<A> Append(Index<A> other, bool verify)
        {
            var newValues = values;
            Array.Resize(ref newValues, Length + other.Length);
            // Values from the other index are copied right after this index's Length elements.
            other.CopyTo(newValues, Length);
            return new ValueArrayIndex<A>(newValues, false);
        }


        public override Index<A> RemoveAt(int position)
        {
            // Copies the elements before position, then shifts the rest down by one; e.g. Length
            // 5, position 2 copies 2 elements, then 2 more starting at source 3.
            var newValues = new A[Length - 1];
            Array.Copy(values, newValues, position);
            Array.Copy(values, position + 1, newValues, position, newValues.Length - position);
            return new ValueArrayIndex<A>(newValues, false);
        }


        public override IEnumerator<A> GetEnumerator()
        {
            for (int i = 0; i < values.Length; i++)
                yield return values[i];
        }

        #endregion

    }

    #endregion


    #region Multilevel categorical data

    internal partial class ThreeLevelIndex<A, B, C> : Index<Tuple<A, B, C>>, VCB
    {
        /// <summary>
        /// Sets only the length; callers must assign level1, level2 and level3, and offsets when
        /// they are needed, before the index is used.
        /// </summary>
        internal ThreeLevelIndex(int length)
            : base(length)
        { }


        protected ThreeLevelIndex(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            level1 = (CategoricalStorage<A>)info.GetValue("level1", typeof(CategoricalStorage<A>));
            level2 = (CategoricalStorage<B>)info.GetValue("level2", typeof(CategoricalStorage<B>));
            level3 = (CategoricalStorage<C>)info.GetValue("level3", typeof(CategoricalStorage<C>));
            offsets = (int[])info.GetValue("offsets", typeof(int[]));
            // The position table is not serialized; grib stays null here and EnsureVector rebuilds
            // it on demand.
            groupedLevels = info.GetInt32("groupedLevels");
        }
        


        // Create a new multi-level index
        internal ThreeLevelIndex(IList<A> value1, IList<B> value2, IList<C> value3)
            : this(value1.Count)
        {
            // Each list is checked with CC.O, then all three must have the same count, or
            // DimensionMismatchException is thrown.
            CC.O(value1, "level1");
            CC.O(value2, "level2");
            CC.O(value3, "level3");
            if (value1.Count != value2.Count || value1.Count != value3.Count)
                throw new DimensionMismatchException();
            level1 = new CategoricalStorage<A>(value1);
            level2 = new CategoricalStorage<B>(value2);
            level3 = new CategoricalStorage<C>(value3);
        }



        // Construct lookup data structures
        private void EnsureIndex()
        {
            // Records every row's position under its code triple; grib must already exist, and a
            // repeated triple keeps the last row, which is what CheckUnique relies on.
            for (int i = 0; i < level1.LevelIndexes.Length; i++)
                grib[level1.LevelIndexes[i], level2.LevelIndexes[i], level3.LevelIndexes[i]] = i;
        }


        private void EnsureVector()
        {
            if (grib != null)
                return;

            // The table is sized for one entry per row, and strides come from the distinct value
            // counts of levels 2 and 3.
            grib = new PositionTable(level1.LevelIndexes.Length, level2.Index.Length, level3.Index.Length);
            EnsureIndex();
        }


        private int Compare(int ii, int jj, int k, int l)
        {
            // Orders rows by level codes in turn, comparing row ii's codes with the given codes
            // jj, k and l: level 1 first, then level 2, then level 3.
            int comp = level1.LevelIndexes[ii].CompareTo(jj);
            if (comp != 0)
                return comp;
            comp = level2.LevelIndexes[ii].CompareTo(k);
            if (comp != 0)
                return comp;
            return level3.LevelIndexes[ii].CompareTo(l);
        }


        private void Sort(int[] p)
        {
            // Reorders all three levels by p, then clears and refills the table so stored
            // positions match the new row order; grib must not be null.
            level1 = level1[p];
            level2 = level2[p];
            level3 = level3[p];
            grib.Clear();
            EnsureIndex();
        }


        private int Locate(int level1, int level2, int level3)
        {
            int i = -1;
            int length = this.level1.LevelIndexes.Length - 1;
            int start = 0;
            int end = length;
            do
            {
                i = start + (length >> 1);
                int comp = Compare(i, level1, level2, level3);
                if (comp == 0)
                    return i;
                if (comp < 0)
                    start = i + 1;
                else
                    end = i - 1;
                length = end - start;
            }
            while (length > 1);
            return i;
        }



        #region Misc

        internal static ThreeLevelIndex<A, B, C> Create(FDB<A, B> grouped2, Index<C> index3)
        {
            // Builds the cross product: each row of grouped2 is repeated once for every element of
            // index3, so 2 groups and 3 elements give 6 rows.
            int count = grouped2.Length * index3.Length;
            var result = new ThreeLevelIndex<A, B, C>(count);
            result.level1 = new CategoricalStorage<A>(grouped2.blw.Index, new int[count]);
            result.level2 = new CategoricalStorage<B>(grouped2.blx.Index, new int[count]);
            result.level3 = new CategoricalStorage<C>(GDB<C>.EG((IList<C>)index3).EG(true), new int[count]);

            result.offsets = new int[grouped2.Length + 1];

            int counter = 0;
            for (int i = 0; i < grouped2.Length; i++)
            {
                // offsets[i] is the first row of block i and the last entry holds the total; for
                // the 2 by 3 case that is {0,3,6}, with level3 codes 0,1,2,0,1,2.
                result.offsets[i] = counter;
                for (int k = 0; k < index3.Length; k++)
                {
                    result.level1.LevelIndexes[counter] = grouped2.blw.LevelIndexes[i];
                    result.level2.LevelIndexes[counter] = grouped2.blx.LevelIndexes[i];
                    result.level3.LevelIndexes[counter] = k;

                    counter++;
                }
            }
            result.offsets[grouped2.Length] = counter;
            return result;
        }


        #endregion


        #region Extreme.DataAnalysis.Index

        [System.Security.SecurityCritical]
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("level1", level1);
            info.AddValue("level2", level2);
            info.AddValue("level3", level3);
            info.AddValue("offsets", offsets);
            info.AddValue("groupedLevels", groupedLevels);
        }



        internal int[] Group(out int[] offsets, out int groupedLevels)
        {
            // Passes only levels 1 and 2, as their Index and code arrays, to ZCB.O and returns its
            // positions together with the offsets and group-level count it writes out.
            return ZCB.O((IIndex)level1.Index, level1.LevelIndexes, (IIndex)level2.Index, level2.LevelIndexes, out offsets, out groupedLevels);
        }


        internal static ThreeLevelIndex<A, B, C> Create(IList<A> levels1, IList<B> levels2, IList<C> levels3, out int[] positions)
        {
            var result = new ThreeLevelIndex<A, B, C>(levels1, levels2, levels3);
            // Group fills the result's own offsets and groupedLevels fields, and the returned
            // positions are then applied to every level so rows follow that order; grib is not
            // built yet, so nothing needs to be cleared.
            positions = result.Group(out result.offsets, out result.groupedLevels);

            result.level1 = result.level1[positions];
            result.level2 = result.level2[positions];
            result.level3 = result.level3[positions];

            return result;
        }


        protected internal override JoinIndex MakeJoinIndex()
        {
            // Hands the three level storages to JoinIndex in level order, along with whether the
            // index is unique.
            return new JoinIndex(new PI[] { level1, level2, level3 }, IsUnique);
        }







        public override int Depth
        {
            get { return 3; }
        }


        public override Tuple<A, B, C> GetValue(int index)
        {
            // Decodes each level's code at this row into that level's value.
            return new Tuple<A, B, C>(
                level1.Index[level1.LevelIndexes[index]],
                level2.Index[level2.LevelIndexes[index]],
                level3.Index[level3.LevelIndexes[index]]);
        }


        // Lookup to return absolute positions
        public int Locate(A level1, B level2, C level3)
        {
            // Converts a failed lookup into -1 instead of a bool.
            int index;
            if (TryLookupPosition(level1, level2, level3, out index))
                return index;
            return -1;
        }

        // Lookup of the positions of a list of keys
        int[] VCB.QE(PI lookup1, PI lookup2, PI lookup3)
        {
            // The three key lists are read in parallel and keys1 sets the count, so the other two
            // must be at least as long.
            var keys1 = (IList<A>)lookup1;
            var keys2 = (IList<B>)lookup2;
            var keys3 = (IList<C>)lookup3;

            // Builds the table once up front instead of inside the first per-row lookup.
            EnsureVector();
            var result = new int[keys1.Count];
            for (int i = 0; i < result.Length; i++)
                result[i] = Locate(keys1[i], keys2[i], keys3[i]);
            return result;
        }


        // Fast lookup 
        public bool TryLookupPosition(A level1, B level2, C level3, out int index)
        {
            // A key part that is missing from its level fails the lookup before the table is
            // built, leaving index at -1.
            index = -1;
            int index1, index2, index3;
            if (!this.level1.Index.TryLookup(level1, out index1)
                || !this.level2.Index.TryLookup(level2, out index2)
                || !this.level3.Index.TryLookup(level3, out index3))
            {
                return false;
            }
            EnsureVector();
            return grib.TryGetValue(index1, index2, index3, out index);
        }


        // General lookup with Tuple
        public override bool TryLookup(Tuple<A, B, C> key, out int index)
        {
            // key must not be null, since reading key.Item1 on null throws NullReferenceException;
            // otherwise this works like TryLookupPosition.
            index = -1;
            int index1, index2, index3;
            if (!this.level1.Index.TryLookup(key.Item1, out index1)
                || !this.level2.Index.TryLookup(key.Item2, out index2)
                || !this.level3.Index.TryLookup(key.Item3, out index3))
            {
                return false;
            }
            EnsureVector();
            return grib.TryGetValue(index1, index2, index3, out index);
        }


        public override bool TryLookupNearest(Tuple<A, B, C> key, Direction direction, out int index)
        {
            // Tuples have no ordering here, so nearest lookup is always rejected.
            throw new NotSupportedException();
        }


        public override object this[int index, int level]
        {
            get
            {
                // Levels are zero-based, so only 0, 1 and 2 are valid.
                switch (level)
                {
                    case 0:
                        return level1.Index[level1.LevelIndexes[index]];
                    case 1:
                        return level2.Index[level2.LevelIndexes[index]];
                    case 2:
                        return level3.Index[level3.LevelIndexes[index]];
                }
                throw new ArgumentOutOfRangeException("level");
            }
        }


        public override Index<Tuple<A, B, C>> Append(Index<Tuple<A, B, C>> other, bool verify)
        {
            // An empty other returns this same instance rather than a copy.
            if (other.Length == 0)
                return this;
            
            // Calculate new levels
            var other2 = other as ThreeLevelIndex<A, B, C>;

            // Each level's codes are joined into one array, this index's rows first and then the
            // other's.
            var l1 = new int[this.Length + other.Length];
            Array.Copy(level1.LevelIndexes, l1, level1.LevelIndexes.Length);
            Array.Copy(other2.level1.LevelIndexes, 0, l1, level1.LevelIndexes.Length, other2.level1.LevelIndexes.Length);
            var l2 = new int[this.Length + other.Length];
            Array.Copy(level2.LevelIndexes, l2, level2.LevelIndexes.Length);
            Array.Copy(other2.level2.LevelIndexes, 0, l2, level2.LevelIndexes.Length, other2.level2.LevelIndexes.Length);
            var l3 = new int[this.Length + other.Length];
            Array.Copy(level3.LevelIndexes, l3, level3.LevelIndexes.Length);
            Array.Copy(other2.level3.LevelIndexes, 0, l3, level3.LevelIndexes.Length, other2.level3.LevelIndexes.Length);

            // For each level, both sides' level Index is passed to a GDB builder together with the
            // joined code array and where that side's rows start, 0 or this index's length; the
            // builder's EG(false) result then becomes the level's Index.
            var builder1 = new GDB<A>(this.level1.Index);
            builder1.EG((IList<A>)this.level1.Index, false, l1, 0);
            builder1.EG((IList<A>)other2.level1.Index, false, l1, level1.LevelIndexes.Length);
            var builder2 = new GDB<B>();
            builder2.EG((IList<B>)this.level2.Index, false, l2, 0);
            builder2.EG((IList<B>)other2.level2.Index, false, l2, level2.LevelIndexes.Length);
            var builder3 = new GDB<C>();
            builder3.EG((IList<C>)this.level3.Index, false, l3, 0);
            builder3.EG((IList<C>)other2.level3.Index, false, l3, level3.LevelIndexes.Length);

            
            // The result gets only the three levels; offsets and groupedLevels are not carried
            // over.
            var result = new ThreeLevelIndex<A, B, C>(l1.Length);
            result.level1 = new CategoricalStorage<A>(builder1.EG(false), l1);
            result.level2 = new CategoricalStorage<B>(builder2.EG(false), l2);
            result.level3 = new CategoricalStorage<C>(builder3.EG(false), l3);

            return result;
        }


        public override Index<Tuple<A, B, C>> GetSlice(int startIndex, int endIndex, int stride)
        {
            // Counts positions from startIndex to endIndex in steps of stride, both ends included;
            // start 2, end 8, stride 3 gives 1 + 6/3 = 3 rows at 2, 5 and 8.
            int count = 1 + (endIndex - startIndex) / stride;
            var result = new ThreeLevelIndex<A, B, C>(count);
            // Only the code arrays are sliced; each level passes the same level Index on to the
            // result.
            result.level1 = new CategoricalStorage<A>(level1.Index, BC.V(level1.LevelIndexes, startIndex, endIndex, stride));
            result.level2 = new CategoricalStorage<B>(level2.Index, BC.V(level2.LevelIndexes, startIndex, endIndex, stride));
            result.level3 = new CategoricalStorage<C>(level3.Index, BC.V(level3.LevelIndexes, startIndex, endIndex, stride));
            return result;
        }


        public override Index<Tuple<A, B, C>> Permute(Permutation permutation)
        {
            // An identity permutation returns this instance without building anything.
            if (permutation.IsIdentity)
                return this;
            else
            {
                var result = new ThreeLevelIndex<A, B, C>(permutation.Length);
                result.level1 = new CategoricalStorage<A>(level1.Index, BC.O(level1.LevelIndexes, permutation));
                result.level2 = new CategoricalStorage<B>(level2.Index, BC.O(level2.LevelIndexes, permutation));
                result.level3 = new CategoricalStorage<C>(level3.Index, BC.O(level3.LevelIndexes, permutation));
                return result;
            }
        }


        protected override bool CheckUnique()
        {
            // Repeated code triples map to one table key, so the index is unique exactly when the
            // key count equals the row count.
            EnsureVector();
            return grib.Count == Length;
        }


        public override Index<Tuple<A, B, C>> this[IList<int> indexes]
        {
            get
            {
                // The positions are copied into an array once and then applied to all three
                // levels.
                int[] indexArray = indexes.ToArray();
                var result = new ThreeLevelIndex<A, B, C>(indexArray.Length);
                result.level1 = level1[indexArray];
                result.level2 = level2[indexArray];
                result.level3 = level3[indexArray];
                return result;
            }
        }


        #endregion


        private partial class PositionTable
        {
            /// <summary>
            /// Encodes a code triple as index1 * stride1 + index2 * stride2 + index3; with 4
            /// level-2 values and 5 level-3 values the strides are 20 and 5, so (1,2,3) becomes 33.
            /// </summary>
            public PositionTable(int capacity, int level2Length, int level3Length)
            {
                this.stride1 = level2Length * level3Length;
                this.stride2 = level3Length;
                this.entriesPositions = new Dictionary<int, int>(capacity);
            }


            // Copy constructor
            public PositionTable(PositionTable other)
            {
                this.stride1 = other.stride1;
                this.stride2 = other.stride2;
                // The copy gets its own dictionary, so later changes to either table do not affect
                // the other.
                this.entriesPositions = new Dictionary<int, int>(other.entriesPositions);
            }


            public void Clear()
            {
                entriesPositions.Clear();
            }


            public bool Contains(int index1, int index2, int index3)
            {
                return entriesPositions.ContainsKey(index1 * stride1 + index2 * stride2 + index3);
            }


            public bool TryGetValue(int index1, int index2, int index3, out int index)
            {
                return entriesPositions.TryGetValue(index1 * stride1 + index2 * stride2 + index3, out index);
            }


            public int this[int index1, int index2, int index3]
            {
                get => entriesPositions[index1 * stride1 + index2 * stride2 + index3];
                set => entriesPositions[index1 * stride1 + index2 * stride2 + index3] = value;
            }



            public int Count
            {
                get { return entriesPositions.Count; }
            }


            public void Add(int index1, int index2, int index3, int position)
            {
                // Uses the dictionary indexer, so adding an existing triple replaces its position
                // instead of throwing.
                entriesPositions[index1 * stride1 + index2 * stride2 + index3] = position;
            }


            public void Remove(int index1, int index2, int index3)
            {
                // Removing a triple that is not present does nothing.
                entriesPositions.Remove(index1 * stride1 + index2 * stride2 + index3);
            }
        }
    }

    #endregion

}
