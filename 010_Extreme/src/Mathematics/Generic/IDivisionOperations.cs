/*
 * Divide and Reciprocal return TClosure, which may be a different type from the operand type T.
 */
using System.Collections.Generic;
namespace Extreme.Mathematics.Generic;
public interface IDivisionOperations<T, TClosure> : IRingOperations<T>, IVectorSpaceOperations<T, T>, IGroupOperations<T>, IComparer<T>, IEqualityComparer<T>
{
	TClosure Divide(T a, T b);

	TClosure Reciprocal(T a);
}
