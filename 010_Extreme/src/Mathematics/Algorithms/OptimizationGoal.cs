/*
 * Four optimization goals, FirstOptimalSolution (0) through AllOptimalSolutions (3).
 */
namespace Extreme.Mathematics.Algorithms;
public enum OptimizationGoal
{
	FirstOptimalSolution,
	FirstFeasibleSolution,
	FirstFeasibleSolutionInRange,
	AllOptimalSolutions
}
