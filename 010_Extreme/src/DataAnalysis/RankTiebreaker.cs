/*
 * Five ways to rank tied values: Average, Lowest, Highest, Random, or Compress.
 */
using System;
namespace Extreme.DataAnalysis;
public enum RankTiebreaker
{
	Average,
	Lowest,
	Highest,
	Random,
	Compress
}
