/*
 * Three vector norms for convergence: Euclidean, maximum, and sum of absolute values.
 */
namespace Extreme.Mathematics.Algorithms;
public enum VectorConvergenceNorm
{
	EuclideanNorm,
	Maximum,
	SumOfAbsoluteValues
}
