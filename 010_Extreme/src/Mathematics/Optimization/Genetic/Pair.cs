namespace Extreme.Mathematics.Optimization.Genetic
{
    /// <summary>
    /// Represents a pair (2-tuple) of values.
    /// </summary>
    /// <typeparam name="T">The type of the pair elements.</typeparam>
    public struct Pair<T>
    {
        /// <summary>
        /// The first element.
        /// </summary>
        public readonly T First;
        
        /// <summary>
        /// The second element.
        /// </summary>
        public readonly T Second;

        /// <summary>
        /// Initializes a new instance of the <see cref="Pair{T}"/> structure.
        /// </summary>
        /// <param name="first">The first element.</param>
        /// <param name="second">The second element.</param>
        public Pair(T first, T second)
        {
            First = first;
            Second = second;
        }
    }
}
