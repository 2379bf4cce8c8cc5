namespace Extreme
{
    using Collections;
    using Mathematics;
    using Mathematics.LinearAlgebra;
    using Mathematics.LinearAlgebra.Implementation;
    using System;
    using System.Linq;

    internal partial class HY
    {
        #region Lapack
        /// <summary>
        /// DTRTI2 computes the inverse of a real upper or lower triangular
        /// matrix.
        /// 
        /// This is the Level 2 BLAS version of the algorithm.
        /// </summary>
        /// <param name="upper">
        /// Specifies whether the matrix A is upper or lower triangular
        /// </param>
        /// <param name="diag">
        /// Specifies whether or not the matrix A is unit triangular
        /// </param>
        /// <param name="n">The order of the matrix A.</param>
        /// <param name="a">The triangular matrix A.</param>
        /// <param name="info">
        /// = 0: successful exit
        /// 
        /// = -k: if the k-th argument had an illegal value
        /// </param>        
        public static void DTRTI2(MatrixTriangle upper, MatrixDiagonal diag, int n,
            Array2D<double> a, out int info)
        {
            info = 0;

            LinearAlgebraOperations<double> lao = CoreImplementations<double>.FullLinearAlgebra;

            bool nounit = false;
            bool upperb = false;
            double ajj = 0;
            int j = 0;
            int lda = a.LeadingDimension;

            // Test the input parameters
            info = 0;
            // Any other enum value is rejected below as argument 1 or 2.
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
                ManagedLapack.Xerbla("DTRTI2", -info);
                return;
            }

            // Column j of the inverse depends only on columns 0..j-1, which have already been
            // inverted, so the upper case runs forward.
            if (upperb)
            {
                // Compute inverse of upper triangular matrix.
                for (j = 0; j < n; j++)
                {
                    if (nounit)
                    {
                        // A zero diagonal entry gives an infinity here; this routine does no
                        // singularity check of its own, and DTRTRI checks before calling it.
                        a[j, j] = 1.0 / a[j, j];
                        ajj = -a[j, j];
                    }
                    else
                    {
                        ajj = -1.0;
                    }

                    // Compute elements 1:j-1 of j-th column.
                    lao.TriangularMultiplyInPlace(MatrixTriangle.Upper, TransposeOperation.None, diag, j, a,
                        (ArraySlice<double>)a.Column(j));
                    lao.MultiplyInPlace(j, ajj, (ArraySlice<double>)a.Column(j));
                }
            }
            else
            {
                // Compute inverse of lower triangular matrix
                for (j = n - 1; j >= 0; j--)
                {
                    if (nounit)
                    {
                        a[j, j] = 1.0 / a[j, j];
                        ajj = -a[j, j];
                    }
                    else
                    {
                        ajj = -1.0;
                    }

                    // The last column has nothing below the diagonal, so it needs only its
                    // diagonal entry inverted.
                    if (j + 1 < n)
                    {
                        // Compute elements j+1:n of j-th column.
                        lao.TriangularMultiplyInPlace(MatrixTriangle.Lower, TransposeOperation.None, diag,
                            n - j - 1, a.From(j + 1, j + 1), (ArraySlice<double>)a.ColumnFrom(j + 1, j));
                        lao.MultiplyInPlace(n - j - 1, ajj, (ArraySlice<double>)a.ColumnFrom(j + 1, j));
                    }
                }
            }
        }
        #endregion
    }
}
