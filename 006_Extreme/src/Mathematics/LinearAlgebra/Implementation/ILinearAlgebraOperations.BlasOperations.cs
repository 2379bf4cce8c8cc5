namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    /// <summary>
    /// Interface for the basic linear algebra operations (BLAS and LAPACK).
    /// </summary>
    /// <typeparam name="T">
    /// The type of elements for which the operations are defined.
    /// </typeparam>
    public partial interface ILinearAlgebraOperations<T> : Extreme.Providers.IImplementation
    {
        #region Vector operations

        /// <summary>
        /// Scales a vector by the given scalar.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Each element of the vector <paramref name="x"/> is multiplied
        /// by <paramref name="alpha"/>. The length <paramref name="n"/>
        /// determines the number of elements read. The stride determines
        /// the elements read and must be positive.
        /// </para>
        /// </remarks>
        void MultiplyInPlace(int n, T alpha, Collections.ArraySlice<T> x);

        /// <summary>
        /// Scales a vector by the given scalar and adds another vector.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Each element of the vector <paramref name="x"/> is multiplied
        /// by <paramref name="alpha"/> and added to the corresponding element
        /// of the vector <paramref name="y"/>.
        /// The length <paramref name="n"/>
        /// determines the number of elements read from <paramref name="x"/>.
        /// The stride determines the elements read and must be positive.
        /// </para>
        /// </remarks>
        void MultiplyAndAddInPlace(int n, T alpha, Collections.ArraySlice<T> x, Collections.ArraySlice<T> y);

        /// <summary>
        /// Interchanges two vectors.
        /// </summary>
        /// <param name="n">
        /// The number of elements to swap. This must be less than
        /// or equal to the minimum length of <paramref name="x"/>
        /// and <paramref name="y"/>.
        /// </param>
        /// <param name="x">
        /// One of the vectors to swap.
        /// </param>
        /// <param name="y">
        /// The other vector to swap.
        /// </param>
        void Swap(int n, Collections.ArraySlice<T> x, Collections.ArraySlice<T> y);

        /// <summary>
        /// Copies the first n elements of x into y (BLAS COPY). x is only read; y is overwritten.
        /// </summary>
        void Copy(int n, Collections.ArraySlice<T> x, Collections.ArraySlice<T> y);

        /// <summary>
        /// Returns the Euclidean norm of a vector.
        /// </summary>
        /// <remarks>
        /// <para>
        /// The Euclidean norm is computed as the square root of the sum of the
        /// squares of the elements of the vector.
        /// </para>
        /// </remarks>
        T TwoNorm(int n, Collections.ArraySlice<T> x);

        /// <summary>
        /// Returns the one-norm of a vector.
        /// </summary>
        /// <remarks>
        /// <para>
        /// The one-norm is computed as the sum of the absolute values of the elements
        /// of the vector.
        /// </para>
        /// </remarks>
        T OneNorm(int n, Collections.ArraySlice<T> x);

        /// <summary>
        /// Returns the index of the element with the maximum absolute value.
        /// </summary>
        /// <returns>
        /// The 0-based index of the element of the vector <paramref name="x"/>
        /// with the largest absolute value.
        /// </returns>
        int AbsoluteMaxIndex(int n, Collections.ArraySlice<T> x);

        /// <summary>
        /// Creates a Givens rotation to annihilate the second entry in a vector.
        /// </summary>
        /// <remarks>
        /// The Givens rotation matrix is defined as
        /// <c>[c s; -s c]</c>, where <c>c^2 + s^2 = 1</c>. It achieves the
        /// transformation <c>[c s; -s c]*[a; b] = [r; 0]</c>.
        /// </remarks>
        void CreateGivensRotation(ref T a, ref T b, ref T c, ref T s);

        /// <summary>
        /// Applies a plane rotation to a pair of vectors.
        /// </summary>
        /// <remarks>
        /// <para>
        /// If <c>x</c> and <c>y</c> are the two vectors, and applies
        /// the plane rotation <c>[c s; -s c]</c> to the vectors:<br/>
        /// <c>[out_x; out_y] = [c s; -s c]*[in_x; in_y]</c>.
        /// </para>
        /// </remarks>
        void Rotate(int n, Collections.ArraySlice<T> x, Collections.ArraySlice<T> y, T c, T s);

        #endregion

        #region Full matrix vector operations

        /// <summary>
        /// Multiplies a general matrix with a vector and adds the result to
        /// another vector.
        /// </summary>
        /// <remarks>
        /// <para>
        /// This method implements the DGEMV family of operations, which perform
        /// the matrix-vector multiplication.
        /// </para>
        /// </remarks>
        void MultiplyAndAddInPlace(
            TransposeOperation transposeOperation, int m, int n,
            T alpha, Collections.Array2D<T> a, Collections.ArraySlice<T> x,
            T beta, Collections.ArraySlice<T> y);

        /// <summary>
        /// Multiplies a triangular matrix with a vector.
        /// </summary>
        /// <remarks>
        /// <para>
        /// The elements of <paramref name="x"/> are overwritten with the results.
        /// </para>
        /// </remarks>
        void TriangularMultiplyInPlace(
            MatrixTriangle storedTriangle, TransposeOperation transposeOperation,
            MatrixDiagonal diagonal, int n,
            Collections.Array2D<T> a, Collections.ArraySlice<T> x);

        /// <summary>
        /// Solves op(a)*x = b for one triangular matrix a (BLAS TRSV). On entry x holds b and on
        /// exit it holds the solution. Only the stored triangle of a is read, and a unit diagonal
        /// is assumed rather than read when diagonal says so.
        /// </summary>
        void TriangularSolveInPlace(
            MatrixTriangle storedTriangle, TransposeOperation transposeOperation,
            MatrixDiagonal diagonal, int n,
            Collections.Array2D<T> a, Collections.ArraySlice<T> x);

        /// <summary>
        /// Computes y = alpha*a*x + beta*y for a symmetric a (BLAS SYMV). Only storedTriangle of a
        /// is referenced, so the other triangle may hold anything.
        /// </summary>
        void SymmetricMultiplyAndAddInPlace(
            MatrixTriangle storedTriangle, int n,
            T alpha, Collections.Array2D<T> a,
            Collections.ArraySlice<T> x, T beta, Collections.ArraySlice<T> y);

        #endregion

        #region Rank updates

        /// <summary>
        /// General rank-1 update a = alpha*x*y' + a (BLAS GER). a is m by n, x supplies m elements
        /// and y supplies n.
        /// </summary>
        void RankUpdate(int m, int n,
            T alpha, Collections.ArraySlice<T> x, Collections.ArraySlice<T> y,
            Collections.Array2D<T> a);

        /// <summary>
        /// Performs a symmetric rank 1 update.
        /// </summary>
        /// <remarks>
        /// <para>
        /// This method returns <c>a</c> = <c>alpha*x*x'</c> +<c>a</c>
        /// where
        /// alpha is real, a is an n by n symmetric matrix and x is
        /// a vector.
        /// </para>
        /// <para>
        /// This routine corresponds to the DSYR family of functions.
        /// </para>
        /// </remarks>
        void SymmetricRankUpdate(
            MatrixTriangle storedTriangle, int n,
            T alpha, Collections.ArraySlice<T> x,
            Collections.Array2D<T> a);
        /// <summary>
        /// Symmetric rank-2 update a = alpha*x*y' + alpha*y*x' + a (BLAS SYR2). Only storedTriangle
        /// of a is read and written.
        /// </summary>
        void SymmetricRankUpdate(
            MatrixTriangle storedTriangle, int n,
            T alpha, Collections.ArraySlice<T> x, Collections.ArraySlice<T> y,
            Collections.Array2D<T> a);

        #endregion

        #region Band matrix-vector operations

        /// <summary>
        /// Band matrix-vector product y = alpha*op(a)*x + beta*y (BLAS GBMV). a is held in band
        /// storage with kl sub-diagonals and ku super-diagonals, so it has kl+ku+1 stored rows.
        /// </summary>
        void BandMultiplyAndAddInPlace(
            TransposeOperation transposeOperation, int m, int n, int kl, int ku,
            T alpha, Collections.Array2D<T> a,
            Collections.ArraySlice<T> x,
            T beta, Collections.ArraySlice<T> y);

        /// <summary>
        /// Symmetric band product (BLAS SBMV). k is the number of off-diagonals in storedTriangle,
        /// so band storage holds k+1 rows.
        /// </summary>
        void BandSymmetricMultiplyAndAddInPlace(
            MatrixTriangle storedTriangle, int n, int k,
            T alpha,
            Collections.Array2D<T> a,
            Collections.ArraySlice<T> x, T beta,
            Collections.ArraySlice<T> y);

        /// <summary>
        /// Triangular band product x = op(a)*x (BLAS TBMV). The result overwrites x, and k counts
        /// the off-diagonals.
        /// </summary>
        void BandTriangularMultiplyInPlace(
            MatrixTriangle storedTriangle,
            TransposeOperation transposeOperation, MatrixDiagonal diagonal,
            int n, int k, Collections.Array2D<T> a,
            Collections.ArraySlice<T> x);

        /// <summary>
        /// Triangular band solve (BLAS TBSV). On entry x holds the right-hand side and it is
        /// overwritten by the solution. No singularity test is implied.
        /// </summary>
        void BandTriangularSolveInPlace(
            MatrixTriangle storedTriangle,
            TransposeOperation transposeOperation, MatrixDiagonal diagonal,
            int n, int k,
            Collections.Array2D<T> a, Collections.ArraySlice<T> x);

        #endregion

        #region Matrix-matrix operations

        /// <summary>
        /// Multiplies two general matrices, adds the result to a third.
        /// </summary>
        /// <remarks>
        /// <para>
        /// This method performs the matrix-matrix multiplication using the
        /// general matrix-matrix multiplication operation (GEMM):<br/>
        /// <c>c = alpha*op(a)*op(b) + beta*c</c>,
        /// where <c>alpha</c> and <c>beta</c> are scalars,
        /// <c>a</c>, <c>b</c> and <c>c</c> are the three matrices, and
        /// <c>op(a)</c> is one of <c>a</c>, <c>trans(a)</c> and <c>conj(trans(a))</c>.
        /// </para>
        /// </remarks>
        void MultiplyAndAddInPlace(
            TransposeOperation transA, TransposeOperation transB,
            int m, int n, int k, T alpha,
            Collections.Array2D<T> a, Collections.Array2D<T> b, T beta,
            Collections.Array2D<T> c);

        /// <summary>
        /// Computes c = alpha*a*b + beta*c, or alpha*b*a + beta*c, with a symmetric (BLAS SYMM).
        /// side chooses which; a is m by m on the left and n by n on the right.
        /// </summary>
        void SymmetricMultiplyAndAddInPlace(
            MatrixOperationSide side, MatrixTriangle storedTriangle,
            int m, int n,
            T alpha, Collections.Array2D<T> a,
            Collections.Array2D<T> b, T beta, Collections.Array2D<T> c);

        /// <summary>
        /// Computes b = alpha*op(a)*b or b = alpha*b*op(a) for a triangular a (BLAS TRMM). b is
        /// overwritten by the result.
        /// </summary>
        void TriangularMultiplyInPlace(
            MatrixOperationSide side, MatrixTriangle storedTriangle,
            TransposeOperation transA,
            MatrixDiagonal diag, int m, int n, T alpha,
            Collections.Array2D<T> a, Collections.Array2D<T> b);

        /// <summary>
        /// Solves op(a)*X = alpha*b or X*op(a) = alpha*b (BLAS TRSM). The solution X overwrites b.
        /// </summary>
        void TriangularSolveInPlace(
            MatrixOperationSide side, MatrixTriangle storedTriangle, TransposeOperation transA,
            MatrixDiagonal diag, int m, int n, T alpha,
            Collections.Array2D<T> a, Collections.Array2D<T> b);

        /// <summary>
        /// Symmetric rank-k update c = alpha*a*a' + beta*c, or with a'*a when trans is set (BLAS
        /// SYRK). c is n by n, and only storedTriangle is updated.
        /// </summary>
        void SymmetricRankUpdate(
            MatrixTriangle storedTriangle, TransposeOperation trans,
            int n, int k, T alpha,
            Collections.Array2D<T> a, T beta,
            Collections.Array2D<T> c);

        /// <summary>
        /// Symmetric rank-2k update c = alpha*a*b' + alpha*b*a' + beta*c (BLAS SYR2K). Only
        /// storedTriangle of c is updated.
        /// </summary>
        void SymmetricRankUpdate(
            MatrixTriangle storedTriangle,
            TransposeOperation trans, int n, int k,
            T alpha,
            Collections.Array2D<T> a, Collections.Array2D<T> b,
            T beta,
            Collections.Array2D<T> c);
        #endregion
    }
}
