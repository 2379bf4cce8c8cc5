namespace Extreme.Mathematics.Calculus
{
    /// <summary>
    /// Integration rule used by the adaptive multi-dimensional integrator.
    /// </summary>
    public enum AdaptiveIntegratorNDRule
    {
        /// <summary>
        /// The default rule.
        /// </summary>
        Default,
        /// <summary>
        /// A rule of order 9.
        /// </summary>
        Order9,
        /// <summary>
        /// A rule of order 7.
        /// </summary>
        Order7,
        /// <summary>
        /// Use the three-dimensional rule.
        /// </summary>
        Use3DRule = 99
    }
}
