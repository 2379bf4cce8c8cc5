/*
 * Holds static numeric routines of the partial class HY that report their results through out
 * parameters and arrays rather than return values, apart from the tridiagonal norm. The first O
 * multiplies a stored matrix of one of seven shapes by toValue/fromValue, in several passes where
 * a single factor is not used. The 2×2 solver O calls Z for every complex division and hands back
 * the scale it applied to the right-hand side. The unblocked O and the blocked V factor columns
 * with pivoting; both read and update the same pivots, tau, partialNorms and exactNorms arrays,
 * which the caller fills beforehand. The tridiagonal norm and the merge of two sorted runs stand
 * alone.
 */
namespace Extreme
{
    using System;
    using System.Linq;
    using Extreme.Mathematics;
    using Extreme.Collections;
    using Extreme.Mathematics.LinearAlgebra;
    using Extreme.Mathematics.LinearAlgebra.Implementation;

    internal partial class HY
    {
        /// <summary>
        /// Multiplies the stored part of matrix by toValue/fromValue. matrixType selects the shape:
        /// G the whole matrix, L the lower triangle, U the upper triangle, H upper Hessenberg, B
        /// and Q a square band matrix kept by its lower or its upper half in bandwidth+1 rows, and
        /// Z a general band kept in 2·lowerBandwidth+upperBandwidth+1 rows. A failed check leaves
        /// the matrix untouched and passes the name DLASCL and the negated info to
        /// ManagedLapack.EG.
        /// </summary>
        public static void O(char matrixType, int lowerBandwidth, int upperBandwidth, double fromValue, double toValue,
            int rowCount, int columnCount, Array2D<double> matrix, out int info)
        {
            info = 0;
            bool done = false;
            int typeCode = 0, column = 0, startOffset = 0, minStart = 0, endOffset = 0, endLimit = 0;
            double bigNumber = 0, fromScaled = 0, fromCurrent = 0, toScaled = 0, toCurrent = 0, multiplier = 0, smallNumber = 0;
            int leadingDimension = matrix.LeadingDimension;
            if (matrixType == 'G')
            {
                typeCode = 0;
            }
            else if (matrixType == 'L')
            {
                typeCode = 1;
            }
            else if (matrixType == 'U')
            {
                typeCode = 2;
            }
            else if (matrixType == 'H')
            {
                typeCode = 3;
            }
            else if (matrixType == 'B')
            {
                typeCode = 4;
            }
            else if (matrixType == 'Q')
            {
                typeCode = 5;
            }
            else if (matrixType == 'Z')
            {
                typeCode = 6;
            }
            else
            {
                typeCode = -1;
            }
            // Checks run in this order and only the first failure is kept. B and Q need a square
            // matrix with equal bandwidths. The leading dimension must cover rowCount rows for the
            // dense shapes and the band rows for B, Q and Z. A fromValue of zero, or one for which
            // O returns true, gives -4.
            if (typeCode == -1)
            {
                info = -1;
            }
            else if (fromValue == 0 || O(fromValue))
            {
                info = -4;
            }
            else if (O(toValue))
            {
                info = -5;
            }
            else if (rowCount < 0)
            {
                info = -6;
            }
            else if (columnCount < 0 || (typeCode == 4 && columnCount != rowCount) ||
                (typeCode == 5 && columnCount != rowCount))
            {
                info = -7;
            }
            else
            {
                if (typeCode <= 3)
                {
                    if (leadingDimension < Math.Max(1, rowCount))
                    {
                        info = -9;
                    }
                }
                if (typeCode >= 4)
                {
                    if (lowerBandwidth < 0 || lowerBandwidth > Math.Max(rowCount - 1, 0))
                    {
                        info = -2;
                    }
                    else if (upperBandwidth < 0 || upperBandwidth > Math.Max(columnCount - 1, 0) || (typeCode == 4 ||
                        typeCode == 5) && lowerBandwidth != upperBandwidth)
                    {
                        info = -3;
                    }
                    else if (typeCode == 4 && leadingDimension < lowerBandwidth + 1 || (typeCode == 5 && leadingDimension < upperBandwidth + 1)
                        || typeCode == 6 && leadingDimension < 2 * lowerBandwidth + upperBandwidth + 1)
                    {
                        info = -9;
                    }
                }
            }
            if (info != 0)
            {
                ManagedLapack.EG("DLASCL", -info);
                return;
            }
            // An empty matrix returns only after validation, so bad arguments are still reported
            // for it.
            if (columnCount == 0 || rowCount == 0)
            {
                return;
            }
            // bigNumber is the reciprocal of smallNumber. Each pass multiplies by smallNumber, by
            // bigNumber, or by what is left of the ratio, so no single multiply uses a factor
            // beyond those.
            smallNumber = O('S');
            bigNumber = 1 / smallNumber;
            fromCurrent = fromValue;
            toCurrent = toValue;
            // Each pass compares the remaining numerator toCurrent with the remaining denominator
            // fromCurrent. If |fromCurrent·smallNumber| still exceeds a nonzero |toCurrent|, the
            // pass multiplies by smallNumber and the denominator absorbs it. If
            // |toCurrent/bigNumber| exceeds |fromCurrent|, the pass multiplies by bigNumber and
            // the numerator absorbs it. Otherwise the plain quotient ends the loop. A toValue of 0
            // always finishes in one pass with multiplier 0, through the first or the second
            // branch.
            do
            {
                fromScaled = fromCurrent * smallNumber;
                if (fromScaled == fromCurrent)
                {
                    multiplier = toCurrent / fromCurrent;
                    done = true;
                    toScaled = toCurrent;
                }
                else
                {
                    toScaled = toCurrent / bigNumber;
                    if (toScaled == toCurrent)
                    {
                        multiplier = toCurrent;
                        done = true;
                        fromCurrent = 1;
                    }
                    else if (Math.Abs(fromScaled) > Math.Abs(toCurrent) && toCurrent != 0)
                    {
                        multiplier = smallNumber;
                        done = false;
                        fromCurrent = fromScaled;
                    }
                    else if (Math.Abs(toScaled) > Math.Abs(fromCurrent))
                    {
                        multiplier = bigNumber;
                        done = false;
                        toCurrent = toScaled;
                    }
                    else
                    {
                        multiplier = toCurrent / fromCurrent;
                        done = true;
                    }
                }
                // Every pass hands the same multiplier to JX.O together with the entries of each
                // column that belong to the shape. Here that is all rowCount entries.
                if (typeCode == 0)
                {
                    for (column = 0; column <= columnCount - 1; column++)
                    {
                        Array1D<double> values = matrix.Column(column);
                        JX.O(rowCount, multiplier, values);
                    }
                }
                else if (typeCode == 1)
                {
                    // Lower triangle: column j from row j down, rowCount−j entries. With 4 rows,
                    // column 1 covers rows 1..3.
                    for (column = 0; column <= columnCount - 1; column++)
                    {
                        Array1D<double> values = matrix.Column(column);
                        JX.O(rowCount - column, multiplier, values.From(column));
                    }
                }
                else if (typeCode == 2)
                {
                    // Upper triangle: rows 0..min(j, rowCount−1). In a 5-row matrix, column 2
                    // covers rows 0..2.
                    for (column = 0; column <= columnCount - 1; column++)
                    {
                        Array1D<double> values = matrix.Column(column);
                        JX.O(Math.Min(column + 1, rowCount), multiplier, values);
                    }
                }
                else if (typeCode == 3)
                {
                    // Hessenberg keeps one row below the diagonal: min(j+2, rowCount) entries, so
                    // column 0 covers rows 0 and 1.
                    for (column = 0; column <= columnCount - 1; column++)
                    {
                        Array1D<double> values = matrix.Column(column);
                        JX.O(Math.Min(column + 2, rowCount), multiplier, values);
                    }
                }
                else if (typeCode == 4)
                {
                    // The diagonal sits in storage row 0 with lowerBandwidth rows beneath it. The
                    // count min(lowerBandwidth+1, columnCount−j) trims the last columns: bandwidth
                    // 2 and 4 columns give 3, 3, 2 and 1 entries.
                    endOffset = lowerBandwidth + 1;
                    endLimit = columnCount + 1;

                    for (column = 0; column <= columnCount - 1; column++)
                    {
                        Array1D<double> values = matrix.Column(column);
                        JX.O(Math.Min(endOffset, endLimit - column - 1), multiplier, values);
                    }
                }
                else if (typeCode == 5)
                {
                    // The diagonal sits in storage row upperBandwidth. Column j starts at the
                    // 1-based row max(upperBandwidth+1−j, 1). With upperBandwidth 2, columns 0, 1
                    // and 2 start at storage rows 2, 1 and 0 and cover 1, 2 and 3 entries.
                    startOffset = upperBandwidth + 2;
                    endOffset = upperBandwidth + 1;

                    for (column = 0; column <= columnCount - 1; column++)
                    {
                        Array1D<double> values = matrix.Column(column);
                        JX.O(endOffset - Math.Max(startOffset - column - 1, 1) + 1, multiplier,
                            values.From(Math.Max(startOffset - column - 1, 1) - 1));
                    }
                }
                else if (typeCode == 6)
                {
                    // Storage rows 0..lowerBandwidth−1 are skipped through minStart. In 1-based
                    // terms column j runs from max(lowerBandwidth+upperBandwidth+1−j,
                    // lowerBandwidth+1) to min(2·lowerBandwidth+upperBandwidth+1,
                    // lowerBandwidth+upperBandwidth+rowCount−j). With both bandwidths 1 and 3
                    // rows, columns 0, 1 and 2 cover 0-based storage rows 2..3, 1..3 and 1..2.
                    startOffset = lowerBandwidth + upperBandwidth + 2;
                    minStart = lowerBandwidth + 1;
                    endOffset = 2 * lowerBandwidth + upperBandwidth + 1;
                    endLimit = lowerBandwidth + upperBandwidth + rowCount + 1;

                    for (column = 0; column <= columnCount - 1; column++)
                    {
                        Array1D<double> values = matrix.Column(column);
                        JX.O(Math.Min(endOffset, endLimit - column - 1) - Math.Max(startOffset - column - 1, minStart) + 1,
                            multiplier, values.From(Math.Max(startOffset - column - 1, minStart) - 1));
                    }
                }
            }
            while (!done);
        }

        /// <summary>
        /// Divides (numeratorReal + i·numeratorImaginary) by (denominatorReal +
        /// i·denominatorImaginary) without forming the squared magnitude of the divisor. It divides
        /// through by the larger divisor part, so ratio never exceeds 1 in magnitude, and ties take
        /// the second branch. Example: (1+2i)/(3+4i) takes the second branch with ratio 0.75 and
        /// denominator 6.25, giving 0.44 + 0.08i.
        /// </summary>
        public static void Z(double numeratorReal, double numeratorImaginary, double denominatorReal,
            double denominatorImaginary, out double real, out double imaginary)
        {
            real = 0d;
            imaginary = 0d;
            double ratio = 0, denominator = 0;

            if (Math.Abs(denominatorImaginary) < Math.Abs(denominatorReal))
            {
                ratio = denominatorImaginary / denominatorReal;
                denominator = denominatorReal + denominatorImaginary * ratio;
                real = (numeratorReal + numeratorImaginary * ratio) / denominator;
                imaginary = (numeratorImaginary - numeratorReal * ratio) / denominator;
                return;
            }

            ratio = denominatorReal / denominatorImaginary;
            denominator = denominatorImaginary + denominatorReal * ratio;
            real = (numeratorImaginary + numeratorReal * ratio) / denominator;
            imaginary = (-numeratorReal + numeratorImaginary * ratio) / denominator;
        }

        /// <summary>
        /// Solves (scaleFactor·A − (shiftReal + i·shiftImaginary)·diag(diagonal1, diagonal2))·X =
        /// scale·B for a 1×1 or 2×2 A, using Aᵀ when transpose is set. With componentCount 1, B and
        /// X are real in column 0; with 2, column 1 holds the imaginary parts. norm returns the
        /// largest magnitude in X, with |re|+|im| in the complex case. info becomes 1 whenever a
        /// pivot below smallestPivot had to be replaced by smallestPivot.
        /// </summary>
        public static void O(bool transpose, int systemSize, int componentCount, double minPivot, double scaleFactor,
            Array2D<double> a, double diagonal1, double diagonal2, Array2D<double> b,
            double shiftReal, double shiftImaginary, Array2D<double> x, out double scale,
            out double norm, out int info)
        {
            scale = 0d;
            norm = 0d;
            info = 0;
            int pivotIndex = 0;
            int index = 0;
            double bBound = 0d;
            double bImag1 = 0d;
            double bImag2 = 0d;
            double bigNumber = 0d;
            double bNorm = 0d;
            double bReal1 = 0d;
            double bReal2 = 0d;
            double cImag21 = 0d;
            double cImag22 = 0d;
            double cMax = 0d;
            double cNorm = 0d;
            double cReal21 = 0d;
            double cReal22 = 0d;
            double cShiftImag = 0d;
            double cShiftReal = 0d;
            double lImag21 = 0d;
            double lReal21 = 0d;
            double smallestPivot = 0d;
            double smallNumber = 0d;
            double temp = 0d;
            double u22Abs = 0d;
            double uImag11 = 0d;
            double uImag11Reciprocal = 0d;
            double uImag12 = 0d;
            double uImag12Scaled = 0d;
            double uImag22 = 0d;
            double uReal11 = 0d;
            double uReal11Reciprocal = 0d;
            double uReal12 = 0d;
            double uReal12Scaled = 0d;
            double uReal22 = 0d;
            double xImag1 = 0d;
            double xImag2 = 0d;
            double xReal1 = 0d;
            double xReal2 = 0d;
            Array1D<bool> swapRows = new Array1D<bool>(4);
            Array1D<bool> swapSolution = new Array1D<bool>(4);
            Array2D<int> pivotTable = new Array2D<int>(4,4);
            Array2D<double> ciMatrix = new Array2D<double>(2,2);
            Array1D<double> ciValues = ciMatrix.AsArray1D();
            Array2D<double> crMatrix = new Array2D<double>(2,2);
            Array1D<double> crValues = crMatrix.AsArray1D();
            // crValues and ciValues list the 2×2 entries column by column, so indices 0..3 are
            // (0,0), (1,0), (0,1), (1,1). That is why swapRows marks pivots in the second row and
            // swapSolution marks pivots in the second column. pivotTable gives, as 1-based
            // positions, the other three entries that belong to each pivot.
            swapSolution.Initialize(new bool[]{false,false,true,true});
            swapRows.Initialize(new bool[]{false,true,false,true});
            pivotTable.O(new int[]{1,2,3,4,2,1,4,3,3,
            4,1,2,4,3,2,1});
            // smallestPivot is never below smallNumber, so any pivot that gets replaced is at
            // least smallNumber.
            smallNumber = 2 * O('S');
            bigNumber = 1 / smallNumber;
            smallestPivot = Math.Max(minPivot, smallNumber);
            info = 0;
            scale = 1;
            // For a 1×1 real system, scale drops to 1/|b| only when |c| < 1 and |b| >
            // bigNumber·|c|, which is the case where b/c could leave the range.
            if (systemSize == 1)
            {
                if (componentCount == 1)
                {
                    cShiftReal = scaleFactor * a[0,0] - shiftReal * diagonal1;
                    cNorm = Math.Abs(cShiftReal);
                    if (cNorm < smallestPivot)
                    {
                        cShiftReal = smallestPivot;
                        cNorm = smallestPivot;
                        info = 1;
                    }
                    bNorm = Math.Abs(b[0,0]);
                    if (cNorm < 1 && bNorm > 1 && bNorm > bigNumber * cNorm)
                    {
                        scale = 1 / bNorm;
                    }
                    x[0,0] = b[0,0] * scale / cShiftReal;
                    norm = Math.Abs(x[0,0]);
                    return;
                }
                // In the complex 1×1 case, magnitudes are measured as |re|+|im|. Z writes the
                // quotient straight into x[0,0] and x[0,1] through references.
                cShiftReal = scaleFactor * a[0,0] - shiftReal * diagonal1;
                cShiftImag = -shiftImaginary * diagonal1;
                cNorm = Math.Abs(cShiftReal) + Math.Abs(cShiftImag);
                if (cNorm < smallestPivot)
                {
                    cShiftReal = smallestPivot;
                    cShiftImag = 0;
                    cNorm = smallestPivot;
                    info = 1;
                }
                bNorm = Math.Abs(b[0,0]) + Math.Abs(b[0,1]);
                if (cNorm < 1 && bNorm > 1 && bNorm > bigNumber * cNorm)
                {
                    scale = 1 / bNorm;
                }
                double scaledReal = scale * b[0,0];
                double scaledImaginary = scale * b[0,1];
                double divisorReal = cShiftReal;
                double divisorImaginary = cShiftImag;
                ref double resultReal = ref x.Values[x.GetIndex(0,0)];
                Z(scaledReal, scaledImaginary, divisorReal, divisorImaginary, out resultReal, out x.Values[x.GetIndex(
                    0,1)]);
                norm = Math.Abs(x[0,0]) + Math.Abs(x[0,1]);
                return;
            }
            // This is the real part of the coefficient matrix; transposing swaps only the
            // off-diagonal entries. The imaginary part has diagonal entries only and is built
            // further down for the complex case.
            crMatrix[0,0] = scaleFactor * a[0,0] - shiftReal * diagonal1;
            crMatrix[1,1] = scaleFactor * a[1,1] - shiftReal * diagonal2;
            if (transpose)
            {
                crMatrix[0,1] = scaleFactor * a[1,0];
                crMatrix[1,0] = scaleFactor * a[0,1];
            }
            else
            {
                crMatrix[1,0] = scaleFactor * a[1,0];
                crMatrix[0,1] = scaleFactor * a[0,1];
            }
            // Complete pivoting: the entry of largest magnitude among all four becomes the pivot
            // uReal11.
            if (componentCount == 1)
            {
                cMax = 0;
                pivotIndex = -1;
                index = 0;
                for (; index <= 3; index++) 
                {
                    if (Math.Abs(crValues[index]) > cMax)
                    {
                        cMax = Math.Abs(crValues[index]);
                        pivotIndex = index;
                    }
                }
                // When every entry is below smallestPivot, the matrix is treated as smallestPivot
                // times the identity, so X = B·scale/smallestPivot and info is 1.
                if (cMax < smallestPivot)
                {
                    bNorm = Math.Max(Math.Abs(b[0,0]), Math.Abs(b[1,0]));
                    if (smallestPivot < 1 && bNorm > 1 && bNorm > bigNumber * smallestPivot)
                    {
                        scale = 1 / bNorm;
                    }
                    temp = scale / smallestPivot;
                    x[0,0] = temp * b[0,0];
                    x[1,0] = temp * b[1,0];
                    norm = temp * bNorm;
                    info = 1;
                    return;
                }
                // This is one elimination step. lReal21 is the multiplier for the entry in the
                // pivot's column, and uReal22 is what remains of the opposite entry. For
                // [[1,2],[3,4]] with pivot 4, the entry in its column is 2 and the one in its row
                // is 3, so lReal21 = 0.5 and uReal22 = 1 − 3·0.5 = −0.5.
                uReal11 = crValues[pivotIndex];
                cReal21 = crValues[pivotTable[1,pivotIndex] - 1];
                uReal12 = crValues[pivotTable[2,pivotIndex] - 1];
                cReal22 = crValues[pivotTable[3,pivotIndex] - 1];
                uReal11Reciprocal = 1 / uReal11;
                lReal21 = uReal11Reciprocal * cReal21;
                uReal22 = cReal22 - uReal12 * lReal21;
                if (Math.Abs(uReal22) < smallestPivot)
                {
                    uReal22 = smallestPivot;
                    info = 1;
                }
                // The right-hand side rows follow the pivot's row, which is solved first.
                if (((!swapRows[pivotIndex])))
                {
                    bReal1 = b[0, 0];
                    bReal2 = b[1, 0];
                }
                else
                {
                    bReal1 = b[1, 0];
                    bReal2 = b[0, 0];
                }
                // After the forward step on b, bBound estimates how large the back-substitution
                // results get relative to uReal22. scale is cut to 1/bBound only if bBound > 1,
                // |uReal22| < 1 and bBound ≥ bigNumber·|uReal22|.
                bReal2 = bReal2 - lReal21 * bReal1;
                bBound = Math.Max(Math.Abs(bReal1 * (uReal22 * uReal11Reciprocal)), Math.Abs(bReal2));
                if (bBound > 1)
                {
                    if (Math.Abs(uReal22) < 1)
                    {
                        if (bBound >= bigNumber * Math.Abs(uReal22))
                        {
                            scale = 1 / bBound;
                        }
                    }
                }
                // Back substitution folds scale into b. xReal1 comes from the pivot row through
                // the stored reciprocal.
                xReal2 = bReal2 * scale / uReal22;
                xReal1 = scale * bReal1 * uReal11Reciprocal - xReal2 * (uReal11Reciprocal * uReal12);
                // A pivot in the second column multiplies the second unknown, so the first value
                // solved for is written to x[1].
                if (swapSolution[pivotIndex])
                {
                    x[0,0] = xReal2;
                    x[1,0] = xReal1;
                }
                else
                {
                    x[0,0] = xReal1;
                    x[1,0] = xReal2;
                }
                // If norm·cMax could pass bigNumber, X, norm and scale are all multiplied by
                // cMax/bigNumber, so X still solves the system for the reduced scale.
                norm = Math.Max(Math.Abs(xReal1), Math.Abs(xReal2));
                if (norm > 1 && cMax > 1 && norm > bigNumber / cMax)
                {
                    temp = cMax / bigNumber;
                    x[0,0] = temp * x[0,0];
                    x[1,0] = temp * x[1,0];
                    norm = temp * norm;
                    scale = temp * scale;
                }
                return;
            }
            // Only the diagonal carries an imaginary part, and the pivot search uses |re|+|im| for
            // each entry.
            ciMatrix[0,0] = -shiftImaginary * diagonal1;
            ciMatrix[1,0] = 0;
            ciMatrix[0,1] = 0;
            ciMatrix[1,1] = -shiftImaginary * diagonal2;
            cMax = 0;
            pivotIndex = -1;
            index = 0;
            for (; index <= 3; index++)
            {
                if (Math.Abs(crValues[index]) + Math.Abs(ciValues[index]) > cMax)
                {
                    cMax = Math.Abs(crValues[index]) + Math.Abs(ciValues[index]);
                    pivotIndex = index;
                }
            }
            // With no usable pivot, the whole complex B is divided by smallestPivot, as in the
            // real case.
            if (cMax < smallestPivot)
            {
                bNorm = Math.Max(Math.Abs(b[0,0]) + Math.Abs(b[0,1]), Math.Abs(
                    b[1,0]) + Math.Abs(b[1,1]));
                if (smallestPivot < 1 && bNorm > 1 && bNorm > bigNumber * smallestPivot)
                {
                    scale = 1 / bNorm;
                }
                temp = scale / smallestPivot;
                x[0,0] = temp * b[0,0];
                x[1,0] = temp * b[1,0];
                x[0,1] = temp * b[0,1];
                x[1,1] = temp * b[1,1];
                norm = temp * bNorm;
                info = 1;
                return;
            }
            uReal11 = crValues[pivotIndex];
            uImag11 = ciValues[pivotIndex];
            cReal21 = crValues[pivotTable[1,pivotIndex] - 1];
            cImag21 = ciValues[pivotTable[1,pivotIndex] - 1];
            uReal12 = crValues[pivotTable[2,pivotIndex] - 1];
            uImag12 = ciValues[pivotTable[2,pivotIndex] - 1];
            cReal22 = crValues[pivotTable[3,pivotIndex] - 1];
            cImag22 = ciValues[pivotTable[3,pivotIndex] - 1];
            // A pivot at index 0 or 3 is diagonal and may be complex. The entries in its column
            // and row are then off-diagonal with zero imaginary part, so those terms are left out.
            // The reciprocal divides by the larger part: for 3 + 4i, temp = 0.75,
            // uImag11Reciprocal = −1/(4·1.5625) = −0.16 and uReal11Reciprocal = 0.12, which is (3
            // − 4i)/25.
            if (pivotIndex + 1 == 1 || pivotIndex + 1 == 4)
            {
                if (Math.Abs(uReal11) > Math.Abs(uImag11))
                {
                    temp = uImag11 / uReal11;
                    uReal11Reciprocal = 1 / (uReal11 * (1 + Elementary.Pow(temp, 2)));
                    uImag11Reciprocal = -temp * uReal11Reciprocal;
                }
                else
                {
                    temp = uReal11 / uImag11;
                    uImag11Reciprocal = -1 / (uImag11 * (1 + Elementary.Pow(temp, 2)));
                    uReal11Reciprocal = -temp * uImag11Reciprocal;
                }
                lReal21 = cReal21 * uReal11Reciprocal;
                lImag21 = cReal21 * uImag11Reciprocal;
                uReal12Scaled = uReal12 * uReal11Reciprocal;
                uImag12Scaled = uReal12 * uImag11Reciprocal;
                uReal22 = cReal22 - uReal12 * lReal21;
                uImag22 = cImag22 - uReal12 * lImag21;
            }
            else
            {
                uReal11Reciprocal = 1 / uReal11;
                uImag11Reciprocal = 0;
                lReal21 = cReal21 * uReal11Reciprocal;
                lImag21 = cImag21 * uReal11Reciprocal;
                uReal12Scaled = uReal12 * uReal11Reciprocal;
                uImag12Scaled = uImag12 * uReal11Reciprocal;
                uReal22 = cReal22 - uReal12 * lReal21 + uImag12 * lImag21;
                uImag22 = -uReal12 * lImag21 - uImag12 * lReal21;
            }
            // A u22 smaller than smallestPivot, measured as |re|+|im|, is replaced by the real
            // value smallestPivot.
            u22Abs = Math.Abs(uReal22) + Math.Abs(uImag22);
            if (u22Abs < smallestPivot)
            {
                uReal22 = smallestPivot;
                uImag22 = 0;
                info = 1;
            }
            if (swapRows[pivotIndex])
            {
                bReal2 = b[0, 0];
                bReal1 = b[1, 0];
                bImag2 = b[0, 1];
                bImag1 = b[1, 1];
            }
            else
            {
                bReal1 = b[0, 0];
                bReal2 = b[1, 0];
                bImag1 = b[0, 1];
                bImag2 = b[1, 1];
            }
            // This is b2 − l21·b1 split into real and imaginary parts. Unlike the real branch,
            // scale is applied to b itself before the divisions.
            bReal2 = bReal2 - lReal21 * bReal1 + lImag21 * bImag1;
            bImag2 = bImag2 - lImag21 * bReal1 - lReal21 * bImag1;
            bBound = Math.Max((Math.Abs(bReal1) + Math.Abs(bImag1)) * (u22Abs * (Math.Abs(uReal11Reciprocal) +
                Math.Abs(uImag11Reciprocal))), Math.Abs(bReal2) + Math.Abs(bImag2));
            if (bBound > 1 && u22Abs < 1 && bBound >= bigNumber * u22Abs)
            {
                scale = 1 / bBound;
                bReal1 = scale * bReal1;
                bImag1 = scale * bImag1;
                bReal2 = scale * bReal2;
                bImag2 = scale * bImag2;
            }
            // Z computes x2 = b2/u22. Then x1 = (b1 − u12·x2)/u11, using the reciprocal and the
            // pre-divided u12 written out in real and imaginary parts.
            Z(bReal2, bImag2, uReal22, uImag22, out xReal2, out xImag2);
            xReal1 = uReal11Reciprocal * bReal1 - uImag11Reciprocal * bImag1 - uReal12Scaled * xReal2 + uImag12Scaled * xImag2;
            xImag1 = uImag11Reciprocal * bReal1 + uReal11Reciprocal * bImag1 - uImag12Scaled * xReal2 - uReal12Scaled * xImag2;
            if (swapSolution[pivotIndex])
            {
                x[0,0] = xReal2;
                x[1,0] = xReal1;
                x[0,1] = xImag2;
                x[1,1] = xImag1;
            }
            else
            {
                x[0,0] = xReal1;
                x[1,0] = xReal2;
                x[0,1] = xImag1;
                x[1,1] = xImag2;
            }
            norm = Math.Max(Math.Abs(xReal1) + Math.Abs(xImag1), Math.Abs(xReal2) + Math.Abs(xImag2));
            if (norm > 1 && cMax > 1 && norm > bigNumber / cMax)
            {
                temp = cMax / bigNumber;
                x[0,0] = temp * x[0,0];
                x[1,0] = temp * x[1,0];
                x[0,1] = temp * x[0,1];
                x[1,1] = temp * x[1,1];
                norm = temp * norm;
                scale = temp * scale;
            }
        }

        /// <summary>
        /// Runs one pivoted step per column for count = min(rowCount − offset, columnCount)
        /// columns, working on rows from offset down. For each column, partialNorms holds a running
        /// norm of the part still below the finished rows, and exactNorms holds that norm at its
        /// last full computation. pivots tracks the column order, and each step writes one tau
        /// entry.
        /// </summary>
        public static void O(int rowCount, int columnCount, int offset, Array2D<double> a,
            Array1D<int> pivots, Array1D<double> tau, Array1D<double> partialNorms,
            Array1D<double> exactNorms, Array1D<double> work)
        {
            LinearAlgebraOperations<double> blas = CoreImplementations<double>.FullLinearAlgebra;
            int index = 0;
            int swap = 0;
            int count = 0;
            int column = 0;
            int row = 0;
            int pivot = 0;
            double diagonal = 0d;
            double temp = 0d;
            double temp2 = 0d;
            double tolerance = 0d;
            count = Math.Min(rowCount - offset, columnCount);
            // tolerance is the square root of O('E'). It bounds how far a downdated norm may
            // shrink, relative to its last exact value, before it is recomputed.
            tolerance = Math.Sqrt(O('E'));

            for (index = 0; index <= count - 1; index++)
            {
                row = offset + index;

                // AbsoluteMaxIndex searches the subvector that starts at index, so its result is
                // shifted by index to give a column of a.
                pivot = index + blas.AbsoluteMaxIndex(columnCount - index, partialNorms.From(index));

                // The norms of the column leaving slot index are copied into the pivot slot only,
                // because slot index is never read again once this step is done.
                if (pivot != index)
                {
                    blas.Swap(rowCount, a.Column(pivot), a.Column(index));
                    swap = pivots[pivot];
                    pivots[pivot] = pivots[index];
                    pivots[index] = swap;
                    partialNorms[pivot] = partialNorms[index];
                    exactNorms[pivot] = exactNorms[index];
                }

                // On the last row nothing lies below, so the call gets length 1 and the final row
                // alone.
                if (row + 1 < rowCount)
                {
                    int length = rowCount - row;
                    ref double alpha = ref a.Values[a.GetIndex(row, index)];
                    O(length, ref alpha, a.ColumnFrom(row + 1, index), out tau.Values[tau.GetIndex(index)]);
                }
                else
                {
                    int length = 1;
                    ref double alpha = ref a.Values[a.GetIndex(rowCount - 1, index)];
                    O(length, ref alpha, a.ColumnFrom(rowCount - 1, index), out tau.Values[tau.GetIndex(index)]);
                }

                // a[row, index] is set to 1 for the call and then restored to the value the
                // previous call left there. The call covers rows from row down and the columns to
                // the right of index.
                if (index < columnCount)
                {
                    diagonal = a[row, index];
                    a[row, index] = 1;
                    O(MatrixOperationSide.Left, rowCount - row, columnCount - index - 1, a.ColumnFrom(row, index),
                        tau[index], a.From(row, index + 1), work.From(0));
                    a[row, index] = diagonal;
                }

                column = index + 1;

                // The stored norm loses the share of a[row, column], the entry now in the finished
                // row. With partialNorms = exactNorms = 5 and a[row, column] = 4, temp = temp2 =
                // 0.36. Above tolerance, the norm becomes 5·0.6 = 3. At or below it, the norm of
                // the rows below row is recomputed and both arrays reset, or set to 0 at the last
                // row. The clamp at 0 absorbs rounding that pushes the ratio past 1.
                for (; column <= columnCount - 1; column++)
                {
                    if (partialNorms[column] != 0)
                    {
                        temp = 1 - Elementary.Pow(Math.Abs(a[row, column])
                            / partialNorms[column], 2);
                        temp = Math.Max(temp, 0);
                        temp2 = temp * Elementary.Pow(partialNorms[column] / exactNorms[column], 2);
                        if (temp2 <= tolerance)
                        {
                            if (row + 1 < rowCount)
                            {
                                partialNorms[column] = blas.TwoNorm(rowCount - row - 1, a.ColumnFrom(row + 1, column));
                                exactNorms[column] = partialNorms[column];
                            }
                            else
                            {
                                partialNorms[column] = 0;
                                exactNorms[column] = 0;
                            }
                        }
                        else
                        {
                            partialNorms[column] = partialNorms[column] * Math.Sqrt(temp);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Blocked form of the previous routine. It factors at most blockSize columns from row
        /// offset while keeping the changes owed to the remaining columns in f instead of applying
        /// them at each step. factoredCount reports how many steps ran. It stops after any step
        /// that flags a column whose running norm became unreliable. It then applies the gathered
        /// update to the trailing block and recomputes the flagged norms.
        /// </summary>
        public static void V(int rowCount, int columnCount, int offset, int blockSize, out int factoredCount,
            Array2D<double> a, Array1D<int> pivots, Array1D<double> tau,
            Array1D<double> partialNorms, Array1D<double> exactNorms, Array1D<double> auxiliary,
            Array2D<double> f)
        {
            factoredCount = 0;
            LinearAlgebraOperations<double> blas = CoreImplementations<double>.FullLinearAlgebra;
            int swap = 0;
            int column = 0;
            int step = 0;
            int lastRank = 0;
            int lastCheck = 0;
            int pivot = 0;
            int row = 0;
            double diagonal = 0d;
            double temp = 0d;
            double temp2 = 0d;
            double tolerance = 0d;
            // lastRank limits the rows over which norms are still downdated. lastCheck = −1 means
            // no column is flagged, and step = −1 means nothing has been factored yet.
            lastRank = Math.Min(rowCount, columnCount + offset);
            lastCheck = -1;
            step = -1;
            tolerance = Math.Sqrt(O('E'));

            while (true)
            {
                // The loop continues only while another step fits in the block and no column has
                // been flagged.
                if (!(step + 1 < blockSize && lastCheck + 1 == 0))
                {
                    break;
                }

                step++;
                row = offset + step;

                pivot = step + blas.AbsoluteMaxIndex(columnCount - step, partialNorms.From(step));

                if (pivot != step)
                {
                    blas.Swap(rowCount, a.Column(pivot), a.Column(step));
                    // f's rows follow the column exchange, but only in their first step entries,
                    // the ones filled so far.
                    blas.Swap(step, f.Row(pivot), f.Row(step));
                    swap = pivots[pivot];
                    pivots[pivot] = pivots[step];
                    pivots[step] = swap;
                    partialNorms[pivot] = partialNorms[step];
                    exactNorms[pivot] = exactNorms[step];
                }

                // Brings the pivot column up to date by subtracting, from row down, a[row..,
                // 0..step−1] times row step of f, which are the changes still owed from earlier
                // steps of this block.
                if (step + 1 > 1)
                {
                    blas.MultiplyAndAddInPlace(TransposeOperation.None,
                        rowCount - row, step, -1, a.From(row, 0), f.Row(step),
                        1, a.ColumnFrom(row, step));
                }

                if (row + 1 < rowCount)
                {
                    int length = rowCount - row;
                    ref double alpha = ref a.Values[a.GetIndex(row, step)];
                    O(length, ref alpha, a.ColumnFrom(row + 1, step), out tau.Values[tau.GetIndex(step)]);
                }
                else
                {
                    int length = 1;
                    ref double alpha = ref a.Values[a.GetIndex(row, step)];
                    O(length, ref alpha, a.ColumnFrom(row, step), out tau.Values[tau.GetIndex(
                        step)]);
                }

                // The diagonal stays at 1 while the products below use the column from row down,
                // and it is restored at the end of the step.
                diagonal = a[row, step];
                a[row, step] = 1;

                // Column step of f, below row step, becomes tau[step]·(trailing block)ᵀ·(current
                // column).
                if (step + 1 < columnCount)
                {
                    blas.MultiplyAndAddInPlace(TransposeOperation.Transpose,
                        rowCount - row, columnCount - step - 1, tau[step], a.From(row, step + 1),
                        a.ColumnFrom(row, step), 0, f.ColumnFrom(step + 1, step));
                }

                // The first step+1 entries of column step of f go to JX.O with 0 before the
                // correction below adds into the whole column.
                JX.O<double>(step + 1, 0, f.Column(step));

                // Correction for the earlier steps: auxiliary = −tau[step]·a[row..,
                // 0..step−1]ᵀ·(current column), and f[.., 0..step−1]·auxiliary is added into
                // column step of f.
                if (step + 1 > 1)
                {
                    blas.MultiplyAndAddInPlace(TransposeOperation.Transpose,
                        rowCount - row, step, -tau[step], a.From(row, 0), a.ColumnFrom(row,
                        step), 0, auxiliary.From(0));
                    blas.MultiplyAndAddInPlace(TransposeOperation.None,
                        columnCount, step, 1, f.From(0, 0), auxiliary.From(0), 1, f.Column(step));
                }

                // The pending changes are applied to row row only, right of the pivot, because the
                // norm downdate reads a[row, column] and needs its current value.
                if (step + 1 < columnCount)
                {
                    blas.MultiplyAndAddInPlace(TransposeOperation.None,
                        columnCount - step - 1, step + 1, -1, f.From(step + 1, 0),
                        a.Row(row), 1, a.RowFrom(row, step + 1));
                }

                // (1 + temp)(1 − temp) equals 1 − temp² with less cancellation. A column that
                // fails the test is not recomputed here, since the rows below are not updated yet.
                // Instead exactNorms[column] stores lastCheck + 1, chaining the flagged columns:
                // flagging 3 then 5 leaves exactNorms[3] = 0 and exactNorms[5] = 4.
                if (row + 1 < lastRank)
                {
                    column = step + 1;

                    for (; column <= columnCount - 1; column++)
                    {
                        if (partialNorms[column] != 0)
                        {
                            temp = Math.Abs(a[row, column]) / partialNorms[column];
                            temp = Math.Max(0, (1 + temp) * (1 - temp));
                            temp2 = temp * Elementary.Pow(partialNorms[column] / exactNorms[column], 2);
                            if (temp2 <= tolerance)
                            {
                                exactNorms[column] = lastCheck + 1;
                                lastCheck = column;
                            }
                            else
                            {
                                partialNorms[column] = partialNorms[column] * Math.Sqrt(temp);
                            }
                        }
                    }
                }

                a[row, step] = diagonal;
            }

            // row becomes the last row touched by the block.
            factoredCount = step + 1;
            row = offset + factoredCount - 1;

            // If the block did not finish the matrix, the gathered update is applied once:
            // a[row+1.., k..] minus a[row+1.., 0..k−1]·f[k.., 0..k−1]ᵀ, with k = factoredCount.
            if ((factoredCount < Math.Min(columnCount, rowCount - offset)))
            {
                blas.MultiplyAndAddInPlace(TransposeOperation.None,
                    TransposeOperation.Transpose, rowCount - row - 1, columnCount - factoredCount,
                    factoredCount, -1, a.From(row + 1, 0), f.From(factoredCount, 0), 1,
                    a.From(row + 1, factoredCount));
            }

            // Walks the chain from the last flagged column. The link is read from exactNorms
            // through ManagedLapack.EG before exactNorms is overwritten. Each norm is recomputed
            // over the rows below row now that the trailing update is in place.
            while (true)
            {
                if (!(lastCheck + 1 > 0))
                {
                    break;
                }

                swap = ManagedLapack.EG(exactNorms[lastCheck]);
                partialNorms[lastCheck] = blas.TwoNorm(rowCount - row - 1, a.ColumnFrom(row + 1, lastCheck));
                exactNorms[lastCheck] = partialNorms[lastCheck];
                lastCheck = swap - 1;
            }
        }

        /// <summary>
        /// Norm of a symmetric tridiagonal matrix given by count diagonal and count−1 off-diagonal
        /// entries. A count ≤ 0, or a norm kind not handled below, gives 0.
        /// </summary>
        public static double O(MatrixNorm norm, int count,
            Array1D<double> diagonal, Array1D<double> offDiagonal)
        {
            double result = 0;
            int i = 0;
            double normValue = 0d;
            double scale = 0;
            double sum = 0d;

            if (count <= 0)
            {
                normValue = 0d;
            }
            else if (norm == MatrixNorm.Maximum)
            {
                normValue = Math.Abs(diagonal[count - 1]);
                for (i = 0; i <= count - 2; i++)
                {
                    sum = Math.Abs(diagonal[i]);
                    if (normValue < sum || O(sum))
                    {
                        normValue = sum;
                    }
                    sum = Math.Abs(offDiagonal[i]);
                    if (normValue < sum || O(sum))
                    {
                        normValue = sum;
                    }
                }
            }

            else if (norm == MatrixNorm.OneNorm || norm == MatrixNorm.OneNorm ||
                norm == MatrixNorm.InfinityNorm)
            {
                if (count == 1)
                {
                    normValue = Math.Abs(diagonal[0]);
                }
                else
                {
                    normValue = Math.Abs(diagonal[0]) + Math.Abs(offDiagonal[0]);
                    sum = Math.Abs(offDiagonal[count - 2]) + Math.Abs(diagonal[count - 1]);
                    if (normValue < sum || O(sum))
                    {
                        normValue = sum;
                    }
                    for (i = 1; i <= count - 2; i++)
                    {
                        sum = Math.Abs(diagonal[i]) + Math.Abs(offDiagonal[i]) + Math.Abs(offDiagonal[i - 1]);
                        if (normValue < sum || O(sum))
                        {
                            normValue = sum;
                        }
                    }
                }
            }

            else if (norm == MatrixNorm.FrobeniusNorm)
            {
                // scale and sum start at 0 and 1 and go by reference to V, first for the
                // off-diagonal and then for the diagonal. sum is doubled in between because each
                // off-diagonal entry occurs twice in the matrix. The result is scale·√sum.
                scale = 0;
                sum = 1;
                if (count > 1)
                {
                    V(count - 1, offDiagonal, ref scale, ref sum);
                    sum = 2 * sum;
                }

                V(count, diagonal, ref scale, ref sum);
                normValue = scale * Math.Sqrt(sum);
            }

            result = normValue;
            return result;
        }

        /// <summary>
        /// Fills index with a 1-based permutation that lists all firstLength + secondLength entries
        /// of values in ascending order. values holds two sorted runs back to back. A stride of 1
        /// reads a run from its start, and −1 reads it from its end for a run stored descending.
        /// Ties take the first run's entry.
        /// </summary>
        public static void O(int firstLength, int secondLength, Array1D<double> values, int firstStride, int secondStride,
            Array1D<int> index)
        {
            int position = 0;
            int firstIndex = 0;
            int secondIndex = 0;
            int firstRemaining = 0;
            int secondRemaining = 0;

            firstRemaining = firstLength - 1;
            secondRemaining = secondLength - 1;
            // A negative stride starts the run at its last element.
            if (firstStride > 0)
            {
                firstIndex = 0;
            }
            else
            {
                firstIndex = firstLength - 1;
            }
            if (secondStride > 0)
            {
                secondIndex = firstLength;
            }
            else
            {
                secondIndex = firstLength + secondLength - 1;
            }
            position = 0;

            // For values {1, 4, 2, 3} with both strides 1, the loop writes 1, 3 and 4, then stops
            // once the second run is used up.
            while (true)
            {
                if (!(firstRemaining + 1 > 0 && secondRemaining + 1 > 0))
                {
                    break;
                }

                if (values[firstIndex] <= values[secondIndex])
                {
                    index[position] = firstIndex + 1;
                    position = position + 1;
                    firstIndex = firstIndex + firstStride;
                    firstRemaining = firstRemaining - 1;
                }
                else
                {
                    index[position] = secondIndex + 1;
                    position = position + 1;
                    secondIndex = secondIndex + secondStride;
                    secondRemaining = secondRemaining - 1;
                }
            }

            // The remaining counters are reused as loop variables, so remaining+1 entries of the
            // unfinished run are appended. The example above gains a final 2, giving {1, 3, 4, 2}.
            // A firstLength of 0 skips the main loop and copies the whole second run here.
            if (firstRemaining + 1 == 0)
            {
                for (firstRemaining = 0; firstRemaining <= secondRemaining; firstRemaining++)
                {
                    index[position] = secondIndex + 1;
                    position = position + 1;
                    secondIndex = secondIndex + secondStride;
                }
            }
            else
            {
                for (secondRemaining = 0; secondRemaining <= firstRemaining; secondRemaining++)
                {
                    index[position] = firstIndex + 1;
                    position = position + 1;
                    firstIndex = firstIndex + firstStride;
                }
            }
        }
    }
}
