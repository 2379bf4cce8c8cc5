using Extreme.Mathematics.Curves;

namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>
    /// Enumeration that defines whether singular values and
    /// vectors are computed.
    /// </summary>
    public enum GeneralizedSingularValueDecompositionFactors
    {
        /// <summary>
        /// Singular values.
        /// </summary>
        SingularValues = 0x00,
        /// <summary>
        /// Primary singular vectors.
        /// </summary>
        PrimarySingularVectors = 0x01,
        /// <summary>
        /// Secondary singular vectors.
        /// </summary>
        SecondarySingularVectors = 0x02,
        /// <summary>
        /// All the factors that belong to both matrices.
        /// </summary>
        SharedFactors = 0x04,
        /// <summary>
        /// All. Compute all singular values and vectors.
        /// </summary>
        All = SingularValues | PrimarySingularVectors | SecondarySingularVectors | SharedFactors,
        /// <summary>
        /// Thin. Compute economy-sized singular values and vectors.
        /// </summary>
        Thin = All | 0x08
    }
}
