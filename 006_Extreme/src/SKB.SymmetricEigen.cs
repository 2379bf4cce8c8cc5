using System;
using System.Linq;
using System.Runtime.CompilerServices;

using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme
{
	internal partial class SKB
    {
        #region Public methods

        #region DSYGVD

        /// <summary> 
        /// DSYGVD computes all the eigenvalues, and optionally, the eigenvectors
        /// of a real generalized symmetric-definite eigenproblem, of the form
        /// A*x=(lambda)*B*x,  A*Bx=(lambda)*x,  or B*A*x=(lambda)*x. Here A and
        /// B are assumed to be symmetric and B is also positive definite.
        /// If eigenvectors are desired, it uses a divide and conquer algorithm.
        /// </summary>
        /// <param name="itype">
        /// INTEGER
        /// Specifies the problem type to be solved:
        /// = 1:  A*x = (lambda)*B*x
        /// = 2:  A*B*x = (lambda)*x
        /// = 3:  B*A*x = (lambda)*x
        /// </param>
        /// <param name="jobz">
        /// CHARACTER*1
        /// = 'N':  Compute eigenvalues only;
        /// = 'V':  Compute eigenvalues and eigenvectors.
        /// </param>
        /// <param name="uplo">
        /// CHARACTER*1
        /// = 'U':  Upper triangles of A and B are stored;
        /// = 'L':  Lower triangles of A and B are stored.
        /// </param>
        /// <param name="n">
        /// INTEGER
        /// The order of the matrices A and B.  N >= 0.
        /// </param>
        /// <param name="a">
        /// On entry, the symmetric matrix A.  If UPLO = 'U', the
        /// leading N-by-N upper triangular part of A contains the
        /// upper triangular part of the matrix A.  If UPLO = 'L',
        /// the leading N-by-N lower triangular part of A contains
        /// the lower triangular part of the matrix A.
        ///
        /// On exit, if JOBZ = 'V', then if INFO = 0, A contains the
        /// matrix Z of eigenvectors.  The eigenvectors are normalized
        /// as follows:
        /// if ITYPE = 1 or 2, Z**T*B*Z = I;
        /// if ITYPE = 3, Z**T*inv(B)*Z = I.
        /// If JOBZ = 'N', then on exit the upper triangle (if UPLO='U')
        /// or the lower triangle (if UPLO='L') of A, including the
        /// diagonal, is destroyed.
        /// </param>
        /// <param name="b">
        /// On entry, the symmetric positive definite matrix B.
        /// If UPLO = 'U', the leading N-by-N upper triangular part of B
        /// contains the upper triangular part of the matrix B.
        /// If UPLO = 'L', the leading N-by-N lower triangular part of B
        /// contains the lower triangular part of the matrix B.
        ///
        /// On exit, if INFO &lt;= N, the part of B containing the matrix is
        /// overwritten by the triangular factor U or L from the Cholesky
        /// factorization B = U**T*U or B = L*L**T.
        /// </param>
        /// <param name="w">
        /// The eigenvalues in ascending order.
        /// </param>
        /// <param name="info">
        /// = 0:  successful exit
        /// &lt; 0:  if INFO = -i, the i-th argument had an illegal value
        /// &gt; 0:  DPOTRF or DSYEVD returned an error code:
        ///    &lt;= N:  if INFO = i, DSYEVD failed to converge;
        ///              i off-diagonal elements of an intermediate
        ///              tridiagonal form did not converge to zero;
        ///    &gt; N:   if INFO = N + i, for 1 &lt;= i &lt;= N, then the leading
        ///              minor of order i of B is not positive definite.
        ///              The factorization of B could not be completed and
        ///              no eigenvalues or eigenvectors were computed.
        /// </param>
        public static void O(int itype, char jobz,
            MatrixTriangle uplo,
            int n,
            Array2D<double> a,
            Array2D<double> b,
            Array1D<double> w,
            Array1D<double> work, int lwork,
            Array1D<int> iwork,
            int liwork, out int info)
        {
            var linearAlgebra = Extreme.Mathematics.CoreImplementations<double>.LinearAlgebra;

            bool lquery = false;

            TransposeOperation transpose = TransposeOperation.None;

            int lwmin = 0, liwmin = 0, lwkopt = 0, liopt = 0;

            bool upper = false;
            bool wantz = false;

            int lda = a.LeadingDimension;
            int ldb = b.LeadingDimension;

            wantz = (jobz == 'V');
            upper = (uplo == MatrixTriangle.Upper);

            // A value of -1 in either size marks a query. Only the required sizes are returned and
            // no computation is done.
            lquery = (lwork == -1 || liwork == -1);

            //* Test the input parameters.
            info = 0;
            // For n <= 1 no workspace is used beyond the slot in which the required size is
            // reported.
            if (n <= 1)
            {
                liwmin = 1;
                lwmin = 1;
            }
            else if (wantz)
            {
                liwmin = 5 * n + 3;
                // With eigenvectors the workspace holds the n-by-n eigenvector matrix plus vectors
                // of length n. For n = 4 that is 1 + 24 + 32 = 57 doubles, and liwmin is 5*4 + 3 =
                // 23.
                lwmin = 1 + 6 * n + 2 * (int)Elementary.Pow(n, 2);
            }
            else
            {
                liwmin = 1;
                lwmin = 2 * n + 1;
            }
            lwkopt = lwmin;
            liopt = liwmin;

            if (itype < 1 || itype > 3)
            {
                info = -1;
            }
            else if (!wantz && jobz != 'N')
            {
                info = -2;
            }
            else if (!upper && uplo != MatrixTriangle.Lower)
            {
                info = -3;
            }
            else if (n < 0)
            {
                info = -4;
            }
            else if (lda < Math.Max(1, n))
            {
                info = -6;
            }
            else if (ldb < Math.Max(1, n))
            {
                info = -8;
            }

            if (info == 0)
            {
                // The minimum sizes are written before the size checks so that a workspace query
                // (lwork or liwork = -1) returns them.
                work[0] = lwkopt;
                iwork[0] = liopt;

                if (lwork < lwmin && !lquery)
                {
                    info = -11;
                }
                else if (liwork < liwmin && !lquery)
                {
                    info = -13;
                }
            }

            if (info != 0)
            {
                ManagedLapack.ReportError("DSYGVD", -info);
                return;
            }
            else if (lquery)
            {
                return;
            }

            //Quick return if possible
            if (n == 0)
            {
                return;
            }

            // Form a Cholesky factorization of B.
            CB(uplo, n, b, out info);
            if (info != 0)
            {
                // A Cholesky failure at leading minor i is reported as n + i. This keeps it apart
                // from eigensolver failures, which are always at most n. In this case no
                // eigenvalues are computed and a and w are untouched.
                info = n + info;
                return;
            }

            // Transform problem to standard eigenvalue problem and solve.
            DB(itype, uplo, n, a, b, out info);
            // The standard eigenproblem is solved in place. On success, a holds the eigenvectors
            // of the transformed problem and w holds the eigenvalues in ascending order.
            O(jobz, uplo, n, a, w, work, lwork, iwork, liwork, out info);

            // work might have changed
            lwkopt = (int)Math.Max(lwkopt, work[0]);
            liopt = Math.Max(liopt, iwork[0]);

            // The back-transformation runs only when eigenvectors were requested and the solve
            // succeeded. Otherwise a holds partial or destroyed data.
            if (wantz && info == 0)
            {
                // Backtransform eigenvectors to the original problem.
                if (itype == 1 || itype == 2)
                {
                    // For A*x=(lambda)*B*x and A*B*x=(lambda)*x, backtransform eigenvectors:
                    // x = inv(L)'*y or inv(U)*y
                    if (upper)
                    {
                        transpose = TransposeOperation.None;
                    }
                    else
                    {
                        transpose = TransposeOperation.Transpose;
                    }

                    linearAlgebra.TriangularSolveInPlace(
                        MatrixOperationSide.Left,
                        uplo, transpose, MatrixDiagonal.NonUnitDiagonal,
                        n, n, 1.0, b, a);
                }
                else if (itype == 3)
                {
                    // For B*A*x=(lambda)*x; backtransform eigenvectors: x = L*y or U'*y
                    if (upper)
                    {
                        transpose = TransposeOperation.Transpose;
                    }
                    else
                    {
                        transpose = TransposeOperation.None;
                    }

                    linearAlgebra.TriangularMultiplyInPlace(
                        MatrixOperationSide.Left,
                        uplo, transpose, MatrixDiagonal.NonUnitDiagonal,
                        n, n, 1.0, b, a);
                }
            }

            work[0] = lwkopt;
            iwork[0] = liopt;
        }

        #endregion // DSYGVD

        #region DSTEQR

        /// <summary> 
        /// DSTEQR computes all eigenvalues and, optionally, eigenvectors of a
        /// symmetric tridiagonal matrix using the implicit QL or QR method.
        /// The eigenvectors of a full or band symmetric matrix can also be found
        /// if DSYTRD or DSPTRD or DSBTRD has been used to reduce this matrix to
        /// tridiagonal form.
        /// </summary>
        /// <param name="compz">
        /// CHARACTER*1
        /// = 'N':  Compute eigenvalues only.
        /// = 'V':  Compute eigenvalues and eigenvectors of the original
        ///         symmetric matrix.  On entry, Z must contain the
        ///         orthogonal matrix used to reduce the original matrix
        ///         to tridiagonal form.
        /// = 'I':  Compute eigenvalues and eigenvectors of the
        ///         tridiagonal matrix.  Z is initialized to the identity
        ///         matrix.
        /// </param>
        /// <param name="n">
        /// INTEGER
        /// The order of the matrix.  N >= 0.
        /// </param>
        /// <param name="d">
        /// The diagonal elements.
        /// </param>
        /// <param name="e">
        /// The off-diagonal elements,
        /// </param>
        /// <param name="z">
        /// On exit, if INFO = 0, then if COMPZ= 'V' or 'I', Z contains the orthonormal eigenvectors of the symmetric
        /// matrix, and if COMPZ = 'N', then Z is unchanged.
        /// </param>
        /// <param name="work">
        /// Work array.
        /// </param>
        /// <param name="info">
        /// INTEGER
        /// = 0:  successful exit.
        /// &lt; 0:  if INFO = -i, the i-th argument had an illegal value.
        /// = +i: If INFO = i, that an error has occurred and that the matrix could not be diagonalized.
        /// </param>
        public static void Z(char compz, int n, Array1D<double> d, Array1D<double> e, Array2D<double> z, Array1D<double> work, out int info)
        {
            info = 0;

            int i;
            int icompz;
            int ii;
            int iscale;
            int j;
            int jtot;
            int k;
            int l;
            int l1;
            int lend;
            int lendp1;
            int lendsv;
            int lm1;
            int lsv;
            int m;
            int mm;
            int mm1;
            int nm1;
            int nmaxit;

            double anorm;
            double b;
            double c;
            double eps;
            double eps2;
            double f;
            double g;
            double p;

            double r;
            double rt1;
            double rt2;
            double s;

            double safmin;
            double ssfmax;
            double ssfmn;
            double tst;
            int ldz = z.LeadingDimension;
            //*
            //*  Purpose
            //*  =======
            //*
            //*  DSTEQR computes all eigenvalues and, optionally, eigenvectors of a
            //*  symmetric tridiagonal matrix using the implicit QL or QR method.
            //*  The eigenvectors of a full or band symmetric matrix can also be found
            //*  if DSYTRD or DSPTRD or DSBTRD has been used to reduce this matrix to
            //*  tridiagonal form.
            //*
            //*  Arguments
            //*  =========
            //*
            //*  COMPZ   (input) CHARACTER*1
            //*          = 'N':  Compute eigenvalues only.
            //*          = 'V':  Compute eigenvalues and eigenvectors of the original
            //*                  symmetric matrix.  On entry, Z must contain the
            //*                  orthogonal matrix used to reduce the original matrix
            //*                  to tridiagonal form.
            //*          = 'I':  Compute eigenvalues and eigenvectors of the
            //*                  tridiagonal matrix.  Z is initialized to the identity
            //*                  matrix.
            //*
            //*  N       (input) INTEGER
            //*          The order of the matrix.  N >= 0.
            //*
            //*  D       (input/output) The diagonal elements.
            //*
            //*  E       (input/output) The off-diagonal elements,
            //*
            //*  Z       (input/output) On exit, if INFO = 0, then if COMPZ= 'V' or 'I',
            //*  Z contains the orthonormal eigenvectors of the symmetric tridiagonal
            //*  matrix, and if COMPZ = 'N', then Z is unchanged.
            //*
            //*  WORK   (workspace) real array
            //*
            //*  INFO    (output) INTEGER
            //*          = 0:  successful exit.
            //*          < 0:  if INFO = -i, the i-th argument had an illegal value.
            //*          = +i: If INFO = i, that an error has occurred and that the
            //*                matrix could not be diagonalized.
            //*
            //*  ====================================================================
            //*
            //*     Test the input parameters.
            //*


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

            if (icompz < 0)
            {
                info = -1;
            }
            else if (n < 0)
            {
                info = -2;
            }
            else if (ldz < 1 || (icompz > 0 && ldz < Math.Max(1, n)))
            {
                info = -6;
            }

            if (info != 0)
            {
                ManagedLapack.ReportError("DSTEQR", -info);
                return;
            }

            //*
            //*     Quick return if possible
            //*
            if (n == 0)
            {
                return;
            }

            if (n == 1)
            {
                if (icompz == 2)
                {
                    z[0, 0] = 1.0;
                }
                return;
            }
            //*
            //*     Determine the unit roundoff and over/underflow thresholds.
            //*
            eps = O('E');
            eps2 = Elementary.Pow(eps, 2);
            safmin = O('S');
            // Thresholds bracket the range where squaring entries cannot overflow or underflow.
            // Blocks with a norm outside [ssfmn, ssfmax] are rescaled to the nearest bound.
            ssfmax = Math.Sqrt(1.0 / safmin) / 3;
            ssfmn = Math.Sqrt(safmin) / eps2;
            //*
            //*     Compute the eigenvalues and eigenvectors of the tridiagonal
            //*     matrix.
            //*
            if (icompz == 2)
            {
                // With COMPZ = 'I', Z starts as the identity, so the accumulated rotations become
                // the eigenvectors of the tridiagonal matrix itself.
                O(MatrixTriangle.Both, n, n, 0.0, 1.0, z);
            }

            // The total iteration budget is shared across all blocks, so one slow block reduces
            // the budget left for the rest.
            nmaxit = n * 30;
            jtot = 0;

            //*
            //*     Determine where the matrix splits and choose QL or QR iteration
            //*     for each block, according to whether top or bottom diagonal
            //*     element is smaller.
            //*
            l1 = 1;
            nm1 = n - 1;

            while (true)
            {
                if (l1 > n)
                {
                    break;
                }
                if (l1 > 1)
                {
                    // The subdiagonal entry just before the new block is forced to zero so that
                    // the block is decoupled from the previous one.
                    e[l1 - 2] = 0.0;
                }

                if (l1 <= nm1)
                {
                    // The loop scans for the first negligible subdiagonal entry. If none is found,
                    // m ends at n-1 and the block runs to the last row.
                    for (m = l1 - 1; m < nm1; m++)
                    {
                        tst = Math.Abs(e[m]);
                        if (tst == 0.0)
                        {
                            break;
                        }

                        if (tst <= Math.Sqrt(Math.Abs(d[m])) * Math.Sqrt(Math.Abs(d[m + 1])) * eps)
                        {
                            e[m] = 0.0;
                            break;
                        }
                    }
                }
                else
                {
                    m = n - 1;
                }

                l = l1 - 1;
                lsv = l;
                lend = m;
                lendsv = lend;
                // l1 is 1-based. The next block starts right after row m (0-based), so l1 = m+2.
                l1 = (m + 1) + 1;

                // A 1-by-1 block is already an eigenvalue.
                if (lend == l)
                {
                    continue;
                }

                //*
                //*           Scale submatrix in rows and columns L to LEND
                //*
                anorm = O(MatrixNorm.Maximum, lend - l + 1, d.From(l), e.From(l));
                iscale = 0;
                // An all-zero block needs no iteration, since its diagonal entries are the
                // eigenvalues.
                if (anorm == 0)
                {
                    continue;
                }

                if (anorm > ssfmax)
                {
                    iscale = 1;
                    O('G', 0, 0, anorm, ssfmax, lend - l + 1, 1, d.AsArray2DFrom(l, n),
                           out info);
                    O('G', 0, 0, anorm, ssfmax, lend - l, 1, e.AsArray2DFrom(l, n),
                           out info);
                }
                else if (anorm < ssfmn)
                {
                    iscale = 2;
                    O('G', 0, 0, anorm, ssfmn, lend - l + 1, 1, d.AsArray2DFrom(l, n),
                           out info);
                    O('G', 0, 0, anorm, ssfmn, lend - l, 1, e.AsArray2DFrom(l, n),
                           out info);
                }

                //*         Choose between QL and QR iteration
                if (Math.Abs(d[lend]) < Math.Abs(d[l]))
                {
                    lend = lsv;
                    l = lendsv;
                }

                if (lend >= l)
                {
                    //*
                    //*         QL Iteration
                    while (true)
                    {
                        //*
                        //*           Look for small off-diagonal element.
                        //*
                        if (l != lend)
                        {
                            for (m = l; m < lend; m++)
                            {
                                tst = Elementary.Pow(Math.Abs(e[m]), 2);
                                // This is a squared, relative deflation test with safmin added, so
                                // that tiny neighbouring diagonal entries cannot make the
                                // threshold vanish.
                                if (tst <= eps2 * Math.Abs(d[m]) * Math.Abs(d[m + 1]) + safmin)
                                {
                                    break;
                                }
                            }
                        }
                        else
                        {
                            m = lend;
                        }

                        if (m < lend)
                        {
                            e[m] = 0.0;
                        }

                        p = d[l];
                        //*             Eigenvalue found.
                        if (m == l)
                        {
                            d[l] = p;
                            l++;
                            if (l <= lend)
                            {
                                continue;
                            }

                            break;
                        }

                        //*             If remaining matrix is 2-by-2, use DLAE2 or DLAEV2
                        //*             to compute its eigensystem.
                        //*
                        if (m + 1 == l + 2)
                        {
                            if (icompz > 0)
                            {
                                Z(d[l], e[l], d[l + 1], out rt1, out rt2, out c, out s);
                                work[l] = c;
                                // The cosines go into work[0..n-2] and the sines into work[n-1..].
                                // Each rotation k is stored at offset k in both halves.
                                work[n + l - 1] = s;

                                O(MatrixOperationSide.Right, 'V', 'B', n, 2, work.From(l), work.From(n + l - 1), z.From(0, l));
                            }
                            else
                            {
                                O(d[l], e[l], d[l + 1], out rt1, out rt2);
                            }
                            d[l] = rt1;
                            d[l + 1] = rt2;
                            e[l] = 0.0;
                            l += 2;
                            if (l <= lend)
                            {
                                continue;
                            }

                            break;
                        }

                        //*             If iterations is taking too long,
                        //*             accept results.
                        if (jtot == nmaxit)
                        {
                            break;
                        }

                        jtot++;
                        //*
                        //*              form shift.
                        //*
                        g = (d[l + 1] - p) / (2.0 * e[l]);
                        r = Z(g, 1.0);
                        g = d[m] - p + (e[l] / (g + Fortran.Sign(r, g)));

                        s = 1.0;
                        c = 1.0;
                        p = 0.0;

                        mm1 = m - 1;
                        for (i = mm1; i >= l; i--)
                        {
                            f = s * e[i];
                            b = c * e[i];
                            Z(g, f, out c, out s, out r);
                            // The first rotation of the sweep creates the bulge and has no e entry
                            // to update. Later rotations store the chased value r one position
                            // down.
                            if (i + 1 != m)
                            {
                                e[i + 1] = r;
                            }

                            g = d[i + 1] - p;
                            r = ((d[i] - g) * s) + (2.0 * c * b);
                            p = s * r;
                            d[i + 1] = g + p;
                            g = (c * r) - b;
                            //*
                            //*        If eigenvectors are desired, then save rotations.
                            //*
                            if (icompz > 0)
                            {
                                work[i] = c;
                                // Sines are stored negated because this sweep runs bottom-up while
                                // the rotations are applied to z in backward order ('B').
                                work[n + i - 1] = -s;
                            }
                        }

                        //*
                        //*        If eigenvectors are desired, then apply saved rotations.
                        //*

                        if (icompz > 0)
                        {
                            mm = m - l + 1;
                            // All rotations of the sweep are applied to the columns l..m of z in a
                            // single call.
                            O(MatrixOperationSide.Right, 'V', 'B',
                                              n, mm, work.From(l), work.From(n + l - 1), z.From(0, l));
                        }

                        d[l] = d[l] - p;
                        e[l] = g;
                    }
                }
                else
                {
                    //*
                    //*          QR Iteration
                    //*
                    //*           Look for small off-diagonal element.
                    //*
                    while (true)
                    {
                        if (l != lend)
                        {
                            lendp1 = lend + 2;
                            // In QR the scan runs downward from l. lendp1-1 equals lend+1, so m
                            // stops at lend when no entry is negligible.
                            for (m = l; m >= lendp1 - 1; m--)
                            {
                                tst = Elementary.Pow(Math.Abs(e[m - 1]), 2);
                                if (tst <= eps2 * Math.Abs(d[m]) * Math.Abs(d[m - 1]) + safmin)
                                {
                                    break;
                                }
                            }

                        }
                        else
                        {
                            m = lend;
                        }

                        if (m > lend)
                        {
                            e[m - 1] = 0.0;
                        }

                        p = d[l];
                        if (m != l)
                        {
                            //*
                            //*             If remaining matrix is 2-by-2, use DLAE2 or DLAEV2
                            //*             to compute its eigensystem.
                            //*
                            if (m + 1 == l)
                            {
                                if (icompz > 0)
                                {
                                    Z(d[l - 1], e[l - 1], d[l], out rt1, out rt2, out c, out s);

                                    // For QR the 2-by-2 rotation is stored at index m = l-1 and
                                    // applied forward ('F') to the columns l-1 and l.
                                    work[m] = c;
                                    work[n + m - 1] = s;

                                    O(MatrixOperationSide.Right, 'V', 'F', n,
                                                   2, work.From(m), work.From(n + m - 1), z.From(0, l - 1));
                                }
                                else
                                {
                                    O(d[l - 1], e[l - 1], d[l], out rt1, out rt2);
                                }
                                d[l - 1] = rt1;
                                d[l] = rt2;
                                e[l - 1] = 0.0;
                                l += -2;
                                if (l >= lend)
                                {
                                    continue;
                                }

                                break;
                            }

                            if (jtot == nmaxit)
                            {
                                break;
                            }

                            jtot++;
                            //*
                            //*              form shift.
                            //*
                            g = (d[l - 1] - p) / (2.0 * e[l - 1]);
                            r = Z(g, 1.0);
                            g = d[m] - p + (e[l - 1] / (g + Fortran.Sign(r, g)));

                            s = 1.0;
                            c = 1.0;
                            p = 0.0;

                            lm1 = l - 1;
                            for (i = m; i <= lm1; i++)
                            {
                                f = s * e[i];
                                b = c * e[i];
                                Z(g, f, out c, out s, out r);
                                if (i != m)
                                {
                                    e[i - 1] = r;
                                }

                                g = d[i] - p;
                                r = ((d[i + 1] - g) * s) + (2.0 * c * b);
                                p = s * r;
                                d[i] = g + p;
                                g = (c * r) - b;
                                //*
                                //*        If eigenvectors are desired, then save rotations.
                                //*
                                if (icompz > 0)
                                {
                                    work[i] = c;
                                    // Sines keep their sign here because the QR sweep runs
                                    // top-down and is applied forward.
                                    work[n + i - 1] = s;
                                }
                            }

                            //*
                            //*        If eigenvectors are desired, then apply saved rotations.
                            //*
                            if (icompz > 0)
                            {
                                mm = l - m + 1;
                                O(MatrixOperationSide.Right, 'V', 'F',
                                                  n, mm, work.From(m), work.From(n + m - 1),
                                                  z.From(0, m));
                            }
                            d[l] = d[l] - p;
                            e[lm1] = g;
                            continue;
                        }

                        d[l] = p;
                        l--;
                        if (l >= lend)
                        {
                            continue;
                        }
                        break;
                    }
                }

                //*
                //*        Undo scaling if necessary
                //*
                if (iscale == 1)
                {
                    // Only rows lsv..lendsv were scaled, and the original bounds are used because
                    // l and lend have moved. e is also rescaled here since it is still used for
                    // the convergence count.
                    O('G', 0, 0, ssfmax, anorm, lendsv - lsv + 1, 1, d.AsArray2DFrom(lsv, n), out info);
                    O('G', 0, 0, ssfmax, anorm, lendsv - lsv, 1, e.AsArray2DFrom(lsv, n), out info);
                }
                else if (iscale == 2)
                {
                    O('G', 0, 0, ssfmn, anorm, lendsv - lsv + 1, 1, d.AsArray2DFrom(lsv, n), out info);
                    O('G', 0, 0, ssfmn, anorm, lendsv - lsv, 1, e.AsArray2DFrom(lsv, n), out info);
                }
                //*
                //*        Check for no convergence to an eigenvalue after a total
                //*        of N*MAXIT iterations.
                //*
                if (jtot >= nmaxit)
                {
                    // On non-convergence, info counts the subdiagonal entries that are still
                    // nonzero, and the routine returns before sorting, so d is left unsorted.
                    for (i = 0; i <= n - 2; i++)
                    {
                        if (e[i] != 0.0)
                        {
                            info++;
                        }
                    }

                    return;
                }
            }

            //*
            //*     Sort eigenvalues and eigenvectors.
            //*
            if (icompz == 0)
            {
                //* Use Quick Sort
                Z('I', n, d, out info);
            }
            else
            {
                //* Use selection sort to minimize swaps of eigenvectors
                for (ii = 2; ii <= n; ii++)
                {
                    i = ii - 2;
                    k = i;
                    p = d[i];
                    for (j = ii; j <= n; j++)
                    {
                        if (d[j - 1] < p)
                        {
                            k = j - 1;
                            p = d[j - 1];
                        }

                    }

                    if (k != i)
                    {
                        d[k] = d[i];
                        d[i] = p;
                        // Swapping whole columns keeps each eigenvector paired with its
                        // eigenvalue.
                        Extreme.Mathematics.CoreImplementations<double>.LinearAlgebra.Swap(n, (ArraySlice<double>)z.Column(i), (ArraySlice<double>)z.Column(k));
                    }
                }
            }

            return;
        }
        #endregion // DSTEQR

        /// <summary> 
        /// Compute all eigenvalues of a symmetric tridiagonal matrix using the
        /// Pal-Walker-Kahan variant of the QL or QR algorithm.
        /// </summary>
        /// <param name="n">
        /// The order of the matrix.  N >= 0.
        /// </param>
        /// <param name="d">
        /// On entry, the n diagonal elements of the tridiagonal matrix.
        /// On exit, if INFO = 0, the eigenvalues in ascending order.
        /// </param>
        /// <param name="e">
        ///  On entry, the (n-1) subdiagonal elements of the tridiagonal matrix.
        ///  On exit, E has been destroyed.
        /// </param>
        /// <param name="info">
        /// INTEGER
        /// = 0:  successful exit
        /// &lt; 0:  if INFO = -i, the i-th argument had an illegal value
        /// &gt; 0:  the algorithm failed to find all of the eigenvalues in
        ///       a total of 30*N iterations; if INFO = i, then i
        ///       elements of E have not converged to zero.
        /// </param>
        public static void DB(int n, Array1D<double> d, Array1D<double> e, out int info)
        {
            info = 0;

            int i;
            int iscale;
            int jtot;
            int l;
            int l1;
            int lend;
            int lendsv;
            int lsv;
            int m;
            int nmaxit;

            double alpha;
            double anorm;
            double bb;
            double c;

            double eps;
            double eps2;
            double gamma;

            double oldc;
            double oldgam;
            double p;

            double r;
            double rt1;
            double rt2;
            double rte;
            double s;
            double sigma;
            //*
            //*  Purpose
            //*  =======
            //*
            //*  DSTERF computes all eigenvalues of a symmetric tridiagonal matrix
            //*  using the Pal-Walker-Kahan variant of the QL or QR algorithm.
            //*
            //*  Arguments
            //*  =========
            //*
            //*  N       (input) INTEGER
            //*          The order of the matrix.  N >= 0.
            //*
            //*  D       (input/output) DOUBLE PRECISION array, dimension (N)
            //*          On entry, the n diagonal elements of the tridiagonal matrix.
            //*          On exit, if INFO = 0, the eigenvalues in ascending order.
            //*
            //*  E       (input/output) DOUBLE PRECISION array, dimension (N-1)
            //*          On entry, the (n-1) subdiagonal elements of the tridiagonal
            //*          matrix.
            //*          On exit, E has been destroyed.
            //*
            //*  INFO    (output) INTEGER
            //*          = 0:  successful exit
            //*          < 0:  if INFO = -i, the i-th argument had an illegal value
            //*          > 0:  the algorithm failed to find all of the eigenvalues in
            //*                a total of 30*N iterations; if INFO = i, then i
            //*                elements of E have not converged to zero.

            if (n < 0)
            {
                info = -1;
                ManagedLapack.ReportError("DSTERF", -info);
                return;
            }

            if (n <= 1)
            {
                return;
            }
            //*
            //*     Determine the unit roundoff for this environment.
            //*
            eps = O('E');
            eps2 = Elementary.Pow(eps, 2);
            double safmin = O('S');
            double ssfmax = Math.Sqrt(1.0 / safmin) / 3;
            double ssfmn = Math.Sqrt(safmin) / eps2;
            // The result of this call is discarded.
            O('O');
            //*
            //*     Compute the eigenvalues of the tridiagonal matrix.
            //*
            nmaxit = n * 30;
            sigma = 0.0;
            jtot = 0;

            //*
            //*     Determine where the matrix splits and choose QL or QR iteration
            //*     for each block, according to whether top or bottom diagonal
            //*     element is smaller.
            //*
            l1 = 1;


            while (true)
            {
                if (l1 > n)
                {
                    break;
                }
                if (l1 > 1)
                {
                    e[l1 - 2] = 0.0;
                }

                // Unlike the eigenvector version, the scan bound n-2 makes m end at n-1 when no
                // split is found, which covers the last row without a separate branch.
                for (m = l1 - 1; m <= n - 2; m++)
                {
                    if (Math.Abs(e[m]) <= Math.Sqrt(Math.Abs(d[m])) * Math.Sqrt(Math.Abs(d[m + 1])) * eps)
                    {
                        e[m] = 0.0;
                        break;
                    }
                }

                l = l1 - 1;
                lsv = l;
                lend = m;
                lendsv = lend;
                l1 = (m + 1) + 1;

                if (lend == l)
                {
                    continue;
                }

                //*
                //*           Scale submatrix in rows and columns L to LEND
                //*
                anorm = O(MatrixNorm.Maximum, lend - l + 1, d.From(l), e.From(l));
                iscale = 0;
                if (anorm == 0.0)
                {
                    continue;
                }

                if (anorm > ssfmax)
                {
                    iscale = 1;
                    O('G', 0, 0, anorm, ssfmax, lend - l + 1, 1, d.AsArray2DFrom(l, n), out info);
                    O('G', 0, 0, anorm, ssfmax, lend - l, 1, e.AsArray2DFrom(l, n), out info);
                }
                else if (anorm < ssfmn)
                {
                    iscale = 2;
                    O('G', 0, 0, anorm, ssfmn, lend - l + 1, 1, d.AsArray2DFrom(l, n), out info);
                    O('G', 0, 0, anorm, ssfmn, lend - l, 1, e.AsArray2DFrom(l, n), out info);
                }

                //*         Square the off-diagonal elements.
                //* 
                for (i = l; i < lend; i++)
                {
                    // From here on e holds squared subdiagonals, which lets the sweep below avoid
                    // square roots. The deflation tests compare e directly with eps2*|d*d|.
                    e[i] = Elementary.Pow(e[i], 2);
                }

                //*         Choose between QL and QR iteration
                if (Math.Abs(d[lend]) < Math.Abs(d[l]))
                {
                    lend = lsv;
                    l = lendsv;
                }

                if (lend >= l)
                {
                    //*
                    //*         QL Iteration
                    //*
                    while (true)
                    {
                        //*
                        //*           Look for small off-diagonal element.
                        //*
                        if (l != lend)
                        {
                            for (m = l; m < lend; m++)
                            {
                                if (Math.Abs(e[m]) <= eps2 * Math.Abs(d[m] * d[m + 1]))
                                {
                                    break;
                                }
                            }
                        }
                        else
                        {
                            m = lend;
                        }

                        if (m < lend)
                        {
                            e[m] = 0.0;
                        }

                        p = d[l];
                        if (m == l)
                        {
                            //*
                            //*         Eigenvalue found.
                            d[l] = p;

                            l++;
                            if (l <= lend)
                            {
                                continue;
                            }
                            break;
                        }
                        //*
                        //*             If remaining matrix is 2-by-2, use DLAE2
                        //*             to compute its eigenvalues.
                        //*
                        if (m + 1 == l + 2)
                        {
                            // e holds squares, so the square root restores the real off-diagonal
                            // entry for the 2-by-2 solve.
                            rte = Math.Sqrt(e[l]);
                            O(d[l], rte, d[l + 1], out rt1, out rt2);
                            d[l] = rt1;
                            d[l + 1] = rt2;
                            e[l] = 0.0;
                            l = l + 2;
                            if (l <= lend)
                            {
                                continue;
                            }
                            break;
                        }

                        if (jtot == nmaxit)
                        {
                            break;
                        }

                        jtot++;

                        //*
                        //*              form shift.
                        //*
                        rte = Math.Sqrt(e[l]);
                        sigma = (d[l + 1] - p) / (2.0 * rte);
                        r = Z(sigma, 1.0);
                        // sigma becomes the shift: the eigenvalue of the leading 2-by-2 that is
                        // closer to d[l].
                        sigma = p - (rte / (sigma + Fortran.Sign(r, sigma)));

                        c = 1.0;
                        s = 0.0;
                        gamma = d[m] - sigma;
                        p = gamma * gamma;

                        for (i = m - 1; i >= l; i--)
                        {
                            bb = e[i];
                            r = p + bb;
                            if (i + 1 != m)
                            {
                                e[i + 1] = s * r;
                            }

                            oldc = c;
                            c = p / r;
                            s = bb / r;
                            oldgam = gamma;
                            alpha = d[i];
                            gamma = c * (alpha - sigma) - s * oldgam;
                            d[i + 1] = oldgam + alpha - gamma;

                            // When c is exactly zero, p is taken from the previous cosine to avoid
                            // dividing by zero.
                            if (c != 0.0)
                            {
                                p = gamma * gamma / c;
                            }
                            else
                            {
                                p = oldc * bb;
                            }
                        }

                        // The sweep leaves e[l] as the new squared subdiagonal and d[l] as the
                        // shifted diagonal.
                        e[l] = s * p;
                        d[l] = sigma + gamma;
                    }
                }
                else
                {
                    //*
                    //*          QR Iteration
                    //*
                    while (true)
                    {
                        //*
                        //*           Look for small off-diagonal element.
                        //*
                        for (m = l; m >= lend + 1; m--)
                        {
                            if (Math.Abs(e[m - 1]) <= eps2 * Math.Abs(d[m] * d[m - 1]))
                            {
                                break;
                            }
                        }

                        if (m > lend)
                        {
                            e[m - 1] = 0.0;
                        }

                        p = d[l];
                        if (m == l)
                        {
                            //*
                            //*         Eigenvalue found.
                            d[l] = p;
                            l--;
                            if (l >= lend)
                            {
                                continue;
                            }
                            break;
                        }
                        //*
                        //*             If remaining matrix is 2-by-2, use DLAE2
                        //*             to compute its eigenvalues.
                        //*

                        if (m + 1 == l)
                        {
                            rte = Math.Sqrt(e[l - 1]);
                            O(d[l], rte, d[l - 1], out rt1, out rt2);
                            d[l] = rt1;
                            d[l - 1] = rt2;
                            e[l - 1] = 0.0;
                            l += -2;
                            if (l >= lend)
                            {
                                continue;
                            }
                            break;
                        }

                        if (jtot == nmaxit)
                        {
                            break;
                        }

                        jtot++;
                        //*
                        //*              form shift.
                        //*
                        rte = Math.Sqrt(e[l - 1]);
                        sigma = (d[l - 1] - p) / (2.0 * rte);
                        r = Z(sigma, 1.0);
                        sigma = p - (rte / (sigma + Fortran.Sign(r, sigma)));

                        c = 1.0;
                        s = 0.0;
                        gamma = d[m] - sigma;
                        p = gamma * gamma;

                        for (i = m; i < l; i++)
                        {
                            bb = e[i];
                            r = p + bb;
                            if (i != m)
                            {
                                e[i - 1] = s * r;
                            }

                            oldc = c;
                            c = p / r;
                            s = bb / r;
                            oldgam = gamma;
                            alpha = d[i + 1];
                            gamma = c * (alpha - sigma) - s * oldgam;
                            d[i] = oldgam + alpha - gamma;

                            if (c != 0.0)
                            {
                                p = gamma * gamma / c;
                            }
                            else
                            {
                                p = oldc * bb;
                            }
                        }

                        e[l - 1] = s * p;
                        d[l] = sigma + gamma;
                    }
                }
                //*
                //*        Undo scaling if necessary
                //*
                if (iscale == 1)
                {
                    // Only d is scaled back. e holds squares at the scaled magnitude and is not
                    // used again except for the nonzero count.
                    O('G', 0, 0, ssfmax, anorm, lendsv - lsv + 1, 1, d.AsArray2DFrom(lsv, n), out info);
                }
                if (iscale == 2)
                {
                    O('G', 0, 0, ssfmn, anorm, lendsv - lsv + 1, 1, d.AsArray2DFrom(lsv, n), out info);
                }
                //*
                //*        Check for no convergence to an eigenvalue after a total
                //*        of N*MAXIT iterations.
                //*
                if (jtot >= nmaxit)
                {
                    for (i = 0; i <= n - 2; i++)
                    {
                        if (e[i] != 0.0)
                        {
                            info++;
                        }
                    }
                    return;
                }
            }

            //*
            //*     Sort eigenvalues in increasing order.
            //*
            Z('I', n, d, out info);
        }

        /// <summary> 
        ///  DSTEDC computes all eigenvalues and, optionally, eigenvectors of a
        ///  symmetric tridiagonal matrix using the divide and conquer method.
        ///  The eigenvectors of a full or band symmetric matrix can also be found
        ///  if DSYTRD or DSPTRD or DSBTRD has been used to reduce this matrix to
        ///  tridiagonal form.
        ///  </summary>
        ///  <remarks>
        /// This code makes very mild assumptions about floating point
        /// arithmetic. It will work on machines with a guard digit in
        /// add/subtract, or on those binary machines without guard digits
        /// which subtract like the Cray X-MP, Cray Y-MP, Cray C-90, or Cray-2.
        /// It could conceivably fail on hexadecimal or decimal machines
        /// without guard digits, but we know of none.
        /// </remarks>
        ///  <param name="compz">
        /// CHARACTER*1
        /// = 'N':  Compute eigenvalues only.
        /// = 'I':  Compute eigenvalues and eigenvectors of the
        ///         tridiagonal matrix.  Z is initialized to the identity
        ///         matrix.
        /// = 'V':  Compute eigenvalues and eigenvectors of the original
        ///         Symmetric matrix.  On entry, Z must contain an
        ///         orthogonal matrix X that reduces the matrix to
        ///         tridiagonal form, and on exit Z is overwritten by
        ///         the matrix of eigenvectors of the original
        ///         symmetric matrix.
        /// </param>
        ///  <param name="n">
        /// INTEGER
        /// The dimension of the symmetric tridiagonal matrix.  N >= 0.
        ///  </param>
        ///  <param name="d">
        /// On entry, the diagonal elements of the tridiagonal matrix.
        ///  On exit, if INFO = 0, the eigenvalues in ascending order.
        ///  </param>
        ///  <param name="e">
        ///  On entry, the subdiagonal elements of the tridiagonal matrix.
        ///  On exit, E has been destroyed.
        ///  </param>
        ///  <param name="z">
        ///  On entry, if COMPZ = 'V', then Z contains the orthogonal
        ///  matrix used in the reduction to tridiagonal form.
        ///  On exit, if INFO = 0, then if COMPZ = 'V', Z contains the
        ///  orthonormal eigenvectors of the original symmetric matrix,
        ///  and if COMPZ = 'I', Z contains the orthonormal eigenvectors
        ///  of the symmetric tridiagonal matrix.
        ///  If  COMPZ = 'N', then Z is not referenced.
        ///  </param>
        ///  <param name="work">
        /// Work array.
        ///  </param>
        ///  <param name="info">
        /// INTEGER
        /// = 0:  successful exit.
        /// &lt; 0:  if INFO = -i, the i-th argument had an illegal value.
        /// &gt; 0:  The algorithm failed to compute an eigenvalue while
        ///       working on the submatrix lying in rows and columns
        ///       INFO/(N+1) through mod(INFO,N+1).
        ///  </param>
        public static void O(char compz, int n, Array1D<double> d, Array1D<double> e, Array2D<double> z, Array1D<double> work,
            int lwork, Array1D<int> iwork, int liwork, out int info)
        {
            info = 0;
            var linearAlgebra = Extreme.Mathematics.CoreImplementations<double>.LinearAlgebra;

            bool lquery = false;

            lquery = (lwork == -1 || liwork == -1);

            int icompz;
            int i;
            int ii;
            int j;
            int k;
            int lgn;
            int liwmin = 0;
            int lwmin = 0;
            int m;
            int smlsiz = 0;
            int start;
            int finish;
            int storez;
            int strtrw;

            double eps;
            double orgnrm;
            double p;
            double tiny;
            int ldz = z.LeadingDimension;

            //*
            //*  Purpose
            //*  =======
            //*
            //*  DSTEDC computes all eigenvalues and, optionally, eigenvectors of a
            //*  symmetric tridiagonal matrix using the divide and conquer method.
            //*  The eigenvectors of a full or band symmetric matrix can also be found
            //*  if DSYTRD or DSPTRD or DSBTRD has been used to reduce this matrix to
            //*  tridiagonal form.
            //*
            //*  This code makes very mild assumptions about floating point
            //*  arithmetic. It will work on machines with a guard digit in
            //*  add/subtract, or on those binary machines without guard digits
            //*  which subtract like the Cray X-MP, Cray Y-MP, Cray C-90, or Cray-2.
            //*  It could conceivably fail on hexadecimal or decimal machines
            //*  without guard digits, but we know of none.
            //*
            //*  Arguments
            //*  =========
            //*
            //*  COMPZ   (input) CHARACTER*1
            //*          = 'N':  Compute eigenvalues only.
            //*          = 'I':  Compute eigenvalues and eigenvectors of the
            //*                  tridiagonal matrix.  Z is initialized to the identity
            //*                  matrix.
            //*          = 'V':  Compute eigenvalues and eigenvectors of the original
            //*                  symmetric matrix.  On entry, Z must contain an
            //*                  orthogonal matrix X that reduces the matrix to
            //*                  tridiagonal form, and on exit Z is overwritten by
            //*                  the matrix of eigenvectors of the original
            //*                  symmetric matrix.
            //*
            //*  N       (input) INTEGER
            //*          The dimension of the symmetric tridiagonal matrix.  N >= 0.
            //*
            //*  D       (input/output) DOUBLE PRECISION array, dimension (N)
            //*          On entry, the diagonal elements of the tridiagonal matrix.
            //*          On exit, if INFO = 0, the eigenvalues in ascending order.
            //*
            //*  E       (input/output) DOUBLE PRECISION array, dimension (N-1)
            //*          On entry, the subdiagonal elements of the tridiagonal matrix.
            //*          On exit, E has been destroyed.
            //*
            //*  Z     (input/output) DOUBLE PRECISION array, dimension (LDZ,N)
            //*          On entry, if COMPZ = 'V', then Z contains the orthogonal
            //*          matrix used in the reduction to tridiagonal form.
            //*          On exit, if INFO = 0, then if COMPZ = 'V', Z contains the
            //*          orthonormal eigenvectors of the original symmetric matrix,
            //*          and if COMPZ = 'I', Z contains the orthonormal eigenvectors
            //*          of the symmetric tridiagonal matrix.
            //*          If  COMPZ = 'N', then Z is not referenced.
            //*
            //*  WORK    (workspace) REAL array
            //*
            //*  INFO    (output) INTEGER
            //*          = 0:  successful exit.
            //*          < 0:  if INFO = -i, the i-th argument had an illegal value.
            //*          > 0:  The algorithm failed to compute an eigenvalue while
            //*                working on the submatrix lying in rows and columns
            //*                INFO/(N+1) through mod(INFO,N+1).
            //*
            //*  ====================================================================
            //*
            //*     Test the input parameters.
            //*
            info = 0;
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

            if (icompz < 0)
            {
                info = -1;
            }
            else if (n < 0)
            {
                info = -2;
            }
            else if (ldz < 1 || (icompz > 0 && ldz < Math.Max(1, n)))
            {
                info = -6;
            }

            if (info == 0)
            {
                // smlsiz is the block size at or below which QR is used instead of divide and
                // conquer.
                smlsiz = AB(9, "DSTEDC", " ", 0, 0, 0, 0);
                //*
                //*        Compute the workspace requirements
                //*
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
                    // lgn approximates ceil(log2 n). The floating-point log can come out one
                    // short, so up to two corrections follow. For example, for n = 20 the log
                    // gives 4, 2^4 = 16 < 20, so lgn becomes 5.
                    lgn = (int)(Math.Log(n) / Math.Log(2.0));

                    if ((int)Elementary.Pow(2.0, lgn) < n)
                    {
                        lgn++;
                    }

                    // A second correction is needed because the truncated log for an exact power
                    // of two can land below the true value.
                    if ((int)Elementary.Pow(2.0, lgn) < n)
                    {
                        lgn++;
                    }

                    if (icompz == 1)
                    {
                        // With COMPZ = 'V' the workspace also holds an n-by-n copy of Z, which is
                        // stored at offset storez = n*n and is why the 4*n^2 term appears. Both
                        // formulas grow with n^2 and lgn, so a very large n can overflow int.
                        lwmin = 3 * n + 2 * n * lgn + 4 * (int)Elementary.Pow(n, 2) + 1;
                        liwmin = 6 * n + 5 * n * lgn + 6;
                    }
                    else if (icompz == 2)
                    {
                        lwmin = 4 * n + (int)Elementary.Pow(n, 2) + 1;
                        liwmin = 5 * n + 3;
                    }
                }

                work[0] = lwmin;
                iwork[0] = liwmin;

                if (lwork < lwmin && !lquery)
                {
                    info = -8;
                }
                else if (liwork < liwmin && !lquery)
                {
                    info = -10;
                }
            }

            if (info != 0)
            {
                ManagedLapack.ReportError("DSTEDC", -info);
                return;
            }
            else if (lquery)
            {
                return;
            }
            //*
            //*     Quick return if possible
            //*
            if (n == 0)
            {
                return;
            }

            if (n == 1)
            {
                if (icompz != 0)
                {
                    z[0, 0] = 1.0;
                }
                return;
            }
            //*
            //*     If the following conditional clause is removed, then the routine
            //*     will use the Divide and Conquer routine to compute only the
            //*     eigenvalues, which requires (3N + 3N**2) real workspace and
            //*     (2 + 5N + 2N lg(N)) integer workspace.
            //*     Since on many architectures DSTERF is much faster than any other
            //*     algorithm for finding eigenvalues only, it is used here
            //*     as the default. If the conditional clause is removed, then
            //*     information on the size of workspace needs to be changed.
            //*
            //*     If COMPZ = 'N', use DSTERF to compute the eigenvalues.
            //*
            if (icompz == 0)
            {
                // For eigenvalues only, the square-root-free QL/QR routine is used. This is why
                // the workspace minimum for COMPZ = 'N' is 1.
                DB(n, d, e, out info);
            }
            //*
            //*     If N is smaller than the minimum divide size (SMLSIZ+1), then
            //*     solve the problem with another solver.
            //*
            else if (n <= smlsiz)
            {
                Z(compz, n, d, e, z, work, out info);
            }
            else
            {
                //*
                //*     If N is larger than the minimum divide size, use the
                //*     divide and conquer routine to compute eigenvalues and
                //*     eigenvectors.
                //*
                if (icompz == 1)
                {
                    // For COMPZ = 'V', the first n*n doubles of work are kept for the merge
                    // scratch or small eigenvector block, and the copy of Z starts after them. For
                    // COMPZ = 'I', Z itself is updated, so no copy offset is needed.
                    storez = n * n;
                }
                else
                {
                    storez = 0;
                }
                //*
                //*        Scale.
                //*
                if (icompz == 2)
                {
                    O(MatrixTriangle.Both, n, n, 0.0, 1.0, z);
                }
                orgnrm = O(MatrixNorm.Maximum, n, d, e);
                if (orgnrm != 0.0)
                {
                    // If the maximum norm is zero, the matrix is zero. d already holds the
                    // eigenvalues, and z (the identity for 'I', or unchanged for 'V') already
                    // holds the eigenvectors, so the whole scale-and-solve block is skipped.
                    eps = O("Epsilon");

                    start = 0;

                    //*
                    //*     while ( START < N ) loop
                    while (start < n)
                    {
                        //*        Let FINISH be the position of the next subdiagonal entry
                        //*        such that E( FINISH ) <= TINY or FINISH = N if no such
                        //*        subdiagonal exists.
                        finish = start;
                        while (finish + 1 < n)
                        {
                            // A subdiagonal entry counts as negligible when it is no larger than
                            // eps times the geometric mean of its neighbouring diagonal entries.
                            // The split then yields independent blocks.
                            tiny = eps * Math.Sqrt(Math.Abs(d[finish])) * Math.Sqrt(Math.Abs(d[finish + 1]));
                            // The test is written as !(x > tiny) rather than x <= tiny, so that a
                            // NaN subdiagonal also ends the block instead of extending it.
                            if (!(Math.Abs(e[finish]) > tiny))
                            {
                                break;
                            }
                            finish++;
                        }

                        m = finish - start + 1;
                        if (m == 1) //*        (Sub Problem of size 1)
                        {
                            start = finish + 1;
                        }
                        else
                        {
                            //*
                            if (m > smlsiz) //*        (Sub Problem of size greater than SMLSIZ)
                            {
                                //*           Scale.
                                orgnrm = O(MatrixNorm.Maximum, m, d.From(start), e.From(start));
                                // The block is scaled to a maximum norm of 1 before divide and
                                // conquer, and only d is scaled back afterwards. e is left scaled
                                // because it is destroyed on exit.
                                O('G', 0, 0, orgnrm, 1.0, m, 1, d.AsArray2DFrom(start, m), out info);
                                O('G', 0, 0, orgnrm, 1.0, m - 1, 1, e.AsArray2DFrom(start, m - 1), out info);

                                if (icompz == 1)
                                {
                                    strtrw = 0;
                                }
                                else
                                {
                                    strtrw = start;
                                }

                                O(icompz, n, m, d.From(start), e.From(start), z.From(strtrw, start), work.AsArray2DFrom(0, n),
                                        n, work.From(storez), iwork, out info);

                                if (info != 0)
                                {
                                    // The error from the divide and conquer step is encoded
                                    // relative to the m-by-m subproblem as row*(m+1)+col. It is
                                    // decoded, shifted by start, and re-encoded against the full
                                    // n-by-n matrix as row*(n+1)+col. For example, with m = 10,
                                    // start = 5 and n = 30, a subproblem code of 2*11+7 = 29
                                    // becomes (2+5)*31 + 7+5 = 229.
                                    info = (info / (m + 1) + start) * (n + 1) + info % (m + 1) + start;
                                    work[0] = lwmin;
                                    iwork[0] = liwmin;
                                    return;
                                }

                                //*              Scale back.
                                O('G', 0, 0, 1.0, orgnrm, m, 1, d.AsArray2DFrom(start, m), out info);
                            }
                            else  //*        (Sub problem of size less than or equal to SMLSIZ)
                            {
                                if (icompz == 1)
                                {
                                    //*           Since QR won't update a Z matrix which is larger than
                                    //*           the length of D, we must solve the sub-problem in a
                                    //*           workspace and then multiply back into Z.
                                    Z('I', m, d.From(start), e.From(start), work.AsArray2DFrom(0, m),
                                            work.From(m * m), out info);

                                    // Z(0..n-1, start..start+m-1) is copied into work at storez,
                                    // because the product cannot read and write z at the same
                                    // time. The product then overwrites that part of z with the
                                    // copy times the block eigenvectors.
                                    Z(MatrixTriangle.Both, n, m, z.From(0, start), work.AsArray2DFrom(storez, n));

                                    linearAlgebra.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, n, m, m,
                                        1.0, work.AsArray2DFrom(storez, n), work.AsArray2DFrom(0, m), 0.0, z.From(0, start));
                                }
                                else if (icompz == 2)
                                {
                                    // With COMPZ = 'I', Z starts as the identity, so the diagonal
                                    // block of Z is exactly the block's eigenvector matrix and can
                                    // be solved in place.
                                    Z('I', m, d.From(start), e.From(start), z.From(start, start), work, out info);
                                }
                                else
                                {
                                    DB(m, d.From(start), e.From(start), out info);
                                }

                                if (info != 0)
                                {
                                    // The failing block spans rows start through finish. It is
                                    // reported 1-based as (start+1)*(n+1) + (finish+1), which uses
                                    // the same row*(n+1)+col encoding as the divide and conquer
                                    // failure.
                                    info = (start + 1) * (n + 1) + finish + 1;
                                    work[0] = lwmin;
                                    iwork[0] = liwmin;
                                    return;
                                }
                            }
                            start = finish + 1;
                        }
                    }
                    //*
                    //*     Use Selection Sort to minimize swaps of eigenvectors
                    //*
                    if (icompz == 0)
                    {
                        Z('I', n, d, out info);
                    }
                    else
                    {
                        // Selection sort does at most n-1 column swaps of Z, fewer than a swapping
                        // sort would do. Each swap moves an entire eigenvector.
                        for (ii = 2; ii <= n; ii++)
                        {
                            i = ii - 2;
                            k = i;
                            p = d[i];
                            // j starts at ii-1, which is i itself. Comparing d[i] < p is harmless
                            // because p equals d[i].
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
                                linearAlgebra.Swap(n, (ArraySlice<double>)z.Column(i), (ArraySlice<double>)z.Column(k));
                            }
                        }
                    }
                }
            }

            work[0] = lwmin;
            iwork[0] = liwmin;
            return;
            //* End of DSTEDC
        }

        #region DTRTI2

        /// <summary> 
        /// DTRTI2 computes the inverse of a real upper or lower triangular
        /// matrix.
        ///
        /// This is the Level 2 BLAS version of the algorithm.
        /// </summary>
        /// <param name="uplo">
        /// CHARACTER*1
        /// Specifies whether the matrix A is upper or lower triangular.
        /// = 'U':  Upper triangular
        /// = 'L':  Lower triangular
        /// </param>
        /// <param name="diag">
        /// CHARACTER*1
        /// Specifies whether or not the matrix A is unit triangular.
        /// = 'N':  Non-unit triangular
        /// = 'U':  Unit triangular
        /// </param>
        /// <param name="n">
        /// INTEGER
        /// The order of the matrix A.  N >= 0.
        /// </param>
        /// <param name="a">
        /// DOUBLE PRECISION array, dimension (LDA,N)
        /// On entry, the triangular matrix A.  If UPLO = 'U', the
        /// leading n by n upper triangular part of the array A contains
        /// the upper triangular matrix, and the strictly lower
        /// triangular part of A is not referenced.  If UPLO = 'L', the
        /// leading n by n lower triangular part of the array A contains
        /// the lower triangular matrix, and the strictly upper
        /// triangular part of A is not referenced.  If DIAG = 'U', the
        /// diagonal elements of A are also not referenced and are
        /// assumed to be 1.
        ///
        /// On exit, the (triangular) inverse of the original matrix, in
        /// the same storage format.
        /// </param>
        /// <param name="info">
        /// INTEGER
        /// = 0: successful exit
        /// &lt; 0: if INFO = -i, the i-th argument had an illegal value
        /// </param>
        public static void O(MatrixTriangle uplo, MatrixDiagonal diag, int n, Array2D<double> a, out int info)
        {
            info = 0;
            var linearAlgebra = Extreme.Mathematics.CoreImplementations<double>.LinearAlgebra;

            bool nounit = false;

            bool upper = false;

            int j;
            double ajj;

            int lda = a.LeadingDimension;
            //*
            //*  Purpose
            //*  =======
            //*
            //*  DTRTI2 computes the inverse of a real upper or lower triangular
            //*  matrix.
            //*
            //*  This is the Level 2 BLAS version of the algorithm.
            //*
            //*  Arguments
            //*  =========
            //*
            //*  UPLO    (input) CHARACTER*1
            //*          Specifies whether the matrix A is upper or lower triangular.
            //*          = 'U':  Upper triangular
            //*          = 'L':  Lower triangular
            //*
            //*  DIAG    (input) CHARACTER*1
            //*          Specifies whether or not the matrix A is unit triangular.
            //*          = 'N':  Non-unit triangular
            //*          = 'U':  Unit triangular
            //*
            //*  N       (input) INTEGER
            //*          The order of the matrix A.  N >= 0.
            //*
            //*  A       (input/output) DOUBLE PRECISION array, dimension (LDA,N)
            //*          On entry, the triangular matrix A.  If UPLO = 'U', the
            //*          leading n by n upper triangular part of the array A contains
            //*          the upper triangular matrix, and the strictly lower
            //*          triangular part of A is not referenced.  If UPLO = 'L', the
            //*          leading n by n lower triangular part of the array A contains
            //*          the lower triangular matrix, and the strictly upper
            //*          triangular part of A is not referenced.  If DIAG = 'U', the
            //*          diagonal elements of A are also not referenced and are
            //*          assumed to be 1.
            //*
            //*          On exit, the (triangular) inverse of the original matrix, in
            //*          the same storage format.
            //*
            //*  LDA     (input) INTEGER
            //*          The leading dimension of the array A.  LDA >= max(1,N).
            //*
            //*  INFO    (output) INTEGER
            //*          = 0: successful exit
            //*          < 0: if INFO = -i, the i-th argument had an illegal value
            //*
            //*  =====================================================================
            //*
            //*     Test the input parameters.
            //*


            upper = uplo == MatrixTriangle.Upper;
            nounit = diag == MatrixDiagonal.NonUnitDiagonal;


            if (!upper && uplo != MatrixTriangle.Lower)
            {
                info = -1;
            }
            else if (!nounit && diag != MatrixDiagonal.UnitDiagonal)
            {
                info = -2;
            }
            else if (n < 0)
            {
                info = -3;
            }
            else if (lda < Math.Max(1, n))
            {
                info = -5;
            }

            if (info != 0)
            {
                ManagedLapack.ReportError("DTRTI2", -info);
                return;
            }

            if (upper)
            {
                //*
                //*        Compute inverse of upper triangular matrix.
                //*
                for (j = 0; j < n; j++)
                {
                    if (nounit)
                    {
                        // For non-unit diagonals the diagonal is inverted in place first. ajj =
                        // -1/a[j,j] then scales the new column.
                        a[j, j] = 1.0 / a[j, j];
                        ajj = -a[j, j];
                    }
                    else
                    {
                        ajj = -1.0;
                    }

                    // The column above the diagonal is multiplied by the already-inverted leading
                    // j-by-j triangle and scaled by ajj. This gives column j of the inverse,
                    // because columns 0..j-1 are already final.
                    linearAlgebra.TriangularMultiplyInPlace(MatrixTriangle.Upper, TransposeOperation.None, diag, j, a, (ArraySlice<double>)a.Column(j));
                    linearAlgebra.MultiplyInPlace(j, ajj, (ArraySlice<double>)a.Column(j));
                }
            }
            else
            {
                //*
                //*        Compute inverse of lower triangular matrix.
                //*
                for (j = (n - 1); j >= 0; j--)
                {
                    if (nounit)
                    {
                        a[j, j] = 1.0 / a[j, j];
                        ajj = -a[j, j];
                    }
                    else
                    {
                        ajj = -1.0;
                    }

                    // The last column has no part below the diagonal, so only its diagonal is
                    // updated.
                    if (j + 1 < n)
                    {
                        linearAlgebra.TriangularMultiplyInPlace(MatrixTriangle.Lower, TransposeOperation.None, diag, n - j - 1,
                            a.From(j + 1, j + 1), (ArraySlice<double>)a.ColumnFrom(j + 1, j));
                        linearAlgebra.MultiplyInPlace(n - j - 1, ajj, (ArraySlice<double>)a.ColumnFrom(j + 1, j));
                    }
                }
            }
        }

        #endregion // DTRTI2

        #endregion // Public methods
    }
}
