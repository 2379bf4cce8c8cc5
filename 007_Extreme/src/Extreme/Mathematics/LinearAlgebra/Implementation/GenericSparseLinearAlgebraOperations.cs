/*
 * Computes sparse-times-dense matrix and vector products and solves sparse triangular systems for
 * real T and Complex<T>, with A held column by column: for column j, positions pointerB[j] up to
 * pointerE[j] - 1 of the rows and values arrays give each stored entry's row index and value. Each
 * public method first hands the whole call to providerOperations when SetProvider has installed
 * one. Otherwise it picks a private helper by MatrixStructure and stored triangle, and for solves
 * by the layout of y. In most paths beta scales the output first, and the sparse loops then only
 * add products into it. The real and complex overloads walk the arrays in the same order and
 * differ only in how the arithmetic is written.
 */
using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Providers;

namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    /// <summary>
    /// Managed fallback for the sparse operations; its one instance field, providerOperations,
    /// decides on every call whether the loops below run or the call is forwarded.
    /// </summary>
    public class GenericSparseLinearAlgebraOperations<T>
        : SparseLinearAlgebraOperations<T>
    {
        /// Creates a new GenericSparseLinearAlgebraOperations<T>
        public GenericSparseLinearAlgebraOperations()
        {
        }

        /// <summary>
        /// Fixed label for this implementation; it stays "Generic" even after a provider has been
        /// installed and calls are being forwarded.
        /// </summary>
        public override string Name
        {
            get
            {
                return "Generic";
            }
        }

        /// <summary>
        /// Reports Platform.Parallel whatever providerOperations holds, so it describes this class,
        /// not whichever provider ends up doing the work.
        /// </summary>
        public override Platform Platform
        {
            get
            {
                return Platform.Parallel;
            }
        }

        /// <summary>
        /// Null until SetProvider receives a non-null provider. While it is null the managed loops
        /// here do the work. Once it is set, the matrix and vector products and the vector solves
        /// forward their arguments to it unchanged, and the matrix solves reach it one column at a
        /// time through the vector solve.
        /// </summary>
        SparseLinearAlgebraOperations<T> providerOperations;

        /// <summary>
        /// A null provider is ignored rather than clearing the field, so this method can't remove a
        /// provider once one is installed. The field takes whatever provider.SparseLinearAlgebra
        /// returns; if that is null, the managed loops stay in use.
        /// </summary>
        internal void SetProvider(CoreProvider<T> provider)
        {
            if (provider != null)
            {
                providerOperations = provider.SparseLinearAlgebra;
            }
        }

        /// C = alpha * transA(A) * B + beta * C
        public override void MultiplyAndAddInPlace(TransposeOperation transA, int m, int n, int k, T alpha,
            MatrixStructure structure, MatrixTriangle storedTriangle, MatrixDiagonal matrixDiagonal,
            T[] a, int[] aRows, int[] aPointerB, int[] aPointerE, Array2D<T> b, T beta, Array2D<T> c)
        {
            // This quick return comes before any validation: when m or n is zero, or alpha is zero
            // with beta one, C would come out unchanged. In those cases null arrays are not
            // reported and the provider is not called.
            if (m == 0 || n == 0 || (Operations<T>.IsZero(alpha) && Operations<T>.IsOne(beta)))
            {
                return;
            }

            // Delegation happens only after the quick return, so the provider never sees calls
            // that would leave C unchanged.
            if (providerOperations != null)
            {
                providerOperations.MultiplyAndAddInPlace(transA, m, n, k, alpha, structure, storedTriangle, matrixDiagonal, a, aRows,
                    aPointerB, aPointerE, b, beta, c);
                return;
            }

            // The core is static and reads no instance state; it checks its own arguments for null
            // before touching C.
            MultiplyAndAddInPlaceCore(transA, m, n, k, alpha, structure, storedTriangle, matrixDiagonal, a, aRows, aPointerB, aPointerE, b,
                beta, c);
        }

        /// <summary>
        /// Checks the arrays for null, scales C by beta and, unless alpha is zero, routes to the
        /// helper for the structure. The helpers only add into C, so the beta pass has to come
        /// first; moving it after the switch would scale the new product terms as well.
        /// </summary>
        internal static void MultiplyAndAddInPlaceCore(TransposeOperation transA, int m, int n,
            int k, T alpha, MatrixStructure structure, MatrixTriangle storedTriangle, MatrixDiagonal matrixDiagonal, T[] a, int[] aRows, int[] aPointerB, int[] aPointerE,
            Array2D<T> b, T beta, Array2D<T> c)
        {
            if (a == null)
            {
                throw new ArgumentNullException("a");
            }
            if (aRows == null)
            {
                throw new ArgumentNullException("aRows");
            }
            if (aPointerB == null)
            {
                throw new ArgumentNullException("aPointerB");
            }
            if (aPointerE == null)
            {
                throw new ArgumentNullException("aPointerE");
            }
            if (b == null)
            {
                throw new ArgumentNullException("b");
            }
            if (c == null)
            {
                throw new ArgumentNullException("c");
            }

            // The dense kernels from CoreImplementations do every row and column update. The
            // sparse walk only chooses which rows of B and C to combine, and with what factor.
            ILinearAlgebraOperations<T> linearAlgebra = CoreImplementations<T>.RawLinearAlgebra;

            // k1 is the number of leading entries in each C column that the beta pass scales. It
            // is m in the first case and k otherwise.
            int k1 = transA == TransposeOperation.NoTranspose || transA == TransposeOperation.Transpose ? m : k;
            for (int column = 0; column < n; column++)
            {
                linearAlgebra.MultiplyInPlace(k1, beta, c.Column(column));
            }

            // With alpha zero only the beta pass matters, so the sparse arrays are never read past
            // this point.
            if (Operations<T>.IsZero(alpha))
            {
                return;
            }

            switch (structure)
            {
                // Both structures share one path: the helpers apply an off-diagonal stored value
                // at its own position and again at its mirrored position.
                case MatrixStructure.Symmetric:
                case MatrixStructure.Hermitian:
                    // storedTriangle says which half of A the arrays hold; the helper rebuilds the
                    // other half by mirroring.
                    if (storedTriangle == MatrixTriangle.Upper)
                    {
                        MultiplyUpperSymmetric(m, n, k,
                            alpha, matrixDiagonal, a, aRows, aPointerB, aPointerE, b, beta, c);
                    }
                    else
                    {
                        MultiplyLowerSymmetric(m, n, k,
                            alpha, matrixDiagonal, a, aRows, aPointerB, aPointerE, b, beta, c);
                    }
                    return;
                case MatrixStructure.Diagonal:
                    // Only the first min(m, k) diagonal positions exist. For m = 3 and k = 5, rows
                    // 0 to 2 of C are updated and the rest keep their beta-scaled values.
                    int minN = Math.Min(m, k);
                    // A unit diagonal makes A the identity on those positions, so alpha times each
                    // B column is added straight into the matching C column over minN entries, and
                    // a is never read.
                    if (matrixDiagonal == MatrixDiagonal.Unit)
                    {
                        for (int column = 0; column < n; column++)
                        {
                            linearAlgebra.MultiplyAndAddInPlace(minN, alpha,
                                b.Column(column), c.Column(column));
                        }
                    }
                    else
                    {
                        for (int row = 0; row < minN; row++)
                        {
                            int pos;
                            // The call here decides whether row has a stored diagonal value. Only
                            // when it returns true is a[pos] used as the factor; rows where it
                            // returns false add nothing to C.
                            if (RF.O(aRows, aPointerB[row], aPointerE[row] - aPointerB[row], row, out pos))
                            {
                                // Row row of B, scaled by alpha*a[pos], is added to row row of C.
                                // This covers all n columns in one dense update instead of n
                                // scalar ones.
                                linearAlgebra.MultiplyAndAddInPlace(n, Operations<T>.Multiply(alpha, a[pos]),
                                    b.Row(row), c.Row(row));
                            }
                        }
                    }
                    return;
                case MatrixStructure.General:
                    // The general case uses every stored entry, with no filtering by triangle.
                    MultiplyGeneral(transA, m, n, k, alpha, a, aRows, aPointerB, aPointerE, b, beta, c);
                    return;
                case MatrixStructure.LowerTriangular:
                case MatrixStructure.UpperTriangular:
                    // Lower and upper triangular structures both dispatch on storedTriangle, not
                    // on the structure value itself.
                    if (storedTriangle == MatrixTriangle.Upper)
                    {
                        MultiplyUpperTriangular(transA, m, n, k,
                            alpha, matrixDiagonal, a, aRows, aPointerB, aPointerE, b, beta, c);
                    }
                    else
                    {
                        MultiplyLowerTriangular(transA, m, n, k,
                            alpha, matrixDiagonal, a, aRows, aPointerB, aPointerE, b, beta, c);
                    }
                    return;
            }
            // Reached only for structure values with no case above. By then C has already been
            // scaled by beta, so a caller that catches this exception sees a changed C.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Walks A column by column. In the first branch, a stored entry a(row, column) adds a(row,
        /// column)*alpha times row column of B into row row of C, building alpha*A*B from row
        /// updates. The second branch swaps the two roles, adding into row column of C from row row
        /// of B, which gives alpha times A's transpose times B. For example, an entry 2 at (1, 0)
        /// with alpha 3 adds 6 times B's row 0 into C's row 1 in the first branch, and 6 times B's
        /// row 1 into C's row 0 in the second.
        /// </summary>
        private static void MultiplyGeneral(TransposeOperation transA, int m, int n, int k,
            T alpha, T[] values, int[] rows, int[] pointerB, int[] pointerE, Array2D<T> b, T beta, Array2D<T> c)
        {
            ILinearAlgebraOperations<T> linearAlgebra = CoreImplementations<T>.RawLinearAlgebra;

            if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.Transpose)
            {
                for (int column = 0; column < k; column++)
                {
                    // pointerB[column] and pointerE[column] bound this column's run of stored
                    // entries. An empty column has equal bounds and contributes nothing.
                    for (int iter = pointerB[column]; iter < pointerE[column]; iter++)
                    {
                        int row = rows[iter];
                        linearAlgebra.MultiplyAndAddInPlace(n, Operations<T>.Multiply(values[iter], alpha),
                            b.Row(column), c.Row(row));
                    }
                }
            }
            else
            {
                for (int column = 0; column < k; column++)
                {
                    for (int iter = pointerB[column]; iter < pointerE[column]; iter++)
                    {
                        int row = rows[iter];
                        linearAlgebra.MultiplyAndAddInPlace(n, Operations<T>.Multiply(values[iter], alpha),
                            b.Row(row), c.Row(column));
                    }
                }
            }
        }

        /// <summary>
        /// Uses only the entries on or above the diagonal; anything stored below it in a column is
        /// ignored. Each column loop stops at the first row index past the limit, so it reaches
        /// every upper entry only if row indices ascend within each column. With a unit diagonal,
        /// the stored diagonal value is never read, and alpha times row column of B is added into
        /// row column of C in its place.
        /// </summary>
        private static void MultiplyUpperTriangular(TransposeOperation transA, int m, int n, int k,
            T alpha, MatrixDiagonal matrixDiagonal, T[] values, int[] rows, int[] pointerB, int[] pointerE, Array2D<T> b, T beta, Array2D<T> c)
        {
            ILinearAlgebraOperations<T> linearAlgebra = CoreImplementations<T>.RawLinearAlgebra;

            if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.Transpose)
            {
                if (matrixDiagonal == MatrixDiagonal.NonUnit)
                {
                    for (int column = 0; column < k; column++)
                    {
                        int end = pointerE[column];
                        for (int iter = pointerB[column]; iter < end; iter++)
                        {
                            int row = rows[iter];
                            // With ascending rows, the first row past the diagonal ends the
                            // column's upper part. For column 2 with stored rows {0, 2, 3}, rows 0
                            // and 2 are applied and the loop stops at 3.
                            if (row > column)
                            {
                                break;
                            }
                            linearAlgebra.MultiplyAndAddInPlace(n, Operations<T>.Multiply(values[iter], alpha),
                                b.Row(column), c.Row(row));
                        }
                    }
                }
                else
                {
                    for (int column = 0; column < k; column++)
                    {
                        int end = pointerE[column];
                        for (int iter = pointerB[column]; iter < end; iter++)
                        {
                            int row = rows[iter];
                            // Strict bound: with a unit diagonal the diagonal entry itself stops
                            // the loop, even when a value is stored for it.
                            if (row >= column)
                            {
                                break;
                            }
                            linearAlgebra.MultiplyAndAddInPlace(n, Operations<T>.Multiply(values[iter], alpha),
                                b.Row(column), c.Row(row));
                        }
                        // The implied diagonal of one adds alpha times row column of B to row
                        // column of C, once per column, after that column's strictly upper
                        // entries.
                        linearAlgebra.MultiplyAndAddInPlace(n, alpha,
                            b.Row(column), c.Row(column));
                    }
                }
            }
            else
            {
                // Transposed walk over the same upper entries: each entry now feeds row column of
                // C from row row of B.
                if (matrixDiagonal == MatrixDiagonal.NonUnit)
                {
                    for (int column = 0; column < k; column++)
                    {
                        int end = pointerE[column];
                        for (int iter = pointerB[column]; iter < end; iter++)
                        {
                            int row = rows[iter];
                            if (row > column)
                            {
                                break;
                            }
                            linearAlgebra.MultiplyAndAddInPlace(n, Operations<T>.Multiply(values[iter], alpha),
                                b.Row(row), c.Row(column));
                        }
                    }
                }
                else
                {
                    for (int column = 0; column < k; column++)
                    {
                        int end = pointerE[column];
                        for (int iter = pointerB[column]; iter < end; iter++)
                        {
                            int row = rows[iter];
                            // Same strict bound as the non-transposed unit case; the diagonal's
                            // term is added once after the loop.
                            if (row >= column)
                            {
                                break;
                            }
                            linearAlgebra.MultiplyAndAddInPlace(n, Operations<T>.Multiply(values[iter], alpha),
                                b.Row(row), c.Row(column));
                        }
                        linearAlgebra.MultiplyAndAddInPlace(n, alpha,
                            b.Row(column), c.Row(column));
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of the upper helper, for entries on or below the diagonal. Each column is walked
        /// backward from its last stored entry. With ascending row indices the lower entries come
        /// first, and the walk stops at the first row above the diagonal. For column 1 with rows
        /// {0, 1, 4}, it applies rows 4 and 1, then stops at 0.
        /// </summary>
        private static void MultiplyLowerTriangular(TransposeOperation transA, int m, int n, int k,
            T alpha, MatrixDiagonal matrixDiagonal, T[] values, int[] rows, int[] pointerB, int[] pointerE, Array2D<T> b, T beta, Array2D<T> c)
        {
            ILinearAlgebraOperations<T> linearAlgebra = CoreImplementations<T>.RawLinearAlgebra;

            if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.Transpose)
            {
                if (matrixDiagonal == MatrixDiagonal.NonUnit)
                {
                    for (int column = 0; column < k; column++)
                    {
                        int begin = pointerB[column];
                        for (int iter = pointerE[column] - 1; iter >= begin; iter--)
                        {
                            int row = rows[iter];
                            // For a non-unit diagonal, row equal to column is still applied; only
                            // rows above it end the walk.
                            if (row < column)
                            {
                                break;
                            }
                            linearAlgebra.MultiplyAndAddInPlace(n, Operations<T>.Multiply(values[iter], alpha),
                                b.Row(column), c.Row(row));
                        }
                    }
                }
                else
                {
                    for (int column = 0; column < k; column++)
                    {
                        int begin = pointerB[column];
                        for (int iter = pointerE[column] - 1; iter >= begin; iter--)
                        {
                            int row = rows[iter];
                            // Strict bound for a unit diagonal: a stored diagonal stops the walk,
                            // and alpha times B's row column is added after the loop instead.
                            if (row <= column)
                            {
                                break;
                            }
                            linearAlgebra.MultiplyAndAddInPlace(n, Operations<T>.Multiply(values[iter], alpha),
                                b.Row(column), c.Row(row));
                        }
                        linearAlgebra.MultiplyAndAddInPlace(n, alpha,
                            b.Row(column), c.Row(column));
                    }
                }
            }
            else
            {
                // Transposed forms add into row column of C from row row of B, using the same
                // lower entries and the same backward walk.
                if (matrixDiagonal == MatrixDiagonal.NonUnit)
                {
                    for (int column = 0; column < k; column++)
                    {
                        int begin = pointerB[column];
                        for (int iter = pointerE[column] - 1; iter >= begin; iter--)
                        {
                            int row = rows[iter];
                            if (row < column)
                            {
                                break;
                            }
                            linearAlgebra.MultiplyAndAddInPlace(n, Operations<T>.Multiply(values[iter], alpha),
                                b.Row(row), c.Row(column));
                        }
                    }
                }
                else
                {
                    for (int column = 0; column < k; column++)
                    {
                        int begin = pointerB[column];
                        for (int iter = pointerE[column] - 1; iter >= begin; iter--)
                        {
                            int row = rows[iter];
                            if (row <= column)
                            {
                                break;
                            }
                            linearAlgebra.MultiplyAndAddInPlace(n, Operations<T>.Multiply(values[iter], alpha),
                                b.Row(row), c.Row(column));
                        }
                        linearAlgebra.MultiplyAndAddInPlace(n, alpha,
                            b.Row(column), c.Row(column));
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the full symmetric A from its stored upper triangle. An entry at (row, column)
        /// with row below column is used twice: as itself, adding to C's row row from B's row
        /// column, and as its mirror (column, row), adding to C's row column from B's row row.
        /// Diagonal entries are used once. The helper takes no transpose flag.
        /// </summary>
        private static void MultiplyUpperSymmetric(int m, int n,
            int k, T alpha, MatrixDiagonal matrixDiagonal, T[] values, int[] rows, int[] pointerB, int[] pointerE, Array2D<T> b, T beta,
            Array2D<T> c)
        {
            ILinearAlgebraOperations<T> linearAlgebra = CoreImplementations<T>.RawLinearAlgebra;

            if (matrixDiagonal == MatrixDiagonal.NonUnit)
            {
                for (int column = 0; column < k; column++)
                {
                    int end = pointerE[column];
                    for (int iter = pointerB[column]; iter < end; iter++)
                    {
                        int row = rows[iter];
                        if (row > column)
                        {
                            break;
                        }
                        linearAlgebra.MultiplyAndAddInPlace(n, Operations<T>.Multiply(values[iter], alpha),
                            b.Row(column), c.Row(row));
                        // The mirror term is skipped on the diagonal, where (row, column) and its
                        // mirror are the same entry; adding it twice would double that term.
                        if (row < column)
                        {
                            linearAlgebra.MultiplyAndAddInPlace(n, Operations<T>.Multiply(values[iter], alpha),
                                b.Row(row), c.Row(column));
                        }
                    }
                }
            }
            else
            {
                for (int column = 0; column < k; column++)
                {
                    int end = pointerE[column];
                    for (int iter = pointerB[column]; iter < end; iter++)
                    {
                        int row = rows[iter];
                        // Unit diagonal: only strictly upper entries are paired with their
                        // mirrors, and the implied one is added once after the loop as alpha times
                        // B's row column.
                        if (row >= column)
                        {
                            break;
                        }
                        linearAlgebra.MultiplyAndAddInPlace(n, Operations<T>.Multiply(values[iter], alpha),
                            b.Row(column), c.Row(row));
                        linearAlgebra.MultiplyAndAddInPlace(n, Operations<T>.Multiply(values[iter], alpha),
                            b.Row(row), c.Row(column));
                    }
                    linearAlgebra.MultiplyAndAddInPlace(n, alpha,
                        b.Row(column), c.Row(column));
                }
            }
        }

        /// <summary>
        /// Same reconstruction from a stored lower triangle. Each column is walked backward from
        /// its last stored entry and stops at the first row above the diagonal.
        /// </summary>
        private static void MultiplyLowerSymmetric(int m, int n, int k,
            T alpha, MatrixDiagonal matrixDiagonal, T[] values, int[] rows, int[] pointerB, int[] pointerE, Array2D<T> b, T beta, Array2D<T> c)
        {
            ILinearAlgebraOperations<T> linearAlgebra = CoreImplementations<T>.RawLinearAlgebra;

            if (matrixDiagonal == MatrixDiagonal.NonUnit)
            {
                for (int column = 0; column < k; column++)
                {
                    int begin = pointerB[column];
                    for (int iter = pointerE[column] - 1; iter >= begin; iter--)
                    {
                        int row = rows[iter];
                        if (row < column)
                        {
                            break;
                        }
                        linearAlgebra.MultiplyAndAddInPlace(n, Operations<T>.Multiply(values[iter], alpha),
                            b.Row(column), c.Row(row));
                        // Only strictly lower entries get the mirrored update into C's row column;
                        // the diagonal is counted once.
                        if (row > column)
                        {
                            linearAlgebra.MultiplyAndAddInPlace(n, Operations<T>.Multiply(values[iter], alpha),
                                b.Row(row), c.Row(column));
                        }
                    }
                }
            }
            else
            {
                for (int column = 0; column < k; column++)
                {
                    int begin = pointerB[column];
                    for (int iter = pointerE[column] - 1; iter >= begin; iter--)
                    {
                        int row = rows[iter];
                        // With a unit diagonal, the stored diagonal, if present, ends the walk, so
                        // only strictly lower pairs are applied before the implied diagonal term.
                        if (row <= column)
                        {
                            break;
                        }
                        linearAlgebra.MultiplyAndAddInPlace(n, Operations<T>.Multiply(values[iter], alpha),
                            b.Row(column), c.Row(row));
                        linearAlgebra.MultiplyAndAddInPlace(n, Operations<T>.Multiply(values[iter], alpha),
                            b.Row(row), c.Row(column));
                    }
                    linearAlgebra.MultiplyAndAddInPlace(n, alpha,
                        b.Row(column), c.Row(column));
                }
            }
        }

        /// C = alpha * transA(A) * B + beta * C
        public override void MultiplyAndAddInPlace(TransposeOperation transA, int m, int k, T alpha,
            MatrixStructure structure, MatrixTriangle storedTriangle, MatrixDiagonal matrixDiagonal,
            T[] a, int[] aRows, int[] aPointerB, int[] aPointerE, ArraySlice<T> x, T beta, ArraySlice<T> y)
        {
            // Unlike the matrix overload, this one checks for null before any quick return or
            // delegation, so null arrays are reported even when m or k is zero.
            if (a == null)
            {
                throw new ArgumentNullException("a");
            }
            if (aRows == null)
            {
                throw new ArgumentNullException("aRows");
            }
            if (aPointerB == null)
            {
                throw new ArgumentNullException("aPointerB");
            }
            if (aPointerE == null)
            {
                throw new ArgumentNullException("aPointerE");
            }
            if (x == null)
            {
                throw new ArgumentNullException("x");
            }
            if (y == null)
            {
                throw new ArgumentNullException("y");
            }

            // The provider gets the call before the zero-size check, so it also sees calls with m
            // or k equal to zero.
            if (providerOperations != null)
            {
                providerOperations.MultiplyAndAddInPlace(transA, m, k, alpha, structure, storedTriangle, matrixDiagonal,
                    a, aRows, aPointerB, aPointerE, x, beta, y);
                return;
            }

            // With m or k zero, y is left as it is, even when beta is zero.
            if (m == 0 || k == 0)
            {
                return;
            }

            // With alpha zero, A is never read: y (m entries, or k when A is transposed) is
            // cleared when beta is zero, scaled when beta is neither zero nor one, and left as is
            // when beta is one.
            if (Operations<T>.IsZero(alpha))
            {
                int ny = transA == TransposeOperation.NoTranspose || transA == TransposeOperation.Conjugate ? m : k;
                if (Operations<T>.IsZero(beta))
                {
                    VJB<T>.O(ny, Operations<T>.Zero, y);
                    return;
                }
                if (!Operations<T>.IsOne(beta))
                {
                    A.SE<T>.O(ny, beta, y);
                }
                return;
            }

            // Past the alpha check, alpha is nonzero on this path, so the helpers' own alpha-zero
            // returns are not taken from here.
            switch (structure)
            {
                case MatrixStructure.Symmetric:
                case MatrixStructure.Hermitian:
                    if (storedTriangle == MatrixTriangle.Upper)
                    {
                        MultiplyUpperSymmetric(m, k,
                            alpha, matrixDiagonal, a, aRows, aPointerB, aPointerE, x, beta, y);
                    }
                    else
                    {
                        MultiplyLowerSymmetric(m, k,
                            alpha, matrixDiagonal, a, aRows, aPointerB, aPointerE, x, beta, y);
                    }
                    return;
                case MatrixStructure.Diagonal:
                    A.SE<T>.O(k, beta, y);
                    if (matrixDiagonal == MatrixDiagonal.Unit)
                    {
                        A.SE<T>.O(k, y, alpha, x);
                    }
                    else
                    {
                        // Non-unit diagonal: each of the first k positions adds alpha*a[pos]*x[i]
                        // to y[i] only when the call below returns true. Positions without a
                        // stored diagonal keep the value left by the step before the branch.
                        for (int i = 0; i < k; i++)
                        {
                            int pos;
                            if (RF.O(aRows, aPointerB[i], aPointerE[i] - aPointerB[i], i, out pos))
                            {
                                y[i] = Operations<T>.Add(y[i], Operations<T>.Multiply(Operations<T>.Multiply(alpha, a[pos]), x[i]));
                            }
                        }
                    }
                    return;
                case MatrixStructure.General:
                    MultiplyGeneral(transA, m, k,
                        alpha, a, aRows, aPointerB, aPointerE, x, beta, y);
                    return;
                case MatrixStructure.LowerTriangular:
                case MatrixStructure.UpperTriangular:
                    if (storedTriangle == MatrixTriangle.Upper)
                    {
                        MultiplyUpperTriangular(transA, m, k,
                            alpha, matrixDiagonal, a, aRows, aPointerB, aPointerE, x, beta, y);
                    }
                    else
                    {
                        MultiplyLowerTriangular(transA, m, k,
                            alpha, matrixDiagonal, a, aRows, aPointerB, aPointerE, x, beta, y);
                    }
                    return;
            }
            throw new NotSupportedException();
        }

        /// <summary>
        /// Vector form of the general product. As stored, it scatters column i of A, scaled by
        /// alpha*x[i], into y. Otherwise it forms y[i] += alpha times the dot product of column i
        /// of A with x. Beta is applied to the first m entries of y as stored, or the first k
        /// entries otherwise, before any accumulation.
        /// </summary>
        private void MultiplyGeneral(TransposeOperation transA, int m, int k, T alpha, T[] values, int[] rows,
            int[] pointerB, int[] pointerE, ArraySlice<T> x, T beta, ArraySlice<T> y)
        {
            if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.Conjugate)
            {
                if (Operations<T>.IsZero(beta))
                {
                    VJB<T>.O(m, Operations<T>.Zero, y);
                }
                else if (!Operations<T>.IsOne(beta))
                {
                    A.SE<T>.O(m, beta, y);
                }
                // Beta has already been applied at this point, so the early return leaves y scaled
                // or cleared rather than untouched.
                if (Operations<T>.IsZero(alpha))
                {
                    return;
                }
                for (int i = 0; i < k; i++)
                {
                    // alpha times x[i] is formed once per column and reused for every stored entry
                    // in that column.
                    var xalpha = Operations<T>.Multiply(alpha, x[i]);
                    int srciter = pointerB[i];
                    int size = pointerE[i] - srciter;
                    // The value and row-index wrappers both start at srciter, the column's first
                    // stored position, so they stay matched entry for entry; size is the column's
                    // number of stored entries.
                    Array1D<T> destination = new Array1D<T>(values, srciter);
                    Array1D<int> fromPosition = new Array1D<int>(rows, srciter);
                    ScaleAndAddInPlace(size, xalpha, destination, fromPosition, y);
                }
            }
            else
            {
                // In this branch beta covers only the first k entries, one per column of A, which
                // are the entries the loop below updates.
                if (Operations<T>.IsZero(beta))
                {
                    VJB<T>.O(k, Operations<T>.Zero, y);
                }
                else if (!Operations<T>.IsOne(beta))
                {
                    A.SE<T>.O(k, beta, y);
                }
                if (!Operations<T>.IsZero(alpha))
                {
                    for (int i = 0; i < k; i++)
                    {
                        int srciter = pointerB[i];
                        int size = pointerE[i] - srciter;
                        Array1D<T> a1 = new Array1D<T>(values, srciter);
                        Array1D<int> a2 = new Array1D<int>(rows, srciter);
                        // alpha multiplies the finished dot product once, instead of multiplying
                        // every term.
                        var acc = Operations<T>.Multiply(alpha, DotProduct(size, a1, a2, x));
                        y[i] = Operations<T>.Add(y[i], acc);
                    }
                }
            }
        }

        /// <summary>
        /// Scalar form of the matrix upper-triangular helper. After the beta pass over the first m
        /// entries, each upper entry adds values[iter]*alpha*x[column] into y[row], or in the
        /// transposed branch values[iter]*alpha*x[row] into y[column]. Example: A = [[2, 1], [0,
        /// 3]], stored as column 0 rows {0} values {2} and column 1 rows {0, 1} values {1, 3}, with
        /// x = [1, 1], alpha 1 and beta 0. The first branch gives y[0] = 2 + 1 = 3 and y[1] = 3.
        /// </summary>
        private void MultiplyUpperTriangular(TransposeOperation transA, int m, int k, T alpha, MatrixDiagonal matrixDiagonal, T[] values, int[] rows,
            int[] pointerB, int[] pointerE, ArraySlice<T> x, T beta, ArraySlice<T> y)
        {
            if (Operations<T>.IsZero(beta))
            {
                VJB<T>.O(m, Operations<T>.Zero, y);
            }
            else
            if (!Operations<T>.IsOne(beta))
            {
                A.SE<T>.O(m, beta, y);
            }

            // Returns only after the beta pass, so a zero alpha still leaves y scaled or cleared.
            if (Operations<T>.IsZero(alpha))
            {
                return;
            }

            if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.Transpose)
            {
                if (matrixDiagonal == MatrixDiagonal.NonUnit)
                {
                    for (int column = 0; column < k; column++)
                    {
                        int end = pointerE[column];
                        for (int iter = pointerB[column]; iter < end; iter++)
                        {
                            int row = rows[iter];
                            // With ascending row indices, this row ends the column's upper part,
                            // and every remaining stored entry lies below the diagonal.
                            if (row > column)
                            {
                                break;
                            }
                            y[row] = Operations<T>.Add(y[row],
                                Operations<T>.Multiply(values[iter], Operations<T>.Multiply(alpha, x[column])));
                        }
                    }
                }
                else
                {
                    for (int column = 0; column < k; column++)
                    {
                        int end = pointerE[column];
                        for (int iter = pointerB[column]; iter < end; iter++)
                        {
                            int row = rows[iter];
                            // Strict bound: with a unit diagonal a stored diagonal value is never
                            // used.
                            if (row >= column)
                            {
                                break;
                            }
                            y[row] = Operations<T>.Add(y[row], Operations<T>.Multiply(Operations<T>.Multiply(values[iter], alpha), x[column]));
                        }
                        // Implied unit diagonal: y[column] gains alpha*x[column], whether or not a
                        // diagonal value is stored.
                        y[column] = Operations<T>.Add(y[column], Operations<T>.Multiply(alpha, x[column]));
                    }
                }
            }
            else
            {
                if (matrixDiagonal == MatrixDiagonal.NonUnit)
                {
                    for (int column = 0; column < k; column++)
                    {
                        int end = pointerE[column];
                        for (int iter = pointerB[column]; iter < end; iter++)
                        {
                            int row = rows[iter];
                            if (row > column)
                            {
                                break;
                            }
                            // Transposed: y[column] collects the dot product of column's upper
                            // entries with x, scaled by alpha term by term.
                            y[column] = Operations<T>.Add(y[column],
                                Operations<T>.Multiply(Operations<T>.Multiply(values[iter], alpha), x[row]));
                        }
                    }
                }
                else
                {
                    for (int column = 0; column < k; column++)
                    {
                        int end = pointerE[column];
                        for (int iter = pointerB[column]; iter < end; iter++)
                        {
                            int row = rows[iter];
                            if (row >= column)
                            {
                                break;
                            }
                            y[column] = Operations<T>.Add(y[column],
                                Operations<T>.Multiply(values[iter], Operations<T>.Multiply(alpha, x[row])));
                        }
                        // The implied diagonal term comes after the strictly upper sum for the
                        // same column; the order only affects rounding.
                        y[column] = Operations<T>.Add(y[column], Operations<T>.Multiply(alpha, x[column]));
                    }
                }
            }
        }

        /// <summary>
        /// Lower-triangle counterpart, walking each column backward from its last stored entry. It
        /// has no alpha-zero check of its own; the public method returns earlier when alpha is
        /// zero.
        /// </summary>
        private void MultiplyLowerTriangular(TransposeOperation transA, int m, int k, T alpha,
            MatrixDiagonal matrixDiagonal, T[] values, int[] rows, int[] pointerB, int[] pointerE, ArraySlice<T> x, T beta, ArraySlice<T> y)
        {
            if (Operations<T>.IsZero(beta))
            {
                VJB<T>.O(m, Operations<T>.Zero, y);
            }
            else if (!Operations<T>.IsOne(beta))
            {
                A.SE<T>.O(m, beta, y);
            }

            if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.Transpose)
            {
                if (matrixDiagonal == MatrixDiagonal.NonUnit)
                {
                    for (int column = 0; column < k; column++)
                    {
                        int begin = pointerB[column];
                        // Backward walk: for column 0 with rows {0, 2, 5}, rows 5, 2 and 0 are
                        // applied in that order, and nothing is skipped because no row lies above
                        // column 0.
                        for (int iter = pointerE[column] - 1; iter >= begin; iter--)
                        {
                            int row = rows[iter];
                            if (row < column)
                            {
                                break;
                            }
                            y[row] = Operations<T>.Add(y[row], Operations<T>.Multiply(values[iter], Operations<T>.Multiply(alpha, x[column])));
                        }
                    }
                }
                else
                {
                    for (int column = 0; column < k; column++)
                    {
                        int begin = pointerB[column];
                        for (int iter = pointerE[column] - 1; iter >= begin; iter--)
                        {
                            int row = rows[iter];
                            // Unit diagonal: the walk stops at the diagonal, and alpha*x[column]
                            // is added once after the strictly lower entries.
                            if (row <= column)
                            {
                                break;
                            }
                            y[row] = Operations<T>.Add(y[row], Operations<T>.Multiply(Operations<T>.Multiply(values[iter], alpha), x[column]));
                        }
                        y[column] = Operations<T>.Add(y[column], Operations<T>.Multiply(alpha, x[column]));
                    }
                }
            }
            else
            {
                if (matrixDiagonal == MatrixDiagonal.NonUnit)
                {
                    for (int column = 0; column < k; column++)
                    {
                        int begin = pointerB[column];
                        for (int iter = pointerE[column] - 1; iter >= begin; iter--)
                        {
                            int row = rows[iter];
                            if (row < column)
                            {
                                break;
                            }
                            // Transposed: y[column] gathers the lower entries of its column times
                            // x at their rows.
                            y[column] = Operations<T>.Add(y[column],
                                Operations<T>.Multiply(Operations<T>.Multiply(values[iter], alpha), x[row]));
                        }
                    }
                }
                else
                {
                    for (int column = 0; column < k; column++)
                    {
                        int begin = pointerB[column];
                        for (int iter = pointerE[column] - 1; iter >= begin; iter--)
                        {
                            int row = rows[iter];
                            if (row <= column)
                            {
                                break;
                            }
                            // Same strictly lower terms as above, with the implied diagonal added
                            // after the loop.
                            y[column] = Operations<T>.Add(y[column],
                               Operations<T>.Multiply(values[iter], Operations<T>.Multiply(alpha, x[row])));
                        }
                        y[column] = Operations<T>.Add(y[column], Operations<T>.Multiply(alpha, x[column]));
                    }
                }
            }
        }


        /// <summary>
        /// Scalar form of the upper symmetric product. Example: A = [[1, 2], [2, 3]], stored as
        /// column 0 rows {0} values {1} and column 1 rows {0, 1} values {2, 3}, with x = [1, 1],
        /// alpha 1 and beta 0. Column 0 gives y[0] = 1. Column 1's entry at row 0 adds 2 to y[0]
        /// and, mirrored, 2 to y[1]. Its diagonal then adds 3 to y[1], giving y = [3, 5].
        /// </summary>
        private void MultiplyUpperSymmetric(int m, int k, T alpha, MatrixDiagonal matrixDiagonal, T[] values, int[] rows,
            int[] pointerB, int[] pointerE, ArraySlice<T> x, T beta, ArraySlice<T> y)
        {
            if (Operations<T>.IsZero(beta))
            {
                VJB<T>.O(m, Operations<T>.Zero, y);
            }
            else if (!Operations<T>.IsOne(beta))
            {
                A.SE<T>.O(m, beta, y);
            }

            if (matrixDiagonal == MatrixDiagonal.NonUnit)
            {
                for (int column = 0; column < k; column++)
                {
                    int end = pointerE[column];
                    for (int iter = pointerB[column]; iter < end; iter++)
                    {
                        int row = rows[iter];
                        if (row > column)
                        {
                            break;
                        }
                        // zbx is first the stored entry's contribution to y[row], then is reused
                        // for the mirrored contribution to y[column].
                        var zbx = Operations<T>.Multiply(Operations<T>.Multiply(values[iter], alpha), x[column]);
                        y[row] = Operations<T>.Add(y[row], zbx);
                        // The mirror is skipped when row equals column, so each diagonal entry
                        // counts once.
                        if (row < column)
                        {
                            zbx = Operations<T>.Multiply(Operations<T>.Multiply(values[iter], alpha), x[row]);
                            y[column] = Operations<T>.Add(y[column], zbx);
                        }
                    }
                }
            }
            else
            {
                for (int column = 0; column < k; column++)
                {
                    int end = pointerE[column];
                    for (int iter = pointerB[column]; iter < end; iter++)
                    {
                        int row = rows[iter];
                        // Unit diagonal: only strictly upper entries are used, each once as itself
                        // and once mirrored.
                        if (row >= column)
                        {
                            break;
                        }
                        var xbx = Operations<T>.Multiply(values[iter], Operations<T>.Multiply(alpha, x[row]));
                        y[column] = Operations<T>.Add(y[column], xbx);
                        xbx = Operations<T>.Multiply(values[iter], Operations<T>.Multiply(alpha, x[column]));
                        y[row] = Operations<T>.Add(y[row], xbx);
                    }
                    // axx is the implied unit diagonal's term, added once per column after that
                    // column's off-diagonal pairs.
                    var axx = Operations<T>.Multiply(alpha, x[column]);
                    y[column] = Operations<T>.Add(y[column], axx);
                }
            }
        }

        /// <summary>
        /// Same reconstruction from the lower triangle. Each column is scanned backward; a stored
        /// entry feeds y[row] from x[column], and when row exceeds column its mirror feeds
        /// y[column] from x[row].
        /// </summary>
        private void MultiplyLowerSymmetric(int m, int k, T alpha, MatrixDiagonal matrixDiagonal, T[] values, int[] rows,
            int[] pointerB, int[] pointerE, ArraySlice<T> x, T beta, ArraySlice<T> y)
        {
            if (Operations<T>.IsZero(beta))
            {
                VJB<T>.O(m, Operations<T>.Zero, y);
            }
            else if (!Operations<T>.IsOne(beta))
            {
                A.SE<T>.O(m, beta, y);
            }

            if (matrixDiagonal == MatrixDiagonal.NonUnit)
            {
                for (int column = 0; column < k; column++)
                {
                    int begin = pointerB[column];
                    for (int iter = pointerE[column] - 1; iter >= begin; iter--)
                    {
                        int row = rows[iter];
                        if (row < column)
                        {
                            break;
                        }
                        var zbx = Operations<T>.Multiply(Operations<T>.Multiply(values[iter], alpha), x[column]);
                        y[row] = Operations<T>.Add(y[row], zbx);
                        // Strictly lower entries only; the diagonal, when row equals column, was
                        // added once just above.
                        if (row > column)
                        {
                            zbx = Operations<T>.Multiply(Operations<T>.Multiply(values[iter], alpha), x[row]);
                            y[column] = Operations<T>.Add(y[column], zbx);
                        }
                    }
                }
            }
            else
            {
                for (int column = 0; column < k; column++)
                {
                    int begin = pointerB[column];
                    for (int iter = pointerE[column] - 1; iter >= begin; iter--)
                    {
                        int row = rows[iter];
                        // With a unit diagonal a stored diagonal ends the walk, and the implied
                        // one is added after it.
                        if (row <= column)
                        {
                            break;
                        }
                        var xbx = Operations<T>.Multiply(values[iter], Operations<T>.Multiply(alpha, x[column]));
                        y[row] = Operations<T>.Add(y[row], xbx);
                        xbx = Operations<T>.Multiply(values[iter], Operations<T>.Multiply(alpha, x[row]));
                        y[column] = Operations<T>.Add(y[column], xbx);
                    }
                    // Implied diagonal of one: alpha*x[column] is added once per column.
                    var axx = Operations<T>.Multiply(alpha, x[column]);
                    y[column] = Operations<T>.Add(y[column], axx);
                }
            }
        }

        /// <summary>
        /// Solves a sparse triangular system in place in y: the right-hand side x is copied into y
        /// first, and y is then overwritten with the solution. storedTriangle decides which solver
        /// runs, and the transpose flag decides whether columns are processed forward or backward.
        /// </summary>
        public override void TriangularSolve(TransposeOperation transA, int m, T alpha, MatrixStructure structure,
            MatrixTriangle storedTriangle, MatrixDiagonal matrixDiagonal, T[] a, int[] aRows, int[] aPointerB,
            int[] aPointerE, ArraySlice<T> x, ArraySlice<T> y)
        {
            ILinearAlgebraOperations<T> linearAlgebra = CoreImplementations<T>.RawLinearAlgebra;

            if (providerOperations != null)
            {
                providerOperations.TriangularSolve(transA, m, alpha, structure, storedTriangle, matrixDiagonal,
                    a, aRows, aPointerB, aPointerE, x, y);
                return;
            }

            // The copy is skipped only when x and y compare equal and share offset and stride; a
            // caller can then pass one slice for both and solve in place.
            if (x != y || x.Offset != y.Offset || x.Stride != y.Stride)
            {
                linearAlgebra.Copy(m, x, y);
            }

            // This path passes y.Values to the lower solvers, which index it from zero in steps of
            // one. That matches a slice with offset zero and stride one.
            if (y.Offset == 0)
            {
                if (y.Stride == 1)
                {
                    // optimized form
                    if (storedTriangle == MatrixTriangle.Upper)
                    {
                        SolveUpperTriangularUnitStride(transA, m, alpha, matrixDiagonal,
                            a, aRows, aPointerB, aPointerE, y);
                        return;
                    }
                    // The first branch is forward substitution from column 0; the other works
                    // backward from column m - 1, because the transposed lower triangle is upper.
                    if (transA == TransposeOperation.NoTranspose ||
                        transA == TransposeOperation.Transpose)
                    {
                        if (matrixDiagonal == MatrixDiagonal.NonUnit)
                        {
                            SolveLowerNonUnit(m,
                                a, aRows, aPointerB, aPointerE, y.Values);
                        }
                        else
                        {
                            SolveLowerUnit(m,
                                a, aRows, aPointerB, aPointerE, y.Values);
                        }
                    }
                    else
                    {
                        if (matrixDiagonal == MatrixDiagonal.NonUnit)
                        {
                            SolveLowerTransposedNonUnit(m,
                                a, aRows, aPointerB, aPointerE, y.Values);
                        }
                        else
                        {
                            SolveLowerTransposedUnit(m,
                                a, aRows, aPointerB, aPointerE, y.Values);
                        }
                    }
                    return;
                }
            }

            // General path for any other offset or stride, indexing y through the slice.
            if (storedTriangle == MatrixTriangle.Upper)
            {
                SolveUpperTriangular(transA, m, alpha, matrixDiagonal,
                    a, aRows, aPointerB, aPointerE, y);
            }
            else
            {
                SolveLowerTriangular(transA, m, alpha, matrixDiagonal,
                    a, aRows, aPointerB, aPointerE, y);
            }
        }

        /// <summary>
        /// Requires the diagonal to be the last stored entry of each column, at pointerE[column] -
        /// 1. That position is left out of the updates in both diagonal modes, and for a non-unit
        /// diagonal it divides the unknown. The first branch is column-oriented back substitution.
        /// Example: A = [[2, 1], [0, 4]], stored as pointerB {0, 1}, pointerE {1, 3}, rows {0, 0,
        /// 1}, values {2, 1, 4}, with y = [5, 8]. Column 1 gives y[1] = 2 and y[0] = 5 - 2*1 = 3;
        /// column 0 then gives y[0] = 1.5.
        /// </summary>
        private void SolveUpperTriangular(TransposeOperation transA, int m, T alpha, MatrixDiagonal matrixDiagonal, T[] values, int[] rows,
            int[] pointerB, int[] pointerE, ArraySlice<T> y)
        {
            if (transA == TransposeOperation.NoTranspose ||
                transA == TransposeOperation.Transpose)
            {
                // Columns go from last to first, because each unknown must be final before it is
                // subtracted from the rows above it.
                for (int column = m - 1; column >= 0; column--)
                {
                    T value = y[column];
                    int diag = pointerE[column] - 1;

                    if (matrixDiagonal == MatrixDiagonal.NonUnit)
                    {
                        // Divides before the updates so that the subtractions below use the solved
                        // unknown, not the right-hand side.
                        y[column] = value = Operations<T>.Divide(value, values[diag]);
                    }

                    // Pre-decrementing diag walks the entries above the diagonal from the highest
                    // row index down and stops once pointerB[column] has been processed.
                    while (diag > pointerB[column])
                    {
                        diag--;
                        int row = rows[diag];
                        y[row] = Operations<T>.Subtract(y[row], Operations<T>.Multiply(value, values[diag]));
                    }
                }
            }
            else
            {
                // Transposed: row-oriented forward substitution, since A's transpose is lower
                // triangular. Each y[column] subtracts the dot product of its column's
                // off-diagonal entries with already solved values at smaller rows, then divides.
                // With the same A and y = [4, 9]: y[0] = 4/2 = 2, then y[1] = (9 - 2*1)/4 = 1.75.
                for (int column = 0; column < m; column++)
                {
                    T value = y[column];
                    int diag = pointerE[column] - 1;
                    for (int iter = diag - 1; iter >= pointerB[column]; iter--)
                    {
                        value = Operations<T>.Subtract(value, Operations<T>.Multiply(y[rows[iter]], values[iter]));
                    }
                    if (matrixDiagonal == MatrixDiagonal.NonUnit)
                    {
                        value = Operations<T>.Divide(value, values[diag]);
                    }
                    y[column] = value;
                }
            }
        }

        /// <summary>
        /// Requires the diagonal to be the first stored entry of each column, at pointerB[column].
        /// With a unit diagonal diag is not advanced, so every stored entry in the column is
        /// subtracted as an off-diagonal term. Example for the first branch: L = [[2, 0], [3, 4]],
        /// stored as rows {0, 1, 1}, values {2, 3, 4}, pointerB {0, 2}, pointerE {2, 3}, with y =
        /// [4, 14]. Column 0 gives y[0] = 2 and y[1] = 14 - 2*3 = 8; column 1 gives y[1] = 2.
        /// </summary>
        private void SolveLowerTriangular(TransposeOperation transA, int m, T alpha, MatrixDiagonal matrixDiagonal, T[] values, int[] rows,
            int[] pointerB, int[] pointerE, ArraySlice<T> y)
        {
            if (transA == TransposeOperation.NoTranspose ||
                transA == TransposeOperation.Transpose)
            {
                for (int column = 0; column < m; column++)
                {
                    T value = y[column];
                    int diag = pointerB[column];

                    if (matrixDiagonal == MatrixDiagonal.NonUnit)
                    {
                        // diag++ steps past the diagonal after the division, so the loop below
                        // sees only the entries beneath it.
                        y[column] = value = Operations<T>.Divide(value, values[diag++]);
                    }

                    while (diag < pointerE[column])
                    {
                        int row = rows[diag];
                        y[row] = Operations<T>.Subtract(y[row], Operations<T>.Multiply(value, values[diag]));
                        diag++;
                    }
                }
            }
            else
            {
                // sum holds the current column's diagonal value for the division; only the
                // non-unit case assigns it, once per column.
                T sum = Operations<T>.Zero;

                // Transposed lower is upper, so columns are solved from last to first. Each one
                // needs y values at larger row indices, which are already final.
                for (int column = m - 1; column >= 0; column--)
                {
                    T value = y[column];
                    int diag = pointerB[column];

                    if (matrixDiagonal == MatrixDiagonal.NonUnit)
                    {
                        sum = values[diag++];
                    }

                    for (int iter = diag; iter < pointerE[column]; iter++)
                    {
                        value = Operations<T>.Subtract(value, Operations<T>.Multiply(y[rows[iter]], values[iter]));
                    }
                    if (matrixDiagonal == MatrixDiagonal.NonUnit)
                    {
                        value = Operations<T>.Divide(value, sum);
                    }
                    y[column] = value;
                }
            }
        }

        /// <summary>
        /// Variant used on the unit-stride path. In the first branch, a column whose current y
        /// value is zero is skipped: with a nonzero diagonal its division would give zero and its
        /// updates would subtract zero, so skipping it leaves the same result without reading the
        /// column. With a non-unit diagonal, --end leaves the last stored entry out of the update
        /// loop. With a unit diagonal, end stays at pointerE[column] and every stored entry is
        /// subtracted.
        /// </summary>
        private void SolveUpperTriangularUnitStride(TransposeOperation transA, int m, T alpha, MatrixDiagonal matrixDiagonal, T[] values, int[] rows,
            int[] pointerB, int[] pointerE, ArraySlice<T> y)
        {
            if (transA == TransposeOperation.NoTranspose ||
                transA == TransposeOperation.Transpose)
            {
                for (int column = m - 1; column >= 0; column--)
                {
                    int end = pointerE[column];
                    T value = y[column];

                    if (!Operations<T>.IsZero(value))
                    {
                        if (matrixDiagonal == MatrixDiagonal.NonUnit)
                        {
                            // The pre-decrement both selects the diagonal value and shortens the
                            // update range by one entry.
                            y[column] = Operations<T>.Divide(y[column], values[--end]);
                        }

                        // value is read again after the division, so the updates use the solved
                        // unknown.
                        value = y[column];
                        for (int iter = pointerB[column]; iter < end; iter++)
                        {
                            int row = rows[iter];
                            y[row] = Operations<T>.Subtract(y[row], Operations<T>.Multiply(value, values[iter]));
                        }
                    }
                }
            }
            else
            {
                // Same arithmetic as the transposed branch of SolveUpperTriangular, but it walks
                // the off-diagonal entries forward from pointerB[column]. Only the order of the
                // subtractions differs.
                for (int column = 0; column < m; column++)
                {
                    T value = y[column];
                    int diag = pointerE[column] - 1;
                    for (int iter = pointerB[column]; iter < diag; iter++)
                    {
                        value = Operations<T>.Subtract(value, Operations<T>.Multiply(y[rows[iter]], values[iter]));
                    }

                    if (matrixDiagonal == MatrixDiagonal.NonUnit)
                    {
                        value = Operations<T>.Divide(value, values[diag]);
                    }
                    y[column] = value;
                }
            }
        }

        /// <summary>
        /// Forward substitution on the raw array, for a lower triangle whose diagonal is the first
        /// stored entry of each column. Zero unknowns are skipped because they would change
        /// nothing. Each nonzero y[column] is divided by the diagonal and then subtracted, times
        /// the values below it, from the rows beneath.
        /// </summary>
        private void SolveLowerNonUnit(int m, T[] values, int[] rows, int[] pointerB,
            int[] pointerE, T[] y)
        {
            for (int column = 0; column < m; column++)
            {
                T value = y[column];
                if (!Operations<T>.IsZero(value))
                {
                    int end = pointerE[column];
                    int diag = pointerB[column];
                    // diag++ moves past the diagonal, so the while loop covers only the strictly
                    // lower entries of this column.
                    y[column] = value = Operations<T>.Divide(value, values[diag++]);
                    while (diag < end)
                    {
                        int row = rows[diag];
                        y[row] = Operations<T>.Subtract(y[row], Operations<T>.Multiply(value, values[diag]));
                        diag++;
                    }
                }
            }
        }

        /// <summary>
        /// Unit-diagonal forward substitution: y[column] is already final when it is reached, so it
        /// is only pushed into later rows. Every stored entry of the column, from pointerB to
        /// pointerE, is used as a below-diagonal value.
        /// </summary>
        private void SolveLowerUnit(int m, T[] values, int[] rows, int[] pointerB,
            int[] pointerE, T[] y)
        {
            for (int column = 0; column < m; column++)
            {
                T value = y[column];
                if (!Operations<T>.IsZero(value))
                {
                    int end = pointerE[column];
                    for (int iter = pointerB[column]; iter < end; iter++)
                    {
                        int row = rows[iter];
                        y[row] = Operations<T>.Subtract(y[row], Operations<T>.Multiply(value, values[iter]));
                    }
                }
            }
        }

        /// <summary>
        /// Solves with the transpose of a lower triangle by backward substitution over columns,
        /// reading the diagonal as each column's first stored entry. Example: L = [[2, 0], [3, 4]]
        /// stored as above, with y = [8, 8]. Column 1 gives y[1] = 8/4 = 2; column 0 takes di = 2,
        /// subtracts 3*2 from 8 and stores y[0] = 1.
        /// </summary>
        private void SolveLowerTransposedNonUnit(int m, T[] values, int[] rows, int[] pointerB,
            int[] pointerE, T[] y)
        {
            for (int column = m - 1; column >= 0; column--)
            {
                T value = y[column];
                int begin = pointerB[column];
                // begin++ reads the diagonal and moves begin past it, so the loop below covers
                // only the entries under the diagonal.
                T di = values[begin++];
                int end = pointerE[column];
                for (int iter = begin; iter < end; iter++)
                {
                    value = Operations<T>.Subtract(value, Operations<T>.Multiply(y[rows[iter]], values[iter]));
                }
                y[column] = Operations<T>.Divide(value, di);
            }
        }

        /// <summary>
        /// Same backward order without a division. Every stored entry counts as off-diagonal, and
        /// there is no zero-skip, because each unknown gathers terms from others instead of pushing
        /// into them.
        /// </summary>
        private void SolveLowerTransposedUnit(int m, T[] values, int[] rows, int[] pointerB,
            int[] pointerE, T[] y)
        {
            for (int column = m - 1; column >= 0; column--)
            {
                T value = y[column];
                int begin = pointerB[column];
                int end = pointerE[column];
                for (int iter = begin; iter < end; iter++)
                {
                    value = Operations<T>.Subtract(value, Operations<T>.Multiply(y[rows[iter]], values[iter]));
                }
                y[column] = value;
            }
        }

        /// C = alpha * transA(A) * B + beta * C
        public override void MultiplyAndAddInPlace(TransposeOperation transA, int m, int n, int k, Complex<T> alpha,
            MatrixStructure structure, MatrixTriangle storedTriangle, MatrixDiagonal matrixDiagonal,
            Complex<T>[] a, int[] aRows, int[] aPointerB, int[] aPointerE, Array2D<Complex<T>> b, Complex<T> beta, Array2D<Complex<T>> c)
        {
            // Complex overload of the matrix product. The quick return, delegation and core call
            // match the real overload, with the tests done through Operations<Complex<T>>.
            if (m == 0 || n == 0 || (Operations<Complex<T>>.IsZero(alpha) &&
                Operations<Complex<T>>.IsOne(beta)))
            {
                return;
            }

            if (providerOperations != null)
            {
                providerOperations.MultiplyAndAddInPlace(transA, m, n, k, alpha, structure, storedTriangle, matrixDiagonal, a, aRows,
                    aPointerB, aPointerE, b, beta, c);
                return;
            }

            MultiplyAndAddInPlaceCore(transA, m, n, k, alpha, structure, storedTriangle, matrixDiagonal, a, aRows, aPointerB, aPointerE, b,
                beta, c);
        }

        /// <summary>
        /// Same null checks, beta pass and structure dispatch as the real core. The arithmetic uses
        /// Complex&lt;T&gt; operators such as alpha * a[pos] instead of Operations&lt;T&gt; calls.
        /// </summary>
        internal static void MultiplyAndAddInPlaceCore(TransposeOperation transA, int m, int n, int k,
            Complex<T> alpha, MatrixStructure structure, MatrixTriangle storedTriangle, MatrixDiagonal matrixDiagonal, Complex<T>[] a, int[] aRows, int[] aPointerB, int[] aPointerE,
            Array2D<Complex<T>> b, Complex<T> beta, Array2D<Complex<T>> c)
        {
            if (a == null)
            {
                throw new ArgumentNullException("a");
            }
            if (aRows == null)
            {
                throw new ArgumentNullException("aRows");
            }
            if (aPointerB == null)
            {
                throw new ArgumentNullException("aPointerB");
            }
            if (aPointerE == null)
            {
                throw new ArgumentNullException("aPointerE");
            }
            if (b == null)
            {
                throw new ArgumentNullException("b");
            }
            if (c == null)
            {
                throw new ArgumentNullException("c");
            }

            ILinearAlgebraOperations<Complex<T>> linearAlgebra = CoreImplementations<Complex<T>>.RawLinearAlgebra;

            int k1 = transA == TransposeOperation.NoTranspose || transA == TransposeOperation.Transpose ? m : k;
            for (int column = 0; column < n; column++)
            {
                linearAlgebra.MultiplyInPlace(k1, beta, c.Column(column));
            }

            // With alpha zero only the beta pass above matters, and the sparse arrays are never
            // read.
            if (Operations<Complex<T>>.IsZero(alpha))
            {
                return;
            }

            switch (structure)
            {
                case MatrixStructure.Symmetric:
                case MatrixStructure.Hermitian:
                    if (storedTriangle == MatrixTriangle.Upper)
                    {
                        MultiplyUpperSymmetric(m, n, k, alpha, matrixDiagonal, a, aRows, aPointerB, aPointerE, b, beta, c);
                    }
                    else
                    {
                        MultiplyLowerSymmetric(m, n, k, alpha, matrixDiagonal, a, aRows, aPointerB, aPointerE, b, beta, c);
                    }
                    return;
                case MatrixStructure.Diagonal:
                    // Only the first min(m, k) diagonal positions are updated; the remaining rows
                    // of C keep their beta-scaled values.
                    int minN = Math.Min(m, k);
                    if (matrixDiagonal == MatrixDiagonal.Unit)
                    {
                        for (int column = 0; column < n; column++)
                        {
                            linearAlgebra.MultiplyAndAddInPlace(minN, alpha,
                                b.Column(column), c.Column(column));
                        }
                    }
                    else
                    {
                        for (int row = 0; row < minN; row++)
                        {
                            int pos;
                            // a[pos] is used only when this call returns true; other rows add
                            // nothing.
                            if (RF.O(aRows, aPointerB[row], aPointerE[row] - aPointerB[row], row, out pos))
                            {
                                linearAlgebra.MultiplyAndAddInPlace(n, alpha * a[pos],
                                    b.Row(row), c.Row(row));
                            }
                        }
                    }
                    return;
                case MatrixStructure.General:
                    MultiplyGeneral(transA, m, n, k, alpha, a, aRows, aPointerB, aPointerE, b, beta, c);
                    return;
                case MatrixStructure.LowerTriangular:
                case MatrixStructure.UpperTriangular:
                    if (storedTriangle == MatrixTriangle.Upper)
                    {
                        MultiplyUpperTriangular(transA, m, n, k, alpha, matrixDiagonal, a, aRows, aPointerB, aPointerE, b, beta, c);
                    }
                    else
                    {
                        MultiplyLowerTriangular(transA, m, n, k, alpha, matrixDiagonal, a, aRows, aPointerB, aPointerE, b, beta, c);
                    }
                    return;
            }
            throw new NotSupportedException();
        }

        /// <summary>
        /// Complex twin of the real general helper. The factor values[iter] * alpha is formed per
        /// stored entry and passed to the dense kernel with the matching B and C rows.
        /// </summary>
        private static void MultiplyGeneral(TransposeOperation transA, int m, int n, int k,
            Complex<T> alpha, Complex<T>[] values, int[] rows, int[] pointerB, int[] pointerE, Array2D<Complex<T>> b, Complex<T> beta, Array2D<Complex<T>> c)
        {
            ILinearAlgebraOperations<Complex<T>> linearAlgebra = CoreImplementations<Complex<T>>.RawLinearAlgebra;

            if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.Transpose)
            {
                for (int column = 0; column < k; column++)
                {
                    for (int iter = pointerB[column]; iter < pointerE[column]; iter++)
                    {
                        int row = rows[iter];
                        linearAlgebra.MultiplyAndAddInPlace(n, values[iter] * alpha,
                            b.Row(column), c.Row(row));
                    }
                }
            }
            else
            {
                for (int column = 0; column < k; column++)
                {
                    for (int iter = pointerB[column]; iter < pointerE[column]; iter++)
                    {
                        int row = rows[iter];
                        linearAlgebra.MultiplyAndAddInPlace(n, values[iter] * alpha,
                            b.Row(row), c.Row(column));
                    }
                }
            }
        }

        /// <summary>
        /// Complex twin of the real upper-triangular matrix helper. It applies the same early stop
        /// at the first row past the diagonal and the same alpha times B's row column for a unit
        /// diagonal.
        /// </summary>
        private static void MultiplyUpperTriangular(TransposeOperation transA, int m, int n, int k,
            Complex<T> alpha, MatrixDiagonal matrixDiagonal, Complex<T>[] values, int[] rows, int[] pointerB, int[] pointerE, Array2D<Complex<T>> b, Complex<T> beta, Array2D<Complex<T>> c)
        {
            ILinearAlgebraOperations<Complex<T>> linearAlgebra = CoreImplementations<Complex<T>>.RawLinearAlgebra;

            if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.Transpose)
            {
                if (matrixDiagonal == MatrixDiagonal.NonUnit)
                {
                    for (int column = 0; column < k; column++)
                    {
                        int end = pointerE[column];
                        for (int iter = pointerB[column]; iter < end; iter++)
                        {
                            int row = rows[iter];
                            if (row > column)
                            {
                                break;
                            }
                            linearAlgebra.MultiplyAndAddInPlace(n, values[iter] * alpha,
                                b.Row(column), c.Row(row));
                        }
                    }
                }
                else
                {
                    for (int column = 0; column < k; column++)
                    {
                        int end = pointerE[column];
                        for (int iter = pointerB[column]; iter < end; iter++)
                        {
                            int row = rows[iter];
                            // Strict bound: with a unit diagonal a stored diagonal value is not
                            // read.
                            if (row >= column)
                            {
                                break;
                            }
                            linearAlgebra.MultiplyAndAddInPlace(n, values[iter] * alpha,
                                b.Row(column), c.Row(row));
                        }
                        // Implied unit diagonal term, added once per column after the strictly
                        // upper entries.
                        linearAlgebra.MultiplyAndAddInPlace(n, alpha,
                            b.Row(column), c.Row(column));
                    }
                }
            }
            else
            {
                if (matrixDiagonal == MatrixDiagonal.NonUnit)
                {
                    for (int column = 0; column < k; column++)
                    {
                        int end = pointerE[column];
                        for (int iter = pointerB[column]; iter < end; iter++)
                        {
                            int row = rows[iter];
                            if (row > column)
                            {
                                break;
                            }
                            linearAlgebra.MultiplyAndAddInPlace(n, values[iter] * alpha,
                                b.Row(row), c.Row(column));
                        }
                    }
                }
                else
                {
                    for (int column = 0; column < k; column++)
                    {
                        int end = pointerE[column];
                        for (int iter = pointerB[column]; iter < end; iter++)
                        {
                            int row = rows[iter];
                            if (row >= column)
                            {
                                break;
                            }
                            linearAlgebra.MultiplyAndAddInPlace(n, values[iter] * alpha,
                                b.Row(row), c.Row(column));
                        }
                        linearAlgebra.MultiplyAndAddInPlace(n, alpha,
                            b.Row(column), c.Row(column));
                    }
                }
            }
        }

        /// <summary>
        /// Complex twin of the real lower-triangular matrix helper. Each column is walked backward
        /// from its last stored entry and stops at the first row above the diagonal.
        /// </summary>
        private static void MultiplyLowerTriangular(TransposeOperation transA, int m, int n, int k,
            Complex<T> alpha, MatrixDiagonal matrixDiagonal, Complex<T>[] values, int[] rows, int[] pointerB, int[] pointerE, Array2D<Complex<T>> b, Complex<T> beta, Array2D<Complex<T>> c)
        {
            ILinearAlgebraOperations<Complex<T>> linearAlgebra = CoreImplementations<Complex<T>>.RawLinearAlgebra;

            if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.Transpose)
            {
                if (matrixDiagonal == MatrixDiagonal.NonUnit)
                {
                    for (int column = 0; column < k; column++)
                    {
                        int begin = pointerB[column];
                        for (int iter = pointerE[column] - 1; iter >= begin; iter--)
                        {
                            int row = rows[iter];
                            if (row < column)
                            {
                                break;
                            }
                            linearAlgebra.MultiplyAndAddInPlace(n, values[iter] * alpha,
                                b.Row(column), c.Row(row));
                        }
                    }
                }
                else
                {
                    for (int column = 0; column < k; column++)
                    {
                        int begin = pointerB[column];
                        for (int iter = pointerE[column] - 1; iter >= begin; iter--)
                        {
                            int row = rows[iter];
                            // A stored diagonal ends the walk for a unit diagonal; the implied
                            // term is added after the loop.
                            if (row <= column)
                            {
                                break;
                            }
                            linearAlgebra.MultiplyAndAddInPlace(n, values[iter] * alpha,
                                b.Row(column), c.Row(row));
                        }
                        linearAlgebra.MultiplyAndAddInPlace(n, alpha,
                            b.Row(column), c.Row(column));
                    }
                }
            }
            else
            {
                if (matrixDiagonal == MatrixDiagonal.NonUnit)
                {
                    for (int column = 0; column < k; column++)
                    {
                        int begin = pointerB[column];
                        for (int iter = pointerE[column] - 1; iter >= begin; iter--)
                        {
                            int row = rows[iter];
                            if (row < column)
                            {
                                break;
                            }
                            linearAlgebra.MultiplyAndAddInPlace(n, values[iter] * alpha,
                                b.Row(row), c.Row(column));
                        }
                    }
                }
                else
                {
                    for (int column = 0; column < k; column++)
                    {
                        int begin = pointerB[column];
                        for (int iter = pointerE[column] - 1; iter >= begin; iter--)
                        {
                            int row = rows[iter];
                            if (row <= column)
                            {
                                break;
                            }
                            linearAlgebra.MultiplyAndAddInPlace(n, values[iter] * alpha,
                                b.Row(row), c.Row(column));
                        }
                        linearAlgebra.MultiplyAndAddInPlace(n, alpha,
                            b.Row(column), c.Row(column));
                    }
                }
            }
        }

        /// <summary>
        /// Complex twin of the real upper symmetric helper. Each strictly upper entry updates two
        /// rows of C, and each diagonal entry updates one.
        /// </summary>
        private static void MultiplyUpperSymmetric(int m, int n, int k,
            Complex<T> alpha, MatrixDiagonal matrixDiagonal, Complex<T>[] values, int[] rows, int[] pointerB, int[] pointerE, Array2D<Complex<T>> b, Complex<T> beta,
            Array2D<Complex<T>> c)
        {
            ILinearAlgebraOperations<Complex<T>> linearAlgebra = CoreImplementations<Complex<T>>.RawLinearAlgebra;

            if (matrixDiagonal == MatrixDiagonal.NonUnit)
            {
                for (int column = 0; column < k; column++)
                {
                    int end = pointerE[column];
                    for (int iter = pointerB[column]; iter < end; iter++)
                    {
                        int row = rows[iter];
                        if (row > column)
                        {
                            break;
                        }
                        linearAlgebra.MultiplyAndAddInPlace(n, values[iter] * alpha,
                            b.Row(column), c.Row(row));
                        // Skipping the mirror on the diagonal keeps that entry from being counted
                        // twice.
                        if (row < column)
                        {
                            linearAlgebra.MultiplyAndAddInPlace(n, values[iter] * alpha,
                                b.Row(row), c.Row(column));
                        }
                    }
                }
            }
            else
            {
                for (int column = 0; column < k; column++)
                {
                    int end = pointerE[column];
                    for (int iter = pointerB[column]; iter < end; iter++)
                    {
                        int row = rows[iter];
                        if (row >= column)
                        {
                            break;
                        }
                        linearAlgebra.MultiplyAndAddInPlace(n, values[iter] * alpha,
                            b.Row(column), c.Row(row));
                        linearAlgebra.MultiplyAndAddInPlace(n, values[iter] * alpha,
                            b.Row(row), c.Row(column));
                    }
                    // Implied unit diagonal, added once per column after the off-diagonal pairs.
                    linearAlgebra.MultiplyAndAddInPlace(n, alpha,
                        b.Row(column), c.Row(column));
                }
            }
        }

        /// <summary>
        /// Complex twin of the real lower symmetric helper, with the same backward walk per column.
        /// </summary>
        private static void MultiplyLowerSymmetric(int m, int n, int k,
            Complex<T> alpha, MatrixDiagonal matrixDiagonal, Complex<T>[] values, int[] rows, int[] pointerB, int[] pointerE, Array2D<Complex<T>> b, Complex<T> beta,
            Array2D<Complex<T>> c)
        {
            ILinearAlgebraOperations<Complex<T>> linearAlgebra = CoreImplementations<Complex<T>>.RawLinearAlgebra;

            if (matrixDiagonal == MatrixDiagonal.NonUnit)
            {
                for (int column = 0; column < k; column++)
                {
                    int begin = pointerB[column];
                    for (int iter = pointerE[column] - 1; iter >= begin; iter--)
                    {
                        int row = rows[iter];
                        if (row < column)
                        {
                            break;
                        }
                        linearAlgebra.MultiplyAndAddInPlace(n, values[iter] * alpha,
                            b.Row(column), c.Row(row));
                        // Only strictly lower entries get the mirrored update into C's row column.
                        if (row > column)
                        {
                            linearAlgebra.MultiplyAndAddInPlace(n, values[iter] * alpha,
                                b.Row(row), c.Row(column));
                        }
                    }
                }
            }
            else
            {
                for (int column = 0; column < k; column++)
                {
                    int begin = pointerB[column];
                    for (int iter = pointerE[column] - 1; iter >= begin; iter--)
                    {
                        int row = rows[iter];
                        if (row <= column)
                        {
                            break;
                        }
                        linearAlgebra.MultiplyAndAddInPlace(n, values[iter] * alpha,
                            b.Row(column), c.Row(row));
                        linearAlgebra.MultiplyAndAddInPlace(n, values[iter] * alpha,
                            b.Row(row), c.Row(column));
                    }
                    // Implied unit diagonal term, one per column.
                    linearAlgebra.MultiplyAndAddInPlace(n, alpha,
                        b.Row(column), c.Row(column));
                }
            }
        }


        /// <summary>
        /// Solves column by column: column j of b is the right-hand side, and column j of c
        /// receives the solution, through the vector solve, which also handles delegation to the
        /// provider. With n zero, nothing is done.
        /// </summary>
        public override void TriangularSolve(TransposeOperation transA, int m, int n, T alpha,
            MatrixStructure structure, MatrixTriangle storedTriangle, MatrixDiagonal matrixDiagonal,
            T[] a, int[] aRows, int[] aPointerB, int[] aPointerE, Array2D<T> b, Array2D<T> c)
        {
            for (int column = 0; column < n; column++)
            {
                TriangularSolve(transA, m, alpha, structure, storedTriangle, matrixDiagonal,
                    a, aRows, aPointerB, aPointerE, b.Column(column), c.Column(column));
            }
        }

        /// <summary>
        /// Complex counterpart: each of the n column pairs is solved through the complex vector
        /// solve.
        /// </summary>
        public override void TriangularSolve(TransposeOperation transA, int m, int n, Complex<T> alpha,
            MatrixStructure structure, MatrixTriangle storedTriangle, MatrixDiagonal matrixDiagonal,
            Complex<T>[] a, int[] aRows, int[] aPointerB, int[] aPointerE, Array2D<Complex<T>> b, Array2D<Complex<T>> c)
        {
            for (int column = 0; column < n; column++)
            {
                TriangularSolve(transA, m, alpha, structure, storedTriangle, matrixDiagonal,
                    a, aRows, aPointerB, aPointerE, b.Column(column), c.Column(column));
            }
        }

        /// C = alpha * transA(A) * B + beta * C
        public override void MultiplyAndAddInPlace(TransposeOperation transA, int m, int k, Complex<T> alpha,
            MatrixStructure structure, MatrixTriangle storedTriangle, MatrixDiagonal matrixDiagonal,
            Complex<T>[] a, int[] aRows, int[] aPointerB, int[] aPointerE, ArraySlice<Complex<T>> x, Complex<T> beta, ArraySlice<Complex<T>> y)
        {
            // Null checks come before the provider check and the zero-size return, as in the real
            // vector overload.
            if (a == null)
            {
                throw new ArgumentNullException("a");
            }
            if (aRows == null)
            {
                throw new ArgumentNullException("aRows");
            }
            if (aPointerB == null)
            {
                throw new ArgumentNullException("aPointerB");
            }
            if (aPointerE == null)
            {
                throw new ArgumentNullException("aPointerE");
            }
            if (x == null)
            {
                throw new ArgumentNullException("x");
            }
            if (y == null)
            {
                throw new ArgumentNullException("y");
            }

            if (providerOperations != null)
            {
                providerOperations.MultiplyAndAddInPlace(transA, m, k, alpha, structure, storedTriangle, matrixDiagonal,
                    a, aRows, aPointerB, aPointerE, x, beta, y);
                return;
            }

            // With m or k zero, y is left unchanged even when beta is zero.
            if (m == 0 || k == 0)
            {
                return;
            }

            // With alpha zero, only beta matters: zero beta writes zeros into the ny entries of y
            // (m, or k when A is transposed), and any other beta except one scales them.
            if (alpha.IsZero)
            {
                int ny = transA == TransposeOperation.NoTranspose || transA == TransposeOperation.Conjugate ? m : k;
                if (beta.IsZero)
                {
                    for (int i = 0; i < ny; i++)
                    {
                        // y[i] receives the real zero, which is converted to Complex<T> on
                        // assignment.
                        y[i] = Operations<T>.Zero;
                    }
                    return;
                }

                if (!Operations<Complex<T>>.IsOne(beta))
                {
                    for (int i = 0; i < ny; i++)
                    {
                        y[i] *= beta;
                    }
                }
                return;
            }

            switch (structure)
            {
                case MatrixStructure.Symmetric:
                case MatrixStructure.Hermitian:
                    if (storedTriangle == MatrixTriangle.Upper)
                    {
                        MultiplyUpperSymmetric(m, k,
                            alpha, matrixDiagonal, a, aRows, aPointerB, aPointerE, x, beta, y);
                    }
                    else
                    {
                        MultiplyLowerSymmetric(m, k,
                            alpha, matrixDiagonal, a, aRows, aPointerB, aPointerE, x, beta, y);
                    }
                    return;
                case MatrixStructure.Diagonal:
                    // Unit diagonal folds beta and alpha into one pass over the first k entries.
                    // For example, beta 2, y[i] 1, alpha 3 and x[i] 4 give y[i] = 2 + 12 = 14.
                    if (matrixDiagonal == MatrixDiagonal.Unit)
                    {
                        for (int i = 0; i < k; i++)
                        {
                            y[i] = beta * y[i] + alpha * x[i];
                        }
                    }
                    else
                    {
                        for (int i = 0; i < k; i++)
                        {
                            // Each entry is scaled by beta before the optional diagonal term, so
                            // positions with no stored diagonal end as beta*y[i].
                            y[i] = beta * y[i];
                            int pos;
                            if (RF.O(aRows, aPointerB[i], aPointerE[i] - aPointerB[i], i, out pos))
                            {
                                y[i] += alpha * a[pos] * x[i];
                            }
                        }
                    }
                    return;
                case MatrixStructure.General:
                    MultiplyGeneral(transA, m, k,
                        alpha, a, aRows, aPointerB, aPointerE, x, beta, y);
                    return;
                case MatrixStructure.LowerTriangular:
                case MatrixStructure.UpperTriangular:
                    if (storedTriangle == MatrixTriangle.Upper)
                    {
                        MultiplyUpperTriangular(transA, m, k,
                            alpha, matrixDiagonal, a, aRows, aPointerB, aPointerE, x, beta, y);
                    }
                    else
                    {
                        MultiplyLowerTriangular(transA, m, k,
                            alpha, matrixDiagonal, a, aRows, aPointerB, aPointerE, x, beta, y);
                    }
                    return;
            }
            throw new NotSupportedException();
        }

        /// <summary>
        /// In the first branch, beta scales the first m entries, and every stored entry adds
        /// values[j]*alpha*x[i] into y[rows[j]]. The second branch forms, for each column i, the
        /// dot product of its stored values with x at their row indices, then sets y[i] = beta*y[i]
        /// + alpha*dot. For column i with rows {0, 2}, values {3, 5}, x[0] = 1 and x[2] = 2, dot =
        /// 3 + 10 = 13.
        /// </summary>
        private void MultiplyGeneral(TransposeOperation transA, int m, int k, Complex<T> alpha, Complex<T>[] values, int[] rows,
            int[] pointerB, int[] pointerE, ArraySlice<Complex<T>> x, Complex<T> beta, ArraySlice<Complex<T>> y)
        {
            if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.Transpose)
            {
                if (beta.IsZero)
                {
                    for (int i = 0; i < m; i++)
                    {
                        y[i] = Operations<T>.Zero;
                    }
                }
                else
                if (!Operations<Complex<T>>.IsOne(beta))
                {
                    for (int i = 0; i < m; i++)
                    {
                        y[i] *= beta;
                    }
                }
                // Beta has already been applied, so this return leaves y scaled.
                if (alpha.IsZero)
                {
                    return;
                }
                for (int i = 0; i < k; i++)
                {
                    // alpha times x[i] is formed once per column and reused for each stored entry.
                    var xalpha = alpha * x[i];
                    for (int j = pointerB[i]; j < pointerE[i]; j++)
                    {
                        int pos = rows[j];
                        y[pos] += values[j] * xalpha;
                    }
                }
            }
            else
            {
                // With alpha zero this branch only scales the first k entries by beta; from the
                // public method alpha is never zero here.
                if (alpha.IsZero)
                {
                    for (int i = 0; i < k; i++)
                    {
                        y[i] *= beta;
                    }
                }
                else
                {
                    for (int i = 0; i < k; i++)
                    {
                        // The accumulator starts from the real zero converted to Complex<T>.
                        var dotProduct = (Complex<T>)Operations<T>.Zero;
                        for (int j = pointerB[i]; j < pointerE[i]; j++)
                        {
                            int pos = rows[j];
                            dotProduct += values[j] * x[pos];
                        }
                        // Beta and alpha are combined per entry here, so no separate beta pass
                        // over y runs in this branch.
                        y[i] = beta * y[i] + alpha * dotProduct;
                    }
                }
            }
        }

        /// <summary>
        /// Complex twin of the real upper-triangular vector helper. It applies the same beta pass
        /// over m entries, the same early stop at the first row past the diagonal, and alpha*x[i]
        /// in place of a unit diagonal.
        /// </summary>
        private void MultiplyUpperTriangular(TransposeOperation transA, int m, int k, Complex<T> alpha, MatrixDiagonal matrixDiagonal, Complex<T>[] values,
            int[] rows, int[] pointerB, int[] pointerE, ArraySlice<Complex<T>> x, Complex<T> beta, ArraySlice<Complex<T>> y)
        {
            if (beta.IsZero)
            {
                for (int i = 0; i < m; i++)
                {
                    y[i] = Operations<T>.Zero;
                }
            }
            else if (!Operations<Complex<T>>.IsOne(beta))
            {
                for (int i = 0; i < m; i++)
                {
                    y[i] *= beta;
                }
            }

            if (alpha.IsZero)
            {
                return;
            }

            if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.Transpose)
            {
                if (matrixDiagonal == MatrixDiagonal.NonUnit)
                {
                    for (int i = 0; i < k; i++)
                    {
                        for (int iter = pointerB[i]; iter < pointerE[i]; iter++)
                        {
                            int row = rows[iter];
                            if (row > i)
                            {
                                break;
                            }
                            // Each term is values[iter]*alpha*x[i], evaluated left to right and
                            // added into y[row].
                            y[row] += values[iter] * alpha * x[i];
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < k; i++)
                    {
                        for (int iter = pointerB[i]; iter < pointerE[i]; iter++)
                        {
                            int pos = rows[iter];
                            if (pos >= i)
                            {
                                break;
                            }
                            y[pos] += values[iter] * alpha * x[i];
                        }
                        // Implied unit diagonal: y[i] gains alpha*x[i] after the strictly upper
                        // entries.
                        y[i] += alpha * x[i];
                    }
                }
            }
            else
            {
                if (matrixDiagonal == MatrixDiagonal.NonUnit)
                {
                    for (int i = 0; i < k; i++)
                    {
                        for (int iter = pointerB[i]; iter < pointerE[i]; iter++)
                        {
                            int pos = rows[iter];
                            if (pos > i)
                            {
                                break;
                            }
                            // Transposed: y[i] gathers column i's upper entries times x at their
                            // rows.
                            y[i] += values[iter] * alpha * x[pos];
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < k; i++)
                    {
                        for (int iter = pointerB[i]; iter < pointerE[i]; iter++)
                        {
                            int pos = rows[iter];
                            if (pos >= i)
                            {
                                break;
                            }
                            y[i] += values[iter] * alpha * x[pos];
                        }
                        // Implied diagonal term for the transposed unit case, added once per
                        // column.
                        y[i] += alpha * x[i];
                    }
                }
            }
        }

        /// <summary>
        /// Complex twin of the real lower-triangular vector helper. It has no alpha-zero check, and
        /// each column is walked backward from its last stored entry.
        /// </summary>
        private void MultiplyLowerTriangular(TransposeOperation transA, int m, int k, Complex<T> alpha,
            MatrixDiagonal matrixDiagonal, Complex<T>[] values, int[] rows, int[] pointerB, int[] pointerE, ArraySlice<Complex<T>> x, Complex<T> beta, ArraySlice<Complex<T>> y)
        {
            if (beta.IsZero)
            {
                for (int i = 0; i < m; i++)
                {
                    y[i] = Operations<T>.Zero;
                }
            }
            else if (!Operations<Complex<T>>.IsOne(beta))
            {
                for (int i = 0; i < m; i++)
                {
                    y[i] *= beta;
                }
            }

            if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.Transpose)
            {
                if (matrixDiagonal == MatrixDiagonal.NonUnit)
                {
                    for (int i = 0; i < k; i++)
                    {
                        for (int iter = pointerE[i] - 1; iter >= pointerB[i]; iter--)
                        {
                            int pos = rows[iter];
                            if (pos < i)
                            {
                                break;
                            }
                            // With ascending rows, the backward walk meets the lower entries first
                            // and stops at the first row above the diagonal.
                            y[pos] += values[iter] * alpha * x[i];
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < k; i++)
                    {
                        for (int iter = pointerE[i] - 1; iter >= pointerB[i]; iter--)
                        {
                            int pos = rows[iter];
                            if (pos <= i)
                            {
                                break;
                            }
                            y[pos] += values[iter] * alpha * x[i];
                        }

                        // Implied unit diagonal, added once after the strictly lower entries.
                        y[i] += alpha * x[i];
                    }
                }
            }
            else
            {
                if (matrixDiagonal == MatrixDiagonal.NonUnit)
                {
                    for (int i = 0; i < k; i++)
                    {
                        for (int iter = pointerE[i] - 1; iter >= pointerB[i]; iter--)
                        {
                            int pos = rows[iter];
                            if (pos < i)
                            {
                                break;
                            }
                            // Transposed: y[i] gathers column i's lower entries times x at their
                            // rows.
                            y[i] += values[iter] * alpha * x[pos];
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < k; i++)
                    {
                        for (int iter = pointerE[i] - 1; iter >= pointerB[i]; iter--)
                        {
                            int pos = rows[iter];
                            if (pos <= i)
                            {
                                break;
                            }
                            y[i] += values[iter] * alpha * x[pos];
                        }

                        // Implied unit diagonal for the transposed form, added once per column.
                        y[i] += alpha * x[i];
                    }
                }
            }
        }


        /// <summary>
        /// Complex twin of the real upper symmetric vector helper. Each strictly upper entry feeds
        /// both y[pos] and y[j], and each diagonal entry feeds y[j] once.
        /// </summary>
        private void MultiplyUpperSymmetric(int m, int k, Complex<T> alpha, MatrixDiagonal matrixDiagonal, Complex<T>[] values, int[] rows, int[] pointerB,
            int[] pointerE, ArraySlice<Complex<T>> x, Complex<T> beta, ArraySlice<Complex<T>> y)
        {
            if (beta.IsZero)
            {
                for (int i = 0; i < m; i++)
                {
                    y[i] = Operations<T>.Zero;
                }
            }
            else if (!Operations<Complex<T>>.IsOne(beta))
            {
                for (int i = 0; i < m; i++)
                {
                    y[i] *= beta;
                }
            }

            if (matrixDiagonal == MatrixDiagonal.NonUnit)
            {
                for (int j = 0; j < k; j++)
                {
                    for (int i = pointerB[j]; i < pointerE[j]; i++)
                    {
                        int pos = rows[i];
                        if (pos > j)
                        {
                            break;
                        }
                        y[pos] += values[i] * alpha * x[j];
                        // The mirror update is skipped when pos equals j, so diagonal entries
                        // count once.
                        if (pos < j)
                        {
                            y[j] += values[i] * alpha * x[pos];
                        }
                    }
                }
            }
            else
            {
                for (int j = 0; j < k; j++)
                {
                    for (int i = pointerB[j]; i < pointerE[j]; i++)
                    {
                        int pos = rows[i];
                        if (pos >= j)
                        {
                            break;
                        }
                        y[j] += values[i] * alpha * x[pos];
                        y[pos] += values[i] * alpha * x[j];
                    }
                    // Implied unit diagonal term alpha*x[j], added once per column after its
                    // off-diagonal pairs.
                    y[j] += alpha * x[j];
                }
            }
        }

        /// <summary>
        /// Complex twin of the real lower symmetric vector helper, scanning each column backward
        /// from its last stored entry.
        /// </summary>
        private void MultiplyLowerSymmetric(int m, int k, Complex<T> alpha, MatrixDiagonal matrixDiagonal, Complex<T>[] values, int[] rows, int[] pointerB,
            int[] pointerE, ArraySlice<Complex<T>> x, Complex<T> beta, ArraySlice<Complex<T>> y)
        {
            if (beta.IsZero)
            {
                for (int i = 0; i < m; i++)
                {
                    y[i] = Operations<T>.Zero;
                }
            }
            else if (!Operations<Complex<T>>.IsOne(beta))
            {
                for (int i = 0; i < m; i++)
                {
                    y[i] *= beta;
                }
            }

            if (matrixDiagonal == MatrixDiagonal.NonUnit)
            {
                for (int j = 0; j < k; j++)
                {
                    for (int i = pointerE[j] - 1; i >= pointerB[j]; i--)
                    {
                        int pos = rows[i];
                        if (pos < j)
                        {
                            break;
                        }
                        y[pos] += values[i] * alpha * x[j];
                        // Only strictly lower entries are mirrored into y[j].
                        if (pos > j)
                        {
                            y[j] += values[i] * alpha * x[pos];
                        }
                    }
                }
            }
            else
            {
                for (int j = 0; j < k; j++)
                {
                    for (int i = pointerE[j] - 1; i >= pointerB[j]; i--)
                    {
                        int pos = rows[i];
                        if (pos <= j)
                        {
                            break;
                        }
                        y[pos] += values[i] * alpha * x[j];
                        y[j] += values[i] * alpha * x[pos];
                    }
                    // Implied unit diagonal, added once per column.
                    y[j] += alpha * x[j];
                }
            }
        }


        /// <summary>
        /// Complex twin of the real vector solve. Here the provider check runs before
        /// RawLinearAlgebra is fetched; the copy, the fast-path test and the fallback choices are
        /// the same.
        /// </summary>
        public override void TriangularSolve(TransposeOperation transA, int m, Complex<T> alpha,
            MatrixStructure structure, MatrixTriangle storedTriangle, MatrixDiagonal matrixDiagonal,
            Complex<T>[] a, int[] aRows, int[] aPointerB, int[] aPointerE, ArraySlice<Complex<T>> x, ArraySlice<Complex<T>> y)
        {
            if (providerOperations != null)
            {
                providerOperations.TriangularSolve(transA, m, alpha, structure, storedTriangle, matrixDiagonal,
                    a, aRows, aPointerB, aPointerE, x, y);
                return;
            }

            ILinearAlgebraOperations<Complex<T>> linearAlgebra = CoreImplementations<Complex<T>>.RawLinearAlgebra;

            // The copy is skipped only when x and y compare equal and share offset and stride,
            // which allows an in-place solve.
            if (x != y || x.Offset != y.Offset || x.Stride != y.Stride)
            {
                linearAlgebra.Copy(m, x, y);
            }

            // The raw y.Values array is passed to the lower solvers only for offset zero and
            // stride one; any other layout goes through the slice-based solvers.
            if (y.Offset == 0)
            {
                if (y.Stride == 1)
                {
                    // optimized form
                    if (storedTriangle == MatrixTriangle.Upper)
                    {
                        SolveUpperTriangularUnitStride(transA, m, alpha, matrixDiagonal,
                            a, aRows, aPointerB, aPointerE, y);
                        return;
                    }
                    if (transA == TransposeOperation.NoTranspose ||
                        transA == TransposeOperation.Transpose)
                    {
                        if (matrixDiagonal == MatrixDiagonal.NonUnit)
                        {
                            SolveLowerNonUnit(m,
                                a, aRows, aPointerB, aPointerE, y.Values);
                        }
                        else
                        {
                            SolveLowerUnit(m,
                                a, aRows, aPointerB, aPointerE, y.Values);
                        }
                    }
                    else
                    {
                        if (matrixDiagonal == MatrixDiagonal.NonUnit)
                        {
                            SolveLowerTransposedNonUnit(m,
                                a, aRows, aPointerB, aPointerE, y.Values);
                        }
                        else
                        {
                            SolveLowerTransposedUnit(m,
                                a, aRows, aPointerB, aPointerE, y.Values);
                        }
                    }
                    return;
                }
            }

            if (storedTriangle == MatrixTriangle.Upper)
            {
                SolveUpperTriangular(transA, m, alpha, matrixDiagonal,
                    a, aRows, aPointerB, aPointerE, y);
            }
            else
            {
                SolveLowerTriangular(transA, m, alpha, matrixDiagonal,
                    a, aRows, aPointerB, aPointerE, y);
            }
        }

        /// <summary>
        /// Complex twin of the real SolveUpperTriangular, with the same requirement that the
        /// diagonal is the last stored entry of each column.
        /// </summary>
        private void SolveUpperTriangular(TransposeOperation transA, int m, Complex<T> alpha, MatrixDiagonal matrixDiagonal, Complex<T>[] values, int[] rows, int[] pointerB,
            int[] pointerE, ArraySlice<Complex<T>> y)
        {
            if (transA == TransposeOperation.NoTranspose ||
                transA == TransposeOperation.Transpose)
            {
                for (int column = m - 1; column >= 0; column--)
                {
                    Complex<T> value = y[column];
                    int diag = pointerE[column] - 1;

                    if (matrixDiagonal == MatrixDiagonal.NonUnit)
                    {
                        // Division comes before the updates so that the rows above subtract the
                        // solved value.
                        value = y[column] = value / values[diag];
                    }

                    while (diag > pointerB[column])
                    {
                        diag--;
                        int row = rows[diag];
                        y[row] -= value * values[diag];
                    }
                }
            }
            else
            {
                for (int column = 0; column < m; column++)
                {
                    Complex<T> value = y[column];
                    int diag = pointerE[column] - 1;
                    // Walks the off-diagonal entries backward from just before the diagonal,
                    // subtracting already solved values at smaller rows.
                    for (int iter = diag - 1; iter >= pointerB[column]; iter--)
                    {
                        value -= y[rows[iter]] * values[iter];
                    }
                    if (matrixDiagonal == MatrixDiagonal.NonUnit)
                    {
                        value = value / values[diag];
                    }
                    y[column] = value;
                }
            }
        }

        /// <summary>
        /// Complex twin of the real SolveLowerTriangular; the diagonal is the first stored entry of
        /// each column.
        /// </summary>
        private void SolveLowerTriangular(TransposeOperation transA, int m, Complex<T> alpha, MatrixDiagonal matrixDiagonal, Complex<T>[] values, int[] rows, int[] pointerB,
            int[] pointerE, ArraySlice<Complex<T>> y)
        {
            if (transA == TransposeOperation.NoTranspose ||
                transA == TransposeOperation.Transpose)
            {
                for (int column = 0; column < m; column++)
                {
                    Complex<T> value = y[column];
                    int diag = pointerB[column];
                    if (matrixDiagonal == MatrixDiagonal.NonUnit)
                    {
                        value = y[column] = value / values[diag++];
                    }

                    while (diag < pointerE[column])
                    {
                        int row = rows[diag];
                        y[row] -= value * values[diag];
                        diag++;
                    }
                }
            }
            else
            {
                // sum holds the diagonal divisor; only the non-unit case assigns it, once per
                // column.
                Complex<T> sum = (Complex<T>)Operations<T>.Zero;

                for (int column = m - 1; column >= 0; column--)
                {
                    Complex<T> value = y[column];
                    int diag = pointerB[column];

                    if (matrixDiagonal == MatrixDiagonal.NonUnit)
                    {
                        sum = values[diag++];
                    }

                    for (int iter = diag; iter < pointerE[column]; iter++)
                    {
                        value -= y[rows[iter]] * values[iter];
                    }
                    if (matrixDiagonal == MatrixDiagonal.NonUnit)
                    {
                        value = value / sum;
                    }
                    y[column] = value;
                }
            }
        }

        /// <summary>
        /// Complex twin of the unit-stride upper solver, including the skip of columns whose
        /// current value is zero.
        /// </summary>
        private void SolveUpperTriangularUnitStride(TransposeOperation transA, int m, Complex<T> alpha, MatrixDiagonal matrixDiagonal, Complex<T>[] values, int[] rows, int[] pointerB,
            int[] pointerE, ArraySlice<Complex<T>> y)
        {
            if (transA == TransposeOperation.NoTranspose ||
                transA == TransposeOperation.Transpose)
            {
                for (int column = m - 1; column >= 0; column--)
                {
                    int end = pointerE[column];
                    Complex<T> value = y[column];

                    if (!value.IsZero)
                    {
                        if (matrixDiagonal == MatrixDiagonal.NonUnit)
                        {
                            // --end selects the diagonal and removes it from the update range.
                            y[column] = y[column] / values[--end];
                        }

                        value = y[column];
                        for (int iter = pointerB[column]; iter < end; iter++)
                        {
                            y[rows[iter]] -= value * values[iter];
                        }
                    }
                }
            }
            else
            {
                for (int column = 0; column < m; column++)
                {
                    Complex<T> value = y[column];
                    int diag = pointerE[column] - 1;
                    for (int iter = pointerB[column]; iter < diag; iter++)
                    {
                        value -= y[rows[iter]] * values[iter];
                    }

                    if (matrixDiagonal == MatrixDiagonal.NonUnit)
                    {
                        value = value / values[diag];
                    }
                    y[column] = value;
                }
            }
        }


        /// <summary>
        /// Complex forward substitution on the raw array; zero unknowns are skipped, and the first
        /// stored entry of each column is the divisor.
        /// </summary>
        private void SolveLowerNonUnit(int m, Complex<T>[] values, int[] rows, int[] pointerB,
            int[] pointerE, Complex<T>[] y)
        {
            for (int column = 0; column < m; column++)
            {
                Complex<T> value = y[column];
                if (!Operations<Complex<T>>.IsZero(value))
                {
                    int end = pointerE[column];
                    int diag = pointerB[column];
                    y[column] = value = value / values[diag++];
                    while (diag < end)
                    {
                        int row = rows[diag];
                        y[row] -= value * values[diag];
                        diag++;
                    }
                }
            }
        }

        /// <summary>
        /// Complex unit-diagonal forward substitution; every stored entry of a nonzero column is
        /// subtracted into the rows it names.
        /// </summary>
        private void SolveLowerUnit(int m, Complex<T>[] values, int[] rows, int[] pointerB,
            int[] pointerE, Complex<T>[] y)
        {
            for (int column = 0; column < m; column++)
            {
                Complex<T> value = y[column];
                if (!value.IsZero)
                {
                    int end = pointerE[column];
                    for (int iter = pointerB[column]; iter < end; iter++)
                    {
                        int row = rows[iter];
                        y[row] = y[row] - value * values[iter];
                    }
                }
            }
        }

        /// <summary>
        /// Complex backward substitution with the transpose of a lower triangle; di is each
        /// column's first stored entry.
        /// </summary>
        private void SolveLowerTransposedNonUnit(int m, Complex<T>[] values, int[] rows, int[] pointerB,
            int[] pointerE, Complex<T>[] y)
        {
            for (int column = m - 1; column >= 0; column--)
            {
                Complex<T> value = y[column];
                int begin = pointerB[column];
                Complex<T> di = values[begin++];
                int end = pointerE[column];
                for (int iter = begin; iter < end; iter++)
                {
                    value -= y[rows[iter]] * values[iter];
                }
                y[column] = value / di;
            }
        }

        /// <summary>
        /// Complex unit-diagonal backward substitution; every stored entry counts as off-diagonal,
        /// and no division is done.
        /// </summary>
        private void SolveLowerTransposedUnit(int m, Complex<T>[] values, int[] rows, int[] pointerB,
            int[] pointerE, Complex<T>[] y)
        {
            for (int column = m - 1; column >= 0; column--)
            {
                Complex<T> value = y[column];
                int begin = pointerB[column];
                int end = pointerE[column];
                for (int iter = begin; iter < end; iter++)
                {
                    value -= y[rows[iter]] * values[iter];
                }
                y[column] = value;
            }
        }
    }
}
