using System;
using Extreme.Collections;

// The Householder factorizations of the generic decomposition operations (QR, LQ, QL, RQ) and the products with
// their unitary factors, unblocked, for real and complex elements.
namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    internal static partial class GenericLapack<T>
    {
        internal static partial class Kernel<E>
        {
            /// <summary>
            /// LARFG: the elementary reflector H = I - tau·v·vᴴ with Hᴴ·(alpha; x) = (beta; 0), beta real; x (n - 1
            /// elements) is overwritten with v(1:), alpha with beta. tau is zero when x is zero and alpha real.
            /// </summary>
            internal static void Larfg(int n, ref E alpha, ArraySlice<E> x, out E tau)
            {
                tau = Zero;
                // A complex alpha alone still gets a reflector that makes it real.
                if (n <= 0 || (n == 1 && !IsComplex)) return;
                Real<T> sum = Real<T>.Zero;
                for (int i = 0; i < n - 1; i++)
                {
                    Real<T> ax = Abs(x[i]);
                    sum = sum + ax * ax;
                }
                Real<T> alphr = Re(alpha), alphi = Im(alpha);
                if (sum.IsZero && alphi.IsZero) return;
                Real<T> beta = -Real<T>.Sign(Real<T>.Sqrt(alphr * alphr + alphi * alphi + sum), alphr);
                E b = FromReal(beta);
                tau = Div(Sub(b, alpha), b);
                E scale = Div(One, Sub(alpha, b));
                for (int i = 0; i < n - 1; i++)
                    x[i] = Mul(scale, x[i]);
                alpha = b;
            }

            /// <summary>LARF: applies H = I - tau·v·vᴴ to the m-by-n matrix c from the left (H·c) or the right (c·H).</summary>
            internal static void Larf(MatrixOperationSide side, int m, int n, ArraySlice<E> v, E tau, Array2D<E> c)
            {
                if (IsZero(tau)) return;
                if (side == MatrixOperationSide.Left)
                    for (int j = 0; j < n; j++)
                    {
                        E s = Zero;
                        for (int i = 0; i < m; i++)
                            s = Add(s, Mul(Conj(v[i]), c[i, j]));
                        s = Mul(tau, s);
                        for (int i = 0; i < m; i++)
                            c[i, j] = Sub(c[i, j], Mul(v[i], s));
                    }
                else
                    for (int i = 0; i < m; i++)
                    {
                        E s = Zero;
                        for (int j = 0; j < n; j++)
                            s = Add(s, Mul(c[i, j], v[j]));
                        s = Mul(tau, s);
                        for (int j = 0; j < n; j++)
                            c[i, j] = Sub(c[i, j], Mul(s, Conj(v[j])));
                    }
            }

            static void ConjugateRow(Array2D<E> a, int row, int from, int count)
            {
                if (!IsComplex) return;
                for (int j = from; j < from + count; j++)
                    a[row, j] = Conj(a[row, j]);
            }

            static int CheckFactor(int m, int n, Array2D<E> a)
            {
                return m < 0 ? -1 : n < 0 ? -2 : a.LeadingDimension < Math.Max(1, m) ? -4 : 0;
            }

            /// <summary>GEQR2: A = Q·R; R on and above the diagonal, the reflectors H(i) below it, Q = H(1)···H(k).</summary>
            internal static void Geqrf(int m, int n, Array2D<E> a, Array1D<E> tau, out int info)
            {
                info = CheckFactor(m, n, a);
                if (info != 0) { Report(IsComplex ? "ZGEQRF" : "DGEQRF", info); return; }
                for (int i = 0; i < Math.Min(m, n); i++)
                {
                    E alpha = a[i, i];
                    Larfg(m - i, ref alpha, a.ColumnFrom(Math.Min(i + 1, m - 1), i), out E t);
                    tau[i] = t;
                    a[i, i] = One;
                    if (i < n - 1)
                        Larf(MatrixOperationSide.Left, m - i, n - i - 1, a.ColumnFrom(i, i), Conj(t), a.From(i, i + 1));
                    a[i, i] = alpha;
                }
            }

            /// <summary>GELQ2: A = L·Q; L on and below the diagonal, the reflectors in the rows, Q = H(k)ᴴ···H(1)ᴴ.</summary>
            internal static void Gelqf(int m, int n, Array2D<E> a, Array1D<E> tau, out int info)
            {
                info = CheckFactor(m, n, a);
                if (info != 0) { Report(IsComplex ? "ZGELQF" : "DGELQF", info); return; }
                for (int i = 0; i < Math.Min(m, n); i++)
                {
                    ConjugateRow(a, i, i, n - i);
                    E alpha = a[i, i];
                    Larfg(n - i, ref alpha, a.RowFrom(i, Math.Min(i + 1, n - 1)), out E t);
                    tau[i] = t;
                    a[i, i] = One;
                    if (i < m - 1)
                        Larf(MatrixOperationSide.Right, m - i - 1, n - i, a.RowFrom(i, i), t, a.From(i + 1, i));
                    a[i, i] = alpha;
                    ConjugateRow(a, i, i, n - i);
                }
            }

            /// <summary>GEQL2: A = Q·L; L in the last min(m, n) rows or columns, the reflectors above it, Q = H(k)···H(1).</summary>
            internal static void Geqlf(int m, int n, Array2D<E> a, Array1D<E> tau, out int info)
            {
                info = CheckFactor(m, n, a);
                if (info != 0) { Report(IsComplex ? "ZGEQLF" : "DGEQLF", info); return; }
                int k = Math.Min(m, n);
                for (int i = k - 1; i >= 0; i--)
                {
                    int r = m - k + i, c = n - k + i;
                    E alpha = a[r, c];
                    Larfg(r + 1, ref alpha, a.Column(c), out E t);
                    tau[i] = t;
                    a[r, c] = One;
                    Larf(MatrixOperationSide.Left, r + 1, c, a.Column(c), Conj(t), a);
                    a[r, c] = alpha;
                }
            }

            /// <summary>GERQ2: A = R·Q; R in the last min(m, n) rows or columns, the reflectors in the rows, Q = H(1)ᴴ···H(k)ᴴ.</summary>
            internal static void Gerqf(int m, int n, Array2D<E> a, Array1D<E> tau, out int info)
            {
                info = CheckFactor(m, n, a);
                if (info != 0) { Report(IsComplex ? "ZGERQF" : "DGERQF", info); return; }
                int k = Math.Min(m, n);
                for (int i = k - 1; i >= 0; i--)
                {
                    int r = m - k + i, c = n - k + i;
                    ConjugateRow(a, r, 0, c + 1);
                    E alpha = a[r, c];
                    Larfg(c + 1, ref alpha, a.Row(r), out E t);
                    tau[i] = t;
                    a[r, c] = One;
                    Larf(MatrixOperationSide.Right, r, c + 1, a.Row(r), t, a);
                    a[r, c] = alpha;
                    ConjugateRow(a, r, 0, c);
                }
            }

            static int CheckMultiply(MatrixOperationSide side, TransposeOperation trans, int m, int n, int k, int nq, int lda, int ldaMin, Array2D<E> c)
            {
                if (side != MatrixOperationSide.Left && side != MatrixOperationSide.Right) return -1;
                if (trans != TransposeOperation.None && !Transposed(trans)) return -2;
                if (m < 0) return -3;
                if (n < 0) return -4;
                if (k < 0 || k > nq) return -5;
                if (lda < Math.Max(1, ldaMin)) return -7;
                if (c.LeadingDimension < Math.Max(1, m)) return -10;
                return 0;
            }

            /// <summary>UNM2R (ORM2R): c := op(Q)·c or c·op(Q), Q = H(1)···H(k) of GEQRF.</summary>
            internal static void Unmqr(MatrixOperationSide side, TransposeOperation trans, int m, int n, int k, Array2D<E> a, Array1D<E> tau, Array2D<E> c, out int info)
            {
                bool left = side == MatrixOperationSide.Left, notran = trans == TransposeOperation.None;
                info = CheckMultiply(side, trans, m, n, k, left ? m : n, a.LeadingDimension, left ? m : n, c);
                if (info != 0) { Report(IsComplex ? "ZUNMQR" : "DORMQR", info); return; }
                if (m == 0 || n == 0 || k == 0) return;
                bool forward = left != notran;
                for (int step = 0; step < k; step++)
                {
                    int i = forward ? step : k - 1 - step;
                    E aii = a[i, i];
                    a[i, i] = One;
                    E t = notran ? tau[i] : Conj(tau[i]);
                    if (left) Larf(side, m - i, n, a.ColumnFrom(i, i), t, c.From(i, 0));
                    else Larf(side, m, n - i, a.ColumnFrom(i, i), t, c.From(0, i));
                    a[i, i] = aii;
                }
            }

            /// <summary>UNML2 (ORML2): c := op(Q)·c or c·op(Q), Q = H(k)ᴴ···H(1)ᴴ of GELQF.</summary>
            internal static void Unmlq(MatrixOperationSide side, TransposeOperation trans, int m, int n, int k, Array2D<E> a, Array1D<E> tau, Array2D<E> c, out int info)
            {
                bool left = side == MatrixOperationSide.Left, notran = trans == TransposeOperation.None;
                int nq = left ? m : n;
                info = CheckMultiply(side, trans, m, n, k, nq, a.LeadingDimension, k, c);
                if (info != 0) { Report(IsComplex ? "ZUNMLQ" : "DORMLQ", info); return; }
                if (m == 0 || n == 0 || k == 0) return;
                bool forward = left == notran;
                for (int step = 0; step < k; step++)
                {
                    int i = forward ? step : k - 1 - step;
                    E t = notran ? Conj(tau[i]) : tau[i];
                    if (i < nq - 1) ConjugateRow(a, i, i + 1, nq - i - 1);
                    E aii = a[i, i];
                    a[i, i] = One;
                    if (left) Larf(side, m - i, n, a.RowFrom(i, i), t, c.From(i, 0));
                    else Larf(side, m, n - i, a.RowFrom(i, i), t, c.From(0, i));
                    a[i, i] = aii;
                    if (i < nq - 1) ConjugateRow(a, i, i + 1, nq - i - 1);
                }
            }

            /// <summary>UNM2L (ORM2L): c := op(Q)·c or c·op(Q), Q = H(k)···H(1) of GEQLF.</summary>
            internal static void Unmql(MatrixOperationSide side, TransposeOperation trans, int m, int n, int k, Array2D<E> a, Array1D<E> tau, Array2D<E> c, out int info)
            {
                bool left = side == MatrixOperationSide.Left, notran = trans == TransposeOperation.None;
                int nq = left ? m : n;
                info = CheckMultiply(side, trans, m, n, k, nq, a.LeadingDimension, nq, c);
                if (info != 0) { Report(IsComplex ? "ZUNMQL" : "DORMQL", info); return; }
                if (m == 0 || n == 0 || k == 0) return;
                bool forward = left == notran;
                for (int step = 0; step < k; step++)
                {
                    int i = forward ? step : k - 1 - step;
                    int size = nq - k + i + 1;
                    E t = notran ? tau[i] : Conj(tau[i]);
                    E aii = a[size - 1, i];
                    a[size - 1, i] = One;
                    if (left) Larf(side, size, n, a.Column(i), t, c);
                    else Larf(side, m, size, a.Column(i), t, c);
                    a[size - 1, i] = aii;
                }
            }

            /// <summary>UNMR2 (ORMR2): c := op(Q)·c or c·op(Q), Q = H(1)ᴴ···H(k)ᴴ of GERQF.</summary>
            internal static void Unmrq(MatrixOperationSide side, TransposeOperation trans, int m, int n, int k, Array2D<E> a, Array1D<E> tau, Array2D<E> c, out int info)
            {
                bool left = side == MatrixOperationSide.Left, notran = trans == TransposeOperation.None;
                int nq = left ? m : n;
                info = CheckMultiply(side, trans, m, n, k, nq, a.LeadingDimension, k, c);
                if (info != 0) { Report(IsComplex ? "ZUNMRQ" : "DORMRQ", info); return; }
                if (m == 0 || n == 0 || k == 0) return;
                bool forward = left != notran;
                for (int step = 0; step < k; step++)
                {
                    int i = forward ? step : k - 1 - step;
                    int size = nq - k + i + 1;
                    E t = notran ? Conj(tau[i]) : tau[i];
                    ConjugateRow(a, i, 0, size - 1);
                    E aii = a[i, size - 1];
                    a[i, size - 1] = One;
                    if (left) Larf(side, size, n, a.Row(i), t, c);
                    else Larf(side, m, size, a.Row(i), t, c);
                    a[i, size - 1] = aii;
                    ConjugateRow(a, i, 0, size - 1);
                }
            }

            /// <summary>UNG2R (ORG2R): overwrites a (m by n) with the first n columns of Q = H(1)···H(k) of GEQRF.</summary>
            internal static void Ungqr(int m, int n, int k, Array2D<E> a, Array1D<E> tau)
            {
                for (int j = k; j < n; j++)
                {
                    for (int l = 0; l < m; l++) a[l, j] = Zero;
                    a[j, j] = One;
                }
                for (int i = k - 1; i >= 0; i--)
                {
                    if (i < n - 1)
                    {
                        a[i, i] = One;
                        Larf(MatrixOperationSide.Left, m - i, n - i - 1, a.ColumnFrom(i, i), tau[i], a.From(i, i + 1));
                    }
                    for (int l = i + 1; l < m; l++) a[l, i] = Mul(Neg(tau[i]), a[l, i]);
                    a[i, i] = Sub(One, tau[i]);
                    for (int l = 0; l < i; l++) a[l, i] = Zero;
                }
            }
        }
    }
}
