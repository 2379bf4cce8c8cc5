using System;
using Extreme.Mathematics.LinearAlgebra;
using System.ComponentModel;

namespace Extreme.Mathematics.Algorithms 
{
    /// <summary>
    /// Defines how a numerical algorithm is determined to have converged.
    /// </summary>
    public enum ConvergenceCriterion
    {
        /// <summary>
        /// Convergence results if the absolute value of a work variable is less than the tolerance
        /// value.
        /// </summary>
        WithinAbsoluteTolerance,
        /// <summary>
        /// Convergence results if the absolute value of a work variable divided by the work 
        /// variable of the previous iteration is less than the tolerance value.
        /// </summary>
        WithinRelativeTolerance,
        /// <summary>
        /// Convergence results if either the absolute value or the relative-to-previous-iteration
        /// value of the work variable is less than the tolerance value.
        /// </summary>
        WithinAnyTolerance,
        /// <summary>
        /// Convergence results after a defined number of iterations. With this type of convergence
        /// an algorithm will run exactly the number of iterations specified.
        /// </summary>
        NumberOfIterations
    }

    /// <summary>
    /// DoubleEvaluator is a function without arguments that yields a real result.
    /// </summary>
    /// <returns>The computed value.</returns>
    public delegate double DoubleEvaluator();

    /// <summary>
    /// These codes use negative values for non-final states and positive values for failures, with
    /// zero meaning normal completion.
    /// </summary>
    [Obsolete("Use the AlgorithmStatus enumeration instead.")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public enum IterationResultCode
    {
        NoResult = -1,
        Busy = -2,
        Normal = 0,
        IterationLimitExceeded = 1,
        RoundOffError = 2,
        BadFunction = 3,
        Divergent = 4,
    }
}
