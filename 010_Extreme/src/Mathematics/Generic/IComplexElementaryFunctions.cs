/*
 * Complex elementary functions over T with a real type U. They add Sqrt, Acos and Asin overloads
 * that take a real U, a Log with a chosen base, and the remaining inverse and inverse hyperbolic
 * functions.
 */
using System.Collections.Generic;
namespace Extreme.Mathematics.Generic;
public interface IComplexElementaryFunctions<T, U> : IComplexFieldOperations<T, U>, IComplexRingOperations<T, U>, IComplexOperations<T, U>, IComplexOperations<T>, IGroupOperations<T>, IComparer<T>, IEqualityComparer<T>, IRingOperations<T>, IVectorSpaceOperations<T, T>, IFieldOperations<T>, IDivisionOperations<T, T>, IRealOperations<T>, IFractionalOperations<T>
{
	T Sqrt(U a);

	T Log(T z, T newBase);

	T Acos(T z);

	T Acos(U a);

	T Asin(T z);

	T Asin(U a);

	T Atan(T z);

	T Tan(T z);

	T Asinh(T z);

	T Acosh(T z);

	T Atanh(T z);
}
