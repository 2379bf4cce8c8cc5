/*
 * Implements, over generic complex vectors, the BLAS level 1 routines (one-norm sum, Euclidean
 * norm, index of largest element, axpy, copy, dot products, plane rotation, scaling) and the level
 * 2 band matrix-vector product. Each routine takes the backing array from AsArray1D and the step
 * from Stride, indexes it directly, and does all arithmetic through Operations<T> or
 * Operations<Complex<T>>. Several routines hand the case where every stride is 1 to helpers in
 * A.SE<T> or VJB and use an explicit index walk otherwise. In that walk, for the routines that
 * accept negative strides, a negative stride starts at (-n+1)*inc and steps back toward 0. No
 * state is kept between calls, so the routines can be called in any order.
 */
using Extreme.Collections;

namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    public partial class GenericLinearAlgebraOperations<T> : LinearAlgebraOperations<T>
    {
        #region Blas Level 1 operations

        public GenericLinearAlgebraOperations() { }

        #region blasT ASUM family

        /// <summary>
        /// Sums ComplexOneNorm over the n elements taken at the slice's stride. When n &lt;= 0 or
        /// the stride is not positive it returns zero, so a negative stride gives zero rather than
        /// a reversed walk. With stride 1 it reads ZX_[0] to ZX_[n-1].
        /// </summary>
        public override T RealOneNorm(int n, ArraySlice<Complex<T>> zx)
        {
            T IX = Operations<T>.Zero;
            T STEMP = Operations<T>.Zero;
            int I = 0;
            int NINCX = 0;

            var ZX_ = zx.AsArray1D();
            int INCX = zx.Stride;

            ////     takes the sum of the absolute values.
            IX = Operations<T>.Zero;
            STEMP = Operations<T>.Zero;
            if (n <= 0 || INCX <= 0)
            {
                return IX;
            }
            else
            {
                if (INCX == 1)
                {
                    ////     code for increment equal to 1
                    for (I = 0; I < n; I++)
                    {
                        STEMP = Operations<T>.Add(STEMP, ComplexOneNorm(ZX_[I]));
                    }
                }
                else
                {
                    ////     code for increment not equal to 1
                    NINCX = n * INCX;
                    for (I = 0; INCX < 0 ? I >= NINCX - 1 : I <= NINCX - 1; I += INCX)
                    {
                        STEMP = Operations<T>.Add(STEMP, ComplexOneNorm(ZX_[I]));
                    }
                }

                IX = STEMP;
                return IX;
            }
        }

        #endregion

        #region blasT NRM2 family

        /// <summary>
        /// Computes the Euclidean norm by a scaled sum of squares, treating each real and imaginary
        /// part as its own entry and skipping zero parts. The loop keeps norm squared equal to
        /// SCALE^2 * SSQ, where SCALE is the largest absolute part seen so far. Because of this, no
        /// part is squared directly, only ratios of at most 1. The function returns zero when n
        /// &lt; 1 or the stride is below 1.
        /// </summary>
        public override T TwoNorm(int n, ArraySlice<Complex<T>> x)
        {
            T functionResult = Operations<T>.Zero;
            T NORM = Operations<T>.Zero;
            T SCALE = Operations<T>.Zero;
            T SSQ = Operations<T>.Zero;
            T TEMP = Operations<T>.Zero;
            int IX = 0;

            var ZX_ = x.AsArray1D();
            int INCX = x.Stride;

            ////     DZNRM2 returns the euclidean norm of a vector via the function
            ////     name, so that
            ////        DZNRM2 := sqrt( conjg( x' )*x )

            if (n < 1 || INCX < 1)
            {
                NORM = Operations<T>.Zero;
            }
            else
            {
                SCALE = Operations<T>.Zero;
                // Starting with SCALE = 0 and SSQ = 1 sends the first nonzero part into the
                // rescale branch, giving SSQ = 1 + 1*0 = 1 with SCALE set to that part. If every
                // part is zero, the result is 0 * sqrt(1) = 0.
                SSQ = Operations<T>.One;
                ////       The following loop is equivalent to this call to the LAPACK
                ////       auxiliary routine:
                ////       CALL ZLASSQ( N, X, INCX, SCALE, SSQ )
                ////
                for (IX = 0; INCX < 0 ? IX >= (n - 1) * INCX : IX <= (n - 1) * INCX; IX += INCX)
                {
                    if (!Operations<T>.IsZero(ZX_[IX].Re))
                    {
                        TEMP = Operations<T>.Abs(ZX_[IX].Re);
                        // When a larger part arrives, the sum so far is rescaled to the new SCALE
                        // and 1 is added for the new part. For the single element 3+4i: the real
                        // part gives SCALE=3, SSQ=1; the imaginary part gives SSQ = 1 + (3/4)^2 =
                        // 1.5625 and SCALE=4, so NORM = 4 * 1.25 = 5.
                        if (Operations<T>.LessThan(SCALE, TEMP))
                        {
                            SSQ = Operations<T>.Add(Operations<T>.One, Operations<T>.Multiply(SSQ, Operations<T>.PowN(Operations<T>.Divide(SCALE, TEMP), 2)));
                            SCALE = TEMP;
                        }
                        else
                        {
                            // Here SCALE is at least TEMP, which is nonzero, so the divisor is
                            // never zero and the ratio is at most 1.
                            SSQ = Operations<T>.Add(SSQ, Operations<T>.PowN(Operations<T>.Divide(TEMP, SCALE), 2));
                        }
                    }
                    if (!Operations<T>.IsZero(ZX_[IX].Im))
                    {
                        TEMP = Operations<T>.Abs(ZX_[IX].Im);
                        if (Operations<T>.LessThan(SCALE, TEMP))
                        {
                            SSQ = Operations<T>.Add(Operations<T>.One, Operations<T>.Multiply(SSQ, Operations<T>.PowN(Operations<T>.Divide(SCALE, TEMP), 2)));
                            SCALE = TEMP;
                        }
                        else
                        {
                            SSQ = Operations<T>.Add(SSQ, Operations<T>.PowN(Operations<T>.Divide(TEMP, SCALE), 2));
                        }
                    }
                }
                NORM = Operations<T>.Multiply(SCALE, Operations<T>.Sqrt(SSQ));
            }

            functionResult = NORM;
            return functionResult;
        }

        #endregion

        #region blasI AMAX
        /// <summary>
        /// Returns the zero-based index of the first element with the largest ComplexOneNorm. It
        /// returns -1 when n &lt; 1 or the stride is not positive, and returns 0 for n == 1 without
        /// reading the data. The comparison is strict, so ties keep the earliest index: values 2,
        /// 5, 5 give 1.
        /// </summary>
        public override int AbsoluteMaxIndex(int n, ArraySlice<Complex<T>> zx)
        {
            int functionResult = 0;
            T TEMAX = Operations<T>.Zero;
            int I = 0;
            int IX = 0;

            var ZX_ = zx.AsArray1D();
            int INCX = zx.Stride;

            functionResult = -1;
            if (n < 1 || INCX <= 0)
            {
                return functionResult;
            }
            functionResult = 0;
            if (n == 1)
            {
                return functionResult;
            }

            if (INCX == 1)
            {
                //code for increment equal to 1
                TEMAX = ComplexOneNorm(ZX_[0]);

                for (I = 1; I < n; I++)
                {
                    if (Operations<T>.GreaterThan(ComplexOneNorm(ZX_[I]), TEMAX))
                    {
                        functionResult = I;
                        TEMAX = ComplexOneNorm(ZX_[I]);
                    }
                }

                return functionResult;
            }
            else
            {
                //code for increment not equal to 1;
                IX = 0;
                TEMAX = ComplexOneNorm(ZX_[0]);

                IX += INCX;
                for (I = 1; I < n; I++)
                {
                    // The strided path casts both values to Complex<T> and compares them with
                    // Operations<Complex<T>>.Compare, whereas the unit path uses
                    // Operations<T>.GreaterThan. A result above zero counts as a new maximum.
                    if (Operations<Complex<T>>.Compare((Complex<T>)ComplexOneNorm(ZX_[IX]), (Complex<T>)TEMAX) > 0)
                    {
                        functionResult = I;
                        TEMAX = ComplexOneNorm(ZX_[IX]);
                    }
                    IX += INCX;
                }
                return functionResult;
            }
        }
        #endregion

        #region blasT AXPY

        /// <summary>
        /// Computes y := za*x + y over n elements in place, leaving x unchanged. It returns with y
        /// untouched when n &lt;= 0 or when ComplexOneNorm(za) is zero.
        /// </summary>
        public override void MultiplyAndAddInPlace(int n, Complex<T> za, ArraySlice<Complex<T>> zx,
                ArraySlice<Complex<T>> zy)
        {
            int I;
            int IX;
            int IY;

            var ZX_ = zx.AsArray1D();
            int INCX = zx.Stride;

            var ZY_ = zy.AsArray1D();
            int INCY = zy.Stride;

            if (n <= 0)
            {
                return;
            }
            if (Operations<T>.IsZero(ComplexOneNorm(za)))
            {
                return;
            }
            if ((INCX == 1) & (INCY == 1))
            {
                // When both strides are 1 the work goes to A.SE<T>.V with n, zy, za and zx, and
                // the method returns without running the loop below.
                A.SE<T>.V(n, zy, za, zx);
                I = n;
                return;
            }

            //        code for unequal increments or equal increments
            //          not equal to 1
            IX = 0;
            IY = 0;
            // A negative stride walks its vector from the far end. For n=3 and INCX=-2, IX starts
            // at 4 and visits 4, 2, 0, so the last array position read holds element 0. A zero
            // stride is not rejected; the index then stays on one element for all n steps.
            if (INCX < 0)
            {
                IX = (-n + 1) * INCX;
            }
            if (INCY < 0)
            {
                IY = (-n + 1) * INCY;
            }

            for (I = 0; I < n; I++)
            {
                ZY_[IY] = Operations<Complex<T>>.Add(ZY_[IY], Operations<Complex<T>>.Multiply(za, ZX_[IX]));
                IX += INCX;
                IY += INCY;
            }
        }
        #endregion

        #region blasT COPY

        /// <summary>
        /// Copies n elements of x into y, following each slice's stride. It does nothing when n
        /// &lt;= 0, and when both strides are 1 the copy goes to VJB&lt;Complex&lt;T&gt;&gt;.Z.
        /// </summary>
        public override void Copy(int n, ArraySlice<Complex<T>> zx, ArraySlice<Complex<T>> zy)
        {
            int I;
            int IX;
            int IY;

            var ZX_ = zx.AsArray1D();
            int INCX = zx.Stride;

            var ZY_ = zy.AsArray1D();
            int INCY = zy.Stride;

            if (n <= 0)
            {
                return;
            }
            if (INCX == 1 && INCY == 1)
            {
                Extreme.VJB<Complex<T>>.Z(n, zx, zy);
                I = n;
                return;
            }

            //        code for unequal increments or equal increments
            //          not equal to 1
            IX = 0;
            IY = 0;
            if (INCX < 0)
            {
                IX = (-n + 1) * INCX;
            }
            // The start offsets match those in MultiplyAndAddInPlace, so reversing only one stride
            // copies in reverse order. With x stride 1, y stride -1 and n=3, x[0] goes to y[2],
            // x[1] to y[1] and x[2] to y[0].
            if (INCY < 0)
            {
                IY = (-n + 1) * INCY;
            }

            for (I = 0; I < n; I++)
            {
                ZY_[IY] = ZX_[IX];
                IX += INCX;
                IY += INCY;
            }
        }
        #endregion

        #region blasT DOTC

        /// <summary>
        /// Accumulates the sum into DOTC, starting from zero, and returns zero when n &lt;= 0. When
        /// both strides are 1 the sum comes from A.SE&lt;T&gt;.AB(n, zx, zy) and is added to that
        /// zero.
        /// </summary>
        public override Complex<T> ConjugateDotProduct(int n, ArraySlice<Complex<T>> zx, ArraySlice<Complex<T>> zy)
        {
            Complex<T> functionResult = Complex<T>.Zero;
            Complex<T> DOTC = Complex<T>.Zero;
            int I = 0;
            int IX = 0;
            int IY = 0;

            var ZX_ = zx.AsArray1D();
            int INCX = zx.Stride;

            var ZY_ = zy.AsArray1D();
            int INCY = zy.Stride;

            ////     forms the dot product of two vectors, conjugating the first.
            DOTC = Complex<T>.Zero;
            functionResult = Complex<T>.Zero;
            if (n <= 0)
            {
                return functionResult;
            }
            if (INCX == 1 && INCY == 1)
            {
                DOTC = Operations<Complex<T>>.Add(DOTC, A.SE<T>.AB(n, zx, zy));
                I = n;
            }
            else
            {
                ////        code for unequal increments or equal increments
                ////          not equal to 1
                IX = 0;
                IY = 0;
                // The start offsets for negative strides follow the same rule as
                // MultiplyAndAddInPlace, so elements are paired by logical position and not by
                // array index.
                if (INCX < 0)
                {
                    IX = (-n + 1) * INCX;
                }
                if (INCY < 0)
                {
                    IY = (-n + 1) * INCY;
                }
                for (I = 0; I < n; I++)
                {
                    // ZX_ is passed first to ConjugateMultiply; swapping the arguments would
                    // change which vector is conjugated.
                    DOTC = Operations<Complex<T>>.Add(DOTC,
                        Operations<Complex<T>>.ConjugateMultiply(ZX_[IX], ZY_[IY]));
                    IX += INCX;
                    IY += INCY;
                }
            }
            functionResult = DOTC;
            return functionResult;

        }

        #endregion

        #region blasT DOTU

        /// <summary>
        /// Has the same structure as ConjugateDotProduct but forms the plain sum of x_i*y_i with no
        /// conjugation. When both strides are 1 the sum comes from A.SE&lt;T&gt;.V(n, zx, zy).
        /// </summary>
        public override Complex<T> DotProduct(int n, ArraySlice<Complex<T>> zx, ArraySlice<Complex<T>> zy)
        {
            Complex<T> functionResult = Complex<T>.Zero;
            Complex<T> DOTU = Complex<T>.Zero;
            int I = 0;
            int IX = 0;
            int IY = 0;

            var ZX_ = zx.AsArray1D();
            int INCX = zx.Stride;

            var ZY_ = zy.AsArray1D();
            int INCY = zy.Stride;

            ////     forms the dot product of two vectors.

            DOTU = Complex<T>.Zero;
            functionResult = Complex<T>.Zero;
            if (n <= 0)
            {
                return functionResult;
            }
            if (INCX == 1 && INCY == 1)
            {
                DOTU = Operations<Complex<T>>.Add(DOTU, A.SE<T>.V(n, zx, zy));
                I = n;
            }
            else
            {
                ////        code for unequal increments or equal increments
                ////          not equal to 1
                IX = 0;
                IY = 0;
                if (INCX < 0)
                {
                    IX = (-n + 1) * INCX;
                }
                if (INCY < 0)
                {
                    IY = (-n + 1) * INCY;
                }
                // The bound I <= n - 1 gives the same n steps as I < n in the sibling routines.
                for (I = 0; I <= n - 1; I++)
                {
                    DOTU = Operations<Complex<T>>.Add(DOTU, Operations<Complex<T>>.Multiply(ZX_[IX], ZY_[IY]));
                    IX += INCX;
                    IY += INCY;
                }
            }

            functionResult = DOTU;
            return functionResult;
        }
        #endregion

        #region blasT_ROT
        /// <summary>
        /// Applies a plane rotation with real c and s to the paired elements, in place: x' = c*x +
        /// s*y and y' = c*y - s*x. Both c and s are cast to Complex&lt;T&gt; for the products. For
        /// example, c=0 and s=1 give x' = y and y' = -x. The values of c and s are not checked
        /// against each other. Nothing happens when n &lt;= 0.
        /// </summary>
        public override void Rotate(int n, ArraySlice<Complex<T>> cx, ArraySlice<Complex<T>> cy, T c, T s)
        {
            int I = 0;
            int IX = 0;
            int IY = 0;
            Complex<T> CTEMP = Complex<T>.Zero;

            const int STRIDE = 1;
            var CX_ = cx.AsArray1D();
            int INCX = cx.Stride;

            var CY_ = cy.AsArray1D();
            int INCY = cy.Stride;

            if (n <= 0)
            {
                return;
            }

            // The direct-index loop runs only when both strides are 1. Any other pair, including
            // negative strides, takes the general loop below.
            if (INCX == STRIDE)
            {
                if (INCY == STRIDE)
                {
                    for (I = 0; I < n; I++)
                    {
                        // CTEMP holds the new x until y is updated, because the formula for y
                        // needs the old x. Writing CX_[I] first would feed the rotated value into
                        // y.
                        CTEMP = Operations<Complex<T>>.Add(Operations<Complex<T>>.Multiply((Complex<T>)c, CX_[I]), Operations<Complex<T>>.Multiply((Complex<T>)s, CY_[I]));
                        CY_[I] = Operations<Complex<T>>.Subtract(Operations<Complex<T>>.Multiply((Complex<T>)c, CY_[I]), Operations<Complex<T>>.Multiply((Complex<T>)s, CX_[I]));
                        CX_[I] = CTEMP;
                    }
                    return;
                }
            }

            IX = 0;
            IY = 0;
            if (INCX < 0)
            {
                IX = (-n + 1) * INCX;
            }
            if (INCY < 0)
            {
                IY = (-n + 1) * INCY;
            }
            for (I = 0; I < n; I++)
            {
                CTEMP = Operations<Complex<T>>.Add(Operations<Complex<T>>.Multiply((Complex<T>)c, CX_[IX]), Operations<Complex<T>>.Multiply((Complex<T>)s, CY_[IY]));
                CY_[IY] = Operations<Complex<T>>.Subtract(Operations<Complex<T>>.Multiply((Complex<T>)c, CY_[IY]), Operations<Complex<T>>.Multiply((Complex<T>)s, CX_[IX]));
                CX_[IX] = CTEMP;
                IX += INCX;
                IY += INCY;
            }
            return;

        }
        #endregion

        #region blasT_SCAL

        /// <summary>
        /// Multiplies each of n elements by a Complex&lt;T&gt; built from the real da. Nothing
        /// changes when n &lt;= 0 or when the stride is not positive. When the stride is 1 the work
        /// goes to A.SE&lt;T&gt;.O.
        /// </summary>
        public override void MultiplyInPlace(int n, T da, ArraySlice<Complex<T>> zx)
        {
            int I;
            int NINCX;

            var ZX_ = zx.AsArray1D();
            int INCX = zx.Stride;

            const int STRIDE = 1;

            if (n <= 0 || INCX <= 0)
            {
                return;
            }
            if (INCX == STRIDE)
            {
                A.SE<T>.O(n, new Complex<T>(da), zx);
                I = n;
                return;
            }

            //        Code for increment not equal to 1

            NINCX = n * INCX;
            // As in RealOneNorm, n=3 and INCX=2 visit I = 0, 2, 4.
            for (I = 0; INCX < 0 ? I >= NINCX - 1 : I <= NINCX - 1; I += INCX)
            {
                ZX_[I] = Operations<Complex<T>>.Multiply(new Complex<T>(da), ZX_[I]);
            }
        }
        #endregion

        #endregion

        #region Blas Level 2 operations
        #region blasZ GBMV

        /// <summary>
        /// Computes y := alpha*op(A)*x + beta*y, where op is A, its transpose or its conjugate
        /// transpose. A is an m-by-n band matrix with kl subdiagonals and ku superdiagonals held in
        /// band storage. The arguments are checked first, then y is scaled by beta, then a single
        /// pass is made over the band part of each column. Lengths and start points are worked out
        /// one-based, as KX and KY, and one is subtracted before indexing.
        /// </summary>
        public override void BandMultiplyAndAddInPlace(TransposeOperation trans, int m, int n, int kl, int ku, Complex<T> alpha,
            Array2D<Complex<T>> a, ArraySlice<Complex<T>> x, Complex<T> beta, ArraySlice<Complex<T>> y)
        {
            Complex<T> TEMP = Complex<T>.Zero;
            int I = 0;
            int INFO = 0;
            int IX = 0;
            int IY = 0;
            int J = 0;
            int JX = 0;
            int JY = 0;
            int KUP1 = 0;
            int KX = 0;
            int KY = 0;
            int LENX = 0;
            int LENY = 0;
            bool NOCONJ = false;

            int LDA = a.LeadingDimension;

            var Z_ = x.AsArray1D();
            int INCX = x.Stride;

            var Y_ = y.AsArray1D();
            int INCY = y.Stride;

            //     Test the input parameters.

            INFO = 0;
            // The INFO codes number the failing argument in the thirteen-argument order trans, m,
            // n, kl, ku, alpha, a, lda, x, incx, beta, y, incy. They therefore do not match this
            // method's own parameter positions.
            if (!(trans == TransposeOperation.None || trans == TransposeOperation.Transpose || trans == TransposeOperation.ConjugateTranspose))
            {
                INFO = 1;
            }
            else if (m < 0)
            {
                INFO = 2;
            }
            else if (n < 0)
            {
                INFO = 3;
            }
            else if (kl < 0)
            {
                INFO = 4;
            }
            else if (ku < 0)
            {
                INFO = 5;
            }
            else if (LDA < (kl + ku + 1))
            {
                INFO = 8;
            }
            else if (INCX == 0)
            {
                INFO = 10;
            }
            else if (INCY == 0)
            {
                INFO = 13;
            }
            // Any failed check is passed to ManagedLapack.GG together with the code, and the
            // method returns without touching y.
            if (INFO != 0)
            {
                ManagedLapack.GG(A.AF.O(46), INFO);
                return;
            }


            // c     Quick return if possible.
            if ((m == 0) | (n == 0) |
                    (object.Equals(alpha, Complex<T>.Zero) &
                        object.Equals(beta, Complex<T>.One)))
            {
                // This return is reached when m or n is zero, or when alpha is zero and beta is
                // one. The tests use object.Equals on Complex<T> values, and the non-short-circuit
                // | and & mean every operand is evaluated.
                return;
            }

            //     Set NOCONJ = TRUE if we are multiplying by the transpose.
            NOCONJ = trans == TransposeOperation.Transpose;

            //     Set LENX and LENY, the lengths of the vectors x and y, and set
            //     up the start points in X and Y.
            if (trans == TransposeOperation.None)
            {
                LENX = n;
                LENY = m;
            }
            else
            {
                LENX = m;
                LENY = n;
            }
            if (INCX > 0)
            {
                KX = 1;
            }
            else
            {
                // For a negative stride the one-based start is at the far end. LENX=4 and INCX=-2
                // give KX = 1 + 6 = 7, a zero-based start of 6, and the positions 6, 4, 2, 0.
                KX = 1 - (LENX - 1) * INCX;
            }

            if (INCY > 0)
            {
                KY = 1;
            }
            else
            {
                KY = 1 - (LENY - 1) * INCY;
            }

            //     Start the operations.  In this version the elements of A are
            //     accessed sequentially with one pass through the band part of A.

            //     First form  y := beta*y.

            if (!object.Equals(beta, Complex<T>.One))
            {
                if (INCY == 1)
                {
                    // A zero beta writes zeros rather than multiplying, so whatever y held before
                    // is discarded. With stride 1 this goes to VJB<Complex<T>>.O, and any other
                    // beta goes to A.SE<T>.O.
                    if (object.Equals(beta, Complex<T>.Zero))
                    {
                        VJB<Complex<T>>.O(LENY, Complex<T>.Zero, y);
                        I = LENY;
                    }
                    else
                    {
                        A.SE<T>.O(LENY, beta, y);
                        I = LENY;
                    }
                }
                else
                {
                    // The strided scaling starts at KY - 1, which is the far end of y when INCY is
                    // negative.
                    IY = KY - 1;
                    if (object.Equals(beta, Complex<T>.Zero))
                    {
                        for (I = 0; I < LENY; I++)
                        {
                            Y_[IY] = Complex<T>.Zero;
                            IY += INCY;
                        }
                    }
                    else
                    {
                        for (I = 0; I < LENY; I++)
                        {
                            Y_[IY] = Operations<Complex<T>>.Multiply(beta, Y_[IY]);
                            IY += INCY;
                        }
                    }
                }
            }

            // After the scaling step, a zero alpha leaves y equal to beta*y.
            if (object.Equals(alpha, Complex<T>.Zero))
            {
                return;
            }
            // In band storage, element A(i,j) sits in column j of a at row ku + i - j, which the
            // loops write as acol[K + I] with K = ku - J. For ku=1 and J=2, K is -1, so rows
            // I=1..3 map to acol[0..2] and the diagonal A(2,2) lands at acol[1], row ku.
            KUP1 = ku + 1;
            if (trans == TransposeOperation.None)
            {
                //        Form  y := alpha*A*x + y.
                JX = KX - 1;
                // With INCY equal to 1, KY is 1, so y is indexed directly from array position 0.
                if (INCY == 1)
                {
                    for (J = 0; J < n; J++)
                    {
                        Array1D<Complex<T>> acol = a.Column(J);
                        // A column whose x entry is zero adds nothing to y and is skipped.
                        if (!object.Equals(Z_[JX], Complex<T>.Zero))
                        {
                            TEMP = Operations<Complex<T>>.Multiply(alpha, Z_[JX]);

                            var K = KUP1 - J - 1;
                            for (I = System.Math.Max(1, J - ku + 1) - 1; I < System.Math.Min(m, J + kl + 1); I++)
                            {
                                Y_[I] = Operations<Complex<T>>.Add(Y_[I], Operations<Complex<T>>.Multiply(TEMP, acol[K + I]));
                            }
                        }

                        JX += INCX;
                    }
                }
                else
                {
                    for (J = 0; J < n; J++)
                    {
                        Array1D<Complex<T>> acol = a.Column(J);
                        if (!object.Equals(Z_[JX], Complex<T>.Zero))
                        {
                            TEMP = Operations<Complex<T>>.Multiply(alpha, (Z_[JX]));

                            IY = KY - 1;
                            var K = KUP1 - J - 1;
                            for (I = System.Math.Max(1, J - ku + 1) - 1; I < System.Math.Min(m, J + kl + 1); I++)
                            {
                                Y_[IY] = Operations<Complex<T>>.Add(Y_[IY], Operations<Complex<T>>.Multiply(TEMP, acol[K + I]));
                                IY += INCY;
                            }
                        }

                        JX += INCX;
                        // Once J reaches ku, each column's first band row is one lower than the
                        // previous column's, so the y start moves one stride. With ku=1, columns 0
                        // and 1 both start at row 0 and column 2 starts at row 1.
                        if (J + 1 > ku)
                        {
                            KY += INCY;
                        }
                    }
                }
            }
            else
            {
                //        Form  y := alpha*A'*x + y  or  y := alpha*conjg( A')*x + y.

                JY = KY - 1;
                // Each y_j gains alpha times the dot product of the band part of column J with the
                // matching entries of x. With INCX equal to 1, x is read directly as Z_[I].
                if (INCX == 1)
                {
                    for (J = 0; J < n; J++)
                    {
                        Array1D<Complex<T>> acol = a.Column(J);
                        TEMP = Complex<T>.Zero;
                        var K = KUP1 - J - 1;
                        // NOCONJ is true only for Transpose, so ConjugateTranspose takes the
                        // ConjugateMultiply loop, with the matrix entry passed as the first
                        // argument.
                        if (NOCONJ)
                        {
                            for (I = System.Math.Max(1, J - ku + 1) - 1; I < System.Math.Min(m, J + kl + 1); I++)
                            {
                                TEMP = Operations<Complex<T>>.Add(TEMP, Operations<Complex<T>>.Multiply(acol[K + I], Z_[I]));
                            }
                        }
                        else
                        {
                            for (I = System.Math.Max(1, J - ku + 1) - 1; I < System.Math.Min(m, J + kl + 1); I++)
                            {
                                TEMP = Operations<Complex<T>>.Add(TEMP, Operations<Complex<T>>.ConjugateMultiply(acol[K + I], Z_[I]));
                            }
                        }

                        Y_[JY] = Operations<Complex<T>>.Add(Y_[JY], Operations<Complex<T>>.Multiply(alpha, TEMP));
                        JY += INCY;
                    }
                }
                else
                {
                    for (J = 0; J < n; J++)
                    {
                        Array1D<Complex<T>> acol = a.Column(J);
                        TEMP = Complex<T>.Zero;
                        // IX restarts at KX - 1 for each column, and KX advances one stride after
                        // column J once J reaches ku, mirroring KY in the no-transpose branch.
                        IX = KX - 1;
                        var K = KUP1 - J - 1;
                        if (NOCONJ)
                        {
                            for (I = System.Math.Max(1, J - ku + 1) - 1; I < System.Math.Min(m, J + kl + 1); I++)
                            {
                                TEMP = Operations<Complex<T>>.Add(TEMP, Operations<Complex<T>>.Multiply(acol[K + I], Z_[IX]));
                                IX += INCX;
                            }
                        }
                        else
                        {
                            for (I = System.Math.Max(1, J - ku + 1) - 1; I < System.Math.Min(m, J + kl + 1); I++)
                            {
                                TEMP = Operations<Complex<T>>.Add(TEMP, Operations<Complex<T>>.ConjugateMultiply(acol[K + I], Z_[IX]));
                                IX += INCX;
                            }
                        }

                        Y_[JY] = Operations<Complex<T>>.Add(Y_[JY], Operations<Complex<T>>.Multiply(alpha, TEMP));
                        JY += INCY;
                        if (J + 1 > ku)
                        {
                            KX += INCX;
                        }
                    }
                }
            }
        }

        #endregion
        #endregion
    }
}
