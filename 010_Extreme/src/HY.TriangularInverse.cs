namespace Extreme
{
    using Collections;
    using Mathematics;
    using Mathematics.LinearAlgebra;
    using Mathematics.LinearAlgebra.Implementation;
    using System;

    internal partial class HY
    {
        #region Lapack
        /// <summary>
        /// DTRTRI computes the inverse of a real upper or lower triangular
        /// matrix A.
        /// 
        /// This is the Level 3 BLAS version of the algorithm.
        /// </summary>
        /// <param name="upper">= 'U':  A is upper triangular;
        /// = 'L':  A is lower triangular.</param>
        /// <param name="diag">= 'N':  A is non-unit triangular;
        /// = 'U':  A is unit triangular.</param>
        /// <param name="n">The order of the matrix A.</param>
        /// <param name="a">On entry, the triangular matrix A.  If UPLO = 'U', the
        /// leading N-by-N upper triangular part of the array A contains
        /// the upper triangular matrix, and the strictly lower
        /// triangular part of A is not referenced.  If UPLO = 'L', the
        /// leading N-by-N lower triangular part of the array A contains
        /// the lower triangular matrix, and the strictly upper
        /// triangular part of A is not referenced.  If DIAG = 'U', the
        /// diagonal elements of A are also not referenced and are
        /// assumed to be 1.</param>
        /// <param name="info">= 0:  successful exit.</param>
        /// <remarks>
        /// On entry, the triangular matrix A.  If UPLO = 'U', the
        /// leading N-by-N upper triangular part of the array A contains
        /// the upper triangular matrix, and the strictly lower
        /// triangular part of A is not referenced.  If UPLO = 'L', the
        /// leading N-by-N lower triangular part of the array A contains
        /// the lower triangular matrix, and the strictly upper
        /// triangular part of A is not referenced.  If DIAG = 'U', the
        /// diagonal elements of A are also not referenced and are
        /// assumed to be 1.
        /// </remarks>        
        public static void DTRTRI(MatrixTriangle upper, MatrixDiagonal diag, int n,
            Array2D<double> a, out int info)
        {
            info = 0;
            LinearAlgebraOperations<double> lao = CoreImplementations<double>.FullLinearAlgebra;

            bool nounit = false;
            bool upperb = false;
            int j = 0;
            int jb = 0;
            int nb = 0;
            int lda = a.LeadingDimension;
            int nbvar = 0;


            // Test the input parameters
            info = 0;
            upperb = (upper == MatrixTriangle.Upper);
            nounit = (diag == MatrixDiagonal.NonUnitDiagonal);

            if (!upperb && upper != MatrixTriangle.Lower)
            {
                info = -1;
            }
            else if (!nounit && diag != MatrixDiagonal.UnitDiagonal)
            {
                info = -2;
            }
            else if (n < 0)
            {
                info = -3;
            }
            else if (lda < Math.Max(1, n))
            {
                info = -5;
            }

            if (info != 0)
            {
                ManagedLapack.Xerbla("DTRTRI", -info);
                return;
            }

            // An empty matrix has no inverse to form.
            if (n == 0)
                return;
            // Check for singularity if non-unit.
            if (nounit)
            {
                // The loop counter is info itself, so returning early reports the one-based index
                // of the first zero diagonal entry as info = i.
                for (info = 1; info <= n; info++)
                {
                    if (a[info - 1, info - 1] == 0.0)
                        return;
                }
                // If no zero diagonal is found, info is reset, because the loop leaves it at n +
                // 1.
                info = 0;
            }

            // Determine the block size for this environment
            nbvar = ILAENV(1, "DTRTRI", ManagedLapack.ToChar(upper).ToString() + ManagedLapack.ToChar(diag).ToString(), n, -1, -1, -1);
            // Block sizes of 1 or less, or at least n, give no benefit from blocking, so the
            // unblocked routine is used.
            if (nbvar <= 1 || nbvar >= n)
            {
                // Use unblocked code.
                DTRTI2(upper, diag, n, a, out info);
            }
            else
            {
                // Use blocked code.
                if (upperb)
                {
                    // Compute inverse of upper triangular matrix
                    j = 0;
                    // With nbvar > 1 on this path, only the first branch of the condition is ever
                    // taken.
                    while ((nbvar > 0) ? (j <= n - 1) : (j >= n - 1))
                    {
                        jb = Math.Min(nbvar, n - j);

                        // Compute rows 1:j-1 of current block column.
                        lao.TriangularMultiplyInPlace(MatrixOperationSide.Left,
                            MatrixTriangle.Upper, TransposeOperation.None,
                            diag, j, jb, 1.0, a, a.From(0, j));

                        lao.TriangularSolveInPlace(MatrixOperationSide.Right,
                            MatrixTriangle.Upper, TransposeOperation.None,
                            diag, j, jb, -1.0, a.From(j, j), a.From(0, j));

                        // Compute inverse of current diagonal block.
                        DTRTI2(MatrixTriangle.Upper, diag, jb, a.From(j, j), out info);
                        j += nbvar;
                    }
                }
                else
                {
                    // Compute inverse of lower triangular matrix
                    nb = ((n - 1) / nbvar) * nbvar + 1;
                    j = nb - 1;
                    while ((-nbvar > 0) ? (j <= 0) : (j >= 0))
                    {
                        // Only the first block processed, the bottom one, can be shorter than
                        // nbvar; in the example it has 2 rows.
                        jb = Math.Min(nbvar, n - j);

                        if (j + jb < n)
                        {
                            // Compute rows j+jb:n of current block column
                            lao.TriangularMultiplyInPlace(MatrixOperationSide.Left,
                                MatrixTriangle.Lower, TransposeOperation.None, diag, n - j - jb,
                                jb, 1.0, a.From(j + jb, j + jb), a.From(j + jb, j));
                            lao.TriangularSolveInPlace(MatrixOperationSide.Right,
                                MatrixTriangle.Lower, TransposeOperation.None, diag, n - j - jb, jb,
                                -1.0, a.From(j, j), a.From(j + jb, j));
                        }

                        // Compute inverse of current diagonal block.
                        DTRTI2(MatrixTriangle.Lower, diag, jb, a.From(j, j), out info);
                        j += -nbvar;
                    }
                }
            }
        }
        #endregion
    }
}
