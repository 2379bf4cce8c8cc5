/*
 * Four least-squares methods; NonNegative (3) is a fourth beyond the three of the curve-fitting
 * enum.
 */
namespace Extreme.Mathematics.LinearAlgebra;
public enum LeastSquaresSolutionMethod
{
	QRDecomposition,
	NormalEquations,
	SingularValueDecomposition,
	NonNegative
}
