/*
 * Provides single-precision complex dense routines that report errors under the names CGETRI,
 * CGEBAK, CGEBAL, CGEHD2, CGEHRD and CGEEV. They rebuild a matrix in place from triangular data
 * and pivots, balance a matrix by row and column interchanges and power-of-two scalings, apply
 * that balancing back to the rows of a set of vectors, and reduce a matrix column by column or in
 * panels. A driver ties these to compute values w and optional left and right vectors. The
 * driver's path runs through optional norm scaling of a, balancing into rwork, the blocked
 * reduction with tau at the front of work, further helper steps, back-transformation with the
 * balancing data, column normalization, and finally scaling w back. Every routine checks its
 * arguments first, sets a negative info and reports it; those taking workLength treat -1 as a size
 * query that only writes the suggested length into work[0].
 */
using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme
{
    internal partial class FUB
    {
        /// <summary>
        /// Rebuilds the n×n matrix a in place from its upper-triangular data, its strictly lower
        /// entries and the 1-based column interchanges in pivots. work needs max(1,n) entries, or
        /// workLength is -1 for a size query. Z handles the upper triangle first; then columns are
        /// finished from right to left, one at a time or in panels of blockSize; finally the
        /// interchanges are applied to columns in reverse index order. On return work[0] holds the
        /// length the chosen path needed.
        /// </summary>
        public static void O(int n, Array2D<Complex<float>> a, Array1D<int> pivots, Array1D<Complex<float>> work,
                            int workLength, out int info)
        {
            info = 0;
            LinearAlgebraOperations<float> operations = CoreImplementations<float>.LinearAlgebra;
            Complex<float> zero = Complex<float>.Zero;
            Complex<float> one = Complex<float>.One;
            bool workspaceQuery = false;
            int i;
            int workNeeded = 0;
            int j = 0;
            int blockWidth = 0;
            int jj = 0;
            int pivot;
            int ldwork = 0;
            int optimalWork = 0;
            int blockSize = 0;
            int minBlockSize = 0;
            int lda = a.LeadingDimension;
            info = 0;

            // The block size comes from AB for the name CGETRI. The suggested length n*blockSize
            // is written into work[0] before validation so that a size query can return it.
            // Example: n = 100 and blockSize = 32 give 3200.
            blockSize = AB(1, "CGETRI", " ", n, -1, -1, -1);
            optimalWork = n * blockSize;
            work[0] = new Complex<float>(optimalWork);
            workspaceQuery = workLength == -1;

            // Checks are nested, so only the first failing one sets info; a size query skips the
            // workLength check.
            if (n < 0)
            {
                info = -1;
            }
            else
            {
                if (lda < System.Math.Max(1, n))
                {
                    info = -3;
                }
                else
                {
                    if (workLength < System.Math.Max(1, n) && (workspaceQuery == false))
                    {
                        info = -6;
                    }
                }
            }

            // A nonzero code is negated for ManagedLapack.ReportError, and a is left untouched.
            if (info != 0)
            {
                ManagedLapack.ReportError("CGETRI", -info);
                return;
            }

            if (workspaceQuery)
            {
                return;
            }

            // An empty matrix needs no work; work[0] keeps the suggested size written above.
            if (n == 0)
            {
                return;
            }

            // Z works on the upper triangle of a first; every later step reads the columns it
            // leaves behind.
            Z(MatrixTriangle.Upper, MatrixDiagonal.NonUnitDiagonal, n, a, out info);

            // A positive info from Z is returned as is, and the remaining steps are skipped.
            if (info > 0)
            {
                return;
            }

            minBlockSize = 2;
            ldwork = n;

            // The panel path needs n*blockSize entries of work, one n-long column per panel
            // column. If workLength is short, blockSize shrinks to workLength / n, and AB supplies
            // a minimum of at least 2. Example: n = 100, blockSize = 32 and workLength = 1000 give
            // blockSize = 10, which is then compared with that minimum below.
            if (blockSize > 1 && blockSize < n)
            {
                workNeeded = System.Math.Max(ldwork * blockSize, 1);

                if (workLength < workNeeded)
                {
                    blockSize = workLength / ldwork;
                    minBlockSize = System.Math.Max(2, AB(2, "CGETRI", " ", n, -1, -1, -1));
                }
            }
            else
            {
                workNeeded = n;
            }

            // Columns are done one at a time when the block is below the minimum or covers the
            // whole matrix. They run from last to first because column j is updated from columns
            // j+1..n-1, which must already be final.
            if (blockSize < minBlockSize || blockSize >= n)
            {
                j = n - 1;
                for (; j >= 0; j--)
                {
                    var column = a.Column(j);
                    // The strictly lower entries of column j are moved into work[j+1..n-1] and
                    // zeroed in a, so the column's lower part starts from zero before the update.
                    i = j + 1;
                    for (; i < n; i++)
                    {
                        work[i] = column[i];
                        column[i] = zero;
                    }

                    // The last column has nothing to its right and gets no update. Any other
                    // column j gets minus the n×(n-j-1) block to its right times the saved work
                    // entries.
                    if (j + 1 < n)
                    {
                        operations.MultiplyAndAddInPlace(TransposeOperation.None, n, n - j - 1, -one,
                                                         a.From(0, j + 1), work.From(j + 1), one, a.Column(j));
                    }
                }
            }
            else
            {
                // j starts at the first column of the last panel, which may be narrower than
                // blockSize. Example: n = 10 and blockSize = 4 give j = 8 (width 2), then 4 and 0
                // (width 4 each), and the loop ends at j = -4. Because blockSize is at least 2
                // here, the condition reduces to j >= 0.
                j = (n - 1) / blockSize * blockSize + 1 - 1;
                while (-blockSize > 0 ? j <= 0 : j >= 0)
                {
                    blockWidth = System.Math.Min(blockSize, n - j);
                    jj = j;
                    // Each panel column's strictly lower entries are stored in work with leading
                    // dimension ldwork = n and zeroed in a. Entry (i, jj) lands at i + (jj - j)*n.
                    for (; jj < j + blockWidth; jj++)
                    {
                        var column = a.Column(jj);
                        i = jj + 1;
                        for (; i < n; i++)
                        {
                            work[i + (jj - j) * ldwork] = column[i];
                            column[i] = zero;
                        }
                    }

                    // The finished columns to the right of the panel, times the saved lower
                    // entries, are subtracted from the panel columns; the last panel has none and
                    // skips this.
                    if (j + blockWidth < n)
                    {
                        operations.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, n,
                                                         blockWidth, n - j - blockWidth, -one,
                                                         a.From(0, j + blockWidth),
                                                         work.AsArray2DFrom(j + blockWidth, ldwork), one,
                                                         a.From(0, j));
                    }

                    // The panel is then solved from the right against the lower triangle kept in
                    // work, with a unit diagonal, so the work entries on and above the diagonal,
                    // which this loop never writes, are not used.
                    operations.TriangularSolveInPlace(MatrixOperationSide.Right, MatrixTriangle.Lower,
                                                      TransposeOperation.None, MatrixDiagonal.UnitDiagonal, n,
                                                      blockWidth, one, work.AsArray2DFrom(j, ldwork), a.From(0, j));
                    j -= blockSize;
                }
            }

            // pivots are 1-based, and entry j names the column to swap with column j. Swaps run
            // from index n-2 down to 0, so the entry for the last column is not read.
            j = n - 2;
            for (; j >= 0; j--)
            {
                pivot = pivots[j] - 1;
                if (pivot != j)
                {
                    operations.Swap(n, a.Column(j), a.Column(pivot));
                }
            }

            // work[0] reports n for the column path, or n times the block size from AB as computed
            // before any shrinking when the panel test passed.
            work[0] = new Complex<float>(workNeeded);
        }

        /// <summary>
        /// Applies the scalings and interchanges that the balancing overload stored in scale to the
        /// m columns of v, which has n rows. job selects nothing ('N'), interchanges ('P'), scaling
        /// ('S') or both ('B'). side picks right vectors, whose rows are multiplied by scale, or
        /// left vectors, whose rows are divided by it. ilo and ihi are the 1-based bounds returned
        /// together with scale.
        /// </summary>
        public static void O(char job, MatrixOperationSide side, int n, int ilo, int ihi, Array1D<float> scale, int m,
                            Array2D<Complex<float>> v, out int info)
        {
            info = 0;
            LinearAlgebraOperations<float> operations = CoreImplementations<float>.LinearAlgebra;
            bool leftVectors;
            bool rightVectors;
            int i = 0;
            int ii = 0;
            int k = 0;
            float factor = 0f;
            int ldv = v.LeadingDimension;

            rightVectors = side == MatrixOperationSide.Right;
            leftVectors = side == MatrixOperationSide.Left;
            info = 0;

            // The nested checks give only the first failing argument a code; a job other than N,
            // P, S or B gets -1.
            if (job == 'N' || job == 'P' || job == 'S' || job == 'B')
            {
                if (rightVectors == false && leftVectors == false)
                {
                    info = -2;
                }
                else
                {
                    if (n < 0)
                    {
                        info = -3;
                    }
                    else
                    {
                        if (ilo < 1 || ilo > System.Math.Max(1, n))
                        {
                            info = -4;
                        }
                        else
                        {
                            if (ihi < System.Math.Min(ilo, n) || ihi > n)
                            {
                                info = -5;
                            }
                            else
                            {
                                if (m < 0)
                                {
                                    info = -7;
                                }
                                else
                                {
                                    if (ldv < System.Math.Max(1, n))
                                    {
                                        info = -9;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                info = -1;
            }

            if (info != 0)
            {
                ManagedLapack.ReportError("CGEBAK", -info);
                return;
            }

            // An empty v or job 'N' leaves v unchanged.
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

            // Scaling is undone before interchanges, the reverse of the order in which the
            // balancing overload applies them. Only rows ilo-1..ihi-1 carry factors, and when ilo
            // == ihi that range is a single row, which is skipped.
            if (ilo != ihi)
            {
                if (job == 'S' || job == 'B')
                {
                    if (rightVectors)
                    {
                        i = ilo - 1;
                        for (; i < ihi; i++)
                        {
                            factor = scale[i];
                            operations.MultiplyInPlace(m, factor, v.Row(i));
                        }
                    }

                    if (leftVectors)
                    {
                        i = ilo - 1;
                        for (; i < ihi; i++)
                        {
                            factor = 1f / scale[i];
                            operations.MultiplyInPlace(m, factor, v.Row(i));
                        }
                    }
                }
            }

            // Rows outside ilo-1..ihi-1 hold a 1-based row index in scale rather than a factor.
            // Rows below ilo-1 are visited in decreasing order through i = ilo - ii - 2, then rows
            // from ihi upward in increasing order. Example: ilo = 3 maps ii = 0 to row 1 and ii =
            // 1 to row 0.
            if (job == 'P' || job == 'B')
            {
                if (rightVectors)
                {
                    ii = 0;
                    for (; ii < n; ii++)
                    {
                        i = ii;
                        if (i + 1 < ilo || i >= ihi)
                        {
                            if (i + 1 < ilo)
                            {
                                i = ilo - ii - 2;
                            }

                            // Indices are stored as floats. The cast and the -1 give a 0-based
                            // row, and a row that names itself is not swapped.
                            k = (int)scale[i] - 1;
                            if (k != i)
                            {
                                operations.Swap(m, v.Row(i), v.Row(k));
                            }
                        }
                    }
                }

                // Left vectors get the same interchanges, in the same order, as right vectors.
                if (leftVectors)
                {
                    ii = 0;
                    for (; ii < n; ii++)
                    {
                        i = ii;
                        if (i + 1 < ilo || i >= ihi)
                        {
                            if (i + 1 < ilo)
                            {
                                i = ilo - ii - 2;
                            }

                            k = (int)scale[i] - 1;
                            if (k != i)
                            {
                                operations.Swap(m, v.Row(i), v.Row(k));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Balances the n×n matrix a in place. It first uses symmetric interchanges to move rows
        /// that have no off-diagonal nonzeros in the active columns to the bottom, and columns with
        /// none in the active rows to the left. It then scales each remaining row and column by a
        /// power of two until their norms are close. scale receives, per position, either the
        /// 1-based index swapped into it or the factor; ilo and ihi return the 1-based bounds of
        /// the remaining block. job 'N' does neither step, 'P' only swaps, 'S' only scales and 'B'
        /// does both.
        /// </summary>
        public static void O(char job, int n, Array2D<Complex<float>> a, out int ilo, out int ihi, Array1D<float> scale,
                            out int info)
        {
            ilo = 0;
            ihi = 0;
            info = 0;
            LinearAlgebraOperations<float> operations = CoreImplementations<float>.LinearAlgebra;
            bool noConvergence;
            bool found;
            int i = 0;
            int ica = 0;
            int ira = 0;
            int j = 0;
            int low = 0;
            int high = 0;
            int m = 0;
            float c = 0f;
            float ca = 0f;
            float f = 0f;
            float g = 0f;
            float r = 0f;
            float ra = 0f;
            float sum = 0f;
            float sfmax1 = 0f;
            float sfmax2 = 0f;
            float sfmin1 = 0f;
            float sfmin2 = 0f;
            int lda = a.LeadingDimension;
            info = 0;

            if (job == 'N' || job == 'P' || job == 'S' || job == 'B')
            {
                if (n < 0)
                {
                    info = -2;
                }
                else
                {
                    if (lda < System.Math.Max(1, n))
                    {
                        info = -4;
                    }
                }
            }
            else
            {
                info = -1;
            }

            if (info != 0)
            {
                ManagedLapack.ReportError("CGEBAL", -info);
                return;
            }

            // low is the first active row and column and high is one past the last. They start out
            // covering the whole matrix and shrink as rows and columns are set aside.
            low = 0;
            high = n;
            if (n != 0)
            {
                if (job == 'N')
                {
                    ETB.O<float>(n, 1f, scale);
                }
                else
                {
                    if (job != 'S')
                    {
                        found = true;
                        // Each pass scans rows from high-1 down and takes the first whose entries
                        // in columns 0..high-1, diagonal aside, are all zero. That row and its
                        // column are swapped with position high-1, its 1-based index goes into
                        // scale[high-1], and high drops by one. Passes repeat until none is found.
                        while (found)
                        {
                            found = false;
                            j = high - 1;
                            for (; j >= 0; j--)
                            {
                                var row = a.Row(j);
                                bool hasOffDiagonal = false;
                                i = 0;
                                for (; i < high; i++)
                                {
                                    // Both parts are tested, so an entry with only an imaginary
                                    // component counts as nonzero.
                                    if (i != j && (row[i].Re != 0f || row[i].Im != 0f))
                                    {
                                        hasOffDiagonal = true;
                                        break;
                                    }
                                }

                                if (!hasOffDiagonal)
                                {
                                    m = high - 1;
                                    found = true;
                                    break;
                                }
                            }

                            if (found)
                            {
                                scale[m] = j + 1;
                                if (j != m)
                                {
                                    operations.Swap(high, a.Column(j), a.Column(m));
                                    operations.Swap(n - low, a.RowFrom(j, low), a.RowFrom(m, low));
                                }

                                // When the active block is down to one row, the routine returns at
                                // once with ilo = 1 and ihi = 1, skipping the column search and
                                // the scaling.
                                if (high == 1)
                                {
                                    ilo = low + 1;
                                    ihi = high;
                                    return;
                                }

                                high--;
                            }
                        }

                        found = true;
                        // The second search scans columns from low up and takes the first whose
                        // entries in rows low..high-1, diagonal aside, are all zero. That column
                        // is swapped into position low, its 1-based index goes into scale[low],
                        // and low grows by one.
                        while (found)
                        {
                            found = false;
                            j = low;
                            for (; j < high; j++)
                            {
                                var column = a.Column(j);
                                bool hasOffDiagonal = false;
                                i = low;
                                for (; i < high; i++)
                                {
                                    if (i != j && (column[i].Re != 0f || column[i].Im != 0f))
                                    {
                                        hasOffDiagonal = true;
                                        break;
                                    }
                                }

                                if (!hasOffDiagonal)
                                {
                                    m = low;
                                    found = true;
                                    break;
                                }
                            }

                            if (found)
                            {
                                scale[m] = j + 1;
                                if (j != m)
                                {
                                    operations.Swap(high, a.Column(j), a.Column(m));
                                    operations.Swap(n - low, a.RowFrom(j, low), a.RowFrom(m, low));
                                }

                                low++;
                            }
                        }
                    }

                    ETB.O<float>(high - low, 1f, scale.From(low));
                    // Scaling, for job 'S' or 'B', repeats sweeps over positions low..high-1 until
                    // a sweep changes nothing. The thresholds come from O('S') and O('P'): sfmin2
                    // is twice sfmin1, and sfmax1 and sfmax2 are their reciprocals. They keep f
                    // and the tracked norms away from the ends of the float range.
                    if (job != 'P')
                    {
                        sfmin1 = O('S') / O('P');
                        sfmax1 = 1f / sfmin1;
                        sfmin2 = sfmin1 * 2f;
                        sfmax2 = 1f / sfmin2;
                        do
                        {
                            noConvergence = false;
                            i = low;
                            for (; i < high; i++)
                            {
                                // c and r are the 2-norms of column i and row i within the active
                                // block. ca is the largest magnitude in column i over rows
                                // 0..high-1, and ra is the largest in row i over columns low..n-1.
                                // AbsoluteMaxIndex gives a 0-based offset, so the +1 on ira is
                                // undone by the -1 when indexing.
                                c = operations.TwoNorm(high - low, a.ColumnFrom(low, i));
                                r = operations.TwoNorm(high - low, a.RowFrom(i, low));
                                ica = operations.AbsoluteMaxIndex(high, a.Column(i));
                                ca = Complex<float>.Abs(a[ica, i]);
                                ira = operations.AbsoluteMaxIndex(n - low, a.RowFrom(i, low)) + 1;
                                ra = Complex<float>.Abs(a[i, ira + low - 1]);
                                // A column or row that is zero within the block is left unscaled.
                                if (c != 0f && r != 0f)
                                {
                                    // f doubles while c is below half of r; c and ca double and r,
                                    // g and ra halve alongside, so they track the scaled values.
                                    // Example: c = 1 and r = 16 give g = 8; after two doublings f
                                    // = 4 and c = r = 4, and c >= g = 2 ends the loop. The size
                                    // checks stop growth before any value leaves the thresholds.
                                    g = r / 2f;
                                    f = 1f;
                                    sum = c + r;
                                    while (true)
                                    {
                                        if (c >= g)
                                        {
                                            break;
                                        }

                                        if (System.Math.Max(f, System.Math.Max(c, ca)) >= sfmax2)
                                        {
                                            break;
                                        }

                                        if (System.Math.Min(r, System.Math.Min(g, ra)) <= sfmin2)
                                        {
                                            break;
                                        }

                                        // If O reports true for the sum of the tracked values,
                                        // scaling stops, and code -3 is set and reported.
                                        if (O(c + f + ca + r + g + ra))
                                        {
                                            info = -3;
                                            ManagedLapack.ReportError("CGEBAL", -info);
                                            return;
                                        }

                                        f *= 2f;
                                        c *= 2f;
                                        ca *= 2f;
                                        r /= 2f;
                                        g /= 2f;
                                        ra /= 2f;
                                    }

                                    // The second loop is the mirror case: f halves while half of c
                                    // is still at least r. Since f starts at 1 and only doubles or
                                    // halves, it is always a power of two, so applying it changes
                                    // no significand bits unless the result overflows or
                                    // underflows.
                                    g = c / 2f;
                                    while (true)
                                    {
                                        if (g < r || System.Math.Max(r, ra) >= sfmax2)
                                        {
                                            break;
                                        }

                                        if (System.Math.Min(f, System.Math.Min(c, System.Math.Min(g, ca))) <= sfmin2)
                                        {
                                            break;
                                        }

                                        f /= 2f;
                                        c /= 2f;
                                        g /= 2f;
                                        ca /= 2f;
                                        r *= 2f;
                                        ra *= 2f;
                                    }

                                    // A factor is applied only if it brings c + r below 95% of its
                                    // starting sum. In the example above sum = 17 and c + r = 8,
                                    // so f = 4 is kept. Factors that would push the accumulated
                                    // scale[i] to sfmin1 or below, or to sfmax1 or above, are
                                    // skipped.
                                    if (!(c + r >= 0.95f * sum))
                                    {
                                        if (f < 1f && scale[i] < 1f)
                                        {
                                            if (f * scale[i] <= sfmin1)
                                            {
                                                continue;
                                            }
                                        }

                                        if (f > 1f && scale[i] > 1f)
                                        {
                                            if (scale[i] >= sfmax1 / f)
                                            {
                                                continue;
                                            }
                                        }

                                        g = 1f / f;
                                        scale[i] *= f;
                                        noConvergence = true;
                                        // Row i over columns low..n-1 is divided by f and column i
                                        // over rows 0..high-1 is multiplied by f. Any applied
                                        // factor forces another sweep.
                                        operations.MultiplyInPlace(n - low, g, a.RowFrom(i, low));
                                        operations.MultiplyInPlace(high, f, a.Column(i));
                                    }
                                }
                            }
                        }
                        while (noConvergence);
                    }
                }
            }

            // The bounds are returned 1-based: ilo = low + 1 and ihi = high.
            ilo = low + 1;
            ihi = high;
        }

        /// <summary>
        /// Processes columns ilo-1..ihi-2 of a one at a time. For column i, Z receives the entry
        /// just below the diagonal as alpha, together with the entries from row i+2 down, and
        /// writes tau[i]. Two O overloads then use that column segment and tau[i], conjugated for
        /// the second, on the columns to the right and the rows below. work is passed to them
        /// unchanged.
        /// </summary>
        public static void O(int n, int ilo, int ihi, Array2D<Complex<float>> a, Array1D<Complex<float>> tau,
                            Array1D<Complex<float>> work, out int info)
        {
            info = 0;
            Complex<float> one = Complex<float>.One;
            int i = 0;
            Complex<float> alpha = Complex<float>.Zero;
            int lda = a.LeadingDimension;
            info = 0;
            if (n < 0)
            {
                info = -1;
            }
            else
            {
                if (ilo < 1 || ilo > System.Math.Max(1, n))
                {
                    info = -2;
                }
                else
                {
                    if (ihi < System.Math.Min(ilo, n) || ihi > n)
                    {
                        info = -3;
                    }
                    else
                    {
                        if (lda < System.Math.Max(1, n))
                        {
                            info = -5;
                        }
                    }
                }
            }

            if (info != 0)
            {
                ManagedLapack.ReportError("CGEHD2", -info);
                return;
            }

            i = ilo - 1;
            for (; i <= ihi - 2; i++)
            {
                alpha = a[i + 1, i];
                // The start row min(i+3, n) - 1 is i+2, except at column n-2, where it clamps to
                // n-1 so the view stays in range. The count ihi-i-1 covers rows i+1 through ihi-1,
                // alpha's row included.
                Z(ihi - i - 1, ref alpha, a.ColumnFrom(System.Math.Min(i + 3, n) - 1, i), out tau.Values[tau.GetIndex(i)]);
                // The subdiagonal entry is held at one while the segment from row i+1 is passed to
                // both O calls; afterwards alpha, as updated by Z, is put back.
                a[i + 1, i] = one;
                O(MatrixOperationSide.Right, ihi, ihi - i - 1, a.ColumnFrom(i + 1, i), tau[i],
                  a.From(0, i + 1), work);
                O(MatrixOperationSide.Left, ihi - i - 1, n - i - 1, a.ColumnFrom(i + 1, i), Complex<float>.Conjugate(tau[i]),
                  a.From(i + 1, i + 1), work);
                a[i + 1, i] = alpha;
            }
        }

        /// <summary>
        /// Blocked counterpart of the overload above. Panels of blockSize columns are handled
        /// through helper calls and matrix products, and the columns past the crossover point go to
        /// the unblocked overload. work needs max(1,n) entries; workLength = -1 only reports
        /// n*blockSize + 4160 in work[0].
        /// </summary>
        public static void O(int n, int ilo, int ihi, Array2D<Complex<float>> a, Array1D<Complex<float>> tau,
                            Array1D<Complex<float>> work, int workLength, out int info)
        {
            info = 0;
            LinearAlgebraOperations<float> operations = CoreImplementations<float>.LinearAlgebra;
            Complex<float> zero = Complex<float>.Zero;
            Complex<float> one = Complex<float>.One;
            bool workspaceQuery;
            int i = 0;
            int blockWidth = 0;
            int iinfo = 0;
            int iwt = 0;
            int j = 0;
            int ldwork = 0;
            int optimalWork = 0;
            int blockSize = 0;
            int minBlockSize = 0;
            int nh = 0;
            int crossover = 0;
            Complex<float> ei = Complex<float>.Zero;
            int lda = a.LeadingDimension;
            info = 0;
            workspaceQuery = workLength == -1;
            if (n < 0)
            {
                info = -1;
            }
            else
            {
                if (ilo < 1 || ilo > System.Math.Max(1, n))
                {
                    info = -2;
                }
                else
                {
                    if (ihi < System.Math.Min(ilo, n) || ihi > n)
                    {
                        info = -3;
                    }
                    else
                    {
                        if (lda < System.Math.Max(1, n))
                        {
                            info = -5;
                        }
                        else
                        {
                            if (workLength < System.Math.Max(1, n) && workspaceQuery == false)
                            {
                                info = -8;
                            }
                        }
                    }
                }
            }

            if (info == 0)
            {
                // The block size from AB for CGEHRD is capped at 64. The suggested length adds
                // 4160 to one n-long column per block column.
                blockSize = System.Math.Min(64, AB(1, "CGEHRD", " ", n, ilo, ihi, -1));
                optimalWork = n * blockSize + 4160;
                work[0] = new Complex<float>(optimalWork);
            }

            if (info != 0)
            {
                ManagedLapack.ReportError("CGEHRD", -info);
                return;
            }

            if (workspaceQuery)
            {
                return;
            }

            // The first ilo-1 entries of tau, and the n - max(1,ihi) entries from index
            // max(1,ihi)-1, are passed to ETB.O with zero. Example: n = 6 and ihi = 4 select
            // tau[3] and tau[4].
            ETB.O(ilo - 1, zero, tau);
            ETB.O(n - System.Math.Max(1, ihi), zero, tau.From(System.Math.Max(1, ihi) - 1));
            // nh counts the rows ilo..ihi. With one or none there is nothing to process, and
            // work[0] reports 1.
            nh = ihi - ilo + 1;
            if (nh <= 1)
            {
                work[0] = new Complex<float>(1f);
                return;
            }

            blockSize = System.Math.Min(64, AB(1, "CGEHRD", " ", n, ilo, ihi, -1));
            minBlockSize = 2;
            // Panels are used only when blockSize lies strictly between 1 and nh. crossover comes
            // from AB but is never below blockSize. If work cannot hold n*blockSize + 4160,
            // blockSize is cut to what fits; if even AB's minimum does not fit, it is set to 1,
            // which selects the unblocked path.
            if (blockSize > 1 && blockSize < nh)
            {
                crossover = System.Math.Max(blockSize, AB(3, "CGEHRD", " ", n, ilo, ihi, -1));
                if (crossover < nh && workLength < n * blockSize + 4160)
                {
                    minBlockSize = System.Math.Max(2, AB(2, "CGEHRD", " ", n, ilo, ihi, -1));
                    if (workLength >= n * minBlockSize + 4160)
                    {
                        blockSize = (workLength - 4160) / n;
                    }
                    else
                    {
                        blockSize = 1;
                    }
                }
            }

            ldwork = n;
            // With no usable panel size, i stays at ilo-1 and the unblocked call after the loop
            // handles the whole range.
            if (blockSize < minBlockSize || blockSize >= nh)
            {
                i = ilo - 1;
            }
            else
            {
                // work is split into an n×blockSize area at offset 0, with leading dimension n,
                // and an area from iwt = n*blockSize viewed with leading dimension 65. blockSize
                // is positive here, so the loop runs while i <= ihi - crossover - 2, which leaves
                // at least crossover columns for the unblocked call.
                iwt = n * blockSize;
                i = ilo - 1;
                while (blockSize > 0 ? i <= ihi - crossover - 2 : i >= ihi - crossover - 2)
                {
                    // blockWidth trims a panel to the columns left before ihi-1.
                    blockWidth = System.Math.Min(blockSize, ihi - i - 1);
                    // This O overload is given the panel starting at column i, tau from i and both
                    // work areas; the steps below read those areas.
                    O(ihi, i + 1, blockWidth, a.From(0, i), tau.From(i), work.AsArray2DFrom(iwt, 65),
                      work.AsArray2DFrom(0, ldwork));
                    // The entry at row i+blockWidth in the panel's last column is saved and held
                    // at one for the product, then restored, so its stored value survives.
                    ei = a[i + blockWidth, i + blockWidth - 1];
                    a[i + blockWidth, i + blockWidth - 1] = one;
                    // Columns i+blockWidth..ihi-1, rows 0..ihi-1, get minus the work area at 0
                    // times the conjugate transpose of the panel rows from i+blockWidth.
                    operations.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.ConjugateTranspose, ihi,
                                                     ihi - i - blockWidth, blockWidth,
                                                     -one, work.AsArray2DFrom(0, ldwork), a.From(i + blockWidth, i), one,
                                                     a.From(0, i + blockWidth));
                    a[i + blockWidth, i + blockWidth - 1] = ei;
                    // The top i+1 rows of panel columns i+1..i+blockWidth-1 are updated next. The
                    // work area's first blockWidth-1 columns are multiplied from the right by the
                    // conjugate transpose of the unit-lower triangle at (i+1, i). Result column j
                    // is then subtracted from column i+j+1.
                    operations.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Lower,
                                                         TransposeOperation.ConjugateTranspose, MatrixDiagonal.UnitDiagonal,
                                                         i + 1, blockWidth - 1,
                                                         one, a.From(i + 1, i), work.AsArray2DFrom(0, ldwork));
                    j = 0;
                    for (; j <= blockWidth - 2; j++)
                    {
                        operations.MultiplyAndAddInPlace(i + 1, -one, work.From(ldwork * j), a.Column(i + j + 1));
                    }

                    // The last O overload is given rows i+1 onward (ihi-i-1 of them) of columns
                    // i+blockWidth..n-1, together with the panel and the area at iwt.
                    O(MatrixOperationSide.Left, TransposeOperation.ConjugateTranspose, 'F', 'C', ihi - i - 1,
                      n - i - blockWidth, blockWidth, a.From(i + 1, i), work.AsArray2DFrom(iwt, 65),
                      a.From(i + 1, i + blockWidth), work.AsArray2DFrom(0, ldwork));
                    i += blockSize;
                }
            }

            // The unblocked overload finishes from column i, passed 1-based as i+1, up to ihi; its
            // info is not used. work[0] then reports the suggested length.
            O(n, i + 1, ihi, a, tau, work, out iinfo);
            work[0] = new Complex<float>(optimalWork);
        }

        /// <summary>
        /// Computes the values w of the n×n matrix a and, when jobvl or jobvr is 'V', the matching
        /// left vectors in vl or right vectors in vr; 'N' skips that side. a is overwritten. work
        /// needs at least 2n entries, and workLength -1 asks for the suggested size. rwork holds
        /// the balancing scale in its first n entries, and n more from offset n are used when
        /// vectors are wanted.
        /// </summary>
        public static void O(char jobvl, char jobvr, int n, Array2D<Complex<float>> a, Array1D<Complex<float>> w,
                            Array2D<Complex<float>> vl, Array2D<Complex<float>> vr, Array1D<Complex<float>> work,
                            int workLength, Array1D<float> rwork, out int info)
        {
            info = 0;
            LinearAlgebraOperations<float> operations = CoreImplementations<float>.LinearAlgebra;
            bool workspaceQuery;
            bool scaleA;
            bool wantLeft;
            bool wantRight;
            MatrixOperationSide side = MatrixOperationSide.Left;
            int hsWork = 0;
            int i = 0;
            int ibal = 0;
            int ierr = 0;
            int ihi = 0;
            int ilo = 0;
            int irwork = 0;
            int itau = 0;
            int iwrk = 0;
            int k = 0;
            int trevcWork = 0;
            int maxWork = 0;
            int minWork = 0;
            int nout = 0;
            float anrm = 0f;
            float bignum = 0f;
            float cscale = 0f;
            float eps = 0f;
            float scl = 0f;
            float smlnum = 0f;
            Complex<float> tmp = Complex<float>.Zero;
            Array1D<bool> select = new Array1D<bool>(1);
            Array1D<float> dummy = new Array1D<float>(1);
            int lda = a.LeadingDimension;
            int ldvl = vl.LeadingDimension;
            int ldvr = vr.LeadingDimension;
            info = 0;
            workspaceQuery = workLength == -1;
            wantLeft = jobvl == 'V';
            wantRight = jobvr == 'V';
            // The else-if chain reports only the first bad argument. vl and vr need a leading
            // dimension of at least 1, and of at least n only on a side that is computed.
            if (!wantLeft && jobvl != 'N')
            {
                info = -1;
            }
            else if (!wantRight && jobvr != 'N')
            {
                info = -2;
            }
            else if (n < 0)
            {
                info = -3;
            }
            else if (lda < System.Math.Max(1, n))
            {
                info = -5;
            }
            else if (ldvl < 1 || (wantLeft && ldvl < n))
            {
                info = -8;
            }
            else if (ldvr < 1 || (wantRight && ldvr < n))
            {
                info = -10;
            }

            if (info == 0)
            {
                // The minimum is 2n. maxWork takes the largest of several lengths: n plus n times
                // AB's CGEHRD block size; for a side with vectors, n + (n-1) times AB's CUNGHR
                // value and n plus what a size query of the vector overload of O reports; the AB
                // size query; and the minimum. Each query passes -1 as the length, and its answer
                // is read back from work[0].Re.
                if (n == 0)
                {
                    minWork = 1;
                    maxWork = 1;
                }
                else
                {
                    maxWork = n + n * AB(1, "CGEHRD", " ", n, 1, n, 0);
                    minWork = 2 * n;
                    if (wantLeft)
                    {
                        maxWork = System.Math.Max(maxWork, n + (n - 1) * AB(1, "CUNGHR", " ", n, 1, n, -1));
                        O(MatrixOperationSide.Left, 'B', select, n, a, vl, vr, n, out nout, work, -1, rwork, -1,
                          out ierr);
                        trevcWork = (int)work[0].Re;
                        maxWork = System.Math.Max(maxWork, n + trevcWork);
                        AB('S', 'V', n, 1, n, a, w, vl, work, -1, out info);
                    }
                    else
                    {
                        if (wantRight)
                        {
                            maxWork = System.Math.Max(maxWork, n + (n - 1) * AB(1, "CUNGHR", " ", n, 1, n, -1));
                            O(MatrixOperationSide.Right, 'B', select, n, a, vl, vr, n, out nout, work, -1, rwork, -1,
                              out ierr);
                            trevcWork = (int)work[0].Re;
                            maxWork = System.Math.Max(maxWork, n + trevcWork);
                            AB('S', 'V', n, 1, n, a, w, vr, work, -1, out info);
                        }
                        else
                        {
                            AB('E', 'N', n, 1, n, a, w, vr, work, -1, out info);
                        }
                    }

                    hsWork = (int)work[0].Re;
                    maxWork = System.Math.Max(maxWork, System.Math.Max(hsWork, minWork));
                }

                // work[0] gets the suggested length even for a real call. A real call with fewer
                // than minWork entries (2n, or 1 when n is 0) fails with -12.
                work[0] = new Complex<float>(maxWork);
                if (workLength < minWork && workspaceQuery == false)
                {
                    info = -12;
                }
            }

            if (info != 0)
            {
                ManagedLapack.ReportError("CGEEV ", -info);
                return;
            }

            if (workspaceQuery)
            {
                return;
            }

            if (n == 0)
            {
                return;
            }

            // smlnum ends as the square root of O('S'), after the O(ref, ref) call adjusts the
            // pair, divided by O('P'); bignum is its reciprocal. A nonzero norm of a outside
            // [smlnum, bignum] marks a for scaling to the nearer bound, and cscale keeps that
            // target so w can be scaled back at the end.
            eps = O('P');
            smlnum = O('S');
            bignum = 1f / smlnum;
            O(ref smlnum, ref bignum);
            smlnum = (float)System.Math.Sqrt(smlnum) / eps;
            bignum = 1f / smlnum;
            anrm = O(MatrixNorm.Supremum, n, n, a, dummy);
            scaleA = false;
            if (anrm > 0f && anrm < smlnum)
            {
                scaleA = true;
                cscale = smlnum;
            }
            else
            {
                if (anrm > bignum)
                {
                    scaleA = true;
                    cscale = bignum;
                }
            }

            if (scaleA)
            {
                // a is rescaled from anrm to cscale; the matching call near the end swaps the two
                // values.
                O('G', 0, 0, anrm, cscale, n, n, a, out ierr);
            }

            // Balancing with 'B' writes its scale into rwork from ibal = 0 and returns ilo and
            // ihi, which every later step receives. tau then occupies work[0..n-1], and the
            // reduction gets the rest of work from iwrk = n, with workLength reduced by the same
            // offset.
            ibal = 0;
            O('B', n, a, out ilo, out ihi, rwork.From(ibal), out ierr);
            itau = 0;
            iwrk = itau + n;
            O(n, ilo, ihi, a, work.From(itau), work.From(iwrk), workLength - iwrk, out ierr);
            if (wantLeft)
            {
                side = MatrixOperationSide.Left;
                // O receives a's lower triangle and vl, then EB receives vl with tau, before AB
                // computes into vl. tau is not read after EB, so iwrk moves back to itau and AB
                // may use all of work.
                O(MatrixTriangle.Lower, n, n, a, vl);
                EB(n, ilo, ihi, vl, work.From(itau), work.From(iwrk), workLength - iwrk, out ierr);
                iwrk = itau;
                AB('S', 'V', n, ilo, ihi, a, w, vl, work.From(iwrk), workLength - iwrk, out info);
                if (wantRight)
                {
                    side = MatrixOperationSide.Left;
                    O(MatrixTriangle.Both, n, n, vl, vr);
                }
            }
            else
            {
                if (wantRight)
                {
                    side = MatrixOperationSide.Right;
                    O(MatrixTriangle.Lower, n, n, a, vr);
                    EB(n, ilo, ihi, vr, work.From(itau), work.From(iwrk), workLength - iwrk, out ierr);
                    iwrk = itau;
                    AB('S', 'V', n, ilo, ihi, a, w, vr, work.From(iwrk), workLength - iwrk, out info);
                }
                else
                {
                    // Without vectors, AB runs with 'E' and 'N', and vr is only passed along.
                    iwrk = itau;
                    AB('E', 'N', n, ilo, ihi, a, w, vr, work.From(iwrk), workLength - iwrk, out info);
                }
            }

            // Vectors are post-processed only when AB returns info == 0.
            if (info == 0)
            {
                if (wantLeft | wantRight)
                {
                    // rwork past the balancing scale, from irwork = n, is scratch: first for the
                    // vector overload of O, then for squared magnitudes.
                    irwork = ibal + n;
                    O(side, 'B', select, n, a, vl, vr, n, out nout, work.From(iwrk),
                      workLength - iwrk, rwork.From(irwork), n, out ierr);
                }

                if (wantLeft)
                {
                    // Left vectors are first mapped back through the balancing data. Each column
                    // is then divided by its 2-norm and multiplied by conj(v_k)/|v_k|, where v_k
                    // is its largest-magnitude entry, so v_k becomes real and nonnegative.
                    O('B', MatrixOperationSide.Left, n, ilo, ihi, rwork.From(ibal), n, vl, out ierr);
                    i = 0;
                    for (; i < n; i++)
                    {
                        var column = vl.Column(i);
                        scl = 1f / operations.TwoNorm(n, vl.Column(i));
                        operations.MultiplyInPlace(n, scl, vl.Column(i));
                        k = 0;
                        for (; k < n; k++)
                        {
                            // Squared magnitudes pick the same largest entry as magnitudes, so
                            // only the chosen entry needs a square root.
                            rwork[irwork + k] = (float)Elementary.Pow(column[k].Re, 2) +
                                                (float)Elementary.Pow(column[k].Im, 2);
                        }

                        k = operations.AbsoluteMaxIndex(n, rwork.From(irwork));
                        // Example: v_k = 0.6 + 0.8i has |v_k| = 1 and tmp = 0.6 - 0.8i, so v_k *
                        // tmp = 0.36 + 0.64 = 1.
                        tmp = Complex<float>.Conjugate(vl[k, i]) / (float)System.Math.Sqrt(rwork[irwork + k]);
                        operations.MultiplyInPlace(n, tmp, vl.Column(i));
                        // The imaginary part of v_k is set to exactly zero, dropping any rounding
                        // residue from the multiply.
                        vl[k, i] = new Complex<float>(vl[k, i].Re, 0f);
                    }
                }

                if (wantRight)
                {
                    // Right vectors get the same back-transformation and normalization, with
                    // MatrixOperationSide.Right so their rows are multiplied, not divided, by the
                    // scale factors.
                    O('B', MatrixOperationSide.Right, n, ilo, ihi, rwork.From(ibal), n, vr, out ierr);
                    i = 0;
                    for (; i < n; i++)
                    {
                        var column = vr.Column(i);
                        scl = 1f / operations.TwoNorm(n, vr.Column(i));
                        operations.MultiplyInPlace(n, scl, vr.Column(i));
                        k = 0;
                        for (; k < n; k++)
                        {
                            rwork[irwork + k] = (float)Elementary.Pow(column[k].Re, 2) +
                                                (float)Elementary.Pow(column[k].Im, 2);
                        }

                        k = operations.AbsoluteMaxIndex(n, rwork.From(irwork));
                        tmp = Complex<float>.Conjugate(vr[k, i]) / (float)System.Math.Sqrt(rwork[irwork + k]);
                        operations.MultiplyInPlace(n, tmp, vr.Column(i));
                        vr[k, i] = new Complex<float>(vr[k, i].Re, 0f);
                    }
                }
            }

            if (scaleA)
            {
                // Values in w from index info onward are scaled back from cscale to anrm; the
                // view's leading dimension max(n - info, 1) stays at least 1 when info == n. When
                // info is positive, the first ilo-1 values are scaled back as well.
                O('G', 0, 0, cscale, anrm, n - info, 1, w.AsArray2DFrom(info, System.Math.Max(n - info, 1)), out ierr);
                if (info > 0)
                {
                    O('G', 0, 0, cscale, anrm, ilo - 1, 1, w.AsArray2DFrom(0, n), out ierr);
                }
            }

            // The suggested length is written again, replacing whatever the steps above left in
            // work[0].
            work[0] = new Complex<float>(maxWork);
        }
    }
}
