namespace Extreme.Statistics
{
    using Extreme;
    using Extreme.Mathematics;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Represents a sorting specification for a collection.
    /// </summary>
    /// <seealso cref="VariableCollection.GetSortedCaseNumbers(CollectionSortOrder)"/>
    public class CollectionSortOrder : IComparer<int>
    {
        #region Fields & Properties

        /// <summary>
        /// Kept parallel to sortOrders; every constructor makes both the same length, and Compare
        /// relies on that.
        /// </summary>
        Variable[] variables;

        SortOrder[] sortOrders;

        /// <summary>
        /// Gets a <see cref="CollectionSortOrder"/> object, which represents
        /// no sorting specification.
        /// </summary>
        public static readonly CollectionSortOrder Unsorted = new CollectionSortOrder(new Variable[0], new SortOrder[0]);
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CollectionSortOrder"/> class.
        /// </summary>
        /// <param name="variable">The variable to sort by.</param>
        /// <param name="sortOrder">The sort order (ascending or descending).</param>
        public CollectionSortOrder(Variable variable, SortOrder sortOrder)
        {
            if (object.ReferenceEquals(variable, null))
                throw new ArgumentNullException("variable");

            this.variables = new Variable[] { variable };
            this.sortOrders = new SortOrder[] { sortOrder };
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CollectionSortOrder"/> class.
        /// </summary>
        /// <param name="collection">The collection of variables.</param>
        /// <param name="variableName">The name of the variable to sort by.</param>
        /// <param name="sortOrder">The sort order (ascending or descending).</param>
        public CollectionSortOrder(VariableCollection collection, string variableName, SortOrder sortOrder)
        {
            if (object.ReferenceEquals(collection, null))
                throw new ArgumentNullException("collection");
            if (object.ReferenceEquals(variableName, null))
                throw new ArgumentNullException("variableName");

            this.variables = new Variable[] { collection[variableName] };
            this.sortOrders = new SortOrder[] { sortOrder };
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CollectionSortOrder"/> class.
        /// </summary>
        /// <param name="variables">The variables to sort by.</param>
        /// <param name="sortOrders">The sort orders (ascending or descending).</param>
        public CollectionSortOrder(Variable[] variables, SortOrder[] sortOrders)
        {
            if (object.ReferenceEquals(variables, null))
                throw new ArgumentNullException("variables");
            if (object.ReferenceEquals(sortOrders, null))
                throw new ArgumentNullException("sortOrders");
            if (variables.Length != sortOrders.Length)
                throw new DimensionMismatchException(DimensionType.Length, "variables", DimensionType.Length, "sortOrders");

            // Keeps the caller's arrays by reference, so later changes to those arrays change this
            // sort order.
            this.variables = variables;
            this.sortOrders = sortOrders;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CollectionSortOrder"/> class.
        /// </summary>
        /// <param name="variables">The variables to sort by.</param>
        /// <param name="variableNames">The names of the variables to sort by.</param>
        /// <param name="sortOrders">The sort orders (ascending or descending).</param>
        public CollectionSortOrder(VariableCollection variables, string[] variableNames, SortOrder[] sortOrders)
        {
            if (object.ReferenceEquals(variables, null))
                throw new ArgumentNullException("collection");
            if (object.ReferenceEquals(variableNames, null))
                throw new ArgumentNullException("variableNames");
            if (object.ReferenceEquals(sortOrders, null))
                throw new ArgumentNullException("sortOrders");
            if (variableNames.Length != sortOrders.Length)
                throw new DimensionMismatchException(DimensionType.Length, "variableNames", DimensionType.Length, "sortOrders");

            this.variables = new Variable[variableNames.Length];
            for (int i = 0; i < this.variables.Length; i++)
                this.variables[i] = variables[variableNames[i]];
            this.sortOrders = sortOrders;
        }
        #endregion

        /// <summary>
        /// Adds a variable to sort by if all components are equal.
        /// </summary>
        /// <param name="variable">The variable to sort by.</param>
        /// <param name="sortOrder">The sort order (ascending or descending).</param>
        /// <returns>A new sort order with the variable appended.</returns>
        public CollectionSortOrder Then(Variable variable, SortOrder sortOrder)
        {
            if (variables.Length < 1)
                SAB.V(Resources.GetString("sortThenNoTerm"));
            if (object.ReferenceEquals(variable, null))
                throw new ArgumentNullException("variable");
            // Reference comparison: every key must belong to the same VariableCollection as the
            // first key.
            if ((object)variable.VariableCollection != (object)variables[0].VariableCollection)
                throw new ArgumentException(Resources.GetString("sortSameCollection"));
            if (!variable.IsSortable)
                throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Resources.GetString("sortNotSortable"), variable.Name));

            // Make new list
            Variable[] newVariables = new Variable[variables.Length + 1];
            System.Array.Copy(variables, newVariables, variables.Length);
            newVariables[variables.Length] = variable;

            SortOrder[] newSortOrders = new SortOrder[sortOrders.Length + 1];
            System.Array.Copy(sortOrders, newSortOrders, sortOrders.Length);
            newSortOrders[sortOrders.Length] = sortOrder;

            // Returns a new instance and leaves this one unchanged, so sort orders can be shared
            // and chained.
            return new CollectionSortOrder(newVariables, newSortOrders);
        }

        /// <summary>
        /// Adds a variable to sort by if all components are equal.
        /// </summary>
        /// <param name="variableName">The name of the variable to sort by.</param>
        /// <param name="sortOrder">The sort order (ascending or descending).</param>
        /// <returns>A new sort order with the variable appended.</returns>
        public CollectionSortOrder Then(string variableName, SortOrder sortOrder)
        {
            if (object.ReferenceEquals(variableName, null))
                throw new ArgumentNullException("variableName");
            if (variables.Length < 1)
                SAB.V(Resources.GetString("sortThenNoTerm"));

            // Looks up the name in the first key's collection, so the new key always belongs to
            // that collection.
            Variable variable = variables[0].VariableCollection[variableName];
            if (!variable.IsSortable)
                throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Resources.GetString("sortNotSortable"), variable.Name));

            // Make new list
            Variable[] newVariables = new Variable[variables.Length + 1];
            System.Array.Copy(variables, newVariables, variables.Length);
            newVariables[variables.Length] = variable;

            SortOrder[] newSortOrders = new SortOrder[sortOrders.Length + 1];
            System.Array.Copy(sortOrders, newSortOrders, sortOrders.Length);
            newSortOrders[sortOrders.Length] = sortOrder;

            return new CollectionSortOrder(newVariables, newSortOrders);
        }

        #region IComparer<int> Members

        /// <summary>
        /// Compares the specified values.
        /// </summary>
        /// <param name="x">The first case number.</param>
        /// <param name="y">The second case number.</param>
        /// <returns>A value bigger than 0 if <paramref name="x"/> goes after <paramref name="y"/>; less
        /// than 0 if <paramref name="x"/> goes before <paramref name="y"/>; 0, if <paramref name="x"/>
        /// and <paramref name="y"/> are considered equal according to the sort order given.</returns>
        public int Compare(int x, int y)
        {
            // Keys are checked in order, and the first nonzero result decides; later keys only
            // break ties.
            for (int i = 0; i < variables.Length; i++)
            {
                int comparer = variables[i].Compare(x, y);
                if (comparer != 0)
                {
                    // Every order other than Ascending reverses the result. Negating int.MinValue
                    // would give int.MinValue back, but that would matter only if Variable.Compare
                    // returned it.
                    if (sortOrders[i] != SortOrder.Ascending)
                        return -comparer;
                    else
                        return comparer;
                }
            }
            // They are equal
            return 0;
        }
        #endregion
    }
}
