/*
 * NonUnitDiagonal (0) or UnitDiagonal (1) marker for a matrix diagonal.
 */
namespace Extreme.Mathematics;
public enum MatrixDiagonal
{
	NonUnitDiagonal,
	UnitDiagonal
}
