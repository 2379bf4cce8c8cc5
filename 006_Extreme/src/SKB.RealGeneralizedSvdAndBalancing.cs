/*
 * Implements, in the style of the LAPACK routines it reports errors as, three pieces of dense real
 * matrix-pair work. The first is the generalized singular value decomposition, both its
 * preprocessing reduction and the driver around it. The second is balancing a pencil by
 * permutation and power-of-ten scaling, with the matching back-transformation of eigenvectors. The
 * third is reduction of a pencil to Hessenberg-triangular form. Each public routine checks its
 * arguments in order and reports the first failure through ManagedLapack.ReportError with its
 * routine name and the negated code. The SVD driver sizes its work array by querying the
 * preprocessing routine, then lends it work[0..n) as tau and the rest as scratch. The ilo, ihi,
 * lscale and rscale produced by AB are the same quantities the back-transformation overload reads,
 * with permutation entries stored 1-based.
 */
using System;
using Extreme.Mathematics.LinearAlgebra.Implementation;
using Extreme.Collections;
using Extreme.Mathematics;

namespace Extreme
{
    #region Partial class
    partial class SKB
    {
        /// <summary>
        /// Reduces the real matrix pair (A, B) to upper triangular form by orthogonal transformations,
        /// as the preprocessing step of the generalized singular value decomposition (DGGSVP3).
        /// </summary>
        public static void O(char jobU, char jobV, char jobQ, int m, int p, int n, Extreme.Collections.Array2D<double> a, Extreme.Collections.Array2D<double> b, double tolA, double tolB, out int k, out int l, Extreme.Collections.Array2D<double> u, Extreme.Collections.Array2D<double> v, Extreme.Collections.Array2D<double> q, Extreme.Collections.Array1D<int> iwork, Extreme.Collections.Array1D<double> tau, Extreme.Collections.Array1D<double> work, int lwork, out int info)
        {
            // The out values are set before any check so that every early return leaves them
            // defined; k and l stay 0 after a failed check or a workspace query.
            k = l = 0; info = default(int);
            bool forward, wantQ, wantU, wantV, lquery;
            int i, j, lwkopt;
            int lda = a.LeadingDimension;
            int ldb = b.LeadingDimension;
            int ldu = u.LeadingDimension;
            int ldv = v.LeadingDimension;
            int ldq = q.LeadingDimension;
            wantU = jobU == 'U';
            wantV = jobV == 'V';
            wantQ = jobQ == 'Q';
            forward = true;
            // An lwork of -1 marks a workspace query: the arguments are still checked and the
            // needed size is stored in work[0], then the method returns before any reduction step.
            lquery = lwork == -1;
            lwkopt = 1;
            info = 0;
            // Only the first failing check sets info. The leading dimensions of U, V and Q must
            // reach their row counts only when that matrix is requested, and must be at least 1
            // otherwise.
            if (!wantU && jobU != 'N')
            {
                info = -1;
            }
            else if (!wantV && jobV != 'N')
            {
                info = -2;
            }
            else if (!wantQ && jobQ != 'N')
            {
                info = -3;
            }
            else if (m < 0)
            {
                info = -4;
            }
            else if (p < 0)
            {
                info = -5;
            }
            else if (n < 0)
            {
                info = -6;
            }
            else if (lda < Math.Max(1, m))
            {
                info = -8;
            }
            else if (ldb < Math.Max(1, p))
            {
                info = -10;
            }
            else if (ldu < 1 || (wantU && ldu < m))
            {
                info = -16;
            }
            else if (ldv < 1 || (wantV && ldv < p))
            {
                info = -18;
            }
            else if (ldq < 1 || (wantQ && ldq < n))
            {
                info = -20;
            }
            else if (lwork < 1 && !lquery)
            {
                info = -24;
            }
            // The need is the largest of the query answers for B (p by n) and A (m by n), min(n,
            // p), m, p when V is formed and n when Q is formed. For example, answers 40 and 60
            // with m = 10 give 60.
            if (info == 0)
            {
                // With lwork at -1, only the size that this call leaves in work[0] is used here;
                // it is read on the next line before the second query reuses work.
                O(p, n, b, iwork, tau, work, -1, out info);
                lwkopt = (int)work[0];
                if (wantV)
                {
                    lwkopt = Math.Max(lwkopt, p);
                }
                lwkopt = Math.Max(lwkopt, Math.Min(n, p));
                lwkopt = Math.Max(lwkopt, m);
                if (wantQ)
                {
                    lwkopt = Math.Max(lwkopt, n);
                }
                O(m, n, a, iwork, tau, work, -1, out info);
                lwkopt = Math.Max(lwkopt, (int)work[0]);
                lwkopt = Math.Max(1, lwkopt);
                work[0] = lwkopt;
            }
            // On failure the routine name and the positive code go to ReportError, and the method
            // returns with k and l still 0.
            if (info != 0)
            {
                Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.ReportError("DGGSVP3", -info);
                return;
            }
            if (lquery)
            {
                return;
            }
            // The first n entries of iwork are cleared before the call on B. That same iwork then
            // goes to O(forward, m, n, a, iwork), so A is handled with the iwork left by the step
            // on B.
            Extreme.Mathematics.LinearAlgebra.Implementation.VectorOperations.SetValue<int>(n, 0, iwork);
            O(p, n, b, iwork, tau, work, lwork, out info);
            O(forward, m, n, a, iwork);
            // l counts diagonal entries of B whose magnitude exceeds tolB over the first min(p, n)
            // positions. Every position is tested, so diagonals 3.0, 1e-20 and 0.5 with tolB 1e-12
            // give l = 2.
            l = 0;
            i = 0;
            for (; i < Math.Min(p, n); i++)
            {
                if (Math.Abs(b[i, i]) > tolB)
                {
                    l = l + 1;
                }
            }
            // V is assembled from B's rows 1 onward and tau. It has to be built before the entries
            // of B below the diagonal are cleared by the next loop.
            if (wantV)
            {
                O(MatrixTriangle.Both, p, p, 0d, 0d, v);
                if (p > 1)
                {
                    Z(MatrixTriangle.Lower, p - 1, n, b.From(1, 0), v.From(1, 0));
                }
                DB(p, p, Math.Min(p, n), v, tau, work, out info);
            }
            // Clears the part of B below the diagonal within its leading l rows. Column j loses
            // rows j+1 through l-1, so for l = 3 column 0 loses rows 1 and 2 and column 1 loses
            // row 2.
            j = 0;
            for (; j <= l - 2; j++)
            {
                Extreme.Collections.Array1D<double> column = b.Column(j);
                Extreme.Mathematics.LinearAlgebra.Implementation.VectorOperations.SetValue<double>(l - j - 1, 0d, column.From(j + 1));
            }
            if (p > l)
            {
                O(MatrixTriangle.Both, p - l, n, 0d, 0d, b.From(l, 0));
            }
            // Q is prepared and then passed through O(forward, n, n, q, iwork) with the iwork
            // produced on B, the same one already used on A.
            if (wantQ)
            {
                O(MatrixTriangle.Both, n, n, 0d, 1d, q);
                O(forward, n, n, q, iwork);
            }
            // Runs when B has at least l rows and n exceeds l. BB works on B's top l rows, and its
            // tau then reaches A from the right, transposed, through HB, and reaches Q the same
            // way when requested.
            if (p >= l && n != l)
            {
                BB(l, n, b, tau, work, out info);
                HB(MatrixOperationSide.Right, TransposeOperation.Transpose, m, n, l, b, tau, a, work, out info);
                if (wantQ)
                {
                    HB(MatrixOperationSide.Right, TransposeOperation.Transpose, n, n, l, b, tau, q, work, out info);
                }
                // After the top l rows of the first n - l columns are reset, the loop clears below
                // the diagonal of the last l columns. Column j starts at row j-n+l+1, so with n =
                // 5 and l = 2 column 3 loses row 1 and column 4 loses nothing, leaving a
                // triangular block at the right.
                O(MatrixTriangle.Both, l, n - l, 0d, 0d, b);
                j = n - l;
                for (; j < n; j++)
                {
                    Extreme.Collections.Array1D<double> column = b.Column(j);
                    Extreme.Mathematics.LinearAlgebra.Implementation.VectorOperations.SetValue<double>(l - (j - n + l) - 1, 0d, column.From(j - n + l + 1));
                }
            }
            // iwork is cleared again, now for only the first n - l entries, before the call on the
            // first n - l columns of A.
            Extreme.Mathematics.LinearAlgebra.Implementation.VectorOperations.SetValue<int>(n - l, 0, iwork);
            O(m, n - l, a, iwork, tau, work, lwork, out info);
            // k counts diagonal entries of those n - l columns above tolA over the first min(m, n
            // - l) positions, by the same rule used for l.
            k = 0;
            i = 0;
            for (; i < Math.Min(m, n - l); i++)
            {
                if (Math.Abs(a[i, i]) > tolA)
                {
                    k = k + 1;
                }
            }
            // The tau from the step on A's first n - l columns goes through DB from the left,
            // transposed, onto A's last l columns. This gives them the same left transformation,
            // and it must run before those columns are cleared below.
            DB(MatrixOperationSide.Left, TransposeOperation.Transpose, m, l, Math.Min(m, n - l), a, tau, a.From(0, n - l), work, out info);
            // U is assembled from the part of A below the diagonal in its first n - l columns and
            // tau, mirroring how V was built from B, and before those entries are cleared.
            if (wantU)
            {
                O(MatrixTriangle.Both, m, m, 0d, 0d, u);
                if (m > 1)
                {
                    Z(MatrixTriangle.Lower, m - 1, n - l, a.From(1, 0), u.From(1, 0));
                }
                DB(m, m, Math.Min(m, n - l), u, tau, work, out info);
            }
            // Only Q's first n - l columns are passed here, together with the iwork from the call
            // on A.
            if (wantQ)
            {
                O(forward, n, n - l, q, iwork);
            }
            // Mirrors the clearing of B: the first k - 1 columns of A lose entries below the
            // diagonal within rows 0 through k-1, and rows k onward of the first n - l columns are
            // reset just after.
            j = 0;
            for (; j <= k - 2; j++)
            {
                Extreme.Collections.Array1D<double> column = a.Column(j);
                Extreme.Mathematics.LinearAlgebra.Implementation.VectorOperations.SetValue<double>(k - j - 1, 0d, column.From(j + 1));
            }
            if (m > k)
            {
                O(MatrixTriangle.Both, m - k, n - l, 0d, 0d, a.From(k, 0));
            }
            // With n - l > k, BB works on A's top k rows, and Q takes its tau through HB. Then the
            // top k rows of the first n-l-k columns are reset, and column j loses rows from
            // j-n+l+k+1 up to k-1. For example, n = 6, l = 2 and k = 2 clear row 1 of column 2 and
            // nothing in column 3.
            if (n - l > k)
            {
                BB(k, n - l, a, tau, work, out info);
                if (wantQ)
                {
                    HB(MatrixOperationSide.Right, TransposeOperation.Transpose, n, n - l, k, a, tau, q, work, out info);
                }
                O(MatrixTriangle.Both, k, n - l - k, 0d, 0d, a);
                j = n - l - k;
                for (; j < n - l; j++)
                {
                    Extreme.Collections.Array1D<double> column = a.Column(j);
                    Extreme.Mathematics.LinearAlgebra.Implementation.VectorOperations.SetValue<double>(k - (j - n + l + k) - 1, 0d, column.From(j - n + l + k + 1));
                }
            }
            // When rows remain past k, AB works on the m-k by l block that starts at row k, column
            // n-l. U takes the result from the right in its columns k onward. The loop then clears
            // column j from row j-n+k+l+1 down; with n = 5, l = 2, k = 1 and m = 4, column 3 loses
            // rows 2 and 3 and column 4 loses row 3.
            if (m > k)
            {
                AB(m - k, l, a.From(k, n - l), tau, work, out info);
                if (wantU)
                {
                    DB(MatrixOperationSide.Right, TransposeOperation.None, m, m - k, Math.Min(m - k, l), a.From(k, n - l), tau, u.From(0, k), work, out info);
                }
                j = n - l;
                for (; j < n; j++)
                {
                    Extreme.Collections.Array1D<double> column = a.Column(j);
                    Extreme.Mathematics.LinearAlgebra.Implementation.VectorOperations.SetValue<double>(m - (j - n + k + l) - 1, 0d, column.From(j - n + k + l + 1));
                }
            }
            // The calls above are handed work as scratch, so the size computed by the query is
            // stored again before returning.
            work[0] = lwkopt;
        }

        /// <summary>
        /// Computes the generalized singular value decomposition of a real M-by-N matrix A
        /// and a real P-by-N matrix B (DGGSVD3).
        /// </summary>
        public static void O(char jobU, char jobV, char jobQ, int m, int n, int p, out int k, out int l, Extreme.Collections.Array2D<double> a, Extreme.Collections.Array2D<double> b, Extreme.Collections.Array1D<double> alpha, Extreme.Collections.Array1D<double> beta, Extreme.Collections.Array2D<double> u, Extreme.Collections.Array2D<double> v, Extreme.Collections.Array2D<double> q, Extreme.Collections.Array1D<double> work, int lwork, Extreme.Collections.Array1D<int> iwork, out int info)
        {
            // The out values get defaults first so that every return path leaves them assigned.
            k = l = 0; info = default(int);
            bool wantQ, wantU, wantV, lquery;
            int i, ibnd, isub, j, ncycle, lwkopt;
            double anorm, bnorm, smax, temp, tolA = 0d, tolB = 0d, ulp, unfl;
            int lda = a.LeadingDimension;
            int ldb = b.LeadingDimension;
            int ldu = u.LeadingDimension;
            int ldv = v.LeadingDimension;
            int ldq = q.LeadingDimension;
            wantU = jobU == 'U';
            wantV = jobV == 'V';
            wantQ = jobQ == 'Q';
            lquery = lwork == -1;
            lwkopt = 1;
            info = 0;
            // The checks follow this overload's parameter order m, n, p, which differs from the m,
            // p, n order the preprocessing overload takes.
            if (!wantU && jobU != 'N')
            {
                info = -1;
            }
            else if (!wantV && jobV != 'N')
            {
                info = -2;
            }
            else if (!wantQ && jobQ != 'N')
            {
                info = -3;
            }
            else if (m < 0)
            {
                info = -4;
            }
            else if (n < 0)
            {
                info = -5;
            }
            else if (p < 0)
            {
                info = -6;
            }
            else if (lda < Math.Max(1, m))
            {
                info = -10;
            }
            else if (ldb < Math.Max(1, p))
            {
                info = -12;
            }
            else if (ldu < 1 || (wantU && ldu < m))
            {
                info = -16;
            }
            else if (ldv < 1 || (wantV && ldv < p))
            {
                info = -18;
            }
            else if (ldq < 1 || (wantQ && ldq < n))
            {
                info = -20;
            }
            else if (lwork < 1 && !lquery)
            {
                info = -24;
            }
            // The query hands work in as both tau and scratch. The need is the answer plus n,
            // because the real call reserves work[0..n) for tau, and it is never below 2n. For
            // example, n = 4 and an answer of 5 give max(8, 9) = 9.
            if (info == 0)
            {
                O(jobU, jobV, jobQ, m, p, n, a, b, tolA, tolB, out k, out l, u, v, q, iwork, work, work, -1, out info);
                lwkopt = n + (int)work[0];
                lwkopt = Math.Max(2 * n, lwkopt);
                lwkopt = Math.Max(1, lwkopt);
                work[0] = lwkopt;
            }
            if (info != 0)
            {
                Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.ReportError("DGGSVD3", -info);
                return;
            }
            if (lquery)
            {
                return;
            }
            // The one-norms set the rank tolerances: tolA = max(m, n) times max(anorm, unfl) times
            // ulp. For m = 3, n = 4 and anorm = 2 this gives 8 ulp, and a zero norm is replaced by
            // unfl.
            anorm = O(Extreme.Mathematics.MatrixNorm.OneNorm, m, n, a, work);
            bnorm = O(Extreme.Mathematics.MatrixNorm.OneNorm, p, n, b, work);
            ulp = O("Precision");
            unfl = O("Safe Minimum");
            tolA = Math.Max(m, n) * Math.Max(anorm, unfl) * ulp;
            tolB = Math.Max(p, n) * Math.Max(bnorm, unfl) * ulp;
            // This is the real preprocessing run. tau occupies work[0..n) and the scratch starts
            // at work[n] with lwork - n entries, so the lwork passed in must cover both; the run
            // sets k and l.
            O(jobU, jobV, jobQ, m, p, n, a, b, tolA, tolB, out k, out l, u, v, q, iwork, work, work.From(n), lwork - n, out info);
            // The k and l found by preprocessing, the tolerances and the reduced A and B go on to
            // the O overload that fills alpha, beta, U, V, Q and ncycle.
            O(jobU, jobV, jobQ, m, p, n, k, l, a, b, tolA, tolB, alpha, beta, u, v, q, work, out ncycle, out info);
            // Only a copy of alpha in work is sorted, and alpha keeps its order. Entries k through
            // k+ibnd-1 of the copy are put into decreasing order by selection sort, and iwork
            // records the exchanges.
            Extreme.Mathematics.CoreImplementations<double>.LinearAlgebra.Copy(n, alpha, work);
            // ibnd = min(l, m - k) bounds the sorted run; for example, k = 1, l = 3 and m = 3 sort
            // only 2 entries.
            ibnd = Math.Min(l, m - k);
            i = 0;
            for (; i < ibnd; i++)
            {
                // isub is a 1-based offset within the run. For k = 0 and values 0.2, 0.9, 0.5:
                // step 0 finds 0.9 at isub 2 and sets iwork[0] = 2; step 1 finds 0.5 at isub 3 and
                // sets iwork[1] = 3; step 2 keeps its place and sets iwork[2] = 3. The copy ends
                // as 0.9, 0.5, 0.2.
                isub = i + 1;
                smax = work[k + i];
                j = i + 2;
                for (; j <= ibnd; j++)
                {
                    temp = work[k + j - 1];
                    if (temp > smax)
                    {
                        isub = j;
                        smax = temp;
                    }
                }
                // On an exchange, the entry at k+i moves to where the maximum was and the maximum
                // takes its place. Only a strictly larger value moves isub, so ties keep the
                // earlier entry.
                if (isub != i + 1)
                {
                    work[k + isub - 1] = work[k + i];
                    work[k + i] = smax;
                    iwork[k + i] = k + isub;
                }
                else
                {
                    iwork[k + i] = k + i + 1;
                }
            }
            work[0] = lwkopt;
        }

        /// <summary>
        /// Forms the eigenvectors of a real generalized eigenvalue problem by backward transformation
        /// of the eigenvectors computed for the balanced matrix pair (DGGBAK).
        /// </summary>
        public static void O(char job, Extreme.Mathematics.MatrixOperationSide side, int n, int ilo, int ihi, Extreme.Collections.Array1D<double> lscale, Extreme.Collections.Array1D<double> rscale, int m, Extreme.Collections.Array2D<double> v, out int info)
        {
            info = default(int);
            Extreme.Mathematics.LinearAlgebra.Implementation.LinearAlgebraOperations<double> ops = Extreme.Mathematics.CoreImplementations<double>.LinearAlgebra;
            bool leftV, rightV;
            int i, k;
            int ldv = v.LeadingDimension;
            // Right selects rscale and Left selects lscale; any other side fails with code -2.
            rightV = side == Extreme.Mathematics.MatrixOperationSide.Right;
            leftV = side == Extreme.Mathematics.MatrixOperationSide.Left;
            info = 0;
            // A job other than N, P, S or B jumps straight to the report, skipping the remaining
            // checks. From the steps below, S and B apply scaling, while P and B undo
            // permutations.
            if (job != 'N')
            {
                switch (job)
                {
                    case 'P':
                    case 'S':
                    case 'B':
                        break;
                    default:
                        info = -1;
                        goto Label22;
                }
            }
            // For n = 0 the only accepted bounds are ilo = 1 and ihi = 0; for n > 0 they must
            // satisfy 1 <= ilo <= ihi <= n.
            if (!rightV && !leftV)
            {
                info = -2;
            }
            else if (n < 0)
            {
                info = -3;
            }
            else if (ilo < 1)
            {
                info = -4;
            }
            else if (n == 0 && ihi == 0 && ilo != 1)
            {
                info = -4;
            }
            else
            {
                if (n > 0)
                {
                    if (ihi < ilo || ihi > Math.Max(1, n))
                    {
                        info = -5;
                        goto Label22;
                    }
                }
                if (n == 0 && ilo == 1 && ihi != 0)
                {
                    info = -5;
                }
                else if (m < 0)
                {
                    info = -8;
                }
                else if (ldv < Math.Max(1, n))
                {
                    info = -10;
                }
            }
            Label22:;
            if (info != 0)
            {
                Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.ReportError("DGGBAK", -info);
                return;
            }
            // Nothing to transform when there are no rows, no vectors or no balancing.
            if (n == 0)
            {
                return;
            }
            if (m == 0)
            {
                return;
            }
            if (job == 'N')
            {
                return;
            }
            // Scaling applies only to rows ilo-1 through ihi-1, where each row of V across its m
            // columns is multiplied by that index's factor. It is skipped when ilo equals ihi,
            // since AB applies no scaling in that case.
            if (ilo != ihi)
            {
                if (job == 'S' || job == 'B')
                {
                    if (rightV)
                    {
                        i = ilo - 1;
                        for (; i < ihi; i++)
                        {
                            ops.MultiplyInPlace(m, rscale[i], v.Row(i));
                        }
                    }
                    if (leftV)
                    {
                        i = ilo - 1;
                        for (; i < ihi; i++)
                        {
                            ops.MultiplyInPlace(m, lscale[i], v.Row(i));
                        }
                    }
                }
            }
            // Outside ilo..ihi the scale arrays hold 1-based row numbers, so an entry of 3 at
            // index i swaps row i with row 2. The order reverses how AB recorded them: AB filled
            // trailing positions first, downward from n-1, then leading ones upward from 0. So
            // leading rows are undone from ilo-2 down to 0, then trailing rows from ihi up to n-1.
            if (job == 'P' || job == 'B')
            {
                if (rightV)
                {
                    if (ilo != 1)
                    {
                        i = ilo - 2;
                        for (; i >= 0; i--)
                        {
                            k = (int)rscale[i] - 1;
                            if (k != i)
                            {
                                ops.Swap(m, v.Row(i), v.Row(k));
                            }
                        }
                    }
                    if (ihi != n)
                    {
                        i = ihi;
                        for (; i < n; i++)
                        {
                            k = (int)rscale[i] - 1;
                            if (k != i)
                            {
                                ops.Swap(m, v.Row(i), v.Row(k));
                            }
                        }
                    }
                }
                // The same undoing for left vectors, driven by lscale.
                if (leftV)
                {
                    if (ilo != 1)
                    {
                        i = ilo - 2;
                        for (; i >= 0; i--)
                        {
                            k = (int)lscale[i] - 1;
                            if (k != i)
                            {
                                ops.Swap(m, v.Row(i), v.Row(k));
                            }
                        }
                    }
                    if (ihi != n)
                    {
                        i = ihi;
                        for (; i < n; i++)
                        {
                            k = (int)lscale[i] - 1;
                            if (k != i)
                            {
                                ops.Swap(m, v.Row(i), v.Row(k));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Balances a pair of general real matrices by permuting and scaling them (DGGBAL).
        /// </summary>
        public static void AB(char job, int n, Extreme.Collections.Array2D<double> a, Extreme.Collections.Array2D<double> b, out int ilo, out int ihi, Extreme.Collections.Array1D<double> lscale, Extreme.Collections.Array1D<double> rscale, Extreme.Collections.Array1D<double> work, out int info)
        {
            // The out values are assigned first so that every return path leaves them set.
            ilo = ihi = 0; info = default(int);
            Extreme.Mathematics.LinearAlgebra.Implementation.LinearAlgebraOperations<double> ops = Extreme.Mathematics.CoreImplementations<double>.LinearAlgebra;
            int i = 0, icab = 0, iflow = 0, ip1 = 0, ir = 0, irab = 0, iter = 0, j = 0, jc = 0, jp1 = 0, k = 0, kount = 0, l = 0, lcab = 0, lm1 = 0, lrab = 0, lsfmax = 0, lsfmin = 0, m = 0, nr = 0, nrp2 = 0;
            double alpha = 0d, basl = 0d, beta = 0d, cmax = 0d, coef = 0d, coef2 = 0d, coef5 = 0d, cor = 0d, ew = 0d, ewc = 0d, gamma = 0d, pgamma = 0d, sfmin = 0d, sum = 0d, t = 0d, ta = 0d, tb = 0d, tc = 0d;
            int lda = a.LeadingDimension;
            int ldb = b.LeadingDimension;
            info = 0;
            if (job != 'N')
            {
                switch (job)
                {
                    case 'P':
                    case 'S':
                    case 'B':
                        break;
                    default:
                        info = -1;
                        goto Label1;
                }
            }
            if (n < 0)
            {
                info = -2;
            }
            else if (lda < Math.Max(1, n))
            {
                info = -4;
            }
            else if (ldb < Math.Max(1, n))
            {
                info = -6;
            }
            Label1:;
            if (info != 0)
            {
                Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.ReportError("DGGBAL", -info);
                return;
            }
            // An empty pencil returns ilo = 1 and ihi = 0, which the back-transformation accepts
            // for n = 0.
            if (n == 0)
            {
                ilo = 1;
                ihi = n;
                return;
            }
            if (n == 1)
            {
                ilo = 1;
                ihi = n;
                lscale[0] = 1d;
                rscale[0] = 1d;
                return;
            }
            // With job N there is no permutation and every factor is 1 over the full range.
            if (job == 'N')
            {
                ilo = 1;
                ihi = n;
                i = 0;
                for (; i < n; i++)
                {
                    lscale[i] = 1d;
                    rscale[i] = 1d;
                }
                return;
            }
            // k (0-based, inclusive) and l (exclusive) bound the block not yet isolated. Job S
            // skips permutation and keeps the full range.
            k = 0;
            l = n;
            if (job == 'S')
            {
                goto Label11;
            }
            goto Label3;
            // After a row has been moved to position l-1 the range shrinks; if only one index is
            // left, its factors are set to 1 and balancing ends.
            Label2:;
            l = lm1;
            if (l == 1)
            {
                rscale[0] = 1d;
                lscale[0] = 1d;
                goto Label11;
            }
            // Searches rows from l-1 upward for one whose entries in columns 0 through l-1 of both
            // A and B are zero except at most one column j.
            Label3:;
            lm1 = l - 1;
            i = l - 1;
            while (i >= 0)
            {
                Extreme.Collections.ArraySlice<double> rowA = a.Row(i);
                Extreme.Collections.ArraySlice<double> rowB = b.Row(i);
                j = 0;
                for (; j < lm1; j++)
                {
                    // jp1 holds j+2, so jp1-1 is the column after the first nonzero and jp1-2
                    // gives back the nonzero column itself.
                    jp1 = j + 2;
                    if (rowA[j] != 0d || rowB[j] != 0d)
                    {
                        goto Label4;
                    }
                }
                // With no nonzero in columns 0 through l-2, column l-1 is taken as j even if it is
                // zero as well.
                j = l - 1;
                goto Label5;
                Label4:;
                // A row with a second nonzero entry does not qualify as isolated, and the search
                // moves on to the row above.
                j = jp1 - 1;
                for (; j < l; j++)
                {
                    if (rowA[j] != 0d || rowB[j] != 0d)
                    {
                        break;
                    }
                }
                if (j < l)
                {
                    i--;
                    continue;
                }
                j = jp1 - 2;
                Label5:;
                // Row i is moved to position l-1 and column j to l-1; iflow = 1 sends control back
                // to the row search with l reduced.
                m = l - 1;
                iflow = 1;
                goto Label10;
            }
            // When no row qualifies, the search switches to columns.
            goto Label7;
            Label6:;
            k++;
            // Searches columns k through l-1 for one whose entries in rows k through l-1 of A and
            // B are zero except at most one row i. It is moved to position k, and k advances
            // through the label above.
            Label7:;
            j = k;
            while (j < l)
            {
                Extreme.Collections.Array1D<double> columnA = a.Column(j);
                Extreme.Collections.Array1D<double> columnB = b.Column(j);
                i = k;
                for (; i < lm1; i++)
                {
                    ip1 = i + 2;
                    if (columnA[i] != 0d || columnB[i] != 0d)
                    {
                        goto Label8;
                    }
                }
                i = l - 1;
                goto Label9;
                Label8:;
                i = ip1 - 1;
                for (; i < l; i++)
                {
                    if (columnA[i] != 0d || columnB[i] != 0d)
                    {
                        break;
                    }
                }
                if (i < l)
                {
                    j++;
                    continue;
                }
                i = ip1 - 2;
                Label9:;
                m = k;
                iflow = 2;
                goto Label10;
            }
            goto Label11;
            // Stores 1-based source indices, so a row taken from index 4 stores 5. Rows are
            // exchanged only from column k onward, and columns only over the first l rows.
            Label10:;
            lscale[m] = i + 1;
            if (i != m)
            {
                ops.Swap(n - k, a.RowFrom(i, k), a.RowFrom(m, k));
                ops.Swap(n - k, b.RowFrom(i, k), b.RowFrom(m, k));
            }
            rscale[m] = j + 1;
            if (j != m)
            {
                ops.Swap(l, a.Column(j), a.Column(m));
                ops.Swap(l, b.Column(j), b.Column(m));
            }
            // iflow picks the continuation: 1 returns to the row search, and 2 to the column
            // search with k increased.
            switch (iflow)
            {
                case 1:
                    goto Label2;
                case 2:
                    goto Label6;
            }
            Label11:;
            // ilo and ihi are the 1-based bounds of the block left after permutation. With n = 5,
            // one row isolated and then one column isolated, the bounds are ilo = 2 and ihi = 4.
            ilo = k + 1;
            ihi = l;
            // Job P gives factor 1 inside the block, while entries outside it keep their
            // permutation indices.
            if (job == 'P')
            {
                i = ilo - 1;
                for (; i < ihi; i++)
                {
                    lscale[i] = 1d;
                    rscale[i] = 1d;
                }
                return;
            }
            if (ilo == ihi)
            {
                return;
            }
            // nr is the block size. work holds six segments of n entries: column direction at 0,
            // row direction at n, row and column products at 2n and 3n, and row and column
            // residuals at 4n and 5n; work therefore needs 6n entries.
            nr = ihi - ilo + 1;
            i = ilo - 1;
            for (; i < ihi; i++)
            {
                rscale[i] = 0d;
                lscale[i] = 0d;
                work[i] = 0d;
                work[i + n] = 0d;
                work[i + 2 * n] = 0d;
                work[i + 3 * n] = 0d;
                work[i + 4 * n] = 0d;
                work[i + 5 * n] = 0d;
            }
            // basl = log10(10) = 1, so dividing by it leaves base-10 logarithms, and the final
            // factors are powers of 10.
            basl = System.Math.Log10(10d);
            // Residuals start as minus the sum of log10 magnitudes over each row and each column
            // of both matrices, with zero entries skipped. A row holding 100 and 0.1 in A and 10
            // in B starts at -(2 - 1 + 1) = -2.
            i = ilo - 1;
            for (; i < ihi; i++)
            {
                Extreme.Collections.ArraySlice<double> rowB = b.Row(i);
                Extreme.Collections.ArraySlice<double> rowA = a.Row(i);
                j = ilo - 1;
                for (; j < ihi; j++)
                {
                    tb = rowB[j];
                    ta = rowA[j];
                    if (ta != 0d)
                    {
                        ta = System.Math.Log10(System.Math.Abs(ta)) / basl;
                    }
                    if (tb != 0d)
                    {
                        tb = System.Math.Log10(System.Math.Abs(tb)) / basl;
                    }
                    work[i + 4 * n] = work[i + 4 * n] - ta - tb;
                    work[j + 5 * n] = work[j + 5 * n] - ta - tb;
                }
            }
            // coef = 1/(2nr); for nr = 4 this gives coef = 0.125, coef2 = 0.015625 and coef5 =
            // 0.0078125, with at most nr + 2 passes.
            coef = 1d / (2 * nr);
            coef2 = coef * coef;
            coef5 = 0.5 * coef2;
            nrp2 = nr + 2;
            beta = 0d;
            iter = 1;
            // A conjugate-gradient-style loop: gamma is the squared residual corrected by its
            // sums. It stops when gamma is exactly 0, when every correction in a pass is under
            // 0.5, or after nrp2 passes.
            do
            {
                gamma = ops.DotProduct(nr, work.From(ilo + 4 * n - 1), work.From(ilo + 4 * n - 1)) + ops.DotProduct(nr, work.From(ilo + 5 * n - 1), work.From(ilo + 5 * n - 1));
                ew = 0d;
                ewc = 0d;
                i = ilo - 1;
                for (; i < ihi; i++)
                {
                    ew += work[i + 4 * n];
                    ewc += work[i + 5 * n];
                }
                gamma = coef * gamma - coef2 * (Extreme.Mathematics.Elementary.Pow(ew, 2) + Extreme.Mathematics.Elementary.Pow(ewc, 2)) - coef5 * Extreme.Mathematics.Elementary.Pow(ew - ewc, 2);
                if (gamma == 0d)
                {
                    break;
                }
                // beta stays 0 on the first pass, so scaling the directions by beta clears them
                // before coef times the residual is added.
                if (iter != 1)
                {
                    beta = gamma / pgamma;
                }
                // t and tc shift every row and column direction by one common amount derived from
                // the residual sums ew and ewc.
                t = coef5 * (ewc - 3d * ew);
                tc = coef5 * (ew - 3d * ewc);
                ops.MultiplyInPlace(nr, beta, work.From(ilo - 1));
                ops.MultiplyInPlace(nr, beta, work.From(ilo + n - 1));
                ops.MultiplyAndAddInPlace(nr, coef, work.From(ilo + 4 * n - 1), work.From(ilo + n - 1));
                ops.MultiplyAndAddInPlace(nr, coef, work.From(ilo + 5 * n - 1), work.From(ilo - 1));
                i = ilo - 1;
                for (; i < ihi; i++)
                {
                    work[i] = work[i] + tc;
                    work[i + n] = work[i + n] + t;
                }
                // Each row product is the row's nonzero count in A and B times its row direction,
                // plus the column directions at those nonzeros. A position nonzero in both
                // matrices counts twice.
                i = ilo - 1;
                for (; i < ihi; i++)
                {
                    Extreme.Collections.ArraySlice<double> rowA = a.Row(i);
                    Extreme.Collections.ArraySlice<double> rowB = b.Row(i);
                    kount = 0;
                    sum = 0d;
                    j = ilo - 1;
                    for (; j < ihi; j++)
                    {
                        if (rowA[j] != 0d)
                        {
                            kount = kount + 1;
                            sum += work[j];
                        }
                        if (rowB[j] != 0d)
                        {
                            kount = kount + 1;
                            sum += work[j];
                        }
                    }
                    work[i + 2 * n] = kount * work[i + n] + sum;
                }
                // The same product for each column, built from column counts and row directions.
                j = ilo - 1;
                for (; j < ihi; j++)
                {
                    Extreme.Collections.Array1D<double> columnA = a.Column(j);
                    Extreme.Collections.Array1D<double> columnB = b.Column(j);
                    kount = 0;
                    sum = 0d;
                    i = ilo - 1;
                    for (; i < ihi; i++)
                    {
                        if (columnA[i] != 0d)
                        {
                            kount = kount + 1;
                            sum += work[i + n];
                        }
                        if (columnB[i] != 0d)
                        {
                            kount = kount + 1;
                            sum += work[i + n];
                        }
                    }
                    work[j + 3 * n] = kount * work[j] + sum;
                }
                // The step alpha is gamma divided by the directions' dot products with their
                // products. lscale and rscale then advance by alpha times the row and column
                // directions, and cmax keeps the largest single change.
                sum = ops.DotProduct(nr, work.From(ilo + n - 1), work.From(ilo + 2 * n - 1)) + ops.DotProduct(nr, work.From(ilo - 1), work.From(ilo + 3 * n - 1));
                alpha = gamma / sum;
                cmax = 0d;
                i = ilo - 1;
                for (; i < ihi; i++)
                {
                    cor = alpha * work[i + n];
                    if (System.Math.Abs(cor) > cmax)
                    {
                        cmax = System.Math.Abs(cor);
                    }
                    lscale[i] = lscale[i] + cor;
                    cor = alpha * work[i];
                    if (System.Math.Abs(cor) > cmax)
                    {
                        cmax = System.Math.Abs(cor);
                    }
                    rscale[i] = rscale[i] + cor;
                }
                // Every correction in this pass is under half a power of ten, so the loop stops
                // before updating the residuals.
                if (cmax < 0.5)
                {
                    break;
                }
                // The residuals drop by alpha times the products, and gamma is kept as pgamma for
                // the next beta.
                ops.MultiplyAndAddInPlace(nr, -alpha, work.From(ilo + 2 * n - 1), work.From(ilo + 4 * n - 1));
                ops.MultiplyAndAddInPlace(nr, -alpha, work.From(ilo + 3 * n - 1), work.From(ilo + 5 * n - 1));
                pgamma = gamma;
                iter++;
            }
            while (iter <= nrp2);
            // lsfmin and lsfmax are exponent bounds taken from sfmin and its reciprocal; sfmin =
            // 1e-300 would give -299 and 300.
            sfmin = O('S');
            double sfmax = 1d / sfmin;
            lsfmin = (int)(System.Math.Log10(sfmin) / basl + 1d);
            lsfmax = (int)(System.Math.Log10(sfmax) / basl);
            i = ilo - 1;
            for (; i < ihi; i++)
            {
                // The slice index plus 1 and then minus 2 with ilo maps back to a 0-based column.
                // ir rounds lscale to the nearest integer: adding Fortran.Sign(0.5, x) and
                // truncating turns 2.6 into 3 and -2.6 into -3. It is then clamped to lsfmin and
                // to lsfmax minus lrab, where a largest entry of 250 gives lrab = 3.
                irab = ops.AbsoluteMaxIndex(n - ilo + 1, a.RowFrom(i, ilo - 1)) + 1;
                double rowMax = System.Math.Abs(a[i, irab + ilo - 2]);
                irab = ops.AbsoluteMaxIndex(n - ilo + 1, b.RowFrom(i, ilo - 1)) + 1;
                lrab = (int)(System.Math.Log10(System.Math.Max(rowMax, System.Math.Abs(b[i, irab + ilo - 2])) + sfmin) / basl + 1d);
                ir = (int)(lscale[i] + Extreme.Mathematics.LinearAlgebra.Implementation.Fortran.Sign(0.5, lscale[i]));
                ir = System.Math.Min(System.Math.Max(ir, lsfmin), System.Math.Min(lsfmax, lsfmax - lrab));
                lscale[i] = Extreme.Mathematics.Elementary.Pow(10d, ir);
                // Columns use the same rule, with icab read directly as a row index over the first
                // ihi rows.
                icab = ops.AbsoluteMaxIndex(ihi, a.Column(i));
                double columnMax = System.Math.Abs(a[icab, i]);
                icab = ops.AbsoluteMaxIndex(ihi, b.Column(i));
                lcab = (int)(System.Math.Log10(System.Math.Max(columnMax, System.Math.Abs(b[icab, i])) + sfmin) / basl + 1d);
                jc = (int)(rscale[i] + Extreme.Mathematics.LinearAlgebra.Implementation.Fortran.Sign(0.5, rscale[i]));
                jc = System.Math.Min(System.Math.Max(jc, lsfmin), System.Math.Min(lsfmax, lsfmax - lcab));
                rscale[i] = Extreme.Mathematics.Elementary.Pow(10d, jc);
            }
            // Rows in the block are scaled from column ilo-1 on, and columns over the first ihi
            // rows. The stored lscale and rscale are the factors 10^ir that the
            // back-transformation multiplies into V.
            i = ilo - 1;
            for (; i < ihi; i++)
            {
                ops.MultiplyInPlace(n - ilo + 1, lscale[i], a.RowFrom(i, ilo - 1));
                ops.MultiplyInPlace(n - ilo + 1, lscale[i], b.RowFrom(i, ilo - 1));
            }
            j = ilo - 1;
            for (; j < ihi; j++)
            {
                ops.MultiplyInPlace(ihi, rscale[j], a.Column(j));
                ops.MultiplyInPlace(ihi, rscale[j], b.Column(j));
            }
        }

        /// <summary>
        /// Reduces a pair of real matrices to generalized upper Hessenberg form
        /// using orthogonal transformations (DGGHRD).
        /// </summary>
        public static void CB(char compQ, char compZ, int n, int ilo, int ihi, Extreme.Collections.Array2D<double> a, Extreme.Collections.Array2D<double> b, Extreme.Collections.Array2D<double> q, Extreme.Collections.Array2D<double> z, out int info)
        {
            info = default(int);
            Extreme.Mathematics.LinearAlgebra.Implementation.LinearAlgebraOperations<double> ops = Extreme.Mathematics.CoreImplementations<double>.LinearAlgebra;
            bool ilq = false, ilz = false;
            int icompq, icompz, jcol, jrow;
            double c, s;
            int lda = a.LeadingDimension;
            int ldb = b.LeadingDimension;
            int ldq = q.LeadingDimension;
            int ldz = z.LeadingDimension;
            if (compQ == 'N')
            {
                ilq = false;
                icompq = 1;
            }
            else if (compQ == 'V')
            {
                ilq = true;
                icompq = 2;
            }
            else if (compQ == 'I')
            {
                ilq = true;
                icompq = 3;
            }
            else
            {
                icompq = 0;
            }
            if (compZ == 'N')
            {
                ilz = false;
                icompz = 1;
            }
            else if (compZ == 'V')
            {
                ilz = true;
                icompz = 2;
            }
            else if (compZ == 'I')
            {
                ilz = true;
                icompz = 3;
            }
            else
            {
                icompz = 0;
            }
            info = 0;
            if (icompq <= 0)
            {
                info = -1;
            }
            else if (icompz <= 0)
            {
                info = -2;
            }
            else if (n < 0)
            {
                info = -3;
            }
            else if (ilo < 1)
            {
                info = -4;
            }
            else if (ihi > n || ihi < ilo - 1)
            {
                info = -5;
            }
            else if (lda < Math.Max(1, n))
            {
                info = -7;
            }
            else if (ldb < Math.Max(1, n))
            {
                info = -9;
            }
            else if ((ilq && ldq < n) || ldq < 1)
            {
                info = -11;
            }
            else if ((ilz && ldz < n) || ldz < 1)
            {
                info = -13;
            }
            if (info != 0)
            {
                Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.ReportError("DGGHRD", -info);
                return;
            }
            // The resets happen before the n <= 1 return, so Q and Z are set even when no rotation
            // runs.
            if (icompq == 3)
            {
                O(MatrixTriangle.Both, n, n, 0d, 1d, q);
            }
            if (icompz == 3)
            {
                O(MatrixTriangle.Both, n, n, 0d, 1d, z);
            }
            if (n <= 1)
            {
                return;
            }
            // B's strictly lower part is cleared for every column, whatever it held; the rotations
            // below then keep B upper triangular.
            jcol = 0;
            for (; jcol <= n - 2; jcol++)
            {
                Extreme.Collections.Array1D<double> column = b.Column(jcol);
                Extreme.Mathematics.LinearAlgebra.Implementation.VectorOperations.SetValue<double>(n - jcol - 1, 0d, column.From(jcol + 1));
            }
            // Only columns ilo-1 through ihi-3 have entries below the subdiagonal, and each is
            // cleared from the bottom up. With ilo = 1 and ihi = 4, column 0 loses row 3 and then
            // row 2, and column 1 loses row 3.
            jcol = ilo - 1;
            for (; jcol <= ihi - 3; jcol++)
            {
                Extreme.Collections.Array1D<double> column = a.Column(jcol);
                jrow = ihi - 1;
                for (; jrow >= jcol + 2; jrow--)
                {
                    // Z's c and s combine rows jrow-1 and jrow. Its last output replaces
                    // column[jrow-1] and column[jrow] is set to 0 directly, so the rotation on A's
                    // rows starts at column jcol+1. On B it starts at column jrow-1 and leaves an
                    // entry at b[jrow, jrow-1].
                    Z(column[jrow - 1], column[jrow], out c, out s, out column.Values[column.GetIndex(jrow - 1)]);
                    column[jrow] = 0d;
                    ops.Rotate(n - jcol - 1, a.RowFrom(jrow - 1, jcol + 1), a.RowFrom(jrow, jcol + 1), c, s);
                    ops.Rotate(n - jrow + 1, b.RowFrom(jrow - 1, jrow - 1), b.RowFrom(jrow, jrow - 1), c, s);
                    // Q gathers the row rotations on its columns jrow-1 and jrow.
                    if (ilq)
                    {
                        ops.Rotate(n, q.Column(jrow - 1), q.Column(jrow), c, s);
                    }
                    // The second pair of c and s combines columns jrow and jrow-1 to remove that
                    // entry of B. It reaches A over rows 0 through ihi-1, B over rows 0 through
                    // jrow-1 and, when requested, Z; it must follow the row rotation that created
                    // the entry.
                    Z(b[jrow, jrow], b[jrow, jrow - 1], out c, out s, out b.Values[b.GetIndex(jrow, jrow)]);
                    b[jrow, jrow - 1] = 0d;
                    ops.Rotate(ihi, a.Column(jrow), a.Column(jrow - 1), c, s);
                    ops.Rotate(jrow, b.Column(jrow), b.Column(jrow - 1), c, s);
                    if (ilz)
                    {
                        ops.Rotate(n, z.Column(jrow), z.Column(jrow - 1), c, s);
                    }
                }
            }
        }
    }
    #endregion
}
