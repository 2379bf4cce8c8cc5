using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.Generic;
using Extreme.Mathematics.Distributed;
using Extreme.Mathematics.Curves;

namespace Extreme.Mathematics.Generic
{
    /// <summary>
    /// Interface that defines operations for fractional structures.
    /// </summary>
    public interface IFractionalOperations<T>: IFieldOperations<T>
    {
        T Floor(T a);
        T Ceiling(T a);
        /// <summary>
        /// digits sets the precision and roundingMode the direction, e.g. TowardsZero.
        /// </summary>
        T Round(T a, int digits, RoundingMode roundingMode);
    }
}
