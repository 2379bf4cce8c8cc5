/*
 * Factors a general real matrix in place into a unit lower and an upper triangle with row
 * pivoting, then solves with those factors and builds the inverse from them. It also permutes and
 * scales a square matrix and applies that record back to vectors, and reduces a range of columns
 * by transformations applied from both sides. Dgetrf splits the columns into panels, factors each
 * with Dgetf2 and updates the rest; Dgetrs and Dgetri read the factors and the 1-based pivots it
 * leaves. Dgebal returns 1-based low and high bounds and a scale array in the form Dgebak reads,
 * and Dgehrd hands its last columns to Dgehd2. Each routine checks its arguments, sets info to a
 * negative code for the first bad one, reports it through ManagedLapack.EG and returns.
 */
using System;
using System.Linq;
using System.Resources;
using System.Diagnostics.CodeAnalysis;
using Extreme;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme {
    internal partial class HY {
        
        /// <summary>
        /// Unblocked factorization over the first min(rowCount, columnCount) columns. Each column's
        /// pivot is the entry of largest magnitude on or below the diagonal, and its row is swapped
        /// up. The entries below the pivot are divided by it, and the outer product of that column
        /// with the pivot row is subtracted from the trailing block. The matrix ends up holding the
        /// multipliers below the diagonal, with an implied unit diagonal, and the upper factor on
        /// and above it.
        /// </summary>
        public static void Dgetf2(int rowCount, int columnCount, Array2D<double> matrix, Array1D<int> pivots, out int info) {
            info = 0;
            LinearAlgebraOperations<double> ops = CoreImplementations<double>.FullLinearAlgebra;
            double safeMinimum = 0d;
            int row = 0;
            int column = 0;
            int pivotRow = 0;
            int leadingDimension = matrix.LeadingDimension;
            info = 0;
            if (rowCount < 0)  {
                info = -1;
            } else  if (columnCount < 0)  {
                info = -2;
            } else  if (leadingDimension < Math.Max(1, rowCount))  {
                info = -4;
            }
            if (info != 0)  {
                ManagedLapack.EG("DGETF2", -info);
                return ;
            }
            // Empty matrices return with info 0 and pivots left untouched.
            if (rowCount == 0 || columnCount == 0)  {
                return ;
            }
            // safeMinimum holds the value of O('S'). It only decides below which of two ways the
            // column is scaled.
            safeMinimum = O('S');
            column = 0;
            while(column < Math.Min(rowCount, columnCount))  {
                Array1D<double> currentColumn = matrix.Column(column);
                // AbsoluteMaxIndex sees the column slice that starts at the diagonal, so its
                // result counts from row column and is shifted back by column.
                pivotRow = column + ops.AbsoluteMaxIndex(rowCount - column, matrix.ColumnFrom(column, column));
                // Pivots are stored 1-based: a pivot found in row 0 is stored as 1, which is why
                // Dgetri subtracts 1 when it reads them.
                pivots[column] = pivotRow + 1;
                // A zero pivot is not an error. The column is left unscaled, info keeps the first
                // such column 1-based, and elimination of later columns goes on. Example: if
                // column 2 (0-based) is zero from the diagonal down, info becomes 3.
                if (matrix[pivotRow, column] != 0d)  {
                    if (pivotRow != column)  {
                        // Whole rows are swapped across all columns, including the multipliers
                        // already stored to the left, so the left part follows the same row order
                        // as the rest.
                        ops.Swap(columnCount, matrix.Row(column), matrix.Row(pivotRow));
                    }
                    // The last row has no entries below the diagonal, so there is nothing to
                    // scale.
                    if (column + 1 < rowCount)  {
                        // When the pivot is at least safeMinimum in magnitude, one reciprocal is
                        // multiplied in. Otherwise each entry is divided on its own, so 1/pivot is
                        // never formed from a value that small.
                        if (Math.Abs(matrix[column, column]) >= safeMinimum)  {
                            ops.MultiplyInPlace(rowCount - column - 1, 1d / matrix[column, column], matrix.ColumnFrom(column + 1, column));
                        } else  {
                            row = 0;
                            while(row <= rowCount - column - 2)  {
                                // currentColumn indexes the full column, so the pivot sits at
                                // index column and the entries below it start at column + 1.
                                currentColumn[column + row + 1] /= currentColumn[column];
                                row++;
                            }
                        }
                    }
                } else  if (info == 0)  {
                    info = column + 1;
                }
                // Skipped for the last column handled, where no trailing block remains.
                if (column + 1 < Math.Min(rowCount, columnCount))  {
                    // Subtracts the product of the scaled column below the pivot and the pivot row
                    // to its right from the block at (column + 1, column + 1). A zero-pivot column
                    // is all zero below the diagonal, so it changes nothing here.
                    ops.RankUpdate(rowCount - column - 1, columnCount - column - 1, -1d, matrix.ColumnFrom(column + 1, column), matrix.RowFrom(column, column + 1), matrix.From(column + 1, column + 1));
                }
                column++;
            }
        }
        
        /// <summary>
        /// Blocked factorization with the same in-place layout, pivot convention and info meaning
        /// as Dgetf2. The panel width is the result of Z. Each panel is factored by Dgetf2 on all
        /// rows from its diagonal down, and its pivots are made global. O is then called on the
        /// columns left and right of the panel with the panel's pivot range. The block row to the
        /// right is solved against the panel's unit lower triangle, and the trailing block is
        /// updated by one matrix product.
        /// </summary>
        public static void Dgetrf(int rowCount, int columnCount, Array2D<double> matrix, Array1D<int> pivots, out int info) {
            info = 0;
            LinearAlgebraOperations<double> ops = CoreImplementations<double>.FullLinearAlgebra;
            int row = 0;
            int blockInfo = 0;
            int column = 0;
            int blockSize = 0;
            int blockSizeHint = 0;
            int leadingDimension = matrix.LeadingDimension;
            info = 0;
            if (rowCount < 0)  {
                info = -1;
            } else  if (columnCount < 0)  {
                info = -2;
            } else  if (leadingDimension < Math.Max(1, rowCount))  {
                info = -4;
            }
            if (info != 0)  {
                ManagedLapack.EG("DGETRF", -info);
                return ;
            }
            if (rowCount == 0 || columnCount == 0)  {
                return ;
            }
            blockSizeHint = Z(1, "DGETRF", " ", rowCount, columnCount, -1, -1);
            // A width of 1 or less, or one not below min(rowCount, columnCount), sends the whole
            // matrix to Dgetf2. Example: 200 by 150 with width 32 gives panels at columns 0, 32,
            // 64, 96 and 128, and the last is min(150 - 128, 32) = 22 wide.
            if (blockSizeHint <= 1 || blockSizeHint >= Math.Min(rowCount, columnCount))  {
                Dgetf2(rowCount, columnCount, matrix, pivots, out info);
            } else  {
                column = 0;
                // Only the positive-width half of this condition can hold here, because this
                // branch needs a width above 1.
                while((blockSizeHint > 0 && column <= Math.Min(rowCount, columnCount) - 1) || (blockSizeHint < 0 && column >= Math.Min(rowCount, columnCount) - 1))  {
                    blockSize = Math.Min(Math.Min(rowCount, columnCount) - column, blockSizeHint);
                    // The panel gets a view starting at (column, column), so the pivots and info
                    // it returns count from the panel's first row and column.
                    Dgetf2(rowCount - column, blockSize, matrix.From(column, column), pivots.From(column), out blockInfo);
                    // Only the first zero pivot is kept; later panels cannot overwrite it.
                    if (info == 0 && blockInfo > 0)  {
                        info = blockInfo + column;
                    }
                    row = column;
                    // Turns panel-relative 1-based pivots into global ones. Example: a panel at
                    // column 32 that returns 3 for its first row stores 35, which is 0-based row
                    // 34.
                    while(row < Math.Min(rowCount, column + blockSize))  {
                        pivots[row] = column + pivots[row];
                        row++;
                    }
                    // O gets the columns left of the panel and the 1-based pivot range column + 1
                    // .. column + blockSize.
                    O(column, matrix, column + 1, column + blockSize, pivots, 1);
                    if (column + blockSize < columnCount)  {
                        // The same call is made for the columns right of the panel through a view
                        // starting at column + blockSize. It comes before the solve and the
                        // update, which read those columns.
                        O(columnCount - column - blockSize, matrix.From(0, column + blockSize), column + 1, column + blockSize, pivots, 1);
                        // Solving with the panel's unit lower triangle turns the block row to the
                        // right into rows of the upper factor.
                        ops.TriangularSolveInPlace(MatrixOperationSide.Left, MatrixTriangle.Lower, TransposeOperation.None, MatrixDiagonal.UnitDiagonal, blockSize, columnCount - column - blockSize, 1d, matrix.From(column, column), matrix.From(column, column + blockSize));
                        if (column + blockSize < rowCount)  {
                            // Subtracts the panel's multipliers below it, times the new upper
                            // block row, from the trailing submatrix. It is skipped when no rows
                            // lie below the panel.
                            ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, rowCount - column - blockSize, columnCount - column - blockSize, blockSize, -1d, matrix.From(column + blockSize, column), matrix.From(column, column + blockSize), 1d, matrix.From(column + blockSize, column + blockSize));
                        }
                    }
                    // Steps by the full width; the min at the top of the loop shortens only the
                    // last panel.
                    column = column + blockSizeHint;
                }
            }
        }
        
        /// <summary>
        /// Solves for several right-hand sides at once from factors and 1-based pivots in the
        /// layout Dgetrf leaves, and overwrites rightHandSides with the result. Without transpose,
        /// O runs first with increment 1, then a forward solve with the unit lower triangle and a
        /// back solve with the upper triangle. With transpose, the transposed upper solve comes
        /// first, then the transposed unit lower solve, then O with increment -1.
        /// </summary>
        public static void Dgetrs(TransposeOperation transpose, int order, int rightHandSideCount, Array2D<double> factors, Array1D<int> pivots, Array2D<double> rightHandSides, out int info) {
            info = 0;
            LinearAlgebraOperations<double> ops = CoreImplementations<double>.FullLinearAlgebra;
            bool noTranspose = false;
            int factorsLeadingDimension = factors.LeadingDimension;
            int rightHandSidesLeadingDimension = rightHandSides.LeadingDimension;
            info = 0;
            // Only None is tested later, so ConjugateTranspose passes the check and takes the
            // Transpose path; for real data the two are the same.
            noTranspose = transpose == TransposeOperation.None;
            if (!noTranspose)  {
                switch (transpose) {
                    case TransposeOperation.Transpose:
                    case TransposeOperation.ConjugateTranspose:
                        break;
                    default:
                        info = -1;
                        break;
                }
            }
            if (info == 0)  {
                if (order < 0)  {
                    info = -2;
                } else  if (rightHandSideCount < 0)  {
                    info = -3;
                } else  if (factorsLeadingDimension < Math.Max(1, order))  {
                    info = -5;
                } else  if (rightHandSidesLeadingDimension < Math.Max(1, order))  {
                    info = -8;
                }
            }
            if (info != 0)  {
                ManagedLapack.EG("DGETRS", -info);
                return ;
            }
            // With no equations or no right-hand sides, nothing is read or written.
            if (order == 0 || rightHandSideCount == 0)  {
                return ;
            }
            if (noTranspose)  {
                O(rightHandSideCount, rightHandSides, 1, order, pivots, 1);
                // Both solves read the same factors array. The Lower call uses only the strict
                // lower part with ones implied on the diagonal, and the Upper call uses the
                // diagonal and above.
                ops.TriangularSolveInPlace(MatrixOperationSide.Left, MatrixTriangle.Lower, TransposeOperation.None, MatrixDiagonal.UnitDiagonal, order, rightHandSideCount, 1d, factors, rightHandSides);
                ops.TriangularSolveInPlace(MatrixOperationSide.Left, MatrixTriangle.Upper, TransposeOperation.None, MatrixDiagonal.NonUnitDiagonal, order, rightHandSideCount, 1d, factors, rightHandSides);
            } else  {
                ops.TriangularSolveInPlace(MatrixOperationSide.Left, MatrixTriangle.Upper, TransposeOperation.Transpose, MatrixDiagonal.NonUnitDiagonal, order, rightHandSideCount, 1d, factors, rightHandSides);
                ops.TriangularSolveInPlace(MatrixOperationSide.Left, MatrixTriangle.Lower, TransposeOperation.Transpose, MatrixDiagonal.UnitDiagonal, order, rightHandSideCount, 1d, factors, rightHandSides);
                // O runs last here and with increment -1, where the untransposed path calls it
                // first with increment 1.
                O(rightHandSideCount, rightHandSides, 1, order, pivots, -1);
            }
        }
        
        /// <summary>
        /// Works on a matrix factored in Dgetrf's layout. V is called on its upper triangle first.
        /// Then the columns are rebuilt from right to left: each column's multipliers are cleared,
        /// and the later columns, weighted by those multipliers, are subtracted from it. This
        /// solves X times the unit lower factor equal to the upper part. Last, the columns are
        /// swapped in reverse pivot order. workLength -1 only reports the optimal work length.
        /// </summary>
        public static void Dgetri(int order, Array2D<double> matrix, Array1D<int> pivots, Array1D<double> work, int workLength, out int info) {
            info = 0;
            LinearAlgebraOperations<double> ops = CoreImplementations<double>.FullLinearAlgebra;
            bool workspaceQuery = false;
            int row = 0;
            int requiredWork = 0;
            int column = 0;
            int blockSize = 0;
            int blockColumn = 0;
            int pivotColumn = 0;
            int workLeadingDimension = 0;
            int optimalWork = 0;
            int blockSizeHint = 0;
            int minimumBlockSize = 0;
            int lastBlockStart = 0;
            int leadingDimension = matrix.LeadingDimension;
            info = 0;
            // The hint and order * hint are computed before validation, so a query with workLength
            // -1 finds the optimal length in work[0] and returns.
            blockSizeHint = Z(1, "DGETRI", " ", order, -1, -1, -1);
            optimalWork = order * blockSizeHint;
            work[0] = optimalWork;
            workspaceQuery = workLength == -1;
            if (order < 0)  {
                info = -1;
            } else  if (leadingDimension < Math.Max(1, order))  {
                info = -3;
            } else  if (workLength < Math.Max(1, order) && !workspaceQuery)  {
                info = -6;
            }
            if (info != 0)  {
                ManagedLapack.EG("DGETRI", -info);
                return ;
            }
            if (workspaceQuery)  {
                return ;
            }
            // Order 0 returns with work[0] holding order * hint, which is 0.
            if (order == 0)  {
                return ;
            }
            // V works on the upper triangle with a non-unit diagonal. A positive info from it ends
            // the method with the strict lower part and the pivots not yet used, and that info is
            // returned as is.
            V(MatrixTriangle.Upper, MatrixDiagonal.NonUnitDiagonal, order, matrix, out info);
            if (info > 0)  {
                return ;
            }
            minimumBlockSize = 2;
            workLeadingDimension = order;
            // When the buffer cannot hold order * hint entries, the width shrinks to what fits and
            // a minimum from Z(2, ...) applies. Example: order 100, hint 64 and workLength 1000
            // give width 10, which is used only if 10 is at least that minimum.
            if (blockSizeHint > 1 && blockSizeHint < order)  {
                requiredWork = Math.Max(workLeadingDimension * blockSizeHint, 1);
                if (workLength < requiredWork)  {
                    blockSizeHint = workLength / workLeadingDimension;
                    minimumBlockSize = Math.Max(2, Z(2, "DGETRI", " ", order, -1, -1, -1));
                }
            } else  {
                // The unblocked path needs only one column of work.
                requiredWork = order;
            }
            // Falls back to one column at a time when the width is below the minimum or covers the
            // whole matrix.
            if (blockSizeHint < minimumBlockSize || blockSizeHint >= order)  {
                // Columns run from last to first because column j's update reads columns j + 1
                // onward, which must already hold their final values.
                column = order - 1;
                while(column >= 0)  {
                    Array1D<double> currentColumn = matrix.Column(column);
                    row = column + 1;
                    while(row < order)  {
                        // The multipliers below the diagonal move to work and are cleared, so the
                        // column keeps only its upper part before the update.
                        work[row] = currentColumn[row];
                        currentColumn[row] = 0d;
                        row++;
                    }
                    if (column + 1 < order)  {
                        // Column j gets the columns to its right, times the saved multipliers,
                        // subtracted over all order rows.
                        ops.MultiplyAndAddInPlace(TransposeOperation.None, order, order - column - 1, -1d, matrix.From(0, column + 1), work.From(column + 1), 1d, matrix.Column(column));
                    }
                    column--;
                }
            } else  {
                // The 1-based start of the last block is the largest multiple of the width, plus
                // 1, that does not pass order. Example: order 10 and width 4 give (9 / 4) * 4 + 1
                // = 9. Blocks then start at 0-based columns 8, 4 and 0, and the first one has
                // min(4, 10 - 8) = 2 columns.
                lastBlockStart = ((order - 1) / blockSizeHint) * blockSizeHint + 1;
                column = lastBlockStart - 1;
                // The width is positive, so only the second half applies: the loop runs while
                // column is at least 0 and steps down by the width.
                while((-blockSizeHint > 0 && column <= 0) || (-blockSizeHint < 0 && column >= 0))  {
                    blockSize = Math.Min(blockSizeHint, order - column);
                    blockColumn = column;
                    while(blockColumn < column + blockSize)  {
                        Array1D<double> currentColumn = matrix.Column(blockColumn);
                        row = blockColumn + 1;
                        while(row < order)  {
                            // Each block column goes to its own stretch of work, order entries
                            // apart, so work must hold order times the width.
                            work[(row + (blockColumn - column) * workLeadingDimension)] = currentColumn[row];
                            currentColumn[row] = 0d;
                            row++;
                        }
                        blockColumn++;
                    }
                    if (column + blockSize < order)  {
                        // Subtracts the columns right of the block, times the saved multiplier
                        // rows below the block, from all rows of the block's columns.
                        ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, order, blockSize, order - column - blockSize, -1d, matrix.From(0, column + blockSize), work.AsArray2DFrom(column + blockSize, workLeadingDimension), 1d, matrix.From(0, column));
                    }
                    // Then clears the coupling inside the block by a right-side solve with the
                    // block's own unit lower triangle, now held in work.
                    ops.TriangularSolveInPlace(MatrixOperationSide.Right, MatrixTriangle.Lower, TransposeOperation.None, MatrixDiagonal.UnitDiagonal, order, blockSize, 1d, work.AsArray2DFrom(column, workLeadingDimension), matrix.From(0, column));
                    column = column - blockSizeHint;
                }
            }
            // Pivots are undone as column swaps from the second-to-last column back to the first,
            // and the last pivot is not read. The reverse order matters because each swap refers
            // to the row order left by the earlier ones.
            column = order - 2;
            while(column >= 0)  {
                pivotColumn = pivots[column] - 1;
                if (pivotColumn != column)  {
                    ops.Swap(order, matrix.Column(column), matrix.Column(pivotColumn));
                }
                column--;
            }
            // Reports the length needed: order times the hint before any shrinking when the hint
            // was between 1 and order, otherwise order.
            work[0] = requiredWork;
        }
        
        /// <summary>
        /// Applies a balancing record to the rows of vectors. For 'S' or 'B', rows low-1 .. high-1
        /// are multiplied by scale for right vectors or divided by it for left vectors. For 'P' or
        /// 'B', rows outside that range are swapped with the row whose 1-based index scale stores.
        /// 'N' leaves vectors unchanged.
        /// </summary>
        public static void Dgebak(char job, MatrixOperationSide side, int order, int low, int high, Array1D<double> scale, int vectorCount, Array2D<double> vectors, out int info) {
            info = 0;
            LinearAlgebraOperations<double> ops = CoreImplementations<double>.FullLinearAlgebra;
            bool leftVectors = false;
            bool rightVectors = false;
            int row = 0;
            int index = 0;
            int target = 0;
            double factor = 0d;
            int leadingDimension = vectors.LeadingDimension;
            rightVectors = side == MatrixOperationSide.Right;
            leftVectors = side == MatrixOperationSide.Left;
            info = 0;
            if (job != 'N')  {
                switch (job) {
                    case 'P':
                    case 'S':
                    case 'B':
                        break;
                    default:
                        info = -1;
                        break;
                }
            }
            if (info == 0)  {
                if (!rightVectors && !leftVectors)  {
                    info = -2;
                } else  if (order < 0)  {
                    info = -3;
                } else  if (low < 1 || low > Math.Max(1, order))  {
                    info = -4;
                } else  if (high < Math.Min(low, order) || high > order)  {
                    info = -5;
                } else  if (vectorCount < 0)  {
                    info = -7;
                } else  if (leadingDimension < Math.Max(1, order))  {
                    info = -9;
                }
            }
            if (info != 0)  {
                ManagedLapack.EG("DGEBAK", -info);
                return ;
            }
            if (order == 0)  {
                return ;
            }
            if (vectorCount == 0)  {
                return ;
            }
            if (job == 'N')  {
                return ;
            }
            // When low equals high there is no scaled range, so only the swap step can act.
            if (low != high)  {
                if (job == 'S' || job == 'B')  {
                    if (rightVectors)  {
                        row = low - 1;
                        while(row < high)  {
                            factor = scale[row];
                            // Right vectors are multiplied row by row by the factor; left vectors
                            // below use its reciprocal.
                            ops.MultiplyInPlace(vectorCount, factor, vectors.Row(row));
                            row++;
                        }
                    }
                    if (leftVectors)  {
                        row = low - 1;
                        while(row < high)  {
                            factor = 1d / scale[row];
                            ops.MultiplyInPlace(vectorCount, factor, vectors.Row(row));
                            row++;
                        }
                    }
                }
            }
            // Scaling comes before the swaps here, the reverse of the order Dgebal uses.
            if (job == 'P' || job == 'B')  {
                if (rightVectors)  {
                    index = 0;
                    while(index < order)  {
                        row = index;
                        // Only rows outside low..high (1-based) are touched. Rows from high on are
                        // visited in increasing order. For an index below low - 1 the row is
                        // remapped to low - index - 2, so rows under the range are visited from
                        // low - 2 down to 0. Example: low 3 visits row 1, then row 0.
                        if (row + 1 < low || row >= high)  {
                            if (row + 1 < low)  {
                                row = low - index - 2;
                            }
                            // scale holds the 1-based partner row as a double, so it is cast and
                            // shifted to 0-based.
                            target = ((int)scale[row]) - 1;
                            if (target != row)  {
                                ops.Swap(vectorCount, vectors.Row(row), vectors.Row(target));
                            }
                        }
                        index++;
                    }
                }
                // The left case swaps the same rows in the same order as the right case.
                if (leftVectors)  {
                    index = 0;
                    while(index < order)  {
                        row = index;
                        if (row + 1 < low || row >= high)  {
                            if (row + 1 < low)  {
                                row = low - index - 2;
                            }
                            target = ((int)scale[row]) - 1;
                            if (target != row)  {
                                ops.Swap(vectorCount, vectors.Row(row), vectors.Row(target));
                            }
                        }
                        index++;
                    }
                }
            }
        }
        
        /// <summary>
        /// Permutes and scales a square matrix in place. For 'P' or 'B', rows that are zero off the
        /// diagonal within the active columns move to the bottom, and columns that are zero off the
        /// diagonal within the active rows move to the top, which shrinks the active range. For 'S'
        /// or 'B', rows and columns in the range are then scaled by powers of 2 until their
        /// off-diagonal norms are closer. scale gets the 1-based swap partner outside the range
        /// and, when scaling runs, the product of the factors inside it.
        /// </summary>
        public static void Dgebal(char job, int order, Array2D<double> matrix, out int lowIndex, out int highIndex, Array1D<double> scale, out int info) {
            lowIndex = 0;
            highIndex = 0;
            info = 0;
            LinearAlgebraOperations<double> ops = CoreImplementations<double>.FullLinearAlgebra;
            bool notConverged = false;
            bool found = false;
            bool done = false;
            int j = 0;
            int columnMaxIndex = 0;
            int rowMaxIndex = 0;
            int candidate = 0;
            int start = 0;
            int end = 0;
            int target = 0;
            double columnNorm = 0d;
            double columnMax = 0d;
            double factor = 0d;
            double temp = 0d;
            double rowNorm = 0d;
            double rowMax = 0d;
            double normSum = 0d;
            double largeLimit = 0d;
            double largeLimit2 = 0d;
            double smallLimit = 0d;
            double smallLimit2 = 0d;
            int leadingDimension = matrix.LeadingDimension;
            info = 0;
            if (job != 'N')  {
                switch (job) {
                    case 'P':
                    case 'S':
                    case 'B':
                        break;
                    default:
                        info = -1;
                        break;
                }
            }
            if (info == 0)  {
                if (order < 0)  {
                    info = -2;
                } else  if (leadingDimension < Math.Max(1, order))  {
                    info = -4;
                }
            }
            if (info != 0)  {
                ManagedLapack.EG("DGEBAL", -info);
                return ;
            }
            // start and end bound the active range, 0-based and half-open; they only shrink.
            start = 0;
            end = order;
            if (order != 0)  {
                if (job == 'N')  {
                    JX.O<double>(order, 1d, scale);
                } else  {
                    if (job != 'S')  {
                        found = true;
                        // Repeats the row search until a whole pass finds nothing, since each move
                        // shrinks the range and can expose new rows.
                        while(found && !done)  {
                            found = false;
                            candidate = end - 1;
                            while(candidate >= 0 && !found)  {
                                ArraySlice<double> row = matrix.Row(candidate);
                                j = 0;
                                // Searches from the bottom up for a row whose entries in columns
                                // 0..end-1, the diagonal aside, are all zero; j reaching end means
                                // the row qualifies.
                                while(j < end && (j == candidate || row[j] == 0d))  {
                                    j++;
                                }
                                if (j == end)  {
                                    found = true;
                                } else  {
                                    candidate--;
                                }
                            }
                            if (found)  {
                                target = end - 1;
                                // Records the 1-based row moved into position end - 1.
                                scale[target] = candidate + 1;
                                if (candidate != target)  {
                                    // The swap is symmetric: columns are exchanged over rows
                                    // 0..end-1 and rows over columns start..order-1.
                                    ops.Swap(end, matrix.Column(candidate), matrix.Column(target));
                                    ops.Swap(order - start, matrix.RowFrom(candidate, start), matrix.RowFrom(target, start));
                                }
                                // When the range is down to one row the matrix is settled. done
                                // skips the column search and the scaling, and the returned bounds
                                // become start + 1 and 1.
                                if (end == 1)  {
                                    done = true;
                                } else  {
                                    end--;
                                }
                            }
                        }
                        // The column search runs only if the row search did not settle the matrix.
                        found = !done;
                        while(found)  {
                            found = false;
                            candidate = start;
                            while(candidate < end && !found)  {
                                Array1D<double> column = matrix.Column(candidate);
                                j = start;
                                // A column qualifies when its entries in rows start..end-1, the
                                // diagonal aside, are all zero. It moves to position start, and
                                // the range then begins one later.
                                while(j < end && (j == candidate || column[j] == 0d))  {
                                    j++;
                                }
                                if (j == end)  {
                                    found = true;
                                } else  {
                                    candidate++;
                                }
                            }
                            if (found)  {
                                target = start;
                                scale[target] = candidate + 1;
                                if (candidate != target)  {
                                    ops.Swap(end, matrix.Column(candidate), matrix.Column(target));
                                    ops.Swap(order - start, matrix.RowFrom(candidate, start), matrix.RowFrom(target, start));
                                }
                                start++;
                            }
                        }
                    }
                    if (!done)  {
                        JX.O<double>(end - start, 1d, scale.From(start));
                        if (job != 'P')  {
                            // The limits are the ratio of O('S') to O('P') and its reciprocal. The
                            // doubled small limit and its reciprocal bound the loops below.
                            smallLimit = O('S') / O('P');
                            largeLimit = 1d / smallLimit;
                            smallLimit2 = smallLimit * 2d;
                            largeLimit2 = 1d / smallLimit2;
                            // Sweeps over the active columns repeat until a whole sweep changes no
                            // scale factor.
                            do  {
                                notConverged = false;
                                j = start;
                                while(j < end)  {
                                    Array1D<double> column = matrix.Column(j);
                                    ArraySlice<double> row = matrix.Row(j);
                                    // columnNorm and rowNorm are the 1-norms of column j and row j
                                    // over the active range, diagonal excluded.
                                    columnNorm = 0d;
                                    rowNorm = 0d;
                                    candidate = start;
                                    while(candidate < end)  {
                                        if (candidate != j)  {
                                            columnNorm += Math.Abs(column[candidate]);
                                            rowNorm += Math.Abs(row[candidate]);
                                        }
                                        candidate++;
                                    }
                                    // columnMax is the largest magnitude in column j over rows
                                    // 0..end-1, and rowMax the largest in row j over columns
                                    // start..order-1. Both are tracked so that no entry is scaled
                                    // past the limits.
                                    columnMaxIndex = ops.AbsoluteMaxIndex(end, matrix.Column(j));
                                    columnMax = Math.Abs(matrix[columnMaxIndex, j]);
                                    // AbsoluteMaxIndex returns an offset into the slice from
                                    // start; the +1 here and the -1 below cancel.
                                    rowMaxIndex = ops.AbsoluteMaxIndex(order - start, matrix.RowFrom(j, start)) + 1;
                                    rowMax = Math.Abs(matrix[j, (rowMaxIndex + start) - 1]);
                                    // A row or column with zero off-diagonal norm is left as it
                                    // is.
                                    if (columnNorm != 0d && rowNorm != 0d)  {
                                        temp = rowNorm / 2d;
                                        factor = 1d;
                                        normSum = columnNorm + rowNorm;
                                        // Doubles the factor while the column norm is below half
                                        // the row norm, moving the tracked values as the scaling
                                        // would. Example: columnNorm 1 and rowNorm 16 become 2 and
                                        // 8 after one step and 4 and 4 after a second, so the
                                        // factor is 4.
                                        while(columnNorm < temp && Math.Max(factor, Math.Max(columnNorm, columnMax)) < largeLimit2 && Math.Min(rowNorm, Math.Min(temp, rowMax)) > smallLimit2)  {
                                            // If O returns true for the sum of the tracked values,
                                            // info becomes -3, it is reported through EG, and the
                                            // method returns. Earlier sweeps stay applied, and
                                            // lowIndex and highIndex are still 0.
                                            if (O(columnNorm + factor + columnMax + rowNorm + temp + rowMax))  {
                                                info = -3;
                                                ManagedLapack.EG("DGEBAL", -info);
                                                return ;
                                            }
                                            factor = 2d * factor;
                                            columnNorm = 2d * columnNorm;
                                            columnMax = 2d * columnMax;
                                            rowNorm = rowNorm / 2d;
                                            temp = temp / 2d;
                                            rowMax = rowMax / 2d;
                                        }
                                        temp = columnNorm / 2d;
                                        // The mirror loop halves the factor while half the column
                                        // norm is at least the row norm.
                                        while(temp >= rowNorm && Math.Max(rowNorm, rowMax) < largeLimit2 && Math.Min(factor, Math.Min(columnNorm, Math.Min(temp, columnMax))) > smallLimit2)  {
                                            factor = factor / 2d;
                                            columnNorm = columnNorm / 2d;
                                            temp = temp / 2d;
                                            columnMax = columnMax / 2d;
                                            rowNorm = 2d * rowNorm;
                                            rowMax = 2d * rowMax;
                                        }
                                        // Scaling is applied only if it cuts the sum of the two
                                        // norms below 95% of its earlier value. In the example, 4
                                        // + 4 = 8 is below 0.95 * 17, so row j is divided by 4 and
                                        // column j multiplied by 4.
                                        if (!(columnNorm + rowNorm >= 0.95 * normSum))  {
                                            // These checks skip a factor that would push the
                                            // product in scale[j] to or below the small limit, or
                                            // to or past the large one.
                                            if (factor < 1d)  {
                                                if (scale[j] < 1d && factor * scale[j] <= smallLimit)  {
                                                    j++;
                                                    continue;
                                                }
                                            }
                                            if (factor > 1d)  {
                                                if (scale[j] > 1d)  {
                                                    if (scale[j] >= largeLimit / factor)  {
                                                        j++;
                                                        continue;
                                                    }
                                                }
                                            }
                                            temp = 1d / factor;
                                            scale[j] = scale[j] * factor;
                                            notConverged = true;
                                            // Row j is divided by factor over columns
                                            // start..order-1 and column j multiplied over rows
                                            // 0..end-1, so the diagonal entry is unchanged. Powers
                                            // of 2 keep these products exact unless they underflow
                                            // or overflow.
                                            ops.MultiplyInPlace(order - start, temp, matrix.RowFrom(j, start));
                                            ops.MultiplyInPlace(end, factor, matrix.Column(j));
                                        }
                                    }
                                    j++;
                                }
                            } while (notConverged);
                        }
                    }
                }
            }
            // lowIndex is made 1-based; end already equals the 1-based last index. With order 0
            // the bounds are 1 and 0.
            lowIndex = start + 1;
            highIndex = end;
        }
        
        /// <summary>
        /// Unblocked reduction of columns low-1 through high-2. For each column, O gets the entry
        /// just below the diagonal by reference, the entries under it, and tau[column] as output.
        /// The part of the column below the diagonal, with a 1 in its top entry, is then applied by
        /// O with tau[column]. It is applied from the right to rows 0..high-1 of the later columns,
        /// and from the left to rows column+1..high-1 of columns column+1..order-1. work is scratch
        /// for these calls.
        /// </summary>
        public static void Dgehd2(int order, int low, int high, Array2D<double> matrix, Array1D<double> tau, Array1D<double> work, out int info) {
            info = 0;
            int column = 0;
            double saved = 0d;
            int leadingDimension = matrix.LeadingDimension;
            info = 0;
            if (order < 0)  {
                info = -1;
            } else  if (low < 1 || low > Math.Max(1, order))  {
                info = -2;
            } else  if (high < Math.Min(low, order) || high > order)  {
                info = -3;
            } else  if (leadingDimension < Math.Max(1, order))  {
                info = -5;
            }
            if (info != 0)  {
                ManagedLapack.EG("DGEHD2", -info);
                return ;
            }
            // low and high are 1-based, so 0-based columns low - 1 .. high - 2 are processed; with
            // low equal to high, none are.
            column = low - 1;
            while(column <= high - 2)  {
                // The vector covers rows column + 1 .. high - 1.
                int reflectorLength = high - column - 1;
                ref double alpha = ref matrix.Values[matrix.GetIndex(column + 1, column)];
                // The start row is capped at order - 1 so the view stays valid when column + 2
                // would pass the last row, which happens only for a length-1 vector.
                O(reflectorLength, ref alpha, matrix.ColumnFrom(Math.Min(column + 3, order) - 1, column), out tau.Values[tau.GetIndex(column)]);
                saved = matrix[column + 1, column];
                // The entry is saved and set to 1 so both calls below read the column as a vector
                // with a leading 1. It is restored after them, so the order save, set, apply,
                // restore must stay.
                matrix[column + 1, column] = 1d;
                // The right side comes first and covers only rows 0..high-1; rows from high down
                // are untouched.
                O(MatrixOperationSide.Right, high, high - column - 1, matrix.ColumnFrom(column + 1, column), tau[column], matrix.From(0, column + 1), work);
                O(MatrixOperationSide.Left, high - column - 1, order - column - 1, matrix.ColumnFrom(column + 1, column), tau[column], matrix.From(column + 1, column + 1), work);
                matrix[column + 1, column] = saved;
                column++;
            }
        }
        
        /// <summary>
        /// Blocked form of Dgehd2 with the same 1-based range and output layout. Panels are
        /// processed by O, which is given reflectorFactor and work. Each panel then updates the
        /// columns to its right, from the right up to high and from the left via V. The remaining
        /// columns go to Dgehd2, and workLength -1 only reports order times the width in work[0].
        /// </summary>
        public static void Dgehrd(int order, int low, int high, Array2D<double> matrix, Array1D<double> tau, Array1D<double> work, int workLength, out int info) {
            info = 0;
            LinearAlgebraOperations<double> ops = CoreImplementations<double>.FullLinearAlgebra;
            bool workspaceQuery = false;
            int column = 0;
            int blockSize = 0;
            int unblockedInfo = 0;
            int requiredWork = 0;
            int j = 0;
            int workLeadingDimension = 0;
            int optimalWork = 0;
            int blockSizeHint = 0;
            int minimumBlockSize = 0;
            int reducedOrder = 0;
            int crossover = 0;
            double saved = 0d;
            Array2D<double> reflectorFactor = new Array2D<double>(65, 64);
            int leadingDimension = matrix.LeadingDimension;
            info = 0;
            // The width is capped at 64, the column count of reflectorFactor.
            blockSizeHint = Math.Min(64, Z(1, "DGEHRD", " ", order, low, high, -1));
            optimalWork = order * blockSizeHint;
            work[0] = optimalWork;
            workspaceQuery = workLength == -1;
            if (order < 0)  {
                info = -1;
            } else  if (low < 1 || low > Math.Max(1, order))  {
                info = -2;
            } else  if (high < Math.Min(low, order) || high > order)  {
                info = -3;
            } else  if (leadingDimension < Math.Max(1, order))  {
                info = -5;
            } else  if (workLength < Math.Max(1, order) && !workspaceQuery)  {
                info = -8;
            }
            if (info != 0)  {
                ManagedLapack.EG("DGEHRD", -info);
                return ;
            }
            if (workspaceQuery)  {
                return ;
            }
            // JX.O receives the tau entries before low - 1 and from high - 1 onward, the positions
            // outside the processed columns.
            JX.O<double>(low - 1, 0d, tau);
            JX.O<double>(order - Math.Max(1, high), 0d, tau.From(Math.Max(1, high) - 1));
            // reducedOrder counts the rows in the 1-based range. A range of one row or none needs
            // no reduction and reports 1 as the work length.
            reducedOrder = high - low + 1;
            if (reducedOrder <= 1)  {
                work[0] = 1d;
                return ;
            }
            blockSizeHint = Math.Min(64, Z(1, "DGEHRD", " ", order, low, high, -1));
            minimumBlockSize = 2;
            requiredWork = 1;
            // Blocking is set up only when the width is above 1 and below the range size, and when
            // the crossover from Z(3, ...), never below the width, is also below the range size.
            if (blockSizeHint > 1 && blockSizeHint < reducedOrder)  {
                crossover = Math.Max(blockSizeHint, Z(3, "DGEHRD", " ", order, low, high, -1));
                if (crossover < reducedOrder)  {
                    requiredWork = order * blockSizeHint;
                    // A short buffer shrinks the width to workLength / order, or to 1 when even
                    // the minimum from Z(2, ...) does not fit. Example: order 500, width 32 and
                    // workLength 4000 give width 8 if the minimum is at most 8.
                    if (workLength < requiredWork)  {
                        minimumBlockSize = Math.Max(2, Z(2, "DGEHRD", " ", order, low, high, -1));
                        if (workLength >= order * minimumBlockSize)  {
                            blockSizeHint = workLength / order;
                        } else  {
                            blockSizeHint = 1;
                        }
                    }
                }
            }
            workLeadingDimension = order;
            // If the crossover was not below the range size, the bound high - crossover - 2 is
            // below low - 1, and no panel runs.
            if (blockSizeHint >= minimumBlockSize && blockSizeHint < reducedOrder)  {
                column = low - 1;
                // Panels run while column is at most high - crossover - 2. Example: low 1, high
                // 200, width 32 and crossover 128 give panels at columns 0, 32 and 64, and Dgehd2
                // starts at column 96.
                while((blockSizeHint > 0 && column <= high - crossover - 2) || (blockSizeHint < 0 && column >= high - crossover - 2))  {
                    // blockSize is capped by the columns left before high - 1.
                    blockSize = Math.Min(blockSizeHint, high - column - 1);
                    O(high, column + 1, blockSize, matrix.From(0, column), tau.From(column), reflectorFactor, work.AsArray2DFrom(0, workLeadingDimension));
                    // The top entry of the panel's last vector is set to 1 for the product below
                    // and restored right after it.
                    saved = matrix[column + blockSize, (column + blockSize) - 1];
                    matrix[column + blockSize, (column + blockSize) - 1] = 1d;
                    // Subtracts work times the transpose of the panel's rows column + blockSize ..
                    // high - 1 from rows 0..high-1 of the columns after the panel.
                    ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.Transpose, high, high - column - blockSize, blockSize, -1d, work.AsArray2DFrom(0, workLeadingDimension), matrix.From(column + blockSize, column), 1d, matrix.From(0, column + blockSize));
                    matrix[column + blockSize, (column + blockSize) - 1] = saved;
                    // Multiplies rows 0..column of the first blockSize - 1 columns of work by the
                    // transposed unit lower part starting at row column + 1. The loop then
                    // subtracts those columns from rows 0..column of panel columns column + 1
                    // onward.
                    ops.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Lower, TransposeOperation.Transpose, MatrixDiagonal.UnitDiagonal, column + 1, blockSize - 1, 1d, matrix.From(column + 1, column), work.AsArray2DFrom(0, workLeadingDimension));
                    j = 0;
                    while(j <= blockSize - 2)  {
                        ops.MultiplyAndAddInPlace(column + 1, -1d, work.From(workLeadingDimension * j), matrix.Column((column + j) + 1));
                        j++;
                    }
                    // V applies the panel from the left, transposed, to rows column + 1 .. high -
                    // 1 of the columns from column + blockSize to the end.
                    V(MatrixOperationSide.Left, TransposeOperation.Transpose, 'F', 'C', high - column - 1, order - column - blockSize, blockSize, matrix.From(column + 1, column), reflectorFactor, matrix.From(column + 1, column + blockSize), work.AsArray2DFrom(0, workLeadingDimension));
                    column += blockSizeHint;
                }
            } else  {
                column = low - 1;
            }
            // Finishes with the unblocked routine from the column where the panels stopped, or
            // from low - 1 when none ran; its info is not passed on.
            Dgehd2(order, column + 1, high, matrix, tau, work, out unblockedInfo);
            // Reports order times the width before shrinking when blocking was set up, otherwise
            // 1.
            work[0] = requiredWork;
        }
    }
}
