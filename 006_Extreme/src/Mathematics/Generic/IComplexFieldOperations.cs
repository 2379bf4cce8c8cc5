namespace Extreme.Mathematics.Generic
{
    /// <summary>
    /// Interface that defines field operations for complex numbers.
    /// </summary>
    public interface IComplexFieldOperations<T, U> : IComplexRingOperations<T, U>, IFieldOperations<T>
    {
        T Divide(T left, U right);
        /// <summary>
        /// Real divided by complex; order matters, so both argument orders exist.
        /// </summary>
        T Divide(U left, T right);
    }
}
