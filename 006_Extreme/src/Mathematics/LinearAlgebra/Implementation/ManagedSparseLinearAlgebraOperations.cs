namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    using Extreme.Collections;
    using Extreme.Providers;

    /// <summary>
    /// Provides managed implementations of sparse linear algebra operations
    /// for <see cref="double"/>.
    /// </summary>
    public class ManagedSparseLinearAlgebraOperations : SparseLinearAlgebraOperations
    {
        #region Private fields

        /// <summary>
        /// Native sparse provider set by SetProvider. While it is null, every public operation runs
        /// the managed code in this class.
        /// </summary>
        private SparseLinearAlgebraOperations<double> nativeSparse;

        #endregion

        #region Public constructors

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="ManagedSparseLinearAlgebraOperations"/> class.
        /// </summary>
        public ManagedSparseLinearAlgebraOperations()
            : base()
        {
        }

        #endregion

        #region Provider properties

        /// <summary>
        /// Gets the name of the implementation.
        /// </summary>
        /// <value>The name of the implementation.</value>
        public override string Name
        {
            get { return "Managed implementation"; }
        }

        /// <summary>
        /// Gets the <see cref="Providers.Platform"/> that the
        /// operations object is optimized for.
        /// </summary>
        /// <value>A value of the <see cref="Providers.Platform"/>
        /// enumeration.</value>
        public override Extreme.Providers.Platform Platform
        {
            get 
            {
                // The platform reports Hybrid as soon as a native provider is attached, because
                // the public methods then forward their work to it.
                if (this.nativeSparse != null)
                    return Extreme.Providers.Platform.Hybrid;
                else
                    return Extreme.Providers.Platform.Managed;
            }
        }

        internal void SetProvider(CoreProvider<double> provider)
        {
            // A null provider is ignored, so an earlier native provider is kept rather than
            // cleared.
            if (provider != null)
                this.nativeSparse = provider.SparseLinearAlgebra;
        }

        #endregion

        #region Static methods

        #region Matrix-matrix multiplication

        /// <summary>
        /// Calculates the matrix C = alpha*op(A)*B + beta*C for sparse matrix
        /// A in CSR storage format.
        /// </summary>
        /// <param name="transA">Indicates whether A is to be transposed or
        /// not.</param>
        /// <param name="m">Total number of rows in C. If transA == false, m is
        /// the number of rows in sparse matrix A; if transA == true, m is the
        /// number of columns in A.</param>
        /// <param name="n">Number of columns in C.</param>
        /// <param name="k">Total number of columns in C. If transA == false, k
        /// is the number of columns in sparse matrix A; if transA == true, k
        /// is the number of rows in A.</param>
        /// <param name="alpha">Specifies the scalar alpha in the operation
        /// described above.</param>
        /// <param name="structure">Structure of the sparse matrix A (e.g. diagonal,
        /// triangular or general).</param>
        /// <param name="storedTriangle">Indicates whether the lower or the upper
        /// triangle of sparse matrix A is stored.</param>
        /// <param name="matrixDiagonal">Specifies whether sparse matrix 
        /// A has a unit diagonal.</param>
        /// <param name="a">Array which contains the non-zero entires of the
        /// sparse matrix in CSR storage format.</param>
        /// <param name="aRows">Array containing the row indices for the
        /// entries in <see cref="a"/>.</param>
        /// <param name="aPointerB">Array containing the start indices for the
        /// rows of <see cref="a"/>.</param>
        /// <param name="aPointerE">Array containing the end indices for the
        /// rows of <see cref="a"/>.</param>
        /// <param name="b">Matrix B in the operation described above.</param>
        /// <param name="beta">Specifies the scalar beta in the operation
        /// described above.</param>
        /// <param name="c">Matrix C in the operation described above.</param>
        public override void MultiplyAndAddInPlace(
            TransposeOperation transA,
            int m,
            int n,
            int k,
            double alpha,
            MatrixStructure structure,
            MatrixTriangle storedTriangle,
            MatrixDiagonal matrixDiagonal,
            double[] a,
            int[] aRows,
            int[] aPointerB,
            int[] aPointerE,
            Array2D<double> b,
            double beta,
            Array2D<double> c
        )
        {
            // Quick return
            if (m == 0 || n == 0 || (alpha == 0 && beta == 1))
                return;
            else if (nativeSparse != null)
            {
                // The native path receives the arguments unchanged, including beta, so it must do
                // the beta scaling of C itself.
                nativeSparse.MultiplyAndAddInPlace(transA, m, n, k, alpha,
                    structure, storedTriangle, matrixDiagonal, a, aRows,
                    aPointerB, aPointerE, b, beta, c);
                // Returning here matters: the managed fallback below would otherwise apply
                // alpha*op(A)*B to C a second time.
                return;
            }
            ManagedMultiplyAndAddInPlace(transA, m, n, k, alpha, 
                structure, storedTriangle, matrixDiagonal, a, aRows, aPointerB,
                aPointerE, b, beta, c);
        }

        /// <summary>
        /// Managed kernel for C = alpha*op(A)*B + beta*C with A in compressed column form. Column j
        /// of A holds its entries in a[aPointerB[j]] up to, but not including, a[aPointerE[j]], and
        /// the row index of a[p] is aRows[p]. C is scaled by beta first, and each
        /// structure-specific routine then only adds alpha*op(A)*B on top.
        /// </summary>
        internal static void ManagedMultiplyAndAddInPlace(
            TransposeOperation transA,
            int m,
            int n,
            int k,
            double alpha,
            MatrixStructure structure,
            MatrixTriangle storedTriangle,
            MatrixDiagonal matrixDiagonal,
            double[] a,
            int[] aRows,
            int[] aPointerB,
            int[] aPointerE,
            Array2D<double> b,
            double beta,
            Array2D<double> c
        )
        {
            // The argument checks run only on the managed path, because the public method forwards
            // before reaching this point.
            Contract.NotNull(a, "a");
            Contract.NotNull(aRows, "aRows");
            Contract.NotNull(aPointerB, "aPointerB");
            Contract.NotNull(aPointerE, "aPointerE");
            Contract.NotNull(b, "b");
            Contract.NotNull(c, "c");
            
            // Scale C by beta
            LinearAlgebraOperations<double> o =
                CoreImplementations<double>.LinearAlgebra;
            // C has m rows when A is not transposed and k rows when it is. Only that many leading
            // entries of each column of C are scaled. For example, with transA None, m = 5 and k =
            // 3, each column is scaled over 5 entries.
            int mulDimension = transA == TransposeOperation.None || transA == TransposeOperation.Conjugate 
                ? m : k;

            // Multiply by the scalar beta
            for (int j = 0; j < n; j++)
                o.MultiplyInPlace(mulDimension, beta, c.Column(j));

            // Quick return
            if (alpha == 0.0)
                return;

            // Each case below assumes that C already holds beta*C. The helper routines receive
            // beta but never use it again, so scaling a second time there would apply beta twice.
            switch (structure)
            {
                // For a diagonal A, only the first min(m, k) rows take part. For example, m = 4
                // and k = 6 gives diagLength 4.
                case MatrixStructure.Diagonal:
                    // Only the diagonal is processed
                    int diagLength = System.Math.Min(m, k);
                    // With a unit diagonal, the stored values are never read, and C gets alpha*B
                    // over the diagonal length in each column.
                    if (matrixDiagonal == MatrixDiagonal.UnitDiagonal)
                    {
                        // Unit diagonal is processed separately
                        for (int j = 0; j < n; j++)
                            o.MultiplyAndAddInPlace(diagLength, alpha, b.Column(j), c.Column(j));
                    }
                    else
                    {
                        // Row i of B is scaled by the diagonal entry of A at (i, i) and added
                        // to row i of C. A column with no stored diagonal entry contributes
                        // nothing.
                        for (int i = 0; i < diagLength; i++)
                        {
                            int d;
                            // TryFindIndex looks for row index i only within column i's range of
                            // aRows, which is aPointerE[i] - aPointerB[i] entries long, and
                            // returns its position in d.
                            if (IndexTools.TryFindIndex(aRows, aPointerB[i], aPointerE[i] - aPointerB[i], i, out d))
                                o.MultiplyAndAddInPlace(n, alpha * a[d], b.Row(i), c.Row(i));
                        }
                    }
                    return;
                // A general matrix reads every stored entry. No triangle or diagonal flag is
                // consulted.
                case MatrixStructure.General:
                    MultiplyGeneral(transA, m, n, k, alpha, a, aRows, aPointerB, aPointerE, b, beta, c);
                    return;
                case MatrixStructure.UpperTriangular:
                case MatrixStructure.LowerTriangular:
                    // Only the stored triangle decides which routine runs. The structure value
                    // merely selects the triangular branch.
                    if (storedTriangle == MatrixTriangle.LowerTriangle)
                        MultiplyLowerTriangular(transA, m, n, k, alpha, matrixDiagonal, a, aRows, aPointerB, aPointerE, b, beta, c);
                    else
                        MultiplyUpperTriangular(transA, m, n, k, alpha, matrixDiagonal, a, aRows, aPointerB, aPointerE, b, beta, c);
                    return;
                case MatrixStructure.Symmetric:
                case MatrixStructure.Hermitian:
                    // Symmetric and Hermitian matrices are handled identically here. Each stored
                    // off-diagonal entry is applied for both (i, j) and (j, i), with no
                    // conjugation.
                    if (storedTriangle == MatrixTriangle.LowerTriangle)
                        MultiplySymmetricLower(m, n, k, alpha, matrixDiagonal, a, aRows, aPointerB, aPointerE, b, beta, c);
                    else
                        MultiplySymmetricUpper(m, n, k, alpha, matrixDiagonal, a, aRows, aPointerB, aPointerE, b, beta, c);
                    return;
                default:
                    // Structures other than those listed are rejected rather than treated as
                    // general.
                    throw new System.NotSupportedException();
            }            
        }

        /// <summary>
        /// Adds alpha*op(A)*B to C for a general compressed column A, one row of B or C per stored
        /// entry. Each row update touches all n columns.
        /// </summary>
        private static void MultiplyGeneral(
            TransposeOperation transA,
            int m,
            int n,
            int k,
            double alpha,
            double[] a,
            int[] aRows,
            int[] aPointerB,
            int[] aPointerE,
            Array2D<double> b,
            double beta,
            Array2D<double> c)
        {
            // Entry (i, j) of A adds a[p]*alpha times row j of B into row i of C. Transposed, it
            // adds row i of B into row j of C. Conjugate is treated the same as no transpose in
            // this real routine.
            if (transA == TransposeOperation.None || transA == TransposeOperation.Conjugate)
                for (int j = 0; j < k; j++)
                    for (int p = aPointerB[j]; p < aPointerE[j]; p++)
                    {
                        int i = aRows[p];
                        LinearAlgebraOperations.MultiplyAndAddInPlace(n, a[p] * alpha, b.Row(j), c.Row(i));
                    }
            else
                for (int j = 0; j < k; j++)
                    for (int p = aPointerB[j]; p < aPointerE[j]; p++)
                    {
                        int i = aRows[p];
                        LinearAlgebraOperations.MultiplyAndAddInPlace(n, a[p] * alpha, b.Row(i), c.Row(j));
                    }
        }

        /// <summary>
        /// Adds alpha*op(A)*B for a stored lower triangle. Entries of each column are scanned from
        /// the start, and the scan stops at the first row index past the diagonal, so the code
        /// relies on row indices ascending within a column.
        /// </summary>
        private static void MultiplyLowerTriangular(
            TransposeOperation transA,
            int m,
            int n,
            int k,
            double alpha,
            MatrixDiagonal matrixDiagonal,
            double[] a,
            int[] aRows,
            int[] aPointerB,
            int[] aPointerE,
            Array2D<double> b,
            double beta,
            Array2D<double> c)
        {
            LinearAlgebraOperations<double> o = 
                CoreImplementations<double>.LinearAlgebra;
            if (transA == TransposeOperation.None || transA == TransposeOperation.Conjugate)
                if (matrixDiagonal == MatrixDiagonal.NonunitDiagonal)
                {
                    // Non-unit diagonal: entries with i <= j are used, so the stored diagonal is
                    // included.
                    for (int j = 0; j < k; j++)
                        for (int p = aPointerB[j]; p < aPointerE[j]; p++)
                        {
                            int i = aRows[p];
                            if (i > j)
                                break;
                            else
                                o.MultiplyAndAddInPlace(n, a[p] * alpha,
                                    b.Row(j), c.Row(i));
                        }
                }
                else
                {
                    // Unit diagonal: the scan stops at i >= j, so a stored diagonal value is
                    // ignored, and the implicit 1 is added below as alpha times row j of B.
                    for (int j = 0; j < k; j++)
                    {
                        for (int p = aPointerB[j]; p < aPointerE[j]; p++)
                        {
                            int i = aRows[p];
                            if (i >= j)
                                break;
                            else
                                o.MultiplyAndAddInPlace(n, a[p] * alpha,
                                    b.Row(j), c.Row(i));
                        }
                        // This adds the unit diagonal term once per column j. It must stay outside
                        // the entry loop, or it would be repeated for every entry.
                        o.MultiplyAndAddInPlace(n, alpha, b.Row(j), c.Row(j));
                    }
                }
            else
                if (matrixDiagonal == MatrixDiagonal.NonunitDiagonal)
                {
                    // The transposed variant uses the same entry selection and swaps the roles of
                    // rows i and j between B and C.
                    for (int j = 0; j < k; j++)
                        for (int p = aPointerB[j]; p < aPointerE[j]; p++)
                        {
                            int i = aRows[p];
                            if (i > j)
                                break;
                            else
                                o.MultiplyAndAddInPlace(n, a[p] * alpha,
                                    b.Row(i), c.Row(j));
                        }
                }
                else
                {
                    // The transposed unit-diagonal variant behaves like the one above:
                    // off-diagonal entries first, then the implicit 1 on the diagonal.
                    for (int j = 0; j < k; j++)
                    {
                        for (int p = aPointerB[j]; p < aPointerE[j]; p++)
                        {
                            int i = aRows[p];
                            if (i >= j)
                                break;
                            else
                                o.MultiplyAndAddInPlace(n, a[p] * alpha,
                                    b.Row(i), c.Row(j));
                        }
                        o.MultiplyAndAddInPlace(n, alpha, b.Row(j), c.Row(j));
                    }
                }
        }

        /// <summary>
        /// Adds alpha*op(A)*B for a stored upper triangle. Each column is scanned from its last
        /// entry backwards and stops at the first row index below the diagonal, so row indices are
        /// assumed ascending within a column.
        /// </summary>
        private static void MultiplyUpperTriangular(
            TransposeOperation transA,
            int m,
            int n,
            int k,
            double alpha,
            MatrixDiagonal matrixDiagonal,
            double[] a,
            int[] aRows,
            int[] aPointerB,
            int[] aPointerE,
            Array2D<double> b,
            double beta,
            Array2D<double> c
            )
        {
            LinearAlgebraOperations<double> o = 
                CoreImplementations<double>.LinearAlgebra;
            if (transA == TransposeOperation.None || transA == TransposeOperation.Conjugate)
                if (matrixDiagonal == MatrixDiagonal.NonunitDiagonal)
                {
                    // Non-unit diagonal: entries with i >= j are used, including the stored
                    // diagonal.
                    for (int j = 0; j < k; j++)
                        for (int p = aPointerE[j] - 1; p >= aPointerB[j]; p--)
                        {
                            int i = aRows[p];
                            if (i < j)
                                break;
                            else
                                o.MultiplyAndAddInPlace(n, a[p] * alpha,
                                    b.Row(j), c.Row(i));
                        }
                }
                else
                {
                    // Unit diagonal: the scan stops at i <= j, so any stored diagonal is skipped,
                    // and the unit term is added explicitly after the scan.
                    for (int j = 0; j < k; j++)
                    {
                        for (int p = aPointerE[j] - 1; p >= aPointerB[j]; p--)
                        {
                            int i = aRows[p];
                            if (i <= j)
                                break;
                            else
                                o.MultiplyAndAddInPlace(n, a[p] * alpha,
                                    b.Row(j), c.Row(i));
                        }
                        o.MultiplyAndAddInPlace(n, alpha, b.Row(j), c.Row(j));
                    }
                }
            else
                if (matrixDiagonal == MatrixDiagonal.NonunitDiagonal)
                {
                    // The transposed variant uses the same entry selection with B and C rows
                    // swapped.
                    for (int j = 0; j < k; j++)
                        for (int p = aPointerE[j] - 1; p >= aPointerB[j]; p--)
                        {
                            int i = aRows[p];
                            if (i < j)
                                break;
                            else
                                o.MultiplyAndAddInPlace(n, a[p] * alpha,
                                    b.Row(i), c.Row(j));
                        }
                }
                else
                {
                    // The transposed unit-diagonal variant has the same structure as the
                    // unit-diagonal case above.
                    for (int j = 0; j < k; j++)
                    {
                        for (int p = aPointerE[j] - 1; p >= aPointerB[j]; p--)
                        {
                            int i = aRows[p];
                            if (i <= j)
                                break;
                            else
                                o.MultiplyAndAddInPlace(n, a[p] * alpha,
                                    b.Row(i), c.Row(j));
                        }
                        o.MultiplyAndAddInPlace(n, alpha, b.Row(j), c.Row(j));
                    }
                }
        }

        /// <summary>
        /// Symmetric product from the lower-triangle scan (i &lt;= j). Each off-diagonal entry
        /// stands for both A(i, j) and A(j, i), so it is applied in both directions. The diagonal
        /// entry is applied once.
        /// </summary>
        private static void MultiplySymmetricLower(
            int m,
            int n,
            int k,
            double alpha,
            MatrixDiagonal matrixDiagonal,
            double[] a,
            int[] aRows,
            int[] aPointerB,
            int[] aPointerE,
            Array2D<double> b,
            double beta,
            Array2D<double> c
            )
        {
            LinearAlgebraOperations<double> o = 
                CoreImplementations<double>.LinearAlgebra;
            if (matrixDiagonal == MatrixDiagonal.NonunitDiagonal)
            {
                for (int j = 0; j < k; j++)
                    for (int p = aPointerB[j]; p < aPointerE[j]; p++)
                    {
                        int i = aRows[p];
                        if (i > j)
                            break;
                        else
                        {
                            o.MultiplyAndAddInPlace(n, a[p] * alpha,
                                b.Row(j), c.Row(i));
                            // The i < j guard keeps a stored diagonal entry from being added
                            // twice.
                            if (i < j)
                                o.MultiplyAndAddInPlace(n, a[p] * alpha,
                                    b.Row(i), c.Row(j));
                        }
                    }
            }
            else
            {
                // Unit diagonal: only strictly off-diagonal entries are read, each applied twice,
                // and the implicit 1 is added once per column.
                for (int j = 0; j < k; j++)
                {
                    for (int p = aPointerB[j]; p < aPointerE[j]; p++)
                    {
                        int i = aRows[p];
                        if (i >= j)
                            break;
                        else
                        {
                            o.MultiplyAndAddInPlace(n, a[p] * alpha,
                                b.Row(j), c.Row(i));
                            o.MultiplyAndAddInPlace(n, a[p] * alpha,
                                b.Row(i), c.Row(j));
                        }
                    }
                    o.MultiplyAndAddInPlace(n, alpha, b.Row(j), c.Row(j));
                }
            }
        }

        /// <summary>
        /// Symmetric product from the upper-triangle scan (i &gt;= j), scanning each column
        /// backwards from its end. Off-diagonal entries are applied in both directions, and the
        /// diagonal once.
        /// </summary>
        private static void MultiplySymmetricUpper(
            int m,
            int n,
            int k,
            double alpha,
            MatrixDiagonal matrixDiagonal,
            double[] a,
            int[] aRows,
            int[] aPointerB,
            int[] aPointerE,
            Array2D<double> b,
            double beta,
            Array2D<double> c
            )
        {
            LinearAlgebraOperations<double> o = 
                CoreImplementations<double>.LinearAlgebra;
            if (matrixDiagonal == MatrixDiagonal.NonunitDiagonal)
            {
                for (int j = 0; j < k; j++)
                    for (int p = aPointerE[j] - 1; p >= aPointerB[j]; p--)
                    {
                        int i = aRows[p];
                        if (i < j)
                            break;
                        else
                        {
                            o.MultiplyAndAddInPlace(n, a[p] * alpha,
                                b.Row(j), c.Row(i));
                            // The i > j guard keeps the diagonal from being counted twice.
                            if (i > j)
                                o.MultiplyAndAddInPlace(n, a[p] * alpha,
                                    b.Row(i), c.Row(j));
                        }
                    }
            }
            else
            {
                // Unit diagonal: strictly off-diagonal entries are applied twice, and the implicit
                // unit diagonal once per column.
                for (int j = 0; j < k; j++)
                {
                    for (int p = aPointerE[j] - 1; p >= aPointerB[j]; p--)
                    {
                        int i = aRows[p];
                        if (i <= j)
                            break;
                        else
                        {
                            o.MultiplyAndAddInPlace(n, a[p] * alpha,
                                b.Row(j), c.Row(i));
                            o.MultiplyAndAddInPlace(n, a[p] * alpha,
                                b.Row(i), c.Row(j));
                        }
                    }
                    o.MultiplyAndAddInPlace(n, alpha, b.Row(j), c.Row(j));
                }
            }
        }

        #endregion

        #region Matrix-vector multiplication

        /// <summary>
        /// Multiplies the matrix A and the vector x, and adds the product 
        /// to the vector y.
        /// </summary>
        /// <param name="transA">Indicates whether A is to be transposed.</param>
        /// <param name="m">Total number of rows in y. This equals the number
        /// of rows of the matrix A, unless A is transposed, in which case
        /// the rows of A^T must be counted.</param>
        /// <param name="k">Total number of columns in y. This equals the number
        /// of columns of the matrix A, unless A is transposed, in which case
        /// the columns of A^T must be counted.</param>
        /// <param name="alpha">A scalar that is multiplied with A and x.</param>
        /// <param name="structure">Structure of the sparse matrix A (e.g. 
        /// diagonal, triangular or general).</param>
        /// <param name="storedTriangle">Indicates whether the lower or the 
        /// upper triangle of sparse matrix A is stored.</param>
        /// <param name="matrixDiagonal">Specifies whether sparse matrix 
        /// A has a unit diagonal.</param>
        /// <param name="a">Array containing the non-zero entries of the 
        /// sparse matrix A.</param>
        /// <param name="aRows">Array containing the row indices for the
        /// entries in <see cref="a"/>.</param>
        /// <param name="aPointerB">Array containing the start indices for the
        /// rows of <see cref="a"/>.</param>
        /// <param name="aPointerE">Array containing the end indices for the
        /// rows of <see cref="a"/>.</param>
        /// <param name="x">Vector that is multiplied by A.</param>
        /// <param name="beta">A scalar that is multiplied with y before the
        /// addition is performed.</param>
        /// <param name="y">Vector that receives the product M*x, the sum
        /// alpha*M*x and beta*y, respectively.</param>
        public override void MultiplyAndAddInPlace(
            TransposeOperation transA,
            int m,
            int k,
            double alpha,
            MatrixStructure structure,
            MatrixTriangle storedTriangle,
            MatrixDiagonal matrixDiagonal,
            double[] a,
            int[] aRows,
            int[] aPointerB,
            int[] aPointerE,
            ArraySlice<double> x,
            double beta,
            ArraySlice<double> y)
        {
            // Unlike the matrix overload, the null checks here run before the native forwarding,
            // so null arguments are rejected on both paths.
            Contract.NotNull(a, "a");
            Contract.NotNull(aRows, "aRows");
            Contract.NotNull(aPointerB, "aPointerB");
            Contract.NotNull(aPointerE, "aPointerE");
            Contract.NotNull(x, "x");
            Contract.NotNull(y, "y");

            // In this overload, the native provider is called before the quick-return tests, so it
            // also sees the m == 0 and alpha == 0 cases.
            if (nativeSparse != null)
            {
                nativeSparse.MultiplyAndAddInPlace(transA, m, k, alpha,
                    structure, storedTriangle, matrixDiagonal,
                    a, aRows, aPointerB, aPointerE, x, beta, y);
                return;
            }

            // Quick return
            if (m == 0 || k == 0 || (alpha == 0.0 && beta == 1.0))
                return;

            // Multiply by alpha = 0 => clear
            if (alpha == 0.0)
            {
                // y has m entries, or k when A is transposed.
                int ny = transA == TransposeOperation.None || transA == TransposeOperation.Conjugate ? m : k;
                // Multiply by beta = 0 => reset 
                if (beta == 0.0)
                {
                    // With alpha = 0 and beta = 0, y is set to zero rather than multiplied by 0,
                    // so NaN or infinity already in y does not survive.
                    VectorOperations.SetValue(ny, 0.0, y);
                } 
                // Otherwise, scale
                else if (beta != 1.0) 
                {
                    // With alpha = 0, only the beta scaling remains to be done. The beta == 1 case
                    // already returned above.
                    VectorOperations.Scale(ny, beta, y);
                }
                
                return;
            }

            // Process different matrix structures
            switch (structure)
            {
                case MatrixStructure.Diagonal:
                    // All entries of y (m, or k when A is transposed) are scaled by beta,
                    // although a diagonal A only adds to the first min(m, k).
                    VectorOperations.Scale(transA == TransposeOperation.None || transA == TransposeOperation.Conjugate
                        ? m : k, beta, y);
                    // With a unit diagonal, no stored values are read, and y gets alpha*x over k
                    // entries.
                    if (matrixDiagonal == MatrixDiagonal.UnitDiagonal)
                        VectorOperations.AddScaled(k, y, alpha, x);
                    else
                        MultiplyDiagonal(m, k, alpha, a, aRows, aPointerB, aPointerE, x, y);
                    break;
                case MatrixStructure.General:
                    // The helpers from here on scale y by beta themselves, so y is not scaled
                    // before the call.
                    MultiplyGeneral(transA, m, k, alpha, a, aRows, aPointerB, aPointerE, x, beta, y);
                    break;
                case MatrixStructure.UpperTriangular:
                case MatrixStructure.LowerTriangular:
                    if (storedTriangle == MatrixTriangle.LowerTriangle)
                        MultiplyLowerTriangular(transA, m, k, alpha, matrixDiagonal, a, aRows, aPointerB, aPointerE, x, beta, y);
                    else
                        MultiplyUpperTriangular(transA, m, k, alpha, matrixDiagonal, a, aRows, aPointerB, aPointerE, x, beta, y);
                    break;
                case MatrixStructure.Symmetric:
                case MatrixStructure.Hermitian:
                    if (storedTriangle == MatrixTriangle.LowerTriangle)
                        MultiplySymmetricLower(m, k, alpha, matrixDiagonal, a, aRows, aPointerB, aPointerE, x, beta, y);
                    else
                        this.MultiplySymmetricUpper(m, k, alpha, matrixDiagonal, a, aRows, aPointerB, aPointerE, x, beta, y);
                    break;
                default:
                    throw new System.NotSupportedException();
            }
        }

        /// <summary>
        /// y = beta*y + alpha*op(A)*x for a general compressed column A. The non-transposed form
        /// scatters each column into y. The transposed form gathers a dot product per column.
        /// </summary>
        private void MultiplyGeneral(
            TransposeOperation transA,
            int m,
            int k,
            double alpha,
            double[] a,
            int[] aRows,
            int[] aPointerB,
            int[] aPointerE,
            ArraySlice<double> x,
            double beta,
            ArraySlice<double> y)
        {
            if (transA == TransposeOperation.None || transA == TransposeOperation.Conjugate)
            {
                #region Scale y by beta
                // Scale y by beta
                if (beta == 0.0)
                {
                    // Zeroing instead of multiplying by 0 discards any NaN or infinity held in y.
                    for (int i = 0; i < m; i++)
                        y[i] = 0.0;
                }
                else if (beta != 1.0)
                {
                    for (int i = 0; i < m; i++)
                        y[i] *= beta;
                }

                #endregion

                if (alpha == 0.0)
                    return;

                // Multiply A*y
                for (int j = 0; j < k; j++)
                {
                    // alpha*x[j] is computed once per column and reused for every stored entry of
                    // that column.
                    double temp = alpha * x[j];

                    for (int p = aPointerB[j]; p < aPointerE[j]; p++)
                    {
                        int i = aRows[p];
                        y[i] += a[p] * temp;
                    }
                }
            }
            else
            {
                // Multiply A'*y
                if (alpha == 0.0)
                {
                    // This branch cannot be reached from the public method, which already returned
                    // for alpha = 0.
                    for (int i = 0; i < k; i++)
                        y[i] *= beta;
                    return;
                }
                // Transposed: y[i] receives the dot product of column i of A with x. Each y[i] is
                // written once, so beta is applied here and not in a separate pass.
                for (int i = 0; i < k; i++)
                {
                    double temp = 0.0;

                    for (int p = aPointerB[i]; p < aPointerE[i]; p++)
                    {
                        int j = aRows[p];
                        temp += a[p] * x[j];
                    }
                    y[i] = beta * y[i] + alpha * temp;
                }
            }
        }

        /// <summary>
        /// y = beta*y + alpha*op(A)*x for a stored lower triangle, using the same entry selection
        /// as the matrix version. Row indices are assumed ascending within a column.
        /// </summary>
        private void MultiplyLowerTriangular(
            TransposeOperation transA,
            int m,
            int k,
            double alpha,
            MatrixDiagonal matrixDiagonal,
            double[] a,
            int[] aRows,
            int[] aPointerB,
            int[] aPointerE,
            ArraySlice<double> x,
            double beta,
            ArraySlice<double> y
        )
        {
            // Scale y by beta
            if (beta == 0.0)
            {
                // y is cleared or scaled over m entries before any product term is added.
                for (int i = 0; i < m; i++)
                    y[i] = 0.0;
            }
            else if (beta != 1.0)
            {
                for (int i = 0; i < m; i++)
                    y[i] *= beta;
            }
            
            if (alpha == 0.0)
                return;

            if (transA == TransposeOperation.None || transA == TransposeOperation.Conjugate)
            {
                if (matrixDiagonal == MatrixDiagonal.NonunitDiagonal)
                {
                    // Non-unit diagonal: entries with i <= j are used, including the stored
                    // diagonal.
                    for (int j = 0; j < k; j++)
                        for (int p = aPointerB[j]; p < aPointerE[j]; p++)
                        {
                            int i = aRows[p];
                            if (i > j)
                                break;
                            else
                                y[i] += a[p] * alpha * x[j];
                        }
                }
                else
                {
                    // Unit diagonal: stored diagonal values are skipped and replaced by
                    // alpha*x[j].
                    for (int j = 0; j < k; j++)
                    {
                        for (int p = aPointerB[j]; p < aPointerE[j]; p++)
                        {
                            int i = aRows[p];
                            if (i >= j)
                                break;
                            else
                                y[i] += a[p] * alpha * x[j];
                        }
                        y[j] += alpha * x[j];
                    }
                }
            }
            else
            {
                if (matrixDiagonal == MatrixDiagonal.NonunitDiagonal)
                {
                    // Transposed: the same entries are used with x and y indices swapped, so y[j]
                    // accumulates the entries of column j.
                    for (int j = 0; j < k; j++)
                        for (int p = aPointerB[j]; p < aPointerE[j]; p++)
                        {
                            int i = aRows[p];
                            if (i > j)
                                break;
                            else
                                y[j] += a[p] * alpha * x[i];
                        }
                }
                else
                {
                    // Transposed unit diagonal: off-diagonal entries are gathered into y[j], then
                    // the implicit 1 is added.
                    for (int j = 0; j < k; j++)
                    {
                        for (int p = aPointerB[j]; p < aPointerE[j]; p++)
                        {
                            int i = aRows[p];
                            if (i >= j)
                                break;
                            else
                                y[j] += a[p] * alpha * x[i];
                        }
                        y[j] += alpha * x[j];
                    }
                }
            }
        }

        /// <summary>
        /// y = beta*y + alpha*op(A)*x for a stored upper triangle. Columns are scanned backwards
        /// until the row index falls below the diagonal.
        /// </summary>
        private void MultiplyUpperTriangular(
            TransposeOperation transA,
            int m,
            int k,
            double alpha,
            MatrixDiagonal matrixDiagonal,
            double[] a,
            int[] aRows,
            int[] aPointerB,
            int[] aPointerE,
            ArraySlice<double> x,
            double beta,
            ArraySlice<double> y
        )
        {
            // Scale y by beta
            if (beta == 0.0)
            {
                // y is cleared or scaled before accumulation. There is no alpha == 0 early exit in
                // this routine.
                for (int i = 0; i < m; i++)
                    y[i] = 0.0;
            }
            else if (beta != 1.0)
            {
                for (int i = 0; i < m; i++)
                    y[i] *= beta;
            }

            if (transA == TransposeOperation.None || transA == TransposeOperation.Conjugate)
            {
                if (matrixDiagonal == MatrixDiagonal.NonunitDiagonal)
                {
                    // Non-unit diagonal: entries with i >= j are used.
                    for (int j = 0; j < k; j++)
                        for (int p = aPointerE[j] - 1; p >= aPointerB[j]; p--)
                        {
                            int i = aRows[p];
                            if (i < j)
                                break;
                            else
                                y[i] += a[p] * alpha * x[j];
                        }
                }
                else
                {
                    // Unit diagonal: the diagonal is not read from storage and is added as
                    // alpha*x[j].
                    for (int j = 0; j < k; j++)
                    {
                        for (int p = aPointerE[j] - 1; p >= aPointerB[j]; p--)
                        {
                            int i = aRows[p];
                            if (i <= j)
                                break;
                            else
                                y[i] += a[p] * alpha * x[j];
                        }
                        y[j] += alpha * x[j];
                    }
                }
            }
            else
            {
                if (matrixDiagonal == MatrixDiagonal.NonunitDiagonal)
                {
                    // Transposed: the same entry selection, gathered into y[j].
                    for (int j = 0; j < k; j++)
                        for (int p = aPointerE[j] - 1; p >= aPointerB[j]; p--)
                        {
                            int i = aRows[p];
                            if (i < j)
                                break;
                            else
                                y[j] += a[p] * alpha * x[i];
                        }
                }
                else
                {
                    // Transposed unit diagonal: off-diagonal entries are gathered into y[j], then
                    // the implicit 1 is added.
                    for (int j = 0; j < k; j++)
                    {
                        for (int p = aPointerE[j] - 1; p >= aPointerB[j]; p--)
                        {
                            int i = aRows[p];
                            if (i <= j)
                                break;
                            else
                                y[j] += a[p] * alpha * x[i];
                        }
                        y[j] += alpha * x[j];
                    }
                }
            }
        }

        // Diagonal matrix with diag(A) <> 1.0
        private void MultiplyDiagonal(
            int m,
            int k,
            double alpha,
            double[] a,
            int[] aRows,
            int[] aPointerB,
            int[] aPointerE,
            ArraySlice<double> x,
            ArraySlice<double> y
        )
        {
            // Adds alpha*A(i, i)*x[i] for the first k entries. A column with no stored diagonal
            // entry leaves y[i] at its beta-scaled value. The caller has already applied beta.
            for (int i = 0; i < k; i++)
            {
                int p;
                // The search covers only column i's range of aRows and looks for row i.
                if (IndexTools.TryFindIndex(aRows, aPointerB[i], aPointerE[i] - aPointerB[i],
                    i, out p))
                    y[i] += alpha * a[p] * x[i];
            }
        }

        /// <summary>
        /// Symmetric y = beta*y + alpha*A*x from the lower-triangle scan. Off-diagonal entries
        /// update both y[i] and y[j].
        /// </summary>
        private void MultiplySymmetricLower(
            int m,
            int k,
            double alpha,
            MatrixDiagonal matrixDiagonal,
            double[] a,
            int[] aRows,
            int[] aPointerB,
            int[] aPointerE,
            ArraySlice<double> x,
            double beta,
            ArraySlice<double> y
        )
        {
            // Scale y by beta
            if (beta == 0.0)
            {
                // Scaling happens once here. The symmetric loops below only add to y.
                for (int i = 0; i < m; i++)
                    y[i] = 0.0;
            }
            else if (beta != 1.0)
            {
                for (int i = 0; i < m; i++)
                    y[i] *= beta;
            }

            if (matrixDiagonal == MatrixDiagonal.NonunitDiagonal)
            {
                // Entries with i <= j are used. A stored diagonal is applied once because of the i
                // < j guard.
                for (int j = 0; j < k; j++)
                    for (int p = aPointerB[j]; p < aPointerE[j]; p++)
                    {
                        int i = aRows[p];
                        if (i > j)
                            break;
                        else
                        {
                            y[i] += a[p] * alpha * x[j];
                            // The i < j guard keeps the diagonal from being added twice.
                            if (i < j)
                                y[j] += a[p] * alpha * x[i];
                        }
                    }
            }
            else
            {
                // Unit diagonal: strictly off-diagonal entries are applied in both directions, and
                // alpha*x[j] is added for the diagonal.
                for (int j = 0; j < k; j++)
                {
                    for (int p = aPointerB[j]; p < aPointerE[j]; p++)
                    {
                        int i = aRows[p];
                        if (i >= j)
                            break;
                        else
                        {
                            y[i] += a[p] * alpha * x[j];
                            y[j] += a[p] * alpha * x[i];
                        }
                    }
                    y[j] += alpha * x[j];
                }
            }
        }

        /// <summary>
        /// Symmetric y = beta*y + alpha*A*x from the upper-triangle scan, reading each column
        /// backwards.
        /// </summary>
        private void MultiplySymmetricUpper(
            int m,
            int k,
            double alpha,
            MatrixDiagonal matrixDiagonal,
            double[] a,
            int[] aRows,
            int[] aPointerB,
            int[] aPointerE,
            ArraySlice<double> x,
            double beta,
            ArraySlice<double> y
        )
        {
            // Scale y by beta
            if (beta == 0.0)
            {
                // Scaling happens once here, before the symmetric accumulation.
                for (int i = 0; i < m; i++)
                    y[i] = 0.0;
            }
            else if (beta != 1.0)
            {
                for (int i = 0; i < m; i++)
                    y[i] *= beta;
            }

            if (matrixDiagonal == MatrixDiagonal.NonunitDiagonal)
            {
                // Entries with i >= j are used. The stored diagonal is applied once.
                for (int j = 0; j < k; j++)
                    for (int p = aPointerE[j] - 1; p >= aPointerB[j]; p--)
                    {
                        int i = aRows[p];
                        if (i < j)
                            break;
                        else
                        {
                            y[i] += a[p] * alpha * x[j];
                            // The i > j guard prevents a double diagonal contribution.
                            if (i > j)
                                y[j] += a[p] * alpha * x[i];
                        }
                    }
            }
            else
            {
                // Unit diagonal: off-diagonal entries are applied twice, and the implicit diagonal
                // once per column.
                for (int j = 0; j < k; j++)
                {
                    for (int p = aPointerE[j] - 1; p >= aPointerB[j]; p--)
                    {
                        int i = aRows[p];
                        if (i <= j)
                            break;
                        else
                        {
                            y[i] += a[p] * alpha * x[j];
                            y[j] += a[p] * alpha * x[i];
                        }
                    }
                    y[j] += alpha * x[j];
                }
            }
        }

        #endregion

        #region Solving sparse triangular systems

        #region Matrix solvers

        /// <summary>
        /// Solves the matrix equation alpha*op(A)*X = B or X*op(A) = B where
        /// A is a triangular sparse matrix.
        /// </summary>
        /// <param name="transA">Indicates whether A is to be transposed or
        /// not.</param>
        /// <param name="m">Total number of rows in X and B.</param>
        /// <param name="n">Number of columns in X and B.</param>
        /// <param name="alpha">Specifies the scalar alpha in the operation
        /// described above.</param>
        /// <param name="structure">Structure of the sparse matrix A (e.g. diagonal,
        /// triangular or general).</param>
        /// <param name="storedTriangle">Indicates whether the lower or the upper
        /// triangle of sparse matrix A is stored.</param>
        /// <param name="matrixDiagonal">Specifies whether sparse matrix 
        /// A has a unit diagonal.</param>
        /// <param name="a">Array which contains the non-zero entires of the
        /// sparse matrix in CSR storage format.</param>
        /// <param name="aRows">Array containing the row indices for the
        /// entries in <see cref="a"/>.</param>
        /// <param name="aPointerB">Array containing the start indices for the
        /// rows of <see cref="a"/>.</param>
        /// <param name="aPointerE">Array containing the end indices for the
        /// rows of <see cref="a"/>.</param>
        /// <param name="b">Matrix B in the operation described above.</param>
        /// <param name="c">Array which will receive the solution matrix X.
        /// </param>
        public override void TriangularSolve(
            TransposeOperation transA,
            int m,
            int n,
            double alpha,
            MatrixStructure structure,
            MatrixTriangle storedTriangle,
            MatrixDiagonal matrixDiagonal,
            double[] a,
            int[] aRows,
            int[] aPointerB,
            int[] aPointerE,
            Array2D<double> b,
            Array2D<double> c)
        {
            // Each column of B is solved independently into the matching column of C with the
            // vector solver. The vector solver decides whether to use the native provider, once
            // per column.
            for (int j = 0; j < n; j++)
                TriangularSolve(transA, m, alpha, structure, storedTriangle, matrixDiagonal,
                    a, aRows, aPointerB, aPointerE, b.Column(j), c.Column(j));
        }        
        
        #endregion

        #region Vector solvers

        /// <summary>
        /// Solves the equation alpha*op(A)*x = b, where x and b are column
        /// vectors, A is a sparse triangular matrix.
        /// </summary>
        /// <param name="transA">Specifies whether A is to be transposed.</param>
        /// <param name="m">Number of elements in vectors x and b.</param>
        /// <param name="alpha">Specifies the scalar alpha in the operation
        /// described above.</param>
        /// <param name="structure">Structure of the sparse matrix A (e.g. diagonal,
        /// triangular or general).</param>
        /// <param name="storedTriangle">Indicates whether the lower or the upper
        /// triangle of sparse matrix A is stored.</param>
        /// <param name="matrixDiagonal">Specifies whether sparse matrix 
        /// A has a unit diagonal.</param>
        /// <param name="a">Array which contains the non-zero entires of the
        /// sparse matrix in CSR storage format.</param>
        /// <param name="aRows">Array containing the row indices for the
        /// entries in <see cref="a"/>.</param>
        /// <param name="aPointerB">Array containing the start indices for the
        /// rows of <see cref="a"/>.</param>
        /// <param name="aPointerE">Array containing the end indices for the
        /// rows of <see cref="a"/>.</param>
        /// <param name="x">The array that contains the vector b in the
        /// operation described above.</param>
        /// <param name="y">The array that receives the solution x to the
        /// operation described above.</param>
        public override void TriangularSolve(
            TransposeOperation transA,
            int m,
            double alpha,
            MatrixStructure structure,
            MatrixTriangle storedTriangle,
            MatrixDiagonal matrixDiagonal,
            double[] a,
            int[] aRows,
            int[] aPointerB,
            int[] aPointerE,
            ArraySlice<double> x,
            ArraySlice<double> y
        )
        {
            // The native solver receives x and y as given. The copy and alpha scaling below happen
            // only on the managed path.
            if (nativeSparse != null)
            {
                nativeSparse.TriangularSolve(transA, m, alpha, structure, storedTriangle, 
                    matrixDiagonal, a, aRows, aPointerB, aPointerE, x, y);
                return;
            }
            // For alpha = 0, y is set to zero without reading A or x.
            if (alpha == 0.0)
            {
                VectorOperations.SetValue(m, 0.0, y);
                return;
            }

            // The system is solved in place in y. y first receives x, then alpha*x, so the solve
            // runs on the scaled right-hand side.
            if (x != y)
                LinearAlgebraOperations.Copy(m, x, y);
            if (alpha != 1)
                LinearAlgebraOperations.MultiplyInPlace(m, alpha, y);

            // When y starts at offset 0 with stride 1, its backing array is y itself, and the
            // plain-array solvers can index it directly. Other layouts go through the slice-based
            // solvers.
            if (y.Offset == 0 && y.Stride == 1)
            {
                if (storedTriangle == MatrixTriangle.LowerTriangle)
                {
                    // Conjugate is treated as no transpose in this real solver.
                    if (transA == TransposeOperation.None || transA == TransposeOperation.Conjugate)
                        if (matrixDiagonal == MatrixDiagonal.NonunitDiagonal)
                            SolveLower(m, a, aRows, aPointerB, aPointerE, y.Values);
                        else
                            SolveLowerUnit(m, a, aRows, aPointerB, aPointerE, y.Values);
                    else
                        if (matrixDiagonal == MatrixDiagonal.NonunitDiagonal)
                            SolveLowerTransposed(m, a, aRows, aPointerB, aPointerE, y.Values);
                        else
                            SolveLowerTransposedUnit(m, a, aRows, aPointerB, aPointerE, y.Values);
                }
                else // Upper triangular
                {
                    // For the upper triangle, the array solvers take the diagonal as the first
                    // entry of each column.
                    if (transA == TransposeOperation.None || transA == TransposeOperation.Conjugate)
                        if (matrixDiagonal == MatrixDiagonal.NonunitDiagonal)
                            SolveUpper(m, a, aRows, aPointerB, aPointerE, y.Values);
                        else
                            SolveUpperUnit(m, a, aRows, aPointerB, aPointerE, y.Values);
                    else
                        if (matrixDiagonal == MatrixDiagonal.NonunitDiagonal)
                            SolveUpperTransposed(m, a, aRows, aPointerB, aPointerE, y.Values);
                        else
                            SolveUpperTransposedUnit(m, a, aRows, aPointerB, aPointerE, y.Values);
                }
            }
            else
            {
                // The slice-based solvers use the same diagonal position rules as the array
                // solvers: the last entry of a column for lower, the first for upper.
                if (storedTriangle == MatrixTriangle.LowerTriangle)
                {
                    SolveLowerTriangular(transA, m, matrixDiagonal, a, aRows, aPointerB, aPointerE, y);
                }
                else
                {
                    SolveUpperTriangular(transA, m, matrixDiagonal, a, aRows, aPointerB, aPointerE, y);
                }
            }
        }

        #region Lower triangular solvers

        /// <summary>
        /// In-place triangular solve on a strided slice. For the lower triangle, the diagonal of
        /// column j is taken to be the last stored entry, a[aPointerE[j] - 1].
        /// </summary>
        private static void SolveLowerTriangular(
            TransposeOperation transA,
            int m,
            MatrixDiagonal matrixDiagonal,
            double[] a,
            int[] aRows,
            int[] aPointerB,
            int[] aPointerE,
            ArraySlice<double> y
        )
        {
            if (transA == TransposeOperation.None || transA == TransposeOperation.Conjugate)
            {
                // Non-transposed: columns run from last to first. Each solved y[j] is scaled into
                // the entries that precede the diagonal in column j.
                for (int j = m - 1; j >= 0; j--)
                {
                    double temp = y[j];
                    int p = aPointerE[j] - 1;
                    // With a unit diagonal, y[j] is already final, and only its updates are
                    // propagated.
                    if (matrixDiagonal == MatrixDiagonal.NonunitDiagonal)
                        temp = y[j] = temp / a[p];

                    // The pre-decrement stops at aPointerB[j], so the diagonal entry itself is
                    // never used as an update.
                    while (p > aPointerB[j])
                    {
                        p--;
                        y[aRows[p]] -= temp * a[p];
                    }
                }
            }
            else
            {
                // Transposed: columns run from first to last. Each y[j] subtracts the dot product
                // of column j's off-diagonal entries with y.
                for (int j = 0; j < m; j++)
                {
                    double temp = y[j];
                    int p = aPointerE[j] - 1;

                    // p just before start (lower) index of diagonal element
                    for (int q = p - 1; q >= aPointerB[j]; q--)
                    {
                        // q starts one before the diagonal entry, so the diagonal never enters the
                        // dot product.
                        temp -= y[aRows[q]] * a[q];
                    }

                    // Solve for the pivotal variable
                    if (matrixDiagonal == MatrixDiagonal.NonunitDiagonal)
                        temp /= a[p];

                    y[j] = temp;
                }
            }
        }

        /// <summary>
        /// In-place upper-triangular solve on a strided slice. The diagonal of column j is taken to
        /// be the first stored entry, a[aPointerB[j]].
        /// </summary>
        private static void SolveUpperTriangular(
            TransposeOperation transA,
            int m,
            MatrixDiagonal matrixDiagonal,
            double[] a,
            int[] aRows,
            int[] aPointerB,
            int[] aPointerE,
            ArraySlice<double> y
        )
        {
            // Non-transposed: columns run from first to last, each solved y[j] being propagated
            // through the entries after the diagonal.
            if (transA == TransposeOperation.None || transA == TransposeOperation.Conjugate)
            {
                for (int j = 0; j < m; j++)
                {
                    double temp = y[j];
                    int p = aPointerB[j];

                    // p++ steps past the diagonal, so the update loop only touches the entries
                    // after it.
                    if (matrixDiagonal == MatrixDiagonal.NonunitDiagonal)
                        temp = y[j] = temp / a[p++];

                    while (p < aPointerE[j])
                    {
                        y[aRows[p]] -= temp * a[p];
                        p++;
                    }
                }
            }
            else
            {
                // dhat holds the current column's diagonal. It is read only when the diagonal is
                // non-unit, and it is reloaded for every column.
                double dhat = 0.0;

                // Transposed: columns run from last to first, gathering the entries of column j
                // against y.
                for (int j = m - 1; j >= 0; j--)
                {
                    double temp = y[j];
                    int p = aPointerB[j];

                    // Save diagonal elements, if processed
                    if (matrixDiagonal == MatrixDiagonal.NonunitDiagonal)
                        dhat = a[p++];

                    // Process non-diagonal elements
                    for (int q = p; q < aPointerE[j]; q++)
                    {
                        // With a unit diagonal, p was not advanced, so the loop also reads the
                        // first stored entry of the column.
                        temp -= y[aRows[q]] * a[q];
                    }

                    // Solve for the pivotal variable
                    if (matrixDiagonal == MatrixDiagonal.NonunitDiagonal)
                        temp /= dhat;

                    y[j] = temp;
                }
            }
        }
        
        // m x m lower triangular with unit diagonal
        private static void SolveLowerUnit(
            int m,
            double[] a,
            int[] aRows,
            int[] aPointerB,
            int[] aPointerE,
            double[] y
        )
        {
            // Backward substitution
            for (int j = m - 1; j >= 0; j--)
            {
                // Unit-diagonal lower solve on a contiguous array. Every entry of column j from
                // aPointerB[j] up to aPointerE[j] is used as an update term.
                int p = aPointerE[j];
                double temp = y[j];

                // Add update terms
                if (temp != 0.0)
                {
                    // A zero y[j] is skipped, since each of its update terms would be zero.
                    for (int q = aPointerB[j]; q < p; q++)
                        y[aRows[q]] -= temp * a[q];
                }
            }
        }

        // m x m lower triangular with scalable diagonal
        private static void SolveLower(
            int m,
            double[] a,
            int[] aRows,
            int[] aPointerB,
            int[] aPointerE,
            double[] y
        )
        {
            // Backward substitution
            for (int j = m - 1; j >= 0; j--)
            {
                // Non-unit lower solve on a contiguous array. The diagonal is the last entry of
                // the column, and the --p below also excludes it from the update loop.
                int p = aPointerE[j];
                double temp = y[j];

                // Only process non-zero x-elements
                if (temp != 0.0)
                {
                    // Solve for the pivotal variable
                    y[j] = temp = temp / a[--p];

                    // Add update terms
                    for (int q = aPointerB[j]; q < p; q++)
                        y[aRows[q]] -= temp * a[q];
                }
            }
        }

        // Without option for unit diagonal
        private static void SolveLowerTransposed(
            int m,
            double[] a,
            int[] aRows,
            int[] aPointerB,
            int[] aPointerE,
            double[] y
        )
        {
            // Forward substitution
            for (int j = 0; j < m; j++)
            {
                // Transposed lower solve with a non-unit diagonal. The last entry of column j is
                // the divisor, and the earlier entries are gathered against y.
                double temp = y[j];
                int p = aPointerE[j] - 1;

                // p just before start (lower) index of diagonal element
                for (int q = aPointerB[j]; q < p; q++)
                    temp -= y[aRows[q]] * a[q];

                // There is no zero test here, so a stored zero on the diagonal produces infinity
                // or NaN rather than an exception.
                y[j] = temp / a[p];
            }
        }

        // With unit diagonal
        private static void SolveLowerTransposedUnit(
            int m,
            double[] a,
            int[] aRows,
            int[] aPointerB,
            int[] aPointerE,
            double[] y
        )
        {
            // Forward substitution
            for (int j = 0; j < m; j++)
            {
                // Transposed lower solve with a unit diagonal. The last stored entry of the column
                // is excluded from the sum and not divided by.
                double temp = y[j];
                int p = aPointerE[j] - 1;

                // p just before start (lower) index of diagonal element
                for (int q = aPointerB[j]; q < p; q++)
                    temp -= y[aRows[q]] * a[q];
                y[j] = temp;
            }
        }

        #endregion

        #region Upper triangular solvers

        // m x m upper triangular with scalable diagonal
        private static void SolveUpper(
            int m,
            double[] a,
            int[] aRows,
            int[] aPointerB,
            int[] aPointerE,
            double[] y
        )
        {
            // Forward substitution
            for (int j = 0; j < m; j++)
            {
                // Upper solve on a contiguous array. The first entry of column j is the diagonal,
                // and a zero y[j] is skipped because it would stay zero.
                double temp = y[j];
                if (temp != 0.0)
                {
                    int p = aPointerE[j];
                    int p1 = aPointerB[j];
                    // Solve for the pivotal variable
                    y[j] = temp = temp / a[p1++];

                    // Add update terms
                    for (; p1 < p; p1++)
                        y[aRows[p1]] -= temp * a[p1];
                }
            }
        }

        // m x m upper triangular with unit diagonal
        private static void SolveUpperUnit(
            int m,
            double[] a,
            int[] aRows,
            int[] aPointerB,
            int[] aPointerE,
            double[] y
        )
        {
            // Forward substitution
            for (int j = 0; j < m; j++)
            {
                // Unit-diagonal upper solve. Every stored entry of column j, including the first,
                // is used as an update term.
                double temp = y[j];
                // Add update terms
                if (temp != 0.0)
                {
                    int p = aPointerE[j];
                    for (int p1 = aPointerB[j]; p1 < p; p1++)
                        y[aRows[p1]] -= temp * a[p1];
                }
            }
        }

        // m x m upper triangular with scalable diagonal, transposed
        private static void SolveUpperTransposed(
            int m,
            double[] a,
            int[] aRows,
            int[] aPointerB,
            int[] aPointerE,
            double[] y
        )
        {
            // Backward substitution
            for (int j = m - 1; j >= 0; j--)
            {
                // Transposed upper solve with a non-unit diagonal. The first entry is the divisor
                // d, and the rest are gathered against y.
                double temp = y[j];
                int p1 = aPointerB[j];

                // Solve for the pivotal variable
                double d = a[p1++];

                // Add update terms
                int pe = aPointerE[j];
                for (; p1 < pe; p1++)
                    temp -= y[aRows[p1]] * a[p1];

                // For example, with d = 2, y[j] = 7 and one off-diagonal term 3*y[r] where y[r] =
                // 1, the result is (7 - 3) / 2 = 2.
                y[j] = temp / d;
            }
        }

        // m x m upper triangular with unit diagonal, transposed
        private static void SolveUpperTransposedUnit(
            int m,
            double[] a,
            int[] aRows,
            int[] aPointerB,
            int[] aPointerE,
            double[] y
        )
        {
            // Backward substitution
            for (int j = m - 1; j >= 0; j--)
            {
                // Transposed unit-diagonal upper solve. All stored entries of column j enter the
                // sum, and no division follows.
                double temp = y[j];
                int pb = aPointerB[j];
                int pe = aPointerE[j];

                // Add update terms
                for (int p1 = pb; p1 < pe; p1++)
                    temp -= y[aRows[p1]] * a[p1];

                y[j] = temp;
            }
        }

        #endregion

        #endregion

        #endregion

        #region Complex methods

        #region Matrix-matrix multiplication

        /// <summary>
        /// Calculates the matrix C = alpha*op(A)*B + beta*C for a sparse
        /// matrix A in CSR storage format.
        /// </summary>
        /// <param name="transA">Indicates whether A is to be transposed or
        /// not.</param>
        /// <param name="m">Total number of rows in C. If transA == false, m is
        /// the number of rows in the sparse matrix A; if transA == true, m is
        /// the number of columns in A.</param>
        /// <param name="n">Number of columns in C.</param>
        /// <param name="k">Total number of columns in C. If transA == false, k
        /// is the number of columns in the sparse matrix A; if transA == true,
        /// k is the number of rows in A.</param>
        /// <param name="alpha">Specifies the scalar alpha in the operation
        /// described above.</param>
        /// <param name="structure">Structure of the sparse matrix A (e.g. diagonal,
        /// triangular or general).</param>
        /// <param name="storedTriangle">Indicates whether the lower or the upper
        /// triangle of sparse matrix A is stored.</param>
        /// <param name="matrixDiagonal">Specifies whether sparse matrix 
        /// A has a unit diagonal.</param>
        /// <param name="a">Array containing the non-zero entries of the sparse
        /// matrix A.</param>
        /// <param name="aRows">Array containing the row indices for the
        /// entries in <see cref="a"/>.</param>
        /// <param name="aPointerB">Array containing the start indices for the
        /// rows of <see cref="a"/>.</param>
        /// <param name="aPointerE">Array containing the end indices for the
        /// rows of <see cref="a"/>.</param>
        /// <param name="b">Matrix B in the operation described above.</param>
        /// <param name="beta">Specifies the scalar beta in the operation
        /// described above.</param>
        /// <param name="c">Matrix C in the operation described above.</param>
        public override void MultiplyAndAddInPlace(
            TransposeOperation transA,
            int m,
            int n,
            int k,
            Complex<double> alpha,
            MatrixStructure structure,
            MatrixTriangle storedTriangle,
            MatrixDiagonal matrixDiagonal,
            Complex<double>[] a,
            int[] aRows,
            int[] aPointerB,
            int[] aPointerE,
            Array2D<Complex<double>> b,
            Complex<double> beta,
            Array2D<Complex<double>> c
        )
        {
            // Quick return
            if (m == 0 || n == 0 || (alpha == 0 && beta == 1))
                return;
            else if (nativeSparse != null)
            {
                // As in the real overload, forwarding happens after the quick return, and the
                // native call is responsible for the beta scaling of C.
                nativeSparse.MultiplyAndAddInPlace(transA, m, n, k, alpha,
                    structure, storedTriangle, matrixDiagonal, a, aRows,
                    aPointerB, aPointerE, b, beta, c);
                return;
            }
            else
            {
                ManagedMultiplyAndAddInPlace(transA, m, n, k, alpha,
                    structure, storedTriangle, matrixDiagonal, a, aRows, aPointerB,
                    aPointerE, b, beta, c);
            }
        }

        /// <summary>
        /// Complex counterpart of the real managed kernel. C is scaled by beta first, and the
        /// structure routines only add alpha*op(A)*B.
        /// </summary>
        internal static void ManagedMultiplyAndAddInPlace(
            TransposeOperation transA,
            int m,
            int n,
            int k,
            Complex<double> alpha,
            MatrixStructure structure,
            MatrixTriangle storedTriangle,
            MatrixDiagonal matrixDiagonal,
            Complex<double>[] a,
            int[] aRows,
            int[] aPointerB,
            int[] aPointerE,
            Array2D<Complex<double>> b,
            Complex<double> beta,
            Array2D<Complex<double>> c
        )
        {
            Contract.NotNull(a, "a");
            Contract.NotNull(aRows, "aRows");
            Contract.NotNull(aPointerB, "aPointerB");
            Contract.NotNull(aPointerE, "aPointerE");
            Contract.NotNull(b, "b");
            Contract.NotNull(c, "c");

            // Scale C by beta
            LinearAlgebraOperations<double> o =
                CoreImplementations<double>.LinearAlgebra;
            // As in the real version, m rows of C are scaled without a transpose and k rows with
            // one.
            int mulDimension = transA == TransposeOperation.None || transA == TransposeOperation.Conjugate
                ? m : k;

            // Multiply by the scalar beta
            for (int j = 0; j < n; j++)
                o.MultiplyInPlace(mulDimension, beta, c.Column(j));

            // Quick return
            if (alpha == 0.0)
                return;

            switch (structure)
            {
                // For a diagonal A, only min(m, k) rows take part. A column with no stored
                // diagonal entry contributes nothing.
                case MatrixStructure.Diagonal:
                    // Only the diagonal is processed
                    int diagLength = System.Math.Min(m, k);
                    if (matrixDiagonal == MatrixDiagonal.UnitDiagonal)
                    {
                        // Unit diagonal is processed separately
                        for (int j = 0; j < n; j++)
                            o.MultiplyAndAddInPlace(diagLength, alpha, b.Column(j), c.Column(j));
                    }
                    else
                    {
                        for (int i = 0; i < diagLength; i++)
                        {
                            int d;
                            // The search covers only column i's row indices and looks for row i.
                            if (IndexTools.TryFindIndex(aRows, aPointerB[i], aPointerE[i] - aPointerB[i], i, out d))
                                o.MultiplyAndAddInPlace(n, alpha * a[d], b.Row(i), c.Row(i));
                        }
                    }
                    return;
                case MatrixStructure.General:
                    MultiplyGeneral(transA, m, n, k, alpha, a, aRows, aPointerB, aPointerE, b, beta, c);
                    return;
                case MatrixStructure.UpperTriangular:
                case MatrixStructure.LowerTriangular:
                    if (storedTriangle == MatrixTriangle.LowerTriangle)
                        MultiplyLowerTriangular(transA, m, n, k, alpha, matrixDiagonal, a, aRows, aPointerB, aPointerE, b, beta, c);
                    else
                        MultiplyUpperTriangular(transA, m, n, k, alpha, matrixDiagonal, a, aRows, aPointerB, aPointerE, b, beta, c);
                    return;
                case MatrixStructure.Symmetric:
                case MatrixStructure.Hermitian:
                    if (storedTriangle == MatrixTriangle.LowerTriangle)
                        MultiplySymmetricLower(m, n, k, alpha, matrixDiagonal, a, aRows, aPointerB, aPointerE, b, beta, c);
                    else
                        MultiplySymmetricUpper(m, n, k, alpha, matrixDiagonal, a, aRows, aPointerB, aPointerE, b, beta, c);
                    return;
                default:
                    throw new System.NotSupportedException();
            }
        }

        /// <summary>
        /// Complex general product. Conjugate follows the non-transposed branch, and no conjugation
        /// is applied to the entries of A.
        /// </summary>
        private static void MultiplyGeneral(
            TransposeOperation transA,
            int m,
            int n,
            int k,
            Complex<double> alpha,
            Complex<double>[] a,
            int[] aRows,
            int[] aPointerB,
            int[] aPointerE,
            Array2D<Complex<double>> b,
            Complex<double> beta,
            Array2D<Complex<double>> c)
        {
            LinearAlgebraOperations<double> o =
                CoreImplementations<double>.LinearAlgebra;
            // Entry (i, j) adds row j of B into row i of C. In the transposed branch, the rows are
            // swapped.
            if (transA == TransposeOperation.None || transA == TransposeOperation.Conjugate)
                for (int j = 0; j < k; j++)
                    for (int p = aPointerB[j]; p < aPointerE[j]; p++)
                    {
                        int i = aRows[p];
                        o.MultiplyAndAddInPlace(n, a[p] * alpha, b.Row(j), c.Row(i));
                    }
            else
                for (int j = 0; j < k; j++)
                    for (int p = aPointerB[j]; p < aPointerE[j]; p++)
                    {
                        int i = aRows[p];
                        o.MultiplyAndAddInPlace(n, a[p] * alpha, b.Row(i), c.Row(j));
                    }
        }

        /// <summary>
        /// Complex lower-triangle product. The scan stops at the first row index past the diagonal,
        /// so row indices are assumed ascending within a column.
        /// </summary>
        private static void MultiplyLowerTriangular(
            TransposeOperation transA,
            int m,
            int n,
            int k,
            Complex<double> alpha,
            MatrixDiagonal matrixDiagonal,
            Complex<double>[] a,
            int[] aRows,
            int[] aPointerB,
            int[] aPointerE,
            Array2D<Complex<double>> b,
            Complex<double> beta,
            Array2D<Complex<double>> c)
        {
            LinearAlgebraOperations<double> o =
                CoreImplementations<double>.LinearAlgebra;
            if (transA == TransposeOperation.None || transA == TransposeOperation.Conjugate)
                if (matrixDiagonal == MatrixDiagonal.NonunitDiagonal)
                {
                    for (int j = 0; j < k; j++)
                        for (int p = aPointerB[j]; p < aPointerE[j]; p++)
                        {
                            int i = aRows[p];
                            if (i > j)
                                break;
                            else
                                o.MultiplyAndAddInPlace(n, a[p] * alpha,
                                    b.Row(j), c.Row(i));
                        }
                }
                else
                {
                    // Unit diagonal: stored diagonal values are skipped, and alpha times row j of
                    // B is added once per column.
                    for (int j = 0; j < k; j++)
                    {
                        for (int p = aPointerB[j]; p < aPointerE[j]; p++)
                        {
                            int i = aRows[p];
                            if (i >= j)
                                break;
                            else
                                o.MultiplyAndAddInPlace(n, a[p] * alpha,
                                    b.Row(j), c.Row(i));
                        }
                        o.MultiplyAndAddInPlace(n, alpha, b.Row(j), c.Row(j));
                    }
                }
            else
                if (matrixDiagonal == MatrixDiagonal.NonunitDiagonal)
                {
                    for (int j = 0; j < k; j++)
                        for (int p = aPointerB[j]; p < aPointerE[j]; p++)
                        {
                            int i = aRows[p];
                            if (i > j)
                                break;
                            else
                                o.MultiplyAndAddInPlace(n, a[p] * alpha,
                                    b.Row(i), c.Row(j));
                        }
                }
                else
                {
                    for (int j = 0; j < k; j++)
                    {
                        for (int p = aPointerB[j]; p < aPointerE[j]; p++)
                        {
                            int i = aRows[p];
                            if (i >= j)
                                break;
                            else
                                o.MultiplyAndAddInPlace(n, a[p] * alpha,
                                    b.Row(i), c.Row(j));
                        }
                        o.MultiplyAndAddInPlace(n, alpha, b.Row(j), c.Row(j));
                    }
                }
        }

        /// <summary>
        /// Complex upper-triangle product, scanning each column backwards until the row index falls
        /// below the diagonal.
        /// </summary>
        private static void MultiplyUpperTriangular(
            TransposeOperation transA,
            int m,
            int n,
            int k,
            Complex<double> alpha,
            MatrixDiagonal matrixDiagonal,
            Complex<double>[] a,
            int[] aRows,
            int[] aPointerB,
            int[] aPointerE,
            Array2D<Complex<double>> b,
            Complex<double> beta,
            Array2D<Complex<double>> c
            )
        {
            LinearAlgebraOperations<double> o =
                CoreImplementations<double>.LinearAlgebra;
            if (transA == TransposeOperation.None || transA == TransposeOperation.Conjugate)
                if (matrixDiagonal == MatrixDiagonal.NonunitDiagonal)
                {
                    for (int j = 0; j < k; j++)
                        for (int p = aPointerE[j] - 1; p >= aPointerB[j]; p--)
                        {
                            int i = aRows[p];
                            if (i < j)
                                break;
                            else
                                o.MultiplyAndAddInPlace(n, a[p] * alpha,
                                    b.Row(j), c.Row(i));
                        }
                }
                else
                {
                    // Unit diagonal: the diagonal is excluded from the scan and added explicitly
                    // after it.
                    for (int j = 0; j < k; j++)
                    {
                        for (int p = aPointerE[j] - 1; p >= aPointerB[j]; p--)
                        {
                            int i = aRows[p];
                            if (i <= j)
                                break;
                            else
                                o.MultiplyAndAddInPlace(n, a[p] * alpha,
                                    b.Row(j), c.Row(i));
                        }
                        o.MultiplyAndAddInPlace(n, alpha, b.Row(j), c.Row(j));
                    }
                }
            else
                if (matrixDiagonal == MatrixDiagonal.NonunitDiagonal)
                {
                    for (int j = 0; j < k; j++)
                        for (int p = aPointerE[j] - 1; p >= aPointerB[j]; p--)
                        {
                            int i = aRows[p];
                            if (i < j)
                                break;
                            else
                                o.MultiplyAndAddInPlace(n, a[p] * alpha,
                                    b.Row(i), c.Row(j));
                        }
                }
                else
                {
                    for (int j = 0; j < k; j++)
                    {
                        for (int p = aPointerE[j] - 1; p >= aPointerB[j]; p--)
                        {
                            int i = aRows[p];
                            if (i <= j)
                                break;
                            else
                                o.MultiplyAndAddInPlace(n, a[p] * alpha,
                                    b.Row(i), c.Row(j));
                        }
                        o.MultiplyAndAddInPlace(n, alpha, b.Row(j), c.Row(j));
                    }
                }
        }

        /// <summary>
        /// Complex symmetric or Hermitian product from the lower triangle. Off-diagonal entries are
        /// applied in both directions without conjugation.
        /// </summary>
        private static void MultiplySymmetricLower(
            int m,
            int n,
            int k,
            Complex<double> alpha,
            MatrixDiagonal matrixDiagonal,
            Complex<double>[] a,
            int[] aRows,
            int[] aPointerB,
            int[] aPointerE,
            Array2D<Complex<double>> b,
            Complex<double> beta,
            Array2D<Complex<double>> c
            )
        {
            LinearAlgebraOperations<double> o =
                CoreImplementations<double>.LinearAlgebra;
            if (matrixDiagonal == MatrixDiagonal.NonunitDiagonal)
            {
                for (int j = 0; j < k; j++)
                    for (int p = aPointerB[j]; p < aPointerE[j]; p++)
                    {
                        int i = aRows[p];
                        if (i > j)
                            break;
                        else
                        {
                            o.MultiplyAndAddInPlace(n, a[p] * alpha,
                                b.Row(j), c.Row(i));
                            // The i < j guard keeps the diagonal from being applied twice.
                            if (i < j)
                                o.MultiplyAndAddInPlace(n, a[p] * alpha,
                                    b.Row(i), c.Row(j));
                        }
                    }
            }
            else
            {
                for (int j = 0; j < k; j++)
                {
                    for (int p = aPointerB[j]; p < aPointerE[j]; p++)
                    {
                        int i = aRows[p];
                        if (i >= j)
                            break;
                        else
                        {
                            o.MultiplyAndAddInPlace(n, a[p] * alpha,
                                b.Row(j), c.Row(i));
                            o.MultiplyAndAddInPlace(n, a[p] * alpha,
                                b.Row(i), c.Row(j));
                        }
                    }
                    o.MultiplyAndAddInPlace(n, alpha, b.Row(j), c.Row(j));
                }
            }
        }

        /// <summary>
        /// Complex symmetric or Hermitian product from the upper triangle, scanning each column
        /// backwards.
        /// </summary>
        private static void MultiplySymmetricUpper(
            int m,
            int n,
            int k,
            Complex<double> alpha,
            MatrixDiagonal matrixDiagonal,
            Complex<double>[] a,
            int[] aRows,
            int[] aPointerB,
            int[] aPointerE,
            Array2D<Complex<double>> b,
            Complex<double> beta,
            Array2D<Complex<double>> c
            )
        {
            LinearAlgebraOperations<double> o =
                CoreImplementations<double>.LinearAlgebra;
            if (matrixDiagonal == MatrixDiagonal.NonunitDiagonal)
            {
                for (int j = 0; j < k; j++)
                    for (int p = aPointerE[j] - 1; p >= aPointerB[j]; p--)
                    {
                        int i = aRows[p];
                        if (i < j)
                            break;
                        else
                        {
                            o.MultiplyAndAddInPlace(n, a[p] * alpha,
                                b.Row(j), c.Row(i));
                            // The i > j guard keeps the diagonal from being applied twice.
                            if (i > j)
                                o.MultiplyAndAddInPlace(n, a[p] * alpha,
                                    b.Row(i), c.Row(j));
                        }
                    }
            }
            else
            {
                for (int j = 0; j < k; j++)
                {
                    for (int p = aPointerE[j] - 1; p >= aPointerB[j]; p--)
                    {
                        int i = aRows[p];
                        if (i <= j)
                            break;
                        else
                        {
                            o.MultiplyAndAddInPlace(n, a[p] * alpha,
                                b.Row(j), c.Row(i));
                            o.MultiplyAndAddInPlace(n, a[p] * alpha,
                                b.Row(i), c.Row(j));
                        }
                    }
                    o.MultiplyAndAddInPlace(n, alpha, b.Row(j), c.Row(j));
                }
            }
        }

        #endregion

        #region Matrix-vector multiplication

        /// <summary>
        /// Multiplies the sparse matrix A and the vector x, and adds the 
        /// product to the vector y.
        /// </summary>
        /// <param name="transA">Indicates whether A is to be transposed.</param>
        /// <param name="m">Total number of rows in y. This equals the number
        /// of rows of the matrix A, unless A is transposed, in which case
        /// the rows of A^T must be counted.</param>
        /// <param name="k">Total number of columns in y. This equals the number
        /// of columns of the matrix A, unless A is transposed, in which case
        /// the columns of A^T must be counted.</param>
        /// <param name="alpha">A scalar that is multiplied with A and x.</param>
        /// <param name="structure">Structure of the sparse matrix A (e.g. 
        /// diagonal, triangular or general).</param>
        /// <param name="storedTriangle">Indicates whether the lower or the 
        /// upper triangle of sparse matrix A is stored.</param>
        /// <param name="matrixDiagonal">Specifies whether sparse matrix 
        /// A has a unit diagonal.</param>
        /// <param name="a">Array containing the non-zero entries of the 
        /// sparse matrix A.</param>
        /// <param name="aRows">Array containing the row indices for the
        /// entries in <see cref="a"/>.</param>
        /// <param name="aPointerB">Array containing the start indices for the
        /// rows of <see cref="a"/>.</param>
        /// <param name="aPointerE">Array containing the end indices for the
        /// rows of <see cref="a"/>.</param>
        /// <param name="x">Vector that is multiplied by A.</param>
        /// <param name="beta">A scalar that is multiplied with y before the
        /// addition is performed.</param>
        /// <param name="y">Vector that receives the product M*x, the sum
        /// alpha*M*x and beta*y, respectively.</param>
        public override void MultiplyAndAddInPlace(
            TransposeOperation transA,
            int m,
            int k,
            Complex<double> alpha,
            MatrixStructure structure,
            MatrixTriangle storedTriangle,
            MatrixDiagonal matrixDiagonal,
            Complex<double>[] a,
            int[] aRows,
            int[] aPointerB,
            int[] aPointerE,
            ArraySlice<Complex<double>> x,
            Complex<double> beta,
            ArraySlice<Complex<double>> y)
        {
            Contract.NotNull(a, "a");
            Contract.NotNull(aRows, "aRows");
            Contract.NotNull(aPointerB, "aPointerB");
            Contract.NotNull(aPointerE, "aPointerE");
            Contract.NotNull(x, "x");
            Contract.NotNull(y, "y");

            // As in the real overload, forwarding happens after the null checks and before the
            // quick returns.
            if (nativeSparse != null)
            {
                nativeSparse.MultiplyAndAddInPlace(transA, m, k, alpha,
                    structure, storedTriangle, matrixDiagonal,
                    a, aRows, aPointerB, aPointerE, x, beta, y);
                return;
            }

            // Quick return
            if (m == 0 || k == 0 || (alpha == 0.0 && beta == 1.0))
                return;

            // Multiply by alpha = 0 => clear
            if (alpha == 0.0)
            {
                // Multiply by beta = 0 => reset 
                if (beta == 0.0)
                {
                    // Setting y to zero rather than scaling it by zero discards any NaN held in y.
                    for (int i = 0; i < m; i++)
                        y[i] = 0.0;
                }
                    // Otherwise, scale
                else if (beta != 1.0)
                {
                    for (int i = 0; i < m; i++)
                        y[i] *= beta;
                }

                return;
            }

            // Process different matrix structures
            switch (structure)
            {
                case MatrixStructure.Diagonal:
                    if (matrixDiagonal == MatrixDiagonal.UnitDiagonal)
                    {
                        // With a unit diagonal, beta and alpha are folded into one pass over the
                        // first k entries.
                        for (int i = 0; i < k; i++)
                            y[i] = beta * y[i] + alpha * x[i];
                    }
                    else
                    {
                        for (int i = 0; i < k; i++)
                        {
                            // Each y[i] is scaled by beta before the diagonal term is added, so
                            // entries without a stored diagonal still receive beta*y[i].
                            y[i] = beta * y[i];
                            int p;
                            if (IndexTools.TryFindIndex(aRows, aPointerB[i], aPointerE[i] - aPointerB[i],
                                i, out p))
                                y[i] += alpha * a[p] * x[i];
                        }
                    }
                    break;
                case MatrixStructure.General:
                    MultiplyGeneral(transA, m, k, alpha, a, aRows, aPointerB, aPointerE, x, beta, y);
                    break;
                case MatrixStructure.UpperTriangular:
                case MatrixStructure.LowerTriangular:
                    if (storedTriangle == MatrixTriangle.LowerTriangle)
                        MultiplyLowerTriangular(transA, m, k, alpha, matrixDiagonal, a, aRows, aPointerB, aPointerE, x, beta, y);
                    else
                        MultiplyUpperTriangular(transA, m, k, alpha, matrixDiagonal, a, aRows, aPointerB, aPointerE, x, beta, y);
                    break;
                case MatrixStructure.Symmetric:
                case MatrixStructure.Hermitian:
                    if (storedTriangle == MatrixTriangle.LowerTriangle)
                        MultiplySymmetricLower(m, k, alpha, matrixDiagonal, a, aRows, aPointerB, aPointerE, x, beta, y);
                    else
                        this.MultiplySymmetricUpper(m, k, alpha, matrixDiagonal, a, aRows, aPointerB, aPointerE, x, beta, y);
                    break;
                default:
                    throw new System.NotSupportedException();
            }
        }

        /// <summary>
        /// Complex general matrix-vector product: scatter for no transpose or Conjugate, gather per
        /// column otherwise. No conjugation is applied.
        /// </summary>
        private void MultiplyGeneral(
            TransposeOperation transA,
            int m,
            int k,
            Complex<double> alpha,
            Complex<double>[] a,
            int[] aRows,
            int[] aPointerB,
            int[] aPointerE,
            ArraySlice<Complex<double>> x,
            Complex<double> beta,
            ArraySlice<Complex<double>> y)
        {
            if (transA == TransposeOperation.None || transA == TransposeOperation.Conjugate)
            {
                #region Scale y by beta
                // Scale y by beta
                if (beta == 0.0)
                {
                    for (int i = 0; i < m; i++)
                        y[i] = (Complex<double>)0;
                }
                else if (beta != 1.0)
                {
                    for (int i = 0; i < m; i++)
                        y[i] *= beta;
                }

                #endregion

                if (alpha == 0.0)
                    return;

                {
                    // Multiply A*y
                    for (int j = 0; j < k; j++)
                    {
                        Complex<double> temp = alpha*x[j];

                        for (int p = aPointerB[j]; p < aPointerE[j]; p++)
                        {
                            int i = aRows[p];
                            y[i] += a[p]*temp;
                        }
                    }
                }
            }
            else
            {
                // Multiply A'*y
                if (alpha == 0.0)
                {
                    // This branch cannot be reached from the public method, which already returned
                    // for alpha = 0.
                    for (int i = 0; i < k; i++)
                        y[i] *= beta;
                    return;
                }
                {
                    // Each y[i] is written once, so beta is applied in the same step as the
                    // product.
                    for (int i = 0; i < k; i++)
                    {
                        Complex<double> temp = 0.0;

                        for (int p = aPointerB[i]; p < aPointerE[i]; p++)
                        {
                            int j = aRows[p];
                            temp += a[p]*x[j];
                        }
                        y[i] = beta*y[i] + alpha*temp;
                    }
                }
            }
        }

        /// <summary>
        /// Complex lower-triangle matrix-vector product, with the same entry selection as the real
        /// version.
        /// </summary>
        private void MultiplyLowerTriangular(
            TransposeOperation transA,
            int m,
            int k,
            Complex<double> alpha,
            MatrixDiagonal matrixDiagonal,
            Complex<double>[] a,
            int[] aRows,
            int[] aPointerB,
            int[] aPointerE,
            ArraySlice<Complex<double>> x,
            Complex<double> beta,
            ArraySlice<Complex<double>> y
        )
        {
            // Scale y by beta
            if (beta == 0.0)
            {
                for (int i = 0; i < m; i++)
                    y[i] = (Complex<double>)0;
            }
            else if (beta != 1.0)
            {
                for (int i = 0; i < m; i++)
                    y[i] *= beta;
            }

            if (alpha == 0.0)
                return;

            if (transA == TransposeOperation.None || transA == TransposeOperation.Conjugate)
            {
                if (matrixDiagonal == MatrixDiagonal.NonunitDiagonal)
                {
                    for (int j = 0; j < k; j++)
                        for (int p = aPointerB[j]; p < aPointerE[j]; p++)
                        {
                            int i = aRows[p];
                            if (i > j)
                                break;
                            else
                                y[i] += a[p]*alpha*x[j];
                        }
                }
                else
                {
                    for (int j = 0; j < k; j++)
                    {
                        for (int p = aPointerB[j]; p < aPointerE[j]; p++)
                        {
                            int i = aRows[p];
                            if (i >= j)
                                break;
                            else
                                y[i] += a[p]*alpha*x[j];
                        }
                        y[j] += alpha*x[j];
                    }
                }
            }
            else
            {
                if (matrixDiagonal == MatrixDiagonal.NonunitDiagonal)
                {
                    for (int j = 0; j < k; j++)
                        for (int p = aPointerB[j]; p < aPointerE[j]; p++)
                        {
                            int i = aRows[p];
                            if (i > j)
                                break;
                            else
                                y[j] += a[p]*alpha*x[i];
                        }
                }
                else
                {
                    for (int j = 0; j < k; j++)
                    {
                        for (int p = aPointerB[j]; p < aPointerE[j]; p++)
                        {
                            int i = aRows[p];
                            if (i >= j)
                                break;
                            else
                                y[j] += a[p]*alpha*x[i];
                        }
                        y[j] += alpha*x[j];
                    }
                }
            }
        }

        /// <summary>
        /// Complex upper-triangle matrix-vector product. No alpha == 0 early exit is made in this
        /// routine.
        /// </summary>
        private void MultiplyUpperTriangular(
            TransposeOperation transA,
            int m,
            int k,
            Complex<double> alpha,
            MatrixDiagonal matrixDiagonal,
            Complex<double>[] a,
            int[] aRows,
            int[] aPointerB,
            int[] aPointerE,
            ArraySlice<Complex<double>> x,
            Complex<double> beta,
            ArraySlice<Complex<double>> y
        )
        {
            // Scale y by beta
            if (beta == 0.0)
            {
                for (int i = 0; i < m; i++)
                    y[i] = (Complex<double>)0;
            }
            else if (beta != 1.0)
            {
                for (int i = 0; i < m; i++)
                    y[i] *= beta;
            }

            if (transA == TransposeOperation.None || transA == TransposeOperation.Conjugate)
            {
                if (matrixDiagonal == MatrixDiagonal.NonunitDiagonal)
                {
                    for (int j = 0; j < k; j++)
                        for (int p = aPointerE[j] - 1; p >= aPointerB[j]; p--)
                        {
                            int i = aRows[p];
                            if (i < j)
                                break;
                            else
                                y[i] += a[p]*alpha*x[j];
                        }
                }
                else
                {
                    for (int j = 0; j < k; j++)
                    {
                        for (int p = aPointerE[j] - 1; p >= aPointerB[j]; p--)
                        {
                            int i = aRows[p];
                            if (i <= j)
                                break;
                            else
                                y[i] += a[p]*alpha*x[j];
                        }
                        y[j] += alpha*x[j];
                    }
                }
            }
            else
            {
                if (matrixDiagonal == MatrixDiagonal.NonunitDiagonal)
                {
                    for (int j = 0; j < k; j++)
                        for (int p = aPointerE[j] - 1; p >= aPointerB[j]; p--)
                        {
                            int i = aRows[p];
                            if (i < j)
                                break;
                            else
                                y[j] += a[p]*alpha*x[i];
                        }
                }
                else
                {
                    for (int j = 0; j < k; j++)
                    {
                        for (int p = aPointerE[j] - 1; p >= aPointerB[j]; p--)
                        {
                            int i = aRows[p];
                            if (i <= j)
                                break;
                            else
                                y[j] += a[p]*alpha*x[i];
                        }
                        y[j] += alpha*x[j];
                    }
                }
            }
        }

        /// <summary>
        /// Complex symmetric product from the lower triangle. Off-diagonal entries update both y[i]
        /// and y[j].
        /// </summary>
        private void MultiplySymmetricLower(
            int m,
            int k,
            Complex<double> alpha,
            MatrixDiagonal matrixDiagonal,
            Complex<double>[] a,
            int[] aRows,
            int[] aPointerB,
            int[] aPointerE,
            ArraySlice<Complex<double>> x,
            Complex<double> beta,
            ArraySlice<Complex<double>> y
        )
        {
            // Scale y by beta
            if (beta == 0.0)
            {
                for (int i = 0; i < m; i++)
                    y[i] = (Complex<double>)0;
            }
            else if (beta != 1.0)
            {
                for (int i = 0; i < m; i++)
                    y[i] *= beta;
            }

            if (matrixDiagonal == MatrixDiagonal.NonunitDiagonal)
            {
                for (int j = 0; j < k; j++)
                    for (int p = aPointerB[j]; p < aPointerE[j]; p++)
                    {
                        int i = aRows[p];
                        if (i > j)
                            break;
                        else
                        {
                            y[i] += a[p]*alpha*x[j];
                            if (i < j)
                                y[j] += a[p]*alpha*x[i];
                        }
                    }
            }
            else
            {
                for (int j = 0; j < k; j++)
                {
                    for (int p = aPointerB[j]; p < aPointerE[j]; p++)
                    {
                        int i = aRows[p];
                        if (i >= j)
                            break;
                        else
                        {
                            y[i] += a[p]*alpha*x[j];
                            y[j] += a[p]*alpha*x[i];
                        }
                    }
                    y[j] += alpha*x[j];
                }
            }
        }

        /// <summary>
        /// Complex symmetric product from the upper triangle, scanning each column backwards.
        /// </summary>
        private void MultiplySymmetricUpper(
            int m,
            int k,
            Complex<double> alpha,
            MatrixDiagonal matrixDiagonal,
            Complex<double>[] a,
            int[] aRows,
            int[] aPointerB,
            int[] aPointerE,
            ArraySlice<Complex<double>> x,
            Complex<double> beta,
            ArraySlice<Complex<double>> y
        )
        {
            // Scale y by beta
            if (beta == 0.0)
            {
                for (int i = 0; i < m; i++)
                    y[i] = (Complex<double>)0;
            }
            else if (beta != 1.0)
            {
                for (int i = 0; i < m; i++)
                    y[i] *= beta;
            }

            if (matrixDiagonal == MatrixDiagonal.NonunitDiagonal)
            {
                for (int j = 0; j < k; j++)
                    for (int p = aPointerE[j] - 1; p >= aPointerB[j]; p--)
                    {
                        int i = aRows[p];
                        if (i < j)
                            break;
                        else
                        {
                            y[i] += a[p]*alpha*x[j];
                            if (i > j)
                                y[j] += a[p]*alpha*x[i];
                        }
                    }
            }
            else
            {
                for (int j = 0; j < k; j++)
                {
                    for (int p = aPointerE[j] - 1; p >= aPointerB[j]; p--)
                    {
                        int i = aRows[p];
                        if (i <= j)
                            break;
                        else
                        {
                            y[i] += a[p]*alpha*x[j];
                            y[j] += a[p]*alpha*x[i];
                        }
                    }
                    y[j] += alpha*x[j];
                }
            }
        }

        #endregion

        #region Solving sparse triangular systems

        #region Matrix solvers

        /// <summary>
        /// Solves the matrix equation alpha*op(A)*X = B or X*op(A) = B where
        /// A is a triangular sparse matrix.
        /// </summary>
        /// <param name="transA">Indicates whether A is to be transposed or
        /// not.</param>
        /// <param name="m">Total number of rows in X and B.</param>
        /// <param name="n">Number of columns in X and B.</param>
        /// <param name="alpha">Specifies the scalar alpha in the operation
        /// described above.</param>
        /// <param name="structure">Structure of the sparse matrix A (e.g. diagonal,
        /// triangular or general).</param>
        /// <param name="storedTriangle">Indicates whether the lower or the upper
        /// triangle of sparse matrix A is stored.</param>
        /// <param name="matrixDiagonal">Specifies whether sparse matrix 
        /// A has a unit diagonal.</param>
        /// <param name="a">Array which contains the non-zero entires of the
        /// sparse matrix in CSR storage format.</param>
        /// <param name="aRows">Array containing the row indices for the
        /// entries in <see cref="a"/>.</param>
        /// <param name="aPointerB">Array containing the start indices for the
        /// rows of <see cref="a"/>.</param>
        /// <param name="aPointerE">Array containing the end indices for the
        /// rows of <see cref="a"/>.</param>
        /// <param name="b">Matrix B in the operation described above.</param>
        /// <param name="c">Array which will receive the solution matrix X.
        /// </param>
        public override void TriangularSolve(
            TransposeOperation transA,
            int m,
            int n,
            Complex<double> alpha,
            MatrixStructure structure,
            MatrixTriangle storedTriangle,
            MatrixDiagonal matrixDiagonal,
            Complex<double>[] a,
            int[] aRows,
            int[] aPointerB,
            int[] aPointerE,
            Array2D<Complex<double>> b,
            Array2D<Complex<double>> c)
        {
            // Each column of B is solved into the matching column of C with the vector solver.
            for (int j = 0; j < n; j++)
                TriangularSolve(transA, m, alpha, structure, storedTriangle, matrixDiagonal,
                    a, aRows, aPointerB, aPointerE, b.Column(j), c.Column(j));
        }

        #endregion

        #region Vector solvers

        /// <summary>
        /// Solves the equation alpha*op(A)*x = b, where x and b are column
        /// vectors, A is a sparse triangular matrix.
        /// </summary>
        /// <param name="transA">Specifies whether A is to be transposed.</param>
        /// <param name="m">Number of elements in vectors x and b.</param>
        /// <param name="alpha">Specifies the scalar alpha in the operation
        /// described above.</param>
        /// <param name="structure">Structure of the sparse matrix A (e.g. diagonal,
        /// triangular or general).</param>
        /// <param name="storedTriangle">Indicates whether the lower or the upper
        /// triangle of sparse matrix A is stored.</param>
        /// <param name="matrixDiagonal">Specifies whether sparse matrix 
        /// A has a unit diagonal.</param>
        /// <param name="a">Array which contains the non-zero entires of the
        /// sparse matrix in CSR storage format.</param>
        /// <param name="aRows">Array containing the row indices for the
        /// entries in <see cref="a"/>.</param>
        /// <param name="aPointerB">Array containing the start indices for the
        /// rows of <see cref="a"/>.</param>
        /// <param name="aPointerE">Array containing the end indices for the
        /// rows of <see cref="a"/>.</param>
        /// <param name="x">The array that contains the vector b in the
        /// operation described above.</param>
        /// <param name="y">The array that receives the solution x to the
        /// operation described above.</param>
        public override void TriangularSolve(
            TransposeOperation transA,
            int m,
            Complex<double> alpha,
            MatrixStructure structure,
            MatrixTriangle storedTriangle,
            MatrixDiagonal matrixDiagonal,
            Complex<double>[] a,
            int[] aRows,
            int[] aPointerB,
            int[] aPointerE,
            ArraySlice<Complex<double>> x,
            ArraySlice<Complex<double>> y
        )
        {
            if (nativeSparse != null)
            {
                nativeSparse.TriangularSolve(transA, m, alpha, structure, storedTriangle,
                    matrixDiagonal, a, aRows, aPointerB, aPointerE, x, y);
                return;
            }
            // y receives x unless both slices are the same object with the same offset and stride.
            // Unlike the real overload, there is no zero-alpha shortcut on this path.
            if (x != y || x.Offset != y.Offset || x.Stride != y.Stride)
                LinearAlgebraOperations.Copy(m, x, y);
            if (alpha != 1.0)
                for (int i = 0; i < m; i++)
                    y[i] *= alpha;
            // Contiguous storage lets the array-based upper solvers index y.Values directly. The
            // lower triangle uses a slice-based contiguous routine instead.
            if (y.Offset == 0 && y.Stride == 1)
            {
                if (storedTriangle == MatrixTriangle.LowerTriangle)
                {
                    this.SolveLowerTriangularContiguous(transA, m, alpha, matrixDiagonal, a, aRows, aPointerB,
                        aPointerE, y);
                }
                else // Upper triangular
                {
                    if (transA == TransposeOperation.None || transA == TransposeOperation.Conjugate)
                        if (matrixDiagonal == MatrixDiagonal.NonunitDiagonal)
                            SolveUpper(m, a, aRows, aPointerB, aPointerE, y.Values);
                        else
                            SolveUpperUnit(m, a, aRows, aPointerB, aPointerE, y.Values);
                    else
                        if (matrixDiagonal == MatrixDiagonal.NonunitDiagonal)
                            SolveUpperTransposed(m, a, aRows, aPointerB, aPointerE, y.Values);
                        else
                            SolveUpperTransposedUnit(m, a, aRows, aPointerB, aPointerE, y.Values);
                }
            }
            else
            {
                if (storedTriangle == MatrixTriangle.LowerTriangle)
                {
                    this.SolveLowerTriangular(transA, m, alpha, matrixDiagonal, a, aRows, aPointerB,
                        aPointerE, y);
                }
                else
                {
                    this.SolveUpperTriangular(transA, m, alpha, matrixDiagonal, a, aRows, aPointerB,
                        aPointerE, y);
                }
            }
        }

        #region Lower triangular solvers

        /// <summary>
        /// Complex strided lower solve. The diagonal is the last entry of each column, as in the
        /// real version. The alpha parameter is not read here.
        /// </summary>
        private void SolveLowerTriangular(
            TransposeOperation transA,
            int m,
            Complex<double> alpha,
            MatrixDiagonal matrixDiagonal,
            Complex<double>[] a,
            int[] aRows,
            int[] aPointerB,
            int[] aPointerE,
            ArraySlice<Complex<double>> y
        )
        {
            if (transA == TransposeOperation.None || transA == TransposeOperation.Conjugate)
            {
                for (int j = m - 1; j >= 0; j--)
                {
                    Complex<double> temp = y[j];
                    int p = aPointerE[j] - 1;
                    if (matrixDiagonal == MatrixDiagonal.NonunitDiagonal)
                        temp = y[j] = temp / a[p];

                    // The pre-decrement stops at aPointerB[j], so the diagonal entry is excluded
                    // from the updates.
                    while (p > aPointerB[j])
                    {
                        p--;
                        y[aRows[p]] -= temp * a[p];
                    }
                }
            }
            else
            {
                for (int j = 0; j < m; j++)
                {
                    Complex<double> temp = y[j];
                    int p = aPointerE[j] - 1;

                    // p just before start (lower) index of diagonal element
                    for (int q = p - 1; q >= aPointerB[j]; q--)
                    {
                        temp -= y[aRows[q]] * a[q];
                    }

                    // Solve for the pivotal variable
                    if (matrixDiagonal == MatrixDiagonal.NonunitDiagonal)
                        temp /= a[p];

                    y[j] = temp;
                }
            }
        }

        /// <summary>
        /// Complex strided upper solve. The diagonal is the first entry of each column, and the
        /// alpha parameter is not read.
        /// </summary>
        private void SolveUpperTriangular(
            TransposeOperation transA,
            int m,
            Complex<double> alpha,
            MatrixDiagonal matrixDiagonal,
            Complex<double>[] a,
            int[] aRows,
            int[] aPointerB,
            int[] aPointerE,
            ArraySlice<Complex<double>> y
        )
        {
            if (transA == TransposeOperation.None || transA == TransposeOperation.Conjugate)
            {
                for (int j = 0; j < m; j++)
                {
                    Complex<double> temp = y[j];
                    int p = aPointerB[j];

                    if (matrixDiagonal == MatrixDiagonal.NonunitDiagonal)
                        temp = y[j] = temp / a[p++];

                    while (p < aPointerE[j])
                    {
                        y[aRows[p]] -= temp * a[p];
                        p++;
                    }
                }
            }
            else
            {
                // dhat is reloaded for each column, and only when the diagonal is non-unit.
                Complex<double> dhat = (Complex<double>)0;

                for (int j = m - 1; j >= 0; j--)
                {
                    Complex<double> temp = y[j];
                    int p = aPointerB[j];

                    // Save diagonal elements, if processed
                    if (matrixDiagonal == MatrixDiagonal.NonunitDiagonal)
                        dhat = a[p++];

                    // Process non-diagonal elements
                    for (int q = p; q < aPointerE[j]; q++)
                    {
                        temp -= y[aRows[q]] * a[q];
                    }

                    // Solve for the pivotal variable
                    if (matrixDiagonal == MatrixDiagonal.NonunitDiagonal)
                        temp /= dhat;

                    y[j] = temp;
                }
            }
        }

        // m x m lower triangular with scalable diagonal

        private void SolveLowerTriangularContiguous(
            TransposeOperation transA,
            int m,
            Complex<double> alpha,
            MatrixDiagonal matrixDiagonal,
            Complex<double>[] a,
            int[] aRows,
            int[] aPointerB,
            int[] aPointerE,
            ArraySlice<Complex<double>> y
        )
        {
            // Non-transposed contiguous lower solve: backward over columns, skipping zero entries
            // of y.
            if (transA == TransposeOperation.None || transA == TransposeOperation.Conjugate)
            {
                // Backward substitution
                for (int j = m - 1; j >= 0; j--)
                {
                    int p;
                    Complex<double> temp = y[j];

                    // Only process non-zero x-elements
                    if (temp != 0.0)
                    {
                        // p starts at the column end, and --p moves it onto the diagonal only for
                        // a non-unit diagonal. With a unit diagonal, p stays at the end, so the
                        // update loop covers every stored entry of the column.
                        p = aPointerE[j];

                        // Solve for the pivotal variable
                        if (matrixDiagonal == MatrixDiagonal.NonunitDiagonal)
                            y[j] = temp = temp / a[--p];

                        // Re-reading y[j] gives the solved value in both diagonal modes.
                        temp = y[j];

                        // Add update terms
                        for (int q = aPointerB[j]; q < p; q++)
                            y[aRows[q]] -= temp * a[q];
                    }
                }
            }
                // Forward substitution
            else
            {
                // Transposed: forward over columns, gathering all entries before the last one,
                // which is treated as the diagonal.
                for (int j = 0; j < m; j++)
                {
                    Complex<double> temp = y[j];
                    int p = aPointerE[j] - 1;

                    // p just before start (lower) index of diagonal element
                    for (int q = aPointerB[j]; q < p; q++)
                        temp -= y[aRows[q]] * a[q];

                    if (matrixDiagonal == MatrixDiagonal.NonunitDiagonal)
                        temp /= a[p];

                    y[j] = temp;
                }
            }
        }

        // Without option for unit diagonal
        private void SolveUpper(
            int m,
            Complex<double>[] a,
            int[] aRows,
            int[] aPointerB,
            int[] aPointerE,
            Complex<double>[] y
        )
        {
            // Forward substitution
            for (int j = 0; j < m; j++)
            {
                // Complex upper solve with a non-unit diagonal. The first entry is the divisor,
                // and zero entries of y are skipped because they stay zero.
                Complex<double> temp = y[j];
                if (temp != 0.0)
                {
                    int p = aPointerE[j];
                    int p1 = aPointerB[j];

                    // Solve for the pivotal variable
                    y[j] = temp = temp / a[p1++];

                    // Add update terms
                    for (; p1 < p; p1++)
                        y[aRows[p1]] -= temp * a[p1];
                }
            }
        }

        // m x m triangular with unit diagonal
        private void SolveUpperUnit(
            int m,
            Complex<double>[] a,
            int[] aRows,
            int[] aPointerB,
            int[] aPointerE,
            Complex<double>[] y
        )
        {
            // Forward substitution
            for (int j = 0; j < m; j++)
            {
                // Complex upper solve with a unit diagonal. Every stored entry of the column is
                // used as an update term.
                Complex<double> temp = y[j];
                // Add update terms
                if (temp != 0.0)
                {
                    int p = aPointerE[j];
                    for (int p1 = aPointerB[j]; p1 < p; p1++)
                        y[aRows[p1]] -= temp * a[p1];
                }
            }
        }

        // m x m triangular with scalable diagonal
        private void SolveUpperTransposed(
            int m,
            Complex<double>[] a,
            int[] aRows,
            int[] aPointerB,
            int[] aPointerE,
            Complex<double>[] y
        )
        {
            // Backward substitution
            for (int j = m - 1; j >= 0; j--)
            {
                // Transposed complex upper solve. The first entry of the column is the divisor,
                // and the remaining entries are gathered against y.
                Complex<double> temp = y[j];
                int p1 = aPointerB[j];

                // Row p1+1 is the 1st off-diagonal entry

                // Solve for the pivotal variable
                Complex<double> d = a[p1];

                // Add update terms
                p1++;
                int pe = aPointerE[j];
                for (; p1 < pe; p1++)
                    temp -= y[aRows[p1]] * a[p1];

                y[j] = temp / d;
            }
        }

        // m x m triangular with unit diagonal
        private void SolveUpperTransposedUnit(
            int m,
            Complex<double>[] a,
            int[] aRows,
            int[] aPointerB,
            int[] aPointerE,
            Complex<double>[] y
        )
        {
            // Backward substitution
            for (int j = m - 1; j >= 0; j--)
            {
                // Transposed complex upper solve with a unit diagonal. All stored entries enter
                // the sum, and no division follows.
                Complex<double> temp = y[j];
                int pb = aPointerB[j];
                int pe = aPointerE[j];

                // Add update terms
                for (int p1 = pb; p1 < pe; p1++)
                    temp -= y[aRows[p1]] * a[p1];

                y[j] = temp;
            }
        }
        #endregion

        #endregion

        #endregion

        #endregion

        #endregion
    }
}
