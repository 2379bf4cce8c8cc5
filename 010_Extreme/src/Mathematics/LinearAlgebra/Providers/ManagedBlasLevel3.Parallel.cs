/*
 * Overwrites the column-major array b in place with left-side triangular multiply (Dtrmm) and
 * left-side triangular solve (Dtrsm) kernels, run with Parallel.ForEach under the shared
 * parallelOptions. Each kernel cuts the n columns of b into contiguous ranges, one task per range.
 * Inside a range it works row by row: BlasLevel1.DscalUnitary scales a row and BlasLevel1.Daxpy
 * combines rows, each over actualN entries spaced ldb apart. The array a is only read. A
 * combination that no branch takes, such as a right-side call, goes unchanged to
 * ManagedBlasLevel3.Instance, and each call returns once Parallel.ForEach has finished every
 * range.
 */
using System.Collections.Concurrent;
using System.Threading.Tasks;

namespace Extreme.Mathematics.LinearAlgebra.Providers
{
    public sealed partial class ManagedBlasLevel3 : BlasLevel3
    {
        internal partial class ParallelBlasLevel3 : BlasLevel3
        {
            #region Dtrmm
            /// <summary>
            /// Chooses one of eight left-side kernels from triangleMode, diag and whether transA is
            /// None; every other transA value takes the same path as a transpose. Every other
            /// combination, including any right-side call, is passed with all arguments to
            /// ManagedBlasLevel3.Instance.Dtrmm. In every kernel, both the Daxpy source (kb) and
            /// the target row start at or after bSubOffset and step by ldb for actualN entries.
            /// Each task therefore reads and writes only its own columns of b.
            /// </summary>
            public override void Dtrmm(
                MatrixOperationSide side,
                MatrixTriangle triangleMode,
                TransposeOperation transA,
                MatrixDiagonal diag,
                int m, int n, double alpha, double[] a, int aOffset, int lda,
                double[] b, int bOffset, int ldb)
            {
                // A is read column-major, so entry (r, c) sits at aOffset + r + c * lda, and the
                // diagonal entry of row r is at aOffset + r * (lda + 1).
                if (side == MatrixOperationSide.Left &&
                    triangleMode == MatrixTriangle.Upper &&
                    transA == TransposeOperation.None &&
                    diag == MatrixDiagonal.NonUnitDiagonal)
                {
                    // The chunk size 1 + (n - 1) / MaxDegreeOfParallelism is n /
                    // MaxDegreeOfParallelism rounded up. For n = 10 and 4 it is 3, giving the
                    // ranges [0,3), [3,6), [6,9) and [9,10), so there are at most four tasks. The
                    // same partitioning is repeated in every branch below.
                    Parallel.ForEach(Partitioner.Create(0, n,
                        1 + (n - 1) / parallelOptions.MaxDegreeOfParallelism),
                        parallelOptions,
                        range =>
                        {
                            // range.Item1 is inclusive and range.Item2 exclusive, so actualN is
                            // the number of columns in this task. For the range [9,10) it is 1.
                            var actualN = range.Item2 - range.Item1;
                            // Column j of b starts at bOffset + ldb * j, so bSubOffset is row 0 of
                            // the first column in the range, and bSubOffset + i with stride ldb
                            // walks row i across the range. With ldb = 12 and Item1 = 3 it is
                            // bOffset + 36.
                            var bSubOffset = bOffset + ldb * range.Item1;

                            // Rows run top to bottom because row i is built only from rows k > i,
                            // which are still unchanged when row i is overwritten.
                            // ia steps along the diagonal, so it is A(i,i) for row i.
                            for (int i = 0, ia = aOffset; i < m; i++, ia += lda + 1)
                            {
                                // Row i is scaled by alpha times A(i,i) before the other rows are
                                // added, each with its factor times alpha.
                                if (alpha * a[ia] != 1)
                                    BlasLevel1.DscalUnitary(alpha * a[ia], actualN, b, bSubOffset + i, ldb);

                                // ka moves one column (lda) per step, walking across row i of
                                // A, while kb is the start of row k of B, read with stride ldb.
                                for (int k = i + 1, ka = ia + lda, kb = bSubOffset + k;
                                    k < m; k++, ka += lda, kb++)
                                {
                                    // A zero factor skips the Daxpy call, since adding zero times
                                    // row k would leave row i as it is.
                                    var temp = alpha * a[ka];
                                    if (temp != 0)
                                        BlasLevel1.Daxpy(actualN, temp, b, kb, ldb, b, bSubOffset + i, ldb);
                                }
                            }
                        });
                }
                else if (side == MatrixOperationSide.Left &&
                    triangleMode == MatrixTriangle.Upper &&
                    transA == TransposeOperation.None &&
                    diag == MatrixDiagonal.UnitDiagonal)
                {
                    // Unit-diagonal counterpart of the branch above. A(i,i) is taken as 1 and
                    // never read, so row i is scaled by alpha alone before the alpha-weighted rows
                    // k > i are added.
                    Parallel.ForEach(Partitioner.Create(0, n,
                        1 + (n - 1) / parallelOptions.MaxDegreeOfParallelism),
                        parallelOptions,
                        range =>
                        {
                            var actualN = range.Item2 - range.Item1;
                            var bSubOffset = bOffset + ldb * range.Item1;

                            // Here ia only serves as the base for ka. The diagonal value it points
                            // at is not used.
                            for (int i = 0, ia = aOffset; i < m; i++, ia += lda + 1)
                            {
                                // The scale is skipped when alpha is exactly 1, since it would
                                // change nothing.
                                if (alpha != 1)
                                    BlasLevel1.DscalUnitary(alpha, actualN, b, bSubOffset + i, ldb);
                                for (int k = i + 1, ka = ia + lda, kb = bSubOffset + k;
                                    k < m; k++, ka += lda, kb++)
                                {
                                    var temp = alpha * a[ka];
                                    if (temp != 0)
                                        BlasLevel1.Daxpy(actualN, temp, b, kb, ldb, b, bSubOffset + i, ldb);
                                }
                            }
                        });
                }
                else if (side == MatrixOperationSide.Left &&
                  triangleMode == MatrixTriangle.Upper &&
                    transA != TransposeOperation.None &&
                    diag == MatrixDiagonal.NonUnitDiagonal)
                {
                    // Taken for any transA other than None, with an upper triangle and a non-unit
                    // diagonal.
                    Parallel.ForEach(Partitioner.Create(0, n,
                        1 + (n - 1) / parallelOptions.MaxDegreeOfParallelism),
                        parallelOptions,
                        range =>
                        {
                            var actualN = range.Item2 - range.Item1;
                            var bSubOffset = bOffset + ldb * range.Item1;

                            // Rows run from m - 1 down to 0. ia starts at aOffset + m * lda - 1
                            // and moves back by lda + 1 per row; for aOffset = 0, m = 3 and lda =
                            // 3 it takes the values 8, 4 and 0.
                            for (int i = m - 1, ia = aOffset + m * lda - 1; i >= 0; i--, ia -= lda + 1)
                            {
                                // Row i is scaled by alpha first, before the other rows are added
                                // and before the division at the end of the iteration.
                                if (alpha != 1)
                                    BlasLevel1.DscalUnitary(alpha, actualN, b, bSubOffset + i, ldb);
                                // ka starts one element after a[ia] and advances by 1, walking
                                // down the column that holds a[ia]. kb is row k of b for every k >
                                // i.
                                for (int k = i + 1, ka = ia + 1, kb = bSubOffset + k;
                                    k < m; k++, ka++, kb++)
                                {
                                    var temp = a[ka];
                                    if (temp != 0)
                                        BlasLevel1.Daxpy(actualN, temp, b, kb, ldb, b, bSubOffset + i, ldb);
                                }
                                // After the additions, row i is divided by a[ia]. A zero a[ia]
                                // gives an infinite temp2 under IEEE double arithmetic rather than
                                // an exception, and temp2 equals 1 only when a[ia] is 1, which is
                                // when the division is skipped.
                                var temp2 = 1 / a[ia];
                                if (temp2 != 1)
                                    BlasLevel1.DscalUnitary(temp2, actualN, b, bSubOffset + i, ldb);
                            }
                        });
                }
                else if (side == MatrixOperationSide.Left &&
                    triangleMode == MatrixTriangle.Upper &&
                    transA != TransposeOperation.None &&
                    diag == MatrixDiagonal.UnitDiagonal)
                {
                    // Same walk as the branch above without the closing division, because a unit
                    // diagonal is never read.
                    Parallel.ForEach(Partitioner.Create(0, n,
                        1 + (n - 1) / parallelOptions.MaxDegreeOfParallelism),
                        parallelOptions,
                        range =>
                        {
                            var actualN = range.Item2 - range.Item1;
                            var bSubOffset = bOffset + ldb * range.Item1;

                            for (int i = m - 1, ia = aOffset + m * lda - 1; i >= 0; i--, ia -= lda + 1)
                            {
                                if (alpha != 1)
                                    BlasLevel1.DscalUnitary(alpha, actualN, b, bSubOffset + i, ldb);
                                for (int k = i + 1, ka = ia + 1, kb = bSubOffset + k;
                                    k < m; k++, ka++, kb++)
                                {
                                    double temp = a[ka];
                                    if (temp != 0)
                                        BlasLevel1.Daxpy(actualN, temp, b, kb, ldb, b, bSubOffset + i, ldb);
                                }
                            }
                        });
                }
                else if (side == MatrixOperationSide.Left &&
                    triangleMode == MatrixTriangle.Lower &&
                    transA == TransposeOperation.None &&
                    diag == MatrixDiagonal.NonUnitDiagonal)
                {
                    // Lower triangle, not transposed, non-unit diagonal, with rows processed from
                    // m - 1 down to 0.
                    Parallel.ForEach(Partitioner.Create(0, n,
                        1 + (n - 1) / parallelOptions.MaxDegreeOfParallelism),
                        parallelOptions,
                        range =>
                        {
                            var actualN = range.Item2 - range.Item1;
                            var bSubOffset = bOffset + ldb * range.Item1;

                            // i is declared before ia, so ia = aOffset + (m - 1) * (lda + 1) uses
                            // i = m - 1. ibs is row i of b inside this range and moves back one
                            // row together with i.
                            for (int i = m - 1, ia = aOffset + i * (lda + 1),
                                    ibs = bSubOffset + i; i >= 0;
                                i--, ia -= lda + 1, ibs--)
                            {
                                if (alpha != 1)
                                    BlasLevel1.DscalUnitary(alpha, actualN, b, ibs, ldb);
                                // ka = ia + 1 walks down the column of A below a[ia], pairing each
                                // entry with row k of b for every k > i.
                                for (int k = i + 1, ka = ia + 1, kb = bSubOffset + k;
                                    k < m; k++, ka++, kb++)
                                {
                                    var temp = a[ka];
                                    if (temp != 0)
                                        BlasLevel1.Daxpy(actualN, temp, b, kb, ldb, b, ibs, ldb);
                                }
                                // Row i is divided by a[ia] last, after alpha scaling and the
                                // additions; the test against 1 skips a division by 1.
                                var temp2 = 1 / a[ia];
                                if (temp2 != 1)
                                    BlasLevel1.DscalUnitary(temp2, actualN, b, ibs, ldb);
                            }
                        });
                }
                else if (side == MatrixOperationSide.Left &&
                    triangleMode == MatrixTriangle.Lower &&
                    transA == TransposeOperation.None &&
                    diag == MatrixDiagonal.UnitDiagonal)
                {
                    // Unit-diagonal variant of the branch above: same loops and order, with no
                    // division.
                    Parallel.ForEach(Partitioner.Create(0, n,
                        1 + (n - 1) / parallelOptions.MaxDegreeOfParallelism),
                        parallelOptions,
                        range =>
                        {
                            var actualN = range.Item2 - range.Item1;
                            var bSubOffset = bOffset + ldb * range.Item1;

                            // As in the branch above, ia is computed from the just-declared i = m
                            // - 1, so it starts at aOffset + (m - 1) * (lda + 1).
                            for (int i = m - 1, ia = aOffset + i * (lda + 1),
                                    ibs = bSubOffset + i; i >= 0;
                                i--, ia -= lda + 1, ibs--)
                            {
                                if (alpha != 1)
                                    BlasLevel1.DscalUnitary(alpha, actualN, b, ibs, ldb);

                                for (int k = i + 1, ka = ia + 1, kb = bSubOffset + k;
                                    k < m; k++, ka++, kb++)
                                {
                                    var temp2 = a[ka];
                                    if (temp2 != 0)
                                        BlasLevel1.Daxpy(actualN, temp2, b, kb, ldb, b, ibs, ldb);
                                }
                            }
                        });
                }
                else if (side == MatrixOperationSide.Left &&
                    triangleMode == MatrixTriangle.Lower &&
                    transA != TransposeOperation.None &&
                    diag == MatrixDiagonal.NonUnitDiagonal)
                {
                    // Lower triangle with transA other than None and a non-unit diagonal. Here
                    // rows run from 0 upward.
                    Parallel.ForEach(Partitioner.Create(0, n,
                        1 + (n - 1) / parallelOptions.MaxDegreeOfParallelism),
                        parallelOptions,
                        range =>
                        {
                            var actualN = range.Item2 - range.Item1;
                            var bSubOffset = bOffset + ldb * range.Item1;

                            // With i = 0 at declaration, ia starts at aOffset and moves lda + 1
                            // per row, while ibs moves one row of b per step.
                            for (int i = 0, ia = aOffset + i * (lda + 1),
                                    ibs = bSubOffset + i;
                                i < m; i++, ia += (lda + 1), ibs++)
                            {
                                // Declared outside the inner loop because it only receives the
                                // reciprocal of a[ia] after all rows k > i have been added.
                                double temp2;
                                if (alpha != 1)
                                    BlasLevel1.DscalUnitary(alpha, actualN, b, ibs, ldb);
                                // ka = ia + lda moves one column right per step, reading along the
                                // row of A that passes through a[ia]. kb is row k of b.
                                for (int k = i + 1, ka = ia + lda, kb = bSubOffset + k;
                                    k < m; k++, ka += lda, kb++)
                                {
                                    var temp = a[ka];
                                    if (temp != 0)
                                        BlasLevel1.Daxpy(actualN, temp, b, kb, ldb, b, ibs, ldb);
                                }
                                // 1 / a[ia] is infinite when a[ia] is zero, and the scale is
                                // skipped only when a[ia] is exactly 1.
                                temp2 = 1 / a[ia];
                                if (temp2 != 1)
                                    BlasLevel1.DscalUnitary(temp2, actualN, b, ibs, ldb);
                            }
                        });
                }
                else if (side == MatrixOperationSide.Left &&
                    triangleMode == MatrixTriangle.Lower &&
                    transA != TransposeOperation.None &&
                    diag == MatrixDiagonal.UnitDiagonal)
                {
                    // Unit-diagonal variant of the branch above, with the same ascending rows and
                    // row-wise reads of A but no division.
                    Parallel.ForEach(
                        Partitioner.Create(0, n,
                            1 + (n - 1) / parallelOptions.MaxDegreeOfParallelism),
                        parallelOptions,
                        range =>
                        {
                            var actualN = range.Item2 - range.Item1;
                            var bSubOffset = bOffset + ldb * range.Item1;

                            for (int i = 0, ia = aOffset + i * (lda + 1),
                                    ibs = bSubOffset + i;
                                i < m; i++, ia += (lda + 1), ibs++)
                            {
                                double temp2;
                                if (alpha != 1)
                                    BlasLevel1.DscalUnitary(alpha, actualN, b, ibs, ldb);
                                for (int k = i + 1, ka = ia + lda, kb = bSubOffset + k;
                                    k < m; k++, ka += lda, kb++)
                                {
                                    temp2 = a[ka];
                                    if (temp2 != 0)
                                        BlasLevel1.Daxpy(actualN, temp2, b, kb, ldb, b, ibs, ldb);
                                }
                            }
                        });
                }
                else
                    ManagedBlasLevel3.Instance.Dtrmm(side, triangleMode, transA,
                        diag, m, n, alpha, a, aOffset, lda, b, bOffset, ldb);
            }
            #endregion

            #region Dtrsm
            /// <summary>
            /// Left-side calls go to parallelDtrsmLeft, and every other side goes with the same
            /// arguments to ManagedBlasLevel3.Instance.Dtrsm. In both cases the result overwrites
            /// b.
            /// </summary>
            public override void Dtrsm(
                MatrixOperationSide side,
                MatrixTriangle triangleMode,
                TransposeOperation transA,
                MatrixDiagonal diag,
                int m, int n, double alpha, double[] a, int aOffset, int lda,
                double[] b, int bOffset, int ldb)
            {
                if (side == MatrixOperationSide.Left)
                    parallelDtrsmLeft(triangleMode, transA,
                        diag, m, n, alpha, a, aOffset, lda, b, bOffset, ldb);
                else
                    ManagedBlasLevel3.Instance.Dtrsm(side, triangleMode, transA,
                        diag, m, n, alpha, a, aOffset, lda, b, bOffset, ldb);
            }

            /// <summary>
            /// Runs the left-side kernels, using the same column-range partitioning as Dtrmm. In
            /// each branch, every row i of b is first scaled by alpha. Each nonzero A entry paired
            /// with row i then drives a Daxpy that subtracts that entry times row i. With a
            /// non-unit diagonal, row i is finally divided by a diagonal-position entry of A. A
            /// diag value matching neither branch value leaves b unchanged.
            /// </summary>
            private void parallelDtrsmLeft(
                MatrixTriangle triangleMode,
                TransposeOperation transA,
                MatrixDiagonal diag,
                int m, int n, double alpha, double[] a, int aOffset, int lda,
                double[] b, int bOffset, int ldb)
            {
                if (triangleMode == MatrixTriangle.Upper &&
                    transA == TransposeOperation.None &&
                    diag == MatrixDiagonal.NonUnitDiagonal)
                {
                    // Partition of columns into tasks, as in Dtrmm: ranges of 1 + (n - 1) /
                    // MaxDegreeOfParallelism columns.
                    Parallel.ForEach(Partitioner.Create(0, n,
                        1 + (n - 1) / parallelOptions.MaxDegreeOfParallelism),
                        parallelOptions,
                        range =>
                        {
                            var actualN = range.Item2 - range.Item1;
                            // Column range offset as in Dtrmm: bSubOffset + i addresses row i, and
                            // stepping by ldb moves one column right within the range.
                            var bSubOffset = bOffset + ldb * range.Item1;
                            // temp holds an A entry inside the inner loop, and afterwards the
                            // reciprocal of the diagonal entry.
                            double temp;
                            // Rows run from 0 upward. ia advances by lda per row, but this branch
                            // addresses A through aOffset directly.
                            for (int i = 0, ia = aOffset; i < m; i++, ia += lda)
                            {
                                if (alpha != 1)
                                    BlasLevel1.DscalUnitary(alpha, actualN, b, bSubOffset + i, ldb);
                                // ka = aOffset + i + k * lda reads row i of A across columns k <
                                // i. kb starts at bSubOffset and advances by ldb per step.
                                for (int k = 0, ka = aOffset + i, kb = bSubOffset;
                                    k < i; k++, ka += lda, kb += ldb)
                                {
                                    temp = a[ka];
                                    // For each nonzero entry, Daxpy subtracts temp times row i
                                    // (actualN entries, stride ldb) from the actualN entries that
                                    // start at kb with the same stride.
                                    if (temp != 0)
                                        BlasLevel1.Daxpy(actualN, -temp, b, bSubOffset + i, ldb, b, kb, ldb);
                                }
                                // aOffset + i * (lda + 1) is the diagonal position (i,i). Row i is
                                // divided by that entry only after all Daxpy updates for k < i.
                                temp = 1 / a[aOffset + i * (lda + 1)];
                                if (temp != 1)
                                    BlasLevel1.DscalUnitary(temp, actualN, b, bSubOffset + i, ldb);
                            }
                        });
                }
                else if (triangleMode == MatrixTriangle.Upper &&
                    transA == TransposeOperation.None &&
                    diag == MatrixDiagonal.UnitDiagonal)
                {
                    Parallel.ForEach(Partitioner.Create(0, n,
                        1 + (n - 1) / parallelOptions.MaxDegreeOfParallelism),
                        parallelOptions,
                        range =>
                        {
                            var actualN = range.Item2 - range.Item1;
                            var bSubOffset = bOffset + ldb * range.Item1;
                            double temp;
                            // ia = aOffset + i * lda is the start of column i of A.
                            for (int i = 0, ia = aOffset; i < m; i++, ia += lda)
                            {
                                if (alpha != 1)
                                    BlasLevel1.DscalUnitary(alpha, actualN, b, bSubOffset + i, ldb);
                                // ka = ia + i starts at the diagonal position aOffset + i * (lda +
                                // 1) and moves one column per step, while kb advances by ldb.
                                for (int k = 0, ka = ia + i, kb = bSubOffset; k < i; k++, ka += lda, kb += ldb)
                                {
                                    temp = a[ka];
                                    if (temp != 0)
                                        BlasLevel1.Daxpy(actualN, -temp, b, bSubOffset + i, ldb, b, kb, ldb);
                                }
                            }
                        });
                }
                else if (triangleMode == MatrixTriangle.Upper &&
                    transA != TransposeOperation.None &&
                    diag == MatrixDiagonal.NonUnitDiagonal)
                {
                    // Upper triangle, transA other than None, non-unit diagonal, with rows
                    // processed from m - 1 down to 0.
                    Parallel.ForEach(Partitioner.Create(0, n,
                        1 + (n - 1) / parallelOptions.MaxDegreeOfParallelism),
                        parallelOptions,
                        range =>
                        {
                            var actualN = range.Item2 - range.Item1;
                            var bSubOffset = bOffset + ldb * range.Item1;
                            double acc, aTemp;
                            // ia starts at aOffset + m * lda - 1 and moves back by lda + 1 per
                            // row, the same descending walk used in Dtrmm.
                            for (int i = m - 1, ia = aOffset + m * lda - 1;
                                i >= 0; i--, ia -= lda + 1)
                            {
                                if (alpha != 1) BlasLevel1.DscalUnitary(alpha, actualN, b, bSubOffset + i, ldb);
                                // k runs from m - 1 down to i + 1. ka starts at ia and moves back
                                // one element per step, while kb starts at bSubOffset + ldb * k
                                // and moves back by ldb.
                                for (int k = m - 1, ka = ia, kb = bSubOffset + ldb * k; k > i; k--, ka -= 1, kb -= ldb)
                                {
                                    aTemp = a[ka];
                                    if (aTemp != 0)
                                        BlasLevel1.Daxpy(actualN, -aTemp, b, bSubOffset + i, ldb, b, kb, ldb);
                                }
                                // acc keeps a[ia], so the skip test compares the entry itself with
                                // 1. aTemp is its reciprocal, which is infinite when a[ia] is
                                // zero.
                                acc = a[ia];
                                aTemp = 1 / acc;
                                if (acc != 1) BlasLevel1.DscalUnitary(aTemp, actualN, b, bSubOffset + i, ldb);
                            }
                        });
                }
                else if (triangleMode == MatrixTriangle.Upper &&
                    transA != TransposeOperation.None &&
                    diag == MatrixDiagonal.UnitDiagonal)
                {
                    // Unit-diagonal variant of the branch above: same descending loops and Daxpy
                    // updates, no division.
                    Parallel.ForEach(Partitioner.Create(0, n,
                        1 + (n - 1) / parallelOptions.MaxDegreeOfParallelism),
                        parallelOptions,
                        range =>
                        {
                            var actualN = range.Item2 - range.Item1;
                            var bSubOffset = bOffset + ldb * range.Item1;
                            double acc;
                            for (int i = m - 1, ia = aOffset + m * lda - 1; i >= 0; i--, ia -= lda + 1)
                            {
                                if (alpha != 1) BlasLevel1.DscalUnitary(alpha, actualN, b, bSubOffset + i, ldb);
                                for (int k = m - 1, ka = ia, kb = bSubOffset + ldb * k;
                                    k > i; k--, ka -= 1, kb -= ldb)
                                {
                                    acc = a[ka];
                                    if (acc != 0)
                                        BlasLevel1.Daxpy(actualN, -acc, b, bSubOffset + i, ldb, b, kb, ldb);
                                }
                            }
                        });
                }
                else if (triangleMode == MatrixTriangle.Lower &&
                    transA == TransposeOperation.None &&
                    diag == MatrixDiagonal.NonUnitDiagonal)
                {
                    // Lower triangle, not transposed, non-unit diagonal, with rows processed from
                    // 0 upward.
                    Parallel.ForEach(Partitioner.Create(0, n,
                        1 + (n - 1) / parallelOptions.MaxDegreeOfParallelism),
                        parallelOptions,
                        range =>
                        {
                            var actualN = range.Item2 - range.Item1;
                            var bSubOffset = bOffset + ldb * range.Item1;
                            double temp;
                            // ia follows the diagonal from aOffset by lda + 1 per row, and ibs is
                            // row i of b in this range.
                            for (int i = 0, ia = aOffset,
                                ibs = bSubOffset; i < m; i++, ia += lda + 1, ibs++)
                            {
                                if (alpha != 1)
                                    BlasLevel1.DscalUnitary(alpha, actualN, b, ibs, ldb);
                                // For k from 0 to i - 1, ka starts at a[ia] and moves forward one
                                // element per step, while kb starts at bSubOffset and moves by
                                // ldb.
                                for (int k = 0, ka = ia, kb = bSubOffset;
                                    k < i; k++, ka++, kb += ldb)
                                {
                                    temp = a[ka];
                                    if (temp != 0)
                                        BlasLevel1.Daxpy(actualN, -temp, b, ibs, ldb, b, kb, ldb);
                                }
                                // Row i is divided by a[ia] after the Daxpy updates; a zero a[ia]
                                // yields an infinite factor, not an exception.
                                temp = 1 / a[ia];
                                if (temp != 1)
                                    BlasLevel1.DscalUnitary(temp, actualN, b, ibs, ldb);
                            }
                        });
                }
                else if (triangleMode == MatrixTriangle.Lower &&
                    transA == TransposeOperation.None &&
                    diag == MatrixDiagonal.UnitDiagonal)
                {
                    // Unit-diagonal variant of the branch above, with the same ascending loops and
                    // no division.
                    Parallel.ForEach(Partitioner.Create(0, n,
                        1 + (n - 1) / parallelOptions.MaxDegreeOfParallelism),
                        parallelOptions,
                        range =>
                        {
                            var actualN = range.Item2 - range.Item1;
                            var bSubOffset = bOffset + ldb * range.Item1;
                            for (int i = 0, ia = aOffset, ibs = bSubOffset;
                                i < m; i++, ia += lda + 1, ibs++)
                            {
                                if (alpha != 1)
                                    BlasLevel1.DscalUnitary(alpha, actualN, b, ibs, ldb);
                                for (int k = 0, ka = ia, kb = bSubOffset;
                                    k < i; k++, ka++, kb += ldb)
                                {
                                    var temp = a[ka];
                                    if (temp != 0)
                                        BlasLevel1.Daxpy(actualN, -temp, b, ibs, ldb, b, kb, ldb);
                                }
                            }
                        });
                }
                else if (triangleMode == MatrixTriangle.Lower &&
                    transA != TransposeOperation.None &&
                    diag == MatrixDiagonal.NonUnitDiagonal)
                {
                    // Lower triangle, transA other than None, non-unit diagonal, with rows
                    // processed from m - 1 down to 0.
                    Parallel.ForEach(Partitioner.Create(0, n,
                        1 + (n - 1) / parallelOptions.MaxDegreeOfParallelism),
                        parallelOptions,
                        range =>
                        {
                            var actualN = range.Item2 - range.Item1;
                            var bSubOffset = bOffset + ldb * range.Item1;
                            double acc, aTemp;
                            // Same descending start as the upper transposed branch: aOffset + m *
                            // lda - 1, moving back by lda + 1.
                            for (int i = m - 1, ia = aOffset + m * lda - 1;
                                i >= 0; i--, ia -= lda + 1)
                            {
                                if (alpha != 1)
                                    BlasLevel1.DscalUnitary(alpha, actualN, b, bSubOffset + i, ldb);

                                // ka starts at ia and moves back lda per step, one column left,
                                // while kb moves back ldb from bSubOffset + ldb * k, for k from m
                                // - 1 down to i + 1.
                                for (int k = m - 1, ka = ia, kb = bSubOffset + ldb * k;
                                    k > i; k--, ka -= lda, kb -= ldb)
                                {
                                    acc = a[ka];
                                    if (acc != 0)
                                        BlasLevel1.Daxpy(actualN, -acc, b,
                                            bSubOffset + i, ldb, b, kb, ldb);
                                }
                                // The test uses a[ia] itself, so the division is skipped only when
                                // that entry is exactly 1.
                                acc = a[ia];
                                aTemp = 1 / acc;
                                if (acc != 1)
                                    BlasLevel1.DscalUnitary(aTemp, actualN, b, bSubOffset + i, ldb);
                            }
                        });
                }
                else if (triangleMode == MatrixTriangle.Lower &&
                    transA != TransposeOperation.None &&
                    diag == MatrixDiagonal.UnitDiagonal)
                {
                    // Unit-diagonal variant of the branch above, with the same descending loops
                    // and column-stepping reads of A, no division.
                    Parallel.ForEach(Partitioner.Create(0, n,
                        1 + (n - 1) / parallelOptions.MaxDegreeOfParallelism),
                        parallelOptions,
                        range =>
                        {
                            var actualN = range.Item2 - range.Item1;
                            var bSubOffset = bOffset + ldb * range.Item1;
                            double acc;
                            for (int i = m - 1, ia = aOffset + m * lda - 1; i >= 0; i--, ia -= lda + 1)
                            {
                                if (alpha != 1) BlasLevel1.DscalUnitary(alpha, actualN, b, bSubOffset + i, ldb);
                                for (int k = m - 1, ka = ia, kb = bSubOffset + ldb * k;
                                    k > i; k--, ka -= lda, kb -= ldb)
                                {
                                    acc = a[ka];
                                    if (acc != 0)
                                        BlasLevel1.Daxpy(actualN, -acc,
                                            b, bSubOffset + i, ldb, b, kb, ldb);
                                }
                            }
                        });
                }
            }
            #endregion
        }
    }
}
