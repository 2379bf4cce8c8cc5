/*
 * RowMajor is 101 and ColumnMajor is 102, with NotApplicable as 0.
 */
namespace Extreme.Mathematics;
public enum MatrixElementOrder
{
	RowMajor = 101,
	ColumnMajor = 102,
	NotApplicable = 0
}
