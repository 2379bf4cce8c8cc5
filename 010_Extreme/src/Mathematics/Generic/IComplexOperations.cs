/*
 * Complex basics over T: conjugate, the imaginary unit, conjugate multiply, and a one-norm
 * returned as T.
 */
using System.Collections.Generic;
namespace Extreme.Mathematics.Generic;
public interface IComplexOperations<T> : IGroupOperations<T>, IComparer<T>, IEqualityComparer<T>
{
	T Conjugate(T operand);

	T ImaginaryOne
	{
		get;
	}

	T ConjugateMultiply(T left, T right);

	T OneNorm(T operand);
}
