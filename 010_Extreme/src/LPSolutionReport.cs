/*
 * Adds a reduced-cost vector to the base optimization solution report; only code inside this
 * assembly can assign it.
 */
namespace Extreme
{
    internal class LPSolutionReport : Extreme.Mathematics.Optimization.OptimizationSolutionReport
    {
        /// <summary>
        /// Stays null until the internal setter assigns it, since the constructor leaves it unset.
        /// </summary>
        private Extreme.Mathematics.Vector<double> reducedCosts;

        public LPSolutionReport()
        {
        }

        public Extreme.Mathematics.Vector<double> ReducedCosts
        {
            get
            {
                return reducedCosts;
            }
            internal set
            {
                reducedCosts = value;
            }
        }
    }
}
