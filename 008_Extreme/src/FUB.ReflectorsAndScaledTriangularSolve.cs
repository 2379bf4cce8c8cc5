/*
 * Single-precision routines for triangular solves and Householder reflectors.
 * SolveTriangularWithScaling estimates from off-diagonal column norms whether a plain in-place
 * triangular solve could overflow. If it could, it instead solves column by column, shrinking x as
 * it goes and collecting the shrink factors in scale. GenerateReflector uses Hypotenuse to build a
 * reflector from a leading value and a vector, and ApplyReflector multiplies a matrix by such a
 * reflector from either side. ReduceHessenbergPanel generates one reflector per panel column while
 * building a triangular block factor and a product matrix, and calls CopyMatrix when it assembles
 * the top rows of that product.
 */
using System;
using System.Linq;

namespace Extreme
{
    internal partial class FUB
    {
        /// <summary>
        /// Overwrites x with a solution of the triangular system for the original right-hand side
        /// times scale, so the unscaled solution is x divided by scale. columnNorms holds the norms
        /// of the off-diagonal part of each column: they are computed here when norm is OneNorm,
        /// and otherwise the caller's values are used. A bad argument sets info to the negated
        /// argument position and returns early.
        /// </summary>
        public static void SolveTriangularWithScaling(Extreme.Mathematics.MatrixTriangle triangle, Extreme.Mathematics.TransposeOperation transpose, Extreme.Mathematics.MatrixDiagonal diagonal, Extreme.Mathematics.MatrixNorm norm,
            int n, Extreme.Collections.Array2D<float> matrix, Extreme.Collections.Array1D<float> x, out float scale, Extreme.Collections.Array1D<float> columnNorms, out int info) {
            // Out parameters must be assigned before any early return, so the n == 0 and error
            // exits leave scale at 0.
            scale = 0;
            info = 0;
            Extreme.Mathematics.LinearAlgebra.Implementation.LinearAlgebraOperations<float> ops = Extreme.Mathematics.CoreImplementations<float>.LinearAlgebra;
            bool noTranspose = false;
            bool nonUnit = false;
            bool upper = false;
            bool growthTooSmall = false;
            int i = 0;
            int maxIndex = 0;
            int j = 0;
            int jFirst = 0;
            int jIncrement = 0;
            int jLast = 0;
            float bigNum = 0;
            float growth = 0;
            float factor = 0;
            float smallNum = 0;
            float sum = 0;
            float absDiagonal = 0;
            float diagonalValue = 0;
            float maxNorm = 0;
            float normScale = 0;
            float columnScale = 0;
            float bound = 0;
            float absX = 0;
            float maxX = 0;
            int lda = matrix.LeadingDimension;
            info = 0;
            upper = triangle == Extreme.Mathematics.MatrixTriangle.Upper;
            noTranspose = transpose == Extreme.Mathematics.TransposeOperation.None;
            nonUnit = diagonal == Extreme.Mathematics.MatrixDiagonal.NonUnitDiagonal;
            // Arguments are checked in order, and only the first failure is recorded in info.
            if (!upper && triangle != Extreme.Mathematics.MatrixTriangle.Lower) {
                info = -1;
            }
            else if (!noTranspose && transpose != Extreme.Mathematics.TransposeOperation.Transpose && transpose != Extreme.Mathematics.TransposeOperation.ConjugateTranspose) {
                info = -2;
            }
            else if (!nonUnit && diagonal != Extreme.Mathematics.MatrixDiagonal.UnitDiagonal) {
                info = -3;
            }
            else if (norm != Extreme.Mathematics.MatrixNorm.OneNorm && !System.Enum.IsDefined(typeof(Extreme.Mathematics.MatrixNorm), norm)) {
                info = -4;
            }
            else if (n < 0) {
                info = -5;
            }
            else if (lda < System.Math.Max(1, n)) {
                info = -7;
            }
            if (info != 0) {
                // ReportError receives the positive argument position, and x and columnNorms are
                // left untouched.
                Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.ReportError("SLATRS", -info);
                return;
            }
            if (n == 0) { return; }
            // smallNum and bigNum are reciprocals and serve as the underflow and overflow
            // thresholds in every test below.
            smallNum = O("Safe minimum") / O("Precision");
            bigNum = 1 / smallNum;
            // scale starts at 1, and every later rescaling of x multiplies into it.
            scale = 1;
            if (norm == Extreme.Mathematics.MatrixNorm.OneNorm) {
                if (upper) {
                    j = 0;
                    while (j < n) {
                        // For the upper triangle, column j contributes its first j entries, the
                        // ones above the diagonal, so column 0 gets a norm over zero entries.
                        columnNorms[j] = ops.OneNorm(j, matrix.Column(j));
                        j++;
                    }
                }
                else {
                    j = 0;
                    while (j <= n - 2) {
                        // For the lower triangle, column j contributes its n-j-1 entries below the
                        // diagonal. The last column has none, hence the explicit 0.
                        columnNorms[j] = ops.OneNorm(n - j - 1, matrix.ColumnFrom(j + 1, j));
                        j++;
                    }
                    columnNorms[n - 1] = 0;
                }
            }
            maxIndex = ops.AbsoluteMaxIndex(n, columnNorms);
            maxNorm = columnNorms[maxIndex];
            // If the largest norm exceeds bigNum, all norms are multiplied by normScale =
            // 1/(smallNum*maxNorm), which brings the largest down to exactly bigNum. For example,
            // maxNorm = 4*bigNum gives normScale = 1/4. The norms are restored at the end.
            if (maxNorm <= bigNum) { normScale = 1; }
            else {
                normScale = 1 / (smallNum * maxNorm);
                ops.MultiplyInPlace(n, normScale, columnNorms);
            }
            // maxX is kept as an upper bound on the largest |x| throughout; bound starts from it.
            j = ops.AbsoluteMaxIndex(n, x);
            maxX = System.Math.Abs(x[j]);
            bound = maxX;
            // jFirst and jLast are 1-based and the loops run j from jFirst-1 to jLast-1. Without
            // transposition, an upper system is solved from the last row up and a lower one from
            // the first row down.
            if (noTranspose) {
                if (upper) {
                    jFirst = n;
                    jLast = 1;
                    jIncrement = -1;
                }
                else {
                    jFirst = 1;
                    jLast = n;
                    jIncrement = 1;
                }
                // When the norms had to be rescaled, growth is forced to 0 so that the careful
                // path is taken.
                if (normScale != 1) { growth = 0; }
                else {
                    if (nonUnit) {
                        // growth starts at 1/max|x| and is multiplied per column by
                        // |A(j,j)|/(|A(j,j)|+cnorm(j)), bounding the reciprocal of the largest
                        // intermediate entry. bound separately tracks the smallest diagonal,
                        // capped at 1, times growth.
                        growth = 1 / System.Math.Max(bound, smallNum);
                        bound = growth;
                        j = jFirst - 1;
                        while (jIncrement > 0 ? j <= jLast - 1 : j >= jLast - 1) {
                            // Leaving early keeps growth at or below smallNum, so the test after
                            // the estimate sends the solve to the careful path. Finishing the loop
                            // replaces growth by bound instead.
                            if (growth <= smallNum) { growthTooSmall = true; break; }
                            absDiagonal = System.Math.Abs(matrix[j, j]);
                            bound = System.Math.Min(bound, System.Math.Min(1, absDiagonal) * growth);
                            if (absDiagonal + columnNorms[j] >= smallNum) {
                                growth *= absDiagonal / (absDiagonal + columnNorms[j]);
                            }
                            else {
                                growth = 0;
                            }
                            j += jIncrement;
                        }
                        if (!growthTooSmall) { growth = bound; }
                    }
                    else {
                        // With a unit diagonal, growth starts at min(1, 1/max|x|) and is divided
                        // by 1+cnorm(j) per column. For example, max|x| = 2 with norms 3 and 1
                        // gives 0.5/4/2 = 0.0625.
                        growth = System.Math.Min(1, 1 / System.Math.Max(bound, smallNum));
                        j = jFirst - 1;
                        while (jIncrement > 0 ? j <= jLast - 1 : j >= jLast - 1) {
                            if (growth <= smallNum) { break; }
                            growth *= 1 / (1 + columnNorms[j]);
                            j += jIncrement;
                        }
                    }
                }
            }
            else {
                // For the transposed system, the order flips: x(j) depends on the entries already
                // solved in column j, so an upper matrix is processed from the top.
                if (upper) {
                    jFirst = 1;
                    jLast = n;
                    jIncrement = 1;
                }
                else {
                    jFirst = n;
                    jLast = 1;
                    jIncrement = -1;
                }
                if (normScale != 1) { growth = 0; }
                else if (nonUnit) {
                    growth = 1 / System.Math.Max(bound, smallNum);
                    bound = growth;
                    j = jFirst - 1;
                    while (jIncrement > 0 ? j <= jLast - 1 : j >= jLast - 1) {
                        if (growth <= smallNum) { growthTooSmall = true; break; }
                        // absX here holds 1+cnorm(j), not an entry of x. growth is limited by
                        // bound over it, and bound shrinks whenever that sum exceeds the diagonal.
                        absX = 1 + columnNorms[j];
                        growth = System.Math.Min(growth, bound / absX);
                        absDiagonal = System.Math.Abs(matrix[j, j]);
                        if (absX > absDiagonal) { bound *= absDiagonal / absX; }
                        j += jIncrement;
                    }
                    if (!growthTooSmall) { growth = System.Math.Min(growth, bound); }
                }
                else {
                    growth = System.Math.Min(1, 1 / System.Math.Max(bound, smallNum));
                    j = jFirst - 1;
                    while (jIncrement > 0 ? j <= jLast - 1 : j >= jLast - 1) {
                        if (growth <= smallNum) { break; }
                        absX = 1 + columnNorms[j];
                        growth /= absX;
                        j += jIncrement;
                    }
                }
            }
            // If the estimate shows no intermediate value can pass bigNum, the library solve runs
            // directly and scale stays 1.
            if (growth * normScale > smallNum) {
                ops.TriangularSolveInPlace(triangle, transpose, diagonal, n, matrix, x);
            }
            else {
                // Careful path: an x already above bigNum is scaled so that its largest entry
                // equals bigNum before any division.
                if (maxX > bigNum) {
                    scale = bigNum / maxX;
                    ops.MultiplyInPlace(n, scale, x);
                    maxX = bigNum;
                }
                if (noTranspose) {
                    j = jFirst - 1;
                    while (jIncrement > 0 ? j <= jLast - 1 : j >= jLast - 1) {
                        absX = System.Math.Abs(x[j]);
                        if (nonUnit) {
                            // The diagonal is multiplied by normScale because the solve is carried
                            // out on the matrix scaled like the column norms.
                            diagonalValue = matrix[j, j] * normScale;
                        }
                        else {
                            diagonalValue = normScale;
                        }
                        // A unit diagonal with normScale 1 means division by 1, so the division
                        // and its checks are skipped.
                        if (nonUnit || normScale != 1) {
                            absDiagonal = System.Math.Abs(diagonalValue);
                            if (absDiagonal > smallNum) {
                                if (absDiagonal < 1) {
                                    // For a diagonal below 1, the quotient would exceed bigNum
                                    // when |x_j| > |d|*bigNum. Scaling x by 1/|x_j| first makes
                                    // |x_j| equal 1, so the quotient is 1/|d|.
                                    if (absX > absDiagonal * bigNum) {
                                        factor = 1 / absX;
                                        ops.MultiplyInPlace(n, factor, x);
                                        scale = scale * factor;
                                        maxX *= factor;
                                    }
                                }
                                x[j] /= diagonalValue;
                                absX = System.Math.Abs(x[j]);
                            }
                            else if (absDiagonal > 0) {
                                // For a diagonal at or below smallNum but nonzero, x is shrunk so
                                // that |x_j|/|d| equals bigNum. It is shrunk further by cnorm(j)
                                // when that exceeds 1, so the following column update stays
                                // bounded.
                                if (absX > absDiagonal * bigNum) {
                                    factor = absDiagonal * bigNum / absX;
                                    if (columnNorms[j] > 1) { factor /= columnNorms[j]; }
                                    ops.MultiplyInPlace(n, factor, x);
                                    scale = scale * factor;
                                    maxX *= factor;
                                }
                                x[j] /= diagonalValue;
                                absX = System.Math.Abs(x[j]);
                            }
                            else {
                                // An exactly zero diagonal leaves nothing to divide by. x[j] is
                                // set to 1 and scale to 0, which records that the system is
                                // singular.
                                ETB.O<float>(n, 0, x);
                                x[j] = 1; absX = 1; scale = 0; maxX = 0;
                            }
                        }
                        // Before subtracting x_j times column j, |x_j|*cnorm(j)+maxX must stay
                        // within bigNum. When it would not, x is halved, or scaled by 0.5/|x_j|
                        // when |x_j| exceeds 1.
                        if (absX > 1) {
                            factor = 1 / absX;
                            if (columnNorms[j] > (bigNum - maxX) * factor) {
                                factor *= 0.5f;
                                ops.MultiplyInPlace(n, factor, x);
                                scale = scale * factor;
                            }
                        }
                        else if (absX * columnNorms[j] > bigNum - maxX) {
                            ops.MultiplyInPlace(n, 0.5f, x);
                            scale = scale * 0.5f;
                        }
                        if (upper) {
                            if (j + 1 > 1) {
                                // For the upper triangle, the update touches only the j entries
                                // above the row, and maxX is recomputed over just those unsolved
                                // entries.
                                ops.MultiplyAndAddInPlace(j, -(x[j] * normScale), matrix.Column(j), x);
                                i = ops.AbsoluteMaxIndex(j, x);
                                maxX = System.Math.Abs(x[i]);
                            }
                        }
                        else if (j + 1 < n) {
                            ops.MultiplyAndAddInPlace(n - j - 1, -(x[j] * normScale), matrix.ColumnFrom(j + 1, j), x.From(j + 1));
                            // The index returned for the subvector starting at j+1 is shifted back
                            // by j+1 to address x.
                            i = j + ops.AbsoluteMaxIndex(n - j - 1, x.From(j + 1)) + 1;
                            maxX = System.Math.Abs(x[i]);
                        }
                        j += jIncrement;
                    }
                }
                else {
                    j = jFirst - 1;
                    while (jIncrement > 0 ? j <= jLast - 1 : j >= jLast - 1) {
                        Extreme.Collections.Array1D<float> column = matrix.Column(j);
                        absX = System.Math.Abs(x[j]);
                        columnScale = normScale;
                        // In the transposed case, x_j = (b_j - dot(column j, x))/d. The dot
                        // product is bounded by cnorm(j)*maxX, so x is shrunk when that bound
                        // together with |x_j| could pass bigNum.
                        factor = 1 / System.Math.Max(maxX, 1);
                        if (columnNorms[j] > (bigNum - absX) * factor) {
                            factor *= 0.5f;
                            if (nonUnit) {
                                diagonalValue = matrix[j, j] * normScale;
                            }
                            else {
                                diagonalValue = normScale;
                            }
                            absDiagonal = System.Math.Abs(diagonalValue);
                            // When |d| > 1, the later division will itself reduce the result. The
                            // shrink factor is therefore relaxed by |d| (up to 1), and 1/d is
                            // folded into columnScale so that it is applied inside the dot
                            // product.
                            if (absDiagonal > 1) {
                                factor = System.Math.Min(1, factor * absDiagonal);
                                columnScale /= diagonalValue;
                            }
                            if (factor < 1) {
                                ops.MultiplyInPlace(n, factor, x);
                                scale = scale * factor;
                                maxX *= factor;
                            }
                        }
                        sum = 0;
                        // With columnScale 1, the library dot product is used. Otherwise each term
                        // is multiplied by columnScale in an explicit loop.
                        if (columnScale == 1) {
                            if (upper) {
                                sum = ops.DotProduct(j, matrix.Column(j), x);
                            }
                            else if (j + 1 < n) {
                                sum = ops.DotProduct(n - j - 1, matrix.ColumnFrom(j + 1, j), x.From(j + 1));
                            }
                        }
                        else {
                            if (upper) {
                                i = 0;
                                while (i < j) {
                                    sum += column[i] * columnScale * x[i];
                                    i++;
                                }
                            }
                            else if (j + 1 < n) {
                                i = j + 1;
                                while (i < n) {
                                    sum += column[i] * columnScale * x[i];
                                    i++;
                                }
                            }
                        }
                        // columnScale still equal to normScale means the diagonal was not folded
                        // in, so the division is done here with the same guards as the
                        // untransposed path.
                        if (columnScale == normScale) {
                            x[j] = x[j] - sum;
                            absX = System.Math.Abs(x[j]);
                            if (nonUnit) {
                                diagonalValue = matrix[j, j] * normScale;
                            }
                            else {
                                diagonalValue = normScale;
                            }
                            if (nonUnit || normScale != 1) {
                                absDiagonal = System.Math.Abs(diagonalValue);
                                if (absDiagonal > smallNum) {
                                    if (absDiagonal < 1) {
                                        if (absX > absDiagonal * bigNum) {
                                            factor = 1 / absX;
                                            ops.MultiplyInPlace(n, factor, x);
                                            scale = scale * factor;
                                            maxX *= factor;
                                        }
                                    }
                                    x[j] /= diagonalValue;
                                }
                                else if (absDiagonal > 0) {
                                    if (absX > absDiagonal * bigNum) {
                                        factor = absDiagonal * bigNum / absX;
                                        ops.MultiplyInPlace(n, factor, x);
                                        scale = scale * factor;
                                        maxX *= factor;
                                    }
                                    x[j] /= diagonalValue;
                                }
                                else {
                                    ETB.O<float>(n, 0, x);
                                    x[j] = 1; scale = 0; maxX = 0;
                                }
                            }
                        }
                        else {
                            // The diagonal was folded into sum, so only x[j] needs dividing before
                            // the subtraction.
                            x[j] = x[j] / diagonalValue - sum;
                        }
                        maxX = System.Math.Max(maxX, System.Math.Abs(x[j]));
                        j += jIncrement;
                    }
                }
                // The solve used the matrix multiplied by normScale, so (normScale*A)x = scale*b
                // is the same as A(normScale*x) = scale*b. Dividing scale by normScale restates
                // the result for the unscaled matrix.
                scale = scale / normScale;
            }
            // The column norms are returned in their original units.
            if (normScale != 1) {
                ops.MultiplyInPlace(n, 1 / normScale, columnNorms);
            }
        }

        public static bool AreNotEqual(float first, float second) {
            return !(first == second);
        }
        /// <summary>
        /// Under IEEE 754, NaN is the only float value that compares unequal to itself.
        /// </summary>
        public static bool IsNaN(float value) {
            return AreNotEqual(value, value);
        }
        /// <summary>
        /// Applies H = I - tau*v*v^T, with v taken from reflector, to matrix: from the left as H*C,
        /// or from the right as C*H. work receives the intermediate matrix-vector product.
        /// </summary>
        public static void ApplyReflector(Extreme.Mathematics.MatrixOperationSide side, int rows, int columns, Extreme.Collections.ArraySlice<float> reflector, float tau, Extreme.Collections.Array2D<float> matrix, Extreme.Collections.Array1D<float> work) {
            Extreme.Mathematics.LinearAlgebra.Implementation.LinearAlgebraOperations<float> ops = Extreme.Mathematics.CoreImplementations<float>.LinearAlgebra;
            bool applyLeft = false;
            int index = 0;
            int lastReflector = 0;
            int lastColumn = 0;
            Extreme.Collections.Array1D<float> values = reflector.AsArray1D();
            int increment = reflector.Stride;
            applyLeft = side == Extreme.Mathematics.MatrixOperationSide.Left;
            lastReflector = 0;
            lastColumn = 0;
            // tau of 0 makes H the identity, so lastReflector stays 0 and neither branch below
            // changes matrix.
            if (tau != 0) {
                if (applyLeft) { lastReflector = rows; }
                else { lastReflector = columns; }
                // Trailing zeros of v are trimmed by scanning from its last logical element. With
                // a negative stride, that element sits at storage index 0, and stepping by
                // -increment moves forward.
                if (increment > 0) {
                    index = (lastReflector - 1) * increment;
                }
                else {
                    index = 0;
                }
                while (lastReflector > 0 && values[index] == 0) {
                    lastReflector--;
                    index -= increment;
                }
                // lastColumn, from Z or O, is the second extent passed to both the product and the
                // rank update below.
                if (applyLeft) { lastColumn = Z(lastReflector, columns, matrix); }
                else { lastColumn = O(rows, lastReflector, matrix); }
            }
            if (applyLeft) {
                if (lastReflector > 0) {
                    // work = C^T*v over the leading lastReflector rows, then C -= tau*v*work^T.
                    ops.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.Transpose, lastReflector, lastColumn, 1, matrix, reflector, 0, work);
                    ops.RankUpdate(lastReflector, lastColumn, -tau, reflector, work, matrix);
                }
            }
            else if (lastReflector > 0) {
                // work = C*v over the leading lastReflector columns, then C -= tau*work*v^T.
                ops.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.None, lastColumn, lastReflector, 1, matrix, reflector, 0, work);
                ops.RankUpdate(lastColumn, lastReflector, -tau, work, reflector, matrix);
            }
        }
        /// <summary>
        /// Returns sqrt(first^2+second^2) as larger*sqrt(1+(smaller/larger)^2), so the squared term
        /// never exceeds 1. For example, 3 and 4 give 4*sqrt(1.5625) = 5.
        /// </summary>
        public static float Hypotenuse(float first, float second) {
            float result = 0;
            float larger = 0;
            float absSecond = 0;
            float smaller = 0;
            float absFirst = System.Math.Abs(first);
            absSecond = System.Math.Abs(second);
            larger = System.Math.Max(absFirst, absSecond);
            smaller = System.Math.Min(absFirst, absSecond);
            // A zero smaller value returns larger directly; this also avoids 0/0 when both inputs
            // are zero.
            if (smaller == 0) { result = larger; }
            else {
                result = larger * (float)System.Math.Sqrt((double)(1 + (float)Extreme.Mathematics.Elementary.Pow((double)(smaller / larger), 2)));
            }
            return result;
        }
        /// <summary>
        /// Builds tau and v, with v's first entry 1, so that I - tau*v*v^T maps the vector (alpha,
        /// x) onto (beta, 0, ..., 0). x, holding n-1 entries, is overwritten by the rest of v, and
        /// alpha by beta.
        /// </summary>
        public static void GenerateReflector(int n, ref float alpha, Extreme.Collections.ArraySlice<float> x, out float tau) {
            tau = 0;
            Extreme.Mathematics.LinearAlgebra.Implementation.LinearAlgebraOperations<float> ops = Extreme.Mathematics.CoreImplementations<float>.LinearAlgebra;
            int i = 0;
            int rescaleCount = 0;
            float beta = 0;
            float inverseSafeMin = 0;
            float safeMin = 0;
            float xNorm = 0;
            // With n at most 1 or x all zero, tau is 0, H is the identity, and alpha and x are
            // left as they are.
            if (n <= 1) {
                tau = 0;
                return;
            }
            xNorm = ops.TwoNorm(n - 1, x);
            if (xNorm == 0) {
                tau = 0;
                return;
            }
            // beta takes the sign opposite to alpha, so that alpha - beta adds magnitudes instead
            // of cancelling. For example, alpha 3 and x = (4) give beta -5, tau 1.6, and x scaled
            // by 1/8 to 0.5.
            beta = -Extreme.Mathematics.LinearAlgebra.Implementation.Fortran.Sign(Hypotenuse(alpha, xNorm), alpha);
            safeMin = O('S') / O('E');
            rescaleCount = 0;
            // While |beta| is below safeMin, x and alpha are scaled up together, and the count is
            // kept so that beta can be scaled back afterwards. tau and v do not change under a
            // common scale.
            if (System.Math.Abs(beta) < safeMin) {
                inverseSafeMin = 1 / safeMin;
                do {
                    rescaleCount++;
                    ops.MultiplyInPlace(n - 1, inverseSafeMin, x);
                    beta *= inverseSafeMin;
                    alpha = alpha * inverseSafeMin;
                } while (System.Math.Abs(beta) < safeMin);
                xNorm = ops.TwoNorm(n - 1, x);
                beta = -Extreme.Mathematics.LinearAlgebra.Implementation.Fortran.Sign(Hypotenuse(alpha, xNorm), alpha);
            }
            tau = (beta - alpha) / beta;
            ops.MultiplyInPlace(n - 1, 1 / (alpha - beta), x);
            i = 0;
            // Undoes the rescaling on beta alone by multiplying by safeMin once per earlier step.
            while (i < rescaleCount) {
                beta = beta * safeMin;
                i++;
            }
            alpha = beta;
        }
        /// <summary>
        /// For each column, passes ETB.O a column segment of source and the matching segment of
        /// destination. Upper uses the leading min(column+1, rows) entries, Lower uses entries from
        /// the diagonal down, and any other triangle value uses all rows. With rows 3 and column 1,
        /// Upper uses 2 entries and Lower uses rows 1 and 2.
        /// </summary>
        public static void CopyMatrix(Extreme.Mathematics.MatrixTriangle triangle, int rows, int columns, Extreme.Collections.Array2D<float> source, Extreme.Collections.Array2D<float> destination) {
            int column = 0;
            if (triangle == Extreme.Mathematics.MatrixTriangle.Upper) {
                column = 0;
                while (column < columns) {
                    Extreme.Collections.Array1D<float> target = destination.Column(column);
                    Extreme.Collections.Array1D<float> origin = source.Column(column);
                    ETB.O<float>(System.Math.Min(column + 1, rows), origin, target);
                    column++;
                }
                return;
            }
            if (triangle == Extreme.Mathematics.MatrixTriangle.Lower) {
                column = 0;
                while (column < columns) {
                    Extreme.Collections.Array1D<float> target = destination.Column(column);
                    Extreme.Collections.Array1D<float> origin = source.Column(column);
                    ETB.O<float>(rows - column, origin.From(column), target.From(column));
                    column++;
                }
                return;
            }
            column = 0;
            while (column < columns) {
                Extreme.Collections.Array1D<float> target = destination.Column(column);
                Extreme.Collections.Array1D<float> origin = source.Column(column);
                ETB.O<float>(rows, origin, target);
                column++;
            }
        }
        /// <summary>
        /// Reduces the panel's blockSize columns so that entries below row offset+column are
        /// annihilated by reflectors. tau receives the scalars, blockReflector the upper triangular
        /// factor T, and product the columns of the reduced matrix times V times T, all for use in
        /// a trailing update.
        /// </summary>
        public static void ReduceHessenbergPanel(int n, int offset, int blockSize, Extreme.Collections.Array2D<float> matrix, Extreme.Collections.Array1D<float> tau, Extreme.Collections.Array2D<float> blockReflector, Extreme.Collections.Array2D<float> product) {
            Extreme.Mathematics.LinearAlgebra.Implementation.LinearAlgebraOperations<float> ops = Extreme.Mathematics.CoreImplementations<float>.LinearAlgebra;
            int column = 0;
            float element = 0;
            if (n <= 1) { return; }
            column = 0;
            while (column < blockSize) {
                // From the second column on, the column is first brought up to date: the earlier
                // product columns are subtracted, then (I - V*T^T*V^T) is applied from the left.
                // The last column of blockReflector serves as scratch space.
                if (column + 1 > 1) {
                    ops.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.None, n - offset, column, -1, product.From(offset, 0), matrix.Row(offset + column - 1), 1, matrix.ColumnFrom(offset, column));
                    ops.Copy(column, matrix.ColumnFrom(offset, column), blockReflector.Column(blockSize - 1));
                    ops.TriangularMultiplyInPlace(Extreme.Mathematics.MatrixTriangle.Lower, Extreme.Mathematics.TransposeOperation.Transpose, Extreme.Mathematics.MatrixDiagonal.UnitDiagonal,
                        column, matrix.From(offset, 0), blockReflector.Column(blockSize - 1));
                    ops.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.Transpose, n - offset - column, column, 1, matrix.From(offset + column, 0), matrix.ColumnFrom(offset + column, column), 1, blockReflector.Column(blockSize - 1));
                    ops.TriangularMultiplyInPlace(Extreme.Mathematics.MatrixTriangle.Upper, Extreme.Mathematics.TransposeOperation.Transpose,
                        Extreme.Mathematics.MatrixDiagonal.NonUnitDiagonal, column, blockReflector, blockReflector.Column(blockSize - 1));
                    ops.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.None, n - offset - column, column, -1, matrix.From(offset + column, 0), blockReflector.Column(blockSize - 1), 1, matrix.ColumnFrom(offset + column, column));
                    ops.TriangularMultiplyInPlace(Extreme.Mathematics.MatrixTriangle.Lower, Extreme.Mathematics.TransposeOperation.None,
                        Extreme.Mathematics.MatrixDiagonal.UnitDiagonal, column, matrix.From(offset, 0), blockReflector.Column(blockSize - 1));
                    ops.MultiplyAndAddInPlace(column, -1, blockReflector.Column(blockSize - 1), matrix.ColumnFrom(offset, column));
                    // Restores the subdiagonal entry saved on the previous pass, where it had been
                    // overwritten by 1 to serve as the unit first entry of that reflector.
                    matrix[offset + column - 1, column - 1] = element;
                }
                int length = n - offset - column;
                ref float alpha = ref matrix.Values[matrix.GetIndex(offset + column, column)];
                // The reflector covers n-offset-column rows starting at row offset+column. Its
                // vector part starts one row lower, clamped to the last row, and alpha is the
                // matrix entry itself.
                GenerateReflector(length, ref alpha, matrix.ColumnFrom(System.Math.Min(offset + column + 2, n) - 1, column), out tau.Values[tau.GetIndex(column)]);
                // beta is saved in element and replaced by 1, so that the column now holds the
                // full v for the products below.
                element = matrix[offset + column, column]; matrix[offset + column, column] = 1;
                // Forms the new product column as tau*(A*v - Y*(V^T*v)) over rows offset and
                // below, reusing blockReflector's column for V^T*v.
                ops.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.None, n - offset, n - offset - column, 1, matrix.From(offset, column + 1), matrix.ColumnFrom(offset + column, column), 0, product.ColumnFrom(offset, column));
                ops.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.Transpose, n - offset - column, column, 1, matrix.From(offset + column, 0), matrix.ColumnFrom(offset + column, column), 0, blockReflector.Column(column));
                ops.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.None, n - offset, column, -1, product.From(offset, 0), blockReflector.Column(column), 1, product.ColumnFrom(offset, column));
                ops.MultiplyInPlace(n - offset, tau[column], product.ColumnFrom(offset, column));
                // The new column of T is -tau*T*(V^T*v), and its diagonal entry is tau.
                ops.MultiplyInPlace(column, -tau[column], blockReflector.Column(column));
                ops.TriangularMultiplyInPlace(Extreme.Mathematics.MatrixTriangle.Upper, Extreme.Mathematics.TransposeOperation.None, Extreme.Mathematics.MatrixDiagonal.NonUnitDiagonal, column, blockReflector, blockReflector.Column(column));
                blockReflector[column, column] = tau[column];
                column++;
            }
            // After the loop, the last saved beta is put back into its subdiagonal position.
            matrix[offset + blockSize - 1, blockSize - 1] = element;
            // The top offset rows of product are built separately: columns 1 to blockSize of
            // matrix are copied in, multiplied by the unit lower part of V, then the rest of V is
            // added in when rows remain below the panel, and the result is multiplied by T.
            CopyMatrix(Extreme.Mathematics.MatrixTriangle.Both, offset, blockSize, matrix.From(0, 1), product);
            ops.TriangularMultiplyInPlace(Extreme.Mathematics.MatrixOperationSide.Right, Extreme.Mathematics.MatrixTriangle.Lower, Extreme.Mathematics.TransposeOperation.None, Extreme.Mathematics.MatrixDiagonal.UnitDiagonal, offset, blockSize, 1, matrix.From(offset, 0), product);
            if (n > offset + blockSize) {
                ops.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.None, Extreme.Mathematics.TransposeOperation.None, offset, blockSize, n - offset - blockSize, 1, matrix.From(0, blockSize + 1), matrix.From(offset + blockSize, 0), 1, product);
            }
            ops.TriangularMultiplyInPlace(Extreme.Mathematics.MatrixOperationSide.Right, Extreme.Mathematics.MatrixTriangle.Upper, Extreme.Mathematics.TransposeOperation.None, Extreme.Mathematics.MatrixDiagonal.NonUnitDiagonal, offset, blockSize, 1, blockReflector, product);
        }
    }
}
