/*
 * Performs in-place triangular band matrix–vector products and triangular band solves on real
 * vectors for the managed level 2 provider. Dtbsv checks its arrays and returns at once when n is
 * zero. It then dispatches on triangle, transpose and diagonal to one of eight column-oriented
 * solve kernels; the Dtbmv kernels are private helpers with the same parameter list. Every kernel
 * reads the band from a at aOffset with leading dimension lda and overwrites x in place,
 * addressing element j at xOffset + j*incx. Two band layouts occur: one puts column j's diagonal
 * at k + j*lda with the entries above it before it, the other puts the diagonal at j*lda with the
 * entries below it after it.
 */
using System;
using System.Linq;
using Extreme.Mathematics;

namespace Extreme.Mathematics.LinearAlgebra.Providers
{
	public sealed partial class ManagedBlasLevel2 : BlasLevel2
	{
		/// <summary>
		/// Computes x := A*x with A(i,j) read at k+i-j+j*lda. Columns go in ascending order: x[j]
		/// still holds its input when read, because earlier columns only add into rows above
		/// themselves. Its multiples go into rows first..j-1, and x[j] is scaled by the diagonal
		/// last.
		/// </summary>
		static void DtbmvUpperNoTransNonUnit(int n, int k, double[] a, int aOffset, int lda, double[] x, int xOffset, int incx)
		{
			int start = 0;
			int j = 0;
			int column = 0;
			for (int jx = start;
						j < n;
						++j,
						column += lda, jx += incx) {
				double temp = x[xOffset + jx];
				// l shifts a row to its band row and first clips the band at row 0. Example with
				// k=1, lda=2, j=2: first=1 and index=-1+1+4=4 holds A(1,2); the loop leaves index
				// at 5=k+j*lda, the diagonal.
				int l = k - j;
				int first = j - k > 0 ? j - k : 0;
				int index = l + first + column;
				int i = first;
				int ix = start;
				while (i < j) {
					x[xOffset + ix] += temp * a[aOffset + index];
					++i;
					++index;
					ix += incx;
				}
				x[xOffset + jx] = a[aOffset + index] * x[xOffset
					+ jx];
				// start keeps first*incx for the next column; it moves only once the band no
				// longer reaches row 0, that is j >= k.
				if (j >= k) start += incx;
			}
		}

		/// <summary>
		/// Same products as the non-unit kernel, but the diagonal is taken as one, so x[j] is not
		/// scaled; entry (i,j) is read directly at l+i+j*lda.
		/// </summary>
		static void DtbmvUpperNoTransUnit(int n, int k, double[] a, int aOffset, int lda, double[] x, int xOffset, int incx)
		{
			int start = 0;
			for (int j = 0; j < n; ++j) {
				double temp = x[xOffset + j
					* incx];
				int l = k - j;
				int first = Math.Max(0, j - k);
				for (int i = first;
							i < j;
							++i)
					x[xOffset + start + (i - first)
						* incx] += temp * a[aOffset
						+ l + i + j * lda];
				if (j >= k) start += incx;
			}
		}

		/// <summary>
		/// Sets each x[j] to the sum of A(i,j)*x[i] for i from max(0,j-k) to j in the first layout,
		/// a product with the transpose of that band. Columns run from n-1 down, so each x[i] with
		/// i&lt;j is still an input value when read.
		/// </summary>
		static void DtbmvLowerNoTransNonUnit(int n, int k, double[] a, int aOffset, int lda, double[] x, int xOffset, int incx)
		{
			int start = 0;
			int j = n - 1;
			int column = (n - 1) * lda;
			int jx = start + (n - 1) * incx;
			while (j >= 0) {
				double temp = 0;
				int l = k - j;
				int first = j - k > 0 ? j - k : 0;
				int index = l + first + column;
				int i = first;
				int ix = start + first * incx;
				while (i < j) {
					temp += a[aOffset + index]
						* x[xOffset + ix];
					++i;
					++index;
					ix += incx;
				}
				temp += a[aOffset + index] * x[xOffset + jx];
				x[xOffset + jx] = temp;
				--j;
				column -= lda;
				jx -= incx;
			}
		}

		/// <summary>
		/// With a unit diagonal the diagonal term is x[j] itself.
		/// </summary>
		static void DtbmvLowerNoTransUnit(int n, int k, double[] a, int aOffset, int lda, double[] x, int xOffset, int incx)
		{
			int start = 0;
			int j = n - 1;
			int column = (n - 1) * lda;
			int jx = start + (n - 1) * incx;
			while (j >= 0) {
				double temp = 0;
				int l = k - j;
				int first = j - k > 0 ? j - k : 0;
				int i = first;
				int index = l + first + column;
				int ix = start + first * incx;
				while (i < j) {
					temp += a[aOffset + index]
						* x[xOffset + ix];
					++i;
					++index;
					ix += incx;
				}
				temp += x[xOffset + jx];
				x[xOffset + jx] = temp;
				--j;
				column -= lda;
				jx -= incx;
			}
		}

		/// <summary>
		/// Multiplies by the band stored in the second layout, with A(i,j) at i-j+j*lda, adding
		/// A(i,j)*x[j] into the up to k rows below. Descending j keeps x[j] an input value when
		/// read, since higher columns only touch rows below themselves.
		/// </summary>
		static void DtbmvUpperTransNonUnit(int n, int k, double[] a, int aOffset, int lda, double[] x, int xOffset, int incx)
		{
			int start = 0;
			int j = n - 1;
			while (j >= 0) {
				double temp = x[xOffset + start
						+ j * incx];
				x[xOffset + start + j
					* incx] *= a[aOffset + j
					* lda];
				// last clips the band at row n-1.
				int last = Math.Min(n - 1, j + k);
				for (int i = j + 1;
							i <= last; ++i)
					x[xOffset + start + i
						* incx] += a[aOffset + i - j
						+ j * lda] * temp;
				--j;
			}
		}

		/// <summary>
		/// Unit-diagonal variant: x[j] is not scaled, and index starts at 1+column, the first entry
		/// below the diagonal.
		/// </summary>
		static void DtbmvUpperTransUnit(int n, int k, double[] a, int aOffset, int lda, double[] x, int xOffset, int incx)
		{
			int start = 0;
			int j = n - 1;
			int column = (n - 1) * lda;
			int jx = start + (n - 1) * incx;
			while (j >= 0) {
				double temp = x[xOffset + jx];
				int last = (n - 1) > (j + k)
					? (j + k) : (n - 1);
				for (int i = j + 1, index = 1 + column, ix = jx + incx;
							i <= last; ++i, ++index, ix += incx)
					x[xOffset + ix] += a[aOffset
						+ index] * temp;
				--j;
				column -= lda;
				jx -= incx;
			}
		}

		/// <summary>
		/// Sets x[j] to A(j,j)*x[j] plus A(i,j)*x[i] for i in j+1..min(n-1,j+k) in the second
		/// layout, a product with the transpose. Ascending j leaves each x[i] with i&gt;j unchanged
		/// until it is read.
		/// </summary>
		static void DtbmvLowerTransNonUnit(int n, int k, double[] a, int aOffset, int lda, double[] x, int xOffset, int incx)
		{
			int start = 0;
			int j = 0;
			int column = 0;
			for (int jx = start;
						j < n;
						column += lda, ++j,
						jx += incx) {
				double temp = x[xOffset + jx];
				temp *= a[aOffset + column];
				int last = (n - 1) > (j + k)
					? (j + k) : (n - 1);
				for (int i = j + 1, index = 1 + column, ix = jx + incx;
							i <= last; ++i, ++index, ix += incx)
					temp += a[aOffset + index]
						* x[xOffset + ix];
				x[xOffset + jx] = temp;
			}
		}

		/// <summary>
		/// Unit-diagonal variant: the diagonal term is x[j] unscaled.
		/// </summary>
		static void DtbmvLowerTransUnit(int n, int k, double[] a, int aOffset, int lda, double[] x, int xOffset, int incx)
		{
			int start = 0;
			int j = 0;
			int column = 0;
			for (int jx = start;
						j < n;
						column += lda, ++j,
						jx += incx) {
				double temp = x[xOffset + jx];
				int last = (n - 1) > (j + k)
					? (j + k) : (n - 1);
				for (int i = j + 1, index = 1 + column, ix = jx + incx;
							i <= last; ++i, ++index, ix += incx)
					temp += a[aOffset + index]
						* x[xOffset + ix];
				x[xOffset + jx] = temp;
			}
		}

		/**************************************************************************
		 *  Public methods
		 **************************************************************************/

		public override void Dtbsv(MatrixTriangle triangleMode, TransposeOperation transA, MatrixDiagonal diag, int n, int k,
			double[] a, int aOffset, int lda, double[] x, int xOffset, int incx) {
			// Both arrays are checked before the n==0 shortcut; k, lda, offsets and incx are
			// passed on unchecked.
			if (object.ReferenceEquals(a, null))
				throw new ArgumentNullException("a");
			if (ReferenceEquals(x, null))
				throw new ArgumentNullException("x");

			if (n == 0)
				return;

			// Any triangle value other than Upper selects the Lower kernels, and any diagonal
			// value other than NonUnitDiagonal selects the unit ones.
			if (triangleMode != MatrixTriangle.Upper) {
				// Conjugate is routed like NoTranspose, since conjugating real entries leaves them
				// unchanged.
				if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.Conjugate) {
					if (diag == MatrixDiagonal.NonUnitDiagonal)
						DtbsvLowerNoTransNonUnit(n, k, a, aOffset, lda, x, xOffset, incx);
					else
						DtbsvLowerNoTransUnit(n, k, a, aOffset, lda, x, xOffset, incx);
				} else {
					if (diag == MatrixDiagonal.NonUnitDiagonal)
						DtbsvLowerTransNonUnit(n, k, a, aOffset, lda, x, xOffset, incx);
					else
						DtbsvLowerTransUnit(n, k, a, aOffset, lda, x, xOffset, incx);
				}
			} else {
				if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.Conjugate) {
					if (diag == MatrixDiagonal.NonUnitDiagonal)
						DtbsvUpperNoTransNonUnit(n, k, a, aOffset, lda, x, xOffset, incx);
					else
						DtbsvUpperNoTransUnit(n, k, a, aOffset, lda, x, xOffset, incx);
				} else {
					if (diag == MatrixDiagonal.NonUnitDiagonal)
						DtbsvUpperTransNonUnit(n, k, a, aOffset, lda, x, xOffset, incx);
					else
						DtbsvUpperTransUnit(n, k, a, aOffset, lda, x, xOffset, incx);
				}
			}
		}

		/// <summary>
		/// Back substitution over the first layout. From the last column down, x[j] is divided by
		/// its diagonal at k+j*lda, then its multiples are subtracted from rows first..j-1. Each
		/// x[j] is therefore final before use. A zero diagonal yields infinity or NaN under double
		/// division rather than an exception.
		/// </summary>
		static void DtbsvUpperNoTransNonUnit(int n, int k, double[] a, int aOffset, int lda, double[] x, int xOffset, int incx)
		{
			int j = n - 1;
			int column = (n - 1) * lda;
			int jx = 0 + (n - 1) * incx;
			while (j >= 0) {
				int l = k - j;
				int first = j - k > 0 ? j - k : 0;
				x[xOffset + jx] /= a[aOffset + k + column];
				double temp = x[xOffset + jx];
				int i = first;
				int index = l + first + column;
				int ix = 0 + first * incx;
				while (i < j) {
					x[xOffset + ix] -= temp * a[aOffset
						+ index];
					++i;
					++index;
					ix += incx;
				}
				--j;
				column -= lda;
				jx -= incx;
			}
		}

		/// <summary>
		/// Unit-diagonal variant: x[j] is used without division.
		/// </summary>
		static void DtbsvUpperNoTransUnit(int n, int k, double[] a, int aOffset, int lda, double[] x, int xOffset, int incx)
		{
			int j = n - 1;
			int column = (n - 1) * lda;
			int jx = 0 + (n - 1) * incx;
			while (j >= 0) {
				int l = k - j;
				int first = j - k > 0 ? j - k : 0;
				double temp = x[xOffset + jx];
				int i = first;
				int index = l + first + column;
				int ix = 0 + first * incx;
				while (i < j) {
					x[xOffset + ix] -= temp * a[aOffset
						+ index];
					++i;
					++index;
					ix += incx;
				}
				--j;
				column -= lda;
				jx -= incx;
			}
		}

		/// <summary>
		/// Forward substitution reading the first layout: x[j] becomes (x[j] minus the sum of
		/// A(i,j)*x[i] for i in first..j-1) / A(j,j), which solves with the transpose of that band.
		/// The rows i&lt;j were solved in earlier passes.
		/// </summary>
		static void DtbsvLowerNoTransNonUnit(int n, int k, double[] a, int aOffset, int lda, double[] x, int xOffset, int incx)
		{
			int start = 0;
			int j = 0;
			int column = 0;
			int jx = 0;
			while (j < n) {
				double temp = x[xOffset + jx];
				int l = k - j;
				int first = j - k > 0 ? j - k : 0;
				int index = l + first + column;
				int i = first;
				int ix = start;
				while (i < j) {
					temp -= a[aOffset + index]
						* x[xOffset + ix];
					++i;
					++index;
					ix += incx;
				}
				// After the loop, index has reached k+column, the diagonal of column j.
				temp /= a[aOffset + index];
				x[xOffset + jx] = temp;
				if (j >= k) start += incx;
				++j;
				column += lda;
				jx += incx;
			}
		}

		/// <summary>
		/// Unit-diagonal variant: the reduced value is stored without division.
		/// </summary>
		static void DtbsvLowerNoTransUnit(int n, int k, double[] a, int aOffset, int lda, double[] x, int xOffset, int incx)
		{
			int start = 0;
			int j = 0;
			int column = 0;
			int jx = 0;
			while (j < n) {
				double temp = x[xOffset + jx];
				int l = k - j;
				int first = j - k > 0 ? j - k : 0;
				int i = first;
				int index = l + first + column;
				int ix = start;
				while (i < j) {
					temp -= a[aOffset + index]
						* x[xOffset + ix];
					++i;
					++index;
					ix += incx;
				}
				x[xOffset + jx] = temp;
				if (j >= k) start += incx;
				++j;
				column += lda;
				jx += incx;
			}
		}

		/// <summary>
		/// Forward substitution over the second layout. x[j] is divided by its diagonal at j*lda,
		/// then A(i,j)*x[j] is subtracted from the up to k rows below. Example with k=1, lda=2,
		/// n=3, j=0: last=1, and a[aOffset+1] holds A(1,0).
		/// </summary>
		static void DtbsvUpperTransNonUnit(int n, int k, double[] a, int aOffset, int lda, double[] x, int xOffset, int incx)
		{
			int j = 0;
			int column = 0;
			int jx = 0;
			while (j < n) {
				x[xOffset + jx] /= a[aOffset + column];
				int last = (n - 1) > (j + k)
					? (j + k) : (n - 1);
				double temp = x[xOffset + jx];
				for (int i = j + 1, index = 1 + column, ix = jx + incx;
							i <= last; ++i, ++index, ix += incx)
					x[xOffset + ix] -= temp * a[aOffset
						+ index];
				++j;
				column += lda;
				jx += incx;
			}
		}

		/// <summary>
		/// Unit-diagonal variant: x[j] is not divided before its multiples are subtracted.
		/// </summary>
		static void DtbsvUpperTransUnit(int n, int k, double[] a, int aOffset, int lda, double[] x, int xOffset, int incx)
		{
			int j = 0;
			int column = 0;
			int jx = 0;
			while (j < n) {
				int last = (n - 1) > (j + k)
					? (j + k) : (n - 1);
				double temp = x[xOffset + jx];
				for (int i = j + 1, index = 1 + column, ix = jx + incx;
							i <= last; ++i, ++index, ix += incx)
					x[xOffset + ix] -= temp * a[aOffset
						+ index];
				++j;
				column += lda;
				jx += incx;
			}
		}
	}
}
