/*
 * Multiplies a sparse matrix by a dense matrix or vector, and solves triangular systems with it,
 * in single precision and in Complex<Single>. The matrix is stored column by column: values in a,
 * row indices in aRows, and each column's start and end positions in aPointerB and aPointerE. Each
 * public entry point hands the whole call to fastProvider when SetProvider has filled it.
 * Otherwise it checks arguments, applies beta to the output and dispatches on MatrixStructure,
 * MatrixTriangle and MatrixDiagonal to a private loop over each column's stored entries. The
 * triangular and symmetric loops stop scanning a column at the first row index on the wrong side
 * of the diagonal, so they depend on row indices rising within each column. The solve routines
 * copy and scale the right side into y and then work in place on y, using array-based loops when y
 * is contiguous from offset zero and ArraySlice-based loops otherwise.
 */
using Extreme;
using Extreme.Collections;
using Extreme.Providers;
using System;

namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    /// <summary>
    /// Implements sparse linear algebra operations in C#.
    /// </summary>
    public class ManagedSparseLinearAlgebraOperationsOfSingle :
        SparseLinearAlgebraOperationsOfSingle
    {
        /// <summary>
        /// Holds the sparse operations of the provider passed to SetProvider. While it is null,
        /// every public method runs the managed loops below. Once it is set, the public multiply
        /// and solve methods forward their arguments unchanged and return, and Platform reports
        /// Native.
        /// </summary>
        SparseLinearAlgebraOperations<float> fastProvider =
            null;

        /// <summary>
        /// Leaves fastProvider null, so an instance runs the managed code until SetProvider is
        /// called with a non-null provider.
        /// </summary>
        public ManagedSparseLinearAlgebraOperationsOfSingle()
        {
        }

        /// <summary>
        /// Gets the name of the core provider.
        /// </summary>
        /// <value>The name of the core provider.</value>
        public override string Name
        {
            get
            {
                // Returns the same text whether or not a fast provider has been set; only Platform
                // changes with fastProvider.
                return "Managed implementation";
            }
        }

        /// <summary>
        /// Gets the platform delegated by the provided.
        /// </summary>
        /// <value>The platform delegated by the provided.</value>
        public override Platform Platform
        {
            get
            {
                // The reported platform follows fastProvider alone: Native as soon as a provider's
                // SparseLinearAlgebra has been stored, Managed while the field is null.
                if (this.fastProvider != null)
                {
                    return Platform.Native;
                }

                return Platform.Managed;
            }
        }

        /// <summary>
        /// Only a non-null provider changes the delegate, and passing null keeps whatever was set
        /// before. If the provider's SparseLinearAlgebra property is itself null, fastProvider
        /// becomes null and the managed loops run again.
        /// </summary>
        internal void SetProvider(CoreProvider<float> provider)
        {
            // Set fast provider
            if (provider != null)
            {
                this.fastProvider = provider.SparseLinearAlgebra;
            }
        }

        /// <summary>
        /// Computes C = alpha*op(A)*B + beta*C for a sparse A and dense B and C. The trivial cases
        /// return first, the fast provider gets the call next, and only then does the managed
        /// dispatcher run. The null checks live in that dispatcher, so they guard only the managed
        /// path.
        /// </summary>
        public override void MultiplyAndAddInPlace(TransposeOperation transA,
            int m, int n, int k, float alpha, MatrixStructure structure,
            MatrixTriangle storedTriangle, MatrixDiagonal matrixDiagonal,
            float[] a, int[] aRows, int[] aPointerB, int[] aPointerE,
            Array2D<float> b, float beta, Array2D<float> c)
        {
            // With m or n equal to zero C has no entries to touch, and alpha == 0 with beta == 1
            // leaves C exactly as it is, so in these cases the call changes nothing. A zero k is
            // not tested here and still scales C by beta.
            if (m == 0 || n == 0 || (alpha == 0.0 && beta == 1.0))
            {
                return;
            }

            // When a provider is present it receives every argument unchanged and its result is
            // final; none of the managed code below runs.
            if (this.fastProvider != null)
            {
                this.fastProvider.MultiplyAndAddInPlace(transA, m, n, k, alpha,
                    structure, storedTriangle, matrixDiagonal, a, aRows,
                    aPointerB, aPointerE, b, beta, c);
                return;
            }

            MultiplyAndAddInPlaceGeneral(transA, m, n, k, alpha, structure,
                storedTriangle, matrixDiagonal, a, aRows, aPointerB, aPointerE,
                b, beta, c);
        }

        /// <summary>
        /// Managed core of the dense-matrix multiply. Being internal and static, it never consults
        /// fastProvider. It validates the arrays, applies beta to C, returns if alpha is zero, and
        /// then picks one private loop by structure. Each of those loops only adds alpha-weighted
        /// terms, so the beta scaling has to come first.
        /// </summary>
        internal static void MultiplyAndAddInPlaceGeneral(
            TransposeOperation transA, int m, int n, int k, float alpha,
            MatrixStructure structure, MatrixTriangle storedTriangle,
            MatrixDiagonal matrixDiagonal, float[] a, int[] aRows,
            int[] aPointerB, int[] aPointerE, Array2D<float> b, float beta,
            Array2D<float> c)
        {
            // Check arguments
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
            // Only the Values array of b and c is checked, and a failure names the parameter b or
            // c.
            if (b.Values == null)
            {
                throw new ArgumentNullException("b");
            }
            if (c.Values == null)
            {
                throw new ArgumentNullException("c");
            }
            
            // Used for the beta scaling and for the identity case; the private loops fetch their
            // own instance.
            LinearAlgebraOperations<float> linearAlgebra =
                CoreImplementations<float>.LinearAlgebra;

            // Scale c by beta
            int rowNumberC = transA == TransposeOperation.NoTranspose || transA == TransposeOperation.ConjugateTranspose ? m : k;
            // C has m rows for NoTranspose or ConjugateTranspose and k rows otherwise. For
            // example, with m = 3, k = 5 and Transpose, rows 0 to 4 of each of the n columns are
            // multiplied by beta.
            for (int j = 0; j < n; j++)
            {
                linearAlgebra.MultiplyInPlace(rowNumberC, beta, c.Column(j));
            }

            // Test for alpha == 0
            if (alpha == 0)
            {
                // C already equals beta*C at this point, which is the whole result when alpha is
                // zero, so the structure dispatch is skipped.
                return;
            }

            switch (structure)
            {
                case MatrixStructure.Identity:
                {
                    // Only the leading min(m, k) rows can hold a diagonal position. With m = 4 and
                    // k = 2, just rows 0 and 1 of C receive a contribution.
                    int size = Math.Min(m, k);
                    if (matrixDiagonal == MatrixDiagonal.Unit)
                    {
                        // With a unit diagonal no stored value of A is read: each column of C
                        // gains alpha times the matching column of B over those size rows.
                        for (int j = 0; j < n; j++)
                        {
                            linearAlgebra.MultiplyAndAddInPlace(size, alpha,
                                b.Column(j), c.Column(j));
                        }
                    }
                    else
                    {
                        // With a non-unit diagonal, each stored diagonal entry A(i,i) found by
                        // WE.TryFindIndex scales row i of b into row i of c. Where no diagonal
                        // entry is stored, nothing is added, so that row is treated as zero.
                        for (int i = 0; i < size; i++)
                        {
                            int di;
                            if (WE.TryFindIndex(aRows, aPointerB[i],
                                aPointerE[i] - aPointerB[i], i, out di)) // i, i
                            {
                                linearAlgebra.MultiplyAndAddInPlace(n,
                                   alpha * a[di], b.Row(i), c.Row(i));
                            }
                        }
                    }
                    break;
                }
                
                case MatrixStructure.General:
                {
                    // Every stored entry of A is used as it stands, with no test against the
                    // diagonal.
                    MultiplyAndAddInPlaceGeneral(transA, m, n, k, alpha,
                        a, aRows, aPointerB, aPointerE,
                        b, beta, c);
                    break;
                }
                case MatrixStructure.Triangular:
                case MatrixStructure.Trapezoidal:
                {
                    // Upper storage goes to the loop that reads each column from its top down to
                    // the diagonal. Any other triangle value goes to the loop that reads each
                    // column from its bottom up to the diagonal.
                    if (storedTriangle == MatrixTriangle.Upper)
                    {
                        MultiplyAndAddInPlaceGeneral(transA, m, n, k, alpha, matrixDiagonal,
                            a, aRows, aPointerB, aPointerE,
                            b, beta, c);
                    }
                    else
                    {
                        MultiplyAndAddInPlaceSymmetric(transA, m, n, k, alpha, matrixDiagonal,
                            a, aRows, aPointerB, aPointerE,
                            b, beta, c);
                    }
                    break;
                }
                case MatrixStructure.Symmetric:
                case MatrixStructure.Hermitian:
                {
                    // Both symmetric loops apply each stored off-diagonal entry twice, at its own
                    // position and at the mirrored one. Upper selects the loop that keeps entries
                    // on or above the diagonal; any other value selects the loop that keeps
                    // entries on or below it.
                    if (storedTriangle == MatrixTriangle.Upper)
                    {
                        MultiplyAndAddInPlaceSymmetric(m, n, k, alpha, matrixDiagonal,
                            a, aRows, aPointerB, aPointerE,
                            b, beta, c);
                    }
                    else
                    {
                        MultiplyAndAddInPlaceTriangular(m, n, k, alpha, matrixDiagonal,
                            a, aRows, aPointerB, aPointerE,
                            b, beta, c);
                    }
                    break;
                }
                default:
                    // Any structure not listed above ends here, after C has already been scaled by
                    // beta.
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Handles a general sparse A by visiting each of the k columns and each stored entry in
        /// it, so the work is one row update of length n per stored entry. Nothing here breaks out
        /// early, so the order of entries within a column does not matter.
        /// </summary>
        private static void MultiplyAndAddInPlaceGeneral(TransposeOperation transA, int m, int n, int k, float alpha, float[] a, int[] aRows, int[] aPointerB, int[] aPointerE, Array2D<float> b, float beta, Array2D<float> c)
        {
            if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.ConjugateTranspose)
            {
                // Column i of A pairs with row i of B. For example, a column 1 holding rows 0 and
                // 2 updates rows 0 and 2 of C, both from row 1 of B.
                for (int i = 0; i < k; i++)
                {
                    for (int ai = aPointerB[i]; ai < aPointerE[i]; ai++)
                    {
                        int row = aRows[ai];
                        // Row-major order: alpha * A(row, i) * B(i, :),  A(row,i) = A[ai]
                        LinearAlgebraOperations.MultiplyAndAddInPlace(n, a[ai] * alpha, b.Row(i), c.Row(row));
                    }
                }
            }
            else
            {
                // Transposed order: alpha * transpose(A(row, i)) * transpose(B(i, :)), A(row,i) = A[ai]
                for (int i = 0; i < k; i++)
                {
                    for (int ai = aPointerB[i]; ai < aPointerE[i]; ai++)
                    {
                        int row = aRows[ai];
                        // For the transposed branch the roles swap: A(row, i) acts as element (i,
                        // row), so row row of B feeds row i of C, and C is indexed up to k rows.
                        LinearAlgebraOperations.MultiplyAndAddInPlace(n, a[ai] * alpha, b.Row(row), c.Row(i));
                    }
                }
            }
        }

        /// <summary>
        /// Multiplies by an upper triangular or trapezoidal A. Each column is scanned from its
        /// first stored entry, and the first row index past the diagonal ends the scan. This relies
        /// on rising row indices, and any entries stored below the diagonal are never read.
        /// </summary>
        private static void MultiplyAndAddInPlaceGeneral(TransposeOperation transA, int m, int n, int k, float alpha, MatrixDiagonal diagonal, float[] a, int[] aRows, int[] aPointerB, int[] aPointerE, Array2D<float> b, float beta, Array2D<float> c)
        {
            LinearAlgebraOperations<float> linearAlgebra = CoreImplementations<float>.LinearAlgebra;
            if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.ConjugateTranspose)
            {
                if (diagonal == MatrixDiagonal.NonUnit)
                {
                    for (int i = 0; i < k; i++)
                    {
                        for (int ai = aPointerB[i]; ai < aPointerE[i]; ai++)
                        {
                            int row = aRows[ai];
                            // For column i = 2 with stored rows 0, 2 and 3, rows 0 and 2 are
                            // applied and the scan stops at row 3.
                            if (row > i) break;
                            // Row-major order: alpha * A(i, row) * B(row, j),  A(i,row) = A[ai]
                            linearAlgebra.MultiplyAndAddInPlace(n, a[ai] * alpha, b.Row(i), c.Row(row));
                        }
                    }
                }
                else
                {
                    // diagonal == MatrixDiagonal.Unit
                    for (int i = 0; i < k; i++)
                    {
                        for (int ai = aPointerB[i]; ai < aPointerE[i]; ai++)
                        {
                            int row = aRows[ai];
                            // With a unit diagonal the scan also stops at row == i, so a stored
                            // diagonal value is never read; the implied 1 is added after the loop.
                            if (row >= i) break;
                            // Row-major order: alpha * A(i, row) * B(row, j),  A(i,row) = A[ai]
                            linearAlgebra.MultiplyAndAddInPlace(n, a[ai] * alpha, b.Row(i), c.Row(row));
                        }
                        // The implied unit diagonal adds alpha times row i of B to row i of C once
                        // per column, whether or not a diagonal entry is stored.
                        linearAlgebra.MultiplyAndAddInPlace(n, alpha, b.Row(i), c.Row(i));
                    }
                }
            }
            else
            {
                if (diagonal == MatrixDiagonal.NonUnit)
                {
                    // Transposed order: alpha * transpose(A(row, i)) * transpose(B(i, :)), A(row,i) = A[ai]
                    for (int i = 0; i < k; i++)
                    {
                        for (int ai = aPointerB[i]; ai < aPointerE[i]; ai++)
                        {
                            int row = aRows[ai];
                            // Same upper-part filter as above, but each kept A(row, i) acts as
                            // element (i, row) of the transpose, updating row i of C from row row
                            // of B.
                            if (row > i) break;
                            linearAlgebra.MultiplyAndAddInPlace(n, a[ai] * alpha, b.Row(row), c.Row(i));
                        }
                    }
                }
                else
                {
                    // diagonal == MatrixDiagonal.Unit
                    // Transposed order: alpha * transpose(A(row, i)) * transpose(B(i, :)), A(row,i) = A[ai]
                    for (int i = 0; i < k; i++)
                    {
                        for (int ai = aPointerB[i]; ai < aPointerE[i]; ai++)
                        {
                            int row = aRows[ai];
                            if (row >= i) break;
                            linearAlgebra.MultiplyAndAddInPlace(n, a[ai] * alpha, b.Row(row), c.Row(i));
                        }
                        // Unit diagonal of the transpose: row i of C gains alpha times row i of B,
                        // as in the non-transposed branch.
                        linearAlgebra.MultiplyAndAddInPlace(n, alpha, b.Row(i), c.Row(i));
                    }
                }
            }
        }

        /// <summary>
        /// Lower triangular counterpart of the upper method. Each column is walked backwards from
        /// its last stored entry, so with rising row indices the largest rows come first. The walk
        /// stops at the first row index above the diagonal, and entries stored above the diagonal
        /// are never read.
        /// </summary>
        private static void MultiplyAndAddInPlaceSymmetric(TransposeOperation transA, int m, int n, int k, float alpha, MatrixDiagonal diagonal, float[] a, int[] aRows, int[] aPointerB, int[] aPointerE, Array2D<float> b, float beta, Array2D<float> c)
        {
            LinearAlgebraOperations<float> linearAlgebra = CoreImplementations<float>.LinearAlgebra;
            if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.ConjugateTranspose)
            {
                if (diagonal == MatrixDiagonal.NonUnit)
                {
                    for (int i = 0; i < k; i++)
                    {
                        for (int ai = aPointerE[i] - 1; ai >= aPointerB[i]; ai--)
                        {
                            int row = aRows[ai];
                            // For column i = 1 with stored rows 0, 1 and 3, the backward walk
                            // applies rows 3 and 1 and stops on row 0.
                            if (row < i) break;
                            // Row-major order: alpha * A(i, row) * B(row, j),  A(i,row) = A[ai]
                            linearAlgebra.MultiplyAndAddInPlace(n, a[ai] * alpha, b.Row(i), c.Row(row));
                        }
                    }
                }
                else
                {
                    // diagonal == MatrixDiagonal.Unit
                    for (int i = 0; i < k; i++)
                    {
                        for (int ai = aPointerE[i]-1; ai >= aPointerB[i]; ai--)
                        {
                            int row = aRows[ai];
                            // In the unit case the walk also stops on the diagonal row itself,
                            // leaving the diagonal to the implied 1 added after the loop.
                            if (row <= i) break;
                            // Row-major order: alpha * A(i, row) * B(row, j),  A(i,row) = A[ai]
                            linearAlgebra.MultiplyAndAddInPlace(n, a[ai] * alpha, b.Row(i), c.Row(row));
                        }
                        linearAlgebra.MultiplyAndAddInPlace(n, alpha, b.Row(i), c.Row(i));
                    }
                }
            }
            else
            {
                if (diagonal == MatrixDiagonal.NonUnit)
                {
                    // Transposed order: alpha * transpose(A(row, i)) * transpose(B(i, :)), A(row,i) = A[ai]
                    for (int i = 0; i < k; i++)
                    {
                        for (int ai = aPointerE[i] - 1; ai >= aPointerB[i]; ai--)
                        {
                            int row = aRows[ai];
                            // Transposed lower part: each kept A(row, i) is used as element (i,
                            // row), so row row of B is added into row i of C.
                            if (row < i) break;
                            linearAlgebra.MultiplyAndAddInPlace(n, a[ai] * alpha, b.Row(row), c.Row(i));
                        }
                    }
                }
                else
                {
                    // diagonal == MatrixDiagonal.Unit
                    // Transposed order: alpha * transpose(A(row, i)) * transpose(B(i, :)), A(row,i) = A[ai]
                    for (int i = 0; i < k; i++)
                    {
                        for (int ai = aPointerE[i] - 1; ai >= aPointerB[i]; ai--)
                        {
                            int row = aRows[ai];
                            if (row <= i) break;
                            linearAlgebra.MultiplyAndAddInPlace(n, a[ai] * alpha, b.Row(row), c.Row(i));
                        }
                        // Adds the implied unit diagonal for column i after all strictly lower
                        // entries of that column.
                        linearAlgebra.MultiplyAndAddInPlace(n, alpha, b.Row(i), c.Row(i));
                    }
                }
            }
        }

        /// <summary>
        /// Multiplies by a symmetric or Hermitian A of which only the upper part is read, with no
        /// transA parameter. Each entry A(row, i) with row &lt; i stands for both (row, i) and (i,
        /// row), so it is applied twice; a diagonal entry is applied once. Row indices must rise
        /// within a column for the early break to be right.
        /// </summary>
        private static void MultiplyAndAddInPlaceSymmetric(int m, int n, int k, float alpha, MatrixDiagonal diagonal, float[] a, int[] aRows, int[] aPointerB, int[] aPointerE, Array2D<float> b, float beta, Array2D<float> c)
        {
            LinearAlgebraOperations<float> linearAlgebra = CoreImplementations<float>.LinearAlgebra;

            if (diagonal == MatrixDiagonal.NonUnit)
            {
                // Row
                for (int i = 0; i < k; i++)
                {
                    for (int ai = aPointerB[i]; ai < aPointerE[i]; ai++)
                    {
                        int row = aRows[ai];
                        // Example: column i = 2 with stored rows 0 and 2 holding 3 and 5 gives
                        // C(0,:) += 3*alpha*B(2,:), C(2,:) += 3*alpha*B(0,:) and C(2,:) +=
                        // 5*alpha*B(2,:).
                        if (row > i) break;
                        linearAlgebra.MultiplyAndAddInPlace(n, a[ai] * alpha, b.Row(i), c.Row(row));
                        // The mirror update is skipped on the diagonal, where (row, i) and (i,
                        // row) are the same element and a second update would count it twice.
                        if (row < i)
                        {
                            linearAlgebra.MultiplyAndAddInPlace(n, a[ai] * alpha, b.Row(row), c.Row(i));
                        }
                    }
                }
            }
            else
            {
                // diagonal == MatrixDiagonal.Unit
                // Row
                for (int i = 0; i < k; i++)
                {
                    for (int ai = aPointerB[i]; ai < aPointerE[i]; ai++)
                    {
                        int row = aRows[ai];
                        // Unit case: the scan stops before the diagonal, both mirrored updates run
                        // for every strictly upper entry, and the diagonal counts as 1 after the
                        // loop.
                        if (row >= i) break;
                        linearAlgebra.MultiplyAndAddInPlace(n, a[ai] * alpha, b.Row(i), c.Row(row));
                        linearAlgebra.MultiplyAndAddInPlace(n, a[ai] * alpha, b.Row(row), c.Row(i));
                    }
                    linearAlgebra.MultiplyAndAddInPlace(n, alpha, b.Row(i), c.Row(i));
                }
            }
        }

        /// <summary>
        /// Symmetric or Hermitian product that reads only the lower part of A. Columns are walked
        /// from the last stored entry back to the diagonal, and every strictly lower entry is
        /// applied at both its own and its mirrored position.
        /// </summary>
        private static void MultiplyAndAddInPlaceTriangular(int m, int n, int k, float alpha, MatrixDiagonal diagonal, float[] a, int[] aRows, int[] aPointerB, int[] aPointerE, Array2D<float> b, float beta, Array2D<float> c)
        {
            LinearAlgebraOperations<float> linearAlgebra = CoreImplementations<float>.LinearAlgebra;
            if (diagonal == MatrixDiagonal.NonUnit)
            {
                // Row
                for (int i = 0; i < k; i++)
                {
                    for (int ai = aPointerE[i] - 1; ai >= aPointerB[i]; ai--)
                    {
                        int row = aRows[ai];
                        if (row < i) break;
                        linearAlgebra.MultiplyAndAddInPlace(n, a[ai] * alpha, b.Row(i), c.Row(row));
                        // A diagonal entry with row == i reaches this point but gets only the
                        // single update above.
                        if (row > i)
                        {
                            linearAlgebra.MultiplyAndAddInPlace(n, a[ai] * alpha, b.Row(row), c.Row(i));
                        }
                    }
                }
            }
            else
            {
                // diagonal == MatrixDiagonal.Unit
                // Row
                for (int i = 0; i < k; i++)
                {
                    for (int ai = aPointerE[i] - 1; ai >= aPointerB[i]; ai--)
                    {
                        int row = aRows[ai];
                        if (row <= i) break;
                        linearAlgebra.MultiplyAndAddInPlace(n, a[ai] * alpha, b.Row(i), c.Row(row));
                        linearAlgebra.MultiplyAndAddInPlace(n, a[ai] * alpha, b.Row(row), c.Row(i));
                    }
                    // Implied unit diagonal, added once per column after the mirrored strictly
                    // lower terms.
                    linearAlgebra.MultiplyAndAddInPlace(n, alpha, b.Row(i), c.Row(i));
                }
            }
        }

        /// <summary>
        /// Solves for n right-hand sides by calling the single-vector TriangularSolve on each
        /// column pair in turn. Column j of x depends only on column j of b, and the fast provider,
        /// when present, is called once per column.
        /// </summary>
        public override void TriangularSolve(TransposeOperation transA, int m,
            int n, float alpha, MatrixStructure structure,
            MatrixTriangle storedTriangle, MatrixDiagonal matrixDiagonal,
            float[] a, int[] aRows, int[] aPointerB, int[] aPointerE,
            Array2D<float> b, Array2D<float> x)
        {
            for (int j = 0; j < n; j++)
            {
                TriangularSolve(transA, m, alpha, structure, storedTriangle,
                    matrixDiagonal, a, aRows, aPointerB, aPointerE,
                    b.Column(j), x.Column(j));
            }
        }

        /// <summary>
        /// Vector form, y = alpha*op(A)*x + beta*y. Unlike the matrix form, the null checks run
        /// first and the fast provider is called before the empty-size test, so the provider also
        /// receives calls with m or k equal to zero.
        /// </summary>
        public override void MultiplyAndAddInPlace(TransposeOperation transA,
            int m, int k, float alpha, MatrixStructure structure,
            MatrixTriangle storedTriangle, MatrixDiagonal matrixDiagonal,
            float[] a, int[] aRows, int[] aPointerB, int[] aPointerE,
            ArraySlice<float> x, float beta, ArraySlice<float> y)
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
            if (x.Values == null)
            {
                throw new ArgumentNullException("x");
            }
            if (y.Values == null)
            {
                throw new ArgumentNullException("y");
            }

            if (this.fastProvider != null)
            {
                this.fastProvider.MultiplyAndAddInPlace(transA, m, k, alpha,
                    structure, storedTriangle, matrixDiagonal, a, aRows,
                    aPointerB, aPointerE, x, beta, y);
                return;
            }

            // Nothing needs doing when A has no rows or columns, or when alpha is 0 and beta is 1,
            // since y would come out unchanged.
            if (m == 0 || k == 0 || (alpha == 0.0f && beta == 1.0f))
            {
                return;
            }

            // Scale y by beta
            if (alpha == 0.0)
            {
                // y has m entries, or k when A is transposed.
                int ny = transA == TransposeOperation.NoTranspose || transA == TransposeOperation.ConjugateTranspose ? m : k;
                // beta == 0 writes zeros instead of multiplying, so NaN or infinite values already
                // in y do not survive into the result, and beta == 1 leaves y untouched. Example:
                // with m = 3, k = 5, Transpose and beta = 2, y[0] to y[4] are doubled.
                if (beta == 0.0f)
                {
                    for (int i = 0; i < ny; i++)
                    {
                        y[i] = 0.0f;
                    }
                }
                else if (beta != 1.0f)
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
                case MatrixStructure.Identity:
                {
                    if (matrixDiagonal == MatrixDiagonal.Unit)
                    {
                        // Unit identity: y[i] = beta*y[i] + alpha*x[i] over the first k entries,
                        // with no stored value of A read and m not used.
                        for (int i = 0; i < k; i++)
                        {
                            y[i] = beta * y[i] + alpha * x[i];
                        }
                    }
                    else
                    {
                        // When the diagonal is non-unit, y[i] is scaled by beta, and alpha*A(i,i)*x[i]
                        // is added only if a diagonal entry is stored in column i.
                        for (int i = 0; i < k; i++)
                        {
                            y[i] = beta * y[i];

                            int di;
                            if (WE.TryFindIndex(aRows, aPointerB[i],
                                aPointerE[i] - aPointerB[i], i, out di)) // i, i
                            {
                                y[i] += alpha * a[di] * x[i];
                            }
                        }
                    }
                    break;
                }

                case MatrixStructure.General:
                {
                    // The general helper applies beta itself, in a form that depends on the
                    // transpose mode.
                    MultiplyAndAddInPlaceGeneral(
                        transA, m, k, alpha, a, aRows, aPointerB, aPointerE,
                        x, beta, y);
                    break;
                }
                case MatrixStructure.Triangular:
                case MatrixStructure.Trapezoidal:
                {
                    // Upper storage goes to the loop that keeps entries on or above the diagonal;
                    // any other triangle value goes to the one that keeps entries on or below it.
                    // Both helpers scale the first m entries of y by beta before adding.
                    if (storedTriangle == MatrixTriangle.Upper)
                    {
                        MultiplyAndAddInPlaceGeneral(
                            transA, m, k, alpha, matrixDiagonal,
                            a, aRows, aPointerB, aPointerE,
                            x, beta, y);
                    }
                    else
                    {
                        MultiplyAndAddInPlaceSymmetric(
                            transA, m, k, alpha, matrixDiagonal,
                            a, aRows, aPointerB, aPointerE,
                            x, beta, y);
                    }
                    break;
                }
                case MatrixStructure.Symmetric:
                case MatrixStructure.Hermitian:
                {
                    // Symmetric paths: each helper scales m entries of y by beta and then adds
                    // each strictly off-diagonal stored entry at both mirrored positions.
                    if (storedTriangle == MatrixTriangle.Upper)
                    {
                        MultiplyAndAddInPlaceSymmetric(
                            m, k, alpha, matrixDiagonal,
                            a, aRows, aPointerB, aPointerE,
                            x, beta, y);
                    }
                    else
                    {
                        MultiplyAndAddInPlaceTriangular(
                            m, k, alpha, matrixDiagonal,
                            a, aRows, aPointerB, aPointerE,
                            x, beta, y);
                    }
                    break;
                }
                default:
                    // Reached without any change to y, since beta is applied only inside the
                    // helpers.
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// General sparse matrix-vector product. Without transposition it scatters: column i of A,
        /// weighted by alpha*x[i], is added into y at the stored row positions. With transposition
        /// it gathers: y[i] is the dot product of column i with x, combined with beta in the same
        /// assignment, so that branch never pre-scales y.
        /// </summary>
        private void MultiplyAndAddInPlaceGeneral(TransposeOperation transA, int m, int k, float alpha, float[] a, int[] aRows, int[] aPointerB, int[] aPointerE, ArraySlice<float> x, float beta, ArraySlice<float> y)
        {
            if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.ConjugateTranspose)
            {
                // y has m entries here, and beta must be applied before the scatter because later
                // additions reach any row of y in any order.
                if (beta == 0.0f)
                {
                    for (int i = 0; i < m; i++)
                    {
                        y[i] = 0.0f;
                    }
                }
                else if (beta != 1.0f)
                {
                    for (int i = 0; i < m; i++)
                    {
                        y[i] *= beta;
                    }
                }
                if (alpha == 0.0f)
                {
                    return;
                }
                for (int i = 0; i < k; i++)
                {
                    // alpha*x[i] is formed once per column and reused for every stored entry of
                    // that column.
                    float tmp = alpha * x[i];
                    for (int ai = aPointerB[i]; ai < aPointerE[i]; ai++)
                    {
                        int row = aRows[ai];
                        // Row-major order: alpha * A(row, i) * B(i, :)
                        y[row] += a[ai] * tmp;
                    }
                }
            }
            else
            {
                // Transposed order: alpha * transpose(A(row, i)) * transpose(B(i, :))
                if (alpha == 0.0f)
                {
                    for (int i = 0; i < k; i++)
                    {
                        y[i] *= beta;
                    }
                    return;
                }
                for (int i = 0; i < k; i++)
                {
                    // Example: column 1 holding rows 0 and 2 with values 4 and 5, with x[0] = 1
                    // and x[2] = 2, gives d = 4*1 + 5*2 = 14 and y[1] = beta*y[1] + 14*alpha.
                    float d = 0.0f;
                    for (int ai = aPointerB[i]; ai < aPointerE[i]; ai++)
                    {
                        int row = aRows[ai];
                        d += a[ai] * x[row];
                    }
                    y[i] = beta * y[i] + alpha * d;
                }
            }
        }

        /// <summary>
        /// Upper triangular or trapezoidal matrix-vector product. y is first scaled over m entries
        /// whatever transA is, and alpha == 0 returns after that. The loop variable named row is
        /// the column index of A, and entries past the diagonal end each column's scan, which
        /// relies on rising row indices.
        /// </summary>
        private void MultiplyAndAddInPlaceGeneral(TransposeOperation transA, int m, int k, float alpha, MatrixDiagonal diagonal, float[] a, int[] aRows, int[] aPointerB, int[] aPointerE, ArraySlice<float> x, float beta, ArraySlice<float> y)
        {
            int i;
            if (beta == 0.0f)
            {
                for (i = 0; i < m; i++)
                {
                    y[i] = 0.0f;
                }
            }
            else if (beta != 1.0f)
            {
                for (i = 0; i < m; i++)
                {
                    y[i] *= beta;
                }
            }

            if (alpha == 0.0f)
            {
                return;
            }

            if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.ConjugateTranspose)
            {
                if (diagonal == MatrixDiagonal.NonUnit)
                {
                    // Row
                    for (int row = 0; row < k; row++)
                    {
                        for (int ai = aPointerB[row]; ai < aPointerE[row]; ai++)
                        {
                            int j = aRows[ai];
                            // Keeps A(j, row) only while j <= row. Column 2 holding rows 0, 1 and
                            // 4 contributes at y[0] and y[1], then stops at row 4.
                            if (j > row) break;
                            y[j] += a[ai] * alpha * x[row];
                        }
                    }
                }
                else
                {
                    // diagonal == MatrixDiagonal.Unit
                    for (int row = 0; row < k; row++)
                    {
                        for (int ai = aPointerB[row]; ai < aPointerE[row]; ai++)
                        {
                            int j = aRows[ai];
                            if (j >= row) break;
                            y[j] += a[ai] * alpha * x[row];
                        }
                        // Implied unit diagonal: y[row] gains alpha*x[row] for each column,
                        // whether or not a diagonal is stored.
                        y[row] += alpha * x[row];
                    }
                }
            }
            else
            {
                // Transposed order: alpha * transpose(A(row, i)) * transpose(B(i, :))
                if (diagonal == MatrixDiagonal.NonUnit)
                {
                    // Row
                    for (int row = 0; row < k; row++)
                    {
                        for (int ai = aPointerB[row]; ai < aPointerE[row]; ai++)
                        {
                            int j = aRows[ai];
                            // Transposed use gathers: y[row] accumulates A(j, row)*alpha*x[j] over
                            // the kept entries of column row.
                            if (j > row) break;
                            y[row] += a[ai] * alpha * x[j];
                        }
                    }
                }
                else
                {
                    // diagonal == MatrixDiagonal.Unit
                    for (int row = 0; row < k; row++)
                    {
                        for (int ai = aPointerB[row]; ai < aPointerE[row]; ai++)
                        {
                            int j = aRows[ai];
                            if (j >= row) break;
                            y[row] += a[ai] * alpha * x[j];
                        }
                        // The unit diagonal of the transpose adds alpha*x[row] after the strictly
                        // upper terms have been gathered.
                        y[row] += alpha * x[row];
                    }
                }
            }
        }

        /// <summary>
        /// Lower triangular matrix-vector product. After the beta scaling over m entries, each
        /// column j is walked backwards from its last stored entry. Entries with row index i &gt;=
        /// j are applied, and the walk stops at the first one above the diagonal. Its only caller
        /// reaches it after alpha has been found nonzero.
        /// </summary>
        private void MultiplyAndAddInPlaceSymmetric(TransposeOperation transA, int m, int k, float alpha, MatrixDiagonal diagonal, float[] a, int[] aRows, int[] aPointerB, int[] aPointerE, ArraySlice<float> x, float beta, ArraySlice<float> y)
        {
            int i;
            if (beta == 0.0f)
            {
                for (i = 0; i < m; i++)
                {
                    y[i] = 0.0f;
                }
            }
            else if (beta != 1.0f)
            {
                for (i = 0; i < m; i++)
                {
                    y[i] *= beta;
                }
            }

            if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.ConjugateTranspose)
            {
                if (diagonal == MatrixDiagonal.NonUnit)
                {
                    // Row
                    for (int j = 0; j < k; j++)
                    {
                        for (int ai = aPointerE[j] - 1; ai >= aPointerB[j]; ai--)
                        {
                            i = aRows[ai];
                            // For column j = 1 holding rows 0, 1 and 3, the backward walk adds
                            // terms for rows 3 and 1 and stops at row 0.
                            if (i < j) break;
                            y[i] += a[ai] * alpha * x[j];
                        }
                    }
                }
                else
                {
                    // diagonal == MatrixDiagonal.Unit
                    for (int j = 0; j < k; j++)
                    {
                        for (int ai = aPointerE[j] - 1; ai >= aPointerB[j]; ai--)
                        {
                            i = aRows[ai];
                            if (i <= j) break;
                            y[i] += a[ai] * alpha * x[j];
                        }
                        // The unit diagonal contributes alpha*x[j] to y[j] after the strictly
                        // lower terms of column j.
                        y[j] += alpha * x[j];
                    }
                }
            }
            else
            {
                // Transposed order: alpha * transpose(A(row, i)) * transpose(B(i, :))
                if (diagonal == MatrixDiagonal.NonUnit)
                {
                    // Row
                    for (int j = 0; j < k; j++)
                    {
                        for (int ai = aPointerE[j] - 1; ai >= aPointerB[j]; ai--)
                        {
                            i = aRows[ai];
                            if (i < j) break;
                            // Transposed: the kept entry A(i, j) acts as element (j, i), so it
                            // gathers x[i] into y[j].
                            y[j] += a[ai] * alpha * x[i];
                        }
                    }
                }
                else
                {
                    // diagonal == MatrixDiagonal.Unit
                    for (int j = 0; j < k; j++)
                    {
                        for (int ai = aPointerE[j] - 1; ai >= aPointerB[j]; ai--)
                        {
                            i = aRows[ai];
                            if (i <= j) break;
                            y[j] += a[ai] * alpha * x[i];
                        }
                        y[j] += alpha * x[j];
                    }
                }
            }
        }

        /// <summary>
        /// Symmetric product from the upper part, vector form. Each strictly upper entry A(i, j)
        /// adds to y[i] from x[j] and to y[j] from x[i]; a diagonal entry adds once.
        /// </summary>
        private void MultiplyAndAddInPlaceSymmetric(int m, int k, float alpha, MatrixDiagonal diagonal, float[] a, int[] aRows, int[] aPointerB, int[] aPointerE, ArraySlice<float> x, float beta, ArraySlice<float> y)
        {
            int i;
            if (beta == 0.0f)
            {
                for (i = 0; i < m; i++)
                {
                    y[i] = 0.0f;
                }
            }
            else if (beta != 1.0f)
            {
                for (i = 0; i < m; i++)
                {
                    y[i] *= beta;
                }
            }

            if (diagonal == MatrixDiagonal.NonUnit)
            {
                // Row
                for (int j = 0; j < k; j++)
                {
                    for (int ai = aPointerB[j]; ai < aPointerE[j]; ai++)
                    {
                        i = aRows[ai];
                        if (i > j) break;
                        y[i] += a[ai] * alpha * x[j];
                        // Example: A(0, 2) = 3 adds 3*alpha*x[2] to y[0] and 3*alpha*x[0] to y[2],
                        // while for A(2, 2) only the first update runs.
                        if (i < j)
                        {
                            y[j] += a[ai] * alpha * x[i]; 
                        }
                    }
                }
            }
            else
            {
                // diagonal == MatrixDiagonal.Unit
                for (int j = 0; j < k; j++)
                {
                    for (int ai = aPointerB[j]; ai < aPointerE[j]; ai++)
                    {
                        i = aRows[ai];
                        if (i >= j) break;
                        y[i] += a[ai] * alpha * x[j];
                        // With a unit diagonal the stored diagonal is never reached, because the
                        // scan stops at i >= j; alpha*x[j] stands in for it after the loop.
                        y[j] += a[ai] * alpha * x[i]; 
                    }
                    y[j] += alpha * x[j];
                }
            }
        }

        /// <summary>
        /// Symmetric product from the lower part, vector form. Columns are walked from the last
        /// stored entry down to the diagonal, and strictly lower entries are applied at both
        /// mirrored positions.
        /// </summary>
        private void MultiplyAndAddInPlaceTriangular(int m, int k, float alpha, MatrixDiagonal diagonal, float[] a, int[] aRows, int[] aPointerB, int[] aPointerE, ArraySlice<float> x, float beta, ArraySlice<float> y)
        {
            int i;
            if (beta == 0.0f)
            {
                for (i = 0; i < m; i++)
                {
                    y[i] = 0.0f;
                }
            }
            else if (beta != 1.0f)
            {
                for (i = 0; i < m; i++)
                {
                    y[i] *= beta;
                }
            }

            if (diagonal == MatrixDiagonal.NonUnit)
            {
                // Row
                for (int row = 0; row < k; row++)
                {
                    for (int ai = aPointerE[row] - 1; ai >= aPointerB[row]; ai--)
                    {
                        i = aRows[ai];
                        if (i < row) break;
                        y[i] += a[ai] * alpha * x[row];
                        // Only strictly lower entries get the mirrored term; a diagonal entry with
                        // i == row is applied once.
                        if (i > row)
                        {
                            y[row] += a[ai] * alpha * x[i];
                        }
                    }
                }
            }
            else
            {
                // diagonal == MatrixDiagonal.Unit
                for (int row = 0; row < k; row++)
                {
                    for (int ai = aPointerE[row] - 1; ai >= aPointerB[row]; ai--)
                    {
                        i = aRows[ai];
                        if (i <= row) break;
                        y[i] += a[ai] * alpha * x[row];
                        y[row] += a[ai] * alpha * x[i]; 
                    }
                    // Unit diagonal term for column row, added after its mirrored pairs.
                    y[row] += alpha * x[row];
                }
            }
        }

        /// <summary>
        /// Solves op(A)*y = alpha*x. The right side is copied into y first, so the solve always works in
        /// place in y. The quicker array-based paths run only when y starts at offset 0 with stride
        /// 1, because they index y.Values directly.
        /// </summary>
        public override void TriangularSolve(TransposeOperation transA, int m,
            float alpha, MatrixStructure structure,
            MatrixTriangle storedTriangle, MatrixDiagonal matrixDiagonal,
            float[] a, int[] aRows, int[] aPointerB, int[] aPointerE,
            ArraySlice<float> x, ArraySlice<float> y)
        {
            // Delegation happens before x is copied or scaled, so the provider sees the original x
            // and y.
            if (this.fastProvider != null)
            {
                this.fastProvider.TriangularSolve(transA, m, alpha, structure,
                    storedTriangle, matrixDiagonal, a, aRows, aPointerB,
                    aPointerE, x, y);
                return;
            }

            if (x != y)
            {
                LinearAlgebraOperations.Copy(m, x, y);
            }
            // Scaling the copied right side by alpha turns op(A)*y = alpha*x into a plain solve
            // with its right side already in y. Example: x = [2, 4] with alpha = 0.5 leaves y =
            // [1, 2] before the solve.
            if (alpha != 1.0f)
            {
                for (int i = 0; i < m; i++)
                {
                    y[i] *= alpha;
                }
            }
            if (y.Offset == 0 && y.Stride == 1)
            {
                // Every triangle value other than Upper takes the lower-triangle routines, which
                // read the diagonal from the first stored entry of each column; the upper routine
                // reads it from the last stored entry.
                if (storedTriangle != MatrixTriangle.Upper)
                {
                    if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.ConjugateTranspose)
                    {
                        if (matrixDiagonal == MatrixDiagonal.NonUnit)
                        {
                            // Forward substitution, column by column, dividing by each column's
                            // first stored entry.
                            TriangularSolveInPlace(m, a, aRows, aPointerB, aPointerE, y.Values);
                        }
                        else
                        {
                            TriangularSolveInPlaceUnit(m, a, aRows, aPointerB, aPointerE, y.Values);
                        }
                    }
                    else
                    {
                        if (matrixDiagonal == MatrixDiagonal.NonUnit)
                        {
                            // Back substitution with the transpose, forming each x[j] as a dot
                            // product over column j.
                            TriangularSolveInPlaceTransposed(m, a, aRows, aPointerB, aPointerE, y.Values);
                        }
                        else
                        {
                            TriangularSolveInPlaceUnitTransposed(m, a, aRows, aPointerB, aPointerE, y.Values);
                        }
                    }
                }
                else
                {
                    // The upper case is a single routine that branches on transA itself.
                    TriangularSolveInPlaceUpper(transA, m, alpha, matrixDiagonal, a, aRows, aPointerB, aPointerE, y.Values);
                }
            }
            else
            {
                // For a strided or offset y, the ArraySlice-based versions do the same work
                // through the slice indexer.
                if (storedTriangle == MatrixTriangle.Upper)
                {
                    TriangularSolveGeneral(transA, m, alpha, matrixDiagonal,
                    a, aRows, aPointerB, aPointerE, y);
                }
                else
                {
                    TriangularSolveTransposedGeneral(transA, m, alpha, matrixDiagonal,
                    a, aRows, aPointerB, aPointerE, y);
                }
            }
        }

        /// <summary>
        /// Upper triangular solve on an ArraySlice. Without transposition it runs back substitution
        /// by columns: from the last column down, y[i] is divided by the diagonal (the last stored
        /// entry of column i), and its multiples are subtracted from the rows above. With
        /// transposition it goes forward, forming each y[k] from the strictly upper part of column
        /// k and the values already solved.
        /// </summary>
        private void TriangularSolveGeneral(TransposeOperation transA, int m, float alpha, MatrixDiagonal matrixDiagonal, float[] a, int[] aRows, int[] aPointerB, int[] aPointerE, ArraySlice<float> y)
        {
            if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.ConjugateTranspose)
            {
                // Example: U = [[2, 1], [0, 4]] stored as column 0 {row 0: 2} and column 1 {row 0:
                // 1, row 1: 4}, with y = [4, 4]. Step i = 1 gives y[1] = 1 and y[0] = 4 - 1*1 = 3,
                // then i = 0 gives y[0] = 1.5.
                for (int i = m - 1; i >= 0; i--)
                {
                    float tmp = y[i];
                    int ai = aPointerE[i];
                    if (matrixDiagonal == MatrixDiagonal.NonUnit)
                    {
                        // ai starts one past the end of column i, so --ai lands on the last stored
                        // entry, taken as the diagonal, and the loop below starts just before it.
                        // With a unit diagonal the loop starts at the last entry instead and
                        // nothing is divided.
                        tmp = y[i] = tmp / a[--ai];
                    }
                    while (--ai >= aPointerB[i])
                    {
                        y[aRows[ai]] -= tmp * a[ai];
                    }
                }
            }
            else
            {
                // Transposed order
                for (int k = 0; k < m; k++)
                {
                    float tmp = y[k];
                    int ai = aPointerE[k] - 1;
                    // For NonUnit the last entry is the diagonal and is left for the division
                    // below; for Unit every stored entry of column k is subtracted.
                    for (int j = (matrixDiagonal == MatrixDiagonal.NonUnit ? ai - 1 : ai); j >= aPointerB[k]; j--)
                    {
                        tmp -= y[aRows[j]] * a[j];
                    }
                    if (matrixDiagonal == MatrixDiagonal.NonUnit)
                    {
                        tmp /= a[ai];
                    }
                    y[k] = tmp;
                }
            }
        }

        /// <summary>
        /// Lower triangular solve on an ArraySlice, where the diagonal is the first stored entry of
        /// each column. Without transposition it runs forward substitution, scattering each solved
        /// y[k] into the rows below. With transposition it runs backwards, gathering the solved
        /// values of the rows below into each y[k].
        /// </summary>
        private void TriangularSolveTransposedGeneral(TransposeOperation transA, int m, float alpha, MatrixDiagonal matrixDiagonal, float[] a, int[] aRows, int[] aPointerB, int[] aPointerE, ArraySlice<float> y)
        {
            if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.ConjugateTranspose)
            {
                for (int k = 0; k < m; k++)
                {
                    float tmp = y[k];
                    int ai = aPointerB[k];
                    if (matrixDiagonal == MatrixDiagonal.NonUnit)
                    {
                        // Dividing by the first entry and stepping past it leaves only strictly
                        // lower entries for the scatter loop.
                        tmp = y[k] = tmp / a[ai++];
                    }
                    for (; ai < aPointerE[k]; ai++)
                    {
                        y[aRows[ai]] -= tmp * a[ai];
                    }
                }
            }
            else
            {
                // Transposed order
                float diagonal = 0.0f;
                // diagonal is reassigned for each column in the NonUnit case and not read
                // otherwise, so its initial zero is never used as a divisor.
                for (int k = m - 1; k >= 0; k--)
                {
                    float tmp = y[k];
                    int ai = aPointerB[k];
                    if (matrixDiagonal == MatrixDiagonal.NonUnit)
                    {
                        diagonal = a[ai++];
                    }
                    for (int jp = ai; jp < aPointerE[k]; jp++)
                    {
                        tmp -= y[aRows[jp]] * a[jp];
                    }
                    if (matrixDiagonal == MatrixDiagonal.NonUnit)
                    {
                        tmp /= diagonal;
                    }
                    y[k] = tmp;
                }
            }
        }

        /// <summary>
        /// Upper triangular solve on a contiguous array, with the same steps as
        /// TriangularSolveGeneral plus one addition in the non-transposed branch. A zero y[i] skips
        /// its column entirely, since dividing zero and subtracting zero multiples would leave y
        /// unchanged.
        /// </summary>
        private void TriangularSolveInPlaceUpper(TransposeOperation transA, int m, float alpha, MatrixDiagonal matrixDiagonal, float[] a, int[] aRows, int[] aPointerB, int[] aPointerE, float[] y)
        {
            if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.ConjugateTranspose)
            {
                for (int i = m - 1; i >= 0; i--)
                {
                    int pe = aPointerE[i];
                    float tmp = y[i];
                    if (tmp != 0.0f)
                    {
                        if (matrixDiagonal == MatrixDiagonal.NonUnit)
                        {
                            y[i] /= a[--pe];
                        }
                        tmp = y[i];
                        for (int pb = aPointerB[i]; pb < pe; pb++)
                        {
                            y[aRows[pb]] -= tmp * a[pb];
                        }
                    }
                }
            }
            else
            {
                // Transposed order
                for (int k = 0; k < m; k++)
                {
                    float tmp = y[k];
                    int ai = aPointerE[k] - 1;
                    // The bound is ai for NonUnit, leaving the last entry as the divisor, and ai +
                    // 1 for Unit, so every stored entry of column k is subtracted.
                    for (int j = aPointerB[k]; j < (matrixDiagonal == MatrixDiagonal.NonUnit ? ai : ai + 1); j++)
                    {
                        tmp -= y[aRows[j]] * a[j];
                    }
                    if (matrixDiagonal == MatrixDiagonal.NonUnit)
                    {
                        tmp /= a[ai];
                    }
                    y[k] = tmp;
                }
            }
        }

        /// <summary>
        /// Forward substitution in place on x for a lower triangular A with a non-unit diagonal.
        /// Column j's first stored entry is taken as its diagonal, and x[j] is divided by it. Then
        /// x[j] times each remaining entry is subtracted from the row that entry sits in, so later
        /// rows are updated before their turn. A zero x[j] is skipped, which saves work without
        /// changing the result.
        /// </summary>
        private void TriangularSolveInPlace(int k, float[] a, int[] aRows, int[] aPointerB, int[] aPointerE, float[] x)
        {
            // Example: L = [[2, 0], [1, 4]] stored as column 0 {row 0: 2, row 1: 1} and column 1
            // {row 1: 4}, with x = [4, 6]. Step j = 0 sets x[0] = 2 and x[1] = 6 - 2*1 = 4, then j
            // = 1 sets x[1] = 1.
            for (int j = 0; j < k; j++)
            {
                float tmp = x[j];
                if (tmp != 0.0f)
                {
                    int pe = aPointerE[j];
                    int pb = aPointerB[j];
                    tmp = x[j] = tmp / a[pb++];
                    for (; pb < pe; pb++)
                    {
                        x[aRows[pb]] -= tmp * a[pb];
                    }
                }
            }
        }

        /// <summary>
        /// Unit-diagonal forward substitution: nothing is divided, and every entry stored in column
        /// j's range is multiplied by x[j] and subtracted from x at its row.
        /// </summary>
        private void TriangularSolveInPlaceUnit(int k, float[] a, int[] aRows, int[] aPointerB, int[] aPointerE, float[] x)
        {
            for (int j = 0; j < k; j++)
            {
                float tmp = x[j];
                if (tmp != 0.0f)
                {
                    for (int pe = aPointerE[j], pb = aPointerB[j];
                        pb < pe;
                        pb++)
                    {
                        x[aRows[pb]] -= tmp * a[pb];
                    }
                }
            }
        }

        /// <summary>
        /// Solves with the transpose of a lower triangular A, where row j of the transpose is
        /// column j of A. Going from the last column back, x[j] is its right side minus the
        /// strictly lower entries times the already solved values below j, divided by the first
        /// stored entry. With L = [[2, 0], [1, 4]] and x = [4, 4], j = 1 gives x[1] = 1 and j = 0
        /// gives x[0] = (4 - 1*1) / 2 = 1.5.
        /// </summary>
        private void TriangularSolveInPlaceTransposed(int k, float[] a, int[] aRows,
            int[] aPointerB, int[] aPointerE, float[] x)
        {
            for (int j = k - 1; j >= 0; j--)
            {
                float tmp = x[j];
                int pb = aPointerB[j];
                float diagonal = a[pb++];
                for (int pe = aPointerE[j];
                    pb < pe;
                    pb++)
                {
                    tmp -= x[aRows[pb]] * a[pb];
                }
                x[j] = tmp / diagonal;
            }
        }
        
        /// <summary>
        /// Same backward pass for a unit diagonal: no division, and every entry in column j's range
        /// is part of the dot product.
        /// </summary>
        private void TriangularSolveInPlaceUnitTransposed(int k, float[] a, int[] aRows,
            int[] aPointerB, int[] aPointerE, float[] x)
        {
            for (int j = k - 1; j >= 0; j--)
            {
                float tmp = x[j];
                for (int pb = aPointerB[j], pe = aPointerE[j];
                    pb < pe;
                    pb++)
                {
                    tmp -= x[aRows[pb]] * a[pb];
                }
                x[j] = tmp;
            }
        }

        /// <summary>
        /// Complex&lt;Single&gt; form of the matrix multiply, with the same early exit, delegation
        /// and dispatch order as the single-precision overload. Its tests compare the complex alpha
        /// and beta with the real literals 0 and 1.
        /// </summary>
        public override void MultiplyAndAddInPlace(TransposeOperation transA,
            int m, int n, int k, Complex<Single> alpha, MatrixStructure structure,
            MatrixTriangle storedTriangle, MatrixDiagonal matrixDiagonal,
            Complex<Single>[] a, int[] aRows, int[] aPointerB, int[] aPointerE,
            Array2D<Complex<Single>> b, Complex<Single> beta, Array2D<Complex<Single>> c)
        {
            if (m == 0 || n == 0 || (alpha == 0.0f && beta == 1.0f))
            {
                return;
            }

            if (this.fastProvider != null)
            {
                this.fastProvider.MultiplyAndAddInPlace(transA, m, n, k, alpha,
                    structure, storedTriangle, matrixDiagonal, a, aRows,
                    aPointerB, aPointerE, b, beta, c);
                return;
            }

            MultiplyAndAddInPlaceGeneral(transA, m, n, k, alpha, structure,
                storedTriangle, matrixDiagonal, a, aRows, aPointerB, aPointerE,
                b, beta, c);
        }

        /// <summary>
        /// Complex dispatcher with the same structure as the single-precision one: null checks,
        /// beta scaling of m or k rows per column, an exit on zero alpha, then one loop per
        /// structure. Row and column updates go through
        /// CoreImplementations&lt;Single&gt;.LinearAlgebra, with complex scale factors.
        /// </summary>
        internal static void MultiplyAndAddInPlaceGeneral(
            TransposeOperation transA, int m, int n, int k, Complex<Single> alpha,
            MatrixStructure structure, MatrixTriangle storedTriangle,
            MatrixDiagonal matrixDiagonal, Complex<Single>[] a, int[] aRows,
            int[] aPointerB, int[] aPointerE, Array2D<Complex<Single>> b, Complex<Single> beta,
            Array2D<Complex<Single>> c)
        {
            // Check arguments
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
            if (b.Values == null)
            {
                throw new ArgumentNullException("b");
            }
            if (c.Values == null)
            {
                throw new ArgumentNullException("c");
            }
            
            LinearAlgebraOperations<Single> linearAlgebra =
                CoreImplementations<Single>.LinearAlgebra;

            // Scale c by beta
            int rowNumberC = transA == TransposeOperation.NoTranspose || transA == TransposeOperation.ConjugateTranspose ? m : k;
            // Each column of C is scaled over m rows, or over k rows when A is transposed.
            for (int j = 0; j < n; j++)
            {
                linearAlgebra.MultiplyInPlace(rowNumberC, beta, c.Column(j));
            }

            // Test for alpha == 0
            if (alpha == 0.0f)
            {
                return;
            }

            switch (structure)
            {
                case MatrixStructure.Identity:
                {
                    // Only the first min(m, k) diagonal positions exist. A non-unit diagonal adds
                    // row i of B times alpha*a[di] only when the lookup over column i's stored
                    // range returns true.
                    int size = Math.Min(m, k);
                    if (matrixDiagonal == MatrixDiagonal.Unit)
                    {
                        for (int j = 0; j < n; j++)
                        {
                            linearAlgebra.MultiplyAndAddInPlace(size, alpha,
                                b.Column(j), c.Column(j));
                        }
                    }
                    else
                    {
                        for (int i = 0; i < size; i++)
                        {
                            int di;
                            if (WE.TryFindIndex(aRows, aPointerB[i],
                                aPointerE[i] - aPointerB[i], i, out di)) // i, i
                            {
                                linearAlgebra.MultiplyAndAddInPlace(n,
                                   alpha * a[di], b.Row(i), c.Row(i));
                            }
                        }
                    }
                    break;
                }
                
                case MatrixStructure.General:
                {
                    // General complex product: each stored entry updates one row of C, and the
                    // order of entries within a column does not matter.
                    MultiplyAndAddInPlaceGeneral(transA, m, n, k, alpha,
                        a, aRows, aPointerB, aPointerE,
                        b, beta, c);
                    break;
                }
                case MatrixStructure.Triangular:
                case MatrixStructure.Trapezoidal:
                {
                    // Upper storage reads columns from the top down to the diagonal; other
                    // triangle values read them from the bottom up.
                    if (storedTriangle == MatrixTriangle.Upper)
                    {
                        MultiplyAndAddInPlaceGeneral(transA, m, n, k, alpha, matrixDiagonal,
                            a, aRows, aPointerB, aPointerE,
                            b, beta, c);
                    }
                    else
                    {
                        MultiplyAndAddInPlaceSymmetric(transA, m, n, k, alpha, matrixDiagonal,
                            a, aRows, aPointerB, aPointerE,
                            b, beta, c);
                    }
                    break;
                }
                case MatrixStructure.Symmetric:
                case MatrixStructure.Hermitian:
                {
                    // Upper storage selects the loop that mirrors entries read from the top; other
                    // values select the loop that mirrors entries read from the bottom.
                    if (storedTriangle == MatrixTriangle.Upper)
                    {
                        MultiplyAndAddInPlaceSymmetric(m, n, k, alpha, matrixDiagonal,
                            a, aRows, aPointerB, aPointerE,
                            b, beta, c);
                    }
                    else
                    {
                        MultiplyAndAddInPlaceTriangular(m, n, k, alpha, matrixDiagonal,
                            a, aRows, aPointerB, aPointerE,
                            b, beta, c);
                    }
                    break;
                }
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Same scatter pattern as the single-precision version. Each stored A(row, i) updates row
        /// row of C from row i of B, or row i of C from row row of B in the transposed branch.
        /// </summary>
        private static void MultiplyAndAddInPlaceGeneral(TransposeOperation transA, int m, int n, int k, Complex<Single> alpha, Complex<Single>[] a, int[] aRows, int[] aPointerB, int[] aPointerE, Array2D<Complex<Single>> b, Complex<Single> beta, Array2D<Complex<Single>> c)
        {
            LinearAlgebraOperations<Single> linearAlgebra = CoreImplementations<Single>.LinearAlgebra;
            if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.ConjugateTranspose)
            {
                for (int i = 0; i < k; i++)
                {
                    for (int ai = aPointerB[i]; ai < aPointerE[i]; ai++)
                    {
                        int row = aRows[ai];
                        // Row-major order: alpha * A(row, i) * B(i, :),  A(row,i) = A[ai]
                        linearAlgebra.MultiplyAndAddInPlace(n, a[ai] * alpha, b.Row(i), c.Row(row));
                    }
                }
            }
            else
            {
                // Transposed order: alpha * transpose(A(row, i)) * transpose(B(i, :)), A(row,i) = A[ai]
                for (int i = 0; i < k; i++)
                {
                    for (int ai = aPointerB[i]; ai < aPointerE[i]; ai++)
                    {
                        int row = aRows[ai];
                        linearAlgebra.MultiplyAndAddInPlace(n, a[ai] * alpha, b.Row(row), c.Row(i));
                    }
                }
            }
        }

        /// <summary>
        /// Complex upper triangular product. Columns are scanned from the top and cut off at the
        /// first row below the diagonal, with the implied 1 added for a unit diagonal.
        /// </summary>
        private static void MultiplyAndAddInPlaceGeneral(TransposeOperation transA, int m, int n, int k, Complex<Single> alpha, MatrixDiagonal diagonal, Complex<Single>[] a, int[] aRows, int[] aPointerB, int[] aPointerE, Array2D<Complex<Single>> b, Complex<Single> beta, Array2D<Complex<Single>> c)
        {
            LinearAlgebraOperations<Single> linearAlgebra = CoreImplementations<Single>.LinearAlgebra;
            if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.ConjugateTranspose)
            {
                if (diagonal == MatrixDiagonal.NonUnit)
                {
                    for (int i = 0; i < k; i++)
                    {
                        for (int ai = aPointerB[i]; ai < aPointerE[i]; ai++)
                        {
                            int row = aRows[ai];
                            // Row indices in a column are expected to rise; the first row greater
                            // than i ends the column.
                            if (row > i) break;
                            // Row-major order: alpha * A(i, row) * B(row, j),  A(i,row) = A[ai]
                            linearAlgebra.MultiplyAndAddInPlace(n, a[ai] * alpha, b.Row(i), c.Row(row));
                        }
                    }
                }
                else
                {
                    // diagonal == MatrixDiagonal.Unit
                    for (int i = 0; i < k; i++)
                    {
                        for (int ai = aPointerB[i]; ai < aPointerE[i]; ai++)
                        {
                            int row = aRows[ai];
                            if (row >= i) break;
                            // Row-major order: alpha * A(i, row) * B(row, j),  A(i,row) = A[ai]
                            linearAlgebra.MultiplyAndAddInPlace(n, a[ai] * alpha, b.Row(i), c.Row(row));
                        }
                        // Implied unit diagonal for column i, added after its strictly upper
                        // entries.
                        linearAlgebra.MultiplyAndAddInPlace(n, alpha, b.Row(i), c.Row(i));
                    }
                }
            }
            else
            {
                if (diagonal == MatrixDiagonal.NonUnit)
                {
                    // Transposed order: alpha * transpose(A(row, i)) * transpose(B(i, :)), A(row,i) = A[ai]
                    for (int i = 0; i < k; i++)
                    {
                        for (int ai = aPointerB[i]; ai < aPointerE[i]; ai++)
                        {
                            int row = aRows[ai];
                            // Transposed: the kept entry (row, i) updates row i of C from row row
                            // of B.
                            if (row > i) break;
                            linearAlgebra.MultiplyAndAddInPlace(n, a[ai] * alpha, b.Row(row), c.Row(i));
                        }
                    }
                }
                else
                {
                    // diagonal == MatrixDiagonal.Unit
                    // Transposed order: alpha * transpose(A(row, i)) * transpose(B(i, :)), A(row,i) = A[ai]
                    for (int i = 0; i < k; i++)
                    {
                        for (int ai = aPointerB[i]; ai < aPointerE[i]; ai++)
                        {
                            int row = aRows[ai];
                            if (row >= i) break;
                            linearAlgebra.MultiplyAndAddInPlace(n, a[ai] * alpha, b.Row(row), c.Row(i));
                        }
                        linearAlgebra.MultiplyAndAddInPlace(n, alpha, b.Row(i), c.Row(i));
                    }
                }
            }
        }

        /// <summary>
        /// Complex lower triangular product. Columns are walked backwards, stopping at the first
        /// row above the diagonal, and for a unit diagonal at the diagonal itself.
        /// </summary>
        private static void MultiplyAndAddInPlaceSymmetric(TransposeOperation transA, int m, int n, int k, Complex<Single> alpha, MatrixDiagonal diagonal, Complex<Single>[] a, int[] aRows, int[] aPointerB, int[] aPointerE, Array2D<Complex<Single>> b, Complex<Single> beta, Array2D<Complex<Single>> c)
        {
            LinearAlgebraOperations<Single> linearAlgebra = CoreImplementations<Single>.LinearAlgebra;
            if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.ConjugateTranspose)
            {
                if (diagonal == MatrixDiagonal.NonUnit)
                {
                    for (int i = 0; i < k; i++)
                    {
                        for (int ai = aPointerE[i] - 1; ai >= aPointerB[i]; ai--)
                        {
                            int row = aRows[ai];
                            if (row < i) break;
                            // Row-major order: alpha * A(i, row) * B(row, j),  A(i,row) = A[ai]
                            linearAlgebra.MultiplyAndAddInPlace(n, a[ai] * alpha, b.Row(i), c.Row(row));
                        }
                    }
                }
                else
                {
                    // diagonal == MatrixDiagonal.Unit
                    for (int i = 0; i < k; i++)
                    {
                        for (int ai = aPointerE[i]-1; ai >= aPointerB[i]; ai--)
                        {
                            int row = aRows[ai];
                            if (row <= i) break;
                            // Row-major order: alpha * A(i, row) * B(row, j),  A(i,row) = A[ai]
                            linearAlgebra.MultiplyAndAddInPlace(n, a[ai] * alpha, b.Row(i), c.Row(row));
                        }
                        // Implied unit diagonal, after column i's strictly lower entries.
                        linearAlgebra.MultiplyAndAddInPlace(n, alpha, b.Row(i), c.Row(i));
                    }
                }
            }
            else
            {
                if (diagonal == MatrixDiagonal.NonUnit)
                {
                    // Transposed order: alpha * transpose(A(row, i)) * transpose(B(i, :)), A(row,i) = A[ai]
                    for (int i = 0; i < k; i++)
                    {
                        for (int ai = aPointerE[i] - 1; ai >= aPointerB[i]; ai--)
                        {
                            int row = aRows[ai];
                            if (row < i) break;
                            linearAlgebra.MultiplyAndAddInPlace(n, a[ai] * alpha, b.Row(row), c.Row(i));
                        }
                    }
                }
                else
                {
                    // diagonal == MatrixDiagonal.Unit
                    // Transposed order: alpha * transpose(A(row, i)) * transpose(B(i, :)), A(row,i) = A[ai]
                    for (int i = 0; i < k; i++)
                    {
                        for (int ai = aPointerE[i] - 1; ai >= aPointerB[i]; ai--)
                        {
                            int row = aRows[ai];
                            if (row <= i) break;
                            linearAlgebra.MultiplyAndAddInPlace(n, a[ai] * alpha, b.Row(row), c.Row(i));
                        }
                        linearAlgebra.MultiplyAndAddInPlace(n, alpha, b.Row(i), c.Row(i));
                    }
                }
            }
        }

        /// <summary>
        /// Complex symmetric product from the upper part. Strictly upper entries update both
        /// C(row,:) from B(i,:) and C(i,:) from B(row,:); diagonal entries update once.
        /// </summary>
        private static void MultiplyAndAddInPlaceSymmetric(int m, int n, int k, Complex<Single> alpha, MatrixDiagonal diagonal, Complex<Single>[] a, int[] aRows, int[] aPointerB, int[] aPointerE, Array2D<Complex<Single>> b, Complex<Single> beta, Array2D<Complex<Single>> c)
        {
            LinearAlgebraOperations<Single> linearAlgebra = CoreImplementations<Single>.LinearAlgebra;

            if (diagonal == MatrixDiagonal.NonUnit)
            {
                // Row
                for (int i = 0; i < k; i++)
                {
                    for (int ai = aPointerB[i]; ai < aPointerE[i]; ai++)
                    {
                        int row = aRows[ai];
                        if (row > i) break;
                        linearAlgebra.MultiplyAndAddInPlace(n, a[ai] * alpha, b.Row(i), c.Row(row));
                        // Skipped for row == i so that the diagonal is not counted twice.
                        if (row < i)
                        {
                            linearAlgebra.MultiplyAndAddInPlace(n, a[ai] * alpha, b.Row(row), c.Row(i));
                        }
                    }
                }
            }
            else
            {
                // diagonal == MatrixDiagonal.Unit
                // Row
                for (int i = 0; i < k; i++)
                {
                    for (int ai = aPointerB[i]; ai < aPointerE[i]; ai++)
                    {
                        int row = aRows[ai];
                        if (row >= i) break;
                        linearAlgebra.MultiplyAndAddInPlace(n, a[ai] * alpha, b.Row(i), c.Row(row));
                        linearAlgebra.MultiplyAndAddInPlace(n, a[ai] * alpha, b.Row(row), c.Row(i));
                    }
                    // Unit diagonal contribution for column i, after both mirrored updates of
                    // every strictly upper entry.
                    linearAlgebra.MultiplyAndAddInPlace(n, alpha, b.Row(i), c.Row(i));
                }
            }
        }

        /// <summary>
        /// Complex symmetric product from the lower part, walking each column backwards to its
        /// diagonal and mirroring strictly lower entries.
        /// </summary>
        private static void MultiplyAndAddInPlaceTriangular(int m, int n, int k, Complex<Single> alpha, MatrixDiagonal diagonal, Complex<Single>[] a, int[] aRows, int[] aPointerB, int[] aPointerE, Array2D<Complex<Single>> b, Complex<Single> beta, Array2D<Complex<Single>> c)
        {
            LinearAlgebraOperations<Single> linearAlgebra = CoreImplementations<Single>.LinearAlgebra;
            if (diagonal == MatrixDiagonal.NonUnit)
            {
                // Row
                for (int i = 0; i < k; i++)
                {
                    for (int ai = aPointerE[i] - 1; ai >= aPointerB[i]; ai--)
                    {
                        int row = aRows[ai];
                        if (row < i) break;
                        linearAlgebra.MultiplyAndAddInPlace(n, a[ai] * alpha, b.Row(i), c.Row(row));
                        // Diagonal entries take only the single update above.
                        if (row > i)
                        {
                            linearAlgebra.MultiplyAndAddInPlace(n, a[ai] * alpha, b.Row(row), c.Row(i));
                        }
                    }
                }
            }
            else
            {
                // diagonal == MatrixDiagonal.Unit
                // Row
                for (int i = 0; i < k; i++)
                {
                    for (int ai = aPointerE[i] - 1; ai >= aPointerB[i]; ai--)
                    {
                        int row = aRows[ai];
                        if (row <= i) break;
                        linearAlgebra.MultiplyAndAddInPlace(n, a[ai] * alpha, b.Row(i), c.Row(row));
                        linearAlgebra.MultiplyAndAddInPlace(n, a[ai] * alpha, b.Row(row), c.Row(i));
                    }
                    linearAlgebra.MultiplyAndAddInPlace(n, alpha, b.Row(i), c.Row(i));
                }
            }
        }

        /// <summary>
        /// Complex solve with several right-hand sides: one single-vector solve per column pair,
        /// each delegated to the fast provider if one is set.
        /// </summary>
        public override void TriangularSolve(TransposeOperation transA, int m,
            int n, Complex<Single> alpha, MatrixStructure structure,
            MatrixTriangle storedTriangle, MatrixDiagonal matrixDiagonal,
            Complex<Single>[] a, int[] aRows, int[] aPointerB, int[] aPointerE,
            Array2D<Complex<Single>> b, Array2D<Complex<Single>> x)
        {
            for (int j = 0; j < n; j++)
            {
                TriangularSolve(transA, m, alpha, structure, storedTriangle,
                    matrixDiagonal, a, aRows, aPointerB, aPointerE,
                    b.Column(j), x.Column(j));
            }
        }

        /// <summary>
        /// Complex vector multiply. Its steps run in this order: null checks, fast provider, the
        /// empty and no-op test, beta-only scaling when alpha is zero, then dispatch on structure.
        /// </summary>
        public override void MultiplyAndAddInPlace(TransposeOperation transA,
            int m, int k, Complex<Single> alpha, MatrixStructure structure,
            MatrixTriangle storedTriangle, MatrixDiagonal matrixDiagonal,
            Complex<Single>[] a, int[] aRows, int[] aPointerB, int[] aPointerE,
            ArraySlice<Complex<Single>> x, Complex<Single> beta, ArraySlice<Complex<Single>> y)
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
            if (x.Values == null)
            {
                throw new ArgumentNullException("x");
            }
            if (y.Values == null)
            {
                throw new ArgumentNullException("y");
            }

            if (this.fastProvider != null)
            {
                this.fastProvider.MultiplyAndAddInPlace(transA, m, k, alpha,
                    structure, storedTriangle, matrixDiagonal, a, aRows,
                    aPointerB, aPointerE, x, beta, y);
                return;
            }

            if (m == 0 || k == 0 || (alpha == 0.0f && beta == 1.0f))
            {
                return;
            }

            // Scale y by beta
            if (alpha == 0.0f)
            {
                // y has m entries, or k when A is transposed.
                int ny = transA == TransposeOperation.NoTranspose || transA == TransposeOperation.ConjugateTranspose ? m : k;
                // Zero beta stores a complex zero built from the real literal rather than
                // multiplying, so NaN or infinite parts already in y are cleared; ny is m, or k
                // when A is transposed.
                if (beta == 0.0f)
                {
                    for (int i = 0; i < ny; i++)
                    {
                        y[i] = (Complex<Single>)0.0f;
                    }
                }
                else if (beta != 1.0f)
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
                case MatrixStructure.Identity:
                {
                    if (matrixDiagonal == MatrixDiagonal.Unit)
                    {
                        // Unit identity over the first k entries; no stored value of A is read.
                        for (int i = 0; i < k; i++)
                        {
                            y[i] = beta * y[i] + alpha * x[i];
                        }
                    }
                    else
                    {
                        for (int i = 0; i < k; i++)
                        {
                            // With a non-unit diagonal, y[i] is scaled first and gains
                            // alpha*a[di]*x[i] only when the lookup over column i's stored range
                            // returns true.
                            y[i] = beta * y[i];

                            int di;
                            if (WE.TryFindIndex(aRows, aPointerB[i],
                                aPointerE[i] - aPointerB[i], i, out di)) // i, i
                            {
                                y[i] += alpha * a[di] * x[i];
                            }
                        }
                    }
                    break;
                }

                case MatrixStructure.General:
                {
                    MultiplyAndAddInPlaceGeneral(
                        transA, m, k, alpha, a, aRows, aPointerB, aPointerE,
                        x, beta, y);
                    break;
                }
                case MatrixStructure.Triangular:
                case MatrixStructure.Trapezoidal:
                {
                    if (storedTriangle == MatrixTriangle.Upper)
                    {
                        MultiplyAndAddInPlaceGeneral(
                            transA, m, k, alpha, matrixDiagonal,
                            a, aRows, aPointerB, aPointerE,
                            x, beta, y);
                    }
                    else
                    {
                        MultiplyAndAddInPlaceSymmetric(
                            transA, m, k, alpha, matrixDiagonal,
                            a, aRows, aPointerB, aPointerE,
                            x, beta, y);
                    }
                    break;
                }
                case MatrixStructure.Symmetric:
                case MatrixStructure.Hermitian:
                {
                    if (storedTriangle == MatrixTriangle.Upper)
                    {
                        MultiplyAndAddInPlaceSymmetric(
                            m, k, alpha, matrixDiagonal,
                            a, aRows, aPointerB, aPointerE,
                            x, beta, y);
                    }
                    else
                    {
                        MultiplyAndAddInPlaceTriangular(
                            m, k, alpha, matrixDiagonal,
                            a, aRows, aPointerB, aPointerE,
                            x, beta, y);
                    }
                    break;
                }
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Complex general matrix-vector product. Without transposition it scales y over m entries
        /// and then scatters by columns. With transposition it gathers per column, with beta folded
        /// into the final assignment.
        /// </summary>
        private void MultiplyAndAddInPlaceGeneral(TransposeOperation transA, int m, int k, Complex<Single> alpha, Complex<Single>[] a, int[] aRows, int[] aPointerB, int[] aPointerE, ArraySlice<Complex<Single>> x, Complex<Single> beta, ArraySlice<Complex<Single>> y)
        {
            if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.ConjugateTranspose)
            {
                if (beta == 0.0f)
                {
                    for (int i = 0; i < m; i++)
                    {
                        y[i] = (Complex<Single>)0.0f;
                    }
                }
                else if (beta != 1.0f)
                {
                    for (int i = 0; i < m; i++)
                    {
                        y[i] *= beta;
                    }
                }
                if (alpha == 0.0f)
                {
                    return;
                }
                for (int i = 0; i < k; i++)
                {
                    // alpha*x[i] is computed once per column and reused for each stored entry.
                    Complex<Single> tmp = alpha * x[i];
                    for (int ai = aPointerB[i]; ai < aPointerE[i]; ai++)
                    {
                        int row = aRows[ai];
                        // Row-major order: alpha * A(row, i) * B(i, :)
                        y[row] += a[ai] * tmp;
                    }
                }
            }
            else
            {
                // Transposed order: alpha * transpose(A(row, i)) * transpose(B(i, :))
                if (alpha == 0.0f)
                {
                    for (int i = 0; i < k; i++)
                    {
                        y[i] *= beta;
                    }
                    return;
                }
                for (int i = 0; i < k; i++)
                {
                    // d accumulates the dot product of column i with x, and y[i] is then replaced
                    // by beta*y[i] + alpha*d.
                    Complex<Single> d = (Complex<Single>)0.0f;
                    for (int ai = aPointerB[i]; ai < aPointerE[i]; ai++)
                    {
                        int row = aRows[ai];
                        d += a[ai] * x[row];
                    }
                    y[i] = beta * y[i] + alpha * d;
                }
            }
        }

        /// <summary>
        /// Complex upper triangular matrix-vector product. y is scaled over m entries, then each
        /// column is read from the top up to the diagonal, or just before it for a unit diagonal.
        /// </summary>
        private void MultiplyAndAddInPlaceGeneral(TransposeOperation transA, int m, int k, Complex<Single> alpha, MatrixDiagonal diagonal, Complex<Single>[] a, int[] aRows, int[] aPointerB, int[] aPointerE, ArraySlice<Complex<Single>> x, Complex<Single> beta, ArraySlice<Complex<Single>> y)
        {
            int i;
            if (beta == 0.0f)
            {
                for (i = 0; i < m; i++)
                {
                    y[i] = (Complex<Single>)0.0f;
                }
            }
            else if (beta != 1.0f)
            {
                for (i = 0; i < m; i++)
                {
                    y[i] *= beta;
                }
            }

            if (alpha == 0.0f)
            {
                return;
            }

            if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.ConjugateTranspose)
            {
                if (diagonal == MatrixDiagonal.NonUnit)
                {
                    // Row
                    for (int row = 0; row < k; row++)
                    {
                        for (int ai = aPointerB[row]; ai < aPointerE[row]; ai++)
                        {
                            int j = aRows[ai];
                            // Breaks on the first row past the diagonal, which relies on rising
                            // row indices.
                            if (j > row) break;
                            y[j] += a[ai] * alpha * x[row];
                        }
                    }
                }
                else
                {
                    // diagonal == MatrixDiagonal.Unit
                    for (int row = 0; row < k; row++)
                    {
                        for (int ai = aPointerB[row]; ai < aPointerE[row]; ai++)
                        {
                            int j = aRows[ai];
                            if (j >= row) break;
                            y[j] += a[ai] * alpha * x[row];
                        }
                        // Implied unit diagonal for column row.
                        y[row] += alpha * x[row];
                    }
                }
            }
            else
            {
                // Transposed order: alpha * transpose(A(row, i)) * transpose(B(i, :))
                if (diagonal == MatrixDiagonal.NonUnit)
                {
                    // Row
                    for (int row = 0; row < k; row++)
                    {
                        for (int ai = aPointerB[row]; ai < aPointerE[row]; ai++)
                        {
                            int j = aRows[ai];
                            if (j > row) break;
                            // Transposed: gathers x[j] into y[row].
                            y[row] += a[ai] * alpha * x[j];
                        }
                    }
                }
                else
                {
                    // diagonal == MatrixDiagonal.Unit
                    for (int row = 0; row < k; row++)
                    {
                        for (int ai = aPointerB[row]; ai < aPointerE[row]; ai++)
                        {
                            int j = aRows[ai];
                            if (j >= row) break;
                            y[row] += a[ai] * alpha * x[j];
                        }
                        y[row] += alpha * x[row];
                    }
                }
            }
        }

        /// <summary>
        /// Complex lower triangular matrix-vector product, walking each column backwards from its
        /// last entry to the diagonal after the beta scaling over m entries.
        /// </summary>
        private void MultiplyAndAddInPlaceSymmetric(TransposeOperation transA, int m, int k, Complex<Single> alpha, MatrixDiagonal diagonal, Complex<Single>[] a, int[] aRows, int[] aPointerB, int[] aPointerE, ArraySlice<Complex<Single>> x, Complex<Single> beta, ArraySlice<Complex<Single>> y)
        {
            int i;
            if (beta == 0.0f)
            {
                for (i = 0; i < m; i++)
                {
                    y[i] = (Complex<Single>)0.0f;
                }
            }
            else if (beta != 1.0f)
            {
                for (i = 0; i < m; i++)
                {
                    y[i] *= beta;
                }
            }

            if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.ConjugateTranspose)
            {
                if (diagonal == MatrixDiagonal.NonUnit)
                {
                    // Row
                    for (int j = 0; j < k; j++)
                    {
                        for (int ai = aPointerE[j] - 1; ai >= aPointerB[j]; ai--)
                        {
                            i = aRows[ai];
                            if (i < j) break;
                            y[i] += a[ai] * alpha * x[j];
                        }
                    }
                }
                else
                {
                    // diagonal == MatrixDiagonal.Unit
                    for (int j = 0; j < k; j++)
                    {
                        for (int ai = aPointerE[j] - 1; ai >= aPointerB[j]; ai--)
                        {
                            i = aRows[ai];
                            if (i <= j) break;
                            y[i] += a[ai] * alpha * x[j];
                        }
                        // Implied unit diagonal after the strictly lower terms.
                        y[j] += alpha * x[j];
                    }
                }
            }
            else
            {
                // Transposed order: alpha * transpose(A(row, i)) * transpose(B(i, :))
                if (diagonal == MatrixDiagonal.NonUnit)
                {
                    // Row
                    for (int j = 0; j < k; j++)
                    {
                        for (int ai = aPointerE[j] - 1; ai >= aPointerB[j]; ai--)
                        {
                            i = aRows[ai];
                            if (i < j) break;
                            // Transposed: A(i, j) gathers x[i] into y[j].
                            y[j] += a[ai] * alpha * x[i];
                        }
                    }
                }
                else
                {
                    // diagonal == MatrixDiagonal.Unit
                    for (int j = 0; j < k; j++)
                    {
                        for (int ai = aPointerE[j] - 1; ai >= aPointerB[j]; ai--)
                        {
                            i = aRows[ai];
                            if (i <= j) break;
                            y[j] += a[ai] * alpha * x[i];
                        }
                        y[j] += alpha * x[j];
                    }
                }
            }
        }

        /// <summary>
        /// Complex symmetric product from the upper part: strictly upper entries are applied at
        /// both mirrored positions, the diagonal once.
        /// </summary>
        private void MultiplyAndAddInPlaceSymmetric(int m, int k, Complex<Single> alpha, MatrixDiagonal diagonal, Complex<Single>[] a, int[] aRows, int[] aPointerB, int[] aPointerE, ArraySlice<Complex<Single>> x, Complex<Single> beta, ArraySlice<Complex<Single>> y)
        {
            int i;
            if (beta == 0.0f)
            {
                for (i = 0; i < m; i++)
                {
                    y[i] = (Complex<Single>)0.0f;
                }
            }
            else if (beta != 1.0f)
            {
                for (i = 0; i < m; i++)
                {
                    y[i] *= beta;
                }
            }

            if (diagonal == MatrixDiagonal.NonUnit)
            {
                // Row
                for (int j = 0; j < k; j++)
                {
                    for (int ai = aPointerB[j]; ai < aPointerE[j]; ai++)
                    {
                        i = aRows[ai];
                        if (i > j) break;
                        y[i] += a[ai] * alpha * x[j];
                        // Mirror update skipped on the diagonal so it is counted once.
                        if (i < j)
                        {
                            y[j] += a[ai] * alpha * x[i]; 
                        }
                    }
                }
            }
            else
            {
                // diagonal == MatrixDiagonal.Unit
                for (int j = 0; j < k; j++)
                {
                    for (int ai = aPointerB[j]; ai < aPointerE[j]; ai++)
                    {
                        i = aRows[ai];
                        if (i >= j) break;
                        y[i] += a[ai] * alpha * x[j];
                        y[j] += a[ai] * alpha * x[i]; 
                    }
                    // Unit diagonal term for column j.
                    y[j] += alpha * x[j];
                }
            }
        }

        /// <summary>
        /// Complex symmetric product from the lower part: each column is walked backwards to the
        /// diagonal, mirroring strictly lower entries.
        /// </summary>
        private void MultiplyAndAddInPlaceTriangular(int m, int k, Complex<Single> alpha, MatrixDiagonal diagonal, Complex<Single>[] a, int[] aRows, int[] aPointerB, int[] aPointerE, ArraySlice<Complex<Single>> x, Complex<Single> beta, ArraySlice<Complex<Single>> y)
        {
            int i;
            if (beta == 0.0f)
            {
                for (i = 0; i < m; i++)
                {
                    y[i] = (Complex<Single>)0.0f;
                }
            }
            else if (beta != 1.0f)
            {
                for (i = 0; i < m; i++)
                {
                    y[i] *= beta;
                }
            }

            if (diagonal == MatrixDiagonal.NonUnit)
            {
                // Row
                for (int row = 0; row < k; row++)
                {
                    for (int ai = aPointerE[row] - 1; ai >= aPointerB[row]; ai--)
                    {
                        i = aRows[ai];
                        if (i < row) break;
                        y[i] += a[ai] * alpha * x[row];
                        // Only strictly lower entries get the mirrored term.
                        if (i > row)
                        {
                            y[row] += a[ai] * alpha * x[i];
                        }
                    }
                }
            }
            else
            {
                // diagonal == MatrixDiagonal.Unit
                for (int row = 0; row < k; row++)
                {
                    for (int ai = aPointerE[row] - 1; ai >= aPointerB[row]; ai--)
                    {
                        i = aRows[ai];
                        if (i <= row) break;
                        y[i] += a[ai] * alpha * x[row];
                        y[row] += a[ai] * alpha * x[i]; 
                    }
                    y[row] += alpha * x[row];
                }
            }
        }

        /// <summary>
        /// Complex solve with the same steps as the single-precision TriangularSolve: delegate if
        /// possible, copy x into y when they differ, scale by alpha, then solve in place. The upper
        /// contiguous case passes the slice y rather than y.Values, so it runs the ArraySlice
        /// overload of TriangularSolveInPlaceUpper.
        /// </summary>
        public override void TriangularSolve(TransposeOperation transA, int m,
            Complex<Single> alpha, MatrixStructure structure,
            MatrixTriangle storedTriangle, MatrixDiagonal matrixDiagonal,
            Complex<Single>[] a, int[] aRows, int[] aPointerB, int[] aPointerE,
            ArraySlice<Complex<Single>> x, ArraySlice<Complex<Single>> y)
        {
            if (this.fastProvider != null)
            {
                this.fastProvider.TriangularSolve(transA, m, alpha, structure,
                    storedTriangle, matrixDiagonal, a, aRows, aPointerB,
                    aPointerE, x, y);
                return;
            }

            if (x != y)
            {
                LinearAlgebraOperations.Copy(m, x, y);
            }
            // Complex alpha is compared with the real literal 1; any other value scales each of
            // the m entries.
            if (alpha != 1.0f)
            {
                for (int i = 0; i < m; i++)
                {
                    y[i] *= alpha;
                }
            }
            if (y.Offset == 0 && y.Stride == 1)
            {
                if (storedTriangle != MatrixTriangle.Upper)
                {
                    if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.ConjugateTranspose)
                    {
                        if (matrixDiagonal == MatrixDiagonal.NonUnit)
                        {
                            TriangularSolveInPlace(m, a, aRows, aPointerB, aPointerE, y.Values);
                        }
                        else
                        {
                            TriangularSolveInPlaceUnit(m, a, aRows, aPointerB, aPointerE, y.Values);
                        }
                    }
                    else
                    {
                        if (matrixDiagonal == MatrixDiagonal.NonUnit)
                        {
                            TriangularSolveInPlaceTransposed(m, a, aRows, aPointerB, aPointerE, y.Values);
                        }
                        else
                        {
                            TriangularSolveInPlaceUnitTransposed(m, a, aRows, aPointerB, aPointerE, y.Values);
                        }
                    }
                }
                else
                {
                    TriangularSolveInPlaceUpper(transA, m, alpha, matrixDiagonal, a, aRows, aPointerB, aPointerE, y);
                }
            }
            else
            {
                if (storedTriangle == MatrixTriangle.Upper)
                {
                    TriangularSolveGeneral(transA, m, alpha, matrixDiagonal,
                    a, aRows, aPointerB, aPointerE, y);
                }
                else
                {
                    TriangularSolveTransposedGeneral(transA, m, alpha, matrixDiagonal,
                    a, aRows, aPointerB, aPointerE, y);
                }
            }
        }

        /// <summary>
        /// Complex upper triangular solve on a slice: backward column substitution without
        /// transposition, forward dot products with it. The diagonal is the last stored entry of
        /// each column.
        /// </summary>
        private void TriangularSolveGeneral(TransposeOperation transA, int m, Complex<Single> alpha, MatrixDiagonal matrixDiagonal, Complex<Single>[] a, int[] aRows, int[] aPointerB, int[] aPointerE, ArraySlice<Complex<Single>> y)
        {
            if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.ConjugateTranspose)
            {
                for (int i = m - 1; i >= 0; i--)
                {
                    Complex<Single> tmp = y[i];
                    int ai = aPointerE[i];
                    if (matrixDiagonal == MatrixDiagonal.NonUnit)
                    {
                        // Divides by the last entry and moves ai before it; the while loop then
                        // subtracts from the rows above.
                        tmp = y[i] = tmp / a[--ai];
                    }
                    while (--ai >= aPointerB[i])
                    {
                        y[aRows[ai]] -= tmp * a[ai];
                    }
                }
            }
            else
            {
                // Transposed order
                for (int k = 0; k < m; k++)
                {
                    Complex<Single> tmp = y[k];
                    int ai = aPointerE[k] - 1;
                    for (int j = (matrixDiagonal == MatrixDiagonal.NonUnit ? ai - 1 : ai); j >= aPointerB[k]; j--)
                    {
                        tmp -= y[aRows[j]] * a[j];
                    }
                    if (matrixDiagonal == MatrixDiagonal.NonUnit)
                    {
                        tmp /= a[ai];
                    }
                    y[k] = tmp;
                }
            }
        }

        /// <summary>
        /// Complex lower triangular solve on a slice, with the diagonal as the first stored entry
        /// of each column: forward scatter without transposition, backward gather with it.
        /// </summary>
        private void TriangularSolveTransposedGeneral(TransposeOperation transA, int m, Complex<Single> alpha, MatrixDiagonal matrixDiagonal, Complex<Single>[] a, int[] aRows, int[] aPointerB, int[] aPointerE, ArraySlice<Complex<Single>> y)
        {
            if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.ConjugateTranspose)
            {
                for (int k = 0; k < m; k++)
                {
                    Complex<Single> tmp = y[k];
                    int ai = aPointerB[k];
                    if (matrixDiagonal == MatrixDiagonal.NonUnit)
                    {
                        tmp = y[k] = tmp / a[ai++];
                    }
                    for (; ai < aPointerE[k]; ai++)
                    {
                        y[aRows[ai]] -= tmp * a[ai];
                    }
                }
            }
            else
            {
                // Transposed order
                Complex<Single> diagonal = (Complex<Single>)0.0f;
                // diagonal is set on each NonUnit iteration before it is read.
                for (int k = m - 1; k >= 0; k--)
                {
                    Complex<Single> tmp = y[k];
                    int ai = aPointerB[k];
                    if (matrixDiagonal == MatrixDiagonal.NonUnit)
                    {
                        diagonal = a[ai++];
                    }
                    for (int jp = ai; jp < aPointerE[k]; jp++)
                    {
                        tmp -= y[aRows[jp]] * a[jp];
                    }
                    if (matrixDiagonal == MatrixDiagonal.NonUnit)
                    {
                        tmp /= diagonal;
                    }
                    y[k] = tmp;
                }
            }
        }

        /// <summary>
        /// Complex upper triangular solve through the slice indexer; in the non-transposed branch a
        /// zero y[i] skips its column.
        /// </summary>
        private void TriangularSolveInPlaceUpper(TransposeOperation transA, int m, Complex<Single> alpha, MatrixDiagonal matrixDiagonal, Complex<Single>[] a, int[] aRows, int[] aPointerB, int[] aPointerE, ArraySlice<Complex<Single>> y)
        {
            if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.ConjugateTranspose)
            {
                for (int i = m - 1; i >= 0; i--)
                {
                    int pe = aPointerE[i];
                    Complex<Single> tmp = y[i];
                    if (tmp != 0.0f)
                    {
                        if (matrixDiagonal == MatrixDiagonal.NonUnit)
                        {
                            y[i] /= a[--pe];
                        }
                        tmp = y[i];
                        for (int pb = aPointerB[i]; pb < pe; pb++)
                        {
                            y[aRows[pb]] -= tmp * a[pb];
                        }
                    }
                }
            }
            else
            {
                // Transposed order
                for (int k = 0; k < m; k++)
                {
                    Complex<Single> tmp = y[k];
                    int ai = aPointerE[k] - 1;
                    // The bound excludes the last entry for NonUnit, where it is the divisor, and
                    // includes it for Unit.
                    for (int j = aPointerB[k]; j < (matrixDiagonal == MatrixDiagonal.NonUnit ? ai : ai + 1); j++)
                    {
                        tmp -= y[aRows[j]] * a[j];
                    }
                    if (matrixDiagonal == MatrixDiagonal.NonUnit)
                    {
                        tmp /= a[ai];
                    }
                    y[k] = tmp;
                }
            }
        }

        /// <summary>
        /// Complex forward substitution in place: divide by column j's first entry, then subtract
        /// its multiples from the rows below; a zero value skips its column.
        /// </summary>
        private void TriangularSolveInPlace(int k, Complex<Single>[] a, int[] aRows, int[] aPointerB, int[] aPointerE, Complex<Single>[] x)
        {
            for (int j = 0; j < k; j++)
            {
                Complex<Single> tmp = x[j];
                if (tmp != 0.0f)
                {
                    int pe = aPointerE[j];
                    int pb = aPointerB[j];
                    tmp = x[j] = tmp / a[pb++];
                    for (; pb < pe; pb++)
                    {
                        x[aRows[pb]] -= tmp * a[pb];
                    }
                }
            }
        }

        /// <summary>
        /// Complex unit forward substitution: no division, and every entry in column j's range is
        /// applied.
        /// </summary>
        private void TriangularSolveInPlaceUnit(int k, Complex<Single>[] a, int[] aRows, int[] aPointerB, int[] aPointerE, Complex<Single>[] x)
        {
            for (int j = 0; j < k; j++)
            {
                Complex<Single> tmp = x[j];
                if (tmp != 0.0f)
                {
                    for (int pe = aPointerE[j], pb = aPointerB[j];
                        pb < pe;
                        pb++)
                    {
                        x[aRows[pb]] -= tmp * a[pb];
                    }
                }
            }
        }

        /// <summary>
        /// Complex back substitution with the transpose of a lower triangular A, dividing by each
        /// column's first stored entry.
        /// </summary>
        private void TriangularSolveInPlaceTransposed(int k, Complex<Single>[] a, int[] aRows,
            int[] aPointerB, int[] aPointerE, Complex<Single>[] x)
        {
            for (int j = k - 1; j >= 0; j--)
            {
                Complex<Single> tmp = x[j];
                int pb = aPointerB[j];
                Complex<Single> diagonal = a[pb++];
                for (int pe = aPointerE[j];
                    pb < pe;
                    pb++)
                {
                    tmp -= x[aRows[pb]] * a[pb];
                }
                x[j] = tmp / diagonal;
            }
        }
        
        /// <summary>
        /// Complex unit version: dot product over every entry in column j's range, with no
        /// division.
        /// </summary>
        private void TriangularSolveInPlaceUnitTransposed(int k, Complex<Single>[] a, int[] aRows,
            int[] aPointerB, int[] aPointerE, Complex<Single>[] x)
        {
            for (int j = k - 1; j >= 0; j--)
            {
                Complex<Single> tmp = x[j];
                for (int pb = aPointerB[j], pe = aPointerE[j];
                    pb < pe;
                    pb++)
                {
                    tmp -= x[aRows[pb]] * a[pb];
                }
                x[j] = tmp;
            }
        }

    }
}
