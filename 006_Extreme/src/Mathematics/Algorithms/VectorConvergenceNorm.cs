namespace Extreme.Mathematics.Algorithms
{
    /// <summary>
    /// Describes the vector norm used in convergence tests.
    /// </summary>
    public enum VectorConvergenceNorm
    {
        /// <summary>
        /// The Euclidean norm.
        /// </summary>
        EuclideanNorm,
        /// <summary>
        /// The largest absolute value.
        /// </summary>
        Maximum,
        /// <summary>
        /// The sum of the absolute values.
        /// </summary>
        SumOfAbsoluteValues
    }
}
