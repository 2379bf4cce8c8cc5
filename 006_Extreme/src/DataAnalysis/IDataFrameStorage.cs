using System;
using System.Collections.Generic;
using Extreme.DataAnalysis;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics;

namespace Extreme.DataAnalysis
{
    /// <summary>
    /// Describes a class that provides storage to a data frame.
    /// </summary>
    internal interface IDataFrameStorage: IEnumerable<IVector>
    {        
        /// <summary>
        /// Gets the number of columns.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Gets the column at the specified position.
        /// </summary>
        IVector this[int index] { get; }

        /// <summary>
        /// Appends one column to this instance.
        /// </summary>
        IDataFrameStorage Append(IVector column);

        /// <summary>
        /// Inserts one column into this instance.
        /// </summary>
        IDataFrameStorage Insert(int index, IVector column);

        /// <summary>
        /// Removes one column from this instance.
        /// </summary>
        IDataFrameStorage RemoveAt(int index);

        /// <summary>
        /// Creates a shallow copy of this instance.
        /// </summary>
        IDataFrameStorage Clone();

        /// <summary>
        /// Replaces one column in this instance with another.
        /// </summary>
        IDataFrameStorage Set(IVector column, int index);

        /// <summary>
        /// Rows from startIndex to endIndex, stepping by stride. Like the other members, it returns
        /// storage, so callers must keep the returned instance.
        /// </summary>
        IDataFrameStorage SelectRows(int startIndex, int endIndex, int stride);
        IDataFrameStorage SelectRows(int[] rowIndexes);
        IDataFrameStorage SelectRows(Subset subset);
        /// <summary>
        /// Converts the columns to one Matrix&lt;T&gt;; the two flags are passed through to decide
        /// how the columns are handled.
        /// </summary>
        Matrix<T> ToMatrix<T>(bool skipMismatchedColumns, bool strict);
        /// <summary>
        /// Returns storage carrying the given row and column indexes; callers keep the returned
        /// instance.
        /// </summary>
        IDataFrameStorage WithIndexes<C>(IIndex rowIndex, Index<C> columnIndex);
        /// <summary>
        /// Gets the "dominant" element type.
        /// </summary>
        Type GetCommonElementType();
        /// <summary>
        /// Returns storage; callers must keep the returned instance, as with Append and Insert.
        /// </summary>
        IDataFrameStorage Optimize();
        /// <summary>
        /// function is applied to each column vector, and the results form the new storage.
        /// </summary>
        IDataFrameStorage Map(Func<IVector, IVector> function);
        Vector<T> GetRowAs<T>(int index);
    }
}
