using System;
using System.Diagnostics;
using Extreme.Mathematics.LinearAlgebra.Sparse;

namespace Extreme.Mathematics.Optimization.LinearProgramming
{
    /// <summary>
    /// Represents a constraint for a linear program.
    /// </summary>
    /// <remarks>
    /// Constraint objects are immutable, i.e. their properties may not be
    /// set. The properties of this class, therefore, do not include a 
    /// setting function.
    /// </remarks>
    [DebuggerDisplay("{Name}, {LowerBound} <= a{this.position} <= {UpperBound}")]
    public class LinearProgramConstraint : LinearProgramVector
    {
        LinearProgramConstraintType rowType;

        internal LinearProgramConstraint(string name, LinearProgramConstraintType constraintType,
            double rightHandSide)
            : base(name)
        {
            this.rowType = constraintType;
            switch (constraintType)
            {
                case LinearProgramConstraintType.EqualConstraint:
                    this.LowerBound = this.UpperBound = rightHandSide;
                    break;
                case LinearProgramConstraintType.LessThanOrEqualConstraint:
                    this.LowerBound = Double.NegativeInfinity;
                    this.UpperBound = rightHandSide;
                    break;
                case LinearProgramConstraintType.GreaterThanOrEqualConstraint:
                    this.LowerBound = rightHandSide;
                    this.UpperBound = Double.PositiveInfinity;
                    break;
            }
        }

        /// <summary>
        /// A constraint built from explicit bounds keeps the default rowType value, so
        /// SetRightHandSide and SetRange act on that default type.
        /// </summary>
        internal LinearProgramConstraint(string name, double lowerBound, double upperBound)
            : base(name)
        {
            LowerBound = lowerBound;
            UpperBound = upperBound;
        }

        /// <summary>
        /// Gets the constraint type.
        /// </summary>
        public LinearProgramConstraintType ConstraintType
        {
            get
            {
                return this.rowType;
            }
        }
        /// <summary>
        /// Sets the right hand side of the constraint.
        /// </summary>
        internal void SetRightHandSide(double value)
        {
            switch (this.rowType)
            {
                case LinearProgramConstraintType.LessThanOrEqualConstraint:
                    this.LowerBound = Double.NegativeInfinity;
                    this.UpperBound = value;
                    break;
                case LinearProgramConstraintType.EqualConstraint:
                    this.LowerBound = value;
                    this.UpperBound = value;
                    break;
                case LinearProgramConstraintType.GreaterThanOrEqualConstraint:
                    this.LowerBound = value;
                    this.UpperBound = Double.PositiveInfinity;
                    break;
            }
        }
        /// <summary>
        /// Sets the range of the constraint.
        /// </summary>
        internal void SetRange(double range)
        {
            // The range is applied to the finite bound. For example, a ≤ 10 constraint with range
            // 3 becomes 7 ≤ a ≤ 10.
            switch (this.rowType)
            {
                case LinearProgramConstraintType.LessThanOrEqualConstraint:
                    this.LowerBound = UpperBound - Math.Abs(range);
                    break;
                case LinearProgramConstraintType.EqualConstraint:
                    // For an equality constraint the sign of the range chooses the side: a
                    // positive range widens it upward and a negative range widens it downward.
                    if (range > 0)
                    {
                        UpperBound += Math.Abs(range);
                    }
                    else
                    {
                        LowerBound -= Math.Abs(range);
                    }
                    break;
                case LinearProgramConstraintType.GreaterThanOrEqualConstraint:
                    UpperBound = LowerBound + Math.Abs(range);
                    break;
            }
        }
    }
}
