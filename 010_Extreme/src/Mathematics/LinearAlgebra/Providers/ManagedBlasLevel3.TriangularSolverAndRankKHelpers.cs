/*
 * Solves triangular systems in place for a block of right-hand-side columns, and applies symmetric
 * rank-k and rank-2k updates to one triangle of a column-major matrix. Each helper keeps its
 * operands in fields, which the caller must fill before calling. The routines that take a
 * Tuple<int, int> handle the half-open column range [Item1, Item2). Each such column is read and
 * written only for itself, so disjoint ranges touch disjoint columns. The single-column right-side
 * solvers read other columns of the same array, so they must run in a fixed column order.
 */
using System;

namespace Extreme.Mathematics.LinearAlgebra.Providers
{
    /// <summary>
    /// A managed (C#) implementation of the BLAS Level 3 specification.
    /// </summary>
    public sealed partial class ManagedBlasLevel3 : BlasLevel3
    {
        internal partial class __PrivateBlasLevel3 : BlasLevel3
        {
            private sealed partial class TriangularRangeSolver
            {
                /// <summary>
                /// Forward substitution by dot products: for each column, row i becomes (alpha
                /// times its old value, minus the dot of the already-solved rows 0..i-1 with the
                /// leading i entries of the i-th stride block of the coefficient array), divided by
                /// that block's entry i. For dimension 2 and stride s: x0 = alpha*b0/a[0], then x1
                /// = (alpha*b1 - a[s]*x0)/a[s+1].
                /// </summary>
                public void ForwardSubstituteDot(Tuple<int, int> range)
                {
                    for (int column = range.Item1; column < range.Item2; column++)
                    {
                        // Each column's start is recomputed from the range column, so the columns
                        // do not depend on one another.
                        int iColB = c32735a84b75126aa70901456e4717117 + column * c3ac145279f30f58ee6fc32d73348ebb9;
                        for (int i = 0; i < ce5c643323d42b7784f644a347948405f; i++)
                        {
                            // Alpha is applied to each element as it is read, so no separate
                            // scaling pass is needed.
                            double sum = c886f04525ed24bcf126c7ede40a08c7e * c27f14ccac01f246137aba6bffd679a0a[iColB + i];
                            // Entries l < i were overwritten earlier in this same loop and already
                            // hold solved values, which is why rows must run in increasing order.
                            for (int l = 0; l < i; l++)
                            {
                                sum -= c523053a588957926b44e680b6fa12dc4[c0cc1c2f2976bfd5267b39aeb225d10fe + i * c4d2c3a0775fc0d11787e989aa8b9281a + l] * c27f14ccac01f246137aba6bffd679a0a[iColB + l];
                            }

                            // A zero diagonal entry yields infinity or NaN here; nothing checks
                            // for it.
                            sum /= c523053a588957926b44e680b6fa12dc4[c0cc1c2f2976bfd5267b39aeb225d10fe + i * c4d2c3a0775fc0d11787e989aa8b9281a + i];
                            c27f14ccac01f246137aba6bffd679a0a[iColB + i] = sum;
                        }
                    }
                }

                /// <summary>
                /// Same as ForwardSubstituteDot, but the diagonal is taken to be one, so there is
                /// no division and diagonal entries are never read.
                /// </summary>
                public void ForwardSubstituteDotUnit(Tuple<int, int> range)
                {
                    for (int column = range.Item1; column < range.Item2; column++)
                    {
                        int iColB = c32735a84b75126aa70901456e4717117 + column * c3ac145279f30f58ee6fc32d73348ebb9;
                        for (int i = 0; i < ce5c643323d42b7784f644a347948405f; i++)
                        {
                            double sum = c886f04525ed24bcf126c7ede40a08c7e * c27f14ccac01f246137aba6bffd679a0a[iColB + i];
                            for (int l = 0; l < i; l++)
                            {
                                sum -= c523053a588957926b44e680b6fa12dc4[c0cc1c2f2976bfd5267b39aeb225d10fe + i * c4d2c3a0775fc0d11787e989aa8b9281a + l] * c27f14ccac01f246137aba6bffd679a0a[iColB + l];
                            }

                            c27f14ccac01f246137aba6bffd679a0a[iColB + i] = sum;
                        }
                    }
                }

                /// <summary>
                /// Column-oriented (axpy) forward substitution: once a row is solved, its multiple
                /// of the entries below the diagonal in the i-th stride block is subtracted from
                /// all later rows of the same column.
                /// </summary>
                public void ForwardSubstituteAxpy(Tuple<int, int> range)
                {
                    // The column start is set once from range.Item1 and then advanced by the
                    // stride, so the range start must be the first column processed.
                    int iColB = c32735a84b75126aa70901456e4717117 + range.Item1 * c3ac145279f30f58ee6fc32d73348ebb9;
                    for (int column = range.Item1; column < range.Item2; column++)
                    {
                        for (int i = 0; i < ce5c643323d42b7784f644a347948405f; i++)
                        {
                            // The whole column is scaled by alpha first, because the elimination
                            // below changes later rows before they are solved.
                            c27f14ccac01f246137aba6bffd679a0a[iColB + i] *= c886f04525ed24bcf126c7ede40a08c7e;
                        }

                        int iColA = c0cc1c2f2976bfd5267b39aeb225d10fe;
                        for (int i = 0; i < ce5c643323d42b7784f644a347948405f; i++)
                        {
                            // iColA always points to the start of the i-th stride block, so iColA
                            // + i is its diagonal entry.
                            double x = c27f14ccac01f246137aba6bffd679a0a[iColB + i] / c523053a588957926b44e680b6fa12dc4[iColA + i];
                            c27f14ccac01f246137aba6bffd679a0a[iColB + i] = x;
                            // Rows below i receive x times the matching entries of that block,
                            // which are the entries under the diagonal.
                            for (int l = i + 1; l < ce5c643323d42b7784f644a347948405f; l++)
                            {
                                c27f14ccac01f246137aba6bffd679a0a[iColB + l] -= x * c523053a588957926b44e680b6fa12dc4[iColA + l];
                            }

                            iColA += c4d2c3a0775fc0d11787e989aa8b9281a;
                        }

                        iColB += c3ac145279f30f58ee6fc32d73348ebb9;
                    }
                }

                /// <summary>
                /// Unit-diagonal axpy forward substitution: there is no division, so the value in
                /// row i is already final when it is used to eliminate the rows below it.
                /// </summary>
                public void ForwardSubstituteAxpyUnit(Tuple<int, int> range)
                {
                    int iColB = c32735a84b75126aa70901456e4717117 + range.Item1 * c3ac145279f30f58ee6fc32d73348ebb9;
                    for (int column = range.Item1; column < range.Item2; column++)
                    {
                        int iEnd = iColB + ce5c643323d42b7784f644a347948405f;
                        for (int iElement = iColB; iElement < iEnd; iElement++)
                        {
                            c27f14ccac01f246137aba6bffd679a0a[iElement] *= c886f04525ed24bcf126c7ede40a08c7e;
                        }

                        for (int i = 0; i < ce5c643323d42b7784f644a347948405f; i++)
                        {
                            // iA starts just below the diagonal of the i-th stride block and steps
                            // down one entry for each later row.
                            int iA = c0cc1c2f2976bfd5267b39aeb225d10fe + i * c4d2c3a0775fc0d11787e989aa8b9281a + i + 1;
                            double x = c27f14ccac01f246137aba6bffd679a0a[iColB + i];
                            for (int l = i + 1; l < ce5c643323d42b7784f644a347948405f; l++)
                            {
                                c27f14ccac01f246137aba6bffd679a0a[iColB + l] -= x * c523053a588957926b44e680b6fa12dc4[iA++];
                            }
                        }

                        iColB += c3ac145279f30f58ee6fc32d73348ebb9;
                    }
                }

                /// <summary>
                /// Backward substitution by dot products, rows running from the last to the first.
                /// Each row subtracts the solved rows i+1..n-1 weighted by entries past the
                /// diagonal in the i-th stride block, then divides by that block's diagonal.
                /// </summary>
                public void BackSubstituteDot(Tuple<int, int> range)
                {
                    int iColB = c32735a84b75126aa70901456e4717117 + range.Item1 * c3ac145279f30f58ee6fc32d73348ebb9;
                    for (int column = range.Item1; column < range.Item2; column++)
                    {
                        // iColA starts one block past the end and is decremented before use, so
                        // inside the loop it equals the offset plus i times the stride.
                        int iColA = c0cc1c2f2976bfd5267b39aeb225d10fe + ce5c643323d42b7784f644a347948405f * c4d2c3a0775fc0d11787e989aa8b9281a;
                        for (int i = ce5c643323d42b7784f644a347948405f - 1; i >= 0; i--)
                        {
                            iColA -= c4d2c3a0775fc0d11787e989aa8b9281a;
                            double sum = c886f04525ed24bcf126c7ede40a08c7e * c27f14ccac01f246137aba6bffd679a0a[iColB + i];
                            for (int l = i + 1; l < ce5c643323d42b7784f644a347948405f; l++)
                            {
                                // Rows l > i were solved earlier in this descending loop.
                                sum -= c523053a588957926b44e680b6fa12dc4[iColA + l] * c27f14ccac01f246137aba6bffd679a0a[iColB + l];
                            }

                            sum /= c523053a588957926b44e680b6fa12dc4[iColA + i];
                            c27f14ccac01f246137aba6bffd679a0a[iColB + i] = sum;
                        }

                        iColB += c3ac145279f30f58ee6fc32d73348ebb9;
                    }
                }

                /// <summary>
                /// Unit-diagonal backward substitution: same as BackSubstituteDot without the
                /// division, with the block index recomputed for each row.
                /// </summary>
                public void BackSubstituteDotUnit(Tuple<int, int> range)
                {
                    int iColB = c32735a84b75126aa70901456e4717117 + range.Item1 * c3ac145279f30f58ee6fc32d73348ebb9;
                    for (int column = range.Item1; column < range.Item2; column++)
                    {
                        for (int i = ce5c643323d42b7784f644a347948405f - 1; i >= 0; i--)
                        {
                            double sum = c886f04525ed24bcf126c7ede40a08c7e * c27f14ccac01f246137aba6bffd679a0a[iColB + i];
                            for (int l = i + 1; l < ce5c643323d42b7784f644a347948405f; l++)
                            {
                                sum -= c523053a588957926b44e680b6fa12dc4[c0cc1c2f2976bfd5267b39aeb225d10fe + i * c4d2c3a0775fc0d11787e989aa8b9281a + l] * c27f14ccac01f246137aba6bffd679a0a[iColB + l];
                            }

                            c27f14ccac01f246137aba6bffd679a0a[iColB + i] = sum;
                        }

                        iColB += c3ac145279f30f58ee6fc32d73348ebb9;
                    }
                }
            }

            /// <summary>
            /// Per-column triangular solves whose operands are public fields; each method handles
            /// one column index given by the caller.
            /// </summary>
            private sealed class TriangularColumnSolver
            {
                /// <summary>
                /// n is the number of rows per column of b. m is the column count, used only by
                /// SolveRightBackward to reverse its index.
                /// </summary>
                public int n;
                public int m;
                public double alpha;
                public double[] a;
                public int offsetA;
                public int strideA;
                public double[] b;
                public int offsetB;
                public int strideB;

                /// <summary>
                /// Backward substitution for one column against column-major storage: the column is
                /// scaled by alpha, then from the last row up, each row is divided by its diagonal
                /// and its multiple is subtracted from the rows above it.
                /// </summary>
                public void BackSubstituteAxpy(int column)
                {
                    int iColB = offsetB + column * strideB;
                    for (int i = 0; i < n; i++)
                    {
                        b[iColB + i] *= alpha;
                    }

                    // For n = 2: x1 = alpha*b1/a11, then b0 becomes alpha*b0 - x1*a01, and then x0
                    // = b0/a00.
                    for (int i = n - 1; i >= 0; i--)
                    {
                        int iColA = offsetA + i * strideA;
                        b[iColB + i] /= a[iColA + i];
                        for (int l = 0; l < i; l++)
                        {
                            b[iColB + l] -= b[iColB + i] * a[iColA + l];
                        }
                    }
                }

                /// <summary>
                /// Solves from the right with a unit diagonal: the column becomes alpha times
                /// itself, minus each earlier column l of b weighted by entry l of stride block
                /// 'column' of a.
                /// </summary>
                public void SolveRightForwardUnit(int column)
                {
                    int iColB = offsetB + column * strideB;
                    int iColA = offsetA + column * strideA;
                    for (int i = 0; i < n; i++)
                    {
                        b[iColB + i] *= alpha;
                    }

                    // Columns 0..column-1 are read as final results, so calls must go in
                    // increasing column order and cannot overlap with the columns they read.
                    for (int l = 0; l < column; l++)
                    {
                        int iOtherColB = offsetB + l * strideB;
                        double factor = a[iColA + l];
                        for (int i = 0; i < n; i++)
                        {
                            b[iColB + i] -= factor * b[iOtherColB + i];
                        }
                    }
                }

                /// <summary>
                /// Solves from the right going backwards: it subtracts later columns weighted by
                /// entries of stride block 'column' of a, then divides by that block's diagonal.
                /// </summary>
                public void SolveRightBackward(int reverseIndex)
                {
                    // Index 0 maps to the last column. With m = 3, index 0 gives column 2 with
                    // nothing subtracted, 1 gives column 1 using column 2, and 2 gives column 0
                    // using columns 1 and 2. Indices must therefore be processed in increasing
                    // order.
                    int column = m - 1 - reverseIndex;
                    int iColB = offsetB + column * strideB;
                    for (int i = 0; i < n; i++)
                    {
                        b[iColB + i] *= alpha;
                    }

                    for (int l = column + 1; l < m; l++)
                    {
                        for (int i = 0; i < n; i++)
                        {
                            b[iColB + i] -= a[offsetA + column * strideA + l] * b[offsetB + l * strideB + i];
                        }
                    }

                    // The division comes after all the subtractions, because the subtracted terms
                    // already carry alpha from the scaling step.
                    for (int i = 0; i < n; i++)
                    {
                        b[iColB + i] /= a[offsetA + column * strideA + column];
                    }
                }

                /// <summary>
                /// Single-column form of the unit-diagonal axpy forward substitution in
                /// TriangularRangeSolver, with the same indexing and order.
                /// </summary>
                public void ForwardSubstituteAxpyUnit(int column)
                {
                    int iColB = offsetB + column * strideB;
                    int iEnd = iColB + n;
                    for (int iElement = iColB; iElement < iEnd; iElement++)
                    {
                        b[iElement] *= alpha;
                    }

                    for (int i = 0; i < n; i++)
                    {
                        int iA = offsetA + i * strideA + i + 1;
                        double x = b[iColB + i];
                        for (int l = i + 1; l < n; l++)
                        {
                            b[iColB + l] -= x * a[iA++];
                        }
                    }
                }
            }

            /// <summary>
            /// Adds alpha times A times its transpose, or the transpose times A, to beta times c.
            /// Only the triangle selected by the method name is written, and only the rows on or on
            /// one side of each column's diagonal.
            /// </summary>
            private sealed class SymmetricRankKUpdate
            {
                /// <summary>
                /// Reference to the enclosing provider, used only to reach its level-1 scaling
                /// routine.
                /// </summary>
                public __PrivateBlasLevel3 owner;
                public int n;
                public int k;
                public double alpha;
                public double[] a;
                public int offsetA;
                public int strideA;
                public double beta;
                public double[] c;
                public int offsetC;
                public int strideC;

                /// <summary>
                /// A is n-by-k column-major: entry (r, l) sits at offsetA + l*strideA + r. After
                /// this method, c(iRow, iCol) = beta*c + alpha*sum over l of A(iRow, l)*A(iCol, l),
                /// for rows 0..iCol.
                /// </summary>
                public void UpdateUpperNoTranspose(Tuple<int, int> range)
                {
                    for (int iCol = range.Item1; iCol < range.Item2; iCol++)
                    {
                        int iColC = offsetC + iCol * strideC;
                        // Scales the iCol+1 upper entries of the column, from row 0 through the
                        // diagonal, before the products are accumulated.
                        owner.level1.Dscal(iCol + 1, beta, c, iColC, 1);
                        for (int l = 0; l < k; l++)
                        {
                            // Alpha is folded into the per-l factor once, rather than into every
                            // row term.
                            double factor = alpha * a[offsetA + l * strideA + iCol];
                            for (int iRow = 0; iRow <= iCol; iRow++)
                            {
                                c[iColC + iRow] += factor * a[offsetA + l * strideA + iRow];
                            }
                        }
                    }
                }

                /// <summary>
                /// Here A is read as k-by-n: column r starts at offsetA + r*strideA, so each sum is
                /// the dot product of columns iRow and iCol of that storage.
                /// </summary>
                public void UpdateUpperTranspose(Tuple<int, int> range)
                {
                    for (int iCol = range.Item1; iCol < range.Item2; iCol++)
                    {
                        int iColC = offsetC + iCol * strideC;
                        for (int iRow = 0; iRow <= iCol; iRow++)
                        {
                            double sum = 0d;
                            for (int l = 0; l < k; l++)
                            {
                                sum += a[offsetA + iRow * strideA + l] * a[offsetA + iCol * strideA + l];
                            }

                            // When beta is zero the old value is replaced rather than multiplied,
                            // so earlier contents of c, even NaN, do not carry into the result.
                            // When beta is one it is left unchanged.
                            if (beta == 0d)
                                c[iColC + iRow] = 0d;
                            else if (beta != 1d)
                                c[iColC + iRow] *= beta;
                            c[iColC + iRow] += alpha * sum;
                        }
                    }
                }

                /// <summary>
                /// Lower-triangle counterpart of UpdateUpperNoTranspose: it writes rows iCol..n-1
                /// of each column.
                /// </summary>
                public void UpdateLowerNoTranspose(Tuple<int, int> range)
                {
                    for (int iCol = range.Item1; iCol < range.Item2; iCol++)
                    {
                        int iColC = offsetC + iCol * strideC;
                        // The start index offsetC + iCol + iCol*strideC is the diagonal entry, and
                        // n - iCol entries run from there to the last row.
                        owner.level1.Dscal(n - iCol, beta, c, offsetC + iCol + iCol * strideC, 1);
                        for (int l = 0; l < k; l++)
                        {
                            double factor = alpha * a[offsetA + iCol + l * strideA];
                            for (int iRow = iCol; iRow < n; iRow++)
                            {
                                c[iColC + iRow] += factor * a[offsetA + iRow + l * strideA];
                            }
                        }
                    }
                }

                /// <summary>
                /// Lower-triangle counterpart of UpdateUpperTranspose, filling rows iCol..n-1 with
                /// inline beta handling.
                /// </summary>
                public void UpdateLowerTranspose(Tuple<int, int> range)
                {
                    for (int iCol = range.Item1; iCol < range.Item2; iCol++)
                    {
                        int iColC = offsetC + iCol * strideC;
                        for (int iRow = iCol; iRow < n; iRow++)
                        {
                            double sum = 0d;
                            for (int l = 0; l < k; l++)
                            {
                                sum += a[offsetA + iRow * strideA + l] * a[offsetA + iCol * strideA + l];
                            }

                            if (beta == 0d)
                                c[iColC + iRow] = 0d;
                            else if (beta != 1d)
                                c[iColC + iRow] *= beta;
                            c[iColC + iRow] += alpha * sum;
                        }
                    }
                }
            }

            private sealed partial class SymmetricRank2KUpdate
            {
                /// <summary>
                /// Fields mirror SymmetricRankKUpdate, plus the second operand b, which uses the
                /// same column-major layout as a.
                /// </summary>
                public __PrivateBlasLevel3 owner;
                public int n;
                public int k;
                public double alpha;
                public double[] a;
                public int offsetA;
                public int strideA;
                public double[] b;
                public int offsetB;
                public int strideB;
                public double beta;
                public double[] c;
                public int offsetC;
                public int strideC;

                /// <summary>
                /// Upper-triangle rank-2k update: c(iRow, iCol) = beta*c + alpha*sum over l of
                /// (A(iRow,l)*B(iCol,l) + B(iRow,l)*A(iCol,l)), for rows 0..iCol of each column in
                /// the range.
                /// </summary>
                public void UpdateUpperNoTranspose(Tuple<int, int> range)
                {
                    for (int iCol = range.Item1; iCol < range.Item2; iCol++)
                    {
                        int iColC = offsetC + iCol * strideC;
                        owner.level1.Dscal(iCol + 1, beta, c, iCol * strideC + offsetC, 1);
                        for (int l = 0; l < k; l++)
                        {
                            // Both factors already include alpha, so the inner loop needs only one
                            // multiply-add per operand.
                            double factorA = alpha * a[offsetA + iCol + l * strideA];
                            double factorB = alpha * b[offsetB + iCol + l * strideB];
                            for (int iRow = 0; iRow <= iCol; iRow++)
                            {
                                c[iColC + iRow] += factorB * a[offsetA + l * strideA + iRow] + factorA * b[offsetB + l * strideB + iRow];
                            }
                        }
                    }
                }
            }
        }
    }
}
