/*
 * ConjugateTranspose 3 is the bitwise union of Transpose 1 and Conjugate 2; None is 0.
 */
namespace Extreme.Mathematics;
public enum TransposeOperation
{
	None,
	Transpose,
	ConjugateTranspose = 3,
	Conjugate = 2
}
