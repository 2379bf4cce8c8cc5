namespace Extreme.Collections
{
    /// <summary>
    /// Enumerates the directions in which values are traversed.
    /// </summary>
    public enum Direction
    {
        Forward = 0,
        /// <summary>
        /// Backward traverses from the last value toward the first.
        /// </summary>
        Backward = 1,
    }
}
