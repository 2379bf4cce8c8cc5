/*
 * Represents a selection of positions within a sequence of OriginalLength elements, in one of two
 * forms: an explicit index array, or a range from startIndex up to but not including endIndex that
 * wraps past the end back to 0 when startIndex is not below endIndex. A null indexes field marks
 * the range form, and nearly every member branches on that and on whether the range wraps.
 * Intersection and Union send each pairing of forms to a private helper, which returns a range
 * when the result stays contiguous and an index array otherwise. Complement, GetReverse and
 * ApplySort build new subsets the same way, and all fields are readonly.
 */
namespace Extreme.DataAnalysis
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Extreme;
  using Extreme.Mathematics;

  /// <summary>
  /// Represents a subset of the original dataset.
  /// </summary>
  [Serializable]
  public class Subset : IEnumerable<int>
  {
    /// <summary>
    /// This is in index-array form with no indexes and an original length of 0. It is needed
    /// because a range cannot express emptiness: startIndex equal to endIndex counts as the whole
    /// set.
    /// </summary>
    public static Subset Empty = new Subset(0, new int[0]);

    /// <summary>Array of indices that make up the subset</summary>
    private readonly int[] indexes;

    /// <summary>Length of the original data array, frame, etc.</summary>
    private readonly int originalLength;

    /// <summary>For contiguous subsets, the index of the first element. Otherwise, -1.</summary>
    private readonly int startIndex;

    /// <summary>For contiguous subsets, the index after the last element (maybe equalt to Length). Otherwise, -1.</summary>
    private readonly int endIndex;

    #region Constructors

    /// <summary>
    /// With takeOwnership true the array is stored without copying, so the caller must not change
    /// it afterwards. The helpers in this class pass true only for arrays they have just built.
    /// </summary>
    internal Subset(int length, int[] indexes, bool takeOwnership)
    {
      ArgumentChecks.AtLeast(length, 0, "length");
      ArgumentChecks.NotNull(indexes, "indexes");

      originalLength = length;
      // In index-array form both bounds are -1; they carry meaning only when indexes is null.
      startIndex = endIndex = -1;

      if (takeOwnership)
      {
        this.indexes = indexes;
      }
      else
      {
        this.indexes = (int[])indexes.Clone();
      }

      ArrayChecks.IndexesInRange(indexes, 0, length);
    }

    /// <summary>
    /// Always copies, so later changes to the caller's array do not reach the subset.
    /// </summary>
    public Subset(int length, int[] indexes) : this(length, indexes, false) { }

    /// <summary>
    /// Leaves indexes null, which is what marks the range form. Both bounds may equal length. With
    /// length 10, (2, 5) selects 2,3,4; (7, 3) wraps to 7,8,9,0,1,2; (4, 4) selects all ten.
    /// </summary>
    public Subset(int length, int startIndex, int endIndex)
    {
      ArgumentChecks.AtLeast(length, 0, "length");

      if (startIndex < 0 || startIndex > length)
      {
        throw new ArgumentOutOfRangeException("startIndex");
      }

      if (endIndex < 0 || endIndex > length)
      {
        throw new ArgumentOutOfRangeException("endIndex");
      }

      originalLength = length;
      this.startIndex = startIndex;
      this.endIndex = endIndex;
    }

    #endregion

    #region Properties

    /// <summary>
    /// startIndex is -1 in index-array form, so this is only meaningful for ranges.
    /// </summary>
    internal Slice AsSlice
    {
      get
      {
        return new Slice(this.Length, this.startIndex, 1);
      }
    }

    public bool IsEmpty
    {
      get
      {
        // A range is never empty, because Length turns a zero count into OriginalLength.
        return !this.IsContiguous && this.indexes.Length == 0;
      }
    }

    /// <summary>
    /// Gets a value indicating whether the subset is contiguous.
    /// </summary>
    public bool IsContiguous
    {
      get
      {
        return this.indexes == null;
      }
    }

    /// <summary>
    /// Gets a value indicating whether the subset is a slice.
    /// </summary>
    public bool IsSlice
    {
      get
      {
        // Holds for non-wrapping ranges, including startIndex equal to endIndex.
        return this.IsContiguous && startIndex <= endIndex;
      }
    }

    /// <summary>
    /// Returns the array of indexes.
    /// </summary>
    internal int[] Indexes { get { return this.indexes; } }

    /// <summary>
    /// Gets the length of the original (superset) frame.
    /// </summary>
    public int OriginalLength { get { return this.originalLength; } }

    public int StartIndex { get { return this.startIndex; } }
    public int EndIndex { get { return this.endIndex; } }
    #endregion

    #region Indexers
    public int this[int index]
    {
      get
      {
        if (index < 0 || index >= this.Length)
        {
          throw new ArgumentOutOfRangeException("index");
        }

        if (this.indexes != null)
        {
          return this.indexes[index];
        }

        // A range wraps at most once. With OriginalLength 10, start 7 and index 4, i is 11, which
        // becomes 1.
        int i = this.startIndex + index;
        if (i >= this.originalLength)
        {
          i -= this.originalLength;
        }
        return i;
      }
    }

    public int Length
    {
      get
      {
        if (this.IsContiguous)
        {
          var count = this.endIndex - this.startIndex;
          // A wrapping range gives a negative difference. Start 7, end 3 and OriginalLength 10
          // give -4 + 10 = 6. Equal bounds give 0 + 10, the whole set.
          if (count <= 0) count += this.OriginalLength;
          return count;
        }

        return this.indexes.Length;
      }
    }
    #endregion

    #region Subset overloads

    /// <summary>
    /// Returns the same positions in the opposite order, always in index-array form, since a
    /// descending run cannot be stored as a range.
    /// </summary>
    public Subset GetReverse()
    {
      if (this.IsContiguous)
      {
        var sublength = this.Length;
        var newindexes = new int[sublength];

        // A non-wrapping range [2, 5) gives 4,3,2.
        if (this.startIndex < this.endIndex)
        {
          for (int i = 0; i < sublength; i++)
          {
            newindexes[i] = this.endIndex - 1 - i;
          }
        }
        else
        {
          // Wrapping case: first the head part counts down from endIndex - 1 to 0, then the tail
          // counts down from OriginalLength - 1 to startIndex. With length 10, [7, 3) gives
          // 2,1,0,9,8,7. Equal bounds land here too and produce all positions in descending order.
          for (int i = 0; i < this.endIndex; i++)
          {
            newindexes[i] = this.endIndex - 1 - i;
          }
          sublength = this.originalLength - this.startIndex;
          for (int i = 0; i < sublength; i++)
          {
            newindexes[this.endIndex + i] = this.originalLength - 1 - i;
          }
        }
        return new Subset(this.originalLength, newindexes, true);
      }
      else
      {
        var length = this.indexes.Length;
        var newindexes = new int[length];
        for (int i = 0; i < length; i++)
        {
          newindexes[i] = this.indexes[length - 1 - i];
        }
        // Goes through the public constructor, so this freshly built array is copied once more.
        return new Subset(this.originalLength, newindexes);
      }
    }

    /// <summary>
    /// Keeps this subset's positions but reorders them by where each one appears in sortFilter.
    /// sortFilter must list every original position, because the lookup loop reads all
    /// OriginalLength of its entries. A null sortFilter returns this subset unchanged.
    /// </summary>
    public Subset ApplySort(Subset sortFilter)
    {
      if (sortFilter == null)
      {
        return this;
      }

      // 1a. Create a lookup table that does inverse sorting.
      int[] lookupTable = new int[sortFilter.OriginalLength];
      // lookupTable maps a position to its rank in sortFilter. If sortFilter is shorter than its
      // original length, its indexer throws ArgumentOutOfRangeException here. With sortFilter
      // 2,0,1 the table becomes [1,2,0], and subset {0,2} gets keys 1,0, which order it as 2,0.
      for (int i = 0; i < sortFilter.originalLength; i++)
      {
        lookupTable[sortFilter[i]] = i;
      }

      // 1b. Combined, sortFilter and this subset.
      var combinedSubset = new int[this.Length];

      // 2. Apply the subset filter.
      int[] newindexes;
      if (this.IsContiguous)
      {
        newindexes = new int[this.Length];
        for (int i = 0; i < newindexes.Length; i++)
        {
          // The indexer wraps a range that runs past the end back to the start.
          newindexes[i] = this[i];
          combinedSubset[i] = lookupTable[newindexes[i]];
        }
      }
      else
      {
        // Cloned so that the sort reorders a copy and not this subset's own array.
        newindexes = (int[])indexes.Clone();
        for (int i = 0; i < newindexes.Length; i++)
        {
          combinedSubset[i] = lookupTable[newindexes[i]];
        }
      }

      // 3. Sort.
      Algorithms.Sort(combinedSubset, newindexes);

      return new Subset(originalLength, newindexes, true);
    }
    #endregion

    #region Operations

    /// <summary>
    /// Returns every original position that is not in subset.
    /// </summary>
    public static Subset Complement(Subset subset)
    {
      int length = subset.originalLength - subset.Length;
      // This check must come before the range swap, because swapping the bounds of a whole-set
      // range still gives the whole set.
      if (length == 0)
      {
        return Subset.Empty;
      }

      if (subset.IsContiguous)
      {
        // Swapping the bounds selects exactly the rest of the set. With length 10, [2, 5) becomes
        // [5, 2), which is 5..9,0,1: seven positions.
        return new Subset(subset.OriginalLength, subset.endIndex, subset.startIndex);
      }

      int[] indexes = new int[length];

      int[] subsetIndexes = subset.indexes;
      subsetIndexes = (int[])subsetIndexes.Clone();

      Array.Sort(subsetIndexes);

      // Merge walk over the sorted copy: l points at the next excluded position, and every i that
      // does not match it is written to the output at k. The output comes out ascending.
      int k = 0;
      int l = 0;
      for (int i = 0; i < subset.originalLength; i++)
      {
        if (l < subsetIndexes.Length && i == subsetIndexes[l])
        {
          l++;
        }
        else
        {
          indexes[k++] = i;
        }
      }

      return new Subset(subset.originalLength, indexes);
    }

    #region Common cases
    private static Subset CommonCase1(Subset subset1, Subset subset2)
    {
      // Both are contiguous slices (they can be represented by intervals).
      int originalLength = subset1.OriginalLength;

      // Intersection of two non-wrapping ranges is [max start, min end); disjoint or touching ranges
      // give the empty subset, since a range (a, a) would count as the whole set.
      int a = Math.Max(subset1.StartIndex, subset2.StartIndex);
      int b = Math.Min(subset1.EndIndex, subset2.EndIndex);

      if (a >= b)
      {
        return Subset.Empty;
      }

      // Both ranges are non-wrapping, so any overlap is itself a single non-wrapping range.
      return new Subset(originalLength, a, b);
    }

    /// <summary>
    /// subset1 does not wrap; subset2 wraps and covers a head [0, subset2.EndIndex) and a tail
    /// [subset2.StartIndex, OriginalLength). The result is subset1's overlap with the head, the
    /// tail, or both. If it overlaps both, the parts are not adjacent, so an index array is built.
    /// With length 10, [1, 9) with [7, 3) gives 1,2,7,8.
    /// </summary>
    private static Subset CommonCase2(Subset subset1, Subset subset2)
    {
      int originalLength = subset1.OriginalLength;

      if (subset1.StartIndex < subset2.EndIndex)
      {
        if (subset1.EndIndex < subset2.StartIndex)
        {
          return new Subset(originalLength, subset1.StartIndex, Math.Min(subset1.EndIndex, subset2.EndIndex));
        }

        if (subset1.StartIndex == 0 && subset1.endIndex == originalLength)
        {
          return subset2;
        }

        int l1 = subset2.EndIndex - subset1.StartIndex;
        int l2 = subset1.EndIndex - subset2.StartIndex;
        int[] indexes = new int[l1 + l2];
        generateRange(indexes, 0, l1, subset1.StartIndex);
        generateRange(indexes, l1, l2, subset2.StartIndex);
        return new Subset(originalLength, indexes, true);
      }

      // subset1 lies entirely past the head, so only the tail can overlap it.
      if (subset1.EndIndex <= subset2.StartIndex)
      {
        return Subset.Empty;
      }

      return new Subset(originalLength, Math.Max(subset1.StartIndex, subset2.StartIndex), subset1.EndIndex);
    }

    /// <summary>
    /// Both ranges wrap, so their heads and tails always overlap. The two branches that build index
    /// arrays handle the extra middle overlap, where one range's tail starts before the other's
    /// head ends. With length 10, [6, 2) with [8, 7) gives 0,1,6,8,9.
    /// </summary>
    private static Subset CommonCase3(Subset subset1, Subset subset2)
    {
      int originalLength = subset1.OriginalLength;

      if (subset1.StartIndex < subset2.EndIndex)
      {
        // Here the common part is the second part of the subset. Hence, it is a slice (modulo frame length).
        int l1 = subset1.EndIndex;
        int l2 = subset2.EndIndex - subset1.StartIndex;
        int l3 = originalLength - subset2.StartIndex;

        int[] indexes = new int[l1 + l2 + l3];
        // First part.
        generateRange(indexes, 0, l1, 0);
        // The overlapping part.
        generateRange(indexes, l1, l2, subset1.StartIndex);
        // End part
        generateRange(indexes, l1 + l2, l3, subset2.StartIndex);

        return new Subset(originalLength, indexes, true);
      }

      // No middle overlap is possible in this branch or the next, so the result is the wrapping
      // range from the later start to the earlier end.
      if (subset1.StartIndex < subset2.StartIndex)
      {
        return new Subset(originalLength, Math.Max(subset1.StartIndex, subset2.StartIndex), Math.Min(subset1.EndIndex, subset2.EndIndex));
      }

      if (subset1.EndIndex < subset2.StartIndex)
      {
        return new Subset(originalLength, Math.Max(subset1.StartIndex, subset2.StartIndex), Math.Min(subset1.EndIndex, subset2.EndIndex));
      }

      {
        // Mirror of the first branch with the roles swapped: subset2's tail starts before
        // subset1's head ends.
        int l1 = subset2.EndIndex;
        int l2 = subset1.EndIndex - subset2.StartIndex;
        int l3 = originalLength - subset1.StartIndex;

        int[] indexes = new int[l1 + l2 + l3];
        // First part.
        generateRange(indexes, 0, l1, 0);
        // The overlapping part.
        generateRange(indexes, l1, l2, subset2.StartIndex);
        // End part
        generateRange(indexes, l1 + l2, l3, subset1.StartIndex);

        return new Subset(originalLength, indexes, true);
      }
    }

    /// <summary>
    /// subset1 is a range and subset2 an index array. The helper keeps those of subset2's positions
    /// that fall inside the range, in subset2's order. A first pass counts them so the result array
    /// is allocated at its exact size. With no matches it returns Empty.
    /// </summary>
    private static Subset CommonCase4(Subset subset1, Subset subset2)
    {
      int originalLength = subset1.OriginalLength;
      int i1 = subset1.StartIndex;
      int i2 = subset1.EndIndex;

      if (i1 < i2)
      {
        int l = 0;
        for (int i = 0; i < subset2.Indexes.Length; i++)
        {
          int k = subset2.Indexes[i];
          if (k >= i1 && k < i2)
            l++;
        }

        if (l == 0)
        {
          return Subset.Empty;
        }
        int[] a = new int[l];
        l = 0;
        for (int i = 0; i < subset2.Indexes.Length; i++)
        {
          int k = subset2.Indexes[i];
          if (k >= i1 && k < i2)
            a[l++] = k;
        }

        return new Subset(originalLength, a, true);
      }

      // The range wraps, or covers everything when its bounds are equal. A position belongs if it
      // is below the end or at or past the start, and equal bounds accept every position.
      int le = 0;
      for (int i = 0; i < subset2.Indexes.Length; i++)
      {
        int k = subset2.Indexes[i];
        if (k < i2 || k >= i1)
          le++;
      }

      if (le == 0)
      {
        return Subset.Empty;
      }
      int[] b = new int[le];
      le = 0;
      for (int i = 0; i < subset2.Indexes.Length; i++)
      {
        int k = subset2.Indexes[i];
        if (k < i2 || k >= i1)
          b[le++] = k;
      }

      return new Subset(originalLength, b, true);
    }

    /// <summary>
    /// Both are index arrays. The longer one is sorted, and each position of the shorter one is
    /// kept if a binary search finds it. The result follows the shorter subset's order.
    /// </summary>
    private static Subset CommonCase5(Subset subset1, Subset subset2)
    {
      int l = subset1.OriginalLength;
      if (subset2.Length < subset1.Length)
      {
        var tempSubset = subset1;
        subset1 = subset2;
        subset2 = tempSubset;
      }

      // It is faster to implement this case as a search in sorted array, because contrary to the general case it does not 
      // require recomputing subset2 index list.
      int[] sortedIndexes = (int[])subset2.Indexes.Clone();
      Array.Sort(sortedIndexes);

      var minlength = Math.Min(subset1.Length, subset2.Length);
      int[] indexes = new int[minlength];
      int count = 0;
      for (int i = 0; i < subset1.Length; i++)
      {
        int value = subset1.indexes[i];
        if (Array.BinarySearch(sortedIndexes, value) >= 0)
        {
          indexes[count++] = value;
        }
      }

      // The array was sized for the most possible matches, so it is trimmed to the number actually
      // found.
      if (count < minlength)
      {
        int[] newindexes = new int[count];
        Array.Copy(indexes, newindexes, count);
        indexes = newindexes;
      }

      return new Subset(l, indexes, true);
    }
    #endregion


    /// <summary>
    /// Returns the intersection of two subsets.
    /// </summary>
    public static Subset Intersection(Subset subset1, Subset subset2)
    {
      ArgumentChecks.NotNull(subset1, "subset1");
      ArgumentChecks.NotNull(subset2, "subset2");

      if (subset1.OriginalLength != subset2.OriginalLength)
      {
        throw new DimensionMismatchException();
      }

      // Pairs of ranges are routed by which of them wrap, and the non-wrapping one always goes
      // first into CommonCase2. A mixed pair puts the range first for CommonCase4. Two index
      // arrays go to CommonCase5.
      if (subset1.IsContiguous && subset2.IsContiguous)
      {
        if (subset1.StartIndex <= subset1.EndIndex)
        {
          if (subset2.StartIndex <= subset2.EndIndex)
          {
            return CommonCase1(subset1, subset2);
          }
          return CommonCase2(subset1, subset2);
        }
        else
        {
          if (subset2.StartIndex <= subset2.EndIndex)
          {
            return CommonCase2(subset2, subset1);
          }
          return CommonCase3(subset1, subset2);
        }
      }
      else
      {
        if (subset1.IsContiguous)
        {
          return CommonCase4(subset1, subset2);
        }

        if (subset2.IsContiguous)
        {
          return CommonCase4(subset2, subset1);
        }
      }
      return CommonCase5(subset1, subset2);
    }

    /// <summary>
    /// Writes start, start + 1, ... into count slots beginning at array[index].
    /// </summary>
    private static void generateRange(int[] array, int index, int count, int start)
    {
      for (int i = 0; i < count; i++)
      {
        array[index + i] = start + i;
      }
    }

    #region Union

    /// <summary>
    /// Both ranges are non-wrapping. If a gap separates them, the result is an ascending index
    /// array. If they overlap or touch, the result is one merged range: [1, 3) with [3, 6) gives
    /// [1, 6).
    /// </summary>
    private static Subset DisjointUnion(Subset subset1, Subset subset2)
    {
      int originalLength = subset1.OriginalLength;

      if (subset1.EndIndex < subset2.StartIndex)
      {
        int[] indexes = new int[subset1.Length + subset2.Length];
        generateRange(indexes, 0, subset1.Length, subset1.startIndex);
        generateRange(indexes, subset1.Length, subset2.Length, subset2.StartIndex);

        return new Subset(originalLength, indexes, true);
      }

      if (subset1.StartIndex > subset2.EndIndex)
      {
        int[] indexes = new int[subset1.Length + subset2.Length];
        generateRange(indexes, 0, subset2.Length, subset2.startIndex);
        generateRange(indexes, subset2.Length, subset1.Length, subset1.StartIndex);
        return new Subset(originalLength, indexes, true);
      }

      return new Subset(originalLength, Math.Min(subset1.StartIndex, subset2.StartIndex), Math.Max(subset1.EndIndex, subset2.EndIndex));
    }

    /// <summary>
    /// Both ranges wrap, so the union is the earliest start through the end, then from 0 up to the
    /// latest end. If those two parts meet or cross, the result is the whole set.
    /// </summary>
    private static Subset SpecialUnion(Subset subset1, Subset subset2)
    {
      int originalLength = subset1.OriginalLength;

      int a = Math.Max(subset1.EndIndex, subset2.EndIndex);
      int b = Math.Min(subset1.StartIndex, subset2.StartIndex);

      if (a < b)
      {
        return new Subset(originalLength, b, a);
      }

      return new Subset(originalLength, 0, originalLength);
    }

    /// <summary>
    /// Used by Union, with subset1 non-wrapping and subset2 wrapping. When subset1 overlaps
    /// subset2's head, the union either extends that head or fills the gap completely. Otherwise it
    /// depends on whether subset1 reaches subset2's tail.
    /// </summary>
    private static Subset CommonCaseXOR(Subset subset1, Subset subset2)
    {
      int originalLength = subset1.OriginalLength;

      if (subset1.StartIndex < subset2.EndIndex)
      {
        if (subset1.EndIndex < subset2.StartIndex)
        {
          return new Subset(originalLength, subset2.StartIndex, Math.Max(subset1.EndIndex, subset2.EndIndex));
        }

        // Second is inside the first: return all elements of the original Frame.
        return new Subset(originalLength, 0, originalLength);
      }

      // subset1 sits strictly inside subset2's gap. The output is subset2's head, then subset1,
      // then subset2's tail, all ascending. With length 10, [4, 6) with [8, 2) gives 0,1,4,5,8,9.
      if (subset1.EndIndex < subset2.StartIndex)
      {
        // Contiguous case
        int[] indexes = new int[subset2.Length + subset1.Length];
        int i;
        for (i = 0; i < subset2.EndIndex; i++)
        {
          indexes[i] = i;
        }
        for (int k = 0; k < subset1.Length; k++)
        {
          indexes[subset2.EndIndex + k] = subset1.StartIndex + k;
        }
        for (int k = subset2.StartIndex; k < originalLength; k++)
        {
          indexes[subset2.EndIndex + subset1.Length + k - subset2.StartIndex] = k;
        }

        return new Subset(originalLength, indexes, true);
      }

      {
        // subset1 reaches into subset2's tail, so the tail start moves back to the earlier of the
        // two starts.
        return new Subset(originalLength, Math.Min(subset1.StartIndex, subset2.StartIndex), subset2.EndIndex);
      }
    }

    /// <summary>
    /// subset1 is a range and subset2 an index array. The range's positions are written first, then
    /// each of subset2's positions that lies outside the range is appended.
    /// </summary>
    private static Subset ContiguousUnion(Subset subset1, Subset subset2)
    {
      int originalLength = subset1.OriginalLength;
      // The union cannot hold more than OriginalLength positions, so the capacity is capped there.
      // The array is trimmed afterwards if overlaps left slots unused.
      int[] indexes = new int[Math.Min(originalLength, subset1.Length + subset2.Length)];
      int start = subset1.StartIndex;
      int end = subset1.EndIndex;
      int count = subset1.Length;

      if (start < end)
      {
        generateRange(indexes, 0, end - start, start);
        for (int i = 0; i < subset2.indexes.Length; i++)
        {
          int value = subset2.indexes[i];
          if (value < start || value >= end)
          {
            indexes[count++] = value;
          }
        }
      }
      else
      {
        // The wrapping range is written in ascending order, head first and then tail. Only
        // positions in the gap [end, start) can be new.
        generateRange(indexes, 0, end, 0);
        generateRange(indexes, end, originalLength - start, start);
        for (int i = 0; i < subset2.indexes.Length; i++)
        {
          int value = subset2.indexes[i];
          if (value >= end && value < start)
          {
            indexes[count++] = value;
          }
        }
      }

      if (count < indexes.Length)
      {
        int[] newindexes = new int[count];
        Array.Copy(indexes, newindexes, count);
        indexes = newindexes;
      }

      return new Subset(originalLength, indexes, true);
    }

    /// <summary>
    /// Both are index arrays. The sorted copy of the longer one seeds the output, and each position
    /// of the shorter one that the binary search misses is appended.
    /// </summary>
    private static Subset CommonCaseI(Subset subset1, Subset subset2)
    {
      var indexes = new int[Math.Min(subset1.OriginalLength, subset1.Length + subset2.Length)];

      int il = 0;

      if (subset2.Length < subset1.Length)
      {
        var tempSubset = subset1;
        subset1 = subset2;
        subset2 = tempSubset;
      }

      // It is faster to implement this case as a search in sorted array, because contrary to the general case it does not 
      // require recomputing subset2 index list.
      int[] sortedIndexes = (int[])subset2.Indexes.Clone();
      Array.Sort(sortedIndexes);
      Array.Copy(sortedIndexes, indexes, sortedIndexes.Length);
      il = sortedIndexes.Length;

      for (int i = 0; i < subset1.Length; i++)
      {
        int value = subset1.indexes[i];
        if (Array.BinarySearch(sortedIndexes, value) < 0)
        {
          indexes[il++] = value;
        }
      }

      if (il < indexes.Length)
      {
        int[] newindexes = new int[il];
        Array.Copy(indexes, newindexes, il);
        indexes = newindexes;
      }

      // The appended positions break the order, so the whole result is sorted again; the public
      // constructor then copies it.
      Array.Sort(indexes);
      return new Subset(subset1.OriginalLength, indexes);
    }

    /// <summary>
    /// Returns the union of two subsets.
    /// </summary>
    public static Subset Union(Subset subset1, Subset subset2)
    {
      ArgumentChecks.NotNull(subset1, "subset1");
      ArgumentChecks.NotNull(subset2, "subset2");

      // Unlike Intersection, a length mismatch here throws the exception built by
      // ExceptionFactory.LengthMismatch.
      if (subset1.OriginalLength != subset2.OriginalLength)
      {
        throw ExceptionFactory.LengthMismatch("subset1", "subset2");
      }

      // Routing mirrors Intersection: pairs of ranges by which ones wrap, with the non-wrapping
      // one first into CommonCaseXOR. A mixed pair puts the range first. Two index arrays go to
      // CommonCaseI.
      if (subset1.IsContiguous && subset2.IsContiguous)
      {
        if (subset1.StartIndex <= subset1.EndIndex)
        {
          if (subset2.StartIndex <= subset2.EndIndex)
          {
            return DisjointUnion(subset1, subset2);
          }

          return CommonCaseXOR(subset1, subset2);
        }
        else
        {
          if (subset2.StartIndex <= subset2.EndIndex)
          {
            return CommonCaseXOR(subset2, subset1);
          }

          return SpecialUnion(subset1, subset2);
        }
      }
      else
      {
        if (subset1.IsContiguous)
        {
          return ContiguousUnion(subset1, subset2);
        }

        if (subset2.IsContiguous)
        {
          return ContiguousUnion(subset2, subset1);
        }
      }
      return CommonCaseI(subset1, subset2);
    }
    #endregion

    /// <summary>
    /// Returns the subset that represents the reverse order for the specified length.
    /// </summary>
    public static Subset Reverse(int length)
    {
      // Builds the descending permutation of all positions. A length of 4 gives 3,2,1,0.
      int[] indexes = new int[length];

      for (int i = 0; i < length; i++)
      {
        indexes[i] = length - 1 - i;
      }

      return new Subset(length, indexes, true);
    }
    #endregion

    #region Operator overloadings
    /// <summary>
    /// The operators only forward to Intersection, Union and Complement, with the same argument
    /// checks and exceptions.
    /// </summary>
    public static Subset operator &(Subset subset1, Subset subset2)
    {
      return Intersection(subset1, subset2);
    }

    public static Subset operator |(Subset subset1, Subset subset2)
    {
      return Union(subset1, subset2);
    }

    public static Subset operator ~(Subset subset)
    {
      return Complement(subset);
    }
    #endregion

    #region IEnumerable<int> Members
    /// <summary>
    /// Used only for wrapping ranges. It yields the tail from startIndex to the end, then the head
    /// from 0 up to endIndex.
    /// </summary>
    private IEnumerator<int> GetEnumeratorInternal()
    {
      // A contiguous subset that wraps around: from startIndex to the end, 
      // then from the beginning up to endIndex.
      for (int i = this.startIndex; i < this.originalLength; i++)
      {
        yield return i;
      }
      for (int i = 0; i < this.endIndex; i++)
      {
        yield return i;
      }
    }

    /// <summary>
    /// A non-wrapping range enumerates as an ascending run, and a wrapping range enumerates tail
    /// first. An index array enumerates in its stored order, which GetReverse and ApplySort rely on
    /// to carry ordering.
    /// </summary>
    public IEnumerator<int> GetEnumerator()
    {
      if (this.IsContiguous)
      {
        if (startIndex <= endIndex)
        {
          return Enumerable.Range(startIndex, endIndex - startIndex).GetEnumerator();
        }
        return GetEnumeratorInternal();
      }
      return ((IEnumerable<int>)indexes).GetEnumerator();
    }
    #endregion

    #region IEnumerable Members

    /// <summary>
    /// Forwards to the generic enumerator, so both interfaces yield the same sequence.
    /// </summary>
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return this.GetEnumerator();
    }
    #endregion
  }
}
