/*
 * Scales complex single-precision matrices and measures their size, and builds one panel of a
 * Hermitian-to-tridiagonal reduction. ScaleMatrix multiplies a stored matrix, triangle, band or
 * Hessenberg shape by cto/cfrom over several safe passes. GeneralNorm and HermitianNorm return the
 * max-abs, one, infinity or Frobenius norm, and both reach SumOfSquares for the Frobenius case
 * through a shared scale and sum pair. ReduceToTridiagonal updates `count` columns of a Hermitian
 * matrix and fills matching columns of `work`. MultiplyComplexByReal forms a complex-by-real
 * product by running the real and imaginary parts through a real product one after the other.
 */
using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra.Implementation;
namespace Extreme {
    internal partial class FUB {
        /// <summary>
        /// Multiplies the stored part of `a` by cto/cfrom. It may do this over several passes so
        /// that no single multiplier has to cover the whole ratio. `info` is 0 on success, or the
        /// negated position of the first bad argument, which is also passed to
        /// ManagedLapack.ReportError.
        /// </summary>
        public static void ScaleMatrix(char type, int lowerBandwidth, int upperBandwidth, float cfrom, float cto, int rows, int columns, Array2D<Complex<float>> a, out int info) {
            info = 0;
            bool done = false;
            int matrixType = 0;
            int j = 0;
            int k1 = 0;
            int k2 = 0;
            int k3 = 0;
            int k4 = 0;
            float bigNumber = 0f;
            float cfrom1 = 0f;
            float cfromc = 0f;
            float cto1 = 0f;
            float ctoc = 0f;
            float multiplier = 0f;
            float smallNumber = 0f;
            int lda = a.LeadingDimension;
            info = 0;
            // Maps the storage letter to a code. 0 is full, 1 lower, 2 upper, 3 upper Hessenberg,
            // and 4 to 6 are band layouts. Any other letter, lowercase ones included, gives -1 and
            // is rejected below.
            if (type == 'G') {
                matrixType = 0;
            }
            else if (type == 'L') {
                matrixType = 1;
            }
            else if (type == 'U') {
                matrixType = 2;
            }
            else if (type == 'H') {
                matrixType = 3;
            }
            else if (type == 'B') {
                matrixType = 4;
            }
            else if (type == 'Q') {
                matrixType = 5;
            }
            else if (type == 'Z') {
                matrixType = 6;
            }
            else {
                matrixType = -1;
            }
            // The checks run in this order and only the first failure is recorded. A zero cfrom is
            // rejected outright.
            if (matrixType == -1) {
                info = -1;
            }
            else if (cfrom == 0f || O(cfrom)) {
                info = -4;
            }
            else if (O(cto)) {
                info = -5;
            }
            else if (rows < 0) {
                info = -6;
            }
            else if (columns < 0 || (matrixType == 4 && columns != rows || matrixType == 5 && columns != rows)) {
                info = -7;
            }
            else if (matrixType <= 3 && lda < System.Math.Max(1, rows)) {
                info = -9;
            }
            else if (matrixType >= 4) {
                if (lowerBandwidth < 0 || lowerBandwidth > System.Math.Max(rows - 1, 0)) {
                    info = -2;
                }
                else if (upperBandwidth < 0 || (upperBandwidth > System.Math.Max(columns - 1, 0) || (matrixType == 4 || matrixType == 5) && lowerBandwidth != upperBandwidth)) {
                    info = -3;
                }
                else if (matrixType == 4 && lda < lowerBandwidth + 1 || (matrixType == 5 && lda < upperBandwidth + 1 || matrixType == 6 && lda < 2 * lowerBandwidth + upperBandwidth + 1)) {
                    info = -9;
                }
            }
            if (info != 0) {
                ManagedLapack.ReportError("CLASCL", -info);
                return;
            }
            // An empty matrix is valid and left untouched once the arguments pass.
            if (columns == 0 || rows == 0) {
                return;
            }
            smallNumber = O('S');
            // bigNumber is the reciprocal of smallNumber, so a step up by bigNumber exactly undoes
            // a step down by smallNumber.
            bigNumber = 1f / smallNumber;
            cfromc = cfrom;
            ctoc = cto;
            // Each pass multiplies the whole stored region by `multiplier`. The multipliers
            // applied so far, times the remaining ctoc/cfromc, always equal cto/cfrom, and the
            // loop stops once the remaining ratio is applied directly.
            do {
                cfrom1 = cfromc * smallNumber;
                // If multiplying by smallNumber leaves cfromc unchanged, further steps cannot
                // shrink it, so the ratio is applied at once.
                if (cfrom1 == cfromc) {
                    multiplier = ctoc / cfromc;
                    done = true;
                    cto1 = ctoc;
                }
                else {
                    cto1 = ctoc / bigNumber;
                    // When cto is 0, ctoc/bigNumber equals ctoc, and the matrix is multiplied by
                    // ctoc itself, which is zero in that case.
                    if (cto1 == ctoc) {
                        multiplier = ctoc;
                        done = true;
                        cfromc = 1f;
                    }
                    else if (System.Math.Abs(cfrom1) > System.Math.Abs(ctoc) && ctoc != 0f) {
                        multiplier = smallNumber;
                        done = false;
                        cfromc = cfrom1;
                    }
                    else if (System.Math.Abs(cto1) > System.Math.Abs(cfromc)) {
                        multiplier = bigNumber;
                        done = false;
                        ctoc = cto1;
                    }
                    else {
                        multiplier = ctoc / cfromc;
                        done = true;
                    }
                }
                if (matrixType == 0) {
                    j = 0;
                    for (; j < columns; j++) {
                        Array1D<Complex<float>> column = a.Column(j);
                        ETB.O(rows, new Complex<float>(multiplier), column);
                    }
                }
                else if (matrixType == 1) {
                    j = 0;
                    for (; j < columns; j++) {
                        Array1D<Complex<float>> column = a.Column(j);
                        ETB.O(rows - j, new Complex<float>(multiplier), column.From(j));
                    }
                }
                else if (matrixType == 2) {
                    j = 0;
                    for (; j < columns; j++) {
                        Array1D<Complex<float>> column = a.Column(j);
                        ETB.O(System.Math.Min(j + 1, rows), new Complex<float>(multiplier), column);
                    }
                }
                else if (matrixType == 3) {
                    j = 0;
                    for (; j < columns; j++) {
                        Array1D<Complex<float>> column = a.Column(j);
                        ETB.O(System.Math.Min(j + 2, rows), new Complex<float>(multiplier), column);
                    }
                }
                else if (matrixType == 4) {
                    k3 = lowerBandwidth + 1;
                    k4 = columns + 1;
                    j = 0;
                    for (; j < columns; j++) {
                        Array1D<Complex<float>> column = a.Column(j);
                        ETB.O(System.Math.Min(k3, k4 - j - 1), new Complex<float>(multiplier), column);
                    }
                }
                else if (matrixType == 5) {
                    k1 = upperBandwidth + 2;
                    k3 = upperBandwidth + 1;
                    j = 0;
                    for (; j < columns; j++) {
                        Array1D<Complex<float>> column = a.Column(j);
                        ETB.O(k3 - System.Math.Max(k1 - j - 1, 1) + 1, new Complex<float>(multiplier), column.From(System.Math.Max(k1 - j - 1, 1) - 1));
                    }
                }
                else if (matrixType == 6) {
                    k1 = lowerBandwidth + upperBandwidth + 2;
                    k2 = lowerBandwidth + 1;
                    k3 = 2 * lowerBandwidth + upperBandwidth + 1;
                    k4 = lowerBandwidth + upperBandwidth + rows + 1;
                    j = 0;
                    for (; j < columns; j++) {
                        Array1D<Complex<float>> column = a.Column(j);
                        ETB.O(System.Math.Min(k3, k4 - j - 1) - System.Math.Max(k1 - j - 1, k2) + 1, new Complex<float>(multiplier), column.From(System.Math.Max(k1 - j - 1, k2) - 1));
                    }
                }
            }
            while (!done);
        }
        /// <summary>
        /// Adds |Re|² and |Im|² of `count` strided entries into a running total kept as
        /// scale²·sumOfSquares. When an entry exceeds scale, the sum is rescaled to that entry and
        /// 1 is added, so no raw square is ever formed.
        /// </summary>
        public static void SumOfSquares(int count, ArraySlice<Complex<float>> x, ref float scale, ref float sumOfSquares) {
            int index = 0;
            float temp = 0f;
            Array1D<Complex<float>> values = x.AsArray1D();
            int stride = x.Stride;
            if (count > 0) {
                index = 0;
                // The end test follows the sign of the stride. With a negative stride, index
                // counts down to (count-1)·stride, and a zero stride would never end.
                while (stride > 0 ? index <= (count - 1) * stride : index >= (count - 1) * stride) {
                    temp = System.Math.Abs(values[index].Re);
                    if (temp > 0f || O(temp)) {
                        // The real and imaginary parts pass through separate, identical-looking
                        // updates, and each of them can raise scale.
                        if (scale < temp) {
                            sumOfSquares = sumOfSquares * (float)Elementary.Pow((double)(scale / temp), 2) + 1f;
                            scale = temp;
                        }
                        else {
                            sumOfSquares += (float)Elementary.Pow((double)(temp / scale), 2);
                        }
                    }
                    temp = System.Math.Abs(values[index].Im);
                    if (temp > 0f || O(temp)) {
                        if (scale < temp || O(temp)) {
                            sumOfSquares = sumOfSquares * (float)Elementary.Pow((double)(scale / temp), 2) + 1f;
                            scale = temp;
                        }
                        else {
                            sumOfSquares += (float)Elementary.Pow((double)(temp / scale), 2);
                        }
                    }
                    index += stride;
                }
            }
        }
        /// <summary>
        /// Returns the chosen norm of the rows×columns matrix `a`. It returns 0 when either
        /// dimension is 0. Only the infinity norm uses `work`, which needs at least `rows` entries.
        /// </summary>
        public static float GeneralNorm(MatrixNorm norm, int rows, int columns, Array2D<Complex<float>> a, Array1D<float> work) {
            int i = 0;
            int j = 0;
            float scale = 0f;
            float sum = 0f;
            float value = 0f;
            float temp = 0f;
            if (System.Math.Min(rows, columns) == 0) {
                value = 0f;
            }
            else if (norm == MatrixNorm.Maximum) {
                value = 0f;
                j = 0;
                for (; j < columns; j++) {
                    Array1D<Complex<float>> column = a.Column(j);
                    i = 0;
                    for (; i < rows; i++) {
                        temp = Complex<float>.Abs(column[i]);
                        if (value < temp || O(temp)) {
                            value = temp;
                        }
                    }
                }
            }
            else if (norm == MatrixNorm.OneNorm) {
                value = 0f;
                j = 0;
                for (; j < columns; j++) {
                    Array1D<Complex<float>> column = a.Column(j);
                    sum = 0f;
                    i = 0;
                    for (; i < rows; i++) {
                        sum += Complex<float>.Abs(column[i]);
                    }
                    if (value < sum || O(sum)) {
                        value = sum;
                    }
                }
            }
            else if (norm == MatrixNorm.InfinityNorm) {
                ETB.O<float>(rows, 0f, work);
                i = rows;
                j = 0;
                for (; j < columns; j++) {
                    Array1D<Complex<float>> column = a.Column(j);
                    i = 0;
                    for (; i < rows; i++) {
                        work[i] += Complex<float>.Abs(column[i]);
                    }
                }
                value = 0f;
                i = 0;
                for (; i < rows; i++) {
                    temp = work[i];
                    if (value < temp || O(temp)) {
                        value = temp;
                    }
                }
            }
            else if (norm == MatrixNorm.FrobeniusNorm) {
                scale = 0f;
                sum = 1f;
                j = 0;
                for (; j < columns; j++) {
                    SumOfSquares(rows, (ArraySlice<Complex<float>>)a.Column(j), ref scale, ref sum);
                }
                value = scale * (float)System.Math.Sqrt(sum);
            }
            return value;
        }
        /// <summary>
        /// Norm of a Hermitian matrix from only the `triangle` half of `a`. Only the real part of
        /// each diagonal entry is read. `work` needs `order` entries for the one and infinity
        /// norms.
        /// </summary>
        public static float HermitianNorm(MatrixNorm norm, MatrixTriangle triangle, int order, Array2D<Complex<float>> a, Array1D<float> work) {
            int i = 0;
            int j = 0;
            float absValue = 0f;
            float scale = 0f;
            float sum = 0f;
            float value = 0f;
            if (order == 0) {
                value = 0f;
            }
            else if (norm == MatrixNorm.Maximum) {
                value = 0f;
                if (triangle == MatrixTriangle.Upper) {
                    j = 0;
                    for (; j < order; j++) {
                        Array1D<Complex<float>> column = a.Column(j);
                        i = 0;
                        for (; i < j; i++) {
                            sum = Complex<float>.Abs(column[i]);
                            if (value < sum || O(sum)) {
                                value = sum;
                            }
                        }
                        sum = System.Math.Abs(a[j, j].Re);
                        if (value < sum || O(sum)) {
                            value = sum;
                        }
                    }
                }
                else {
                    j = 0;
                    for (; j < order; j++) {
                        Array1D<Complex<float>> column = a.Column(j);
                        sum = System.Math.Abs(a[j, j].Re);
                        if (value < sum || O(sum)) {
                            value = sum;
                        }
                        i = j + 1;
                        for (; i < order; i++) {
                            sum = Complex<float>.Abs(column[i]);
                            if (value < sum || O(sum)) {
                                value = sum;
                            }
                        }
                    }
                }
            }
            else if (norm == MatrixNorm.InfinityNorm || norm == MatrixNorm.OneNorm) {
                value = 0f;
                // Upper case: work[j] is assigned at column j before any later column adds to it,
                // so work needs no clearing. It adds row i's off-diagonal terms from columns to
                // the right.
                if (triangle == MatrixTriangle.Upper) {
                    j = 0;
                    for (; j < order; j++) {
                        Array1D<Complex<float>> column = a.Column(j);
                        sum = 0f;
                        i = 0;
                        for (; i < j; i++) {
                            absValue = Complex<float>.Abs(column[i]);
                            sum += absValue;
                            work[i] += absValue;
                        }
                        work[j] = sum + System.Math.Abs(a[j, j].Re);
                    }
                    i = 0;
                    for (; i < order; i++) {
                        sum = work[i];
                        if (value < sum || O(sum)) {
                            value = sum;
                        }
                    }
                }
                else {
                    ETB.O<float>(order, 0f, work);
                    i = order;
                    j = 0;
                    for (; j < order; j++) {
                        Array1D<Complex<float>> column = a.Column(j);
                        sum = work[j] + System.Math.Abs(a[j, j].Re);
                        i = j + 1;
                        for (; i < order; i++) {
                            absValue = Complex<float>.Abs(column[i]);
                            sum += absValue;
                            work[i] += absValue;
                        }
                        if (value < sum || O(sum)) {
                            value = sum;
                        }
                    }
                }
            }
            else if (norm == MatrixNorm.FrobeniusNorm) {
                scale = 0f;
                sum = 1f;
                if (triangle == MatrixTriangle.Upper) {
                    j = 1;
                    for (; j < order; j++) {
                        SumOfSquares(j, (ArraySlice<Complex<float>>)a.Column(j), ref scale, ref sum);
                    }
                }
                else {
                    j = 0;
                    for (; j <= order - 2; j++) {
                        SumOfSquares(order - j - 1, (ArraySlice<Complex<float>>)a.ColumnFrom(j + 1, j), ref scale, ref sum);
                    }
                }
                // Doubling sum doubles scale²·sum, which counts the mirrored triangle. A 2×2
                // matrix with 3+4i above a zero diagonal gives 4·√3.125=√50.
                sum = 2f * sum;
                i = 0;
                for (; i < order; i++) {
                    // Zero diagonal entries are skipped. The others join the same scaled sum using
                    // their real parts only.
                    if (a[i, i].Re != 0f) {
                        absValue = System.Math.Abs(a[i, i].Re);
                        if (scale < absValue) {
                            sum = 1f + sum * (float)Elementary.Pow((double)(scale / absValue), 2);
                            scale = absValue;
                        }
                        else {
                            sum += (float)Elementary.Pow((double)(absValue / scale), 2);
                        }
                    }
                }
                value = scale * (float)System.Math.Sqrt(sum);
            }
            return value;
        }
        /// <summary>
        /// Processes `count` columns of Hermitian `matrix`. For each column it writes an
        /// off-diagonal value, a tau entry and a column of the order×count `work`. Each column is
        /// first updated with the earlier columns' matrix and work entries, so the columns must be
        /// handled in the loop order shown.
        /// </summary>
        public static void ReduceToTridiagonal(MatrixTriangle triangle, int order, int count, Array2D<Complex<float>> matrix, Array1D<float> offDiagonal, Array1D<Complex<float>> tau, Array2D<Complex<float>> work) {
            LinearAlgebraOperations<float> operations = CoreImplementations<float>.LinearAlgebra;
            Complex<float> zero = Complex<float>.Zero;
            Complex<float> one = Complex<float>.One;
            Complex<float> half = new Complex<float>(0.5f, 0f);
            int i = 0;
            int iw = 0;
            Complex<float> alpha = Complex<float>.Zero;
            // A non-positive order does nothing.
            if (order <= 0) {
                return;
            }
            // Upper case: the last `count` columns are handled from order-1 downwards.
            if (triangle == MatrixTriangle.Upper) {
                i = order - 1;
                for (; i >= order - count; i--) {
                    // iw is the work column for column i. With order=6 and count=2, column 5 uses
                    // work column 1 and column 4 uses work column 0.
                    iw = i - order + count;
                    // The last column has no earlier columns to apply. Later columns get
                    // matrix[0..i, i] reduced by the two products with the columns to the right
                    // and the matching work columns.
                    if (i + 1 < order) {
                        // The diagonal is reset to its real part both before and after the update,
                        // so only a real value is kept there.
                        matrix[i, i] = new Complex<float>((float)matrix[i, i].Re);
                        // Each product is bracketed by a pair of identical gf calls on the same
                        // row.
                        gf(order - i - 1, work.RowFrom(i, iw + 1));
                        operations.MultiplyAndAddInPlace(TransposeOperation.None, i + 1, order - i - 1, -one, matrix.From(0, i + 1), work.RowFrom(i, iw + 1), one, (ArraySlice<Complex<float>>)matrix.Column(i));
                        gf(order - i - 1, work.RowFrom(i, iw + 1));
                        gf(order - i - 1, matrix.RowFrom(i, i + 1));
                        operations.MultiplyAndAddInPlace(TransposeOperation.None, i + 1, order - i - 1, -one, work.From(0, iw + 1), matrix.RowFrom(i, i + 1), one, (ArraySlice<Complex<float>>)matrix.Column(i));
                        gf(order - i - 1, matrix.RowFrom(i, i + 1));
                        matrix[i, i] = new Complex<float>((float)matrix[i, i].Re);
                    }
                    // Column 0 has nothing above it, so it gets no tau entry.
                    if (i + 1 > 1) {
                        // Z is given alpha=matrix[i-1,i] and the i entries above the diagonal, and
                        // writes tau[i-1]. The real part of the returned alpha becomes
                        // offDiagonal[i-1].
                        alpha = matrix[i - 1, i];
                        Z(i, ref alpha, (ArraySlice<Complex<float>>)matrix.Column(i), out tau.Values[tau.GetIndex(i - 1)]);
                        offDiagonal[i - 1] = alpha.Re;
                        // With a 1 stored at matrix[i-1,i], column i above the diagonal serves as
                        // vector v in the products below.
                        matrix[i - 1, i] = one;
                        // The work column becomes the upper-stored block times v. When columns to
                        // the right exist, their contributions are then removed through the two
                        // product pairs.
                        operations.HermitianMultiplyAndAddInPlace(MatrixTriangle.Upper, i, one, matrix, (ArraySlice<Complex<float>>)matrix.Column(i), zero, (ArraySlice<Complex<float>>)work.Column(iw));
                        if (i + 1 < order) {
                            operations.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, i, order - i - 1, one, work.From(0, iw + 1), (ArraySlice<Complex<float>>)matrix.Column(i), zero, (ArraySlice<Complex<float>>)work.ColumnFrom(i + 1, iw));
                            operations.MultiplyAndAddInPlace(TransposeOperation.None, i, order - i - 1, -one, matrix.From(0, i + 1), (ArraySlice<Complex<float>>)work.ColumnFrom(i + 1, iw), one, (ArraySlice<Complex<float>>)work.Column(iw));
                            operations.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, i, order - i - 1, one, matrix.From(0, i + 1), (ArraySlice<Complex<float>>)matrix.Column(i), zero, (ArraySlice<Complex<float>>)work.ColumnFrom(i + 1, iw));
                            operations.MultiplyAndAddInPlace(TransposeOperation.None, i, order - i - 1, -one, work.From(0, iw + 1), (ArraySlice<Complex<float>>)work.ColumnFrom(i + 1, iw), one, (ArraySlice<Complex<float>>)work.Column(iw));
                        }
                        // Scales the work column by tau, then adds -½·tau·(w^H v)·v to it.
                        operations.MultiplyInPlace(i, tau[i - 1], (ArraySlice<Complex<float>>)work.Column(iw));
                        alpha = -(half * tau[i - 1] * operations.ConjugateDotProduct(i, (ArraySlice<Complex<float>>)work.Column(iw), (ArraySlice<Complex<float>>)matrix.Column(i)));
                        operations.MultiplyAndAddInPlace(i, alpha, (ArraySlice<Complex<float>>)matrix.Column(i), (ArraySlice<Complex<float>>)work.Column(iw));
                    }
                }
                return;
            }
            // Lower case: the first `count` columns are handled in increasing order, and work row
            // i and work column i belong to matrix column i.
            i = 0;
            for (; i < count; i++) {
                matrix[i, i] = new Complex<float>((float)matrix[i, i].Re);
                gf(i, work.Row(i));
                operations.MultiplyAndAddInPlace(TransposeOperation.None, order - i, i, -one, matrix.From(i, 0), work.Row(i), one, (ArraySlice<Complex<float>>)matrix.ColumnFrom(i, i));
                gf(i, work.Row(i));
                gf(i, matrix.Row(i));
                operations.MultiplyAndAddInPlace(TransposeOperation.None, order - i, i, -one, work.From(i, 0), matrix.Row(i), one, (ArraySlice<Complex<float>>)matrix.ColumnFrom(i, i));
                gf(i, matrix.Row(i));
                matrix[i, i] = new Complex<float>((float)matrix[i, i].Re);
                if (i + 1 < order) {
                    alpha = matrix[i + 1, i];
                    // Z receives the entries below matrix[i+1,i]. These start at row
                    // min(i+3,order)-1, so with order=5 column 0 starts at row 2 and column 3
                    // starts at row 4 with a single entry.
                    Z(order - i - 1, ref alpha, (ArraySlice<Complex<float>>)matrix.ColumnFrom(System.Math.Min(i + 3, order) - 1, i), out tau.Values[tau.GetIndex(i)]);
                    offDiagonal[i] = alpha.Re;
                    matrix[i + 1, i] = one;
                    // Builds the work column as the trailing block times v, removes the earlier
                    // columns' terms, scales it by tau and adds -½·tau·(w^H v)·v, mirroring the
                    // upper case.
                    operations.HermitianMultiplyAndAddInPlace(MatrixTriangle.Lower, order - i - 1, one, matrix.From(i + 1, i + 1), (ArraySlice<Complex<float>>)matrix.ColumnFrom(i + 1, i), zero, (ArraySlice<Complex<float>>)work.ColumnFrom(i + 1, i));
                    operations.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, order - i - 1, i, one, work.From(i + 1, 0), (ArraySlice<Complex<float>>)matrix.ColumnFrom(i + 1, i), zero, (ArraySlice<Complex<float>>)work.Column(i));
                    operations.MultiplyAndAddInPlace(TransposeOperation.None, order - i - 1, i, -one, matrix.From(i + 1, 0), (ArraySlice<Complex<float>>)work.Column(i), one, (ArraySlice<Complex<float>>)work.ColumnFrom(i + 1, i));
                    operations.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, order - i - 1, i, one, matrix.From(i + 1, 0), (ArraySlice<Complex<float>>)matrix.ColumnFrom(i + 1, i), zero, (ArraySlice<Complex<float>>)work.Column(i));
                    operations.MultiplyAndAddInPlace(TransposeOperation.None, order - i - 1, i, -one, work.From(i + 1, 0), (ArraySlice<Complex<float>>)work.Column(i), one, (ArraySlice<Complex<float>>)work.ColumnFrom(i + 1, i));
                    operations.MultiplyInPlace(order - i - 1, tau[i], (ArraySlice<Complex<float>>)work.ColumnFrom(i + 1, i));
                    alpha = -(half * tau[i] * operations.ConjugateDotProduct(order - i - 1, (ArraySlice<Complex<float>>)work.ColumnFrom(i + 1, i), (ArraySlice<Complex<float>>)matrix.ColumnFrom(i + 1, i)));
                    operations.MultiplyAndAddInPlace(order - i - 1, alpha, (ArraySlice<Complex<float>>)matrix.ColumnFrom(i + 1, i), (ArraySlice<Complex<float>>)work.ColumnFrom(i + 1, i));
                }
            }
        }
        /// <summary>
        /// Sets c = a·b for complex a of size rows×columns and real b of size columns×columns.
        /// `work` must hold 2·rows·columns floats, with the first half used for input parts and the
        /// second half for results.
        /// </summary>
        public static void MultiplyComplexByReal(int rows, int columns, Array2D<Complex<float>> a, Array2D<float> b, Array2D<Complex<float>> c, Array1D<float> work) {
            LinearAlgebraOperations<float> operations = CoreImplementations<float>.LinearAlgebra;
            int i = 0;
            int j = 0;
            int offset = 0;
            // An empty shape writes nothing to c.
            if (rows == 0 || columns == 0) {
                return;
            }
            // Packs the real parts column by column. With rows=2, entry (1,2) lands at
            // work[2·2+1]=work[5].
            j = 0;
            for (; j < columns; j++) {
                Array1D<Complex<float>> column = a.Column(j);
                i = 0;
                for (; i < rows; i++) {
                    work[j * rows + i] = column[i].Re;
                }
            }
            offset = rows * columns;
            // This is a real product of the packed part and b, with its result stored at `offset`.
            // Its leading dimension is `rows`.
            operations.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, rows, columns, columns, 1f, work.AsArray2DFrom(0, rows), b, 0f, work.AsArray2DFrom(offset, rows));
            j = 0;
            for (; j < columns; j++) {
                Array1D<Complex<float>> column = c.Column(j);
                i = 0;
                for (; i < rows; i++) {
                    // c's real parts are written first as values with no imaginary part.
                    column[i] = new Complex<float>((float)work[offset + j * rows + i]);
                }
            }
            // The same packing and product are repeated for the imaginary parts, reusing both
            // halves of work.
            j = 0;
            for (; j < columns; j++) {
                Array1D<Complex<float>> column = a.Column(j);
                i = 0;
                for (; i < rows; i++) {
                    work[j * rows + i] = column[i].Im;
                }
            }
            operations.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, rows, columns, columns, 1f, work.AsArray2DFrom(0, rows), b, 0f, work.AsArray2DFrom(offset, rows));
            j = 0;
            for (; j < columns; j++) {
                Array1D<Complex<float>> column = c.Column(j);
                i = 0;
                for (; i < rows; i++) {
                    // Each entry keeps the real part stored above and takes its imaginary part
                    // from the second product.
                    column[i] = new Complex<float>((float)column[i].Re, (float)work[offset + j * rows + i]);
                }
            }
        }
    }
}
