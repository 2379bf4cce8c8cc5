/*
 * Root of the generic arithmetic hierarchy: MinValue and MaxValue bounds, Zero, Abs, Add, Subtract
 * and Negate, plus comparison and equality.
 */
using System.Collections.Generic;
namespace Extreme.Mathematics.Generic;
public interface IGroupOperations<T> : IComparer<T>, IEqualityComparer<T>
{
	T MinValue
	{
		get;
	}

	T MaxValue
	{
		get;
	}

	T Zero
	{
		get;
	}

	T Abs(T a);

	T Add(T a, T b);

	T Subtract(T a, T b);

	T Negate(T a);
}
