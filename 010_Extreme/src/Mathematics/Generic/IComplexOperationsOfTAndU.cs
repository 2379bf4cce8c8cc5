/*
 * Operations on a type T with a magnitude and phase of type U, construction from polar form, and
 * mixed T/U add and subtract.
 */
using System.Collections.Generic;
namespace Extreme.Mathematics.Generic;
public interface IComplexOperations<T, U> : IComplexOperations<T>, IGroupOperations<T>, IComparer<T>, IEqualityComparer<T>
{
	U Magnitude(T operand);

	U Phase(T operand);

	T FromPolar(U magnitude, U phase);

	T Add(T left, U right);

	T Subtract(T left, U right);

	/// <summary>
	/// Subtraction is not commutative, so both the T−U and U−T orders are declared, while a single
	/// Add overload is enough.
	/// </summary>
	T Subtract(U left, T right);
}
