/*
 * Real-number operations: Epsilon, MinPositiveValue and Pi, the elementary and hyperbolic
 * functions, Atan2, Pow, and FromDouble to convert a double into T.
 */
using System.Collections.Generic;
namespace Extreme.Mathematics.Generic;
public interface IRealOperations<T> : IFractionalOperations<T>, IFieldOperations<T>, IDivisionOperations<T, T>, IRingOperations<T>, IVectorSpaceOperations<T, T>, IGroupOperations<T>, IComparer<T>, IEqualityComparer<T>
{
	T Epsilon
	{
		get;
	}

	T MinPositiveValue
	{
		get;
	}

	T Pi
	{
		get;
	}

	T Sqrt(T a);

	T Exp(T a);

	T Log(T a);

	T Sin(T a);

	T Cos(T a);

	T Atan2(T y, T x);

	T Sinh(T a);

	T Cosh(T a);

	T Pow(T a, T b);

	T FromDouble(double x);
}
