/*
 * Implements plane rotations, the construction and application of Givens and modified Givens
 * rotations, a symmetric band matrix-vector multiply-add, and in-place scaling for a generic
 * element type T. All arithmetic goes through Operations<T>. Each vector argument is an
 * ArraySlice: its backing array (AsArray1D) and Stride are read once and then indexed directly, so
 * strides drive all addressing. CreateGivensRotation produces the c and s that Rotate consumes.
 * CreateModifiedGivensRotation fills a dparam array (a flag, then four coefficients) that
 * ApplyModifiedGivensRotation reads back. The methods share no state.
 */
#region Using directives

using System;
using System.Linq;

using Extreme.Collections;
using Extreme.Mathematics.LinearAlgebra;

#endregion

namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    /// <summary>
    /// Provides methods to compute basic linear algebra operations such as vector dot products
    /// or matrix multiplications, using arbitrary precision types.
    /// </summary>
    public partial class GenericLinearAlgebraOperations<T> : LinearAlgebraOperations<T>
    {
        /// <summary>
        /// Applies a rotation to the specified vectors.
        /// </summary>
        public override void Rotate(int n, ArraySlice<T> dx, ArraySlice<T> dy, T c, T s)
        {
            // DROT performs the transformation
            //    x := c*x + s*y,
            //    y := c*y - s*x,
            // for (x,y) plane rotation.
            T dtemp = Operations<T>.Zero;
            int i = 0;
            int ix = 0;
            int iy = 0;

            // The backing array is indexed from zero using the slice's stride. A negative stride
            // is handled below by starting at the far end.
            var cdx = dx.AsArray1D();
            var incx = dx.Stride;
            var cdy = dy.AsArray1D();
            var incy = dy.Stride;

            // Function Body
            if (n <= 0)
            {
                // When n is zero or negative, both vectors are left unchanged.
                return;
            }
            if (incx == 1 && incy == 1)
            {

                // Code for both increments equal to 1
                i = 0;
                while (i <= n - 1)
                {
                    // dtemp holds the new x so that the old cdx[i] is still available when the new
                    // y is computed on the next line. Writing cdx[i] first would make y use the
                    // already rotated x.
                    dtemp = Operations<T>.Add(Operations<T>.Multiply(c, cdx[i]),
                        Operations<T>.Multiply(s, cdy[i]));
                    cdy[i] = Operations<T>.Subtract(Operations<T>.Multiply(c, cdy[i]),
                        Operations<T>.Multiply(s, cdx[i]));
                    cdx[i] = dtemp;
                    i = i + 1;
                }
                return;
            }

            // Code for unequal increments or equal increments not equal to 1
            ix = 0;
            iy = 0;
            if (incx < 0)
            {
                // With a negative stride the walk starts at offset (n-1)*|incx| and moves toward
                // zero, so the vector is read in reversed element order. For example, n = 3 and
                // incx = -2 visit offsets 4, 2, 0.
                ix = (-n + 1) * incx;
            }
            if (incy < 0)
            {
                iy = (-n + 1) * incy;
            }
            i = 0;
            while (i <= n - 1)
            {
                dtemp = Operations<T>.Add(Operations<T>.Multiply(c, cdx[ix]),
                    Operations<T>.Multiply(s, cdy[iy]));
                cdy[iy] = Operations<T>.Subtract(Operations<T>.Multiply(c, cdy[iy]),
                    Operations<T>.Multiply(s, cdx[ix]));
                cdx[ix] = dtemp;
                // x and y advance independently, so their strides may differ in size and sign.
                ix = ix + incx;
                iy = iy + incy;
                i = i + 1;
            }
        }

        /// <summary>
        /// Generates a Givens rotation.
        /// </summary>
        public override void CreateGivensRotation(ref T da, ref T db, ref T c, ref T s)
        {
            // DROTG determines a Givens rotation.
            // Reference BLAS level1 routine (version 3.5.0)

            c = Operations<T>.Zero;
            s = Operations<T>.Zero;
            T roe = Operations<T>.Zero;
            T r = Operations<T>.Zero;
            T scl = Operations<T>.Zero;
            T z = Operations<T>.Zero;

            // roe is the input with the larger magnitude, or db on ties. Its sign decides the sign
            // of r below.
            roe = db;
            if (Operations<T>.GreaterThan(Operations<T>.Abs(da), Operations<T>.Abs(db)))
            {
                roe = da;
            }

            // scl is zero only when both inputs are zero. That case yields the identity rotation c
            // = 1, s = 0, with r and z both zero.
            scl = Operations<T>.Add(Operations<T>.Abs(da), Operations<T>.Abs(db));
            if (Operations<T>.EqualTo(scl, Operations<T>.Zero))
            {
                c = Operations<T>.One;
                s = Operations<T>.Zero;
                r = Operations<T>.Zero;
                z = Operations<T>.Zero;
            }
            else
            {
                // Dividing by scl before squaring keeps the squares near one, so r = sqrt(da^2 +
                // db^2) is formed without the raw squares overflowing or underflowing. Example: da
                // = 3, db = 4 gives scl = 7 and r = 7*sqrt(9/49 + 16/49) = 5.
                r = Operations<T>.Multiply(scl, Operations<T>.Sqrt(Operations<T>.Add(
                    Operations<T>.PowN(Operations<T>.Divide(da, scl), 2), Operations<T>.PowN(Operations<T>.Divide(db, scl), 2))));
                // r is multiplied by ManagedLapack.Sign(One, roe), which ties its sign to roe.
                // With da = 3, db = 4 and a factor of one, this gives c = 0.6 and s = 0.8.
                r = Operations<T>.Multiply(ManagedLapack.Sign<T>(Operations<T>.One, roe), r);
                c = Operations<T>.Divide(da, r);
                s = Operations<T>.Divide(db, r);
                // z encodes the rotation as one number: s when |da| > |db|; 1/c when |db| >= |da|
                // and c is nonzero; otherwise 1. In the 3, 4 example |db| is larger, so z = 1/0.6.
                z = Operations<T>.One;
                if (Operations<T>.GreaterThan(Operations<T>.Abs(da), Operations<T>.Abs(db)))
                {
                    z = s;
                }
                if (Operations<T>.GreaterThanOrEqual(Operations<T>.Abs(db), Operations<T>.Abs(da)))
                {
                    if (!Operations<T>.IsZero(c))
                    {
                        z = Operations<T>.Divide(Operations<T>.One, c);
                    }
                }
            }

            // The inputs are overwritten: da now holds r and db holds z, while c and s carry the
            // rotation itself.
            da = r;
            db = z;
        }

        /// <summary>
        /// Applies the modified Givens rotation to two arrays of data.
        /// </summary>        
        public override void ApplyModifiedGivensRotation(int n, ArraySlice<T> dx, ArraySlice<T> dy,
            T[] dparam)
        {
            // class corresponding to LAPACK routine DROTM

            // Applies the modified Givens transformation, H, to the 2-by-N matrix
            //
            //        [ DX1**T ]
            //  A  =  [        ] ,   where DX1**T is the first row of the matrix A,
            //        [ DY1**T ]
            //                      and   DX2**T is the second row of A.

            T w = Operations<T>.Zero;
            T z = Operations<T>.Zero;
            T dflag = Operations<T>.Zero;
            T dh11 = Operations<T>.Zero;
            T dh12 = Operations<T>.Zero;
            T dh21 = Operations<T>.Zero;
            T dh22 = Operations<T>.Zero;
            T two = Operations<T>.FromInt32(2);
            T temp = Operations<T>.Zero;
            int i = 0;
            int kx = 0;
            int ky = 0;

            var cdx = dx.AsArray1D();
            var incx = dx.Stride;
            var cdy = dy.AsArray1D();
            var incy = dy.Stride;

            int nsteps = 0;
            // dparam[0] is the flag. A flag of -2 means H is the identity, so that case and n <= 0
            // return with nothing changed. temp stays zero throughout and serves as the zero
            // constant in the flag comparisons.
            dflag = dparam[0];
            if (n <= 0 || Operations<T>.EqualTo(Operations<T>.Add(dflag, two), temp))
            {
                return;
            }

            // When both strides are equal and positive, one index serves both vectors, so i steps
            // by incx up to n*incx. The conditional in each loop test always takes its first arm
            // here because incx is positive.
            if (incx == incy && incx > 0)
            {
                nsteps = n * incx;
                // A negative flag uses all of dparam[1..4] as a full matrix. The new x is
                // dparam[1]*x + dparam[3]*y and the new y is dparam[2]*x + dparam[4]*y.
                if (Operations<T>.LessThan(dflag, temp))
                {
                    dh11 = dparam[1];
                    dh21 = dparam[3];
                    dh12 = dparam[2];
                    dh22 = dparam[4];
                    i = 0;
                    while (incx > 0 ? i <= nsteps - 1 : i >= nsteps - 1)
                    {
                        // w and z keep the old pair so both updates use unrotated values.
                        w = cdx[i];
                        z = cdy[i];
                        cdx[i] = Operations<T>.Add(Operations<T>.Multiply(w, dh11), Operations<T>.Multiply(z, dh21));
                        cdy[i] = Operations<T>.Add(Operations<T>.Multiply(w, dh12), Operations<T>.Multiply(z, dh22));
                        i = i + incx;
                    }
                    return;
                }
                // With a zero flag the diagonal entries are implicitly one, so only dparam[2] and
                // dparam[3] are read.
                if (Operations<T>.EqualTo(dflag, temp))
                {
                    dh21 = dparam[3];
                    dh12 = dparam[2];
                    i = 0;
                    while (incx > 0 ? i <= nsteps - 1 : i >= nsteps - 1)
                    {
                        w = cdx[i];
                        z = cdy[i];
                        cdx[i] = Operations<T>.Add(w, Operations<T>.Multiply(z, dh21));
                        cdy[i] = Operations<T>.Add(Operations<T>.Multiply(w, dh12), z);
                        i = i + incx;
                    }
                    return;
                }
                else
                {
                    // With a positive flag the off-diagonals are implicit: the new x is
                    // dparam[1]*x + y and the new y is -x + dparam[4]*y.
                    dh11 = dparam[1];
                    dh22 = dparam[4];
                    i = 0;
                    while (incx > 0 ? i <= nsteps - 1 : i >= nsteps - 1)
                    {
                        w = cdx[i];
                        z = cdy[i];
                        cdx[i] = Operations<T>.Add(Operations<T>.Multiply(w, dh11), z);
                        cdy[i] = Operations<T>.Add(Operations<T>.Negate(w), Operations<T>.Multiply(dh22, z));
                        i = i + incx;
                    }
                    return;
                }
            }
            else
            {
                // Otherwise each vector gets its own offset. A negative stride starts at
                // (n-1)*|inc| and walks toward zero, and the loop counts elements rather than
                // array positions.
                kx = 0;
                ky = 0;
                if (incx < 0)
                {
                    kx = (1 - n) * incx;
                }
                if (incy < 0)
                {
                    ky = (1 - n) * incy;
                }

                if (Operations<T>.LessThan(dflag, temp))
                {
                    dh11 = dparam[1];
                    dh21 = dparam[3];
                    dh12 = dparam[2];
                    dh22 = dparam[4];
                    i = 0;
                    while (i <= n - 1)
                    {
                        w = cdx[kx];
                        z = cdy[ky];
                        cdx[kx] = Operations<T>.Add(Operations<T>.Multiply(w, dh11), Operations<T>.Multiply(z, dh21));
                        cdy[ky] = Operations<T>.Add(Operations<T>.Multiply(w, dh12), Operations<T>.Multiply(z, dh22));
                        kx = kx + incx;
                        ky = ky + incy;
                        i = i + 1;
                    }
                    return;
                }
                if (Operations<T>.EqualTo(dflag, temp))
                {
                    dh21 = dparam[3];
                    dh12 = dparam[2];
                    i = 0;
                    while (i <= n - 1)
                    {
                        w = cdx[kx];
                        z = cdy[ky];
                        cdx[kx] = Operations<T>.Add(w, Operations<T>.Multiply(z, dh21));
                        cdy[ky] = Operations<T>.Add(Operations<T>.Multiply(w, dh12), z);
                        kx = kx + incx;
                        ky = ky + incy;
                        i = i + 1;
                    }
                    return;
                }
                else
                {
                    dh11 = dparam[1];
                    dh22 = dparam[4];
                    i = 0;
                    while (i <= n - 1)
                    {
                        w = cdx[kx];
                        z = cdy[ky];
                        cdx[kx] = Operations<T>.Add(Operations<T>.Multiply(w, dh11), z);
                        cdy[ky] = Operations<T>.Add(Operations<T>.Negate(w), Operations<T>.Multiply(dh22, z));
                        kx = kx + incx;
                        ky = ky + incy;
                        i = i + 1;
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Construct the modified Givens rotation to eliminate the second component of the second vector.
        /// </summary>
        public override void CreateModifiedGivensRotation(ref T dd1, ref T dd2, ref T dx1, T dy1,
            T[] dparam)
        {
            // DROTMG constructs the modified givens transformation matrix H
            // which zeros the second component of the 2-vector (sqrt(D1)*X1, sqrt(D2)*Y1)**T.

            // With DPARAM(1)=DFLAG, H has one of the following forms:

            // DFLAG=-1.D0     DFLAG=0.D0        DFLAG=1.D0     DFLAG=-2.D0

            //   (DH11  DH12)    (1.D0  DH12)    (DH11  1.D0)    (1.D0  0.D0)
            // H=(          )    (          )    (          )    (          )
            //   (DH21  DH22),   (DH21  1.D0),   (-1.D0 DH22),   (0.D0  1.D0).

            // Locally scaled constants
            T w = Operations<T>.Zero;
            T tmp = Operations<T>.Zero;
            T h11 = Operations<T>.Zero;
            T h21 = Operations<T>.Zero;
            T h12 = Operations<T>.Zero;
            T h22 = Operations<T>.Zero;
            T s = Operations<T>.Zero;
            T p2 = Operations<T>.Zero;
            T q2 = Operations<T>.Zero;
            T q1 = Operations<T>.Zero;
            // n is 4096 and n2 is its square, 16777216. Together with gam they bound the range
            // into which dd1 and dd2 are rescaled below; each rescaling pass multiplies or divides
            // a weight by n squared.
            T n = Operations<T>.FromInt32(4096);
            T n2 = Operations<T>.FromInt32(16777216);
            T dflag = Operations<T>.Zero;
            T gam = Operations<T>.FromDouble(5.9604645e-08);
            T gamsq = Operations<T>.FromInt32(2);
            T temp = Operations<T>.Zero;

            // A negative dd1 zeroes the weights, dx1 and all of H, and sets the flag to -1.
            if (Operations<T>.LessThan(dd1, temp))
            {
                // GO ZERO-H-D-AND-DX1..
                dflag = Operations<T>.Negate(Operations<T>.One);
                h11 = temp;
                h21 = temp;
                h12 = temp;
                h22 = temp;

                dd1 = temp;
                dd2 = temp;
                dx1 = temp;
            }
            else
            {

                // CASE-DD1-NONNEGATIVE
                s = Operations<T>.Multiply(dd2, dy1);
                // When dd2*dy1 is zero there is nothing to eliminate. Only dparam[0] is set, to
                // -2, the identity flag that ApplyModifiedGivensRotation skips; dd1, dd2 and dx1
                // keep their values.
                if (Operations<T>.EqualTo(s, temp))
                {
                    dflag = Operations<T>.Negate(gamsq);
                    dparam[0] = dflag;
                    return;
                }
                // q1 = dd1*dx1^2 and q2 = dd2*dy1^2. Comparing their magnitudes chooses which form
                // of H is built.
                p2 = Operations<T>.Multiply(dd1, dx1);
                q2 = Operations<T>.Multiply(s, dy1);
                q1 = Operations<T>.Multiply(p2, dx1);

                // When |q1| > |q2| the flag-zero form is used, with h21 = -dy1/dx1 and h12 =
                // dd2*dy1/(dd1*dx1). w = 1 - h12*h21 rescales the weights and dx1. If w is not
                // positive, the flag stays zero and the weights and dx1 are not changed.
                if (Operations<T>.GreaterThan(Operations<T>.Abs(q1), Operations<T>.Abs(q2)))
                {
                    h21 = Operations<T>.Negate(Operations<T>.Divide(dy1, dx1));
                    h12 = Operations<T>.Divide(s, p2);

                    w = Operations<T>.Subtract(Operations<T>.One, Operations<T>.Multiply(h12, h21));

                    if (Operations<T>.GreaterThan(w, temp))
                    {
                        dflag = temp;
                        dd1 = Operations<T>.Divide(dd1, w);
                        dd2 = Operations<T>.Divide(dd2, w);
                        dx1 = Operations<T>.Multiply(dx1, w);
                    }
                }
                else
                {
                    // q2 can be negative only when dd2 is negative, because dy1 is squared. In
                    // that case all outputs are zeroed with flag -1.
                    if (Operations<T>.LessThan(q2, temp))
                    {
                        // GO-ZERO-H-D-AND-DX1..
                        dflag = Operations<T>.Negate(Operations<T>.One);
                        h11 = temp;
                        h21 = temp;
                        h12 = temp;
                        h22 = temp;

                        dd1 = temp;
                        dd2 = temp;
                        dx1 = temp;
                    }
                    else
                    {
                        // CASE-D1-NONNEGATIVE
                        dflag = Operations<T>.One;
                        h11 = Operations<T>.Divide(p2, s);
                        h22 = Operations<T>.Divide(dx1, dy1);
                        w = Operations<T>.Add(Operations<T>.One, Operations<T>.Multiply(h11, h22));
                        tmp = Operations<T>.Divide(dd2, w);
                        dd2 = Operations<T>.Divide(dd1, w);
                        dd1 = tmp;
                        dx1 = Operations<T>.Multiply(dy1, w);
                    }
                }

                // Rescale DD1 into range
                if (!Operations<T>.EqualTo(dd1, temp))
                {
                    // The loop runs until dd1 lies strictly between gam and n2. Each pass fills in
                    // the implicit unit entries of the flag-zero or flag-one form and switches to
                    // the explicit flag -1 form, because scaling changes those entries. A small
                    // dd1 is then multiplied by n squared while dx1, h11 and h12 are divided by n;
                    // a large dd1 gets the reverse.
                    while (Operations<T>.LessThanOrEqual(dd1, gam) || Operations<T>.GreaterThanOrEqual(dd1, n2))
                    {
                        if (Operations<T>.IsZero(dflag))
                        {
                            h11 = Operations<T>.One;
                            h22 = Operations<T>.One;
                            dflag = Operations<T>.Negate(Operations<T>.One);
                        }
                        else
                        {
                            h21 = Operations<T>.Negate(Operations<T>.One);
                            h12 = Operations<T>.One;
                            dflag = Operations<T>.Negate(Operations<T>.One);
                        }

                        if (Operations<T>.LessThanOrEqual(dd1, gam))
                        {
                            dd1 = Operations<T>.Multiply(dd1, Operations<T>.PowN(n, 2));
                            dx1 = Operations<T>.Divide(dx1, n);
                            h11 = Operations<T>.Divide(h11, n);
                            h12 = Operations<T>.Divide(h12, n);
                        }
                        else
                        {
                            dd1 = Operations<T>.Divide(dd1, Operations<T>.PowN(n, 2));
                            dx1 = Operations<T>.Multiply(dx1, n);
                            h11 = Operations<T>.Multiply(h11, n);
                            h12 = Operations<T>.Multiply(h12, n);
                        }
                    }

                }

                // Rescale DD2 into range
                if (!Operations<T>.EqualTo(dd2, temp))
                {
                    // This loop does the same for dd2 but tests its absolute value, since dd2 can
                    // be negative on the |q1| > |q2| path. It scales the second-row entries h21
                    // and h22 and leaves dx1 alone.
                    while (Operations<T>.LessThanOrEqual(Operations<T>.Abs(dd2), gam) || Operations<T>.GreaterThanOrEqual(Operations<T>.Abs(dd2), n2))
                    {
                        if (Operations<T>.IsZero(dflag))
                        {
                            h11 = Operations<T>.One;
                            h22 = Operations<T>.One;
                            dflag = Operations<T>.Negate(Operations<T>.One);
                        }
                        else
                        {
                            h21 = Operations<T>.Negate(Operations<T>.One);
                            h12 = Operations<T>.One;
                            dflag = Operations<T>.Negate(Operations<T>.One);
                        }

                        if (Operations<T>.LessThanOrEqual(Operations<T>.Abs(dd2), gam))
                        {
                            dd2 = Operations<T>.Multiply(dd2, Operations<T>.PowN(n, 2));
                            h21 = Operations<T>.Divide(h21, n);
                            h22 = Operations<T>.Divide(h22, n);
                        }
                        else
                        {
                            dd2 = Operations<T>.Divide(dd2, Operations<T>.PowN(n, 2));
                            h21 = Operations<T>.Multiply(h21, n);
                            h22 = Operations<T>.Multiply(h22, n);
                        }
                    }
                }
            }

            // Only the entries the chosen form does not leave implicit are written: all four for a
            // negative flag, h21 and h12 into dparam[2] and [3] for zero, and h11 and h22 into
            // dparam[1] and [4] for positive. dparam must hold at least five elements.
            if (Operations<T>.LessThan(dflag, temp))
            {
                dparam[1] = h11;
                dparam[2] = h21;
                dparam[3] = h12;
                dparam[4] = h22;
            }
            else if (Operations<T>.IsZero(dflag))
            {
                dparam[2] = h21;
                dparam[3] = h12;
            }
            else
            {
                dparam[1] = h11;
                dparam[4] = h22;
            }

            dparam[0] = dflag;
        }

        /// <summary>
        /// Computes y := alpha*A*x + beta*y for a symmetric band matrix A of order n with k
        /// off-diagonals. Only the triangle named by uplo is read, from band storage in which
        /// column j of a holds that triangle's part of column j.
        /// </summary>
        public override void BandSymmetricMultiplyAndAddInPlace(MatrixTriangle uplo, int n, int k, T alpha,
            Array2D<T> a, ArraySlice<T> x, T beta, ArraySlice<T> y)
        {
            // DSBMV performs the matrix-vector  operation
            //
            //    y := alpha*A*x + beta*y,
            //
            // where alpha and beta are scalars, x and y are n element vectors and
            // A is an symmetric band matrix  with k superdiagonals.
            // Reference BLAS level2 routine (version 3.7.0).

            T temp1 = Operations<T>.Zero;
            T temp2 = Operations<T>.Zero;
            int i = 0;
            int info = 0;
            int j = 0;
            int ix = 0;
            int iy = 0;
            int jx = 0;
            int jy = 0;
            int kx = 0;
            int ky = 0;
            int kplus1 = 0;
            int l = 0;

            var lda = a.LeadingDimension;

            var cdx = x.AsArray1D();
            var incx = x.Stride;
            var cdy = y.AsArray1D();
            var incy = y.Stride;

            // Test the input parameters.
            info = 0;
            // The checks run in order and only the first failure is recorded. Its code (1, 2, 3,
            // 6, 8 or 11) is passed to ManagedLapack.Xerbla, and the method returns with y
            // untouched. lda must be at least k + 1 because each stored column holds the diagonal
            // plus k off-diagonals.
            if (uplo != MatrixTriangle.Upper
                && uplo != MatrixTriangle.Lower)
            {
                info = 1;
            }
            else if (n < 0)
            {
                info = 2;
            }
            else if (k < 0)
            {
                info = 3;
            }
            else if (lda < k + 1)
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
                ManagedLapack.Xerbla(A.AF.O(491), info);
                return;
            }

            // Quick return if possible
            if (n == 0
                || (Operations<T>.EqualTo(alpha, Operations<T>.Zero) && Operations<T>.EqualTo(beta, Operations<T>.One)))
            {
                // When n is zero, or alpha is zero with beta one, the result equals y, so nothing
                // is done.
                return;
            }

            // Set up the start points in X and Y
            if (incx > 0)
            {
                // kx and ky are one-based start positions and are reduced by one where they are
                // used. For a negative stride the first logical element sits at the far end; for
                // example, n = 4 and incx = -2 give kx = 7, array index 6.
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

            // start the operations. In this version the elements of A are
            // accessed by sequentially with one pass through A.
            // First form y := beta*y
            if (!Operations<T>.EqualTo(beta, Operations<T>.One))
            {
                // y is scaled by beta before any A*x term is added. A contiguous y uses
                // SetToScalar or Dscal on the slice; a strided y is walked from ky - 1.
                if (incy == 1)
                {
                    if (Operations<T>.EqualTo(beta, Operations<T>.Zero))
                    {
                        VectorArrayOperations<T>.SetToScalar(n, Operations<T>.Zero, y);
                    }
                    else
                    {
                        Dscal<T>.Run(n, beta, y);
                    }
                }
                else
                {
                    iy = ky - 1;
                    if (Operations<T>.EqualTo(beta, Operations<T>.Zero))
                    {
                        i = 0;
                        while (i <= n - 1)
                        {
                            cdy[iy] = Operations<T>.Zero;
                            iy = iy + incy;
                            i = i + 1;
                        }
                    }
                    else
                    {
                        i = 0;
                        while (i <= n - 1)
                        {
                            cdy[iy] = Operations<T>.Multiply(beta, cdy[iy]);
                            iy = iy + incy;
                            i = i + 1;
                        }
                    }
                }
            }
            // With alpha zero the result is just beta*y, which is already formed.
            if (Operations<T>.EqualTo(alpha, Operations<T>.Zero))
            {
                return;
            }
            if (uplo == MatrixTriangle.Upper)
            {

                // Form y when upper triangle of A is stored.
                kplus1 = k;
                // In upper band storage, the diagonal of column j sits at row k (held in kplus1)
                // and A(i, j) sits at row k - j + i, which is columnJ[l + i] with l = k - j. i
                // runs from max(0, j - k) to j - 1. Example: k = 2 and j = 4 give l = -2, and i =
                // 2, 3 are read from rows 0 and 1.
                if (incx == 1 && incy == 1)
                {
                    j = 0;
                    while (j <= n - 1)
                    {
                        var columnJ = a.Column(j);
                        temp1 = Operations<T>.Multiply(alpha, cdx[j]);
                        temp2 = Operations<T>.Zero;
                        l = kplus1 - j;
                        i = System.Math.Max(1, j - k + 1) - 1;
                        while (i <= j - 1)
                        {
                            // Each stored off-diagonal is used twice by symmetry. As A(i, j) it
                            // adds temp1 = alpha*x[j] times itself to y[i]. As A(j, i) it
                            // accumulates its product with x[i] into temp2, which is added to y[j]
                            // together with the diagonal term after the loop.
                            cdy[i] = Operations<T>.Add(cdy[i], Operations<T>.Multiply(temp1, columnJ[l + i]));
                            temp2 = Operations<T>.Add(temp2, Operations<T>.Multiply(columnJ[l + i], cdx[i]));
                            i = i + 1;
                        }
                        cdy[j] = Operations<T>.Add(Operations<T>.Add(cdy[j], Operations<T>.Multiply(temp1, a[kplus1, j])),
                            Operations<T>.Multiply(alpha, temp2));
                        j = j + 1;
                    }
                    return;
                }
                // In the strided version, jx and jy track x[j] and y[j]. ix and iy restart for
                // each column at kx - 1 and ky - 1, which point at element max(0, j - k).
                jx = kx - 1;
                jy = ky - 1;
                j = 0;
                while (j <= n - 1)
                {
                    var columnJ = a.Column(j);
                    temp1 = Operations<T>.Multiply(alpha, cdx[jx]);
                    temp2 = Operations<T>.Zero;
                    ix = kx - 1;
                    iy = ky - 1;
                    l = kplus1 - j;
                    i = System.Math.Max(1, j - k + 1) - 1;
                    while (i <= j - 1)
                    {
                        cdy[iy] = Operations<T>.Add(cdy[iy], Operations<T>.Multiply(temp1, columnJ[l + i]));
                        temp2 = Operations<T>.Add(temp2, Operations<T>.Multiply(columnJ[l + i], cdx[ix]));
                        ix = ix + incx;
                        iy = iy + incy;
                        i = i + 1;
                    }
                    cdy[jy] = Operations<T>.Add(Operations<T>.Add(cdy[jy], Operations<T>.Multiply(temp1, a[kplus1, j])),
                        Operations<T>.Multiply(alpha, temp2));
                    jx = jx + incx;
                    jy = jy + incy;
                    // Once j >= k, the first row touched by the next column (j + 1 - k) moves
                    // forward by one, so both start positions advance by one stride.
                    if (j + 1 > k)
                    {
                        kx = kx + incx;
                        ky = ky + incy;
                    }
                    j = j + 1;
                }
                return;
            }

            // Form y when lower triangle of A is stored.
            if (incx == 1 && incy == 1)
            {
                // Lower band storage keeps the diagonal at row 0 and A(i, j) at row i - j (l =
                // -j), for i from j + 1 to min(n - 1, j + k). Example: k = 2 and j = 3 give i = 4,
                // 5 read from rows 1 and 2. The diagonal term is added to y[j] before the loop and
                // the temp2 sum after it.
                j = 0;
                while (j <= n - 1)
                {
                    var columnJ = a.Column(j);
                    temp1 = Operations<T>.Multiply(alpha, cdx[j]);
                    temp2 = Operations<T>.Zero;
                    cdy[j] = Operations<T>.Add(cdy[j], Operations<T>.Multiply(temp1, a[0, j]));
                    l = 1 - j - 1;
                    i = j + 1;
                    while (i <= System.Math.Min(n, j + k + 1) - 1)
                    {
                        cdy[i] = Operations<T>.Add(cdy[i], Operations<T>.Multiply(temp1, columnJ[l + i]));
                        temp2 = Operations<T>.Add(temp2, Operations<T>.Multiply(columnJ[l + i], cdx[i]));
                        i = i + 1;
                    }
                    cdy[j] = Operations<T>.Add(cdy[j], Operations<T>.Multiply(alpha, temp2));
                    j = j + 1;
                }
                return;
            }
            jx = kx - 1;
            jy = ky - 1;
            j = 0;
            while (j <= n - 1)
            {
                var columnJ = a.Column(j);
                temp1 = Operations<T>.Multiply(alpha, cdx[jx]);
                temp2 = Operations<T>.Zero;
                cdy[jy] = Operations<T>.Add(cdy[jy], Operations<T>.Multiply(temp1, a[0, j]));
                l = 1 - j - 1;
                // ix and iy start on x[j] and y[j] and step before each use, so the first element
                // touched is j + 1.
                ix = jx;
                iy = jy;
                i = j + 1;
                while (i <= System.Math.Min(n, j + k + 1) - 1)
                {
                    ix = ix + incx;
                    iy = iy + incy;
                    cdy[iy] = Operations<T>.Add(cdy[iy], Operations<T>.Multiply(temp1, columnJ[l + i]));
                    temp2 = Operations<T>.Add(temp2, Operations<T>.Multiply(columnJ[l + i], cdx[ix]));
                    i = i + 1;
                }
                cdy[jy] = Operations<T>.Add(cdy[jy], Operations<T>.Multiply(alpha, temp2));
                jx = jx + incx;
                jy = jy + incy;
                j = j + 1;
            }
        }

        /// <summary>
        /// Multiplies all elements in an array with a given number.
        /// </summary>
        /// <param name="n">The length of the valid storage region in the array.</param>
        /// <param name="da">A scalar by which the values shall be multiplied.</param>
        /// <param name="dx">The array for which all values shall be multiplied.</param>
        public override void MultiplyInPlace(int n, T da, ArraySlice<T> dx)
        {
            int i = 0;
            int incx = 0;
            int m = 0;
            int mp1 = 0;

            var cdx = dx.AsArray1D();
            incx = dx.Stride;

            // A non-positive n or stride leaves dx unchanged. As a result, the strided branch
            // below only sees incx > 1, and its loop test always takes the first arm.
            if (n <= 0 || incx <= 0)
            {
                return;
            }
            if (incx == 1)
            {

                // code for increment equal to 1
                // clean-up loop

                m = n % 5;
                // Dscal<T>.Run scales the first n % 5 elements. The loop then scales five elements
                // per pass starting at index m, so the remaining count is a multiple of five.
                // Example: n = 12 gives m = 2, then passes at i = 2 and i = 7 cover indices 2 to
                // 11. When n < 5, the method returns after Dscal.
                if (m != 0)
                {
                    Dscal<T>.Run(m, da, dx);
                    i = m;
                    if (n < 5)
                    {
                        return;
                    }
                }
                mp1 = m + 1;
                i = mp1 - 1;
                while (i <= n - 1)
                {
                    cdx[i] = Operations<T>.Multiply(da, cdx[i]);
                    cdx[i + 1] = Operations<T>.Multiply(da, cdx[i + 1]);
                    cdx[i + 2] = Operations<T>.Multiply(da, cdx[i + 2]);
                    cdx[i + 3] = Operations<T>.Multiply(da, cdx[i + 3]);
                    cdx[i + 4] = Operations<T>.Multiply(da, cdx[i + 4]);
                    i = i + 5;
                }
            }
            else
            {

                // code for increment not equal to 1
                int nsteps = 0;
                // nsteps = n*incx is the bound on array positions. i visits 0, incx, 2*incx and so
                // on, so exactly n elements are scaled.
                nsteps = n * incx;
                i = 0;
                while (incx > 0 ? i <= nsteps - 1 : i >= nsteps - 1)
                {
                    cdx[i] = Operations<T>.Multiply(da, cdx[i]);
                    i = i + incx;
                }
            }
        }
    }
}
