using System;
using Extreme.Mathematics.Implementation;
using Extreme.Collections;

namespace Extreme.Mathematics.Generic.LinearAlgebra.Implementation
{
   /// <summary>
   /// Provides an optimized, generic implementation of common linear algebra operations.
   /// </summary>
   /// <remarks>
   /// This implementation is an adaption of the reference BLAS (http://www.netlib.org/blas/).
   /// </remarks>
   public partial class GenericBlas<T> : LinearAlgebraOperations<T, Complex<T>>, ILinearAlgebraOperations<T>, ILinearAlgebraOperations<Complex<T>>, IImplementation, IParallelized
   {
      /// <summary>
      /// Computes B := alpha*op(A)*B when side is Left, or B := alpha*B*op(A) when side is Right,
      /// overwriting B. A is k by k, with k = m on the left and k = n on the right. Only the
      /// triangle named by uplo is read, and when diag is UnitDiagonal the diagonal is taken as one
      /// without being read.
      /// </summary>
      public override void TriangularMultiplyInPlace(MatrixOperationSide side, MatrixTriangle uplo, TransposeOperation transa, MatrixDiagonal diag, int m, int n, T alpha, Array2D<T> a, Array2D<T> b)
      {
         T temp;
         int j, k, lda, ldb, nrowa;
         bool lside, nounit, upper;

         lda = a.LeadingDimension;
         ldb = b.LeadingDimension;


         // DTRMM  performs one of the matrix multiplication operators
         //
         //     B := alpha*op( A )*B,   or   B := alpha*B*op( A ),
         //
         // where  alpha  is a scalar,  B  is an m by n matrix,  A  is a unit, or
         // non-unit,  upper or lower triangular matrix  and  op( A )  is one  of
         //
         //    op( A ) = A   or   op( A ) = A',
         //
         // A' denotes the conjugate transpose of A.
         // Parameters
         // ==========
         //
         // SIDE   - Specifies whether op( A ) multiplies B from
         //             the left or right as follows:
         //
         //                SIDE = 'L' or 'l'   B := alpha*op( A )*B.
         //
         //                SIDE = 'R' or 'r'   B := alpha*B*op( A ).
         //
         // UPLO   - Specifies whether the matrix A is an upper or
         //          lower triangular matrix as follows:
         //
         //             UPLO = 'U' or 'u'   A is an upper triangular matrix.
         //
         //             UPLO = 'L' or 'l'   A is a lower triangular matrix.
         //
         // TRANSA - Specifies the form of op( A ) to be used in
         //          the matrix multiplication as follows:
         //
         //             TRANSA = 'N' or 'n'   op( A ) = A.
         //
         //             TRANSA = 'T' or 't'   op( A ) = A'.
         //
         //             TRANSA = 'C' or 'c'   op( A ) = A'.
         //
         // DIAG   - Specifies whether or not A is unit triangular
         //          as follows:
         //
         //             DIAG = 'U' or 'u'   A is assumed to be unit triangular.
         //
         //             DIAG = 'N' or 'n'   A is not assumed to be unit
         //                                 triangular.
         //
         // M      - Specifies the number of rows of B. M must be at
         //          least zero.
         //
         // N      - Specifies the number of columns of B.  N must be
         //          at least zero.
         //
         // ALPHA  - Specifies the scalar  alpha. When alpha is
         //          zero then  A is not referenced and  B need not
         //          be set before entry.
         //
         // A      - Array of DIMENSION ( LDA, k ), where k is m
         //          when  SIDE = 'L' or 'l'  and is  n  when  SIDE = 'R' or 'r'.
         //          Before entry  with  UPLO = 'U' or 'u',  the  leading  k by k
         //          upper triangular part of the array  A must contain the upper
         //          triangular matrix  and the strictly lower triangular part of
         //          A is not referenced.
         //          Before entry  with  UPLO = 'L' or 'l',  the  leading  k by k
         //          lower triangular part of the array  A must contain the lower
         //          triangular matrix  and the strictly upper triangular part of
         //          A is not referenced.
         //          Note that when  DIAG = 'U' or 'u',  the diagonal elements of
         //          A  are not referenced either,  but are assumed to be  unity.
         //
         // LDA    - Specifies the first dimension of A as declared
         //          in the calling (sub) program. When  SIDE = 'L' or 'l'  then
         //          LDA  must be at least  max( 1, m ),  when  SIDE = 'R' or 'r'
         //          then LDA must be at least max( 1, n ).
         //
         // B      - Array of DIMENSION ( LDB, n ).
         //          Before entry,  the leading  m by n part of the array  B must
         //          contain the matrix  B,  and  on exit  is overwritten  by the
         //          transformed matrix.
         //
         // LDB    - Specifies the first dimension of B as declared in
         //          the  calling  (sub)  program.   LDB  must  be  at  least
         //          max( 1, m ).

         int info = 0;
         lside = side == MatrixOperationSide.Left;
         if (lside)
         {
            // nrowa is the order of A. It is m when A multiplies from the left and n when it
            // multiplies from the right, and only the leading-dimension check uses it.
            nrowa = m;
         }
         else
         {
            nrowa = n;
         }
         nounit = diag == MatrixDiagonal.NonUnitDiagonal;
         upper = uplo == MatrixTriangle.Upper;

         //     Test the input parameters.
         info = 0;
         // The info codes are the argument positions of the reference routine: SIDE=1, UPLO=2,
         // TRANSA=3, DIAG=4, M=5, N=6, LDA=9, LDB=11. Alpha, A and B have no checks of their own,
         // so 7, 8 and 10 never occur. Only the first failing argument is reported.
         if (!lside && side != MatrixOperationSide.Right)
         {
            info = 1;
         }
         else if (!upper && uplo != MatrixTriangle.Lower)
         {
            info = 2;
         }
         else if (transa != TransposeOperation.NoTranspose && transa != TransposeOperation.Transpose && transa != TransposeOperation.ConjugateTranspose)
         {
            info = 3;
         }
         else if (diag != MatrixDiagonal.UnitDiagonal && diag != MatrixDiagonal.NonUnitDiagonal)
         {
            info = 4;
         }
         else if (m < 0)
         {
            info = 5;
         }
         else if (n < 0)
         {
            info = 6;
         }
         else if (lda < Math.Max(1, nrowa))
         {
            info = 9;
         }
         else if (ldb < Math.Max(1, m))
         {
            info = 11;
         }
         // Any bad argument ends the call here, after Xerbla, with B left untouched.
         if (info != 0)
         {
            Xerbla("DTRMM ", info);
            return;
         }
         //     Quick return if possible.

         if ((m == 0) || (n == 0))
         {
            return;
         }

         //     And when  alpha.EQ.zero.

         if (Operations<T>.EqualTo(alpha, Operations<T>.Zero))
         {
            // When alpha is zero, the leading m by n part of B is cleared without reading A or the
            // old B. Values such as NaN already in B are dropped rather than multiplied by zero.
            for (j = 0; j < n; j++)
            {
               var bj = b.Column(j);
               BlasKernels<T>.Fill(m, Operations<T>.Zero, bj);
            }
            return;
         }

         //     Start the operations.

         if (lside)
         {
            if (transa == TransposeOperation.NoTranspose)
            {
               //              Form  B := alpha*A*B.
               if (upper)
               {
                  for (j = 0; j < n; j++)
                  {
                     var bj = b.Column(j);

                     // Rows are visited in ascending order because new b[i] = sum over k >= i of
                     // a[i,k]*b[k]. Step k only adds into rows above k, so b[k] still holds its
                     // original value when this step reads it.
                     for (k = 0; k < m; k++)
                     {
                        var ak = a.Column(k);

                        // A zero entry contributes nothing, so its column of A is skipped. A
                        // non-finite value in that column of A is then never touched either.
                        if (!Operations<T>.EqualTo(bj[k], Operations<T>.Zero))
                        {
                           temp = Operations<T>.Multiply(alpha, bj[k]);
                           // The off-diagonal part uses alpha*b[k] before the diagonal is applied.
                           // Only after that is b[k] scaled by a[k,k].
                           BlasKernels<T>.AddMultiple(k, bj, temp, ak);
                           if (nounit)
                           {
                              temp = Operations<T>.Multiply(temp, a[k, k]);
                           }
                           bj[k] = temp;
                        }
                     }
                  }
               }
               else
               {
                  for (j = 0; j < n; j++)
                  {
                     var bj = b.Column(j);
                     // For lower A, new b[i] uses b[k] with k <= i. Walking k downward keeps b[k]
                     // original until it is read, because each step writes only to rows below k.
                     for (k = m - 1; k >= 0; k--)
                     {
                        var ak = a.Column(k);

                        if (!Operations<T>.EqualTo(bj[k], Operations<T>.Zero))
                        {
                           temp = Operations<T>.Multiply(alpha, bj[k]);
                           bj[k] = temp;
                           if (nounit)
                           {
                              bj[k] = Operations<T>.Multiply(bj[k], a[k, k]);
                           }
                           // Only the strictly lower part of column k, rows k+1..m-1, is used. The
                           // diagonal was already applied above.
                           BlasKernels<T>.AddMultiple(m - k - 1, bj.From(k + 1), temp, ak.From(k + 1));
                        }

                     }
                  }
               }
            }
            else
            {
               //              Form  B := alpha*A'*B.
               if (upper)
               {
                  for (j = 0; j < n; j++)
                  {
                     var bj = b.Column(j);
                     // For A' with A upper, new b[k] = sum over i <= k of a[i,k]*b[i]. Going
                     // downward leaves b[0..k-1] unchanged for the dot product.
                     for (k = m - 1; k >= 0; k--)
                     {
                        var ak = a.Column(k);
                        temp = bj[k];

                        if (nounit)
                        {
                           temp = Operations<T>.Multiply(temp, a[k, k]);
                        }
                        temp = Operations<T>.Add(temp, BlasKernels<T>.DotProduct(k, ak, bj));
                        bj[k] = Operations<T>.Multiply(alpha, temp);
                     }
                  }
               }
               else
               {
                  for (j = 0; j < n; j++)
                  {
                     var bj = b.Column(j);
                     // The lower transposed case mirrors the upper one. It goes upward so that
                     // b[k+1..m-1] are still original when read.
                     for (k = 0; k < m; k++)
                     {
                        var ak = a.Column(k);
                        temp = bj[k];
                        if (nounit)
                        {
                           temp = Operations<T>.Multiply(temp, a[k, k]);
                        }
                        temp = Operations<T>.Add(temp, BlasKernels<T>.DotProduct(m - k - 1, ak.From(k + 1), bj.From(k + 1)));
                        bj[k] = Operations<T>.Multiply(alpha, temp);
                     }
                  }
               }
            }
         }
         else
         {
            if (transa == TransposeOperation.NoTranspose)
            {
               //              Form  B := alpha*B*A.
               if (upper)
               {
                  // Column j of B*A is the sum over k <= j of a[k,j]*b_k. Columns are finished
                  // from the last one down, so every column k < j is still original when added in.
                  for (j = (n - 1); j >= 0; j--)
                  {
                     var bj = b.Column(j);
                     var aj = a.Column(j);

                     temp = alpha;
                     if (nounit)
                     {
                        temp = Operations<T>.Multiply(temp, a[j, j]);
                     }
                     // Column j is scaled in place by alpha, times a[j,j] when the diagonal is not
                     // unit, before the other columns are added to it.
                     BlasKernels<T>.MultiplyByScalar(m, temp, bj);

                     for (k = 0; k < j; k++)
                     {
                        var bk = b.Column(k);
                        if (!Operations<T>.EqualTo(aj[k], Operations<T>.Zero))
                        {
                           temp = Operations<T>.Multiply(alpha, aj[k]);
                           BlasKernels<T>.AddMultiple(m, bj, temp, bk);
                        }
                     }
                  }
               }
               else
               {
                  // For lower A, column j takes in the columns k > j. Going upward keeps those
                  // columns unmodified when they are read.
                  for (j = 0; j < n; j++)
                  {
                     var bj = b.Column(j);
                     var aj = a.Column(j);

                     temp = alpha;
                     if (nounit)
                     {
                        temp = Operations<T>.Multiply(temp, a[j, j]);
                     }
                     BlasKernels<T>.MultiplyByScalar(m, temp, bj);

                     for (k = j + 1; k < n; k++)
                     {
                        var bk = b.Column(k);
                        if (!Operations<T>.EqualTo(aj[k], Operations<T>.Zero))
                        {
                           temp = Operations<T>.Multiply(alpha, aj[k]);
                           BlasKernels<T>.AddMultiple(m, bj, temp, bk);
                        }
                     }
                  }
               }
            }
            else
            {
               //              Form  B := alpha*B*A'.
               if (upper)
               {
                  // For B*A' with A upper, column k of the old B feeds every column j < k. Those
                  // updates run before b_k itself is rescaled, so they read its original values.
                  for (k = 0; k < n; k++)
                  {
                     var ak = a.Column(k);
                     var bk = b.Column(k);

                     for (j = 0; j < k; j++)
                     {
                        var bj = b.Column(j);
                        if (!Operations<T>.EqualTo(ak[j], Operations<T>.Zero))
                        {
                           temp = Operations<T>.Multiply(alpha, ak[j]);
                           BlasKernels<T>.AddMultiple(m, bj, temp, bk);
                        }
                     }
                     temp = alpha;
                     if (nounit)
                     {
                        temp = Operations<T>.Multiply(temp, a[k, k]);
                     }
                     // The comparison with one is exact, and it only saves a pass of
                     // multiplications.
                     if (!Operations<T>.EqualTo(temp, Operations<T>.One))
                     {
                        BlasKernels<T>.MultiplyByScalar(m, temp, bk);
                     }

                  }
               }
               else
               {
                  // This is the lower mirror of the case above. It runs downward so that b_k is
                  // used by columns j > k before it is rescaled.
                  for (k = (n - 1); k >= 0; k--)
                  {
                     var ak = a.Column(k);
                     var bk = b.Column(k);

                     for (j = k + 1; j < n; j++)
                     {
                        var bj = b.Column(j);
                        if (!Operations<T>.EqualTo(ak[j], Operations<T>.Zero))
                        {
                           temp = Operations<T>.Multiply(alpha, ak[j]);
                           BlasKernels<T>.AddMultiple(m, bj, temp, bk);
                        }
                     }
                     temp = alpha;
                     if (nounit)
                     {
                        temp = Operations<T>.Multiply(temp, a[k, k]);
                     }
                     if (!Operations<T>.EqualTo(temp, Operations<T>.One))
                     {
                        BlasKernels<T>.MultiplyByScalar(m, temp, bk);
                     }

                  }
               }
            }
         }
      }

      /// <summary>
      /// Solves op(A)*X = alpha*B or X*op(A) = alpha*B and overwrites B with X. When diag is
      /// NonUnitDiagonal, the solve divides by the diagonal of A, so a zero on that diagonal leads
      /// to whatever division by zero gives for T. Nothing checks for it.
      /// </summary>
      public override void TriangularSolveInPlace(MatrixOperationSide side, MatrixTriangle uplo, TransposeOperation transa, MatrixDiagonal diag, int m, int n, T alpha, Array2D<T> a, Array2D<T> b)
      {
         //     DTRSM  solves one of the matrix equations
         //
         //        op( A )*X = alpha*B,   or   X*op( A ) = alpha*B,
         //
         //     where alpha is a scalar, X and B are m by n matrices, A is a unit, or
         //     non-unit,  upper or lower triangular matrix  and  op( A )  is one  of
         //
         //        op( A ) = A   or   op( A ) = A'.
         //
         //     The matrix X is overwritten on B.
         //
         // Parameters
         // ==========
         //
         // SIDE   - Specifies whether op( A ) appears on the left
         //             or right of X as follows:
         //
         //                SIDE = 'L' or 'l'   op( A )*X = alpha*B.
         //
         //                SIDE = 'R' or 'r'   X*op( A ) = alpha*B.
         //
         // UPLO   - Specifies whether the matrix A is an upper or
         //          lower triangular matrix as follows:
         //
         //             UPLO = 'U' or 'u'   A is an upper triangular matrix.
         //
         //             UPLO = 'L' or 'l'   A is a lower triangular matrix.
         //
         // TRANSA - Specifies the form of op( A ) to be used in
         //          the matrix multiplication as follows:
         //
         //             TRANSA = 'N' or 'n'   op( A ) = A.
         //
         //             TRANSA = 'T' or 't'   op( A ) = A'.
         //
         //             TRANSA = 'C' or 'c'   op( A ) = A'.
         //
         // DIAG   - Specifies whether or not A is unit triangular
         //          as follows:
         //
         //             DIAG = 'U' or 'u'   A is assumed to be unit triangular.
         //
         //             DIAG = 'N' or 'n'   A is not assumed to be unit
         //                                 triangular.
         //
         // M      - Specifies the number of rows of B. M must be at least
         //          zero.
         //
         // N      - Specifies the number of columns of B.  N must be at
         //          least zero.
         //
         // ALPHA  - Specifies the scalar  alpha. When  alpha is zero then
         //          B need not be set before entry.
         //
         // A      - Array of DIMENSION ( LDA, k ), where k is m when SIDE = 'L'
         //          or 'l'  and is  n  when  SIDE = 'R' or 'r'.
         //          Before entry  with  UPLO = 'U' or 'u',  the  leading  k by k
         //          upper triangular part of the array  A must contain the upper
         //          triangular matrix  and the strictly lower triangular part of
         //          A is not referenced.
         //          Before entry  with  UPLO = 'L' or 'l',  the  leading  k by k
         //          lower triangular part of the array  A must contain the lower
         //          triangular matrix  and the strictly upper triangular part of
         //          A is not referenced.
         //          Note that when  DIAG = 'U' or 'u',  the diagonal elements of
         //          A  are not referenced either,  but are assumed to be  unity.
         //
         // LDA    - Specifies the first dimension of A as declared in
         //          the calling (sub) program. When  SIDE = 'L' or 'l'  then
         //          LDA  must be at least  max( 1, m ),  when  SIDE = 'R' or 'r'
         //          then LDA must be at least max( 1, n ).
         //
         // B      - Array of DIMENSION ( LDB, n ).
         //          Before entry,  the leading  m by n part of the array B must
         //          contain  the  right-hand  side  matrix  B,  and  on exit is
         //          overwritten by the solution matrix  X.
         //
         // LDB    - Specifies the first dimension of B as declared in
         //          the  calling  (sub)  program.   LDB  must  be  at  least
         //          max( 1, m ).

         T temp;
         int j, k, lda, ldb, nrowa, i, info;
         bool lside, nounit, upper;

         // Test the input parameters.
         lda = a.LeadingDimension;
         ldb = b.LeadingDimension;
         lside = side == MatrixOperationSide.Left;
         if (lside)
         {
            nrowa = m;
         }
         else
         {
            nrowa = n;
         }
         nounit = diag == MatrixDiagonal.NonUnitDiagonal;
         upper = uplo == MatrixTriangle.Upper;

         info = 0;
         // These checks match the multiply routine, including its info codes.
         if (!lside && side != MatrixOperationSide.Right)
         {
            info = 1;
         }
         else if (!upper && uplo != MatrixTriangle.Lower)
         {
            info = 2;
         }
         else if (transa != TransposeOperation.NoTranspose && transa != TransposeOperation.Transpose && transa != TransposeOperation.ConjugateTranspose)
         {
            info = 3;
         }
         else if (diag != MatrixDiagonal.UnitDiagonal && diag != MatrixDiagonal.NonUnitDiagonal)
         {
            info = 4;
         }
         else if (m < 0)
         {
            info = 5;
         }
         else if (n < 0)
         {
            info = 6;
         }
         else if (lda < Math.Max(1, nrowa))
         {
            info = 9;
         }
         else if (ldb < Math.Max(1, m))
         {
            info = 11;
         }
         if (info != 0)
         {
            Xerbla("DTRSM ", info);
            return;
         }
         //     Quick return if possible.

         if ((m == 0) || (n == 0))
         {
            return;
         }
         //     And when  alpha.EQ.zero.

         if (Operations<T>.EqualTo(alpha, Operations<T>.Zero))
         {
            for (j = 0; j < n; j++)
            {
               var bj = b.Column(j);
               BlasKernels<T>.Fill(m, Operations<T>.Zero, bj);
            }
            return;
         }

         //     Start the operations.

         if (lside)
         {
            if (transa == TransposeOperation.NoTranspose)
            {
               //              Form  B := alpha*inv( A )*B.

               if (upper)
               {
                  for (j = 0; j < n; j++)
                  {
                     var bj = b.Column(j);
                     // The right-hand side is scaled first, so the substitution below solves
                     // against alpha*B.
                     if (!Operations<T>.EqualTo(alpha, Operations<T>.One))
                     {
                        BlasKernels<T>.MultiplyByScalar(m, alpha, bj);
                     }
                     // Back substitution for upper A works from the last row up. Each x[k] is
                     // final before it is eliminated from rows 0..k-1.
                     for (k = m - 1; k >= 0; k--)
                     {
                        var ak = a.Column(k);
                        if (!Operations<T>.EqualTo(bj[k], Operations<T>.Zero))
                        {
                           if (nounit)
                           {
                              // The division comes first, so the value negated below is the solved
                              // x[k] and not the raw right-hand side.
                              bj[k] = Operations<T>.Divide(bj[k], a[k, k]);
                           }

                           BlasKernels<T>.AddMultiple(k, bj, Operations<T>.Negate(bj[k]), ak);
                        }
                     }
                  }

               }
               else
               {
                  for (j = 0; j < n; j++)
                  {
                     var bj = b.Column(j);
                     if (!Operations<T>.EqualTo(alpha, Operations<T>.One))
                     {
                        BlasKernels<T>.MultiplyByScalar(m, alpha, bj);
                     }

                     // Forward substitution for lower A works from the first row down. It
                     // eliminates x[k] from rows k+1..m-1.
                     for (k = 0; k < m; k++)
                     {
                        var ak = a.Column(k);
                        if (!Operations<T>.EqualTo(bj[k], Operations<T>.Zero))
                        {
                           if (nounit)
                           {
                              bj[k] = Operations<T>.Divide(bj[k], a[k, k]);
                           }

                           BlasKernels<T>.AddMultiple(m - k - 1, bj.From(k + 1), Operations<T>.Negate(bj[k]), ak.From(k + 1));
                        }
                     }
                  }
               }
            }
            else
            {
               //              Form  B := alpha*inv( A' )*B.
               if (upper)
               {
                  for (j = 0; j < n; j++)
                  {
                     var bj = b.Column(j);
                     // With A' and A upper, row i of A' is column i of A above the diagonal. The
                     // dot product uses the x[0..i-1] already solved in this same column of B.
                     for (i = 0; i < m; i++)
                     {
                        var ai = a.Column(i);
                        // Alpha is applied to each entry as it is consumed, so this branch has no
                        // separate scaling pass.
                        temp = Operations<T>.Multiply(alpha, bj[i]);
                        temp = Operations<T>.Subtract(temp, BlasKernels<T>.DotProduct(i, ai, bj));
                        if (nounit)
                        {
                           temp = Operations<T>.Divide(temp, a[i, i]);
                        }
                        bj[i] = temp;
                     }
                  }
               }
               else
               {
                  for (j = 0; j < n; j++)
                  {
                     var bj = b.Column(j);
                     // For lower A with A', the solve runs from the bottom, and the dot product
                     // covers the solved x[i+1..m-1].
                     for (i = m - 1; i >= 0; i--)
                     {
                        var ai = a.Column(i);
                        temp = Operations<T>.Multiply(alpha, bj[i]);
                        temp = Operations<T>.Subtract(temp, BlasKernels<T>.DotProduct(m - i - 1, ai.From(i + 1), bj.From(i + 1)));
                        if (nounit)
                        {
                           temp = Operations<T>.Divide(temp, a[i, i]);
                        }
                        bj[i] = temp;
                     }
                  }
               }
            }
         }
         else
         {
            if (transa == TransposeOperation.NoTranspose)
            {
               //              Form  B := alpha*B*inv( A ).
               if (upper)
               {
                  // For X*A = alpha*B with A upper, column j of X depends only on the columns k <
                  // j, which earlier iterations have already solved.
                  for (j = 0; j < n; j++)
                  {
                     var bj = b.Column(j);
                     var aj = a.Column(j);

                     if (!Operations<T>.EqualTo(alpha, Operations<T>.One))
                     {
                        BlasKernels<T>.MultiplyByScalar(m, alpha, bj);
                     }

                     for (k = 0; k < j; k++)
                     {
                        var bk = b.Column(k);
                        if (!Operations<T>.EqualTo(aj[k], Operations<T>.Zero))
                        {
                           BlasKernels<T>.AddMultiple(m, bj, Operations<T>.Negate(aj[k]), bk);
                        }
                     }

                     if (nounit)
                     {
                        // The diagonal is inverted once, and the column is then multiplied by the
                        // reciprocal. The results can differ in the last bits from dividing each
                        // entry.
                        temp = Operations<T>.Divide(Operations<T>.One, a[j, j]);
                        BlasKernels<T>.MultiplyByScalar(m, temp, bj);
                     }

                  }
               }
               else
               {
                  // For lower A, column j depends on the columns k > j, so the columns are solved
                  // from the last one down.
                  for (j = (n - 1); j >= 0; j--)
                  {
                     var bj = b.Column(j);
                     var aj = a.Column(j);

                     if (!Operations<T>.EqualTo(alpha, Operations<T>.One))
                     {
                        BlasKernels<T>.MultiplyByScalar(m, alpha, bj);
                     }

                     for (k = (j + 1); k < n; k++)
                     {
                        if (!Operations<T>.EqualTo(aj[k], Operations<T>.Zero))
                        {
                           var bk = b.Column(k);
                           BlasKernels<T>.AddMultiple(m, bj, Operations<T>.Negate(aj[k]), bk);
                        }
                     }
                     if (nounit)
                     {
                        temp = Operations<T>.Divide(Operations<T>.One, a[j, j]);
                        BlasKernels<T>.MultiplyByScalar(m, temp, bj);
                     }

                  }
               }
            }
            else
            {
               //              Form  B := alpha*B*inv( A' ).
               if (upper)
               {
                  // For X*A' with A upper, column k is finished first, then eliminated from every
                  // column j < k. Those columns are solved in later iterations.
                  for (k = (n - 1); k >= 0; k--)
                  {
                     var bk = b.Column(k);
                     var ak = a.Column(k);

                     if (nounit)
                     {
                        temp = Operations<T>.Divide(Operations<T>.One, a[k, k]);
                        BlasKernels<T>.MultiplyByScalar(m, temp, bk);
                     }
                     for (j = 0; j < k; j++)
                     {
                        var bj = b.Column(j);
                        if (!Operations<T>.EqualTo(ak[j], Operations<T>.Zero))
                        {
                           temp = ak[j];
                           BlasKernels<T>.AddMultiple(m, bj, Operations<T>.Negate(temp), bk);
                        }
                     }
                     // Alpha is applied to column k only after it has fed the other columns. Each
                     // column is therefore scaled exactly once, when its own turn comes, and the
                     // eliminations work on unscaled values.
                     if (!Operations<T>.EqualTo(alpha, Operations<T>.One))
                     {
                        BlasKernels<T>.MultiplyByScalar(m, alpha, bk);
                     }

                  }
               }
               else
               {
                  // This is the lower mirror of the case above. It runs upward and eliminates
                  // column k from the columns j > k.
                  for (k = 0; k < n; k++)
                  {
                     var bk = b.Column(k);
                     var ak = a.Column(k);

                     if (nounit)
                     {
                        temp = Operations<T>.Divide(Operations<T>.One, a[k, k]);
                        BlasKernels<T>.MultiplyByScalar(m, temp, bk);
                     }

                     for (j = k + 1; j < n; j++)
                     {
                        var bj = b.Column(j);
                        if (!Operations<T>.EqualTo(ak[j], Operations<T>.Zero))
                        {
                           temp = ak[j];
                           BlasKernels<T>.AddMultiple(m, bj, Operations<T>.Negate(temp), bk);
                        }
                     }

                     if (!Operations<T>.EqualTo(alpha, Operations<T>.One))
                     {
                        BlasKernels<T>.MultiplyByScalar(m, alpha, bk);
                     }
                  }
               }
            }
         }
      }

      /// <summary>
      /// Computes x := op(A)*x in place for an n by n triangular A and a strided vector x. The info
      /// codes follow the reference positions: UPLO=1, TRANS=2, DIAG=3, N=4, LDA=6, INCX=8. A zero
      /// stride is rejected.
      /// </summary>
      public override void TriangularMultiplyInPlace(MatrixTriangle uplo, TransposeOperation trans, MatrixDiagonal diag, int n, Array2D<T> a, ArraySlice<T> x)
      {
         int info = 0;
         if (uplo != MatrixTriangle.Upper && uplo != MatrixTriangle.Lower)
         {
            info = 1;
         }
         else if (trans != TransposeOperation.NoTranspose && trans != TransposeOperation.Transpose && trans != TransposeOperation.ConjugateTranspose)
         {
            info = 2;
         }
         else if (diag != MatrixDiagonal.UnitDiagonal && diag != MatrixDiagonal.NonUnitDiagonal)
         {
            info = 3;
         }
         else if (n < 0)
         {
            info = 4;
         }
         else if (a.LeadingDimension < Math.Max(1, n))
         {
            info = 6;
         }
         else if (x.Stride == 0)
         {
            info = 8;
         }

         if (info != 0)
         {
            Xerbla("DTRMV ", info);
            return;
         }

         // Quick return if possible.
         if (n == 0)
         {
            return;
         }

         bool nounit = (diag == MatrixDiagonal.NonUnitDiagonal);

         // Set up the start points in X if the increment is not unit.
         // If the increment is unit, we just use kx = 0 as in BLAS.
         int kx = 0;
         // kx is a one-based start index, as in the reference routine. For a negative stride, the
         // vector's first logical element lies at the far end. For example, n=4 and stride -2 give
         // kx = 1 + 3*2 = 7, which is index 6.
         if (x.Stride <= 0)
         {
            kx = 1 - (n - 1) * x.Stride;
         }
         else if (x.Stride != 1)
         {
            kx = 1;
         }

         Array1D<T> xa = x.AsArray1D();

         if (trans == TransposeOperation.NoTranspose)
         {
            if (uplo == MatrixTriangle.Upper)
            {
               // A unit stride takes the simpler direct-index loops. Strided access goes through
               // jx and ix instead.
               if (x.Stride == 1)
               {
                  for (int j = 0; j < n; j++)
                  {
                     var aj = a.Column(j);

                     if (!Operations<T>.EqualTo(xa[j], Operations<T>.Zero))
                     {
                        T temp = xa[j];
                        BlasKernels<T>.AddMultiple(j, x, temp, aj);

                        if (nounit)
                        {
                           xa[j] = Operations<T>.Multiply(xa[j], a[j, j]);
                        }
                     }
                  }
               }
               else
               {
                  // jx converts the one-based kx to a zero-based index and then advances by one
                  // stride per column.
                  int jx = kx - 1;
                  for (int j = 0; j < n; j++)
                  {
                     var aj = a.Column(j);

                     if (!Operations<T>.EqualTo(xa[jx], Operations<T>.Zero))
                     {
                        T temp = xa[jx];
                        // ix restarts at the first element for each column, because rows 0..j-1 of
                        // x are updated.
                        int ix = kx - 1;
                        for (int i = 0; i < j; i++)
                        {
                           xa[ix] = Operations<T>.Add(xa[ix], Operations<T>.Multiply(temp, aj[i]));
                           ix += x.Stride;
                        }

                        if (nounit)
                        {
                           xa[jx] = Operations<T>.Multiply(xa[jx], a[j, j]);
                        }
                     }
                     jx += x.Stride;
                  }
               }
            }
            else // if uplo = lower...
            {
               if (x.Stride == 1)
               {
                  for (int j = (n - 1); j >= 0; j--)
                  {
                     var aj = a.Column(j);

                     if (!Operations<T>.EqualTo(xa[j], Operations<T>.Zero))
                     {
                        T temp = xa[j];
                        for (int i = (n - 1); i >= j + 1; i--)
                        {
                           xa[i] = Operations<T>.Add(xa[i], Operations<T>.Multiply(temp, aj[i]));
                        }

                        if (nounit)
                        {
                           xa[j] = Operations<T>.Multiply(xa[j], a[j, j]);
                        }
                     }
                  }
               }
               else
               {
                  // The lower case walks from the last element backward, so the start moves (n-1)
                  // strides along. For example, n=4 and stride 2 give kx = 1 + 6 = 7, which is
                  // index 6.
                  kx += (n - 1) * x.Stride;
                  int jx = kx - 1;
                  for (int j = (n - 1); j >= 0; j--)
                  {
                     var aj = a.Column(j);

                     if (!Operations<T>.EqualTo(xa[jx], Operations<T>.Zero))
                     {
                        T temp = xa[jx];
                        int ix = kx - 1;
                        for (int i = (n - 1); i >= j + 1; i--)
                        {
                           xa[ix] = Operations<T>.Add(xa[ix], Operations<T>.Multiply(temp, aj[i]));
                           ix -= x.Stride;
                        }

                        if (nounit)
                        {
                           xa[jx] = Operations<T>.Multiply(xa[jx], a[j, j]);
                        }
                     }
                     jx -= x.Stride;
                  }
               }
            }
         }
         else  // otherwise, we compute A' * x (TRANS = 'T' or 't' or TRANS = 'C' or 'c')
         {
            if (uplo == MatrixTriangle.Upper)
            {
               if (x.Stride == 1)
               {
                  // For A' with A upper, new x[i] uses x[j] for j <= i. Going downward keeps those
                  // entries original when read.
                  for (int i = (n - 1); i >= 0; i--)
                  {
                     var ai = a.Column(i);
                     T temp = xa[i];
                     if (nounit)
                     {
                        temp = Operations<T>.Multiply(temp, a[i, i]);
                     }
                     for (int j = (i - 1); j >= 0; j--)
                     {
                        temp = Operations<T>.Add(temp, Operations<T>.Multiply(ai[j], xa[j]));
                     }

                     xa[i] = temp;
                  }
               }
               else
               {
                  kx += (n - 1) * x.Stride;
                  int jx = kx - 1;
                  for (int i = (n - 1); i >= 0; i--)
                  {
                     var ai = a.Column(i);
                     T temp = xa[jx];
                     int ix = jx;

                     if (nounit)
                     {
                        temp = Operations<T>.Multiply(temp, a[i, i]);
                     }
                     for (int j = (i - 1); j >= 0; j--)
                     {
                        ix -= x.Stride;
                        temp = Operations<T>.Add(temp, Operations<T>.Multiply(ai[j], xa[ix]));
                     }

                     xa[jx] = temp;
                     jx -= x.Stride;
                  }
               }
            }
            else  // uplo = lower, transposed
            {
               if (x.Stride == 1)
               {
                  // For A' with A lower, new x[i] uses x[j] for j >= i. Going upward keeps those
                  // entries original when read.
                  for (int i = 0; i < n; i++)
                  {
                     var ai = a.Column(i);

                     T temp = xa[i];

                     if (nounit)
                     {
                        temp = Operations<T>.Multiply(temp, a[i, i]);
                     }

                     temp = Operations<T>.Add(temp, BlasKernels<T>.DotProduct(n - i - 1, ai.From(i + 1), x.From(i + 1)));

                     xa[i] = temp;
                  }
               }
               else
               {
                  int jx = kx - 1;
                  for (int i = 0; i < n; i++)
                  {
                     var ai = a.Column(i);
                     T temp = xa[jx];
                     int ix = jx;
                     if (nounit)
                     {
                        temp = Operations<T>.Multiply(temp, a[i, i]);
                     }
                     for (int j = (i + 1); j < n; j++)
                     {
                        ix += x.Stride;
                        temp = Operations<T>.Add(temp, Operations<T>.Multiply(ai[j], xa[ix]));
                     }

                     xa[jx] = temp;
                     jx += x.Stride;
                  }
               }
            }
         }
      }

      /// <summary>
      /// Solves op(A)*x = b for a triangular A stored packed, column by column, in ap, and
      /// overwrites x with the solution. There is no leading dimension, so the stride check is info
      /// 7. Divisions by the diagonal are not guarded against zero.
      /// </summary>
      public void PackedTriangularSolveInPlace(MatrixTriangle uplo, TransposeOperation trans, MatrixDiagonal diag, int n, Array1D<T> ap, ArraySlice<T> x)
      {
         /*  Definition:
          *  ===========
          * 
          *  UPLO - Specifies whether the matrix A is an upper or
          *           lower triangular matrix as follows:
          * 
          *           UPLO = 'U' or 'u'   A is an upper triangular matrix.
          * 
          *           UPLO = 'L' or 'l'   A is a lower triangular matrix.
          * 
          *  TRANS - Specifies the equations to be solved as follows:
          * 
          *           TRANS = 'N' or 'n'   A*x = b.
          * 
          *           TRANS = 'T' or 't'   A'*x = b.
          * 
          *           TRANS = 'C' or 'c'   A'*x = b.
          * 
          *  DIAG - Specifies whether or not A is unit triangular
          *           as follows:
          * 
          *           DIAG = 'U' or 'u'   A is assumed to be unit triangular.
          * 
          *           DIAG = 'N' or 'n'   A is not assumed to be unit
          *                               triangular.
          * 
          *  N - Specifies the order of the matrix A. N must be at
          *      least zero.
          * 
          *  AP - Array of DIMENSION at least.
          *           ( ( n*( n + 1 ) )/2 ).
          *           Before entry with  UPLO = 'U' or 'u', the array AP
          *           must contain the upper triangular matrix packed
          *           sequentially, column by column, so that AP(1) contains
          *           a(1, 1), AP(2) and AP(3) contain a(1, 2) and a(2, 2)
          *           respectively, and so on.
          *           Before entry with UPLO = 'L' or 'l', the array AP
          *           must contain the lower triangular matrix packed
          *           sequentially, column by column, so that AP(1) contains
          *           a(1, 1), AP(2) and AP(3) contain a(2, 1) and a(3, 1)
          *           respectively, and so on.
          *           Note that when  DIAG = 'U' or 'u', the diagonal
          *           elements of A are not referenced, but are assumed to be
          *           unity.
          * 
          *  X - Array of dimension at least
          *           ( 1 + ( n - 1 )*abs( stride ) ).
          *           Before entry, the incremented array X must contain the n
          *           element right-hand side vector b. On exit, X is overwritten
          *           with the solution vector x.
          */

         T temp;
         int ix, j, jx, k, kk;
         bool nounit;

         // Compute info, the result of the input checks, then perform the
         // computation.


         // Test the input parameters.
         int info = 0;
         if (uplo != MatrixTriangle.Upper && uplo != MatrixTriangle.Lower)
         {
            info = 1;
         }
         else if (trans != TransposeOperation.NoTranspose && trans != TransposeOperation.Transpose && trans != TransposeOperation.ConjugateTranspose)
         {
            info = 2;
         }
         else if (diag != MatrixDiagonal.UnitDiagonal && diag != MatrixDiagonal.NonUnitDiagonal)
         {
            info = 3;
         }
         else if (n < 0)
         {
            info = 4;
         }
         else if (x.Stride == 0)
         {
            info = 7;
         }
         if (info != 0)
         {
            Xerbla("DTPSV ", info);
            return;
         }

         Array1D<T> xa = x.AsArray1D();

         // Quick return if possible.
         if (n == 0)
         {
            return;
         }

         nounit = (diag == MatrixDiagonal.NonUnitDiagonal);

         // Compute the start point in x if the increment is not unit.
         // If it is unit, we just use kx = 0, as in BLAS.
         int kx = 0;
         if (x.Stride <= 0)
         {
            kx = 1 - (n - 1) * x.Stride;
         }
         else if (x.Stride != 1)
         {
            kx = 1;
         }
         //     Form  x := inv( A )*x or  x := inv( A')*x.

         if (trans == TransposeOperation.NoTranspose)
         {
            if (uplo == MatrixTriangle.Upper)
            {
               // In upper packed storage, column j takes j+1 entries with its diagonal last, so kk
               // starts at the last diagonal, n(n+1)/2 - 1. For n=3, kk is 5 and then steps back
               // by j+1 to reach 2 and then 0.
               kk = ((n * (n + 1)) / 2) - 1;
               if (x.Stride == 1)
               {
                  j = n - 1;
                  while (j >= 0)
                  {
                     if (!Operations<T>.EqualTo(xa[j], Operations<T>.Zero))
                     {
                        if (nounit)
                        {
                           xa[j] = Operations<T>.Divide(xa[j], ap[kk]);
                        }

                        temp = xa[j];
                        // Starting just before the diagonal, k walks up column j through a[j-1,j]
                        // down to a[0,j].
                        k = kk - 1;
                        for (int i = (j - 1); i >= 0; i--)
                        {
                           xa[i] = Operations<T>.Subtract(xa[i], Operations<T>.Multiply(temp, ap[k]));
                           k--;
                        }
                     }
                     kk -= (j + 1);
                     j--;
                  }
               }
               else
               {
                  jx = kx + ((n - 1) * x.Stride) - 1;
                  j = n - 1;
                  while (j >= 0)
                  {
                     if (!Operations<T>.EqualTo(xa[jx], Operations<T>.Zero))
                     {
                        if (nounit)
                        {
                           xa[jx] = Operations<T>.Divide(xa[jx], ap[kk]);
                        }

                        temp = xa[jx];
                        ix = jx;
                        k = kk - 1;
                        // Column j of the upper packing begins at kk - j, so this loop covers rows
                        // j-1 down to 0.
                        while (k >= (kk - j))
                        {
                           ix = ix - x.Stride;
                           xa[ix] = Operations<T>.Subtract(xa[ix], Operations<T>.Multiply(temp, ap[k]));
                           k--;
                        }
                     }
                     jx -= x.Stride;
                     kk -= (j + 1);
                     j--;
                  }
               }
            }
            else
            {
               // In lower packed storage, column j takes n-j entries with its diagonal first. For
               // n=3, kk takes the values 0, 3 and 5.
               kk = 0;
               if (x.Stride == 1)
               {
                  for (j = 0; j < n; j++)
                  {
                     if (!Operations<T>.EqualTo(xa[j], Operations<T>.Zero))
                     {
                        if (nounit)
                        {
                           xa[j] = Operations<T>.Divide(xa[j], ap[kk]);
                        }
                        temp = xa[j];
                        // The entries just after the diagonal are a[j+1,j] .. a[n-1,j], in row
                        // order.
                        k = kk + 1;
                        for (int i = (j + 1); i < n; i++)
                        {
                           xa[i] = Operations<T>.Subtract(xa[i], Operations<T>.Multiply(temp, ap[k]));
                           k++;
                        }
                     }
                     kk += (n - j);
                  }
               }
               else
               {
                  jx = kx - 1;
                  for (j = 0; j < n; j++)
                  {
                     if (!Operations<T>.EqualTo(xa[jx], Operations<T>.Zero))
                     {
                        if (nounit)
                        {
                           xa[jx] = Operations<T>.Divide(xa[jx], ap[kk]);
                        }
                        temp = xa[jx];
                        ix = jx;
                        // The bound kk + n - j is one past the last entry of column j.
                        for (k = kk + 1; k < kk + n - j; k++)
                        {
                           ix += x.Stride;
                           xa[ix] = Operations<T>.Subtract(xa[ix], Operations<T>.Multiply(temp, ap[k]));
                        }
                     }
                     jx += x.Stride;
                     kk += (n - j);
                  }
               }
            }
         }
         else
         {
            if (uplo == MatrixTriangle.Upper)
            {
               // kk is the start of column j, that is a[0,j], and its diagonal sits at kk + j. For
               // n=3, kk is 0, 1 and 3, and the diagonals are at 0, 2 and 5.
               kk = 0;
               if (x.Stride == 1)
               {
                  for (j = 0; j < n; j++)
                  {
                     // With A' and A upper, this is forward substitution. Entries x[0..j-1] are
                     // already solved when x[j] is formed.
                     temp = xa[j];
                     k = kk;
                     for (int i = 0; i < j; i++)
                     {
                        temp = Operations<T>.Subtract(temp, Operations<T>.Multiply(ap[k], xa[i]));
                        k++;
                     }

                     if (nounit)
                     {
                        temp = Operations<T>.Divide(temp, ap[kk + j]);
                     }

                     xa[j] = temp;

                     kk += (j + 1);
                  }
               }
               else
               {
                  jx = kx - 1;
                  for (j = 0; j < n; j++)
                  {
                     temp = xa[jx];
                     ix = kx - 1;
                     k = kk;
                     while (k < (kk + j))
                     {
                        temp = Operations<T>.Subtract(temp, Operations<T>.Multiply(ap[k], xa[ix]));
                        ix += x.Stride;
                        k++;
                     }
                     if (nounit)
                     {
                        temp = Operations<T>.Divide(temp, ap[kk + j]);
                     }

                     xa[jx] = temp;
                     jx += x.Stride;
                     kk += (j + 1);
                  }
               }
            }
            else
            {
               // kk is the last entry of column j, a[n-1,j], and the diagonal is at kk - (n-j) + 1
               // = kk - n + j + 1. For n=3, j=2 gives kk 5 and diagonal 5, j=1 gives kk 4 and
               // diagonal 3, and j=0 gives kk 2 and diagonal 0.
               kk = (n * (n + 1)) / 2 - 1;
               if (x.Stride == 1)
               {
                  j = (n - 1);
                  while (j >= 0)
                  {
                     // With A' and A lower, this is back substitution. Entries x[j+1..n-1] are
                     // already solved, and they are read from the bottom of column j upward.
                     temp = xa[j];
                     k = kk;
                     int i = (n - 1);
                     while (i >= (j + 1))
                     {
                        temp = Operations<T>.Subtract(temp, Operations<T>.Multiply(ap[k], xa[i]));
                        k--;
                        i--;
                     }
                     if (nounit)
                     {
                        temp = Operations<T>.Divide(temp, ap[kk - n + j + 1]);
                     }
                     xa[j] = temp;
                     kk = kk - (n - j);
                     j--;
                  }
               }
               else
               {
                  kx += (n - 1) * x.Stride;
                  jx = kx - 1;
                  j = n - 1;
                  while (j >= 0)
                  {
                     temp = xa[jx];
                     ix = kx - 1;
                     k = kk;
                     // The lower bound kk - (n-j) + 2 is one past the diagonal, so only a[n-1,j]
                     // .. a[j+1,j] are used.
                     while (k >= (kk - (n - j) + 2))
                     {
                        temp = Operations<T>.Subtract(temp, Operations<T>.Multiply(ap[k], xa[ix]));
                        ix -= x.Stride;
                        k--;
                     }

                     if (nounit)
                     {
                        temp = Operations<T>.Divide(temp, ap[kk - n + j + 1]);
                     }

                     xa[jx] = temp;

                     jx -= x.Stride;

                     kk -= (n - j);
                     j--;
                  }
               }
            }
         }
      }
   }
}
