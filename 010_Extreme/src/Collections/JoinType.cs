namespace Extreme.Collections
{
    /// <summary>
    /// Enumerates the ways two indexes can be joined.
    /// </summary>
    public enum JoinType
    {
        /// <summary>
        /// Outer keeps keys from both sides; Left and Right keep all keys from that side.
        /// </summary>
        Outer = 0,
        Inner = 1,
        Left = 2,
        Right = 3,
    }
}
