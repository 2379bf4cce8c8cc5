using Extreme.Mathematics.Generic;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;
using Extreme.Mathematics.Curves;

namespace Extreme.Mathematics
{
    /// <summary>
    /// Enumeration of return values from an algorithm.
    /// </summary>
    public enum AlgorithmStatus
    {
        /// <summary>
        /// Has not started execution.
        /// </summary>
        NoResult = 0,
        /// <summary>
        /// Still processing.
        /// </summary>
        Busy = -2,
        /// <summary>
        /// Algorithm converged.
        /// </summary>
        Converged = -1,
        /// <summary>
        /// Algorithm converged, but to a false solution.
        /// </summary>
        ConvergedToFalseSolution = 6,
        /// <summary>
        /// Algorithm did not converge after reaching the maximum number of iterations.
        /// </summary>
        IterationLimitExceeded = 1,
        /// <summary>
        /// Algorithm did not converge after reaching the maximum number of evaluations.
        /// </summary>
        EvaluationLimitExceeded = 5,
        /// <summary>
        /// A round-off error was encountered that prevented convergence.
        /// </summary>
        RoundOffError = 2,
        /// <summary>
        /// Bad function encountered.
        /// </summary>
        BadFunction = 3,
        /// <summary>
        /// Divergence
        /// </summary>
        Divergent = 4
    }
}
