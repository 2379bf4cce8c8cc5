namespace Extreme.Mathematics.Optimization
{
    /// <summary>
    /// Computes a one-dimensional unit step size using a line search.
    /// </summary>
    public class UnitLineSearch : OneDimensionalOptimizer
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of this class.
        /// </summary>
        /// <param name="extremumType">The type of extremum (minimum or maximum).</param>
        public UnitLineSearch(ExtremumType extremumType)
            : base(extremumType)
        {
        }

        #endregion

        /// <summary>
        /// The result is always a step of one. Only the objective at that point is evaluated.
        /// </summary>
        protected override void OnInit()
        {
            // Set the step size to 1 at the outset
            Bracket.Extremum = 1.0;
            // A single evaluation is made here; Iterate never changes the result.
            Bracket.ValueAtExtremum = Evaluate(1.0);
        }

        protected override void Iterate()
        {
        }

        protected override AlgorithmStatus TestConvergence()
        {
            // It reports convergence at once, because there is nothing further to search.
            return AlgorithmStatus.Converged;
        }
    }
}
