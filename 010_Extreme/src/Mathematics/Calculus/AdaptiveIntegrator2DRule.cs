/*
 * Rule choice for 2D adaptive integration: Default 0, then orders 7, 9 and 13.
 */
namespace Extreme.Mathematics.Calculus;
public enum AdaptiveIntegrator2DRule
{
	Default = 0,
	Order7,
	Order9,
	Order13
}
