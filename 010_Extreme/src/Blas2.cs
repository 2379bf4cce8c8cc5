/*
 * Copies or sets part of a column-stored matrix one column at a time. CopyTriangle moves each
 * column's selected rows through Blas1.Copy, while Set passes alpha with each column's
 * off-diagonal range to EX<Type>.O and then writes beta on the diagonal. Upper selects rows above
 * the diagonal (including it when copying), Lower the rows below, and any other MatrixTriangle
 * value the whole column.
 */
using System;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Collections;

namespace Extreme
{
    // BLAS2 helpers (Array2D based, column access)
    internal static class Blas2<Type>
    {
        #region Level 2 BLAS functions B = A (triangle)
        // Extract the necessary elements defining a trapezoidal or triangular submatrix of a specified stored array.
        public static void CopyTriangle(MatrixTriangle uplo, int m, int n, Array2D<Type> A, Array2D<Type> B)
        {
            int imin = 0, jmin = 0;
            int lda = A.LeadingDimension;
            int ldb = B.LeadingDimension;

            if (uplo == MatrixTriangle.Upper)
            {
                jmin = 0;
                for (; jmin < n; jmin++)
                {
                    Array1D<Type> b_ptr = B.Column(jmin);
                    Array1D<Type> a_ptr = A.Column(jmin);
                    // Column j of the upper part holds rows 0 to j, capped at m; with m = 3 and n
                    // = 4, columns 0 to 3 copy 1, 2, 3 and 3 entries.
                    Blas1.Copy<Type>(Math.Min(jmin + 1, m), a_ptr, b_ptr);
                    imin = Math.Min(jmin + 1, m);
                }
                return;
            }
            else if (uplo == MatrixTriangle.Lower)
            {
                jmin = 0;
                for (; jmin < n; jmin++)
                {
                    Array1D<Type> b_ptr = B.Column(jmin);
                    Array1D<Type> a_ptr = A.Column(jmin);
                    // Copies rows j to m - 1, starting at the diagonal. When j >= m the count is
                    // zero or less, and the contiguous Copy loop runs no iterations for such a
                    // count.
                    Blas1.Copy<Type>(m - jmin, a_ptr.From(jmin), b_ptr.From(jmin));
                    imin = m;
                }
                return;
            }

            jmin = 0;
            for (; jmin < n; jmin++)
            {
                Array1D<Type> b_ptr = B.Column(jmin);
                Array1D<Type> a_ptr = A.Column(jmin);
                Blas1.Copy<Type>(m, a_ptr, b_ptr);
                imin = m;
            }
        }
        #endregion

        #region Level 2 BLAS functions: off-diagonal = alpha, diagonal = beta
        public static void Set(MatrixTriangle uplo, int m, int n, Type alpha, Type beta, Array2D<Type> A)
        {
            int imin = 0, jmin = 0;
            int lda = A.LeadingDimension;

            if (uplo == MatrixTriangle.Upper)
            {
                // The loop starts at column 1 because column 0 has no rows above the diagonal;
                // column j passes min(j, m) rows starting at row 0.
                jmin = 1;
                for (; jmin < n; jmin++)
                {
                    Array1D<Type> a_ptr = A.Column(jmin);
                    EX<Type>.O(Math.Min(jmin, m), alpha, a_ptr);
                    imin = Math.Min(jmin, m);
                }
            }
            else if (uplo == MatrixTriangle.Lower)
            {
                jmin = 0;
                for (; jmin < Math.Min(m, n); jmin++)
                {
                    Array1D<Type> a_ptr = A.Column(jmin);
                    // Column j passes the m - j - 1 rows below the diagonal, starting at row j +
                    // 1.
                    EX<Type>.O(m - jmin - 1, alpha, a_ptr.From(jmin + 1));
                    imin = m;
                }
            }
            else
            {
                jmin = 0;
                for (; jmin < n; jmin++)
                {
                    Array1D<Type> a_ptr = A.Column(jmin);
                    EX<Type>.O(m, alpha, a_ptr);
                    imin = m;
                }
            }

            // The diagonal is written last so that beta replaces whatever is left there, which
            // matters in the full case, where each whole column, diagonal included, is passed
            // along.
            imin = 0;
            while (imin < Math.Min(m, n))
            {
                A[imin, imin] = beta;
                imin++;
            }
        }
        #endregion
    }
}
