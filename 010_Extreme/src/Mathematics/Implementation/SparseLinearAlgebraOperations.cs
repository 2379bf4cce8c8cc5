using System;
using System.Linq;
using System.Diagnostics;
using System.Reflection;
using Extreme.Collections;
namespace Extreme.Mathematics.Implementation
{
    /// <summary>
    /// Provides methods for sparse linear algebra operations.
    /// </summary>
    [DebuggerDisplay("{Name}")]
    public abstract class SparseLinearAlgebraOperations<TReal, TComplex> : IImplementation, IParallelized
    {
        /// <summary>
        /// Returns the name of the implementation.
        /// </summary>
        public abstract string Name { get; }

        /// <summary>
        /// Returns the native platform architecture of the implementation.
        /// </summary>
        public abstract ProcessorArchitecture Platform { get; }

        /// <summary>
        /// Performs the matrix-vector operation y = alpha*A*x + beta*y or y = alpha*A'*x + beta*y,
        /// where alpha and beta are scalars, x and y are vectors and A
        /// is a m-by-k sparse matrix.
        /// </summary>
        /// <remarks>
        /// <para>
        /// x is k-by-1 if transA = TransposedOperation.NoTransposition,
        /// otherwise m-by-1.
        /// </para>
        /// <para>
        /// y is m-by-1 if transA = TransposedOperation.NoTransposition,
        /// otherwise k-by-1.
        /// </para>
        /// <para>
        /// beta can be zero or one.
        /// If beta is one, our is added to the multiplication product. If beta is zero,
        /// the multiplication is placed in our, and any existing values are overwritten.
        /// </para>
        /// </remarks>
        /// <param name="m">The number of rows of the matrix A in B.</param>
        /// <param name="k">The number of columns of the matrix A in B.</param>
        /// <param name="alpha">A scalar value scaling the matrix product.</param>
        /// <param name="structure">The structure of the matrix.</param>
        /// <param name="storageTriangle">
        /// The triangle selected for storage.
        /// If the matrix is symmetric or Hermitian, this argument will be taken into account.
        /// If the matrix is triangular, the specified triangle must match the triangle selected
        /// for storage in B.
        /// </param>
        /// <param name="matrixDiagonal">
        /// The diagonal of the matrix.
        /// If the matrix is not triangular, this argument will not be taken into account.
        /// </param>
        /// <param name="a">
        /// <para>
        /// Row position pointers for each row, or pointers to the start and past-end of the
        /// actually stored rows.
        /// The length of the array is m+1.
        /// </para>
        /// <para>
        /// Row position indices +1 of each element in the packed B array.
        /// The length of the array is m+1.
        /// </para>
        /// </param>
        /// <param name="aRows">Positions in the packed B array.</param>
        /// <param name="aPointerB">Position indices of each element in the packed B array.</param>
        /// <param name="aPointerE">Stored values.</param>
        /// <param name="x">The vector to multiply by.</param>
        /// <param name="beta">A scalar added to the matrix-vector product.</param>
        /// <param name="y">The vector multiplied by the matrix.</param>
        public abstract void MultiplyAndAddInPlace(TransposeOperation transA,
            int m, int k,
            TReal alpha,
            MatrixStructure structure,
            MatrixTriangle storageTriangle,
            MatrixDiagonal matrixDiagonal,
            TReal[] a,
            int[] aRows, int[] aPointerB, int[] aPointerE,
            ArraySlice<TReal> x,
            TReal beta,
            ArraySlice<TReal> y);


        /// <summary>
        /// Solves the matrix-vector equation A*x = alpha*y or A'*x = alpha*y,
        /// where alpha is a scalar, x and y are vectors and A
        /// is a m-by-m triangular sparse matrix.
        /// </summary>
        /// <remarks>
        /// <para>
        /// x and y are m-by-1.
        /// </para>
        /// </remarks>
        /// <param name="transA">
        /// Specifies whether to leave the array as it is, transpose it, or transpose and conjugate it.
        /// </param>
        /// <param name="m">The number of rows of the matrix A in B.</param>
        /// <param name="alpha">A scalar added to the matrix-vector product.</param>
        /// <param name="structure">The structure of the matrix.</param>
        /// <param name="storageTriangle">
        /// The triangle selected for storage.
        /// If the matrix is symmetric or Hermitian, this argument will be taken into account.
        /// If the matrix is triangular, the specified triangle must match the triangle selected
        /// for storage in B.
        /// </param>
        /// <param name="matrixDiagonal">
        /// The diagonal of the matrix.
        /// If the matrix is not triangular, this argument will not be taken into account.
        /// </param>
        /// <param name="a">
        /// <para>
        /// Row position pointers for each row, or pointers to the start and past-end of the
        /// actually stored rows.
        /// The length of the array is m+1.
        /// </para>
        /// <para>
        /// Row position indices +1 of each element in the packed B array.
        /// The length of the array is m+1.
        /// </para>
        /// </param>
        /// <param name="aRows">Positions in the packed B array.</param>
        /// <param name="aPointerB">Position indices of each element in the packed B array.</param>
        /// <param name="aPointerE">Stored values.</param>
        /// <param name="x">The vector to multiply by.</param>
        /// <param name="y">The vector multiplied by the matrix.</param>
        public abstract void TriangularSolve(TransposeOperation transA,
            int m,
            TReal alpha,
            MatrixStructure structure,
            MatrixTriangle storageTriangle,
            MatrixDiagonal matrixDiagonal,
            TReal[] a,
            int[] aRows, int[] aPointerB, int[] aPointerE,
            ArraySlice<TReal> x,
            ArraySlice<TReal> y);


        /// <summary>
        /// Performs the matrix-matrix operation C = alpha*A*B + beta*C or C = alpha*A'*B + beta*C,
        /// where alpha and beta are scalars, B and C are matrices and A
        /// is a m-by-k sparse matrix.
        /// </summary>
        /// <remarks>
        /// <para>
        /// B is k-by-n if transA = TransposedOperation.NoTransposition,
        /// otherwise m-by-n.
        /// </para>
        /// <para>
        /// C is m-by-n if transA = TransposedOperation.NoTransposition,
        /// otherwise k-by-n.
        /// </para>
        /// <para>
        /// beta can be zero or one.
        /// If beta is one, C is added to the multiplication product. If beta is zero,
        /// the multiplication is placed in C, and any existing values are overwritten.
        /// </para>
        /// </remarks>
        /// <param name="transA">
        /// Specifies whether to leave the array as it is, transpose it, or transpose and conjugate it.
        /// </param>
        /// <param name="m">The number of rows of the matrix A in B.</param>
        /// <param name="n">The number of columns of the matrix A in B.</param>
        /// <param name="k">The number of columns of the matrix A in B.</param>
        /// <param name="alpha">A scalar value scaling the matrix product.</param>
        /// <param name="structure">The structure of the matrix.</param>
        /// <param name="storageTriangle">
        /// The triangle selected for storage.
        /// If the matrix is symmetric or Hermitian, this argument will be taken into account.
        /// If the matrix is triangular, the specified triangle must match the triangle selected
        /// for storage in B.
        /// </param>
        /// <param name="matrixDiagonal">
        /// The diagonal of the matrix.
        /// If the matrix is not triangular, this argument will not be taken into account.
        /// </param>
        /// <param name="a">
        /// <para>
        /// Row position pointers for each row, or pointers to the start and past-end of the
        /// actually stored rows.
        /// The length of the array is m+1..
        /// </para>
        /// <para>
        /// Row position indices +1 of each element in the packed B array.
        /// The length of the array is m+1.
        /// </para>
        /// </param>
        /// <param name="aRows">Positions in the packed B array.</param>
        /// <param name="aPointerB">Position indices of each element in the packed B array.</param>
        /// <param name="aPointerE">Stored values.</param>
        /// <param name="b">The matrix to multiply by.</param>
        /// <param name="beta">A scalar value scaling the matrix being added to the product.</param>
        /// <param name="c">The matrix multiplied by the matrix.</param>
        public abstract void MultiplyAndAddInPlace(TransposeOperation transA,
            int m, int n, int k,
            TReal alpha,
            MatrixStructure structure,
            MatrixTriangle storageTriangle,
            MatrixDiagonal matrixDiagonal,
            TReal[] a,
            int[] aRows, int[] aPointerB, int[] aPointerE,
            Array2D<TReal> b,
            TReal beta,
            Array2D<TReal> c);


        /// <summary>
        /// Solves the matrix-matrix operation A*C = alpha*B or A'*C = alpha*B,
        /// where alpha is a scalar, B and C are matrices and A
        /// is a m-by-m triangular sparse matrix.
        /// </summary>
        /// <remarks>
        /// <para>
        /// B and C are m-by-n.
        /// </para>
        /// </remarks>
        /// <param name="transA">
        /// Specifies whether to leave the array as it is, transpose it, or transpose and conjugate it.
        /// </param>
        /// <param name="m">The number of rows of the matrix A in B.</param>
        /// <param name="n">The number of columns of the matrix A in B.</param>
        /// <param name="alpha">A scalar value scaling the matrix product.</param>
        /// <param name="structure">The structure of the matrix.</param>
        /// <param name="storageTriangle">
        /// The triangle selected for storage.
        /// If the matrix is symmetric or Hermitian, this argument will be taken into account.
        /// If the matrix is triangular, the specified triangle must match the triangle selected
        /// for storage in B.
        /// </param>
        /// <param name="matrixDiagonal">
        /// The diagonal of the matrix.
        /// If the matrix is not triangular, this argument will not be taken into account.
        /// </param>
        /// <param name="a">
        /// <para>
        /// Row position pointers for each row, or pointers to the start and past-end of the
        /// actually stored rows.
        /// The length of the array is m+1..
        /// </para>
        /// <para>
        /// Row position indices +1 of each element in the packed B array.
        /// The length of the array is m+1.
        /// </para>
        /// </param>
        /// <param name="aRows">Positions in the packed B array.</param>
        /// <param name="aPointerB">Position indices of each element in the packed B array.</param>
        /// <param name="aPointerE">Stored values.</param>
        /// <param name="b">The matrix to multiply by.</param>
        /// <param name="c">The matrix multiplied by the matrix.</param>
        public abstract void TriangularSolve(TransposeOperation transA,
            int m, int n,
            TReal alpha,
            MatrixStructure structure,
            MatrixTriangle storageTriangle,
            MatrixDiagonal matrixDiagonal,
            TReal[] a,
            int[] aRows, int[] aPointerB, int[] aPointerE,
            Array2D<TReal> b,
            Array2D<TReal> c);


        /// <summary>
        /// Performs the matrix-vector operation y = alpha*A*x + beta*y or y = alpha*A'*x + beta*y,
        /// where alpha and beta are scalars, x and y are vectors and A
        /// is a m-by-k sparse matrix.
        /// </summary>
        /// <remarks>
        /// <para>
        /// x is k-by-1 if transA = TransposedOperation.NoTransposition,
        /// otherwise m-by-1.
        /// </para>
        /// <para>
        /// y is m-by-1 if transA = TransposedOperation.NoTransposition,
        /// otherwise k-by-1.
        /// </para>
        /// <para>
        /// beta can be zero or one.
        /// If beta is one, y is added to the multiplication product. If beta is zero,
        /// the multiplication is placed in y, and any existing values are overwritten.
        /// </para>
        /// </remarks>
        /// <param name="transA">
        /// Specifies whether to leave the array as it is, transpose it, or transpose and conjugate it.
        /// </param>
        /// <param name="m">The number of rows of the matrix A in B.</param>
        /// <param name="k">The number of columns of the matrix A in B.</param>
        /// <param name="alpha">A scalar value scaling the matrix product.</param>
        /// <param name="structure">The structure of the matrix.</param>
        /// <param name="storageTriangle">
        /// The triangle selected for storage.
        /// If the matrix is symmetric or Hermitian, this argument will be taken into account.
        /// If the matrix is triangular, the specified triangle must match the triangle selected
        /// for storage in B.
        /// </param>
        /// <param name="matrixDiagonal">
        /// The diagonal of the matrix.
        /// If the matrix is not triangular, this argument will not be taken into account.
        /// </param>
        /// <param name="a">
        /// <para>
        /// Row position pointers for each row, or pointers to the start and past-end of the
        /// actually stored rows.
        /// The length of the array is m+1..
        /// </para>
        /// <para>
        /// Row position indices +1 of each element in the packed B array.
        /// The length of the array is m+1.
        /// </para>
        /// </param>
        /// <param name="aRows">Positions in the packed B array.</param>
        /// <param name="aPointerB">Position indices of each element in the packed B array.</param>
        /// <param name="aPointerE">Stored values.</param>
        /// <param name="x">The vector to multiply by.</param>
        /// <param name="beta">A scalar value scaling the vector being added to the product.</param>
        /// <param name="y">The vector multiplied by the matrix.</param>
        public abstract void MultiplyAndAddInPlace(TransposeOperation transA,
            int m, int k,
            TComplex alpha,
            MatrixStructure structure,
            MatrixTriangle storageTriangle,
            MatrixDiagonal matrixDiagonal,
            TComplex[] a,
            int[] aRows, int[] aPointerB, int[] aPointerE,
            ArraySlice<TComplex> x,
            TComplex beta,
            ArraySlice<TComplex> y);


        /// <summary>
        /// Solves the matrix-vector equation A*x = alpha*y or A'*x = alpha*y,
        /// where alpha is a scalar, x and y are vectors and A
        /// is a m-by-m triangular sparse matrix.
        /// </summary>
        /// <remarks>
        /// <para>
        /// x and y are m-by-1.
        /// </para>
        /// </remarks>
        /// <param name="transA">
        /// Specifies whether to leave the array as it is, transpose it, or transpose and conjugate it.
        /// </param>
        /// <param name="m">The number of rows of the matrix A in B.</param>
        /// <param name="alpha">A scalar added to the matrix-vector product.</param>
        /// <param name="structure">The structure of the matrix.</param>
        /// <param name="storageTriangle">
        /// The triangle selected for storage.
        /// If the matrix is symmetric or Hermitian, this argument will be taken into account.
        /// If the matrix is triangular, the specified triangle must match the triangle selected
        /// for storage in B.
        /// </param>
        /// <param name="matrixDiagonal">
        /// The diagonal of the matrix.
        /// If the matrix is not triangular, this argument will not be taken into account.
        /// </param>
        /// <param name="a">
        /// <para>
        /// Row position pointers for each row, or pointers to the start and past-end of the
        /// actually stored rows.
        /// The length of the array is m+1..
        /// </para>
        /// <para>
        /// Row position indices +1 of each element in the packed B array.
        /// The length of the array is m+1.
        /// </para>
        /// </param>
        /// <param name="aRows">Positions in the packed B array.</param>
        /// <param name="aPointerB">Position indices of each element in the packed B array.</param>
        /// <param name="aPointerE">Stored values.</param>
        /// <param name="x">The vector to multiply by.</param>
        /// <param name="y">The vector multiplied by the matrix.</param>
        public abstract void TriangularSolve(TransposeOperation transA,
            int m,
            TComplex alpha,
            MatrixStructure structure,
            MatrixTriangle storageTriangle,
            MatrixDiagonal matrixDiagonal,
            TComplex[] a,
            int[] aRows, int[] aPointerB, int[] aPointerE,
            ArraySlice<TComplex> x,
            ArraySlice<TComplex> y);


        /// <summary>
        /// Performs the matrix-matrix operation C = alpha*A*B + beta*C or C = alpha*transpose(A)*B + beta*C,
        /// where alpha and beta are scalars, B and C are matrices and A
        /// is a m-by-k sparse matrix.
        /// </summary>
        /// <remarks>
        /// <para>
        /// B is k-by-n if transA = TransposedOperation.NoTransposition,
        /// otherwise m-by-n.
        /// </para>
        /// <para>
        /// C is m-by-n if transA = TransposedOperation.NoTransposition,
        /// otherwise k-by-n.
        /// </para>
        /// <para>
        /// beta can be zero or one.
        /// If beta is one, C is added to the multiplication product. If beta is zero,
        /// the multiplication is placed in C, and any existing values are overwritten.
        /// </para>
        /// </remarks>
        /// <param name="transA">
        /// Specifies whether to leave the array as it is, transpose it, or transpose and conjugate it.
        /// </param>
        /// <param name="m">The number of rows of the matrix A in B.</param>
        /// <param name="n">The number of columns of the matrix A in B.</param>
        /// <param name="k">The number of columns of the matrix A in B.</param>
        /// <param name="alpha">A scalar value scaling the matrix product.</param>
        /// <param name="structure">The structure of the matrix.</param>
        /// <param name="storageTriangle">
        /// The triangle selected for storage.
        /// If the matrix is symmetric or Hermitian, this argument will be taken into account.
        /// If the matrix is triangular, the specified triangle must match the triangle selected
        /// for storage in B.
        /// </param>
        /// <param name="matrixDiagonal">
        /// The diagonal of the matrix.
        /// If the matrix is not triangular, this argument will not be taken into account.
        /// </param>
        /// <param name="a">
        /// <para>
        /// Row position pointers for each row, or pointers to the start and past-end of the
        /// actually stored rows.
        /// The length of the array is m+1..
        /// </para>
        /// <para>
        /// Row position indices +1 of each element in the packed B array.
        /// The length of the array is m+1.
        /// </para>
        /// </param>
        /// <param name="aRows">Positions in the packed B array.</param>
        /// <param name="aPointerB">Position indices of each element in the packed B array.</param>
        /// <param name="aPointerE">Stored values.</param>
        /// <param name="b">The matrix to multiply by.</param>
        /// <param name="beta">A scalar value scaling the matrix being added to the product.</param>
        /// <param name="c">The matrix multiplied by the matrix.</param>
        public abstract void MultiplyAndAddInPlace(TransposeOperation transA,
            int m, int n, int k,
            TComplex alpha,
            MatrixStructure structure,
            MatrixTriangle storageTriangle,
            MatrixDiagonal matrixDiagonal,
            TComplex[] a,
            int[] aRows, int[] aPointerB, int[] aPointerE,
            Array2D<TComplex> b,
            TComplex beta,
            Array2D<TComplex> c);


        /// <summary>
        /// Solves the matrix-matrix operation A*C = alpha*B or A'*C = alpha*B,
        /// where alpha is a scalar, B and C are matrices and A
        /// is a m-by-m triangular sparse matrix.
        /// </summary>
        /// <remarks>
        /// <para>
        /// B and C are m-by-n.
        /// </para>
        /// </remarks>
        /// <param name="transA">
        /// Specifies whether to leave the array as it is, transpose it, or transpose and conjugate it.
        /// </param>
        /// <param name="m">The number of rows of the matrix A in B.</param>
        /// <param name="n">The number of columns of the matrix A in B.</param>
        /// <param name="alpha">A scalar added to the matrix-vector product.</param>
        /// <param name="structure">The structure of the matrix.</param>
        /// <param name="storageTriangle">
        /// The triangle selected for storage.
        /// If the matrix is symmetric or Hermitian, this argument will be taken into account.
        /// If the matrix is triangular, the specified triangle must match the triangle selected
        /// for storage in B.
        /// </param>
        /// <param name="matrixDiagonal">
        /// The diagonal of the matrix.
        /// If the matrix is not triangular, this argument will not be taken into account.
        /// </param>
        /// <param name="a">
        /// <para>
        /// Row position pointers for each row, or pointers to the start and past-end of the
        /// actually stored rows.
        /// The length of the array is m+1..
        /// </para>
        /// <para>
        /// Row position indices +1 of each element in the packed B array.
        /// The length of the array is m+1.
        /// </para>
        /// </param>
        /// <param name="aRows">Positions in the packed B array.</param>
        /// <param name="aPointerB">Position indices of each element in the packed B array.</param>
        /// <param name="aPointerE">Stored values.</param>
        /// <param name="b">The matrix to multiply by.</param>
        /// <param name="c">The matrix multiplied by the matrix.</param>
        public abstract void TriangularSolve(TransposeOperation transA,
            int m, int n,
            TComplex alpha,
            MatrixStructure structure,
            MatrixTriangle storageTriangle,
            MatrixDiagonal matrixDiagonal,
            TComplex[] a,
            int[] aRows, int[] aPointerB, int[] aPointerE,
            Array2D<TComplex> b,
            Array2D<TComplex> c);


        /// <summary>
        /// Initializes a new instance of the sparse linear algebra operations.
        /// </summary>
        protected SparseLinearAlgebraOperations()
        {
        }

        /// <summary>
        /// Returns the type that is implemented.
        /// </summary>
        public Type ImplementedType
        {
            // Returns the open base type with the same type arguments rather than GetType(), so
            // every derived back end reports the same implemented type. Anything that groups or
            // looks up implementations by this value relies on that.
            get { return typeof(SparseLinearAlgebraOperations<TReal, TComplex>); }
        }

        /// <summary>
        /// Gets or sets the maximum degree of parallelism. The default implementation always uses 1.
        /// </summary>
        public virtual int MaxDegreeOfParallelism
        {
            // The default is single-threaded, so this always reports 1, whatever was last
            // assigned.
            get { return 1; }
            // Assignments are ignored, so reading the property right after setting it to 4 still
            // returns 1. Derived classes that support parallel work must override both accessors.
            set { }
        }

        /// <summary>
        /// Returns whether the degree of parallelism is shared with other implementations.
        /// </summary>
        public virtual bool HasSharedDegreeOfParallelism
        {
            // With a fixed degree of 1 there is nothing to share, so this default reports false.
            get { return false; }
        }


        #region Real BLAS Level 1 operations

        /// <summary>
        /// Let y be n entries of an m-vector y stored in sparse format. Calculates the dot product of x and y.
        /// </summary>
        /// <remarks>
        /// This function computes the dot product of a vector x stored in sparse format
        /// with a vector y stored in full format.
        /// The indices of the nonzero entries of x are stored in indx.
        /// The function accesses only the entries of y corresponding to the nonzero
        /// entries of x, and these entries are determined by indx.
        /// The full length of y is not required, but the highest index referenced
        /// in indx must be less than the length of y.
        /// </remarks>
        /// <param name="n">Number of nonzero entries of x.</param>
        /// <param name="x">The n entries in x.</param>
        /// <param name="indx">The indices of the nonzero entries of x.</param>
        /// <param name="y">The array y.</param>
        /// <returns>Returns the dot product.</returns>
        public virtual TReal DotProduct(int n, Array1D<TReal> x, Array1D<int> indx, ArraySlice<TReal> y)
        {
            // Only the three references are checked. n is not checked against the lengths of x or
            // indx, and a zero or negative n skips the loop.
            if (ReferenceEquals(x, null))
                throw new ArgumentNullException("x");
            if (ReferenceEquals(indx, null))
                throw new ArgumentNullException("indx");
            if (ReferenceEquals(y, null))
                throw new ArgumentNullException("y");

            // Starting from zero means n = 0 returns zero rather than failing.
            TReal dbl = Operations<TReal>.Zero;

            // n alone bounds the loop. Entries of x past n are ignored, and n larger than x or
            // indx fails on the indexer.
            for (int i = 0; i < n; i++)
            {
                int ind = indx[i];
                // Each term uses the element position in y named by indx[i], not i. If an index
                // appears twice in indx, its y entry contributes twice. Example: x = {2, 3}, indx
                // = {1, 1}, y[1] = 5 gives 2*5 + 3*5 = 25.
                dbl = Operations<TReal>.Add(dbl, Operations<TReal>.Multiply(x[i], y[ind]));
            }
            return dbl;
        }

        /// <summary>
        /// Let y be n entries of an m-vector y stored in sparse format. Performs the vector operation y <- y + alpha * x, where alpha is a scalar.
        /// </summary>
        /// <remarks>
        /// This function performs the "addition" of a constant multiple of a vector x
        /// stored in sparse format to a vector y stored in full format.
        /// The addition is in-place and only the entries of y indexed by indx are affected,
        /// so the full length of y is not required, but the highest index referenced in indx
        /// must be less than the length of y.
        /// </remarks>
        /// <param name="n">Number of nonzero entries of x.</param>
        /// <param name="alpha">A scalar.</param>
        /// <param name="x">n entries in the vector x.</param>
        /// <param name="indx">The indices of the n nonzero entries of x.</param>
        /// <param name="y">The full-storage vector y.</param>
        public virtual void ScaleAndAddInPlace(int n, TReal alpha, Array1D<TReal> x, Array1D<int> indx, ArraySlice<TReal> y)
        {
            // As with the dot product, n is not checked against the array lengths, and n <= 0
            // leaves y unchanged.
            if (ReferenceEquals(x, null))
                throw new ArgumentNullException("x");
            if (ReferenceEquals(indx, null))
                throw new ArgumentNullException("indx");
            if (ReferenceEquals(y, null))
                throw new ArgumentNullException("y");

            // Stride and offset are read once outside the loop, so each target position is
            // computed directly into the backing array rather than through the slice indexer.
            int yStride = y.Stride;
            int yOffset = y.Offset;
            for (int i = 0; i < n; i++)
            {
                int ind = indx[i];
                // The element position maps to y.Values as offset + index * stride. Example:
                // offset 2, stride 3 and indx[i] = 4 give array position 14.
                var j = yOffset + ind * yStride;
                // Each step reads and writes the same array element. A repeated index in indx
                // therefore accumulates: indx = {4, 4} adds alpha*x[0] + alpha*x[1] to element 4.
                y.Values[j] = Operations<TReal>.Add(y.Values[j], Operations<TReal>.Multiply(alpha, x[i]));
            }
        }

        /// <summary>
        /// Let x be n entries of an m-vector x stored in sparse format. Gathers the vector x from y.
        /// </summary>
        /// <remarks>
        /// This function copies array entries of y to the vector x stored in sparse format.
        /// Only the entries in y indexed by indx are copied to x.
        /// </remarks>
        /// <param name="n">Number of nonzero entries of x.</param>
        /// <param name="y">The vector y.</param>
        /// <param name="x">n entries in the vector x.</param>
        /// <param name="indx">The indices of the n nonzero entries of x.</param>
        public virtual void Gather(int n, ArraySlice<TReal> y, Array1D<TReal> x, Array1D<int> indx)
        {
            // n is not checked against the array lengths, and n <= 0 copies nothing.
            if (ReferenceEquals(x, null))
                throw new ArgumentNullException("x");
            if (ReferenceEquals(indx, null))
                throw new ArgumentNullException("indx");
            if (ReferenceEquals(y, null))
                throw new ArgumentNullException("y");

            // The backing arrays, offsets and stride are read into locals so that the loops index
            // raw arrays. x is written at position i + offset, and indx is read at position i +
            // offset.
            TReal[] xV = x.Values;
            TReal[] yV = y.Values;
            int[] iV = indx.Values;

            var xO = x.Offset;
            var yO = y.Offset;
            var iO = indx.Offset;
            var yS = y.Stride;

            // With stride 1, the multiply by the stride drops out. Both branches compute offset +
            // stride * index into y.Values.
            if (yS == 1)
                // Optimized for stride 1
                for (int i = 0; i < n; i++)
                {
                    // Example: y offset 5 and indx entry 3 read yV[8] into x's first slot, xV[xO].
                    xV[i + xO] = yV[iV[i + iO] + yO];
                }
            else
                for (int i = 0; i < n; i++)
                {
                    // Example: y stride 2, offset 1 and indx entry 3 read yV[7].
                    xV[i + xO] = yV[yS * iV[i + iO] + yO];
                }
        }

        /// <summary>
        /// Let x be n entries of an m-vector x stored in sparse format. Gathers the vector x from y, and places zeroes back in the source.
        /// </summary>
        /// <remarks>
        /// This function copies array entries of y to the vector x stored in sparse format.
        /// Only the entries in y indexed by indx are copied to x.
        /// and replaces corresponding copied entries in y with zeros.
        /// </remarks>
        /// <param name="n">Number of nonzero entries of x.</param>
        /// <param name="y">The vector y.</param>
        /// <param name="x">n entries in the vector x.</param>
        /// <param name="indx">The indices of the n nonzero entries of x.</param>
        public virtual void GatherAndZero(int n, ArraySlice<TReal> y, Array1D<TReal> x, Array1D<int> indx)
        {
            // n is not checked against the array lengths, and n <= 0 changes neither vector.
            if (ReferenceEquals(x, null))
                throw new ArgumentNullException("x");
            if (ReferenceEquals(indx, null))
                throw new ArgumentNullException("indx");
            if (ReferenceEquals(y, null))
                throw new ArgumentNullException("y");

            // A single zero value is fetched once and reused for every cleared entry.
            TReal zero = Operations<TReal>.Zero;
            // Both branches do the same work through GetIndex, which maps an element index of y to
            // its position in y.Values.
            if (y.Stride == 1)
                // Optimized for stride 1
                for (int i = 0; i < n; i++)
                {
                    // The value must be copied into x before the source is cleared. Reversing the
                    // two writes would fill x with zeros.
                    int j = y.GetIndex(indx[i]);
                    x[i] = y.Values[j];
                    // If an index occurs twice in indx, the second copy reads the zero written by
                    // the first. x then holds the value only at the first occurrence and zero at
                    // the later one.
                    y.Values[j] = zero;
                }
            else
                for (int i = 0; i < n; i++)
                {
                    // Same mapping as the stride-1 branch. For a stride other than 1, GetIndex
                    // applies the stride to the element index.
                    int j = y.GetIndex(indx[i]);
                    x[i] = y.Values[j];
                    y.Values[j] = zero;
                }
        }

        /// <summary>
        /// Let x be n entries of an m-vector x stored in sparse format. Scatters the vector x into y.
        /// </summary>
        /// <remarks>
        /// This function copies the entries of a vector x stored in sparse format
        /// to an array y in full storage format.
        /// The entries of y indexed by indx are overwritten by corresponding entries of x.
        /// </remarks>
        /// <param name="n">Number of nonzero entries of x.</param>
        /// <param name="x">n entries in the vector x.</param>
        /// <param name="indx">The indices of the n nonzero entries of x.</param>
        /// <param name="y">The output vector y.</param>
        public void Scatter(int n, Array1D<TReal> x, Array1D<int> indx, ArraySlice<TReal> y)
        {
            // Scatter is not virtual, so back ends cannot replace it. n is not checked against the
            // array lengths, and n <= 0 writes nothing.
            if (ReferenceEquals(x, null))
                throw new ArgumentNullException("x");
            if (ReferenceEquals(indx, null))
                throw new ArgumentNullException("indx");
            if (ReferenceEquals(y, null))
                throw new ArgumentNullException("y");

            // Entries of y not named in indx are left as they were. Scatter does not clear the
            // rest of y.
            for (int i = 0; i < n; i++)
            {
                // Writes happen in order, so for a repeated index the last occurrence wins.
                // Example: indx = {2, 2} with x = {7, 9} leaves y[2] = 9.
                y[indx[i]] = x[i];
            }
        }

        #endregion
        #region Complex BLAS Level 1 operations

        /// <summary>
        /// Let y be n entries of an m-vector y stored in sparse format. Calculates the dot product of x and y.
        /// </summary>
        /// <remarks>
        /// This function computes the dot product of a vector x stored in sparse format
        /// with a vector y stored in full format.
        /// The indices of the nonzero entries of x are stored in indx.
        /// The function accesses only the entries of y corresponding to the nonzero
        /// entries of x, and these entries are determined by indx.
        /// The full length of y is not required, but the highest index referenced
        /// in indx must be less than the length of y.
        /// </remarks>
        /// <param name="n">Number of nonzero entries of x.</param>
        /// <param name="x">The n entries in x.</param>
        /// <param name="indx">The indices of the nonzero entries of x.</param>
        /// <param name="y">The array y.</param>
        /// <returns>Returns the dot product.</returns>
        public virtual TComplex DotProduct(int n, Array1D<TComplex> x, Array1D<int> indx, ArraySlice<TComplex> y)
        {
            // Only the references are checked. n bounds the loop, and n <= 0 returns the complex
            // zero.
            if (ReferenceEquals(x, null))
                throw new ArgumentNullException("x");
            if (ReferenceEquals(indx, null))
                throw new ArgumentNullException("indx");
            if (ReferenceEquals(y, null))
                throw new ArgumentNullException("y");

            // Accumulation starts at the complex zero, so an empty index set yields zero.
            TComplex dbl = Operations<TComplex>.Zero;

            for (int i = 0; i < n; i++)
            {
                int ind = indx[i];
                // Neither operand is conjugated, so this is the plain sum of x[i]*y[indx[i]], not
                // a Hermitian inner product. A repeated index counts its y entry once per
                // occurrence.
                dbl = Operations<TComplex>.Add(dbl, Operations<TComplex>.Multiply(x[i], y[ind]));
            }
            return dbl;
        }

        /// <summary>
        /// Let y be n entries of an m-vector y stored in sparse format. Performs the vector operation y <- y + alpha * x, where alpha is a scalar.
        /// </summary>
        /// <remarks>
        /// This function performs the "addition" of a constant multiple of a vector x
        /// stored in sparse format to a vector y stored in full format.
        /// The addition is in-place and only the entries of y indexed by indx are affected,
        /// so the full length of y is not required, but the highest index referenced in indx
        /// must be less than the length of y.
        /// </remarks>
        /// <param name="n">Number of nonzero entries of x.</param>
        /// <param name="alpha">A scalar.</param>
        /// <param name="x">n entries in the vector x.</param>
        /// <param name="indx">The indices of the n nonzero entries of x.</param>
        /// <param name="y">The full-storage vector y.</param>
        public virtual void ScaleAndAddInPlace(int n, TComplex alpha, Array1D<TComplex> x, Array1D<int> indx, ArraySlice<TComplex> y)
        {
            // n is not checked against the array lengths, and n <= 0 leaves y unchanged.
            if (ReferenceEquals(x, null))
                throw new ArgumentNullException("x");
            if (ReferenceEquals(indx, null))
                throw new ArgumentNullException("indx");
            if (ReferenceEquals(y, null))
                throw new ArgumentNullException("y");

            // Unlike the real overload, this goes through the slice indexer for every element
            // rather than computing array positions from the stride and offset.
            for (int i = 0; i < n; i++)
            {
                int ind = indx[i];
                // Read-modify-write on the same element, so repeated indices accumulate their
                // scaled contributions.
                y[ind] = Operations<TComplex>.Add(y[ind], Operations<TComplex>.Multiply(alpha, x[i]));
            }
        }

        /// <summary>
        /// Let x be n entries of an m-vector x stored in sparse format. Gathers the vector x from y.
        /// </summary>
        /// <remarks>
        /// This function copies array entries of y to the vector x stored in sparse format.
        /// Only the entries in y indexed by indx are copied to x.
        /// </remarks>
        /// <param name="n">Number of nonzero entries of x.</param>
        /// <param name="y">The vector y.</param>
        /// <param name="x">n entries in the vector x.</param>
        /// <param name="indx">The indices of the n nonzero entries of x.</param>
        public virtual void Gather(int n, ArraySlice<TComplex> y, Array1D<TComplex> x, Array1D<int> indx)
        {
            // n is not checked against the array lengths, and n <= 0 copies nothing.
            if (ReferenceEquals(x, null))
                throw new ArgumentNullException("x");
            if (ReferenceEquals(indx, null))
                throw new ArgumentNullException("indx");
            if (ReferenceEquals(y, null))
                throw new ArgumentNullException("y");

            for (int i = 0; i < n; i++)
            {
                // Indexers apply each array's own layout. Entries of x past n are left untouched.
                x[i] = y[indx[i]];
            }
        }

        /// <summary>
        /// Let x be n entries of an m-vector x stored in sparse format. Gathers the vector x from y, and places zeroes back in the source.
        /// </summary>
        /// <remarks>
        /// This function copies array entries of y to the vector x stored in sparse format.
        /// Only the entries in y indexed by indx are copied to x.
        /// and replaces corresponding copied entries in y with zeros.
        /// </remarks>
        /// <param name="n">Number of nonzero entries of x.</param>
        /// <param name="y">The vector y.</param>
        /// <param name="x">n entries in the vector x.</param>
        /// <param name="indx">The indices of the n nonzero entries of x.</param>
        public virtual void GatherAndZero(int n, ArraySlice<TComplex> y, Array1D<TComplex> x, Array1D<int> indx)
        {
            // n is not checked against the array lengths, and n <= 0 changes neither vector.
            if (ReferenceEquals(x, null))
                throw new ArgumentNullException("x");
            if (ReferenceEquals(indx, null))
                throw new ArgumentNullException("indx");
            if (ReferenceEquals(y, null))
                throw new ArgumentNullException("y");

            // The zero is fetched once and reused for every cleared entry.
            TComplex zero = Operations<TComplex>.Zero;
            for (int i = 0; i < n; i++)
            {
                int ind = indx[i];
                // The copy must precede the clear. Reversing the two lines would fill x with
                // zeros.
                x[i] = y[ind];
                // A repeated index sees zero on its later occurrences, so only the first
                // occurrence in x receives the value.
                y[ind] = zero;
            }
        }

        /// <summary>
        /// Let x be n entries of an m-vector x stored in sparse format. Scatters the vector x into y.
        /// </summary>
        /// <remarks>
        /// This function copies the entries of a vector x stored in sparse format
        /// to an array y in full storage format.
        /// The entries of y indexed by indx are overwritten by corresponding entries of x.
        /// </remarks>
        /// <param name="n">Number of nonzero entries of x.</param>
        /// <param name="x">n entries in the vector x.</param>
        /// <param name="indx">The indices of the n nonzero entries of x.</param>
        /// <param name="y">The output vector y.</param>
        public void Scatter(int n, Array1D<TComplex> x, Array1D<int> indx, ArraySlice<TComplex> y)
        {
            // Not virtual, like the real overload. n is not checked against the array lengths, and
            // n <= 0 writes nothing.
            if (ReferenceEquals(x, null))
                throw new ArgumentNullException("x");
            if (ReferenceEquals(indx, null))
                throw new ArgumentNullException("indx");
            if (ReferenceEquals(y, null))
                throw new ArgumentNullException("y");

            for (int i = 0; i < n; i++)
            {
                // Entries not listed in indx are left as they were. With repeated indices, the
                // last write wins.
                y[indx[i]] = x[i];
            }
        }
        #endregion
    }
}
