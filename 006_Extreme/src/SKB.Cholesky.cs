/*
 * Computes, checks and applies Cholesky factors of complex Hermitian matrices held in one
 * triangle, both full and band-stored: factorizations one column at a time, by recursive halving
 * and by block columns, a blocked band factorization, solves with the resulting factor and a
 * reciprocal condition estimate. Each routine checks its arguments first, passes a bad one to
 * ManagedLapack.ReportError under a routine name with its position, and returns that position
 * negated in its out code. In the factorizations a positive code is the 1-based index of the first
 * pivot that failed. The blocked routines hand their diagonal blocks to the smaller factorizations
 * here, and the solvers expect the factor those routines leave in the chosen triangle.
 */
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.Generic;
using Extreme.Mathematics.LinearAlgebra.Implementation;
using System;

namespace Extreme
{
    internal partial class SKB
    {
        /// <summary>
        /// Factors a Hermitian band matrix of order b and bandwidth c in place, with the band
        /// stored in e (diagonal in row c for Upper, row 0 for Lower), working in block columns of
        /// width nb and factoring each diagonal block with the four-argument AB below.
        /// </summary>
        public static void AB(MatrixTriangle a, int b, int c, Array2D<Complex<double>> e, out int f)
        {
            f = 0;
            LinearAlgebraOperations<double> linearAlgebra = CoreImplementations<double>.LinearAlgebra;
            Complex<double> one = Complex<double>.One;
            int start = 0;
            int count2 = 0;
            int count3 = 0;
            int row = 0;
            int blockInfo = 0;
            int blockSize = 0;
            int nb = 0;
            // Scratch for the triangular corner of each off-diagonal block that lies outside the
            // band's dense view; nb is capped at 32, so its 32 columns are enough.
            Array2D<Complex<double>> work = new Array2D<Complex<double>>(33, 32);
            int ldab = e.LeadingDimension;
            f = 0;
            // Only Upper or Lower passes; the band array needs at least c + 1 rows to hold the
            // diagonal and c off-diagonals.
            if (!(a != MatrixTriangle.Upper && a != MatrixTriangle.Lower))
            {
                if (b < 0)
                {
                    f = -2;
                }
                else if (c < 0)
                {
                    f = -3;
                }
                else if (ldab < c + 1)
                {
                    f = -5;
                }
            }
            else
            {
                f = -1;
            }
            if (f != 0)
            {
                ManagedLapack.ReportError("ZPBTRF", -f);
                return;
            }
            if (b == 0)
            {
                return;
            }
            // The value returned, capped at 32, becomes the block width; a width of 1 or less, or
            // one wider than the bandwidth, sends the whole band to Z instead.
            nb = Math.Min(AB(1, "ZPBTRF", ManagedLapack.Encode(a).ToString(), b, c, -1, -1), 32);
            if (nb <= 1 || nb > c)
            {
                SKB.Z(a, b, c, e, out f);
                return;
            }
            // Upper triangle: with leading dimension ldab - 1, a region starting at band row c + i
            // - j, column j addresses matrix entry (i, j) as a dense block, because matrix entry
            // (i, j) sits at band row c + i - j and moving one column right moves one row up.
            if (a == MatrixTriangle.Upper)
            {
                // Zeroes the strictly upper part of work (rows 0..col-1 of column col); the corner
                // block copied in later is lower triangular, so those entries must read as zero in
                // the solves.
                for (int col = 0; col < nb; col++)
                {
                    Array1D<Complex<double>> column = work.Column(col);
                    VectorOperations.SetValue<Complex<double>>(col, new Complex<double>(0.0), column);
                    start = col;
                }
                // Example: c = 5, nb = 2, b = 10, start = 0 gives blockSize = 2, count2 = min(3,
                // 8) = 3 columns in the band rectangle and count3 = min(2, 5) = 2 columns in the
                // triangular corner beyond it.
                for (start = 0; start <= b - 1; start += nb)
                {
                    blockSize = Math.Min(nb, b - start);
                    SKB.AB(a, blockSize, e.From(c, start, ldab - 1), out blockInfo);
                    if (blockInfo != 0)
                    {
                        // Turns the block-relative failing pivot into a global 1-based index, e.g.
                        // start 4 with blockInfo 1 reports 5.
                        f = start + blockInfo;
                        return;
                    }
                    if (start + blockSize < b)
                    {
                        count2 = Math.Min(c - blockSize, b - start - blockSize);
                        count3 = Math.Min(blockSize, b - start - c);
                        if (count2 > 0)
                        {
                            // Overwrites the rectangle right of the factored block (view starting
                            // at band row c - blockSize) with the block factor's
                            // conjugate-transpose inverse applied to it, then subtracts its Gram
                            // product from the trailing diagonal block at band row c.
                            linearAlgebra.TriangularSolveInPlace(MatrixOperationSide.Left, MatrixTriangle.Upper, TransposeOperation.ConjugateTranspose, MatrixDiagonal.NonUnitDiagonal, blockSize, count2, one, e.From(c, start, ldab - 1), e.From(c - blockSize, start + blockSize, ldab - 1));
                            linearAlgebra.HermitianRankUpdate(MatrixTriangle.Upper, TransposeOperation.ConjugateTranspose, count2, blockSize, -1.0, e.From(c - blockSize, start + blockSize, ldab - 1), 1.0, e.From(c, start + blockSize, ldab - 1));
                        }
                        if (count3 > 0)
                        {
                            // Copies the lower-triangular corner, matrix rows start.. and columns
                            // start + c.., into work; band row row - col - 1 is c + i - j for
                            // those entries.
                            for (int col = 0; col < count3; col++)
                            {
                                Array1D<Complex<double>> column = work.Column(col);
                                row = col + 1;
                                while (row <= blockSize)
                                {
                                    column[row - 1] = e[row - col - 1, col + start + c];
                                    row++;
                                }
                            }
                            linearAlgebra.TriangularSolveInPlace(MatrixOperationSide.Left, MatrixTriangle.Upper, TransposeOperation.ConjugateTranspose, MatrixDiagonal.NonUnitDiagonal, blockSize, count3, one, e.From(c, start, ldab - 1), work);
                            if (count2 > 0)
                            {
                                // Removes the coupling between the rectangle and the corner from
                                // the block at band row blockSize, columns start + c onward.
                                linearAlgebra.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, TransposeOperation.None, count2, count3, blockSize, -one, e.From(c - blockSize, start + blockSize, ldab - 1), work, one, e.From(blockSize, start + c, ldab - 1));
                            }
                            linearAlgebra.HermitianRankUpdate(MatrixTriangle.Upper, TransposeOperation.ConjugateTranspose, count3, blockSize, -1.0, work, 1.0, e.From(c, start + c, ldab - 1));
                            // Writes the updated corner back to the same band positions it was
                            // read from, so the next block column sees it.
                            for (int col = 0; col < count3; col++)
                            {
                                Array1D<Complex<double>> column = work.Column(col);
                                row = col + 1;
                                while (row <= blockSize)
                                {
                                    e[row - col - 1, col + start + c] = column[row - 1];
                                    row++;
                                }
                            }
                        }
                    }
                }
                return;
            }
            // Lower triangle: the same reindexing holds with the diagonal in band row 0, so entry
            // (i, j) sits at band row i - j; here the corner block is upper triangular, so the
            // loop zeroes the strictly lower part of work instead.
            for (int col = 0; col < nb; col++)
            {
                Array1D<Complex<double>> column = work.Column(col);
                VectorOperations.SetValue<Complex<double>>(nb - col - 1, new Complex<double>(0.0), column.From(col + 1));
                start = nb;
            }
            for (start = 0; start <= b - 1; start += nb)
            {
                blockSize = Math.Min(nb, b - start);
                // The diagonal block view starts at band row 0, column start.
                SKB.AB(a, blockSize, e.From(0, start, ldab - 1), out blockInfo);
                if (blockInfo != 0)
                {
                    f = start + blockInfo;
                    return;
                }
                if (start + blockSize < b)
                {
                    count2 = Math.Min(c - blockSize, b - start - blockSize);
                    count3 = Math.Min(blockSize, b - start - c);
                    if (count2 > 0)
                    {
                        // Right-side solve against the conjugate transpose of the block factor on
                        // the rectangle below it (band row blockSize), then the rank update of the
                        // trailing block at band row 0, column start + blockSize.
                        linearAlgebra.TriangularSolveInPlace(MatrixOperationSide.Right, MatrixTriangle.Lower, TransposeOperation.ConjugateTranspose, MatrixDiagonal.NonUnitDiagonal, count2, blockSize, one, e.From(0, start, ldab - 1), e.From(blockSize, start, ldab - 1));
                        linearAlgebra.HermitianRankUpdate(MatrixTriangle.Lower, TransposeOperation.None, count2, blockSize, -1.0, e.From(blockSize, start, ldab - 1), 1.0, e.From(0, start + blockSize, ldab - 1));
                    }
                    if (count3 > 0)
                    {
                        // Copies the upper-triangular corner, matrix rows start + c.. and columns
                        // start.., into work; for column col only the first min(col + 1, count3)
                        // rows lie within the band.
                        for (int col = 0; col < blockSize; col++)
                        {
                            Array1D<Complex<double>> column = work.Column(col);
                            row = 1;
                            while (row <= Math.Min(col + 1, count3))
                            {
                                column[row - 1] = e[c - col + row - 1, col + start];
                                row++;
                            }
                        }
                        linearAlgebra.TriangularSolveInPlace(MatrixOperationSide.Right, MatrixTriangle.Lower, TransposeOperation.ConjugateTranspose, MatrixDiagonal.NonUnitDiagonal, count3, blockSize, one, e.From(0, start, ldab - 1), work);
                        if (count2 > 0)
                        {
                            // Removes the coupling between the corner and the rectangle from the
                            // block at band row c - blockSize, column start + blockSize.
                            linearAlgebra.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.ConjugateTranspose, count3, count2, blockSize, -one, work, e.From(blockSize, start, ldab - 1), one, e.From(c - blockSize, start + blockSize, ldab - 1));
                        }
                        linearAlgebra.HermitianRankUpdate(MatrixTriangle.Lower, TransposeOperation.None, count3, blockSize, -1.0, work, 1.0, e.From(0, start + c, ldab - 1));
                        for (int col = 0; col < blockSize; col++)
                        {
                            Array1D<Complex<double>> column = work.Column(col);
                            row = 1;
                            while (row <= Math.Min(col + 1, count3))
                            {
                                e[c - col + row - 1, col + start] = column[row - 1];
                                row++;
                            }
                        }
                    }
                }
            }
            return;
        }

        /// <summary>
        /// Solves A X = B for e right-hand sides stored as columns of i, given the band Cholesky
        /// factor of order b and bandwidth c in f, overwriting each column with its solution.
        /// </summary>
        public static void O(MatrixTriangle a, int b, int c, int e, Array2D<Complex<double>> f, Array2D<Complex<double>> i, out int k)
        {
            k = 0;
            LinearAlgebraOperations<double> linearAlgebra = CoreImplementations<double>.LinearAlgebra;
            bool upper = false;
            int col = 0;
            int ldab = f.LeadingDimension;
            int ldb = i.LeadingDimension;
            k = 0;
            upper = (a == MatrixTriangle.Upper);
            if (!upper && a != MatrixTriangle.Lower)
            {
                k = -1;
            }
            else if (b < 0)
            {
                k = -2;
            }
            else if (c < 0)
            {
                k = -3;
            }
            else if (e < 0)
            {
                k = -4;
            }
            else if (ldab < c + 1)
            {
                // f needs c + 1 rows for the band; i needs at least b rows.
                k = -6;
            }
            else if (ldb < Math.Max(1, b))
            {
                k = -8;
            }
            if (k != 0)
            {
                ManagedLapack.ReportError("ZPBTRS", -k);
                return;
            }
            if (b == 0 || e == 0)
            {
                return;
            }
            // Upper factor means A = U^H U: each column is first solved with U^H, then with U.
            if (upper)
            {
                for (col = 0; col < e; col++)
                {
                    linearAlgebra.BandTriangularSolveInPlace(MatrixTriangle.Upper, TransposeOperation.ConjugateTranspose, MatrixDiagonal.NonUnitDiagonal, b, c, f, i.Column(col));
                    linearAlgebra.BandTriangularSolveInPlace(MatrixTriangle.Upper, TransposeOperation.None, MatrixDiagonal.NonUnitDiagonal, b, c, f, i.Column(col));
                }
                return;
            }
            // Lower factor means A = L L^H: solve with L first, then with L^H.
            for (col = 0; col < e; col++)
            {
                linearAlgebra.BandTriangularSolveInPlace(MatrixTriangle.Lower, TransposeOperation.None, MatrixDiagonal.NonUnitDiagonal, b, c, f, i.Column(col));
                linearAlgebra.BandTriangularSolveInPlace(MatrixTriangle.Lower, TransposeOperation.ConjugateTranspose, MatrixDiagonal.NonUnitDiagonal, b, c, f, i.Column(col));
            }
        }

        /// <summary>
        /// Factors a Hermitian matrix of order b in place, one column (Upper) or row (Lower) at a
        /// time; e is 0 on success or the 1-based index of the first non-positive pivot.
        /// </summary>
        public static void AB(MatrixTriangle a, int b, Array2D<Complex<double>> c, out int e)
        {
            e = 0;
            LinearAlgebraOperations<double> linearAlgebra = CoreImplementations<double>.LinearAlgebra;
            Complex<double> one = Complex<double>.One;
            bool upper = false;
            int j = 0;
            double diagonal = 0.0;
            int lda = c.LeadingDimension;
            e = 0;
            upper = (a == MatrixTriangle.Upper);
            if (!upper && a != MatrixTriangle.Lower)
            {
                e = -1;
            }
            else if (b < 0)
            {
                e = -2;
            }
            else if (lda < Math.Max(1, b))
            {
                e = -4;
            }
            if (e != 0)
            {
                ManagedLapack.ReportError("ZPOTF2", -e);
                return;
            }
            if (b == 0)
            {
                return;
            }
            // Example for Upper with c = [[4, 2], [2, 5]]: j = 0 gives diagonal 2 and row entry 2
            // / 2 = 1; j = 1 gives 5 - |1|^2 = 4, diagonal 2, so U = [[2, 1], [0, 2]] and U^H U
            // returns the input.
            if (upper)
            {
                for (j = 0; j < b; j++)
                {
                    // Pivot = real part of the stored diagonal minus the squared length of the j
                    // already computed entries above it in column j.
                    diagonal = ComplexDoubleOperations.Subtract(c[j, j].Re, linearAlgebra.ConjugateDotProduct(j, c.Column(j), c.Column(j))).Re;
                    // A non-positive pivot, or one for which O returns true, stops here: the
                    // unrooted value is left on the diagonal and e reports position j + 1.
                    if (diagonal <= 0.0 || O(diagonal))
                    {
                        c[j, j] = new Complex<double>(diagonal);
                        e = j + 1;
                        return;
                    }
                    diagonal = Math.Sqrt(diagonal);
                    c[j, j] = new Complex<double>(diagonal);
                    if (j + 1 < b)
                    {
                        // ftz is applied to the same j entries of column j before and after the
                        // product, so they are used in the update in the form ftz leaves and then
                        // passed through it a second time.
                        ftz(j, c.Column(j));
                        // Subtracts the earlier columns' contribution from the rest of row j, then
                        // divides that row segment by the new diagonal.
                        linearAlgebra.MultiplyAndAddInPlace(TransposeOperation.Transpose, j, b - j - 1, -one, c.From(0, j + 1), c.Column(j), one, c.RowFrom(j, j + 1));
                        SKB.ftz(j, c.Column(j));
                        linearAlgebra.MultiplyInPlace(b - j - 1, 1.0 / diagonal, c.RowFrom(j, j + 1));
                    }
                }
                return;
            }
            // Lower triangle: the same steps on row j, updating the part of column j below the
            // diagonal.
            for (j = 0; j < b; j++)
            {
                diagonal = ComplexDoubleOperations.Subtract(c[j, j].Re, linearAlgebra.ConjugateDotProduct(j, c.Row(j), c.Row(j))).Re;
                if (diagonal <= 0.0 || O(diagonal))
                {
                    c[j, j] = new Complex<double>(diagonal);
                    e = j + 1;
                    return;
                }
                diagonal = Math.Sqrt(diagonal);
                c[j, j] = new Complex<double>(diagonal);
                if (j + 1 < b)
                {
                    ftz(j, c.Row(j));
                    linearAlgebra.MultiplyAndAddInPlace(TransposeOperation.None, b - j - 1, j, -one, c.From(j + 1, 0), c.Row(j), one, c.ColumnFrom(j + 1, j));
                    SKB.ftz(j, c.Row(j));
                    linearAlgebra.MultiplyInPlace(b - j - 1, 1.0 / diagonal, c.ColumnFrom(j + 1, j));
                }
            }
            return;
        }

        /// <summary>
        /// Estimates the reciprocal condition number in the 1-norm from a Cholesky factor of order
        /// b in c, with e the norm of the original matrix; f stays 0 when e is 0 or a solve would
        /// overflow, and b == 0 gives 1.
        /// </summary>
        public static void O(MatrixTriangle a, int b, Array2D<Complex<double>> c, double e, out double f, Array1D<Complex<double>> i, Array1D<double> k, out int l)
        {
            f = 0.0;
            l = 0;
            bool upper = false;
            MatrixNorm norm = MatrixNorm.OneNorm;
            int index = 0;
            int kase = 0;
            double estimate = 0.0;
            double scaleLower = 0.0;
            double scaleUpper = 0.0;
            double scale = 0.0;
            Array1D<int> iwork = new Array1D<int>(3);
            int lda = c.LeadingDimension;
            Func<Complex<double>, double> absOne = new Func<Complex<double>, double>(cr.ezo.WB);
            l = 0;
            upper = (a == MatrixTriangle.Upper);
            if (!upper && a != MatrixTriangle.Lower)
            {
                l = -1;
            }
            else if (b < 0)
            {
                l = -2;
            }
            else if (lda < Math.Max(1, b))
            {
                l = -4;
            }
            else if (e < 0.0)
            {
                // A negative matrix norm is rejected as argument 5.
                l = -5;
            }
            if (l != 0)
            {
                ManagedLapack.ReportError("ZPOCON", -l);
                return;
            }
            f = 0.0;
            if (b == 0)
            {
                f = 1.0;
                return;
            }
            if (e == 0.0)
            {
                return;
            }
            // Threshold used below to decide whether a scaled-down solve has collapsed.
            double smallNumber = O("Safe minimum");
            kase = 0;
            norm = MatrixNorm.OneNorm;
            while (true)
            {
                // Loops until this call sets kase to 0; each round hands back i, which receives
                // two triangular solves with the factor, and updates estimate. i.From(b) passes
                // entries from index b onward, so i must extend past index b.
                O(b, i.From(b), i, ref estimate, ref kase, iwork);
                if (kase == 0)
                {
                    break;
                }
                if (upper)
                {
                    O(MatrixTriangle.Upper, TransposeOperation.ConjugateTranspose, MatrixDiagonal.NonUnitDiagonal, norm, b, c, i, out scaleLower, k, out l);
                    norm = MatrixNorm.OneNorm;
                    O(MatrixTriangle.Upper, TransposeOperation.None, MatrixDiagonal.NonUnitDiagonal, norm, b, c, i, out scaleUpper, k, out l);
                }
                else
                {
                    O(MatrixTriangle.Lower, TransposeOperation.None, MatrixDiagonal.NonUnitDiagonal, norm, b, c, i, out scaleLower, k, out l);
                    norm = MatrixNorm.OneNorm;
                    O(MatrixTriangle.Lower, TransposeOperation.ConjugateTranspose, MatrixDiagonal.NonUnitDiagonal, norm, b, c, i, out scaleUpper, k, out l);
                }
                // When the combined scale is not 1, a scale too small relative to the largest
                // entry of i, or zero, ends the routine with f still 0; otherwise scale and i go
                // to O before the next round.
                scale = scaleLower * scaleUpper;
                if (scale != 1.0)
                {
                    index = CoreImplementations<double>.LinearAlgebra.AbsoluteMaxIndex(b, i);
                    if (scale < absOne(i[index]) * smallNumber || scale == 0.0)
                    {
                        return;
                    }
                    O(b, scale, i);
                }
            }
            if (estimate != 0.0)
            {
                // Example: estimate 50 and norm e = 2 give f = 1 / 50 / 2 = 0.01.
                f = 1.0 / estimate / e;
            }
        }

        /// <summary>
        /// Factors a Hermitian matrix of order b in place by recursion: factor the leading half,
        /// update the trailing half, then factor that.
        /// </summary>
        public static void BB(MatrixTriangle a, int b, Array2D<Complex<double>> c, out int e)
        {
            e = 0;
            LinearAlgebraOperations<double> linearAlgebra = CoreImplementations<double>.LinearAlgebra;
            Complex<double> one = Complex<double>.One;
            bool upper = false;
            int n1 = 0;
            int n2 = 0;
            int info = 0;
            double diagonal = 0.0;
            int lda = c.LeadingDimension;
            e = 0;
            upper = (a == MatrixTriangle.Upper);
            if (!upper && a != MatrixTriangle.Lower)
            {
                e = -1;
            }
            else if (b < 0)
            {
                e = -2;
            }
            else if (lda < Math.Max(1, b))
            {
                e = -4;
            }
            if (e != 0)
            {
                ManagedLapack.ReportError("ZPOTRF2", -e);
                return;
            }
            if (b == 0)
            {
                return;
            }
            // Base case of order 1: the factor is the square root of the real diagonal; a
            // non-positive value, or one for which O returns true, returns 1 and leaves the entry
            // unchanged.
            if (b == 1)
            {
                diagonal = c[0, 0].Re;
                if (diagonal <= 0.0 || O(diagonal))
                {
                    e = 1;
                    return;
                }
                c[0, 0] = new Complex<double>(Math.Sqrt(diagonal));
                return;
            }
            else
            {
                // Example: b = 5 splits into n1 = 2 and n2 = 3.
                n1 = b / 2;
                n2 = b - n1;
                SKB.BB(a, n1, c.From(0, 0), out info);
                if (info != 0)
                {
                    e = info;
                    return;
                }
                if (upper)
                {
                    // Upper: the top-right block becomes U11^-H times itself, and its Gram product
                    // is subtracted from the bottom-right block before that block is factored.
                    linearAlgebra.TriangularSolveInPlace(MatrixOperationSide.Left, MatrixTriangle.Upper, TransposeOperation.ConjugateTranspose, MatrixDiagonal.NonUnitDiagonal, n1, n2, one, c.From(0, 0), c.From(0, n1));
                    linearAlgebra.HermitianRankUpdate(a, TransposeOperation.ConjugateTranspose, n2, n1, -1.0, c.From(0, n1), 1.0, c.From(n1, n1));
                    SKB.BB(a, n2, c.From(n1, n1), out info);
                    if (info != 0)
                    {
                        // A failure in the trailing block is shifted by n1 so it indexes the whole
                        // matrix.
                        e = info + n1;
                        return;
                    }
                }
                else
                {
                    // Lower: the bottom-left block is multiplied on the right by L11^-H, then its
                    // Gram product is subtracted from the bottom-right block.
                    linearAlgebra.TriangularSolveInPlace(MatrixOperationSide.Right, MatrixTriangle.Lower, TransposeOperation.ConjugateTranspose, MatrixDiagonal.NonUnitDiagonal, n2, n1, one, c.From(0, 0), c.From(n1, 0));
                    linearAlgebra.HermitianRankUpdate(a, TransposeOperation.None, n2, n1, -1.0, c.From(n1, 0), 1.0, c.From(n1, n1));
                    SKB.BB(a, n2, c.From(n1, n1), out info);
                    if (info != 0)
                    {
                        e = info + n1;
                        return;
                    }
                }
                return;
            }
        }

        /// <summary>
        /// Blocked Cholesky of a Hermitian matrix of order b: each block column first receives the
        /// updates from all earlier block columns, then its diagonal block is factored with BB.
        /// </summary>
        public static void CB(MatrixTriangle a, int b, Array2D<Complex<double>> c, out int e)
        {
            e = 0;
            LinearAlgebraOperations<double> linearAlgebra = CoreImplementations<double>.LinearAlgebra;
            Complex<double> one = Complex<double>.One;
            bool upper = false;
            int j = 0;
            int blockSize = 0;
            int nb = 0;
            int lda = c.LeadingDimension;
            e = 0;
            upper = (a == MatrixTriangle.Upper);
            if (!upper && a != MatrixTriangle.Lower)
            {
                e = -1;
            }
            else if (b < 0)
            {
                e = -2;
            }
            else if (lda < Math.Max(1, b))
            {
                e = -4;
            }
            if (e != 0)
            {
                ManagedLapack.ReportError("ZPOTRF", -e);
                return;
            }
            if (b == 0)
            {
                return;
            }
            // The value returned becomes the block width; a width of 1 or less, or one covering
            // the whole matrix, factors everything with BB.
            nb = AB(1, "ZPOTRF", ManagedLapack.Encode(a).ToString(), b, -1, -1, -1);
            if (nb <= 1 || nb >= b)
            {
                SKB.BB(a, b, c, out e);
                return;
            }
            if (upper)
            {
                // Example: b = 10 and nb = 4 give block columns starting at 0, 4 and 8 of widths
                // 4, 4 and 2.
                for (j = 0; j <= b - 1; j += nb)
                {
                    blockSize = Math.Min(nb, b - j);
                    // Subtracts the Gram product of the rows above the diagonal block from it;
                    // when j is 0 the update has no inner dimension.
                    linearAlgebra.HermitianRankUpdate(MatrixTriangle.Upper, TransposeOperation.ConjugateTranspose, blockSize, j, -1.0, c.From(0, j), 1.0, c.From(j, j));
                    SKB.BB(MatrixTriangle.Upper, blockSize, c.From(j, j), out e);
                    if (e != 0)
                    {
                        // Shifts the block-relative failing pivot to a global index.
                        e = e + j;
                        return;
                    }
                    if (j + blockSize < b)
                    {
                        // Updates the block row right of the diagonal block with the earlier rows,
                        // then applies the inverse conjugate transpose of the new diagonal factor
                        // to it.
                        linearAlgebra.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, TransposeOperation.None, blockSize, b - j - blockSize, j, -one, c.From(0, j), c.From(0, j + blockSize), one, c.From(j, j + blockSize));
                        linearAlgebra.TriangularSolveInPlace(MatrixOperationSide.Left, MatrixTriangle.Upper, TransposeOperation.ConjugateTranspose, MatrixDiagonal.NonUnitDiagonal, blockSize, b - j - blockSize, one, c.From(j, j), c.From(j, j + blockSize));
                    }
                }
                return;
            }
            for (j = 0; j <= b - 1; j += nb)
            {
                blockSize = Math.Min(nb, b - j);
                linearAlgebra.HermitianRankUpdate(MatrixTriangle.Lower, TransposeOperation.None, blockSize, j, -1.0, c.From(j, 0), 1.0, c.From(j, j));
                SKB.BB(MatrixTriangle.Lower, blockSize, c.From(j, j), out e);
                if (e != 0)
                {
                    e = e + j;
                    return;
                }
                if (j + blockSize < b)
                {
                    // Lower: the same update on the block column below the diagonal block, solved
                    // from the right.
                    linearAlgebra.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.ConjugateTranspose, b - j - blockSize, blockSize, j, -one, c.From(j + blockSize, 0), c.From(j, 0), one, c.From(j + blockSize, j));
                    linearAlgebra.TriangularSolveInPlace(MatrixOperationSide.Right, MatrixTriangle.Lower, TransposeOperation.ConjugateTranspose, MatrixDiagonal.NonUnitDiagonal, b - j - blockSize, blockSize, one, c.From(j, j), c.From(j + blockSize, j));
                }
            }
            return;
        }

        /// <summary>
        /// Checks the triangle, order and leading dimension, then calls the three-argument-plus Z
        /// with NonUnitDiagonal; a positive code from it returns at once, and otherwise the
        /// four-argument Z runs on the same data.
        /// </summary>
        public static void DB(MatrixTriangle a, int b, Array2D<Complex<double>> c, out int e)
        {
            e = 0;
            int lda = c.LeadingDimension;
            e = 0;
            switch (a)
            {
                case MatrixTriangle.Upper:
                case MatrixTriangle.Lower:
                    if (b < 0)
                    {
                        e = -2;
                    }
                    else if (lda < Math.Max(1, b))
                    {
                        e = -4;
                    }
                    break;
                default:
                    e = -1;
                    break;
            }
            if (e != 0)
            {
                ManagedLapack.ReportError("ZPOTRI", -e);
                return;
            }
            if (b == 0)
            {
                return;
            }
            SKB.Z(a, MatrixDiagonal.NonUnitDiagonal, b, c, out e);
            if (e > 0)
            {
                return;
            }
            SKB.Z(a, b, c, out e);
        }

        /// <summary>
        /// Solves A X = B for c right-hand sides in f, using the Cholesky factor of order b in e,
        /// overwriting f with X.
        /// </summary>
        public static void AB(MatrixTriangle a, int b, int c, Array2D<Complex<double>> e, Array2D<Complex<double>> f, out int i)
        {
            i = 0;
            LinearAlgebraOperations<double> linearAlgebra = CoreImplementations<double>.LinearAlgebra;
            Complex<double> one = Complex<double>.One;
            bool upper = false;
            int lda = e.LeadingDimension;
            int ldb = f.LeadingDimension;
            i = 0;
            upper = (a == MatrixTriangle.Upper);
            if (!upper && a != MatrixTriangle.Lower)
            {
                i = -1;
            }
            else if (b < 0)
            {
                i = -2;
            }
            else if (c < 0)
            {
                i = -3;
            }
            else if (lda < Math.Max(1, b))
            {
                i = -5;
            }
            else if (ldb < Math.Max(1, b))
            {
                i = -7;
            }
            if (i != 0)
            {
                ManagedLapack.ReportError("ZPOTRS", -i);
                return;
            }
            if (b == 0 || c == 0)
            {
                return;
            }
            if (upper)
            {
                // Upper factor: solve with U^H, then with U, since A = U^H U.
                linearAlgebra.TriangularSolveInPlace(MatrixOperationSide.Left, MatrixTriangle.Upper, TransposeOperation.ConjugateTranspose, MatrixDiagonal.NonUnitDiagonal, b, c, one, e, f);
                linearAlgebra.TriangularSolveInPlace(MatrixOperationSide.Left, MatrixTriangle.Upper, TransposeOperation.None, MatrixDiagonal.NonUnitDiagonal, b, c, one, e, f);
                return;
            }
            // Lower factor: solve with L, then with L^H, since A = L L^H.
            linearAlgebra.TriangularSolveInPlace(MatrixOperationSide.Left, MatrixTriangle.Lower, TransposeOperation.None, MatrixDiagonal.NonUnitDiagonal, b, c, one, e, f);
            linearAlgebra.TriangularSolveInPlace(MatrixOperationSide.Left, MatrixTriangle.Lower, TransposeOperation.ConjugateTranspose, MatrixDiagonal.NonUnitDiagonal, b, c, one, e, f);
        }
    }
}
