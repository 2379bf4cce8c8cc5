/*
 * Computes BLAS level 3 results on double arrays stored column by column, where entry (i, j) of a
 * matrix sits at offset + i + j * leading dimension. The sequential provider performs symmetric
 * rank-k and rank-2k updates that read and write only the requested triangle of C, handing the
 * beta scaling of contiguous column segments to the level-1 Dscal. The parallel provider fetches
 * its ParallelOptions and level-1 provider once, in its constructor, for a given worker count and
 * reuses them in every call. Its general and symmetric products split the columns of C into
 * contiguous ranges, one task per range, so each task writes only the columns in its own range.
 */
using System.Collections.Concurrent;
using System.Threading.Tasks;

namespace Extreme.Mathematics.LinearAlgebra.Providers
{
    /// <summary>
    /// Provides high-performance linear algebra operations that implement the BLAS Level 3 API according to the standard.
    /// </summary>
    /// <seealso cref="BlasLevel3"/>
    public sealed partial class ManagedBlasLevel3 : BlasLevel3
    {
        internal partial class Sequential : BlasLevel3
        {
            /// <summary>
            /// Forms C := alpha * A * A' + beta * C when trans is None (A is n by k), or C := alpha
            /// * A' * A + beta * C for any other trans value (A is k by n). Only the triangle of
            /// the n by n matrix C chosen by triangleMode is read or written; the other triangle is
            /// left as it is.
            /// </summary>
            public override void Dsyrk(
                MatrixTriangle triangleMode,
                TransposeOperation trans,
                int n,
                int k,
                double alpha,
                double[] a,
                int aOffset,
                int lda,
                double beta,
                double[] c,
                int cOffset,
                int ldc)
            {
                int columnIndex;
                int temporaryIndex;
                double multiplier;
                // In every branch below, rowIndex runs over the inner dimension k, while
                // columnIndex selects column j of C.
                int rowIndex;

                // Second operand: Upper
                if (triangleMode == MatrixTriangle.Upper)
                {
                    // Third operand: None
                    if (trans == TransposeOperation.None)
                    {
                        // C := alpha * A * A' + beta * C

                        for (columnIndex = 0; columnIndex < n; columnIndex++)
                        {
                            // Upper part only
                            blasLevelOne.Dscal(
                                columnIndex + 1,
                                beta,
                                c,
                                cOffset + columnIndex * ldc, 1);
                        }

                        // Beta has already been applied to the whole upper triangle, so this pass
                        // only accumulates. For each l below k, column j gains alpha * A(j, l)
                        // times the first j + 1 entries of column l of A, giving C(i, j) += alpha
                        // * A(i, l) * A(j, l) for i <= j. For example, with j = 1, rows 0 and 1 of
                        // column 1 are the only entries updated.
                        for (columnIndex = 0; columnIndex < n; columnIndex++)
                        {
                            // Upper part only
                            temporaryIndex = cOffset + columnIndex * ldc;
                            for (rowIndex = 0; rowIndex < k; rowIndex++)
                            {
                                // A(j, l) sits at aOffset + l * lda + j. It is the same for every
                                // row i of the column, so it is taken out of the inner loop
                                // together with alpha.
                                multiplier = alpha * a[aOffset + rowIndex * lda + columnIndex];
                                // Upper part only
                                for (int i = 0; i <= columnIndex; i++)
                                    c[temporaryIndex + i] += multiplier * a[aOffset + rowIndex * lda + i];
                            }
                        }
                    }
                    else
                    {
                        // C := alpha * A' * A + beta * C

                        for (columnIndex = 0; columnIndex < n; columnIndex++)
                        {
                            temporaryIndex = cOffset + columnIndex * ldc;
                            // Upper part only
                            for (int i = 0; i <= columnIndex; i++)
                            {
                                // Each upper entry C(i, j) is the dot product of columns i and j
                                // of A over k elements, so both columns are read with unit stride.
                                multiplier = 0.0;
                                for (rowIndex = 0; rowIndex < k; rowIndex++)
                                    multiplier +=
                                        a[aOffset + i * lda + rowIndex]
                                        * a[aOffset + columnIndex * lda + rowIndex];

                                // A zero beta overwrites the old entry instead of multiplying it,
                                // so a NaN or infinity already in C does not survive as 0 * NaN
                                // would. A beta of one skips the multiply.
                                if (beta == 0.0)
                                    c[temporaryIndex + i] = 0.0;
                                else if (beta != 1.0)
                                    c[temporaryIndex + i] *= beta;

                                // With k equal to zero the dot product stays 0.0, so the entry
                                // becomes beta times its old value (or zero).
                                c[temporaryIndex + i] += alpha * multiplier;
                            }
                        }
                    }
                }
                else // Lower
                {
                    // Third operand: None
                    if (trans == TransposeOperation.None)
                    {
                        // C := alpha * A * A' + beta * C

                        for (columnIndex = 0; columnIndex < n; columnIndex++)
                        {
                            // In the lower triangle, column j starts at its diagonal, at index j +
                            // j * ldc, and runs n - j entries to the end of the column; that
                            // segment is what Dscal scales. Scaling and accumulation can be
                            // interleaved column by column because iteration j touches only column
                            // j.
                            temporaryIndex = cOffset + columnIndex * ldc;
                            // Lower part only
                            blasLevelOne.Dscal(
                                n - columnIndex, 
                                beta,
                                c,
                                cOffset + columnIndex + columnIndex * ldc, 1);

                            // Example with n = 3 and j = 1: rows 1 and 2 of column 1 each gain
                            // alpha * A(1, l) * A(i, l) for every l below k. Row 0 belongs to the
                            // upper triangle and is left alone.
                            for (rowIndex = 0; rowIndex < k; rowIndex++)
                            {
                                multiplier = alpha * a[aOffset + columnIndex + rowIndex * lda];
                                // temporaryIndex points at the top of column j, and i starts at j,
                                // so the first write lands on the diagonal.
                                for (int i = columnIndex; i < n; i++)
                                    c[temporaryIndex + i] += multiplier * a[aOffset + i + rowIndex * lda];
                            }
                        }
                    }
                    else
                    {
                        // C := alpha * A' * A + beta * C

                        for (columnIndex = 0; columnIndex < n; columnIndex++)
                        {
                            temporaryIndex = cOffset + columnIndex * ldc;
                            // Lower part only
                            for (int i = columnIndex; i < n; i++)
                            {
                                multiplier = 0.0;
                                // This is the same column-by-column dot product as in the upper
                                // branch, but i runs from the diagonal down to n - 1.
                                for (rowIndex = 0; rowIndex < k; rowIndex++)
                                    multiplier +=
                                        a[aOffset + i * lda + rowIndex]
                                        * a[aOffset + columnIndex * lda + rowIndex];

                                if (beta == 0.0)
                                    c[temporaryIndex + i] = 0.0;
                                else if (beta != 1.0)
                                    c[temporaryIndex + i] *= beta;

                                c[temporaryIndex + i] += alpha * multiplier;
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Forms C := alpha * A * B' + alpha * B * A' + beta * C when trans is None (A and B
            /// are n by k), or C := alpha * A' * B + alpha * B' * A + beta * C otherwise (A and B
            /// are k by n). Only the triangle of C selected by triangleMode is touched. Both
            /// products carry the same alpha, so the pair is symmetric.
            /// </summary>
            public override void Dsyr2k(                
                MatrixTriangle triangleMode,
                TransposeOperation trans,
                int n,
                int k,
                double alpha,
                double[] a,
                int aOffset,
                int lda,
                double[] b,
                int bOffset,
                int ldb,
                double beta,
                double[] c,
                int cOffset,
                int ldc)
            {              
                int columnIndex;
                // temporaryIndexTwo and temporaryIndexThree step through A and B by one leading
                // dimension per k step in the lower no-transpose branch. temporaryIndexFour
                // through temporaryIndexSeven hold column starts in the transposed branches.
                int temporaryIndexTwo;
                int temporaryIndex;
                double multiplierOne;
                double multiplierTwo;
                int rowIndex;
                int temporaryIndexThree;
                int temporaryIndexFour;
                int temporaryIndexFive;

                // Second operand: Upper
                if (triangleMode == MatrixTriangle.Upper)
                {
                    // Third operand: None
                    if (trans == TransposeOperation.None)
                    {
                        // C := alpha*A*B' + alpha*B*A' + beta*C
                        for (columnIndex = 0; columnIndex < n; columnIndex++)
                        {
                            temporaryIndex = cOffset + columnIndex * ldc;
                            // Upper part only
                            blasLevelOne.Dscal(
                                columnIndex + 1, 
                                beta,
                                c,
                                columnIndex * ldc + cOffset, 1);

                            // For each l, C(i, j) gains alpha * B(j, l) * A(i, l) + alpha * A(j,
                            // l) * B(i, l) for i from 0 to j. The pairing is crossed:
                            // multiplierTwo, taken from B, multiplies A, and multiplierOne, taken
                            // from A, multiplies B.
                            for (rowIndex = 0; rowIndex < k; rowIndex++)
                            {
                                multiplierOne = alpha * a[aOffset + columnIndex + rowIndex * lda];
                                multiplierTwo = alpha * b[bOffset + columnIndex + rowIndex * ldb];
                                for (int i = 0; i <= columnIndex; i++)
                                    c[temporaryIndex + i] +=
                                        multiplierTwo * a[aOffset + rowIndex * lda + i]
                                        + multiplierOne * b[bOffset + rowIndex * ldb + i];
                            }
                        }
                    }
                    else
                    {
                        // C := alpha*A'*B + alpha*B'*A + beta*C
                        for (columnIndex = 0; columnIndex < n; columnIndex++)
                        {
                            // temporaryIndexFour is the start of column j of B. It is the same for
                            // every i in this column, so it is computed once per column.
                            temporaryIndexFour = bOffset + columnIndex * ldb;
                            temporaryIndex = cOffset + columnIndex * ldc;
                            // Upper part only
                            for (int i = 0; i <= columnIndex; i++)
                            {
                                multiplierOne = 0.0;
                                multiplierTwo = 0.0;
                                // multiplierOne accumulates column i of A dotted with column j of
                                // B, and multiplierTwo accumulates column i of B dotted with
                                // column j of A; their alpha-weighted sum is the new C(i, j).
                                for (rowIndex = 0; rowIndex < k; rowIndex++)
                                {
                                    multiplierOne += a[aOffset + i * lda + rowIndex] * b[temporaryIndexFour + rowIndex];
                                    multiplierTwo +=
                                        b[bOffset + i * ldb + rowIndex] * a[aOffset + columnIndex * lda + rowIndex];
                                }

                                if (beta == 0.0)
                                    c[temporaryIndex + i] = 0.0;
                                else if (beta != 1.0)
                                    c[temporaryIndex + i] *= beta;

                                // Example with k = 1, A = [2, 3], B = [5, 7], alpha = 1 and beta =
                                // 0: C(0, 1) = 2 * 7 + 5 * 3 = 29.
                                c[temporaryIndex + i] += alpha * multiplierOne + alpha * multiplierTwo;
                            }
                        }
                    }
                }
                else // Lower
                {
                    // Third operand: None
                    if (trans == TransposeOperation.None)
                    {
                        // C := alpha*A*B' + alpha*B*A' + beta*C
                        for (columnIndex = 0; columnIndex < n; columnIndex++)
                        {
                            temporaryIndex = cOffset + columnIndex * ldc;
                            // Lower part only
                            blasLevelOne.Dscal(
                                n - columnIndex,
                                beta,
                                c,
                                columnIndex + columnIndex * ldc + cOffset, 
                                1);

                            // Both indices start at row j of column 0 of A and B, so aOffset +
                            // temporaryIndexTwo addresses A(j, l) and bOffset +
                            // temporaryIndexThree addresses B(j, l) without a multiply.
                            temporaryIndexTwo = columnIndex;
                            temporaryIndexThree = columnIndex;
                            for (rowIndex = 0; rowIndex < k; rowIndex++)
                            {
                                multiplierOne = alpha * a[aOffset + temporaryIndexTwo];
                                multiplierTwo = alpha * b[bOffset + temporaryIndexThree];
                                // Only rows j through n - 1 of column j are updated, which is
                                // exactly the segment Dscal has just scaled.
                                for (int i = columnIndex; i < n; i++)
                                    c[temporaryIndex + i] +=
                                        multiplierTwo * a[aOffset + rowIndex * lda + i]
                                        + multiplierOne * b[bOffset + rowIndex * ldb + i];

                                // Advancing by one leading dimension keeps both indices on row j
                                // of the next column l.
                                temporaryIndexTwo += lda;
                                temporaryIndexThree += ldb;
                            }
                        }
                    }
                    else
                    {
                        // C := alpha*A'*B + alpha*B'*A + beta*C
                        for (columnIndex = 0; columnIndex < n; columnIndex++)
                        {
                            temporaryIndexFour = bOffset + columnIndex * ldb;
                            temporaryIndex = cOffset + columnIndex * ldc;
                            // Lower part only
                            for (int i = columnIndex; i < n; i++)
                            {
                                multiplierOne = 0.0;
                                multiplierTwo = 0.0;
                                // temporaryIndexFive (column j of A) does not depend on i, but it
                                // is set here next to the column starts of A and B for index i.
                                // With these and temporaryIndexFour, the inner loop only needs to
                                // add rowIndex.
                                temporaryIndexFive = aOffset + columnIndex * lda;
                                int temporaryIndexSix = aOffset + i * lda;
                                int temporaryIndexSeven = bOffset + i * ldb;

                                for (rowIndex = 0; rowIndex < k; rowIndex++)
                                {
                                    multiplierOne += a[temporaryIndexSix + rowIndex] * b[temporaryIndexFour + rowIndex];
                                    multiplierTwo +=
                                        b[temporaryIndexSeven + rowIndex] * a[temporaryIndexFive + rowIndex];
                                }

                                if (beta == 0.0)
                                    c[temporaryIndex + i] = 0.0;
                                else if (beta != 1.0)
                                    c[temporaryIndex + i] *= beta;

                                c[temporaryIndex + i] += alpha * multiplierOne + alpha * multiplierTwo;
                            }
                        }
                    }
                }
            }
        }

        internal partial class ParallelProvider : BlasLevel3
        {
            /// <summary>
            /// Every Parallel call below passes these options, and their MaxDegreeOfParallelism
            /// also sets the chunk size of the column partitions.
            /// </summary>
            ParallelOptions parallelOptions;
            /// <summary>
            /// Used by the contiguous fast path of the first LowerFromUpper overload.
            /// </summary>
            BlasLevel1 blasLevelOne;
            BlasLevel2 blasLevelTwo;

            /// <summary>
            /// All three collaborators are obtained for the same workerCount.
            /// </summary>
            public ParallelProvider(int workerCount)
            {
                parallelOptions = Provider.ParallelSettings.GetParallelOptions(workerCount);
                blasLevelOne = ManagedBlasLevel1.GetProvider(workerCount);
                blasLevelTwo = ManagedBlasLevel2.GetProvider(workerCount);
            }

            /// <summary>
            /// Multiplies a block by beta: starting at mOffset, it covers rowCount strides of ldm
            /// elements and scales the first columnCount entries of each stride. Here c counts the
            /// strides and r the entries within one. On the strided paths, a beta of one leaves the
            /// block unchanged.
            /// </summary>
            public void LowerFromUpper(int columnCount, int rowCount, double beta, double[] m, int mOffset, int ldm)
            {
                // When columnCount equals ldm the strides touch end to end, so the block is one
                // run of columnCount * rowCount values and a single Dscal covers it. For example,
                // columnCount = ldm = 4 and rowCount = 3 gives 12 consecutive entries. On this
                // path, beta is passed to Dscal as it is, including zero and one.
                if (columnCount == ldm)
                {
                    blasLevelOne.Dscal(
                        columnCount * rowCount,
                        beta,
                        m,
                        mOffset, 1);
                }
                else if (beta == 0.0)
                {
                    // Each iteration writes only its own stride, so the iterations need no
                    // locking. Assigning zero rather than multiplying by zero discards any NaN
                    // already present.
                    Parallel.For(
                        0,
                        rowCount,
                        parallelOptions,
                       c =>
                       {
                           int columnOffset = mOffset + c * ldm;
                           for (int r = 0; r < columnCount; r++)
                               m[columnOffset + r] = 0.0;

                       });
                }
                else if (beta != 1.0)
                {
                    Parallel.For(
                        0,
                        rowCount,
                        parallelOptions,
                      c =>
                      {
                          int columnOffset = mOffset + c * ldm;
                          for (int r = 0; r < columnCount; r++)
                              m[columnOffset + r] *= beta;

                      });
                }
            }

            /// <summary>
            /// Multiplies by beta the upper or lower triangle, diagonal included, of the first
            /// rowCount strides of a block at mOffset with leading dimension ldm. The opposite
            /// triangle is not touched, and a beta of one changes nothing.
            /// </summary>
            public void LowerFromUpper(
                int size,
                int rowCount,
                MatrixTriangle triangleMode,
                double beta,
                double[] m,
                int mOffset,
                int ldm)
            {
                if (triangleMode == MatrixTriangle.Upper)
                {
                    if (beta == 0.0)
                    {
                        // In the upper case, stride c covers entries 0 through c, so rowCount = 3
                        // touches 1 + 2 + 3 = 6 values. Zeroing runs on the calling thread, while
                        // other beta values are spread over tasks.
                        for (int c = 0; c < rowCount; c++)
                        {
                            int columnOffset = mOffset + c * ldm;
                            for (int r = 0; r <= c; r++)
                                m[columnOffset + r] = 0.0;
                        }
                    }
                    else if (beta != 1.0)
                    {
                        // Each iteration scales a distinct stride, so concurrent writes never
                        // overlap.
                        Parallel.For(
                            0,
                            rowCount,
                            parallelOptions,
                          c =>
                          {
                              int columnOffset = mOffset + c * ldm;
                              for (int r = 0; r <= c; r++)
                                  m[columnOffset + r] *= beta;

                          });
                    }
                }
                else
                {
                    if (beta == 0.0)
                    {
                        // In the lower case, stride c covers entries c through rowCount - 1, so
                        // rowCount = 3 touches 3 + 2 + 1 = 6 values.
                        for (int c = 0; c < rowCount; c++)
                        {
                            int columnOffset = mOffset + c * ldm;
                            for (int r = c; r < rowCount; r++)
                                m[columnOffset + r] = 0.0;
                        }
                    }
                    else if (beta != 1.0)
                    {
                        Parallel.For(
                            0,
                            rowCount,
                            parallelOptions,
                          c =>
                          {
                              int columnOffset = mOffset + c * ldm;
                              for (int r = c; r < rowCount; r++)
                                  m[columnOffset + r] *= beta;

                          });
                    }
                }
            }

            /// <summary>
            /// Computes C := alpha * op(A) * op(B) + beta * C for an m by n matrix C with inner
            /// size k. op leaves its operand unchanged for None or Conjugate, since conjugating a
            /// real value changes nothing, and transposes it for any other value.
            /// </summary>
            public override void Dgemm(
                TransposeOperation transA,
                TransposeOperation transB,
                int m,
                int n,
                int k,
                double alpha,
                double[] a,
                int aOffset,
                int lda,
                double[] b,
                int bOffset,
                int ldb,
                double beta,
                double[] c,
                int cOffset,
                int ldc)
            {
                // Wraps each array with its offset and leading dimension so the kernels can index
                // with two subscripts instead of computing offsets.
                var A = new Provider.Matrix<double>(a, aOffset, lda);
                var B = new Provider.Matrix<double>(b, bOffset, ldb);
                var C = new Provider.Matrix<double>(c, cOffset, ldc);
                
                // Third operand: None or Conjugate
                if (transB == TransposeOperation.None ||
                    transB == TransposeOperation.Conjugate)
                {
                    // Second operand: None or Conjugate
                    if (transA == TransposeOperation.None ||
                        transA == TransposeOperation.Conjugate)
                    {
                        // C := alpha*A*B + beta*C
                        Parallel.ForEach(
                            Partitioner.Create(0, n, (n - 1) / parallelOptions.MaxDegreeOfParallelism + 1),
                            parallelOptions,
                            range =>
                            {
                                // The partitioner splits 0..n into ranges of (n - 1) /
                                // MaxDegreeOfParallelism + 1 columns, which rounds n /
                                // MaxDegreeOfParallelism up. For example, n = 10 with 4 workers
                                // gives [0,3), [3,6), [6,9) and [9,10). The formula relies on a
                                // positive MaxDegreeOfParallelism. Each task owns whole columns of
                                // C.
                                for (int column = range.Item1; column < range.Item2; column++)
                                {
                                    for (int row = 0; row < m; row++)
                                    {
                                        // Each entry of C is finished in one pass: the k-term dot
                                        // product is built in a local, then beta and alpha are
                                        // applied, so no partial sums are ever stored in C.
                                        double sum = 0.0;
                                        for (int index = 0; index < k; index++)
                                            sum += B[index, column] * A[row, index];

                                        // A zero beta assigns rather than scales, so earlier
                                        // contents of C, NaN included, do not reach the result. A
                                        // beta of one skips the multiply.
                                        if (beta == 0.0)
                                            C[row, column] = 0.0;
                                        else if (beta != 1.0)
                                            C[row, column] *= beta;

                                        C[row, column] += alpha * sum;
                                    }
                                }
                            });
                    }
                    else
                    {
                        // C := alpha * A' * B + beta * C
                        Parallel.ForEach(
                            Partitioner.Create(0, n, (n - 1) / parallelOptions.MaxDegreeOfParallelism + 1),
                            parallelOptions,
                            range =>
                            {
                                for (int column = range.Item1; column < range.Item2; column++)
                                {
                                    for (int row = 0; row < m; row++)
                                    {
                                        double sum = 0.0;
                                        // A is read as A[index, row], that is, as its transpose,
                                        // while B is used as it is.
                                        for (int index = 0; index < k; index++)
                                            sum += B[index, column] * A[index, row];

                                        if (beta == 0.0)
                                            C[row, column] = 0.0;
                                        else if (beta != 1.0)
                                            C[row, column] *= beta;

                                        C[row, column] += alpha * sum;
                                    }
                                }
                            });
                    }
                }
                else
                {
                    // Second operand: None or Conjugate
                    if (transA == TransposeOperation.None || 
                        transA == TransposeOperation.Conjugate)
                    {
                        // C := alpha * A * B' + beta * C
                        Parallel.ForEach(
                            Partitioner.Create(0, n, (n - 1) / parallelOptions.MaxDegreeOfParallelism + 1),
                            parallelOptions,
                            range =>
                            {
                                for (int column = range.Item1; column < range.Item2; column++)
                                {
                                    for (int row = 0; row < m; row++)
                                    {
                                        double sum = 0.0;
                                        // B is read as B[column, index], its transpose, while A is
                                        // used as it is.
                                        for (int index = 0; index < k; index++)
                                            sum += A[row, index] * B[column, index];

                                        if (beta == 0.0)
                                            C[row, column] = 0.0;
                                        else if (beta != 1.0)
                                            C[row, column] *= beta;

                                        C[row, column] += alpha * sum;
                                    }
                                }
                            });
                    }
                    else
                    {
                        // C := alpha * A' * B' + beta * C
                        Parallel.ForEach(
                            Partitioner.Create(0, n, (n - 1) / parallelOptions.MaxDegreeOfParallelism + 1),
                            parallelOptions,
                            range =>
                            {
                                for (int column = range.Item1; column < range.Item2; column++)
                                {
                                    for (int row = 0; row < m; row++)
                                    {
                                        double sum = 0.0;
                                        // Both operands are transposed here: A[index, row] and
                                        // B[column, index].
                                        for (int index = 0; index < k; index++)
                                            sum += A[index, row] * B[column, index];

                                        if (beta == 0.0)
                                            C[row, column] = 0.0;
                                        else if (beta != 1.0)
                                            C[row, column] *= beta;

                                        C[row, column] += alpha * sum;
                                    }
                                }
                            });
                    }
                }
            }
            
            /// <summary>
            /// Computes C := alpha * A * B + beta * C when side is Left (A is m by m), or C :=
            /// alpha * B * A + beta * C otherwise (A is n by n). A is symmetric, and only the
            /// triangle named by triangleMode is read; entries from the other triangle are obtained
            /// by swapping the two subscripts. In every case the work is split over the n columns
            /// of C.
            /// </summary>
            public override void Dsymm(
                MatrixOperationSide side,
                MatrixTriangle triangleMode,
                int m,
                int n,
                double alpha,
                double[] a,
                int aOffset,
                int lda,
                double[] b,
                int bOffset,
                int ldb,
                double beta,
                double[] c,
                int cOffset,
                int ldc)
            {
                var A = new Provider.Matrix<double>(a, aOffset, lda);
                var B = new Provider.Matrix<double>(b, bOffset, ldb);
                var C = new Provider.Matrix<double>(c, cOffset, ldc);

                if (side == MatrixOperationSide.Left)
                {
                    if (triangleMode == MatrixTriangle.Upper)
                    {
                        // C := alpha * A * B + beta * C
                        Parallel.ForEach(
                            Partitioner.Create(0, n, (n - 1) / parallelOptions.MaxDegreeOfParallelism + 1),
                            parallelOptions,
                            range =>
                            {
                                for (int column = range.Item1; column < range.Item2; column++)
                                {
                                    for (int row = 0; row < m; row++)
                                    {
                                        // Left and upper: for index below row, the needed A[row,
                                        // index] lies in the lower triangle, so its mirror
                                        // A[index, row] is read instead. With m = 3 and row = 1,
                                        // the sum is A[0,1]*B[0,col] + A[1,1]*B[1,col] +
                                        // A[1,2]*B[2,col].
                                        double sum = 0.0;
                                        for (int index = 0; index < row; index++)
                                            sum += A[index, row] * B[index, column];

                                        sum += A[row, row] * B[row, column];
                                        for (int index = row + 1; index < m; index++)
                                            sum += A[row, index] * B[index, column];

                                        if (beta == 0.0)
                                            C[row, column] = 0.0;
                                        else if (beta != 1.0)
                                            C[row, column] *= beta;

                                        C[row, column] += alpha * sum;
                                    }
                                }
                            });
                    }
                    else
                    {
                        // C := alpha * A * B + beta * C
                        Parallel.ForEach(
                            Partitioner.Create(0, n, (n - 1) / parallelOptions.MaxDegreeOfParallelism + 1),
                            parallelOptions,
                            range =>
                            {
                                for (int column = range.Item1; column < range.Item2; column++)
                                {
                                    for (int row = 0; row < m; row++)
                                    {
                                        double sum = 0.0;
                                        // Left and lower: A[row, index] is read for index up to
                                        // row, diagonal included, and the mirrored A[index, row]
                                        // for the rest, so every read has a first subscript at
                                        // least as large as its second.
                                        for (int index = 0; index <= row; index++)
                                            sum += A[row, index] * B[index, column];

                                        for (int index = row + 1; index < m; index++)
                                            sum += A[index, row] * B[index, column];

                                        if (beta == 0.0)
                                            C[row, column] = 0.0;
                                        else if (beta != 1.0)
                                            C[row, column] *= beta;

                                        C[row, column] += alpha * sum;
                                    }
                                }
                            });
                    }
                }
                else
                {
                    if (triangleMode == MatrixTriangle.Upper)
                    {
                        // C := alpha * B * A + beta * C
                        Parallel.ForEach(
                            Partitioner.Create(0, n, (n - 1) / parallelOptions.MaxDegreeOfParallelism + 1),
                            parallelOptions,
                            range =>
                            {
                                for (int column = range.Item1; column < range.Item2; column++)
                                {
                                    for (int row = 0; row < m; row++)
                                    {
                                        double sum = 0.0;
                                        // Right and upper: the sum runs over row `row` of B,
                                        // reading A[index, column] up to the diagonal and
                                        // A[column, index] beyond it, so every read stays in the
                                        // upper triangle.
                                        for (int index = 0; index <= column; index++)
                                            sum += A[index, column] * B[row, index];

                                        for (int index = column + 1; index < n; index++)
                                            sum += A[column, index] * B[row, index];

                                        if (beta == 0.0)
                                            C[row, column] = 0.0;
                                        else if (beta != 1.0)
                                            C[row, column] *= beta;

                                        C[row, column] += alpha * sum;
                                    }
                                }
                            });
                    }
                    else
                    {
                        // C := alpha * B * A + beta * C
                        Parallel.ForEach(
                            Partitioner.Create(0, n, (n - 1) / parallelOptions.MaxDegreeOfParallelism + 1),
                            parallelOptions,
                            range =>
                            {
                                for (int column = range.Item1; column < range.Item2; column++)
                                {
                                    for (int row = 0; row < m; row++)
                                    {
                                        double sum = 0.0;
                                        // Right and lower: A[column, index] is read left of the
                                        // diagonal, A[column, column] on it and A[index, column]
                                        // below it, so every first subscript is at least as large
                                        // as the second.
                                        for (int index = 0; index < column; index++)
                                            sum += A[column, index] * B[row, index];

                                        sum += A[column, column] * B[row, column];
                                        for (int index = column + 1; index < n; index++)
                                            sum += A[index, column] * B[row, index];

                                        if (beta == 0.0)
                                            C[row, column] = 0.0;
                                        else if (beta != 1.0)
                                            C[row, column] *= beta;

                                        C[row, column] += alpha * sum;
                                    }
                                }
                            });
                    }
                }
            }
        }
    }
}
