using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace Extreme.Statistics
{
	/// <summary>
	/// Represents a unique identifier for each case in a <see cref="Dataset" />.
	/// </summary>
	/// <typeparam name="T">The type of the unique identifier.</typeparam>
	/// <remarks>
	/// <para>A key variable can be used to relate one <see cref="Dataset" /> to another.</para>
	/// </remarks>
	public class KeyVariable<T> : Variable, IList<T>, ICollection<T>, IEnumerable<T>
	{
		private object missingValue;
		private DataVector<T> data;

		/// <summary>
		/// The default key has no stored data; each case's key is its position in the collection.
		/// </summary>
		internal static KeyVariable<int> GetDefaultKeyVariable(VariableCollection collection)
		{
			return new DefaultKeyVariable(collection);
		}

		#region Internal constructor
		/// <summary>
		/// Creates a copy of the variable reusing its data.
		/// </summary>
		private KeyVariable(KeyVariable<T> variable, DataVector<T> data) : base(variable.Name)
		{
			this.data = data;
			this.missingValue = variable.missingValue;
			this.Aggregator = variable.Aggregator;
		}
		#endregion
		
		#region Constructors
		/// <summary>
		/// Leaves data null, so subclasses built this way must not use members that read it.
		/// </summary>
		internal KeyVariable(string name) : base(name)
		{
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="KeyVariable{T}" /> class with the specified data,
		/// using the "Key" name.
		/// </summary>
		/// <param name="dataArray">Data for the variable.</param>
		public KeyVariable(ICollection<T> dataArray) : this("Key", dataArray)
		{}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="KeyVariable{T}" /> class with the specified
		/// name and data.
		/// </summary>
		/// <param name="name">Name of the variable.</param>
		/// <param name="dataArray">Data for the variable.</param>
		public KeyVariable(string name, ICollection<T> dataArray) : base(name)
		{
			if (dataArray == null)
			{
				ThrowException.ArgumentNull("dataArray");
			}
			data = new DataVector<T>(dataArray);
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="KeyVariable{T}" /> class with the specified
		/// name and data.
		/// </summary>
		/// <param name="name">Name of the variable.</param>
		/// <param name="column">Data for the variable.</param>
		public KeyVariable(string name, DataColumn column) : base(name)
		{
			if (column == null)
			{
				ThrowException.ArgumentNull("column");
			}
			// Needs the column to belong to a table; a standalone column has a null Table.
			DataRowCollection rows = column.Table.Rows;
			
			data = new DataVector<T>(rows.Count);
			for (int i = 0; i < data.Length; i++)
			{
				// The cast is an unboxing cast, so the column's type must match T exactly; DBNull
				// values make it throw.
				data[i] = (T)rows[i][column];
			}
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="KeyVariable{T}" /> class with the specified data,
		/// using the <see cref="DataColumn.Caption" /> of <paramref name="column"/> as the name of the variable.
		/// </summary>
		/// <param name="column"><see cref="DataColumn" /> containing the data for the variable.</param>
		public KeyVariable(DataColumn column) : this(column == null ? null : column.Caption, column)
		{
		}
		#endregion
		#region Overriden properties
		#region MissingValue
		/// <summary>
		/// Gets or sets the missing value tag for this variable.
		/// </summary>
		/// <value>
		/// <para>The missing value for this variable.</para>
		/// <para>The default value is <b>null</b> (<b>Nothing</b> in Visual Basic).</para>
		/// </value>
		/// <remarks>
		/// <para>Values equal to the missing value tag are excluded from all calculations on the variable,
		///   like <see cref="Minimum" />,
		///   <see cref="Maximum" />, <see cref="Mean" />, <see cref="Variance" />, <see cref="StandardDeviation" />,
		///   etc. When a <see cref="Dataset" /> is saved in SPSS .sav format, the missing value tag is converted
		///   to a valid tag.</para>
		/// </remarks>
		public override object MissingValue {
			get { return missingValue; }
			// The cast rejects values of another type; for value types a null value throws as
			// well.
			set { missingValue = (T)value; }
		}
		#endregion
		#region CountMissing
		/// <summary>
		/// Gets the number of missing values for this variable.
		/// </summary>
		/// <value>The number of missing values.</value>
		public override int CountMissing {
			// Keys are always treated as present, so this stays 0 and CountValid equals Length.
			get { return 0; }
		}
		#endregion
		#region CountValid
		/// <summary>
		/// Gets the number of valid values for this variable.
		/// </summary>
		/// <value>The number of valid values.</value>
		public override int CountValid {
			get { return Length; }
		}
		#endregion
		
		/// <summary>
		/// Gets the unfiltered length.
		/// </summary>
		protected override int UnfilteredLength {
			get { return this.data.Length; }
		}
		#endregion

		#region Overriden methods
		/// <summary>
		/// Returns the unfiltered value at the specific index.
		/// </summary>
		/// <param name="index">Index of the value to retrieve.</param>
		/// <returns>The value at <paramref name="index" />.</returns>
		/// <remarks>
		/// <para>This method does not take filtering into account.
		/// </para>
		/// </remarks>
		public override object GetValueUnfiltered(int index) {
			return data[index];
		}

		/// <summary>
		/// Set the value at the specified index. This method is not supported for parametrized variables.
		/// </summary>
		/// <param name="value">The new value.</param>
		/// <param name="index">Index of the value to set.</param>
		public override void SetValueUnfiltered(object value, int index) {
			ThrowException.InvalidOperation();
		}

		/// <summary>
		/// Clones the variable, i.e. create a copy of the variable with the same settings.
		/// </summary>
		/// <returns>A clone of the variable.</returns>
		/// <remarks>The returned variable is not part of any <see cref="Dataset" /> and is
		/// not assigned a <see cref="Filter" />.</remarks>
		public override Variable Clone()
		{
			// The clone keeps only the values that pass the current filter, so it needs no filter
			// of its own.
			return new KeyVariable<T>(this, new DataVector<T>(data.GetComponents(this.Filter)));
		}
		
		/// <summary>
		/// Creates a view of the variable.
		/// </summary>
		/// <param name="filter">The filter for the view.</param>
		/// <returns>A view on this instance</returns>
		/// <exception cref="ArgumentNullException"><paramref name="filter" /> is <c>null</c>.</exception>
		public override Variable CreateView(Filter filter)
		{
			if (filter == null)
			{
				ThrowException.ArgumentNull("filter");
			}
			// Combining with the existing filter keeps a view of a view within the outer view's
			// cases.
			if (this.Filter != null)
			{
				filter = Extreme.Statistics.Filter.Intersection(filter, this.Filter);
			}
			// The view shares storage, so later changes to the data are visible through both.
			KeyVariable<T> view = new KeyVariable<T>(this, this.data);
			view.Filter = filter;
			return view;
		}
		#region IsMissing
		/// <summary>
		/// Determines whether the data value at a specific index equals the missing tag.
		/// </summary>
		/// <param name="index">Index of the data value to check.</param>
		/// <returns><c>true</c> if the data value equals the missing tag, otherwise <c>false</c>.</returns>
		/// <exception cref="ArgumentOutOfRangeException">
		/// <paramref name ="index" /> is less than zero or greater than or 
		/// equal to the length of the vector.
		/// </exception>
		public override bool IsMissing(int index) {
			// Checks against the unfiltered length, so this index ignores the filter.
			if (index < 0 || index >= data.Length)
			{
				ThrowException.ArgumentOutOfRange("index");
			}
			T value = data.GetValue(index);
			// With no tag, only null values count as missing; for value types nothing is missing.
			if (missingValue == null)
			{
				return value == null;
			}
			// Prefers the typed comparison to avoid boxing; otherwise falls back to object.Equals.
			if (missingValue is IEquatable<T>)
			{
				return ((IEquatable<T>)missingValue).Equals(value);
			}
			else
			{
				return object.Equals(value, missingValue);
			}
		}

		#endregion
		/// <summary>
		/// Creates a new <see cref="CategoricalVariable" /> instance from the values of
		/// this variable.
		/// </summary>
		/// <returns>A new <see cref="CategoricalVariable" /> whose categories consist of distinct values
		/// in this instance.</returns>
		public override CategoricalVariable ToCategoricalVariable() {
			// Uses every stored value and ignores the filter.
			return new CategoricalVariable(Name, data.GetComponents());
		}
		
		/// <summary>
		/// Creates a new <see cref="System.Array" /> whose values are copied from this variable.
		/// </summary>
		/// <returns>
		/// A new <see cref="System.Array" /> of the same length as this instance that contains
		/// copies of the data values in
		/// this variable.</returns>
		/// <remarks>The values in the returned array are not sorted in any way.</remarks>
		public override System.Array ToArray() {
			return data.GetComponents();
		}
		#endregion

		#region Vector methods

		#region IndexOf
		/// <summary>
		/// Returns the index of
		/// the first occurrence of the specified value in the variable, or a negative value
		/// if the specified value does not occur.
		/// </summary>
		/// <param name="item">The value to search for.</param>
		/// <returns>The index of the first occurrence of <paramref name="item" /> in the variable,
		/// or a negative value if <paramref name="item" /> does not occur.</returns>
		/// <remarks>
		/// <para>This method also uses the current filter.</para>
		/// </remarks>
		public int IndexOf(T item)
		{
			return data.IndexOf(item, this.Filter);
		}
		#endregion

		#region Insert
		/// <summary>
		/// Insert a value at the given index.
		/// </summary>
		/// <param name="index">Index at which to insert.</param>
		/// <param name="value">The new value.</param>
		/// <remarks>
		/// <para>The index takes the current filter into account.</para>
		/// </remarks>
		/// <exception cref="ArgumentOutOfRangeException">
		/// <para><paramref name="index" /> is greater than the length of the variable.</para>
		/// </exception>
		public override void Insert(int index, object value)
		{
			// Throws when CanAddRemove is true, the opposite of the typed Insert below.
			if (this.CanAddRemove)
			{
				throw NotWhenInCollectionException();
			}
			// Index equal to the length is allowed and appends at the end.
			if (index < 0 || index > data.Length)
			{
				ThrowException.ArgumentOutOfRange("index");
			}
			data.Insert(index, (T)value);
		}
		#endregion

		#region RemoveAt
		/// <summary>
		/// Removes the value at the given index.
		/// </summary>
		/// <param name="index">Index of the element to remove.</param>
		/// <remarks>
		/// <para>The index takes the current filter into account.</para>
		/// </remarks>
		/// <exception cref="ArgumentOutOfRangeException">
		/// <para><paramref name="index" /> is greater than the length of the variable.</para>
		/// </exception>
		public override void RemoveAt(int index)
		{
			if (this.CanAddRemove)
			{
				throw NotWhenInCollectionException();
			}
			if (index < 0 || index >= data.Length)
			{
				ThrowException.ArgumentOutOfRange("index");
			}
			data.RemoveAt(index);
		}
		#endregion

		/// <summary>
		/// Gets or sets the value at the specified index.
		/// </summary>
		/// <param name="index">Zero-based index into the variable.</param>
		/// <returns>The value of variable at the specified index.</returns>
		/// <remarks>
		/// <para>The index takes the current filter into account.</para>
		/// </remarks>
		/// <exception cref="ArgumentOutOfRangeException">
		/// <para><paramref name="index" /> is greater than the length of the variable.</para>
		/// </exception>
		public virtual T this[int index] {
			get {
				if (index < 0 || index >= data.Length)
				{
					ThrowException.ArgumentOutOfRange("index");
				}
				return data[index];
			}
			set
			{
				if (index < 0 || index >= data.Length)
				{
					ThrowException.ArgumentOutOfRange("index");
				}
				#region Check to see if the key is already in the collection
				// Skips the check when the key is rewritten with its own value, so that it is not
				// taken as a duplicate.
				T oldValue = data[index];
				if (!EqualityComparer<T>.Default.Equals(oldValue, value) && data.Contains(value))
				{
					throw new ArgumentException("The key already exists.");
				}
				#endregion
				data[index] = value;
			}
		}
		#endregion
		#region IList<T> Members

		#region Add
		/// <summary>
		/// Adds the specified data value to the end of the variable.
		/// </summary>
		/// <param name="item">The data to add.</param>
		public void Add(T item)
		{
			if (CanAddRemove)
			{
				throw NotWhenInCollectionException();
			}
			data.Add(item);
		}
		#endregion

		#region Clear
		/// <summary>
		/// Removes all values from the variable.
		/// </summary>
		public override void Clear()
		{
			if (CanAddRemove)
			{
				throw NotWhenInCollectionException();
			}
			data.Clear();
		}
		#endregion

		#region Contains
		/// <summary>
		/// Determines whether the variable contains a specific value.
		/// </summary>
		/// <param name="item">The data to find.</param>
		/// <returns><b>true</b> if the <see cref="Variable{T}" /> contains the specific data value;
		/// otherwise, <b>false</b>.</returns>
		public bool Contains(T item)
		{
			// Searches all stored values and ignores the filter.
			return data.Contains(item);
	}
		#endregion

		#region Remove
		/// <summary>
		/// Removes the first occurrence of the specified data value from the variable.
		/// </summary>
		/// <param name="item">The data to remove</param>
		/// <returns><b>true</b> if <paramref name="item" /> is successfully removed; 
		/// otherwise, <b>false</b>. This method also returns <b>false</b> if <paramref name="item" />
		/// is not found in the variable.</returns>
		public bool Remove(T item)
		{
			if (CanAddRemove)
			{
				throw NotWhenInCollectionException();
			}
			// Derived statistics are reset only when something was actually removed.
			bool removed = data.Remove(item);
			if (removed)
			{
				ResetCalculations();
			}
			return removed;
		}
		
		/// <summary>
		/// Removes all occurrences of the specified value from the variable, and
		/// returns the number of items removed.
		/// </summary>
		/// <param name="item">The data to remove.</param>
		/// <returns>The number of occurrences of <paramref name="item" /> that were removed.</returns>
		public int RemoveAll(T item)
		{
			if (CanAddRemove)
			{
				throw NotWhenInCollectionException();
			}
			int count = data.RemoveAll(item);
			if (count > 0)
			{
				ResetCalculations();
			}
			return count;
		}
		#endregion
		#endregion
		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			return data.GetEnumerator();
		}
		#endregion
		#region ICollection<T> Members
		#region Insert
		/// <summary>
		/// Inserts an item to the variable at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index at which to insert the value.</param>
		/// <param name="item">The object to insert into the variable.</param>
		public void Insert(int index, T item)
		{
			// The guard here matches Variable's own: insertion is refused while CanAddRemove is
			// false, that is while the variable is in a collection.
			if (!CanAddRemove)
			{
				throw NotWhenInCollectionException();
			}
			if (index < 0 || index > data.Length)
			{
				ThrowException.ArgumentOutOfRange("index");
			}
			data.Insert(index, item);
		}
		#endregion

		#region CopyTo
		/// <summary>
		/// Copies the variable's data to a compatible one-dimensional array,
		/// starting at the specified index of the target array.
		/// </summary>
		/// <param name="array">The one-dimensional <see cref="System.Array"/> that
		/// is the destination of the elements copied from the variable.
		/// The <see cref="System.Array" /> must have zero-based indexing.</param>
		/// <param name="arrayIndex">The zero-based index in <paramref name="array" /> at which
		/// copying begins.</param>
		/// <remarks>
		/// <para>
		/// This operation uses the current filter.
		/// </para>
		/// </remarks>
		/// <exception cref="ArgumentNullException">
		/// <para><paramref name="array" /> is <c>null</c>.</para>
		/// </exception>
		/// <exception cref="ArgumentOutOfRangeException">
		/// <para><paramref name="arrayIndex" /> is less than zero.</para>
		/// </exception>
		/// <exception cref="ArgumentException">
		/// <para>The number of values in the <see cref="Variable{T}" /> is greater than the available
		/// space from <paramref name="arrayIndex" /> to the end of the destination array.</para>
		/// </exception>
		public void CopyTo(T[] array, int arrayIndex)
		{
			if (array == null)
			{
				ThrowException.ArgumentNull("array");
			}
			if (arrayIndex < 0)
			{
				ThrowException.ArgumentOutOfRange("arrayIndex");
			}
			// The room needed is based on the filtered Length, and only the filtered values are
			// copied.
			if (arrayIndex + this.Length > array.Length)
			{
				throw Extreme.Mathematics.Vector.NotLongEnough("array");
			}
			Array.Copy(data.GetComponents(this.Filter), 0, array, arrayIndex, this.Length);
		}

		#endregion
		
		#region Count
		/// <summary>
		/// The filtered Length, consistent with CountValid.
		/// </summary>
		int ICollection<T>.Count {
			get { return Length; }
		}
		#endregion
		#region IsReadOnly
		bool ICollection<T>.IsReadOnly {
			get { return false; }
		}
		#endregion
		#endregion
		#region IEnumerable<T> Members

		System.Collections.Generic.IEnumerator<T> System.Collections.Generic.IEnumerable<T>.GetEnumerator() {
			return data.GetEnumerator();
		}
		#endregion
		#region IEnumerable Members

		/// <summary>
		/// Gets an enumerator to enumerate the elements of the variable.
		/// </summary>
		/// <returns>An enumerator that can be used to enumerate the data in this
		/// <see cref="Variable" />.</returns>
		public override System.Collections.IEnumerator GetEnumerator() {
			return data.GetEnumerator();
		}
		#endregion
		
		/// <summary>
		/// Nothing is stored; values are computed from the number of observations in the
		/// collection.
		/// </summary>
		private class DefaultKeyVariable : KeyVariable<int>
		{
			private VariableCollection collection;
			
			public DefaultKeyVariable(VariableCollection collection) : this("Key", collection)
			{}
			
			public DefaultKeyVariable(string name, VariableCollection collection) : base(name)
			{
				this.collection = collection;
			}
			
			public override int this[int index] {
				get {
					// Bounds come from the observation count, so the range follows the collection
					// as it grows.
					if (index < 0 || index >= this.collection.Observations.Count)
					{
						ThrowException.ArgumentOutOfRange("index");
					}
					// The key is the index itself, e.g. case 5 has key 5.
					return index;
				}
				set {
					// Computed keys cannot be assigned.
					ThrowException.InvalidOperation();
				}
			}
		}
	}

	/// <summary>
	/// Represents a variable that is a unique identifier for each case.
	/// </summary>
	/// <remarks>
	/// <para>A key variable can be used to relate one <see cref="Dataset" /> to another.</para>
	/// </remarks>
	public class KeyVariable : KeyVariable<object>
	{
		#region Static utility methods
		/// <summary>
		/// Copies in enumeration order, so the array length equals Count.
		/// </summary>
		private static object[] ToArray(ICollection data)
		{
			object[] dataArray = new object[data.Count];
			int i = 0;
			foreach (object datum in data)
			{
				dataArray[i++] = datum;
			}
			return dataArray;
		}
		#endregion
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="KeyVariable" /> class with the 
		/// specified data, using the "Key" name.
		/// </summary>
		/// <param name="dataArray">Data for the variable.</param>
		public KeyVariable(ICollection dataArray) : base(ToArray(dataArray))
		{}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="KeyVariable" /> class with the 
		/// specified name and data.
		/// </summary>
		/// <param name="name">Name of the variable.</param>
		/// <param name="dataArray">Data for the variable.</param>
		public KeyVariable(string name, ICollection dataArray) : base(name, ToArray(dataArray))
		{
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="KeyVariable" /> class with the specified
		/// name and data.
		/// </summary>
		/// <param name="name">Name of the variable.</param>
		/// <param name="column">Data for the variable.</param>
		public KeyVariable(string name, DataColumn column) : base(name, column)
		{
		}
		
		/// <summary>
		/// Initializes a new instance of the KeyVariable class with the specified data,
		/// using the <see cref="DataColumn.Caption" /> of <paramref name="column"/> as the name of the variable.
		/// </summary>
		/// <param name="column"><see cref="DataColumn" /> containing the data for the variable.</param>
		public KeyVariable(DataColumn column) : base(column)
		{
		}
		#endregion
	}
}
