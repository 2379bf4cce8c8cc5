#region Using directives

using System;
using System.Linq;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;

#endregion

namespace Extreme
{
    /// <content>
    /// Contains the single precision code.
    /// </content>
    partial class FUB
    {
        /// <summary>
        /// Computes the inverse of a real triangular matrix.
        /// </summary>
        /// <param name="triangle">Specifies whether the matrix is upper or lower triangular.</param>
        /// <param name="diagonal">Specifies whether the diagonal of <paramref name="a"/> consists only
        /// of ones.</param>
        /// <param name="n">The size of the triangular matrix <paramref name="a"/>.</param>
        /// <param name="a">On entry, the triangular matrix whose inverse is to be computed. On exit, the matrix <paramref name="a"/> is overwritten with its inverse.</param>
        /// <param name="info">If zero, the operation was successful.</param>
        /// <remarks><para>Translated from the FORTRAN code of LAPACK.</para></remarks>
        public static void O(Mathematics.MatrixTriangle triangle, MatrixDiagonal diagonal, int n, Array2D<float> a,
            out int info)
        {
            Mathematics.LinearAlgebra.Implementation.LinearAlgebraOperations<float> ops = Mathematics.CoreImplementations<float>.LinearAlgebra;
            bool nonUnit, upper;
            int i;
            float scale;
            int lda = a.LeadingDimension;

            info = 0;
            upper = triangle == Mathematics.MatrixTriangle.Upper;
            nonUnit = diagonal == MatrixDiagonal.NonUnit;

            if (!upper && triangle != Mathematics.MatrixTriangle.Lower)
                info = -1;
            else if (!nonUnit && diagonal != MatrixDiagonal.Unit)
                info = -2;
            else {
                if (n < 0)
                    info = -3;
                else {
                    if (lda < Math.Max(1, n))
                        info = -5;
                }
            }

            if (info != 0) {
                ManagedLapack.ReportError("STRTI2", -info);
                return;
            }
            if (upper) {
                // Compute inverse of Upper triangular matrix.
                for (i = 0; i < n; i++) {
                    if (nonUnit) {
                        // The diagonal is inverted first. The already inverted upper block times
                        // the column, scaled by -1/a[i,i], gives column i of the inverse.
                        a[i, i] = 1.0F/a[i, i];
                        // A unit diagonal is treated as ones, so the scale is -1 and the stored
                        // diagonal is not read.
                        scale = -a[i, i];
                    } else {
                        scale = -1.0F;
                    }

                    // Compute elements 1:j-1 of j-th column.
                    ops.TriangularMultiplyInPlace(Mathematics.MatrixTriangle.Upper, TransposeOperation.NonTranspose,
                        diagonal, i, a, a.Column(i));

                    // Scale the vector by the diagonal element.
                    ops.MultiplyInPlace(i, scale, a.Column(i));
                }
            } else {
                // Compute inverse of Lower triangular matrix.
                for (i = n; i >= 1; i += -1) {
                    if (nonUnit) {
                        a[i - 1, i - 1] = 1.0F/a[i - 1, i - 1];
                        scale = -a[i - 1, i - 1];
                    } else {
                        scale = -1.0F;
                    }

                    // The last column has no entries below the diagonal, so only its diagonal
                    // entry is inverted.
                    if (i < n) {
                        // Compute elements j+1:n of j-th column.
                        ops.TriangularMultiplyInPlace(Mathematics.MatrixTriangle.Lower, TransposeOperation.NonTranspose,
                            diagonal,
                            n - i, a.From(i, i), a.ColumnFrom(i, i - 1));

                        // Scale the vector by the diagonal element.
                        ops.MultiplyInPlace(n - i, scale, a.ColumnFrom(i, i - 1));
                    }
                } // for i
            } // else Lower.
        }
    }
}
