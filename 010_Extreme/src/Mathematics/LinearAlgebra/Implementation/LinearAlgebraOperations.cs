/*
 * Provides generic vector and matrix kernels over T and Complex<T>, with every arithmetic step
 * going through Operations<T> or Operations<Complex<T>> instead of built-in operators. One
 * abstract class serves both ILinearAlgebraOperations<T> and ILinearAlgebraOperations<Complex<T>>.
 * The vector routines here have bodies: copy, swap, scaled add, index of largest magnitude, and
 * Givens and modified Givens rotations. Most matrix routines are abstract and left to subclasses.
 * Explicit interface members adapt one interface's signatures to the other, mostly by wrapping a
 * real T result in a Complex<T>, taking the real part of a complex scalar, or viewing a vector as
 * a two-dimensional array and calling the matrix overload. The strided vector routines share one
 * addressing scheme: a unit-stride fast path, and otherwise separate indices that start at the far
 * end for a negative stride and step by the stride.
 */
using System;
using Extreme.Collections;


namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    /// <summary>
    /// Implementing both interfaces lets one instance handle real and complex data. Where a member
    /// from one interface would clash with, or differ only in scalar types from, a member of the
    /// other, it is implemented explicitly and forwards to a public member.
    /// </summary>
    public abstract class LinearAlgebraOperations<T> : ILinearAlgebraOperations<T>, IImplementation, IParallelized, ILinearAlgebraOperations<Complex<T>>
    {
        #region ILinearAlgebraOperations<Complex<T>> Members

        /// <summary>
        /// Every call throws NotSupportedException; this class has no banded symmetric product for
        /// complex data.
        /// </summary>
        void ILinearAlgebraOperations<Complex<T>>.BandSymmetricMultiplyAndAddInPlace(MatrixTriangle storedTriangle, int n, int k, Complex<T> alpha, Array2D<Complex<T>> a, ArraySlice<Complex<T>> x, Complex<T> beta, ArraySlice<Complex<T>> y)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Only alpha.Re reaches the real-scaled overload, so any imaginary part of alpha is
        /// dropped.
        /// </summary>
        void ILinearAlgebraOperations<Complex<T>>.HermitianRankUpdate(MatrixTriangle storedTriangle, int n, Complex<T> alpha, ArraySlice<Complex<T>> x, Array2D<Complex<T>> a)
        {
            HermitianRankUpdate(storedTriangle, n, alpha.Re, x, a);
        }

        /// <summary>
        /// Both alpha and beta are reduced to their real parts before the call to the abstract
        /// overload that takes real scalars.
        /// </summary>
        void ILinearAlgebraOperations<Complex<T>>.HermitianRankUpdate(MatrixTriangle storedTriangle, TransposeOperation trans, int n, int k, Complex<T> alpha, Array2D<Complex<T>> a, Complex<T> beta, Array2D<Complex<T>> c)
        {
            HermitianRankUpdate(storedTriangle, trans, n, k, alpha.Re, a, beta.Re, c);
        }

        /// <summary>
        /// Here alpha keeps its complex value and only beta is reduced to beta.Re, matching the
        /// abstract overload near the end of the class.
        /// </summary>
        void ILinearAlgebraOperations<Complex<T>>.HermitianRankUpdate(MatrixTriangle storedTriangle, TransposeOperation trans, int n, int k, Complex<T> alpha, Array2D<Complex<T>> a, Array2D<Complex<T>> b, Complex<T> beta, Array2D<Complex<T>> c)
        {
            HermitianRankUpdate(storedTriangle, trans, n, k, alpha, a, b, beta.Re, c);
        }

        /// <summary>
        /// The abstract complex TwoNorm returns a real T, but the interface expects
        /// Complex&lt;T&gt;, so the value is wrapped in a Complex&lt;T&gt; built from that real
        /// number.
        /// </summary>
        Complex<T> ILinearAlgebraOperations<Complex<T>>.TwoNorm(int n, ArraySlice<Complex<T>> x)
        {
            return new Complex<T>(TwoNorm(n, x));
        }

        /// <summary>
        /// Same wrapping as TwoNorm, around the abstract complex RealOneNorm.
        /// </summary>
        Complex<T> ILinearAlgebraOperations<Complex<T>>.RealOneNorm(int n, ArraySlice<Complex<T>> x)
        {
            return new Complex<T>(RealOneNorm(n, x));
        }

        #endregion

        #region ILinearAlgebraOperations<T> Members

        /// <summary>
        /// Copies the n logical complex elements of zx into zy. When n is zero or negative, nothing
        /// is copied.
        /// </summary>
        public virtual void Copy(int n, ArraySlice<Complex<T>> zx, ArraySlice<Complex<T>> zy)
        {
            int i = 0;
            int ix = 0;
            int iy = 0;

            var x = zx.AsArray1D();
            var incx = zx.Stride;
            var y = zy.AsArray1D();
            var incy = zy.Stride;

            if (n <= 0)
                return;

            // With both strides equal to one, the slices are read as plain consecutive arrays, so
            // one index serves both.
            if (incx == 1 && incy == 1)
            {
                for (i = 0; i < n; i++)
                {
                    y[i] = x[i];
                }
                return;
            }

            // Code for unequal increments or increments not equal to 1
            ix = 0;
            iy = 0;
            // A negative stride walks the vector backwards, so the walk starts at offset (1 - n) *
            // stride, the far end. For n = 4 and incx = -2, ix starts at 6 and visits 6, 4, 2, 0.
            if (incx < 0)
                ix = (-n + 1) * incx;
            if (incy < 0)
                iy = (-n + 1) * incy;
            for (i = 0; i < n; i++)
            {
                y[iy] = x[ix];
                ix = ix + incx;
                iy = iy + incy;
            }
        }

        /// <summary>
        /// Builds a complex Givens rotation from ca and cb. On return c holds the real cosine and s
        /// the complex sine, and ca is overwritten with the rotated value; cb is passed by value
        /// and is not changed.
        /// </summary>
        public virtual void CreateGivensRotation(ref Complex<T> ca, Complex<T> cb, out T c, out Complex<T> s)
        {
            c = Operations<T>.Zero;
            s = Complex<T>.Zero;
            Complex<T> alpha = Complex<T>.Zero;
            T norm = Operations<T>.Zero;
            T scale = Operations<T>.Zero;

            // A zero ca makes the rotation a pure exchange: c = 0, s = 1, and the result is cb
            // itself.
            if (Operations<T>.EqualTo(Complex<T>.Abs(ca), Operations<T>.Zero))
            {
                c = Operations<T>.Zero;
                s = Complex<T>.One;
                ca = cb;
                return;
            }

            // norm is the hypotenuse of |ca| and |cb|. Both moduli are divided by their sum before
            // squaring, which keeps the squares near one so large or tiny moduli do not overflow
            // or underflow. Since ca is nonzero here, scale is positive. For ca = 3 and cb = 4:
            // scale = 7 and norm = 7 * sqrt(9/49 + 16/49) = 5.
            scale = Operations<T>.Add(Complex<T>.Abs(ca), Complex<T>.Abs(cb));
            norm = Operations<T>.Multiply(scale, Operations<T>.Sqrt(Operations<T>.Add(
                Operations<T>.PowN(Complex<T>.Abs(Operations<Complex<T>>.Divide(ca, new Complex<T>(scale))), 2),
                Operations<T>.PowN(Complex<T>.Abs(Operations<Complex<T>>.Divide(cb, new Complex<T>(scale))), 2))));
            // alpha is the unit-modulus phase of ca, which the result keeps because ca becomes
            // alpha * norm. With ca = 3 and cb = 4, alpha = 1, c = 0.6, s = 0.8 and ca = 5.
            alpha = Operations<Complex<T>>.Divide(ca, new Complex<T>(Complex<T>.Abs(ca)));
            c = Operations<T>.Divide(Complex<T>.Abs(ca), norm);
            s = Operations<Complex<T>>.Divide(Operations<Complex<T>>.ConjugateMultiply(cb, alpha), new Complex<T>(norm));
            ca = Operations<Complex<T>>.Multiply(alpha, new Complex<T>(norm));
        }

        /// <summary>
        /// Only the real parts of c and s reach the abstract complex Rotate that takes real
        /// scalars.
        /// </summary>
        void ILinearAlgebraOperations<Complex<T>>.Rotate(int n, ArraySlice<Complex<T>> cx, ArraySlice<Complex<T>> cy, Complex<T> c, Complex<T> s)
        {
            Rotate(n, cx, cy, c.Re, s.Re);
        }

        /// <summary>
        /// Every call throws NotSupportedException; complex rotations are built by the public
        /// overload above, which returns a real c.
        /// </summary>
        void ILinearAlgebraOperations<Complex<T>>.CreateGivensRotation(ref Complex<T> ca, ref Complex<T> cb, ref Complex<T> c, ref Complex<T> s)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Routes the vector case through the matrix overload with side Right, m = 1 and n columns.
        /// x and y are viewed as two-dimensional arrays built with each slice's own stride.
        /// </summary>
        void ILinearAlgebraOperations<Complex<T>>.SymmetricMultiplyAndAddInPlace(MatrixTriangle storedTriangle, int n, Complex<T> alpha, Array2D<Complex<T>> a, ArraySlice<Complex<T>> x, Complex<T> beta, ArraySlice<Complex<T>> y)
        {
            SymmetricMultiplyAndAddInPlace(MatrixOperationSide.Right, storedTriangle, 1, n,
                alpha, a, x.AsArray2D(x.Stride), beta, y.AsArray2D(y.Stride));
        }

        /// <summary>
        /// Recasts the rank-one update as the matrix form with k = 1 and Transpose, with x viewed
        /// as a two-dimensional array. A beta of One keeps the current contents of a, and the
        /// update is added to them.
        /// </summary>
        void ILinearAlgebraOperations<Complex<T>>.SymmetricRankUpdate(MatrixTriangle storedTriangle, int n, Complex<T> alpha, ArraySlice<Complex<T>> x, Array2D<Complex<T>> a)
        {
            SymmetricRankUpdate(storedTriangle, TransposeOperation.Transpose, n, 1,
                alpha, x.AsArray2D(x.Stride), Complex<T>.One, a);
        }

        /// <summary>
        /// Same recasting for the two-vector rank update, with y as the second array operand.
        /// </summary>
        void ILinearAlgebraOperations<Complex<T>>.SymmetricRankUpdate(MatrixTriangle storedTriangle, int n, Complex<T> alpha, ArraySlice<Complex<T>> x, ArraySlice<Complex<T>> y, Array2D<Complex<T>> a)
        {
            SymmetricRankUpdate(storedTriangle, TransposeOperation.Transpose, n, 1,
                alpha, x.AsArray2D(x.Stride), y.AsArray2D(y.Stride), Complex<T>.One, a);
        }

        /// <summary>
        /// Returns the sum of the moduli, wrapped as a complex number.
        /// </summary>
        Complex<T> ILinearAlgebraOperations<Complex<T>>.OneNorm(int n, ArraySlice<Complex<T>> x)
        {
            // Unlike the strided routines, this loop indexes the slice directly from 0 to n - 1.
            // For n <= 0 it runs zero times and a wrapped zero is returned.
            T norm = Operations<T>.Zero;
            for (int i = 0; i < n; i++)
            {
                norm = Operations<T>.Add(norm, x[i].Magnitude);
            }
            return new Complex<T>(norm);
        }

        /// <summary>
        /// This and the next three matrix norms wrap the real T result of the abstract complex norm
        /// with the same name in a Complex&lt;T&gt;.
        /// </summary>
        Complex<T> ILinearAlgebraOperations<Complex<T>>.FullMatrixNorm(MatrixNorm norm, int m, int n, Array2D<Complex<T>> a)
        {
            return new Complex<T>(FullMatrixNorm(norm, m, n, a));
        }

        Complex<T> ILinearAlgebraOperations<Complex<T>>.TriangularMatrixNorm(MatrixNorm norm, MatrixTriangle storedTriangle, MatrixDiagonal diag, int m, int n, Array2D<Complex<T>> a)
        {
            return new Complex<T>(TriangularMatrixNorm(norm, storedTriangle, diag, m, n, a));
        }

        Complex<T> ILinearAlgebraOperations<Complex<T>>.SymmetricMatrixNorm(MatrixNorm norm, MatrixTriangle storedTriangle, int n, Array2D<Complex<T>> a)
        {
            return new Complex<T>(SymmetricMatrixNorm(norm, storedTriangle, n, a));
        }

        Complex<T> ILinearAlgebraOperations<Complex<T>>.HermitianMatrixNorm(MatrixNorm norm, MatrixTriangle storedTriangle, int n, Array2D<Complex<T>> a)
        {
            return new Complex<T>(HermitianMatrixNorm(norm, storedTriangle, n, a));
        }

        /// <summary>
        /// Exchanges n complex elements between zx and zy in place. It uses the same unit-stride
        /// fast path, and the same reversed start for negative strides, as the complex Copy. For n
        /// &lt;= 0 it does nothing.
        /// </summary>
        public virtual void Swap(int n, ArraySlice<Complex<T>> zx, ArraySlice<Complex<T>> zy)
        {
            Complex<T> dtemp = Complex<T>.Zero;
            int i = 0;
            int ix = 0;
            int iy = 0;

            var x = zx.AsArray1D();
            var incx = zx.Stride;
            var y = zy.AsArray1D();
            var incy = zy.Stride;

            if (n <= 0)
                return;

            if (incx == 1 && incy == 1)
            {
                for (i = 0; i < n; i++)
                {
                    dtemp = x[i];
                    x[i] = y[i];
                    y[i] = dtemp;
                }
                return;
            }

            // Code for unequal increments or increments not equal to 1
            ix = 0;
            iy = 0;
            if (incx < 0)
                ix = (-n + 1) * incx;
            if (incy < 0)
                iy = (-n + 1) * incy;
            for (i = 0; i < n; i++)
            {
                dtemp = x[ix];
                x[ix] = y[iy];
                y[iy] = dtemp;
                ix = ix + incx;
                iy = iy + incy;
            }
        }

        /// <summary>
        /// The triangle-aware matrix copy is delegated to LinearAlgebraMatrixOperations; the real
        /// overload further down does the same.
        /// </summary>
        public virtual void Copy(MatrixTriangle storedTriangle, int m, int n, Array2D<Complex<T>> a, Array2D<Complex<T>> b)
        {
            LinearAlgebraMatrixOperations<Complex<T>>.Copy(storedTriangle, m, n, a, b);
        }

        #endregion

        #region ILinearAlgebraOperations<T> Members

        /// <summary>
        /// Includes the element type's full name, so when T is double it reads "Generic
        /// implementation for System.Double".
        /// </summary>
        public virtual string Name
        {
            get { return "Generic implementation for " + typeof(T).ToString(); }
        }

        public virtual Platform Platform
        {
            get { return Platform.None; }
        }

        /// <summary>
        /// Adds da times dx to dy in place, so y[i] += da * x[i] for each of the n logical
        /// elements.
        /// </summary>
        public virtual void MultiplyAndAddInPlace(int n, T da, ArraySlice<T> dx, ArraySlice<T> dy)
        {
            int i = 0;
            int ix = 0;
            int iy = 0;

            var x = dx.AsArray1D();
            var incx = dx.Stride;
            var y = dy.AsArray1D();
            var incy = dy.Stride;

            if (n <= 0)
                return;
            // A zero da would add nothing, so it returns early and dy is left exactly as it was.
            if (Operations<T>.EqualTo(da, Operations<T>.Zero))
                return;

            // Unit-stride fast path; the strided loop below uses the same far-end start for
            // negative strides as Copy.
            if (incx == 1 && incy == 1)
            {
                for (i = 0; i < n; i++)
                {
                    y[i] = Operations<T>.Add(y[i], Operations<T>.Multiply(da, x[i]));
                }
                return;
            }

            // Code for unequal increments or increments not equal to 1
            ix = 0;
            iy = 0;
            if (incx < 0)
                ix = (-n + 1) * incx;
            if (incy < 0)
                iy = (-n + 1) * incy;
            for (i = 0; i < n; i++)
            {
                y[iy] = Operations<T>.Add(y[iy], Operations<T>.Multiply(da, x[ix]));
                ix = ix + incx;
                iy = iy + incy;
            }
        }

        /// <summary>
        /// Real copy, with the unit-stride case unrolled seven elements per step.
        /// </summary>
        public virtual void Copy(int n, ArraySlice<T> dx, ArraySlice<T> dy)
        {
            int i = 0;
            int ix = 0;
            int iy = 0;
            int m = 0;
            int mp1 = 0;

            Array1D<T> x = dx.AsArray1D();
            int incx = dx.Stride;
            Array1D<T> y = dy.AsArray1D();
            int incy = dy.Stride;

            if (n <= 0)
                return;

            if (incx == 1 && incy == 1)
            {
                // The n % 7 leftover elements are copied first, so the unrolled loop always has
                // whole groups of seven. For n = 10, m = 3 copies indices 0 to 2 and one pass of
                // the loop copies 3 to 9. For n = 5 the first loop copies everything and the early
                // return is taken. For n = 14, m = 0 and the loop makes two passes starting at 0.
                m = n % 7;
                if (m != 0)
                {
                    for (i = 0; i < m; i++)
                    {
                        y[i] = x[i];
                    }

                    if (n < 7)
                        return;
                }
                // mp1 - 1 equals m, the first index not yet copied.
                mp1 = m + 1;
                for (i = mp1 - 1; i < n; i = i + 7)
                {
                    y[i] = x[i];
                    y[i + 1] = x[i + 1];
                    y[i + 2] = x[i + 2];
                    y[i + 3] = x[i + 3];
                    y[i + 4] = x[i + 4];
                    y[i + 5] = x[i + 5];
                    y[i + 6] = x[i + 6];
                }
                return;
            }

            // Code for unequal increments or increments not equal to 1
            ix = 0;
            iy = 0;
            if (incx < 0)
                ix = (-n + 1) * incx;
            if (incy < 0)
                iy = (-n + 1) * incy;
            for (i = 0; i < n; i++)
            {
                y[iy] = x[ix];
                ix = ix + incx;
                iy = iy + incy;
            }
        }

        /// <summary>
        /// Applies the 2-by-2 matrix H encoded in dparam to each pair (x, y): x becomes h11*x +
        /// h12*y and y becomes h21*x + h22*y. dparam[0] is the flag, and dparam[1] to dparam[4]
        /// hold h11, h21, h12 and h22 in that order. Only the entries the flag calls for are read.
        /// </summary>
        public virtual void ApplyModifiedGivensRotation(int n, ArraySlice<T> dx, ArraySlice<T> dy, T[] dparam)
        {
            T two = Operations<T>.FromInt32(2);

            T dflag = Operations<T>.Zero;
            T dh11 = Operations<T>.Zero;
            T dh12 = Operations<T>.Zero;
            T dh21 = Operations<T>.Zero;
            T dh22 = Operations<T>.Zero;
            T dw = Operations<T>.Zero;
            T dz = Operations<T>.Zero;
            T zero = Operations<T>.Zero;

            int i = 0;
            int kx = 0;
            int ky = 0;
            int nsteps = 0;
            Array1D<T> x = dx.AsArray1D();
            int incx = dx.Stride;
            Array1D<T> y = dy.AsArray1D();
            int incy = dy.Stride;

            dflag = dparam[0];
            // A flag of -2 means H is the identity, so nothing changes. For n <= 0 it also returns
            // at once.
            if (n <= 0 || Operations<T>.EqualTo(Operations<T>.Add(dflag, two), zero))
                return;


            // Equal positive strides share one index: i runs 0, incx, ... while below n * incx.
            // For n = 3 and incx = 2, nsteps = 6 and i takes 0, 2 and 4.
            if (incx == incy && incx > 0)
            {
                nsteps = n * incx;
                // Negative flag: all four entries of H are read from dparam.
                if (Operations<T>.LessThan(dflag, zero))
                {
                    dh11 = dparam[1];
                    dh12 = dparam[3];
                    dh21 = dparam[2];
                    dh22 = dparam[4];
                    for (i = 0; incx > 0 ? i <= nsteps - 1 : i >= nsteps - 1; i = i + incx)
                    {
                        dw = x[i];
                        dz = y[i];
                        x[i] = Operations<T>.Add(Operations<T>.Multiply(dw, dh11), Operations<T>.Multiply(dz, dh12));
                        y[i] = Operations<T>.Add(Operations<T>.Multiply(dw, dh21), Operations<T>.Multiply(dz, dh22));
                    }
                }
                else if (Operations<T>.EqualTo(dflag, zero))
                {
                    // Zero flag: the diagonal of H is taken as one, so only h12 and h21 are read.
                    dh12 = dparam[3];
                    dh21 = dparam[2];
                    for (i = 0; incx > 0 ? i <= nsteps - 1 : i >= nsteps - 1; i = i + incx)
                    {
                        dw = x[i];
                        dz = y[i];
                        x[i] = Operations<T>.Add(dw, Operations<T>.Multiply(dz, dh12));
                        y[i] = Operations<T>.Add(Operations<T>.Multiply(dw, dh21), dz);
                    }
                }
                else
                {
                    // Positive flag: h12 = 1 and h21 = -1 are implied, which is why dz is added
                    // unscaled and dw is negated.
                    dh11 = dparam[1];
                    dh22 = dparam[4];
                    for (i = 0; incx > 0 ? i <= nsteps - 1 : i >= nsteps - 1; i = i + incx)
                    {
                        dw = x[i];
                        dz = y[i];
                        x[i] = Operations<T>.Add(Operations<T>.Multiply(dw, dh11), dz);
                        y[i] = Operations<T>.Add(Operations<T>.Negate(dw), Operations<T>.Multiply(dh22, dz));
                    }
                }
            }
            else
            {
                // Unequal, zero or negative strides get separate indices. As in Copy, a negative
                // stride starts at offset (1 - n) * stride. The three flag cases repeat the
                // formulas above.
                kx = 0;
                ky = 0;
                if (incx < 0)
                    kx = (1 - n) * incx;
                if (incy < 0)
                    ky = (1 - n) * incy;

                if (Operations<T>.LessThan(dflag, zero))
                {
                    dh11 = dparam[1];
                    dh12 = dparam[3];
                    dh21 = dparam[2];
                    dh22 = dparam[4];
                    for (i = 0; i < n; i++)
                    {
                        dw = x[kx];
                        dz = y[ky];
                        x[kx] = Operations<T>.Add(Operations<T>.Multiply(dw, dh11), Operations<T>.Multiply(dz, dh12));
                        y[ky] = Operations<T>.Add(Operations<T>.Multiply(dw, dh21), Operations<T>.Multiply(dz, dh22));
                        kx = kx + incx;
                        ky = ky + incy;
                    }
                }
                else if (Operations<T>.EqualTo(dflag, zero))
                {
                    dh12 = dparam[3];
                    dh21 = dparam[2];
                    for (i = 0; i < n; i++)
                    {
                        dw = x[kx];
                        dz = y[ky];
                        x[kx] = Operations<T>.Add(dw, Operations<T>.Multiply(dz, dh12));
                        y[ky] = Operations<T>.Add(Operations<T>.Multiply(dw, dh21), dz);
                        kx = kx + incx;
                        ky = ky + incy;
                    }
                }
                else
                {
                    dh11 = dparam[1];
                    dh22 = dparam[4];
                    for (i = 0; i < n; i++)
                    {
                        dw = x[kx];
                        dz = y[ky];
                        x[kx] = Operations<T>.Add(Operations<T>.Multiply(dw, dh11), dz);
                        y[ky] = Operations<T>.Add(Operations<T>.Negate(dw), Operations<T>.Multiply(dh22, dz));
                        kx = kx + incx;
                        ky = ky + incy;
                    }
                }
            }
        }

        /// <summary>
        /// Computes modified Givens parameters for the scale factors dd1 and dd2 and the pair (dx1,
        /// dy1). It writes the flag and the needed entries of H into dparam and updates dd1, dd2
        /// and dx1 in place. In the two branches that build a nonzero H, applying H to (dx1, dy1)
        /// with ApplyModifiedGivensRotation makes the second component zero.
        /// </summary>
        public virtual void CreateModifiedGivensRotation(ref T dd1, ref T dd2, ref T dx1, T dy1, T[] dparam)
        {
            T one = Operations<T>.FromInt32(1);
            T two = Operations<T>.FromInt32(2);

            T dflag = Operations<T>.Zero;
            T dh11 = Operations<T>.Zero;
            T dh12 = Operations<T>.Zero;
            T dh21 = Operations<T>.Zero;
            T dh22 = Operations<T>.Zero;
            T dp1 = Operations<T>.Zero;
            T dp2 = Operations<T>.Zero;
            T dq1 = Operations<T>.Zero;
            T dq2 = Operations<T>.Zero;
            T dtemp = Operations<T>.Zero;
            T du = Operations<T>.Zero;
            // gamsq is gam squared (4096 * 4096 = 16777216), and rgamsq is about its reciprocal.
            // Together they bound the range that dd1 and |dd2| are rescaled into at the end.
            T gam = Operations<T>.FromInt32(4096);
            T gamsq = Operations<T>.FromInt32(16777216);
            T rgamsq = Operations<T>.FromDouble(5.9604645e-08);
            T zero = Operations<T>.Zero;

            // A negative dd1 yields flag -1 with an all-zero H, and dd1, dd2 and dx1 are all set
            // to zero.
            if (Operations<T>.LessThan(dd1, zero))
            {
                dflag = Operations<T>.Negate(one);
                dh11 = zero;
                dh12 = zero;
                dh21 = zero;
                dh22 = zero;

                dd1 = zero;
                dd2 = zero;
                dx1 = zero;
            }
            else
            {
                // If dd2 * dy1 is zero, the flag becomes -2, which ApplyModifiedGivensRotation
                // treats as the identity. Only dparam[0] is written, and dd1, dd2 and dx1 keep
                // their input values.
                dp2 = Operations<T>.Multiply(dd2, dy1);
                if (Operations<T>.EqualTo(dp2, zero))
                {
                    dflag = Operations<T>.Negate(two);
                    dparam[0] = dflag;
                    return;
                }
                // dq1 = dd1 * dx1^2 and dq2 = dd2 * dy1^2 compare the weighted sizes of the two
                // components to choose which form of H to build.
                dp1 = Operations<T>.Multiply(dd1, dx1);
                dq2 = Operations<T>.Multiply(dp2, dy1);
                dq1 = Operations<T>.Multiply(dp1, dx1);

                // When weighted x dominates, H keeps a unit diagonal (flag 0). Example: dd1 = dd2
                // = 1, dx1 = 3 and dy1 = 1 give dh21 = -1/3, dh12 = 1/3 and du = 1 + 1/9 = 10/9.
                // Then dd1 = dd2 = 0.9 and dx1 = 10/3, and applying H to (3, 1) gives (3 + 1/3, -1
                // + 1) = (10/3, 0).
                if (Operations<T>.GreaterThan(Operations<T>.Abs(dq1), Operations<T>.Abs(dq2)))
                {
                    dh21 = Operations<T>.Negate(Operations<T>.Divide(dy1, dx1));
                    dh12 = Operations<T>.Divide(dp2, dp1);
                    du = Operations<T>.Subtract(one, Operations<T>.Multiply(dh12, dh21));
                    if (Operations<T>.GreaterThan(du, zero))
                    {
                        dflag = zero;
                        dd1 = Operations<T>.Divide(dd1, du);
                        dd2 = Operations<T>.Divide(dd2, du);
                        dx1 = Operations<T>.Multiply(dx1, du);
                    }
                }
                else
                {
                    // A negative dq2 is handled like a negative dd1: flag -1, a zero H and zeroed
                    // outputs.
                    if (Operations<T>.LessThan(dq2, zero))
                    {
                        dflag = Operations<T>.Negate(one);
                        dh11 = zero;
                        dh12 = zero;
                        dh21 = zero;
                        dh22 = zero;

                        dd1 = zero;
                        dd2 = zero;
                        dx1 = zero;
                    }
                    else
                    {
                        // When weighted y dominates, the flag is 1, with h12 = 1 and h21 = -1
                        // implied. The scale factors swap places, each divided by du, and dx1
                        // becomes dy1 * du. Then -dx1 + h22 * dy1 is zero because h22 = dx1 / dy1.
                        dflag = one;
                        dh11 = Operations<T>.Divide(dp1, dp2);
                        dh22 = Operations<T>.Divide(dx1, dy1);
                        du = Operations<T>.Add(one, Operations<T>.Multiply(dh11, dh22));
                        dtemp = Operations<T>.Divide(dd2, du);
                        dd2 = Operations<T>.Divide(dd1, du);
                        dd1 = dtemp;
                        dx1 = Operations<T>.Multiply(dy1, du);
                    }
                }
                // A zero dd1 is skipped because rescaling could never move it into range and the
                // loop would not end. Each pass either multiplies dd1 by gam squared and divides
                // dx1, dh11 and dh12 by gam, or does the reverse, so dd1 * dx1^2 is unchanged. For
                // example, dd1 = 1e-8 becomes about 0.168 after one pass.
                if (!Operations<T>.EqualTo(dd1, zero))
                {
                    while (Operations<T>.LessThanOrEqual(dd1, rgamsq) || Operations<T>.GreaterThanOrEqual(dd1, gamsq))
                    {
                        // Each pass first stores the implied entries of H and sets the flag to -1,
                        // so that scaled entries are kept as a full matrix. From flag 0 it fills
                        // in the unit diagonal; otherwise it sets h21 = -1 and h12 = 1.
                        if (Operations<T>.IsZero(dflag))
                        {
                            dh11 = one;
                            dh22 = one;
                            dflag = Operations<T>.Negate(one);
                        }
                        else
                        {
                            dh21 = Operations<T>.Negate(one);
                            dh12 = one;
                            dflag = Operations<T>.Negate(one);
                        }
                        if (Operations<T>.LessThanOrEqual(dd1, rgamsq))
                        {
                            dd1 = Operations<T>.Multiply(dd1, Operations<T>.PowN(gam, 2));
                            dx1 = Operations<T>.Divide(dx1, gam);
                            dh11 = Operations<T>.Divide(dh11, gam);
                            dh12 = Operations<T>.Divide(dh12, gam);
                        }
                        else
                        {
                            dd1 = Operations<T>.Divide(dd1, Operations<T>.PowN(gam, 2));
                            dx1 = Operations<T>.Multiply(dx1, gam);
                            dh11 = Operations<T>.Multiply(dh11, gam);
                            dh12 = Operations<T>.Multiply(dh12, gam);
                        }
                    }
                }

                // The same loop for dd2, tested on its absolute value. It scales dh21 and dh22
                // instead and leaves dx1 alone.
                if (!Operations<T>.EqualTo(dd2, zero))
                {
                    while (Operations<T>.LessThanOrEqual(Operations<T>.Abs(dd2), rgamsq) || Operations<T>.GreaterThanOrEqual(Operations<T>.Abs(dd2), gamsq))
                    {
                        if (Operations<T>.IsZero(dflag))
                        {
                            dh11 = one;
                            dh22 = one;
                            dflag = Operations<T>.Negate(one);
                        }
                        else
                        {
                            dh21 = Operations<T>.Negate(one);
                            dh12 = one;
                            dflag = Operations<T>.Negate(one);
                        }
                        if (Operations<T>.LessThanOrEqual(Operations<T>.Abs(dd2), rgamsq))
                        {
                            dd2 = Operations<T>.Multiply(dd2, Operations<T>.PowN(gam, 2));
                            dh21 = Operations<T>.Divide(dh21, gam);
                            dh22 = Operations<T>.Divide(dh22, gam);
                        }
                        else
                        {
                            dd2 = Operations<T>.Divide(dd2, Operations<T>.PowN(gam, 2));
                            dh21 = Operations<T>.Multiply(dh21, gam);
                            dh22 = Operations<T>.Multiply(dh22, gam);
                        }
                    }
                }
            }

            // Only the entries the flag makes meaningful are stored, and the other slots of dparam
            // keep whatever they held. Indices up to 4 can be written, so dparam needs at least
            // five elements.
            if (Operations<T>.LessThan(dflag, zero))
            {
                dparam[1] = dh11;
                dparam[2] = dh21;
                dparam[3] = dh12;
                dparam[4] = dh22;
            }
            else if (Operations<T>.IsZero(dflag))
            {
                dparam[2] = dh21;
                dparam[3] = dh12;
            }
            else
            {
                dparam[1] = dh11;
                dparam[4] = dh22;
            }

            // The flag goes last, into dparam[0], where ApplyModifiedGivensRotation reads it.
            dparam[0] = dflag;
        }

        /// <summary>
        /// Real swap, with the unit-stride case unrolled three pairs per step.
        /// </summary>
        public virtual void Swap(int n, ArraySlice<T> dx, ArraySlice<T> dy)
        {
            T dtemp = Operations<T>.Zero;
            int i = 0;
            int ix = 0;
            int iy = 0;
            int m = 0;
            int mp1 = 0;

            Array1D<T> x = dx.AsArray1D();
            int incx = dx.Stride;
            Array1D<T> y = dy.AsArray1D();
            int incy = dy.Stride;

            if (n <= 0)
                return;

            if (incx == 1 && incy == 1)
            {
                // The n % 3 leftover pairs are swapped first. For n = 8, m = 2 swaps indices 0 and
                // 1, and the loop then starts at 2 and handles 2 to 4 and 5 to 7. For n below 3,
                // the first loop does all the work.
                m = n % 3;
                if (m != 0)
                {
                    for (i = 0; i < m; i++)
                    {
                        dtemp = x[i];
                        x[i] = y[i];
                        y[i] = dtemp;
                    }

                    if (n < 3)
                        return;
                }
                mp1 = m + 1;
                for (i = mp1 - 1; i < n; i = i + 3)
                {
                    dtemp = x[i];
                    x[i] = y[i];
                    y[i] = dtemp;
                    dtemp = x[i + 1];
                    x[i + 1] = y[i + 1];
                    y[i + 1] = dtemp;
                    dtemp = x[i + 2];
                    x[i + 2] = y[i + 2];
                    y[i + 2] = dtemp;
                }
                return;
            }

            // Code for unequal increments or increments not equal to 1
            ix = 0;
            iy = 0;
            if (incx < 0)
                ix = (-n + 1) * incx;
            if (incy < 0)
                iy = (-n + 1) * incy;
            for (i = 0; i < n; i++)
            {
                dtemp = x[ix];
                x[ix] = y[iy];
                y[iy] = dtemp;
                ix = ix + incx;
                iy = iy + incy;
            }
        }

        /// <summary>
        /// Returns the zero-based position, counted in logical elements rather than storage
        /// offsets, of the first element with the largest absolute value. It returns -1 when n &lt;
        /// 1 or the stride is not positive.
        /// </summary>
        public virtual int AbsoluteMaxIndex(int n, ArraySlice<T> dx)
        {
            int index = 0;
            T d = Operations<T>.Zero;
            int i = 0;
            int ix = 0;

            Array1D<T> x = dx.AsArray1D();
            int incx = dx.Stride;

            index = -1;
            if (n < 1 || incx <= 0)
                return index;
            index = 0;
            // A single element is the largest by default, so its position 0 is returned without a
            // scan.
            if (n == 1)
                return index;

            if (incx == 1)
            {
                d = Operations<T>.Abs(x[0]);
                for (i = 1; i < n; i++)
                {
                    // The strict comparison keeps the earliest position on ties, so for x = (1,
                    // -5, 5) the result is 1.
                    if (Operations<T>.GreaterThan(Operations<T>.Abs(x[i]), d))
                    {
                        index = i;
                        d = Operations<T>.Abs(x[i]);
                    }
                }
            }
            else
            {
                // In the strided case, ix tracks the storage offset while i counts logical
                // elements, and i is what gets returned.
                ix = 0;
                d = Operations<T>.Abs(x[0]);
                ix = ix + incx;
                for (i = 1; i < n; i++)
                {
                    if (Operations<T>.GreaterThan(Operations<T>.Abs(x[ix]), d))
                    {
                        index = i;
                        d = Operations<T>.Abs(x[ix]);
                    }
                    ix = ix + incx;
                }
            }
            return index;
        }

        public virtual void Copy(MatrixTriangle storedTriangle, int m, int n, Array2D<T> a, Array2D<T> b)
        {
            LinearAlgebraMatrixOperations<T>.Copy(storedTriangle, m, n, a, b);
        }

        #endregion

        #region ILinearAlgebraOperations<T> Members

        /// <summary>
        /// No conjugation is applied for the element type T, so the conjugate dot product is
        /// computed by the plain DotProduct.
        /// </summary>
        T ILinearAlgebraOperations<T>.ConjugateDotProduct(int n, ArraySlice<T> x, ArraySlice<T> y)
        {
            return DotProduct(n, x, y);
        }

        /// <summary>
        /// For T data, RealOneNorm is the ordinary OneNorm.
        /// </summary>
        T ILinearAlgebraOperations<T>.RealOneNorm(int n, ArraySlice<T> x)
        {
            return OneNorm(n, x);
        }

        /// <summary>
        /// For T data, each Hermitian member forwards to the symmetric member with the same
        /// arguments, so this code treats the two as the same operation.
        /// </summary>
        void ILinearAlgebraOperations<T>.HermitianMultiplyAndAddInPlace(MatrixTriangle storedTriangle, int n, T alpha, Array2D<T> a, ArraySlice<T> x, T beta, ArraySlice<T> y)
        {
            SymmetricMultiplyAndAddInPlace(storedTriangle, n, alpha, a, x, beta, y);
        }

        /// <summary>
        /// For T data, ConjugateRankUpdate is the plain RankUpdate.
        /// </summary>
        void ILinearAlgebraOperations<T>.ConjugateRankUpdate(int m, int n, T alpha, ArraySlice<T> x, ArraySlice<T> y, Array2D<T> a)
        {
            RankUpdate(m, n, alpha, x, y, a);
        }

        void ILinearAlgebraOperations<T>.HermitianRankUpdate(MatrixTriangle storedTriangle, int n, T alpha, ArraySlice<T> x, Array2D<T> a)
        {
            SymmetricRankUpdate(storedTriangle, n, alpha, x, a);
        }

        void ILinearAlgebraOperations<T>.HermitianRankUpdate(MatrixTriangle storedTriangle, int n, T alpha, ArraySlice<T> x, ArraySlice<T> y, Array2D<T> a)
        {
            SymmetricRankUpdate(storedTriangle, n, alpha, x, y, a);
        }

        void ILinearAlgebraOperations<T>.HermitianMultiplyAndAddInPlace(MatrixOperationSide side, MatrixTriangle storedTriangle, int m, int n, T alpha, Array2D<T> a, Array2D<T> b, T beta, Array2D<T> c)
        {
            SymmetricMultiplyAndAddInPlace(side, storedTriangle, m, n, alpha, a, b, beta, c);
        }

        void ILinearAlgebraOperations<T>.HermitianRankUpdate(MatrixTriangle storedTriangle, TransposeOperation trans, int n, int k, T alpha, Array2D<T> a, T beta, Array2D<T> c)
        {
            SymmetricRankUpdate(storedTriangle, trans, n, k, alpha, a, beta, c);
        }

        void ILinearAlgebraOperations<T>.HermitianRankUpdate(MatrixTriangle storedTriangle, TransposeOperation trans, int n, int k, T alpha, Array2D<T> a, Array2D<T> b, T beta, Array2D<T> c)
        {
            SymmetricRankUpdate(storedTriangle, trans, n, k, alpha, a, b, beta, c);
        }

        /// <summary>
        /// These public forms repeat the explicit forwards above, so the same reductions can be
        /// called on the class itself.
        /// </summary>
        public T ConjugateDotProduct(int n, ArraySlice<T> x, ArraySlice<T> y)
        {
            return this.DotProduct(n, x, y);
        }

        public T RealOneNorm(int n, ArraySlice<T> x)
        {
            return this.OneNorm(n, x);
        }


        public void HermitianMultiplyAndAddInPlace(MatrixTriangle storedTriangle, int n, T alpha, Array2D<T> a, ArraySlice<T> x, T beta, ArraySlice<T> y)
        {
            SymmetricMultiplyAndAddInPlace(storedTriangle, n, alpha, a, x, beta, y);
        }

        public void ConjugateRankUpdate(int m, int n, T alpha, ArraySlice<T> x, ArraySlice<T> y, Array2D<T> a)
        {
            RankUpdate(m, n, alpha, x, y, a);
        }

        public void HermitianRankUpdate(MatrixTriangle storedTriangle, int n, T alpha, ArraySlice<T> x, Array2D<T> a)
        {
            SymmetricRankUpdate(storedTriangle, n, alpha, x, a);
        }

        public void HermitianRankUpdate(MatrixTriangle storedTriangle, int n, T alpha, ArraySlice<T> x, ArraySlice<T> y, Array2D<T> a)
        {
            SymmetricRankUpdate(storedTriangle, n, alpha, x, y, a);
        }

        public void HermitianMultiplyAndAddInPlace(MatrixOperationSide side, MatrixTriangle storedTriangle, int m, int n, T alpha, Array2D<T> a, Array2D<T> b, T beta, Array2D<T> c)
        {
            SymmetricMultiplyAndAddInPlace(side, storedTriangle, m, n, alpha, a, b, beta, c);
        }

        public void HermitianRankUpdate(MatrixTriangle storedTriangle, TransposeOperation trans, int n, int k, T alpha, Array2D<T> a, T beta, Array2D<T> c)
        {
            SymmetricRankUpdate(storedTriangle, trans, n, k, alpha, a, beta, c);
        }

        public void HermitianRankUpdate(MatrixTriangle storedTriangle, TransposeOperation trans, int n, int k, T alpha, Array2D<T> a, Array2D<T> b, T beta, Array2D<T> c)
        {
            SymmetricRankUpdate(storedTriangle, trans, n, k, alpha, a, b, beta, c);
        }

        /// <summary>
        /// Norms of a Hermitian T matrix are computed by SymmetricMatrixNorm.
        /// </summary>
        public T HermitianMatrixNorm(MatrixNorm norm, MatrixTriangle storedTriangle, int n, Array2D<T> a)
        {
            return SymmetricMatrixNorm(norm, storedTriangle, n, a);
        }

        #endregion

        #region IImplementation Members

        /// <summary>
        /// Returns typeof(LinearAlgebraOperations&lt;T&gt;) whatever the runtime subclass is.
        /// </summary>
        Type IImplementation.ImplementedType
        {
            get { return typeof(LinearAlgebraOperations<T>); }
        }
        /// <summary>
        /// This base always reports 1 and discards assignments; subclasses can override both
        /// accessors.
        /// </summary>
        public virtual int MaxDegreeOfParallelism
        {
            get
            {
                return 1;
            }
            set
            {
                // Ignore
            }
        }

        /// <summary>
        /// Returns false unless a subclass overrides it.
        /// </summary>
        public virtual bool HasSharedDegreeOfParallelism
        {
            get
            {
                return false;
            }
        }

        #endregion
        #region ILinearAlgebraOperations<T> Members




        /// <summary>
        /// From here on the members have no body, and each concrete subclass must supply them.
        /// Several bodies above depend on them, for example the Complex&lt;T&gt; norm wrappers, the
        /// Hermitian forwards and RealOneNorm.
        /// </summary>
        public abstract void MultiplyAndAddInPlace(int n, Complex<T> za, ArraySlice<Complex<T>> zx, ArraySlice<Complex<T>> zy);

        public abstract void TriangularMultiplyInPlace(MatrixOperationSide side, MatrixTriangle uplo, TransposeOperation transa, MatrixDiagonal diag, int m, int n, Complex<T> alpha, Array2D<Complex<T>> a, Array2D<Complex<T>> b);


        public abstract void TriangularMultiplyInPlace(MatrixTriangle uplo, TransposeOperation trans, MatrixDiagonal diag, int n, Array2D<Complex<T>> a, ArraySlice<Complex<T>> x);
        public abstract void TriangularSolveInPlace(MatrixOperationSide side, MatrixTriangle uplo, TransposeOperation transa, MatrixDiagonal diag, int m, int n, Complex<T> alpha, Array2D<Complex<T>> a, Array2D<Complex<T>> b);

        public abstract void TriangularSolveInPlace(MatrixTriangle uplo, TransposeOperation trans, MatrixDiagonal diag, int n, Array2D<Complex<T>> a, ArraySlice<Complex<T>> x);


        public abstract void BandTriangularSolveInPlace(MatrixTriangle uplo, TransposeOperation trans, MatrixDiagonal diag, int n, int k, Array2D<Complex<T>> a, ArraySlice<Complex<T>> x);

        public abstract void BandTriangularMultiplyInPlace(MatrixTriangle uplo, TransposeOperation trans, MatrixDiagonal diag, int n, int k, Array2D<Complex<T>> a, ArraySlice<Complex<T>> x);


        public abstract void SymmetricMultiplyAndAddInPlace(MatrixOperationSide side, MatrixTriangle uplo, int m, int n, Complex<T> alpha, Array2D<Complex<T>> a, Array2D<Complex<T>> b, Complex<T> beta, Array2D<Complex<T>> c);

        public abstract void HermitianMultiplyAndAddInPlace(MatrixOperationSide side, MatrixTriangle uplo, int m, int n, Complex<T> alpha, Array2D<Complex<T>> a, Array2D<Complex<T>> b, Complex<T> beta, Array2D<Complex<T>> c);

        public abstract void SymmetricRankUpdate(MatrixTriangle uplo, TransposeOperation trans, int n, int k, Complex<T> alpha, Array2D<Complex<T>> a, Complex<T> beta, Array2D<Complex<T>> c);

        public abstract void SymmetricRankUpdate(MatrixTriangle uplo, TransposeOperation trans, int n, int k, Complex<T> alpha, Array2D<Complex<T>> a, Array2D<Complex<T>> b, Complex<T> beta, Array2D<Complex<T>> c);


        /// <summary>
        /// These real-scaled complex Hermitian updates are the targets of the explicit forwards
        /// that drop the imaginary parts of alpha and beta.
        /// </summary>
        public abstract void HermitianRankUpdate(MatrixTriangle uplo, TransposeOperation trans, int n, int k, T alpha, Array2D<Complex<T>> a, T beta, Array2D<Complex<T>> c);

        public abstract void HermitianRankUpdate(MatrixTriangle uplo, TransposeOperation trans, int n, int k, Complex<T> alpha, Array2D<Complex<T>> a, Array2D<Complex<T>> b, T beta, Array2D<Complex<T>> c);


        public abstract Complex<T> ConjugateDotProduct(int n, ArraySlice<Complex<T>> zx, ArraySlice<Complex<T>> zy);


        /// <summary>
        /// Returns a real T; the explicit interface member wraps it in a Complex&lt;T&gt;.
        /// </summary>
        public abstract T TwoNorm(int n, ArraySlice<Complex<T>> x);

        public abstract T RealOneNorm(int n, ArraySlice<Complex<T>> zx);


        public abstract int AbsoluteMaxIndex(int n, ArraySlice<Complex<T>> zx);

        public abstract void MultiplyAndAddInPlace(TransposeOperation trans, int m, int n, Complex<T> alpha, Array2D<Complex<T>> a, ArraySlice<Complex<T>> x, Complex<T> beta, ArraySlice<Complex<T>> y);

        public abstract void MultiplyAndAddInPlace(TransposeOperation transa, TransposeOperation transb, int m, int n, int k, Complex<T> alpha, Array2D<Complex<T>> a, Array2D<Complex<T>> b, Complex<T> beta, Array2D<Complex<T>> c);

        public abstract void BandMultiplyAndAddInPlace(TransposeOperation trans, int m, int n, int kl, int ku, Complex<T> alpha, Array2D<Complex<T>> a, ArraySlice<Complex<T>> x, Complex<T> beta, ArraySlice<Complex<T>> y);


        public abstract void RankUpdate(int m, int n, Complex<T> alpha, ArraySlice<Complex<T>> x, ArraySlice<Complex<T>> y, Array2D<Complex<T>> a);
        public abstract void ConjugateRankUpdate(int m, int n, Complex<T> alpha, ArraySlice<Complex<T>> x, ArraySlice<Complex<T>> y, Array2D<Complex<T>> a);

        public abstract void MultiplyInPlace(int n, T da, ArraySlice<Complex<T>> zx);

        public abstract void MultiplyInPlace(int n, Complex<T> za, ArraySlice<Complex<T>> zx);

        /// <summary>
        /// Takes a real c and s; the explicit complex Rotate reaches this overload with c.Re and
        /// s.Re.
        /// </summary>
        public abstract void Rotate(int n, ArraySlice<Complex<T>> cx, ArraySlice<Complex<T>> cy, T c, T s);



        public abstract Complex<T> DotProduct(int n, ArraySlice<Complex<T>> zx, ArraySlice<Complex<T>> zy);



        public abstract void HermitianMultiplyAndAddInPlace(MatrixTriangle uplo, int n, Complex<T> alpha, Array2D<Complex<T>> a, ArraySlice<Complex<T>> x, Complex<T> beta, ArraySlice<Complex<T>> y);

        public abstract void HermitianRankUpdate(MatrixTriangle uplo, int n, T alpha, ArraySlice<Complex<T>> x, Array2D<Complex<T>> a);
        public abstract void HermitianRankUpdate(MatrixTriangle uplo, int n, Complex<T> alpha, ArraySlice<Complex<T>> x, ArraySlice<Complex<T>> y, Array2D<Complex<T>> a);


        public abstract T FullMatrixNorm(MatrixNorm norm, int m, int n, Array2D<Complex<T>> a);

        public abstract T TriangularMatrixNorm(MatrixNorm norm, MatrixTriangle storedTriangle, MatrixDiagonal diag, int m, int n, Array2D<Complex<T>> a);

        public abstract T SymmetricMatrixNorm(MatrixNorm norm, MatrixTriangle storedTriangle, int n, Array2D<Complex<T>> a);

        public abstract T HermitianMatrixNorm(MatrixNorm norm, MatrixTriangle storedTriangle, int n, Array2D<Complex<T>> a);


        /// <summary>
        /// OneNorm is what RealOneNorm returns for T data.
        /// </summary>
        public abstract T OneNorm(int n, ArraySlice<T> dx);

        public abstract T ComplexOneNorm(Complex<T> z);


        /// <summary>
        /// DotProduct also serves ConjugateDotProduct for T data.
        /// </summary>
        public abstract T DotProduct(int n, ArraySlice<T> dx, ArraySlice<T> dy);


        public abstract void BandMultiplyAndAddInPlace(TransposeOperation trans, int m, int n, int kl, int ku, T alpha, Array2D<T> a, ArraySlice<T> x, T beta, ArraySlice<T> y);

        public abstract void MultiplyAndAddInPlace(TransposeOperation transa, TransposeOperation transb, int m, int n, int k, T alpha, Array2D<T> a, Array2D<T> b, T beta, Array2D<T> c);

        public abstract void MultiplyAndAddInPlace(TransposeOperation trans, int m, int n, T alpha, Array2D<T> a, ArraySlice<T> x, T beta, ArraySlice<T> y);

        public abstract void RankUpdate(int m, int n, T alpha, ArraySlice<T> x, ArraySlice<T> y, Array2D<T> a);

        public abstract T TwoNorm(int n, ArraySlice<T> x);

        public abstract void Rotate(int n, ArraySlice<T> dx, ArraySlice<T> dy, T c, T s);

        public abstract void CreateGivensRotation(ref T da, ref T db, ref T c, ref T s);

        public abstract void BandSymmetricMultiplyAndAddInPlace(MatrixTriangle uplo, int n, int k, T alpha, Array2D<T> a, ArraySlice<T> x, T beta, ArraySlice<T> y);


        public abstract void MultiplyInPlace(int n, T da, ArraySlice<T> dx);

        public abstract void SymmetricMultiplyAndAddInPlace(MatrixOperationSide side, MatrixTriangle uplo, int m, int n, T alpha, Array2D<T> a, Array2D<T> b, T beta, Array2D<T> c);

        /// <summary>
        /// The symmetric vector product and rank updates here are the targets of the Hermitian
        /// forwards for T data.
        /// </summary>
        public abstract void SymmetricMultiplyAndAddInPlace(MatrixTriangle uplo, int n, T alpha, Array2D<T> a, ArraySlice<T> x, T beta, ArraySlice<T> y);

        public abstract void SymmetricRankUpdate(MatrixTriangle uplo, int n, T alpha, ArraySlice<T> x, Array2D<T> a);
        public abstract void SymmetricRankUpdate(MatrixTriangle uplo, int n, T alpha, ArraySlice<T> x, ArraySlice<T> y, Array2D<T> a);

        public abstract void SymmetricRankUpdate(MatrixTriangle uplo, TransposeOperation trans, int n, int k, T alpha, Array2D<T> a, T beta, Array2D<T> c);

        public abstract void SymmetricRankUpdate(MatrixTriangle uplo, TransposeOperation trans, int n, int k, T alpha, Array2D<T> a, Array2D<T> b, T beta, Array2D<T> c);



        public abstract void TriangularMultiplyInPlace(MatrixOperationSide side, MatrixTriangle uplo, TransposeOperation transa, MatrixDiagonal diag, int m, int n, T alpha, Array2D<T> a, Array2D<T> b);

        public abstract void TriangularMultiplyInPlace(MatrixTriangle uplo, TransposeOperation trans, MatrixDiagonal diag, int n, Array2D<T> a, ArraySlice<T> x);
        public abstract void TriangularSolveInPlace(MatrixOperationSide side, MatrixTriangle uplo, TransposeOperation transa, MatrixDiagonal diag, int m, int n, T alpha, Array2D<T> a, Array2D<T> b);

        public abstract void TriangularSolveInPlace(MatrixTriangle uplo, TransposeOperation trans, MatrixDiagonal diag, int n, Array2D<T> a, ArraySlice<T> x);


        public abstract void BandTriangularSolveInPlace(MatrixTriangle uplo, TransposeOperation trans, MatrixDiagonal diag, int n, int k, Array2D<T> a, ArraySlice<T> x);

        public abstract void BandTriangularMultiplyInPlace(MatrixTriangle uplo, TransposeOperation trans, MatrixDiagonal diag, int n, int k, Array2D<T> a, ArraySlice<T> x);


        public abstract T FullMatrixNorm(MatrixNorm norm, int m, int n, Array2D<T> a);

        public abstract T TriangularMatrixNorm(MatrixNorm norm, MatrixTriangle storedTriangle, MatrixDiagonal diag, int m, int n, Array2D<T> a);

        /// <summary>
        /// Also serves HermitianMatrixNorm for T data.
        /// </summary>
        public abstract T SymmetricMatrixNorm(MatrixNorm norm, MatrixTriangle storedTriangle, int n, Array2D<T> a);

        #endregion
    }
}
