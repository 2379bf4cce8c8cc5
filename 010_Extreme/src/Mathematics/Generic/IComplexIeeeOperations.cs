/*
 * Adds ComplexNaN, ComplexInfinity and IsComplexInfinity to the complex elementary and IEEE
 * operations. These sit alongside the real-valued IsPositiveInfinity and IsNegativeInfinity checks
 * it inherits, not in place of them.
 */
using System.Collections.Generic;
namespace Extreme.Mathematics.Generic;
public interface IComplexIeeeOperations<T, U> : IComplexElementaryFunctions<T, U>, IComplexFieldOperations<T, U>, IComplexRingOperations<T, U>, IComplexOperations<T, U>, IComplexOperations<T>, IGroupOperations<T>, IComparer<T>, IEqualityComparer<T>, IRingOperations<T>, IVectorSpaceOperations<T, T>, IFieldOperations<T>, IDivisionOperations<T, T>, IRealOperations<T>, IFractionalOperations<T>, IIeeeOperations<T>
{
	T ComplexNaN
	{
		get;
	}

	T ComplexInfinity
	{
		get;
	}

	bool IsComplexInfinity(T value);
}
