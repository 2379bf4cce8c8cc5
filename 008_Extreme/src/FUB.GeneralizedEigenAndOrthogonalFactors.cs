/*
 * Single-precision dense routines for the generalized eigenproblem of a matrix pair (A, B), and
 * for applying or forming orthogonal matrices held as reflector columns with scalar factors tau.
 * BB drives the eigenvalue path. It checks arguments, answers workspace queries through work[0]
 * and rescales A and B when their largest entry is out of range. It then factors B's active block,
 * applies that factor to A through the blocked CB, optionally builds vl with DB, and reduces the
 * pair with the rotation-based CB. The apply and generate routines each come in an unblocked form
 * and a blocked form that falls back to it. EB narrows both to rows or columns ilo..ihi. Each
 * routine reports bad arguments through ManagedLapack.ReportError with the negated info and
 * returns.
 */
using System;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme
{
    internal partial class FUB
    {
        /// <summary>
        /// Works through A column by column, setting each entry below the first subdiagonal in rows
        /// ilo..ihi to zero with a row rotation. It then sets to zero, with a column rotation, the
        /// below-diagonal entry of B that this rotation reaches. q gathers the row rotations and z
        /// the column ones when their flags are set. Requires 1 ≤ ilo and ilo-1 ≤ ihi ≤ n.
        /// </summary>
        public static void CB(
       char jobvl,
       char jobvr,
       int n,
       int ilo,
       int ihi,
       Extreme.Collections.Array2D<float> a,
       Extreme.Collections.Array2D<float> b,
       Extreme.Collections.Array2D<float> q,
       Extreme.Collections.Array2D<float> z,
       out int info)
        {
            info = 0;
            // T supplies the Rotate operation used for every rotation below.
            var T = Extreme.Mathematics.CoreImplementations<float>.LinearAlgebra;
            bool ilq = false;
            bool ilz = false;
            int icompq = 0;
            int icompz = 0;
            int jcol = 0;
            int jrow = 0;
            float c = 0;
            float s = 0;
            int aDim1 = a.LeadingDimension;
            int bDim1 = b.LeadingDimension;
            int qDim1 = q.LeadingDimension;
            int zDim1 = z.LeadingDimension;
            // 'N' means no accumulation and 'V' means the rotations are applied to the given q or
            // z. 'I' means q or z is first passed to O and then updated. Any other character
            // leaves icompq or icompz at 0, and validation then fails with info -1 or -2.
            if (jobvl == 'N')
            {
                ilq = false;
                icompq = 1;
            }
            else if (jobvl == 'V')
            {
                ilq = true;
                icompq = 2;
            }
            else if (jobvl == 'I')
            {
                ilq = true;
                icompq = 3;
            }
            else
            {
                icompq = 0;
            }
            if (jobvr == 'N')
            {
                ilz = false;
                icompz = 1;
            }
            else if (jobvr == 'V')
            {
                ilz = true;
                icompz = 2;
            }
            else if (jobvr == 'I')
            {
                ilz = true;
                icompz = 3;
            }
            else
            {
                icompz = 0;
            }
            info = 0;
            // Checks run in order and stop at the first failure, so info names only the first bad
            // argument by its negative position. q and z need n rows only when they are
            // accumulated; otherwise a leading dimension of 1 passes.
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
            else if (aDim1 < Math.Max(1, n))
            {
                info = -7;
            }
            else if (bDim1 < Math.Max(1, n))
            {
                info = -9;
            }
            else if ((ilq && qDim1 < n) || qDim1 < 1)
            {
                info = -11;
            }
            else if ((ilz && zDim1 < n) || zDim1 < 1)
            {
                info = -13;
            }
            if (info != 0)
            {
                ManagedLapack.ReportError("SGGHRD", -info);
                return;
            }
            // In 'I' mode, q (and z below) is passed to O over the whole n by n matrix with 0 and
            // 1 before any rotation touches it. The rotations then build on that result rather
            // than on the caller's contents.
            if (icompq == 3)
            {
                O(Mathematics.MatrixTriangle.Both, n, n, 0.0F, 1.00F, q);
            }
            if (icompz == 3)
            {
                O(Mathematics.MatrixTriangle.Both, n, n, 0.0F, 1.00F, z);
            }
            // With n of 0 or 1 there is no subdiagonal entry to remove, so only the setup above
            // happens.
            if (n <= 1)
            {
                return;
            }
            // For each column of b up to n-2, the n-jcol-1 entries below the diagonal are passed
            // to ETB.O with zero. This covers the whole matrix, not just ilo..ihi.
            for (jcol = 0; jcol <= n - 2; ++jcol)
            {
                Extreme.Collections.Array1D<float> b_colA = b.Column(jcol);
                ETB.O<float>(n - jcol - 1, 0.0F, b_colA.From(jcol + 1));
                jrow = n;
            }
            // Processes columns ilo-1..ihi-3 (0-based). For example, ilo=1, ihi=4 gives jcol 0
            // with jrow 3 then 2, and jcol 1 with jrow 3: three steps in all. If ihi-ilo < 2 the
            // loop does not run.
            for (jcol = ilo - 1; jcol <= ihi - 3; ++jcol)
            {
                Extreme.Collections.Array1D<float> a_colA = a.Column(jcol);
                jrow = ihi - 1;
                // jrow moves upward from the bottom of the active block, so each new zero in
                // column jcol lies below rows already handled.
                for (; jrow >= jcol + 2; --jrow)
                {
                    // Z takes the entries of column jcol at rows jrow-1 and jrow, returns c and s,
                    // and writes its third output straight into a[jrow-1, jcol]. The lower entry
                    // is then set to zero explicitly.
                    Z(a_colA[jrow - 1], a_colA[jrow], out c, out s, out a_colA.Values[a_colA.GetIndex(jrow - 1)]);
                    a_colA[jrow] = 0F;
                    // The row rotation covers A from column jcol+1 to the end. It covers B from
                    // column jrow-1, because columns left of that are not included. This reaches
                    // b[jrow, jrow-1], the entry handled next.
                    T.Rotate(n - jcol - 1, a.RowFrom(jrow - 1, jcol + 1), a.RowFrom(jrow, jcol + 1), c, s);
                    T.Rotate(n - jrow + 1, b.RowFrom(jrow - 1, jrow - 1), b.RowFrom(jrow, jrow - 1), c, s);
                    if (ilq)
                    {
                        // q's columns jrow-1 and jrow take the same c and s over all n rows.
                        T.Rotate(n, (Extreme.Collections.ArraySlice<float>)q.Column(jrow - 1), (Extreme.Collections.ArraySlice<float>)q.Column(jrow), c, s);
                    }
                    // A second c, s pair is built from b[jrow, jrow] and b[jrow, jrow-1]. Its
                    // result replaces b[jrow, jrow], and the below-diagonal entry is set to zero.
                    Z(b[jrow, jrow], b[jrow, jrow - 1], out c, out s, out b.Values[b.GetIndex(jrow, jrow)]);
                    b[jrow, jrow - 1] = 0F;
                    // The column rotation covers rows 0..ihi-1 of A and rows 0..jrow-1 of B,
                    // because row jrow of B was already written by Z. Columns are given in the
                    // order (jrow, jrow-1), the same for A, B and z.
                    T.Rotate(ihi, (Extreme.Collections.ArraySlice<float>)a.Column(jrow), (Extreme.Collections.ArraySlice<float>)a.Column(jrow - 1), c, s);
                    T.Rotate(jrow, (Extreme.Collections.ArraySlice<float>)b.Column(jrow), (Extreme.Collections.ArraySlice<float>)b.Column(jrow - 1), c, s);
                    if (ilz)
                    {
                        // z's columns take the same rotation over all n rows.
                        T.Rotate(n, (Extreme.Collections.ArraySlice<float>)z.Column(jrow), (Extreme.Collections.ArraySlice<float>)z.Column(jrow - 1), c, s);
                    }
                }
            }
        }
        /// <summary>
        /// Computes alphar, alphai and beta for the pair (A, B), and on request left vectors in vl
        /// and right vectors in vr. jobvl and jobvr accept only 'N' or 'V'. lwork = -1 is a size
        /// query that only sets work[0]. A positive info reports a failure of a later stage: 1..n,
        /// n+1 or n+2.
        /// </summary>
        public static void BB(char jobvl, char jobvr, int n,
               Extreme.Collections.Array2D<float> a,
               Extreme.Collections.Array2D<float> b,
               Extreme.Collections.Array1D<float> alphar,
               Extreme.Collections.Array1D<float> alphai, Extreme.Collections.Array1D<float> beta,
               Extreme.Collections.Array2D<float> vl, Extreme.Collections.Array2D<float> vr,
               Extreme.Collections.Array1D<float> work, int lwork,
               out int info)
        {
            info = 0;
            bool ilascl = false;
            bool ilbscl = false;
            bool ilvl = false;
            bool ilvr = false;
            bool ilv = false;
            bool lquery = false;
            char chtemp = '\0';
            int ierr = 0;
            int ihi = 0;
            int ijobvl = 0;
            int ilo = 0;
            int iright = 0;
            int jc = 0;
            int jr = 0;
            int inCount = 0;
            int irows = 0;
            int itau = 0;
            int iwrk = 0;
            int ijobvr = 0;
            int ileft = 0;
            int icols = 0;
            int irwork = 0;
            int lwkmin = 0;
            int lwkopt = 0;
            float anrm = 0F;
            float bignum = 0F;
            float anrmto = 0F;
            float bnrm = 0F;
            float bnrmto = 0F;
            float eps = 0F;
            float smlnum = 0F;
            float temp = 0F;

            Extreme.Collections.Array1D<bool> ldumma = new Extreme.Collections.Array1D<bool>(1);
            int aDim1 = a.LeadingDimension;
            int bDim1 = b.LeadingDimension;
            int vlDim1 = vl.LeadingDimension;
            int vrDim1 = vr.LeadingDimension;
            if (jobvl == 'N')
            {
                ijobvl = 1;
                ilvl = false;
            }
            else if (jobvl == 'V')
            {
                ijobvl = 2;
                ilvl = true;
            }
            else
            {
                ijobvl = -1;
                ilvl = false;
            }
            if (jobvr == 'N')
            {
                ijobvr = 1;
                ilvr = false;
            }
            else if (jobvr == 'V')
            {
                ijobvr = 2;
                ilvr = true;
            }
            else
            {
                ijobvr = -1;
                ilvr = false;
            }
            // ilv decides whether transformations span the full width of the matrices. When only
            // eigenvalues are wanted, later steps work on the ilo..ihi block alone.
            ilv = ilvl || ilvr;
            info = 0;
            // lwork of -1 marks a query: validation still runs, work[0] receives lwkopt, and the
            // method returns before any computation.
            lquery = lwork == -1;
            if (ijobvl <= 0)
            {
                info = -1;
            }
            else if (ijobvr <= 0)
            {
                info = -2;
            }
            else if (n < 0)
            {
                info = -3;
            }
            else if (aDim1 < Math.Max(1, n))
            {
                info = -5;
            }
            else if (bDim1 < Math.Max(1, n))
            {
                info = -7;
            }
            else if (vlDim1 < 1 || (ilvl && vlDim1 < n))
            {
                info = -12;
            }
            else if (vrDim1 < 1 || (ilvr && vrDim1 < n))
            {
                info = -14;
            }
            if (info == 0)
            {
                // lwkmin is 8n with a floor of 1, so n = 10 needs at least 80. lwkopt is n times
                // (the largest AB result plus 7), and the vl path adds a third candidate.
                lwkmin = Math.Max(1, 8 * n);
                lwkopt = Math.Max(1, n *
                          (AB(1,
                       "SGEQRF", " ", n, 1, n, 0)
                         + 7));
                lwkopt =
                   Math.Max(lwkopt, n *
                          (AB(1,
                       "SORMQR", " ", n, 1, n, 0)
                         + 7));
                if (ilvl)
                {
                    lwkopt = Math.Max(lwkopt, n *
                              (AB(1,
                           "SORGQR", " ", n, 1, n, -1)
                             + 7));
                }
                work[0] = lwkopt;
                // Too small an lwork is an error only outside a query.
                if (lwork < lwkmin && !lquery)
                {
                    info = -16;
                }
            }
            if (info != 0)
            {
                ManagedLapack.ReportError("SGGEV ", -info);
                return;
            }
            else if (lquery)
            {
                return;
            }
            // With n = 0 nothing is computed after a successful check.
            if (n == 0)
            {
                return;
            }
            // bignum is recomputed as the reciprocal of smlnum after each change, so the two
            // bounds always stay reciprocal.
            eps = O('P');
            smlnum = O('S');
            bignum = 1.0F / smlnum;
            O(ref smlnum, ref bignum);
            smlnum = (float)Math.Sqrt((double)smlnum) / eps;
            bignum = 1.0F / smlnum;
            // A is rescaled only if anrm is positive and below smlnum, or above bignum, so a zero
            // matrix is left unchanged. anrm and anrmto are kept for the reverse step on the
            // eigenvalues at the end.
            anrm = O(Mathematics.MatrixNorm.Maximum, n, n, a, work);
            ilascl = false;
            if (anrm > 0.0F && anrm < smlnum)
            {
                anrmto = smlnum;
                ilascl = true;
            }
            else if (anrm > bignum)
            {
                anrmto = bignum;
                ilascl = true;
            }
            if (ilascl)
            {
                O('G', 0, 0, anrm, anrmto, n, n, a, out ierr);
            }
            // B gets the same treatment independently, with its own flag and its own pair bnrm,
            // bnrmto.
            bnrm = O(Mathematics.MatrixNorm.Maximum, n, n, b, work);
            ilbscl = false;
            if (bnrm > 0.0F && bnrm < smlnum)
            {
                bnrmto = smlnum;
                ilbscl = true;
            }
            else if (bnrm > bignum)
            {
                bnrmto = bignum;
                ilbscl = true;
            }
            if (ilbscl)
            {
                O('G', 0, 0, bnrm, bnrmto, n, n, b, out ierr);
            }
            // work[0..n) and work[n..2n) receive the ileft and iright outputs of the AB call
            // below. They are passed again to O for vl and vr much later, so scratch starts at
            // irwork = 2n and is later reused for tau.
            ileft = 0;
            iright = n;
            irwork = iright + n;
            // ilo and ihi come out of this call and bound the active block for every later step.
            // irows is the block's size; for example, ilo=2, ihi=5 gives irows = 4.
            AB('P', n, a, b,
                out ilo, out ihi, work.From(ileft), work.From(iright),
                work.From(irwork), out ierr);
            irows = ihi + 1 - ilo;
            // With vectors, icols extends the block to the last column (n+1-ilo), so the update of
            // A also reaches columns right of ihi.
            if (ilv)
            {
                icols = n + 1 - ilo;
            }
            else
            {
                icols = irows;
            }
            // tau takes irows entries starting at 2n, and scratch for the next calls starts after
            // it. lwork - iwrk is the space those calls may use.
            itau = irwork;
            iwrk = itau + irows;
            // AB works on b's active block from (ilo-1, ilo-1) and leaves scalar factors at
            // work[itau]. The blocked CB below then applies the transpose of that factor from the
            // left to the same block of a.
            AB(irows, icols,
                b.From(ilo - 1, ilo - 1),
                work.From(itau), work.From(iwrk), lwork - iwrk,
                out ierr);
            CB(Mathematics.MatrixOperationSide.Left, Mathematics.TransposeOperation.Transpose,
                irows, icols, irows,
                b.From(ilo - 1, ilo - 1), work.From(itau), a.From(ilo - 1, ilo - 1),
                work.From(iwrk), lwork - iwrk, out ierr);
            // vl is passed to O with 0 and 1. If there is more than one active row, vl then
            // receives b's below-diagonal part of the block through Z. DB then builds the
            // orthogonal factor from those columns and the tau values, in place inside vl.
            if (ilvl)
            {
                O(Mathematics.MatrixTriangle.Both, n, n, 0.0F, 1.00F, vl);
                if (irows > 1)
                {
                    Z(Mathematics.MatrixTriangle.Lower, irows - 1, irows - 1,
                                b.From(ilo, ilo - 1),
                                vl.From(ilo, ilo - 1));
                }
                DB(irows, irows, irows,
                vl.From(ilo - 1, ilo - 1), work.From(itau),
                work.From(iwrk), lwork - iwrk, out ierr);
            }
            if (ilvr)
            {
                // vr gets only the O call, as there is no factor from B to start it from.
                O(Mathematics.MatrixTriangle.Both, n, n, 0.0F, 1.00F, vr);
            }
            // With vectors, the rotation-based CB runs on the full n by n pair with ilo and ihi,
            // accumulating into vl and vr; jobvl and jobvr can only be 'N' or 'V' here. Without
            // vectors it runs on the irows block alone, with ilo 1 and ihi irows.
            if (ilv)
            {
                CB(jobvl, jobvr, n, ilo, ihi,
                   a, b, vl, vr, out ierr);
            }
            else
            {
                CB('N', 'N', irows,
                1, irows,
                a.From(ilo - 1, ilo - 1), b.From(ilo - 1, ilo - 1), vl, vr, out ierr);
            }
            // The tau area is no longer needed, so scratch restarts at itau.
            iwrk = itau;
            if (ilv)
            {
                chtemp = 'S';
            }
            else
            {
                chtemp = 'E';
            }
            // chtemp is 'S' when any vectors are wanted and 'E' otherwise. This call fills alphar,
            // alphai and beta.
            O(chtemp, jobvl, jobvr, n,
                   ilo, ihi, a, b, alphar, alphai, beta, vl, vr,
                   work.From(iwrk), lwork - iwrk, out ierr);
            // ierr maps onto info as follows. 1..n is kept, n+1..2n is shifted down by n, and any
            // other nonzero value becomes n+1. In each of these cases the vector steps are
            // skipped, but the eigenvalue rescaling below still runs.
            if (ierr != 0)
            {
                if (ierr > 0 && ierr <= n)
                {
                    info = ierr;
                }
                else if (ierr > n && ierr <= 2 * n)
                {
                    info = ierr - n;
                }
                else
                {
                    info = n + 1;
                }
            }
            else if (ilv)
            {
                // chtemp picks the side for the vector call: 'B' for both, 'L' for left only, 'R'
                // for right only. A failure of that call sets info to n+2.
                if (ilvl)
                {
                    if (ilvr)
                    {
                        chtemp = 'B';
                    }
                    else
                    {
                        chtemp = 'L';
                    }
                }
                else
                {
                    chtemp = 'R';
                }
                O(Mathematics.LinearAlgebra.Implementation.ManagedLapack.DecodeMatrixOperationSide(chtemp), 'B', ldumma, n,
                   a, b, vl, vr, n,
                    out inCount, work.From(iwrk), out ierr);
                if (ierr != 0)
                {
                    info = n + 2;
                }
                else
                {
                    if (ilvl)
                    {
                        // vl goes back through O with the ileft and iright data saved earlier,
                        // before normalization.
                        O('P', Mathematics.MatrixOperationSide.Left, n, ilo, ihi,
                           work.From(ileft), work.From(iright), n, vl, out ierr);
                        // A column with alphai = 0 is divided by its largest absolute entry. For
                        // alphai > 0, columns jc and jc+1 are divided together by the largest
                        // |vl[r,jc]| + |vl[r,jc+1]|; a row (3, -4), for example, gives 7 and a
                        // scale of 1/7. Columns with negative alphai are skipped here, since a
                        // positive alphai already scales column jc+1.
                        for (jc = 0; jc < n; ++jc)
                        {
                            Extreme.Collections.Array1D<float> vl_colA = vl.Column(jc);
                            if (alphai[jc] < 0.0F)
                            {
                                continue;
                            }
                            temp = 0.0F;
                            if (alphai[jc] == 0.0F)
                            {
                                for (jr = 0; jr < n; ++jr)
                                {
                                    temp = Math.Max(temp, Math.Abs(vl_colA[jr]));
                                }
                            }
                            else
                            {
                                for (jr = 0; jr < n; ++jr)
                                {
                                    temp = Math.Max(temp, Math.Abs(vl_colA[jr])
                                             + Math.Abs(vl[jr, jc + 1]));
                                }
                            }
                            // A column whose measure is below smlnum is left unscaled rather than
                            // divided by so small a value.
                            if (temp < smlnum)
                            {
                                continue;
                            }
                            temp = 1.0F / temp;
                            if (alphai[jc] == 0.0F)
                            {
                                ETB.O(n, temp, vl_colA);
                                jr = n;
                            }
                            else
                            {
                                for (jr = 0; jr < n; ++jr)
                                {
                                    vl_colA[jr] *= temp;
                                    vl[jr, jc + 1] *= temp;
                                }
                            }
                        }
                    }
                    if (ilvr)
                    {
                        // vr takes the same back-transformation and normalization, using the right
                        // side.
                        O('P', Mathematics.MatrixOperationSide.Right, n,
                           ilo, ihi, work.From(ileft), work.From(iright), n, vr,
                             out ierr);
                        for (jc = 0; jc < n; ++jc)
                        {
                            Extreme.Collections.Array1D<float> vr_colA = vr.Column(jc);
                            if (alphai[jc] < 0.0F)
                            {
                                continue;
                            }
                            temp = 0.0F;
                            if (alphai[jc] == 0.0F)
                            {
                                for (jr = 0; jr < n; ++jr)
                                {
                                    temp = Math.Max(temp, Math.Abs(vr_colA[jr]));
                                }
                            }
                            else
                            {
                                for (jr = 0; jr < n; ++jr)
                                {
                                    temp = Math.Max(temp, Math.Abs(vr_colA[jr])
                                             + Math.Abs(vr[jr, jc + 1]));
                                }
                            }
                            if (temp < smlnum)
                            {
                                continue;
                            }
                            temp = 1.0F / temp;
                            if (alphai[jc] == 0.0F)
                            {
                                ETB.O(n, temp, vr_colA);
                                jr = n;
                            }
                            else
                            {
                                for (jr = 0; jr < n; ++jr)
                                {
                                    vr_colA[jr] *= temp;
                                    vr[jr, jc + 1] *= temp;
                                }
                            }
                        }
                    }
                }
            }
            // To reverse the earlier scaling, O receives anrmto and anrm in the opposite order
            // from the first call, with each output vector treated as an n by 1 matrix. a and b
            // themselves stay scaled.
            if (ilascl)
            {
                O('G', 0, 0, anrmto,
                            anrm, n, 1, alphar.AsArray2DFrom(0, n), out ierr);
                O('G', 0, 0, anrmto,
                            anrm, n, 1, alphai.AsArray2DFrom(0, n), out ierr);
            }
            if (ilbscl)
            {
                O('G', 0, 0, bnrmto,
                            bnrm, n, 1, beta.AsArray2DFrom(0, n), out ierr);
            }
            // work[0] is reset to lwkopt because work from index 0 was handed to the calls above.
            work[0] = lwkopt;
        }
        /// <summary>
        /// Applies the orthogonal matrix held as k reflector columns in a, with tau as scalar
        /// factors, or its transpose, to c from the left or right, one reflector at a time.
        /// Requires k ≤ nq, where nq is m on the left and n on the right. work is scratch for O.
        /// </summary>
        public static void DB(
               Extreme.Mathematics.MatrixOperationSide side,
               Extreme.Mathematics.TransposeOperation trans, int m, int n, int k,
               Extreme.Collections.Array2D<float> a, Extreme.Collections.Array1D<float> tau, Extreme.Collections.Array2D<float> c,
               Extreme.Collections.Array1D<float> work,
               out int info)
        {
            info = 0;
            bool left = false;
            bool notran = false;
            int i = 0;
            int i1 = 0;
            int i2 = 0;
            int i3 = 0;
            int ic = 0;
            int jc = 0;
            int mi = 0;
            int ni = 0;
            int nq = 0;
            float aii = 0F;
            int aDim1 = a.LeadingDimension;
            int cDim1 = c.LeadingDimension;
            info = 0;
            left = side == Mathematics.MatrixOperationSide.Left;
            notran = trans == Mathematics.TransposeOperation.NonTranspose;
            if (left)
            {
                nq = m;
            }
            else
            {
                nq = n;
            }
            if (!left && side != Mathematics.MatrixOperationSide.Right)
            {
                info = -1;
            }
            else if (!notran && trans != Mathematics.TransposeOperation.Transpose)
            {
                info = -2;
            }
            else if (m < 0)
            {
                info = -3;
            }
            else if (n < 0)
            {
                info = -4;
            }
            else if (k < 0 || k > nq)
            {
                info = -5;
            }
            else if (aDim1 < Math.Max(1, nq))
            {
                info = -7;
            }
            else if (cDim1 < Math.Max(1, m))
            {
                info = -10;
            }
            if (info != 0)
            {
                ManagedLapack.ReportError("SORM2R", -info);
                return;
            }
            if (m == 0 || n == 0 || k == 0)
            {
                return;
            }
            // Left with transpose, or right without, runs i = 0..k-1; the other two cases run k-1
            // down to 0. For example, k = 3 gives 0,1,2 or 2,1,0.
            if ((left && !notran) || (!left && notran))
            {
                i1 = 1;
                i2 = k;
                i3 = 1;
            }
            else
            {
                i1 = k;
                i2 = 1;
                i3 = -1;
            }
            // On the left each step spans all n columns of c, and the rows shrink to m-i starting
            // at row i. On the right the rows stay at m and the columns shrink instead.
            if (left)
            {
                ni = n;
                jc = 0;
            }
            else
            {
                mi = m;
                ic = 0;
            }
            i = i1 - 1;
            while (i3 > 0 ? i <= i2 - 1 : i >= i2 - 1)
            {
                if (left)
                {
                    mi = m - i;
                    ic = i;
                }
                else
                {
                    ni = n - i;
                    jc = i;
                }
                // a[i,i] holds 1 only during the O call, so the column from row i serves as the
                // reflector vector. The saved value is then restored, leaving a unchanged on
                // return.
                aii = a[i, i];
                a[i, i] = 1.0F;
                O(side, mi, ni, a.ColumnFrom(i, i), tau[i], c.From(ic, jc), work);
                a[i, i] = aii;
                i += i3;
            }
        }
        /// <summary>
        /// Blocked form of the DB above, adding lwork. Reflectors are applied nb at a time through
        /// O('F','C',…) and Z, with block data kept in work after the first nw·nb entries. lwork =
        /// -1 returns lwkopt in work[0]. Falls back to DB when blocks are too small, too large or
        /// do not fit.
        /// </summary>
        public static void CB(
             Extreme.Mathematics.MatrixOperationSide side,
             Extreme.Mathematics.TransposeOperation trans, int m, int n, int k,
             Extreme.Collections.Array2D<float> a, Extreme.Collections.Array1D<float> tau,
             Extreme.Collections.Array2D<float> c, Extreme.Collections.Array1D<float> work, int lwork,
             out int info)
        {
            info = 0;
            bool left = false;
            bool notran = false;
            bool lquery = false;
            int nb = 0;
            int nbmin = 0;
            int iws = 0;
            int nq = 0;
            int nw = 0;
            int i = 0;
            int i1 = 0;
            int i2 = 0;
            int i3 = 0;
            int ib = 0;
            int ic = 0;
            int iinfo = 0;
            int jc = 0;
            int ldwork = 0;
            int lwkopt = 0;
            int mi = 0;
            int ni = 0;
            int aDim1 = a.LeadingDimension;
            int cDim1 = c.LeadingDimension;
            info = 0;
            left = side == Mathematics.MatrixOperationSide.Left;
            notran = trans == Mathematics.TransposeOperation.NonTranspose;
            lquery = lwork == -1;
            if (left)
            {
                nq = m;
                nw = n;
            }
            else
            {
                nq = n;
                nw = m;
            }
            if (!left && side != Mathematics.MatrixOperationSide.Right)
            {
                info = -1;
            }
            else if (!notran && trans != Mathematics.TransposeOperation.Transpose)
            {
                info = -2;
            }
            else if (m < 0)
            {
                info = -3;
            }
            else if (n < 0)
            {
                info = -4;
            }
            else if (k < 0 || k > nq)
            {
                info = -5;
            }
            else if (aDim1 < Math.Max(1, nq))
            {
                info = -7;
            }
            else if (cDim1 < Math.Max(1, m))
            {
                info = -10;
            }
            else if (lwork < Math.Max(1, nw) && !lquery)
            {
                info = -12;
            }
            if (info == 0)
            {
                // nb is AB's result for this side and transpose code, capped at 64. lwkopt adds
                // 4160 = 64·65, matching the area at offset iws with leading dimension 65. For
                // example, nw = 100 and nb = 32 give 3200 + 4160 = 7360.
                nb = Math.Min(64, AB(1,
                          "SORMQR", (Mathematics.LinearAlgebra.Implementation.ManagedLapack.Encode(side).ToString() + Mathematics.LinearAlgebra.Implementation.ManagedLapack.Encode(trans).ToString()), m, n, k, -1));
                   
                lwkopt = Math.Max(1, nw) * nb + 4160;
                work[0] = lwkopt;
            }
            if (info != 0)
            {
                ManagedLapack.ReportError("SORMQR", -info);
                return;
            }
            else if (lquery)
            {
                return;
            }
            // Empty problems set work[0] to 1 and leave c unchanged.
            if (m == 0 || n == 0 || k == 0)
            {
                work[0] = 1.0F;
                return;
            }
            nbmin = 2;
            ldwork = nw;
            // Below the optimal lwork, nb is cut to what fits: nw = 100 and lwork = 5160 give nb =
            // 10. nbmin comes from AB with a floor of 2.
            if (nb > 1 && nb < k && lwork < nw * nb + 4160)
            {
                nb = (lwork - 4160) / ldwork;
                nbmin = Math.Max(2, AB(2,
                       "SORMQR", (Mathematics.LinearAlgebra.Implementation.ManagedLapack.Encode(side).ToString() + Mathematics.LinearAlgebra.Implementation.ManagedLapack.Encode(trans).ToString()), m, n, k, -1));
            }
            // If nb is below nbmin, or one block would cover all k reflectors, the unblocked DB
            // does all the work.
            if (nb < nbmin || nb >= k)
            {
                DB(side, trans, m, n, k, a, tau, c, work, out iinfo);
            }
            else
            {
                // iws = nw·nb is where the block area starts. work[0..iws) is the scratch passed
                // to Z with leading dimension ldwork = nw.
                iws = nw * nb;
                // Block order follows DB: forward through 0, nb, 2nb…, or backward from the last
                // block start (k-1)/nb·nb. For example, k = 10 and nb = 4 give 0,4,8 or 8,4,0.
                if ((left && !notran) || (!left && notran))
                {
                    i1 = 1;
                    i2 = k;
                    i3 = nb;
                }
                else
                {
                    i1 = (k - 1) / nb * nb + 1;
                    i2 = 1;
                    i3 = -nb;
                }
                if (left)
                {
                    ni = n;
                    jc = 0;
                }
                else
                {
                    mi = m;
                    ic = 0;
                }
                i = i1 - 1;
                while (i3 > 0 ? i <= i2 - 1 : i >= i2 - 1)
                {
                    // ib is nb except for the last block; k = 10 and i = 8 give ib = 2. O uses
                    // nq-i rows of the block's columns and tau from i.
                    ib = Math.Min(nb, k - i + 1 - 1); 
                    O('F', 'C', nq - i, ib, a.From(i, i), tau.From(i),
                                work.AsArray2DFrom(iws, 65));
                    if (left)
                    {
                        mi = m - i;
                        ic = i;
                    }
                    else
                    {
                        ni = n - i;
                        jc = i;
                    }
                    // Z receives c from (ic, jc), shrinking the same way as in DB.
                    Z(side, trans, 'F',
                                'C', mi, ni, ib,
                                a.From(i, i), work.AsArray2DFrom(iws, 65),
                                c.From(ic, jc), work.AsArray2DFrom(0,
                                          ldwork));
                    i += i3;
                }
            }
            work[0] = lwkopt;
        }
        /// <summary>
        /// Applies, from the left or right, a factor whose nh = ihi - ilo reflectors start at
        /// a(ilo, ilo-1), with tau from ilo-1. Only rows (left) or columns (right) ilo..ihi-1
        /// (0-based) of c are touched; ilo=2, ihi=5, for example, gives nh = 3 and rows 2..4.
        /// </summary>
        public static void EB(Extreme.Mathematics.MatrixOperationSide side,
               Extreme.Mathematics.TransposeOperation trans, int m, int n, int ilo, int ihi,
               Extreme.Collections.Array2D<float> a, Extreme.Collections.Array1D<float> tau,
               Extreme.Collections.Array2D<float> c, Extreme.Collections.Array1D<float> work, int lwork,
               out int info)
        {
            info = 0;
            bool left = false;
            bool lquery = false;
            int i1 = 0;
            int i2 = 0;
            int iinfo = 0;
            int lwkopt = 0;
            int mi = 0;
            int nh = 0;
            int nb = 0;
            int ni = 0;
            int nq = 0;
            int nw = 0;
            int aDim1 = a.LeadingDimension;
            int cDim1 = c.LeadingDimension;
            info = 0;
            nh = ihi - ilo;
            left = side == Mathematics.MatrixOperationSide.Left;
            lquery = lwork == -1;
            if (left)
            {
                nq = m;
                nw = n;
            }
            else
            {
                nq = n;
                nw = m;
            }
            if (!left && side != Mathematics.MatrixOperationSide.Right)
            {
                info = -1;
            }
            else if (trans != Mathematics.TransposeOperation.NonTranspose &&
                     trans !=
                     Mathematics.TransposeOperation.Transpose)
            {
                info = -2;
            }
            else if (m < 0)
            {
                info = -3;
            }
            else if (n < 0)
            {
                info = -4;
            }
            else if (ilo < 1 || ilo > Math.Max(1, nq))
            {
                info = -5;
            }
            else if (ihi < Math.Min(ilo, nq) || ihi > nq)
            {
                info = -6;
            }
            else if (aDim1 < Math.Max(1, nq))
            {
                info = -8;
            }
            else if (cDim1 < Math.Max(1, m))
            {
                info = -11;
            }
            else if (lwork < Math.Max(1, nw) && !lquery)
            {
                info = -13;
            }
            // nb is taken from AB for the nh-sized problem. lwkopt = max(1,nw)·nb is what work[0]
            // reports, both here and after CB returns, replacing whatever CB wrote.
            if (info == 0)
            {
                if (left)
                {
                    nb = AB(1, "SORMQR", (Mathematics.LinearAlgebra.Implementation.ManagedLapack.Encode(side).ToString() + Mathematics.LinearAlgebra.Implementation.ManagedLapack.Encode(trans).ToString()), nh, n, nh, -1);
                }
                else
                {
                    nb = AB(1, "SORMQR", (Mathematics.LinearAlgebra.Implementation.ManagedLapack.Encode(side).ToString() + Mathematics.LinearAlgebra.Implementation.ManagedLapack.Encode(trans).ToString()), m, nh, nh, -1);
                }
                lwkopt = Math.Max(1, nw) * nb;
                work[0] = lwkopt;
            }
            if (info != 0)
            {
                ManagedLapack.ReportError("SORMHR", -info);
                return;
            }
            else if (lquery)
            {
                return;
            }
            // nh = 0 leaves no reflectors, so work[0] is set to 1 and c is unchanged.
            if (m == 0 || n == 0 || nh == 0)
            {
                work[0] = 1.0F;
                return;
            }
            if (left)
            {
                mi = nh;
                ni = n;
                i1 = ilo;
                i2 = 0;
            }
            else
            {
                mi = m;
                ni = nh;
                i1 = 0;
                i2 = ilo;
            }
            // The blocked CB checks and processes the sub-blocks, receiving the caller's full
            // lwork.
            CB(side, trans, mi,
                   ni, nh, a.From(ilo, ilo - 1), tau.From(ilo - 1),
                    c.From(i1, i2), work, lwork, out iinfo);
            work[0] = lwkopt;
        }
        /// <summary>
        /// Overwrites a's first n columns (m ≥ n ≥ k) with the m by n matrix formed from the k
        /// stored reflectors and tau. It works from the last reflector to the first, each step
        /// applying reflector i to the columns on its right and then forming column i.
        /// </summary>
        public static void DB(int m, int n, int k, Extreme.Collections.Array2D<float> a, Extreme.Collections.Array1D<float> tau,
               Extreme.Collections.Array1D<float> work,
               out int info)
        {
            info = 0;
            int i = 0;
            int j = 0;
            int aDim1 = a.LeadingDimension;
            info = 0;
            if (m < 0)
            {
                info = -1;
            }
            else if (n < 0 || n > m)
            {
                info = -2;
            }
            else if (k < 0 || k > n)
            {
                info = -3;
            }
            else if (aDim1 < Math.Max(1, m))
            {
                info = -5;
            }
            if (info != 0)
            {
                ManagedLapack.ReportError("SORG2R", -info);
                return;
            }
            if (n <= 0)
            {
                return;
            }
            // Columns k..n-1 get ETB.O with zero over all m rows, then a diagonal of 1.
            for (j = k; j < n; ++j)
            {
                Extreme.Collections.Array1D<float> a_colA = a.Column(j);
                ETB.O<float>(m, 0.0F, a_colA);
                a[j, j] = 1.0F;
            }
            // i runs downward, so when reflector i is applied the columns on its right already
            // hold the result of the later reflectors.
            for (i = k - 1; i >= 0; --i)
            {
                Extreme.Collections.Array1D<float> a_colA = a.Column(i);
                // Column n-1 has nothing to its right, so it gets no O call.
                if (i + 1 < n)
                {
                    a[i, i] = 1.0F;
                    O(Mathematics.MatrixOperationSide.Left, m - i, n - i - 1,
                           a.ColumnFrom(i, i), tau[i], a.From(i, i + 1), work);
                }
                // Column i becomes e_i minus tau times v: entries below the diagonal are scaled by
                // -tau[i], and the diagonal becomes 1 - tau[i] for v's unit entry. The i entries
                // above go to ETB.O with zero. For example, tau = 1.5 and v = (1, 2) give -0.5 and
                // -3.
                if (i + 1 < m)
                {
                    Mathematics.CoreImplementations<float>.LinearAlgebra.MultiplyInPlace(m - i - 1, -tau[i], a.ColumnFrom(i + 1, i));
                }
                a[i, i] = 1.0F - tau[i];
                ETB.O<float>(i, 0.0F, a_colA);
            }
        }
        /// <summary>
        /// Blocked form of the generator above. Trailing columns are handled by the unblocked DB,
        /// then earlier reflectors in blocks from last to first. Here the variable lwkopt holds the
        /// block size from AB, and nb holds n times it.
        /// </summary>
        public static void DB(int m, int n, int k, Extreme.Collections.Array2D<float> a, Extreme.Collections.Array1D<float> tau,
               Extreme.Collections.Array1D<float> work, int lwork,
               out int info)
        {
            info = 0;
            bool lquery = false;
            int i = 0;
            int ib = 0;
            int ki = 0;
            int kk = 0;
            int iinfo = 0;
            int j = 0;
            int lwkopt = 0;
            int nb = 0;
            int aDim1 = a.LeadingDimension;
            info = 0;
            // work[0] receives max(1,n) times the AB result before validation, so it is set even
            // on a query or an error.
            lwkopt = AB(1, "SORGQR", " ", m, n, k, -1);
            nb = Math.Max(1, n) * lwkopt;
            work[0] = nb;
            lquery = lwork == -1;
            if (m < 0)
            {
                info = -1;
            }
            else if (n < 0 || n > m)
            {
                info = -2;
            }
            else if (k < 0 || k > n)
            {
                info = -3;
            }
            else if (aDim1 < Math.Max(1, m))
            {
                info = -5;
            }
            else if (lwork < Math.Max(1, n) && !lquery)
            {
                info = -8;
            }
            if (info != 0)
            {
                ManagedLapack.ReportError("SORGQR", -info);
                return;
            }
            else if (lquery)
            {
                return;
            }
            // With n = 0, work[0] is 1 and a is untouched.
            if (n <= 0)
            {
                work[0] = 1.0F;
                return;
            }
            int nbmin = 2;
            int nx = 0;
            int iws = n;
            int ldwork = n;
            // Blocking is tried only when the block size is above 1 and below k. nx, from AB(3,…)
            // with a floor of 0, is the count of trailing columns left to the unblocked DB. If
            // lwork < n·block, the block shrinks to lwork / n; n = 50 and lwork = 400, for
            // example, give 8, with nbmin from AB(2,…) and a floor of 2.
            if (lwkopt > 1 && lwkopt < k)
            {
                nx = Math.Max(0, AB(3, "SORGQR", " ", m, n, k, -1));
                if (nx < k)
                {
                    ldwork = n;
                    iws = ldwork * lwkopt;
                    if (lwork < iws)
                    {
                        lwkopt = lwork / ldwork;
                        nbmin = Math.Max(2, AB(2,
                                   "SORGQR", " ", m, n, k, -1));
                    }
                }
            }
            // ki is the start of the last full block before the nx trailing columns, and kk is its
            // end; k = 10, block 4, nx = 0 give ki = 8 and kk = 10. Columns kk..n-1 have their
            // first kk rows passed to ETB.O with zero, since the unblocked DB sees only rows from
            // kk on.
            if (lwkopt >= nbmin && lwkopt < k && nx < k)
            {
                ki = (k - nx - 1) / lwkopt * lwkopt;
                kk = Math.Min(k, ki + lwkopt);
                for (j = kk; j < n; ++j)
                {
                    Extreme.Collections.Array1D<float> a_colA = a.Column(j);
                    ETB.O<float>(kk, 0.0F, a_colA);
                }
            }
            else
            {
                // Without blocking, kk = 0 and the unblocked DB below handles every column.
                kk = 0;
            }
            // The (m-kk) by (n-kk) trailing part, with its k-kk reflectors, goes to the unblocked
            // DB.
            if (kk < n)
            {
                DB(m - kk, n - kk, k - kk, a.From(kk, kk),
                        tau.From(kk), work, out iinfo);
            }
            if (kk > 0)
            {
                // Blocks run from i = ki down by the block size to 0; the condition reduces to i ≥
                // 0 since the size is positive. In the example above i = 8, 4, 0 with ib = 2, 4,
                // 4.
                for (i = ki; -lwkopt > 0 ? i <= 0 : i >= 0; i -= lwkopt)
                {
                    ib = Math.Min(lwkopt, k - i);
                    // A block with columns to its right first updates them through O('F','C',…)
                    // into work with leading dimension ldwork, then Z with work from ib. The
                    // unblocked DB then builds the block's own columns.
                    if (i + ib < n)
                    {
                        O('F', 'C', m - i, ib, a.From(i,
                                   i), tau.From(i), work.AsArray2DFrom(0, ldwork));
                        Z(Mathematics.MatrixOperationSide.Left, Mathematics.TransposeOperation
                                    .NonTranspose, 'F',
                                    'C', m - i, n - i - ib, ib, a.From(i,
                                              i), work.AsArray2DFrom(0, ldwork), a.From(i,
                                                                           i + ib), work.AsArray2DFrom(ib,
                                                                         ldwork));
                    }
                    DB(m - i, ib, ib, a.From(i, i),
                            tau.From(i), work, out iinfo);
                    // The first i rows of the block's columns are passed to ETB.O with zero.
                    for (j = i; j < i + ib; ++j)
                    {
                        Extreme.Collections.Array1D<float> a_colA = a.Column(j);
                        ETB.O<float>(i, 0.0F, a_colA);
                    }
                }
            }
            // work[0] ends as iws: n by default, or n times the AB block size when nx < k set up
            // blocking.
            work[0] = iws;
        }
        /// <summary>
        /// Builds in a the n by n orthogonal matrix from nh = ihi - ilo reflectors stored below the
        /// subdiagonal in columns ilo-1..ihi-2 (0-based). It first moves the reflector columns one
        /// place right and fills the columns outside ilo..ihi-1. It then hands the nh by nh block
        /// at (ilo, ilo), with tau from ilo-1, to the blocked DB.
        /// </summary>
        public static void EB(int n, int ilo, int ihi, Extreme.Collections.Array2D<float> a,
               Extreme.Collections.Array1D<float> tau, Extreme.Collections.Array1D<float> work, int lwork,
               out int info)
        {
            info = 0;
            bool lquery = false;
            int iinfo = 0;
            int j = 0;
            int lwkopt = 0;
            int nb = 0;
            int nh = 0;
            int aDim1 = a.LeadingDimension;
            info = 0;
            nh = ihi - ilo;
            lquery = lwork == -1;
            if (n < 0)
            {
                info = -1;
            }
            else if (ilo < 1 || ilo > Math.Max(1, n))
            {
                info = -2;
            }
            else if (ihi < Math.Min(ilo, n) || ihi > n)
            {
                info = -3;
            }
            else if (aDim1 < Math.Max(1, n))
            {
                info = -5;
            }
            else if (lwork < Math.Max(1, nh) && !lquery)
            {
                info = -8;
            }
            if (info == 0)
            {
                // lwkopt = max(1, nh) times AB's result. It is stored in work[0] and written again
                // at the end, whatever DB leaves there.
                nb = AB(1, "SORGQR", " ", nh, nh, nh, -1);
                lwkopt = Math.Max(1, nh) * nb;
                work[0] = lwkopt;
            }
            if (info != 0)
            {
                ManagedLapack.ReportError("SORGHR", -info);
                return;
            }
            else if (lquery)
            {
                return;
            }
            if (n == 0)
            {
                work[0] = 1.0F;
                return;
            }
            // j runs from ihi-1 down to ilo, so column j takes rows j+1..ihi-1 from column j-1
            // before that column is itself overwritten. The first j rows and the rows from ihi on
            // go to ETB.O with zero. For example, ilo=1, ihi=4 processes columns 3, 2, 1 in that
            // order.
            for (j = ihi - 1; j >= ilo; --j)
            {
                Extreme.Collections.Array1D<float> a_colA = a.Column(j);
                ETB.O<float>(j, 0.0F, a_colA);
                ETB.O<float>(ihi - j - 1, a.ColumnFrom(j + 1, j - 1),
                      a_colA.From(j + 1));
                ETB.O<float>(n - ihi, 0.0F, a_colA.From(ihi));
            }
            // Columns before ilo and from ihi on get ETB.O with zero over all n rows, then a
            // diagonal of 1.
            for (j = 0; j < ilo; ++j)
            {
                Extreme.Collections.Array1D<float> a_colA = a.Column(j);
                ETB.O<float>(n, 0.0F, a_colA);
                a[j, j] = 1.0F;
            }
            for (j = ihi; j < n; ++j)
            {
                Extreme.Collections.Array1D<float> a_colA = a.Column(j);
                ETB.O<float>(n, 0.0F, a_colA);
                a[j, j] = 1.0F;
            }
            // With nh = 0 there is no DB call; work[0] still receives lwkopt.
            if (nh > 0)
            {
                DB(nh, nh, nh, a.From(ilo, ilo), tau.From(ilo - 1),
                       work, lwork, out iinfo);
            }
            work[0] = lwkopt;
        }
        /// <summary>
        /// Applies k reflectors, or their transpose, to c from the left or right, one at a time.
        /// The unit entry of column i sits at row nq-k+i, near the bottom of a. Left without
        /// transpose, or right with it, runs i = 0..k-1 and the other two cases run k-1..0, the
        /// opposite pairing to DB.
        /// </summary>
        public static void FB(Extreme.Mathematics.MatrixOperationSide side, Extreme.Mathematics.TransposeOperation trans, int m, int n, int k,
                    Extreme.Collections.Array2D<float> a, Extreme.Collections.Array1D<float> tau,
                    Extreme.Collections.Array2D<float> c, Extreme.Collections.Array1D<float> work,
                    out int info)
        {
            info = 0;
            bool left = false;
            bool notran = false;
            int i = 0;
            int i1 = 0;
            int i2 = 0;
            int i3 = 0;
            int mi = 0;
            int ni = 0;
            int nq = 0;
            float aii = 0F;
            int aDim1 = a.LeadingDimension;
            int cDim1 = c.LeadingDimension;
            info = 0;
            left = side == Mathematics.MatrixOperationSide.Left;
            notran = trans == Mathematics.TransposeOperation.NonTranspose;
            if (left)
            {
                nq = m;
            }
            else
            {
                nq = n;
            }
            if (!left && side != Mathematics.MatrixOperationSide.Right)
            {
                info = -1;
            }
            else if (!notran && trans != Mathematics.TransposeOperation.Transpose)
            {
                info = -2;
            }
            else if (m < 0)
            {
                info = -3;
            }
            else if (n < 0)
            {
                info = -4;
            }
            else if (k < 0 || k > nq)
            {
                info = -5;
            }
            else if (aDim1 < Math.Max(1, nq))
            {
                info = -7;
            }
            else if (cDim1 < Math.Max(1, m))
            {
                info = -10;
            }
            if (info != 0)
            {
                ManagedLapack.ReportError("SORM2L", -info);
                return;
            }
            if (m == 0 || n == 0 || k == 0)
            {
                return;
            }
            if ((left && notran) || (!left && !notran))
            {
                i1 = 1;
                i2 = k;
                i3 = 1;
            }
            else
            {
                i1 = k;
                i2 = 1;
                i3 = -1;
            }
            if (left)
            {
                ni = n;
            }
            else
            {
                mi = m;
            }
            i = i1 - 1;
            while (i3 > 0 ? i <= i2 - 1 : i >= i2 - 1)
            {
                // Reflector i reaches the leading nq-k+i+1 rows (left) or columns (right) of c, so
                // the part grows with i; m = 5 and k = 3 on the left give mi = 3, 4, 5. c is
                // always passed from its origin rather than at an offset.
                if (left)
                {
                    mi = m - k + i + 1;
                }
                else
                {
                    ni = n - k + i + 1;
                }
                // The unit entry's row is nq-k+i, so nq = 5, k = 3, i = 0 gives row 2. Its stored
                // value is saved and restored around the O call, leaving a unchanged.
                aii = a[nq - k + i, i];
                a[nq - k + i, i] = 1.0F;
                O(side, mi, ni, a.Column(i), tau[i], c, work);
                a[nq - k + i, i] = aii;
                i += i3;
            }
        }
    }
}
