namespace Extreme.Mathematics.Generic
{
    /// <summary>
    /// Interface that defines bitwise operations.
    /// </summary>
    public interface IBitOperations<T> : IGroupOperations<T>
    {
        /// <summary>
        /// Shifts a left by b bits: 1 shifted by 3 gives 8.
        /// </summary>
        T LeftShift(T a, int b);
        T RightShift(T a, int b);
        T Or(T a, T b);
        T And(T a, T b);
        T Xor(T a, T b);
        T Not(T a);
    }
}
