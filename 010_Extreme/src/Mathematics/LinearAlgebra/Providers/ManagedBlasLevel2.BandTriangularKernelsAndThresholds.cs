/*
 * Managed kernels for triangular band matrices stored column by column with leading dimension lda.
 * Two compute x := Aᵀx for a lower band, and Dtbsv picks one of eight solvers that overwrite x
 * with the solution of A·x = b or Aᵀ·x = b. In upper storage A(i,j) sits at a[col + k - j + i],
 * with the diagonal at offset k; in lower storage A(i,j) sits at a[col + i - j], with the diagonal
 * at offset 0. Every kernel works in place on x, so its loop direction decides which entries are
 * still inputs. A Thresholds struct holds eleven integer limits.
 */
#region Using directives

using System;

#endregion

namespace Extreme.Mathematics.LinearAlgebra.Providers
{
	public sealed partial class ManagedBlasLevel2 : BlasLevel2
	{
		internal partial class Implementation : BlasLevel2
		{
			/// <summary>
			/// Computes x := Aᵀx for a lower band: entry j becomes A(j,j)x[j] plus A(i,j)x[i] over
			/// the up-to-k rows below. Going upward in j is valid because each sum reads only x
			/// entries after j, which are still unchanged.
			/// </summary>
			private static void Dtbmv_k_ltn(int n, int k, double[] a, int aIdx, int lda, double[] x, int xIdx, int incx)
			{
				for (int j = 0, aIdxCol = aIdx, ijx = xIdx; j < n; j++, aIdxCol += lda, ijx += incx)
				{
					double t = x[ijx];
					t *= a[aIdxCol];
					// Clamps the band at the last row; e.g. n=5, k=2, j=4 gives iEnd=4, so no
					// sub-diagonal terms are added.
					int iEnd = Math.Min(n - 1, j + k);
					for (int i = j + 1, ik = aIdxCol + 1, ix = ijx + incx; i <= iEnd; i++, ik++, ix += incx)
					{
						t += a[ik] * x[ix];
					}
					x[ijx] = t;
				}
			}

			/// <summary>
			/// Takes the diagonal as 1, so a[aIdxCol] is never read.
			/// </summary>
			private static void Dtbmv_k_ltu(int n, int k, double[] a, int aIdx, int lda, double[] x, int xIdx, int incx)
			{
				for (int j = 0, aIdxCol = aIdx, ijx = xIdx; j < n; j++, aIdxCol += lda, ijx += incx)
				{
					double t = x[ijx];
					int iEnd = Math.Min(n - 1, j + k);
					for (int i = j + 1, ik = aIdxCol + 1, ix = ijx + incx; i <= iEnd; i++, ik++, ix += incx)
					{
						t += a[ik] * x[ix];
					}
					x[ijx] = t;
				}
			}

			public override void Dtbsv(MatrixTriangle triangleMode, TransposeOperation transA, MatrixDiagonal diag,
int n, int k, double[] a, int aOffset, int lda,
double[] x, int xOffset, int incx)
			{
				// Any triangleMode other than Upper falls into the lower branch.
				if (triangleMode == MatrixTriangle.Upper)
				{
					// Any value other than NonTranspose or Conjugate selects the transposed
					// solvers; Conjugate shares the plain path because real entries equal their
					// conjugates.
					if (transA != TransposeOperation.NonTranspose && transA != TransposeOperation.Conjugate)
					{
						if (diag == MatrixDiagonal.NonUnitDiagonal)
							Dtbsv_k_utn(n, k, a, aOffset, lda, x, xOffset, incx);
						else
							Dtbsv_k_utu(n, k, a, aOffset, lda, x, xOffset, incx);
					}
					else
					{
						if (diag == MatrixDiagonal.NonUnitDiagonal)
							Dtbsv_k_ucn(n, k, a, aOffset, lda, x, xOffset, incx);
						else
							Dtbsv_k_ucu(n, k, a, aOffset, lda, x, xOffset, incx);
					}
				}
				else
				{
					if (transA != TransposeOperation.NonTranspose && transA != TransposeOperation.Conjugate)
					{
						if (diag == MatrixDiagonal.NonUnitDiagonal)
							Dtbsv_k_ltn(n, k, a, aOffset, lda, x, xOffset, incx);
						else
							Dtbsv_k_ltu(n, k, a, aOffset, lda, x, xOffset, incx);
					}
					else
					{
						if (diag == MatrixDiagonal.NonUnitDiagonal)
							Dtbsv_k_lcn(n, k, a, aOffset, lda, x, xOffset, incx);
						else
							Dtbsv_k_lcu(n, k, a, aOffset, lda, x, xOffset, incx);
					}
				}
			}

			/// <summary>
			/// Solves A·x = b for an upper band by column-wise back substitution. From the last
			/// column down, x[j] is divided by A(j,j), then x[j]·A(i,j) is removed from the rows
			/// above within the band. A zero diagonal gives infinity or NaN, since nothing checks
			/// it.
			/// </summary>
			private static void Dtbsv_k_ucn(int n, int k, double[] a, int aIdx, int lda, double[] x, int xIdx, int incx)
			{
				for (int j = n - 1, aIdxCol = aIdx + (n - 1) * lda, ijx = xIdx + (n - 1) * incx; j >= 0; j--, aIdxCol -= lda, ijx -= incx)
				{
					int iStart = Math.Max(0, j - k);
					x[ijx] /= a[aIdxCol + k];
					double t = x[ijx];
					// ik starts at A(iStart,j); e.g. k=2, j=5 gives iStart=3 and ik=aIdxCol, the
					// top of the stored column.
					for (int i = iStart, ik = aIdxCol + k - j + iStart, ix = xIdx + iStart * incx; i < j; i++, ik++, ix += incx)
					{
						x[ix] -= t * a[ik];
					}
				}
			}

			private static void Dtbsv_k_ucu(int n, int k, double[] a, int aIdx, int lda, double[] x, int xIdx, int incx)
			{
				for (int j = n - 1, aIdxCol = aIdx + (n - 1) * lda, ijx = xIdx + (n - 1) * incx; j >= 0; j--, aIdxCol -= lda, ijx -= incx)
				{
					int iStart = Math.Max(0, j - k);
					double t = x[ijx];
					for (int i = iStart, ik = aIdxCol + k - j + iStart, ix = xIdx + iStart * incx; i < j; i++, ik++, ix += incx)
					{
						x[ix] -= t * a[ik];
					}
				}
			}

			/// <summary>
			/// Solves Aᵀ·x = b for an upper band by forward substitution: x[j] is b[j] minus column
			/// j above the diagonal dotted with the solved x[iStart..j-1], divided by A(j,j).
			/// </summary>
			private static void Dtbsv_k_utn(int n, int k, double[] a, int aIdx, int lda, double[] x, int xIdx, int incx)
			{
				for (int j = 0, aIdxCol = aIdx, ijx = xIdx, xStart = xIdx; j < n; j++, aIdxCol += lda, ijx += incx)
				{
					double t = x[ijx];
					int iStart = Math.Max(0, j - k);
					for (int i = iStart, ik = aIdxCol + k - j + iStart, ix = xStart; i < j; i++, ik++, ix += incx)
					{
						t -= a[ik] * x[ix];
					}
					t /= a[aIdxCol + k];
					x[ijx] = t;
					// Keeps xStart at the x slot of the next iStart; e.g. k=2: j=0..2 read from
					// xIdx, and after j=2 it moves one step, so j=3 starts at row 1.
					if (j >= k)
						xStart += incx;
				}
			}

			private static void Dtbsv_k_utu(int n, int k, double[] a, int aIdx, int lda, double[] x, int xIdx, int incx)
			{
				for (int j = 0, aIdxCol = aIdx, ijx = xIdx, xStart = xIdx; j < n; j++, aIdxCol += lda, ijx += incx)
				{
					double t = x[ijx];
					int iStart = Math.Max(0, j - k);
					for (int i = iStart, ik = aIdxCol + k - j + iStart, ix = xStart; i < j; i++, ik++, ix += incx)
					{
						t -= a[ik] * x[ix];
					}
					x[ijx] = t;
					if (j >= k)
						xStart += incx;
				}
			}

			/// <summary>
			/// Solves A·x = b for a lower band by forward substitution, pushing x[j]·A(i,j) into
			/// the rows below before they are reached.
			/// </summary>
			private static void Dtbsv_k_lcn(int n, int k, double[] a, int aIdx, int lda, double[] x, int xIdx, int incx)
			{
				for (int j = 0, aIdxCol = aIdx, ijx = xIdx; j < n; j++, aIdxCol += lda, ijx += incx)
				{
					x[ijx] /= a[aIdxCol];
					int iEnd = Math.Min(n - 1, j + k);
					double t = x[ijx];
					for (int i = j + 1, ik = aIdxCol + 1, ix = ijx + incx; i <= iEnd; i++, ik++, ix += incx)
					{
						x[ix] -= t * a[ik];
					}
				}
			}

			private static void Dtbsv_k_lcu(int n, int k, double[] a, int aIdx, int lda, double[] x, int xIdx, int incx)
			{
				for (int j = 0, aIdxCol = aIdx, ijx = xIdx; j < n; j++, aIdxCol += lda, ijx += incx)
				{
					int iEnd = Math.Min(n - 1, j + k);
					double t = x[ijx];
					for (int i = j + 1, ik = aIdxCol + 1, ix = ijx + incx; i <= iEnd; i++, ik++, ix += incx)
					{
						x[ix] -= t * a[ik];
					}
				}
			}

			/// <summary>
			/// Solves Aᵀ·x = b for a lower band by back substitution, so every x[i] read below j is
			/// already solved.
			/// </summary>
			private static void Dtbsv_k_ltn(int n, int k, double[] a, int aIdx, int lda, double[] x, int xIdx, int incx)
			{
				// For n = 0 the loop test fails at once, so the negative start offsets never index
				// the arrays.
				for (int j = n - 1, aIdxCol = aIdx + (n - 1) * lda, ijx = xIdx + (n - 1) * incx; j >= 0; j--, aIdxCol -= lda, ijx -= incx)
				{
					double t = x[ijx];
					int iEnd = Math.Min(n - 1, j + k);
					for (int i = j + 1, ik = aIdxCol + 1, ix = ijx + incx; i <= iEnd; i++, ik++, ix += incx)
					{
						t -= a[ik] * x[ix];
					}
					t /= a[aIdxCol];
					x[ijx] = t;
				}
			}

			private static void Dtbsv_k_ltu(int n, int k, double[] a, int aIdx, int lda, double[] x, int xIdx, int incx)
			{
				for (int j = n - 1, aIdxCol = aIdx + (n - 1) * lda, ijx = xIdx + (n - 1) * incx; j >= 0; j--, aIdxCol -= lda, ijx -= incx)
				{
					double t = x[ijx];
					int iEnd = Math.Min(n - 1, j + k);
					for (int i = j + 1, ik = aIdxCol + 1, ix = ijx + incx; i <= iEnd; i++, ik++, ix += incx)
					{
						t -= a[ik] * x[ix];
					}
					x[ijx] = t;
				}
			}
		}

		/// <summary>
		/// default(Thresholds) leaves every field zero, unlike either constructor branch.
		/// </summary>
		internal struct Thresholds
		{
			public int Threshold0;
			public int Threshold1;
			public int Threshold2;
			public int Threshold3;
			public int Threshold4;
			public int Threshold5;
			public int Threshold6;
			public int Threshold7;
			public int Threshold8;
			public int Threshold9;
			public int Threshold10;

			public Thresholds(bool unlimited)
			{
				// int.MaxValue is the largest int, so no int value compares greater than these
				// limits.
				if (unlimited)
				{
					Threshold0 = int.MaxValue;
					Threshold1 = int.MaxValue;
					Threshold2 = int.MaxValue;
					Threshold3 = int.MaxValue;
					Threshold4 = int.MaxValue;
					Threshold5 = int.MaxValue;
					Threshold6 = int.MaxValue;
					Threshold7 = int.MaxValue;
					Threshold8 = int.MaxValue;
					Threshold9 = int.MaxValue;
					Threshold10 = int.MaxValue;
				}
				else
				{
					Threshold0 = 200000;
					Threshold1 = 200;
					Threshold2 = 200;
					Threshold3 = 200;
					Threshold4 = 200;
					Threshold5 = 200;
					Threshold6 = 200;
					Threshold7 = 200;
					Threshold8 = 200;
					Threshold9 = 20;
					Threshold10 = 20;
				}
			}
		}
	}
}
