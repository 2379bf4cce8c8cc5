namespace Extreme
{
    using Collections;
    using Mathematics;
    using Mathematics.LinearAlgebra.Implementation;
    using System;

    internal partial class HY
    {
        #region Lapack
        /// <summary>
        /// DSTEDC computes all eigenvalues and, optionally, eigenvectors of a
        /// symmetric tridiagonal matrix using the divide and conquer method.
        /// The eigenvectors of a full or band real  symmetric matrix can also
        /// be found if DSYTRD or DSPTRD or DSBTRD has been used to
        /// reduce this matrix to tridiagonal form.
        /// 
        /// This code makes very mild assumptions about floating point
        /// arithmetic. It will work on machines with a guard digit
        /// add/subtract unit or on machines which swap signs in
        /// multiplication.
        /// </summary>
        /// <Param name="compz">= 'N':  Compute eigenvalues only.</Param>
        /// <Param name="n">The order of the matrix.</Param>
        /// <Param name="d">elements of the tridiagonal matrix.</Param>
        /// <Param name="e">The subdiagonal elements of the tridiagonal matrix.</Param> 
        /// <Param name="z">Z contains the orthogonal matrix used to reduce the original 
        /// matrix to tridiagonal form.</Param>        
        /// <Param name="work">[WORKSPACE]</Param>
        /// <Param name="lwork">The dimension of the array WORK. If -1, a workspace query is assumed.</Param>
        /// <Param name="iwork">[WORKSPACE]</Param>
        /// <Param name="liwork">The dimension of the array IWORK. If -1, a workspace query is assumed.</Param>
        /// <Param name="info">= 0:  successful exit.</Param>
        /// <Remarks>
        /// Because of large use of BLAS of level 3, DSTEDC needs N**2 more
        /// workspace than DSTEQR. Furthermore, if eigenvectors are
        /// desired, it requires about 6 times N**2 more memory than DSTEQR.
        /// </Remarks>
        public static void DSTEDC(char compz, int n, Array1D<double> d, Array1D<double> e,
            Array2D<double> z, Array1D<double> work, int lwork, Array1D<int> iwork, int liwork, out int info)
        {
            info = 0;
            LinearAlgebraOperations<double> lao = CoreImplementations<double>.FullLinearAlgebra;

            int finish, i, icompz, j, k, lgn;
            int lwmin = 0;
            double eps, orgnrm, p;
            int start;
            double tiny;
            int liwmin = 0, storez;
            bool lquery;
            int smlsiz = 0, m = 0, strtrw;
            int ii;
            bool failed = false;

            // Either length being -1 turns the call into a workspace query that only reports the
            // required sizes in work[0] and iwork[0].
            lquery = (lwork == -1 || liwork == -1);

            if (compz == 'N')
            {
                icompz = 0;
            }
            else if (compz == 'V')
            {
                icompz = 1;
            }
            else if (compz == 'I')
            {
                icompz = 2;
            }
            else
            {
                icompz = -1;
            }
            int ldz;
            ldz = z.LeadingDimension;

            if (icompz < 0)
            {
                info = -1;
            }
            else if (n < 0)
            {
                info = -2;
            }
            else if ((ldz < 1) || (icompz > 0 && ldz < Math.Max(1, n)))
            {
                info = -6;
            }

            if (info == 0)
            {
                // Compute the workspace requirements
                smlsiz = ILAENV(9, "DSTEDC", " ", 0, 0, 0, 0);
                // Eigenvalues only, or n <= 1, needs no real workspace here because DSTERF is
                // used.
                if (n <= 1 || icompz == 0)
                {
                    liwmin = 1;
                    lwmin = 1;
                }
                else if (n <= smlsiz)
                {
                    liwmin = 1;
                    lwmin = 2 * (n - 1);
                }
                else
                {
                    // lgn is the ceiling of log2(n); the two increments correct floating-point
                    // rounding in the log, e.g. n = 100 gives 6 and is raised to 7.
                    lgn = (int)(Math.Log(n) / Math.Log(2.0));
                    if (Elementary.Pow(2.0, lgn) < n)
                        lgn++;
                    if (Elementary.Pow(2.0, lgn) < n)
                        lgn++;
                    if (icompz == 1)
                    {
                        lwmin = 3 * n + 2 * n * lgn + 4 * (int)Elementary.Pow(n, 2) + 1;
                        liwmin = 6 * n + 5 * n * lgn + 6;
                    }
                    else if (icompz == 2)
                    {
                        lwmin = 4 * n + (int)Elementary.Pow(n, 2) + 1;
                        liwmin = 5 * n + 3;
                    }
                }

                // The minimum sizes are reported even when the call is rejected as too small, so a
                // caller can read them after a -8 or -10.
                work[0] = lwmin; iwork[0] = liwmin;

                if (lwork < lwmin && !lquery)
                    info = -8;
                else if (liwork < liwmin && !lquery)
                    info = -10;
            }

            if (info != 0)
            {
                ManagedLapack.Xerbla("DSTEDC", -info);
                return;
            }
            else if (lquery)
            {
                return;
            }

            // Quick return if possible
            if (n == 0)
                return;
            if (n == 1)
            {
                if (icompz != 0)
                    z[0, 0] = 1.0;
                return;
            }

            // If the following conditional clause is removed, then the routine
            // will use the Divide and Conquer routine to compute only the
            // eigenvalues, which requires (3N + 3N**2) real workspace and
            // (2 + 5N + 2N lg(N)) integer workspace.
            // Since on many architectures DSTERF is much faster than any other
            // algorithm for finding eigenvalues only, it is used here
            // as the default. If the conditional clause is removed, then
            // information on the size of workspace needs to be changed.
            // 
            // If COMPZ = 'N', use DSTERF to compute the eigenvalues.
            if (icompz == 0)
            {
                DSTERF(n, d, e, out info);
            }
            else if (n <= smlsiz)
            {
                // Small problems go straight to QL/QR; its workspace of 2*(n-1) matches lwmin for
                // this case.
                DSTEQR(compz, n, d, e, z, work, out info);
            }
            else
            {
                // If COMPZ = 'V', the Z matrix must be stored elsewhere for later use.
                if (icompz == 1)
                {
                    // When 'V' is used, the first n*n entries of work keep a copy of Z's block, so
                    // the rest of work starts at storez.
                    storez = n * n;
                }
                else
                {
                    storez = 0;
                }

                if (icompz == 2)
                {
                    DLASET(MatrixTriangle.Both, n, n, 0.0, 1.0, z);
                }

                // Scale.
                orgnrm = DLANST(MatrixNorm.Maximum, n, d, e);
                // A zero matrix is already diagonal; Z keeps its identity or input value and no
                // sorting is needed.
                if (orgnrm != 0.0)
                {
                    eps = DLAMCH('E');

                    start = 0;

                    while (start < n)
                    {
                        // Let FINISH be the position of the next subdiagonal entry such that E(FINISH) <= TINY
                        // or FINISH = N if no such subdiagonal exists. The matrix identified by the elements
                        // between START and FINISH constitutes an independent submatrix.
                        finish = start;

                        while (finish + 1 < n)
                        {
                            tiny = eps * Math.Sqrt(Math.Abs(d[finish])) *
                                Math.Sqrt(Math.Abs(d[finish + 1]));

                            // Written as !(x > tiny) so that a NaN off-diagonal also ends the
                            // block instead of extending it.
                            if (!(Math.Abs(e[finish]) > tiny))
                                break;
                            finish++;
                        }

                        // (Sub) Matrix of order 1.
                        m = finish - start + 1;
                        if (m == 1)
                        {
                            start = finish + 1;
                        }
                        else
                        {
                            if (m > smlsiz)
                            {
                                // Scale the block and solve it by divide and conquer.
                                orgnrm = DLANST(MatrixNorm.Maximum, m, d.From(start), e.From(start));
                                // Each large block is scaled to max-norm 1 before divide and
                                // conquer, then scaled back afterwards; only d is restored because
                                // e is destroyed.
                                DLASCL('G', 0, 0, orgnrm, 1.0, m, 1,
                                    d.AsArray2DFrom(start, m), out info);
                                DLASCL('G', 0, 0, orgnrm, 1.0, m - 1, 1,
                                    e.AsArray2DFrom(start, m - 1), out info);

                                if (icompz == 1)
                                {
                                    // For 'V', all n rows of Z are needed, because the eigenvector
                                    // update multiplies full columns of the original orthogonal
                                    // matrix.
                                    strtrw = 0;
                                }
                                else
                                {
                                    strtrw = start;
                                }
                                DLAED0(icompz, n, m, d.From(start), e.From(start),
                                    z.From(strtrw, start), work.AsArray2DFrom(0, n), n,
                                    work.From(storez), iwork, out info);
                                if (info != 0)
                                {
                                    // The DLAED0 failure code is remapped from block-local to
                                    // whole-matrix indices by adding start to both packed parts,
                                    // with n + 1 replacing m + 1 as the base.
                                    info = (info / (m + 1) + start) * (n + 1) + info % (m + 1) + start;
                                    failed = true;
                                    break;
                                }

                                // Scale back.
                                DLASCL('G', 0, 0, 1.0, orgnrm, m, 1,
                                    d.AsArray2DFrom(start, m), out info);
                            }
                            else
                            {
                                if (icompz == 1)
                                {
                                    // Since QR won't update a Z matrix which is larger than
                                    // the length of D, we must solve the sub-problem in a
                                    // workspace and then multiply back into Z.
                                    DSTEQR('I', m, d.From(start), e.From(start),
                                        work.AsArray2DFrom(0, m), work.From(m * m), out info);
                                    DLACPY(MatrixTriangle.Both, n, m, z.From(0, start),
                                        work.AsArray2DFrom(storez, n));
                                    // Z[:, start..start+m) becomes its saved copy times the block
                                    // eigenvectors, which gives the eigenvectors of the original
                                    // matrix.
                                    lao.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None,
                                        n, m, m, 1.0, work.AsArray2DFrom(storez, n), work.AsArray2DFrom(0, m),
                                        0.0, z.From(0, start));
                                }
                                else if (icompz == 2)
                                {
                                    DSTEQR('I', m, d.From(start), e.From(start),
                                        z.From(start, start), work, out info);
                                }
                                else
                                {
                                    DSTERF(m, d.From(start), e.From(start), out info);
                                }
                                if (info != 0)
                                {
                                    // The failing block is packed as (start+1)·(n+1) + (finish+1),
                                    // using one-based row numbers.
                                    info = (start + 1) * (n + 1) + finish + 1;
                                    failed = true;
                                    break;
                                }
                            }
                            start = finish + 1;
                        }
                    }

                    // When m equals n, the whole matrix was one block and the solver already
                    // returned sorted eigenvalues, so the sort is skipped.
                    if (!failed && m != n)
                    {
                        if (icompz == 0)
                        {
                            // Use Quick Sort
                            DLASRT('I', n, d, out info);
                        }
                        else
                        {
                            // Use Selection Sort to minimize swaps of eigenvectors
                            for (ii = 2; ii <= n; ii++)
                            {
                                i = ii - 2;
                                k = i;
                                p = d[i];
                                for (j = ii - 1; j < n; j++)
                                {
                                    if (d[j] < p)
                                    {
                                        k = j;
                                        p = d[j];
                                    }
                                }
                                if (k != i)
                                {
                                    d[k] = d[i];
                                    d[i] = p;
                                    lao.Swap(
                                        n,
                                        (ArraySlice<double>)z.Column(i),
                                        (ArraySlice<double>)z.Column(k));
                                }
                            }
                        }
                    }
                }
            }

            // The minimum sizes are written again because the solvers above use work and iwork as
            // scratch and may overwrite entry 0.
            work[0] = lwmin; iwork[0] = liwmin;
        }
        #endregion
    }
}
