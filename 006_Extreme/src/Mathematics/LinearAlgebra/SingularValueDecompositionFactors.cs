using Extreme.Mathematics.Curves;

namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>
    /// Enumeration that defines whether singular values and
    /// vectors are computed.
    /// </summary>
    public enum SingularValueDecompositionFactors
    {
        /// <summary>
        /// Singular values.
        /// </summary>
        SingularValues = 0x00,
        /// <summary>
        /// Left singular vectors.
        /// </summary>
        LeftSingularVectors = 0x01,
        /// <summary>
        /// Right singular vectors.
        /// </summary>
        RightSingularVectors = 0x02,
        /// <summary>
        /// All. Compute all singular values and vectors.
        /// </summary>
        All = SingularValues | LeftSingularVectors | RightSingularVectors,
        /// <summary>
        /// Thin. Compute economy-sized singular values and vectors.
        /// </summary>
        Thin = All | 0x04
    }
}
