using System;
using System.Diagnostics;
using Extreme.Mathematics.LinearAlgebra.Sparse;

namespace Extreme.Mathematics.Optimization.LinearProgramming {
    /// <summary>
    /// Represents a variable in a LinearProgram instance.
    /// </summary>

    [DebuggerDisplay("{Name}, {LowerBound} <= x{this.position} <= {UpperBound}")]
    public class LinearProgramVariable : LinearProgramVector  {
        /// <summary>
        /// New variables start with the usual linear programming bounds, 0 &lt;= x &lt; +infinity.
        /// </summary>
        internal LinearProgramVariable(string name)
          : base(name) {
            this.LowerBound = 0.0;
            this.UpperBound = Double.PositiveInfinity;
        }
        
        private double cost;

        /// <summary>
        /// Gets or sets the variable's cost or objective function coefficient.
        /// </summary>
        /// 
        public double Cost {
            get { return cost; }
            set { cost = value; }
        }

        /// <summary>
        /// rowIndex refers to a constraint row, and a second call for the same row overwrites the
        /// earlier value instead of adding to it.
        /// </summary>
        internal void AddCoefficient(int rowIndex, double value) {
            this.coefficients[rowIndex] = value;
        }
    }
}
