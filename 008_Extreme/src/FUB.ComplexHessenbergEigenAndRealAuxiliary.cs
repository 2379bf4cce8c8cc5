/*
 * Single-precision dense linear-algebra kernels that share a LAPACK-style calling convention: row
 * and pivot indices such as ilo, ihi, k1, k2 and ipiv entries are 1-based and converted to 0-based
 * indexing inside, and an invalid argument sets info to a negative code and is passed to
 * ManagedLapack.ReportError as a positive argument number. The routines hold no shared state, and
 * each does its work within one call. The one exception is the norm estimator, which keeps its
 * progress in kase and isave across repeated calls. The reciprocal-scaling routine calls the small
 * square-root adjuster defined here before it starts its stepwise multiplication loop.
 */
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme
{
    partial class FUB
    {
        #region Methods
        /// <summary>
        /// Computes eigenvalues of a complex upper Hessenberg matrix h into w, and optionally
        /// updates h and z, depending on job ('E' or 'S') and compz ('N', 'I' or 'V'). Diagonal
        /// entries outside rows ilo..ihi are copied straight into w. The active block goes to Z
        /// when n exceeds a crossover taken from the AB overload, and to O otherwise. If O returns
        /// a positive info, the call is retried through Z, padded to order 49 when n is small.
        /// Passing lwork == -1 turns the call into a workspace-size query.
        /// </summary>
        public static void AB(char job, char compz, int n, int ilo, int ihi, Array2D<Complex<float>> h, Array1D<Complex<float>> w, Array2D<Complex<float>> z, Array1D<Complex<float>> work, int lwork, out int info)
        {
            info = 0;
            LinearAlgebraOperations<float> ops = CoreImplementations<float>.LinearAlgebra;
            Complex<float> zero = Complex<float>.Zero;
            Complex<float> one = Complex<float>.One;
            // Fixed 49×49 buffer and 49-element workspace, used only when n < 49 and the first
            // attempt returns a positive info. They let Z run on an order-49 problem without
            // depending on the caller's lwork.
            Array2D<Complex<float>> hl = new Array2D<Complex<float>>(49, 49);
            Array1D<Complex<float>> workl = new Array1D<Complex<float>>(49);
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
            // work[0] is set before any validation, so the early returns for bad arguments, n == 0
            // and ilo == ihi still leave at least max(1, n) in work[0].
            work[0] = new Complex<float>(System.Math.Max(1, n), 0f);
            lquery = lwork == -1;
            info = 0;
            // The first failing check wins. Codes -7 and -10 refer to the leading dimensions read
            // from h and z, and -12 refers to lwork, which may be below max(1, n) only in a query.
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
                info = -10;
            }
            else if (lwork < System.Math.Max(1, n) && !lquery)
            {
                info = -12;
            }
            if (info != 0)
            {
                ManagedLapack.ReportError("CHSEQR", -info);
                return;
            }
            if (n == 0)
            {
                return;
            }
            // A query still runs the full validation first. It then forwards to Z with the same
            // lwork of -1 and raises the reported size in work[0].Re to at least max(1, n).
            if (lquery)
            {
                Z(wantt, wantz, n, ilo, ihi, h, w, ilo, ihi, z, work, lwork, out info);
                work[0] = new Complex<float>((float)System.Math.Max(work[0].Re, System.Math.Max(1, n)), 0f);
                return;
            }
            if (ilo > 1)
            {
                // A stride of ldh + 1 walks down the diagonal of h. The first ilo - 1 diagonal
                // entries lie outside the active block and are written to w unchanged.
                ops.Copy(ilo - 1, h.VectorFrom(0, 0, ldh + 1), (ArraySlice<Complex<float>>)w);
            }
            if (ihi < n)
            {
                // Likewise the n - ihi trailing diagonal entries, starting at (ihi, ihi), go to
                // w[ihi..n-1].
                ops.Copy(n - ihi, h.VectorFrom(ihi, ihi, ldh + 1), (ArraySlice<Complex<float>>)w.From(ihi));
            }
            if (initz)
            {
                O(MatrixTriangle.Both, n, n, zero, one, z);
            }
            // A one-row active block has its single diagonal entry as its eigenvalue, so no
            // iteration is needed.
            if (ilo == ihi)
            {
                w[ilo - 1] = h[ilo - 1, ilo - 1];
                return;
            }
            nmin = AB(12, "CHSEQR", System.String.Concat(job.ToString(), compz.ToString()), n, ilo, ihi, lwork);
            // The crossover returned by the AB overload is raised to at least 11. For example, a
            // returned 6 becomes 11, so n = 11 still takes the O branch and n = 12 goes to Z.
            nmin = System.Math.Max(11, nmin);
            if (n > nmin)
            {
                Z(wantt, wantz, n, ilo, ihi, h, w, ilo, ihi, z, work, lwork, out info);
            }
            else
            {
                O(wantt, wantz, n, ilo, ihi, h, w, ilo, ihi, z, out info);
                if (info > 0)
                {
                    // A positive info from O is kept as kbot and passed in the ihi position of the
                    // retry, so the retry covers rows ilo..kbot.
                    kbot = info;
                    if (n >= 49)
                    {
                        Z(wantt, wantz, n, ilo, kbot, h, w, ilo, ihi, z, work, lwork, out info);
                    }
                    else
                    {
                        O(MatrixTriangle.Both, n, n, h, hl);
                        // Writes zero just below the last column of the copied n×n block, at row
                        // n, so the copy is not linked to the padding rows under it.
                        hl[n, n - 1] = zero;
                        O(MatrixTriangle.Both, 49, 49 - n, zero, zero, hl.From(0, n));
                        // The padded problem is solved as order 49 with workl and an lwork of 49,
                        // so the caller's work array is not used in this retry.
                        Z(wantt, wantz, 49, ilo, kbot, hl, w, ilo, ihi, z, workl, 49, out info);
                        // The padded result is written back to h only when the Schur form was
                        // requested or the retry also failed.
                        if (wantt || info != 0)
                        {
                            O(MatrixTriangle.Both, n, n, hl, h);
                        }
                    }
                }
            }
            if (wantt || info != 0)
            {
                if (n > 2)
                {
                    // Targets the lower part of h from row 2, column 0 downward, that is,
                    // everything below the first subdiagonal.
                    O(MatrixTriangle.Lower, n - 2, n - 2, zero, zero, h.From(2, 0));
                }
            }
            work[0] = new Complex<float>((float)System.Math.Max(System.Math.Max(1, n), work[0].Re), 0f);
        }
        /// <summary>
        /// Reverse-communication estimator of a matrix 1-norm. Each return with kase 1 or 2 asks
        /// the caller to replace x with one of two products formed with x, then call again with all
        /// arguments unchanged. kase 0 on return means est and v hold the final estimate and a
        /// vector that reaches it. isave[0] holds the next state (1–5), isave[1] the 1-based index
        /// of the current unit vector, and isave[2] an iteration counter.
        /// </summary>
        public static void O(int n, Array1D<float> v, Array1D<float> x, Array1D<int> isgn, ref float est, ref int kase, Array1D<int> isave)
        {
            LinearAlgebraOperations<float> ops = CoreImplementations<float>.LinearAlgebra;
            int i = 0;
            int jlast = 0;
            float altsgn = 0f;
            float estold = 0f;
            float temp = 0f;
            bool signsChanged = false;
            bool unitVector = false;
            // Starting call: kase must be 0 here. State 1, the default branch, will read the
            // caller's first product.
            if (kase == 0)
            {
                ETB.O<float>(n, 1f / n, x);
                kase = 1;
                isave[0] = 1;
                return;
            }
            switch (isave[0])
            {
                case 2:
                    // Picks the 1-based position of the largest |x[i]| and requests the product
                    // with that unit vector. The counter starts at 2.
                    isave[1] = ops.AbsoluteMaxIndex(n, (ArraySlice<float>)x) + 1;
                    isave[2] = 2;
                    unitVector = true;
                    break;
                case 3:
                    ops.Copy(n, (ArraySlice<float>)x, (ArraySlice<float>)v);
                    estold = est;
                    // The new estimate is the 1-norm of the latest product, which is also saved in
                    // v.
                    est = ops.OneNorm(n, (ArraySlice<float>)v);
                    i = 0;
                    for (; i < n; i++)
                    {
                        // Compares the rounded sign of each x[i] with the sign stored in isgn on
                        // the previous step. The first mismatch ends the scan.
                        if (Fortran.Nint<float>(Fortran.Sign(1f, x[i])) != isgn[i])
                        {
                            signsChanged = true;
                            break;
                        }
                    }
                    // Another sign-vector step is taken only when some sign flipped and the
                    // estimate grew. Otherwise the search has settled and falls through to the
                    // alternating test vector.
                    if (signsChanged && est > estold)
                    {
                        i = 0;
                        for (; i < n; i++)
                        {
                            x[i] = Fortran.Sign(1f, x[i]);
                            isgn[i] = Fortran.Nint<float>(x[i]);
                        }
                        kase = 2;
                        isave[0] = 4;
                        return;
                    }
                    break;
                case 4:
                    jlast = isave[1] - 1;
                    isave[1] = ops.AbsoluteMaxIndex(n, (ArraySlice<float>)x) + 1;
                    // Continues with a new unit vector only if the old position's entry x[jlast]
                    // differs from the new largest magnitude, and the counter is below 5. Counting
                    // from 2, this allows at most four unit-vector products in total.
                    if (x[jlast] != System.Math.Abs(x[isave[1] - 1]) && isave[2] < 5)
                    {
                        isave[2] = isave[2] + 1;
                        unitVector = true;
                    }
                    break;
                case 5:
                    // Final check: for example, with n = 3 the 1-norm of the product of the
                    // alternating vector is scaled by 2/9. The larger of this and est is kept, and
                    // the search ends with kase 0.
                    temp = 2f * (ops.OneNorm(n, (ArraySlice<float>)x) / (3 * n));
                    if (temp > est)
                    {
                        ops.Copy(n, (ArraySlice<float>)x, (ArraySlice<float>)v);
                        est = temp;
                    }
                    kase = 0;
                    return;
                default:
                    // For n = 1 the single product value gives the estimate directly, so no
                    // further calls are requested.
                    if (n == 1)
                    {
                        v[0] = x[0];
                        est = System.Math.Abs(v[0]);
                        kase = 0;
                        return;
                    }
                    // First real estimate is the 1-norm of A times the start vector. x becomes its
                    // sign pattern, recorded in isgn for the later flip test.
                    est = ops.OneNorm(n, (ArraySlice<float>)x);
                    i = 0;
                    for (; i < n; i++)
                    {
                        x[i] = Fortran.Sign(1f, x[i]);
                        isgn[i] = Fortran.Nint<float>(x[i]);
                    }
                    kase = 2;
                    isave[0] = 2;
                    return;
            }
            if (unitVector)
            {
                // Builds the unit vector at isave[1] and requests the next product.
                ETB.O<float>(n, 0f, x);
                x[isave[1] - 1] = 1f;
                kase = 1;
                isave[0] = 3;
                return;
            }
            // Alternating test vector x[i] = ±(1 + i/(n-1)); n = 3 gives 1, -1.5, 2. n is at least
            // 2 here, because n = 1 exits in the default branch, so the division is by a nonzero
            // number.
            altsgn = 1f;
            i = 0;
            for (; i < n; i++)
            {
                x[i] = altsgn * (1f + i / (float)(n - 1));
                altsgn = -altsgn;
            }
            kase = 1;
            isave[0] = 5;
        }
        /// <summary>
        /// Solves a triangular band system, with the matrix in band storage, for x, with a scale
        /// factor: on return x holds the solution times scale. It first bounds the growth of the
        /// solution from the column norms in cnorm. If the bound is comfortably above smlnum it
        /// calls the plain band solve; otherwise it solves column by column, rescaling x to avoid
        /// overflow. A zero diagonal yields scale 0. When normIn is MaximumAbsoluteColumnSum, cnorm
        /// is computed here; for any other defined value it is used as supplied.
        /// </summary>
        public static void O(MatrixTriangle uplo, TransposeOperation trans, MatrixDiagonal diag, MatrixNorm normIn, int n, int kd, Array2D<float> band, Array1D<float> x, out float scale, Array1D<float> cnorm, out int info)
        {
            scale = 0f;
            info = 0;
            LinearAlgebraOperations<float> ops = CoreImplementations<float>.LinearAlgebra;
            bool notran = false;
            bool nounit = false;
            bool upper = false;
            bool stopped = false;
            int i = 0;
            int imax = 0;
            int j = 0;
            int jfirst = 0;
            int jinc = 0;
            int jlast = 0;
            int jlen = 0;
            int maind = 0;
            float bignum = 0f;
            float grow = 0f;
            float rec = 0f;
            float smlnum = 0f;
            float sumj = 0f;
            float tjj = 0f;
            float tjjs = 0f;
            float tmax = 0f;
            float tscal = 0f;
            float uscal = 0f;
            float xbnd = 0f;
            float xj = 0f;
            float xmax = 0f;
            // In band storage the upper case keeps the diagonal in row kd with superdiagonals
            // above it, and the lower case keeps the diagonal in row 0 with subdiagonals below.
            // That is why maind is kd or 0 below.
            int ldab = band.LeadingDimension;
            info = 0;
            upper = uplo == MatrixTriangle.Upper;
            notran = trans == TransposeOperation.None;
            nounit = diag == MatrixDiagonal.NonUnitDiagonal;
            if (!upper && uplo != MatrixTriangle.Lower)
            {
                info = -1;
            }
            else if (!notran && trans != TransposeOperation.Transpose && trans != TransposeOperation.ConjugateTranspose)
            {
                info = -2;
            }
            else if (!nounit && diag != MatrixDiagonal.UnitDiagonal)
            {
                info = -3;
            }
            else if (!System.Enum.IsDefined(typeof(MatrixNorm), normIn))
            {
                info = -4;
            }
            else if (n < 0)
            {
                info = -5;
            }
            else if (kd < 0)
            {
                info = -6;
            }
            else if (ldab < kd + 1)
            {
                info = -8;
            }
            if (info != 0)
            {
                ManagedLapack.ReportError("SLATBS", -info);
                return;
            }
            if (n == 0)
            {
                return;
            }
            // bignum is the reciprocal of smlnum; both bound every scaling decision that follows.
            smlnum = O("Safe minimum") / O("Precision");
            bignum = 1f / smlnum;
            scale = 1f;
            if (normIn == MatrixNorm.MaximumAbsoluteColumnSum)
            {
                if (upper)
                {
                    j = 0;
                    for (; j < n; j++)
                    {
                        // Upper column j has min(kd, j) off-diagonal entries, starting at band row
                        // kd - jlen. For example, kd = 2 and j = 1 gives one entry, in row 1.
                        jlen = System.Math.Min(kd, j);
                        cnorm[j] = ops.OneNorm(jlen, (ArraySlice<float>)band.ColumnFrom(kd - jlen, j));
                    }
                }
                else
                {
                    j = 0;
                    for (; j < n; j++)
                    {
                        // Lower column j has min(kd, n-j-1) entries below the diagonal. The last
                        // column has none, so its norm is set to 0.
                        jlen = System.Math.Min(kd, n - j - 1);
                        if (jlen > 0)
                        {
                            cnorm[j] = ops.OneNorm(jlen, (ArraySlice<float>)band.ColumnFrom(1, j));
                        }
                        else
                        {
                            cnorm[j] = 0f;
                        }
                    }
                }
            }
            imax = ops.AbsoluteMaxIndex(n, (ArraySlice<float>)cnorm);
            tmax = cnorm[imax];
            if (tmax <= bignum)
            {
                tscal = 1f;
            }
            else
            {
                // When the largest column norm exceeds bignum, all norms are scaled so that the
                // largest becomes exactly 1/smlnum. tscal is folded into the diagonal and updates,
                // and it is undone at the end.
                tscal = 1f / (smlnum * tmax);
                ops.MultiplyInPlace(n, tscal, (ArraySlice<float>)cnorm);
            }
            j = ops.AbsoluteMaxIndex(n, (ArraySlice<float>)x);
            xmax = System.Math.Abs(x[j]);
            // xbnd starts as the largest |x[j]| and is refined as the bound on the solution's
            // entries.
            xbnd = xmax;
            if (notran)
            {
                if (upper)
                {
                    // The 1-based jfirst, jlast and jinc set the solve order: upper untransposed
                    // runs from the last column back to the first, lower from the first forward.
                    // The while loops compare with jlast - 1 because j is 0-based.
                    jfirst = n;
                    jlast = 1;
                    jinc = -1;
                    maind = kd;
                }
                else
                {
                    jfirst = 1;
                    jlast = n;
                    jinc = 1;
                    maind = 0;
                }
                if (tscal != 1f)
                {
                    // grow = 0 with tscal ≠ 1 always forces the careful path.
                    grow = 0f;
                }
                else if (nounit)
                {
                    // Example: xmax = 2 gives grow = 0.5. A column with |A(j,j)| = 1 and cnorm = 3
                    // keeps xbnd at 0.5 and cuts grow to 0.5 × 1/4 = 0.125.
                    grow = 1f / System.Math.Max(xbnd, smlnum);
                    xbnd = grow;
                    j = jfirst - 1;
                    while (jinc > 0 ? j <= jlast - 1 : j >= jlast - 1)
                    {
                        if (grow <= smlnum)
                        {
                            // Stopping early leaves grow at or below smlnum, which selects the
                            // careful path. A completed loop uses xbnd instead.
                            stopped = true;
                            break;
                        }
                        tjj = System.Math.Abs(band[maind, j]);
                        xbnd = System.Math.Min(xbnd, System.Math.Min(1f, tjj) * grow);
                        if (tjj + cnorm[j] >= smlnum)
                        {
                            grow *= tjj / (tjj + cnorm[j]);
                        }
                        else
                        {
                            grow = 0f;
                        }
                        j += jinc;
                    }
                    if (!stopped)
                    {
                        grow = xbnd;
                    }
                }
                else
                {
                    // With a unit diagonal only the off-diagonal norms add growth, each column
                    // dividing grow by 1 + cnorm[j].
                    grow = System.Math.Min(1f, 1f / System.Math.Max(xbnd, smlnum));
                    j = jfirst - 1;
                    while (jinc > 0 ? j <= jlast - 1 : j >= jlast - 1)
                    {
                        if (grow <= smlnum)
                        {
                            break;
                        }
                        grow *= 1f / (1f + cnorm[j]);
                        j += jinc;
                    }
                }
            }
            else
            {
                if (upper)
                {
                    jfirst = 1;
                    jlast = n;
                    jinc = 1;
                    maind = kd;
                }
                else
                {
                    jfirst = n;
                    jlast = 1;
                    jinc = -1;
                    maind = 0;
                }
                if (tscal != 1f)
                {
                    grow = 0f;
                }
                else if (nounit)
                {
                    grow = 1f / System.Math.Max(xbnd, smlnum);
                    xbnd = grow;
                    j = jfirst - 1;
                    while (jinc > 0 ? j <= jlast - 1 : j >= jlast - 1)
                    {
                        if (grow <= smlnum)
                        {
                            stopped = true;
                            break;
                        }
                        // In the transposed case each step can grow x by up to 1 + cnorm[j]. xbnd
                        // shrinks only when that exceeds the diagonal magnitude.
                        xj = 1f + cnorm[j];
                        grow = System.Math.Min(grow, xbnd / xj);
                        tjj = System.Math.Abs(band[maind, j]);
                        if (xj > tjj)
                        {
                            xbnd *= tjj / xj;
                        }
                        j += jinc;
                    }
                    if (!stopped)
                    {
                        grow = System.Math.Min(grow, xbnd);
                    }
                }
                else
                {
                    grow = System.Math.Min(1f, 1f / System.Math.Max(xbnd, smlnum));
                    j = jfirst - 1;
                    while (jinc > 0 ? j <= jlast - 1 : j >= jlast - 1)
                    {
                        if (grow <= smlnum)
                        {
                            break;
                        }
                        xj = 1f + cnorm[j];
                        grow /= xj;
                        j += jinc;
                    }
                }
            }
            // Because grow is 0 whenever tscal ≠ 1, the plain solve runs only with tscal = 1, and
            // scale then stays 1.
            if (grow * tscal > smlnum)
            {
                ops.BandTriangularSolveInPlace(uplo, trans, diag, n, kd, band, (ArraySlice<float>)x);
            }
            else
            {
                if (xmax > bignum)
                {
                    // First brings x down so that its largest entry is exactly bignum.
                    scale = bignum / xmax;
                    ops.MultiplyInPlace(n, scale, (ArraySlice<float>)x);
                    xmax = bignum;
                }
                if (notran)
                {
                    j = jfirst - 1;
                    while (jinc > 0 ? j <= jlast - 1 : j >= jlast - 1)
                    {
                        xj = System.Math.Abs(x[j]);
                        if (nounit)
                        {
                            tjjs = band[maind, j] * tscal;
                        }
                        else
                        {
                            tjjs = tscal;
                        }
                        // A unit diagonal with tscal = 1 needs no division, so this block is
                        // skipped.
                        if (nounit || tscal != 1f)
                        {
                            tjj = System.Math.Abs(tjjs);
                            if (tjj > smlnum)
                            {
                                // Dividing by a diagonal below 1 could overflow. In that case x is
                                // first scaled by 1/xj, so that x[j] becomes 1 before the
                                // division.
                                if (tjj < 1f && xj > tjj * bignum)
                                {
                                    rec = 1f / xj;
                                    ops.MultiplyInPlace(n, rec, (ArraySlice<float>)x);
                                    scale = scale * rec;
                                    xmax *= rec;
                                }
                                x[j] /= tjjs;
                                xj = System.Math.Abs(x[j]);
                            }
                            else if (tjj > 0f)
                            {
                                if (xj > tjj * bignum)
                                {
                                    // For a diagonal in (0, smlnum] the scaling also divides by
                                    // cnorm[j] when that exceeds 1, leaving room for the update
                                    // that follows.
                                    rec = tjj * bignum / xj;
                                    if (cnorm[j] > 1f)
                                    {
                                        rec /= cnorm[j];
                                    }
                                    ops.MultiplyInPlace(n, rec, (ArraySlice<float>)x);
                                    scale = scale * rec;
                                    xmax *= rec;
                                }
                                x[j] /= tjjs;
                                xj = System.Math.Abs(x[j]);
                            }
                            else
                            {
                                // An exactly zero diagonal makes the system singular: scale and
                                // xmax become 0 and x[j] is set to 1, so the returned x has scale
                                // 0.
                                ETB.O<float>(n, 0f, x);
                                x[j] = 1f;
                                xj = 1f;
                                scale = 0f;
                                xmax = 0f;
                            }
                        }
                        // Checks that subtracting x[j] times column j cannot push any entry past
                        // bignum. If it could, x is scaled by half of 1/xj, or simply halved when
                        // xj ≤ 1.
                        if (xj > 1f)
                        {
                            rec = 1f / xj;
                            if (cnorm[j] > (bignum - xmax) * rec)
                            {
                                rec *= 0.5f;
                                ops.MultiplyInPlace(n, rec, (ArraySlice<float>)x);
                                scale = scale * rec;
                            }
                        }
                        else if (xj * cnorm[j] > bignum - xmax)
                        {
                            ops.MultiplyInPlace(n, 0.5f, (ArraySlice<float>)x);
                            scale = scale * 0.5f;
                        }
                        if (upper)
                        {
                            if (j + 1 > 1)
                            {
                                jlen = System.Math.Min(kd, j);
                                ops.MultiplyAndAddInPlace(jlen, -(x[j] * tscal), (ArraySlice<float>)band.ColumnFrom(kd - jlen, j), (ArraySlice<float>)x.From(j - jlen));
                                // After the upper update, only x[0..j-1] remain unsolved, so xmax
                                // is refreshed from those entries alone.
                                i = ops.AbsoluteMaxIndex(j, (ArraySlice<float>)x);
                                xmax = System.Math.Abs(x[i]);
                            }
                        }
                        else if (j + 1 < n)
                        {
                            jlen = System.Math.Min(kd, n - j - 1);
                            if (jlen > 0)
                            {
                                ops.MultiplyAndAddInPlace(jlen, -(x[j] * tscal), (ArraySlice<float>)band.ColumnFrom(1, j), (ArraySlice<float>)x.From(j + 1));
                            }
                            // The index is offset by j + 1 because the search covers only
                            // x[j+1..n-1].
                            i = j + ops.AbsoluteMaxIndex(n - j - 1, (ArraySlice<float>)x.From(j + 1)) + 1;
                            xmax = System.Math.Abs(x[i]);
                        }
                        j += jinc;
                    }
                }
                else
                {
                    j = jfirst - 1;
                    while (jinc > 0 ? j <= jlast - 1 : j >= jlast - 1)
                    {
                        Array1D<float> column = band.Column(j);
                        xj = System.Math.Abs(x[j]);
                        uscal = tscal;
                        // Transposed step: x[j] - sumj must stay below bignum. rec halves the
                        // allowance when the column norm could exceed it.
                        rec = 1f / System.Math.Max(xmax, 1f);
                        if (cnorm[j] > (bignum - xj) * rec)
                        {
                            rec *= 0.5f;
                            if (nounit)
                            {
                                tjjs = band[maind, j] * tscal;
                            }
                            else
                            {
                                tjjs = tscal;
                            }
                            tjj = System.Math.Abs(tjjs);
                            if (tjj > 1f)
                            {
                                // A large diagonal lets the division be folded into the dot
                                // product through uscal, which allows a milder rescale.
                                rec = System.Math.Min(1f, rec * tjj);
                                uscal /= tjjs;
                            }
                            if (rec < 1f)
                            {
                                ops.MultiplyInPlace(n, rec, (ArraySlice<float>)x);
                                scale = scale * rec;
                                xmax *= rec;
                            }
                        }
                        sumj = 0f;
                        // With uscal = 1 the library dot product is used. Otherwise the loops
                        // multiply each term by uscal.
                        if (uscal == 1f)
                        {
                            if (upper)
                            {
                                jlen = System.Math.Min(kd, j);
                                sumj = ops.DotProduct(jlen, (ArraySlice<float>)band.ColumnFrom(kd - jlen, j), (ArraySlice<float>)x.From(j - jlen));
                            }
                            else
                            {
                                jlen = System.Math.Min(kd, n - j - 1);
                                if (jlen > 0)
                                {
                                    sumj = ops.DotProduct(jlen, (ArraySlice<float>)band.ColumnFrom(1, j), (ArraySlice<float>)x.From(j + 1));
                                }
                            }
                        }
                        else if (upper)
                        {
                            jlen = System.Math.Min(kd, j);
                            i = 0;
                            for (; i < jlen; i++)
                            {
                                sumj += column[kd + i - jlen] * uscal * x[j - jlen + i];
                            }
                        }
                        else
                        {
                            jlen = System.Math.Min(kd, n - j - 1);
                            i = 0;
                            for (; i < jlen; i++)
                            {
                                sumj += column[i + 1] * uscal * x[j + i + 1];
                            }
                        }
                        if (uscal == tscal)
                        {
                            x[j] -= sumj;
                            xj = System.Math.Abs(x[j]);
                            if (nounit)
                            {
                                tjjs = band[maind, j] * tscal;
                            }
                            else
                            {
                                tjjs = tscal;
                            }
                            if (nounit || tscal != 1f)
                            {
                                tjj = System.Math.Abs(tjjs);
                                if (tjj > smlnum)
                                {
                                    if (tjj < 1f && xj > tjj * bignum)
                                    {
                                        rec = 1f / xj;
                                        ops.MultiplyInPlace(n, rec, (ArraySlice<float>)x);
                                        scale = scale * rec;
                                        xmax *= rec;
                                    }
                                    x[j] /= tjjs;
                                }
                                else if (tjj > 0f)
                                {
                                    if (xj > tjj * bignum)
                                    {
                                        rec = tjj * bignum / xj;
                                        ops.MultiplyInPlace(n, rec, (ArraySlice<float>)x);
                                        scale = scale * rec;
                                        xmax *= rec;
                                    }
                                    x[j] /= tjjs;
                                }
                                else
                                {
                                    ETB.O<float>(n, 0f, x);
                                    x[j] = 1f;
                                    scale = 0f;
                                    xmax = 0f;
                                }
                            }
                        }
                        else
                        {
                            // Here the diagonal was already divided out of sumj by uscal, so only
                            // x[j] itself is divided.
                            x[j] = x[j] / tjjs - sumj;
                        }
                        xmax = System.Math.Max(xmax, System.Math.Abs(x[j]));
                        j += jinc;
                    }
                }
                // Removes tscal from scale, since every step used diagonals and updates scaled by
                // tscal.
                scale = scale / tscal;
            }
            if (tscal != 1f)
            {
                // Restores the caller's cnorm to its unscaled values.
                ops.MultiplyInPlace(n, 1f / tscal, (ArraySlice<float>)cnorm);
            }
        }
        /// <summary>
        /// When log10(large) exceeds 2000, both values are replaced by their square roots. If small
        /// was 1/large, it stays the reciprocal, because sqrt(1/b) = 1/sqrt(b).
        /// </summary>
        public static void O(ref float small, ref float large)
        {
            if ((float)System.Math.Log10((double)large) > 2000f)
            {
                small = (float)System.Math.Sqrt((double)small);
                large = (float)System.Math.Sqrt((double)large);
            }
        }
        /// <summary>
        /// Multiplies sx by 1/sa without forming 1/sa directly. It applies a series of factors,
        /// each one smlnum, bignum or a final safe ratio, whose product is 1/sa. Nothing is done
        /// when n ≤ 0.
        /// </summary>
        public static void O(int n, float sa, ArraySlice<float> sx)
        {
            bool done = false;
            float bignum = 0f;
            float cden = 0f;
            float cden1 = 0f;
            float cnum = 0f;
            float cnum1 = 0f;
            float mul = 0f;
            float smlnum = 0f;
            if (n <= 0)
            {
                return;
            }
            smlnum = O('S');
            bignum = 1f / smlnum;
            O(ref smlnum, ref bignum);
            cden = sa;
            cnum = 1f;
            // Invariant: the factors applied so far times cnum/cden always equal 1/sa. Each step
            // moves either smlnum or bignum from the remaining ratio into sx, until the ratio
            // itself can be applied safely.
            do
            {
                cden1 = cden * smlnum;
                cnum1 = cnum / bignum;
                if (System.Math.Abs(cden1) > System.Math.Abs(cnum) && cnum != 0f)
                {
                    mul = smlnum;
                    done = false;
                    cden = cden1;
                }
                else if (System.Math.Abs(cnum1) > System.Math.Abs(cden))
                {
                    mul = bignum;
                    done = false;
                    cnum = cnum1;
                }
                else
                {
                    // For instance, with sa = 4 and smlnum below 1/4, neither guard fires, so one
                    // pass multiplies by 0.25 and ends.
                    mul = cnum / cden;
                    done = true;
                }
                CoreImplementations<float>.LinearAlgebra.MultiplyInPlace(n, mul, sx);
            }
            while (!done);
        }
        /// <summary>
        /// Steps through the 1-based pivot entries ipiv for rows k1..k2 of a. Whenever row i's
        /// pivot names a different row, it passes matching column segments of the two rows to
        /// ETB.BB. Columns are processed in blocks of 32 and then a tail. A positive incx walks k1
        /// up to k2, a negative one walks k2 down to k1, and incx = 0 does nothing.
        /// </summary>
        public static void O(int n, Array2D<float> a, int k1, int k2, Array1D<int> ipiv, int incx)
        {
            int i = 0;
            int i1 = 0;
            int i2 = 0;
            int inc = 0;
            int ip = 0;
            int ix = 0;
            int ix0 = 0;
            int j = 0;
            int n32 = 0;
            if (incx > 0)
            {
                ix0 = k1;
                i1 = k1;
                i2 = k2;
                inc = 1;
            }
            else if (incx < 0)
            {
                // For a negative incx the walk starts at the far end of ipiv. With k1 = 1, k2 = 3
                // and incx = -2, ix0 = 5, so entries 4, 2 and 0 serve rows 2, 1 and 0.
                ix0 = (1 - k2) * incx + 1;
                i1 = k2;
                i2 = k1;
                inc = -1;
            }
            else
            {
                return;
            }
            // Example: n = 70 gives n32 = 64, so blocks start at columns 0 and 32. The tail then
            // covers the 6 columns from column 64.
            n32 = n / 32 * 32;
            if (n32 != 0)
            {
                j = 0;
                for (; j < n32; j += 32)
                {
                    ix = ix0 - 1;
                    i = i1 - 1;
                    while (inc > 0 ? i <= i2 - 1 : i >= i2 - 1)
                    {
                        ArraySlice<float> row = a.Row(i);
                        // ipiv entries are 1-based row numbers, hence the - 1.
                        ip = ipiv[ix] - 1;
                        if (ip != i)
                        {
                            ETB.BB<float>(j - j + 32, row.From(j), a.RowFrom(ip, j));
                        }
                        ix += incx;
                        i += inc;
                    }
                }
            }
            if (n32 != n)
            {
                // n32 is incremented to a 1-based first tail column, so the segment length n - n32
                // + 1 and start n32 - 1 cover exactly the leftover columns.
                n32++;
                ix = ix0 - 1;
                i = i1 - 1;
                while (inc > 0 ? i <= i2 - 1 : i >= i2 - 1)
                {
                    ArraySlice<float> row = a.Row(i);
                    ip = ipiv[ix] - 1;
                    if (ip != i)
                    {
                        ETB.BB<float>(n - n32 + 1, row.From(n32 - 1), a.RowFrom(ip, n32 - 1));
                    }
                    ix += incx;
                    i += inc;
                }
            }
        }
        #endregion
    }
}
