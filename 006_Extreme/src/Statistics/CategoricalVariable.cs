using System;
using System.Data;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Statistics {
  /// <summary>
  /// Represents a variable (observation vector) with categorical data.
  /// </summary>
  public class CategoricalVariable : Variable, IList<object> {
    #region Instance variables
    /// <summary>
    /// Stores the indexes of the values of the variable.
    /// </summary>
    private DataVector<int> indexes;

    /// <summary>
    /// Stores the scale of the variable.
    /// </summary>
    private CategoricalScale scale;

    /// <summary>
    /// Represents the value marked as missing, or null, if none.
    /// </summary>
    private object missingValue;

    /// <summary>
    /// Stores the number of valid observations for the variable.
    /// </summary>
    private int count = -1;

    /// <summary>
    /// Stores the median of the variable.
    /// </summary>
    private int median = -1;

    /// <summary>
    /// Stores the mode of the variable.
    /// </summary>
    private int mode = -1;

    /// <summary>
    /// Stores the minimum of the variable.
    /// </summary>
    private int min = -1;

    /// <summary>
    /// Stores the maximum of the variable.
    /// </summary>
    private int max = -1;
    #endregion


    #region Private protected methods
    /// <summary>
    /// Resets the calculations made on the variable data.
    /// </summary>
    protected override void ResetCalculations() {
      // Every cached statistic uses -1 as "not yet computed", so each one must be reset here or a
      // later read returns a stale level index.
      this.count = -1;
      this.median = -1;
      this.mode = -1;
      this.min = -1;
      this.max = -1;
    }


    /// <summary>
    /// Extracts and caches the number of valid observations.
    /// </summary>
    private void GetValidCount() {
      // A non-negative count means the cache is valid. Callers that change the data reset it to -1
      // through ResetCalculations.
      if (this.count >= 0) {
        return;
      }

      this.count = 0;
      // Counts only observations whose level index is non-negative; a negative index marks a
      // missing value.
      for (int i = 0; i < this.Length; i++) {
        if (!this.IsMissing(this.Filter != null ? this.Filter[i] : i)) {
          this.count++;
        }
      }
    }


    /// <summary>
    /// Calculates and caches the median.
    /// </summary>
    private void CalculateMedian() {
      // Level indexes are never negative once computed, so -1 marks "not computed". This one call
      // fills min, max and median together.
      if (this.median != -1) {
        return;
      }

      // Median, minimum and maximum only have meaning when the scale levels are ordered.
      if (this.scale.SortOrder == SortOrder.None) {
        throw CategoricalScale.NotOnUnorderedException();
      }

      // Only the observations that pass the current filter take part. Level indexes follow the
      // scale order, so sorting the indexes sorts the observations.
      int[] values = indexes.GetComponents(this.Filter);
      values = Array.FindAll<int>(values, delegate(int v) { return v >= 0; });
      Array.Sort<int>(values);

      // In an ascending scale a smaller index means a smaller level. In a descending scale a
      // smaller index means a larger level, so the ends swap.
      if (this.scale.SortOrder == SortOrder.Ascending) {
        this.min = values[0];
        this.max = values[values.Length - 1];
      }
      else {
        this.max = values[0];
        this.min = values[values.Length - 1];
      }

      // Takes the lower middle element for even counts. With 4 sorted indexes {0,1,2,3} it picks
      // position (4-1)/2 = 1, index 1; with 5 it picks position 2.
      this.median = values[(values.Length - 1) / 2];
    }


    /// <summary>
    /// Calculates and caches the mode(s).
    /// </summary>
    private void CalculateMode() {
      // The mode is a level index, so -1 means it has not been computed yet.
      if (this.mode != -1) {
        return;
      }

      // Calculate the counts for each category.
      int[] counts = new int[this.scale.Count];
      // This counts every stored observation, not only those that pass the filter. Negative
      // (missing) indexes are skipped so they do not index the counts array.
      for (int i = 0; i < this.indexes.Length; i++) {
        int levelIndex = this.indexes.GetValue(i);
        if (levelIndex >= 0) {
          counts[levelIndex]++;
        }
      }

      // Find the highest counts.
      int highestIndex = 0;
      // Assumes the scale has at least one level. An empty scale has no counts[0] to read.
      int highest = counts[0];

      // The strict comparison keeps the first level reached on ties. With counts {3,5,5} the mode
      // is level 1.
      for (int i = 1; i < counts.Length; i++) {
        if (counts[i] > highest) {
          highest = counts[i];
          highestIndex = i;
        }
      }

      this.mode = highestIndex;
    }
    #endregion


    #region Construction
    /// <summary>
    /// Initializes a new instance of the CategoricalVariable class with the
    /// properties of the specified variable and the specified data.
    /// </summary>
    /// <param name="variable">The variable whose properties to copy.</param>
    /// <param name="indexes">The indexes of the levels of the data.</param>
    private CategoricalVariable(
      CategoricalVariable variable,
      DataVector<int> indexes
    ) : base(variable.Name) {
      // The index vector is stored as given, not copied. CreateView relies on this to share the
      // parent's storage, while Clone passes in a fresh vector.
      this.indexes = indexes;
      // The scale and missing value are shared with the source variable, so level indexes mean the
      // same thing in both.
      this.scale = variable.Scale;
      this.missingValue = variable.missingValue;
      this.Aggregator = variable.Aggregator;
    }


    /// <summary>
    /// Initializes a new instance of the CategoricalVariable class
    /// with the specified data.
    /// </summary>
    /// <param name="dataArray">The categorical data.</param>
    public CategoricalVariable(
      ICollection dataArray
    ) : this((string)null, dataArray) { }


    /// <summary>
    /// Initializes a new instance of the CategoricalVariable class
    /// with the specified variable name and data.
    /// </summary>
    /// <param name="name">The name of the variable.</param>
    /// <param name="dataArray">The categorical data.</param>
    public CategoricalVariable(
      string name,
      ICollection dataArray
    ) : base(name) {
      // Levels are taken from the data and sorted ascending. The returned indexes point into that
      // sorted scale.
      int[] indexes;
      this.scale = CategoricalScale.Extract(
        dataArray, SortOrder.Ascending, out indexes
      );
      this.indexes = new DataVector<int>(indexes);
    }


    /// <summary>
    /// Initializes a new instance of the CategoricalVariable class with the
    /// specified data.
    /// </summary>
    /// <param name="indexes">The indexes of the levels of the data.</param>
    /// <param name="scale">
    /// The scale that associates the data indexes with the levels.
    /// </param>
    public CategoricalVariable(CategoricalScale scale, int[] indexes
    ) : this(null, scale, indexes) { }


    /// <summary>
    /// Initializes a new instance of the CategoricalVariable class with the
    /// specified variable name and data.
    /// </summary>
    /// <param name="name">The name of the variable.</param>
    /// <param name="indexes">The indexes of the levels of the data.</param>
    /// <param name="scale">
    /// The scale that associates the data indexes with the levels.
    /// </param>
    public CategoricalVariable(string name, CategoricalScale scale, int[] indexes
    ) : base(name) {
      // The indexes are taken as given. They are expected to lie in [0, scale.Count) or be
      // negative for missing values.
      this.scale = scale;
      this.indexes = new DataVector<int>(indexes);
    }


    /// <summary>
    /// Initializes a new instance of the CategoricalVariable class with the
    /// specified variable name and column.
    /// </summary>
    /// <param name="name">The name for the variable.</param>
    /// <param name="column">The data source.</param>
    public CategoricalVariable(string name, DataColumn column) : base(name) {
      // Checked here because the chained constructor without a name has already passed a null
      // caption through.
      if (column == null) {
        ThrowException.ArgumentNull("column");
      }

      int[] indexes;
      // Null cells become index -1 (missing). The other cells map into an ascending scale built
      // from the distinct column values.
      this.scale = CategoricalScale.Extract(
        column, SortOrder.Ascending, out indexes
      );
      this.indexes = new DataVector<int>(indexes);
    }


    /// <summary>
    /// Initializes a new instance of the CategoricalVariable class with the
    /// specified column as the underlying data source.
    /// </summary>
    /// <param name="column">The data source.</param>
    public CategoricalVariable(
      DataColumn column
    ) : this(column == null ? null : column.Caption, column) { }
    #endregion


    #region Public properties
    /// <summary>
    /// Gets or sets the value that will be interpreted as a missing value.
    /// </summary>
    public override object MissingValue {
      // This value is only returned for observations whose index is negative. It does not affect
      // how values are mapped to levels.
      get { return this.missingValue; }
      set { this.missingValue = value; }
    }


    /// <summary>
    /// Gets the unfiltered length of the variable.
    /// </summary>
    protected override int UnfilteredLength {
      get { return this.indexes.Length; }
    }


    /// <summary>
    /// Gets a CategoricalFilters instance that can be used to create
    /// filters on the object.
    /// </summary>
    public CategoricalFilters Filters {
      // A new wrapper is created on every access. The filters it builds read the live index vector
      // at the time each one is called.
      get { return new CategoricalFilters(this); }
    }


    /// <summary>
    /// Gets the scale of the observations.
    /// </summary>
    public CategoricalScale Scale {
      get { return this.scale; }
    }


    /// <summary>
    /// Gets the minimum of the data.
    /// </summary>
    public object Minimum {
      get {
        // Same check as in CalculateMedian, made here before any computation starts.
        if (!this.scale.IsOrdered) {
          throw CategoricalScale.NotOnUnorderedException();
        }

        // Minimum and maximum are computed as side products of the median calculation.
        this.CalculateMedian();
        return this.scale[this.min];
      }
    }


    /// <summary>
    /// Gets the maximum of the data.
    /// </summary>
    public object Maximum {
      get {
        if (!this.scale.IsOrdered) {
          throw CategoricalScale.NotOnUnorderedException();
        }

        this.CalculateMedian();
        return this.scale[this.max];
      }
    }


    /// <summary>
    /// Gets the median of the variable.
    /// </summary>
    public object Median {
      get {
        if (!this.scale.IsOrdered) {
          throw CategoricalScale.NotOnUnorderedException();
        }

        this.CalculateMedian();
        return this.scale[this.median];
      }
    }


    /// <summary>
    /// Gets the mode of the variable.
    /// </summary>
    public object Mode {
      get {
        // Works on unordered scales as well, because it only counts how often each level occurs.
        this.CalculateMode();
        return this.scale[this.mode];
      }
    }
    #endregion


    #region Public methods
    /// <summary>
    /// Clones the variable.
    /// </summary>
    /// <returns>A clone of the variable.</returns>
    public override Variable Clone() {
      // Copies only the observations that pass the filter, so the clone has no filter and a
      // compacted index vector.
      return new CategoricalVariable(
        this, new DataVector<int>(this.indexes.GetComponents(this.Filter))
      );
    }


    /// <summary>
    /// Creates a new variable instance with access to the same data, but
    /// with the specified filter.
    /// </summary>
    /// <param name="filter">The filter to apply to the new variable.</param>
    /// <returns>
    /// A new Variable instance with access to the same data, but
    /// with the specified filter.
    /// </returns>
    public override Variable CreateView(Filter filter) {
      if (filter == null) {
        ThrowException.ArgumentNull("filter");
      }

      // Intersect the filters
      if (this.Filter != null) {
        // The new filter is combined with any existing one, so a view of a view never shows rows
        // the parent hides.
        filter = Filter.Intersection(filter, this.Filter);
      }

      // Shares the index vector with this variable. Writes through either one are visible in both.
      CategoricalVariable result = new CategoricalVariable(
        this, this.indexes
      );
      result.Filter = filter;
      return result;
    }


    /// <summary>
    /// Creates an indicator variable for the specified level.
    /// </summary>
    /// <param name="level">The level for which to create the indicator variable.</param>
    /// <returns>
    /// The indictor variable that takes the value one for observations with
    /// the specified level, and zero otherwise.
    /// </returns>
    public NumericalVariable CreateIndicatorVariable(object level) {
      // A level that is not on the scale maps to -1. That matches every missing observation, so
      // those rows get 1.0.
      int levelIndex = this.scale.GetLevelIndex(level);

      // Indicators are sized by the filtered length, and the loop maps each filtered position to
      // its stored position.
      double[] indicators = new double[this.Length];
      for (int i = 0; i < this.Length; i++) {
        if (this.indexes[this.Filter != null ? this.Filter[i] : i] == levelIndex) {
          indicators[i] = 1.0;
        }
      }

      // The name carries the level index, not the level value. For a variable "Q" and level index
      // 2 the name is "Q(2)".
      return new NumericalVariable(
        String.Format(CultureInfo.CurrentCulture, "{0}({1})", this.Name, levelIndex),
        indicators
      );
    }


    /// <summary>
    /// Creates an indicator variable for the specified level, using another level
    /// as the reference.
    /// </summary>
    /// <param name="level">The level for which to create the indicator variable.</param>
    /// <param name="referenceLevel">
    /// The level that is to be used as the reference.
    /// </param>
    /// <returns>
    /// The indictor variable that takes the value one for observations with
    /// the specified level, negative one for the reference level, and zero for
    /// observations with other levels.
    /// </returns>
    public NumericalVariable CreateIndicatorVariable(
      object level, object referenceLevel
    ) {
      int levelIndex = this.scale.GetLevelIndex(level);
      int referenceLevelIndex = this.scale.GetLevelIndex(referenceLevel);

      double[] indicators = new double[this.Length];
      for (int i = 0; i < this.Length; i++) {
        // The level is tested first, so if level and reference are the same, those rows get 1.0
        // rather than -1.0.
        if (this.indexes[i] == levelIndex) {
          indicators[i] = 1.0;
        }
        else if (this.indexes[i] == referenceLevelIndex) {
          indicators[i] = -1.0;
        }
      }

      // The name carries only the level index; the reference level does not appear in it.
      return new NumericalVariable(
        String.Format(CultureInfo.CurrentCulture, "{0}({1})", this.Name, levelIndex),
        indicators
      );
    }


    /// <summary>
    /// Gets the observation with the specified unfiltered index.
    /// </summary>
    /// <param name="index">The index of the observation to retrieve.</param>
    /// <returns>
    /// The observation with the specified unfiltered index.
    /// </returns>
    /// <remarks>
    /// <para>
    /// The info specific to this method is inherited from IVariable.
    /// </para>
    /// </remarks>
    public override object GetValueUnfiltered(int index) {
      if (index < 0 || index >= this.indexes.Length) {
        ThrowException.ArgumentOutOfRange("index");
      }

      // Reuses the parameter to hold the level index. A negative level index marks a missing
      // observation.
      index = indexes[index];
      if (index < 0) {
        return this.missingValue;
      }

      return this.scale[index];
    }


    /// <summary>
    /// Sets the observation at the specified unfiltered index.
    /// </summary>
    /// <param name="value">The value to assign to the observation.</param>
    /// <param name="index">The unfiltered index of the observation.</param>
    /// <remarks>
    /// <para>
    /// The info specific to this method is inherited from IVariable.
    /// </para>
    /// </remarks>
    public override void SetValueUnfiltered(object value, int index) {
      if (index < 0 || index >= this.indexes.Length) {
        ThrowException.ArgumentOutOfRange("index");
      }

      // A value that is not on the scale maps to -1, so assigning it stores a missing observation.
      // The cached statistics are reset afterwards.
      indexes.SetValue(this.scale.Map(value), index);
      this.ResetCalculations();
    }


    /// <summary>
    /// Determines whether the observation at the specified unfiltered index
    /// has a missing value.
    /// </summary>
    /// <param name="index">The index of the observation.</param>
    /// <returns>
    /// True if the observation is missing; otherwise false.
    /// </returns>
    /// <remarks>
    /// <para>
    /// The info specific to this method is inherited from IVariable.
    /// </para>
    /// </remarks>
    public override bool IsMissing(int index) {
      if (index < 0 || index >= indexes.Length) {
        ThrowException.ArgumentOutOfRange("index");
      }

      // Missing is defined only by a negative stored index, not by comparing with MissingValue.
      return indexes.GetValue(index) < 0;
    }


    /// <summary>
    /// Returns the index of the level for the specified observation.
    /// </summary>
    /// <param name="index">The index of the observation.</param>
    /// <returns>The index of the level for the observation.</returns>
    public int GetLevelIndex(int index) {
      if (index < 0 || index >= this.indexes.Length) {
        ThrowException.ArgumentOutOfRange("index");
      }

      // Returns a negative number for a missing observation.
      return indexes.GetValue(index);
    }


    /// <summary>
    /// Returns an enumerator that iterates through the variable.
    /// </summary>
    /// <returns>An enumerator that iterates through the variable.</returns>
    public override IEnumerator GetEnumerator() {
      // Enumerates raw level indexes over all observations, ignoring the filter. The generic
      // enumerator yields level values instead.
      return this.indexes.GetEnumerator();
    }


    /// <summary>
    /// Returns an array containing the values of elements in the variable.
    /// </summary>
    /// <returns>An array of the values of this variable.</returns>
    public override Array ToArray() {
      object[] result = new object[this.indexes.Length];
      for (int i = 0; i < this.indexes.Length; i++) {
        // Covers every observation, filtered or not. A missing observation (negative index) yields
        // the missing value.
        result[i] = this.GetValueUnfiltered(i);
      }

      return result;
    }


    /// <summary>
    /// Converts the object to a CategoricalVariable.
    /// </summary>
    /// <returns>A CategoricalVariable.</returns>
    public override CategoricalVariable ToCategoricalVariable() {
      return this;
    }


    /// <summary>
    /// Copies the entire <see cref="CategoricalVariable"/> to the specified
    /// <see cref="GeneralVector"/>.
    /// </summary>
    /// <param name="vector">
    /// The <see cref="GeneralVector"/> that is the destination of the
    /// copied <see cref="CategoricalVariable"/>.
    /// </param>
    public virtual void CopyTo(GeneralVector vector) {
      if ((Vector)null == vector) {
        ThrowException.ArgumentNull("vector");
      }

      if (vector.Length < this.Length) {
        throw new ArgumentException(Resources.GetString("cpyNoSpace"));
      }

      for (int index = 0; index < this.Length; index++) {
        // Writes raw level indexes as doubles, one per filtered position, read by raw position
        // without going through the filter.
        vector[index] = (double)this.indexes.GetValue(index);
      }
    }


    /// <summary>
    /// Returns the indexes for the levels of the variable.
    /// </summary>
    /// <returns>The indexes for the levels of the variable.</returns>
    public int[] GetLevelIndexes() {
      // Returns all stored indexes, ignoring the filter.
      return this.indexes.GetComponents();
    }


    /// <summary>
    /// Compares the specified indexes.
    /// </summary>
    /// <param name="x">The index to the first value.</param>
    /// <param name="y">The index to the second value.</param>
    /// <returns>
    /// 1 if the first value is larger than second, 0 if they are
    /// equal, and -1 if the first is smaller than the second.
    /// </returns>
    public override int Compare(int x, int y) {
      // Comparing level indexes is meaningful only on an ordered scale. In a descending scale a
      // lower index means a higher level.
      if (!this.scale.IsOrdered) {
        throw CategoricalScale.NotOnUnorderedException();
      }

      // A missing x sorts first, and two missing values are equal. A missing y has a negative
      // index, so it sorts below any valid x.
      if (this.IsMissing(x)) {
        return this.IsMissing(y) ? 0 : -1;
      }

      int xIndex = this.indexes[x];
      int yIndex = this.indexes[y];
      if (xIndex < yIndex) {
        return -1;
      }
      else if (xIndex == yIndex) {
        return 0;
      }
      else {
        return 1;
      }
    }
    #endregion


    #region Variable members
    /// <summary>
    /// Gets a value indicating whether the elements of the object can be
    /// sorted.
    /// </summary>
    /// <value>A value indicating whether the elements can be sorted.</value>
    public override bool IsSortable {
      // Sorting relies on the level order, so only ordered scales are sortable.
      get { return this.scale.IsOrdered; }
    }


    /// <summary>
    /// Gets the number of missing numericalues.
    /// </summary>
    /// <value>The number of missing numericalues.</value>
    public override int CountMissing {
      get {
        this.GetValidCount();
        // Length is the filtered length, but the count covers every stored observation, so the two
        // differ when a filter is active.
        return this.Length - this.count;
      }
    }


    /// <summary>
    /// Gets the number of valid (not missing) numericalues.
    /// </summary>
    /// <value>The number of valid (non-missing) numericalues.</value>
    public override int CountValid {
      get {
        this.GetValidCount();
        return this.count;
      }
    }


    /// <summary>
    /// Inserts the specified category at the specified position
    /// of the variable.
    /// </summary>
    /// <param name="index">The index of the element to insert.</param>
    /// <param name="value">The value to insert.</param>
    public override void Insert(int index, object value) {
      // Adding or removing observations is blocked while the variable belongs to a collection,
      // which would otherwise lose alignment with other variables.
      if (!this.CanAddRemove) {
        throw NotWhenInCollectionException();
      }

      // The index may equal the length, which appends at the end.
      if (index < 0 || index > indexes.Length) {
        ThrowException.ArgumentOutOfRange("index");
      }

      // Only values already on the scale can be inserted; the scale never grows here.
      int valueIndex = this.scale.Map(value);
      if (valueIndex < 0) {
        ThrowException.ArgumentOutOfRange("value");
      }

      // The cached statistics are reset after the insert.
      this.indexes.Insert(index, valueIndex);
      this.ResetCalculations();
    }


    /// <summary>
    /// Removes the element of the variable at the specified index.
    /// </summary>
    /// <param name="index">The index of the element to remove.</param>
    public override void RemoveAt(int index) {
      if (!this.CanAddRemove) {
        throw NotWhenInCollectionException();
      }

      if (index < 0 || index >= indexes.Length) {
        ThrowException.ArgumentOutOfRange("index");
      }

      this.indexes.RemoveAt(index);
      this.ResetCalculations();
    }
    #endregion


    #region IList<object> members
    /// <summary>
    /// Gets or sets the observation at the specified filtered index.
    /// </summary>
    public object this[int index] {
      get {
        if (index < 0 || index >= this.Length) {
          ThrowException.ArgumentOutOfRange("index");
        }

        // Get the unfiltered index
        if (this.Filter != null) {
          // Converts a filtered position to a position in the underlying storage.
          index = this.Filter[index];
        }

        // A missing observation (negative index) makes the scale indexer throw instead of
        // returning MissingValue.
        return this.scale[indexes.GetValue(index)];
      }
      set {
        if (index < 0 || index >= this.Length) {
          ThrowException.ArgumentOutOfRange("index");
        }

        // Get the unfiltered index
        if (this.Filter != null) {
          index = this.Filter[index];
        }

        // A value that is not on the scale is stored as -1, a missing observation.
        indexes.SetValue(this.scale.Map(value), index);

        // Reset the calculations
        this.ResetCalculations();
      }
    }


    /// <summary>
    /// Copies the elements of a Array to the variable, starting at a
    /// particular index.
    /// </summary>
    /// <param name="array">
    /// The one-dimensional Array that is the destination of the elements
    /// copied from the variable. The array must have zero-based indexing.
    /// </param>
    /// <param name="arrayIndex">
    /// The zero-based index in array at which copying begins.
    /// </param>
    public void CopyTo(object[] array, int arrayIndex) {
      // Copies every stored observation, ignoring the filter. The array must have room from
      // arrayIndex onward, and a missing entry makes the scale indexer throw.
      for (int i = 0; i < indexes.Length; i++) {
        array[arrayIndex + i] = this.scale[indexes.GetValue(i)];
      }
    }


    /// <summary>
    /// Searches for the specified object and returns the index of the first
    /// occurrence within the variable.
    /// </summary>
    /// <param name="item">The object to locate in the variable.</param>
    /// <returns>
    /// The index of the first occurrence object of the specified item
    /// within the variable, if found; otherwise, –1.
    /// </returns>
    public int IndexOf(object item) {
      // A value that is not on the scale maps to -1, so this can find the first missing
      // observation.
      return this.indexes.IndexOf(this.scale.Map(item), this.Filter);
    }


    /// <summary>
    /// Clears the variable.
    /// </summary>
    public override void Clear() {
      if (!this.CanAddRemove) {
        throw NotWhenInCollectionException();
      }

      this.indexes.Clear();
      this.ResetCalculations();
    }


    /// <summary>
    /// Adds an object to the variable.
    /// </summary>
    /// <param name="item">The object to add to the variable.</param>
    public void Add(object item) {
      if (!this.CanAddRemove) {
        throw NotWhenInCollectionException();
      }

      // A value that is not on the scale is appended as missing (-1), unlike Insert, which rejects
      // it.
      this.indexes.Add(this.scale.Map(item));
      this.ResetCalculations();
    }



    /// <summary>
    /// Determines whether the variable contains a specific value.
    /// </summary>
    /// <param name="item">
    /// The object to locate in the variable.
    /// </param>
    /// <returns>
    /// True if the item is found in the variable; otherwise, false.
    /// </returns>
    public bool Contains(object item) {
      // A value that is not on the scale returns false rather than matching missing observations.
      int levelIndex = this.scale.Map(item);
      if (levelIndex < 0) {
        return false;
      }

      return this.indexes.Contains(levelIndex);
    }


    /// <summary>
    /// Gets the number of elements actually contained in the variable.
    /// </summary>
    int ICollection<object>.Count {
      // Reports the filtered length.
      get { return this.Length; }
    }


    /// <summary>
    /// Gets a value indicating whether the variable is read-only.
    /// </summary>
    bool ICollection<object>.IsReadOnly {
      get { return false; }
    }


    /// <summary>
    /// Removes the first occurrence of a specific object from the variable.
    /// </summary>
    /// <param name="item">
    /// The object to remove from the variable.
    /// </param>
    /// <returns>
    /// True if the item was successfully removed from the variable; otherwise,
    /// false.
    /// </returns>
    public bool Remove(object item) {
      if (!this.CanAddRemove) {
        throw NotWhenInCollectionException();
      }

      // A value that is not on the scale maps to -1, so the first missing observation is removed.
      bool result = this.indexes.Remove(this.scale.Map(item));
      if (result) {
        this.ResetCalculations();
      }

      return result;
    }


    /// <summary>
    /// Removes all occurrences of the specified numericalue.
    /// </summary>
    /// <param name="value">
    /// The numericalue to remove.
    /// </param>
    /// <returns>The number of removed occurrences.</returns>
    public int RemoveAll(double value) {
      if (!this.CanAddRemove) {
        throw NotWhenInCollectionException();
      }

      // The double is boxed and looked up on the scale, so it matches only a level stored as a
      // boxed double.
      int result = this.indexes.RemoveAll(this.scale.Map(value));
      if (result > 0) {
        this.ResetCalculations();
      }

      return result;
    }


    /// <summary>
    /// Returns an enumerator that iterates through the variable.
    /// </summary>
    /// <returns>An enumerator that can be used to iterate through the variable.</returns>
    IEnumerator<object> IEnumerable<object>.GetEnumerator() {
      for (int i = 0; i < this.Length; i++) {
        // Translates each filtered position to its stored position before reading.
        int index = this.Filter != null ? this.Filter[i] : i;
        yield return this.GetValueUnfiltered(index);
      }
    }
    #endregion


    #region Nested types
    /// <summary>
    /// Provides the filters for a CategoricalVariable.
    /// </summary>
    public struct CategoricalFilters {
      private CategoricalVariable variable;

      /// <summary>
      /// Holds a reference, not a copy, so each filter reads the variable's indexes at the moment
      /// it is built.
      /// </summary>
      internal CategoricalFilters(CategoricalVariable variable) {
        this.variable = variable;
      }


      #region Methods
      #region Constant-based operations

      /// <summary>
      /// Creates a less than filter using a constant to compare with.
      /// </summary>
      /// <param name="value">The constant to compare with.</param>
      /// <returns>
      /// A new Filter that will filter the variable if applied.
      /// </returns>
      public Filter LessThan(object value) {
        // The result filter lists stored positions, and a filter already active on the variable is
        // not consulted.
        if (!this.variable.Scale.IsOrdered) {
          throw CategoricalScale.NotOnUnorderedException();
        }

        // The constant must be a level on the scale; anything else is rejected rather than
        // compared.
        int levelIndex = this.variable.Scale.Map(value);
        if (levelIndex < 0) {
          ThrowException.ArgumentOutOfRange("value");
        }

        DataVector<int> indexes = this.variable.indexes;

        int[] filterIndexes = new int[indexes.length];
        int filteredLength = 0;
        for (int i = 0; i < indexes.length; i++) {
          int xValue = indexes[i];

          // Apply the operation
          if (xValue >= 0 && xValue < levelIndex) {
            filterIndexes[filteredLength++] = i;
          }
        }

        // The array is sized for every observation, with only the first filteredLength entries
        // used.
        return new Filter(filterIndexes.Length, filteredLength, filterIndexes, false);
      }



      /// <summary>
      /// Creates a less than or equal to filter using a constant to compare
      /// with.
      /// </summary>
      /// <param name="value">The constant to compare with.</param>
      /// <returns>
      /// A new Filter that will filter the variable if applied.
      /// </returns>
      public Filter LessThanOrEqualTo(object value) {
        if (!this.variable.Scale.IsOrdered) {
          throw CategoricalScale.NotOnUnorderedException();
        }

        int levelIndex = this.variable.Scale.Map(value);
        if (levelIndex < 0) {
          ThrowException.ArgumentOutOfRange("value");
        }

        DataVector<int> indexes = this.variable.indexes;

        int[] filterIndexes = new int[indexes.length];
        int filteredLength = 0;
        for (int i = 0; i < indexes.length; i++) {
          int xValue = indexes[i];

          // Apply the operation
          if (xValue >= 0 && xValue <= levelIndex) {
            filterIndexes[filteredLength++] = i;
          }
        }

        return new Filter(filterIndexes.Length, filteredLength, filterIndexes, false);
      }


      /// <summary>
      /// Creates a greater than filter using a constant to compare with.
      /// </summary>
      /// <param name="value">The constant to compare with.</param>
      /// <returns>
      /// A new Filter that will filter the variable if applied.
      /// </returns>
      public Filter GreaterThan(object value) {
        if (!this.variable.Scale.IsOrdered) {
          throw CategoricalScale.NotOnUnorderedException();
        }

        // The filter compares index positions. In a descending scale a higher index means a lower
        // level.
        int levelIndex = this.variable.Scale.Map(value);
        if (levelIndex < 0) {
          ThrowException.ArgumentOutOfRange("value");
        }

        DataVector<int> indexes = this.variable.indexes;

        int[] filterIndexes = new int[indexes.length];
        int filteredLength = 0;
        for (int i = 0; i < indexes.length; i++) {
          // A missing observation has index -1, so it never exceeds a valid levelIndex and needs
          // no separate test.
          if (indexes[i] > levelIndex) {
            filterIndexes[filteredLength++] = i;
          }
        }

        return new Filter(filterIndexes.Length, filteredLength, filterIndexes, false);
      }



      /// <summary>
      /// Creates a greater than or equal to filter using a
      /// constant to compare with.
      /// </summary>
      /// <param name="value">The constant to compare with.</param>
      /// <returns>
      /// A new Filter that will filter the variable if applied.
      /// </returns>
      public Filter GreaterThanOrEqualTo(object value) {
        if (!this.variable.Scale.IsOrdered) {
          throw CategoricalScale.NotOnUnorderedException();
        }

        int levelIndex = this.variable.Scale.Map(value);
        if (levelIndex < 0) {
          ThrowException.ArgumentOutOfRange("value");
        }

        DataVector<int> indexes = this.variable.indexes;

        int[] filterIndexes = new int[indexes.length];
        int filteredLength = 0;
        for (int i = 0; i < indexes.length; i++) {
          // Missing values are negative and levelIndex is non-negative, so they are excluded
          // automatically.
          if (indexes[i] >= levelIndex) {
            filterIndexes[filteredLength++] = i;
          }
        }

        return new Filter(filterIndexes.Length, filteredLength, filterIndexes, false);
      }


      /// <summary>
      /// Creates a filter that passes values between two constants.
      /// </summary>
      /// <param name="lowerBound">
      /// The lower bound of the values to pass.
      /// </param>
      /// <param name="upperBound">
      /// The upper bound of the values to pass.
      /// </param>
      /// <returns>
      /// A new Filter that will filter the variable if applied.
      /// </returns>
      public Filter Between(
        object lowerBound, object upperBound
      ) {
        if (!this.variable.Scale.IsOrdered) {
          throw CategoricalScale.NotOnUnorderedException();
        }

        int lowerLevelIndex = this.variable.Scale.Map(lowerBound);
        if (lowerLevelIndex < 0) {
          ThrowException.ArgumentOutOfRange("lowerBound");
        }

        int upperLevelIndex = this.variable.Scale.Map(upperBound);
        if (upperLevelIndex < 0) {
          ThrowException.ArgumentOutOfRange("upperBound");
        }

        DataVector<int> indexes = this.variable.indexes;

        int[] filterIndexes = new int[indexes.length];
        int filteredLength = 0;
        for (int i = 0; i < indexes.length; i++) {
          int xValue = indexes[i];

          // Apply the operation
          if ((lowerLevelIndex <= xValue) && (xValue < upperLevelIndex)) {
            filterIndexes[filteredLength++] = i;
          }
        }

        return new Filter(filterIndexes.Length, filteredLength, filterIndexes, false);
      }


      /// <summary>
      /// Creates a filter that passes values outside of two constants.
      /// </summary>
      /// <param name="lowerBound">
      /// The lower bound of the values to block.
      /// </param>
      /// <param name="upperBound">
      /// The upper bound of the values to block.
      /// </param>
      /// <returns>
      /// A new Filter that will filter the variable if applied.
      /// </returns>
      public Filter NotBetween(
        object lowerBound, object upperBound
      ) {
        if (!this.variable.Scale.IsOrdered) {
          throw CategoricalScale.NotOnUnorderedException();
        }

        int lowerLevelIndex = this.variable.Scale.Map(lowerBound);
        if (lowerLevelIndex < 0) {
          ThrowException.ArgumentOutOfRange("lowerBound");
        }

        int upperLevelIndex = this.variable.Scale.Map(upperBound);
        if (upperLevelIndex < 0) {
          ThrowException.ArgumentOutOfRange("upperBound");
        }

        DataVector<int> indexes = this.variable.indexes;

        int[] filterIndexes = new int[indexes.length];
        int filteredLength = 0;
        for (int i = 0; i < indexes.length; i++) {
          int xValue = indexes[i];

          // Apply the operation
          if (xValue >= 0) {
            // Both bounds are blocked inclusively, so with bounds 1 and 3 only indexes 0 and 4 and
            // above pass.
            if ((lowerLevelIndex > xValue) || (xValue > upperLevelIndex)) {
              filterIndexes[filteredLength++] = i;
            }
          }
        }

        return new Filter(filterIndexes.Length, filteredLength, filterIndexes, false);
      }


      /// <summary>
      /// Creates a filter that passes instances equal to a given constant.
      /// </summary>
      /// <param name="value">
      /// The value that is to pass the filter.
      /// </param>
      /// <returns>
      /// A new Filter that will filter the variable if applied.
      /// </returns>
      public Filter EqualTo(object value) {
        // Equality has no order requirement, so this works on unordered scales too.
        int levelIndex = this.variable.Scale.Map(value);
        if (levelIndex < 0) {
          ThrowException.ArgumentOutOfRange("value");
        }

        DataVector<int> indexes = this.variable.indexes;

        int[] filterIndexes = new int[indexes.length];
        int filteredLength = 0;
        for (int i = 0; i < indexes.length; i++) {
          // levelIndex is non-negative, so missing observations never match.
          if (indexes[i] == levelIndex) {
            filterIndexes[filteredLength++] = i;
          }
        }

        return new Filter(filterIndexes.Length, filteredLength, filterIndexes, false);
      }


      /// <summary>
      /// Creates a filter that passes instances not equal to a given
      /// constant.
      /// </summary>
      /// <param name="value">
      /// The value that is to pass the filter.
      /// </param>
      /// <returns>
      /// A new Filter that will filter the variable if applied.
      /// </returns>
      public Filter NotEqualTo(object value) {
        int levelIndex = this.variable.Scale.Map(value);
        if (levelIndex < 0) {
          ThrowException.ArgumentOutOfRange("value");
        }

        DataVector<int> indexes = this.variable.indexes;

        int[] filterIndexes = new int[indexes.length];
        int filteredLength = 0;
        for (int i = 0; i < indexes.length; i++) {
          int xValue = indexes[i];
          // Missing observations are excluded explicitly, since -1 would otherwise differ from
          // every level.
          if ((xValue >= 0) && (xValue != levelIndex)) {
            filterIndexes[filteredLength++] = i;
          }
        }

        return new Filter(filterIndexes.Length, filteredLength, filterIndexes, false);
      }
      #endregion


      #region Variable-based operations
      /// <summary>
      /// Creates a less than filter using another variable to compare with.
      /// The filter will pass the value at instance i in this variable if
      /// the value at instance i is less than the value at instance i
      /// in the compared variable.
      /// </summary>
      /// <param name="variable">The variable to compare with.</param>
      /// <returns>
      /// A new IVariableFilter that will filter an 
      /// IFilterableVariable if applied.
      /// </returns>
      public Filter LessThan(
        CategoricalVariable variable
      ) {
        if (!this.variable.Scale.IsOrdered) {
          throw CategoricalScale.NotOnUnorderedException();
        }

        DataVector<int> indexes = this.variable.indexes;

        if (variable == null) {
          ThrowException.ArgumentNull("variable");
        }

        // Compares the other variable's filtered length with this variable's stored length. The
        // loop below reads both by stored position.
        if (variable.Length != indexes.length) {
          throw new DimensionMismatchException(
            DimensionType.Length, "variable", DimensionType.Length
          );
        }

        int[] filterIndexes = new int[indexes.length];
        int filteredLength = 0;
        for (int i = 0; i < indexes.length; i++) {
          int xValue = indexes[i];

          // Apply the operation
          if (xValue >= 0 && !variable.IsMissing(i)) {
            // Raw level indexes of the two variables are compared, which assumes both use the same
            // scale.
            int yValue = variable.indexes.GetValue(i);
            if (xValue < yValue) {
              filterIndexes[filteredLength++] = i;
            }
          }
        }

        return new Filter(
          filterIndexes.Length, filteredLength, filterIndexes, false
        );
      }


      /// <summary>
      /// Creates a less than or equal to filter using another
      /// variable to compare with. The filter will pass the 
      /// value at instance i in this variable if the value at
      /// instance i is less than or equal to the value at instance 
      /// i in the compared variable.
      /// </summary>
      /// <param name="variable">The variable to compare with.</param>
      /// <returns>
      /// A new IVariableFilter that will filter an 
      /// IFilterableVariable if applied.
      /// </returns>
      public Filter LessThanOrEqualTo(
        CategoricalVariable variable
      ) {
        DataVector<int> indexes = this.variable.indexes;

        if (variable == null) {
          ThrowException.ArgumentNull("variable");
        }

        if (variable.Length != indexes.length) {
          throw new DimensionMismatchException(
            DimensionType.Length, "variable", DimensionType.Length
          );
        }

        if (!this.variable.Scale.IsOrdered) {
          throw CategoricalScale.NotOnUnorderedException();
        }

        int[] filterIndexes = new int[indexes.length];
        int filteredLength = 0;
        for (int i = 0; i < indexes.length; i++) {
          int xValue = indexes[i];

          // Apply the operation
          if (xValue >= 0 && !variable.IsMissing(i)) {
            int yValue = variable.indexes.GetValue(i);
            if (xValue <= yValue) {
              filterIndexes[filteredLength++] = i;
            }
          }
        }

        return new Filter(
          filterIndexes.Length, filteredLength, filterIndexes, false
        );
      }


      /// <summary>
      /// Creates a greater than filter using another variable to
      /// compare with. The filter will pass the value at instance
      /// i in this variable if the value at instance i
      /// is greater than instance i in the compared variable.
      /// </summary>
      /// <param name="variable">The variable to compare with.</param>
      /// <returns>
      /// A new IVariableFilter that will filter an 
      /// IFilterableVariable if applied.
      /// </returns>
      public Filter GreaterThan(
        CategoricalVariable variable
      ) {
        DataVector<int> indexes = this.variable.indexes;

        if (variable == null) {
          ThrowException.ArgumentNull("variable");
        }

        if (variable.Length != indexes.length) {
          throw new DimensionMismatchException(
            DimensionType.Length, "variable", DimensionType.Length
          );
        }

        if (!this.variable.Scale.IsOrdered) {
          throw CategoricalScale.NotOnUnorderedException();
        }

        int[] filterIndexes = new int[indexes.length];
        int filteredLength = 0;
        for (int i = 0; i < indexes.length; i++) {
          // Only the other variable's missing values are tested. A missing x is -1 and can never
          // be greater than a valid y.
          if (!variable.IsMissing(i)) {
            int xValue = indexes[i];
            int yValue = variable.indexes.GetValue(i);
            if (xValue > yValue) {
              filterIndexes[filteredLength++] = i;
            }
          }
        }

        return new Filter(
          filterIndexes.Length, filteredLength, filterIndexes, false
        );
      }



      /// <summary>
      /// Creates a greater than or equal to filter using another
      /// variable to compare with. The filter will pass the
      /// value at instance i in this variable if the value
      /// at instance i is greater than or equal to the value
      /// at instance i in the compared variable.
      /// </summary>
      /// <param name="variable">The variable to compare with.</param>
      /// <returns>
      /// A new IVariableFilter that will filter an 
      /// IFilterableVariable if applied.
      /// </returns>
      public Filter GreaterThanOrEqualTo(
        CategoricalVariable variable
      ) {
        DataVector<int> indexes = this.variable.indexes;

        if (variable == null) {
          ThrowException.ArgumentNull("variable");
        }

        if (variable.Length != indexes.length) {
          throw new DimensionMismatchException(
            DimensionType.Length, "variable", DimensionType.Length
          );
        }

        if (!this.variable.Scale.IsOrdered) {
          throw CategoricalScale.NotOnUnorderedException();
        }

        int[] filterIndexes = new int[indexes.length];
        int filteredLength = 0;
        for (int i = 0; i < indexes.length; i++) {
          if (!variable.IsMissing(i)) {
            int xValue = indexes[i];
            int yValue = variable.indexes.GetValue(i);
            // A missing x has index -1 and cannot be greater than or equal to a valid y.
            if (xValue >= yValue) {
              filterIndexes[filteredLength++] = i;
            }
          }
        }

        return new Filter(
          filterIndexes.Length, filteredLength, filterIndexes, false
        );
      }


      /// <summary>
      /// Creates a filter that passes values between the values of two
      /// variables.
      /// </summary>
      /// <param name="lowerBound">
      /// A variable holding the values of the lower bounds to use.
      /// </param>
      /// <param name="upperBound">
      /// A variable holding the values of the upper bounds to use.
      /// </param>
      /// <returns>
      /// A new IVariableFilter that will filter an 
      /// IFilterableVariable if applied.
      /// </returns>
      public Filter Between(
        CategoricalVariable lowerBound,
        CategoricalVariable upperBound
      ) {
        DataVector<int> indexes = this.variable.indexes;

        if (lowerBound == null) {
          ThrowException.ArgumentNull("lowerBound");
        }

        if (upperBound == null) {
          ThrowException.ArgumentNull("upperBound");
        }

        if (lowerBound.Length != indexes.length) {
          throw new DimensionMismatchException(
            DimensionType.Length, "lowerBound", DimensionType.Length
          );
        }

        if (upperBound.Length != indexes.length) {
          throw new DimensionMismatchException(
            DimensionType.Length, "upperBound", DimensionType.Length
          );
        }

        if (!this.variable.Scale.IsOrdered) {
          throw CategoricalScale.NotOnUnorderedException();
        }

        int[] filterIndexes = new int[indexes.length];
        int filteredLength = 0;
        for (int i = 0; i < indexes.length; i++) {
          // Both bounds are inclusive here, unlike the constant form, whose upper bound is
          // exclusive. A missing x is -1 and is below any valid lower bound.
          if (!lowerBound.IsMissing(i) && !upperBound.IsMissing(i)) {
            int xValue = indexes[i];
            if (
              (lowerBound.indexes.GetValue(i) <= xValue)
              && (xValue <= upperBound.indexes.GetValue(i))
            ) {
              filterIndexes[filteredLength++] = i;
            }
          }
        }

        return new Filter(
          filterIndexes.Length, filteredLength, filterIndexes, false
        );
      }


      /// <summary>
      /// Creates a filter that blocks values between the values of two
      /// variables.
      /// </summary>
      /// <param name="lowerBound">
      /// A variable holding the values of the lower bounds to use.
      /// </param>
      /// <param name="upperBound">
      /// A variable holding the values of the upper bounds to use.
      /// </param>
      /// <returns>
      /// A new IVariableFilter that will filter an 
      /// IFilterableVariable if applied.
      /// </returns>
      public Filter NotBetween(
        CategoricalVariable lowerBound,
        CategoricalVariable upperBound
      ) {
        DataVector<int> indexes = this.variable.indexes;

        if (lowerBound == null) {
          ThrowException.ArgumentNull("lowerBound");
        }

        if (upperBound == null) {
          ThrowException.ArgumentNull("upperBound");
        }

        if (lowerBound.Length != indexes.length) {
          throw new DimensionMismatchException(
            DimensionType.Length, "lowerBound", DimensionType.Length
          );
        }

        if (upperBound.Length != indexes.length) {
          throw new DimensionMismatchException(
            DimensionType.Length, "upperBound", DimensionType.Length
          );
        }

        if (!this.variable.Scale.IsOrdered) {
          throw CategoricalScale.NotOnUnorderedException();
        }

        int[] filterIndexes = new int[indexes.length];
        int filteredLength = 0;
        for (int i = 0; i < indexes.length; i++) {
          if (!lowerBound.IsMissing(i) && !upperBound.IsMissing(i)) {
            int xValue = indexes[i];
            // Needed because a missing x (-1) would otherwise count as below the lower bound and
            // pass.
            if (xValue >= 0) {
              if (
                (lowerBound.indexes.GetValue(i) > xValue)
                || (xValue > upperBound.indexes.GetValue(i))
              ) {
                filterIndexes[filteredLength++] = i;
              }
            }
          }
        }

        return new Filter(
          filterIndexes.Length, filteredLength, filterIndexes, false
        );
      }


      /// <summary>
      /// Creates a filter that passes instances equal to the values
      /// of another variable.
      /// </summary>
      /// <param name="variable">
      /// The variable to compare with.
      /// </param>
      /// <returns>
      /// A new IVariableFilter that will filter an 
      /// IFilterableVariable if applied.
      /// </returns>
      public Filter EqualTo(
        CategoricalVariable variable
      ) {
        DataVector<int> indexes = this.variable.indexes;

        if (variable == null) {
          ThrowException.ArgumentNull("variable");
        }

        if (variable.Length != indexes.length) {
          throw new DimensionMismatchException(
            DimensionType.Length, "variable", DimensionType.Length
          );
        }

        int[] filterIndexes = new int[indexes.length];
        int filteredLength = 0;
        for (int i = 0; i < indexes.length; i++) {
          if (!variable.IsMissing(i)) {
            // The other variable is known not to be missing, so a missing x (-1) cannot be equal
            // to it.
            if (indexes[i] == variable.indexes.GetValue(i)) {
              filterIndexes[filteredLength++] = i;
            }
          }
        }

        return new Filter(
          filterIndexes.Length, filteredLength, filterIndexes, false
        );
      }


      /// <summary>
      /// Creates a filter that passes instances not equal to the
      /// values of another variable.
      /// </summary>
      /// <param name="variable">
      /// The variable to compare with.
      /// </param>
      /// <returns>
      /// A new IVariableFilter that will filter an 
      /// IFilterableVariable if applied.
      /// </returns>
      public Filter NotEqualTo(
        CategoricalVariable variable
      ) {
        DataVector<int> indexes = this.variable.indexes;

        if (variable == null) {
          ThrowException.ArgumentNull("variable");
        }

        if (variable.Length != indexes.length) {
          throw new DimensionMismatchException(
            DimensionType.Length, "variable", DimensionType.Length
          );
        }

        int[] filterIndexes = new int[indexes.length];
        int filteredLength = 0;
        for (int i = 0; i < indexes.length; i++) {
          if (!variable.IsMissing(i)) {
            int xValue = indexes[i];
            // Both sides must be present; otherwise a missing x would be unequal to every level.
            if (xValue >= 0 && xValue != variable.indexes.GetValue(i)) {
              filterIndexes[filteredLength++] = i;
            }
          }
        }


        return new Filter(
          filterIndexes.Length, filteredLength, filterIndexes, false
        );
      }
      #endregion


      #region Other filters

      /// <summary>
      /// Creates a filter that passes values that are not null.
      /// </summary>
      /// <returns>
      /// A new Filter that will filter the variable if applied.
      /// </returns>
      public Filter NotMissing() {
        DataVector<int> indexes = this.variable.indexes;

        int[] filterIndexes = new int[indexes.length];
        int filteredLength = 0;
        for (int i = 0; i < indexes.length; i++) {
          // Tests the stored index, not MissingValue.
          if (indexes[i] >= 0) {
            filterIndexes[filteredLength++] = i;
          }
        }

        return new Filter(
          filterIndexes.Length, filteredLength, filterIndexes, false
        );
      }


      /// <summary>
      /// Creates a filter that holds all values on which a specified
      /// predicate evaluates to true.
      /// </summary>
      /// <param name="predicate">
      /// The predicate function to use when evaluating
      /// whether a value should pass the filter.
      /// </param>
      /// <returns>
      /// A new Filter that will filter the variable if applied.
      /// </returns>
      public Filter Find(Predicate<object> predicate) {
        if (predicate == null) {
          ThrowException.ArgumentNull("predicate");
        }

        DataVector<int> indexes = this.variable.indexes;

        int[] filterIndexes = new int[indexes.length];
        int filteredLength = 0;
        for (int i = 0; i < indexes.length; i++) {
          // A missing observation (negative index) makes the scale indexer throw before the
          // predicate is called.
          if (predicate(this.variable.Scale[indexes[i]])) {
            filterIndexes[filteredLength++] = i;
          }
        }

        return new Filter(
          filterIndexes.Length, filteredLength, filterIndexes, false
        );
      }
      #endregion
      #endregion
    }
    #endregion
  }
}
