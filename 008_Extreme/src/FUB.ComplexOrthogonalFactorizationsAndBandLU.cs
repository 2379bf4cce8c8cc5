/*
 * Single-precision complex factorization routines. It holds a QR factorization with column
 * pivoting, unblocked and blocked RQ and QL factorizations, an LU factorization of a band matrix,
 * and a condition-number estimate that reads that band LU output. Each routine checks its
 * arguments first; the first bad one sets info to minus its position and is passed to
 * ManagedLapack.ReportError. The blocked RQ and QL routines factor panels of nb rows or columns
 * with their unblocked overload (BB or CB). They then finish the leftover corner with one
 * unblocked call. An lwork of -1 only stores the workspace size in work[0] and returns.
 */
#region Using directives

using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;

#endregion

namespace Extreme
{
    internal partial class FUB
    {
        /// <summary>
        /// <b>Purpose:</b>
        /// <p>
        /// CGEQP3 computes a QR factorization with column pivoting of a
        /// complex M-by-N matrix A: A*P = Q*R.
        /// </p>
        /// </summary>
        public static void O(int m, int n, Array2D<Complex<float>> a, Array1D<int> jpvt, Array1D<Complex<float>> tau, Array1D<Complex<float>> work, int lwork, Array1D<float> rwork, out int info)
        {
            info = 0;

            // The operations object supplies the vector kernels used below: swap, two-norm, scaled
            // add, dot product and maximum-magnitude index.
            LinearAlgebraOperations<float> operations = CoreImplementations<float>.LinearAlgebra;

            bool lquery = false;
            int fjb = 0;
            int iws = 0;
            int j = 0;
            int jb = 0;
            int lwkopt = 0;
            int minmn = 0;
            int minws = 0;
            int na = 0;
            int nb = 0;
            int nbmin = 0;
            int nfxd = 0;
            int nx = 0;
            int sm = 0;
            int sminmn = 0;
            int sn = 0;
            int topbmn = 0;
            int lda = a.LeadingDimension;

            info = 0;
            // An lwork of -1 is a size query: after validation the routine writes lwkopt to
            // work[0] and returns without touching a.
            lquery = lwork == (-1);
            if (m < 0)
            {
                info = (-1);
            }
            else if (n < 0)
            {
                info = (-2);
            }
            else if (lda < Math.Max(1, m))
            {
                info = (-4);
            }
            if (info == 0)
            {
                minmn = Math.Min(m, n);
                if (minmn == 0)
                {
                    iws = 1;
                    lwkopt = 1;
                }
                else
                {
                    iws = n + 1;
                    // The value returned by AB for query 1 becomes nb, and lwkopt is (n+1)*nb; for
                    // example m=100, n=50, nb=32 gives 51*32=1632.
                    nb = AB(1, "CGEQRF", " ", m, n, -1, -1);
                    lwkopt = (n + 1) * nb;
                }
                work[0] = new Complex<float>(lwkopt);
                // Only n+1 entries (iws) are required; a smaller lwork is an error unless this is
                // a size query.
                if ((lwork < iws) && !lquery)
                {
                    info = (-8);
                }
            }
            if (info != 0)
            {
                ManagedLapack.ReportError("CGEQP3", -info);
                return;
            }
            if (lquery)
            {
                return;
            }
            // Columns whose jpvt entry is nonzero on input are swapped to the front in order, and
            // nfxd counts them; every jpvt entry is rewritten to a 1-based column number.
            nfxd = 0;
            for (j = 0; j < n; j++)
            {
                if (jpvt[j] != 0)
                {
                    if (j != nfxd)
                    {
                        operations.Swap(m, a.Column(j), a.Column(nfxd));
                        // The column now at j came from position nfxd, so its recorded number
                        // moves with it, and slot nfxd records j+1.
                        jpvt[j] = jpvt[nfxd];
                        jpvt[nfxd] = j + 1;
                    }
                    else
                    {
                        jpvt[j] = j + 1;
                    }
                    nfxd++;
                }
                else
                {
                    jpvt[j] = j + 1;
                }
            }
            // From here on nfxd is the last fixed index rather than the count, which is why later
            // code uses nfxd+1.
            nfxd--;
            if ((nfxd + 1) > 0)
            {
                // The fixed columns, at most m of them, are handed to AB. If free columns remain,
                // O then applies the result to them in conjugate-transpose form from the left.
                na = Math.Min(m, nfxd + 1);
                AB(m, na, a, tau, work, lwork, out info);
                // Both calls report their workspace need in work[0], so iws keeps the largest
                // value seen.
                iws = Math.Max(iws, (int)work[0].Re);
                if (na < n)
                {
                    O(MatrixOperationSide.Left, TransposeOperation.ConjugateTranspose, 
                        m, n - na, na, 
                        a, tau, a.From(0, na), work, lwork, out info);
                    iws = Math.Max(iws, (int)work[0].Re);
                }
            }
            // Pivoting is done only on the trailing sm-by-sn block that starts at row and column
            // nfxd+1, and only if that block is nonempty.
            if ((nfxd + 1) < minmn)
            {
                sm = m - nfxd - 1;
                sn = n - nfxd - 1;
                sminmn = minmn - nfxd - 1;
                nb = AB(1, "CGEQRF", " ", sm, sn, -1, -1);
                nbmin = 2;
                nx = 0;
                // Blocking is used only when nb exceeds 1 and is below the block's smaller size.
                // If lwork cannot hold (sn+1)*nb, nb is cut to lwork/(sn+1), and nbmin is taken
                // from AB query 2.
                if ((nb > 1) && (nb < sminmn))
                {
                    nx = Math.Max(0, AB(3, "CGEQRF", " ", sm, sn, -1, -1));
                    if (nx < sminmn)
                    {
                        minws = (sn + 1) * nb;
                        iws = Math.Max(iws, minws);
                        if (lwork < minws)
                        {
                            nb = lwork / (sn + 1);
                            nbmin = Math.Max(2, AB(2, "CGEQRF", " ", sm, sn, -1, -1));
                        }
                    }
                }
                // The two-norm of each free column is taken over rows nfxd+1 onward and stored
                // twice. rwork[j] and rwork[n+j] are both passed to the pivoting calls below, so
                // both halves must start equal.
                for (j = (nfxd + 1); j < n; j++)
                {
                    rwork[j] = operations.TwoNorm(sm, a.ColumnFrom(nfxd + 1, j));
                    rwork[n + j] = rwork[j];
                }
                // The blocked path runs while j stays below minmn-nx. Each call reports through
                // fjb how many columns it actually finished, and j advances by that amount rather
                // than by jb.
                if ((nb >= nbmin) && (nb < sminmn) && (nx < sminmn))
                {
                    j = (nfxd + 1);
                    topbmn = minmn - nx;
                    while (j < topbmn)
                    {
                        jb = Math.Min(nb, topbmn - j);
                        O(m, n - j, j, jb,
                            out fjb,
                            a.From(0, j),
                            jpvt.From(j), tau.From(j), rwork.From(j), rwork.From(n + j), 
                            work.From(0), work.AsArray2DFrom(jb, n - j));
                        j = j + fjb;
                    }
                }
                else
                {
                    j = (nfxd + 1);
                }
                // Any columns left below minmn, or all of them when blocking was skipped, go to
                // the unblocked O overload with the same norm arrays.
                if (j < minmn)
                {
                    O(m, n - j, j, a.From(0, j),
                            jpvt.From(j), tau.From(j), rwork.From(j), rwork.From(n + j), work.From(0));
                }
            }
            // work[0] is set to lwkopt again, because the AB and O calls above overwrite it.
            work[0] = new Complex<float>(lwkopt);
        }

        /// <summary>
        /// <b>Purpose:</b>
        /// <p>
        /// CGERQ2 computes an RQ factorization of a complex m by n matrix A:
        /// A = R * Q.
        /// </p>
        /// </summary>
        public static void BB(int m, int n, Array2D<Complex<float>> a, 
            Array1D<Complex<float>> tau, Array1D<Complex<float>> work, 
            out int info)
        {
            info = 0;

            Complex<float> one = Complex<float>.One;
            int i = 0;
            int k = 0;
            Complex<float> alpha = Complex<float>.Zero;
            int lda = a.LeadingDimension;

            info = 0;
            if (m < 0)
            {
                info = -1;
            }
            else if (n < 0)
            {
                info = -2;
            }
            else if (lda < Math.Max(1, m))
            {
                info = -4;
            }
            if (info != 0)
            {
                ManagedLapack.ReportError("CGERQ2", -info);
                return;
            }

            k = Math.Min(m, n);
            // Rows are processed from the bottom up. For step i, row m-k+i holds its reflector in
            // its first n-k+i+1 entries, with its last entry on column n-k+i.
            for (i = k - 1; i >= 0; i--)
            {
                // gf is applied to the row before Z and, over one entry fewer, after it. The entry
                // at column n-k+i is left as Z returned it.
                gf(n - (k) + i + 1, a.Row(m - (k) + i));
                alpha = a[m - k + i, n - k + i];
                Z(n - (k) + i + 1, ref alpha, 
                    a.Row(m - (k) + i), out tau.Values[tau.GetIndex(i)]);
                // The pivot entry is set to one for the O call and then restored to the alpha that
                // Z wrote back by reference. The rows above, 0 to m-k+i-1, are the ones passed on
                // to O.
                a[m - (k) + i, n - (k) + i] = one;
                O(MatrixOperationSide.Right, m - (k) + i, n - (k) + i + 1, a.Row(m - (k) + i), tau[i], a, work);
                a[m - (k) + i, n - (k) + i] = alpha;
                gf(n - (k) + i, a.Row(m - (k) + i));
            }
        }

        /// <summary>
        /// <b>Purpose:</b>
        /// <p>
        /// CGERQF computes an RQ factorization of a complex M by N matrix A: A = R * Q.
        /// </p>
        /// </summary>
        public static void BB(int m, int n, Array2D<Complex<float>> a, 
            Array1D<Complex<float>> tau, Array1D<Complex<float>> work, 
            int lwork, out int info)
        {
            info = 0;

            bool lquery = false;
            int i = 0;
            int ib = 0;
            int iinfo = 0;
            int iws = 0;
            int k = 0;
            int ki = 0;
            int kk = 0;
            int ldwork = 0;
            int lwkopt = 0;
            int mu = 0;
            int nb = 0;
            int nbmin = 0;
            int nu = 0;
            int nx = 0;
            int lda = a.LeadingDimension;

            info = 0;
            // Unlike the pivoted QR, the minimum accepted lwork is max(1,m), while the optimum
            // reported is m*nb.
            lquery = (lwork == (-1));
            if ((m < 0))
            {
                info = (-1);
            }
            else if ((n < 0))
            {
                info = (-2);
            }
            else if ((lda < Math.Max(1, m)))
            {
                info = (-4);
            }
            if ((info == 0))
            {
                k = Math.Min(m, n);
                if ((k == 0))
                {
                    lwkopt = 1;
                }
                else
                {
                    nb = AB(1, "CGERQF", " ", m, n, -1, -1);
                    lwkopt = (m) * (nb);
                }
                work[0] = new Complex<float>(lwkopt);
                if ((lwork < Math.Max(1, m)) && !(lquery))
                {
                    info = (-7);
                }
            }
            if ((info != 0))
            {
                ManagedLapack.ReportError("CGERQF", -(info));
                return;
            }
            else if ((lquery))
            {
                return;
            }
            // With k zero there is nothing to factor; work[0] already holds 1 from the validation
            // step.
            if ((k == 0))
            {
                return;
            }
            nbmin = 2;
            nx = 1;
            iws = m;
            // iws starts at m, enough for the unblocked path. With blocking it becomes m*nb, and a
            // short lwork lowers nb to lwork/m.
            if ((nb > 1) && (nb < k))
            {
                nx = Math.Max(0, AB(3, "CGERQF", " ", m, n, -1, -1));
                if ((nx < k))
                {
                    ldwork = m;
                    iws = ldwork * nb;
                    if ((lwork < iws))
                    {
                        nb = lwork / ldwork;
                        nbmin = Math.Max(2, AB(2, "CGERQF", " ", m, n, -1, -1));
                    }
                }
            }
            if ((nb >= nbmin) && (nb < k) && (nx < k))
            {
                // The first panel is the last complete nb-row stripe above the nx unblocked rows.
                // For example, k=100, nx=10, nb=32 gives ki=64, kk=96 and i=68, so the loop runs
                // i=68, 36, 4 and stops at -28.
                ki = ((k - nx - 1) / nb) * nb;
                kk = Math.Min(k, ki + nb);
                i = (k - kk + ki);
                // nb is positive here, so only the second branch applies: the loop continues while
                // i >= k-kk.
                while (((-(nb) > 0) ? i <= (k - kk) : i >= (k - kk)))
                {
                    ib = Math.Min(k - i, nb);
                    // Each panel of ib rows is factored by the unblocked BB on the columns up to
                    // n-k+i+ib. Only those columns can be nonzero in the reflectors of these rows.
                    BB(ib, n - (k) + i + ib, a.From(m - (k) + i, 0), tau.From(i), work, out iinfo);
                    // The O pair only runs when rows lie above the panel. The first O call fills
                    // the first ldwork-wide part of work, and the second uses it to update rows 0
                    // to m-k+i-1 from the right.
                    if ((m - (k) + i + 1 > 1))
                    {
                        O('B', 'R', n - (k) + i + ib, ib, a.From(m - (k) + i, 0), tau.From(i), work.AsArray2DFrom(0, ldwork));
                        O(MatrixOperationSide.Right, TransposeOperation.NonTranspose, 
                            'B', 'R', m - (k) + i, 
                            n - (k) + i + ib, ib, 
                            a.From(m - (k) + i, 0), work.AsArray2DFrom(0, ldwork), a, work.AsArray2DFrom(ib, ldwork));
                    }
                    i = (i) - (nb);
                }
                // After the loop, i has gone one step past k-kk, so mu and nu name the untouched
                // top-left corner. In the example above, mu = m-96.
                mu = m - (k) + i + nb;
                nu = n - (k) + i + nb;
            }
            else
            {
                mu = m;
                nu = n;
            }
            // The leftover corner, or the whole matrix when blocking was skipped, is factored
            // unblocked. tau and a start at their origins because that corner lies there.
            if (((mu > 0) && (nu > 0)))
            {
                BB(mu, nu, a, tau, work, out iinfo);
            }
            // work[0] reports iws, the workspace this run needed, not the lwkopt reported by a
            // size query.
            work[0] = new Complex<float>(iws);
        }
        /// <summary>
        /// <b>Purpose:</b>
        /// <p>
        /// CGEQL2 computes a QL factorization of a complex m by n matrix A: A = Q * L.
        /// </p>
        /// </summary>
        public static void CB(int m, int n, Array2D<Complex<float>> a, 
            Array1D<Complex<float>> tau, Array1D<Complex<float>> work, 
            out int info)
        {
            info = 0;

            Complex<float> one = Complex<float>.One;
            int i = 0;
            int k = 0;
            Complex<float> alpha = Complex<float>.Zero;
            int lda = a.LeadingDimension;

            info = 0;
            if ((m < 0))
            {
                info = (-1);
            }
            else if ((n < 0))
            {
                info = (-2);
            }
            else if ((lda < Math.Max(1, m)))
            {
                info = (-4);
            }
            if ((info != 0))
            {
                ManagedLapack.ReportError("CGEQL2", -(info));
                return;
            }

            k = Math.Min(m, n);
            // Columns are processed from the right. Column n-k+i uses its first m-k+i+1 entries,
            // and its last entry lies on row m-k+i.
            for (i = (k - 1); i >= (0); i--)
            {
                alpha = a[m - (k) + i, n - (k) + i];
                Z(m - (k) + i + 1, ref alpha, 
                    a.Column(n - (k) + i), out tau.Values[tau.GetIndex(i)]);
                // The pivot is temporarily set to one for the O call from the left. That call
                // takes the conjugate of tau[i] and covers columns 0 to n-k+i-1. The alpha from Z
                // is then written back.
                a[m - (k) + i, n - (k) + i] = one;
                O(MatrixOperationSide.Left, m - (k) + i + 1, n - (k) + i, 
                    a.Column(n - (k) + i), Complex<float>.Conjugate(tau[i]), a, work);
                a[m - (k) + i, n - (k) + i] = alpha;
            }
        }
        /// <summary>
        /// <b>Purpose:</b>
        /// <p>
        /// CGEQLF computes a QL factorization of a complex M by N matrix A: A = Q * L.
        /// </p>
        /// </summary>
        public static void CB(int m, int n, Array2D<Complex<float>> a, 
            Array1D<Complex<float>> tau, Array1D<Complex<float>> work, 
            int lwork, out int info)
        {
            info = 0;

            bool lquery = false;
            int i = 0;
            int ib = 0;
            int iinfo = 0;
            int iws = 0;
            int k = 0;
            int ki = 0;
            int kk = 0;
            int ldwork = 0;
            int lwkopt = 0;
            int mu = 0;
            int nb = 0;
            int nbmin = 0;
            int nu = 0;
            int nx = 0;
            int lda = a.LeadingDimension;

            info = 0;
            lquery = (lwork == -1);
            if ((m < 0))
            {
                info = -1;
            }
            else if ((n < 0))
            {
                info = -2;
            }
            else if ((lda < Math.Max(1, m)))
            {
                info = -4;
            }
            if ((info == 0))
            {
                k = Math.Min(m, n);
                if ((k == 0))
                {
                    lwkopt = 1;
                }
                else
                {
                    nb = AB(1, "CGEQLF", " ", m, n, -1, -1);
                    lwkopt = (n) * (nb);
                }
                work[0] = new Complex<float>(lwkopt);
                // The column-oriented counterpart of the RQ checks: minimum lwork is max(1,n), and
                // the blocked workspace is n*nb.
                if ((lwork < Math.Max(1, n)) && !(lquery))
                {
                    info = (-7);
                }
            }
            if ((info != 0))
            {
                ManagedLapack.ReportError("CGEQLF", -(info));
                return;
            }
            else if ((lquery))
            {
                return;
            }
            if ((k == 0))
            {
                return;
            }
            nbmin = 2;
            nx = 1;
            iws = n;
            if ((nb > 1) && (nb < k))
            {
                nx = Math.Max(0, AB(3, "CGEQLF", " ", m, n, -1, -1));
                if ((nx < k))
                {
                    ldwork = n;
                    iws = ldwork * nb;
                    if ((lwork < iws))
                    {
                        nb = lwork / ldwork;
                        nbmin = Math.Max(2, AB(2, "CGEQLF", " ", m, n, -1, -1));
                    }
                }
            }
            if ((nb >= nbmin) && (nb < k) && (nx < k))
            {
                // The panel schedule is the same as in the RQ routine, with panels taken as column
                // stripes at column offset n-k+i instead of row stripes.
                ki = ((k - nx - 1) / nb) * nb;
                kk = Math.Min(k, ki + nb);
                i = (k - kk + ki);
                while (((-(nb) > 0) ? i <= (k - kk) : i >= (k - kk)))
                {
                    ib = Math.Min(k - i, nb);
                    // Each panel covers rows 0 to m-k+i+ib-1 of its ib columns. The O pair that
                    // follows updates the columns to its left, from the left side in
                    // conjugate-transpose form.
                    CB(m - k + i + ib, ib, 
                        a.From(0, n - k + i), tau.From(i), work, out iinfo);
                    if ((n - (k) + i + 1 > 1))
                    {
                        O('B', 'C', m - (k) + i + ib, ib, 
                            a.From(0, n - (k) + i), tau.From(i), work.AsArray2DFrom(0, ldwork));
                        O(MatrixOperationSide.Left, TransposeOperation.ConjugateTranspose, 
                            'B', 'C', m - (k) + i + ib, 
                            n - (k) + i, ib, a.From(0, n - (k) + i), work.AsArray2DFrom(0, ldwork), a, work.AsArray2DFrom(ib, ldwork));
                    }
                    i = (i) - (nb);
                }
                // As in the RQ routine, mu and nu give the leftover leading block, which the final
                // CB call factors unblocked.
                mu = m - (k) + i + nb;
                nu = n - (k) + i + nb;
            }
            else
            {
                mu = m;
                nu = n;
            }
            if (((mu > 0) && (nu > 0)))
            {
                CB(mu, nu, a, tau, work, out iinfo);
            }
            work[0] = new Complex<float>(iws);
        }
        /// <summary>
        /// <b>Purpose:</b>
        /// <p>
        /// CGBCON estimates the reciprocal of the condition number of a complex 
        /// general band matrix A, in either the 1-norm or the infinity-norm, using
        /// the LU factorization computed by CGBTRF.
        /// </p>
        /// <p>
        /// An estimate is obtained for norm(inv(A)), and the reciprocal of the
        /// condition number is computed as
        /// RCOND = 1 / (norm(A) * norm(inv(A))).
        /// </p>
        /// </summary>
        public static void O(MatrixNorm norm, int n, 
            int kl, int ku, 
            Array2D<Complex<float>> band, 
            Array1D<int> ipiv, float anorm, out float rcond, 
            Array1D<Complex<float>> work, 
            Array1D<float> rwork, out int info)
        {
            rcond = 0;
            info = 0;

            LinearAlgebraOperations<float> operations = CoreImplementations<float>.LinearAlgebra;

            bool lnoti = false;
            bool onenrm = false;
            MatrixNorm normin = MatrixNorm.One;
            int ix = 0;
            int j = 0;
            int jp = 0;
            int kase = 0;
            int kase1 = 0;
            int kd = 0;
            int lm = 0;
            float ainvnm = 0.0f;
            float scale = 0.0f;
            float smlnum = 0.0f;
            Complex<float> t = Complex<float>.Zero;
            Array1D<int> isave = new Array1D<int>(3);
            int ldab = band.LeadingDimension;
            Func<Complex<float>, float> cabs1 = delegate(Complex<float> value)
            {
                return ab(value);
            };

            info = 0;
            // Only the one-norm and infinity-norm are accepted. kase1 records which of the two
            // solve directions matches the chosen norm.
            onenrm = (norm == MatrixNorm.One);
            if (!(onenrm) && (norm != MatrixNorm.Infinity))
            {
                info = -1;
            }
            else if (n < 0)
            {
                info = -2;
            }
            else if (kl < 0)
            {
                info = -3;
            }
            else if (ku < 0)
            {
                info = -4;
            }
            else if (ldab < 2 * kl + ku + 1)
            {
                // The band needs at least 2*kl+ku+1 rows: the kl subdiagonal multiplier rows sit
                // below the kl+ku rows of the upper factor.
                info = -6;
            }
            else if (anorm < 0.0f)
            {
                info = -8;
            }
            if (info != 0)
            {
                ManagedLapack.ReportError("CGBCON", -info);
                return;
            }

            rcond = 0.0f;
            // An empty matrix gets rcond 1. A zero anorm leaves rcond at 0, and the loop never
            // runs.
            if ((n == 0))
            {
                rcond = 1.0f;
                return;
            }
            else if ((anorm == 0.0f))
            {
                return;
            }

            // The value O returns for this string becomes smlnum, which is used in the scale test
            // at the end of each pass.
            smlnum = O("Safe minimum");
            ainvnm = 0.0f;
            normin = MatrixNorm.One;
            if (onenrm)
            {
                kase1 = 1;
            }
            else
            {
                kase1 = 2;
            }
            // kd = kl+ku+1 is the band row where the multipliers of each column start; the band LU
            // in this file stores them at row kv+2, which is the same row.
            kd = kl + ku + 1;
            // With no subdiagonals there are no multipliers or swaps, so only the triangular solve
            // is needed.
            lnoti = (kl > 0);
            kase = 0;
            // The loop repeats until the O call leaves kase at zero. work[n..] and isave carry its
            // state between calls, and ainvnm holds its current estimate.
            while (true)
            {
                O(n, work.From(n), work, ref ainvnm, ref kase, isave);
                if (kase == 0) { break; }
                if (kase == kase1)
                {

                    // The first direction replays the row swaps and multipliers forward. Each ipiv
                    // entry is 1-based, so jp = ipiv[j]-1, and the swapped value t scales up to kl
                    // multipliers below the diagonal.
                    if ((lnoti))
                    {
                        for (j = 0; j <= n - 2; j++)
                        {
                            lm = Math.Min(kl, n - j - 1);
                            jp = ipiv[j] - 1;
                            t = work[jp];
                            if ((jp != j))
                            {
                                work[jp] = work[j];
                                work[j] = t;
                            }
                            operations.MultiplyAndAddInPlace(lm, -t, band.ColumnFrom(kd, j), work.From(j + 1));
                        }
                    }

                    O(MatrixTriangle.Upper, TransposeOperation.NonTranspose, 
                        MatrixDiagonal.NonUnitDiagonal, 
                        normin, n, kl + ku, band, work, out scale, rwork, out info);
                }
                else
                {

                    // The other direction runs the conjugate-transpose triangular solve first and
                    // then undoes the multipliers and swaps backward, from column n-2 down to 0.
                    O(MatrixTriangle.Upper, TransposeOperation.ConjugateTranspose, 
                        MatrixDiagonal.NonUnitDiagonal, 
                        normin, n, kl + ku, band, work, out scale, rwork, out info);
                    if ((lnoti))
                    {
                        for (j = n - 2; j >= 0; j--)
                        {
                            lm = Math.Min(kl, n - j - 1);
                            // Subtracting the conjugate dot product of the multipliers applies the
                            // conjugate transpose of each unit lower step.
                            work[j] = work[j] - operations.ConjugateDotProduct(lm, band.ColumnFrom(kd, j), work.From(j + 1));
                            jp = ipiv[j] - 1;
                            if ((jp != j))
                            {
                                t = work[jp];
                                work[jp] = work[j];
                                work[j] = t;
                            }
                        }
                    }
                }
                normin = MatrixNorm.One;
                // A scale other than 1 means the triangular solve scaled work. If scale is zero,
                // or smaller than the largest |work| entry times smlnum, the routine returns with
                // rcond still 0.
                if ((scale != 1.0f))
                {
                    ix = operations.AbsoluteMaxIndex(n, work);
                    if (((scale < cabs1(work[ix]) * smlnum) || 
                            (scale == 0.0f))) { return; }
                    O(n, scale, work);
                }
            }


            if ((ainvnm != 0.0f))
            {
                // rcond = 1/(ainvnm*anorm), for example ainvnm=4 and anorm=2.5 give 0.1. A zero
                // estimate leaves rcond at 0.
                rcond = 1.0f / ainvnm / anorm;
            }
        }
        /// <summary> 
        /// <b>Purpose:</b>
        /// <p>
        /// CGBTF2 computes an LU factorization of a complex m-by-n band matrix A
        /// using partial pivoting with row interchanges.
        /// </p>
        /// <p>
        /// This is the unblocked version of the algorithm, calling BLAS level 2
        /// operations.
        /// </p>
        /// </summary>
        public static void AB(int m, int n, int kl, int ku, Array2D<Complex<float>> band, 
            Array1D<int> ipiv, out int info)
        {
            info = 0;

            LinearAlgebraOperations<float> operations = CoreImplementations<float>.LinearAlgebra;

            Complex<float> one = Complex<float>.One;
            Complex<float> zero = Complex<float>.Zero;
            int j = 0;
            int jp = 0;
            int ju = 0;
            int km = 0;
            int kv = 0;
            int ldab = band.LeadingDimension;

            // kv is ku+kl-1, so band row kv+1 holds the diagonal of each column and rows kv+2
            // onward hold its multipliers. The ldab check below therefore demands 2*kl+ku+1 rows.
            kv = ku + kl - 1;

            info = 0;
            if (m < 0)
            {
                info = -1;
            }
            else if (n < 0)
            {
                info = -2;
            }
            else if (kl < 0)
            {
                info = -3;
            }
            else if (ku < 0)
            {
                info = -4;
            }
            else if (ldab < kl + kv + 2)
            {
                info = -6;
            }
            if ((info != 0))
            {
                ManagedLapack.ReportError("CGBTF2", -(info));
                return;
            }

            if (m == 0 || n == 0)
            {
                return;
            }

            // Parts of columns ku+1 to kv below their initial superdiagonals are cleared first,
            // because row swaps can move entries into them.
            for (j = (ku + 1); j < Math.Min(kv + 1, n); j++)
            {
                Array1D<Complex<float>> column = band.Column(j);
                ETB.O(kl - (kv - j) - 1, zero, column.From(kv - j + 1));
            }
            ju = 1;
            j = 0;
            while (j < Math.Min(m, n))
            {
                // Before step j, the fill-in entries of column j+kv+1 are zeroed when that column
                // exists, that is when j+kv+1 <= n-1.
                if ((j + kv + 2 <= n))
                {
                    ETB.O(kl, zero, band.Column(j + kv + 1));
                }
                // km is the number of rows below the diagonal in this column, at most kl and fewer
                // near the bottom. jp is the 1-based offset of the largest-magnitude entry among
                // the km+1 candidates.
                km = Math.Min(kl, m - j - 1);
                jp = operations.AbsoluteMaxIndex(km + 1, band.ColumnFrom(kv + 1, j)) + 1;
                // ipiv is 1-based. For example, j=3 with the maximum found one row below the
                // diagonal (jp=2) stores 5, which means zero-based row 4.
                ipiv[j] = jp + j;
                if (band[kv + jp, j] != zero)
                {
                    // ju tracks the last column reached by any swap so far. The row swap and the
                    // update use ju-j columns, and the stride ldab-1 moves one column right and
                    // one band row up, which follows a row of A.
                    ju = Math.Max(ju, Math.Min(j + ku + jp, n));
                    if ((jp != 1))
                    {
                        operations.Swap(ju - j, band.VectorFrom(kv + jp, j, ldab - 1), band.VectorFrom(kv + 1, j, ldab - 1));
                    }
                    if ((km > 0))
                    {
                        // The subdiagonal entries are divided by the new pivot to form the
                        // multipliers. A rank-one update then subtracts their product with the
                        // pivot row from the trailing columns up to ju.
                        operations.MultiplyInPlace(km, one / band[kv + 1, j], band.ColumnFrom(kv + 2, j));
                        if ((ju > j + 1))
                        {
                            operations.RankUpdate(km, ju - j - 1, -one, band.ColumnFrom(kv + 2, j), band.VectorFrom(kv, j + 1, ldab - 1), band.From(kv + 1, j + 1, ldab - 1));
                        }
                    }
                }
                else if ((info == 0))
                {
                    info = j + 1;
                }
                j++;
            }
        }

    }
}
