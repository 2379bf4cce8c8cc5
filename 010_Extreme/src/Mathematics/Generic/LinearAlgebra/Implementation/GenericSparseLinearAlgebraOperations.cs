using System;
using System.Reflection;
using Extreme.Collections;
using Extreme.Mathematics.Implementation;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics.Generic.LinearAlgebra.Implementation
{
    /// <summary>
    /// Provides generic sparse linear algebra operations.
    /// </summary>
    /// <typeparam name="T">The type of the constant terms and the matrix coefficients.</typeparam>
    public class GenericSparseLinearAlgebraOperations<T> : SparseLinearAlgebraOperations<T, Complex<T>>, ISparseLinearAlgebraOperations<T>, ISparseLinearAlgebraOperations<Complex<T>>
    {
        /// <summary>
        /// When set, every public operation is forwarded to this object instead of using the
        /// managed code.
        /// </summary>
        private SparseLinearAlgebraOperations<T, Complex<T>> complexOperations;

        /// <summary>
        /// Initializes a new instance.
        /// </summary>
        public GenericSparseLinearAlgebraOperations()
            : base()
        { }

        /// <summary>
        /// Gets the name for this implementation of linear algebra operations.
        /// </summary>
        public override string Name
        {
            // Identifies the fully managed implementation.
            get { return "Managed implementation"; }
        }

        /// <summary>
        /// Gets the platform supported by this linear algebra operations implementation.
        /// </summary>
        public override ProcessorArchitecture Platform
        {
            // The managed code is platform neutral.
            get { return ProcessorArchitecture.MSIL; }
        }

        /// <summary>
        /// Stores the provider's sparse operations when one is supplied. A null argument leaves any
        /// earlier provider in place.
        /// </summary>
        internal void ReceiveCoreImplementations(CoreProvider<T> coreImplementations)
        {
            // Reference comparison avoids any overloaded equality on the provider type.
            if (!object.ReferenceEquals(coreImplementations, null))
                this.complexOperations = coreImplementations.SparseBlas;
        }

        #region Matrix-vector products

        /// <summary>
        /// Multiplies a sparse matrix by a vector and adds the product to the result vector.
        /// </summary>
        /// <param name="transA">
        /// <see cref="Extreme.Mathematics.LinearAlgebra.TransposeOperation.None"/> to neither transpose nor conjugate the matrix <paramref name="a"/>,
        /// <see cref="Extreme.Mathematics.LinearAlgebra.TransposeOperation.Transpose"/> to use the transpose of matrix <paramref name="a"/>,
        /// <see cref="Extreme.Mathematics.LinearAlgebra.TransposeOperation.Conjugate"/> to use the conjugate of matrix <paramref name="a"/>, and
        /// <see cref="Extreme.Mathematics.LinearAlgebra.TransposeOperation.Transpose"/> to use the conjugate-transpose of matrix <paramref name="a"/>.
        /// </param>
        /// <param name="m">The number of rows in the matrix <paramref name="a"/>.</param>
        /// <param name="n">The number of columns in the matrix <paramref name="a"/>.</param>
        /// <param name="k">The number of columns in matrices <paramref name="b"/> and <paramref name="c"/>.</param>
        /// <param name="alpha">The matrix coefficient.</param>
        /// <param name="structure">The structure of ther matrix <paramref name="a"/>.</param>
        /// <param name="storageTriangle">
        /// For symmetric or Hermitian matrices, the triangle that is stored in <paramref name="a"/>.
        /// </param>
        /// <param name="matrixDiagonal">For triangular matrices, the diagonal element type.</param>
        /// <param name="a">Array containing the matrix coefficients.</param>
        /// <param name="aRows">
        /// The row indices of all matrix coefficients. The indices for each row must be sorted in increasing order.
        /// </param>
        /// <param name="aPointerB">
        /// Index of the first coefficient stored for matrix row <c>i</c>. Row <c>i</c> has coefficients
        /// in <c>a[aPointerB[i], ..., aPointerE[i]-1]</c> and column indices in <c>aRows[aPointerB[i], ..., aPointerE[i]-1]</c>.
        /// </param>
        /// <param name="aPointerE">
        /// Index  of the first coefficient stored for matrix row <c>i+1</c>. Row <c>i</c> has coefficients
        /// in <c>a[aPointerB[i], ..., aPointerE[i]-1]</c> and column indices in <c>aRows[aPointerB[i], ..., aPointerE[i]-1]</c>.
        /// </param>
        /// <param name="b">Array containing the vectors to be multiplied by <paramref name="a"/>.</param>
        /// <param name="beta">The vector coefficient.</param>
        /// <param name="c">Array containing the product vectors.</param>
        /// <remarks>
        /// <para>
        /// This method computes
        /// </para>
        /// <code>
        /// m_y = m_beta * m_y + alpha * m_op(m_a) * m_x, 
        /// </code>
        /// <para>where <c>m_y</c> is the <paramref name="c"/> array,
        /// <c>m_beta</c> is the <paramref name="beta"/>, <c>m_op(m_a)</c> is the
        /// <paramref name="a"/> matrix optionally transposed and/or conjugated, <c>m_alpha</c> is the
        /// <paramref name="alpha"/> coefficient, and <c>m_x</c> is the
        /// <paramref name="b"/> array.
        /// </para>
        /// </remarks>
        /// <exception cref="ArgumentException">
        /// One or more arguments are out of their valid ranges.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// One or more common argument(s) are null.
        /// </exception>
        public override void MultiplyAndAddInPlace(TransposeOperation transA, int m, int n, int k, T alpha,
            MatrixStructure structure, MatrixTriangle storageTriangle, MatrixDiagonal matrixDiagonal,
            T[] a, int[] aRows, int[] aPointerB, int[] aPointerE, 
            Array2D<T> b, T beta, Array2D<T> c)
        {
            // Returns early when either dimension is zero, or when alpha is zero and beta is one,
            // because c would be left unchanged.
            if (m == 0 || n == 0 || (Operations<T>.IsZero(alpha) && Operations<T>.IsOne(beta)))
                return; // Nothing to do here

            // A registered provider takes the whole call. The managed path below runs only when
            // none was received.
            if (complexOperations != null)
                complexOperations.MultiplyAndAddInPlace(transA, m, n, k, alpha, structure, storageTriangle, matrixDiagonal,
                    a, aRows, aPointerB, aPointerE, b, beta, c);
            else
                MultiplyAndAddInPlaceGeneric(transA, m, n, k, alpha, structure, storageTriangle, matrixDiagonal,
                    a, aRows, aPointerB, aPointerE, b, beta, c);
        }

        /// <summary>
        /// Managed multi-column product. It scales c by beta first, then dispatches on structure,
        /// adding alpha times op(a) times b into c.
        /// </summary>
        internal static void MultiplyAndAddInPlaceGeneric(TransposeOperation transA, int m, int n, int k, T alpha,
            MatrixStructure structure, MatrixTriangle storageTriangle, MatrixDiagonal matrixDiagonal,
            T[] a, int[] aRows, int[] aPointerB, int[] aPointerE,
            Array2D<T> b, T beta, Array2D<T> c)
        {
            if (a == null)
                throw new ArgumentNullException("a");
            if (aRows == null)
                throw new ArgumentNullException("aRows");
            if (aPointerB == null)
                throw new ArgumentNullException("aPointerB");
            if (aPointerE == null)
                throw new ArgumentNullException("aPointerE");
            if (object.ReferenceEquals(b, null))
                throw new ArgumentNullException("b");
            if (object.ReferenceEquals(c, null))
                throw new ArgumentNullException("c");

            // The dense operations from the core provider do the row and column axpy work used by
            // every branch below.
            var blas = CoreImplementations<T>.LinearAlgebra;

            // Prepare right-hand side
            int rhsCount = transA == TransposeOperation.None ||
                transA == TransposeOperation.Conjugate ? m : k;
            // beta is applied to every column of c before any product is added, so the additions
            // below accumulate into the already scaled result.
            for (int i = 0; i < n; i++)
            {
                blas.MultiplyInPlace(rhsCount, beta, c.Column(i));
            }
            // Once c holds beta times c, a zero alpha leaves nothing to add.
            if (Operations<T>.IsZero(alpha))
                return;

            switch (structure)
            {
                case MatrixStructure.Diagonal:
                    {
                        // Only the first min(m, k) diagonal positions can exist in an m by k
                        // shape.
                        int l = Math.Min(m, k);

                        if (matrixDiagonal == MatrixDiagonal.UnitDiagonal)
                        {
                            // Add the l values
                            for (int i = 0; i < n; i++)
                            {
                                blas.MultiplyAndAddInPlace(l, alpha, b.Column(i), c.Column(i));
                            }
                        }
                        else
                        {
                            // Add the l values
                            for (int i = 0; i < l; i++)
                            {
                                int aIndex;
                                // The diagonal entry of column i may be absent from the sparse
                                // storage. Columns without one contribute nothing.
                                if (SparseIndex.TryGetDiagonalIndex(aRows, aPointerB[i], aPointerE[i] - aPointerB[i], i, out aIndex))
                                {
                                    // We have to find the coefficient first
                                    blas.MultiplyAndAddInPlace(n, Operations<T>.Multiply(alpha, a[aIndex]), b.Row(i), c.Row(i));
                                }
                            }
                        }
                    }
                    return;
                case MatrixStructure.General:
                    // Six-parameter overload for general matrices. Every stored element
                    // contributes.
                    MultiplyAndAddInPlaceGeneric(transA, m, n, k, alpha, a, aRows, aPointerB, aPointerE, b, c);
                    return;
                case MatrixStructure.UpperTriangular:
                case MatrixStructure.LowerTriangular:
                    // Columns stored from the upper triangle are scanned forward from the top.
                    // Lower storage is scanned backward from the bottom by the transposed helper.
                    if (storageTriangle == MatrixTriangle.Upper)
                        MultiplyAndAddInPlaceGeneric(transA, m, n, k, alpha, matrixDiagonal, a, aRows, aPointerB, aPointerE, b, c);
                    else
                        MultiplyAndAddTransposedInPlaceGeneric(transA, m, n, k, alpha, matrixDiagonal, a, aRows, aPointerB, aPointerE, b, c);
                    return;
                case MatrixStructure.Symmetric:
                case MatrixStructure.Hermitian:
                    // For Hermitian, we mean the transpose and conjugate, not just the conjugate
                    // so let's treat that case as symmetric.
                    if (storageTriangle == MatrixTriangle.Upper)
                        MultiplyAndAddSymmetricInPlaceGeneric(m, n, k, alpha, matrixDiagonal, a, aRows, aPointerB, aPointerE, b, c);
                    else
                        MultiplyAndAddTransposedSymmetricInPlaceGeneric(m, n, k, alpha, matrixDiagonal, a, aRows, aPointerB, aPointerE, b, c);
                    return;
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// General sparse times dense. Each stored entry a[j] in column i adds a[j] * alpha times
        /// one row of b into one row of c, where the direction of the row pair depends on transA.
        /// </summary>
        private static void MultiplyAndAddInPlaceGeneric(TransposeOperation transA, int m, int n, int k, T alpha, T[] a,
           int[] aRows, int[] aPointerB, int[] aPointerE, Array2D<T> b, Array2D<T> c)
        {
            var blas = CoreImplementations<T>.LinearAlgebra;
            if (transA == TransposeOperation.None ||
                transA == TransposeOperation.Conjugate)
            {
                for (int i = 0; i < k; i++)
                {
                    for (int j = aPointerB[i]; j < aPointerE[i]; j++)
                    {
                        int column = aRows[j];
                        // Untransposed: entry (aRows[j], i) takes row i of b into row aRows[j] of
                        // c.
                        blas.MultiplyAndAddInPlace(n, Operations<T>.Multiply(a[j], alpha), b.Row(i), c.Row(column));
                    }
                }
            }
            else
            {
                for (int i = 0; i < k; i++)
                {
                    for (int j = aPointerB[i]; j < aPointerE[i]; j++)
                    {
                        int column = aRows[j];
                        // Transposed: the same entry takes row aRows[j] of b into row i of c.
                        blas.MultiplyAndAddInPlace(n, Operations<T>.Multiply(a[j], alpha), b.Row(column), c.Row(i));
                    }
                }
            }
        }

        /// <summary>
        /// Upper stored triangle. The forward scan stops at the first row index past the diagonal,
        /// so anything stored below the diagonal is ignored. This relies on row indices being
        /// sorted.
        /// </summary>
        private static void MultiplyAndAddInPlaceGeneric(TransposeOperation transA, int m, int n, int k, T alpha, MatrixDiagonal matrixDiagonal, T[] a,
            int[] aRows, int[] aPointerB, int[] aPointerE, Array2D<T> b, Array2D<T> c)
        {
            var blas = CoreImplementations<T>.LinearAlgebra;

            if (transA == TransposeOperation.None ||
                transA == TransposeOperation.Conjugate)
            {
                if (matrixDiagonal == MatrixDiagonal.General)
                {
                    for (int i = 0; i < k; i++)
                    {
                        for (int j = aPointerB[i]; j < aPointerE[i]; j++)
                        {
                            int column = aRows[j];
                            // Rows are sorted, so the first index greater than i ends the upper
                            // part of column i.
                            if (column > i)
                                break;

                            // We need to add the element to row FromRowIndex
                            blas.MultiplyAndAddInPlace(n, Operations<T>.Multiply(a[j], alpha), b.Row(i), c.Row(column));
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < k; i++)
                    {
                        for (int j = aPointerB[i]; j < aPointerE[i]; j++)
                        {
                            int column = aRows[j];
                            // With a unit diagonal the stored diagonal, if any, is excluded by the
                            // >= test. Its contribution is added as plain alpha below.
                            if (column >= i)
                                break;

                            // We need to add the element to row FromRowIndex
                            blas.MultiplyAndAddInPlace(n, Operations<T>.Multiply(a[j], alpha), b.Row(i), c.Row(column));
                        }

                        // Add the diagonal element, which is just alpha since we know
                        // it is one.
                        blas.MultiplyAndAddInPlace(n, alpha, b.Row(i), c.Row(i));
                    }
                }
            }
            else
            {
                // Transposing the triangular matrix means we can now store it by rows,
                // which we do.
                if (matrixDiagonal == MatrixDiagonal.General)
                {
                    for (int i = 0; i < k; i++)
                    {
                        for (int j = aPointerB[i]; j < aPointerE[i]; j++)
                        {
                            int column = aRows[j];
                            if (column > i)
                                break;

                            // We need to add the element to row column
                            blas.MultiplyAndAddInPlace(n, Operations<T>.Multiply(a[j], alpha), b.Row(column), c.Row(i));
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < k; i++)
                    {
                        for (int j = aPointerB[i]; j < aPointerE[i]; j++)
                        {
                            int column = aRows[j];
                            if (column >= i)
                                break;

                            // We need to add the element to row column
                            blas.MultiplyAndAddInPlace(n, Operations<T>.Multiply(a[j], alpha), b.Row(column), c.Row(i));
                        }

                        // Add the diagonal element, which is just alpha since we know
                        // it is one.
                        blas.MultiplyAndAddInPlace(n, alpha, b.Row(i), c.Row(i));
                    }
                }
            }
        }

        /// <summary>
        /// Lower stored triangle. Each column is scanned from its last stored element backward,
        /// stopping at the first row index above the diagonal, which again relies on sorted row
        /// indices.
        /// </summary>
        private static void MultiplyAndAddTransposedInPlaceGeneric(TransposeOperation transA, int m, int n, int k, T alpha, MatrixDiagonal matrixDiagonal, T[] a,
            int[] aRows, int[] aPointerB, int[] aPointerE, Array2D<T> b, Array2D<T> c)
        {
            var blas = CoreImplementations<T>.LinearAlgebra;

            if (transA == TransposeOperation.None ||
                transA == TransposeOperation.Conjugate)
            {
                if (matrixDiagonal == MatrixDiagonal.General)
                {
                    for (int i = 0; i < k; i++)
                    {
                        for (int j = aPointerE[i] - 1; j >= aPointerB[i]; j--)
                        {
                            int column = aRows[j];
                            // Scanning backward, the first index below i ends the lower part of
                            // column i.
                            if (column < i)
                                break;

                            // We need to add the element to row FromRowIndex
                            blas.MultiplyAndAddInPlace(n, Operations<T>.Multiply(a[j], alpha), b.Row(i), c.Row(column));
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < k; i++)
                    {
                        for (int j = aPointerE[i] - 1; j >= aPointerB[i]; j--)
                        {
                            int column = aRows[j];
                            // The <= test leaves the stored diagonal out. The unit diagonal is
                            // added as alpha after the loop.
                            if (column <= i)
                                break;

                            // We need to add the element to row FromRowIndex
                            blas.MultiplyAndAddInPlace(n, Operations<T>.Multiply(a[j], alpha), b.Row(i), c.Row(column));
                        }

                        // Add the diagonal element, which is just alpha since we know
                        // it is one.
                        blas.MultiplyAndAddInPlace(n, alpha, b.Row(i), c.Row(i));
                    }
                }
            }
            else
            {
                // Transposing the triangular matrix means we can now store it by columns,
                // which we do.
                if (matrixDiagonal == MatrixDiagonal.General)
                {
                    for (int i = 0; i < k; i++)
                    {
                        for (int j = aPointerE[i] - 1; j >= aPointerB[i]; j--)
                        {
                            int column = aRows[j];
                            if (column < i)
                                break;

                            // We need to add the element to row column
                            blas.MultiplyAndAddInPlace(n, Operations<T>.Multiply(a[j], alpha), b.Row(column), c.Row(i));
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < k; i++)
                    {
                        for (int j = aPointerE[i] - 1; j >= aPointerB[i]; j--)
                        {
                            int column = aRows[j];
                            if (column <= i)
                                break;

                            // We need to add the element to row FromRowIndex
                            blas.MultiplyAndAddInPlace(n, Operations<T>.Multiply(a[j], alpha), b.Row(column), c.Row(i));
                        }

                        // Add the diagonal element, which is just alpha since we know
                        // it is one.
                        blas.MultiplyAndAddInPlace(n, alpha, b.Row(i), c.Row(i));
                    }
                }
            }
        }

        /// <summary>
        /// Symmetric or Hermitian with the upper triangle stored. Each off-diagonal entry is
        /// applied twice, once for (row, column) and once for its mirror. Diagonal entries are
        /// applied once.
        /// </summary>
        private static void MultiplyAndAddSymmetricInPlaceGeneric(int m, int n, int k, T alpha,
            MatrixDiagonal matrixDiagonal, T[] a, int[] aRows, int[] aPointerB, int[] aPointerE, Array2D<T> b, Array2D<T> c)
        {
            var blas = CoreImplementations<T>.LinearAlgebra;

            if (matrixDiagonal == MatrixDiagonal.General)
            {
                for (int i = 0; i < k; i++)
                {
                    for (int j = aPointerB[i]; j < aPointerE[i]; j++)
                    {
                        int column = aRows[j];
                        if (column > i)
                            break;

                        // We need to add the element to row column
                        blas.MultiplyAndAddInPlace(n, Operations<T>.Multiply(a[j], alpha), b.Row(i), c.Row(column));
                        // The mirror term is skipped on the diagonal so the diagonal entry is not
                        // counted twice.
                        if (column < i)
                            blas.MultiplyAndAddInPlace(n, Operations<T>.Multiply(a[j], alpha), b.Row(column), c.Row(i));
                    }
                }
            }
            else
            {
                for (int i = 0; i < k; i++)
                {
                    for (int j = aPointerB[i]; j < aPointerE[i]; j++)
                    {
                        int column = aRows[j];
                        if (column >= i)
                            break;

                        // We need to add the element to row column
                        blas.MultiplyAndAddInPlace(n, Operations<T>.Multiply(a[j], alpha), b.Row(i), c.Row(column));
                        // Unit diagonal: off-diagonal entries are always mirrored, because the >=
                        // break already excluded the diagonal.
                        blas.MultiplyAndAddInPlace(n, Operations<T>.Multiply(a[j], alpha), b.Row(column), c.Row(i));
                    }

                    // Add the diagonal element, which is just alpha since we know
                    // it is one.
                    blas.MultiplyAndAddInPlace(n, alpha, b.Row(i), c.Row(i));
                }
            }
        }

        /// <summary>
        /// Symmetric or Hermitian with the lower triangle stored, scanned backward from the bottom
        /// of each column.
        /// </summary>
        private static void MultiplyAndAddTransposedSymmetricInPlaceGeneric(int m,
            int n, int k, T alpha, MatrixDiagonal matrixDiagonal, T[] a, int[] aRows, int[] aPointerB,
            int[] aPointerE, Array2D<T> b, Array2D<T> c)
        {
            var blas = CoreImplementations<T>.LinearAlgebra;

            if (matrixDiagonal == MatrixDiagonal.General)
            {
                for (int i = 0; i < k; i++)
                {
                    for (int j = aPointerE[i] - 1; j >= aPointerB[i]; j--)
                    {
                        int column = aRows[j];
                        if (column < i)
                            break;

                        // We need to add the element to row FromRowIndex
                        blas.MultiplyAndAddInPlace(n, Operations<T>.Multiply(a[j], alpha), b.Row(i), c.Row(column));
                        // The mirror is added only off the diagonal, to avoid double counting.
                        if (column > i)
                            blas.MultiplyAndAddInPlace(n, Operations<T>.Multiply(a[j], alpha), b.Row(column), c.Row(i));
                    }
                }
            }
            else
            {
                for (int i = 0; i < k; i++)
                {
                    for (int j = aPointerE[i] - 1; j >= aPointerB[i]; j--)
                    {
                        int column = aRows[j];
                        if (column <= i)
                            break;

                        // We need to add the element to row FromRowIndex
                        blas.MultiplyAndAddInPlace(n, Operations<T>.Multiply(a[j], alpha), b.Row(i), c.Row(column));
                        // Both halves are added for every strictly-lower entry.
                        blas.MultiplyAndAddInPlace(n, Operations<T>.Multiply(a[j], alpha), b.Row(column), c.Row(i));
                    }

                    // Add the diagonal element, which is just alpha since we know
                    // it is one.
                    blas.MultiplyAndAddInPlace(n, alpha, b.Row(i), c.Row(i));
                }
            }
        }

        /// <summary>
        /// Multiplies a sparse matrix by a vector and adds the product to the result vector.
        /// </summary>
        /// <param name="transA">
        /// <see cref="Extreme.Mathematics.LinearAlgebra.TransposeOperation.None"/> to neither transpose nor conjugate the matrix <paramref name="a"/>,
        /// <see cref="Extreme.Mathematics.LinearAlgebra.TransposeOperation.Transpose"/> to use the transpose of matrix <paramref name="a"/>,
        /// <see cref="Extreme.Mathematics.LinearAlgebra.TransposeOperation.Conjugate"/> to use the conjugate of matrix <paramref name="a"/>, and
        /// <see cref="Extreme.Mathematics.LinearAlgebra.TransposeOperation.Transpose"/> to use the conjugate-transpose of matrix <paramref name="a"/>.
        /// </param>
        /// <param name="m">The number of rows in the matrix <paramref name="a"/>.</param>
        /// <param name="k">The number of columns in the matrix <paramref name="a"/>.</param>
        /// <param name="alpha">The matrix coefficient.</param>
        /// <param name="structure">The structure of ther matrix <paramref name="a"/>.</param>
        /// <param name="storageTriangle">
        /// For symmetric or Hermitian matrices, the triangle that is stored in <paramref name="a"/>.
        /// </param>
        /// <param name="matrixDiagonal">For triangular matrices, the diagonal element type.</param>
        /// <param name="a">Array containing the matrix coefficients.</param>
        /// <param name="aRows">
        /// The row indices of all matrix coefficients. The indices for each row must be sorted in increasing order.
        /// </param>
        /// <param name="aPointerB">
        /// Index of the first coefficient stored for matrix row <c>i</c>. Row <c>i</c> has coefficients
        /// in <c>a[aPointerB[i], ..., aPointerE[i]-1]</c> and column indices in <c>aRows[aPointerB[i], ..., aPointerE[i]-1]</c>.
        /// </param>
        /// <param name="aPointerE">
        /// Index  of the first coefficient stored for matrix row <c>i+1</c>. Row <c>i</c> has coefficients
        /// in <c>a[aPointerB[i], ..., aPointerE[i]-1]</c> and column indices in <c>aRows[aPointerB[i], ..., aPointerE[i]-1]</c>.
        /// </param>
        /// <param name="x">Array containing the vectors to be multiplied by <paramref name="a"/>.</param>
        /// <param name="beta">The vector coefficient.</param>
        /// <param name="y">Array containing the product vectors.</param>
        /// <remarks>
        /// <para>
        /// This method computes
        /// </para>
        /// <code>
        /// m_y = m_beta * m_y + alpha * m_op(m_a) * m_x, 
        /// </code>
        /// <para>where <c>m_y</c> is the <paramref name="y"/> array,
        /// <c>m_beta</c> is the <paramref name="beta"/>, <c>m_op(m_a)</c> is the
        /// <paramref name="a"/> matrix optionally transposed and/or conjugated, <c>m_alpha</c> is the
        /// <paramref name="alpha"/> coefficient, and <c>m_x</c> is the
        /// <paramref name="x"/> array.
        /// </para>
        /// </remarks>
        /// <exception cref="ArgumentException">
        /// One or more arguments are out of their valid ranges.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// One or more common argument(s) are null.
        /// </exception>
        public override void MultiplyAndAddInPlace(TransposeOperation transA, int m, int k, T alpha, MatrixStructure structure,
            MatrixTriangle storageTriangle, MatrixDiagonal matrixDiagonal, T[] a, int[] aRows, int[] aPointerB, int[] aPointerE,
            ArraySlice<T> x, T beta, ArraySlice<T> y)
        {
            // Null arguments are rejected before the provider check, so the provider and the
            // managed path see the same preconditions.
            if (a == null)
                throw new ArgumentNullException("a");
            if (aRows == null)
                throw new ArgumentNullException("aRows");
            if (aPointerB == null)
                throw new ArgumentNullException("aPointerB");
            if (aPointerE == null)
                throw new ArgumentNullException("aPointerE");
            if (object.ReferenceEquals(x, null))
                throw new ArgumentNullException("x");
            if (object.ReferenceEquals(y, null))
                throw new ArgumentNullException("y");

            // With a provider present, even the m == 0 and zero-alpha shortcuts below are left to
            // it.
            if (complexOperations != null)
                complexOperations.MultiplyAndAddInPlace(transA, m, k, alpha, structure, storageTriangle,
                    matrixDiagonal, a, aRows, aPointerB, aPointerE, x, beta, y);
            else
            {
                // Handle special case
                if (m == 0 || k == 0)
                    return; // Nothing to do here

                // A zero alpha reduces the operation to y = beta * y. Filling with zero avoids
                // multiplying old values when beta is zero, and a beta of one leaves y untouched.
                if (Operations<T>.IsZero(alpha))
                {
                    // If x is empty or alpha is zero, we're done
                    if (Operations<T>.IsZero(beta))
                        Vectors<T>.Fill(m, Operations<T>.Zero, y);
                    else if (!Operations<T>.IsOne(beta))
                        Vectors<T>.ScaleInPlace(m, beta, y);

                    // No further computation necessary
                    return;
                }

                switch (structure)
                {
                    // y is scaled over k entries before the diagonal terms are added.
                    case MatrixStructure.Diagonal:
                        // This is easy, diagonalypsical
                        Vectors<T>.ScaleInPlace(k, beta, y);

                        // If we have unit diagonal, add solution vector to RHS
                        if (matrixDiagonal == MatrixDiagonal.UnitDiagonal)
                        {
                            Vectors<T>.AddInPlace(k, y, alpha, x);
                        }
                        else
                        {
                            // We need to find all diagonal elements
                            for (int i = 0; i < k; i++)
                            {
                                // Find value with column i
                                int aIndex;
                                // A column lacking a stored diagonal entry leaves y[i] at beta
                                // times its old value.
                                if (SparseIndex.TryGetDiagonalIndex(aRows, aPointerB[i], aPointerE[i] - aPointerB[i], i, out aIndex))
                                {
                                    y[i] = Operations<T>.Add(y[i], Operations<T>.Multiply(Operations<T>.Multiply(alpha, a[aIndex]), x[i]));
                                }
                            }
                        }
                        return;
                    case MatrixStructure.General:
                        // The general product takes beta itself, so the scaling in each helper is
                        // the only place it is applied on this path.
                        MultiplyAndAddInPlaceGeneric(transA, m, k, alpha, a, aRows, aPointerB, aPointerE, x, beta, y);
                        return;
                    case MatrixStructure.UpperTriangular:
                    case MatrixStructure.LowerTriangular:
                        if (storageTriangle == MatrixTriangle.Upper)
                            MultiplyAndAddInPlaceGeneric(transA, m, k, alpha, matrixDiagonal, a, aRows, aPointerB, aPointerE, x, beta, y);
                        else
                            MultiplyAndAddTransposedInPlaceGeneric(transA, m, k, alpha, matrixDiagonal, a, aRows, aPointerB, aPointerE, x, beta, y);
                        return;
                    case MatrixStructure.Symmetric:
                    case MatrixStructure.Hermitian:
                        // For Hermitian, we mean the transpose and conjugate, not just the conjugate
                        // so let's treat that case as symmetric.
                        if (storageTriangle == MatrixTriangle.Upper)
                            MultiplyAndAddSymmetricInPlaceGeneric(m, k, alpha, matrixDiagonal, a, aRows, aPointerB, aPointerE, x, beta, y);
                        else
                            MultiplyAndAddTransposedSymmetricInPlaceGeneric(m, k, alpha, matrixDiagonal, a, aRows, aPointerB, aPointerE, x, beta, y);
                        return;
                    default:
                        throw new NotSupportedException();
                }
            }
        }

        /// <summary>
        /// General matrix-vector product. The untransposed form scatters alpha * x[j] down column
        /// j. The transposed form gathers a sparse dot product per column.
        /// </summary>
        private void MultiplyAndAddInPlaceGeneric(TransposeOperation transA, int m, int k, T alpha,
            T[] a, int[] aRows, int[] aPointerB, int[] aPointerE, 
            ArraySlice<T> x, T beta, ArraySlice<T> y)
        {
            if (transA == TransposeOperation.None ||
                transA == TransposeOperation.Conjugate)
            {
                // Checking on beta first is a minor speedup in cases where beta == 0
                if (Operations<T>.IsZero(beta))
                    Vectors<T>.Fill(m, Operations<T>.Zero, y);
                else if (!Operations<T>.IsOne(beta))
                    Vectors<T>.ScaleInPlace(m, beta, y);
                // beta is now included in y

                if (Operations<T>.IsZero(alpha))
                    return;

                for (int j = 0; j < k; j++)
                {
                    // alpha * x[j] is formed once per column and reused for every stored entry of
                    // that column.
                    T tempValue = Operations<T>.Multiply(alpha, x[j]);

                    int start = aPointerB[j];
                    int end = aPointerE[j];
                    int count = end - start;

                    // The sub-arrays view a and aRows starting at the column's first entry, so the
                    // scatter sees only that column's count elements.
                    Array1D<T> subArray = new Array1D<T>(a, start);
                    Array1D<int> subAIndexArray = new Array1D<int>(aRows, start);

                    // Do the computation
                    ScaleAndAddInPlace(count, tempValue, subArray, subAIndexArray, y);
                }
            }
            else
            {
                // Checking on beta first is a minor speedup in cases where beta == 0
                if (Operations<T>.IsZero(beta))
                    Vectors<T>.Fill(k, Operations<T>.Zero, y);
                else if (!Operations<T>.IsOne(beta))
                    Vectors<T>.ScaleInPlace(k, beta, y);
                // beta is now included in y

                // If alpha is zero we're already done
                if (Operations<T>.IsZero(alpha))
                    return;
                
                for (int j = 0; j < k; j++)
                {
                    int start = aPointerB[j];
                    int end = aPointerE[j];
                    int count = end - start;

                    Array1D<T> subArray = new Array1D<T>(a, start);
                    Array1D<int> subAIndexArray = new Array1D<int>(aRows, start);

                    // Gather: the dot product of column j with x, which gives entry j of the
                    // transposed product.
                    T value = DotProduct(count, subArray, subAIndexArray, x);
                    y[j] = Operations<T>.Add(y[j], Operations<T>.Multiply(alpha, value));
                }
            }
        }

        /// <summary>
        /// Upper stored triangle times a vector. beta is applied to m entries first. A zero alpha
        /// then returns with only the scaling done.
        /// </summary>
        private void MultiplyAndAddInPlaceGeneric(TransposeOperation transA, int m, int k, T alpha, MatrixDiagonal matrixDiagonal,
            T[] a, int[] aRows, int[] aPointerB, int[] aPointerE, ArraySlice<T> x, T beta, ArraySlice<T> y)
        {
            // Checking on beta first is a minor speedup in cases where beta == 0
            if (Operations<T>.IsZero(beta))
                Vectors<T>.Fill(m, Operations<T>.Zero, y);
            else if (!Operations<T>.IsOne(beta))
                Vectors<T>.ScaleInPlace(m, beta, y);
            // beta is now included in y

            // If alpha is zero we're already done
            if (Operations<T>.IsZero(alpha))
                return;

            if (transA == TransposeOperation.None ||
                transA == TransposeOperation.Conjugate)
            {
                if (matrixDiagonal == MatrixDiagonal.General)
                {
                    for (int j = 0; j < k; j++)
                    {
                        for (int i = aPointerB[j]; i < aPointerE[j]; i++)
                        {
                            int subARowIndex = aRows[i];
                            // Sorted row indices let the scan stop at the first entry below the
                            // diagonal.
                            if (subARowIndex > j)
                                break;

                            // Add value of y i th index,
                            // where i = aRows[j]
                            y[subARowIndex] = Operations<T>.Add(y[subARowIndex], Operations<T>.Multiply(a[i], Operations<T>.Multiply(alpha, x[j])));
                        }
                    }
                }
                else
                {
                    for (int j = 0; j < k; j++)
                    {
                        for (int i = aPointerB[j]; i < aPointerE[j]; i++)
                        {
                            int subARowIndex = aRows[i];
                            // The unit-diagonal test uses >= so a stored diagonal value is ignored
                            // in favor of the implied one.
                            if (subARowIndex >= j)
                                break;

                            // Add value of y i th index,
                            // where i = aRows[j]
                            y[subARowIndex] = Operations<T>.Add(y[subARowIndex], Operations<T>.Multiply(Operations<T>.Multiply(a[i], alpha), x[j]));
                        }

                        // Add the diagonal element, which is just alpha since we know
                        // it is one.
                        y[j] = Operations<T>.Add(y[j], Operations<T>.Multiply(alpha, x[j]));
                    }
                }
            }
            else
            {
                // Transposing the triangular matrix means we can now store it by rows,
                // which we do.
                if (matrixDiagonal == MatrixDiagonal.General)
                {
                    for (int i = 0; i < k; i++)
                    {
                        for (int j = aPointerB[i]; j < aPointerE[i]; j++)
                        {
                            int subARowIndex = aRows[j];
                            if (subARowIndex > i)
                                break;

                            // Add value to i th index, where i = aRows[j]
                            y[i] = Operations<T>.Add(y[i], Operations<T>.Multiply(Operations<T>.Multiply(a[j], alpha), x[subARowIndex]));
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < k; i++)
                    {
                        for (int j = aPointerB[i]; j < aPointerE[i]; j++)
                        {
                            int subARowIndex = aRows[j];
                            if (subARowIndex >= i)
                                break;

                            // Add value to i th index, where i = aRows[j]
                            y[i] = Operations<T>.Add(y[i], Operations<T>.Multiply(a[j], Operations<T>.Multiply(alpha, x[subARowIndex])));
                        }

                        // Add the diagonal element, which is just alpha since we know
                        // it is one.
                        y[i] = Operations<T>.Add(y[i], Operations<T>.Multiply(alpha, x[i]));
                    }
                }
            }
        }

        /// <summary>
        /// Lower stored triangle times a vector, with columns scanned from the bottom up.
        /// </summary>
        private void MultiplyAndAddTransposedInPlaceGeneric(TransposeOperation transA, int m, int k, T alpha, MatrixDiagonal matrixDiagonal,
            T[] a, int[] aRows, int[] aPointerB, int[] aPointerE, ArraySlice<T> x, T beta, ArraySlice<T> y)
        {
            // Checking on beta first is a minor speedup in cases where beta == 0
            if (Operations<T>.IsZero(beta))
                Vectors<T>.Fill(m, Operations<T>.Zero, y);
            else if (!Operations<T>.IsOne(beta))
                Vectors<T>.ScaleInPlace(m, beta, y);
            // beta is now included in y

            if (transA == TransposeOperation.None ||
                transA == TransposeOperation.Conjugate)
            {
                if (matrixDiagonal == MatrixDiagonal.General)
                {
                    for (int j = 0; j < k; j++)
                    {
                        for (int i = aPointerE[j] - 1; i >= aPointerB[j]; i--)
                        {
                            int subARowIndex = aRows[i];
                            // Scanning backward, the first index above the diagonal ends the lower
                            // part.
                            if (subARowIndex < j)
                                break;

                            // Add value of y i th index,
                            // where i = aRows[j]
                            y[subARowIndex] = Operations<T>.Add(y[subARowIndex], Operations<T>.Multiply(a[i], Operations<T>.Multiply(alpha, x[j])));
                        }
                    }
                }
                else
                {
                    for (int j = 0; j < k; j++)
                    {
                        for (int i = aPointerE[j] - 1; i >= aPointerB[j]; i--)
                        {
                            int subARowIndex = aRows[i];
                            if (subARowIndex <= j)
                                break;

                            // Add value of y i th index,
                            // where i = aRows[j]
                            y[subARowIndex] = Operations<T>.Add(y[subARowIndex], Operations<T>.Multiply(Operations<T>.Multiply(a[i], alpha), x[j]));
                        }

                        // Add the diagonal element, which is just alpha since we know
                        // it is one.
                        y[j] = Operations<T>.Add(y[j], Operations<T>.Multiply(alpha, x[j]));
                    }
                }
            }
            else
            {
                // Transposing the triangular matrix means we can now store it by columns,
                // which we do.
                if (matrixDiagonal == MatrixDiagonal.General)
                {
                    for (int i = 0; i < k; i++)
                    {
                        for (int j = aPointerE[i] - 1; j >= aPointerB[i]; j--)
                        {
                            int subARowIndex = aRows[j];
                            if (subARowIndex < i)
                                break;

                            // Add value to i th index, where i = aRows[j]
                            y[i] = Operations<T>.Add(y[i], Operations<T>.Multiply(Operations<T>.Multiply(a[j], alpha), x[subARowIndex]));
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < k; i++)
                    {
                        for (int j = aPointerE[i] - 1; j >= aPointerB[i]; j--)
                        {
                            int subARowIndex = aRows[j];
                            if (subARowIndex <= i)
                                break;

                            // Add value to i th index, where i = aRows[j]
                            y[i] = Operations<T>.Add(y[i], Operations<T>.Multiply(a[j], Operations<T>.Multiply(alpha, x[subARowIndex])));
                        }

                        // Add the diagonal element, which is just alpha since we know
                        // it is one.
                        y[i] = Operations<T>.Add(y[i], Operations<T>.Multiply(alpha, x[i]));
                    }
                }
            }
        }

        /// <summary>
        /// Symmetric product from the upper triangle. Each strictly-upper entry updates both y[row]
        /// and y[column].
        /// </summary>
        private void MultiplyAndAddSymmetricInPlaceGeneric(int m, int k, T alpha, MatrixDiagonal matrixDiagonal,
            T[] a, int[] aRows, int[] aPointerB, int[] aPointerE, ArraySlice<T> x, T beta, ArraySlice<T> y)
        {
            // Checking on beta first is a minor speedup in cases where beta == 0
            if (Operations<T>.IsZero(beta))
                Vectors<T>.Fill(m, Operations<T>.Zero, y);
            else if (!Operations<T>.IsOne(beta))
                Vectors<T>.ScaleInPlace(m, beta, y);
            // beta is now included in y

            if (matrixDiagonal == MatrixDiagonal.General)
            {
                for (int j = 0; j < k; j++)
                {
                    for (int i = aPointerB[j]; i < aPointerE[j]; i++)
                    {
                        int subARowIndex = aRows[i];
                        if (subARowIndex > j)
                            break;

                        // Add value of y i th index,
                        // where i = aRows[j]
                        y[subARowIndex] = Operations<T>.Add(y[subARowIndex], Operations<T>.Multiply(Operations<T>.Multiply(a[i], alpha), x[j]));
                        // A diagonal entry is added only once.
                        if (subARowIndex < j)
                            y[j] = Operations<T>.Add(y[j], Operations<T>.Multiply(Operations<T>.Multiply(a[i], alpha), x[subARowIndex]));
                    }
                }
            }
            else
            {
                for (int j = 0; j < k; j++)
                {
                    for (int i = aPointerB[j]; i < aPointerE[j]; i++)
                    {
                        int subARowIndex = aRows[i];
                        if (subARowIndex >= j)
                            break;

                        // Add value of y i th index,
                        // where i = aRows[j]
                        y[j] = Operations<T>.Add(y[j], Operations<T>.Multiply(a[i], Operations<T>.Multiply(alpha, x[subARowIndex])));
                        // The mirrored contribution of the same entry.
                        y[subARowIndex] = Operations<T>.Add(y[subARowIndex], Operations<T>.Multiply(a[i], Operations<T>.Multiply(alpha, x[j])));
                    }

                    // Add the diagonal element, which is just alpha since we know
                    // it is one.
                    y[j] = Operations<T>.Add(y[j], Operations<T>.Multiply(alpha, x[j]));
                }
            }
        }    

        /// <summary>
        /// Symmetric product from the lower triangle, scanned backward per column.
        /// </summary>
        private void MultiplyAndAddTransposedSymmetricInPlaceGeneric(int m, int k,
            T alpha, MatrixDiagonal matrixDiagonal, T[] a, int[] aRows, int[] aPointerB, int[] aPointerE,
            ArraySlice<T> x, T beta, ArraySlice<T> y)
        {
            // Checking on beta first is a minor speedup in cases where beta == 0
            if (Operations<T>.IsZero(beta))
                Vectors<T>.Fill(m, Operations<T>.Zero, y);
            else if (!Operations<T>.IsOne(beta))
                Vectors<T>.ScaleInPlace(m, beta, y);
            // beta is now included in y

            if (matrixDiagonal == MatrixDiagonal.General)
            {
                for (int j = 0; j < k; j++)
                {
                    for (int i = aPointerE[j] - 1; i >= aPointerB[j]; i--)
                    {
                        int subARowIndex = aRows[i];
                        if (subARowIndex < j)
                            break;

                        // Add value of y i th index,
                        // where i = aRows[j]
                        y[subARowIndex] = Operations<T>.Add(y[subARowIndex], Operations<T>.Multiply(Operations<T>.Multiply(a[i], alpha), x[j]));
                        // Mirror only strictly-lower entries so the diagonal is not doubled.
                        if (subARowIndex > j)
                            y[j] = Operations<T>.Add(y[j], Operations<T>.Multiply(Operations<T>.Multiply(a[i], alpha), x[subARowIndex]));
                    }
                }
            }
            else
            {
                for (int j = 0; j < k; j++)
                {
                    for (int i = aPointerE[j] - 1; i >= aPointerB[j]; i--)
                    {
                        int subARowIndex = aRows[i];
                        if (subARowIndex <= j)
                            break;

                        // Add value of y i th index,
                        // where i = aRows[j]
                        y[subARowIndex] = Operations<T>.Add(y[subARowIndex], Operations<T>.Multiply(a[i], Operations<T>.Multiply(alpha, x[j])));
                        // Both symmetric halves for a strictly-lower entry.
                        y[j] = Operations<T>.Add(y[j], Operations<T>.Multiply(a[i], Operations<T>.Multiply(alpha, x[subARowIndex])));
                    }

                    // Add the diagonal element, which is just alpha since we know
                    // it is one.
                    y[j] = Operations<T>.Add(y[j], Operations<T>.Multiply(alpha, x[j]));
                }
            }
        }

        #endregion

        #region Forward and backward substitution

        /// <summary>
        /// Solves a sparse triangular matrix system for a given vector (without checking the input arguments).
        /// </summary>
        /// <param name="transA">
        /// <see cref="Extreme.Mathematics.LinearAlgebra.TransposeOperation.None"/> to neither transpose nor conjugate the matrix <paramref name="a"/>,
        /// <see cref="Extreme.Mathematics.LinearAlgebra.TransposeOperation.Transpose"/> to use the transpose of matrix <paramref name="a"/>,
        /// <see cref="Extreme.Mathematics.LinearAlgebra.TransposeOperation.Conjugate"/> to use the conjugate of matrix <paramref name="a"/>, and
        /// <see cref="Extreme.Mathematics.LinearAlgebra.TransposeOperation.Transpose"/> to use the conjugate-transpose of matrix <paramref name="a"/>.
        /// </param>
        /// <param name="m">The number of rows in <paramref name="a"/>.</param>
        /// <param name="alpha">The multiplier for the solution vector.</param>
        /// <param name="structure">The structure of the matrix.</param>
        /// <param name="storageTriangle">The stored triangular portion of the matrix.</param>
        /// <param name="matrixDiagonal">The type of the diagonal elements.</param>
        /// <param name="a">The sparse-stored matrix values.</param>
        /// <param name="aRows">The sparse-stored row indices.</param>
        /// <param name="aPointerB">The pointer to the beginning of the first stored coefficient in a row.</param>
        /// <param name="aPointerE">The pointer to the beginning of the first stored coefficient after the end of a row.</param>
        /// <param name="x">The right-hand side vector.</param>
        /// <param name="y">The solution vector.</param>
        public override void TriangularSolve(TransposeOperation transA, int m, T alpha, MatrixStructure structure,
            MatrixTriangle storageTriangle, MatrixDiagonal matrixDiagonal,
            T[] a, int[] aRows, int[] aPointerB, int[] aPointerE,
            ArraySlice<T> x, ArraySlice<T> y)
        {
            if (complexOperations != null)
                complexOperations.TriangularSolve(transA, m, alpha, structure, storageTriangle, matrixDiagonal,
                    a, aRows, aPointerB, aPointerE, x, y);
            else
            {
                var blas = CoreImplementations<T>.LinearAlgebra;
                // The copy is skipped only when x and y are the same slice object with the same
                // offset and stride, because the solve runs in place on y. Any other pairing first
                // copies the m right-hand side values into y, so x is never written to.
                if (!Object.ReferenceEquals(x, y) || x.Offset != y.Offset || x.Stride != y.Stride)
                    blas.Copy(m, x, y);
                // The fast paths index y.Values directly with the row number, so they are taken
                // only when y starts at element zero of its array and its elements are contiguous.
                // Every other slice layout falls through to the slower solvers below, which index
                // through the slice.
                if (y.Offset == 0)
                {
                    if (y.Stride == 1)
                    {
                        switch (storageTriangle)
                        {
                            case MatrixTriangle.Upper:
                                // For an upper stored triangle the skip-zeros solver still works
                                // through the slice, so it serves both the transposed and the
                                // untransposed case on this path.
                                TriangularSolveSkipZerosGenericInPlace(transA, m, alpha, matrixDiagonal, a, aRows, aPointerB, aPointerE, y);
                                return;
                            default:
                                if (transA == TransposeOperation.None ||
                                    transA == TransposeOperation.Conjugate)
                                {
                                    if (matrixDiagonal == MatrixDiagonal.General)
                                        ForwardSubstituteLowerTriangularGenericInPlace(m, a, aRows, aPointerB, aPointerE, y.Values);
                                    else
                                        ForwardSubstituteLowerTriangularUnitDiagonalGenericInPlace(m, a, aRows, aPointerB, aPointerE, y.Values);
                                }
                                else
                                {
                                    if (matrixDiagonal == MatrixDiagonal.General)
                                        BackSubstituteTransposedLowerTriangularGenericInPlace(m, a, aRows, aPointerB, aPointerE, y.Values);
                                    else
                                        BackSubstituteTransposedLowerTriangularUnitDiagonalGenericInPlace(m, a, aRows, aPointerB, aPointerE, y.Values);
                                }
                                return;
                        }
                    }
                }
                // This is reached when y has a nonzero offset or a stride other than one, and also
                // as a fallback if the fast path above does not return.
                switch (storageTriangle)
                {
                    case MatrixTriangle.Upper:
                        TriangularSolveGenericInPlace(transA, m, alpha, matrixDiagonal, a, aRows, aPointerB, aPointerE, y);
                        return;
                    default:
                        TriangularSolveLowerGenericInPlace(transA, m, alpha, matrixDiagonal, a, aRows, aPointerB, aPointerE, y);
                        return;
                }
            }
        }

        /// <summary>
        /// Upper stored triangle, in-place solve, for slices of any offset or stride. It assumes
        /// the diagonal entry is the last stored element of each column.
        /// </summary>
        private void TriangularSolveGenericInPlace(TransposeOperation transA, int m, T alpha, MatrixDiagonal matrixDiagonal,
            T[] a, int[] aRows, int[] aPointerB, int[] aPointerE, ArraySlice<T> x)
        {
            if (transA == TransposeOperation.None ||
                transA == TransposeOperation.Conjugate)
            {
                // The untransposed upper system is solved from the last unknown back to the first.
                // Each solved x[j] is then pushed out to the rows above it before those rows are
                // solved.
                for (int j = m - 1; j >= 0; j--)
                {
                    // Now solve for the solution vector
                    T value = x[j];

                    // Solve for this value
                    int subARowIndex = aPointerE[j] - 1;
                    if (matrixDiagonal == MatrixDiagonal.General)
                    {
                        // The diagonal is the last stored element
                        value = Operations<T>.Divide(value, a[subARowIndex]);
                    }
                    x[j] = value;

                    // Add y = y - ay
                    while (subARowIndex > aPointerB[j])
                    {
                        subARowIndex--;
                        int ii = aRows[subARowIndex];
                        x[ii] = Operations<T>.Subtract(x[ii], Operations<T>.Multiply(value, a[subARowIndex]));
                    }
                }
            }
            else
            {
                for (int j = 0; j < m; j++)
                {
                    T value = x[j];
                    // The diagonal entry sits at aPointerE[j] - 1. The loop below starts one
                    // before it, so the diagonal is left out of the subtraction.
                    int jRowEnd = aPointerE[j] - 1;

                    for (int i = jRowEnd - 1; i >= aPointerB[j]; i--)
                    {
                        value = Operations<T>.Subtract(value, Operations<T>.Multiply(x[aRows[i]], a[i]));
                    }

                    if (matrixDiagonal == MatrixDiagonal.General)
                    {
                        value = Operations<T>.Divide(value, a[jRowEnd]);
                    }
                    x[j] = value;
                }
            }
        }

        /// <summary>
        /// Lower stored triangle, in-place solve, for slices of any offset or stride. It assumes
        /// the diagonal entry is the first stored element of each column.
        /// </summary>
        private void TriangularSolveLowerGenericInPlace(TransposeOperation transA, int m, T alpha, MatrixDiagonal matrixDiagonal,
            T[] a, int[] aRows, int[] aPointerB, int[] aPointerE, ArraySlice<T> x)
        {
            if (transA == TransposeOperation.None ||
                transA == TransposeOperation.Conjugate)
            {
                // Forward order is needed: x[j] must be final before it updates the rows below it.
                for (int j = 0; j < m; j++)
                {
                    T value = x[j];
                    int subARowIndex = aPointerB[j];
                    // With a unit diagonal, subARowIndex stays at aPointerB[j], so the first
                    // stored element is used as an update term rather than skipped. x[j] is left
                    // as the right-hand side value.
                    if (matrixDiagonal == MatrixDiagonal.General)
                    {
                        // The diagonal is the first stored element
                        value = Operations<T>.Divide(value, a[subARowIndex++]);
                        x[j] = value;
                    }

                    // Add y = y - ay
                    while (subARowIndex < aPointerE[j])
                    {
                        int ii = aRows[subARowIndex];
                        x[ii] = Operations<T>.Subtract(x[ii], Operations<T>.Multiply(value, a[subARowIndex]));
                        subARowIndex++;
                    }
                }
            }
            else
            {
                // Declared outside the loop because only the General branch assigns it. With a
                // unit diagonal it stays zero and is never divided by.
                T diagonal = Operations<T>.Zero;
                // The transposed lower system is solved from the last unknown upward, because row
                // j of the transpose depends only on unknowns with larger indices.
                for (int j = m - 1; j >= 0; j--)
                {
                    T value = x[j];
                    int start = aPointerB[j];
                    if (matrixDiagonal == MatrixDiagonal.General)
                    {
                        // The post-increment skips the diagonal so the dot product below covers
                        // only off-diagonal entries.
                        diagonal = a[start++];
                    }

                    for (int i = start; i < aPointerE[j]; i++)
                    {
                        value = Operations<T>.Subtract(value, Operations<T>.Multiply(x[aRows[i]], a[i]));
                    }

                    if (matrixDiagonal == MatrixDiagonal.General)
                    {
                        value = Operations<T>.Divide(value, diagonal);
                    }
                    x[j] = value;
                }
            }
        }

        /// <summary>
        /// Upper stored triangle, in-place solve. In each stored row or column the diagonal entry
        /// is expected to be the last stored element, so the row indices must be sorted in
        /// increasing order. With a unit diagonal, the last stored element is treated as an
        /// off-diagonal entry in the untransposed branch.
        /// </summary>
        private void TriangularSolveSkipZerosGenericInPlace(TransposeOperation transA, int m, T alpha, MatrixDiagonal matrixDiagonal,
            T[] a, int[] aRows, int[] aPointerB, int[] aPointerE, ArraySlice<T> x)
        {
            if (transA == TransposeOperation.None ||
                transA == TransposeOperation.Conjugate)
            {
                for (int j = m - 1; j >= 0; j--)
                {
                    int end = aPointerE[j];
                    T value = x[j];
                    // A zero entry of x contributes nothing to the entries it would update, so the
                    // division and the whole update loop are skipped. For example, with x[j] == 0,
                    // no other entry of x is touched for column j.
                    if (!Operations<T>.IsZero(value))
                    {
                        if (matrixDiagonal == MatrixDiagonal.General)
                        {
                            // Compute quotient
                            x[j] = Operations<T>.Divide(x[j], a[--end]);
                        }
                        // Reread after the division so the updates use the solved value, not the
                        // original right-hand side.
                        value = x[j];

                        for (int i = aPointerB[j]; i < end; i++)
                        {
                            int index = aRows[i];
                            x[index] = Operations<T>.Subtract(x[index], Operations<T>.Multiply(value, a[i]));
                        }
                    }
                }
            }
            else
            {
                for (int j = 0; j < m; j++)
                {
                    T value = x[j];
                    int end = aPointerE[j];
                    // jRowEnd is the position of the diagonal entry. The dot-product loop stops
                    // before it, and only the General case divides by it.
                    int jRowEnd = end - 1;

                    // The transposed branch visits j in increasing order. Every x[aRows[i]] it
                    // reads has an index below j and has already been solved.
                    for (int i = aPointerB[j]; i < jRowEnd; i++)
                    {
                        value = Operations<T>.Subtract(value, Operations<T>.Multiply(x[aRows[i]], a[i]));
                    }

                    if (matrixDiagonal == MatrixDiagonal.General)
                    {
                        value = Operations<T>.Divide(value, a[jRowEnd]);
                    }
                    x[j] = value;
                }
            }
        }

        /// <summary>
        /// Solves a sparse triangular matrix system for a given vector (without checking the input arguments).
        /// </summary>
        /// <param name="m">The number of rows in <paramref name="a"/>.</param>
        /// <param name="a">The sparse-stored matrix values.</param>
        /// <param name="aRows">The sparse-stored row indices.</param>
        /// <param name="aPointerB">The pointer to the beginning of the first stored coefficient in a row.</param>
        /// <param name="aPointerE">The pointer to the beginning of the first stored coefficient after the end of a row.</param>
        /// <param name="y">The left-hand side vector.</param>
        private static void ForwardSubstituteLowerTriangularGenericInPlace(int m, T[] a, int[] aRows, int[] aPointerB,
            int[] aPointerE, T[] y)
        {
            // In this case we go forwards row by row.
            for (int j = 0; j < m; j++)
            {
                T yValue = y[j];
                // Columns whose current value is zero cannot change any later entry, so they are
                // skipped. This includes the division by the diagonal, which keeps an exact zero
                // in y[j].
                if (!Operations<T>.IsZero(yValue))
                {
                    int end = aPointerE[j];
                    int i = aPointerB[j];

                    // The diagonal is the first stored element
                    y[j] = yValue = Operations<T>.Divide(yValue, a[i++]);

                    while (i < end)
                    {
                        int aRowsIValue = aRows[i];
                        // Column-oriented update: each stored entry below the diagonal subtracts
                        // its share of the solved y[j] from a later row.
                        y[aRowsIValue] = Operations<T>.Subtract(y[aRowsIValue], Operations<T>.Multiply(yValue, a[i]));
                        i++;
                    }
                }
            }
        }

        /// <summary>
        /// Unit-diagonal variant of forward substitution. No division takes place, and every stored
        /// element of the column, starting at aPointerB[j], is applied as an update. So the columns
        /// must not store the diagonal.
        /// </summary>
        private static void ForwardSubstituteLowerTriangularUnitDiagonalGenericInPlace(int m, T[] a, int[] aRows, int[] aPointerB,
            int[] aPointerE, T[] y)
        {
            // In this case we go forwards row by row.
            for (int j = 0; j < m; j++)
            {
                T yValue = y[j];
                // Zero values are skipped for the same reason as in the general version: they
                // would subtract nothing.
                if (!Operations<T>.IsZero(yValue))
                {
                    int i = aPointerB[j];
                    while (i < aPointerE[j])
                    {
                        int aRowsIValue = aRows[i];
                        y[aRowsIValue] = Operations<T>.Subtract(y[aRowsIValue], Operations<T>.Multiply(yValue, a[i]));
                        i++;
                    }
                }
            }
        }

        /// <summary>
        /// Solves a sparse triangular matrix system for a given vector (without checking the input arguments).
        /// </summary>
        /// <param name="m">The number of rows in <paramref name="a"/>.</param>
        /// <param name="a">The sparse-stored matrix values.</param>
        /// <param name="aRows">The sparse-stored row indices.</param>
        /// <param name="aPointerB">The pointer to the beginning of the first stored coefficient in a row.</param>
        /// <param name="aPointerE">The pointer to the beginning of the first stored coefficient after the end of a row.</param>
        /// <param name="y">The left-hand side vector.</param>
        private static void BackSubstituteTransposedLowerTriangularGenericInPlace(int m, T[] a, int[] aRows, int[] aPointerB,
            int[] aPointerE, T[] y)
        {
            // In this case we go backwards row by row.
            for (int j = m - 1; j >= 0; j--)
            {
                // Now solve for the solution vector
                T value = y[j];

                // The diagonal is the first stored element
                int subARowIndex = aPointerB[j];
                // The diagonal must be the first stored element. It is read here and the index
                // advanced past it, so the loop below covers only off-diagonal entries.
                T diagonal = a[subARowIndex++];

                for (int end = aPointerE[j]; subARowIndex < end; subARowIndex++)
                {
                    value = Operations<T>.Subtract(value, Operations<T>.Multiply(y[aRows[subARowIndex]], a[subARowIndex]));
                }

                // Division happens once, after all off-diagonal contributions have been removed. A
                // zero diagonal follows the division rules of T.
                y[j] = Operations<T>.Divide(value, diagonal);
            }
        }

        /// <summary>
        /// Unit-diagonal transposed back substitution. Every stored element is treated as
        /// off-diagonal, so the columns must not store the diagonal.
        /// </summary>
        private static void BackSubstituteTransposedLowerTriangularUnitDiagonalGenericInPlace(int m, T[] a, int[] aRows, int[] aPointerB,
            int[] aPointerE, T[] y)
        {
            // In this case we go backwards row by row.
            for (int j = m - 1; j >= 0; j--)
            {
                // Now solve for the solution vector
                T value = y[j];

                // Diagonal element is assumed unit
                for (int subARowIndex = aPointerB[j], end = aPointerE[j]; subARowIndex < end; subARowIndex++)
                {
                    // aRows[subARowIndex] is greater than j here, so the value read was already
                    // solved in an earlier pass of the descending loop.
                    value = Operations<T>.Subtract(value, Operations<T>.Multiply(y[aRows[subARowIndex]], a[subARowIndex]));
                }

                y[j] = value;
            }
        }

        #endregion

        #region Complex members

        /// <summary>
        /// Multiplies a sparse matrix by a vector and adds the product to the result vector.
        /// </summary>
        /// <param name="transA">
        /// <see cref="Extreme.Mathematics.LinearAlgebra.TransposeOperation.None"/> to neither transpose nor conjugate the matrix <paramref name="a"/>,
        /// <see cref="Extreme.Mathematics.LinearAlgebra.TransposeOperation.Transpose"/> to use the transpose of matrix <paramref name="a"/>,
        /// <see cref="Extreme.Mathematics.LinearAlgebra.TransposeOperation.Conjugate"/> to use the conjugate of matrix <paramref name="a"/>, and
        /// <see cref="Extreme.Mathematics.LinearAlgebra.TransposeOperation.Transpose"/> to use the conjugate-transpose of matrix <paramref name="a"/>.
        /// </param>
        /// <param name="m">The number of rows in the matrix <paramref name="a"/>.</param>
        /// <param name="n">The number of columns in the matrix <paramref name="a"/>.</param>
        /// <param name="k">The number of columns in matrices <paramref name="b"/> and <paramref name="c"/>.</param>
        /// <param name="alpha">The matrix coefficient.</param>
        /// <param name="structure">The structure of ther matrix <paramref name="a"/>.</param>
        /// <param name="storageTriangle">
        /// For symmetric or Hermitian matrices, the triangle that is stored in <paramref name="a"/>.
        /// </param>
        /// <param name="matrixDiagonal">For triangular matrices, the diagonal element type.</param>
        /// <param name="a">Array containing the matrix coefficients.</param>
        /// <param name="aRows">
        /// The row indices of all matrix coefficients. The indices for each row must be sorted in increasing order.
        /// </param>
        /// <param name="aPointerB">
        /// Index of the first coefficient stored for matrix row <c>i</c>. Row <c>i</c> has coefficients
        /// in <c>a[aPointerB[i], ..., aPointerE[i]-1]</c> and column indices in <c>aRows[aPointerB[i], ..., aPointerE[i]-1]</c>.
        /// </param>
        /// <param name="aPointerE">
        /// Index  of the first coefficient stored for matrix row <c>i+1</c>. Row <c>i</c> has coefficients
        /// in <c>a[aPointerB[i], ..., aPointerE[i]-1]</c> and column indices in <c>aRows[aPointerB[i], ..., aPointerE[i]-1]</c>.
        /// </param>
        /// <param name="b">Array containing the vectors to be multiplied by <paramref name="a"/>.</param>
        /// <param name="beta">The vector coefficient.</param>
        /// <param name="c">Array containing the product vectors.</param>
        /// <remarks>
        /// <para>
        /// This method computes
        /// </para>
        /// <code>
        /// m_y = m_beta * m_y + alpha * m_op(m_a) * m_x, 
        /// </code>
        /// <para>where <c>m_y</c> is the <paramref name="c"/> array,
        /// <c>m_beta</c> is the <paramref name="beta"/>, <c>m_op(m_a)</c> is the
        /// <paramref name="a"/> matrix optionally transposed and/or conjugated, <c>m_alpha</c> is the
        /// <paramref name="alpha"/> coefficient, and <c>m_x</c> is the
        /// <paramref name="b"/> array.
        /// </para>
        /// </remarks>
        /// <exception cref="ArgumentException">
        /// One or more arguments are out of their valid ranges.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// One or more common argument(s) are null.
        /// </exception>
        public override void MultiplyAndAddInPlace(TransposeOperation transA, int m, int n, int k, Complex<T> alpha,
            MatrixStructure structure, MatrixTriangle storageTriangle, MatrixDiagonal matrixDiagonal,
            Complex<T>[] a, int[] aRows, int[] aPointerB, int[] aPointerE,
            Array2D<Complex<T>> b, Complex<T> beta, Array2D<Complex<T>> c)
        {
            // Complex overload with the same early return: empty dimensions, or alpha zero with
            // beta one, leave c unchanged.
            if (m == 0 || n == 0 || (Operations<Complex<T>>.IsZero(alpha) && Operations<Complex<T>>.IsOne(beta)))
                return; // Nothing to do here

            if (complexOperations != null)
                complexOperations.MultiplyAndAddInPlace(transA, m, n, k, alpha, structure, storageTriangle,
                    matrixDiagonal, a, aRows, aPointerB, aPointerE, b, beta, c);
            else
                MultiplyAndAddInPlaceGeneric(transA, m, n, k, alpha, structure, storageTriangle, matrixDiagonal,
                    a, aRows, aPointerB, aPointerE, b, beta, c);
        }

        /// <summary>
        /// Complex counterpart of the managed multi-column product. beta scaling comes first, then
        /// the dispatch on structure.
        /// </summary>
        internal static void MultiplyAndAddInPlaceGeneric(TransposeOperation transA, int m, int n, int k, 
            Complex<T> alpha,
            MatrixStructure structure, MatrixTriangle storageTriangle, MatrixDiagonal matrixDiagonal,
            Complex<T>[] a, int[] aRows, int[] aPointerB, int[] aPointerE,
            Array2D<Complex<T>> b, Complex<T> beta, Array2D<Complex<T>> c)
        {
            if (a == null)
                throw new ArgumentNullException("a");
            if (aRows == null)
                throw new ArgumentNullException("aRows");
            if (aPointerB == null)
                throw new ArgumentNullException("aPointerB");
            if (aPointerE == null)
                throw new ArgumentNullException("aPointerE");
            if (object.ReferenceEquals(b, null))
                throw new ArgumentNullException("b");
            if (object.ReferenceEquals(c, null))
                throw new ArgumentNullException("c");

            var blas = CoreImplementations<Complex<T>>.LinearAlgebra;

            // Prepare right-hand side
            int rhsCount = transA == TransposeOperation.None ||
                transA == TransposeOperation.Conjugate ? m : k;
            // Each column of c is scaled by beta before any accumulation.
            for (int i = 0; i < n; i++)
            {
                blas.MultiplyInPlace(rhsCount, beta, c.Column(i));
            }
            if (Operations<Complex<T>>.IsZero(alpha))
                return;

            switch (structure)
            {
                case MatrixStructure.Diagonal:
                    {
                        int l = Math.Min(m, k);

                        if (matrixDiagonal == MatrixDiagonal.UnitDiagonal)
                        {
                            // Add the l values
                            for (int i = 0; i < n; i++)
                            {
                                blas.MultiplyAndAddInPlace(l, alpha, b.Column(i), c.Column(i));
                            }
                        }
                        else
                        {
                            // Add the l values
                            for (int i = 0; i < l; i++)
                            {
                                int aIndex;
                                // Missing diagonal entries contribute nothing.
                                if (SparseIndex.TryGetDiagonalIndex(aRows, aPointerB[i], aPointerE[i] - aPointerB[i], i, out aIndex))
                                {
                                    // We have to find the coefficient first
                                    blas.MultiplyAndAddInPlace(n, alpha*a[aIndex], b.Row(i), c.Row(i));
                                }
                            }
                        }
                    }
                    return;
                case MatrixStructure.General:
                    MultiplyAndAddInPlaceGeneric(transA, m, n, k, alpha, a, aRows, aPointerB, aPointerE, b, c);
                    return;
                case MatrixStructure.UpperTriangular:
                case MatrixStructure.LowerTriangular:
                    if (storageTriangle == MatrixTriangle.Upper)
                        MultiplyAndAddInPlaceGeneric(transA, m, n, k, alpha, matrixDiagonal, a, aRows, aPointerB, aPointerE, b, c);
                    else
                        MultiplyAndAddTransposedInPlaceGeneric(transA, m, n, k, alpha, matrixDiagonal, a, aRows, aPointerB, aPointerE, b, c);
                    return;
                case MatrixStructure.Symmetric:
                case MatrixStructure.Hermitian:
                    if (storageTriangle == MatrixTriangle.Upper)
                        MultiplyAndAddSymmetricInPlaceGeneric(m, n, k, alpha, matrixDiagonal, a, aRows, aPointerB, aPointerE, b, c);
                    else
                        MultiplyAndAddTransposedSymmetricInPlaceGeneric(m, n, k, alpha, matrixDiagonal, a, aRows, aPointerB, aPointerE, b, c);
                    return;
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Complex general sparse times dense, with the same row pairing as the real version.
        /// </summary>
        private static void MultiplyAndAddInPlaceGeneric(TransposeOperation transA, int m, int n, int k, 
            Complex<T> alpha, Complex<T>[] a,
           int[] aRows, int[] aPointerB, int[] aPointerE, Array2D<Complex<T>> b, Array2D<Complex<T>> c)
        {
            var blas = CoreImplementations<Complex<T>>.LinearAlgebra;
            if (transA == TransposeOperation.None ||
                transA == TransposeOperation.Conjugate)
            {
                for (int i = 0; i < k; i++)
                {
                    for (int j = aPointerB[i]; j < aPointerE[i]; j++)
                    {
                        int column = aRows[j];
                        blas.MultiplyAndAddInPlace(n, a[j]*alpha, b.Row(i), c.Row(column));
                    }
                }
            }
            else
            {
                for (int i = 0; i < k; i++)
                {
                    for (int j = aPointerB[i]; j < aPointerE[i]; j++)
                    {
                        int column = aRows[j];
                        blas.MultiplyAndAddInPlace(n, a[j]*alpha, b.Row(column), c.Row(i));
                    }
                }
            }
        }

        /// <summary>
        /// Complex upper-triangle product. The forward scan per column relies on sorted row
        /// indices.
        /// </summary>
        private static void MultiplyAndAddInPlaceGeneric(TransposeOperation transA, int m, int n, int k, 
            Complex<T> alpha, MatrixDiagonal matrixDiagonal, Complex<T>[] a,
            int[] aRows, int[] aPointerB, int[] aPointerE, Array2D<Complex<T>> b, Array2D<Complex<T>> c)
        {
            var blas = CoreImplementations<Complex<T>>.LinearAlgebra;

            if (transA == TransposeOperation.None ||
                transA == TransposeOperation.Conjugate)
            {
                if (matrixDiagonal == MatrixDiagonal.General)
                {
                    for (int i = 0; i < k; i++)
                    {
                        for (int j = aPointerB[i]; j < aPointerE[i]; j++)
                        {
                            int column = aRows[j];
                            if (column > i)
                                break;

                            // We need to add the element to row FromRowIndex
                            blas.MultiplyAndAddInPlace(n, a[j]*alpha, b.Row(i), c.Row(column));
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < k; i++)
                    {
                        for (int j = aPointerB[i]; j < aPointerE[i]; j++)
                        {
                            int column = aRows[j];
                            if (column >= i)
                                break;

                            // We need to add the element to row FromRowIndex
                            blas.MultiplyAndAddInPlace(n, a[j]*alpha, b.Row(i), c.Row(column));
                        }

                        // Add the diagonal element, which is just alpha since we know
                        // it is one.
                        blas.MultiplyAndAddInPlace(n, alpha, b.Row(i), c.Row(i));
                    }
                }
            }
            else
            {
                // Transposing the triangular matrix means we can now store it by rows,
                // which we do.
                if (matrixDiagonal == MatrixDiagonal.General)
                {
                    for (int i = 0; i < k; i++)
                    {
                        for (int j = aPointerB[i]; j < aPointerE[i]; j++)
                        {
                            int column = aRows[j];
                            if (column > i)
                                break;

                            // We need to add the element to row column
                            blas.MultiplyAndAddInPlace(n, a[j]*alpha, b.Row(column), c.Row(i));
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < k; i++)
                    {
                        for (int j = aPointerB[i]; j < aPointerE[i]; j++)
                        {
                            int column = aRows[j];
                            if (column >= i)
                                break;

                            // We need to add the element to row column
                            blas.MultiplyAndAddInPlace(n, a[j]*alpha, b.Row(column), c.Row(i));
                        }

                        // Add the diagonal element, which is just alpha since we know
                        // it is one.
                        blas.MultiplyAndAddInPlace(n, alpha, b.Row(i), c.Row(i));
                    }
                }
            }
        }

        /// <summary>
        /// Complex lower-triangle product, scanned backward per column.
        /// </summary>
        private static void MultiplyAndAddTransposedInPlaceGeneric(TransposeOperation transA, int m, int n, int k,
            Complex<T> alpha, MatrixDiagonal matrixDiagonal, Complex<T>[] a,
            int[] aRows, int[] aPointerB, int[] aPointerE, Array2D<Complex<T>> b, Array2D<Complex<T>> c)
        {
            var blas = CoreImplementations<Complex<T>>.LinearAlgebra;

            if (transA == TransposeOperation.None ||
                transA == TransposeOperation.Conjugate)
            {
                if (matrixDiagonal == MatrixDiagonal.General)
                {
                    for (int i = 0; i < k; i++)
                    {
                        for (int j = aPointerE[i] - 1; j >= aPointerB[i]; j--)
                        {
                            int column = aRows[j];
                            if (column < i)
                                break;

                            // We need to add the element to row FromRowIndex
                            blas.MultiplyAndAddInPlace(n, a[j]*alpha, b.Row(i), c.Row(column));
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < k; i++)
                    {
                        for (int j = aPointerE[i] - 1; j >= aPointerB[i]; j--)
                        {
                            int column = aRows[j];
                            if (column <= i)
                                break;

                            // We need to add the element to row FromRowIndex
                            blas.MultiplyAndAddInPlace(n, a[j]*alpha, b.Row(i), c.Row(column));
                        }

                        // Add the diagonal element, which is just alpha since we know
                        // it is one.
                        blas.MultiplyAndAddInPlace(n, alpha, b.Row(i), c.Row(i));
                    }
                }
            }
            else
            {
                // Transposing the triangular matrix means we can now store it by columns,
                // which we do.
                if (matrixDiagonal == MatrixDiagonal.General)
                {
                    for (int i = 0; i < k; i++)
                    {
                        for (int j = aPointerE[i] - 1; j >= aPointerB[i]; j--)
                        {
                            int column = aRows[j];
                            if (column < i)
                                break;

                            // We need to add the element to row column
                            blas.MultiplyAndAddInPlace(n, a[j]*alpha, b.Row(column), c.Row(i));
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < k; i++)
                    {
                        for (int j = aPointerE[i] - 1; j >= aPointerB[i]; j--)
                        {
                            int column = aRows[j];
                            if (column <= i)
                                break;

                            // We need to add the element to row FromRowIndex
                            blas.MultiplyAndAddInPlace(n, a[j]*alpha, b.Row(column), c.Row(i));
                        }

                        // Add the diagonal element, which is just alpha since we know
                        // it is one.
                        blas.MultiplyAndAddInPlace(n, alpha, b.Row(i), c.Row(i));
                    }
                }
            }
        }

        /// <summary>
        /// Complex symmetric product from the upper triangle. Off-diagonal entries are applied to
        /// both mirrored positions.
        /// </summary>
        private static void MultiplyAndAddSymmetricInPlaceGeneric(int m, int n,
            int k, Complex<T> alpha, MatrixDiagonal matrixDiagonal, Complex<T>[] a,
            int[] aRows, int[] aPointerB, int[] aPointerE, Array2D<Complex<T>> b, Array2D<Complex<T>> c)
        {
            var blas = CoreImplementations<Complex<T>>.LinearAlgebra;

            if (matrixDiagonal == MatrixDiagonal.General)
            {
                for (int i = 0; i < k; i++)
                {
                    for (int j = aPointerB[i]; j < aPointerE[i]; j++)
                    {
                        int column = aRows[j];
                        if (column > i)
                            break;

                        // We need to add the element to row column
                        blas.MultiplyAndAddInPlace(n, a[j] * alpha, b.Row(i), c.Row(column));
                        // Diagonal entries are not mirrored.
                        if (column < i)
                            blas.MultiplyAndAddInPlace(n, a[j] * alpha, b.Row(column), c.Row(i));
                    }
                }
            }
            else
            {
                for (int i = 0; i < k; i++)
                {
                    for (int j = aPointerB[i]; j < aPointerE[i]; j++)
                    {
                        int column = aRows[j];
                        if (column >= i)
                            break;

                        // We need to add the element to row column
                        blas.MultiplyAndAddInPlace(n, a[j] * alpha, b.Row(i), c.Row(column));
                        blas.MultiplyAndAddInPlace(n, a[j] * alpha, b.Row(column), c.Row(i));
                    }

                    // Add the diagonal element, which is just alpha since we know
                    // it is one.
                    blas.MultiplyAndAddInPlace(n, alpha, b.Row(i), c.Row(i));
                }
            }
        }

        /// <summary>
        /// Complex symmetric product from the lower triangle.
        /// </summary>
        private static void MultiplyAndAddTransposedSymmetricInPlaceGeneric(int m,
            int n, int k, Complex<T> alpha, MatrixDiagonal matrixDiagonal, Complex<T>[] a, int[] aRows, int[] aPointerB,
            int[] aPointerE, Array2D<Complex<T>> b, Array2D<Complex<T>> c)
        {
            var blas = CoreImplementations<Complex<T>>.LinearAlgebra;

            if (matrixDiagonal == MatrixDiagonal.General)
            {
                for (int i = 0; i < k; i++)
                {
                    for (int j = aPointerE[i] - 1; j >= aPointerB[i]; j--)
                    {
                        int column = aRows[j];
                        if (column < i)
                            break;

                        // We need to add the element to row FromRowIndex
                        blas.MultiplyAndAddInPlace(n, a[j] * alpha, b.Row(i), c.Row(column));
                        // Mirror only off-diagonal entries.
                        if (column > i)
                            blas.MultiplyAndAddInPlace(n, a[j] * alpha, b.Row(column), c.Row(i));
                    }
                }
            }
            else
            {
                for (int i = 0; i < k; i++)
                {
                    for (int j = aPointerE[i] - 1; j >= aPointerB[i]; j--)
                    {
                        int column = aRows[j];
                        if (column <= i)
                            break;

                        // We need to add the element to row FromRowIndex
                        blas.MultiplyAndAddInPlace(n, a[j] * alpha, b.Row(i), c.Row(column));
                        blas.MultiplyAndAddInPlace(n, a[j] * alpha, b.Row(column), c.Row(i));
                    }

                    // Add the diagonal element, which is just alpha since we know
                    // it is one.
                    blas.MultiplyAndAddInPlace(n, alpha, b.Row(i), c.Row(i));
                }
            }
        }

        /// <summary>
        /// Multiplies a sparse matrix by a vector and adds the product to the result vector.
        /// </summary>
        /// <param name="transA">
        /// <see cref="Extreme.Mathematics.LinearAlgebra.TransposeOperation.None"/> to neither transpose nor conjugate the matrix <paramref name="a"/>,
        /// <see cref="Extreme.Mathematics.LinearAlgebra.TransposeOperation.Transpose"/> to use the transpose of matrix <paramref name="a"/>,
        /// <see cref="Extreme.Mathematics.LinearAlgebra.TransposeOperation.Conjugate"/> to use the conjugate of matrix <paramref name="a"/>, and
        /// <see cref="Extreme.Mathematics.LinearAlgebra.TransposeOperation.Transpose"/> to use the conjugate-transpose of matrix <paramref name="a"/>.
        /// </param>
        /// <param name="m">The number of rows in the matrix <paramref name="a"/>.</param>
        /// <param name="k">The number of columns in the matrix <paramref name="a"/>.</param>
        /// <param name="alpha">The matrix coefficient.</param>
        /// <param name="structure">The structure of ther matrix <paramref name="a"/>.</param>
        /// <param name="storageTriangle">
        /// For symmetric or Hermitian matrices, the triangle that is stored in <paramref name="a"/>.
        /// </param>
        /// <param name="matrixDiagonal">For triangular matrices, the diagonal element type.</param>
        /// <param name="a">Array containing the matrix coefficients.</param>
        /// <param name="aRows">
        /// The row indices of all matrix coefficients. The indices for each row must be sorted in increasing order.
        /// </param>
        /// <param name="aPointerB">
        /// Index of the first coefficient stored for matrix row <c>i</c>. Row <c>i</c> has coefficients
        /// in <c>a[aPointerB[i], ..., aPointerE[i]-1]</c> and column indices in <c>aRows[aPointerB[i], ..., aPointerE[i]-1]</c>.
        /// </param>
        /// <param name="aPointerE">
        /// Index  of the first coefficient stored for matrix row <c>i+1</c>. Row <c>i</c> has coefficients
        /// in <c>a[aPointerB[i], ..., aPointerE[i]-1]</c> and column indices in <c>aRows[aPointerB[i], ..., aPointerE[i]-1]</c>.
        /// </param>
        /// <param name="x">Array containing the vectors to be multiplied by <paramref name="a"/>.</param>
        /// <param name="beta">The vector coefficient.</param>
        /// <param name="y">Array containing the product vectors.</param>
        /// <remarks>
        /// <para>
        /// This method computes
        /// </para>
        /// <code>
        /// m_y = m_beta * m_y + alpha * m_op(m_a) * m_x, 
        /// </code>
        /// <para>where <c>m_y</c> is the <paramref name="y"/> array,
        /// <c>m_beta</c> is the <paramref name="beta"/>, <c>m_op(m_a)</c> is the
        /// <paramref name="a"/> matrix optionally transposed and/or conjugated, <c>m_alpha</c> is the
        /// <paramref name="alpha"/> coefficient, and <c>m_x</c> is the
        /// <paramref name="x"/> array.
        /// </para>
        /// </remarks>
        /// <exception cref="ArgumentException">
        /// One or more arguments are out of their valid ranges.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// One or more common argument(s) are null.
        /// </exception>
        public override void MultiplyAndAddInPlace(TransposeOperation transA, int m, int k, Complex<T> alpha,
            MatrixStructure structure, MatrixTriangle storageTriangle, MatrixDiagonal matrixDiagonal, Complex<T>[] a,
            int[] aRows, int[] aPointerB, int[] aPointerE,
            ArraySlice<Complex<T>> x, Complex<T> beta, ArraySlice<Complex<T>> y)
        {
            // Arguments are validated before the provider check, as in the real overload.
            if (a == null)
                throw new ArgumentNullException("a");
            if (aRows == null)
                throw new ArgumentNullException("aRows");
            if (aPointerB == null)
                throw new ArgumentNullException("aPointerB");
            if (aPointerE == null)
                throw new ArgumentNullException("aPointerE");
            if (object.ReferenceEquals(x, null))
                throw new ArgumentNullException("x");
            if (object.ReferenceEquals(y, null))
                throw new ArgumentNullException("y");

            if (complexOperations != null)
                complexOperations.MultiplyAndAddInPlace(transA, m, k, alpha, structure, storageTriangle,
                    matrixDiagonal, a, aRows, aPointerB, aPointerE, x, beta, y);
            else
            {
                // Handle special case
                if (m == 0 || k == 0)
                    return; // Nothing to do here

                // With alpha zero only the beta scaling of y remains. Zero and one are
                // special-cased to avoid needless multiplications.
                if (alpha.IsZero)
                {
                    // If x is empty or alpha is zero, we're done
                    if (beta.IsZero)
                        for (int i = 0; i < m; i++) y[i] = (Complex<T>)Operations<T>.Zero;
                    else if (!Operations<Complex<T>>.IsOne(beta))
                        for (int i = 0; i < m; i++) y[i] *= beta;

                    // No further computation necessary
                    return;
                }

                switch (structure)
                {
                    // beta is folded into each updated entry here rather than in a separate
                    // scaling pass.
                    case MatrixStructure.Diagonal:
                        // This is easy, diagonalypsical

                        // If we have unit diagonal, add solution vector to RHS
                        if (matrixDiagonal == MatrixDiagonal.UnitDiagonal)
                        {
                            // No further checks necessary
                            for (int i = 0; i < k; i++)
                                y[i] = beta * y[i] + alpha * x[i];
                        }
                        else
                        {
                            // We need to find all diagonal elements
                            for (int i = 0; i < k; i++)
                            {
                                // Find value with column i
                                y[i] = beta * y[i];
                                int index;
                                // A column without a stored diagonal keeps only beta times y[i].
                                if (SparseIndex.TryGetDiagonalIndex(aRows, aPointerB[i], aPointerE[i] - aPointerB[i], i, out index))
                                {
                                    y[i] += alpha * a[index] * x[i];
                                }
                            }
                        }
                        return;
                    case MatrixStructure.General:
                        MultiplyAndAddInPlaceGeneric(transA, m, k, alpha, a, aRows, aPointerB, aPointerE, x, beta, y);
                        return;
                    case MatrixStructure.UpperTriangular:
                    case MatrixStructure.LowerTriangular:
                        if (storageTriangle == MatrixTriangle.Upper)
                            MultiplyAndAddInPlaceGeneric(transA, m, k, alpha, matrixDiagonal, a, aRows, aPointerB, aPointerE, x, beta, y);
                        else
                            MultiplyAndAddTransposedInPlaceGeneric(transA, m, k, alpha, matrixDiagonal, a, aRows, aPointerB, aPointerE, x, beta, y);
                        return;
                    case MatrixStructure.Symmetric:
                    case MatrixStructure.Hermitian:
                        // For Hermitian, we mean the transpose and conjugate, not just the conjugate
                        // so let's treat that case as symmetric.
                        if (storageTriangle == MatrixTriangle.Upper)
                            MultiplyAndAddSymmetricInPlaceGeneric(m, k, alpha, matrixDiagonal, a, aRows, aPointerB, aPointerE, x, beta, y);
                        else
                            MultiplyAndAddTransposedSymmetricInPlaceGeneric(m, k, alpha, matrixDiagonal, a, aRows, aPointerB, aPointerE, x, beta, y);
                        return;
                    default:
                        throw new NotSupportedException();
                }
            }
        }

        /// <summary>
        /// Complex general matrix-vector product. Scatter for the untransposed form, gather for the
        /// transposed one.
        /// </summary>
        private void MultiplyAndAddInPlaceGeneric(TransposeOperation transA, int m, int k, Complex<T> alpha,
            Complex<T>[] a, int[] aRows, int[] aPointerB, int[] aPointerE,
            ArraySlice<Complex<T>> x, Complex<T> beta, ArraySlice<Complex<T>> y)
        {
            if (transA == TransposeOperation.None ||
                transA == TransposeOperation.Conjugate)
            {
                // Checking on beta first is a minor speedup in cases where beta == 0
                if (beta.IsZero)
                {
                    for (int i = 0; i < m; i++) y[i] = (Complex<T>)Operations<T>.Zero;
                }
                else if (!Operations<Complex<T>>.IsOne(beta))
                {
                    for (int i = 0; i < m; i++) y[i] *= beta;
                }
                // beta is now included in y

                if (alpha.IsZero)
                    return;

                for (int j = 0; j < k; j++)
                {
                    // alpha * x[j] is computed once per column.
                    Complex<T> tempValue = alpha * x[j];

                    for (int i = aPointerB[j]; i < aPointerE[j]; i++)
                    {
                        int aRowsIndex = aRows[i];
                        y[aRowsIndex] += a[i] * tempValue;
                    }
                }
            }
            else
            {
                // If alpha is zero we only need to scale
                if (alpha.IsZero)
                {
                    // With alpha zero in the transposed form, only beta scaling over k entries
                    // remains.
                    for (int i = 0; i < k; i++) y[i] *= beta;
                    return;
                }

                for (int j = 0; j < k; j++)
                {
                    // Accumulates the dot product of column j with x.
                    Complex<T> tempValue = (Complex<T>)Operations<T>.Zero;
                    for (int i = aPointerB[j]; i < aPointerE[j]; i++)
                    {
                        int aRowsIndex = aRows[i];
                        tempValue += a[i] * x[aRowsIndex];
                    }
                    // beta is applied per entry here, since this branch does no separate scaling
                    // pass.
                    y[j] = beta * y[j] + alpha * tempValue;
                }
            }
        }

        /// <summary>
        /// Complex upper-triangle matrix-vector product. beta scaling comes first, and a zero alpha
        /// returns after it.
        /// </summary>
        private void MultiplyAndAddInPlaceGeneric(TransposeOperation transA, int m, int k, Complex<T> alpha,
            MatrixDiagonal matrixDiagonal,
            Complex<T>[] a, int[] aRows, int[] aPointerB, int[] aPointerE, ArraySlice<Complex<T>> x, Complex<T> beta,
            ArraySlice<Complex<T>> y)
        {
            // Checking on beta first is a minor speedup in cases where beta == 0
            if (beta.IsZero)
            {
                for (int i = 0; i < m; i++) y[i] = (Complex<T>)Operations<T>.Zero;
            }
            else if (!Operations<Complex<T>>.IsOne(beta))
            {
                for (int i = 0; i < m; i++) y[i] *= beta;
            }
            // beta is now included in y

            // If alpha is zero we're already done
            if (alpha.IsZero)
                return;

            if (transA == TransposeOperation.None ||
                transA == TransposeOperation.Conjugate)
            {
                if (matrixDiagonal == MatrixDiagonal.General)
                {
                    for (int j = 0; j < k; j++)
                    {
                        for (int i = aPointerB[j]; i < aPointerE[j]; i++)
                        {
                            int subARowIndex = aRows[i];
                            if (subARowIndex > j)
                                break;

                            // Add value of y i th index,
                            // where i = aRows[j]
                            y[subARowIndex] += a[i] * alpha * x[j];
                        }
                    }
                }
                else
                {
                    for (int j = 0; j < k; j++)
                    {
                        for (int i = aPointerB[j]; i < aPointerE[j]; i++)
                        {
                            int subARowIndex = aRows[i];
                            if (subARowIndex >= j)
                                break;

                            // Add value of y i th index,
                            // where i = aRows[j]
                            y[subARowIndex] += a[i] * alpha * x[j];
                        }

                        // Add the diagonal element, which is just alpha since we know
                        // it is one.
                        y[j] += alpha * x[j];
                    }
                }
            }
            else
            {
                // Transposing the triangular matrix means we can now store it by rows,
                // which we do.
                if (matrixDiagonal == MatrixDiagonal.General)
                {
                    for (int i = 0; i < k; i++)
                    {
                        for (int j = aPointerB[i]; j < aPointerE[i]; j++)
                        {
                            int subARowIndex = aRows[j];
                            if (subARowIndex > i)
                                break;

                            // Add value to i th index, where i = aRows[j]
                            y[i] += a[j] * alpha * x[subARowIndex];
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < k; i++)
                    {
                        for (int j = aPointerB[i]; j < aPointerE[i]; j++)
                        {
                            int subARowIndex = aRows[j];
                            if (subARowIndex >= i)
                                break;

                            // Add value to i th index, where i = aRows[j]
                            y[i] += a[j] * alpha * x[subARowIndex];
                        }

                        // Add the diagonal element, which is just alpha since we know
                        // it is one.
                        y[i] += alpha * x[i];
                    }
                }
            }
        }

        /// <summary>
        /// Complex lower-triangle matrix-vector product, scanned from the bottom of each column.
        /// </summary>
        private void MultiplyAndAddTransposedInPlaceGeneric(TransposeOperation transA, int m, int k, Complex<T> alpha,
            MatrixDiagonal matrixDiagonal,
            Complex<T>[] a, int[] aRows, int[] aPointerB, int[] aPointerE, ArraySlice<Complex<T>> x, Complex<T> beta,
            ArraySlice<Complex<T>> y)
        {
            // Checking on beta first is a minor speedup in cases where beta == 0
            if (beta.IsZero)
            {
                for (int i = 0; i < m; i++) y[i] = (Complex<T>)Operations<T>.Zero;
            }
            else if (!Operations<Complex<T>>.IsOne(beta))
            {
                for (int i = 0; i < m; i++) y[i] *= beta;
            }
            // beta is now included in y

            if (transA == TransposeOperation.None ||
                transA == TransposeOperation.Conjugate)
            {
                if (matrixDiagonal == MatrixDiagonal.General)
                {
                    for (int j = 0; j < k; j++)
                    {
                        for (int i = aPointerE[j] - 1; i >= aPointerB[j]; i--)
                        {
                            int subARowIndex = aRows[i];
                            if (subARowIndex < j)
                                break;

                            // Add value of y i th index,
                            // where i = aRows[j]
                            y[subARowIndex] += a[i] * alpha * x[j];
                        }
                    }
                }
                else
                {
                    for (int j = 0; j < k; j++)
                    {
                        for (int i = aPointerE[j] - 1; i >= aPointerB[j]; i--)
                        {
                            int subARowIndex = aRows[i];
                            if (subARowIndex <= j)
                                break;

                            // Add value of y i th index,
                            // where i = aRows[j]
                            y[subARowIndex] += a[i] * alpha * x[j];
                        }

                        // Add the diagonal element, which is just alpha since we know
                        // it is one.
                        y[j] += alpha * x[j];
                    }
                }
            }
            else
            {
                // Transposing the triangular matrix means we can now store it by columns,
                // which we do.
                if (matrixDiagonal == MatrixDiagonal.General)
                {
                    for (int i = 0; i < k; i++)
                    {
                        for (int j = aPointerE[i] - 1; j >= aPointerB[i]; j--)
                        {
                            int subARowIndex = aRows[j];
                            if (subARowIndex < i)
                                break;

                            // Add value to i th index, where i = aRows[j]
                            y[i] += a[j] * alpha * x[subARowIndex];
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < k; i++)
                    {
                        for (int j = aPointerE[i] - 1; j >= aPointerB[i]; j--)
                        {
                            int subARowIndex = aRows[j];
                            if (subARowIndex <= i)
                                break;

                            // Add value to i th index, where i = aRows[j]
                            y[i] += a[j] * alpha * x[subARowIndex];
                        }

                        // Add the diagonal element, which is just alpha since we know
                        // it is one.
                        y[i] += alpha * x[i];
                    }
                }
            }
        }

        /// <summary>
        /// Complex symmetric product from the upper triangle, updating both mirrored positions.
        /// </summary>
        private void MultiplyAndAddSymmetricInPlaceGeneric(int m, int k, Complex<T> alpha,
            MatrixDiagonal matrixDiagonal, Complex<T>[] a, int[] aRows, int[] aPointerB, int[] aPointerE,
            ArraySlice<Complex<T>> x, Complex<T> beta, ArraySlice<Complex<T>> y)
        {
            // Checking on beta first is a minor speedup in cases where beta == 0
            if (beta.IsZero)
            {
                for (int i = 0; i < m; i++) y[i] = (Complex<T>)Operations<T>.Zero;
            }
            else if (!Operations<Complex<T>>.IsOne(beta))
            {
                for (int i = 0; i < m; i++) y[i] *= beta;
            }
            // beta is now included in y

            if (matrixDiagonal == MatrixDiagonal.General)
            {
                for (int j = 0; j < k; j++)
                {
                    for (int i = aPointerB[j]; i < aPointerE[j]; i++)
                    {
                        int subARowIndex = aRows[i];
                        if (subARowIndex > j)
                            break;

                        // Add value of y i th index,
                        // where i = aRows[j]
                        y[subARowIndex] += a[i] * alpha * x[j];
                        // Diagonal entries are added once.
                        if (subARowIndex < j)
                            y[j] += a[i] * alpha * x[subARowIndex];
                    }
                }
            }
            else
            {
                for (int j = 0; j < k; j++)
                {
                    for (int i = aPointerB[j]; i < aPointerE[j]; i++)
                    {
                        int subARowIndex = aRows[i];
                        if (subARowIndex >= j)
                            break;

                        // Add value of y i th index,
                        // where i = aRows[j]
                        y[j] += a[i] * alpha * x[subARowIndex];
                        y[subARowIndex] += a[i] * alpha * x[j];
                    }

                    // Add the diagonal element, which is just alpha since we know
                    // it is one.
                    y[j] += alpha * x[j];
                }
            }
        }

        /// <summary>
        /// Complex symmetric product from the lower triangle.
        /// </summary>
        private void MultiplyAndAddTransposedSymmetricInPlaceGeneric(int m, int k,
            Complex<T> alpha, MatrixDiagonal matrixDiagonal, Complex<T>[] a, int[] aRows, int[] aPointerB,
            int[] aPointerE, ArraySlice<Complex<T>> x, Complex<T> beta, ArraySlice<Complex<T>> y)
        {
            // Checking on beta first is a minor speedup in cases where beta == 0
            if (beta.IsZero)
            {
                for (int i = 0; i < m; i++) y[i] = (Complex<T>)Operations<T>.Zero;
            }
            else if (!Operations<Complex<T>>.IsOne(beta))
            {
                for (int i = 0; i < m; i++) y[i] *= beta;
            }
            // beta is now included in y

            if (matrixDiagonal == MatrixDiagonal.General)
            {
                for (int j = 0; j < k; j++)
                {
                    for (int i = aPointerE[j] - 1; i >= aPointerB[j]; i--)
                    {
                        int subARowIndex = aRows[i];
                        if (subARowIndex < j)
                            break;

                        // Add value of y i th index,
                        // where i = aRows[j]
                        y[subARowIndex] += a[i] * alpha * x[j];
                        // Off-diagonal entries only are mirrored.
                        if (subARowIndex > j)
                            y[j] += a[i] * alpha * x[subARowIndex];
                    }
                }
            }
            else
            {
                for (int j = 0; j < k; j++)
                {
                    for (int i = aPointerE[j] - 1; i >= aPointerB[j]; i--)
                    {
                        int subARowIndex = aRows[i];
                        if (subARowIndex <= j)
                            break;

                        // Add value of y i th index,
                        // where i = aRows[j]
                        y[subARowIndex] += a[i] * alpha * x[j];
                        y[j] += a[i] * alpha * x[subARowIndex];
                    }

                    // Add the diagonal element, which is just alpha since we know
                    // it is one.
                    y[j] += alpha * x[j];
                }
            }
        }

        /// <summary>
        /// Solves a sparse triangular matrix system for a given vector.
        /// </summary>
        /// <param name="transA">
        /// <see cref="Extreme.Mathematics.LinearAlgebra.TransposeOperation.None"/> to neither transpose nor conjugate the matrix <paramref name="a"/>,
        /// <see cref="Extreme.Mathematics.LinearAlgebra.TransposeOperation.Transpose"/> to use the transpose of matrix <paramref name="a"/>,
        /// <see cref="Extreme.Mathematics.LinearAlgebra.TransposeOperation.Conjugate"/> to use the conjugate of matrix <paramref name="a"/>, and
        /// <see cref="Extreme.Mathematics.LinearAlgebra.TransposeOperation.Transpose"/> to use the conjugate-transpose of matrix <paramref name="a"/>.
        /// </param>
        /// <param name="m">The number of rows in <paramref name="a"/>.</param>
        /// <param name="n">The number of columns in <paramref name="b"/> and <paramref name="c"/>.</param>
        /// <param name="alpha">The multiplier for the solution vector.</param>
        /// <param name="structure">The structure of the matrix.</param>
        /// <param name="storageTriangle">The stored triangular portion of the matrix.</param>
        /// <param name="matrixDiagonal">The type of the diagonal elements.</param>
        /// <param name="a">The sparse-stored matrix values.</param>
        /// <param name="aRows">The sparse-stored row indices.</param>
        /// <param name="aPointerB">The pointer to the beginning of the first stored coefficient in a row.</param>
        /// <param name="aPointerE">The pointer to the beginning of the first stored coefficient after the end of a row.</param>
        /// <param name="b">The right-hand side vector.</param>
        /// <param name="c">The solution vector.</param>
        public override void TriangularSolve(TransposeOperation transA, int m, int n, Complex<T> alpha,
            MatrixStructure structure, MatrixTriangle storageTriangle, MatrixDiagonal matrixDiagonal,
            Complex<T>[] a, int[] aRows, int[] aPointerB, int[] aPointerE, 
            Array2D<Complex<T>> b, Array2D<Complex<T>> c)
        {
            // Solve each column individually
            for (int i = 0; i < n; ++i)
                TriangularSolve(transA, m, alpha, structure, storageTriangle, matrixDiagonal,
                    a, aRows, aPointerB, aPointerE, b.Column(i), c.Column(i));
        }

        /// <summary>
        /// Solves a sparse triangular matrix system for a given vector.
        /// </summary>
        /// <param name="transA">
        /// <see cref="Extreme.Mathematics.LinearAlgebra.TransposeOperation.None"/> to neither transpose nor conjugate the matrix <paramref name="a"/>,
        /// <see cref="Extreme.Mathematics.LinearAlgebra.TransposeOperation.Transpose"/> to use the transpose of matrix <paramref name="a"/>,
        /// <see cref="Extreme.Mathematics.LinearAlgebra.TransposeOperation.Conjugate"/> to use the conjugate of matrix <paramref name="a"/>, and
        /// <see cref="Extreme.Mathematics.LinearAlgebra.TransposeOperation.Transpose"/> to use the conjugate-transpose of matrix <paramref name="a"/>.
        /// </param>
        /// <param name="m">The number of rows in <paramref name="a"/>.</param>
        /// <param name="n">The number of columns in <paramref name="b"/> and <paramref name="c"/>.</param>
        /// <param name="alpha">The multiplier for the solution vector.</param>
        /// <param name="structure">The structure of the matrix.</param>
        /// <param name="storageTriangle">The stored triangular portion of the matrix.</param>
        /// <param name="matrixDiagonal">The type of the diagonal elements.</param>
        /// <param name="a">The sparse-stored matrix values.</param>
        /// <param name="aRows">The sparse-stored row indices.</param>
        /// <param name="aPointerB">The pointer to the beginning of the first stored coefficient in a row.</param>
        /// <param name="aPointerE">The pointer to the beginning of the first stored coefficient after the end of a row.</param>
        /// <param name="b">The right-hand side vector.</param>
        /// <param name="c">The solution vector.</param>
        public override void TriangularSolve(TransposeOperation transA, int m, int n, T alpha,
            MatrixStructure structure, MatrixTriangle storageTriangle, MatrixDiagonal matrixDiagonal, 
            T[] a, int[] aRows, int[] aPointerB, int[] aPointerE, Array2D<T> b, Array2D<T> c)
        {
            // Solve each column individually
            for (int i = 0; i < n; ++i)
                TriangularSolve(transA, m, alpha, structure, storageTriangle, matrixDiagonal,
                    a, aRows, aPointerB, aPointerE, b.Column(i), c.Column(i));
        }

        /// <summary>
        /// Solves a sparse triangular matrix system for a given vector.
        /// </summary>
        /// <param name="transA">
        /// <see cref="Extreme.Mathematics.LinearAlgebra.TransposeOperation.None"/> to neither transpose nor conjugate the matrix <paramref name="a"/>,
        /// <see cref="Extreme.Mathematics.LinearAlgebra.TransposeOperation.Transpose"/> to use the transpose of matrix <paramref name="a"/>,
        /// <see cref="Extreme.Mathematics.LinearAlgebra.TransposeOperation.Conjugate"/> to use the conjugate of matrix <paramref name="a"/>, and
        /// <see cref="Extreme.Mathematics.LinearAlgebra.TransposeOperation.Transpose"/> to use the conjugate-transpose of matrix <paramref name="a"/>.
        /// </param>
        /// <param name="m">The number of rows in <paramref name="a"/>.</param>
        /// <param name="alpha">The multiplier for the solution vector.</param>
        /// <param name="structure">The structure of the matrix.</param>
        /// <param name="storageTriangle">The stored triangular portion of the matrix.</param>
        /// <param name="matrixDiagonal">The type of the diagonal elements.</param>
        /// <param name="a">The sparse-stored matrix values.</param>
        /// <param name="aRows">The sparse-stored row indices.</param>
        /// <param name="aPointerB">The pointer to the beginning of the first stored coefficient in a row.</param>
        /// <param name="aPointerE">The pointer to the beginning of the first stored coefficient after the end of a row.</param>
        /// <param name="x">The right-hand side vector.</param>
        /// <param name="y">The solution vector.</param>
        public override void TriangularSolve(TransposeOperation transA, int m, Complex<T> alpha, MatrixStructure structure,
            MatrixTriangle storageTriangle, MatrixDiagonal matrixDiagonal,
            Complex<T>[] a, int[] aRows, int[] aPointerB, int[] aPointerE,
            ArraySlice<Complex<T>> x, ArraySlice<Complex<T>> y)
        {
            // A registered provider handles the whole complex solve. Otherwise the managed solvers
            // below run in place on y.
            if (complexOperations != null)
                complexOperations.TriangularSolve(transA, m, alpha, structure, storageTriangle, matrixDiagonal,
                    a, aRows, aPointerB, aPointerE, x, y);
            else
            {
                var blas = CoreImplementations<Complex<T>>.LinearAlgebra;
                // The solve runs in place on y, so the right-hand side is copied into y unless x
                // and y are the same slice object with identical offset and stride.
                if (!Object.ReferenceEquals(x, y) || x.Offset != y.Offset || x.Stride != y.Stride)
                    blas.Copy(m, x, y);
                // Unlike the real overload, this test combines offset and stride in one condition,
                // and the else branch takes every strided or offset slice. The dispatch is
                // otherwise the same.
                if (y.Offset == 0 && y.Stride == 1)
                {
                    switch (storageTriangle)
                    {
                        case MatrixTriangle.Upper:
                            TriangularSolveSkipZerosGenericInPlace(transA, m, alpha, matrixDiagonal, a, aRows, aPointerB, aPointerE, y);
                            return;
                        default:
                            if (transA == TransposeOperation.None ||
                                transA == TransposeOperation.Conjugate)
                            {
                                if (matrixDiagonal == MatrixDiagonal.General)
                                    ForwardSubstituteLowerTriangularGenericInPlace(m, a, aRows, aPointerB, aPointerE, y.Values);
                                else
                                    ForwardSubstituteLowerTriangularUnitDiagonalGenericInPlace(m, a, aRows, aPointerB, aPointerE, y.Values);
                            }
                            else
                            {
                                if (matrixDiagonal == MatrixDiagonal.General)
                                    BackSubstituteTransposedLowerTriangularGenericInPlace(m, a, aRows, aPointerB, aPointerE, y.Values);
                                else
                                    BackSubstituteTransposedLowerTriangularUnitDiagonalGenericInPlace(m, a, aRows, aPointerB, aPointerE, y.Values);
                            }
                            return;
                    }
                }
                else
                {
                    switch (storageTriangle)
                    {
                        case MatrixTriangle.Upper:
                            TriangularSolveGenericInPlace(transA, m, alpha, matrixDiagonal, a, aRows, aPointerB, aPointerE, y);
                            return;
                        default:
                            TriangularSolveLowerGenericInPlace(transA, m, alpha, matrixDiagonal, a, aRows, aPointerB, aPointerE, y);
                            return;
                    }
                }
            }
        }

        /// <summary>
        /// Complex counterpart of the real upper solver for strided or offset slices, with the same
        /// assumption that the diagonal is the last stored element.
        /// </summary>
        private void TriangularSolveGenericInPlace(TransposeOperation transA, int m, Complex<T> alpha, MatrixDiagonal matrixDiagonal,
            Complex<T>[] a, int[] aRows, int[] aPointerB, int[] aPointerE, ArraySlice<Complex<T>> x)
        {
            if (transA == TransposeOperation.None ||
                transA == TransposeOperation.Conjugate)
            {
                for (int j = m - 1; j >= 0; j--)
                {
                    // Now solve for the solution vector
                    Complex<T> value = x[j];

                    // Solve for this value
                    int subARowIndex = aPointerE[j] - 1;
                    if (matrixDiagonal == MatrixDiagonal.General)
                    {
                        // The diagonal is the last stored element
                        value /= a[subARowIndex];
                    }
                    x[j] = value;

                    // Add y = y - ay
                    while (subARowIndex > aPointerB[j])
                    {
                        subARowIndex--;
                        int ii = aRows[subARowIndex];
                        x[ii] -= value*a[subARowIndex];
                    }
                }
            }
            else
            {
                for (int j = 0; j < m; j++)
                {
                    Complex<T> value = x[j];
                    // The diagonal sits at the end of the column. The loop starts just before it.
                    int jRowEnd = aPointerE[j] - 1;

                    for (int i = jRowEnd - 1; i >= aPointerB[j]; i--)
                    {
                        value -= x[aRows[i]] * a[i];
                    }

                    if (matrixDiagonal == MatrixDiagonal.General)
                    {
                        value /= a[jRowEnd];
                    }
                    x[j] = value;
                }
            }
        }

        /// <summary>
        /// Complex counterpart of the real lower solver. The diagonal is expected first in each
        /// column.
        /// </summary>
        private void TriangularSolveLowerGenericInPlace(TransposeOperation transA, int m, Complex<T> alpha, MatrixDiagonal matrixDiagonal,
            Complex<T>[] a, int[] aRows, int[] aPointerB, int[] aPointerE, ArraySlice<Complex<T>> x)
        {
            if (transA == TransposeOperation.None ||
                transA == TransposeOperation.Conjugate)
            {
                for (int j = 0; j < m; j++)
                {
                    Complex<T> value = x[j];
                    int subARowIndex = aPointerB[j];
                    if (matrixDiagonal == MatrixDiagonal.General)
                    {
                        // The diagonal is the first stored element
                        value /= a[subARowIndex++];
                        x[j] = value;
                    }

                    // Add y = y - ay
                    while (subARowIndex < aPointerE[j])
                    {
                        int ii = aRows[subARowIndex];
                        x[ii] -= value * a[subARowIndex];
                        subARowIndex++;
                    }
                }
            }
            else
            {
                // Assigned only in the General branch and used only there.
                Complex<T> diagonal = (Complex<T>)Operations<T>.Zero;
                for (int j = m - 1; j >= 0; j--)
                {
                    Complex<T> value = x[j];
                    int start = aPointerB[j];
                    if (matrixDiagonal == MatrixDiagonal.General)
                    {
                        diagonal = a[start++];
                    }

                    for (int i = start; i < aPointerE[j]; i++)
                    {
                        value -= x[aRows[i]] * a[i];
                    }

                    if (matrixDiagonal == MatrixDiagonal.General)
                    {
                        value /= diagonal;
                    }
                    x[j] = value;
                }
            }
        }

        /// <summary>
        /// Complex upper solver for contiguous, zero-offset slices. Zero right-hand side entries
        /// skip all work for their column.
        /// </summary>
        private void TriangularSolveSkipZerosGenericInPlace(TransposeOperation transA, int m, Complex<T> alpha, MatrixDiagonal matrixDiagonal,
            Complex<T>[] a, int[] aRows, int[] aPointerB, int[] aPointerE, ArraySlice<Complex<T>> x)
        {
            if (transA == TransposeOperation.None ||
                transA == TransposeOperation.Conjugate)
            {
                for (int j = m - 1; j >= 0; j--)
                {
                    int end = aPointerE[j];
                    Complex<T> value = x[j];
                    if (!Operations<Complex<T>>.IsZero(value))
                    {
                        if (matrixDiagonal == MatrixDiagonal.General)
                        {
                            // Compute quotient
                            x[j] /= a[--end];
                        }
                        value = x[j];

                        for (int i = aPointerB[j]; i < end; i++)
                        {
                            x[aRows[i]] -= value * a[i];
                        }
                    }
                }
            }
            else
            {
                for (int j = 0; j < m; j++)
                {
                    Complex<T> value = x[j];
                    int end = aPointerE[j];
                    int jRowEnd = end - 1;

                    for (int i = aPointerB[j]; i < jRowEnd; i++)
                    {
                        value -= x[aRows[i]] * a[i];
                    }

                    if (matrixDiagonal == MatrixDiagonal.General)
                    {
                        value /= a[jRowEnd];
                    }
                    x[j] = value;
                }
            }
        }

        /// <summary>
        /// Complex forward substitution on the raw array. It relies on the diagonal being the first
        /// stored element of each column.
        /// </summary>
        private void ForwardSubstituteLowerTriangularGenericInPlace(int m, Complex<T>[] a, int[] aRows, int[] aPointerB, int[] aPointerE, Complex<T>[] y)
        {
            // In this case we go forwards row by row.
            for (int j = 0; j < m; j++)
            {
                Complex<T> yValue = y[j];
                if (!Operations<Complex<T>>.IsZero(yValue))
                {
                    int end = aPointerE[j];
                    int i = aPointerB[j];

                    // The diagonal is the first stored element
                    y[j] = yValue = yValue / a[i++];

                    while (i < end)
                    {
                        y[aRows[i]] -= yValue * a[i];
                        i++;
                    }
                }
            }
        }

        /// <summary>
        /// Complex unit-diagonal forward substitution. No division, and all stored elements are
        /// applied as updates.
        /// </summary>
        private void ForwardSubstituteLowerTriangularUnitDiagonalGenericInPlace(int m, Complex<T>[] a, int[] aRows, int[] aPointerB, int[] aPointerE, Complex<T>[] y)
        {
            // In this case we go forwards row by row.
            for (int j = 0; j < m; j++)
            {
                Complex<T> yValue = y[j];
                if (!yValue.IsZero)
                {
                    int i = aPointerB[j];
                    while (i < aPointerE[j])
                    {
                        int aRowsIValue = aRows[i];
                        y[aRowsIValue] -= yValue * a[i];
                        i++;
                    }
                }
            }
        }

        /// <summary>
        /// Complex back substitution for the transpose of a lower stored triangle. The diagonal is
        /// read first and divided out last.
        /// </summary>
        private void BackSubstituteTransposedLowerTriangularGenericInPlace(int m, Complex<T>[] a, int[] aRows, int[] aPointerB, int[] aPointerE, Complex<T>[] y)
        {
            // In this case we go backwards row by row.
            for (int j = m - 1; j >= 0; j--)
            {
                // Now solve for the solution vector
                Complex<T> value = y[j];

                // The diagonal is the first stored element
                int subARowIndex = aPointerB[j];
                Complex<T> diagonal = a[subARowIndex++];

                for (int end = aPointerE[j]; subARowIndex < end; subARowIndex++)
                {
                    value -= y[aRows[subARowIndex]] * a[subARowIndex];
                }

                y[j] = value / diagonal;
            }
        }

        /// <summary>
        /// Complex unit-diagonal transposed back substitution. Stored elements are all treated as
        /// off-diagonal.
        /// </summary>
        private void BackSubstituteTransposedLowerTriangularUnitDiagonalGenericInPlace(int m, Complex<T>[] a, int[] aRows, int[] aPointerB, int[] aPointerE, Complex<T>[] y)
        {
            // In this case we go backwards row by row.
            for (int j = m - 1; j >= 0; j--)
            {
                // Now solve for the solution vector
                Complex<T> value = y[j];

                // Diagonal element is assumed unit
                for (int subARowIndex = aPointerB[j], end = aPointerE[j]; subARowIndex < end; subARowIndex++)
                {
                    value -= y[aRows[subARowIndex]] * a[subARowIndex];
                }

                y[j] = value;
            }
        }
        #endregion
    }
}
