/*
 * Seven cubic spline kinds, Natural (0) through Monotonic (6).
 */
namespace Extreme.Mathematics.Curves;
public enum CubicSplineKind
{
	Natural,
	Clamped,
	Akima,
	Hermite,
	Smoothing,
	NotAKnot,
	Monotonic
}
