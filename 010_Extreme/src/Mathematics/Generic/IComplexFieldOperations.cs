/*
 * Complex field operations: besides T-by-T division, Divide mixes a complex T with a real U on
 * either side.
 */
using System.Collections.Generic;
namespace Extreme.Mathematics.Generic;
public interface IComplexFieldOperations<T, U> : IComplexRingOperations<T, U>, IComplexOperations<T, U>, IComplexOperations<T>, IGroupOperations<T>, IComparer<T>, IEqualityComparer<T>, IRingOperations<T>, IVectorSpaceOperations<T, T>, IFieldOperations<T>, IDivisionOperations<T, T>
{
	T Divide(T left, U right);

	T Divide(U left, T right);
}
