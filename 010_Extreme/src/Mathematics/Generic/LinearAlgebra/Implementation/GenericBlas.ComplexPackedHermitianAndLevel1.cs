/*
 * Implements Hermitian BLAS routines (a full-storage rank-k update, a packed matrix-vector
 * product, and packed rank-1 and rank-2 updates) plus complex Givens rotation setup, vector
 * scaling and swapping, all over a generic real scalar T. Each Hermitian routine first checks its
 * arguments and, on the first bad one, passes the routine name and a numeric code to WH and
 * returns without touching any data. It then takes quick exits, applies beta, and picks a loop by
 * triangle and by whether strides are one. Strided vectors are read through AsArray1D with their
 * Stride. A negative stride starts the walk at the far end of the storage. Packed matrices store
 * one triangle column by column in a single array.
 */
using System;
using Extreme.Mathematics;
using Extreme.Mathematics.Implementation;
using Extreme.Collections;

namespace Extreme.Mathematics.Generic.LinearAlgebra.Implementation
{
	/// <summary>
	/// Represents BLAS (Basic Linear Algebra Subprograms) operations
	/// using a generic implementation in C#.
	/// </summary>
	public partial class GenericBlas<T> : LinearAlgebraOperations<T, Complex<T>>
	{
		///<inheritdoc/>
		public override void HermitianRankUpdate(
			MatrixTriangle uplo, TransposeOperation trans, int n, int k, T alpha,
			Array2D<Complex<T>> a, T beta, Array2D<Complex<T>> c)
		{
			Complex<T> tmpw = Complex<T>.Zero;
			int info = 0;
			int j = 0;
			int l = 0;

			int nrowa = 0;
			int jl = 0;

			bool upper;

			// The leading dimensions come from the arrays themselves and are checked below against
			// the number of rows that each matrix must hold.
			int lda = a.LeadingDimension;
			int ldc = c.LeadingDimension;

			// A holds n rows for C := alpha*A*A^H + beta*C and k rows for C := alpha*A^H*A +
			// beta*C, so the lda check depends on trans.
			if (trans == TransposeOperation.None)
			{
				nrowa = n;
			}
			else
			{
				nrowa = k;
			}

			upper = uplo == MatrixTriangle.Upper;
			// The code is the one-based position of the first invalid argument in the
			// Fortran-style argument list, which counts alpha, A and beta as well; for example, 7
			// is lda and 10 is ldc.
			info = 0;
			if ((!upper) && (uplo != MatrixTriangle.Lower))
			{
				info = 1;
			}
			else if ((trans != TransposeOperation.None) && (trans != TransposeOperation.ConjugateTranspose))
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
			if (info != 0)
			{
				WH("ZHERK ", info);
				return;
			}
			// Because && binds tighter than ||, this reads n == 0 || ((alpha == 0 || k == 0) &&
			// beta == 1); with alpha or k zero but beta not one, C must still be scaled.
			if ((n == 0) || (alpha.Equals(Operations<T>.Zero) || k == 0) && beta.Equals(Operations<T>.One))
				return;

			// With alpha zero only the selected triangle of C is scaled by beta, and the diagonal
			// keeps only its real part, as a Hermitian matrix requires.
			if (alpha.Equals(Operations<T>.Zero))
			{
				if (upper)
				{
					if (beta.Equals(Operations<T>.Zero))
					{
						// beta zero writes zeros instead of multiplying, so old values in C,
						// including NaN, are never read.
						for (j = 0; j < n; j++)
						{
							Array1D<Complex<T>> jaj = c.Column(j);
							ZJ<Complex<T>>.O(j + 1, Operations<Complex<T>>.Zero, jaj);
							jl = j + 1;
						}
					}
					else
					{
						// Column j of the upper triangle has j entries above the diagonal; those
						// go to ZJ with beta, and the diagonal is handled separately so that its
						// imaginary part is dropped.
						for (j = 0; j < n; j++)
						{
							Array1D<Complex<T>> jaj = c.Column(j);
							ZJ<T>.O(j, new Complex<T>(beta), jaj);
							jl = j;
							c[j, j] = new Complex<T>(Operations<T>.Multiply(beta, c[j, j].Re));
						}
					}
				}
				else
				{
					if (beta.Equals(Operations<T>.Zero))
					{
						for (j = 0; j < n; j++)
						{
							Array1D<Complex<T>> jaj = c.Column(j);
							ZJ<Complex<T>>.O(n - j, Operations<Complex<T>>.Zero, jaj.From(j));
							jl = n;
						}
					}
					else
					{
						// In the lower triangle, column j's diagonal sits at row j and the n-j-1
						// entries below it start at row j+1.
						for (j = 0; j < n; j++)
						{
							Array1D<Complex<T>> jaj = c.Column(j);
							c[j, j] = new Complex<T>(Operations<T>.Multiply(beta, c[j, j].Re));
							ZJ<T>.O(n - j - 1, new Complex<T>(beta), jaj.From(j + 1));
							jl = n;
						}
					}
				}
			}
			else
			{
				// With no transpose, column j of C is built from columns of A: for each l, column
				// l of A is combined with alpha*conj(A[j,l]), where iva is row j of A.
				if (trans == TransposeOperation.None)
				{
					if (upper)
					{
						for (j = 0; j < n; j++)
						{
							Array1D<Complex<T>> jaj = c.Column(j);
							ArraySlice<Complex<T>> iva = a.Row(j);
							// beta one leaves the off-diagonal entries alone, but the diagonal is
							// still reset to its real part.
							if (beta.Equals(Operations<T>.Zero))
							{
								ZJ<Complex<T>>.O(j + 1, Operations<Complex<T>>.Zero, jaj);
								jl = j + 1;
							}
							else if (!beta.Equals(Operations<T>.One))
							{
								ZJ<T>.O(j, new Complex<T>(beta), jaj);
								jl = j;
								c[j, j] = new Complex<T>(Operations<T>.Multiply(beta, c[j, j].Re));
							}
							else
							{
								c[j, j] = new Complex<T>(c[j, j].Re);
							}
							for (l = 0; l < k; l++)
							{
								Array1D<Complex<T>> lal = a.Column(l);
								// Columns whose coefficient A[j,l] is zero add nothing and are
								// skipped.
								if (!iva[l].Equals(Operations<Complex<T>>.Zero))
								{
									tmpw = Operations<Complex<T>>.Multiply(new Complex<T>(alpha), Complex<T>.Conjugate(iva[l]));
									ZJ<T>.O(j, jaj, tmpw, lal);
									jl = j;
									// Only the real part is added on the diagonal; for example,
									// alpha=2 and A[j,l]=1+i give tmpw=2-2i and tmpw*(1+i)=4,
									// which is 2*|1+i|^2.
									jaj[j] = new Complex<T>(Operations<T>.Add(jaj[j].Re, Operations<Complex<T>>.Multiply(tmpw, a[jl, l]).Re));
								}
							}
						}
					}
					else
					{
						for (j = 0; j < n; j++)
						{
							Array1D<Complex<T>> jaj = c.Column(j);
							ArraySlice<Complex<T>> iva = a.Row(j);
							if (beta.Equals(Operations<T>.Zero))
							{
								ZJ<Complex<T>>.O(n - j, Operations<Complex<T>>.Zero, jaj.From(j));
								jl = n;
							}
							else if (!beta.Equals(Operations<T>.One))
							{
								c[j, j] = new Complex<T>(Operations<T>.Multiply(beta, c[j, j].Re));
								ZJ<T>.O(n - j - 1, new Complex<T>(beta), jaj.From(j + 1));
								jl = n;
							}
							else
							{
								c[j, j] = new Complex<T>(c[j, j].Re);
							}
							for (l = 0; l < k; l++)
							{
								Array1D<Complex<T>> lal = a.Column(l);
								if (!iva[l].Equals(Operations<Complex<T>>.Zero))
								{
									tmpw = Operations<Complex<T>>.Multiply(new Complex<T>(alpha), Complex<T>.Conjugate(iva[l]));
									jaj[j] = new Complex<T>(Operations<T>.Add(jaj[j].Re, Operations<Complex<T>>.Multiply(tmpw, iva[l]).Re));
									// Below the diagonal, the n-j-1 entries from row j+1 of column
									// j pair with the same rows of column l of A.
									ZJ<T>.O(n - j - 1, jaj.From(j + 1), tmpw, lal.From(j + 1));
									jl = n;
								}
							}
						}
					}
				}
				else
				{
					// In the A^H*A form, each entry C[l,j] is computed on its own from columns l
					// and j of A instead of by column updates.
					if (upper)
					{
						for (j = 0; j < n; j++)
						{
							Array1D<Complex<T>> laj = a.Column(j);
							Array1D<Complex<T>> jaj = c.Column(j);
							for (l = 0; l < j; l++)
							{
								Array1D<Complex<T>> lal = a.Column(l);
								tmpw = Operations<Complex<T>>.Zero;
								tmpw = Operations<Complex<T>>.Add(tmpw, ZJ<T>.V(k, lal, laj));
								jl = k;
								// With beta zero the old C[l,j] is not read, so garbage or NaN in
								// C does not reach the result.
								if (beta.Equals(Operations<T>.Zero))
								{
									jaj[l] = Operations<Complex<T>>.Multiply(new Complex<T>(alpha), tmpw);
								}
								else
								{
									jaj[l] = Operations<Complex<T>>.Add(Operations<Complex<T>>.Multiply(new Complex<T>(alpha), tmpw), Operations<Complex<T>>.Multiply(new Complex<T>(beta), jaj[l]));
								}
							}
							// The diagonal is alpha times the sum of |A[l,j]|^2 over the k rows,
							// which is real by construction, plus beta times the real part of the
							// old diagonal.
							T tmpa = Operations<T>.Zero;
							for (l = 0; l < k; l++)
							{
								tmpa = Operations<T>.Add(tmpa, laj[l].MagnitudeSquared);
							}
							if (beta.Equals(Operations<T>.Zero))
							{
								c[j, j] = new Complex<T>(Operations<T>.Multiply(alpha, tmpa));
							}
							else
							{
								c[j, j] = new Complex<T>(Operations<T>.Add(
									Operations<T>.Multiply(alpha, tmpa),
									Operations<T>.Multiply(beta, c[j, j].Re)));
							}
						}
					}
					else
					{
						for (j = 0; j < n; j++)
						{
							Array1D<Complex<T>> laj = a.Column(j);
							Array1D<Complex<T>> jaj = c.Column(j);
							T tmpa = Operations<T>.Zero;
							for (l = 0; l < k; l++)
							{
								tmpa = Operations<T>.Add(tmpa, laj[l].MagnitudeSquared);
							}
							if (beta.Equals(Operations<T>.Zero))
							{
								c[j, j] = new Complex<T>(Operations<T>.Multiply(alpha, tmpa));
							}
							else
							{
								c[j, j] = new Complex<T>(Operations<T>.Add(
									Operations<T>.Multiply(alpha, tmpa),
									Operations<T>.Multiply(beta, c[j, j].Re)));
							}
							// The lower triangle fills rows j+1..n-1 of column j after the
							// diagonal.
							for (l = j + 1; l < n; l++)
							{
								Array1D<Complex<T>> lal = a.Column(l);
								tmpw = Operations<Complex<T>>.Zero;
								tmpw = Operations<Complex<T>>.Add(tmpw, ZJ<T>.V(k, lal, laj));
								jl = k;
								if (beta.Equals(Operations<T>.Zero))
								{
									jaj[l] = Operations<Complex<T>>.Multiply(new Complex<T>(alpha), tmpw);
								}
								else
								{
									jaj[l] = Operations<Complex<T>>.Add(Operations<Complex<T>>.Multiply(new Complex<T>(alpha), tmpw), Operations<Complex<T>>.Multiply(new Complex<T>(beta), jaj[l]));
								}
							}
						}
					}
				}
			}
		}

		///<inheritdoc/>
		public void PackedHermitianMultiplyAndAddInPlace(MatrixTriangle uplo, int n, Complex<T> alpha,
			Array1D<Complex<T>> ap, ArraySlice<Complex<T>> x, Complex<T> beta, ArraySlice<Complex<T>> y)
		{
			// Computes y := alpha*A*x + beta*y, where A is Hermitian and only the uplo triangle is
			// held in ap.
			Complex<T> tmp1, tmp2;
			int i, info;
			int jx, jy, ix, iy;
			int k, kk, kx, kxw, kyw;

			Array1D<Complex<T>> xArray = x.AsArray1D();
			int incx = x.Stride;

			Array1D<Complex<T>> yArray = y.AsArray1D();
			int incy = y.Stride;

			info = 0;
			if ((uplo != MatrixTriangle.Upper) && (uplo != MatrixTriangle.Lower))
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
				WH("ZHPMV ", info);
				return;
			}
			// Nothing changes when n is zero, or when alpha is zero and beta is one.
			if ((n == 0) || (alpha.Equals(Complex<T>.Zero) && beta.Equals(Complex<T>.One)))
				return;

			// The starting positions are one-based, as in BLAS; for example, n=4 and incx=-2 give
			// kxw=7, so after subtracting one the walk visits 6, 4, 2, 0.
			if (incx > 0)
				kxw = 1;
			else
				kxw = 1 - (n - 1) * incx;
			if (incy > 0)
				kyw = 1;
			else
				kyw = 1 - (n - 1) * incy;
			// y is scaled by beta before any product is added; beta zero stores zeros, so old
			// values in y are not read.
			if (!beta.Equals(Complex<T>.One))
			{
				if (incy == 1)
				{
					if (beta.Equals(Complex<T>.Zero))
					{
						ZJ<Complex<T>>.O(n, Complex<T>.Zero, y);
						i = n;
					}
					else
					{
						ZJ<T>.O(n, beta, y);
						i = n;
					}
				}
				else
				{
					iy = kyw - 1;
					if (beta.Equals(Complex<T>.Zero))
					{
						for (i = 0; i < n; i++)
						{
							yArray[iy] = Complex<T>.Zero;
							iy += incy;
						}
					}
					else
					{
						for (i = 0; i < n; i++)
						{
							yArray[iy] = Operations<Complex<T>>.Multiply(beta, yArray[iy]);
							iy += incy;
						}
					}
				}
			}
			// After the scaling, alpha zero leaves nothing to add.
			if (alpha.Equals(Complex<T>.Zero))
				return;
			// kk is the packed offset of the current column's first stored entry.
			kk = 0;
			if (uplo == MatrixTriangle.Upper)
			{
				if (incx == 1 && incy == 1)
				{
					for (k = 0; k < n; k++)
					{
						// In the upper triangle, column k supplies A[i,k] for i<k: tmp1=alpha*x[k]
						// spreads it into y[i], and tmp2 gathers the conjugate-weighted sum that
						// row k needs, since A[k,i] is conj(A[i,k]).
						tmp1 = Operations<Complex<T>>.Multiply(alpha, xArray[k]);
						tmp2 = Complex<T>.Zero;
						kx = kk;
						for (i = 0; i < k; i++)
						{
							yArray[i] = Operations<Complex<T>>.Add(yArray[i], Operations<Complex<T>>.Multiply(tmp1, ap[kx]));
							tmp2 = Operations<Complex<T>>.Add(tmp2, Operations<Complex<T>>.ConjugateMultiply(ap[kx], xArray[i]));
							kx++;
						}
						// The diagonal A[k,k] is at ap[kk+k], and only its real part is used.
						yArray[k] = Operations<Complex<T>>.Add(Operations<Complex<T>>.Add(yArray[k], Operations<Complex<T>>.Multiply(tmp1, new Complex<T>(ap[kk + k].Re))),
							Operations<Complex<T>>.Multiply(alpha, tmp2));
						// Upper column k holds k+1 entries, so the column starts are 0, 1, 3, 6,
						// ...; for n=3, the diagonals sit at 0, 2 and 5.
						kk = kk + k + 1;
					}
				}
				else
				{
					jx = kxw - 1;
					jy = kyw - 1;
					for (k = 0; k < n; k++)
					{
						tmp1 = Operations<Complex<T>>.Multiply(alpha, xArray[jx]);
						tmp2 = Complex<T>.Zero;
						// The rows above the diagonal always start from the first element of x and
						// y, so the walk restarts at the start positions for each column.
						ix = kxw - 1;
						iy = kyw - 1;
						for (kx = kk; kx < kk + k; kx++)
						{
							yArray[iy] = Operations<Complex<T>>.Add(yArray[iy], Operations<Complex<T>>.Multiply(tmp1, ap[kx]));
							tmp2 = Operations<Complex<T>>.Add(tmp2, Operations<Complex<T>>.ConjugateMultiply(ap[kx], xArray[ix]));
							ix += incx;
							iy += incy;
						}
						yArray[jy] = Operations<Complex<T>>.Add(Operations<Complex<T>>.Add(yArray[jy], Operations<Complex<T>>.Multiply(tmp1, new Complex<T>(ap[kk + k].Re))),
							Operations<Complex<T>>.Multiply(alpha, tmp2));
						jx += incx;
						jy += incy;
						kk = kk + k + 1;
					}
				}
			}
			else
			{
				if (incx == 1 && incy == 1)
				{
					for (k = 0; k < n; k++)
					{
						tmp1 = Operations<Complex<T>>.Multiply(alpha, xArray[k]);
						tmp2 = Complex<T>.Zero;
						// In the lower triangle, the diagonal is the first stored entry of the
						// column, at ap[kk].
						yArray[k] = Operations<Complex<T>>.Add(yArray[k], Operations<Complex<T>>.Multiply(tmp1, new Complex<T>(ap[kk].Re)));
						kx = kk + 1;
						for (i = k + 1; i < n; i++)
						{
							yArray[i] = Operations<Complex<T>>.Add(yArray[i], Operations<Complex<T>>.Multiply(tmp1, ap[kx]));
							tmp2 = Operations<Complex<T>>.Add(tmp2, Operations<Complex<T>>.ConjugateMultiply(ap[kx], xArray[i]));
							kx++;
						}
						yArray[k] = Operations<Complex<T>>.Add(yArray[k], Operations<Complex<T>>.Multiply(alpha, tmp2));
						// Lower column k holds n-k entries; for n=3 the column starts are 0, 3 and
						// 5.
						kk = kk + (n - k);
					}
				}
				else
				{
					jx = kxw - 1;
					jy = kyw - 1;
					for (k = 0; k < n; k++)
					{
						tmp1 = Operations<Complex<T>>.Multiply(alpha, xArray[jx]);
						tmp2 = Complex<T>.Zero;
						yArray[jy] = Operations<Complex<T>>.Add(yArray[jy], Operations<Complex<T>>.Multiply(tmp1, new Complex<T>(ap[kk].Re)));
						// ix and iy start at the diagonal row and are advanced before use, so the
						// inner loop covers rows k+1..n-1.
						ix = jx;
						iy = jy;
						for (kx = kk + 1; kx < kk + n - k; kx++)
						{
							ix = ix + incx;
							iy = iy + incy;
							yArray[iy] = Operations<Complex<T>>.Add(yArray[iy], Operations<Complex<T>>.Multiply(tmp1, ap[kx]));
							tmp2 = Operations<Complex<T>>.Add(tmp2, Operations<Complex<T>>.ConjugateMultiply(ap[kx], xArray[ix]));
						}
						yArray[jy] = Operations<Complex<T>>.Add(yArray[jy], Operations<Complex<T>>.Multiply(alpha, tmp2));
						jx = jx + incx;
						jy = jy + incy;
						kk = kk + (n - k);
					}
				}
			}
		}

		///<inheritdoc/>
		public void PackedHermitianRankUpdate(
			MatrixTriangle uplo, int n, T alpha, ArraySlice<Complex<T>> x, Array1D<Complex<T>> ap)
		{
			// Applies A := alpha*x*x^H + A to the packed Hermitian matrix, with real alpha.
			Complex<T> tmp;
			int info, j, k, kk, kx;
			int ix, jx, kxw = 0;

			Array1D<Complex<T>> xArray = x.AsArray1D();
			int incx = x.Stride;

			info = 0;
			// Any triangle other than Upper or Lower gives code 1; n and incx are checked only
			// after the triangle is valid.
			switch (uplo)
			{
				case MatrixTriangle.Upper:
				case MatrixTriangle.Lower:
					if (n < 0)
					{
						info = 2;
					}
					else if (incx == 0)
					{
						info = 5;
					}
					break;
				default:
					info = 1;
					break;
			}

			if (info != 0)
			{
				WH("ZHPR  ", info);
				return;
			}

			// Nothing changes when n is zero or alpha is zero.
			if ((n == 0) || (alpha.Equals(Complex<T>.Zero.Re)))
				return;
			// kxw is needed only for non-unit strides; a negative stride starts at the last
			// element, at zero-based index (n-1)*(-incx).
			if (incx <= 0)
				kxw = 1 - (n - 1) * incx;
			else if (incx != 1)
				kxw = 1;

			kk = 0;
			if (uplo == MatrixTriangle.Upper)
			{
				if (incx == 1)
				{
					for (j = 0; j < n; j++)
					{
						// When x[j] is zero, column j gets no update, but its diagonal is still
						// reduced to its real part.
						if (xArray[j] != Complex<T>.Zero)
						{
							// tmp is alpha*conj(x[j]), so entry (i,j) gains x[i]*tmp; on the
							// diagonal this is alpha*|x[j]|^2, which is real.
							tmp = Operations<Complex<T>>.Multiply(new Complex<T>(alpha), Complex<T>.Conjugate(xArray[j]));
							k = kk;
							for (kx = 0; kx < j; kx++)
							{
								ap[k] = Operations<Complex<T>>.Add(ap[k], Operations<Complex<T>>.Multiply(xArray[kx], tmp));
								k++;
							}
							ap[kk + j] = new Complex<T>(Operations<T>.Add(ap[kk + j].Re, Operations<Complex<T>>.Multiply(xArray[j], tmp).Re));
						}
						else
						{
							ap[kk + j] = new Complex<T>(ap[kk + j].Re);
						}
						kk = kk + j + 1;
					}
				}
				else
				{
					ix = kxw - 1;
					for (j = 0; j < n; j++)
					{
						if (xArray[ix] != Complex<T>.Zero)
						{
							tmp = Operations<Complex<T>>.Multiply(new Complex<T>(alpha), Complex<T>.Conjugate(xArray[ix]));
							// The rows above the diagonal always start from x's first position,
							// independent of the column.
							kx = kxw - 1;
							k = kk;
							for (k = kk; k < kk + j; k++)
							{
								ap[k] = Operations<Complex<T>>.Add(ap[k], Operations<Complex<T>>.Multiply(xArray[kx], tmp));
								kx += incx;
							}
							ap[kk + j] = new Complex<T>(Operations<T>.Add(ap[kk + j].Re, Operations<Complex<T>>.Multiply(xArray[ix], tmp).Re));
						}
						else
						{
							ap[kk + j] = new Complex<T>(ap[kk + j].Re);
						}
						ix += incx;
						kk = kk + j + 1;
					}
				}
			}
			else
			{
				// In the lower triangle, ap[kk] is the diagonal and is updated first, followed by
				// rows j+1..n-1.
				if (incx == 1)
				{
					for (j = 0; j < n; j++)
					{
						if (xArray[j] != Complex<T>.Zero)
						{
							tmp = Operations<Complex<T>>.Multiply(new Complex<T>(alpha), Complex<T>.Conjugate(xArray[j]));
							ap[kk] = new Complex<T>(Operations<T>.Add(ap[kk].Re, Operations<Complex<T>>.Multiply(tmp, xArray[j]).Re));
							k = kk + 1;
							for (kx = j + 1; kx < n; kx++)
							{
								ap[k] = Operations<Complex<T>>.Add(ap[k], Operations<Complex<T>>.Multiply(xArray[kx], tmp));
								k++;
							}
						}
						else
						{
							ap[kk] = new Complex<T>(ap[kk].Re);
						}
						kk = kk + n - j;
					}
				}
				else
				{
					jx = kxw - 1;
					for (j = 0; j < n; j++)
					{
						if (xArray[jx] != Complex<T>.Zero)
						{
							tmp = Operations<Complex<T>>.Multiply(new Complex<T>(alpha), Complex<T>.Conjugate(xArray[jx]));
							ap[kk] = new Complex<T>(Operations<T>.Add(ap[kk].Re, Operations<Complex<T>>.Multiply(tmp, xArray[jx]).Re));
							ix = jx;
							kx = kk + 1;
							// ix begins at row j and is advanced before each read, which reaches
							// rows j+1 onward.
							for (k = kx; k < kk + n - j; k++)
							{
								ix = ix + incx;
								ap[k] = Operations<Complex<T>>.Add(ap[k], Operations<Complex<T>>.Multiply(xArray[ix], tmp));
							}
						}
						else
						{
							ap[kk] = new Complex<T>(ap[kk].Re);
						}
						jx = jx + incx;
						kk = kk + n - j;
					}
				}
			}
		}

		///<inheritdoc/>
		public void PackedHermitianRankUpdate(
			MatrixTriangle uplo, int n, Complex<T> alpha,
			ArraySlice<Complex<T>> x, ArraySlice<Complex<T>> y,
			Array1D<Complex<T>> ap)
		{
			// Applies A := alpha*x*y^H + conj(alpha)*y*x^H + A to the packed Hermitian matrix,
			// with complex alpha.
			Complex<T> tmp1, tmp2;
			int info, j, k, k1, kk;
			int ix, iy, jx = 0, jy = 0, kxw = 0, kyw = 0;

			Array1D<Complex<T>> xArray = x.AsArray1D();
			int incx = x.Stride;

			Array1D<Complex<T>> yArray = y.AsArray1D();
			int incy = y.Stride;

			info = 0;
			if ((uplo != MatrixTriangle.Upper) && (uplo != MatrixTriangle.Lower))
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
			if (info != 0)
			{
				WH("ZHPR2 ", info);
				return;
			}
			if ((n == 0) || (alpha.Equals(Complex<T>.Zero)))
				return;

			// Start positions are computed only for the strided loops; with unit strides, jx and
			// jy stay at zero and go unused.
			if (incx != 1 || incy != 1)
			{
				if (incx > 0)
					kxw = 1;
				else
					kxw = 1 - (n - 1) * incx;
				if (incy > 0)
					kyw = 1;
				else
					kyw = 1 - (n - 1) * incy;
				jx = kxw - 1;
				jy = kyw - 1;
			}

			kk = 0;
			if (uplo == MatrixTriangle.Upper)
			{
				if (incx == 1 && incy == 1)
				{
					for (j = 0; j < n; j++)
					{
						// Column j is skipped only when both x[j] and y[j] are zero, since each
						// feeds one of the two rank-1 terms.
						if ((xArray[j] != Complex<T>.Zero) || (yArray[j] != Complex<T>.Zero))
						{
							// tmp1 carries alpha with y[j] for the x*y^H term, and tmp2 is
							// conj(alpha*x[j]) for the y*x^H term.
							tmp1 = Operations<Complex<T>>.ConjugateMultiply(yArray[j], alpha);
							tmp2 = Complex<T>.Conjugate(Operations<Complex<T>>.Multiply(alpha, xArray[j]));
							k = kk;
							for (k1 = 0; k1 < j; k1++)
							{
								ap[k] = Operations<Complex<T>>.Add(
									Operations<Complex<T>>.Add(ap[k], Operations<Complex<T>>.Multiply(xArray[k1], tmp1)),
									Operations<Complex<T>>.Multiply(yArray[k1], tmp2));
								k++;
							}
							// The two terms are conjugates of each other on the diagonal, so their
							// sum is real, and only the real part is kept.
							ap[kk + j] = new Complex<T>(Operations<T>.Add(ap[kk + j].Re,
								Operations<Complex<T>>.Add(Operations<Complex<T>>.Multiply(xArray[j], tmp1),
								Operations<Complex<T>>.Multiply(yArray[j], tmp2)).Re));
						}
						else
						{
							ap[kk + j] = new Complex<T>(ap[kk + j].Re);
						}
						kk = kk + j + 1;
					}
				}
				else
				{
					for (j = 0; j < n; j++)
					{
						if ((xArray[jx] != Complex<T>.Zero) || (yArray[jy] != Complex<T>.Zero))
						{
							tmp1 = Operations<Complex<T>>.ConjugateMultiply(yArray[jy], alpha);
							tmp2 = Complex<T>.Conjugate(Operations<Complex<T>>.Multiply(alpha, xArray[jx]));
							ix = kxw - 1;
							iy = kyw - 1;
							for (k = kk; k < kk + j; k++)
							{
								ap[k] = Operations<Complex<T>>.Add(
									Operations<Complex<T>>.Add(ap[k], Operations<Complex<T>>.Multiply(xArray[ix], tmp1)), Operations<Complex<T>>.Multiply(yArray[iy], tmp2));
								ix += incx;
								iy += incy;
							}
							ap[kk + j] = new Complex<T>(Operations<T>.Add(ap[kk + j].Re,
								Operations<Complex<T>>.Add(Operations<Complex<T>>.Multiply(xArray[jx], tmp1), Operations<Complex<T>>.Multiply(yArray[jy], tmp2)).Re));
						}
						else
						{
							ap[kk + j] = new Complex<T>(ap[kk + j].Re);
						}
						jx += incx;
						jy += incy;
						kk = kk + j + 1;
					}
				}
			}
			else
			{
				if (incx == 1 && incy == 1)
				{
					for (j = 0; j < n; j++)
					{
						if ((xArray[j] != Complex<T>.Zero) || (yArray[j] != Complex<T>.Zero))
						{
							tmp1 = Operations<Complex<T>>.ConjugateMultiply(yArray[j], alpha);
							tmp2 = Complex<T>.Conjugate(Operations<Complex<T>>.Multiply(alpha, xArray[j]));
							ap[kk] = new Complex<T>(Operations<T>.Add(ap[kk].Re,
								Operations<Complex<T>>.Add(Operations<Complex<T>>.Multiply(xArray[j], tmp1), Operations<Complex<T>>.Multiply(yArray[j], tmp2)).Re));
							k = kk + 1;
							for (k1 = j + 1; k1 < n; k1++)
							{
								ap[k] = Operations<Complex<T>>.Add(Operations<Complex<T>>.Add(ap[k], Operations<Complex<T>>.Multiply(xArray[k1], tmp1)),
									Operations<Complex<T>>.Multiply(yArray[k1], tmp2));
								k++;
							}
						}
						else
						{
							ap[kk] = new Complex<T>(ap[kk].Re);
						}
						kk = kk + n - j;
					}
				}
				else
				{
					for (j = 0; j < n; j++)
					{
						if ((xArray[jx] != Complex<T>.Zero) || (yArray[jy] != Complex<T>.Zero))
						{
							tmp1 = Operations<Complex<T>>.ConjugateMultiply(yArray[jy], alpha);
							tmp2 = Complex<T>.Conjugate(Operations<Complex<T>>.Multiply(alpha, xArray[jx]));
							ap[kk] = new Complex<T>(Operations<T>.Add(ap[kk].Re,
								Operations<Complex<T>>.Add(Operations<Complex<T>>.Multiply(xArray[jx], tmp1), Operations<Complex<T>>.Multiply(yArray[jy], tmp2)).Re));
							ix = jx;
							iy = jy;
							k = kk + 1;
							// k1 runs over the packed indices of rows j+1..n-1 of column j, while
							// ix and iy advance in step from row j.
							for (k1 = k; k1 < kk + n - j; k1++)
							{
								ix = ix + incx;
								iy = iy + incy;
								ap[k1] = Operations<Complex<T>>.Add(Operations<Complex<T>>.Add(ap[k1], Operations<Complex<T>>.Multiply(xArray[ix], tmp1)),
									Operations<Complex<T>>.Multiply(yArray[iy], tmp2));
							}
						}
						else
						{
							ap[kk] = new Complex<T>(ap[kk].Re);
						}
						jx = jx + incx;
						jy = jy + incy;
						kk = kk + n - j;
					}
				}
			}
		}

		/// <inheritdoc/>
		public void CreateGivensRotation(ref Complex<T> ca, Complex<T> cb, out T c, out Complex<T> s)
		{
			// Builds a complex rotation with real cosine c and complex sine s from the pair (ca,
			// cb), overwriting ca with the rotated value.
			c = Operations<T>.Zero;
			s = Complex<T>.Zero;

			Complex<T> alpha = Complex<T>.Zero;

			T rta;
			T tmps;
			// When ca is zero, the rotation becomes a pure swap: c=0, s=1, and ca takes cb's
			// value.
			if (Complex<T>.Abs(ca).Equals(Operations<T>.Zero))
			{
				c = Operations<T>.Zero;
				s = Complex<T>.One;
				ca = cb;
			}
			else
			{
				// The norm is computed from values scaled by |ca|+|cb|, so squaring does not
				// overflow or underflow; for example, ca=3 and cb=4 give tmps=7 and
				// rta=7*sqrt(9/49+16/49)=5.
				tmps = Operations<T>.Add(Complex<T>.Abs(ca), Complex<T>.Abs(cb));
				rta = Operations<T>.Multiply(tmps,
					Operations<T>.Sqrt(Operations<T>.Add(
					Operations<T>.Pow(Complex<T>.Abs(Operations<Complex<T>>.Divide(ca, new Complex<T>(tmps))), 2),
					Operations<T>.Pow(Complex<T>.Abs(Operations<Complex<T>>.Divide(cb, new Complex<T>(tmps))), 2))));
				// alpha is the phase of ca; for ca=3, cb=4 it is 1, so c=0.6, s=0.8 and ca becomes
				// 5.
				alpha = Operations<Complex<T>>.Divide(ca, new Complex<T>(Complex<T>.Abs(ca)));
				c = Operations<T>.Divide(Complex<T>.Abs(ca), rta);
				s = Operations<Complex<T>>.Divide(Operations<Complex<T>>.ConjugateMultiply(cb, alpha), new Complex<T>(rta));
				ca = Operations<Complex<T>>.Multiply(alpha, new Complex<T>(rta));
			}
		}

		/// <inheritdoc/>
		public override void MultiplyInPlace(int n, Complex<T> za, ArraySlice<Complex<T>> zx)
		{
			// Scales n elements of zx by za.
			int i, nincx;
			Array1D<Complex<T>> xArray = zx.AsArray1D();
			int incx = zx.Stride;

			// A non-positive stride or count leaves the vector untouched.
			if (n <= 0 || incx <= 0)
				return;
			if (incx == 1)
			{
				ZJ<T>.O(n, za, zx);
				i = n;
			}
			else
			{
				// The strided walk covers indices 0, incx, ... below n*incx; for example, n=3 and
				// incx=2 visit 0, 2 and 4.
				nincx = n * incx;
				i = 0;
				while (incx > 0 ? i <= nincx - 1 : i >= nincx - 1)
				{
					xArray[i] = Operations<Complex<T>>.Multiply(za, xArray[i]);
					i += incx;
				}
			}
		}

		/// <inheritdoc/>
		public override void Swap(int n, ArraySlice<Complex<T>> zx, ArraySlice<Complex<T>> zy)
		{
			// Exchanges n elements of zx and zy, each walked with its own stride.
			Complex<T> ztemp;
			int i, ix, iy;
			Array1D<Complex<T>> xArray = zx.AsArray1D();
			int incx = zx.Stride;

			Array1D<Complex<T>> yArray = zy.AsArray1D();
			int incy = zy.Stride;

			if (n <= 0)
				return;
			// Unit strides on both vectors go through ZJ and return at once.
			if (incx == 1 && incy == 1)
			{
				ZJ<Complex<T>>.BB(n, zx, zy);
				i = n;
				return;
			}
			ix = 0;
			iy = 0;
			// A negative stride starts at the far end; for example, n=4 and incx=-2 give ix=6,
			// then 4, 2 and 0.
			if (incx < 0)
			{
				ix = (-n + 1) * incx;
			}
			if (incy < 0)
			{
				iy = (-n + 1) * incy;
			}
			for (i = 0; i < n; i++)
			{
				ztemp = xArray[ix];
				xArray[ix] = yArray[iy];
				yArray[iy] = ztemp;
				ix += incx;
				iy += incy;
			}
		}
	}
}
