using System;
using Extreme.Collections;
using A;

// The symmetric-definite generalized eigenproblems of the generic decomposition operations (SYGV, HEGV): B = Uᴴ·U or
// L·Lᴴ (POTRF), the problem reduced to a standard one (HEGST), solved, and the eigenvectors transformed back.
namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    internal static partial class GenericLapack<T>
    {
        internal static partial class Kernel<E>
        {
            /// <summary>
            /// HEGST: the standard form of the generalized problem with B's Cholesky factor in the triangle uplo of b:
            /// itype 1 gives inv(Uᴴ)·A·inv(U) or inv(L)·A·inv(Lᴴ), itype 2 and 3 give U·A·Uᴴ or Lᴴ·A·L; the result
            /// replaces the triangle uplo of a.
            /// </summary>
            internal static void Hegst(int itype, MatrixTriangle uplo, int n, Array2D<E> a, Array2D<E> b)
            {
                bool upper = uplo == MatrixTriangle.Upper;
                var f = new Array2D<E>(Math.Max(1, n), Math.Max(1, n));
                for (int j = 0; j < n; j++)
                    for (int i = 0; i < n; i++)
                        f[i, j] = i == j ? RealPart(a[i, i]) : (upper == (i < j)) ? a[i, j] : Conj(a[j, i]);
                if (itype == 1)
                {
                    // X = inv(F)·A with F = Uᴴ or L, then the same on Xᴴ: C = X·inv(Fᴴ) = (inv(F)·Xᴴ)ᴴ.
                    TransposeOperation op = upper ? TransposeOperation.ConjugateTranspose : TransposeOperation.None;
                    TriangularSolve(uplo, op, MatrixDiagonal.NonUnitDiagonal, n, n, b, f);
                    Adjoint(n, f);
                    TriangularSolve(uplo, op, MatrixDiagonal.NonUnitDiagonal, n, n, b, f);
                    Adjoint(n, f);
                }
                else
                {
                    // C = G·A·Gᴴ with G = U or Lᴴ.
                    TransposeOperation op = upper ? TransposeOperation.None : TransposeOperation.ConjugateTranspose;
                    TriangularMultiply(uplo, op, n, b, f);
                    Adjoint(n, f);
                    TriangularMultiply(uplo, op, n, b, f);
                    Adjoint(n, f);
                }
                for (int j = 0; j < n; j++)
                    for (int i = upper ? 0 : j; i <= (upper ? j : n - 1); i++)
                        a[i, j] = i == j ? RealPart(f[i, j]) : f[i, j];
            }

            static void Adjoint(int n, Array2D<E> f)
            {
                for (int j = 0; j < n; j++)
                {
                    f[j, j] = Conj(f[j, j]);
                    for (int i = j + 1; i < n; i++)
                    {
                        E t = f[i, j];
                        f[i, j] = Conj(f[j, i]);
                        f[j, i] = Conj(t);
                    }
                }
            }

            /// <summary>TRMM from the left: x := op(T)·x for the non-unit triangle uplo of t and the n columns of x.</summary>
            internal static void TriangularMultiply(MatrixTriangle uplo, TransposeOperation trans, int n, Array2D<E> t, Array2D<E> x)
            {
                var column = new E[n];
                for (int c = 0; c < n; c++)
                {
                    for (int i = 0; i < n; i++)
                    {
                        E sum = Zero;
                        for (int k = 0; k < n; k++)
                        {
                            bool stored = uplo == MatrixTriangle.Upper ? (Transposed(trans) ? k <= i : i <= k) : (Transposed(trans) ? k >= i : i >= k);
                            if (stored) sum = Add(sum, Mul(Op(trans, t, i, k), x[k, c]));
                        }
                        column[i] = sum;
                    }
                    for (int i = 0; i < n; i++) x[i, c] = column[i];
                }
            }

            /// <summary>
            /// HEGV (SYGV): the eigenvalues (ascending in w) and, with jobz 'V', the B-orthonormal eigenvectors (in a) of
            /// A·x = λ·B·x (itype 1), A·B·x = λ·x (2) or B·A·x = λ·x (3), B positive definite and overwritten by its
            /// Cholesky factor. info = n + i when the leading minor of order i of B is not positive definite.
            /// </summary>
            internal static void Hegv(int itype, char jobz, MatrixTriangle uplo, int n, Array2D<E> a, Array2D<E> b, Array1D<T> w, Func<int> solve, out int info)
            {
                info = 0;
                bool upper = uplo == MatrixTriangle.Upper;
                if (itype < 1 || itype > 3) info = -1;
                else if (jobz != 'V' && jobz != 'N') info = -2;
                else if (!upper && uplo != MatrixTriangle.Lower) info = -3;
                else if (n < 0) info = -4;
                else if (a.LeadingDimension < Math.Max(1, n)) info = -6;
                else if (b.LeadingDimension < Math.Max(1, n)) info = -8;
                if (info != 0) { Report(IsComplex ? "ZHEGVD" : "DSYGVD", info); return; }
                if (n == 0) return;
                Potrf(uplo, n, b, out info);
                if (info != 0)
                {
                    info += n;
                    return;
                }
                Hegst(itype, uplo, n, a, b);
                info = solve();
                if (jobz != 'V' || info != 0)
                    return;
                // Back to the eigenvectors of the generalized problem.
                if (itype == 1 || itype == 2)
                    TriangularSolve(uplo, upper ? TransposeOperation.None : TransposeOperation.ConjugateTranspose, MatrixDiagonal.NonUnitDiagonal, n, n, b, a);
                else
                    TriangularMultiply(uplo, upper ? TransposeOperation.ConjugateTranspose : TransposeOperation.None, n, b, a);
            }
        }

        /// <summary>DSYGVD: the real symmetric-definite generalized eigenproblem (see <see cref="Kernel{E}.Hegv"/>).</summary>
        public static void Sygv(int itype, char jobz, MatrixTriangle uplo, int n, Array2D<T> a, Array2D<T> b, Array1D<T> w, out int info)
        {
            Kernel<T>.Hegv(itype, jobz, uplo, n, a, b, w, () =>
            {
                int lwork = 1 + 6 * n + 2 * n * n, liwork = 3 + 5 * n;
                Syevd(jobz, uplo, n, a, w, new Array1D<T>(lwork), lwork, new Array1D<int>(liwork), liwork, out int result);
                return result;
            }, out info);
        }

        /// <summary>ZHEGVD: the complex Hermitian-definite generalized eigenproblem.</summary>
        public static void Hegv(int itype, char jobz, MatrixTriangle uplo, int n, Array2D<Complex<T>> a, Array2D<Complex<T>> b, Array1D<T> w, out int info)
        {
            Kernel<Complex<T>>.Hegv(itype, jobz, uplo, n, a, b, w, () =>
            {
                int lwork = 2 * n + n * n, lrwork = 1 + 5 * n + 2 * n * n, liwork = 3 + 5 * n;
                Heevd(jobz, uplo, n, a, w, new Array1D<Complex<T>>(Math.Max(1, lwork)), lwork, new Array1D<T>(lrwork), lrwork, new Array1D<int>(liwork), liwork, out int result);
                return result;
            }, out info);
        }

        /// <summary>DGGSVD: the generalized singular value decomposition of (A, B), through the generic port.</summary>
        public static void Ggsvd(char jobu, char jobv, char jobq, int m, int n, int p, out int k, out int l, Array2D<T> a, Array2D<T> b, Array1D<T> alpha, Array1D<T> beta, Array2D<T> u, Array2D<T> v, Array2D<T> q, Array1D<int> iwork, out int info)
        {
            var work = new Array1D<T>(Math.Max(Math.Max(3 * n, m), p) + n + 1);
            VE<T>.O(jobu, jobv, jobq, m, n, p, out k, out l, a, b, alpha, beta, u, v, q, work, iwork, out info);
        }
    }
}
