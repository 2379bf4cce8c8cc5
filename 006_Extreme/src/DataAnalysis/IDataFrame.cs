using System.Collections.Generic;
using Extreme.Mathematics;
using Extreme.Mathematics.Generic;
using Extreme.Collections;
using System.Collections;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.Curves;

namespace Extreme.DataAnalysis
{
    /// <summary>
    /// Common interface of data frame objects.
    /// </summary>
    public interface IDataFrame
    {
        /// <summary>
        /// Gets the number of rows in this data frame.
        /// </summary>
        int RowCount { get; }

        /// <summary>
        /// Gets the number of columns in this data frame.
        /// </summary>
        int ColumnCount { get; }

        /// <summary>
        /// Gets the index that describes the columns.
        /// </summary>
        IIndex ColumnIndex { get; }

        /// <summary>
        /// Gets the index that describes the rows.
        /// </summary>
        IIndex RowIndex { get; }

        /// <summary>
        /// Gets the column at the specified zero-based index.
        /// </summary>
        /// <param name="index">The index.</param>
        IVector this[int index] { get; }

        /// <summary>
        /// Gets the column with the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        IVector GetColumn<C>(C key);

        /// <summary>
        /// Gets an enumerable of vectors representing the rows.
        /// </summary>
        IEnumerable<IVector> Rows { get; }

        /// <summary>
        /// Gets a data frame that contains only the listed rows.
        /// </summary>
        IDataFrame GetRows(IEnumerable<int> indexes);
    }
}
