/*
 * Represents a two-level index in which each row is stored as a pair of integer codes, codes1 and
 * codes2, that point into two tables of level keys, keys1 and keys2. Rows come either from two
 * equal-length lists, optionally reordered by the permutation BF.O returns, or from the cross
 * product of two indexes, where row k*length2+j holds the codes (k, j). A PairMap from code pair
 * to row position answers exact lookups. Slices, permutations and appends leave that map null, and
 * EnsureLookup builds it on first use. When offsets is present, it marks the row range of each
 * first-level code, which nearest lookup and the grouped branch of the per-key query rely on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Extreme.Collections;
using Extreme.Mathematics;

namespace Extreme
{
    internal class EF<A, T1> : Index<Tuple<A, T1>>
    {
        /// <summary>
        /// Per-row position in keys1; codes1[r] and codes2[r] together describe row r.
        /// </summary>
        private int[] codes1;
        private int[] codes2;
        /// <summary>
        /// Row boundaries per first-level code: rows offsets[i] up to offsets[i+1] (exclusive)
        /// carry code i. It is null unless a factory set it, which is what IsGrouped checks.
        /// </summary>
        private int[] offsets;
        private Index<A> keys1;
        private Index<T1> keys2;
        /// <summary>
        /// Maps a (code1, code2) pair to a row position. It may be null until EnsureLookup runs.
        /// </summary>
        private PairMap lookup;

        /// <summary>
        /// Creates a two-dimensional index on two one-dimensional indexes with equal length. 
        /// </summary>
        /// <remarks>The two indexes need not be sorted and values in an index may be repeated.</remarks>
        internal EF(IList<A> level1, IList<T1> level2)
            : this(level1.Count)
        {
            
            RAB.O(level1, "level1");
            RAB.O(level2, "level2");
			if (level1.Count != level2.Count)
				throw new DimensionMismatchException();
			GF<A> builder1 = new GF<A>();
			this.codes1 = builder1.VB(level1, true);
			this.keys1 = builder1.VB(false);
			GF<T1> builder2 = new GF<T1>();
			this.codes2 = builder2.VB(level2, true);
			this.keys2 = builder2.VB(false);
            // PairMap packs a pair as code1 * keys2.Length + code2, so the product of the key
            // counts must fit in an int or packed keys would overflow.
            if ((long)builder1.Length * (long)builder2.Length <= (long)int.MaxValue)
            {
                this.lookup = new PairMap(Length, builder2.Length);
                this.FillLookup();
            }
            else
                throw new System.NotSupportedException();
        }

        /// <summary>
		/// Creates an empty dataframe index.
		/// </summary>
		/// <param name="length"></param>
        internal EF(int length)
            : base(length) { }

        /// <summary>
        /// Records each row under its code pair. A repeated pair is overwritten, so the map holds
        /// the last row for that pair and its Count is the number of distinct pairs.
        /// </summary>
        private void FillLookup()
        {
            for (int a = 0; a < this.codes1.Length; a++)
                this.lookup.Set(this.codes1[a], this.codes2[a], a);
        }

        /// <summary>
        /// Builds the lookup lazily for instances created by GetSlice, Permute or Append, which do
        /// not carry one.
        /// </summary>
        private void EnsureLookup()
        {
            if (object.ReferenceEquals(this.lookup, null))
            {
                this.lookup = new PairMap(this.codes1.Length, this.keys2.Length);
                this.FillLookup();
            }
        }

        #region Static methods

        /// <summary>
        /// Compares an element of this index with another two-dimensional element.
        /// </summary>
        /// <param name="index">The index of the elemnt in the index list.</param>
        /// <param name="item1">The item for the first index level.</param>
        /// <param name="item2">The item for the second index level.</param>
        private int Compare(int index, int item1, int item2)
        {
            // Orders rows lexicographically: first-level code first, second-level code only on a
            // tie.
            int i = this.codes1[index].CompareTo(item1);
            if (i != 0)
            {
                return i;
            }
            else
                return this.codes2[index].CompareTo(item2);
        }
        
        /// <summary>
		/// Creates an two-dimensional index on two lists of equal length by sorting the items in each.
		/// </summary>
		/// <remarks>
		/// The original lists are not modified by this operation.
		/// </remarks>
		/// <param name="level1">values of the first-level index.</param>
		/// <param name="level2">values of the second-level index.</param>
		/// <param name="permutation">an array containing the permutation performed by sorting. This array can be used in other sorting operations to produce concordat results on different variables.</param>
		static internal EF<A, T1> VB(IList<A> level1, IList<T1> level2, out int[] permutation)
		{
			EF<A, T1> index = new EF<A, T1>(level1, level2);
			// BF.O receives the key count and the first-level codes, and it also fills
			// index.offsets, which makes the result grouped.
			permutation = BF.O(index.keys1.Length, index.codes1, out index.offsets);
			index.ApplyPermutation(permutation);
			return index;
		}

		void ApplyPermutation(int[] permutation)
		{
			this.codes1 = II.O(this.codes1, permutation);
			this.codes2 = II.O(this.codes2, permutation);
            // Row positions move under the permutation, so the map is emptied and refilled from
            // the reordered codes.
            this.lookup.Clear();
            this.FillLookup();
		}

		/// <summary>
		/// Searches rows assumed ordered by Compare. It returns the matching row, or the last
		/// probed midpoint when no row matches, rather than a negative value.
		/// </summary>
		int BinarySearch(int item1, int item2)
		{
			int result = -1;
			int length = this.codes1.Length - 1;
			int c = 0;
			int i = length;

			do
			{
				// Here length is i - c, so the probe is the midpoint of the remaining range [c,
				// i].
				result = c + (length >> 1);

				int k = this.Compare(result, item1, item2);
				if (k == 0)
				{
					return result;
				}
				else
				{
					if (k < 0)
						c = result + 1;
					else
						i = result - 1;
				}
				length = i - c;
			} while (length > 1);

			return result;
		}

		/// <summary>
		/// Creates the cross product of two indexes.
		/// </summary>
		static internal EF<A, T1> VB(Collections.Index<A> first, Collections.Index<T1> second)
		{
			int length1 = first.Length;
			int length2 = second.Length;
			// Each first-level key is repeated once per second-level key. For example, lengths 2
			// and 3 give codes1 = 0,0,0,1,1,1, codes2 = 0,1,2,0,1,2 and offsets = 0,3,6.
			var result = new EF<A, T1>(length1 * length2);
			result.keys1 = GF<A>.VB(first);
            result.keys2 = GF<T1>.VB(second);
			int[] index1 = new int[length1 * length2];
			int[] index2 = new int[length1 * length2];
			result.offsets = new int[length1 + 1];
			int i = 0;

			for (int k = 0; k < length1; k++)
			{
				// Group k starts at the running row count, which is always k * length2 here.
				result.offsets[k] = i;

				for (int j = 0; j < length2; j++)
				{
					index1[i] = k;
					index2[i] = j;
					i++;
				}
			}
			result.codes1 = index1;
			result.codes2 = index2;
            result.lookup = new PairMap(index1.Length, result.keys2.Length);
            result.FillLookup();
      
			// Add a final offset so that offsets[k+1] - offsets[k] is always defined 
			result.offsets[length1] = i;

			return result;
		}

        #endregion

        public override Collections.IIndex Nest<U>(Collections.Index<U> other)
        {
            return AF<A, T1, U>.VB(this, other);
        }

        /// <summary>
        /// Builds the same cross-product layout, but uses first and second directly as the key
        /// tables instead of building new tables from them.
        /// </summary>
        static internal EF<A, T1> VB(Collections.Index<A> first, Collections.Index<T1> second, int[] indexes)
        {
            int length1 = first.Length;
            int length2 = second.Length;
            EF<A, T1> result = new EF<A, T1>(length1 * length2);
            result.keys1 = first;
            result.keys2 = second;
            int[] index1 = new int[length1 * length2];
            int[] index2 = new int[length1 * length2];
            result.offsets = new int[length1 + 1];
            int i = 0;

            for (int k = 0; k < length1; k++)
            {
                result.offsets[k] = i;

                for (int j = 0; j < length2; j++)
                {
                    index1[i] = k;
                    index2[i] = j;
                    i++;
                }
            }
            result.codes1 = index1;
            result.codes2 = index2;
            result.lookup = new PairMap(index1.Length, result.keys2.Length);
            result.FillLookup();

            // Add a final offset so that offsets[k+1] - offsets[k] is always defined 
            result.offsets[length1] = i;

            return result;
        }

        /// <summary>
        /// True only for indexes built by the sorting factory or the cross products, which are the
        /// only code paths that set offsets.
        /// </summary>
        private bool IsGrouped { get { return !object.ReferenceEquals(this.offsets, null); } }

        #region Index methods and properties
        
        public override int Depth { get { return 2; } }

        public override Tuple<A, T1> GetValue(int index)
        {
            return new Tuple<A, T1>(this.keys1[this.codes1[index]], this.keys2[this.codes2[index]]);
        }

        public override bool TryLookup(Tuple<A, T1> key, out int index)
        {
            return this.VB(key.Item1, key.Item2, out index);
        }

        /// <summary>
        /// First finds the nearest key at each level, then searches codes2 only within the row
        /// range of the chosen first-level group. This relies on offsets being set and on codes
        /// being positions in keys1 and keys2.
        /// </summary>
        public override bool TryLookupNearest(Tuple<A, T1> key, Direction direction, out int index)
        {
            if (!this.IsSorted)
                throw new InvalidOperationException("This operations is only allowed on sorted indexes.");
            index = -1;
            int i;
            if (!this.keys1.TryLookupNearest(key.Item1, direction, out i))
                return false;
            int j;
            if (!this.keys2.TryLookupNearest(key.Item2, direction, out j))
                return false;
            return PV.V<int>(this.codes2, j, direction, this.offsets[i], this.offsets[i + 1], out index);
        }

        /// <summary>
        /// Resolves each key to its code and returns the row stored for that pair. If a pair
        /// repeats, this is the last row holding it.
        /// </summary>
        public bool VB(A key1, T1 key2, out int index)
        {
            index = -1;
            this.EnsureLookup();
            int i = this.keys1.Lookup(key1);
            if (i < 0)
                return false;
            int k = this.keys2.Lookup(key2);
            if (k < 0)
                return false;
            return this.lookup.TryGetValue(i, k, out index);
        }

        /// <summary>
        /// Discards the success flag. When either level key is not found, the result is -1.
        /// </summary>
        public int VB(A key1, T1 key2)
        {
            int result;
            bool ok = this.VB(key1, key2, out result);
            return result;
        }

        public override Index<Tuple<A, T1>> GetSlice(int startIndex, int endIndex, int stride)
        {

            // The row count assumes endIndex is inclusive. For example, start 2, end 8 and stride
            // 3 give 1 + 6/3 = 3 rows. Key tables are shared by reference, while offsets and
            // lookup are left unset.
            var result = new EF<A, T1>(1 + (endIndex - startIndex) / stride);

            result.codes1 = PV.V<int>(this.codes1, startIndex, endIndex, stride);
            result.codes2 = PV.V<int>(this.codes2, startIndex, endIndex, stride);
            result.keys1 = this.keys1;
            result.keys2 = this.keys2;
            return result;
        }

        public override object this[int index, int level]
        {
            get
            {
                switch (level)
                {
                    case 0: return this.keys1[this.codes1[index]];
                    case 1: return this.keys2[this.codes2[index]];
                    default:
                        throw new ArgumentOutOfRangeException("level");
                }
            }
        }

        /// <summary>
        /// Returns the second-level values that occur with the given first-level key, or throws
        /// KeyNotFoundException when the key is absent.
        /// </summary>
        public Index<T1> VB(A key)
        {
            int i = this.keys1.Lookup(key);
            if (i < 0)
                throw new KeyNotFoundException();
            if (!object.ReferenceEquals(offsets, null))
            {
                // In a grouped index, the key's rows are contiguous, so their second-level codes
                // are copied from that range and used to select from keys2.
                int[] indexes = new int[offsets[i + 1] - offsets[i]];
                Array.Copy(codes2, offsets[i], indexes, 0, indexes.Length);
                return this.keys2[indexes];
            }
            else
            {
                List<T1> items = new List<T1>();
                // Without offsets, every row is scanned and matches are collected in row order.
                for (int k = 0; k < codes1.Length; k++)
                {
                    if (codes1[k] == i)
                        items.Add(keys2[codes2[k]]);
                }
                return new EI<T1>(items, false);
            }
        }
         
        /// <summary>
        /// The number of distinct code pairs, because FillLookup stores each repeated pair only
        /// once.
        /// </summary>
        protected override int GetUniqueCount()
        {
            this.EnsureLookup();
            return this.lookup.Count;
        }

        protected override bool CheckUnique()
        {
            this.EnsureLookup();
            // For example, rows (a,x), (a,x), (b,y) give a count of 2 against a length of 3, so
            // the index is not unique.
            return this.lookup.Count == this.Length;
        }

        public override Index<Tuple<A, T1>> Permute(Permutation permutation)
        {
            if (permutation.IsIdentity) return this;

            // Only the codes are reordered; offsets and lookup are not carried over, so the result
            // is ungrouped and its lookup is rebuilt on demand.
            EF<A, T1> result = new EF<A, T1>(permutation.Length);

            result.codes1 = PV.O<int>(this.codes1, permutation);
            result.codes2 = PV.O<int>(this.codes2, permutation);

            result.keys1 = this.keys1;
            result.keys2 = this.keys2;
            return result;
        }

        public override Index<Tuple<A, T1>> Append(Index<Tuple<A, T1>> other, bool verifyUniqueness)
        {
            if (other.Length == 0) return this;

            EF<A, T1> df = (other as EF<A, T1>);

            // Concatenates both code arrays, with other's codes starting right after this index's
            // rows.
            int[] index1 = new int[this.Length + other.Length];
            Array.Copy(this.codes1, index1, this.codes1.Length);
            Array.Copy(df.codes1, 0, index1, this.codes1.Length, df.codes1.Length);

            int[] index2 = new int[this.Length + other.Length];
            Array.Copy(this.codes2, index2, this.codes2.Length);
            Array.Copy(df.codes2, 0, index2, this.codes2.Length, df.codes2.Length);

            // Each builder call receives one source's key table, the combined code array, and the
            // position where that source's codes begin within it. The builders then serve as the
            // key tables of the result.
            GF<A> lst1 = new GF<A>(this.keys1);
           int[] remap1  =  lst1.VB(this.keys1, false, index1, 0);
            int[] remap2 = lst1.VB(df.keys1, false, index1, this.codes1.Length);

            GF<T1> lst2 = new GF<T1>();
            int[] remap3 = lst2.VB(this.keys2, false, index2, 0);
            int[] remap4 = lst2.VB(df.keys2, false, index2, this.codes2.Length);

            EF<A, T1> result = new EF<A, T1>(index1.Length);

            result.codes1 = index1;
            result.codes2 = index2;
            result.keys1 = lst1;
            result.keys2 = lst2;
            return result;
        }

        #endregion

        /// <summary>
        /// Stores code pairs in one dictionary by packing each pair into a single int key, code1 *
        /// stride + code2. For example, with stride 3 the pair (2, 1) becomes 7. Packed keys are
        /// distinct only while code2 stays below stride.
        /// </summary>
        private class PairMap
        {
            private int stride;
            private Dictionary<int, int> entries;

            /// <summary>
            /// itemsCount is only the initial dictionary capacity; length2 becomes the packing
            /// stride.
            /// </summary>
            public PairMap(int itemsCount, int length2)
            {
                this.stride = length2;
                this.entries = new Dictionary<int, int>(itemsCount);
            }

            /// <summary>
            /// Copies the entries into a new dictionary, so changes to the copy do not reach the
            /// source map.
            /// </summary>
            public PairMap(PairMap other)
            {
                this.stride = other.stride;
                this.entries = new Dictionary<int, int>(other.entries);
            }

            public void Clear()
            {
                this.entries.Clear();
            }

            public bool Contains(int idx1, int idx2)
            {
                return this.entries.ContainsKey(idx1 * this.stride + idx2);
            }


            public bool TryGetValue(int idx1, int idx2, out int value)
            {
                return this.entries.TryGetValue(idx1 * this.stride + idx2, out value);
            }

            public int this[int idx1, int idx2]
            {
                get { return this.entries[idx1 * this.stride + idx2]; }
                set { this.entries[idx1 * this.stride + idx2] = value; }
            }

            public int Count
            {
                get { return this.entries.Count; }
            }

            public void Set(int idx1, int idx2, int value)
            {
                // Overwrites any value already stored for the same pair.
                this.entries[idx1 * this.stride + idx2] = value;
            }

            public void Remove(int idx1, int idx2)
            {
                this.entries.Remove(idx1 * this.stride + idx2);
            }
        }
    }
}
