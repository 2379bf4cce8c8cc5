#region Using directives

using System;

#endregion

namespace Extreme.Mathematics.LinearAlgebra.Complex.BlasInterface
{
    /// <summary>
    /// Provides level 1 BLAS routines for matrices and vectors of complex numbers.
    /// </summary>
    /// <remarks>
    /// BLAS routines that have names starting with "Z" have <see cref="DoubleComplex"/>
    /// or <see cref="DoubleComplex"/>[] arguments. The naming convention
    /// is according to the standard defined for the Fortran implementation.
    /// Double-precision complex numbers are represented by 'z'. The
    /// double-precision norm of a vector is represented by 'dz'.
    /// </remarks>
    public abstract class ComplexBlasLevel1
    {
        /// <summary>
        /// Scales a vector by a constant.
        /// </summary>
        /// <param name="n">Size of the vector.</param>
        /// <param name="alpha">The scalar.</param>
        /// <param name="x">Vector to scale.</param>
        /// <param name="xOffset">Offset index of first element
        /// in <paramref name="x"/>.</param>
        /// <param name="incx">Index increment between successive elements in
        /// <paramref name="x"/>.</param>
        public abstract void Zscal(int n, DoubleComplex alpha,
            DoubleComplex[] x, int xOffset, int incx);


        /// <summary>
        /// Performs the operation y := y + alpha*x
        /// </summary>
        /// <param name="n">Size of the vector.</param>
        /// <param name="alpha">The scalar.</param>
        /// <param name="x">Vector to scale.</param>
        /// <param name="xOffset">Offset index of first element
        /// in <paramref name="x"/>.</param>
        /// <param name="incx">Index increment between successive elements in
        /// <paramref name="x"/>.</param>
        /// <param name="y">The target vector.</param>
        /// <param name="yOffset">Offset index of first element in
        /// <paramref name="y"/>.</param>
        /// <param name="incy">Index increment between successive elements in
        /// <paramref name="y"/>.</param>
        public abstract void Zaxpy(int n, DoubleComplex alpha,
            DoubleComplex[] x, int xOffset, int incx,
            DoubleComplex[] y, int yOffset, int incy);

        /// <summary>
        /// Unconjugated dot product: sum of x[i] * y[i].
        /// </summary>
        public abstract DoubleComplex Zdotu(int n,
            DoubleComplex[] x, int xOffset, int incx,
            DoubleComplex[] y, int yOffset, int incy);

        /// <summary>
        /// Conjugated dot product: the first vector is conjugated in each term.
        /// </summary>
        public abstract DoubleComplex Zdotc(int n,
            DoubleComplex[] x, int xOffset, int incx,
            DoubleComplex[] y, int yOffset, int incy);

        /// <summary>
        /// Swaps the contents of two vectors.
        /// </summary>
        /// <param name="n">The number of elements in each vector.</param>
        /// <param name="x">The first vector.</param>
        /// <param name="xOffset">Offset index of first element
        /// in <paramref name="x"/>.</param>
        /// <param name="incx">Index increment between successive elements in
        /// <paramref name="x"/>.</param>
        /// <param name="y">The second vector.</param>
        /// <param name="yOffset">Offset index of first element in
        /// <paramref name="y"/>.</param>
        /// <param name="incy">Index increment between successive elements in
        /// <paramref name="y"/>.</param>
        public abstract void Zswap(int n,
            DoubleComplex[] x, int xOffset, int incx,
            DoubleComplex[] y, int yOffset, int incy);

        /// <summary>
        /// Copies a vector to another vector.
        /// </summary>
        /// <param name="n">The number of elements to copy.</param>
        /// <param name="x">The source vector.</param>
        /// <param name="xOffset">Offset index of first element
        /// in <paramref name="x"/>.</param>
        /// <param name="incx">Index increment between successive elements in
        /// <paramref name="x"/>.</param>
        /// <param name="y">The destination vector.</param>
        /// <param name="yOffset">Offset index of first element in
        /// <paramref name="y"/>.</param>
        /// <param name="incy">Index increment between successive elements in
        /// <paramref name="y"/>.</param>
        public abstract void Zcopy(int n,
            DoubleComplex[] x, int xOffset, int incx,
            DoubleComplex[] y, int yOffset, int incy);

        /// <summary>
        /// Computes the two norm of a vector.
        /// </summary>
        /// <param name="n">The number of elements in <paramref name="x"/>.</param>
        /// <param name="x">The vector.</param>
        /// <param name="xOffset">Offset index of first element
        /// in <paramref name="x"/>.</param>
        /// <param name="incx">Index increment between successive elements in
        /// <paramref name="x"/>.</param>
        /// <returns>The two norm of the vector.</returns>
        public abstract double Dznrm2(int n,
            DoubleComplex[] x, int xOffset, int incx);

        /// <summary>
        /// Sums the moduli of the elements.
        /// </summary>
        public abstract double Dzasum(int n,
            DoubleComplex[] x, int xOffset, int incx);

        /// <summary>
        /// Returns the 1-based index of the element with the largest modulus, following the Fortran
        /// convention.
        /// </summary>
        public abstract int Izamax(int n,
            DoubleComplex[] x, int xOffset, int incx);
    }

    /// <summary>
    /// Provides BLAS routines that are implemented in managed code.
    /// </summary>
    public sealed class ManagedComplexBlasLevel1 : ComplexBlasLevel1
    {
        internal ManagedComplexBlasLevel1()
            : base()
        {
        }

        public override void Zscal(int n, DoubleComplex alpha,
            DoubleComplex[] x, int xOffset, int incx)
        {
            // A multiplier of one, or an empty vector, leaves the data unchanged, so no work is
            // done.
            if (n == 0 || alpha == 1.0)
            {
                return;
            }

            // Elements are set to zero directly rather than multiplied, so existing NaN or
            // infinity values do not survive.
            if (alpha == 0.0)
            {
                for (int i = 0; i < n; i++)
                {
                    x[xOffset + i * incx] = DoubleComplex.Zero;
                }
                return;
            }

            // A real multiplier scales both parts with two real multiplications instead of a full
            // complex product.
            if (alpha.Im == 0.0)
            {
                if (alpha.Re == 1.0)
                {
                    return;
                }

                for (int i = 0; i < n; i++)
                {
                    DoubleComplex value = x[xOffset + i * incx];
                    x[xOffset + i * incx] = new DoubleComplex(
                            alpha.Re * value.Re, alpha.Re * value.Im);
                }
                return;
            }

            for (int i = 0; i < n; i++)
            {
                x[xOffset + i * incx] = alpha * x[xOffset + i * incx];
            }
        }


        public override void Zaxpy(int n, DoubleComplex alpha,
            DoubleComplex[] x, int xOffset, int incx,
            DoubleComplex[] y, int yOffset, int incy)
        {
            // Adding zero times x changes nothing, so x is never read.
            if (alpha == 0.0)
            {
                return;
            }

            if (alpha.Im == 0.0)
            {
                for (int i = 0; i < n; i++)
                {
                    DoubleComplex xValue = x[xOffset + i * incx];
                    DoubleComplex yValue = y[yOffset + i * incy];
                    y[yOffset + i * incy] = new DoubleComplex(
                        yValue.Re + alpha.Re * xValue.Re, yValue.Im + alpha.Re * xValue.Im);
                }
                return;
            }

            for (int i = 0; i < n; i++)
            {
                DoubleComplex xValue = x[xOffset + i * incx];
                DoubleComplex yValue = y[yOffset + i * incy];
                // Expanded complex product: (a + bi)(c + di) = (ac - bd) + (ad + bc)i, added to y.
                y[yOffset + i * incy] = new DoubleComplex(yValue.Re + alpha.Re * xValue.Re - alpha.Im * xValue.Im,
                    yValue.Im + alpha.Re * xValue.Im + alpha.Im * xValue.Re);
            }
        }

        public override DoubleComplex Zdotc(int n,
            DoubleComplex[] x, int xOffset, int incx,
            DoubleComplex[] y, int yOffset, int incy)
        {
            DoubleComplex result = DoubleComplex.Zero;

            for (int i = 0; i < n; i++)
            {
                result += DoubleComplex.ConjugateMultiply(x[xOffset + i * incx], y[yOffset + i * incy]);
            }

            return result;
        }

        public override DoubleComplex Zdotu(int n,
            DoubleComplex[] x, int xOffset, int incx,
            DoubleComplex[] y, int yOffset, int incy)
        {
            DoubleComplex result = DoubleComplex.Zero;

            for (int i = 0; i < n; i++)
            {
                result += x[xOffset + i * incx] * y[yOffset + i * incy];
            }

            return result;
        }


        public override void Zswap(int n,
            DoubleComplex[] x, int xOffset, int incx,
            DoubleComplex[] y, int yOffset, int incy)
        {
            for (int i = 0; i < n; i++)
            {
                DoubleComplex temp = x[xOffset + i * incx];
                x[xOffset + i * incx] = y[yOffset + i * incy];
                y[yOffset + i * incy] = temp;
            }
        }

        public override void Zcopy(int n,
            DoubleComplex[] x, int xOffset, int incx,
            DoubleComplex[] y, int yOffset, int incy)
        {
            for (int i = 0; i < n; i++)
            {
                y[yOffset + i * incy] = x[xOffset + i * incx];
            }
        }

        public override double Dznrm2(int n,
            DoubleComplex[] x, int xOffset, int incx)
        {
            // An empty vector, or a non-positive stride, gives 0.
            if (n < 1 || incx < 1)
            {
                return 0.0;
            }
            else if (n == 1)
            {
                return x[xOffset].Modulus;
            }
            else
            {
                // Scaled sum of squares: scale holds the largest modulus so far and sum holds the
                // sum of (|x|/scale)^2, which avoids overflow and underflow. Starting sum at 1
                // accounts for the element that sets scale.
                double scale = 0.0;
                double sum = 1.0;

                for (int i = 0; i < n; i++)
                {
                    DoubleComplex value = x[xOffset + i * incx];
                    if (!value.IsZero)
                    {
                        double v = value.Modulus;
                        if (scale < v)
                        {
                            // A new maximum rescales the earlier sum; for moduli 3 and then 4, sum
                            // goes from 1 to 1 + 1*(3/4)^2 = 1.5625, and the result is
                            // 4*sqrt(1.5625) = 5.
                            double ratio = scale / v;
                            scale = v;
                            sum = 1 + sum * (ratio * ratio);
                        }
                        else
                        {
                            double ratio = v / scale;
                            sum += ratio * ratio;
                        }
                    }
                }

                if (scale == 0.0)
                {
                    return 0.0;
                }
                else
                {
                    return scale * Math.Sqrt(sum);
                }
            }
        }

        public override double Dzasum(int n,
            DoubleComplex[] x, int xOffset, int incx)
        {
            double result = 0.0;

            // A non-positive stride gives 0.
            if (incx >= 1)
            {
                for (int i = 0; i < n; i++)
                {
                    result += x[xOffset + i * incx].Modulus;
                }
            }

            return result;
        }

        public override int Izamax(int n,
            DoubleComplex[] x, int xOffset, int incx)
        {
            double max = 0d;
            int index = 0;

            // The comparison is strict, so ties keep the first index, and an all-zero vector
            // returns 1.
            for (int i = 0; i < n; i++)
            {
                double xi = x[xOffset + i * incx].Modulus;
                if (xi > max)
                {
                    index = i;
                    max = xi;
                }
            }

            return 1 + index;
        }
    }
}
