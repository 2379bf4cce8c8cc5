namespace Extreme.Mathematics.Calculus
{
    /// <summary>
    /// The direction in which differences are taken.
    /// </summary>
    public enum DifferencesDirection
    {
        /// <summary>
        /// Backward differences.
        /// </summary>
        Backward,
        /// <summary>
        /// Central differences.
        /// </summary>
        Central,
        /// <summary>
        /// Forward differences.
        /// </summary>
        Forward
    }
}
