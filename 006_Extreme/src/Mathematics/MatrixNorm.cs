using Extreme.Mathematics;
using Extreme.Collections;
using Extreme.Mathematics.Curves;

namespace Extreme.Mathematics
{
    /// <summary>
    /// Norms for matrices.
    /// </summary>
    public enum MatrixNorm
    {
        /// <summary>
        /// Frobenius norm, also described as "sum of squares" norm.
        /// </summary>
        Frobenius,
        /// <summary>
        /// One norm. The One norm of a matrix is the maximum absolute column sum.
        /// </summary>
        OneNorm,
        /// <summary>
        /// Infinity norm. The infinity norm of a matrix norm is the maximum absolute
        /// row sum.
        /// </summary>
        InfinityNorm,
        /// <summary>
        /// Maximum norm. The maximum norm is the largest value of matrix elements.
        /// </summary>
        Maximum,
        /// <summary>
        /// The 2-norm (largest singular value).
        /// </summary>
        Two,
        // Other names the callers use for the same norms.
        Spectral = Two,
        One = OneNorm,
        MaxColumnSumNorm = OneNorm,
        MaximumAbsoluteColumnSum = OneNorm,
        OneUpperBoundForInfinity = OneNorm,
        Infinity = InfinityNorm,
        FrobeniusNorm = Frobenius,
        Euclidean = Frobenius,
        EuclideanNorm = Frobenius,
        EntrywiseNormL2 = Frobenius,
        Zero = Frobenius,
        MaxAbs = Maximum,
        MaxAbsNorm = Maximum,
        MaxAbsoluteNorm = Maximum,
        MaxAbsoluteValue = Maximum,
        LargestElement = Maximum,
        MaximumNorm = Maximum,
        Supremum = Maximum
    }

    
}
