using System;
using Extreme.Collections;

// The Bunch-Kaufman factorization A = U·D·Uᴴ or L·D·Lᴴ of a Hermitian (for real elements: symmetric) indefinite
// matrix and the solves, inverse and condition estimate that use it (HETF2, HETRS, HETRI, HECON; for real elements
// SYTRI and SYCON on the factorization of SYTRF). The loops run on one-based views of the arrays, as the routines'
// pivots are one-based: a positive ipiv(k) is a 1-by-1 block, equal negative ipiv(k), ipiv(k±1) a 2-by-2 block.
namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    internal static partial class GenericLapack<T>
    {
        internal static partial class Kernel<E>
        {
            static E RealPart(E a) { return FromReal(Re(a)); }

            /// <summary>HETF2: the factorization A = U·D·Uᴴ (upper) or L·D·Lᴴ (lower); info = i &gt; 0 when D(i, i) is exactly zero.</summary>
            internal static void Hetrf(MatrixTriangle uplo, int n, Array2D<E> a, Array1D<int> ipiv, out int info)
            {
                info = 0;
                bool upper = uplo == MatrixTriangle.Upper;
                if (!upper && uplo != MatrixTriangle.Lower) info = -1;
                else if (n < 0) info = -2;
                else if (a.LeadingDimension < Math.Max(1, n)) info = -4;
                if (info != 0) { Report(IsComplex ? "ZHETRF" : "DSYTRF", info); return; }
                Array2D<E> A = a.From(-1, -1);
                Array1D<int> P = ipiv.From(-1);
                Real<T> alpha = (1.0 + Real<T>.Sqrt(17.0)) / 8.0, zero = Real<T>.Zero;
                if (upper)
                {
                    int k = n;
                    while (k >= 1)
                    {
                        int kstep = 1, kp, imax = 0;
                        Real<T> absakk = Real<T>.Abs(Re(A[k, k])), colmax = zero;
                        if (k > 1)
                        {
                            imax = 1;
                            for (int i = 2; i < k; i++) if (Abs1(A[i, k]) > Abs1(A[imax, k])) imax = i;
                            colmax = Abs1(A[imax, k]);
                        }
                        if (Real<T>.Max(absakk, colmax).IsZero || Operations<T>.IsNaN(absakk))
                        {
                            if (info == 0) info = k;
                            kp = k;
                            A[k, k] = RealPart(A[k, k]);
                        }
                        else
                        {
                            if (absakk >= alpha * colmax)
                                kp = k;
                            else
                            {
                                int jmax = imax + 1;
                                for (int j = imax + 2; j <= k; j++) if (Abs1(A[imax, j]) > Abs1(A[imax, jmax])) jmax = j;
                                Real<T> rowmax = Abs1(A[imax, jmax]);
                                if (imax > 1)
                                {
                                    jmax = 1;
                                    for (int j = 2; j < imax; j++) if (Abs1(A[j, imax]) > Abs1(A[jmax, imax])) jmax = j;
                                    rowmax = Real<T>.Max(rowmax, Abs1(A[jmax, imax]));
                                }
                                if (absakk >= alpha * colmax * (colmax / rowmax)) kp = k;
                                else if (Real<T>.Abs(Re(A[imax, imax])) >= alpha * rowmax) kp = imax;
                                else { kp = imax; kstep = 2; }
                            }
                            int kk = k - kstep + 1;
                            if (kp != kk)
                            {
                                // Interchange rows and columns kk and kp in the leading submatrix.
                                for (int i = 1; i < kp; i++) { E t = A[i, kk]; A[i, kk] = A[i, kp]; A[i, kp] = t; }
                                for (int j = kp + 1; j < kk; j++) { E t = Conj(A[j, kk]); A[j, kk] = Conj(A[kp, j]); A[kp, j] = t; }
                                A[kp, kk] = Conj(A[kp, kk]);
                                E r1 = RealPart(A[kk, kk]);
                                A[kk, kk] = RealPart(A[kp, kp]);
                                A[kp, kp] = r1;
                                if (kstep == 2)
                                {
                                    A[k, k] = RealPart(A[k, k]);
                                    E t = A[k - 1, k]; A[k - 1, k] = A[kp, k]; A[kp, k] = t;
                                }
                            }
                            else
                            {
                                A[k, k] = RealPart(A[k, k]);
                                if (kstep == 2) A[k - 1, k - 1] = RealPart(A[k - 1, k - 1]);
                            }
                            if (kstep == 1)
                            {
                                // A(1:k-1, 1:k-1) -= x·xᴴ/d(k), x = A(1:k-1, k); then x /= d(k).
                                E r1 = FromReal(Real<T>.One / Re(A[k, k]));
                                for (int j = 1; j < k; j++)
                                {
                                    for (int i = 1; i <= j; i++)
                                        A[i, j] = Sub(A[i, j], Mul(r1, Mul(A[i, k], Conj(A[j, k]))));
                                    A[j, j] = RealPart(A[j, j]);
                                }
                                for (int i = 1; i < k; i++) A[i, k] = Mul(r1, A[i, k]);
                            }
                            else if (k > 2)
                            {
                                Real<T> d = Abs(A[k - 1, k]);
                                Real<T> d22 = Re(A[k - 1, k - 1]) / d, d11 = Re(A[k, k]) / d;
                                Real<T> tt = Real<T>.One / (d11 * d22 - 1.0);
                                E d12 = Scale(Real<T>.One / d, A[k - 1, k]);
                                E dd = FromReal(tt / d), e11 = FromReal(d11), e22 = FromReal(d22);
                                for (int j = k - 2; j >= 1; j--)
                                {
                                    E wkm1 = Mul(dd, Sub(Mul(e11, A[j, k - 1]), Mul(Conj(d12), A[j, k])));
                                    E wk = Mul(dd, Sub(Mul(e22, A[j, k]), Mul(d12, A[j, k - 1])));
                                    for (int i = j; i >= 1; i--)
                                        A[i, j] = Sub(Sub(A[i, j], Mul(A[i, k], Conj(wk))), Mul(A[i, k - 1], Conj(wkm1)));
                                    A[j, k] = wk;
                                    A[j, k - 1] = wkm1;
                                    A[j, j] = RealPart(A[j, j]);
                                }
                            }
                        }
                        if (kstep == 1) P[k] = kp;
                        else { P[k] = -kp; P[k - 1] = -kp; }
                        k -= kstep;
                    }
                }
                else
                {
                    int k = 1;
                    while (k <= n)
                    {
                        int kstep = 1, kp, imax = 0;
                        Real<T> absakk = Real<T>.Abs(Re(A[k, k])), colmax = zero;
                        if (k < n)
                        {
                            imax = k + 1;
                            for (int i = k + 2; i <= n; i++) if (Abs1(A[i, k]) > Abs1(A[imax, k])) imax = i;
                            colmax = Abs1(A[imax, k]);
                        }
                        if (Real<T>.Max(absakk, colmax).IsZero || Operations<T>.IsNaN(absakk))
                        {
                            if (info == 0) info = k;
                            kp = k;
                            A[k, k] = RealPart(A[k, k]);
                        }
                        else
                        {
                            if (absakk >= alpha * colmax)
                                kp = k;
                            else
                            {
                                int jmax = k;
                                for (int j = k + 1; j < imax; j++) if (Abs1(A[imax, j]) > Abs1(A[imax, jmax])) jmax = j;
                                Real<T> rowmax = Abs1(A[imax, jmax]);
                                if (imax < n)
                                {
                                    jmax = imax + 1;
                                    for (int j = imax + 2; j <= n; j++) if (Abs1(A[j, imax]) > Abs1(A[jmax, imax])) jmax = j;
                                    rowmax = Real<T>.Max(rowmax, Abs1(A[jmax, imax]));
                                }
                                if (absakk >= alpha * colmax * (colmax / rowmax)) kp = k;
                                else if (Real<T>.Abs(Re(A[imax, imax])) >= alpha * rowmax) kp = imax;
                                else { kp = imax; kstep = 2; }
                            }
                            int kk = k + kstep - 1;
                            if (kp != kk)
                            {
                                // Interchange rows and columns kk and kp in the trailing submatrix.
                                for (int i = kp + 1; i <= n; i++) { E t = A[i, kk]; A[i, kk] = A[i, kp]; A[i, kp] = t; }
                                for (int j = kk + 1; j < kp; j++) { E t = Conj(A[j, kk]); A[j, kk] = Conj(A[kp, j]); A[kp, j] = t; }
                                A[kp, kk] = Conj(A[kp, kk]);
                                E r1 = RealPart(A[kk, kk]);
                                A[kk, kk] = RealPart(A[kp, kp]);
                                A[kp, kp] = r1;
                                if (kstep == 2)
                                {
                                    A[k, k] = RealPart(A[k, k]);
                                    E t = A[k + 1, k]; A[k + 1, k] = A[kp, k]; A[kp, k] = t;
                                }
                            }
                            else
                            {
                                A[k, k] = RealPart(A[k, k]);
                                if (kstep == 2) A[k + 1, k + 1] = RealPart(A[k + 1, k + 1]);
                            }
                            if (kstep == 1)
                            {
                                if (k < n)
                                {
                                    E r1 = FromReal(Real<T>.One / Re(A[k, k]));
                                    for (int j = k + 1; j <= n; j++)
                                    {
                                        for (int i = j; i <= n; i++)
                                            A[i, j] = Sub(A[i, j], Mul(r1, Mul(A[i, k], Conj(A[j, k]))));
                                        A[j, j] = RealPart(A[j, j]);
                                    }
                                    for (int i = k + 1; i <= n; i++) A[i, k] = Mul(r1, A[i, k]);
                                }
                            }
                            else if (k < n - 1)
                            {
                                Real<T> d = Abs(A[k + 1, k]);
                                Real<T> d11 = Re(A[k + 1, k + 1]) / d, d22 = Re(A[k, k]) / d;
                                Real<T> tt = Real<T>.One / (d11 * d22 - 1.0);
                                E d21 = Scale(Real<T>.One / d, A[k + 1, k]);
                                E dd = FromReal(tt / d), e11 = FromReal(d11), e22 = FromReal(d22);
                                for (int j = k + 2; j <= n; j++)
                                {
                                    E wk = Mul(dd, Sub(Mul(e11, A[j, k]), Mul(d21, A[j, k + 1])));
                                    E wkp1 = Mul(dd, Sub(Mul(e22, A[j, k + 1]), Mul(Conj(d21), A[j, k])));
                                    for (int i = j; i <= n; i++)
                                        A[i, j] = Sub(Sub(A[i, j], Mul(A[i, k], Conj(wk))), Mul(A[i, k + 1], Conj(wkp1)));
                                    A[j, k] = wk;
                                    A[j, k + 1] = wkp1;
                                    A[j, j] = RealPart(A[j, j]);
                                }
                            }
                        }
                        if (kstep == 1) P[k] = kp;
                        else { P[k] = -kp; P[k + 1] = -kp; }
                        k += kstep;
                    }
                }
            }

            static void SwapRows(Array2D<E> b, int i, int j, int nrhs)
            {
                if (i == j) return;
                for (int c = 1; c <= nrhs; c++) { E t = b[i, c]; b[i, c] = b[j, c]; b[j, c] = t; }
            }

            /// <summary>HETRS: solves A·X = B with the factorization of HETF2 (one-based views of a, ipiv and b).</summary>
            internal static void Hetrs(MatrixTriangle uplo, int n, int nrhs, Array2D<E> a, Array1D<int> ipiv, Array2D<E> b, out int info)
            {
                info = 0;
                bool upper = uplo == MatrixTriangle.Upper;
                if (!upper && uplo != MatrixTriangle.Lower) info = -1;
                else if (n < 0) info = -2;
                else if (nrhs < 0) info = -3;
                else if (a.LeadingDimension < Math.Max(1, n)) info = -5;
                else if (b.LeadingDimension < Math.Max(1, n)) info = -8;
                if (info != 0) { Report(IsComplex ? "ZHETRS" : "DSYTRS", info); return; }
                if (n == 0 || nrhs == 0) return;
                Array2D<E> A = a.From(-1, -1), B = b.From(-1, -1);
                Array1D<int> P = ipiv.From(-1);
                if (upper)
                {
                    // U·D·X = B.
                    int k = n;
                    while (k >= 1)
                    {
                        if (P[k] > 0)
                        {
                            SwapRows(B, k, P[k], nrhs);
                            for (int c = 1; c <= nrhs; c++)
                            {
                                for (int i = 1; i < k; i++) B[i, c] = Sub(B[i, c], Mul(A[i, k], B[k, c]));
                                B[k, c] = Scale(Real<T>.One / Re(A[k, k]), B[k, c]);
                            }
                            k--;
                        }
                        else
                        {
                            SwapRows(B, k - 1, -P[k], nrhs);
                            E akm1k = A[k - 1, k], akm1 = Div(A[k - 1, k - 1], akm1k), ak = Div(A[k, k], Conj(akm1k));
                            E denom = Sub(Mul(akm1, ak), One);
                            for (int c = 1; c <= nrhs; c++)
                            {
                                for (int i = 1; i < k - 1; i++)
                                    B[i, c] = Sub(Sub(B[i, c], Mul(A[i, k], B[k, c])), Mul(A[i, k - 1], B[k - 1, c]));
                                E bkm1 = Div(B[k - 1, c], akm1k), bk = Div(B[k, c], Conj(akm1k));
                                B[k - 1, c] = Div(Sub(Mul(ak, bkm1), bk), denom);
                                B[k, c] = Div(Sub(Mul(akm1, bk), bkm1), denom);
                            }
                            k -= 2;
                        }
                    }
                    // Uᴴ·X = B.
                    k = 1;
                    while (k <= n)
                    {
                        int step = P[k] > 0 ? 1 : 2;
                        for (int c = 1; c <= nrhs; c++)
                            for (int r = k; r < k + step; r++)
                                for (int i = 1; i < k; i++)
                                    B[r, c] = Sub(B[r, c], Mul(Conj(A[i, r]), B[i, c]));
                        SwapRows(B, k, Math.Abs(P[k]), nrhs);
                        k += step;
                    }
                }
                else
                {
                    // L·D·X = B.
                    int k = 1;
                    while (k <= n)
                    {
                        if (P[k] > 0)
                        {
                            SwapRows(B, k, P[k], nrhs);
                            for (int c = 1; c <= nrhs; c++)
                            {
                                for (int i = k + 1; i <= n; i++) B[i, c] = Sub(B[i, c], Mul(A[i, k], B[k, c]));
                                B[k, c] = Scale(Real<T>.One / Re(A[k, k]), B[k, c]);
                            }
                            k++;
                        }
                        else
                        {
                            SwapRows(B, k + 1, -P[k], nrhs);
                            E akm1k = A[k + 1, k], akm1 = Div(A[k, k], Conj(akm1k)), ak = Div(A[k + 1, k + 1], akm1k);
                            E denom = Sub(Mul(akm1, ak), One);
                            for (int c = 1; c <= nrhs; c++)
                            {
                                for (int i = k + 2; i <= n; i++)
                                    B[i, c] = Sub(Sub(B[i, c], Mul(A[i, k], B[k, c])), Mul(A[i, k + 1], B[k + 1, c]));
                                E bkm1 = Div(B[k, c], Conj(akm1k)), bk = Div(B[k + 1, c], akm1k);
                                B[k, c] = Div(Sub(Mul(ak, bkm1), bk), denom);
                                B[k + 1, c] = Div(Sub(Mul(akm1, bk), bkm1), denom);
                            }
                            k += 2;
                        }
                    }
                    // Lᴴ·X = B.
                    k = n;
                    while (k >= 1)
                    {
                        int step = P[k] > 0 ? 1 : 2;
                        for (int c = 1; c <= nrhs; c++)
                            for (int r = k; r > k - step; r--)
                                for (int i = k + 1; i <= n; i++)
                                    B[r, c] = Sub(B[r, c], Mul(Conj(A[i, r]), B[i, c]));
                        SwapRows(B, k, Math.Abs(P[k]), nrhs);
                        k -= step;
                    }
                }
            }

            /// <summary>The Hermitian product y = S·x of the block of A from (lo, lo) to (hi, hi) (one-based), stored in its upper or lower triangle.</summary>
            static E[] HermitianProduct(bool upper, Array2D<E> A, int lo, int hi, E[] x)
            {
                var y = new E[hi - lo + 1];
                for (int i = lo; i <= hi; i++)
                {
                    E sum = Zero;
                    for (int j = lo; j <= hi; j++)
                    {
                        E aij = i == j ? RealPart(A[i, i]) : (upper == (i < j)) ? A[i, j] : Conj(A[j, i]);
                        sum = Add(sum, Mul(aij, x[j - lo]));
                    }
                    y[i - lo] = sum;
                }
                return y;
            }

            /// <summary>HETRI: the inverse of A from the factorization of HETF2 (SYTRI for real elements), in the same triangle; info = i &gt; 0 when D(i, i) is zero.</summary>
            internal static void Hetri(MatrixTriangle uplo, int n, Array2D<E> a, Array1D<int> ipiv, out int info)
            {
                info = 0;
                bool upper = uplo == MatrixTriangle.Upper;
                if (!upper && uplo != MatrixTriangle.Lower) info = -1;
                else if (n < 0) info = -2;
                else if (a.LeadingDimension < Math.Max(1, n)) info = -4;
                if (info != 0) { Report(IsComplex ? "ZHETRI" : "DSYTRI", info); return; }
                if (n == 0) return;
                Array2D<E> A = a.From(-1, -1);
                Array1D<int> P = ipiv.From(-1);
                for (int i = n; i >= 1; i--)
                    if (P[i] > 0 && IsZero(A[i, i])) { info = i; return; }
                if (upper)
                {
                    int k = 1;
                    while (k <= n)
                    {
                        int kstep;
                        if (P[k] > 0)
                        {
                            A[k, k] = FromReal(Real<T>.One / Re(A[k, k]));
                            if (k > 1)
                                UpdateColumn(true, A, k, 1, k - 1);
                            kstep = 1;
                        }
                        else
                        {
                            Real<T> t = Abs(A[k, k + 1]);
                            Real<T> ak = Re(A[k, k]) / t, akp1 = Re(A[k + 1, k + 1]) / t;
                            E akkp1 = Scale(Real<T>.One / t, A[k, k + 1]);
                            Real<T> d = t * (ak * akp1 - 1.0);
                            A[k, k] = FromReal(akp1 / d);
                            A[k + 1, k + 1] = FromReal(ak / d);
                            A[k, k + 1] = Scale(-Real<T>.One / d, akkp1);
                            if (k > 1)
                            {
                                UpdateColumn(true, A, k, 1, k - 1);
                                E dot = Zero;
                                for (int i = 1; i < k; i++) dot = Add(dot, Mul(Conj(A[i, k]), A[i, k + 1]));
                                A[k, k + 1] = Sub(A[k, k + 1], dot);
                                UpdateColumn(true, A, k + 1, 1, k - 1);
                            }
                            kstep = 2;
                        }
                        int kp = Math.Abs(P[k]);
                        if (kp != k)
                        {
                            for (int i = 1; i < kp; i++) { E t = A[i, k]; A[i, k] = A[i, kp]; A[i, kp] = t; }
                            for (int j = kp + 1; j < k; j++) { E t = Conj(A[j, k]); A[j, k] = Conj(A[kp, j]); A[kp, j] = t; }
                            A[kp, k] = Conj(A[kp, k]);
                            { E t = A[k, k]; A[k, k] = A[kp, kp]; A[kp, kp] = t; }
                            if (kstep == 2) { E t = A[k, k + 1]; A[k, k + 1] = A[kp, k + 1]; A[kp, k + 1] = t; }
                        }
                        k += kstep;
                    }
                }
                else
                {
                    int k = n;
                    while (k >= 1)
                    {
                        int kstep;
                        if (P[k] > 0)
                        {
                            A[k, k] = FromReal(Real<T>.One / Re(A[k, k]));
                            if (k < n)
                                UpdateColumn(false, A, k, k + 1, n);
                            kstep = 1;
                        }
                        else
                        {
                            Real<T> t = Abs(A[k, k - 1]);
                            Real<T> ak = Re(A[k - 1, k - 1]) / t, akp1 = Re(A[k, k]) / t;
                            E akkp1 = Scale(Real<T>.One / t, A[k, k - 1]);
                            Real<T> d = t * (ak * akp1 - 1.0);
                            A[k - 1, k - 1] = FromReal(akp1 / d);
                            A[k, k] = FromReal(ak / d);
                            A[k, k - 1] = Scale(-Real<T>.One / d, akkp1);
                            if (k < n)
                            {
                                UpdateColumn(false, A, k, k + 1, n);
                                E dot = Zero;
                                for (int i = k + 1; i <= n; i++) dot = Add(dot, Mul(Conj(A[i, k]), A[i, k - 1]));
                                A[k, k - 1] = Sub(A[k, k - 1], dot);
                                UpdateColumn(false, A, k - 1, k + 1, n);
                            }
                            kstep = 2;
                        }
                        int kp = Math.Abs(P[k]);
                        if (kp != k)
                        {
                            for (int i = kp + 1; i <= n; i++) { E t = A[i, k]; A[i, k] = A[i, kp]; A[i, kp] = t; }
                            for (int j = k + 1; j < kp; j++) { E t = Conj(A[j, k]); A[j, k] = Conj(A[kp, j]); A[kp, j] = t; }
                            A[kp, k] = Conj(A[kp, k]);
                            { E t = A[k, k]; A[k, k] = A[kp, kp]; A[kp, kp] = t; }
                            if (kstep == 2) { E t = A[k, k - 1]; A[k, k - 1] = A[kp, k - 1]; A[kp, k - 1] = t; }
                        }
                        k -= kstep;
                    }
                }
            }

            // Column col of the inverse from the inverted block lo..hi: w = A(lo:hi, col); A(lo:hi, col) = -S·w;
            // A(col, col) -= Re(wᴴ·A(lo:hi, col)).
            static void UpdateColumn(bool upper, Array2D<E> A, int col, int lo, int hi)
            {
                var w = new E[hi - lo + 1];
                for (int i = lo; i <= hi; i++) w[i - lo] = A[i, col];
                E[] y = HermitianProduct(upper, A, lo, hi, w);
                E dot = Zero;
                for (int i = lo; i <= hi; i++)
                {
                    A[i, col] = Neg(y[i - lo]);
                    dot = Add(dot, Mul(Conj(w[i - lo]), A[i, col]));
                }
                A[col, col] = FromReal(Re(A[col, col]) - Re(dot));
            }

            /// <summary>HECON (SYCON): rcond of A from the factorization of HETF2/SYTRF and the 1-norm anorm of A.</summary>
            internal static void Hecon(MatrixTriangle uplo, int n, Array2D<E> a, Array1D<int> ipiv, Real<T> anorm, out T rcond, out int info)
            {
                rcond = Operations<T>.Zero;
                info = 0;
                if (uplo != MatrixTriangle.Upper && uplo != MatrixTriangle.Lower) info = -1;
                else if (n < 0) info = -2;
                else if (a.LeadingDimension < Math.Max(1, n)) info = -4;
                else if (anorm < Real<T>.Zero) info = -6;
                if (info != 0) { Report(IsComplex ? "ZHECON" : "DSYCON", info); return; }
                if (n == 0) { rcond = Operations<T>.One; return; }
                if (anorm <= Real<T>.Zero) return;
                for (int i = 0; i < n; i++)
                    if (ipiv[i] > 0 && IsZero(a[i, i])) return;
                Action<E[]> solve = OnVector(n, x => Hetrs(uplo, n, 1, a, ipiv, x, out _));
                rcond = ReciprocalCondition(MatrixNorm.OneNorm, n, anorm, solve, solve);
            }
        }
    }
}
