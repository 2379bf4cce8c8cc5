namespace Extreme.Collections
{
    /// <summary>
    /// Represents an object that accumulates pairs of values.
    /// </summary>
    public interface IAccumulator2<T, U, V>
    {
        void Reset();
        V CurrentValue { get; }
        void Add(T value1, U value2);
        /// <summary>
        /// Remove undoes a prior Add, so a moving window can slide without recomputing.
        /// </summary>
        void Remove(T value1, U value2);
        bool HasValue { get; }
    }

    /// <summary>
    /// Represents an object that accumulates values.
    /// </summary>
    public interface IAccumulator<T, U>
    {
        void Reset();
        U CurrentValue { get; }
        /// <summary>
        /// HasValue tells whether CurrentValue is meaningful, e.g. false when nothing has been
        /// added.
        /// </summary>
        void Add(T value);
        void Remove(T value);
        bool HasValue { get; }
    }
}
