namespace Extreme.Mathematics.LinearAlgebra.Complex.BlasInterface
{
    /// <summary>
    /// Represents an implementation of the complex BLAS level 3 routines.
    /// </summary>
    public abstract class ComplexBlasLevel3
    {
        /// <summary>
        /// Performs the matrix-matrix operations
        /// <c>C := alpha*A*B + beta*C</c>
        /// or
        /// <c>C := alpha*A'*B + beta*C</c>
        /// or
        /// <c>C := alpha*A*B' + beta*C</c>
        /// or
        /// <c>C := alpha*A'*B' + beta*C</c>
        /// or
        /// <c>C := alpha*conjg(A)*conjg(B) + beta*C</c>
        /// or  
        /// where
        /// alpha and beta are scalars,
        /// op( A ) is one  of
        /// op( A ) = A   or   op( A ) = A'  or  op( A ) = conjg( A' ),
        /// op( B ) is one  of
        /// op( B ) = B   or   op( B ) = B'  or  op( B ) = conjg( B' ),  and
        /// <c>C</c> is an m by n matrix.
        /// </summary>
        /// <param name="transA">On entry, transA specifies the form of <c>op( A )</c>
        ///           to be used in the matrix multiplication as follows:
        ///        <c>TransposeOperation.None</c>:  op( A ) = A.
        ///        <c>TransposeOperation.Transpose</c>:  op( A ) = A'.
        ///        <c>TransposeOperation.ConjugateTranspose</c> or <c>TransposeOperation.Conjugate</c>
        ///                    op( A ) = conjg( A' ).</param>
        /// <param name="transB">On entry, transB specifies the form of <c>op( B )</c>
        ///           to be used in the matrix multiplication as follows:
        ///        <c>TransposeOperation.None</c>:  op( B ) = B.
        ///        <c>TransposeOperation.Transpose</c>:  op( B ) = B'.
        ///        <c>TransposeOperation.ConjugateTranspose</c> or <c>TransposeOperation.Conjugate</c>:
        ///                   op( B ) = conjg( B' ).</param>
        /// <param name="m">On entry,  m  specifies  the number  of rows  of the  matrix
        /// <c>op( A )</c>  and of the  matrix  C.  m  must  be at least  zero.</param>
        /// <param name="n">On entry,  n  specifies the number  of columns of the matrix
        ///          <c>op( B )</c>  and the number of columns of the matrix C. n  must be at least zero.</param>
        /// <param name="k">On entry,  k  specifies  the number of columns of the matrix
        ///          <c>op( A )</c>  and the number of rows of the matrix op( B ). k  must  be at least  zero.</param>
        /// <param name="alpha">On entry, alpha specifies the scalar alpha.</param>
        /// <param name="a">An array containing the matrix A.</param>
        /// <param name="aOffset">Offset of the first element of a.</param>
        /// <param name="lda">On entry, lda specifies the first dimension of A as declared
        /// in the calling (sub) program. When  transA = TransposeOperation.None,
        /// then lda must be at least max( 1, m ), otherwise lda must be at least max( 1, k ).</param>
        /// <param name="b">An array  containing the matrix B.</param>
        /// <param name="bOffset">Offset of the first element of b.</param>
        /// <param name="ldb">On entry, ldb specifies the first dimension of B as
        /// declared in the calling (sub) program. When <c>transB = TransposeOperation.None</c>,
        /// ldb must be at least max( 1, k ), otherwise ldb must be at least max( 1, n ).</param>
        /// <param name="beta">On entry,  beta  specifies the scalar  beta.</param>
        /// <param name="c">An array containing the matrix C.</param>
        /// <param name="cOffset">Offset of the first element of c.</param>
        /// <param name="ldc">On entry, ldc specifies the first dimension of C as declared
        /// in the calling (sub) program. ldc must be at least
        /// max( 1, m ).</param>
        public abstract void Zgemm(TransposeOperation transA, TransposeOperation transB, int m, int n, int k, DoubleComplex alpha, DoubleComplex[] a, int aOffset, int lda, DoubleComplex[] b, int bOffset, int ldb, DoubleComplex beta, DoubleComplex[] c, int cOffset, int ldc);

        /// <summary>
        /// Performs the matrix-matrix operations
        /// <c>C := alpha*A*B + beta*C</c>, or
        /// <c>C := alpha*B*A + beta*C</c>,
        /// where alpha and beta are scalars, A is an hermitian 
        /// matrix and
        /// B and C are m by n matrices.
        /// </summary>
        /// <param name="side">On entry, side specifies whether the hermitian matrix A
        /// appears on the left or right in the matrix multiplication as follows:
        ///        <c>MatrixOperationSide.Left</c>:  C := alpha*A*B + beta*C.
        ///        <c>MatrixOperationSide.Right</c>:  C := alpha*B*A + beta*C.</param>
        /// <param name="triangleMode">On entry, triangleMode specifies whether the
        /// upper or lower  triangular  part  of the array
        ///  a is to be referenced as follows:
        ///        <c>MatrixTriangleMode.Upper</c>:  Only the upper triangular part of A is to be referenced.
        ///        <c>MatrixTriangleMode.Lower</c>:  Only the lower triangular part of A is to be referenced.</param>
        /// <param name="m">On entry,  m specifies the number of rows of the matrix C.</param>
        /// <param name="n">On entry,  n  specifies  the number of columns of the matrix C.</param>
        /// <param name="alpha">On entry, alpha specifies the scalar alpha.</param>
        /// <param name="a">An array containing the matrix A.</param>
        /// <param name="aOffset">Offset of the first element of a.</param>
        /// <param name="lda">On entry, lda specifies the first dimension of A as declared
        /// in the calling (sub) program. lda must be at least
        /// max( 1, m ), otherwise lda must be at least max( 1, n ).</param>
        /// <param name="b">A matrix B.</param>
        /// <param name="bOffset">Offset of the first element of b.</param>
        /// <param name="ldb">On entry, ldb specifies the first dimension of B as declared
        /// in the calling (sub) program. ldb must be at least max( 1, m ).</param>
        /// <param name="beta">On entry, beta specifies the scalar beta.</param>
        /// <param name="c">An array containing the matrix C.</param>
        /// <param name="cOffset">Offset of the first element of c.</param>
        /// <param name="ldc">On entry, ldc specifies the first dimension of C as declared
        /// in the calling (sub) program. ldc must be at least
        /// max( 1, m ).</param>
        public abstract void Zhemm(MatrixOperationSide side, MatrixTriangleMode triangleMode, int m, int n, DoubleComplex alpha, DoubleComplex[] a, int aOffset, int lda, DoubleComplex[] b, int bOffset, int ldb, DoubleComplex beta, DoubleComplex[] c, int cOffset, int ldc);

        /// <summary>
        /// Performs one of the matrix-matrix operations:
        /// <c>B := alpha*op( A )*B</c>, or <c>B := alpha*B*op( A )</c>
        /// where alpha is a scalar,
        /// B is an m by n matrix,
        /// A is a unit, or non-unit, upper or lower triangular matrix
        /// and op( A ) is one of
        /// op( A ) = A   or   op( A ) = A'   or   op( A ) = conjg( A' )
        /// </summary>
        /// <param name="side">On entry, side specifies whether op( A ) multiplies B
        ///           from the left  or right as follows:
        ///        <c>MatrixOperationSide.Left</c>   B := alpha*op( A )*B.
        ///        <c>MatrixOperationSide.Right</c>  B := alpha*B*op( A ).</param>
        /// <param name="triangleMode">On entry, triangleMode specifies whether the matrix A is an
        ///           upper or lower triangular matrix as follows:
        ///        <c>MatrixTriangleMode.Upper</c>   A is an upper triangular matrix.
        ///        <c>MatrixTriangleMode.Lower</c>   A is a lower triangular matrix.</param>
        /// <param name="transA">On entry, transA specifies the form of op( A ) to be used in
        ///           the matrix multiplication as follows:
        ///        <c>TransposeOperation.None</c>           op( A ) = A.
        ///        <c>TransposeOperation.Transpose</c>      op( A ) = A'.
        ///        <c>TransposeOperation.ConjugateTranspose</c> or <c>TransposeOperation.Conjugate</c>: op( A ) = conjg( A' ).</param>
        /// <param name="diag">On entry, diag specifies whether or not A is unit triangular
        ///           as follows:
        ///        <c>MatrixDiagonalMode.Unit</c>       A is assumed to be unit triangular.
        ///        <c>MatrixDiagonalMode.NonUnit</c>    A is not assumed to be unit triangular.</param>
        /// <param name="m">On entry, m specifies the number of rows of B. m must be at
        ///          least zero.</param>
        /// <param name="n">On entry, n specifies the number of columns of B.  n must be
        ///          at least zero.</param>
        /// <param name="alpha">On entry, alpha specifies the scalar alpha. When alpha is
        ///           zero then a is not referenced and b need not be set before
        ///           entry.</param>
        /// <param name="a">An array containing the matrix A.</param>
        /// <param name="aOffset">Offset of the first element of a.</param>
        /// <param name="lda">On entry, lda specifies the first dimension of A as declared
        ///           in the calling (sub) program. When  side = MatrixOperationSide.Left
        ///           then lda must be at least max( 1, m ), when  side = MatrixOperationSide.Right
        ///           then lda must be at least max( 1, n ).</param>
        /// <param name="b">An array containing the matrix B.</param>
        /// <param name="bOffset">Offset of the first element of b.</param>
        /// <param name="ldb">On entry, ldb specifies the first dimension of B as declared
        ///           in  the  calling  (sub)  program.   ldb  must  be  at  least
        ///           max( 1, m ).</param>
        public abstract void Ztrmm(MatrixOperationSide side, MatrixTriangleMode triangleMode, TransposeOperation transA, MatrixDiagonalMode diag, int m, int n, DoubleComplex alpha, DoubleComplex[] a, int aOffset, int lda, DoubleComplex[] b, int bOffset, int ldb);

        /// <summary>
        /// Solves one of the matrix equations
        /// <c>op( A )*X = alpha*B</c>, or <c>X*op( A ) = alpha*B</c>,
        /// where alpha is a scalar,
        /// X and B are m by n matrices,
        /// A is a unit, or non-unit, upper or lower triangular matrix,
        /// and op( A ) is one of
        /// op( A ) = A  or   op( A ) = A'  or   op( A ) = conjg( A' ).
        /// The matrix X is overwritten on B.
        /// </summary>
        /// <param name="side">On entry, side specifies whether op( A ) appears on the left
        ///           or right of X as follows:
        ///        <c>MatrixOperationSide.Left</c>       op( A )*X = alpha*B.
        ///        <c>MatrixOperationSide.Right</c>      X*op( A ) = alpha*B.</param>
        /// <param name="triangleMode">On entry, triangle specifies whether the matrix A is an upper or
        ///           lower triangular matrix as follows:
        ///        <c>MatrixTriangleMode.Upper</c>  A is an upper triangular matrix.
        ///        <c>MatrixTriangleMode.Lower</c>  A is a lower triangular matrix.</param>
        /// <param name="transA">On entry, transA specifies the form of op( A ) to be used in the
        ///           matrix multiplication as follows:
        ///        <c>TransposeOperation.None</c>               op( A ) = A.
        ///        <c>TransposeOperation.Transpose</c>          op( A ) = A'.
        ///        <c>TransposeOperation.ConjugateTranspose</c> or  <c>TransposeOperation.Conjugate</c>: op( A ) = conjg( A' ).</param>
        /// <param name="diag">On entry, diag specifies whether or not A is unit triangular
        ///           as follows:
        ///     <c>MatrixDiagonalMode.Unit</c>       A is assumed to be unit triangular.
        ///     <c>MatrixDiagonalMode.NonUnit</c>    A is not assumed to be unit triangular.</param>
        /// <param name="m">On entry, m specifies the number of rows of B. m must be at
        ///          least zero.</param>
        /// <param name="n">On entry, n specifies the number of columns of B.  n must be
        ///          at least zero.</param>
        /// <param name="alpha">On entry, alpha specifies the scalar alpha.  When alpha is zero
        ///           then a is not referenced and b need not be set before
        ///           entry.</param>
        /// <param name="a">An array containing the matrix A.</param>
        /// <param name="aOffset">Offset of the first element of a.</param>
        /// <param name="lda">On entry, lda specifies the first dimension of A as declared in the
        ///           calling (sub) program. When <c>side = MatrixOperationSide.Left</c>,
        ///           then lda must be at least max( 1, m ),
        ///           when <c>side = MatrixOperationSide.Right</c>, then lda must be at least max( 1, n ).</param>
        /// <param name="b">An array containing the matrix B.</param>
        /// <param name="bOffset">Offset of the first element of b.</param>
        /// <param name="ldb">On entry, ldb specifies the first dimension of b declared
        ///        in the calling (sub) program as declared in the calling (sub) program. ldb must be at least
        ///           max( 1, m ).</param>
        public abstract void Ztrsm(MatrixOperationSide side, MatrixTriangleMode triangleMode, TransposeOperation transA, MatrixDiagonalMode diag, int m, int n, DoubleComplex alpha, DoubleComplex[] a, int aOffset, int lda, DoubleComplex[] b, int bOffset, int ldb);

        /// <summary>
        /// Performs one of the hermitian rank k operations
        /// <c>C := alpha*A*conjg(A') + beta*C</c>,   or   
        /// <c>C := alpha*conjg(A')*A + beta*C</c>,
        /// where alpha and beta are real scalars, C is an n by n hermitian matrix
        /// and A is an n by k matrix in the first case and a k by n matrix in the second case.
        /// </summary>
        /// <param name="triangleMode">On entry, triangleMode specifies whether the upper or
        ///           lower triangular part of the array C is to be
        ///           referenced as follows:
        ///        <c>MatrixTriangleMode.Upper</c>:  Only the upper triangular part of C
        ///                       is to be referenced.
        ///        <c>MatrixTriangleMode.Lower</c>:  Only the lower triangular part of C
        ///                       is to be referenced.</param>
        /// <param name="trans">On entry, trans specifies the operation to be performed as
        ///           follows:
        ///        <c>TransposeOperation.None</c>:  C := alpha*A*conjg(A') + beta*C.
        ///        <c>TransposeOperation.ConjugateTranspose</c> or
        ///        <c>TransposeOperation.Conjugate</c>:
        ///                      C := alpha*conjg(A')*A + beta*C.</param>
        /// <param name="n">On entry, n specifies the order of the matrix C. n must be
        ///          at least zero.</param>
        /// <param name="k">On entry with trans equal to <c>TransposeOperation.None</c>,
        ///           k specifies the number of columns of the matrix A,
        ///           and on entry with trans equal to
        ///           <c>TransposeOperation.ConjugateTranspose</c> or
        ///           <c>TransposeOperation.Conjugate</c>, k specifies the number of
        ///           rows of the matrix A.  k must be at least zero.</param>
        /// <param name="alpha">On entry, alpha specifies the scalar alpha.</param>
        /// <param name="a">An array containing the matrix A.</param>
        /// <param name="aOffset">Offset of the first element of a.</param>
        /// <param name="lda">On entry, lda specifies the first dimension of A as declared
        ///           in the calling (sub) program.  When trans
        ///           <c>TransposeOperation.None</c>, lda must be at least
        ///           max( 1, n ), otherwise lda must be at least
        ///           max( 1, k ).</param>
        /// <param name="beta">On entry, beta specifies the scalar beta.</param>
        /// <param name="c">An array containing the matrix C.</param>
        /// <param name="cOffset">Offset of the first element of c.</param>
        /// <param name="ldc">On entry, ldc specifies the first dimension of C as declared
        ///          in the calling (sub) program. ldc must be at least
        ///          max( 1, n ).</param>
        public abstract void Zherk(MatrixTriangleMode triangleMode, TransposeOperation trans, int n, int k, double alpha, DoubleComplex[] a, int aOffset, int lda, double beta, DoubleComplex[] c, int cOffset, int ldc);

        /// <summary>
        /// Performs one of the hermitian rank 2k operations
        /// <c>C := alpha*A*conjg(B') + conjg(alpha)*B*conjg(A') + beta*C</c>,   or  
        /// <c>C := alpha*conjg(B')*A + conjg(alpha)*conjg(A')*B + beta*C</c>,
        /// where alpha and beta are scalars, with <c>beta</c> real,
        /// C is an n by n hermitian matrix and  A and B  are  n by k matrices in the first case and  k by n  matrices in the second case.
        /// </summary>
        /// <param name="triangleMode">On entry, triangleMode specifies whether the upper or
        ///           lower triangular part of the array c is to be referenced as follows:
        ///        <c>MatrixTriangleMode.Upper</c>:  Only the upper triangular part of C
        ///                       is to be referenced.
        ///        <c>MatrixTriangleMode.Lower</c>:  Only the lower triangular part of C
        ///                       is to be referenced.</param>
        /// <param name="trans">On entry, trans specifies the operation to be performed as
        ///           follows:
        ///        <c>TransposeOperation.None</c>:
        ///           C := alpha*A*conjg(B') +
        ///                conjg(alpha)*B*conjg(A') + beta*C.
        ///        <c>TransposeOperation.ConjugateTranspose</c> or
        ///        <c>TransposeOperation.Conjugate</c>:
        ///           C := alpha*conjg(B')*A +
        ///                conjg(alpha)*conjg(A')*B + beta*C.</param>
        /// <param name="n">On entry, n specifies the order of the matrix C. n must be
        /// at least zero.</param>
        /// <param name="k">On entry with trans = TransposeOperation.None,
        ///           k  specifies  the number of columns of the matrices A and
        ///           B, and on entry with trans = TransposeOperation.ConjugateTranspose or
        ///           <c>TransposeOperation.Conjugate</c>,  k  specifies the number of rows of the
        ///           matrices  a  and  b.   k  must  be  at least  zero.</param>
        /// <param name="alpha">On entry, alpha specifies the scalar alpha.</param>
        /// <param name="a">An array containing the matrix A.</param>
        /// <param name="aOffset">Offset of the first element of a.</param>
        /// <param name="lda">On entry, lda specifies the first dimension of A as declared
        ///           in the calling (sub) program.  When <c>trans = TransposeOperation.None</c>,
        ///           lda must be at least max( 1, n ), otherwise lda must
        ///           be at least max( 1, k ).</param>
        /// <param name="b">An array containing the matrix B.</param>
        /// <param name="bOffset">Offset of the first element of b.</param>
        /// <param name="ldb">On entry, ldb specifies the first dimension of B as declared
        ///           in the calling (sub) program.  When
        ///           <c>trans = TransposeOperation.None</c>, ldb must be at least
        ///           max( 1, n ), otherwise ldb must be at least
        ///           max( 1, k ).</param>
        /// <param name="beta">On entry, beta specifies the scalar beta.</param>
        /// <param name="c">An array containing the matrix C.</param>
        /// <param name="cOffset">Offset of the first element of c.</param>
        /// <param name="ldc">On entry, ldc specifies the first dimension of C as declared
        ///           in  the  calling  (sub)  program.   ldc  must  be  at  least
        ///           max( 1, n ).</param>
        public abstract void Zher2k(MatrixTriangleMode triangleMode, TransposeOperation trans, int n, int k, DoubleComplex alpha, DoubleComplex[] a, int aOffset, int lda, DoubleComplex[] b, int bOffset, int ldb, double beta, DoubleComplex[] c, int cOffset, int ldc);
    }
}
