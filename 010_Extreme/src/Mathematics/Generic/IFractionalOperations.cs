/*
 * Field operations plus Floor, Ceiling, and Round to a digit count under a given RoundingMode.
 */
using System.Collections.Generic;
namespace Extreme.Mathematics.Generic;
public interface IFractionalOperations<T> : IFieldOperations<T>, IDivisionOperations<T, T>, IRingOperations<T>, IVectorSpaceOperations<T, T>, IGroupOperations<T>, IComparer<T>, IEqualityComparer<T>
{
	T Floor(T a);

	T Ceiling(T a);

	T Round(T a, int digits, RoundingMode roundingMode);
}
