namespace Extreme.Mathematics.Optimization
{
    /// <summary>
    /// Represents a variable in a linear programming problem.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{Name}, {LowerBound} <= x{this.position} <= {UpperBound}")]
    public class LinearProgramVariable : DecisionVariable
    {
        /// <summary>
        /// Coefficient of this variable in the objective function.
        /// </summary>
        private double cost;

        internal LinearProgramVariable(string name) : base(name)
        {
            // Linear program variables start with a lower bound of zero, so they are nonnegative
            // unless the bound is changed afterwards.
            this.LowerBound = 0;
        }

        /// <summary>
        /// Gets or sets the cost associated with this decision variable.
        /// </summary>
        public double Cost
        {
            get
            {
                return cost;
            }
            set
            {
                cost = value;
            }
        }
    }
}
