namespace Extreme
{
    using Collections;
    using Mathematics;
    using Mathematics.LinearAlgebra;
    using Mathematics.LinearAlgebra.Implementation;
    using System;
    
    internal partial class HY
    {
        #region Lapack
        /// <summary>
        /// DSTEQR computes all eigenvalues and, optionally, eigenvectors of a
        /// symmetric tridiagonal matrix using the implicit QL or QR method.
        /// 
        /// The eigenvectors of a full or band positive definite symmetric matrix
        /// can also be found if DSYTRD or DSPTRD or DSBTRD has been used to
        /// reduce this matrix to tridiagonal form.
        ///
        /// JOBZ - [IN] CHARACTER*1
        ///          = 'N': Compute eigenvalues only.
        ///          = 'V': Compute eigenvalues and eigenvectors of the original
        ///          symmetric matrix.  On entry, Z must contain the
        ///          orthogonal matrix used to reduce the original matrix
        ///          to tridiagonal form.
        ///          = 'I': Compute eigenvalues and eigenvectors of the
        ///          tridiagonal matrix.  Z is initialized to the identity
        ///          matrix.
        ///
        /// N - [IN] INTEGER
        ///          The order of the matrix.  N >= 0.
        ///
        /// D - [IN, OUT] DOUBLE PRECISION array, dimension (N)
        ///          On entry, the diagonal elements of the tridiagonal matrix.
        ///          On exit, if INFO = 0, the eigenvalues in ascending order.
        ///
        /// E - [IN, OUT] DOUBLE PRECISION array, dimension (N-1)
        ///          On entry, the (n-1) subdiagonal elements of the tridiagonal
        ///          matrix.
        ///          On exit, E has been destroyed.
        ///
        /// Z - [IN, OUT] DOUBLE PRECISION array, dimension (LDZ, N)
        ///          On entry, if  COMPZ = 'V', then Z contains the orthogonal
        ///          matrix used in the reduction to tridiagonal form.
        ///          On exit, if INFO = 0, then if  COMPZ = 'V', Z contains the
        ///          orthonormal eigenvectors of the original symmetric matrix,
        ///          and if  COMPZ = 'I', Z contains the orthonormal eigenvectors
        ///          of the symmetric tridiagonal matrix.
        ///          If COMPZ = 'N', then Z is not referenced.
        ///
        /// LDZ - [IN] INTEGER
        ///          The leading dimension of the array Z.  LDZ >= 1, and if
        ///          eigenvectors are desired, then  LDZ >= max(1,N).
        ///
        /// WORK - [WORKSPACE] DOUBLE PRECISION array, dimension (max(1,2*N-2))
        ///          If COMPZ = 'N', then WORK is not referenced.
        ///
        /// INFO - [OUT] INTEGER
        ///          = 0:  successful exit
        ///          &lt; 0:  if INFO = -i, the i-th argument had an illegal value
        ///          &gt; 0:  if INFO = +i, the algorithm has failed to find all
        ///          the eigenvalues in a total of 30*N iterations; if
        ///          INFO = +i, then i elements of E have not converged
        ///          to zero; on exit, D and E contain the elements of a
        ///          symmetric tridiagonal matrix which is orthogonally
        ///          similar to the original matrix.
        /// </summary>
        /// <param name="job"></param>
        /// <param name="n"></param>
        /// <param name="d"></param>
        /// <param name="e"></param>
        /// <param name="z"></param>
        /// <param name="work"></param>
        /// <param name="info"></param>
        public static void DSTEQR(char job, int n, Array1D<double> d, Array1D<double> e,
            Array2D<double> z, Array1D<double> work, out int info)
        {
            // info is cleared first because it is an out parameter and every early return below
            // must leave it defined.
            info = 0;

            double b, c, f, g, p, r, s;
            double rt1, rt2;
            int i, icompz, ii, iscale;
            int j, k, l, l1;
            int lsv, lend, lendsv;
            int jtot, lm1, m, mm, mm1, nm1, nmaxit;
            double eps, eps2;
            double anorm, safmax, safmin, tst;
            double ssfmax, ssfmin;
            bool failed;

            // Only the exact upper-case letters are accepted; any other character falls through to
            // icompz = -1 and is reported as argument 1.
            if (job == 'N')
            {
                icompz = 0;
            }
            else if (job == 'V')
            {
                icompz = 1;
            }
            else if (job == 'I')
            {
                icompz = 2;
            }
            else
            {
                icompz = -1;
            }
            int ldz;
            ldz = z.LeadingDimension;

            // Checks run in argument order, so only the first bad argument is reported, as -1, -2
            // or -6.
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
            if (info != 0)
            {
                ManagedLapack.Xerbla("DSTEQR", -info);
                return;
            }

            // An empty matrix has nothing to compute and Z is left untouched.
            if (n == 0)
                return;

            // A 1-by-1 matrix is already diagonal; only the 'I' mode needs Z set, and to the
            // 1-by-1 identity.
            if (n == 1)
            {
                if (icompz == 2)
                {
                    z[0, 0] = 1.0;
                }
                return;
            }

            eps = DLAMCH('E');
            eps2 = Elementary.Pow(eps, 2);
            safmin = DLAMCH('S');
            safmax = 1.0 / safmin;
            // Blocks whose max-norm exceeds ssfmax or falls below ssfmin are rescaled into this
            // range so that squaring entries in the convergence tests cannot overflow or
            // underflow.
            ssfmax = Math.Sqrt(safmax) / 3.0;
            ssfmin = Math.Sqrt(safmin) / eps2;

            if (icompz == 2)
            {
                DLASET(MatrixTriangle.Both, n, n, 0.0, 1.0, z);
            }

            // The iteration budget is shared by all blocks: 30 sweeps per row in total, not per
            // block.
            nmaxit = n * 30;
            jtot = 0;
            // l1 is one-based while d, e and z are zero-based, which is why the indices below
            // subtract 1 or 2.
            l1 = 1;
            nm1 = n - 1;
            failed = false;

            // Determine where the matrix splits and choose QL or QR iteration
            // for each block, according to whether top or bottom diagonal
            // element is smaller.
            while (l1 <= n)
            {
                // Forces the split found on the previous pass to stay exact, so later blocks
                // cannot couple back to the block just finished.
                if (l1 > 1)
                    e[l1 - 2] = 0.0;

                m = nm1;
                if (l1 <= nm1)
                {
                    for (m = l1 - 1; m < nm1; m++)
                    {
                        tst = Math.Abs(e[m]);
                        if (tst == 0.0)
                            break;
                        // An off-diagonal entry counts as negligible relative to the geometric
                        // mean of its two neighbouring diagonal entries; taking square roots
                        // separately avoids overflow of the product.
                        if (tst <= Math.Sqrt(Math.Abs(d[m])) * Math.Sqrt(Math.Abs(d[m + 1])) * eps)
                        {
                            e[m] = 0.0;
                            break;
                        }
                    }
                }

                l = l1 - 1;
                lsv = l;
                lend = m;
                // lsv and lendsv remember the block bounds before QL/QR may swap l and lend, so
                // the unscaling below covers the same rows.
                lendsv = lend + 1;
                // The next block starts just after the split point; when no split is found, m is
                // nm1 and l1 becomes n + 1, ending the outer loop.
                l1 = m + 2;
                // A block of a single row is already an eigenvalue and needs no iteration.
                if (lend != l)
                {
                    // Scale submatrix in rows and columns L to LEND
                    anorm = DLANST(MatrixNorm.Maximum, lend - l + 1, d.From(l), e.From(l));
                    iscale = 0;
                    // A zero block is already diagonal, so it is skipped without scaling or
                    // iteration.
                    if (anorm != 0.0)
                    {
                        if (anorm > ssfmax)
                        {
                            iscale = 1;
                            // The info from DLASCL is overwritten here; it is reset only by the
                            // failure count or the final sort.
                            DLASCL('G', 0, 0, anorm, ssfmax, lend - l + 1, 1,
                                d.AsArray2DFrom(l, n), out info);
                            DLASCL('G', 0, 0, anorm, ssfmax, lend - l, 1,
                                e.AsArray2DFrom(l, n), out info);
                        }
                        else if (anorm < ssfmin)
                        {
                            iscale = 2;
                            DLASCL('G', 0, 0, anorm, ssfmin, lend - l + 1, 1,
                                d.AsArray2DFrom(l, n), out info);
                            DLASCL('G', 0, 0, anorm, ssfmin, lend - l, 1,
                                e.AsArray2DFrom(l, n), out info);
                        }

                        // Choose between QL and QR iteration
                        if (Math.Abs(d[lend]) < Math.Abs(d[l]))
                        {
                            lend = lsv;
                            l = lendsv - 1;
                        }

                        if (lend > l)
                        {
                            // QL Iteration
                            while (true)
                            {
                                // Look for small subdiagonal element.
                                m = lend;
                                if (l != lend)
                                {
                                    for (m = l; m < lend; m++)
                                    {
                                        tst = Elementary.Pow(Math.Abs(e[m]), 2);
                                        // Adding safmin keeps the test meaningful when both
                                        // diagonal entries are zero, so an exactly zero e still
                                        // splits.
                                        if (tst <= eps2 * Math.Abs(d[m]) * Math.Abs(d[m + 1]) + safmin)
                                            break;
                                    }
                                }

                                if (m < lend)
                                    e[m] = 0.0;
                                p = d[l];

                                if (m != l)
                                {
                                    // A 2-by-2 block is solved directly by DLAE2/DLAEV2 and then
                                    // deflated two rows at a time.
                                    if (m + 1 == l + 2)
                                    {
                                        if (icompz > 0)
                                        {
                                            DLAEV2(d[l], e[l], d[l + 1], out rt1, out rt2, out c, out s);
                                            work[l] = c;
                                            // Sines are stored from offset n - 1, so the cosines
                                            // occupy work[0..n-2] and the sines the next n - 1
                                            // slots; this is why work needs 2*N-2 entries.
                                            work[n + l - 1] = s;
                                            DLASR(MatrixOperationSide.Right, 'V', 'B', n, 2, work.From(l),
                                                work.From(n + l - 1), z.From(0, l));
                                        }
                                        else
                                        {
                                            DLAE2(d[l], e[l], d[l + 1], out rt1, out rt2);
                                        }
                                        d[l] = rt1;
                                        d[l + 1] = rt2;
                                        e[l] = 0.0;
                                        l += 2;
                                        if (l > lend)
                                            break;
                                    }
                                    else
                                    {
                                        // The budget check comes before the increment, so at most
                                        // nmaxit shifted sweeps run in total.
                                        if (jtot == nmaxit)
                                            break;
                                        jtot++;

                                        // Form shift.
                                        g = (d[l + 1] - p) / (2.0 * e[l]);
                                        r = DLAPY2(g, 1.0);
                                        g = d[m] - p + e[l] / (g + ManagedLapack.DSIGN(r, g));

                                        s = 1.0;
                                        c = 1.0;
                                        p = 0.0;

                                        // Inner loop
                                        mm1 = m;
                                        for (i = mm1 - 1; i >= l; i--)
                                        {
                                            f = s * e[i];
                                            b = c * e[i];
                                            DLARTG(g, f, out c, out s, out r);
                                            // The rotation at i + 1 == m starts the bulge chase,
                                            // and the e entry below it is left alone because it
                                            // was the split point.
                                            if (i + 1 != m)
                                                e[i + 1] = r;
                                            g = d[i + 1] - p;
                                            r = (d[i] - g) * s + 2.0 * c * b;
                                            p = s * r;
                                            d[i + 1] = g + p;
                                            g = c * r - b;

                                            // If eigenvectors are desired, then save rotations.
                                            if (icompz > 0)
                                            {
                                                work[i] = c;
                                                // The sine is stored negated because DLASR applies
                                                // the rotations backwards ('B') in QL but they were
                                                // generated in the opposite sense.
                                                work[n + i - 1] = -s;
                                            }
                                        }

                                        // If eigenvectors are desired, then apply saved rotations.
                                        if (icompz > 0)
                                        {
                                            mm = m - l + 1;
                                            DLASR(MatrixOperationSide.Right, 'V', 'B', n, mm, work.From(l),
                                                work.From(n + l - 1), z.From(0, l));
                                        }

                                        // p holds the accumulated change to the diagonal from the
                                        // sweep, so d[l] receives it last.
                                        d[l] = d[l] - p;
                                        e[l] = g;
                                    }
                                }
                                else
                                {
                                    // Eigenvalue found.
                                    d[l] = p;
                                    l++;
                                    if (l > lend)
                                        break;
                                }
                            }
                        }
                        else
                        {
                            // QR Iteration
                            while (true)
                            {
                                // Look for small superdiagonal element.
                                m = lend;
                                if (l != lend)
                                {
                                    for (m = l; m >= lend + 1; m--)
                                    {
                                        tst = Elementary.Pow(Math.Abs(e[m - 1]), 2);
                                        if (tst <= eps2 * Math.Abs(d[m]) * Math.Abs(d[m - 1]) + safmin)
                                            break;
                                    }
                                }

                                // In QR the superdiagonal index is m - 1, so the roles of the
                                // index offsets mirror those in the QL branch.
                                if (m > lend)
                                    e[m - 1] = 0.0;
                                p = d[l];

                                if (m != l)
                                {
                                    if (m + 1 == l)
                                    {
                                        if (icompz > 0)
                                        {
                                            DLAEV2(d[l - 1], e[l - 1], d[l], out rt1, out rt2, out c, out s);
                                            work[m] = c;
                                            work[n + m - 1] = s;
                                            // In QR the rotations are applied forwards ('F')
                                            // starting at column l - 1, matching their generation
                                            // order.
                                            DLASR(MatrixOperationSide.Right, 'V', 'F', n, 2, work.From(m),
                                                work.From(n + m - 1), z.From(0, l - 1));
                                        }
                                        else
                                        {
                                            DLAE2(d[l - 1], e[l - 1], d[l], out rt1, out rt2);
                                        }
                                        d[l - 1] = rt1;
                                        d[l] = rt2;
                                        e[l - 1] = 0.0;
                                        l += -2;
                                        if (l < lend)
                                            break;
                                    }
                                    else
                                    {
                                        if (jtot == nmaxit)
                                            break;
                                        jtot++;

                                        // Form shift.
                                        g = (d[l - 1] - p) / (2.0 * e[l - 1]);
                                        r = DLAPY2(g, 1.0);
                                        g = d[m] - p + e[l - 1] / (g + ManagedLapack.DSIGN(r, g));

                                        s = 1.0;
                                        c = 1.0;
                                        p = 0.0;

                                        // Inner loop
                                        lm1 = l - 1;
                                        for (i = m; i <= lm1; i++)
                                        {
                                            f = s * e[i];
                                            b = c * e[i];
                                            DLARTG(g, f, out c, out s, out r);
                                            if (i != m)
                                                e[i - 1] = r;
                                            g = d[i] - p;
                                            r = (d[i + 1] - g) * s + 2.0 * c * b;
                                            p = s * r;
                                            d[i] = g + p;
                                            g = c * r - b;

                                            // If eigenvectors are desired, then save rotations.
                                            if (icompz > 0)
                                            {
                                                work[i] = c;
                                                work[n + i - 1] = s;
                                            }
                                        }

                                        // If eigenvectors are desired, then apply saved rotations.
                                        if (icompz > 0)
                                        {
                                            mm = l - m + 1;
                                            DLASR(MatrixOperationSide.Right, 'V', 'F', n, mm, work.From(m),
                                                work.From(n + m - 1), z.From(0, m));
                                        }

                                        d[l] = d[l] - p;
                                        e[lm1] = g;
                                    }
                                }
                                else
                                {
                                    // Eigenvalue found.
                                    d[l] = p;
                                    l--;
                                    if (l < lend)
                                        break;
                                }
                            }
                        }

                        // Undo scaling if necessary
                        if (iscale == 1)
                        {
                            DLASCL('G', 0, 0, ssfmax, anorm, lendsv - lsv, 1,
                                d.AsArray2DFrom(lsv, n), out info);
                            DLASCL('G', 0, 0, ssfmax, anorm, lendsv - lsv - 1, 1,
                                e.AsArray2DFrom(lsv, n), out info);
                        }
                        else if (iscale == 2)
                        {
                            DLASCL('G', 0, 0, ssfmin, anorm, lendsv - lsv, 1,
                                d.AsArray2DFrom(lsv, n), out info);
                            DLASCL('G', 0, 0, ssfmin, anorm, lendsv - lsv - 1, 1,
                                e.AsArray2DFrom(lsv, n), out info);
                        }

                        // Check for no convergence to an eigenvalue after a total of N*MAXIT iterations.
                        if (jtot >= nmaxit)
                        {
                            failed = true;
                            break;
                        }
                    }
                }
            }

            if (failed)
            {
                // On failure info counts the nonzero off-diagonal entries, i.e. how many have not
                // converged, and eigenvalues are left unsorted.
                for (i = 0; i <= n - 2; i++)
                {
                    if (e[i] != 0.0)
                        info = info + 1;
                }
                return;
            }

            // Order eigenvalues and eigenvectors.
            if (icompz == 0)
            {
                DLASRT('I', n, d, out info);
                return;
            }
            // A selection sort is used so that each eigenvalue moves at most once, keeping the
            // number of costly column swaps of Z to at most n - 1.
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
                    LinearAlgebraOperations.Swap<double>(n, (ArraySlice<double>)z.Column(i),
                        z.Column(k).O);
                }
            }
        }
        #endregion
    }
}
