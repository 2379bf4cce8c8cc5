#region Using directives
using System;

using Extreme.Mathematics;
#endregion

namespace Extreme.Mathematics.LinearAlgebra.Providers
{
   /// <summary>
   /// Pure managed implementation of the complex level-2 routines. Matrices are stored column by
   /// column, so element (i, j) sits at aOffset + i + j * lda. For example, with lda = 5, element
   /// (2, 3) is at aOffset + 17.
   /// </summary>
   public sealed class ManagedComplexBlasLevel2 : ComplexBlasLevel2
   {
      // Reference to the Blas level 1 provider
      internal ComplexBlasLevel1 level1provider;

      internal ManagedComplexBlasLevel2(ComplexBlasLevel1 provider)
      {
         this.level1provider = provider;
      }

      #region ZGEMV
      /// <summary>
      /// Performs one of the matrix-vector operations
      /// y = alpha * trans(A) * x + beta * y
      /// </summary>
      /// <param name="transA">
      /// Specifies whether the matrix should be transposed, conjugate transposed,
      /// or conjugated.
      /// </param>
      /// <param name="m">Specifies the number of rows of A. Must be at least zero.</param>
      /// <param name="n">Specifies the number of columns of A. Must be at least zero.</param>
      /// <param name="alpha">Scalar multiplier.</param>
      /// <param name="a">Array containing the matrix A.</param>
      /// <param name="aOffset">Offset of first element in the array a, relative to logical order.</param>
      /// <param name="lda">
      /// Leading dimension of A. Must be at least MAX(1, m), if the matirx is not transposed, and
      /// at least MAX(1, n) if the matrix is transposed.
      /// </param>
      /// <param name="x">Array containing the vector x.</param>
      /// <param name="xOffset">Offset of first element in the array x, relative to logical order.</param>
      /// <param name="incx">Stride of vector x. The value must not be zero.</param>
      /// <param name="beta">Scalar multiplier.</param>
      /// <param name="y">Array containing the vector y.</param>
      /// <param name="yOffset">Offset of first element in the array y, relative to logical order.</param>
      /// <param name="incy">Stride of vector y. The value must not be zero.</param>
      public override void Zgemv(TransposeOperation transA,
         int m, int n, DoubleComplex alpha,
         DoubleComplex[] a, int aOffset, int lda,
         DoubleComplex[] x, int xOffset, int incx, DoubleComplex beta,
         DoubleComplex[] y, int yOffset, int incy)
      {

         // This quick return runs before the argument checks. So m or n equal to zero, or alpha 0
         // with beta 1, returns without checking for null arrays or negative sizes. Negative sizes
         // only reach the throws below when neither of these holds.
         if (m == 0 || n == 0 || (alpha == 0.0 && beta == 1.0))
            return;
         if (m < 0)
            throw new ArgumentOutOfRangeException("m");
         if (n < 0)
            throw new ArgumentOutOfRangeException("n");
         if (a == null)
            throw new ArgumentNullException("a");
         if (x == null)
            throw new ArgumentNullException("x");
         if (y == null)
            throw new ArgumentNullException("y");

         // Any TransposeOperation value outside these four is rejected. The Ztrmv and Ztrsv
         // dispatchers instead send every unmatched value to their conjugate variant.
         switch (transA)
         {
            case TransposeOperation.None:
               Zgemv_None(transA, m, n, alpha, a,
                  aOffset, lda, x, xOffset, incx,
                  beta, y, yOffset, incy);
               break;
            case TransposeOperation.ConjugateTranspose:
               Zgemv_ConjugateTranspose(transA, m, n, alpha, a,
                  aOffset, lda, x, xOffset, incx,
                  beta, y, yOffset, incy);
               break;
            case TransposeOperation.Conjugate:
               Zgemv_Conjugate(transA, m, n, alpha, a,
                  aOffset, lda, x, xOffset, incx,
                  beta, y, yOffset, incy);
               break;
            case TransposeOperation.Transpose:
               Zgemv_Transpose(transA, m, n, alpha, a,
                  aOffset, lda, x, xOffset, incx,
                  beta, y, yOffset, incy);
               break;
            default:
               throw new ArgumentOutOfRangeException("transA");
         }
      }

      private void Zgemv_None(TransposeOperation transA,
         int m, int n, DoubleComplex alpha, DoubleComplex[] a, int aOffset, int lda,
         DoubleComplex[] x, int xOffset, int incx, DoubleComplex beta,
         DoubleComplex[] y, int yOffset, int incy)
      {
         // y is scaled by beta first, so that each column's contribution is added to the scaled
         // value. Doing it afterwards would scale the products too. Here y has m entries.
         level1provider.Zscal(
            m, beta, y, yOffset, incy);
         // With alpha zero only the beta scaling applies, and the matrix is never read.
         if (alpha == 0.0)
            return;

         // Column-oriented: each column j of A is weighted by alpha * x[j] and accumulated into
         // all m entries of y.
         for (int j = 0; j < n; j++)
         {
            DoubleComplex temp = x[xOffset + j * incx];
            DoubleComplex scale = alpha * temp;

            for (int i = 0; i < m; i++)
            {
               y[yOffset + i * incy] += scale * a[aOffset + i + lda * j];
            }
         } // for (int j = 0; j < n; j++)
      }

      private void Zgemv_ConjugateTranspose(TransposeOperation transA,
         int m, int n, DoubleComplex alpha, DoubleComplex[] a, int aOffset, int lda,
         DoubleComplex[] x, int xOffset, int incx, DoubleComplex beta,
         DoubleComplex[] y, int yOffset, int incy)
      {
         // In the transposed forms y has n entries, one per column of A, and x has m entries.
         if (alpha == 0)
         {
            if (beta == 0)
            {
               for (int i = 0; i < n; i++)
               {
                  y[yOffset + i * incy] = 0.0;
               }
            }
            else
            {
               for (int i = 0; i < n; i++)
               {
                  y[yOffset + i * incy] *= beta;
               }
            }
         }
         else
         {
            for (int j = 0; j < n; j++)
            {
               // beta is applied to y[j] just before its dot product is added. A beta of 1 leaves
               // y[j] untouched, and a beta of 0 overwrites it rather than multiplying.
               // Overwriting means a prior NaN or infinity in y does not survive.
               if (beta == 0)
                  y[yOffset + j * incy] = 0.0;
               else if (beta != 1)
                  y[yOffset + j * incy] *= beta;

               DoubleComplex sum = DoubleComplex.Zero;
               for (int i = 0; i < m; i++)
               {
                  // Each entry combines the conjugate of A with x through
                  // DoubleComplex.ConjugateMultiply. Column j of A is contiguous, so the inner
                  // loop walks memory in order.
                  sum += DoubleComplex.ConjugateMultiply(
                     a[aOffset + i + lda * j], x[xOffset + i * incx]);
               }
               y[yOffset + j * incy] += alpha * sum;
            } // for (int j = 0; j < n; j++)
         }
      }

      private void Zgemv_Conjugate(TransposeOperation transA,
         int m, int n, DoubleComplex alpha, DoubleComplex[] a, int aOffset, int lda,
         DoubleComplex[] x, int xOffset, int incx, DoubleComplex beta,
         DoubleComplex[] y, int yOffset, int incy)
      {
         level1provider.Zscal(
            m, beta, y, yOffset, incy);
         if (alpha == 0.0)
            return;

         for (int j = 0; j < n; j++)
         {
            // Here alpha is folded into x[j] once per column instead of once per element.
            DoubleComplex temp = alpha * x[xOffset + j * incx];

            for (int i = 0; i < m; i++)
            {
               // The conjugate of each element of A is used without transposing. The layout and
               // loop order match the untransposed case.
               y[yOffset + i * incy] += temp * DoubleComplex.Conjugate(
                  a[aOffset + i + lda * j]);
            }
         } // for (int j = 0; j < n; j++)
      }

      private void Zgemv_Transpose(TransposeOperation transA,
         int m, int n, DoubleComplex alpha, DoubleComplex[] a, int aOffset, int lda,
         DoubleComplex[] x, int xOffset, int incx, DoubleComplex beta,
         DoubleComplex[] y, int yOffset, int incy)
      {
         if (alpha == 0)
         {
            if (beta == 0)
            {
               for (int i = 0; i < n; i++)
               {
                  y[yOffset + i * incy] = 0.0;
               }
            }
            else
            {
               for (int i = 0; i < n; i++)
               {
                  y[yOffset + i * incy] *= beta;
               }
            }
         }
         else
         {
            for (int j = 0; j < n; j++)
            {
               if (beta == 0)
                  y[yOffset + j * incy] = 0.0;
               else if (beta != 1)
                  y[yOffset + j * incy] *= beta;

               DoubleComplex sum = DoubleComplex.Zero;
               for (int i = 0; i < m; i++)
               {
                  // Plain transpose: column j of A is dotted with x, with no conjugation.
                  sum += a[aOffset + i + lda * j] * x[xOffset + i * incx];
               }
               y[yOffset + j * incy] += alpha * sum;
            } // for (int j = 0; j < n; j++)
         }
      }
      #endregion // ZGEMV

      #region ZTRMV
      /// <summary>
      /// Performs one of the matrix-vector operations x := A*x, or x := A'*x,  where x is an n element vector
      /// and A is an n by n unit, or non-unit,  upper or lower triangular matrix.
      /// </summary>
      /// <param name="triangleMode">
      /// Indicates whether the upper or lower triangle of A should be used.
      /// </param>
      /// <param name="transA">Specifies whether the transpose of A should be used.</param>
      /// <param name="diag">Specifies whether the diagonal is to be assumed
      /// to contain only ones.</param>
      /// <param name="n">Specifies the number of rows and columns of A. Must be at least zero.</param>
      /// <param name="a">Array containing the matrix A.</param>
      /// <param name="aOffset">Offset of first element in the array a, relative to logical order.</param>
      /// <param name="lda">Leading dimension of A. Must be at least MAX(1, n).</param>
      /// <param name="x">Array containing the vector x.</param>
      /// <param name="xOffset">Offset of first element in the array x, relative to logical order.</param>
      /// <param name="incx">Stride of vector x. The value must not be zero.</param>
      public override void Ztrmv(MatrixTriangle triangleMode, TransposeOperation transA,
         MatrixDiagonal diag, int n,
         DoubleComplex[] a, int aOffset, int lda,
         DoubleComplex[] x, int xOffset, int incx)
      {
         // An n of zero returns at once. No arguments are checked anywhere in this routine.
         if (n == 0)
            return;
         if (transA == TransposeOperation.None)
            Ztrmv_NoTrans(triangleMode, diag, n, a, aOffset, lda, x, xOffset, incx);
         else if (transA == TransposeOperation.ConjugateTranspose)
            Ztrmv_ConjTrans(triangleMode, diag, n, a, aOffset, lda, x, xOffset, incx);
         else if (transA == TransposeOperation.Transpose)
            Ztrmv_Trans(triangleMode, diag, n, a, aOffset, lda, x, xOffset, incx);
         else
            Ztrmv_Conj(triangleMode, diag, n, a, aOffset, lda, x, xOffset, incx);

      }

      /// <summary>
      /// Computes x := A*x in place, column by column. Column i's contribution uses the unmodified
      /// x[i] and updates only rows other than i.
      /// </summary>
      private static void Ztrmv_NoTrans(MatrixTriangle triangleMode,
         MatrixDiagonal diag, int n,
         DoubleComplex[] a, int aOffset, int lda,
         DoubleComplex[] x, int xOffset, int incx)
      {
         if (triangleMode == MatrixTriangle.Upper)
         {
            // Upper: column i touches only rows k < i, which belong to earlier columns. Going
            // forward, each x[i] is still its original value when read. Going backward would feed
            // already-updated values into later columns.
            for (int i = 0; i < n; i++)
            {
               DoubleComplex temp = x[xOffset + i * incx];
               // A zero x[i] contributes nothing, so the column is skipped. Its diagonal scaling
               // is also skipped, which is harmless because 0 times anything is 0 for finite
               // diagonals.
               if (!temp.IsZero)
               {
                  for (int k = 0; k < i; k++)
                  {
                     x[xOffset + k * incx] += temp * a[aOffset + k + i * lda];
                  }
                  // The diagonal is applied after the off-diagonal updates, because those updates
                  // need the unscaled x[i] held in temp.
                  if (diag == MatrixDiagonal.NonUnitDiagonal)
                     x[xOffset + i * incx] *= a[aOffset + i + i * lda];
               }
            } // for (int i = 0; i < n; i++)
         }
         else
         {
            // Lower: column i touches rows k > i, so columns are taken from last to first. This
            // way x[i] is read before any other column can change it.
            for (int i = n - 1; i >= 0; i--)
            {
               DoubleComplex temp = x[xOffset + i * incx];
               if (!temp.IsZero)
               {
                  for (int k = n - 1; k >= i + 1; k--)
                  {
                     x[xOffset + k * incx] += temp * a[aOffset + k + i * lda];
                  }
                  if (diag == MatrixDiagonal.NonUnitDiagonal)
                     x[xOffset + i * incx] *= a[aOffset + i + i * lda];
               }
            } // for (int i = 0; i < n; i++)
         }
      }

      /// <summary>
      /// Same traversal as Ztrmv_NoTrans, but every element of A enters conjugated.
      /// </summary>
      private static void Ztrmv_Conj(MatrixTriangle triangleMode,
         MatrixDiagonal diag, int n,
         DoubleComplex[] a, int aOffset, int lda,
         DoubleComplex[] x, int xOffset, int incx)
      {
         if (triangleMode == MatrixTriangle.Upper)
         {
            for (int i = 0; i < n; i++)
            {
               DoubleComplex temp = x[xOffset + i * incx];
               if (!temp.IsZero)
               {
                  for (int k = 0; k < i; k++)
                  {
                     x[xOffset + k * incx] += DoubleComplex.ConjugateMultiply(a[aOffset + k + i * lda], temp);
                  }
                  if (diag == MatrixDiagonal.NonUnitDiagonal)
                     x[xOffset + i * incx] *= DoubleComplex.Conjugate(a[aOffset + i + i * lda]);
               }
            } // for (int i = 0; i < n; i++)
         }
         else
         {
            for (int i = n - 1; i >= 0; i--)
            {
               DoubleComplex temp = x[xOffset + i * incx];
               if (!temp.IsZero)
               {
                  for (int k = n - 1; k >= i + 1; k--)
                  {
                     x[xOffset + k * incx] += DoubleComplex.ConjugateMultiply(a[aOffset + k + i * lda], temp);
                  }
                  if (diag == MatrixDiagonal.NonUnitDiagonal)
                     x[xOffset + i * incx] *= DoubleComplex.Conjugate(a[aOffset + i + i * lda]);
               }
            } // for (int i = 0; i < n; i++)
         }
      }

      /// <summary>
      /// Computes x := trans(A)*x in place as dot products. The new x[i] is the dot of column i of
      /// A with x over the stored triangle.
      /// </summary>
      private static void Ztrmv_Trans(MatrixTriangle triangleMode,
         MatrixDiagonal diag, int n,
         DoubleComplex[] a, int aOffset, int lda,
         DoubleComplex[] x, int xOffset, int incx)
      {
         if (triangleMode == MatrixTriangle.Upper)
         {
            // Upper: the new x[i] needs the original x[j] for j < i. Going from the last index
            // down means those entries have not yet been overwritten.
            for (int i = n - 1; i >= 0; i--)
            {
               DoubleComplex temp = x[xOffset + i * incx];
               if (diag == MatrixDiagonal.NonUnitDiagonal)
                  temp *= a[aOffset + i + i * lda];
               for (int j = i - 1; j >= 0; j--)
               {
                  temp += a[aOffset + j + i * lda] * x[xOffset + j * incx];
               }
               x[xOffset + i * incx] = temp;
            }
         }
         else
         {
            // Lower: the new x[i] needs the original x[j] for j > i, so the order is ascending.
            for (int i = 0; i < n; i++)
            {
               DoubleComplex temp = x[xOffset + i * incx];
               if (diag == MatrixDiagonal.NonUnitDiagonal)
                  temp *= a[aOffset + i + i * lda];
               for (int j = i + 1; j < n; j++)
               {
                  temp += a[aOffset + j + i * lda] * x[xOffset + j * incx];
               }
               x[xOffset + i * incx] = temp;
            }
         }
      }

      /// <summary>
      /// Same order as Ztrmv_Trans. The diagonal is conjugated, and the off-diagonal products go
      /// through ConjugateMultiply.
      /// </summary>
      private static void Ztrmv_ConjTrans(MatrixTriangle triangleMode,
         MatrixDiagonal diag, int n,
         DoubleComplex[] a, int aOffset, int lda,
         DoubleComplex[] x, int xOffset, int incx)
      {
         if (triangleMode == MatrixTriangle.Upper)
         {
            for (int i = n - 1; i >= 0; i--)
            {
               DoubleComplex temp = x[xOffset + i * incx];
               if (diag == MatrixDiagonal.NonUnitDiagonal)
                  temp *= DoubleComplex.Conjugate(a[aOffset + i + i * lda]);
               for (int j = i - 1; j >= 0; j--)
               {
                  temp += DoubleComplex.ConjugateMultiply(a[aOffset + j + i * lda], x[xOffset + j * incx]);
               }
               x[xOffset + i * incx] = temp;
            }
         }
         else
         {
            for (int i = 0; i < n; i++)
            {
               DoubleComplex temp = x[xOffset + i * incx];
               if (diag == MatrixDiagonal.NonUnitDiagonal)
                  temp *= DoubleComplex.Conjugate(a[aOffset + i + i * lda]);
               for (int j = i + 1; j < n; j++)
               {
                  temp += DoubleComplex.ConjugateMultiply(a[aOffset + j + i * lda], x[xOffset + j * incx]);
               }
               x[xOffset + i * incx] = temp;
            }
         }
      }
      #endregion // ZTRMV

      #region ZTRSV
      /// <summary>
      /// Performs one of the matrix-vector operations x := inv(A)*x,  or x := inv(A')*x, where x is an n element
      /// vector and A is an n by n unit, or non-unit,  upper or lower triangular matrix.
      /// </summary>
      /// <param name="triangleMode">
      /// Indicates whether the upper or lower triangle of A should be used.
      /// </param>
      /// <param name="transA">Specifies whether the transpose of A should be used.</param>
      /// <param name="diag">Specifies whether the diagonal is to be assumed
      /// to contain only ones.</param>
      /// <param name="n">Specifies the number of rows and columns of A. Must be at least zero.</param>
      /// <param name="a">Array containing the matrix A.</param>
      /// <param name="aOffset">Offset of first element in the array a, relative to logical order.</param>
      /// <param name="lda">Leading dimension of A. Must be at least MAX(1, n).</param>
      /// <param name="x">Array containing the vector x.</param>
      /// <param name="xOffset">Offset of first element in the array x, relative to logical order.</param>
      /// <param name="incx">Stride of vector x. The value must not be zero.</param>
      public override void Ztrsv(MatrixTriangle triangleMode, TransposeOperation transA,
         MatrixDiagonal diag, int n,
         DoubleComplex[] a, int aOffset, int lda,
         DoubleComplex[] x, int xOffset, int incx)
      {
         // An n of zero returns at once. No arguments are checked, and a zero diagonal element on
         // a non-unit diagonal is not detected; it simply divides.
         if (n == 0)
            return;
         if (transA == TransposeOperation.None)
            Ztrsv_NoTrans(triangleMode, diag, n, a, aOffset, lda, x, xOffset, incx);
         else if (transA == TransposeOperation.ConjugateTranspose)
            Ztrsv_ConjTrans(triangleMode, diag, n, a, aOffset, lda, x, xOffset, incx);
         else if (transA == TransposeOperation.Transpose)
            Ztrsv_Trans(triangleMode, diag, n, a, aOffset, lda, x, xOffset, incx);
         else
            Ztrsv_Conj(triangleMode, diag, n, a, aOffset, lda, x, xOffset, incx);
      }

      /// <summary>
      /// Solves A*x = b in place, with b given in x. Each solved component is eliminated from the
      /// remaining rows of its column.
      /// </summary>
      private static void Ztrsv_NoTrans(MatrixTriangle triangleMode,
         MatrixDiagonal diag, int n,
         DoubleComplex[] a, int aOffset, int lda,
         DoubleComplex[] x, int xOffset, int incx)
      {
         if (triangleMode == MatrixTriangle.Upper)
         {
            // Upper triangle: back substitution. x[n-1] depends only on itself, so the solve
            // starts at the bottom. Each solved x[i] is subtracted from rows k < i.
            for (int i = n - 1; i >= 0; i--)
            {
               DoubleComplex temp = x[xOffset + i * incx];
               // A zero right-hand side stays zero after division, and so does its elimination
               // step, so both are skipped.
               if (!temp.IsZero)
               {
                  // The division result is stored in x and kept in temp, because temp is the
                  // multiplier in the elimination loop below.
                  if (diag == MatrixDiagonal.NonUnitDiagonal)
                     x[xOffset + i * incx] = temp /= a[aOffset + i + i * lda];
                  for (int k = i - 1; k >= 0; k--)
                  {
                     x[xOffset + k * incx] -= temp * a[aOffset + k + i * lda];
                  }
               }
            } // for (int i = 0; i < n; i++)
         }
         else
         {
            // Lower triangle: forward substitution, from the first row down, eliminating into rows
            // k > i.
            for (int i = 0; i < n; i++)
            {
               DoubleComplex temp = x[xOffset + i * incx];
               if (!temp.IsZero)
               {
                  if (diag == MatrixDiagonal.NonUnitDiagonal)
                     x[xOffset + i * incx] = temp /= a[aOffset + i + i * lda];
                  for (int k = i + 1; k < n; k++)
                  {
                     x[xOffset + k * incx] -= temp * a[aOffset + k + i * lda];
                  }
               }
            } // for (int i = 0; i < n; i++)
         }
      }


      /// <summary>
      /// Same substitution order as Ztrsv_NoTrans, with A conjugated, including the diagonal
      /// divisor.
      /// </summary>
      private static void Ztrsv_Conj(MatrixTriangle triangleMode,
         MatrixDiagonal diag, int n,
         DoubleComplex[] a, int aOffset, int lda,
         DoubleComplex[] x, int xOffset, int incx)
      {
         if (triangleMode == MatrixTriangle.Upper)
         {
            for (int i = n - 1; i >= 0; i--)
            {
               DoubleComplex temp = x[xOffset + i * incx];
               if (!temp.IsZero)
               {
                  if (diag == MatrixDiagonal.NonUnitDiagonal)
                     x[xOffset + i * incx] = temp /= DoubleComplex.Conjugate(a[aOffset + i + i * lda]);
                  for (int k = i - 1; k >= 0; k--)
                  {
                     x[xOffset + k * incx] -= DoubleComplex.ConjugateMultiply(a[aOffset + k + i * lda], temp);
                  }
               }
            } // for (int i = 0; i < n; i++)
         }
         else
         {
            for (int i = 0; i < n; i++)
            {
               DoubleComplex temp = x[xOffset + i * incx];
               if (!temp.IsZero)
               {
                  if (diag == MatrixDiagonal.NonUnitDiagonal)
                     x[xOffset + i * incx] = temp /= DoubleComplex.Conjugate(a[aOffset + i + i * lda]);
                  for (int k = i + 1; k < n; k++)
                  {
                     x[xOffset + k * incx] -= DoubleComplex.ConjugateMultiply(a[aOffset + k + i * lda], temp);
                  }
               }
            } // for (int i = 0; i < n; i++)
         }
      }

      /// <summary>
      /// Solves trans(A)*x = b in place as dot products. Each x[i] subtracts contributions of
      /// components that have already been solved.
      /// </summary>
      private static void Ztrsv_Trans(MatrixTriangle triangleMode,
         MatrixDiagonal diag, int n,
         DoubleComplex[] a, int aOffset, int lda,
         DoubleComplex[] x, int xOffset, int incx)
      {
         if (triangleMode == MatrixTriangle.Upper)
         {
            // Upper triangle transposed becomes lower, so the solve runs forward. The x[k] for k <
            // i are already solutions when read.
            for (int i = 0; i < n; i++)
            {
               DoubleComplex temp = x[xOffset + i * incx];
               for (int k = 0; k < i; k++)
               {
                  temp -= a[aOffset + k + i * lda] * x[xOffset + k * incx];
               }
               // The division comes after all the subtractions, as the last step for x[i].
               if (diag == MatrixDiagonal.NonUnitDiagonal)
                  temp /= a[aOffset + i + i * lda];
               x[xOffset + i * incx] = temp;
            } // for (int i = 0; i < n; i++)
         }
         else
         {
            // Lower triangle transposed becomes upper, so the solve runs backward. The x[k] for k
            // > i are already solutions.
            for (int i = n - 1; i >= 0; i--)
            {
               DoubleComplex temp = x[xOffset + i * incx];
               for (int k = n - 1; k > i; k--)
               {
                  temp -= a[aOffset + k + i * lda] * x[xOffset + k * incx];
               }
               if (diag == MatrixDiagonal.NonUnitDiagonal)
                  temp /= a[aOffset + i + i * lda];
               x[xOffset + i * incx] = temp;
            } // for (int i = 0; i < n; i++)
         }
      }

      /// <summary>
      /// Same order as Ztrsv_Trans, with conjugated elements and a conjugated diagonal divisor.
      /// </summary>
      private static void Ztrsv_ConjTrans(MatrixTriangle triangleMode,
         MatrixDiagonal diag, int n,
         DoubleComplex[] a, int aOffset, int lda,
         DoubleComplex[] x, int xOffset, int incx)
      {
         if (triangleMode == MatrixTriangle.Upper)
         {
            for (int i = 0; i < n; i++)
            {
               DoubleComplex temp = x[xOffset + i * incx];
               for (int k = 0; k < i; k++)
               {
                  temp -= DoubleComplex.ConjugateMultiply(a[aOffset + k + i * lda], x[xOffset + k * incx]);
               }
               if (diag == MatrixDiagonal.NonUnitDiagonal)
                  temp /= DoubleComplex.Conjugate(a[aOffset + i + i * lda]);
               x[xOffset + i * incx] = temp;
            } // for (int i = 0; i < n; i++)
         }
         else
         {
            for (int i = n - 1; i >= 0; i--)
            {
               DoubleComplex temp = x[xOffset + i * incx];
               for (int k = n - 1; k > i; k--)
               {
                  temp -= DoubleComplex.ConjugateMultiply(a[aOffset + k + i * lda], x[xOffset + k * incx]);
               }
               if (diag == MatrixDiagonal.NonUnitDiagonal)
                  temp /= DoubleComplex.Conjugate(a[aOffset + i + i * lda]);
               x[xOffset + i * incx] = temp;
            } // for (int i = 0; i < n; i++)
         }
      }
      #endregion // ZTRSV

      #region ZHEMV
      /// <summary>
      /// Performs the matrix-vector operation
      /// y = alpha*A*x + beta*y
      /// where alpha and beta are scalars, x and y are n element vectors
      /// and A is an n by n Hermitian matrix.
      /// </summary>
      /// <param name="triangleMode">
      /// Indicates whether the upper or lower triangle of A should be used.
      /// </param>
      /// <param name="n">Specifies the number of rows and columns of A. Must be at least zero.</param>
      /// <param name="alpha">Scalar multiplier.</param>
      /// <param name="a">Array containing the matrix A.</param>
      /// <param name="aOffset">Offset of first element in the array a, relative to logical order.</param>
      /// <param name="lda">Leading dimension of A. Must be at least MAX(1, n).</param>
      /// <param name="x">Array containing the vector x.</param>
      /// <param name="xOffset">Offset of first element in the array x, relative to logical order.</param>
      /// <param name="incx">Stride of vector x. The value must not be zero.</param>
      /// <param name="beta">Scalar multiplier.</param>
      /// <param name="y">Array containing the vector y.</param>
      /// <param name="yOffset">Offset of first element in the array y, relative to logical order.</param>
      /// <param name="incy">Stride of vector y. The value must not be zero.</param>
      public override void Zhemv(MatrixTriangle triangleMode, int n,
         DoubleComplex alpha,
         DoubleComplex[] a, int aOffset, int lda,
         DoubleComplex[] x, int xOffset, int incx,
         DoubleComplex beta,
         DoubleComplex[] y, int yOffset, int incy)
      {
         // An n of zero, or alpha 0 with beta 1, leaves y unchanged and skips every argument
         // check.
         if (n == 0 || (alpha == 0.0 && beta == 1.0))
            return;

         // y is scaled by beta before the matrix contribution is added.
         level1provider.Zscal(n, beta, y, yOffset, incy);

         if (alpha == 0.0)
            return;
         // Only one triangle of A is read. Each stored off-diagonal element (i, j) serves twice:
         // directly for row i, and conjugated, through sum, for row j.
         if (triangleMode == MatrixTriangle.Upper)
         {
            for (int j = 0; j < n; j++)
            {
               DoubleComplex scaleX = alpha * x[xOffset + j * incx];
               DoubleComplex sum = DoubleComplex.Zero;
               for (int i = 0; i < j; i++)
               {
                  // The stored element contributes alpha * x[j] * a(i, j) to y[i].
                  y[yOffset + i * incy] += scaleX * a[aOffset + i + lda * j];
                  // The same element conjugated stands in for the unstored element (j, i). It is
                  // accumulated into sum, and sum reaches y[j] after the loop.
                  sum += DoubleComplex.ConjugateMultiply(
                     a[aOffset + i + lda * j], x[xOffset + i * incx]);
               }
               // Only the real part of the diagonal is used, since a Hermitian diagonal is real.
               // Any imaginary part stored there is ignored.
               y[yOffset + j * incy] += scaleX * a[aOffset + j + lda * j].Re + alpha * sum;
            }
         }
         else
         {
            for (int j = 0; j < n; j++)
            {
               DoubleComplex scaleX = alpha * x[xOffset + j * incx];
               DoubleComplex sum = DoubleComplex.Zero;
               // In the lower case the diagonal term is added first. As in the upper case, its
               // imaginary part is ignored.
               y[yOffset + j * incy] += scaleX * a[aOffset + j + lda * j].Re;
               for (int i = j + 1; i < n; i++)
               {
                  y[yOffset + i * incy] += scaleX * a[aOffset + i + lda * j];
                  sum += DoubleComplex.ConjugateMultiply(
                     a[aOffset + i + lda * j], x[xOffset + i * incx]);
               }
               y[yOffset + j * incy] += alpha * sum;
            }
         }
      }
      #endregion // ZHEMV

      #region ZGERU
      /// <summary>
      /// Performs the matrix rank 1 operation A = alpha*x*trans(y) + A
      /// where alpha is a scalar, x is an m element vector, y is an n element vector,
      /// and A is an m by n matrix.
      /// </summary>
      /// <param name="m">Specifies the number of rows of A. Must be at least zero.</param>
      /// <param name="n">Specifies the number of columns of A. Must be at least zero.</param>
      /// <param name="alpha">Scalar multiplier.</param>
      /// <param name="x">Array containing the vector x.</param>
      /// <param name="xOffset">Offset of first element in the array x, relative to logical order.</param>
      /// <param name="incx">Stride of vector x. The value must not be zero.</param>
      /// <param name="y">Array containing the vector y.</param>
      /// <param name="yOffset">Offset of first element in the array y, relative to logical order.</param>
      /// <param name="incy">Stride of vector y. The value must not be zero.</param>
      /// <param name="a">Array containing the matrix A.</param>
      /// <param name="aOffset">Offset of first element in the array a, relative to logical order.</param>
      /// <param name="lda">Leading dimension of A. Must be at least MAX(1, m).</param>
      public override void Zgeru(
         int m, int n,
         DoubleComplex alpha,
         DoubleComplex[] x, int xOffset, int incx,
         DoubleComplex[] y, int yOffset, int incy,
         DoubleComplex[] a, int aOffset, int lda)
      {
         // An n or m of zero, or a zero alpha, returns without touching A or checking arguments.
         if (m == 0 || n == 0 || alpha == 0.0)
            return;

         for (int j = 0; j < n; j++)
         {
            DoubleComplex cy = y[yOffset + j * incy];
            // This is the full complex product alpha * y[j]. For example, alpha = 1+2i and y[j] =
            // 3+4i give (3-8) + (6+4)i = -5+10i.
            DoubleComplex ccy = new DoubleComplex(
               alpha.Re * cy.Re - alpha.Im * cy.Im,
               alpha.Im * cy.Re + alpha.Re * cy.Im);
            for (int i = 0; i < m; i++)
            {
               // Column j of A gets x scaled by alpha * y[j]. Column j is contiguous from aOffset
               // + j * lda.
               a[aOffset + j * lda + i] += x[xOffset + i * incx] * ccy;
            }
         }
      }
      #endregion // ZGERU

      #region ZGERC
      /// <summary>
      /// Performs the matrix rank 1 operation A = alpha*x*cong(trans(y)) + A
      /// where alpha is a scalar, x is an m element vector, y is an n element vector,
      /// and A is an m by n matrix.
      /// </summary>
      /// <param name="m">Specifies the number of rows of A. Must be at least zero.</param>
      /// <param name="n">Specifies the number of columns of A. Must be at least zero.</param>
      /// <param name="alpha">Scalar multiplier.</param>
      /// <param name="x">Array containing the vector x.</param>
      /// <param name="xOffset">Offset of first element in the array x, relative to logical order.</param>
      /// <param name="incx">Stride of vector x. The value must not be zero.</param>
      /// <param name="y">Array containing the vector y.</param>
      /// <param name="yOffset">Offset of first element in the array y, relative to logical order.</param>
      /// <param name="incy">Stride of vector y. The value must not be zero.</param>
      /// <param name="a">Array containing the matrix A.</param>
      /// <param name="aOffset">Offset of first element in the array a, relative to logical order.</param>
      /// <param name="lda">Leading dimension of A. Must be at least MAX(1, m).</param>
      public override void Zgerc(
         int m, int n,
         DoubleComplex alpha,
         DoubleComplex[] x, int xOffset, int incx,
         DoubleComplex[] y, int yOffset, int incy,
         DoubleComplex[] a, int aOffset, int lda)
      {
         if (m == 0 || n == 0 || alpha == 0.0)
            return;

         for (int j = 0; j < n; j++)
         {
            DoubleComplex cy = y[yOffset + j * incy];
            // This is alpha times the conjugate of y[j]. For example, alpha = 1+2i and y[j] = 3+4i
            // give (3+8) + (6-4)i = 11+2i.
            DoubleComplex ccy = new DoubleComplex(
               alpha.Re * cy.Re + alpha.Im * cy.Im,
               alpha.Im * cy.Re - alpha.Re * cy.Im);
            for (int i = 0; i < m; i++)
            {
               a[aOffset + j * lda + i] += x[xOffset + i * incx] * ccy;
            }
         }
      }
      #endregion // ZGERC

      #region ZHER
      /// <summary>
      /// Performs the hermitian rank 1 operation A = alpha*x*cong(trans(x)) + A
      /// where alpha is a real scalar, x is an n element vector, and A is an
      /// n by n hermitian matrix.
      /// </summary>
      /// <param name="triangleMode">
      /// Indicates whether the upper or lower triangle of A should be used.
      /// </param>
      /// <param name="n">Specifies the number of rows and columns of A. Must be at least zero.</param>
      /// <param name="alpha">Scalar multiplier.</param>
      /// <param name="x">Array containing the vector x.</param>
      /// <param name="xOffset">Offset of first element in the array x, relative to logical order.</param>
      /// <param name="incx">Stride of vector x. The value must not be zero.</param>
      /// <param name="a">Array containing the matrix A.</param>
      /// <param name="aOffset">Offset of first element in the array a, relative to logical order.</param>
      /// <param name="lda">Leading dimension of A. Must be at least MAX(1, n).</param>
      public override void Zher(MatrixTriangle triangleMode, int n,
         double alpha,
         DoubleComplex[] x, int xOffset, int incx,
         DoubleComplex[] a, int aOffset, int lda)
      {
         // alpha is real. A zero alpha or an n of zero leaves A unchanged.
         if (n == 0 || alpha == 0.0)
            return;

         // Only the selected triangle and the diagonal are written. The other triangle of A is
         // never read or changed.
         if (triangleMode == MatrixTriangle.Upper)
         {
            for (int j = 0; j < n; j++)
            {
               DoubleComplex cx = x[xOffset + j * incx];
               // A zero x[j] adds nothing to column j, so the column is skipped.
               if (cx != DoubleComplex.Zero)
               {
                  // The column multiplier combines alpha with the conjugate of x[j] through
                  // ConjugateMultiply.
                  DoubleComplex ccx = DoubleComplex.ConjugateMultiply(
                     cx, alpha);
                  for (int i = 0; i < j; i++)
                  {
                     a[aOffset + i + j * lda] += x[xOffset + i * incx] * ccx;
                  }
                  // The diagonal gets x[j] times that multiplier. Mathematically this is alpha *
                  // |x[j]|^2, a real number.
                  a[aOffset + j + j * lda] += cx * ccx;
               }
            }
         }
         else
         {
            for (int j = 0; j < n; j++)
            {
               DoubleComplex cx = x[xOffset + j * incx];
               if (cx != DoubleComplex.Zero)
               {
                  DoubleComplex ccx = DoubleComplex.ConjugateMultiply(
                     cx, alpha);
                  for (int i = j + 1; i < n; i++)
                  {
                     a[aOffset + i + j * lda] += x[xOffset + i * incx] * ccx;
                  }
                  a[aOffset + j + j * lda] += cx * ccx;
               }
            }
         }
      }
      #endregion // ZHER

      #region ZHER2
      /// <summary>
      /// Performs the hermitian rank 2 operation 
      /// A = alpha*x*cong(trans(y)) + cong(alpha)*y*cong(trans(x)) + A
      /// where alpha is a scalar, x and y are n element vector and A is an
      /// n by n hermitian matrix.
      /// </summary>
      /// <param name="triangleMode">
      /// Indicates whether the upper or lower triangle of A should be used.
      /// </param>
      /// <param name="n">Specifies the number of rows and columns of A. Must be at least zero.</param>
      /// <param name="alpha">Scalar multiplier.</param>
      /// <param name="x">Array containing the vector x.</param>
      /// <param name="xOffset">Offset of first element in the array x, relative to logical order.</param>
      /// <param name="incx">Stride of vector x. The value must not be zero.</param>
      /// <param name="y">Array containing the vector y.</param>
      /// <param name="yOffset">Offset of first element in the array y, relative to logical order.</param>
      /// <param name="incy">Stride of vector y. The value must not be zero.</param>
      /// <param name="a">Array containing the matrix A.</param>
      /// <param name="aOffset">Offset of first element in the array a, relative to logical order.</param>
      /// <param name="lda">Leading dimension of A. Must be at least MAX(1, n).</param>
      public override void Zher2(MatrixTriangle triangleMode, int n,
         DoubleComplex alpha,
         DoubleComplex[] x, int xOffset, int incx,
         DoubleComplex[] y, int yOffset, int incy,
         DoubleComplex[] a, int aOffset, int lda)
      {
         // A zero alpha or an n of zero returns without touching A.
         if (n == 0 || alpha == 0.0)
            return;

         if (triangleMode == MatrixTriangle.Upper)
         {
            for (int j = 0; j < n; j++)
            {
               DoubleComplex cx = x[xOffset + j * incx];
               DoubleComplex cy = y[yOffset + j * incy];
               // The column is skipped only when both x[j] and y[j] are zero, since either one
               // alone adds a term.
               if (cx != DoubleComplex.Zero || cy != DoubleComplex.Zero)
               {
                  // ccy is the multiplier for x in the alpha * x * conj(y) term. ccx is conj(alpha
                  // * x[j]), the multiplier for y in the conj(alpha) * y * conj(x) term.
                  DoubleComplex ccy = DoubleComplex.ConjugateMultiply(cy, alpha);
                  DoubleComplex ccx = DoubleComplex.Conjugate(alpha * cx);
                  for (int i = 0; i < j; i++)
                  {
                     a[aOffset + i + j * lda] += x[xOffset + i * incx] * ccy
                        + y[yOffset + i * incy] * ccx;
                  }
                  // The two diagonal terms are complex conjugates of each other, so their sum is
                  // real in exact arithmetic.
                  a[aOffset + j + j * lda] += cx * ccy + cy * ccx;
               }
            }
         }
         else
         {
            for (int j = 0; j < n; j++)
            {
               DoubleComplex cx = x[xOffset + j * incx];
               DoubleComplex cy = y[yOffset + j * incy];
               if (cx != DoubleComplex.Zero || cy != DoubleComplex.Zero)
               {
                  DoubleComplex ccy = DoubleComplex.ConjugateMultiply(cy, alpha);
                  DoubleComplex ccx = DoubleComplex.Conjugate(alpha * cx);
                  for (int i = j + 1; i < n; i++)
                  {
                     a[aOffset + i + j * lda] += x[xOffset + i * incx] * ccy
                        + y[yOffset + i * incy] * ccx;
                  }
                  a[aOffset + j + j * lda] += cx * ccy + cy * ccx;
               }
            }
         }
      }
      #endregion // ZHER2
   }
}
