namespace A
{
    using System;
    using Extreme.Collections;
    using Extreme.Mathematics;

    // The scaled triangular solves of the generic LAPACK ports (DLATRS for full storage, DLATBS for band storage):
    // op(A)·x = scale·b, with scale ≤ 1 chosen so that no element of x overflows.
    internal partial class VE<T0>
    {
        /// <summary>
        /// DLATRS: solves op(A)·x = scale·b in place in x for an n-by-n triangular a. With normin OneNorm the column
        /// norms of the off-diagonal part are computed into cnorm (any other value is argument error -4, as in the
        /// other ports of this routine).
        /// </summary>
        public static void O(MatrixTriangle uplo, TransposeOperation trans, MatrixDiagonal diag, MatrixNorm normin, int n, Array2D<T0> a, Array1D<T0> x, out T0 scale, Array1D<T0> cnorm, out int info)
        {
            bool upper = uplo == MatrixTriangle.Upper;
            scale = One0;
            info = CheckTriangularSolve(uplo, trans, diag, normin, n);
            if (info == 0 && a.LeadingDimension < Math.Max(1, n)) info = -7;
            if (info != 0) { Report("DLATRS", info); return; }
            ScaledTriangularSolve(upper, trans == TransposeOperation.None, diag == MatrixDiagonal.NonUnitDiagonal, n,
                (i, j) => a[i, j], j => upper ? 0 : j + 1, j => upper ? j : n, x, out scale, cnorm);
        }

        /// <summary>DLATBS: the same solve for a triangular band matrix with kd off-diagonals stored in the band array ab.</summary>
        public static void O(MatrixTriangle uplo, TransposeOperation trans, MatrixDiagonal diag, MatrixNorm normin, int n, int kd, Array2D<T0> ab, Array1D<T0> x, out T0 scale, Array1D<T0> cnorm, out int info)
        {
            bool upper = uplo == MatrixTriangle.Upper;
            scale = One0;
            info = CheckTriangularSolve(uplo, trans, diag, normin, n);
            if (info == 0 && kd < 0) info = -6;
            else if (info == 0 && ab.LeadingDimension < kd + 1) info = -8;
            if (info != 0) { Report("DLATBS", info); return; }
            ScaledTriangularSolve(upper, trans == TransposeOperation.None, diag == MatrixDiagonal.NonUnitDiagonal, n,
                (i, j) => upper ? ab[kd + i - j, j] : ab[i - j, j],
                j => upper ? Math.Max(0, j - kd) : j + 1, j => upper ? j : Math.Min(n, j + kd + 1), x, out scale, cnorm);
        }

        static int CheckTriangularSolve(MatrixTriangle uplo, TransposeOperation trans, MatrixDiagonal diag, MatrixNorm normin, int n)
        {
            if (uplo != MatrixTriangle.Upper && uplo != MatrixTriangle.Lower) return -1;
            if (trans != TransposeOperation.None && trans != TransposeOperation.Transpose && trans != TransposeOperation.ConjugateTranspose) return -2;
            if (diag != MatrixDiagonal.NonUnitDiagonal && diag != MatrixDiagonal.UnitDiagonal) return -3;
            if (normin != MatrixNorm.OneNorm) return -4;
            if (n < 0) return -5;
            return 0;
        }

        static T0 AbsoluteMax(int first, int last, Array1D<T0> x)
        {
            T0 max = Zero0;
            for (int i = first; i < last; i++) max = Larger(max, Magnitude(x[i]));
            return max;
        }

        static void ScaleAll(int n, T0 factor, Array1D<T0> x)
        {
            for (int i = 0; i < n; i++) x[i] = Times(factor, x[i]);
        }

        // The careful solve of DLATRS/DLATBS: the off-diagonal elements of column j lie in rows first(j)..last(j)-1.
        static void ScaledTriangularSolve(bool upper, bool notran, bool nounit, int n, Func<int, int, T0> a, Func<int, int> first, Func<int, int> last,
            Array1D<T0> x, out T0 scale, Array1D<T0> cnorm)
        {
            scale = One0;
            if (n == 0) return;
            T0 smlnum = Over(cc('S'), cc('P')), bignum = Over(One0, smlnum);
            for (int j = 0; j < n; j++)
            {
                T0 sum = Zero0;
                for (int i = first(j); i < last(j); i++) sum = Plus(sum, Magnitude(a(i, j)));
                cnorm[j] = sum;
            }
            T0 tmax = AbsoluteMax(0, n, cnorm), tscal = One0;
            if (Above(tmax, bignum))
            {
                tscal = Over(One0, Times(smlnum, tmax));
                ScaleAll(n, tscal, cnorm);
            }
            T0 xmax = AbsoluteMax(0, n, x);
            if (Above(xmax, bignum))
            {
                scale = Over(bignum, xmax);
                ScaleAll(n, scale, x);
                xmax = bignum;
            }
            bool forward = notran ? !upper : upper;
            for (int step = 0; step < n; step++)
            {
                int j = forward ? step : n - 1 - step;
                if (notran)
                {
                    T0 xj = Magnitude(x[j]);
                    T0 tjjs = nounit ? Times(a(j, j), tscal) : tscal;
                    if (nounit || !Operations<T0>.EqualTo(tscal, One0))
                        DivideByDiagonal(n, j, tjjs, x, ref xj, ref scale, ref xmax, smlnum, bignum, cnorm[j], true);
                    // Scale x if the update could overflow.
                    if (Above(xj, One0))
                    {
                        T0 rec = Over(One0, xj);
                        if (Above(cnorm[j], Times(Minus(bignum, xmax), rec)))
                        {
                            rec = Times(rec, Half0);
                            ScaleAll(n, rec, x);
                            scale = Times(scale, rec);
                        }
                    }
                    else if (Above(Times(xj, cnorm[j]), Minus(bignum, xmax)))
                    {
                        ScaleAll(n, Half0, x);
                        scale = Times(scale, Half0);
                    }
                    T0 f = Times(x[j], tscal);
                    for (int i = first(j); i < last(j); i++) x[i] = Minus(x[i], Times(f, a(i, j)));
                    xmax = upper ? AbsoluteMax(0, j, x) : AbsoluteMax(j + 1, n, x);
                }
                else
                {
                    T0 xj = Magnitude(x[j]), uscal = tscal, rec = Over(One0, Larger(xmax, One0));
                    T0 tjjs = nounit ? Times(a(j, j), tscal) : tscal;
                    if (Above(cnorm[j], Times(Minus(bignum, xj), rec)))
                    {
                        rec = Times(rec, Half0);
                        T0 tjj = Magnitude(tjjs);
                        if (Above(tjj, One0))
                        {
                            rec = Smaller(One0, Times(rec, tjj));
                            uscal = Over(uscal, tjjs);
                        }
                        if (Below(rec, One0))
                        {
                            ScaleAll(n, rec, x);
                            scale = Times(scale, rec);
                            xmax = Times(xmax, rec);
                        }
                    }
                    T0 sumj = Zero0;
                    for (int i = first(j); i < last(j); i++) sumj = Plus(sumj, Times(Times(a(i, j), uscal), x[i]));
                    if (Operations<T0>.EqualTo(uscal, tscal))
                    {
                        x[j] = Minus(x[j], sumj);
                        xj = Magnitude(x[j]);
                        if (nounit || !Operations<T0>.EqualTo(tscal, One0))
                            DivideByDiagonal(n, j, tjjs, x, ref xj, ref scale, ref xmax, smlnum, bignum, One0, false);
                    }
                    else
                        x[j] = Minus(Over(x[j], tjjs), sumj);
                    xmax = Larger(xmax, Magnitude(x[j]));
                }
            }
            scale = Over(scale, tscal);
            if (!Operations<T0>.EqualTo(tscal, One0))
                ScaleAll(n, Over(One0, tscal), cnorm);
        }

        // x[j] = x[j] / tjjs with the scaling of DLATRS; a zero diagonal makes x the unit vector e_j and scale zero.
        static void DivideByDiagonal(int n, int j, T0 tjjs, Array1D<T0> x, ref T0 xj, ref T0 scale, ref T0 xmax, T0 smlnum, T0 bignum, T0 cnormj, bool useColumnNorm)
        {
            T0 tjj = Magnitude(tjjs);
            if (Above(tjj, smlnum))
            {
                if (Below(tjj, One0) && Above(xj, Times(tjj, bignum)))
                {
                    T0 rec = Over(One0, xj);
                    ScaleAll(n, rec, x);
                    scale = Times(scale, rec);
                    xmax = Times(xmax, rec);
                }
                x[j] = Over(x[j], tjjs);
                xj = Magnitude(x[j]);
            }
            else if (Above(tjj, Zero0))
            {
                if (Above(xj, Times(tjj, bignum)))
                {
                    T0 rec = Over(Times(tjj, bignum), xj);
                    if (useColumnNorm && Above(cnormj, One0)) rec = Over(rec, cnormj);
                    ScaleAll(n, rec, x);
                    scale = Times(scale, rec);
                    xmax = Times(xmax, rec);
                }
                x[j] = Over(x[j], tjjs);
                xj = Magnitude(x[j]);
            }
            else
            {
                for (int i = 0; i < n; i++) x[i] = Zero0;
                x[j] = One0;
                xj = One0;
                scale = Zero0;
                xmax = Zero0;
            }
        }
    }
}
