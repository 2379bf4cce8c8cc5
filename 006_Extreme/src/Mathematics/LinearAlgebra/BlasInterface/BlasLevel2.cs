/*
 * Declares the level-2 BLAS operations (matrix-vector products, rank-1 and rank-2 updates, and
 * triangular multiplies and solves) as abstract methods, so a concrete subclass supplies the
 * actual computation. Each matrix is passed as a flat double array with a starting offset and a
 * leading dimension lda. Each vector is passed as an array, an offset and a stride. This lets
 * callers work on sub-blocks and strided views of larger arrays without first copying them out.
 */
namespace Extreme.Mathematics.LinearAlgebra.BlasInterface {
	public abstract class BlasLevel2 {
		/// <summary>
		/// Computes y = alpha*op(A)*x + beta*y, where A is m by n and op(A) is A or its transpose
		/// as chosen by transA. y is overwritten in place.
		/// </summary>
		public abstract void Dgemv(TransposeOperation transA, int m, int n, double alpha, double[] a, int aOffset, int lda, double[] x, int xOffset, int incx, double beta, double[] y, int yOffset, int incy);

		public abstract void Dtrmv(MatrixTriangleMode triangleMode, TransposeOperation transA, MatrixDiagonalMode diag, int n, double[] a, int aOffset, int lda, double[] x, int xOffset, int incx);

		/// <summary>
		/// Solves op(A)*x = b for triangular A, reading b from x and writing the solution back into
		/// x.
		/// </summary>
		public abstract void Dtrsv(MatrixTriangleMode triangleMode, TransposeOperation transA, MatrixDiagonalMode diag, int n, double[] a, int aOffset, int lda, double[] x, int xOffset, int incx);

		public abstract void Dsymv(MatrixTriangleMode triangleMode, int n, double alpha, double[] a, int aOffset, int lda, double[] x, int xOffset, int incx, double beta, double[] y, int yOffset, int incy);

		public abstract void Dger(int m, int n, double alpha, double[] x, int xOffset, int incx, double[] y, int yOffset, int incy, double[] a, int aOffset, int lda);

		public abstract void Dsyr(MatrixTriangleMode triangleMode, int n, double alpha, double[] x, int xOffset, int incx, double[] a, int aOffset, int lda);

		public abstract void Dsyr2(MatrixTriangleMode triangleMode, int n, double alpha, double[] x, int xOffset, int incx, double[] y, int yOffset, int incy, double[] a, int aOffset, int lda);

		/// <summary>
		/// Banded form of Dgemv, where kl and ku are the numbers of sub- and superdiagonals held in
		/// the band storage of a.
		/// </summary>
		public abstract void Dgbmv(TransposeOperation transA, int m, int n, int kl, int ku, double alpha, double[] a, int aOffset, int lda, double[] x, int xOffset, int incx, double beta, double[] y, int yOffset, int incy);

		public abstract void Dsbmv(MatrixTriangleMode triangleMode, int n, int k, double alpha, double[] a, int aOffset, int lda, double[] x, int xOffset, int incx, double beta, double[] y, int yOffset, int incy);

		public abstract void Dtbmv(MatrixTriangleMode triangleMode, TransposeOperation transA, MatrixDiagonalMode diag, int n, int k, double[] a, int aOffset, int lda, double[] x, int xOffset, int incx);

		public abstract void Dtbsv(MatrixTriangleMode triangleMode, TransposeOperation transA, MatrixDiagonalMode diag, int n, int k, double[] a, int aOffset, int lda, double[] x, int xOffset, int incx);
	}
}
