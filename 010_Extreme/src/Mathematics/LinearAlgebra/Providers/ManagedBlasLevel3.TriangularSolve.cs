/*
 * Solves triangular systems with several right-hand sides in place: b holds the right-hand side
 * matrix on entry and the solution on return, and a holds a square triangular matrix A that is
 * only read. Both methods treat the arrays as column-major, so element (r, c) of a matrix lives at
 * offset + r + c * leading dimension. Each method picks one of eight loop nests from the triangle,
 * transpose and diagonal arguments, and reads only the chosen triangle of A. A zero rowCount or
 * columnCount runs no loop and leaves b unchanged.
 */
using Extreme.Mathematics;

namespace Extreme.Mathematics.LinearAlgebra.Providers
{
  sealed public partial class ManagedBlasLevel3 : BlasLevel3
  {
    internal partial class DoubleImplementation : BlasLevel3
    {



    /// <summary>
    /// Overwrites the rowCount by columnCount block of b with X, where op(A)·X = alpha·B and A is
    /// rowCount by rowCount. Each column of B is solved on its own, so columns never affect each
    /// other. With a non-unit diagonal, a zero pivot divides by zero and gives infinities or NaN
    /// instead of throwing.
    /// </summary>
    private void TriangularSolveLeft(
      Extreme.Mathematics.LinearAlgebra.Providers.MatrixOperationSide 
      side, 

      Extreme.Mathematics.LinearAlgebra.Providers.MatrixTriangle 
      triangle, 

      TransposeOperation transpose, 

      Extreme.Mathematics.LinearAlgebra.Providers.MatrixDiagonal 
      diagonal, 

      int rowCount, 

      int columnCount, 

      double alpha, 
      double[] a, 
      int aOffset, 
      int lda, 
      double[] b, 
      int bOffset, 
      int ldb)
    {
      int j, bColumn, i, l, aColumn;
      double temp, factor;
      int end;


      if (triangle ==
      Extreme.Mathematics.LinearAlgebra.Providers.MatrixTriangle.Upper
      )

      {
        if (transpose ==
        TransposeOperation.None)
        {
          if (diagonal ==
          Extreme.Mathematics.LinearAlgebra.Providers.MatrixDiagonal.
          NonUnitDiagonal)
          {

            // Upper, no transpose: column-oriented back substitution that works from the last row
            // up.
            for (j = 0; j < columnCount; j++)
            {
              bColumn = bOffset + j *
              ldb;
              for (i = 0; i < rowCount; i++)
                 b[bColumn + i] =
                alpha * b[bColumn + i];
              // Example with A = [[2,1],[0,4]], b = [5,8], alpha = 1. At l = 1, b1 = 8/4 = 2 and
              // b0 becomes 5 - 2·1 = 3. At l = 0, b0 = 3/2 = 1.5.
              for (l = rowCount - 1; l >= 0; l--)
              {
                aColumn = aOffset + l *
                lda;
                // The division stores the solved value in b and also keeps it in temp. temp is
                // then used to remove row l's share from every row above it in column l of A.
                temp = b[bColumn + l] /= a[aColumn + l];
                for (i = 0; i < l; i++)
                   b[bColumn + i] -= temp * a[aColumn + i];
              }
            }
          }
          else
          {

            // Unit diagonal: same sweep, but the diagonal of A is never read and every pivot is
            // taken as 1.
            for (j = 0; j < columnCount; j++)
            {
              bColumn = bOffset + j *
              ldb;
              for (i = 0; i < rowCount; i++)
                 b[bColumn + i] =
                alpha * b[bColumn + i];
              for (l = rowCount - 1; l >= 0; l--)
              {
                for (i = 0; i < l; i++)
                   b[bColumn + i] -= b[bColumn + l] *
                    a[aOffset + l *
                    lda + i];
              }
            }
          }
        }
        else
        {
          if (diagonal ==
          Extreme.Mathematics.LinearAlgebra.Providers.MatrixDiagonal.
          NonUnitDiagonal)
          {

            // Upper with transpose: op(A) is lower, so rows are solved top down. Each row takes a
            // dot product with column i of A, whose entries above the diagonal are the transposed
            // row.
            for (j = 0; j < columnCount; j++)
            {
              bColumn = bOffset + j *
              ldb;
              for (i = 0; i < rowCount; i++)
              {
                // alpha is applied one element at a time, just before that element is solved.
                // Entries b[l] with l < i already hold solved values.
                temp = alpha * b[bColumn + i];
                for (l = 0; l < i; l++)
                  temp -= a[aOffset + i *
                  lda + l] * b[bColumn + l];
                temp /= a[i + i * lda +
                aOffset];
                b[bColumn + i] = temp;
              }
            }
          }
          else
          {

            // Unit-diagonal form of the dot-product solve above, with no division.
            for (j = 0; j < columnCount; j++)
            {
              bColumn = bOffset + j *
              ldb;
              for (i = 0; i < rowCount; i++)
              {
                temp = alpha * b[bColumn + i];
                for (l = 0; l < i; l++)
                  temp -= a[aOffset + i *
                  lda + l] * b[bColumn + l];
                b[bColumn + i] = temp;
              }
            }
          }
        }
      }
      else
      {

        if (transpose ==
        TransposeOperation.None
        )

        {
          if (diagonal ==
          Extreme.Mathematics.LinearAlgebra.Providers.MatrixDiagonal.
          NonUnitDiagonal)
          {

            // Lower, no transpose: column-oriented forward substitution that works from the first
            // row down.
            for (j = 0; j < columnCount; j++)
            {
              bColumn = bOffset + j *
              ldb;
              for (i = 0; i < rowCount; i++)
                 b[bColumn + i] =
                alpha * b[bColumn + i];
              for (l = 0; l < rowCount; l++)
              {
                // After row l is solved, factor times the part of column l below the diagonal is
                // subtracted from the rows beneath it.
                factor = b[bColumn + l] /= a[aOffset + l +
                l * lda];
                for (i = l + 1; i < rowCount; i++)
                   b[bColumn + i] -= factor * a[aOffset + i +
                    l * lda];
              }
            }
          }
          else
          {

            // Scales the column by alpha with a plain index range from bColumn up to end.
            for (j = 0; j < columnCount; j++)
            {
              bColumn = bOffset + j * ldb;
              end = bColumn + rowCount;
              for (i = bColumn; i < end; i++)
                 b[i] =
                alpha * b[i];
              for (l = 0; l < rowCount; l++)
              {
                // aColumn starts at A(l+1, l) and steps down column l one element per row i. This
                // matches b[bColumn + i] without recomputing the index.
                aColumn = aOffset + l * lda + l +
                1;
                factor = b[bColumn + l];
                for (i = l + 1; i < rowCount; i++)
                   b[bColumn + i] -= factor * a[aColumn++];
              }
            }
          }
        }
        else
        {

          if (diagonal ==
          Extreme.Mathematics.LinearAlgebra.Providers.MatrixDiagonal.
          NonUnitDiagonal)
          {

            // Lower with transpose: op(A) is upper, so rows are solved bottom up with dot products
            // against column i of A below the diagonal.
            for (j = 0; j < columnCount; j++)
            {
              bColumn = bOffset + j *
              ldb;
              // aColumn starts one column past the end of A. It is decreased by lda before each
              // use, so it points at column i for the current row.
              aColumn = aOffset + rowCount *
              lda;
              for (i = rowCount - 1; i >= 0; i--)
              {
                aColumn -= lda;
                temp = alpha * b[bColumn + i];
                for (l = i + 1; l < rowCount; l++)
                  temp -= a[aColumn + l] * b[bColumn + l];
                temp /= a[aColumn + i];
                b[bColumn + i] = temp;
              }
            }
          }
          else
          {

            for (j = 0; j < columnCount; j++)
            {
              bColumn = bOffset + j *
              ldb;
              // Unit-diagonal form that reads column i of A directly instead of stepping aColumn.
              for (i = rowCount - 1; i >= 0; i--)
              {
                temp = alpha * b[bColumn + i];
                for (l = i + 1; l < rowCount; l++)
                  temp -= a[aOffset + i *
                  lda + l] * b[bColumn + l];
                b[bColumn + i] = temp;
              }
            }
          }
        }
      }
    }



    /// <summary>
    /// Overwrites the rowCount by columnCount block of b with X, where X·op(A) = alpha·B and A is
    /// columnCount by columnCount. Whole columns of B are combined, so the order in which columns
    /// are finished matters.
    /// </summary>
    private void TriangularSolveRight(
      Extreme.Mathematics.LinearAlgebra.Providers.MatrixOperationSide 
      side, 

      Extreme.Mathematics.LinearAlgebra.Providers.MatrixTriangle 
      triangle, 

      TransposeOperation transpose, 

      Extreme.Mathematics.LinearAlgebra.Providers.MatrixDiagonal 
      diagonal, 

      int rowCount, 

      int columnCount, 

      double alpha, 
      double[] a, 
      int aOffset, 
      int lda, 
      double[] b, 
      int bOffset, 
      int ldb)
    {
      int j, bColumn, aColumn, i, k, kColumn;
      double temp, factor;


      if (triangle ==
      Extreme.Mathematics.LinearAlgebra.Providers.MatrixTriangle.Upper
      )

      {
        if (transpose ==
        TransposeOperation.
        None
        )

        {
          if (diagonal ==
          Extreme.Mathematics.LinearAlgebra.Providers.MatrixDiagonal.
          NonUnitDiagonal)
          {

            // Upper, no transpose: column j of X depends only on columns k < j. Columns are
            // therefore finished left to right, each with A(k, j) taken from column j of A.
            for (j = 0; j < columnCount; j++)
            {
              bColumn = bOffset + j *
              ldb;
              aColumn = aOffset + j * lda;
              for (i = 0; i < rowCount; i++)
                 b[bColumn + i] =
                alpha * b[bColumn + i];
              // Takes away the part contributed by each column k that is already solved, weighted
              // by A(k, j).
              for (k = 0; k < j; k++)
              {
                kColumn = bOffset + k * ldb;
                temp = a[aColumn + k];
                for (i = 0; i < rowCount; i++)
                   b[bColumn + i] -= temp * b[kColumn + i];
              }
              // Divides by A(j, j) last, after all earlier columns have been subtracted.
              for (i = 0; i < rowCount; i++)
                 b[bColumn + i] /= a[aColumn + j];
            }
          }
          else
          {

            // Unit diagonal: same order with no final division.
            for (j = 0; j < columnCount; j++)
            {
              bColumn = bOffset + j *
              ldb;
              for (i = 0; i < rowCount; i++)
                 b[bColumn + i] =
                alpha * b[bColumn + i];
              for (k = 0; k < j; k++)
              {
                for (i = 0; i < rowCount; i++)
                   b[bColumn + i] -= a[aOffset + j *
                    lda + k] * b[bOffset + k *
                    ldb + i];
              }
            }
          }
        }
        else
        {
          if (diagonal ==
          Extreme.Mathematics.LinearAlgebra.Providers.MatrixDiagonal.
          NonUnitDiagonal)
          {

            // Upper with transpose: column k depends only on later columns, so they are finished
            // right to left. The solve runs on unscaled B, and alpha is applied to each column
            // once it is final. This works because the system is linear: every column takes part
            // in updates while it is still unscaled.
            for (k = columnCount - 1; k >= 0; k--)
            {
              for (i = 0; i < rowCount; i++)
                 b[bOffset + k *
                ldb + i] /= a[k + k *
                lda + aOffset];
              for (j = 0; j < k; j++)
              {
                factor = a[aOffset + k *
                lda + j];
                bColumn = bOffset + j * ldb;
                for (i = 0; i < rowCount; i++)
                   b[bColumn + i] -= factor * b[bOffset + k *
                    ldb + i];
              }
              // Scaling after the updates is needed. Scaling earlier would apply alpha twice to
              // the columns that receive this one's contribution.
              for (i = 0; i < rowCount; i++)
                 b[bOffset + k *
                ldb + i] *= alpha;
            }
          }
          else
          {

            for (k = columnCount - 1; k >= 0; k--)
            {
              for (j = 0; j < k; j++)
              {
                factor = a[aOffset + k *
                lda + j];
                bColumn = bOffset + j * ldb;
                for (i = 0; i < rowCount; i++)
                   b[bColumn + i] -= factor * b[bOffset + k *
                    ldb + i];
              }
              for (i = 0; i < rowCount; i++)
                 b[bOffset + k *
                ldb + i] *= alpha;
            }
          }
        }
      }
      else
      {
        if (transpose ==
        TransposeOperation.
        None
        )

        {
          if (diagonal ==
          Extreme.Mathematics.LinearAlgebra.Providers.MatrixDiagonal.
          NonUnitDiagonal)
          {

            // Lower, no transpose: column j depends on columns k > j, so columns are finished
            // right to left, using A(k, j) from column j of A.
            for (j = columnCount - 1; j >= 0; j--)
            {
              bColumn = bOffset + j *
              ldb;
              for (i = 0; i < rowCount; i++)
                 b[bColumn + i] =
                alpha * b[bColumn + i];
              // Each later column is already solved and scaled, because alpha was applied to it
              // before its own updates.
              for (k = j + 1; k < columnCount; k++)
              {
                for (i = 0; i < rowCount; i++)
                   b[bColumn + i] -= a[aOffset + j *
                    lda + k] * b[bOffset + k *
                    ldb + i];
              }
              for (i = 0; i < rowCount; i++)
                 b[bColumn + i] /= a[j + j *
                lda + aOffset];
            }
          }
          else
          {

            for (j = columnCount - 1; j >= 0; j--)
            {
              bColumn = bOffset + j *
              ldb;
              for (i = 0; i < rowCount; i++)
                 b[bColumn + i] =
                alpha * b[bColumn + i];
              for (k = j + 1; k < columnCount; k++)
              {
                for (i = 0; i < rowCount; i++)
                   b[bColumn + i] -= a[aOffset + j *
                    lda + k] * b[bOffset + k *
                    ldb + i];
              }
            }
          }
        }
        else
        {
          if (diagonal ==
          Extreme.Mathematics.LinearAlgebra.Providers.MatrixDiagonal.
          NonUnitDiagonal)
          {

            // Lower with transpose: column k depends on earlier columns only. Columns are finished
            // left to right, and alpha is applied after each column has been pushed into the
            // columns to its right.
            for (k = 0; k < columnCount; k++)
            {
              for (i = 0; i < rowCount; i++)
                 b[bOffset + k *
                ldb + i] /= a[k + k *
                lda + aOffset];
              for (j = k + 1; j < columnCount; j++)
              {
                factor = a[aOffset + k *
                lda + j];
                bColumn = bOffset + j * ldb;
                for (i = 0; i < rowCount; i++)
                   b[bColumn + i] -= factor * b[bOffset + k *
                    ldb + i];
              }
              for (i = 0; i < rowCount; i++)
                 b[bOffset + k *
                ldb + i] *= alpha;
            }
          }
          else
          {

            // Unit-diagonal form: pushes column k, weighted by A(j, k), into each later column j,
            // then scales column k by alpha.
            for (k = 0; k < columnCount; k++)
            {
              for (j = k + 1; j < columnCount; j++)
              {
                factor = a[aOffset + k *
                lda + j];
                bColumn = bOffset + j * ldb;
                for (i = 0; i < rowCount; i++)
                   b[bColumn + i] -= factor * b[bOffset + k *
                    ldb + i];
              }
              for (i = 0; i < rowCount; i++)
                 b[bOffset + k *
                ldb + i] *= alpha;
            }
          }
        }
      }
    }

    }
  }
}
