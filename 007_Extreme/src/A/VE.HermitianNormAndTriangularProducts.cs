/*
 * Computes norms of a complex Hermitian matrix stored in one triangle, and overwrites a triangular
 * matrix with its product with its conjugate transpose: U·U^H for the upper triangle, L^H·L for
 * the lower. The norm routine reads only the chosen triangle, uses just the real parts of diagonal
 * entries, and keeps column sums in the caller's work array. The blocked product routine checks
 * its arguments and obtains a block size. It then either hands the whole matrix to the unblocked
 * routine, or walks the diagonal blocks, running the unblocked routine on each block between a
 * triangular multiply and a general multiply followed by a Hermitian rank update. Both product
 * routines report bad arguments through a negative info and return before writing to the matrix.
 */
using System;
using System.Linq;

using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace A
{
	internal partial class VE<T0>
	{
		/// <summary>
		/// Returns a norm of an n×n Hermitian matrix whose other triangle is implied by conjugate
		/// symmetry. When n is zero, or the norm matches no branch, the result stays zero. work
		/// needs at least n entries and is written only by the one- and infinity-norm branch.
		/// </summary>
		public static T0 V(
		  Extreme.Mathematics.MatrixNorm norm,
		  Extreme.Mathematics.MatrixTriangle triangle,
		  int n,
		  Array2D<Complex<T0>> a,
		  Array1D<T0> work)
		{
			int i = 0, j = 0;
			T0 absValue = Operations<T0>.Zero, absDiagonal = Operations<T0>.Zero, sum = Operations<T0>.Zero,
			  sumOfSquares = Operations<T0>.One, temp = Operations<T0>.Zero, scale = Operations<T0>.Zero,
			  result = Operations<T0>.Zero;

			#region Executable statements
			if (n == 0)
			{
				// Quick return if possible
				result = Operations<T0>.Zero;
			}
			else if (norm == MatrixNorm.LargestElement)
			{
				// Compute maximum element of all arguments
				result = Operations<T0>.Zero;
				if (triangle == MatrixTriangle.Upper)
				{
					j = 0;
					while ((j < n))
					{
						var column = a.Column(j);
						i = 0;
						while ((i < j))
						{
							temp = Complex<T0>.Abs(column[i]);
							// A candidate replaces the running maximum when it is larger or when
							// VE<T0>.O holds for it; every maximum update in this method uses this
							// same pair of tests.
							if (Operations<T0>.LessThan(result, temp) || VE<T0>.O(temp))
							{
								result = temp;
							}
							i = i + 1;
						}
						// Only the real part of the diagonal counts, so a diagonal entry of 2+5i
						// contributes 2.
						temp = Operations<T0>.Abs(a[j, j].Re);
						if (Operations<T0>.LessThan(result, temp) || VE<T0>.O(temp))
						{
							result = temp;
						}
						j = j + 1;
					}
				}
				else
				{
					j = 0;
					while ((j < n))
					{
						var column = a.Column(j);
						temp = Operations<T0>.Abs(a[j, j].Re);
						if (Operations<T0>.LessThan(result, temp) || VE<T0>.O(temp))
						{
							result = temp;
						}
						i = j + 1;
						while ((i < n))
						{
							temp = Complex<T0>.Abs(column[i]);
							if (Operations<T0>.LessThan(result, temp) || VE<T0>.O(temp))
							{
								result = temp;
							}
							i = i + 1;
						}
						j = j + 1;
					}
				}
			}
			else if (norm == MatrixNorm.InfinityNorm || norm == MatrixNorm.OneNorm || norm == MatrixNorm.OneNorm)
			{
				// Find norm1(A)
				result = Operations<T0>.Zero;
				// For a Hermitian matrix the one-norm equals the infinity-norm, so both use this
				// branch: the largest absolute column sum, where each stored off-diagonal entry
				// counts once in its own column and once in the mirrored row.
				if (triangle == MatrixTriangle.Upper)
				{
					j = 0;
					while ((j < n))
					{
						var column = a.Column(j);
						sum = Operations<T0>.Zero;
						i = 0;
						while ((i < j))
						{
							absValue = Complex<T0>.Abs(column[i]);
							sum = Operations<T0>.Add(sum, absValue);
							// work[i] for i < j was assigned when column i was processed, so the
							// upper case needs no clearing; here it gains the mirrored entry of
							// row i.
							work[i] = Operations<T0>.Add(work[i], absValue);
							i = i + 1;
						}
						// Example: with a[0,0]=1, a[0,1]=3+4i and a[1,1]=-2, work[0] becomes 1 and
						// then 1+5=6, while work[1] becomes 5+2=7, so the result is 7.
						work[j] = Operations<T0>.Add(sum, Operations<T0>.Abs(a[j, j].Re));
						j = j + 1;
					}
					i = 0;
					while ((i < n))
					{
						sum = work[i];
						if (Operations<T0>.LessThan(result, sum) || VE<T0>.O(sum))
						{
							result = sum;
						}
						i = i + 1;
					}
				}
				else
				{
					// In the lower case work[j] is read before column j assigns it, so this call
					// is made on work first. After it, each column adds its below-diagonal
					// magnitudes to the work entries of those rows.
					Extreme.TIB.O<T0>(n, Operations<T0>.Zero, work);
					j = 0;
					while ((j < n))
					{
						var column = a.Column(j);
						// work[j] now carries the magnitudes of row j left of the diagonal, which
						// mirror column j above it, so sum ends as the full column sum and can be
						// compared at once.
						sum = Operations<T0>.Add(work[j], Operations<T0>.Abs(a[j, j].Re));
						i = j + 1;
						while ((i < n))
						{
							absValue = Complex<T0>.Abs(column[i]);
							sum = Operations<T0>.Add(sum, absValue);
							work[i] = Operations<T0>.Add(work[i], absValue);
							i = i + 1;
						}
						if (Operations<T0>.LessThan(result, sum) || VE<T0>.O(sum))
						{
							result = sum;
						}
						j = j + 1;
					}
				}
			}
			else if (norm == MatrixNorm.FrobeniusNorm || norm == MatrixNorm.FrobeniusNorm)
			{
				// Find normF(A)
				scale = Operations<T0>.Zero;
				// The pair represents the sum of squares as scale²·sumOfSquares, which is how the
				// diagonal loop and the final product read it; with scale at zero, the first
				// nonzero value resets the pair.
				sumOfSquares = Operations<T0>.One;
				if (triangle == MatrixTriangle.Upper)
				{
					// Column j holds j entries above the diagonal, and column 0 has none, so j
					// starts at 1.
					j = 1;
					while ((j < n))
					{
						VE<T0>.Z(j, ((ArraySlice<Complex<T0>>)(a.Column(j))), ref scale, ref sumOfSquares);
						j = j + 1;
					}
				}
				else
				{
					j = 0;
					while ((j <= (n - 2)))
					{
						// Column j contributes its n-j-1 entries below the diagonal, starting at
						// row j+1; the last column has none, hence the bound n-2.
						VE<T0>.Z((n - j) - 1, ((ArraySlice<Complex<T0>>)(a.ColumnFrom((j + 1), j))), ref scale, ref sumOfSquares);
						j = j + 1;
					}
				}
				// Each off-diagonal entry appears twice in the full Hermitian matrix, so the sum
				// of squares is doubled before the diagonal is added once.
				sumOfSquares = Operations<T0>.Multiply(Operations<T0>.FromInt32(2), sumOfSquares);
				i = 0;
				while ((i < n))
				{
					// Skipping zero diagonal entries keeps the divisions below away from 0/0 while
					// scale is still zero.
					if (Operations<T0>.NotEqualTo(a[i, i].Re, Operations<T0>.Zero))
					{
						absDiagonal = Operations<T0>.Abs(a[i, i].Re);
						if (Operations<T0>.LessThan(scale, absDiagonal))
						{
							// Example: scale 3 and sumOfSquares 2 stand for 18; a diagonal entry
							// of 6 gives 1 + 2·(3/6)² = 1.5 with scale 6, that is 36·1.5 = 54 = 18
							// + 36.
							sumOfSquares = Operations<T0>.Add(Operations<T0>.One, Operations<T0>.Multiply(sumOfSquares, Math<T0>.Pow(Operations<T0>.Divide(scale, absDiagonal), 2)));
							scale = absDiagonal;
						}
						else
						{
							sumOfSquares = Operations<T0>.Add(sumOfSquares, Math<T0>.Pow(Operations<T0>.Divide(absDiagonal, scale), 2));
						}
					}
					i = i + 1;
				}
				result = Operations<T0>.Multiply(scale, Operations<T0>.Sqrt(sumOfSquares));
			}

			return result;
			#endregion

		}


		/// <summary>
		/// Computes the product of a triangular matrix with its conjugate transpose (unblocked).
		/// </summary>
		///
		public static void O(
		  Extreme.Mathematics.MatrixTriangle triangle,
		  int n,
		  Array2D<Complex<T0>> a,
		  out int info)
		{
			info = 0;
			LinearAlgebraOperations<T0> operations = CoreImplementations<T0>.LinearAlgebra;
			bool upper;
			int i;
			T0 diagonal;

			var lda = a.LeadingDimension;
			#region Arguments check
			info = 0;
			upper = triangle == MatrixTriangle.Upper;
			// A triangle other than Upper or Lower gives -1, a negative n gives -2, and a leading
			// dimension below max(1, n) gives -4; -info is then passed to ManagedLapack.GG.
			if ((upper) == false && triangle != MatrixTriangle.Lower)
			{
				info = -1;
			}
			else if (n < 0)
			{
				info = -2;
			}
			else if (lda < System.Math.Max(1, n))
			{
				info = -4;
			}
			if ((info) != 0)
			{
				ManagedLapack.GG("ZLAHR2", -info);
				return;
			}
			#endregion

			#region Executable statements
			if (n == 0)
			{
				// Quick return if possible
				return;
			}
			else if (upper)
			{
				i = 0;
				while ((i < n))
				{
					// The diagonal value is read before a[i,i] is overwritten, and only its real
					// part is used.
					diagonal = a[i, i].Re;
					if (i + 1 < n)
					{
						// The new diagonal is diagonal² plus the squared magnitudes of row i right
						// of the diagonal, the (i,i) entry of U·U^H; diagonal 2 with row part
						// (1+i, 3) gives 4+2+9=15.
						a[i, i] = new Complex<T0>(Operations<T0>.Add(Operations<T0>.Multiply(diagonal, diagonal), operations.ConjugateDotProduct(n - i - 1, a.RowFrom(i, i + 1), a.RowFrom(i, i + 1)).Re));
						VE<T0>.O(n - i - 1, a.RowFrom(i, i + 1));
						// Rows 0..i-1 of the columns right of i, times row i, plus diagonal times
						// the old column i, give column i above the diagonal.
						operations.MultiplyAndAddInPlace(TransposeOperation.None, i, n - i - 1, Complex<T0>.One, a.From(0, i + 1), a.RowFrom(i, i + 1), new Complex<T0>((diagonal)), ((ArraySlice<Complex<T0>>)(a.Column(i))));
						VE<T0>.O(n - i - 1, a.RowFrom(i, i + 1));
					}
					else
					{
						// The last row has nothing to its right, so column n-1, diagonal included,
						// is only scaled by diagonal, and the corner becomes diagonal².
						operations.MultiplyInPlace(i + 1, (diagonal), ((ArraySlice<Complex<T0>>)(a.Column(i))));
					}
					i = i + 1;
				}
			}
			else
			{
				i = 0;
				while ((i < n))
				{
					diagonal = a[i, i].Re;
					if (i + 1 < n)
					{
						// The new diagonal is diagonal² plus the squared magnitudes of column i
						// below the diagonal, the (i,i) entry of L^H·L.
						a[i, i] = new Complex<T0>(Operations<T0>.Add(Operations<T0>.Multiply(diagonal, diagonal), operations.ConjugateDotProduct(n - i - 1, ((ArraySlice<Complex<T0>>)(a.ColumnFrom(i + 1, i))), ((ArraySlice<Complex<T0>>)(a.ColumnFrom(i + 1, i)))).Re));
						VE<T0>.O(i, a.Row(i));
						// The conjugate transpose of the block below row i and left of column i,
						// times column i below the diagonal, plus diagonal times the old row i,
						// gives row i left of the diagonal.
						operations.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, n - i - 1, i, Complex<T0>.One, a.From(i + 1, 0), ((ArraySlice<Complex<T0>>)(a.ColumnFrom(i + 1, i))), new Complex<T0>((diagonal)), a.Row(i));
						VE<T0>.O(i, a.Row(i));
					}
					else
					{
						// In the last row, row n-1 up to and including the diagonal is only scaled
						// by diagonal.
						operations.MultiplyInPlace(i + 1, (diagonal), a.Row(i));
					}
					i = i + 1;
				}
			}

		#endregion
		}

		/// <summary>
		/// Computes the product of a triangular matrix with its conjugate transpose (blocked).
		/// </summary>
		///
		public static void V(
		  Extreme.Mathematics.MatrixTriangle triangle,
		  int n,
		  Array2D<Complex<T0>> a,
		  out int info)
		{
			info = 0;
			LinearAlgebraOperations<T0> operations = CoreImplementations<T0>.LinearAlgebra;
			bool upper;
			int i, blockSize;
			int nb;

			var lda = a.LeadingDimension;

			#region Arguments check
			info = 0;
			upper = triangle == MatrixTriangle.Upper;
			if ((upper) == false && triangle != MatrixTriangle.Lower)
			{
				info = -1;
			}
			else if (n < 0)
			{
				info = -2;
			}
			else if (lda < System.Math.Max(1, n))
			{
				info = -4;
			}
			if ((info) != 0)
			{
				ManagedLapack.GG("ZHETRD", -info);
				return;
			}
			#endregion

			#region Executable statements
			if (n == 0)
			{
				// Quick return if possible
				return;
			}
			// nb is the block size returned by VE<T0>.Z. When it is 1 or less, or covers the whole
			// matrix, the unblocked routine does all the work.
			nb = VE<T0>.Z(1, "ZHETRD", ManagedLapack.GG(triangle).ToString(), n, -1, -1, -1);
			if ((nb <= 1) || (nb >= n))
			{
				VE<T0>.O(triangle, n, a, out info);
			}
			else
			{
				if (upper)
				{
					i = 0;
					// Since nb > 1 here, i steps by nb while i ≤ n-1, and blockSize trims the last
					// block: n=10 with nb=4 gives blocks at 0, 4 and 8 of sizes 4, 4 and 2.
					while (((nb > 0) ? (i <= (n - 1)) : (i >= (n - 1))))
					{
						blockSize = System.Math.Min(nb, (n - i));
						// The block above U11 is multiplied on the right by U11^H while U11 is
						// still unchanged; the next line overwrites U11 with U11·U11^H, so these
						// two steps cannot swap.
						operations.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Upper, TransposeOperation.ConjugateTranspose, MatrixDiagonal.NonUnitDiagonal, i, blockSize, Complex<T0>.One, a.From(i, i), a.From(0, i));
						VE<T0>.O(MatrixTriangle.Upper, blockSize, a.From(i, i), out info);
						if (i + blockSize < n)
						{
							// When columns remain to the right, the block above gains rows 0..i-1
							// of those columns times the conjugate transpose of U11's block row,
							// and U11·U11^H then gains that block row times its conjugate
							// transpose.
							operations.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.ConjugateTranspose, i, blockSize, n - i - blockSize, Complex<T0>.One, a.From(0, i + blockSize), a.From(i, i + blockSize), Complex<T0>.One, a.From(0, i));
							operations.HermitianRankUpdate(MatrixTriangle.Upper, TransposeOperation.None, blockSize, n - i - blockSize, Operations<T0>.One, a.From(i, i + blockSize), Operations<T0>.One, a.From(i, i));
						}
						i = i + nb;
					}
				}
				else
				{
					i = 0;
					while (((nb > 0) ? (i <= (n - 1)) : (i >= (n - 1))))
					{
						blockSize = System.Math.Min(nb, (n - i));
						// The block row left of L11 is multiplied on the left by L11^H before the
						// next line overwrites L11 with L11^H·L11.
						operations.TriangularMultiplyInPlace(MatrixOperationSide.Left, MatrixTriangle.Lower, TransposeOperation.ConjugateTranspose, MatrixDiagonal.NonUnitDiagonal, blockSize, i, Complex<T0>.One, a.From(i, i), a.From(i, 0));
						VE<T0>.O(MatrixTriangle.Lower, blockSize, a.From(i, i), out info);
						if (i + blockSize < n)
						{
							// The block row left of L11 gains the conjugate transpose of the block
							// below L11 times the rows below it left of column i, and L11^H·L11
							// then gains that block's conjugate transpose times itself.
							operations.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, TransposeOperation.None, blockSize, i, n - i - blockSize, Complex<T0>.One, a.From(i + blockSize, i), a.From(i + blockSize, 0), Complex<T0>.One, a.From(i, 0));
							operations.HermitianRankUpdate(MatrixTriangle.Lower, TransposeOperation.ConjugateTranspose, blockSize, n - i - blockSize, Operations<T0>.One, a.From(i + blockSize, i), Operations<T0>.One, a.From(i, i));
						}
						i = i + nb;
					}
				}
			}
		#endregion
		}
	}
}
