/*
 * Generic complex BLAS routines that work on any element type T with arithmetic through
 * Operations: a rank-2 Hermitian update of a packed triangle, construction of a complex Givens
 * rotation, vector scaling and swapping, and a symmetric matrix-matrix multiply-and-add. The
 * methods share no state and can be called in any order. Each checks its arguments first, then
 * returns early for empty sizes or arguments that make the call a no-op. The routines that
 * validate report a bad argument to ManagedLapack.Xerbla with its position number and return
 * without writing output. Unit strides go to the shared vector kernels, and other strides are
 * walked index by index.
 */
using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    /// <summary>
    /// Automatically implements linear algebra operations.
    /// </summary>
    /// <typeparam name="T">The data type for which to implement the operations.</typeparam>
    public partial class GenericLinearAlgebraOperations<T> : LinearAlgebraOperations<T>
    {
        /// <summary>
        /// Updates a complex hermitian matrix, in packed storage, by rank 2 addition of two vectors.
        /// </summary>
        /// <param name="uplo">The triangle of the matrix to compute.</param>
        /// <param name="n">The order of the matrix.</param>
        /// <param name="alpha">Multiplier for the vector product.</param>
        /// <param name="x">A vector.</param>
        /// <param name="y">A vector.</param>
        /// <param name="ap">A packed matrix.</param>
        public void PackedHermitianRankUpdate(MatrixTriangle uplo, int n, Complex<T> alpha, ArraySlice<Complex<T>> x, ArraySlice<Complex<T>> y, Array1D<Complex<T>> ap)
        {
            Complex<T> ztemp13 = new Complex<T>();
            Complex<T> ztemp14 = new Complex<T>();
            Int32 kk;
            Int32 k;
            Int32 jx = 0;
            Int32 jy = 0;
            Int32 ky = 0;
            Int32 j;
            Int32 kx = 0;
            Int32 i;
            Int32 ix;
            Int32 iy;

#region Argument validation

            // info holds the position of the first bad argument in the ZHPR2 argument list: uplo
            // is 1, n is 2, the x stride is 5 and the y stride is 7. A zero stride is rejected
            // because the same element would be read for every row.
            Int32 info = 0;
            if (uplo != MatrixTriangle.Upper && uplo != MatrixTriangle.Lower)
            {
                info = 1;
            }
            else if (n < 0)
            {
                info = 2;
            }
            else if (x.Stride == 0)
            {
                info = 5;
            }
            else if (y.Stride == 0)
            {
                info = 7;
            }
            if (info != 0)
            {
                ManagedLapack.Xerbla("ZHPR2", info);
                return;
            }

#endregion

#region Quick return

            // With n zero or alpha zero, ap is returned untouched, so the imaginary parts of its
            // diagonal are not cleared on this path.
            if (n == 0 || alpha == Complex<T>.Zero)
            {
                return;
            }

#endregion

#region Local variables & data

            var xd = x.AsArray1D();
            Int32 incx = x.Stride;
            var yd = y.AsArray1D();
            Int32 incy = y.Stride;
            // kx and ky are one-based start positions. A negative stride starts at the far end of
            // the vector, so that element 0 is the last one stored. Example: n = 3 and incx = -2
            // give kx = 1 - 2*(-2) = 5, so jx = 4 and the loop reads xd[4], xd[2], xd[0].
            if (!(incx == 1 && incy == 1))
            {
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
                jx = kx - 1;
                jy = ky - 1;
            }
            // kk is the packed index where column j's stored part begins. The loops below advance
            // it by that column's length.
            kk = 0;

#endregion

            if (uplo == MatrixTriangle.Upper)
            {
#region Upper, unit increments

                // In upper packed storage, column j holds rows 0..j, so it has j+1 entries
                // starting at kk, with the diagonal at kk+j. For n = 3 the columns start at 0, 1
                // and 3, and the diagonals are at 0, 2 and 5.
                if (incx == 1 && incy == 1)
                {
                    for (j = 0; j < n; kk = kk + j + 1, j++)
                    {
                        // If both x[j] and y[j] are zero, both multipliers are zero and the column
                        // would not change, so only the diagonal is touched.
                        if (xd[j] != Complex<T>.Zero || yd[j] != Complex<T>.Zero)
                        {
                            // Entry (i, j) receives x[i]*ztemp13 + y[i]*ztemp14, where ztemp14 is
                            // the conjugate of alpha*x[j]. Together the two terms give the rank-2
                            // Hermitian update of column j.
                            ztemp13 = Operations<Complex<T>>.ConjugateMultiply(yd[j], alpha);
                            ztemp14 = Complex<T>.Conjugate(Operations<Complex<T>>.Multiply(alpha, xd[j]));
                            k = kk;
                            for (i = 0; i < j; k++, i++)
                            {
                                ap[k] = Operations<Complex<T>>.Add(Operations<Complex<T>>.Add(ap[k], Operations<Complex<T>>.Multiply(xd[i], ztemp13)), Operations<Complex<T>>.Multiply(yd[i], ztemp14));
                            }
                            // A Hermitian diagonal must be real, so the new diagonal is built from
                            // the real part of the old value plus the real part of the increment.
                            // Any imaginary part is dropped.
                            ap[kk + j] = new Complex<T>(Operations<T>.Add(ap[kk + j].Re, Operations<Complex<T>>.Add(Operations<Complex<T>>.Multiply(xd[j], ztemp13), Operations<Complex<T>>.Multiply(yd[j], ztemp14)).Re));
                        }
                        else
                        {
                            // Even a skipped column gets its diagonal's imaginary part zeroed, so
                            // after a nonzero-alpha call every diagonal entry is real.
                            ap[kk + j] = new Complex<T>(ap[kk + j].Re);
                        }
                    }
                }

#endregion

#region Upper, Non-unit increments

                else
                {
                    // jx and jy track element j of each vector and move by one stride per column.
                    // kk moves by j+1, as in the unit-stride case.
                    for (j = 0; j < n; jx = jx + incx, jy = jy + incy, kk = kk + j + 1, j++)
                    {
                        if (xd[jx] != Complex<T>.Zero || yd[jy] != Complex<T>.Zero)
                        {
                            ztemp13 = Operations<Complex<T>>.ConjugateMultiply(yd[jy], alpha);
                            ztemp14 = Complex<T>.Conjugate(Operations<Complex<T>>.Multiply(alpha, xd[jx]));
                            // ix and iy restart at the first logical element for every column,
                            // because rows 0..j-1 of column j pair with x[0..j-1] and y[0..j-1].
                            ix = kx - 1;
                            iy = ky - 1;
                            k = kk;
                            for (; k < kk + j; k++)
                            {
                                ap[k] = Operations<Complex<T>>.Add(Operations<Complex<T>>.Add(ap[k], Operations<Complex<T>>.Multiply(xd[ix], ztemp13)), Operations<Complex<T>>.Multiply(yd[iy], ztemp14));
                                ix = ix + incx;
                                iy = iy + incy;
                            }
                            ap[kk + j] = new Complex<T>(Operations<T>.Add(ap[kk + j].Re, Operations<Complex<T>>.Add(Operations<Complex<T>>.Multiply(xd[jx], ztemp13), Operations<Complex<T>>.Multiply(yd[jy], ztemp14)).Re));
                        }
                        else
                        {
                            ap[kk + j] = new Complex<T>(ap[kk + j].Re);
                        }
                    }
                }

#endregion
            }
            else
            {
#region Lower, unit increments

                // In lower packed storage, column j holds rows j..n-1, so it has n-j entries with
                // the diagonal first, at kk. For n = 3 the columns start at 0, 3 and 5.
                if (incx == 1 && incy == 1)
                {
                    for (j = 0; j < n; kk = kk + n - j, j++)
                    {
                        if (xd[j] != Complex<T>.Zero || yd[j] != Complex<T>.Zero)
                        {
                            ztemp13 = Operations<Complex<T>>.ConjugateMultiply(yd[j], alpha);
                            ztemp14 = Complex<T>.Conjugate(Operations<Complex<T>>.Multiply(alpha, xd[j]));
                            // The diagonal is updated before the off-diagonal rows, keeping only
                            // the real part as in the upper case.
                            ap[kk] = new Complex<T>(Operations<T>.Add(ap[kk].Re, Operations<Complex<T>>.Add(Operations<Complex<T>>.Multiply(xd[j], ztemp13), Operations<Complex<T>>.Multiply(yd[j], ztemp14)).Re));
                            k = kk + 1;
                            for (i = j + 1; i < n; i++)
                            {
                                ap[k] = Operations<Complex<T>>.Add(Operations<Complex<T>>.Add(ap[k], Operations<Complex<T>>.Multiply(xd[i], ztemp13)), Operations<Complex<T>>.Multiply(yd[i], ztemp14));
                                k++;
                            }
                        }
                        else
                        {
                            ap[kk] = new Complex<T>(ap[kk].Re);
                        }
                    }
                }

#endregion

#region Lower, non-unit increments

                else
                {
                    // kk advances by n-j, the length of the current lower column.
                    for (j = 0; j < n; jx = jx + incx, jy = jy + incy, kk = kk + n - j, j++)
                    {
                        if (xd[jx] != Complex<T>.Zero || yd[jy] != Complex<T>.Zero)
                        {
                            ztemp13 = Operations<Complex<T>>.ConjugateMultiply(yd[jy], alpha);
                            ztemp14 = Complex<T>.Conjugate(Operations<Complex<T>>.Multiply(alpha, xd[jx]));
                            ap[kk] = new Complex<T>(Operations<T>.Add(ap[kk].Re, Operations<Complex<T>>.Add(Operations<Complex<T>>.Multiply(xd[jx], ztemp13), Operations<Complex<T>>.Multiply(yd[jy], ztemp14)).Re));
                            // ix and iy start at element j and are advanced before each use, so
                            // the inner loop pairs rows j+1..n-1 with the matching vector
                            // elements.
                            ix = jx;
                            iy = jy;
                            k = kk + 1;
                            for (; k < kk + n - j; k++)
                            {
                                ix = ix + incx;
                                iy = iy + incy;
                                ap[k] = Operations<Complex<T>>.Add(Operations<Complex<T>>.Add(ap[k], Operations<Complex<T>>.Multiply(xd[ix], ztemp13)), Operations<Complex<T>>.Multiply(yd[iy], ztemp14));
                            }
                        }
                        else
                        {
                            ap[kk] = new Complex<T>(ap[kk].Re);
                        }
                    }
                }

#endregion
            }
        }

        /// <summary>
        /// Computes parameters for a Givens rotation.
        /// </summary>
        /// <param name="ca">On entry, the <var>a</var> component of the Givens rotation, and on exit, the normalized element
        /// &lt;var&gt;r&lt;/var&gt; of the Givens rotation.</param>
        /// <param name="cb">The <var>b</var> component of the Givens rotation.</param>
        /// <param name="c">On exit, the parameter <var>c</var> of the Givens rotation.</param>
        /// <param name="s">On exit, the parameter <var>s</var> of the Givens rotation.</param>
        /// <remarks>
        /// <para>Givens rotations are represented as a matrix of the form</para>
        /// <img src="Givens.png" />
        /// <para>where |<var>c</var>|² + |<var>s</var>|² = 1.</para>
        /// <para>The norm of the vector (<var>a</var>, <var>b</var>) is unchanged by the rotation:
        /// <img src="math/GivensNorm.png" class="inlineMath" />.</para>
        /// </remarks>
        public override void CreateGivensRotation(ref Complex<T> ca, Complex<T> cb, out T c, out Complex<T> s)
        {
            // The out parameters must be assigned on every path, so they are zeroed before the
            // early return below.
            c = Operations<T>.Zero;
            s = Complex<T>.Zero;
            Complex<T> alpha = Complex<T>.Zero;
            T r = Operations<T>.Zero;
            T norm = Operations<T>.Zero;

            // When a is zero, the rotation is a pure swap: c = 0, s = 1, and r becomes b.
            if (Complex<T>.Abs(ca).Equals(Operations<T>.Zero))
            {
                c = Operations<T>.Zero;
                s = Complex<T>.One;
                ca = cb;
                return;
            }
            // norm = |a| + |b| scales both components before squaring, which keeps the squares
            // from overflowing or underflowing. Multiplying by norm again afterwards restores r =
            // sqrt(|a|² + |b|²).
            norm = Operations<T>.Add(Complex<T>.Abs(ca), Complex<T>.Abs(cb));
            r = Operations<T>.Multiply(norm, Operations<T>.Sqrt(Operations<T>.Add(Operations<T>.PowN(Complex<T>.Abs(Operations<Complex<T>>.Divide(ca, (Complex<T>)norm)), 2), Operations<T>.PowN(Complex<T>.Abs(Operations<Complex<T>>.Divide(cb, (Complex<T>)norm)), 2))));
            // alpha is the unit-modulus phase of a, so that r can carry a's phase and c can stay
            // real and non-negative.
            alpha = Operations<Complex<T>>.Divide(ca, (Complex<T>)Complex<T>.Abs(ca));
            // Example with real inputs a = 3 and b = 4: norm = 7, r = 7*sqrt(9/49 + 16/49) = 5,
            // alpha = 1, c = 0.6, s = 0.8, and a becomes 5.
            c = Operations<T>.Divide(Complex<T>.Abs(ca), r);
            s = Operations<Complex<T>>.Divide(Operations<Complex<T>>.ConjugateMultiply(cb, alpha), (Complex<T>)r);
            // a is overwritten with r rotated to a's original phase. This is the value the
            // rotation produces from (a, b).
            ca = Operations<Complex<T>>.Multiply(alpha, (Complex<T>)r);
        }

        /// <summary>
        /// Scales a complex vector by a constant.
        /// </summary>
        /// <param name="n">The order of the matrix.</param>
        /// <param name="za">Multiplication factor.</param>
        /// <param name="zx">A vector.</param>
        public override void MultiplyInPlace(Int32 n, Complex<T> za, ArraySlice<Complex<T>> zx)
        {
            Int32 itemp;

            Int32 ix;
            var zxd = zx.AsArray1D();
            Int32 incx = zx.Stride;

            // Non-positive n or stride leaves the vector unchanged. Negative strides are not
            // walked in reverse here.
            if (n <= 0 || incx <= 0)
            {
                return;
            }
            if (incx == 1)
            {
                // The kernel gets the slice itself rather than the raw array, so it resolves the
                // slice's own offset.
                ComplexVectorKernels<T>.Scale(n, za, zx);
                itemp = n;
            }
            else
            {

                // code for increment not equal to 1

                itemp = n * incx;
                ix = 0;
                // Positions 0, incx, 2*incx, ... are visited while below n*incx. Example: n = 3
                // and incx = 2 give itemp = 6, so ix visits 0, 2 and 4, then stops at 6.
                while (incx > 0 ? ix <= itemp - 1 : ix >= itemp - 1)
                {
                    zxd[ix] = Operations<Complex<T>>.Multiply(za, zxd[ix]);
                    ix = ix + incx;
                }
            }
        }

        /// <summary>
        /// Swaps the values of two complex vectors.
        /// </summary>
        /// <param name="n">The order of the matrix.</param>
        /// <param name="zx">Upon input, the coefficients of the first vector, and on output the coefficients of the second vector</param>
        /// <param name="zy">Upon input, the coefficients of the second vector, and on output the coefficients of the first vector.</param>
        public override void Swap(Int32 n, ArraySlice<Complex<T>> zx, ArraySlice<Complex<T>> zy)
        {
            Complex<T> ztemp15 = new Complex<T>();

            Int32 itemp;

            Int32 iy;
            Int32 ix;
            var zxd = zx.AsArray1D();
            Int32 incx = zx.Stride;
            var zyd = zy.AsArray1D();
            Int32 incy = zy.Stride;

            // A non-positive count swaps nothing. Strides are not checked, so a zero stride would
            // swap one element back and forth.
            if (n <= 0)
            {
                return;
            }
            if (incx == 1 && incy == 1)
            {
                // When both strides are one, the contiguous kernel does the whole swap on the
                // slices.
                VectorKernels<Complex<T>>.Swap(n, zx, zy);
                itemp = n;
            }
            else
            {

                // code for unequal increments or equal increments not equal
                // to 1

                ix = 0;
                iy = 0;
                // A negative stride starts at the last stored element, so logical element 0 is
                // stored last. Example: n = 3 and incy = -2 give iy = 4, visiting 4, 2, 0, so x[0]
                // pairs with the element at 4.
                if (incx < 0)
                {
                    ix = (-n + 1) * incx;
                }
                if (incy < 0)
                {
                    iy = (-n + 1) * incy;
                }
                for (itemp = 0; itemp < n; itemp++)
                {
                    ztemp15 = zxd[ix];
                    zxd[ix] = zyd[iy];
                    zyd[iy] = ztemp15;
                    ix = ix + incx;
                    iy = iy + incy;
                }
            }
        }

        /// <summary>
        /// Multiplies a symetric square matrix and a general matrix using the ZSYMM BLAS routine.
        /// </summary>
        public override void SymmetricMultiplyAndAddInPlace(MatrixOperationSide side, MatrixTriangle uplo, Int32 m, Int32 n, Complex<T> alpha, Array2D<Complex<T>> a, Array2D<Complex<T>> b, Complex<T> beta, Array2D<Complex<T>> c)
        {
            Complex<T> temp_1 = Complex<T>.Zero;
            Complex<T> temp_2 = Complex<T>.Zero;
            Int32 itemp;
            Int32 i;
            Int32 j;
            Int32 k;
            Int32 info;
            Boolean upper;
            Int32 nrowa;
            Int32 lda = a.LeadingDimension;
            Int32 ldb = b.LeadingDimension;
            Int32 ldc = c.LeadingDimension;

#region Argument validation

            // nrowa is the order of the symmetric matrix A: m when A multiplies from the left, n
            // from the right. The lda check needs it, so it is computed before validation.
            if (side == MatrixOperationSide.Left)
            {
                nrowa = m;
            }
            else
            {
                nrowa = n;
            }
            upper = uplo == MatrixTriangle.Upper;
            // info numbers follow ZSYMM's argument positions: side 1, uplo 2, m 3, n 4, lda 7, ldb
            // 9, ldc 12. B and C are both m by n, so their leading dimensions are checked against
            // m.
            info = 0;
            if (side != MatrixOperationSide.Left && side != MatrixOperationSide.Right)
            {
                info = 1;
            }
            else if (!upper && uplo != MatrixTriangle.Lower)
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
            else if (lda < Math.Max(1, nrowa))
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
            if (info != 0)
            {
                ManagedLapack.Xerbla("ZSYMM ", info);
                return;
            }

#endregion

#region Quick return

            // An empty C, or alpha zero with beta one, leaves C exactly as it is.
            if (m == 0 || n == 0 || alpha == Complex<T>.Zero && beta == Complex<T>.One)
            {
                return;
            }

#endregion

            if (alpha == Complex<T>.Zero)
            {

                // code start for alpha = zero.

                if (beta == Complex<T>.Zero)
                {
                    for (j = 0; j < n; j++)
                    {
                        var column = c.Column(j);
                        VectorKernels<Complex<T>>.Fill(m, Complex<T>.Zero, column);
                        itemp = m;
                    }

                    // beta is zero.

                }
                else
                {
                    for (j = 0; j < n; j++)
                    {
                        var column = c.Column(j);
                        ComplexVectorKernels<T>.Scale(m, beta, column);
                        itemp = m;

                        // beta is not zero.

                    }
                }
            }
            else if (side == MatrixOperationSide.Left)
            {
                // The left-side upper case computes C = alpha*A*B + beta*C reading only A's upper
                // triangle. For row i it uses column i above the diagonal, a[k,i] with k < i, both
                // as A[k,i] and, by symmetry, as A[i,k].
                if (upper)
                {

                    // code start for a upper.

                    for (j = 0; j < n; j++)
                    {
                        var b_column = b.Column(j);
                        var c_column = c.Column(j);
                        for (i = 0; i < m; i++)
                        {
                            var a_column = a.Column(i);
                            // temp_1 = alpha*B[i,j] is pushed into C rows k < i via A[k,i]. temp_2
                            // gathers the sum of A[i,k]*B[k,j] for the same k, to be added to row
                            // i.
                            temp_1 = Operations<Complex<T>>.Multiply(alpha, b_column[i]);
                            temp_2 = Complex<T>.Zero;
                            for (k = 0; k < i; k++)
                            {
                                c_column[k] = Operations<Complex<T>>.Add(c_column[k], Operations<Complex<T>>.Multiply(temp_1, a_column[k]));
                                temp_2 = Operations<Complex<T>>.Add(temp_2, Operations<Complex<T>>.Multiply(b_column[k], a_column[k]));
                            }
                            // Rows run upward, so row i is scaled by beta exactly once, at its own
                            // step, and only before later steps add into it. With beta zero, the
                            // old C[i,j] is not read at all.
                            if (beta == Complex<T>.Zero)
                            {
                                c_column[i] = Operations<Complex<T>>.Add(Operations<Complex<T>>.Multiply(temp_1, a[i, i]), Operations<Complex<T>>.Multiply(alpha, temp_2));
                            }
                            else
                            {
                                c_column[i] = Operations<Complex<T>>.Add(Operations<Complex<T>>.Add(Operations<Complex<T>>.Multiply(beta, c_column[i]), Operations<Complex<T>>.Multiply(temp_1, a[i, i])), Operations<Complex<T>>.Multiply(alpha, temp_2));
                            }
                        }
                    }
                }
                else
                {

                    // code start for a not upper.

                    for (j = 0; j < n; j++)
                    {
                        var b_column = b.Column(j);
                        var c_column = c.Column(j);
                        // The lower case reads only column i below the diagonal. Rows run downward
                        // so that the rows k > i receiving additions were already scaled by beta
                        // at their own, earlier, step.
                        for (i = m - 1; i >= 0; i--)
                        {
                            var a_column = a.Column(i);
                            temp_1 = Operations<Complex<T>>.Multiply(alpha, b_column[i]);
                            temp_2 = Complex<T>.Zero;
                            for (k = i + 1; k < m; k++)
                            {
                                c_column[k] = Operations<Complex<T>>.Add(c_column[k], Operations<Complex<T>>.Multiply(temp_1, a_column[k]));
                                temp_2 = Operations<Complex<T>>.Add(temp_2, Operations<Complex<T>>.Multiply(b_column[k], a_column[k]));
                            }
                            if (beta == Complex<T>.Zero)
                            {
                                c_column[i] = Operations<Complex<T>>.Add(Operations<Complex<T>>.Multiply(temp_1, a[i, i]), Operations<Complex<T>>.Multiply(alpha, temp_2));
                            }
                            else
                            {
                                c_column[i] = Operations<Complex<T>>.Add(Operations<Complex<T>>.Add(Operations<Complex<T>>.Multiply(beta, c_column[i]), Operations<Complex<T>>.Multiply(temp_1, a[i, i])), Operations<Complex<T>>.Multiply(alpha, temp_2));
                            }
                        }
                    }
                }
            }
            else
            {

                // code start for right side.

                for (j = 0; j < n; j++)
                {
                    // The right side computes C = alpha*B*A + beta*C one column at a time. Column
                    // j first becomes beta*C[:,j] + alpha*A[j,j]*B[:,j].
                    var c_column = c.Column(j);
                    var b_column = b.Column(j);
                    var a_column = a.Column(j);
                    var a_row = a.Row(j);
                    temp_1 = Operations<Complex<T>>.Multiply(alpha, a[j, j]);
                    if (beta == Complex<T>.Zero)
                    {
                        for (i = 0; i < m; i++)
                        {
                            c_column[i] = Operations<Complex<T>>.Multiply(temp_1, b_column[i]);
                        }
                    }
                    else
                    {
                        for (i = 0; i < m; i++)
                        {
                            c_column[i] = Operations<Complex<T>>.Add(Operations<Complex<T>>.Multiply(beta, c_column[i]), Operations<Complex<T>>.Multiply(temp_1, b_column[i]));
                        }
                    }
                    // For k < j, the needed A[k,j] lies in column j for an upper triangle, or as
                    // A[j,k] in row j for a lower one. Each term adds temp_1 times column k of B
                    // into column j of C.
                    for (k = 0; k < j; k++)
                    {
                        var bk_column = b.Column(k);
                        if (upper)
                        {
                            temp_1 = Operations<Complex<T>>.Multiply(alpha, a_column[k]);
                        }
                        else
                        {
                            temp_1 = Operations<Complex<T>>.Multiply(alpha, a_row[k]);
                        }
                        ComplexVectorKernels<T>.AddScaled(m, c_column, temp_1, bk_column);
                        itemp = m;
                    }
                    // For k > j the triangles swap roles: upper storage reads A[j,k] from row j,
                    // and lower storage reads A[k,j] from column j.
                    for (k = j + 1; k < n; k++)
                    {
                        var bk_column = b.Column(k);
                        if (upper)
                        {
                            temp_1 = Operations<Complex<T>>.Multiply(alpha, a_row[k]);
                        }
                        else
                        {
                            temp_1 = Operations<Complex<T>>.Multiply(alpha, a_column[k]);
                        }
                        ComplexVectorKernels<T>.AddScaled(m, c_column, temp_1, bk_column);
                        itemp = m;
                    }
                }
            }
        }
    }
}
