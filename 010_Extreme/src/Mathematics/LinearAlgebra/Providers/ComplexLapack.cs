using System.Linq;

namespace Extreme.Mathematics.LinearAlgebra.Providers
{
	/// <summary>
	/// Provides an interface for the LAPACK implementation used for complex-valued matrices.
	/// </summary>
	public abstract class ComplexLapack
	{
		/// <summary>
		/// Computes an LU factorization of a general m-by-n matrix using partial pivoting with row
		/// interchanges.
		/// </summary>
		/// <param name="m">The number of rows of the matrix.</param>
		/// <param name="n">The number of columns of the matrix.</param>
		/// <param name="a">A complex matrix.</param>
		/// <param name="aOffset">Offset of the first element of <paramref name="a"/> to assume.</param>
		/// <param name="lda">Leading dimension of <paramref name="a"/>.</param>
		/// <param name="ipiv">Integer array indicating pivots.</param>
		/// <param name="info">Return code.</param>
		public abstract void Zgetrf(int m, int n, DoubleComplex[] a, int aOffset, int lda, int[] ipiv, out int info);

		/// <summary>
		/// Solves a general system of linear equations with multiple right hand sides using the
		/// results of a LU factorization.
		/// </summary>
		/// <param name="trans">The transpose operation to perform with <paramref name="a"/>.</param>
		/// <param name="n">The order of the matrices <paramref name="a"/> and <paramref name="b"/>.</param>
		/// <param name="nrhs">The number of right hand sides.</param>
		/// <param name="a">The matrix containing the LU factors as computed by <see cref="Zgetrf" />.</param>
		/// <param name="aOffset">Offset of the first element of <paramref name="a"/> to assume.</param>
		/// <param name="lda">Leading dimension of <paramref name="a"/>.</param>
		/// <param name="ipiv">Integer array containing the pivots as computed by
		/// <see cref="Zgetrf" />.</param>
		/// <param name="b">The matrix to store the solution in.</param>
		/// <param name="bOffset">Offset of the first element of <paramref name="b"/> to assume.</param>
		/// <param name="ldb">Leading dimension of <paramref name="b"/>.</param>
		/// <param name="info">Return code.</param>
		public abstract void Zgetrs(TransposeOperation trans, int n, int nrhs, DoubleComplex[] a, int aOffset,
			int lda, int[] ipiv, DoubleComplex[] b, int bOffset, int ldb, out int info);

		/// <summary>
		/// Computes the inverse of a matrix from the LU factorization as computed by
		/// <see cref="Zgetrf" />.
		/// </summary>
		/// <param name="n">The order of the matrix <paramref name="a"/>.</param>
		/// <param name="a">The LU factorization of the matrix to be inverted.</param>
		/// <param name="aOffset">Offset of the first element of <paramref name="a"/> to assume.</param>
		/// <param name="lda">Leading dimension of <paramref name="a"/>.</param>
		/// <param name="ipiv">Integer array containing the pivots as computed by
		/// <see cref="Zgetrf" />.</param>
		/// <param name="info">Return code.</param>
		public abstract void Zgetri(int n, DoubleComplex[] a, int aOffset, int lda, int[] ipiv, out int info);

		/// <summary>
		/// Estimates the reciprocal of the condition number of a general complex matrix using the LU
		/// factorization as computed by <see cref="Zgetrf" />.
		/// </summary>
		/// <param name="norm">The norm to use.</param>
		/// <param name="n">The order of the matrix <paramref name="a"/>.</param>
		/// <param name="a">The matrix to compute the condition number of.</param>
		/// <param name="aOffset">Offset of the first element of <paramref name="a"/> to assume.</param>
		/// <param name="lda">Leading dimension of <paramref name="a"/>.</param>
		/// <param name="anorm">The norm of the original matrix.</param>
		/// <param name="rcond">Where to store the estimated reciprocal of the condition number.</param>
		/// <param name="info">Return code.</param>
		public abstract void Zgecon(MatrixNorm norm, int n, DoubleComplex[] a, int aOffset, int lda,
			double anorm, out double rcond, out int info);

		/// <summary>
		/// Computes a QR factorization of a general m-by-n matrix using Householder transformations.
		/// </summary>
		/// <param name="m">The number of rows of the matrix <paramref name="a"/>.</param>
		/// <param name="n">The number of columns of the matrix <paramref name="a"/>.</param>
		/// <param name="a">The matrix to factor.</param>
		/// <param name="aOffset">Offset of the first element of <paramref name="a"/> to assume.</param>
		/// <param name="lda">Leading dimension of <paramref name="a"/>.</param>
		/// <param name="tau">Array to store the elementary reflector scaling factors in.</param>
		/// <param name="tauOffset">Offset of the first element of <paramref name="tau"/> to assume.</param>
		/// <param name="info">Return code.</param>
		public abstract void Zgeqrf(int m, int n, DoubleComplex[] a, int aOffset, int lda, DoubleComplex[] tau, int tauOffset, out int info);

		/// <summary>
		/// Mutliplies a general matrix by the matrix Q from a QR factorization computed by
		/// <see cref="Zgeqrf" />.
		/// </summary>
		/// <param name="side">Specifies whether to apply the matrix Q to the left or the right side of
		/// <paramref name="c"/>.</param>
		/// <param name="trans">Specifies wether to apply an operation on <paramref name="a"/> before
		/// this operation is performed.</param>
		/// <param name="m">The number of rows of the matrix <paramref name="c"/>.</param>
		/// <param name="n">The number of columns of the matrix <paramref name="c"/>.</param>
		/// <param name="k">The number of elementary reflectors whose product defines the matrix Q.
		/// <note type="caller">Must not be greater than the number <paramref name="m"/> of rows of
		/// <paramref name="c"/> if <paramref name="side"/> is
		/// <see cref="MatrixOperationSide.Left" />, or than <paramref name="n"/> if
		/// <paramref name="side"/> is <see cref="MatrixOperationSide.Right" />.</note></param>
		/// <param name="a">An array containing the elementary reflectors returned by
		/// <see cref="Zgeqrf" /> in the first column.</param>
		/// <param name="aOffset">Offset of the first element of <paramref name="a"/> to assume.</param>
		/// <param name="lda">Leading dimension of <paramref name="a"/>.</param>
		/// <param name="tau">An array containing the scalar factors of the elementary reflectors, as
		/// returned by <see cref="Zgeqrf" />.</param>
		/// <param name="tauOffset">Offset of the first element of <paramref name="tau"/> to assume.</param>
		/// <param name="c">An array containing the m-by-n matrix C, which is either overwritten by
		/// Q*C or Q'*C or C*Q' or C*Q.</param>
		/// <param name="cOffset">Offset of the first element of <paramref name="c"/> to assume.</param>
		/// <param name="ldc">The leading dimension of the <paramref name="c"/> matrix.</param>
		/// <param name="info">Return code.</param>
		public abstract void Zunmqr(MatrixOperationSide side, TransposeOperation trans,
			int m, int n, int k, DoubleComplex[] a, int aOffset, int lda, DoubleComplex[] tau, int tauOffset,
			DoubleComplex[] c, int cOffset, int ldc, out int info);

		/// <summary>
		/// Solves a system of linear equations with a triangular coefficient matrix with multiple
		/// right-hand sides.
		/// </summary>
		/// <param name="triangleMode">Specifies whether the matrix is upper or lower triangular.</param>
		/// <param name="trans">Specifies an operation to be applied on <paramref name="a"/> before
		/// performing this operation.
		/// </param>
		/// <param name="diag">Whether <paramref name="a"/> is unit triangular.</param>
		/// <param name="n">The order of the matrix <paramref name="a"/>.</param>
		/// <param name="nrhs">The number of right-hand sides (i.e., columns of the matrix
		/// <paramref name="b"/>).</param>
		/// <param name="a">The coefficient matrix.</param>
		/// <param name="aOffset">Offset of the first element of <paramref name="a"/> to assume.</param>
		/// <param name="lda">Leading dimension of <paramref name="a"/>.</param>
		/// <param name="b">The right hand side matrix. On exit, <paramref name="b" /> is
		/// overwritten by the solution.</param>
		/// <param name="bOffset">Offset of the first element of <paramref name="b"/> to assume.</param>
		/// <param name="ldb">Leading dimension of <paramref name="b"/>.</param>
		/// <param name="info">Return code.</param>
		public abstract void Ztrtrs(MatrixTriangle triangleMode, TransposeOperation trans, MatrixDiagonal diag,
			int n, int nrhs, DoubleComplex[] a, int aOffset, int lda, DoubleComplex[] b, int bOffset, int ldb,
			out int info);

		/// <summary>
		/// Computes the inverse of a complex upper or lower triangular matrix.
		/// </summary>
		/// <param name="triangleMode">Whether the matrix is upper or lower triangular.</param>
		/// <param name="diag">Whether the matrix is unit triangular.</param>
		/// <param name="n">The number of columns (and rows) of the matrix <paramref name="a"/>.</param>
		/// <param name="a">The triangular matrix to invert.</param>
		/// <param name="aOffset">Offset of the first element of <paramref name="a"/> to assume.</param>
		/// <param name="lda">Leading dimension of <paramref name="a"/>.</param>
		/// <param name="info">Return code.</param>
		public abstract void Ztrtri(MatrixTriangle triangleMode, MatrixDiagonal diag, int n,
			DoubleComplex[] a, int aOffset, int lda, out int info);

		/// <summary>
		/// Estimates the reciprocal of the condition number of a triangular matrix.
		/// </summary>
		/// <param name="norm">The type of norm to use.</param>
		/// <param name="triangleMode">Whether the matrix is upper or lower triangular.</param>
		/// <param name="diag">Whether the matrix is unit triangular.</param>
		/// <param name="n">The dimension of the matrix <paramref name="a"/>.</param>
		/// <param name="a">The matrix to compute the condition number of.</param>
		/// <param name="aOffset">Offset of the first element of <paramref name="a"/> to assume.</param>
		/// <param name="lda">Leading dimension of <paramref name="a"/>.</param>
		/// <param name="rcond">Place to store the estimated reciprocal of the condition number.</param>
		/// <param name="info">Return code.</param>
		public abstract void Ztrcon(MatrixNorm norm, MatrixTriangle triangleMode, MatrixDiagonal diag,
			int n, DoubleComplex[] a, int aOffset, int lda, out double rcond, out int info);

		/// <summary>
		/// Computes the Cholesky factorization of a double precision complex Hermitian
		/// positive definite matrix.
		/// </summary>
		/// <param name="triangleMode">If set to be upper, the upper half triangle of <paramref name="a"/>
		/// is stored; otherwise, the lower half.</param>
		/// <param name="n">The dimension of <paramref name="a"/>.</param>
		/// <param name="a">The Hermitian positive definite matrix to factor.</param>
		/// <param name="aOffset">Offset of the first element of <paramref name="a"/> to assume.</param>
		/// <param name="lda">Leading dimension of <paramref name="a"/>.</param>
		/// <param name="info">Return code.</param>
		public abstract void Zpotrf(MatrixTriangle triangleMode, int n, DoubleComplex[] a, int aOffset, int lda, out int info);

		/// <summary>
		/// Computes the inverse of a Hermitian positive definite matrix using the Cholesky
		/// factorization computed by <see cref="Zpotrf" />.
		/// </summary>
		/// <param name="triangleMode">If set to be upper, the upper half triangle of <paramref name="a"/>
		/// is stored; otherwise, the lower half.</param>
		/// <param name="n">The dimension of <paramref name="a"/>.</param>
		/// <param name="a">The Hermitian positive definite matrix to factor
		/// (from <see cref="Zpotrf" />).</param>
		/// <param name="aOffset">Offset of the first element of <paramref name="a"/> to assume.</param>
		/// <param name="lda">Leading dimension of <paramref name="a"/>.</param>
		/// <param name="info">Return code.</param>
		public abstract void Zpotri(MatrixTriangle triangleMode, int n, DoubleComplex[] a, int aOffset, int lda, out int info);

		/// <summary>
		/// Solves a system of linear equations with a Hermitian positive definite matrix by Cholesky
		/// factorization.
		/// </summary>
		/// <param name="triangleMode">If set to be upper, the upper half triangle of <paramref name="a"/>
		/// is stored; otherwise, the lower half.</param>
		/// <param name="n">The dimension of <paramref name="a"/>.</param>
		/// <param name="nrhs">The numer of right-hand sides in <paramref name="b"/>.</param>
		/// <param name="a">The factored coefficient matrix, as computed by <see cref="Zpotrf" />.</param>
		/// <param name="aOffset">Offset of the first element of <paramref name="a"/> to assume.</param>
		/// <param name="lda">Leading dimension of <paramref name="a"/>.</param>
		/// <param name="b">A matrix containing the right hand sides. Is overwritten with the solution.</param>
		/// <param name="bOffset">Offset of the first element of <paramref name="b"/> to assume.</param>
		/// <param name="ldb">Leading dimension of <paramref name="b"/>.</param>
		/// <param name="info">Return code.</param>
		public abstract void Zpotrs(MatrixTriangle triangleMode, int n, int nrhs,
			DoubleComplex[] a, int aOffset, int lda, DoubleComplex[] b, int bOffset, int ldb, out int info);

		/// <summary>
		/// Estimates the reciprocal of the condition number of a complex Hermitian positive definite
		/// matrix using the Cholesky factorization as computed by <see cref="Zpotrf" />.
		/// </summary>
		/// <param name="triangleMode">If set to be upper, the upper half triangle of <paramref name="a"/>
		/// is stored; otherwise, the lower half.</param>
		/// <param name="n">The dimension of <paramref name="a"/>.</param>
		/// <param name="a">The Hermitian positive definite matrix to factor (as computed by
		/// <see cref="Zpotrf" />).</param>
		/// <param name="aOffset">Offset of the first element of <paramref name="a"/> to assume.</param>
		/// <param name="lda">Leading dimension of <paramref name="a"/>.</param>
		/// <param name="aNorm">The 1-norm of the original matrix.</param>
		/// <param name="rcond">The estimated reciprocal condition number.</param>
		/// <param name="info">Return code.</param>
		public abstract void Zpocon(MatrixTriangle triangleMode, int n, DoubleComplex[] a, int aOffset,
			int lda, double aNorm, out double rcond, out int info);

		/// <summary>
		/// Computes the singular value decomposition (SVD) of a complex M-by-N matrix A, optionally
		/// computing the left and right singular vectors. If singular vectors are desired, it uses
		/// a divide-and-conquer method and may thus be faster than comparable methods
		/// </summary>
		/// <param name="jobz">Options for computing singular vectors:
		/// <list type="table">
		/// <listheader>
		/// <term>Value</term>
		/// <description>Description</description>
		/// </listheader>
		/// <item>
		/// <term>A</term>
		/// <description>all M columns of <paramref name="u"/> and all N rows of
		/// <paramref name="vt"/> are returned in their respective output arrays.</description>
		/// </item>
		/// <item>
		/// <term>O</term>
		/// <description>returns the first <em>min(m,n)</em> columns of <paramref name="u"/> and
		/// rows of <paramref name="vt"/> in their respective arrays, overwriting the contents of
		/// <paramref name="a" />.</description>
		/// </item>
		/// <item>
		/// <term>S</term>
		/// <description>returns the first <em>min(m,n)</em> columns of <paramref name="u"/> and
		/// rows of <paramref name="vt"/> in their respective arrays.</description>
		/// </item>
		/// <item>
		/// <term>N</term>
		/// <description>no singular vectors are computed.</description>
		/// </item>
		/// </list>
		/// </param>
		/// <param name="m">The number of rows of the matrix A. <c>M</c> &gt;= 0.</param>
		/// <param name="n">The number of columns of the matrix A. <c>N</c> &gt;= 0.</param>
		/// <param name="a">The M-by-N matrix A. On exit, the contents of this array is overwritten.</param>
		/// <param name="aOffset">The offset of the data in <paramref name="a" /> to be used.</param>
		/// <param name="lda">The leading dimension of <paramref name="a" />.</param>
		/// <param name="s">The array which is to contain the min(<c>M</c>,<c>N</c>) singular values of
		/// A in descending order.</param>
		/// <param name="u">Contains the M-by-M unitary matrix U, if requested.</param>
		/// <param name="ldu">The leading dimension of <paramref name="u" />.</param>
		/// <param name="vt">Contains the N-by-N unitary matrix V<sup>H</sup>, or the first
		/// min(<c>M</c>,<c>N</c>) columns of V<sup>H</sup>, again depending on whether and what kinds
		/// of singular vectors were requested.</param>
		/// <param name="ldvt">The leading dimension of <paramref name="vt" />.</param>
		/// <param name="info">Whether the computation succeeded; 0 if it did, otherwise &lt; 0.</param>
		public abstract void Zgesdd(char jobz, int m, int n, DoubleComplex[] a, int aOffset, int lda,
			double[] s, DoubleComplex[] u, int ldu, DoubleComplex[] vt, int ldvt, out int info);

		/// <summary>
		/// Initializes a new instance.
		/// </summary>
		protected ComplexLapack() { }

		/// <summary>
		/// Copies all or part of an m-by-n column-major matrix from a into b. Each array is read
		/// with its own leading dimension and offset, so either can be a sub-block of a larger
		/// array. Element (row, column) sits at row + column * ld + offset; with lda = 5 and
		/// aOffset = 2, element (1, 3) is a[1 + 15 + 2] = a[18]. Only the selected triangle is
		/// written, and every other element of b keeps its previous value. When m or n is zero or
		/// negative, nothing is copied. Neither array is checked for null or length, so a bad
		/// offset or leading dimension surfaces as an index exception partway through the copy.
		/// </summary>
		public virtual void Zlacpy(MatrixTriangle uplo, int m, int n, DoubleComplex[] a, int aOffset,
			int lda, DoubleComplex[] b, int bOffset, int ldb)
		{
			// The row counter is shared by all three branches and is reset by each inner loop, so
			// no value carries over between columns.
			int rowIndex = 0;

			// Upper, Lower and any other value of uplo select three separate copy patterns. Any
			// value that is neither Upper nor Lower copies the whole matrix.
			if (uplo == MatrixTriangle.Upper)
			{
				// For the upper triangle, column j takes rows 0 through j, including the diagonal.
				for (int columnIndex = 0; columnIndex < n; columnIndex++)
				{
					// The bound min(j + 1, m) keeps the copy inside the matrix when there are more
					// columns than rows. With m = 3 and n = 5, columns 3 and 4 still copy only
					// rows 0 to 2.
					for (rowIndex = 0; rowIndex < System.Math.Min(columnIndex + 1, m); rowIndex++)
					{
						// The source and destination index are built the same way, so a and b must
						// use the same element layout even when their leading dimensions differ.
						b[rowIndex + columnIndex * ldb + bOffset] = a[rowIndex + columnIndex * lda + aOffset];
					}
				}
			}
			else if (uplo == MatrixTriangle.Lower)
			{
				// For the lower triangle, column j takes rows j through m - 1, including the
				// diagonal.
				for (int columnIndex = 0; columnIndex < n; columnIndex++)
				{
					// Once j reaches m, this loop starts past the last row. With m = 3 and n = 5,
					// columns 3 and 4 copy nothing.
					for (rowIndex = columnIndex; rowIndex < m; rowIndex++)
					{
						b[rowIndex + columnIndex * ldb + bOffset] = a[rowIndex + columnIndex * lda + aOffset];
					}
				}
			}
			else
			{
				// This is the full copy: every row of every column, in column order.
				for (int columnIndex = 0; columnIndex < n; columnIndex++)
				{
					for (rowIndex = 0; rowIndex < m; rowIndex++)
					{
						b[rowIndex + columnIndex * ldb + bOffset] = a[rowIndex + columnIndex * lda + aOffset];
					}
				}
			}
		}
	}
}
