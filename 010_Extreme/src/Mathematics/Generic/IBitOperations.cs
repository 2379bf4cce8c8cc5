/*
 * Adds shifts by an int count and Or, And, Xor and Not to the group operations on T.
 */
using System.Collections.Generic;
namespace Extreme.Mathematics.Generic;
public interface IBitOperations<T> : IGroupOperations<T>, IComparer<T>, IEqualityComparer<T>
{
	T LeftShift(T a, int b);

	T RightShift(T a, int b);

	T Or(T a, T b);

	T And(T a, T b);

	T Xor(T a, T b);

	T Not(T a);
}
