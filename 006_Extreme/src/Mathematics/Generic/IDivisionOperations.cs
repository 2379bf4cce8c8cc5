namespace Extreme.Mathematics.Generic
{
    /// <summary>
    /// Interface that defines division operations.
    /// </summary>
    public interface IDivisionOperations<T, TClosure> : IRingOperations<T>
    {
        /// <summary>
        /// The result type TClosure may differ from T; fields use T itself.
        /// </summary>
        TClosure Divide(T a, T b);
        TClosure Reciprocal(T a);
    }
}
