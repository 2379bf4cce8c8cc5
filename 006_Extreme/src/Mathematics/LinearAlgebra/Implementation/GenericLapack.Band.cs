using System;
using Extreme.Collections;

// The band factorizations of the generic decomposition operations: LU with partial pivoting of a general band matrix
// (GBTF2, stored with kl extra rows for the fill-in: A(i, j) in ab(kl + ku + i - j, j)) and Cholesky of a Hermitian
// positive definite band matrix (PBTF2: the upper triangle in ab(kd + i - j, j), the lower in ab(i - j, j)), with
// their solves and condition estimates.
namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    internal static partial class GenericLapack<T>
    {
        internal static partial class Kernel<E>
        {
            /// <summary>GBTF2: the LU factorization of the m-by-n band matrix in ab; info = i &gt; 0 when U(i, i) is zero.</summary>
            internal static void Gbtrf(int m, int n, int kl, int ku, Array2D<E> ab, Array1D<int> ipiv, out int info)
            {
                info = 0;
                int kv = ku + kl;
                if (m < 0) info = -1;
                else if (n < 0) info = -2;
                else if (kl < 0) info = -3;
                else if (ku < 0) info = -4;
                else if (ab.LeadingDimension < kl + kv + 1) info = -6;
                if (info != 0) { Report(IsComplex ? "ZGBTRF" : "DGBTRF", info); return; }
                // A(i, j), zero-based, lives in ab(kv + i - j, j).
                Func<int, int, int> row = (i, j) => kv + i - j;
                // The fill-in elements of columns ku+1 .. kv-1 start at zero.
                for (int j = ku + 1; j < Math.Min(kv, n); j++)
                    for (int i = kv - j; i < kl; i++)
                        ab[i, j] = Zero;
                int ju = 0;
                for (int j = 0; j < Math.Min(m, n); j++)
                {
                    if (j + kv < n)
                        for (int i = 0; i < kl; i++) ab[i, j + kv] = Zero;
                    int km = Math.Min(kl, m - j - 1);
                    int jp = 0;
                    for (int i = 1; i <= km; i++)
                        if (Abs1(ab[kv + i, j]) > Abs1(ab[kv + jp, j])) jp = i;
                    ipiv[j] = jp + j + 1;
                    if (!IsZero(ab[kv + jp, j]))
                    {
                        ju = Math.Max(ju, Math.Min(j + ku + jp, n - 1));
                        if (jp != 0)
                            for (int c = j; c <= ju; c++)
                            {
                                E t = ab[row(j + jp, c), c]; ab[row(j + jp, c), c] = ab[row(j, c), c]; ab[row(j, c), c] = t;
                            }
                        if (km > 0)
                        {
                            E pivot = ab[kv, j];
                            for (int i = 1; i <= km; i++) ab[kv + i, j] = Div(ab[kv + i, j], pivot);
                            for (int c = j + 1; c <= ju; c++)
                            {
                                E ujc = ab[row(j, c), c];
                                if (IsZero(ujc)) continue;
                                for (int i = 1; i <= km; i++)
                                    ab[row(j + i, c), c] = Sub(ab[row(j + i, c), c], Mul(ab[kv + i, j], ujc));
                            }
                        }
                    }
                    else if (info == 0)
                        info = j + 1;
                }
            }

            /// <summary>The solve op(U)·x = b with the band upper triangle U (kv superdiagonals, U(i, j) in ab(kv + i - j, j)).</summary>
            static void BandUpperSolve(TransposeOperation trans, int n, int kv, Array2D<E> ab, Array2D<E> b, int c)
            {
                if (trans == TransposeOperation.None)
                    for (int i = n - 1; i >= 0; i--)
                    {
                        E sum = b[i, c];
                        for (int j = i + 1; j <= Math.Min(n - 1, i + kv); j++)
                            sum = Sub(sum, Mul(ab[kv + i - j, j], b[j, c]));
                        b[i, c] = Div(sum, ab[kv, i]);
                    }
                else
                    for (int i = 0; i < n; i++)
                    {
                        E sum = b[i, c];
                        for (int j = Math.Max(0, i - kv); j < i; j++)
                        {
                            E u = ab[kv + j - i, i];
                            sum = Sub(sum, Mul(trans == TransposeOperation.ConjugateTranspose ? Conj(u) : u, b[j, c]));
                        }
                        E d = ab[kv, i];
                        b[i, c] = Div(sum, trans == TransposeOperation.ConjugateTranspose ? Conj(d) : d);
                    }
            }

            /// <summary>GBTRS: solves op(A)·X = B with the band LU factorization of GBTRF.</summary>
            internal static void Gbtrs(TransposeOperation trans, int n, int kl, int ku, int nrhs, Array2D<E> ab, Array1D<int> ipiv, Array2D<E> b, out int info)
            {
                info = 0;
                int kv = kl + ku;
                if (trans != TransposeOperation.None && !Transposed(trans)) info = -1;
                else if (n < 0) info = -2;
                else if (kl < 0) info = -3;
                else if (ku < 0) info = -4;
                else if (nrhs < 0) info = -5;
                else if (ab.LeadingDimension < 2 * kl + ku + 1) info = -7;
                else if (b.LeadingDimension < Math.Max(1, n)) info = -10;
                if (info != 0) { Report(IsComplex ? "ZGBTRS" : "DGBTRS", info); return; }
                if (n == 0 || nrhs == 0) return;
                if (trans == TransposeOperation.None)
                {
                    // L·X = B, with the row interchanges, then U·X = B.
                    if (kl > 0)
                        for (int j = 0; j < n - 1; j++)
                        {
                            int lm = Math.Min(kl, n - j - 1), l = ipiv[j] - 1;
                            for (int c = 0; c < nrhs; c++)
                            {
                                if (l != j) { E t = b[l, c]; b[l, c] = b[j, c]; b[j, c] = t; }
                                for (int i = 1; i <= lm; i++)
                                    b[j + i, c] = Sub(b[j + i, c], Mul(ab[kv + i, j], b[j, c]));
                            }
                        }
                    for (int c = 0; c < nrhs; c++)
                        BandUpperSolve(trans, n, kv, ab, b, c);
                }
                else
                {
                    for (int c = 0; c < nrhs; c++)
                        BandUpperSolve(trans, n, kv, ab, b, c);
                    if (kl > 0)
                        for (int j = n - 2; j >= 0; j--)
                        {
                            int lm = Math.Min(kl, n - j - 1), l = ipiv[j] - 1;
                            for (int c = 0; c < nrhs; c++)
                            {
                                for (int i = 1; i <= lm; i++)
                                {
                                    E lij = ab[kv + i, j];
                                    b[j, c] = Sub(b[j, c], Mul(trans == TransposeOperation.ConjugateTranspose ? Conj(lij) : lij, b[j + i, c]));
                                }
                                if (l != j) { E t = b[l, c]; b[l, c] = b[j, c]; b[j, c] = t; }
                            }
                        }
                }
            }

            /// <summary>GBCON: rcond of the band matrix from its factorization (GBTRF) and its norm anorm.</summary>
            internal static void Gbcon(MatrixNorm norm, int n, int kl, int ku, Array2D<E> ab, Array1D<int> ipiv, Real<T> anorm, out T rcond, out int info)
            {
                rcond = Operations<T>.Zero;
                info = CheckNorm(norm);
                if (info == 0 && n < 0) info = -2;
                else if (info == 0 && kl < 0) info = -3;
                else if (info == 0 && ku < 0) info = -4;
                else if (info == 0 && ab.LeadingDimension < 2 * kl + ku + 1) info = -6;
                else if (info == 0 && anorm < Real<T>.Zero) info = -8;
                if (info != 0) { Report(IsComplex ? "ZGBCON" : "DGBCON", info); return; }
                rcond = ReciprocalCondition(norm, n, anorm,
                    OnVector(n, x => Gbtrs(TransposeOperation.None, n, kl, ku, 1, ab, ipiv, x, out _)),
                    OnVector(n, x => Gbtrs(TransposeOperation.ConjugateTranspose, n, kl, ku, 1, ab, ipiv, x, out _)));
            }

            /// <summary>PBTF2: the Cholesky factorization of the Hermitian positive definite band matrix in ab; info = i &gt; 0 as POTRF.</summary>
            internal static void Pbtrf(MatrixTriangle uplo, int n, int kd, Array2D<E> ab, out int info)
            {
                info = 0;
                bool upper = uplo == MatrixTriangle.Upper;
                if (!upper && uplo != MatrixTriangle.Lower) info = -1;
                else if (n < 0) info = -2;
                else if (kd < 0) info = -3;
                else if (ab.LeadingDimension < kd + 1) info = -5;
                if (info != 0) { Report(IsComplex ? "ZPBTRF" : "DPBTRF", info); return; }
                // The stored element (i, j) of the triangle, zero-based.
                Func<int, int, int> row = upper ? ((i, j) => kd + i - j) : (i, j) => i - j;
                for (int j = 0; j < n; j++)
                {
                    Real<T> ajj = Re(ab[row(j, j), j]);
                    if (ajj <= Real<T>.Zero)
                    {
                        info = j + 1;
                        return;
                    }
                    ajj = Real<T>.Sqrt(ajj);
                    ab[row(j, j), j] = FromReal(ajj);
                    int kn = Math.Min(kd, n - j - 1);
                    E inv = FromReal(Real<T>.One / ajj);
                    if (upper)
                    {
                        // Row j of U; then the trailing block loses conj(u(j, p))·u(j, q).
                        for (int c = j + 1; c <= j + kn; c++) ab[row(j, c), c] = Mul(inv, ab[row(j, c), c]);
                        for (int q = j + 1; q <= j + kn; q++)
                            for (int p = j + 1; p <= q; p++)
                                ab[row(p, q), q] = Sub(ab[row(p, q), q], Mul(Conj(ab[row(j, p), p]), ab[row(j, q), q]));
                    }
                    else
                    {
                        for (int i = j + 1; i <= j + kn; i++) ab[row(i, j), j] = Mul(inv, ab[row(i, j), j]);
                        for (int q = j + 1; q <= j + kn; q++)
                            for (int p = q; p <= j + kn; p++)
                                ab[row(p, q), q] = Sub(ab[row(p, q), q], Mul(ab[row(p, j), j], Conj(ab[row(q, j), j])));
                    }
                    for (int q = j + 1; q <= j + kn; q++)
                        ab[row(q, q), q] = RealPart(ab[row(q, q), q]);
                }
            }

            /// <summary>PBTRS: solves A·X = B with the band Cholesky factor of PBTRF.</summary>
            internal static void Pbtrs(MatrixTriangle uplo, int n, int kd, int nrhs, Array2D<E> ab, Array2D<E> b, out int info)
            {
                info = 0;
                bool upper = uplo == MatrixTriangle.Upper;
                if (!upper && uplo != MatrixTriangle.Lower) info = -1;
                else if (n < 0) info = -2;
                else if (kd < 0) info = -3;
                else if (nrhs < 0) info = -4;
                else if (ab.LeadingDimension < kd + 1) info = -6;
                else if (b.LeadingDimension < Math.Max(1, n)) info = -8;
                if (info != 0) { Report(IsComplex ? "ZPBTRS" : "DPBTRS", info); return; }
                // The factor F (U or L) as a function of the full row and column; zero outside the band.
                Func<int, int, E> f = (i, j) =>
                {
                    if (upper) return i <= j && j - i <= kd ? ab[kd + i - j, j] : Zero;
                    return i >= j && i - j <= kd ? ab[i - j, j] : Zero;
                };
                for (int c = 0; c < nrhs; c++)
                {
                    // Upper: Uᴴ·y = b, then U·x = y. Lower: L·y = b, then Lᴴ·x = y.
                    for (int i = 0; i < n; i++)
                    {
                        E sum = b[i, c];
                        for (int k = Math.Max(0, i - kd); k < i; k++)
                            sum = Sub(sum, Mul(upper ? Conj(f(k, i)) : f(i, k), b[k, c]));
                        b[i, c] = Div(sum, upper ? Conj(f(i, i)) : f(i, i));
                    }
                    for (int i = n - 1; i >= 0; i--)
                    {
                        E sum = b[i, c];
                        for (int k = i + 1; k <= Math.Min(n - 1, i + kd); k++)
                            sum = Sub(sum, Mul(upper ? f(i, k) : Conj(f(k, i)), b[k, c]));
                        b[i, c] = Div(sum, upper ? f(i, i) : Conj(f(i, i)));
                    }
                }
            }

            /// <summary>PBCON: rcond of the positive definite band matrix from its factor (PBTRF) and its 1-norm anorm.</summary>
            internal static void Pbcon(MatrixTriangle uplo, int n, int kd, Array2D<E> ab, Real<T> anorm, out T rcond, out int info)
            {
                rcond = Operations<T>.Zero;
                info = 0;
                if (uplo != MatrixTriangle.Upper && uplo != MatrixTriangle.Lower) info = -1;
                else if (n < 0) info = -2;
                else if (kd < 0) info = -3;
                else if (ab.LeadingDimension < kd + 1) info = -5;
                else if (anorm < Real<T>.Zero) info = -6;
                if (info != 0) { Report(IsComplex ? "ZPBCON" : "DPBCON", info); return; }
                Action<E[]> solve = OnVector(n, x => Pbtrs(uplo, n, kd, 1, ab, x, out _));
                rcond = ReciprocalCondition(MatrixNorm.OneNorm, n, anorm, solve, solve);
            }
        }
    }
}
