using System;
using System.Diagnostics.CodeAnalysis;

using Extreme;

using Extreme.Mathematics;

namespace Extreme.Mathematics
{
    /// <summary>
    /// Used to access an individual vector element by its key.
    /// </summary>
    /// <remarks>
    /// Individual elements can be accessed using an indexed property. Instead of using
    /// the position of the element, you can also use its key.
    /// </remarks>
    public struct TypedVectorWrapper<K, T>
    {
        /// <summary>
        /// The wrapper holds references only, so writes through the indexer change the wrapped
        /// vector.
        /// </summary>
        private readonly Vector<T> vector;
        private readonly Extreme.DataAnalysis.Index<K> index;

        /// <summary>
        /// Creates a new instance of <see cref="TypedVectorWrapper{K, T}"/>.
        /// </summary>
        /// <param name="vector">The vector to wrap.</param>
        internal TypedVectorWrapper(Vector<T> vector)
        {
            this.vector = vector;
            // The cast gives null when the vector's index is not an Index of K; the indexer then
            // fails on first use.
            this.index = vector.Index as Extreme.DataAnalysis.Index<K>;
        }

        /// <summary>
        /// Gets or sets the vector element with the specified key.
        /// </summary>
        /// <param name="key">The key of the element.</param>
        /// <returns>The element of the vector with the specified key.</returns>
        public T this[K key]
        {
            get
            {
                // The key is resolved to a position for every access; what happens for an absent
                // key depends on Lookup.
                int position = index.Lookup(key);
                return vector[position];
            }
            set
            {
               int position = index.Lookup(key);
               vector[position] = value;
            }
        }
    }
}
