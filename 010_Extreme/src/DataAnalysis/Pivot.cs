using System;
using Extreme.DataAnalysis;
using Extreme.Statistics;
using Extreme.Mathematics;

namespace Extreme.DataAnalysis
{
	/// <summary>
	/// Contains the results of a cross tabulation operation. Also known as contingency table.
	/// </summary>
	/// <typeparam name="R">The type type of values in the row index.</typeparam>
	/// <typeparam name="C">The type type of values in the column index.</typeparam>
	public class Pivot<R, C>
		: Pivot
	{
		// Hides base constructor so it can only be constructed internally.
		internal Pivot(Index<R> rowKeys, Index<C> columnKeys, int[] counts, int[] groups)
			: base(rowKeys, columnKeys, counts, groups)
		{
		}

		public new Index<R> RowIndex
		{
			get
			{
				// The cast relies on the constructor having been given an Index of R; any other
				// index type would fail here with an invalid cast.
				return (Index<R>)base.RowIndex;
			}
		}

		public new Index<C> ColumnIndex
		{
			get
			{
				// The cast relies on the constructor having been given an Index of C.
				return (Index<C>)base.ColumnIndex;
			}
		}
		/// <summary>
		/// Computes the counts.
		/// </summary>
		/// <returns>A matrix whose elements are the counts for the cells.</returns>
		public DataFrame<R, C> GetCounts()
		{
			// The counts matrix is relabelled with the typed row and column keys, so cells can be
			// addressed by key.
			return CountsMatrix().ToDataFrame<R, C>();
		}
	}
}
