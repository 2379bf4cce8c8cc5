using Extreme.Mathematics.Curves;

namespace Extreme.Mathematics
{
    /// <summary>
    /// Defines whether a matrix operation applies from left, or right.
    /// </summary>
    public enum MatrixOperationSide
    {
        /// <summary>
        /// Left.
        /// </summary>
        Left,
        /// <summary>
        /// Right.
        /// </summary>
        Right
    }
}
