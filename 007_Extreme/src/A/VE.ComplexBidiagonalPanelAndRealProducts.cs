/*
 * Operates on column-major arrays whose complex entries are built on the generic real type T0. Z
 * handles the first nb columns and rows of a. For each leading element it calls V, stores the real
 * part of the result in d or e and a scalar in tauq or taup, and fills X and Y with products for
 * the trailing part of a. The mixed real/complex overloads copy a real triangle into a complex
 * matrix, or form a complex-by-real product as two real products staged in rwork. The last O
 * reorders columns of x by a 1-based index list.
 */
namespace A {
    using System;
    using Extreme;
    using Extreme.Collections;
    using Extreme.Mathematics;

    internal partial class VE<T0> {

        /// <summary>
        /// Step j reads only entries of a, x and y that steps 0..j-1 have already updated, so the
        /// loop must run in increasing j and x, y must hold at least nb columns. a is overwritten
        /// in place: saved values go to d, e, tauq and taup, and the leading positions of processed
        /// columns and rows are left as one.
        /// </summary>
        public static void Z(int m, int n, int nb, Array2D<Complex<T0>> a, Array1D<T0> d, Array1D<T0> e, Array1D<Complex<T0>> tauq, Array1D<Complex<T0>> taup, Array2D<Complex<T0>> x, Array2D<Complex<T0>> y) {
            var arrayOperations = CoreImplementations<T0>.LinearAlgebra;
            int j = 0;
            var h = Complex<T0>.Zero;
            int lda = a.LeadingDimension; var ldx = x.LeadingDimension; var ldy = y.LeadingDimension;
            // With an empty matrix nothing is written, not even d or e.
            if (m <= 0 || n <= 0) {
                return;
            }
            // For tall or square input, column j is handled before row j and feeds d and tauq.
            // Wide input takes the else branch, where the roles of rows and columns swap.
            if (m >= n) {
                for (j = 0; j < nb; j++) {
                    // The O calls come in pairs around each product, so whatever O does to y's row
                    // j is undone once the product has used it.
                    O(j, y.Row(j));
                    arrayOperations.MultiplyAndAddInPlace(TransposeOperation.None, m - j, j, Operations<Complex<T0>>.Negate(Complex<T0>.One), a.From(j, 0), y.Row(j), Complex<T0>.One, a.ColumnFrom(j, j));
                    O(j, y.Row(j));
                    arrayOperations.MultiplyAndAddInPlace(TransposeOperation.None, m - j, j, Operations<Complex<T0>>.Negate(Complex<T0>.One), x.From(j, 0), a.Column(j), Complex<T0>.One, a.ColumnFrom(j, j));
                    h = a[j, j];
                    // The tail view starts at row Math.Min(j + 2, m) - 1. For m = 5 and j = 1 it
                    // starts at row 2, just below the diagonal. For j = 4 it clamps to row 4
                    // instead of running past the last row.
                    V(m - j, ref h, a.ColumnFrom(Math.Min(j + 2, m) - 1, j), out tauq.Values[tauq.GetIndex(j)]);
                    d[j] = h.Re;
                    if (j + 1 < n) {
                        // d[j] already holds the value, so the diagonal is set to one and column j
                        // of a can serve as a full vector in the products below.
                        a[j, j] = Complex<T0>.One;
                        // These five calls build y(j+1:n, j) as the conjugate-transposed trailing
                        // block of a times column j. From that they subtract earlier Y columns and
                        // earlier rows of a, each weighted by a short product.
                        arrayOperations.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, m - j, n - j - 1, Complex<T0>.One, a.From(j, j + 1), a.ColumnFrom(j, j), Complex<T0>.Zero, y.ColumnFrom(j + 1, j));
                        arrayOperations.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, m - j, j, Complex<T0>.One, a.From(j, 0), a.ColumnFrom(j, j), Complex<T0>.Zero, y.Column(j));
                        arrayOperations.MultiplyAndAddInPlace(TransposeOperation.None, n - j - 1, j, Operations<Complex<T0>>.Negate(Complex<T0>.One), y.From(j + 1, 0), y.Column(j), Complex<T0>.One, y.ColumnFrom(j + 1, j));
                        arrayOperations.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, m - j, j, Complex<T0>.One, x.From(j, 0), a.ColumnFrom(j, j), Complex<T0>.Zero, y.Column(j));
                        arrayOperations.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, j, n - j - 1, Operations<Complex<T0>>.Negate(Complex<T0>.One), a.From(0, j + 1), y.Column(j), Complex<T0>.One, y.ColumnFrom(j + 1, j));
                        // Only the entries below row j are scaled by tauq[j]. The top rows of y's
                        // column j stay as workspace values.
                        arrayOperations.MultiplyInPlace(n - j - 1, tauq[j], y.ColumnFrom(j + 1, j));
                        O(n - j - 1, a.RowFrom(j, j + 1));

                        O(j + 1, a.Row(j));
                        // The row length j + 1 includes the one just written at a[j, j], so the
                        // current column joins the update of row j.
                        arrayOperations.MultiplyAndAddInPlace(TransposeOperation.None, n - j - 1, j + 1, Operations<Complex<T0>>.Negate(Complex<T0>.One), y.From(j + 1, 0), a.Row(j), Complex<T0>.One, a.RowFrom(j, j + 1));
                        O(j + 1, a.Row(j));

                        O(j, x.Row(j));
                        arrayOperations.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, j, n - j - 1, Operations<Complex<T0>>.Negate(Complex<T0>.One), a.From(0, j + 1), x.Row(j), Complex<T0>.One, a.RowFrom(j, j + 1));
                        O(j, x.Row(j));

                        // When j + 1 = n - 1 the row tail has length one, and Math.Min(j + 3, n) -
                        // 1 keeps the view at column j + 1.
                        h = a[j, j + 1];
                        V(n - j - 1, ref h, a.RowFrom(j, Math.Min(j + 3, n) - 1), out taup.Values[taup.GetIndex(j)]);
                        e[j] = h.Re; a[j, j + 1] = Complex<T0>.One;

                        // X's column j is built with the same pattern used for y, using row j of a
                        // past the diagonal. Rows 0..j of x's column j are workspace.
                        arrayOperations.MultiplyAndAddInPlace(TransposeOperation.None, m - j - 1, n - j - 1, Complex<T0>.One, a.From(j + 1, j + 1), a.RowFrom(j, j + 1), Complex<T0>.Zero, x.ColumnFrom(j + 1, j));
                        arrayOperations.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, n - j - 1, j + 1, Complex<T0>.One, y.From(j + 1, 0), a.RowFrom(j, j + 1), Complex<T0>.Zero, x.Column(j));
                        arrayOperations.MultiplyAndAddInPlace(TransposeOperation.None, m - j - 1, j + 1, Operations<Complex<T0>>.Negate(Complex<T0>.One), a.From(j + 1, 0), x.Column(j), Complex<T0>.One, x.ColumnFrom(j + 1, j));
                        arrayOperations.MultiplyAndAddInPlace(TransposeOperation.None, j, n - j - 1, Complex<T0>.One, a.From(0, j + 1), a.RowFrom(j, j + 1), Complex<T0>.Zero, x.Column(j));
                        arrayOperations.MultiplyAndAddInPlace(TransposeOperation.None, m - j - 1, j, Operations<Complex<T0>>.Negate(Complex<T0>.One), x.From(j + 1, 0), x.Column(j), Complex<T0>.One, x.ColumnFrom(j + 1, j));
                        arrayOperations.MultiplyInPlace(m - j - 1, taup[j], x.ColumnFrom(j + 1, j));

                        O(n - j - 1, a.RowFrom(j, j + 1));
                    }
                }
                return;
            } else {
                // For wide input (m < n), row j produces d[j] through taup, and the subdiagonal
                // column produces e[j] through tauq.
                for (j = 0; j < nb; j++) {
                    O(n - j, a.RowFrom(j, j));

                    O(j, a.Row(j));
                    arrayOperations.MultiplyAndAddInPlace(TransposeOperation.None, n - j, j, Operations<Complex<T0>>.Negate(Complex<T0>.One), y.From(j, 0), a.Row(j), Complex<T0>.One, a.RowFrom(j, j));
                    O(j, a.Row(j));

                    O(j, x.Row(j));
                    arrayOperations.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, j, n - j, Operations<Complex<T0>>.Negate(Complex<T0>.One), a.From(0, j), x.Row(j), Complex<T0>.One, a.RowFrom(j, j));
                    O(j, x.Row(j));

                    h = a[j, j];
                    // The row view starts at column Math.Min(j + 2, n) - 1. For example, n = 6 and
                    // j = 2 gives column 3.
                    V(n - j, ref h, a.RowFrom(j, Math.Min(j + 2, n) - 1), out taup.Values[taup.GetIndex(j)]);
                    d[j] = h.Re; 
                    // On the last row (j = m - 1) there is no column below the diagonal. Only the
                    // second O on the row is applied, matching the call at the top of the step.
                    if (j + 1 < m) {
                        a[j, j] = Complex<T0>.One;
                        arrayOperations.MultiplyAndAddInPlace(TransposeOperation.None, m - j - 1, n - j, Complex<T0>.One, a.From(j + 1, j), a.RowFrom(j, j), Complex<T0>.Zero, x.ColumnFrom(j + 1, j));
                        arrayOperations.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, n - j, j, Complex<T0>.One, y.From(j, 0), a.RowFrom(j, j), Complex<T0>.Zero, x.Column(j));
                        arrayOperations.MultiplyAndAddInPlace(TransposeOperation.None, m - j - 1, j, Operations<Complex<T0>>.Negate(Complex<T0>.One), a.From(j + 1, 0), x.Column(j), Complex<T0>.One, x.ColumnFrom(j + 1, j));

                        arrayOperations.MultiplyAndAddInPlace(TransposeOperation.None, j, n - j, Complex<T0>.One, a.From(0, j), a.RowFrom(j, j), Complex<T0>.Zero, x.Column(j));
                        arrayOperations.MultiplyAndAddInPlace(TransposeOperation.None, m - j - 1, j, Operations<Complex<T0>>.Negate(Complex<T0>.One), x.From(j+1,0), x.Column(j), Complex<T0>.One, x.ColumnFrom(j+1,j));
                        arrayOperations.MultiplyInPlace(m - j - 1, taup[j], x.ColumnFrom(j+1,j));

                        O(n - j, a.RowFrom(j, j));

                        O(j, y.Row(j));
                        arrayOperations.MultiplyAndAddInPlace(TransposeOperation.None, m - j - 1, j, Operations<Complex<T0>>.Negate(Complex<T0>.One), a.From(j+1, 0), y.Row(j), Complex<T0>.One, a.ColumnFrom(j+1,j));
                        O(j, y.Row(j));

                        arrayOperations.MultiplyAndAddInPlace(TransposeOperation.None, m - j - 1, j + 1, Operations<Complex<T0>>.Negate(Complex<T0>.One), x.From(j+1, 0), a.Column(j), Complex<T0>.One, a.ColumnFrom(j+1,j));

                        h = a[j + 1, j];
                        // h takes the subdiagonal entry a[j+1, j]. After the call, its real part
                        // goes to e[j], and a[j+1, j] is set to one for the Y products that
                        // follow.
                        V(m - j - 1, ref h, a.ColumnFrom(Math.Min(j + 3, m) - 1, j), out tauq.Values[tauq.GetIndex(j)]);
                        e[j] = h.Re; a[j + 1, j] = Complex<T0>.One; 

                        arrayOperations.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, m - j - 1, n - j - 1, Complex<T0>.One, a.From(j+1,j+1), a.ColumnFrom(j+1,j), Complex<T0>.Zero, y.ColumnFrom(j+1, j));

                        arrayOperations.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, m - j - 1, j, Complex<T0>.One, a.From(j+1, 0), a.ColumnFrom(j+1,j), Complex<T0>.Zero, y.Column(j));
                        arrayOperations.MultiplyAndAddInPlace(TransposeOperation.None, n - j - 1, j, Operations<Complex<T0>>.Negate(Complex<T0>.One), y.From(j+1, 0), y.Column(j), Complex<T0>.One, y.ColumnFrom(j+1, j));
                        arrayOperations.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, m - j - 1, j + 1, Complex<T0>.One, x.From(j+1, 0), a.ColumnFrom(j+1,j), Complex<T0>.Zero, y.Column(j));
                        arrayOperations.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, j + 1, n - j - 1, Operations<Complex<T0>>.Negate(Complex<T0>.One), a.From(0,j+1), y.Column(j), Complex<T0>.One, y.ColumnFrom(j+1,j));

                        arrayOperations.MultiplyInPlace(n - j - 1, tauq[j], y.ColumnFrom(j+1,j));
                    } else {
                        O(n - j, a.RowFrom(j, j));
                    }
                }
                return;
            }
        }

        /// <summary>
        /// Copies a real m-by-n matrix into complex b, placing each value in the real part. Upper
        /// copies rows 0..min(j, m-1) of column j, Lower copies rows j..m-1, and any other uplo
        /// copies all rows. Entries outside the chosen triangle are left untouched.
        /// </summary>
        public static void O(MatrixTriangle uplo, int m, int n, Array2D<T0> a, Array2D<Complex<T0>> b) {
            int j = 0;
            int i = 0;
            int lda = a.LeadingDimension; var ldb = b.LeadingDimension;
            if (uplo == MatrixTriangle.Upper) {
                for (j = 0; j < n; j++) {
                    var Bj = b.Column(j);
                    var Aj = a.Column(j);
                    // For m = 3, column 4 of an upper copy still takes only rows 0..2.
                    for (i = 0; i < Math.Min(j + 1, m); i++) {
                        Bj[i] = new Complex<T0>(Aj[i]);
                    }
                }
            } else if (uplo == MatrixTriangle.Lower) {
                for (j = 0; j < n; j++) {
                    var Bj = b.Column(j);
                    var Aj = a.Column(j);
                    for (i = j; i < m; i++) {
                        Bj[i] = new Complex<T0>(Aj[i]);
                    }
                }
            } else {
                for (j = 0; j < n; j++) {
                    var Bj = b.Column(j);
                    var Aj = a.Column(j);
                    for (i = 0; i < m; i++) {
                        Bj[i] = new Complex<T0>(Aj[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Computes c = a·b, where a is complex m-by-n and b is real n-by-n. rwork must hold at
        /// least 2·m·n values: the first m·n hold a's parts and the next m·n hold the product. c
        /// must not share storage with a, because the real pass overwrites c before a's imaginary
        /// parts are read.
        /// </summary>
        public static void O(int m, int n, Array2D<Complex<T0>> a, Array2D<T0> b, Array2D<Complex<T0>> c, Array1D<T0> rwork) {
            var arrayOperations = CoreImplementations<T0>.LinearAlgebra;
            int j = 0;
            int i = 0;
            int ic = 0;
            int ld = a.LeadingDimension; var ldA = b.LeadingDimension; var ldB = c.LeadingDimension;
            if (m == 0 || n == 0) {
                return;
            }
            for (j = 0; j < n; j++) {
                var Aj = a.Column(j);
                i = 0;
                for (i = 0; i < m; i++) {
                    // a's real parts are packed column by column with stride m. The entry (i, j)
                    // lands at j·m + i; for m = 4, entry (1, 2) goes to index 9.
                    rwork[j * m + i] = Aj[i].Re;
                }
            }
            ic = m * n;
            arrayOperations.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, m, n, n, Operations<T0>.One, rwork.AsArray2DFrom(0, m), b, Operations<T0>.Zero, rwork.AsArray2DFrom(ic, m));
            for (j = 0; j < n; j++) {
                var Cj = c.Column(j);
                i = 0;
                for (i = 0; i < m; i++) {
                    Cj[i] = new Complex<T0>(rwork[ic + j * m + i]);
                }
            }
            for (j = 0; j < n; j++) {
                var Aj = a.Column(j);
                i = 0;
                for (i = 0; i < m; i++) {
                    rwork[j * m + i] = Aj[i].Im;
                }
            }
            // The same product is repeated for the imaginary parts. The loop below keeps the real
            // parts already in c and replaces only the imaginary ones.
            arrayOperations.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, m, n, n, Operations<T0>.One, rwork.AsArray2DFrom(0, m), b, Operations<T0>.Zero, rwork.AsArray2DFrom(ic, m));
            for (j = 0; j < n; j++) {
                var Cj = c.Column(j);
                i = 0;
                for (i = 0; i < m; i++) {
                    Cj[i] = new Complex<T0>(Cj[i].Re, rwork[ic + j * m + i]);
                }
            }
        }

        /// <summary>
        /// Computes c = a·b, where a is real m-by-m and b is complex m-by-n. It uses the same
        /// two-pass split and the same 2·m·n layout of rwork as the overload above, and c must not
        /// overlap b.
        /// </summary>
        public static void V(int m, int n, Array2D<T0> a, Array2D<Complex<T0>> b, Array2D<Complex<T0>> c, Array1D<T0> rwork) {
            var arrayOperations = CoreImplementations<T0>.LinearAlgebra;
            int j = 0;
            int i = 0;
            int ic = 0;
            int ld = a.LeadingDimension; var ldA = b.LeadingDimension; var ldB = c.LeadingDimension;
            if (m == 0 || n == 0) {
                return;
            }
            for (j = 0; j < n; j++) {
                var Bj = b.Column(j);
                i = 0;
                for (i = 0; i < m; i++) {
                    rwork[j * m + i] = Bj[i].Re;
                }
            }
            ic = m * n;
            arrayOperations.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, m, n, m, Operations<T0>.One, a, rwork.AsArray2DFrom(0, m), Operations<T0>.Zero, rwork.AsArray2DFrom(ic, m));
            for (j = 0; j < n; j++) {
                var Cj = c.Column(j);
                i = 0;
                for (i = 0; i < m; i++) {
                    Cj[i] = new Complex<T0>(rwork[ic + j * m + i]);
                }
            }
            for (j = 0; j < n; j++) {
                var Bj = b.Column(j);
                i = 0;
                for (i = 0; i < m; i++) {
                    rwork[j * m + i] = Bj[i].Im;
                }
            }
            arrayOperations.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, m, n, m, Operations<T0>.One, a, rwork.AsArray2DFrom(0, m), Operations<T0>.Zero, rwork.AsArray2DFrom(ic, m));
            for (j = 0; j < n; j++) {
                var Cj = c.Column(j);
                i = 0;
                for (i = 0; i < m; i++) {
                    Cj[i] = new Complex<T0>(Cj[i].Re, rwork[ic + j * m + i]);
                }
            }
        }

        /// <summary>
        /// k holds 1-based column positions. Each entry is negated first, so a non-positive value
        /// marks a column whose cycle has not been walked, and every entry ends positive again.
        /// With n ≤ 1, nothing changes.
        /// </summary>
        public static void O(bool forward, int m, int n, Array2D<Complex<T0>> x, Array1D<int> k) {
            int idx = 0;
            int i = 0;
            int j = 0;
            var vt = Complex<T0>.Zero;
            int ldv = x.LeadingDimension;
            if (n <= 1) {
                return;
            }
            for (idx = 0; idx < n; idx++) {
                k[idx] = -k[idx];
            }
            if (forward) {
                // Example with k = {2, 3, 1}: from column 0 the loop calls TIB.Z on columns (0, 1)
                // and then (1, 2). It stops when it reaches k[0], which is already positive.
                for (idx = 0; idx < n; idx++) {
                    if (k[idx] <= 0) {
                        j = idx; k[j] = -k[j];
                        i = k[j] - 1;
                        while (k[i] <= 0) {
                            Extreme.TIB.Z<Complex<T0>>(m, x.Column(j), x.Column(i));
                            k[i] = -k[i];
                            j = i; i = k[i] - 1;
                        }
                    }
                }
            } else {
                // The backward pass keeps column idx fixed and pairs it with each column along the
                // cycle. For the same k it calls TIB.Z on (0, 1) and then (0, 2), stopping when j
                // returns to 0.
                for (idx = 0; idx < n; idx++) {
                    var v = x.Column(idx);
                    if (k[idx] <= 0) {
                        k[idx] = -k[idx]; j = k[idx] - 1;
                        while (j != idx) {
                            Extreme.TIB.Z<Complex<T0>>(m, v, x.Column(j));
                            k[j] = -k[j]; j = k[j] - 1;
                        }
                    }
                }
            }
        }
    }
}
