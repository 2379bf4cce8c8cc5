namespace Extreme.Mathematics.Generic
{
    /// <summary>
    /// Interface that defines IEEE operations for complex numbers.
    /// </summary>
    public interface IComplexIeeeOperations<T, U> : IComplexElementaryFunctions<T, U>, IIeeeOperations<T>
    {
        T ComplexNaN { get; }
        T ComplexInfinity { get; }
        /// <summary>
        /// Tests for the complex infinity value, separate from the IEEE infinity checks.
        /// </summary>
        bool IsComplexInfinity(T value);
    }
}
