using System;
using System.Collections.Generic;
using System.Linq;
using Extreme.Collections;
using Extreme.Mathematics;

namespace Extreme
{
  /// <summary>
  /// Represents a 64-bit integer index comprised of a sequence of consecutive integer numbers from
  /// a given offset.
  /// </summary>
  internal class GI : Index<Int64>
  {
    /// <summary>
    /// Label of position 0; defaults to 0 when the single-argument constructor is used.
    /// </summary>
    private long offset;

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the class.
    /// </summary>
    /// <param name="a">The length of the index.</param>
    /// <remarks>The array of labels applies no offset to the integer numbers as positional indexes.
    /// In other words, positional index 0 corresponds to label 0.</remarks> 
    public GI(int a) : base(a)
    {
    }

    /// <summary>
    /// Initializes a new instance of the class.
    /// </summary>
    /// <param name="a">The length of the index.</param>
    /// <param name="offset">The label of the first position.</param>
    public GI(int a, Int64 offset) : base(a)
    {
      this.offset = offset;
    }

    #endregion

    #region Index implementation

    /// <summary>
    /// Checks whether the labels are sorted.
    /// </summary>
    /// <returns>The sort order of the integer number values.</returns>
    protected override SortOrder CheckOrder()
    {
      // Consecutive integers are always ascending and always unique, so neither property needs to
      // be checked.
      return SortOrder.Ascending;
    }

    /// <summary>
    /// Checks whether the labels are unique.
    /// </summary>
    protected override bool CheckUnique()
    {
      return true;
    }

    /// <summary>
    /// Attempts to find the position <c>i</c> of the only index equal to <paramref name="key"/>, such
    /// that <c>this[i] == key</c> is true.
    /// </summary>
    /// <param name="key">The key to look up.</param>
    /// <param name="index">The position of the index or -1, if none is found.</param>
    /// <returns><c>true</c>, if the value <paramref name="key"/> can be uniquely
    /// found among the index values; otherwise, <c>false</c>.</returns>
    public override bool TryLookup(long key, out Int32 index)
    {
      // The difference is cast to int, so a key far outside the range can wrap around; the range
      // test then decides. A failed lookup returns this value, not -1.
      index = (int)(key - this.offset);
      return index < Length && index >= 0;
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
    public override bool TryLookupNearest(long key, Direction direction, out Int32 index)
    {
      // Only an exact hit succeeds; direction is ignored, so a key outside the range fails.
      return TryLookup(key, out index);
    }

    /// <summary>
    /// Performs a lookup manually.
    /// </summary>
    /// <param name="values">The key values.</param>
    /// <remarks>This method also performs a constraint check of the label to lookup
    /// by checking whether the labe lies in the range [0..Length).</remarks>
    public override int[] Lookup(IEnumerable<long> values)
    {
      var lv = values as long[];
      var l = this.Length;
      int[] result;
      if (lv != null) {
        result = new int[lv.Length];
        for (var i = 0; i < result.Length; i++) {
          // Each key maps to key minus offset, and a result outside [0, Length) is reported as -1;
          // for example, with offset 10 and Length 5, key 12 gives 2 and key 15 gives -1.
          var pos = (int)(lv[i] - offset);
          if (pos < 0 || pos >= l) {
            pos = -1;
          }
          result[i] = pos;
        }
        return result;
      }
      var lv2 = values as IList<long>;
      if (lv2 != null) {
        result = new int[lv2.Count];
        for (var i = 0; i < result.Length; i++) {
          var pos = (int)(lv2[i] - offset);
          if (pos < 0 || pos >= l) {
            pos = -1;
          }
          result[i] = pos;
        }
        return result;
      } else {
        // Any other sequence goes through the single-key Lookup overload for each element.
        return values.Select(Lookup).ToArray();
      }
    }

    /// <summary>
    /// Gets the <see cref="Extreme.Collections.Index&lt;A&gt;"/> for the given indexes.
    /// </summary>
    public override Index<long> this[IList<int> indexes] {
      get {
        var resultvalues = new Int64[indexes.Count];
        for (var i = 0; i < resultvalues.Length; i++) {
          // Positions are not range-checked, so labels beyond the index can be produced.
          resultvalues[i] = offset + indexes[i];
        }
        return new EI<long>(resultvalues, false);
      }
    }


    /// <summary>
    /// Gets the value corresponding to the given positional index in the index.
    /// </summary>
    /// <param name="index">A positional index.</param>
    /// <returns>
    /// The label corresponding to the position <paramref name="index"/><c>th</c> index.
    /// </returns>
    public override Int64 GetValue(int index)
    {
      return index + offset;
    }

    /// <summary>
    /// Gets a slice of the index.
    /// </summary>
    public override Index<Int64> GetSlice(int startIndex, int endIndex, int stride)
    {
      if (stride == 1) {
        // With a stride of 1 the slice is still consecutive, so it stays a GI shifted by
        // startIndex; endIndex is inclusive, so 2..4 gives length 3.
        return new GI(endIndex + 1 - startIndex, this.offset + startIndex);
      } else {
        return base.GetSlice(startIndex, endIndex, stride);
      }
    }

    /// <summary>
    /// Appends the specified value to the index.
    /// </summary>
    /// <param name="value">The value to append.</param>
    /// <returns>A new index.</returns>
    public override Index<long> Append(long value)
    {
      // Only the next integer in the run keeps the compact form; any other value turns the index
      // into an explicit one.
      if (value == offset + Length) {
        return new GI(Length + 1, offset);
      }
      // Builds the labels offset..offset+Length (one more than needed), then the last slot is
      // overwritten with the appended value.
      var array = PV.O(offset, offset + Length + 1L);
      array[array.Length - 1] = value;
      return new EI<long>(array, false);
    }

    /// <summary>
    /// Appends the values of the specified index to the current index.
    /// </summary>
    /// <param name="other">An index.</param>
    /// <returns>A new index.</returns>
    public override Index<long> Append(Index<long> other, bool verify)
    {
      if (other is GI && ((GI)other).offset == offset + Length) {
        // The other index continues this run, so the result keeps this offset with the combined length.
        return new GI(Length + other.Length, offset);
      } else {
        var array = new Int64[Length + other.Length];
        for (var i = 0; i < Length; i++) {
          array[i] = offset + i;
        }
        other.CopyTo(array, Length);
        return new EI<long>(array, false);
      }
    }

    /// <summary>
    /// Returns a new index with the item at the specified position removed.
    /// </summary>
    /// <param name="position">The position of the item to remove.</param>
    public override Index<long> RemoveAt(int position)
    {
      // Removing the last position keeps the run consecutive; any other removal leaves a gap,
      // which needs explicit labels.
      if (position == Length - 1) {
        return new GI(Length - 1, this.offset);
      } else {
        var array = new Int64[Length - 1];
        for (var i = 0; i < position; i++) {
          array[i] = i + this.offset;
        }
        for (var i = position; i < array.Length; i++) {
          // Items after the removed position shift down by one, so array index i holds label i + 1
          // + offset.
          array[i] = i + 1 + this.offset;
        }
        return new EI<long>(array, false);
      }
    }

    /// <summary>
    /// Returns an enumerator that iterates through the collection.
    /// </summary>
    /// <returns>
    /// A <see cref="T:System.Collections.Generic.IEnumerator`1"/> that can be used to iterate through the collection.
    /// </returns>
    public override IEnumerator<long> GetEnumerator()
    {
      for (var i = 0; i < Length; i++) {
        yield return i + this.offset;
      }
    }
    #endregion
  }
}
