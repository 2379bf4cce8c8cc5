/*
 * Runs a complex Jacobi-style iteration on the trailing lSize-by-lSize blocks of A and B, driven
 * by the last overload below. That overload checks the job codes and sizes and can first set U, V
 * and Q. It then sweeps every index pair of the block, asks the first overload for three
 * cosine/complex-sine pairs per 2-by-2 subproblem, and passes them to row, column and U/V/Q
 * updates. Sweeps alternate between upper and lower steps. After each lower step the second
 * overload scores each row, and the loop stops once the worst score is within both tolerances; the
 * diagonals then become alpha and beta.
 */
using System;
using System.Linq;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.Generic;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme
{
    internal partial class HY
    {
        /// <summary>
        /// Takes a 2-by-2 triangular pair A and B with real diagonals (a1, a3 and b1, b3) and
        /// complex off-diagonals (a2, b2). It is upper when upper is true and lower otherwise. It
        /// returns the (cosU, sinU), (cosV, sinV) and (cosQ, sinQ) pairs that the sweep below
        /// applies to the rows of A, the rows of B and the shared columns.
        /// </summary>
        public static void O(bool upper, double a1, Complex<double> a2, double a3, double b1, Complex<double> b2, double b3, out double cosU, out Complex<double> sinU, out double cosV, out Complex<double> sinV, out double cosQ, out Complex<double> sinQ)
        {
            cosU = 0;
            sinU = Complex<double>.Zero;
            cosV = 0;
            sinV = Complex<double>.Zero;
            cosQ = 0;
            sinQ = Complex<double>.Zero;
            double productA = 0;
            double absUA11 = 0;
            double absUA12 = 0;
            double absUA21 = 0;
            double absUA22 = 0;
            double absVB12 = 0;
            double absVB11 = 0;
            double absVB21 = 0;
            double absVB22 = 0;
            double cosLeft = 0;
            double cosRight = 0;
            double productD = 0;
            double absB = 0;
            double absC = 0;
            double minSingular = 0;
            double maxSingular = 0;
            double sinLeft = 0;
            double sinRight = 0;
            double ua11Real = 0;
            double ua22Real = 0;
            double vb11Real = 0;
            double vb22Real = 0;
            Complex<double> productB = Complex<double>.Zero;
            Complex<double> productC = Complex<double>.Zero;
            Complex<double> phase = Complex<double>.Zero;
            Complex<double> radius = Complex<double>.Zero;
            Complex<double> ua11 = Complex<double>.Zero;
            Complex<double> ua12 = Complex<double>.Zero;
            Complex<double> ua21 = Complex<double>.Zero;
            Complex<double> ua22 = Complex<double>.Zero;
            Complex<double> vb11 = Complex<double>.Zero;
            Complex<double> vb12 = Complex<double>.Zero;
            Complex<double> vb21 = Complex<double>.Zero;
            Complex<double> vb22 = Complex<double>.Zero;
            Func<Complex<double>, double> magnitude = (Complex<double> value) => Complex<double>.Abs(value);
            if (upper)
            {
                // These are the entries of A times the adjugate of B. For upper A = [a1 a2; 0 a3]
                // and B = [b1 b2; 0 b3], the adjugate of B is [b3 -b2; 0 b1], so the product is
                // [a1*b3, a2*b1 - a1*b2; 0, a3*b1].
                productA = a1 * b3;
                productD = a3 * b1;
                productB = ComplexDoubleOperations.Subtract(ComplexDoubleOperations.Multiply(a2, b1), ComplexDoubleOperations.Multiply(a1, b2));
                absB = Complex<double>.Abs(productB);
                // The phase is productB scaled to unit modulus, so V receives only the real
                // modulus absB. For example, 3+4i gives the phase 0.6+0.8i. A zero productB leaves
                // the phase at one, which avoids a division by zero.
                phase = new Complex<double>(1);
                if (absB != 0)
                {
                    phase = ComplexDoubleOperations.Divide(productB, absB);
                }
                V(productA, absB, productD, out minSingular, out maxSingular, out sinRight, out cosRight, out sinLeft, out cosLeft);
                // When a cosine dominates on either side, the first rows of the transformed A and
                // B are built. Otherwise the second rows are built below, and the cosine and sine
                // roles are swapped in the outputs.
                if (Math.Abs(cosLeft) >= Math.Abs(sinLeft) || Math.Abs(cosRight) >= Math.Abs(sinRight))
                {
                    ua11Real = cosLeft * a1;
                    ua12 = ComplexDoubleOperations.Add(ComplexDoubleOperations.Multiply(cosLeft, a2), ComplexDoubleOperations.Multiply(ComplexDoubleOperations.Multiply(phase, sinLeft), a3));
                    vb11Real = cosRight * b1;
                    vb12 = ComplexDoubleOperations.Add(ComplexDoubleOperations.Multiply(cosRight, b2), ComplexDoubleOperations.Multiply(ComplexDoubleOperations.Multiply(phase, sinRight), b3));
                    // These sums are triangle-inequality bounds on |ua12| and |vb12|. Dividing a
                    // bound by the computed row size gives a small ratio when the row lost little
                    // to cancellation.
                    absUA12 = Math.Abs(cosLeft) * magnitude(a2) + Math.Abs(sinLeft) * Math.Abs(a3);
                    absVB12 = Math.Abs(cosRight) * magnitude(b2) + Math.Abs(sinRight) * Math.Abs(b3);
                    // If one transformed row is entirely zero, the other row is used, so the ratio
                    // test below never divides zero by zero.
                    if (Math.Abs(ua11Real) + magnitude(ua12) == 0)
                    {
                        O(-new Complex<double>(vb11Real), Complex<double>.Conjugate(vb12), out cosQ, out sinQ, out radius);
                    }
                    else if (Math.Abs(vb11Real) + magnitude(vb12) == 0)
                    {
                        O(-new Complex<double>(ua11Real), Complex<double>.Conjugate(ua12), out cosQ, out sinQ, out radius);
                    }
                    else if (absUA12 / (Math.Abs(ua11Real) + magnitude(ua12)) <= absVB12 / (Math.Abs(vb11Real) + magnitude(vb12)))
                    {
                        O(-new Complex<double>(ua11Real), Complex<double>.Conjugate(ua12), out cosQ, out sinQ, out radius);
                    }
                    else
                    {
                        O(-new Complex<double>(vb11Real), Complex<double>.Conjugate(vb12), out cosQ, out sinQ, out radius);
                    }
                    // The sine outputs carry the phase back in, so the complex off-diagonal is
                    // handled even though V saw only its modulus.
                    cosU = cosLeft;
                    sinU = -ComplexDoubleOperations.Multiply(phase, sinLeft);
                    cosV = cosRight;
                    sinV = -ComplexDoubleOperations.Multiply(phase, sinRight);
                    return;
                }
                // In the second-row case the conjugate phase scales the sines, and the row entries
                // come from the lower part of the transformed pair.
                ua21 = -ComplexDoubleOperations.Multiply(ComplexDoubleOperations.Multiply(Complex<double>.Conjugate(phase), sinLeft), a1);
                ua22 = ComplexDoubleOperations.Add(-ComplexDoubleOperations.Multiply(ComplexDoubleOperations.Multiply(Complex<double>.Conjugate(phase), sinLeft), a2), cosLeft * a3);
                vb21 = -ComplexDoubleOperations.Multiply(ComplexDoubleOperations.Multiply(Complex<double>.Conjugate(phase), sinRight), b1);
                vb22 = ComplexDoubleOperations.Add(-ComplexDoubleOperations.Multiply(ComplexDoubleOperations.Multiply(Complex<double>.Conjugate(phase), sinRight), b2), cosRight * b3);
                absUA22 = Math.Abs(sinLeft) * magnitude(a2) + Math.Abs(cosLeft) * Math.Abs(a3);
                absVB22 = Math.Abs(sinRight) * magnitude(b2) + Math.Abs(cosRight) * Math.Abs(b3);
                if (magnitude(ua21) + magnitude(ua22) == 0)
                {
                    O(-Complex<double>.Conjugate(vb21), Complex<double>.Conjugate(vb22), out cosQ, out sinQ, out radius);
                }
                else if (magnitude(vb21) + Complex<double>.Abs(vb22) == 0)
                {
                    O(-Complex<double>.Conjugate(ua21), Complex<double>.Conjugate(ua22), out cosQ, out sinQ, out radius);
                }
                else if (absUA22 / (magnitude(ua21) + magnitude(ua22)) <= absVB22 / (magnitude(vb21) + magnitude(vb22)))
                {
                    O(-Complex<double>.Conjugate(ua21), Complex<double>.Conjugate(ua22), out cosQ, out sinQ, out radius);
                }
                else
                {
                    O(-Complex<double>.Conjugate(vb21), Complex<double>.Conjugate(vb22), out cosQ, out sinQ, out radius);
                }
                // Because the second rows were used, each sine becomes the cosine output and each
                // cosine, times the phase, becomes the sine output.
                cosU = sinLeft;
                sinU = ComplexDoubleOperations.Multiply(phase, cosLeft);
                cosV = sinRight;
                sinV = ComplexDoubleOperations.Multiply(phase, cosRight);
                return;
            }
            // In the lower case A = [a1 0; a2 a3] and B = [b1 0; b2 b3]. The product with the
            // adjugate of B is [a1*b3, 0; a2*b3 - a3*b2, a3*b1], so productC is the off-diagonal
            // entry.
            productA = a1 * b3;
            productD = a3 * b1;
            productC = ComplexDoubleOperations.Subtract(ComplexDoubleOperations.Multiply(a2, b3), ComplexDoubleOperations.Multiply(a3, b2));
            absC = Complex<double>.Abs(productC);
            phase = new Complex<double>(1);
            if (absC != 0)
            {
                phase = ComplexDoubleOperations.Divide(productC, absC);
            }
            // The right and left outputs of V are bound in the same order as in the upper branch,
            // but the branch below uses the right pair for U and the left pair for V.
            V(productA, absC, productD, out minSingular, out maxSingular, out sinRight, out cosRight, out sinLeft, out cosLeft);
            // This mirrors the upper branch: when a cosine dominates, the second rows (ua21,
            // ua22Real) and (vb21, vb22Real) are formed, with the diagonal entry kept real.
            if (Math.Abs(cosRight) >= Math.Abs(sinRight) || Math.Abs(cosLeft) >= Math.Abs(sinLeft))
            {
                ua21 = ComplexDoubleOperations.Add(-ComplexDoubleOperations.Multiply(ComplexDoubleOperations.Multiply(phase, sinRight), a1), ComplexDoubleOperations.Multiply(cosRight, a2));
                ua22Real = cosRight * a3;
                vb21 = ComplexDoubleOperations.Add(-ComplexDoubleOperations.Multiply(ComplexDoubleOperations.Multiply(phase, sinLeft), b1), ComplexDoubleOperations.Multiply(cosLeft, b2));
                vb22Real = cosLeft * b3;
                // These are bounds on |ua21| and |vb21|, used in the same cancellation ratio test
                // as in the upper branch.
                absUA21 = Math.Abs(sinRight) * Math.Abs(a1) + Math.Abs(cosRight) * magnitude(a2);
                absVB21 = Math.Abs(sinLeft) * Math.Abs(b1) + Math.Abs(cosLeft) * magnitude(b2);
                if (magnitude(ua21) + Math.Abs(ua22Real) == 0)
                {
                    O(new Complex<double>(vb22Real), vb21, out cosQ, out sinQ, out radius);
                }
                else if (magnitude(vb21) + Math.Abs(vb22Real) == 0)
                {
                    O(new Complex<double>(ua22Real), ua21, out cosQ, out sinQ, out radius);
                }
                else if (absUA21 / (magnitude(ua21) + Math.Abs(ua22Real)) <= absVB21 / (magnitude(vb21) + Math.Abs(vb22Real)))
                {
                    O(new Complex<double>(ua22Real), ua21, out cosQ, out sinQ, out radius);
                }
                else
                {
                    O(new Complex<double>(vb22Real), vb21, out cosQ, out sinQ, out radius);
                }
                cosU = cosRight;
                sinU = -ComplexDoubleOperations.Multiply(Complex<double>.Conjugate(phase), sinRight);
                cosV = cosLeft;
                sinV = -ComplexDoubleOperations.Multiply(Complex<double>.Conjugate(phase), sinLeft);
                return;
            }
            // When the sines dominate, the first rows of the lower case are used, and the
            // conjugate phase multiplies the sines.
            ua11 = ComplexDoubleOperations.Add(cosRight * a1, ComplexDoubleOperations.Multiply(ComplexDoubleOperations.Multiply(Complex<double>.Conjugate(phase), sinRight), a2));
            ua12 = ComplexDoubleOperations.Multiply(ComplexDoubleOperations.Multiply(Complex<double>.Conjugate(phase), sinRight), a3);
            vb11 = ComplexDoubleOperations.Add(cosLeft * b1, ComplexDoubleOperations.Multiply(ComplexDoubleOperations.Multiply(Complex<double>.Conjugate(phase), sinLeft), b2));
            vb12 = ComplexDoubleOperations.Multiply(ComplexDoubleOperations.Multiply(Complex<double>.Conjugate(phase), sinLeft), b3);
            absUA11 = Math.Abs(cosRight) * Math.Abs(a1) + Math.Abs(sinRight) * magnitude(a2);
            absVB11 = Math.Abs(cosLeft) * Math.Abs(b1) + Math.Abs(sinLeft) * magnitude(b2);
            if (magnitude(ua11) + magnitude(ua12) == 0)
            {
                O(vb12, vb11, out cosQ, out sinQ, out radius);
            }
            else if (magnitude(vb11) + magnitude(vb12) == 0)
            {
                O(ua12, ua11, out cosQ, out sinQ, out radius);
            }
            else if (absUA11 / (magnitude(ua11) + magnitude(ua12)) <= absVB11 / (magnitude(vb11) + magnitude(vb12)))
            {
                O(ua12, ua11, out cosQ, out sinQ, out radius);
            }
            else
            {
                O(vb12, vb11, out cosQ, out sinQ, out radius);
            }
            // As in the upper fallback, the sines and cosines trade places in the outputs, and
            // here the conjugate phase is applied.
            cosU = sinRight;
            sinU = ComplexDoubleOperations.Multiply(Complex<double>.Conjugate(phase), cosRight);
            cosV = sinLeft;
            sinV = ComplexDoubleOperations.Multiply(Complex<double>.Conjugate(phase), cosLeft);
            return;
        }

        /// <summary>
        /// Scores how close two vectors of length count are to being parallel, returning the
        /// smaller of the values computed from the reduced 2-by-2 triangle. It overwrites x and y,
        /// so callers pass copies.
        /// </summary>
        public static void O(int count, ArraySlice<Complex<double>> x, ArraySlice<Complex<double>> y, out double minSingular)
        {
            minSingular = 0;
            LinearAlgebraOperations<double> operations = CoreImplementations<double>.FullLinearAlgebra;
            double maxSingular = 0;
            Complex<double> a11 = Complex<double>.Zero;
            Complex<double> a12 = Complex<double>.Zero;
            Complex<double> a22 = Complex<double>.Zero;
            Complex<double> scale = Complex<double>.Zero;
            Complex<double> tau = Complex<double>.Zero;
            Array1D<Complex<double>> xValues = x.AsArray1D();
            int xStride = x.Stride;
            Array1D<Complex<double>> yValues = y.AsArray1D();
            int yStride = y.Stride;
            // Zero or one entries cannot span two dimensions, so the score is zero.
            if (count <= 1)
            {
                minSingular = 0;
                return;
            }
            int length = count;
            ref Complex<double> xFirst = ref xValues.Values[x.GetIndex(0)];
            // V works on the whole of x with the same stride. Afterwards the first entry of x is
            // saved as a11 and replaced by one, so x can be used as a full vector in the update
            // below.
            V(length, ref xFirst, xValues.From(xStride, xStride), out tau);
            a11 = xValues[0];
            xValues[0] = Complex<double>.One;
            // The scale is the negated conjugate of tau times the conjugate dot product of x and
            // y. y is updated in place by this scale times x.
            scale = -ComplexDoubleOperations.ConjugateMultiply(tau, operations.ConjugateDotProduct(count, x, y));
            operations.MultiplyAndAddInPlace(count, scale, x, y);
            // V then works on y from its second entry. The leading two entries of y become a12 and
            // a22 of the upper triangle [a11 a12; 0 a22].
            V(count - 1, ref yValues.Values[y.GetIndex(yStride)], yValues.From(2 * yStride, yStride), out tau);
            a12 = yValues[0];
            a22 = yValues[yStride];
            // Only magnitudes are passed, so the three-real overload sees a real upper triangle
            // with the same singular values.
            O(Complex<double>.Abs(a11), Complex<double>.Abs(a12), Complex<double>.Abs(a22), out minSingular, out maxSingular);
        }

        /// <summary>
        /// Drives the iteration on the trailing lSize columns of A (rows kSize onward) and of B
        /// (rows 0 onward). It reports the number of cycles used and an info status.
        /// </summary>
        public static void O(char jobU, char jobV, char jobQ, int rowsA, int rowsB, int columns, int kSize, int lSize, Array2D<Complex<double>> a, Array2D<Complex<double>> b, double tolA, double tolB, Array1D<double> alpha, Array1D<double> beta, Array2D<Complex<double>> u, Array2D<Complex<double>> v, Array2D<Complex<double>> q, Array1D<Complex<double>> work, out int cycles, out int info)
        {
            cycles = 0;
            info = 0;
            LinearAlgebraOperations<double> operations = CoreImplementations<double>.FullLinearAlgebra;
            bool initQ = false;
            bool initU = false;
            bool initV = false;
            bool upperStep = false;
            bool wantQ = false;
            bool wantU = false;
            bool wantV = false;
            int row = 0;
            int col = 0;
            int cycle = 0;
            double a1 = 0;
            double a3 = 0;
            double b1 = 0;
            double b3 = 0;
            double cosQ = 0;
            double cosU = 0;
            double cosV = 0;
            double error = 0;
            double gamma = 0;
            double radius = 0;
            double minSingular = 0;
            Complex<double> a2 = Complex<double>.Zero;
            Complex<double> b2 = Complex<double>.Zero;
            Complex<double> sinQ = Complex<double>.Zero;
            Complex<double> sinU = Complex<double>.Zero;
            Complex<double> sinV = Complex<double>.Zero;
            int ldA = a.LeadingDimension;
            int ldB = b.LeadingDimension;
            int ldU = u.LeadingDimension;
            int ldV = v.LeadingDimension;
            int ldQ = q.LeadingDimension;
            // 'I' asks for the matrix to be set before accumulation, 'U', 'V' or 'Q' asks for
            // accumulation into the given matrix, and 'N' skips it. Any other letter is rejected
            // below.
            initU = jobU == 'I';
            wantU = initU || jobU == 'U';
            initV = jobV == 'I';
            wantV = initV || jobV == 'V';
            initQ = jobQ == 'I';
            wantQ = initQ || jobQ == 'Q';
            info = 0;
            // The checks run in order and record only the first failure as a negative code. The
            // leading dimension of U, V or Q must be at least 1 even when that matrix is not
            // wanted.
            if (!(initU | wantU) && jobU != 'N')
            {
                info = -1;
            }
            else if (!(initV | wantV) && jobV != 'N')
            {
                info = -2;
            }
            else if (!(initQ | wantQ) && jobQ != 'N')
            {
                info = -3;
            }
            else if (rowsA < 0)
            {
                info = -4;
            }
            else if (rowsB < 0)
            {
                info = -5;
            }
            else if (columns < 0)
            {
                info = -6;
            }
            else if (ldA < Math.Max(1, rowsA))
            {
                info = -10;
            }
            else if (ldB < Math.Max(1, rowsB))
            {
                info = -12;
            }
            else if (ldU < 1 || wantU && ldU < rowsA)
            {
                info = -18;
            }
            else if (ldV < 1 || wantV && ldV < rowsB)
            {
                info = -20;
            }
            else if (ldQ < 1 || wantQ && ldQ < columns)
            {
                info = -22;
            }
            // On failure, EG gets the routine name and the positive code, and the method returns
            // before any matrix is touched.
            if (info != 0)
            {
                ManagedLapack.EG("ZTGSJA", -info);
                return;
            }
            // Each requested matrix is filled through O with MatrixTriangle.Both, Zero and One
            // before the sweeps accumulate into it.
            if (initU)
            {
                O(MatrixTriangle.Both, rowsA, rowsA, Complex<double>.Zero, Complex<double>.One, u);
            }
            if (initV)
            {
                O(MatrixTriangle.Both, rowsB, rowsB, Complex<double>.Zero, Complex<double>.One, v);
            }
            if (initQ)
            {
                O(MatrixTriangle.Both, columns, columns, Complex<double>.Zero, Complex<double>.One, q);
            }
            upperStep = false;
            cycle = 0;
            // The loop allows at most 40 cycles. Because upperStep is toggled first, even cycles
            // are upper steps and odd cycles are lower steps.
            while (cycle < 40)
            {
                upperStep = !upperStep;
                row = 0;
                // The nested loops visit every pair row < col of the block. For example, lSize = 3
                // gives (0,1), (0,2) and (1,2).
                while (row <= lSize - 2)
                {
                    ArraySlice<Complex<double>> bRow = b.Row(row);
                    Array1D<Complex<double>> vColumn = v.Column(row);
                    col = row + 1;
                    while (col < lSize)
                    {
                        a1 = 0;
                        a2 = Complex<double>.Zero;
                        a3 = 0;
                        // Rows of A at or beyond rowsA are treated as zero. For example, with
                        // rowsA = 3, kSize = 1 and lSize = 3, block row 2 maps to A row 3 and
                        // contributes zeros.
                        if (kSize + row < rowsA)
                        {
                            // The block starts at column columns - lSize. For example, columns = 6
                            // and lSize = 3 use columns 3 to 5.
                            a1 = a[kSize + row, columns - lSize + row].Re;
                        }
                        if (kSize + col < rowsA)
                        {
                            a3 = a[kSize + col, columns - lSize + col].Re;
                        }
                        // Only real parts of the diagonal entries are read. This relies on the
                        // resets further down that keep the diagonals real.
                        b1 = bRow[columns - lSize + row].Re;
                        b3 = b[col, columns - lSize + col].Re;
                        // An upper step takes the off-diagonal entries above the diagonal from A
                        // and B, and a lower step takes the entries below it.
                        if (upperStep)
                        {
                            if (kSize + row < rowsA)
                            {
                                a2 = a[kSize + row, columns - lSize + col];
                            }
                            b2 = bRow[columns - lSize + col];
                        }
                        else
                        {
                            if (kSize + col < rowsA)
                            {
                                a2 = a[kSize + col, columns - lSize + row];
                            }
                            b2 = b[col, columns - lSize + row];
                        }
                        O(upperStep, a1, a2, a3, b1, b2, b3, out cosU, out sinU, out cosV, out sinV, out cosQ, out sinQ);
                        if (kSize + col < rowsA)
                        {
                            // The U pair, with its sine conjugated, goes to the two A rows. This
                            // happens only when the col row exists in A.
                            O(lSize, a.RowFrom(kSize + col, columns - lSize), a.RowFrom(kSize + row, columns - lSize), cosU, Complex<double>.Conjugate(sinU));
                        }
                        // The V pair, with its sine conjugated, goes to the two B rows.
                        O(lSize, b.RowFrom(col, columns - lSize), bRow.From(columns - lSize), cosV, Complex<double>.Conjugate(sinV));
                        // The same Q pair goes to the column pairs of A (first min(kSize+lSize,
                        // rowsA) rows) and of B (first lSize rows), so both matrices share one
                        // column transformation.
                        O(Math.Min(kSize + lSize, rowsA), a.Column(columns - lSize + col), a.Column(columns - lSize + row), cosQ, sinQ);
                        O(lSize, b.Column(columns - lSize + col), b.Column(columns - lSize + row), cosQ, sinQ);
                        // The targeted off-diagonal entry is set to exact zero. This keeps later
                        // pairs from reading rounding residue.
                        if (upperStep)
                        {
                            if (kSize + row < rowsA)
                            {
                                a[kSize + row, columns - lSize + col] = Complex<double>.Zero;
                            }
                            bRow[columns - lSize + col] = Complex<double>.Zero;
                        }
                        else
                        {
                            if (kSize + col < rowsA)
                            {
                                a[kSize + col, columns - lSize + row] = Complex<double>.Zero;
                            }
                            b[col, columns - lSize + row] = Complex<double>.Zero;
                        }
                        // The diagonal entries are reset to their real parts, since the next pairs
                        // read only .Re and would drop any imaginary part.
                        if (kSize + row < rowsA)
                        {
                            a[kSize + row, columns - lSize + row] = new Complex<double>(a[kSize + row, columns - lSize + row].Re);
                        }
                        if (kSize + col < rowsA)
                        {
                            a[kSize + col, columns - lSize + col] = new Complex<double>(a[kSize + col, columns - lSize + col].Re);
                        }
                        bRow[columns - lSize + row] = new Complex<double>(bRow[columns - lSize + row].Re);
                        b[col, columns - lSize + col] = new Complex<double>(b[col, columns - lSize + col].Re);
                        // U columns get the unconjugated sinU, and only when A has the col row,
                        // matching the A row update above.
                        if (wantU && kSize + col < rowsA)
                        {
                            O(rowsA, u.Column(kSize + col), u.Column(kSize + row), cosU, sinU);
                        }
                        if (wantV)
                        {
                            O(rowsB, v.Column(col), vColumn.From(0), cosV, sinV);
                        }
                        if (wantQ)
                        {
                            O(columns, q.Column(columns - lSize + col), q.Column(columns - lSize + row), cosQ, sinQ);
                        }
                        col++;
                    }
                    row++;
                }
                // Convergence is checked only after a lower step, so at least one full upper/lower
                // pair of sweeps runs.
                if (!upperStep)
                {
                    error = 0;
                    row = 0;
                    while (row < Math.Min(lSize, rowsA - kSize))
                    {
                        // Each A row tail and B row tail is copied into work at offsets 0 and
                        // lSize, because the scoring overload overwrites its inputs.
                        operations.Copy(lSize - row, a.RowFrom(kSize + row, columns - lSize + row), work);
                        operations.Copy(lSize - row, b.RowFrom(row, columns - lSize + row), work.From(lSize));
                        O(lSize - row, work, work.From(lSize), out minSingular);
                        error = Math.Max(error, minSingular);
                        row++;
                    }
                    // The loop stops when the largest score is within both tolerances. Without
                    // that, it runs until cycle reaches 40.
                    if (Math.Abs(error) <= Math.Min(tolA, tolB))
                    {
                        break;
                    }
                }
                cycle++;
            }
            // A break on the last cycle leaves cycle at 39, so info is 1 only when all 40 cycles
            // ran without converging.
            if (cycle == 40)
            {
                info = 1;
            }
            else
            {
                row = 0;
                // The first kSize pairs are set to alpha = 1 and beta = 0.
                while (row < kSize)
                {
                    alpha[row] = 1d;
                    beta[row] = 0d;
                    row++;
                }
                row = 0;
                while (row < Math.Min(lSize, rowsA - kSize))
                {
                    a1 = a[kSize + row, columns - lSize + row].Re;
                    b1 = b[row, columns - lSize + row].Re;
                    // gamma is the ratio of the B diagonal to the A diagonal. For example, a1 = 2
                    // and b1 = -2 give gamma = -1.
                    if (a1 != 0)
                    {
                        gamma = b1 / a1;
                        // A negative gamma is made positive by negating the B row tail and, when
                        // wanted, the matching V column.
                        if (gamma < 0)
                        {
                            operations.MultiplyInPlace(lSize - row, -1d, b.RowFrom(row, columns - lSize + row));
                            if (wantV)
                            {
                                operations.MultiplyInPlace(rowsB, -1d, v.Column(row));
                            }
                        }
                        double gammaMagnitude = Math.Abs(gamma);
                        double one = 1d;
                        ref double betaEntry = ref beta.Values[beta.GetIndex(kSize + row)];
                        // V receives |gamma| and one, and writes the beta and alpha entries
                        // directly into their arrays by reference.
                        V(gammaMagnitude, one, out betaEntry, out alpha.Values[alpha.GetIndex(kSize + row)], out radius);
                        // If alpha is at least beta, the A row is divided by alpha. Otherwise the
                        // B row is divided by beta and copied over the A row.
                        if (alpha[kSize + row] >= beta[kSize + row])
                        {
                            operations.MultiplyInPlace(lSize - row, 1 / alpha[kSize + row], a.RowFrom(kSize + row, columns - lSize + row));
                        }
                        else
                        {
                            operations.MultiplyInPlace(lSize - row, 1 / beta[kSize + row], b.RowFrom(row, columns - lSize + row));
                            operations.Copy(lSize - row, b.RowFrom(row, columns - lSize + row), a.RowFrom(kSize + row, columns - lSize + row));
                        }
                    }
                    else
                    {
                        // A zero A diagonal gives alpha = 0 and beta = 1, and the B row tail
                        // replaces the A row.
                        alpha[kSize + row] = 0d;
                        beta[kSize + row] = 1d;
                        operations.Copy(lSize - row, b.RowFrom(row, columns - lSize + row), a.RowFrom(kSize + row, columns - lSize + row));
                    }
                    row++;
                }
                // Rows rowsA through kSize+lSize-1 have no A row. For example, rowsA = 3, kSize =
                // 1 and lSize = 4 set entries 3 and 4 to alpha = 0 and beta = 1.
                row = rowsA;
                while (row < kSize + lSize)
                {
                    alpha[row] = 0d;
                    beta[row] = 1d;
                    row++;
                }
                // Entries from kSize+lSize up to columns get alpha = beta = 0. For example,
                // kSize+lSize = 5 and columns = 7 clear entries 5 and 6.
                if (kSize + lSize < columns)
                {
                    row = kSize + lSize;
                    while (row < columns)
                    {
                        alpha[row] = 0d;
                        beta[row] = 0d;
                        row++;
                    }
                }
            }
            // The count is reported as cycle + 1, so a break during cycle 1 reports 2 cycles.
            cycles = cycle + 1;
        }
    }
}
