using System;
using Extreme.Mathematics.Curves;

namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>
    /// The eigenvalue range to use for matrix eigenvalue computations.
    /// </summary>
    public enum EigenvalueRange
    {
        /// <summary>
        /// All eigenvalues.
        /// </summary>
        All,
        /// <summary>
        /// Only eigenvalues in a specific range.
        /// </summary>
        Value,
        /// <summary>
        /// Eigenvalues with indexes in a specific range.
        /// </summary>
        Index
    }
}
