namespace Extreme.Mathematics.Generic
{
    /// <summary>
    /// Interface that defines operations for complex numbers.
    /// </summary>
    public interface IComplexOperations<T> : IGroupOperations<T>
    {
        T Conjugate(T operand);
        T ImaginaryOne { get; }
        /// <summary>
        /// Multiplies the two operands with one of them conjugated.
        /// </summary>
        T ConjugateMultiply(T left, T right);
        T OneNorm(T operand);
    }

    /// <summary>
    /// Interface that defines operations for complex numbers
    /// with real and imaginary parts of a specified type.
    /// </summary>
    public interface IComplexOperations<T, U> : IComplexOperations<T>
    {
        U Magnitude(T operand);
        U Phase(T operand);
        T FromPolar(U magnitude, U phase);
        /// <summary>
        /// Mixed overloads take a real U; Subtract exists in both orders because it is not
        /// commutative.
        /// </summary>
        T Add(T left, U right);
        T Subtract(T left, U right);
        T Subtract(U left, T right);
    }
}
