using System;

namespace Extreme.Mathematics.LinearAlgebra.Complex.BlasInterface
{
    /// <summary>
    /// Provides a managed code implementation of BLAS level 2.
    /// </summary>
    public sealed class ManagedComplexBlasLevel2 : ComplexBlasLevel2
    {
        /// <summary>
        /// Shared level 1 routines; used here only for the Zscal pre-scaling of y in Zgemv and
        /// Zhemv.
        /// </summary>
        internal ComplexBlasLevel1 level1;

        /// <summary>
        /// Internal, so instances come only from inside the library, paired with the level 1
        /// implementation they delegate to.
        /// </summary>
        internal ManagedComplexBlasLevel2(ComplexBlasLevel1 level1)
        {
            this.level1 = level1;
        }

        /// <summary>
        /// Performs one of the matrix-vector operations.
        /// <c>y := alpha*A*x + beta*y</c>,   or   <c>y := alpha*A'*x + beta*y</c>,  or <c>y := alpha*conjg(A')*x + beta*y</c>, or <c>y := alpha*conjg(A)*x + beta*y</c>,
        /// where alpha and beta are scalars, x and y are vectors and A is an m by n matrix.
        /// </summary>
        /// <param name="transA">Specifies the operation to be performed. If transA is <c>TransposeOperation.None</c> then y := alpha*A*x + beta*y.
        /// If transA is <c>TransposeOperation.Transpose</c> then y := alpha*A'*x + beta*y.  If transA is <c>TransposeOperation.ConjugateTranspose</c>
        /// then  y := alpha*conjg(A')*x + beta*y. If transA is <c>TransposeOperation.Conjugate</c> then y := alpha*conjg(A)*x + beta*y.</param>
        /// <param name="m">Specifies the number of rows of the matrix A. Must be at least zero.</param>
        /// <param name="n">On entry, n specifies the number of columns of the matrix A. Must be at least zero.</param>
        /// <param name="alpha">On entry, alpha specifies the scalar alpha.</param>
        /// <param name="a">The array a must contain the matrix A.</param>
        /// <param name="aOffset">Offset into the array a, where the first element of the matrix A is stored.</param>
        /// <param name="lda">On entry, lda specifies the first dimension of the matrix A as declared in the calling program. Must be at least max(1, m).</param>
        /// <param name="x">The array x must contain the matrix x.</param>
        /// <param name="xOffset">Offset of the first element of x.</param>
        /// <param name="incx">On entry, incx specifies the increment for the elements of x. Must not be zero.</param>
        /// <param name="beta">On entry, beta specifies the scalar beta. To make sure y is not referenced if it is not needed, make sure that beta equal <c>DoubleComplex.Zero</c>.</param>
        /// <param name="y">The array y must contain the vector y.</param>
        /// <param name="yOffset">Offset of the first element of y.</param>
        /// <param name="incy">On entry, incy specifies the increment for the elements of y. Must not be zero.</param>
        public override void Zgemv(TransposeOperation transA, int m, int n, DoubleComplex alpha, DoubleComplex[] a, int aOffset, int lda, DoubleComplex[] x, int xOffset, int incx, DoubleComplex beta, DoubleComplex[] y, int yOffset, int incy)
        {
            // Quick return: with alpha 0 and beta 1, y is left exactly as it is, and empty
            // dimensions leave y untouched.
            if (m == 0 || n == 0 || (alpha == 0 && beta == 1))
                return;

            // A is stored column-major: element (i, j) sits at a[aOffset + j * lda + i]. Only the
            // leading m rows of each column are read, so lda may exceed m.
            if (transA == TransposeOperation.None)
            {
                // For the untransposed forms y has m elements, so y is scaled by beta first and
                // the products are then accumulated into it column by column.
                level1.Zscal(m, beta, y, yOffset, incy);
                if (alpha == 0)
                    return;

                // Column-oriented (axpy) order: each x[j] is read once, and column j of A is swept
                // with unit stride.
                for (int j = 0; j < n; j++)
                {
                    DoubleComplex temp = x[xOffset + j * incx];
                    // alpha is folded into x[j] once per column, so the inner loop does one
                    // complex multiply-add per element.
                    DoubleComplex temp1 = alpha * temp;
                    for (int i = 0; i < m; i++)
                    {
                        DoubleComplex a_Element = a[aOffset + j * lda + i];
                        DoubleComplex y_Element = y[yOffset + i * incy];
                        // Written out by hand as y + a * temp1, with the real and imaginary parts
                        // computed separately.
                        y[yOffset + i * incy] = new DoubleComplex(y_Element.Re + a_Element.Re * temp1.Re - a_Element.Im * temp1.Im,
                           y_Element.Im + a_Element.Re * temp1.Im + a_Element.Im * temp1.Re);
                    }
                }
            }
            else if (transA == TransposeOperation.ConjugateTranspose)
            {
                // In the transposed forms y has n elements and is scaled here directly instead of
                // through Zscal. With beta 0, y is overwritten with zeros, so its prior contents,
                // including NaN, are never read.
                if (alpha == 0)
                {
                    if (beta == 0)
                    {
                        for (int i = 0; i < n; i++)
                            y[yOffset + i * incy] = new DoubleComplex();
                    }
                    else
                    {
                        for (int i = 0; i < n; i++)
                            y[yOffset + i * incy] *= beta;
                    }
                    return;
                }

                // Dot-product order: y[j] is the conjugated column j of A dotted with x. The
                // result is scaled and accumulated in one step, so y is read and written once per
                // column.
                for (int j = 0; j < n; j++)
                {
                    // beta 0 assigns zero instead of multiplying, so stale values in y cannot leak
                    // in. beta 1 skips the multiply.
                    if (beta == 0)
                    {
                        y[yOffset + j * incy] = new DoubleComplex();
                    }
                    else if (beta != 1)
                    {
                        y[yOffset + j * incy] *= beta;
                    }

                    DoubleComplex temp = new DoubleComplex();
                    for (int i = 0; i < m; i++)
                    {
                        // ConjugateMultiply(p, q) gives conj(p) * q here, which yields conj(A') *
                        // x.
                        temp += DoubleComplex.ConjugateMultiply(a[aOffset + j * lda + i],x[xOffset + i * incx]);
                    }
                    y[yOffset + j * incy] += alpha * temp;
                }
            }
            else if (transA == TransposeOperation.Conjugate)
            {
                // The Conjugate form has the same shape as the None form, with y of length m, so
                // it shares the scale-then-accumulate structure.
                level1.Zscal(m, beta, y, yOffset, incy);
                if (alpha == 0)
                    return;

                for (int j = 0; j < n; j++)
                {
                    DoubleComplex temp = x[xOffset + j * incx];
                    DoubleComplex temp1 = alpha * temp;
                    for (int i = 0; i < m; i++)
                    {
                        DoubleComplex a_Element = a[aOffset + j * lda + i];
                        DoubleComplex y_Element = y[yOffset + i * incy];
                        // Expanded form of y + conj(a) * temp1: the signs of the Im terms are
                        // flipped relative to the None branch.
                        y[yOffset + i * incy] = new DoubleComplex(
                            y_Element.Re + a_Element.Re * temp1.Re + a_Element.Im * temp1.Im,
                            y_Element.Im + a_Element.Re * temp1.Im - a_Element.Im * temp1.Re);
                    }
                }
            }
            else
            {
                // Remaining case, TransposeOperation.Transpose: like ConjugateTranspose, but A's
                // elements are not conjugated.
                if (alpha == 0)
                {
                    if (beta == 0)
                    {
                        for (int i = 0; i < n; i++)
                            y[yOffset + i * incy] = new DoubleComplex();
                    }
                    else
                    {
                        for (int i = 0; i < n; i++)
                            y[yOffset + i * incy] *= beta;
                    }
                    return;
                }

                for (int j = 0; j < n; j++)
                {
                    if (beta == 0)
                    {
                        y[yOffset + j * incy] = new DoubleComplex();
                    }
                    else if (beta != 1)
                    {
                        y[yOffset + j * incy] *= beta;
                    }

                    DoubleComplex temp = new DoubleComplex();
                    for (int i = 0; i < m; i++)
                    {
                        // Plain product, with no conjugate, because this branch computes A' * x.
                        temp += a[aOffset + j * lda + i] * x[xOffset + i * incx];
                    }
                    y[yOffset + j * incy] += alpha * temp;
                }
            }
        }

        /// <summary>
        /// Performs one of the matrix-vector operations.  <c>x := A*x</c>,  
        /// or  <c>x := A'*x</c>, or <c>x := conjg(A')*x</c>, or <c>x := conjg(A)*x</c>, where x is an n element vector and A is an n by n unit, or non-unit, triangular matrix.
        /// </summary>
        /// <param name="triangleMode">On entry, triangleMode specifies whether the matrix is an upper or lower triangular matrix as follows:
        /// <c>MatrixTriangleMode.Upper</c>: A is an upper triangular matrix.
        /// <c>MatrixTriangleMode.Lower</c>: A is a lower triangular matrix.</param>
        /// <param name="transA">On entry, transA specifies the operation to be performed as follows:
        /// <c>TransposeOperation.None</c>:          x := A*x.
        /// <c>TransposeOperation.Transpose</c>:     x := A'*x.
        /// <c>TransposeOperation.ConjugateTranspose</c>: x := conjg(A')*x.
        /// <c>TransposeOperation.Conjugate</c>: x := conjg(A)*x.</param>
        /// <param name="diag">On entry, diag specifies whether or not A is unit triangular as follows:
        /// <c>MatrixDiagonalMode.Unit</c>:   A is assumed to be unit triangular.
        /// <c>MatrixDiagonalMode.NonUnit</c> :   A is not assumed to be unit triangular.</param>
        /// <param name="n">On entry, n specifies the order of the matrix A. n must be at least zero.</param>
        /// <param name="a">An array containing the matrix A.</param>
        /// <param name="aOffset">Offset of the first element of a.</param>
        /// <param name="lda">On entry, lda specifies the first dimension of A as declared in the calling program. lda must be at least max(1, n).</param>
        /// <param name="x">Array containing the vector x.</param>
        /// <param name="xOffset">Offset of the first element of x.</param>
        /// <param name="incx">On entry,  incx  specifies the increment for the elements of
        ///          x. <c>incx</c> must not be zero.</param>
        public override void Ztrmv(MatrixTriangleMode triangleMode, TransposeOperation transA, MatrixDiagonalMode diag, int n, DoubleComplex[] a, int aOffset, int lda, DoubleComplex[] x, int xOffset, int incx)
        {
            // Order zero leaves x untouched. Every helper below overwrites x in place, so x must
            // not overlap a.
            if (n == 0)
                return;
            if (transA == TransposeOperation.None)
            {
                // Each transA value maps to its own helper. Note the casing: Ztrmvc handles
                // Conjugate, while ZtrmvC handles ConjugateTranspose.
                ZtrmvN(triangleMode, diag, n, a, aOffset, lda, x, xOffset, incx);
            }
            else if (transA == TransposeOperation.ConjugateTranspose)
            {
                ZtrmvC(triangleMode, diag, n, a, aOffset, lda, x, xOffset, incx);
            }
            else if (transA == TransposeOperation.Transpose)
            {
                ZtrmvT(triangleMode, diag, n, a, aOffset, lda, x, xOffset, incx);
            }
            else
            {
                Ztrmvc(triangleMode, diag, n, a, aOffset, lda, x, xOffset, incx);
            }
        }

        /// <summary>
        /// Computes x := A * x in place. The loop order matters: each column must still read the
        /// original x[col] when it is used.
        /// </summary>
        static void ZtrmvN(MatrixTriangleMode uplo, MatrixDiagonalMode diag, int n, DoubleComplex[] a, int aOffset, int lda, DoubleComplex[] x, int xOffset, int incx)
        {
            if (uplo == MatrixTriangleMode.Upper)
            {
                // Upper: ascending columns update only rows above col. So when column col is
                // processed, x[col] has not yet been touched, and rows 0..col-1 accumulate A[row,
                // col] * x[col].
                for (int col = 0; col < n; col++)
                {
                    DoubleComplex temp = x[xOffset + col * incx];
                    // A zero x[col] contributes nothing, so the whole column, including the
                    // diagonal, can be skipped. This also means a NaN in A goes unread for that
                    // column.
                    if (!temp.IsZero)
                    {
                        for (int row = 0; row < col; row++)
                        {
                            x[xOffset + row * incx] += temp * a[aOffset + col * lda + row];
                        }

                        // x[col] is scaled by the diagonal only after it has been used for the
                        // rows above. Reversing these two steps would feed the scaled value into
                        // them. For unit diagonal the element is left as is and a's diagonal is
                        // never read.
                        if (diag == MatrixDiagonalMode.NonUnit)
                            x[xOffset + col * incx] *= a[aOffset + col * lda + col];
                    }
                }
            }
            else
            {
                // Lower: the mirror image. Descending columns update only rows below col, so
                // x[col] is still original when it is read.
                for (int col = n - 1; col >= 0; col--)
                {
                    DoubleComplex temp = x[xOffset + col * incx];
                    if (!temp.IsZero)
                    {
                        for (int row = n - 1; row >= col + 1; row--)
                        {
                            x[xOffset + row * incx] += temp * a[aOffset + col * lda + row];
                        }

                        if (diag == MatrixDiagonalMode.NonUnit)
                            x[xOffset + col * incx] *= a[aOffset + col * lda + col];
                    }
                }
            }
        }

        /// <summary>
        /// Computes x := conj(A) * x. The structure is identical to ZtrmvN, with every element of A
        /// conjugated, including the diagonal.
        /// </summary>
        static void Ztrmvc(MatrixTriangleMode uplo, MatrixDiagonalMode diag, int n, DoubleComplex[] a, int aOffset, int lda, DoubleComplex[] x, int xOffset, int incx)
        {
            if (uplo == MatrixTriangleMode.Upper)
            {
                for (int col = 0; col < n; col++)
                {
                    DoubleComplex temp = x[xOffset + col * incx];
                    if (!temp.IsZero)
                    {
                        for (int row = 0; row < col; row++)
                        {
                            // conj(A[row, col]) * x[col], through ConjugateMultiply's conj-first
                            // form.
                            x[xOffset + row * incx] += DoubleComplex.ConjugateMultiply(a[aOffset + col * lda + row],temp);
                        }

                        if (diag == MatrixDiagonalMode.NonUnit)
                            x[xOffset + col * incx] *= a[aOffset + col * lda + col].Conjugate();
                    }
                }
            }
            else
            {
                for (int col = n - 1; col >= 0; col--)
                {
                    DoubleComplex temp = x[xOffset + col * incx];
                    if (!temp.IsZero)
                    {
                        for (int row = n - 1; row >= col + 1; row--)
                        {
                            x[xOffset + row * incx] += DoubleComplex.ConjugateMultiply(a[aOffset+ col * lda + row], temp);
                        }

                        if (diag == MatrixDiagonalMode.NonUnit)
                            x[xOffset + col * incx] *= a[aOffset + col * lda + col].Conjugate();

                    }
                }
            }
        }

        /// <summary>
        /// Computes x := A' * x in place, as a dot product per column. x[col] becomes column col of
        /// A dotted with x.
        /// </summary>
        static void ZtrmvT(MatrixTriangleMode uplo, MatrixDiagonalMode diag, int n, DoubleComplex[] a, int aOffset, int lda, DoubleComplex[] x, int xOffset, int incx)
        {
            if (uplo == MatrixTriangleMode.Upper)
            {
                // Upper: descending columns. Entry col needs the original x[0..col], and those
                // rows are overwritten only later in this order.
                for (int col = n - 1; col >= 0; col--)
                {
                    DoubleComplex temp = x[xOffset + col * incx];
                    // The diagonal term is taken from the original x[col] before the off-diagonal
                    // sum is added.
                    if (diag == MatrixDiagonalMode.NonUnit)
                        temp *= a[aOffset + col * lda + col];

                    for (int row = col - 1; row >= 0; row--)
                    {
                        temp += a[aOffset + col * lda + row] * x[xOffset + row * incx];
                    }
                    x[xOffset + col * incx] = temp;

                }

            }
            else
            {
                // Lower: ascending columns, because entry col needs the original x[col..n-1],
                // which are overwritten only after col.
                for (int col = 0; col < n; col++)
                {
                    DoubleComplex temp = x[xOffset + col * incx];
                    if (diag == MatrixDiagonalMode.NonUnit)
                        temp *= a[aOffset + col * lda + col];

                    for (int row = col + 1; row < n; row++)
                    {
                        temp += a[aOffset + col * lda + row] * x[xOffset + row * incx];
                    }
                    x[xOffset + col * incx] = temp;
                }
            }
        }

        /// <summary>
        /// Computes x := conj(A') * x. The order matches ZtrmvT, with A conjugated.
        /// </summary>
        static void ZtrmvC(MatrixTriangleMode uplo, MatrixDiagonalMode diag, int n, DoubleComplex[] a, int aOffset, int lda, DoubleComplex[] x, int xOffset, int incx)
        {
            if (uplo == MatrixTriangleMode.Upper)
            {
                for (int col = n - 1; col >= 0; col--)
                {
                    DoubleComplex temp = x[xOffset + col * incx];
                    if (diag == MatrixDiagonalMode.NonUnit)
                        temp *= a[aOffset + col * lda + col].Conjugate();

                    for (int row = col - 1; row >= 0; row--)
                    {
                        temp += DoubleComplex.ConjugateMultiply(a[aOffset + col * lda + row], x[xOffset + row * incx]);
                    }
                    x[xOffset + col * incx] = temp;

                }

            }
            else
            {
                for (int col = 0; col < n; col++)
                {
                    DoubleComplex temp = x[xOffset + col * incx];
                    if (diag == MatrixDiagonalMode.NonUnit)
                        temp *= a[aOffset + col * lda + col].Conjugate();

                    for (int row = col + 1; row < n; row++)
                    {
                        temp += DoubleComplex.ConjugateMultiply(a[aOffset + col * lda + row], x[xOffset + row * incx]);
                    }
                    x[xOffset + col * incx] = temp;
                }
            }
        }

        /// <summary>
        /// Solves one of the systems of equations
        /// <c>A*x = b</c>,   or   <c>A'*x = b</c>, or <c>conjg(A')*x = b</c>, or <c>conjg(A)*x = b</c>,
        /// where b and x are n element vectors and A is an n by n unit, or non-unit, upper or lower triangular matrix.
        /// 
        /// No test for singularity or near-singularity is included in this
        /// routine. Such tests must be performed before calling this routine.
        /// </summary>
        /// <param name="triangleMode">On entry, triangleMode specifies whether the matrix is an upper or lower triangular matrix as follows:
        ///        <c>MatrixTriangleMode.Upper</c>    A is an upper triangular matrix.
        ///        <c>MatrixTriangleMode.Lower</c>    A is a lower triangular matrix.</param>
        /// <param name="transA">On entry, transA specifies the equations to be solved as
        ///           follows:
        ///        <c>TransposeOperation.None</c>           A*x = b.
        ///        <c>TransposeOperation.Transpose</c>      A'*x = b.
        ///        <c>TransposeOperation.ConjugateTranspose</c>:  conjg(A')*x = b.
        ///        <c>TransposeOperation.Conjugate</c>:  conjg(A)*x = b.</param>
        /// <param name="diag">On entry, diag specifies whether or not A is unit
        ///          triangular as follows:
        ///        <c>MatrixDiagonalMode.Unit</c>     A is assumed to be unit triangular.
        ///        <c>MatrixDiagonalMode.NonUnit</c>  A is not assumed to be unit
        ///                   triangular.</param>
        /// <param name="n">On entry, n specifies the order of the matrix A.</param>
        /// <param name="a">An array containing the matrix A.  The leading n by n
        ///           part of the array <c>a</c> must contain the matrix A.</param>
        /// <param name="aOffset">Offset of the first element of <c>a</c>.</param>
        /// <param name="lda">On entry, lda specifies the first dimension of A as declared
        ///          in the calling (sub) program. lda must be at least
        ///          max(1, n).</param>
        /// <param name="x">x: Array containing the vector b. On exit, x is overwritten with the solution vector x.</param>
        /// <param name="xOffset">Offset of the first element of x.</param>
        /// <param name="incx">On entry, incx specifies the increment for the elements of
        ///          x. incx must not be zero.</param>
        public override void Ztrsv(MatrixTriangleMode triangleMode, TransposeOperation transA, MatrixDiagonalMode diag, int n, DoubleComplex[] a, int aOffset, int lda, DoubleComplex[] x, int xOffset, int incx)
        {
            // Order zero leaves x unchanged. No singularity check is made: a zero diagonal in the
            // NonUnit case divides by zero.
            if (n == 0)
                return;
            if (transA == TransposeOperation.None)
            {
                ZtrsvN(triangleMode, diag, n, a, aOffset, lda, x, xOffset, incx);
            }
            else if (transA == TransposeOperation.ConjugateTranspose)
            {
                ZtrsvC(triangleMode, diag, n, a, aOffset, lda, x, xOffset, incx);
            }
            else if (transA == TransposeOperation.Transpose)
            {
                ZtrsvT(triangleMode, diag, n, a, aOffset, lda, x, xOffset, incx);
            }
            else
            {
                Ztrsvc(triangleMode, diag, n, a, aOffset, lda, x, xOffset, incx);
            }
        }

        /// <summary>
        /// Solves A * x = b in place by column-oriented substitution. Each x[j] is finalized, then
        /// removed from the remaining right-hand side.
        /// </summary>
        static void ZtrsvN(MatrixTriangleMode uplo, MatrixDiagonalMode diag, int n, DoubleComplex[] a, int aOffset, int lda, DoubleComplex[] x, int xOffset, int incx)
        {
            if (uplo == MatrixTriangleMode.Upper)
            {
                // Upper: back substitution, from the last row upward. x[j] is final once all
                // columns to its right have been subtracted.
                for (int j = n - 1; j >= 0; j--)
                {
                    DoubleComplex temp = x[xOffset + j * incx];
                    // A zero right-hand-side entry stays zero after division and subtracts
                    // nothing, so the column is skipped. This also skips reading the diagonal.
                    if (!temp.IsZero)
                    {
                        if (diag == MatrixDiagonalMode.NonUnit)
                            x[xOffset + j*incx] = (temp /= a[aOffset + j + lda * j]);
                        for (int i = j - 1; i >= 0; i--)
                        {
                            x[xOffset + i * incx] -= temp * a[aOffset + j *lda + i];
                        }
                    }
                }
            }
            else
            {
                // Lower: forward substitution, from the first row downward, eliminating the
                // entries below j.
                for (int j = 0; j < n; j++)
                {
                    DoubleComplex temp = x[xOffset + j * incx];
                    if (!temp.IsZero)
                    {
                        if (diag == MatrixDiagonalMode.NonUnit)
                            x[xOffset + j * incx] = (temp /= a[aOffset + j * lda + j]);
                        for (int i = j + 1; i < n; i++)
                        {
                            x[xOffset + i * incx] -= temp * a[aOffset + j * lda + i];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Solves conj(A) * x = b. The loops match ZtrsvN, with A's elements, including the
        /// divisor, conjugated.
        /// </summary>
        static void Ztrsvc(MatrixTriangleMode uplo, MatrixDiagonalMode diag, int n, DoubleComplex[] a, int aOffset, int lda, DoubleComplex[] x, int xOffset, int incx)
        {
            if (uplo == MatrixTriangleMode.Upper)
            {
                for (int j = n - 1; j >= 0; j--)
                {
                    DoubleComplex temp = x[xOffset + j * incx];
                    if (!temp.IsZero)
                    {
                        if (diag == MatrixDiagonalMode.NonUnit)
                            x[xOffset + j * incx] = (temp /= a[aOffset + j * lda + j].Conjugate());
                        for (int i = j - 1; i >= 0; i--)
                        {
                            x[xOffset + i * incx] -= DoubleComplex.ConjugateMultiply(a[aOffset + j * lda + i], temp);
                        }
                    }
                }
            }
            else
            {
                for (int j = 0; j < n; j++)
                {
                    DoubleComplex temp = x[xOffset + j * incx];
                    if (!temp.IsZero)
                    {
                        if (diag == MatrixDiagonalMode.NonUnit)
                            x[xOffset + j * incx] = (temp /= a[aOffset + j * lda + j].Conjugate());
                        for (int i = j + 1; i < n; i++)
                        {
                            x[xOffset + i * incx] -= DoubleComplex.ConjugateMultiply(a[aOffset + j * lda + i], temp);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Solves A' * x = b as dot-product substitution: x[col] = (b[col] - sum of A[row, col] *
        /// x[row]) / A[col, col].
        /// </summary>
        static void ZtrsvT(MatrixTriangleMode uplo, MatrixDiagonalMode diag, int n, DoubleComplex[] a, int aOffset, int lda, DoubleComplex[] x, int xOffset, int incx)
        {
            if (uplo == MatrixTriangleMode.Upper)
            {
                // Upper transposed behaves as lower, so the solve runs forward. The x[row] entries
                // for row < col are already solved when read.
                for (int col = 0; col < n; col++)
                {
                    DoubleComplex temp = x[xOffset + col * incx];
                    for (int row = 0; row < col; row++)
                    {
                        temp -= a[aOffset + col * lda + row] * x[xOffset + row * incx];
                    }

                    // The division comes after the whole subtraction, so the divisor applies to
                    // the reduced right-hand side.
                    if (diag == MatrixDiagonalMode.NonUnit)
                        temp /= a[aOffset + col * lda + col];

                    x[xOffset + col * incx] = temp;
                }
            }
            else
            {
                // Lower transposed behaves as upper, so the solve runs backward, using the
                // already-solved x[row] for row > col.
                for (int col = n - 1; col >= 0; col--)
                {
                    DoubleComplex temp = x[xOffset + col * incx];
                    for (int row = n - 1; row > col; row--)
                    {
                        temp -= a[aOffset + col * lda + row] * x[xOffset + row * incx];
                    }

                    if (diag == MatrixDiagonalMode.NonUnit)
                        temp /= a[aOffset + col * lda + col];

                    x[xOffset + col * incx] = temp;
                }
            }
        }

        /// <summary>
        /// Solves conj(A') * x = b. The order matches ZtrsvT, with each A element conjugated.
        /// </summary>
        static void ZtrsvC(MatrixTriangleMode uplo, MatrixDiagonalMode diag, int n, DoubleComplex[] a, int aOffset, int lda, DoubleComplex[] x, int xOffset, int incx)
        {
            if (uplo == MatrixTriangleMode.Upper)
            {
                for (int col = 0; col < n; col++)
                {
                    DoubleComplex temp = x[xOffset + col*incx];
                    for (int row = 0; row < col; row++)
                    {
                        temp -= DoubleComplex.ConjugateMultiply(a[aOffset + col * lda + row], x[xOffset + row * incx]);
                    }

                    if (diag == MatrixDiagonalMode.NonUnit)
                        temp /= a[aOffset + col * lda + col].Conjugate();

                    x[xOffset + col * incx] = temp;
                }
            }
            else
            {
                for (int col = n - 1; col >= 0; col--)
                {
                    DoubleComplex temp = x[xOffset + col * incx];
                    for (int row = n - 1; row > col; row--)
                    {
                        temp -= DoubleComplex.ConjugateMultiply(a[aOffset + col * lda + row], x[xOffset + row * incx]);
                    }

                    if (diag == MatrixDiagonalMode.NonUnit)
                        temp /= a[aOffset + col * lda + col].Conjugate();

                    x[xOffset + col*incx] = temp;
                }
            }
        }

        /// <summary>
        /// Performs the matrix-vector operation
        /// <c>y := alpha*A*x + beta*y</c>,
        /// where alpha and beta are scalars, x and y are n element
        /// vectors and A is an n by n Hermitian matrix.
        /// </summary>
        /// <param name="triangleMode">On entry, triangleMode specifies whether the 
        /// upper or lower triangular part of the Hermitian
        /// matrix A is to be referenced as follows:
        ///        <c>MatrixTriangleMode.Upper</c>  Only the upper triangular part of A is to be referenced.
        ///        <c>MatrixTriangleMode.Lower</c>  Only the lower triangular part of A is to be referenced.</param>
        /// <param name="n">On entry, n specifies the order of the matrix A. n must be at least zero.</param>
        /// <param name="alpha">On entry, alpha specifies the scalar alpha.</param>
        /// <param name="a">An array containing the matrix A. If <c>triangleMode</c> is <c>MatrixTriangleMode.Upper</c>,
        /// the leading n by n upper triangular part of the array a
        /// must contain the upper triangular part of the
        /// Hermitian matrix and the strictly lower triangular part of <c>a</c>
        /// is not referenced.  If <c>triangleMode</c> is <c>MatrixTriangleMode.Lower</c>, the leading n by n lower triangular
        /// part of the array a must contain the lower triangular
        /// part of the Hermitian matrix and the strictly
        /// upper triangular part of <c>a</c> is not referenced.</param>
        /// <param name="aOffset">Offset of the first element of <c>a</c>.</param>
        /// <param name="lda">On entry, lda specifies the first dimension of A as declared
        ///          in the calling (sub) program. lda must be at least
        ///          max(1, n).</param>
        /// <param name="x">Array containing the matrix x.</param>
        /// <param name="xOffset">Offset of the first element of x.</param>
        /// <param name="incx">On entry,  incx  specifies the increment for the elements of
        ///          x. incx must not be zero.</param>
        /// <param name="beta">On entry, beta specifies the scalar beta. When beta is
        /// supplied as zero then y need not be set on input.</param>
        /// <param name="y">Array containing matrix y.</param>
        /// <param name="yOffset">Offset of the first element of y.</param>
        /// <param name="incy">On entry,  incy  specifies the increment for the elements of y. incy must not be zero.</param>
        public override void Zhemv(MatrixTriangleMode triangleMode, int n, DoubleComplex alpha, DoubleComplex[] a, int aOffset, int lda, DoubleComplex[] x, int xOffset, int incx, DoubleComplex beta, DoubleComplex[] y, int yOffset, int incy)
        {
            // Quick return. When alpha is 0 and beta is 1, y stays as it is.
            if (n == 0 || (alpha == 0 && beta == 1))
                return;

            // With alpha 0, y is only scaled and neither A nor x is read.
            if (alpha == 0)
            {
                level1.Zscal(n, beta, y, yOffset, incy);
                return;
            }

            // y is scaled once up front, so the loops below only add.
            level1.Zscal(n, beta, y, yOffset, incy);

            // Only one triangle of A is read. Each stored off-diagonal element A[i, j] serves
            // twice: as A[i, j] for y[i], and through its conjugate as A[j, i] for y[j].
            if (triangleMode == MatrixTriangleMode.Upper)
            {
                for (int j = 0; j < n; j++)
                {
                    // alpha * x[j] is computed once and spread down column j. temp2 collects
                    // column j's contribution to y[j] from the mirrored half.
                    DoubleComplex temp = alpha * x[xOffset + j * incx];
                    DoubleComplex temp2 = new DoubleComplex();
                    for (int i = 0; i < j; i++)
                    {
                        y[yOffset + i * incy] += temp * a[aOffset + i + lda * j];
                        // conj(A[i, j]) * x[i] stands in for the unstored A[j, i] * x[i].
                        temp2 += DoubleComplex.ConjugateMultiply(a[aOffset + i + lda * j], x[xOffset + i * incx]);
                    }
                    // The diagonal is used exactly as stored, and its imaginary part is not
                    // discarded. alpha is applied to temp2 once instead of per term.
                    y[yOffset + j * incy] += (temp * a[aOffset + j + lda * j]) + alpha * temp2;
                }
            }
            else
            {
                for (int j = 0; j < n; j++)
                {
                    DoubleComplex temp = alpha * x[xOffset + j * incx];
                    DoubleComplex temp2 = new DoubleComplex();
                    // Lower: the diagonal contributes first, and the strictly lower part of column
                    // j is then used both directly and conjugated, as in the upper branch.
                    y[yOffset + j * incy] += temp * a[aOffset + j + lda * j];
                    for (int i = j + 1; i < n; i++)
                    {
                        y[yOffset + i * incy] += temp * a[aOffset + i + lda * j];
                        temp2 += DoubleComplex.ConjugateMultiply(a[aOffset + i + lda * j], x[xOffset + i * incx]);
                    }
                    y[yOffset + j * incy] += alpha * temp2;
                }
            }
        }

        /// <summary>
        /// Performs the rank 1 operation
        /// A := alpha*x*y' + A
        /// where alpha is a scalar, x is an m element vector, y is an n element vector and A is an m by n matrix.
        /// </summary>
        /// <param name="m">The number of elements in the x vector.</param>
        /// <param name="n">The number of elements in the y vector.</param>
        /// <param name="alpha">Scalar alpha.</param>
        /// <param name="x">The vector x.</param>
        /// <param name="xOffset">Offset of the first element of x.</param>
        /// <param name="incx">The x vector increment.</param>
        /// <param name="y">The vector y.</param>
        /// <param name="yOffset">Offset of the first element of y.</param>
        /// <param name="incy">The y vector increment.</param>
        /// <param name="a">The matrix A.</param>
        /// <param name="aOffset">Offset of the first element of A.</param>
        /// <param name="lda">Specifies the first dimension of A as declared in the calling (sub) program.</param>
        public override void Zgeru(int m, int n, DoubleComplex alpha, DoubleComplex[] x, int xOffset, int incx, DoubleComplex[] y, int yOffset, int incy, DoubleComplex[] a, int aOffset, int lda)
        {
            // Quick return: zero dimensions or a zero alpha leave A unchanged.
            if (m == 0 || n == 0 || alpha == 0)
                return;
            for (int j = 0; j < n; j++)
            {
                DoubleComplex temp = y[yOffset + j * incy];
                // alpha * y[j], written out by hand, so each column adds x times one precomputed
                // scalar.
                DoubleComplex temp2 = new DoubleComplex(alpha.Re * temp.Re - alpha.Im * temp.Im, alpha.Im * temp.Re + alpha.Re * temp.Im);
                for (int i = 0; i < m; i++)
                {
                    a[aOffset + j * lda + i] += (x[xOffset + i * incx] * temp2);
                }
            }
        }

        /// <summary>
        /// Performs the rank 1 operation
        /// <c>A := alpha*x*conjg(y') + A</c>
        /// where alpha is a scalar, x is an m element vector, y is an n element vector and A is an m by n matrix.
        /// </summary>
        /// <param name="m">The number of elements in the x vector.</param>
        /// <param name="n">The number of elements in the y vector.</param>
        /// <param name="alpha">Scalar alpha.</param>
        /// <param name="x">The vector x.</param>
        /// <param name="xOffset">Offset of the first element of x.</param>
        /// <param name="incx">The x vector increment.</param>
        /// <param name="y">The vector y.</param>
        /// <param name="yOffset">Offset of the first element of y.</param>
        /// <param name="incy">The y vector increment.</param>
        /// <param name="a">The matrix A.</param>
        /// <param name="aOffset">Offset of the first element of A.</param>
        /// <param name="lda">Specifies the first dimension of A as declared in the calling (sub) program.</param>
        public override void Zgerc(int m, int n, DoubleComplex alpha, DoubleComplex[] x, int xOffset, int incx, DoubleComplex[] y, int yOffset, int incy, DoubleComplex[] a, int aOffset, int lda)
        {
            // Quick return: zero dimensions or a zero alpha leave A unchanged.
            if (m == 0 || n == 0 || alpha == 0)
                return;
            for (int j = 0; j < n; j++)
            {
                DoubleComplex temp = y[yOffset + j * incy];
                // alpha * conj(y[j]), written out by hand. The sign pattern differs from Zgeru's
                // only in the Im(y) terms.
                DoubleComplex temp3 = new DoubleComplex(alpha.Re * temp.Re + alpha.Im * temp.Im, alpha.Im * temp.Re - alpha.Re * temp.Im);
                for (int i = 0; i < m; i++)
                {
                    a[aOffset + j * lda + i] += (x[xOffset + i * incx] * temp3);
                }
            }
        }

        /// <summary>
        /// Performs the hermitian matrix-vector operation <c>A := alpha * (x * x') + A</c>.
        /// </summary>
        /// <param name="triangleMode">On entry, <c>triangleMode</c> specifies whether the upper or lower triangular part of the
        /// matrix <c>A</c> is to be referenced as follows:
        ///       <c>MatrixTriangleMode.Upper</c>:  Only the upper triangular part of A is to be referenced.
        ///       <c>MatrixTriangleMode.Lower</c>:  Only the lower triangular part of A is to be referenced.</param>
        /// <param name="n">On entry, n specifies the order of the matrix A. n must be at least zero.</param>
        /// <param name="alpha">On entry, <c>alpha</c> specifies the scalar alpha.</param>
        /// <param name="x">Vector x.</param>
        /// <param name="xOffset">Offset of the first element of x.</param>
        /// <param name="incx">On entry, incx specifies the increment for the elements of x.</param>
        /// <param name="a">An array containing the matrix A.
        /// If <c>triangleMode</c> is <c>MatrixTriangleMode.Upper</c>, the leading n by n upper triangular part of the array A must contain the upper triangular
        /// part of the Hermitian matrix and the strictly lower triangular part of A is not referenced.
        /// If <c>triangleMode</c> is <c>MatrixTriangleMode.Lower</c>, the leading n by n lower triangular part of the array A
        /// must contain the lower triangular part of the Hermitian matrix and the strictly upper triangular part of A is not referenced.</param>
        /// <param name="aOffset">Offset of the first element of a.</param>
        /// <param name="lda">Specifies the first dimension of A as declared in the calling (sub) program.</param>
        public override void Zher(MatrixTriangleMode triangleMode, int n, double alpha, DoubleComplex[] x, int xOffset, int incx, DoubleComplex[] a, int aOffset, int lda)
        {
            // alpha is real here, which keeps the update Hermitian. alpha 0 or n 0 leaves A
            // untouched.
            if (n == 0 || alpha == 0)
                return;
            if (triangleMode == MatrixTriangleMode.Upper)
            {
                for (int j = 0; j < n; j++)
                {
                    DoubleComplex temp = x[xOffset + j * incx];
                    // A zero x[j] adds nothing to column j, so the whole column is skipped.
                    if (temp != DoubleComplex.Zero)
                    {
                        // conj(x[j]) * alpha: column j receives x[i] * conj(x[j]) scaled by alpha.
                        DoubleComplex temp2 = DoubleComplex.ConjugateMultiply(temp, alpha);
                        for (int i = 0; i < j; i++)
                        {
                            a[aOffset + i + lda * j] += (x[xOffset + i * incx] * temp2);
                        }
                        // On the diagonal this adds alpha * |x[j]|^2, which is real. Example: x[j]
                        // = 1 + 2i and alpha = 2 add 2 * 5 = 10.
                        a[aOffset + j + lda * j] += (temp * temp2);
                    }
                }
            }
            else
            {
                // Lower: the same update restricted to rows j..n-1. The upper triangle is never
                // written.
                for (int j = 0; j < n; j++)
                {
                    DoubleComplex temp = x[xOffset + j * incx];
                    if (temp != DoubleComplex.Zero)
                    {
                        DoubleComplex temp2 = DoubleComplex.ConjugateMultiply(temp, alpha);
                        for (int i = j + 1; i < n; i++)
                        {
                            a[aOffset + i + lda * j] += (x[xOffset + i * incx] * temp2);
                        }
                        a[aOffset + j + lda * j] += (temp * temp2);
                    }
                }
            }
        }

        /// <summary>
        /// Performs the hermitian rank 2 operation
        /// <c>A := alpha*x*conjg(y') + conjg(alpha)*y*conjg(x') + A,</c>
        /// where alpha is a scalar, x and y are n element vectors and A
        /// is an n by n hermitian matrix.
        /// </summary>
        /// <param name="triangleMode">On entry, triangleMode specifies whether the
        /// upper or lower triangular part of the
        /// matrix A is to be referenced as follows:
        ///
        ///        <c>MatrixTriangleMode.Upper</c>:  Only the upper triangular part of A is to be referenced.
        ///        <c>MatrixTriangleMode.Lower</c>:  Only the lower triangular part of A is to be referenced.</param>
        /// <param name="n">On entry, n specifies the order of the matrix A. n must be at least zero.</param>
        /// <param name="alpha">On entry, alpha specifies the scalar alpha.</param>
        /// <param name="x">Array containing the vector x.</param>
        /// <param name="xOffset">Offset of the first element of x.</param>
        /// <param name="incx">On entry, incx specifies the increment for the elements of x.</param>
        /// <param name="y">Array containing the vector y.</param>
        /// <param name="yOffset">Offset of the first element of y.</param>
        /// <param name="incy">On entry, incy specifies the increment for the elements of y.</param>
        /// <param name="a">An array containing the matrix A.
        /// If <c>triangleMode</c> is <c>MatrixTriangleMode.Upper</c>, the leading n by n upper triangular part of the array A must contain the upper triangular
        /// part of the Hermitian matrix and the strictly lower triangular part of A is not referenced.
        /// If <c>triangleMode</c> is <c>MatrixTriangleMode.Lower</c>, the leading n by n lower triangular part of the array A
        /// must contain the lower triangular part of the Hermitian matrix and the strictly upper triangular part of A is not referenced.</param>
        /// <param name="aOffset">Offset of the first element of a.</param>
        /// <param name="lda">Specifies the first dimension of A as declared in the calling (sub) program.</param>
        public override void Zher2(MatrixTriangleMode triangleMode, int n, DoubleComplex alpha, DoubleComplex[] x, int xOffset, int incx, DoubleComplex[] y, int yOffset, int incy, DoubleComplex[] a, int aOffset, int lda)
        {
            // alpha 0 or n 0 leaves A untouched.
            if (n == 0 || alpha == 0)
                return;
            if (triangleMode == MatrixTriangleMode.Upper)
            {
                for (int j = 0; j < n; j++)
                {
                    DoubleComplex temp1 = x[xOffset + j * incx];
                    DoubleComplex temp2 = y[yOffset + j * incy];
                    // A column changes only when x[j] or y[j] is non-zero; both must be zero to
                    // skip it.
                    if (!((temp1 == DoubleComplex.Zero) && (temp2 == DoubleComplex.Zero)))
                    {
                        // temp3 is conj(y[j]) * alpha and temp4 is conj(alpha * x[j]). Together
                        // they form the two terms alpha * x * conj(y') and conj(alpha) * y *
                        // conj(x').
                        DoubleComplex temp3 = DoubleComplex.ConjugateMultiply(temp2, alpha);
                        DoubleComplex temp4 = DoubleComplex.Conjugate(alpha * temp1);
                        for (int i = 0; i < j; i++)
                        {
                            a[aOffset + i + lda * j] += (x[xOffset + i * incx] * temp3 +
                               y[yOffset + i * incy] * temp4);
                        }
                        // On the diagonal the two terms are conjugates of each other, so their sum
                        // is real in exact arithmetic.
                        a[aOffset + j + lda * j] += (temp1 * temp3 + temp2 * temp4);
                    }
                }
            }
            else
            {
                // Lower: the same update on rows j..n-1, leaving the upper triangle unwritten.
                for (int j = 0; j < n; j++)
                {
                    DoubleComplex temp1 = x[xOffset + j * incx];
                    DoubleComplex temp2 = y[yOffset + j * incy];
                    if (!((temp1 == DoubleComplex.Zero) && (temp2 == DoubleComplex.Zero)))
                    {
                        DoubleComplex temp3 = DoubleComplex.ConjugateMultiply(temp2, alpha);
                        DoubleComplex temp4 = DoubleComplex.Conjugate(alpha * temp1);
                        for (int i = j + 1; i < n; i++)
                        {
                            a[aOffset + i + lda * j] += (x[xOffset + i * incx] * temp3 +
                               y[yOffset + i * incy] * temp4);
                        }
                        a[aOffset + j + lda * j] += (temp1 * temp3 + temp2 * temp4);
                    }
                }
            }
        }

    }
}
