/*
 * Three Hermitian kernels on complex matrices: a rank-k update of a full-storage matrix C, a
 * matrix-vector product with a Hermitian matrix in packed storage, and a rank-1 update of such a
 * packed matrix. Each method validates its arguments and passes a nonzero argument-position code
 * to the error routine. It then returns early when the result cannot change and branches on which
 * triangle is stored. The packed methods also branch on whether the vector strides are 1. Packed
 * storage keeps the chosen triangle column after column in one array, and every path writes
 * diagonal entries as real values. The methods share no state and touch only their arguments.
 */
using System;
using System.Linq;

using Extreme;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Numerics;

namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    public partial class GenericLinearAlgebraOperations<T> :
        LinearAlgebraOperations<T>
    {
        /// <inheritdoc/>
        public override void HermitianRankUpdate(MatrixTriangle uplo, TransposeOperation trans, int n, int k, T alpha, Array2D<Complex<T>> a, T beta, Array2D<Complex<T>> c)
        {
            Complex<T> temp = Complex<T>.Zero;
            T rtemp = Operations<T>.Zero;
            int j = 0;
            int l = 0;
            int i = 0;
            int info = 0;
            int nrowa = 0;
            bool upper = false;
            // Leading dimensions are the distances between consecutive columns; they are checked
            // below against the number of rows each matrix must hold.
            int lda = a.LeadingDimension;
            int ldc = c.LeadingDimension;
            // A is n by k when not transposed and k by n when conjugate-transposed, so its leading
            // dimension must cover n or k rows respectively.
            if (trans == TransposeOperation.NoTranspose)
            {
                nrowa = n;
            }
            else
            {
                nrowa = k;
            }

            upper = uplo == MatrixTriangle.Top;

            // Test the input parameters.
            info = 0;
            // Codes match the position of the offending argument: 1 uplo, 2 trans, 3 n, 4 k, 7 the
            // leading dimension of A, 10 that of C. Only NoTranspose and ConjugateTranspose are
            // accepted, so a plain Transpose gives code 2.
            if (!upper && uplo != MatrixTriangle.Bottom)
            {
                info = 1;
            }
            else if (trans != TransposeOperation.NoTranspose && trans != TransposeOperation.ConjugateTranspose)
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
            else if (ldc < Math.Max(1, n))
            {
                info = 10;
            }
            // On a nonzero code the error resource and code are handed to the reporting call, and
            // if it comes back the method returns with C untouched.
            if (info != 0)
            {
                ManagedLapack.GG(Resources.ParameterWrongError, info);
                return;
            }

            // Quick return if possible.
            if (n == 0 || (alpha.Equals(Operations<T>.Zero) || k == 0) && beta.Equals(Operations<T>.One))
            {
                // C is left as is when it is empty, or when nothing is added (alpha zero or k
                // zero) and beta is one, so beta times C equals C.
                return;
            }

            // And when alpha equals zero.
            if (alpha.Equals(Operations<T>.Zero))
            {
                // With alpha zero the result is just beta times the stored triangle of C, and A is
                // never read.
                if (upper)
                {
                    // A beta of zero writes zeros instead of multiplying, so NaN or infinite
                    // values already in C do not survive into the result.
                    if (beta.Equals(Operations<T>.Zero))
                    {
                        for (j = 0; j < n; j++)
                        {
                            Array1D<Complex<T>> c_j = c.Column(j);
                            // In the upper triangle column j holds rows 0 through j, which is j +
                            // 1 entries including the diagonal.
                            ManagedBlas.ZeroVector(j + 1, Operations<Complex<T>>.Zero, c_j);
                        }
                    }
                    else
                    {
                        for (j = 0; j < n; j++)
                        {
                            Array1D<Complex<T>> c_j = c.Column(j);
                            // The j entries strictly above the diagonal take beta, then the
                            // diagonal is rebuilt from its real part alone, which also drops any
                            // imaginary part it held.
                            ManagedBlas.MultiplyVectorAndAdd(j, beta, c_j);
                            c[j, j] = new Complex<T>(Operations<T>.Multiply.Invoke(beta, c[j, j].Re));
                        }
                    }
                }
                else
                {
                    if (beta.Equals(Operations<T>.Zero))
                    {
                        for (j = 0; j < n; j++)
                        {
                            Array1D<Complex<T>> c_j = c.Column(j);
                            // In the lower triangle column j holds rows j through n - 1, that is n
                            // - j entries starting at the diagonal.
                            ManagedBlas.ZeroVector(n - j, Operations<T>.Zero, c_j.From(j));
                        }
                    }
                    else
                    {
                        for (j = 0; j < n; j++)
                        {
                            Array1D<Complex<T>> c_j = c.Column(j);
                            // Diagonal first, from its real part, then the n - j - 1 entries below
                            // it take beta.
                            c[j, j] = new Complex<T>(Operations<T>.Multiply.Invoke(beta, c[j, j].Re));
                            ManagedBlas.MultiplyVectorAndAdd(n - j - 1, beta, c_j.From(j + 1));
                        }
                    }
                }
                return;
            }

            // Start the operations.
            if (trans == TransposeOperation.NoTranspose)
            {
                // Without transpose C becomes alpha A A^H + beta C; each column j of C is first
                // scaled, then gets one contribution per column of A.
                if (upper)
                {
                    for (j = 0; j < n; j++)
                    {
                        Array1D<Complex<T>> c_j = c.Column(j);
                        // Row j of A supplies A(j,l), whose conjugate weights column l of A in
                        // column j of C.
                        ArraySlice<Complex<T>> a_j = a.Row(j);
                        if (beta.Equals(Operations<T>.Zero))
                        {
                            ManagedBlas.ZeroVector(j + 1, Operations<Complex<T>>.Zero, c_j);
                        }
                        else if (!beta.Equals(Operations<T>.One))
                        {
                            ManagedBlas.MultiplyVectorAndAdd(j, beta, c_j);
                            c[j, j] = new Complex<T>(Operations<T>.Multiply.Invoke(beta, c[j, j].Re));
                        }
                        else
                        {
                            // With beta equal to one nothing is scaled, but the diagonal imaginary
                            // part is still cleared so the result stays Hermitian.
                            c[j, j] = new Complex<T>(c[j, j].Re);
                        }

                        for (l = 0; l < k; l++)
                        {
                            Array1D<Complex<T>> a_l = a.Column(l);
                            // Zero weights are skipped, since they would add nothing.
                            if (!a_j[l].Equals(Operations<Complex<T>>.Zero))
                            {
                                // The diagonal takes only the real part of temp times A(j,l),
                                // which equals alpha |A(j,l)|^2. Example: alpha 2, A(j,l) = 1 + i
                                // gives temp = 2 - 2i and temp A(j,l) = 4 = 2 x 2.
                                temp = Operations<Complex<T>>.Multiply.Invoke(alpha, Complex<T>.Conjugate(a_j[l]));
                                // Only the j rows above the diagonal of column j are updated here;
                                // the diagonal is handled on the next line in real arithmetic.
                                ManagedBlas.MultiplyVector(j, c_j, temp, a_l);
                                c_j[j] = new Complex<T>(Operations<T>.Add.Invoke(c_j[j].Re, Operations<Complex<T>>.Multiply.Invoke(temp, a[j, l]).Re));
                            }
                        }
                    }
                }
                else
                {
                    // The lower variant scales rows j to n - 1 of column j, then adds
                    // contributions to the diagonal and the rows below it.
                    for (j = 0; j < n; j++)
                    {
                        Array1D<Complex<T>> c_j = c.Column(j);
                        ArraySlice<Complex<T>> a_j = a.Row(j);
                        if (beta.Equals(Operations<T>.Zero))
                        {
                            ManagedBlas.ZeroVector(n - j, Operations<Complex<T>>.Zero, c_j.From(j));
                        }
                        else if (!beta.Equals(Operations<T>.One))
                        {
                            c[j, j] = new Complex<T>(Operations<T>.Multiply.Invoke(beta, c[j, j].Re));
                            ManagedBlas.MultiplyVectorAndAdd(n - j - 1, beta, c_j.From(j + 1));
                        }
                        else
                        {
                            c[j, j] = new Complex<T>(c[j, j].Re);
                        }

                        for (l = 0; l < k; l++)
                        {
                            Array1D<Complex<T>> a_l = a.Column(l);
                            if (!a_j[l].Equals(Operations<Complex<T>>.Zero))
                            {
                                temp = Operations<Complex<T>>.Multiply.Invoke(alpha, Complex<T>.Conjugate(a_j[l]));
                                c_j[j] = new Complex<T>(Operations<T>.Add.Invoke(c_j[j].Re, Operations<Complex<T>>.Multiply.Invoke(temp, a_j[l]).Re));
                                // The n - j - 1 rows below the diagonal, taken from row j + 1 in
                                // both the C column and the A column.
                                ManagedBlas.MultiplyVector(n - j - 1, c_j.From(j + 1), temp, a_l.From(j + 1));
                            }
                        }
                    }
                }
            }
            else
            {
                // With conjugate transpose C becomes alpha A^H A + beta C, where A is k by n; each
                // off-diagonal entry comes from combining two columns of A over their k entries.
                if (upper)
                {
                    for (j = 0; j < n; j++)
                    {
                        Array1D<Complex<T>> a_j = a.Column(j);
                        Array1D<Complex<T>> c_j = c.Column(j);
                        for (i = 0; i < j; i++)
                        {
                            Array1D<Complex<T>> a_i = a.Column(i);
                            temp = Operations<Complex<T>>.Zero;
                            // Columns i and j of A are combined over all k rows in one call; the
                            // assignment to l afterward does not affect the result.
                            temp = Operations<Complex<T>>.Add.Invoke(temp, ManagedBlas.InnerProduct(k, a_i, a_j));
                            l = k;
                            // When beta is zero the old C entry is never read, so stale NaN values
                            // cannot leak in.
                            if (beta.Equals(Operations<T>.Zero))
                            {
                                c_j[i] = Operations<Complex<T>>.Multiply.Invoke(alpha, temp);
                            }
                            else
                            {
                                c_j[i] = Operations<Complex<T>>.Add.Invoke(Operations<Complex<T>>.Multiply.Invoke(alpha, temp), Operations<Complex<T>>.Multiply.Invoke(beta, c_j[i]));
                            }
                        }
                        // The diagonal is the sum of squared magnitudes of column j, which is real
                        // by construction. Example: a column [1 + i, 2] gives 2 + 4 = 6.
                        rtemp = Operations<T>.Zero;
                        for (l = 0; l < k; l++)
                        {
                            rtemp = Operations<T>.Add.Invoke(rtemp, a_j[l].MagnitudeSquared);
                        }
                        if (beta.Equals(Operations<T>.Zero))
                        {
                            c[j, j] = new Complex<T>(Operations<T>.Multiply.Invoke(alpha, rtemp));
                        }
                        else
                        {
                            // The old diagonal contributes only its real part, so any imaginary
                            // part is discarded.
                            c[j, j] = new Complex<T>(Operations<T>.Add.Invoke(Operations<T>.Multiply.Invoke(alpha, rtemp), Operations<T>.Multiply.Invoke(beta, c[j, j].Re)));
                        }
                    }
                }
                else
                {
                    // The lower variant fills the diagonal first, then the rows i > j of column j.
                    for (j = 0; j < n; j++)
                    {
                        Array1D<Complex<T>> a_j = a.Column(j);
                        Array1D<Complex<T>> c_j = c.Column(j);
                        rtemp = Operations<T>.Zero;
                        for (l = 0; l < k; l++)
                        {
                            rtemp = Operations<T>.Add.Invoke(rtemp, a_j[l].MagnitudeSquared);
                        }
                        if (beta.Equals(Operations<T>.Zero))
                        {
                            c[j, j] = new Complex<T>(Operations<T>.Multiply.Invoke(alpha, rtemp));
                        }
                        else
                        {
                            c[j, j] = new Complex<T>(Operations<T>.Add.Invoke(Operations<T>.Multiply.Invoke(alpha, rtemp), Operations<T>.Multiply.Invoke(beta, c[j, j].Re)));
                        }
                        // Rows strictly below the diagonal, each from columns i and j of A.
                        for (i = j + 1; i < n; i++)
                        {
                            Array1D<Complex<T>> a_i = a.Column(i);
                            temp = Operations<Complex<T>>.Zero;
                            temp = Operations<Complex<T>>.Add.Invoke(temp, ManagedBlas.InnerProduct(k, a_i, a_j));
                            l = k;
                            if (beta.Equals(Operations<T>.Zero))
                            {
                                c_j[i] = Operations<Complex<T>>.Multiply.Invoke(alpha, temp);
                            }
                            else
                            {
                                c_j[i] = Operations<Complex<T>>.Add.Invoke(Operations<Complex<T>>.Multiply.Invoke(alpha, temp), Operations<Complex<T>>.Multiply.Invoke(beta, c_j[i]));
                            }
                        }
                    }
                }
            }
        }

        /// <inheritdoc/>
        public void PackedHermitianMultiplyAndAddInPlace(MatrixTriangle uplo, int n, Complex<T> alpha, Array1D<Complex<T>> ap, ArraySlice<Complex<T>> x, Complex<T> beta, ArraySlice<Complex<T>> y)
        {
            Complex<T> temp1 = Complex<T>.Zero, temp2 = Complex<T>.Zero;
            int i = 0, info = 0, k = 0, kk = 0, ix = 0, iy = 0, j = 0, jx = 0, jy = 0, kx = 0, ky = 0;
            // Both vectors are addressed through one-dimensional views with explicit index
            // arithmetic using their strides, so negative strides can walk backwards.
            Array1D<Complex<T>> y_array = y.AsArray1D();
            Array1D<Complex<T>> x_array = x.AsArray1D();
            int incx = x.Stride;
            int incy = y.Stride;

            info = 0;
            // Codes follow argument positions: 1 uplo, 2 n, 6 the x stride, 9 the y stride; a zero
            // stride is rejected.
            if (uplo != MatrixTriangle.Top && uplo != MatrixTriangle.Bottom)
            {
                info = 1;
            }
            else if (n < 0)
            {
                info = 2;
            }
            else if (incx == 0)
            {
                info = 6;
            }
            else if (incy == 0)
            {
                info = 9;
            }
            if (info != 0)
            {
                ManagedLapack.GG(Resources.ParameterWrongError, info);
                return;
            }

            // Quick return if possible.
            if ((n == 0) || (alpha.Equals(Complex<T>.Zero) && beta.Equals(Complex<T>.One)))
            {
                // With n zero, or with alpha zero and beta one, y already equals the result.
                return;
            }

            // Set up the start points in X and Y.  This depends on the sign 
            // of the increment.
            if (incx > 0)
            {
                // kx and ky are one-based start positions; with a negative stride the walk begins
                // at the far end. Example: n = 3, stride -2 gives 1 + 4 = 5, so zero-based indices
                // 4, 2, 0.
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

            // Initialize result
            if (!beta.Equals(Complex<T>.One))
            {
                // A unit-stride y is handled by whole-vector helpers; any other stride is stepped
                // by hand from its start position.
                if (incy == 1)
                {
                    if (beta.Equals(Complex<T>.Zero))
                    {
                        ManagedBlas.ZeroVector(n, Complex<T>.Zero, y);
                    }
                    else
                    {
                        ManagedBlas.MultiplyVectorAndAdd(n, beta, y);
                    }
                }
                else
                {
                    iy = ky - 1;
                    // A beta of zero stores zeros rather than multiplying, so y is not read and
                    // old NaN values are dropped.
                    if (beta.Equals(Complex<T>.Zero))
                    {
                        for (i = 0; i < n; i++)
                        {
                            y_array[iy] = Complex<T>.Zero;
                            iy += incy;
                        }
                    }
                    else
                    {
                        for (i = 0; i < n; i++)
                        {
                            y_array[iy] = Operations<Complex<T>>.Multiply.Invoke(beta, y_array[iy]);
                            iy += incy;
                        }
                    }
                }
            }

            // With alpha zero the result is only beta times y, already formed above.
            if (alpha.Equals(Complex<T>.Zero))
            {
                return;
            }
            // kk is the index in ap where the current column begins.
            kk = 0;
            if (uplo == MatrixTriangle.Top)
            {
                // Form y when AP contains the upper triangle.
                if (incx == 1 && incy == 1)
                {
                    // Upper packing stores column j as rows 0..j, with the diagonal at kk + j.
                    // Example for n = 3: columns start at 0, 1, 3 and diagonals sit at 0, 2, 5.
                    for (j = 0; j < n; j++)
                    {
                        // temp1 spreads x(j) down column j into y, while temp2 gathers row j,
                        // whose entries are the conjugates of the stored column entries above the
                        // diagonal.
                        temp1 = Operations<Complex<T>>.Multiply.Invoke(alpha, x_array[j]);
                        temp2 = Complex<T>.Zero;
                        k = kk;
                        for (i = 0; i < j; i++)
                        {
                            y_array[i] = Operations<Complex<T>>.Add.Invoke(y_array[i], Operations<Complex<T>>.Multiply.Invoke(temp1, ap[k]));
                            temp2 = Operations<Complex<T>>.Add.Invoke(temp2, Operations<Complex<T>>.ConjugateMultiply.Invoke(ap[k], x_array[i]));
                            k++;
                        }
                        // The diagonal uses only the real part of its stored value, then the
                        // gathered row sum scaled by alpha is added.
                        y_array[j] = Operations<Complex<T>>.Add.Invoke(Operations<Complex<T>>.Add.Invoke(y_array[j], Operations<Complex<T>>.Multiply.Invoke(temp1, ap[kk + j].Re)), Operations<Complex<T>>.Multiply.Invoke(alpha, temp2));
                        // The next upper column starts j + 1 entries later.
                        kk = kk + j + 1;
                    }
                }
                else
                {
                    // Same algorithm with explicit strided indices; jx and jy track element j of x
                    // and y.
                    jx = kx - 1;
                    jy = ky - 1;
                    for (j = 0; j < n; j++)
                    {
                        temp1 = Operations<Complex<T>>.Multiply.Invoke(alpha, x_array[jx]);
                        temp2 = Complex<T>.Zero;
                        // Each column's off-diagonal part covers rows 0..j-1, so the walk in x and
                        // y restarts at their first element.
                        ix = kx - 1;
                        iy = ky - 1;
                        for (k = kk; k < kk + j; k++)
                        {
                            y_array[iy] = Operations<Complex<T>>.Add.Invoke(y_array[iy], Operations<Complex<T>>.Multiply.Invoke(temp1, ap[k]));
                            temp2 = Operations<Complex<T>>.Add.Invoke(temp2, Operations<Complex<T>>.ConjugateMultiply.Invoke(ap[k], x_array[ix]));
                            ix += incx;
                            iy += incy;
                        }
                        y_array[jy] = Operations<Complex<T>>.Add.Invoke(Operations<Complex<T>>.Add.Invoke(y_array[jy], Operations<Complex<T>>.Multiply.Invoke(temp1, ap[kk + j].Re)), Operations<Complex<T>>.Multiply.Invoke(alpha, temp2));
                        jx += incx;
                        jy += incy;
                        kk = kk + j + 1;
                    }
                }
            }
            else
            {
                // Form y when AP contains the lower triangle.
                if (incx == 1 && incy == 1)
                {
                    // Lower packing stores column j as rows j..n-1 with the diagonal first at kk.
                    // Example for n = 3: columns, and diagonals, start at 0, 3, 5.
                    for (j = 0; j < n; j++)
                    {
                        temp1 = Operations<Complex<T>>.Multiply.Invoke(alpha, x_array[j]);
                        temp2 = Complex<T>.Zero;
                        // The diagonal term goes in before the loop, using only the real part.
                        y_array[j] = Operations<Complex<T>>.Add.Invoke(y_array[j], Operations<Complex<T>>.Multiply.Invoke(temp1, ap[kk].Re));
                        k = kk + 1;
                        for (i = j + 1; i < n; i++)
                        {
                            y_array[i] = Operations<Complex<T>>.Add.Invoke(y_array[i], Operations<Complex<T>>.Multiply.Invoke(temp1, ap[k]));
                            temp2 = Operations<Complex<T>>.Add.Invoke(temp2, Operations<Complex<T>>.ConjugateMultiply.Invoke(ap[k], x_array[i]));
                            k++;
                        }
                        // The row sum gathered from the conjugated entries below the diagonal is
                        // added last.
                        y_array[j] = Operations<Complex<T>>.Add.Invoke(y_array[j], Operations<Complex<T>>.Multiply.Invoke(alpha, temp2));
                        // The next lower column starts n - j entries later.
                        kk = kk + n - j;
                    }
                }
                else
                {
                    jx = kx - 1;
                    jy = ky - 1;
                    for (j = 0; j < n; j++)
                    {
                        temp1 = Operations<Complex<T>>.Multiply.Invoke(alpha, x_array[jx]);
                        temp2 = Complex<T>.Zero;
                        y_array[jy] = Operations<Complex<T>>.Add.Invoke(y_array[jy], Operations<Complex<T>>.Multiply.Invoke(temp1, ap[kk].Re));
                        // The entries below the diagonal correspond to elements after j, so the
                        // indices start at j and step before each use.
                        ix = jx;
                        iy = jy;
                        for (k = kk + 1; k < kk + n - j; k++)
                        {
                            ix += incx;
                            iy += incy;
                            y_array[iy] = Operations<Complex<T>>.Add.Invoke(y_array[iy], Operations<Complex<T>>.Multiply.Invoke(temp1, ap[k]));
                            temp2 = Operations<Complex<T>>.Add.Invoke(temp2, Operations<Complex<T>>.ConjugateMultiply.Invoke(ap[k], x_array[ix]));
                        }
                        y_array[jy] = Operations<Complex<T>>.Add.Invoke(y_array[jy], Operations<Complex<T>>.Multiply.Invoke(alpha, temp2));
                        jx += incx;
                        jy += incy;
                        kk = kk + n - j;
                    }
                }
            }
        }

        /// <inheritdoc/>
        public void PackedHermitianRankUpdate(MatrixTriangle uplo, int n, T alpha, ArraySlice<Complex<T>> x, Array1D<Complex<T>> ap)
        {
            Complex<T> temp = Complex<T>.Zero;
            int i = 0, info = 0, k = 0, kk = 0, ix = 0, j = 0, jx = 0, kx = 0;
            // x is addressed through a one-dimensional view with its stride, as in the product
            // above.
            Array1D<Complex<T>> X = x.AsArray1D();
            int incx = x.Stride;

            // Test the input parameters.
            info = 0;
            // Codes follow argument positions: 1 uplo, 2 n, 5 the x stride.
            if (uplo != MatrixTriangle.Top && uplo != MatrixTriangle.Bottom)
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
            if (info != 0)
            {
                ManagedLapack.GG(Resources.ParameterWrongError, info);
                return;
            }

            // Quick return if possible.
            if (n == 0 || alpha.Equals(Operations<T>.Zero))
            {
                // The update adds alpha x x^H, so an empty matrix or zero alpha leaves ap
                // unchanged.
                return;
            }

            // Set the start point in X if the increment is 
            // not unity.
            if (incx <= 0)
            {
                // Zero strides were rejected, so this branch covers negative strides, starting at
                // the far end of x. With unit stride kx stays zero and is not used.
                kx = 1 - (n - 1) * incx;
            }
            else if (incx != 1)
            {
                kx = 1;
            }

            kk = 0;
            if (uplo == MatrixTriangle.Top)
            {
                // Form A when AP contains the upper triangle.
                if (incx == 1)
                {
                    for (j = 0; j < n; j++)
                    {
                        if (!X[j].Equals(Complex<T>.Zero))
                        {
                            // temp = alpha conj(x(j)), so each stored entry (i, j) gains x(i)
                            // times temp, the (i, j) entry of alpha x x^H.
                            temp = Operations<Complex<T>>.Multiply.Invoke(alpha, Complex<T>.Conjugate(X[j]));
                            k = kk;
                            for (i = 0; i < j; i++)
                            {
                                ap[k] = Operations<Complex<T>>.Add.Invoke(ap[k], Operations<Complex<T>>.Multiply.Invoke(X[i], temp));
                                k++;
                            }
                            // The diagonal gains the real part of x(j) times temp, which is alpha
                            // |x(j)|^2, and loses any imaginary part.
                            ap[kk + j] = new Complex<T>(Operations<T>.Add.Invoke(ap[kk + j].Re, Operations<Complex<T>>.Multiply.Invoke(X[j], temp).Re));
                        }
                        else
                        {
                            // A zero x(j) adds nothing to column j, but the diagonal imaginary
                            // part is still cleared.
                            ap[kk + j] = new Complex<T>(ap[kk + j].Re);
                        }
                        // The next upper column starts j + 1 entries later, matching the product
                        // above.
                        kk = kk + j + 1;
                    }
                }
                else
                {
                    // Strided variant: jx follows element j of x, and ix restarts at the first
                    // element for each column's rows 0..j-1.
                    jx = kx - 1;
                    for (j = 0; j < n; j++)
                    {
                        if (!X[jx].Equals(Complex<T>.Zero))
                        {
                            temp = Operations<Complex<T>>.Multiply.Invoke(alpha, Complex<T>.Conjugate(X[jx]));
                            ix = kx - 1;
                            for (k = kk; k < kk + j; k++)
                            {
                                ap[k] = Operations<Complex<T>>.Add.Invoke(ap[k], Operations<Complex<T>>.Multiply.Invoke(X[ix], temp));
                                ix += incx;
                            }
                            ap[kk + j] = new Complex<T>(Operations<T>.Add.Invoke(ap[kk + j].Re, Operations<Complex<T>>.Multiply.Invoke(X[jx], temp).Re));
                        }
                        else
                        {
                            ap[kk + j] = new Complex<T>(ap[kk + j].Re);
                        }
                        jx += incx;
                        kk = kk + j + 1;
                    }
                }
            }
            else
            {
                // Form A when AP contains the lower triangle.
                if (incx == 1)
                {
                    for (j = 0; j < n; j++)
                    {
                        if (!X[j].Equals(Complex<T>.Zero))
                        {
                            temp = Operations<Complex<T>>.Multiply.Invoke(alpha, Complex<T>.Conjugate(X[j]));
                            // In lower storage the diagonal is the first entry of column j,
                            // updated in real arithmetic before the entries below it.
                            ap[kk] = new Complex<T>(Operations<T>.Add.Invoke(ap[kk].Re, Operations<Complex<T>>.Multiply.Invoke(temp, X[j]).Re));
                            k = kk + 1;
                            for (i = j + 1; i < n; i++)
                            {
                                ap[k] = Operations<Complex<T>>.Add.Invoke(ap[k], Operations<Complex<T>>.Multiply.Invoke(X[i], temp));
                                k++;
                            }
                        }
                        else
                        {
                            ap[kk] = new Complex<T>(ap[kk].Re);
                        }
                        // The next lower column starts n - j entries later.
                        kk = kk + n - j;
                    }
                }
                else
                {
                    jx = kx - 1;
                    for (j = 0; j < n; j++)
                    {
                        if (!X[jx].Equals(Complex<T>.Zero))
                        {
                            temp = Operations<Complex<T>>.Multiply.Invoke(alpha, Complex<T>.Conjugate(X[jx]));
                            ap[kk] = new Complex<T>(Operations<T>.Add.Invoke(ap[kk].Re, Operations<Complex<T>>.Multiply.Invoke(temp, X[jx]).Re));
                            // Entries below the diagonal pair with elements after j, so ix starts
                            // at jx and steps before each use.
                            ix = jx;
                            for (k = kk + 1; k < kk + n - j; k++)
                            {
                                ix += incx;
                                ap[k] = Operations<Complex<T>>.Add.Invoke(ap[k], Operations<Complex<T>>.Multiply.Invoke(X[ix], temp));
                            }
                        }
                        else
                        {
                            // As in the unit-stride case, a zero x(j) only clears the diagonal
                            // imaginary part.
                            ap[kk] = new Complex<T>(ap[kk].Re);
                        }
                        jx += incx;
                        kk = kk + n - j;
                    }
                }
            }
        }
    }
}
