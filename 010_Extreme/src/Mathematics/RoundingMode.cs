/*
 * Four rounding directions, used by Round and IntegerDivide in the generic operations.
 */
namespace Extreme.Mathematics;
public enum RoundingMode
{
	TowardsZero,
	TowardsPositiveInfinity,
	TowardsNegativeInfinity,
	TowardsNearest
}
