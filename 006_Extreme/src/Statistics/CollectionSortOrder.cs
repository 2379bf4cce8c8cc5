using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace Extreme.Statistics
{
  /// <summary>
  /// Represents the sort order of a <see cref="VariableCollection"/>.
  /// </summary>
  /// <remarks>
  /// To apply a sort order to a <see cref="Variable"/>, use the 
  /// <see cref="Variable.Sort(int)">Sort</see> method.
  /// </remarks>
  public class CollectionSortOrder : IComparer<int>
  {
    /// <summary>
    /// Represents the unsorted order of a <see cref="VariableCollection"/>.
    /// </summary>
    /// <remarks>
    /// Pass this value to the <see cref="Variable.Sort(int)">Sort</see>
    /// method to return the <see cref="VariableCollection"/> to its natural,
    /// unsorted, order.
    /// </remarks>
    public static readonly CollectionSortOrder Unsorted
      = new CollectionSortOrder(new Variable[0], new SortOrder[0]);

    Variable[] variables;
    SortOrder[] sortOrders;

    /// <summary>
    /// Initializes a new instance of <see cref="CollectionSortOrder"/>.
    /// </summary>
    /// <param name="variable">
    /// The <see cref="Variable"/> whose values are used to determine the sorted order of the collection.
    /// </param>
    /// <param name="sortOrder">
    /// Indicates whether the collection is to be sorted in ascending or descending order.
    /// </param>
    /// <exception cref="ArgumentNullException">
    /// <paramref name="variable"/> is <b>null</b> (<b>Nothing</b> in Visual Basic)
    /// </exception>
    public CollectionSortOrder(Variable variable, SortOrder sortOrder)
    {
      if (variable == null) ThrowException.ArgumentNull("variable");
      variables = new Variable[] { variable };
      sortOrders = new SortOrder[] { sortOrder };
    }

    /// <overloads>
    /// Initializes a new instance of <see cref="CollectionSortOrder"/>.
    /// </overloads>
    /// <summary>
    /// Initializes a new instance of <see cref="CollectionSortOrder"/>
    /// from a variable in a <see cref="VariableCollection"/>.
    /// </summary>
    /// <param name="collection">
    /// The <see cref="VariableCollection"/> whose sort order is to be determined.
    /// </param>
    /// <param name="variableName">
    /// The name of the variable to sort on. This variable must belong to
    /// the given collection.
    /// </param>
    /// <param name="sortOrder">
    /// Indicates whether the collection is to be sorted in ascending or descending order.
    /// </param>
    /// <exception cref="ArgumentNullException">
    /// One of the parameters is <b>null</b> (<b>Nothing</b> in Visual Basic).
    /// </exception>
    /// <exception cref="ArgumentException">
    /// The collection does not contain a variable with the indicated name.
    /// </exception>
    public CollectionSortOrder(
      VariableCollection collection, string variableName, SortOrder sortOrder)
    {
      if (collection == null) ThrowException.ArgumentNull("collection");
      if (variableName == null) ThrowException.ArgumentNull("variableName");
      // Name lookup and its failure for an unknown name are handled by the collection's indexer.
      variables = new Variable[] { collection[variableName] };
      sortOrders = new SortOrder[] { sortOrder };
    }
    
    /// <param name="variables">
    /// An array of <see cref="Variable"/> objects whose values
    /// determine the order of the collection.
    /// </param>
    /// <param name="sortOrders">
    /// An array of <see cref="SortOrder"/> values indicating whether the
    /// collection is to be sorted in ascending or descending order.
    /// </param>
    /// <exception cref="ArgumentNullException">
    /// One of the parameters is <b>null</b> (<b>Nothing</b> in Visual Basic).
    /// </exception>
    /// <exception cref="Mathematics.DimensionMismatchException">
    /// The length of the <c>variables</c> and <c>sortOrders</c> arrays differ.
    /// </exception>
    public CollectionSortOrder(
      Variable[] variables, SortOrder[] sortOrders)
    {
      if (variables == null) ThrowException.ArgumentNull("variables");
      if (sortOrders == null) ThrowException.ArgumentNull("sortOrders");
      if (variables.Length != sortOrders.Length)
      {
        throw new Mathematics.DimensionMismatchException(
          Mathematics.DimensionType.Length, "variables",
          Mathematics.DimensionType.Length, "sortOrders");
      }
      // The arrays are stored without copying, so changing them afterwards changes this sort
      // order.
      this.variables = variables;
      this.sortOrders = sortOrders;
    }

    /// <summary>
    /// Initializes a new instance of CollectionSortOrder from a number
    /// of variables in a <see cref="VariableCollection"/>.
    /// </summary>
    /// <param name="collection">
    /// The <see cref="VariableCollection"/> whose sort order is to be determined.
    /// </param>
    /// <param name="variableNames">
    /// An array of variable names indicating the variables
    /// that determine the order of the collection.
    /// </param>
    /// <param name="sortOrders">
    /// An array of <see cref="SortOrder"/> values indicating whether the
    /// collection is to be sorted in ascending or descending order.
    /// </param>
    /// <exception cref="ArgumentNullException">
    /// One of the parameters is <b>null</b> (<b>Nothing</b> in Visual Basic).
    /// </exception>
    /// <exception cref="ArgumentException">
    /// The collection does not contain a variable with one of the indicated names.
    /// </exception>
    /// <exception cref="Mathematics.DimensionMismatchException">
    /// The length of the <c>variableNames</c> and <c>sortOrders</c> arrays differ.
    /// </exception>
    public CollectionSortOrder(
      VariableCollection collection, string[] variableNames, SortOrder[] sortOrders)
    {
      if (collection == null) ThrowException.ArgumentNull("collection");
      if (variableNames == null) ThrowException.ArgumentNull("variableNames");
      if (sortOrders == null) ThrowException.ArgumentNull("sortOrders");
      if (variableNames.Length != sortOrders.Length)
      {
        throw new Mathematics.DimensionMismatchException(
          Mathematics.DimensionType.Length, "variableNames",
          Mathematics.DimensionType.Length, "sortOrders");
      }
      variables = new Variable[variableNames.Length];
      for (int i = 0; i < variables.Length; i++)
      {
        variables[i] = collection[variableNames[i]];
      }
      this.sortOrders = sortOrders;
    }

    #region Instance methods
    /// <summary>
    /// Returns a <see cref="CollectionSortOrder"/> object that defines a secondary sort order.
    /// </summary>
    /// <param name="variable">
    /// The <see cref="Variable"/> that is used to determine the order when the primary
    /// sort order criteria are ambiguous.
    /// </param>
    /// <param name="sortOrder">
    /// Indicates the direction in which the values in the <paramref name="variable"/> array must be sorted.
    /// </param>
    /// <returns>
    /// A new <see cref="CollectionSortOrder"/> object that defines the new sort order.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    /// <paramref name="variable">variable</paramref> is <b>null</b> (<b>Nothing</b> in Visual Basic).
    /// </exception>
    /// <exception cref="ArgumentException">
    /// The variable does not belong to the same <see cref="VariableCollection"/> that
    /// this <see cref="CollectionSortOrder"/> object sorts.
    /// -or-
    /// the variable cannot be sorted.
    /// </exception>
    /// <exception cref="InvalidOperationException">
    /// object is <see cref="CollectionSortOrder.Unsorted"/>.
    /// To specify a primary sort key, use a constructor.
    /// </exception>
    public CollectionSortOrder Then(Variable variable, SortOrder sortOrder)
    {
      // The first key's collection is the reference, so a sort order with no keys cannot be
      // extended.
      if (variables.Length < 1)
      {
        ThrowException.InvalidOperation(Resources.GetString("sortThenNoTerm"));
      }
      if (variable == null) ThrowException.ArgumentNull("variable");
      // All keys must come from the same collection as the first key, because Compare indexes
      // every variable by the same observation numbers.
      if (variable.VariableCollection != variables[0].VariableCollection)
      {
        throw new ArgumentException(Resources.GetString("sortSameCollection"));
      }
      if (!variable.IsSortable)
      {
        throw new ArgumentException(
          string.Format(CultureInfo.CurrentCulture,
          Resources.GetString("sortNotSortable"), variable.Name));
      }

      // Then builds a new sort order with the extra key appended and leaves this instance
      // unchanged.
      Variable[] variables = new Variable[this.variables.Length + 1];
      Array.Copy(this.variables, variables, this.variables.Length);
      variables[this.variables.Length] = variable;

      SortOrder[] sortOrders = new SortOrder[this.sortOrders.Length + 1];
      Array.Copy(this.sortOrders, sortOrders, this.sortOrders.Length);
      sortOrders[this.sortOrders.Length] = sortOrder;

      return new CollectionSortOrder(variables, sortOrders);
    }

    /// <summary>
    /// Returns a <see cref="CollectionSortOrder"/> object that defines a secondary sort order
    /// from the name of a variable.
    /// </summary>
    /// <param name="variableName">
    /// The name of the variable that is used to determine the order when the primary sort
    /// order criteria are ambiguous.
    /// </param>
    /// <param name="sortOrder">
    /// Indicates the direction in which the values in the <paramref name="variableName"/> array must be sorted.
    /// </param>
    /// <returns>
    /// A new <see cref="CollectionSortOrder"/> object that defines the new sort order.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    /// <c>variableName</c> is <b>null</b> (<b>Nothing</b> in Visual Basic).
    /// </exception>
    /// <exception cref="ArgumentException">
    /// The <see cref="VariableCollection"/> that
    /// this <see cref="CollectionSortOrder"/> object sorts does not contain the variable.
    /// -or-
    /// the variable cannot be sorted.
    /// </exception>
    /// <exception cref="InvalidOperationException">
    /// object is <see cref="CollectionSortOrder.Unsorted"/>.
    /// To specify a primary sort key, use a constructor.
    /// </exception>
    public CollectionSortOrder Then(string variableName, SortOrder sortOrder)
    {
      if (variableName == null) ThrowException.ArgumentNull("variableName");
      if (variables.Length < 1)
      {
        ThrowException.InvalidOperation(Resources.GetString("sortThenNoTerm"));
      }

      // The name is looked up in the collection of the first key.
      Variable variable = variables[0].VariableCollection[variableName];
      if (!variable.IsSortable)
      {
        throw new ArgumentException(
          string.Format(CultureInfo.CurrentCulture,
          Resources.GetString("sortNotSortable"), variable.Name));
      }

      Variable[] variables = new Variable[this.variables.Length + 1];
      Array.Copy(this.variables, variables, this.variables.Length);
      variables[this.variables.Length] = variable;

      SortOrder[] sortOrders = new SortOrder[this.sortOrders.Length + 1];
      Array.Copy(this.sortOrders, sortOrders, this.sortOrders.Length);
      sortOrders[this.sortOrders.Length] = sortOrder;

      return new CollectionSortOrder(variables, sortOrders);
    }
    #endregion

    #region IComparer Members

    /// <summary>
    /// Compares two observations according to this sort order.
    /// </summary>
    /// <param name="x">
    /// The first observation to compare.
    /// </param>
    /// <param name="y">
    /// The second observation to compare.
    /// </param>
    /// <returns>
    /// <list type="bullet">
    /// <item>
    /// <description>
    /// A negative number if the values of <paramref name="x">x</paramref> preceed the
    /// corresponding values of <paramref name="y"></paramref>.
    /// </description>
    /// </item>
    /// <item>
    /// <description>
    /// 0 if the values are the same.
    /// </description>
    /// </item>
    /// <item>
    /// <description>
    /// A positive number if the values of <paramref name="x">x</paramref> follow the corresponding values
    /// of <paramref name="y"></paramref>.
    /// </description>
    /// </item>
    /// </list>
    /// </returns>
    public int Compare(int x, int y)
    {
      // Keys are compared in order. The first key that differs decides the result, and later keys
      // only break ties.
      for (int i = 0; i < variables.Length; i++)
      {
        int result = variables[i].Compare(x, y);
        if (result != 0)
        {
          // Any order other than Ascending reverses the sign of the result.
          if (sortOrders[i] != SortOrder.Ascending) return -result;
          else return result;
        }
      }
      // Observations equal on every key compare as 0, which also holds for Unsorted.
      return 0;
    }
    #endregion
  }
}
