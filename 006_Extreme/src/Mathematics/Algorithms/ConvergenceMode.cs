using Extreme.Mathematics.Generic;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;
using Extreme.Mathematics.Curves;

namespace Extreme.Mathematics.Algorithms
{
    /// <summary>
    /// Enumeration of convergence modes.
    /// </summary>
    public enum ConvergenceMode
    {
        /// <summary>
        /// Interval search
        /// </summary>
        Interval,
        /// <summary>
        /// Point search
        /// </summary>
        Point,
        /// <summary>
        /// Arbitrary tolerance function convergence
        /// </summary>
        Custom
    }
}
