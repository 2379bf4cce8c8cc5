/*
 * Internal four-valued option, First through Fourth, numbered 0 to 3.
 */
namespace Extreme;
internal enum FourWayOptionA
{
	First,
	Second,
	Third,
	Fourth
}
