namespace Extreme.Collections {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Mathematics;

	/// <summary>
	/// Provides methods to create instances of <see cref="Index&lt;T&gt;"/> and its derived types.
	/// <note type="implementnotes">
	/// This class is a purely static class that contains convenience methods. Some of the methods
	/// in this class correspond to standard query operators in the
	/// <see cref="Enumerable"/> class, for example, the <see cref="Index.Union&lt;T&gt;"/> and
	/// <see cref="Index.Intersect&lt;T&gt;"/> methods. These methods create indexes with
	/// the same elements as the standard query operators.
	/// </note>
	/// </summary>
	public static class Index {

		#region Factory Methods

		/// <summary>
		/// Creates a default integer index with the specified length, starting at 0.
		/// </summary>
		/// <param name="length">The number of elements in the index.</param>
		/// <returns>The default index.</returns>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="length"/> is negative.</exception>
		public static Index<long> Default(int length) {
			return new GI(length);
		}

		/// <summary>
		/// Creates a default integer index with the specified length, starting at <paramref name="from"/>.
		/// </summary>
		/// <param name="from">A value of the index at which to start.</param>
		/// <param name="to">A value of the index at which to end.</param>
		/// <returns>The default index.</returns>
		/// <exception cref="ArgumentException"><paramref name="to"/> is less than <paramref name="from"/>.</exception>
		public static Index<long> Default(int from, int to) {
			// Both ends are inclusive, so the length is to - from + 1. Example: from 3, to 7 gives
			// 5 values, 3 through 7.
			return new GI(to - from + 1, from);
		}

		/// <summary>
		/// Creates an Index without any checks for uniqueness or other arguments.
		/// </summary>
		/// <typeparam name="T">Element type.</typeparam>
		/// <param name="a">Array containing elements.</param>
		/// <param name="lookup">A dictionary that maps the values to their index positions.</param>
		/// <returns>A newly created index.</returns>
		internal static Index<T> CreateUnchecked<T>(T[] a, Dictionary<T, int> lookup) {
			return new EI<T>(a, lookup);
		}

		/// <summary>
		/// Creates a composite index from two sources, in the order given.
		/// </summary>
		/// <typeparam name="T1">Type of the elements of the first index.</typeparam>
		/// <typeparam name="T2">Type of the elements of the second index.</typeparam>
		/// <param name="level1">The first (outer) source index.</param>
		/// <param name="level2">The second (inner) source index.</param>
		/// <returns>An index with each element in the second Index grouped into a sequence of
		/// elements from the first Index.</returns>
		/// <remarks>
		/// <para>The resulting index is lexicographically ordered, as indicated by the
		/// <see cref="SortOrder"/> property. The index is sorted according to the first, then the
		/// second, element of the tuples.</para>
		/// </remarks>
		/// <exception cref="ArgumentNullException"><paramref name="level1"/> or <paramref name="level2"/> is <see langword="null"/>.</exception>
		/// <exception cref="DataMisalignedException">The two sources do not have the same length.</exception>
		/// <exception cref="ArgumentException">The elements of <paramref name="level1"/> are not unique,
		/// or the elements of <paramref name="level2"/> are not unique within each group of <paramref name="level1"/>.</exception>
		public static Index<Tuple<T1, T2>> Create<T1, T2>(IList<T1> level1, IList<T2> level2) {
			return new EF<T1, T2>(level1, level2);
		}

		/// <summary>
		/// Creates a composite index from two sources, in the order given.
		/// </summary>
		/// <typeparam name="T1">Type of the elements of the first index.</typeparam>
		/// <typeparam name="T2">Type of the elements of the second index.</typeparam>
		/// <param name="level1">The first (outer) source index.</param>
		/// <param name="level2">The second (inner) source index.</param>
		/// <param name="permutation">If not <see langword="null"/>, an out parameter in which the permutation
		/// used to order the index is returned. This permutation can then be
		/// applied to data before returning to keep the data aligned with the index.</param>
		/// <returns>An index with each element in the second Index grouped into a sequence of
		/// elements from the first Index.</returns>
		/// <remarks>
		/// <para>The resulting index is lexicographically ordered, as indicated by the
		/// <see cref="SortOrder"/> property. The index is sorted according to the first, then the
		/// second, element of the tuples.</para>
		/// </remarks>
		/// <exception cref="ArgumentNullException"><paramref name="level1"/> or <paramref name="level2"/> is <see langword="null"/>.</exception>
		/// <exception cref="DataMisalignedException">The two sources do not have the same length.</exception>
		/// <exception cref="ArgumentException">The elements of <paramref name="level1"/> are not unique,
		/// or the elements of <paramref name="level2"/> are not unique within each group of <paramref name="level1"/>.</exception>
		public static Index<Tuple<T1, T2>> CreateGrouped<T1, T2>(IList<T1> level1, IList<T2> level2, out Permutation permutation) {
			int[] lookup;
			// The out array gives the ordering applied to the tuples, and it is wrapped as a
			// Permutation so callers can reorder their data to stay aligned with the sorted index.
			EF<T1, T2> result = EF<T1, T2>.VB(level1, level2, out lookup);
			permutation = new Permutation(lookup);
			return result;
		}

		/// <summary>
		/// Creates a composite index from three sources, in the order given.
		/// </summary>
		/// <typeparam name="T1">Type of the elements of the first index.</typeparam>
		/// <typeparam name="T2">Type of the elements of the second index.</typeparam>
		/// <typeparam name="T3">Type of the elements of the third index.</typeparam>
		/// <param name="level1">The first (outer) source index.</param>
		/// <param name="level2">The second index.</param>
		/// <param name="level3">The third (inner) source index.</param>
		/// <returns>An index with each element in the second Index grouped into a sequence of
		/// elements from the first Index.</returns>
		/// <remarks>
		/// <para>The resulting index is lexicographically ordered, as indicated by the
		/// <see cref="SortOrder"/> property. The index is sorted according to the first,
		/// second, then third element of the tuples.</para>
		/// </remarks>
		/// <exception cref="ArgumentNullException"><paramref name="level1"/>, <paramref name="level2"/>
		/// or <paramref name="level3"/> is <see langword="null"/>.</exception>
		/// <exception cref="DataMisalignedException">The sources do not have the same length.</exception>
		/// <exception cref="ArgumentException">The elements of <paramref name="level1"/> are not unique,
		/// or the elements of <paramref name="level2"/> are not unique within each group of <paramref name="level1"/>.</exception>
		public static Index<Tuple<T1, T2, T3>> Create<T1, T2, T3>(IList<T1> level1, IList<T2> level2, IList<T3> level3) {
			// Null is checked here before the constructor runs, while the two-level Create leaves
			// its checks to EF.
			RequireArg.NotNull(level1, "level1");
			RequireArg.NotNull(level2, "level2");
			RequireArg.NotNull(level3, "level3");

			return new AF<T1, T2, T3>(level1, level2, level3);
		}

		/// <summary>
		/// Creates a composite index from three sources, in the order given.
		/// </summary>
		/// <typeparam name="T1">Type of the elements of the first index.</typeparam>
		/// <typeparam name="T2">Type of the elements of the second index.</typeparam>
		/// <typeparam name="T3">Type of the elements of the third index.</typeparam>
		/// <param name="level1">The first (outer) source index.</param>
		/// <param name="level2">The second index.</param>
		/// <param name="level3">The third (inner) source index.</param>
		/// <param name="permutation">If not <see langword="null"/>, an out parameter in which the permutation
		/// used to order the index is returned. This permutation can then be
		/// applied to data before returning to keep the data aligned with the index.</param>
		/// <returns>An index with each element in the second Index grouped into a sequence of
		/// elements from the first Index.</returns>
		/// <remarks>
		/// <para>The resulting index is lexicographically ordered, as indicated by the
		/// <see cref="SortOrder"/> property. The index is sorted according to the first, second,
		/// then third element of the tuples.</para>
		/// </remarks>
		/// <exception cref="ArgumentNullException"><paramref name="level1"/> or <paramref name="level2"/> is <see langword="null"/>.</exception>
		/// <exception cref="DataMisalignedException">The sources do not have the same length.</exception>
		/// <exception cref="ArgumentException">The elements of <paramref name="level1"/> are not unique,
		/// or the elements of <paramref name="level2"/> are not unique within each group of <paramref name="level1"/>.</exception>
		public static Index<Tuple<T1, T2, T3>> CreateGrouped<T1, T2, T3>(IList<T1> level1, IList<T2> level2, IList<T3> level3, out Permutation permutation) {
			int[] lookup;
			AF<T1, T2, T3> result = AF<T1, T2, T3>.VB(level1, level2, level3, out lookup);
			permutation = new Permutation(lookup);
			return result;
		}

		/// <summary>
		/// Creates a new time series range index that begins at <paramref name="startDate"/> with a daily
		/// frequency.
		/// </summary>
		/// <param name="startDate">Start date of the date range.</param>
		/// <param name="length">The number of dates to create.</param>
		/// <param name="sortOrder"><see cref="SortOrder"/> of the index.</param>
		/// <returns>A new index of dates.</returns>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="length"/> is less than 1.</exception>
		public static Index<DateTime> CreateDateRange(DateTime startDate, int length, SortOrder sortOrder = SortOrder.Ascending) {
			return CreateDateRange(startDate, length, Recurrence.Daily, sortOrder);
		}

		/// <summary>
		/// Creates a new time series range index that begins at <paramref name="startDate"/> with
		/// the specified <paramref name="recurrence"/>. The dates are sorted ascending.
		/// </summary>
		/// <param name="startDate">Start date of the date range.</param>
		/// <param name="length">The number of dates to create.</param>
		/// <param name="recurrence">The frequency of the date range.</param>
		/// <returns>A new index of dates.</returns>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="length"/> is negative.</exception>
		public static Index<DateTime> CreateDateRange(DateTime startDate, int length, Recurrence recurrence) {
			return recurrence.CreateDateIndex(startDate, length, SortOrder.Ascending);
		}

		/// <summary>
		/// Creates a new time series range index that begins at <paramref name="startDate"/> with
		/// the specified <paramref name="recurrence"/>.
		/// </summary>
		/// <param name="startDate">Start date of the date range.</param>
		/// <param name="length">The number of dates to create.</param>
		/// <param name="recurrence">The frequency of the date range.</param>
		/// <param name="sortOrder"><see cref="SortOrder"/> of the index.</param>
		/// <returns>A new index of dates.</returns>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="length"/> is less than 1.</exception>
		public static Index<DateTime> CreateDateRange(DateTime startDate, int length, Recurrence recurrence, SortOrder sortOrder = SortOrder.Ascending) {
			return recurrence.CreateDateIndex(startDate, length, sortOrder);
		}

		/// <summary>
		/// Creates a new time series range index that begins at <paramref name="startDate"/> with a daily
		/// frequency. The dates are sorted ascending.
		/// </summary>
		/// <param name="startDate">Start date of the date range.</param>
		/// <param name="endDate">End date of the date range (inclusive).</param>
		/// <returns>A new index of dates.</returns>
		/// <exception cref="ArgumentException"><paramref name="endDate"/> is before <paramref name="startDate"/>.</exception>
		public static Index<DateTime> CreateDateRange(DateTime startDate, DateTime endDate) {
			return CreateDateRange(startDate, endDate, Recurrence.Daily);
		}

		/// <summary>
		/// Creates a new time series range index that begins at <paramref name="startDate"/> with
		/// the specified <paramref name="recurrence"/>. The dates are sorted ascending.
		/// </summary>
		/// <param name="startDate">Start date of the date range.</param>
		/// <param name="endDate">End date of the date range (inclusive).</param>
		/// <param name="recurrence">The frequency of the date range.</param>
		/// <returns>A new index of dates.</returns>
		/// <exception cref="ArgumentException"><paramref name="endDate"/> is before <paramref name="startDate"/>.</exception>
		public static Index<DateTime> CreateDateRange(DateTime startDate, DateTime endDate, Recurrence recurrence) {
			return recurrence.CreateDateIndex(startDate, endDate);
		}

		/// <summary>
		/// Returns the number of levels a key type has: 2 to 7 for the System.Tuple arities listed,
		/// and 1 for any other type, including non-generic types, other generics and the 8-element
		/// Tuple.
		/// </summary>
		internal static int GetTupleLevel(Type type) {
			if (!type.IsGenericType)
				return 1;

			Type definition = type.GetGenericTypeDefinition();
			if (definition == typeof(Tuple<,>))
				return 2;
			if (definition == typeof(Tuple<,,>))
				return 3;
			if (definition == typeof(Tuple<,,,>))
				return 4;
			if (definition == typeof(Tuple<,,,,>))
				return 5;
			if (definition == typeof(Tuple<,,,,,>))
				return 6;
			if (definition == typeof(Tuple<,,,,,,>))
				return 7;
			return 1;
		}

		/// <summary>
		/// Creates an <see cref="Index&lt;T&gt;"/>.
		/// </summary>
		/// <typeparam name="T">The type of the elements of the index.</typeparam>
		/// <param name="values">The <see cref="IEnumerable&lt;T&gt;"/> to create an index from.</param>
		/// <param name="checkForMissingValues">If <c>true</c>, a check for <see cref="Double.NaN"/>
		/// values will be made, and the index will be converted to an index with missing value
		/// support.</param>
		/// <returns>A new index, possibly with support for missing values.</returns>
		public static Index<T> Create<T>(IEnumerable<T> values, bool checkForMissingValues = false) {
			// An argument that is already an Index<T> is returned as the same instance, and the
			// missing-value flag is then not applied.
			Index<T> index = values as Index<T>;
			if (!ReferenceEquals(index, null)) {
				return index;
			}
			int level = GetTupleLevel(typeof(T));
			// The values are copied into an array, so a lazy sequence is enumerated once here.
			return new EI<T>(values.ToArray(), false, checkForMissingValues);
		}

		#endregion

		#region Static Methods of ImmutableArray

		/// <summary>
		/// Both branches return the same result, so firstIndices has no effect on the output.
		/// </summary>
		internal static Index<T> CreateFromGroups<T>(GF<T> source, int[] firstIndices) {
			if (firstIndices == null) {
				return source.VB(true);
			}
			return source.VB(true);
		}

		#endregion

		/// <summary>
		/// Returns an index that computes the intersection of elements in <paramref name="left"/> and
		/// <paramref name="right"/> by using the default equality comparer to compare
		/// values.
		/// </summary>
		/// <typeparam name="T">The type of the elements of the index.</typeparam>
		/// <param name="left">An index whose distinct elements that also appear in <paramref name="right"/> will
		/// be returned.</param>
		/// <param name="right">An index to compare to the first sequence.</param>
		/// <returns>An index that contains the elements that form the set intersection of the two
		/// input collections.</returns>
		/// <remarks>
		/// <para>The intersection of two sets A and B is defined as the set that contains all the elements of A that also
		/// appear in B, but no other elements.</para>
		/// </remarks>
		public static Index<T> Intersect<T>(Index<T> left, Index<T> right) {
			// The count is taken over left's positions: rightIndexes has one entry per element of
			// left, holding that element's position in right or a negative value when absent.
			long leftLength = left.Length;
			int[] rightIndexes = right.Lookup(left);
			int itemsFound = 0;
			for (int p = 0; p < leftLength; p++) {
				if (rightIndexes[p] >= 0)
					itemsFound++;
			}
			// When every element of left is in right, left itself is returned rather than a copy,
			// so the result can be the same instance as an argument.
			if (itemsFound == left.Length) {
				return left;
			} else if (itemsFound == right.Length) {
				return right;
			} else {
				// Otherwise the result keeps left's order and holds only matched elements.
				// Example: left {a,b,c}, right {c,d,a} gives {a,c}.
				var data = new T[itemsFound];
				// The counter is reset here and reused as the write position in data, so after the
				// loop it again equals the number of matches.
				itemsFound = 0;
				for (int p = 0; p < left.Length; p++) {
					if (rightIndexes[p] >= 0)
						data[itemsFound++] = right[rightIndexes[p]];
				}
				// The data go in as they are, with no uniqueness or missing-value check.
				return new EI<T>(data, false, false);
			}
		}

		/// <summary>
		/// Returns an index that computes the union of elements in <paramref name="left"/> and
		/// <paramref name="right"/> by using the default equality comparer.
		/// </summary>
		/// <typeparam name="T">The type of the elements of the index.</typeparam>
		/// <param name="left">An index whose distinct elements form the first set for the union operation.</param>
		/// <param name="right">An index whose distinct elements form the second set for the union operation.</param>
		/// <returns>An index that contains the set union of the two indexes.</returns>
		/// <remarks>
		/// <para>The union of two sets A and B is defined as the set that contains all the elements of both A and B,
		/// without duplicates.</para>
		/// </remarks>
		public static Index<T> Union<T>(Index<T> left, Index<T> right) {
			long rightLength = right.Length;
			long leftLength = left.Length;
			// Lookup is done the other way round from Intersect: one entry per element of right,
			// giving its position in left or a negative value when absent. The cast fails if
			// Lookup returns something other than an ArraySlice.
			ArraySlice<int> leftIndexes = (ArraySlice<int>)left.Lookup(right);
			long itemsNotFound = 0;
			for (int p = 0; p < rightLength; p++) {
				if (leftIndexes[p] < 0)
					itemsNotFound++;
			}
			// When every element of right is already in left, left itself is returned unchanged.
			if (itemsNotFound == 0) {
				return left;
			} else {
				// The result is all of left followed by the elements of right that are missing
				// from left, in right's order. Example: left {a,b}, right {b,c,d} gives {a,b,c,d},
				// a length of 2 + 2.
				var data = new T[leftLength + itemsNotFound];
				left.CopyTo(data, (int)0);
				// The counter is reused as the write position and starts just past the copied
				// elements of left.
				itemsNotFound = leftLength;
				for (int p = 0; p < rightLength; p++) {
					if (leftIndexes[p] < 0)
						data[itemsNotFound++] = right[p];
				}
				// The new index is built with no uniqueness check, so duplicates inside right that
				// are absent from left would both be appended.
				return new EI<T>(data, false, false);
			}
		}
	}
}
