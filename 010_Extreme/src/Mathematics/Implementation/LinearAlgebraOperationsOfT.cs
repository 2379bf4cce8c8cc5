/*
 * Lets one object serve both ILinearAlgebraOperations<T> and ILinearAlgebraOperations<Complex<T>>
 * by routing interface calls to the real and complex members of the base class. For real T,
 * conjugation changes nothing and a Hermitian matrix is just a symmetric one, so each conjugate or
 * Hermitian member forwards to its plain or symmetric counterpart. For Complex<T>, vector forms of
 * the symmetric routines are recast as matrix routines with a single row. Hermitian routines
 * receive only the real parts of scalars that the Hermitian form keeps real. Norms computed as
 * real T are wrapped in Complex<T> with a zero imaginary part so they match the complex
 * interface's return type.
 */
using System;
using System.Diagnostics;
using Extreme.Mathematics;
using Extreme.Collections;

namespace Extreme.Mathematics.Implementation
{
    /// <summary>
    /// Represents a set of type-specific linear algebra operations.
    /// </summary>
    /// <typeparam name="T">The element type subject to the operations.</typeparam>
    [DebuggerDisplay("{Name}")]
    public abstract class LinearAlgebraOperations<T>
        : LinearAlgebraOperations<T, Complex<T>>,
          ILinearAlgebraOperations<T>,
          ILinearAlgebraOperations<Complex<T>>,
          IImplementation,
          IParallelized
    {
        /// <summary>
        /// The class is abstract, so instances exist only through derived classes.
        /// </summary>
        protected LinearAlgebraOperations() { return; }

        #region ILinearAlgebraOperations Members

        /// <summary>
        /// For real values conj(x[i]) equals x[i], so the conjugate dot product is the ordinary
        /// one.
        /// </summary>
        T ILinearAlgebraOperations<T>.ConjugateDotProduct(int n, ArraySlice<T> x, ArraySlice<T> y)
        {
            return DotProduct(n, x, y);
        }

        /// <summary>
        /// For real data there is no imaginary part to add, so the real one-norm is the ordinary
        /// sum of absolute values.
        /// </summary>
        T ILinearAlgebraOperations<T>.RealOneNorm(int n, ArraySlice<T> x)
        {
            return OneNorm(n, x);
        }

        /// <summary>
        /// A real Hermitian matrix is symmetric, so y = alpha*A*x + beta*y needs no conjugation.
        /// </summary>
        void ILinearAlgebraOperations<T>.HermitianMultiplyAndAddInPlace(
            MatrixTriangle triangle, int n, T alpha, Array2D<T> a,
            ArraySlice<T> x, T beta, ArraySlice<T> y)
        {
            SymmetricMultiplyAndAddInPlace(triangle, n, alpha, a, x, beta, y);
        }

        /// <summary>
        /// x*y^H equals x*y^T when y is real, so the plain rank-1 update gives the same matrix.
        /// </summary>
        void ILinearAlgebraOperations<T>.ConjugateRankUpdate(
            int m, int n,
            T alpha, ArraySlice<T> x, ArraySlice<T> y, Array2D<T> a)
        {
            RankUpdate(m, n, alpha, x, y, a);
        }

        void ILinearAlgebraOperations<T>.HermitianRankUpdate(
            MatrixTriangle triangle, int n,
            T alpha, ArraySlice<T> x, Array2D<T> a)
        {
            SymmetricRankUpdate(triangle, n, alpha, x, a);
        }

        void ILinearAlgebraOperations<T>.HermitianRankUpdate(
            MatrixTriangle triangle, int n, T alpha,
            ArraySlice<T> x, ArraySlice<T> y, Array2D<T> a)
        {
            SymmetricRankUpdate(triangle, n, alpha, x, y, a);
        }

        void ILinearAlgebraOperations<T>.HermitianMultiplyAndAddInPlace(
            MatrixOperationSide side, MatrixTriangle triangle,
            int m, int n, T alpha, Array2D<T> a,
            Array2D<T> b, T beta, Array2D<T> c)
        {
            SymmetricMultiplyAndAddInPlace(side, triangle, m, n,
                alpha, a, b, beta, c);
        }

        void ILinearAlgebraOperations<T>.HermitianRankUpdate(MatrixTriangle triangle,
            TransposeOperation trans, int m, int n, T alpha, Array2D<T> a,
            T beta, Array2D<T> c)
        {
            SymmetricRankUpdate(triangle, trans, m, n, alpha, a,
                beta, c);
        }

        void ILinearAlgebraOperations<T>.HermitianRankUpdate(MatrixTriangle triangle,
            TransposeOperation trans, int m, int n, T alpha,
            Array2D<T> a, Array2D<T> b, T beta, Array2D<T> c)
        {
            SymmetricRankUpdate(triangle, trans, m, n, alpha, a, b,
                beta, c);
        }

        #endregion

        #region ILinearAlgebraOperations Members

        Complex<T> ILinearAlgebraOperations<Complex<T>>.OneNorm(int n, ArraySlice<Complex<T>> x)
        {
            // Sums the moduli |x[i]|; the real result is cast to Complex<T> to fit the interface.
            T norm = Operations<T>.Zero;
            // Each x[i].Magnitude is the modulus, so x = [3+4i, 1] with n = 2 gives 5 + 1 = 6,
            // returned as 6+0i; n = 0 returns zero.
            for (int i = 0; i < n; i++)
                norm = Operations<T>.Add(norm, x[i].Magnitude);
            return (Complex<T>)norm;
        }

        void ILinearAlgebraOperations<Complex<T>>.CreateGivensRotation(
            ref Complex<T> f, ref Complex<T> g, ref Complex<T> c, ref Complex<T> s)
        {
            // No complex Givens rotation is provided here; every call through this interface
            // throws.
            throw new NotSupportedException();
        }

        void ILinearAlgebraOperations<Complex<T>>.Rotate(int n,
            ArraySlice<Complex<T>> x, ArraySlice<Complex<T>> y,
            Complex<T> c, Complex<T> s)
        {
            // Only the real parts of c and s reach the rotation; any imaginary parts are dropped.
            this.Rotate(n, x, y, c.Re, s.Re);
        }

        void ILinearAlgebraOperations<Complex<T>>.SymmetricMultiplyAndAddInPlace(
            MatrixTriangle triangle, int n, Complex<T> alpha,
            Array2D<Complex<T>> a, ArraySlice<Complex<T>> x,
            Complex<T> beta, ArraySlice<Complex<T>> y)
        {
            // Treats x and y as one-row matrices built from their slices and strides, so the
            // matrix routine with m = 1 and side Right computes the vector product y = alpha*x*A +
            // beta*y.
            SymmetricMultiplyAndAddInPlace(
                MatrixOperationSide.Right, triangle, 1, n,
                alpha, a, x.AsArray2D(x.Stride), beta,
                y.AsArray2D(y.Stride));
        }

        void ILinearAlgebraOperations<Complex<T>>.SymmetricRankUpdate(
            MatrixTriangle triangle, int n,
            Complex<T> alpha, ArraySlice<Complex<T>> x,
            Array2D<Complex<T>> a)
        {
            // Runs the rank-k routine with k = 1 and Transpose so that x x^T is added, and beta =
            // One leaves the existing contents of A in the sum: A = alpha*x*x^T + A.
            SymmetricRankUpdate(triangle, TransposeOperation.Transpose, 1, n,
                alpha, x.AsArray2D(x.Stride), Complex<T>.One, a);
        }

        void ILinearAlgebraOperations<Complex<T>>.SymmetricRankUpdate(
            MatrixTriangle triangle, int n, Complex<T> alpha,
            ArraySlice<Complex<T>> x, ArraySlice<Complex<T>> y,
            Array2D<Complex<T>> a)
        {
            // Rank-2 form of the same trick: both x and y become one-row matrices, and beta = One
            // keeps A, giving A = alpha*(x*y^T + y*x^T) + A.
            SymmetricRankUpdate(triangle, TransposeOperation.Transpose, 1, n, alpha, x.AsArray2D(x.Stride),
                y.AsArray2D(y.Stride), Complex<T>.One, a);
        }

        void ILinearAlgebraOperations<Complex<T>>.HermitianRankUpdate(
            MatrixTriangle triangle, int n, Complex<T> alpha,
            ArraySlice<Complex<T>> x, Array2D<Complex<T>> a)
        {
            // The Hermitian rank-1 update takes a real scale factor, so only alpha.Re is passed.
            HermitianRankUpdate(triangle, n, alpha.Re, x, a);
        }

        void ILinearAlgebraOperations<Complex<T>>.HermitianRankUpdate(
            MatrixTriangle triangle, TransposeOperation trans, int m, int n, Complex<T> alpha,
            Array2D<Complex<T>> a, Complex<T> beta, Array2D<Complex<T>> c)
        {
            // Here both alpha and beta are reduced to their real parts before the Hermitian rank-k
            // call.
            HermitianRankUpdate(triangle, trans, m, n, alpha.Re,
                a, beta.Re, c);
        }

        void ILinearAlgebraOperations<Complex<T>>.HermitianRankUpdate(
            MatrixTriangle triangle, TransposeOperation trans, int m, int n, Complex<T> alpha,
            Array2D<Complex<T>> a, Array2D<Complex<T>> b, Complex<T> beta, Array2D<Complex<T>> c)
        {
            // Only beta is reduced to its real part; alpha stays complex for the rank-2k form.
            HermitianRankUpdate(triangle, trans, m, n, alpha, a, b,
                beta.Re, c);
        }

        Complex<T> ILinearAlgebraOperations<Complex<T>>.TwoNorm(int n, ArraySlice<Complex<T>> x)
        {
            // TwoNorm returns a real T, which becomes the real part of the Complex<T> result.
            return new Complex<T>(this.TwoNorm(n, x));
        }

        Complex<T> ILinearAlgebraOperations<Complex<T>>.RealOneNorm(int n, ArraySlice<Complex<T>> x)
        {
            return new Complex<T>(this.RealOneNorm(n, x));
        }

        /// <summary>
        /// For real T a Hermitian matrix is symmetric, so the symmetric matrix norm gives the same
        /// value.
        /// </summary>
        T ILinearAlgebraOperations<T>.HermitianMatrixNorm(
            MatrixNorm p, MatrixTriangle triangle, int n, Array2D<T> a)
        {
            return SymmetricMatrixNorm(p, triangle, n, a);
        }

        Complex<T> ILinearAlgebraOperations<Complex<T>>.FullMatrixNorm(
            MatrixNorm p, int m, int n, Array2D<Complex<T>> a)
        {
            // The norm is computed as a real T and then cast to Complex<T>, as in the triangular,
            // symmetric and Hermitian cases below.
            return (Complex<T>)FullMatrixNorm(p, m, n, a);
        }

        Complex<T> ILinearAlgebraOperations<Complex<T>>.TriangularMatrixNorm(
            MatrixNorm p, MatrixTriangle triangle, MatrixDiagonal diagonal,
            int m, int n, Array2D<Complex<T>> a)
        {
            return (Complex<T>)TriangularMatrixNorm(p, triangle, diagonal,
                m, n, a);
        }

        Complex<T> ILinearAlgebraOperations<Complex<T>>.SymmetricMatrixNorm(
            MatrixNorm p, MatrixTriangle triangle, int n, Array2D<Complex<T>> a)
        {
            return (Complex<T>)SymmetricMatrixNorm(p, triangle, n, a);
        }

        Complex<T> ILinearAlgebraOperations<Complex<T>>.HermitianMatrixNorm(
            MatrixNorm p, MatrixTriangle triangle, int n, Array2D<Complex<T>> a)
        {
            return (Complex<T>)HermitianMatrixNorm(p, triangle, n, a);
        }

        #endregion
    }
}
