/*
 * Generic-element versions of four symmetric matrix operations: a symmetric matrix-matrix product,
 * a symmetric matrix-vector product, and rank-1, rank-2 and rank-2k updates of a symmetric matrix.
 * Each method follows the same sequence: check the arguments and pass the first failure code to
 * WH, return early when the result cannot change, then run loops chosen by triangle, side or
 * transpose option and by vector stride. Only the triangle named by uplo is read from a symmetric
 * input, or written in a symmetric output. The opposite entries are taken from the stored triangle
 * by swapping row and column. All arithmetic goes through Operations<T>, so the same loops serve
 * any element type it supports.
 */
using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.Implementation;

namespace Extreme.Mathematics.Generic.LinearAlgebra.Implementation
{
    /// <summary>
    /// Implements BLAS functions generically.
    /// </summary>
    public partial class GenericBlas<T> : LinearAlgebraOperations<T, Complex<T>>
    {
        /// <summary>
        /// Computes C := alpha*A*B + beta*C when side is Left, or C := alpha*B*A + beta*C when side
        /// is Right. A is symmetric and only its uplo triangle is read; B and C are m by n. C is
        /// overwritten column by column. A is na by na, where na is m on the left and n on the
        /// right.
        /// </summary>
        public override void SymmetricMultiplyAndAddInPlace(MatrixOperationSide side, MatrixTriangle uplo, int m, int n, T alpha, Array2D<T> a, Array2D<T> b, T beta, Array2D<T> c)
        {
            T tmp1 = Operations<T>.Zero;
            T tmp2 = Operations<T>.Zero;

            int i = 0;
            int j = 0;
            int k = 0;
            int info = 0;
            int na = 0;
            bool upper = false;

            // These leading dimensions are only validated here. Element access goes through
            // Column, Row and the indexer, so they never enter index arithmetic in this method.
            int lda = a.LeadingDimension;
            int ldb = b.LeadingDimension;
            int ldc = c.LeadingDimension;

            //  .. Executable Statements ..
            //     Set NA as the number of rows of A.
            if (side == MatrixOperationSide.Left)
            {
                // On the left, A multiplies B's m rows, so A must be m by m.
                na = m;
            }
            else
            {
                // On the right, A multiplies B's n columns, so A must be n by n.
                na = n;
            }
            upper = uplo == MatrixTriangle.Upper;

            //     Test the input parameters.
            info = 0;
            // The checks form an else-if chain, so only the first failing argument sets info. A
            // leading dimension must be at least the matching row count, and at least 1 even when
            // that count is zero.
            if (!((side == MatrixOperationSide.Left) || (side == MatrixOperationSide.Right)))
            {
                info = 1;
            }
            else if (!((uplo == MatrixTriangle.Upper) || (uplo == MatrixTriangle.Lower)))
            {
                info = 2;
            }
            else if (m < 0)
            {
                info = 3;
            }
            else if (n < 0)
            {
                info = 4;
            }
            else if (lda < Math.Max(1, na))
            {
                info = 7;
            }
            else if (ldb < Math.Max(1, m))
            {
                info = 9;
            }
            else if (ldc < Math.Max(1, m))
            {
                info = 12;
            }
            // On any failure, the error code and routine name are passed to WH, and this method
            // returns without touching C.
            if (info != 0)
            {
                WH("DSYMM ", info);
                return;
            }

            //     Quick return if possible.
            if ((m == 0) || (n == 0) || (Operations<T>.EqualTo(alpha, Operations<T>.Zero) && Operations<T>.EqualTo(beta, Operations<T>.One)))
            {
                // With no rows or columns, or with alpha = 0 and beta = 1, C already equals the
                // result.
                return;
            }

            //     And when  alpha.eq.zero.
            if (Operations<T>.EqualTo(alpha, Operations<T>.Zero))
            {
                // With alpha zero, A and B do not contribute, so each of the n columns of C only
                // gets the beta step. beta = 0 takes its own branch, which writes zeros without
                // reading the old values.
                if (Operations<T>.EqualTo(beta, Operations<T>.Zero))
                {
                    for (j = 0; j < n; j++)
                    {
                        Array1D<T> col = c.Column(j);
                        ZJ<T>.O(m, Operations<T>.Zero, col);

                        i = m;
                    }
                }
                else
                {
                    for (j = 0; j < n; j++)
                    {
                        Array1D<T> col = c.Column(j);

                        ZJ<T>.V(m, beta, col);

                        i = m;
                    }
                }
                return;
            }

            //     Start the operations.
            if (side == MatrixOperationSide.Left)
            {
                //        Form  C := alpha*A*B + beta*C.
                if (upper)
                {
                    // With the upper triangle, i runs upward. Entry C(k,j) for k < i was already
                    // set to beta*C(k,j) plus its own terms when i was k. Only after that does
                    // this iteration add tmp1*A(k,i) to it. Reversing the order would apply beta
                    // to values that already hold contributions.
                    for (j = 0; j < n; j++)
                    {
                        Array1D<T> bcol = b.Column(j);
                        Array1D<T> ccol = c.Column(j);

                        for (i = 0; i < m; i++)
                        {
                            Array1D<T> acol = a.Column(i);

                            // tmp1 is alpha*B(i,j), spread down column i of A. tmp2 collects
                            // B(k,j)*A(k,i) for k < i; through symmetry, that is row i of A times
                            // column j of B above the diagonal.
                            tmp1 = Operations<T>.Multiply(alpha, bcol[i]);
                            tmp2 = Operations<T>.Zero;
                            // Each stored A(k,i) above the diagonal is used twice. It adds to
                            // C(k,j) as A(k,i)*B(i,j), and to the pending C(i,j) as A(i,k)*B(k,j).
                            for (k = 0; k < i; k++)
                            {
                                ccol[k] = Operations<T>.Add(ccol[k], Operations<T>.Multiply(tmp1, acol[k]));
                                tmp2 = Operations<T>.Add(tmp2, Operations<T>.Multiply(bcol[k], acol[k]));
                            }
                            // When beta is zero, the old C(i,j) is not read, so whatever it held
                            // does not enter the result.
                            if (Operations<T>.EqualTo(beta, Operations<T>.Zero))
                            {
                                ccol[i] = Operations<T>.Add(Operations<T>.Multiply(tmp1, a[i, i]), Operations<T>.Multiply(alpha, tmp2));
                            }
                            else
                            {
                                ccol[i] = Operations<T>.Add(
                                    Operations<T>.Add(Operations<T>.Multiply(beta, ccol[i]), Operations<T>.Multiply(tmp1, a[i, i])),
                                    Operations<T>.Multiply(alpha, tmp2));
                            }
                        }
                    }
                }
                else
                {
                    // The lower-triangle case mirrors the upper one, with i running downward.
                    // C(k,j) for k > i is finalized with its beta scaling before later iterations
                    // add to it.
                    for (j = 0; j < n; j++)
                    {
                        Array1D<T> bcol = b.Column(j);
                        Array1D<T> ccol = c.Column(j);
                        // Example with m = 2, lower, A = [[2,1],[1,3]], B column (1,1), alpha = 1,
                        // beta = 0. i=1 sets C(1,j) = 3. i=0 adds 1*1 to C(1,j), giving 4, and
                        // sets C(0,j) = 2 + 1 = 3. This gives A*B = (3,4).
                        for (i = m - 1; i >= 0; i--)
                        {
                            Array1D<T> acol = a.Column(i);

                            tmp1 = Operations<T>.Multiply(alpha, bcol[i]);
                            tmp2 = Operations<T>.Zero;
                            for (k = i + 1; k < m; k++)
                            {
                                ccol[k] = Operations<T>.Add(ccol[k], Operations<T>.Multiply(tmp1, acol[k]));
                                tmp2 = Operations<T>.Add(tmp2, Operations<T>.Multiply(bcol[k], acol[k]));
                            }
                            if (Operations<T>.EqualTo(beta, Operations<T>.Zero))
                            {
                                ccol[i] = Operations<T>.Add(Operations<T>.Multiply(tmp1, a[i, i]), Operations<T>.Multiply(alpha, tmp2));
                            }
                            else
                            {
                                ccol[i] = Operations<T>.Add(Operations<T>.Add(Operations<T>.Multiply(beta, ccol[i]), Operations<T>.Multiply(tmp1, a[i, i])), Operations<T>.Multiply(alpha, tmp2));
                            }
                        }
                    }
                }
            }
            else
            {
                //        Form  C := alpha*B*A + beta*C.
                for (j = 0; j < n; j++)
                {
                    // Right side: column j of C is beta*C(:,j) plus alpha times every column k of
                    // B, each weighted by the symmetric entry A(k,j). acol and arow give column j
                    // and row j of A, so either triangle can supply that entry.
                    Array1D<T> ccol = c.Column(j);
                    Array1D<T> bcol = b.Column(j);
                    Array1D<T> acol = a.Column(j);
                    ArraySlice<T> arow = a.Row(j);
                    
                    // The diagonal term A(j,j)*B(:,j) is combined with the beta scaling in one
                    // pass. The off-diagonal terms are then accumulated on top of it.
                    tmp1 = Operations<T>.Multiply(alpha, a[j, j]);
                    // With beta zero, the column is assigned rather than scaled, so its previous
                    // contents are not read.
                    if (Operations<T>.EqualTo(beta, Operations<T>.Zero))
                    {
                        for (i = 0; i < m; i++)
                        {
                            ccol[i] = Operations<T>.Multiply(tmp1, bcol[i]);
                        }
                    }
                    else
                    {
                        for (i = 0; i < m; i++)
                        {
                            ccol[i] = Operations<T>.Add(Operations<T>.Multiply(beta, ccol[i]), Operations<T>.Multiply(tmp1, bcol[i]));
                        }
                    }
                    // For k < j the entry A(k,j) sits above the diagonal. Upper storage reads it
                    // from column j (acol[k]). Lower storage reads the mirrored A(j,k) from row j
                    // (arow[k]).
                    for (k = 0; k < j; k++)
                    {
                        Array1D<T> bcolk = b.Column(k);

                        if (upper)
                        {
                            tmp1 = Operations<T>.Multiply(alpha, acol[k]);
                        }
                        else
                        {
                            tmp1 = Operations<T>.Multiply(alpha, arow[k]);
                        }
                        // tmp1 holds alpha times that entry. It is passed with ccol and column k
                        // of B to ZJ<T>.O for m rows.
                        ZJ<T>.O(m, ccol, tmp1, bcolk);
                        i = m;
                    }
                    // For k > j the roles reverse. The entry is below the diagonal, so upper
                    // storage reads the mirror A(j,k) from row j, and lower storage reads A(k,j)
                    // from column j.
                    for (k = j + 1; k < n; k++)
                    {
                        Array1D<T> bcolk = b.Column(k);
                        if (upper)
                        {
                            tmp1 = Operations<T>.Multiply(alpha, arow[k]);
                        }
                        else
                        {
                            tmp1 = Operations<T>.Multiply(alpha, acol[k]);
                        }
                        ZJ<T>.O(m, ccol, tmp1, bcolk);
                        i = m;
                    }
                }
            }
            return;
        }

        /// <summary>
        /// Computes y := alpha*A*x + beta*y for an n by n symmetric A, of which only the uplo
        /// triangle is read. x and y are strided slices whose Stride may be negative, in which case
        /// the vector is walked from its far end.
        /// </summary>
        public override void SymmetricMultiplyAndAddInPlace(MatrixTriangle uplo, int n, T alpha, Array2D<T> a, ArraySlice<T> x, T beta, ArraySlice<T> y)
        {
            T temp1 = Operations<T>.Zero;
            T temp2 = Operations<T>.Zero;

            int i = 0;
            int j = 0;
            int kx = 0;
            int ky = 0;
            int info = 0;
            int ix = 0;
            int iy = 0;
            int jx = 0;
            int jy = 0;

            int lda = a.LeadingDimension;
            // The slices are used through their underlying arrays plus stride, so element p of a
            // positively strided vector sits at index p*stride.
            Array1D<T> xa = x.AsArray1D();
            int incx = x.Stride;
            Array1D<T> ya = y.AsArray1D();
            int incy = y.Stride;

            //  .. Executable Statements ..
            //     Test the input parameters.
            info = 0;
            // Checked in order and reported singly, as in the matrix product above. A zero stride
            // is rejected because every element would map to the same slot.
            if (!((uplo == MatrixTriangle.Upper) || (uplo == MatrixTriangle.Lower)))
            {
                info = 1;
            }
            else if (n < 0)
            {
                info = 2;
            }
            else if (lda < Math.Max(1, n))
            {
                info = 5;
            }
            else if (incx == 0)
            {
                info = 7;
            }
            else if (incy == 0)
            {
                info = 10;
            }
            if (info != 0)
            {
                WH("DSYMV ", info);
                return;
            }

            //     Quick return if possible.
            if ((n == 0) || (Operations<T>.EqualTo(alpha, Operations<T>.Zero) && Operations<T>.EqualTo(beta, Operations<T>.One)))
            {
                // With n = 0, or with alpha = 0 and beta = 1, y already holds the result.
                return;
            }

            //     Set up the start points in  X  and  Y.
            if (incx > 0) 
            {
                // kx and ky are one-based start positions, and the loops subtract one before
                // indexing. A positive stride starts at the front.
                kx = 1;
            }
            else
            {
                // With a negative stride, the first logical element sits at the far end. For n = 3
                // and incx = -2, kx = 1 - 2*(-2) = 5, so the loop indexes xa[4], xa[2] and xa[0].
                kx = 1 - (n - 1) * incx;
            }
            if (incy > 0)
            {
                ky = 1;
            }
            else
            {
                ky = 1 - (n - 1) * incy;
            }

            //     Start the operations. In this version the elements of A are
            //     accessed sequentially.

            //     First form  y := beta*y.
            if (!Operations<T>.EqualTo(beta, Operations<T>.One))
            {
                // The beta step runs before any alpha terms are added, because the later loops
                // accumulate into y. For beta = 1 the step is skipped. With unit stride, y and
                // beta are passed to the ZJ<T> helpers for n elements.
                if (incy == 1)
                {
                    if (Operations<T>.EqualTo(beta, Operations<T>.Zero))
                    {
                        ZJ<T>.O(n, Operations<T>.Zero, y);
                        i = n;
                    }
                    else
                    {
                        ZJ<T>.V(n, beta, y);
                        i = n;
                    }
                }
                else
                {
                    // Strided path: iy walks from the computed start by incy. beta = 0 stores
                    // zeros instead of multiplying, so the old contents of y are not read.
                    iy = ky - 1;
                    if (Operations<T>.EqualTo(beta, Operations<T>.Zero))
                    {
                        for (i = 0; i < n; i++)
                        {
                            ya[iy] = Operations<T>.Zero;
                            iy += incy;
                        }
                    }
                    else
                    {
                        for (i = 0; i < n; i++)
                        {
                            ya[iy] = Operations<T>.Multiply(beta, ya[iy]);
                            iy += incy;
                        }
                    }
                }
            }
            // With alpha zero, y ends as beta*y, already produced above.
            if (Operations<T>.EqualTo(alpha, Operations<T>.Zero))
            {
                return;
            }
            if (uplo == MatrixTriangle.Upper)
            {
                //        Form  y  when A is stored in upper triangle.
                if ((incx == 1) && (incy == 1))
                {
                    // Upper storage, unit strides. Column j holds A(i,j) for i <= j. Each entry is
                    // scattered into y(i) as A(i,j)*x(j) and gathered into temp2 as A(j,i)*x(i),
                    // so one pass over the triangle covers both halves. For example, A =
                    // [[2,1],[1,3]], x = (1,1), alpha = 1 and beta = 0 give y = (3,4).
                    for (j = 0; j < n; j++)
                    {
                        Array1D<T> column = a.Column(j);

                        temp1 = Operations<T>.Multiply(alpha, xa[j]);
                        temp2 = Operations<T>.Zero;

                        for (i = 0; i < j; i++)
                        {
                            ya[i] = Operations<T>.Add(ya[i], Operations<T>.Multiply(temp1, column[i]));
                            temp2 = Operations<T>.Add(temp2, Operations<T>.Multiply(column[i], xa[i]));
                        }
                        // y(j) receives its diagonal term plus alpha times the gathered sum. Its
                        // entries from later columns are added when those columns are processed.
                        ya[j] = Operations<T>.Add(Operations<T>.Add(ya[j], Operations<T>.Multiply(temp1, a[j, j])), Operations<T>.Multiply(alpha, temp2));
                    }
                }
                else
                {
                    // Strided version of the same upper loop. jx and jy track the position of
                    // element j, while ix and iy walk from the start for the rows above the
                    // diagonal.
                    jx = kx - 1;
                    jy = ky - 1;
                    for (j = 0; j < n; j++)
                    {
                        Array1D<T> column = a.Column(j);

                        temp1 = Operations<T>.Multiply(alpha, xa[jx]);
                        temp2 = Operations<T>.Zero;
                        // ix and iy restart at the first element for every column, because each
                        // column's rows run from 0 to j-1.
                        ix = kx - 1;
                        iy = ky - 1;
                        for (i = 0; i < j; i++)
                        {
                            ya[iy] = Operations<T>.Add(ya[iy], Operations<T>.Multiply(temp1, column[i]));
                            temp2 = Operations<T>.Add(temp2, Operations<T>.Multiply(column[i], xa[ix]));
                            ix += incx;
                            iy += incy;
                        }
                        ya[jy] = Operations<T>.Add(Operations<T>.Add(ya[jy], Operations<T>.Multiply(temp1, a[j, j])), Operations<T>.Multiply(alpha, temp2));
                        jx += incx;
                        jy += incy;
                    }
                }
            }
            else
            {
                //        Form  y  when A is stored in lower triangle.
                if ((incx == 1) && (incy == 1))
                {
                    // Lower storage, unit strides. Column j holds A(i,j) for i >= j, so the
                    // diagonal is added first. Rows below it are scattered into y(i) and gathered
                    // into temp2 for y(j).
                    for (j = 0; j < n; j++)
                    {
                        Array1D<T> column = a.Column(j);
                        
                        temp1 = Operations<T>.Multiply(alpha, xa[j]);
                        temp2 = Operations<T>.Zero;
                        ya[j] = Operations<T>.Add(ya[j], Operations<T>.Multiply(temp1, a[j, j]));
                        for (i = j + 1; i < n; i++)
                        {
                            ya[i] = Operations<T>.Add(ya[i], Operations<T>.Multiply(temp1, column[i]));
                            temp2 = Operations<T>.Add(temp2, Operations<T>.Multiply(column[i], xa[i]));
                        }
                        // The gathered alpha*sum of A(i,j)*x(i) over i > j completes y(j) for the
                        // lower part.
                        ya[j] = Operations<T>.Add(ya[j], Operations<T>.Multiply(alpha, temp2));
                    }
                }
                else
                {
                    jx = kx - 1;
                    jy = ky - 1;
                    for (j = 0; j < n; j++)
                    {
                        Array1D<T> column = a.Column(j);

                        temp1 = Operations<T>.Multiply(alpha, xa[jx]);
                        temp2 = Operations<T>.Zero;
                        ya[jy] = Operations<T>.Add(ya[jy], Operations<T>.Multiply(temp1, a[j, j]));
                        // Here ix and iy start at element j and are advanced before each use, so
                        // the first access is element j+1. This matches the i = j+1 start of the
                        // loop.
                        ix = jx;
                        iy = jy;
                        for (i = j + 1; i < n; i++)
                        {
                            ix += incx;
                            iy += incy;
                            ya[iy] = Operations<T>.Add(ya[iy], Operations<T>.Multiply(temp1, column[i]));
                            temp2 = Operations<T>.Add(temp2, Operations<T>.Multiply(column[i], xa[ix]));
                        }
                        ya[jy] = Operations<T>.Add(ya[jy], Operations<T>.Multiply(alpha, temp2));
                        jx += incx;
                        jy += incy;
                    }
                }
            }
            return;
        }

        /// <summary>
        /// Rank-1 update A := alpha*x*x^T + A of the uplo triangle of an n by n symmetric A, with x
        /// a strided slice. Only entries of that triangle are written.
        /// </summary>
        public override void SymmetricRankUpdate(MatrixTriangle uplo, int n, T alpha, ArraySlice<T> x, Array2D<T> a)
        {
            T temp = Operations<T>.Zero;

            int i = 0;
            int j = 0;
            int kx = 0;
            int info = 0;
            int ix = 0;
            int jx = 0;

            Array1D<T> xa = x.AsArray1D();
            int incx = x.Stride;
            int lda = a.LeadingDimension;

            //     Test the input parameters.
            info = 0;
            // Both triangle cases run identical checks, so the switch only serves to give an
            // unknown uplo code 1. The remaining checks are else-if chains that report the first
            // failure.
            switch (uplo)
            {
                case MatrixTriangle.Upper:
                    if (n < 0)
                    {
                        info = 2;
                    }
                    else if (incx == 0)
                    {
                        info = 5;
                    }
                    else if (lda < Math.Max(1, n))
                    {
                        info = 7;
                    }
                    break;
                case MatrixTriangle.Lower:
                    if (n < 0)
                    {
                        info = 2;
                    }
                    else if (incx == 0)
                    {
                        info = 5;
                    }
                    else if (lda < Math.Max(1, n))
                    {
                        info = 7;
                    }
                    break;
                default:
                    {
                        info = 1;
                        break;
                    }
            }
            if (info != 0)
            {
                WH("DSYR  ", info);
                return;
            }

            //     Quick return if possible.
            if ((n == 0) || Operations<T>.EqualTo(alpha, Operations<T>.Zero))
            {
                // An empty matrix or a zero alpha leaves A unchanged.
                return;
            }

            //     Set the start point in X if the increment is not unity.
            if (incx <= 0)
            {
                // kx is a one-based start. For a negative stride it points at the last slot, for
                // example 1 - 2*(-1) = 3 when n = 3 and incx = -1. Zero strides were rejected
                // above, so this branch handles only negative ones. For unit stride kx stays
                // unused because the fast paths index xa[j] directly.
                kx = 1 - (n - 1) * incx;
            }
            else if (incx != 1)
            {
                kx = 1;
            }
            //     Start the operations. In this version the elements of A are
            //     accessed sequentially with one pass through the triangular part
            //     of A.
            if (uplo == MatrixTriangle.Upper)
            {
                //        Form  A  when A is stored in upper triangle.
                if (incx == 1)
                {
                    // Upper, unit stride: column j gets alpha*x(j) times x(0..j). Columns with
                    // x(j) = 0 are skipped, because their update would add nothing.
                    for (j = 0; j < n; j++)
                    {
                        Array1D<T> col = a.Column(j);
                        if (!Operations<T>.EqualTo(xa[j], Operations<T>.Zero))
                        {
                            temp = Operations<T>.Multiply(alpha, xa[j]);
                            // The helper receives j+1 as the count, covering rows 0 through j of
                            // the column.
                            ZJ<T>.O(j + 1, col, temp, x);
                            i = j + 1;
                        }
                    }
                }
                else
                {
                    // Strided upper path. jx tracks x(j) across columns, while ix restarts at the
                    // first element for each column's rows 0..j.
                    jx = kx - 1;
                    for (j = 0; j < n; j++)
                    {
                        Array1D<T> col = a.Column(j);
                        
                        if (!Operations<T>.EqualTo(xa[jx], Operations<T>.Zero))
                        {
                            temp = Operations<T>.Multiply(alpha, xa[jx]);
                            ix = kx - 1;
                            // Rows 0 through j inclusive, so the diagonal entry A(j,j) also
                            // receives x(j)*x(j)*alpha.
                            for (i = 0; i <= j; i++)
                            {
                                col[i] = Operations<T>.Add(col[i], Operations<T>.Multiply(xa[ix], temp));
                                ix += incx;
                            }
                        }
                        jx += incx;
                    }
                }
            }
            else
            {
                //        Form  A  when A is stored in lower triangle.
                if (incx == 1)
                {
                    // Lower, unit stride: column j is updated only from row j down. Example with n
                    // = 2, alpha = 1, x = (1,2): A(0,0) += 1, A(1,0) += 2, A(1,1) += 4, which is
                    // the lower half of x*x^T.
                    for (j = 0; j < n; j++)
                    {
                        Array1D<T> col = a.Column(j);

                        if (!Operations<T>.EqualTo(xa[j], Operations<T>.Zero))
                        {
                            temp = Operations<T>.Multiply(alpha, xa[j]);
                            // Both the column and x are taken from position j, so n-j elements
                            // line up row for row.
                            ZJ<T>.O(n - j, col.From(j), temp, x.From(j));
                            i = n;
                        }
                    }
                }
                else
                {
                    jx = kx - 1;
                    for (j = 0; j < n; j++)
                    {
                        Array1D<T> col = a.Column(j);

                        if (!Operations<T>.EqualTo(xa[jx], Operations<T>.Zero))
                        {
                            temp = Operations<T>.Multiply(alpha, xa[jx]);
                            // ix begins at element j, because the lower column's first updated row
                            // is the diagonal.
                            ix = jx;
                            for (i = j; i < n; i++)
                            {
                                col[i] = Operations<T>.Add(col[i], Operations<T>.Multiply(xa[ix], temp));
                                ix += incx;
                            }
                        }
                        jx += incx;
                    }
                }
            }
            return;
        }

        /// <summary>
        /// Rank-2 update A := alpha*x*y^T + alpha*y*x^T + A of the uplo triangle of an n by n
        /// symmetric A, with x and y strided slices that may run backwards.
        /// </summary>
        public override void SymmetricRankUpdate(MatrixTriangle uplo, int n, T alpha, ArraySlice<T> x, ArraySlice<T> y, Array2D<T> a)
        {
            T temp1 = Operations<T>.Zero;
            T temp2 = Operations<T>.Zero;

            int i = 0;
            int j = 0;
            int kx = 0;
            int ky = 0;
            int info = 0;
            int ix = 0;
            int iy = 0;
            int jx = 0;
            int jy = 0;

            Array1D<T> xa = x.AsArray1D();
            int incx = x.Stride;
            Array1D<T> ya = y.AsArray1D();
            int incy = y.Stride;
            int lda = a.LeadingDimension;

            //  .. Executable Statements ..
            //     Test the input parameters.
            info = 0;
            // The first failing argument sets info. Both strides must be nonzero, and lda must
            // cover n rows.
            if (!((uplo == MatrixTriangle.Upper) || (uplo == MatrixTriangle.Lower)))
            {
                info = 1;
            }
            else if (n < 0)
            {
                info = 2;
            }
            else if (incx == 0)
            {
                info = 5;
            }
            else if (incy == 0)
            {
                info = 7;
            }
            else if (lda < Math.Max(1, n))
            {
                info = 9;
            }
            if (info != 0)
            {
                WH("DSYR2 ", info);
                return;
            }

            //     Quick return if possible.
            if ((n == 0) || Operations<T>.EqualTo(alpha, Operations<T>.Zero))
            {
                // Zero size or zero alpha leaves A as it is.
                return;
            }

            //     Set up the start points in X and Y if the increments are not both
            //     unity.
            if ((incx != 1) || (incy != 1))
            {
                // Start positions are computed only when at least one stride is not 1. Each vector
                // gets its own start, so a unit-stride vector combined with a strided one still
                // uses start 1.
                if (incx > 0)
                {
                    kx = 1;
                }
                else
                {
                    kx = 1 - (n - 1) * incx;
                }
                if (incy > 0)
                {
                    ky = 1;
                }
                else
                {
                    ky = 1 - (n - 1) * incy;
                }
                // jx and jy are set only here, and only the strided loops below read them.
                jx = kx - 1;
                jy = ky - 1;
            }
            //     Start the operations. In this version the elements of A are
            //     accessed sequentially with one pass through the triangular part
            //     of A.
            if (uplo == MatrixTriangle.Upper)
            {
                //        Form  A  when A is stored in the upper triangle.
                if ((incx == 1) && (incy == 1))
                {
                    // Upper, unit strides. For each i <= j, A(i,j) gains x(i)*alpha*y(j) +
                    // y(i)*alpha*x(j).
                    for (j = 0; j < n; j++)
                    {
                        Array1D<T> col = a.Column(j);

                        // A column is skipped only when both x(j) and y(j) are zero, since then
                        // both products vanish.
                        if (!Operations<T>.EqualTo(xa[j], Operations<T>.Zero) || !Operations<T>.EqualTo(ya[j], Operations<T>.Zero))
                        {
                            temp1 = Operations<T>.Multiply(alpha, ya[j]);
                            temp2 = Operations<T>.Multiply(alpha, xa[j]);
                            for (i = 0; i <= j; i++)
                            {
                                // temp1 scales x and temp2 scales y. Together they add both
                                // symmetric halves of the rank-2 term at once.
                                col[i] = Operations<T>.Add(Operations<T>.Add(col[i], Operations<T>.Multiply(xa[i], temp1)), Operations<T>.Multiply(ya[i], temp2));
                            }
                        }
                    }
                }
                else
                {
                    for (j = 0; j < n; j++)
                    {
                        Array1D<T> col = a.Column(j);

                        if (!Operations<T>.EqualTo(xa[jx], Operations<T>.Zero) || !Operations<T>.EqualTo(ya[jy], Operations<T>.Zero))
                        {
                            temp1 = Operations<T>.Multiply(alpha, ya[jy]);
                            temp2 = Operations<T>.Multiply(alpha, xa[jx]);
                            // ix and iy restart at the vectors' first elements for each column,
                            // because rows 0..j are walked from the top.
                            ix = kx - 1;
                            iy = ky - 1;
                            for (i = 0; i <= j; i++)
                            {
                                col[i] = Operations<T>.Add(Operations<T>.Add(col[i], Operations<T>.Multiply(xa[ix], temp1)), Operations<T>.Multiply(ya[iy], temp2));
                                ix += incx;
                                iy += incy;
                            }
                        }
                        jx += incx;
                        jy += incy;
                    }
                }
            }
            else
            {
                //        Form  A  when A is stored in the lower triangle.
                if ((incx == 1) && (incy == 1))
                {
                    for (j = 0; j < n; j++)
                    {
                        Array1D<T> col = a.Column(j);
                        if (!Operations<T>.EqualTo(xa[j], Operations<T>.Zero) || !Operations<T>.EqualTo(ya[j], Operations<T>.Zero))
                        {
                            temp1 = Operations<T>.Multiply(alpha, ya[j]);
                            temp2 = Operations<T>.Multiply(alpha, xa[j]);
                            // Lower, unit strides: rows j through n-1 of column j are updated,
                            // with the same two-product formula.
                            for (i = j; i < n; i++)
                            {
                                col[i] = Operations<T>.Add(Operations<T>.Add(col[i], Operations<T>.Multiply(xa[i], temp1)), Operations<T>.Multiply(ya[i], temp2));
                            }
                        }
                    }
                }
                else
                {
                    for (j = 0; j < n; j++)
                    {
                        Array1D<T> col = a.Column(j);

                        if (!Operations<T>.EqualTo(xa[jx], Operations<T>.Zero) || !Operations<T>.EqualTo(ya[jy], Operations<T>.Zero))
                        {
                            temp1 = Operations<T>.Multiply(alpha, ya[jy]);
                            temp2 = Operations<T>.Multiply(alpha, xa[jx]);
                            // In the strided lower path, ix and iy begin at element j so that they
                            // line up with row j, the diagonal.
                            ix = jx;
                            iy = jy;
                            for (i = j; i < n; i++)
                            {
                                col[i] = Operations<T>.Add(Operations<T>.Add(col[i], Operations<T>.Multiply(xa[ix], temp1)), Operations<T>.Multiply( ya[iy], temp2));
                                ix += incx;
                                iy += incy;
                            }
                        }
                        jx += incx;
                        jy += incy;
                    }
                }
            }
            return;
        }

        /// <summary>
        /// Rank-2k update of the uplo triangle of the n by n symmetric C. With NoTranspose it
        /// computes C := alpha*A*B^T + alpha*B*A^T + beta*C, where A and B are n by k. Otherwise it
        /// computes C := alpha*A^T*B + alpha*B^T*A + beta*C, where A and B are k by n.
        /// </summary>
        public override void SymmetricRankUpdate(MatrixTriangle uplo, TransposeOperation trans, int n, int k, T alpha, Array2D<T> a, Array2D<T> b, T beta, Array2D<T> c)
        {
            T temp1 = Operations<T>.Zero;
            T temp2 = Operations<T>.Zero;

            int i = 0;
            int j = 0;
            int l = 0;
            int info = 0;
            int nrowa = 0;
            bool upper = false;

            int lda = a.LeadingDimension;
            int ldb = b.LeadingDimension;
            int ldc = c.LeadingDimension;

            //     Test the input parameters.
            if (trans == TransposeOperation.NoTranspose)
            {
                // nrowa is the row count A and B must have: n when not transposed, k when
                // transposed. Both leading dimensions are checked against it.
                nrowa = n;
            }
            else
            {
                nrowa = k;
            }
            upper = uplo == MatrixTriangle.Upper;

            info = 0;
            // ConjugateTranspose is accepted and takes the same path as Transpose, because the
            // else branch below handles every option other than NoTranspose.
            if (!upper && uplo != MatrixTriangle.Lower)
            {
                info = 1;
            }
            else if ((trans != TransposeOperation.NoTranspose) && (trans != TransposeOperation.Transpose) && (trans != TransposeOperation.ConjugateTranspose))
            {
                info = 2;
            }
            else if (n < 0)
            {
                info = 3;
            }
            else if (k < 0)
            {
                info = 4;
            }
            else if (lda < Math.Max(1, nrowa))
            {
                info = 7;
            }
            else if (ldb < Math.Max(1, nrowa))
            {
                info = 9;
            }
            else if (ldc < Math.Max(1, n))
            {
                info = 12;
            }
            if (info != 0)
            {
                // A failure passes the code and routine name to WH and leaves C untouched.
                WH("DSYR2K", info);
                return;
            }

            //     Quick return if possible.
            if ((n == 0) || ((Operations<T>.EqualTo(alpha, Operations<T>.Zero) || k == 0) && Operations<T>.EqualTo(beta, Operations<T>.One)))
            {
                // With n = 0, or with beta = 1 and either alpha = 0 or k = 0, nothing is added or
                // scaled. With k = 0 and beta not equal to 1, the method continues so that C can
                // still be scaled.
                return;
            }

            //     And when  alpha.eq.zero.
            if (Operations<T>.EqualTo(alpha, Operations<T>.Zero))
            {
                // With alpha zero, only the stored triangle of C is scaled by beta, or zeroed when
                // beta is zero. The count j+1 covers rows 0..j of upper column j.
                if (upper)
                {
                    if (Operations<T>.EqualTo(beta, Operations<T>.Zero))
                    {
                        for (j = 0; j < n; j++)
                        {
                            Array1D<T> col = c.Column(j);
                            ZJ<T>.O(j + 1, Operations<T>.Zero, col);
                            i = j + 1;
                        }
                    }
                    else
                    {
                        for (j = 0; j < n; j++)
                        {
                            Array1D<T> col = c.Column(j);
                            ZJ<T>.V(j + 1, beta, col);
                            i = j + 1;
                        }
                    }
                }
                else
                {
                    if (Operations<T>.EqualTo(beta, Operations<T>.Zero))
                    {
                        for (j = 0; j < n; j++)
                        {
                            Array1D<T> col = c.Column(j);
                            // For lower storage, column j is sliced from row j, leaving n-j
                            // entries that reach the bottom row.
                            ZJ<T>.O(n - j, Operations<T>.Zero, col.From(j));
                            i = n;
                        }
                    }
                    else
                    {
                        for (j = 0; j < n; j++)
                        {
                            Array1D<T> col = c.Column(j);
                            ZJ<T>.V(n - j, beta, col.From(j));
                            i = n;
                        }
                    }
                }
                return;
            }

            //     Start the operations.
            if (trans == TransposeOperation.NoTranspose)
            {
                //        Form  C := alpha*A*B**T + alpha*B*A**T + C.
                if (upper)
                {
                    // NoTranspose, upper: column j of C is first brought to beta*C over rows 0..j.
                    // Then each column l of A and B adds A(i,l)*alpha*B(j,l) +
                    // B(i,l)*alpha*A(j,l).
                    for (j = 0; j < n; j++)
                    {
                        Array1D<T> ccol = c.Column(j);
                        ArraySlice<T> arowj = a.Row(j);
                        ArraySlice<T> browj = b.Row(j);
                        
                        // For beta = 0 the triangle part of the column is set to zero rather than
                        // multiplied. For beta = 1 neither step runs and the column is used as it
                        // stands.
                        if (Operations<T>.EqualTo(beta, Operations<T>.Zero))
                        {
                            ZJ<T>.O(j + 1, Operations<T>.Zero, ccol);
                            i = j + 1;
                        }
                        else if (!Operations<T>.EqualTo(beta, Operations<T>.One))
                        {
                            ZJ<T>.V(j + 1, beta, ccol);
                            i = j + 1;
                        }
                        for (l = 0; l < k; l++)
                        {
                            Array1D<T> acoll = a.Column(l);
                            Array1D<T> bcoll = b.Column(l);
                            
                            // Index l is skipped when both A(j,l) and B(j,l) are zero, because the
                            // whole update for that l is then zero.
                            if (!Operations<T>.EqualTo(arowj[l], Operations<T>.Zero) || !Operations<T>.EqualTo(browj[l], Operations<T>.Zero))
                            {
                                // temp1 and temp2 are the alpha-scaled row-j entries. Pairing
                                // temp1 with A's column and temp2 with B's column produces both
                                // A*B^T and B*A^T terms.
                                temp1 = Operations<T>.Multiply(alpha, browj[l]);
                                temp2 = Operations<T>.Multiply(alpha, arowj[l]);
                                for (i = 0; i <= j; i++)
                                {
                                    ccol[i] = Operations<T>.Add(Operations<T>.Add(ccol[i], Operations<T>.Multiply(acoll[i], temp1)), Operations<T>.Multiply(bcoll[i], temp2));
                                }
                            }
                        }
                    }
                }
                else
                {
                    // NoTranspose, lower: the same accumulation, restricted to rows j..n-1 of each
                    // column.
                    for (j = 0; j < n; j++)
                    {
                        Array1D<T> ccol = c.Column(j);
                        ArraySlice<T> arowj = a.Row(j);
                        ArraySlice<T> browj = b.Row(j);

                        if (Operations<T>.EqualTo(beta, Operations<T>.Zero))
                        {
                            ZJ<T>.O(n - j, Operations<T>.Zero, ccol.From(j));
                            i = n;
                        }
                        else if (!Operations<T>.EqualTo(beta, Operations<T>.One))
                        {
                            ZJ<T>.V(n - j, beta, ccol.From(j));
                            i = n;
                        }
                        for (l = 0; l < k; l++)
                        {
                            Array1D<T> acol = a.Column(l);
                            Array1D<T> bcol = b.Column(l);

                            if (!Operations<T>.EqualTo(arowj[l], Operations<T>.Zero) || !Operations<T>.EqualTo(browj[l], Operations<T>.Zero))
                            {
                                temp1 = Operations<T>.Multiply(alpha, browj[l]);
                                temp2 = Operations<T>.Multiply(alpha, arowj[l]);
                                // Rows j through n-1, so the diagonal and everything below it in
                                // column j are updated.
                                for (i = j; i < n; i++)
                                {
                                    ccol[i] = Operations<T>.Add(Operations<T>.Add(ccol[i], Operations<T>.Multiply(acol[i], temp1)), Operations<T>.Multiply(bcol[i], temp2));
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                //        Form  C := alpha*A**T*B + alpha*B**T*A + C.
                if (upper)
                {
                    // Transposed forms: each stored C(i,j) is computed directly from two length-k
                    // dot products. temp1 pairs column i of A with column j of B, and temp2 pairs
                    // column i of B with column j of A.
                    for (j = 0; j < n; j++)
                    {
                        Array1D<T> bcolj = b.Column(j);
                        Array1D<T> acolj = a.Column(j);
                        Array1D<T> ccolj = c.Column(j);
                        // Upper: only i <= j is formed. The result is assigned rather than
                        // accumulated, so the order of i does not matter here.
                        for (i = 0; i <= j; i++)
                        {
                            Array1D<T> na = a.Column(i);
                            Array1D<T> nb = b.Column(i);
                            
                            temp1 = Operations<T>.Zero;
                            temp2 = Operations<T>.Zero;
                            // Both dot products run over the k shared rows. When k = 0 they stay
                            // zero and C(i,j) ends as beta*C(i,j).
                            for (l = 0; l < k; l++)
                            {
                                temp1 = Operations<T>.Add(temp1, Operations<T>.Multiply(na[l], bcolj[l]));
                                temp2 = Operations<T>.Add(temp2, Operations<T>.Multiply(nb[l], acolj[l]));
                            }
                            // With beta zero, the result replaces C(i,j) without reading its old
                            // value.
                            if (Operations<T>.EqualTo(beta, Operations<T>.Zero))
                            {
                                ccolj[i] = Operations<T>.Add(Operations<T>.Multiply(alpha, temp1), Operations<T>.Multiply(alpha, temp2));
                            }
                            else
                            {
                                ccolj[i] = Operations<T>.Add(Operations<T>.Add(Operations<T>.Multiply(beta, ccolj[i]), Operations<T>.Multiply(alpha, temp1)), Operations<T>.Multiply(alpha, temp2));
                            }
                        }
                    }
                }
                else
                {
                    // Lower transposed case: the same dot-product formula for rows i >= j of each
                    // column.
                    for (j = 0; j < n; j++)
                    {
                        Array1D<T> bcolj = b.Column(j);
                        Array1D<T> acolj = a.Column(j);
                        Array1D<T> ccolj = c.Column(j);
                        
                        // For example, with k = 1, A = (1,2) and B = (3,4) as single rows, alpha =
                        // 1, beta = 0 and lower storage, C(1,0) = 2*3 + 4*1 = 10 and C(1,1) = 2*4
                        // + 4*2 = 16.
                        for (i = j; i < n; i++)
                        {
                            Array1D<T> na = a.Column(i);
                            Array1D<T> nb = b.Column(i);
                            temp1 = Operations<T>.Zero;
                            temp2 = Operations<T>.Zero;
                            for (l = 0; l < k; l++ )
                            {
                                temp1 = Operations<T>.Add(temp1, Operations<T>.Multiply(na[l], bcolj[l]));
                                temp2 = Operations<T>.Add(temp2, Operations<T>.Multiply(nb[l], acolj[l]));
                            }
                            if (Operations<T>.EqualTo(beta, Operations<T>.Zero))
                            {
                                ccolj[i] = Operations<T>.Add(Operations<T>.Multiply(alpha, temp1), Operations<T>.Multiply(alpha, temp2));
                            }
                            else
                            {
                                ccolj[i] = Operations<T>.Add(Operations<T>.Add(Operations<T>.Multiply(beta, ccolj[i]), Operations<T>.Multiply(alpha, temp1)), Operations<T>.Multiply(alpha, temp2));
                            }
                        }
                    }
                }
            }
            return;
        }
    }
}
