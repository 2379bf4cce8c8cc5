using System;
using Extreme;

namespace Extreme.Mathematics.LinearAlgebra.Complex.BlasInterface {
    /// <summary>
    /// Provides access to functions that perform vector-matrix and 
    /// matrix-vector operations on complex data.
    /// </summary>
    /// 
    /// <remarks>
    /// This class is provided by the <see cref="BlasProvider"/> class.
    /// </remarks>
    /// 
    public abstract class ComplexBlasLevel2 {
        /// <summary>
        /// Computes <c>y = alpha * op( A ) * x + beta * y</c>.
        /// </summary>
        /// 
        /// <param name="transA">Specifies whether to use <c>A</c>, <c>A'</c> or the conjugate transpose
        /// of <c>A</c>.</param>
        /// <param name="m">Order of the matrix <c>A</c>.</param>
        /// <param name="n">Order of the matrix <c>A</c>.</param>
        /// <param name="alpha">Leading coefficient.</param>
        /// <param name="a">Matrix <c>A</c>.</param>
        /// <param name="aOffset">Starting index of the array containing the elements of <c>a</c>
        /// used in the computation.</param>
        /// <param name="lda">Leading dimension of <c>A</c> as declared in the calling (sub)program.</param>
        /// <param name="x">Vector <c>x</c>.</param>
        /// <param name="xOffset">Starting index used in the the computations.</param>
        /// <param name="incx">Stride in <c>x</c> used in the computations.</param>
        /// <param name="beta">Leading coefficient.</param>
        /// <param name="y">Vector <c>y</c>.</param>
        /// <param name="yOffset">Starting index used in the the computations.</param>
        /// <param name="incy">Stride in <c>y</c> used in the computations.</param>
        /// 
        public abstract void Zgemv(TransposeOperation transA, int m, int n, DoubleComplex alpha, DoubleComplex[] a, int aOffset, int lda, DoubleComplex[] x,
          int xOffset, int incx, DoubleComplex beta, DoubleComplex[] y, int yOffset, int incy);

        /// <summary>
        /// Computes <c>x := op( A ) * x</c>.
        /// </summary>
        /// 
        /// <param name="triangleMode">A value specifying whether to use the
        /// upper (<c>MatrixTriangleMode.Upper</c>) or lower (<c>MatrixTriangleMode.Lower</c>) triangle
        /// of <c>A</c>.</param>
        /// <param name="transA">Specifies whether to use <c>A</c>, <c>A'</c> or the conjugate transpose
        /// of <c>A</c>.</param>
        /// <param name="diag">A value specifying whether or not the main diagonal elements are unity 
        /// <c>(MatrixDiagonalMode.Unit)</c>, or not <c>(MatrixDiagonalMode.NonUnit)</c>.</param>
        /// <param name="n">Order of the matrix <c>A</c>.</param>
        /// <param name="a">The matrix <c>A</c>.</param>
        /// <param name="aOffset">Starting index of the array containing the elements of <c>a</c>
        /// used in the computation.</param>
        /// <param name="lda">Leading dimension of <c>A</c> as declared in the calling (sub)program.</param>
        /// <param name="x">Vector <c>x</c>.</param>
        /// <param name="xOffset">Starting index used in the computations.</param>
        /// <param name="incx">Stride in <c>x</c> used in the computations.</param>
        /// 
        public abstract void Ztrmv(MatrixTriangleMode triangleMode, TransposeOperation transA, MatrixDiagonalMode diag, int n, DoubleComplex[] a, int aOffset,
          int lda, DoubleComplex[] x, int xOffset, int incx);

        /// <summary>
        /// Solves <c>op(A)x = b</c> for <c>x</c>.
        /// </summary>
        /// 
        /// <param name="triangleMode">A value specifying whether to use the
        /// upper (<c>MatrixTriangleMode.Upper</c>) or lower (<c>MatrixTriangleMode.Lower</c>) triangle
        /// of <c>A</c>.</param>
        /// <param name="transA">Specifies whether to use <c>A</c>, <c>A'</c> or the conjugate transpose
        /// of <c>A</c>.</param>
        /// <param name="diag">A value specifying whether or not the main diagonal elements are unity 
        /// <c>(MatrixDiagonalMode.Unit)</c>, or not <c>(MatrixDiagonalMode.NonUnit)</c>.</param>
        /// <param name="n">Order of the matrix <c>A</c>.</param>
        /// <param name="a">Matrix <c>A</c>.</param>
        /// <param name="aOffset">Starting index of the array containing the elements of <c>a</c>
        /// used in the computation.</param>
        /// <param name="lda">Leading dimension of <c>A</c> as declared in the calling (sub)program.</param>
        /// <param name="x">Vector <c>x</c>.</param>
        /// <param name="xOffset">Starting index used in the computations.</param>
        /// <param name="incx">Stride in <c>x</c> used in the computations.</param>
        /// 
        public abstract void Ztrsv(MatrixTriangleMode triangleMode, TransposeOperation transA, MatrixDiagonalMode diag, int n, DoubleComplex[] a, int aOffset,
          int lda, DoubleComplex[] x, int xOffset, int incx);

        /// <summary>
        /// Computes <c>y := alpha * A * x + beta * y</c>.
        /// </summary>
        /// <param name="triangleMode">A value specifying whether to use the
        /// upper (<c>MatrixTriangleMode.Upper</c>) or lower (<c>MatrixTriangleMode.Lower</c>) triangle
        /// of <c>A</c>.</param>
        /// <param name="n">Order of the matrix <c>A</c>.</param>
        /// <param name="alpha">Leading coefficient.</param>
        /// <param name="a">Matrix <c>A</c>.</param>
        /// <param name="aOffset">Starting index of the array containing the elements of <c>a</c>
        /// used in the computation.</param>
        /// <param name="lda">Leading dimension of <c>A</c> as declared in the calling (sub)program.</param>
        /// <param name="x">Vector <c>x</c>.</param>
        /// <param name="xOffset">Starting index used in the computations.</param>
        /// <param name="incx">Stride in <c>x</c> used in the computations.</param>
        /// <param name="beta">Leading coefficient.</param>
        /// <param name="y">Vector <c>y</c>.</param>
        /// <param name="yOffset">Starting index used in the computations.</param>
        /// <param name="incy">Stride in <c>y</c> used in the computations.</param>
        /// 
        public abstract void Zhemv(MatrixTriangleMode triangleMode, int n, DoubleComplex alpha, DoubleComplex[] a, int aOffset, int lda,
          DoubleComplex[] x, int xOffset, int incx, DoubleComplex beta, DoubleComplex[] y, int yOffset, int incy);

        /// <summary>
        /// Computes <c>A := alpha * x * y' + A</c>.
        /// </summary>
        /// 
        /// <param name="m">Number of rows in <c>A</c>.</param>
        /// <param name="n">Number of columns in <c>A</c>.</param>
        /// <param name="alpha">Leading coefficient.</param>
        /// <param name="x">Vector <c>x</c>.</param>
        /// <param name="xOffset">Starting index used in the computations.</param>
        /// <param name="incx">Stride in <c>x</c> used in the computations.</param>
        /// <param name="y">Vector <c>y</c>.</param>
        /// <param name="yOffset">Starting index used in the computations.</param>
        /// <param name="incy">Stride in <c>y</c> used in the computations.</param>
        /// <param name="a">Matrix <c>A</c>.</param>
        /// <param name="aOffset">Index of the first element of array <c>a</c> to use.</param>
        /// <param name="lda">The leading dimension of the matrix A. </param>
        /// 
        public abstract void Zgerc(int m, int n, DoubleComplex alpha, DoubleComplex[] x, int xOffset, int incx,
          DoubleComplex[] y, int yOffset, int incy, DoubleComplex[] a, int aOffset, int lda);

        /// <summary>
        /// Computes <c>A := alpha * x * y' + A</c>.
        /// </summary>
        /// 
        /// <param name="m">Number of rows in <c>A</c>.</param>
        /// <param name="n">Number of columns in <c>A</c>.</param>
        /// <param name="alpha">Leading coefficient.</param>
        /// <param name="x">Vector <c>x</c>.</param>
        /// <param name="xOffset">Starting index used in the computations.</param>
        /// <param name="incx">Stride in <c>x</c> used in the computations.</param>
        /// <param name="y">Vector <c>y</c>.</param>
        /// <param name="yOffset">Starting index used in the computations.</param>
        /// <param name="incy">Stride in <c>y</c> used in the computations.</param>
        /// <param name="a">Matrix <c>A</c>.</param>
        /// <param name="aOffset">Index of the first element of array <c>a</c> to use.</param>
        /// <param name="lda">The leading dimension of the matrix A. </param>
        /// 
        public abstract void Zgeru(int m, int n, DoubleComplex alpha, DoubleComplex[] x, int xOffset, int incx,
          DoubleComplex[] y, int yOffset, int incy, DoubleComplex[] a, int aOffset, int lda);

        /// <summary>
        /// Computes <c>A := alpha * x * x' + A</c> or <c>A := alpha * x' * x + A</c>.
        /// </summary>
        /// 
        /// <param name="triangleMode">A value specifying whether to use the
        /// upper (<c>MatrixTriangleMode.Upper</c>) or lower (<c>MatrixTriangleMode.Lower</c>) triangle
        /// of <c>A</c>.</param>
        /// <param name="n">Order of the matrix <c>A</c>.</param>
        /// <param name="alpha">Leading coefficient.</param>
        /// <param name="x">Vector <c>x</c>.</param>
        /// <param name="xOffset">Starting index used in the computations.</param>
        /// <param name="incx">Stride in <c>x</c> used in the computations.</param>
        /// <param name="a">Matrix <c>A</c>.</param>
        /// <param name="aOffset">Starting index of the array containing the elements of <c>a</c>
        /// used in the computation.</param>
        /// <param name="lda">Leading dimension of <c>A</c> as declared in the calling (sub)program.</param>
        /// 
        public abstract void Zher(MatrixTriangleMode triangleMode, int n, double alpha, DoubleComplex[] x, int xOffset, int incx,
          DoubleComplex[] a, int aOffset, int lda);

        /// <summary>
        /// Computes <c>A := alpha * x * y' + conjg(alpha) * y * x' + A</c> or
        /// <c>A := alpha * x' * y + conjg(alpha) * y' * x + A</c>.
        /// </summary>
        /// 
        /// <param name="triangleMode">A value specifying whether to use the
        /// upper (<c>MatrixTriangleMode.Upper</c>) or lower (<c>MatrixTriangleMode.Lower</c>) triangle
        /// of <c>A</c>.</param>
        /// <param name="n">Order of the matrix <c>A</c>.</param>
        /// <param name="alpha">Leading coefficient.</param>
        /// <param name="x">Vector <c>x</c>.</param>
        /// <param name="xOffset">Starting index used in the computations.</param>
        /// <param name="incx">Stride in <c>x</c> used in the computations.</param>
        /// <param name="y">Vector <c>y</c>.</param>
        /// <param name="yOffset">Starting index used in the computations.</param>
        /// <param name="incy">Stride in <c>y</c> used in the computations.</param>
        /// <param name="a">Matrix <c>A</c>.</param>
        /// <param name="aOffset">Starting index of the array containing the elements of <c>a</c>
        /// used in the computation.</param>
        /// <param name="lda">Leading dimension of <c>A</c> as declared in the calling (sub)program.</param>
        /// 
        public abstract void Zher2(MatrixTriangleMode triangleMode, int n, DoubleComplex alpha, DoubleComplex[] x, int xOffset, int incx,
          DoubleComplex[] y, int yOffset, int incy, DoubleComplex[] a, int aOffset, int lda);

        /// <summary>
        /// Constructs the blas level 2 interface.
        /// </summary>
        /// 
        protected ComplexBlasLevel2()
            : base() {
        }
    }
}
