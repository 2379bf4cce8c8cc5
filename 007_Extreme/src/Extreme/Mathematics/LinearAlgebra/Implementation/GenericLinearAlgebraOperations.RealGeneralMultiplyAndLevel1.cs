using System;
using Extreme.Collections;

namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    /// <summary>
    /// Generic linear algebra operations.
    /// </summary>
    /// <typeparam name="T">Scalar type.</typeparam>
    public partial class GenericLinearAlgebraOperations<T> : LinearAlgebraOperations<T>
    {
        /// <summary>
        /// Computes y := y + alpha*x, where alpha is scalar and x and y are
        /// vectors.
        /// </summary>
        /// <param name="n">Length of <paramref name="dx"/> and
        /// <paramref name="dy"/>.</param>
        /// <param name="da">Scalar factor.</param>
        /// <param name="dx">Slice to copy from.</param>
        /// <param name="dy">Slice containing the result.</param>
        /// <exception cref="ArgumentException">Length of <paramref name="dx"/>
        /// and <paramref name="dy"/> is insufficient for the operation.
        /// </exception>
        public override void MultiplyAndAddInPlace(int n, T da, ArraySlice<T> dx, 
            ArraySlice<T> dy)
        {
            int i = 0;
            int ix = 0;
            int iy = 0;
            int m = 0;
            Array1D<T> x = dx.AsArray1D();
            int incx = dx.Stride;
            Array1D<T> y = dy.AsArray1D();
            int incy = dy.Stride;

            // Zero or negative length leaves y unchanged; no element of either slice is touched.
            if (n <= 0) return;
            // When alpha is zero, y + 0*x equals y, so the whole pass is skipped; y is also left
            // unread and unwritten.
            if (Operations<T>.EqualTo(da, Operations<T>.Zero)) return;
            if (incx == 1 && incy == 1)
            {
                // The unit-stride loop below is unrolled by four, so the first n mod 4 elements
                // are handled separately. For n = 10 that is 2 elements, then two blocks of four
                // starting at index 2.
                m = n % 4;
                if (m != 0)
                {
                    // The leftover head elements go through the shared kernel; the unrolled loop
                    // then starts at index m.
                    BlasKernels<T>.MultiplyAndAdd(m, dy, da, dx);
                    i = m;
                }

                // With fewer than four elements the head already covered everything, and the
                // unrolled loop would have nothing to do.
                if (n < 4) return;
                i = m + 1 - 1;
                // Because n - m is a multiple of four, i + 3 never goes past n - 1.
                while (i < n)
                {
                    y[i] = Operations<T>.Add(y[i], 
                        Operations<T>.Multiply(da, x[i]));
                    y[i + 1] = Operations<T>.Add(y[i + 1], 
                        Operations<T>.Multiply(da, x[i + 1]));
                    y[i + 2] = Operations<T>.Add(y[i + 2], 
                        Operations<T>.Multiply(da, x[i + 2]));
                    y[i + 3] = Operations<T>.Add(y[i + 3], 
                        Operations<T>.Multiply(da, x[i + 3]));
                    i += 4;
                }
            }
            else
            {
                // Some, or all, of the increments are not 1
                ix = 0;
                iy = 0;
                // With a negative stride the walk starts at the far end, so index 0 of y meets
                // index 0 of x in reverse order. For n = 3 and incx = -2, ix starts at 4 and steps
                // 4, 2, 0.
                if (incx < 0) ix = (-n + 1) * incx;
                if (incy < 0) iy = (-n + 1) * incy;
                i = 0;
                while (i < n)
                {
                    // This general path also serves the mixed case where one stride is 1 and the
                    // other is not.
                    y[iy] = Operations<T>.Add(y[iy], Operations<T>.Multiply(da, x[ix]));
                    ix += incx;
                    iy += incy;
                    i++;
                }
            }
        }

        /// <summary>
        /// Computes the 1-norm of the given complex number. This is used in
        /// <see cref="M:Matrix``1.OneNorm"/>.
        /// </summary>
        /// <param name="z">Complex number.</param>
        /// <returns>The 1-norm of the complex number. It is computed as the sum of the
        /// absolute values of the real and imaginary parts.</returns>
        public override T ComplexOneNorm(Complex<T> z)
        {
            // This is |Re| + |Im|, not the modulus. For 3 - 4i it gives 7.
            return Operations<T>.Add(Operations<T>.Abs(z.Re), Operations<T>.Abs(z.Im));
        }
        /// <summary>
        /// Computes the dot product of the two vectors (given by their ArraySlices).
        /// This function corresponds to the BLAS routine xDOT.
        /// </summary>
        /// <param name="n">Length of <paramref name="dx"/> and
        /// <paramref name="dy"/>.</param>
        /// <param name="dx">First vector.</param>
        /// <param name="dy">Second vector.</param>
        /// <returns>Value of the dot product.</returns>
        /// <exception cref="ArgumentException">Length of <paramref name="dx"/> and
        /// <paramref name="dy"/> is insufficient for the operation.</exception>
        public override T DotProduct(int n, ArraySlice<T> dx, ArraySlice<T> dy)
        {
            T result = Operations<T>.Zero;
            T dtemp = Operations<T>.Zero;
            int i = 0;
            int ix = 0;
            int iy = 0;
            int m = 0;
            Array1D<T> x = dx.AsArray1D();
            int incx = dx.Stride;
            Array1D<T> y = dy.AsArray1D();
            int incy = dy.Stride;

            result = Operations<T>.Zero;
            dtemp = Operations<T>.Zero;
            // An empty or negative length gives zero.
            if (n <= 0) return result;

            if (incx == 1 && incy == 1)
            {
                // The unit-stride loop is unrolled by five, so the n mod 5 head elements are added
                // first through the shared kernel. For n = 12 that is 2 head elements, then two
                // blocks of five.
                m = n % 5;
                if (m != 0)
                {
                    dtemp = Operations<T>.Add(dtemp, BlasKernels<T>.Dot(m, dx, dy));
                    i = m;
                    // When n < 5, the head holds all n elements, so the kernel result is the whole
                    // dot product.
                    if (n < 5)
                    {
                        result = dtemp;
                        return result;
                    }
                }
                // Here m is either the head length or 0, so the unrolled loop always starts right
                // after the head.
                i = m + 1 - 1;
                while (i < n)
                {
                    // Products are added in element order, one at a time, so rounding matches a
                    // plain sequential sum over the same order.
                    dtemp = Operations<T>.Add(Operations<T>.Add(Operations<T>.Add(Operations<T>.Add(Operations<T>.Add(dtemp,
                        Operations<T>.Multiply(x[i], y[i])),
                        Operations<T>.Multiply(x[i + 1], y[i + 1])),
                        Operations<T>.Multiply(x[i + 2], y[i + 2])),
                        Operations<T>.Multiply(x[i + 3], y[i + 3])),
                        Operations<T>.Multiply(x[i + 4], y[i + 4]));
                    i += 5;
                }
            }
            else
            {
                ix = 0;
                iy = 0;
                // Negative strides start from the far end of the slice, as in the axpy above. For
                // n = 4 and incy = -1, iy starts at 3.
                if (incx < 0) ix = (-n + 1) * incx;
                if (incy < 0) iy = (-n + 1) * incy;
                i = 0;
                while (i < n)
                {
                    dtemp = Operations<T>.Add(dtemp, Operations<T>.Multiply(x[ix], y[iy]));
                    ix += incx;
                    iy += incy;
                    i++;
                }
            }

            result = dtemp;
            return result;
        }
        /// <summary>
        /// Performs one of the matrix operations up to y := alpha*op(A)^T*x + beta*y,
        /// where alpha and beta are scalars, x and y are vectors and A is an m by n band
        /// matrix, with kl sub-diagonals and ku super-diagonals.
        /// </summary>
        /// <param name="trans">Transposition option: N C* A, T C* A^T, or C C* A^H.</param>
        /// <param name="m">Number of rows of the matrix A.</param>
        /// <param name="n">Number of columns of the matrix A.</param>
        /// <param name="kl">Number of sub-diagonals of A.</param>
        /// <param name="ku">Number of super-diagonals of A.</param>
        /// <param name="alpha">Scalar.</param>
        /// <param name="a">Band matrix.</param>
        /// <param name="x">First vector.</param>
        /// <param name="beta">Scalar.</param>
        /// <param name="y">Second vector.</param>
        public override void BandMultiplyAndAddInPlace(TransposeOperation trans, int m, int n,
            int kl, int ku, T alpha, Array2D<T> a, ArraySlice<T> x,
            T beta, ArraySlice<T> y)
        {
            T temp = Operations<T>.Zero;
            int i = 0;
            int info = 0;
            int ix = 0;
            int j = 0;
            int jx = 0;
            int k = 0;
            int k1 = 0;
            int kup1 = 0;
            int kx = 0;
            int ky = 0;
            int lda = a.LeadingDimension;
            Array1D<T> x1 = x.AsArray1D();
            int incx = x.Stride;
            Array1D<T> y1 = y.AsArray1D();
            int incy = y.Stride;

            //  Test the input parameters.

            info = 0;
            // Each info code is the position of the offending argument in the classic BLAS
            // argument list (trans=1 … incy=13). Callers reading the reported index depend on
            // these numbers.
            if (!(trans == TransposeOperation.NoTranspose
                || trans == TransposeOperation.Transpose
                || trans == TransposeOperation.ConjugateTranspose))
            {
                info = 1;
            }
            else if (m < 0)
            {
                info = 2;
            }
            else if (n < 0)
            {
                info = 3;
            }
            else if (kl < 0)
            {
                info = 4;
            }
            else if (ku < 0)
            {
                info = 5;
            }
            else if (lda < (kl + ku + 1))
            {
                info = 8;
            }
            else if (incx == 0)
            {
                info = 10;
            }
            else if (incy == 0)
            {
                info = 13;
            }
            // Invalid input is reported and the method returns, leaving y unmodified.
            if (info != 0)
            {
                ManagedLapack.ReportInvalidParameter(Properties.Resources.ParameterIndexInvalid, info);
                return;
            }

            //  Quick return if possible.

            if (m == 0 || n == 0 || (Operations<T>.EqualTo(alpha, 
                Operations<T>.Zero) && 
                Operations<T>.EqualTo(beta, Operations<T>.One)))
            {
                return;
            }

            //  Set  LENX  and  LENY, the lengths of the vectors x and y, and set
            //  up the start points in  X  and  Y.

            int lenx = 0;
            int leny = 0;

            // For the transposed forms, x runs along the rows and y along the columns, so the
            // lengths swap.
            if (trans == TransposeOperation.NoTranspose)
            {
                lenx = n;
                leny = m;
            }
            else
            {
                lenx = m;
                leny = n;
            }
            
            // kx and ky are 1-based start offsets, as in the BLAS original; every use subtracts 1.
            // With a negative stride the start is the far end: lenx = 3 and incx = -2 give kx = 5,
            // that is, index 4.
            if (incx > 0)
            {
                kx = 1;
            }
            else
            {
                kx = 1 - (lenx - 1) * incx;
            }
            
            if (incy > 0)
            {
                ky = 1;
            }
            else
            {
                ky = 1 - (leny - 1) * incy;
            }

            //  Start the operations. In this version the elements of A are
            //  accessed sequentially with one pass through the band part of A.
            //
            //  First form  y := beta*y.

            if (!(Operations<T>.EqualTo(beta, Operations<T>.One)))
            {
                if (incy == 1)
                {
                    if (Operations<T>.EqualTo(beta, Operations<T>.Zero))
                    {
                        // beta = 0 overwrites y with zeros instead of multiplying, so any NaN or
                        // infinity already in y does not leak into the result.
                        FillKernels<T>.Fill(leny, Operations<T>.Zero, y);
                        i = leny;
                    }
                    else
                    {
                        BlasKernels<T>.Scale(leny, beta, y);
                        i = leny;
                    }
                }
                else
                {
                    k = ky - 1;
                    if (Operations<T>.EqualTo(beta, Operations<T>.Zero))
                    {
                        i = 0;
                        while (i < leny)
                        {
                            y1[k] = Operations<T>.Zero;
                            k += incy;
                            i++;
                        }
                    }
                    else
                    {
                        i = 0;
                        while (i < leny)
                        {
                            y1[k] = Operations<T>.Multiply(beta, y1[k]);
                            k += incy;
                            i++;
                        }
                    }
                }
            }

            // With alpha = 0, only the beta scaling applies.
            if (Operations<T>.EqualTo(alpha, Operations<T>.Zero))
                return;

            // Row ku (0-based) of band storage holds the main diagonal. Element (i, j) of A sits
            // at storage row ku + i - j, which is k1 + i.
            kup1 = ku + 1;
            if (trans == TransposeOperation.NoTranspose)
            {
                jx = kx - 1;
                if (incy == 1)
                {
                    for (j = 0; j < n; j++)
                    {
                        Array1D<T> column_j = a.Column(j);
                        // Zero entries of x add nothing, so that column is skipped.
                        if (!(Operations<T>.EqualTo(x1[jx], Operations<T>.Zero)))
                        {
                            temp = Operations<T>.Multiply(alpha, x1[jx]);
                            // For example, with ku = 2 and j = 4, k1 = -2, so row i = 2, the first
                            // in the band for that column, reads storage row 0.
                            k1 = kup1 - j - 1;
                            // Only rows from max(0, j - ku) through min(m, j + kl + 1) - 1 lie
                            // inside the band for column j.
                            i = Math.Max(1, j - ku + 1) - 1;
                            while (i < Math.Min(m, j + kl + 1))
                            {
                                y1[i] = Operations<T>.Add(y1[i], Operations<T>.Multiply(temp,
                                    column_j[k1 + i]));
                                i++;
                            }
                        }
                        jx += incx;
                    }
                }
                else
                {
                    for (j = 0; j < n; j++)
                    {
                        Array1D<T> column_j = a.Column(j);
                        if (!(Operations<T>.EqualTo(x1[jx], Operations<T>.Zero)))
                        {
                            temp = Operations<T>.Multiply(alpha, x1[jx]);
                            // In this strided path ky tracks the y position of the first band row
                            // for column j.
                            k = ky - 1;
                            k1 = kup1 - j - 1;
                            i = Math.Max(1, j - ku + 1) - 1;
                            while (i < Math.Min(m, j + kl + 1))
                            {
                                y1[k] = Operations<T>.Add(y1[k], Operations<T>.Multiply(temp,
                                    column_j[k1 + i]));
                                k += incy;
                                i++;
                            }
                        }
                        jx += incx;
                        // Once j passes ku, the first band row moves down by one each column, so
                        // the y start moves one stride forward.
                        if (j + 1 > ku) ky += incy;
                    }
                }
            }
            else
            {
                // For the transposed forms each column j gives one element of y, so the y position
                // simply advances by one stride per column.
                k = ky - 1;
                if (incx == 1)
                {
                    for (j = 0; j < n; j++)
                    {
                        Array1D<T> column_j = a.Column(j);
                        // For ConjugateTranspose these loops still multiply without conjugating
                        // the band elements.
                        temp = Operations<T>.Zero;
                        k1 = kup1 - j - 1;
                        i = Math.Max(1, j - ku + 1) - 1;
                        while (i < Math.Min(m, j + kl + 1))
                        {
                            // With unit stride, x index equals row index i, so x1[i] lines up with
                            // the band row.
                            temp = Operations<T>.Add(temp, Operations<T>.Multiply(column_j[k1 + i], x1[i]));
                            i++;
                        }
                        y1[k] = Operations<T>.Add(y1[k], Operations<T>.Multiply(alpha, temp));
                        k += incy;
                    }
                }
                else
                {
                    for (j = 0; j < n; j++)
                    {
                        Array1D<T> column_j = a.Column(j);
                        temp = Operations<T>.Zero;
                        // ix restarts at kx, which tracks the x position of the first band row for
                        // column j.
                        ix = kx - 1;
                        k1 = kup1 - j - 1;
                        i = Math.Max(1, j - ku + 1) - 1;
                        while (i < Math.Min(m, j + kl + 1))
                        {
                            temp = Operations<T>.Add(temp, Operations<T>.Multiply(column_j[k1 + i], x1[ix]));
                            ix += incx;
                            i++;
                        }
                        y1[k] = Operations<T>.Add(y1[k], Operations<T>.Multiply(alpha, temp));
                        k += incy;
                        // Same start shift as for y above, applied to x because x is indexed by
                        // rows here.
                        if (j + 1 > ku) kx += incx;
                    }
                }
            }
        }
        
        /// <summary>
        /// Performs a general matrix-matrix operation of the form
        /// C := alpha*op(A)*op(B) + beta*C, where alpha and beta are scalars, and A, B and C
        /// are matrices, with op(A) an m by k matrix, op(B) a k by n matrix and C an m by
        /// n matrix.
        /// </summary>
        /// <param name="transa">Transposition option of A, either N C* A, T C* A^T
        /// or C C* A^H.</param>
        /// <param name="transb">Transposition option of B, either N C* B, T C* B^T
        /// or C C* B^H.</param>
        /// <param name="m">Number of rows of the matrices A and C.</param>
        /// <param name="n">Number of columns of the matrices B and C.</param>
        /// <param name="k">Number of columns of the matrix A and number of rows
        /// of the matrix B.</param>
        /// <param name="alpha">Scalar.</param>
        /// <param name="a">Matrix A.</param>
        /// <param name="b">Matrix B.</param>
        /// <param name="beta">Scalar.</param>
        /// <param name="c">Matrix C.</param>
        public override void MultiplyAndAddInPlace(TransposeOperation transa, TransposeOperation transb,
            int m, int n, int k, T alpha, Array2D<T> a, Array2D<T> b, T beta, Array2D<T> c)
        {
            T temp = Operations<T>.Zero;
            int i = 0;
            int info = 0;
            int j = 0;
            int l = 0;
            int nrowa = 0;
            int nrowb = 0;
            bool notA = false;
            bool notB = false;

            int lda = a.LeadingDimension;
            int ldb = b.LeadingDimension;
            int ldc = c.LeadingDimension;

            // op(A) is m by k, so stored A has m rows when not transposed and k rows otherwise; B
            // works the same way with k and n.
            notA = transa == TransposeOperation.NoTranspose;
            notB = transb == TransposeOperation.NoTranspose;
            if (notA)
            {
                nrowa = m;
            }
            else
            {
                nrowa = k;
            }
            if (notB)
            {
                nrowb = k;
            }
            else
            {
                nrowb = n;
            }

            //  Test the input parameters.

            info = 0;
            // The info codes follow the BLAS GEMM argument positions (lda=8, ldb=10, ldc=13).
            if (!notA && transa != TransposeOperation.ConjugateTranspose
                && transa != TransposeOperation.Transpose)
            {
                info = 1;
            }
            else if (!notB && transb != TransposeOperation.ConjugateTranspose
                && transb != TransposeOperation.Transpose)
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
            else if (k < 0)
            {
                info = 5;
            }
            else if (lda < Math.Max(1, nrowa))
            {
                info = 8;
            }
            else if (ldb < Math.Max(1, nrowb))
            {
                info = 10;
            }
            else if (ldc < Math.Max(1, m))
            {
                info = 13;
            }
            if (info != 0)
            {
                ManagedLapack.ReportInvalidParameter(Properties.Resources.ParameterIndexInvalid, info);
                return;
            }

            //  Quick return if possible.

            if (m == 0 || n == 0 || ((Operations<T>.EqualTo(alpha, 
                Operations<T>.Zero) || k == 0) && 
                Operations<T>.EqualTo(beta, Operations<T>.One)))
            {
                return;
            }

            //  And if  alpha.eq.zero.

            if (Operations<T>.EqualTo(alpha, Operations<T>.Zero))
            {
                if (Operations<T>.EqualTo(beta, Operations<T>.Zero))
                {
                    for (j = 0; j < n; j++)
                    {
                        Array1D<T> column_j = c.Column(j);
                        FillKernels<T>.Fill(m, Operations<T>.Zero, column_j);
                        i = m;
                    }
                }
                else
                {
                    for (j = 0; j < n; j++)
                    {
                        Array1D<T> column_j = c.Column(j);
                        BlasKernels<T>.Scale(m, beta, column_j);
                        i = m;
                    }
                }
                return;
            }

            //  Start the operations.

            Array1D<T> column;
            if (notB)
            {
                if (notA)
                {
                    
                    //  Form  C := alpha*A*B + beta*C.

                    for (j = 0; j < n; j++)
                    {
                        Array1D<T> column_j = c.Column(j);
                        ArraySlice<T> columns_j = b.Column(j);
                        // Column j of C is scaled first and then gets alpha*B(l,j) times column l
                        // of A added for each l, so A is read column by column.
                        if (Operations<T>.EqualTo(beta, Operations<T>.Zero))
                        {

                            FillKernels<T>.Fill(m, Operations<T>.Zero, column_j);
                            i = m;

                        }
                        else if (!Operations<T>.EqualTo(beta, Operations<T>.One))
                        {

                            BlasKernels<T>.Scale(m, beta, column_j);
                            i = m;

                        }
                        for (l = 0; l < k; l++)
                        {
                            column = a.Column(l);
                            // Zero entries of B add nothing and are skipped.
                            if (!Operations<T>.EqualTo(columns_j[l], Operations<T>.Zero))
                            {
                                temp = Operations<T>.Multiply(alpha, columns_j[l]);
                                BlasKernels<T>.MultiplyAndAdd(m, column_j, temp, column);
                                i = m;
                            }
                        }
                    }
                }
                else
                {
                    
                    //  Form  C := alpha*A^T*B + beta*C

                    for (j = 0; j < n; j++)
                    {
                        Array1D<T> column_j = b.Column(j);
                        Array1D<T> column_j_c = c.Column(j);
                        // For the transposed-A form each C(i,j) is a dot product of column i of
                        // stored A with column j of B, so stored A's columns serve as rows of
                        // op(A).
                        for (i = 0; i < m; i++)
                        {
                            column = a.Column(i);
                            temp = Operations<T>.Zero;
                            temp = Operations<T>.Add(temp, BlasKernels<T>.Dot(k, column, column_j));
                            l = k;
                            // beta = 0 writes the product without reading the old value of C.
                            if (Operations<T>.EqualTo(beta, Operations<T>.Zero))
                            {
                                column_j_c[i] = Operations<T>.Multiply(alpha, temp);
                            }
                            else
                            {
                                column_j_c[i] = Operations<T>.Add(Operations<T>.Multiply(alpha, temp),
                                    Operations<T>.Multiply(beta, column_j_c[i]));
                            }

                        }
                    }
                }
            }
            else
            {
                if (notA)
                {
                    
                    //  Form  C := alpha*A*B^T + beta*C

                    for (j = 0; j < n; j++)
                    {
                        Array1D<T> column_j = c.Column(j);
                        // Row j of stored B is column j of op(B); its l-th entry is the weight on
                        // column l of A.
                        ArraySlice<T> row_j = b.Row(j);
                        if (Operations<T>.EqualTo(beta, Operations<T>.Zero))
                        {
                            FillKernels<T>.Fill(m, Operations<T>.Zero, column_j);
                            i = m;
                        }
                        else if (!Operations<T>.EqualTo(beta, Operations<T>.One))
                        {
                            BlasKernels<T>.Scale(m, beta, column_j);
                            i = m;
                        }
                        
                        for (l = 0; l < k; l++)
                        {
                            column = a.Column(l);
                            if (!Operations<T>.EqualTo(row_j[l], Operations<T>.Zero))
                            {
                                temp = Operations<T>.Multiply(alpha, row_j[l]);
                                // ConjugateTranspose takes the same paths as Transpose here;
                                // nothing is conjugated.
                                BlasKernels<T>.MultiplyAndAdd(m, column_j, temp, (ArraySlice<T>)column);
                                i = m;
                            }
                        }
                    }
                }
                else
                {
                    
                    //  Form  C := alpha*A^T*B^T + beta*C

                    for (j = 0; j < n; j++)
                    {
                        ArraySlice<T> row_j = b.Row(j);
                        Array1D<T> column_j_c = c.Column(j);
                        for (i = 0; i < m; i++)
                        {
                            column = a.Column(i);
                            temp = Operations<T>.Zero;
                            // Column i of A, as a row of op(A), is dotted with row j of B, as a
                            // column of op(B).
                            temp = Operations<T>.Add(temp, BlasKernels<T>.Dot(k, column, row_j));
                            l = k;
                            if (Operations<T>.EqualTo(beta, Operations<T>.Zero))
                            {
                                column_j_c[i] = Operations<T>.Multiply(alpha, temp);
                            }
                            else
                            {
                                column_j_c[i] = Operations<T>.Add(Operations<T>.Multiply(alpha, temp),
                                    Operations<T>.Multiply(beta, column_j_c[i]));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Performs one of the matrix-vector operations y := alpha*op(A)*x + beta*y, where
        /// op(A) is one of op(A) = A, or op(A) = A^T, alpha and beta are scalars, x and y
        /// are vectors and A is an m by n matrix.
        /// </summary>
        /// <param name="trans">Transposition option: N C* A, T C* A^T, or C C* A^H.</param>
        /// <param name="m">Number of rows of the matrix A.</param>
        /// <param name="n">Number of columns of the matrix A.</param>
        /// <param name="alpha">Scalar.</param>
        /// <param name="a">General M by N matrix.</param>
        /// <param name="x">First vector.</param>
        /// <param name="beta">Scalar.</param>
        /// <param name="y">Second vector.</param>
        public override void MultiplyAndAddInPlace(TransposeOperation trans, int m, int n,
            T alpha, Array2D<T> a, ArraySlice<T> x, T beta, ArraySlice<T> y)
        {
            T temp = Operations<T>.Zero;
            int i = 0;
            int info = 0;
            int j = 0;
            int kx = 0;
            int ky = 0;
            int lda = a.LeadingDimension;
            Array1D<T> x1 = x.AsArray1D();
            int incx = x.Stride;
            Array1D<T> y1 = y.AsArray1D();
            int incy = y.Stride;

            // Test the input parameters.
            info = 0;
            // The info codes follow the BLAS GEMV positions: lda=6, incx=8, incy=11.
            if (!(trans == TransposeOperation.NoTranspose
                || trans == TransposeOperation.Transpose
                || trans == TransposeOperation.ConjugateTranspose))
            {
                info = 1;
            }
            else if (m < 0)
            {
                info = 2;
            }
            else if (n < 0)
            {
                info = 3;
            }
            else if (lda < Math.Max(1, m))
            {
                info = 6;
            }
            else if (incx == 0)
            {
                info = 8;
            }
            else if (incy == 0)
            {
                info = 11;
            }
            if (info != 0)
            {
                ManagedLapack.ReportInvalidParameter(Properties.Resources.ParameterIndexInvalid, info);
                return;
            }

            // Quick return if possible.
            if (m == 0 || n == 0 ||
                Operations<T>.EqualTo(alpha, Operations<T>.Zero) &&
                Operations<T>.EqualTo(beta, Operations<T>.One)
            )
                return;

            // Set  LenX  and  LenY, the lengths of the vectors x and y, and set
            // up the start points in  X  and  Y.

            int lenx = 0;
            int leny = 0;
            if (trans == TransposeOperation.NoTranspose)
            {
                lenx = n;
                leny = m;
            }
            else
            {
                lenx = m;
                leny = n;
            }
            // 1-based starts, as in the band routine. leny = 4 with incy = -1 gives ky = 4, so the
            // walk starts at index 3.
            if (incx > 0)
            {
                kx = 1;
            }
            else
            {
                kx = 1 - (lenx - 1) * incx;
            }
            if (incy > 0)
            {
                ky = 1;
            }
            else
            {
                ky = 1 - (leny - 1) * incy;
            }

            // Start the operations. In this version the elements of A are
            // accessed sequentially with one pass through A.
            //
            // First form  y := beta*y.
            if (!(Operations<T>.EqualTo(beta, Operations<T>.One)))
            {
                if (incy == 1)
                {
                    if (Operations<T>.EqualTo(beta, Operations<T>.Zero))
                    {
                        // Filling with zeros instead of multiplying by beta = 0 keeps NaN already
                        // in y out of the result.
                        FillKernels<T>.Fill(leny, Operations<T>.Zero, y);
                        j = leny;
                    }
                    else
                    {
                        BlasKernels<T>.Scale(leny, beta, y);
                        j = leny;
                    }
                }
                else
                {
                    int iy = ky - 1;
                    if (Operations<T>.EqualTo(beta, Operations<T>.Zero))
                    {
                        j = 0;
                        while (j < leny)
                        {
                            y1[iy] = Operations<T>.Zero;
                            iy += incy;
                            j++;
                        }
                    }
                    else
                    {
                        j = 0;
                        while (j < leny)
                        {
                            y1[iy] = Operations<T>.Multiply(beta, y1[iy]);
                            iy += incy;
                            j++;
                        }
                    }
                }
            }
            // When alpha is zero, only the beta scaling above is done.
            if (Operations<T>.EqualTo(alpha, Operations<T>.Zero)) return;

            if (trans == TransposeOperation.NoTranspose)
            {
                // Form  y := alpha*A*x + y.
                int jx = kx - 1;
                if (incy == 1)
                {
                    for (j = 0; j < n; j++)
                    {
                        Array1D<T> column_j = a.Column(j);
                        // A zero x entry leaves y unchanged, so that column is skipped.
                        if (!(Operations<T>.EqualTo(x1[jx], Operations<T>.Zero)))
                        {
                            temp = Operations<T>.Multiply(alpha, x1[jx]);
                            // With unit stride for y, column j of A scaled by alpha*x[j] is added
                            // to y in one kernel call.
                            BlasKernels<T>.MultiplyAndAdd(m, y, temp, column_j);
                            i = m;
                        }
                        jx += incx;
                    }
                }
                else
                {
                    for (j = 0; j < n; j++)
                    {
                        Array1D<T> column_j = a.Column(j);
                        if (!(Operations<T>.EqualTo(x1[jx], Operations<T>.Zero)))
                        {
                            temp = Operations<T>.Multiply(alpha, x1[jx]);
                            int iy = ky - 1;
                            i = 0;
                            while (i < m)
                            {
                                y1[iy] = Operations<T>.Add(y1[iy], Operations<T>.Multiply(temp, column_j[i]));
                                iy += incy;
                                i++;
                            }
                        }
                        jx += incx;
                    }
                }
            }
            else
            {
                // Form  y := alpha*A'*x + y.

                int jy = ky - 1;
                // In the transposed form each y element is column j of A dotted with x, which
                // needs x to have unit stride for the kernel.
                if (incx == 1)
                {
                    j = 0;
                    while (j < n)
                    {
                        Array1D<T> column_j = a.Column(j);
                        temp = Operations<T>.Zero;
                        // The dot is taken over m elements because x has the row length in this
                        // form.
                        temp = Operations<T>.Add(temp, BlasKernels<T>.Dot(m, column_j, x));
                        i = m;
                        y1[jy] = Operations<T>.Add(y1[jy], Operations<T>.Multiply(alpha, temp));
                        jy += incy;

                        j++;
                    }
                }
                else
                {
                    j = 0;
                    while (j < n)
                    {
                        Array1D<T> column_j = a.Column(j);
                        temp = Operations<T>.Zero;
                        int ix = kx - 1;
                        i = 0;
                        while (i < m)
                        {
                            temp = Operations<T>.Add(temp, Operations<T>.Multiply(column_j[i], x1[ix]));
                            ix += incx;
                            i++;
                        }
                        y1[jy] = Operations<T>.Add(y1[jy], Operations<T>.Multiply(alpha, temp));
                        jy += incy;
                        j++;
                    }
                }
            }
        }
        /// <summary>
        /// Performs the rank 1 operation
        /// A C= alpha*x*y^T + A,
        /// where alpha is a scalar, x and y are vectors and A is
        /// an
        /// m by n matrix.
        /// </summary>
        /// <param name="m">Number of rows of the matrix A.</param>
        /// <param name="n">Number of columns of the matrix A.</param>
        /// <param name="alpha">Scalar.</param>
        /// <param name="x">First vector.</param>
        /// <param name="y">Second vector.</param>
        /// <param name="a">General matrix A.</param>
        public override void RankUpdate(int m, int n, T alpha, ArraySlice<T> x, ArraySlice<T> y, Array2D<T> a)
        {
            T temp = Operations<T>.Zero;
            int i = 0;
            int info = 0;

            Array1D<T> x1 = x.AsArray1D();
            int incx = x.Stride;
            Array1D<T> y1 = y.AsArray1D();
            int incy = y.Stride;
            int lda = a.LeadingDimension;

            // Test the input parameters.
            info = 0;
            // The info codes follow the BLAS GER argument positions: incx=5, incy=7, lda=9.
            if (m < 0)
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
            else if (lda < Math.Max(1, m))
            {
                info = 9;
            }
            if (info != 0)
            {
                ManagedLapack.ReportInvalidParameter(Properties.Resources.ParameterIndexInvalid, info);
                return;
            }

            // Quick return if possible.

            if (m == 0 || n == 0 || Operations<T>.EqualTo(alpha, Operations<T>.Zero))
                return;

            // i is a 0-based index into y; a negative stride starts at the far end. For n = 3 and
            // incy = -1, i = 2.
            if (incy > 0)
            {
                i = 0;
            }
            else
            {
                i = 1 - (n - 1) * incy - 1;
            }
            int jy = 0;
            if (incx == 1)
            {
                jy = 0;
                while (jy < n)
                {
                    Array1D<T> column_jy = a.Column(jy);
                    // Zero y entries add nothing to column jy and are skipped.
                    if (!(Operations<T>.EqualTo(y1[i], Operations<T>.Zero)))
                    {
                        temp = Operations<T>.Multiply(alpha, y1[i]);
                        // Column jy of A gets alpha*y[jy] times x added, one column at a time.
                        BlasKernels<T>.MultiplyAndAdd(m, column_jy, temp, x);
                    }
                    i += incy;

                    jy++;
                }
            }
            else
            {
                int ix = 0;
                if (incx > 0)
                {
                    // ix is 1-based, as in the routines above, and is used minus 1 below.
                    ix = 1;
                }
                else
                {
                    ix = 1 - (m - 1) * incx;
                }
                jy = 0;
                while (jy < n)
                {
                    Array1D<T> column_jy = a.Column(jy);
                    if (!(Operations<T>.EqualTo(y1[i], Operations<T>.Zero)))
                    {
                        temp = Operations<T>.Multiply(alpha, y1[i]);
                        // x restarts at the same position for every column because each column
                        // adds a scaled copy of the whole x.
                        int j = ix - 1;
                        int j1 = 0;
                        while (j1 < m)
                        {
                            column_jy[j1] = Operations<T>.Add(column_jy[j1], Operations<T>.Multiply(x1[j], temp));
                            j += incx;
                            j1++;
                        }
                    }
                    i += incy;
                    jy++;
                }
            }
        }
        /// <summary>
        /// Computes the 2-norm of a vector. It corresponds to the BLAS function xNRM2.
        /// </summary>
        /// <returns>The 2-norm, i.e. the Euclidean norm of <paramref name="x"/>.</returns>
        /// <param name="n">Number of elements to be considered.</param>
        /// <param name="x">Vector to compute norm of.</param>
        public override T TwoNorm(int n, ArraySlice<T> x)
        {
            T result = Operations<T>.Zero;
            T absxi = Operations<T>.Zero;
            T norm = Operations<T>.Zero;
            T scale = Operations<T>.Zero;
            T ssq = Operations<T>.Zero;
            int ix = 0;
            Array1D<T> dx = x.AsArray1D();
            int incx = x.Stride;

            // A non-positive stride or empty length gives zero, as in BLAS xNRM2.
            if (n < 1 || incx < 1)
            {
                norm = Operations<T>.Zero;
            }
            else if (n == 1)
            {
                norm = Operations<T>.Abs(dx[0]);
            }
            else
            {
                // This keeps a running scale (the largest |x_i| so far) and ssq, with norm =
                // scale*sqrt(ssq). Squaring only ratios ≤ 1 avoids overflow and underflow from
                // squaring large or tiny elements directly.
                scale = Operations<T>.Zero;
                // ssq starts at 1 so the first nonzero element, which always exceeds scale = 0,
                // sets ssq = 1 + ssq*0 = 1.
                ssq = Operations<T>.One;
                ix = 0;
                // Since incx is at least 1 here, only the positive-stride test applies, covering
                // indices 0, incx, …, (n - 1)*incx.
                while (incx > 0 ? ix <= (n - 1) * incx : ix >= (n - 1) * incx)
                {
                    // Zeros add nothing and would otherwise divide by a zero scale.
                    if (!Operations<T>.EqualTo(dx[ix], Operations<T>.Zero))
                    {
                        absxi = Operations<T>.Abs(dx[ix]);
                        if (Operations<T>.LessThan(scale, absxi))
                        {
                            // When a larger element appears, the sum gathered so far is rescaled
                            // to the new maximum. For example, with scale = 3, ssq = 1, and next
                            // element 4: ssq = 1 + (3/4)^2 = 1.5625 and scale = 4, giving
                            // 4*sqrt(1.5625) = 5.
                            ssq = Operations<T>.Add(Operations<T>.One, Operations<T>.Multiply(ssq,
                                Operations<T>.PowN(Operations<T>.Divide(scale, absxi), 2)));
                            scale = absxi;
                        }
                        else
                        {
                            ssq = Operations<T>.Add(ssq, Operations<T>.PowN(Operations<T>.Divide(absxi, scale), 2));
                        }
                    }
                    ix += incx;
                }
                // If all elements are zero, scale stays 0 and the norm is 0.
                norm = Operations<T>.Multiply(scale, Operations<T>.Sqrt(ssq));
            }

            result = norm;
            return result;
        }
    }
}
