/*
 * Solves a complex triangular band system A*x = b, A'*x = b or A^H*x = b in place in x, and
 * returns a real factor scale that records every rescaling applied to x along the way. After
 * checking the arguments it fills cnorm with the off-diagonal 1-norms of the columns. If those
 * norms approach the overflow bound, it scales them by tscal. It then estimates a growth bound for
 * the solution. When that bound times tscal stays above smlnum, the whole solve goes to the
 * library band triangular solver. Otherwise it walks the columns one at a time, rescaling x
 * whenever a division or update could overflow, and finally returns cnorm to unscaled values.
 */
namespace A
{
    using System;
    using Extreme.Mathematics;
    using Extreme.Mathematics.LinearAlgebra.Implementation;
    using Extreme.Collections;

    partial class ManagedLapack<T>
    {
        /// <summary>
        /// Arguments are checked first: a bad one stores a negative code in info and returns
        /// through Xerbla without touching x or cnorm. normin must be OneNorm, so cnorm of length n
        /// is computed here as output rather than read as input. a holds the band in
        /// LeadingDimension rows, which must be at least k + 1; for an upper triangle the diagonal
        /// sits in band row k, for a lower one in band row 0.
        /// </summary>
        public static void ComplexDTBSV(
            MatrixTriangle uplo,
            TransposeOperation trans,
            MatrixDiagonal diag,
            MatrixNorm normin,
            int n,
            int k,
            Array2D<Complex<T>> a,
            Array1D<Complex<T>> x,
            out T scale,
            Array1D<T> cnorm,
            out int info)
        {
            // Both out parameters are assigned before any return, so an argument error or n == 0
            // leaves scale at zero; its working starting value of one is set only after the quick
            // return.
            scale = Operations<T>.Zero;
            info = 0;
            // linalg supplies the vector kernels this method delegates to: norms, max-index
            // search, dot products, in-place scaling and the band solver used on the fast path.
            var linalg = CoreImplementations<T>.LinearAlgebra;
            
            bool upper = false;
            bool notrans = false;
            bool nounit = false;
            
            // jfirst and jlast are 1-based column numbers; every loop starts at j = jfirst - 1 and
            // compares j with jlast - 1, so j itself is 0-based.
            int i = 0;
            int j = 0;
            int jlen = 0;
            int jinc = 0;
            int jfirst = 0;
            int jlast = 0;
            // maind is the band row that holds the diagonal: k for upper storage, 0 for lower
            // storage.
            int maind = 0;
            int imax = 0;
            
            // xmax bounds the size of the entries of x still to be used, xbnd and grow are the
            // growth estimates, and tscal is the factor applied to the matrix when its column
            // norms are too large.
            var bignum = Operations<T>.Zero;
            var grow = Operations<T>.Zero;
            var rec = Operations<T>.Zero;
            var smlnum = Operations<T>.Zero;
            var tjjs = Operations<T>.Zero;
            var tmax = Operations<T>.Zero;
            var tscal = Operations<T>.Zero;    
            var xbnd = Operations<T>.Zero;
            var xj = Operations<T>.Zero;
            var xmax = Operations<T>.Zero;
            // tjj is the scaled diagonal entry of the current column, csumj the dot-product sum of
            // the transposed solves, and uscal the factor applied to A inside that sum.
            var tjj = Complex<T>.Zero;
            var csumj = Complex<T>.Zero;
            var uscal = Complex<T>.Zero;
            // stopped records that a non-unit growth loop quit on a tiny grow; in that case grow
            // keeps its small value instead of being replaced by the xbnd bound.
            bool stopped = false;
            
            var lda = a.LeadingDimension;
            // absTjj is the size measure used for diagonal entries and entries of x throughout the
            // method: the Norm1 of the complex number.
            var absTjj = new Func<Complex<T>, T>(z => z.Norm1());
            // absHalf is half that measure. The initial xmax is built from it and later doubled,
            // so the first pass over x stays a factor of two away from the overflow bound.
            var absHalf = new Func<Complex<T>, T>(z => Operations<T>.Multiply.Invoke(z.Norm1(), Operations<T>.FromDouble(0.5)));
            
            info = 0;
            // The flags are derived before validation so the tests below can reuse them.
            upper = uplo == MatrixTriangle.Upper;
            notrans = trans == TransposeOperation.None;
            nounit = diag == MatrixDiagonal.NonUnit;
            
            // Test the input parameters.
            if (!upper && uplo != MatrixTriangle.Lower)
            {
                // Each failing test stores a fixed negative code for the offending argument. The
                // chain stops at the first failure, so only one code is ever reported.
                info = -1;
            }
            else if (!notrans && trans != TransposeOperation.Transpose && trans != TransposeOperation.ConjugateTranspose)
            {
                info = -2;
            }
            else if (!nounit && diag != MatrixDiagonal.Unit)
            {
                info = -3;
            }
            else if (normin != MatrixNorm.OneNorm)
            {
                info = -4;
            }
            else if (n < 0)
            {
                info = -5;
            }
            else if (k < 0)
            {
                info = -6;
            }
            else if (lda < k + 1)
            {
                // The band array needs k + 1 rows: k off-diagonals plus the diagonal.
                info = -8;
            }
            
            if (info != 0)
            {
                // Xerbla receives the positive code, while info keeps the negative value for the
                // caller.
                ManagedLapack.Xerbla("ZTBSV", -info);
                return;
            }

            // Quick return if possible.
            if (n == 0)
            {
                // With n == 0 nothing is solved; x and cnorm are untouched and scale stays zero.
                return;
            }

            // Determine machine dependent parameters to control overflow.
            smlnum = Lamch('S');
            // bignum starts as the reciprocal of the Lamch('S') value, and Labad may adjust both
            // bounds in place.
            bignum = Operations<T>.Divide.Invoke(Operations<T>.One, smlnum);
            Labad(ref smlnum, ref bignum);
            // Dividing smlnum by the Lamch('P') value raises it, and bignum is recomputed as its
            // exact reciprocal. From here on smlnum * bignum is one, which the tscal example below
            // relies on.
            smlnum = Operations<T>.Divide.Invoke(smlnum, Lamch('P'));
            bignum = Operations<T>.Divide.Invoke(Operations<T>.One, smlnum);

            // From here scale is the running product of every factor applied to x.
            scale = Operations<T>.One;

            // Validation leaves OneNorm as the only possible value, so this block runs on every
            // call that gets past the checks.
            if (normin == MatrixNorm.OneNorm)
            {
                // Compute the 1-norm of each column, not including the diagonal.
                if (upper)
                {
                    // A is stored in upper triangular band storage.
                    for (j = 0; j < n; ++j)
                    {
                        // Upper band column j holds min(k, j) entries above the diagonal in band
                        // rows k - jlen .. k - 1. With k = 2: j = 0 gives jlen 0, j = 1 sums band
                        // row 1, and j >= 2 sums band rows 0 and 1.
                        jlen = Math.Min(k, j);
                        cnorm[j] = linalg.RealOneNorm(jlen, a.ColumnFrom(k - jlen, j));
                    }
                }
                else
                {
                    // A is stored in lower triangular band storage.
                    for (j = 0; j < n; ++j)
                    {
                        // Lower band column j has min(k, n - j - 1) entries below the diagonal in
                        // band rows 1 .. jlen. With n = 5 and k = 2: j = 3 gives jlen 1 (band row
                        // 1), and j = 4 gives 0 and the explicit zero below.
                        jlen = Math.Min(k, n - j - 1);
                        if (jlen > 0)
                        {
                            cnorm[j] = linalg.RealOneNorm(jlen, a.ColumnFrom(1, j));
                        }
                        else
                        {
                            cnorm[j] = Operations<T>.Zero;
                        }
                    }
                }
            }

            // tmax, the largest off-diagonal column norm, decides whether the matrix must be
            // treated as scaled.
            imax = linalg.AbsoluteMaxIndex(n, cnorm);
            tmax = cnorm[imax];

            // Norms up to bignum/2 leave tscal at one. Otherwise tscal = 0.5 / (smlnum * tmax),
            // and since smlnum * bignum is one, tscal * tmax equals bignum/2. The largest scaled
            // norm therefore lands exactly on the threshold; for example, tmax = bignum gives
            // tscal = 0.5.
            if (Operations<T>.LessThanOrEqual.Invoke(tmax, Operations<T>.Multiply.Invoke(bignum, Operations<T>.FromDouble(0.5))))
            {
                // Scaling can be avoided when the column norms are small 
                // enough compared to the overflow threshold.
                tscal = Operations<T>.One;
            }
            else
            {
                // Scale the column norms by tscal = (1/2) / (smlnum * tmax).
                tscal = Operations<T>.Divide.Invoke(Operations<T>.FromDouble(0.5), Operations<T>.Multiply.Invoke(smlnum, tmax));

                // cnorm <- tscal * cnorm
                linalg.MultiplyInPlace(n, tscal, cnorm);
            }
            
            // xmax starts as the largest half-measure of the right-hand side entries, and xbnd
            // copies it as the starting bound for the growth estimate.
            xmax = Operations<T>.Zero;
            for (j = 0; j < n; ++j)
            {
                xmax = Math<T>.Max(xmax, absHalf(x[j]));
            }

            xbnd = xmax;

            // The triangle and transpose choice fixes the sweep direction. Lower A*x and upper
            // transposes run forward from column 1 to n; upper A*x and lower transposes run
            // backward from n to 1. Each x(j) is thus solved after the entries it depends on.
            if (notrans)
            {
                // Solve A * x = b
                if (upper)
                {
                    jfirst = n;
                    jlast = 1;
                    jinc = -1;
                    maind = k;
                }
                else
                {
                    jfirst = 1;
                    jlast = n;
                    jinc = 1;
                    maind = 0;
                }
                
                // With a scaled matrix, grow is forced to zero. The product grow * tscal then
                // fails the final test, and the careful column-by-column path runs.
                if (Operations<T>.NotEqualTo.Invoke(tscal, Operations<T>.One))
                {
                    grow = Operations<T>.Zero;
                }
                else if (nounit)
                {
                    // Compute the growth bound for a non-unit diagonal.
                    grow = Operations<T>.Divide.Invoke(Operations<T>.FromDouble(0.5), Math<T>.Max(xbnd, smlnum));
                    // grow starts at 0.5 / max(xbnd, smlnum); for example, xbnd = 0.25 gives grow
                    // = 2. xbnd then becomes the bound tracked on the computed entries.
                    xbnd = grow;

                    // The growth loop visits the columns in the same order as the solve, so the
                    // estimate reflects the real elimination order.
                    j = jfirst - 1;
                    while (jinc > 0 ? j <= jlast - 1 : j >= jlast - 1)
                    {
                        // Exit the loop if the growth factor is too small.
                        if (Operations<T>.LessThanOrEqual.Invoke(grow, smlnum))
                        {
                            stopped = true;
                            break;
                        }

                        // a[maind, j] is the diagonal entry of column j in band storage.
                        tjj = a[maind, j];
                        tjjs = absTjj(tjj);

                        if (Operations<T>.GreaterThanOrEqual.Invoke(tjjs, smlnum))
                        {
                            // xbnd keeps the smallest bound seen, shrunk by the diagonal size when
                            // that is below one. A diagonal under smlnum drops it to zero.
                            xbnd = Math<T>.Min(xbnd, Operations<T>.Multiply.Invoke(Math<T>.Min(Operations<T>.One, tjjs), grow));
                        }
                        else
                        {
                            xbnd = Operations<T>.Zero;
                        }

                        // Each column multiplies grow by |A(j,j)| / (|A(j,j)| + cnorm[j]); for
                        // example, tjjs = 1 and cnorm = 3 quarter it. If the denominator is under
                        // smlnum, grow becomes zero instead of dividing by it.
                        if (Operations<T>.GreaterThanOrEqual.Invoke(Operations<T>.Add.Invoke(tjjs, cnorm[j]), smlnum))
                        {
                            grow = Operations<T>.Multiply.Invoke(grow, Operations<T>.Divide.Invoke(tjjs, Operations<T>.Add.Invoke(tjjs, cnorm[j])));
                        }
                        else
                        {
                            grow = Operations<T>.Zero;
                        }

                        j += jinc;
                    }

                    if (!stopped)
                    {
                        // Only a completed loop replaces grow with xbnd. After an early exit, grow
                        // keeps its tiny value, which sends the solve down the careful path.
                        grow = xbnd;
                    }
                }
                else
                {
                    // A is unit triangular.
                    grow = Math<T>.Min(Operations<T>.One, Operations<T>.Divide.Invoke(Operations<T>.FromDouble(0.5), Math<T>.Max(xbnd, smlnum)));

                    // Unit diagonal: grow starts at min(1, 0.5 / max(xbnd, smlnum)). Each column
                    // divides it by 1 + cnorm[j] (cnorm = 1 halves it), and the loop stops once
                    // grow reaches smlnum.
                    j = jfirst - 1;
                    while (jinc > 0 ? j <= jlast - 1 : j >= jlast - 1)
                    {
                        if (Operations<T>.LessThanOrEqual.Invoke(grow, smlnum))
                        {
                            break;
                        }

                        grow = Operations<T>.Multiply.Invoke(grow, Operations<T>.Divide.Invoke(Operations<T>.One, Operations<T>.Add.Invoke(Operations<T>.One, cnorm[j])));

                        j += jinc;
                    }
                }
            }
            else
            {
                // Solve A' * x = b or A^H * x = b
                if (upper)
                {
                    jfirst = 1;
                    jlast = n;
                    jinc = 1;
                    maind = k;
                }
                else
                {
                    jfirst = n;
                    jlast = 1;
                    jinc = -1;
                    maind = 0;
                }
                
                if (Operations<T>.NotEqualTo.Invoke(tscal, Operations<T>.One))
                {
                    grow = Operations<T>.Zero;
                }
                else if (nounit)
                {
                    // Compute the growth bound for a non-unit diagonal.
                    grow = Operations<T>.Divide.Invoke(Operations<T>.FromDouble(0.5), Math<T>.Max(xbnd, smlnum));
                    xbnd = grow;

                    j = jfirst - 1;
                    while (jinc > 0 ? j <= jlast - 1 : j >= jlast - 1)
                    {
                        // Exit the loop if the growth factor is too small.
                        if (Operations<T>.LessThanOrEqual.Invoke(grow, smlnum))
                        {
                            stopped = true;
                            break;
                        }

                        // In the transposed solve, x(j) needs a dot product with column j. grow is
                        // therefore first limited by xbnd / (1 + cnorm[j]) before the diagonal
                        // division is considered.
                        xj = Operations<T>.Add.Invoke(Operations<T>.One, cnorm[j]);
                        grow = Math<T>.Min(grow, Operations<T>.Divide.Invoke(xbnd, xj));

                        tjj = a[maind, j];
                        tjjs = absTjj(tjj);

                        if (Operations<T>.GreaterThanOrEqual.Invoke(tjjs, smlnum))
                        {
                            if (Operations<T>.GreaterThan.Invoke(xj, tjjs))
                            {
                                // The bound shrinks only when the column sum exceeds the diagonal
                                // size; for example, xbnd = 1, xj = 4 and tjjs = 2 leave xbnd =
                                // 0.5.
                                xbnd = Operations<T>.Multiply.Invoke(xbnd, Operations<T>.Divide.Invoke(tjjs, xj));
                            }
                        }
                        else
                        {
                            xbnd = Operations<T>.Zero;
                        }

                        j += jinc;
                    }

                    if (!stopped)
                    {
                        // A completed loop takes the smaller of the two bounds.
                        grow = Math<T>.Min(grow, xbnd);
                    }
                }
                else
                {
                    // A is unit triangular.
                    grow = Math<T>.Min(Operations<T>.One, Operations<T>.Divide.Invoke(Operations<T>.FromDouble(0.5), Math<T>.Max(xbnd, smlnum)));

                    j = jfirst - 1;
                    while (jinc > 0 ? j <= jlast - 1 : j >= jlast - 1)
                    {
                        if (Operations<T>.LessThanOrEqual.Invoke(grow, smlnum))
                        {
                            break;
                        }

                        xj = Operations<T>.Add.Invoke(Operations<T>.One, cnorm[j]);
                        // Unit transposed case: grow shrinks by 1 + cnorm[j] per column, exactly
                        // as in the non-transposed unit loop.
                        grow = Operations<T>.Divide.Invoke(grow, xj);

                        j += jinc;
                    }
                }
            }

            // If the growth bound times tscal stays above smlnum, no intermediate can overflow and
            // the band solver handles x directly. Because tscal != 1 forces grow to zero, this
            // path only runs with tscal one, so scale stays one and cnorm needs no correction.
            if (Operations<T>.GreaterThan.Invoke(Operations<T>.Multiply.Invoke(grow, tscal), smlnum))
            {
                // No scaling is needed: use the standard band triangular solver.
                linalg.BandTriangularSolveInPlace(uplo, trans, diag, n, k, a, x);
            }
            else
            {
                // xmax still holds a half-measure. If it exceeds bignum/2, x is scaled so
                // half-measures are at most bignum/2, and xmax is set to bignum as the
                // full-measure bound. For example, xmax = 0.75 * bignum gives scale = 2/3.
                if (Operations<T>.GreaterThan.Invoke(xmax, Operations<T>.Multiply.Invoke(bignum, Operations<T>.FromDouble(0.5))))
                {
                    // Scale x so that its components are less than or equal to bignum.
                    scale = Operations<T>.Divide.Invoke(Operations<T>.Multiply.Invoke(bignum, Operations<T>.FromDouble(0.5)), xmax);
                    linalg.MultiplyInPlace(n, scale, x);
                    xmax = bignum;
                }
                else
                {
                    // Otherwise doubling turns the half-measure into the full Norm1 bound used
                    // from here on.
                    xmax = Operations<T>.Multiply.Invoke(xmax, Operations<T>.FromInt32(2));
                }
                
                if (notrans)
                {
                    // Solve A * x = b
                    j = jfirst - 1;
                    // Each column divides x(j) by the scaled diagonal, then subtracts x(j) times
                    // the column from the entries it reaches. Whenever x is rescaled, scale and
                    // xmax are multiplied by the same factor so they stay consistent.
                    while (jinc > 0 ? j <= jlast - 1 : j >= jlast - 1)
                    {
                        // Compute x(j) = b(j) / A(j,j), scaling x if necessary.
                        xj = absTjj(x[j]);

                        if (nounit)
                        {
                            // The diagonal is scaled by tscal to match the scaled cnorm; a unit
                            // diagonal becomes tscal itself.
                            tjj = Operations<Complex<T>>.Multiply.Invoke(a[maind, j], new Complex<T>(tscal));
                        }
                        else
                        {
                            tjj = new Complex<T>(tscal);
                        }

                        // With a unit diagonal and tscal one, the divisor is exactly one, so the
                        // division and its checks are skipped.
                        if (nounit || Operations<T>.NotEqualTo.Invoke(tscal, Operations<T>.One))
                        {
                            tjjs = absTjj(tjj);

                            if (Operations<T>.GreaterThan.Invoke(tjjs, smlnum))
                            {
                                if (Operations<T>.LessThan.Invoke(tjjs, Operations<T>.One))
                                {
                                    // A diagonal below one enlarges x(j). If |x(j)| / |A(j,j)|
                                    // would exceed bignum, x is first scaled by 1/|x(j)|.
                                    if (Operations<T>.GreaterThan.Invoke(xj, Operations<T>.Multiply.Invoke(tjjs, bignum)))
                                    {
                                        // Scale x by 1 / b(j).
                                        rec = Operations<T>.Divide.Invoke(Operations<T>.One, xj);
                                        linalg.MultiplyInPlace(n, rec, x);
                                        scale = Operations<T>.Multiply.Invoke(scale, rec);
                                        xmax = Operations<T>.Multiply.Invoke(xmax, rec);
                                    }
                                }

                                // ScDiv's quotient replaces x(j), and xj is refreshed so the
                                // update checks below see the new size.
                                x[j] = ScDiv(x[j], tjj);
                                xj = absTjj(x[j]);
                            }
                            else if (Operations<T>.GreaterThan.Invoke(tjjs, Operations<T>.Zero))
                            {
                                // For a diagonal between zero and smlnum, the factor brings |x(j)|
                                // down to |A(j,j)| * bignum. It is divided further by cnorm[j]
                                // when that exceeds one, so the following update also fits.
                                if (Operations<T>.GreaterThan.Invoke(xj, Operations<T>.Multiply.Invoke(tjjs, bignum)))
                                {
                                    // Scale x by (1/abs(x(j)))*abs(A(j,j))*bignum
                                    // to avoid overflow when dividing by A(j,j).
                                    rec = Operations<T>.Divide.Invoke(Operations<T>.Multiply.Invoke(tjjs, bignum), xj);
                                    if (Operations<T>.GreaterThan.Invoke(cnorm[j], Operations<T>.One))
                                    {
                                        rec = Operations<T>.Divide.Invoke(rec, cnorm[j]);
                                    }

                                    linalg.MultiplyInPlace(n, rec, x);
                                    scale = Operations<T>.Multiply.Invoke(scale, rec);
                                    xmax = Operations<T>.Multiply.Invoke(xmax, rec);
                                }

                                x[j] = ScDiv(x[j], tjj);
                                xj = absTjj(x[j]);
                            }
                            else
                            {
                                // A(j,j) = 0: set x to e(j) and scale to 0.
                                Extreme.ArrayHelper.Fill<Complex<T>>(n, new Complex<T>(Operations<T>.Zero), x);
                                // A zero diagonal replaces x by the unit vector e(j) and sets
                                // scale and xmax to zero; later columns continue from that vector.
                                x[j] = new Complex<T>(Operations<T>.One);
                                xj = Operations<T>.One;
                                scale = Operations<T>.Zero;
                                xmax = Operations<T>.Zero;
                            }
                        }

                        // The update can grow the touched entries by |x(j)| * cnorm[j]. When
                        // |x(j)| > 1 the test is cnorm[j] > (bignum - xmax) / |x(j)|, and the fix
                        // scales x by 1/(2|x(j)|); for example, xj = 4 gives rec = 0.125.
                        if (Operations<T>.GreaterThan.Invoke(xj, Operations<T>.One))
                        {
                            // Scale x by 1/(2*abs(x(j))) if the update could overflow.
                            rec = Operations<T>.Divide.Invoke(Operations<T>.One, xj);

                            if (Operations<T>.GreaterThan.Invoke(cnorm[j], Operations<T>.Multiply.Invoke(Operations<T>.Subtract.Invoke(bignum, xmax), rec)))
                            {
                                rec = Operations<T>.Multiply.Invoke(rec, Operations<T>.FromDouble(0.5));
                                linalg.MultiplyInPlace(n, rec, x);
                                scale = Operations<T>.Multiply.Invoke(scale, rec);
                            }
                        }
                        else if (Operations<T>.GreaterThan.Invoke(Operations<T>.Multiply.Invoke(xj, cnorm[j]), Operations<T>.Subtract.Invoke(bignum, xmax)))
                        {
                            // Scale x by 1/2.
                            linalg.MultiplyInPlace(n, Operations<T>.FromDouble(0.5), x);
                            // A small x(j) paired with a large column sum only needs halving.
                            scale = Operations<T>.Multiply.Invoke(scale, Operations<T>.FromDouble(0.5));
                        }

                        if (upper)
                        {
                            // The test means j > 0: the first column has no entries above the
                            // diagonal.
                            if (j + 1 > 1)
                            {
                                // Compute the update
                                // x(max(1,j-k):j-1) := x(max(1,j-k):j-1) - x(j) * A(max(k+2-j,1):k,j)
                                jlen = Math.Min(k, j);

                                // Only min(k, j) rows above the diagonal lie in the band. With k =
                                // 2 and j = 5, band rows 0 and 1 update x(3) and x(4). x(j) is
                                // multiplied by tscal because the whole matrix is treated as
                                // scaled.
                                linalg.MultiplyAndAddInPlace(jlen,
                                    Operations<Complex<T>>.Negate.Invoke(Operations<Complex<T>>.Multiply.Invoke(x[j], new Complex<T>(tscal))),
                                    a.ColumnFrom(k - jlen, j),
                                    x.From(j - jlen));

                                // Find the largest element of x.
                                i = linalg.AbsoluteMaxIndex(j, x);
                                // xmax is recomputed over x(0 .. j-1), the entries this backward
                                // sweep has not yet solved.
                                xmax = absTjj(x[i]);
                            }
                        }
                        else if (j + 1 < n)
                        {
                            // Compute the update
                            // x(j+1:min(j+k,n)) := x(j+1:min(j+k,n)) - x(j) * A(2:jlen+1,j)
                            jlen = Math.Min(k, n - j - 1);
                            // jlen is zero when k is zero. The update is then skipped, but xmax is
                            // still taken from the remaining entries.
                            if (jlen > 0)
                            {
                                linalg.MultiplyAndAddInPlace(jlen,
                                    Operations<Complex<T>>.Negate.Invoke(Operations<Complex<T>>.Multiply.Invoke(x[j], new Complex<T>(tscal))),
                                    a.ColumnFrom(1, j),
                                    x.From(j + 1));
                            }

                            // The search runs on the tail starting at j + 1, so adding j + 1 maps
                            // its index back into x. For example, j = 2 and tail index 0 give i =
                            // 3.
                            i = j + linalg.AbsoluteMaxIndex(n - j - 1, x.From(j + 1)) + 1;
                            xmax = absTjj(x[i]);
                        }
                        
                        j += jinc;
                    }
                }
                else if (trans == TransposeOperation.Transpose)
                {
                    // Solve A' * x = b
                    j = jfirst - 1;
                    // Transposed solve: x(j) = (b(j) - column j times the already solved entries)
                    // / A(j,j). Before the sum, rec = 1/max(xmax, 1) is used to test whether that
                    // sum could push x(j) past bignum.
                    while (jinc > 0 ? j <= jlast - 1 : j >= jlast - 1)
                    {
                        // matColumn is band column j for the in-line sum; its indices are band
                        // rows, not matrix rows.
                        var matColumn = a.Column(j);

                        xj = absTjj(x[j]);
                        // uscal is the factor applied to A inside the sum and begins as tscal.
                        uscal = new Complex<T>(tscal);
                        rec = Operations<T>.Divide.Invoke(Operations<T>.One, Math<T>.Max(xmax, Operations<T>.One));

                        // The test cnorm[j] > (bignum - |x(j)|) / max(xmax, 1) flags a possible
                        // overflow; rec is then halved to 1/(2 * max(xmax, 1)).
                        if (Operations<T>.GreaterThan.Invoke(cnorm[j], Operations<T>.Multiply.Invoke(Operations<T>.Subtract.Invoke(bignum, xj), rec)))
                        {
                            // If x(j) could overflow, scale x by 1/(2*xmax).
                            rec = Operations<T>.Multiply.Invoke(rec, Operations<T>.FromDouble(0.5));
                            if (nounit)
                            {
                                tjj = Operations<Complex<T>>.Multiply.Invoke(a[maind, j], new Complex<T>(tscal));
                            }
                            else
                            {
                                tjj = new Complex<T>(tscal);
                            }

                            tjjs = absTjj(tjj);
                            
                            if (Operations<T>.GreaterThan.Invoke(tjjs, Operations<T>.One))
                            {
                                // Divide by A(j,j) when computing b(j) to avoid overflow.
                                rec = Math<T>.Min(Operations<T>.One, Operations<T>.Multiply.Invoke(rec, tjjs));
                                // When the scaled diagonal exceeds one, the sum is divided by it
                                // and rec relaxes by the same amount, capped at one. uscal becomes
                                // tscal / A(j,j), and this tjj is reused for the final division
                                // further down.
                                uscal = ScDiv(uscal, tjj);
                            }                         

                            // rec may have returned to one, in which case x is left unscaled.
                            if (Operations<T>.LessThan.Invoke(rec, Operations<T>.One))
                            {
                                linalg.MultiplyInPlace(n, rec, x);
                                scale = Operations<T>.Multiply.Invoke(scale, rec);
                                xmax = Operations<T>.Multiply.Invoke(xmax, rec);
                            }
                        }

                        csumj = new Complex<T>(Operations<T>.Zero);

                        // uscal is one only when tscal is one and no division was folded in, so
                        // the library dot product gives the plain sum.
                        if (uscal == new Complex<T>(Operations<T>.One))
                        {
                            // If the scaling needed for A in the dot product is 1,
                            // call the dot product routine.
                            if (upper)
                            {
                                jlen = Math.Min(k, j);
                                // This is the same band window as the A*x update: jlen entries
                                // above the diagonal paired with x(j - jlen .. j - 1).
                                csumj = linalg.DotProduct(jlen, a.ColumnFrom(k - jlen, j), x.From(j - jlen));
                            }
                            else
                            {
                                jlen = Math.Min(k, n - j - 1);
                                if (jlen > 0)
                                {
                                    csumj = linalg.DotProduct(jlen, a.ColumnFrom(1, j), x.From(j + 1));
                                }
                            }
                        }
                        else if (upper)
                        {
                            // Otherwise, use in-line code for the dot product.
                            jlen = Math.Min(k, j);
                            for (i = 0; i < jlen; ++i)
                            {
                                // The in-line sum applies uscal to each band entry; matColumn[k +
                                // i - jlen] is matrix row j - jlen + i.
                                csumj = Operations<Complex<T>>.Add.Invoke(csumj, Operations<Complex<T>>.Multiply.Invoke(Operations<Complex<T>>.Multiply.Invoke(matColumn[k + i - jlen], uscal), x[j - jlen + i]));
                            }
                        }
                        else
                        {
                            jlen = Math.Min(k, n - j - 1);
                            for (i = 0; i < jlen; ++i)
                            {
                                // In lower storage, band row i + 1 is matrix row j + i + 1.
                                csumj = Operations<Complex<T>>.Add.Invoke(csumj, Operations<Complex<T>>.Multiply.Invoke(Operations<Complex<T>>.Multiply.Invoke(matColumn[i + 1], uscal), x[j + i + 1]));
                            }
                        }
                        
                        // uscal equal to tscal means the diagonal was not folded into the sum.
                        // x(j) is then formed by subtracting and then dividing, with the same
                        // overflow checks as the A*x path.
                        if (uscal == new Complex<T>(tscal))
                        {
                            // Compute x(j) := (x(j) - csumj) / A(j,j), scaling if necessary.
                            x[j] = Operations<Complex<T>>.Subtract.Invoke(x[j], csumj);
                            xj = absTjj(x[j]);

                            if (nounit)
                            {
                                tjj = Operations<Complex<T>>.Multiply.Invoke(a[maind, j], new Complex<T>(tscal));
                            }
                            else
                            {
                                tjj = new Complex<T>(tscal);
                            }

                            if (nounit || Operations<T>.NotEqualTo.Invoke(tscal, Operations<T>.One))
                            {
                                tjjs = absTjj(tjj);
                                if (Operations<T>.GreaterThan.Invoke(tjjs, smlnum))
                                {
                                    if (Operations<T>.LessThan.Invoke(tjjs, Operations<T>.One))
                                    {
                                        if (Operations<T>.GreaterThan.Invoke(xj, Operations<T>.Multiply.Invoke(tjjs, bignum)))
                                        {
                                            // Scale x by 1 / abs(x(j)).
                                            rec = Operations<T>.Divide.Invoke(Operations<T>.One, xj);
                                            linalg.MultiplyInPlace(n, rec, x);
                                            scale = Operations<T>.Multiply.Invoke(scale, rec);
                                            xmax = Operations<T>.Multiply.Invoke(xmax, rec);
                                        }
                                    }

                                    x[j] = ScDiv(x[j], tjj);
                                }
                                else if (Operations<T>.GreaterThan.Invoke(tjjs, Operations<T>.Zero))
                                {
                                    if (Operations<T>.GreaterThan.Invoke(xj, Operations<T>.Multiply.Invoke(tjjs, bignum)))
                                    {
                                        // Scale x by (1/abs(x(j)))*abs(A(j,j))*bignum.
                                        rec = Operations<T>.Divide.Invoke(Operations<T>.Multiply.Invoke(tjjs, bignum), xj);
                                        linalg.MultiplyInPlace(n, rec, x);
                                        scale = Operations<T>.Multiply.Invoke(scale, rec);
                                        xmax = Operations<T>.Multiply.Invoke(xmax, rec);
                                    }

                                    x[j] = ScDiv(x[j], tjj);
                                }
                                else
                                {
                                    // A(j,j) = 0: set x to e(j) and scale to 0.
                                    Extreme.ArrayHelper.Fill<Complex<T>>(n, new Complex<T>(Operations<T>.Zero), x);
                                    x[j] = new Complex<T>(Operations<T>.One);
                                    scale = Operations<T>.Zero;
                                    xmax = Operations<T>.Zero;
                                }
                            }
                        }
                        else
                        {
                            // Compute x(j) := x(j) / A(j,j) - csumj if the dot
                            // product has already been divided by A(j,j).
                            x[j] = Operations<Complex<T>>.Subtract.Invoke(ScDiv(x[j], tjj), csumj);
                        }
                        
                        // xmax now also covers x(j), which the sums for later columns will use.
                        xmax = Math<T>.Max(xmax, absTjj(x[j]));

                        j += jinc;
                    }
                }
                else
                {
                    // Solve A^H * x = b
                    j = jfirst - 1;
                    // The conjugate-transpose loop follows the transposed loop step for step,
                    // conjugating the diagonal and forming sums with ConjugateDotProduct or
                    // ConjugateMultiply.
                    while (jinc > 0 ? j <= jlast - 1 : j >= jlast - 1)
                    {
                        var matColumn = a.Column(j);

                        xj = absTjj(x[j]);
                        uscal = new Complex<T>(tscal);
                        rec = Operations<T>.Divide.Invoke(Operations<T>.One, Math<T>.Max(xmax, Operations<T>.One));
                        
                        if (Operations<T>.GreaterThan.Invoke(cnorm[j], Operations<T>.Multiply.Invoke(Operations<T>.Subtract.Invoke(bignum, xj), rec)))
                        {
                            // If x(j) could overflow, scale x by 1/(2*xmax).
                            rec = Operations<T>.Multiply.Invoke(rec, Operations<T>.FromDouble(0.5));
                            if (nounit)
                            {
                                // The diagonal is conjugated before scaling, since A^H carries
                                // conj(A(j,j)) on its diagonal.
                                tjj = Operations<Complex<T>>.Multiply.Invoke(Complex<T>.Conjugate(a[maind, j]), new Complex<T>(tscal));
                            }
                            else
                            {
                                tjj = new Complex<T>(tscal);
                            }

                            tjjs = absTjj(tjj);
                            if (Operations<T>.GreaterThan.Invoke(tjjs, Operations<T>.One))
                            {
                                // Divide by A(j,j) when computing b(j) to avoid overflow.
                                rec = Math<T>.Min(Operations<T>.One, Operations<T>.Multiply.Invoke(rec, tjjs));
                                // As in the transposed loop, this tjj is reused when x(j) is
                                // divided before subtracting an already divided sum.
                                uscal = ScDiv(uscal, tjj);
                            }

                            if (Operations<T>.LessThan.Invoke(rec, Operations<T>.One))
                            {
                                linalg.MultiplyInPlace(n, rec, x);
                                scale = Operations<T>.Multiply.Invoke(scale, rec);
                                xmax = Operations<T>.Multiply.Invoke(xmax, rec);
                            }
                        }

                        csumj = new Complex<T>(Operations<T>.Zero);

                        if (uscal == new Complex<T>(Operations<T>.One))
                        {
                            // If the scaling needed for A in the dot product is 1,
                            // call the conjugate dot product routine.
                            if (upper)
                            {
                                jlen = Math.Min(k, j);
                                csumj = linalg.ConjugateDotProduct(jlen, a.ColumnFrom(k - jlen, j), x.From(j - jlen));
                            }
                            else
                            {
                                jlen = Math.Min(k, n - j - 1);
                                if (jlen > 0)
                                {
                                    csumj = linalg.ConjugateDotProduct(jlen, a.ColumnFrom(1, j), x.From(j + 1));
                                }
                            }
                        }
                        else if (upper)
                        {
                            // Otherwise, use in-line code for the dot product.
                            jlen = Math.Min(k, j);
                            for (i = 0; i < jlen; ++i)
                            {
                                // Each band entry enters the sum through ConjugateMultiply with
                                // uscal; matColumn[k + i - jlen] is matrix row j - jlen + i.
                                csumj = Operations<Complex<T>>.Add.Invoke(csumj, Operations<Complex<T>>.Multiply.Invoke(Complex<T>.ConjugateMultiply(matColumn[k + i - jlen], uscal), x[j - jlen + i]));
                            }
                        }
                        else
                        {
                            jlen = Math.Min(k, n - j - 1);
                            for (i = 0; i < jlen; ++i)
                            {
                                csumj = Operations<Complex<T>>.Add.Invoke(csumj, Operations<Complex<T>>.Multiply.Invoke(Complex<T>.ConjugateMultiply(matColumn[i + 1], uscal), x[j + i + 1]));
                            }
                        }
                        
                        // If uscal is still tscal, the sum was not divided, so x(j) is divided
                        // after subtraction with the same overflow checks.
                        if (uscal == new Complex<T>(tscal))
                        {
                            // Compute x(j) := (x(j) - csumj) / conjg(A(j,j)), scaling if necessary.
                            x[j] = Operations<Complex<T>>.Subtract.Invoke(x[j], csumj);
                            xj = absTjj(x[j]);

                            if (nounit)
                            {
                                tjj = Operations<Complex<T>>.Multiply.Invoke(Complex<T>.Conjugate(a[maind, j]), new Complex<T>(tscal));
                            }
                            else
                            {
                                tjj = new Complex<T>(tscal);
                            }

                            if (nounit || Operations<T>.NotEqualTo.Invoke(tscal, Operations<T>.One))
                            {
                                tjjs = absTjj(tjj);
                                if (Operations<T>.GreaterThan.Invoke(tjjs, smlnum))
                                {
                                    if (Operations<T>.LessThan.Invoke(tjjs, Operations<T>.One))
                                    {
                                        if (Operations<T>.GreaterThan.Invoke(xj, Operations<T>.Multiply.Invoke(tjjs, bignum)))
                                        {
                                            // Scale x by 1 / abs(x(j)).
                                            rec = Operations<T>.Divide.Invoke(Operations<T>.One, xj);
                                            linalg.MultiplyInPlace(n, rec, x);
                                            scale = Operations<T>.Multiply.Invoke(scale, rec);
                                            xmax = Operations<T>.Multiply.Invoke(xmax, rec);
                                        }
                                    }

                                    x[j] = ScDiv(x[j], tjj);
                                }
                                else if (Operations<T>.GreaterThan.Invoke(tjjs, Operations<T>.Zero))
                                {
                                    if (Operations<T>.GreaterThan.Invoke(xj, Operations<T>.Multiply.Invoke(tjjs, bignum)))
                                    {
                                        // Scale x by (1/abs(x(j)))*abs(A(j,j))*bignum.
                                        rec = Operations<T>.Divide.Invoke(Operations<T>.Multiply.Invoke(tjjs, bignum), xj);
                                        linalg.MultiplyInPlace(n, rec, x);
                                        scale = Operations<T>.Multiply.Invoke(scale, rec);
                                        xmax = Operations<T>.Multiply.Invoke(xmax, rec);
                                    }

                                    x[j] = ScDiv(x[j], tjj);
                                }
                                else
                                {
                                    // A(j,j) = 0: set x to e(j) and scale to 0.
                                    Extreme.ArrayHelper.Fill<Complex<T>>(n, new Complex<T>(Operations<T>.Zero), x);
                                    x[j] = new Complex<T>(Operations<T>.One);
                                    scale = Operations<T>.Zero;
                                    xmax = Operations<T>.Zero;
                                }
                            }
                        }
                        else
                        {
                            // Compute x(j) := x(j) / conjg(A(j,j)) - csumj if the dot
                            // product has already been divided by conjg(A(j,j)).
                            x[j] = Operations<Complex<T>>.Subtract.Invoke(ScDiv(x[j], tjj), csumj);
                        }

                        xmax = Math<T>.Max(xmax, absTjj(x[j]));
                        
                        j += jinc;
                    }
                }

                // x solves the system with A scaled by tscal. Dividing by tscal converts the
                // factor to one for the original A: tscal*A*x = scale*b means A*x =
                // (scale/tscal)*b.
                scale = Operations<T>.Divide.Invoke(scale, tscal);
            }

            // Scale the column norms by 1/tscal for return.
            if (Operations<T>.NotEqualTo.Invoke(tscal, Operations<T>.One))
            {
                // cnorm returns to the unscaled column norms, so the caller sees values for A
                // itself.
                linalg.MultiplyInPlace(n, Operations<T>.Divide.Invoke(Operations<T>.One, tscal), cnorm);
            }
        }
    }
}
