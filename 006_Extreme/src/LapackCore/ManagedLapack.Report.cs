using System;

namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    // ManagedLapack.cs declares these members too, but it stays out of the build until every LAPACK routine its
    // decompositions call compiles; the ports and kernels that report errors and encode options need them now. They
    // behave as that file's members do; when ManagedLapack.cs comes in, its members replace these.
    public sealed partial class ManagedLapack
    {
        /// <summary>Reports an error based on the status code from a LAPACK routine.</summary>
        public static void ReportError(string srname, int info)
        {
            throw new ArithmeticException(String.Format("LAPACK error in routine '{0}', error code {1}", srname, info));
        }

        /// <summary>The one-letter code of the operation: 'N', 'T', 'C', or 'X' for any other value.</summary>
        public static char Encode(TransposeOperation trans)
        {
            switch (trans)
            {
                case TransposeOperation.None: return 'N';
                case TransposeOperation.Transpose: return 'T';
                case TransposeOperation.ConjugateTranspose: return 'C';
                default: return 'X';
            }
        }

        /// <summary>'U' or 'L', or 'X' for any other value.</summary>
        public static char Encode(MatrixTriangle storedTriangle)
        {
            switch (storedTriangle)
            {
                case MatrixTriangle.Upper: return 'U';
                case MatrixTriangle.Lower: return 'L';
                default: return 'X';
            }
        }

        /// <summary>'N' for a non-unit diagonal, 'U' for a unit diagonal, 'X' for anything else.</summary>
        public static char Encode(MatrixDiagonal diag)
        {
            switch (diag)
            {
                case MatrixDiagonal.NonUnitDiagonal: return 'N';
                case MatrixDiagonal.UnitDiagonal: return 'U';
                default: return 'X';
            }
        }

        /// <summary>'L' or 'R', or 'X' for anything else.</summary>
        public static char Encode(MatrixOperationSide side)
        {
            switch (side)
            {
                case MatrixOperationSide.Left: return 'L';
                case MatrixOperationSide.Right: return 'R';
                default: return 'X';
            }
        }

        /// <summary>'M', 'F', 'O' or 'I' for the four norms, 'X' for any other value.</summary>
        public static char Encode(MatrixNorm norm)
        {
            switch (norm)
            {
                case MatrixNorm.Maximum: return 'M';
                case MatrixNorm.Frobenius: return 'F';
                case MatrixNorm.OneNorm: return 'O';
                case MatrixNorm.InfinityNorm: return 'I';
                default: return 'X';
            }
        }

        /// <summary>Unknown characters decode to None.</summary>
        internal static TransposeOperation DecodeTransposeOperation(char trans)
        {
            switch (trans)
            {
                case 'T': return TransposeOperation.Transpose;
                case 'C': return TransposeOperation.ConjugateTranspose;
                default: return TransposeOperation.None;
            }
        }

        /// <summary>Any character other than 'U' or 'L' decodes to Both.</summary>
        internal static MatrixTriangle DecodeMatrixTriangle(char storedTriangle)
        {
            switch (storedTriangle)
            {
                case 'U': return MatrixTriangle.Upper;
                case 'L': return MatrixTriangle.Lower;
                default: return MatrixTriangle.Both;
            }
        }

        /// <summary>Any character other than 'U' decodes to NonUnitDiagonal.</summary>
        internal static MatrixDiagonal DecodeMatrixDiagonal(char diag)
        {
            return diag == 'U' ? MatrixDiagonal.UnitDiagonal : MatrixDiagonal.NonUnitDiagonal;
        }

        /// <summary>Any character other than 'R' decodes to Left.</summary>
        internal static MatrixOperationSide DecodeMatrixOperationSide(char side)
        {
            return side == 'R' ? MatrixOperationSide.Right : MatrixOperationSide.Left;
        }
    }
}
