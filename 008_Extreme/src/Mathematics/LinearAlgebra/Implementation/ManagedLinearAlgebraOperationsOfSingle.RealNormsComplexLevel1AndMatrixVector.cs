/*
 * Supplies the single-precision operations class with complex vector kernels, complex general,
 * triangular and Hermitian matrix-vector products, triangular solves, and two matrix norms
 * returning float. Most vector routines return at once when n is zero or negative. They then hand
 * the matching etb routine either an Array1D view of each slice, when every stride involved is 1,
 * or the strided ArraySlice itself. ComplexOneNorm, the sum of the absolute real and imaginary
 * parts, is the magnitude used by RealOneNorm and AbsoluteMaxIndex and by the zero test in the
 * vector MultiplyAndAddInPlace. The triangular product and solve entry points only pick one of
 * four static helpers each, and every helper overwrites x in place. Each helper therefore walks A
 * in the direction that keeps the x entries it still needs available.
 */
using System;
using Extreme;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.Generic;
using Extreme.Collections;
using fub = Extreme.FUB;
using etb = Extreme.ETB;

namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    /// <summary>
    /// Implements linear algebra operations on vectors and matrices using managed
    /// algorithms.
    /// </summary>
    public partial class ManagedLinearAlgebraOperationsOfSingle : LinearAlgebraOperations<float>
    {
        #region Overriden methods

        /// <summary>
        /// A work buffer is allocated only for the infinity norm, sized to m but at least one
        /// element, so a matrix with zero rows still gets a real array. For every other norm null
        /// is passed to fub.O along with the triangle, diagonal kind and dimensions.
        /// </summary>
        public override float TriangularMatrixNorm(MatrixNorm norm, MatrixTriangle storedTriangle, MatrixDiagonal diag, int m, int n, Array2D<float> a)
        {
            Array1D<float> work = null;
            if (norm == MatrixNorm.InfinityNorm)
            {
                work = new Array1D<float>(Math.Max(m, 1));
            }
            return fub.O(norm, storedTriangle, diag, m, n, a, work);
        }

        /// <summary>
        /// Same pattern as TriangularMatrixNorm, except that both the infinity and one norms get a
        /// work buffer of max(n, 1) elements; any other norm passes null.
        /// </summary>
        public override float SymmetricMatrixNorm(MatrixNorm norm, MatrixTriangle storedTriangle, int n, Array2D<float> a)
        {
            Array1D<float> work = null;
            if (norm == MatrixNorm.InfinityNorm || norm == MatrixNorm.OneNorm)
            {
                work = new Array1D<float>(Math.Max(n, 1));
            }
            return fub.O(norm, storedTriangle, n, a, work);
        }

        /// <summary>
        /// Returns |Re| + |Im|, not the modulus: for 3 - 4i this gives 7 rather than 5.
        /// RealOneNorm, AbsoluteMaxIndex and the zero test in MultiplyAndAddInPlace all rank or
        /// test values by this measure.
        /// </summary>
        public override float ComplexOneNorm(Complex<float> z)
        {
            return (float)Math.Abs(z.Re) + (float)Math.Abs(z.Im);
        }

        /// <summary>
        /// Nonpositive n leaves x untouched. With unit stride, x is turned into an Array1D view by
        /// AsArray1D and passed to etb.zscal with n and a; any other stride passes the slice itself
        /// to the ArraySlice overload.
        /// </summary>
        public override void MultiplyInPlace(int n, Complex<float> a, ArraySlice<Complex<float>> x)
        {
            if (n <= 0) return;
            if (x.Stride == 1)
            {
                Array1D<Complex<float>> xArr = x.AsArray1D();
                etb.zscal(n, a, xArr);

            }
            else
            {
                etb.zscal(n, a, x);
            }
        }
        /// <summary>
        /// Real-scalar variant: da goes through the explicit Complex&lt;float&gt; cast and takes
        /// the same two paths as the complex overload. The one difference is that the unit-stride
        /// view is built directly from x.Values starting at x.Offset rather than through AsArray1D.
        /// </summary>
        public override void MultiplyInPlace(int n, float da, ArraySlice<Complex<float>> x)
        {
            if (n <= 0) return;
            if (x.Stride == 1)
            {
                var xArr = new Array1D<Complex<float>>(x.Values, x.Offset);
                etb.zscal(n, (Complex<float>)da, xArr);
            }
            else
            {
                etb.zscal(n, (Complex<float>)da, x);
            }
        }

        /// <summary>
        /// Returns early for nonpositive n and for a zero scalar, detected as ComplexOneNorm(a) ==
        /// 0, which holds only when both parts are zero; y is then left unchanged. The argument
        /// order passed to etb.zaxpy is y first, then the scalar, then x, on both the contiguous
        /// and the strided path.
        /// </summary>
        public override void MultiplyAndAddInPlace(int n, Complex<float> a, ArraySlice<Complex<float>> x, ArraySlice<Complex<float>> y)
        {
            if (n <= 0) return;
            if (this.ComplexOneNorm(a) == 0) return;

            // Initialize increment values
            int incx = x.Stride;
            int incy = y.Stride;
            // Both strides must be 1 for the Array1D path; if either one is not, both slices go to
            // the strided overload.
            if (incx == 1 && incy == 1)
            {
                Array1D<Complex<float>> xArr = x.AsArray1D();
                Array1D<Complex<float>> yArr = y.AsArray1D();
                etb.zaxpy(n, yArr, a, xArr);
            }
            else
            {
                etb.zaxpy(n, y, a, x);
            }
        }

        /// <summary>
        /// An empty or negative length yields Complex&lt;float&gt;.Zero without reading x or y.
        /// Otherwise the result comes from etb.zdotc, through Array1D views when both strides are
        /// 1.
        /// </summary>
        public override Complex<float> ConjugateDotProduct(
            int n,
            ArraySlice<Complex<float>> x,
            ArraySlice<Complex<float>> y)
        {

            if (n <= 0) return Complex<float>.Zero;

            // Initialize increment values
            int incx = x.Stride;
            int incy = y.Stride;
            if (incx == 1 && incy == 1)
            {
                Array1D<Complex<float>> xArr = x.AsArray1D();
                Array1D<Complex<float>> yArr = y.AsArray1D();
                return etb.zdotc(n, xArr, yArr);
            }
            else
            {
                return etb.zdotc(n, x, y);
            }
        }


        /// <summary>
        /// Same dispatch as ConjugateDotProduct, with etb.zdotu in place of etb.zdotc; the two
        /// methods differ only in which of these routines they call.
        /// </summary>
        public override Complex<float> DotProduct(
            int n,
            ArraySlice<Complex<float>> x,
            ArraySlice<Complex<float>> y)
        {
            if (n <= 0) return Complex<float>.Zero;

            // Initialize increment values
            int incx = x.Stride;
            int incy = y.Stride;
            if (incx == 1 && incy == 1)
            {
                Array1D<Complex<float>> xArr = x.AsArray1D();
                Array1D<Complex<float>> yArr = y.AsArray1D();
                return etb.zdotu(n, xArr, yArr);
            }
            else
            {
                return etb.zdotu(n, x, y);
            }
        }


        /// <summary>
        /// Both x and y are written. Nonpositive n is a no-op, and the stride test and Array1D
        /// views follow the same pattern as the dot products before etb.swap is called.
        /// </summary>
        public override void Swap(
            int n,
            ArraySlice<Complex<float>> x,
            ArraySlice<Complex<float>> y)
        {
            if (n <= 0) return;

            // Initialize increment values
            int incx = x.Stride;
            int incy = y.Stride;
            if (incx == 1 && incy == 1)
            {
                Array1D<Complex<float>> xArr = x.AsArray1D();
                Array1D<Complex<float>> yArr = y.AsArray1D();
                etb.swap(n, xArr, yArr);
            }
            else
            {
                etb.swap(n, x, y);
            }
        }


        /// <summary>
        /// x is passed first and y second to etb.copy on either path. Nonpositive n returns without
        /// writing anything.
        /// </summary>
        public override void Copy(int n,
            ArraySlice<Complex<float>> x,
            ArraySlice<Complex<float>> y)
        {
            if (n <= 0) return;

            // Initialize increment values
            int incx = x.Stride;
            int incy = y.Stride;
            if (incx == 1 && incy == 1)
            {
                var xArr = x.AsArray1D();
                var yArr = y.AsArray1D();
                etb.copy(n, xArr, yArr);
            }
            else
            {
                etb.copy(n, x, y);
            }
        }
        /// <summary>
        /// Computes the Euclidean norm by treating every real and imaginary part as a separate
        /// component. It keeps a running scale (the largest magnitude seen so far) and ssq (the sum
        /// of squares divided by scale squared), so the square of a large component is never formed
        /// directly. The result is scale * sqrt(ssq).
        /// </summary>
        public override float TwoNorm(int n, ArraySlice<Complex<float>> x)
        {
            float norm = 0.0f;
            float scale = 0.0f;
            float ssq = 0.0f;
            float temp = 0.0f;

            int ix = 0;

            Array1D<Complex<float>> xValues = x.AsArray1D();
            int incX = x.Stride;
            // Nonpositive n gives a norm of 0.
            if (n < 1)
            {
                norm = 0.0f;
            }
            else
            {
                // ssq starts at 1 with scale 0, so the first nonzero component always takes the
                // scale < temp branch. That branch leaves ssq at exactly 1 and sets scale to the
                // component's magnitude.
                scale = 0.0f;
                ssq = 1.0f;
                ix = 0;

                // The loop runs until ix passes the index of the last element, (n - 1) * incX. The
                // direction of the comparison follows the sign of incX.
                while (incX > 0 ? ix <= (n - 1) * incX : ix >= (n - 1) * incX)
                {
                    // Zero parts are skipped, which also keeps scale from being used as a divisor
                    // while it is still 0. An all-zero vector ends with scale 0 and a norm of 0.
                    if (xValues[ix].Re != 0.0f)
                    {
                        temp = (float)Math.Abs(xValues[ix].Re);
                        // When a larger magnitude appears, the sum so far is rescaled to the new
                        // scale and 1 is added for the new component. Example: real parts 3 then 4
                        // give scale 3 and ssq 1, then ssq = 1 + (3/4)^2 = 1.5625 with scale 4, so
                        // the norm is 4 * 1.25 = 5.
                        if (scale < temp)
                        {
                            ssq = 1.0f + ssq * MathUtil.Sqr(scale / temp);
                            scale = temp;
                        }
                        else
                        {
                            // Here temp <= scale, so the added term (temp/scale)^2 is at most 1.
                            ssq += MathUtil.Sqr(temp / scale);
                        }
                    }
                    // The imaginary part goes through the same update as the real part, so a + bi
                    // contributes a^2 + b^2 to the squared norm.
                    if (xValues[ix].Im != 0.0f)
                    {
                        temp = (float)Math.Abs(xValues[ix].Im);
                        if (scale < temp)
                        {
                            ssq = 1 + ssq * MathUtil.Sqr(scale / temp);
                            scale = temp;
                        }
                        else
                        {
                            ssq = ssq + MathUtil.Sqr(temp / scale);
                        }
                    }
                    ix = ix + incX;
                }

                norm = scale * (float)Math.Sqrt(ssq);
            }
            return norm;

        }


        /// <summary>
        /// Sums ComplexOneNorm over the first n elements; for example, [3 - 4i, 1 + 2i] gives 7 + 3
        /// = 10. Unit stride reads through an Array1D view, any other stride through the slice
        /// indexer x[i], and nonpositive n returns 0.
        /// </summary>
        public override float RealOneNorm(int n, ArraySlice<Complex<float>> x)
        {
            float result = 0.0f;
            int incX = x.Stride;
            if (n <= 0) return result;
            if (incX == 1)
            {
                Array1D<Complex<float>> y = x.AsArray1D();
                for (int i = 0; i < n; i++)
                {
                    result += ComplexOneNorm(y[i]);
                }
            }
            else
            {
                for (int i = 0; i < n; i++)
                {
                    result += ComplexOneNorm(x[i]);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the zero-based position within the slice of the first element with the largest
        /// ComplexOneNorm. The same 0 is returned for n &lt; 1 and for n == 1.
        /// </summary>
        public override int AbsoluteMaxIndex(int n, ArraySlice<Complex<float>> x)
        {

            if (n < 1) return 0;

            int iMax = 0;
            if (n == 1) return iMax;

            if (x.Stride == 1)
            {
                Array1D<Complex<float>> y = x.AsArray1D();
                float max = ComplexOneNorm(y[0]);
                for (int i = 1; i < n; i++)
                {
                    float absX = ComplexOneNorm(y[i]);
                    // The comparison is strict, so ties keep the earliest index: [1 + i, -2, 2i]
                    // all measure 2 and give 0.
                    if (absX > max)
                    {
                        iMax = i;
                        max = absX;
                    }
                }
            }
            else
            {
                float max = ComplexOneNorm(x[0]);
                for (int i = 1; i < n; i++)
                {
                    float absX = ComplexOneNorm(x[i]);
                    if (absX > max)
                    {
                        iMax = i;
                        max = absX;
                    }
                }
            }
            return iMax;

        }

        /// <summary>
        /// Replaces each pair with x' = c*x + s*y and y' = c*y - s*x, where the real c and s are
        /// cast to Complex&lt;float&gt; for ComplexSingleOperations.Multiply. c1 holds the new x so
        /// that y is computed from the old x before x is overwritten. Example: c = 0, s = 1 gives
        /// x' = y and y' = -x.
        /// </summary>
        public override void Rotate(
            int n,
            ArraySlice<Complex<float>> cx,
            ArraySlice<Complex<float>> cy,
            float c,
            float s)
        {
            int ix = 0;
            int iy = 0;
            int i = 0;
            Complex<float> c1 = Complex<float>.Zero;
            Array1D<Complex<float>> x = cx.AsArray1D();
            int incx = cx.Stride;
            Array1D<Complex<float>> y = cy.AsArray1D();
            int incy = cy.Stride;
            if (n <= 0)
            {
                return;
            }


            // Only the case where both strides are 1 takes the simple indexed loop. Unit incx with
            // a non-unit incy falls through to the general loop below.
            if (incx == 1)
            {
                if (incy == 1)
                {
                    for (i = 0; i < n; i++)
                    {
                        c1 = (ComplexSingleOperations.Multiply((Complex<float>)(c), x[i])) + ComplexSingleOperations.Multiply((Complex<float>)(s), y[i]);
                        y[i] = (ComplexSingleOperations.Multiply((Complex<float>)(c), y[i])) - ComplexSingleOperations.Multiply((Complex<float>)(s), x[i]);
                        x[i] = c1;
                    }
                    return;
                }
            }


            ix = 0;
            iy = 0;
            // A negative stride starts the walk at (1 - n) * stride and moves back toward 0: n =
            // 3, incx = -2 starts at 4 and visits 4, 2, 0.
            if (incx < 0)
            {
                ix = (-(n) + 1) * incx;
            }
            if (incy < 0)
            {
                iy = (-(n) + 1) * incy;
            }
            for (i = 0; i < n; i++)
            {
                c1 = (ComplexSingleOperations.Multiply((Complex<float>)(c), x[ix])) + ComplexSingleOperations.Multiply((Complex<float>)(s), y[iy]);
                y[iy] = (ComplexSingleOperations.Multiply((Complex<float>)(c), y[iy])) - ComplexSingleOperations.Multiply((Complex<float>)(s), x[ix]);
                x[ix] = c1;
                ix = ix + incx;
                iy = iy + incy;
            }
            return;


        }


        /// <summary>
        /// Scales y by beta, then adds alpha times the product with x of A or a transposed or
        /// conjugated form of it, chosen by transA, reading A column by column through a.Column(j).
        /// Zero m or n, or alpha 0 with beta 1, returns before any argument is checked, so those
        /// calls never throw.
        /// </summary>
        public override void MultiplyAndAddInPlace(TransposeOperation transA, int m, int n, Complex<float> alpha, Array2D<Complex<float>> a, ArraySlice<Complex<float>> x, Complex<float> beta, ArraySlice<Complex<float>> y)
        {
            if (m == 0 || n == 0 || (alpha == 0 && beta == 1))
            {
                return;
            }

            if (m < 0) throw new System.ArgumentOutOfRangeException("m");
            if (n < 0) throw new System.ArgumentOutOfRangeException("n");
            if (a.Values == null) throw new ArgumentNullException("a");
            if (x.Values == null) throw new ArgumentNullException("x");
            if (y.Values == null) throw new ArgumentNullException("y");

            // If beta is not one, scale y by beta first.
            if (beta != Complex<float>.One)
            {
                // The length of y follows the low bit of the transA value: m when the bit is
                // clear, n when it is set.
                int yLength = ((int)transA & 0x1) == 0 ? m : n;
                // A zero beta fills y with Complex<float>.Zero through etb.set instead of going
                // through etb.zscal.
                if (beta == Complex<float>.Zero)
                {
                    etb.set<Complex<float>>(yLength, Complex<float>.Zero, y);
                }
                else
                {
                    etb.zscal(yLength, beta, y);
                }
            }
            // This check comes after the beta step, so alpha = 0 with beta != 1 still leaves y
            // scaled.
            if (alpha.IsZero) return;

            switch (transA)
            {
                case TransposeOperation.NoTranspose:
                    // Perform the operation
                    //                    y := y + alpha*A*x
                    // Essentially, this is an addition of n vectors that are weighted by  
                    // the elements of x.
                    for (int j = 0; j < n; j++)
                    {
                        Complex<float> xj = x[j];
                        // A column whose x entry is zero contributes nothing and is skipped.
                        if (xj.IsZero) continue;
                        etb.zaxpy(m, y, alpha * xj, a.Column(j));
                    }
                    return;
                case TransposeOperation.ConjugateTranspose:
                    // Perform the operation
                    //                    y := y + alpha*A'*x
                    // This is implemented by taking inner products of x 
                    // with the columns of A.                     
                    for (int j = 0; j < n; j++)
                    {
                        // Each y[j], for j < n, gains alpha times etb.zdotc of column j (m
                        // entries) with x. In this case x therefore has m entries and y has n.
                        y[j] = y[j] + alpha * etb.zdotc(m, a.Column(j), x);
                    }
                    return;

                // Same column sweep as NoTranspose, written out element by element. Each column
                // entry is combined with alpha*xj through Complex<float>.ConjugateMultiply and
                // added to y[i], for the first m entries of y.
                case TransposeOperation.Conjugate:
                    for (int j = 0; j < n; j++)
                    {
                        Complex<float> xj = x[j];
                        if (xj.IsZero) continue;
                        var col = a.Column(j);
                        Complex<float> ajx = alpha * xj;
                        for (int i = 0; i < m; i++)
                        {
                            y[i] += Complex<float>.ConjugateMultiply(col[i], ajx);
                        }
                    }
                    return;
                case TransposeOperation.Transpose:

                    // Perform the operation
                    //                    y := y + alpha*A.'*x
                    // This is implemented by taking inner products of x 
                    // with the columns of A.                     
                    for (int j = 0; j < n; j++)
                    {
                        // Counterpart of the ConjugateTranspose case, using etb.zdotu instead of
                        // etb.zdotc.
                        y[j] = y[j] + alpha * etb.zdotu(m, a.Column(j), x);
                    }

                    return;

                // Any transA outside the four handled cases throws here, after y may already have
                // been scaled by beta.
                default:
                    throw new ArgumentOutOfRangeException("transA");
            }

        }

        /// <summary>
        /// Dispatches on transA to the helper that overwrites x with A, or a transposed or
        /// conjugated form of it, times x. n == 0 returns at once. Any transA that is not
        /// NoTranspose, Transpose or ConjugateTranspose goes to RConjugate.
        /// </summary>
        public override void TriangularMultiplyInPlace(
            MatrixTriangle storedTriangle, TransposeOperation transA, MatrixDiagonal diag,
            int n, Array2D<Complex<float>> a, ArraySlice<Complex<float>> x)
        {
            if (n == 0) return;


            if (transA == TransposeOperation.NoTranspose)
            {
                // *NoTranspose*
                RNoTranspose(storedTriangle, diag, n, a, x);
                return;
            }

            if (transA == TransposeOperation.Transpose)
            {
                RTranspose(storedTriangle, diag, n, a, x);
                return;
            }


            if (transA == TransposeOperation.ConjugateTranspose)
            {
                // *ConjugateTranspose*
                RConjugateTranspose(storedTriangle, diag, n, a, x);
                return;
            }
            RConjugate(storedTriangle, diag, n, a, x);
            return;
        }


        /// <summary>
        /// For the upper triangle, columns are taken left to right. x[j] is read into temp while it
        /// still holds its original value, temp times column j is added into the entries above the
        /// diagonal, and x[j] is then scaled by a[j, j] unless the diagonal is unit. Example: A =
        /// [[2, 1], [0, 4]] and x = [3, 8] give [6, 8] after column 0 and [14, 32] after column 1.
        /// </summary>
        static void RNoTranspose(
            MatrixTriangle uplo,
            MatrixDiagonal diag,
            int n,
            Array2D<Complex<float>> a,
            ArraySlice<Complex<float>> x)
        {
            int j;
            Complex<float> temp = Complex<float>.Zero;
            if (uplo == MatrixTriangle.Upper)
            {
                for (j = 0; j < n; j++)
                {
                    temp = x[j];
                    if (temp != 0.0f)
                    {
                        for (int i = 0; i < j; i++)
                        {
                            x[i] = (x[i]) + (temp * a[i, j]);
                        }
                        if (diag == MatrixDiagonal.NonUnit) x[j] = (x[j]) * (a[j, j]);
                    }
                }
            }
            else
            {
                // The lower triangle is walked right to left. Each earlier column only updates
                // entries below its own diagonal, so the x[i] read as temp has not yet changed.
                for (int i = (n) - 1; i >= 0; i += -1)
                {
                    temp = x[i];
                    if (temp != 0.0f)
                    {
                        for (j = (n) - 1; j >= i + 1; j += -1)
                        {
                            x[j] = (x[j]) + (temp * a[j, i]);
                        }
                        if (diag == MatrixDiagonal.NonUnit) x[i] = (x[i]) * (a[i, i]);
                    }
                }
            }
            return;
        }

        /// <summary>
        /// Same sweep as RNoTranspose, except that off-diagonal terms go through
        /// Complex&lt;float&gt;.ConjugateMultiply and the diagonal factor is a[j, j].Conjugate().
        /// </summary>
        static void RConjugate(
            MatrixTriangle uplo,
            MatrixDiagonal diag,
            int n,
            Array2D<Complex<float>> a,
            ArraySlice<Complex<float>> x)
        {
            int j;
            Complex<float> temp = Complex<float>.Zero;
            if (uplo == MatrixTriangle.Upper)
            {
                for (j = 0; j < n; j++)
                {
                    temp = x[j];
                    if (temp != 0.0f)
                    {
                        for (int i = 0; i < j; i++)
                        {
                            x[i] = (x[i]) + (Complex<float>.ConjugateMultiply(a[i, j], temp));
                        }
                        if (diag == MatrixDiagonal.NonUnit) x[j] = (x[j]) * ((a[j, j]).Conjugate());
                    }
                }
            }
            else
            {
                for (int i = (n) - 1; i >= 0; i += -1)
                {
                    temp = x[i];
                    if (temp != 0.0f)
                    {
                        for (j = (n) - 1; j >= i + 1; j += -1)
                        {
                            x[j] = (x[j]) + (Complex<float>.ConjugateMultiply(a[j, i], temp));
                        }
                        if (diag == MatrixDiagonal.NonUnit) x[i] = (x[i]) * ((a[i, i]).Conjugate());
                    }
                }
            }
            return;
        }

        /// <summary>
        /// Builds each new x[i] from the diagonal term plus column i of A times the old x entries
        /// on the stored side. For the upper triangle i runs down from n - 1, so the x[j] with j
        /// &lt; i that it reads are still original. The lower triangle reads x[j] with j &gt; i and
        /// so runs up from 0.
        /// </summary>
        static void RTranspose(
            MatrixTriangle uplo,
            MatrixDiagonal diag,
            int n,
            Array2D<Complex<float>> a,
            ArraySlice<Complex<float>> x)
        {
            int j;
            Complex<float> temp = Complex<float>.Zero;
            if (uplo == MatrixTriangle.Upper)
            {
                for (int i = (n) - 1; i >= 0; i += -1)
                {
                    temp = x[i];
                    if (diag == MatrixDiagonal.NonUnit) temp = (temp) * (a[i, i]);
                    for (j = (i) - 1; j >= 0; j += -1)
                    {
                        temp += (a[j, i]) * (x[j]);
                    }
                    x[i] = temp;
                }
            }
            else
            {
                for (int i = 0; i < n; i++)
                {
                    temp = x[i];
                    if (diag == MatrixDiagonal.NonUnit) temp = (temp) * (a[i, i]);
                    for (j = (i) + 1; j < n; j++)
                    {
                        temp += (a[j, i]) * (x[j]);
                    }
                    x[i] = temp;
                }
            }
            return;
        }

        /// <summary>
        /// Conjugated counterpart of RTranspose: off-diagonal products use
        /// Complex&lt;float&gt;.ConjugateMultiply and the diagonal factor is conjugated, with the
        /// same loop directions.
        /// </summary>
        static void RConjugateTranspose(
            MatrixTriangle uplo,
            MatrixDiagonal diag,
            int n,
            Array2D<Complex<float>> a,
            ArraySlice<Complex<float>> x)
        {
            int j;
            Complex<float> temp = Complex<float>.Zero;
            if (uplo == MatrixTriangle.Upper)
            {
                for (int i = (n) - 1; i >= 0; i += -1)
                {
                    temp = x[i];
                    if (diag == MatrixDiagonal.NonUnit) temp = (temp) * (a[i, i]).Conjugate();
                    for (j = (i) - 1; j >= 0; j += -1)
                    {
                        temp += Complex<float>.ConjugateMultiply(a[j, i], x[j]);
                    }
                    x[i] = temp;
                }
            }
            else
            {
                for (int i = 0; i < n; i++)
                {
                    temp = x[i];
                    if (diag == MatrixDiagonal.NonUnit) temp = temp * (a[i, i]).Conjugate();
                    for (j = (i) + 1; j < n; j++)
                    {
                        temp += Complex<float>.ConjugateMultiply(a[j, i], x[j]);
                    }
                    x[i] = temp;
                }
            }
            return;
        }
        /// <summary>
        /// Chooses the solve helper by transA the same way TriangularMultiplyInPlace chooses its
        /// product helper, and unrecognised values fall through to SConjugate. x holds the
        /// right-hand side on entry and the result on return.
        /// </summary>
        public override void TriangularSolveInPlace(
            MatrixTriangle storedTriangle,
            TransposeOperation transA, MatrixDiagonal diag, int n,
            Array2D<Complex<float>> a,
            ArraySlice<Complex<float>> x)
        {
            if (n == 0) return;

            if (transA == TransposeOperation.NoTranspose)
            {
                // *NoTranspose*
                SNoTranspose(storedTriangle, diag, n, a, x);
                return;
            }

            if (transA == TransposeOperation.Transpose)
            {
                // *Transpose*
                STranspose(storedTriangle, diag, n, a, x);
                return;
            }

            if (transA == TransposeOperation.ConjugateTranspose)
            {
                // *ConjugateTranspose*
                SConjugateTranspose(storedTriangle, diag, n, a, x);
                return;
            }

            SConjugate(storedTriangle, diag, n, a, x);

            return;

        }

        /// <summary>
        /// Column-oriented substitution. For the upper triangle the last unknown is solved first:
        /// x[j] is divided by a[j, j] (skipped for a unit diagonal), then temp times column j is
        /// subtracted from the entries above it. Example: A = [[2, 1], [0, 4]] and x = [3, 8] give
        /// x1 = 8/4 = 2, then x0 = (3 - 2*1)/2 = 0.5.
        /// </summary>
        static void SNoTranspose(
            MatrixTriangle uplo,
            MatrixDiagonal diag,
            int n,
            Array2D<Complex<float>> a,
            ArraySlice<Complex<float>> x)
        {
            int j;
            Complex<float> temp = Complex<float>.Zero;
            if (uplo == MatrixTriangle.Upper)
            {
                for (j = (n) - 1; j >= 0; j += -1)
                {
                    temp = x[j];
                    // A zero entry has nothing to divide or subtract, so the column is skipped and
                    // x[j] stays zero.
                    if (temp != 0.0f)
                    {
                        if (diag == MatrixDiagonal.NonUnit)
                        {
                            x[j] = temp = (temp) / (a[j, j]);
                        }
                        for (int i = (j) - 1; i >= 0; i += -1)
                        {
                            x[i] = (x[i]) - (temp * a[i, j]);
                        }
                    }
                }
            }
            else
            {
                // The lower triangle runs forward, solving x[0] first and subtracting from the
                // entries below the diagonal.
                for (j = 0; j < n; j++)
                {
                    temp = x[j];
                    if (temp != 0.0f)
                    {
                        if (diag == MatrixDiagonal.NonUnit)
                        {
                            x[j] = temp = (temp) / ((a[j, j]));
                        }
                        for (int i = (j) + 1; i < n; i++)
                        {
                            x[i] = (x[i]) - (temp * a[i, j]);
                        }
                    }
                }
            }
            return;
        }


        /// <summary>
        /// Same substitution as SNoTranspose, but it divides by a[j, j].Conjugate() and subtracts
        /// Complex&lt;float&gt;.ConjugateMultiply terms.
        /// </summary>
        static void SConjugate(
            MatrixTriangle uplo,
            MatrixDiagonal diag,
            int n,
            Array2D<Complex<float>> a,
            ArraySlice<Complex<float>> x)
        {
            int j;
            Complex<float> temp = Complex<float>.Zero;
            if (uplo == MatrixTriangle.Upper)
            {
                for (j = (n) - 1; j >= 0; j += -1)
                {
                    temp = x[j];
                    if (temp != 0.0f)
                    {
                        if (diag == MatrixDiagonal.NonUnit)
                        {
                            x[j] = (temp /= (a[j, j]).Conjugate());
                        }
                        for (int i = (j) - 1; i >= 0; i += -1)
                        {
                            x[i] = (x[i]) - Complex<float>.ConjugateMultiply(a[i, j], temp);
                        }
                    }
                }
            }
            else
            {
                for (j = 0; j < n; j++)
                {
                    temp = x[j];
                    if (temp != 0.0f)
                    {
                        if (diag == MatrixDiagonal.NonUnit)
                        {
                            x[j] = (temp /= (a[j, j]).Conjugate());
                        }
                        for (int i = (j) + 1; i < n; i++)
                        {
                            x[i] = x[i] - Complex<float>.ConjugateMultiply(a[i, j], temp);
                        }
                    }
                }
            }
            return;
        }

        /// <summary>
        /// Row-oriented counterpart of SNoTranspose. Each x[j] first subtracts the products of
        /// column j with the unknowns already solved, then is divided by the diagonal unless it is
        /// unit. For the upper triangle those unknowns are the x[i] with i &lt; j, so j runs
        /// upward; for the lower triangle they are i &gt; j, so j runs downward.
        /// </summary>
        static void STranspose(
            MatrixTriangle uplo,
            MatrixDiagonal diag,
            int n,
            Array2D<Complex<float>> a,
            ArraySlice<Complex<float>> x)
        {
            int j;
            Complex<float> temp = Complex<float>.Zero;
            if (uplo == MatrixTriangle.Upper)
            {
                for (j = 0; j < n; j++)
                {
                    temp = x[j];
                    for (int i = 0; i < j; i++)
                    {
                        temp -= (a[i, j]) * x[i];
                    }
                    if (diag == MatrixDiagonal.NonUnit) temp = (temp) / a[j, j];
                    x[j] = temp;
                }
            }
            else
            {
                for (j = (n) - 1; j >= 0; j += -1)
                {
                    temp = x[j];
                    for (int i = (n) - 1; i > j; i += -1)
                    {
                        temp -= (a[i, j]) * (x[i]);
                    }
                    if (diag == MatrixDiagonal.NonUnit)
                    {
                        temp = (temp) / (a[j, j]);
                    }
                    x[j] = temp;
                }
            }
            return;
        }

        /// <summary>
        /// Conjugated version of STranspose, using ConjugateMultiply products and a conjugated
        /// diagonal divisor in the same loop order.
        /// </summary>
        static void SConjugateTranspose(
            MatrixTriangle uplo,
            MatrixDiagonal diag,
            int n,
            Array2D<Complex<float>> a,
            ArraySlice<Complex<float>> x)
        {
            int j;
            Complex<float> temp = Complex<float>.Zero;
            if (uplo == MatrixTriangle.Upper)
            {
                for (j = 0; j < n; j++)
                {
                    temp = x[j];
                    for (int i = 0; i < j; i++)
                    {
                        temp -= (Complex<float>.ConjugateMultiply(a[i, j], x[i]));
                    }
                    if (diag == MatrixDiagonal.NonUnit)
                    {
                        temp = (temp) / ((a[j, j]).Conjugate());
                    }
                    x[j] = temp;
                }
            }
            else
            {
                for (j = (n) - 1; j >= 0; j += -1)
                {
                    temp = x[j];
                    for (int i = (n) - 1; i > j; i += -1)
                    {
                        temp -= Complex<float>.ConjugateMultiply(a[i, j], x[i]);
                    }
                    if (diag == MatrixDiagonal.NonUnit)
                    {
                        temp = (temp) / ((a[j, j]).Conjugate());
                    }
                    x[j] = temp;
                }
            }
            return;
        }

        /// <summary>
        /// Computes y = beta*y + alpha*A*x reading only the stored triangle of A. Each off-diagonal
        /// entry is used twice per column: it is added into y[i] as temp1 * a[i, j], and it is
        /// accumulated through ConjugateMultiply into temp2 for y[j]. Only the real part of each
        /// diagonal entry is used. Scaling by beta runs even when alpha is then 0.
        /// </summary>
        public override void HermitianMultiplyAndAddInPlace(MatrixTriangle storedTriangle, int n, Complex<float> alpha, Array2D<Complex<float>> a, ArraySlice<Complex<float>> x, Complex<float> beta, ArraySlice<Complex<float>> y)
        {

            if (n == 0 || (alpha == 0 && beta == 1))
            {
                return;
            }

            // Initiate the computation with beta*y.
            this.MultiplyInPlace(n, beta, y);

            // y = beta*y + alpha*A*x
            if (alpha == 0) return;

            int i, j;
            Complex<float> temp1;
            Complex<float> temp2;
            if (storedTriangle == MatrixTriangle.Upper)
            {
                for (j = 0; j < n; j++)
                {
                    // temp1 is alpha*x[j], reused for every entry of column j.
                    temp1 = alpha * x[j];
                    temp2 = 0.0f;
                    for (i = 0; i < j; i++)
                    {
                        y[i] += (temp1 * a[i, j]);
                        temp2 = (temp2) + (Complex<float>.ConjugateMultiply(a[i, j], x[i]));
                    }
                    // Adds the diagonal term together with row j's accumulated contributions,
                    // which are multiplied by alpha once here rather than inside the loop.
                    y[j] = (y[j]) + ((temp1 * (a[j, j].Re)) + (alpha * temp2));
                }
            }
            else
            {
                for (j = 0; j < n; j++)
                {
                    temp1 = alpha * x[j];
                    temp2 = 0.0f;
                    // In the lower case the diagonal term is added before the loop and temp2 after
                    // it; the total added to y[j] is the same as in the upper case.
                    y[j] = (y[j]) + ((temp1 * ((a[j, j]).Re)));
                    for (i = (j) + 1; i < n; i++)
                    {
                        y[i] += (temp1 * a[i, j]);
                        temp2 = (temp2) + (Complex<float>.ConjugateMultiply(a[i, j], x[i]));
                    }
                    y[j] += (alpha * temp2);
                }
            }
        }

        #endregion
    }
}
