#region Using directives

using System;
using Extreme.Mathematics.LinearAlgebra.Sparse;
using Extreme.Mathematics.LinearAlgebra;

#endregion

namespace Extreme.Mathematics.Optimization.LinearProgramming
{
    /// <summary>
    /// Represents a variable in a linear program.
    /// </summary>
    public class LinearProgramVector
    {
        internal int position;
        string name;
        double lowerBound = 0.0;
        double upperBound = Double.PositiveInfinity;
        internal double value = 0.0;

        // The column of the constraint matrix corresponding to
        // this vector
        internal SparseVector coefficients;

        internal LinearProgramVector(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// Gets the name of the variable.
        /// </summary>
        public string Name
        {
            get { return name; }
        }

        internal bool IsFixed
        {
            get
            {
                double distance = upperBound - lowerBound;
                if (Double.IsInfinity(distance)) return false;
                // Bounds count as equal when they differ by at most a relative tolerance scaled by
                // 1 + |lower| + |upper|; an infinite bound is never fixed.
                return Math.Abs(distance) <=
                    (1 + Math.Abs(lowerBound) + Math.Abs(upperBound)) *
                    2.2250738585072014e-16;
            }
        }

        /// <summary>
        /// Gets or sets the lower bound for this variable.
        /// </summary>
        public double LowerBound
        {
            get { return lowerBound; }
            set { lowerBound = value; }
        }

        /// <summary>
        /// Gets or sets the upper bound for this variable.
        /// </summary>
        public double UpperBound
        {
            get { return upperBound; }
            set { upperBound = value; }
        }

        /// <summary>
        /// Gets the value that the linear program solver used for this variable in
        /// the last solution of the linear program.
        /// </summary>
        public double Value
        {
            get
            {
                return this.value;
            }
        }
    }
}
