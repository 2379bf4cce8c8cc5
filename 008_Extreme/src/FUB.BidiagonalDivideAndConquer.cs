/*
 * Computes the singular values, and optionally vectors, of an upper bidiagonal matrix with n rows
 * and n + sqre columns by divide and conquer. The Z taking sqre and smlsiz, and the O taking
 * icompq and smlsiz, are drivers. Each splits the problem into a tree of nodes described by tables
 * in iwork, solves the two small blocks beside every bottom-level node directly, then merges nodes
 * level by level up to the root. In the icompq driver each merge goes through the O that scales
 * the block, calls the deflating O, then the secular-equation Z, which updates the vf and vl
 * vectors carried in work. Every routine sets a negative info for a bad argument, reports it and
 * returns, and stops at the first nonzero info from a subcall.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Resources;

using Extreme;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra.Implementation;


namespace Extreme
{
	internal partial class FUB
	{

        /// <summary>
        /// Top-level driver that keeps full U and VT. d holds the diagonal and e the off-diagonal;
        /// sqre (0 or 1) adds one extra column, so m = n + sqre. For small n it makes a single
        /// direct call; otherwise it builds the node tables, solves each bottom node's left and
        /// right blocks in place inside u and vt, then merges every node with BB from the deepest
        /// level up to the root.
        /// </summary>
        public static void Z(int n, int sqre, Array1D<float> d, Array1D<float> e, Array2D<float> u, Array2D<float> vt, int smlsiz, Array1D<int> iwork, Array1D<float> work, out int info)
        {
            info = 0;


            int i = 0;
            int i1 = 0;
            int ic = 0;
            int idxq = 0;
            int idxqc = 0;
            int im1 = 0;
            int inode = 0;
            int itemp = 0;
            int iwk = 0;
            int j = 0;
            int lf = 0;
            int ll = 0;
            int lvl = 0;
            int m = 0;
            int ncc = 0;
            int nd = 0;
            int ndiml = 0;
            int ndimr = 0;
            int nl = 0;
            int nlf = 0;
            int nlp1 = 0;
            int nlvl = 0;
            int nr = 0;
            int nrf = 0;
            int nrp1 = 0;
            int sqrei = 0;
            float alpha = 0;
            float beta = 0;
            info = 0;
            if (n < 0)
            {
                info = -1;
            }
            else if (sqre < 0 || sqre > 1)
            {
                info = -2;
            }
            // VT must hold m columns, while U only needs n rows, so ldvt is checked against m and
            // ldu against n.
            m = n + sqre;
            int ldu = u.LeadingDimension;
            int ldvt = vt.LeadingDimension;
            if (ldu < n)
            {
                info = -6;
            }
            else if (ldvt < m)
            {
                info = -8;
            }
            else if (smlsiz < 3)
            {
                info = -9;
            }
            if (info != 0)
            {
                ManagedLapack.ReportError("SLASD0", -info);
                return;
            }
            // With n no larger than smlsiz no tree is built, and the whole matrix goes to one call
            // with full U and VT.
            if (n <= smlsiz)
            {
                O(MatrixTriangle.Upper, sqre, n, m, n, 0, d, e, vt, u, u,
                    work, out info);
                return;
            }
            // iwork layout: three node tables of n entries each start at 0, n and 2n; idxq starts
            // at 3n + 1 and scratch for the merges at 4n. For n = 10 this gives ndiml = 10, ndimr
            // = 20, idxq = 31 and iwk = 40.
            inode = 0;
            ndiml = inode + n;
            ndimr = ndiml + n;
            idxq = ndimr + n + 1;
            iwk = idxq + n - 1;
            // After this call, nlvl and nd are used as the level and node counts. Entry i-1 of the
            // inode table is read as node i's 1-based center row, and entries i-1 of ndiml and
            // ndimr as the sizes of its left and right blocks.
            O(n, out nlvl, out nd, iwork.From(inode), iwork.From(ndiml),
            iwork.From(ndimr), smlsiz);
            // The bottom nodes are (nd + 1) / 2 through nd; for nd = 7 that is nodes 4 to 7, whose
            // eight side blocks are solved here.
            int firstNode = (nd + 1) / 2;
            ncc = 0;
            i = firstNode;
            for (; i <= nd; i++)
            {
                i1 = i - 1;
                ic = iwork[inode + i1] - 1;
                nl = iwork[ndiml + i1];
                nlp1 = nl + 1;
                nr = iwork[ndimr + i1];
                nrp1 = nr + 1;
                // The left block ends just before the center row ic and the right block starts
                // just after it. The center row is left out because its d and e entries become
                // alpha and beta at the merge.
                nlf = ic - nl;
                nrf = ic + 1;
                // A left block always has one extra column, the one that couples it to the center
                // row.
                sqrei = 1;
                O(MatrixTriangle.Upper, sqrei, nl, nlp1, nl, ncc,
                    d.From(nlf), e.From(nlf), vt.From(nlf, nlf), u.From(nlf, nlf), u.From(nlf, nlf),
                    work, out info);
                if (info != 0)
                {
                    return;
                }
                // Each block's idxq entries start at idxq + blockstart - 1 and are set to 1..size,
                // the identity order the merge reads for a freshly solved block.
                itemp = idxq + nlf + -1;
                j = 0;
                for (; j < nl; j++)
                {
                    iwork[itemp + j] = j + 1;
                }
                // Only the right block of the last node reaches the matrix's last column, so only
                // it takes the caller's sqre; all others have the coupling column.
                if (i == nd)
                {
                    sqrei = sqre;
                }
                else
                {
                    sqrei = 1;
                }
                // nrp1 is the right block's column count, nr or nr + 1.
                nrp1 = nr + sqrei;
                O(MatrixTriangle.Upper, sqrei, nr, nrp1, nr, ncc,
                    d.From(nrf), e.From(nrf), vt.From(nrf, nrf), u.From(nrf, nrf), u.From(nrf, nrf),
                    work, out info);
                if (info != 0)
                {
                    return;
                }
                itemp = idxq + ic + 1;
                j = 0;
                for (; j < nr; j++)
                {
                    iwork[itemp + j - 1] = j + 1;
                }
            }
            // Merges run bottom-up. Level lvl holds nodes 2^(lvl-1) to 2^lvl - 1, so lvl = 3
            // covers nodes 4 to 7 and lvl = 1 only the root, node 1.
            lvl = nlvl;
            for (; lvl >= 1; lvl--)
            {
                if (lvl == 1)
                {
                    lf = 1;
                    ll = 1;
                }
                else
                {
                    lf = (int)Elementary.Pow(2.0, lvl - 1);
                    ll = 2 * lf - 1;
                }
                i = lf;
                for (; i <= ll; i++)
                {
                    im1 = i - 1;
                    ic = iwork[inode + im1] - 1;
                    nl = iwork[ndiml + im1];
                    nr = iwork[ndimr + im1];
                    nlf = ic - nl;
                    // The rightmost node of a level ends at the matrix's last row, so it is square
                    // only when the whole matrix is; every other merge carries the extra column.
                    if (sqre == 0 && i == ll)
                    {
                        sqrei = sqre;
                    }
                    else
                    {
                        sqrei = 1;
                    }
                    // A node's two children are adjacent from nlf on, so one idxq block starting
                    // at nlf covers both.
                    idxqc = idxq + nlf - 1;
                    // The center row's diagonal and off-diagonal entries are passed to BB by
                    // reference as alpha and beta.
                    alpha = d[ic];
                    beta = e[ic];
                    BB(nl, nr, sqrei, d.From(nlf),
                        ref alpha, ref beta, u.From(nlf, nlf), vt.From(nlf, nlf),
                        iwork.From(idxqc), iwork.From(iwk), work, out info);
                    if (info != 0)
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Deflating merge step. It combines two solved children around the center row into one
        /// problem of n = nl + nr values with a coupling vector z. Values with tiny z, or lying
        /// within tol of a neighbour, are deflated. Kept values end in dsigma and z, and k counts
        /// them plus the center entry. With icompq = 1 it also records each deflating rotation in
        /// givcol and givnum, and the final column order in perm. Entry 0 of d, z, vf and vl is
        /// reserved for the center row; entries 1..n hold the combined values.
        /// </summary>
        public static void O(int icompq, int nl, int nr, int sqre, out int k, Array1D<float> d, Array1D<float> z,
          Array1D<float> zw, Array1D<float> vf, Array1D<float> vfw, Array1D<float> vl,
          Array1D<float> vlw, float alpha, float beta,
          Array1D<float> dsigma,
          Array1D<int> idx, Array1D<int> idxp, Array1D<int> idxq, Array1D<int> perm,
          out int givptr, Array2D<int> givcol, int ldgcol, Array2D<float> givnum, int ldgnum, out float c,
          out float s, out int info)

        {
            k = 0;
            givptr = 0;
            c = 0;
            s = 0;
            info = 0;
            LinearAlgebraOperations<float> blas = CoreImplementations<float>.LinearAlgebra;
            int i = 0;
            int idxi = 0;
            int idxj = 0;
            int idxjp = 0;
            int j = 0;
            int jp = 0;
            int jprev = 0;
            int k2 = 0;
            int m = 0;
            int n = 0;
            int nlp1 = 0;
            int nlp2 = 0;
            float eps = 0;
            float hlftol = 0;
            float tau = 0;
            float tol = 0;
            float z1 = 0;
            info = 0;
            n = nl + nr;
            m = n + sqre;
            if (icompq < 0 || icompq > 1)
            {
                info = -1;
            }
            else if (nl < 1)
            {
                info = -2;
            }
            else if (nr < 1)
            {
                info = -3;
            }
            else if (sqre < 0 || sqre > 1)
            {
                info = -4;
            }
            else if (ldgcol < n + 1)
            {
                info = -22;
            }
            else if (ldgnum < n + 1)
            {
                info = -24;
            }
            if (info != 0)
            {
                ManagedLapack.ReportError("SLASD7", -info);
                return;
            }
            // Despite its name, nlp1 equals nl here; nlp2 - 1 = nl + 1 is the first index of the
            // right block after the shift.
            nlp1 = nl;
            nlp2 = nl + 2;
            if (icompq == 1)
            {
                givptr = 0;
            }
            // The left block's entry at index nl belongs to the center row. It is saved into z1
            // and tau before the shift below overwrites that slot, and tau moves to vf[0].
            z1 = alpha * vl[nlp1];
            vl[nlp1] = 0;
            tau = vf[nlp1];
            // Shifts the left block down one place to free slot 0. It fills z with alpha times the
            // vl entries while clearing vl, and adds 1 to each idxq value so it still points at
            // the same entry.
            i = nl - 1;
            for (; i >= 0; i--)
            {
                z[i + 1] = alpha * vl[i];
                vl[i] = 0;
                vf[i + 1] = vf[i];
                d[i + 1] = d[i];
                idxq[i + 1] = idxq[i] + 1;
            }
            vf[0] = tau;
            // The right block's z entries are beta times vf, cleared as they are taken. The loop
            // runs to m, so the extra column is included when sqre is 1.
            i = nlp2 - 1;
            for (; i <= m; i++)
            {
                z[i] = beta * vf[i];
                vf[i] = 0;
            }
            i = nlp2 - 1;
            // idxq values are 1-based positions. With nl = 3, right-block value 1 becomes 5, the
            // zero-based slot 4 that follows the center slot 0 and the left slots 1 to 3.
            for (; i <= n; i++)
            {
                idxq[i] = idxq[i] + nlp1 + 1;
            }
            // Gathers both children into their own sorted orders so that the next call can
            // interleave them into idx.
            i = 1;
            for (; i <= n; i++)
            {
                dsigma[i] = d[idxq[i] - 1];
                zw[i] = z[idxq[i] - 1];
                vfw[i] = vf[idxq[i] - 1];
                vlw[i] = vl[idxq[i] - 1];
            }
            O(nl, nr, dsigma.From(1),
                1, 1, idx.From(1));
            i = 1;
            for (; i <= n; i++)
            {
                idxi = idx[i];
                d[i] = dsigma[idxi];
                z[i] = zw[idxi];
                vf[i] = vfw[idxi];
                vl[i] = vlw[idxi];
            }
            // tol is 64 * eps times the largest of |alpha|, |beta| and |d[n]|. The z and d
            // comparisons below use this single threshold.
            eps = O("Epsilon");
            tol = Math.Max(Math.Abs(alpha), Math.Abs(beta));
            tol = 64 * eps * Math.Max(Math.Abs(d[n]), tol);
            k = 1;
            k2 = n + 1;
            bool allDeflated = false;
            // Finds the first entry whose z exceeds tol. Deflated entries are stored in idxp from
            // index n down, with k2 counting back from n + 1. If every z is tiny, allDeflated
            // stays set and k stays 1.
            for (j = 1; j <= n; j++)
            {
                if (Math.Abs(z[j]) <= tol)
                {
                    k2--;
                    idxp[k2] = j + 1;
                    if (j == n)
                    {
                        allDeflated = true;
                    }
                    continue;
                }
                jprev = j;
                break;
            }
            if (!allDeflated)
            {
                // Each later entry is handled in one of three ways. A tiny z is deflated. A d
                // within tol of the last kept entry is combined with it by a rotation that zeroes
                // z[jprev], and the rotation is applied to vf and vl before jprev is deflated.
                // Otherwise the previous entry is kept at the front of idxp.
                for (j = jprev + 1; j <= n; j++)
                {
                    if (Math.Abs(z[j]) <= tol)
                    {
                        k2--;
                        idxp[k2] = j + 1;
                    }
                    else if (Math.Abs(d[j] - d[jprev]) <= tol)
                    {
                        s = z[jprev];
                        c = z[j];
                        tau = Z(c, s);
                        z[j] = tau;
                        z[jprev] = 0;
                        c = c / tau;
                        s = -(s / tau);
                        if (icompq == 1)
                        {
                            givptr = givptr + 1;
                            // Recorded columns are mapped back through idx and idxq. Positions up
                            // to nl + 1 are lowered by one to undo the left block's shift, so the
                            // columns refer to the pre-merge layout: left 1..nl, center nl + 1,
                            // right after it.
                            idxjp = idxq[idx[jprev]];
                            idxj = idxq[idx[j]];
                            if (idxjp <= nlp1 + 1)
                            {
                                idxjp--;
                            }
                            if (idxj <= nlp1 + 1)
                            {
                                idxj--;
                            }
                            givcol[givptr - 1, 1] = idxjp;
                            givcol[givptr - 1, 0] = idxj;
                            givnum[givptr - 1, 1] = c;
                            givnum[givptr - 1, 0] = s;
                        }
                        blas.Rotate(1, vf.From(jprev), vf.From(j), c, s);
                        blas.Rotate(1, vl.From(jprev), vl.From(j), c, s);
                        k2--;
                        idxp[k2] = jprev + 1;
                        jprev = j;
                    }
                    else
                    {
                        k = k + 1;
                        zw[k - 1] = z[jprev];
                        dsigma[k - 1] = d[jprev];
                        idxp[k - 1] = jprev + 1;
                        jprev = j;
                    }
                }
                // The last pending jprev is always kept, so k - 1 entries fill zw[1..k-1] and
                // dsigma[1..k-1].
                k = k + 1;
                zw[k - 1] = z[jprev];
                dsigma[k - 1] = d[jprev];
                idxp[k - 1] = jprev + 1;
            }
            // idxp now lists kept entries in 1..k-1 and deflated ones in k..n. This applies that
            // order to d, vf and vl.
            for (j = 1; j <= n; j++)
            {
                jp = idxp[j] - 1;
                dsigma[j] = d[jp];
                vfw[j] = vf[jp];
                vlw[j] = vl[jp];
            }
            // perm gives, for each final position, its pre-merge column, with the same left-block
            // adjustment as the rotation records.
            if (icompq == 1)
            {
                for (j = 1; j <= n; j++)
                {
                    jp = idxp[j] - 1;
                    perm[j] = idxq[idx[jp]];
                    if (perm[j] <= nlp1 + 1)
                    {
                        perm[j] = perm[j] - 1;
                    }
                }
            }
            // Deflated values, from k to n, are final and go straight back into d; the kept ones
            // stay in dsigma for the secular solve.
            blas.Copy(n - k + 1, dsigma.From(k), d.From(k));
            // dsigma[0] is the center row's pole at zero. A first kept value within tol/2 of zero
            // is raised to tol/2.
            dsigma[0] = 0;
            hlftol = tol / 2;
            if (Math.Abs(dsigma[1]) <= hlftol)
            {
                dsigma[1] = hlftol;
            }
            // With an extra column (m > n), z1 and z[m] are merged by a rotation with c = z1 /
            // z[0] and s = -z[m] / z[0], applied to entries m and 0 of vf and vl. If the result is
            // at most tol, the identity rotation is used and z[0] is set to tol.
            if (m > n)
            {
                z[0] = Z(z1, z[m]);
                if (z[0] <= tol)
                {
                    c = 1;
                    s = 0;
                    z[0] = tol;
                }
                else
                {
                    c = z1 / z[0];
                    s = -(z[m] / z[0]);
                }
                blas.Rotate(1, vf.From(m), vf.From(0), c, s);
                blas.Rotate(1, vl.From(m), vl.From(0), c, s);
            }
            else if (Math.Abs(z1) <= tol)
            {
                z[0] = tol;
            }
            else
            {
                z[0] = z1;
            }

            // Copies the kept z values back and replaces vf and vl with their permuted forms over
            // all n entries.
            blas.Copy(k - 1, zw.From(1), z.From(1));
            blas.Copy(n, vfw.From(1), vf.From(1));
            blas.Copy(n, vlw.From(1), vl.From(1));
        }

        /// <summary>
        /// Secular-equation step for k kept values. For each root j it calls O to fill d[j] and the
        /// difl and difr distances, then rebuilds z from the product of all roots. It then forms
        /// each new singular vector from z and the distances, normalizes it, and projects vf and vl
        /// onto it. lddifr must be at least k.
        /// </summary>
        public static void Z(int icompq, int k, Array1D<float> d, Array1D<float> z, Array1D<float> vf,
            Array1D<float> vl, Array1D<float> difl, Array2D<float> difr, Array1D<float> dsigma, Array1D<float> work, out int info)
        {
            info = 0;
            LinearAlgebraOperations<float> blas = CoreImplementations<float>.LinearAlgebra;
            int i = 0;
            int iwk1 = 0;
            int iwk2 = 0;
            int iwk2i = 0;
            int iwk3 = 0;
            int iwk3i = 0;
            int j = 0;
            float diflj = 0;
            float difrj = 0;
            float dj = 0;
            float dsigj = 0;
            float dsigjp = 0;
            float rho = 0;
            float temp = 0;
            int lddifr = difr.LeadingDimension;
            info = 0;
            if (icompq < 0 || icompq > 1)
            {
                info = -1;
            }
            else if (k < 1)
            {
                info = -2;
            }
            else if (lddifr < k)
            {
                info = -9;
            }
            if (info != 0)
            {
                ManagedLapack.ReportError("SLASD8", -info);
                return;
            }
            // With a single value the answer is |z[0]|. When icompq is 1, the distance fields
            // difl[1] and difr[0,1] are set to 1.
            if (k == 1)
            {
                d[0] = Math.Abs(z[0]);
                difl[0] = d[0];
                if (icompq == 1)
                {
                    difl[1] = 1;
                    difr[0, 1] = 1;
                }
                return;
            }
            i = 0;
            for (; i < k; i++)
            {
                dsigma[i] = O(dsigma[i], dsigma[i]) - dsigma[i];
            }
            // work holds three blocks of k entries starting at 0, k and 2k, so it needs at least
            // 3k entries.
            iwk1 = 0;
            iwk2 = iwk1 + k;
            iwk3 = iwk2 + k;
            iwk2i = iwk2;
            iwk3i = iwk3;
            // rho is the norm of z, taken before z goes through O, and squared afterwards.
            rho = blas.TwoNorm(k, z);
            O('G', 0, 0, rho, 1f,
                k, 1, z.AsArray2DFrom(0, k), out info);
            rho *= rho;
            O(MatrixTriangle.UpperAndLower, k, 1, 1f, 1f, work.AsArray2DFrom(iwk3, k));
            j = 0;
            for (; j < k; j++)
            {
                // O writes root j into d[j] and its distances into work[0..k-1] and work[k..2k-1].
                // The signed entries at j and j+1 become difl[j] and difr[j,0].
                O(k, j + 1, dsigma, z, work.From(iwk1), rho, out d.Values[d.GetIndex(j)], work.From(iwk2), out info);
                if (info != 0)
                {
                    return;
                }
                // Builds a running product at work[2k + i] over all roots. Entry i is multiplied
                // by its distance terms and divided by (dsigma[i] - dsigma[j])(dsigma[i] +
                // dsigma[j]) for every root other than its own.
                work[iwk3i + j] = work[iwk3i + j] * work[j] * work[iwk2i + j];
                difl[j] = -work[j];
                difr[j, 0] = -work[j + 1];
                i = 0;
                for (; i < j; i++)
                {
                    work[iwk3i + i] = work[iwk3i + i] * work[i] * work[iwk2i + i] / (dsigma[i] - dsigma[j]) / (dsigma[i] + dsigma[j]);
                }
                i = j + 1;
                for (; i < k; i++)
                {
                    work[iwk3i + i] = work[iwk3i + i] * work[i] * work[iwk2i + i] / (dsigma[i] - dsigma[j]) / (dsigma[i] + dsigma[j]);
                }
            }
            i = 0;
            for (; i < k; i++)
            {
                // Each new z is the square root of its accumulated product, carrying the sign of
                // the old z[i].
                z[i] = Fortran.Sign((float)Math.Sqrt(Math.Abs(work[iwk3i + i])), z[i]);
            }
            j = 0;
            for (; j < k; j++)
            {
                diflj = difl[j];
                dj = d[j];
                dsigj = -dsigma[j];
                // For j = k - 1 the i > j loop runs zero times, so difrj and dsigjp, left over
                // from the previous j, are never read.
                if (j + 1 < k)
                {
                    difrj = -difr[j, 0];
                    dsigjp = -dsigma[j + 1];
                }
                work[j] = -(z[j] / diflj / (dsigma[j] + dj));
                i = 0;
                for (; i < j; i++)
                {
                    work[i] = z[i] / (O(dsigma[i], dsigj) - diflj) / (dsigma[i] + dj);
                }
                i = j + 1;
                for (; i < k; i++)
                {
                    work[i] = z[i] / (O(dsigma[i], dsigjp) + difrj) / (dsigma[i] + dj);
                }
                // temp is the norm of the vector in work[0..k-1]. Dividing the dot products by it
                // gives the new vf[j] and vl[j], and with icompq = 1 it is kept in difr[j,1].
                temp = blas.TwoNorm(k, work);
                work[iwk2i + j] = blas.DotProduct(k, work, vf) / temp;
                work[iwk3i + j] = blas.DotProduct(k, work, vl) / temp;
                if (icompq == 1)
                {
                    difr[j, 1] = temp;
                }
            }
            // The new vf and vl are copied only after the loop, because every j must still project
            // the old vf and vl.
            blas.Copy(k, work.From(iwk2), vf);
            blas.Copy(k, work.From(iwk3), vl);
        }

        /// <summary>
        /// Full merge of one node, used by the icompq driver. It takes the largest of |alpha|,
        /// |beta| and |d| as orgnrm and scales by it. Then it runs the deflating O and the secular
        /// Z, stores the poles when icompq is 1, undoes the scaling and rebuilds idxq over the
        /// merged block for the parent's merge. Here n = nl + nr + 1 counts the center row.
        /// </summary>
        public static void O(int icompq, int nl, int nr, int sqre, Array1D<float> d, Array1D<float> vf, Array1D<float> vl, ref float alpha, ref float beta,
            Array1D<int> idxq, Array1D<int> perm, out int givptr, Array2D<int> givcol, int ldgcol, Array2D<float> givnum, int ldgnum, Array2D<float> poles, Array1D<float> difl,
            Array1D<float> difr, Array1D<float> z, out int k, out float c, out float s, Array1D<float> work,
            Array1D<int> iwork, out int info)
        {
            givptr = 0;
            k = 0;
            c = 0;
            s = 0;
            info = 0;
            LinearAlgebraOperations<float> blas = CoreImplementations<float>.LinearAlgebra;
            int i = 0;
            int idx = 0;
            int idxp = 0;
            int isigma = 0;
            int ivfw = 0;
            int ivlw = 0;
            int iw = 0;
            int m = 0;
            int n = 0;
            int n2 = 0;
            float orgnrm = 0;
            info = 0;
            n = nl + nr + 1;
            m = n + sqre;
            if (icompq < 0 || icompq > 1)
            {
                info = -1;
            }
            else if (nl < 1)
            {
                info = -2;
            }
            else if (nr < 1)
            {
                info = -3;
            }
            else if (sqre < 0 || sqre > 1)
            {
                info = -4;
            }
            else if (ldgcol < n)
            {
                info = -14;
            }
            else if (ldgnum < n)
            {
                info = -16;
            }
            if (info != 0)
            {
                ManagedLapack.ReportError("SLASD6", -info);
                return;
            }
            // work blocks: dsigma at 0 (n entries), z workspace at n, then two blocks of m for vf
            // and vl copies. For nl = 3, nr = 4 and sqre = 1 (n = 8, m = 9) they start at 0, 8, 17
            // and 26. In iwork, idx is at 0 and idxp at 2n.
            isigma = 0;
            iw = isigma + n;
            ivfw = iw + m;
            ivlw = ivfw + m;
            idx = 0;
            idxp = idx + n + 1 + n - 1;
            orgnrm = Math.Max(Math.Abs(alpha), Math.Abs(beta));
            // The center slot of d is zeroed before the maximum is taken, since that row's values
            // arrive as alpha and beta.
            d[nl] = 0;
            i = 0;
            for (; i < n; i++)
            {
                if (Math.Abs(d[i]) > orgnrm)
                {
                    orgnrm = Math.Abs(d[i]);
                }
            }
            O('G', 0, 0, orgnrm, 1f,
                n, 1, d.AsArray2DFrom(0, n), out info);
            // alpha and beta are divided by orgnrm here, while d goes through O with orgnrm and
            // 1f. The call after the merge passes those two arguments the other way round.
            alpha = alpha / orgnrm;
            beta = beta / orgnrm;
            O(icompq, nl, nr, sqre, out k, d, z, work.From(iw), vf, work.From(ivfw), vl, work.From(ivlw),
                alpha, beta, work.From(isigma), iwork.From(idx), iwork.From(idxp), idxq, perm, out givptr, givcol, ldgcol, givnum, ldgnum, out c, out s, out info);
            Z(icompq, k, d, z, vf, vl, difl, difr.AsArray2DFrom(0, ldgnum), work.From(isigma),
                work.From(iw), out info);
            if (info != 0)
            {
                return;
            }
            // poles receive the new values in column 0 and the dsigma poles in column 1.
            if (icompq == 1)
            {
                blas.Copy(k, d, poles.Column(0));
                blas.Copy(k, work.From(isigma), poles.Column(1));
            }
            O('G', 0, 0, 1f,
                orgnrm, n, 1, d.AsArray2DFrom(0, n), out info);
            // The first k entries are the merged values and the other n - k the deflated ones;
            // these two counts feed the idxq rebuild.
            int n1 = k;
            n2 = n - k;
            O(n1, n2, d, 1,
                -1, idxq);
        }

        /// <summary>
        /// Driver that computes the values and, with icompq = 1, keeps the data of every merge
        /// rather than full U and VT. It records per level: columns of perm, difl and z; column
        /// pairs of givcol, givnum, poles and difr; and per-merge entries of k, c, s and givptr.
        /// With icompq = 0 every merge writes to the same slots, and only the values and the vf and
        /// vl vectors in work carry forward.
        /// </summary>
        public static void O(int icompq, int smlsiz, int n, int sqre, Array1D<float> d, Array1D<float> e, Array2D<float> u, Array2D<float> vt, Array1D<int> k,
            Array2D<float> difl, Array2D<float> difr, Array2D<float> z, Array2D<float> poles, Array1D<int> givptr, Array2D<int> givcol, int ldgcol, Array2D<int> perm, Array2D<float> givnum,
            Array1D<float> c, Array1D<float> s, Array1D<float> work, Array1D<int> iwork, out int info)
        {
            info = 0;
            LinearAlgebraOperations<float> blas = CoreImplementations<float>.LinearAlgebra;
            int i = 0;
            int i1 = 0;
            int ic = 0;
            int idxq = 0;
            int idxqi = 0;
            int im1 = 0;
            int inode = 0;
            int itemp = 0;
            int iwk = 0;
            int j = 0;
            int lf = 0;
            int ll = 0;
            int lvl = 0;
            int lvl2 = 0;
            int m = 0;
            int ncc = 0;
            int nd = 0;
            int ndiml = 0;
            int ndimr = 0;
            int nl = 0;
            int nlf = 0;
            int nlp1 = 0;
            int nlvl = 0;
            int nr = 0;
            int nrf = 0;
            int nrp1 = 0;
            int nru = 0;
            int nwork1 = 0;
            int nwork2 = 0;
            int smlszp = 0;
            int sqrei = 0;
            int vf = 0;
            int vfi = 0;
            int vl = 0;
            int vli = 0;
            float alpha = 0;
            float beta = 0;
            int ldu = u.LeadingDimension;
            info = 0;
            if (icompq < 0 || icompq > 1)
            {
                info = -1;
            }
            else if (smlsiz < 3)
            {
                info = -2;
            }
            else if (n < 0)
            {
                info = -3;
            }
            else if (sqre < 0 || sqre > 1)
            {
                info = -4;
            }
            else if (ldu < n + sqre)
            {
                info = -8;
            }
            else if (ldgcol < n)
            {
                info = -17;
            }
            if (info != 0)
            {
                ManagedLapack.ReportError("SLASDA", -info);
                return;
            }
            m = n + sqre;
            // A small matrix is solved directly: with vector counts m and n when icompq is not 0,
            // with zeros when it is.
            if (n <= smlsiz)
            {
                if (icompq != 0)
                {
                    O(MatrixTriangle.Upper, sqre, n, m, n, 0,
                        d, e, vt, u, u, work, out info);
                    return;
                }
                O(MatrixTriangle.Upper, sqre, n, 0,
                    0, 0, d, e, vt, u, u, work, out info);
                return;
            }
            // iwork uses the same layout as the other driver. In work, vf = 1 makes vf + nlf - 1
            // the zero-based start nlf. vl starts m later, the smlszp-square scratch at 2m, and
            // nwork2 after it; for m = 50 and smlsiz = 25 that is vl = 51, nwork1 = 100, nwork2 =
            // 776.
            inode = 0;
            ndiml = inode + n;
            ndimr = ndiml + n;
            idxq = ndimr + n + 1;
            iwk = idxq + n - 1;
            ncc = 0;
            nru = 0;
            smlszp = smlsiz + 1;
            vf = 1;
            vl = vf + m;
            nwork1 = vl + m - 1;
            nwork2 = nwork1 + smlszp * smlszp;
            O(n, out nlvl, out nd, iwork.From
                (inode), iwork.From(ndiml), iwork.From(ndimr), smlsiz);
            i = (nd + 1) / 2;
            for (; i <= nd; i++)
            {
                i1 = i - 1;
                ic = iwork[inode + i1] - 1;
                nl = iwork[ndiml + i1];
                // nlp1 equals nl here, so nlp1 + 1 is the left block's column count.
                nlp1 = nl;
                nr = iwork[ndimr + i1];
                nlf = ic - nl;
                nrf = ic + 1;
                idxqi = idxq + nlf + -2;
                vfi = vf + nlf - 1;
                vli = vl + nlf - 1;
                sqrei = 1;
                if (icompq == 0)
                {
                    // The left block is solved into the smlszp-wide scratch. Its first column and
                    // the column at offset nl * smlszp, the last one, are copied into vf and vl.
                    O(MatrixTriangle.UpperAndLower, nlp1 + 1, nlp1 + 1, 0f, 1f, work.AsArray2DFrom(nwork1, smlszp));
                    O(MatrixTriangle.Upper,
                        sqrei, nl, nlp1 + 1, nru, ncc, d.From(nlf), e.From(nlf), work.AsArray2DFrom(nwork1, smlszp), work.AsArray2DFrom(nwork2, nl), work.AsArray2DFrom(nwork2, nl), work.From(nwork2), out info);
                    itemp = nwork1 + nl * smlszp;
                    blas.Copy(nlp1 + 1, work.From(nwork1), work.From(vfi));
                    blas.Copy(nlp1 + 1, work.From(itemp), work.From(vli));
                }
                else
                {
                    O(MatrixTriangle.UpperAndLower, nl, nl, 0f, 1f, u.From(nlf, 0));
                    O(MatrixTriangle.UpperAndLower, nlp1 + 1, nlp1 + 1, 0f, 1f,
                        vt.From(nlf, 0));
                    O(MatrixTriangle.Upper, sqrei, nl, nlp1 + 1,
                        nl, ncc, d.From(nlf), e.From(nlf), vt.From(nlf, 0), u.From(nlf, 0), u.From(nlf, 0),
                        work.From(nwork1), out info);
                    // vt holds each block's columns starting at row nlf; the block's first and
                    // last columns seed vf and vl.
                    blas.Copy(nlp1 + 1, vt.ColumnFrom(nlf, 0), work.From(vfi));
                    blas.Copy(nlp1 + 1, vt.ColumnFrom(nlf, nlp1), work.From(vli));
                }
                if (info != 0)
                {
                    return;
                }
                j = 0;
                for (; j < nl; j++)
                {
                    // idxqi + j + 1 lands at idxq + nlf - 1 + j, the same idxq positions the other
                    // driver uses.
                    iwork[idxqi + j + 1] = j + 1;
                }
                if (i == nd && sqre == 0)
                {
                    sqrei = 0;
                }
                else
                {
                    sqrei = 1;
                }
                // Advancing by nl + 1 moves idxqi, vfi and vli to the right block, which starts at
                // nrf = nlf + nl + 1.
                idxqi = idxqi + nlp1 + 1;
                vfi = vfi + nlp1 + 1;
                vli = vli + nlp1 + 1;
                // nrp1 + 1 is the right block's column count: nr, or nr + 1 when it has the extra
                // column.
                nrp1 = nr + sqrei - 1;
                if (icompq == 0)
                {
                    O(MatrixTriangle.UpperAndLower, nrp1 + 1, nrp1 + 1, 0f, 1f, work.AsArray2DFrom(nwork1, smlszp));
                    O(MatrixTriangle.Upper,
                        sqrei, nr, nrp1 + 1, nru, ncc, d.From(nrf), e.From(nrf), work.AsArray2DFrom(nwork1, smlszp), work.AsArray2DFrom(nwork2, nr), work.AsArray2DFrom(nwork2, nr), work.From(nwork2), out info);
                    itemp = nwork1 + nrp1 * smlszp;
                    blas.Copy(nrp1 + 1, work.From(nwork1), work.From(vfi));
                    blas.Copy(nrp1 + 1, work.From(itemp), work.From(vli));
                }
                else
                {
                    O(MatrixTriangle.UpperAndLower, nr, nr, 0f, 1f, u.From(nrf, 0));
                    O(MatrixTriangle.UpperAndLower, nrp1 + 1, nrp1 + 1, 0f, 1f,
                        vt.From(nrf, 0));
                    O(MatrixTriangle.Upper, sqrei, nr, nrp1 + 1,
                        nr, ncc, d.From(nrf), e.From(nrf), vt.From(nrf, 0), u.From(nrf, 0), u.From(nrf, 0),
                        work.From(nwork1), out info);
                    blas.Copy(nrp1 + 1, vt.ColumnFrom(nrf, 0), work.From(vfi));
                    blas.Copy(nrp1 + 1, vt.ColumnFrom(nrf, nrp1), work.From(vli));
                }
                if (info != 0)
                {
                    return;
                }
                j = 0;
                for (; j < nr; j++)
                {
                    iwork[idxqi + j + 1] = j + 1;
                }
            }
            // There are 2^nlvl - 1 merges in total, so j counts down from 2^nlvl - 1. With icompq
            // = 1 it is lowered before each merge; for nlvl = 3 the seven merges use slots 6 down
            // to 0, with the root last at 0.
            j = (int)Elementary.Pow(2.0, nlvl) - 1;
            lvl = nlvl - 1;
            for (; lvl >= 0; lvl--)
            {
                Array1D<int> permColumn = perm.Column(lvl);
                Array1D<float> diflColumn = difl.Column(lvl);
                Array1D<float> zColumn = z.Column(lvl);
                // lvl2 = 2 * lvl is the first of the two columns this level uses in givcol,
                // givnum, poles and difr; lvl = 2 uses columns 4 and 5.
                lvl2 = (lvl + 1) * 2 - 2;
                if (lvl + 1 == 1)
                {
                    lf = 1;
                    ll = 1;
                }
                else
                {
                    lf = (int)Elementary.Pow(2.0, lvl);
                    ll = 2 * lf - 1;
                }
                i = lf;
                for (; i <= ll; i++)
                {
                    im1 = i - 1;
                    ic = iwork[inode + im1] - 1;
                    nl = iwork[ndiml + im1];
                    nr = iwork[ndimr + im1];
                    nlf = ic - nl;
                    nrf = ic + 1;
                    // Only the rightmost node of a level ends at the matrix's last row, so only it
                    // takes the caller's sqre.
                    if (i == ll)
                    {
                        sqrei = sqre;
                    }
                    else
                    {
                        sqrei = 1;
                    }
                    vfi = vf + nlf - 1;
                    vli = vl + nlf - 1;
                    idxqi = idxq + nlf - 1;
                    alpha = d[ic];
                    beta = e[ic];
                    // In this branch every merge passes the same storage: the whole of perm, difl,
                    // difr and z, and entry 0 of givptr, k, c and s. Each merge overwrites the
                    // previous one's records. ldu is passed where ldgnum is expected.
                    if (icompq == 0)
                    {
                        O(icompq, nl, nr,
                            sqrei, d.From(nlf), work.From(vfi), work.From(vli), ref alpha, ref beta,
                            iwork.From(idxqi), perm.AsArray1D(), out givptr.Values[givptr.GetIndex(0)],
                            givcol, ldgcol, givnum, ldu, poles, difl.AsArray1D(), difr.AsArray1D(), z.AsArray1D(),
                            out k.Values[k.GetIndex(0)], out c.Values[c.GetIndex(0)], out s.Values[s.GetIndex(0)],
                            work.From(nwork1), iwork.From(iwk), out info);
                    }
                    else
                    {

                        // Lowering j first gives this merge its own slot in k, c, s and givptr,
                        // matching the merge order.
                        j--;
                        O(icompq, nl, nr, sqrei,
                            d.From(nlf), work.From(vfi), work.From(vli), ref alpha, ref beta,
                            iwork.From(idxqi), permColumn.From(nlf), out givptr.Values[givptr.GetIndex(j)],
                            givcol.From(nlf, lvl2), ldgcol, givnum.From(nlf, lvl2), ldu, poles.From(nlf, lvl2),
                            diflColumn.From(nlf), difr.ColumnFrom(nlf, lvl2), zColumn.From(nlf),
                            out k.Values[k.GetIndex(j)], out c.Values[c.GetIndex(j)], out s.Values[s.GetIndex(j)],
                            work.From(nwork1), iwork.From(iwk), out info);
                    }
                    if (info != 0)
                    {
                        return;
                    }
                }
            }
        }
	}
}
