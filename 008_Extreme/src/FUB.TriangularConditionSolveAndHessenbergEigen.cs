/*
 * Estimates reciprocal condition numbers of dense and band triangular matrices, solves triangular
 * and band-triangular systems, and drives eigenvalue computation for an upper Hessenberg matrix,
 * following the LAPACK routines named in their error reports. Each public method validates its
 * arguments in a fixed order and stops at the first failure, reporting a negative argument index
 * through ManagedLapack.ReportError. Both condition estimators share one pattern: take the matrix
 * norm, then run a loop in which a FUB.O call sets kase and the method answers each request by
 * calling another FUB.O overload with or without transposition. The band routines read the
 * diagonal from row kd (upper) or row 0 (lower) of ab.
 */
namespace Extreme
{
    using System;
    using Extreme.Collections;
    using Extreme.Mathematics;
    using F = System.Single;

    internal partial class FUB
    {
        /// <summary>
        /// Estimates the reciprocal condition number of a dense triangular matrix in the chosen
        /// norm, as 1 / (norm(A) * estimate of norm(inv(A))). The caller's work is used as three
        /// segments starting at offsets 0, n and 2n, and iwork is passed through to the estimator
        /// call. rcond stays 0 when the norm is zero or the loop stops early because of scaling.
        /// </summary>
        public static void O(Extreme.Mathematics.MatrixNorm norm, Extreme.Mathematics.MatrixTriangle uplo, Extreme.Mathematics.MatrixDiagonal diag, int n, Extreme.Collections.Array2D<F> a, out F rcond, Extreme.Collections.Array1D<F> work, Extreme.Collections.Array1D<int> iwork, out int info)
        {
            rcond = 0;
            info = 0;
            bool nounit = false;
            bool onenrm = false;
            bool upper = false;
            Extreme.Mathematics.MatrixNorm normin = Extreme.Mathematics.MatrixNorm.OneNorm;
            int ix = 0;
            int kase = 0;
            int kase1 = 0;
            F ainvnm = 0;
            F xnorm = 0;
            F smlnum = 0;
            F scale = 0;
            F anorm = 0;

            // Three ints of state that the estimator call keeps across loop iterations; they must
            // persist for the whole loop and must not be reset inside it.
            Extreme.Collections.Array1D<int> isave = new Extreme.Collections.Array1D<int>(3);
            int lda = a.LeadingDimension;

            info = 0;
            upper = uplo == Extreme.Mathematics.MatrixTriangle.Upper;
            onenrm = norm == Extreme.Mathematics.MatrixNorm.OneNorm;
            nounit = diag == Extreme.Mathematics.MatrixDiagonal.NonUnitDiagonal;

            // Checks run in parameter order and only the first failing one sets info, so a later
            // bad argument is hidden behind an earlier one.
            if (!onenrm && norm != Extreme.Mathematics.MatrixNorm.InfinityNorm)
            {
                info = -1;
            }
            else if (!upper && uplo != Extreme.Mathematics.MatrixTriangle.Lower)
            {
                info = -2;
            }
            else if (!nounit && diag != Extreme.Mathematics.MatrixDiagonal.UnitDiagonal)
            {
                info = -3;
            }
            else if (n < 0)
            {
                info = -4;
            }
            else if (lda < System.Math.Max(1, n))
            {
                info = -6;
            }

            if (info != 0)
            {
                Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.ReportError("STRCON", -info); return;
            }
            // An empty matrix is defined as perfectly conditioned.
            if (n == 0)
            {
                rcond = 1; return;
            }
            rcond = 0;

            // Threshold for the overflow test below; it grows with n, so larger matrices give up
            // sooner when the scale factor becomes tiny.
            smlnum = FUB.O("Safe minimum") * System.Math.Max(1, n);

            anorm = FUB.O(norm, uplo, diag, n, n, a, work);

            // A zero norm leaves rcond at 0, which marks the matrix as singular without starting
            // the estimator.
            if (anorm > 0)
            {
                ainvnm = 0;
                normin = Extreme.Mathematics.MatrixNorm.OneNorm;

                if (onenrm)
                {
                    // kase1 picks which kase value gets the untransposed operation: 1 for the
                    // one-norm and 2 for the infinity-norm. Transposing swaps the two, because the
                    // infinity-norm of A equals the one-norm of its transpose.
                    kase1 = 1;
                }
                else
                {
                    kase1 = 2;
                }

                kase = 0;
                // Reverse-communication loop: each call either sets kase to 0 and leaves the final
                // estimate in ainvnm, or sets kase to 1 or 2 and expects work to be transformed
                // before the next call.
                while (true)
                {
                    FUB.O(n, work.From(n), work, iwork, ref ainvnm, ref kase, isave);
                    if (kase == 0)
                    {
                        break;
                    }
                    if (kase == kase1)
                    {
                        // The out info of this call overwrites the method's own info, so a nonzero
                        // code from here is what the caller sees.
                        FUB.O(uplo, Extreme.Mathematics.TransposeOperation.None, diag, normin, n, a, work, out scale, work.From(2 * n), out info);
                    }
                    else
                    {
                        FUB.O(uplo, Extreme.Mathematics.TransposeOperation.Transpose, diag, normin, n, a, work, out scale, work.From(2 * n), out info);
                    }
                    // Resetting normin after the first pass lets later calls reuse what the first
                    // call computed.
                    normin = Extreme.Mathematics.MatrixNorm.OneNorm;
                    if (scale != 1)
                    {
                        // scale differs from 1 only when the operation had to shrink its result,
                        // so the largest entry of work is checked before applying the scale.
                        ix = Extreme.Mathematics.CoreImplementations<F>.LinearAlgebra.AbsoluteMaxIndex(n, work);
                        xnorm = System.Math.Abs(work[ix]);
                        // If undoing the scale would push the largest entry past about 1/smlnum,
                        // or scale is zero, the method returns with rcond still 0. Example: smlnum
                        // = 1e-36, xnorm = 1e3, scale = 1e-40 gives 1e-40 < 1e-33, so it returns.
                        if (scale < xnorm * smlnum || scale == 0)
                        {
                            return;
                        }
                        FUB.O(n, scale, work);
                    }
                }

                if (ainvnm != 0)
                {
                    // Dividing twice never forms the product anorm*ainvnm, which could overflow.
                    // Example: anorm = 4 and ainvnm = 0.5 give rcond = 1/4/0.5 = 0.5.
                    rcond = 1 / anorm / ainvnm;
                }
            }
        }

        /// <summary>
        /// Solves op(A) X = B for a dense triangular A with nrhs right-hand sides, overwriting b
        /// with X. A positive info is the 1-based index of the first zero diagonal entry; in that
        /// case b is left unchanged.
        /// </summary>
        public static void Z(Extreme.Mathematics.MatrixTriangle uplo, Extreme.Mathematics.TransposeOperation trans, Extreme.Mathematics.MatrixDiagonal diag, int n, int nrhs, Extreme.Collections.Array2D<F> a, Extreme.Collections.Array2D<F> b, out int info)
        {
            info = 0;
            bool nounit = false;
            int lda = a.LeadingDimension;
            int ldb = b.LeadingDimension;

            info = 0;
            nounit = diag == Extreme.Mathematics.MatrixDiagonal.NonUnitDiagonal;

            // Only Upper and Lower get past this switch; any other value, including Both, yields
            // info = -1 before the other arguments are checked.
            switch (uplo)
            {
                case Extreme.Mathematics.MatrixTriangle.Upper:
                case Extreme.Mathematics.MatrixTriangle.Lower:
                    if (trans != Extreme.Mathematics.TransposeOperation.None && trans != Extreme.Mathematics.TransposeOperation.Transpose && trans != Extreme.Mathematics.TransposeOperation.ConjugateTranspose)
                    {
                        info = -2;
                    }
                    else if (!nounit && diag != Extreme.Mathematics.MatrixDiagonal.UnitDiagonal)
                    {
                        info = -3;
                    }
                    else if (n < 0)
                    {
                        info = -4;
                    }
                    else if (nrhs < 0)
                    {
                        info = -5;
                    }
                    else if (lda < System.Math.Max(1, n))
                    {
                        info = -7;
                    }
                    else if (ldb < System.Math.Max(1, n))
                    {
                        info = -9;
                    }
                    break;
                default:
                    info = -1;
                    break;
            }

            if (info != 0)
            {
                Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.ReportError("STRTRS", -info); return;
            }
            if (n == 0)
            {
                return;
            }
            // The zero-diagonal check runs only for non-unit diagonals, because a unit diagonal is
            // never read. info doubles as the loop counter. Example: with n = 4 and a[2,2] == 0,
            // the method returns with info = 3.
            if (nounit)
            {
                info = 1;
                while (info <= n)
                {
                    if (a[info - 1, info - 1] == 0)
                    {
                        return;
                    }
                    info = info + 1;
                }
            }
            // Reached only when every checked diagonal entry is nonzero, so info goes back to 0
            // before the in-place left-side solve with multiplier 1.
            info = 0;
            Extreme.Mathematics.CoreImplementations<F>.LinearAlgebra.TriangularSolveInPlace(Extreme.Mathematics.MatrixOperationSide.Left, uplo, trans, diag, n, nrhs, 1f, a, b);
        }

        /// <summary>
        /// Band-storage counterpart of the dense estimator above: same argument order, same kase
        /// loop and same early exits, with kd superdiagonals or subdiagonals held in ab, which has
        /// at least kd + 1 rows. The norm comes from FUB.Z instead of FUB.O.
        /// </summary>
        public static void O(Extreme.Mathematics.MatrixNorm norm, Extreme.Mathematics.MatrixTriangle uplo, Extreme.Mathematics.MatrixDiagonal diag, int n, int kd, Extreme.Collections.Array2D<F> ab, out F rcond, Extreme.Collections.Array1D<F> work, Extreme.Collections.Array1D<int> iwork, out int info)
        {
            rcond = 0;
            info = 0;
            bool nounit = false;
            bool onenrm = false;
            bool upper = false;
            Extreme.Mathematics.MatrixNorm normin = Extreme.Mathematics.MatrixNorm.OneNorm;
            int ix = 0;
            int kase = 0;
            int kase1 = 0;
            F xnorm = 0;
            F scale = 0;
            F ainvnm = 0;
            F smlnum = 0;
            F anorm = 0;

            Extreme.Collections.Array1D<int> isave = new Extreme.Collections.Array1D<int>(3);
            int ldab = ab.LeadingDimension;

            info = 0;
            upper = uplo == Extreme.Mathematics.MatrixTriangle.Upper;
            onenrm = norm == Extreme.Mathematics.MatrixNorm.OneNorm;
            nounit = diag == Extreme.Mathematics.MatrixDiagonal.NonUnitDiagonal;

            if (!onenrm && norm != Extreme.Mathematics.MatrixNorm.InfinityNorm)
            {
                info = -1;
            }
            else if (!upper && uplo != Extreme.Mathematics.MatrixTriangle.Lower)
            {
                info = -2;
            }
            else if (!nounit && diag != Extreme.Mathematics.MatrixDiagonal.UnitDiagonal)
            {
                info = -3;
            }
            else if (n < 0)
            {
                info = -4;
            }
            else if (kd < 0)
            {
                info = -5;
            }
            else if (ldab < kd + 1)
            {
                info = -7;
            }

            if (info != 0)
            {
                Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.ReportError("STBCON", -info); return;
            }
            if (n == 0)
            {
                rcond = 1; return;
            }
            rcond = 0;

            smlnum = FUB.O("Safe minimum") * System.Math.Max(1, n);

            anorm = FUB.Z(norm, uplo, diag, n, kd, ab, work);

            if (anorm > 0)
            {
                ainvnm = 0;
                normin = Extreme.Mathematics.MatrixNorm.OneNorm;

                if (onenrm)
                {
                    kase1 = 1;
                }
                else
                {
                    kase1 = 2;
                }

                // The loop works exactly as in the dense estimator: kase == kase1 selects
                // TransposeOperation.None, and any other nonzero kase selects Transpose.
                kase = 0;
                while (true)
                {
                    FUB.O(n, work.From(n), work, iwork, ref ainvnm, ref kase, isave);
                    if (kase == 0)
                    {
                        break;
                    }
                    if (kase == kase1)
                    {
                        FUB.O(uplo, Extreme.Mathematics.TransposeOperation.None, diag, normin, n, kd, ab, work, out scale, work.From(2 * n), out info);
                    }
                    else
                    {
                        FUB.O(uplo, Extreme.Mathematics.TransposeOperation.Transpose, diag, normin, n, kd, ab, work, out scale, work.From(2 * n), out info);
                    }
                    normin = Extreme.Mathematics.MatrixNorm.OneNorm;
                    if (scale != 1)
                    {
                        ix = Extreme.Mathematics.CoreImplementations<F>.LinearAlgebra.AbsoluteMaxIndex(n, work);
                        xnorm = System.Math.Abs(work[ix]);
                        // The same overflow guard as in the dense estimator; an early return here
                        // leaves rcond at 0.
                        if (scale < xnorm * smlnum || scale == 0)
                        {
                            return;
                        }
                        FUB.O(n, scale, work);
                    }
                }

                if (ainvnm != 0)
                {
                    rcond = 1 / anorm / ainvnm;
                }
            }
        }

        /// <summary>
        /// Solves op(A) X = B with A triangular in band storage, one column of b at a time,
        /// overwriting b. A positive info is the 1-based column of the first zero diagonal entry.
        /// </summary>
        public static void Z(Extreme.Mathematics.MatrixTriangle uplo, Extreme.Mathematics.TransposeOperation trans, Extreme.Mathematics.MatrixDiagonal diag, int n, int kd, int nrhs, Extreme.Collections.Array2D<F> ab, Extreme.Collections.Array2D<F> b, out int info)
        {
            info = 0;
            bool nounit = false;
            bool upper = false;
            int j = 0;
            int ldab = ab.LeadingDimension;
            int ldb = b.LeadingDimension;

            info = 0;
            nounit = diag == Extreme.Mathematics.MatrixDiagonal.NonUnitDiagonal;
            upper = uplo == Extreme.Mathematics.MatrixTriangle.Upper;

            if (!upper && uplo != Extreme.Mathematics.MatrixTriangle.Lower)
            {
                info = -1;
            }
            else if (trans != Extreme.Mathematics.TransposeOperation.None && trans != Extreme.Mathematics.TransposeOperation.Transpose && trans != Extreme.Mathematics.TransposeOperation.ConjugateTranspose)
            {
                info = -2;
            }
            else if (!nounit && diag != Extreme.Mathematics.MatrixDiagonal.UnitDiagonal)
            {
                info = -3;
            }
            else if (n < 0)
            {
                info = -4;
            }
            else if (kd < 0)
            {
                info = -5;
            }
            else if (nrhs < 0)
            {
                info = -6;
            }
            else if (ldab < kd + 1)
            {
                info = -8;
            }
            else if (ldb < System.Math.Max(1, n))
            {
                info = -10;
            }

            if (info != 0)
            {
                Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.ReportError("STBTRS", -info); return;
            }
            if (n == 0)
            {
                return;
            }
            // The diagonal lies in row kd of ab for upper storage and in row 0 for lower storage.
            // Example: upper with kd = 2 checks ab[2, j] for each column j.
            if (nounit)
            {
                if (upper)
                {
                    info = 1;
                    while (info <= n)
                    {
                        if (ab[kd, info - 1] == 0)
                        {
                            return;
                        }
                        info = info + 1;
                    }
                }
                else
                {
                    info = 1;
                    while (info <= n)
                    {
                        if (ab[0, info - 1] == 0)
                        {
                            return;
                        }
                        info = info + 1;
                    }
                }
            }
            info = 0;
            j = 0;
            // Each right-hand side is solved on its own through b.Column(j), so nrhs = 0 does
            // nothing after validation.
            for (; j < nrhs; j++)
            {
                Extreme.Mathematics.CoreImplementations<F>.LinearAlgebra.BandTriangularSolveInPlace(uplo, trans, diag, n, kd, ab, b.Column(j));
            }
        }

        /// <summary>
        /// Works on the Hessenberg rows and columns ilo..ihi (1-based): job 'S' also wants the
        /// final triangular form and job 'E' wants eigenvalues only; compz 'I' initialises z, 'V'
        /// updates the given z, and 'N' leaves z alone. Eigenvalue real and imaginary parts go to
        /// wr and wi. lwork = -1 is a size query that leaves its answer in work[0].
        /// </summary>
        public static void BB(char job, char compz, int n, int ilo, int ihi, Extreme.Collections.Array2D<F> h, Extreme.Collections.Array1D<F> wr, Extreme.Collections.Array1D<F> wi, Extreme.Collections.Array2D<F> z, Extreme.Collections.Array1D<F> work, int lwork, out int info)
        {
            info = 0;
            // A 49-by-49 scratch matrix and a 49-element workspace, used only when a small matrix
            // has to be retried at padded size.
            Extreme.Collections.Array2D<F> hl = new Extreme.Collections.Array2D<F>(49, 49);
            Extreme.Collections.Array1D<F> workl = new Extreme.Collections.Array1D<F>(49);
            int i = 0;
            int kbot = 0;
            int nmin = 0;
            bool initz = false;
            bool lquery = false;
            bool wantt = false;
            bool wantz = false;
            int ldh = h.LeadingDimension;
            int ldz = z.LeadingDimension;

            wantt = job == 'S';
            initz = compz == 'I';
            wantz = initz || compz == 'V';
            // Set before validation so that even an early return leaves a minimal workspace size
            // in work[0].
            work[0] = System.Math.Max(1, n);
            lquery = lwork == -1;
            info = 0;
            if (job != 'E' && !wantt)
            {
                info = -1;
            }
            else if (compz != 'N' && !wantz)
            {
                info = -2;
            }
            else if (n < 0)
            {
                info = -3;
            }
            else if (ilo < 1 || ilo > System.Math.Max(1, n))
            {
                info = -4;
            }
            else if (ihi < System.Math.Min(ilo, n) || ihi > n)
            {
                info = -5;
            }
            else if (ldh < System.Math.Max(1, n))
            {
                info = -7;
            }
            else if (ldz < 1 || wantz && ldz < System.Math.Max(1, n))
            {
                info = -11;
            }
            else if (lwork < System.Math.Max(1, n) && !lquery)
            {
                info = -13;
            }

            if (info != 0)
            {
                Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.ReportError("SHSEQR", -info); return;
            }
            if (n == 0)
            {
                return;
            }
            // The size query runs the workspace-taking Z overload with lwork = -1 and then raises
            // work[0] to at least max(1, n).
            if (lquery)
            {
                Z(wantt, wantz, n, ilo, ihi, h, wr, wi, ilo, ihi, z, work, lwork, out info);
                work[0] = System.Math.Max(System.Math.Max(1, n), work[0]);
                return;
            }
            i = 0;
            // Rows outside ilo..ihi are already isolated, so their eigenvalues are the diagonal
            // entries with zero imaginary part. Example: ilo = 3, n = 5, ihi = 4 fills indices 0,
            // 1 and 4.
            for (; i <= ilo - 2; i++)
            {
                wr[i] = h[i, i];
                wi[i] = 0;
            }
            i = ihi;
            for (; i < n; i++)
            {
                wr[i] = h[i, i];
                wi[i] = 0;
            }
            if (initz)
            {
                FUB.O(Extreme.Mathematics.MatrixTriangle.Both, n, n, 0.0f, 1f, z);
            }
            // A one-row active block has its diagonal entry as its only eigenvalue, so no
            // iteration is needed.
            if (ilo == ihi)
            {
                wr[ilo - 1] = h[ilo - 1, ilo - 1];
                wi[ilo - 1] = 0;
                return;
            }
            // The crossover size comes from FUB.AB with parameter 12 and is never below 11;
            // matrices larger than it take the overload that uses work and lwork.
            nmin = FUB.AB(12, "SHSEQR", job.ToString() + compz.ToString(), n, ilo, ihi, lwork);
            nmin = System.Math.Max(11, nmin);
            if (n > nmin)
            {
                Z(wantt, wantz, n, ilo, ihi, h, wr, wi, ilo, ihi, z, work, lwork, out info);
            }
            else
            {
                Z(wantt, wantz, n, ilo, ihi, h, wr, wi, ilo, ihi, z, out info);
                // A positive info from the small-matrix overload becomes kbot, the new lower bound
                // of the block still to be processed, and the remaining part is retried.
                if (info > 0)
                {
                    kbot = info;
                    if (n >= 49)
                    {
                        Z(wantt, wantz, n, ilo, kbot, h, wr, wi, ilo, ihi, z, work, lwork, out info);
                    }
                    else
                    {
                        // Matrices smaller than 49 are copied into hl and padded to 49-by-49 so
                        // the retry can use the workspace overload with workl at its fixed size of
                        // 49.
                        FUB.Z(Extreme.Mathematics.MatrixTriangle.Both, n, n, h, hl);
                        // Clears the subdiagonal entry that links the copied n-by-n block to the
                        // padding, so the two parts stay uncoupled and the padding adds nothing to
                        // the copied block.
                        hl[n, n - 1] = 0;
                        // Columns n through 48 of hl, 49 - n of them, are handed to FUB.O with two
                        // zero values.
                        FUB.O(Extreme.Mathematics.MatrixTriangle.Both, 49, 49 - n, 0.0f, 0.0f, hl.From(0, n));
                        Z(wantt, wantz, 49, ilo, kbot, hl, wr, wi, ilo, ihi, z, workl, 49, out info);
                        // The result is copied back into h only when the caller wants the
                        // triangular form or the retry failed; for eigenvalues alone, wr and wi
                        // already hold the result.
                        if (wantt || info != 0)
                        {
                            FUB.Z(Extreme.Mathematics.MatrixTriangle.Both, n, n, hl, h);
                        }
                    }
                }
            }
            if (wantt || info != 0)
            {
                // The (n-2)-by-(n-2) lower block starting at row 2, column 0 lies wholly below the
                // first subdiagonal. Here it is passed to FUB.O with Lower and two zero values;
                // for n of 2 or less no such entries exist.
                if (n > 2)
                {
                    FUB.O(Extreme.Mathematics.MatrixTriangle.Lower, n - 2, n - 2, 0.0f, 0.0f, h.From(2, 0));
                }
            }
            // Reports at least max(1, n) as the workspace size, keeping any larger value that a Z
            // call stored in work[0].
            work[0] = System.Math.Max(System.Math.Max(1, n), work[0]);
        }
    }
}
