/*
 * Missing-value policies for one series; Default and Discard share 0, and Ignore and Nothing share
 * 1.
 */
namespace Extreme.DataAnalysis;
public enum MissingValueAction
{
	Default = 0,
	Discard = 0,
	Ignore,
	Nothing = 1,
	Fail,
	ReplaceWithPrevious,
	ReplaceWithNext,
	ReplaceWithValue
}
