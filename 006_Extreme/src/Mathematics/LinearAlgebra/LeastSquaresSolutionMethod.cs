using Extreme.Collections;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.Curves;

namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>
    /// Specifies a method of solving least squares problems.
    /// </summary>
    public enum LeastSquaresSolutionMethod
    {
        /// <summary>
        /// Use QR decomposition to solve a least squares problem.
        /// </summary>
        QRDecomposition,
        /// <summary>
        /// Use normal equations. This is efficient but is not very numerically stable.
        /// </summary>
        NormalEquations,
        /// <summary>
        /// Use singular value decomposition.
        /// </summary>
        SingularValueDecomposition,
        /// <summary>
        /// Force a non-negative solution.
        /// </summary>
        NonNegative
    }
}
