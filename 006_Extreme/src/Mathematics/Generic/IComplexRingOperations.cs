namespace Extreme.Mathematics.Generic
{
    /// <summary>
    /// Interface that defines ring operations for complex numbers.
    /// </summary>
    public interface IComplexRingOperations<T, U> : IComplexOperations<T, U>, IRingOperations<T>
    {
        /// <summary>
        /// Scales a complex value by a real U without first making it complex.
        /// </summary>
        T Multiply(T left, U right);
    }
}
