namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    /// <summary>
    /// Interface for the basic linear algebra operations (BLAS and LAPACK).
    /// </summary>
    /// <typeparam name="T">
    /// The type of elements for which the operations are defined.
    /// </typeparam>
    /// <typeparam name="TVector">
    /// The vector backing type.
    /// </typeparam>
    /// <typeparam name="TMatrix">
    /// The matrix backing type.
    /// </typeparam>
    public partial interface ILinearAlgebraOperations<T, TVector, TMatrix> : Extreme.Providers.IImplementation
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
        void MultiplyInPlace(int n, T alpha, TVector x);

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
        void MultiplyAndAddInPlace(int n, T alpha, TVector x, TVector y);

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
        void Swap(int n, TVector x, TVector y);

        /// <summary>
        /// Copies the first n elements of x into y (BLAS COPY). x is only read; y is overwritten.
        /// </summary>
        void Copy(int n, TVector x, TVector y);

        /// <summary>
        /// Returns the Euclidean norm of a vector.
        /// </summary>
        /// <remarks>
        /// <para>
        /// The Euclidean norm is computed as the square root of the sum of the
        /// squares of the elements of the vector.
        /// </para>
        /// </remarks>
        T TwoNorm(int n, TVector x);

        /// <summary>
        /// Returns the one-norm of a vector.
        /// </summary>
        /// <remarks>
        /// <para>
        /// The one-norm is computed as the sum of the absolute values of the elements
        /// of the vector.
        /// </para>
        /// </remarks>
        T OneNorm(int n, TVector x);

        /// <summary>
        /// Returns the index of the element with the maximum absolute value.
        /// </summary>
        /// <returns>
        /// The 0-based index of the element of the vector <paramref name="x"/>
        /// with the largest absolute value.
        /// </returns>
        int AbsoluteMaxIndex(int n, TVector x);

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
        void Rotate(int n, TVector x, TVector y, T c, T s);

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
            T alpha, TMatrix a, TVector x,
            T beta, TVector y);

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
            TMatrix a, TVector x);

        /// <summary>
        /// Solves op(a)*x = b in place (BLAS TRSV), with the solution overwriting x. Only the
        /// stored triangle of a is read.
        /// </summary>
        void TriangularSolveInPlace(
            MatrixTriangle storedTriangle, TransposeOperation transposeOperation,
            MatrixDiagonal diagonal, int n,
            TMatrix a, TVector x);

        /// <summary>
        /// Computes y = alpha*a*x + beta*y for a symmetric a (BLAS SYMV). Only storedTriangle of a
        /// is referenced.
        /// </summary>
        void SymmetricMultiplyAndAddInPlace(
            MatrixTriangle storedTriangle, int n,
            T alpha, TMatrix a,
            TVector x, T beta, TVector y);

        #endregion

        #region Rank updates

        /// <summary>
        /// General rank-1 update a = alpha*x*y' + a (BLAS GER). a is m by n.
        /// </summary>
        void RankUpdate(int m, int n,
            T alpha, TVector x, TVector y,
            TMatrix a);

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
            T alpha, TVector x,
            TMatrix a);
        /// <summary>
        /// Symmetric rank-2 update (BLAS SYR2). Only storedTriangle of a is read and written.
        /// </summary>
        void SymmetricRankUpdate(
            MatrixTriangle storedTriangle, int n,
            T alpha, TVector x, TVector y,
            TMatrix a);

        #endregion

        #region Band matrix-vector operations

        /// <summary>
        /// Band matrix-vector product (BLAS GBMV). a is in band storage with kl+ku+1 rows.
        /// </summary>
        void BandMultiplyAndAddInPlace(
            TransposeOperation transposeOperation, int m, int n, int kl, int ku,
            T alpha, TMatrix a,
            TVector x,
            T beta, TVector y);

        /// <summary>
        /// Symmetric band product (BLAS SBMV). Band storage holds k+1 rows.
        /// </summary>
        void BandSymmetricMultiplyAndAddInPlace(
            MatrixTriangle storedTriangle, int n, int k,
            T alpha,
            TMatrix a,
            TVector x, T beta,
            TVector y);

        /// <summary>
        /// Triangular band product (BLAS TBMV). The result overwrites x.
        /// </summary>
        void BandTriangularMultiplyInPlace(
            MatrixTriangle storedTriangle,
            TransposeOperation transposeOperation, MatrixDiagonal diagonal,
            int n, int k, TMatrix a,
            TVector x);

        /// <summary>
        /// Triangular band solve (BLAS TBSV). The solution overwrites the right-hand side in x.
        /// </summary>
        void BandTriangularSolveInPlace(
            MatrixTriangle storedTriangle,
            TransposeOperation transposeOperation, MatrixDiagonal diagonal,
            int n, int k,
            TMatrix a, TVector x);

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
            TMatrix a, TMatrix b, T beta,
            TMatrix c);

        /// <summary>
        /// Symmetric matrix-matrix product (BLAS SYMM). side selects a*b or b*a.
        /// </summary>
        void SymmetricMultiplyAndAddInPlace(
            MatrixOperationSide side, MatrixTriangle storedTriangle,
            int m, int n,
            T alpha, TMatrix a,
            TMatrix b, T beta, TMatrix c);

        /// <summary>
        /// Triangular matrix-matrix product (BLAS TRMM). The result overwrites b.
        /// </summary>
        void TriangularMultiplyInPlace(
            MatrixOperationSide side, MatrixTriangle storedTriangle,
            TransposeOperation transA,
            MatrixDiagonal diag, int m, int n, T alpha,
            TMatrix a, TMatrix b);

        /// <summary>
        /// Triangular solve with many right-hand sides (BLAS TRSM). The solution overwrites b.
        /// </summary>
        void TriangularSolveInPlace(
            MatrixOperationSide side, MatrixTriangle storedTriangle, TransposeOperation transA,
            MatrixDiagonal diag, int m, int n, T alpha,
            TMatrix a, TMatrix b);

        /// <summary>
        /// Symmetric rank-k update (BLAS SYRK). Only storedTriangle of c is updated.
        /// </summary>
        void SymmetricRankUpdate(
            MatrixTriangle storedTriangle, TransposeOperation trans,
            int n, int k, T alpha,
            TMatrix a, T beta,
            TMatrix c);

        /// <summary>
        /// Symmetric rank-2k update (BLAS SYR2K).
        /// </summary>
        void SymmetricRankUpdate(
            MatrixTriangle storedTriangle,
            TransposeOperation trans, int n, int k,
            T alpha,
            TMatrix a, TMatrix b,
            T beta,
            TMatrix c);
        #endregion
    }
}
