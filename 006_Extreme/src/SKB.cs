/*
 * Solves complex triangular systems while guarding against overflow, builds and applies complex
 * elementary reflectors, and copies all or one triangle of a complex matrix, all as static
 * routines on column-major Array2D storage reached through Column, ColumnFrom and From views. The
 * triangular solver first bounds the growth of the solution from the off-diagonal column norms in
 * cnorm. When that bound is safe it makes a single library triangular solve; otherwise it walks
 * the columns itself, rescaling x and folding every factor into scale so that the result solves
 * the system with right-hand side scale*b. The reflector routines share the form H = I -
 * tau*v*v**H: the generator overwrites alpha with the new leading value and x with the trailing
 * part of v, and the applier trims trailing zeros of v before a matrix-vector product into work
 * and a rank-one update of C.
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
        // Port of LAPACK's ZLATRS
        public static void SolveTriangularScaled(
            MatrixTriangle uplo,
            TransposeOperation trans,
            MatrixDiagonal diag,
            MatrixNorm normin,
            int n,
            Array2D<Complex<double>> a,
            Array1D<Complex<double>> x,
            out double scale,
            Array1D<double> cnorm,
            out int info)
        {
            #region Implementation

            // scale and info are out parameters, so they must be assigned before the validation
            // and quick-return paths can leave the method; those early exits return scale as 0.
            scale = 0;
            info = 0;

            // Shared kernel set for norms, scaling, dot products, updates and the triangular
            // solve; every call passes an explicit length and view, so only the requested slices
            // of a, x and cnorm are read or written.
            var ops = CoreImplementations<double>.LinearAlgebra;
            // .. Local Scalars ..
            bool notran = false;
            bool nounit = false;
            bool upper = false;

            // jfirst, jlast and jinc hold 1-based bounds and a step, and each loop converts them
            // by starting at jfirst - 1 and testing against jlast - 1. Example: upper, no
            // transpose, n = 3 gives jfirst = 3, jlast = 1, jinc = -1, so j visits 2, 1, 0.
            int imax = 0;
            int j = 0;
            int jfirst = 0;
            int jinc = 0;
            int jlast = 0;

            // smlnum and bignum are kept reciprocal, so every threshold written as tjj * bignum is
            // the same as tjj / smlnum.
            double bignum = 0;
            double grow = 0;
            double rec = 0;
            double smlnum = 0;
            double tjj = 0;
            Complex<double> tjjs = Complex<double>.Zero;
            double tmax = 0;
            double tscal = 0;
            double xbnd = 0;
            double xj = 0;
            double xmax = 0;

            Complex<double> uscal = Complex<double>.Zero;
            Complex<double> sva = Complex<double>.Zero;
            Complex<double> vab = Complex<double>.Zero;

            // Column j of a starts lda elements after column j-1, so lda must cover at least n
            // rows for the diagonal and triangle reads to stay inside column j.
            int lda = a.LeadingDimension;

            // cabs1 is |Re| + |Im|, a cheap magnitude between the modulus and sqrt(2) times it;
            // cabs2 halves each part before adding, so parts near the double maximum cannot
            // overflow in the sum. Example: z = (3, -4) gives cabs1 = 7 and cabs2 = 3.5.
            Func<Complex<double>, double> cabs1 = z => System.Math.Abs(z.Re) + System.Math.Abs(z.Im);
            Func<Complex<double>, double> cabs2 = z => System.Math.Abs(z.Re / 2) + System.Math.Abs(z.Im / 2);

            info = 0;
            upper = uplo == MatrixTriangle.Upper;
            notran = trans == TransposeOperation.None;
            nounit = diag == MatrixDiagonal.NonUnitDiagonal;

            // Test the input parameters.

            if (!upper && uplo != MatrixTriangle.Lower)
            {
                // Each failed check stores a negative code for the offending argument; the checks
                // form an else-if chain, so only the first failure is reported.
                info = -1;
            }
            else if (!notran && trans != TransposeOperation.Transpose && trans != TransposeOperation.ConjugateTranspose)
            {
                info = -2;
            }
            else if (!nounit && diag != MatrixDiagonal.UnitDiagonal)
            {
                info = -3;
            }
            else if (!Enum.IsDefined(typeof(MatrixNorm), normin))
            {
                // Enum.IsDefined rejects integers cast to MatrixNorm that match no declared
                // member.
                info = -4;
            }
            else if (n < 0)
            {
                info = -5;
            }
            else if (lda < Math.Max(1, n))
            {
                // The lower limit of 1 applies even when n = 0, so an empty matrix still needs a
                // positive leading dimension.
                info = -7;
            }
            if (info != 0)
            {
                // ReportError receives the positive argument index; returning here leaves x and
                // cnorm untouched.
                ManagedLapack.ReportError("ZLATRS", -info);
                return;
            }

            // Quick return if possible
            if (n == 0) { return; }

            // Determine machine dependent parameters to control overflow.
            smlnum = O("Safe minimum");
            // bignum is first set as the reciprocal of smlnum so both are defined before they are
            // handed on by reference.
            bignum = 1 / smlnum;
            O(ref smlnum, ref bignum);

            // smlnum is reduced by a further machine quantity and bignum is recomputed from it,
            // keeping smlnum * bignum equal to 1 for all later thresholds.
            smlnum /= O("Precision");
            bignum = 1 / smlnum;
            // scale starts at 1 and is afterwards only multiplied by scaling factors, set to 0 on
            // a zero diagonal, or divided by tscal at the end.
            scale = 1;

            // Only OneNorm makes the routine compute the norms; for any other value cnorm is read
            // as supplied, so the caller must already have filled it with the off-diagonal column
            // norms.
            if (normin == MatrixNorm.OneNorm)
            {
                // Compute the 1-norm of each column, not including the diagonal.
                if (upper)
                {
                    // A is upper triangular.
                    for (j = 0; j < n; j++)
                    {
                        // In the upper case column j has exactly j entries above the diagonal, so
                        // length j excludes the diagonal; column 0 gets a zero-length norm.
                        cnorm[j] = ops.RealOneNorm(j, a.Column(j));
                    }
                }
                else
                {
                    // A is lower triangular.
                    for (j = 0; j <= n - 2; j++)
                    {
                        // In the lower case the entries strictly below the diagonal start at row j
                        // + 1 and number n - j - 1; the last column has none, which is why it is
                        // set to 0 separately after the loop.
                        cnorm[j] = ops.RealOneNorm(n - j - 1, a.ColumnFrom(j + 1, j));
                    }
                    cnorm[n - 1] = 0;
                }
            }

            // Scale the column norms by TSCAL if the maximum element in CNORM is
            // greater than BIGNUM/2.
            imax = ops.AbsoluteMaxIndex(n, cnorm);
            // cnorm holds nonnegative values, so the index of the largest absolute value gives the
            // largest column norm.
            tmax = cnorm[imax];
            if (tmax <= bignum * 0.5)
            {
                tscal = 1;
            }
            else
            {
                // Because smlnum * bignum = 1, tscal equals 0.5 * bignum / tmax, which brings the
                // largest norm down to bignum / 2. Example: tmax = 4 * bignum gives tscal = 0.125.
                // The matrix is never changed; tscal is instead applied to each diagonal and
                // update as it is used.
                tscal = 0.5 / (smlnum * tmax);
                ops.MultiplyInPlace(n, tscal, cnorm);
            }

            // Compute a bound on the computed solution vector to see if the
            // Level 2 BLAS routine ZTRSV can be used.

            xmax = 0;

            // xmax is built from cabs2, so it is a half-magnitude bound; it is doubled later
            // before being compared with cabs1 values.
            for (j = 0; j < n; j++)
            {
                xmax = Math.Max(xmax, cabs2(x[j]));
            }
            xbnd = xmax;
            // The growth estimate below decides whether the unscaled library solve is safe; grow
            // ends as a lower bound on the reciprocal of the largest value x can reach.
            if (notran)
            {
                // Compute the growth in A * x = b.
                if (upper)
                {
                    // Without transposition an upper triangle is solved from the last row upward
                    // and a lower triangle from the first row downward.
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

                // Setting grow to 0 when the norms were rescaled makes the test grow * tscal >
                // smlnum fail, forcing the scaled column-by-column path.
                if (tscal != 1)
                {
                    grow = 0;
                    goto L8;
                }

                if (nounit)
                {
                    // A is non-unit triangular
                    //
                    // Compute GROW = 1/G(j) and XBND = 1/M(j).
                    // Initially, G(0) = max{x(i), i=1,...,n}.
                    grow = 0.5 / System.Math.Max(xbnd, smlnum);
                    xbnd = grow;
                    j = jfirst - 1;
                    // The condition compares in the direction of jinc, so the same loop serves
                    // both ascending and descending orders.
                    while (jinc > 0 ? j <= jlast - 1 : j >= jlast - 1)
                    {
                        // Exit the loop if the growth factor is too small.
                        if (grow <= smlnum) { goto L8; }

                        // M(j) = G(j-1) / abs(A(j,j))
                        tjj = cabs1(a[j, j]);
                        // G(j) = min(G(j-1), M(j))
                        if (tjj >= smlnum)
                            xbnd = Math.Min(xbnd, Math.Min(1, tjj) * grow);
                        else
                            xbnd = 0;

                        // The sum is checked before dividing so that a tiny diagonal with a tiny
                        // column norm does not give a division by a near-zero value.
                        if (tjj + cnorm[j] >= smlnum)
                        {
                            // G(j) = G(j-1) * ( 1 + CNORM(j) / abs(A(j,j)) )
                            grow = grow * (tjj / (tjj + cnorm[j]));
                        }
                        else
                        {
                            // G(j) could overflow, set GROW to 0.
                            grow = 0;
                        }

                        j += jinc;
                    }
                    // The result used is xbnd, the running minimum that already includes grow at
                    // each step, so it bounds both the diagonal divisions and the column updates.
                    grow = xbnd;
                }
                else
                {
                    // A is unit triangular
                    //
                    // Compute GROW = 1/G(j), where G(0) = max{x(i), i=1,...,n}.
                    grow = Math.Min(1, 0.5 / System.Math.Max(xbnd, smlnum));
                    j = jfirst - 1;
                    while (jinc > 0 ? j <= jlast - 1 : j >= jlast - 1)
                    {
                        // Exit the loop if the growth factor is too small.
                        if (grow <= smlnum) { break; }
                        // G(j) = G(j-1) * ( 1 + CNORM(j) )
                        grow = grow * (1 / (1 + cnorm[j]));

                        j += jinc;
                    }
                }

                L8:;
            }
            else
            {
                // Compute the growth in A**T * x = b  or  A**H * x = b.
                if (upper)
                {
                    // For the transposed forms the order reverses: an upper triangle is solved
                    // from the first entry and a lower triangle from the last.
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

                // As above, rescaled norms force the scaled path.
                if (tscal != 1)
                {
                    grow = 0;
                    goto L8;
                }

                if (nounit)
                {
                    // A is non-unit triangular
                    //
                    // Compute GROW = 1/G(j) and XBND = 1/M(j).
                    // Initially, M(0) = max{x(i), i=1,...,n}.
                    grow = 0.5 / System.Math.Max(xbnd, smlnum);
                    xbnd = grow;
                    j = jfirst - 1;
                    while (jinc > 0 ? j <= jlast - 1 : j >= jlast - 1)
                    {
                        // Exit the loop if the growth factor is too small.
                        if (grow <= smlnum) { goto L8; }

                        // G(j) = max( G(j-1), M(j-1)*( 1 + CNORM(j) ) )
                        xj = 1 + cnorm[j];
                        // xbnd / xj is the reciprocal of the bound the dot product with column j
                        // can produce before dividing by the diagonal.
                        grow = System.Math.Min(grow, xbnd / xj);

                        // M(j) = M(j-1)*(1 + CNORM(j)) / abs(A(j,j))
                        tjj = cabs1(a[j, j]);

                        if (tjj >= smlnum)
                        {
                            // xbnd only shrinks, and only when the growth factor 1 + cnorm(j)
                            // exceeds the diagonal magnitude.
                            if (xj > tjj)
                                xbnd *= tjj / xj;
                        }
                        else
                        {
                            // M(j) could overflow, set XBND to 0.
                            xbnd = 0;
                        }
                        j = j + jinc;
                    }
                    // Both the dot-product bound and the division bound must stay safe, so the
                    // smaller one is kept.
                    grow = Math.Min(grow, xbnd);
                }
                else
                {
                    // A is unit triangular
                    //
                    // Compute GROW = 1/G(j), where G(0) = max{x(i), i=1,...,n}.
                    grow = System.Math.Min(1, 0.5 / System.Math.Max(xbnd, smlnum));
                    j = jfirst - 1;
                    while (jinc > 0 ? j <= jlast - 1 : j >= jlast - 1)
                    {
                        // Exit the loop if the growth factor is too small.
                        if (grow <= smlnum) { break; }
                        // xf is at least 1 because cnorm holds nonnegative norms, so grow can only
                        // decrease.
                        var xf = 1 + cnorm[j];
                        // G(j) = G(j-1)*( 1 + CNORM(j) )
                        grow = grow / xf;

                        j = j + jinc;
                    }
                }
                L8:;
            }

            // Example: grow = 1e-3 with tscal = 1 passes easily, while grow = 0 from a rescale or
            // an early overflow exit always fails.
            if (grow * tscal > smlnum)
            {
                // Use the Level 2 BLAS solve if the reciprocal of the bound on
                // elements of X is not too small.
                ops.TriangularSolveInPlace(uplo, trans, diag, n, a, x);
            }
            else
            {
                // Use a Level 1 BLAS solve, scaling intermediate results.

                if (xmax > bignum * 0.5)
                {
                    // Scale X so that its components are less than or equal to
                    // BIGNUM in absolute value.
                    scale = bignum * 0.5 / xmax;
                    ops.MultiplyInPlace(n, scale, x);
                    xmax = bignum;
                }
                else
                {
                    // Doubling turns the cabs2 bound into a bound on cabs1 values for the overflow
                    // tests below.
                    xmax = xmax * 2;
                }

                if (notran)
                {
                    // Solve A * x = b
                    j = jfirst - 1;
                    while (jinc > 0 ? j <= jlast - 1 : j >= jlast - 1)
                    {
                        // Compute x(j) = b(j) / A(j,j), scaling x if necessary.
                        xj = cabs1(x[j]);
                        if (nounit)
                        {
                            // The diagonal is multiplied by tscal so it matches the scaled column
                            // norms; a itself is not modified.
                            vab = ComplexDoubleOperations.Multiply(a[j, j], tscal);
                        }
                        else
                        {
                            vab = new Complex<double>(tscal);
                            // With a unit diagonal and no norm scaling there is nothing to divide,
                            // so only the overflow check for the column update is needed.
                            if (tscal == 1)
                                goto L10;
                        }
                        tjj = cabs1(vab);
                        if (tjj > smlnum)
                        {
                            // abs(A(j,j)) > SMLNUM:
                            if (tjj < 1)
                            {
                                // xj > tjj * bignum means x(j) divided by the diagonal would
                                // exceed bignum; multiplying all of x by 1 / xj first brings x(j)
                                // to cabs1 value 1.
                                if (xj > tjj * bignum)
                                {
                                    // Scale x by 1/b(j).
                                    rec = 1 / xj;
                                    ops.MultiplyInPlace(n, rec, x);
                                    scale = scale * rec;
                                    xmax = xmax * rec;
                                }
                            }
                            x[j] = O(x[j], vab);
                            // xj is refreshed from the new x(j) because the update-overflow test
                            // below depends on it.
                            xj = cabs1(x[j]);
                        }
                        else if (tjj > 0)
                        {
                            // 0 < abs(A(j,j)) <= SMLNUM:

                            if (xj > tjj * bignum)
                            {
                                // Scale x by (1/abs(x(j)))*abs(A(j,j))*BIGNUM
                                // to avoid overflow when dividing by A(j,j).
                                rec = (tjj * bignum) / xj;
                                // When the column norm exceeds 1, the extra reduction keeps the
                                // following product of x(j) with column j below bignum as well.
                                if (cnorm[j] > 1)
                                {
                                    // Scale by 1/CNORM(j) to avoid overflow when
                                    // multiplying x(j) times column j.
                                    rec = rec / cnorm[j];
                                }
                                ops.MultiplyInPlace(n, rec, x);
                                scale = scale * rec;
                                xmax = xmax * rec;
                            }
                            x[j] = O(x[j], vab);
                            xj = cabs1(x[j]);
                        }
                        else
                        {
                            // A(j,j) = 0:  Set x(1:n) = 0, x(j) = 1, and
                            // SCALE = 0, and compute a solution to A*x = 0.
                            VectorOperations.SetValue(n, new Complex<double>(0), x);
                            imax = n;
                            x[j] = new Complex<double>(1);
                            xj = 1;
                            scale = 0;
                            xmax = 0;
                        }
                        L10:;

                        // Scale x if necessary to avoid overflow when adding a
                        // multiple of column j of A.
                        if (xj > 1)
                        {
                            // The update adds x(j) times column j to entries bounded by xmax, so
                            // it stays safe while xj * cnorm(j) <= bignum - xmax; the test is
                            // written with 1 / xj to avoid forming that product when xj is large.
                            rec = 1 / xj;
                            if (cnorm[j] > (bignum - xmax) * rec)
                            {
                                // Scale x by 1/(2*abs(x(j))).
                                rec = rec * 0.5;
                                ops.MultiplyInPlace(n, rec, x);
                                scale = scale * rec;
                            }
                        }
                        else if (xj * cnorm[j] > bignum - xmax)
                        {
                            // Scale x by 1/2.
                            ops.MultiplyInPlace(n, 0.5, x);
                            // For xj <= 1 the product cannot overflow by itself, so halving x is
                            // enough when it would push past bignum - xmax.
                            scale = scale * 0.5;
                        }

                        if (upper)
                        {
                            // Column 0 has nothing above the diagonal, so the update is skipped
                            // for the first row.
                            if (j + 1 > 1)
                            {
                                // Compute the update
                                // x(1:j-1) := x(1:j-1) - x(j) * A(1:j-1,j)
                                ops.MultiplyAndAddInPlace(j, -ComplexDoubleOperations.Multiply(x[j], tscal), a.Column(j), x);
                                // xmax is recomputed over the unsolved entries only, since those
                                // are the ones later updates will grow.
                                imax = ops.AbsoluteMaxIndex(j, x);
                                xmax = cabs1(x[imax]);
                            }
                        }
                        else if (j + 1 < n)
                        {
                            // Compute the update
                            // x(j+1:n) := x(j+1:n) - x(j) * A(j+1:n,j)
                            ops.MultiplyAndAddInPlace(n - j - 1, -ComplexDoubleOperations.Multiply(x[j], tscal), a.ColumnFrom(j + 1, j), x.From(j + 1));
                            // AbsoluteMaxIndex returns an index within the x.From(j + 1) view, so
                            // j + 1 is added to map it back to x.
                            imax = j + ops.AbsoluteMaxIndex(n - j - 1, x.From(j + 1)) + 1;
                            xmax = cabs1(x[imax]);
                        }
                        j = j + jinc;
                    }
                }
                else if (trans == TransposeOperation.Transpose)
                {
                    // Solve A**T * x = b
                    j = jfirst - 1;
                    while (jinc > 0 ? j <= jlast - 1 : j >= jlast - 1)
                    {

                        // ip is the full column j, indexed by row in the in-line dot products
                        // below.
                        var ip = a.Column(j);
                        // Compute x(j) = b(j) - sum A(k,j)*x(k).
                        //   k<>j
                        xj = cabs1(x[j]);
                        uscal = new Complex<double>(tscal);
                        // rec is 1 over the larger of xmax and 1, so the test asks whether
                        // cnorm(j) times xmax could push x(j) past bignum.
                        rec = 1 / System.Math.Max(xmax, 1);
                        if (cnorm[j] > (bignum - xj) * rec)
                        {
                            // If x(j) could overflow, scale x by 1/(2*XMAX).
                            rec = rec * 0.5;
                            if (nounit)
                            {
                                tjjs = ComplexDoubleOperations.Multiply(a[j, j], tscal);
                            }
                            else
                            {
                                tjjs = new Complex<double>(tscal);
                            }
                            tjj = cabs1(tjjs);
                            // A diagonal above 1 will shrink x(j) later, so the required reduction
                            // is relaxed by tjj, capped at 1, and uscal is changed to carry the
                            // diagonal into the dot product instead.
                            if (tjj > 1)
                            {
                                // Divide by A(j,j) when scaling x if A(j,j) > 1.
                                rec = System.Math.Min(1, rec * tjj);
                                uscal = O(uscal, tjjs);
                            }
                            // A factor of 1 or more would not reduce anything, so x, scale and
                            // xmax are left as they are.
                            if (rec < 1)
                            {
                                ops.MultiplyInPlace(n, rec, x);
                                scale = scale * rec;
                                xmax = xmax * rec;
                            }
                        }

                        sva = new Complex<double>(0);

                        // The exact comparison with 1 holds only when tscal is 1 and uscal was not
                        // changed, so the plain library dot product needs no extra weight.
                        if (uscal == new Complex<double>(1))
                        {
                            // If the scaling needed for A in the dot product is 1,
                            // call ZDOTU to perform the dot product.
                            if (upper)
                            {
                                // For an upper triangle the solved entries are x(0..j-1), matching
                                // the j entries of column j above the diagonal.
                                sva = ops.DotProduct(j, a.Column(j), x);
                            }
                            else if (j + 1 < n)
                            {
                                sva = ops.DotProduct(n - j - 1, a.ColumnFrom(j + 1, j), x.From(j + 1));
                            }
                        }
                        else
                        {
                            // Otherwise, use in-line dot products.
                            if (upper)
                            {
                                // imax is reused as the row index here, so after these loops it no
                                // longer holds a maximum position.
                                for (imax = 0; imax < j; imax++)
                                {
                                    sva = sva + ComplexDoubleOperations.Multiply(ComplexDoubleOperations.Multiply(ip[imax], uscal), x[imax]);
                                }
                            }
                            else if (j + 1 < n)
                            {
                                for (imax = j + 1; imax < n; imax++)
                                {
                                    sva = sva + ComplexDoubleOperations.Multiply(ComplexDoubleOperations.Multiply(ip[imax], uscal), x[imax]);
                                }
                            }
                        }

                        // uscal still equal to tscal means the diagonal was not folded into the
                        // dot product, so the division by it is still to be done.
                        if (uscal == new Complex<double>(tscal))
                        {
                            // Compute x(j) := ( x(j) - sum A(k,j) x(k) ) / A(j,j)
                            // if 1/A(j,j) was not used to scale the dot product.
                            x[j] = x[j] - sva;
                            xj = cabs1(x[j]);
                            if (nounit)
                            {
                                tjjs = ComplexDoubleOperations.Multiply(a[j, j], tscal);
                            }
                            else
                            {
                                tjjs = new Complex<double>(tscal);
                                // A unit diagonal with tscal 1 needs no division; the jump only
                                // updates xmax.
                                if (tscal == 1)
                                    goto L13;
                            }
                            tjj = cabs1(tjjs);
                            if (tjj > smlnum)
                            {
                                // abs( A(j,j) ) > SMLNUM:
                                if (tjj < 1)
                                {
                                    // Same overflow test as in the untransposed solve: dividing by
                                    // a diagonal below 1 could push x(j) past bignum.
                                    if (xj > tjj * bignum)
                                    {
                                        // Scale X by 1/abs(x(j)).
                                        rec = 1 / xj;
                                        ops.MultiplyInPlace(n, rec, x);
                                        scale = scale * rec;
                                        xmax = xmax * rec;
                                    }
                                }
                                x[j] = O(x[j], tjjs);
                            }
                            else if (tjj > 0)
                            {
                                // 0 < abs(A(j,j)) <= SMLNUM:
                                if (xj > tjj * bignum)
                                {
                                    // Scale x by (1/abs(x(j)))*abs(A(j,j))*BIGNUM.
                                    rec = (tjj * bignum) / xj;
                                    ops.MultiplyInPlace(n, rec, x);
                                    scale = scale * rec;
                                    xmax = xmax * rec;
                                }
                                x[j] = O(x[j], tjjs);
                            }
                            else
                            {
                                // A(j,j) = 0: Set x(1:n) = 0, x(j) = 1, and
                                // scale = 0, and compute a solution to A**T*x = 0.
                                VectorOperations.SetValue(n, new Complex<double>(0), x);
                                imax = n;
                                x[j] = new Complex<double>(1);
                                scale = 0;
                                xmax = 0;
                            }
                        }
                        else
                        {
                            // Compute x(j) := x(j) / A(j,j) - sumA(k,j) * x(k).
                            //   k<>j
                            x[j] = ComplexDoubleOperations.Subtract(O(x[j], tjjs), sva);
                        }
                        L13:;
                        // Solved entries feed every later dot product, so xmax tracks the largest
                        // magnitude among them.
                        xmax = System.Math.Max(xmax, cabs1(x[j]));

                        j += jinc;
                    }
                }
                else
                {
                    // Solve A**H * x = b
                    j = jfirst - 1;
                    // Same steps as the transposed solve, with the diagonal and off-diagonal
                    // entries used in conjugated form.
                    while (jinc > 0 ? j <= jlast - 1 : j >= jlast - 1)
                    {
                        var ip = a.Column(j);
                        // Compute x(j) = b(j) - sumA(k,j) * x(k).
                        //   k<>j
                        xj = cabs1(x[j]);
                        uscal = new Complex<double>(tscal);
                        rec = 1 / System.Math.Max(xmax, 1);
                        if (cnorm[j] > (bignum - xj) * rec)
                        {
                            // If x(j) could overflow, scale x by 1/(2*XMAX).
                            rec = rec * 0.5;
                            if (nounit)
                            {
                                // The conjugate of the diagonal is used because the system
                                // involves A**H.
                                tjjs = ComplexDoubleOperations.Multiply(Complex<double>.Conjugate(a[j, j]), tscal);
                            }
                            else
                            {
                                tjjs = new Complex<double>(tscal);
                            }
                            tjj = cabs1(tjjs);
                            if (tjj > 1)
                            {
                                // Divide by A(j,j) when scaling x if A(j,j) > 1.
                                rec = System.Math.Min(1, rec * tjj);
                                uscal = O(uscal, tjjs);
                            }
                            if (rec < 1)
                            {
                                ops.MultiplyInPlace(n, rec, x);
                                scale = scale * rec;
                                xmax = xmax * rec;
                            }
                        }

                        sva = new Complex<double>(0);
                        if (uscal == new Complex<double>(1))
                        {
                            // If the scaling needed for A in the dot product is 1,
                            // call ZDOTC to perform the dot product.
                            if (upper)
                            {
                                // ConjugateDotProduct replaces DotProduct so the column entries
                                // enter conjugated.
                                sva = ops.ConjugateDotProduct(j, a.Column(j), x);
                            }
                            else if (j + 1 < n)
                            {
                                sva = ops.ConjugateDotProduct(n - j - 1, a.ColumnFrom(j + 1, j), x.From(j + 1));
                            }
                        }
                        else
                        {
                            // Otherwise, use in-line dot products.
                            if (upper)
                            {
                                for (imax = 0; imax < j; imax++)
                                {
                                    // uscal carries tscal and, when changed, the diagonal, exactly
                                    // as in the transposed loop.
                                    sva = sva + ComplexDoubleOperations.Multiply(Complex<double>.ConjugateMultiply(ip[imax], uscal), x[imax]);
                                }
                            }
                            else if (j + 1 < n)
                            {
                                for (imax = j + 1; imax < n; imax++)
                                {
                                    sva = sva + ComplexDoubleOperations.Multiply(Complex<double>.ConjugateMultiply(ip[imax], uscal), x[imax]);
                                }
                            }
                        }

                        if (uscal == new Complex<double>(tscal))
                        {
                            // Compute x(j) := ( x(j) - sum A(k,j) x(k) ) / A(j,j)
                            // if 1/A(j,j) was not used to scale the dot product.
                            x[j] = x[j] - sva;
                            xj = cabs1(x[j]);
                            if (nounit)
                            {
                                tjjs = ComplexDoubleOperations.Multiply(Complex<double>.Conjugate(a[j, j]), tscal);
                            }
                            else
                            {
                                tjjs = new Complex<double>(tscal);
                                if (tscal == 1)
                                    goto L16;
                            }
                            tjj = cabs1(tjjs);
                            if (tjj > smlnum)
                            {
                                // abs( A(j,j) ) > SMLNUM:
                                if (tjj < 1)
                                {
                                    if (xj > tjj * bignum)
                                    {
                                        // Scale X by 1/abs(x(j)).
                                        rec = 1 / xj;
                                        ops.MultiplyInPlace(n, rec, x);
                                        scale = scale * rec;
                                        xmax = xmax * rec;
                                    }
                                }
                                x[j] = O(x[j], tjjs);
                            }
                            else if (tjj > 0)
                            {
                                // 0 < abs(A(j,j)) <= SMLNUM:
                                if (xj > tjj * bignum)
                                {
                                    // Scale x by (1/abs(x(j)))*abs(A(j,j))*BIGNUM.
                                    rec = (tjj * bignum) / xj;
                                    ops.MultiplyInPlace(n, rec, x);
                                    scale = scale * rec;
                                    xmax = xmax * rec;
                                }
                                x[j] = O(x[j], tjjs);
                            }
                            else
                            {
                                // A(j,j) = 0: Set x(1:n) = 0, x(j) = 1, and
                                // scale = 0, and compute a solution to A**H*x = 0.
                                VectorOperations.SetValue(n, new Complex<double>(0), x);
                                imax = n;
                                x[j] = new Complex<double>(1);
                                scale = 0;
                                // As in the other branches, scale stays 0 for the rest of the
                                // solve.
                                xmax = 0;
                            }
                        }
                        else
                        {
                            // Compute x(j) := x(j) / A(j,j) - sumA(k,j) * x(k).
                            //   k<>j
                            x[j] = ComplexDoubleOperations.Subtract(O(x[j], tjjs), sva);
                        }
                    L16:
                        xmax = System.Math.Max(xmax, cabs1(x[j]));

                        j = j + jinc;
                    }
                }
                // The loops solved with the diagonal and updates multiplied by tscal, so dividing
                // scale by tscal restores the factor for the original matrix. Example: tscal =
                // 0.125 with no further scaling gives scale = 8.
                scale = scale / tscal;
            }

            // Scale the column norms by 1/TSCAL for return.
            if (tscal != 1)
            {
                // cnorm is returned unscaled, so a later call that does not recompute the norms
                // can pass it in again.
                ops.MultiplyInPlace(n, 1 / tscal, cnorm);
            }

            #endregion
        }

        // Port of LAPACK's ZLARF

        public static void ApplyReflector(MatrixOperationSide side, int m, int n, ArraySlice<Complex<double>> v, Complex<double> tau,
            Array2D<Complex<double>> c, Array1D<Complex<double>> work)
        {
            #region Implementation

            // The same kernel set does the matrix-vector product and the conjugate rank-one
            // update.
            var ops = CoreImplementations<double>.LinearAlgebra;

            Complex<double> one = Complex<double>.One;
            Complex<double> zero = Complex<double>.Zero;

            bool applyLeft = false;
            int i = 0;
            int lastv = 0;
            int lastc = 0;

            // Scanning v through its backing array with its stride finds trailing zeros without
            // building a view per element.
            var vArray = v.AsArray1D();
            int incv = v.Stride;

            applyLeft = side == MatrixOperationSide.Left;
            lastv = 0;
            lastc = 0;
            // With tau equal to zero, lastv and lastc stay 0, so no branch below touches C and
            // work.
            if (tau != zero)
            {
                // Start scanning V from its end.
                if (applyLeft) { lastv = m; } else { lastv = n; }

                if (incv > 0)
                {
                    // With a positive stride the last element of v sits at (lastv - 1) * incv.
                    // Example: m = 4 and incv = 2 give i = 6; a nonpositive stride starts at 0.
                    i = (lastv - 1) * incv;
                }
                else
                {
                    i = 0;
                }

                // Look for the last non-zero row in V.
                while (lastv > 0 && vArray[i] == zero)
                {
                    // Each trailing zero shortens the active length. Example: v = (a, b, 0, 0)
                    // with stride 1 ends with lastv = 2, so only the first two rows of C are used.
                    lastv--;
                    i = i - incv;
                }

                if (applyLeft)
                {
                    // Scan for the last non-zero column in C(1:lastv,:).
                    lastc = Z(lastv, n, c);
                }
                else
                {
                    // Scan for the last non-zero row in C(:,1:lastv).
                    lastc = O(m, lastv, c);
                }
            }

            if (applyLeft)
            {
                // Form H**H * C
                if (lastv > 0)
                {
                    // w(1:lastc) := C(1:lastv,1:lastc)**H * v(1:lastv)
                    ops.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, lastv, lastc, one, c, v, zero, work);
                    // C(1:lastv,1:lastc) := C(1:lastv,1:lastc) - tau * v(1:lastv) * w(1:lastc)**H
                    ops.ConjugateRankUpdate(lastv, lastc, -tau, v, work, c);
                }
            }
            else if (lastv > 0)
            {
                // Form C * H
                // w(1:lastc) := C(1:lastc,1:lastv) * v(1:lastv)
                ops.MultiplyAndAddInPlace(TransposeOperation.None, lastc, lastv, one, c, v, zero, work);
                // C(1:lastc,1:lastv) := C(1:lastc,1:lastv) - tau * w(1:lastc) * v(1:lastv)**H
                ops.ConjugateRankUpdate(lastc, lastv, -tau, work, v, c);
            }
            #endregion
        }

        // Port of LAPACK's ZLARFG
        public static void GenerateReflector(int n, ref Complex<double> alpha, ArraySlice<Complex<double>> x, out Complex<double> tau)
        {
            #region Implementation

            // tau is an out parameter, so it is assigned before any return.
            tau = Complex<double>.Zero;

            var ops = CoreImplementations<double>.LinearAlgebra;

            int its = 0;
            int j = 0;

            double ar = 0;
            double bi = 0;
            double br = 0;
            double d = 0;
            double rec = 0;
            double scl = 0;

            // For n <= 0 there is no vector, and tau = 0 makes H the identity.
            if (n <= 0)
            {
                tau = new Complex<double>(0);
                return;
            }
            // scl is the 2-norm of the n - 1 trailing entries; n = 1 gives length 0.
            scl = ops.TwoNorm(n - 1, x);

            br = alpha.Re;
            bi = alpha.Im;

            // With a zero x and a real alpha the vector is already in the target form, so tau = 0
            // and alpha and x are left unchanged.
            if (scl == 0 && bi == 0)
            {
                tau = new Complex<double>(0);
                return;
            }

            // ar gets the sign opposite to br, so ar - br adds magnitudes instead of cancelling in
            // the tau formula.
            ar = -Fortran.Sign(BB(br, bi, scl), br);

            rec = O('S') / O('E');

            its = 0;
            // While ar is below rec, x and both parts of alpha are scaled up by 1 / rec and its
            // counts the rounds so the result can be scaled back at the end.
            if (Math.Abs(ar) < rec)
            {
                do
                {
                    its++;

                    ops.MultiplyInPlace(n - 1, 1 / rec, x);
                    ar *= 1 / rec;
                    bi *= 1 / rec;
                    br *= 1 / rec;

                    d = Math.Abs(ar);
                } while (d < rec);


                // After rescaling, the norm, alpha and ar are recomputed from the scaled values so
                // they agree with the scaled x.
                scl = ops.TwoNorm(n - 1, x);
                alpha = new Complex<double>(br, bi);
                ar = -Fortran.Sign(BB(br, bi, scl), br);
            }

            // tau is (ar - br) / ar minus i * bi / ar. Example: alpha = 3 with ar = -5 gives tau =
            // (-5 - 3) / -5 = 1.6.
            tau = new Complex<double>((ar - br) / ar, -(bi / ar));
            // ZLADIV
            alpha = O(new Complex<double>(1), ComplexDoubleOperations.Subtract(alpha, ar));

            // After this x holds the trailing part of v, whose implied leading element is 1.
            ops.MultiplyInPlace(n - 1, alpha, x);

            // Each scaling round shrank ar by rec's reciprocal, so multiplying by rec its times
            // undoes it; x is not rescaled back.
            for (j = 0; j < its; j++)
            {
                ar *= rec;
            }
            // alpha is returned as the real value ar, the leading entry of H applied to the
            // original vector.
            alpha = new Complex<double>(ar);

            #endregion
        }

        // Port of LAPACK's ZLACPY

        public static void CopyMatrix(
            MatrixTriangle uplo,
            int m,
            int n,
            Array2D<Complex<double>> a,
            Array2D<Complex<double>> b)
        {
            #region Implementation
            int j = 0;

            // For the upper triangle column j copies rows 0 to min(j, m - 1). Example: m = 2, n =
            // 3 copies 1, 2 and 2 entries.
            if (uplo == MatrixTriangle.Upper)
            {
                for (j = 0; j < n; j++)
                {
                    var resultColumn = b.Column(j);
                    var column = a.Column(j);
                    VectorOperations.Copy(Math.Min(j + 1, m), column, resultColumn);
                }
            }
            else if (uplo == MatrixTriangle.Lower)
            {
                // For the lower triangle column j copies rows j to m - 1, starting the a and b
                // views at the diagonal.
                for (j = 0; j < n; j++)
                {
                    var resultColumn = b.Column(j);
                    var column = a.Column(j);
                    VectorOperations.Copy(m - j, column.From(j), resultColumn.From(j));
                }
            }
            else
            {
                // Any other uplo value copies all m rows of each column; in the triangle cases
                // entries of b outside the triangle are left as they were.
                for (j = 0; j < n; j++)
                {
                    var resultColumn = b.Column(j);
                    var column = a.Column(j);
                    VectorOperations.Copy(m, column, resultColumn);
                }
            }
            #endregion
        }
    }
}
