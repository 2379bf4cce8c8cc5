namespace Extreme.Mathematics.LinearAlgebra.BlasInterface
{
	/// <summary>
	/// Provides an abstraction of BLAS Level 3 routines.
	/// </summary>
	/// <remarks>
	/// <para>
	/// The Basic Linear Algebra Subprograms (BLAS) Level 3 routines deal
	/// with matrix-matrix operations.
	/// </para>
	/// </remarks>
	public abstract class BlasLevel3
	{
		/// <summary>
		/// Computes the product of two matrices.
		/// </summary>
		/// <param name="transA">Specifies operation on <c>a</c>.</param>
		/// <param name="transB">Specifies operation on <c>b</c>.</param>
		/// <param name="m">Row count of <c>a</c> and <c>c</c>.</param>
		/// <param name="n">Column count of <c>b</c> and <c>c</c>.</param>
		/// <param name="k">Column count of <c>a</c> and row count of <c>b</c>.</param>
		/// <param name="alpha">Scalar multiplier for matrix product.</param>
		/// <param name="a">The matrix <c>A</c>.</param>
		/// <param name="aOffset">Offset in <c>a</c>.</param>
		/// <param name="lda">Leading dimension of <c>a</c>.</param>
		/// <param name="b">The matrix <c>B</c>.</param>
		/// <param name="bOffset">Offset in <c>b</c>.</param>
		/// <param name="ldb">Leading dimension of <c>b</c>.</param>
		/// <param name="beta">Scalar multiplier for <c>c</c>.</param>
		/// <param name="c">The matrix <c>C</c>.</param>
		/// <param name="cOffset">Offset in <c>c</c>.</param>
		/// <param name="ldc">Leading dimension of <c>c</c>.</param>
		/// <remarks>
		/// <para>
		/// The product matrix is defined as
		/// <c>C = beta * C + alpha * op(A) * op(B)</c>, where
		/// <c>op</c> indicates a transformation by <c>transA</c>
		/// and <c>transB</c>.
		/// </para>
		/// <para>
		/// <c>op (A)</c> is an <c>m</c> by <c>k</c> matrix, <c>op (B)</c> is a <c>k</c>
		/// by <c>n</c> matrix and <c>C</c> is an <c>m</c> by <c>n</c> matrix.
		/// </para>
		/// </remarks>
		public abstract void Dgemm(TransposeOperation transA, TransposeOperation transB, int m, int n, int k, double alpha, double[] a, int aOffset, int lda, double[] b, int bOffset, int ldb, double beta, double[] c, int cOffset, int ldc);
		/// <summary>
		/// Computes the product of two symmetric matrices.
		/// </summary>
		/// <param name="side">Matrix <c>A</c> appears on the left or right.</param>
		/// <param name="triangleMode">Specifies which triangle is to be referenced.</param>
		/// <param name="m">Row count of <c>b</c> and <c>c</c>.</param>
		/// <param name="n">Column count of <c>b</c> and <c>c</c>.</param>
		/// <param name="alpha">Scalar multiplier for matrix product.</param>
		/// <param name="a">The matrix <c>A</c>.</param>
		/// <param name="aOffset">Offset in <c>a</c>.</param>
		/// <param name="lda">Leading dimension of <c>a</c>.</param>
		/// <param name="b">The matrix <c>B</c>.</param>
		/// <param name="bOffset">Offset in <c>b</c>.</param>
		/// <param name="ldb">Leading dimension of <c>b</c>.</param>
		/// <param name="beta">Scalar multiplier for <c>c</c>.</param>
		/// <param name="c">The matrix <c>C</c>.</param>
		/// <param name="cOffset">Offset in <c>c</c>.</param>
		/// <param name="ldc">Leading dimension of <c>c</c>.</param>
		/// <remarks>
		/// <para>
		/// The product of two symmetric matrices is defined besides an optional
		/// multiplication by two scalars
		/// <c>C = beta * C + alpha * A * B,</c> (for <c>side == 'L'</c> or
		/// <c>C = beta * C + alpha * B * A,</c> (for <c>side == 'R'</c>.
		/// </para>
		/// <para>
		/// <c>A</c> is a symmetric <c>m</c> by <c>m</c> matrix or a symmetric
		/// <c>n</c> by <c>n</c> matrix, <c>B</c> and <c>C</c> are <c>m</c> by
		/// <c>n</c> matrices.
		/// </para>
		/// </remarks>
		public abstract void Dsymm(MatrixOperationSide side, MatrixTriangleMode triangleMode, int m, int n, double alpha, double[] a, int aOffset, int lda, double[] b, int bOffset, int ldb, double beta, double[] c, int cOffset, int ldc);
		/// <summary>
		/// Computes the product of two triangular matrices.
		/// </summary>
		/// <param name="side">Matrix <c>A</c> appears on the left or right.</param>
		/// <param name="triangleMode">Specifies which triangle is to be referenced.</param>
		/// <param name="transA">Specifies operation on <c>a</c>.</param>
		/// <param name="diag">Elements of <c>a</c>'s main diagonal should be considered one or not.</param>
		/// <param name="m">Row count of <c>b</c>.</param>
		/// <param name="n">Column count of <c>b</c>.</param>
		/// <param name="alpha">Scalar multiplier for matrix product.</param>
		/// <param name="a">The matrix <c>A</c>.</param>
		/// <param name="aOffset">Offset in <c>a</c>.</param>
		/// <param name="lda">Leading dimension of <c>a</c>.</param>
		/// <param name="b">The matrix <c>B</c>.</param>
		/// <param name="bOffset">Offset in <c>b</c>.</param>
		/// <param name="ldb">Leading dimension of <c>b</c>.</param>
		/// <remarks>
		/// <para>
		/// The product of two triangular matrices is defined besides an optional
		/// multiplication by a scalar
		/// <c>B = alpha * op(A) * B,</c> (for <c>side == 'L'</c> or
		/// <c>B = alpha * B * op(A),</c> (for <c>side == 'R'</c>.
		/// </para>
		/// <para>
		/// <c>A</c> is a triangular <c>m</c> by <c>m</c> matrix or a triangular
		/// <c>n</c> by <c>n</c> matrix and <c>B</c> is an <c>m</c> by <c>n</c>
		/// matrix.
		/// </para>
		/// </remarks>
		public abstract void Dtrmm(MatrixOperationSide side, MatrixTriangleMode triangleMode, TransposeOperation transA, MatrixDiagonalMode diag, int m, int n, double alpha, double[] a, int aOffset, int lda, double[] b, int bOffset, int ldb);
		/// <summary>
		/// Solves a triangular system of equations, where the coefficient matrix
		/// has multiple right hand sides.
		/// </summary>
		/// <param name="side">Matrix <c>A</c> appears on the left or right.</param>
		/// <param name="triangleMode">Specifies which triangle is to be referenced.</param>
		/// <param name="transA">Specifies operation on <c>a</c>.</param>
		/// <param name="diag">Elements of <c>a</c>'s main diagonal should be considered one or not.</param>
		/// <param name="m">Row count of <c>b</c>.</param>
		/// <param name="n">Column count of <c>b</c>.</param>
		/// <param name="alpha">Scalar multiplier for right hand sides.</param>
		/// <param name="a">The coefficient matrix <c>a</c>.</param>
		/// <param name="aOffset">Offset in <c>a</c>.</param>
		/// <param name="lda">Leading dimension of <c>a</c>.</param>
		/// <param name="b">The right hand sides <c>b</c>.</param>
		/// <param name="bOffset">Offset in <c>b</c>.</param>
		/// <param name="ldb">Leading dimension of <c>b</c>.</param>
		/// <remarks>
		/// <para>
		/// The solved triangular system of equations is defined besides an
		/// optional multiplication of <c>B</c> by a scalar
		/// <c>B = alpha * inv(op(A)) * B,</c> (for <c>side == 'L'</c> or
		/// <c>B = alpha * B * inv(op(A)),</c> (for <c>side == 'R'</c>.
		/// </para>
		/// <para>
		/// <c>A</c> is a triangular <c>m</c> by <c>m</c> matrix or a triangular
		/// <c>n</c> by <c>n</c> matrix and <c>B</c> is an <c>m</c> by <c>n</c>
		/// matrix.
		/// </para>
		/// </remarks>
		public abstract void Dtrsm(MatrixOperationSide side, MatrixTriangleMode triangleMode, TransposeOperation transA, MatrixDiagonalMode diag, int m, int n, double alpha, double[] a, int aOffset, int lda, double[] b, int bOffset, int ldb);
		/// <summary>
		/// Performs a symmetric rank-k update of matrix.
		/// </summary>
		/// <param name="triangleMode">Specifies which triangle is to be referenced.</param>
		/// <param name="trans">Specifies operation on <c>a</c>.</param>
		/// <param name="n">Order of <c>c</c>.</param>
		/// <param name="k">Column count of <c>op (A)</c>.</param>
		/// <param name="alpha">Scalar multiplier for rank-k update.</param>
		/// <param name="a">The matrix <c>A</c>.</param>
		/// <param name="aOffset">Offset in <c>a</c>.</param>
		/// <param name="lda">Leading dimension of <c>a</c>.</param>
		/// <param name="beta">Scalar multiplier for <c>c</c>.</param>
		/// <param name="c">The matrix <c>C</c>.</param>
		/// <param name="cOffset">Offset in <c>c</c>.</param>
		/// <param name="ldc">Leading dimension of <c>c</c>.</param>
		/// <remarks>
		/// <para>
		/// The symmetric rank-k update of matrix is defined besides an optional
		/// multiplication of <c>C</c> by a scalar
		/// <c>C = beta * C + alpha * A * trans (A),</c> (for no transposition of <c>A</c>) or
		/// <c>C = beta * C + alpha * trans (A) * A,</c> (for transposition of <c>A</c>).
		/// </para>
		/// <para>
		/// <c>A</c> is an <c>n</c> by <c>k</c> matrix, or a <c>k</c> by <c>n</c>
		/// matrix, <c>C</c> is a symmetric <c>n</c> by <c>n</c> matrix.
		/// </para>
		/// </remarks>
		public abstract void Dsyrk(MatrixTriangleMode triangleMode, TransposeOperation trans, int n, int k, double alpha, double[] a, int aOffset, int lda, double beta, double[] c, int cOffset, int ldc);
		/// <summary>
		/// Performs a symmetric rank-2k update of matrix.
		/// </summary>
		/// <param name="triangleMode">Specifies which triangle is to be referenced.</param>
		/// <param name="trans">Specifies operation on <c>a</c> and <c>b</c>.</param>
		/// <param name="n">Order of <c>c</c>.</param>
		/// <param name="k">Column count of <c>op (A)</c> and <c>op (B)</c>.</param>
		/// <param name="alpha">Scalar multiplier for rank-2k update.</param>
		/// <param name="a">The matrix <c>A</c>.</param>
		/// <param name="aOffset">Offset in <c>a</c>.</param>
		/// <param name="lda">Leading dimension of <c>a</c>.</param>
		/// <param name="b">The matrix <c>B</c>.</param>
		/// <param name="bOffset">Offset in <c>b</c>.</param>
		/// <param name="ldb">Leading dimension of <c>b</c>.</param>
		/// <param name="beta">Scalar multiplier for <c>c</c>.</param>
		/// <param name="c">The matrix <c>C</c>.</param>
		/// <param name="cOffset">Offset in <c>c</c>.</param>
		/// <param name="ldc">Leading dimension of <c>c</c>.</param>
		/// <remarks>
		/// <para>
		/// The symmetric rank-2k update of matrix is defined besides an optional
		/// multiplication of <c>C</c> by a scalar
		/// <c>C = beta * C + alpha * A * trans (B) + alpha * B * trans (A),</c> (for no transposition) or
		/// <c>C = beta * C + alpha * trans (A) * B + alpha * trans (B) * A,</c> (for transposition).
		/// </para>
		/// <para>
		/// <c>A</c> and <c>B</c> are <c>n</c> by <c>k</c> matrices, or <c>k</c> by <c>n</c>
		/// matrices, <c>C</c> is a symmetric <c>n</c> by <c>n</c> matrix.
		/// </para>
		/// </remarks>
		public abstract void Dsyr2k(MatrixTriangleMode triangleMode, TransposeOperation trans, int n, int k, double alpha, double[] a, int aOffset, int lda, double[] b, int bOffset, int ldb, double beta, double[] c, int cOffset, int ldc);
	}
}
