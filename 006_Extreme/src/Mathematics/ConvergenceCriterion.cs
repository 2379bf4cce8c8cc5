using Extreme.Mathematics.Curves;

namespace Extreme.Mathematics
{
    /// <summary>
    /// Convergence criterion used by some stepwise algorithms.
    /// </summary>
    public enum ConvergenceCriterion 
    {
        /// <summary>
        /// Convergence is reached if relative step size reaches
        /// within absolute tolerance of zero.
        /// </summary>
        WithinAbsoluteTolerance, 
        /// <summary>
        /// Convergence is reached if relative step size reaches
        /// within the relative ratio from the initial step.
        /// </summary>
        WithinRelativeTolerance,
        /// <summary>
        /// Convergence is reached if relative step size reaches
        /// within either absolute tolerance of zero or within
        /// the relative ratio from the initial step.
        /// </summary>
        WithinAnyTolerance,
        /// <summary>
        /// Convergence is reached if a specific number of steps have
        /// been performed.
        /// </summary>
        NumberOfIterations
    }
}
