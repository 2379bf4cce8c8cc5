using System;

namespace Extreme.Mathematics.LinearAlgebra.Providers
{
	/// <summary>
	/// Defines the interface of a sparse BLAS (Basic Linear Algebra Subprograms) implementation.
	/// </summary>
	/// <remarks>
	/// <para>The BLAS is a de facto standard API for numerical linear algebra. It consists of routines
	/// for vector, vector-vector, matrix-vector and matrix-matrix operations. Sparse BLAS provide
	/// additional routines tailored to sparse matrices.</para>
	/// </remarks>
	public abstract class ComplexSparseBlas
	{
		/// <summary>
		/// Initializes a new instance.
		/// </summary>
		protected ComplexSparseBlas() { }

		/// <summary>
		/// Computes the sum of the elements of a complex sparse vector multiplied by the
		/// corresponding elements of a complex vector.
		/// </summary>
		/// <param name="n">The number of non-zero elements of <paramref name="x" />. This is the
		/// length of <paramref name="indx" />.</param>
		/// <param name="x">A sparse vector of length <paramref name="indx" />.</param>
		/// <param name="xOffset">Offset of the first element of <paramref name="x"/> to assume.</param>
		/// <param name="indx">Indices of the non-zero elements of <paramref name="x"/>.</param>
		/// <param name="indxOffset">Offset of the first element of <paramref name="indx"/> to assume.</param>
		/// <param name="y">A vector of arbitrary length.</param>
		/// <param name="yOffset">Offset of the first element of <paramref name="y"/> to assume.</param>
		/// <param name="incy">Increment to use in accessing elements of <paramref name="y"/>.</param>
		public DoubleComplex Zusdot(int n, DoubleComplex[] x, int xOffset, int[] indx, int indxOffset,
			DoubleComplex[] y, int yOffset, int incy)
		{
			// All three arrays are checked before any work, so a null argument fails before
			// anything is read. Offsets, lengths and index values are not checked.
			if (x == null)
				throw new ArgumentNullException("x");
			if (indx == null)
				throw new ArgumentNullException("indx");
			if (y == null)
				throw new ArgumentNullException("y");

			// The sum starts at zero, so n = 0 or a negative n returns zero.
			DoubleComplex result = 0;

			// Element i of x pairs with entry i of indx. Only n entries are read from each, so n
			// must not exceed either array past its offset.
			for (int i = 0; i < n; i++)
			{
				// The stored index is taken as zero-based here: index 0 addresses y[yOffset].
				int index = indx[i + indxOffset];
				// y is stepped by incy for each unit of the stored index. With yOffset = 1, incy =
				// 2 and index 3, the element read is y[7]. x is not conjugated, so this is the
				// plain product sum, not a Hermitian inner product.
				result += x[xOffset + i] * y[yOffset + (index * incy)];
			}

			return result;
		}

		/// <summary>
		/// Adds a complex sparse vector multiplied by a complex scalar to a complex vector.
		/// </summary>
		/// <param name="n">The number of non-zero elements of <paramref name="x" />. This is the
		/// length of <paramref name="indx" />.</param>
		/// <param name="alpha">A scalar.</param>
		/// <param name="x">A sparse vector of length <paramref name="indx" />.</param>
		/// <param name="xOffset">Offset of the first element of <paramref name="x"/> to assume.</param>
		/// <param name="indx">Indices of the non-zero elements of <paramref name="x"/>.</param>
		/// <param name="indxOffset">Offset of the first element of <paramref name="indx"/> to assume.</param>
		/// <param name="y">A vector of arbitrary length.</param>
		/// <param name="yOffset">Offset of the first element of <paramref name="y"/> to assume.</param>
		/// <param name="incy">Increment to use in accessing elements of <paramref name="y"/>.</param>
		public void Zusaxpy(int n, DoubleComplex alpha, DoubleComplex[] x, int xOffset, int[] indx, int indxOffset,
			DoubleComplex[] y, int yOffset, int incy)
		{
			// The null checks run before the loop, so a null argument leaves y untouched.
			if (x == null)
				throw new ArgumentNullException("x");
			if (indx == null)
				throw new ArgumentNullException("indx");
			if (y == null)
				throw new ArgumentNullException("y");

			// When n is zero or negative, y is not changed.
			for (int i = 0; i < n; i++)
			{
				// The index is zero-based and scaled by incy, the same way as in Zusdot.
				int j = indx[i + indxOffset];
				// Each update adds to the current value of y. A repeated index therefore
				// accumulates all of its contributions rather than keeping only the last one.
				y[yOffset + (j * incy)] += alpha * x[xOffset + i];
			}
		}

		/// <summary>
		/// Gathers elements of a complex vector into a complex sparse vector using (integer)
		/// index notation.
		/// </summary>
		/// <param name="n">The number of elements to gather.</param>
		/// <param name="y">A vector of arbitrary length.</param>
		/// <param name="yOffset">Offset of the first element of <paramref name="y"/> to assume.</param>
		/// <param name="incy">Increment to use in accessing elements of <paramref name="y"/>.</param>
		/// <param name="x">A sparse vector of length <paramref name="indx" />.</param>
		/// <param name="xOffset">Offset of the first element of <paramref name="x"/> to assume.</param>
		/// <param name="indx">Indices of the non-zero elements of <paramref name="x"/>.</param>
		/// <param name="indxOffset">Offset of the first element of <paramref name="indx"/> to assume.</param>
		public void Zusga(int n, DoubleComplex[] y, int yOffset, int incy,
			DoubleComplex[] x, int xOffset, int[] indx, int indxOffset)
		{
			// The null checks run before the loop, so a null argument leaves x untouched.
			if (x == null)
				throw new ArgumentNullException("x");
			if (indx == null)
				throw new ArgumentNullException("indx");
			if (y == null)
				throw new ArgumentNullException("y");

			// When n is zero or negative, x is not changed.
			for (int i = 0; i < n; i++)
			{
				// The gather reads y at zero-based index positions scaled by incy and writes x
				// densely from xOffset. y itself is only read.
				x[xOffset + i] = y[yOffset + indx[indxOffset + i] * incy];
			}
		}

		/// <summary>
		/// Gathers specified elements of a complex vector into a complex sparse vector using
		/// (integer) index notation. Converts <em>y[i]</em> to zero.
		/// </summary>
		/// <param name="n">The numnber of elements to gather.</param>
		/// <param name="y">A vector of arbitrary length.</param>
		/// <param name="yOffset">Offset of the first element of <paramref name="y"/> to assume.</param>
		/// <param name="incy">Increment to use in accessing elements of <paramref name="y"/>.</param>
		/// <param name="x">A sparse vector of length <paramref name="indx" />.</param>
		/// <param name="xOffset">Offset of the first element of <paramref name="x"/> to assume.</param>
		/// <param name="indx">Indices of the non-zero elements of <paramref name="x"/>.</param>
		/// <param name="indxOffset">Offset of the first element of <paramref name="indx"/> to assume.</param>
		public void Zusgz(int n, DoubleComplex[] y, int yOffset, int incy,
			DoubleComplex[] x, int xOffset, int[] indx, int indxOffset)
		{
			// The null checks run before any element is moved, so a null argument leaves both
			// vectors untouched.
			if (x == null)
				throw new ArgumentNullException("x");
			if (indx == null)
				throw new ArgumentNullException("indx");
			if (y == null)
				throw new ArgumentNullException("y");

			// The gathered y elements are cleared inside the same pass rather than in a second
			// loop.
			for (int i = 0; i < n; i++)
			{
				// The y position is computed once and used for both the read and the clear. With
				// yOffset = 0, incy = 1 and index 4, y[4] is copied into x and then set to zero.
				int j = yOffset + (indx[indxOffset + i] * incy);
				// The value is read before it is cleared. If an index appears twice, the second
				// read finds the zero written by the first, so the later x entry receives zero.
				x[xOffset + i] = y[j];
				// After the call, every gathered position of y holds zero. The rest of y is
				// unchanged.
				y[j] = 0;
			}
		}

		/// <summary>
		/// Scatters the elements of a complex sparse vector into a complex vector using (integer)
		/// index notation.
		/// </summary>
		/// <param name="n">The number of elements to scatter.</param>
		/// <param name="x">A sparse vector of length <paramref name="indx" />.</param>
		/// <param name="xOffset">Offset of the first element of <paramref name="x"/> to assume.</param>
		/// <param name="indx">Indices of the non-zero elements of <paramref name="x"/>.</param>
		/// <param name="indxOffset">Offset of the first element of <paramref name="indx"/> to assume.</param>
		/// <param name="y">A vector of arbitrary length.</param>
		/// <param name="yOffset">Offset of the first element of <paramref name="y"/> to assume.</param>
		/// <param name="incy">Increment to use in accessing elements of <paramref name="y"/>.</param>
		public void Zussc(int n, DoubleComplex[] x, int xOffset, int[] indx, int indxOffset,
			DoubleComplex[] y, int yOffset, int incy)
		{
			// The null checks run before the loop, so a null argument leaves y untouched.
			if (x == null)
				throw new ArgumentNullException("x");
			if (indx == null)
				throw new ArgumentNullException("indx");
			if (y == null)
				throw new ArgumentNullException("y");

			// When n is zero or negative, y is not changed. Positions of y that no index names
			// keep their old values.
			for (int i = 0; i < n; i++)
			{
				// The stored index is used as is, like the gather routines above, so index 0
				// lands on y[yOffset]. If an index repeats, the entry later in x overwrites the
				// earlier one.
				y[yOffset + (indx[indxOffset + i] * incy)] = x[xOffset + i];
			}
		}

		/// <summary>
		/// Computes the sum of the product of a complex sparse matrix and a complex vector.
		/// </summary>
		/// <param name="transA">How the matrix is to be used.</param>
		/// <param name="m">The number of rows of the matrix <paramref name="a"/>.</param>
		/// <param name="k"><para>When <paramref name="structure" /> is <see cref="MatrixStructure.General" />,
		/// the number of columns in the matrix <paramref name="a"/>.</para>
		/// <para>When <paramref name="structure" /> is <see cref="MatrixStructure.Triangular" />,
		/// specifies the triplet of lower diagonal, main diagonal and upper diagonal values:
		/// 0 is the upper triangle, 1 is the main diagonal and 2 is the lower triangle.</para></param>
		/// <param name="alpha">Specifies the scalar alpha.</param>
		/// <param name="structure">The structure of the matrix.</param>
		/// <param name="triangleMode">Specifies parameters of the matrix that are unreferenced
		/// in the LAPACK routine.</param>
		/// <param name="diagonalMode">Specifies parameters of the matrix that are unreferenced
		/// in the LAPACK routine.</param>
		/// <param name="a">An array containing the values of the non-zero elements of
		/// matrix <paramref name="a"/> stored row by row.</param>
		/// <param name="aRows">An array containing the column indices adjusted for the base, that is
		/// <c>a[aRows[i]]</c> equals the value of the element in column <c>aRows[i]</c> of
		/// the current row.</param>
		/// <param name="aPointerB">An array such that <c>aPointerB[i]</c> specifies the index in
		/// <paramref name="a"/> of the first non-zero element of row <c>i</c> and <c>m</c> = the
		/// length of this array.</param>
		/// <param name="aPointerE">An array such that <c>aPointerE[i]</c> specifies (<c>aRows[aPointerE[i]-1]</c>)
		/// where <c>aPointerE[i]</c> is the index in <paramref name="a"/> of the first non-zero element beyond
		/// row <c>i</c> and <c>aPointerE[aPointerE.Length-1]</c> = <em>nnz</em> + 1.
		/// </param>
		/// <param name="x">A sparse vector of height given by <paramref name="k" />.</param>
		/// <param name="xOffset">Offset of the first element of <paramref name="x"/> to assume.</param>
		/// <param name="incx">Specifies the increment for the elements of <paramref name="x" />.</param>
		/// <param name="beta">Specifies the scalar beta.</param>
		/// <param name="y">An array of elements denoting the values of the vector <c>y</c>.
		/// A vector of height given by <paramref name="m" />.</param>
		/// <param name="yOffset">Offset of the first element of <paramref name="y"/> to assume.</param>
		/// <param name="incy">Specifies the increment for the elements of <paramref name="y" />.</param>
		public abstract void Zcscmv(TransposeOperation transA, int m, int k, DoubleComplex alpha, MatrixStructure structure,
			MatrixTriangle triangleMode, MatrixDiagonal diagonalMode, DoubleComplex[] a, int[] aRows,
			int[] aPointerB, int[] aPointerE, DoubleComplex[] x, int xOffset, int incx, DoubleComplex beta, DoubleComplex[] y, int yOffset, int incy);

		/// <summary>
		/// Computes a solution of a system of linear equations whose coefficients are given by a complex
		/// sparse matrix and a complex vector.
		/// </summary>
		/// <param name="transA">How the matrix is to be used.</param>
		/// <param name="m">The number of rows of the matrix <paramref name="a"/>.</param>
		/// <param name="alpha">Specifies the scalar alpha.</param>
		/// <param name="structure">The structure of the matrix.</param>
		/// <param name="triangleMode">Specifies parameters of the matrix that are unreferenced
		/// in the LAPACK routine.</param>
		/// <param name="diagonalMode">Specifies parameters of the matrix that are unreferenced
		/// in the LAPACK routine.</param>
		/// <param name="a">An array containing the values of the non-zero elements of
		/// matrix <paramref name="a"/> stored row by row.</param>
		/// <param name="aRows">An array containing the row indices adjusted for the base, that is
		/// <c>a[aRows[i]]</c> equals the value of the element in column <c>aRows[i]</c> of
		/// the current row.</param>
		/// <param name="aPointerB">An array such that <c>aPointerB[i]</c> specifies the index in
		/// <paramref name="a"/> of the first non-zero element of row <c>i</c> and <c>m</c> = the
		/// length of this array.</param>
		/// <param name="aPointerE">An array such that <c>aPointerE[i]</c> specifies (<c>aRows[aPointerE[i]-1]</c>)
		/// where <c>aPointerE[i]</c> is the index in <paramref name="a"/> of the first non-zero element beyond
		/// row <c>i</c> and <c>aPointerE[aPointerE.Length-1]</c> = <em>nnz</em> + 1.
		/// </param>
		/// <param name="x">A vector of height given by <paramref name="m" />.</param>
		/// <param name="xOffset">Offset of the first element of <paramref name="x"/> to assume.</param>
		/// <param name="incx">Specifies the increment for the elements of <paramref name="x" />.</param>
		/// <param name="y">An array of elements denoting the values of the vector <c>y</c>.
		/// A vector of height given by <paramref name="m" />.</param>
		/// <param name="yOffset">Offset of the first element of <paramref name="y"/> to assume.</param>
		/// <param name="incy">Specifies the increment for the elements of <paramref name="y" />.</param>
		public abstract void Zcscsv(TransposeOperation transA, int m, DoubleComplex alpha, MatrixStructure structure,
			MatrixTriangle triangleMode, MatrixDiagonal diagonalMode, DoubleComplex[] a, int[] aRows,
			int[] aPointerB, int[] aPointerE, DoubleComplex[] x, int xOffset, int incx, DoubleComplex[] y, int yOffset, int incy);

		/// <summary>
		/// Computes the sum of the product of a complex sparse matrix and a complex matrix.
		/// </summary>
		/// <param name="transA">How the matrix is to be used.</param>
		/// <param name="m">The number of rows of the matrix <paramref name="a"/>.</param>
		/// <param name="n">the number of columns of the matrix <c>C</c>.</param>
		/// <param name="k"><para>When <paramref name="structure" /> is <see cref="MatrixStructure.General" />,
		/// the number of columns of <paramref name="a"/>, and when <em>trans</em> is 'N' or 'n', the number
		/// of rows of <paramref name="b"/>.</para>
		/// <para>When <paramref name="structure" /> is <see cref="MatrixStructure.Triangular" />,
		/// specifies the triplet of lower diagonal, main diagonal and upper diagonal values:
		/// 0 is the upper triangle, 1 is the main diagonal and 2 is the lower triangle.</para></param>
		/// <param name="alpha">Specifies the scalar alpha.</param>
		/// <param name="structure">The structure of the matrix.</param>
		/// <param name="triangleMode">Specifies parameters of the matrix that are unreferenced
		/// in the LAPACK routine.</param>
		/// <param name="diagonalMode">Specifies parameters of the matrix that are unreferenced
		/// in the LAPACK routine.</param>
		/// <param name="a">An array containing the values of the non-zero elements of
		/// matrix <paramref name="a"/> stored row by row.</param>
		/// <param name="aRows">An array containing the column indices adjusted for the base, that is
		/// <c>a[aRows[i]]</c> equals the value of the element in column <c>aRows[i]</c> of
		/// the current row.</param>
		/// <param name="aPointerB">An array such that <c>aPointerB[i]</c> specifies the index in
		/// <paramref name="a"/> of the first non-zero element of row <c>i</c> and <c>m</c> = the
		/// length of this array.</param>
		/// <param name="aPointerE">An array such that <c>aPointerE[i]</c> specifies (<c>aRows[aPointerE[i]-1]</c>)
		/// where <c>aPointerE[i]</c> is the index in <paramref name="a"/> of the first non-zero element beyond
		/// row <c>i</c> and <c>aPointerE[aPointerE.Length-1]</c> = <em>nnz</em> + 1.
		/// </param>
		/// <param name="b">The <paramref name="k" />-by-<paramref name="n" /> matrix <c>B</c>.</param>
		/// <param name="bOffset">Offset of the first element of <paramref name="b"/> to assume.</param>
		/// <param name="ldb">The leading dimension of matrix <paramref name="b" />.</param>
		/// <param name="beta">Specifies the scalar beta.</param>
		/// <param name="c">The <paramref name="m" />-by-<paramref name="n" /> matrix <c>C</c>.</param>
		/// <param name="cOffset">Offset of the first element of <paramref name="c"/> to assume.</param>
		/// <param name="ldc">The leading dimension of matrix <paramref name="c" />.</param>
		public abstract void Zcscmm(TransposeOperation transA, int m, int n, int k, DoubleComplex alpha,
			MatrixStructure structure, MatrixTriangle triangleMode, MatrixDiagonal diagonalMode,
			DoubleComplex[] a, int[] aRows, int[] aPointerB, int[] aPointerE,
			DoubleComplex[] b, int bOffset, int ldb, DoubleComplex beta, DoubleComplex[] c, int cOffset, int ldc);
	}
}
