/*
 * Supplies managed complex single-precision kernels: column-by-column updates of a general matrix
 * that pair x with alpha times y[j] or its conjugate, Hermitian rank-1 and rank-2 updates that
 * write one triangle plus the diagonal, a general banded matrix-vector multiply-and-add, and a
 * banded triangular matrix-vector multiply that overwrites x. The banded methods read A in
 * column-band storage, where each column of the Array2D holds only the band entries of the
 * matching column of A, offset by the bandwidth. The rank-2 and banded methods first check their
 * arguments, pass a numbered code to ManagedLapack.ReportError on the first failure and then
 * return. Strided vectors are walked through their underlying arrays from one-based start offsets
 * (kx, ky) that are reduced by one before indexing, while unit-stride paths index the arrays
 * directly. The methods read no fields and write their results in place into a, y or x.
 */
using System;
using Extreme.Mathematics.Generic;
using Extreme.Mathematics;
using Extreme.Collections;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    /// <summary>
    /// Linear algebra operations on the <b>Single</b> type.
    /// </summary>
    public partial class ManagedLinearAlgebraOperationsOfSingle : LinearAlgebraOperations<Single>
    {
        /// <summary>
        /// Performs a symmetric rank-n update of a complex symmetric matrix.
        /// </summary>
        /// <param name="m">Number of rows of Matrix A.</param>
        /// <param name="n">Number of columns of the matrix A.</param>
        /// <param name="alpha">Scalar.</param>
        /// <param name="x">Vector of length m.</param>
        /// <param name="y">Vector of length n.</param>
        /// <param name="a">The matrix to update.</param>
        public override void RankUpdate(int m, int n,
            Complex<Single> alpha,
            ArraySlice<Complex<Single>> x,
            ArraySlice<Complex<Single>> y,
            Array2D<Complex<Single>> a)
        {
            // Returns before touching a when either dimension is zero or alpha equals zero, so an
            // empty or zero-scaled update costs nothing.
            if (m == 0 || n == 0 || alpha == 0.0f)
                return;

            // One pass per column j of a, so n columns are visited and each uses only y[j] from y.
            for (int j = 0; j < n; j++)
            {
                var temp1 = y[j];
                // Complex product alpha*y[j] written out in components: for alpha = 2 and y[j] =
                // 1+i it gives (2*1 - 0*1) + (0*1 + 2*1)i = 2+2i.
                Complex<Single> temp2 = new Complex<Single>(
                    alpha.Re * temp1.Re - alpha.Im * temp1.Im,
                    alpha.Im * temp1.Re + alpha.Re * temp1.Im);
                // a.Column(j) gives the view of column j that is handed on together with temp2 and
                // x.
                var aColumn = a.Column(j);
                ETB.Z<Complex<Single>>(m, aColumn, temp2, x);
            }
        }

        /// <summary>
        /// Performs a symmetric rank-n update of a complex symmetric matrix.
        /// </summary>
        /// <param name="m">Number of rows of Matrix A.</param>
        /// <param name="n">Number of columns of the matrix A.</param>
        /// <param name="alpha">Scalar.</param>
        /// <param name="x">Vector of length m.</param>
        /// <param name="y">Vector of length n.</param>
        /// <param name="a">The matrix to update.</param>
        public override void ConjugateRankUpdate(int m, int n,
            Complex<Single> alpha,
            ArraySlice<Complex<Single>> x,
            ArraySlice<Complex<Single>> y,
            Array2D<Complex<Single>> a)
        {
            // Same quick return as RankUpdate: zero rows, zero columns or a zero alpha leave a
            // unchanged.
            if (m == 0 || n == 0 || alpha == 0.0f)
                return;

            for (int j = 0; j < n; j++)
            {
                var temp1 = y[j];
                // alpha times the conjugate of y[j]: real part ar*yr + ai*yi, imaginary part ai*yr
                // - ar*yi; for alpha = 2 and y[j] = 1+i this is 2-2i, the only difference from
                // RankUpdate.
                Complex<Single> temp2 = new Complex<Single>(
                    alpha.Re * temp1.Re + alpha.Im * temp1.Im,
                    alpha.Im * temp1.Re - alpha.Re * temp1.Im);
                var aColumn = a.Column(j);
                ETB.Z<Complex<Single>>(m, aColumn, temp2, x);
            }
        }
        /// <summary>
        /// Performs a hermitian rank-k update of a complex hermitian matrix.
        /// </summary>
        /// <param name="storedTriangle">If <c>Upper</c>, the upper triangle matrix 
        /// is stored and the lower triangle is updated. If <c>Lower</c>, the lower
        /// triangle is stored and the upper triangle is updated.</param>
        /// <param name="n">Order of the matrix.</param>
        /// <param name="alpha">Scalar alpha.</param>
        /// <param name="x">Vector of length n.</param>
        /// <param name="a">Symmetric matrix.</param>
        public override void HermitianRankUpdate(
            MatrixTriangle storedTriangle,
            int n,
            Single alpha,
            ArraySlice<Complex<Single>> x,
            Array2D<Complex<Single>> a)
        {
            // Zero order or a zero real alpha leaves a unchanged.
            if (n == 0 || alpha == 0.0f)
                return;
        
            // Only the chosen triangle and the diagonal of a are written; entries of the other
            // triangle are neither read nor changed.
            if (storedTriangle == MatrixTriangle.Upper)
            {
                // Form a*a' when a is stored in the upper triangle.

                for (int j = 0; j < n; j++)
                {
                    // A zero x[j] skips the whole column, because temp2 is a product involving
                    // x[j] and every update in the column would add zero.
                    var temp = x[j];
                    if (temp != 0)
                    {
                        // Per-column factor formed from x[j] and the real alpha with
                        // Complex.ConjugateMultiply; each row i of the column then gains x[i]
                        // times this factor.
                        Complex<Single> temp2 = Complex<Single>.ConjugateMultiply(temp, alpha);
                        // Rows strictly above the diagonal (i < j), matching upper storage; the
                        // diagonal is handled after the loop.
                        for (int i = 0; i < j; i++)
                            a[i, j] += x[i]*temp2;

                        // Add the element on the diagonal
                        a[j, j] += temp*temp2;
                    }
                }
                return;
            }
            else
            {
                // Form a*a' when a is stored in the lower triangle

                for (int j = 0; j < n; j++)
                {
                    // Same zero-column skip as the upper branch.
                    var temp = x[j];
                    if (temp != 0)
                    {
                        // Same per-column factor as in the upper branch.
                        Complex<Single> temp2 = Complex<Single>.ConjugateMultiply(temp, alpha);
                        // Rows strictly below the diagonal (j < i < n), matching lower storage.
                        for (int i = j + 1; i < n; i++)
                            a[i, j] += x[i]*temp2;

                        a[j, j] += temp*temp2;
                    }
                }
                return;
            }

        }

        /// <summary>
        /// Performs a hermitian rank-2k update of a complex hermitian matrix.
        /// </summary>
        /// <param name="storedTriangle">If <c>Upper</c>, the upper triangle matrix 
        /// is stored and the lower triangle is updated. If <c>Lower</c>, the lower
        /// triangle is stored and the upper triangle is updated.</param>
        /// <param name="n">Order of the matrix.</param>
        /// <param name="alpha">Scalar alpha.</param>
        /// <param name="x">Vector of length n.</param>
        /// <param name="y">Vector of length n.</param>
        /// <param name="a">Symmetric matrix.</param>
        public override void HermitianRankUpdate(
            MatrixTriangle storedTriangle,
            int n,
            Complex<Single> alpha,
            ArraySlice<Complex<Single>> x,
            ArraySlice<Complex<Single>> y,
            Array2D<Complex<Single>> a)
        {
            // t1 and t2 are the two per-column factors; every row of the column reuses them.
            Complex<Single> t1 = Complex<Single>.Zero, t2 = Complex<Single>.Zero;
            int i, j, info = 0;
            int jx, jy, kx = 0, ky = 0;
  
            // Get the underlying arrays and the increments
            var xArray = x.AsArray1D();
            // Stride of x in its underlying array; strides of 1 for both x and y select the
            // short-circuit loops.
            int incX = x.Stride;
            var yArray = y.AsArray1D();
            int incY = y.Stride;
            // Leading dimension of a, which must be at least max(1, n).
            int lda = a.LeadingDimension;
  
            // Only the first failing check sets info: 1 for the triangle, 2 for n, 5 for the x
            // stride, 7 for the y stride, 9 for the leading dimension.
            if (storedTriangle != MatrixTriangle.Upper 
                && storedTriangle != MatrixTriangle.Lower)
            {
                info = 1;
            } 
            else if (n < 0) 
            {
                info = 2;
            } 
            else if (incX == 0) 
            {
                info = 5;
            } 
            else if (incY == 0) 
            {
                info = 7;
            } 
            else if (lda < Math.Max(1, n)) 
            {
                info = 9;
            }

            if (info != 0) 
            {
                // On failure the routine name and code go to ManagedLapack.ReportError, and the
                // method returns before any element of a is written.
                ManagedLapack.ReportError("ZHER2 ", info);
                return;
            }

            // Quick return if possible.
            if (n == 0 || alpha == Complex<Single>.Zero)
                return;
            
            // Set up the start points in x and y
            if (incX == 1 && incY == 1)
            {
                // Short circuit for 1-increment
                jx = jy = 0;
            } 
            else 
            {
                // The strided path also starts at position 0 of both underlying arrays.
                jx = kx = 0;
                jy = ky = 0;
            }

            // Upper branch: writes rows 0..j-1 and the diagonal of each column j.
            if (storedTriangle == MatrixTriangle.Upper)
            {
                // Form  a*a' when a is stored in upper triangle.
                if (incX == 1 && incY == 1)
                {
                    // Short circuit for 1-increment
                    for (j = 0; j < n; j++)
                    {
                        var aColumn = a.Column(j);
                        // Column j changes only when x[j] or y[j] is nonzero; otherwise only its
                        // diagonal is rewritten.
                        if (!xArray[j].IsZero ||!yArray[j].IsZero)
                        {
                            // t1 combines y[j] and alpha with ConjugateMultiply and t2 is the
                            // conjugate of alpha*x[j]; every entry above the diagonal becomes
                            // a[i,j] + x[i]*t1 + y[i]*t2.
                            t1 = Complex<Single>.ConjugateMultiply(yArray[j], alpha);
                            t2 = Complex<Single>.Conjugate(ComplexSingleOperations.Multiply(alpha, xArray[j]));
                            for (i = 0; i < j; i++)
                            {
                                aColumn[i] = ComplexSingleOperations.Add(
                                    ComplexSingleOperations.Add(aColumn[i], ComplexSingleOperations.Multiply(xArray[i], t1)),
                                    ComplexSingleOperations.Multiply(yArray[i], t2));
                            }
                            // Only the real part of the diagonal increment is added, and a new
                            // Complex is built from the real sum, so a[j,j] leaves with no
                            // imaginary part, as a Hermitian diagonal is real.
                            a[j, j] = new Complex<Single>(a[j, j].Re +
                                                          ComplexSingleOperations.Add(
                                                              ComplexSingleOperations.Multiply(xArray[j], t1),
                                                              ComplexSingleOperations.Multiply(yArray[j], t2)).Re);
                        } 
                        else 
                        {
                            // A skipped column still has the imaginary part of its diagonal
                            // dropped.
                            a[j, j] = new Complex<Single>(a[j, j].Re);
                        }
                    } 
                }
                else 
                {
                    // jx and jy move by the strides together with j, tracking where x[j] and y[j]
                    // sit in the underlying arrays for the diagonal term.
                    for (j = 0; j < n; jx+=incX, jy+=incY, j++)
                    {
                        var aColumn = a.Column(j);
                        // The zero test reads x and y through the slices' own indexers, while the
                        // products below read xArray and yArray at stride positions.
                        if (!x[j].IsZero || !y[j].IsZero) 
                        {
                            t1 = Complex<Single>.ConjugateMultiply(y[j], alpha);
                            t2 = Complex<Single>.Conjugate(ComplexSingleOperations.Multiply(alpha, x[j]));

                            // ix and iy restart at position 0 for each column and step by the
                            // strides through rows 0..j-1.
                            int ix = 0, iy = 0;
                            for (i = 0; i < j; i++)
                            {
                                aColumn[i] = ComplexSingleOperations.Add(
                                    ComplexSingleOperations.Add(aColumn[i], ComplexSingleOperations.Multiply(xArray[ix], t1)),
                                    ComplexSingleOperations.Multiply(yArray[iy], t2));
                                ix += incX;
                                iy += incY;
                            }
                            // Diagonal term uses positions jx and jy; only its real part is kept,
                            // as in the unit-stride loop.
                            a[j, j] = new Complex<Single>(a[j, j].Re + 
                                ComplexSingleOperations.Add(
                                    ComplexSingleOperations.Multiply(xArray[jx], t1),
                                    ComplexSingleOperations.Multiply(yArray[jy], t2)).Re);
                        } 
                        else 
                        {
                            // Imaginary part of the diagonal is dropped for skipped columns too.
                            a[j, j] = new Complex<Single>(a[j, j].Re);
                        }
                    }
                }
            } 
            else
            {
                // Form  a*a' when a is stored in lower triangle.
                if (incX == 1 && incY == 1)
                {
                    // Short circuit for 1-increment
                    for (j = 0; j < n; j++)
                    {
                        // Lower branch: writes the diagonal first, then rows j+1..n-1 of each
                        // column j.
                        var aColumn = a.Column(j);
                        if (!xArray[j].IsZero || !yArray[j].IsZero)
                        {
                            t1 = Complex<Single>.ConjugateMultiply(yArray[j], alpha);
                            t2 = Complex<Single>.Conjugate(ComplexSingleOperations.Multiply(alpha, xArray[j]));
                            // Only a real value is assigned: the old real part plus the real part
                            // of x[j]*t1 + y[j]*t2.
                            a[j, j] = a[j, j].Re +
                                      (ComplexSingleOperations.Multiply(xArray[j], t1) +
                                       ComplexSingleOperations.Multiply(yArray[j], t2)).Re;
                            // Each entry below the diagonal becomes a[i,j] + x[i]*t1 + y[i]*t2.
                            for (i = j + 1; i < n; i++)
                            {
                                aColumn[i] = ComplexSingleOperations.Add(
                                        ComplexSingleOperations.Add(aColumn[i], 
                                        ComplexSingleOperations.Multiply(xArray[i], t1)),
                                        ComplexSingleOperations.Multiply(yArray[i], t2));
                            }
                            
                        } 
                        else 
                        {
                             // Skipped column: the diagonal keeps only its real part.
                             a[j, j] = a[j, j].Re;
                        }
                    } 
                } 
                else 
                {
                    for (j = 0; j < n; jx += incX, jy += incY, j++)
                    {
                        var aColumn = a.Column(j);
                        // In this branch the zero test uses the stride positions jx and jy.
                        if (!xArray[jx].IsZero || !yArray[jy].IsZero) 
                        {
                            t1 = Complex<Single>.ConjugateMultiply(yArray[jy], alpha);
                            t2 = Complex<Single>.Conjugate(ComplexSingleOperations.Multiply(alpha, xArray[jx]));
                            a[j, j] = a[j, j].Re +
                                      (ComplexSingleOperations.Multiply(xArray[jx], t1) +
                                       ComplexSingleOperations.Multiply(yArray[jy], t2)).Re;                            
                            // ix and iy start at the diagonal's position and are stepped before
                            // each use, so row j+1 reads position jx+incX.
                            int ix = jx;
                            int iy = jy;
                            for (i = j + 1; i < n; i++)
                            {
                                ix += incX;
                                iy += incY;
                                aColumn[i] = ComplexSingleOperations.Add(
                                        ComplexSingleOperations.Add(aColumn[i], 
                                        ComplexSingleOperations.Multiply(xArray[ix], t1)),
                                        ComplexSingleOperations.Multiply(yArray[iy], t2));
                            }

                        } 
                        else 
                        {
                            a[j, j] = a[j, j].Re;
                        }
                    }
                }
            }
        }

        #region BandMultiplyAndAddInPlace

        /// <summary>
        /// Performs the banded matrix-vector multiply-and-add operation.
        /// </summary>
        /// <param name="trans">Specifies the transpose operation type.</param>
        /// <param name="m">Number of rows.</param>
        /// <param name="n">Number of columns.</param>
        /// <param name="kl">Number of left subdiagonals.</param>
        /// <param name="ku">Number of right superdiagonals.</param>
        /// <param name="alpha">Scalar alpha.</param>
        /// <param name="a">Matrix A.</param>
        /// <param name="x">Vector x.</param>
        /// <param name="beta">Scalar beta.</param>
        /// <param name="y">Vector y.</param>
        public override void BandMultiplyAndAddInPlace(TransposeOperation trans, int m, int n, int kl, int ku,
            Complex<Single> alpha, Array2D<Complex<Single>> a, ArraySlice<Complex<Single>> x, Complex<Single> beta,
            ArraySlice<Complex<Single>> y)
        {
            // temp holds alpha*x[j] in the non-transposed path and the running band dot product in
            // the transposed paths.
            Complex<Single> temp = Complex<Single>.Zero;
            int i, info = 0, j, k, kup1;
            bool noConjugate;
            int kx, ky, jx, ix, iy, jy;
          
            // Get lda and the underlying arrays and the increments
            int lda = a.LeadingDimension;
            var xArray = x.AsArray1D();
            int incX = x.Stride;
            var yArray = y.AsArray1D();
            int incY = y.Stride;

            // Parameter validation
            if (trans != TransposeOperation.None
                && trans != TransposeOperation.Transpose
                && trans != TransposeOperation.ConjugateTranspose)
            {
                // Only the first failing check sets info: 1 trans, 2 m, 3 n, 4 kl, 5 ku, 8 leading
                // dimension, 10 x stride, 13 y stride.
                info = 1;
            }
            else if (m < 0) {
                info = 2;
            } 
            else if (n < 0) 
            {
                info = 3;
            } 
            else if (kl < 0) 
            {
                info = 4;
            } 
            else if (ku < 0) 
            {
                info = 5;
            } 
            else if (lda < kl + ku + 1) 
            {
                // a must hold kl+ku+1 band rows: ku superdiagonals, the diagonal and kl
                // subdiagonals.
                info = 8;
            } 
            else if (incX == 0) 
            {
                info = 10;
            } 
            else if (incY == 0) 
            {
                info = 13;
            }
            if (info != 0) 
            {
                // On failure the routine name and code go to ManagedLapack.ReportError and y is
                // left untouched.
                ManagedLapack.ReportError("ZGBMV ", info);
                return;
            }

            // Quick return if possible.
            if (m == 0 || n == 0 || (alpha == Complex<Single>.Zero && beta == Complex<Single>.One))
                return;
            
            // True only for Transpose; ConjugateTranspose takes the ConjugateMultiply loops, and
            // the non-transposed path never reads this flag.
            noConjugate = trans == TransposeOperation.Transpose;

            // Set lenX and lenY, the lengths of the vectors x and y, and set
            // up the start points
            int lenX, lenY;
            // For A*x, x has n entries and y has m; the transposed forms swap them. With m = 3 and
            // n = 5, None gives lenX = 5 and lenY = 3.
            if (trans == TransposeOperation.None) 
            {
                lenX = n;
                lenY = m;
            } 
            else 
            {
                lenX = m;
                lenY = n;
            }

            // kx is the one-based start of x: 1 for a positive stride, otherwise the far end so
            // that stepping by incX walks back. For lenX = 4 and incX = -2, kx = 1 + 3*2 = 7, so
            // positions 6, 4, 2, 0 are visited.
            if (incX > 0)
                kx = 1;
            else
                kx = 1 - (lenX - 1)*incX;

            // Same one-based start rule for y, using lenY and incY.
            if (incY > 0)
                ky = 1;
            else
                ky = 1 - (lenY - 1)*incY;
            
            // Start the operations. In this version the banded array A
            // is accessed by implicit diagonals. beta*y.
            if (beta != Complex<Single>.One)
            {
                // With unit y stride the beta scaling goes to ETB.O, with Zero passed explicitly
                // when beta is zero; a beta of one skips this whole block.
                if (incY == 1)
                {
                    if (beta == Complex<Single>.Zero)
                    {
                        ETB.O<Complex<Single>>(lenY, Complex<Single>.Zero, y);
                    } 
                    else 
                    {
                        ETB.O(lenY, beta, y);
                    }
                } 
                else 
                {
                    // Strided y: ky-1 turns the one-based start into an array position; beta zero
                    // clears each entry, otherwise each entry is multiplied by beta.
                    iy = ky-1;
                    if (beta == Complex<Single>.Zero)
                    {
                        for (i = 0; i < lenY; i++)
                        {
                            yArray[iy] = Complex<Single>.Zero;
                            iy += incY;
                        }
                    } 
                    else 
                    {
                        for (i = 0; i < lenY; i++)
                        {
                            yArray[iy] = ComplexSingleOperations.Multiply(beta, yArray[iy]);
                            iy += incY;
                        }
                    }
                }
            }
        
            // After the beta step a zero alpha adds nothing, so y is final.
            if (alpha == Complex<Single>.Zero)
                return;

            // With k = kup1 - j - 1 = ku - j, aColumn[k+i] is band row ku+i-j of column j, where
            // A[i,j] is stored.
            kup1 = ku + 1;
            if (trans == TransposeOperation.None)
            {
                // Form  y := alpha*A*x + y.
                jx = kx - 1;
                // Unit y stride: row i of A adds straight into yArray[i].
                if (incY == 1)
                {
                    for (j = 0; j < n; j++)
                    {
                        var aColumn = a.Column(j);
                        // A zero x entry makes the whole column's contribution zero, so it is
                        // skipped.
                        if (xArray[jx] != Complex<Single>.Zero)
                        {
                            temp = ComplexSingleOperations.Multiply(alpha, xArray[jx]);
                            k = kup1 - j - 1;
                            // Rows of column j inside the band run from max(0, j-ku) to min(m,
                            // j+kl+1)-1. For ku = kl = 1, j = 3 and m >= 5, rows 2..4 read
                            // aColumn[0], aColumn[1] (the diagonal) and aColumn[2].
                            for (i = Math.Max(1, j - ku+1)-1; i < Math.Min(m, j + kl+1); ++i)
                            {
                                yArray[i] +=
                                    ComplexSingleOperations.Multiply(temp, aColumn[k + i]);
                            }
                        }
                        jx += incX;
                    }
                    return;
                }

                // Strided y: same band walk with positions computed from ky.
                for (j = 0; j < n; j++)
                {
                    var aColumn = a.Column(j);
                    if (xArray[jx] != Complex<Single>.Zero)
                    {
                        temp = ComplexSingleOperations.Multiply(alpha, xArray[jx]);
                        // iy restarts at ky-1 for each column, and ky moves one stride per column
                        // once j reaches ku, in step with the first band row max(0, j-ku), which
                        // also starts moving then.
                        iy = ky - 1;
                        k = kup1 - j - 1;
                        for (i = Math.Max(1, j - ku+1)-1; i < Math.Min(m, j + kl+1); i++)
                        {
                            yArray[iy] +=
                                    ComplexSingleOperations.Multiply(temp, aColumn[k + i]);
                            iy += incY;
                        }
                    }
                    jx += incX;
                    if (j + 1 > ku)
                        ky += incY;
                }

            }
            else 
            {
                // Form y := alpha*A'*x + y  or  y := alpha*conjg(A')*x + y
                jy = ky - 1;
                // Transposed forms: each y[j] gets alpha times the dot product of column j's band
                // with the matching x entries, so y is written once per column.
                if (incX == 1)
                {
                    for (j = 0; j < n; j++)
                    {
                        var aColumn = a.Column(j);
                        temp = Complex<Single>.Zero;
                        k = kup1 - j - 1;
                        // Plain transpose multiplies band entry and x[i] directly.
                        if (noConjugate)
                        {
                            for (i = Math.Max(1, j - ku+1) - 1; i < Math.Min(m, j + kl+1); ++i)
                            {
                                temp +=
                                  ComplexSingleOperations.Multiply(aColumn[k + i], xArray[i]);
                            }
                        } 
                        else 
                        {
                            // ConjugateTranspose pairs each band entry with x[i] through
                            // ConjugateMultiply instead.
                            for (i = Math.Max(1, j - ku+1) - 1; i < Math.Min(m, j + kl+1); i++) 
                            {
                                temp +=
                                  ComplexSingleOperations.ConjugateMultiply(aColumn[k + i], xArray[i]);
                            }
                        }
                        // y[jy] is updated only after the full band dot product for column j is
                        // formed.
                        yArray[jy] = yArray[jy] +
                              ComplexSingleOperations.Multiply(alpha, temp);
                        jy += incY;
                    }
                    return;
                }
                
                for (j = 0; j < n; j++)
                {
                    var aColumn = a.Column(j);
                    temp = Complex<Single>.Zero;
                    // ix restarts at kx-1 per column, and kx advances once j passes ku, mirroring
                    // how ky moves in the non-transposed strided loop.
                    ix = kx - 1;
                    k = kup1 - j - 1;
                    if (noConjugate) 
                    {
                        for (i = Math.Max(1, j - ku+1)-1; i < Math.Min(m, j + kl+1); i++)
                        {
                            temp +=
                              ComplexSingleOperations.Multiply(aColumn[k + i], xArray[ix]);
                            ix += incX;
                        }
                    } 
                    else 
                    {
                        for (i = Math.Max(1, j - ku+1) - 1; i < Math.Min(m, j + kl+1); i++)
                        {
                            temp +=
                              ComplexSingleOperations.ConjugateMultiply(aColumn[k + i], xArray[ix]);
                            ix += incX;
                        }
                    }

                    yArray[jy] = yArray[jy] +
                             ComplexSingleOperations.Multiply(alpha, temp);
                    jy += incY;
                    if (j + 1 > ku)
                        kx += incX;
                }
                
            }
            #endregion
        }


        #region BandTriangularMultiplyInPlace

        /// <summary>
        /// Performs the banded matrix-vector multiply operation.
        /// </summary>
        /// <param name="storedTriangle">Specifies whether the upper or lower subdiagonals are stored.</param>
        /// <param name="trans">Specifies the transpose operation type.</param>
        /// <param name="diag">Specifies whether the matrix is unit or non-unit, triangular.</param>
        /// <param name="n">Specifies the order of the matrix A.</param>
        /// <param name="k">The number of sub- or superdiagonals in the matrix.</param>
        /// <param name="a">The coefficient matrix.</param>
        /// <param name="x">On entry, the contains vector. On exit, is overwritten with the result of the matrix-vector multiplication.</param>
        public override void BandTriangularMultiplyInPlace(MatrixTriangle storedTriangle, TransposeOperation trans,
            MatrixDiagonal diag, int n, int k, Array2D<Complex<Single>> a, ArraySlice<Complex<Single>> x)
        {
            // temp holds the saved x[j] in the A*x paths and the running sum in the transposed
            // paths.
            Complex<Single> temp = Complex<Single>.Zero;
            int i, info = 0, j, l;
            bool nounit;
            int kplus1, kx, jx, ix;

            // Get the leading dimension and the underlying array and increment
            int lda = a.LeadingDimension;
            var xArray = x.AsArray1D();
            int incX = x.Stride;

            // Only the first failing check sets info: 1 triangle, 2 trans, 3 diag, 4 n, 5 k, 7
            // leading dimension, 9 stride.
            if (storedTriangle != MatrixTriangle.Lower && storedTriangle != MatrixTriangle.Upper)
            {
                info = 1;
            }
            else if (trans != TransposeOperation.None && trans != TransposeOperation.Transpose
                && trans != TransposeOperation.ConjugateTranspose)
            {
                info = 2;
            }
            else if (diag != MatrixDiagonal.NonUnit && diag != MatrixDiagonal.Unit)
            {
                info = 3;
            }
            else if (n < 0)
            {
                info = 4;
            }
            else if (k < 0)
            {
                info = 5;
            }
            else if (lda < k+1)
            {
                // a must hold k+1 band rows: k off-diagonals plus the diagonal.
                info = 7;
            }
            else if (incX == 0)
            {
                info = 9;
            }
            
            if (info != 0)
            {
                // On failure the routine name and code go to ManagedLapack.ReportError and x is
                // left unchanged.
                ManagedLapack.ReportError("ZTBMV ",info);
                return;
            }
            
            // Quick return if possible.
            if (n == 0)
                return;
            
            bool noConjugate = trans == TransposeOperation.Transpose;
            // When false (unit diagonal) the diagonal entries are never read and are treated as
            // one.
            nounit = diag == MatrixDiagonal.NonUnit;
            // One-based start of x as in the band multiply; for n = 3 and incX = -1, kx = 3, which
            // is array position 2.
            if (incX > 0)
                kx = 1;
            else
                kx = 1 - (n - 1)*incX;

            if (trans == TransposeOperation.None)
            {
                // Form  x := A*x.

                if (storedTriangle == MatrixTriangle.Upper)
                {
                    // kplus1 holds k here, the band row of the diagonal in upper storage; with l =
                    // k-j, aColumn[l+i] is band row k+i-j. For k = 2 and j = 3, l = -1 and rows
                    // 1..2 read aColumn[0] and aColumn[1], with the diagonal at a[2,3].
                    kplus1 = k;
                    if (incX == 1)
                    {
                        // Columns go upward because column j adds only into rows i < j, and each
                        // earlier column j' changed only rows below j', so x[j] still holds its
                        // input value when read here before being scaled by the diagonal.
                        for (j = 0; j < n; j++)
                        {
                            var aColumn = a.Column(j);
                            if (xArray[j] != Complex<Single>.Zero)
                            {
                                temp = xArray[j];
                                l = kplus1 - j;
                                // Rows max(0, j-k) through j-1 of column j lie in the band above
                                // the diagonal.
                                for (i = Math.Max(1, j - k+1)-1; i < j; ++i)
                                    xArray[i] =
                                        xArray[i] + ComplexSingleOperations.Multiply(temp, aColumn[l + i]);
                                if (nounit)
                                    xArray[j] = ComplexSingleOperations.Multiply(xArray[j], a[kplus1, j]);
                            }
                        }
                        return;
                    }
                    
                    // jx tracks x[j]; ix restarts at kx-1 for each column, and kx advances once j
                    // passes k, following the first band row max(0, j-k).
                    jx = kx - 1;
                    for (j = 0; j < n; j++) 
                    {
                        var aColumn = a.Column(j);
                        if (xArray[jx] != Complex<Single>.Zero)
                        {
                            temp = xArray[jx];
                            ix = kx - 1;
                            l = kplus1 - j;
                            for (i = Math.Max(1, j - k+1) - 1; i < j; ++i)
                            {
                                xArray[ix] =
                                    xArray[ix] + ComplexSingleOperations.Multiply(temp, aColumn[l + i]);
                                ix += incX;
                            }
                            if (nounit)
                                xArray[jx] = ComplexSingleOperations.Multiply(xArray[jx], a[kplus1, j]);
                        }
                        jx += incX;
                        if (j + 1 > k)
                            kx += incX;
                    }
                    return;
                }
                
                // Lower storage keeps the diagonal in band row 0 and A[i,j] in band row i-j (l =
                // -j); columns go downward so each x[j] is read before any column that writes into
                // it is processed.
                if (incX == 1) 
                {
                    for (j = n-1; j >= 0; j--)
                    {
                        var aColumn = a.Column(j);
                        if (xArray[j] != Complex<Single>.Zero)
                        {
                            temp =xArray[j];
                            l = -j;
                            // Rows j+1 through min(n, j+k+1)-1, walked downward; for k = 1 and j =
                            // 2 only row 3 is read, from aColumn[1].
                            for (i=Math.Min(n, j+k+1)-1; i >= j + 1; --i) 
                                xArray[i] = xArray[i] +
                                    ComplexSingleOperations.Multiply(temp, aColumn[l + i]);
                            
                            if (nounit)
                                xArray[j] = ComplexSingleOperations.Multiply(xArray[j], a[0, j]);
                        }
                    }
                    return;
                } 
                
                // Moves kx from the first logical element to the last: for n = 3 and incX = 2 it
                // goes from 1 to 5, which is array position 4.
                kx += (n - 1)*incX;
                jx = kx - 1;
                for (j = n - 1; j >= 0; j--)
                {
                    var aColumn = a.Column(j);
                    if (xArray[jx] != Complex<Single>.Zero) 
                    {
                        temp = xArray[jx];
                        // ix restarts at kx-1 for each column, and kx steps back once n-j exceeds
                        // k, matching the top band row min(n, j+k+1)-1.
                        ix = kx - 1;
                        l = -j;
                        for (i=Math.Min(n, j+k+1)-1; i >= j + 1; --i)
                        {
                            xArray[ix] = xArray[ix] +
                                          ComplexSingleOperations.Multiply(temp, aColumn[l + i]);
                            ix -= incX;
                        }
                        if (nounit)
                            xArray[jx] = ComplexSingleOperations.Multiply(xArray[jx], a[0, j]);
                    }
                    jx -= incX;
                    if (n - j > k) 
                        kx -= incX;
                }
                
            }
            else 
            {
                // Form  x := A'*x  or  x := conjg(A')*x
                if (storedTriangle == MatrixTriangle.Upper)
                {
                    // x[j] becomes the sum over band rows i <= j of column j times x[i]; columns
                    // go downward so every x[i] with i < j still holds its input value.
                    kplus1 = k;
                    if (incX == 1)
                    {
                        for (j = n-1; j >= 0; j--)
                        {
                            var aColumn = a.Column(j);
                            temp = xArray[j];
                            l = kplus1 - j;
                            if (noConjugate)
                            {
                                // The diagonal factor is applied first; a unit diagonal leaves
                                // temp as x[j].
                                if (nounit)
                                    temp = ComplexSingleOperations.Multiply(temp, a[kplus1, j]);
                                for (i = j-1; i >= Math.Max(1, j - k+1)-1; --i) 
                                    temp = temp +
                                      ComplexSingleOperations.Multiply(aColumn[l + i], xArray[i]);
                            } 
                            else 
                            {
                                // Conjugate path uses ConjugateMultiply with the band entry first,
                                // for the diagonal and the off-diagonal terms alike.
                                if (nounit)
                                    temp = ComplexSingleOperations.ConjugateMultiply(a[kplus1, j], temp);

                                for (i = j-1; i >= Math.Max(1, j - k+1)-1; --i) 
                                    temp = temp +
                                      ComplexSingleOperations.ConjugateMultiply(aColumn[l + i], xArray[i]);
                                
                            }
                            xArray[j] = temp;
                        }
                        return;
                    }
                
                    // kx jumps to the last logical element and ix tracks x[j]; kx is decremented
                    // before each column so jx = kx-1 starts at x[j-1] and the inner loop walks
                    // downward.
                    kx += (n - 1)*incX;
                    ix = kx - 1;
                    for (j = n - 1; j >= 0; j--)
                    {
                        var aColumn = a.Column(j);
                        temp = xArray[ix];
                        kx -= incX;
                        jx = kx - 1;
                        l = kplus1 - j;
                        if (noConjugate)
                        {
                            if (nounit)
                                temp = ComplexSingleOperations.Multiply(temp, a[kplus1, j]);
                            for (i = j-1; i >= Math.Max(1, j - k+1)-1; --i)
                            {
                                temp = temp + ComplexSingleOperations.Multiply(aColumn[l + i], xArray[jx]);
                                jx -= incX;
                            }
                        } 
                        else 
                        {
                            if (nounit)
                                temp = ComplexSingleOperations.ConjugateMultiply(a[kplus1, j], temp);
                            for (i = j - 1; i >= Math.Max(1, j - k+1) - 1; --i)
                            {
                                temp = temp + ComplexSingleOperations.ConjugateMultiply(aColumn[l + i], xArray[jx]);
                                jx -= incX;
                            }
                        }
                        xArray[ix] = temp;
                        ix -= incX;
                    }
                    return;
                }
                
                // Lower transposed form: x[j] gathers rows j..min(n, j+k+1)-1 of column j; columns
                // go upward so each x[i] with i > j is still unchanged.
                if (incX == 1)
                {
                    for (j = 0; j < n; j++)
                    {
                        var aColumn = a.Column(j);
                        temp = xArray[j];
                        l = -j;
                        if (noConjugate)
                        {
                            if (nounit)
                                temp = ComplexSingleOperations.Multiply(temp, a[0, j]);
                            for (i = j+1; i < Math.Min(n, j + k+1); ++i)
                                temp = temp + ComplexSingleOperations.Multiply(aColumn[l + i], xArray[i]);
                        } 
                        else 
                        {
                            if (nounit)
                                temp = ComplexSingleOperations.ConjugateMultiply(a[0, j], temp);
                            for (i = j+1; i < Math.Min(n, j + k+1); ++i) 
                                temp = temp +
                                      ComplexSingleOperations.ConjugateMultiply(aColumn[l + i], xArray[i]);
                        }
                        xArray[j] = temp;
                    }
                    return;
                }
                
                // ix tracks x[j]; kx is advanced before the inner loop so jx starts at the
                // position of x[j+1].
                ix = kx - 1;
                for (j = 0; j < n; j++)
                {
                    var aColumn = a.Column(j);
                    temp = xArray[ix];
                    kx += incX;
                    jx = kx - 1;
                    l = -j;
                    if (noConjugate) 
                    {
                        if (nounit)
                            temp = ComplexSingleOperations.Multiply(temp, a[0, j]);
                        for (i = j+1; i < Math.Min(n, j + k+1); ++i)
                        {
                            temp = temp + ComplexSingleOperations.Multiply(aColumn[l + i], xArray[jx]);
                            jx += incX;
                        }
                    } 
                    else 
                    {
                        if (nounit)
                            temp = ComplexSingleOperations.ConjugateMultiply(a[0, j], temp);
                        for (i = j+1; i < Math.Min(n, j + k+1); i++)
                        {
                            temp = temp + ComplexSingleOperations.ConjugateMultiply(aColumn[l + i], xArray[jx]);
                            jx += incX;
                        }
                    }
                    xArray[ix] = temp;
                    ix += incX;
                }
            }
            #endregion
        }
     }
}
