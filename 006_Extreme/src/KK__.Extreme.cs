/*
 * Provides static helpers on complex matrices. Z returns one of four norms of an e-by-e triangular
 * matrix packed column by column in band storage. One O overload reorders the columns of a complex
 * matrix by a 1-based index array. Another builds three cosine and complex sine pairs from two
 * triples of 2x2 entries. The last combines two vector slices and returns a single value e. The
 * methods keep no state between calls except the delegate that the 2x2 overload caches in cr.fae
 * on first use, and every array passed in may be written in place.
 */
using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.Generic;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme
{

    internal partial class SKB
    {

        /// <summary>
        /// Returns the norm chosen by a for an e-by-e triangular matrix with f off-diagonals,
        /// stored in i with one matrix column per array column. For Upper, matrix entry (r, col)
        /// sits at band row f + r - col, so the diagonal is band row f. For Lower it sits at band
        /// row r - col, so the diagonal is band row 0. With c equal to UnitDiagonal the stored
        /// diagonal is never read and each diagonal entry counts as 1. k is workspace of at least e
        /// entries and is used only by the InfinityNorm branch.
        /// </summary>
        public static double Z(MatrixNorm a, MatrixTriangle b, MatrixDiagonal c, int e, int f, Extreme.Collections.Array2D<Mathematics.Complex<double>> i, Extreme.Collections.Array1D<double> k)
        {
            bool unitDiagonal = false;
            // scale and value hold the running pair for the Euclidean branch; value is also reused
            // as the per-entry or per-column figure in the other branches.
            double scale = 0.0;
            double value = 0.0;
            double norm = 0.0;
            // An empty matrix has norm zero whatever the other arguments say.
            if (e == 0)
            {
                norm = 0.0;
            }
            else if (a == MatrixNorm.Maximum)
            {
                if (c == MatrixDiagonal.UnitDiagonal)
                {
                    // With a unit diagonal every diagonal entry is 1, so the maximum starts at 1
                    // and only the band rows off the diagonal are scanned.
                    norm = 1.0;
                    if (b == MatrixTriangle.Upper)
                    {
                        for (int column = 0; column < e; column++)
                        {
                            Array1D<Complex<double>> columnValues = i.Column(column);
                            // Rows run from max(f - column, 0) up to f - 1, the band rows above
                            // diagonal row f that fall inside the matrix. Example with f = 2:
                            // column 0 scans nothing, column 1 scans row 1, and columns 2 and
                            // later scan rows 0 and 1.
                            for (int row = Math.Max(f - column + 1, 1) - 1; row < f; row++)
                            {
                                value = Complex<double>.Abs(columnValues[row]);
                                // A value replaces the running maximum when it is larger or
                                // whenever O(value) returns true.
                                if (norm < value || O(value))
                                {
                                    norm = value;
                                }
                            }
                        }
                    }
                    else
                    {
                        for (int column = 0; column < e; column++)
                        {
                            Array1D<Complex<double>> columnValues = i.Column(column);
                            // Band row 0, the diagonal, is skipped. Rows stop before min(e -
                            // column, f + 1), so the last columns, which have fewer entries below
                            // the diagonal, stay inside the matrix. Example with e = 4, f = 2:
                            // column 2 scans row 1 only, and column 3 scans nothing.
                            for (int row = 1; row < Math.Min(e - column, f + 1); row++)
                            {
                                value = Complex<double>.Abs(columnValues[row]);
                                if (norm < value || O(value))
                                {
                                    norm = value;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // The stored diagonal is included here, so the maximum starts at zero.
                    norm = 0.0;
                    if (b == MatrixTriangle.Upper)
                    {
                        for (int column = 0; column < e; column++)
                        {
                            Array1D<Complex<double>> columnValues = i.Column(column);
                            // row <= f includes the diagonal at band row f, unlike the unit case
                            // above.
                            for (int row = Math.Max(f - column + 1, 1) - 1; row <= f; row++)
                            {
                                value = Complex<double>.Abs(columnValues[row]);
                                if (norm < value || O(value))
                                {
                                    norm = value;
                                }
                            }
                        }
                    }
                    else
                    {
                        for (int column = 0; column < e; column++)
                        {
                            Array1D<Complex<double>> columnValues = i.Column(column);
                            // Starting at band row 0 includes the diagonal.
                            for (int row = 0; row < Math.Min(e - column, f + 1); row++)
                            {
                                value = Complex<double>.Abs(columnValues[row]);
                                if (norm < value || O(value))
                                {
                                    norm = value;
                                }
                            }
                        }
                    }
                }
            }
            else if (a == MatrixNorm.OneNorm || a == MatrixNorm.OneNorm)
            {
                norm = 0.0;
                // Column sums: with a unit diagonal each column sum starts at 1 in place of its
                // stored diagonal entry. The result is the largest column sum.
                unitDiagonal = (c == MatrixDiagonal.UnitDiagonal);
                if (b == MatrixTriangle.Upper)
                {
                    for (int column = 0; column < e; column++)
                    {
                        Array1D<Complex<double>> columnValues = i.Column(column);
                        if (unitDiagonal)
                        {
                            value = 1.0;
                            // Same row range as the Maximum branch: max(f - column, 0) to f - 1,
                            // which leaves out the diagonal.
                            for (int row = Math.Max(f - column + 1, 1) - 1; row < f; row++)
                            {
                                value += Complex<double>.Abs(columnValues[row]);
                            }
                        }
                        else
                        {
                            value = 0.0;
                            for (int row = Math.Max(f - column + 1, 1) - 1; row <= f; row++)
                            {
                                value += Complex<double>.Abs(columnValues[row]);
                            }
                        }
                        if (norm < value || O(value))
                        {
                            norm = value;
                        }
                    }
                }
                else
                {
                    for (int column = 0; column < e; column++)
                    {
                        Array1D<Complex<double>> columnValues = i.Column(column);
                        if (unitDiagonal)
                        {
                            value = 1.0;
                            // Starting at row 1 skips the stored diagonal, whose place the initial
                            // 1 takes.
                            for (int row = 1; row < Math.Min(e - column, f + 1); row++)
                            {
                                value += Complex<double>.Abs(columnValues[row]);
                            }
                        }
                        else
                        {
                            value = 0.0;
                            for (int row = 0; row < Math.Min(e - column, f + 1); row++)
                            {
                                value += Complex<double>.Abs(columnValues[row]);
                            }
                        }
                        if (norm < value || O(value))
                        {
                            norm = value;
                        }
                    }
                }
            }
            else if (a == MatrixNorm.InfinityNorm)
            {
                // Row sums cannot be read down a column of band storage, so each column adds the
                // modulus of each of its entries to k at that entry's matrix row. The norm is the
                // largest of the e sums, and k is left holding the row sums on return.
                norm = 0.0;
                if (b == MatrixTriangle.Upper)
                {
                    if (c == MatrixDiagonal.UnitDiagonal)
                    {
                        // Each row sum starts at 1 for its implicit diagonal entry.
                        VectorOperations.SetValue<double>(e, 1.0, k);
                        for (int column = 0; column < e; column++)
                        {
                            Array1D<Complex<double>> columnValues = i.Column(column);
                            // offset turns a matrix row into a band row: band row = f - column +
                            // row. Example with f = 2, column 3: the loop starts at max(0, 3 - 2)
                            // = 1, so rows 1 and 2 map to band rows 0 and 1. Diagonal row 3 maps
                            // to band row 2 and is added only in the non-unit branch below.
                            int offset = f - column;
                            for (int row = Math.Max(1, column - f + 1) - 1; row < column; row++)
                            {
                                k[row] += Complex<double>.Abs(columnValues[offset + row]);
                            }
                        }
                    }
                    else
                    {
                        VectorOperations.SetValue<double>(e, 0.0, k);
                        for (int column = 0; column < e; column++)
                        {
                            Array1D<Complex<double>> columnValues = i.Column(column);
                            int offset = f - column;
                            // row <= column includes the diagonal entry of each column in its row
                            // sum.
                            for (int row = Math.Max(1, column - f + 1) - 1; row <= column; row++)
                            {
                                k[row] += Complex<double>.Abs(columnValues[offset + row]);
                            }
                        }
                    }
                }
                else if (c == MatrixDiagonal.UnitDiagonal)
                {
                    VectorOperations.SetValue<double>(e, 1.0, k);
                    for (int column = 0; column < e; column++)
                    {
                        Array1D<Complex<double>> columnValues = i.Column(column);
                        // offset is -column, so band row = row - column. Starting at column + 1
                        // skips the diagonal at band row 0. Stopping before min(e, column + f + 1)
                        // keeps the rows within the band and within the matrix.
                        int offset = 1 - column - 1;
                        for (int row = column + 1; row < Math.Min(e, column + f + 1); row++)
                        {
                            k[row] += Complex<double>.Abs(columnValues[offset + row]);
                        }
                    }
                }
                else
                {
                    VectorOperations.SetValue<double>(e, 0.0, k);
                    for (int column = 0; column < e; column++)
                    {
                        Array1D<Complex<double>> columnValues = i.Column(column);
                        int offset = 1 - column - 1;
                        // Starting at row = column adds each diagonal entry as well.
                        for (int row = column; row < Math.Min(e, column + f + 1); row++)
                        {
                            k[row] += Complex<double>.Abs(columnValues[offset + row]);
                        }
                    }
                }
                // Picks the largest row sum with the same replacement test as the other branches.
                for (int row = 0; row < e; row++)
                {
                    value = k[row];
                    if (norm < value || O(value))
                    {
                        norm = value;
                    }
                }
            }
            else if (a == MatrixNorm.EuclideanNorm || a == MatrixNorm.EuclideanNorm)
            {
                // Each column's band segment is passed to AB together with scale and value by
                // reference. The norm is scale * sqrt(value) once all columns have been passed.
                if (b == MatrixTriangle.Upper)
                {
                    if (c == MatrixDiagonal.UnitDiagonal)
                    {
                        // Starting from scale 1 and value e makes scale * sqrt(value) equal
                        // sqrt(e) before any column is added, which accounts for the e unit
                        // diagonal entries. The loops then pass only off-diagonal entries.
                        scale = 1.0;
                        value = e;
                        // With f = 0 there are no off-diagonal rows, so the pair stays at its
                        // starting values.
                        if (f > 0)
                        {
                            // Column 0 has nothing above the diagonal, so the loop starts at 1.
                            // Each call passes min(column, f) entries starting at band row max(f -
                            // column, 0). Example with f = 2: column 1 passes one entry from row
                            // 1, and column 3 passes rows 0 and 1.
                            for (int column = 1; column < e; column++)
                            {
                                AB(Math.Min(column, f), (ArraySlice<Complex<double>>)i.ColumnFrom(Math.Max(f - column + 1, 1) - 1, column), ref scale, ref value);
                            }
                        }
                    }
                    else
                    {
                        // In the non-unit cases the pair starts at scale 0 and value 1, and the
                        // diagonal is passed with the other entries.
                        scale = 0.0;
                        value = 1.0;
                        for (int column = 0; column < e; column++)
                        {
                            // The count min(column + 1, f + 1) reaches down to diagonal row f.
                            // Example with f = 2: column 1 passes band rows 1 and 2.
                            AB(Math.Min(column + 1, f + 1), (ArraySlice<Complex<double>>)i.ColumnFrom(Math.Max(f - column + 1, 1) - 1, column), ref scale, ref value);
                        }
                    }
                }
                else if (c == MatrixDiagonal.UnitDiagonal)
                {
                    scale = 1.0;
                    value = e;
                    if (f > 0)
                    {
                        // The last column has nothing below its diagonal, so columns run only up
                        // to e - 2. Each column passes min(e - column - 1, f) entries starting at
                        // band row 1.
                        for (int column = 0; column <= e - 2; column++)
                        {
                            AB(Math.Min(e - column - 1, f), (ArraySlice<Complex<double>>)i.ColumnFrom(1, column), ref scale, ref value);
                        }
                    }
                }
                else
                {
                    scale = 0.0;
                    value = 1.0;
                    for (int column = 0; column < e; column++)
                    {
                        // Passes each whole column from band row 0, min(e - column, f + 1)
                        // entries, diagonal included.
                        AB(Math.Min(e - column, f + 1), (ArraySlice<Complex<double>>)i.Column(column), ref scale, ref value);
                    }
                }
                norm = scale * Math.Sqrt(value);
            }
            // A norm kind matched by no branch leaves norm at 0.
            return norm;
        }

        /// <summary>
        /// Permutes the first c columns of e in place, swapping b entries per column, by the
        /// 1-based permutation in f. With a true, input column f[j] - 1 ends at column j. With a
        /// false, input column j ends at column f[j] - 1. Example with f = {2, 3, 1} on columns A,
        /// B, C: a true gives B, C, A, and a false gives C, A, B.
        /// </summary>
        public static void O(bool a, int b, int c, Extreme.Collections.Array2D<Mathematics.Complex<double>> e, Extreme.Collections.Array1D<int> f)
        {
            // Zero or one column needs no move, and f is returned unchanged.
            if (c <= 1)
            {
                return;
            }
            // Negating every entry marks each position as not yet placed. Each position is flipped
            // back to positive when it is handled, so a valid permutation comes back in f as it
            // went in.
            for (int index = 0; index < c; index++)
            {
                f[index] = -f[index];
            }
            if (a)
            {
                for (int index = 0; index < c; index++)
                {
                    if (f[index] <= 0)
                    {
                        // Walks the cycle that starts at index. Each swap moves the column f
                        // points to into the current position, and the walk ends on reaching an
                        // entry already positive, which closes the cycle. In the example, index 0
                        // swaps columns 0 and 1, then columns 1 and 2, then stops at f[0].
                        int current = index;
                        f[current] = -f[current];
                        int next = f[current] - 1;
                        while (f[next] <= 0)
                        {
                            VectorOperations.Swap<Complex<double>>(b, e.Column(current), e.Column(next));
                            f[next] = -f[next];
                            current = next;
                            next = f[next] - 1;
                        }
                    }
                }
            }
            else
            {
                for (int index = 0; index < c; index++)
                {
                    // The backward pass keeps target fixed at column index and swaps it with each
                    // column along the cycle until the cycle returns to index.
                    Array1D<Complex<double>> target = e.Column(index);
                    if (f[index] <= 0)
                    {
                        f[index] = -f[index];
                        int next = f[index] - 1;
                        while (next != index)
                        {
                            VectorOperations.Swap<Complex<double>>(b, target, e.Column(next));
                            f[next] = -f[next];
                            next = f[next] - 1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Takes real values b, e, f, k and complex values c, i. It returns cosine and complex sine
        /// pairs (l, m), (n, p) and (q, r) built from the values BB and the three-output O produce.
        /// a selects which cross term is formed and which way the rotated combinations are built.
        /// </summary>
        public static void O(bool a, double b, Extreme.Mathematics.Complex<double> c, double e, double f, Extreme.Mathematics.Complex<double> i, double k, out double l, out Extreme.Mathematics.Complex<double> m, out double n, out Extreme.Mathematics.Complex<double> p, out double q, out Extreme.Mathematics.Complex<double> r)
        {
            // Every out parameter is set to zero first; each branch below then overwrites all six.
            l = 0.0;
            m = Complex<double>.Zero;
            n = 0.0;
            p = Complex<double>.Zero;
            q = 0.0;
            r = Complex<double>.Zero;
            double smallSingularValue = 0.0;
            double largeSingularValue = 0.0;
            double sinRight = 0.0;
            double cosRight = 0.0;
            double sinLeft = 0.0;
            double cosLeft = 0.0;
            Complex<double> phase = Complex<double>.Zero;
            Complex<double> radius = Complex<double>.Zero;
            // The delegate is read from the static field cr.fae. When it is still null, it is
            // built from cr.ezo.NB and stored back, so later calls reuse it.
            Func<Complex<double>, double> norm1 = cr.fae;
            if (norm1 == null)
            {
                norm1 = new Func<Complex<double>, double>(cr.ezo.NB);
                cr.fae = norm1;
            }
            if (a)
            {
                // When a is true the inputs are reduced to the products b*k and e*f and the
                // complex cross term c*f - b*i.
                double a1b3 = b * k;
                double a3b1 = e * f;
                Complex<double> offDiagonal = ComplexDoubleOperations.Subtract(ComplexDoubleOperations.Multiply(c, f), ComplexDoubleOperations.Multiply((Complex<double>)b, i));
                double offDiagonalAbs = Complex<double>.Abs(offDiagonal);
                // phase defaults to 1 when the cross term is zero, which avoids dividing by a zero
                // modulus. Otherwise it is the cross term divided by its modulus.
                phase = new Complex<double>(1.0);
                if (offDiagonalAbs != 0.0)
                {
                    phase = ComplexDoubleOperations.Divide(offDiagonal, offDiagonalAbs);
                }
                // BB receives the two products and the cross-term modulus. Of its outputs, only
                // the two sine and cosine pairs are used later in the method.
                BB(a1b3, offDiagonalAbs, a3b1, out smallSingularValue, out largeSingularValue, out sinRight, out cosRight, out sinLeft, out cosLeft);
                // If either cosine is at least as large in magnitude as its sine, rotated
                // first-position combinations of both triples are built from the cosine terms.
                // Otherwise the else branch builds second-position combinations from the sine
                // terms.
                if (Math.Abs(cosLeft) >= Math.Abs(sinLeft) || Math.Abs(cosRight) >= Math.Abs(sinRight))
                {
                    double ua11Real = cosLeft * b;
                    Complex<double> ua12 = ComplexDoubleOperations.Add(ComplexDoubleOperations.Multiply((Complex<double>)cosLeft, c), ComplexDoubleOperations.Multiply(ComplexDoubleOperations.Multiply(phase, sinLeft), e));
                    double vb11Real = cosRight * f;
                    Complex<double> vb12 = ComplexDoubleOperations.Add(ComplexDoubleOperations.Multiply((Complex<double>)cosRight, i), ComplexDoubleOperations.Multiply(ComplexDoubleOperations.Multiply(phase, sinRight), k));
                    // aua12 and avb12 bound the rotated off-diagonal entries from the input
                    // magnitudes. The test below keeps the candidate with the smaller ratio of
                    // this bound to its rotated size. A candidate whose size is exactly zero is
                    // never chosen, and the other one is used instead.
                    double aua12 = Math.Abs(cosLeft) * norm1.Invoke(c) + Math.Abs(sinLeft) * Math.Abs(e);
                    double avb12 = Math.Abs(cosRight) * norm1.Invoke(i) + Math.Abs(sinRight) * Math.Abs(k);
                    if (Math.Abs(ua11Real) + norm1.Invoke(ua12) == 0.0)
                    {
                        O(-new Complex<double>(vb11Real), Complex<double>.Conjugate(vb12), out q, out r, out radius);
                    }
                    else if (Math.Abs(vb11Real) + norm1.Invoke(vb12) == 0.0)
                    {
                        O(-new Complex<double>(ua11Real), Complex<double>.Conjugate(ua12), out q, out r, out radius);
                    }
                    else if (aua12 / (Math.Abs(ua11Real) + norm1.Invoke(ua12)) <= avb12 / (Math.Abs(vb11Real) + norm1.Invoke(vb12)))
                    {
                        O(-new Complex<double>(ua11Real), Complex<double>.Conjugate(ua12), out q, out r, out radius);
                    }
                    else
                    {
                        O(-new Complex<double>(vb11Real), Complex<double>.Conjugate(vb12), out q, out r, out radius);
                    }
                    // The cosines pass through unchanged, and each sine output is the sine times
                    // phase, negated.
                    l = cosLeft;
                    m = -ComplexDoubleOperations.Multiply(phase, sinLeft);
                    n = cosRight;
                    p = -ComplexDoubleOperations.Multiply(phase, sinRight);
                }
                else
                {
                    // Second-position combinations use the conjugate phase, and the same selection
                    // rule picks which pair feeds O. Here l and n take the sines, while m and p
                    // take phase times the cosines.
                    Complex<double> ua21 = -ComplexDoubleOperations.Multiply(ComplexDoubleOperations.Multiply(Complex<double>.Conjugate(phase), sinLeft), b);
                    Complex<double> ua22 = ComplexDoubleOperations.Add(-ComplexDoubleOperations.Multiply(ComplexDoubleOperations.Multiply(Complex<double>.Conjugate(phase), sinLeft), c), cosLeft * e);
                    Complex<double> vb21 = -ComplexDoubleOperations.Multiply(ComplexDoubleOperations.Multiply(Complex<double>.Conjugate(phase), sinRight), f);
                    Complex<double> vb22 = ComplexDoubleOperations.Add(-ComplexDoubleOperations.Multiply(ComplexDoubleOperations.Multiply(Complex<double>.Conjugate(phase), sinRight), i), cosRight * k);
                    double aua22 = Math.Abs(sinLeft) * norm1.Invoke(c) + Math.Abs(cosLeft) * Math.Abs(e);
                    double avb22 = Math.Abs(sinRight) * norm1.Invoke(i) + Math.Abs(cosRight) * Math.Abs(k);
                    if (norm1.Invoke(ua21) + norm1.Invoke(ua22) == 0.0)
                    {
                        O(-Complex<double>.Conjugate(vb21), Complex<double>.Conjugate(vb22), out q, out r, out radius);
                    }
                    else if (norm1.Invoke(vb21) + Complex<double>.Abs(vb22) == 0.0)
                    {
                        O(-Complex<double>.Conjugate(ua21), Complex<double>.Conjugate(ua22), out q, out r, out radius);
                    }
                    else if (aua22 / (norm1.Invoke(ua21) + norm1.Invoke(ua22)) <= avb22 / (norm1.Invoke(vb21) + norm1.Invoke(vb22)))
                    {
                        O(-Complex<double>.Conjugate(ua21), Complex<double>.Conjugate(ua22), out q, out r, out radius);
                    }
                    else
                    {
                        O(-Complex<double>.Conjugate(vb21), Complex<double>.Conjugate(vb22), out q, out r, out radius);
                    }
                    l = sinLeft;
                    m = ComplexDoubleOperations.Multiply(phase, cosLeft);
                    n = sinRight;
                    p = ComplexDoubleOperations.Multiply(phase, cosRight);
                }
            }
            else
            {
                // When a is false the cross term is c*k - e*i. The right pair now rotates the b,
                // c, e triple and the left pair rotates f, i, k, the reverse of the a-true case.
                double a1b3 = b * k;
                double a3b1 = e * f;
                Complex<double> offDiagonal = ComplexDoubleOperations.Subtract(ComplexDoubleOperations.Multiply(c, k), ComplexDoubleOperations.Multiply((Complex<double>)e, i));
                double offDiagonalAbs = Complex<double>.Abs(offDiagonal);
                phase = new Complex<double>(1.0);
                if (offDiagonalAbs != 0.0)
                {
                    phase = ComplexDoubleOperations.Divide(offDiagonal, offDiagonalAbs);
                }
                BB(a1b3, offDiagonalAbs, a3b1, out smallSingularValue, out largeSingularValue, out sinRight, out cosRight, out sinLeft, out cosLeft);
                if (Math.Abs(cosRight) >= Math.Abs(sinRight) || Math.Abs(cosLeft) >= Math.Abs(sinLeft))
                {
                    Complex<double> ua21 = ComplexDoubleOperations.Add(-ComplexDoubleOperations.Multiply(ComplexDoubleOperations.Multiply(phase, sinRight), b), ComplexDoubleOperations.Multiply((Complex<double>)cosRight, c));
                    double ua22Real = cosRight * e;
                    Complex<double> vb21 = ComplexDoubleOperations.Add(-ComplexDoubleOperations.Multiply(ComplexDoubleOperations.Multiply(phase, sinLeft), f), ComplexDoubleOperations.Multiply((Complex<double>)cosLeft, i));
                    double vb22Real = cosLeft * k;
                    double aua21 = Math.Abs(sinRight) * Math.Abs(b) + Math.Abs(cosRight) * norm1.Invoke(c);
                    double avb21 = Math.Abs(sinLeft) * Math.Abs(f) + Math.Abs(cosLeft) * norm1.Invoke(i);
                    // Same zero-size fallback and ratio test as above. The chosen candidate is
                    // passed unnegated and unconjugated in this case.
                    if (norm1.Invoke(ua21) + Math.Abs(ua22Real) == 0.0)
                    {
                        O(new Complex<double>(vb22Real), vb21, out q, out r, out radius);
                    }
                    else if (norm1.Invoke(vb21) + Math.Abs(vb22Real) == 0.0)
                    {
                        O(new Complex<double>(ua22Real), ua21, out q, out r, out radius);
                    }
                    else if (aua21 / (norm1.Invoke(ua21) + Math.Abs(ua22Real)) <= avb21 / (norm1.Invoke(vb21) + Math.Abs(vb22Real)))
                    {
                        O(new Complex<double>(ua22Real), ua21, out q, out r, out radius);
                    }
                    else
                    {
                        O(new Complex<double>(vb22Real), vb21, out q, out r, out radius);
                    }
                    // The outputs use the conjugate phase: l and n are the right and left cosines,
                    // and m and p are the matching negated sines times that phase.
                    l = cosRight;
                    m = -ComplexDoubleOperations.Multiply(Complex<double>.Conjugate(phase), sinRight);
                    n = cosLeft;
                    p = -ComplexDoubleOperations.Multiply(Complex<double>.Conjugate(phase), sinLeft);
                }
                else
                {
                    Complex<double> ua11 = ComplexDoubleOperations.Add((Complex<double>)(cosRight * b), ComplexDoubleOperations.Multiply(ComplexDoubleOperations.Multiply(Complex<double>.Conjugate(phase), sinRight), c));
                    Complex<double> ua12 = ComplexDoubleOperations.Multiply(ComplexDoubleOperations.Multiply(Complex<double>.Conjugate(phase), sinRight), e);
                    Complex<double> vb11 = ComplexDoubleOperations.Add((Complex<double>)(cosLeft * f), ComplexDoubleOperations.Multiply(ComplexDoubleOperations.Multiply(Complex<double>.Conjugate(phase), sinLeft), i));
                    Complex<double> vb12 = ComplexDoubleOperations.Multiply(ComplexDoubleOperations.Multiply(Complex<double>.Conjugate(phase), sinLeft), k);
                    double aua11 = Math.Abs(cosRight) * Math.Abs(b) + Math.Abs(sinRight) * norm1.Invoke(c);
                    double avb11 = Math.Abs(cosLeft) * Math.Abs(f) + Math.Abs(sinLeft) * norm1.Invoke(i);
                    if (norm1.Invoke(ua11) + norm1.Invoke(ua12) == 0.0)
                    {
                        O(vb12, vb11, out q, out r, out radius);
                    }
                    else if (norm1.Invoke(vb11) + norm1.Invoke(vb12) == 0.0)
                    {
                        O(ua12, ua11, out q, out r, out radius);
                    }
                    else if (aua11 / (norm1.Invoke(ua11) + norm1.Invoke(ua12)) <= avb11 / (norm1.Invoke(vb11) + norm1.Invoke(vb12)))
                    {
                        O(ua12, ua11, out q, out r, out radius);
                    }
                    else
                    {
                        O(vb12, vb11, out q, out r, out radius);
                    }
                    // In the sine-dominant case the roles swap: l and n take the sines, and m and
                    // p take the conjugate phase times the cosines.
                    l = sinRight;
                    m = ComplexDoubleOperations.Multiply(Complex<double>.Conjugate(phase), cosRight);
                    n = sinLeft;
                    p = ComplexDoubleOperations.Multiply(Complex<double>.Conjugate(phase), cosLeft);
                }
            }
        }

        /// <summary>
        /// Works on the first a entries of slices b and c, overwrites both, and returns in e the
        /// first output AB gives for three moduli gathered along the way.
        /// </summary>
        public static void O(int a, ArraySlice<Mathematics.Complex<double>> b, ArraySlice<Mathematics.Complex<double>> c, out double e)
        {
            e = 0.0;
            LinearAlgebraOperations<double> linearAlgebra = CoreImplementations<double>.LinearAlgebra;
            Complex<double> one = Complex<double>.One;
            double largest = 0.0;
            Complex<double> tau = Complex<double>.Zero;
            Array1D<Complex<double>> x = b.AsArray1D();
            int strideX = b.Stride;
            Array1D<Complex<double>> y = c.AsArray1D();
            int strideY = c.Stride;
            // With a <= 1 nothing is touched and e is 0.
            if (a <= 1)
            {
                e = 0.0;
            }
            else
            {
                // first refers to b's leading element in its backing array so that Z can update it
                // in place. The rest of b, starting one stride later, goes to Z as a separate
                // view. Z also returns tau.
                ref Complex<double> first = ref x.Values[b.GetIndex(0)];
                Z(a, ref first, x.From(strideX, strideX), out tau);
                // a11 is read after Z so it holds what Z left in b's first entry. That entry is
                // then set to one, so the dot product and update below use one there. It is not
                // restored, so b keeps the one on return.
                Complex<double> a11 = x[0];
                x[0] = one;
                // factor is the negation of ConjugateMultiply applied to tau and the conjugate dot
                // product of b and c over a entries. MultiplyAndAddInPlace then updates c with
                // factor and b.
                Complex<double> factor = -Complex<double>.ConjugateMultiply(tau, linearAlgebra.ConjugateDotProduct(a, b, c));
                linearAlgebra.MultiplyAndAddInPlace(a, factor, b, c);
                // The second Z runs on c from its second element over a - 1 entries. Only after
                // this are c's first two elements read as a12 and a22.
                Z(a - 1, ref y.Values[c.GetIndex(strideY)], y.From(2 * strideY, strideY), out tau);
                Complex<double> a12 = y[0];
                Complex<double> a22 = y[strideY];
                // largest is written by AB but not used further; only e is returned.
                AB(Complex<double>.Abs(a11), Complex<double>.Abs(a12), Complex<double>.Abs(a22), out e, out largest);
            }
        }
    }
}
