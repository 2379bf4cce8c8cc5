using System;

namespace Extreme.Mathematics.Algorithms
{
    /// <summary>
    /// Describes how the error of a vector is measured in convergence tests.
    /// </summary>
    public enum VectorConvergenceErrorMeasure
    {
        /// <summary>
        /// The norm of the vector.
        /// </summary>
        Norm,
        /// <summary>
        /// Each element separately.
        /// </summary>
        [Obsolete("Use the Elementwise value instead.")]
        Componentwise,
        /// <summary>
        /// Each element separately.
        /// </summary>
        Elementwise
    }
}
