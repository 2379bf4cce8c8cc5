/*
 * Solves a complex single-precision triangular band system while guarding against overflow, and
 * provides three small helpers. TriangularBandSolve checks its arguments, gets the off-diagonal
 * column norms (computing them or taking the caller's), and bounds how large the solution can
 * grow. If that bound is safe it hands the whole solve to the core band triangular solver. If not,
 * it solves column by column, shrinking x whenever a division or update could overflow and folding
 * each shrink into the returned scale. The other three methods stand apart from it:
 * MultiplyInPlace rescales a vector in overflow-safe steps, ApplyRowInterchanges swaps matrix rows
 * as listed in a 1-based pivot array, and Conjugate conjugates a strided vector in place.
 */
using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme
{
    internal partial class ComplexLapack
    {
        /// <summary>
        /// Overwrites x with a solution of A·x = scale·b, Aᵀ·x = scale·b or Aᴴ·x = scale·b, where A
        /// is the n×n triangular band matrix stored column by column in ab. For upper, the diagonal
        /// sits in row kd and entry (i,j) in row kd+i-j. For lower, the diagonal sits in row 0 and
        /// the kd sub-diagonals in rows 1 to kd. cnorm receives the off-diagonal column norms when
        /// normin is OneNorm; otherwise it is read as supplied. A negative info names the first bad
        /// argument.
        /// </summary>
        public static void TriangularBandSolve(MatrixTriangle uplo,
            TransposeOperation trans, MatrixDiagonal diag, MatrixNorm normin,
            int n, int kd, Array2D<Complex<float>> ab, Array1D<Complex<float>> x,
            out float scale, Array1D<float> cnorm, out int info)
        {
            // Both out parameters must be assigned before the early returns below.
            scale = 0.0F;
            info = 0;

            LinearAlgebraOperations<float> operations = CoreImplementations<float>.LinearAlgebra;

            bool notranspose;
            bool nonunit;
            bool upper;
            int i;
            int imax;
            int j;
            int jfirst;
            int jinc;
            int jlast;
            int jlen;
            int maind;
            float bignum;
            float grow = 0.0F;
            float rec;
            float smlnum;
            float tjj;
            float tmax;
            float tscal;
            float xbnd;
            float xj;
            float xmax;
            Complex<float> csumj = Complex<float>.Zero;
            Complex<float> tjjs = Complex<float>.Zero;
            Complex<float> uscal = Complex<float>.Zero;

            int ldab = ab.LeadingDimension;

            // cabs1 is |Re|+|Im|, a cheap bound no smaller than the modulus. cabs2 halves each
            // part before adding, so it cannot overflow even when both parts are near the float
            // maximum. For example, 3+4i gives 7 and 3.5.
            Func<Complex<float>, float> cabs1 = z => Math.Abs(z.Re) + Math.Abs(z.Im);
            Func<Complex<float>, float> cabs2 = z => Math.Abs(z.Re / 2.0F) + Math.Abs(z.Im / 2.0F);

            info = 0;
            upper = uplo == MatrixTriangle.Upper;
            notranspose = trans == TransposeOperation.None;
            nonunit = diag == MatrixDiagonal.NonUnitDiagonal;

            // Each error code is the negated position of the failing argument. The ab argument
            // itself has no check, so codes jump from -6 to -8.
            if (!upper && uplo != MatrixTriangle.Lower)
            {
                info = -1;
            }
            else if (!notranspose && trans != TransposeOperation.Transpose && trans != TransposeOperation.ConjugateTranspose)
            {
                info = -2;
            }
            else if (!nonunit && diag != MatrixDiagonal.UnitDiagonal)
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
            else if (kd < 0)
            {
                info = -6;
            }
            else if (ldab < kd + 1)
            {
                info = -8;
            }

            if (info != 0)
            {
                ManagedLapack.ReportError("CLATBS", -info);
                return;
            }

            // An empty system needs no work, so x and cnorm are left unchanged.
            if (n == 0)
            {
                return;
            }

            // smlnum ends as the adjusted safe minimum divided by machine precision, and bignum is
            // its reciprocal. Keeping every magnitude within [smlnum, bignum] leaves headroom for
            // the sums and divisions below.
            smlnum = MachineParameter("Safe minimum");
            bignum = 1.0F / smlnum;
            AdjustRange(ref smlnum, ref bignum);
            smlnum = smlnum / MachineParameter("Precision");
            bignum = 1.0F / smlnum;
            scale = 1.0F;

            // Only the off-diagonal band entries count toward cnorm[j]. In the upper case, column
            // j has min(kd, j) of them, starting at row kd-jlen. For example, with kd=2 and j=1
            // only row 1 counts, because row 2 is the diagonal. In the lower case the entries run
            // from row 1 down, and the last column has none, so it gets 0.
            if (normin == MatrixNorm.OneNorm)
            {
                if (upper)
                {
                    for (j = 0; j < n; j++)
                    {
                        jlen = Math.Min(kd, j);
                        cnorm[j] = operations.RealOneNorm(
                            jlen, ab.ColumnFrom(kd - jlen, j));
                    }
                }
                else
                {
                    for (j = 0; j < n; j++)
                    {
                        jlen = Math.Min(kd, n - j - 1);
                        if (jlen > 0)
                        {
                            cnorm[j] = operations.RealOneNorm(
                                jlen, ab.ColumnFrom(1, j));
                        }
                        else
                        {
                            cnorm[j] = 0.0F;
                        }
                    }
                }
            }

            // If the largest column norm exceeds bignum/2, the solve acts on tscal·A instead. Here
            // tscal = 0.5/(smlnum·tmax), so the largest scaled norm becomes exactly bignum/2. The
            // diagonal is multiplied by tscal as it is read, and cnorm is scaled now and restored
            // at the end.
            imax = operations.AbsoluteMaxIndex(n, cnorm);
            tmax = cnorm[imax];
            if (tmax <= bignum * 0.5F)
            {
                tscal = 1.0F;
            }
            else
            {
                tscal = 0.5F / (smlnum * tmax);
                operations.MultiplyInPlace(n, tscal, cnorm);
            }

            // xmax starts as half the largest cabs1 of the right-hand side, because cabs2 is used
            // so that the bound itself cannot overflow.
            xmax = 0.0F;
            for (j = 0; j < n; j++)
            {
                xmax = Math.Max(xmax, cabs2(x[j]));
            }

            xbnd = xmax;
            bool boundTooSmall = false;
            // Without transpose, an upper matrix is solved from the last column backward and a
            // lower one from the first column forward. maind is the row of ab that holds the
            // diagonal.
            if (notranspose)
            {
                if (upper)
                {
                    jfirst = n - 1;
                    jlast = 0;
                    jinc = -1;
                    maind = kd;
                }
                else
                {
                    jfirst = 0;
                    jlast = n - 1;
                    jinc = 1;
                    maind = 0;
                }

                // A scaled matrix forces grow to 0, so the careful path below is always taken when
                // tscal is not 1.
                if (tscal != 1.0F)
                {
                    grow = 0.0F;
                }
                else if (nonunit)
                {
                    // grow starts at 1/(2·xmax) and follows a bound on the solution's growth. Each
                    // column multiplies it by |d|/(|d|+cnorm[j]); for example, d=1 and cnorm=3
                    // quarter it. xbnd also shrinks by min(1,|d|) and drops to 0 on a tiny
                    // diagonal. Once grow reaches smlnum the loop stops with grow left small.
                    // Otherwise the final bound is xbnd.
                    grow = 0.5F / Math.Max(xbnd, smlnum);
                    xbnd = grow;
                    for (j = jfirst; jinc > 0 ? j <= jlast : j >= jlast; j += jinc)
                    {
                        if (grow <= smlnum)
                        {
                            boundTooSmall = true;
                            break;
                        }

                        tjjs = ab[maind, j];
                        tjj = cabs1(tjjs);
                        if (tjj >= smlnum)
                        {
                            xbnd = Math.Min(
                                xbnd, Math.Min(1.0F, tjj) * grow);
                        }
                        else
                        {
                            xbnd = 0.0F;
                        }

                        if (tjj + cnorm[j] >= smlnum)
                        {
                            grow = grow * (tjj / (tjj + cnorm[j]));
                        }
                        else
                        {
                            grow = 0.0F;
                        }
                    }

                    if (!boundTooSmall)
                    {
                        grow = xbnd;
                    }
                }
                else
                {
                    // With a unit diagonal, each column can only enlarge the solution by
                    // 1+cnorm[j]. The starting value is capped at 1.
                    grow = Math.Min(1.0F, 0.5F / Math.Max(xbnd, smlnum));
                    for (j = jfirst; jinc > 0 ? j <= jlast : j >= jlast; j += jinc)
                    {
                        if (grow <= smlnum)
                        {
                            break;
                        }

                        grow *= (1.0F / (1.0F + cnorm[j]));
                    }
                }
            }
            else
            {
                // For Aᵀ or Aᴴ the sweep direction is reversed: an upper matrix runs forward and a
                // lower one runs backward.
                if (upper)
                {
                    jfirst = 0;
                    jlast = n - 1;
                    jinc = 1;
                    maind = kd;
                }
                else
                {
                    jfirst = n - 1;
                    jlast = 0;
                    jinc = -1;
                    maind = 0;
                }

                if (tscal != 1.0F)
                {
                    grow = 0.0F;
                }
                else if (nonunit)
                {
                    // In the transpose form, entry j is a sum bounded by xbnd·(1+cnorm[j]) before
                    // division. grow takes the smallest xbnd/xj seen, and xbnd shrinks by tjj/xj
                    // whenever the diagonal is smaller than xj.
                    grow = 0.5F / Math.Max(xbnd, smlnum);
                    xbnd = grow;
                    for (j = jfirst; jinc > 0 ? j <= jlast : j >= jlast; j += jinc)
                    {
                        if (grow <= smlnum)
                        {
                            boundTooSmall = true;
                            break;
                        }

                        xj = 1.0F + cnorm[j];
                        grow = Math.Min(grow, xbnd / xj);
                        tjjs = ab[maind, j];
                        tjj = cabs1(tjjs);
                        if (tjj >= smlnum)
                        {
                            if (xj > tjj)
                            {
                                xbnd *= (tjj / xj);
                            }
                        }
                        else
                        {
                            xbnd = 0.0F;
                        }
                    }

                    if (!boundTooSmall)
                    {
                        grow = Math.Min(grow, xbnd);
                    }
                }
                else
                {
                    // With a unit diagonal and the transpose form, there is no division, so only
                    // the 1+cnorm[j] factors reduce the bound.
                    grow = Math.Min(1.0F, 0.5F / Math.Max(xbnd, smlnum));
                    for (j = jfirst; jinc > 0 ? j <= jlast : j >= jlast; j += jinc)
                    {
                        if (grow <= smlnum)
                        {
                            break;
                        }

                        xj = 1.0F + cnorm[j];
                        grow = grow / xj;
                    }
                }
            }

            // The fast path is reachable only when tscal is 1. In that case the core band solver
            // runs unscaled and scale stays 1.
            if (grow * tscal > smlnum)
            {
                operations.BandTriangularSolveInPlace(
                    uplo, trans, diag, n, kd, ab, x);
            }
            else
            {
                // xmax still holds the cabs2 bound. If it exceeds bignum/2, x is shrunk so that
                // its largest cabs1 is bignum. Otherwise doubling turns it into a cabs1 bound.
                if (xmax > bignum * 0.5F)
                {
                    scale = (bignum * 0.5F) / xmax;
                    operations.MultiplyInPlace(n, scale, x);
                    xmax = bignum;
                }
                else
                {
                    xmax *= 2.0F;
                }

                if (notranspose)
                {
                    // Each step divides x[j] by the scaled diagonal, then subtracts x[j] times
                    // column j from the entries not yet solved. Before each operation, x is
                    // rescaled as needed to keep every magnitude below bignum.
                    for (j = jfirst; jinc > 0 ? j <= jlast : j >= jlast; j += jinc)
                    {
                        xj = cabs1(x[j]);
                        if (nonunit)
                        {
                            tjjs = ab[maind, j] * tscal;
                        }
                        else
                        {
                            tjjs = new Complex<float>(tscal);
                        }

                        // With a unit diagonal and tscal of 1 the divisor is 1, so the division
                        // and its checks are skipped.
                        if (nonunit || tscal != 1.0F)
                        {
                            tjj = cabs1(tjjs);
                            if (tjj > smlnum)
                            {
                                // If |d| < 1, the quotient could pass bignum. Scaling x by 1/xj
                                // first makes cabs1(x[j]) equal to 1, so the quotient is at most
                                // 1/|d|.
                                if (tjj < 1.0F && xj > tjj * bignum)
                                {
                                    rec = 1.0F / xj;
                                    operations.MultiplyInPlace(n, rec, x);
                                    scale = scale * rec;
                                    xmax *= rec;
                                }

                                x[j] = SafeDivide(x[j], tjjs);
                                xj = cabs1(x[j]);
                            }
                            else if (tjj > 0.0F)
                            {
                                // For a tiny but nonzero diagonal, x is scaled so that the
                                // quotient lands near bignum. Dividing further by cnorm[j] when it
                                // exceeds 1 keeps the update with column j below bignum as well.
                                if (xj > tjj * bignum)
                                {
                                    rec = (tjj * bignum) / xj;
                                    if (cnorm[j] > 1.0F)
                                    {
                                        rec = rec / cnorm[j];
                                    }

                                    operations.MultiplyInPlace(n, rec, x);
                                    scale = scale * rec;
                                    xmax *= rec;
                                }
                                x[j] = SafeDivide(x[j], tjjs);
                                xj = cabs1(x[j]);
                            }
                            else
                            {
                                // A zero diagonal makes A singular. x is restarted as the unit
                                // vector e_j with scale 0, so later steps build a solution of the
                                // homogeneous system.
                                ArrayHelper.Fill<Complex<float>>(n, new Complex<float>(0.0F), x);
                                x[j] = new Complex<float>(1.0F);
                                xj = 1.0F;
                                scale = 0.0F;
                                xmax = 0.0F;
                            }
                        }

                        // The update adds at most |x[j]|·cnorm[j] to entries bounded by xmax. If
                        // that sum could pass bignum, x is cut by 1/(2·xj), or halved when xj ≤ 1.
                        if (xj > 1.0F)
                        {
                            rec = 1.0F / xj;
                            if (cnorm[j] > (bignum - xmax) * rec)
                            {
                                rec *= 0.5F;
                                operations.MultiplyInPlace(n, rec, x);
                                scale = scale * rec;
                            }
                        }
                        else if (xj * cnorm[j] > bignum - xmax)
                        {
                            operations.MultiplyInPlace(n, 0.5F, x);
                            scale = scale * 0.5F;
                        }

                        // For upper, the update reaches the jlen rows just above the diagonal.
                        // xmax is then recomputed over entries 0 to j-1, which are the ones still
                        // unsolved. At j = 0 there is nothing left to update.
                        if (upper)
                        {
                            if (j + 1 > 1)
                            {
                                jlen = Math.Min(kd, j);
                                operations.MultiplyAndAddInPlace(jlen, -(x[j] * tscal),
                                    ab.ColumnFrom(kd - jlen, j),
                                    x.From(j - jlen));
                                i = operations.AbsoluteMaxIndex(j, x);
                                xmax = cabs1(x[i]);
                            }
                        }
                        else if (j + 1 < n)
                        {
                            jlen = Math.Min(kd, n - j - 1);
                            if (jlen > 0)
                            {
                                operations.MultiplyAndAddInPlace(jlen, -(x[j] * tscal),
                                    ab.ColumnFrom(1, j),
                                    x.From(j + 1));
                            }

                            // AbsoluteMaxIndex works on the slice after j, so j+1 is added to turn
                            // its result into an index of x.
                            i = j + operations.AbsoluteMaxIndex(n - j - 1, x.From(j + 1)) + 1;
                            xmax = cabs1(x[i]);
                        }
                    }
                }
                else if (trans == TransposeOperation.Transpose)
                {
                    // Row j of Aᵀ is column j of A, so x[j] = (x[j] − Σ A[i,j]·x[i]) / A[j,j],
                    // with the sum taken over the band entries of column j. Those entries belong
                    // to already solved components.
                    for (j = jfirst; jinc > 0 ? j <= jlast : j >= jlast; j += jinc)
                    {
                        Array1D<Complex<float>> abColumn = ab.Column(j);

                        xj = cabs1(x[j]);
                        uscal = new Complex<float>(tscal);
                        // The dot product is bounded by cnorm[j]·max(xmax,1). If adding it to xj
                        // could pass bignum, x is shrunk.
                        rec = 1.0F / Math.Max(xmax, 1.0F);
                        if (cnorm[j] > (bignum - xj) * rec)
                        {
                            rec = rec * 0.5F;
                            if (nonunit)
                            {
                                tjjs = ab[maind, j] * tscal;
                            }
                            else
                            {
                                tjjs = new Complex<float>(tscal);
                            }

                            tjj = cabs1(tjjs);
                            // When |d| > 1, dividing by the diagonal before summing is safe. uscal
                            // becomes tscal/tjjs, so csumj comes out already divided, and the
                            // needed shrink is less severe (rec·tjj).
                            if (tjj > 1.0F)
                            {
                                rec = Math.Min(1.0F, rec * tjj);
                                uscal = SafeDivide(uscal, tjjs);
                            }

                            if (rec < 1.0F)
                            {
                                operations.MultiplyInPlace(n, rec, x);
                                scale = scale * rec;
                                xmax = xmax * rec;
                            }
                        }

                        // The library dot product serves only when no extra factor is needed.
                        // Otherwise the loop multiplies each band entry by uscal.
                        // abColumn[kd+i-jlen] is the same element that ColumnFrom(kd-jlen, j)
                        // yields at i.
                        csumj = new Complex<float>(0.0F);
                        if (uscal == new Complex<float>(1.0F))
                        {
                            if (upper)
                            {
                                jlen = Math.Min(kd, j);
                                csumj = operations.DotProduct(jlen, ab.ColumnFrom(kd - jlen, j), x.From(j - jlen));
                            }
                            else
                            {
                                jlen = Math.Min(kd, n - j - 1);
                                if (jlen > 0)
                                {
                                    csumj = operations.DotProduct(jlen, ab.ColumnFrom(1, j), x.From(j + 1));
                                }
                            }
                        }
                        else
                        {
                            if (upper)
                            {
                                jlen = Math.Min(kd, j);
                                for (i = 0; i < jlen; i++)
                                {
                                    csumj += (abColumn[kd + i - jlen] * uscal) *
                                        x[j - jlen + i];
                                }
                            }
                            else
                            {
                                jlen = Math.Min(kd, n - j - 1);
                                for (i = 0; i < jlen; i++)
                                {
                                    csumj = csumj + (abColumn[i + 1] * uscal) *
                                        x[j + i + 1];
                                }
                            }
                        }

                        // If uscal was left at tscal, the sum is subtracted first and then
                        // divided, with the same three diagonal cases as the no-transpose sweep.
                        // Otherwise csumj is already divided, so x[j]/tjjs minus csumj gives the
                        // same result.
                        if (uscal == new Complex<float>(tscal))
                        {
                            x[j] = x[j] - csumj;
                            xj = cabs1(x[j]);
                            if (nonunit)
                            {
                                tjjs = ab[maind, j] * tscal;
                            }
                            else
                            {
                                tjjs = new Complex<float>(tscal);
                            }

                            if (nonunit || tscal != 1.0F)
                            {
                                tjj = cabs1(tjjs);
                                if (tjj > smlnum)
                                {
                                    if (tjj < 1.0F && xj > tjj * bignum)
                                    {
                                        rec = 1.0F / xj;
                                        operations.MultiplyInPlace(n, rec, x);
                                        scale = scale * rec;
                                        xmax = xmax * rec;
                                    }
                                    x[j] = SafeDivide(x[j], tjjs);
                                }
                                else if (tjj > 0.0F)
                                {
                                    if (xj > tjj * bignum)
                                    {
                                        rec = (tjj * bignum) / xj;
                                        operations.MultiplyInPlace(n, rec, x);
                                        scale = scale * rec;
                                        xmax = xmax * rec;
                                    }
                                    x[j] = SafeDivide(x[j], tjjs);
                                }
                                else
                                {
                                    ArrayHelper.Fill<Complex<float>>(n, new Complex<float>(0.0F), x);
                                    x[j] = new Complex<float>(1.0F);
                                    scale = 0.0F;
                                    xmax = 0.0F;
                                }
                            }
                        }
                        else
                        {
                            x[j] = SafeDivide(x[j], tjjs) - csumj;
                        }

                        // In the transpose sweep, solved entries feed later dot products, so xmax
                        // only grows.
                        xmax = Math.Max(xmax, cabs1(x[j]));
                    }
                }
                else
                {
                    // This mirrors the transpose sweep for Aᴴ. The diagonal is conjugated with
                    // Complex.Conjugate, and the sums use ConjugateDotProduct and
                    // ConjugateMultiply.
                    for (j = jfirst; jinc > 0 ? j <= jlast : j >= jlast; j += jinc)
                    {
                        Array1D<Complex<float>> abColumn = ab.Column(j);

                        xj = cabs1(x[j]);
                        uscal = new Complex<float>(tscal);
                        rec = 1.0F / Math.Max(xmax, 1.0F);
                        if (cnorm[j] > (bignum - xj) * rec)
                        {
                            rec = rec * 0.5F;
                            if (nonunit)
                            {
                                tjjs = Complex<float>.Conjugate(ab[maind, j]) * tscal;
                            }
                            else
                            {
                                tjjs = new Complex<float>(tscal);
                            }

                            tjj = cabs1(tjjs);
                            if (tjj > 1.0F)
                            {
                                rec = Math.Min(1.0F, rec * tjj);
                                uscal = SafeDivide(uscal, tjjs);
                            }

                            if (rec < 1.0F)
                            {
                                operations.MultiplyInPlace(n, rec, x);
                                scale = scale * rec;
                                xmax = xmax * rec;
                            }
                        }

                        csumj = new Complex<float>(0.0F);
                        if (uscal == new Complex<float>(1.0F))
                        {
                            if (upper)
                            {
                                jlen = Math.Min(kd, j);
                                csumj = operations.ConjugateDotProduct(jlen, ab.ColumnFrom(kd - jlen, j), x.From(j - jlen));
                            }
                            else
                            {
                                jlen = Math.Min(kd, n - j - 1);
                                if (jlen > 0)
                                {
                                    csumj = operations.ConjugateDotProduct(jlen, ab.ColumnFrom(1, j), x.From(j + 1));
                                }
                            }
                        }
                        else
                        {
                            if (upper)
                            {
                                jlen = Math.Min(kd, j);
                                for (i = 0; i < jlen; i++)
                                {
                                    csumj += Complex<float>.ConjugateMultiply(
                                        abColumn[kd + i - jlen], uscal) *
                                        x[j - jlen + i];
                                }
                            }
                            else
                            {
                                jlen = Math.Min(kd, n - j - 1);
                                for (i = 0; i < jlen; i++)
                                {
                                    csumj = csumj + Complex<float>.ConjugateMultiply(
                                        abColumn[i + 1], uscal) * x[j + i + 1];
                                }
                            }
                        }

                        if (uscal == new Complex<float>(tscal))
                        {
                            x[j] -= csumj;
                            xj = cabs1(x[j]);
                            if (nonunit)
                            {
                                tjjs = Complex<float>.Conjugate(ab[maind, j]) * tscal;
                            }
                            else
                            {
                                tjjs = new Complex<float>(tscal);
                            }

                            if (nonunit || tscal != 1.0F)
                            {
                                tjj = cabs1(tjjs);
                                if (tjj > smlnum)
                                {
                                    if (tjj < 1.0F && xj > tjj * bignum)
                                    {
                                        rec = 1.0F / xj;
                                        operations.MultiplyInPlace(n, rec, x);
                                        scale = scale * rec;
                                        xmax = xmax * rec;
                                    }
                                    x[j] = SafeDivide(x[j], tjjs);
                                }
                                else if (tjj > 0.0F)
                                {
                                    if (xj > tjj * bignum)
                                    {
                                        rec = (tjj * bignum) / xj;
                                        operations.MultiplyInPlace(n, rec, x);
                                        scale = scale * rec;
                                        xmax = xmax * rec;
                                    }
                                    x[j] = SafeDivide(x[j], tjjs);
                                }
                                else
                                {
                                    ArrayHelper.Fill<Complex<float>>(n, new Complex<float>(0.0F), x);
                                    x[j] = new Complex<float>(1.0F);
                                    scale = 0.0F;
                                    xmax = 0.0F;
                                }
                            }
                        }
                        else
                        {
                            x[j] = SafeDivide(x[j], tjjs) - csumj;
                        }

                        xmax = Math.Max(xmax, cabs1(x[j]));
                    }
                }

                // The careful path solved (tscal·A)·x = scale·b, which is the same as A·x =
                // (scale/tscal)·b.
                scale = scale / tscal;
            }

            // Returns cnorm to the unscaled norms so the caller can reuse it.
            if (tscal != 1.0F)
            {
                operations.MultiplyInPlace(n, 1.0F / tscal, cnorm);
            }
        }

        /// <summary>
        /// Divides x by alpha rather than multiplying by it, because the product of all applied
        /// multipliers is 1/alpha. Each pass tests whether 1/alpha can be formed without overflow
        /// or underflow. If alpha is huge, x is multiplied by safeMinimum and alpha is reduced by
        /// the same factor. If alpha is tiny, x is multiplied by safeMaximum. For alpha = 2 neither
        /// test fires, and one pass multiplies by 0.5. A nonpositive n does nothing.
        /// </summary>
        public static void MultiplyInPlace(int n, float alpha,
            ArraySlice<Complex<float>> x)
        {
            const float Zero = 0.0F;
            float safeMinimum;
            float safeMaximum;

            if (n <= 0)
            {
                return;
            }

            safeMinimum = MachineParameter('S');
            safeMaximum = 1.0F / safeMinimum;
            AdjustRange(ref safeMinimum, ref safeMaximum);

            float denominator;
            float numerator;
            float denominator1;
            float numerator1;
            float multiplier;

            bool ok = false;

            denominator = alpha;
            numerator = 1.0F;

            do
            {
                denominator1 = denominator * safeMinimum;
                numerator1 = numerator / safeMaximum;

                // The numerator != Zero test keeps the safeMinimum branch from being taken once
                // the numerator has underflowed.
                if (Math.Abs(denominator1) > Math.Abs(numerator) && numerator != Zero)
                {
                    multiplier = safeMinimum;
                    ok = false;
                    denominator = denominator1;
                }
                else if (Math.Abs(numerator1) > Math.Abs(denominator))
                {
                    multiplier = safeMaximum;
                    ok = false;
                    numerator = numerator1;
                }
                else
                {
                    multiplier = numerator / denominator;
                    ok = true;
                }

                CoreImplementations<float>.LinearAlgebra.MultiplyInPlace(n, multiplier, x);
            }
            while (!ok);
        }

        /// <summary>
        /// Swaps row i with row pivotIndices[ip] for each row i from k1 to k2, over the first n
        /// columns. Rows, k1 and k2 are 1-based. A positive increment applies the swaps in forward
        /// order. A negative one applies them from k2 down to k1, reading pivots with that stride.
        /// Zero does nothing.
        /// </summary>
        public static void ApplyRowInterchanges(int n, Array2D<Complex<float>> a,
            int k1, int k2, Array1D<int> pivotIndices, int increment)
        {
            int ip;
            int ix0;
            int i1;
            int i2;
            int inc;
            int i;
            int k;

            if (increment > 0)
            {
                ix0 = k1;
                i1 = k1;
                i2 = k2;
                inc = 1;
            }
            else if (increment < 0)
            {
                // ix0 points at the pivot entry for row k2. For example, k1=1, k2=3 and
                // increment=-1 give (1-3)·(-1)+1 = 3, so pivot index 2 (0-based) pairs with row
                // index 2.
                ix0 = (1 - k2) * increment + 1;
                i1 = k2;
                i2 = k1;
                inc = -1;
            }
            else
            {
                return;
            }

            // Columns are swapped in blocks of 32. Each block runs every interchange in order, so
            // the result matches swapping whole rows one after another. n32 is the largest
            // multiple of 32 not above n.
            int n32 = (n / 32) * 32;
            if (n32 != 0)
            {
                for (k = 0; k < n32; k += 32)
                {
                    ip = ix0 - 1;
                    i = i1 - 1;
                    while (inc > 0 ? i <= (i2 - 1) : i >= (i2 - 1))
                    {
                        ArraySlice<Complex<float>> rowI = a.Row(i);
                        int piv = pivotIndices[ip] - 1;
                        if (piv != i)
                        {
                            ArrayHelper.Swap<Complex<float>>(32, rowI.From(k), a.RowFrom(piv, k));
                        }
                        ip += increment;
                        i += inc;
                    }
                }
            }
            if (n32 != n)
            {
                // n32 becomes a 1-based column number here. For example, with n=70 and n32=64, it
                // becomes 65, and (70-65)+1 = 6 entries starting at column 64 are swapped,
                // covering columns 64 to 69.
                n32++;
                ip = ix0 - 1;
                i = i1 - 1;
                while (inc > 0 ? i <= (i2 - 1) : i >= (i2 - 1))
                {
                    ArraySlice<Complex<float>> rowI = a.Row(i);
                    int piv = pivotIndices[ip] - 1;
                    if (piv != i)
                    {
                        ArrayHelper.Swap<Complex<float>>(
                            (n - n32) + 1, rowI.From(n32 - 1), a.RowFrom(piv, n32 - 1));
                    }
                    ip += increment;
                    i += inc;
                }
            }
        }

        /// <summary>
        /// Conjugates n entries of x in place, stepping through the array behind the slice by its
        /// stride.
        /// </summary>
        public static void Conjugate(int n, ArraySlice<Complex<float>> x)
        {
            int ioff;

            Array1D<Complex<float>> array = x.AsArray1D();
            int incx = x.Stride;

            if (incx == 1)
            {
                for (int i = 0; i < n; i++)
                {
                    array[i] = Complex<float>.Conjugate(array[i]);
                }
            }
            else
            {
                ioff = 0;
                if (incx < 0)
                {
                    // A negative stride starts at the far end, at -(n-1)·incx. For example, n=3
                    // and incx=-2 visit 4, 2 and then 0.
                    ioff = 1 - (n + -1) * incx - 1;
                }
                for (int i = 0; i < n; i++)
                {
                    array[ioff] = Complex<float>.Conjugate(array[ioff]);
                    ioff += incx;
                }
            }
        }
    }
}
