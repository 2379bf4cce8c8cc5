/*
 * Computes products and solves with triangular matrices over any element type T, doing all
 * arithmetic through Operations<T>. The two packed routines work on a vector x. One overwrites x
 * with op(A)·x and the other with the solution of op(A)·y = x, where A is an n×n triangle stored
 * column by column in ap. The third routine overwrites a full-storage matrix B with alpha·op(A)·B
 * or alpha·B·op(A). Each routine first validates its arguments, then reports any error through
 * ManagedLapack.ReportError and returns without touching its output. Each picks a loop direction
 * so that every entry it still needs to read has not yet been overwritten.
 */
using System;
using Extreme.Collections;
#pragma warning disable 0164, 0219
namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
	public partial class GenericLinearAlgebraOperations<T> : LinearAlgebraOperations<T>
	{
		/// <summary>
		/// Packed storage keeps only the triangle, one column after another. For upper n=3, ap
		/// holds A00 | A01 A11 | A02 A12 A22, so column j starts at j(j+1)/2 and its diagonal sits
		/// j entries later. For lower n=3, ap holds A00 A10 A20 | A11 A21 | A22, so each column
		/// starts at its diagonal.
		/// </summary>
		public void PackedTriangularMultiplyInPlace(MatrixTriangle uplo, TransposeOperation trans, MatrixDiagonal diag,
			int n, Array1D <T> ap, ArraySlice <T> x)
		{
			var temp = Operations<T>.Zero;
			int j;
			int info = 0;
			int k;
			int kk;
			int kx = 0;
			int ix;
			int pos;
			bool nounit;
			// x is read and written through its underlying 1-D storage, stepping by its stride,
			// which may be negative.
			var z = x.AsArray1D();
			var incx = x.Stride;
			info = 0;
			// info records only the first invalid argument found, in the order uplo, trans, diag,
			// n, stride.
			if (uplo != MatrixTriangle.Upper && uplo != MatrixTriangle.Lower)
			{
				info = 1;
			}
			else if (trans != TransposeOperation.None && trans != TransposeOperation.Transpose &&
			         trans != TransposeOperation.ConjugateTranspose)
			{
				info = 2;
			}
			else if (diag != MatrixDiagonal.UnitDiagonal && diag != MatrixDiagonal.NonUnitDiagonal)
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
			// On an error x is left exactly as passed in.
			if (info != 0)
			{
				ManagedLapack.ReportError("PackedTriangularMultiplyInPlace", info);
				return;
			}
			if (n == 0)
			{
				return;
			}
			nounit = diag == MatrixDiagonal.NonUnitDiagonal;
			// kx is the 1-based position of logical element 0 in the strided paths. For n=3 and
			// stride -2, kx = 1 + 4 = 5, so element 0 is z[4], element 1 is z[2] and element 2 is
			// z[0]. The stride-1 paths index z directly and never read kx.
			if (incx <= 0)
			{
				kx = 1 - (n - 1) * incx;
			}
			else if (incx != 1)
			{
				kx = 1;
			}
			// Every trans other than None, ConjugateTranspose included, takes the transposed
			// branch, and no element is conjugated.
			if (trans == TransposeOperation.None)
			{
				if (uplo == MatrixTriangle.Upper)
				{
					// Going forward, step j adds x_j times column j into the entries above it and
					// only then scales x_j by its diagonal. Earlier steps only touch entries above
					// their own column, so x_j is still the original value when it is used. kk is
					// the start of column j.
					kk = 0;
					if (incx == 1)
					{
						for (j = 0; j < n; j++)
						{
							// A zero x_j contributes nothing to the column update and its diagonal
							// scaling leaves it zero, so the whole step is skipped.
							if (!Operations<T>.EqualTo(z[j], Operations<T>.Zero))
							{
								temp = z[j];
								k = kk;
								for (var i1 = 0; i1 < j; i1++)
								{
									z[i1] = Operations<T>.Add(z[i1], Operations<T>.Multiply(temp, ap[k]));
									k++;
								}
								if (nounit)
								{
									z[j] = Operations<T>.Multiply(z[j], ap[kk + j]);
								}
							}
							kk = kk + j + 1;
						}
					}
					else
					{
						// ix is the 0-based index of logical element j, while pos walks from
						// element 0 for the entries above the diagonal.
						ix = kx - 1;
						for (j = 0; j < n; j++)
						{
							if (!Operations<T>.EqualTo(z[ix], Operations<T>.Zero))
							{
								temp = z[ix];
								pos = kx - 1;
								k = kk;
								for (var i1 = kk; i1 < kk + j; i1++)
								{
									z[pos] = Operations<T>.Add(z[pos], Operations<T>.Multiply(temp, ap[k]));
									pos = pos + incx;
									k++;
								}
								if (nounit)
								{
									z[ix] = Operations<T>.Multiply(z[ix], ap[kk + j]);
								}
							}
							ix = ix + incx;
							kk = kk + j + 1;
						}
					}
				}
				else
				{
					// For the lower triangle the columns are walked from last to first, so that
					// entries below j are updated before x_j itself changes. kk starts at the
					// final packed entry A[n-1,n-1] and always points to the bottom entry of
					// column j, so the diagonal is at kk - n + j + 1. For n=3 and j=1, kk=4 and
					// the diagonal is at ap[3].
					kk = n * (n + 1) / 2 - 1;
					if (incx == 1)
					{
						for (j = n - 1; j >= 0; j--)
						{
							if (!Operations<T>.EqualTo(z[j], Operations<T>.Zero))
							{
								temp = z[j];
								k = kk;
								for (var i1 = n - 1; i1 >= j + 1; i1 -= 1)
								{
									z[i1] = Operations<T>.Add(z[i1], Operations<T>.Multiply(temp, ap[k]));
									k--;
								}
								if (nounit)
								{
									z[j] = Operations<T>.Multiply(z[j], ap[kk - n + j + 1]);
								}
							}
							// Steps to the bottom entry of column j-1, one before the start of
							// column j. For n=3 the sequence is 5, 4, 2.
							kk = kk - n + j;
						}
					}
					else
					{
						// Moves kx to the last logical element, because this loop fills x from the
						// bottom up.
						kx += (n - 1) * incx;
						ix = kx - 1;
						for (j = n - 1; j >= 0; j--)
						{
							if (!Operations<T>.EqualTo(z[ix], Operations<T>.Zero))
							{
								temp = z[ix];
								pos = kx - 1;
								k = kk;
								// Runs n-j-1 times, once per entry below the diagonal, with pos
								// walking upward from the last element.
								for (var i1 = kk; i1 >= kk - (n - j) + 2; i1 +=-1)
								{
									z[pos] = Operations<T>.Add(z[pos], Operations<T>.Multiply(temp, ap[k]));
									pos -= incx;
									k--;
								}
								if (nounit)
								{
									z[ix] = Operations<T>.Multiply(z[ix], ap[kk - n + j + 1]);
								}
							}
							ix -= incx;
							kk = kk - n + j;
						}
					}
				}
			}
			else
			{
				if (uplo == MatrixTriangle.Upper)
				{
					// The transposed upper product sets x_j = A_jj·x_j + Σ_{i<j} A_ij·x_i. Walking
					// j backward keeps every x_i with i<j unmodified until it is read. kk is the
					// diagonal of column j, with the column's other entries just before it.
					kk = n * (n + 1) / 2 - 1;
					if (incx == 1)
					{
						for (j = n - 1; j >= 0; j--)
						{
							temp = z[j];
							if (nounit)
							{
								temp = Operations<T>.Multiply(temp, ap[kk]);
							}
							k = kk - 1;
							for (var i1 = j - 1; i1 >= 0; i1--)
							{
								temp = Operations<T>.Add(temp, Operations<T>.Multiply(ap[k], z[i1]));
								k--;
							}
							z[j] = temp;
							// Moves to the diagonal of column j-1. For n=3 the sequence is 5, 2,
							// 0.
							kk = kk - j - 1;
						}
					}
					else
					{
						ix = kx + (n - 1) * incx - 1;
						for (j = n - 1; j >= 0; j--)
						{
							temp = z[ix];
							// kx is reused as a walking index from here on, because its starting
							// value has already been used to place ix.
							kx = ix;
							if (nounit)
							{
								temp = Operations<T>.Multiply(temp, ap[kk]);
							}
							k = kk - 1;
							for (var i1 = kk - 1; i1 >= kk - j; i1--)
							{
								kx -= incx;
								temp = Operations<T>.Add(temp, Operations<T>.Multiply(ap[k], z[kx]));
								k -= 1;
							}
							z[ix] = temp;
							ix -= incx;
							kk = kk - j - 1;
						}
					}
				}
				else
				{
					// The transposed lower product needs the original x_i for i>j, so it walks
					// forward. kk is the diagonal of column j, and kk + n - j is the next
					// diagonal. For n=3 the sequence is 0, 3, 5.
					kk = 0;
					if (incx == 1)
					{
						for (j = 0; j < n; j++)
						{
							temp = z[j];
							if (nounit)
							{
								temp = Operations<T>.Multiply(temp, ap[kk]);
							}
							k = kk + 1;
							for (var i1 = j + 1; i1 < n; i1++)
							{
								temp = Operations<T>.Add(temp, Operations<T>.Multiply(ap[k], z[i1]));
								k++;
							}
							z[j] = temp;
							kk = kk + n - j;
						}
					}
					else
					{
						ix = kx - 1;
						for (j = 0; j < n; j++)
						{
							temp = z[ix];
							kx = ix;
							if (nounit)
							{
								temp = Operations<T>.Multiply(temp, ap[kk]);
							}
							k = kk + 1;
							for (var i1 = kk + 1; i1 < kk + n - j; i1++)
							{
								kx += incx;
								temp = Operations<T>.Add(temp, Operations<T>.Multiply(ap[k], z[kx]));
								k++;
							}
							z[ix] = temp;
							ix += incx;
							kk = kk + n - j;
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Solves op(A)·y = x for y and overwrites x with it. It uses the same packed layout,
		/// stride handling, validation codes and index walks as the multiply routine, with each
		/// product step reversed into a substitution step.
		/// </summary>
		public void PackedTriangularSolveInPlace(MatrixTriangle uplo, TransposeOperation trans, MatrixDiagonal diag,
			int n, Array1D <T> ap, ArraySlice <T> x)
		{
			var temp = Operations<T>.Zero;
			int j;
			int info = 0;
			int k;
			int kk;
			int kx = 0;
			int ix;
			int pos;
			bool nounit;
			var z = x.AsArray1D();
			var incx = x.Stride;
			info = 0;
			// Runs the same checks as the multiply routine, with an unrecognized uplo caught by
			// the default case.
			switch (uplo)
			{
				default:
					info = 1;
					break;
				case MatrixTriangle.Upper:
				case MatrixTriangle.Lower:
					if (trans != TransposeOperation.None && trans != TransposeOperation.Transpose &&
					    trans != TransposeOperation.ConjugateTranspose)
					{
						info = 2;
					}
					else if (diag != MatrixDiagonal.UnitDiagonal && diag != MatrixDiagonal.NonUnitDiagonal)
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
					break;
			}
			if (info != 0)
			{
				ManagedLapack.ReportError("PackedTriangularSolveInPlace", info);
				return;
			}
			if (n == 0)
			{
				return;
			}
			nounit = diag == MatrixDiagonal.NonUnitDiagonal;
			if (incx <= 0)
			{
				kx = 1 - (n - 1) * incx;
			}
			else if (incx != 1)
			{
				kx = 1;
			}
			if (trans == TransposeOperation.None)
			{
				if (uplo == MatrixTriangle.Upper)
				{
					// Performs back substitution. x_j is final once it is divided by A_jj, and its
					// multiples are then removed from every entry above it, so the columns must be
					// processed last to first.
					kk = n * (n + 1) / 2 - 1;
					if (incx == 1)
					{
						for (j = n - 1; j >= 0; j--)
						{
							if (!Operations<T>.EqualTo(z[j], Operations<T>.Zero))
							{
								if (nounit)
								{
									// The division has to come before the elimination loop, which
									// subtracts the solved value.
									z[j] = Operations<T>.Divide(z[j], ap[kk]);
								}
								temp = z[j];
								k = kk - 1;
								for (var i1 = j - 1; i1 >= 0; i1--)
								{
									z[i1] = Operations<T>.Subtract(z[i1], Operations<T>.Multiply(temp, ap[k]));
									k--;
								}
							}
							kk = kk - j - 1;
						}
					}
					else
					{
						ix = kx + (n - 1) * incx - 1;
						for (j = n - 1; j >= 0; j--)
						{
							if (!Operations<T>.EqualTo(z[ix], Operations<T>.Zero))
							{
								if (nounit)
								{
									z[ix] = Operations<T>.Divide(z[ix], ap[kk]);
								}
								temp = z[ix];
								kx = ix;
								k = kk - 1;
								for (var i1 = kk - 1; i1 >= kk - j; i1--)
								{
									kx -= incx;
									z[kx] = Operations<T>.Subtract(z[kx], Operations<T>.Multiply(temp, ap[k]));
									k -= 1;
								}
							}
							ix -= incx;
							kk = kk - j - 1;
						}
					}
				}
				else
				{
					// Performs forward substitution for the lower triangle. After x_j is solved,
					// it is eliminated from the entries below it.
					kk = 0;
					if (incx == 1)
					{
						for (j = 0; j < n; j++)
						{
							if (!Operations<T>.EqualTo(z[j], Operations<T>.Zero))
							{
								if (nounit)
								{
									z[j] = Operations<T>.Divide(z[j], ap[kk]);
								}
								temp = z[j];
								k = kk + 1;
								for (var i1 = j + 1; i1 < n; i1++)
								{
									z[i1] = Operations<T>.Subtract(z[i1], Operations<T>.Multiply(temp, ap[k]));
									k++;
								}
							}
							kk = kk + n - j;
						}
					}
					else
					{
						ix = kx - 1;
						for (j = 0; j < n; j++)
						{
							if (!Operations<T>.EqualTo(z[ix], Operations<T>.Zero))
							{
								if (nounit)
								{
									z[ix] = Operations<T>.Divide(z[ix], ap[kk]);
								}
								temp = z[ix];
								kx = ix;
								k = kk + 1;
								for (var i1 = kk + 1; i1 < kk + n - j; i1++)
								{
									kx += incx;
									z[kx] = Operations<T>.Subtract(z[kx], Operations<T>.Multiply(temp, ap[k]));
									k++;
								}
							}
							ix += incx;
							kk = kk + n - j;
						}
					}
				}
			}
			else
			{
				if (uplo == MatrixTriangle.Upper)
				{
					// The transposed upper solve computes x_j = (x_j − Σ_{i<j} A_ij·x_i) / A_jj.
					// The x_i it subtracts are already solved, so the loop runs forward.
					kk = 0;
					if (incx == 1)
					{
						for (j = 0; j < n; j++)
						{
							temp = z[j];
							k = kk;
							for (var i1 = 0; i1 < j; i1++)
							{
								temp = Operations<T>.Subtract(temp, Operations<T>.Multiply(ap[k], z[i1]));
								k++;
							}
							if (nounit)
							{
								temp = Operations<T>.Divide(temp, ap[kk + j]);
							}
							z[j] = temp;
							kk = kk + j + 1;
						}
					}
					else
					{
						ix = kx - 1;
						for (j = 0; j < n; j++)
						{
							temp = z[ix];
							pos = kx - 1;
							k = kk;
							for (var i1 = kk; i1 < kk + j; i1++)
							{
								temp = Operations<T>.Subtract(temp, Operations<T>.Multiply(ap[k], z[pos]));
								pos += incx;
								k++;
							}
							if (nounit)
							{
								temp = Operations<T>.Divide(temp, ap[kk + j]);
							}
							z[ix] = temp;
							ix += incx;
							kk = kk + j + 1;
						}
					}
				}
				else
				{
					// The transposed lower solve subtracts the already solved x_i with i>j, so it
					// walks backward from the last packed entry.
					kk = n * (n + 1) / 2 - 1;
					if (incx == 1)
					{
						for (j = n - 1; j >= 0; j--)
						{
							temp = z[j];
							k = kk;
							for (var i1 = n - 1; i1 >= j + 1; i1 -= 1)
							{
								temp = Operations<T>.Subtract(temp, Operations<T>.Multiply(ap[k], z[i1]));
								k--;
							}
							if (nounit)
							{
								temp = Operations<T>.Divide(temp, ap[kk - n + j + 1]);
							}
							z[j] = temp;
							kk = kk - n + j;
						}
					}
					else
					{
						kx += (n - 1) * incx;
						ix = kx - 1;
						for (j = n - 1; j >= 0; j--)
						{
							temp = z[ix];
							pos = kx - 1;
							k = kk;
							for (var i1 = kk; i1 >= kk - (n - j) + 2; i1 -= 1)
							{
								temp = Operations<T>.Subtract(temp, Operations<T>.Multiply(ap[k], z[pos]));
								pos -= incx;
								k--;
							}
							if (nounit)
							{
								temp = Operations<T>.Divide(temp, ap[kk - n + j + 1]);
							}
							z[ix] = temp;
							ix -= incx;
							kk = kk - n + j;
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Works on full column-major arrays. On the left side A is m×m and B becomes
		/// alpha·op(A)·B. On the right side A is n×n and B becomes alpha·B·op(A). Only the triangle
		/// named by uplo is read, and with a unit diagonal the entries a[k,k] are never read.
		/// </summary>
		public override void TriangularMultiplyInPlace(MatrixOperationSide side, MatrixTriangle uplo,
			TransposeOperation transa, MatrixDiagonal diag, int m, int n, T alpha, Array2D <T> a, Array2D <T> b)
		{
			var temp = Operations<T>.Zero;
			int i;
			int info;
			int j;
			int k;
			int nrowa;
			bool lside;
			bool nounit;
			bool upper;
			var lda = a.LeadingDimension;
			var ldb = b.LeadingDimension;
			// nrowa is the order of A, which decides the minimum leading dimension that A must
			// have.
			lside = side == MatrixOperationSide.Left;
			if (lside)
			{
				nrowa = m;
			}
			else
			{
				nrowa = n;
			}
			nounit = diag == MatrixDiagonal.NonUnitDiagonal;
			upper = uplo == MatrixTriangle.Upper;
			info = 0;
			// The info codes are 1 to 6, then 9 for A's leading dimension and 11 for B's leading
			// dimension, and only the first failure is kept.
			if (!lside && side != MatrixOperationSide.Right)
			{
				info = 1;
			}
			else if (!upper && uplo != MatrixTriangle.Lower)
			{
				info = 2;
			}
			else if (transa != TransposeOperation.None && transa != TransposeOperation.Transpose &&
			         transa != TransposeOperation.ConjugateTranspose)
			{
				info = 3;
			}
			else if (diag != MatrixDiagonal.UnitDiagonal && diag != MatrixDiagonal.NonUnitDiagonal)
			{
				info = 4;
			}
			else if (m < 0)
			{
				info = 5;
			}
			else if (n < 0)
			{
				info = 6;
			}
			else if (lda < Math.Max(1, nrowa))
			{
				info = 9;
			}
			else if (ldb < Math.Max(1, m))
			{
				info = 11;
			}
			if (info != 0)
			{
				ManagedLapack.ReportError("TriangularMultiplyInPlace", info);
				return;
			}
			if (m == 0 || n == 0)
			{
				return;
			}
			// With alpha zero, B becomes all zeros without reading A.
			if (Operations<T>.EqualTo(alpha, Operations<T>.Zero))
			{
				j = 0;
				for (; j < n; j++)
				{
					var bj = b.Column(j);
					VectorFill<T>.Fill(m, Operations<T>.Zero, bj);
				}
				return;
			}
			if (lside)
			{
				if (transa == TransposeOperation.None)
				{
					if (upper)
					{
						// Going upward through k in each column of B, step k adds alpha·B_kj times
						// the part of column k above the diagonal into the rows above k, then sets
						// B_kj to alpha·A_kk·B_kj. Rows above k are finished before these
						// additions arrive, and B_kj itself is untouched until its own step.
						for (j = 0; j < n; j++)
						{
							var bj = b.Column(j);
							k = 0;
							for (; k < m; k++)
							{
								var ak = a.Column(k);
								if (!Operations<T>.EqualTo(bj[k], Operations<T>.Zero))
								{
									temp = Operations<T>.Multiply(alpha, bj[k]);
									// Adds temp times A[0..k-1, k] into B[0..k-1, j].
									Blas1<T>.Axpy(k, bj, temp, ak);
									if (nounit)
									{
										temp = Operations<T>.Multiply(temp, a[k, k]);
									}
									bj[k] = temp;
								}
							}
						}
					}
					else
					{
						// The lower case mirrors this, going downward so that additions only reach
						// rows below k, which have already been finished.
						for (j = 0; j < n; j++)
						{
							var bj = b.Column(j);
							k = m-1;
							for (; k >= 0; k--)
							{
								var ak = a.Column(k);
								if (!Operations<T>.EqualTo(bj[k], Operations<T>.Zero))
								{
									temp = Operations<T>.Multiply(alpha, bj[k]);
									bj[k] = temp;
									if (nounit)
									{
										bj[k] = Operations<T>.Multiply(bj[k], a[k, k]);
									}
									Blas1<T>.Axpy(m - k - 1, bj.From(k + 1), temp, ak.From(k + 1));
								}
							}
						}
					}
				}
				else
				{
					if (upper)
					{
						// Computes B_kj = alpha·(A_kk·B_kj + Σ_{i<k} A_ik·B_ij). Going from the
						// bottom row up leaves the rows above k original when the dot product
						// reads them.
						for (j = 0; j < n; j++)
						{
							var bj = b.Column(j);
							k = m - 1;
							for (; k >= 0; k--)
							{
								var ak = a.Column(k);
								temp = bj[k];
								if (nounit)
								{
									temp = Operations<T>.Multiply(temp, a[k, k]);
								}
								temp = Operations<T>.Add(temp, Blas1<T>.Dot(k, ak, bj));
								bj[k] = Operations<T>.Multiply(alpha, temp);
							}
						}
					}
					else
					{
						// The transposed lower case reads rows below k, so it walks from the top
						// down.
						for (j = 0; j < n; j++)
						{
							var bj = b.Column(j);
							k = 0;
							for (; k < m; k++)
							{
								var ak = a.Column(k);
								temp = bj[k];
								if (nounit)
								{
									temp = Operations<T>.Multiply(temp, a[k, k]);
								}
								temp = Operations<T>.Add(temp, Blas1<T>.Dot(m - k - 1, ak.From(k + 1), bj.From(k + 1)));
								bj[k] = Operations<T>.Multiply(alpha, temp);
							}
						}
					}
				}
			}
			else
			{
				if (transa == TransposeOperation.None)
				{
					if (upper)
					{
						// Column j of the result is alpha·(A_jj·B_j + Σ_{i<j} A_ij·B_i). Walking j
						// backward keeps the columns B_i with i<j original while they are added.
						for (j = n - 1; j >= 0; j--)
						{
							var bj = b.Column(j);
							var aj = a.Column(j);
							temp = alpha;
							if (nounit)
							{
								temp = Operations<T>.Multiply(temp, a[j, j]);
							}
							Blas1<T>.Scale(m, temp, bj);
							for (i = 0; i < j; i++)
							{
								var bi = b.Column(i);
								if (!Operations<T>.EqualTo(aj[i], Operations<T>.Zero))
								{
									temp = Operations<T>.Multiply(alpha, aj[i]);
									Blas1<T>.Axpy(m, bj, temp, bi);
								}
							}
						}
					}
					else
					{
						// The lower case draws on columns to the right of j, so it walks forward
						// instead.
						for (j = 0; j < n; j++)
						{
							var bj = b.Column(j);
							var aj = a.Column(j);
							temp = alpha;
							if (nounit)
							{
								temp = Operations<T>.Multiply(temp, a[j, j]);
							}
							Blas1<T>.Scale(m, temp, bj);
							for (i = j + 1; i < n; i++)
							{
								var bi = b.Column(i);
								if (!Operations<T>.EqualTo(aj[i], Operations<T>.Zero))
								{
									temp = Operations<T>.Multiply(alpha, aj[i]);
									Blas1<T>.Axpy(m, bj, temp, bi);
								}
							}
						}
					}
				}
				else
				{
					if (upper)
					{
						// Step i pushes alpha·A_ji·B_i into each earlier column j<i and only then
						// scales column i by alpha·A_ii. Column i has received nothing before this
						// step, because contributions only flow to columns with a smaller index.
						for (i = 0; i < n; i++)
						{
							var aj = a.Column(i);
							var bi = b.Column(i);
							for (j = 0; j < i; j++)
							{
								var bj = b.Column(j);
								if (!Operations<T>.EqualTo(aj[j], Operations<T>.Zero))
								{
									temp = Operations<T>.Multiply(alpha, aj[j]);
									Blas1<T>.Axpy(m, bj, temp, bi);
								}
							}
							temp = alpha;
							if (nounit)
							{
								temp = Operations<T>.Multiply(temp, a[i, i]);
							}
							// A factor of exactly One would leave the column unchanged, so the
							// scaling pass is skipped.
							if (!Operations<T>.EqualTo(temp, Operations<T>.One))
							{
								Blas1<T>.Scale(m, temp, bi);
							}
						}
					}
					else
					{
						// The transposed lower case pushes each column into later columns, so it
						// runs from the last column back.
						for (i = n - 1; i >= 0; i--)
						{
							var aj = a.Column(i);
							var bi = b.Column(i);
							for (j = i + 1; j < n; j++)
							{
								var bj = b.Column(j);
								if (!Operations<T>.EqualTo(aj[j], Operations<T>.Zero))
								{
									temp = Operations<T>.Multiply(alpha, aj[j]);
									Blas1<T>.Axpy(m, bj, temp, bi);
								}
							}
							temp = alpha;
							if (nounit)
							{
								temp = Operations<T>.Multiply(temp, a[i, i]);
							}
							if (!Operations<T>.EqualTo(temp, Operations<T>.One))
							{
								Blas1<T>.Scale(m, temp, bi);
							}
						}
					}
				}
			}
		}
	}
}
