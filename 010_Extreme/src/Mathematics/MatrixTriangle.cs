/*
 * Selects the upper triangle, the lower triangle, or both triangles of a matrix.
 */
namespace Extreme.Mathematics;
public enum MatrixTriangle
{
	Upper,
	Lower,
	Both
}
