/*
 * Managed, column-major versions of the real double-precision BLAS level-2 routines. They cover
 * general and banded matrix-vector products, symmetric and symmetric-band products, triangular and
 * triangular-band multiply and solve, and rank-1 and rank-2 updates. Every public method
 * null-checks its arrays and then works in place on the caller's arrays, addressed through an
 * offset, a leading dimension lda and vector increments. Dgemv can hand the whole call to the
 * native BlasLevel2 given at construction, depending on the shared static thresholds. Dgemv,
 * Dsymv, Dgbmv and Dsbmv use the level1 object's Dscal to scale y by beta. The triangular entry
 * points choose one of eight private static kernels, and they treat TransposeOperation.Conjugate
 * like None because conjugating real values changes nothing.
 */
namespace Extreme.Mathematics.LinearAlgebra.BlasInterface
{
	/// <summary>
	/// Summary description for ManagedBlasLevel2.
	/// </summary>
	public sealed class ManagedBlasLevel2 : BlasLevel2
	{

		//================================================================================
		// Constructors
		//================================================================================

		#region internal ManagedBlasLevel2(BlasLevel1 managedLevel1, 
		//			BlasLevel2 native)
		internal ManagedBlasLevel2(BlasLevel1 managedLevel1, BlasLevel2 native)
		{
			// Kept for its Dscal, which scales y by beta in Dgemv, Dsymv, Dgbmv and Dsbmv before
			// the products are added.
			this.level1 = managedLevel1;
			// May be null; Dgemv reads it only after checking that it is set.
			this.native = native;
		}
		#endregion

		
		//================================================================================
		// Overridden public methods
		//================================================================================

		#region public override void Dgemv(TransposeOperation transA, int m, int n,
		//			double alpha, double[] a, int aOffset, int lda, double[] x,
		//			int xOffset, int incx, double beta, double[] y, int yOffset,
		//			int incy)
		/// <summary>
		/// Implements: y = alpha * a(trans) * x + beta * y
		/// </summary>
		public override void Dgemv(TransposeOperation transA, int m, int n, double alpha,
			double[] a, int aOffset, int lda, double[] x, int xOffset, int incx, double beta,
			double[] y, int yOffset, int incy)
		{
			// Argument error handling
			if (a == null) ThrowException.ArgumentNull("a");
			if (x == null) ThrowException.ArgumentNull("x");
			if (y == null) ThrowException.ArgumentNull("y");

			// The null checks run before this shortcut, so a null array is reported even for an
			// empty matrix. With m or n zero, or with alpha 0 and beta 1, y would come out
			// unchanged, so nothing is touched.
			if (m == 0 || n == 0 || (alpha == 0.0 && beta == 1.0))
				return;

			// Hands the entire call, arguments unchanged, to native when native is set and m*n is
			// below thresholds.Dgemv. The shared thresholds are built with true, which makes that
			// limit int.MaxValue, so a non-null native receives every call whose product is
			// smaller than that.
			if ((m*n < thresholds.Dgemv) && (native != null))
			{
				native.Dgemv(transA, m, n, alpha, a, aOffset, lda, x, xOffset, incx, beta, y,
					yOffset, incy);
				return;
			}

			// Non-transposed case: y has m entries, and element (i,j) sits at aOffset + j*lda + i.
			// y is scaled by beta first, then alpha*x[j] times column j is added for each j, so a
			// is walked down contiguous columns. Example: lda 2, a = {1,2,3,4}, x = {1,1}, alpha 1
			// and beta 0 give y = {1+3, 2+4} = {4,6}.
			if (transA == TransposeOperation.None ||
				transA == TransposeOperation.Conjugate)
			{
				// SSCAL:
				level1.Dscal(m, beta, y, yOffset, incy);
				// With alpha 0, the beta scaling above is the whole result.
				if (alpha == 0.0) return;
				for (int j=0; j<n; j++)
				{
					double temp = alpha*x[xOffset + j*incx];
					for (int i=0; i<m; i++)
						y[yOffset + i*incy] += a[aOffset + j*lda + i]*temp;
				}
			}
			else
			{
				// Transposed case: y has n entries and x has m, and y[j] becomes beta*y[j] plus
				// alpha times the dot product of column j with x. With alpha 0 only the scaling is
				// done, here inline rather than through Dscal. The a and x from the example above
				// give y = {1+2, 3+4} = {3,7}.
				if (alpha == 0.0)
				{
					for (int j=0; j<n; j++)
						y[yOffset + j*incy] *= beta;
					return;
				}

				for (int j=0; j<n; j++)
				{
					// Each y[j] is scaled just before its own dot product is added, so y is
					// touched once per column.
					y[yOffset + j*incy] *= beta;
					double temp = 0.0;
					for (int i=0; i<m; i++)
						temp += a[aOffset + j*lda + i]*x[xOffset + i*incx];
					y[yOffset + j*incy] += alpha*temp;
				}
			}
		}
		#endregion

		#region public override void Dtrmv(MatrixTriangleMode triangleMode, TransposeOperation
		//			transA, MatrixDiagonalMode diag, int n, double[] a, int aOffset, int lda,
		//			double[] x, int xOffset, int incx)
		public override void Dtrmv(MatrixTriangleMode triangleMode, TransposeOperation transA,
			MatrixDiagonalMode diag, int n, double[] a, int aOffset, int lda, double[] x,
			int xOffset, int incx)
		{
			// Argument error handling
			if (a == null) ThrowException.ArgumentNull("a");
			if (x == null) ThrowException.ArgumentNull("x");

			// Computes x := A x or A' x in place for an n by n triangle. Only the selected
			// triangle of a is read, and in unit-diagonal mode the stored diagonal is not read at
			// all. n of 0 returns at once.
			if (n == 0)
				return;

			// Triangle, then transposition (Conjugate grouped with None), then diagonal mode
			// select one of eight static kernels. Each kernel works in place with no scratch
			// array.
			if (triangleMode == MatrixTriangleMode.Upper)
			{
				if (transA == TransposeOperation.None ||
					transA == TransposeOperation.Conjugate)
				{
					if (diag == MatrixDiagonalMode.NonUnit)
						DtrmvUNN(n, a, aOffset, lda, x, xOffset, incx);
					else
						DtrmvUNU(n, a, aOffset, lda, x, xOffset, incx);
				}
				else
				{
					if (diag == MatrixDiagonalMode.NonUnit)
						DtrmvUTN(n, a, aOffset, lda, x, xOffset, incx);
					else
						DtrmvUTU(n, a, aOffset, lda, x, xOffset, incx);
				}
			}
			else
			{
				if (transA == TransposeOperation.None ||
					transA == TransposeOperation.Conjugate)
				{
					if (diag == MatrixDiagonalMode.NonUnit)
						DtrmvLNN(n, a, aOffset, lda, x, xOffset, incx);
					else
						DtrmvLNU(n, a, aOffset, lda, x, xOffset, incx);
				}
				else
				{
					if (diag == MatrixDiagonalMode.NonUnit)
						DtrmvLTN(n, a, aOffset, lda, x, xOffset, incx);
					else
						DtrmvLTU(n, a, aOffset, lda, x, xOffset, incx);
				}
			}
		}
		#endregion

		#region private static void DtrmvUNN(int n, double[] a, int aOffset,
		//			int lda, double[] x, int xOffset, int incx)
		private static void DtrmvUNN(int n, double[] a, int aOffset, int lda, double[] x,
			int xOffset, int incx)
		{
			// Computes x := A x for upper A, one column at a time in ascending order. The original
			// x[j] is held in temp, temp times the entries above the diagonal in column j is added
			// into x[0..j-1], and then x[j] is scaled by the diagonal. Only later columns add into
			// x[j], so it still holds its input when read. Example: A = {{2,3},{0,4}}, x = {1,1}:
			// j=0 gives x0 = 2; j=1 adds 3 to x0 and sets x1 = 4, giving {5,4}.
			for (int j=0; j<n; j++)
			{
				double temp = x[xOffset + j*incx];
				for (int i=0; i<j; i++)
					x[xOffset + i*incx] += temp*a[aOffset + j*lda + i];
				// The diagonal scaling comes after the inner loop, which writes only rows above j.
				x[xOffset + j*incx] *= a[aOffset + j*lda + j];
			}
		}
		#endregion

		#region private static void DtrmvUNU(int n, double[] a, int aOffset,
		//			int lda, double[] x, int xOffset, int incx)
		private static void DtrmvUNU(int n, double[] a, int aOffset, int lda, double[] x,
			int xOffset, int incx)
		{
			// Same column order as DtrmvUNU's non-unit counterpart DtrmvUNN, with the diagonal
			// taken as 1, so x[j] keeps its value. aIndex tracks the top of column j and xIndex
			// the position of x[j]; inner indices step by 1 through a and by incx through x.
			int aIndex = aOffset;
			int xIndex = xOffset;
			for (int j=0; j<n; j++)
			{
				double temp = x[xIndex];

				int xIndex2 = xOffset;
				int aIndex2 = aIndex;

				for (int i=0; i<j; i++)
				{
					x[xIndex2] += temp*a[aIndex2];
					aIndex2++;
					xIndex2 += incx;
				}

				aIndex += lda;
				xIndex += incx;
			}
		}
		#endregion

		#region private static void DtrmvUTN(int n, double[] a, int aOffset,
		//			int lda, double[] x, int xOffset, int incx)
		private static void DtrmvUTN(int n, double[] a, int aOffset, int lda, double[] x,
			int xOffset, int incx)
		{
			double temp;
			int i, aIndex, xIndex;

			// Computes x := A' x for upper A, so x[j] becomes column j, rows 0..j, dotted with
			// x[0..j]. Columns run from last to first because the new x[j] needs the input values
			// of x[0..j-1], which are overwritten only in later passes.
			int j = n - 1;

			// aIndex0 and xIndex0 start at column n-1 and at x[n-1], and each pass moves them back
			// one column and one increment.
			int aIndex0 = aOffset + (n-1)*lda;
			int xIndex0 = xOffset + (n-1)*incx;

			while (j >= 0)
			{
				temp = 0.0;
				i = 0;
				aIndex = aIndex0;
				xIndex = xOffset;
				while (i < j)
				{
					temp += a[aIndex]*x[xIndex];
					i++;
					aIndex++;
					xIndex += incx;
				}
				// After j inner steps, aIndex has moved from the top of column j to row j, the
				// diagonal.
				temp += a[aIndex]*x[xIndex0];
				x[xIndex0] = temp;
				j--;
				aIndex0 -= lda;
				xIndex0 -= incx;
			}
		}
		#endregion

		#region private static void DtrmvUTU(int n, double[] a, int aOffset,
		//			int lda, double[] x, int xOffset, int incx)
		private static void DtrmvUTU(int n, double[] a, int aOffset, int lda, double[] x,
			int xOffset, int incx)
		{
			double temp;
			int i, aIndex, xIndex;

			// Same as DtrmvUTN, except the diagonal is taken as 1, so x[j] itself is added instead
			// of being scaled.
			int j = n - 1;

			int aIndex0 = aOffset + (n-1)*lda;
			int xIndex0 = xOffset + (n-1)*incx;

			while (j >= 0)
			{
				temp = 0.0;
				i = 0;
				aIndex = aIndex0;
				xIndex = xOffset;
				while (i < j)
				{
					temp += a[aIndex]*x[xIndex];
					i++;
					aIndex++;
					xIndex += incx;
				}
				temp += x[xIndex0];
				x[xIndex0] = temp;
				j--;
				aIndex0 -= lda;
				xIndex0 -= incx;
			}
		}
		#endregion

		#region private static void DtrmvLNN(int n, double[] a, int aOffset,
		//			int lda, double[] x, int xOffset, int incx)
		private static void DtrmvLNN(int n, double[] a, int aOffset, int lda, double[] x,
			int xOffset, int incx)
		{
			// Computes x := A x for lower A, working from the last column back. x[j] is saved,
			// scaled by the diagonal, and temp times the entries below the diagonal is added to
			// x[j+1..n-1]. Only columns left of j add into x[j], so going backward leaves it
			// unmodified until it is read. Element (j,j) is at aOffset + j*(lda+1); with n 3 and
			// lda 3 the walk starts at aOffset + 8.
			double temp;
			int i, aIndex, xIndex;

			// Column counter
			int j = n - 1;

			// Position of diagonal element
			int aIndex0 = aOffset + (n-1)*(lda+1);
			int xIndex0 = xOffset + (n-1)*incx;

			while (j >= 0)
			{
				temp = x[xIndex0];
				// x[j] is scaled only after its input value is saved in temp, which is what feeds
				// the rows below.
				x[xIndex0] *= a[aIndex0];
				
				// Initialize at first element under the diagonal element.
				i = j + 1;
				aIndex = aIndex0 + 1;
				xIndex = xIndex0 + incx;
				while (i < n)
				{
					x[xIndex] += a[aIndex]*temp;
					i++;
					aIndex++;
					xIndex += incx;
				}
				j--;
				aIndex0 -= (lda + 1);
				xIndex0 -= incx;
			}
		}
		#endregion

		#region private static void DtrmvLNU(int n, double[] a, int aOffset,
		//			int lda, double[] x, int xOffset, int incx)
		private static void DtrmvLNU(int n, double[] a, int aOffset, int lda, double[] x,
			int xOffset, int incx)
		{
			// As DtrmvLNN with a unit diagonal: x[j] stays as it is, and only its contributions to
			// the rows below are added.
			double temp;
			int i, aIndex, xIndex;

			// Column counter
			int j = n - 1;

			// Position of diagonal element
			int aIndex0 = aOffset + (n-1)*(lda+1);
			int xIndex0 = xOffset + (n-1)*incx;

			while (j >= 0)
			{
				temp = x[xIndex0];
				
				// Initialize at first element under the diagonal element.
				i = j + 1;
				aIndex = aIndex0 + 1;
				xIndex = xIndex0 + incx;
				while (i < n)
				{
					x[xIndex] += a[aIndex]*temp;
					i++;
					aIndex++;
					xIndex += incx;
				}
				j--;
				aIndex0 -= (lda + 1);
				xIndex0 -= incx;
			}
		}
		#endregion

		#region private static void DtrmvLTN(int n, double[] a, int aOffset,
		//			int lda, double[] x, int xOffset, int incx)
		private static void DtrmvLTN(int n, double[] a, int aOffset, int lda, double[] x,
			int xOffset, int incx)
		{
			// Computes x := A' x for lower A. x[j] becomes the diagonal times x[j] plus column j's
			// entries below the diagonal dotted with x[j+1..n-1]. Columns go forward because those
			// later x entries are overwritten only in their own later passes.
			double temp;
			int i, aIndex, xIndex;

			// Column counter
			int j = 0;

			// Position of diagonal element
			int aIndex0 = aOffset;
			int xIndex0 = xOffset;

			while (j < n)
			{
				temp = x[xIndex0];
				temp *= a[aIndex0];
				
				// Initialize at first element under the diagonal element.
				i = j + 1;
				aIndex = aIndex0 + 1;
				xIndex = xIndex0 + incx;
				while (i < n)
				{
					temp += a[aIndex]*x[xIndex];
					i++;
					aIndex++;
					xIndex += incx;
				}
				x[xIndex0] = temp;
				j++;
				aIndex0 += (lda + 1);
				xIndex0 += incx;
			}
		}
		#endregion

		#region private static void DtrmvLTU(int n, double[] a, int aOffset,
		//			int lda, double[] x, int xOffset, int incx)
		private static void DtrmvLTU(int n, double[] a, int aOffset, int lda, double[] x,
			int xOffset, int incx)
		{
			// As DtrmvLTN with the diagonal taken as 1: temp starts from x[j] unscaled.
			double temp;
			int i, aIndex, xIndex;

			// Column counter
			int j = 0;

			// Position of diagonal element
			int aIndex0 = aOffset;
			int xIndex0 = xOffset;

			while (j < n)
			{
				temp = x[xIndex0];
				
				// Initialize at first element under the diagonal element.
				i = j + 1;
				aIndex = aIndex0 + 1;
				xIndex = xIndex0 + incx;
				while (i < n)
				{
					temp += a[aIndex]*x[xIndex];
					i++;
					aIndex++;
					xIndex += incx;
				}
				x[xIndex0] = temp;
				j++;
				aIndex0 += (lda + 1);
				xIndex0 += incx;
			}
		}
		#endregion

		#region public override void Dtrsv(MatrixTriangleMode triangleMode, TransposeOperation
		//			transA, MatrixDiagonalMode diag, int n, double[] a, int aOffset, int lda,
		//			double[] x, int xOffset, int incx)
		/// <summary>
		/// Solve x = A^{-1} x or x = A^{-T} x.
		/// </summary>
		public override void Dtrsv(MatrixTriangleMode triangleMode, TransposeOperation transA,
			MatrixDiagonalMode diag, int n, double[] a, int aOffset, int lda, double[] x,
			int xOffset, int incx)
		{
			// Argument error handling
			if (a == null) ThrowException.ArgumentNull("a");
			if (x == null) ThrowException.ArgumentNull("x");

			// Solves in place: x holds the right-hand side on entry and the solution on return,
			// and n of 0 returns at once. In the non-unit kernels, division by a zero diagonal
			// follows IEEE double rules and yields infinity or NaN rather than an exception.
			if (n == 0)
				return;

			// Uses the same eight-way selection as Dtrmv. Each solve kernel walks its columns in
			// the direction opposite to the matching Dtrmv kernel.
			if (triangleMode == MatrixTriangleMode.Upper)
			{
				if (transA == TransposeOperation.None ||
					transA == TransposeOperation.Conjugate)
				{
					if (diag == MatrixDiagonalMode.NonUnit)
						DtrsvUNN(n, a, aOffset, lda, x, xOffset, incx);
					else
						DtrsvUNU(n, a, aOffset, lda, x, xOffset, incx);
				}
				else
				{
					if (diag == MatrixDiagonalMode.NonUnit)
						DtrsvUTN(n, a, aOffset, lda, x, xOffset, incx);
					else
						DtrsvUTU(n, a, aOffset, lda, x, xOffset, incx);
				}
			}
			else
			{
				if (transA == TransposeOperation.None ||
					transA == TransposeOperation.Conjugate)
				{
					if (diag == MatrixDiagonalMode.NonUnit)
						DtrsvLNN(n, a, aOffset, lda, x, xOffset, incx);
					else
						DtrsvLNU(n, a, aOffset, lda, x, xOffset, incx);
				}
				else
				{
					if (diag == MatrixDiagonalMode.NonUnit)
						DtrsvLTN(n, a, aOffset, lda, x, xOffset, incx);
					else
						DtrsvLTU(n, a, aOffset, lda, x, xOffset, incx);
				}
			}
		}
		#endregion

		#region private static void DtrsvUNN(int n, double[] a, int aOffset,
		//			int lda, double[] x, int xOffset, int incx)
		private static void DtrsvUNN(int n, double[] a, int aOffset, int lda, double[] x,
			int xOffset, int incx)
		{
			double temp;
			int i, aIndex, xIndex;

			// Back substitution by columns for upper A. From column n-1 down, x[j] is divided by
			// the diagonal, then x[j] times the column entries above it is subtracted from
			// x[0..j-1]. Example: A = {{2,3},{0,4}}, b = {5,4}: x1 = 4/4 = 1 and x0 = 5-3 = 2,
			// then x0 = 2/2 = 1, giving {1,1}.
			int j = n - 1;

			int aIndex0 = aOffset + (n-1)*lda;
			int xIndex0 = xOffset + (n-1)*incx;

			while (j >= 0)
			{
				// a[j + aIndex0] is row j of column j, the diagonal.
				x[xIndex0] /= a[j + aIndex0];
				temp = x[xIndex0];
				i = 0;
				aIndex = aIndex0;
				xIndex = xOffset;
				while (i < j)
				{
					x[xIndex] -= temp*a[aIndex];
					i++;
					aIndex++;
					xIndex += incx;
				}
				j--;
				aIndex0 -= lda;
				xIndex0 -= incx;
			}
		}
		#endregion

		#region private static void DtrsvUNU(int n, double[] a, int aOffset,
		//			int lda, double[] x, int xOffset, int incx)
		private static void DtrsvUNU(int n, double[] a, int aOffset, int lda, double[] x,
			int xOffset, int incx)
		{
			double temp;
			int i, aIndex, xIndex;

			// Same back substitution with the diagonal taken as 1, so there is no division. x[j]
			// is final once all later columns have been eliminated from it.
			int j = n - 1;

			int aIndex0 = aOffset + (n-1)*lda;
			int xIndex0 = xOffset + (n-1)*incx;

			while (j >= 0)
			{
				temp = x[xIndex0];
				i = 0;
				aIndex = aIndex0;
				xIndex = xOffset;
				while (i < j)
				{
					x[xIndex] -= temp*a[aIndex];
					i++;
					aIndex++;
					xIndex += incx;
				}
				j--;
				aIndex0 -= lda;
				xIndex0 -= incx;
			}
		}
		#endregion

		#region private static void DtrsvUTN(int n, double[] a, int aOffset,
		//			int lda, double[] x, int xOffset, int incx)
		private static void DtrsvUTN(int n, double[] a, int aOffset, int lda, double[] x,
			int xOffset, int incx)
		{
			double temp;
			int i, aIndex, xIndex;

			// Solves A' x = b for upper A by forward substitution. x[j] = (b[j] minus column j,
			// rows 0..j-1, dotted with the already solved x[0..j-1]) divided by the diagonal.
			// Those entries of column j are contiguous in a.
			int j = 0;

			int aIndex0 = aOffset;
			int xIndex0 = xOffset;
			while (j < n)
			{
				temp = x[xIndex0];
				i = 0;
				aIndex = aIndex0;
				xIndex = xOffset;
				while (i < j)
				{
					temp -= a[aIndex]*x[xIndex];
					i++;
					aIndex++;
					xIndex += incx;
				}
				// The inner loop leaves aIndex on row j of column j, the diagonal.
				temp /= a[aIndex];
				x[xIndex0] = temp;
				j++;
				aIndex0 += lda;
				xIndex0 += incx;
			}
		}
		#endregion

		#region private static void DtrsvUTU(int n, double[] a, int aOffset,
		//			int lda, double[] x, int xOffset, int incx)
		private static void DtrsvUTU(int n, double[] a, int aOffset, int lda, double[] x,
			int xOffset, int incx)
		{
			double temp;
			int i, aIndex, xIndex;

			// Forward substitution as in DtrsvUTN with the diagonal taken as 1, so the subtraction
			// alone gives x[j].
			int j = 0;

			int aIndex0 = aOffset;
			int xIndex0 = xOffset;

			while (j < n)
			{
				temp = x[xIndex0];
				i = 0;
				aIndex = aIndex0;
				xIndex = xOffset;
				while (i < j)
				{
					temp -= a[aIndex]*x[xIndex];
					i++;
					aIndex++;
					xIndex += incx;
				}
				x[xIndex0] = temp;
				j++;
				aIndex0 += lda;
				xIndex0 += incx;
			}
		}
		#endregion

		#region private static void DtrsvLNN(int n, double[] a, int aOffset,
		//			int lda, double[] x, int xOffset, int incx)
		private static void DtrsvLNN(int n, double[] a, int aOffset, int lda, double[] x,
			int xOffset, int incx)
		{
			// Forward substitution by columns for lower A. x[j] is divided by the diagonal, which
			// aIndex0 follows in steps of lda+1, then x[j] times the entries below it is
			// subtracted from x[j+1..n-1]. By the time column j is reached, every earlier column
			// has already removed its term from x[j].
			double temp;
			int i, aIndex, xIndex;

			// Column counter
			int j = 0;

			// Position of diagonal element
			int aIndex0 = aOffset;
			int xIndex0 = xOffset;

			while (j < n)
			{
				x[xIndex0] /= a[aIndex0];
				temp = x[xIndex0];
				
				// Initialize at element below diagonal element.
				i = j + 1;
				aIndex = aIndex0 + 1;
				xIndex = xIndex0 + incx;
				while (i < n)
				{
					x[xIndex] -= temp*a[aIndex];
					i++;
					aIndex++;
					xIndex += incx;
				}
				j++;
				aIndex0 += (lda + 1);
				xIndex0 += incx;
			}
		}
		#endregion

		#region private static void DtrsvLNU(int n, double[] a, int aOffset,
		//			int lda, double[] x, int xOffset, int incx)
		private static void DtrsvLNU(int n, double[] a, int aOffset, int lda, double[] x,
			int xOffset, int incx)
		{
			// As DtrsvLNN without the division, the diagonal being taken as 1.
			double temp;
			int i, aIndex, xIndex;

			// Column counter
			int j = 0;

			// Position of diagonal element
			int aIndex0 = aOffset;
			int xIndex0 = xOffset;

			while (j < n)
			{
				temp = x[xIndex0];
				
				// Initialize at element below diagonal element.
				i = j + 1;
				aIndex = aIndex0 + 1;
				xIndex = xIndex0 + incx;
				while (i < n)
				{
					x[xIndex] -= temp*a[aIndex];
					i++;
					aIndex++;
					xIndex += incx;
				}
				j++;
				aIndex0 += (lda + 1);
				xIndex0 += incx;
			}
		}
		#endregion

		#region private static void DtrsvLTN(int n, double[] a, int aOffset,
		//			int lda, double[] x, int xOffset, int incx)
		private static void DtrsvLTN(int n, double[] a, int aOffset, int lda, double[] x,
			int xOffset, int incx)
		{
			double temp;
			int i, aIndex, xIndex;

			// Solves A' x = b for lower A, going backward. x[j] = (b[j] minus column j's entries
			// below the diagonal dotted with x[j+1..n-1]) divided by the diagonal. Those later x
			// values are already solved because j runs from n-1 down.
			int j = n - 1;

			// Starts at the last diagonal element, aOffset + (n-1)*(lda+1).
			int aIndex0 = aOffset + (n-1)*(lda+1);
			int xIndex0 = xOffset + (n-1)*incx;

			while (j >= 0)
			{
				temp = x[xIndex0];
				
				// Initialize at element below diagonal element.
				i = j + 1;
				aIndex = 1 + aIndex0;
				xIndex = xIndex0 + incx;
				while (i < n)
				{
					temp -= a[aIndex]*x[xIndex];
					i++;
					aIndex++;
					xIndex += incx;
				}
				temp /= a[aIndex0];
				x[xIndex0] = temp;
				j--;
				aIndex0 -= (lda + 1);
				xIndex0 -= incx;
			}
		}


		#endregion

		#region private static void DtrsvLTU(int n, double[] a, int aOffset,
		//			int lda, double[] x, int xOffset, int incx)
		private static void DtrsvLTU(int n, double[] a, int aOffset, int lda, double[] x,
			int xOffset, int incx)
		{
			double temp;
			int i, aIndex, xIndex;

			// As DtrsvLTN with the diagonal taken as 1, so no division follows the subtraction.
			int j = n - 1;

			int aIndex0 = aOffset + (n-1)*(lda+1);
			int xIndex0 = xOffset + (n-1)*incx;

			while (j >= 0)
			{
				temp = x[xIndex0];
				
				// Initialize at element below diagonal element.
				i = j + 1;
				aIndex = 1 + aIndex0;
				xIndex = xIndex0 + incx;
				while (i < n)
				{
					temp -= a[aIndex]*x[xIndex];
					i++;
					aIndex++;
					xIndex += incx;
				}
				x[xIndex0] = temp;
				j--;
				aIndex0 -= (lda + 1);
				xIndex0 -= incx;
			}
		}


		#endregion

		#region public override void Dsymv(MatrixTriangleMode triangleMode, int n,
		//			double alpha, double[] a, int aOffset, int lda, double[] x,
		//			int xOffset, int incx, double beta, double[] y, int yOffset,
		//			int incy)
		public override void Dsymv(MatrixTriangleMode triangleMode, int n, double alpha,
			double[] a, int aOffset, int lda, double[] x, int xOffset, int incx, double beta,
			double[] y, int yOffset, int incy)
		{
			// Argument error handling
			if (a == null) ThrowException.ArgumentNull("a");
			if (x == null) ThrowException.ArgumentNull("x");
			if (y == null) ThrowException.ArgumentNull("y");

			// Computes y := alpha*A*x + beta*y for a symmetric n by n A, reading only the triangle
			// named by triangleMode. With n 0, or with alpha 0 and beta 1, y is left as it is.
			if (n == 0 || (alpha == 0.0 && beta == 1.0))
				return;

			// With alpha 0 only the beta scaling remains.
			if (alpha == 0.0)
			{
				level1.Dscal(n, beta, y, yOffset, incy);
				return;
			}

			// y is scaled once up front; the loops below only add to it.
			level1.Dscal(n, beta, y, yOffset, incy);

			double temp1, temp2;
			int i;
			int aIndex;
			int xIndex;
			int yIndex;

			int j0;
			// Upper case: each stored a(i,j) with i<j is used twice. As a(i,j) it adds
			// a*alpha*x[j] into y[i]; as the mirrored a(j,i) it adds into temp2, the dot product
			// for y[j]. The diagonal is used once. Example: a(0,0)=1, a(0,1)=2, a(1,1)=3, x =
			// {1,1}, alpha 1, beta 0: j=0 gives y0 = 1; j=1 adds 2 to y0 and 3+2 to y1, so y =
			// {3,5}.
			if (triangleMode == MatrixTriangleMode.Upper)
			{
				j0 = 0;
				int aIndex0 = aOffset;
				int xIndex0 = xOffset;
				int yIndex0 = yOffset;
				while (j0 < n)
				{
					temp1 = alpha * x[xIndex0];
					temp2 = 0.0;
					i = 0;
					aIndex = aIndex0;
					xIndex = xOffset;
					yIndex = yOffset;
					while (i < j0)
					{
						y[yIndex] += a[aIndex] * temp1;
						temp2 += a[aIndex] * x[xIndex];
						i++;
						aIndex++;
						xIndex += incx;
						yIndex += incy;
					}
					// After j steps aIndex is on the diagonal of column j. The diagonal term and
					// alpha times the mirrored dot product both go to y[j].
					y[yIndex0] += a[aIndex]*temp1 + alpha*temp2;
					j0++;
					aIndex0 += lda;
					xIndex0 += incx;
					yIndex0 += incy;
				}
			}
			else
			{
				// The lower case mirrors this from the diagonal downward, with aIndex0 moving
				// along the diagonal by lda+1.
				j0 = 0;
				int aIndex0 = aOffset;
				int xIndex0 = xOffset;
				int yIndex0 = yOffset;
				while (j0 < n)
				{
					temp1 = alpha * x[xIndex0];
					temp2 = 0.0;
					// The diagonal term is added first. Entries below the diagonal then feed y[i]
					// for i>j and temp2 for y[j].
					y[yIndex0] += temp1 * a[aIndex0];
					i = j0 + 1;
					aIndex = 1 + aIndex0;
					xIndex = xIndex0 + incx;
					yIndex = yIndex0 + incy;
					while (i < n)
					{
						y[yIndex] += a[aIndex] * temp1;
						temp2 += a[aIndex] * x[xIndex];
						i++;
						aIndex++;
						xIndex += incx;
						yIndex += incy;
					}
					y[yIndex0] += alpha*temp2;
					j0++;
					aIndex0 += (lda + 1);
					xIndex0 += incx;
					yIndex0 += incy;
				}
			}
		}
		#endregion

		#region public override void Dger(int m, int n, double alpha, double[] x,
		//			int xOffset, int incx, double[] y, int yOffset, int incy, double[] a,
		//			int aOffset, int lda)
		/// <summary>
		/// Performs rank-1 update a = a + alpha*x*y';
		/// </summary>
		public override void Dger(int m, int n, double alpha, double[] x, int xOffset,
			int incx, double[] y, int yOffset, int incy, double[] a, int aOffset, int lda)
		{
			// Argument error handling
			if (a == null) ThrowException.ArgumentNull("a");
			if (x == null) ThrowException.ArgumentNull("x");
			if (y == null) ThrowException.ArgumentNull("y");

			// Adds alpha*x*y' to a, which is m by n and column-major; x has m entries and y has n.
			// There is no beta, so a is only added to. The comparison with integer 0 converts it
			// to 0.0, so a zero alpha skips all work.
			if ((m == 0) || (n == 0) || (alpha == 0)) return;

			for (int j=0; j<n; j++)
			{
				// Column j receives x scaled by alpha*y[j], so a is updated down contiguous
				// columns.
				double temp = alpha*y[yOffset + j*incy];
				for (int i=0; i<m; i++)
					a[aOffset + j*lda + i] += x[xOffset + i*incx]*temp;
			}
		}
		#endregion

		#region public override void Dsyr(MatrixTriangleMode triangleMode, int n,
		//			double alpha, double[] x, int xOffset, int incx, double[] a,
		//			int aOffset, int lda)
		public override void Dsyr(MatrixTriangleMode triangleMode, int n, double alpha,
			double[] x, int xOffset, int incx, double[] a, int aOffset, int lda)
		{
			// Argument error handling
			if (a == null) ThrowException.ArgumentNull("a");
			if (x == null) ThrowException.ArgumentNull("x");

			// Rank-1 update a += alpha*x*x', written only into the triangle named by triangleMode;
			// the other triangle of a is never touched. n of 0 or alpha of 0 returns with a
			// unchanged.
			if (n == 0 || alpha == 0.0)
				return;

			double temp;
			int i, aIndex, xIndex;

			int j0;
			if (triangleMode == MatrixTriangleMode.Upper)
			{
				// Upper case: column j gets rows 0..j inclusive. Example: n 2, x = {1,2}, alpha 1:
				// a(0,0) += 1, a(0,1) += 2 and a(1,1) += 4, while a(1,0) is left alone.
				j0 = 0;
				int aIndex0 = aOffset;
				int xIndex0 = xOffset;
				while (j0 < n)
				{
					temp = alpha*x[xIndex0];
					i = 0;
					aIndex = aIndex0;
					xIndex = xOffset;
					while (i <= j0)
					{
						a[aIndex] += x[xIndex]*temp;
						i++;
						aIndex++;
						xIndex += incx;
					}
					j0++;
					aIndex0 += lda;
					xIndex0 += incx;
				}
			}
			else
			{
				// Lower case: column j gets rows j..n-1, starting at the diagonal aOffset +
				// j*(lda+1), with x starting at x[j].
				j0 = 0;
				int aIndex0 = aOffset;
				int xIndex0 = xOffset;
				while (j0 < n)
				{
					temp = alpha*x[xIndex0];
					i = j0;
					aIndex = aIndex0;
					xIndex = xIndex0;
					while (i < n)
					{
						a[aIndex] += x[xIndex]*temp;
						i++;
						aIndex++;
						xIndex += incx;
					}
					j0++;
					aIndex0 += (lda + 1);
					xIndex0 += incx;
				}
			}
		}


		#endregion

		#region public override void Dsyr2(MatrixTriangleMode triangleMode, int n,
		//			double alpha, double[] x, int xOffset, int incx, double[] y,
		//			int yOffset, int incy, double[] a, int aOffset, int lda)
		public override void Dsyr2(MatrixTriangleMode triangleMode, int n, double alpha,
			double[] x, int xOffset, int incx, double[] y, int yOffset, int incy, double[] a,
			int aOffset, int lda)
		{
			// Argument error handling
			if (a == null) ThrowException.ArgumentNull("a");
			if (x == null) ThrowException.ArgumentNull("x");
			if (y == null) ThrowException.ArgumentNull("y");

			// Rank-2 update a += alpha*x*y' + alpha*y*x', restricted to one triangle as in Dsyr. n
			// of 0 or alpha of 0 leaves a unchanged.
			if (n == 0 || alpha == 0.0)
				return;

			double temp1, temp2;
			int i;
			int aIndex;
			int xIndex;
			int yIndex;

			int j0;
			if (triangleMode == MatrixTriangleMode.Upper)
			{
				j0 = 0;
				int aIndex0 = aOffset;
				int xIndex0 = xOffset;
				int yIndex0 = yOffset;
				while (j0 < n)
				{
					// temp1 and temp2 fold alpha into y[j] and x[j], so a(i,j) gains
					// x[i]*alpha*y[j] + y[i]*alpha*x[j], which is symmetric in i and j.
					temp1 = alpha*y[yIndex0];
					temp2 = alpha*x[xIndex0];
					i = 0;
					aIndex = aIndex0;
					xIndex = xOffset;
					yIndex = yOffset;
					while (i <= j0)
					{
						a[aIndex] += x[xIndex]*temp1 + y[yIndex]*temp2;
						i++;
						aIndex++;
						xIndex += incx;
						yIndex += incy;
					}
					j0++;
					aIndex0 += lda;
					xIndex0 += incx;
					yIndex0 += incy;
				}
			}
			else
			{
				// Lower case: rows j..n-1 of column j, starting from the diagonal.
				j0 = 0;
				int aIndex0 = aOffset;
				int xIndex0 = xOffset;
				int yIndex0 = yOffset;
				while (j0 < n)
				{
					temp1 = alpha*y[yIndex0];
					temp2 = alpha*x[xIndex0];
					i = j0;
					aIndex = aIndex0;
					xIndex = xIndex0;
					yIndex = yIndex0;
					while (i < n)
					{
						a[aIndex] += x[xIndex]*temp1 + y[yIndex]*temp2;
						i++;
						aIndex++;
						xIndex += incx;
						yIndex += incy;
					}
					j0++;
					aIndex0 += (lda + 1);
					xIndex0 += incx;
					yIndex0 += incy;
				}
			}
		}
		#endregion



		#region public override void Dgbmv(TransposeOperation transA, int m, int n, int kl,
		//			int ku, double alpha, double[] a, int aOffset, int lda, double[] x,
		//			int xOffset, int incx, double beta, double[] y, int yOffset, int incy)
		public override void Dgbmv(TransposeOperation transA, int m, int n, int kl, int ku,
			double alpha, double[] a, int aOffset, int lda, double[] x, int xOffset, int incx,
			double beta, double[] y, int yOffset, int incy)
		{
			// Argument error handling
			if (a == null) ThrowException.ArgumentNull("a");
			if (x == null) ThrowException.ArgumentNull("x");
			if (y == null) ThrowException.ArgumentNull("y");

			// General band product with kl diagonals below and ku above. Element (i,j) lives at
			// row ku+i-j of column j, so column j holds rows max(0,j-ku) through min(m-1,j+kl).
			if (m == 0 || n == 0 || (alpha == 0.0 && beta == 1.0))
				return;

			// With alpha 0 only the beta scaling is done. y has m entries for None or Conjugate
			// and n entries otherwise.
			if (alpha == 0.0)
			{
				int length = n;
				if (transA == TransposeOperation.None ||
					transA == TransposeOperation.Conjugate)
					length = m;
				level1.Dscal(length, beta, y, yOffset, incy);
				return;
			}

			// kx and ky are running offsets into x and y. Each grows by one increment per column
			// once j has reached ku.
			int kx = 0;
			int ky = 0;

			if (transA == TransposeOperation.None ||
				transA == TransposeOperation.Conjugate)
			{
				//  Form y := alpha*A*x + y.
				level1.Dscal(m, beta, y, yOffset, incy);
				for (int j=0; j < n; j++)
				{
					double temp = alpha*x[xOffset + kx + j*incx];
					// k maps row i to band row ku+i-j, and i0 and i1 clip the column to the band
					// and to the matrix. Example: m=n=4, kl=ku=1, j=2: i0 is 1, i1 is 3 and ky is
					// incy, so row 1 reads band row 0 and writes y[1].
					int k = ku - j;
					int i0 = System.Math.Max(j - ku, 0);
					int i1 = System.Math.Min(m - 1, j + kl);
					for (int i=i0; i <= i1; i++)
						y[yOffset + ky + (i - i0)*incy] += a[aOffset + k + i + j*lda]*temp;
					// After this step ky equals the next column's i0 times incy, so ky +
					// (i-i0)*incy always addresses y[i].
					if (j >= ku)
						ky += incy;
				}
			}
			else
			{
				//  Form y := alpha*A'*x + y.
				for (int j=0; j < n; j++)
				{
					// Transposed case: y[j] = beta*y[j] + alpha times column j's band dotted with
					// x. kx tracks i0*incx the same way ky does above.
					double temp = 0.0;
					int k = ku - j;
					int i0 = System.Math.Max(j - ku, 0);
					int i1 = System.Math.Min(m - 1, j + kl);
					for (int i=i0; i <= i1; i++)
						temp += a[aOffset + k + i + j*lda]*x[xOffset + kx + (i - i0)*incx];
					// ky stays 0 in this branch, so y is addressed as j*incy.
					y[yOffset + ky + j*incy] = y[yOffset + ky + j*incy]*beta + alpha*temp;
					if (j >= ku)
						kx += incx;
				}
			}
		}
		#endregion

		#region public override void Dsbmv(MatrixTriangleMode triangleMode, int n,
		//			int k, double alpha, double[] a, int aOffset, int lda, double[] x,
		//			int xOffset, int incx, double beta, double[] y, int yOffset,
		//			int incy)
		public override void Dsbmv(MatrixTriangleMode triangleMode, int n, int k, double alpha,
			double[] a, int aOffset, int lda, double[] x, int xOffset, int incx, double beta,
			double[] y, int yOffset, int incy)
		{
			// Argument error handling
			if (a == null) ThrowException.ArgumentNull("a");
			if (x == null) ThrowException.ArgumentNull("x");
			if (y == null) ThrowException.ArgumentNull("y");

			// Symmetric band product y := alpha*A*x + beta*y with k off-diagonals stored on one
			// side. Upper storage puts (i,j) at row k+i-j of column j, with the diagonal in row k.
			// Lower storage puts it at row i-j, with the diagonal in row 0.
			if (n == 0 || (alpha == 0.0 && beta == 1.0))
				return;

			// With alpha 0 only the beta scaling remains.
			if (alpha == 0.0)
			{
				level1.Dscal(n, beta, y, yOffset, incy);
				return;
			}

			int kx = 0;
			int ky = 0;

			// y is scaled up front; the loops below only add to it.
			level1.Dscal(n, beta, y, yOffset, incy);

			double temp1, temp2;
			int i;
			int aIndex;
			int xIndex;
			int yIndex;

			// First element in column
			int aIndex0;
			int xIndex0;
			int yIndex0;

			int j;
			int l;
			if (triangleMode == MatrixTriangleMode.Upper)
			{
				j=0;
				aIndex0= aOffset;
				xIndex0= xOffset;
				yIndex0= yOffset;
				while (j < n)
				{
					temp1 = alpha * x[xIndex0];
					temp2 = 0;
					// i turns a matrix row l into band row k+l-j, and l starts at the first row
					// inside the band. Example: k=2, j=1 gives l=0 and aIndex = aIndex0+1, element
					// (0,1); one step later aIndex is aIndex0+2, the diagonal.
					i = k - j;
					l = j - k < 0 ? 0 : j - k;
					aIndex = i + l + aIndex0;
					// kx and ky equal l*incx and l*incy for the starting l, because they grow once
					// per column from j=k on.
					xIndex = xOffset + kx;
					yIndex = yOffset + ky;
					while (l < j)
					{
						y[yIndex] += a[aIndex] * temp1;
						temp2 += a[aIndex] * x[xIndex];
						l++;
						aIndex++;
						xIndex+=incx;
						yIndex+=incy;
					}
					// Adds the diagonal term and alpha times the mirrored dot product for row j.
					y[yIndex0] += a[aIndex] * temp1 + alpha * temp2;
					if (j >= k)
					{
						kx += incx;
						ky += incy;
					}
					j++;
					aIndex0 += lda;
					xIndex0 += incx;
					yIndex0 += incy;
				}
			}
			else
			{
				int m;
				j=0;
				aIndex0= aOffset;
				xIndex0= xOffset;
				yIndex0 = yOffset;
				while (j < n)
				{
					temp1 = alpha * x[xIndex0];
					temp2 = 0;
					// Lower case: the diagonal is row 0 of each column, and rows j+1..min(n-1,j+k)
					// follow at band rows 1, 2 and so on. aIndex0 steps by lda because every band
					// column begins at its diagonal.
					y[yIndex0] += temp1 * a[aIndex0];
					l = j + 1;
					aIndex = 1 + aIndex0;
					xIndex = xIndex0 + incx;
					yIndex = yIndex0 + incy;
					// m is the last row of column j that lies inside the band.
					m = n-1 < (j + k) ? n-1 : j + k;
					while (l <= m)
					{
						y[yIndex] += a[aIndex] * temp1;
						temp2 += a[aIndex] * x[xIndex];
						l++;
						aIndex++;
						xIndex+=incx;
						yIndex+=incy;
					}
					y[yIndex0] += alpha * temp2;
					j+=1;
					aIndex0 += lda;
					xIndex0 += incx;
					yIndex0 += incy;
				}
			}
		}
		#endregion

		#region public override void Dtbmv(MatrixTriangleMode triangleMode,
		//			TransposeOperation transA, MatrixDiagonalMode diag, int n, int k,
		//			double[] a, int aOffset, int lda, double[] x, int xOffset, int incx)
		public override void Dtbmv(MatrixTriangleMode triangleMode, TransposeOperation transA,
			MatrixDiagonalMode diag, int n, int k, double[] a, int aOffset, int lda,
			double[] x, int xOffset, int incx)
		{
			if (a == null) ThrowException.ArgumentNull("a");
			if (x == null) ThrowException.ArgumentNull("x");

			// Computes x := A x or A' x in place for a triangular band A with k off-diagonals,
			// using the same eight-way dispatch as Dtrmv. There is no n check here; with n 0,
			// every kernel's loop runs zero times.
			if (triangleMode == MatrixTriangleMode.Upper)
			{
				if (transA == TransposeOperation.None ||
					transA == TransposeOperation.Conjugate)
				{
					if (diag == MatrixDiagonalMode.NonUnit)
						DtbmvUNN(n, k, a, aOffset, lda, x, xOffset, incx);
					else
						DtbmvUNU(n, k, a, aOffset, lda, x, xOffset, incx);
				}
				else
				{
					if (diag == MatrixDiagonalMode.NonUnit)
						DtbmvUTN(n, k, a, aOffset, lda, x, xOffset, incx);
					else
						DtbmvUTU(n, k, a, aOffset, lda, x, xOffset, incx);
				}
			}
			else
			{
				if (transA == TransposeOperation.None ||
					transA == TransposeOperation.Conjugate)
				{
					if (diag == MatrixDiagonalMode.NonUnit)
						DtbmvLNN(n, k, a, aOffset, lda, x, xOffset, incx);
					else
						DtbmvLNU(n, k, a, aOffset, lda, x, xOffset, incx);
				}
				else
				{
					if (diag == MatrixDiagonalMode.NonUnit)
						DtbmvLTN(n, k, a, aOffset, lda, x, xOffset, incx);
					else
						DtbmvLTU(n, k, a, aOffset, lda, x, xOffset, incx);
				}
			}
		}
		#endregion

		#region private static void DtbmvUNN(int n, int k, double[] a, int aOffset,
		//			int lda, double[] x, int xOffset, int incx)
		private static void DtbmvUNN(int n, int k, double[] a, int aOffset, int lda, double[] x,
			int xOffset, int incx)
		{
			double temp;
			int i, l, aIndex, xIndex;
			int j;

			// Upper band, columns in ascending order as in DtrmvUNN. The original x[j] adds into
			// x[l] for rows max(0,j-k)..j-1, then x[j] is multiplied by the diagonal in band row
			// k. kx is that first row times incx, built up by one incx per column once j reaches
			// k.
			int kx = 0;

			// Column counter
			j = 0;
			
			// Index to first element in column
			int aIndex0 = aOffset;
			int xIndex0 = xOffset;
			
			while (j < n)
			{
				temp = x[xIndex0];
				i = k - j;

				l = j - k > 0 ? j - k: 0;

				// aIndex0 + (k-j) + l is band row k+l-j; after the loop aIndex has moved to row k,
				// the diagonal.
				aIndex = i + l + aIndex0;

				xIndex = xOffset + kx;
				while (l < j)
				{
					x[xIndex] += temp*a[aIndex];
					l++;
					aIndex++;
					xIndex += incx;
				}

				x[xIndex0] = a[aIndex]*x[xIndex0];

				if (j >= k)
				{
					kx += incx;
				}

				j++;
				aIndex0 += lda;
				xIndex0 += incx;
			}
		}
		#endregion

		#region private static void DtbmvUNU(int n, int k, double[] a, int aOffset,
		//			int lda, double[] x, int xOffset, int incx)
		private static void DtbmvUNU(int n, int k, double[] a, int aOffset, int lda, double[] x,
			int xOffset, int incx)
		{
			double temp;
			int i, l, aIndex, xIndex;
			int j;
			int l0;

			// Unit-diagonal version: the same additions, but x[j] is not scaled. x positions here
			// are offsets that get added to xOffset.
			int kx = 0;

			// Column counter
			j = 0;
			
			// Index to first element in column
			int aIndex0 = aOffset;
			
			while (j < n)
			{
				temp = x[xOffset + j*incx];
				i = k - j;

				l = System.Math.Max(0,j-k);

				aIndex = i + l + aIndex0;

				xIndex = kx;
				l0 = l;
				while (l0 < j)
				{
					x[xOffset + xIndex] += temp*a[aIndex];
					l0++;
					aIndex++;
					xIndex += incx;
				}
				if (j >= k)
				{
					kx += incx;
				}
				j++;
				aIndex0 += lda;
			}
		}
		#endregion

		#region private static void DtbmvUTN(int n, int k, double[] a, int aOffset,
		//			int lda, double[] x, int xOffset, int incx)
		private static void DtbmvUTN(int n, int k, double[] a, int aOffset, int lda, double[] x,
			int xOffset, int incx)
		{
			// Computes x := A' x for upper band A from the last column back. x[j] becomes column
			// j's band rows max(0,j-k)..j dotted with x. Going backward keeps x[l] for l<j
			// unchanged until it is read. xIndex is l*incx relative to xOffset.
			double temp;
			int i, aIndex, xIndex, l;
			int j;

			// Column counter
			j = n - 1;

			// Index to first element in column
			int aIndex0 = aOffset + (n - 1)*lda;
			int xIndex0 = xOffset + (n - 1)*incx;

			while (j >= 0)
			{
				temp = 0;
				i = k - j;

				l = j - k> 0 ? j - k : 0;

				aIndex = i + l + aIndex0;
				
				xIndex = l*incx;
				while (l < j)
				{
					temp += a[aIndex]*x[xOffset + xIndex];
					l++;
					aIndex++;
					xIndex+=incx;
				}
				// aIndex has reached band row k, the diagonal.
				temp += a[aIndex]*x[xIndex0];
				x[xIndex0] = temp;

				j--;
				aIndex0 -=lda;
				xIndex0 -= incx;
			}
		}
		#endregion

		#region private static void DtbmvUTU(int n, int k, double[] a, int aOffset,
		//			int lda, double[] x, int xOffset, int incx)
		private static void DtbmvUTU(int n, int k, double[] a, int aOffset, int lda, double[] x,
			int xOffset, int incx)
		{
			// As DtbmvUTN with the diagonal taken as 1, so x[j] is added as it is.
			double temp;
			int i, aIndex, xIndex, l;
			int j;
			int l2;

			// Column counter
			j = n - 1;

			// Index to first element in column
			int aIndex0 = aOffset + (n - 1)*lda;
			int xIndex0 = xOffset + (n - 1)*incx;

			while (j >= 0)
			{
				temp = 0;
				i = k - j;

				l2 = j - k> 0 ? j - k : 0;

				l = l2;
				aIndex = i + l + aIndex0;
				
				xIndex = l*incx;
				while (l < j)
				{
					temp += a[aIndex]*x[xOffset + xIndex];
					l++;
					aIndex++;
					xIndex+=incx;
				}
				temp += x[xIndex0];
				x[xIndex0] = temp;

				j--;
				aIndex0 -=lda;
				xIndex0 -= incx;
			}
		}
		#endregion

		#region private static void DtbmvLNN(int n, int k, double[] a, int aOffset,
		//			int lda, double[] x, int xOffset, int incx)
		private static void DtbmvLNN(int n, int k, double[] a, int aOffset, int lda, double[] x,
			int xOffset, int incx)
		{
			// Lower band x := A x, from the last column back. The diagonal is band row 0 at
			// aOffset + j*lda, and element (l0,j) is band row l0-j. x[j] is saved, scaled, and its
			// saved value is added into rows j+1..min(n-1,j+k). kx stays 0, so x[l] is at xOffset
			// + l*incx.
			double temp;
			int j;
			int l0, l1, l2;

			int kx = 0;

			// Column counter
			for (j = n-1;j>=0;j--)
			{
				int jpos = incx*j+kx;
				temp = x[xOffset + jpos];
				x[xOffset + jpos] *= a[aOffset + j*lda];

				l2 = System.Math.Min(n-1,j + k);

				l1 = j + 1;

				for (l0=l1;l0<=l2;l0++)
				{
					int i0 = incx*l0+kx;
					x[xOffset + i0] += a[aOffset + l0 - j + j*lda]*temp;
				}
			}
		}
		#endregion

		#region private static void DtbmvLNU(int n, int k, double[] a, int aOffset,
		//			int lda, double[] x, int xOffset, int incx)
		private static void DtbmvLNU(int n, int k, double[] a, int aOffset, int lda, double[] x,
			int xOffset, int incx)
		{
			// Unit-diagonal lower band: the same additions as DtbmvLNN, with aIndex starting in
			// band row 1 just below the diagonal and x[j] left unscaled.
			double temp;
			int aIndex, xIndex;
			int j;
			int l1, l2;

			int kx = 0;

			// Column counter
			j = n - 1;

			// Index to first element in column
			int aIndex0 = aOffset + (n - 1)*lda;
			int xIndex0 = xOffset + (n - 1)*incx;

			while (j >= 0)
			{
				temp = x[xOffset + j*incx + kx];

				l2 = n-1 > j + k ? j + k : n - 1;

				l1 = j + 1;
				
				aIndex = 1 + aIndex0;
				xIndex = xIndex0 + incx;

				while (l1 <= l2)
				{
					x[xIndex] += a[aIndex]*temp;
					l1++;
					aIndex++;
					xIndex += incx;

				}
				j--;
				aIndex0 -=lda;
				xIndex0 -= incx;
			}
		}
		#endregion

		#region private static void DtbmvLTN(int n, int k, double[] a, int aOffset,
		//			int lda, double[] x, int xOffset, int incx)
		private static void DtbmvLTN(int n, int k, double[] a, int aOffset, int lda, double[] x,
			int xOffset, int incx)
		{
			// Lower band x := A' x, going forward. x[j] becomes the diagonal times x[j] plus
			// column j's rows j+1..min(n-1,j+k) dotted with x. Those later x values stay unchanged
			// until their own pass.
			double temp;
			int aIndex, xIndex;
			int j;
			int l1, l2;

			int kx = 0;

			// Column counter
			j = 0;

			// Index to first element in column
			int aIndex0 = aOffset;
			int xIndex0 = xOffset;

			while (j < n)
			{
				temp = x[xOffset + j*incx + kx];
				temp*=a[aIndex0];

				l2 = n-1 > j + k ? j + k : n - 1;

				l1 = j + 1;
				
				aIndex = 1 + aIndex0;
				xIndex = xIndex0 + incx;

				while (l1 <= l2)
				{
					temp += a[aIndex]*x[xIndex];
					l1++;
					aIndex++;
					xIndex += incx;
				}
				x[xOffset + j*incx + kx] = temp;
				j++;
				aIndex0 +=lda;
				xIndex0 += incx;
			}
		}
		#endregion

		#region private static void DtbmvLTU(int n, int k, double[] a, int aOffset,
		//			int lda, double[] x, int xOffset, int incx)
		private static void DtbmvLTU(int n, int k, double[] a, int aOffset, int lda, double[] x,
			int xOffset, int incx)
		{
			// As DtbmvLTN with the diagonal taken as 1: temp starts from x[j] unscaled.
			double temp;
			int aIndex, xIndex;
			int j;
			int l1, l2;

			int kx = 0;

			// Column counter
			j = 0;

			// Index to first element in column
			int aIndex0 = aOffset;
			int xIndex0 = xOffset;

			while (j < n)
			{
				temp = x[xOffset + j*incx + kx];

				l2 = n-1 > j + k ? j + k : n - 1;

				l1 = j + 1;
				
				aIndex = 1 + aIndex0;
				xIndex = xIndex0 + incx;

				while (l1 <= l2)
				{
					temp += a[aIndex]*x[xIndex];
					l1++;
					aIndex++;
					xIndex += incx;
				}
				x[xOffset + j*incx + kx] = temp;
				j++;
				aIndex0 +=lda;
				xIndex0 += incx;
			}
		}
		#endregion

		#region public override void Dtbsv(MatrixTriangleMode triangleMode,
		//			TransposeOperation transA, MatrixDiagonalMode diag, int n, int k,
		//			double[] a, int aOffset, int lda, double[] x, int xOffset, int incx)
		public override void Dtbsv(MatrixTriangleMode triangleMode, TransposeOperation transA,
			MatrixDiagonalMode diag, int n, int k, double[] a, int aOffset, int lda,
			double[] x, int xOffset, int incx)
		{
			// Argument error handling
			if (a == null) ThrowException.ArgumentNull("a");
			if (x == null) ThrowException.ArgumentNull("x");

			// Solves a triangular band system in place; n of 0 returns at once. A zero diagonal in
			// the non-unit kernels gives infinity or NaN under IEEE double rules.
			if (n == 0)
				return;

			if (triangleMode == MatrixTriangleMode.Upper)
			{
				if (transA == TransposeOperation.None ||
					transA == TransposeOperation.Conjugate)
				{
					if (diag == MatrixDiagonalMode.NonUnit)
						DtbsvUNN(n, k, a, aOffset, lda, x, xOffset, incx);
					else
						DtbsvUNU(n, k, a, aOffset, lda, x, xOffset, incx);
				}
				else
				{
					if (diag == MatrixDiagonalMode.NonUnit)
						DtbsvUTN(n, k, a, aOffset, lda, x, xOffset, incx);
					else
						DtbsvUTU(n, k, a, aOffset, lda, x, xOffset, incx);
				}
			}
			else
			{
				if (transA == TransposeOperation.None ||
					transA == TransposeOperation.Conjugate)
				{
					if (diag == MatrixDiagonalMode.NonUnit)
						DtbsvLNN(n, k, a, aOffset, lda, x, xOffset, incx);
					else
						DtbsvLNU(n, k, a, aOffset, lda, x, xOffset, incx);
				}
				else
				{
					if (diag == MatrixDiagonalMode.NonUnit)
						DtbsvLTN(n, k, a, aOffset, lda, x, xOffset, incx);
					else
						DtbsvLTU(n, k, a, aOffset, lda, x, xOffset, incx);
				}
			}
		}
		#endregion

		#region private static void DtbsvUNN(int n, int k, double[] a, int aOffset,
		//			int lda, double[] x, int xOffset, int incx)
		private static void DtbsvUNN(int n, int k, double[] a, int aOffset, int lda, double[] x,
			int xOffset, int incx)
		{
			// Back substitution for upper band A. From column n-1 down, x[j] is divided by the
			// diagonal at aIndex0 + k, then x[j] times rows max(0,j-k)..j-1 of column j is
			// subtracted from those x entries.
			double temp;
			int i, l, aIndex, xIndex;
			int j;

			// Column counter
			j = n - 1;

			// Index to first element in column
			int aIndex0 = aOffset + (n - 1)*lda;
			int xIndex0 = xOffset + (n - 1)*incx;
			while (j >= 0)
			{
				i = k - j;

				l = j - k > 0 ? j - k : 0;

				aIndex = i + l + aIndex0;

				// x starts at row l, and band row k+l-j is reached through i = k-j.
				xIndex = xOffset + l*incx;

				x[xIndex0] /= a[k + aIndex0];
				temp = x[xIndex0];
				
				while (l < j)
				{
					x[xIndex] -= temp*a[aIndex];
					l++;
					aIndex++;
					xIndex += incx;
				}

				j--;
				aIndex0 -= lda;
				xIndex0 -= incx;
			}
		}
		#endregion

		#region private static void DtbsvUNU(int n, int k, double[] a, int aOffset,
		//			int lda, double[] x, int xOffset, int incx)
		private static void DtbsvUNU(int n, int k, double[] a, int aOffset, int lda, double[] x,
			int xOffset, int incx)
		{
			// As DtbsvUNN with the diagonal taken as 1, so there is no division.
			double temp;
			int i, l, aIndex, xIndex;
			int j;

			// Column counter
			j = n - 1;

			// Index to first element in column
			int aIndex0 = aOffset + (n - 1)*lda;
			int xIndex0 = xOffset + (n - 1)*incx;
			while (j >= 0)
			{
				i = k - j;

				l = j - k > 0 ? j - k : 0;

				aIndex = i + l + aIndex0;

				xIndex = xOffset + l*incx;

				temp = x[xIndex0];
				
				while (l < j)
				{
					x[xIndex] -= temp*a[aIndex];
					l++;
					aIndex++;
					xIndex += incx;
				}

				j--;
				aIndex0 -= lda;
				xIndex0 -= incx;
			}


		}
		#endregion

		#region private static void DtbsvUTN(int n, int k, double[] a, int aOffset,
		//			int lda, double[] x, int xOffset, int incx)
		private static void DtbsvUTN(int n, int k, double[] a, int aOffset, int lda, double[] x,
			int xOffset, int incx)
		{
			// Forward substitution for A' x = b with upper band A. x[j] = (b[j] minus column j's
			// band rows above the diagonal dotted with the solved x values) divided by the
			// diagonal, which aIndex reaches after the loop. kx equals max(0,j-k)*incx, as in
			// DtbmvUNN.
			double temp;
			int i, l, aIndex, xIndex;
			int j;
			int kx = 0;

			// Column counter
			j = 0;

			// Index to first element in column
			int aIndex0 = aOffset;
			int xIndex0 = xOffset;

			while (j < n)
			{
				temp = x[xIndex0];
				i = k - j;

				l = j -k > 0 ? j - k : 0;

				aIndex = i + l + aIndex0;

				xIndex = xOffset + kx;

				while (l < j)
				{
					temp -= a[aIndex]*x[xIndex];
					l++;
					aIndex++;
					xIndex += incx;
				}
				temp /= a[aIndex];
				x[xIndex0] = temp;

				if (j >= k)
					kx+=incx;

				j++;
				aIndex0 += lda;
				xIndex0 += incx;
			}
		}
		#endregion

		#region private static void DtbsvUTU(int n, int k, double[] a, int aOffset,
		//			int lda, double[] x, int xOffset, int incx)
		private static void DtbsvUTU(int n, int k, double[] a, int aOffset, int lda, double[] x,
			int xOffset, int incx)
		{
			// As DtbsvUTN with the diagonal taken as 1, so the subtraction alone gives x[j].
			double temp;
			int i, l, aIndex, xIndex;
			int j;
			int l1;
			int kx = 0;

			// Column counter
			j = 0;

			// Index to first element in column
			int aIndex0 = aOffset;
			int xIndex0 = xOffset;

			while (j < n)
			{
				temp = x[xIndex0];
				i = k - j;

				l1 = j - k > 0 ? j -k : 0;

				l = l1;

				aIndex = i + l1 + aIndex0;

				xIndex = xOffset + kx;

				while (l < j)
				{
					temp -= a[aIndex]*x[xIndex];
					l++;
					aIndex++;
					xIndex += incx;
				}
				x[xIndex0] = temp;
				if (j >=k)
					kx+=incx;

				j++;
				aIndex0 += lda;
				xIndex0 += incx;
			}
		}
		#endregion

		#region private static void DtbsvLNN(int n, int k, double[] a, int aOffset,
		//			int lda, double[] x, int xOffset, int incx)
		private static void DtbsvLNN(int n, int k, double[] a, int aOffset, int lda, double[] x,
			int xOffset, int incx)
		{
			// Forward substitution for lower band A. x[j] is divided by the diagonal in band row
			// 0, then x[j] times the band below is subtracted from x[j+1..min(n-1,j+k)]. kx stays
			// 0, so x[xIndex0 + kx] is x[j].
			double temp;
			int l, aIndex, xIndex;
			int j;
			int l1;
			int kx = 0;

			// Column counter
			j = 0;

			// Index to first element in column
			int aIndex0 = aOffset;
			int xIndex0 = xOffset;
			while (j < n)
			{
				x[xIndex0 + kx] /= a[aIndex0];
				temp = x[xIndex0 + kx];

				l1 = n - 1 > j + k ? j + k : n - 1;
		
				l = j + 1;

				xIndex = xOffset + incx*l;
				aIndex = aIndex0 + 1;
				while (l <= l1)
				{
					x[xIndex] -= temp*a[aIndex];
					l++;
					aIndex++;
					xIndex += incx;
				}
				j++;
				aIndex0 += lda;
				xIndex0 += incx;
			}
		}
		#endregion

		#region private static void DtbsvLNU(int n, int k, double[] a, int aOffset,
		//			int lda, double[] x, int xOffset, int incx)
		private static void DtbsvLNU(int n, int k, double[] a, int aOffset, int lda, double[] x,
			int xOffset, int incx)
		{
			// As DtbsvLNN without the division, the diagonal being taken as 1.
			double temp;
			int l, l1, aIndex, xIndex;
			int j;

			int kx = 0;

			// Column counter
			j = 0;

			// Index to first element in column
			int aIndex0 = aOffset;
			int xIndex0 = xOffset;

			while (j < n)
			{
				l1 = n - 1 > j + k ? j + k : n - 1;

				temp = x[xIndex0 + kx];
				l = j + 1;

				xIndex = xOffset + incx*l;
				aIndex = aIndex0 + 1;
				while (l <= l1)
				{
					x[xIndex] -= temp*a[aIndex];
					l++;
					aIndex++;
					xIndex += incx;
				}
				j++;
				aIndex0 += lda;
				xIndex0 += incx;
			}
		}
		#endregion

		#region private static void DtbsvLTN(int n, int k, double[] a, int aOffset,
		//			int lda, double[] x, int xOffset, int incx)
		private static void DtbsvLTN(int n, int k, double[] a, int aOffset, int lda, double[] x,
			int xOffset, int incx)
		{
			// Backward substitution for A' x = b with lower band A. x[j] = (b[j] minus rows
			// j+1..min(n-1,j+k) of column j dotted with the already solved x values) divided by
			// the diagonal at aIndex0.
			double temp;
			int l, aIndex, xIndex;
			int j;
			int l1;
			int kx = 0;

			// Column counter
			j = n - 1;

			// Index to first element in column
			int aIndex0 = aOffset + (n - 1)*lda;
			int xIndex0 = xOffset + (n - 1)*incx;

			while (j >= 0)
			{
				temp = x[xIndex0 + kx];
				l1 = n-1 > j + k ? j + k : n-1;

				l = j + 1;

				xIndex = xOffset + incx*l;
				aIndex = aIndex0 + 1;

				while (l <= l1)
				{ 
					temp -= a[aIndex]*x[xIndex];
					l++;
					aIndex++;
					xIndex += incx;
				}
				temp /= a[aIndex0];
				x[xIndex0 + kx] = temp;

				j--;
				aIndex0 -= lda;
				xIndex0 -= incx;
			}
		}


		#endregion

		#region private static void DtbsvLTU(int n, int k, double[] a, int aOffset,
		//			int lda, double[] x, int xOffset, int incx)
		private static void DtbsvLTU(int n, int k, double[] a, int aOffset, int lda, double[] x,
			int xOffset, int incx)
		{
			// As DtbsvLTN with the diagonal taken as 1, so no division follows the subtraction.
			double temp;
			int l, aIndex, xIndex;
			int j;
			int l1;
			int kx = 0;

			// Column counter
			j = n - 1;

			// Index to first element in column
			int aIndex0 = aOffset + (n - 1)*lda;
			int xIndex0 = xOffset + (n - 1)*incx;

			while (j >= 0)
			{
				temp = x[xIndex0 + kx];
				l1 = n-1 > j + k ? j + k : n-1;

				l = j + 1;

				xIndex = xOffset + incx*l;
				aIndex = aIndex0 + 1;

				while (l <= l1)
				{ 
					temp -= a[aIndex]*x[xIndex];
					l++;
					aIndex++;
					xIndex += incx;
				}
				x[xIndex0 + kx] = temp;

				j--;
				aIndex0 -= lda;
				xIndex0 -= incx;
			}
		}


		#endregion
		
		#region struct Thresholds
		/// <summary>
		/// Tells how large arrays should be before they are 
		/// </summary>
		internal struct Thresholds
		{
			/// <summary>
			/// One size limit per routine. Dgemv compares m*n against its field and delegates to
			/// native when the product is below it.
			/// </summary>
			public int Dgbmv;
			public int Dgemv;
			public int Dger;
			public int Dsbmv;
			public int Dsymv;
			public int Dsyr;
			public int Dsyr2;
			public int Dtbmv;
			public int Dtbsv;
			public int Dtrmv;
			public int Dtrsv;

			public Thresholds(bool alwaysManaged)
			{
				// true sets every limit to int.MaxValue, so any smaller product passes the check;
				// false sets each limit to 200.
				if (alwaysManaged)
				{
					Dgbmv = int.MaxValue;
					Dgemv = int.MaxValue;
					Dger = int.MaxValue;
					Dsbmv = int.MaxValue;
					Dsymv = int.MaxValue;
					Dsyr = int.MaxValue;
					Dsyr2 = int.MaxValue;
					Dtbmv = int.MaxValue;
					Dtbsv = int.MaxValue;
					Dtrmv = int.MaxValue;
					Dtrsv = int.MaxValue;
				}
				else
				{
					Dgbmv = 200;
					Dgemv = 200;
					Dger = 200;
					Dsbmv = 200;
					Dsymv = 200;
					Dsyr = 200;
					Dsyr2 = 200;
					Dtbmv = 200;
					Dtbsv = 200;
					Dtrmv = 200;
					Dtrsv = 200;
				}

			}
		}
		#endregion

		/// <summary>
		/// Static, so every instance shares it; it is built with true.
		/// </summary>
		private static Thresholds thresholds = new Thresholds(true);

		//================================================================================
		// Private fields
		//================================================================================

		#region internal BlasLevel1 level1
		internal BlasLevel1 level1;
		#endregion

		#region private BlasLevel2 native
		private BlasLevel2 native;
		#endregion
	}
}
