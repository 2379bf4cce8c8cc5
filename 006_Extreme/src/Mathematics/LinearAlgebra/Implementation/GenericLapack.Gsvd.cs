using System;
using Extreme.Collections;
using A;

// The complex generalized singular value decomposition of the generic decomposition operations (ZGGSVD3): the pair is
// preprocessed to upper triangular form by QR factorizations with column pivoting (ZGGSVP3) and the GSVD of the
// triangular pair found by the Jacobi-Kogbetliantz iteration (ZTGSJA, with ZLAGS2 and ZLAPLL), as the double-precision
// routines of this library compute it.
namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    internal static partial class GenericLapack<T>
    {
        internal static partial class Kernel<E>
        {
            /// <summary>
            /// GEQP3 (unblocked): the QR factorization A·P = Q·R with column pivoting; the columns with a nonzero jpvt
            /// go first, and jpvt returns the one-based original index of each column.
            /// </summary>
            internal static void Geqp3(int m, int n, Array2D<E> a, Array1D<int> jpvt, Array1D<E> tau)
            {
                int nfxd = 0;
                for (int j = 0; j < n; j++)
                {
                    if (jpvt[j] != 0)
                    {
                        if (j != nfxd)
                        {
                            for (int i = 0; i < m; i++) { E t = a[i, j]; a[i, j] = a[i, nfxd]; a[i, nfxd] = t; }
                            jpvt[j] = jpvt[nfxd];
                            jpvt[nfxd] = j + 1;
                        }
                        else
                            jpvt[j] = j + 1;
                        nfxd++;
                    }
                    else
                        jpvt[j] = j + 1;
                }
                int k = Math.Min(m, n);
                for (int i = 0; i < k; i++)
                {
                    if (i >= nfxd)
                    {
                        // The remaining column of largest norm (in rows i..m-1) comes next.
                        int pvt = i;
                        Real<T> best = Real<T>.Zero;
                        for (int j = i; j < n; j++)
                        {
                            Real<T> norm = Real<T>.Zero;
                            for (int r = i; r < m; r++) { Real<T> x = Abs(a[r, j]); norm = norm + x * x; }
                            if (norm > best) { best = norm; pvt = j; }
                        }
                        if (pvt != i)
                        {
                            for (int r = 0; r < m; r++) { E t = a[r, pvt]; a[r, pvt] = a[r, i]; a[r, i] = t; }
                            int tj = jpvt[pvt]; jpvt[pvt] = jpvt[i]; jpvt[i] = tj;
                        }
                    }
                    E alpha = a[i, i];
                    Larfg(m - i, ref alpha, a.ColumnFrom(Math.Min(i + 1, m - 1), i), out E t1);
                    tau[i] = t1;
                    a[i, i] = One;
                    if (i < n - 1)
                        Larf(MatrixOperationSide.Left, m - i, n - i - 1, a.ColumnFrom(i, i), Conj(t1), a.From(i, i + 1));
                    a[i, i] = alpha;
                }
            }

            /// <summary>LAPMT forward: column j of x becomes its column k(j) (one-based), all m rows.</summary>
            internal static void Lapmt(int m, int n, Array2D<E> x, Array1D<int> k)
            {
                var copy = new E[m, n];
                for (int j = 0; j < n; j++)
                    for (int i = 0; i < m; i++)
                        copy[i, j] = x[i, k[j] - 1];
                for (int j = 0; j < n; j++)
                    for (int i = 0; i < m; i++)
                        x[i, j] = copy[i, j];
            }

            internal static void SetBlock(int m, int n, E offDiagonal, E diagonal, Array2D<E> a)
            {
                for (int j = 0; j < n; j++)
                    for (int i = 0; i < m; i++)
                        a[i, j] = i == j ? diagonal : offDiagonal;
            }
        }

        /// <summary>
        /// ZGGSVD3: the generalized singular value decomposition Uᴴ·A·Q = D1·(0 R), Vᴴ·B·Q = D2·(0 R) of the complex
        /// m-by-n A and p-by-n B (see DGGSVD): k + l is the effective rank of (A; B), alpha and beta the pairs, R in a
        /// (and b), iwork the sort of alpha. info = 1 when the Jacobi iteration did not converge.
        /// </summary>
        public static void Ggsvd(char jobu, char jobv, char jobq, int m, int n, int p, out int k, out int l, Array2D<Complex<T>> a, Array2D<Complex<T>> b, Array1D<T> alpha, Array1D<T> beta, Array2D<Complex<T>> u, Array2D<Complex<T>> v, Array2D<Complex<T>> q, Array1D<int> iwork, out int info)
        {
            k = 0;
            l = 0;
            info = 0;
            bool wantu = jobu == 'U', wantv = jobv == 'V', wantq = jobq == 'Q';
            if (!wantu && jobu != 'N') info = -1;
            else if (!wantv && jobv != 'N') info = -2;
            else if (!wantq && jobq != 'N') info = -3;
            else if (m < 0) info = -4;
            else if (n < 0) info = -5;
            else if (p < 0) info = -6;
            else if (a.LeadingDimension < Math.Max(1, m)) info = -10;
            else if (b.LeadingDimension < Math.Max(1, p)) info = -12;
            else if (u.LeadingDimension < 1 || (wantu && u.LeadingDimension < m)) info = -16;
            else if (v.LeadingDimension < 1 || (wantv && v.LeadingDimension < p)) info = -18;
            else if (q.LeadingDimension < 1 || (wantq && q.LeadingDimension < n)) info = -20;
            if (info != 0) { Kernel<Complex<T>>.Report("ZGGSVD3", info); return; }
            var rwork = new Array1D<T>(Math.Max(1, Math.Max(m, Math.Max(n, p))));
            Real<T> anorm = VE<T>.O(MatrixNorm.OneNorm, m, n, a, rwork), bnorm = VE<T>.O(MatrixNorm.OneNorm, p, n, b, rwork);
            Real<T> ulp = VE<T>.cc('P'), unfl = VE<T>.cc('S');
            Real<T> tola = Real<T>.FromInt(Math.Max(m, n)) * Real<T>.Max(anorm, unfl) * ulp;
            Real<T> tolb = Real<T>.FromInt(Math.Max(p, n)) * Real<T>.Max(bnorm, unfl) * ulp;
            Ggsvp(wantu, wantv, wantq, m, p, n, a, b, tola, tolb, out k, out l, u, v, q, iwork);
            Tgsja(jobu, jobv, jobq, m, p, n, k, l, a, b, tola, tolb, alpha, beta, u, v, q, out info);
            // The sort of alpha, recorded in iwork as DGGSVD does.
            var sorted = new Real<T>[n];
            for (int i = 0; i < n; i++) sorted[i] = alpha[i];
            int ibnd = Math.Min(l, m - k);
            for (int i = 0; i < ibnd; i++)
            {
                int isub = i;
                Real<T> smax = sorted[k + i];
                for (int j = i + 1; j < ibnd; j++)
                    if (sorted[k + j] > smax) { isub = j; smax = sorted[k + j]; }
                if (isub != i)
                {
                    sorted[k + isub] = sorted[k + i];
                    sorted[k + i] = smax;
                    iwork[k + i] = k + isub + 1;
                }
                else
                    iwork[k + i] = k + i + 1;
            }
        }

        /// <summary>
        /// ZGGSVP3: orthogonal preprocessing of (A, B) to the upper triangular forms ZTGSJA takes, with the effective
        /// numerical ranks k + l of (A; B) and l of B from the tolerances, U, V and Q formed on request.
        /// </summary>
        static void Ggsvp(bool wantu, bool wantv, bool wantq, int m, int p, int n, Array2D<Complex<T>> a, Array2D<Complex<T>> b, Real<T> tola, Real<T> tolb, out int k, out int l, Array2D<Complex<T>> u, Array2D<Complex<T>> v, Array2D<Complex<T>> q, Array1D<int> iwork)
        {
            Complex<T> zero = Complex<T>.Zero, one = Complex<T>.One;
            var tau = new Array1D<Complex<T>>(Math.Max(1, n + Math.Max(m, p)));
            // QR with column pivoting of B: B·P = V·(S11 S12; 0 0).
            for (int i = 0; i < n; i++) iwork[i] = 0;
            Kernel<Complex<T>>.Geqp3(p, n, b, iwork, tau);
            Kernel<Complex<T>>.Lapmt(m, n, a, iwork);
            l = 0;
            for (int i = 0; i < Math.Min(p, n); i++)
                if (Modulus(b[i, i]) > tolb) l++;
            if (wantv)
            {
                Kernel<Complex<T>>.SetBlock(p, p, zero, zero, v);
                if (p > 1)
                    VE<T>.O(MatrixTriangle.Lower, p - 1, n, b.From(1, 0), v.From(1, 0));
                Kernel<Complex<T>>.Ungqr(p, p, Math.Min(p, n), v, tau);
            }
            for (int j = 0; j < l - 1; j++)
                for (int i = j + 1; i < l; i++)
                    b[i, j] = zero;
            if (p > l)
                Kernel<Complex<T>>.SetBlock(p - l, n, zero, zero, b.From(l, 0));
            if (wantq)
            {
                Kernel<Complex<T>>.SetBlock(n, n, zero, one, q);
                Kernel<Complex<T>>.Lapmt(n, n, q, iwork);
            }
            if (p >= l && n != l)
            {
                // RQ factorization of (S11 S12) = (0 S12)·Z, applied to A and Q.
                Kernel<Complex<T>>.Gerqf(l, n, b, tau, out _);
                Kernel<Complex<T>>.Unmrq(MatrixOperationSide.Right, TransposeOperation.ConjugateTranspose, m, n, l, b, tau, a, out _);
                if (wantq)
                    Kernel<Complex<T>>.Unmrq(MatrixOperationSide.Right, TransposeOperation.ConjugateTranspose, n, n, l, b, tau, q, out _);
                Kernel<Complex<T>>.SetBlock(l, n - l, zero, zero, b);
                for (int j = n - l; j < n; j++)
                    for (int i = j - n + l + 1; i < l; i++)
                        b[i, j] = zero;
            }
            // The complete QR decomposition of A11 = A(:, 0:n-l-1).
            for (int i = 0; i < n - l; i++) iwork[i] = 0;
            Kernel<Complex<T>>.Geqp3(m, n - l, a, iwork, tau);
            k = 0;
            for (int i = 0; i < Math.Min(m, n - l); i++)
                if (Modulus(a[i, i]) > tola) k++;
            Kernel<Complex<T>>.Unmqr(MatrixOperationSide.Left, TransposeOperation.ConjugateTranspose, m, l, Math.Min(m, n - l), a, tau, a.From(0, n - l), out _);
            if (wantu)
            {
                Kernel<Complex<T>>.SetBlock(m, m, zero, zero, u);
                if (m > 1)
                    VE<T>.O(MatrixTriangle.Lower, m - 1, n - l, a.From(1, 0), u.From(1, 0));
                Kernel<Complex<T>>.Ungqr(m, m, Math.Min(m, n - l), u, tau);
            }
            if (wantq)
                Kernel<Complex<T>>.Lapmt(n, n - l, q, iwork);
            for (int j = 0; j < k - 1; j++)
                for (int i = j + 1; i < k; i++)
                    a[i, j] = zero;
            if (m > k)
                Kernel<Complex<T>>.SetBlock(m - k, n - l, zero, zero, a.From(k, 0));
            if (n - l > k)
            {
                // RQ factorization of (T11 T12) = (0 T12)·Z1, applied to Q.
                Kernel<Complex<T>>.Gerqf(k, n - l, a, tau, out _);
                if (wantq)
                    Kernel<Complex<T>>.Unmrq(MatrixOperationSide.Right, TransposeOperation.ConjugateTranspose, n, n - l, k, a, tau, q, out _);
                Kernel<Complex<T>>.SetBlock(k, n - l - k, zero, zero, a);
                for (int j = n - l - k; j < n - l; j++)
                    for (int i = j - n + l + k + 1; i < k; i++)
                        a[i, j] = zero;
            }
            if (m > k)
            {
                // QR factorization of A(k:m-1, n-l:n-1), applied to U.
                Kernel<Complex<T>>.Geqrf(m - k, l, a.From(k, n - l), tau, out _);
                if (wantu)
                    Kernel<Complex<T>>.Unmqr(MatrixOperationSide.Right, TransposeOperation.None, m, m - k, Math.Min(m - k, l), a.From(k, n - l), tau, u.From(0, k), out _);
                for (int j = n - l; j < n; j++)
                    for (int i = j - n + k + l + 1; i < m; i++)
                        a[i, j] = zero;
            }
        }

        /// <summary>
        /// ZTGSJA: the GSVD of the upper triangular pair from ZGGSVP3 by the Jacobi-Kogbetliantz iteration (at most 40
        /// cycles): alpha, beta, R in a (and b), the rotations accumulated into u, v and q ('U', 'V', 'Q' update them,
        /// 'I' starts from the identity). info = 1 when the iteration did not converge.
        /// </summary>
        static void Tgsja(char jobu, char jobv, char jobq, int m, int p, int n, int k, int l, Array2D<Complex<T>> a, Array2D<Complex<T>> b, Real<T> tola, Real<T> tolb, Array1D<T> alpha, Array1D<T> beta, Array2D<Complex<T>> u, Array2D<Complex<T>> v, Array2D<Complex<T>> q, out int info)
        {
            info = 0;
            Complex<T> czero = Complex<T>.Zero, cone = Complex<T>.One;
            bool initu = jobu == 'I', wantu = initu || jobu == 'U';
            bool initv = jobv == 'I', wantv = initv || jobv == 'V';
            bool initq = jobq == 'I', wantq = initq || jobq == 'Q';
            if (initu) Kernel<Complex<T>>.SetBlock(m, m, czero, cone, u);
            if (initv) Kernel<Complex<T>>.SetBlock(p, p, czero, cone, v);
            if (initq) Kernel<Complex<T>>.SetBlock(n, n, czero, cone, q);
            bool upper = false, converged = false;
            Func<Complex<T>, Complex<T>> realPart = z => new Complex<T>(z.Re);
            for (int iter = 0; iter < 40 && !converged; iter++)
            {
                upper = !upper;
                for (int i = 0; i <= l - 2; i++)
                    for (int j = i + 1; j < l; j++)
                    {
                        Real<T> a1 = Real<T>.Zero, a3 = Real<T>.Zero;
                        Complex<T> a2 = czero, b2;
                        if (k + i < m) a1 = a[k + i, n - l + i].Re;
                        if (k + j < m) a3 = a[k + j, n - l + j].Re;
                        Real<T> b1 = b[i, n - l + i].Re, b3 = b[j, n - l + j].Re;
                        if (upper)
                        {
                            if (k + i < m) a2 = a[k + i, n - l + j];
                            b2 = b[i, n - l + j];
                        }
                        else
                        {
                            if (k + j < m) a2 = a[k + j, n - l + i];
                            b2 = b[j, n - l + i];
                        }
                        Lags2(upper, a1, a2, a3, b1, b2, b3, out Real<T> csu, out Complex<T> snu, out Real<T> csv, out Complex<T> snv, out Real<T> csq, out Complex<T> snq);
                        // Update (k+i)-th and (k+j)-th rows of A and the i-th and j-th rows of B, then the columns.
                        if (k + j < m)
                            VE<T>.O(l, a.RowFrom(k + j, n - l), a.RowFrom(k + i, n - l), csu, snu.Conjugate());
                        VE<T>.O(l, b.RowFrom(j, n - l), b.RowFrom(i, n - l), csv, snv.Conjugate());
                        VE<T>.O(Math.Min(k + l, m), (ArraySlice<Complex<T>>)a.Column(n - l + j), (ArraySlice<Complex<T>>)a.Column(n - l + i), csq, snq);
                        VE<T>.O(l, (ArraySlice<Complex<T>>)b.Column(n - l + j), (ArraySlice<Complex<T>>)b.Column(n - l + i), csq, snq);
                        if (upper)
                        {
                            if (k + i < m) a[k + i, n - l + j] = czero;
                            b[i, n - l + j] = czero;
                        }
                        else
                        {
                            if (k + j < m) a[k + j, n - l + i] = czero;
                            b[j, n - l + i] = czero;
                        }
                        // Keep the diagonals real.
                        if (k + i < m) a[k + i, n - l + i] = realPart(a[k + i, n - l + i]);
                        if (k + j < m) a[k + j, n - l + j] = realPart(a[k + j, n - l + j]);
                        b[i, n - l + i] = realPart(b[i, n - l + i]);
                        b[j, n - l + j] = realPart(b[j, n - l + j]);
                        if (wantu && k + j < m)
                            VE<T>.O(m, (ArraySlice<Complex<T>>)u.Column(k + j), (ArraySlice<Complex<T>>)u.Column(k + i), csu, snu);
                        if (wantv)
                            VE<T>.O(p, (ArraySlice<Complex<T>>)v.Column(j), (ArraySlice<Complex<T>>)v.Column(i), csv, snv);
                        if (wantq)
                            VE<T>.O(n, (ArraySlice<Complex<T>>)q.Column(n - l + j), (ArraySlice<Complex<T>>)q.Column(n - l + i), csq, snq);
                    }
                if (!upper)
                {
                    // Convergence: the rows of A23 and B13 are parallel within the tolerances.
                    Real<T> error = Real<T>.Zero;
                    var x = new Complex<T>[l];
                    var y = new Complex<T>[l];
                    for (int i = 0; i < Math.Min(l, m - k); i++)
                    {
                        for (int j = 0; j < l - i; j++)
                        {
                            x[j] = a[k + i, n - l + i + j];
                            y[j] = b[i, n - l + i + j];
                        }
                        error = Real<T>.Max(error, Lapll(l - i, x, y));
                    }
                    if (Real<T>.Abs(error) <= Real<T>.Min(tola, tolb))
                        converged = true;
                }
            }
            if (!converged)
            {
                info = 1;
                return;
            }
            for (int i = 0; i < k; i++)
            {
                alpha[i] = Operations<T>.One;
                beta[i] = Operations<T>.Zero;
            }
            for (int i = 0; i < Math.Min(l, m - k); i++)
            {
                Real<T> a1 = a[k + i, n - l + i].Re, b1 = b[i, n - l + i].Re;
                if (!a1.IsZero)
                {
                    Real<T> gamma = b1 / a1;
                    // Make the generalized singular value nonnegative.
                    if (gamma < Real<T>.Zero)
                    {
                        for (int j = n - l + i; j < n; j++) b[i, j] = -b[i, j];
                        if (wantv)
                            for (int r = 0; r < p; r++) v[r, i] = -v[r, i];
                    }
                    VE<T>.V(Real<T>.Abs(gamma), Operations<T>.One, out T bk, out T ak, out _);
                    beta[k + i] = bk;
                    alpha[k + i] = ak;
                    if ((Real<T>)alpha[k + i] >= beta[k + i])
                    {
                        Complex<T> s = Cx(Real<T>.One / alpha[k + i]);
                        for (int j = n - l + i; j < n; j++) a[k + i, j] = s * a[k + i, j];
                    }
                    else
                    {
                        Complex<T> s = Cx(Real<T>.One / beta[k + i]);
                        for (int j = n - l + i; j < n; j++)
                        {
                            b[i, j] = s * b[i, j];
                            a[k + i, j] = b[i, j];
                        }
                    }
                }
                else
                {
                    alpha[k + i] = Operations<T>.Zero;
                    beta[k + i] = Operations<T>.One;
                    for (int j = n - l + i; j < n; j++) a[k + i, j] = b[i, j];
                }
            }
            for (int i = m; i < k + l; i++)
            {
                alpha[i] = Operations<T>.Zero;
                beta[i] = Operations<T>.One;
            }
            for (int i = k + l; i < n; i++)
            {
                alpha[i] = Operations<T>.Zero;
                beta[i] = Operations<T>.Zero;
            }
        }

        /// <summary>
        /// ZLAGS2: the unitary U, V, Q for 2-by-2 upper (or lower) triangular A = [a1 a2; 0 a3] and B = [b1 b2; 0 b3]
        /// (a1, a3, b1, b3 real) such that the rows of Uᴴ·A·Q and Vᴴ·B·Q are parallel, the zero kept in the same
        /// corner; each is given as [cs sn; -conj(sn) cs].
        /// </summary>
        static void Lags2(bool upper, Real<T> a1, Complex<T> a2, Real<T> a3, Real<T> b1, Complex<T> b2, Real<T> b3, out Real<T> csu, out Complex<T> snu, out Real<T> csv, out Complex<T> snv, out Real<T> csq, out Complex<T> snq)
        {
            Real<T> zero = Real<T>.Zero;
            Func<Real<T>, Complex<T>> cx = x => Cx(x);
            if (upper)
            {
                Real<T> aa = a1 * b3, d = a3 * b1;
                Complex<T> bb = a2 * cx(b1) - cx(a1) * b2;
                Real<T> fb = Modulus(bb);
                Complex<T> d1 = fb.IsZero ? Complex<T>.One : bb / cx(fb);
                // The SVD of the real 2-by-2 [aa fb; 0 d].
                VE<T>.SingularValues2x2(aa, fb, d, out _, out _, out T snr0, out T csr0, out T snl0, out T csl0);
                Real<T> snr = snr0, csr = csr0, snl = snl0, csl = csl0;
                if (Real<T>.Abs(csl) >= Real<T>.Abs(snl) || Real<T>.Abs(csr) >= Real<T>.Abs(snr))
                {
                    // The (1,1) and (1,2) elements of Uᴴ·A and Vᴴ·B, and the (1,2) of |U|ᴴ·|A| and |V|ᴴ·|B|.
                    Real<T> ua11r = csl * a1, vb11r = csr * b1;
                    Complex<T> ua12 = cx(csl) * a2 + d1 * cx(snl) * cx(a3), vb12 = cx(csr) * b2 + d1 * cx(snr) * cx(b3);
                    Real<T> aua12 = Real<T>.Abs(csl) * Abs1(a2) + Real<T>.Abs(snl) * Real<T>.Abs(a3);
                    Real<T> avb12 = Real<T>.Abs(csr) * Abs1(b2) + Real<T>.Abs(snr) * Real<T>.Abs(b3);
                    // Zero the (1,2) elements of Uᴴ·A·Q and Vᴴ·B·Q.
                    if (Real<T>.Abs(ua11r) + Abs1(ua12) == zero)
                        Rotation(-cx(vb11r), vb12.Conjugate(), out csq, out snq, out _);
                    else if (Real<T>.Abs(vb11r) + Abs1(vb12) == zero)
                        Rotation(-cx(ua11r), ua12.Conjugate(), out csq, out snq, out _);
                    else if (aua12 / (Real<T>.Abs(ua11r) + Abs1(ua12)) <= avb12 / (Real<T>.Abs(vb11r) + Abs1(vb12)))
                        Rotation(-cx(ua11r), ua12.Conjugate(), out csq, out snq, out _);
                    else
                        Rotation(-cx(vb11r), vb12.Conjugate(), out csq, out snq, out _);
                    csu = csl;
                    snu = -d1 * cx(snl);
                    csv = csr;
                    snv = -d1 * cx(snr);
                }
                else
                {
                    // The (2,1) and (2,2) elements of Uᴴ·A and Vᴴ·B.
                    Complex<T> ua21 = -d1.Conjugate() * cx(snl) * cx(a1), ua22 = -d1.Conjugate() * cx(snl) * a2 + cx(csl) * cx(a3);
                    Complex<T> vb21 = -d1.Conjugate() * cx(snr) * cx(b1), vb22 = -d1.Conjugate() * cx(snr) * b2 + cx(csr) * cx(b3);
                    Real<T> aua22 = Real<T>.Abs(snl) * Abs1(a2) + Real<T>.Abs(csl) * Real<T>.Abs(a3);
                    Real<T> avb22 = Real<T>.Abs(snr) * Abs1(b2) + Real<T>.Abs(csr) * Real<T>.Abs(b3);
                    if (Abs1(ua21) + Abs1(ua22) == zero)
                        Rotation(-vb21.Conjugate(), vb22.Conjugate(), out csq, out snq, out _);
                    else if (Abs1(vb21) + Abs1(vb22) == zero)
                        Rotation(-ua21.Conjugate(), ua22.Conjugate(), out csq, out snq, out _);
                    else if (aua22 / (Abs1(ua21) + Abs1(ua22)) <= avb22 / (Abs1(vb21) + Abs1(vb22)))
                        Rotation(-ua21.Conjugate(), ua22.Conjugate(), out csq, out snq, out _);
                    else
                        Rotation(-vb21.Conjugate(), vb22.Conjugate(), out csq, out snq, out _);
                    csu = snl;
                    snu = d1 * cx(csl);
                    csv = snr;
                    snv = d1 * cx(csr);
                }
            }
            else
            {
                Real<T> aa = a1 * b3, d = a3 * b1;
                Complex<T> c = a2 * cx(b3) - cx(a3) * b2;
                Real<T> fc = Modulus(c);
                Complex<T> d1 = fc.IsZero ? Complex<T>.One : c / cx(fc);
                // The SVD of the real 2-by-2 [aa 0; fc d].
                VE<T>.SingularValues2x2(aa, fc, d, out _, out _, out T snr0, out T csr0, out T snl0, out T csl0);
                Real<T> snr = snr0, csr = csr0, snl = snl0, csl = csl0;
                if (Real<T>.Abs(csr) >= Real<T>.Abs(snr) || Real<T>.Abs(csl) >= Real<T>.Abs(snl))
                {
                    // The (2,1) and (2,2) elements of Uᴴ·A and Vᴴ·B.
                    Complex<T> ua21 = -d1 * cx(snr) * cx(a1) + cx(csr) * a2, vb21 = -d1 * cx(snl) * cx(b1) + cx(csl) * b2;
                    Real<T> ua22r = csr * a3, vb22r = csl * b3;
                    Real<T> aua21 = Real<T>.Abs(snr) * Real<T>.Abs(a1) + Real<T>.Abs(csr) * Abs1(a2);
                    Real<T> avb21 = Real<T>.Abs(snl) * Real<T>.Abs(b1) + Real<T>.Abs(csl) * Abs1(b2);
                    // Zero the (2,1) elements of Uᴴ·A·Q and Vᴴ·B·Q.
                    if (Abs1(ua21) + Real<T>.Abs(ua22r) == zero)
                        Rotation(cx(vb22r), vb21, out csq, out snq, out _);
                    else if (Abs1(vb21) + Real<T>.Abs(vb22r) == zero)
                        Rotation(cx(ua22r), ua21, out csq, out snq, out _);
                    else if (aua21 / (Abs1(ua21) + Real<T>.Abs(ua22r)) <= avb21 / (Abs1(vb21) + Real<T>.Abs(vb22r)))
                        Rotation(cx(ua22r), ua21, out csq, out snq, out _);
                    else
                        Rotation(cx(vb22r), vb21, out csq, out snq, out _);
                    csu = csr;
                    snu = -d1.Conjugate() * cx(snr);
                    csv = csl;
                    snv = -d1.Conjugate() * cx(snl);
                }
                else
                {
                    // The (1,1) and (1,2) elements of Uᴴ·A and Vᴴ·B.
                    Complex<T> ua11 = cx(csr) * cx(a1) + d1.Conjugate() * cx(snr) * a2, ua12 = d1.Conjugate() * cx(snr) * cx(a3);
                    Complex<T> vb11 = cx(csl) * cx(b1) + d1.Conjugate() * cx(snl) * b2, vb12 = d1.Conjugate() * cx(snl) * cx(b3);
                    Real<T> aua11 = Real<T>.Abs(csr) * Real<T>.Abs(a1) + Real<T>.Abs(snr) * Abs1(a2);
                    Real<T> avb11 = Real<T>.Abs(csl) * Real<T>.Abs(b1) + Real<T>.Abs(snl) * Abs1(b2);
                    if (Abs1(ua11) + Abs1(ua12) == zero)
                        Rotation(vb12, vb11, out csq, out snq, out _);
                    else if (Abs1(vb11) + Abs1(vb12) == zero)
                        Rotation(ua12, ua11, out csq, out snq, out _);
                    else if (aua11 / (Abs1(ua11) + Abs1(ua12)) <= avb11 / (Abs1(vb11) + Abs1(vb12)))
                        Rotation(ua12, ua11, out csq, out snq, out _);
                    else
                        Rotation(vb12, vb11, out csq, out snq, out _);
                    csu = snr;
                    snu = d1.Conjugate() * cx(csr);
                    csv = snl;
                    snv = d1.Conjugate() * cx(csl);
                }
            }
        }

        /// <summary>
        /// ZLAPLL: the smaller singular value of the n-by-2 matrix (x y), after a QR factorization of it: zero when x
        /// and y are parallel. x and y are overwritten.
        /// </summary>
        static Real<T> Lapll(int n, Complex<T>[] x, Complex<T>[] y)
        {
            if (n <= 1)
                return Real<T>.Zero;
            var xs = new ArraySlice<Complex<T>>(x, 0, 1);
            Complex<T> alpha = x[0];
            Kernel<Complex<T>>.Larfg(n, ref alpha, xs.From(1), out Complex<T> tau);
            Complex<T> a11 = alpha;
            x[0] = Complex<T>.One;
            Complex<T> dot = Complex<T>.Zero;
            for (int i = 0; i < n; i++) dot = dot + x[i].Conjugate() * y[i];
            Complex<T> c = -(tau.Conjugate() * dot);
            for (int i = 0; i < n; i++) y[i] = y[i] + c * x[i];
            Complex<T> beta = y[1];
            Kernel<Complex<T>>.Larfg(n - 1, ref beta, new ArraySlice<Complex<T>>(y, 2, 1), out _);
            Complex<T> a12 = y[0], a22 = beta;
            VE<T>.O(Modulus(a11), Modulus(a12), Modulus(a22), out T ssmin, out _);
            return ssmin;
        }
    }
}
