namespace Extreme.Mathematics.Algorithms
{
    /// <summary>
    /// Describes the goal of an optimization.
    /// </summary>
    public enum OptimizationGoal
    {
        /// <summary>
        /// Stop at the first optimal solution.
        /// </summary>
        FirstOptimalSolution,
        /// <summary>
        /// Stop at the first feasible solution.
        /// </summary>
        FirstFeasibleSolution,
        /// <summary>
        /// Stop at the first feasible solution in range.
        /// </summary>
        FirstFeasibleSolutionInRange,
        /// <summary>
        /// Find all optimal solutions.
        /// </summary>
        AllOptimalSolutions
    }
}
