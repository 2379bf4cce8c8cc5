using System;
using Extreme.Mathematics;

namespace Extreme.Mathematics.LinearAlgebra.LapackInterface.Managed
{
    /// <summary>
    /// Represents methods from the <b>auxiliary</b> namespace of Lapack.
    /// </summary>
    internal static class Auxiliary
    {
        public static void Dlacpy(MatrixTriangleMode uplo, int m, int n,
            double[] a, int aOffset, int lda, double[] b, int bOffset, int ldb)
        {
            int i, j;

            if (uplo == MatrixTriangleMode.Upper)
            {
                for (j = 0; j < n; j++)
                {
                    for (i = 0; i < Math.Min(j + 1, m); i++)
                    {
                        b[i + j * ldb + bOffset] = a[i + j * lda + aOffset];
                    }
                }
            }
            else if (uplo == MatrixTriangleMode.Lower)
            {
                for (j = 0; j < n; j++)
                {
                    for (i = j; i < m; i++)
                    {
                        b[i + j * ldb + bOffset] = a[i + j * lda + aOffset];
                    }
                }
            }
            else
            {
                for (j = 0; j < n; j++)
                {
                    for (i = 0; i < m; i++)
                    {
                        b[i + j * ldb + bOffset] = a[i + j * lda + aOffset];
                    }
                }
            }
        }

        public static void Dlassq(int n, double[] x, int xOffset, int incx,
            ref double scale, ref double sumsq)
        {
            int ix;
            double absxi;

            if (n > 0)
            {
                for (ix = 1; incx < 0 ? ix >= 1 + (n - 1) * incx : ix <= 1 + (n - 1) * incx; ix += incx)
                {
                    if (x[ix - 1 + xOffset] != 0.0)
                    {
                        absxi = Math.Abs(x[ix - 1 + xOffset]);
                        if (scale < absxi)
                        {
                            sumsq = 1.0 + sumsq * Math.Pow(scale / absxi, 2);
                            scale = absxi;
                        }
                        else
                        {
                            sumsq = sumsq + Math.Pow(absxi / scale, 2);
                        }
                    }
                }
            }
        }

        public static void Dlatrs(MatrixTriangleMode uplo, TransposeOperation trans,
            MatrixDiagonalMode diag, bool normin, int n, double[] a, int aOffset, int lda,
            double[] x, int xOffset, ref double scale,
            double[] cnorm, int cnormOffset, out int info)
        {
            bool noTranspose;
            bool nonUnit;
            bool upper = false;
            bool growthTooSmall = false;
            int i;
            int imax;
            int j;
            int jfirst;
            int jinc;
            int jlast;
            int jlen;
            double bignum;
            double grow;
            double rec;
            double smlnum;
            double sumj;
            double tjj;
            double tjjs = 0.0;
            double tmax;
            double tscal;
            double uscal;
            double xbnd;
            double xj;
            double xmax;

            info = 0;
            // Determine if A is upper or lower triangular.
            upper = uplo == MatrixTriangleMode.Upper;

            // Determine if we're supposed to take A's transpose, A
            noTranspose = trans == TransposeOperation.None;

            // Determine if A is unit triangular
            nonUnit = diag == MatrixDiagonalMode.NonUnitDiagonal;

            // Test the input parameters.
            if (!upper && uplo != MatrixTriangleMode.Lower)
                info = -1;
            else if (!noTranspose && trans != TransposeOperation.Transpose &&
                            trans != TransposeOperation.ConjugateTranspose)
                info = -2;
            else if (!nonUnit && diag != MatrixDiagonalMode.UnitDiagonal)
                info = -3;
            else if (n < 0)
                info = -5;
            else if (lda < Math.Max(1, n))
                info = -7;
            if (info != 0)
            {
                Support.xerbla("DLATRS", -info);
                return;
            }

            // Quick return if possible
            if (n == 0) return;

            // Determine machine dependent parameters to control overflow.
            smlnum = 2.220446049250313e-308;
            bignum = 1.0 / smlnum;
            scale = 1.0;

            if (!normin)
            {
                // Compute the 1-norm of each column, not including the
                // diagonal.
                if (upper)
                {
                    for (j = 1; j <= n; j++)
                    {
                        cnorm[j - 1 + cnormOffset] = Kernel.Level1.Dasum(j - 1,
                            a, (j - 1) * lda + aOffset, 1);
                    }
                }
                else
                {
                    for (j = 1; j <= n - 1; j++)
                    {
                        cnorm[j - 1 + cnormOffset] = Kernel.Level1.Dasum(n - j,
                            a, j + (j - 1) * lda + aOffset, 1);
                    }
                    cnorm[n - 1 + cnormOffset] = 0;
                }
            }
            // Scale the column norms by TSCAL if the maximum eleement in CNORM is
            // greater than BIGNUM. and it would not cause overflow.
            imax = Kernel.Level1.Idamax(n, cnorm, cnormOffset, 1);
            tmax = cnorm[imax - 1 + cnormOffset];
            if (tmax <= bignum)
            {
                tscal = 1.0;
            }
            else
            {
                tscal = 1 / (smlnum * tmax);
                Kernel.Level1.Dscal(n, tscal, cnorm, cnormOffset, 1);
            }

            // Compute a bound on the computed solution vector to see if the
            // Level 2 BLAS routine DTRSV can be used.
            j = Kernel.Level1.Idamax(n, x, xOffset, 1);
            xmax = Math.Abs(x[j - 1 + xOffset]);
            xbnd = xmax;
            if (noTranspose)
            {
                // Compute the growth in A * x = b.
                if (upper)
                {
                    jfirst = n;
                    jlast = 1;
                    jinc = -1;
                }
                else
                {
                    jfirst = 1;
                    jlast = n;
                    jinc = 1;
                }
                if (tscal != 1.0)
                {
                    grow = 0.0;
                }
                else if (nonUnit)
                {
                    // A is non-unit triangular
                    // Compute GROW = 1/G(j) and XBND = 1/M(j).
                    // Initially, G(0) = max{x(i), i=1,...,n}
                    grow = 1 / Math.Max(xbnd, smlnum);
                    xbnd = grow;
                    for (j = jfirst; jinc < 0 ? j >= jlast : j <= jlast; j += jinc)
                    {
                        // Exit the loop if the growth factor is too small.
                        if (grow <= smlnum)
                        {
                            growthTooSmall = true;
                            break;
                        }

                        // M(j) = G(j-1) / abs(A(j,j))
                        tjj = Math.Abs(a[j - 1 + (j - 1) * lda + aOffset]);
                        xbnd = Math.Min(xbnd, Math.Min(1.0, tjj) * grow);

                        // G(j) = G(j-1) * (1 + CNORM(j)) / abs(A(j,j))
                        if (tjj + cnorm[j - 1 + cnormOffset] >= smlnum)
                        {
                            grow = grow * (tjj / (tjj + cnorm[j - 1 + cnormOffset]));
                        }
                        else
                        {
                            grow = 0.0;
                        }
                    }
                    if (!growthTooSmall)
                        grow = xbnd;
                }
                else
                {
                    // A is unit triangular
                    // Compute GROW = 1/G(j), where G(0) = max{x(i), i=1,...,n}.
                    grow = Math.Min(1.0, 1 / Math.Max(xbnd, smlnum));
                    for (j = jfirst; jinc < 0 ? j >= jlast : j <= jlast; j += jinc)
                    {
                        // Exit the loop if the growth factor is too small.
                        if (grow <= smlnum) break;

                        // G(j) = G(j-1) * (1 + CNORM(j))
                        grow *= 1 / (1 + cnorm[j - 1 + cnormOffset]);
                    }
                }
            }
            else
            {
                // Compute the growth in A' * x = b.
                if (upper)
                {
                    jfirst = 1;
                    jlast = n;
                    jinc = 1;
                }
                else
                {
                    jfirst = n;
                    jlast = 1;
                    jinc = -1;
                }
                if (tscal != 1.0)
                {
                    grow = 0.0;
                }
                else if (nonUnit)
                {
                    // A is non-unit triangular
                    // Compute GROW = 1/G(j) and XBND = 1/M(j).
                    // Initially, M(0) = max{x(i), i=1,...,n}.
                    grow = 1 / Math.Max(xbnd, smlnum);
                    xbnd = grow;
                    for (j = jfirst; jinc < 0 ? j >= jlast : j <= jlast; j += jinc)
                    {
                        // Exit the loop if the growth factor is too small.
                        if (grow <= smlnum)
                        {
                            growthTooSmall = true;
                            break;
                        }

                        // G(j) = max( G(j-1), M(j-1)*(1+CNORM(j)) )
                        xj = 1 + cnorm[j - 1 + cnormOffset];
                        grow = Math.Min(grow, xbnd / xj);

                        // M(j) = M(j-1) * (1 + CNORM(j)) / abs(A(j,j))
                        tjj = Math.Abs(a[j - 1 + (j - 1) * lda + aOffset]);
                        if (xj > tjj) xbnd *= (tjj / xj);
                    }
                    if (!growthTooSmall)
                        grow = Math.Min(grow, xbnd);
                }
                else
                {
                    // A is unit triangular
                    // Compute GROW = 1/G(j), where G(0) = max{x(i), i=1,...,n}.
                    grow = Math.Min(1.0, 1 / Math.Max(xbnd, smlnum));
                    for (j = jfirst; jinc < 0 ? j >= jlast : j <= jlast; j += jinc)
                    {
                        // Exit the loop if the growth factor is too small.
                        if (grow <= smlnum) break;

                        // G(j) = (1 + CNORM(j)) * G(j-1)
                        xj = 1 + cnorm[j - 1 + cnormOffset];
                        grow = grow / xj;
                    }
                }
            }

            if ((grow * tscal) > smlnum)
            {
                // Use the Level 2 BLAS solve if the reciprocal of the bound on
                // elements of X is not too small.
                Kernel.Level2.Dtrsv(uplo, trans, diag, n, a, aOffset, lda, x, xOffset, 1);
            }
            else
            {
                // Use a Level 1 BLAS solve, scaling intermediate results.

                if (xmax > bignum)
                {
                    // Scale X so that its components are less than or equal to BIGNUM
                    // in absolute value.
                    scale = bignum / xmax;
                    Kernel.Level1.Dscal(n, scale, x, xOffset, 1);
                    xmax = bignum;
                }
                if (noTranspose)
                {
                    // Solve A * x = b
                    for (j = jfirst; jinc < 0 ? j >= jlast : j <= jlast; j += jinc)
                    {
                        // Compute x(j) = b(j) / A(j,j), scaling x if necessary.
                        xj = Math.Abs(x[j - 1 + xOffset]);
                        if (nonUnit)
                        {
                            tjjs = a[j - 1 + (j - 1) * lda + aOffset] * tscal;
                        }
                        else
                        {
                            tjjs = tscal;
                        }

                        if (nonUnit || tscal != 1.0)
                        {
                            tjj = Math.Abs(tjjs);
                            if (tjj > smlnum)
                            {
                                // abs(A(j,j)) > SMLNUM
                                if (tjj < 1.0)
                                {
                                    if (xj > tjj * bignum)
                                    {
                                        // Scale x by 1/b(j).
                                        rec = 1 / xj;
                                        Kernel.Level1.Dscal(n, rec, x, xOffset, 1);
                                        scale *= rec;
                                        xmax *= rec;
                                    }
                                }
                                x[j - 1 + xOffset] = x[j - 1 + xOffset] / tjjs;
                                xj = Math.Abs(x[j - 1 + xOffset]);
                            }
                            else if (tjj > 0.0)
                            {
                                // 0 < abs(A(j,j)) <= SMLNUM
                                if (xj > tjj * bignum)
                                {
                                    // Scale x by (1/abs(x(j)))*abs(A(j,j))*bignum
                                    // to avoid overflow when dividing by A(j,j)
                                    rec = tjj * bignum / xj;
                                    if (cnorm[j - 1 + cnormOffset] > 1.0)
                                    {
                                        // Scale by 1/CNORM(j) to avoid overflow when
                                        // multiplying x(j) times column j
                                        rec /= cnorm[j - 1 + cnormOffset];
                                    }
                                    Kernel.Level1.Dscal(n, rec, x, xOffset, 1);
                                    scale *= rec;
                                    xmax *= rec;
                                }
                                x[j - 1 + xOffset] = x[j - 1 + xOffset] / tjjs;
                                xj = Math.Abs(x[j - 1 + xOffset]);
                            }
                            else
                            {
                                // A(j,j) = 0: Set x(1:n) = 0, x(j) = 1, and
                                // scale = 0 and compute a solution to A*x = 0.
                                for (i = 1; i <= n; i++)
                                {
                                    x[i - 1 + xOffset] = 0.0;
                                }
                                x[j - 1 + xOffset] = 1;
                                xj = 1;
                                scale = 0.0;
                                xmax = 0.0;
                            }
                        }

                        // Scale x if necessary to avoid overflow when adding a
                        // multiple of column j of A.
                        if (xj > 1.0)
                        {
                            rec = 1.0 / xj;
                            if (cnorm[j - 1 + cnormOffset] > (bignum - xmax) * rec)
                            {
                                // Scale x by 1/(2*abs(x(j)))
                                rec *= 0.5;
                                Kernel.Level1.Dscal(n, rec, x, xOffset, 1);
                                scale *= rec;
                            }
                        }
                        else if (xj * cnorm[j - 1 + cnormOffset] > bignum - xmax)
                        {
                            // Scale x by 1/2
                            Kernel.Level1.Dscal(n, 0.5, x, xOffset, 1);
                            scale = scale * 0.5;
                        }
                        if (upper)
                        {
                            if (j > 1)
                            {
                                // Compute the update
                                // x(1:j-1) := x(1:j-1) - x(j) * A(1:j-1,j)
                                Kernel.Level1.Daxpy(j - 1, -(x[j - 1 + xOffset] * tscal),
                                    a, (j - 1) * lda + aOffset, 1, x, xOffset, 1);
                                i = Kernel.Level1.Idamax(j - 1, x, xOffset, 1);
                                xmax = Math.Abs(x[i - 1 + xOffset]);
                            }
                        }
                        else
                        {
                            if (j < n)
                            {
                                // Compute the update
                                // x(j+1:x) := x(j+1:n) - x(j) * A(j+1:n,j)
                                Kernel.Level1.Daxpy(n - j, -(x[j - 1 + xOffset] * tscal),
                                    a, j + (j - 1) * lda + aOffset, 1, x, j + xOffset, 1);
                                i = j + Kernel.Level1.Idamax(n - j, x, j + xOffset, 1);
                                xmax = Math.Abs(x[i - 1 + xOffset]);
                            }
                        }
                    }
                }
                else
                {
                    // Solve A' * x = b
                    for (j = jfirst; jinc < 0 ? j >= jlast : j <= jlast; j += jinc)
                    {
                        // Compute x(j) = b(j) - sum A(k,j)*x(k).
                        //                                    k<>j
                        xj = Math.Abs(x[j - 1 + xOffset]);
                        uscal = tscal;
                        rec = 1.0 / Math.Max(xmax, 1.0);
                        if (cnorm[j - 1 + cnormOffset] > (bignum - xj) * rec)
                        {
                            // If x(j) could overflow, scale x by 1/(2*XMAX).
                            rec *= 0.5;
                            if (nonUnit)
                            {
                                tjjs = a[j - 1 + (j - 1) * lda + aOffset] * tscal;
                            }
                            else
                            {
                                tjjs = tscal;
                            }

                            tjj = Math.Abs(tjjs);
                            if (tjj > 1)
                            {
                                // Divide by A(j,j) when scaling x if A(j,j) > 1.
                                rec = Math.Min(1.0, rec * tjj);
                                uscal /= tjjs;
                            }
                            if (rec < 1.0)
                            {
                                Kernel.Level1.Dscal(n, rec, x, xOffset, 1);
                                scale *= rec;
                                xmax *= rec;
                            }
                        }
                        sumj = 0.0;
                        if (uscal == 1.0)
                        {
                            // If the scaling needed for A in the dot product is 1,
                            // call DDOT to perform the dot product.
                            if (upper)
                            {
                                sumj = Kernel.Level1.Ddot(j - 1,
                                    a, (j - 1) * lda + aOffset, 1, x, xOffset, 1);
                            }
                            else if (j < n)
                            {
                                sumj = Kernel.Level1.Ddot(n - j,
                                    a, j + (j - 1) * lda + aOffset, 1, x, j + xOffset, 1);
                            }
                        }
                        else
                        {

                            if (upper)
                            {
                                // Otherwise, loop to accumulate the sum
                                for (i = 1; i <= j - 1; i++)
                                {
                                    sumj += (a[i - 1 + (j - 1) * lda + aOffset] * uscal) * x[i - 1 + xOffset];
                                }
                            }
                            else if (j < n)
                            {
                                for (i = j + 1; i <= n; i++)
                                {
                                    sumj += (a[i - 1 + (j - 1) * lda + aOffset] * uscal) * x[i - 1 + xOffset];
                                }
                            }
                        }

                        if (uscal == tscal)
                        {
                            // Compute x(j) := (x(j) - SUMJ) scaled by 1/A(j, j)
                            // during then sum
                            x[j - 1 + xOffset] -= sumj;
                            xj = Math.Abs(x[j - 1 + xOffset]);
                            if (nonUnit)
                            {
                                tjjs = a[j - 1 + (j - 1) * lda + aOffset] * tscal;
                            }
                            else
                            {
                                tjjs = tscal;
                            }

                            if (nonUnit || tscal != 1.0)
                            {
                                // Compute x(j) = x(j) / A(j,j), scaling if necessary
                                tjj = Math.Abs(tjjs);
                                if (tjj > smlnum)
                                {
                                    // Abs(A(j,j)) > SMLNUM
                                    if (tjj < 1.0)
                                    {
                                        if (xj > tjj * bignum)
                                        {
                                            // Scale X by 1/Abs(X(j))
                                            rec = 1 / xj;
                                            Kernel.Level1.Dscal(n, rec, x, xOffset, 1);
                                            scale *= rec;
                                            xmax *= rec;
                                        }
                                    }
                                    x[j - 1 + xOffset] /= tjjs;
                                }
                                else if (tjj > 0.0)
                                {
                                    // 0 < Abs(A(j,j)) <= SMLNUM
                                    if (xj > tjj * bignum)
                                    {
                                        // Scale x by (1/Abs(x(j)))*Abs(A(j,j))*BIGNUM
                                        rec = tjj * bignum / xj;
                                        Kernel.Level1.Dscal(n, rec, x, xOffset, 1);
                                        scale *= rec;
                                        xmax *= rec;
                                    }
                                    x[j - 1 + xOffset] /= tjjs;
                                }
                                else
                                {
                                    // A(j,j) = 0: Set x(1:n) = 0, x(j) = 1, and
                                    // scale = 0 and compute a solution to A'*x = 0.
                                    for (i = 1; i <= n; i++)
                                    {
                                        x[i - 1 + xOffset] = 0.0;
                                    }
                                    x[j - 1 + xOffset] = 1;
                                    scale = 0.0;
                                    xmax = 0.0;
                                }
                            }
                        }
                        else
                        {
                            // Compute x(j) := x(j) / A(j,j) - sumj if the dot
                            // product has already been divided by A(j,j)
                            x[j - 1 + xOffset] = x[j - 1 + xOffset] / tjjs - sumj;
                        }

                        xmax = Math.Max(xmax, Math.Abs(x[j - 1 + xOffset]));
                    }
                }

                scale /= tscal;
            }



            // Scale the column norms by 1/TSCAL for return.
            if (tscal != 1.0)
            {
                Kernel.Level1.Dscal(n, 1 / tscal, cnorm, cnormOffset, 1);
            }
            return;
        }

        public static void Drscl(int n, double sa, double[] sx, int sxOffset, int incx){
            bool done = false;
            double bignum;
            double cden;
            double cden1;
            double cnum;
            double cnum1;
            double mul;
            
	        const double smlnum = 2.220446049250313e-308;

            if (n <= 0) return;

            // Use the multiply subroutine so that input is INTENT (IN)
            bignum = 1.0 / smlnum;
            cnum = sa;
            cden = 1.0;

            do
            {

                cnum1 = cnum * smlnum;
                cden1 = cden / bignum;

                if (Math.Abs(cnum1) > Math.Abs(cden) && cden != 0.0)
                {
                    mul = smlnum;
                    done = false;
                    cnum = cnum1;
                }
                else if (Math.Abs(cden1) > Math.Abs(cnum))
                {
                    mul = bignum;
                    done = false;
                    cden = cden1;
                }
                else
                {
                    mul = cden / cnum;
                    done = true;
                }

                Kernel.Level1.Dscal(n, mul, sx, sxOffset, incx);

            } while (!done);


        }

    }
}
