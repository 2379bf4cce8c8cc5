namespace Extreme.Mathematics.Generic
{
    /// <summary>
    /// Interface that defines operations for Euclidean rings.
    /// </summary>
    public interface IEuclideanRingOperations<T> : IRingOperations<T>
    {
        T IntegerDivide(T a, T b);
        T IntegerDivide(T a, T b, RoundingMode roundingMode);
        T Remainder(T a, T b);
        /// <summary>
        /// Returns the quotient and puts the remainder in c: 7 and 2 give 3 and 1.
        /// </summary>
        T DivideWithRemainder(T a, T b, out T c);
    }
}
