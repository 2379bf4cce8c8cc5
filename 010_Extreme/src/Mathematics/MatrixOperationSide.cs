/*
 * Which side, Left or Right, a matrix operation applies on.
 */
namespace Extreme.Mathematics;
public enum MatrixOperationSide
{
	Left,
	Right
}
