/*
 * A typed view over the untyped Pivot base, exposing its row and column indexes as Index<R> and
 * Index<C> and its counts as a frame keyed by them.
 */
using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.DataAnalysis
{
    public class Pivot<R, C> : Pivot
    {
        internal Pivot(Index<R> rows, Index<C> columns, int[] rowCodes, int[] columnCodes)
            : base(rows, columns, rowCodes, columnCodes)
        {
        }

        new public Index<R> RowIndex
        {
            get
            {
                return (Index<R>)base.RowIndex;
            }
        }

        new public Index<C> ColumnIndex
        {
            get
            {
                return (Index<C>)base.ColumnIndex;
            }
        }

        /// <summary>
        /// Turns the base class's counts matrix into a frame keyed by R rows and C columns.
        /// </summary>
        public DataFrame<R, C> GetCounts()
        {
            return CountsMatrix().ToDataFrame<R, C>();
        }
    }
}
