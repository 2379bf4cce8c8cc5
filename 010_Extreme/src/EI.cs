using System;
using System.Collections.Generic;
using System.Linq;

using Extreme.DataAnalysis;
using Extreme.Mathematics;

namespace Extreme
{
  /// <summary>
  /// Represents an index consisting of an explicitly given sequence of values.
  /// </summary>
  internal class EI<A> : Index<A>
  {
    /// <summary>
    /// Labels in positional order; lookups and slices read this array directly, so it must not be
    /// modified after construction.
    /// </summary>
    private A[] values;
    /// <summary>
    /// Built lazily by EnsureLookupTable; stays null until a lookup or uniqueness check first needs
    /// it.
    /// </summary>
    private Dictionary<A, int> lookupTable;

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the class.
    /// </summary>
    /// <param name="a">A sequence of values.</param>
    /// <param name="b">The lookup table mapping each value to its position.</param>
    /// <remarks>This constructor assumes, that the given values
    /// are distinct. This assumption is not checked.</remarks>
    internal EI(A[] a, Dictionary<A, int> b) : base(a.Length)
    {
      // The array and table are kept as given, not copied, so the caller must not change either
      // afterwards.
      this.values = a;
      this.lookupTable = b;
    }

    /// <summary>
    /// Initializes a new instance of the class.
    /// </summary>
    /// <param name="a">A sequence of values.</param>
    /// <param name="b">Specifies whether the values need to be sorted.</param>
    /// <param name="c">if set to <c>true</c> the values are tested on 
    /// missing values.</param>
    internal EI(A[] a, bool b, bool c = false) : base(GetLength(a, c))
    {
      // GetLength left out the entries equal to the element type's missing value, so the
      // difference is their count; the rest are copied into b2 in their original order.
      if (c) {
        var mv = ElementType<A>.MissingValue;
        var count = a.Length - Length;
        Func<A, A, bool> equalTo = Operations<A>.EqualTo;
        if (count > 0) {
          var b2 = new A[a.Length - count];
          count = 0;
          for (var i = 0; i < a.Length; i++) {
            if (equalTo(a[i], mv)) {
              count++;
            } else {
              // Subtracting the number of missing values seen so far closes the gaps; for example,
              // with the missing value at position 1, input position 3 lands at 2.
              b2[i - count] = a[i];
            }
          }
          a = b2;
        }
      }
      // When missing values were filtered out, a now refers to the filtered copy b2.
      this.values = a;
      if (b) {
        // Sorts the stored array in place; unless values were filtered out, this is the caller's array.
        Array.Sort(this.values);
      }
    }

    /// <summary>
    /// Initializes a new instance of the class.
    /// </summary>
    /// <param name="a">The list of values.</param>
    /// <param name="b">if set to <c>true</c> the values are sorted in ascending order.</param>
    internal EI(System.Collections.Generic.IList<A> a, bool b) : this(a.ToArray(), b, false)
    {
    }

    /// <summary>
    /// Initializes a new instance of the class.
    /// </summary>
    /// <param name="a">A sequence of values.</param>
    /// <param name="b">if set to <c>true</c> the values are sorted in ascending order.</param>
    internal EI(IEnumerable<A> a, bool b) : this(a.ToArray(), b, false)
    {
    }

    private static int GetLength(A[] a, bool c)
    {
      if (!c) {
        return a.Length;
      }
      var mv = ElementType<A>.MissingValue;
      Func<A, A, bool> equalTo = Operations<A>.EqualTo;
      return a.Count(x => !equalTo(x, mv));
    }

    #endregion

    #region Index implementation

    /// <summary>
    /// When overridden in a derived class, checks whether the index values are unique.
    /// </summary>
    /// <returns>
    ///   <c>true</c> if the index values are unique; otherwise, <c>false</c>.
    /// </returns>
    protected override bool CheckUnique()
    {
      // The table keeps one entry per distinct label, so its count matches the array length only
      // when no label repeats.
      EnsureLookupTable();
      return this.lookupTable.Count == values.Length;
    }

    /// <summary>
    /// When overridden in a derived class, gets the number of unique values in the index.
    /// </summary>
    protected override int GetUniqueCount()
    {
      EnsureLookupTable();
      return this.lookupTable.Count;
    }

    /// <summary>
    /// Gets the value corresponding to the given positional index in the index.
    /// </summary>
    /// <param name="index">A positional index.</param>
    /// <returns>
    /// The label corresponding to the position <paramref name="index"/><c>th</c> index.
    /// </returns>
    public override A GetValue(int index)
    {
      return this.values[index];
    }

    /// <summary>
    /// Ensures the lookup table.
    /// </summary>
    private void EnsureLookupTable()
    {
      if (ReferenceEquals(this.lookupTable, null)) {
        // The capacity is the full length, which is the most entries the table can ever need.
        // The table is filled before it is published, so another thread never reads it half built.
        var table = new Dictionary<A, int>(this.Length);
        for (int i = 0; i < this.values.Length; i++) {
          // Plain assignment overwrites earlier entries, so a repeated label maps to its last
          // position and no exception is thrown for duplicates.
          table[this.values[i]] = i;
        }
        this.lookupTable = table;
      }
    }

    /// <summary>
    /// Attempts to find the position <c>i</c> of the only index equal to <paramref name="key"/>, such
    /// that <c>this[i] == key</c> is true.
    /// </summary>
    /// <param name="key">The key to look up.</param>
    /// <param name="index">The position of the index or -1, if none is found.</param>
    /// <returns><c>true</c>, if the value <paramref name="key"/> can be uniquely
    /// found among the index values; otherwise, <c>false</c>.</returns>
    public override bool TryLookup(A key, out int index)
    {
      // With duplicates this finds the last occurrence rather than failing, because of how the
      // table is built.
      EnsureLookupTable();
      return this.lookupTable.TryGetValue(key, out index);
    }

    /// <summary>
    /// Attempts to find the position <c>i</c> of the only index nearest to <paramref name="key"/>, according 
    /// to the specified <paramref name="direction"/>, such that <c>this[i]</c> is the nearest while satisfying
    /// the constraint.
    /// </summary>
    /// <param name="key">The key to look up.</param>
    /// <param name="direction">The direction of the search relative to the sort order of
    /// the label.</param>
    /// <param name="index">The position of the index or -1, if none is found.</param>
    /// <returns><c>true</c>, if the value <paramref name="key"/> can be uniquely
    /// found among the index values; otherwise, <c>false</c>.</returns>
    public override bool TryLookupNearest(A key, Direction direction, out int index)
    {
      // The nearest-value search relies on sorted labels; an unsorted index reaches the throw
      // below.
      switch (SortOrder) {
        case SortOrder.Ascending:
          return PV.O<A>(this.values, key, direction, out index);
        case SortOrder.Descending:
          return PV.Z<A>(this.values, key, direction, out index);
      }
      throw new InvalidOperationException();
    }

    /// <summary>
    /// Gets the <see cref="Extreme.Collections.Index&lt;A&gt;"/> for the given indexes.
    /// </summary>
    public override Index<A> this[IList<int> indexes] {
      get {
        // An int array goes to a separate overload of PV.O; the result is the same either way, and
        // a new index is built from the selected labels.
        var list1 = indexes as int[];
        if (list1 != null) {
          return new EI<A>(PV.O<A>(this.values, list1), false);
        } else {
          return new EI<A>(PV.O<A>(this.values, indexes), false);
        }
      }
    }

    /// <summary>
    /// When overridden in a derived class, copies the item of the array to the specified array,
    /// starting at a particular index.
    /// </summary>
    /// <param name="array">The one-dimensional array that is the destination of the items copied from
    /// the array. The array must have zero-based indexing.</param>
    /// <param name="arrayIndex">The zero-based index in array at which copying begins.</param>
    public override void CopyTo(A[] array, int arrayIndex)
    {
      // Copies exactly Length items, so the destination needs that much room after arrayIndex.
      Array.Copy(this.values, 0, array, arrayIndex, this.Length);
    }

    /// <summary>
    /// Appends the specified value to the index.
    /// </summary>
    /// <param name="value">The value to append.</param>
    /// <returns>A new index.</returns>
    public override Index<A> Append(A value)
    {
      // The array is cloned first so that this index, which may share its array with others, stays
      // unchanged.
      var clone = (A[])this.values.Clone();
      Array.Resize(ref clone, Length + 1);
      clone[Length] = value;
      return new EI<A>(clone, false);

    }

    /// <summary>
    /// Appends the values of the specified index to the current index.
    /// </summary>
    /// <param name="other">An index.</param>
    /// <returns>A new index.</returns>
    public override Index<A> Append(Index<A> other, bool verify)
    {
      // The verify flag is not read here; the combined labels are not checked for uniqueness.
      var clone = (A[])this.values.Clone();
      Array.Resize(ref clone, Length + other.Length);
      other.CopyTo(clone, Length);
      return new EI<A>(clone, false);
    }

    /// <summary>
    /// Returns a new index with the item at the specified position removed.
    /// </summary>
    /// <param name="position">The position of the item to remove.</param>
    public override Index<A> RemoveAt(int position)
    {
      // Throws when the index is empty, because the length would be -1; the two copies take the
      // items before and after position.
      var clone = new A[Length - 1];
      Array.Copy(this.values, clone, position);
      // The count clone.Length - position covers the items after the removed one; for example,
      // length 5 with position 1 copies 3 items from source index 2.
      Array.Copy(this.values, position + 1, clone, position, clone.Length - position);
      return new EI<A>(clone, false);
    }

    /// <summary>
    /// Returns an enumerator that iterates through the collection.
    /// </summary>
    /// <returns>
    /// A <see cref="T:System.Collections.Generic.IEnumerator`1"/> that can be used to iterate through the collection.
    /// </returns>
    public override IEnumerator<A> GetEnumerator()
    {
      for (var i = 0; i < this.values.Length; i++) {
        yield return this.values[i];
      }
    }

    #endregion
  }
}
