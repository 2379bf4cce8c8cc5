namespace Extreme.Mathematics.Calculus
{
    /// <summary>
    /// Integration rule used by the adaptive two-dimensional integrator.
    /// </summary>
    public enum AdaptiveIntegrator2DRule
    {
        /// <summary>
        /// The default rule.
        /// </summary>
        Default,
        /// <summary>
        /// A rule of order 7.
        /// </summary>
        Order7,
        /// <summary>
        /// A rule of order 9.
        /// </summary>
        Order9,
        /// <summary>
        /// A rule of order 13.
        /// </summary>
        Order13
    }
}
