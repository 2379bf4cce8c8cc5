using System;
using System.Collections.Generic;
using System.Linq;
using Extreme.Mathematics;
using Extreme.DataAnalysis;
using System.Runtime.Serialization;
using System.Security;
using System.Threading;

namespace Extreme
{
	/// <summary>
	/// Stores a collection of pairs of categorical values.
	/// </summary>
	[Serializable]
	internal class IT<A, T1> : Index<Tuple<A, T1>>, ET
	{
		private CategoricalStorage<A> level1Storage;
		private CategoricalStorage<T1> level2Storage;
		private PairStorage pairIndex;
		private int[] offsets;
		private readonly object syncRoot;

		/// <summary>
		/// Creates a new instance of the 2-level storage using the specified levels.
		/// </summary>
		/// <param name="level1">The first level.</param>
		/// <param name="level2">The second level.</param>
		internal IT(IList<A> level1, IList<T1> level2) : this(level1.Count)
		{
			CF.O(level1, "level1");
			CF.O(level2, "level2");

			if (level1.Count != level2.Count)
				throw new DimensionMismatchException();

			// Create index.
			level1Storage = new CategoricalStorage<A>(level1);
			level2Storage = new CategoricalStorage<T1>(level2);

			// The pair key is level1 * levelCount2 + level2, so the product of the two level
			// counts must fit in an int. With 50,000 and 50,000 levels the product is 2.5e9, which
			// exceeds int.MaxValue and is rejected here.
			if ((long)level1Storage.Index.Length * (long)level2Storage.Index.Length > int.MaxValue)
			{
				throw new NotSupportedException("Too many levels in 2-level index.");
			}
			EnsurePairIndex();
		}


		/// <summary>
		/// Initializes an instance of an empty storage.
		/// </summary>
		/// <param name="length">The number of value pairs.</param>
		internal IT(int length) : base(length)
		{
			syncRoot = new object();
		}

		/// <summary>
		/// Fills the pair index with the positions of all value pairs.
		/// </summary>
		private void BuildPairIndex()
		{
			int[] i1 = ((VBB)level1Storage).LevelIndexes;
			int[] i2 = ((VBB)level2Storage).LevelIndexes;

			for (int i = 0; i < i1.Length; i++)
			{
				// When a pair occurs more than once, the last row wins. The dictionary then holds
				// fewer entries than there are rows, and CheckUnique relies on that.
				pairIndex.Add(i1[i], i2[i], i);
			}
		}

		private void EnsurePairIndex()
		{
			// Double-checked lock. The pair index is built lazily on first lookup, and this keeps
			// two threads from building it at the same time. The deserializing constructor leaves
			// it null, so it is rebuilt here.
			if (pairIndex == null)
				lock (syncRoot)
					if (pairIndex == null)
					{
						// The capacity is the number of rows, and the stride is the number of
						// distinct second-level values. Row (3, 7) with 10 second-level values
						// gets key 37.
						var storage = new PairStorage(((VBB)level1Storage).LevelIndexes.Length, level2Storage.Index.Length);
						int[] i1 = ((VBB)level1Storage).LevelIndexes;
						int[] i2 = ((VBB)level2Storage).LevelIndexes;
						for (int i = 0; i < i1.Length; i++)
							storage.Add(i1[i], i2[i], i);
						Volatile.Write(ref pairIndex, storage);
					}
		}

		private int CompareAt(int a, int b, int c)
		{
			int i = level1Storage.LevelIndexes[a].CompareTo(b);
			if (i != 0)
				return i;
			return level2Storage.LevelIndexes[a].CompareTo(c);
		}

		/// <summary>
		/// Creates a new sorted instance of the 2-level storage using the specified levels.
		/// </summary>
		/// <param name="level1">The first level.</param>
		/// <param name="level2">The second level.</param>
		/// <param name="sortIndexes">The sort indexes.</param>
		internal static IT<A, T1> RG(IList<A> level1, IList<T1> level2, out int[] sortIndexes)
		{
			var nli = new IT<A, T1>(level1, level2);
			// The offsets receive, for each first-level value, the start of its row block after
			// sorting. TryLookupNearest and the level-1 RG overload depend on them.
			sortIndexes = DT.O(nli.level1Storage.Index.Length, nli.level1Storage.LevelIndexes, out nli.offsets);
			nli.ApplySort(sortIndexes);
			return nli;
		}

		/// <summary>
		/// Generates a join index.
		/// </summary>
		/// <returns></returns>
		internal protected override JoinIndex MakeJoinIndex()
		{
			return new JoinIndex(new VBB[] { (VBB)level1Storage, (VBB)level2Storage }, IsUnique);
		}

		/// <summary>
		/// Sorts this instance according to the specified sort order.
		/// </summary>
		private void ApplySort(int[] sortIndexes)
		{
			level1Storage = level1Storage[sortIndexes];
			level2Storage = level2Storage[sortIndexes];

			// Sorting moves rows, so every stored row position is stale. The index is cleared and
			// refilled rather than patched.
			pairIndex.Clear();
			BuildPairIndex();
		}

		/// <summary>
		/// Finds the index of the specified multi-key.
		/// </summary>
		/// <param name="index1">The first index part of the multi-key.</param>
		/// <param name="index2">The second index part of the multi-key.</param>
		private int BinarySearch(int index1, int index2)
		{
			// We'll do a binary search for the index.
			int index = -1;
			int span = level1Storage.LevelIndexes.Length - 1;
			int minIndex = 0; // lower bound
			int maxIndex = span; // upper bound
			do
			{
				// span is maxIndex - minIndex, so this is the midpoint written in a form that
				// cannot overflow.
				index = minIndex + (span >> 1); // same as (minIndex + maxIndex) / 2;
				int r = this.CompareAt(index, index1, index2);
				if (r == 0)
					return index;
				if (r < 0)
					minIndex = index + 1;
				else
					maxIndex = index - 1;
				span = maxIndex - minIndex;
			}
			while (span > 1);
			return index;
		}


		/// <summary>
		/// Creates a storage with all possible nested combinations of values.
		/// </summary>
		/// <param name="level1">The first level.</param>
		/// <param name="level2">The second level.</param>
		internal static IT<A, T1> RG(Index<A> level1, Index<T1> level2)
		{
			int l1 = level1.Length;
			int l2 = level2.Length;

			// Every combination of the two levels gets a row, level 1 outer and level 2 inner.
			// With 2 and 3 values the rows are (0,0), (0,1), (0,2), (1,0), (1,1), (1,2), and the
			// offsets are 0, 3, 6.
			var result = new IT<A, T1>(l1 * l2);

			var uniq1 = CT<A>.RG((IList<A>)level1).RG(true);
			var uniq2 = CT<T1>.RG((IList<T1>)level2).RG(true);

			int[] level1Indexes = new int[l1 * l2];
			int[] level2Indexes = new int[l1 * l2];

			result.offsets = new int[l1 + 1];

			int c = 0;
			for (int i = 0; i < l1; i++)
			{
				result.offsets[i] = c;
				for (int j = 0; j < l2; j++)
				{
					level1Indexes[c] = i;
					level2Indexes[c] = j;
					c++;
				}
			}

			result.level1Storage = new CategoricalStorage<A>(uniq1, level1Indexes);
			result.level2Storage = new CategoricalStorage<T1>(uniq2, level2Indexes);
			// The pair index is created and filled here, since EnsurePairIndex only fills a null one.
			result.pairIndex = new PairStorage(level1Indexes.Length, uniq2.Length);
			result.BuildPairIndex();
			result.offsets[l1] = c;
			return result;
		}

		public override IIndex Nest<U>(Index<U> other)
		{
			return MT<A, T1, U>.RG(this, other);
		}

		/// <summary>
		/// Creates a storage with all possible nested combinations of values.
		/// </summary>
		/// <param name="level1">The first level.</param>
		/// <param name="level2">The second level.</param>
		/// <param name="combos">The combinations.</param>
		internal static IT<A, T1> RG(Index<A> level1, Index<T1> level2, int[] combos)
		{
			int l1 = level1.Length;
			int l2 = level2.Length;

			var result = new IT<A, T1>(l1 * l2);

			int[] level1Indexes = new int[l1 * l2];
			int[] level2Indexes = new int[l1 * l2];

			result.offsets = new int[l1 + 1];

			int c = 0;
			for (int i = 0; i < l1; i++)
			{
				result.offsets[i] = c;
				for (int j = 0; j < l2; j++)
				{
					level1Indexes[c] = i;
					level2Indexes[c] = j;
					c++;
				}
			}

			result.level1Storage = new CategoricalStorage<A>(level1, level1Indexes);
			result.level2Storage = new CategoricalStorage<T1>(level2, level2Indexes);
			// The level indexes here are positions in level1 and level2 themselves, so those
			// inputs are taken to hold distinct values.
			result.pairIndex = new PairStorage(level1Indexes.Length, level2.Length);
			result.BuildPairIndex();
			result.offsets[l1] = c;
			return result;
		}

		/// <summary>
		/// Gets a value indicating whether values are stored in nested form.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if the values are nested; otherwise, <c>false</c>.
		/// </value>
		private bool IsNested => offsets != null;

		/// <summary>
		/// Populates a <see cref="T:System.Runtime.Serialization.SerializationInfo"/> with the data needed to serialize the target object.
		/// </summary>
		/// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"/> to populate with data.</param>
		/// <param name="context">The destination (see <see cref="T:System.Runtime.Serialization.StreamingContext"/>) for this serialization.</param>
		[SecurityCritical]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("level1", level1Storage);
			info.AddValue("level2", level2Storage);
			// The pair index is not serialized. It is rebuilt on demand from the level indexes.
			info.AddValue("offsets", offsets);
		}

		/// <summary>
		/// Deserializes an instance of the 2-level storage.
		/// </summary>
		/// <param name="info">The serialization info.</param>
		/// <param name="context">The context.</param>
		protected IT(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			syncRoot = new object();
			level1Storage = (CategoricalStorage<A>)info.GetValue("level1", typeof(CategoricalStorage<A>));
			level2Storage = (CategoricalStorage<T1>)info.GetValue("level2", typeof(CategoricalStorage<T1>));
			offsets = (int[])info.GetValue("offsets", typeof(int[]));
		}

		public override int Depth => 2;

		/// <summary>
		/// Gets the value of the specified index from the index.
		/// </summary>
		/// <param name="index">The valid index to get the value of.</param>
		/// <returns></returns>
		public override Tuple<A, T1> GetValue(int index) => new Tuple<A, T1>(level1Storage[index], level2Storage[index]);

		/// <summary>
		/// Tries to looks up the specified key in the current index.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="index">The index of the element.</param>
		/// <returns>
		/// True, if the element was found, false otherwise.
		/// </returns>
		public override bool TryLookup(Tuple<A, T1> key, out int index)
		{
			return this.RG(key.Item1, key.Item2, out index);
		}

		/// <summary>
		/// Looks up the values in the specified lookup index.
		/// </summary>
		/// <remarks>
		/// The indexes of missing values have the value -1.
		/// </remarks>
		/// <param name="values">The values.</param>
		public override int[] Lookup(IEnumerable<Tuple<A, T1>> values)
		{
			// The fast path applies only when the keys are another instance of this type. Any
			// other sequence goes through the per-value base lookup.
			if (!(values is IT<A, T1> nli))
				return base.Lookup(values);

			// Use the pair index for the lookup.
			EnsurePairIndex();
			var result = new int[nli.Length];

			// When both instances share the same level object, the level indexes can be used
			// directly. Otherwise each value is re-looked-up in this instance's levels, and
			// negative results mark values that are absent.
			if (ReferenceEquals(nli.level1Storage.Index, level1Storage.Index))
			{
				if (ReferenceEquals(nli.level2Storage.Index, level2Storage.Index))
				{
					for (int i = 0; i < result.Length; i++)
					{
						int l1i = nli.level1Storage.LevelIndexes[i];
						int l2i = nli.level2Storage.LevelIndexes[i];
						if (l1i >= 0 && l2i >= 0 && pairIndex.TryGetValue(l1i, l2i, out int r))
						{
							result[i] = r;
						}
						else
						{
							result[i] = -1;
						}
					}
				}
				else
				{
					for (int i = 0; i < result.Length; i++)
					{
						int l1i = nli.level1Storage.LevelIndexes[i];
						int l2i = level2Storage.Index.Lookup(nli.level2Storage[i]);
						if (l1i >= 0 && l2i >= 0 && pairIndex.TryGetValue(l1i, l2i, out int r))
						{
							result[i] = r;
						}
						else
						{
							result[i] = -1;
						}
					}
				}
			}
			else
			{
				if (ReferenceEquals(nli.level2Storage.Index, level2Storage.Index))
				{
					for (int i = 0; i < result.Length; i++)
					{
						int l1i = level1Storage.Index.Lookup(nli.level1Storage[i]);
						int l2i = nli.level2Storage.LevelIndexes[i];
						if (l1i >= 0 && l2i >= 0 && pairIndex.TryGetValue(l1i, l2i, out int r))
						{
							result[i] = r;
						}
						else
						{
							result[i] = -1;
						}
					}
				}
				else
				{
					for (int i = 0; i < result.Length; i++)
					{
						int l1i = level1Storage.Index.Lookup(nli.level1Storage[i]);
						int l2i = level2Storage.Index.Lookup(nli.level2Storage[i]);
						if (l1i >= 0 && l2i >= 0 && pairIndex.TryGetValue(l1i, l2i, out int r))
						{
							result[i] = r;
						}
						else
						{
							result[i] = -1;
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Tries the lookup nearest.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="direction">The direction.</param>
		/// <param name="index">The index.</param>
		public override bool TryLookupNearest(Tuple<A, T1> key, Direction direction, out int index)
		{
			if (!IsSorted)
				throw new InvalidOperationException("This operations is only allowed on sorted indexes.");

			index = -1;
			if (!level1Storage.Index.TryLookupNearest(key.Item1, direction, out int i1))
				return false;

			if (!level2Storage.Index.TryLookupNearest(key.Item2, direction, out int i2))
				return false;

			// The search covers only the row block of the nearest first-level value, from
			// offsets[i1] to offsets[i1 + 1]. So offsets must exist, meaning the instance was
			// built sorted or nested.
			return WE.Z(level2Storage.LevelIndexes, i2, direction, offsets[i1], offsets[i1 + 1], out index);
		}

		/// <summary>
		/// Tries the lookup.
		/// </summary>
		/// <param name="level1">The level1 key.</param>
		/// <param name="level2">The level2 key.</param>
		/// <param name="index">The index.</param>
		public bool RG(A level1, T1 level2, out int index)
		{
			index = -1;
			if (!level1Storage.Index.TryLookup(level1, out int i1))
				return false;

			if (!level2Storage.Index.TryLookup(level2, out int i2))
				return false;

			EnsurePairIndex();
			return pairIndex.TryGetValue(i1, i2, out index);
		}

		/// <summary>
		/// Finds the index of the specified keys.
		/// </summary>
		/// <param name="level1">The level1 key.</param>
		/// <param name="level2">The level2 key.</param>
		public int ZC(A level1, T1 level2)
		{
			if (RG(level1, level2, out int i))
				return i;
			return -1;
		}

		/// <summary>
		/// Gets a slice of this index.
		/// </summary>
		/// <param name="startIndex">The start index.</param>
		/// <param name="endIndex">The end index.</param>
		/// <param name="stride">The stride.</param>
		public override Index<Tuple<A, T1>> GetSlice(int startIndex, int endIndex, int stride)
		{
			// The length counts both ends inclusively. With start 0, end 9 and stride 3, that
			// gives rows 0, 3, 6, 9, which is 4 rows.
			var result = new IT<A, T1>(1 + (endIndex - startIndex) / stride);
			result.level1Storage = new CategoricalStorage<A>(level1Storage.Index, WE.Z(level1Storage.LevelIndexes, startIndex, endIndex, stride));
			result.level2Storage = new CategoricalStorage<T1>(level2Storage.Index, WE.Z(level2Storage.LevelIndexes, startIndex, endIndex, stride));
			return result;
		}

		/// <summary>
		/// Gets the value of level <paramref name="level"/> at the specified index.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <param name="level">The level.</param>
		public override object this[int index, int level]
		{
			get
			{
				switch (level)
				{
					case 0:
						return level1Storage[index];
					case 1:
						return level2Storage[index];
				}
				throw new ArgumentOutOfRangeException(nameof(level));
			}
		}

		/// <summary>
		/// Gets the second level index for the specified level 1.
		/// </summary>
		/// <param name="level1">The level1.</param>
		public Index<T1> RG(A level1)
		{
			int ind = level1Storage.Index.Lookup(level1);
			if (ind < 0)
				throw new KeyNotFoundException();

			int[] indexes;
			// Nested or sorted storage keeps each first-level value in one contiguous block, so
			// the block is copied. Otherwise every row is scanned.
			if (offsets != null)
			{
				indexes = new int[offsets[ind + 1] - offsets[ind]];
				Array.Copy(level2Storage.LevelIndexes, offsets[ind], indexes, 0, indexes.Length);
				return level2Storage.Index[indexes];
			}
			else
			{
				var list = new List<T1>();
				for (int i = 0; i < level1Storage.LevelIndexes.Length; i++)
				{
					if (level1Storage.LevelIndexes[i] == ind)
						list.Add(level2Storage[i]);
				}
				return new OT<T1>(list, false);
			}
		}

		protected override bool CheckUnique()
		{
			EnsurePairIndex();
			// The index is unique only if no pair key was overwritten while the pair index was
			// built.
			return pairIndex.Count == Length;
		}

        /// <summary>
		/// Permutes this instance with respect to the specified permutation .
		/// </summary>
		/// <param name="permutation">The permutation.</param>
		public override Index<Tuple<A, T1>> Permute(Mathematics.Permutation permutation)
		{
			if (permutation.IsIdentity)
				return this;
			
			var result = new IT<A, T1>(permutation.Length);
			result.level1Storage = new CategoricalStorage<A>(level1Storage.Index, WE.O(level1Storage.LevelIndexes, permutation));
			result.level2Storage = new CategoricalStorage<T1>(level2Storage.Index, WE.O(level2Storage.LevelIndexes, permutation));
			return result;
		}

		/// <summary>
		/// Appends the specified index to this one.
		/// </summary>
		/// <param name="other">The other index.</param>
		/// <param name="verifyUniqueness">Verify uniqueness of the resulting index.</param>
		public override Index<Tuple<A, T1>> Append(Index<Tuple<A, T1>> other, bool verifyUniqueness)
		{
			if (other.Length == 0)
				return this;

			// Another instance of this type is used directly. Anything else is converted first.
			var nli2 = other as IT<A, T1>;
			if (nli2 == null)
			{
				var values1 = new A[other.Length];
				var values2 = new T1[other.Length];
				for (int i = 0; i < values1.Length; i++)
				{
					var value = other.GetValue(i);
					values1[i] = value.Item1;
					values2[i] = value.Item2;
				}
				nli2 = new IT<A, T1>(values1.Length);
				nli2.level1Storage = new CategoricalStorage<A>(values1);
				nli2.level2Storage = new CategoricalStorage<T1>(values2);
			}
			int[] newLservs1 = new int[Length + other.Length];
			Array.Copy(level1Storage.LevelIndexes, newLservs1, level1Storage.LevelIndexes.Length);
			Array.Copy(nli2.level1Storage.LevelIndexes, 0, newLservs1, level1Storage.LevelIndexes.Length, nli2.level1Storage.LevelIndexes.Length);

			int[] newLservs2 = new int[Length + other.Length];
			Array.Copy(level2Storage.LevelIndexes, newLservs2, level2Storage.LevelIndexes.Length);
			Array.Copy(nli2.level2Storage.LevelIndexes, 0, newLservs2, level2Storage.LevelIndexes.Length, nli2.level2Storage.LevelIndexes.Length);

			// This instance's level-1 values keep their positions. Values from the other index are
			// renumbered after them, and the level indexes are rewritten in place starting at the
			// given offset.
			var uniq1 = new CT<A>(level1Storage.Index);
			var t1 = uniq1.RG((IList<A>)level1Storage.Index, false, newLservs1, 0);
			var t2 = uniq1.RG((IList<A>)nli2.level1Storage.Index, false, newLservs1, level1Storage.LevelIndexes.Length);

			// Level 2 starts from an empty set, so its values are renumbered in order of first
			// appearance across both inputs.
			var uniq2 = new CT<T1>();
			uniq2.RG((IList<T1>)level2Storage.Index, false, newLservs2, 0);
			uniq2.RG((IList<T1>)nli2.level2Storage.Index, false, newLservs2, level2Storage.LevelIndexes.Length);

			var result = new IT<A, T1>(newLservs1.Length);
			result.level1Storage = new CategoricalStorage<A>(uniq1.RG(false), newLservs1);
			result.level2Storage = new CategoricalStorage<T1>(uniq2.RG(false), newLservs2);
			return result;
		}

		/// <summary>
		/// Gets the <see cref="Index"/> with the specified indexes.
		/// </summary>
		/// <value></value>
		public override Index<Tuple<A, T1>> this[IList<int> indexes]
		{
			get
			{
				int[] i = indexes.ToArray();
				var result = new IT<A, T1>(i.Length);
				result.level1Storage = level1Storage[i];
				result.level2Storage = level2Storage[i];
				return result;
			}
		}

		/// <summary>
		/// Storage for storing combinations of pairs of indexes.
		/// </summary>
		[Serializable]
		private class PairStorage
		{
			private readonly int stride;
			private readonly Dictionary<int, int> records;

			/// <summary>
			/// Creates an instance of multi-level storage.
			/// </summary>
			/// <param name="capacity">The capacity.</param>
			/// <param name="count1">The number of second-level values.</param>
			public PairStorage(int capacity, int count1)
			{
				stride = count1;
				records = new Dictionary<int, int>(capacity);
			}

			/// <summary>
			/// Creates a copy of this storage.
			/// </summary>
			public PairStorage(PairStorage copy)
			{
				stride = copy.stride;
				records = new Dictionary<int, int>(copy.records);
			}

			/// <summary>
			/// Resets the storage.
			/// </summary>
			public void Clear()
			{
				records.Clear();
			}

			/// <summary>
			/// Indicates whether this storage contains the pair of indexes.
			/// </summary>
			/// <param name="index1">The first index.</param>
			/// <param name="index2">The second index.</param>
			/// <returns>True, if this instance contains the pair, false otherwise.</returns>
			public bool Contains(int index1, int index2)
			{
				// Keys are index1 * stride + index2. index2 must be less than stride, or two
				// different pairs can collide.
				return records.ContainsKey(index1 * stride + index2);
			}

			/// <summary>
			/// Tries to get the record index for the specified indexes.
			/// </summary>
			/// <param name="index1">The index1.</param>
			/// <param name="index2">The index2.</param>
			/// <param name="value">The record index.</param>
			/// <returns>True, if the record if was found, false otherwise.</returns>
			public bool TryGetValue(int index1, int index2, out int value)
			{
				return records.TryGetValue(index1 * stride + index2, out value);
			}

			/// <summary>
			/// Gets or sets the record index for the specified indexes.
			/// </summary>
			public int this[int index1, int index2]
			{
				get
				{
					return records[index1 * stride + index2];
				}
				set
				{
					records[index1 * stride + index2] = value;
				}
			}

			public int Count => records.Count;

			/// <summary>
			/// Adds a record.
			/// </summary>
			/// <param name="index1">The first index.</param>
			/// <param name="index2">The second index.</param>
			/// <param name="value">The index of the record.</param>
			public void Add(int index1, int index2, int value)
			{
				records[index1 * stride + index2] = value;
			}

			/// <summary>
			/// Removes the specified index from the storage.
			/// </summary>
			/// <param name="index1">The first index.</param>
			/// <param name="index2">The second index.</param>
			public void Remove(int index1, int index2)
			{
				records.Remove(index1 * stride + index2);
			}
		}
	}
}
