/*
 * Values run 0 to 3, with All equal to LeftSingularVectors | RightSingularVectors; Thin is 7.
 */
namespace Extreme.Mathematics.LinearAlgebra;
public enum SingularValueDecompositionFactors
{
	SingularValues,
	LeftSingularVectors,
	RightSingularVectors,
	All,
	Thin = 7
}
