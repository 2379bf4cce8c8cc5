using Extreme.Mathematics.Algorithms;
namespace Extreme.Mathematics {

	using System;

	/// <summary>
	/// Mise á disposition d'algorithmes communs á différents types.
	/// </summary>
	public static class AlgorithmHelper {

		/// <summary>
		/// Teste si une valeur est dans la limite de tolérance spécifiée.
		/// </summary>
		/// <param name="algorithm">Un algorithm itératif</param>
		/// <param name="estimatedError">L'erreur estimée, par exemple, la différence entre deux itérations consécutives.</param>
		/// <param name="x">Une valeur calculée, utilisée uniquement dans le calcul de tolérance relative.</param>
		/// <returns>Vrai si la valeur est dans la limite de tolérance spécifiée pour l'algorithme, fasle sinon.</returns>
		public static bool IsValueWithinTolerance(IterativeAlgorithm algorithm, double estimatedError, double x) {
			// The algorithm supplies both the criterion and the tolerances. x is only used by the
			// relative and the combined tests.
			if (algorithm == null) { ThrowException.ArgumentNull("algorithm"); }

			switch (algorithm.ConvergenceCriterion) {
				case ConvergenceCriterion.WithinAbsoluteTolerance:
					return Math.Abs(estimatedError) <= algorithm.AbsoluteTolerance;
				case ConvergenceCriterion.WithinRelativeTolerance:
					// The bound scales with the size of x. For x = 100 and a relative tolerance of
					// 1e-8, errors up to 1e-6 pass. When x is 0, only an error of exactly 0
					// passes.
					return Math.Abs(estimatedError) <= Math.Abs(x) * algorithm.RelativeTolerance;
				case ConvergenceCriterion.WithinAnyTolerance:
					// The larger of the two bounds is used, so the absolute tolerance still lets
					// values near zero converge.
					double bound = Math.Max(algorithm.AbsoluteTolerance, Math.Abs(x) * algorithm.RelativeTolerance);
					return (Math.Abs(estimatedError) <= bound);
				case ConvergenceCriterion.NumberOfIterations:
					// This criterion ignores the error and returns true only once the iteration
					// count equals MaxIterations.
					return (algorithm.IterationsNeeded == algorithm.MaxIterations);
				default:
					throw Messages.InvalidPropertyException("ConvergenceCriterion");
			}
		}

		/// <summary>
		/// Teste si un intervalle est dans la limite de tolérance spécifiée.
		/// </summary>
		/// <param name="algorithm">Un algorithm itératif.</param>
		/// <param name="lowerBound">La limite inférieur de l'intervalle.</param>
		/// <param name="upperBound">La limité supérieur de l'intervalle.</param>
		/// <returns>Vrai si l'intervalle est dans la limite de tolerance spécifiée pour l'algorithme, faux sinon.</returns>
		public static bool IsIntervalWithinTolerance(IterativeAlgorithm algorithm, double lowerBound, double upperBound) {
			if (algorithm == null) { ThrowException.ArgumentNull("algorithm"); }

			// This is checked before the bounds are compared, so bound order does not matter for
			// it.
			if (algorithm.ConvergenceCriterion == ConvergenceCriterion.NumberOfIterations) {
				return (algorithm.IterationsNeeded == algorithm.MaxIterations);
			}

			// A reversed interval never counts as converged. A zero-width interval always does,
			// even at 0 where the relative test could not pass.
			if (upperBound < lowerBound) { return false; } else if (upperBound == lowerBound) { return true; }

			switch (algorithm.ConvergenceCriterion) {
				case ConvergenceCriterion.WithinAbsoluteTolerance:
					return (Math.Abs(upperBound - lowerBound) <= algorithm.AbsoluteTolerance);
				case ConvergenceCriterion.WithinRelativeTolerance:
					// This is the sum of the magnitudes, twice their average, so the next line
					// compares 2*width with the sum. For [1, 1.00000001] the width is 1e-8, so
					// 2e-8 is compared with about 2 * RelativeTolerance.
					double average = Math.Abs(upperBound) + Math.Abs(lowerBound);
					return (Math.Abs(2.0 * (upperBound - lowerBound)) <= average * algorithm.RelativeTolerance);
				case ConvergenceCriterion.WithinAnyTolerance:
					// The comparison here is strict, unlike the <= used for the absolute-only
					// criterion.
					if (Math.Abs(upperBound - lowerBound) < algorithm.AbsoluteTolerance) { return true; }
					double av = Math.Abs(upperBound) + Math.Abs(lowerBound);
					return (Math.Abs(2.0 * (upperBound - lowerBound)) <= av * algorithm.RelativeTolerance);
				default:
					throw Messages.InvalidPropertyException("ConvergenceCriterion");
			}
		}

		/// <summary>
		/// Throws an appropriate convergence exception given a convergence status.
		/// </summary>
		/// <param name="code">The convergence status code.</param>
		/// <returns>A ConvergenceException.</returns>
		internal static ConvergenceException ConvergenceException(AlgorithmStatus code) {
			string resourceId;
			switch (code) {
				case AlgorithmStatus.BadFunction:
					resourceId = "codeBadFunction";
					break;
				case AlgorithmStatus.Divergent:
					resourceId = "codeDivergent";
					break;
				case AlgorithmStatus.IterationLimitExceeded:
					resourceId = "codeIterationLimitExceeded";
					break;
				case AlgorithmStatus.RoundOffError:
					resourceId = "codeRoundOffError";
					break;
				case AlgorithmStatus.NoResult:
					resourceId = "codeNoResult";
					break;
				// Any status not listed, including Converged, maps to the no-result message.
				default:
					resourceId = "codeNoResult";
					break;
			}
			return new ConvergenceException(Resources.GetString(resourceId));
		}

	}
}
