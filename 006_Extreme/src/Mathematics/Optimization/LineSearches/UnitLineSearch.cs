using Extreme.Mathematics;

namespace Extreme.Mathematics.Optimization.LineSearches
{
	/// <summary>
	/// Does not search any direction, but simply tests the provided unit step.
	/// </summary>
	public class UnitLineSearch : OneDimensionalOptimizer
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="UnitLineSearch"/> class.
		/// </summary>
		/// <param name="extremumType">Whether this optimizer should search for local minima or maxima</param>
		public UnitLineSearch(ExtremumType extremumType)
			: base(extremumType)
		{ }

		/// <summary>
		/// Sets the search parameter to 1.
		/// </summary>
		protected override void OnInit()
		{
			// The step length is fixed at 1, and the objective is evaluated once there.
			SolutionReport.SearchParameter = 1.0;
			SolutionReport.OptimalValue = Evaluate(1.0);
		}

		/// <summary>
		/// Does nothing.
		/// </summary>
		protected override void Iterate()
		{ }

		/// <summary>
		/// Indicates that the algorithm has converged.
		/// </summary>
		/// <returns><see cref="AlgorithmStatus.Converged"/></returns>
		protected override AlgorithmStatus TestConvergence()
		{
			// Always reports convergence, so no iterations are run beyond initialization.
			return AlgorithmStatus.Converged;
		}
	}
}
