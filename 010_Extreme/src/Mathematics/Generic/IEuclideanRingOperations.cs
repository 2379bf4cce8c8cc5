/*
 * Euclidean ring division: integer divide, optionally under a RoundingMode, remainder, and a
 * combined divide that hands back a second T through out c.
 */
using System.Collections.Generic;
namespace Extreme.Mathematics.Generic;
public interface IEuclideanRingOperations<T> : IRingOperations<T>, IVectorSpaceOperations<T, T>, IGroupOperations<T>, IComparer<T>, IEqualityComparer<T>
{
	T IntegerDivide(T a, T b);

	T IntegerDivide(T a, T b, RoundingMode roundingMode);

	T Remainder(T a, T b);

	T DivideWithRemainder(T a, T b, out T c);
}
