namespace Extreme.Mathematics.Optimization.LinearProgramming
{
    /// <summary>
    /// Defines the types of constraints that are available in a linear program.
    /// </summary>
    public enum LinearProgramConstraintType
    {
        /// <summary>
        /// Represents a greater-than-or-equal constraint of the form
        /// lowerBound ≤ ax.
        /// </summary>
        GreaterThanOrEqualConstraint,
        /// <summary>
        /// Represents a less-than-or-equal constraint of the form
        /// ax ≤ upperBound
        /// </summary>
        LessThanOrEqualConstraint,
        /// <summary>
        /// Represents an equal constraint of the form
        /// lowerBound = ax = upperBound
        /// </summary>
        EqualConstraint,
        /// <summary>
        /// Represents a box constraint of the form
        /// lowerBound ≤ ax ≤ upperBound.
        /// </summary>
        BoxedConstraint
    }

    /// <summary>
    /// Chooses whether the primal or the dual form of the linear program is used.
    /// </summary>
    enum LinearProgramFormulation
    {
        Primal,
        Dual
    }

    /// <summary>
    /// Defines the status of a linear program.
    /// </summary>
    public enum LinearProgramStatus
    {
        /// <summary>
        /// The status is not known.
        /// </summary>
        Unknown,
        /// <summary>
        /// A feasible solution was found.
        /// </summary>
        Feasible,
        /// <summary>
        /// The program has no feasible solution.
        /// </summary>
        Infeasible,
        /// <summary>
        /// A dual feasible solution was found.
        /// </summary>
        DualFeasible,
        /// <summary>
        /// An optimal solution was found.
        /// </summary>
        Optimal,
        /// <summary>
        /// The program is unbounded.
        /// </summary>
        Unbounded
    }
}
