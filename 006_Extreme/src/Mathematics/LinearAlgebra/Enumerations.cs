using System;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>
    /// Specifies that a matrix is upper or lower triangular or if both
    /// triangles are stored.
    /// </summary>
    public enum MatrixTriangleMode
    {
        /// <summary>
        /// Indicates the matrix is upper triangular.
        /// </summary>
        Upper,
        /// <summary>
        /// Indicates the matrix is lower triangular.
        /// </summary>
        Lower,
        /// <summary>
        /// Indicates that both triangles of a matrix are present.
        /// </summary>
        Both,
        /// <summary>The name the level-3 kernels use for the upper triangle.</summary>
        UpperTriangle = Upper
    }

    /// <summary>
    /// Specifies whether a triangular matrix has non-unit or unit diagonal.
    /// </summary>
    public enum MatrixDiagonalMode
    {
        /// <summary>
        /// Indicates the diagonal is made up of arbitrary values.
        /// </summary>
        NonUnitDiagonal,
        /// <summary>
        /// Indicates the diagonal is made up of unit values.
        /// </summary>
        UnitDiagonal,
        /// <summary>The names other callers use for the two modes.</summary>
        NonUnit = NonUnitDiagonal, Unit = UnitDiagonal
    }

    /// <summary>
    /// Specifies the structure of a matrix.
    /// </summary>
    public enum MatrixStructure
    {
        General,
        Symmetric,
        Hermitian,
        Triangular,
        SkewSymmetric,
        Diagonal,
        LowerTriangular,
        UpperTriangular,
        /// <summary>The identity matrix, or a diagonal matrix when its diagonal is not unit.</summary>
        Identity,
        /// <summary>A triangular matrix that is not square.</summary>
        Trapezoidal
    }

    /// <summary>
    /// The bit masks encode which diagonals can be nonzero. 0x1 is the main diagonal, the low
    /// nibble above it holds the sub-diagonal parts, and 0x10 to 0x40 hold the super-diagonal
    /// parts.
    /// </summary>
    [Flags]
    internal enum MatrixStructureAttributes
    {
        None = 0,

        Diagonal = 0x1,
        /// <summary>
        /// 0x11 is Diagonal | SuperDiagonal.
        /// </summary>
        UpperBidiagonal = 0x11,
        /// <summary>
        /// 0x3 is Diagonal | SubDiagonal.
        /// </summary>
        LowerBidiagonal = 0x3,

        SubDiagonal = 0x2,
        SubBand = SubDiagonal | 0x4,
        LowerBand = SubBand | 0x1,

        SuperDiagonal = 0x10,
        SuperBand = SuperDiagonal | 0x20,
        UpperBand = SuperBand | 0x1,

        /// <summary>
        /// 0xF sets the diagonal bit plus every sub-diagonal bit.
        /// </summary>
        SubTriangular = SubDiagonal | 0x1 | 0x4 | 0x8,
        LowerTriangular = SubTriangular,

        /// <summary>
        /// 0x71 sets the diagonal bit plus every super-diagonal bit.
        /// </summary>
        SuperTriangular = SuperDiagonal | 0x1 | 0x20 | 0x40,
        UpperTriangular = SuperTriangular,

        /// <summary>
        /// General is the union of the upper and lower triangular bits, 0x7F, so every pattern here
        /// is a subset of it.
        /// </summary>
        General = SuperTriangular | SubTriangular,

        /// <summary>
        /// 0x73 is the upper triangle plus the first sub-diagonal.
        /// </summary>
        UpperHessenberg = 0x73,
        /// <summary>
        /// 0x1F is the lower triangle plus the first super-diagonal.
        /// </summary>
        LowerHessenberg = 0x1f,
        /// <summary>
        /// 0x37 is the diagonal, the sub-band and the super-band.
        /// </summary>
        GeneralBand = 0x37,
        /// <summary>
        /// 0x13 is the diagonal plus the first sub-diagonal and first super-diagonal.
        /// </summary>
        TriDiagonal = 0x13
    }

    /// <summary>
    /// Marks whether a unit element sits first, last or nowhere.
    /// </summary>
    internal enum UnitElementPosition
    {
        None,
        First,
        Last
    }
    

}
