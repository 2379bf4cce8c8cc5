/*
 * Four matrix norms, numbered 0 to 3: Frobenius, one-norm, infinity-norm, and maximum.
 */
namespace Extreme.Mathematics;
public enum MatrixNorm
{
	Frobenius,
	OneNorm,
	InfinityNorm,
	Maximum
}
