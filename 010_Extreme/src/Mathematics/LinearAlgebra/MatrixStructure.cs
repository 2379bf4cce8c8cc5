using System.ComponentModel;

namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>
    /// Specifies the structure of a matrix.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public enum MatrixStructure
    {
        /// <summary>
        /// Unknown matrix structure.
        /// </summary>
        General,
        /// <summary>
        /// Symmetric matrix.
        /// </summary>
        Symmetric,
        /// <summary>
        /// Hermitian matrix.
        /// </summary>
        Hermitian,
        /// <summary>
        /// Triangular matrix.
        /// </summary>
        Triangular,
        /// <summary>
        /// Skew-symmetric matrix.
        /// </summary>
        SkewSymmetric,
        /// <summary>
        /// Diagonal matrix.
        /// </summary>
        Diagonal
    }
}
