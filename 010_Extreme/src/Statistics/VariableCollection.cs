using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Reflection;

namespace Extreme.Statistics
{
  /// <summary>
  /// Represents a collection of variables in which their statistical data is stored.
  /// </summary>
  [SuppressMessage("Microsoft.MSInternal", "CA908:AvoidTypesThatRequireJitCompilationInPrecompiledAssemblies")]
  public class VariableCollection : Collection<Variable>, IList, ICollection, IList<Variable>, ICollection<Variable>, IEnumerable<Variable>
  {
    #region Fields

    /// <summary>
    /// rows is the filtered and sorted view of the observations and realRows is the unfiltered one.
    /// Filter length checks compare against realRows, while index checks for reading rows use rows.
    /// </summary>
    private Model      model;
    /// <summary>
    /// Add throws once Count reaches this limit, so 0 makes the collection refuse all additions.
    /// </summary>
    private int        maximumItems = int.MaxValue;
    private Filter     baseSort;
    private Filter     activeFilter;
    private Filter     activeSort;
    private SortStatus sortStatus;
    private Variable   activeKey;
    private ObservationCollection rows;
    private ObservationCollection realRows;
    private bool       allowVariablesOfDifferentSize;

    private PropertyDescriptorCollection properties;
    #endregion
    #region Construction

    internal VariableCollection(int maxItems)
    {
      model = Model.Default;
      // Only this internal constructor turns on mixed lengths; the public constructors leave it
      // false, so Add and AddRange then insist on equal lengths.
      allowVariablesOfDifferentSize = true;
      maximumItems = maxItems;
      rows = new ObservationCollection(this, false);
      realRows = new ObservationCollection(this, true);
    }

    internal VariableCollection(Model model, int maxItems)
    {
      this.model = model;
      maximumItems = maxItems;
      rows = new ObservationCollection(this, false);
      realRows = new ObservationCollection(this, true);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="T:VariableCollection"/> class.
    /// </summary>
    public VariableCollection()
      : base()
    {
      rows = new ObservationCollection(this, false);
      realRows = new ObservationCollection(this, true);
    }


    /// <summary>
    /// Initializes a new instance of the <see cref="T:VariableCollection"/> class containing
    /// all columns of the given <see cref="System.Data.DataTable"/>.
    /// </summary>
    /// <param name="dataTable">A <see cref="System.Data.DataTable"/> used to create the variables.</param>
    public VariableCollection(DataTable dataTable, IFormatProvider provider)
      :
      this()
    {
      if (object.ReferenceEquals(dataTable, null))
      {
        throw new ArgumentNullException("dataTable");
      }

      AddRange(dataTable, provider);
    }

    /// <overloads>
    /// Initializes a new instance of the <see cref="T:Extreme.Statistics.VariableCollection"/> class.
    /// </overloads>
    /// <summary>
    /// Initializes a new instance of the <see cref="T:VariableCollection"/> class containing
    /// all columns of the given <see cref="System.Data.DataTable"/>.
    /// </summary>
    /// <param name="dataTable">A <see cref="System.Data.DataTable"/> used to create the variables.</param>
    public VariableCollection(DataTable dataTable)
      :
      this(dataTable, CultureInfo.CurrentCulture)
    {
    }

    /// <overloads>
    /// Initializes a new instance of the <see cref="T:VariableCollection"/> class.
    /// </overloads>
    /// <summary>
    /// Initializes a new instance of the <see cref="T:VariableCollection"/> class that contains
    /// all specified <see cref="Extreme.Statistics.Variable"/> collections.
    /// </summary>
    /// <param name="variables">An array of <see cref="Extreme.Statistics.Variable"/> objects to add.</param>
    /// <seealso cref="T:Extreme.Statistics.Variable"/>
    public VariableCollection(params Variable[] variables)
      :
      this()
    {
      AddRange(variables);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="T:VariableCollection"/> class containing
    /// all columns of the given <see cref="System.Data.IDataReader"/>.
    /// </summary>
    /// <param name="reader">A <see cref="System.Data.IDataReader"/> used 
    /// to create the variables.</param>
    public VariableCollection(IDataReader reader, IFormatProvider provider)
      :
      this()
    {
      if (object.ReferenceEquals(reader, null))
      {
        throw new ArgumentNullException("reader");
      }

      DataTable dt = GetDataTableFromDataReader(reader);
      AddRange(dt, provider);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="T:VariableCollection"/> class containing
    /// all columns of the given <see cref="System.Data.IDataReader"/>.
    /// </summary>
    /// <param name="reader">A <see cref="System.Data.IDataReader"/> used 
    /// to create the variables.</param>
    public VariableCollection(IDataReader reader)
      :
      this(reader, CultureInfo.CurrentCulture)
    {
    }

    #endregion
    #region Methods

    /// <summary>
    /// Without an active key the key is read as a row position, and a value that cannot convert to
    /// Int32 becomes ArgumentOutOfRangeException. With an active key, T must match the key
    /// variable's element type or the cast throws InvalidCastException.
    /// </summary>
    internal int GetIndex<T>(T key)
    {
      int index;

      if (activeKey == null)
      {
        try
        {
          index = Convert.ToInt32(key, CultureInfo.CurrentCulture);
        }
        catch (InvalidCastException exception)
        {
          throw new ArgumentOutOfRangeException("key", exception);
        }
      }
      else
      {
        // Find the index of the value
        index = ((KeyVariable<T>)activeKey).IndexOf(key);
        if (index == -1)
        {
          throw new ArgumentOutOfRangeException("key");
        }
        return index;
      }

      return index;
    }

    private IList<Variable> InnerList
    {
      get { return base.Items; }
    }

    private IList<Variable> SyncList
    {
      get { return base.Items; }
    }

    ///<summary>
    ///Replaces the element at the specified index.
    ///</summary>
    ///<param name="index">The zero-based index of the element to replace.</param>
    ///<param name="item">The new value for the element at the specified index. The value can be null for reference types.</param>
    ///<exception cref="T:System.ArgumentOutOfRangeException"><paramref name="index"></paramref> is less than zero.-or-<paramref name="index"></paramref> is greater than <see cref="P:System.Collections.ObjectModel.Collection`1.Count"></see>. </exception>
    ///<exception cref="T:System.NotSupportedException">The <see cref="T:System.Collections.ObjectModel.Collection`1"></see> is read-only. </exception>
    protected override void SetItem(int index, Variable item)
    {
      if (object.ReferenceEquals(item, null))
      {
        throw new ArgumentNullException("item");
      }

      base.SetItem(index, item);
    }


    /// <summary>
    /// The reader is read to the end, so it cannot be reused afterwards. Columns are typed from
    /// GetFieldType, and that type later decides which Variable kind AddRange creates.
    /// </summary>
    private static DataTable GetDataTableFromDataReader(IDataReader reader)
    {
      // Create a table with the columns of the reader.
      DataTable dataTable = new DataTable();
      for (int i = 0; i < reader.FieldCount; i++)
      {
        dataTable.Columns.Add(reader.GetName(i), reader.GetFieldType(i));
      }

      // Add the rows (data) to the table.
      while (reader.Read())
      {
        DataRow row = dataTable.NewRow();
        // The row is attached before its fields are filled; the values are then written through
        // the row, which is already part of the table.
        dataTable.Rows.Add(row);

        for (int i = 0; i < dataTable.Columns.Count; i++)
        {
          row[i] = reader.GetValue(i);
        }
      }

      return dataTable;
    }
    #endregion
    #region IList<Variable> Members

    /// <summary>
    /// Adds a <see cref="Extreme.Statistics.Variable"/> to the end
    /// of this <see cref="Extreme.Statistics.VariableCollection"/>.
    /// </summary>
    /// <param name="variable">The <see cref="Extreme.Statistics.Variable"/> object to be 
    /// added to the end of this <see cref="Extreme.Statistics.VariableCollection"/>.</param>
    /// <returns>The <see cref="Extreme.Statistics.Variable"/> added to the end of this
    /// <see cref="Extreme.Statistics.VariableCollection"/>.</returns>
    public Variable Add(Variable variable)
    {
      if (object.ReferenceEquals(variable, null))
      {
        throw new ArgumentNullException("variable");
      }

      // Reaching maximumItems raises the immutable-collection exception, not an argument error.
      if (Items.Count >= maximumItems)
      {
        ThrowHelper.ThrowImmutableCollectionException();
      }

      // The first variable sets the observation count for both row views; later variables are
      // checked against realRows.Count.
      if (Items.Count == 0)
      {
        rows.ResetObservations(variable.Length);
        realRows.ResetObservations(variable.Length);
      }
      else
      {
        // A variable already present is returned unchanged, so a duplicate is a silent no-op and
        // not an error.
        if (Contains(variable))
        {
          return variable;
        }

        if (!allowVariablesOfDifferentSize)
        {
          if (variable.Length != realRows.Count)
          {
            throw new Extreme.Mathematics.DimensionMismatchException(CommonStrings.VarsMustHaveSameLength);
          }
        }
      }

      base.Add(variable);

      // The variable is told about this collection only when model is null. The public
      // constructors leave model null, while the internal ones set it.
      if (model == null)
      {
        variable.RegisterInCollection(this);
      }

      return variable;
    }

    /// <summary>
    /// Adds the elements of the specified variable array to the end 
    /// of this <see cref="VariableCollection"/>.
    /// </summary>
    /// <param name="variables">The array whose elements should be added 
    /// to the end of this <see cref="VariableCollection"/>. The array 
    /// itself cannot be null, and it cannot contain elements that are null.</param>
    public void AddRange(Variable[] variables)
    {
      if (object.ReferenceEquals(variables, null))
      {
        throw new ArgumentNullException("variables");
      }

      if (variables.Length == 0)
      {
        return;
      }

      // Make sure we have enough rows for the variables.
      if (InnerList.Count == 0)
      {
        rows.ResetObservations(variables[0].Length);
        realRows.ResetObservations(variables[0].Length);
      }

      // Verify that the variables have the correct lengths.
      for (int i = 0; i < variables.Length; i++)
      {
        if (variables[i] == null)
        {
          throw new ArgumentException();
        }

        if (!allowVariablesOfDifferentSize)
        {
          if (realRows.Count != variables[i].Length)
          {
            throw new Extreme.Mathematics.DimensionMismatchException(CommonStrings.VarsMustHaveSameLength);
          }
        }
      }

      // Add the variables.
      for (int i = 0; i < variables.Length; i++)
      {
        Variable var = this.Add(variables[i]);
      }
    }

    /// <overloads>
    /// Adds the elements of a collection to the end 
    /// of this <see cref="Extreme.Statistics.VariableCollection"/>.
    /// </overloads>
    /// <summary>
    /// Adds the elements of a <see cref="System.Data.DataTable"/>
    /// to the end of this <see cref="Extreme.Statistics.VariableCollection"/>.
    /// </summary>
    /// <param name="dataTable">The <see cref="System.Data.DataTable"/> whose 
    /// columns should be added to the end of this <see cref="Extreme.Statistics.VariableCollection"/>.</param>
    public void AddRange(DataTable dataTable, IFormatProvider provider)
    {
      if (object.ReferenceEquals(dataTable, null))
      {
        throw new ArgumentNullException("dataTable");
      }

      // Every column of one table shares the table's row count, so one check covers them all. An
      // empty collection takes its length from the first column that Add receives.
      if (Count > 0)
      {
        if (realRows.Count != dataTable.Rows.Count)
        {
          throw new Extreme.Mathematics.DimensionMismatchException(CommonStrings.VarsMustHaveSameLength);
        }
      }

      foreach (DataColumn dataCol in dataTable.Columns)
      {
        // The mapping order matters: numeric types and DateTime take priority even when a column
        // is Unique, and only non-numeric unique columns become key variables. All remaining
        // columns, including non-unique strings, become categorical.
        if (dataCol.DataType == typeof(double) ||
            dataCol.DataType == typeof(float) ||
            dataCol.DataType == typeof(int) ||
            dataCol.DataType == typeof(short) ||
            dataCol.DataType == typeof(long))
        {
          this.Add(new NumericalVariable(dataCol.Caption, dataCol, provider));
        }
        else if (dataCol.DataType == typeof(DateTime))
        {
          this.Add(new DateTimeVariable(dataCol, provider));
        }
        else if (dataCol.Unique)
        {
          if (dataCol.DataType == typeof(string))
          {
            this.Add(new KeyVariable<string>(dataCol));
          }
          else if (dataCol.DataType == typeof(Guid))
          {
            this.Add(new KeyVariable<Guid>(dataCol));
          }
          else
          {
            this.Add(new KeyVariable<object>(dataCol));
          }
        }
        else
        {
          CategoricalVariable cv = new CategoricalVariable(dataCol.Caption, dataCol);
          this.Add(cv);
        }
      }
    }

    /// <overloads>
    /// Adds the elements of a collection to the end 
    /// of this <see cref="Extreme.Statistics.VariableCollection"/>.
    /// </overloads>
    /// <summary>
    /// Adds the elements of a <see cref="System.Data.DataTable"/>
    /// to the end of this <see cref="Extreme.Statistics.VariableCollection"/>.
    /// </summary>
    /// <param name="dataTable">The <see cref="System.Data.DataTable"/> whose 
    /// columns should be added to the end of this <see cref="Extreme.Statistics.VariableCollection"/>.</param>
    public void AddRange(DataTable dataTable)
    {
      AddRange(dataTable, CultureInfo.CurrentCulture);
    }

    /// <overloads>
    /// Adds the elements of a collection to the end 
    /// of this <see cref="Extreme.Statistics.VariableCollection"/>.
    /// </overloads>
    /// <summary>
    /// Adds the elements of an <see cref="System.Data.IDataReader"/> object
    /// to the end of this <see cref="Extreme.Statistics.VariableCollection"/>.
    /// </summary>
    /// <param name="dataReader">An <see cref="System.Data.IDataReader"/> object
    /// whose columns should be added to the end of this <see cref="Extreme.Statistics.VariableCollection"/>.</param>
    public void AddRange(IDataReader dataReader, IFormatProvider provider)
    {
      if (object.ReferenceEquals(dataReader, null))
      {
        throw new ArgumentNullException("dataReader");
      }

      AddRange(GetDataTableFromDataReader(dataReader), provider);
    }

    /// <overloads>
    /// Adds the elements of a collection to the end 
    /// of this <see cref="Extreme.Statistics.VariableCollection"/>.
    /// </overloads>
    /// <summary>
    /// Adds the elements of an <see cref="System.Data.IDataReader"/> object
    /// to the end of this <see cref="Extreme.Statistics.VariableCollection"/>.
    /// </summary>
    /// <param name="dataReader">An <see cref="System.Data.IDataReader"/> object
    /// whose columns should be added to the end of this <see cref="Extreme.Statistics.VariableCollection"/>.</param>
    public void AddRange(IDataReader dataReader)
    {
      AddRange(dataReader, CultureInfo.CurrentCulture);
    }

    /// <summary>
    /// Adds the elements of the specified <see cref="VariableCollection"/> to the end of this 
    /// <see cref="VariableCollection"/>.
    /// </summary>
    /// <param name="collection">The collection whose elements should be added 
    /// to the end of this <see cref="VariableCollection"/>.</param>
    public void AddRange(VariableCollection collection)
    {
      if (object.ReferenceEquals(collection, null))
      {
        throw new ArgumentNullException("collection");
      }

      if (collection.Count == 0)
      {
        return;
      }

      // verify that the variables have the correct lengths
      Variable[] vars = collection.ToArray();

      this.AddRange(vars);
    }

    /// <summary>
    /// Determines whether the collection contains a variable
    /// with the specified name.
    /// </summary>
    /// <param name="name">A name of a variable.</param>
    /// <returns>true if a variable with the specified name 
    /// is found; otherwise, false.</returns>
    public bool ContainsName(string name)
    {
      foreach (Variable varia in InnerList)
      {
        if (varia.Name == name) return true;
      }

      return false;
    }

    /// <summary>
    /// Removes the first occurrence of a specific object from the <see cref="VariableCollection"/>.
    /// </summary>
    /// <param name="item">The object to remove from the <see cref="VariableCollection"/>.</param>
    /// <returns>true if item is successfully removed; otherwise, false. 
    /// This method also returns false if item was not found in the <see cref="VariableCollection"/>.</returns>
    public new bool Remove(Variable item)
    {
      // Removal goes through InnerList, bypassing Collection<T>.RemoveItem, and the variable is
      // unregistered only when it was found.
      if (Contains(item))
      {
        bool returnCode = InnerList.Remove(item);
        item.UnregisterFromCollection();
        return true;
      }

      return false;
    }

    /// <summary>
    /// Gets the variable with the specified name.
    /// </summary>
    /// <param name="name">The name of the variable.</param>
    /// <returns>The <see cref="Variable"/> with the specified name.</returns>
    public Variable this[string name]
    {
      get
      {
        Variable variable;
        if (TryGetVariable(name, out variable))
        {
          return variable;
        }

        throw new ArgumentOutOfRangeException(string.Format("The collection does not contain a variable named '{0}'.", name));
      }
    }

    /// <summary>
    /// Gets or sets the variable at the specified index.
    /// </summary>
    /// <param name="index">The zero-based index of the variable.</param>
    /// <returns>The <see cref="Variable"/> at the specified index.</returns>
    public new Variable this[int index]
    {
      get
      {
        if (index < 0 || index >= InnerList.Count)
        {
          throw new ArgumentOutOfRangeException("index");
        }

        return InnerList[index];
      }
      set
      {
        // The value goes straight to the inner list without the null check in SetItem and without
        // the length check in Add.
        InnerList[index] = value;
      }
    }

    /// <summary>
    /// Gets the variable with the specified name, if it exists.
    /// </summary>
    /// <param name="name">The name of the variable.</param>
    /// <param name="variable">On return, the variable with the specified name,
    /// or null if no such variable was found.</param>
    /// <returns>true if a variable with the specified name 
    /// is found; otherwise, false.</returns>
    public bool TryGetVariable(string name, out Variable variable)
    {
      foreach (Variable varia in InnerList)
      {
        if (varia.Name == name)
        {
          variable = varia;
          return true;
        }
      }

      variable = null;
      return false;
    }

    #endregion
    #region IList

    int IList.Add(object value)
    {
      this.Add((Variable)value);

      return this.Count - 1;
    }

    bool IList.Contains(object value)
    {
      return InnerList.Contains((Variable)value);
    }

    int IList.IndexOf(object value)
    {
      return InnerList.IndexOf((Variable)value);
    }

    void IList.Insert(int index, object value)
    {
      InnerList.Insert(index, (Variable)value);
    }

    bool IList.IsFixedSize
    {
      get { return false; }
    }

    bool IList.IsReadOnly
    {
      get { return false; }
    }

    void IList.Remove(object value)
    {
      // Remove has already unregistered the variable; the second call also runs when the value was
      // not in the collection.
      this.Remove((Variable)value);
      ((Variable)value).UnregisterFromCollection();
    }

    void IList.RemoveAt(int index)
    {
      Variable variable = InnerList[index];
      InnerList.RemoveAt(index);
      variable.UnregisterFromCollection();
    }

    object IList.this[int index]
    {
      get
      {
        return this[index];
      }
      set
      {
        // Setting through the non-generic IList indexer always throws, even though the typed
        // indexer allows replacement.
        ThrowHelper.ThrowImmutableCollectionException();
      }
    }

    #endregion

    #region ICollection


    /// <summary>
    /// Gets a value indicating whether access to the <see cref="T:System.Collections.ICollection"></see> is synchronized (thread safe).
    /// </summary>
    /// <returns>true if access to the <see cref="T:System.Collections.ICollection"></see> is synchronized (thread safe); otherwise, false. The default is false.</returns>
    bool ICollection.IsSynchronized
    {
      get { return false; }
    }

    /// <summary>
    /// Gets an object that can be used to synchronize access to the <see cref="T:System.Collections.ICollection"></see>.
    /// </summary>
    /// <returns>An object that can be used to synchronize access to the <see cref="T:System.Collections.ICollection"></see>.</returns>
    object ICollection.SyncRoot
    {
      // The inner list is returned, so callers that lock on SyncRoot share one lock object per
      // collection.
      get { return SyncList; }
    }

    void ICollection.CopyTo(Array array, int index)
    {
      for (int i = 0; i < Count; i++)
      {
        array.SetValue(InnerList[i], index + i);
      }
    }

    #endregion
    #region IEnumerable Members


    System.Collections.IEnumerator IEnumerable.GetEnumerator()
    {
      return this.GetEnumerator();
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets a value indicating the number of observations of 
    /// the variables in this tableau.
    /// </summary>
    [Obsolete("The RowCount property is obsolete. Please use Observations.Count instead.")]
    public int RowCount
    {
      get
      {
        if (Count == 0)
        {
          return 0;
        }
        else
        {
          return this.rows.Count;
        }
      }
    }

    /// <summary>
    /// Gets a collection containing the observations of the variables in this tableau.
    /// </summary>
    public ObservationCollection Observations
    {
      get { return rows; }
    }

    /// <summary>
    /// Gets a collection containing the non-filtered observations of the variables in this tableau.
    /// </summary>
    public ObservationCollection UnfilteredObservations
    {
      get { return realRows; }
    }

    #endregion

    /// <summary>
    /// Returns a <see cref="T:System.Array"/> containing all the <see cref="Extreme.Statistics.Variable"/> objects.
    /// </summary>
    /// <returns><see cref="T:System.Array"/> containing all the <see cref="Extreme.Statistics.Variable"/> objects.</returns>
    public Variable[] ToArray()
    {
      Variable[] returnValue = new Variable[Count];
      for (int i = 0; i < Count; i++)
      {
        returnValue[i] = InnerList[i];
      }

      return returnValue;
    }

    internal void Replace(Variable variable, int index)
    {
      InnerList[index] = variable;
    }

    /// <summary>
    /// Gets a string array containing the names of variables in this collection.
    /// </summary>
    /// <returns>
    /// An array of <see cref="string"/> objects containing the names of the variables.
    /// </returns>
    public string[] GetNames()
    {
      string[] names = new string[Count];

      int i = 0;
      foreach (Variable var in InnerList)
      {
        names[i++] = var.Name;
      }

      return names;
    }

    /// <summary>
    /// Gets the <see cref="KeyVariable{T}"/> used to uniquely identify observations in
    /// this collection.
    /// </summary>
    public Variable ActiveKeyVariable
    {
      get
      {
        if (activeKey == null)
        {
          // A default integer key is created lazily and cached. From then on GetIndex uses key
          // lookup instead of treating the key as a position.
          activeKey = KeyVariable<int>.GetDefaultKey(this);
        }

        return activeKey;
      }
      set
      {
        if (object.ReferenceEquals(value, null))
        {
          throw new ArgumentNullException("value");
        }

        Type varType = value.GetType();

        // Only a closed KeyVariable<T> is accepted; any other Variable type fails with
        // InvalidCastException.
        if (!varType.IsGenericType || varType.GetGenericTypeDefinition() != typeof(KeyVariable<>))
        {
          throw new InvalidCastException();
        }

        if (this.Contains(value))
        {
          activeKey = value;
        }
        else
        {
          if (InnerList.Count == 0)
          {
            // A key variable that is not in the collection is stored as the active key but is not
            // added to the collection. When the collection is empty, it sets the filtered row
            // count from its own length.
            rows.ResetObservations(value.Length);
          }
          else
          {
            if (value.Length != rows.Count)
            {
              throw new Extreme.Mathematics.DimensionMismatchException(CommonStrings.VarsMustHaveSameLength);
            }
          }

          activeKey = value;
        }
      }
    }

    /// <overloads>
    /// Gets a specific row of data.
    /// </overloads>
    /// <summary>
    /// Gets the row with the specified identifier.
    /// </summary>
    /// <param name="key">A value of the <see cref="ActiveKeyVariable"/> identifying the row.</param>
    /// <returns>An array of <see cref="object"/> containing the values of the row's variables.</returns>
    public object[] GetRow(object key)
    {
      int i;
      if (activeKey == null)
      {
        i = this.GetIndex(key);
      }
      else
      {
        Type keyType = activeKey.GetType();
        MethodInfo indexOf = keyType.GetMethod("IndexOf",
          BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
          null, keyType.GetGenericArguments(), null);
        i = (int)indexOf.Invoke(activeKey, new object[] { key });
        if (i == -1)
        {
          throw new ArgumentOutOfRangeException("key");
        }
      }
      return this.GetRow(i);
    }

    /// <summary>
    /// Gets the row with the specified identifier.
    /// </summary>
    /// <param name="index">The zero-based index of the row.</param>
    /// <returns>An array of <see cref="object"/> containing the values of the row's variables.</returns>
    public object[] GetRow(int index)
    {
      // The index counts filtered and sorted rows, so the same index can refer to a different
      // underlying observation after Filter or Sort changes.
      if (index < 0 || index >= rows.Count)
      {
        throw new ArgumentOutOfRangeException("index");
      }

      object[] returnValue = new object[Count];

      for (int i = 0; i < Count; i++)
      {
        Variable var = InnerList[i];
        returnValue[i] = var.GetValue(index);
      }

      return returnValue;
    }

    /// <summary>
    /// Returns a copy of this <see cref="VariableCollection"/>.
    /// </summary>
    /// <returns>A copy of this <see cref="VariableCollection"/>.</returns>
    public VariableCollection Clone()
    {
      // Create an empty collection with same underlying type.
      VariableCollection copiedCollection = (VariableCollection)this.GetType().GetConstructor(Type.EmptyTypes).Invoke(new object[0]);

      // Copy the variables in this collection.
      foreach (Variable var in this)
      {
        Variable copiedVariable = var.Clone();

        copiedCollection.Add(copiedVariable);
      }

      return copiedCollection;
    }

    /// <summary>
    /// Creates a subset of this <see cref="VariableCollection"/> containing all observations
    /// determined by a filter.
    /// </summary>
    /// <param name="filter">A <see cref="Filter"/> object that determines which 
    /// observations should be included in the subset.</param>
    /// <returns> A <see cref="VariableCollection"/> containing the selected variables
    /// of this <see cref="VariableCollection"/>.</returns>
    public VariableCollection CreateSubset(Filter filter)
    {
      // The filter is measured against the filtered row count. The Filter property setter checks
      // against the unfiltered count instead.
      if (filter.Length != rows.Count)
      {
        throw new ArgumentException("The filter must have the same length as the number of observations.");
      }

      // Create a new collection of variables
      VariableCollection variables = (VariableCollection)this.GetType().GetConstructor(Type.EmptyTypes).Invoke(new object[0]);

      // Fill the subset with subsets of our variables.
      foreach (Variable var in this)
      {
        Variable copiedVariable = variables.Add(var.CreateSubset(filter));
      }

      return variables;
    }

    /// <summary>
    /// Creates a subset of this <see cref="VariableCollection"/> containing 
    /// all observations between two row indexes.
    /// </summary>
    /// <param name="startIndex">The start index of the subset.</param>
    /// <param name="endIndex">The end index of the subset.</param>
    /// <returns> A <see cref="VariableCollection"/> containing the selected variables
    /// of this <see cref="VariableCollection"/>.</returns>
    public VariableCollection CreateSubset(int startIndex, int endIndex)
    {
      // Both bounds accept the value Count as well as valid indexes, and startIndex is not
      // required to be below endIndex.
      if (startIndex < 0 || startIndex > Observations.Count)
      {
        throw new ArgumentOutOfRangeException("startIndex");
      }

      if (endIndex < 0 || endIndex > Observations.Count)
      {
        throw new ArgumentOutOfRangeException("endIndex");
      }

      // Create a new collection of variables
      VariableCollection variables = (VariableCollection)this.GetType().GetConstructor(Type.EmptyTypes).Invoke(new object[0]);

      // Fill the subset with subsets of our variables.
      foreach (Variable var in this)
      {
        Variable copiedVariable = variables.Add(var.CreateSubset(startIndex, endIndex));
      }

      return variables;
    }

    /// <summary>
    /// Creates a view of this <see cref="VariableCollection"/> containing all observations
    /// determined by a filter.
    /// </summary>
    /// <param name="filter">A <see cref="Filter"/> object that determines which 
    /// observations should be included in the subset.</param>
    /// <returns> A <see cref="VariableCollection"/> containing the selected variables
    /// of this <see cref="VariableCollection"/>.</returns>
    public VariableCollection CreateView(Filter filter)
    {
      // Views are built by each variable's CreateView; the new collection itself starts with no
      // filter or sort of its own.
      if (filter.Length != rows.Count)
      {
        throw new ArgumentException("The filter must have the same length as the number of observations.");
      }

      // Create a new collection of variables
      VariableCollection variables = (VariableCollection)this.GetType().GetConstructor(Type.EmptyTypes).Invoke(new object[0]);

      // Fill the subset with subsets of our variables.
      foreach (Variable var in this)
      {
        Variable copiedVariable = variables.Add(var.CreateView(filter));
      }

      return variables;
    }

    /// <summary>
    /// Creates a view of this <see cref="VariableCollection"/> containing 
    /// all observations between two row indexes.
    /// </summary>
    /// <param name="startIndex">The start index of the subset.</param>
    /// <param name="endIndex">The end index of the subset.</param>
    /// <returns> A <see cref="VariableCollection"/> containing the selected variables
    /// of this <see cref="VariableCollection"/>.</returns>
    public VariableCollection CreateView(int startIndex, int endIndex)
    {
      if (startIndex < 0 || startIndex > Observations.Count)
      {
        throw new ArgumentOutOfRangeException("startIndex");
      }

      if (endIndex < 0 || endIndex > Observations.Count)
      {
        throw new ArgumentOutOfRangeException("endIndex");
      }

      // Create a new collection of variables
      VariableCollection variables = (VariableCollection)this.GetType().GetConstructor(Type.EmptyTypes).Invoke(new object[0]);

      // Fill the subset with subsets of our variables.
      foreach (Variable var in this)
      {
        Variable copiedVariable = variables.Add(var.CreateView(startIndex, endIndex));
      }

      return variables;
    }

    #region Sorting and filtering

    /// <summary>
    /// Gets or sets the filter applied on the observations of this collection.
    /// </summary>
    public Filter Filter
    {
      // This returns the combined filter and sort, not only the filter that was last assigned, so
      // reading and then writing the property back also carries the sort along.
      get { return activeSort; }
      set
      {
        if (object.ReferenceEquals(value, null))
        {
          if (activeFilter == null)
          {
            return;
          }
          else
          {
            // The row count is restored to the unfiltered count before the filter is dropped,
            // and the user-defined sort is kept if one was set.
            rows.ResetObservations(realRows.Count);
            activeFilter = null;
            if (sortStatus == SortStatus.UserDefined)
            {
              activeSort = baseSort;
            }
            else
            {
              activeSort = null;
            }
          }
        }
        else
        {
          // A new filter must span all unfiltered observations. It replaces any earlier filter
          // instead of combining with it.
          if (value.Length != realRows.Count)
          {
            throw new ArgumentException("The filter must have the same length as the number of observations.");
          }

          rows.ResetObservations(value.FilteredLength);
        }

        activeFilter = value;

        // A base sort is merged into the filter so that variables receive a single object holding
        // both the row selection and the order.
        if (activeFilter != null && baseSort != null)
        {
          activeSort = activeFilter.ApplySort(baseSort);
        }
        else if (activeFilter != null)
        {
          activeSort = activeFilter;
        }

        foreach (Variable var in InnerList)
        {
          // Event raising is paused around each assignment so that variables do not announce a
          // change while the collection is partway through updating.
          var.SuppressEventRaising();
          var.Filter = activeSort;
          var.ResumeEventRaising();
        }
      }
    }

    /// <summary>
    /// Turns filtering of missing values on.
    /// </summary>
    public void FilterMissingValues()
    {
      List<int> invalidRows = new List<int>();

      // j walks the currently visible rows, but the resulting filter is sized to the visible count
      // and then checked against the unfiltered count. Both are equal only when no filter is
      // active.
      for (int j = 0; j < Observations.Count; j++)
      {
        for (int k = 0; k < Count; k++)
        {
          if (this[k].IsMissing(j))
          {
            invalidRows.Add(j);
            break;
          }
        }
      }

      // No missing values leaves any existing filter and sort untouched.
      if (invalidRows.Count == 0) return;

      // Complement keeps exactly the rows that have no missing value in any variable. For example,
      // with 5 rows and missing values at 1 and 3, rows 0, 2 and 4 remain.
      Filter = Filter.Complement(new Filter(Observations.Count, invalidRows.ToArray()));
    }

    /// <summary>
    /// Turns filtering of missing values on for specified variables.
    /// </summary>
    /// <param name="variableNames">The names of the variables on which to perform
    /// the filtering.</param>
    public void FilterMissingValues(params string[] variableNames)
    {
      List<int> invalidRows = new List<int>();

      for (int j = 0; j < Observations.Count; j++)
      {
        for (int k = 0; k < variableNames.Length; k++)
        {
          // An unknown name throws ArgumentOutOfRangeException from the name indexer, partway
          // through the scan.
          if (this[variableNames[k]].IsMissing(j))
          {
            invalidRows.Add(j);
            break;
          }
        }
      }

      if (invalidRows.Count == 0) return;

      Filter = Filter.Complement(new Filter(Observations.Count, invalidRows.ToArray()));
    }

    public void Sort(CollectionSortOrder sortOrder)
    {
      if (object.ReferenceEquals(sortOrder, null))
      {
        throw new ArgumentNullException("sortOrder");
      }

      // Unsorted is recognized by reference, so a separately built "unsorted" order would still be
      // used for sorting.
      if (object.ReferenceEquals(sortOrder, CollectionSortOrder.Unsorted))
      {
        baseSort = null;
      }
      else
      {
        // Now, sort.
        int rowCount = UnfilteredObservations.Count;

        int[] sort = new int[rowCount];
        for (int i = 0; i < sort.Length; i++)
        {
          sort[i] = i;
        }

        // The index permutation is sorted with the order's comparer over the unfiltered rows. For
        // example, values {30, 10, 20} in ascending order give {1, 2, 0}.
        Array.Sort<int>(sort, sortOrder);

        baseSort = new Filter(rowCount, rowCount, sort, true);
      }

      if (activeFilter == null)
      {
        activeSort = baseSort;
      }
      else
      {
        activeSort = activeFilter.ApplySort(baseSort);
      }

      foreach (Variable variable in InnerList)
      {
        variable.SuppressEventRaising();

        variable.Filter = activeSort;

        variable.ResumeEventRaising();
      }

      // UserDefined is set even after sorting by Unsorted; clearing the filter then restores
      // baseSort, which is null in that case.
      sortStatus = SortStatus.UserDefined;
    }

    public void Sort(string variableName, SortOrder sortOrder)
    {
      Sort(new CollectionSortOrder(this[variableName], sortOrder));
    }

    public void Sort(string variableName)
    {
      Sort(new CollectionSortOrder(this[variableName], SortOrder.Ascending));
    }

    #endregion

    internal PropertyDescriptorCollection GetProperties(Attribute[] attributes)
    {
      // Descriptors are built once and cached, so variables added or removed later are not
      // reflected here.
      if (properties == null)
      {
        int n = Count;
        PropertyDescriptor[] pds = new PropertyDescriptor[n];
        for (int i = 0; i < n; i++)
        {
          pds[i] = new VariablePropertyDescriptor(this[i]);
        }

        properties = new PropertyDescriptorCollection(pds);
      }

      return properties;
    }
  }
}
