namespace A
{
    using System;
    using Extreme.Collections;
    using Extreme.Mathematics;
    using Extreme.Mathematics.LinearAlgebra.Implementation;

    // The generic symmetric tridiagonal eigensolvers that the complex divide and conquer (ZSTEDC, ZLAED7) and the
    // generic drivers call and no file holds: the implicit QL/QR iteration (DSTEQR, and DSTERF through it), divide and
    // conquer for real eigenvectors (DSTEDC, DLAED0, DLAED7, DLAED8) and for complex ones (ZLAED0), the secular
    // equation (DLAED9 with the zero finders DLAED4 and DLAED5) and the update vector of a merge (DLAEDA). They follow
    // the double-precision routines of this library in T0's own arithmetic. Index arrays hold one-based positions, as
    // in the routines that fill them; the Fortran loops run on one-based views (array.From(-1)).
    internal partial class VE<T0>
    {
        static Real<T0> Eps { get { return cc('E'); } }
        static LinearAlgebraOperations<T0> Ops { get { return CoreImplementations<T0>.FullLinearAlgebra; } }

        /// <summary>
        /// DSTERF: all eigenvalues of the symmetric tridiagonal matrix (d, e), in increasing order in d; e is
        /// destroyed. info = i &gt; 0: i off-diagonal elements did not converge to zero. The eigenvalues come from the
        /// implicit QL/QR iteration of DSTEQR without eigenvectors.
        /// </summary>
        public static void AB(int n, Array1D<T0> d, Array1D<T0> e, out int info)
        {
            info = 0;
            if (n < 0)
            {
                info = -1;
                ManagedLapack.Xerbla("DSTERF", -info);
                return;
            }
            V('N', n, d, e, new Array2D<T0>(1, 1), new Array1D<T0>(1), out info);
        }

        /// <summary>
        /// DSTEQR: the eigenvalues and, with compz 'I' (z set to the identity first) or 'V' (z holds the orthogonal
        /// matrix of the reduction to tridiagonal form), the eigenvectors of the symmetric tridiagonal matrix (d, e)
        /// by the implicit QL or QR iteration; work holds 2n-2 elements when vectors are wanted. The eigenvalues are in
        /// increasing order. info = i &gt; 0: i off-diagonal elements did not converge.
        /// </summary>
        public static void V(char compz, int n, Array1D<T0> d, Array1D<T0> e, Array2D<T0> z, Array1D<T0> work, out int info)
        {
            info = 0;
            int icompz = compz == 'N' ? 0 : compz == 'V' ? 1 : compz == 'I' ? 2 : -1;
            if (icompz < 0) info = -1;
            else if (n < 0) info = -2;
            else if (z.LeadingDimension < 1 || (icompz > 0 && z.LeadingDimension < Math.Max(1, n))) info = -6;
            if (info != 0)
            {
                ManagedLapack.Xerbla("DSTEQR", -info);
                return;
            }
            if (n == 0)
                return;
            if (n == 1)
            {
                if (icompz == 2) z[0, 0] = One0;
                return;
            }
            Array1D<T0> D = d.From(-1), E = e.From(-1), W = work.From(-1);
            Real<T0> eps = Eps, eps2 = eps * eps, safmin = cc('S'), safmax = Real<T0>.One / safmin;
            Real<T0> ssfmax = Real<T0>.Sqrt(safmax) / 3.0, ssfmin = Real<T0>.Sqrt(safmin) / eps2;
            if (icompz == 2)
                O(MatrixTriangle.Both, n, n, Zero0, One0, z);
            int nmaxit = n * 30, jtot = 0, l1 = 1, nm1 = n - 1;
            int l, m, lsv, lend, lendsv, iscale;
            Real<T0> anorm, p, g, r, s, c, f, b, rt1, rt2;
            while (true)
            {
                if (l1 > n)
                    break;
                if (l1 > 1) E[l1 - 1] = Zero0;
                m = n;
                for (int mm = l1; mm <= nm1; mm++)
                {
                    Real<T0> tst = Real<T0>.Abs(E[mm]);
                    if (tst.IsZero) { m = mm; break; }
                    if (tst <= Real<T0>.Sqrt(Real<T0>.Abs(D[mm])) * Real<T0>.Sqrt(Real<T0>.Abs(D[mm + 1])) * eps)
                    {
                        E[mm] = Zero0;
                        m = mm;
                        break;
                    }
                }
                l = l1; lsv = l; lend = m; lendsv = lend; l1 = m + 1;
                if (lend == l)
                    continue;
                // Scale the block when its largest element is near overflow or underflow.
                anorm = O(MatrixNorm.Maximum, lend - l + 1, D.From(l), E.From(l));
                iscale = 0;
                if (anorm.IsZero)
                    continue;
                if (anorm > ssfmax)
                {
                    iscale = 1;
                    O('G', 0, 0, anorm, ssfmax, lend - l + 1, 1, D.AsArray2DFrom(l, n), out _);
                    O('G', 0, 0, anorm, ssfmax, lend - l, 1, E.AsArray2DFrom(l, n), out _);
                }
                else if (anorm < ssfmin)
                {
                    iscale = 2;
                    O('G', 0, 0, anorm, ssfmin, lend - l + 1, 1, D.AsArray2DFrom(l, n), out _);
                    O('G', 0, 0, anorm, ssfmin, lend - l, 1, E.AsArray2DFrom(l, n), out _);
                }
                // QL when the top of the block is larger, QR otherwise.
                if (Real<T0>.Abs(D[lend]) < Real<T0>.Abs(D[l]))
                {
                    lend = lsv;
                    l = lendsv;
                }
                if (lend > l)
                {
                    // QL iteration: look for a small subdiagonal element.
                    while (true)
                    {
                        m = lend;
                        if (l != lend)
                            for (int mm = l; mm <= lend - 1; mm++)
                            {
                                Real<T0> tst = Real<T0>.Abs(E[mm]);
                                if (tst * tst <= (eps2 * Real<T0>.Abs(D[mm])) * Real<T0>.Abs(D[mm + 1]) + safmin) { m = mm; break; }
                            }
                        if (m < lend) E[m] = Zero0;
                        p = D[l];
                        if (m == l)
                        {
                            D[l] = p;
                            l++;
                            if (l <= lend) continue;
                            break;
                        }
                        if (m == l + 1)
                        {
                            // A 2-by-2 block: its eigensystem directly.
                            if (icompz > 0)
                            {
                                AB(D[l], E[l], D[l + 1], out T0 x1, out T0 x2, out T0 cs, out T0 sn);
                                rt1 = x1; rt2 = x2;
                                W[l] = cs;
                                W[n - 1 + l] = sn;
                                O(MatrixOperationSide.Right, 'V', 'B', n, 2, W.From(l), W.From(n - 1 + l), z.From(0, l - 1));
                            }
                            else
                            {
                                Z(D[l], E[l], D[l + 1], out T0 x1, out T0 x2);
                                rt1 = x1; rt2 = x2;
                            }
                            D[l] = rt1;
                            D[l + 1] = rt2;
                            E[l] = Zero0;
                            l += 2;
                            if (l <= lend) continue;
                            break;
                        }
                        if (jtot == nmaxit)
                            break;
                        jtot++;
                        // The shift, then the chase from the bottom of the block.
                        g = ((Real<T0>)D[l + 1] - p) / (2.0 * (Real<T0>)E[l]);
                        r = bu(g, One0);
                        g = (Real<T0>)D[m] - p + ((Real<T0>)E[l] / (g + Real<T0>.Sign(r, g)));
                        s = 1.0; c = 1.0; p = 0.0;
                        for (int i = m - 1; i >= l; i--)
                        {
                            f = s * E[i];
                            b = c * E[i];
                            V(g, f, out T0 cs, out T0 sn, out T0 rr);
                            c = cs; s = sn; r = rr;
                            if (i != m - 1) E[i + 1] = r;
                            g = (Real<T0>)D[i + 1] - p;
                            r = ((Real<T0>)D[i] - g) * s + 2.0 * c * b;
                            p = s * r;
                            D[i + 1] = g + p;
                            g = c * r - b;
                            if (icompz > 0)
                            {
                                W[i] = c;
                                W[n - 1 + i] = -s;
                            }
                        }
                        if (icompz > 0)
                            O(MatrixOperationSide.Right, 'V', 'B', n, m - l + 1, W.From(l), W.From(n - 1 + l), z.From(0, l - 1));
                        D[l] = (Real<T0>)D[l] - p;
                        E[l] = g;
                    }
                }
                else
                {
                    // QR iteration: look for a small superdiagonal element.
                    while (true)
                    {
                        m = lend;
                        if (l != lend)
                            for (int mm = l; mm >= lend + 1; mm--)
                            {
                                Real<T0> tst = Real<T0>.Abs(E[mm - 1]);
                                if (tst * tst <= (eps2 * Real<T0>.Abs(D[mm])) * Real<T0>.Abs(D[mm - 1]) + safmin) { m = mm; break; }
                            }
                        if (m > lend) E[m - 1] = Zero0;
                        p = D[l];
                        if (m == l)
                        {
                            D[l] = p;
                            l--;
                            if (l >= lend) continue;
                            break;
                        }
                        if (m == l - 1)
                        {
                            if (icompz > 0)
                            {
                                AB(D[l - 1], E[l - 1], D[l], out T0 x1, out T0 x2, out T0 cs, out T0 sn);
                                rt1 = x1; rt2 = x2;
                                W[m] = cs;
                                W[n - 1 + m] = sn;
                                O(MatrixOperationSide.Right, 'V', 'F', n, 2, W.From(m), W.From(n - 1 + m), z.From(0, l - 2));
                            }
                            else
                            {
                                Z(D[l - 1], E[l - 1], D[l], out T0 x1, out T0 x2);
                                rt1 = x1; rt2 = x2;
                            }
                            D[l - 1] = rt1;
                            D[l] = rt2;
                            E[l - 1] = Zero0;
                            l -= 2;
                            if (l >= lend) continue;
                            break;
                        }
                        if (jtot == nmaxit)
                            break;
                        jtot++;
                        g = ((Real<T0>)D[l - 1] - p) / (2.0 * (Real<T0>)E[l - 1]);
                        r = bu(g, One0);
                        g = (Real<T0>)D[m] - p + ((Real<T0>)E[l - 1] / (g + Real<T0>.Sign(r, g)));
                        s = 1.0; c = 1.0; p = 0.0;
                        for (int i = m; i <= l - 1; i++)
                        {
                            f = s * E[i];
                            b = c * E[i];
                            V(g, f, out T0 cs, out T0 sn, out T0 rr);
                            c = cs; s = sn; r = rr;
                            if (i != m) E[i - 1] = r;
                            g = (Real<T0>)D[i] - p;
                            r = ((Real<T0>)D[i + 1] - g) * s + 2.0 * c * b;
                            p = s * r;
                            D[i] = g + p;
                            g = c * r - b;
                            if (icompz > 0)
                            {
                                W[i] = c;
                                W[n - 1 + i] = s;
                            }
                        }
                        if (icompz > 0)
                            O(MatrixOperationSide.Right, 'V', 'F', n, l - m + 1, W.From(m), W.From(n - 1 + m), z.From(0, m - 1));
                        D[l] = (Real<T0>)D[l] - p;
                        E[l - 1] = g;
                    }
                }
                // Undo the scaling.
                if (iscale == 1)
                {
                    O('G', 0, 0, ssfmax, anorm, lendsv - lsv + 1, 1, D.AsArray2DFrom(lsv, n), out _);
                    O('G', 0, 0, ssfmax, anorm, lendsv - lsv, 1, E.AsArray2DFrom(lsv, n), out _);
                }
                else if (iscale == 2)
                {
                    O('G', 0, 0, ssfmin, anorm, lendsv - lsv + 1, 1, D.AsArray2DFrom(lsv, n), out _);
                    O('G', 0, 0, ssfmin, anorm, lendsv - lsv, 1, E.AsArray2DFrom(lsv, n), out _);
                }
                if (jtot >= nmaxit)
                {
                    for (int i = 1; i <= n - 1; i++)
                        if (!Operations<T0>.IsZero(E[i])) info++;
                    return;
                }
            }
            // Order the eigenvalues (and vectors) increasingly.
            if (icompz == 0)
                O('I', n, d, out _);
            else
                SortWithVectors(n, d, z);
        }

        /// <summary>Selection sort of d into increasing order, swapping the columns of z along.</summary>
        static void SortWithVectors(int n, Array1D<T0> d, Array2D<T0> z)
        {
            for (int ii = 1; ii < n; ii++)
            {
                int i = ii - 1, k = i;
                Real<T0> p = d[i];
                for (int j = ii; j < n; j++)
                    if ((Real<T0>)d[j] < p) { k = j; p = d[j]; }
                if (k != i)
                {
                    d[k] = d[i];
                    d[i] = p;
                    for (int row = 0; row < z.LeadingDimension && row < n; row++)
                    {
                        T0 t = z[row, i];
                        z[row, i] = z[row, k];
                        z[row, k] = t;
                    }
                }
            }
        }

        /// <summary>
        /// DSTEDC: the eigenvalues and, with compz 'I' or 'V', the eigenvectors of the symmetric tridiagonal matrix
        /// (d, e) by divide and conquer (blocks of more than the ILAENV leaf size; the QL/QR iteration below it).
        /// lwork and liwork of -1 only report the sizes in work[0] and iwork[0]. info = i &gt; 0: the eigenvalue
        /// failed to converge in the submatrix the value encodes.
        /// </summary>
        public static void V(char compz, int n, Array1D<T0> d, Array1D<T0> e, Array2D<T0> z, Array1D<T0> work, int lwork, Array1D<int> iwork, int liwork, out int info)
        {
            info = 0;
            bool lquery = lwork == -1 || liwork == -1;
            int icompz = compz == 'N' ? 0 : compz == 'V' ? 1 : compz == 'I' ? 2 : -1;
            int lwmin = 1, liwmin = 1;
            if (icompz < 0) info = -1;
            else if (n < 0) info = -2;
            else if (z.LeadingDimension < 1 || (icompz > 0 && z.LeadingDimension < Math.Max(1, n))) info = -6;
            int smlsiz = Z(9, "DSTEDC", " ", 0, 0, 0, 0);
            if (info == 0)
            {
                if (n <= 1 || icompz == 0) { }
                else if (n <= smlsiz) lwmin = 2 * (n - 1);
                else
                {
                    int lgn = Log2Ceiling(n);
                    if (icompz == 1)
                    {
                        lwmin = 1 + 3 * n + 2 * n * lgn + 4 * n * n;
                        liwmin = 6 + 6 * n + 5 * n * lgn;
                    }
                    else
                    {
                        lwmin = 1 + 4 * n + n * n;
                        liwmin = 3 + 5 * n;
                    }
                }
                work[0] = Operations<T0>.FromInt32(lwmin);
                iwork[0] = liwmin;
                if (lwork < lwmin && !lquery) info = -8;
                else if (liwork < liwmin && !lquery) info = -10;
            }
            if (info != 0)
            {
                ManagedLapack.Xerbla("DSTEDC", -info);
                return;
            }
            if (lquery || n == 0)
                return;
            if (n == 1)
            {
                if (icompz != 0) z[0, 0] = One0;
                return;
            }
            if (icompz == 0)
                AB(n, d, e, out info);
            else if (n <= smlsiz)
                V(compz, n, d, e, z, work, out info);
            else
            {
                if (icompz == 2)
                    O(MatrixTriangle.Both, n, n, Zero0, One0, z);
                Real<T0> orgnrm = O(MatrixNorm.Maximum, n, d, e);
                if (!orgnrm.IsZero)
                {
                    Real<T0> eps = Eps;
                    int start = 0, finish = 0, m = n;
                    while (start < n)
                    {
                        // The block start..finish ends at a negligible off-diagonal element.
                        finish = start;
                        while (finish < n - 1 && Real<T0>.Abs(e[finish]) > eps * Real<T0>.Sqrt(Real<T0>.Abs(d[finish])) * Real<T0>.Sqrt(Real<T0>.Abs(d[finish + 1])))
                            finish++;
                        m = finish - start + 1;
                        if (m > 1)
                        {
                            if (m > smlsiz)
                            {
                                orgnrm = O(MatrixNorm.Maximum, m, d.From(start), e.From(start));
                                O('G', 0, 0, orgnrm, One0, m, 1, d.AsArray2DFrom(start, m), out _);
                                O('G', 0, 0, orgnrm, One0, m - 1, 1, e.AsArray2DFrom(start, Math.Max(1, m - 1)), out _);
                                if (icompz == 1)
                                    DLAED0(1, n, m, d.From(start), e.From(start), z.From(0, start), out info);
                                else
                                    DLAED0(2, m, m, d.From(start), e.From(start), z.From(start, start), out info);
                                if (info != 0)
                                {
                                    info = (info / (m + 1) + start) * (n + 1) + info % (m + 1) + start;
                                    break;
                                }
                                O('G', 0, 0, One0, orgnrm, m, 1, d.AsArray2DFrom(start, m), out _);
                            }
                            else
                            {
                                if (icompz == 1)
                                {
                                    // z := z·(the block's eigenvectors) on the block's columns.
                                    var q = new Array2D<T0>(m, m);
                                    V('I', m, d.From(start), e.From(start), q, new Array1D<T0>(2 * m), out info);
                                    var zcopy = new Array2D<T0>(n, m);
                                    DLACPY(MatrixTriangle.Both, n, m, z.From(0, start), zcopy);
                                    Ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, n, m, m, One0, zcopy, q, Zero0, z.From(0, start));
                                }
                                else
                                    V('I', m, d.From(start), e.From(start), z.From(start, start), new Array1D<T0>(2 * m), out info);
                                if (info != 0)
                                {
                                    info = (start + 1) * (n + 1) + finish + 1;
                                    break;
                                }
                            }
                        }
                        start = finish + 1;
                    }
                    if (info == 0 && m != n)
                        SortWithVectors(n, d, z);
                }
            }
            work[0] = Operations<T0>.FromInt32(lwmin);
            iwork[0] = liwmin;
        }

        /// <summary>ceil(log2 n), the number of levels of the divide-and-conquer tree for order n.</summary>
        static int Log2Ceiling(int n)
        {
            int lgn = 0;
            while ((1 << lgn) < n) lgn++;
            return lgn;
        }

        /// <summary>
        /// DLAED0: the eigenvalues (ascending in d) and eigenvectors of the symmetric tridiagonal matrix (d, e) by divide
        /// and conquer: the matrix is torn into leaves of the ILAENV size solved by the QL/QR iteration and merged
        /// level by level (DLAED7). icompq 1: q (qsiz by n) is multiplied by the eigenvectors; 2: q receives them
        /// (the same product on the identity); 0: eigenvalues only. The merge tables live in work arrays of their own.
        /// info = i &gt; 0 encodes the submatrix whose eigenvalue failed.
        /// </summary>
        static void DLAED0(int icompq, int qsiz, int n, Array1D<T0> d, Array1D<T0> e, Array2D<T0> q, out int info)
        {
            info = 0;
            if (icompq < 0 || icompq > 2) info = -1;
            else if (icompq == 1 && qsiz < Math.Max(0, n)) info = -2;
            else if (n < 0) info = -3;
            else if (icompq > 0 && q.LeadingDimension < Math.Max(1, n)) info = -7;
            if (info != 0)
            {
                ManagedLapack.Xerbla("DLAED0", -info);
                return;
            }
            if (n == 0)
                return;
            if (icompq == 2)
            {
                O(MatrixTriangle.Both, n, n, Zero0, One0, q);
                icompq = 1;
                qsiz = n;
            }
            int lgn = Math.Max(1, Log2Ceiling(n));
            // The merge tables and the leaves' eigenvectors, then the scratch space of one merge (DLAED7).
            var work = new Array1D<T0>(2 * n * lgn + n * n + 1 + 3 * n + n * Math.Max(n, qsiz) + n * n + 1);
            var iwork = new Array1D<int>(6 + 6 * n + 5 * n * lgn);
            var mergeWork = new Array1D<int>(4 * n);
            var qstore = new Array2D<T0>(Math.Max(1, qsiz), n);
            var ops = Ops;
            int smlsiz = Z(9, "DLAED0", " ", 0, 0, 0, 0);
            // The leaf sizes: every block is halved until none exceeds smlsiz.
            iwork[0] = n;
            int subpbs = 0, tlvls = 0;
            while (iwork[subpbs] > smlsiz)
            {
                for (int j = subpbs; j >= 0; j--)
                {
                    iwork[2 * (j + 1) - 1] = (iwork[j] + 1) / 2;
                    iwork[2 * (j + 1) - 2] = iwork[j] / 2;
                }
                tlvls++;
                subpbs = 2 * (subpbs + 1) - 1;
            }
            for (int j = 1; j <= subpbs; j++)
                iwork[j] += iwork[j - 1];
            // Rank-one tearing at each cut.
            for (int i = 0; i < subpbs; i++)
            {
                int submat = iwork[i], smm1 = submat - 1;
                Real<T0> ae = Real<T0>.Abs(e[smm1]);
                d[smm1] = (Real<T0>)d[smm1] - ae;
                d[submat] = (Real<T0>)d[submat] - ae;
            }
            int indxq = 4 * n + 3;
            int iprmpt = indxq + n, iperm = iprmpt + n * lgn, iqptr = iperm + n * lgn, igivpt = iqptr + n + 2, igivcl = igivpt + n * lgn;
            int igivnm = 0, iq = igivnm + 2 * n * lgn, iwrem = iq + n * n + 1;
            for (int i = -1; i <= subpbs; i++)
            {
                iwork[iprmpt + i + 1] = 1;
                iwork[igivpt + i + 1] = 1;
            }
            iwork[iqptr] = 1;
            int curr = 0;
            for (int i = -1; i < subpbs; i++)
            {
                int submat, matsiz;
                if (i == -1) { submat = 0; matsiz = iwork[0]; }
                else { submat = iwork[i]; matsiz = iwork[i + 1] - iwork[i]; }
                var leaf = work.AsArray2DFrom(iq + iwork[iqptr + curr] - 1, matsiz);
                V('I', matsiz, d.From(submat), e.From(submat), leaf, work, out info);
                if (info != 0)
                {
                    info = (submat + 1) * (n + 1) + submat + matsiz;
                    return;
                }
                if (icompq == 1)
                    ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, qsiz, matsiz, matsiz, One0, q.From(0, submat), leaf, Zero0, qstore.From(0, submat));
                iwork[iqptr + curr + 1] = iwork[iqptr + curr] + matsiz * matsiz;
                curr++;
                int k = 1;
                for (int j = submat; j < iwork[i + 1]; j++)
                    iwork[indxq + j] = k++;
            }
            // Merge neighbouring blocks level by level.
            int curlvl = 1, curprb = 0;
            while (subpbs > 0)
            {
                for (int i = -1; i < subpbs - 1; i += 2)
                {
                    int submat, matsiz, msd2;
                    if (i == -1) { submat = 0; matsiz = iwork[1]; msd2 = iwork[0]; curprb = 0; }
                    else { submat = iwork[i]; matsiz = iwork[i + 2] - iwork[i]; msd2 = matsiz / 2; curprb++; }
                    DLAED7(icompq, matsiz, qsiz, tlvls, curlvl, curprb, d.From(submat), qstore.From(0, submat), iwork.From(indxq + submat),
                        e[submat + msd2 - 1], msd2, work.From(iq), iwork.From(iqptr), iwork.From(iprmpt), iwork.From(iperm), iwork.From(igivpt),
                        iwork.AsArray2DFrom(igivcl, 2), work.AsArray2DFrom(igivnm, 2), work.From(iwrem), mergeWork, out info);
                    if (info != 0)
                    {
                        info = (submat + 1) * (n + 1) + submat + matsiz;
                        return;
                    }
                    iwork[(i + 1) / 2] = iwork[i + 2];
                }
                subpbs = (subpbs + 1) / 2 - 1;
                curlvl++;
            }
            // Sort the eigenvalues (and vectors) by the merge permutation.
            var sorted = new Array1D<T0>(n);
            for (int i = 0; i < n; i++)
            {
                int j = iwork[indxq + i] - 1;
                sorted[i] = d[j];
                if (icompq == 1)
                    ops.Copy(qsiz, qstore.Column(j), q.Column(i));
            }
            ops.Copy(n, sorted, d);
        }

        /// <summary>
        /// DLAED7: one merge of the divide-and-conquer tree with the eigenvectors kept in factored form: the update
        /// vector from the stored tree (DLAEDA), deflation (DLAED8), the secular equation (DLAED9) and, for icompq 1,
        /// the new eigenvectors applied to q; indxq returns the permutation that sorts d.
        /// </summary>
        static void DLAED7(int icompq, int n, int qsiz, int tlvls, int curlvl, int curpbm, Array1D<T0> d, Array2D<T0> q, Array1D<int> indxq, T0 rho, int cutpnt,
            Array1D<T0> qstore, Array1D<int> qptr, Array1D<int> prmptr, Array1D<int> perm, Array1D<int> givptr, Array2D<int> givcol, Array2D<T0> givnum,
            Array1D<T0> work, Array1D<int> iwork, out int info)
        {
            info = 0;
            if (icompq < 0 || icompq > 1) info = -1;
            else if (n < 0) info = -2;
            else if (icompq == 1 && qsiz < n) info = -3;
            else if (q.LeadingDimension < Math.Max(1, n)) info = -9;
            else if (Math.Min(1, n) > cutpnt || n < cutpnt) info = -12;
            if (info != 0)
            {
                ManagedLapack.Xerbla("DLAED7", -info);
                return;
            }
            if (n == 0)
                return;
            int ldq2 = icompq == 1 ? qsiz : n;
            int iz = 0, idlmda = iz + n, iw = idlmda + n, iq2 = iw + n, isw = iq2 + n * ldq2;
            int indx = 0, indxp = indx + 3 * n;
            int ptr = (1 << tlvls) + 1;
            for (int i = 1; i <= curlvl - 1; i++)
                ptr += 1 << (tlvls - i);
            int curr = ptr + curpbm - 1;
            O(n, tlvls, curlvl, curpbm, prmptr, perm, givptr, givcol, givnum, qstore, qptr, work.From(iz), work.From(iz + n), out info);
            if (curlvl == tlvls)
            {
                qptr[curr] = 1;
                prmptr[curr] = 1;
                givptr[curr] = 1;
            }
            DLAED8(icompq, out int k, n, qsiz, d, q, indxq, ref rho, cutpnt, work.From(iz), work.From(idlmda), work.AsArray2DFrom(iq2, Math.Max(1, ldq2)),
                work.From(iw), perm.From(prmptr[curr] - 1), out int count, givcol.From(0, givptr[curr] - 1), givnum.From(0, givptr[curr] - 1),
                iwork.From(indxp), iwork.From(indx), out info);
            prmptr[curr + 1] = prmptr[curr] + n;
            givptr[curr + 1] = count + givptr[curr];
            if (k != 0)
            {
                O(k, 1, k, n, d, work.AsArray2DFrom(isw, k), rho, work.From(idlmda), work.From(iw), qstore.AsArray2DFrom(qptr[curr] - 1, k), out info);
                if (info != 0)
                    return;
                if (icompq == 1)
                    Ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, qsiz, k, k, One0, work.AsArray2DFrom(iq2, Math.Max(1, ldq2)),
                        qstore.AsArray2DFrom(qptr[curr] - 1, k), Zero0, q);
                qptr[curr + 1] = qptr[curr] + k * k;
                O(k, n - k, d, 1, -1, indxq);
            }
            else
            {
                qptr[curr + 1] = qptr[curr];
                for (int i = 0; i < n; i++)
                    indxq[i] = i + 1;
            }
        }

        /// <summary>
        /// DLAED8: merges the two sorted halves, deflates the values with a negligible update component or close to a
        /// neighbour (the rotations recorded in givcol and givnum) and gathers the k undeflated values first.
        /// </summary>
        static void DLAED8(int icompq, out int k, int n, int qsiz, Array1D<T0> d, Array2D<T0> q, Array1D<int> indxq, ref T0 rho, int cutpnt, Array1D<T0> z,
            Array1D<T0> dlamda, Array2D<T0> q2, Array1D<T0> w, Array1D<int> perm, out int givptr, Array2D<int> givcol, Array2D<T0> givnum,
            Array1D<int> indxp, Array1D<int> indx, out int info)
        {
            k = 0;
            givptr = 0;
            info = 0;
            if (n == 0)
                return;
            var ops = Ops;
            int n1 = cutpnt, n2 = n - n1;
            Real<T0> rh = rho;
            if (rh < Real<T0>.Zero)
                for (int j = n1; j < n; j++) z[j] = -(Real<T0>)z[j];
            Real<T0> t = Real<T0>.One / Real<T0>.Sqrt(2.0);
            for (int j = 0; j < n; j++)
            {
                indx[j] = j + 1;
                z[j] = t * z[j];
            }
            rh = Real<T0>.Abs(2.0 * rh);
            rho = rh;
            for (int i = cutpnt; i < n; i++)
                indxq[i] += cutpnt;
            for (int i = 0; i < n; i++)
            {
                dlamda[i] = d[indxq[i] - 1];
                w[i] = z[indxq[i] - 1];
            }
            O(n1, n2, dlamda, 1, 1, indx);
            for (int i = 0; i < n; i++)
            {
                d[i] = dlamda[indx[i] - 1];
                z[i] = w[indx[i] - 1];
            }
            int imax = 0, jmax = 0;
            for (int j = 1; j < n; j++)
            {
                if (Real<T0>.Abs(z[j]) > Real<T0>.Abs(z[imax])) imax = j;
                if (Real<T0>.Abs(d[j]) > Real<T0>.Abs(d[jmax])) jmax = j;
            }
            Real<T0> tol = 8.0 * Eps * Real<T0>.Abs(d[jmax]);
            if (rh * Real<T0>.Abs(z[imax]) <= tol)
            {
                // Everything deflates: the values keep their order.
                for (int j = 0; j < n; j++)
                {
                    perm[j] = indxq[indx[j] - 1];
                    if (icompq == 1)
                        ops.Copy(qsiz, q.Column(perm[j] - 1), q2.Column(j));
                }
                if (icompq == 1)
                    DLACPY(MatrixTriangle.Both, qsiz, n, q2, q);
                return;
            }
            int k2 = n, jlam = -1, jj = 0;
            bool allDeflated = false;
            for (; jj < n; jj++)
            {
                if (rh * Real<T0>.Abs(z[jj]) <= tol)
                {
                    k2--;
                    indxp[k2] = jj + 1;
                    if (jj == n - 1) { allDeflated = true; break; }
                }
                else
                {
                    jlam = jj;
                    break;
                }
            }
            if (!allDeflated)
            {
                for (jj = jlam + 1; jj < n; jj++)
                {
                    if (rh * Real<T0>.Abs(z[jj]) <= tol)
                    {
                        k2--;
                        indxp[k2] = jj + 1;
                        continue;
                    }
                    Real<T0> s = z[jlam], c = z[jj];
                    Real<T0> tau = bu(c, s);
                    t = (Real<T0>)d[jj] - d[jlam];
                    c = c / tau;
                    s = -s / tau;
                    if (Real<T0>.Abs(t * c * s) <= tol)
                    {
                        // Close values: a rotation deflates one of them.
                        z[jj] = tau;
                        z[jlam] = Zero0;
                        givptr++;
                        givcol[0, givptr - 1] = indxq[indx[jlam] - 1];
                        givcol[1, givptr - 1] = indxq[indx[jj] - 1];
                        givnum[0, givptr - 1] = c;
                        givnum[1, givptr - 1] = s;
                        if (icompq == 1)
                            ops.Rotate(qsiz, q.Column(indxq[indx[jlam] - 1] - 1), q.Column(indxq[indx[jj] - 1] - 1), c, s);
                        Real<T0> dl = d[jlam], dj = d[jj];
                        t = dl * c * c + dj * s * s;
                        d[jj] = dl * s * s + dj * c * c;
                        d[jlam] = t;
                        k2--;
                        int i = 1;
                        while (true)
                        {
                            if (k2 + i <= n - 1 && (Real<T0>)d[jlam] < d[indxp[k2 + i] - 1])
                            {
                                indxp[k2 + i - 1] = indxp[k2 + i];
                                indxp[k2 + i] = jlam + 1;
                                i++;
                            }
                            else
                            {
                                indxp[k2 + i - 1] = jlam + 1;
                                break;
                            }
                        }
                        jlam = jj;
                    }
                    else
                    {
                        w[k] = z[jlam];
                        dlamda[k] = d[jlam];
                        indxp[k] = jlam + 1;
                        k++;
                        jlam = jj;
                    }
                }
                w[k] = z[jlam];
                dlamda[k] = d[jlam];
                indxp[k] = jlam + 1;
                k++;
            }
            for (int j = 0; j < n; j++)
            {
                int jp = indxp[j] - 1;
                dlamda[j] = d[jp];
                perm[j] = indxq[indx[jp] - 1];
                if (icompq == 1)
                    ops.Copy(qsiz, q.Column(perm[j] - 1), q2.Column(j));
            }
            if (k < n)
            {
                ops.Copy(n - k, dlamda.From(k), d.From(k));
                if (icompq == 1)
                    DLACPY(MatrixTriangle.Both, qsiz, n - k, q2.From(0, k), q.From(0, k));
            }
        }

        /// <summary>
        /// DLAED9: the updated eigenvalues kstart..kstop (one-based) of the k undeflated values and the normalised
        /// eigenvectors of the rank-one modified diagonal matrix, in s (k by k).
        /// </summary>
        public static void O(int k, int kstart, int kstop, int n, Array1D<T0> d, Array2D<T0> q, T0 rho, Array1D<T0> dlamda, Array1D<T0> w, Array2D<T0> s, out int info)
        {
            info = 0;
            if (k < 0) info = -1;
            else if (kstart < 1 || kstart > Math.Max(1, k)) info = -2;
            else if (Math.Max(1, kstop) < kstart || kstop > Math.Max(1, k)) info = -3;
            else if (n < k) info = -4;
            else if (q.LeadingDimension < Math.Max(1, k)) info = -7;
            else if (s.LeadingDimension < Math.Max(1, k)) info = -12;
            if (info != 0)
            {
                ManagedLapack.Xerbla("DLAED9", -info);
                return;
            }
            if (k == 0)
                return;
            for (int j = kstart - 1; j < kstop; j++)
            {
                DLAED4(k, j + 1, dlamda, w, q.Column(j), rho, out T0 dlam, out info);
                d[j] = dlam;
                if (info != 0)
                    return;
            }
            if (k == 1 || k == 2)
            {
                for (int i = 0; i < k; i++)
                    for (int j = 0; j < k; j++)
                        s[j, i] = q[j, i];
                return;
            }
            // The weights for which the computed eigenvalues are exact (Gu and Eisenstat), then the vectors.
            var saved = s.Column(0);
            for (int i = 0; i < k; i++) saved[i] = w[i];
            for (int i = 0; i < k; i++) w[i] = q[i, i];
            for (int j = 0; j < k; j++)
                for (int i = 0; i < k; i++)
                    if (i != j)
                        w[i] = (Real<T0>)w[i] * ((Real<T0>)q[i, j] / ((Real<T0>)dlamda[i] - dlamda[j]));
            for (int i = 0; i < k; i++)
                w[i] = Real<T0>.Sign(Real<T0>.Sqrt(-(Real<T0>)w[i]), saved[i]);
            for (int j = 0; j < k; j++)
            {
                for (int i = 0; i < k; i++)
                    q[i, j] = (Real<T0>)w[i] / q[i, j];
                Real<T0> norm = RealTwoNorm(k, q.Column(j));
                for (int i = 0; i < k; i++)
                    s[i, j] = (Real<T0>)q[i, j] / norm;
            }
        }

        /// <summary>
        /// DLAEDA: the update vector z of merge curpbm at level curlvl, rebuilt from the stored secular eigenvectors
        /// (q, qptr), permutations (perm, prmptr) and rotations (givcol, givnum, givptr) of the levels below.
        /// </summary>
        public static void O(int n, int tlvls, int curlvl, int curpbm, Array1D<int> prmptr, Array1D<int> perm, Array1D<int> givptr, Array2D<int> givcol,
            Array2D<T0> givnum, Array1D<T0> q, Array1D<int> qptr, Array1D<T0> z, Array1D<T0> ztemp, out int info)
        {
            info = 0;
            if (n < 0)
            {
                info = -1;
                ManagedLapack.Xerbla("DLAEDA", -info);
                return;
            }
            if (n == 0)
                return;
            var ops = Ops;
            int mid = n / 2;
            // One-based node numbers, as stored in the pointer arrays; node m lives at index m - 1.
            int curr = 1 + curpbm * (1 << curlvl) + (1 << (curlvl - 1)) - 1;
            int bsiz1 = (int)(0.5 + Math.Sqrt(qptr[curr] - qptr[curr - 1]));
            int bsiz2 = (int)(0.5 + Math.Sqrt(qptr[curr + 1] - qptr[curr]));
            for (int j = 0; j < mid - bsiz1; j++)
                z[j] = Zero0;
            for (int j = 0; j < bsiz1; j++)
                z[mid - bsiz1 + j] = q[qptr[curr - 1] - 1 + bsiz1 - 1 + j * bsiz1];
            for (int j = 0; j < bsiz2; j++)
                z[mid + j] = q[qptr[curr] - 1 + j * bsiz2];
            for (int j = mid + bsiz2; j < n; j++)
                z[j] = Zero0;
            int ptr = (1 << tlvls) + 1;
            for (int level = 1; level <= curlvl - 1; level++)
            {
                curr = ptr + curpbm * (1 << (curlvl - level)) + (1 << (curlvl - level - 1)) - 1;
                int psiz1 = prmptr[curr] - prmptr[curr - 1];
                int psiz2 = prmptr[curr + 1] - prmptr[curr];
                int zptr1 = mid - psiz1;
                for (int i = givptr[curr - 1]; i < givptr[curr]; i++)
                    RotatePair(z, zptr1 + givcol[0, i - 1] - 1, zptr1 + givcol[1, i - 1] - 1, givnum[0, i - 1], givnum[1, i - 1]);
                for (int i = givptr[curr]; i < givptr[curr + 1]; i++)
                    RotatePair(z, mid + givcol[0, i - 1] - 1, mid + givcol[1, i - 1] - 1, givnum[0, i - 1], givnum[1, i - 1]);
                for (int i = 0; i < psiz1; i++)
                    ztemp[i] = z[zptr1 + perm[prmptr[curr - 1] - 1 + i] - 1];
                for (int i = 0; i < psiz2; i++)
                    ztemp[psiz1 + i] = z[mid + perm[prmptr[curr] - 1 + i] - 1];
                bsiz1 = (int)(0.5 + Math.Sqrt(qptr[curr] - qptr[curr - 1]));
                bsiz2 = (int)(0.5 + Math.Sqrt(qptr[curr + 1] - qptr[curr]));
                if (bsiz1 > 0)
                    ops.MultiplyAndAddInPlace(TransposeOperation.Transpose, bsiz1, bsiz1, One0, q.AsArray2DFrom(qptr[curr - 1] - 1, bsiz1), ztemp, Zero0, z.From(zptr1));
                ops.Copy(psiz1 - bsiz1, ztemp.From(bsiz1), z.From(zptr1 + bsiz1));
                if (bsiz2 > 0)
                    ops.MultiplyAndAddInPlace(TransposeOperation.Transpose, bsiz2, bsiz2, One0, q.AsArray2DFrom(qptr[curr] - 1, bsiz2), ztemp.From(psiz1), Zero0, z.From(mid));
                ops.Copy(psiz2 - bsiz2, ztemp.From(psiz1 + bsiz2), z.From(mid + bsiz2));
                ptr += 1 << (tlvls - level);
            }
        }

        /// <summary>The plane rotation (c, s) applied to the elements i and j of z, as DROT on one pair.</summary>
        static void RotatePair(Array1D<T0> z, int i, int j, Real<T0> c, Real<T0> s)
        {
            Real<T0> x = z[i], y = z[j];
            z[i] = c * x + s * y;
            z[j] = c * y - s * x;
        }

        /// <summary>
        /// DLAED4: the i-th (one-based) eigenvalue lambda of diag(d) + rho·z·zᵀ (d increasing, rho &gt; 0), with
        /// delta(j) = d(j) - lambda computed from the nearer pole so that the differences keep full relative accuracy
        /// (for n = 2, DLAED5's normalised eigenvector). info = 1 when the iteration does not converge.
        /// </summary>
        static void DLAED4(int n, int i, Array1D<T0> d, Array1D<T0> z, Array1D<T0> delta, T0 rho, out T0 dlam, out int info)
        {
            info = 0;
            Real<T0> r = rho;
            if (n == 1)
            {
                dlam = (Real<T0>)d[0] + r * z[0] * z[0];
                delta[0] = One0;
                return;
            }
            if (n == 2)
            {
                DLAED5(i, d, z, delta, r, out dlam);
                return;
            }
            int ii = i - 1, origin;
            Real<T0> lo, hi;
            if (ii < n - 1)
            {
                Real<T0> mid = ((Real<T0>)d[ii + 1] - d[ii]) / 2.0;
                Real<T0> f = Real<T0>.One / r;
                for (int j = 0; j < n; j++)
                    f = f + (Real<T0>)z[j] * z[j] / (((Real<T0>)d[j] - d[ii]) - mid);
                if (f >= Real<T0>.Zero) { origin = ii; lo = 0.0; hi = mid; }
                else { origin = ii + 1; lo = ((Real<T0>)d[ii] - d[ii + 1]) + mid; hi = 0.0; }
            }
            else
            {
                origin = ii;
                lo = 0.0;
                hi = 0.0;
                for (int j = 0; j < n; j++)
                    hi = hi + (Real<T0>)z[j] * z[j];
                hi = hi * r;
            }
            var p = new Real<T0>[n];
            for (int j = 0; j < n; j++)
                p[j] = (Real<T0>)d[j] - d[origin];
            Real<T0> tau = SecularRoot(n, ii, p, z, r, lo, hi, out info);
            dlam = (Real<T0>)d[origin] + tau;
            for (int j = 0; j < n; j++)
                delta[j] = p[j] - tau;
        }

        /// <summary>
        /// The root x in (lo, hi) of 1/rho + Σ z(j)²/(p(j) - x) with the poles p increasing and the root between
        /// p(left) and p(left + 1) (or above p(left) when left is the last). Each step solves the model that keeps the
        /// two nearest poles exactly and fits the rest by their value and slope; a step outside the bracket the signs
        /// give is replaced by bisection.
        /// </summary>
        static Real<T0> SecularRoot(int n, int left, Real<T0>[] p, Array1D<T0> z, Real<T0> rho, Real<T0> lo, Real<T0> hi, out int info)
        {
            info = 0;
            Real<T0> eps = Eps, zero = Real<T0>.Zero, inverse = Real<T0>.One / rho;
            bool bounded = left + 1 < n;
            Real<T0> pL = p[left], pR = bounded ? p[left + 1] : zero;
            Real<T0> x = 0.5 * (lo + hi);
            for (int iteration = 0; iteration < 400; iteration++)
            {
                Real<T0> psi = zero, dpsi = zero, phi = zero, dphi = zero;
                for (int j = 0; j < n; j++)
                {
                    Real<T0> t = (Real<T0>)z[j] / (p[j] - x);
                    if (j <= left) { psi = psi + z[j] * t; dpsi = dpsi + t * t; }
                    else { phi = phi + z[j] * t; dphi = dphi + t * t; }
                }
                Real<T0> f = inverse + psi + phi;
                if (f.IsZero || Real<T0>.Abs(f) <= eps * (n + 1.0) * (inverse + Real<T0>.Abs(psi) + Real<T0>.Abs(phi)))
                    return x;
                if (f < zero) lo = x; else hi = x;
                Real<T0> dL = pL - x;
                Real<T0> b1 = dpsi * dL * dL;
                Real<T0> c = inverse + psi - b1 / dL;
                Real<T0> next;
                bool valid = true;
                if (bounded)
                {
                    Real<T0> dR = pR - x;
                    Real<T0> b2 = dphi * dR * dR;
                    c = c + phi - b2 / dR;
                    Real<T0> w = pR - pL;
                    if (x - pL <= pR - x)
                    {
                        Real<T0> q = c * w + b1 + b2;
                        next = pL + 2.0 * b1 * w / (q + Real<T0>.Sqrt(Real<T0>.Max(q * q - 4.0 * c * b1 * w, zero)));
                    }
                    else
                    {
                        Real<T0> q = -c * w + b1 + b2;
                        next = pR - 2.0 * b2 * w / (q + Real<T0>.Sqrt(Real<T0>.Max(q * q + 4.0 * c * b2 * w, zero)));
                    }
                }
                else
                {
                    c = c + phi;
                    valid = c > zero;
                    next = valid ? pL + b1 / c : zero;
                }
                if (!valid || !(next > lo && next < hi))
                    next = 0.5 * (lo + hi);
                if (next == x || hi - lo <= 2.0 * eps * Real<T0>.Max(Real<T0>.Abs(lo), Real<T0>.Abs(hi)))
                    return next;
                x = next;
            }
            info = 1;
            return x;
        }

        /// <summary>
        /// DLAED5: the i-th (one-based) eigenvalue of the 2-by-2 problem diag(d) + rho·z·zᵀ (d(0) &lt; d(1), rho &gt; 0)
        /// and, in delta, the normalised eigenvector that belongs to it.
        /// </summary>
        static void DLAED5(int i, Array1D<T0> d, Array1D<T0> z, Array1D<T0> delta, Real<T0> rho, out T0 dlam)
        {
            Real<T0> d0 = d[0], d1 = d[1], z0 = z[0], z1 = z[1], del = d1 - d0, a0, b0, c0, lam;
            if (i == 1)
            {
                Real<T0> temp = 1.0 + 2.0 * rho * (z1 * z1 - z0 * z0) / del;
                if (temp > Real<T0>.Zero)
                {
                    b0 = del + rho * (z0 * z0 + z1 * z1);
                    c0 = rho * z0 * z0 * del;
                    a0 = 2.0 * c0 / (b0 + Real<T0>.Sqrt(Real<T0>.Abs(b0 * b0 - 4.0 * c0)));
                    lam = d0 + a0;
                    delta[0] = -z0 / a0;
                    delta[1] = z1 / (del - a0);
                }
                else
                {
                    b0 = -del + rho * (z0 * z0 + z1 * z1);
                    c0 = rho * z1 * z1 * del;
                    a0 = b0 > Real<T0>.Zero ? -2.0 * c0 / (b0 + Real<T0>.Sqrt(b0 * b0 + 4.0 * c0)) : (b0 - Real<T0>.Sqrt(b0 * b0 + 4.0 * c0)) / 2.0;
                    lam = d1 + a0;
                    delta[0] = -z0 / (del + a0);
                    delta[1] = -z1 / a0;
                }
            }
            else
            {
                b0 = -del + rho * (z0 * z0 + z1 * z1);
                c0 = rho * z1 * z1 * del;
                a0 = b0 > Real<T0>.Zero ? (b0 + Real<T0>.Sqrt(b0 * b0 + 4.0 * c0)) / 2.0 : 2.0 * c0 / (-b0 + Real<T0>.Sqrt(b0 * b0 + 4.0 * c0));
                lam = d1 + a0;
                delta[0] = -z0 / (del + a0);
                delta[1] = -z1 / a0;
            }
            Real<T0> norm = Real<T0>.Sqrt((Real<T0>)delta[0] * delta[0] + (Real<T0>)delta[1] * delta[1]);
            delta[0] = (Real<T0>)delta[0] / norm;
            delta[1] = (Real<T0>)delta[1] / norm;
            dlam = lam;
        }

        /// <summary>
        /// ZLAED0: the eigenvalues (ascending in d) of the symmetric tridiagonal matrix (d, e) and the product of the
        /// complex qsiz-by-n matrix q with its eigenvectors, by divide and conquer: leaves of the ILAENV size solved by
        /// the QL/QR iteration, merged level by level (ZLAED7); qstore (ldqs rows) holds the products. info = i &gt; 0
        /// encodes the submatrix whose eigenvalue failed.
        /// </summary>
        public static void O(int qsiz, int n, Array1D<T0> d, Array1D<T0> e, Array2D<Complex<T0>> q, Array2D<Complex<T0>> qstore, int ldqs, Array1D<T0> rwork, Array1D<int> iwork, out int info)
        {
            info = 0;
            if (qsiz < Math.Max(0, n)) info = -1;
            else if (n < 0) info = -2;
            else if (q.LeadingDimension < Math.Max(1, n)) info = -6;
            else if (ldqs < Math.Max(1, n)) info = -8;
            if (info != 0)
            {
                ManagedLapack.Xerbla("ZLAED0", -info);
                return;
            }
            if (n == 0)
                return;
            var ops = Ops;
            int smlsiz = Z(9, "ZLAED0", " ", 0, 0, 0, 0);
            iwork[0] = n;
            int subpbs = 0, tlvls = 0;
            while (iwork[subpbs] > smlsiz)
            {
                for (int j = subpbs; j >= 0; j--)
                {
                    iwork[2 * (j + 1) - 1] = (iwork[j] + 1) / 2;
                    iwork[2 * (j + 1) - 2] = iwork[j] / 2;
                }
                tlvls++;
                subpbs = 2 * (subpbs + 1) - 1;
            }
            for (int j = 1; j <= subpbs; j++)
                iwork[j] += iwork[j - 1];
            for (int i = 0; i < subpbs; i++)
            {
                int submat = iwork[i], smm1 = submat - 1;
                Real<T0> ae = Real<T0>.Abs(e[smm1]);
                d[smm1] = (Real<T0>)d[smm1] - ae;
                d[submat] = (Real<T0>)d[submat] - ae;
            }
            int indxq = 4 * n + 3;
            int lgn = Math.Max(1, Log2Ceiling(n));
            int iprmpt = indxq + n, iperm = iprmpt + n * lgn, iqptr = iperm + n * lgn, igivpt = iqptr + n + 2, igivcl = igivpt + n * lgn;
            int igivnm = 0, iq = igivnm + 2 * n * lgn, iwrem = iq + n * n + 1;
            // The integer scratch of one merge (ZLAED7) lies apart from the tables.
            var mergeWork = new Array1D<int>(4 * n);
            for (int i = -1; i <= subpbs; i++)
            {
                iwork[iprmpt + i + 1] = 1;
                iwork[igivpt + i + 1] = 1;
            }
            iwork[iqptr] = 1;
            int curr = 0;
            for (int i = -1; i < subpbs; i++)
            {
                int submat, matsiz;
                if (i == -1) { submat = 0; matsiz = iwork[0]; }
                else { submat = iwork[i]; matsiz = iwork[i + 1] - iwork[i]; }
                int ll = iq + iwork[iqptr + curr] - 1;
                // Each leaf is a real tridiagonal problem; its real eigenvectors are stored for the merges and
                // multiplied into the complex columns.
                V('I', matsiz, d.From(submat), e.From(submat), rwork.AsArray2DFrom(ll, matsiz), rwork, out info);
                O(qsiz, matsiz, q.From(0, submat), rwork.AsArray2DFrom(ll, matsiz), qstore.From(0, submat), rwork.From(iwrem));
                iwork[iqptr + curr + 1] = iwork[iqptr + curr] + matsiz * matsiz;
                curr++;
                if (info > 0)
                {
                    info = (submat + 1) * (n + 1) + submat + matsiz;
                    return;
                }
                int k = 1;
                for (int j = submat; j < iwork[i + 1]; j++)
                    iwork[indxq + j] = k++;
            }
            int curlvl = 1, curprb = 0;
            while (subpbs > 0)
            {
                for (int i = -1; i < subpbs - 1; i += 2)
                {
                    int submat, matsiz, msd2;
                    if (i == -1) { submat = 0; matsiz = iwork[1]; msd2 = iwork[0]; curprb = 0; }
                    else { submat = iwork[i]; matsiz = iwork[i + 2] - iwork[i]; msd2 = matsiz / 2; curprb++; }
                    O(matsiz, msd2, qsiz, tlvls, curlvl, curprb, d.From(submat), qstore.From(0, submat), e[submat + msd2 - 1], iwork.From(indxq + submat),
                        rwork.From(iq), iwork.From(iqptr), iwork.From(iprmpt), iwork.From(iperm), iwork.From(igivpt), iwork.AsArray2DFrom(igivcl, 2),
                        rwork.AsArray2DFrom(igivnm, 2), q.Column(submat), rwork.From(iwrem), mergeWork, out info);
                    if (info > 0)
                    {
                        info = (submat + 1) * (n + 1) + submat + matsiz;
                        return;
                    }
                    iwork[(i + 1) / 2] = iwork[i + 2];
                }
                subpbs = (subpbs + 1) / 2 - 1;
                curlvl++;
            }
            // Sort by the merge permutation, through scratch space.
            for (int i = 0; i < n; i++)
            {
                int j = iwork[indxq + i] - 1;
                rwork[i] = d[j];
                ops.Copy(qsiz, qstore.Column(j), q.Column(i));
            }
            ops.Copy(n, rwork, d);
        }
    }
}
