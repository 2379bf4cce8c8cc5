/*
 * Holds an immutable row index, column index and element value of type T, set once by the internal
 * constructor.
 */
namespace Extreme.Mathematics.LinearAlgebra
{
	public struct RowColumnValueTriplet<T>
	{
		public readonly int Row;
		public readonly int Column;
		public readonly T Value;

		internal RowColumnValueTriplet(int row, int column, T value)
		{
			Row = row;
			Column = column;
			Value = value;
		}
	}
}
