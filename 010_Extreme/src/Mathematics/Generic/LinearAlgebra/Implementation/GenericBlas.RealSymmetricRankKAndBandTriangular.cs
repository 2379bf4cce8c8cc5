/*
 * Implements, for a generic element type T, four in-place BLAS kernels: the symmetric rank-k
 * update C = alpha*op(A)*op(A)^T + beta*C (DSYRK), triangular band matrix-vector multiply and
 * solve (DTBMV, DTBSV), and triangular packed matrix-vector multiply (DTPMV). Each method first
 * checks its arguments in BLAS order. On the first bad one it calls ReportError with the routine
 * name and the BLAS argument position, then returns. After a quick exit for trivial sizes, it
 * picks a loop nest by transpose and triangle, with separate unit-stride and general-stride paths
 * for the vector. All arithmetic goes through Operations<T> and BlasLevel1<T>, and each method
 * works only on its arguments and locals.
 */
using System;

using Extreme.Collections;

namespace Extreme.Mathematics.Generic.LinearAlgebra.Implementation
{
	///<summary>Provides operations of basic linear algebra.</summary>
	public partial class GenericBlas<T> : 
		Mathematics.Implementation.LinearAlgebraOperations
		<T, Complex<T>>
	{

		#region SYRK family (symmetric rank-k update)

		///<summary>Performs a symmetric rank-k update operation of the form
		/// <c>C = alpha * op(a) * op(a)^T + beta * C</c> in place.</summary>
		///<remarks>This method implements the BLAS-3 function DSYRK.</remarks>
		public override void SymmetricRankUpdate(MatrixTriangle uplo, TransposeOperation trans, int n, int k, T alpha, Array2D<T> a, T beta, Array2D<T> c)
		{
			T temp = Operations<T>.Zero;
			int i = 0;
			int info = 0;
			int j = 0;
			int l = 0;
			// Rows of A that op(A) uses: A is n by k when not transposed and k by n otherwise, so
			// lda is checked against this count.
			int nrowa = 0;
			bool upper = false;
			int lda = a.LeadingDimension;
			int ldc = c.LeadingDimension;

			// Set NROWA as the number of rows of A.
			if (trans == TransposeOperation.NonTranspose)
			{
				nrowa = n;
			}
			else
			{
				nrowa = k;
			}
			upper = (uplo == MatrixTriangle.Upper);

			// The info codes are the 1-based DSYRK argument positions (uplo 1, trans 2, n 3, k 4,
			// lda 7, ldc 10); only the first failing check is reported.
			info = 0;
			if ((!upper) && (uplo != MatrixTriangle.Lower))
			{
				info = 1;
			}
			else if ((trans != TransposeOperation.NonTranspose) &&
				(trans != TransposeOperation.Transpose) && (trans != TransposeOperation.ConjugateTranspose))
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
				ReportError("DSYRK ", info);
				return;
			}

			// Quick return if possible.
			if ((n == 0) || (Operations<T>.EqualTo(alpha, Operations<T>.Zero) || (k == 0)) && Operations<T>.EqualTo(beta, Operations<T>.One))
			{
				// Because && binds tighter than ||, this exits when n is 0, or when alpha or k is
				// 0 and beta is 1, since C would then be left as is.
				return;
			}

			// And when ALPHA.Eq.Zero.
			if (Operations<T>.EqualTo(alpha, Operations<T>.Zero))
			{
				// With alpha zero only beta*C remains; only the chosen triangle of C is touched
				// (rows 0..j of column j for upper, rows j..n-1 for lower), and the other triangle
				// is never read or written.
				if (upper)
				{
					// For beta zero the entries are filled with zero instead of scaled, so any NaN
					// or infinity already in C is overwritten rather than carried into the result.
					if (Operations<T>.EqualTo(beta, Operations<T>.Zero))
					{
						for (j = 0; j < n; j++)
						{
							Array1D<T> column_j = c.Column(j);
							BlasLevel1<T>.Fill(j + 1, Operations<T>.Zero, column_j);
							l = j + 1;
						}
						// 30
					}
					else
					{
						for (j = 0; j < n; j++)
						{
							Array1D<T> column_j = c.Column(j);
							BlasLevel1<T>.Scale(j + 1, beta, column_j);
							l = j + 1;
						}
						// 40
					}
				}
				else
				{
					if (Operations<T>.EqualTo(beta, Operations<T>.Zero))
					{
						for (j = 0; j < n; j++)
						{
							Array1D<T> column_j = c.Column(j);
							BlasLevel1<T>.Fill(n - j, Operations<T>.Zero, column_j.From(j));
							l = n;
						}
						// 60
					}
					else
					{
						for (j = 0; j < n; j++)
						{
							Array1D<T> column_j = c.Column(j);
							BlasLevel1<T>.Scale(n - j, beta, column_j.From(j));
							l = n;
						}
						// 80
					}
				}
				return;
			}

			// Not transposed: C is built column by column; column j is first scaled by beta
			// (skipped when beta is 1), then gains alpha*A[j,i] times column i of A for each i in
			// 0..k-1, which sums to alpha*(A*A^T)[r,j].
			if (trans == TransposeOperation.NonTranspose)
			{
				// Form  C := alpha * A * A**T + beta * C.
				if (upper)
				{
					for (j = 0; j < n; j++)
					{
						Array1D<T> column_j = c.Column(j);
						ArraySlice<T> row_j = a.Row(j);
						if (Operations<T>.EqualTo(beta, Operations<T>.Zero))
						{
							BlasLevel1<T>.Fill(j + 1, Operations<T>.Zero, column_j);
							l = j + 1;
						}
						else if (!Operations<T>.EqualTo(beta, Operations<T>.One))
						{
							BlasLevel1<T>.Scale(j + 1, beta, column_j);
							l = j + 1;
						}

						// Example with upper, j = 2: rows r = 0..2 of column 2 of C accumulate
						// alpha*A[2,i]*A[r,i] over all i, i.e. alpha times the dot product of rows
						// r and 2 of A. Terms with A[j,i] zero are skipped because they add
						// nothing.
						for (i = 0; i < k; i++)
						{
							Array1D<T> column_i = a.Column(i);
							if (!Operations<T>.EqualTo(row_j[i], Operations<T>.Zero))
							{
								temp = Operations<T>.Multiply(alpha, row_j[i]);
								BlasLevel1<T>.Axpy(j + 1, column_j, temp, column_i);
								l = j + 1;
							}
						}
						// 90
					}
					// 100
				}
				else
				{
					for (j = 0; j < n; j++)
					{
						Array1D<T> column_j = c.Column(j);
						ArraySlice<T> row_j = a.Row(j);
						if (Operations<T>.EqualTo(beta, Operations<T>.Zero))
						{
							BlasLevel1<T>.Fill(n - j, Operations<T>.Zero, column_j.From(j));
							l = n;
						}
						else if (!Operations<T>.EqualTo(beta, Operations<T>.One))
						{
							BlasLevel1<T>.Scale(n - j, beta, column_j.From(j));
							l = n;
						}

						// Lower triangle: the same accumulation restricted to rows j..n-1 of
						// column j, taken by From(j) on both C and A.
						for (i = 0; i < k; i++)
						{// 130
							Array1D<T> column_i = a.Column(i);
							if (!Operations<T>.EqualTo(row_j[i], Operations<T>.Zero))
							{
								temp = Operations<T>.Multiply(alpha, row_j[i]);
								BlasLevel1<T>.Axpy(n - j, column_j.From(j), temp,
									column_i.From(j));
								l = n;
							}
						} // 140
					} // 150
				}
				return;
			}


			// Form  C := alpha * A**T * A + beta * C.
			if (upper)
			{
				// Transpose and ConjugateTranspose both come here with no conjugation: each stored
				// C[i,j] becomes alpha times the dot product of columns i and j of A over k rows,
				// since (A^T*A)[i,j] is the sum over l of A[l,i]*A[l,j].
				for (j = 0; j < n; j++)
				{
					Array1D<T> column_j = a.Column(j);
					Array1D<T> column_cj = c.Column(j);
					for (i = 0; i <= j; i++)
					{
						Array1D<T> column_i = a.Column(i);
						temp = Operations<T>.Zero;
						temp = Operations<T>.Add(temp, BlasLevel1<T>.Dot(k, column_i, column_j));
						l = k;
						// When beta is zero the old C[i,j] is not read, so it need not hold a
						// finite value.
						if (Operations<T>.EqualTo(beta, Operations<T>.Zero))
						{
							column_cj[i] = Operations<T>.Multiply(alpha, temp);
						}
						else
						{
							column_cj[i] = Operations<T>.Add(Operations<T>.Multiply(alpha, temp),
								Operations<T>.Multiply(beta, column_cj[i]));
						}
					} // 170
				} // 180
			}
			else
			{
				for (j = 0; j < n; j++)
				{
					Array1D<T> column_j = a.Column(j);
					Array1D<T> column_cj = c.Column(j);
					for (i = j; i < n; i++)
					{
						Array1D<T> column_i = a.Column(i);
						temp = Operations<T>.Zero;
						temp = Operations<T>.Add(temp, BlasLevel1<T>.Dot(k, column_i, column_j));
						l = k;
						if (Operations<T>.EqualTo(beta, Operations<T>.Zero))
						{
							column_cj[i] = Operations<T>.Multiply(alpha, temp);
						}
						else
						{
							column_cj[i] = Operations<T>.Add(Operations<T>.Multiply(alpha, temp),
								Operations<T>.Multiply(beta, column_cj[i]));
						}
					} // 200
				} // 210
			}
		}

		#endregion

		#region TBSV implementation (triangular band solve with one right hand side)

		/// <summary>
		/// Overwrites x with A*x or A^T*x, where A is an n by n triangular band matrix with k
		/// off-diagonals held column-wise in a band array. For upper, A[i,j] sits at a[k+i-j, j]
		/// with the diagonal in row k; for lower, A[i,j] sits at a[i-j, j] with the diagonal in row
		/// 0. With a unit diagonal the stored diagonal is not read. Any trans other than
		/// NonTranspose takes the transpose path.
		/// </summary>
		public override void BandTriangularMultiplyInPlace(MatrixTriangle uplo, TransposeOperation trans,
			MatrixDiagonal diag, int n, int k, Array2D<T> a, ArraySlice<T> x)
		{
			// check inputs
			T temp = Operations<T>.Zero;
			int info = 0;
			int i = 0;
			int j = 0;
			int l = 0;
			int ix = 0;
			int jx = 0;
			int kplus1 = 0;
			int kx = 0;
			bool nounit = false;
			int lda = a.LeadingDimension;
			// Vector positions are computed into this array directly; kx holds a 1-based start
			// position and kx-1 the 0-based one.
			Array1D<T> arrayx = x.AsArray1D();
			int incx = x.Stride;

			info = 0;
			if ((uplo != MatrixTriangle.Upper) && (uplo != MatrixTriangle.Lower))
			{
				info = 1;
			}
			else if ((trans != TransposeOperation.NonTranspose) &&
				trans != TransposeOperation.Transpose && (trans != TransposeOperation.ConjugateTranspose))
			{
				info = 2;
			}
			else if ((diag != MatrixDiagonal.UnitDiagonal) && (diag != MatrixDiagonal.NonUnitDiagonal))
			{
				info = 3;
			}
			else if (n < 0)
			{
				info = 4;
			}
			else if (k < 0)
			{
				info = 5;
			}
			else if (lda < (k + 1))
			{
				// Band storage needs k+1 rows per column: k off-diagonals plus the diagonal.
				info = 7;
			}
			else if (incx == 0)
			{
				info = 9;
			}
			if (info != 0)
			{
				ReportError("DTBMV ", info);
				return;
			}

			// Quick return if possible.
			if (n == 0) return;

			nounit = (diag == MatrixDiagonal.NonUnitDiagonal);

			// Set up the start point in X if the increment is not unity. This
			// will be	((N - 1) * INCX (+ 1) if INCX.lt.0.
			if (incx <= 0)
			{
				// For a negative stride the logical first element is at the far end: with n = 4
				// and incx = -2, kx = 7, so x[0] is at position 6 and x[3] at position 0. With
				// incx of 1, kx stays 0 and is not used, as those paths index x directly.
				kx = 1 - (n - 1) * incx;
			}
			else if (incx != 1)
			{
				kx = 1;
			}

			if (trans == TransposeOperation.NonTranspose)
			{
				// Form x = A*x.
				if (uplo == MatrixTriangle.Upper)
				{
					// Upper, x = A*x: x_new[i] sums A[i,j]*x[j] over j >= i, so columns go left to
					// right; at step j, x[j] is still unchanged because earlier steps only update
					// rows above their own column.
					kplus1 = k + 1;
					if (incx == 1)
					{
						for (j = 0; j < n; j++)
						{
							Array1D<T> column_j = a.Column(j);
							// A zero x[j] adds nothing, so the whole column, including its
							// diagonal scaling, is skipped.
							if (!Operations<T>.EqualTo(arrayx[j], Operations<T>.Zero))
							{
								temp = arrayx[j];
								// l = k - j turns a row index i into its band row l+i; with k = 2
								// and j = 3, rows 1 and 2 map to band rows 0 and 1, and the
								// diagonal is band row 2. The loop starts at max(0, j-k), the
								// first row inside the band.
								l = kplus1 - j - 1;
								for (i = Math.Max(1, j - k + 1) - 1; i < j; i++)
								{
									arrayx[i] = Operations<T>.Add(arrayx[i],
										Operations<T>.Multiply(temp, column_j[l + i]));
								} // 10
								if (nounit)
								{
									arrayx[j] = Operations<T>.Multiply(arrayx[j], a[k, j]);
								}
							}
						} // 20
					}
					else
					{
						// General stride: ix follows x[j], and kx-1 is the position of the first
						// band row max(0, j-k) of the current column.
						ix = kx - 1;
						for (j = 0; j < n; j++)
						{
							Array1D<T> column_j = a.Column(j);
							if (!Operations<T>.EqualTo(arrayx[ix], Operations<T>.Zero))
							{
								temp = arrayx[ix];
								jx = kx - 1;
								l = kplus1 - j - 1;
								for (i = Math.Max(1, j - k + 1) - 1; i < j; i++)
								{
									arrayx[jx] = Operations<T>.Add(arrayx[jx],
										Operations<T>.Multiply(temp, column_j[l + i]));
									jx += incx;
								}
								if (nounit)
								{
									arrayx[ix] = Operations<T>.Multiply(arrayx[ix], a[kplus1 -
										1, j]);
								}
							}
							ix += incx;
							// After column j with j >= k, the next column's band starts one row
							// lower, so kx moves on by one stride; before that the band is cut off
							// at row 0 and the start stays put.
							if (j + 1 > k) kx += incx;
						} // 40
					}
				}
				else
				{
					if (incx == 1)
					{
						// Lower, x = A*x: rows below the diagonal are updated, so columns go right
						// to left to keep x[j] unchanged until it is used. The loop covers rows
						// j+1 through min(n-1, j+k), with l = -j giving band row i-j.
						for (j = n - 1; j >= 0; j--)
						{
							Array1D<T> column_j = a.Column(j);
							if (!Operations<T>.EqualTo(arrayx[j], Operations<T>.Zero))
							{
								temp = arrayx[j];
								l = 1 - j - 1;
								for (i = Math.Min(n, j + k + 1) - 1; i >= j + 1; i--)
								{
									arrayx[i] = Operations<T>.Add(arrayx[i],
										Operations<T>.Multiply(temp, column_j[l + i]));
								} // 60
								if (nounit)
								{
									arrayx[j] = Operations<T>.Multiply(arrayx[j], a[0, j]);
								}
							}
						} // 80
					}
					else
					{
						// Moves kx to the 1-based position of x[n-1]; kx-1 then tracks the last
						// band row min(n-1, j+k) of the current column, and steps back only when
						// j+k < n, i.e. when the band is not cut off at the bottom.
						kx = kx + (n - 1) * incx;
						ix = kx - 1;
						for (j = n - 1; j >= 0; j--)
						{
							Array1D<T> column_j = a.Column(j);
							if (!Operations<T>.EqualTo(arrayx[ix], Operations<T>.Zero))
							{
								temp = arrayx[ix];
								jx = kx - 1;
								l = 1 - j - 1;
								for (i = Math.Min(n, j + k + 1) - 1; i >= j + 1; i--)
								{
									arrayx[jx] = Operations<T>.Add(arrayx[jx], Operations<T>.Multiply(temp,
										column_j[l + i]));
									jx -= incx;
								}
								if (nounit)
								{
									arrayx[ix] = Operations<T>.Multiply(arrayx[ix], a[0, j]);
								}
							}
							ix -= incx;
							if ((n - j) > k) kx -= incx;
						} // 100
					}
				}
				return;
			}

			// Form x = A' * x.
			if (uplo == MatrixTriangle.Upper)
			{
				kplus1 = k + 1;
				if (incx == 1)
				{
					// Upper transpose: x_new[j] sums A[i,j]*x[i] over i <= j, so going from j =
					// n-1 down leaves every x[i] with i < j at its input value when read.
					for (j = n - 1; j >= 0; j--)
					{
						Array1D<T> column_j = a.Column(j);
						temp = arrayx[j];
						l = kplus1 - j - 1;
						if (nounit)
						{
							temp = Operations<T>.Multiply(temp, a[kplus1 - 1, j]);
						}
						for (i = j - 1; i >= Math.Max(1, j - k + 1) - 1; i--)
						{
							temp = Operations<T>.Add(temp, Operations<T>.Multiply(column_j[l + i], arrayx[i]));
						} // 120
						arrayx[j] = temp;
					} // 140
				}
				else
				{
					// kx starts at x[n-1]; on each step it moves back one stride so jx begins at
					// x[j-1] and walks up the band column.
					kx = kx + (n - 1) * incx;
					ix = kx - 1;
					for (j = n - 1; j >= 0; j--)
					{
						Array1D<T> column_j = a.Column(j);
						temp = arrayx[ix];
						kx = kx - incx;
						jx = kx - 1;
						l = kplus1 - j - 1;
						if (nounit)
						{
							temp = Operations<T>.Multiply(temp, a[kplus1 - 1, j]);
						}
						for (i = j - 1; i >= Math.Max(1, j - k + 1) - 1; i--)
						{
							temp = Operations<T>.Add(temp, Operations<T>.Multiply(column_j[l + i],
								arrayx[jx]));
							jx = jx - incx;
						}
						arrayx[ix] = temp;
						ix -= incx;
					}
				}
			}
			else
			{
				if (incx == 1)
				{
					// Lower transpose: x_new[j] uses x[i] for i >= j, so j goes upward and each
					// x[j] is written only after all reads of it.
					for (j = 0; j < n; j++)
					{
						Array1D<T> col_a_j = a.Column(j);
						temp = arrayx[j];
						l = 1 - j - 1;
						if (nounit)
						{
							temp = Operations<T>.Multiply(temp, a[0, j]);
						}
						for (i = j + 1; i < Math.Min(n, j + k + 1); i++)
						{
							temp = Operations<T>.Add(temp, Operations<T>.Multiply(col_a_j[l + i], arrayx[i]));
						}
						arrayx[j] = temp;
					}
				}
				else
				{
					// ix follows x[j]; kx is moved forward first so jx starts at x[j+1] for the
					// terms below the diagonal.
					ix = kx - 1;
					for (j = 0; j < n; j++)
					{
						Array1D<T> column_j = a.Column(j);
						temp = arrayx[ix];
						kx = kx + incx;
						jx = kx - 1;
						l = 1 - j - 1;
						if (nounit)
						{
							temp = Operations<T>.Multiply(temp, a[0, j]);
						}
						for (i = j + 1; i < Math.Min(n, j + k + 1); i++)
						{
							temp = Operations<T>.Add(temp, Operations<T>.Multiply(column_j[l + i],
								arrayx[jx]));
							jx = jx + incx;
						}
						arrayx[ix] = temp;
						ix = ix + incx;
					}
				}
			}
		}


		/// <summary>
		/// Overwrites x with the solution of A*x = b or A^T*x = b, where b is the input x and A is
		/// a triangular band matrix in the same layout as BandTriangularMultiplyInPlace. Non-unit
		/// diagonals are divided by; a unit diagonal is taken as one and not read.
		/// </summary>
		public override void BandTriangularSolveInPlace(MatrixTriangle uplo, TransposeOperation trans,
			MatrixDiagonal diag, int n, int k, Array2D<T> a, ArraySlice<T> x)
		{
			T temp = Operations<T>.Zero;
			int i = 0;
			int info = 0;
			int j = 0;
			int l = 0;
			int ix = 0;
			int jx = 0;
			int kplus1 = 0;
			int kx = 0;
			bool nounit = false;
			int lda = a.LeadingDimension;
			Array1D<T> arrayx = x.AsArray1D();
			int incx = x.Stride;

			info = 0;
			if ((uplo != MatrixTriangle.Upper) && (uplo != MatrixTriangle.Lower))
			{
				info = 1;
			}
			else if ((trans != TransposeOperation.NonTranspose) &&
				(trans != TransposeOperation.Transpose) && (trans != TransposeOperation.ConjugateTranspose))
			{
				info = 2;
			}
			else if ((diag != MatrixDiagonal.UnitDiagonal) && (diag != MatrixDiagonal.NonUnitDiagonal))
			{
				info = 3;
			}
			else if (n < 0)
			{
				info = 4;
			}
			else if (k < 0)
			{
				info = 5;
			}
			else if (lda < (k + 1))
			{
				info = 7;
			}
			else if (incx == 0)
			{
				info = 9;
			}
			if (info != 0)
			{
				ReportError("DTBSV ", info);
				return;
			}

			// Quick return if possible.
			if (n == 0) return;

			nounit = (diag == MatrixDiagonal.NonUnitDiagonal);

			// Set up the start point in X if the increment is not unity. This
			// will be	((N - 1) * INCX (+ 1) if INCX.lt.0.
			if (incx <= 0)
			{
				kx = 1 - (n - 1) * incx;
			}
			else if (incx != 1)
			{
				kx = 1;
			}

			// Start the operations.  In this version the elements of A are
			// accessed by sequentially with one pass through A.
			if (trans == TransposeOperation.NonTranspose)
			{
				// Form x := inv(A)*x.
				if (uplo == MatrixTriangle.Upper)
				{
					kplus1 = k + 1;
					if (incx == 1)
					{
						// Upper, A*x = b: back substitution from the last row; once x[j] is final,
						// its multiple of column j is subtracted from rows max(0, j-k)..j-1 above
						// it.
						for (j = n - 1; j >= 0; j--)
						{
							Array1D<T> column_j = a.Column(j);
							// When x[j] is zero its quotient is zero too, so neither the division
							// nor the column update would change anything, and both are skipped.
							if (!Operations<T>.EqualTo(arrayx[j], Operations<T>.Zero))
							{
								l = kplus1 - j - 1;
								if (nounit)
								{
									arrayx[j] = Operations<T>.Divide(arrayx[j], a[kplus1 -
										1, j]);
								}
								temp = arrayx[j];
								for (i = j - 1; i >= Math.Max(1, j - k + 1) - 1; i--)
								{
									arrayx[i] = Operations<T>.Subtract(arrayx[i], Operations<T>.Multiply(temp,
										column_j[l + i]));
								}
							}
						}
					}
					else
					{
						// jx follows x[j] from the end; kx is moved back one stride before use, so
						// ix starts at x[j-1].
						kx = kx + (n - 1) * incx;
						jx = kx - 1;
						for (j = n - 1; j >= 0; j--)
						{
							Array1D<T> column_j = a.Column(j);
							kx = kx - incx;
							if (!Operations<T>.EqualTo(arrayx[jx], Operations<T>.Zero))
							{
								ix = kx - 1;
								l = kplus1 - j - 1;
								if (nounit)
								{
									arrayx[jx] = Operations<T>.Divide(arrayx[jx],
										a[kplus1 - 1, j]);
								}
								temp = arrayx[jx];
								for (i = j - 1; i >= Math.Max(1, j - k + 1) - 1; i--)
								{
									arrayx[ix] = Operations<T>.Subtract(arrayx[ix],
										Operations<T>.Multiply(temp, column_j[l + i]));
									ix = ix - incx;
								}
							}
							jx = jx - incx;
						}
					}
				}
				else
				{
					// A is lower-triangular.
					if (incx == 1)
					{
						// Lower, A*x = b: forward substitution; x[j] is finished first, then its
						// multiple of column j is removed from rows j+1..min(n-1, j+k).
						for (j = 0; j < n; j++)
						{
							Array1D<T> column_j = a.Column(j);
							if (!Operations<T>.EqualTo(arrayx[j], Operations<T>.Zero))
							{
								l = 1 - j - 1;
								if (nounit)
								{
									arrayx[j] = Operations<T>.Divide(arrayx[j], a[0, j]);
								}
								temp = arrayx[j];
								for (i = j + 1; i < Math.Min(n, j + k + 1); i++)
								{
									arrayx[i] = Operations<T>.Subtract(arrayx[i], Operations<T>.Multiply(temp,
										column_j[l + i]));
								}
							}
						}
					}
					else
					{
						// jx follows x[j] from the start; advancing kx first makes ix begin at
						// x[j+1].
						jx = kx - 1;
						for (j = 0; j < n; j++)
						{
							Array1D<T> column_j = a.Column(j);
							kx = kx + incx;
							if (!Operations<T>.EqualTo(arrayx[jx], Operations<T>.Zero))
							{
								ix = kx - 1;
								l = 1 - j - 1;
								if (nounit)
								{
									arrayx[jx] = Operations<T>.Divide(arrayx[jx], a[0, j]);
								}
								temp = arrayx[jx];
								for (i = j + 1; i < Math.Min(n, j + k + 1); i++)
								{
									arrayx[ix] = Operations<T>.Subtract(arrayx[ix],
										Operations<T>.Multiply(temp, column_j[l + i]));
									ix = ix + incx;
								}
							}
							jx = jx + incx;
						}
					}
				}
				return;
			}

			// Form  x := inv ( A' )*x.
			if (uplo == MatrixTriangle.Upper)
			{
				kplus1 = k + 1;
				if (incx == 1)
				{
					// Upper transpose: row j of A^T holds column j of A, so x[j] is b[j] less the
					// dot of band column j with the already solved x[i], i < j, then divided by
					// the diagonal; j must therefore go upward.
					for (j = 0; j < n; j++)
					{
						Array1D<T> column_j = a.Column(j);
						temp = arrayx[j];
						l = kplus1 - j - 1;
						for (i = Math.Max(1, j - k + 1) - 1; i < j; i++)
						{
							temp = Operations<T>.Subtract(temp, Operations<T>.Multiply(column_j[l + i],
								arrayx[i]));
						}
						if (nounit)
						{
							temp = Operations<T>.Divide(temp, a[kplus1 - 1, j]);
						}
						arrayx[j] = temp;
					}
				}
				else
				{
					ix = kx - 1;
					for (j = 0; j < n; j++)
					{
						Array1D<T> column_j = a.Column(j);
						temp = arrayx[ix];
						jx = kx - 1;
						l = kplus1 - j - 1;
						for (i = Math.Max(1, j - k + 1) - 1; i < j; i++)
						{
							temp = Operations<T>.Subtract(temp, Operations<T>.Multiply(column_j[l + i],
								arrayx[jx]));
							jx = jx + incx;
						}
						if (nounit)
						{
							temp = Operations<T>.Divide(temp, a[kplus1 - 1, j]);
						}
						arrayx[ix] = temp;
						ix = ix + incx;
						// Same band-start rule as in the multiply: kx-1 tracks x at row max(0,
						// j-k) and moves only once j >= k.
						if ((j + 1) > k) kx = kx + incx;
					}
				}
			}
			else
			{
				if (incx == 1)
				{
					// Lower transpose: x[j] depends on x[i] with i > j, so the solve runs from the
					// last row up.
					for (j = n - 1; j >= 0; j--)
					{
						Array1D<T> column_j = a.Column(j);
						temp = arrayx[j];
						l = 1 - j - 1;
						for (i = Math.Min(n, j + k + 1) - 1; i >= j + 1; i--)
						{
							temp = Operations<T>.Subtract(temp, Operations<T>.Multiply(column_j[l + i],
								arrayx[i]));
						}
						if (nounit)
						{
							temp = Operations<T>.Divide(temp, a[0, j]);
						}
						arrayx[j] = temp;
					}
				}
				else
				{
					// kx-1 starts at x[n-1], the last band row of the last column, and steps back
					// only while the band is not cut off at row n-1.
					kx = kx + (n - 1) * incx;
					ix = kx - 1;
					for (j = n - 1; j >= 0; j--)
					{
						Array1D<T> column_j = a.Column(j);
						temp = arrayx[ix];
						jx = kx - 1;
						l = 1 - j - 1;
						for (i = Math.Min(n, j + k + 1) - 1; i >= j + 1; i--)
						{
							temp = Operations<T>.Subtract(temp,
								Operations<T>.Multiply(column_j[l + i], arrayx[jx]));
							jx = jx - incx;
						}
						if (nounit)
						{
							temp = Operations<T>.Divide(temp, a[0, j]);
						}
						arrayx[ix] = temp;
						ix = ix - incx;
						if ((n - j) > k) kx = kx - incx;
					}
				}
			}
		}

		#endregion

		#region TPMV implementation (triangular packed multiply with one right hand side)

		/// <summary>
		/// Overwrites x with A*x or A^T*x, where A is an n by n triangular matrix packed column by
		/// column into ap. Upper packs rows 0..j of each column, so column j starts at j(j+1)/2 and
		/// its diagonal is at j(j+1)/2 + j; lower packs rows j..n-1, with the diagonal first. Any
		/// trans other than NonTranspose takes the transpose path with no conjugation.
		/// </summary>
		public void PackedTriangularMultiplyInPlace(MatrixTriangle uplo, TransposeOperation trans,
			MatrixDiagonal diag, int n, Array1D<T> ap, ArraySlice<T> x)
		{
			T temp = Operations<T>.Zero;
			int i = 0;
			int info = 0;
			int j = 0;
			int k = 0;
			int kk = 0;
			int ix = 0;
			int jx = 0;
			int kx = 0;
			bool nounit = false;
			Array1D<T> arrayx = x.AsArray1D();
			int incx = x.Stride;

			info = 0;
			if ((uplo != MatrixTriangle.Upper) && (uplo != MatrixTriangle.Lower))
			{
				info = 1;
			}
			else if ((trans != TransposeOperation.NonTranspose) &&
				(trans != TransposeOperation.Transpose) && (trans != TransposeOperation.ConjugateTranspose))
			{
				info = 2;
			}
			else if ((diag != MatrixDiagonal.UnitDiagonal) && (diag != MatrixDiagonal.NonUnitDiagonal))
			{
				info = 3;
			}
			else if (n < 0)
			{
				info = 4;
			}
			else if (incx == 0)
			{
				info = 7;
			}
			if (info != 0)
			{
				ReportError("DTPMV ", info);
				return;
			}

			// Quick return if possible.
			if (n == 0) return;

			nounit = (diag == MatrixDiagonal.NonUnitDiagonal);

			// Set up the start point in X if the increment is not unity. This
			// will be	((N - 1) * INCX (+ 1) if INCX.lt.0.
			if (incx <= 0)
			{
				kx = 1 - (n - 1) * incx;
			}
			else if (incx != 1)
			{
				kx = 1;
			}

			// Start the operations.  In this version the elements of AP are
			// accessed sequentially with one pass through AP.
			if (trans == TransposeOperation.NonTranspose)
			{
				if (uplo == MatrixTriangle.Upper)
				{
					// kk is the start of column j in ap; A[i,j] is at kk+i and the diagonal at
					// kk+j, and adding j+1 moves to the next column. For n = 3 the columns start
					// at 0, 1 and 3.
					kk = 0;
					if (incx == 1)
					{
						for (j = 0; j < n; j++)
						{
							if (!Operations<T>.EqualTo(arrayx[j], Operations<T>.Zero))
							{
								temp = arrayx[j];
								k = kk;
								for (i = 0; i < j; i++)
								{
									arrayx[i] = Operations<T>.Add(arrayx[i],
										Operations<T>.Multiply(temp, ap[k]));
									k++;
								}
								if (nounit)
								{
									arrayx[j] = Operations<T>.Multiply(arrayx[j], ap[kk + j]);
								}
							}
							kk = kk + (j + 1);
						} // 20
					}
					else
					{
						// ix restarts at x[0] for each column, since every upper column begins at
						// row 0.
						jx = kx - 1;
						for (j = 0; j < n; j++)
						{
							if (!Operations<T>.EqualTo(arrayx[jx], Operations<T>.Zero))
							{
								temp = arrayx[jx];
								ix = kx - 1;
								for (k = kk; k < kk + j; k++)
								{
									arrayx[ix] = Operations<T>.Add(arrayx[ix],
										Operations<T>.Multiply(temp, ap[k]));
									ix += incx;
								}
								if (nounit)
								{
									arrayx[jx] = Operations<T>.Multiply(arrayx[jx], ap[kk + j]);
								}
							}
							jx += incx;
							kk += j + 1;
						} // 40
					}
				}
				else
				{
					// kk starts at the last element of ap, A[n-1,n-1], and for each j points at
					// A[n-1,j], the bottom of column j; the diagonal is n-1-j entries earlier, at
					// kk-n+j+1. For n = 3 and j = 1, kk is 4 and the diagonal is at 3.
					kk = (n * (n + 1) / 2) - 1;
					if (incx == 1)
					{
						for (j = (n - 1); j >= 0; j--)
						{
							if (!Operations<T>.EqualTo(arrayx[j], Operations<T>.Zero))
							{
								temp = arrayx[j];
								k = kk;
								for (i = (n - 1); i >= j + 1; i--)
								{
									arrayx[i] = Operations<T>.Add(arrayx[i], Operations<T>.Multiply(temp, ap[k]));
									k -= 1;
								} // 60
								if (nounit)
								{
									arrayx[j] = Operations<T>.Multiply(arrayx[j], ap[kk - n + j + 1]);
								}
							}
							// Steps back past the diagonal of column j to the bottom of column
							// j-1.
							kk = kk - n + j;
						} // 80
					}
					else
					{
						// kx is moved to x[n-1]; since every lower column ends at row n-1, ix
						// restarts there for each column and kx need not move again.
						kx = kx + (n - 1) * incx;
						jx = kx - 1;
						for (j = n - 1; j >= 0; j--)
						{
							if (!Operations<T>.EqualTo(arrayx[jx], Operations<T>.Zero))
							{
								temp = arrayx[jx];
								ix = kx - 1;
								for (k = kk; k >= (kk - (n - (j + 1))) + 1; k--)
								{
									arrayx[ix] = Operations<T>.Add(arrayx[ix], Operations<T>.Multiply(temp, ap[k]));
									ix -= incx;
								} // 100
								if (nounit)
								{
									arrayx[jx] = Operations<T>.Multiply(arrayx[jx], ap[kk - n + j + 1]);
								}
							}
							jx -= incx;
							kk = kk - n + j;
						}
					}

				}
				return;
			}

			// Form  x := A'*x or x := conjg( A' )*x.
			if (uplo == MatrixTriangle.Upper)
			{
				// Upper transpose: kk points at the diagonal of column j, with the rows above it
				// just before it; subtracting j+1 lands on the diagonal of column j-1. Going
				// downward in j keeps x[i], i < j, unchanged when read.
				kk = (n * (n + 1) / 2) - 1;
				if (incx == 1)
				{
					for (j = (n - 1); j >= 0; j--)
					{
						temp = arrayx[j];
						if (nounit)
						{
							temp = Operations<T>.Multiply(temp, ap[kk]);
						}
						k = kk - 1;
						for (i = j - 1; i >= 0; i--)
						{
							temp = Operations<T>.Add(temp, Operations<T>.Multiply(ap[k], arrayx[i]));
							k -= 1;
						} // 120
						arrayx[j] = temp;
						kk = kk - (j + 1);
					} // 140
				}
				else
				{
					// jx starts at x[n-1]; ix is moved back one stride before each read, so it
					// reaches x[j-1]..x[0] while k walks from kk-1 down to kk-j.
					jx = kx + (n - 1) * incx - 1;
					for (j = (n - 1); j >= 0; j--)
					{
						temp = arrayx[jx];
						ix = jx;
						if (nounit)
						{
							temp = Operations<T>.Multiply(temp, ap[kk]);
						}
						for (k = kk - 1; k >= kk - j; k--)
						{
							ix -= incx;
							temp = Operations<T>.Add(temp, Operations<T>.Multiply(ap[k], arrayx[ix]));
						} // 160
						arrayx[jx] = temp;
						jx -= incx;
						kk = kk - (j + 1);
					} // 180
				}
			}
			else
			{
				// Lower transpose: kk is the diagonal of column j, followed by rows j+1..n-1;
				// adding n-j reaches the next diagonal. j goes upward so x[i], i > j, are still
				// input values when read.
				kk = 0;
				if (incx == 1)
				{
					for (j = 0; j < n; j++)
					{
						temp = arrayx[j];
						if (nounit)
						{
							temp = Operations<T>.Multiply(temp, ap[kk]);
						}
						k = kk + 1;
						for (i = j + 1; i < n; i++)
						{
							temp = Operations<T>.Add(temp, Operations<T>.Multiply(ap[k], arrayx[i]));
							k += 1;
						} // 200
						arrayx[j] = temp;
						kk = kk + (n - j);
					} // 220
				}
				else
				{
					// ix is advanced before each read, visiting x[j+1]..x[n-1] as k covers the
					// n-j-1 entries after the diagonal.
					jx = kx - 1;
					for (j = 0; j < n; j++)
					{
						temp = arrayx[jx];
						ix = jx;
						if (nounit)
						{
							temp = Operations<T>.Multiply(temp, ap[kk]);
						}
						for (k = kk + 1; k < kk + (n - j); k++)
						{
							ix += incx;
							temp = Operations<T>.Add(temp, Operations<T>.Multiply(ap[k], arrayx[ix]));
						} // 240
						arrayx[jx] = temp;
						jx += incx;
						kk = kk + (n - j);
					} // 260
				}
			}
		}

		#endregion

	}
}
