/*
 * Provides complex bidiagonal-reduction helpers built on real and complex dense kernels. Z reduces
 * a leading panel of nb rows and columns of a complex matrix. It stores the real diagonal and
 * off-diagonal in d and e and the scalar factors in tauQ and tauP, and fills the panel matrices x
 * and y that later steps rely on. One O overload copies a real triangle or full matrix into a
 * complex one. The other O overload and V multiply a complex matrix by a real matrix on the right
 * or left, splitting it into real and imaginary halves in a real workspace. The last O reorders
 * columns of a complex matrix by walking the cycles of a 1-based pivot array, using sign flips on
 * that array as visit marks.
 */
using System;

using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme {
// Complex matrix bidiagonalization

    partial class HY {

        /// <summary>
        /// Reduces the first nb rows and columns of a complex matrix
        /// to upper or lower bidiagonal form.
        /// </summary>
        public static void Z(int m, int n, int nb, Array2D<Complex<double>> a,
                 Array1D<double> d, Array1D<double> e, 
                 Array1D<Complex<double>> tauQ,
                Array1D<Complex<double>> tauP, 
            Array2D<Complex<double>> x, Array2D<Complex<double>> y) {
            
            // Complex-valued dense kernels used for every matrix-vector product and scaling below;
            // in the MultiplyAndAddInPlace calls a beta of Zero overwrites the target vector and a
            // beta of One accumulates into it.
            LinearAlgebraOperations<double> red = CoreImplementations<double>.FullLinearAlgebra;

             //     Quick return if possible
            int i;
            int ldx = x.LeadingDimension;
            int lda = a.LeadingDimension;
            Complex<double> temp = Complex<double>.Zero;
            // Empty matrices leave d, e, tauQ, tauP, x and y untouched.
            if (n <= 0 || m <= 0) {
                return;
            }
            int ldy = y.LeadingDimension;

            // Tall or square input (for example 5 by 3) gets an upper bidiagonal, with e[i] just
            // right of d[i]; wide input (3 by 5) takes the else branch and gets a lower
            // bidiagonal, with e[i] just below the diagonal.
            if (m >= n) {
                 //
                 //        Reduce to upper bidiagonal form
                 //
                for (i = 0; i < nb; i++) {
             //
             //           Update A(i:m,i)
             //
                    egy(i, y.Row(i));
                    // At step i only row and column i of A are brought up to date: earlier
                    // reflections reach them through the first i columns of x and y. So column i
                    // first loses A(i:m,0:i) times row i of y, between a matching egy pair on that
                    // row, and then X(i:m,0:i) times the top of column i.
                    red.MultiplyAndAddInPlace(TransposeOperation.None, m - i, i, -Complex<double>.One, a.From(i, 0), y.Row(i),
                             Complex<double>.One, a.ColumnFrom(i, i));
                    egy(i, y.Row(i));
                    red.MultiplyAndAddInPlace(TransposeOperation.None, m - i, i, -Complex<double>.One, x.From(i, 0), a.Column(i),
                        Complex<double>.One, a.ColumnFrom(i, i));

             //
             //           Generate reflection Q(i) to annihilate A(i+1:m,i)
             //
                    temp = a[i, i];
                    // The reflector spans m-i entries: temp carries the leading entry in and its
                    // result out, and the tail starts one row below the diagonal. Math.Min keeps
                    // that start inside A when i is m-1 and the tail is empty. tauQ is written
                    // through Values[GetIndex(i)] because an indexer cannot be passed as an out
                    // argument.
                    HY.V(m - i, 
                         ref temp,
                         a.ColumnFrom(Math.Min(i + 2, m) - 1, i), 
                         out tauQ.Values[tauQ.GetIndex(i)]);
                    // Only the real part of the returned leading value is kept as the diagonal
                    // entry.
                    d[i] = temp.Re;

                    // When i is the last column there is nothing to the right to reduce, so no
                    // P(i), y column or x column is formed, and a[i,i] keeps its value from before
                    // the reflector call.
                    if (i + 1 < n) {
             //
             //              Compute Y(i+1:n,i)
             //
                        a[i, i] = Complex<double>.One;
                        // a[i,i] has just been set to one, so column i from row i down is the
                        // whole reflector vector v. Column i of y is built as tauQ times
                        // A(i:m,i+1:n)^H v, corrected for the earlier reflections; its top i
                        // entries serve as scratch for the small inner products.
                        red.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, m - i, n - i - 1,
                                    Complex<double>.One, a.From(i, i + 1), a.ColumnFrom(i, i),
                                    Complex<double>.Zero, y.ColumnFrom(i + 1, i));
                        red.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, m - i, i, 
                                    Complex<double>.One, a.From(i, 0), a.ColumnFrom(i, i),
                                    Complex<double>.Zero, y.Column(i));
                        // Subtracts Y(i+1:n,0:i) times that scratch, removing the part of A^H v
                        // that earlier columns of y already account for.
                        red.MultiplyAndAddInPlace(TransposeOperation.None, n - i - 1, i, -Complex<double>.One, y.From(i + 1, 0),
                                 y.Column(i), Complex<double>.One, y.ColumnFrom(i + 1, i));

                        // The scratch is reused for X(i:m,0:i)^H v, and the next call removes
                        // A(0:i,i+1:n)^H times it, covering the updates carried by earlier columns
                        // of x.
                        red.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, m - i, i, Complex<double>.One,
                                 x.From(i, 0), a.ColumnFrom(i, i), Complex<double>.Zero, y.Column(i));
                        red.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, i, n - i - 1, -Complex<double>.One,
                                 a.From(0, i + 1), y.Column(i), Complex<double>.One, y.ColumnFrom(i + 1, i));

                        // Scaling comes last, so every term above is multiplied by the same
                        // tauQ[i].
                        red.MultiplyInPlace(n - i - 1, tauQ[i], y.ColumnFrom(i + 1, i));
                        egy(n - i - 1, a.RowFrom(i, i + 1));
                        egy(i + 1, a.Row(i));
                        // Row i right of the diagonal is updated with i+1 columns of y, including
                        // the column just computed. They are paired with row i of A, whose a[i,i]
                        // is one, and this is how Q(i) reaches the row without touching the rest
                        // of A.
                        red.MultiplyAndAddInPlace(TransposeOperation.None, n - i - 1, i + 1, -Complex<double>.One,
                                 y.From(i + 1, 0), a.Row(i), Complex<double>.One,
                                 a.RowFrom(i, i + 1));
                        egy(i + 1, a.Row(i));
                        // Second update term for row i: subtract A(0:i,i+1:n)^H times row i of x,
                        // again between a matching egy pair on that row.
                        egy(i, x.Row(i));
                        red.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, i, n - i - 1, -Complex<double>.One,
                                 a.From(0, i + 1), x.Row(i), Complex<double>.One,
                                 a.RowFrom(i, i + 1));
                        egy(i, x.Row(i));

             //              Generate reflection P(i) to annihilate A(i,i+2:n)
             //
                        temp = a[i, i + 1];
                        // Same call pattern for the row reflector: n-i-1 entries starting at
                        // a[i,i+1], with the tail from column i+2, and Math.Min keeps the start
                        // valid when i+1 is n-1.
                        HY.V(n - i - 1, 
                             ref temp,
                             a.RowFrom(i, Math.Min(i + 3, n) - 1), 
                             out tauP.Values[tauP.GetIndex(i)]);
                        // e holds the real superdiagonal. a[i,i+1] is then set to one, so row i
                        // from column i+1 is the full vector u used for column i of x.
                        e[i] = temp.Re;
                        a[i, i + 1] = Complex<double>.One;
             //
             //              Compute X(i+1:m,i)
             //
                        red.MultiplyAndAddInPlace(TransposeOperation.None, m - i - 1, n - i - 1, Complex<double>.One,
                                 a.From(i + 1, i + 1), a.RowFrom(i, i + 1),
                                 Complex<double>.Zero, x.ColumnFrom(i + 1, i));
                        // Column i of x mirrors the y computation with rows and columns swapped.
                        // It is A(i+1:m,i+1:n) u, minus A(i+1:m,0:i+1) times Y^H u over i+1
                        // columns, minus X(i+1:m,0:i) times A(0:i,i+1:n) u, and finally scaled by
                        // tauP[i].
                        red.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, n - i - 1, i + 1, Complex<double>.One,
                                 y.From(i + 1, 0), a.RowFrom(i, i + 1),
                                 Complex<double>.Zero, x.Column(i));
                        red.MultiplyAndAddInPlace(TransposeOperation.None, m - i - 1, i + 1, -Complex<double>.One,
                                 a.From(i + 1, 0), x.Column(i), Complex<double>.One,
                                 x.ColumnFrom(i + 1, i));
                        red.MultiplyAndAddInPlace(TransposeOperation.None, i, n - i - 1, Complex<double>.One, a.From(0, i + 1),
                                 a.RowFrom(i, i + 1), Complex<double>.Zero,
                                 x.Column(i));
                        red.MultiplyAndAddInPlace(TransposeOperation.None, m - i - 1, i, -Complex<double>.One,
                                 x.From(i + 1, 0), x.Column(i), Complex<double>.One,
                                 x.ColumnFrom(i + 1, i));
                        red.MultiplyInPlace(m - i - 1, tauP[i], x.ColumnFrom(i + 1, i));

                        // Closes the egy pair opened on this row segment before the row update,
                        // now that x has used the row.
                        egy(n - i - 1, a.RowFrom(i, i + 1));
                    }
                }
             //
             //     Else from m < n branch
             //
                } else {
                 //        Reduce to lower bidiagonal form
            for (i = 0; i < nb; i++) {
                 //
                 //           Update A(i,i:n)
                 //
                    egy(n - i, a.RowFrom(i, i));
                    // In the lower case row i is updated first. It loses Y(i:n,0:i) times row i of
                    // A, then A(0:i,i:n)^H times row i of x, each between a matching egy pair. The
                    // egy on a[i,i:n] opened just above is closed only after x is formed, or in
                    // the final else.
                    egy(i, a.Row(i));
                    red.MultiplyAndAddInPlace(TransposeOperation.None, n - i, i, -Complex<double>.One, y.From(i, 0), a.Row(i),
                             Complex<double>.One, a.RowFrom(i, i));
                    egy(i, a.Row(i));
                    egy(i, x.Row(i));

                    red.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, i, n - i, -Complex<double>.One,
                             a.From(0, i), x.Row(i), Complex<double>.One,
                             a.RowFrom(i, i));
                    egy(i, x.Row(i));

                 //
                 //           Generate reflection P(i) to annihilate A(i,i+1:n)
                 //
                    temp = a[i, i];
                    // P(i) spans n-i entries of row i starting at the diagonal; its tail begins at
                    // column i+1, or at n-1 when i is n-1 and the tail is empty.
                    HY.V(n - i, 
                         ref temp,
                         a.RowFrom(i, Math.Min(i + 2, n) - 1),
                         out tauP.Values[tauP.GetIndex(i)]);
                    d[i] = temp.Re;

                    // With no row below i there is nothing for Q(i) to reduce, so the final else
                    // only closes the pending egy on the row segment.
                    if (i + 1 < m) {
                 //
                 //              Compute X(i+1:m,i)
                 //
                        a[i, i] = Complex<double>.One;
                        // With a[i,i] set to one, row i from the diagonal is the vector u. Column
                        // i of x becomes tauP times A(i+1:m,i:n) u, corrected by the earlier
                        // columns of y and x, with x's top i entries used as scratch.
                        red.MultiplyAndAddInPlace(TransposeOperation.None, m - i - 1, n - i, Complex<double>.One,
                                 a.From(i + 1, i), a.RowFrom(i, i), Complex<double>.Zero,
                                 x.ColumnFrom(i + 1, i));
                        red.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, n - i, i, Complex<double>.One,
                                 y.From(i, 0), a.RowFrom(i, i), Complex<double>.Zero,
                                 x.Column(i));
                        red.MultiplyAndAddInPlace(TransposeOperation.None, m - i - 1, i, -Complex<double>.One,
                                 a.From(i + 1, 0), x.Column(i), Complex<double>.One,
                                 x.ColumnFrom(i + 1, i));

                        red.MultiplyAndAddInPlace(TransposeOperation.None, i, n - i, Complex<double>.One, a.From(0, i),
                                 a.RowFrom(i, i), Complex<double>.Zero, x.Column(i));
                        red.MultiplyAndAddInPlace(TransposeOperation.None, m - i - 1, i, -Complex<double>.One,
                                 x.From(i + 1, 0), x.Column(i), Complex<double>.One,
                                 x.ColumnFrom(i + 1, i));
                        red.MultiplyInPlace(m - i - 1, tauP[i], x.ColumnFrom(i + 1, i));
                        // Once x is built, the row segment's egy pair is closed. Column i below
                        // the diagonal then receives the pending updates: i columns of y, and i+1
                        // columns of x including the one just computed.
                        egy(n - i, a.RowFrom(i, i));
                        egy(i, y.Row(i));
                        red.MultiplyAndAddInPlace(TransposeOperation.None, m - i - 1, i, -Complex<double>.One,
                                 a.From(i + 1, 0), y.Row(i), Complex<double>.One,
                                 a.ColumnFrom(i + 1, i));
                        egy(i, y.Row(i));
                        red.MultiplyAndAddInPlace(TransposeOperation.None, m - i - 1, i + 1, -Complex<double>.One,
                                 x.From(i + 1, 0), a.Column(i), Complex<double>.One,
                                 a.ColumnFrom(i + 1, i));

             //              Generate reflection Q(i) to annihilate A(i+2:m,i)
             //
                        temp = a[i + 1, i];
                        // Q(i) starts one row below the diagonal, so it has m-i-1 entries; its
                        // tail starts at row i+2, clipped to m-1 when i+1 is m-1.
                        HY.V(m - i - 1,
                             ref temp,
                             a.ColumnFrom(Math.Min(i + 3, m) - 1, i),
                             out tauQ.Values[tauQ.GetIndex(i)]);
                        // e[i] is the subdiagonal entry here. a[i+1,i] is set to one so column i
                        // from row i+1 is the vector v used for column i of y.
                        e[i] = temp.Re;
                        a[i + 1, i] = Complex<double>.One;
             //
             //              Compute Y(i+1:n,i)
             //
                        red.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, m - i - 1, n - i - 1, Complex<double>.One,
                                 a.From(i + 1, i + 1), a.ColumnFrom(i + 1, i),
                                 Complex<double>.Zero, y.ColumnFrom(i + 1, i));
                        // As in the x computation, the top i entries of y's column i hold products
                        // with earlier columns of A until they are subtracted from Y(i+1:n,i).
                        red.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, m - i - 1, i, Complex<double>.One,
                                 a.From(i + 1, 0), a.ColumnFrom(i + 1, i),
                                 Complex<double>.Zero, y.Column(i));
                        red.MultiplyAndAddInPlace(TransposeOperation.None, n - i - 1, i, -Complex<double>.One, y.From(i + 1, 0),
                                 y.Column(i), Complex<double>.One, y.ColumnFrom(i + 1, i));
                        // The x term spans i+1 columns, including the column formed in this step,
                        // so the A term below covers rows 0 through i.
                        red.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, m - i - 1, i + 1, Complex<double>.One,
                                 x.From(i + 1, 0), a.ColumnFrom(i + 1, i),
                                 Complex<double>.Zero, y.Column(i));
                        red.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, i + 1, n - i - 1, -Complex<double>.One,
                                 a.From(0, i + 1), y.Column(i), Complex<double>.One,
                                 y.ColumnFrom(i + 1, i));
                        // Scaling by tauQ[i] comes last, as in the upper branch.
                        red.MultiplyInPlace(n - i - 1, tauQ[i], y.ColumnFrom(i + 1, i));
                    } else {
                        egy(n - i, a.RowFrom(i, i));
                    }
                }
            }
        } /* Herm_NormBdDiag */

        /// <summary>
        /// Copies real entries of af into a as complex values, column by column; entries outside
        /// the part selected by uplo are not written.
        /// </summary>
        public static void O(MatrixTriangle uplo, int m, int n, Array2D<double> af, Array2D<Complex<double>> a) {
            int i;
            int j;
            int ldaf = af.LeadingDimension;
            int lda = a.LeadingDimension;
            if (uplo == MatrixTriangle.Upper) {
                for (j = 0; j < n; j++) {
                    Array1D<Complex<double>> ajj = a.Column(j);
                    Array1D<double> afjj = af.Column(j);
                    // Upper: rows 0 through j of column j, capped at m. For m=2, n=3, column 2
                    // copies rows 0 and 1 only.
                    for (i = 0; i < Math.Min(j + 1, m); i++) {
                        ajj[i] = new Complex<double>(afjj[i]);
                    }
                }
            } else if (uplo == MatrixTriangle.Lower) {
                for (j = 0; j < n; j++) {
                    Array1D<Complex<double>> ajj = a.Column(j);
                    Array1D<double> afjj = af.Column(j);
                    // Lower: rows j through m-1; a column with j at or past m copies nothing.
                    for (i = j; i < m; i++) {
                        ajj[i] = new Complex<double>(afjj[i]);
                    }
                }
            } else {
                // Any other uplo value copies the whole m by n block.
                for (j = 0; j < n; j++) {
                    Array1D<Complex<double>> ajj = a.Column(j);
                    Array1D<double> afjj = af.Column(j);
                    for (i = 0; i < m; i++) {
                        ajj[i] = new Complex<double>(afjj[i]);
                    }
                }
            }
            return;
        }

        /// <summary>
        /// Sets a to cwork (m by n) times the real n by n matrix u2, using two real matrix
        /// products: one for the real part and one for the imaginary part.
        /// </summary>
        public static void O(int m, int n,
                    Array2D<Complex<double>> a,
                    Array2D<double> u2, Array2D<Complex<double>> cwork, Array1D<double> rwork) {
            LinearAlgebraOperations<double> red=CoreImplementations<double>.FullLinearAlgebra;

            int i, j;

            // rwork needs at least 2*m*n entries. The first m*n hold one part of cwork,
            // column-major with leading dimension m, and the next m*n receive the product. For
            // m=2, n=3, the split part fills rwork[0..5] and the product rwork[6..11], with entry
            // (i,j) at j*m+i in each half.
            int sizeLWork = m * n;
            int pw1 = 0;
            int ldu2 = u2.LeadingDimension;
            int lda = a.LeadingDimension;
            int ldcw = cwork.LeadingDimension;

            if (m == 0 || n == 0) {
                return;
             }

            // The real pass runs first and writes a from the real product alone, so the imaginary
            // pass can keep aj[i].Re.
            for (j = 0; j < n; j++) {
                Array1D<Complex<double>> cw_j = cwork.Column(j);
                for (i = 0; i < m; i++) {
                    rwork[j * m + i] = cw_j[i].Re; /* real part of A */
                }
            }
            pw1 = (sizeLWork);
            CoreImplementations<double>.LinearAlgebra.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, m, n, n, 1d, rwork.AsArray2DFrom(0, m), u2, 
                      0d, rwork.AsArray2DFrom(pw1, m));
            for (j = 0; j < n; j++) {
                Array1D<Complex<double>> aj = a.Column(j);
                for ( i = 0; i < m; i++) {
                    aj[i] = new Complex<double>( rwork[pw1 + j * m + i] );
                }
            }

            // cwork is read again after a has been written, so a and cwork must be separate
            // storage, or these imaginary parts would already be replaced by the real pass.
            for (j = 0; j < n; j++) {
                Array1D<Complex<double>> cw_j = cwork.Column(j);
                for (i = 0; i < m; i++) {
                    rwork[j * m + i] = cw_j[i].Im; /* imaginary part of A
                 */
                }
            }
            CoreImplementations<double>.LinearAlgebra.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, m, n, n, 1.0, rwork.AsArray2DFrom(0, m), u2, 
                      0.0, rwork.AsArray2DFrom(pw1, m));

            for (j = 0; j < n; j++) {
                Array1D<Complex<double>> aj = a.Column(j);
                for ( i = 0; i < m; i++) {
                    // Combines the real part stored in the first pass with the new imaginary
                    // product.
                    aj[i] = new Complex<double>( aj[i].Re, rwork[pw1 + j * m + i] );
                }
            }
        } /* Herm_NormMatMult */

        /// <summary>
        /// Left-multiplication counterpart: a becomes the real m by m matrix v2 times cwork (m by
        /// n), with the same two-pass split through rwork and the same 2*m*n size and layout rule.
        /// </summary>
        public static void V(int m, int n,  
                     Array2D<double> v2,
                     Array2D<Complex<double>> cwork, Array2D<Complex<double>> a, Array1D<double> rwork) {
            LinearAlgebraOperations<double> red=CoreImplementations<double>.FullLinearAlgebra;

            int i, j, pw1, sizeLWork;
            int ldv2 = v2.LeadingDimension;
            int ldcw = cwork.LeadingDimension;
            int lda = a.LeadingDimension;

            if (m == 0 || n == 0) {
                return;
            }

            sizeLWork = m * n;


            for (j = 0; j < n; j++) {
                Array1D<Complex<double>> cw = cwork.Column(j);
                for (i = 0; i < m; i++) {
                    rwork[j * m + i] = cw[i].Re; /* real part of A */
                }
            }
            pw1 = (sizeLWork);
            // Here v2 is the left operand and the inner dimension is m.
            CoreImplementations<double>.LinearAlgebra.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, m, n, m, 
                      1d, v2, rwork.AsArray2DFrom(0, m),
                      0d, rwork.AsArray2DFrom(pw1, m));
            for (j = 0; j < n; j++) {
                Array1D<Complex<double>> aj = a.Column(j);
                for (i = 0; i < m; i++) {
                    aj[i] = new Complex<double>( rwork[pw1 + j * m + i] );
                 }
            }

            for (j = 0; j < n; j++) {
                Array1D<Complex<double>> cw = cwork.Column(j);
                for (i = 0; i < m; i++) {
                    rwork[j * m + i] = cw[i].Im; /* imaginary part of A */
                }
            }
            CoreImplementations<double>.LinearAlgebra.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, m, n, m, 
                               1d, v2, rwork.AsArray2DFrom(0, m),
                      0d, rwork.AsArray2DFrom(pw1, m));
            for (j = 0; j < n; j++) {
                Array1D<Complex<double>> aj = a.Column(j);
                for (i = 0; i < m; i++) {
                    aj[i] = new Complex<double>( aj[i].Re, rwork[pw1 + j * m + i] );
                }
            }

        } /* Herm_NormMatVMult */

        /// <summary>
        /// Reorders the m columns (each of length n) of x as given by ipiv, whose entries are
        /// 1-based column numbers, walking each cycle once. For a permutation with positive
        /// entries, every entry is flipped back on its visit, so ipiv returns with its original
        /// values.
        /// </summary>
        public static void O(bool isFwd, int n, int m,
                Array2D<Complex<double>> x, Array1D<int> ipiv) {
            int i, j, k;
            int imax = 0;

            Complex<double> tmp=Complex<double>.Zero;
            int ldx = x.LeadingDimension;

            // Quick return if possible
            if (m <= 1) {
                // With at most one column there is nothing to move, and ipiv is left unmarked.
                return;
            }
            // Initialize marks
            for (i = 0; i < m; ++i) {
                // A negative entry marks a column not yet visited; it turns positive once its
                // cycle reaches it.
                ipiv[i] = -ipiv[i];
            }
            // Apply the transformations
            if (isFwd) {
                // Forward pass: from each unvisited start, JX.Z is applied to the current column
                // and the one its entry points to, and the walk then moves on to that column. With
                // m=3 and ipiv={2,3,1}, it calls JX.Z on columns 0 and 1, then 1 and 2, and stops
                // at column 0, which is already positive.
                for (i = 0; i < m; i++) {
                    if (ipiv[i]  <=  0) {
                        j = i;
                        ipiv[j] = -ipiv[j];
                        imax = ipiv[j] - 1;
                        while (ipiv[imax] <= 0) {
                            JX.Z(n, x.Column(j), x.Column(imax));
                            k = n;
                            ipiv[imax] = -ipiv[imax];
                            j = imax;
                            imax = ipiv[imax] - 1;
                        }
                    }
                }
            } else {
                // The backward pass keeps column i as one argument throughout: for ipiv={2,3,1} it
                // calls JX.Z on columns 0 and 1, then 0 and 2, and stops when the walk returns to
                // i.
                for (i = 0; i < m; ++i) {
                    Array1D<Complex<double>> xi=x.Column(i);
                    if (ipiv[i]  <=  0) {
                        ipiv[i] = -ipiv[i];
                        j = ipiv[i] - 1;
                        while (j != i) {
                            JX.Z(n, xi, x.Column(j));
                            k = n;
                            ipiv[j] = -ipiv[j];
                            j = ipiv[j] - 1;
                        }
                    }
                }
            }
        } /* ZLaswp */

    }
} /* end HY.cs */
