/*
 * Implements the complex half of LinearAlgebraOperations<T>, so one instance serves as both
 * ILinearAlgebraOperations<T> and ILinearAlgebraOperations<Complex<T>>. Only copy, swap and the
 * complex Givens rotation have real bodies here; most complex routines are abstract, and norms are
 * declared returning the real type T. Explicit interface implementations adapt those real results
 * into Complex<T>. They also map the complex interface's symmetric, Hermitian and rotation calls
 * onto the matrix-level routines, often passing only the real parts of scalar arguments. The
 * explicit real-interface members make calls through ILinearAlgebraOperations<T> forward to the
 * plain symmetric and dot-product routines.
 */
using System;

using Extreme.Collections;
using Extreme.Providers;

namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    /// <remarks/>
    [CLSCompliant(false)]
    public abstract partial class LinearAlgebraOperations<T> : ILinearAlgebraOperations<T>, IImplementation,
        IParallelized, ILinearAlgebraOperations<Complex<T>>
    {
        /// <summary/>
        protected LinearAlgebraOperations()
        {
        }

        /// <summary/>
        public abstract T RealOneNorm(int n, ArraySlice<Complex<T>> zx);

        /// <summary/>
        public virtual void Copy(int n, ArraySlice<Complex<T>> zx, ArraySlice<Complex<T>> zy)
        {
            // Copies n complex elements from x to y with the same stride rules as the real Copy; y
            // is overwritten and n <= 0 does nothing.
            var i = 0;
            int ix = 0, iy = 0;

            var dx = zx.AsArray1D();
            var incx = zx.Stride;
            var dy = zy.AsArray1D();
            var incy = zy.Stride;

            if (n <= 0)
                return;

            // With unit strides the whole copy of n elements is handed to
            // VectorDataOperations<Complex<T>>.Copy instead of an unrolled loop.
            if (incx == 1 && incy == 1)
            {
                VectorDataOperations<Complex<T>>.Copy(n, zx, zy);
                i = n;
                return;
            }

            // Non-unit strides start from the far end of a negatively strided array. Example: n =
            // 3, incx = -1 reads indices 2, 1, 0.
            ix = 0;
            iy = 0;
            if (incx < 0)
                ix = (-n + 1) * incx;
            if (incy < 0)
                iy = (-n + 1) * incy;

            for (i = 0; i < n; ++i)
            {
                dy[iy] = dx[ix];
                ix += incx;
                iy += incy;
            }
        }

        /// <summary/>
        public abstract T TwoNorm(int n, ArraySlice<Complex<T>> x);

        /// <summary/>
        public abstract int AbsoluteMaxIndex(int n, ArraySlice<Complex<T>> zx);

        /// <summary/>
        public abstract void MultiplyAndAddInPlace(int n, Complex<T> za, ArraySlice<Complex<T>> zx,
            ArraySlice<Complex<T>> zy);

        /// <summary/>
        public virtual void CreateGivensRotation(ref Complex<T> ca, Complex<T> cb, out T c, out Complex<T> s)
        {
            // Builds a rotation with real cosine c and complex sine s so that ca is replaced by
            // the combined length of (ca, cb), carrying ca's phase. Both outputs are set to zero
            // first so every path assigns them.
            c = Operations<T>.Zero;
            s = Complex<T>.Zero;

            var alpha = Complex<T>.Zero;
            var norm = Operations<T>.Zero;
            var scale = Operations<T>.Zero;

            // When ca is zero, the rotation is a pure swap: c = 0, s = 1, and ca takes cb's value.
            if (Operations<T>.EqualTo(Complex<T>.Abs(ca), Operations<T>.Zero))
            {
                c = Operations<T>.Zero;
                s = Complex<T>.One;
                ca = cb;
            }
            else
            {
                // Both components are divided by scale = |ca| + |cb| before squaring so the
                // squares stay near 1, then the root is multiplied back. The norm equals
                // sqrt(|ca|^2 + |cb|^2). Example: ca = 3, cb = 4 gives scale 7 and norm 7 *
                // sqrt(9/49 + 16/49) = 5.
                scale = Operations<T>.Add(Complex<T>.Abs(ca), Complex<T>.Abs(cb));
                norm = Operations<T>.Multiply(scale, Operations<T>.Sqrt.Invoke(Operations<T>.Add(
                    Operations<T>.PowN.Invoke(Complex<T>.Abs(Operations<Complex<T>>.Divide(ca, (Complex<T>)scale)), 2),
                    Operations<T>.PowN.Invoke(Complex<T>.Abs(Operations<Complex<T>>.Divide(cb, (Complex<T>)scale)), 2))));
                // alpha = ca / |ca| is ca's unit phase. c = |ca| / norm is real and lies in (0,
                // 1]. Example: ca = 3, cb = 4 gives alpha = 1, c = 0.6, s = 0.8.
                alpha = Operations<Complex<T>>.Divide(ca, (Complex<T>)Complex<T>.Abs(ca));
                c = Operations<T>.Divide(Complex<T>.Abs(ca), norm);
                s = Operations<Complex<T>>.Divide(Operations<Complex<T>>.ConjugateMultiply.Invoke(cb, alpha),
                    (Complex<T>)norm);
                // The new ca keeps its original phase but has length norm, e.g. 5 in the 3, 4
                // example.
                ca = Operations<Complex<T>>.Multiply(alpha, (Complex<T>)norm);
            }
        }

        /// <summary/>
        public abstract T ComplexOneNorm(Complex<T> z);

        /// <summary/>
        public virtual void Swap(int n, ArraySlice<Complex<T>> zx, ArraySlice<Complex<T>> zy)
        {
            // Exchanges n complex elements of x and y in place, with the same stride rules as
            // Copy; n <= 0 does nothing.
            var temp = Complex<T>.Zero;
            var i = 0;
            int ix = 0, iy = 0;

            var dx = zx.AsArray1D();
            var incx = zx.Stride;
            var dy = zy.AsArray1D();
            var incy = zy.Stride;

            if (n <= 0)
                return;

            // With unit strides the whole exchange is delegated to
            // VectorDataOperations<Complex<T>>.Swap.
            if (incx == 1 && incy == 1)
            {
                VectorDataOperations<Complex<T>>.Swap(n, zx, zy);
                i = n;
                return;
            }

            ix = 0;
            iy = 0;
            if (incx < 0)
                ix = (-n + 1) * incx;
            if (incy < 0)
                iy = (-n + 1) * incy;

            for (i = 0; i < n; ++i)
            {
                temp = dx[ix];
                dx[ix] = dy[iy];
                dy[iy] = temp;
                ix += incx;
                iy += incy;
            }
        }

        /// <summary/>
        public abstract Complex<T> ConjugateDotProduct(int n, ArraySlice<Complex<T>> zx, ArraySlice<Complex<T>> zy);

        /// <summary/>
        public abstract Complex<T> DotProduct(int n, ArraySlice<Complex<T>> zx, ArraySlice<Complex<T>> zy);

        /// <summary/>
        public abstract void Rotate(int n, ArraySlice<Complex<T>> cx, ArraySlice<Complex<T>> cy, T c, T s);

        /// <summary/>
        public abstract void MultiplyInPlace(int n, T da, ArraySlice<Complex<T>> zx);

        /// <summary/>
        public abstract void BandMultiplyAndAddInPlace(TransposeOperation trans, int m, int n, int kl, int ku,
            Complex<T> alpha, Array2D<Complex<T>> a, ArraySlice<Complex<T>> x, Complex<T> beta, ArraySlice<Complex<T>> y);

        /// <summary/>
        public abstract void MultiplyAndAddInPlace(TransposeOperation transa, TransposeOperation transb, int m, int n,
            int k, Complex<T> alpha, Array2D<Complex<T>> a, Array2D<Complex<T>> b, Complex<T> beta, Array2D<Complex<T>> c);

        /// <summary/>
        public abstract void MultiplyAndAddInPlace(TransposeOperation trans, int m, int n, Complex<T> alpha,
            Array2D<Complex<T>> a, ArraySlice<Complex<T>> x, Complex<T> beta, ArraySlice<Complex<T>> y);

        /// <summary/>
        public abstract void ConjugateRankUpdate(int m, int n, Complex<T> alpha, ArraySlice<Complex<T>> x,
            ArraySlice<Complex<T>> y, Array2D<Complex<T>> a);

        /// <summary/>
        public abstract void RankUpdate(int m, int n, Complex<T> alpha, ArraySlice<Complex<T>> x,
            ArraySlice<Complex<T>> y, Array2D<Complex<T>> a);

        /// <summary/>
        public abstract void HermitianMultiplyAndAddInPlace(MatrixOperationSide side, MatrixTriangle uplo, int m, int n,
            Complex<T> alpha, Array2D<Complex<T>> a, Array2D<Complex<T>> b, Complex<T> beta, Array2D<Complex<T>> c);

        /// <summary/>
        public abstract void HermitianMultiplyAndAddInPlace(MatrixTriangle uplo, int n, Complex<T> alpha,
            Array2D<Complex<T>> a, ArraySlice<Complex<T>> x, Complex<T> beta, ArraySlice<Complex<T>> y);

        /// <summary/>
        public abstract void HermitianRankUpdate(MatrixTriangle uplo, int n, T alpha, ArraySlice<Complex<T>> x,
            Array2D<Complex<T>> a);

        /// <summary/>
        public abstract void HermitianRankUpdate(MatrixTriangle uplo, int n, Complex<T> alpha, ArraySlice<Complex<T>> x,
            ArraySlice<Complex<T>> y, Array2D<Complex<T>> a);

        /// <summary/>
        public abstract void HermitianRankUpdate(MatrixTriangle uplo, TransposeOperation trans, int n, int k, Complex<T> alpha,
            Array2D<Complex<T>> a, Array2D<Complex<T>> b, T beta, Array2D<Complex<T>> c);

        /// <summary/>
        public abstract void HermitianRankUpdate(MatrixTriangle uplo, TransposeOperation trans, int n, int k, T alpha,
            Array2D<Complex<T>> a, T beta, Array2D<Complex<T>> c);

        /// <summary/>
        public abstract void MultiplyInPlace(int n, Complex<T> za, ArraySlice<Complex<T>> zx);

        /// <summary/>
        public abstract void SymmetricMultiplyAndAddInPlace(MatrixOperationSide side, MatrixTriangle uplo, int m, int n,
            Complex<T> alpha, Array2D<Complex<T>> a, Array2D<Complex<T>> b, Complex<T> beta, Array2D<Complex<T>> c);

        /// <summary/>
        public abstract void SymmetricRankUpdate(MatrixTriangle uplo, TransposeOperation trans, int n, int k, Complex<T> alpha,
            Array2D<Complex<T>> a, Array2D<Complex<T>> b, Complex<T> beta, Array2D<Complex<T>> c);

        /// <summary/>
        public abstract void SymmetricRankUpdate(MatrixTriangle uplo, TransposeOperation trans, int n, int k, Complex<T> alpha,
            Array2D<Complex<T>> a, Complex<T> beta, Array2D<Complex<T>> c);

        /// <summary/>
        public abstract void BandTriangularMultiplyInPlace(MatrixTriangle uplo, TransposeOperation trans,
            MatrixDiagonal diag,
            int n,
            int k, Array2D<Complex<T>> a, ArraySlice<Complex<T>> x);

        /// <summary/>
        public abstract void BandTriangularSolveInPlace(MatrixTriangle uplo, TransposeOperation trans, MatrixDiagonal diag,
            int n,
            int k, Array2D<Complex<T>> a, ArraySlice<Complex<T>> x);

        /// <summary/>
        public abstract void TriangularMultiplyInPlace(MatrixOperationSide side, MatrixTriangle uplo,
            TransposeOperation transa, MatrixDiagonal diag, int m, int n, Complex<T> alpha, Array2D<Complex<T>> a,
            Array2D<Complex<T>> b);

        /// <summary/>
        public abstract void TriangularMultiplyInPlace(MatrixTriangle uplo, TransposeOperation trans, MatrixDiagonal diag,
            int n,
            Array2D<Complex<T>> a, ArraySlice<Complex<T>> x);

        /// <summary/>
        public abstract void TriangularSolveInPlace(MatrixOperationSide side, MatrixTriangle uplo,
            TransposeOperation transa, MatrixDiagonal diag, int m, int n, Complex<T> alpha, Array2D<Complex<T>> a,
            Array2D<Complex<T>> b);

        /// <summary/>
        public abstract void TriangularSolveInPlace(MatrixTriangle uplo, TransposeOperation trans, MatrixDiagonal diag,
            int n,
            Array2D<Complex<T>> a, ArraySlice<Complex<T>> x);

        /// <summary/>
        public virtual void Copy(MatrixTriangle storedTriangle, int m, int n, Array2D<Complex<T>> a, Array2D<Complex<T>> b)
        {
            MatrixDataOperations<Complex<T>>.CopyTriangle(storedTriangle, m, n, a, b);
        }

        /// <summary/>
        public abstract T FullMatrixNorm(MatrixNorm norm, int m, int n, Array2D<Complex<T>> a);

        /// <summary/>
        public abstract T TriangularMatrixNorm(MatrixNorm norm, MatrixTriangle storedTriangle, MatrixDiagonal diag, int m,
            int n,
            Array2D<Complex<T>> a);

        /// <summary/>
        public abstract T SymmetricMatrixNorm(MatrixNorm norm, MatrixTriangle storedTriangle, int n, Array2D<Complex<T>> a);

        /// <summary/>
        public abstract T HermitianMatrixNorm(MatrixNorm norm, MatrixTriangle storedTriangle, int n, Array2D<Complex<T>> a);

        /// <summary/>
        Complex<T> ILinearAlgebraOperations<Complex<T>>.FullMatrixNorm(MatrixNorm norm, int m, int n, Array2D<Complex<T>> a)
        {
            // The real-valued norm from the abstract member is converted to Complex<T> so it
            // matches the complex interface's return type. The triangular, symmetric and Hermitian
            // norm members below do the same.
            return (Complex<T>)FullMatrixNorm(norm, m, n, a);
        }

        /// <summary/>
        Complex<T> ILinearAlgebraOperations<Complex<T>>.TriangularMatrixNorm(MatrixNorm norm, MatrixTriangle storedTriangle,
            MatrixDiagonal diag, int m, int n, Array2D<Complex<T>> a)
        {
            return
                (Complex<T>) TriangularMatrixNorm(norm, storedTriangle, diag, m, n, a);
        }

        /// <summary/>
        Complex<T> ILinearAlgebraOperations<Complex<T>>.SymmetricMatrixNorm(MatrixNorm norm, MatrixTriangle storedTriangle, int n,
            Array2D<Complex<T>> a)
        {
            return (Complex<T>)SymmetricMatrixNorm(norm, storedTriangle, n, a);
        }

        /// <summary/>
        Complex<T> ILinearAlgebraOperations<Complex<T>>.HermitianMatrixNorm(MatrixNorm norm, MatrixTriangle storedTriangle, int n,
            Array2D<Complex<T>> a)
        {
            return (Complex<T>)HermitianMatrixNorm(norm, storedTriangle, n, a);
        }

        /// <summary>
        /// Calls through ILinearAlgebraOperations&lt;T&gt; land here rather than on the public
        /// members of the same name. They forward in the same way: conjugate to plain and Hermitian
        /// to symmetric, since the two coincide for real data.
        /// </summary>
        T ILinearAlgebraOperations<T>.ConjugateDotProduct(int n, ArraySlice<T> x, ArraySlice<T> y)
        {
            return DotProduct(n, x, y);
        }

        T ILinearAlgebraOperations<T>.RealOneNorm(int n, ArraySlice<T> x)
        {
            return OneNorm(n, x);
        }

        void ILinearAlgebraOperations<T>.HermitianMultiplyAndAddInPlace(MatrixTriangle storedTriangle, int n, T alpha, Array2D<T> a,
            ArraySlice<T> x, T beta, ArraySlice<T> y)
        {
            SymmetricMultiplyAndAddInPlace(storedTriangle, n, alpha, a, x, beta, y);
        }

        void ILinearAlgebraOperations<T>.ConjugateRankUpdate(int m, int n, T alpha, ArraySlice<T> x, ArraySlice<T> y,
            Array2D<T> a)
        {
            RankUpdate(m, n, alpha, x, y, a);
        }

        void ILinearAlgebraOperations<T>.HermitianRankUpdate(MatrixTriangle storedTriangle, int n, T alpha, ArraySlice<T> x,
            Array2D<T> a)
        {
            SymmetricRankUpdate(storedTriangle, n, alpha, x, a);
        }

        void ILinearAlgebraOperations<T>.HermitianRankUpdate(MatrixTriangle storedTriangle, int n, T alpha, ArraySlice<T> x,
            ArraySlice<T> y, Array2D<T> a)
        {
            SymmetricRankUpdate(storedTriangle, n, alpha, x, y, a);
        }

        void ILinearAlgebraOperations<T>.HermitianMultiplyAndAddInPlace(MatrixOperationSide side, MatrixTriangle storedTriangle,
            int m, int n, T alpha, Array2D<T> a, Array2D<T> b, T beta, Array2D<T> c)
        {
            SymmetricMultiplyAndAddInPlace(side, storedTriangle, m, n, alpha, a, b, beta, c);
        }

        void ILinearAlgebraOperations<T>.HermitianRankUpdate(MatrixTriangle storedTriangle, TransposeOperation trans, int n, int k, T alpha,
            Array2D<T> a, T beta, Array2D<T> c)
        {
            SymmetricRankUpdate(storedTriangle, trans, n, k, alpha, a, beta, c);
        }

        void ILinearAlgebraOperations<T>.HermitianRankUpdate(MatrixTriangle storedTriangle, TransposeOperation trans, int n, int k, T alpha,
            Array2D<T> a, Array2D<T> b, T beta, Array2D<T> c)
        {
            SymmetricRankUpdate(storedTriangle, trans, n, k, alpha, a, b, beta, c);
        }

        /// <summary>
        /// Sums the magnitudes of x[0] through x[n-1] and returns the total as a complex number. It
        /// indexes the slice with x[i] and does not read Stride. For n &lt;= 0 it returns zero.
        /// </summary>
        Complex<T> ILinearAlgebraOperations<Complex<T>>.OneNorm(int n, ArraySlice<Complex<T>> x)
        {
            T norm = Operations<T>.Zero;
            for (int i = 0; i < n; i++)
                norm = Operations<T>.Add(norm, x[i].Magnitude);
            return (Complex<T>)norm;
        }

        void ILinearAlgebraOperations<Complex<T>>.CreateGivensRotation(ref Complex<T> da, ref Complex<T> db,
            ref Complex<T> c, ref Complex<T> s)
        {
            // Rotation construction with complex c through this interface is not offered; callers
            // get NotSupportedException. The public overload with real c and ref ca is the
            // supported path.
            throw new NotSupportedException();
        }

        void ILinearAlgebraOperations<Complex<T>>.Rotate(int n, ArraySlice<Complex<T>> x, ArraySlice<Complex<T>> y,
            Complex<T> c, Complex<T> s)
        {
            // Only the real parts of c and s are passed on, so any imaginary part given here has
            // no effect.
            Rotate(n, x, y, c.Re, s.Re);
        }

        void ILinearAlgebraOperations<Complex<T>>.SymmetricMultiplyAndAddInPlace(MatrixTriangle storedTriangle, int n, Complex<T> alpha,
            Array2D<Complex<T>> a, ArraySlice<Complex<T>> x, Complex<T> beta, ArraySlice<Complex<T>> y)
        {
            // The vector x and y are viewed as one-row 2D arrays with their own strides. The
            // matrix-matrix symmetric routine is called with side Right and m = 1, giving y =
            // alpha*x*A + beta*y.
            SymmetricMultiplyAndAddInPlace(MatrixOperationSide.Right, storedTriangle, 1, n, alpha, a, x.AsArray2D(x.Stride), beta,
                y.AsArray2D(y.Stride));
        }

        void ILinearAlgebraOperations<Complex<T>>.SymmetricRankUpdate(MatrixTriangle storedTriangle, int n, Complex<T> alpha,
            ArraySlice<Complex<T>> x, Array2D<Complex<T>> a)
        {
            // Performed as a rank-k update with k = 1 and a transposed one-row view of x. beta is
            // One so the new term is added to the existing a.
            SymmetricRankUpdate(storedTriangle, TransposeOperation.Transpose, n, 1, alpha, x.AsArray2D(x.Stride), Complex<T>.One, a);
        }

        void ILinearAlgebraOperations<Complex<T>>.SymmetricRankUpdate(MatrixTriangle storedTriangle, int n, Complex<T> alpha,
            ArraySlice<Complex<T>> x, ArraySlice<Complex<T>> y,
            Array2D<Complex<T>> a)
        {
            // The rank-2 form uses the same one-row views of x and y as a rank-2k update with k =
            // 1, keeping a by passing beta = One.
            SymmetricRankUpdate(storedTriangle, TransposeOperation.Transpose, n, 1, alpha, x.AsArray2D(x.Stride), y.AsArray2D(y.Stride), Complex<T>.One,
                a);
        }

        void ILinearAlgebraOperations<Complex<T>>.BandSymmetricMultiplyAndAddInPlace(MatrixTriangle storedTriangle, int n, int k,
            Complex<T> alpha, Array2D<Complex<T>> a, ArraySlice<Complex<T>> x, Complex<T> beta, ArraySlice<Complex<T>> y)
        {
            // The complex banded symmetric product is not offered through this interface and
            // always throws NotSupportedException.
            throw new NotSupportedException();
        }

        void ILinearAlgebraOperations<Complex<T>>.HermitianRankUpdate(MatrixTriangle storedTriangle, int n, Complex<T> alpha,
            ArraySlice<Complex<T>> x, Array2D<Complex<T>> a)
        {
            // Only alpha.Re reaches the real-alpha Hermitian rank-1 update; the imaginary part of
            // alpha is dropped.
            HermitianRankUpdate(storedTriangle, n, alpha.Re, x, a);
        }

        void ILinearAlgebraOperations<Complex<T>>.HermitianRankUpdate(MatrixTriangle storedTriangle, TransposeOperation trans, int n,
            int k, Complex<T> alpha, Array2D<Complex<T>> a, Complex<T> beta, Array2D<Complex<T>> c)
        {
            // Both alpha and beta are reduced to their real parts before calling the rank-k
            // Hermitian update.
            HermitianRankUpdate(storedTriangle, trans, n, k, alpha.Re, a, beta.Re, c);
        }

        void ILinearAlgebraOperations<Complex<T>>.HermitianRankUpdate(MatrixTriangle storedTriangle, TransposeOperation trans, int n,
            int k, Complex<T> alpha, Array2D<Complex<T>> a, Array2D<Complex<T>> b, Complex<T> beta, Array2D<Complex<T>> c)
        {
            // alpha keeps its complex value, but beta is reduced to beta.Re to match the rank-2k
            // Hermitian signature.
            HermitianRankUpdate(storedTriangle, trans, n, k, alpha, a, b, beta.Re, c);
        }

        Complex<T> ILinearAlgebraOperations<Complex<T>>.TwoNorm(int n, ArraySlice<Complex<T>> x)
        {
            // The abstract real two-norm is wrapped as a complex number through the Complex<T>
            // constructor taking a single T.
            return new Complex<T>(TwoNorm(n, x));
        }

        Complex<T> ILinearAlgebraOperations<Complex<T>>.RealOneNorm(int n, ArraySlice<Complex<T>> x)
        {
            // The real one-norm from the abstract complex overload is wrapped the same way as
            // TwoNorm.
            return new Complex<T>(RealOneNorm(n, x));
        }
    }
}
