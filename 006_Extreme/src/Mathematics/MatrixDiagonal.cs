using Extreme.Mathematics.Curves;

namespace Extreme.Mathematics
{
    /// <summary>
    /// Indicates whether the diagonal of a matrix is taken as unit or non-unit.
    /// </summary>
    public enum MatrixDiagonal
    {
        /// <summary>
        /// Non-unit diagonal.
        /// </summary>
        NonUnitDiagonal, 
        /// <summary>
        /// Unit diagonal.
        /// </summary>
        UnitDiagonal
    }
}
