using Extreme.Collections;
using Extreme.Providers;

namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    /// <summary>
    /// Elementwise functions on vectors of <typeparamref name="T"/> (length, strided slice), as one implementation
    /// that the <see cref="ImplementationManager{T}"/> can choose.
    /// </summary>
    public interface IVectorFunctions<T> : IArrayFunctions<T, int, ArraySlice<T>>, IImplementation, IParallelized
    {
    }
}
