using System;

namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>
    /// Describes how a matrix or vector is cloned.
    /// </summary>
    public enum CloningMethod
    {
        /// <summary>
        /// An exact copy.
        /// </summary>
        Exact,
        /// <summary>
        /// A copy where the nonzero elements are writable.
        /// </summary>
        NonzeroElementsWritable,
        /// <summary>
        /// A copy where all elements are writable.
        /// </summary>
        AllElementsWritable,
        /// <summary>
        /// A copy of the shape only.
        /// </summary>
        ShapeOnly,
        /// <summary>
        /// Same as <see cref="NonzeroElementsWritable"/>.
        /// </summary>
        [Obsolete("Use NonzeroElementsWritable instead.")]
        NonzeroComponentsWritable = NonzeroElementsWritable,
        /// <summary>
        /// Same as <see cref="AllElementsWritable"/>.
        /// </summary>
        [Obsolete("Use AllElementsWritable instead.")]
        AllComponentsWritable = AllElementsWritable
    }
}
