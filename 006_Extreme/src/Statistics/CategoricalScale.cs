using System;
using System.Collections;
using System.Data;
using System.Collections.Generic;

namespace Extreme.Statistics {
  /// <summary>
  /// Provides a scale for categorical data.
  /// </summary>
  public class CategoricalScale : IEnumerable {
    #region Instance variables
    /// <summary>
    /// Holds one entry per level. A stored level index is a position in this array.
    /// </summary>
    internal object[] levels;

    /// <summary>
    /// Stores the captions of the levels.
    /// </summary>
    private string[] captions;

    /// <summary>
    /// Stores the sort order of the scale.
    /// </summary>
    private SortOrder sortOrder;

    /// <summary>
    /// Stores a comparer for scale values.
    /// </summary>
    private IComparer comparer;
    #endregion

    #region Internal methods
    /// <summary>
    /// Extracts the scale of a data array, returning the indexes of
    /// the levels in the data array.
    /// </summary>
    /// <param name="dataArray">The levels of the data array.</param>
    /// <param name="sortOrder">The sort order of the scale.</param>
    /// <param name="indexes">Returns the indexes of the data levels.</param>
    /// <returns>The scale of the data.</returns>
    internal static CategoricalScale Extract(
      ICollection dataArray, SortOrder sortOrder, out int[] indexes
    ) {
      // Levels are collected in order of first appearance, and each observation records its
      // level's position in that order.
      ArrayList levels = new ArrayList();
      indexes = new int[dataArray.Count];
      

      int i = 0;
      int index;
      // Null elements become levels of their own here; only the column overload treats null as
      // missing.
      foreach (object value in dataArray) {  
        // A linear search over the levels, so building the scale costs O(observations x distinct
        // levels).
        index = levels.IndexOf(value);
        if (levels.IndexOf(value) < 0) {
          indexes[i] = levels.Add(value);
        }
        else {
          indexes[i] = index;
        }

        i++;
      }

      return ExtractInternal(levels, sortOrder, ref indexes);
    }


    /// <summary>
    /// Extracts the scale of a data column, returning the indexes of
    /// the levels in the column.
    /// </summary>
    /// <param name="column">The column holding the data.</param>
    /// <param name="sortOrder">The sort order of the scale.</param>
    /// <param name="indexes">Returns the indexes of the data levels.</param>
    /// <returns>The scale of the data.</returns>
    internal static CategoricalScale Extract(
      DataColumn column, SortOrder sortOrder, out int[] indexes
    ) {
      ArrayList levels = new ArrayList();
      // Reads every row of the owning table, in row order.
      DataRowCollection rows = column.Table.Rows;
      int ordinal = column.Ordinal;
      indexes = new int[rows.Count];

      for(int i = 0; i < rows.Count; i ++ ) {
        DataRow row = rows[i];
        if (row.IsNull(ordinal)) {
          // A null cell becomes a missing observation (-1) and adds no level.
          indexes[i] = -1;
          continue;
        }

        object value = row[ordinal];
        int index = levels.IndexOf(value);
        if (levels.IndexOf(value) < 0) {
          indexes[i] = levels.Add(value);
        }
        else {
          indexes[i] = index;
        }

      }

      return ExtractInternal(levels, sortOrder, ref indexes);
    }


    /// <summary>
    /// Does the job of extracting and sorting the level data.
    /// </summary>
    private static CategoricalScale ExtractInternal(
      ArrayList levels, SortOrder sortOrder, ref int[] indexes
    ) {
      CategoricalScale scale = new CategoricalScale(sortOrder);
      // Starts in order of first appearance; the level array is then reordered.
      scale.levels = levels.ToArray();

      if (sortOrder != SortOrder.None) {
        int[] sortIndexes = new int[levels.Count];
        for (int i = 0; i < sortIndexes.Length; i++) {
          sortIndexes[i] = i;
        }
        // Sorts the levels with the default comparer, which needs mutually comparable values.
        // sortIndexes[k] then holds the old position of the level now at position k.
        Array.Sort<object, int>(scale.levels, sortIndexes);

        int[] invertedSortIndexes = new int[levels.Count];
        for (int i = 0; i < sortIndexes.Length; i++) {
          // Inverts the permutation, mapping each old position to its new one. For levels {c,a,b},
          // sortIndexes is {1,2,0} and the inverse is {2,0,1}.
          invertedSortIndexes[sortIndexes[i]] = i;
        }

        if (sortOrder == SortOrder.Descending) {
          Array.Reverse(scale.levels);
          int maxIndex = scale.levels.Length - 1;

          for (int i = 0; i < indexes.Length; i++) {
            // After reversal, ascending position p becomes max - p. With 3 levels, ascending index
            // 0 becomes 2. A missing entry (-1) stays missing.
            indexes[i] = indexes[i] < 0 ? -1 : maxIndex - invertedSortIndexes[indexes[i]];
          }
        }
        else{
          for (int i = 0; i < indexes.Length; i++) {
            // Remaps each observation to its level's new position. A missing entry (-1) stays
            // missing.
            indexes[i] = indexes[i] < 0 ? -1 : invertedSortIndexes[indexes[i]];
          }
        }
      }

      scale.captions = new string[levels.Count];
      for (int i = 0; i < levels.Count; i++) {
        // Captions are built from the sorted levels so they stay aligned with the level positions.
        scale.captions[i] = scale.levels[i].ToString();
      }

      return scale;
    }
    #endregion


    #region Construction
    /// <summary>
    /// Initializes a new instance of the CategoricalScale class with the
    /// specified sort order.
    /// </summary>
    /// <param name="sortOrder">The sort order of the scale.</param>
    protected CategoricalScale(SortOrder sortOrder) {
      this.sortOrder = sortOrder;
    }


    /// <summary>
    /// Initializes a new instance of the CategoricalScale class with the
    /// specified enum type and sort order.
    /// </summary>
    /// <param name="enumType">The enum type to use as the basis of the scale.</param>
    /// <param name="sortOrder">The sort order of the scale.</param>
    public CategoricalScale(Type enumType, SortOrder sortOrder) {
      if (enumType == null) {
        ThrowException.ArgumentNull("enumType");
      }

      if (!enumType.IsEnum) {
        throw new ArgumentException(Resources.GetString("varMustBeEnumType"), "enumType");
      }

      // GetNames and GetValues list members in the same order, so each caption matches the level
      // at the same position.
      this.captions = Enum.GetNames(enumType);
      this.levels = new object[this.captions.Length];
      // Copies the boxed enum values, so Map matches only values of that enum type.
      Array.Copy(Enum.GetValues(enumType), this.levels, this.levels.Length);
      this.sortOrder = sortOrder;
    }


    /// <summary>
    /// Initializes a new instance of the CategoricalScale class with the
    /// specified enum type.
    /// </summary>
    /// <param name="enumType">The enum type to use as the basis of the scale.</param>
    public CategoricalScale(Type enumType) : this(enumType, SortOrder.None) { }


    /// <summary>
    /// Initializes a new instance of the CategoricalScale class with the
    /// specified data level lookup table and sort order.
    /// </summary>
    /// <param name="levels">The data levels that constitutes the scale.</param>
    /// <param name="captions">
    /// The captions to use for the lookup table levels.
    /// </param>
    /// <param name="sortOrder">The sort order of the scale.</param>
    public CategoricalScale(
      ICollection levels, string[] captions, SortOrder sortOrder
    ) {
      if (levels == null) {
        ThrowException.ArgumentNull("levels");
      }

      if (captions != null) {
        // Captions are optional. When given, there must be exactly one per level.
        if (levels.Count != captions.Length) {
          throw new ArgumentException(Resources.GetString("varLevelsCaptionsMismatch"));
        }

        this.captions = captions;
      }

      this.levels = new object[levels.Count];
      // Levels keep the given order whatever the sort order. The sort order only states how that
      // order is read.
      levels.CopyTo(this.levels, 0);
      this.sortOrder = sortOrder;
    }


    /// <summary>
    /// Initializes a new instance of the CategoricalScale class with the
    /// specified data level lookup table.
    /// </summary>
    /// <param name="levels">The data levels that constitutes the scale.</param>
    public CategoricalScale(ICollection levels) : this(levels, null, SortOrder.None) { }
    #endregion

    #region Public methods
    internal void SetLevels(object[] levels) {
      // Captions are not rebuilt, so a new level array of a different length leaves them out of
      // step.
      this.levels = (object[])levels.Clone();
    }


    /// <summary>
    /// Returns the index of the level for the specified value.
    /// </summary>
    /// <param name="level">The value for which to obtain the index.</param>
    /// <returns>The index of the level.</returns>
    public int GetLevelIndex(object level) {
      return Map(level);
    }


    /// <summary>
    /// Reversely maps a level value to a scale level index.
    /// </summary>
    /// <param name="values">The level values to map.</param>
    /// <returns>The corresponding scale values.</returns>
    public int[] Map(object[] values) {
      if (values == null) {
        ThrowException.ArgumentNull("values");
      }

      int[] result = new int[values.Length];
      for (int i = 0; i < values.Length; i++) {
        result[i] = Map(values[i]);
      }

      return result;
    }
    
    
    /// <summary>
    /// Reversely maps a level value to a scale level index.
    /// </summary>
    /// <param name="value">The level value to map.</param>
    /// <returns>The corresponding scale value.</returns>
    public virtual int Map(object value) {
      // Equality uses Object.Equals. A boxed value of a different type, such as an int against a
      // double level, does not match and returns -1.
      return Array.IndexOf(this.levels, value);
    }


    /// <summary>
    /// Gets the level value of the scale for the specified level index.
    /// </summary>
    /// <param name="levelIndex">The index of the level to retrieve.</param>
    /// <returns>The value of the specified level.</returns>
    public virtual object this[int levelIndex] {
      get {
        if (levelIndex < 0 || levelIndex >= this.Count) {
          ThrowException.ArgumentOutOfRange("levelIndex");
        }

        return this.levels[levelIndex];
      }
    }
    
    
    /// <summary>
    /// Gets the levels of the scale.
    /// </summary>
    /// <returns>The levels of the scale.</returns>
    public object[] GetLevels() {
      return (object[])this.levels.Clone();
    }


    /// <summary>
    /// Gets the captions of the levels of the scale.
    /// </summary>
    /// <returns>The captions.</returns>
    public string[] GetCaptions() {
      if (this.captions == null) {
        this.captions = new string[this.levels.Length];
        for (int i = 0; i < this.levels.Length; i++) {
          // Captions are built once on first request and cached.
          this.captions[i] = this[i].ToString();
        }
      }

      // A copy is returned so callers cannot change the cached captions.
      return (string[])this.captions.Clone();
    }


    /// <summary>
    /// Gets a value indicating whether the scale is ordered.
    /// </summary>
    public bool IsOrdered {
      get { return this.sortOrder != SortOrder.None; }
    }


    /// <summary>
    /// Gets the sort order of the scale.
    /// </summary>
    public SortOrder SortOrder {
      get { return this.sortOrder; }
    }


    /// <summary>
    /// Gets the number of levels in the scale.
    /// </summary>
    public virtual int Count {
      get { return this.levels.Length; }
    } 


    /// <summary>
    /// Returns an enumerator that iterates through the
    /// scale levels.
    /// </summary>
    /// <returns>An enumerator that iterates through the levels of the scale</returns>
    public virtual IEnumerator GetEnumerator() {
      return this.levels.GetEnumerator();
    }


    /// <summary>
    /// Retrieves the specified level caption.
    /// </summary>
    /// <param name="levelIndex">The index of a level of the scale.</param>
    /// <returns>The caption of the specified level.</returns>
    public string GetCaption(int levelIndex) {
      if (levelIndex < 0 || levelIndex >= this.Count) {
        ThrowException.ArgumentOutOfRange("levelIndex");
      }

      if (this.captions == null) {
        // Falls back to the level's own text when no captions were supplied.
        return this.levels[levelIndex].ToString();
      }

      return this.captions[levelIndex];
    }


    /// <summary>
    /// Returns an object that can be used to compare levels in the scale.
    /// </summary>
    /// <returns>
    /// An IComparer object that will compare levels according to their
    /// position on the scale.
    /// </returns>
    public IComparer GetComparer() {
      if (!this.IsOrdered) {
        throw NotOnUnorderedException();
      }

      // Created once and cached; it holds a reference to this scale.
      if (this.comparer == null) {
        this.comparer = new CategoricalComparer(this);
      }

      return this.comparer;
    }
    #endregion


    #region Internal methods
    internal static InvalidOperationException NotOnUnorderedException() {
      return new InvalidOperationException(
        Resources.GetString("scNotOnUnordered")
      );
    }
    #endregion


    #region Nested types
    private class CategoricalComparer : IComparer {
      CategoricalScale scale;
      int less;
      int more;

      public CategoricalComparer(CategoricalScale scale) {
        this.scale = scale;

        // In a descending scale a lower index is a greater level, so the signs flip.
        if (this.scale.sortOrder == SortOrder.Ascending) {
          this.less = -1;
          this.more = 1;
        }
        else {
          this.less = 1;
          this.more = -1;
        }
      }


      public int Compare(object x, object y) {
        // A value that is not on the scale maps to -1 and compares as less than every level in
        // ascending order.
        int levelX = scale.Map(x);
        int levelY = scale.Map(y);

        if (levelX < levelY) {
          return this.less;
        }
        if (levelX > levelY) {
          return this.more;
        }
        
        return 0;
      }
    }
    #endregion
  }
}
