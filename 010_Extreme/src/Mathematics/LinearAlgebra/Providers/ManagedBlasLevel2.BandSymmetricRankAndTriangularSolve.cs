namespace Extreme.Mathematics.LinearAlgebra.Providers
{
	using System;

	/// <summary>
	/// Provides methods from BLAS level 2.
	/// </summary>
	public sealed partial class ManagedBlasLevel2 : BlasLevel2
	{
		internal partial class Implementation : BlasLevel2
		{
            #region Diagonal triangle matrix-vector product routines

            /// <summary>
            /// Performs the matrix-vector products:
            ///     x <- A*x if triangleMode == 'U' or 'u', and transA = 'N' or 'n'
            ///     x <- A'*x if triangleMode == 'U' or 'u', and transA = 'T', 't', 'C' or 'c'
            ///     x <- A*x if triangleMode == 'L' or 'l', and transA = 'N' or 'n'
            ///     x <- A'*x if triangleMode == 'L' or 'l', and transA = 'T', 't', 'C' or 'c'
            /// where A is a triangular matrix.
            /// </summary>
            /// <param name="triangleMode">Specifies whether A is upper or lower triangular.</param>
            /// <param name="transA">Specifies whether to transpose A.</param>
            /// <param name="diag">Specifies whether A is unit or non-unit triangular.</param>
            /// <param name="n">Number of rows and columns in A.</param>
            /// <param name="k">The number of sub- or superdiagonals of A.</param>
            /// <param name="a">Array containing the elements of A.</param>
            /// <param name="aOffset">The offset to the elements of A.</param>
            /// <param name="lda">Leading dimension of A. <c>lda >= k+1</c>.</param>
            /// <param name="x">Array containing the elements of x</param>
            /// <param name="xOffset">The offset to the elements of x.</param>
            /// <param name="incx">Stride in the elements of x.</param>
            public override void Dtbmv(
                MatrixTriangle triangleMode, TransposeOperation transA, MatrixDiagonal diag,
                int n, int k, double[] a, int aOffset, int lda, double[] x, int xOffset, int incx)
            {
                // Conjugate is routed with NoTrans because for real data conjugation alone leaves
                // A unchanged.
                if (triangleMode == MatrixTriangle.Upper)
                {
                    if (transA == TransposeOperation.NoTrans || transA == TransposeOperation.Conjugate)
                    {
                        if (diag == MatrixDiagonal.NonUnitDiagonal)
                            Dtbmv_UNN(n, k, a, aOffset, lda, x, xOffset, incx);
                        else
                            Dtbmv_UNU(n, k, a, aOffset, lda, x, xOffset, incx);
                    }
                    else
                    {
                        if (diag == MatrixDiagonal.NonUnitDiagonal)
                            Dtbmv_UTN(n, k, a, aOffset, lda, x, xOffset, incx);
                        else
                            Dtbmv_UTU(n, k, a, aOffset, lda, x, xOffset, incx);
                    }
                }
                else
                {
                    if (transA == TransposeOperation.NoTrans || transA == TransposeOperation.Conjugate)
                    {
                        if (diag == MatrixDiagonal.NonUnitDiagonal)
                            Dtbmv_LNN(n, k, a, aOffset, lda, x, xOffset, incx);
                        else
                            Dtbmv_LNU(n, k, a, aOffset, lda, x, xOffset, incx);
                    }
                    else
                    {
                        if (diag == MatrixDiagonal.NonUnitDiagonal)
                            Dtbmv_LTN(n, k, a, aOffset, lda, x, xOffset, incx);
                        else
                            Dtbmv_LTU(n, k, a, aOffset, lda, x, xOffset, incx);
                    }
                }
            }

            private static void Dtbmv_UNN(
                int n, int k, double[] a, int aOffset, 
                int lda, double[] x, int xOffset, int incx)
            {
                int i, j, start, 
                    from, 
                    len,
                    jOffset;
                double Xj;

                // Columns are processed in ascending order. Column j only updates x[from..j-1], so
                // x[j] is still the caller's value when it is read here. Reversing the order would
                // read values that were already overwritten.
                for (j = 0, jOffset = 0; j < n; j++, jOffset += incx)
                {
                    Xj = x[xOffset + jOffset];
                    // In band storage the entry for row i of column j is in row k+i-j. With start
                    // = k-len and row from+i, that is row start+i. For example, with k=2 and j=5,
                    // from=3 and len=2, so rows 3 and 4 are at band rows 0 and 1, and the diagonal
                    // is at row k=2.
                    from = Math.Max(0, j - k);
                    len = j - from; // from .. j - 1
                    start = k - len;

                    for (i = 0; i < len; i++)
                    {
                        x[xOffset + from*incx + i*incx] += a[aOffset + start + i + j*lda]*Xj;
                    }

                    // This is an assignment, not +=, because no earlier column writes to x[j].
                    // Later columns add their contributions on top of it.
                    x[xOffset + j*incx] = a[aOffset + k + j*lda]*Xj;
                }
            }

            private static void Dtbmv_UTN(
                int n, int k, double[] a, int aOffset,
                int lda, double[] x, int xOffset, int incx)
            {
                int i, j, start,
                    from,
                    len,
                    jOffset;
                double sum;

                // Columns are processed in descending order. The new x[j] needs only x[from..j]
                // and only entries above j have been overwritten so far, so every value read here
                // is still an original one.
                for (j = n - 1, jOffset = (n - 1) * incx; j >= 0; j--, jOffset -= incx)
                {
                    sum = 0.0;
                    from = Math.Max(0, j - k);
                    len = j - from; // from .. j - 1
                    start = k - len;

                    for (i = 0; i < len; i++)
                    {
                        sum += a[aOffset + start + i + j * lda] * x[xOffset + from * incx + i * incx];
                    }

                    sum += a[aOffset + k + j * lda] * x[xOffset + jOffset];
                    x[xOffset + jOffset] = sum;
                }
            }

            private static void Dtbmv_UNU(int n, int k, double[] a, int aOffset, int lda, double[] x, int xOffset, int incx)
            {
                int i, j, start,
                    from,
                    len,
                    jOffset;
                double Xj;

                // The diagonal is taken as one, so x[j] keeps its own value and only the
                // off-diagonal contributions are added to the entries above it.
                for (j = 0, jOffset = 0; j < n; j++, jOffset += incx)
                {
                    Xj = x[xOffset + jOffset];
                    from = Math.Max(0, j - k);
                    len = j - from; // from .. j - 1
                    start = k - len;

                    for (i = 0; i < len; i++)
                    {
                        x[xOffset + from*incx + i*incx] += a[aOffset + start + i + j*lda]*Xj;
                    }
                }
            }
            #endregion

            /// <summary>
            /// Performs the matrix-vector operation:
            ///   y <- alpha*A*x + beta*y
            /// where A is a symmetric band matrix.
            /// </summary>
            /// <param name="triangleMode">Specifies whether A is upper or lower triangular.</param>
            /// <param name="n">Number of rows/column in A.</param>
            /// <param name="k">Number of sub/superdiagonals of A.</param>
            /// <param name="alpha">Scalar alpha.</param>
            /// <param name="a">Array containing the elements of the matrix A.</param>
            /// <param name="aOffset">Offset of the matrix elements in the array a.</param>
            /// <param name="lda">Leading dimension of A; placement stride of A
            /// in memory. <c>lda >= k+1</c>.</param>
            /// <param name="x">Array containing the (n)-element vector x.</param>
            /// <param name="xOffset">Offset of the elements of x in the array x.</param>
            /// <param name="incx">Stride in the elements of x.</param>
            /// <param name="beta">Scalar beta.</param>
            /// <param name="y">Array containing the (n)-element vector y.</param>
            /// <param name="yOffset">Offset of the elements of y in the array y.</param>
            /// <param name="incy">Stride in the elements of y.</param>
            public override void Dsbmv(
                MatrixTriangle triangleMode, int n, int k, double alpha, 
                double[] a, int aOffset, int lda, double[] x, int xOffset, int incx, 
                double beta, double[] y, int yOffset, int incy)
            {
                int i = 0, j = 0;

                // y is multiplied by beta before any products are added, so every later += builds
                // alpha*A*x on top of beta*y.
                c10ace86a62a61dc5921601ff277f01e0.Dscal(n, beta, y, yOffset, incy);

                int aPos, xPos, yPos;
                double Xj, Yj;
                int start, from, to, i_, i_xPos, i_yPos;
                
               #region Upper
                
                // Upper band storage puts element (i,j) in row k+i-j of column j, so the diagonal
                // sits in row k. With start = k-j, the index start+i+aPos gives that row. For
                // example, with k=2 and j=3, row i=1 reads offset 0 of the column and the diagonal
                // reads offset 2.
                if (triangleMode == MatrixTriangle.Upper)
                {
                    for (j = 0, aPos = aOffset, xPos = xOffset, yPos = yOffset; j < n; 
                        j++, 
                        aPos += lda, xPos += incx, yPos += incy)
                    {
                        // Alpha*A*x[j]
                        Xj = alpha * x[xPos];

                        // A'*x
                        Yj = 0.0;

                        start = k - j;
                        from = Math.Max(0, j - k);
                        to = j - 1;
                        
                        i_xPos = xOffset + from * incx;
                        i_yPos = yOffset + from * incy;

                        for (i = from;
                             i <= to;
                             i++)
                        {
                            // Each stored off-diagonal entry is used twice: once as A(i,j) scaling
                            // x[j] into y[i], and once as A(j,i) by symmetry, summed into Yj for
                            // y[j]. This way only one triangle of the band is ever read.
                            y[i_yPos] += a[start + i + aPos]*Xj;
                            Yj += a[start + i + aPos] * x[i_xPos];

                            i_xPos += incx;
                            i_yPos += incy;
                        }

                        // Xj already carries alpha, but Yj does not, so alpha is applied to the
                        // whole sum here once rather than on every term.
                        y[yPos] += a[start + j + aPos]*Xj + alpha*Yj;
                    }
                }
                #endregion
                #region Lower
                else
                {
                    // Lower band storage puts the diagonal in row 0 of each column and element
                    // (i,j) in row i-j. So aPos is the diagonal and aPos+1 is the first
                    // subdiagonal.
                    aPos = aOffset;
                    xPos = xOffset;
                    yPos = yOffset;

                    for (j = 0; j < n; j++,
                        aPos += lda,
                        xPos += incx,
                        yPos += incy)
                    {
                        // Alpha*A*x[j]
                        Xj = alpha * x[xPos];

                        // A'*x
                        Yj = 0.0;
                        // The band is cut off at the last row, so near the bottom of the matrix
                        // fewer than k subdiagonals are visited.
                        to = Math.Min(n - 1, j + k);

                        // A*x[j]
                        y[yPos] += Xj*a[aPos];                       // Y(j .. j)               

                        #region Inner loop
                        i_ = aPos + 1;
                        i_xPos = xPos + incx;
                        i_yPos = yPos + incy;

                        for (i=j+1; i <= to; i++,
                        i_++,
                        i_xPos += incx,
                        i_yPos += incy)
                        {

                            y[i_yPos] += a[i_]*Xj;
                            Yj += a[i_]*x[i_xPos];
                        }
                        #endregion

                        y[yPos] += alpha*Yj;
                    }
                }
                #endregion
            }

            #region Symmetric triangular matrix-vector product routines

            /// <summary>
            /// Performs the matrix-vector operation:
            ///   y <- alpha*A*x + beta*y
            /// where A is a symmetric n-by-n matrix.
            /// </summary>
            /// <param name="triangleMode">Specifies which part of A is referenced.</param>
            /// <param name="n">The number of rows/columns of A.</param>
            /// <param name="alpha">Scalar alpha.</param>
            /// <param name="a">Array containing the elements of A.</param>
            /// <param name="x">Array containing the elements of x.</param>
            /// <param name="beta">Scalar beta.</param>
            /// <param name="y">Array containing the elements of A*x. Overwritten by beta*y + alpha*A*x.</param>
            public override void Dsymv(MatrixTriangle triangleMode, int n, double alpha,
                double[] a, int aOffset, int lda, double[] x, int xOffset, int incx,
                double beta, double[] y, int yOffset, int incy)
            {
                // y is scaled by beta up front. Both triangles below only add into y after this.
                c10ace86a62a61dc5921601ff277f01e0.Dscal(n, beta, y, yOffset, incy);

                double t, sum;
                int i, j, col, aij, xi, xj, yi, yj;

                #region Upper
                if (triangleMode == MatrixTriangle.Upper)
                {
                    for (j = 0, col = aOffset, xj = xOffset, yj = yOffset; j < n;
                        j++,
                        col += lda,
                        xj += incx, yj += incy)
                    {
                        t = (alpha * x[xj]);
                        sum = 0.0;

                        // Only rows 0..j-1 of column j are read, which is the strict upper
                        // triangle. The same entry updates y[i] directly and feeds the symmetric
                        // term for y[j] through sum.
                        for (i = 0, aij = col, xi = xOffset, yi = yOffset; i < j; i++, aij++, xi += incx, yi += incy)
                        {
                            y[yi] += a[aij]*t;
                            sum += a[aij]*x[xi];
                        }

                        // When the inner loop ends, aij has advanced j places from col, so it
                        // points at the diagonal element A(j,j). For j=0 the loop does not run and
                        // aij is col itself.
                        y[yj] += a[aij]*t + alpha*sum;
                    }
                }
                #endregion
                #region Lower
                else 
                {
                    // col steps by lda+1, so it always points at the diagonal A(j,j). The strict
                    // lower part of the column then starts at col+1.
                    for (j = 0, col = aOffset, xj = xOffset, yj = yOffset; j < n;
                        j++, 
                        col += lda + 1,
                        xj += incx,
                        yj += incy)
                    {
                        t = alpha * x[xj];
                        sum = 0.0;

                        y[yj] += t * a[col];

                        for (i = j + 1, aij = col + 1, xi = xj + incx, yi = yj + incy; i < n; i++, aij++, xi += incx, yi += incy)
                        {
                            y[yi] += a[aij] * t;
                            sum += a[aij] * x[xi];
                        }

                        // alpha is applied once to the accumulated transposed contributions. The
                        // direct terms already carry it through t.
                        y[yj] += alpha*sum;

                    }
                }
                #endregion
            }
            #endregion

            #region General matrix-vector product routines

            /// <summary>
            /// Performs the matrix-vector operation
            ///   y <- alpha*A*x + beta*y
            /// where A is a band matrix.
            /// </summary>
            /// <param name="transA">Specifies whether to transpose the matrix A.</param>
            /// <param name="m">Number of rows of A.</param>
            /// <param name="n">Number of columns of A.</param>
            /// <param name="kl">Number of subdiagonals in A</param>
            /// <param name="ku">Number of superdiagonals in A</param>
            /// <param name="alpha">Scalar alpha.</param>
            /// <param name="a">Array containing the elements of A.</param>
            /// <param name="aOffset">Offset of the elements of a in the array a.</param>
            /// <param name="lda">Leading dimension of A: placement stride of the matrix A
            /// in memory. <c>lda >= (kl+ku+1)</c>.</param>
            /// <param name="x">Array containing the elements of x.</param>
            /// <param name="xOffset">Offset of the elements of x in the array x.</param>
            /// <param name="incx">Stride in the elements of x.</param>
            /// <param name="beta">Scalar beta.</param>
            /// <param name="y">Array containing the elements of y.
            /// Overwritten by beta*y + alpha*A*x if transA = 'N' or 'n'.
            /// Overwritten by beta*y + alpha*A'*x if transA = 'T', 't', 'C', or 'c'.</param>
            /// <param name="yOffset">Offset of the elements of y in the array y.</param>
            /// <param name="incy">Stride in the elements of y.</param>
            public override void Dgbmv(TransposeOperation transA, int m, int n, int kl,
                int ku, double alpha, double[] a, int aOffset, int lda, double[] x, int xOffset, int incx, double beta,
                double[] y, int yOffset, int incy)
            {
                int ix = 0, iy = 0;
                double temp;

                // Conjugate is handled with NoTrans because for real data conjugation alone leaves
                // A unchanged.
                if (transA == TransposeOperation.NoTrans || transA == TransposeOperation.Conjugate)
                {
                    c10ace86a62a61dc5921601ff277f01e0.Dscal(m, beta, y, yOffset, incy);

                    for (int j = 0; j < n; j++)
                    {
                        temp = alpha * x[xOffset + ix + j* incx];
                        // General band storage puts element (i,j) in row ku+i-j of column j, which
                        // is index k+i here. For example, with ku=1 and j=3, row 2 is in band row
                        // 0 and the diagonal is in band row 1.
                        var k = ku - j;
                        // The rows touched by column j are clipped to the matrix: at most ku above
                        // the diagonal and kl below it, and never past row m-1.
                        var sm = Math.Max(j - ku, 0);
                        var lm = Math.Min(m - 1, j + kl);

                        for (int i = sm; i <= lm; i++)
                        {
                            y[yOffset + iy + ((i - sm) * incy)] += a[aOffset + k + i + j*lda] * temp;
                        }

                        if (j >= ku) { iy += incy; }
                    }
                }
                else
                {
                    for (int j = 0; j < n; j++)
                    {
                        // This branch does not scale y beforehand. beta is applied to each element
                        // at the point where that element is written.
                        double sum = 0;
                        var k = ku - j;
                        var sm = Math.Max(j - ku, 0);
                        var lm = Math.Min(m - 1, j + kl);

                        for (int i = sm; i <= lm; i++)
                        {
                            sum += (a[aOffset + k + i + j * lda]) * x[xOffset + ix + (i - sm) * incx];
                        }

                        y[yOffset + iy + j * incy] = y[yOffset + iy + j * incy] * beta + alpha * sum;
                        if (j >= ku) ix += incx;
                    }
                }
            }
            #endregion

            /// <summary>
            /// Performs the rank 1 operation
            ///   A <- alpha*x*y' + A
            /// where A is a matrix, x and y are vectors, and alpha is a scalar.
            /// </summary>
            /// <param name="m">Number of rows of A.</param>
            /// <param name="n">Number of columns of A.</param>
            /// <param name="alpha">Scalar alpha.</param>
            /// <param name="x">Array containing vector x.</param>
            /// <param name="xOffset">Offset of the elements of x in the array x.</param>
            /// <param name="incx">Stride in the elements of x.</param>
            /// <param name="y">Array containing vector y.</param>
            /// <param name="yOffset">Offset of the elements of y in the array y.</param>
            /// <param name="incy">Stride in the elements of y.</param>
            /// <param name="a">Array containing the elements of A.</param>
            /// <param name="aOffset">Offset of the elements of a in the array a.</param>
            /// <param name="lda">Leading dimension of A: placement stride of the matrix A
            /// in memory.</param>
            public override void Dger(int m, int n, double alpha, double[] x, int xOffset, int incx,
            double[] y, int yOffset, int incy, double[] a, int aOffset, int lda)
            {
                int j, col, xPos, max;
                double Yj;

                // The unit-stride path walks A and x with a single index. Because xPos = xOffset -
                // col, x[xPos+k] is x[xOffset + (k-col)], which is the x entry for row k-col.
                if (incx == 1)
                {
                    for (j = 0; j < n; j++)
                    {
                        // alpha is folded into the y factor once per column, so the inner loop
                        // needs only one multiply-add per element.
                        Yj = alpha * y[yOffset + j * incy];
                        // Column j of A starts lda elements after column j-1. Only its first m
                        // entries are updated, so any padding rows up to lda are left untouched.
                        col = aOffset + j * lda;
                        max = col + m;
                        xPos = xOffset - col;

                        for (int k = col; k < max; k++)
                        {
                            a[k] += x[xPos + k] * Yj;
                        }
                    }
                }
                else
                {
                    for (j = 0; j < n; j++)
                    {
                        Yj = alpha*y[yOffset + j*incy];
                        col = aOffset + j*lda;

                        for (int i = 0; i < m; i++)
                        {
                            a[col + i] += x[xOffset + i*incx]*Yj;
                        }
                    }
                }
            }


            /// <summary>
            /// Performs the symmetric rank one operation:
            ///     A <- alpha*x*x' + A
            /// where 'A' is an (n)-by-(n) symmetric matrix stored in array 'a';
            /// alpha is a scalar; x is an (n)-element vector stored in array 'x'.
            /// </summary>
            /// <param name="triangleMode">Specifies which part of A is overwritten.</param>
            /// <param name="n">Number of rows and columns in A.</param>
            /// <param name="alpha">Scalar alpha.</param>
            /// <param name="x">Array containing the elements of vector x.</param>
            /// <param name="xOffset">Offset of the elements of x in the array x.</param>
            /// <param name="incx">Stride in the elements of x.</param>
            /// <param name="a">Array containing the elements of A.</param>
            /// <param name="aOffset">Offset of the elements of a in the array a.</param>
            /// <param name="lda">Leading dimension of A: placement stride of the matrix A
            /// in memory.</param>
            public override void Dsyr(MatrixTriangle triangleMode, int n, double alpha, double[] x,
                int xOffset, int incx, double[] a, int aOffset, int lda)
            {
                int j, k, jxPos, col;
                double Xj;

                if (triangleMode == MatrixTriangle.Upper)
                {
                    col = aOffset;

                    for (j = 0; j < n; j++)
                    {
                        Xj = alpha*x[xOffset + j*incx];

                        // The x walk restarts at x[0] for every column, because the upper triangle
                        // of column j covers rows 0..j.
                        jxPos = xOffset;

                        // Rows 0..j inclusive are updated, so the diagonal is included and the
                        // strict lower triangle is never written.
                        for (k = 0; k <= j; k++)
                        {
                            a[col + k] += x[jxPos]*Xj;
                            jxPos += incx;
                        }

                        col += lda;
                    }
                }
                else
                {
                    col = aOffset;

                    for (j = 0; j < n; j++)
                    {
                        Xj = alpha*x[xOffset + j*incx];

                        // In the lower triangle the x walk starts at x[j], since column j covers
                        // rows j..n-1.
                        jxPos = xOffset + j*incx;

                        for (k = j; k < n; k++)
                        {
                            a[col + k] += x[jxPos]*Xj;
                            jxPos += incx;
                        }

                        col += lda;
                    }
                }
            }


            /// <summary>
            /// Performs the symmetric rank 2 operation
            ///   A <- alpha*x*y' + alpha*y*x' + A
            /// where A is a symmetric matrix, x and y are vectors,
            /// and alpha is a scalar.
            /// </summary>
            /// <param name="triangleMode">Specifies which part of the matrix A is overwritten.</param>
            /// <param name="n">Number of rows and columns of A.</param>
            /// <param name="alpha">Scalar alpha.</param>
            /// <param name="x">Array containing the elements of vector x.</param>
            /// <param name="xOffset">Offset of the elements of x in the array x.</param>
            /// <param name="incx">Stride in the elements of x.</param>
            /// <param name="y">Array containing the elements of vector y.</param>
            /// <param name="yOffset">Offset of the elements of y in the array y.</param>
            /// <param name="incy">Stride in the elements of y.</param>
            /// <param name="a">Array containing the elements of A.</param>
            /// <param name="aOffset">Offset of the elements of a in the array a.</param>
            /// <param name="lda">Leading dimension of A: placement stride of the matrix A
            /// in memory.</param>
            public override void Dsyr2(MatrixTriangle triangleMode, int n, double alpha,
            double[] x, int xOffset, int incx, double[] y, int yOffset, int incy,
            double[] a, int aOffset, int lda)
            {
                int j, i;
                double Yj, Xj;
                int col, yPos, xPos, ixPos, iyPos;

                if (triangleMode == MatrixTriangle.Upper)
                {
                    col = aOffset;
                    yPos = yOffset;
                    xPos = xOffset;

                    for (j = 0; j < n; j++)
                    {
                        Yj = alpha*y[yPos];
                        Xj = alpha*x[xPos];
                        // Both walks restart at the first element for each column, because the
                        // upper part of column j covers rows 0..j.
                        ixPos = xOffset;
                        iyPos = yOffset;

                        for (i = 0; i <= j; i++)
                        {
                            // The sum x[i]*alpha*y[j] + y[i]*alpha*x[j] is the (i,j) element of
                            // alpha*(x*y' + y*x'). This term is symmetric in i and j, so writing
                            // one triangle is enough.
                            a[col + i] += x[ixPos] * Yj + y[iyPos] * Xj;
                            ixPos += incx;
                            iyPos += incy;
                        }

                        col += lda;

                        xPos += incx;
                        yPos += incy;
                    }
                }
                else
                {
                    // Stepping by lda+1 moves col from one diagonal element to the next. This
                    // makes col+i-j the position of row i in column j. For example, for i=j it is
                    // the diagonal itself.
                    int lda_p_1 = lda + 1;
                    col = aOffset;
                    yPos = yOffset;
                    xPos = xOffset;

                    for (j = 0; j < n; j++)
                    {
                        Yj = alpha*y[yPos];
                        Xj = alpha*x[xPos];
                        // The walks start at the x and y entries for row j, matching the first row
                        // of the lower part of the column.
                        ixPos = xPos;
                        iyPos = yPos;

                        for (i = j; i < n; i++)
                        {
                            a[col + i - j] += x[ixPos] * Yj + y[iyPos] * Xj;
                            ixPos += incx;
                            iyPos += incy;
                        }

                        col += lda_p_1;

                        xPos += incx;
                        yPos += incy;
                    }
                }
            }

            #region Triangular solve routines

            /// <summary>
            /// Solves A*x = b in place, where A is upper triangular with a unit diagonal.
            /// </summary>
            private static void Dtrsv_UNU(int n, double[] a, int aOffset, int lda, double[] x, int xOffset, int incx)
            {
                int i, j, col, aPos, jxPos, ixPos;
                double Xj;

                // Columns are processed from last to first. With a unit diagonal, x[j] is already
                // final once every column to its right has been eliminated. Its contribution is
                // then removed from the rows above before moving left.
                for (j = n - 1, col = aOffset + (n - 1) * lda, jxPos = xOffset + (n - 1) * incx; j >= 0;
                    j--, col -= lda, jxPos -= incx)
                {
                    Xj = x[jxPos];

                    // Only rows 0..j-1 of column j are read. The diagonal is never read because it
                    // is taken as one.
                    for (i = 0, aPos = col, ixPos = xOffset; i < j; i++, aPos++, ixPos += incx)
                    {
                        x[ixPos] -= Xj * a[aPos];
                    }
                }
            }

            /// <summary>
            /// Solves A'*x = b in place, where A is upper triangular.
            /// </summary>
            private static void Dtrsv_UTN(int n, double[] a, int aOffset, int lda, double[] x, int xOffset, int incx)
            {
                int i, j, col, aPos, jxPos, ixPos;
                double Xj;

                // Columns are processed in ascending order, because row j of A' involves only the
                // x entries 0..j-1, which are already solved.
                for (j = 0, col = aOffset, jxPos = xOffset; j < n; j++, col += lda, jxPos += incx)
                {
                    Xj = x[jxPos];

                    for (i = 0, aPos = col, ixPos = xOffset; i < j; i++, aPos++, ixPos += incx)
                    {
                        Xj -= a[aPos] * x[ixPos];
                    }

                    // When the inner loop ends, aPos has moved j places from col, so it points at
                    // the diagonal A(j,j). For j=0 it is col itself. A zero diagonal gives an
                    // infinite or NaN result, because double division does not throw.
                    Xj /= a[aPos];
                    x[jxPos] = Xj;
                }
            }

            /// <summary>
            /// Solves A'*x = b in place, where A is upper triangular with a unit diagonal.
            /// </summary>
            private static void Dtrsv_UTU(int n, double[] a, int aOffset, int lda, double[] x, int xOffset, int incx)
            {
                int i, j, col, aPos, jxPos, ixPos;
                double Xj;

                for (j = 0, col = aOffset, jxPos = xOffset; j < n; j++, col += lda, jxPos += incx)
                {
                    Xj = x[jxPos];

                    for (i = 0, aPos = col, ixPos = xOffset; i < j; i++, aPos++, ixPos += incx)
                    {
                        Xj -= a[aPos] * x[ixPos];
                    }

                    // With a unit diagonal, no division is done once the solved entries have been
                    // subtracted.
                    x[jxPos] = Xj;
                }
            }

            /// <summary>
            /// Solves A*x = b in place, where A is lower triangular.
            /// </summary>
            private static void Dtrsv_LNN(int n, double[] a, int aOffset, int lda, double[] x, int xOffset, int incx)
            {
                int ldaP1 = lda + 1;
                int i, j, diagPos, aPos, jxPos, ixPos;
                double Xj;

                for (j = 0, diagPos = aOffset, jxPos = xOffset; j < n; j++, diagPos += ldaP1, jxPos += incx)
                {
                    // x[j] is divided by the diagonal first, so it is final before it is used to
                    // eliminate the rows below it. Swapping these steps would spread an unscaled
                    // value.
                    x[jxPos] /= a[diagPos];
                    Xj = x[jxPos];

                    // The rows below the diagonal are stored right after it in the column, so aPos
                    // starts at diagPos+1.
                    for (i = j + 1, aPos = diagPos + 1, ixPos = jxPos + incx; i < n; i++, aPos++, ixPos += incx)
                    {
                        x[ixPos] -= Xj * a[aPos];
                    }
                }
            }

            /// <summary>
            /// Solves A*x = b in place, where A is lower triangular with a unit diagonal.
            /// </summary>
            private static void Dtrsv_LNU(int n, double[] a, int aOffset, int lda, double[] x, int xOffset, int incx)
            {
                int ldaP1 = lda + 1;
                int i, j, diagPos, aPos, jxPos, ixPos;
                double Xj;

                for (j = 0, diagPos = aOffset, jxPos = xOffset; j < n; j++, diagPos += ldaP1, jxPos += incx)
                {
                    // With a unit diagonal, x[j] is final as it stands. Only the elimination into
                    // rows j+1..n-1 is needed.
                    Xj = x[jxPos];

                    for (i = j + 1, aPos = diagPos + 1, ixPos = jxPos + incx; i < n; i++, aPos++, ixPos += incx)
                    {
                        x[ixPos] -= Xj * a[aPos];
                    }
                }
            }

            /// <summary>
            /// Solves A'*x = b in place, where A is lower triangular.
            /// </summary>
            private static void Dtrsv_LTN(int n, double[] a, int aOffset, int lda, double[] x, int xOffset, int incx)
            {
                int ldaP1 = lda + 1;
                int i, j, diagPos, aPos, jxPos, ixPos;
                double Xj;

                // Columns are processed from last to first, because row j of A' uses x entries
                // j+1..n-1. Those are solved before row j in this order.
                for (j = n - 1, diagPos = aOffset + (n - 1) * ldaP1, jxPos = xOffset + (n - 1) * incx; j >= 0;
                    j--, diagPos -= ldaP1, jxPos -= incx)
                {
                    Xj = x[jxPos];

                    for (i = j + 1, aPos = diagPos + 1, ixPos = jxPos + incx; i < n; i++, aPos++, ixPos += incx)
                    {
                        Xj -= a[aPos] * x[ixPos];
                    }

                    // The division comes after all later entries are subtracted. A zero diagonal
                    // gives an infinite or NaN result instead of throwing.
                    Xj /= a[diagPos];
                    x[jxPos] = Xj;
                }
            }

            /// <summary>
            /// Solves A'*x = b in place, where A is lower triangular with a unit diagonal.
            /// </summary>
            private static void Dtrsv_LTU(int n, double[] a, int aOffset, int lda, double[] x, int xOffset, int incx)
            {
                int ldaP1 = lda + 1;
                int i, j, diagPos, aPos, jxPos, ixPos;
                double Xj;

                // The order is the same backward sweep as in the non-unit case, but with the
                // diagonal taken as one, so there is no division.
                for (j = n - 1, diagPos = aOffset + (n - 1) * ldaP1, jxPos = xOffset + (n - 1) * incx; j >= 0;
                    j--, diagPos -= ldaP1, jxPos -= incx)
                {
                    Xj = x[jxPos];

                    for (i = j + 1, aPos = diagPos + 1, ixPos = jxPos + incx; i < n; i++, aPos++, ixPos += incx)
                    {
                        Xj -= a[aPos] * x[ixPos];
                    }

                    x[jxPos] = Xj;
                }
            }
            #endregion
		}
	}
}
