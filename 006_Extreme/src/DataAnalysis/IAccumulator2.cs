using Extreme.Mathematics.Curves;

namespace Extreme.DataAnalysis
{
    /// <summary>
    /// Interface implemented by all accumulators that accumulate more than one variable.
    /// </summary>
    public interface IAccumulator2<T, U, V>
    {
        /// <summary>
        /// Resets the accumulation.
        /// </summary>
        void Reset();

        /// <summary>
        /// Gets the current value of the accumulation during the accumulation process.
        /// </summary>
        V CurrentValue { get; }

        /// <summary>
        /// Adds one value to the accumulation result.
        /// </summary>
        /// <param name="value1">The value1.</param>
        /// <param name="value2">The value2.</param>
        void Add(T value1, U value2);

        /// <summary>
        /// Gets a value indicating whether this instance has a value.
        /// </summary>
        bool HasValue { get; }

        /// <summary>
        /// Removes one value from the accumulation result.
        /// </summary>
        /// <param name="value1">The value1.</param>
        /// <param name="value2">The value2.</param>
        void Remove(T value1, U value2);
    }
}
