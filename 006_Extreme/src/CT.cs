using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Extreme.Mathematics;
using Extreme.DataAnalysis;

namespace Extreme
{
	/// <summary>
	/// Stores the distinct values of type <typeparamref name="A"/>, together with a lookup table
	/// that maps each value to its level index.
	/// </summary>
	internal partial class CT<A> : Index<A>
	{
		private IComparer<A> comparer;
		private Dictionary<A, int> valueLookup;
		private A[] valueArray;
		private IEqualityComparer<A> equalityComparer;

		#region Constructors
		/// <summary>
		/// Creates a new, empty instance.
		/// </summary>
		public CT() : this(ElementType<A>.EqualityComparer, -1) { }

		/// <summary>
		/// Creates a new, empty instance.
		/// </summary>
		/// <param name="capacity">The initial capacity of the index.</param>
		public CT(int capacity) : this(ElementType<A>.EqualityComparer, capacity) { }

		/// <summary>
		/// Creates a new, empty instance.
		/// </summary>
		/// <param name="comparer">The comparer.</param>
		/// <param name="capacity">The capacity.</param>
		public CT(IEqualityComparer<A> comparer, int capacity) : base(0)
		{
			this.comparer = ElementType<A>.Comparer;
			if (capacity > 0)
				valueLookup = new Dictionary<A, int>(capacity, comparer ?? ElementType<A>.EqualityComparer);
			else
				valueLookup = new Dictionary<A, int>(comparer ?? ElementType<A>.EqualityComparer);
			equalityComparer = comparer ?? ElementType<A>.EqualityComparer;
		}

		/// <summary>
		/// Creates a copy of the given index.
		/// </summary>
		/// <param name="index">The index.</param>
		public CT(Index<A> index) : base(0)
		{
			comparer = ElementType<A>.Comparer;
			equalityComparer = ElementType<A>.EqualityComparer;
			if (index.IsUnique)
			{
				var idx = 0;
				// A unique source can number its values by position directly, with no duplicate
				// check. The capacity of 1.5 times the length leaves room to add more values
				// later.
				valueLookup = new Dictionary<A, int>(index.Length * 3 / 2);
				foreach (var v in index)
					valueLookup.Add(v, idx++);
			}
			else
			{
				valueLookup = new Dictionary<A, int>(Math.Max(10, index.Length / 2));
				RG(index, false);
			}
		}

		/// <summary>
		/// Copies unique values from the specified list.
		/// </summary>
		/// <param name="values">Values that are going to be a copy of this index.</param>
		public static CT<A> RG(IList<A> values)
		{
			var list = new CT<A>(ElementType<A>.EqualityComparer, values.Count);
			var idxs = list.RG(values, false);
			return list;
		}
		#endregion

		#region Lookup

		public override bool TryLookup(A key, out int index)
		{
			return valueLookup.TryGetValue(key, out index);
		}

		public override bool TryLookupNearest(A key, Direction direction, out int index)
		{
			EnsureValues();
			// This search runs over valueArray, which is in insertion order. Its results only make
			// sense when that order is sorted.
			return WE.O(valueArray, key, direction, out index);
		}

		/// <summary>
		/// Looks up the values in the specified lookup index.
		/// </summary>
		/// <remarks>
		/// The indexes of missing values have the value -1.
		/// </remarks>
		/// <param name="values">The values.</param>
		public int[] RG(IList<A> values, bool useDefaultForMissingValue = true)
		{
			CF.O(values, "values");
			return RG(values, useDefaultForMissingValue, new int[values.Count], 0);
		}
		#endregion

		#region Updating

		public override int Length => valueLookup.Count;

		internal A[] ValueArray => valueArray;

		/// <summary>
		/// Rearranges the specified value locations accordingly to order of values in this storage.
		/// </summary>
		/// <param name="locations">The locations.</param>
		/// <param name="locations2">The locations to be rearranged.</param>
		public void RG(int[] locations, int[] locations2)
		{
			int max;
			int[] reverse;
			switch (SortOrder)
			{
				case SortOrder.Descending:
					// For a descending order, position p maps to Length - 1 - p. With 5 values, 0
					// becomes 4 and 4 becomes 0. Negative entries mark missing values and are left
					// as they are.
					max = Length - 1;
					for (int i = 0; i < locations.Length; i++)
					{
						int loc = locations[i];
						if (loc >= 0)
							locations[i] = max - loc;
					}
					for (int i = 0; i < locations2.Length; i++)
					{
						int loc = locations2[i];
						if (loc >= 0)
							locations2[i] = max - loc;
					}
					break;
				case SortOrder.None:
					EnsureValues();
					var currentValues = ValueArray;
					int[] indices = WE.O(currentValues.Length);
					// indices receives the sorted order of the values, and reverse maps each old
					// position to its sorted position. Both location arrays are then renumbered
					// through it.
					DU<A>.CB(currentValues, indices);

					reverse = new int[indices.Length];
					for (int i = 0; i < reverse.Length; i++)
						reverse[indices[i]] = i;

					// Now rearrange the dependent variables accordingly.
					AU.Z(locations, reverse);
					AU.Z(locations2, reverse);
					break;
			}
		}

		/// <summary>
		/// Creates an index out of the current one.
		/// </summary>
		/// <param name="copy">Create the index from a copy of the stored values.</param>
		public Index<A> RG(bool copy = true)
		{
			EnsureValues();

			if (copy)
			{
				return DataAnalysis.Index.O((A[])valueArray.Clone(), new Dictionary<A, int>(valueLookup));
			}
			// Without a copy, the returned index shares the array and dictionary with this
			// storage, so adding values afterwards changes both.
			return DataAnalysis.Index.O(valueArray, valueLookup);
		}

		/// <summary>
		/// Creates a storage with the same contents as this one. Can also be used to allocate enough memory for future storage expansion.
		/// </summary>
		/// <param name="expansion">The additional storage to be allocated to allow for expansion.</param>
		/// <returns></returns>
		public CT<A> RG(int expansion = 0)
		{
			// EnsureValues builds valueArray if it does not exist yet.
			EnsureValues();
			var result = new CT<A>(equalityComparer, valueArray.Length + expansion);
			result.valueArray = (A[])valueArray.Clone();
			result.valueLookup = new Dictionary<A, int>(valueLookup, valueLookup.Comparer);
			return result;
		}

		/// <summary>
		/// Ensures that the array of values is created.
		/// </summary>
		private bool EnsureValues()
		{
			if (valueArray == null)
			{
				// Level indexes run from 0 to Count - 1 with no gaps, so each value's index is its
				// array slot.
				valueArray = new A[valueLookup.Count];
				// valueArray is cleared when RG adds values, so it is rebuilt here on next use.
				foreach (KeyValuePair<A, int> kv in valueLookup)
					valueArray[kv.Value] = kv.Key;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Gets the level index for the specified value, adding the value if it is not found.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="skipMissingValue">if set to <c>true</c>, the missing value is not added and -1 is returned for it.</param>
		public int RG(A value, bool skipMissingValue)
		{
			int index;
			if (valueLookup.TryGetValue(value, out index))
				return index;
			if (skipMissingValue)
			{
				// The default value is used as missing value.
				if (equalityComparer.Equals(value, ElementType<A>.MissingValue))
					return -1;
			}
			// A new value gets the next index, equal to the current Count, so indexes stay dense
			// in insertion order.
			valueArray = null;
			return valueLookup[value] = valueLookup.Count;
		}
		#endregion

		public override A GetValue(int index)
		{
			EnsureValues();
			return valueArray[index];
		}
	}
}
