using System;
using Extreme.Collections;
using Extreme.Collections.Generic;
using Extreme.Mathematics.Generic;
using Vector = Extreme.Mathematics.Generic.Vector;

namespace Extreme.Collections
{
    /// <summary>
    /// Represents a grouping of a data frame that is used as the
    /// result of the <see cref="DataFrame.Pivot(string[], string[])"/> and 
    /// <see cref="DataFrame.AggregateByPivot(string[], string[], string[], Aggregator{object,object})"/> methods.
    /// </summary>
    public class Pivot<R, C> : Pivot
    {
        /// <summary>
        /// Internal so only this assembly builds pivots. The row and column group arrays are passed
        /// on unchanged to the untyped base.
        /// </summary>
        internal Pivot(Index<R> rowIndex, Index<C> columnIndex, int[] rowGroups,
            int[] columnGroups)
            : base(rowIndex, columnIndex, rowGroups, columnGroups)
        {
        }

        /// <summary>
        /// Gets the index of the rows of this pivot.
        /// </summary>
        /// <remarks>
        /// The index represents the groups for the rows of the data frame on
        /// which the pivot
        /// is based.
        /// </remarks>
        public Index<R> RowIndex
        {
            get
            {
                // The cast only succeeds because the constructor passed an Index<R> to the base. A
                // base index of another type would throw InvalidCastException here.
                return (Index<R>)base.RowIndex;
            }
        }

        /// <summary>
        /// Gets the index of the columns of this pivot.
        /// </summary>
        /// <remarks>The index represents the groups for the columns 
        /// of the data frame on
        /// which the pivot
        /// is based.</remarks>

        public Index<C> ColumnIndex
        {
            get
            {
                // Relies on the same constructor guarantee as RowIndex, here with Index<C>.
                return (Index<C>)base.ColumnIndex;
            }
        }

        /// <summary>
        /// Returns a data frame containing the number of observations
        /// in each group of the pivot.
        /// </summary>
        /// <returns>A <see cref="DataFrame"/> instance with the rows
        /// representing the groups of the <see cref="RowIndex"/> and the columns
        /// representing the groups of the <see cref="ColumnIndex"/>.
        /// The values of the frame are the number of observations in
        /// each group and are represented as integers.</returns>
        public DataFrame<R, C> Counts()
        {
            // Counting is done by the untyped base, and the result is then labelled with the typed
            // row and column keys. The frame therefore takes its shape from the base's count
            // matrix.
            return CountsMatrix().ToDataFrame<R, C>(RowIndex, ColumnIndex);
        }
    }
}
