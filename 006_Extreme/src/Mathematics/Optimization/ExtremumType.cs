namespace Extreme.Mathematics.Optimization
{
    /// <summary>
    /// Defines whether an objective function should be maximized or minimized.
    /// </summary>
    public enum ExtremumType
    {
        /// <summary>
        /// Find the minimum (or local minimum) of an objective function.
        /// </summary>
        Minimum, 
        /// <summary>
        /// Find the maximum (or local maximum) of an objective function.
        /// </summary>
        Maximum 
    };
}
