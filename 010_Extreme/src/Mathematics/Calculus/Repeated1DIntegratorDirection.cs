/*
 * Picks X or Y as the direction for repeated one-dimensional integration.
 */
namespace Extreme.Mathematics.Calculus;
public enum Repeated1DIntegratorDirection
{
	X,
	Y
}
