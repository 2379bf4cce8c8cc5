namespace Extreme.Mathematics.Optimization
{
    /// <summary>
    /// Represents a variable of a linear programming optimization problem.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{Name}, {LowerBound} <= x{this.position} <= {UpperBound}")]
    public class LinearProgramVariable : DecisionVariable
    {
        internal LinearProgramVariable(string name)
            : base(name)
        {
            // Variables start nonnegative unless a caller changes the lower bound.
            this.LowerBound = 0;
        }

        private double cost;
        /// <summary>
        /// Gets or sets the objective cost coefficient of the variable.
        /// </summary>
        public double Cost { get { return cost; } set { cost = value; } }
    }
}
