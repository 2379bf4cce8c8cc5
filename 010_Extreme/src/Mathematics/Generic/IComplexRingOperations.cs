/*
 * Complex ring operations plus multiplication of a complex T by a real U.
 */
using System.Collections.Generic;
namespace Extreme.Mathematics.Generic;
public interface IComplexRingOperations<T, U> : IComplexOperations<T, U>, IComplexOperations<T>, IGroupOperations<T>, IComparer<T>, IEqualityComparer<T>, IRingOperations<T>, IVectorSpaceOperations<T, T>
{
	T Multiply(T left, U right);
}
