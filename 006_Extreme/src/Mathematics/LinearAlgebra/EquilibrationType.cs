using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>
    /// Specifies whether a matrix is to be equilibrated before the solution procedure
    /// is applied.
    /// </summary>
    internal enum EquilibrationType
    {
        /// <summary>
        /// Selects which scaling is applied to the matrix before solving.
        /// </summary>
        None,
        RowOnly,
        ColumnOnly,
        Both
    }


}
