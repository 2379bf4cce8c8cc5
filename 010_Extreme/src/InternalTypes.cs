/*
 * Declares internal enums for operation kinds, storage flag bits and access modes, plus a storage
 * interface that adds a MatrixTriangle.
 */
using System;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme
{
    internal enum OperationKind
    {
        None = 0,
        Unary = 1,
        Binary = 2,
        Ternary = 3,
    }

    [Flags]
    internal enum StorageFlags
    {
        None = 0,
        Flag1 = 1,
        Flag2 = 2,
        Mask6 = 6,
        Mask7 = 7,
        Mask15 = 15,
        Flag16 = 16,
        Mask48 = 48,
        Mask49 = 49,
        Mask113 = 113,
        Mask17 = 17,
        Mask3 = 3,
        /// <summary>
        /// Mask113Alternate and Mask15Alternate repeat the values of Mask113 and Mask15, so each
        /// pair compares equal.
        /// </summary>
        Mask113Alternate = 113,
        Mask15Alternate = 15,
        Mask127 = 127,
        Mask115 = 115,
        Mask31 = 31,
        Mask55 = 55,
        Mask19 = 19,
    }

    internal interface ITriangularDoubleStorage : IDoubleStorage
    {
        MatrixTriangle Triangle { get; }
    }

    internal enum AccessMode
    {
        None = 0,
        Read = 1,
        Write = 2,
        /// <summary>
        /// ReadWrite equals Read | Write numerically (3), though this enum has no Flags attribute.
        /// </summary>
        ReadWrite = 3,
    }
}
