/*
 * Ring operations: the unit One, conversion to and from int, and scaling by a power of two.
 */
using System.Collections.Generic;
namespace Extreme.Mathematics.Generic;
public interface IRingOperations<T> : IVectorSpaceOperations<T, T>, IGroupOperations<T>, IComparer<T>, IEqualityComparer<T>
{
	T One
	{
		get;
	}

	T FromInt32(int value);

	int ToInt32(T value);

	T ScaleByPowerOfTwo(T value, int exponent);
}
