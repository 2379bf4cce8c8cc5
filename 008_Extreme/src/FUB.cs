/*
 * Four complex single-precision routines on column-major Array2D storage. The first is a
 * triangular solve that rescales as it goes so that no intermediate value overflows. The second
 * updates a matrix with a reflector given by v and tau, applied from the left or the right. The
 * third computes tau for alpha and x, overwriting both. The fourth walks matching column ranges of
 * two matrices through ETB.O, taking the upper part, the lower part or all of each column. The
 * routines share no state: each takes its kernels from CoreImplementations<float>.LinearAlgebra
 * and writes only to the arrays and ref or out parameters it is given.
 */
using System;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra.Implementation;
using Extreme.Collections;

namespace Extreme
{
    internal partial class FUB
    {
        /// <summary>
        /// Solves a triangular system with a, in place in x, oriented by uplo, trans and diag, so
        /// that x ends up holding the solution for the right-hand side multiplied by scale. Bad
        /// arguments are reported under the name CLATRS. It first bounds how much the solution can
        /// grow, using the column norms in cnorm and the largest entry of x. If that bound rules
        /// out overflow, it calls TriangularSolveInPlace and leaves scale at 1. Otherwise it solves
        /// column by column, scaling all of x and folding each factor into scale whenever the next
        /// step could pass bignum.
        /// </summary>
        public static void O(MatrixTriangle uplo, TransposeOperation trans,
            MatrixDiagonal diag, MatrixNorm normin, int n, Array2D<Complex<float>>
            a, Array1D<Complex<float>> x, out float scale, Array1D<float> cnorm,
            out int info)
        {
            // scale and info are out parameters, so they are set before any early return; when n
            // is 0 the method returns with scale still 0 and with x and cnorm untouched.
            scale = 0;
            info = 0;
            LinearAlgebraOperations<float> operations = CoreImplementations<float>.LinearAlgebra;
            bool upper = false;
            bool notrans = false;
            bool nounit = false;
            bool tooSmall = false;
            int imax = 0;
            int j = 0;
            int jfirst = 0;
            int jlast = 0;
            int jincr = 0;
            int ip = 0;
            float bignum = 0;
            float grow = 0;
            float smallnum = 0;
            float tjj = 0;
            float tmax = 0;
            float tscal = 0;
            float usscal = 0;
            float xj = 0;
            float xmax = 0;
            Complex<float> csumj = new Complex<float>();
            Complex<float> tjjs = new Complex<float>();
            Complex<float> sumj = new Complex<float>();
            int lda = a.LeadingDimension;
            // cabs1 is |Re| + |Im|, a cheap magnitude bound used throughout; cabs2 halves each
            // part first so the sum itself cannot overflow, e.g. (3, -4) gives cabs1 = 7 and cabs2
            // = 3.5.
            Func<Complex<float>, float> cabs1 = value => Math.Abs(value.Re) + Math.Abs(value.Im);
            Func<Complex<float>, float> cabs2 = value => Math.Abs(value.Re / 2) + Math.Abs(value.Im / 2);
            info = 0;
            upper = uplo == MatrixTriangle.Upper;
            notrans = trans == TransposeOperation.None;
            nounit = diag == MatrixDiagonal.NonUnit;
            // Arguments are checked in order and only the first failure is kept; each code is the
            // negated position of the argument, and ReportError receives that position as a
            // positive number.
            if (!upper && uplo != MatrixTriangle.Lower)
            {
                info = -1;
            }
            else if (!notrans && trans != TransposeOperation.Transpose
                && trans != TransposeOperation.ConjugateTranspose)
            {
                info = -2;
            }
            else if (!nounit && diag != MatrixDiagonal.Unit)
            {
                info = -3;
            }
            else if (!Enum.IsDefined(typeof(MatrixNorm), normin))
            {
                info = -4;
            }
            else if (n < 0)
            {
                info = -5;
            }
            else if (lda < Math.Max(1, n))
            {
                info = -7;
            }
            if (info != 0)
            {
                ManagedLapack.ReportError("CLATRS", -info);
                return;
            }

            if (n == 0)
            {
                return;
            }

            // After these steps bignum is always the reciprocal of smallnum, and smallnum has also
            // been divided by O("Precision"); every threshold test below compares against this
            // pair.
            smallnum = O("Safe minimum");
            bignum = 1 / smallnum;
            O(ref smallnum, ref bignum);
            smallnum /= O("Precision");
            bignum = 1 / smallnum;
            // scale starts at 1 and is multiplied by every factor later applied to the whole of x.
            scale = 1;


            // With normin equal to MatrixNorm.One, cnorm[j] is computed from the off-diagonal part
            // of column j: the first j entries for upper, or the n - j - 1 entries below the
            // diagonal for lower, so the last lower column gets 0. For any other normin the caller
            // must already have filled cnorm.
            if (normin == MatrixNorm.One)
            {
                if (upper)
                {
                    j = 0;
                    for (; j < n; j++)
                    {
                        cnorm[j] = operations.RealOneNorm(j, a.Column(j));
                    }
                }
                else
                {
                    j = 0;
                    for (; j <= n - 2; j++)
                    {
                        cnorm[j] = operations.RealOneNorm(n - j - 1, a.ColumnFrom(j + 1, j));
                    }
                    cnorm[n - 1] = 0;
                }
            }

            // If the largest column norm exceeds half of bignum, tscal shrinks all norms so that
            // tmax * tscal equals 0.5 / smallnum; e.g. tmax = bignum gives tscal = 0.5. The
            // diagonal and every update later use the same factor, and cnorm is scaled back at the
            // end.
            imax = operations.AbsoluteMaxIndex(n, cnorm);
            tmax = cnorm[imax];
            if (tmax <= bignum * 0.5f)
            {
                tscal = 1;
            }
            else
            {
                tscal = 0.5f / (smallnum * tmax);
                operations.MultiplyInPlace(n, tscal, cnorm);
            }

            // xmax starts as a halved magnitude bound on the right-hand side (through cabs2) and
            // serves as the starting size of the solution in the growth bounds.
            xmax = 0;
            j = 0;
            for (; j < n; j++)
            {
                xmax = Math.Max(xmax, cabs2(x[j]));
            }

            usscal = xmax;
            // jfirst and jlast are 1-based bounds and jincr the direction; every loop starts at
            // jfirst - 1 and runs while j has not passed jlast - 1. Without transposition an upper
            // matrix is processed from the last row back and a lower one forward, so for n = 3 and
            // upper, j goes 2, 1, 0.
            if (notrans)
            {
                if (upper)
                {
                    jfirst = n;
                    jlast = 1;
                    jincr = -1;
                }
                else
                {
                    jfirst = 1;
                    jlast = n;
                    jincr = 1;
                }

                // A grow of 0 forces the careful path below, so the plain solve can only be taken
                // when tscal is 1.
                if (tscal != 1)
                {
                    grow = 0;
                }
                else if (nounit)
                {
                    // grow tracks the size of the solution so far, relative to its starting size,
                    // and is multiplied at each column by tjj / (tjj + cnorm[j]). usscal is a
                    // second bound that also covers dividing by a diagonal below 1. A diagonal
                    // below smallnum drives usscal to 0.
                    grow = 0.5f / Math.Max(usscal, smallnum);
                    usscal = grow;
                    j = jfirst - 1;
                    while (jincr > 0 ? j <= jlast - 1 : j >= jlast - 1)
                    {
                        // Once grow is at or below smallnum the careful path is already certain,
                        // so the scan stops and tooSmall keeps that small grow instead of
                        // replacing it with usscal.
                        if (grow <= smallnum)
                        {
                            tooSmall = true;
                            break;
                        }
                        tjjs = a[j, j];
                        tjj = cabs1(tjjs);
                        if (tjj >= smallnum)
                        {
                            usscal = Math.Min(usscal, Math.Min(1, tjj) * grow);
                        }
                        else
                        {
                            usscal = 0;
                        }

                        if (tjj + cnorm[j] >= smallnum)
                        {
                            grow = grow * (tjj / (tjj + cnorm[j]));
                        }
                        else
                        {
                            grow = 0;
                        }
                        j += jincr;
                    }
                    if (!tooSmall)
                    {
                        grow = usscal;
                    }
                }
                else
                {
                    // With a unit diagonal only the column updates can enlarge the solution, so
                    // each column divides the bound by 1 + cnorm[j]; e.g. xmax = 0.25 and cnorm =
                    // [2, 3] give grow = 1, then 1/3, then 1/12.
                    grow = Math.Min(1, 0.5f / Math.Max(usscal, smallnum));
                    j = jfirst - 1;
                    while (jincr > 0 ? j <= jlast - 1 : j >= jlast - 1)
                    {
                        if (grow <= smallnum)
                        {
                            break;
                        }
                        grow = grow * (1 / (1 + cnorm[j]));
                        j += jincr;
                    }
                }

            }
            else
            {
                // For transposed solves the order is reversed: an upper matrix is processed
                // forward and a lower one backward.
                if (upper)
                {
                    jfirst = 1;
                    jlast = n;
                    jincr = 1;
                }
                else
                {
                    jfirst = n;
                    jlast = 1;
                    jincr = -1;
                }

                if (tscal != 1)
                {
                    grow = 0;
                }
                else if (nounit)
                {
                    // Here each step subtracts a dot product over the entries already solved, so
                    // grow is capped by usscal / (1 + cnorm[j]), and usscal shrinks by tjj / xj
                    // whenever the diagonal is smaller than 1 + cnorm[j].
                    grow = 0.5f / Math.Max(usscal, smallnum);
                    usscal = grow;
                    j = jfirst - 1;
                    while (jincr > 0 ? j <= jlast - 1 : j >= jlast - 1)
                    {
                        if (grow <= smallnum)
                        {
                            tooSmall = true;
                            break;
                        }
                        xj = 1 + cnorm[j];
                        grow = Math.Min(grow, usscal / xj);
                        tjjs = a[j, j];
                        tjj = cabs1(tjjs);
                        if (tjj >= smallnum)
                        {
                            if (xj > tjj)
                            {
                                usscal = usscal * (tjj / xj);
                            }
                        }
                        else
                        {
                            usscal = 0;
                        }
                        j += jincr;
                    }
                    if (!tooSmall)
                    {
                        grow = Math.Min(grow, usscal);
                    }
                }
                else
                {
                    // Unit diagonal, transposed: grow is divided by 1 + cnorm[j] at each column,
                    // as in the non-transposed unit case.
                    grow = Math.Min(1, 0.5f / Math.Max(usscal, smallnum));
                    j = jfirst - 1;
                    while (jincr > 0 ? j <= jlast - 1 : j >= jlast - 1)
                    {
                        if (grow <= smallnum)
                        {
                            break;
                        }
                        xj = 1 + cnorm[j];
                        grow = grow / xj;
                        j += jincr;
                    }
                }
            }

            // If the bound times tscal stays above smallnum, no step of the plain library solve
            // can overflow, so it runs directly and scale stays 1.
            if ((grow * tscal) > smallnum)
            {
                operations.TriangularSolveInPlace(
                    uplo, trans, diag, n, a, x);
            }
            else
            {
                // x is first brought down to at most bignum / 2 in cabs2 terms if needed, with the
                // factor recorded in scale; otherwise xmax is doubled, because cabs2 halved each
                // part and xmax must bound cabs1 from here on.
                if (xmax > bignum * 0.5f)
                {
                    scale = (bignum * 0.5f) / xmax;
                    operations.MultiplyInPlace(n, scale, x);
                    xmax = bignum;
                }
                else
                {
                    xmax = xmax * 2;
                }
                // Careful solve without transposition: each column first finishes x[j] against the
                // diagonal, then subtracts x[j] times the off-diagonal part of column j from the
                // entries not yet solved.
                if (notrans)
                {
                    j = jfirst - 1;
                    while (jincr > 0 ? j <= jlast - 1 : j >= jlast - 1)
                    {
                        xj = cabs1(x[j]);
                        if (nounit)
                        {
                            // With a unit diagonal the effective diagonal is tscal itself, and it
                            // needs handling only when tscal is not 1.
                            tjjs = a[j, j] * tscal;
                        }
                        else
                        {
                            tjjs = new Complex<float>(tscal);
                        }
                        if (nounit || tscal != 1)
                        {
                            tjj = cabs1(tjjs);
                            if (tjj > smallnum)
                            {
                                // A diagonal below 1 can enlarge x[j] by up to a factor of 1/tjj,
                                // so if xj > tjj * bignum all of x is first scaled by 1/xj; scale
                                // and xmax take the same factor so the bounds stay valid.
                                if (tjj < 1 && xj > tjj * bignum)
                                {
                                    tmax = 1 / xj;
                                    operations.MultiplyInPlace(n, tmax, x);
                                    scale = scale * tmax;
                                    xmax = xmax * tmax;
                                }
                                x[j] = O(x[j], tjjs);
                                xj = cabs1(x[j]);
                            }
                            else if (tjj > 0)
                            {
                                // For a nonzero diagonal at or below smallnum, x is scaled so that
                                // xj becomes tjj * bignum. If cnorm[j] exceeds 1, x is also
                                // divided by it, so that the column update after this step stays
                                // bounded too.
                                if (xj > tjj * bignum)
                                {
                                    tmax = tjj * bignum / xj;
                                    if (cnorm[j] > 1)
                                    {
                                        tmax = tmax / cnorm[j];
                                    }
                                    operations.MultiplyInPlace(n, tmax, x);
                                    scale = scale * tmax;
                                    xmax = xmax * tmax;
                                }
                                x[j] = O(x[j], tjjs);
                                xj = cabs1(x[j]);
                            }
                            else
                            {
                                // A zero diagonal makes the system singular: ETB.O is called on x
                                // with zero, x[j] becomes 1 and scale becomes 0, and the loop
                                // continues from that vector; a caller can tell this case by scale
                                // being 0.
                                ETB.O(n, new Complex<float>(0), x);
                                imax = n;
                                x[j] = new Complex<float>(1);
                                xj = 1;
                                scale = 0;
                                xmax = 0;
                            }
                        }
                        // The update adds up to xj * cnorm[j] to entries already bounded by xmax.
                        // If that could pass bignum, x is scaled first: by 1/(2 xj) when xj
                        // exceeds 1, otherwise by 0.5.
                        if (xj > 1)
                        {
                            tmax = 1 / xj;
                            if (cnorm[j] > (bignum - xmax) * tmax)
                            {
                                tmax = tmax * 0.5f;
                                operations.MultiplyInPlace(n, tmax, x);
                                scale = scale * tmax;
                            }
                        }
                        else if (xj * cnorm[j] > bignum - xmax)
                        {
                            operations.MultiplyInPlace(n, 0.5f, x);
                            scale = scale * 0.5f;
                        }

                        // Upper: the first j entries are updated from column j, and xmax is
                        // recomputed from them alone because they are the ones still to be solved.
                        // Lower: entries j + 1 to n - 1 are updated from the part of column j
                        // below the diagonal, and imax is shifted by j + 1 to index into x.
                        if (upper)
                        {
                            if (j + 1 > 1)
                            {
                                operations.MultiplyAndAddInPlace(j, -(x[j] * tscal), a.Column(j), x);
                                imax = operations.AbsoluteMaxIndex(j, x);
                                xmax = cabs1(x[imax]);
                            }
                        }
                        else if (j + 1 < n)
                        {
                            operations.MultiplyAndAddInPlace(n - j - 1, -(x[j] * tscal), a.ColumnFrom(j + 1, j), x.From(j + 1));
                            imax = j + operations.AbsoluteMaxIndex(n - j - 1, x.From(j + 1)) + 1;
                            xmax = cabs1(x[imax]);
                        }
                        j += jincr;
                    }
                }
                else if (trans == TransposeOperation.Transpose)
                {
                    // Transposed careful solve: x[j] loses the dot product of the off-diagonal
                    // part of column j with the entries already solved, and is then finished
                    // against the diagonal.
                    j = jfirst - 1;
                    while (jincr > 0 ? j <= jlast - 1 : j >= jlast - 1)
                    {
                        Array1D<Complex<float>> columnJ = a.Column(j);
                        xj = cabs1(x[j]);
                        csumj = new Complex<float>(tscal);
                        // If cnorm[j] times the largest solved entry could push the dot product
                        // past bignum - xj, x is scaled down. When tjj exceeds 1, the diagonal is
                        // first folded into csumj through O so that every term is taken against
                        // it, which permits a milder factor.
                        tmax = 1 / Math.Max(xmax, 1);
                        if (cnorm[j] > (bignum - xj) * tmax)
                        {
                            tmax = tmax * 0.5f;
                            if (nounit)
                            {
                                tjjs = a[j, j] * tscal;
                            }
                            else
                            {
                                tjjs = new Complex<float>(tscal);
                            }
                            tjj = cabs1(tjjs);
                            if (tjj > 1)
                            {
                                tmax = Math.Min(1, tmax * tjj);
                                csumj = O(csumj, tjjs);
                            }
                            if (tmax < 1)
                            {
                                operations.MultiplyInPlace(n, tmax, x);
                                scale = scale * tmax;
                                xmax = xmax * tmax;
                            }
                        }
                        sumj = new Complex<float>(0);
                        // csumj equal to 1 means no extra factor enters the products, so the
                        // library dot product over the same range is used; otherwise each product
                        // is multiplied by csumj term by term.
                        if (csumj == new Complex<float>(1))
                        {
                            if (upper)
                            {
                                sumj = operations.DotProduct(j, a.Column(j), x);
                            }
                            else if (j + 1 < n)
                            {
                                sumj = operations.DotProduct(n - j - 1, a.ColumnFrom(j + 1, j), x.From(j + 1));
                            }
                        }
                        else if (upper)
                        {
                            ip = 0;
                            for (; ip < j; ip++)
                            {
                                sumj = sumj + ((columnJ[ip] * csumj) * x[ip]);
                            }
                        }
                        else if (j + 1 < n)
                        {
                            ip = j + 1;
                            for (; ip < n; ip++)
                            {
                                sumj = sumj + ((columnJ[ip] * csumj) * x[ip]);
                            }
                        }
                        // csumj still equal to tscal means the diagonal was not folded in, so x[j]
                        // is finished here with the same guarded steps as the non-transposed path;
                        // otherwise only O with tjjs and the subtraction remain.
                        if (csumj == new Complex<float>(tscal))
                        {
                            x[j] = x[j] - sumj;
                            xj = cabs1(x[j]);
                            if (nounit)
                            {
                                tjjs = a[j, j] * tscal;
                            }
                            else
                            {
                                tjjs = new Complex<float>(tscal);
                            }
                            if (nounit || tscal != 1)
                            {
                                tjj = cabs1(tjjs);
                                if (tjj > smallnum)
                                {
                                    if (tjj < 1 && xj > tjj * bignum)
                                    {
                                        tmax = 1 / xj;
                                        operations.MultiplyInPlace(n, tmax, x);
                                        scale = scale * tmax;
                                        xmax = xmax * tmax;
                                    }
                                    x[j] = O(x[j], tjjs);
                                }
                                else if (tjj > 0)
                                {
                                    if (xj > tjj * bignum)
                                    {
                                        tmax = tjj * bignum / xj;
                                        operations.MultiplyInPlace(n, tmax, x);
                                        scale = scale * tmax;
                                        xmax = xmax * tmax;
                                    }
                                    x[j] = O(x[j], tjjs);
                                }
                                else
                                {
                                    ETB.O(n, new Complex<float>(0), x);
                                    imax = n;
                                    x[j] = new Complex<float>(1);
                                    scale = 0;
                                    xmax = 0;
                                }
                            }
                        }
                        else
                        {
                            // tjjs here is the value set in the folding step above, since csumj
                            // changes only there.
                            x[j] = O(x[j], tjjs) - sumj;
                        }
                        // xmax grows with each solved entry, because later dot products run over
                        // those entries.
                        xmax = Math.Max(xmax, cabs1(x[j]));
                        j += jincr;
                    }
                }
                else
                {
                    // Conjugate-transposed careful solve: the same structure as the transposed
                    // one, except that a[j, j] is conjugated and the products use
                    // ConjugateDotProduct or ConjugateMultiply.
                    j = jfirst - 1;
                    while (jincr > 0 ? j <= jlast - 1 : j >= jlast - 1)
                    {
                        Array1D<Complex<float>> columnJ2 = a.Column(j);
                        xj = cabs1(x[j]);
                        csumj = new Complex<float>(tscal);
                        tmax = 1 / Math.Max(xmax, 1);
                        if (cnorm[j] > (bignum - xj) * tmax)
                        {
                            tmax = tmax * 0.5f;
                            if (nounit)
                            {
                                tjjs = Complex<float>
                                    .Conjugate(a[j, j]) * tscal;
                            }
                            else
                            {
                                tjjs = new Complex<float>(tscal);
                            }
                            tjj = cabs1(tjjs);
                            if (tjj > 1)
                            {
                                tmax = Math.Min(1, tmax * tjj);
                                csumj = O(csumj, tjjs);
                            }
                            if (tmax < 1)
                            {
                                operations.MultiplyInPlace(n, tmax, x);
                                scale = scale * tmax;
                                xmax = xmax * tmax;
                            }
                        }
                        sumj = new Complex<float>(0);
                        if (csumj == new Complex<float>(1))
                        {
                            if (upper)
                            {
                                sumj = operations.ConjugateDotProduct(j, a.Column(j), x);
                            }
                            else if (j + 1 < n)
                            {
                                sumj = operations.ConjugateDotProduct(n - j - 1, a.ColumnFrom(j + 1, j), x.From(j + 1));
                            }
                        }
                        else if (upper)
                        {
                            ip = 0;
                            for (; ip < j; ip++)
                            {
                                sumj = sumj + ((Complex<float>.ConjugateMultiply(columnJ2[ip], csumj))
                                    * x[ip]);
                            }
                        }
                        else if (j + 1 < n)
                        {
                            ip = j + 1;
                            for (; ip < n; ip++)
                            {
                                sumj = sumj + ((Complex<float>.ConjugateMultiply(columnJ2[ip], csumj))
                                    * x[ip]);
                            }
                        }
                        if (csumj == new Complex<float>(tscal))
                        {
                            x[j] = x[j] - sumj;
                            xj = cabs1(x[j]);
                            if (nounit)
                            {
                                tjjs = Complex<float>
                                    .Conjugate(a[j, j]) * tscal;
                            }
                            else
                            {
                                tjjs = new Complex<float>(tscal);
                            }
                            if (nounit || tscal != 1)
                            {
                                tjj = cabs1(tjjs);
                                if (tjj > smallnum)
                                {
                                    if (tjj < 1 && xj > tjj * bignum)
                                    {
                                        tmax = 1 / xj;
                                        operations.MultiplyInPlace(n, tmax, x);
                                        scale = scale * tmax;
                                        xmax = xmax * tmax;
                                    }
                                    x[j] = O(x[j], tjjs);
                                }
                                else if (tjj > 0)
                                {
                                    if (xj > tjj * bignum)
                                    {
                                        tmax = tjj * bignum / xj;
                                        operations.MultiplyInPlace(n, tmax, x);
                                        scale = scale * tmax;
                                        xmax = xmax * tmax;
                                    }
                                    x[j] = O(x[j], tjjs);
                                }
                                else
                                {
                                    ETB.O(n, new Complex<float>(0), x);
                                    imax = n;
                                    x[j] = new Complex<float>(1);
                                    scale = 0;
                                    xmax = 0;
                                }
                            }
                        }
                        else
                        {
                            x[j] = O(x[j], tjjs) - sumj;
                        }
                        xmax = Math.Max(xmax, cabs1(x[j]));
                        j += jincr;
                    }
                }
                // The diagonal and updates were all multiplied by tscal, so dividing by it makes
                // scale refer to the unscaled matrix.
                scale = scale / tscal;
            }
            // Undoes the scaling of cnorm applied above, so the caller gets the norms back at
            // their computed or given size.
            if (tscal != 1)
            {
                operations.MultiplyInPlace(n, 1 / tscal, cnorm);
            }
        }

        /// <summary>
        /// Updates c in place with the reflector given by v and tau, from the left (v has m
        /// entries) or the right (v has n entries). A zero tau leaves lastv at 0, so c is not
        /// touched. Otherwise trailing zeros of v are trimmed from lastv, and Z or O supplies lastc
        /// for the other dimension. work then receives a matrix-vector product of the trimmed block
        /// of c with v, conjugate-transposed for the left side. Finally ConjugateRankUpdate applies
        /// a rank-one term from v and work, scaled by -tau.
        /// </summary>
        public static void O(MatrixOperationSide side, int m, int n,
            ArraySlice<Complex<float>> v, Complex<float> tau,
            Array2D<Complex<float>> c, Array1D<Complex<float>> work)
        {
            LinearAlgebraOperations<float> operations = CoreImplementations<float>.LinearAlgebra;
            Complex<float> one = Complex<float>.One;
            Complex<float> zero = Complex<float>.Zero;
            bool applyLeft = false;
            int i = 0;
            int lastv = 0;
            int lastc = 0;
            // vArray is the storage behind v and incv its stride, so the scan below reads v's
            // entries directly by index.
            Array1D<Complex<float>> vArray = v.AsArray1D();
            int incv = v.Stride;
            int ldc = c.LeadingDimension;
            applyLeft = side == MatrixOperationSide.Left;
            lastv = 0;
            lastc = 0;
            if (tau != zero)
            {
                if (applyLeft)
                {
                    lastv = m;
                }
                else
                {
                    lastv = n;
                }
                // For a positive stride the last used element of v is at (lastv - 1) * incv, e.g.
                // lastv = 4 and incv = 2 start at index 6 and step down 4, 2, 0. For a negative
                // stride the scan starts at 0, and subtracting incv moves to higher indices.
                if (incv > 0)
                {
                    i = (lastv - 1) * incv;
                }
                else
                {
                    i = 0;
                }
                // Each zero at the end of v shrinks lastv; an all-zero v ends with lastv at 0 and
                // no update.
                while (lastv > 0 && vArray[i] == zero)
                {
                    lastv = lastv - 1;
                    i = i - incv;
                }
                if (applyLeft)
                {
                    lastc = Z(lastv, n, c);
                }
                else
                {
                    lastc = O(m, lastv, c);
                }
            }
            if (applyLeft)
            {
                if (lastv > 0)
                {
                    operations.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose,
                        lastv, lastc, one, c, v, zero, work);

                    operations.ConjugateRankUpdate(lastv, lastc, -tau, v, work, c);
                }
            }
            else if (lastv > 0)
            {
                operations.MultiplyAndAddInPlace(TransposeOperation.None,
                    lastc, lastv, one, c, v, zero, work);

                operations.ConjugateRankUpdate(lastc, lastv, -tau, work, v, c);
            }
        }

        /// <summary>
        /// Computes tau for alpha and the n - 1 entries of x, overwriting x and replacing alpha
        /// with beta. If n &lt;= 0, or x is zero and alpha is real, tau is 0 and nothing else
        /// changes. Otherwise beta takes its magnitude from BB over alpha's parts and the norm of
        /// x, with sign opposite the real part of alpha. tau is then ((beta - Re alpha) / beta, -Im
        /// alpha / beta); e.g. alpha = (3, 0) and beta = -5 give tau = (1.6, 0). x is multiplied by
        /// O(1, alpha - beta).
        /// </summary>
        public static void Z(int n, ref Complex<float> alpha, ArraySlice<Complex<float>> x, out Complex<float> tau)
        {
            tau = Complex<float>.Zero;
            LinearAlgebraOperations<float> operations = CoreImplementations<float>.LinearAlgebra;
            int j = 0;
            int knt = 0;
            float alphi = 0;
            float alphr = 0;
            float beta = 0;
            float rsafmn = 0;
            float safmin = 0;
            float xnorm = 0;
            Array1D<Complex<float>> xArray = x.AsArray1D();
            int incx = x.Stride;
            if (n <= 0)
            {
                tau = new Complex<float>(0);
                return;
            }
            // xnorm covers only the n - 1 entries of x; alpha is held separately and enters only
            // through BB.
            xnorm = operations.TwoNorm(n - 1, x);
            alphr = alpha.Re;
            alphi = alpha.Im;
            if (xnorm == 0)
            {
                if (alphi == 0)
                {
                    tau = new Complex<float>(0);
                    return;
                }
            }
            beta = -Fortran.Sign(BB(alphr, alphi, xnorm), alphr);
            safmin = O('S') / O('E');
            rsafmn = 1 / safmin;
            knt = 0;
            // To keep the divisions by beta in range, x, beta and alpha's parts are multiplied by
            // rsafmn until |beta| reaches safmin, with knt counting the rounds; xnorm and beta are
            // then recomputed from the scaled values.
            if (Math.Abs(beta) < safmin)
            {
                float absBeta;
                do
                {
                    knt = knt + 1;
                    operations.MultiplyInPlace(n - 1, rsafmn, x);
                    beta = beta * rsafmn;
                    alphi = alphi * rsafmn;
                    alphr = alphr * rsafmn;
                    absBeta = Math.Abs(beta);
                } while (absBeta < safmin);
                xnorm = operations.TwoNorm(n - 1, x);
                alpha = new Complex<float>(alphr, alphi);
                beta = -Fortran.Sign(BB(alphr, alphi, xnorm), alphr);
            }
            tau = new Complex<float>((beta - alphr) / beta, -(alphi / beta));
            alpha = O(new Complex<float>(1), alpha - beta);
            operations.MultiplyInPlace(n - 1, alpha, x);
            // beta is multiplied by safmin once per round, undoing the knt rounds so alpha
            // receives beta at the input's scale; tau and x need no undoing because both are
            // ratios of values scaled by the same factor.
            j = 0;
            for (; j < knt; j++)
            {
                beta = beta * safmin;
            }
            alpha = new Complex<float>(beta);
        }

        /// <summary>
        /// Calls ETB.O on matching ranges of each of the n columns of a and b. For Upper it passes
        /// the first min(j + 1, m) entries, so m = 2 gives 1 entry for column 0 and 2 for every
        /// later column. For Lower it passes rows j through m - 1, and for any other uplo all m
        /// rows.
        /// </summary>
        public static void O(MatrixTriangle uplo, int m, int n, Array2D<Complex<float>> a, Array2D<Complex<float>> b)
        {
            int j = 0;
            int lda = a.LeadingDimension;
            int ldb = b.LeadingDimension;
            if (uplo == MatrixTriangle.Upper)
            {
                j = 0;
                for (; j < n; j++)
                {
                    Array1D<Complex<float>> columnB = b.Column(j);
                    Array1D<Complex<float>> columnA = a.Column(j);
                    ETB.O<Complex<float>>(Math.Min(j + 1, m), columnA, columnB);
                }
            }
            else if (uplo == MatrixTriangle.Lower)
            {
                j = 0;
                for (; j < n; j++)
                {
                    Array1D<Complex<float>> columnB2 = b.Column(j);
                    Array1D<Complex<float>> columnA2 = a.Column(j);
                    ETB.O<Complex<float>>(m - j, columnA2.From(j), columnB2.From(j));
                }
            }
            else
            {
                j = 0;
                for (; j < n; j++)
                {
                    Array1D<Complex<float>> columnB3 = b.Column(j);
                    Array1D<Complex<float>> columnA3 = a.Column(j);
                    ETB.O<Complex<float>>(m, columnA3, columnB3);
                }
            }
        }
    }
}
