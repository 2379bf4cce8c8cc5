/*
 * Specializes the linear constraint for linear programs, adding no state and forwarding both
 * construction forms unchanged to the base class.
 */
namespace Extreme.Mathematics.Optimization
{
    /// <summary>
    /// Represents a linear constraint in a linear programming problem.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{Name}, {LowerBound} <= a{this.position} <= {UpperBound}")]
    public class LinearProgramConstraint : LinearConstraint
    {
        /// <summary>
        /// Internal constructors mean only code in this assembly creates these constraints.
        /// </summary>
        internal LinearProgramConstraint(string name, ConstraintType type, double rhs)
            : base(name, type, rhs)
        {
        }
        internal LinearProgramConstraint(string name, double lowerBound, double upperBound)
            : base(name, lowerBound, upperBound)
        {
        }
    }
}
