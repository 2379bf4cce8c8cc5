namespace Extreme.Mathematics.Generic
{
    /// <summary>
    /// Interface that defines operations for IEEE floating-point numbers.
    /// </summary>
    public interface IIeeeOperations<T> : IFieldOperations<T>
    {
        T NaN { get; }
        T PositiveInfinity { get; }
        T NegativeInfinity { get; }
        /// <summary>
        /// Needed because NaN never equals itself, so an equality test cannot detect it.
        /// </summary>
        bool IsNaN(T a);
        bool IsFinite(T a);
        bool IsPositiveInfinity(T a);
        bool IsNegativeInfinity(T a);
    }
}
