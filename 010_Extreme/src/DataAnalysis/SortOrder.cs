/*
 * Sort direction, with None (0) before Ascending and Descending; taken by IIndex.Sort and
 * IVector.Sort.
 */
namespace Extreme.DataAnalysis;
public enum SortOrder
{
	None,
	Ascending,
	Descending
}
