/*
 * Three values, numbered 0 to 2, for how a boundary interval is treated: Exclude, Include, or
 * CompleteAndInclude.
 */
namespace Extreme.DataAnalysis;
public enum BoundaryIntervalBehavior
{
	Exclude,
	Include,
	CompleteAndInclude
}
