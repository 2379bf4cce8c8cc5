using Extreme.Mathematics.Curves;

namespace Extreme.Mathematics
{
    /// <summary>
    /// Describes whether a matrix is upper (right) or lower (left)
    /// triangular, or neither.
    /// </summary>
    public enum MatrixStructure : int
    {
        /// <summary>
        /// Neither upper or lower triangular.
        /// </summary>
        General = 0x08,
        /// <summary>
        /// Full matrix. Has same constant value as <see cref="General"/>.
        /// </summary>
        Full = 0x08,
        /// <summary>
        /// A symmetric matrix.
        /// </summary>
        Symmetric = 0x10,
        /// <summary>
        /// A Hermitian matrix.
        /// </summary>
        Hermitian = 0x20,
        /// <summary>
        /// A skew-symmetric matrix.
        /// </summary>
        SkewSymmetric = 0x80,
        /// <summary>
        /// Lower triangular.
        /// </summary>
        LowerTriangular = 0x02,
        /// <summary>
        /// Upper triangular.
        /// </summary>
        UpperTriangular = 0x01,
        /// <summary>
        /// Diagonal.
        /// </summary>
        Diagonal = 0x04
    }
}
