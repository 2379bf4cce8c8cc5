using Extreme.Mathematics.Curves;

namespace Extreme.Mathematics
{
    /// <summary>
    /// Describes a triangle in a matrix.
    /// </summary>
    public enum MatrixTriangle
    {
        /// <summary>
        /// The upper triangle .
        /// </summary>
        Upper,
        /// <summary>
        /// The lower triangle.
        /// </summary>
        Lower,
        /// <summary>
        /// Both the upper and lower triangle.
        /// </summary>
        Both,
        // Other names the callers use for the same values.
        Top = Upper,
        UpperTriangle = Upper,
        Bottom = Lower,
        LowerTriangle = Lower,
        Full = Both,
        UpperAndLower = Both
    }
}
