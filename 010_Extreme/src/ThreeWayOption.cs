/*
 * Internal three-valued option, First through Third, numbered 0 to 2.
 */
namespace Extreme;
internal enum ThreeWayOption
{
	First,
	Second,
	Third
}
