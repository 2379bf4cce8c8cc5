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
        UnitDiagonal,
        // Other names the callers use for the same values.
        NonUnit = NonUnitDiagonal,
        NonunitDiagonal = NonUnitDiagonal,
        NonUnitTriangular = NonUnitDiagonal,
        NonSingular = NonUnitDiagonal,
        General = NonUnitDiagonal,
        Unit = UnitDiagonal,
        UnitTriangular = UnitDiagonal
    }
}
