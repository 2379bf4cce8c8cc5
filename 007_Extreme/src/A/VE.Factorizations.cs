namespace A
{
    using Extreme.Collections;
    using Extreme.Mathematics;
    using Extreme.Mathematics.LinearAlgebra.Implementation;

    // Factorizations and reflector products of the generic LAPACK ports that their callers name and no file
    // declares: QR and RQ without blocking (DGEQR2, DGERQ2), Q of a QR factorization (DORG2R), products with Q of an
    // RQ factorization (DORMR2), QR with column pivoting (DGEQPF), and the complex reduction to Hessenberg form with
    // its products (ZGEHRD, ZUNMQR, ZUNM2L, ZUNMHR).
    internal partial class VE<T0>
    {
        static T0 RealTwoNorm(int n, ArraySlice<T0> x)
        {
            var ssq = new MatrixNorms<T0>.SumOfSquares { Scale = Zero0, Sum = One0 };
            for (int i = 0; i < n; i++) ssq.Add(Magnitude(x[i]));
            return ssq.Value;
        }

        static void Report(string routine, int info) { ManagedLapack.Xerbla(routine, -info); }

        /// <summary>DGEQR2: unblocked QR factorization of the m-by-n matrix a; R on and above the diagonal, the reflectors below it.</summary>
        public static void V(int m, int n, Array2D<T0> a, Array1D<T0> tau, Array1D<T0> work, out int info)
        {
            info = 0;
            if (m < 0) info = -1;
            else if (n < 0) info = -2;
            else if (a.LeadingDimension < System.Math.Max(1, m)) info = -4;
            if (info != 0) { Report("DGEQR2", info); return; }
            int k = System.Math.Min(m, n);
            for (int i = 0; i < k; i++)
            {
                DLARFG(m - i, ref a.Values[a.GetIndex(i, i)], a.ColumnFrom(System.Math.Min(i + 1, m - 1), i), out tau.Values[tau.GetIndex(i)]);
                if (i < n - 1)
                {
                    T0 aii = a[i, i];
                    a[i, i] = One0;
                    O(MatrixOperationSide.Left, m - i, n - i - 1, a.ColumnFrom(i, i), tau[i], a.From(i, i + 1), work);
                    a[i, i] = aii;
                }
            }
        }

        /// <summary>DGERQ2: unblocked RQ factorization of the m-by-n matrix a; the reflectors are stored in the rows.</summary>
        public static void AB(int m, int n, Array2D<T0> a, Array1D<T0> tau, Array1D<T0> work, out int info)
        {
            info = 0;
            if (m < 0) info = -1;
            else if (n < 0) info = -2;
            else if (a.LeadingDimension < System.Math.Max(1, m)) info = -4;
            if (info != 0) { Report("DGERQ2", info); return; }
            int k = System.Math.Min(m, n);
            for (int i = k - 1; i >= 0; i--)
            {
                int row = m - k + i, col = n - k + i;
                DLARFG(col + 1, ref a.Values[a.GetIndex(row, col)], a.RowFrom(row, 0), out tau.Values[tau.GetIndex(i)]);
                T0 aii = a[row, col];
                a[row, col] = One0;
                O(MatrixOperationSide.Right, row, col + 1, a.RowFrom(row, 0), tau[i], a, work);
                a[row, col] = aii;
            }
        }

        /// <summary>DORG2R: overwrites a with the first n columns of Q = H(1)···H(k) of a QR factorization.</summary>
        public static void AB(int m, int n, int k, Array2D<T0> a, Array1D<T0> tau, Array1D<T0> work, out int info)
        {
            info = 0;
            if (m < 0) info = -1;
            else if (n < 0 || n > m) info = -2;
            else if (k < 0 || k > n) info = -3;
            else if (a.LeadingDimension < System.Math.Max(1, m)) info = -5;
            if (info != 0) { Report("DORG2R", info); return; }
            if (n <= 0) return;
            for (int j = k; j < n; j++)
            {
                for (int l = 0; l < m; l++) a[l, j] = Zero0;
                a[j, j] = One0;
            }
            for (int i = k - 1; i >= 0; i--)
            {
                if (i < n - 1)
                {
                    a[i, i] = One0;
                    O(MatrixOperationSide.Left, m - i, n - i - 1, a.ColumnFrom(i, i), tau[i], a.From(i, i + 1), work);
                }
                for (int l = i + 1; l < m; l++) a[l, i] = Times(Negative(tau[i]), a[l, i]);
                a[i, i] = Minus(One0, tau[i]);
                for (int l = 0; l < i; l++) a[l, i] = Zero0;
            }
        }

        /// <summary>DORMR2: overwrites c with Q·c, Qᵀ·c, c·Q or c·Qᵀ, Q = H(1)···H(k) from an RQ factorization (reflectors in the rows of a).</summary>
        public static void FB(MatrixOperationSide side, TransposeOperation trans, int m, int n, int k, Array2D<T0> a, Array1D<T0> tau, Array2D<T0> c, Array1D<T0> work, out int info)
        {
            info = 0;
            bool left = side == MatrixOperationSide.Left, notran = trans == TransposeOperation.None;
            int nq = left ? m : n;
            if (!left && side != MatrixOperationSide.Right) info = -1;
            else if (!notran && trans != TransposeOperation.Transpose) info = -2;
            else if (m < 0) info = -3;
            else if (n < 0) info = -4;
            else if (k < 0 || k > nq) info = -5;
            else if (a.LeadingDimension < System.Math.Max(1, k)) info = -7;
            else if (c.LeadingDimension < System.Math.Max(1, m)) info = -10;
            if (info != 0) { Report("DORMR2", info); return; }
            if (m == 0 || n == 0 || k == 0) return;
            bool forward = (left && !notran) || (!left && notran);
            for (int step = 0; step < k; step++)
            {
                int i = forward ? step : k - 1 - step;
                int mi = left ? m - k + i + 1 : m, ni = left ? n : n - k + i + 1;
                T0 aii = a[i, nq - k + i];
                a[i, nq - k + i] = One0;
                O(side, mi, ni, a.RowFrom(i, 0), tau[i], c, work);
                a[i, nq - k + i] = aii;
            }
        }

        /// <summary>
        /// DGEQPF: QR factorization with column pivoting. A nonzero jpvt[j] on entry moves column j to the front;
        /// on exit jpvt[j] is the one-based original index of column j. work holds 3n elements.
        /// </summary>
        public static void Z(int m, int n, Array2D<T0> a, Array1D<int> jpvt, Array1D<T0> tau, Array1D<T0> work, out int info)
        {
            info = 0;
            if (m < 0) info = -1;
            else if (n < 0) info = -2;
            else if (a.LeadingDimension < System.Math.Max(1, m)) info = -4;
            if (info != 0) { Report("DGEQPF", info); return; }
            int mn = System.Math.Min(m, n);
            T0 tol3z = Root(cc('E'));
            int itemp = 0;
            for (int i = 0; i < n; i++)
            {
                if (jpvt[i] != 0)
                {
                    if (i != itemp)
                    {
                        BlasKernels<T0>.Swap(m, a.Column(i), a.Column(itemp));
                        jpvt[i] = jpvt[itemp];
                        jpvt[itemp] = i + 1;
                    }
                    else
                        jpvt[i] = i + 1;
                    itemp++;
                }
                else
                    jpvt[i] = i + 1;
            }
            if (itemp > 0)
            {
                int ma = System.Math.Min(itemp, m), qrInfo;
                V(m, ma, a, tau, work, out qrInfo);
                if (ma < n)
                    CB(MatrixOperationSide.Left, TransposeOperation.Transpose, m, n - ma, ma, a, tau, a.From(0, ma), work, out qrInfo);
            }
            if (itemp >= mn) return;
            for (int i = itemp; i < n; i++)
            {
                work[i] = RealTwoNorm(m - itemp, a.ColumnFrom(itemp, i));
                work[n + i] = work[i];
            }
            for (int i = itemp; i < mn; i++)
            {
                int pvt = i;
                for (int j = i + 1; j < n; j++)
                    if (Above(Magnitude(work[j]), Magnitude(work[pvt]))) pvt = j;
                if (pvt != i)
                {
                    BlasKernels<T0>.Swap(m, a.Column(pvt), a.Column(i));
                    int t = jpvt[pvt]; jpvt[pvt] = jpvt[i]; jpvt[i] = t;
                    work[pvt] = work[i];
                    work[n + pvt] = work[n + i];
                }
                DLARFG(m - i, ref a.Values[a.GetIndex(i, i)], a.ColumnFrom(System.Math.Min(i + 1, m - 1), i), out tau.Values[tau.GetIndex(i)]);
                if (i < n - 1)
                {
                    T0 aii = a[i, i];
                    a[i, i] = One0;
                    O(MatrixOperationSide.Left, m - i, n - i - 1, a.ColumnFrom(i, i), tau[i], a.From(i, i + 1), work.From(2 * n));
                    a[i, i] = aii;
                }
                for (int j = i + 1; j < n; j++)
                {
                    if (IsZero0(work[j])) continue;
                    T0 r = Over(Magnitude(a[i, j]), work[j]);
                    T0 temp = Minus(One0, Times(r, r));
                    if (Below(temp, Zero0)) temp = Zero0;
                    T0 q = Over(work[j], work[n + j]);
                    T0 temp2 = Times(temp, Times(q, q));
                    if (Operations<T0>.LessThanOrEqual(temp2, tol3z))
                    {
                        if (m - i - 1 > 0)
                        {
                            work[j] = RealTwoNorm(m - i - 1, a.ColumnFrom(i + 1, j));
                            work[n + j] = work[j];
                        }
                        else
                        {
                            work[j] = Zero0;
                            work[n + j] = Zero0;
                        }
                    }
                    else
                        work[j] = Times(work[j], Root(temp));
                }
            }
        }

        /// <summary>ZUNM2R: overwrites c with Q·c, Qᴴ·c, c·Q or c·Qᴴ, Q = H(1)···H(k) from a QR factorization, one reflector at a time.</summary>
        static void ApplyQR(MatrixOperationSide side, TransposeOperation trans, int m, int n, int k, Array2D<Complex<T0>> a, Array1D<Complex<T0>> tau, Array2D<Complex<T0>> c, Array1D<Complex<T0>> work)
        {
            bool left = side == MatrixOperationSide.Left, notran = trans == TransposeOperation.None;
            bool forward = (left && !notran) || (!left && notran);
            for (int step = 0; step < k; step++)
            {
                int i = forward ? step : k - 1 - step;
                Complex<T0> taui = notran ? tau[i] : tau[i].Conjugate();
                Complex<T0> aii = a[i, i];
                a[i, i] = Complex<T0>.One;
                if (left) O(side, m - i, n, a.ColumnFrom(i, i), taui, c.From(i, 0), work);
                else O(side, m, n - i, a.ColumnFrom(i, i), taui, c.From(0, i), work);
                a[i, i] = aii;
            }
        }

        static bool CheckReflectorProduct(string routine, MatrixOperationSide side, TransposeOperation trans, int m, int n, int k, Array2D<Complex<T0>> a, Array2D<Complex<T0>> c, out int info)
        {
            info = 0;
            bool left = side == MatrixOperationSide.Left;
            int nq = left ? m : n;
            if (!left && side != MatrixOperationSide.Right) info = -1;
            else if (trans != TransposeOperation.None && trans != TransposeOperation.ConjugateTranspose) info = -2;
            else if (m < 0) info = -3;
            else if (n < 0) info = -4;
            else if (k < 0 || k > nq) info = -5;
            else if (a.LeadingDimension < System.Math.Max(1, nq)) info = -7;
            else if (c.LeadingDimension < System.Math.Max(1, m)) info = -10;
            if (info != 0) { Report(routine, info); return false; }
            return true;
        }

        /// <summary>ZUNMQR: overwrites c with Q·c, Qᴴ·c, c·Q or c·Qᴴ, Q from a QR factorization; lwork = -1 reports the workspace size.</summary>
        public static void O(MatrixOperationSide side, TransposeOperation trans, int m, int n, int k, Array2D<Complex<T0>> a, Array1D<Complex<T0>> tau, Array2D<Complex<T0>> c, Array1D<Complex<T0>> work, int lwork, out int info)
        {
            int nw = System.Math.Max(1, side == MatrixOperationSide.Left ? n : m);
            if (lwork == -1) { info = 0; work[0] = new Complex<T0>(Operations<T0>.FromInt32(nw)); return; }
            if (!CheckReflectorProduct("ZUNMQR", side, trans, m, n, k, a, c, out info)) return;
            if (lwork < nw) { info = -12; Report("ZUNMQR", info); return; }
            if (m == 0 || n == 0 || k == 0) return;
            ApplyQR(side, trans, m, n, k, a, tau, c, work);
            work[0] = new Complex<T0>(Operations<T0>.FromInt32(nw));
        }

        /// <summary>ZUNM2L: overwrites c with Q·c, Qᴴ·c, c·Q or c·Qᴴ, Q = H(k)···H(1) from a QL factorization.</summary>
        public static void BB(MatrixOperationSide side, TransposeOperation trans, int m, int n, int k, Array2D<Complex<T0>> a, Array1D<Complex<T0>> tau, Array2D<Complex<T0>> c, Array1D<Complex<T0>> work, out int info)
        {
            if (!CheckReflectorProduct("ZUNM2L", side, trans, m, n, k, a, c, out info)) return;
            if (m == 0 || n == 0 || k == 0) return;
            bool left = side == MatrixOperationSide.Left, notran = trans == TransposeOperation.None;
            int nq = left ? m : n;
            bool forward = (left && notran) || (!left && !notran);
            for (int step = 0; step < k; step++)
            {
                int i = forward ? step : k - 1 - step;
                int mi = left ? m - k + i + 1 : m, ni = left ? n : n - k + i + 1;
                Complex<T0> taui = notran ? tau[i] : tau[i].Conjugate();
                Complex<T0> aii = a[nq - k + i, i];
                a[nq - k + i, i] = Complex<T0>.One;
                O(side, mi, ni, a.Column(i), taui, c, work);
                a[nq - k + i, i] = aii;
            }
        }

        /// <summary>ZGEHRD: reduces rows and columns ilo..ihi (one-based) of the complex matrix a to upper Hessenberg form; lwork = -1 reports the workspace size.</summary>
        public static void O(int n, int ilo, int ihi, Array2D<Complex<T0>> a, Array1D<Complex<T0>> tau, Array1D<Complex<T0>> work, int lwork, out int info)
        {
            info = 0;
            if (n < 0) info = -1;
            else if (ilo < 1 || ilo > System.Math.Max(1, n)) info = -2;
            else if (ihi < System.Math.Min(ilo, n) || ihi > n) info = -3;
            else if (a.LeadingDimension < System.Math.Max(1, n)) info = -5;
            else if (lwork < System.Math.Max(1, n) && lwork != -1) info = -8;
            if (info != 0) { Report("ZGEHRD", info); return; }
            work[0] = new Complex<T0>(Operations<T0>.FromInt32(System.Math.Max(1, n)));
            if (lwork == -1) return;
            for (int i = 0; i < ilo - 1; i++) tau[i] = Complex<T0>.Zero;
            for (int i = System.Math.Max(1, ihi) - 1; i < n - 1; i++) tau[i] = Complex<T0>.Zero;
            for (int i = ilo - 1; i < ihi - 1; i++)
            {
                Complex<T0> alpha = a[i + 1, i];
                Complex<T0> t;
                V(ihi - i - 1, ref alpha, a.ColumnFrom(System.Math.Min(i + 2, n - 1), i), out t);
                tau[i] = t;
                a[i + 1, i] = Complex<T0>.One;
                O(MatrixOperationSide.Right, ihi, ihi - i - 1, a.ColumnFrom(i + 1, i), t, a.From(0, i + 1), work);
                O(MatrixOperationSide.Left, ihi - i - 1, n - i - 1, a.ColumnFrom(i + 1, i), t.Conjugate(), a.From(i + 1, i + 1), work);
                a[i + 1, i] = alpha;
            }
        }

        /// <summary>ZUNMHR: overwrites c with the unitary matrix of a Hessenberg reduction (rows and columns ilo..ihi, one-based) applied as asked.</summary>
        public static void V(MatrixOperationSide side, TransposeOperation trans, int m, int n, int ilo, int ihi, Array2D<Complex<T0>> a, Array1D<Complex<T0>> tau, Array2D<Complex<T0>> c, Array1D<Complex<T0>> work, int lwork, out int info)
        {
            bool left = side == MatrixOperationSide.Left;
            int nq = left ? m : n, nh = ihi - ilo;
            info = 0;
            if (ilo < 1 || ilo > System.Math.Max(1, nq)) info = -5;
            else if (ihi < System.Math.Min(ilo, nq) || ihi > nq) info = -6;
            if (info != 0) { Report("ZUNMHR", info); return; }
            if (lwork == -1 || m == 0 || n == 0 || nh == 0)
            {
                work[0] = new Complex<T0>(Operations<T0>.FromInt32(System.Math.Max(1, left ? n : m)));
                return;
            }
            if (left)
                O(side, trans, nh, n, nh, a.From(ilo, ilo - 1), tau.From(ilo - 1), c.From(ilo, 0), work, lwork, out info);
            else
                O(side, trans, m, nh, nh, a.From(ilo, ilo - 1), tau.From(ilo - 1), c.From(0, ilo), work, lwork, out info);
        }
    }
}
