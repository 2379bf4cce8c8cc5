using System;
using System.Diagnostics;
namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>
    /// Represents an index-value pair.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("[{Index}]: {Value}")]
    public struct IndexValuePair<T>
    {
        private readonly Int32 index;
        private readonly T value;

        /// <summary>
        /// Internal, so pairs are only created inside this library; both fields are read-only, so a
        /// pair never changes after creation.
        /// </summary>
        internal IndexValuePair(Int32 index, T value)
        {
            this.index = index;
            this.value = value;
        }

        /// <summary>
        /// Gets the index.
        /// </summary>
        /// <value>The index.</value>
        public Int32 Index
        {
            get { return index; }
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>The value.</value>
        public T Value
        {
            get { return value; }
        }
    }
}
