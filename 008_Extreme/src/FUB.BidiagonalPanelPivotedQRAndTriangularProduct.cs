/*
 * Float routines built on Householder reflectors: a panel step that brings the leading blockSize
 * rows and columns of a matrix to bidiagonal form while building X and Y for a later block update
 * of the rest, a norm of a triangular or trapezoidal matrix, an unblocked and a blocked step of QR
 * with column pivoting, and an in-place product U*U' or L'*L. The overloads of O and Z are told
 * apart only by their parameter lists. The panel and QR steps call the four-argument O with a
 * length, the leading entry by ref, the tail view and a tau slot. They then set that leading entry
 * to 1 while the column or row serves as the reflector vector, and store or restore the real value
 * afterwards. Both pivoted QR steps swap pivots, columnNorms and referenceNorms in step with the
 * matrix columns and downdate the norms the same way, recomputing a norm when its running estimate
 * has lost too much accuracy.
 */
using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme {
  partial class FUB {
    /// <summary>
    /// Reduces the first blockSize rows and columns one pair at a time. The trailing block is not
    /// updated here; only the columns of X and Y are filled, so a caller can update the rest with
    /// them later. Each column and row is first brought up to date with the reflectors already
    /// found, through the earlier columns of X and Y.
    /// </summary>
    public static void O(int rows, int columns, int blockSize, Array2D<float> matrix, Array1D<float> diagonal, Array1D<float> offDiagonal, Array1D<float> tauQ, Array1D<float> tauP, Array2D<float> xMatrix, Array2D<float> yMatrix) {
      LinearAlgebraOperations<float> ops = CoreImplementations<float>.LinearAlgebra;
      int j = 0;
      // Empty input leaves every output untouched.
      if (rows <= 0 || columns <= 0) {
        return;
      }
      // Tall or square input gives an upper bidiagonal: each step forms a column reflector, then a
      // row reflector, filling diagonal and then offDiagonal. Wide input takes the mirrored path
      // below and gives a lower bidiagonal.
      if (rows >= columns) {
        for (j = 0; j < blockSize; j++) {
          // Applies the j earlier reflector pairs to column j from row j down: subtracts A(j:,0:j)
          // times row j of Y, then X(j:,0:j) times the top of column j.
          ops.MultiplyAndAddInPlace(TransposeOperation.None, rows - j, j, -1f, matrix.From(j, 0), yMatrix.Row(j), 1f, matrix.ColumnFrom(j, j));
          ops.MultiplyAndAddInPlace(TransposeOperation.None, rows - j, j, -1f, xMatrix.From(j, 0), matrix.Column(j), 1f, matrix.ColumnFrom(j, j));
          // The tail view starts at row j+1, clamped to the last row. With rows=5 and j=4,
          // Math.Min(6,5)-1 gives row 4, so the view stays in range when the reflector has length
          // 1.
          O(rows - j, ref matrix.Values[matrix.GetIndex(j, j)], matrix.ColumnFrom(Math.Min(j + 1 + 1, rows) - 1, j), out tauQ.Values[tauQ.GetIndex(j)]);
          // The value left in the leading slot by the reflector call becomes the diagonal entry.
          // The slot is then set to 1, so column j from row j is the full reflector vector used
          // below.
          diagonal[j] = matrix[j, j];
          if (j + 1 < columns) {
            matrix[j, j] = 1f;
            // Builds column j of Y below row j as tauQ[j] times (A' v minus Y times A'v over
            // earlier columns, minus the earlier rows of A transposed times X'v). The top j
            // entries of that Y column serve as scratch for the two inner products.
            ops.MultiplyAndAddInPlace(TransposeOperation.Transpose, rows - j, columns - j - 1, 1f, matrix.From(j, j + 1), matrix.ColumnFrom(j, j), 0f, yMatrix.ColumnFrom(j + 1, j));
            ops.MultiplyAndAddInPlace(TransposeOperation.Transpose, rows - j, j, 1f, matrix.From(j, 0), matrix.ColumnFrom(j, j), 0f, yMatrix.Column(j));
            ops.MultiplyAndAddInPlace(TransposeOperation.None, columns - j - 1, j, -1f, yMatrix.From(j + 1, 0), yMatrix.Column(j), 1f, yMatrix.ColumnFrom(j + 1, j));
            ops.MultiplyAndAddInPlace(TransposeOperation.Transpose, rows - j, j, 1f, xMatrix.From(j, 0), matrix.ColumnFrom(j, j), 0f, yMatrix.Column(j));
            ops.MultiplyAndAddInPlace(TransposeOperation.Transpose, j, columns - j - 1, -1f, matrix.From(0, j + 1), yMatrix.Column(j), 1f, yMatrix.ColumnFrom(j + 1, j));
            ops.MultiplyInPlace(columns - j - 1, tauQ[j], yMatrix.ColumnFrom(j + 1, j));
            // Row j right of the diagonal gets the same earlier-reflector update as column j did,
            // now including the new Y column, before its own reflector is formed.
            ops.MultiplyAndAddInPlace(TransposeOperation.None, columns - j - 1, j + 1, -1f, yMatrix.From(j + 1, 0), matrix.Row(j), 1f, matrix.RowFrom(j, j + 1));
            ops.MultiplyAndAddInPlace(TransposeOperation.Transpose, j, columns - j - 1, -1f, matrix.From(0, j + 1), xMatrix.Row(j), 1f, matrix.RowFrom(j, j + 1));
            // The tail starts two past the diagonal, clamped to the last column. With columns=5
            // and j=3, Math.Min(6,5)-1 = 4, a view of one entry for a reflector of length 1.
            O(columns - j - 1, ref matrix.Values[matrix.GetIndex(j, j + 1)], matrix.RowFrom(j, Math.Min(j + 1 + 2, columns) - 1), out tauP.Values[tauP.GetIndex(j)]);
            offDiagonal[j] = matrix[j, j + 1];
            matrix[j, j + 1] = 1f;
            // Builds column j of X below row j the same way as Y, from the row vector with its
            // unit head, scaled by tauP[j]. The top of the X column holds the inner products
            // meanwhile.
            ops.MultiplyAndAddInPlace(TransposeOperation.None, rows - j - 1, columns - j - 1, 1f, matrix.From(j + 1, j + 1), matrix.RowFrom(j, j + 1), 0f, xMatrix.ColumnFrom(j + 1, j));
            ops.MultiplyAndAddInPlace(TransposeOperation.Transpose, columns - j - 1, j + 1, 1f, yMatrix.From(j + 1, 0), matrix.RowFrom(j, j + 1), 0f, xMatrix.Column(j));
            ops.MultiplyAndAddInPlace(TransposeOperation.None, rows - j - 1, j + 1, -1f, matrix.From(j + 1, 0), xMatrix.Column(j), 1f, xMatrix.ColumnFrom(j + 1, j));
            ops.MultiplyAndAddInPlace(TransposeOperation.None, j, columns - j - 1, 1f, matrix.From(0, j + 1), matrix.RowFrom(j, j + 1), 0f, xMatrix.Column(j));
            ops.MultiplyAndAddInPlace(TransposeOperation.None, rows - j - 1, j, -1f, xMatrix.From(j + 1, 0), xMatrix.Column(j), 1f, xMatrix.ColumnFrom(j + 1, j));
            ops.MultiplyInPlace(rows - j - 1, tauP[j], xMatrix.ColumnFrom(j + 1, j));
          }
        }
        return;
      }
      // Wide case: each step forms the row reflector first (diagonal and tauP), then the column
      // reflector starting one row below the diagonal (offDiagonal and tauQ), so X is built before
      // Y in each step.
      for (j = 0; j < blockSize; j++) {
        ops.MultiplyAndAddInPlace(TransposeOperation.None, columns - j, j, -1f, yMatrix.From(j, 0), matrix.Row(j), 1f, matrix.RowFrom(j, j));
        ops.MultiplyAndAddInPlace(TransposeOperation.Transpose, j, columns - j, -1f, matrix.From(0, j), xMatrix.Row(j), 1f, matrix.RowFrom(j, j));
        // Same clamp as above, now on the row: with columns=4 and j=3 the tail view starts at
        // column 3.
        O(columns - j, ref matrix.Values[matrix.GetIndex(j, j)], matrix.RowFrom(j, Math.Min(j + 1 + 1, columns) - 1), out tauP.Values[tauP.GetIndex(j)]);
        diagonal[j] = matrix[j, j];
        if (j + 1 < rows) {
          matrix[j, j] = 1f;
          ops.MultiplyAndAddInPlace(TransposeOperation.None, rows - j - 1, columns - j, 1f, matrix.From(j + 1, j), matrix.RowFrom(j, j), 0f, xMatrix.ColumnFrom(j + 1, j));
          ops.MultiplyAndAddInPlace(TransposeOperation.Transpose, columns - j, j, 1f, yMatrix.From(j, 0), matrix.RowFrom(j, j), 0f, xMatrix.Column(j));
          ops.MultiplyAndAddInPlace(TransposeOperation.None, rows - j - 1, j, -1f, matrix.From(j + 1, 0), xMatrix.Column(j), 1f, xMatrix.ColumnFrom(j + 1, j));
          ops.MultiplyAndAddInPlace(TransposeOperation.None, j, columns - j, 1f, matrix.From(0, j), matrix.RowFrom(j, j), 0f, xMatrix.Column(j));
          ops.MultiplyAndAddInPlace(TransposeOperation.None, rows - j - 1, j, -1f, xMatrix.From(j + 1, 0), xMatrix.Column(j), 1f, xMatrix.ColumnFrom(j + 1, j));
          ops.MultiplyInPlace(rows - j - 1, tauP[j], xMatrix.ColumnFrom(j + 1, j));
          // Column j below the diagonal is updated with the earlier pairs and the new row
          // reflector before its own reflector is formed from row j+1.
          ops.MultiplyAndAddInPlace(TransposeOperation.None, rows - j - 1, j, -1f, matrix.From(j + 1, 0), yMatrix.Row(j), 1f, matrix.ColumnFrom(j + 1, j));
          ops.MultiplyAndAddInPlace(TransposeOperation.None, rows - j - 1, j + 1, -1f, xMatrix.From(j + 1, 0), matrix.Column(j), 1f, matrix.ColumnFrom(j + 1, j));
          // Here the unit head sits at row j+1, which is where the column vector for the products
          // into Y begins.
          O(rows - j - 1, ref matrix.Values[matrix.GetIndex(j + 1, j)], matrix.ColumnFrom(Math.Min(j + 1 + 2, rows) - 1, j), out tauQ.Values[tauQ.GetIndex(j)]);
          offDiagonal[j] = matrix[j + 1, j];
          matrix[j + 1, j] = 1f;
          ops.MultiplyAndAddInPlace(TransposeOperation.Transpose, rows - j - 1, columns - j - 1, 1f, matrix.From(j + 1, j + 1), matrix.ColumnFrom(j + 1, j), 0f, yMatrix.ColumnFrom(j + 1, j));
          ops.MultiplyAndAddInPlace(TransposeOperation.Transpose, rows - j - 1, j, 1f, matrix.From(j + 1, 0), matrix.ColumnFrom(j + 1, j), 0f, yMatrix.Column(j));
          ops.MultiplyAndAddInPlace(TransposeOperation.None, columns - j - 1, j, -1f, yMatrix.From(j + 1, 0), yMatrix.Column(j), 1f, yMatrix.ColumnFrom(j + 1, j));
          ops.MultiplyAndAddInPlace(TransposeOperation.Transpose, rows - j - 1, j + 1, 1f, xMatrix.From(j + 1, 0), matrix.ColumnFrom(j + 1, j), 0f, yMatrix.Column(j));
          ops.MultiplyAndAddInPlace(TransposeOperation.Transpose, j + 1, columns - j - 1, -1f, matrix.From(0, j + 1), yMatrix.Column(j), 1f, yMatrix.ColumnFrom(j + 1, j));
          ops.MultiplyInPlace(columns - j - 1, tauQ[j], yMatrix.ColumnFrom(j + 1, j));
        }
      }
    }

    /// <summary>
    /// Walks only the stored triangle, column by column. With a unit diagonal, the diagonal entries
    /// are never read and count as 1. Any zero dimension returns 0.
    /// </summary>
    public static float O(MatrixNorm norm, MatrixTriangle triangle, MatrixDiagonal diagonal, int rows, int columns, Array2D<float> matrix, Array1D<float> work) {
      // SLANTR  returns the value of the one norm,  or the Frobenius norm, or
      // the  infinity  norm,  or the  element of  largest absolute value  of a
      // trapezoidal or triangular matrix A.
      bool unitDiagonal = false;
      int row = 0;
      int column = 0;
      float scale = 0f;
      float sum = 0f;
      float result = 0f;
      if (Math.Min(rows, columns) == 0) {
        result = 0f;
      } else if (norm == MatrixNorm.MaxAbs) {
        // Largest absolute entry: a unit diagonal makes 1 the starting maximum. result takes sum
        // whenever sum is larger or O(sum) holds.
        if (diagonal == MatrixDiagonal.Unit) {
          result = 1f;
          if (triangle == MatrixTriangle.Upper) {
            for (column = 0; column < columns; column++) {
              Array1D<float> columnValues = matrix.Column(column);
              // Upper unit case reads rows strictly above the diagonal, capped at rows for the
              // columns of a wide trapezoid.
              for (row = 0; row < Math.Min(rows, column); row++) {
                sum = Math.Abs(columnValues[row]);
                if (result < sum || O(sum)) {
                  result = sum;
                }
              }
            }
          } else {
            for (column = 0; column < columns; column++) {
              Array1D<float> columnValues = matrix.Column(column);
              for (row = column + 1; row < rows; row++) {
                sum = Math.Abs(columnValues[row]);
                if (result < sum || O(sum)) {
                  result = sum;
                }
              }
            }
          }
        } else {
          result = 0f;
          if (triangle == MatrixTriangle.Upper) {
            for (column = 0; column < columns; column++) {
              Array1D<float> columnValues = matrix.Column(column);
              for (row = 0; row < Math.Min(rows, column + 1); row++) {
                sum = Math.Abs(columnValues[row]);
                if (result < sum || O(sum)) {
                  result = sum;
                }
              }
            }
          } else {
            for (column = 0; column < columns; column++) {
              Array1D<float> columnValues = matrix.Column(column);
              for (row = column; row < rows; row++) {
                sum = Math.Abs(columnValues[row]);
                if (result < sum || O(sum)) {
                  result = sum;
                }
              }
            }
          }
        }
      } else if (norm == MatrixNorm.OneNorm || norm == MatrixNorm.One) {
        // One norm is the largest column sum of absolute values.
        result = 0f;
        unitDiagonal = diagonal == MatrixDiagonal.Unit;
        if (triangle == MatrixTriangle.Upper) {
          for (column = 0; column < columns; column++) {
            Array1D<float> columnValues = matrix.Column(column);
            // A column of a wide upper trapezoid past the last row has no diagonal entry, so it
            // falls to the plain sum. With rows=2 and columns=4, column 3 adds both stored entries
            // with no 1.
            if (unitDiagonal && column < rows) {
              sum = 1f;
              for (row = 0; row < column; row++) {
                sum = sum + Math.Abs(columnValues[row]);
              }
            } else {
              sum = 0f;
              for (row = 0; row < Math.Min(rows, column + 1); row++) {
                sum = sum + Math.Abs(columnValues[row]);
              }
            }
            if (result < sum || O(sum)) {
              result = sum;
            }
          }
        } else {
          for (column = 0; column < columns; column++) {
            Array1D<float> columnValues = matrix.Column(column);
            if (unitDiagonal) {
              sum = 1f;
              for (row = column + 1; row < rows; row++) {
                sum = sum + Math.Abs(columnValues[row]);
              }
            } else {
              sum = 0f;
              for (row = column; row < rows; row++) {
                sum = sum + Math.Abs(columnValues[row]);
              }
            }
            if (result < sum || O(sum)) {
              result = sum;
            }
          }
        }
      } else if (norm == MatrixNorm.Infinity) {
        // Infinity norm: work, which needs at least rows entries, collects each row's absolute
        // sum, and the largest of these is taken.
        if (triangle == MatrixTriangle.Upper) {
          if (diagonal == MatrixDiagonal.Unit) {
            // In the unit case every row sum is seeded with 1 for its diagonal.
            ETB.O<float>(rows, 1f, work);
            for (column = 0; column < columns; column++) {
              Array1D<float> columnValues = matrix.Column(column);
              for (row = 0; row < Math.Min(rows, column); row++) {
                work[row] = work[row] + Math.Abs(columnValues[row]);
              }
            }
          } else {
            ETB.O(rows, 0f, work);
            for (column = 0; column < columns; column++) {
              Array1D<float> columnValues = matrix.Column(column);
              for (row = 0; row < Math.Min(rows, column + 1); row++) {
                work[row] = work[row] + Math.Abs(columnValues[row]);
              }
            }
          }
        } else if (diagonal == MatrixDiagonal.Unit) {
          // Lower unit: only the first columns rows own a diagonal entry. With rows=5 and
          // columns=3, work[0..2] start at 1 and work[3..4] at 0.
          ETB.O<float>(columns, 1f, work);
          ETB.O(rows - columns, 0f, work.From(columns));
          for (column = 0; column < columns; column++) {
            Array1D<float> columnValues = matrix.Column(column);
            for (row = column + 1; row < rows; row++) {
              work[row] = work[row] + Math.Abs(columnValues[row]);
            }
          }
        } else {
          ETB.O(rows, 0f, work);
          for (column = 0; column < columns; column++) {
            Array1D<float> columnValues = matrix.Column(column);
            for (row = column; row < rows; row++) {
              work[row] = work[row] + Math.Abs(columnValues[row]);
            }
          }
        }
        result = 0f;
        for (row = 0; row < rows; row++) {
          sum = work[row];
          if (result < sum || O(sum)) {
            result = sum;
          }
        }
      } else if (norm == MatrixNorm.Zero || norm == MatrixNorm.Frobenius) {
        // Frobenius norm: scale and sum are carried through each Z call over the stored part of
        // every column and combined at the end as scale*sqrt(sum).
        if (triangle == MatrixTriangle.Upper) {
          if (diagonal == MatrixDiagonal.Unit) {
            // The unit case starts at scale 1, with sum equal to the number of diagonal entries,
            // each counting 1. Column 0 of the upper triangle has nothing above its diagonal, so
            // the loop starts at 1.
            scale = 1f;
            sum = Math.Min(rows, columns);
            for (column = 1; column < columns; column++) {
              Z(Math.Min(rows, column), matrix.Column(column), ref scale, ref sum);
            }
          } else {
            scale = 0f;
            sum = 1f;
            for (column = 0; column < columns; column++) {
              Z(Math.Min(rows, column + 1), matrix.Column(column), ref scale, ref sum);
            }
          }
        } else if (diagonal == MatrixDiagonal.Unit) {
          scale = 1f;
          sum = Math.Min(rows, columns);
          for (column = 0; column < columns; column++) {
            // Start row column+1 is clamped to rows-1 so the view stays in range: rows=3 and
            // column=2 start at row 2 with length 0.
            Z(rows - column - 1, matrix.ColumnFrom(Math.Min(rows, column + 2) - 1, column), ref scale, ref sum);
          }
        } else {
          scale = 0f;
          sum = 1f;
          for (column = 0; column < columns; column++) {
            Z(rows - column, matrix.ColumnFrom(column, column), ref scale, ref sum);
          }
        }
        result = scale * (float)Math.Sqrt(sum);
      }
      return result;
    }

    /// <summary>
    /// Unblocked pivoted QR on all columns, beginning at row offset, because rows above offset are
    /// already factored. tau, pivots and the two norm arrays are indexed by column within this
    /// view.
    /// </summary>
    public static void O(int rows, int columns, int offset, Array2D<float> matrix, Array1D<int> pivots, Array1D<float> tau, Array1D<float> columnNorms, Array1D<float> referenceNorms, Array1D<float> work) {
      LinearAlgebraOperations<float> ops = CoreImplementations<float>.LinearAlgebra;
      int j = 0;
      int swap = 0;
      int k = 0;
      int minDimension = 0;
      int offsetRow = 0;
      int pivot = 0;
      float savedDiagonal = 0f;
      float temp = 0f;
      float tolerance = 0f;
      minDimension = Math.Min(rows - offset, columns);
      // Norm downdating is kept only while the estimate stays above this threshold, the square
      // root of O("Epsilon").
      tolerance = (float)Math.Sqrt(O("Epsilon"));
      for (j = 0; j < minDimension; j++) {
        offsetRow = offset + j;
        // The column with the largest remaining norm among j onward moves to position j, and the
        // norms of the displaced column follow it to slot pivot.
        pivot = j + ops.AbsoluteMaxIndex(columns - j, columnNorms.From(j));
        if (pivot != j) {
          ops.Swap(rows, matrix.Column(pivot), matrix.Column(j));
          swap = pivots[pivot];
          pivots[pivot] = pivots[j];
          pivots[j] = swap;
          columnNorms[pivot] = columnNorms[j];
          referenceNorms[pivot] = referenceNorms[j];
        }
        // On the last row the reflector has length 1, and the tail view is that same entry.
        if (offsetRow + 1 < rows) {
          O(rows - offsetRow, ref matrix.Values[matrix.GetIndex(offsetRow, j)], matrix.ColumnFrom(offsetRow + 1, j), out tau.Values[tau.GetIndex(j)]);
        } else {
          O(1, ref matrix.Values[matrix.GetIndex(rows - 1, j)], matrix.ColumnFrom(rows - 1, j), out tau.Values[tau.GetIndex(j)]);
        }
        if (j + 1 < columns) {
          // The diagonal is set to 1 only while the reflector is applied from the left to the
          // trailing columns, with work as scratch, and is then restored.
          savedDiagonal = matrix[offsetRow, j];
          matrix[offsetRow, j] = 1f;
          O(MatrixOperationSide.Left, rows - offsetRow, columns - j - 1, matrix.ColumnFrom(offsetRow, j), tau[j], matrix.From(offsetRow, j + 1), work.From(0));
          matrix[offsetRow, j] = savedDiagonal;
        }
        for (k = j + 1; k < columns; k++) {
          if (columnNorms[k] != 0f) {
            // Removing row offsetRow from the norm gives new = old*sqrt(1-(|a|/old)^2). For
            // example, old 5 and entry 3 give temp 0.64 and a new norm of 4.
            temp = 1f - (float)Extreme.Mathematics.Elementary.Pow(Math.Abs(matrix[offsetRow, k]) / columnNorms[k], 2);
            temp = Math.Max(temp, 0f);
            // If the downdated norm has fallen too far below the last exact one, cancellation
            // could dominate. The norm is then recomputed from the rows below and becomes the new
            // reference; on the last row it is just 0.
            if (temp * (float)Extreme.Mathematics.Elementary.Pow(columnNorms[k] / referenceNorms[k], 2) <= tolerance) {
              if (offsetRow + 1 < rows) {
                columnNorms[k] = ops.TwoNorm(rows - offsetRow - 1, matrix.ColumnFrom(offsetRow + 1, k));
                referenceNorms[k] = columnNorms[k];
              } else {
                columnNorms[k] = 0f;
                referenceNorms[k] = 0f;
              }
            } else {
              columnNorms[k] = columnNorms[k] * (float)Math.Sqrt(temp);
            }
          }
        }
      }
    }

    /// <summary>
    /// Blocked pivoted QR step: factors up to blockSize columns from row offset. Trailing columns
    /// change only in the pivot row, while updates collect in fMatrix, so the rest of the matrix
    /// gets one product at the end. factoredCount reports how many columns were done.
    /// </summary>
    public static void Z(int rows, int columns, int offset, int blockSize, out int factoredCount, Array2D<float> matrix, Array1D<int> pivots, Array1D<float> tau, Array1D<float> columnNorms, Array1D<float> referenceNorms, Array1D<float> auxiliary, Array2D<float> fMatrix) {
      factoredCount = 0;
      LinearAlgebraOperations<float> ops = CoreImplementations<float>.LinearAlgebra;
      int swap = 0;
      int j = 0;
      int k = 0;
      int lastRow = 0;
      int lastFlagged = 0;
      int pivot = 0;
      int diagonalRow = 0;
      float savedDiagonal = 0f;
      float temp = 0f;
      float tolerance = 0f;
      lastRow = Math.Min(rows, columns + offset);
      // lastFlagged heads a chain of columns whose norms must be recomputed, with -1 meaning
      // empty. k starts at -1 so the first pass factors column 0.
      lastFlagged = -1;
      k = -1;
      tolerance = (float)Math.Sqrt(O("Epsilon"));
      while (true) {
        // Stops after blockSize columns, or as soon as any norm was flagged, because a flagged
        // norm is not valid until it is recomputed at the end.
        if (k + 1 >= blockSize || lastFlagged + 1 != 0) {
          break;
        }
        k++;
        diagonalRow = offset + k;
        pivot = k + ops.AbsoluteMaxIndex(columns - k, columnNorms.From(k));
        if (pivot != k) {
          ops.Swap(rows, matrix.Column(pivot), matrix.Column(k));
          // Only the first k entries of the F rows are filled so far, so only those are swapped.
          ops.Swap(k, fMatrix.Row(pivot), fMatrix.Row(k));
          swap = pivots[pivot];
          pivots[pivot] = pivots[k];
          pivots[k] = swap;
          columnNorms[pivot] = columnNorms[k];
          referenceNorms[pivot] = referenceNorms[k];
        }
        if (k > 0) {
          // Brings column k, from the diagonal row down, up to date with the k earlier reflectors
          // through F.
          ops.MultiplyAndAddInPlace(TransposeOperation.None, rows - diagonalRow, k, -1f, matrix.From(diagonalRow, 0), fMatrix.Row(k), 1f, matrix.ColumnFrom(diagonalRow, k));
        }
        if (diagonalRow + 1 < rows) {
          O(rows - diagonalRow, ref matrix.Values[matrix.GetIndex(diagonalRow, k)], matrix.ColumnFrom(diagonalRow + 1, k), out tau.Values[tau.GetIndex(k)]);
        } else {
          O(1, ref matrix.Values[matrix.GetIndex(diagonalRow, k)], matrix.ColumnFrom(diagonalRow, k), out tau.Values[tau.GetIndex(k)]);
        }
        savedDiagonal = matrix[diagonalRow, k];
        matrix[diagonalRow, k] = 1f;
        if (k + 1 < columns) {
          // Column k of F below row k gets tau times the trailing columns transposed times the
          // reflector.
          ops.MultiplyAndAddInPlace(TransposeOperation.Transpose, rows - diagonalRow, columns - k - 1, tau[k], matrix.From(diagonalRow, k + 1), matrix.ColumnFrom(diagonalRow, k), 0f, fMatrix.ColumnFrom(k + 1, k));
        }
        // Zeroes the top k+1 entries of F's column k, then adds the correction from earlier
        // reflectors, -tau F(:,0:k) (A(:,0:k)' v), with auxiliary holding the k inner products.
        ETB.O(k + 1, 0f, fMatrix.Column(k));
        j = k + 1;
        if (k > 0) {
          ops.MultiplyAndAddInPlace(TransposeOperation.Transpose, rows - diagonalRow, k, -tau[k], matrix.From(diagonalRow, 0), matrix.ColumnFrom(diagonalRow, k), 0f, auxiliary.From(0));
          ops.MultiplyAndAddInPlace(TransposeOperation.None, columns, k, 1f, fMatrix.From(0, 0), auxiliary.From(0), 1f, fMatrix.Column(k));
        }
        if (k + 1 < columns) {
          // Updates the pivot row right of column k with all k+1 reflectors. Entry k still holds 1
          // here, so the restore below must come after this step.
          ops.MultiplyAndAddInPlace(TransposeOperation.None, columns - k - 1, k + 1, -1f, fMatrix.From(k + 1, 0), matrix.Row(diagonalRow), 1f, matrix.RowFrom(diagonalRow, k + 1));
        }
        if (diagonalRow + 1 < lastRow) {
          for (j = k + 1; j < columns; j++) {
            if (columnNorms[j] != 0f) {
              temp = Math.Abs(matrix[diagonalRow, j]) / columnNorms[j];
              // (1+t)(1-t) is the same 1-t^2 factor as in the unblocked step.
              temp = Math.Max(0f, (1f + temp) * (1f - temp));
              if (temp * (float)Extreme.Mathematics.Elementary.Pow(columnNorms[j] / referenceNorms[j], 2) <= tolerance) {
                // A flagged column stores the previous chain head plus one in referenceNorms,
                // forming a linked list.
                referenceNorms[j] = lastFlagged + 1;
                lastFlagged = j;
              } else {
                columnNorms[j] = columnNorms[j] * (float)Math.Sqrt(temp);
              }
            }
          }
        }
        matrix[diagonalRow, k] = savedDiagonal;
      }
      factoredCount = k + 1;
      diagonalRow = offset + factoredCount - 1;
      if (factoredCount < Math.Min(columns, rows - offset)) {
        // Applies the block to the rows below the last pivot row and the unfactored columns:
        // subtracts A(:,0:factoredCount) times the transpose of F(factoredCount:,0:factoredCount).
        ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.Transpose, rows - diagonalRow - 1, columns - factoredCount, factoredCount, -1f, matrix.From(diagonalRow + 1, 0), fMatrix.From(factoredCount, 0), 1f, matrix.From(diagonalRow + 1, factoredCount));
      }
      while (true) {
        if (lastFlagged + 1 <= 0) {
          break;
        }
        // Walks the chain. Flagging columns 5 then 7 leaves referenceNorms[7]=6,
        // referenceNorms[5]=0 and head 7, so columns 7 and 5 get exact norms and the head ends at
        // -1.
        swap = Fortran.Nint(referenceNorms[lastFlagged]);
        columnNorms[lastFlagged] = ops.TwoNorm(rows - diagonalRow - 1, matrix.ColumnFrom(diagonalRow + 1, lastFlagged));
        referenceNorms[lastFlagged] = columnNorms[lastFlagged];
        lastFlagged = swap - 1;
      }
    }

    /// <summary>
    /// Overwrites the stored triangle with the product; only that triangle is read or written. info
    /// is 0 on success, or minus the position of the first bad argument, in which case
    /// ManagedLapack.ReportError is called and nothing is computed.
    /// </summary>
    public static void O(MatrixTriangle triangle, int order, Array2D<float> matrix, out int info) {
      info = 0;
      // SLAUU2 computes the product U * U' or L' * L, where the triangular
      // factor U or L is stored in the upper or lower triangular part of
      // the array A.
      LinearAlgebraOperations<float> ops = CoreImplementations<float>.LinearAlgebra;
      bool upper = false;
      int j = 0;
      float diagonalValue = 0f;
      int leadingDimension = matrix.LeadingDimension;
      // Test the input parameters.
      info = 0;
      upper = triangle == MatrixTriangle.Upper;
      if (!upper && triangle != MatrixTriangle.Lower) {
        info = -1;
      } else if (order < 0) {
        info = -2;
      } else if (leadingDimension < Math.Max(1, order)) {
        info = -4;
      }
      if (info != 0) {
        ManagedLapack.ReportError("SLAUU2", -info);
        return;
      }
      if (order == 0) {
        return;
      }
      if (upper) {
        // Compute the product U * U'.
        for (j = 0; j < order; j++) {
          // Ascending j works because step j reads row j and the columns right of j, which still
          // hold original values, and writes only column j on and above the diagonal. Example with
          // order 2 and U=[[a,b],[0,c]]: j=0 gives a²+b², and j=1 scales column 1 by c to bc and
          // c².
          diagonalValue = matrix[j, j];
          if (j + 1 < order) {
            matrix[j, j] = ops.DotProduct(order - j, matrix.RowFrom(j, j), matrix.RowFrom(j, j));
            ops.MultiplyAndAddInPlace(TransposeOperation.None, j, order - j - 1, 1.0f, matrix.From(0, j + 1), matrix.RowFrom(j, j + 1), diagonalValue, matrix.Column(j));
          } else {
            // The last column has no entries to its right, so it is only scaled by its own
            // diagonal, which squares that diagonal.
            ops.MultiplyInPlace(j + 1, diagonalValue, matrix.Column(j));
          }
        }
      } else {
        // Compute the product L' * L.
        for (j = 0; j < order; j++) {
          // Mirror of the upper case: writes row j, left of and on the diagonal, from column j and
          // the rows below.
          diagonalValue = matrix[j, j];
          if (j + 1 < order) {
            matrix[j, j] = ops.DotProduct(order - j, matrix.ColumnFrom(j, j), matrix.ColumnFrom(j, j));
            ops.MultiplyAndAddInPlace(TransposeOperation.Transpose, order - j - 1, j, 1.0f, matrix.From(j + 1, 0), matrix.ColumnFrom(j + 1, j), diagonalValue, matrix.Row(j));
          } else {
            ops.MultiplyInPlace(j + 1, diagonalValue, matrix.Row(j));
          }
        }
      }
    }
  }
}
