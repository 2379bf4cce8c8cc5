using System;

namespace Extreme.Mathematics.LinearAlgebra.Providers
{
	/// <summary>
	/// Implements BLAS level 1 routines for complex scalar, vector
	/// operations in managed code.
	/// </summary>
	public sealed class ManagedComplexBlasLevel1 : ComplexBlasLevel1
	{
		internal ManagedComplexBlasLevel1() { }

		/// <summary>
		/// Zscal scales an n-element complex vector x by a complex constant alpha.
		/// </summary>
		/// <param name="n">Number of elements in vectors x and y.</param>
		/// <param name="alpha">Complex scalar value.</param>
		/// <param name="x">Data array for the complex vector x.</param>
		/// <param name="xOffset">Offset to the first element of x.</param>
		/// <param name="incx">Increment for the elements of x.</param>
		public override void Zscal(int n, DoubleComplex alpha, DoubleComplex[] x, int xOffset, int incx)
		{
			// With n == 0 or alpha == 1, x is left exactly as it is and no element is touched.
			if (n == 0 || alpha == 1.0)
				return;

			if (incx == 1)
			{
				// A purely real alpha multiplies by a double instead of a full complex product.
				if (alpha.Im == 0.0)
				{
					if (alpha.Re == 0.0)
					{
						// A zero alpha is sent to Elementary.MultiplyByZero instead of a plain
						// multiply.
						for (int i = 0; i < n; i++)
							x[xOffset + i] = Elementary.MultiplyByZero(x[xOffset + i]);
					}
					else
					{
						for (int i = 0; i < n; i++)
							x[xOffset + i] *= alpha.Re;
					}
				}
				else
				{
					for (int i = 0; i < n; i++)
						x[xOffset + i] *= alpha;
				}
			}
			else
			{
                int xi = xOffset;
                if (incx < 0)
                    xi -= (n - 1) * incx;

                if (alpha.Im == 0.0)
				{
					if (alpha.Re == 0.0)
					{
						for (int i = 0; i < n; i++)
						{
							x[xi] = Elementary.MultiplyByZero(x[xi]);
							xi += incx;
						}
					}
					else
					{
						for (int i = 0; i < n; i++)
						{
							x[xi] *= alpha.Re;
							xi += incx;
						}
					}
				}
				else
				{
                    for (int i = 0; i < n; i++)
                    {
                        x[xi] *= alpha;
                        xi += incx;
                    }
                }
			}
		}

		#region Zaxpy

		/// <summary>
		/// Zaxpy computes a complex constant time a complex n-vector x,
		/// plus a complex n-vector y, overwriting the original vector y.
		/// </summary>
		/// <param name="n">Number of elements in vectors x and y.</param>
		/// <param name="alpha">Complex scalar value.</param>
		/// <param name="x">Data array for the complex vector x.</param>
		/// <param name="xOffset">Offset to the first element of x.</param>
		/// <param name="incx">Increment for the elements of x.</param>
		/// <param name="y">Data array for the complex vector y.</param>
		/// <param name="yOffset">Offset to the first element of y.</param>
		/// <param name="incy">Increment for the elements of y.</param>
		public override void Zaxpy(int n, DoubleComplex alpha, DoubleComplex[] x, int xOffset, int incx,
			DoubleComplex[] y, int yOffset, int incy)
		{
			// With alpha == 0, y is returned unchanged and x is never read.
			if (alpha == 0.0)
				return;

			if (incx == 1 && incy == 1)
			{
				// The unit alpha case just adds x, with no multiply.
				if (alpha == 1.0)
				{
					for (int i = 0; i < n; i++)
						y[yOffset + i] += x[xOffset + i];
				}
				else
				{
					for (int i = 0; i < n; i++)
						y[yOffset + i] += alpha * x[xOffset + i];
				}
			}
			else
			{
				int xi = xOffset;
				if (incx < 0)
					xi -= (n - 1) * incx;
				int yi = yOffset;
				if (incy < 0)
					yi -= (n - 1) * incy;

				// A real alpha scales by alpha.Re only. Its unit case adds x directly, as in the
				// contiguous branch.
				if (alpha.Im == 0.0)
				{
					if (alpha.Re == 1.0)
					{
						for (int i = 0; i < n; i++)
						{
							y[yi] += x[xi];
							xi += incx;
							yi += incy;
						}
					}
					else
					{
						for (int i = 0; i < n; i++)
						{
							y[yi] += alpha.Re * x[xi];
							xi += incx;
							yi += incy;
						}
					}
				}
				else
				{
					for (int i = 0; i < n; i++)
					{
						y[yi] += alpha * x[xi];
						xi += incx;
						yi += incy;
					}
				}
			}
		}

		#endregion

		#region Zdot

		/// <summary>
		/// Computes the dot product of the conjugate of a complex n-vector x
		/// and a complex n-vector y.
		/// </summary>
		/// <param name="n">Number of elements in vectors x and y.</param>
		/// <param name="x">Data array for the complex vector x.</param>
		/// <param name="xOffset">Offset to the first element of x.</param>
		/// <param name="incx">Increment for the elements of x.</param>
		/// <param name="y">Data array for the complex vector y.</param>
		/// <param name="yOffset">Offset to the first element of y.</param>
		/// <param name="incy">Increment for the elements of y.</param>
		/// <returns>The conjugate dot product of x and y.</returns>
		public override DoubleComplex Zdotc(int n, DoubleComplex[] x, int xOffset, int incx,
			DoubleComplex[] y, int yOffset, int incy)
		{
			DoubleComplex result = DoubleComplex.Zero;
			// Each term takes the conjugate of the x element, as the summary states. With n <= 0
			// the result is zero.
			if (incx == 1 && incy == 1)
			{
				for (int i = 0; i < n; i++)
					result += DoubleComplex.ConjugateMultiply(x[i + xOffset], y[i + yOffset]);
				return result;
			}
			else
			{
				int xi = xOffset;
				if (incx < 0)
					xi -= (n - 1) * incx;
				int yi = yOffset;
				if (incy < 0)
					yi -= (n - 1) * incy;

				for (int i = 0; i < n; i++)
				{
					result += DoubleComplex.ConjugateMultiply(x[xi], y[yi]);
					xi += incx;
					yi += incy;
				}
				return result;
			}
		}

		#endregion

		#region Zdotu

		/// <summary>
		/// Computes the dot product of a complex n-vector x and a complex n-vector y.
		/// </summary>
		/// <param name="n">Number of elements in vectors x and y.</param>
		/// <param name="x">Data array for the complex vector x.</param>
		/// <param name="xOffset">Offset to the first element of x.</param>
		/// <param name="incx">Increment for the elements of x.</param>
		/// <param name="y">Data array for the complex vector y.</param>
		/// <param name="yOffset">Offset to the first element of y.</param>
		/// <param name="incy">Increment for the elements of y.</param>
		/// <returns>The dot product of x and y.</returns>
		public override DoubleComplex Zdotu(int n, DoubleComplex[] x, int xOffset, int incx,
			DoubleComplex[] y, int yOffset, int incy)
		{
			DoubleComplex result = DoubleComplex.Zero;
			if (incx == 1 && incy == 1)
			{
				// This is the unconjugated product, so Zdotu(x, x) is generally not real.
				for (int i = 0; i < n; i++)
					result += x[i + xOffset] * y[i + yOffset];
				return result;
			}
			else
			{
				int xi = xOffset;
				if (incx < 0)
					xi -= (n - 1) * incx;
				int yi = yOffset;
				if (incy < 0)
					yi -= (n - 1) * incy;

				for (int i = 0; i < n; i++)
				{
					result += x[xi] * y[yi];
					xi += incx;
					yi += incy;
				}
				return result;
			}
		}

		#endregion

		#region Zswap

		/// <summary>
		/// Zswap exchanges the contents of two complex n-vectors x and y.
		/// </summary>
		/// <param name="n">Number of elements in vectors x and y.</param>
		/// <param name="x">Data array for the complex vector x.</param>
		/// <param name="xOffset">Offset to the first element of x.</param>
		/// <param name="incx">Increment for the elements of x.</param>
		/// <param name="y">Data array for the complex vector y.</param>
		/// <param name="yOffset">Offset to the first element of y.</param>
		/// <param name="incy">Increment for the elements of y.</param>
		public override void Zswap(int n, DoubleComplex[] x, int xOffset, int incx, DoubleComplex[] y, int yOffset, int incy)
		{
			if (incx == 1 && incy == 1)
			{
				for (int i = 0; i < n; i++)
				{
					// The old x value is held in temp so it survives being overwritten before it
					// is stored into y.
					DoubleComplex temp = x[i + xOffset];
					x[i + xOffset] = y[i + yOffset];
					y[i + yOffset] = temp;
				}
			}
			else
			{
				int xi = xOffset;
				if (incx < 0)
					xi -= (n - 1) * incx;
				int yi = yOffset;
				if (incy < 0)
					yi -= (n - 1) * incy;

				for (int i = 0; i < n; i++)
				{
					DoubleComplex temp = x[xi];
					x[xi] = y[yi];
					y[yi] = temp;
					xi += incx;
					yi += incy;
				}
			}
		}

		#endregion

		#region Zcopy

		/// <summary>
		/// Zcopy copies the contents of a complex n-vector x to a complex n-vector y.
		/// </summary>
		/// <param name="n">Number of elements in vectors x and y.</param>
		/// <param name="x">Data array for the complex vector x.</param>
		/// <param name="xOffset">Offset to the first element of x.</param>
		/// <param name="incx">Increment for the elements of x.</param>
		/// <param name="y">Data array for the complex vector y.</param>
		/// <param name="yOffset">Offset to the first element of y.</param>
		/// <param name="incy">Increment for the elements of y.</param>
		public override void Zcopy(int n, DoubleComplex[] x, int xOffset, int incx, DoubleComplex[] y, int yOffset, int incy)
		{
			if (incx == 1 && incy == 1)
			{
				// Array.Copy copies overlapping ranges of the same array as if through a temporary
				// buffer. The strided loop below copies one element at a time in order.
				Array.Copy(x, xOffset, y, yOffset, n);
			}
			else
			{
				int xi = xOffset;
				if (incx < 0)
					xi -= (n - 1) * incx;
				int yi = yOffset;
				if (incy < 0)
					yi -= (n - 1) * incy;

				for (int i = 0; i < n; i++)
				{
					y[yi] = x[xi];
					xi += incx;
					yi += incy;
				}
			}
		}

		#endregion

		#region Dznrm2

		/// <summary>
		/// Dznrm2 returns the Euclidean norm of a complex n-vector x.
		/// </summary>
		/// <param name="n">Number of elements in vectors x and y.</param>
		/// <param name="x">Data array for the complex vector x.</param>
		/// <param name="xOffset">Offset to the first element of x.</param>
		/// <param name="incx">Increment for the elements of x.</param>
		/// <returns>The Euclidean norm of x.</returns>
		public override double Dznrm2(int n, DoubleComplex[] x, int xOffset, int incx)
		{
			// Find first non-zero element.
			int i = 0;
			int xi = xOffset;
			if (incx < 0)
				xi -= (n - 1) * incx;
			// Leading zeros are skipped so that scale is non-zero before the ratio modulus / scale
			// is taken. Otherwise a zero seen while scale is still 0 would compute 0/0 and give
			// NaN.
			while (i < n && x[xi] == 0.0)
			{
				i++;
				xi += incx;
			}
			// This covers all-zero vectors and n <= 0. Both return 0 without entering the scaled
			// loop.
			if (i == n)
				return 0.0;

			// The rule kept is norm = scale * sqrt(ssq), with scale being the largest modulus seen
			// so far. Working with ratios no greater than 1 keeps squares of large moduli from
			// overflowing. For the first non-zero element temp is 0, so scale becomes its modulus
			// and ssq stays 1.
			double scale = 0.0;
			double ssq = 1.0;
			// Note that the elements before element i are zero.
			while (i < n)
			{
				double modulus = x[xi].Modulus;
				if (scale < modulus)
				{
					// A new maximum rescales the running sum to the new scale. For moduli 3 then
					// 4: after 3, scale = 3 and ssq = 1. At 4, temp = 0.75, ssq = 1 + 0.5625 =
					// 1.5625 and scale = 4, so the result is 4 * 1.25 = 5.
					double temp = scale / modulus;
					scale = modulus;
					ssq = 1 + ssq * (temp * temp);
				}
				else
				{
					double temp = modulus / scale;
					ssq = ssq + (temp * temp);
				}
				xi += incx;
				i++;
			}

			return scale * Math.Sqrt(ssq);

		}

		#endregion Dznrm2

		#region Dzasum

		/// <summary>
		/// Dzasum takes the sum of the absolute values of an n-vector.
		/// </summary>
		/// <param name="n">Number of elements in vectors x and y.</param>
		/// <param name="x">Data array for the complex vector x.</param>
		/// <param name="xOffset">Offset to the first element of x.</param>
		/// <param name="incx">Increment for the elements of x.</param>
		/// <returns>The sum of the absolute values of the n-vector x.</returns>
		public override double Dzasum(int n, DoubleComplex[] x, int xOffset, int incx)
		{
			double result = 0.0;
			if (incx == 1)
			{
				for (int i = 0; i < n; i++)
				{
					DoubleComplex c = x[xOffset + i];
					// Each element adds |Re| + |Im|, not its modulus. For example, 3 + 4i adds 7,
					// not 5.
					result += Math.Abs(c.Re) + Math.Abs(c.Im);
				}
			}
			else
			{
				int xi = xOffset;
				if (incx < 0)
					xi -= (n - 1) * incx;

				for (int i = 0; i < n; i++)
				{
					DoubleComplex c = x[xi];
					result += Math.Abs(c.Re) + Math.Abs(c.Im);
					xi += incx;
				}
			}
			return result;
		}

		#endregion

		#region Izamax

		/// <summary>
		/// Izamax finds the index of the first element having the
		/// maximum modulus in a complex n-vector x.
		/// </summary>
		/// <remarks>
		/// The returned index is one-based. If all elements are zero,
		/// the result is 1.
		/// </remarks>
		/// <param name="n">Number of elements in vectors x and y.</param>
		/// <param name="x">Data array for the complex vector x.</param>
		/// <param name="xOffset">Offset to the first element of x.</param>
		/// <param name="incx">Increment for the elements of x.</param>
		/// <returns>The index of the element with maximum modulus.</returns>
		public override int Izamax(int n, DoubleComplex[] x, int xOffset, int incx)
		{
			double maxValue = 0.0;
			int result = 0;
			for (int i = 0; i < n; i++)
			{
				// Element i sits at xOffset + i * incx. As in the other routines, the start is
				// shifted for a negative incx.
				double modulus = x[(incx < 0 ? xOffset - (n - 1) * incx : xOffset) + i * incx].Modulus;

				// The strict comparison keeps the first of several equal maxima. If every element
				// is zero, or n <= 0, result stays 0 and the method returns 1.
				if (modulus > maxValue)
				{
					result = i;
					maxValue = modulus;
				}
			}
			// Convert to the one-based index documented above.
			return result + 1;
		}

		#endregion
	}
}
