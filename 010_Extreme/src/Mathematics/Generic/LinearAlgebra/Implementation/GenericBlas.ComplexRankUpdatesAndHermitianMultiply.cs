/*
 * Performs complex matrix and vector products for a generic real element type: two rank-1 updates
 * of a general matrix (one with plain y and one with conjugated y), a general matrix-vector
 * product with optional transpose or conjugate transpose, a Hermitian band matrix-vector product,
 * and a Hermitian matrix-matrix product. Each method first checks its arguments and, if one fails,
 * passes an error code and a routine name to WH and returns. It then returns early when the sizes
 * are empty or the scalars make the call a no-op, and otherwise loops over matrix columns obtained
 * from Column. The vector methods read x and y through AsArray1D with their Stride as the
 * increment, computing 1-based start positions so that negative strides walk the storage
 * backwards. Unit-stride paths pass whole columns to ZJ helpers, while general-stride paths step
 * indices explicitly. Results are written in place into A, y or C.
 */
using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.Implementation;

namespace Extreme.Mathematics.Generic.LinearAlgebra.Implementation
{
	/// <summary>
	/// Defines generic implementations of the BLAS functions.
	/// </summary>
	public partial class GenericBlas<T> : LinearAlgebraOperations<T, Complex<T>>
		where T : IRealNumber<T>, new()
	{ 
		#region Implementation of ILinearAlgebraOperations<Complex<T>>

		/// <summary>
		///	The ConjugateRankUpdate operations performs a rank-1 update of a general m by n matrix A
		///	by an n-element vector y with elements
		/// </summary>
		/// <param name="m"></param>
		/// <param name="n"></param>
		/// <param name="alpha"></param>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="a"></param>
		public override void ConjugateRankUpdate(int m, int n, Complex<T> alpha, ArraySlice<Complex<T>> x, ArraySlice<Complex<T>> y, Array2D<Complex<T>> a)
		{
			// Performs the rank 1 operation
			//
			// A := alpha*x*conjg( y') + A,
			//
			// where alpha is a scalar, x is an m element vector, y is an n element
			// vector and A is an m by n matrix.
			Complex<T> temp;
			int i;
			int info;
			int kx;
			int jy;
			int ix;
			int j;
			// x and y are read through their underlying arrays, and Stride is the step between
			// consecutive logical elements; a negative stride is handled by the start positions
			// computed below.
			Array1D<Complex<T>> arrayX = x.AsArray1D();
			int incx = x.Stride;
			Array1D<Complex<T>> arrayY = y.AsArray1D();
			int incy = y.Stride;
			int lda = a.LeadingDimension;

			// Only the first failing check is recorded. The codes follow the reference BLAS
			// argument order (M, N, ALPHA, X, INCX, Y, INCY, A, LDA), so incx is 5 and lda is 9.
			info = 0;
			if (m < 0)
			{
				info = 1;
			}
			else if (n < 0)
			{
				info = 2;
			}
			else if (incx == (int)0)
			{
				info = 5;
			}
			else if (incy == (int)0)
			{
				info = 7;
			}
			else if (lda < System.Math.Max(1, m))
			{
				info = 9;
			}
			// On a failure, the code and the routine name go to WH, and the method returns before
			// A is touched.
			if (info != 0)
			{
				this.WH("ZGERC ", info);
				return;
			}

			// With no rows, no columns or a zero alpha, nothing is added, so A is returned
			// unchanged. The comparison uses object.Equals, so only an exactly zero alpha takes
			// this path.
			if (((m == 0 || n == 0) || object.Equals(alpha, Complex<T>.Zero)))
			{
				return;
			}

			// jy is 1-based, hence the jy - 1 indexing below. For a negative stride the first
			// logical element sits at the high end: with n = 4 and incy = -2, jy = 1 - 3*(-2) = 7,
			// so y is read at storage indices 6, 4, 2, 0.
			if (incy > 0)
			{
				jy = 1;
			}
			else
			{
				jy = 1 - (n - 1) * incy;
			}
			// With unit-stride x, each column goes to ZJ<T>.O together with m, the column factor
			// and the x slice; the other path performs the same per-column step element by
			// element.
			if (incx == 1)
			{
				for (j = 0; j < n; j++)
				{
					Array1D<Complex<T>> col = a.Column(j);
					// Columns whose y entry is exactly zero would only receive zero additions, so
					// they are skipped. jy still advances afterwards so that later columns stay
					// aligned with y.
					if (!object.Equals(arrayY[jy - 1], Complex<T>.Zero))
					{
						// This is the only step that differs from RankUpdate, which multiplies
						// alpha by y(j) without ConjugateMultiply. The factor is shared by every
						// row of column j.
						temp = Operations<Complex<T>>.ConjugateMultiply(arrayY[jy - 1], alpha);
						ZJ<T>.O(m, col, temp, x);
						i = m;
					}
					jy = jy + incy;
				}
			}
			else
			{
				if (incx > 0)
				{
					kx = 1;
				}
				else
				{
					// x uses the same end-start rule over m elements: m = 3 and incx = -1 give kx
					// = 3, so x is read at storage 2, 1, 0.
					kx = 1 - (m - 1) * incx;
				}
				for (j = 0; j < n; j++)
				{
					Array1D<Complex<T>> col = a.Column(j);
					if (!object.Equals(arrayY[jy - 1], Complex<T>.Zero))
					{
						temp = Operations<Complex<T>>.ConjugateMultiply(arrayY[jy - 1], alpha);
						// ix restarts at kx for every column, because each column consumes all of
						// x.
						ix = kx;
						for (i = 0; i < m; i++)
						{
							// A(i,j) gains x(i) times the column factor.
							col[i] = Operations<Complex<T>>.Add(col[i], Operations<Complex<T>>.Multiply(arrayX[ix - 1], temp));
							ix = ix + incx;
						}
					}
					jy = jy + incy;
				}
			}
		} // ZGERC

		/// <summary>
		///	The RankUpdate operation performs a rank-1 update of a general m by n matrix A
		///	by an m-element vector x and an n-element vector y.
		/// </summary>
		/// <param name="m"></param>
		/// <param name="n"></param>
		/// <param name="alpha"></param>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="a"></param>
		public override void RankUpdate(int m, int n, Complex<T> alpha, ArraySlice<Complex<T>> x, ArraySlice<Complex<T>> y, Array2D<Complex<T>> a)
		{
			// Performs the rank 1 operation
			//
			// A := alpha*x*y' + A,
			//
			// where alpha is a scalar, x is an m element vector, y is an n element
			// vector and A is an m by n matrix.
			Complex<T> temp;
			int i;
			int info;
			int kx;
			int jy;
			int ix;
			int j;
			Array1D<Complex<T>> arrayX = x.AsArray1D();
			int incx = x.Stride;
			Array1D<Complex<T>> arrayY = y.AsArray1D();
			int incy = y.Stride;
			int lda = a.LeadingDimension;

			// The checks and codes match ConjugateRankUpdate, reported under a different routine
			// name.
			info = 0;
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
			else if (lda < System.Math.Max(1, m))
			{
				info = 9;
			}
			if (info != 0)
			{
				this.WH("ZGERU ", info);
				return;
			}

			// An empty matrix or a zero alpha leaves A unchanged.
			if (((m == 0 || n == 0) || object.Equals(alpha, Complex<T>.Zero)))
			{
				return;
			}

			if (incy > 0)
			{
				jy = 1;
			}
			else
			{
				// Example: n = 3 and incy = -1 give jy = 3, so y is read at storage 2, 1, 0.
				jy = 1 - (n - 1) * incy;
			}
			if (incx == 1)
			{
				for (j = 0; j < n; j++)
				{
					Array1D<Complex<T>> col = a.Column(j);
					// Zero y entries are skipped, but jy still advances.
					if (!object.Equals(arrayY[jy - 1], Complex<T>.Zero))
					{
						// alpha multiplies y(j) itself, with no conjugation; apart from this, the
						// method mirrors ConjugateRankUpdate step for step.
						temp = Operations<Complex<T>>.Multiply(alpha, arrayY[jy - 1]);
						ZJ<T>.O(m, col, temp, x);
						i = m;
					}
					jy = jy + incy;
				}
			}
			else
			{
				if (incx > 0)
				{
					kx = 1;
				}
				else
				{
					kx = 1 - (m - 1) * incx;
				}
				for (j = 0; j < n; j++)
				{
					Array1D<Complex<T>> col = a.Column(j);
					if (!object.Equals(arrayY[jy - 1], Complex<T>.Zero))
					{
						temp = Operations<Complex<T>>.Multiply(alpha, arrayY[jy - 1]);
						// ix restarts at the first logical element of x for each column.
						ix = kx;
						for (i = 0; i < m; i++)
						{
							col[i] = Operations<Complex<T>>.Add(col[i], Operations<Complex<T>>.Multiply(arrayX[ix - 1], temp));
							ix = ix + incx;
						}
					}
					jy = jy + incy;
				}
			}
		} // ZGERU
		
		public override void MultiplyAndAddInPlace(TransposeOperation trans, int m, int n, Complex<T> alpha, Array2D<Complex<T>> a, ArraySlice<Complex<T>> x, Complex<T> beta, ArraySlice<Complex<T>> y)
		{
			Complex<T> temp = Complex<T>.Zero;
			int i;
			int info;
			int kx = 0;
			int iy;
			int jx;
			int j;
			int ix;
			bool noconj;
			int lenx;
			int leny;
			int ky = 0;
			int jy;
			int lda = a.LeadingDimension;
			Array1D<Complex<T>> arrayX = x.AsArray1D();
			int incx = x.Stride;
			Array1D<Complex<T>> arrayY = y.AsArray1D();
			int incy = y.Stride;

			// Test the input parameters.
			info = 0;
			// Any TransposeOperation value other than the three listed yields code 1. The codes
			// follow the ZGEMV argument order, so lda is 6, incx is 8 and incy is 11.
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
			else if (lda < System.Math.Max(1, m))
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
				this.WH("ZGEMV ", info);
				return;
			}
			// Quick return if possible.
			if ((m == 0 || n == 0) || (object.Equals(alpha, Complex<T>.Zero) && object.Equals(beta, Complex<T>.One)))
			{
				// An empty A, or alpha = 0 together with beta = 1, would leave y exactly as it
				// was.
				return;
			}
			// Set  LENX  and  LENY, the lengths of the vectors x and y, and set
			// up the start points in  X  and  Y.
			noconj = trans == TransposeOperation.Transpose;
			// noconj is true only for Transpose, so ConjugateTranspose takes the conjugating
			// branch later. Without a transpose, x has n elements and y has m; otherwise the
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
			if (incx > 0)
			{
				kx = 1;
			}
			else
			{
				// Example: Transpose with m = 5 and incx = -2 gives lenx = 5 and kx = 1 - 4*(-2) =
				// 9, so x is read at storage 8, 6, 4, 2, 0.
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
			if (!object.Equals(beta, Complex<T>.One))
			{
				// Scaling y by beta first means the product pass below only has to add into y.
				// Unit-stride y goes to ZJ helpers: a zero beta to the call on ZJ<Complex<T>> and
				// any other beta to ZJ<T>.O.
				if (incy == 1)
				{
					if (object.Equals(beta, Complex<T>.Zero))
					{
						ZJ<Complex<T>>.O(leny, Complex<T>.Zero, y);
						i = leny;
					}
					else 
					{
						ZJ<T>.O(leny, beta, y);
						i = leny;
					}
				}
				else 
				{
					// ky is 1-based, so subtracting one gives the storage index of y's first
					// logical element.
					iy = ky - 1;
					// A zero beta assigns zeros rather than multiplying, so the old contents of y,
					// including any NaN or infinity, are discarded.
					if (object.Equals(beta, Complex<T>.Zero))
					{
						for (i = 0; i < leny; i++)
						{
							arrayY[iy] = Complex<T>.Zero;
							iy = iy + incy;
						}
					}
					else 
					{
						for (i = 0; i < leny; i++)
						{
							arrayY[iy] = Operations<Complex<T>>.Multiply(beta, arrayY[iy]);
							iy = iy + incy;
						}
					}
				}
			}
			// This check comes after the scaling because alpha = 0 with beta other than 1 still
			// needed the beta pass above.
			if (object.Equals(alpha, Complex<T>.Zero))
			{
				return;
			}
			// Without a transpose, each column j of A, weighted by alpha*x(j), is added into y, so
			// A is read once in column order.
			if (trans == TransposeOperation.NoTranspose)
			{
				// Form  y := alpha*A*x + y.
				jx = kx - 1;
				if (incy == 1)
				{
					for (j = 0; j < n; j++)
					{
						Array1D<Complex<T>> col = a.Column(j);
						// Columns with an exactly zero x entry add nothing and are skipped; jx
						// still advances.
						if (!object.Equals(arrayX[jx], Complex<T>.Zero))
						{
							temp = Operations<Complex<T>>.Multiply(alpha, arrayX[jx]);
							ZJ<T>.O(m, y, temp, col);
							i = m;
						}
						jx = jx + incx;
					}
				}
				else 
				{
					for (j = 0; j < n; j++)
					{
						Array1D<Complex<T>> col = a.Column(j);
						if (!object.Equals(arrayX[jx], Complex<T>.Zero))
						{
							temp = Operations<Complex<T>>.Multiply(alpha, arrayX[jx]);
							// iy restarts at the beginning of y for every column, because each
							// column touches all m entries.
							iy = ky - 1;
							for (i = 0; i < m; i++)
							{
								arrayY[iy] = Operations<Complex<T>>.Add(arrayY[iy], Operations<Complex<T>>.Multiply(temp, col[i]));
								iy = iy + incy;
							}
						}
						jx = jx + incx;
					}
				}
			}
			else 
			{
				// Form  y := alpha*A'*x + y  or  y := alpha*conjg( A' )*x + y.
				jy = ky - 1;
				// With a transpose, y(j) is the dot product of column j with x. The loop therefore
				// runs over n columns of m rows, writes one y entry per column, and advances jy by
				// incy.
				if (incx == 1)
				{
					for (j = 0; j < n; j++)
					{
						Array1D<Complex<T>> col = a.Column(j);
						temp = Complex<T>.Zero;
						// Transpose uses ZJ<T>.O on the column and x; ConjugateTranspose uses
						// ZJ<T>.V instead.
						if (noconj)
						{
							temp = Operations<Complex<T>>.Add(temp, ZJ<T>.O(m, col, x));
							i = m;
						}
						else 
						{
							temp = Operations<Complex<T>>.Add(temp, ZJ<T>.V(m, col, x));
							i = m;
						}
						// The sum is scaled by alpha once, after it is complete, and then added to
						// the y(j) already scaled by beta.
						arrayY[jy] = Operations<Complex<T>>.Add(arrayY[jy], Operations<Complex<T>>.Multiply(alpha, temp));
						jy = jy + incy;
					}
				}
				else 
				{
					for (j = 0; j < n; j++)
					{
						Array1D<Complex<T>> col = a.Column(j);
						temp = Complex<T>.Zero;
						// ix restarts at the first logical element of x for each column.
						ix = kx - 1;
						if (noconj)
						{
							for (i = 0; i < m; i++)
							{
								temp = Operations<Complex<T>>.Add(temp, Operations<Complex<T>>.Multiply(col[i], arrayX[ix]));
								ix = ix + incx;
							}
						}
						else 
						{
							for (i = 0; i < m; i++)
							{
								// The matrix entry is passed first to ConjugateMultiply, the same
								// argument order the Hermitian methods below use for conjugated
								// entries of A.
								temp = Operations<Complex<T>>.Add(temp, Operations<Complex<T>>.ConjugateMultiply(col[i], arrayX[ix]));
								ix = ix + incx;
							}
						}
						arrayY[jy] = Operations<Complex<T>>.Add(arrayY[jy], Operations<Complex<T>>.Multiply(alpha, temp));
						jy = jy + incy;
					}
				}
			}
		}
		
		#endregion

		#region Implementation of ILinearAlgebraOperations<Complex<T>>

		public void BandHermitianMultiplyAndAddInPlace(MatrixTriangle uplo, int n, int k, Complex<T> alpha, Array2D<Complex<T>> a, ArraySlice<Complex<T>> x, Complex<T> beta, ArraySlice<Complex<T>> y)
		{
			// Performs the matrix-vector operation
			//
			// y := alpha*A*x + beta*y,
			//
			// where alpha and beta are scalars, x and y are n element vectors and
			// A is an n by n hermitian band matrix, with k super-diagonals.
			Complex<T> temp1 = Complex<T>.Zero, temp2 = Complex<T>.Zero;
			int i, info, kplus1, kx, ky, l, ix, iy, jx, jy, j;
			int lda = a.LeadingDimension;
			Array1D<Complex<T>> arrayX = x.AsArray1D();
			int incx = x.Stride;
			Array1D<Complex<T>> arrayY = y.AsArray1D();
			int incy = y.Stride;

			// Test the input parameters.

			info = 0;
			// The codes follow the ZHBMV argument order. lda only has to hold the k + 1 band rows,
			// not n.
			if (uplo != MatrixTriangle.Lower && uplo != MatrixTriangle.Upper)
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
			else if (lda < (k + 1))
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
				this.WH("ZHBMV ", info);
				return;
			}
			// Quick return if possible.
			if (n == 0 || (object.Equals(alpha, Complex<T>.Zero) && object.Equals(beta, Complex<T>.One)))
			{
				// n = 0, or alpha = 0 with beta = 1, leaves y unchanged.
				return;
			}
			// Set up the start points in  X  and  Y.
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
			// Start the operations. In this version the elements of the array
			// A are accessed sequentially with one pass through A.
			//
			// First form  y := beta*y.
			if (!object.Equals(beta, Complex<T>.One))
			{
				// This beta pass is the same as in MultiplyAndAddInPlace, over n elements.
				if (incy == 1)
				{
					if (object.Equals(beta, Complex<T>.Zero))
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
					iy = ky - 1;
					if (object.Equals(beta, Complex<T>.Zero))
					{
						for (i = 0; i < n; i++)
						{
							arrayY[iy] = Complex<T>.Zero;
							iy = iy + incy;
						}
					}
					else 
					{
						for (i = 0; i < n; i++)
						{
							arrayY[iy] = Operations<Complex<T>>.Multiply(beta, arrayY[iy]);
							iy = iy + incy;
						}
					}
				}
			}
			// As in MultiplyAndAddInPlace, alpha is checked only after y has been scaled.
			if ((object.Equals(alpha, Complex<T>.Zero)))
			{
				return;
			}
			Array1D<Complex<T>> columni;
			// Column j of a holds the band of column j of A. In the upper layout the diagonal sits
			// in row k and A(i,j) in row k + i - j; in the lower layout the diagonal sits in row 0
			// and A(i,j) in row i - j.
			if (uplo == MatrixTriangle.Upper)
			{
				// Form  y  when upper triangle of A is stored.
				kplus1 = k + 1;
				if ((incx == 1 && incy == 1))
				{
					for (j = 0; j < n; j++)
					{
						columni = a.Column(j);
						temp1 = Operations<Complex<T>>.Multiply(alpha, arrayX[j]);
						temp2 = Complex<T>.Zero;
						// l = k - j, so columni[l + i] is row k + i - j. Example: k = 2 and j = 3
						// give i from 1 to 2, read at rows 0 and 1, with the diagonal at row 2.
						// For j < k the lower bound clamps to 0.
						l = kplus1 - 1 - j;
						for (i = System.Math.Max(1, j - k + 1) - 1; i < j; i++)
						{
							// Each stored off-diagonal entry is used twice: it adds temp1 times
							// itself to y(i), and it goes through ConjugateMultiply with x(i) into
							// temp2, which feeds y(j).
							arrayY[i] = Operations<Complex<T>>.Add(arrayY[i], Operations<Complex<T>>.Multiply(temp1, columni[l + i]));
							temp2 = Operations<Complex<T>>.Add(temp2, Operations<Complex<T>>.ConjugateMultiply(columni[l + i], arrayX[i]));
						}
						// Only the real part of the stored diagonal is used. y(j) receives that
						// term and alpha times temp2 once the column is finished.
						arrayY[j] = Operations<Complex<T>>.Add(Operations<Complex<T>>.Add(arrayY[j], Operations<Complex<T>>.Multiply(temp1, a[kplus1 - 1, j].Re)), Operations<Complex<T>>.Multiply(alpha, temp2));
					}
				}
				else 
				{
					// ix and iy track the current column's own positions in x and y.
					ix = kx - 1;
					iy = ky - 1;
					for (j = 0; j < n; j++)
					{
						columni = a.Column(j);
						temp1 = Operations<Complex<T>>.Multiply(alpha, arrayX[ix]);
						temp2 = Complex<T>.Zero;
						// jx and jy start from kx and ky, which mark the first row that lies
						// inside column j's band.
						jx = kx - 1;
						jy = ky - 1;
						l = kplus1 - 1 - j;
						for (i = System.Math.Max(1, j - k + 1) - 1; i < j; i++)
						{
							arrayY[jy] = Operations<Complex<T>>.Add(arrayY[jy], Operations<Complex<T>>.Multiply(temp1, columni[l + i]));
							temp2 = Operations<Complex<T>>.Add(temp2, Operations<Complex<T>>.ConjugateMultiply(columni[l + i], arrayX[jx]));
							jx = jx + incx;
							jy = jy + incy;
						}
						arrayY[iy] = Operations<Complex<T>>.Add(Operations<Complex<T>>.Add(arrayY[iy], Operations<Complex<T>>.Multiply(temp1, a[kplus1 - 1, j].Re)), Operations<Complex<T>>.Multiply(alpha, temp2));
						ix = ix + incx;
						iy = iy + incy;
						// From column k onward the band's first row moves down by one per column,
						// so kx and ky step by one stride each time.
						if (j + 1 > k)
						{
							kx = kx + incx;
							ky = ky + incy;
						}
					}
				}
			}
			else 
			{
				Array1D<Complex<T>> arraya;
				if ((incx == 1 && incy == 1))
				{
					for (j = 0; j < n; j++)
					{
						arraya = a.Column(j);
						temp1 = Operations<Complex<T>>.Multiply(alpha, arrayX[j]);
						temp2 = Complex<T>.Zero;
						// In the lower layout the diagonal comes first, from row 0, and again only
						// its real part is used.
						arrayY[j] = Operations<Complex<T>>.Add(arrayY[j], Operations<Complex<T>>.Multiply(temp1, a[0, j].Re));
						// l = 1 - j, so arraya[l + i - 1] is row i - j. Example: k = 2, n = 5 and
						// j = 3 give i = 4 only (Min(5, 6) = 5), read at row 1; the Min stops the
						// band at A's last row.
						l = 1 - j;
						for (i = j + 1; i < System.Math.Min(n, j + k + 1); i++)
						{
							arrayY[i] = Operations<Complex<T>>.Add(arrayY[i], Operations<Complex<T>>.Multiply(temp1, arraya[l + i - 1]));
							temp2 = Operations<Complex<T>>.Add(temp2, Operations<Complex<T>>.ConjugateMultiply(arraya[l + i - 1], arrayX[i]));
						}
						// temp2, the ConjugateMultiply sum over the band below the diagonal,
						// completes y(j) after the loop.
						arrayY[j] = Operations<Complex<T>>.Add(arrayY[j], Operations<Complex<T>>.Multiply(alpha, temp2));
					}
				}
				else 
				{
					ix = kx - 1;
					iy = ky - 1;
					for (j = 0; j < n; j++)
					{
						arraya = a.Column(j);
						temp1 = Operations<Complex<T>>.Multiply(alpha, arrayX[ix]);
						temp2 = Complex<T>.Zero;
						arrayY[iy] = Operations<Complex<T>>.Add(arrayY[iy], Operations<Complex<T>>.Multiply(temp1, a[0, j].Re));
						l = 1 - j;
						// jx and jy start at the diagonal's positions and are advanced before each
						// use, so the first access is the element just below the diagonal.
						jx = ix;
						jy = iy;
						for (i = j + 1; i < System.Math.Min(n, j + k + 1); i++)
						{
							jx = jx + incx;
							jy = jy + incy;
							arrayY[jy] = Operations<Complex<T>>.Add(arrayY[jy], Operations<Complex<T>>.Multiply(temp1, arraya[l + i - 1]));
							temp2 = Operations<Complex<T>>.Add(temp2, Operations<Complex<T>>.ConjugateMultiply(arraya[l + i - 1], arrayX[jx]));
						}
						arrayY[iy] = Operations<Complex<T>>.Add(arrayY[iy], Operations<Complex<T>>.Multiply(alpha, temp2));
						ix = ix + incx;
						iy = iy + incy;
					}
				}
			}
		} // ZHBMV

		/// <summary>
		/// The Hermitian Matrix Multiply and Add operation performs one of the matrix-matrix operations
		/// </summary>
		/// <param name="side"></param>
		/// <param name="uplo"></param>
		/// <param name="m"></param>
		/// <param name="n"></param>
		/// <param name="alpha"></param>
		/// <param name="a"></param>
		/// <param name="b"></param>
		/// <param name="beta"></param>
		/// <param name="c"></param>
		public override void HermitianMultiplyAndAddInPlace(MatrixOperationSide side, MatrixTriangle uplo, int m, int n, Complex<T> alpha, Array2D<Complex<T>> a, Array2D<Complex<T>> b, Complex<T> beta, Array2D<Complex<T>> c)
		{
			Complex<T> d = Complex<T>.Zero, f = Complex<T>.Zero;
			int i, info, nrowa;
			int j;
			// k, l and m1 begin as the leading dimensions of a, b and c for the checks; k is
			// reused as a loop index further down.
			int k = a.LeadingDimension;
			int l = b.LeadingDimension;
			int m1 = c.LeadingDimension;
			bool upper;

			// Set NROWA as the number of rows of A.
			if ((side == MatrixOperationSide.Left))
			{
				// A is m by m when applied from the Left and n by n from the Right, and its
				// leading dimension is checked against that order.
				nrowa = m;
			}
			else 
			{
				nrowa = n;
			}
			upper = uplo == MatrixTriangle.Upper;
			// Test the input parameters.
			info = 0;
			// The codes follow the ZHEMM argument order: lda is 7, ldb is 9 and ldc is 12.
			if (!(side == MatrixOperationSide.Left || side == MatrixOperationSide.Right))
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
			else if (k < System.Math.Max(1, nrowa))
			{
				info = 7;
			}
			else if (l < System.Math.Max(1, m))
			{
				info = 9;
			}
			else if (m1 < System.Math.Max(1, m))
			{
				info = 12;
			}
			if (info != 0)
			{
				this.WH("ZHEMM ", info);
				return;
			}
			// Quick return if possible.
			if ((((m == 0 || n == 0)) || (object.Equals(alpha, Complex<T>.Zero) && object.Equals(beta, Complex<T>.One))))
			{
				// An empty C, or alpha = 0 with beta = 1, leaves C unchanged.
				return;
			}
			Array1D<Complex<T>> col;
			// And when  alpha.eq.zero.
			if (object.Equals(alpha, Complex<T>.Zero))
			{
				// With alpha = 0 only C := beta*C remains. A zero beta goes to the ZJ<Complex<T>>
				// call on each column, and any other beta to ZJ<T>.O.
				if (object.Equals(beta, Complex<T>.Zero))
				{
					for (j = 0; j < n; j++)
					{
						col = c.Column(j);
						ZJ<Complex<T>>.O(m, Complex<T>.Zero, col);
						i = m;
					}
				}
				else 
				{
					for (j = 0; j < n; j++)
					{
						col = c.Column(j);
						ZJ<T>.O(m, beta, col);
						i = m;
					}
				}
				// Returning here means the product loops never run with a zero alpha.
				return;
			}

			Array1D<Complex<T>> colj, colk, cola;
			if (side == MatrixOperationSide.Left)
			{
				// Form  C := alpha*A*B + beta*C.
				if (upper)
				{
					// For column j of C, each i adds alpha*B(i,j) times the entries of column i of
					// A above the diagonal into C(0..i-1, j). The conjugates of those same
					// entries, dotted with B, give f for C(i,j), so only the upper triangle of A
					// is read.
					for (j = 0; j < n; j++)
					{
						colj = b.Column(j);
						col = c.Column(j);
						for (i = 0; i < m; i++)
						{
							colk = a.Column(i);
							d = Operations<Complex<T>>.Multiply(alpha, colj[i]);
							f = Complex<T>.Zero;
							for (k = 0; k < i; k++)
							{
								col[k] = Operations<Complex<T>>.Add(col[k], Operations<Complex<T>>.Multiply(d, colk[k]));
								f = Operations<Complex<T>>.Add(f, Operations<Complex<T>>.Multiply(colj[k], Complex<T>.Conjugate(colk[k])));
							}
							// C(i,j) is scaled by beta only here. Because i runs upward, no
							// earlier step has added into row i yet, and rows above i were already
							// scaled at their own steps. A zero beta drops C's old value rather
							// than multiplying it.
							if (object.Equals(beta, Complex<T>.Zero))
							{
								col[i] = Operations<Complex<T>>.Add(Operations<Complex<T>>.Multiply(d, a[i, i].Re), Operations<Complex<T>>.Multiply(alpha, f));
							}
							else 
							{
								col[i] = Operations<Complex<T>>.Add(Operations<Complex<T>>.Add(Operations<Complex<T>>.Multiply(beta, col[i]), Operations<Complex<T>>.Multiply(d, a[i, i].Re)), Operations<Complex<T>>.Multiply(alpha, f));
							}
						}
					}
				}
				else 
				{
					for (j = 0; j < n; j++)
					{
						colj = b.Column(j);
						col = c.Column(j);
						// i runs downward, so rows below i, which receive the additions, were
						// already beta-scaled at their own steps; column i supplies its entries
						// below the diagonal.
						for (i = m - 1; i >= 0; i -= 1)
						{
							colk = a.Column(i);
							d = Operations<Complex<T>>.Multiply(alpha, colj[i]);
							f = Complex<T>.Zero;
							for (k = i + 1; k < m; k++)
							{
								col[k] = Operations<Complex<T>>.Add(col[k], Operations<Complex<T>>.Multiply(d, colk[k]));
								f = Operations<Complex<T>>.Add(f, Operations<Complex<T>>.Multiply(colj[k], Complex<T>.Conjugate(colk[k])));
							}
							if (object.Equals(beta, Complex<T>.Zero))
							{
								col[i] = Operations<Complex<T>>.Add(Operations<Complex<T>>.Multiply(d, a[i, i].Re), Operations<Complex<T>>.Multiply(alpha, f));
							}
							else 
							{
								col[i] = Operations<Complex<T>>.Add(Operations<Complex<T>>.Add(Operations<Complex<T>>.Multiply(beta, col[i]), Operations<Complex<T>>.Multiply(d, a[i, i].Re)), Operations<Complex<T>>.Multiply(alpha, f));
							}
						}
					}
				}
			}
			else 
			{
				ArraySlice<Complex<T>> rowj;
				Array1D<Complex<T>> colk2;
				// Form  C := alpha*B*A + beta*C.
				for (j = 0; j < n; j++)
				{
					// Column j of C starts as beta*C(:,j) plus alpha*Re(A(j,j)) times column j of
					// B. Each other column k of B is then added with a weight taken from whichever
					// triangle is stored.
					colj = c.Column(j);
					colk = b.Column(j);
					cola = a.Column(j);
					rowj = a.Row(j);
					d = Operations<Complex<T>>.Multiply(alpha, a[j, j].Re);
					if (object.Equals(beta, Complex<T>.Zero))
					{
						for (i = 0; i < m; i++)
						{
							colj[i] = Operations<Complex<T>>.Multiply(d, colk[i]);
						}
					}
					else 
					{
						for (i = 0; i < m; i++)
						{
							colj[i] = Operations<Complex<T>>.Add(Operations<Complex<T>>.Multiply(beta, colj[i]), Operations<Complex<T>>.Multiply(d, colk[i]));
						}
					}
					// For k < j, the upper layout holds A(k,j) directly in column j, while the
					// lower layout holds A(j,k) in row j and so goes through ConjugateMultiply.
					for (k = 0; k < j; k++)
					{
						colk2 = b.Column(k);
						if (upper)
						{
							d = Operations<Complex<T>>.Multiply(alpha, cola[k]);
						}
						else 
						{
							// d = alpha * Complex.Conjugate(rowj[k])
							d = Operations<Complex<T>>.ConjugateMultiply(rowj[k], alpha);
						}
						ZJ<T>.O(m, colj, d, colk2);
						i = m;
					}
					// For k > j the roles swap: the upper layout supplies A(j,k) from row j
					// through ConjugateMultiply, and the lower layout supplies A(k,j) from column
					// j.
					for (k = j + 1; k < n; k++)
					{
						colk2 = b.Column(k);
						if (upper)
						{
							// d = alpha * Complex.Conjugate(rowj[k])
							d = Operations<Complex<T>>.ConjugateMultiply(rowj[k], alpha);
						}
						else 
						{
							d = Operations<Complex<T>>.Multiply(alpha, cola[k]);
						}
						ZJ<T>.O(m, colj, d, colk2);
						i = m;
					}
				}
			}
		} // ZHEMM

		#endregion
	} // GenericBlas
} // namespace Extreme.Mathematics.Generic.LinearAlgebra.Implementation
