/*
 * Order9 is 1 and Order7 is 2, the reverse of the 2D and 3D enums; Use3DRule is 99.
 */
namespace Extreme.Mathematics.Calculus;
public enum AdaptiveIntegratorNDRule
{
	Default = 0,
	Order9,
	Order7,
	Use3DRule = 99
}
