/*
 * Same four members and values as FourWayOptionA, but a distinct type.
 */
namespace Extreme;
internal enum FourWayOptionB
{
	First,
	Second,
	Third,
	Fourth
}
