using System;
using Extreme.Collections;

namespace Extreme
{
    /// <summary>Pins the storage of an array view for a native call; dispose the result to release it.</summary>
    internal static class ArrayPinning
    {
        public static PinnedArray Pin<T>(Array1D<T> array) { return array.GetPinnedHandle(); }
        public static PinnedArray Pin<T>(ArraySlice<T> array) { return array.GetPinnedHandle(); }
        public static PinnedArray Pin<T>(Array2D<T> array) { return array.GetPinnedHandle(); }
    }

    /// <summary>The address of a pinned array, by the name the native FFT wrappers use.</summary>
    internal static class PinnedHandle
    {
        public static IntPtr GetPointer(PinnedArray array) { return array.Object; }
    }
}

namespace Extreme
{
    using Extreme.Mathematics;

    /// <summary>The one-letter codes of the native sparse routines, by the names their single-precision callers use.</summary>
    internal static class NativeCodes
    {
        public static char AsTransposition(this TransposeOperation operation) { return NativeHelpers.GetCharacter(operation); }
        public static char ToMatrixType(this MatrixStructure structure) { return NativeHelpers.GetCharacter(structure); }

        /// <summary>The native code of the structure the sparse operations take: 'G', 'S', 'H', 'T', 'A' or 'D'.</summary>
        public static char ToMatrixType(this Mathematics.LinearAlgebra.MatrixStructure structure)
        {
            switch (structure)
            {
                case Mathematics.LinearAlgebra.MatrixStructure.General: return 'G';
                case Mathematics.LinearAlgebra.MatrixStructure.Symmetric: return 'S';
                case Mathematics.LinearAlgebra.MatrixStructure.Hermitian: return 'H';
                case Mathematics.LinearAlgebra.MatrixStructure.SkewSymmetric: return 'A';
                case Mathematics.LinearAlgebra.MatrixStructure.Diagonal:
                case Mathematics.LinearAlgebra.MatrixStructure.Identity: return 'D';
                default: return 'T';
            }
        }
        public static char ToTriangleType(this MatrixTriangle triangle) { return NativeHelpers.GetCharacter(triangle); }
        public static char ToDiagonalType(this MatrixDiagonal diagonal) { return NativeHelpers.GetCharacter(diagonal); }

        // The same codes under the name the double-precision sparse operations use, and the blittable complex they pass.
        public static char Convert(this TransposeOperation operation) { return NativeHelpers.GetCharacter(operation); }
        public static char Convert(this MatrixTriangle triangle) { return NativeHelpers.GetCharacter(triangle); }
        public static char Convert(this MatrixDiagonal diagonal) { return NativeHelpers.GetCharacter(diagonal); }
        public static char Convert(this Mathematics.LinearAlgebra.MatrixStructure structure) { return structure.ToMatrixType(); }
        public static BlittableComplex Convert(this Complex<double> value) { return value; }

        /// <summary>The length of the vector op(A) multiplies, for A with the given rows and columns.</summary>
        public static int TimesDimensionOf(this TransposeOperation operation, int rows, int columns)
        {
            return operation == TransposeOperation.None ? columns : rows;
        }
    }
}
