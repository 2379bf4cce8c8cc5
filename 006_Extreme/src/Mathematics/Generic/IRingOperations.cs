namespace Extreme.Mathematics.Generic
{
    /// <summary>
    /// Interface that defines operations for rings.
    /// </summary>
    public interface IRingOperations<T> : IVectorSpaceOperations<T, T>
    {
        T FromInt32(int value);
        int ToInt32(T value);
        T One { get; }
        /// <summary>
        /// Multiplies value by 2 to the power exponent: 3 with exponent 2 gives 12.
        /// </summary>
        T ScaleByPowerOfTwo(T value, int exponent);
    }
}
