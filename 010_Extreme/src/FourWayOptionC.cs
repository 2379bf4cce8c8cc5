/*
 * A third separate four-valued enum that converts to A or B only with a cast.
 */
namespace Extreme;
internal enum FourWayOptionC
{
	First,
	Second,
	Third,
	Fourth
}
