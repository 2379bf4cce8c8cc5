using Extreme.Mathematics.Curves;

namespace Extreme.DataAnalysis
{
    /// <summary>
    /// Interface implemented by all accumulators that accumulate one variable only.
    /// </summary>
    public interface IAccumulator<T, U>
    {
        /// <summary>
        /// Resets the accumulation.
        /// </summary>
        void Reset();

        /// <summary>
        /// Gets the current value of the accumulation during the accumulation process.
        /// </summary>
        U CurrentValue { get; }

        /// <summary>
        /// Adds one value to the accumulation result.
        /// </summary>
        /// <param name="value">The value.</param>
        void Add(T value);

        /// <summary>
        /// Removes one value from the accumulation result.
        /// </summary>
        /// <param name="value">The value.</param>
        void Remove(T value);

        /// <summary>
        /// Records a missing entry; unlike Add, it takes no value.
        /// </summary>
        void AddMissing();

        /// <summary>
        /// Undoes AddMissing, pairing with it as Remove pairs with Add, so the counts stay
        /// balanced.
        /// </summary>
        void RemoveMissing();

        /// <summary>
        /// Gets a value indicating whether this instance has a value.
        /// </summary>
        bool HasValue { get; }

    }
}
