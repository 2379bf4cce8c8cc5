/*
 * IEEE field operations: NaN and the two infinities as values, plus tests for NaN, for finiteness,
 * and for each signed infinity.
 */
using System.Collections.Generic;
namespace Extreme.Mathematics.Generic;
public interface IIeeeOperations<T> : IFieldOperations<T>, IDivisionOperations<T, T>, IRingOperations<T>, IVectorSpaceOperations<T, T>, IGroupOperations<T>, IComparer<T>, IEqualityComparer<T>
{
	T NaN
	{
		get;
	}

	T PositiveInfinity
	{
		get;
	}

	T NegativeInfinity
	{
		get;
	}

	bool IsNaN(T a);

	bool IsFinite(T a);

	bool IsPositiveInfinity(T a);

	bool IsNegativeInfinity(T a);
}
