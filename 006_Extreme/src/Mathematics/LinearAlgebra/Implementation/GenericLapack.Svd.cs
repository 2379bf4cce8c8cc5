using System;
using Extreme.Collections;
using A;

// The singular value decomposition of the generic decomposition operations (GESDD's results): A = U·Σ·Vᴴ by one-sided
// Jacobi rotations (Hestenes), which keep the high relative accuracy of the element type; the singular values come
// back in decreasing order and the singular vectors as GESDD hands them out for each jobz.
namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    internal static partial class GenericLapack<T>
    {
        internal static partial class Kernel<E>
        {
            /// <summary>
            /// GESDD: the singular values s (decreasing) of the m-by-n matrix a and, with jobz 'A', all of U (m by m) and
            /// Vᴴ (n by n); 'S' the first min(m, n) columns of U and rows of Vᴴ; 'O' those of them overwriting a (U
            /// when m ≥ n, Vᴴ otherwise) and the other in full; 'N' none. lwork = -1 only reports the workspace size.
            /// info = 1 when the rotations did not converge.
            /// </summary>
            internal static void Gesdd(char jobz, int m, int n, Array2D<E> a, Array1D<T> s, Array2D<E> u, Array2D<E> vt, Array1D<E> work, int lwork, out int info)
            {
                info = 0;
                int mn = Math.Min(m, n);
                bool wntqa = jobz == 'A', wntqs = jobz == 'S', wntqo = jobz == 'O', wntqn = jobz == 'N';
                if (!(wntqa || wntqs || wntqo || wntqn)) info = -1;
                else if (m < 0) info = -2;
                else if (n < 0) info = -3;
                else if (a.LeadingDimension < Math.Max(1, m)) info = -5;
                else if (u.LeadingDimension < 1 || ((wntqa || wntqs) && u.LeadingDimension < m) || (wntqo && m < n && u.LeadingDimension < m)) info = -8;
                else if (vt.LeadingDimension < 1 || (wntqa && vt.LeadingDimension < n) || (wntqs && vt.LeadingDimension < mn) || (wntqo && m >= n && vt.LeadingDimension < n)) info = -10;
                if (info == 0)
                {
                    work[0] = One;
                    if (lwork < 1 && lwork != -1) info = -12;
                }
                if (info != 0) { Report(IsComplex ? "ZGESDD" : "DGESDD", info); return; }
                if (lwork == -1 || m == 0 || n == 0) return;
                // B holds A (m ≥ n) or Aᴴ (m < n): p rows, q ≤ p columns; B = W·Σ·Vᴴ with W's columns from B's.
                bool tall = m >= n;
                int p = tall ? m : n, q = mn;
                var b = new E[p, q];
                for (int i = 0; i < p; i++)
                    for (int j = 0; j < q; j++)
                        b[i, j] = tall ? a[i, j] : Conj(a[j, i]);
                var v = new E[q, q];
                for (int i = 0; i < q; i++)
                    for (int j = 0; j < q; j++)
                        v[i, j] = i == j ? One : Zero;
                Real<T> eps = VE<T>.cc('E'), tol = eps * Real<T>.FromInt(p);
                bool converged = false;
                for (int sweep = 0; sweep < 75 && !converged; sweep++)
                {
                    converged = true;
                    for (int i = 0; i < q - 1; i++)
                        for (int j = i + 1; j < q; j++)
                        {
                            Real<T> alpha = Real<T>.Zero, beta = Real<T>.Zero;
                            E gamma = Zero;
                            for (int k = 0; k < p; k++)
                            {
                                Real<T> x = Abs(b[k, i]), y = Abs(b[k, j]);
                                alpha = alpha + x * x;
                                beta = beta + y * y;
                                gamma = Add(gamma, Mul(Conj(b[k, i]), b[k, j]));
                            }
                            Real<T> g = Abs(gamma);
                            if (g.IsZero || alpha.IsZero || beta.IsZero || g <= tol * Real<T>.Sqrt(alpha) * Real<T>.Sqrt(beta))
                                continue;
                            converged = false;
                            // The real rotation that diagonalizes the Gram matrix of (b_i, conj(phase)·b_j).
                            Real<T> zeta = (beta - alpha) / (2.0 * g);
                            Real<T> t = zeta.IsZero ? Real<T>.One : Real<T>.Sign(Real<T>.One, zeta) / (Real<T>.Abs(zeta) + Real<T>.Sqrt(1.0 + zeta * zeta));
                            Real<T> c = Real<T>.One / Real<T>.Sqrt(1.0 + t * t), sn = c * t;
                            E phase = Conj(Scale(Real<T>.One / g, gamma));
                            E ec = FromReal(c), es = FromReal(sn);
                            for (int k = 0; k < p; k++)
                            {
                                E bi = b[k, i], bj = Mul(phase, b[k, j]);
                                b[k, i] = Sub(Mul(ec, bi), Mul(es, bj));
                                b[k, j] = Add(Mul(es, bi), Mul(ec, bj));
                            }
                            for (int k = 0; k < q; k++)
                            {
                                E vi = v[k, i], vj = Mul(phase, v[k, j]);
                                v[k, i] = Sub(Mul(ec, vi), Mul(es, vj));
                                v[k, j] = Add(Mul(es, vi), Mul(ec, vj));
                            }
                        }
                }
                if (!converged) info = 1;
                // The singular values in decreasing order.
                var sigma = new Real<T>[q];
                var order = new int[q];
                for (int j = 0; j < q; j++)
                {
                    Real<T> sum = Real<T>.Zero;
                    for (int k = 0; k < p; k++) { Real<T> x = Abs(b[k, j]); sum = sum + x * x; }
                    sigma[j] = Real<T>.Sqrt(sum);
                    order[j] = j;
                }
                Array.Sort(order, (x, y) => Operations<T>.Compare(sigma[y], sigma[x]));
                for (int j = 0; j < q; j++) s[j] = sigma[order[j]];
                if (wntqn) return;
                // W (p by p, or p by q): the normalized columns of B, completed to an orthonormal set.
                var w = new E[p, p];
                var filled = new bool[p];
                Real<T> small = sigma.Length > 0 ? sigma[order[0]] * eps * Real<T>.FromInt(p) : Real<T>.Zero;
                for (int j = 0; j < q; j++)
                {
                    Real<T> sj = sigma[order[j]];
                    if (sj.IsZero || sj <= small) continue;
                    for (int k = 0; k < p; k++) w[k, j] = Scale(Real<T>.One / sj, b[k, order[j]]);
                    filled[j] = true;
                }
                CompleteOrthonormal(p, w, filled);
                // Vᴴ of B, in the same order.
                var vh = new E[q, q];
                for (int j = 0; j < q; j++)
                    for (int k = 0; k < q; k++)
                        vh[j, k] = Conj(v[k, order[j]]);
                // A = W·Σ·Vᴴ (m ≥ n) or A = V·Σ·Wᴴ (m < n).
                int ucols = wntqa ? m : mn, vtrows = wntqa ? n : mn;
                Func<int, int, E> uOf = (i, j) => tall ? w[i, j] : Conj(vh[j, i]);
                Func<int, int, E> vtOf = (i, j) => tall ? vh[i, j] : Conj(w[j, i]);
                if (wntqo && tall)
                {
                    for (int i = 0; i < m; i++) for (int j = 0; j < n; j++) a[i, j] = uOf(i, j);
                    for (int i = 0; i < n; i++) for (int j = 0; j < n; j++) vt[i, j] = vtOf(i, j);
                }
                else if (wntqo)
                {
                    for (int i = 0; i < m; i++) for (int j = 0; j < m; j++) u[i, j] = uOf(i, j);
                    for (int i = 0; i < m; i++) for (int j = 0; j < n; j++) a[i, j] = vtOf(i, j);
                }
                else
                {
                    for (int i = 0; i < m; i++) for (int j = 0; j < ucols; j++) u[i, j] = uOf(i, j);
                    for (int i = 0; i < vtrows; i++) for (int j = 0; j < n; j++) vt[i, j] = vtOf(i, j);
                }
            }

            // Fills the columns of w (p by p) not yet filled with unit vectors orthogonal to all others (Gram-Schmidt
            // twice on the unit vectors e_k).
            static void CompleteOrthonormal(int p, E[,] w, bool[] filled)
            {
                int next = 0;
                for (int j = 0; j < p; j++)
                {
                    if (filled[j]) continue;
                    for (; next < p; next++)
                    {
                        var x = new E[p];
                        for (int i = 0; i < p; i++) x[i] = i == next ? One : Zero;
                        for (int pass = 0; pass < 2; pass++)
                            for (int c = 0; c < p; c++)
                            {
                                if (!filled[c]) continue;
                                E dot = Zero;
                                for (int i = 0; i < p; i++) dot = Add(dot, Mul(Conj(w[i, c]), x[i]));
                                for (int i = 0; i < p; i++) x[i] = Sub(x[i], Mul(dot, w[i, c]));
                            }
                        Real<T> norm = Real<T>.Zero;
                        for (int i = 0; i < p; i++) { Real<T> a = Abs(x[i]); norm = norm + a * a; }
                        norm = Real<T>.Sqrt(norm);
                        if (norm > 0.5)
                        {
                            for (int i = 0; i < p; i++) w[i, j] = Scale(Real<T>.One / norm, x[i]);
                            filled[j] = true;
                            next++;
                            break;
                        }
                    }
                }
            }
        }
    }
}
