/*
 * Quantifier, Any (0) or All (1), applied across convergence tests.
 */
namespace Extreme.Mathematics.Algorithms;
public enum ConvergenceTestQuantifier
{
	Any,
	All
}
