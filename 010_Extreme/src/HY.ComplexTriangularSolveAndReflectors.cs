/*
 * Solves complex triangular systems with scaling to avoid overflow, builds and applies elementary
 * reflectors, and walks source and destination matrices column by column over a chosen triangle.
 * The four static methods of this part of HY share no fields. Each call stands alone. The solver,
 * the reflector applier and the reflector generator each fetch
 * CoreImplementations<double>.FullLinearAlgebra and work on the caller's arrays in place. The
 * triangular solver reports validation failures through info. It returns a scale that the caller
 * must apply to the right-hand side to interpret the result in x.
 */
namespace Extreme
{
    using Extreme.Collections;
    using Extreme.Mathematics;
    using Extreme.Mathematics.Generic;
    using Extreme.Mathematics.LinearAlgebra.Implementation;
    using System;

    internal partial class HY
    {
        /// <summary>
        /// Solves a triangular system for the given triangle, transpose mode and diagonal type,
        /// overwriting x. Scaling keeps intermediate values within range, and scale reports the
        /// factor that was applied to the right-hand side. The solver first checks the arguments.
        /// It then gets columnNorms, computed here for the OneNorm flag and otherwise taken from
        /// the caller. Next it estimates a growth bound. If that bound is comfortably above the
        /// small threshold, one call does the whole solve. Otherwise a column-by-column loop
        /// rescales x whenever a division or update could exceed bigNumber.
        /// </summary>
        public static void O(MatrixTriangle triangle, TransposeOperation transpose, MatrixDiagonal diagonalType, MatrixNorm normIn, int order, Array2D<Complex<double>> matrix, Array1D<Complex<double>> x, out double scale, Array1D<double> columnNorms, out int info)
        {
            // If the arguments are rejected, or order is 0, the method returns with scale still
            // 0.0, because scale only becomes 1.0 once a nonempty solve begins.
            scale = 0.0;
            info = 0;
            LinearAlgebraOperations<double> operations = CoreImplementations<double>.FullLinearAlgebra;
            bool noTranspose = false;
            bool nonUnit = false;
            bool upper = false;
            int maxIndex = 0;
            int columnMaxIndex = 0;
            int j = 0;
            int first = 0;
            int step = 0;
            int last = 0;
            double bigNumber = 0.0;
            double grow = 0.0;
            double factor = 0.0;
            double smallNumber = 0.0;
            double diagonalAbs = 0.0;
            double maxNorm = 0.0;
            double scaleFactor = 0.0;
            double bound = 0.0;
            double elementAbs = 0.0;
            double xMax = 0.0;
            Complex<double> sum = Complex<double>.Zero;
            Complex<double> diagonalElement = Complex<double>.Zero;
            Complex<double> uScale = Complex<double>.Zero;
            int leadingDimension = matrix.LeadingDimension;
            // Both magnitude functions are used throughout. absolute2 is used only to size the
            // initial xMax. absolute1 is used for diagonal entries and for the elements of x
            // during the solve.
            Func<Complex<double>, double> absolute1 = new Func<Complex<double>, double>(bw.dki.BB);
            Func<Complex<double>, double> absolute2 = new Func<Complex<double>, double>(bw.dki.CB);
            info = 0;
            upper = triangle == MatrixTriangle.Upper;
            noTranspose = transpose == TransposeOperation.None;
            nonUnit = diagonalType == MatrixDiagonal.NonUnitDiagonal;
            // The checks form an else-if chain, so only the first failing argument sets info. The
            // codes are -1 for triangle, -2 for transpose, -3 for diagonal type, -4 for the norm
            // flag, -5 for order and -7 for the leading dimension.
            if (!upper && (triangle != MatrixTriangle.Lower))
            {
                info = -1;
            }
            else if (!noTranspose && (transpose != TransposeOperation.Transpose) && (transpose != TransposeOperation.ConjugateTranspose))
            {
                info = -2;
            }
            else if (!nonUnit && (diagonalType != MatrixDiagonal.UnitDiagonal))
            {
                info = -3;
            }
            else if ((normIn != MatrixNorm.OneNorm) && !Enum.IsDefined(typeof(MatrixNorm), normIn))
            {
                info = -4;
            }
            else if (order < 0)
            {
                info = -5;
            }
            else if (leadingDimension < Math.Max(1, order))
            {
                info = -7;
            }
            if (info != 0)
            {
                // Invalid arguments are reported by passing the routine name and the positive
                // argument code to ManagedLapack.EG. No solve follows.
                ManagedLapack.EG("ZLATRS", -info);
            }
            else if (order != 0)
            {
                // After these steps bigNumber is exactly the reciprocal of the final smallNumber.
                // The later formulas rely on that, such as the scaleFactor expression and the
                // bigNumber - xMax headroom checks.
                smallNumber = O('S');
                bigNumber = 1.0 / smallNumber;
                O(ref smallNumber, ref bigNumber);
                smallNumber /= O('P');
                bigNumber = 1.0 / smallNumber;
                scale = 1.0;
                if (normIn == MatrixNorm.OneNorm)
                {
                    if (upper)
                    {
                        // For an upper triangle, entry j holds the norm of the j entries above the
                        // diagonal in column j. Column 0 therefore gets a count of zero.
                        for (j = 0; j < order; j++)
                        {
                            columnNorms[j] = operations.RealOneNorm(j, (ArraySlice<Complex<double>>)matrix.Column(j));
                        }
                    }
                    else
                    {
                        // For a lower triangle, entry j covers the order - j - 1 entries below the
                        // diagonal. With order 4 and j = 1, that is rows 2 and 3 of column 1. The
                        // last column has nothing below its diagonal and is set to 0 directly.
                        for (j = 0; j <= (order - 2); j++)
                        {
                            columnNorms[j] = operations.RealOneNorm((order - j) - 1, (ArraySlice<Complex<double>>)matrix.ColumnFrom(j + 1, j));
                        }
                        columnNorms[order - 1] = 0.0;
                    }
                }
                // The largest column norm decides whether the whole problem must be scaled down
                // before the growth estimate means anything.
                columnMaxIndex = CoreImplementations<double>.LinearAlgebra.AbsoluteMaxIndex(order, (ArraySlice<double>)columnNorms);
                maxNorm = columnNorms[columnMaxIndex];
                if (maxNorm <= (bigNumber * 0.5))
                {
                    scaleFactor = 1.0;
                }
                else
                {
                    // Because bigNumber is 1/smallNumber, this equals 0.5 * bigNumber / maxNorm.
                    // It brings the largest norm down to bigNumber/2. For example, a maxNorm of
                    // twice bigNumber gives scaleFactor 0.25. columnNorms is multiplied in place
                    // and restored at the end.
                    scaleFactor = 0.5 / (smallNumber * maxNorm);
                    CoreImplementations<double>.LinearAlgebra.MultiplyInPlace(order, scaleFactor, (ArraySlice<double>)columnNorms);
                }
                // xMax starts as the largest absolute2 magnitude of the right-hand side. It also
                // seeds bound for the growth estimate.
                xMax = 0.0;
                for (j = 0; j < order; j++)
                {
                    xMax = Math.Max(xMax, absolute2(x[j]));
                }
                bound = xMax;
                // first and last are 1-based, and the loops run from first-1 to last-1. Without a
                // transpose, an upper triangle is processed from the last row up. A lower triangle
                // is processed from the first row down.
                if (noTranspose)
                {
                    if (upper)
                    {
                        first = order;
                        last = 1;
                        step = -1;
                    }
                    else
                    {
                        first = 1;
                        last = order;
                        step = 1;
                    }
                    // Whenever the norms had to be scaled, grow is forced to 0. This makes grow *
                    // scaleFactor fail the fast-path test, so the fast single-call solve only ever
                    // runs with scaleFactor equal to 1.
                    if (scaleFactor != 1.0)
                    {
                        grow = 0.0;
                    }
                    else if (nonUnit)
                    {
                        // bound starts at 0.5 / max(xMax, smallNumber). For each column in solve
                        // order, bound is capped by grow times min(1, |diagonal|), and grow
                        // shrinks by |d| / (|d| + columnNorms[j]). A diagonal below smallNumber
                        // zeroes bound.
                        grow = 0.5 / Math.Max(bound, smallNumber);
                        bound = grow;
                        bool underflow = false;
                        for (j = first - 1; (step > 0) ? (j <= (last - 1)) : (j >= (last - 1)); j += step)
                        {
                            // Leaving early once grow reaches smallNumber keeps grow itself as the
                            // result. That value already fails the fast-path test, since
                            // scaleFactor is 1 on this branch.
                            if (grow <= smallNumber)
                            {
                                underflow = true;
                                break;
                            }
                            diagonalElement = matrix[j, j];
                            diagonalAbs = absolute1(diagonalElement);
                            if (diagonalAbs >= smallNumber)
                            {
                                bound = Math.Min(bound, Math.Min(1.0, diagonalAbs) * grow);
                            }
                            else
                            {
                                bound = 0.0;
                            }
                            if ((diagonalAbs + columnNorms[j]) >= smallNumber)
                            {
                                grow *= diagonalAbs / (diagonalAbs + columnNorms[j]);
                            }
                            else
                            {
                                grow = 0.0;
                            }
                        }
                        // Only a loop that ran to completion replaces grow with the accumulated
                        // bound.
                        if (!underflow)
                        {
                            grow = bound;
                        }
                    }
                    else
                    {
                        // With a unit diagonal there is nothing to divide by. grow starts at the
                        // smaller of 1 and 0.5 / max(xMax, smallNumber) and is divided by 1 +
                        // columnNorms[j] at each step.
                        grow = Math.Min(1.0, 0.5 / Math.Max(bound, smallNumber));
                        for (j = first - 1; (step > 0) ? (j <= (last - 1)) : (j >= (last - 1)); j += step)
                        {
                            if (grow <= smallNumber)
                            {
                                break;
                            }
                            grow *= 1.0 / (1.0 + columnNorms[j]);
                        }
                    }
                }
                else
                {
                    // With a transpose the order reverses: an upper triangle goes from the first
                    // row down, and a lower triangle from the last row up.
                    if (upper)
                    {
                        first = 1;
                        last = order;
                        step = 1;
                    }
                    else
                    {
                        first = order;
                        last = 1;
                        step = -1;
                    }
                    if (scaleFactor != 1.0)
                    {
                        grow = 0.0;
                    }
                    else if (nonUnit)
                    {
                        // In the transposed case, grow is the smallest value of bound / (1 +
                        // columnNorms[j]) seen so far. bound shrinks by |d| / (1 + columnNorms[j])
                        // only when that ratio is below 1. A diagonal below smallNumber zeroes
                        // bound.
                        grow = 0.5 / Math.Max(bound, smallNumber);
                        bound = grow;
                        bool underflow = false;
                        for (j = first - 1; (step > 0) ? (j <= (last - 1)) : (j >= (last - 1)); j += step)
                        {
                            if (grow <= smallNumber)
                            {
                                underflow = true;
                                break;
                            }
                            elementAbs = 1.0 + columnNorms[j];
                            grow = Math.Min(grow, bound / elementAbs);
                            diagonalElement = matrix[j, j];
                            diagonalAbs = absolute1(diagonalElement);
                            if (diagonalAbs >= smallNumber)
                            {
                                if (elementAbs > diagonalAbs)
                                {
                                    bound *= diagonalAbs / elementAbs;
                                }
                            }
                            else
                            {
                                bound = 0.0;
                            }
                        }
                        // As in the untransposed estimate, an early break leaves grow at or below
                        // smallNumber. A full pass takes the smaller of grow and bound.
                        if (!underflow)
                        {
                            grow = Math.Min(grow, bound);
                        }
                    }
                    else
                    {
                        // For a unit diagonal, grow is divided by 1 + columnNorms[j] column by
                        // column until it falls to smallNumber or the columns run out.
                        grow = Math.Min(1.0, 0.5 / Math.Max(bound, smallNumber));
                        for (j = first - 1; (step > 0) ? (j <= (last - 1)) : (j >= (last - 1)); j += step)
                        {
                            if (grow <= smallNumber)
                            {
                                break;
                            }
                            elementAbs = 1.0 + columnNorms[j];
                            grow /= elementAbs;
                        }
                    }
                }
                // A growth estimate above smallNumber means no step can overflow. The whole solve
                // is then handed to TriangularSolveInPlace, and scale stays 1.
                if ((grow * scaleFactor) > smallNumber)
                {
                    operations.TriangularSolveInPlace(triangle, transpose, diagonalType, order, matrix, (ArraySlice<Complex<double>>)x);
                }
                else
                {
                    // When the right-hand side is already above bigNumber/2, x is scaled so that
                    // its largest entry is exactly bigNumber/2. For instance, xMax equal to
                    // bigNumber gives scale 0.5. xMax is then set to bigNumber as the running
                    // bound. Otherwise xMax is doubled before serving as that bound.
                    if (xMax > (bigNumber * 0.5))
                    {
                        scale = (bigNumber * 0.5) / xMax;
                        operations.MultiplyInPlace(order, scale, (ArraySlice<Complex<double>>)x);
                        xMax = bigNumber;
                    }
                    else
                    {
                        xMax *= 2.0;
                    }
                    // This loop works column by column. It divides out the diagonal of column j,
                    // then subtracts x[j] times the off-diagonal part of column j from the entries
                    // still to be solved. It rescales all of x whenever the next value could
                    // exceed bigNumber.
                    if (noTranspose)
                    {
                        for (j = first - 1; (step > 0) ? (j <= (last - 1)) : (j >= (last - 1)); j += step)
                        {
                            elementAbs = absolute1(x[j]);
                            bool divide = true;
                            // The diagonal is the stored entry times scaleFactor, or just
                            // scaleFactor for a unit diagonal. In the unit case with scaleFactor 1
                            // the diagonal step is skipped.
                            if (nonUnit)
                            {
                                diagonalElement = ComplexDoubleOperations.Multiply(matrix[j, j], scaleFactor);
                            }
                            else
                            {
                                diagonalElement = new Complex<double>(scaleFactor);
                                divide = scaleFactor != 1.0;
                            }
                            if (divide)
                            {
                                diagonalAbs = absolute1(diagonalElement);
                                if (diagonalAbs > smallNumber)
                                {
                                    // For a diagonal with magnitude below 1, a quotient |x_j| /
                                    // |d| over bigNumber is avoided by first scaling all of x by
                                    // 1/|x_j|. scale and xMax absorb the same factor.
                                    if ((diagonalAbs < 1.0) && (elementAbs > (diagonalAbs * bigNumber)))
                                    {
                                        factor = 1.0 / elementAbs;
                                        operations.MultiplyInPlace(order, factor, (ArraySlice<Complex<double>>)x);
                                        scale *= factor;
                                        xMax *= factor;
                                    }
                                    x[j] = O(x[j], diagonalElement);
                                    elementAbs = absolute1(x[j]);
                                }
                                else if (diagonalAbs > 0.0)
                                {
                                    // For a tiny nonzero diagonal, x is scaled so that |x_j|
                                    // becomes |d| * bigNumber. The factor is divided further by
                                    // columnNorms[j] when that norm exceeds 1, so that the
                                    // following column update also stays in range.
                                    if (elementAbs > (diagonalAbs * bigNumber))
                                    {
                                        factor = (diagonalAbs * bigNumber) / elementAbs;
                                        if (columnNorms[j] > 1.0)
                                        {
                                            factor /= columnNorms[j];
                                        }
                                        operations.MultiplyInPlace(order, factor, (ArraySlice<Complex<double>>)x);
                                        scale *= factor;
                                        xMax *= factor;
                                    }
                                    x[j] = O(x[j], diagonalElement);
                                    elementAbs = absolute1(x[j]);
                                }
                                else
                                {
                                    // A zero diagonal makes the system singular. JX.O receives
                                    // order, a zero value and x. x[j] becomes 1, and scale and
                                    // xMax become 0, so the method returns a nonzero x with scale
                                    // 0.
                                    JX.O<Complex<double>>(order, new Complex<double>(0.0), x);
                                    x[j] = new Complex<double>(1.0);
                                    elementAbs = 1.0;
                                    scale = 0.0;
                                    xMax = 0.0;
                                }
                            }
                            // Before the update, a column norm times |x_j| must fit in bigNumber -
                            // xMax. For |x_j| > 1, x is scaled by 1/(2|x_j|) when the test fails.
                            // Otherwise x is halved.
                            if (elementAbs > 1.0)
                            {
                                factor = 1.0 / elementAbs;
                                if (columnNorms[j] > ((bigNumber - xMax) * factor))
                                {
                                    factor *= 0.5;
                                    operations.MultiplyInPlace(order, factor, (ArraySlice<Complex<double>>)x);
                                    scale *= factor;
                                }
                            }
                            else if ((elementAbs * columnNorms[j]) > (bigNumber - xMax))
                            {
                                operations.MultiplyInPlace(order, 0.5, (ArraySlice<Complex<double>>)x);
                                scale *= 0.5;
                            }
                            if (upper)
                            {
                                if ((j + 1) > 1)
                                {
                                    // For an upper triangle, the first j entries of x receive
                                    // -x[j] * scaleFactor times the entries above the diagonal.
                                    // xMax is then recomputed from those j entries only, because
                                    // they are the entries still to be solved. j = 0 has nothing
                                    // above it.
                                    operations.MultiplyAndAddInPlace(j, -ComplexDoubleOperations.Multiply(x[j], scaleFactor), (ArraySlice<Complex<double>>)matrix.Column(j), (ArraySlice<Complex<double>>)x);
                                    maxIndex = operations.AbsoluteMaxIndex(j, (ArraySlice<Complex<double>>)x);
                                    xMax = absolute1(x[maxIndex]);
                                }
                            }
                            else if ((j + 1) < order)
                            {
                                // For a lower triangle, the update covers rows j+1 to order-1. The
                                // index from AbsoluteMaxIndex is relative to x.From(j + 1), so j +
                                // 1 is added back to get an index into x.
                                operations.MultiplyAndAddInPlace((order - j) - 1, -ComplexDoubleOperations.Multiply(x[j], scaleFactor), (ArraySlice<Complex<double>>)matrix.ColumnFrom(j + 1, j), (ArraySlice<Complex<double>>)x.From(j + 1));
                                maxIndex = j + operations.AbsoluteMaxIndex((order - j) - 1, (ArraySlice<Complex<double>>)x.From(j + 1)) + 1;
                                xMax = absolute1(x[maxIndex]);
                            }
                        }
                    }
                    else if (transpose == TransposeOperation.Transpose)
                    {
                        // The transposed solve forms each x[j] as a dot product of column j with
                        // the entries already solved. It then subtracts the product and divides by
                        // the diagonal.
                        for (j = first - 1; (step > 0) ? (j <= (last - 1)) : (j >= (last - 1)); j += step)
                        {
                            Array1D<Complex<double>> column = matrix.Column(j);
                            elementAbs = absolute1(x[j]);
                            // uScale starts as scaleFactor. It changes only when the overflow test
                            // below finds a diagonal above 1. That change is later detected by
                            // comparing uScale with scaleFactor.
                            uScale = new Complex<double>(scaleFactor);
                            // The test checks whether columnNorms[j] * max(xMax, 1) could exceed
                            // bigNumber - |x_j|. If so, the candidate factor is halved, and for a
                            // diagonal above 1 it is raised toward 1 by multiplying by |d|, which
                            // also replaces uScale with O(uScale, d).
                            factor = 1.0 / Math.Max(xMax, 1.0);
                            if (columnNorms[j] > ((bigNumber - elementAbs) * factor))
                            {
                                factor *= 0.5;
                                if (nonUnit)
                                {
                                    diagonalElement = ComplexDoubleOperations.Multiply(matrix[j, j], scaleFactor);
                                }
                                else
                                {
                                    diagonalElement = new Complex<double>(scaleFactor);
                                }
                                diagonalAbs = absolute1(diagonalElement);
                                if (diagonalAbs > 1.0)
                                {
                                    factor = Math.Min(1.0, factor * diagonalAbs);
                                    uScale = O(uScale, diagonalElement);
                                }
                                // Only a factor below 1 rescales x. A factor pushed back up to 1
                                // by a large diagonal leaves x alone.
                                if (factor < 1.0)
                                {
                                    operations.MultiplyInPlace(order, factor, (ArraySlice<Complex<double>>)x);
                                    scale *= factor;
                                    xMax *= factor;
                                }
                            }
                            sum = new Complex<double>(0.0);
                            // When uScale is exactly 1, the library dot product serves directly.
                            // Any other uScale, including an unchanged scaleFactor other than 1,
                            // needs the explicit loops, which multiply each column entry by
                            // uScale.
                            if (uScale == new Complex<double>(1.0))
                            {
                                if (upper)
                                {
                                    sum = operations.DotProduct(j, (ArraySlice<Complex<double>>)matrix.Column(j), (ArraySlice<Complex<double>>)x);
                                }
                                else if ((j + 1) < order)
                                {
                                    sum = operations.DotProduct((order - j) - 1, (ArraySlice<Complex<double>>)matrix.ColumnFrom(j + 1, j), (ArraySlice<Complex<double>>)x.From(j + 1));
                                }
                            }
                            else if (upper)
                            {
                                for (int i = 0; i < j; i++)
                                {
                                    sum += ComplexDoubleOperations.Multiply(ComplexDoubleOperations.Multiply(column[i], uScale), x[i]);
                                }
                            }
                            else if ((j + 1) < order)
                            {
                                for (int i = j + 1; i < order; i++)
                                {
                                    sum += ComplexDoubleOperations.Multiply(ComplexDoubleOperations.Multiply(column[i], uScale), x[i]);
                                }
                            }
                            // An unchanged uScale means the division by the diagonal has not yet
                            // been accounted for. The sum is subtracted and the same guarded
                            // division as in the untransposed loop follows, with x set to x[j] = 1
                            // and scale 0 on a zero diagonal. Otherwise uScale already carries the
                            // diagonal, and x[j] is combined with O(x[j], diagonalElement) minus
                            // the sum.
                            if (uScale == new Complex<double>(scaleFactor))
                            {
                                x[j] -= sum;
                                elementAbs = absolute1(x[j]);
                                bool divide = true;
                                if (nonUnit)
                                {
                                    diagonalElement = ComplexDoubleOperations.Multiply(matrix[j, j], scaleFactor);
                                }
                                else
                                {
                                    diagonalElement = new Complex<double>(scaleFactor);
                                    divide = scaleFactor != 1.0;
                                }
                                if (divide)
                                {
                                    diagonalAbs = absolute1(diagonalElement);
                                    if (diagonalAbs > smallNumber)
                                    {
                                        if ((diagonalAbs < 1.0) && (elementAbs > (diagonalAbs * bigNumber)))
                                        {
                                            factor = 1.0 / elementAbs;
                                            operations.MultiplyInPlace(order, factor, (ArraySlice<Complex<double>>)x);
                                            scale *= factor;
                                            xMax *= factor;
                                        }
                                        x[j] = O(x[j], diagonalElement);
                                    }
                                    else if (diagonalAbs > 0.0)
                                    {
                                        if (elementAbs > (diagonalAbs * bigNumber))
                                        {
                                            factor = (diagonalAbs * bigNumber) / elementAbs;
                                            operations.MultiplyInPlace(order, factor, (ArraySlice<Complex<double>>)x);
                                            scale *= factor;
                                            xMax *= factor;
                                        }
                                        x[j] = O(x[j], diagonalElement);
                                    }
                                    else
                                    {
                                        JX.O<Complex<double>>(order, new Complex<double>(0.0), x);
                                        x[j] = new Complex<double>(1.0);
                                        scale = 0.0;
                                        xMax = 0.0;
                                    }
                                }
                            }
                            else
                            {
                                x[j] = ComplexDoubleOperations.Subtract(O(x[j], diagonalElement), sum);
                            }
                            // xMax only grows within the transposed loops, and each scaling of x
                            // scales it down by the same factor.
                            xMax = Math.Max(xMax, absolute1(x[j]));
                        }
                    }
                    else
                    {
                        // The conjugate-transpose solve mirrors the transpose solve above. It uses
                        // the conjugated diagonal, ConjugateDotProduct and ConjugateMultiply in
                        // place of the plain products.
                        for (j = first - 1; (step > 0) ? (j <= (last - 1)) : (j >= (last - 1)); j += step)
                        {
                            Array1D<Complex<double>> column = matrix.Column(j);
                            elementAbs = absolute1(x[j]);
                            uScale = new Complex<double>(scaleFactor);
                            factor = 1.0 / Math.Max(xMax, 1.0);
                            if (columnNorms[j] > ((bigNumber - elementAbs) * factor))
                            {
                                factor *= 0.5;
                                if (nonUnit)
                                {
                                    diagonalElement = ComplexDoubleOperations.Multiply(Complex<double>.Conjugate(matrix[j, j]), scaleFactor);
                                }
                                else
                                {
                                    diagonalElement = new Complex<double>(scaleFactor);
                                }
                                diagonalAbs = absolute1(diagonalElement);
                                if (diagonalAbs > 1.0)
                                {
                                    factor = Math.Min(1.0, factor * diagonalAbs);
                                    uScale = O(uScale, diagonalElement);
                                }
                                if (factor < 1.0)
                                {
                                    operations.MultiplyInPlace(order, factor, (ArraySlice<Complex<double>>)x);
                                    scale *= factor;
                                    xMax *= factor;
                                }
                            }
                            sum = new Complex<double>(0.0);
                            if (uScale == new Complex<double>(1.0))
                            {
                                if (upper)
                                {
                                    sum = operations.ConjugateDotProduct(j, (ArraySlice<Complex<double>>)matrix.Column(j), (ArraySlice<Complex<double>>)x);
                                }
                                else if ((j + 1) < order)
                                {
                                    sum = operations.ConjugateDotProduct((order - j) - 1, (ArraySlice<Complex<double>>)matrix.ColumnFrom(j + 1, j), (ArraySlice<Complex<double>>)x.From(j + 1));
                                }
                            }
                            else if (upper)
                            {
                                for (int i = 0; i < j; i++)
                                {
                                    sum += ComplexDoubleOperations.Multiply(ComplexDoubleOperations.ConjugateMultiply(column[i], uScale), x[i]);
                                }
                            }
                            else if ((j + 1) < order)
                            {
                                for (int i = j + 1; i < order; i++)
                                {
                                    sum += ComplexDoubleOperations.Multiply(ComplexDoubleOperations.ConjugateMultiply(column[i], uScale), x[i]);
                                }
                            }
                            if (uScale == new Complex<double>(scaleFactor))
                            {
                                x[j] -= sum;
                                elementAbs = absolute1(x[j]);
                                bool divide = true;
                                if (nonUnit)
                                {
                                    diagonalElement = ComplexDoubleOperations.Multiply(Complex<double>.Conjugate(matrix[j, j]), scaleFactor);
                                }
                                else
                                {
                                    diagonalElement = new Complex<double>(scaleFactor);
                                    divide = scaleFactor != 1.0;
                                }
                                if (divide)
                                {
                                    diagonalAbs = absolute1(diagonalElement);
                                    if (diagonalAbs > smallNumber)
                                    {
                                        if ((diagonalAbs < 1.0) && (elementAbs > (diagonalAbs * bigNumber)))
                                        {
                                            factor = 1.0 / elementAbs;
                                            operations.MultiplyInPlace(order, factor, (ArraySlice<Complex<double>>)x);
                                            scale *= factor;
                                            xMax *= factor;
                                        }
                                        x[j] = O(x[j], diagonalElement);
                                    }
                                    else if (diagonalAbs > 0.0)
                                    {
                                        if (elementAbs > (diagonalAbs * bigNumber))
                                        {
                                            factor = (diagonalAbs * bigNumber) / elementAbs;
                                            operations.MultiplyInPlace(order, factor, (ArraySlice<Complex<double>>)x);
                                            scale *= factor;
                                            xMax *= factor;
                                        }
                                        x[j] = O(x[j], diagonalElement);
                                    }
                                    else
                                    {
                                        JX.O<Complex<double>>(order, new Complex<double>(0.0), x);
                                        x[j] = new Complex<double>(1.0);
                                        scale = 0.0;
                                        xMax = 0.0;
                                    }
                                }
                            }
                            else
                            {
                                x[j] = ComplexDoubleOperations.Subtract(O(x[j], diagonalElement), sum);
                            }
                            xMax = Math.Max(xMax, absolute1(x[j]));
                        }
                    }
                    // scale is divided by scaleFactor so that it refers to the original, unscaled
                    // column norms.
                    scale /= scaleFactor;
                }
                if (scaleFactor != 1.0)
                {
                    // The column norms were scaled at the start, and this multiplication returns
                    // them to the caller near their original values. It only applies after the
                    // careful path, since a scaleFactor other than 1 always leads there.
                    CoreImplementations<double>.LinearAlgebra.MultiplyInPlace(order, 1.0 / scaleFactor, (ArraySlice<double>)columnNorms);
                }
            }
        }

        /// <summary>
        /// Applies the reflector defined by v and tau to matrix from the left or right, in place.
        /// Trailing zero entries of v are first trimmed, and a helper then limits the other
        /// dimension. Two library calls follow: the first forms a product in work, and the second
        /// performs a rank update scaled by -tau. A zero tau leaves length at 0, so matrix is not
        /// touched. work needs room for count entries.
        /// </summary>
        public static void O(MatrixOperationSide side, int rows, int columns, ArraySlice<Complex<double>> v, Complex<double> tau, Array2D<Complex<double>> matrix, Array1D<Complex<double>> work)
        {
            LinearAlgebraOperations<double> operations = CoreImplementations<double>.FullLinearAlgebra;
            bool left = false;
            int length = 0;
            int position = 0;
            int count = 0;
            Array1D<Complex<double>> array = v.AsArray1D();
            int stride = v.Stride;
            left = side == MatrixOperationSide.Left;
            position = 0;
            count = 0;
            if (tau != Complex<double>.Zero)
            {
                // On the left, v runs along the rows; on the right, along the columns.
                length = left ? rows : columns;
                // For a positive stride the scan starts at the last stored element, (length - 1) *
                // stride. For a negative stride it starts at storage index 0, and the step
                // position -= stride then moves forward. For example, v = (a, b, 0, 0) with stride
                // 1 trims length from 4 to 2.
                position = (stride > 0) ? (length - 1) * stride : 0;
                while ((length > 0) && (array[position] == Complex<double>.Zero))
                {
                    length--;
                    position -= stride;
                }
                // count comes from V on the left and from O on the right, both applied to the
                // trimmed size. It sets the columns or rows of matrix the update touches.
                count = left ? V(length, columns, matrix) : O(rows, length, matrix);
            }
            if (left)
            {
                if (length > 0)
                {
                    // On the left, work gets the conjugate transpose of the leading length by
                    // count block times v. The rank update then subtracts tau times v times the
                    // conjugate of work from that block.
                    operations.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, length, count, Complex<double>.One, matrix, v, Complex<double>.Zero, (ArraySlice<Complex<double>>)work);
                    operations.ConjugateRankUpdate(length, count, -tau, v, (ArraySlice<Complex<double>>)work, matrix);
                }
            }
            else if (length > 0)
            {
                // On the right, work gets the count by length block times v. The update subtracts
                // tau times work times the conjugate of v.
                operations.MultiplyAndAddInPlace(TransposeOperation.None, count, length, Complex<double>.One, matrix, v, Complex<double>.Zero, (ArraySlice<Complex<double>>)work);
                operations.ConjugateRankUpdate(count, length, -tau, (ArraySlice<Complex<double>>)work, v, matrix);
            }
        }


        /// <summary>
        /// Computes the reflector scalar tau for alpha and the length - 1 entries of x. On return,
        /// x holds the scaled reflector vector and alpha the real value beta. When beta is too
        /// small, a loop scales everything up by inverseSafeMin until beta reaches safeMin, then
        /// undoes that scaling on the returned beta.
        /// </summary>
        public static void V(int length, ref Complex<double> alpha, ArraySlice<Complex<double>> x, out Complex<double> tau)
        {
            tau = Complex<double>.Zero;
            LinearAlgebraOperations<double> operations = CoreImplementations<double>.FullLinearAlgebra;
            int count = 0;
            double alphaImaginary = 0.0;
            double alphaReal = 0.0;
            double beta = 0.0;
            double inverseSafeMin = 0.0;
            double safeMin = 0.0;
            double xNorm = 0.0;
            // With no entries at all, tau is 0 and alpha and x are left unchanged.
            if (length <= 0)
            {
                tau = new Complex<double>(0.0);
            }
            else
            {
                xNorm = operations.TwoNorm(length - 1, x);
                alphaReal = alpha.Re;
                alphaImaginary = alpha.Im;
                // A zero x and a real alpha need no reflection. tau is 0, and alpha and x are left
                // as they are.
                if ((xNorm == 0.0) && (alphaImaginary == 0.0))
                {
                    tau = new Complex<double>(0.0);
                }
                else
                {
                    beta = -ManagedLapack.EG(AB(alphaReal, alphaImaginary, xNorm), alphaReal);
                    safeMin = O('S') / O('E');
                    inverseSafeMin = 1.0 / safeMin;
                    count = 0;
                    // Each pass multiplies x, beta and both parts of alpha by inverseSafeMin and
                    // counts the pass. The norm and beta are then recomputed from the scaled
                    // values, and alpha is rebuilt so that the lines below use the scaled alpha.
                    if (Math.Abs(beta) < safeMin)
                    {
                        do
                        {
                            count++;
                            operations.MultiplyInPlace(length - 1, inverseSafeMin, x);
                            beta *= inverseSafeMin;
                            alphaImaginary *= inverseSafeMin;
                            alphaReal *= inverseSafeMin;
                        }
                        while (Math.Abs(beta) < safeMin);
                        xNorm = operations.TwoNorm(length - 1, x);
                        alpha = new Complex<double>(alphaReal, alphaImaginary);
                        beta = -ManagedLapack.EG(AB(alphaReal, alphaImaginary, xNorm), alphaReal);
                    }
                    // With beta b, tau is ((b - alphaReal) / b, -alphaImaginary / b). For
                    // instance, b = -5 with alpha = 3 + 0i gives tau = 1.6.
                    tau = new Complex<double>((beta - alphaReal) / beta, -alphaImaginary / beta);
                    // x is multiplied by O(1, alpha - beta). When rescaling happened, this uses
                    // the scaled alpha and beta together.
                    alpha = O(new Complex<double>(1.0), ComplexDoubleOperations.Subtract(alpha, beta));
                    operations.MultiplyInPlace(length - 1, alpha, x);
                    // Multiplying beta by safeMin once per counted pass undoes the earlier
                    // scaling. Only beta needs this, because it is the only one of these values
                    // returned unscaled.
                    for (int j = 0; j < count; j++)
                    {
                        beta *= safeMin;
                    }
                    alpha = new Complex<double>(beta);
                }
            }
        }
        /// <summary>
        /// Walks source and destination column by column over the chosen part of each column, and
        /// hands each pair of ranges with its element count to JX.O. Upper takes rows 0 to the
        /// diagonal, Lower takes the diagonal down, and any other triangle value takes whole
        /// columns.
        /// </summary>
        public static void O(MatrixTriangle triangle, int rows, int columns, Array2D<Complex<double>> source, Array2D<Complex<double>> destination)
        {
            int column = 0;
            if (triangle == MatrixTriangle.Upper)
            {
                for (column = 0; column < columns; column++)
                {
                    Array1D<Complex<double>> target = destination.Column(column);
                    Array1D<Complex<double>> origin = source.Column(column);
                    // In an upper triangle, column c covers min(c + 1, rows) entries from row 0.
                    // With rows = 3, column 4 covers 3 entries.
                    JX.O<Complex<double>>(Math.Min(column + 1, rows), origin, target);
                }
            }
            else if (triangle == MatrixTriangle.Lower)
            {
                for (column = 0; column < columns; column++)
                {
                    Array1D<Complex<double>> target = destination.Column(column);
                    Array1D<Complex<double>> origin = source.Column(column);
                    // In a lower triangle, column c starts at row c and covers rows - c entries.
                    // With rows = 3, column 1 covers rows 1 and 2.
                    JX.O<Complex<double>>(rows - column, origin.From(column), target.From(column));
                }
            }
            else
            {
                // Any triangle value other than Upper or Lower selects every row of every column.
                for (column = 0; column < columns; column++)
                {
                    Array1D<Complex<double>> target = destination.Column(column);
                    Array1D<Complex<double>> origin = source.Column(column);
                    JX.O<Complex<double>>(rows, origin, target);
                }
            }
        }
    }
}
