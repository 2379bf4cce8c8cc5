/*
 * Two directions, Forward (0) or Backward (1), taken by IIndex.JoinWithNearest and
 * IVector.ReplaceMissingValues.
 */
namespace Extreme.DataAnalysis;
public enum Direction
{
	Forward,
	Backward
}
