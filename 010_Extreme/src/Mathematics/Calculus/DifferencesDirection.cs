/*
 * Finite-difference direction: Backward 0, Central 1, Forward 2.
 */
namespace Extreme.Mathematics.Calculus;
public enum DifferencesDirection
{
	Backward,
	Central,
	Forward
}
