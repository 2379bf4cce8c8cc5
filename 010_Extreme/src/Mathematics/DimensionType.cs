/*
 * Column 1 and Row 2 are single bits, and Length 3 is their bitwise union; Unknown is 0.
 */
namespace Extreme.Mathematics;
public enum DimensionType
{
	Unknown,
	Row = 2,
	Column = 1,
	Length = 3
}
