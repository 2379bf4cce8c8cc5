/*
 * Rule choice for 3D: Default 0, then Order7, Order9 and Order11 at 1 to 3.
 */
namespace Extreme.Mathematics.Calculus;
public enum AdaptiveIntegrator3DRule
{
	Default = 0,
	Order7,
	Order9,
	Order11
}
