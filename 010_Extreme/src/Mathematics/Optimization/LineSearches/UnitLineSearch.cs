/*
 * Evaluates the objective once, at step length 1.0, during initialization and stores that point
 * and its value in EG. No iteration step runs, and convergence is reported at once.
 */
namespace Extreme.Mathematics.Optimization.LineSearches
{
    public class UnitLineSearch : OneDimensionalOptimizer
    {
        public UnitLineSearch(ExtremumType extremumType)
            : base(extremumType)
        {
        }

        protected override void OnInit()
        {
            EG.BB = 1.0;
            EG.CB = Evaluate(1.0);
        }

        protected override void Iterate()
        {
        }

        protected override AlgorithmStatus TestConvergence()
        {
            return AlgorithmStatus.Converged;
        }
    }
}
