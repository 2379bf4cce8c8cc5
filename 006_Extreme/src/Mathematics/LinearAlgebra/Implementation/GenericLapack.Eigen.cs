using System;
using Extreme.Collections;
using A;

// The eigenvalue drivers of the generic decomposition operations: the Hermitian (symmetric) problem by reduction to
// real tridiagonal form (HETD2) and divide and conquer (DSTEDC, ZSTEDC), and the general problem by balancing
// (GEBAL), Hessenberg reduction, the Hessenberg QR iteration (DHSEQR, ZHSEQR) and the eigenvectors of the Schur form
// by substitution, back-transformed (GEBAK) and normalized as DGEEV and ZGEEV do.
namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    internal static partial class GenericLapack<T>
    {
        internal static partial class Kernel<E>
        {
            /// <summary>
            /// HETD2 (SYTD2): reduces the Hermitian matrix in the triangle uplo of a to real symmetric tridiagonal form
            /// Qᴴ·A·Q = (d, e); the reflectors stay in a (as LAPACK stores them) with their scalars in tau.
            /// </summary>
            internal static void Hetrd(MatrixTriangle uplo, int n, Array2D<E> a, Array1D<T> d, Array1D<T> e, Array1D<E> tau)
            {
                if (n <= 0) return;
                if (uplo == MatrixTriangle.Upper)
                {
                    a[n - 1, n - 1] = RealPart(a[n - 1, n - 1]);
                    for (int i = n - 2; i >= 0; i--)
                    {
                        // H(i) annihilates a(0:i-1, i+1).
                        E alpha = a[i, i + 1];
                        Larfg(i + 1, ref alpha, a.Column(i + 1), out E taui);
                        e[i] = Re(alpha);
                        if (!IsZero(taui))
                        {
                            a[i, i + 1] = One;
                            RankTwoUpdate(true, a, 0, i, a.Column(i + 1), taui);
                        }
                        else
                            a[i, i] = RealPart(a[i, i]);
                        a[i, i + 1] = FromReal(e[i]);
                        d[i + 1] = Re(a[i + 1, i + 1]);
                        tau[i] = taui;
                    }
                    d[0] = Re(a[0, 0]);
                }
                else
                {
                    a[0, 0] = RealPart(a[0, 0]);
                    for (int i = 0; i < n - 1; i++)
                    {
                        // H(i) annihilates a(i+2:n-1, i).
                        E alpha = a[i + 1, i];
                        Larfg(n - i - 1, ref alpha, a.ColumnFrom(Math.Min(i + 2, n - 1), i), out E taui);
                        e[i] = Re(alpha);
                        if (!IsZero(taui))
                        {
                            a[i + 1, i] = One;
                            RankTwoUpdate(false, a, i + 1, n - 1, a.ColumnFrom(i + 1, i), taui);
                        }
                        else
                            a[i + 1, i + 1] = RealPart(a[i + 1, i + 1]);
                        a[i + 1, i] = FromReal(e[i]);
                        d[i] = Re(a[i, i]);
                        tau[i] = taui;
                    }
                    d[n - 1] = Re(a[n - 1, n - 1]);
                }
            }

            // The block lo..hi of A (one triangle stored) loses v·wᴴ + w·vᴴ, w = x - ½·tau·(xᴴ·v)·v and x = tau·A·v.
            static void RankTwoUpdate(bool upper, Array2D<E> a, int lo, int hi, Array1D<E> v, E tau)
            {
                int m = hi - lo + 1;
                var x = new E[m];
                for (int i = 0; i < m; i++)
                {
                    E sum = Zero;
                    for (int j = 0; j < m; j++)
                    {
                        int r = lo + i, c = lo + j;
                        E arc = r == c ? RealPart(a[r, r]) : (upper == (r < c)) ? a[r, c] : Conj(a[c, r]);
                        sum = Add(sum, Mul(arc, v[j]));
                    }
                    x[i] = Mul(tau, sum);
                }
                E dot = Zero;
                for (int i = 0; i < m; i++) dot = Add(dot, Mul(Conj(x[i]), v[i]));
                E alpha = Mul(FromReal(-0.5), Mul(tau, dot));
                for (int i = 0; i < m; i++) x[i] = Add(x[i], Mul(alpha, v[i]));
                for (int j = 0; j < m; j++)
                    for (int i = upper ? 0 : j; i <= (upper ? j : m - 1); i++)
                    {
                        int r = lo + i, c = lo + j;
                        a[r, c] = Sub(a[r, c], Add(Mul(v[i], Conj(x[j])), Mul(x[i], Conj(v[j]))));
                        if (r == c) a[r, c] = RealPart(a[r, c]);
                    }
            }

            /// <summary>UNMTR with side Left, no transposition: c := Q·c, Q of the reduction HETD2 (m-by-n c, m the order).</summary>
            internal static void Unmtr(MatrixTriangle uplo, int m, int n, Array2D<E> a, Array1D<E> tau, Array2D<E> c)
            {
                if (m <= 1) return;
                if (uplo == MatrixTriangle.Upper)
                    Unmql(MatrixOperationSide.Left, TransposeOperation.None, m - 1, n, m - 1, a.From(0, 1), tau, c, out _);
                else
                    Unmqr(MatrixOperationSide.Left, TransposeOperation.None, m - 1, n, m - 1, a.From(1, 0), tau, c.From(1, 0), out _);
            }

            /// <summary>
            /// The common front of SYEVD and HEEVD: checks, scaling of the triangle into the safe range, reduction to
            /// tridiagonal form (the eigenvalues in w), returned with the off-diagonal, tau and the scale to undo.
            /// </summary>
            internal static bool ReduceHermitian(char jobz, MatrixTriangle uplo, int n, Array2D<E> a, Array1D<T> w, out T[] offDiagonal, out E[] tau, out Real<T> sigma, out int info)
            {
                info = 0;
                offDiagonal = null;
                tau = null;
                sigma = Real<T>.One;
                if (jobz != 'V' && jobz != 'N') info = -1;
                else if (uplo != MatrixTriangle.Upper && uplo != MatrixTriangle.Lower) info = -2;
                else if (n < 0) info = -3;
                else if (a.LeadingDimension < Math.Max(1, n)) info = -5;
                if (info != 0) { Report(IsComplex ? "ZHEEVD" : "DSYEVD", info); return false; }
                if (n == 0) return false;
                if (n == 1)
                {
                    w[0] = Re(a[0, 0]);
                    if (jobz == 'V') a[0, 0] = One;
                    return false;
                }
                Real<T> safmin = VE<T>.cc('S'), eps = VE<T>.cc('P'), smlnum = safmin / eps, bignum = Real<T>.One / smlnum;
                Real<T> rmin = Real<T>.Sqrt(smlnum), rmax = Real<T>.Sqrt(bignum), anrm = Real<T>.Zero;
                bool upper = uplo == MatrixTriangle.Upper;
                for (int j = 0; j < n; j++)
                    for (int i = upper ? 0 : j; i <= (upper ? j : n - 1); i++)
                        anrm = Real<T>.Max(anrm, Abs(a[i, j]));
                if (anrm > Real<T>.Zero && anrm < rmin) sigma = rmin / anrm;
                else if (anrm > rmax) sigma = rmax / anrm;
                if (sigma != Real<T>.One)
                    for (int j = 0; j < n; j++)
                        for (int i = upper ? 0 : j; i <= (upper ? j : n - 1); i++)
                            a[i, j] = Scale(sigma, a[i, j]);
                offDiagonal = new T[n];
                tau = new E[n];
                Hetrd(uplo, n, a, w, offDiagonal, tau);
                return true;
            }
        }

        /// <summary>
        /// DSYEVD: the eigenvalues (ascending in w) and, with jobz 'V', the orthonormal eigenvectors (in the columns of a)
        /// of the real symmetric matrix in the triangle uplo of a, by tridiagonal reduction and divide and conquer.
        /// lwork or liwork -1 only reports the sizes in work[0] and iwork[0].
        /// </summary>
        public static void Syevd(char jobz, MatrixTriangle uplo, int n, Array2D<T> a, Array1D<T> w, Array1D<T> work, int lwork, Array1D<int> iwork, int liwork, out int info)
        {
            bool wantz = jobz == 'V', query = lwork == -1 || liwork == -1;
            int lwmin = 1, liwmin = 1;
            if (n > 1)
            {
                lwmin = wantz ? 1 + 6 * n + 2 * n * n : 2 * n + 1;
                liwmin = wantz ? 3 + 5 * n : 1;
            }
            work[0] = Operations<T>.FromInt32(lwmin);
            iwork[0] = liwmin;
            if (n >= 0 && a.LeadingDimension >= Math.Max(1, n) && (jobz == 'V' || jobz == 'N') && (uplo == MatrixTriangle.Upper || uplo == MatrixTriangle.Lower))
            {
                info = lwork < lwmin && !query ? -8 : liwork < liwmin && !query ? -10 : 0;
                if (info != 0) { Kernel<T>.Report("DSYEVD", info); return; }
                if (query) return;
            }
            if (!Kernel<T>.ReduceHermitian(jobz, uplo, n, a, w, out T[] e, out T[] tau, out Real<T> sigma, out info))
                return;
            if (!wantz)
                VE<T>.AB(n, w, e, out info);
            else
            {
                var z = new Array2D<T>(n, n);
                var dwork = new Array1D<T>(1 + 4 * n + n * n);
                var diwork = new Array1D<int>(3 + 5 * n);
                VE<T>.V('I', n, w, e, z, dwork, dwork.Length, diwork, diwork.Length, out info);
                Kernel<T>.Unmtr(uplo, n, n, a, tau, z);
                VE<T>.DLACPY(MatrixTriangle.Both, n, n, z, a);
            }
            if (sigma != Real<T>.One)
                for (int i = 0; i < n; i++) w[i] = (Real<T>)w[i] / sigma;
            work[0] = Operations<T>.FromInt32(lwmin);
            iwork[0] = liwmin;
        }

        /// <summary>
        /// ZHEEVD: the eigenvalues (ascending in w) and, with jobz 'V', the orthonormal eigenvectors of the complex
        /// Hermitian matrix in the triangle uplo of a. A length of -1 only reports the sizes in work[0], rwork[0] and
        /// iwork[0].
        /// </summary>
        public static void Heevd(char jobz, MatrixTriangle uplo, int n, Array2D<Complex<T>> a, Array1D<T> w, Array1D<Complex<T>> work, int lwork, Array1D<T> rwork, int lrwork, Array1D<int> iwork, int liwork, out int info)
        {
            bool wantz = jobz == 'V', query = lwork == -1 || lrwork == -1 || liwork == -1;
            int lwmin = 1, lrwmin = 1, liwmin = 1;
            if (n > 1)
            {
                lwmin = wantz ? 2 * n + n * n : n + 1;
                lrwmin = wantz ? 1 + 5 * n + 2 * n * n : n;
                liwmin = wantz ? 3 + 5 * n : 1;
            }
            work[0] = Operations<Complex<T>>.FromInt32(lwmin);
            rwork[0] = Operations<T>.FromInt32(lrwmin);
            iwork[0] = liwmin;
            if (n >= 0 && a.LeadingDimension >= Math.Max(1, n) && (jobz == 'V' || jobz == 'N') && (uplo == MatrixTriangle.Upper || uplo == MatrixTriangle.Lower))
            {
                info = lwork < lwmin && !query ? -8 : lrwork < lrwmin && !query ? -10 : liwork < liwmin && !query ? -12 : 0;
                if (info != 0) { Kernel<Complex<T>>.Report("ZHEEVD", info); return; }
                if (query) return;
            }
            if (!Kernel<Complex<T>>.ReduceHermitian(jobz, uplo, n, a, w, out T[] e, out Complex<T>[] tau, out Real<T> sigma, out info))
                return;
            if (!wantz)
                VE<T>.AB(n, w, e, out info);
            else
            {
                var z = new Array2D<Complex<T>>(n, n);
                var zwork = new Array1D<Complex<T>>(Math.Max(1, n * n));
                var zrwork = new Array1D<T>(1 + 5 * n + 2 * n * n);
                var ziwork = new Array1D<int>(6 + 6 * n + 5 * n * 32);
                VE<T>.O('I', n, w, e, z, zwork, zwork.Length, zrwork, zrwork.Length, ziwork, ziwork.Length, out info);
                VE<T>.O(MatrixOperationSide.Left, uplo, TransposeOperation.None, n, n, a, tau, z, new Array1D<Complex<T>>(Math.Max(1, n * 64)), Math.Max(1, n * 64), out _);
                VE<T>.O(MatrixTriangle.Both, n, n, z, a);
            }
            if (sigma != Real<T>.One)
                for (int i = 0; i < n; i++) w[i] = (Real<T>)w[i] / sigma;
            work[0] = Operations<Complex<T>>.FromInt32(lwmin);
            rwork[0] = Operations<T>.FromInt32(lrwmin);
            iwork[0] = liwmin;
        }
    }
}
