using System;
using Extreme.Collections;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    /// <summary>
    /// Contains routines for linear algebra.
    /// </summary>
    /// <typeparam name="T">The coefficient type.</typeparam>
    public partial class GenericLinearAlgebraOperations<T> : LinearAlgebraOperations<T>
    {

        #region BLAS level 3 operations

        /// <summary>
        /// Performs the symmetric rank-k update C := alpha*A*A' + beta*C, or C := alpha*A'*A +
        /// beta*C when trans is not NoTranspose. Only the triangle of C chosen by uplo is read or
        /// written, and the other triangle is left as it was. ConjugateTranspose is treated the
        /// same as Transpose, so no conjugation is done.
        /// </summary>
        public override void SymmetricRankUpdate(
            MatrixTriangle uplo,
            TransposeOperation trans,
            int n,
            int k,
            T alpha,
            Array2D<T> a,
            T beta,
            Array2D<T> c)
        {//SSYRK
            //  Purpose
            //  =======
            //
            //  SSYRK  performs one of the symmetric rank k operations
            //
            //     C := alpha*A*A' + beta*C,
            //
            //  or
            //
            //     C := alpha*A'*A + beta*C,
            //
            //  where  alpha and beta  are scalars, C is an  n by n  symmetric matrix
            //  and  A  is an  n by k  matrix in the first case and a  k by n  matrix
            //  in the second case.
            //
            //  Arguments
            //  ==========
            //
            //  UPLO   - CHARACTER*1.
            //           On  entry,   UPLO  specifies  whether  the  upper  or  lower
            //           triangular  part  of the  array  C  is to be  referenced  as
            //           follows:
            //
            //              UPLO = 'U' or 'u'   Only the  upper triangular part of  C
            //                                  is to be referenced.
            //
            //              UPLO = 'L' or 'l'   Only the  lower triangular part of  C
            //                                  is to be referenced.
            //
            //           Unchanged on exit.
            //
            //  TRANS  - CHARACTER*1.
            //           On entry,  TRANS  specifies the operation to be performed as
            //           follows:
            //
            //              TRANS = 'N' or 'n'   C := alpha*A*A' + beta*C.
            //
            //              TRANS = 'T' or 't'   C := alpha*A'*A + beta*C.
            //
            //              TRANS = 'C' or 'c'   C := alpha*A'*A + beta*C.
            //
            //           Unchanged on exit.
            //
            //  N      - INTEGER.
            //           On entry,  N specifies the order of the matrix C.  N  must be
            //           at least zero.
            //           Unchanged on exit.
            //
            //  K      - INTEGER.
            //           On entry with  TRANS = 'N' or 'n',  K  specifies  the  number
            //           of  columns   of  the   matrix   A,   and  on   entry   with
            //           TRANS = 'T' or 't' or 'C' or 'c',  K  specifies  the  number
            //           of rows of the matrix  A.  K must be at least zero.
            //           Unchanged on exit.
            //
            //  ALPHA  - REAL            .
            //           On entry, ALPHA specifies the scalar alpha.
            //           Unchanged on exit.
            //
            //  A      - REAL             array of DIMENSION ( LDA, ka ), where ka is
            //           k  when  TRANS = 'N' or 'n',  and is  n  otherwise.
            //           Before entry with  TRANS = 'N' or 'n',  the  leading  n by k
            //           part of the array  A  must contain the matrix  A,  otherwise
            //           the leading  k by n  part of the array  A  must contain  the
            //           matrix A.
            //           Unchanged on exit.
            //
            //  LDA    - INTEGER.
            //           On entry, LDA specifies the first dimension of A as declared
            //           in  the  calling  (sub)  program.   When  TRANS = 'N' or 'n'
            //           then  LDA must be at least  max( 1, n ), otherwise  LDA must
            //           be at least  max( 1, k ).
            //           Unchanged on exit.
            //
            //  BETA   - REAL            .
            //           On entry, BETA specifies the scalar beta.
            //           Unchanged on exit.
            //
            //  C      - REAL             array of DIMENSION ( LDC, n ).
            //           Before entry  with  UPLO = 'U' or 'u',  the leading  n by n
            //           upper triangular part of the array C must contain the upper
            //           triangular part  of the  symmetric matrix  and the strictly
            //           lower triangular part of C is not referenced.  On exit, the
            //           upper triangular part of the array  C is overwritten by the
            //           upper triangular part of the updated matrix.
            //           Before entry  with  UPLO = 'L' or 'l',  the leading  n by n
            //           lower triangular part of the array C must contain the lower
            //           triangular part  of the  symmetric matrix  and the strictly
            //           upper triangular part of C is not referenced.  On exit, the
            //           lower triangular part of the array  C is overwritten by the
            //           lower triangular part of the updated matrix.
            //
            //  LDC    - INTEGER.
            //           On entry, LDC specifies the first dimension of C as declared
            //           in  the  calling  (sub)  program.   LDC  must  be  at  least
            //           max( 1, n ).
            //           Unchanged on exit.
            //
            //  Further Details
            //  ===============
            //
            //  Level 3 Blas routine.

            T tempReal = Operations<T>.Zero;
            // Indices here are 0-based, unlike the 1-based argument description above, so loop
            // bounds are one lower than in that text.
            int j = 0;

            //     Test the input parameters.

            int nrowa = 0;
            int info = 0;
            Boolean upper = uplo == MatrixTriangle.Upper;

            // Both leading dimensions come from the arrays themselves and are checked below
            // against the sizes the operation will touch.
            int lda = a.LeadingDimension;
            int ldc = c.LeadingDimension;

            // nrowa is the number of rows A must have: n for A*A' (A is n by k), k for A'*A (A is
            // k by n). The lda check depends on it.
            if (trans == TransposeOperation.NoTranspose)
                nrowa = n;
            else
                nrowa = k;
            upper = uplo == MatrixTriangle.Upper;

            // The checks run in a fixed order and only the first failure is reported. The info
            // values 1,2,3,4,7,10 are argument positions in the classic argument list, not in this
            // method's signature, so they must not be renumbered if parameters are reordered.
            info = 0;
            if ((!upper) && (uplo != MatrixTriangle.Lower))
                info = 1;
            else if (((trans != TransposeOperation.NoTranspose) &&
                (trans != TransposeOperation.Transpose)) &&
                (trans != TransposeOperation.ConjugateTranspose))
                info = 2;
            else if (n < 0)
                info = 3;
            else if (k < 0)
                info = 4;
            else if (lda < Math.Max(1, nrowa))
                info = 7;
            else if (ldc < Math.Max(1, n))
                info = 10;
            // On a bad argument the error routine is called and the method returns with C
            // untouched. Any work below would otherwise index past the arrays.
            if (info != 0)
            {
                // The routine name resource and info code together identify which argument was
                // rejected.
                ManagedLapack.XERBLA(Resources.SSYRK, info);
                return;
            }

            //     Quick return if possible.

            if ((n == 0) ||
                (((Operations<T>.EqualTo.Invoke(alpha, Operations<T>.Zero) || (k == 0)) &&
                Operations<T>.EqualTo.Invoke(beta, Operations<T>.One))))
                return;

            //     And when  alpha.eq.zero.

            if (Operations<T>.EqualTo.Invoke(alpha, Operations<T>.Zero))
            {
                // With alpha zero the product term vanishes and only beta*C remains, so A is never
                // read in this branch and its contents do not matter.
                if (upper)
                {
                    // beta equal to zero stores explicit zeros instead of multiplying. This keeps
                    // any NaN or infinity already in C from surviving as NaN*0.
                    if (Operations<T>.EqualTo.Invoke(beta, Operations<T>.Zero))
                    {
                        // In the upper triangle, column j holds rows 0..j, so j+1 entries. For n =
                        // 3 that is 1, 2 and 3 entries in columns 0, 1 and 2.
                        int i = 0;
                        for (j = 0; j < n; j++)
                        {
                            var cj = c.Column(j);
                            for (i = 0; i <= j; i++)
                            {
                                cj[i] = Operations<T>.Zero;
                            }
                        }
                    }
                    else
                    {
                        // Scales the first j+1 entries of column j, the upper part including the
                        // diagonal.
                        for (j = 0; j < n; j++)
                        {
                            var cj = c.Column(j);
                            BlasHelper<T>.Scale(j + 1, beta, cj);
                        }
                    }
                }
                else
                {
                    // In the lower triangle, column j holds rows j..n-1, so n-j entries.
                    if (Operations<T>.EqualTo.Invoke(beta, Operations<T>.Zero))
                    {
                        int i = 0;
                        for (j = 0; j < n; j++)
                        {
                            var cj = c.Column(j);
                            for (i = j; i < n; i++)
                            {
                                cj[i] = Operations<T>.Zero;
                            }
                        }
                    }
                    else
                    {
                        // From(j) starts the slice at the diagonal, so exactly the n-j lower
                        // entries of column j are scaled.
                        for (j = 0; j < n; j++)
                        {
                            var cj = c.Column(j);
                            BlasHelper<T>.Scale(n - j, beta, cj.From(j));
                        }
                    }
                }
            }
            else
            {

                //        Start the operations.

                if (trans == TransposeOperation.NoTranspose)
                {
                    //           Form  C := alpha*A*A' + beta*C.

                    if (upper)
                    {
                        // Column j of C depends on row j of A and on every column of A. For each
                        // column cl, alpha*A[j,cl] times column cl of A is added to column j of C.
                        for (j = 0; j < n; j++)
                        {
                            // C is first scaled by beta (or zeroed) and only then are the products
                            // added. Reversing the order would scale the new contributions by beta
                            // as well.
                            var cj = c.Column(j);
                            var aj = a.Row(j);
                            if (Operations<T>.EqualTo.Invoke(beta, Operations<T>.Zero))
                            {
                                int i = 0;
                                for (i = 0; i <= j; i++)
                                    cj[i] = Operations<T>.Zero;
                            }
                            else if (!Operations<T>.EqualTo.Invoke(beta, Operations<T>.One))
                            {
                                // beta equal to one needs no scaling, so that case falls through
                                // with C left as it is.
                                BlasHelper<T>.Scale(j + 1, beta, cj);
                            }
                            int cl = 0;
                            for (cl = 0; cl < k; cl++)
                            {
                                var ac = a.Column(cl);
                                // A zero multiplier would add nothing, so the axpy is skipped.
                                // This avoids a pass over the column for sparse rows of A.
                                if (!Operations<T>.EqualTo.Invoke(aj[cl], Operations<T>.Zero))
                                {
                                    tempReal = Operations<T>.Multiply.Invoke(alpha, aj[cl]);
                                    // Only the first j+1 entries of column cl are added. These are
                                    // the upper triangle rows 0..j of column j of C.
                                    BlasHelper<T>.Axpy(j + 1, cj, tempReal, ac);
                                }
                            }
                        }
                    }
                    else
                    {
                        // This is the lower triangle counterpart. The same steps run on rows
                        // j..n-1 of each column.
                        for (j = 0; j < n; j++)
                        {
                            var cj = c.Column(j);
                            var aj = a.Row(j);
                            if (Operations<T>.EqualTo.Invoke(beta, Operations<T>.Zero))
                            {
                                int i = 0;
                                for (i = j; i < n; i++)
                                    cj[i] = Operations<T>.Zero;
                            }
                            else if (!Operations<T>.EqualTo.Invoke(beta, Operations<T>.One))
                            {
                                // Scales only the lower part of column j, from the diagonal down.
                                BlasHelper<T>.Scale(n - j, beta, cj.From(j));
                            }
                            int cl = 0;
                            for (cl = 0; cl < k; cl++)
                            {
                                var ac = a.Column(cl);
                                if (!Operations<T>.EqualTo.Invoke(aj[cl], Operations<T>.Zero))
                                {
                                    tempReal = Operations<T>.Multiply.Invoke(alpha, aj[cl]);
                                    // Both slices start at row j, so entry r of column j of C
                                    // receives alpha*A[j,cl]*A[r,cl] for r = j..n-1.
                                    BlasHelper<T>.Axpy(n - j, cj.From(j), tempReal, ac.From(j));
                                }
                            }
                        }
                    }
                }
                else
                {
                    //           Form  C := alpha*A'*A + beta*C.

                    if (upper)
                    {
                        // For A'*A, entry (i,j) of C is the dot product of columns i and j of A,
                        // which are each k long. No scaling pass is needed beforehand, because
                        // each entry is written once with beta applied inline.
                        for (j = 0; j < n; j++)
                        {
                            var aj = a.Column(j);
                            var cj = c.Column(j);
                            int i = 0;
                            for (i = 0; i <= j; i++)
                            {
                                var ai = a.Column(i);
                                tempReal = Operations<T>.Zero;
                                // The sum starts from zero and adds the dot product. With k = 0
                                // the dot over zero elements leaves the sum at zero. The quick
                                // return handles that case only when beta is one.
                                tempReal = Operations<T>.Add.Invoke(tempReal, BlasHelper<T>.Dot(k, ai, aj));
                                // With beta zero the old C value is not read at all, so NaN or
                                // garbage in C cannot reach the result.
                                if (Operations<T>.EqualTo.Invoke(beta, Operations<T>.Zero))
                                {
                                    cj[i] = Operations<T>.Multiply.Invoke(alpha, tempReal);
                                }
                                else
                                {
                                    cj[i] = Operations<T>.Add.Invoke(Operations<T>.Multiply.Invoke(alpha, tempReal), Operations<T>.Multiply.Invoke(beta, cj[i]));
                                }
                            }
                        }
                    }
                    else
                    {
                        // Lower triangle: rows i from the diagonal j to n-1 of column j.
                        for (j = 0; j < n; j++)
                        {
                            var aj = a.Column(j);
                            var cj = c.Column(j);
                            int i = 0;
                            for (i = j; i < n; i++)
                            {
                                var ai = a.Column(i);
                                tempReal = Operations<T>.Zero;
                                tempReal = Operations<T>.Add.Invoke(tempReal, BlasHelper<T>.Dot(k, ai, aj));
                                if (Operations<T>.EqualTo.Invoke(beta, Operations<T>.Zero))
                                {
                                    cj[i] = Operations<T>.Multiply.Invoke(alpha, tempReal);
                                }
                                else
                                {
                                    cj[i] = Operations<T>.Add.Invoke(Operations<T>.Multiply.Invoke(alpha, tempReal), Operations<T>.Multiply.Invoke(beta, cj[i]));
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region BLAS level 2 operations

        /// <summary>
        /// Computes x := A*x or x := A'*x in place, where A is an n by n upper or lower triangular
        /// band matrix with k off-diagonals, stored column by column in band form.
        /// ConjugateTranspose is handled as Transpose. x is a strided slice, and its stride plays
        /// the role of the classic increment.
        /// </summary>
        public override void BandTriangularMultiplyInPlace(
            MatrixTriangle uplo,
            TransposeOperation trans,
            MatrixDiagonal diag,
            int n,
            int k,
            Array2D<T> a,
            ArraySlice<T> x)
        {//STBMV
            //  Purpose
            //  =======
            //
            //  STBMV  performs one of the matrix-vector operations
            //
            //     x := op( A )*x,   or   x := op( A' )*x,
            //
            //  where  x  is an n element vector and  A is an n by n unit, or non-unit,
            //  upper or lower triangular band matrix, with ( k + 1 ) diagonals.
            //
            //  Arguments
            //  ==========
            //
            //  UPLO   - CHARACTER*1.
            //           On entry, UPLO specifies whether the matrix is an upper or
            //           lower triangular matrix as follows:
            //
            //              UPLO = 'U' or 'u'   A is an upper triangular matrix.
            //
            //              UPLO = 'L' or 'l'   A is a lower triangular matrix.
            //
            //           Unchanged on exit.
            //
            //  TRANS  - CHARACTER*1.
            //           On entry, TRANS specifies the operation to be performed as
            //           follows:
            //
            //              TRANS = 'N' or 'n'   x := A*x.
            //
            //              TRANS = 'T' or 't'   x := A'*x.
            //
            //              TRANS = 'C' or 'c'   x := A'*x.
            //
            //           Unchanged on exit.
            //
            //  DIAG   - CHARACTER*1.
            //           On entry, DIAG specifies whether or not A is unit
            //           triangular as follows:
            //
            //              DIAG = 'U' or 'u'   A is assumed to be unit triangular.
            //
            //              DIAG = 'N' or 'n'   A is not assumed to be unit
            //                                  triangular.
            //
            //           Unchanged on exit.
            //
            //  N      - INTEGER.
            //           On entry, N specifies the order of the matrix A.
            //           N must be at least zero.
            //           Unchanged on exit.
            //
            //  K      - INTEGER.
            //           On entry with UPLO = 'U' or 'u', K specifies the number of
            //           super-diagonals of the matrix A.
            //           On entry with UPLO = 'L' or 'l', K specifies the number of
            //           sub-diagonals of the matrix A.
            //           K must satisfy  0 .le. K.
            //           Unchanged on exit.
            //
            //  A      - REAL             array of DIMENSION ( LDA, n ).
            //           Before entry with  UPLO = 'U' or 'u', the leading ( k + 1 )
            //           by n part of the array A must contain the upper triangular
            //           band part of the matrix of coefficients, supplied column by
            //           column, with the leading diagonal of the matrix in row
            //           ( k + 1 ) of the array, the first super-diagonal starting at
            //           position 2 in row k, and so on. The top left k by k triangle
            //           of the array A is not referenced.
            //           The following program segment will transfer an upper
            //           triangular band matrix from conventional full matrix storage
            //           to band storage:
            //
            //                 DO 20, J = 1, N
            //                    M = K + 1 - J
            //                    DO 10, I = MAX( 1, J - K ), J
            //                       A( M + I, J ) = matrix( I, J )
            //              10    CONTINUE
            //              20 CONTINUE
            //
            //           Before entry with UPLO = 'L' or 'l', the leading ( k + 1 )
            //           by n part of the array A must contain the lower triangular
            //           band part of the matrix of coefficients, supplied column by
            //           column, with the leading diagonal of the matrix in row 1 of
            //           the array, the first sub-diagonal starting at position 1 in
            //           row 2, and so on. The bottom right k by k triangle of the
            //           array A is not referenced.
            //           The following program segment will transfer a lower
            //           triangular band matrix from conventional full matrix storage
            //           to band storage:
            //
            //                 DO 20, J = 1, N
            //                    M = 1 - J
            //                    DO 10, I = J, MIN( N, J + K )
            //                       A( M + I, J ) = matrix( I, J )
            //              10    CONTINUE
            //              20 CONTINUE
            //
            //           Note that when DIAG = 'U' or 'u' the elements of the array A
            //           corresponding to the diagonal elements of the matrix are not
            //           referenced, but are assumed to be unity.
            //           Unchanged on exit.
            //
            //  LDA    - INTEGER.
            //           On entry, LDA specifies the first dimension of A as declared
            //           in the calling (sub) program. LDA must be at least
            //           ( k + 1 ).
            //           Unchanged on exit.
            //
            //  X      - REAL             array of dimension at least
            //           ( 1 + ( n - 1 )*abs( INCX ) ).
            //           Before entry, the incremented array X must contain the n
            //           element vector x. On exit, X is overwritten with the
            //           tranformed vector x.
            //
            //  INCX   - INTEGER.
            //           On entry, INCX specifies the increment for the elements of
            //           X. INCX must not be zero.
            //           Unchanged on exit.
            //


            int info = 0;
            // l is the offset that maps a full-matrix row index i to a row of the band storage for
            // the current column. l_1 walks positions in x when the stride is not one.
            int l = 0;

            T temp = Operations<T>.Zero;
            int i = 0;
            int j = 0;
            int kplus1 = 0;
            int kx = 0;
            int l_1 = 0;

            //     Test the input parameters.

            int lda = a.LeadingDimension;
            // xaux1 is the underlying storage of the slice and is indexed directly, so strided
            // positions are computed by hand below.
            var xaux1 = x.AsArray1D();
            int incx = x.Stride;
            // Only the first failing check is reported. Codes 7 and 9 refer to the classic
            // positions of LDA and INCX, which are not parameters here.
            info = 0;
            if ((uplo != MatrixTriangle.Upper) && (uplo != MatrixTriangle.Lower))
                info = 1;
            else if ((trans != TransposeOperation.NoTranspose &&
                trans != TransposeOperation.Transpose) &&
                (trans != TransposeOperation.ConjugateTranspose))
                info = 2;
            else if ((diag != MatrixDiagonal.NonUnit) && (diag != MatrixDiagonal.Unit))
                info = 3;
            else if (n < 0)
                info = 4;
            else if (k < 0)
                info = 5;
            else if (lda < (k + 1))
                info = 7;
            else if (incx == 0)
                info = 9;
            // On an argument error x is left unchanged.
            if (info != 0)
            {
                ManagedLapack.XERBLA(Resources.STBMV, info);
                return;
            }

            //     Quick return if possible.

            if (n == 0)
                return;

            // For a unit diagonal the stored diagonal entries are never read. They are taken as
            // one, so the diagonal multiplications are skipped.
            var nounit = diag == MatrixDiagonal.NonUnit;

            //     Set up the start point in X if the increment is not unity. This
            //     will be  ( N - 1 )*INCX  too small for descending loops.

            if (incx <= 0)
            {
                // kx is a 1-based position in the storage. For a negative stride the first logical
                // element sits at the far end. For example, n = 4 and incx = -2 give kx = 1 -
                // 3*(-2) = 7, so x[0] is at storage index 6.
                kx = 1 - (n - 1) * incx;
            }
            else if (incx != 1)
            {
                // For stride one, kx stays 0 and is never used, because the stride-one paths index
                // xaux1[j] directly.
                kx = 1;
            }

            //     Start the operations. In this version the elements of A are
            //     accessed sequentially with one pass through A.

            if (trans == TransposeOperation.NoTranspose)
            {
                //        Form  x := A*x.

                if (uplo == MatrixTriangle.Upper)
                {
                    // In 0-based upper band storage the diagonal is band row k. Full entry (i,j)
                    // lives at band row k - j + i.
                    kplus1 = k;
                    if (incx == 1)
                    {
                        j = 0;
                        // Columns are taken in increasing order. Column j only adds into
                        // x[0..j-1], which have already been finished, and then rescales x[j]
                        // itself. So no entry is read after being overwritten.
                        for (j = 0; j < n; j++)
                        {
                            var aj = a.Column(j);
                            // A zero x[j] contributes nothing to column j, so the whole column is
                            // skipped.
                            if (!Operations<T>.EqualTo.Invoke(xaux1[j], Operations<T>.Zero))
                            {
                                temp = xaux1[j];
                                // l = k - j, so aj[l + i] is band row k - j + i. For k = 2 and j =
                                // 4, rows i = 2 and 3 map to band rows 0 and 1, and the diagonal
                                // is band row 2.
                                l = kplus1 - j;
                                // first equals max(0, j - k), the topmost row inside the band. For
                                // k = 2 and j = 1 it is 0. For j = 4 it is 2.
                                int first = Math.Max(1, j - k + 1) - 1;
                                for (i = first; i < j; i++)
                                {
                                    xaux1[i] = Operations<T>.Add.Invoke(xaux1[i], Operations<T>.Multiply.Invoke(temp, aj[l + i]));
                                }
                                // The diagonal product is applied after the off-diagonal updates
                                // because those used the original x[j], saved in temp.
                                if (nounit)
                                    xaux1[j] = Operations<T>.Multiply.Invoke(xaux1[j], a[kplus1, j]);
                            }
                        }
                    }
                    else
                    {
                        // jx is the 0-based storage position of logical x[j]. kx - 1 is the
                        // storage position of the first row in the current band.
                        int jx = kx - 1;
                        for (j = 0; j < n; j++)
                        {
                            var aj = a.Column(j);
                            if (!Operations<T>.EqualTo.Invoke(xaux1[jx], Operations<T>.Zero))
                            {
                                temp = xaux1[jx];
                                l_1 = kx - 1;
                                l = kplus1 - j;
                                int first = Math.Max(1, j - k + 1) - 1;
                                for (i = first; i < j; i++)
                                {
                                    xaux1[l_1] = Operations<T>.Add.Invoke(xaux1[l_1], Operations<T>.Multiply.Invoke(temp, aj[l + i]));
                                    l_1 = l_1 + incx;
                                }
                                if (nounit)
                                    xaux1[jx] = Operations<T>.Multiply.Invoke(xaux1[jx], a[kplus1, j]);
                            }
                            jx = jx + incx;
                            // Once j reaches k, the band's top row starts moving down one per
                            // column. So the start position kx advances by one stride from then
                            // on, keeping l_1 aligned with row first.
                            if (j + 1 > k)
                                kx = kx + incx;
                        }
                    }
                }
                else
                {
                    // Lower case: full entry (i,j) is at band row i - j, and the diagonal is band
                    // row 0.
                    if (incx == 1)
                    {
                        // Columns are taken from last to first, because column j updates the later
                        // entries x[j+1..]. Those must already hold their final values before
                        // column j changes them.
                        for (j = n - 1; j >= 0; j--)
                        {
                            var aj = a.Column(j);
                            if (!Operations<T>.EqualTo.Invoke(xaux1[j], Operations<T>.Zero))
                            {
                                temp = xaux1[j];
                                // l = -j, so aj[l + i] is band row i - j.
                                l = 1 - j - 1;
                                // last equals min(n - 1, j + k), the bottom row inside the band.
                                // For n = 5, k = 2 and j = 4 it is 4, so the inner loop does
                                // nothing.
                                int last = Math.Min(n, j + k + 1) - 1;
                                for (i = last; i > j; i--)
                                {
                                    xaux1[i] = Operations<T>.Add.Invoke(xaux1[i], Operations<T>.Multiply.Invoke(temp, aj[l + i]));
                                }
                                if (nounit)
                                    xaux1[j] = Operations<T>.Multiply.Invoke(xaux1[j], a[0, j]);
                            }
                        }
                    }
                    else
                    {
                        // The descending loop needs a start at logical x[n-1]. For a stride of 3
                        // and n = 4 that is 1-based position 1 + 3*3 = 10.
                        kx = kx + (n - 1) * incx;
                        int jx = kx - 1;
                        for (j = n - 1; j >= 0; j--)
                        {
                            var aj = a.Column(j);
                            if (!Operations<T>.EqualTo.Invoke(xaux1[jx], Operations<T>.Zero))
                            {
                                temp = xaux1[jx];
                                // l_1 starts at kx, the 1-based position of row last. It is used
                                // as l_1 - 1 to index the storage 0-based.
                                l_1 = kx;
                                l = 1 - j - 1;
                                int last = Math.Min(n, j + k + 1) - 1;
                                for (i = last; i > j; i--)
                                {
                                    xaux1[l_1 - 1] = Operations<T>.Add.Invoke(xaux1[l_1 - 1], Operations<T>.Multiply.Invoke(temp, aj[l + i]));
                                    l_1 = l_1 - incx;
                                }
                                if (nounit)
                                    xaux1[jx] = Operations<T>.Multiply.Invoke(xaux1[jx], a[0, j]);
                            }
                            jx = jx - incx;
                            // When the band bottom is cut off by n, row last stays at n-1. Only
                            // when n - j exceeds k does the band's bottom row move up with j, and
                            // then kx follows it.
                            if (n - j > k)
                                kx = kx - incx;
                        }
                    }
                }
            }
            else
            {
                //        Form  x := A'*x.

                if (uplo == MatrixTriangle.Upper)
                {
                    // x := A'*x for upper A. New x[j] is the dot product of column j of A with old
                    // x[0..j].
                    kplus1 = k;
                    if (incx == 1)
                    {
                        // Descending order is required, because x[j] reads x[first..j-1], which
                        // must still hold old values. Those entries are overwritten only later, at
                        // smaller j.
                        for (j = n - 1; j >= 0; j--)
                        {
                            var aj = a.Column(j);
                            temp = xaux1[j];
                            l = kplus1 - j;
                            // The diagonal term is applied before the sum so that temp starts as
                            // A[j,j]*x[j].
                            if (nounit)
                                temp = Operations<T>.Multiply.Invoke(temp, a[kplus1, j]);
                            int first = Math.Max(1, j - k + 1) - 1;
                            for (i = j - 1; i >= first; i--)
                            {
                                temp = Operations<T>.Add.Invoke(temp, Operations<T>.Multiply.Invoke(aj[l + i], xaux1[i]));
                            }
                            xaux1[j] = temp;
                        }
                    }
                    else
                    {
                        // Position for logical x[n-1]. kx is then stepped back one stride per
                        // column so that kx - 1 points at x[j-1], where the inner loop starts.
                        kx = kx + (n - 1) * incx;
                        int jx = kx - 1;
                        for (j = n - 1; j >= 0; j--)
                        {
                            var aj = a.Column(j);
                            temp = xaux1[jx];
                            kx = kx - incx;
                            l_1 = kx - 1;
                            l = kplus1 - j;
                            if (nounit)
                                temp = Operations<T>.Multiply.Invoke(temp, a[kplus1, j]);
                            int first = Math.Max(1, j - k + 1) - 1;
                            for (i = j - 1; i >= first; i--)
                            {
                                temp = Operations<T>.Add.Invoke(temp, Operations<T>.Multiply.Invoke(aj[l + i], xaux1[l_1]));
                                l_1 = l_1 - incx;
                            }
                            xaux1[jx] = temp;
                            jx = jx - incx;
                        }
                    }
                }
                else
                {
                    // Lower transposed case: new x[j] uses old x[j..last]. Ascending order keeps
                    // those entries unmodified until their own turn.
                    if (incx == 1)
                    {
                        for (j = 0; j < n; j++)
                        {
                            var aj = a.Column(j);
                            temp = xaux1[j];
                            l = 1 - j - 1;
                            if (nounit)
                                temp = Operations<T>.Multiply.Invoke(temp, a[0, j]);
                            int last = Math.Min(n, j + k + 1) - 1;
                            for (i = j + 1; i <= last; i++)
                            {
                                temp = Operations<T>.Add.Invoke(temp, Operations<T>.Multiply.Invoke(aj[l + i], xaux1[i]));
                            }
                            xaux1[j] = temp;
                        }
                    }
                    else
                    {
                        int jx = kx - 1;
                        for (j = 0; j < n; j++)
                        {
                            var aj = a.Column(j);
                            temp = xaux1[jx];
                            // kx advances before use, so l_1 points at x[j+1], the first
                            // sub-diagonal row.
                            kx = kx + incx;
                            l_1 = kx - 1;
                            l = 1 - j - 1;
                            if (nounit)
                                temp = Operations<T>.Multiply.Invoke(temp, a[0, j]);
                            int last = Math.Min(n, j + k + 1) - 1;
                            for (i = j + 1; i <= last; i++)
                            {
                                temp = Operations<T>.Add.Invoke(temp, Operations<T>.Multiply.Invoke(aj[l + i], xaux1[l_1]));
                                l_1 = l_1 + incx;
                            }
                            xaux1[jx] = temp;
                            jx = jx + incx;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Solves A*x = b or A'*x = b in place by substitution, where A is a triangular band matrix
        /// in the same band storage as the multiply above. x holds b on entry and the solution on
        /// exit. A zero diagonal entry is not detected. With nounit, the divisions simply produce
        /// whatever Divide returns for that type.
        /// </summary>
        public override void BandTriangularSolveInPlace(
            MatrixTriangle uplo,
            TransposeOperation trans,
            MatrixDiagonal diag,
            int n,
            int k,
            Array2D<T> a,
            ArraySlice<T> x)
        {//STBSV
            //  Purpose
            //  =======
            //
            //  STBSV  solves one of the systems of equations
            //
            //     A*x = b,   or   A'*x = b,
            //
            //  where b and x are n element vectors and A is an n by n unit, or
            //  non-unit, upper or lower triangular band matrix, with ( k + 1 )
            //  diagonals.
            //
            //  No test for singularity or near-singularity is included in this
            //  routine. Such tests must be performed before calling this routine.
            //
            //  Arguments
            //  ==========
            //
            //  UPLO   - CHARACTER*1.
            //           On entry, UPLO specifies whether the matrix is an upper or
            //           lower triangular matrix as follows:
            //
            //              UPLO = 'U' or 'u'   A is an upper triangular matrix.
            //
            //              UPLO = 'L' or 'l'   A is a lower triangular matrix.
            //
            //           Unchanged on exit.
            //
            //  TRANS  - CHARACTER*1.
            //           On entry, TRANS specifies the equations to be solved as
            //           follows:
            //
            //              TRANS = 'N' or 'n'   A*x = b.
            //
            //              TRANS = 'T' or 't'   A'*x = b.
            //
            //              TRANS = 'C' or 'c'   A'*x = b.
            //
            //           Unchanged on exit.
            //
            //  DIAG   - CHARACTER*1.
            //           On entry, DIAG specifies whether or not A is unit
            //           triangular as follows:
            //
            //              DIAG = 'U' or 'u'   A is assumed to be unit triangular.
            //
            //              DIAG = 'N' or 'n'   A is not assumed to be unit
            //                                  triangular.
            //
            //           Unchanged on exit.
            //
            //  N      - INTEGER.
            //           On entry, N specifies the order of the matrix A.
            //           N must be at least zero.
            //           Unchanged on exit.
            //
            //  K      - INTEGER.
            //           On entry with UPLO = 'U' or 'u', K specifies the number of
            //           super-diagonals of the matrix A.
            //           On entry with UPLO = 'L' or 'l', K specifies the number of
            //           sub-diagonals of the matrix A.
            //           K must satisfy  0 .le. K.
            //           Unchanged on exit.
            //
            //  A      - REAL             array of DIMENSION ( LDA, n ).
            //           Before entry with  UPLO = 'U' or 'u', the leading ( k + 1 )
            //           by n part of the array A must contain the upper triangular
            //           band part of the matrix of coefficients, supplied column by
            //           column, with the leading diagonal of the matrix in row
            //           ( k + 1 ) of the array, the first super-diagonal starting at
            //           position 2 in row k, and so on. The top left k by k triangle
            //           of the array A is not referenced.
            //           The following program segment will transfer an upper
            //           triangular band matrix from conventional full matrix storage
            //           to band storage:
            //
            //                 DO 20, J = 1, N
            //                    M = K + 1 - J
            //                    DO 10, I = MAX( 1, J - K ), J
            //                       A( M + I, J ) = matrix( I, J )
            //              10    CONTINUE
            //              20 CONTINUE
            //
            //           Before entry with UPLO = 'L' or 'l', the leading ( k + 1 )
            //           by n part of the array A must contain the lower triangular
            //           band part of the matrix of coefficients, supplied column by
            //           column, with the leading diagonal of the matrix in row 1 of
            //           the array, the first sub-diagonal starting at position 1 in
            //           row 2, and so on. The bottom right k by k triangle of the
            //           array A is not referenced.
            //           The following program segment will transfer a lower
            //           triangular band matrix from conventional full matrix storage
            //           to band storage:
            //
            //                 DO 20, J = 1, N
            //                    M = 1 - J
            //                    DO 10, I = J, MIN( N, J + K )
            //                       A( M + I, J ) = matrix( I, J )
            //              10    CONTINUE
            //              20 CONTINUE
            //
            //           Note that when DIAG = 'U' or 'u' the elements of the array A
            //           corresponding to the diagonal elements of the matrix are not
            //           referenced, but are assumed to be unity.
            //           Unchanged on exit.
            //
            //  LDA    - INTEGER.
            //           On entry, LDA specifies the first dimension of A as declared
            //           in the calling (sub) program. LDA must be at least
            //           ( k + 1 ).
            //           Unchanged on exit.
            //
            //  X      - REAL             array of dimension at least
            //           ( 1 + ( n - 1 )*abs( INCX ) ).
            //           Before entry, the incremented array X must contain the n
            //           element right-hand side vector b. On exit, X is overwritten
            //           with the solution vector x.
            //
            //  INCX   - INTEGER.
            //           On entry, INCX specifies the increment for the elements of
            //           X. INCX must not be zero.
            //           Unchanged on exit.


            int k_l = k;

            // Locals play the same roles as in the band multiply: l maps full row to band row, and
            // l_1 walks strided positions in x.
            T temp = Operations<T>.Zero;
            int i = 0;
            int info = 0;
            int j = 0;
            int kplus1 = 0;
            int kx = 0;
            int l = 0;
            int l_1 = 0;

            //     Test the input parameters.

            var lda = a.LeadingDimension;
            // The slice storage is written directly, so x must not share storage with A.
            var xaux1 = x.AsArray1D();
            var incx = x.Stride;
            // Only the first failing check is reported. Codes 7 and 9 are the classic LDA and INCX
            // positions.
            info = 0;
            if ((uplo != MatrixTriangle.Upper) && (uplo != MatrixTriangle.Lower))
                info = 1;
            else if ((trans != TransposeOperation.NoTranspose &&
                trans != TransposeOperation.Transpose) &&
                (trans != TransposeOperation.ConjugateTranspose))
                info = 2;
            else if ((diag != MatrixDiagonal.NonUnit) && (diag != MatrixDiagonal.Unit))
                info = 3;
            else if (n < 0)
                info = 4;
            else if (k < 0)
                info = 5;
            else if (lda < (k_l + 1))
                info = 7;
            else if (incx == 0)
                info = 9;
            // On an argument error x is returned unchanged.
            if (info != 0)
            {
                ManagedLapack.XERBLA(Resources.STBSV, info);
                return;
            }

            //     Quick return if possible.

            if (n == 0)
                return;

            // With a unit diagonal no division is done and stored diagonal entries are ignored.
            var nounit = diag == MatrixDiagonal.NonUnit;

            //     Set up the start point in X if the increment is not unity. This
            //     will be  ( N - 1 )*INCX  too small for descending loops.

            if (incx <= 0)
            {
                // Same start-position rule as in the multiply: a negative stride puts logical x[0]
                // at the far end of the storage.
                kx = 1 - (n - 1) * incx;
            }
            else if (incx != 1)
            {
                kx = 1;
            }

            //     Start the operations. In this version the elements of A are
            //     accessed by sequentially with one pass through A.

            if (trans == TransposeOperation.NoTranspose)
            {
                //        Form  x := inv( A )*x.

                if (uplo == MatrixTriangle.Upper)
                {
                    // Back substitution for upper A: the diagonal is band row k, and entry (i,j)
                    // is at band row k - j + i.
                    kplus1 = k;
                    if (incx == 1)
                    {
                        // This must run from the last row upward. x[j] is final once all later
                        // columns have been subtracted from it.
                        for (j = n - 1; j >= 0; j--)
                        {
                            var aj = a.Column(j);
                            // A zero x[j] stays zero after the division and subtracts nothing, so
                            // the column is skipped. This also means its diagonal is never divided
                            // by when x[j] is zero.
                            if (!Operations<T>.EqualTo.Invoke(xaux1[j], Operations<T>.Zero))
                            {
                                l = kplus1 - j;
                                if (nounit)
                                {
                                    // Dividing first gives the solved x[j]. That value, not the
                                    // right-hand side, is what is subtracted from the rows above.
                                    xaux1[j] = Operations<T>.Divide.Invoke(xaux1[j], a[kplus1, j]);
                                }
                                temp = xaux1[j];
                                // Rows first..j-1 are the only rows above the diagonal inside the
                                // band. first = max(0, j - k).
                                int first = Math.Max(1, j - k + 1) - 1;
                                for (i = j - 1; i >= first; i--)
                                {
                                    xaux1[i] = Operations<T>.Subtract.Invoke(xaux1[i], Operations<T>.Multiply.Invoke(temp, aj[l + i]));
                                }
                            }
                        }
                    }
                    else
                    {
                        // The descending loop starts at logical x[n-1]. jx then steps back one
                        // stride per column.
                        kx = kx + (n - 1) * incx;
                        int jx = kx - 1;
                        for (j = n - 1; j >= 0; j--)
                        {
                            var aj = a.Column(j);
                            if (!Operations<T>.EqualTo.Invoke(xaux1[jx], Operations<T>.Zero))
                            {
                                l = kplus1 - j;
                                if (nounit)
                                {
                                    xaux1[jx] = Operations<T>.Divide.Invoke(xaux1[jx], a[kplus1, j]);
                                }
                                temp = xaux1[jx];
                                // l_1 starts at x[j]. Each step first moves one stride back, so
                                // the first row updated is x[j-1].
                                l_1 = jx;
                                int first = Math.Max(1, j - k + 1) - 1;
                                for (i = j - 1; i >= first; i--)
                                {
                                    xaux1[l_1 - incx] = Operations<T>.Subtract.Invoke(xaux1[l_1 - incx], Operations<T>.Multiply.Invoke(temp, aj[l + i]));
                                    l_1 = l_1 - incx;
                                }
                            }
                            jx = jx - incx;
                        }
                    }
                }
                else
                {
                    // Forward substitution for lower A: the diagonal is band row 0, and entry
                    // (i,j) is at band row i - j.
                    if (incx == 1)
                    {
                        // This must run from the first row down. x[j] is final once all earlier
                        // columns have been subtracted.
                        for (j = 0; j < n; j++)
                        {
                            var aj = a.Column(j);
                            if (!Operations<T>.EqualTo.Invoke(xaux1[j], Operations<T>.Zero))
                            {
                                l = 1 - j - 1;
                                if (nounit)
                                {
                                    xaux1[j] = Operations<T>.Divide.Invoke(xaux1[j], a[1 - 1, j]);
                                }
                                temp = xaux1[j];
                                // last = min(n - 1, j + k) keeps the update inside both the band
                                // and the vector.
                                int last = Math.Min(n, j + k + 1) - 1;
                                for (i = j + 1; i <= last; i++)
                                {
                                    xaux1[i] = Operations<T>.Subtract.Invoke(xaux1[i], Operations<T>.Multiply.Invoke(temp, aj[l + i]));
                                }
                            }
                        }
                    }
                    else
                    {
                        int jx = kx - 1;
                        for (j = 0; j < n; j++)
                        {
                            var aj = a.Column(j);
                            if (!Operations<T>.EqualTo.Invoke(xaux1[jx], Operations<T>.Zero))
                            {
                                l = 1 - j - 1;
                                if (nounit)
                                {
                                    xaux1[jx] = Operations<T>.Divide.Invoke(xaux1[jx], a[1 - 1, j]);
                                }
                                temp = xaux1[jx];
                                // l_1 starts at x[j]. Each write goes one stride ahead, so the
                                // first row updated is x[j+1].
                                l_1 = jx;
                                int last = Math.Min(n, j + k + 1) - 1;
                                for (i = j + 1; i <= last; i++)
                                {
                                    xaux1[l_1 + incx] = Operations<T>.Subtract.Invoke(xaux1[l_1 + incx], Operations<T>.Multiply.Invoke(temp, aj[l + i]));
                                    l_1 = l_1 + incx;
                                }
                            }
                            jx = jx + incx;
                        }
                    }
                }
            }
            else
            {
                //        Form  x := inv( A')*x.

                if (uplo == MatrixTriangle.Upper)
                {
                    // Solving A'*x = b with upper A is a forward substitution. x[j] = (b[j] - sum
                    // of A[i,j]*x[i] for i in first..j-1) / A[j,j].
                    kplus1 = k;
                    if (incx == 1)
                    {
                        // Ascending order makes x[first..j-1] already solved when row j reads
                        // them.
                        for (j = 0; j < n; j++)
                        {
                            var aj = a.Column(j);
                            temp = xaux1[j];
                            l = kplus1 - j;
                            int first = Math.Max(1, j - k + 1) - 1;
                            for (i = first; i < j; i++)
                            {
                                temp = Operations<T>.Subtract.Invoke(temp, Operations<T>.Multiply.Invoke(aj[l + i], xaux1[i]));
                            }
                            // The division comes after the whole sum, since the diagonal scales
                            // only the remainder.
                            if (nounit)
                                temp = Operations<T>.Divide.Invoke(temp, a[kplus1, j]);
                            xaux1[j] = temp;
                        }
                    }
                    else
                    {
                        int jx = kx - 1;
                        for (j = 0; j < n; j++)
                        {
                            var aj = a.Column(j);
                            temp = xaux1[jx];
                            // kx - 1 is the storage position of row first for the current column.
                            // It only starts moving once j reaches k, in the same way as in the
                            // upper multiply.
                            l_1 = kx - 1;
                            l = kplus1 - j;
                            int first = Math.Max(1, j - k + 1) - 1;
                            for (i = first; i < j; i++)
                            {
                                temp = Operations<T>.Subtract.Invoke(temp, Operations<T>.Multiply.Invoke(aj[l + i], xaux1[l_1]));
                                l_1 = l_1 + incx;
                            }
                            if (nounit)
                                temp = Operations<T>.Divide.Invoke(temp, a[kplus1, j]);
                            xaux1[jx] = temp;
                            jx = jx + incx;
                            if (j + 1 > k)
                                kx = kx + incx;
                        }
                    }
                }
                else
                {
                    // Solving A'*x = b with lower A is a back substitution over rows j+1..last.
                    // Descending order makes those rows already solved.
                    if (incx == 1)
                    {
                        for (j = n - 1; j >= 0; j--)
                        {
                            var aj = a.Column(j);
                            temp = xaux1[j];
                            l = 1 - j - 1;
                            int last = Math.Min(n, j + k + 1) - 1;
                            for (i = last; i > j; i--)
                            {
                                temp = Operations<T>.Subtract.Invoke(temp, Operations<T>.Multiply.Invoke(aj[l + i], xaux1[i]));
                            }
                            if (nounit)
                                temp = Operations<T>.Divide.Invoke(temp, a[1 - 1, j]);
                            xaux1[j] = temp;
                        }
                    }
                    else
                    {
                        // The descending loop starts at logical x[n-1].
                        kx = kx + (n - 1) * incx;
                        int jx = kx - 1;
                        for (j = n - 1; j >= 0; j--)
                        {
                            var aj = a.Column(j);
                            temp = xaux1[jx];
                            // kx - 1 is the storage position of row last. It moves up with j only
                            // after the band bottom stops being cut off by n, as the check after
                            // the write shows.
                            l_1 = kx - 1;
                            l = 1 - j - 1;
                            int last = Math.Min(n, j + k + 1) - 1;
                            for (i = last; i > j; i--)
                            {
                                temp = Operations<T>.Subtract.Invoke(temp, Operations<T>.Multiply.Invoke(aj[l + i], xaux1[l_1]));
                                l_1 = l_1 - incx;
                            }
                            if (nounit)
                                temp = Operations<T>.Divide.Invoke(temp, a[1 - 1, j]);
                            xaux1[jx] = temp;
                            jx = jx - incx;
                            if (n - j > k)
                                kx = kx - incx;
                        }
                    }
                }
            }
        }



        #endregion

    }
}
