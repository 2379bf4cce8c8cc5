using Extreme.Mathematics.Distributed;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.Generic;
using Extreme.Mathematics.Curves;

namespace Extreme.Mathematics.Generic
{
    /// <summary>
    /// Defines operations for fields.
    /// </summary>
    public interface IFieldOperations<T> : IDivisionOperations<T, T>
    {
    }
}
