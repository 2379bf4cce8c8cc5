/*
 * A linear programming constraint that adds no members of its own and passes either a type with an
 * offset or lower and upper bounds to LinearConstraint.
 */
namespace Extreme.Mathematics.Optimization
{
    /// <summary>
    /// Represents a constraint in a linear programming optimization problem.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{Name}, {LowerBound} <= a{this.position} <= {UpperBound}")]
    public class LinearProgramConstraint : LinearConstraint
    {
        internal LinearProgramConstraint(string name, ConstraintType type, double offset)
            : base(name, type, offset) { }

        /// <summary>
        /// Takes both bounds directly, matching the l ≤ Ax ≤ u form.
        /// </summary>
        internal LinearProgramConstraint(string name, double lowerBound, double upperBound)
            : base(name, lowerBound, upperBound) { }
    }
}
